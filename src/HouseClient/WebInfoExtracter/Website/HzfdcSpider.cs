/*
 * Drives a list-page crawl of a property site through overrides of Spider. NextpageInit sets the
 * root URL and a start URL for each listing kind. GetInfoList turns the current list page into
 * RemindHouseInfo entries. GetNextPageUrl derives the following page from the current URL. GetInfo
 * fills one entry by scraping its detail page through a CollectContext, using the gb2312 encoding
 * set in the constructor. Rent and sell lists share one parser, and an entry is kept only when its
 * time text parses.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class HzfdcSpider : Spider
    {
        public HzfdcSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // GetInfo passes this encoding to CollectContext when it loads detail pages.
            _encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // Relative links from the list pages are resolved against this root, which is the
            // same host as the list URLs below.
            listpager.RootUrl = "http://house.heze.cc/";
            // Only Rent and Sell get a start URL here; any other type keeps whatever the base
            // initialisation set.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://house.heze.cc/search.php?chid=2&caid=4&mchid=1";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://house.heze.cc/search.php?chid=3&caid=3&mchid=1";
                    break;

            }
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
                    // Types other than Rent and Sell raise an exception instead of returning an
                    // empty list.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            string nextPageUrl = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "page", 1);
            return nextPageUrl;
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> resultList = new List<RemindHouseInfo>();

            HtmlElement tableElement = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ByClass, "div", "house-list-body", ref tableElement))
            {
                foreach (HtmlElement houseElement in tableElement.GetElementsByTagName("div"))
                {
                    // Only div elements with class appraise are treated as listing rows; all other
                    // nested divs are skipped.
                    if (!FFHelper.EqualsString(houseElement.CssClass, "appraise"))
                    {
                        continue;
                    }
                    HtmlElement aelement = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(houseElement, "a", ref aelement))
                    {
                        RemindHouseInfo remindHouseInfo = new RemindHouseInfo(listpager.Key);
                        // The href is trimmed and resolved against RootUrl, and the link's title
                        // attribute becomes the entry title, with "" as the fallback.
                        remindHouseInfo.PageURL = FFHelper.GetAbsoluteUrl(aelement.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                        remindHouseInfo.Title = aelement.GetAttributeString("title", "");

                        //时间
                        string timeStr = string.Empty;
                        // The time is the text after a <span> up to the next "<". Rows without
                        // that text, or whose time fails TryParseTime, are left out of the result.
                        if (FFHelper.TrySubString3(houseElement.HTML, "<span>", "<", out timeStr))
                        {
                            if (PerDataExtracter.TryParseTime(timeStr, ref remindHouseInfo))
                            {
                                resultList.Add(remindHouseInfo);
                            }

                        }
                    }
                }
            }
            return resultList;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {

            // Sale lists are parsed with the rent parser, so both kinds differ only in their start
            // URL.
            return GetRentResults(listpager);
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The detail page is parsed into a new HouseData, which RemindHouseInfo.Adapter
            // receives together with info. The same info object is then returned.
            var context = new CollectContext(info, _encode);
            var houseData = new HouseData();
            HzfdcSpiderForBrowser.GetData(context, houseData);
            RemindHouseInfo.Adapter(houseData, ref info);
            return info;
        }
    }
}
