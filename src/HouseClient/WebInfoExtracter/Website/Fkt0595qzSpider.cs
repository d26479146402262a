/*
 * Crawls rental and sale listings from a site whose list pages are reached by posting a form back,
 * not by changing a query string. NextpageInit picks the start URL by spider type.
 * DownloadNextPageHtml downloads the current page, turns it into form data, sets a cookie and
 * posts the form back, all through the single _postHelper. GetInfoList then reads listing tables
 * and keeps only entries marked as "个人" that have a parsable time. GetInfo fills each entry by
 * passing a CollectContext to Fkt0595qzSpiderForBrowser.GetData.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;
using HouseClient;

#endregion

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    ///     同城房产网
    /// 换页需要post数据
    /// </summary>
    public class Fkt0595qzSpider : Spider
    {
        #region  Init
        /// <summary>
        /// One post helper serves every list-page and info-page request, so the cookie set in
        /// DownloadNextPageHtml stays on the object used for later requests.
        /// </summary>
        private readonly HousePostData _postHelper = null;

        #region ctor
        public Fkt0595qzSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // _encode is the encoding GetInfo passes to CollectContext; the post helper is built
            // with gb2312 as well.
            _encode = System.Text.Encoding.GetEncoding("gb2312");

            _postHelper = new HousePostData(Encoding.GetEncoding("gb2312"), new HttpClient());
        }
        #endregion
        #endregion

        /// <summary>
        /// Only the two listed spider types set a start URL; any other type keeps whatever
        /// base.NextpageInit left.
        /// </summary>
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租:
                    listpager.ListPageStartUrl = "http://www.0595qz.com/info/default.aspx?type=%u51fa%u79df";
                    break;
                case SpiderType.出售:
                    listpager.ListPageStartUrl = "http://www.0595qz.com/info/default.aspx?type=%u51fa%u552e";
                    break;
            }
        }
        /// <summary>
        /// The next page is reached by the form post in DownloadNextPageHtml, not by building a
        /// URL, so RootUrl is returned unchanged.
        /// </summary>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            string url = listpager.RootUrl;
            return url;
        }

        public override string DownloadNextPageHtml(Listpager listpager)
        {
            // The current page is fetched first so its form fields can be copied into the post.
            string result = _postHelper.DownloadString(listpager.CurrPageUrl);


            HousePostWebPage p = null;
            // Create parses the downloaded HTML into the form data that PostForm sends back.
            p = HousePostWebPage.Create(result);
            if (listpager.Key.SpiderType == SpiderType.出租)
            {
                _postHelper.SetCookie(new System.Net.Cookie("renttabs", "rentSearchtabs3", "/", ".0595qz.com"));
            }
            else
            {
                _postHelper.SetCookie(new System.Net.Cookie("renttabs", "rentSearchtabs3", "/", ".0595qz.com"));
            }
            // The post response overwrites result, so the method returns the posted-back page, not
            // the page downloaded first.
            _postHelper.PostForm(new Uri(listpager.CurrPageUrl, true), listpager.ListPageStartUrl, p, null, out result, _postHelper.HtmEncoding);
            return result;
        }
       
        public override string DownloadInfoPageHtml(RemindHouseInfo houseInfo)
        {
            string url = null;
            string result=null;
            // Info pages use a plain download through the same helper; the url output is
            // discarded.
            _postHelper.DownloadString(new Uri(houseInfo.PageURL, true), houseInfo.PageURL, null, out result, out url);
            return result;
        }
        
        /// <summary>
        /// Any spider type other than the two handled cases throws.
        /// </summary>
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租:
                    return GetRentResults(listpager);
                case SpiderType.出售:
                    return GetSellResults(listpager);
                default:
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            var list = new List<RemindHouseInfo>();
            //head
            var tb = listpager.CurrPageHtmlDoc.GetElementById("rentSearchcon1");
            // Each table inside the element with id rentSearchcon1 is treated as one listing, and
            // tables with no anchor are skipped.
            foreach (var tbItem in tb.GetElementsByTagName("table"))
            {
                HtmlElement link=null;
                if(OpenlabHtmlHelper.TryGetTopHtmlElement(tbItem,"a",out link))
                {
                    string title = string.Empty;
                    // The title is the link text between "]" and "※". If that cut fails, the whole
                    // link text is used.
                    if (!FFHelper.TrySubString1(link.Text, "]", "※", out title))
                    {
                        title = link.Text;
                    }
                    var d = new RemindHouseInfo(listpager.Key);
                    // Relative hrefs are resolved against the site's info directory.
                    d.PageURL = FFHelper.GetAbsoluteUrl(link.GetAttributeString("href", "").Trim(), "http://www.0595qz.com/info/");
                    if (listpager.Key.SpiderType == SpiderType.出售)
                    {
                        // For sale entries the URL is decoded and the word "出售" is re-encoded in
                        // gb2312, so that word goes out in the site's encoding when the info page
                        // is downloaded.
                        string str2 = System.Web.HttpUtility.UrlDecode(d.PageURL);
                        str2 = str2.Replace("出售", System.Web.HttpUtility.UrlEncode("出售", System.Text.Encoding.GetEncoding("gb2312")));
                        d.PageURL = str2;

                    }
                    d.Title = title;
                    // Expects every listing table to have at least two rows; the second row holds
                    // the type and time.
                    var td2 = tbItem.GetElementsByTagName("tr")[1];
                    string subHtml = string.Empty;
                    // Only rows containing "类型：个人" are considered. The text after it, up to the
                    // cell end and stripped of tags, must give a time through TryParseTime for the
                    // entry to be kept.
                    if (FFHelper.TrySubString1(td2.HTML, "类型：个人", "</td>", out subHtml))
                    {
                        subHtml = FFHelper.ClearHTML(subHtml);
                        if (PerDataExtracter.TryParseTime(subHtml, ref d))
                            list.Add(d);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Sale list pages share the rental layout, so parsing is delegated.
        /// </summary>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            var list=GetRentResults(listpager);
            return list;
        }
    
        /// <summary>
        /// Builds a context from the entry and _encode, lets the site extractor fill a fresh
        /// HouseData, then copies the result back into info through Adapter.
        /// </summary>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            var c = new CollectContext(info, this._encode);
            var data = new HouseData();
            Fkt0595qzSpiderForBrowser.GetData(c,data);
            RemindHouseInfo.Adapter(data,ref info);
            return info ;
        }

    }
}
