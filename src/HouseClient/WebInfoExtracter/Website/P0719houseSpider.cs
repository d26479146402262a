/*
 * Crawls rent and sale listings from a housing site whose pages are read as GB2312, with rent and
 * sale on separate hosts. NextpageInit picks the start page by SpiderType, and GetNextPageUrl
 * derives the next page from the current document and URL. GetInfoList reads "list_box_text"
 * blocks into RemindHouseInfo entries, and GetInfo fills one entry from its detail page. Sale
 * pages reuse the rent parser, and only entries with a parseable time are returned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseClient;
using System.Web;
using Openlab.Utils;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 小鱼房产网(http://www.0719house.com/)爬虫
    /// </summary>
    public class P0719houseSpider : Spider
    {

        /// <param name="spiderKey"></param>
        public P0719houseSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // GB2312 is stored in the shared _encode, which GetInfo later hands to CollectContext.
            _encode = Encoding.GetEncoding("gb2312");
        }

        /// <summary>
        /// 列表页初始化
        /// </summary>
        /// <param name="listpager"></param>
        protected override void NextpageInit(Listpager listpager)
        {
            // The start URL is set after the base initialisation, so it is the value that remains.
            // Any other SpiderType keeps what the base set.
            base.NextpageInit(listpager);
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租:
                    listpager.ListPageStartUrl = @"http://rent.0719house.com/rent_0_0_0_0_0_1_0_1_2.html";
                    break;
                case SpiderType.出售:
                    listpager.ListPageStartUrl = @"http://oldhouse.0719house.com/rent_0_0_0_0_0_3_0_1_1.html";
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
            // The next page is found from the parsed current page and its URL, not from a fixed
            // URL pattern.
            string nextpageUrl = Listpagers.GetNextPageUrl2(listpager.CurrPageHtmlDoc, listpager.CurrPageUrl);
            return nextpageUrl;
        }

        /// <summary>
        /// 从当前页提取出房源信息，并添加至Listpager.Houses中
        /// </summary>
        /// <param name="listpager"></param>
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            // An unsupported SpiderType throws ArgumentException.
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
            List<RemindHouseInfo> results = new List<RemindHouseInfo>(175);

            HtmlElement hePagrlistTable = null;
            // Listings are divs with class "list_box_text" inside the div with class
            // "mod_property2". Other divs are skipped by the class check.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ByCssClass, "div", "mod_property2", ref hePagrlistTable))
            {
                foreach (var fyItemDiv in hePagrlistTable.GetElementsByTagName("div"))
                {
                    if (!FFHelper.EqualsString(fyItemDiv.CssClass, "list_box_text"))
                        continue;
                    HtmlElement heA = null;

                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(fyItemDiv, "a", ref heA))
                    {
                        RemindHouseInfo remindHouseInfo = new RemindHouseInfo(listpager.Key);

                        // No RootUrl is set for this spider, so the trimmed href is resolved
                        // against CurrPageUrl.
                        remindHouseInfo.PageURL = FFHelper.GetAbsoluteUrl(heA.GetAttributeString("href", string.Empty).Trim(), listpager.CurrPageUrl);

                        remindHouseInfo.Title = heA.Text;

                        string sDate = string.Empty;
                        // The time is cut out in two passes. The first takes the HTML from the
                        // "list_add" class attribute up to "</p>". The second takes the part after
                        // "<p>" within it, with an empty end marker.
                        if (FFHelper.TrySubString1(fyItemDiv.HTML, "\"list_add\"", "</p>", out sDate))
                        {
                            if (FFHelper.TrySubString1(sDate, "<p>", "", out sDate))
                            {
                                // The entry is added only when TryParseTime accepts the text left
                                // after both passes.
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
            // Sale list pages go through the rent parser unchanged.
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
            // P0719houseSpiderForBrowser collects the detail page into a HouseData using the
            // GB2312 _encode, and Adapter copies the result into info before it is returned.
            CollectContext context = new CollectContext(info, _encode);
            HouseData houseData = new HouseData();
            P0719houseSpiderForBrowser.GetData(context, houseData);
            RemindHouseInfo.Adapter(houseData, ref info);
            return info;
        }
    }
}
