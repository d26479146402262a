/*
 * Crawls a site's personal rent and sale list pages, turns each listing into a RemindHouseInfo,
 * and then fills each one from its detail page. List entries are divs of class old_list. On rent
 * lists, only those mentioning 整租 are kept. GetInfo drops detail pages lacking 个人用户 by returning
 * null, and hands the rest to ZbinfoSpiderForBrowser.GetData. The resulting HouseData is copied
 * back through RemindHouseInfo.Adapter.
 */
using System;
using System.Collections.Generic;
using Openlab.Utils;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 中彬在线抓取
    /// </summary>
    /// 备注：有广告需要过滤
    public class ZbinfoSpider : Spider
    {
        public ZbinfoSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {

        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);

            listpager.RootUrl = "http://house.zbinfo.net";
            // Any spider type other than rent gets the sale list URL.
            listpager.ListPageStartUrl = listpager.Key.SpiderType == SpiderType.RentData
                ? "http://house.zbinfo.net/rent_list_personal.aspx"
                : "http://house.zbinfo.net/sell_list_personal.aspx";
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            string nextUrl = string.Empty;
            foreach (HtmlElement ele in listpager.CurrPageHtmlDoc.GetElementsByTagName("a"))
            {
                // The anchor text must match 下一页 as a whole, not just contain it. The first match
                // wins; otherwise the empty string is returned.
                if (ele.Text.EqualsString("下一页"))
                {
                    // The href is made absolute against RootUrl.
                    nextUrl = ele.GetAttributeString("href", "").Trim().GetAbsoluteUrl(listpager.RootUrl);
                    break;
                }
            }

            return nextUrl;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.RentData:
                    return GetRentResults(listpager);
                case SpiderType.SellData:
                    return GetSellResults(listpager);
                default:
                    // Other types raise an exception rather than giving an empty list.
                    throw new Exception(string.Format("Unsupport type: {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> resultList = new List<RemindHouseInfo>();

            foreach (HtmlElement eleDalWrap in listpager.CurrPageHtmlDoc.GetElementsByTagName("div"))
            {
                try
                {
                    // Only divs whose class attribute is exactly old_list are treated as listing
                    // wrappers.
                    if (!eleDalWrap.GetAttributeString("class", string.Empty).EqualsString("old_list"))
                    {
                        continue;
                    }
                    // Sale lists skip this check entirely.
                    if (listpager.Key.SpiderType == SpiderType.RentData)
                    { //广告过滤
                        if (!eleDalWrap.Text.ContainsString("整租"))
                        {
                            continue;
                        }
                    }
                    List<HtmlElement> eleDivs = eleDalWrap.GetElementsByTagName("div");
                    // Only the first imglist div in a wrapper is used. Its first anchor supplies
                    // the link, and the title comes from the title attribute rather than the
                    // anchor text.
                    foreach (HtmlElement eleInfo in eleDivs)
                    {
                        if (!eleInfo.GetAttributeString("class", string.Empty).EqualsString("imglist"))
                        {
                            continue;
                        }

                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        foreach (var item in eleInfo.GetElementsByTagName("a"))
                        {
                            HtmlElement eleA = item;
                            info.PageURL = eleA.GetAttributeString("href", "").Trim().GetAbsoluteUrl(listpager.RootUrl);
                            info.Title = eleA.GetAttributeString("title", "");

                            string time = string.Empty;
                            // The update time is searched in the whole wrapper's HTML, not in the
                            // anchor.
                            if (((HtmlNode)eleDalWrap).HTML.TrySubString1("更新时间：", "<", out time))
                            {
                                // An entry is added once after the loop, whether or not its
                                // time parses.
                                PerDataExtracter.TryParseTime(time, ref info);
                            }
                            break;
                        }
                        resultList.Add(info);
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // A failure inside one wrapper is logged together with the whole page HTML,
                    // and the loop carries on with the next wrapper.
                    RemindLogManager.ErrorFormat(ex, "html:\r\n{0}", listpager.CurrPageHtmlDoc.HTML);
                }
            }

            return resultList;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            return GetRentResults(listpager);
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // Returning null drops this listing instead of filling it.
            if (IsAd(info.PageHtml))
            {
                return null;
            }
            //页面信息
            CollectContext context = new CollectContext(info, _encode);

            // A fresh HouseData is filled from the detail page, and Adapter then copies it into
            // info.
            HouseData houseData = new HouseData();
            ZbinfoSpiderForBrowser.GetData(context, houseData);

            RemindHouseInfo.Adapter(houseData, ref info);

            return info;
        }

        private bool IsAd(string html)
        {
            // A page without the 个人用户 text counts as an advert.
            if (!html.ContainsString("个人用户"))
            {
                return true;
            }
            return false;
        }
    }
}
