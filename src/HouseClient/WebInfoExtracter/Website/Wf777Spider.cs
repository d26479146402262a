/*
 * Crawls 潍坊777网 list pages for rent or sale entries. NextpageInit picks the start search URL by
 * SpiderType. GetNextPageUrl builds the next page from the current URL's page parameter instead of
 * reading a link. GetInfoList turns the info rows under the esfy div into RemindHouseInfo items.
 * GetInfo fills each item from its detail page through Wf777SpiderForBrowser.GetData. Rent and
 * sale lists share one row parser.
 */
using System;
using System.Collections.Generic;
using System.Text;

using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 潍坊777网 http://www.wf777.com/
    /// 
    /// 最新售房
    /// http://www.wf777.com/search.php?chid=2&caid=4&mchid=1
    /// 最新租房
    /// http://www.wf777.com/search.php?chid=3&caid=3&mchid=1
    /// 
    /// 下一页 
    /// http://www.wf777.com/...&page=116
    /// 
    /// 请求房源
	//	http://www.wf777.com/   //(房源页)
    /// </summary>
    public class Wf777Spider : Spider
    {
        public Wf777Spider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // GetInfo decodes detail pages with this gb2312 encoding.
            _encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // RootUrl turns the relative row hrefs into absolute URLs.
            listpager.RootUrl = "http://www.wf777.com/";
            // Any other SpiderType keeps the start URL left by the base initialisation.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://www.wf777.com/search.php?chid=3&caid=3&mchid=1";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.wf777.com/search.php?chid=2&caid=4&mchid=1";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            string nextUrl = string.Empty;
            // The next URL comes from the current page URL, the page parameter and a step of 1,
            // not from a link on the page.
            nextUrl = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "page", 1);
            return nextUrl;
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
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>(175);
            HtmlElement ramHE = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc,
                TryGetHEByTagEnum.Attribute,
                "div", "esfy", ref ramHE))
            {

                foreach (HtmlElement div in ramHE.GetElementsByTagName("div"))
                {
                    // Rows are divs whose class attribute is exactly info. A row without an anchor
                    // is skipped.
                    if (div.GetAttributeString("class", string.Empty).EqualsString("info"))
                    {
                        HtmlElement anchor = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(div, "a", ref anchor))
                        {
                            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);

                            info.PageURL = anchor.GetAttributeString("href", string.Empty).Trim().GetAbsoluteUrl(listpager.RootUrl);
                            info.Title = anchor.Text.Trim();
                            string s = string.Empty;
                            // The update time is the span text with 更新 removed. A row without a
                            // span is given one day before the local clock, as a string fed to the
                            // same parser.
                            if (div.HTML.TrySubString3("<span>", "</span>", out s))
                            {
                                s = s.ClearStrings("更新");
                            }
                            else
                            {
                                System.DateTime dt = System.DateTime.Now;
                                dt = dt.AddDays(-1);
                                s = dt.ToString();
                            }
                            // Only rows whose time parses are kept.
                            if (PerDataExtracter.TryParseTime(s, ref info))
                            {
                                results.Add(info);
                            }
                        }
                    }
                }
            }
            return results;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale lists reuse the rent row parser unchanged.
            List<RemindHouseInfo> results = GetRentResults(listpager);
            return results;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // A fresh HouseData is filled from the detail page, and Adapter copies it into the
            // item that is returned.
            CollectContext context = new CollectContext(info, _encode);
            HouseData tInfo = new HouseData();
            Wf777SpiderForBrowser.GetData(context, tInfo);
            RemindHouseInfo.Adapter(tInfo, ref info);
            return info;
        }
    }
}
