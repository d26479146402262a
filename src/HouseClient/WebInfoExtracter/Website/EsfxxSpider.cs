/*
 * Crawls rent and sale listings from a second-hand housing site. NextpageInit picks the first list
 * page by SpiderType, and GetInfoList turns each list page into RemindHouseInfo entries with a
 * detail URL, title and publish time. GetNextPageUrl steps from the current page URL, and GetInfo
 * fills one entry from its detail page. Sale pages are parsed exactly like rent pages, because
 * GetSellResults just calls GetRentResults. Only entries whose time text parses are kept.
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
    /// 二手房信息网(http://www.esfxx.com/)爬虫
    /// </summary>
    public class EsfxxSpider : Spider
    {

        /// <summary>
        /// 温州二手房信息网
        /// </summary>
        /// <param name="spiderKey"></param>
        public EsfxxSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
        }

        /// <summary>
        /// 列表页初始化
        /// </summary>
        /// <param name="listpager"></param>
        protected override void NextpageInit(Listpager listpager)
        {
            // The base initialisation runs first, so the start URL chosen below is the value left
            // afterwards. Any other SpiderType keeps whatever the base set.
            base.NextpageInit(listpager);
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租:
                    listpager.ListPageStartUrl = @"http://www.esfxx.com/rent/?house_sort=3";
                    break;
                case SpiderType.出售:
                    listpager.ListPageStartUrl = @"http://www.esfxx.com/used/?house_sort=3";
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
            //http://www.esfxx.com/rent/index_p2.html
            // From the current page (was ListPageStartUrl, which gave page 2 every time).
            string nextpageUrl = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "p", 1);
            // The URL is built from CurrPageUrl with the page marker "p" and a step of 1, so each
            // call moves on from the page currently being crawled.
            return nextpageUrl;
        }

        /// <summary>
        /// 从当前页提取出房源信息，并添加至Listpager.Houses中
        /// </summary>
        /// <param name="listpager"></param>
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            // Rent and sale share one parser. Any other type throws ArgumentException instead of
            // returning an empty list.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租:
                    return GetRentResults(listpager);
                case SpiderType.出售:
                    return GetSellResults(listpager);
                default:
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }

        }

        /// <summary>
        /// 出租信息列表转化
        /// </summary>
        /// <param name="listpager"></param>
        /// <returns></returns>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            // The capacity of 175 only presizes the list; pages with more or fewer items behave
            // the same.
            List<RemindHouseInfo> results = new List<RemindHouseInfo>(175);

            HtmlElement hePagrlistTable = null;
            // Listings are the dl elements inside the div with class f_list. If that div is
            // absent, the method returns an empty list.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ByCssClass, "div", "f_list", ref hePagrlistTable))
            {
                foreach (var fyItemDiv in hePagrlistTable.GetElementsByTagName("dl"))
                {
                    HtmlElement heA = null;

                    // The first a element in the item gives both the detail link and the title.
                    // Items without a link are skipped.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(fyItemDiv, "a", ref heA))
                    {
                        RemindHouseInfo remindHouseInfo = new RemindHouseInfo(listpager.Key);

                        // Relative hrefs are resolved against the list start URL, not the current
                        // page URL.
                        remindHouseInfo.PageURL = FFHelper.GetAbsoluteUrl(heA.GetAttributeString("href", string.Empty).Trim(), listpager.ListPageStartUrl);

                        remindHouseInfo.Title = heA.Text;

                        string sDate = string.Empty;
                        // The time text is cut from the item HTML using the markers "<span>" and
                        // "更新" (updated). An item missing the markers, or whose text TryParseTime
                        // rejects, is dropped.
                        if (FFHelper.TrySubString1(fyItemDiv.HTML, "<span>", "更新", out sDate))
                        {
                            if (PerDataExtracter.TryParseTime(sDate, ref remindHouseInfo))
                                results.Add(remindHouseInfo);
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
            // Sale list pages are read with the rent parser unchanged.
            List<RemindHouseInfo> results = GetRentResults(listpager);

            return results;
        }

        /// <summary>
        /// 获取房源内容
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The detail page is read with the spider's _encode and collected into a fresh
            // HouseData. RemindHouseInfo.Adapter then writes that data into info by reference
            // before it is returned.
            CollectContext context = new CollectContext(info, _encode);
            HouseData houseData = new HouseData();
            EsfxxSpiderForBrowser.GetData(context, houseData);
            RemindHouseInfo.Adapter(houseData, ref info);
            return info;
        }
    }
}
