/*
 * Collects Qfang broker listings for import. LoadViewList pages through a fixed rent list and then
 * a fixed sell list over the HousePost session, adds each usable row to ImportData and announces
 * it through GetNewViewDataHandler, then signals the end of loading. Paging follows the page's ">"
 * link until none is left, with a three-second pause after each page. During Import,
 * GetCurrentHouseData parses each downloaded detail page with the Qfang spider.
 */
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.Website;
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace HouseClient.WebInfoImport.Website
{
    public class QfangImport : WebInfoImportBase
    {
        public QfangImport(string key)
            : base(key)
        {
            this.Encoding = Encoding.UTF8;
        }

        string _rentUrl = string.Empty;
        string _sellUrl = string.Empty;

        public override void LoadViewList()
        {
            // Both start pages are fixed to one city's host, whatever the current user's city.
            _rentUrl = "http://beijing.qfang.com/broker/roomcomment/list/rent/s1";
            _sellUrl = "http://beijing.qfang.com/broker/roomcomment/list/s1";

            NextPage(_rentUrl, HouseDataType.Rent);
            NextPage(_sellUrl, HouseDataType.Sell);
            LoadViewDataOverHandler();
        }

        private void NextPage(string startPage, HouseDataType dataType)
        {
            HtmlDocument htmlDoc = null;
            string url = startPage;
            // The first pass runs because htmlDoc starts null. After that the next URL comes from
            // the page just parsed, and the loop stops once none is found.
            while (htmlDoc == null || TryGegNextPageUrl(htmlDoc, url, out url))
            {
                try
                {
                    string html = string.Empty;
                    try
                    {
                        // A failed download is logged and leaves html empty, and that empty text
                        // is still parsed below.
                        html = HousePost.PostHelper.DownloadString(url);
                    }
                    catch (Exception ex)
                    {
                        RemindLogManager.Error("QfangImport DownloadString error", ex);
                    }

                    htmlDoc = HtmlDocument.Create(html);
                    HtmlElement table = null;
                    // Rows are read from the table with class QfangListing. A page without that
                    // table adds nothing but can still supply a next link.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(htmlDoc, TryGetHEByTagEnum.ByClass, "table", "QfangListing", ref table))
                    {
                        List<HtmlElement> elements = table.GetElementsByTagName("tr");
                        foreach (HtmlElement element in elements)
                        {
                            HtmlElement ha = null;
                            if (!OpenlabHtmlHelper.TryGetTopHtmlElement(element, "a", ref ha))
                            {
                                continue;
                            }
                            // Relative links are resolved against the page they came from.
                            string href = FFHelper.GetAbsoluteUrl(ha.GetAttributeString("href", string.Empty), url);
                            string simple = ha.Text;
                            HtmlElement label = null;
                            string infoText = string.Empty;
                            // A row is added only when it has an info-bd div with a top-level
                            // paragraph, and that paragraph's text becomes the short info.
                            if (OpenlabHtmlHelper.TryGetHtmlElement(element, TryGetHEByTagEnum.ByClass, "div", "info-bd", ref label))
                            {
                                HtmlElement labelTest2 = null;
                                if (OpenlabHtmlHelper.TryGetTopHtmlElement(label, "p", ref labelTest2))
                                {
                                    simple = labelTest2.Text;
                                    // Rows with an empty summary or link are skipped.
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
                    RemindLogManager.Error("QfangImport NextPage error", ex);
                }

                // Pause between page requests, also after a page that threw.
                SimpleThread.SleepBySeconds(3);
            }
        }

        private bool TryGegNextPageUrl(HtmlDocument htmlDoc, string currUrl, out string nextUrl)
        {
            nextUrl = string.Empty;
            List<HtmlElement> elements = htmlDoc.GetElementsByTagName("a");
            foreach (HtmlElement element in elements)
            {
                // The next-page link is the anchor whose text is ">", either raw or as the HTML
                // entity. Links containing javascript are passed over, and the first usable link
                // wins.
                if (FFHelper.EqualsString(element.Text, "&gt;")
                    || FFHelper.EqualsString(element.Text, ">"))
                {
                    string href = element.GetAttributeString("href", "");
                    if (!string.IsNullOrEmpty(href) && !FFHelper.ContainsString(href, "javascript"))
                    {
                        nextUrl = FFHelper.GetAbsoluteUrl(href, currUrl);
                        break;
                    }
                }
            }

            // Returns false when no such link exists, which ends paging.
            return !string.IsNullOrEmpty(nextUrl);
        }

        protected override HouseData GetCurrentHouseData(string url, string html)
        {
            // Waits three seconds before each detail parse, spacing out requests during Import.
            SimpleThread.SleepBySeconds(3);
            QfangSpiderForBrowser qfangData = new QfangSpiderForBrowser();
            qfangData.Id = Guid.NewGuid().ToString();

            // No browser is passed. The spider works from the html already downloaded and its
            // parsed document.
            System.Windows.Forms.WebBrowser browser = null;
            QfangSpiderForBrowser.GetData(new CollectContext(browser, Encoding.UTF8) { IsBrowser = true, PageUrl = url, Html = html, HtmlDocument = HtmlDocument.Create(html) }, qfangData);
            // The spider object itself is the HouseData returned to Import.
            return qfangData;
        }
    }
}
