/*
 * Walks the paged list at _rootUrl and turns each post still shown there into an ImportDataItem
 * with its link, title, rent-or-sell type and normal-or-factory subtype. NextPage reads every
 * table on a page, adds each item to ImportData and passes it to GetNewViewDataHandler, then moves
 * on through TryGegNextPageUrl. The walk stops at 100 items or after 10 followed next-page links,
 * tracked in instance counters. LoadViewList raises LoadViewDataOverHandler once the walk ends,
 * and GetCurrentHouseData wraps one post in a TC58SpiderForBrowser.
 */
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.Website;
using Openlab.Utils.Html;
using System;
using System.Text;

namespace HouseClient.WebInfoImport.Website
{
    /// <summary>
    /// 58
    /// </summary>
    public class TC58agentImport : WebInfoImportBase
    {
        /// <summary>
        /// Static caps: at most 100 items and 10 followed next-page links.
        /// </summary>
        private static int pageMaxCount = 10;
        private static int dataMaxCount = 100;
        /// <summary>
        /// Running counts checked against those caps. Nothing resets them, so a second LoadViewList
        /// on the same instance continues from where the first stopped.
        /// </summary>
        private int _overPageCount = 0;
        private int _overDataCount = 0;
        private string _rootUrl = @"http://my.58.com/infoall?sys=my";


        public TC58agentImport(string key) : base(key)
        {
            Encoding = Encoding.UTF8;

        }

        public override void LoadViewList()
        {
            NextPage(_rootUrl);
            LoadViewDataOverHandler();
        }

        private void NextPage(string startPage)
        {
            var currentPage = startPage;
            HtmlDocument htmlDoc = null;
            while (htmlDoc == null || TryGegNextPageUrl(htmlDoc, out currentPage))
            {
                try
                {
                    string html = PostHelper.DownloadString(currentPage);
                    htmlDoc = HtmlDocument.Create(html);
                    var subEleTbls = htmlDoc.GetElementsByTagName("table");
                    HouseDataType dataType;
                    HouseDataSubType subType;
                    foreach (var ele in subEleTbls)
                    {
                        // Each table yields at most one item, and only tables whose text contains
                        // 显示中 are imported. The same text sets the type: 二手房 means a sale and
                        // anything else a rental, while 厂房 marks a factory.
                        if (!FFHelper.ContainsString(ele.Text, "显示中"))
                            continue;

                        dataType = FFHelper.ContainsString(ele.Text, "二手房") ? HouseDataType.Sell : HouseDataType.Rent;
                        subType = FFHelper.ContainsString(ele.Text, "厂房") ? HouseDataSubType.Factory : HouseDataSubType.Normal;


                        HtmlElement aEle = null;
                        // The post link is the first anchor with class t in the table. A table
                        // without one, or with an empty href or title, adds nothing.
                        if (OpenlabHtmlHelper.TryGetHtmlElement(ele, TryGetHEByTagEnum.TagClass, "a", "t", ref aEle))
                        {
                            var url = aEle.GetAttributeString("href", string.Empty);
                            var title = aEle.Text;
                            var simpleInfo = title;
                            if (!string.IsNullOrEmpty(simpleInfo) && !string.IsNullOrEmpty(url))
                            {
                                var dataItem = new ImportDataItem() { ViewData = new ViewData() { Url = url, SimpleInfo = simpleInfo, Type = dataType,SubType=subType } };
                                ImportData.Add(dataItem);
                                GetNewViewDataHandler(dataItem);
                                _overDataCount++;
                                // Checked after the count is raised, so the walk returns right
                                // after the 100th item because 100 + 1 > 100. Returning skips the
                                // three-second pause and any remaining tables or pages.
                                if (_overDataCount + 1 > dataMaxCount)//获取相应的数据条数
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failed download or parse stops the whole walk, and items already emitted
                    // are kept.
                    RemindLogManager.Error("GanjiVipImport NextPage error", ex);
                    break;
                }
                SimpleThread.SleepBySeconds(3);
            }
        }

        private bool TryGegNextPageUrl(HtmlDocument htmlDoc, out string url)
        {
            url = string.Empty;

            // The start page needs no link, and each followed link raises the count, so at most 1
            // + 10 = 11 pages load. At count 10 the test 10 + 1 > 10 ends the walk.
            if (_overPageCount + 1 > pageMaxCount)
            {
                return false;
            }

            HtmlElement aElement = null;
            // The next link is found by its inner text 下一页 and resolved against _rootUrl. The page
            // count only rises when its href is non-empty.
            if (OpenlabHtmlHelper.TryGetHtmlElement(htmlDoc, TryGetHEByTagEnum.InnerText, "a", "下一页", ref aElement))
            {
                if (!string.IsNullOrEmpty(aElement.GetAttributeString("href", "")))
                {
                    url = FFHelper.GetAbsoluteUrl(aElement.GetAttributeString("href", string.Empty), _rootUrl);
                    _overPageCount++;
                }
            }

            return !string.IsNullOrEmpty(url);
        }

        protected override HouseData GetCurrentHouseData(string url, string html)
        {
            // Waits ten seconds, then returns a new TC58SpiderForBrowser with a fresh GUID Id,
            // loaded with the post's url and html.
            SimpleThread.SleepBySeconds(10);
            TC58SpiderForBrowser spider = new TC58SpiderForBrowser();
            spider.Id = Guid.NewGuid().ToString();
            spider.SetData(url, html);
            return spider;
        }
    }
}
