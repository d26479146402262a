/*
 * Collects house listings from one site for a rent or sale key. NextpageInit sets the root and
 * first list page URL for the key's type. GetInfoList sends the current list page to a parser; the
 * rent parser serves both types. That parser builds one entry per dated item in the house_list
 * block, holding an absolute link and a title. GetInfo fills an entry's details through
 * LywwwSpiderForBrowser.GetData and RemindHouseInfo.Adapter.
 */
using System;
using System.Collections.Generic;

using Openlab.Utils;
using Openlab.Utils.Html;

using HouseClient;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// http://house.lywww.com/search.php?chid=3&caid=3&mchid=1
    /// http://house.lywww.com/search.php?chid=2&caid=4&mchid=1
    /// </summary>
    public class LywwwSpider : Spider
    {
        /// <summary>
        /// _encode is not set here, so GetInfo uses whatever the base class provides.
        /// </summary>
        public LywwwSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
        }

        protected override void NextpageInit(Listpager listpager)
        {
            // Base setup runs first, so the root and start URL written below take precedence over
            // anything it set.
            base.NextpageInit(listpager);

            listpager.RootUrl = @"http://house.lywww.com/";
            // A type other than Rent or Sell leaves the start URL as the base set it, and
            // GetInfoList then throws for that type.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent: // 出租
                    listpager.ListPageStartUrl = "http://house.lywww.com/search.php?chid=2&caid=4&mchid=1";
                    break;
                case SpiderType.Sell: // 出售
                    listpager.ListPageStartUrl = "http://house.lywww.com/search.php?chid=3&caid=3&mchid=1";
                    break;
            }
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent: // 出租
                    return GetRentResults(listpager);
                case SpiderType.Sell: // 出售
                    return GetSellResults(listpager);
                default:
                    // This is a plain Exception, so a caller must catch Exception itself to handle
                    // an unknown type.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> infoList = new List<RemindHouseInfo>();

            HtmlElement houseListHE = null;
            // With no house_list div on the page, the result is an empty list rather than an
            // error.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc,
                TryGetHEByTagEnum.TagNameWithCssClass,
                "div",
                "house_list",
                ref houseListHE))
            {
                List<HtmlElement> divs = houseListHE.GetElementsByTagName("div");
                foreach (HtmlElement div in divs)
                {
                    // Only house-item divs count; the link must sit in the item's top-level p.
                    if (!FFHelper.EqualsString(div.CssClass, "house-item"))
                        continue;

                    HtmlElement pHE = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(div, "p", ref pHE))
                    {
                        HtmlElement a = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(pHE, "a", ref a))
                        {
                            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);

                            // The href is resolved against RootUrl, so NextpageInit must have run
                            // before any list page is parsed.
                            info.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                            info.Title = a.GetAttributeString("title", "");

                            // The extraction result is not checked, and it takes the first span
                            // anywhere in the item's HTML, up to the next tag. TryParseTime is the
                            // only gate, so an item whose first span is not a date is dropped.
                            string dateTimeString = string.Empty;
                            //<span>09-01</span>
                            FFHelper.TrySubString1(div.HTML,
                                "<span>", "<",
                                out dateTimeString);

                            // TryParseTime writes the parsed time into info through ref, and only
                            // entries it accepts are kept.
                            if (PerDataExtracter.TryParseTime(dateTimeString, ref info))
                            {
                                infoList.Add(info);
                            }
                        }
                    }
                }
            }

            return infoList;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale pages share the rent layout.
            return GetRentResults(listpager);
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, _encode);

            // Details are parsed into a fresh HouseData. Adapter then copies them into info, which
            // is passed by ref so it may be replaced, which is why info is returned afterwards.
            HouseData data = new HouseData();
            LywwwSpiderForBrowser.GetData(context, data);

            RemindHouseInfo.Adapter(data, ref info);

            return info;
        }
    }
}
