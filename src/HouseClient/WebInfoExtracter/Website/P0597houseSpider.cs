/*
 * Crawls one listing site's list pages for rent and sale and turns each row into a
 * RemindHouseInfo. These overrides are hooks of Spider. NextpageInit sets the site root and the
 * start list URL for the spider type, and GetNextPageUrl finds the next page from the current
 * page. GetInfoList parses rows from the current page, and GetInfo fills one entry from its detail
 * page through P0597houseSpiderForBrowser.GetData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using HouseClient;
using Openlab.Utils.Html;

using webLib = System.Web;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 0597House
    /// </summary>
    public class P0597houseSpider : Spider
    {
        public P0597houseSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
        }

        protected override void NextpageInit(Listpager listpager)
        {
            // The base initialisation runs first, so the root and start URL assigned here come
            // after whatever the base sets.
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.0597house.com";
            // Only rent and sale have start URLs here, and any other type keeps the value from the
            // base initialisation.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://www.0597house.com/index.php?app=list&catid=12&mtypeid=1";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.0597house.com/index.php?app=list&catid=11&mtypeid=1";
                    break;
            }
        }

        /// <summary>
        /// 根据当前分页 获取下一页链接
        /// </summary>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            // The next link is looked up from the current page's parsed document and its URL.
            string url = Listpagers.GetNextPageUrl2(listpager.CurrPageHtmlDoc, listpager.CurrPageUrl);
            return url;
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
            // Any type other than rent or sale is rejected.
            throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            // 175 is only the initial capacity, and more rows can still be added.
            List<RemindHouseInfo> result = new List<RemindHouseInfo>(175);
            HtmlElement heListInfo = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.FindByCssClass, "div", "list", ref heListInfo))
            {
                foreach (HtmlElement heInfo in heListInfo.GetElementsByTagName("ul"))
                {
                    HtmlElement heHref = null;
                    // A ul row is used only if it has an anchor. The anchor's href, made absolute
                    // against RootUrl, gives the link, and its trimmed text gives the title.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(heInfo, "a", ref heHref))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        info.PageURL = FFHelper.GetAbsoluteUrl(heHref.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
                        info.Title = heHref.Text.Trim();
                        string temp = string.Empty;
                        if (FFHelper.TrySubString3(heInfo.HTML, "<span", "</span>", out temp))
                        {
                            if (FFHelper.TrySubString1(temp, ">", "", out temp))
                            {
                                temp = FFHelper.ClearHTML(temp);
                                // A featured row shows the 优质房源 label in place of a time. It is
                                // given a time two hours before now so that it parses and stays in
                                // the results.
                                if (FFHelper.ContainsString(temp, "优质房源"))
                                {
                                    temp = DateTime.Now.AddHours(-2).ToString();
                                }
                                // Only rows whose time parses are returned.
                                if (PerDataExtracter.TryParseTime(temp, ref info))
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
            // Sale list pages share the rent layout, so the same parser is used.
            List<RemindHouseInfo> result = GetRentResults(listpager);
            return result;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The detail page is decoded with the spider's _encode, which this class does not
            // change.
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            P0597houseSpiderForBrowser.GetData(context, data);
            // Fields gathered into a fresh HouseData are copied back into the same info object
            // that is returned.
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }
}
