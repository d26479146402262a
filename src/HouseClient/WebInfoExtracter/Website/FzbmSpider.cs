/*
 * Crawls 房主帮网 list pages for rent or sale entries and fetches each entry's detail page.
 * NextpageInit chooses the start list URL by the key's SpiderType and can narrow it by the key's
 * Wymc and then Comm links. GetNextPageUrl follows the anchor marked d_ico. GetInfoList turns the
 * current page's rows into RemindHouseInfo items. GetInfo parses a detail page with
 * FzbmSpiderForBrowser.GetData and copies the result into the item. Rent and sale lists are parsed
 * by the same code.
 */
using System;
using System.Collections.Generic;
using System.Text;

using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 房主帮网 http://www.fzbm.com/
    /// 
    /// 最新售房
    /// http://esf.fzbm.com/sale/?rol=0
    /// 最新租房
    /// http://esf.fzbm.com/chuzu/?rol=0
    /// 
    /// 下一页 
    /// http://esf.fzbm.com/411670/house/163/pg1/
    /// 
    /// 请求房源
	//	http://esf.fzbm.com/(House_id)/house/   //(房源页)
    /// </summary>
    public class FzbmSpider : Spider
    {
        public FzbmSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // GetInfo passes this gb2312 encoding to its CollectContext.
            _encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // RootUrl turns the relative hrefs taken from list pages into absolute URLs.
            listpager.RootUrl = "http://www.fzbm.com/";
            // Any other SpiderType keeps whatever start URL the base initialisation left.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://esf.fzbm.com/chuzu/?rol=0";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://esf.fzbm.com/sale/?rol=0";
                    break;
            }
            // Narrowing goes in stages. The Comm link is searched only from the URL reached
            // through the Wymc link. Each failure is logged and leaves the start URL at the last
            // stage that succeeded.
            if (!string.IsNullOrEmpty(listpager.Key.Wymc))
            {
                string url = string.Empty;
                if (ToolSet.TryGetGoalAnchorUrl(listpager.ListPageStartUrl, Encode, listpager.Key.Wymc, out url))
                {
                    listpager.ListPageStartUrl = url;
                    if (!string.IsNullOrEmpty(listpager.Key.Comm))
                    {
                        string url1 = string.Empty;
                        if (ToolSet.TryGetGoalAnchorUrl(listpager.ListPageStartUrl, Encode, listpager.Key.Comm, out url1))
                        {
                            listpager.ListPageStartUrl = url1;
                        }
                        else
                        {
                            RemindLogManager.Error(string.Format("NextpageInit-fzbm-{0}-{1} not find comm:{2} url:{3}",
                                listpager.Key.SubType, listpager.Key.SpiderType, listpager.Key.Comm,listpager.ListPageStartUrl));
                        }
                    }
                }
                else
                {
                    RemindLogManager.Error(string.Format("NextpageInit-fzbm-{0}-{1} not find wymc:{2} url:{3}",
                        listpager.Key.SubType, listpager.Key.SpiderType, listpager.Key.Wymc, listpager.ListPageStartUrl));
                }
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            string nextUrl = string.Empty;
            // The next-page link is the first anchor whose HTML contains d_ico. When no anchor
            // matches, the empty string is returned.
            foreach (HtmlElement ahe in listpager.CurrPageHtmlDoc.GetElementsByTagName("a"))
            {
                if (ahe.HTML.ContainsString("d_ico"))
                {
                    nextUrl = ahe.GetAttributeString("href", "").GetAbsoluteUrl(listpager.RootUrl);
                    break;
                }
            }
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
            // 175 only presizes the list. A page may yield more or fewer items.
            List<RemindHouseInfo> results = new List<RemindHouseInfo>(175);
            HtmlElement ramHE = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc,
                TryGetHEByTagEnum.Attribute,
                "div", "fz_main", ref ramHE))
            {

                foreach (HtmlElement div in ramHE.GetElementsByTagName("div"))
                {
                    // Only divs whose class is exactly es_fz_n are treated as listing rows.
                    if (div.CssClass.EqualsString("es_fz_n"))
                    {
                        // The second anchor of a row carries the detail link and title. A row with
                        // fewer than two anchors makes this index throw.
                        HtmlElement anchor = div.GetElementsByTagName("a")[1];
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);

                        info.PageURL = anchor.GetAttributeString("href", string.Empty).Trim().GetAbsoluteUrl(listpager.RootUrl);
                        info.Title = anchor.Text.Trim();
                        string s = string.Empty;
                        // If a row has text between 更新时间： and （, it is kept only when TryParseTime
                        // accepts it. Rows without that text get a default time instead and are
                        // always kept.
                        if (div.HTML.TrySubString1("更新时间：", "（", out s))
                        {
                            if (PerDataExtracter.TryParseTime(s, ref info))
                            {
                                results.Add(info);
                            }
                        }
                        else
                        {
                            // The default is 5 minutes before server time for rent keys and 3
                            // hours before for any other key. Sale rows reached through
                            // GetSellResults get the 3-hour default.
                            if (listpager.Key.SpiderType == SpiderType.Rent)
                            {
                                info.PublishTime = HouseGlobal.SrvDateTime.AddMinutes(-5);
                            }
                            else
                            {
                                info.PublishTime = HouseGlobal.SrvDateTime.AddHours(-3);
                            }

                            results.Add(info);
                        }
                    }
                }
            }
            return results;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale lists share the rent list layout, so the rent parser is reused unchanged.
            List<RemindHouseInfo> results = GetRentResults(listpager);
            return results;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // A fresh HouseData is filled from the detail page. Adapter then copies it into the
            // passed item, which is returned.
            CollectContext context = new CollectContext(info, _encode);
            HouseData tInfo = new HouseData();
            FzbmSpiderForBrowser.GetData(context, tInfo);
            RemindHouseInfo.Adapter(tInfo, ref info);
            return info;
        }
    }
}
