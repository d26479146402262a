/*
 * Crawls the signed-in agent's post list on the Ganji back office page by page. Each property post
 * becomes an ImportDataItem that is stored in ImportData and announced through
 * GetNewViewDataHandler. LoadViewList starts at a fixed list address, NextPage walks the table
 * rows and TryGegNextPageUrl finds the next-page link, with instance counters capping both pages
 * and items. Once paging ends, LoadViewDataOverHandler is raised. GetCurrentHouseData turns a
 * fetched detail page into a GanjiSpiderForBrowser record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseClient.WebInfoImport;
using HouseClient.WebInfoExtracter.Website;
using Openlab.Utils.Html;
using HouseClient.WebInfoExtracter;

namespace HouseClient.WebInfoImport.Website
{
    public class GanjiagentImport : WebInfoImportBase
    {
        
        /// <summary>
        /// 页数内容
        /// </summary>
        private int _overPageCount = 0;

        /// <summary>
        /// Counts items added; it is not reset between LoadViewList calls, so a second call on the
        /// same instance starts from the earlier total.
        /// </summary>
        private int _overDataCount = 0;
        /// <summary>
        /// Static, so both limits are shared by every instance and a change applies to all of them.
        /// </summary>
        private static int pageMaxCount = 10;
        private static int dataMaxCount = 100;

        /// <summary>
        /// 完整路径，需要最后添加字符串
        /// </summary>
        private string _rootUrl = "http://www.ganji.com/vip/my_post_list.php?source=display_post";

        public GanjiagentImport(string key)
            : base(key)
        {
            Encoding = System.Text.Encoding.UTF8;
        }

        public override void LoadViewList()
        {
            // The completion handler is raised once NextPage returns, whether it stopped on a
            // caught error, a limit or the last page.
            NextPage(_rootUrl);
            LoadViewDataOverHandler();
        }


        private void NextPage(string startPage)
        {

            HtmlDocument htmlDocPrevious = null;
            string nextPage = startPage;
            // The first pass uses startPage because htmlDocPrevious is still null. Every later
            // pass asks TryGegNextPageUrl for the next link on the page just parsed, and the loop
            // ends when none is found.
            while (htmlDocPrevious == null || TryGegNextPageUrl(htmlDocPrevious, out nextPage))
            {
                try
                {
                    string pageContent = PostHelper.DownloadString(nextPage);

                    HtmlDocument htmlDoc = HtmlDocument.Create(pageContent);
                    htmlDocPrevious = htmlDoc;

                    HtmlElement ulElement = null;
                    // Rows are read only from the table with CSS class t-comment; a page without
                    // it adds nothing, but paging still continues.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(htmlDoc, TryGetHEByTagEnum.CssClass, "table", "t-comment", out ulElement))
                    {
                        foreach (HtmlElement element in ulElement.GetElementsByTagName("tr"))
                        {
                            HtmlElement aElement = null;

                            //如果在js中包含有“detail@atype=click”，则是数据链接
                            List<HtmlElement> elelist = element.GetElementsByTagName("a");
                            if (elelist.Count == 0)
                            {
                                continue;
                            }

                            foreach (HtmlElement element2 in element.GetElementsByTagName("a"))
                            {
                                // The first anchor whose gjalog attribute contains the detail
                                // marker is taken as the post link.
                                if (FFHelper.ContainsString(element2.GetAttributeString("gjalog", ""), "detail@atype=click"))
                                {
                                    aElement = element2;
                                    break;
                                }
                            }
                            if (aElement==null)
                            {
                                continue;
                            }

                            string url = aElement.GetAttributeString("href", string.Empty);
                            string title = aElement.Text;

                            string time = string.Empty;

                            // GetDataTitle may rewrite the title in place; an empty title or href
                            // afterwards skips the row.
                            GetDataTitle(title, ref title);

                            if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(url))
                            {
                                continue;
                            }

                            HtmlElement typeElement = null;
                            // The type link is looked up in the row, so each row gets its own type
                            // from its "fc-000" link.
                            if (!OpenlabHtmlHelper.TryGetHtmlElement(element, TryGetHEByTagEnum.CssClass, "a", "fc-000", out typeElement))
                            {
                                continue;
                            }
                            if (!FFHelper.ContainsString(typeElement.Text, "房产"))
                            {
                                continue;
                            }

                            // Rent is the default; only type text containing 二手房 marks the row as
                            // Sell.
                            HouseDataType type = HouseDataType.Rent;
                            if (FFHelper.ContainsString(typeElement.Text, "二手房"))
                            {
                                type = HouseDataType.Sell;
                            }

                            ImportDataItem importData = new ImportDataItem();
                            importData.ViewData = new ViewData()
                            {
                                Url = url,
                                SimpleInfo = title,
                                Type = type
                            };
                            ImportData.Add(importData);
                            GetNewViewDataHandler(importData);

                            //一个号码最多导入100条原始数据
                            _overDataCount++;
                            // Returns once the count reaches dataMaxCount; for example with 100
                            // the crawl stops after 100 items.
                            if (_overDataCount + 1 > dataMaxCount)
                            {
                                // Returning here also skips the three-second sleep and the
                                // next-page lookup.
                                return;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    RemindLogManager.Error("GanjiagentImport NextPage error", ex);
                    break;
                }

                // A three-second pause follows each page before the next one is requested.
                SimpleThread.SleepBySeconds(3);
            }
        }

        private bool TryGegNextPageUrl(HtmlDocument htmlDoc, out string url)
        {
            url = string.Empty;
            // Page cap: each followed link raises _overPageCount, so with pageMaxCount 10 at most
            // ten next links are followed, eleven pages counting the first.
            if (_overPageCount + 1 > pageMaxCount)
            {
                return false;
            }

            HtmlElement aElement = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(htmlDoc, TryGetHEByTagEnum.InnerText, "a", "下一页", out aElement))
            {
                if (!string.IsNullOrEmpty(aElement.GetAttributeString("href", "")))
                {
                    // The href is made absolute against _rootUrl, and the counter is raised only
                    // when a link was found.
                    url = FFHelper.GetAbsoluteUrl(aElement.GetAttributeString("href", string.Empty), _rootUrl);
                    _overPageCount++;
                }
            }

            return !string.IsNullOrEmpty(url);
        }

        protected override HouseData GetCurrentHouseData(string url, string html)
        {
            // Waits ten seconds before building each record, then gives it a fresh GUID id and
            // hands url and html to SetData.
            SimpleThread.SleepBySeconds(10);
            GanjiSpiderForBrowser data = new GanjiSpiderForBrowser();
            data.Id = Guid.NewGuid().ToString();
            data.CurrentUrl = url;
            data.SetData(url, html);
            return data;
        }

    }
}
