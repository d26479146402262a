/*
 * Collects Sylerio broker listings for import, choosing the broker host by the current user's
 * city. For each listing row on the rent page and then the sale manage pages, it requests a view
 * page by the row's id to find the listing link. It then builds a short summary from the row, adds
 * the entry to ImportData and announces it. Paging raises the currpage number in the URL while the
 * page shows its next-page text, with three-second pauses between requests. GetCurrentHouseData
 * fills a spider object from the detail page downloaded in Import, after a ten-second wait.
 */
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.Website;
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Text;

namespace HouseClient.WebInfoImport.Website
{
    /// <summary>
    /// Sylerio import: the broker host depends on the user's city, and each row needs an extra
    /// view-page request to find its listing link.
    /// </summary>
    public class SylerioImport : WebInfoImportBase
    {
        public SylerioImport(string key)
            : base(key)
        {
            this.Encoding = Encoding.UTF8;
        }

        string _rootUrl = string.Empty;
        string _rentUrl = string.Empty;
        string _sellUrl = string.Empty;

        /// <summary>
        /// Format string for the view page; {0} takes the id cut from the row's viewhouse( call.
        /// </summary>
        string _getViewUrl = string.Empty;

        public override void LoadViewList()
        {
            // Only an exact match on that city name selects the sina.com.cn host, and every other
            // city uses the sylerio host. All three URLs come from the same branch, so list and
            // view requests stay on one host.
            if (HouseGlobal.CurrentUser.City == "上海")
            {
                _rentUrl = "http://broker.esf.sina.com.cn/manage/rent?currpage=1";
                _sellUrl = "http://broker.esf.sina.com.cn/manage/sale?currpage=1";
                _getViewUrl = "http://broker.esf.sina.com.cn/manage/view?id={0}";
            }
            else
            {
                _rentUrl = "http://broker2.esf.sylerio.com/manage/rent?currpage=1";
                _sellUrl = "http://broker2.esf.sylerio.com/manage/sale?currpage=1";
                _getViewUrl = "http://broker2.esf.sylerio.com/manage/view?id={0}";
            }

            NextPage(_rentUrl, HouseDataType.Rent);
            NextPage(_sellUrl, HouseDataType.Sell);

            LoadViewDataOverHandler();
        }
        private void NextPage(string startPage, HouseDataType dataType)
        {
            HtmlDocument htmlDoc = null;
            string url = startPage;
            // The first pass always runs because htmlDoc is null; later passes go on while the
            // page offers a next-page link. A start page that fails to load or parse leaves
            // htmlDoc null and ends the loop.
            while (htmlDoc == null || TryGegNextPageUrl(htmlDoc, url, out url))
            {
                try
                {
                    // A failed download or parse jumps to the catch below, and that page's rows
                    // are lost. On a later page, htmlDoc still holds the previous document, so the
                    // loop moves on to the following page number.
                    string html = HousePost.PostHelper.DownloadString(url);
                    htmlDoc = HtmlDocument.Create(html);
                    List<HtmlElement> elements = htmlDoc.GetElementsByTagName("li");
                    foreach (HtmlElement element in elements)
                    {
                        // Only li elements whose class is exactly onmouseoute are treated as
                        // listing rows.
                        if (!FFHelper.EqualsString(element.CssClass, "onmouseoute"))
                        {
                            continue;
                        }
                        string temp = string.Empty;
                        if (FFHelper.TrySubString1(element.HTML, "viewhouse(", ")", out temp))
                        {
                            // Each row costs an extra request, so a pause comes before every
                            // view-page download.
                            SimpleThread.SleepBySeconds(3);
                            string viewUrl = string.Format(_getViewUrl, temp);
                            string viewHtml = HousePost.PostHelper.DownloadString(viewUrl);
                            HtmlDocument viewDoc = HtmlDocument.Create(viewHtml);
                            HtmlElement viewUl = null;
                            // The listing link is the first top-level a inside the view page's
                            // first top-level ul. Its href is used as given, without resolving
                            // against the page.
                            if (OpenlabHtmlHelper.TryGetTopHtmlElement(viewDoc, "ul", ref viewUl))
                            {
                                HtmlElement aUrlEl = null;
                                if (OpenlabHtmlHelper.TryGetTopHtmlElement(viewUl, "a", ref aUrlEl))
                                {
                                    string href = aUrlEl.GetAttributeString("href", string.Empty);

                                    string simple = string.Empty;
                                    string hdNumLabel = string.Empty;
                                    // The label is cut from the row HTML starting at the
                                    // viewhouse( call and, when found, cut again after its first
                                    // '>'.
                                    if (FFHelper.TrySubString3(element.HTML, "viewhouse(", "<", out hdNumLabel))
                                    {
                                        FFHelper.TrySubString1(hdNumLabel, ">", "", out hdNumLabel);
                                    }
                                    HtmlElement addressEl = null;
                                    if (OpenlabHtmlHelper.TryGetHtmlElement(element, TryGetHEByTagEnum.ByClass, "div", "about", ref addressEl))
                                    {
                                        simple = addressEl.Text;
                                    }
                                    // The joined text always contains the full-width comma, so at
                                    // this check only an empty href skips the row.
                                    simple = hdNumLabel + "，" + simple;
                                    if (string.IsNullOrEmpty(simple) || string.IsNullOrEmpty(href))
                                    {
                                        continue;
                                    }

                                    ImportDataItem hdvData = new ImportDataItem();
                                    hdvData.ViewData = new ViewData() { Url = href, SimpleInfo = simple, Type = dataType };
                                    ImportData.Add(hdvData);
                                    GetNewViewDataHandler(hdvData);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    RemindLogManager.Error("SylerioImport NextPage error", ex);
                }

                if (htmlDoc == null)
                {
                    break;
                }

                SimpleThread.SleepBySeconds(3);
            }
        }

        private bool TryGegNextPageUrl(HtmlDocument htmlDoc, string currUrl, out string nextUrl)
        {
            nextUrl = string.Empty;

            // Paging goes on only while the page HTML contains the next-page text. The link itself
            // is never read; the next URL is built from the current one.
            if (htmlDoc.HTML.Contains("下一页"))
            {
                int currIndex = 0;
                string indexStr = string.Empty;
                // Example: "…/manage/rent?currpage=1" gives "1", which becomes 2, and the part
                // before "=" rebuilds "…/manage/rent?currpage=2". A missing, non-numeric or
                // non-positive number gives no next page.
                if (FFHelper.TrySubString1(currUrl, "=", "", out indexStr)
                    && int.TryParse(indexStr, out currIndex)
                    && currIndex > 0)
                {
                    currIndex++;
                    string pre = string.Empty;
                    FFHelper.TrySubString1(currUrl, "", "=", out pre);
                    nextUrl = string.Format("{0}={1}", pre, currIndex);
                }
            }

            return !string.IsNullOrEmpty(nextUrl);
        }

        protected override HouseData GetCurrentHouseData(string url, string html)
        {
            // Ten-second wait before each detail parse, spacing out requests during Import.
            SimpleThread.SleepBySeconds(10);
            SinalejuSpiderForBrowser htData = new SinalejuSpiderForBrowser();
            htData.Id = Guid.NewGuid().ToString();
            // The static GetData of SinalejufreeSpiderForBrowser fills this
            // SinalejuSpiderForBrowser instance, which is then returned as the HouseData.
            SinalejufreeSpiderForBrowser.GetData(url, html, htData);
            return htData;
        }
    }
}
