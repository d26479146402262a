/*
 * Crawls the agent's Focus rent list and then the sale list, following each list's next-page link
 * until none is left. Every table row that has a link and a non-empty summary becomes an
 * ImportDataItem: it is appended to ImportData and passed to listeners at once.
 * LoadViewDataOverHandler fires after both lists are done. Detail pages are parsed later through
 * GetCurrentHouseData.
 */
using System;
using System.Text;
using HouseClient.WebInfoImport;
using HouseClient.WebInfoExtracter.Website;
using Openlab.Utils.Html;
using HouseClient.WebInfoExtracter;

namespace HouseClient.WebInfoImport.Website
{
    /// <summary>
    /// Imports the agent's Focus rental and sale listings from fixed list urls.
    /// </summary>
    public class FocusImport : WebInfoImportBase
    {
        /// <summary>
        /// 完整路径，需要最后添加字符串
        /// </summary>
        private string _rootUrl = string.Empty;

        /// <summary>
        /// Both list urls are reassigned on every LoadViewList call before use.
        /// </summary>
        private string _rentUrl = string.Empty;
        private string _sellUrl = string.Empty;

        public FocusImport(string key)
            : base(key)
        {
            // Set in the constructor so it is in place before any page is read.
            Encoding = System.Text.Encoding.UTF8;
        }

        public override void LoadViewList()
        {
            _rentUrl = "http://vip.esf.focus.cn/rent/list/";
            _sellUrl = "http://vip.esf.focus.cn/sale/list/";
            // Rent items are all reported before any sale item, because each list is paged to its
            // end in turn.
            NextPage(_rentUrl, HouseDataType.Rent);
            NextPage (_sellUrl, HouseDataType.Sell);
            LoadViewDataOverHandler();
        }

        private void NextPage(string startPage, HouseDataType dataType)
        {

            // A null previous document lets the first pass fetch the start page without looking
            // for a next link.
            HtmlDocument htmlDocPrevious = null;
            string nextPage = startPage;
            // The current url is passed in but not read; the next url comes only from the page.
            while (htmlDocPrevious == null || TryGegNextPageUrl(htmlDocPrevious, nextPage,out nextPage))
            {
                try
                {
                    string pageContent = PostHelper.DownloadString(nextPage);
                    
                    HtmlDocument htmlDoc = HtmlDocument.Create(pageContent);
                    htmlDocPrevious = htmlDoc;

                    HtmlElement divElement = null;
                    // A page without the "table01" table adds no items, but its next link is still
                    // followed.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(htmlDoc, TryGetHEByTagEnum.CssClass, "table", "table01", out divElement))
                    {
                        foreach (HtmlElement element in divElement.GetElementsByTagName("tr"))
                        {
                            HtmlElement titleElement = null;
                            // Rows with no link, such as header rows, are skipped.
                            if (element.TryGetTopHtmlElement("a", out titleElement))
                            {
                                string url = titleElement.GetAttributeString("href", string.Empty);
                                string title = titleElement.Text;
                                string simpleInfo = string.Empty;
                                HtmlElement infoElement = null;
                                // The summary is the "basic" cell with the title removed; rows
                                // without that cell have an empty summary and are dropped.
                                if (OpenlabHtmlHelper.TryGetHtmlElement(element, TryGetHEByTagEnum.CssClass, "td", "basic", out infoElement))
                                {
                                    simpleInfo = FFHelper.ClearHtmlAndStrings(infoElement.Text, title);
                                }
                                if (!string.IsNullOrEmpty(simpleInfo) && !string.IsNullOrEmpty(url))
                                {
                                    ImportDataItem importData = new ImportDataItem();
                                    importData.ViewData = new ViewData()
                                    {
                                        Url = url,
                                        SimpleInfo = simpleInfo,
                                        Type = dataType
                                    };
                                    // Each item reaches listeners as soon as it is parsed, not
                                    // when the page or list ends.
                                    ImportData.Add(importData);
                                    GetNewViewDataHandler(importData);
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Errors are logged and paging of this list stops.
                    RemindLogManager.Error("SylerioImport NextPage error", ex);
                    // Leaving the loop here also skips the pause below.
                    break;
                }

                // Three-second pause after each page, including the last one of a list.
                SimpleThread.SleepBySeconds(3);
            }
        }

        private bool TryGegNextPageUrl(HtmlDocument htmlDoc,string currUrl, out string nextUrl)
        {
            nextUrl = string.Empty;

            // If several "下一页" links are present, the last one wins; the href is used as it
            // stands.
            foreach (HtmlElement element in htmlDoc.GetElementsByTagName("a"))
            {
                if (FFHelper.EqualsString(element.Text, "下一页"))
                {
                    nextUrl = element.GetAttributeString("href", "");
                }
            }

            // No next link, or one with an empty href, ends paging of this list.
            return !string.IsNullOrEmpty(nextUrl);
        }

        protected override HouseData GetCurrentHouseData(string url, string html)
        {
            // Ten-second wait before each detail page is parsed.
            SimpleThread.SleepBySeconds(10);
            FocusSpiderForBrowser data = new FocusSpiderForBrowser();
            // A new id is made on every call, so parsing the same url twice gives two different
            // ids.
            data.Id = Guid.NewGuid().ToString();
            data.SetData(url, html);
            return data;
        }

    }
}
