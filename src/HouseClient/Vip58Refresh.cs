/*
 * Crawls the five listing tabs of a site section page by page, turns each listing link into a
 * HouseData, and hands each page's batch to UpdateHandler with the tab index. GetList walks fixed
 * category keys in the order of Tabs and resets the page counter for each tab. GetSubList then
 * follows the "next page" link recursively until none is found or _isRunning is false. MaxPage and
 * IsHaveNextPage report the counters these calls update.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace HouseClient
{
    public class Vip58Refresh : HouseRefresh
    {
        public override string[] Tabs
        {
            get
            {
                return new string[] { "二手房", "租房", "写字楼", "商铺/生意", "厂房/仓库/土地" };
            }
        }

        /// <summary>
        /// 已读页数最多的选项卡的页数
        /// </summary>
        public override int MaxPage
        {
            get { return maxPage; }
        }
        /// <summary>
        /// 最后读到的一页是否有下一页
        /// </summary>
        public override bool IsHaveNextPage
        {
            get { return haveNextPage; }
        }
        /// <summary>
        /// pageCount counts the pages read in the current tab and is reset for each tab. maxPage
        /// keeps the highest count across tabs, so tabs that read 3 and 5 pages give 5.
        /// </summary>
        int pageCount = 0, maxPage = 0;
        bool haveNextPage = false;

        public override void GetList()
        {
            string[] keys = new string[] { "12", "8", "13", "14", "15" };
            //顺序如上标签   二手房、租房、写字楼、商业、厂房/仓库/土地 
            int index = 0;
            foreach (var key in keys)
            {
                string url = "http://fang.vip.58.com/youxian/" + key + "/";
                var uList = new List<string>();
                // These defaults cover key "12". Only "8" changes the type to Rent, and "13", "14"
                // and every other key change only the subtype, so all keys except "8" stay Sell
                // listings.
                HouseDataType type = HouseDataType.Sell;
                HouseDataSubType subType = HouseDataSubType.SellOther;
                switch (key)
                {
                    case "12":
                        break;
                    case "8":
                        type = HouseDataType.Rent;
                        break;
                    case "13":
                        subType = HouseDataSubType.SellOffice;
                        break;
                    case "14":
                        subType = HouseDataSubType.SellShop;
                        break;
                    default:
                        subType = HouseDataSubType.SellReservoirArea;
                        break;
                }
                pageCount = 0;
                GetSubList(url, index, uList, type, subType);
                // The position in keys becomes the tab index passed as tabKey, so it must stay
                // aligned with Tabs.
                index++;
            }
        }
        private void GetSubList(string url,int tabKey,List<string> urlList, HouseDataType type, HouseDataSubType subType)
        {
            // Checked before each page download, so a stop takes effect mid-tab and also skips the
            // later tabs.
            if (!_isRunning) return;
            var html = PostBase.PostHelper.DownloadString(url);
            List<HouseData> dataList = new List<HouseData>();
            string nextPageUrl = string.Empty;
            if (!string.IsNullOrEmpty(html))
            {
                // A page carrying the "not opened" notice yields no items, but it still counts as
                // a page and reports an empty batch.
                if (!html.Contains("尚未开通此类别"))
                {
                    var doc = Openlab.Utils.Html.HtmlDocument.Create(html);
                    foreach (var node in doc.GetElementsByTagName("a"))
                    {
                        var nodeHref = node.GetAttributeString("href", string.Empty);
                        // A link counts as a listing when it ends in .shtml and is not contained
                        // in the current page url, so a link back to the page itself is skipped.
                        if (nodeHref.EndsWith(".shtml") && !url.Contains(nodeHref))
                        {
                            var model = new HouseData();
                            model.DataType = type;
                            model.SubType = subType;
                            model.Title = node.Text.Trim();
                            model.CurrentUrl = nodeHref;
                            string refreshId = string.Empty;
                            // The refresh id is the value of the first input found three ancestors
                            // above the link. A listing with no input there makes the index throw.
                            var valueNodeList = node.Parent.Parent.Parent.GetElementsByTagName("input");
                            refreshId = valueNodeList[0].GetAttributeString("value", string.Empty);
                            model.RefreshId = refreshId;
                            dataList.Add(model);
                        }
                        else if (node.Text.Contains("下一页"))
                        {
                            if (!string.IsNullOrEmpty(nodeHref))
                            {
                                if (nodeHref.StartsWith("?"))//href="?param=fds"这种格式，获取url的时候会拿到?及其后面的字
                                {
                                    // For a query-only href, the current query is replaced rather
                                    // than appended: ".../12/?p=1" with "?p=2" becomes
                                    // ".../12/?p=2".
                                    if (url.Contains("?"))
                                    {
                                        nextPageUrl = url.Substring(0, url.IndexOf("?")) + nodeHref;
                                    }
                                    else 
                                    {
                                        nextPageUrl = url +nodeHref;
                                    }
                                }
                                else
                                {
                                    // Other hrefs are resolved against the current page url by
                                    // GetContextUrl.
                                    nextPageUrl = HousePostBase.GetContextUrl(url, nodeHref); 
                                }
                            }
                        }
                    }
                }
            }
            // The batch is reported before the next page is fetched, even when it is empty.
            UpdateHandler(tabKey, dataList);
            maxPage = Math.Max(maxPage, ++pageCount);
            haveNextPage = !string.IsNullOrEmpty(nextPageUrl);
            // Each further page adds one level of recursion, so stack depth grows with the tab's
            // page count.
            if (!string.IsNullOrEmpty(nextPageUrl))
            {
                GetSubList(nextPageUrl, tabKey, urlList, type, subType);
            }
        }
    }
}
