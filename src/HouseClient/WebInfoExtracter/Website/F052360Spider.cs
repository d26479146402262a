/*
 * Crawls rent and sale listings from one property site whose pages are decoded as gb2312.
 * NextpageInit sets a common RootUrl and a start page for each SpiderType. GetInfoList turns each
 * list page into RemindHouseInfo rows, and rent and sale pages are read the same way. GetInfo
 * fills a row from its detail page through F052360SpiderForBrowser and RemindHouseInfo.Adapter,
 * using the _encode value set by the constructor.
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
    ///     052360房产信息爬虫
    /// 出租：http://www.052360.com/post/fangwu/chuzu/gr/
    /// 出售：http://www.052360.com/post/fangwu/chushou/gr/
    /// </summary>
    public class F052360Spider : Spider
    {
        #region ctor
        /// <summary>
        /// Pages are decoded as gb2312.
        /// </summary>
        public F052360Spider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            _encode = System.Text.Encoding.GetEncoding("gb2312");
        }
#endregion

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // RootUrl is set before the switch, so relative links resolve on the same host for
            // every type, including types the switch skips.
            listpager.RootUrl = "http://www.052360.com/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租:
                    listpager.ListPageStartUrl = "http://www.052360.com/post/fangwu/chuzu/gr/";
                    break;
                case SpiderType.出售:
                    listpager.ListPageStartUrl = "http://www.052360.com/post/fangwu/chushou/gr/";
                    break;
            }
        }
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            // Any SpiderType other than rent or sale throws, and both handled types end in
            // GetRentResults.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租:
                    return GetRentResults(listpager);
                case SpiderType.出售:
                    return GetSellResults(listpager);
                default:
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            // The initial capacity of 175 only reserves space; it does not limit the page.
            var list = new List<RemindHouseInfo>(175);
            //head
            HtmlElement tb=listpager.CurrPageHtmlDoc.GetElementById("newscontent");
            // All divs under the newscontent element are scanned, and only those whose class
            // equals esfcen count as listing rows.
            var tbList = tb.GetElementsByTagName("div");
            foreach (var tbItem in tbList)
            {
                if (!FFHelper.EqualsString(tbItem.CssClass,"esfcen"))
                    continue;
                //body
                HtmlElement link=null;
                if (OpenlabHtmlHelper.TryGetTopHtmlElement(tbItem, "a", out link))
                {
                    var d = new RemindHouseInfo(listpager.Key);

                    // The row's first anchor gives the link, resolved against RootUrl, and its
                    // trimmed text gives the title.
                    d.PageURL = FFHelper.GetAbsoluteUrl(link.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                    d.Title = link.Text.Trim();
                    string subHtml = string.Empty;
                    // Reads the fccc block of the row and takes its last span as the posting time;
                    // rows with no span are dropped.
                    if (FFHelper.TrySubString1(tbItem.HTML, "\"fccc\"", "</div>", out subHtml))
                    {
                        // The block is split into the contents of its span elements, in order. For
                        // spans a, b and c, list2 holds three strings, and index Count - 1 = 2
                        // picks c.
                        var list2 = FFHelper.SplitByHtmlElement(subHtml, "span");
                        if (list2.Count > 0)
                        {
                            subHtml = list2[list2.Count - 1];
                            // A last span that does not parse as a time also drops the row.
                            if (PerDataExtracter.TryParseTime(subHtml, ref d))
                                list.Add(d);
                        }
                    }
                }
            }
            return list;
        }
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale list pages share the rent layout, so the same parser is reused.
            var list=GetRentResults(listpager);
            return list;
        }
        
        
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The row and the gb2312 encoding form the context. F052360SpiderForBrowser fills a
            // new HouseData, and Adapter writes it back into info before info is returned.
            var c = new CollectContext(info, this._encode);
            var data = new HouseData();
            F052360SpiderForBrowser.GetData(c,data);
            RemindHouseInfo.Adapter(data,ref info);
            return info ;
        }
    }
}
