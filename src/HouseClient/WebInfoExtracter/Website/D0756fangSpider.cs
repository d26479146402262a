/*
 * Collects rental and sale listings from 21918 list pages. NextpageInit sets the first list page
 * for each type and the host used to resolve links. GetNextPageUrl follows the pager in the
 * current document, and GetInfoList turns listing rows into houses. GetInfo then completes each
 * house from its detail page. Sale pages are parsed exactly like rent pages, and all text is read
 * as UTF-8.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Start URLs are on house.21918.com while RootUrl is another host, and relative detail links
    /// are resolved against RootUrl. Detail pages are parsed by P21918SpiderForBrowser.
    /// </summary>
    public class D0756fangSpider : Spider
    {
        public D0756fangSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // GetInfo also passes this encoding into the CollectContext it builds for each detail
            // page.
            _encode = Encoding.UTF8;
        }

        protected override void NextpageInit(Listpager listpager)
        {
            // The base method runs first, so the values set below replace whatever it assigned.
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.csgfw.cn/";
            // Types other than Rent and Sell keep the start URL the base method set.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://house.21918.com/Rent-0-0-0-0-0-0-0-1-0--p1.html";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://house.21918.com/Sale-0-0-0-0-0-0-0-1-0--p1.html";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            // The next page is found from the pager markup of the current document.
            string nextPageUrl = Listpagers.GetNextPageUrl2(listpager.CurrPageHtmlDoc, listpager.CurrPageUrl);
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
                    // Only Rent and Sell are supported; any other type throws.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> result = new List<RemindHouseInfo>();
            HtmlElement houseListElement = null;
            // When the "Left" container is missing, the result is an empty list rather than an
            // error.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.HasAttributeOrClass, "div", "Left", ref houseListElement))
            {
                foreach (HtmlElement item in houseListElement.GetElementsByTagName("div"))
                {
                    // Only divs with class exactly "c" inside the "Left" container are listings.
                    if (!FFHelper.EqualsString(item.CssClass,"c"))
                    {
                        continue;
                    }
                    HtmlElement a = null;
                    // The row's first anchor gives both the link and the title; a row without an
                    // anchor is skipped.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(item, "a", ref a))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        // The href is resolved against listpager.RootUrl, the host set in
                        // NextpageInit.
                        info.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                        info.Title = a.Text;
                        string update = string.Empty;
                        // The update time comes from the row's first span; a row without one is
                        // dropped silently.
                        if (FFHelper.TrySubString3(item.HTML, @"<span", @"</span>", out update))
                        {
                            if (FFHelper.TrySubString3(update, ">", "", out update))//"时间"
                            {
                                // Removes the "更新" label so that only the time is left for
                                // parsing. A row is kept only when its time parses.
                                update = FFHelper.ClearStrings(update, "更新");
                                if (PerDataExtracter.TryParseTime(update, ref info))
                                {
                                    result.Add(info);
                                }
                            }
                        }                        
                    }
                }
            }
            return result;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale lists share the rent layout, so they reuse the same extraction.
            return GetRentResults(listpager);
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            // The detail page is parsed into a fresh HouseData, which Adapter then copies onto the
            // same info object that is returned.
            P21918SpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }
}
