/*
 * Crawls the rent and sale list pages of one housing site and turns each page into RemindHouseInfo
 * entries. NextpageInit fixes the root URL and a start URL, and GetNextPageUrl steps the PageNo
 * value of the current URL. GetRentResults reads the li items of the live_list list, and GetInfo
 * fills one entry through ZblzSpiderForBrowser.GetData and RemindHouseInfo.Adapter. The
 * constructor sets no encoding, so _encode stays as the base Spider leaves it.
 */
using System;
using System.Collections.Generic;
using HouseClient.WebInfoExtracter.Website;

namespace HouseClient.WebInfoExtracter.Website
{
    public class ZblzSpider : Spider
    {
        public ZblzSpider(SpiderKey spiderKey)
            : base(spiderKey)
        { }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.zblz.net/live/";
            // Rent gets its own start URL, and every other type, not only Sell, gets the second
            // one; the two URLs differ only in their key parameter.
            listpager.ListPageStartUrl = listpager.Key.SpiderType == SpiderType.Rent ? "http://www.zblz.net/live/default.html?Colname=2&KeyWord=&PageNo=1&pic=&lie=1&keyword1=&keyword2=&keyword3=0&key=222&areaid=&youxiao=0" : "http://www.zblz.net/live/default.html?Colname=2&KeyWord=&PageNo=1&pic=&lie=1&keyword1=&keyword2=&keyword3=0&key=221&areaid=&youxiao=0";
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            // The next page comes from stepping PageNo in the current URL by 1.
            string nextPageUrl = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "PageNo", 1);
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
                default:
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>();

            Openlab.Utils.Html.HtmlElement divCol3 = null;
            // A page without a ul of class live_list returns an empty list.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ClASS, "ul", "live_list", out divCol3))
            {
                // One try covers the whole loop: any failing item ends parsing of the page and
                // logs the page HTML, while the entries gathered before it are still returned.
                try
                {
                    foreach (var li in divCol3.GetElementsByTagName("li"))
                    {
                        #region
                        // The second anchor of each li holds the detail link; a li with fewer than
                        // two anchors throws and ends the loop through the catch below.
                        var a = li.GetElementsByTagName("a")[1];
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        // Relative links resolve against RootUrl rather than the current page URL.
                        info.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                        // Ellipsis characters are stripped from the title.
                        info.Title = FFHelper.ClearStrings(a.Text, "…");
                        string timeStr = null;
                        if (FFHelper.TrySubString1(li.HTML, "\"d\"", "<", out timeStr))//发布于 2012年08月15日 15:11
                        {
                            if (FFHelper.TrySubString1(timeStr, ">", "", out timeStr))
                            {
                                // Passed by ref (was out, which dropped the URL and title set above).
                                if (PerDataExtracter.TryParseTime(timeStr, ref info))
                                {
                                    results.Add(info);
                                }
                            }
                        }
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    RemindLogManager.ErrorFormat(ex, "html:\r\n{0}", listpager.CurrPageHtmlDoc.HTML);
                }
            }

            return results;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale pages use the rent parser.
            return GetRentResults(listpager);
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {

            // _encode here is whatever the base class set, since this spider never assigns one.
            var context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            ZblzSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }
}
