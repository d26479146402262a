/*
 * Crawls a house-listing website for one city and one listing type, as overrides of a Spider base
 * class. NextpageInit finds the city's root URL on the site's city index page, then builds the
 * first list-page URL for rentals or sales from that root's subdomain, storing both on the
 * Listpager. GetNextPageUrl and GetInfoList both read the Listpager's current parsed page, one to
 * follow the next-page link and the other to pull listing entries with their update times. GetInfo
 * then fills one entry from its detail page. The encoding set in the constructor is used both for
 * the city download and for detail-page parsing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class FccsSpider : Spider
    {
        public FccsSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // The site is read as GB2312.
            _encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);

            #region 获取城市列表
            string html1 = string.Empty;
            // Downloads the city index on each init to find this key's city root URL; throws if no
            // link text contains the city name.
            using (HttpClient hc = new HttpClient(null,_encode))
            {
                html1 = hc.DownloadString("http://www.fccs.com/city/");
            }
            HtmlDocument docCitys = HtmlDocument.Create(html1);
            HtmlElement divCitys = null;
            // Links are searched only inside the span with class hui6c, and the first one in
            // document order whose text matches Key.City is taken.
            if (OpenlabHtmlHelper.TryGetHtmlElement(docCitys, TryGetHEByTagEnum.Q_Class, "span", "hui6c", ref divCitys))
            {
                List<HtmlElement> hes = divCitys.GetElementsByTagName("a");
                foreach (HtmlElement he in hes)
                {
                    if (FFHelper.ContainsString(he.Text, Key.City))
                    {
                        listpager.RootUrl = he.GetAttributeString("href", "");
                        break;
                    }
                }
            }
            // This check also covers the case where the hui6c span is missing, since no link is
            // then examined.
            if (string.IsNullOrEmpty(listpager.RootUrl))
            {
                throw new Exception("not find city: " + Key.City);
            }
            #endregion 

            string subUrl = string.Empty;
            FFHelper.TrySubString1(listpager.RootUrl, "http://", ".", out subUrl);
            // Only rent and sale get a start URL; other types leave it unset.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = string.Format("http://rent.{0}.fccs.com/lease/search/fr1_so5.html", subUrl);
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = string.Format("http://second.{0}.fccs.com/sale/search/fr1_so5.html", subUrl);
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            string nextPageUrl = string.Empty;
            List<HtmlElement> hes = listpager.CurrPageHtmlDoc.GetElementsByTagName("a");
            foreach (HtmlElement he in hes)
            {
                // Paging stops when no link text holds the next-page word, returning an empty URL.
                if (FFHelper.ContainsString(he.Text, "下一页"))
                {
                    // The href may be relative, so it is resolved against the current page URL.
                    nextPageUrl = FFHelper.GetAbsoluteUrl(he.GetAttributeString("href", ""), listpager.CurrPageUrl);
                    break;
                }
            }
            return nextPageUrl;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    return GetRentResults(listpager);
                case SpiderType.Sell:
                    return GetSellResults(listpager);
            }
            // Any type other than rent or sale throws here, in line with NextpageInit, which
            // builds no start URL for such types.
            throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
        }


        #region spider

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>();
            HtmlElement divList = null;
            // A page without a div of class fy_list yields an empty list rather than an error.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Q_Class, "div", "fy_list", ref divList))
            {
                List<HtmlElement> divResults = divList.GetElementsByTagName("div");
                foreach (HtmlElement divResult in divResults)
                {
                    // Only divs whose class is exactly "info0" are listings.
                    if (!FFHelper.EqualsString(divResult.CssClass, "info0"))
                    {
                        continue;
                    }

                    HtmlElement ae = null;
                    // Title and detail URL come from the listing's top-level link, and listings
                    // without one are skipped.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(divResult, "a", ref ae))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        info.PageURL = FFHelper.GetAbsoluteUrl(ae.GetAttributeString("href", "").Trim(), listpager.CurrPageUrl);
                        info.Title = ae.Text;

                        string s = string.Empty;
                        // The update time is cut from raw HTML. The code takes the text after the
                        // "w_c_5" class value up to </label>, keeps what follows the first ">",
                        // and strips the word 更新. The remaining time text goes to TryParseTime,
                        // which receives info by ref.
                        if (FFHelper.TrySubString1(divResult.HTML, "\"w_c_5\"", "</label>", out s))
                        {
                            if (FFHelper.TrySubString1(s, ">", "", out s))
                            {
                                s = FFHelper.ClearStrings(s, "更新");
                                // Listings whose update time cannot be parsed are dropped.
                                if (PerDataExtracter.TryParseTime(s, ref info))
                                {
                                    results.Add(info);
                                }
                            }
                        }
                    }
                }
            }
            return results;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale lists use the same markup as rentals.
            List<RemindHouseInfo> results = GetRentResults(listpager); 

            return results;
        }


        #endregion


        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // Detail pages are parsed by the browser parser with this site's encoding, then copied
            // back into info.
            CollectContext c = new CollectContext(info, _encode);
            HouseData data = new HouseData();

            FccsSpiderForBrowser.GetData(c, data);

            // Adapter takes info by ref, so the reference returned below may not be the same
            // object that was passed in.
            RemindHouseInfo.Adapter(data, ref info);

            return info;
        }
    }
}
