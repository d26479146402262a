/*
 * Crawls rent and sale listings from two hosts of one housing site, each with its own root and
 * start page. NextpageInit chooses that pair by SpiderType, and GetInfoList parses "sList" blocks
 * into RemindHouseInfo entries with link, title and update time. GetNextPageUrl finds the next
 * page from both the current document and its URL, and GetInfo fills one entry from its detail
 * page. Sale pages reuse the rent parser, and entries whose time text does not parse are dropped.
 */
using System;
using System.Collections.Generic;
using HouseClient;
using System.Web;
using Openlab.Utils;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 房产网(http://oldhouse.fdc.com.cn/) http://zufang.fdc.com.cn/
    /// </summary>
    public class FdcHouseSpider : Spider
    {
        /// <summary>
        /// 温州房产网
        /// </summary>
        /// <param name="spiderKey"></param>
        public FdcHouseSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
        }

        /// <summary>
        /// 列表页初始化
        /// </summary>
        /// <param name="listpager"></param>
        protected override void NextpageInit(Listpager listpager)
        {
            // Rent and sale live on different hosts, so RootUrl is chosen together with the start
            // URL. Detail links then resolve against the matching host. Both are set after the
            // base initialisation has run.
            base.NextpageInit(listpager);
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租:
                    listpager.RootUrl = "http://zufang.fdc.com.cn/zufang/";
                    listpager.ListPageStartUrl = @"http://zufang.fdc.com.cn/rentlist_0_0_0_0_0_0_1_0_0_2_1_20_1.html";
                    break;
                case SpiderType.出售:
                    listpager.RootUrl = "http://oldhouse.fdc.com.cn/esf/";
                    listpager.ListPageStartUrl = @"http://oldhouse.fdc.com.cn/esflist_1_0_0_0_1_1_2_0_0_0_0_0_0_0_1.html";
                    break;
            }

        }

        /// <summary>
        /// 获取下一页的URL
        /// </summary>
        /// <param name="listpager"></param>
        /// <returns></returns>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            // GetNextPageUrl2 receives the parsed current page as well as its URL, so the next
            // link depends on the page content and not on a URL pattern alone.
            string nextpageUrl = Listpagers.GetNextPageUrl2(listpager.CurrPageHtmlDoc, listpager.CurrPageUrl);
            return nextpageUrl;
        }

        /// <summary>
        /// 从当前页提取出房源信息，并添加至Listpager.Houses中
        /// </summary>
        /// <param name="listpager"></param>
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            // Here an unsupported SpiderType throws a plain Exception, where the other spiders in
            // this folder throw ArgumentException for the same case.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租:
                    return GetRentResults(listpager);
                case SpiderType.出售:
                    return GetSellResults(listpager);
                default:
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }

        }

        /// <summary>
        /// 出租信息列表转化
        /// </summary>
        /// <param name="listpager"></param>
        /// <returns></returns>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>();

            HtmlElement hePagrlistTable = null;
            // Items are divs with class "sList" inside the div with class "sList_2". A page
            // without that container yields an empty list.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ByCssClass, "div", "sList_2", ref hePagrlistTable))
            {
                foreach (var fyItemDiv in hePagrlistTable.GetElementsByTagName("div"))
                {
                    if (!FFHelper.EqualsString(fyItemDiv.CssClass, "sList"))
                        continue;
                    HtmlElement hefl = null;
                    // The link and the date sit in the nested div with class "fl". Blocks lacking
                    // it are skipped.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(fyItemDiv, TryGetHEByTagEnum.ByCssClass, "div", "fl", ref hefl))
                    {
                        HtmlElement heA = null;

                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(hefl, "a", ref heA))
                        {
                            RemindHouseInfo remindHouseInfo = new RemindHouseInfo(listpager.Key);

                            // The href is resolved against the type-specific RootUrl set in
                            // NextpageInit, without trimming.
                            remindHouseInfo.PageURL = FFHelper.GetAbsoluteUrl(heA.GetAttributeString("href", ""), listpager.RootUrl);
                            remindHouseInfo.Title = heA.Text;

                            string sDate = string.Empty;
                            // The date is read from after "更新于" up to "</li>", as in "[温州房产·新闻中心] 更新于
                            // 2015/1/17 17:38:25".
                            if (FFHelper.TrySubString3(hefl.HTML, "更新于", "</li>", out sDate))
                            {// <li>[温州房产·新闻中心] 更新于 2015/1/17 17:38:25</li>
                                // The entry is added only when TryParseTime accepts the extracted
                                // text. Listings without a readable update time therefore never
                                // reach the results.
                                if (PerDataExtracter.TryParseTime(sDate, ref remindHouseInfo))
                                    results.Add(remindHouseInfo);
                            }
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// 出售信息列表转化
        /// </summary>
        /// <param name="listpager"></param>
        /// <returns></returns>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale pages are parsed by the rent parser.
            return GetRentResults(listpager);
        }

        /// <summary>
        /// 获取房源内容
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The detail page is read with the spider's _encode, collected by FdcSpiderForBrowser
            // into a HouseData, and copied into info by Adapter.
            CollectContext context = new CollectContext(info, _encode);
            HouseData houseData = new HouseData();
            FdcSpiderForBrowser.GetData(context, houseData);
            RemindHouseInfo.Adapter(houseData, ref info);
            return info;
        }
    }
}
