/*
 * Collects the agent's rent and sale listings from the agent back office whose host is taken from
 * PostHelper.Url. LoadViewList derives the host, NextPage walks each list's pages reading the
 * tab-list-01 table, and TryGegNextPageUrl follows plain next-page links only. Every listing found
 * is stored in ImportData and passed to GetNewViewDataHandler, and LoadViewDataOverHandler marks
 * the end. GetCurrentHouseData builds a PriviLinSpiderForBrowser from a fetched page, and
 * GetRedirectUrl reports the client's response URI.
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
    /// <summary>
    /// Imports the agent's listings from the PriviLin agent back office, using the host of the
    /// current session.
    /// </summary>
    public class PrivilinImport : WebInfoImportBase
    {
        /// <summary>
        /// 完整路径，需要最后添加字符串
        /// </summary>
        private string _rootUrl = string.Empty;

        /// <summary>
        /// Built in LoadViewList from _rootUrl; they stay empty when no '.com' is found in
        /// PostHelper.Url.
        /// </summary>
        private string _rentUrl1 = string.Empty;
        private string _rentUrl2 = string.Empty;
        private string _sellUrl1 = string.Empty;
        private string _sellUrl2 = string.Empty;


        public PrivilinImport(string key)
            :base(key)
        {
            // List pages are decoded as GB2312.
            Encoding = System.Text.Encoding.GetEncoding("gb2312");
        }

        public override void LoadViewList()
        {
            // _rootUrl becomes the text TrySubString1 yields with '.com' appended back, and each
            // list address is a fixed path on that host.
            if (FFHelper.TrySubString1(PostHelper.Url, string.Empty, ".com", out _rootUrl))
            {
                _rootUrl = _rootUrl + ".com";
                _rentUrl1 = _rootUrl + "/magent/house/houselist.aspx?flag=1&businesstype=cz";
                _rentUrl2 = _rootUrl + "/magent/house/houselist.aspx?flag=2&businesstype=cz";
                _sellUrl1 = _rootUrl + "/magent/house/houselist.aspx?flag=1&businesstype=cs";
                _sellUrl2 = _rootUrl + "/magent/house/houselist.aspx?flag=2&businesstype=cs";
            }


            // Rent first, then sale, with the type stamped on every item of that list; a list
            // stopped by a caught error is logged and the next list still runs.
            NextPage(_rentUrl1, HouseDataType.Rent);
            NextPage(_sellUrl1, HouseDataType.Sell);
            LoadViewDataOverHandler();
        }

        private void NextPage(string startPage, HouseDataType dataType)
        {
            HtmlDocument htmlDocPrevious = null;
            string nextPage = startPage;
            while (htmlDocPrevious == null || TryGegNextPageUrl(htmlDocPrevious, out nextPage))
            {
                try
                {
                    string pageContent = string.Empty;
                    // With Redirect off, the raw TCP response may carry a 'Location: ' line; when
                    // it does, that address is fetched as well.
                    PostHelper.BrowseModel.Redirect = false;
                    pageContent = HttpClient.GetHTMLTCP(nextPage, Encoding);
                    string refreshUrl = string.Empty;
                    if (CrawlHelper.TrySubString(pageContent, "Location: ", "\n", ref refreshUrl))
                    {
                        pageContent = HttpClient.GetHTMLTCP(refreshUrl, Encoding);
                    }
                    
                    // The page parsed below is the one from this download, which replaces the TCP
                    // responses.
                    pageContent = PostHelper.DownloadString(nextPage, "http://agent.fang.com/");
                    HtmlDocument htmlDoc = HtmlDocument.Create(pageContent);
                    htmlDocPrevious = htmlDoc;

                    HtmlElement divElement = null;
                    // Only rows inside the div with id tab-list-01 are read, and rows with fewer
                    // than three cells are skipped; a page without that div adds nothing.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(htmlDoc, TryGetHEByTagEnum.Id, "div", "tab-list-01", out divElement))
                    {
                        foreach (HtmlElement element in divElement.GetElementsByTagName("tr"))
                        {
                            List<HtmlElement> tdList = element.GetElementsByTagName("td");
                            if (tdList.Count < 3)
                                continue;

                            HtmlElement titleElement = tdList[1];
                            HtmlElement aElement = null;
                            if (titleElement.TryGetTopHtmlElement("a", out aElement))
                            {
                                // The title is the second cell's text with HTML cleared, while the
                                // link is the first top-level anchor in that cell.
                                string title = FFHelper.ClearHTML(titleElement.Text);
                                string url = aElement.GetAttributeString("href", string.Empty);

                                // The cell text decides the sub-type: a title containing [商铺]
                                // becomes Shop, one with [写字楼] becomes Office, and anything else
                                // stays Residence.
                                HouseDataSubType subType = HouseDataSubType.Residence;
                                if (FFHelper.ContainsString(titleElement.Text, "[商铺]"))
                                {
                                    subType = HouseDataSubType.Shop;
                                }
                                else if (FFHelper.ContainsString(titleElement.Text, "[写字楼]"))
                                {
                                    subType = HouseDataSubType.Office;
                                }
                                if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(url))
                                {
                                    ImportDataItem importData = new ImportDataItem();
                                    importData.ViewData = new ViewData()
                                    {
                                        Url = url,
                                        SimpleInfo = title,
                                        Type = dataType,
                                        SubType = subType
                                    };
                                    ImportData.Add(importData);
                                    GetNewViewDataHandler(importData);
                                }
                            }
                        }
                    }
                    
                }
                catch (Exception ex)
                {
                    RemindLogManager.Error("PrivilinImport NextPage error", ex);
                    break;
                }

                SimpleThread.SleepBySeconds(3);
            }
        }

        private bool TryGegNextPageUrl(HtmlDocument htmlDoc, out string url)
        {
            url = string.Empty;

            //js: <a href="javascript:__doPostBack('AspNetPager1','15')">下一页</a>
            if (htmlDoc.HTML.Contains("下一页"))
            {
                // Only a next link whose markup has no 'javascript' is followed. A postback link,
                // as in the sample above, leaves url empty and ends paging.
                List<HtmlElement> aList = htmlDoc.GetElementsByTagName("a");
                foreach (HtmlElement element in aList)
                {
                    if (FFHelper.EqualsString(element.Text, "下一页"))
                    {
                        if (!FFHelper.ContainsString(element.HTML, "javascript"))
                        {
                            // The href is appended to _rootUrl as is, so a path such as
                            // /magent/house/houselist.aspx?page=2 becomes the host followed by
                            // that path.
                            url = _rootUrl + element.GetAttributeString("href", string.Empty);
                        }
                        break;
                    }
                }
            }

            return !string.IsNullOrEmpty(url);
        }

        protected override HouseData GetCurrentHouseData(string url, string html)
        {
            // Waits ten seconds, then builds the record with a new GUID id from url and html.
            SimpleThread.SleepBySeconds(10);
            PriviLinSpiderForBrowser data = new PriviLinSpiderForBrowser();
            data.Id = Guid.NewGuid().ToString();
            data.SetData(url, html);
            return data;
        }

        protected override string GetRedirectUrl(string url, Openlab.Communication.HttpClient client)
        {
            // Reports the client's Response.ResponseUri as an absolute URI; nothing is derived
            // from the url argument.
            string rediectUrl = client.Response.ResponseUri.AbsoluteUri;

            return rediectUrl;
        }

    }
}
