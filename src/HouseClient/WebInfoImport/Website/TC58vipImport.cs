/*
 * Crawls the agent's listing pages on the 58 VIP back office for each sub-type the importer was
 * created with, and records every listing found. LoadViewList runs NextPage for residence rent and
 * sale, then office and shop (rent only), each from its own fixed root address. NextPage reads one
 * of two page layouts, and TryGegNextPageUrl builds the next address from the matching root. Items
 * go into ImportData and through GetNewViewDataHandler, and LoadViewDataOverHandler follows the
 * last list. GetCurrentHouseData turns a fetched page into a TC58SpiderForBrowser record.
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
    public class TC58vipImport : WebInfoImportBase
    {
        /// <summary>
        /// 完整路径，需要最后添加字符串
        /// </summary>
        private string _rentRootUrl = "http://fang.vip.58.com/fangyuan/8/";

        /// <summary>
        /// 完整路径，需要最后添加字符串
        /// </summary>
        private string _sellRootUrl = "http://fang.vip.58.com/fangyuan/12/";

        /// <summary>
        /// 完整路径，需要最后添加字符串
        /// </summary>
        private string _Offic_RootUrl = "http://fang.vip.58.com/fangyuan/13/";

        /// <summary>
        /// 完整路径，需要最后添加字符串
        /// </summary>
        private string _Shop_RootUrl = "http://fang.vip.58.com/fangyuan/14/";


        /// <summary>
        /// subTypeList is handed to the base class and read back as SubTypeList in LoadViewList to
        /// choose which lists to crawl.
        /// </summary>
        public TC58vipImport(string key, List<HouseDataSubType> subTypeList)
            :base(key, subTypeList)
        {
            Encoding = System.Text.Encoding.UTF8;

        }

        public override void LoadViewList()
        {
            //抓取住宅
            if (SubTypeList.Contains(HouseDataSubType.Residence))
            {
                // Lists are crawled one after another in this order, each to its last page or
                // first error. A residence-only list therefore makes two passes, and a list with
                // all three sub-types makes four.
                NextPage(_rentRootUrl, HouseDataSubType.Residence, HouseDataType.Rent);
                NextPage(_sellRootUrl, HouseDataSubType.Residence, HouseDataType.Sell);
            }
            //抓取写字楼
            if (SubTypeList.Contains(HouseDataSubType.Office))
            {
                // Office and shop listings are fetched from one root each and are all recorded as
                // Rent.
                NextPage(_Offic_RootUrl, HouseDataSubType.Office, HouseDataType.Rent);
            }
            //抓取商铺
            if (SubTypeList.Contains(HouseDataSubType.Shop))
            {
                NextPage(_Shop_RootUrl, HouseDataSubType.Shop, HouseDataType.Rent);
            }

            LoadViewDataOverHandler();
        }

        private void NextPage(string startPage, HouseDataSubType subtype, HouseDataType dataType)
        {

            HtmlDocument htmlDocPrevious = null;
            string nextPage = startPage;
            // If a download throws, the error is logged and paging for this list stops there.
            while (htmlDocPrevious == null || TryGegNextPageUrl(htmlDocPrevious, subtype, dataType, out nextPage))
            {
                try
                {
                    // Each page is downloaded and parsed before the layout check, and the parsed
                    // page is kept so the loop can look for its next link.
                    string pageContent = PostHelper.DownloadString(nextPage);
                    HtmlDocument htmlDoc = HtmlDocument.Create(pageContent);
                    htmlDocPrevious = htmlDoc;

                    // The layout is chosen once per page: if any ul has class infor_tab, only
                    // those ul blocks are read; otherwise the h2 blocks with class
                    // fangchan_removeBr are read.
                    bool findflag = false;
                    foreach (HtmlElement element in htmlDoc.GetElementsByTagName("ul"))
                    {
                        if (FFHelper.EqualsString(element.CssClass, "infor_tab"))
                        {
                            findflag = true;
                            break;
                        }
                    }

                    if (findflag)
                    {
                        // This second pass revisits every ul and keeps only the infor_tab ones, so
                        // each listing block adds at most one item.
                        foreach (HtmlElement element2 in htmlDoc.GetElementsByTagName("ul"))
                        {
                            //判断是否是想要抓取的内容，防止计数的位置错误
                            if (!FFHelper.EqualsString(element2.CssClass, "infor_tab")) continue;

                            List<HtmlElement> tdList = element2.GetElementsByTagName("li");
                            // In the infor_tab layout the second li holds the listing: its first
                            // top-level anchor gives the url, and the li's cleared text becomes
                            // SimpleInfo.
                            if (tdList.Count > 1)
                            {
                                HtmlElement tempElement = tdList[1];
                                HtmlElement titleElement = null;
                                if (tempElement.TryGetTopHtmlElement("a", out titleElement))
                                {
                                    string url = titleElement.GetAttributeString("href", string.Empty);
                                    string title = titleElement.Text;
                                    string tempInfo = FFHelper.ClearHTML(tempElement.Text);
                                    //could出现找不到的情况
                                    if ((!string.IsNullOrEmpty(tempInfo)) && (!string.IsNullOrEmpty(url)))
                                    {
                                        ImportDataItem importData = new ImportDataItem();
                                        importData.ViewData = new ViewData()
                                        {
                                            Url = url,
                                            SimpleInfo = tempInfo,
                                            SubType = subtype,
                                            Type = dataType
                                        };
                                        ImportData.Add(importData);
                                        GetNewViewDataHandler(importData);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (HtmlElement element2 in htmlDoc.GetElementsByTagName("h2"))
                        {
                            //判断是否是想要抓取的内容，防止计数的位置错误
                            if (!FFHelper.EqualsString(element2.CssClass, "fangchan_removeBr")) continue;

                            HtmlElement titleElement = null;
                            List<HtmlElement> titleElementList = element2.GetElementsByTagName("a");
                            if (titleElementList.Count > 0)
                            {
                                // In the h2 layout the last anchor is the listing link (with three
                                // anchors, the third is used), and the whole h2 text, cleared of
                                // HTML, becomes SimpleInfo.
                                titleElement = titleElementList[titleElementList.Count - 1];
                            }

                            if (titleElement != null)
                            {
                                string url = titleElement.GetAttributeString("href", string.Empty);
                                string title = titleElement.Text;
                                string tempInfo = FFHelper.ClearHTML(element2.Text);

                                //could出现找不到的情况
                                if ((!string.IsNullOrEmpty(tempInfo)) && (!string.IsNullOrEmpty(url)))
                                {
                                    ImportDataItem importData = new ImportDataItem();
                                    importData.ViewData = new ViewData()
                                    {
                                        Url = url,
                                        SimpleInfo = tempInfo,
                                        SubType = subtype,
                                        Type = dataType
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
                    // Errors are logged and paging of this list ends; the other lists are still crawled.
                    RemindLogManager.Error("GanjiVipImport NextPage error", ex);
                    break;
                }

                // A three-second pause between page requests.
                SimpleThread.SleepBySeconds(3);
            }
        }

        private bool TryGegNextPageUrl(HtmlDocument htmlDoc, HouseDataSubType subType, HouseDataType dataType, out string url)
        {
            // The next link's href is joined with CombineUrl1 to the root that matches the list
            // being crawled, so an office list continues on the office root.
            url = string.Empty;

            HtmlElement aElement = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(htmlDoc, TryGetHEByTagEnum.InnerText, "a", "下一页", out aElement))
            {
                if (!string.IsNullOrEmpty(aElement.GetAttributeString("href", "")))
                {
                    // For Residence the data type picks the rent or sale root; Office and Shop
                    // ignore dataType, since each has one root.
                    if (subType == HouseDataSubType.Residence)
                    {
                        if (dataType == HouseDataType.Rent)
                        {
                            url = FFHelper.CombineUrl1(_rentRootUrl, aElement.GetAttributeString("href", string.Empty));
                        }
                        else
                        {
                            url = FFHelper.CombineUrl1(_sellRootUrl, aElement.GetAttributeString("href", string.Empty));
                        }
                    }
                    else if (subType == HouseDataSubType.Office)
                    {
                        url = FFHelper.CombineUrl1(_Offic_RootUrl, aElement.GetAttributeString("href", string.Empty));
                    }
                    else if (subType == HouseDataSubType.Shop)
                    {
                        url = FFHelper.CombineUrl1(_Shop_RootUrl, aElement.GetAttributeString("href", string.Empty));
                    }
                }
            }

            // An empty result ends the NextPage loop; it comes from a missing next link, an empty
            // href or an unmatched sub-type.
            return !string.IsNullOrEmpty(url);
        }

        protected override HouseData GetCurrentHouseData(string url, string html)
        {
            // Waits ten seconds before building each record, then gives it a new GUID id and hands
            // url and html to SetData.
            SimpleThread.SleepBySeconds(10);
            TC58SpiderForBrowser data = new TC58SpiderForBrowser();
            data.Id = Guid.NewGuid().ToString();
            data.SetData(url, html);
            return data;
        }

    }
}
