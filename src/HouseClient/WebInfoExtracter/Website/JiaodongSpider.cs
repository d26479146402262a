/*
 * Crawls the rent and sale listings of one housing site. NextpageInit picks the first list page by
 * spider type, GetNextPageUrl walks on from the current page, and GetInfoList turns each list page
 * into RemindHouseInfo entries. GetInfo then fills one entry's details by running
 * JiaodongSpiderForBrowser.GetData over a CollectContext and adapting the resulting HouseData back
 * into the entry. Pages are decoded as GB2312; the encoding is set once in the constructor and
 * reused when GetInfo builds its context.
 */
using System;
using System.Text;
using Openlab.Utils.Html;
using HouseClient.WebInfoExtracter.Website;
using System.Collections.Generic;

namespace HouseClient.WebInfoExtracter.Website
{
    public class JiaodongSpider : Spider
    {
        public JiaodongSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // Pages are read as GB2312, and GetInfo passes this same _encode to CollectContext.
            _encode = Encoding.GetEncoding("gb2312");
        }
        protected override void NextpageInit(Listpager listpager)
        {
            // Base setup runs first, so for types other than Rent and Sell the start URL stays
            // whatever the base set.
            base.NextpageInit(listpager);
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://fangyuan.jiaodong.net/info/chuzu/geren/";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://fangyuan.jiaodong.net/info/chushou/geren/";
                    break;
                default:
                    break;
            }
        }
        protected override string GetNextPageUrl(Listpager Listpager)
        {
            // The next link is derived from the current page's parsed document together with its
            // URL, rather than by stepping a query parameter.
            string nextPageUrl = Listpagers.GetNextPageUrl2(Listpager.CurrPageHtmlDoc, Listpager.CurrPageUrl);
            return nextPageUrl;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            // Any type other than Rent or Sell throws here.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    return GetRentResults(listpager);
                case SpiderType.Sell:
                    return GetSellResults(listpager);
                default:
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        /// <summary>
        /// Collects entries from every span inside the first div with class "liebiao mt15". A span
        /// is kept only if it has an anchor and a publish time that TryParseTime accepts, so a page
        /// without that div yields an empty list.
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>();

            HtmlElement divList_col3 = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ClASS, "div", "liebiao mt15", out divList_col3))
            {
                foreach (var span in divList_col3.GetElementsByTagName("span"))
                {
                    #region
                    var a = null as HtmlElement;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(span, "a", out a))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        info.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", "").Trim(), listpager.CurrPageUrl);
                        info.Title = a.Text;
                        string timeStr = string.Empty;
                        // Trace for "[发布:01-09]": the text after "f12" up to "]" ends in
                        // "[发布:01-09", the part after "[" is "发布:01-09", and clearing 发布 leaves
                        // ":01-09" for TryParseTime.
                        if (FFHelper.TrySubString1(span.HTML, "\"f12\"", "]", out timeStr))
                        {//[发布:01-09]
                            if (FFHelper.TrySubString1(timeStr, "[", "", out timeStr))
                            {
                                timeStr = FFHelper.ClearStrings(timeStr, "发布");
                                // An entry whose time cannot be parsed is dropped even though its
                                // URL and title were already set.
                                if (PerDataExtracter.TryParseTime(timeStr, ref info))
                                {
                                    results.Add(info);
                                }
                            }

                        }
                    }
                    #endregion
                }
            }

            return results;
        }

        /// <summary>
        /// Sale pages are parsed with exactly the rent logic.
        /// </summary>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            var results = GetRentResults(listpager);
            return results;
        }

        /// <summary>
        /// Builds a context from the entry and the GB2312 encoding, lets the browser-side extractor
        /// fill a fresh HouseData, then copies it into the same info, which is returned.
        /// </summary>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            var context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            JiaodongSpiderForBrowser.GetData(context, data);

            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }
}
