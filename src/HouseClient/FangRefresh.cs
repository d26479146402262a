/*
 * Scrapes the sale and rental listing pages of a site's agent backend and reports the listings
 * page by page. GetList builds both start URLs from the post helper's base URL and sets up a
 * second HTTP helper, sharing the session cookies, for thumbnail downloads. It then walks the sale
 * tab before the rental tab. GetSubList downloads one page and turns each new matching link into a
 * HouseData with a title, an id and a locally cached thumbnail. It hands that page's list to
 * UpdateHandler and then recurses into the "下一页" link. pageCount is reset between tabs, while
 * maxPage and haveNextPage carry across both tabs and back MaxPage and IsHaveNextPage.
 */
using System;
using System.Collections.Generic;
using HouseCommon;
using System.IO;

namespace HouseClient
{
    /// <summary>
    /// 房天下刷新类
    /// </summary>
    public class FangRefresh : HouseRefresh
    {
        string sellUrl = string.Empty;
        string rentUrl = string.Empty;

        /// <summary>
        /// Created in GetList, so GetSubList can only run after GetList.
        /// </summary>
        HousePostData imgHelper = null;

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
        /// pageCount counts the pages of the current tab, and maxPage keeps the largest count over
        /// all tabs. With 3 sale pages and 2 rental pages, maxPage ends at 3.
        /// </summary>
        int pageCount = 0, maxPage = 0;
        bool haveNextPage = false;

        public override void GetList()
        {
            sellUrl = HousePostBase.GetContextUrl(PostBase.PostHelper.Url, "/magent/house/houselist.aspx?businesstype=cs");
            rentUrl = HousePostBase.GetContextUrl(PostBase.PostHelper.Url, "/magent/house/houselist.aspx?businesstype=cz");
            List<string> sellUrls = new List<string>();
            List<string> rentUrls = new List<string>();

            // The image helper is given the main helper's Cookies, so thumbnail requests use the
            // same session.
            imgHelper = new HousePostData(this.PostBase.PostHelper.HtmEncoding, new HttpClient());
            imgHelper.IsSleep = false;
            imgHelper.BrowseModel.Cookies = PostBase.PostHelper.BrowseModel.Cookies;

            // Tab keys 0 and 1 follow the order of Tabs. Listings on the rental tab are tagged
            // HouseDataType.New.
            GetSubList(sellUrl, "/chushou/", 0, sellUrls, HouseDataType.Old, HouseDataSubType.None);
            // The reset makes rental pages count from 1 again.
            pageCount = 0;
            GetSubList(rentUrl, "/chuzu/", 1, rentUrls, HouseDataType.New, HouseDataSubType.None);
        }
        /// <summary>
        /// 获取当前网页
        /// </summary>
        private void GetSubList(string url, string key, int tabKey, List<string> urlList, HouseDataType type, HouseDataSubType subType)
        {
            // _isRunning is checked here and before each link. A stopped page returns without
            // calling UpdateHandler.
            if (!_isRunning) return;
            string html = PostBase.PostHelper.DownloadString(url);

            Openlab.Utils.Html.HtmlDocument doc = Openlab.Utils.Html.HtmlDocument.Create(html);
            List<HouseData> list = new List<HouseData>();
            Openlab.Utils.Html.HtmlElement nextPage = null;
            string tempPath = Path.Combine(HouseCommon.CityManager.CurrentPath, "temp");

            foreach (var item in doc.GetElementsByTagName("a"))
            {
                if (!_isRunning) return;
                string curHref = item.GetAttributeString("href", string.Empty);
                // urlList is shared across all pages of a tab, so a listing link already seen on
                // any earlier page is skipped.
                if (curHref.Contains(key) && !urlList.Contains(curHref))
                {
                    urlList.Add(curHref);
                    // The link's grandparent must hold at least three p elements, the third being
                    // the title. The nearest ancestor named "tr" (any case) must hold the id input
                    // and the thumbnail img.
                    var tempTr = item.Parent.Parent;
                    //查找tr
                    Openlab.Utils.Html.HtmlElement tr = null;
                    var p = tempTr.Parent;
                    while (true)
                    {                        
                        if (p.Name.ToLower() == "tr")
                        {
                            tr = p;
                            break;
                        }
                        p = p.Parent;
                    }

                    var ps = tempTr.GetElementsByTagName("p");

                    string curTitle = ps[2].Text.Trim();
                    //房源信息
                    HouseData h = new HouseData();
                    h.DataType = type;
                    h.SubType = subType;
                    h.Title = curTitle;
                    h.CurrentUrl = curHref;
                    //ID
                    string curId = string.Empty;
                    var ele = tr.GetElementsByTagName("input");
                    curId = ele[0].GetAttributeString("value", string.Empty);
                    h.RefreshId = curId;
                    //图片地址
                    var imgs = tr.GetElementsByTagName("img");
                    h.Address = imgs[0].GetAttributeString("src", string.Empty);

                    string key1 = string.Empty;
                    int pos = 0, pos2 = 0;
                    // The cache name is the folder segment just before the file name. For
                    // ".../a/123/s.jpg", pos2 moves back onto '3', pos lands on '1', and the
                    // substring is "123".
                    pos2 = h.Address.LastIndexOf('/');
                    pos2--;
                    pos = h.Address.LastIndexOf('/', pos2) + 1;
                    string newPath = Path.Combine(tempPath, Path.GetFileName(h.Address.Substring(pos, pos2 - pos + 1)));
                    // A thumbnail is downloaded only when no cached file has that name, passing
                    // the list page URL along with the image URL.
                    if (!File.Exists(newPath))
                    {
                        //没有这个文件
                        //从网上下载
                        System.Drawing.Image img = imgHelper.GetImage(h.Address, url, null);
                        img.Save(newPath);
                    }
                    // Address now holds the local file path instead of the remote URL.
                    h.Address = newPath;
                    list.Add(h);
                }
                else if (item.Text == "下一页")
                {
                    // If several links read "下一页", the last one on the page is used.
                    nextPage = item;
                }
            }

            // UpdateHandler is called once per page, even when the list is empty.
            UpdateHandler.Invoke(tabKey, list);
            maxPage = Math.Max(maxPage, ++pageCount);
            haveNextPage = nextPage != null;

            if (nextPage != null)
            {
                string nextUrl = nextPage.GetAttributeString("href", string.Empty);
                // Only root-relative next links are followed; any other form ends the walk, though
                // haveNextPage stays true.
                if (nextUrl.StartsWith("/"))
                {
                    nextUrl = HousePostBase.GetContextUrl(url, nextUrl);
                    GetSubList(nextUrl, key, tabKey, urlList, type, subType);
                }
            }
        }


        public override string[] Tabs
        {
            get { return new string[] { "出售房源", "出租房源" }; }
        }
    }
}
