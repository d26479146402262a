/*
 * Walks five business scopes of a VIP backend and reports listings page by page for each scope.
 * GetList takes the scope codes in the same order as Tabs and maps each code to a DataType and
 * SubType. Before each scope it sets two cookies, resets pageCount and calls GetSubList with the
 * tab index. GetSubList downloads the scope URL and then premier.php, passing the scope URL, and
 * parses only the premier.php response. Links ending in ".htm" that contain "/tuiguang" become
 * HouseData entries. The walk follows the "›" link recursively while the page parameter changes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using HouseCommon;

namespace HouseClient
{
    /// <summary>
    /// 赶集高价刷新
    /// </summary>
    public class GanjiVipRefresh : HouseRefresh
    {
        /// <summary>
        /// Tabs[i] is the tab for scopeItem[i], so the tabKey passed on is an index into this
        /// array.
        /// </summary>
        public override string[] Tabs
        {
            //bizscope 4 : 二手房 3 : 租房 6 : 商铺 7 : 写字楼 5 : 厂房
            get { return new string[] { "民宅买卖", "民宅租赁", "商铺", "写字楼", "厂房" }; }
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
        /// pageCount is per scope, and maxPage is the largest page count over all scopes.
        /// </summary>
        int pageCount = 0, maxPage = 0;
        bool haveNextPage = false;

        public override void GetList()
        {
            string[] scopeItem = new string[] { "4", "3", "6", "7", "5" };


            int curTabKey = 0;

            foreach (string scope in scopeItem)
            {
                string searchUrl = "http://fangvip.ganji.com/index.php?bizScope=" + scope;
                List<string> urlList = new List<string>();

                HouseDataType type = HouseDataType.Old;
                HouseDataSubType subType = HouseDataSubType.None;
                // Both cookies are set again before each scope is read.
                PostBase.PostHelper.SetCookie(new Cookie("fangvip_free_refresh_hint", "true", "/", ".ganji.com"));
                PostBase.PostHelper.SetCookie(new Cookie("fangvip_userc_premier_freeuser", "true", "/", ".ganji.com"));
                // "4" keeps Old with no subtype, "3" becomes New, "6" is Shop and "7" is Office.
                // Any other code, here only "5", becomes Factory.
                switch (scope)
                {
                    case "4":
                        break;
                    case "3":
                        type = HouseDataType.New;
                        break;
                    case "6":
                        subType = HouseDataSubType.Shop;
                        break;
                    case "7":
                        subType = HouseDataSubType.Office;
                        break;
                    default:
                        subType = HouseDataSubType.Factory;
                        break;
                }
                pageCount = 0;
                GetSubList(searchUrl, curTabKey, urlList, type, subType);
                curTabKey++;
            }

        }
        private void GetSubList(string url, int tabKey, List<string> urlList, HouseDataType type, HouseDataSubType subType)
        {
            // The stop flag is checked only once per page, not once per link.
            if (!_isRunning) return;
            string html = PostBase.PostHelper.DownloadString(url);

            // The first download's text is replaced; only the premier.php response is parsed.
            html = PostBase.PostHelper.DownloadString("http://fangvip.ganji.com/premier.php", url);

            var doc = Openlab.Utils.Html.HtmlDocument.Create(html);
            List<HouseData> list = new List<HouseData>();
            string nextPage = string.Empty;

            if (html != null)
            {
                // A page with the "no matching listings" text reports an empty list and has no
                // next link.
                if (!html.Contains("没有找到符合条件的房源"))
                {
                    foreach (var item in doc.GetElementsByTagName("a"))
                    {
                        string curHref = item.GetAttributeString("href", string.Empty);

                        // Links contained in the current URL are skipped. urlList takes no part in
                        // this check.
                        if (curHref.EndsWith(".htm")
                            && curHref.Contains("/tuiguang")
                            && !url.Contains(curHref))
                        {
                            //房源信息
                            HouseData h = new HouseData();
                            h.DataType = type;
                            h.SubType = subType;
                            h.Title = item.Text.Trim();
                            h.CurrentUrl = curHref;
                            //ID
                            string curId = string.Empty;
                            // RefreshId is cut from the href using the "-" and ".htm" markers and
                            // stays empty if TrySubString leaves it unchanged.
                            CrawlHelper.TrySubString(curHref, "-", ".htm", ref curId);
                            h.RefreshId = curId;

                            list.Add(h);

                        }
                        else if (item.Text.Contains("›") && !String.IsNullOrEmpty(curHref))
                        {
                            //下一页
                            if (curHref.StartsWith("?"))
                            {
                                // A "?" link replaces the current query string. For
                                // "index.php?bizScope=4" and "?bizScope=4&page=2", the result is
                                // "index.php?bizScope=4&page=2". If several "›" links appear, the
                                // last one wins.
                                if (url.Contains("?"))
                                {
                                    nextPage = url.Substring(0, url.IndexOf("?")) + curHref;
                                }
                                else
                                {
                                    nextPage = url + curHref;
                                }
                            }
                            else
                            {
                                nextPage = HousePostBase.GetContextUrl(url, curHref);
                            }
                        }
                        else
                        {
                            LogManager.Debug(curHref);
                        }
                    }
                }
            }

            // UpdateHandler is called once per page, even when the list is empty.
            UpdateHandler.Invoke(tabKey, list);
            maxPage = Math.Max(maxPage, ++pageCount);
            haveNextPage = !String.IsNullOrEmpty(nextPage);

            // Recursion stops when the next link has the same "page" value as the current URL. For
            // example, page=3 pointing at page=3 ends the walk, which keeps a self-link from
            // looping.
            if (!String.IsNullOrEmpty(nextPage)
                && HouseHelper.Instance.GetUrlParamByName(url, "page") != HouseHelper.Instance.GetUrlParamByName(nextPage, "page"))
            {
                GetSubList(nextPage, tabKey, urlList, type, subType);
            }
        }
    }
}
