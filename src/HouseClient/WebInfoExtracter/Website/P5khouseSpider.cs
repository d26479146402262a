/*
 * Crawls the list pages of a house site, turns each listing item into a RemindHouseInfo, and fills
 * one item in full by running the static parser of P5khouseSpiderForBrowser on its detail page.
 * The Spider base class calls the overrides. NextpageInit sets the first list URL, GetInfoList
 * picks the listing items, GetNextPageUrl finds the link to the next page, and GetInfo parses a
 * single listing. Rent and sell lists share one item reader, which handles two page layouts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;
using Partner.Obletix.Task.Common;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// http://zhoushan.5khouse.com
    /// </summary>
    public class P5khouseSpider : Spider
    {
        #region 构造

        public P5khouseSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // _encode is set to UTF-8, and GetInfo passes it to the context of each detail page.
            _encode = Encoding.UTF8;
        }

        #endregion

        #region 重载函数
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            string url = string.Empty;
            // The first-page URL comes from the current user's city and area, always for the
            // residence subtype. If no URL is found, ListPageStartUrl is left as it was.
            if (P5khouseListPageTaskPrototype.TryGetPageNOOneUrl(HouseGlobal.CurrentUser.City, HouseGlobal.CurrentUser.CityArea,
                HouseDataSubType.Residence, listpager.Key.SpiderType, ref url))
            {
                listpager.ListPageStartUrl = url; ;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            string nextPageUrl = string.Empty;
            List<HtmlElement> aS = listpager.CurrPageHtmlDoc.GetElementsByTagName("a");
            foreach (HtmlElement a in aS)
            {

                // The link text is compared with CurrPageNO as a string, so page number 3 matches
                // a link reading "3". The first match wins, and its href is made absolute against
                // the current page URL. If no link matches, an empty string is returned.
                if (FFHelper.EqualsString(a.Text, listpager.CurrPageNO.ToString()))
                {
                    nextPageUrl = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", ""), listpager.CurrPageUrl);
                    break;
                }
            }
            return nextPageUrl;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            // Only the Rent and Sell types are handled, and any other type throws.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    return GetRentResults(listpager);
                case SpiderType.Sell:
                    return GetSellResults(listpager);
                default:
                    throw new Exception(String.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> result = new List<RemindHouseInfo>();
            HtmlElement listDiv = null;
            // The "infolist" layout is checked first, then "infobox". If neither div is found, an
            // empty list is returned.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ById, "div", "infolist", ref listDiv))
            {
                // The helpers look up the div again themselves, so listDiv here only decides which
                // helper runs.
                result = GetRentResults1(listpager);
            }
            else if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ById, "div", "infobox", ref listDiv))
            {
                result = GetRentResults2(listpager);
            }
            return result;
        }

        public List<RemindHouseInfo> GetRentResults1(Listpager listpager)
        {
            List<RemindHouseInfo> result = new List<RemindHouseInfo>();
            HtmlElement listDiv = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ById, "div", "infolist", ref listDiv))
            {
                List<HtmlElement> lis = listDiv.GetElementsByTagName("li");
                foreach (HtmlElement li in lis)
                {
                    //只取 info
                    if (!FFHelper.EqualsString(li.CssClass, "info"))
                    {
                        continue;
                    }
                    HtmlElement href = null;
                    // Only the first link of an item is used, for both the URL and the title.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(li, "a", ref href))
                    {
                        RemindHouseInfo rhi = new RemindHouseInfo(listpager.Key);

                        rhi.PageURL = FFHelper.GetAbsoluteUrl(href.GetAttributeString("href", "").Trim(), listpager.CurrPageUrl);
                        rhi.Title = href.Text;
                        string str = string.Empty;
                        // An item is kept only if the text after 个人发布, up to the next '<', parses
                        // as a time. Items without it are dropped.
                        if (FFHelper.TrySubString3(li.HTML, "个人发布", "<", out str))
                        {
                            if (PerDataExtracter.TryParseTime(str, ref rhi))
                            {
                                result.Add(rhi);
                            }
                        }
                    }

                }

            }
            return result;
        }
        public List<RemindHouseInfo> GetRentResults2(Listpager listpager)
        {
            List<RemindHouseInfo> result = new List<RemindHouseInfo>();
            HtmlElement listDiv = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ById, "div", "infobox", ref listDiv))
            {
                // The same rules apply as in GetRentResults1, but the items are div elements with
                // class "info" instead of li elements.
                List<HtmlElement> divs = listDiv.GetElementsByTagName("div");
                foreach (HtmlElement div in divs)
                {
                    //只取 info
                    if (!FFHelper.EqualsString(div.CssClass, "info"))
                    {
                        continue;
                    }
                    HtmlElement href = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(div, "a", ref href))
                    {
                        RemindHouseInfo rhi = new RemindHouseInfo(listpager.Key);

                        rhi.PageURL = FFHelper.GetAbsoluteUrl(href.GetAttributeString("href", "").Trim(), listpager.CurrPageUrl);
                        rhi.Title = href.Text;
                        string str = string.Empty;
                        if (FFHelper.TrySubString3(div.HTML, "个人发布", "<", out str))
                        {
                            if (PerDataExtracter.TryParseTime(str, ref rhi))
                            {
                                result.Add(rhi);
                            }
                        }
                    }

                }

            }
            return result;
        }
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale lists use the same layouts, so the rent reader serves both.
            return GetRentResults(listpager);
        }
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The detail page is parsed into a fresh HouseData. Adapter then copies it back into
            // the same info object, which is returned.
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            P5khouseSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
        #endregion
    }
}
