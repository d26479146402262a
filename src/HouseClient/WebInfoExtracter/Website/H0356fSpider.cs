/*
 * Crawls rent and sale listings from a housing site whose pages are read as GB2312. NextpageInit
 * sets the root and start page, and GetNextPageUrl follows the anchor labelled 下一页 (next page).
 * GetInfoList turns each ul of the "zhufanglist" block into a RemindHouseInfo with link, title and
 * time. GetInfo fills one entry from its detail page, and sale pages reuse the rent parser.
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
    /// 华房网(http://www.0356f.com/)爬虫模块
    /// </summary>
    public class H0356fSpider : Spider
    {
        /// <param name="spiderKey"></param>
        public H0356fSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // GB2312 is stored in the shared _encode, which GetInfo passes to CollectContext for
            // detail pages.
            _encode = Encoding.GetEncoding("gb2312");
        }

        /// <summary>
        /// 列表页初始化
        /// </summary>
        /// <param name="listpager"></param>
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);

            listpager.RootUrl = "http://www.0356f.com/";
            switch (listpager.Key.SpiderType)
            {
                // The rent start page filters mtype by the word 个人 (individual). That word is
                // percent-encoded from GB2312 bytes rather than UTF-8, matching the encoding set
                // in the constructor.
                case SpiderType.出租:
                    //http://www.0356f.com/plus/list.php?tid=4&nativeplace=0&infotype=0&mtype=%B8%F6%C8%CB&PageNo=1
                    listpager.ListPageStartUrl = @"http://www.0356f.com/plus/list.php?tid=4&nativeplace=0&infotype=0&mtype=" + HttpUtility.UrlEncode("个人", Encoding.GetEncoding("gb2312")) + @"&PageNo=1";
                    break;
                case SpiderType.出售:
                    // The sale start page is a plain list page without query parameters.
                    listpager.ListPageStartUrl = "http://www.0356f.com/sale/list_3_1.html";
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
            // An empty string is returned when no anchor text contains 下一页, as on a last page. The
            // first matching anchor wins.
            string nextpageUrl = string.Empty;
            foreach (var item in listpager.CurrPageHtmlDoc.GetElementsByTagName("a"))
            {
                if (FFHelper.ContainsString(item.Text, "下一页"))
                {
                    // The next-page href is resolved against RootUrl.
                    nextpageUrl = FFHelper.GetAbsoluteUrl(item.GetAttributeString("href", ""), listpager.RootUrl);
                    break;
                }
            }
            return nextpageUrl;
        }

        /// <summary>
        /// 从当前页提取出房源信息，并添加至Listpager.Houses中
        /// </summary>
        /// <param name="listpager"></param>
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            // Any SpiderType other than rent or sale throws a plain Exception.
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
            // Each ul inside the div with class "zhufanglist" is one listing. A page without that
            // div yields an empty list.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ByCssClass, "div", "zhufanglist", ref hePagrlistTable))
            {
                foreach (var listTable in hePagrlistTable.GetElementsByTagName("ul"))
                {
                    // The link is read from the first li and the time text from the fifth,
                    // plist[4], so each ul is expected to hold at least five li items.
                    List<HtmlElement> plist = listTable.GetElementsByTagName("li");

                    HtmlElement heA = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(plist[0], "a", ref heA))
                    {
                        RemindHouseInfo remindHouseInfo = new RemindHouseInfo(listpager.Key);

                        remindHouseInfo.PageURL = FFHelper.GetAbsoluteUrl(heA.GetAttributeString("href", ""), listpager.RootUrl);
                        remindHouseInfo.Title = heA.Text.Trim();
                        // Only listings whose fifth item TryParseTime accepts are added.
                        if (PerDataExtracter.TryParseTime(plist[4].Text, ref remindHouseInfo))
                            results.Add(remindHouseInfo);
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
            // Sale pages share the rent markup, so the rent parser is reused.
            return GetRentResults(listpager);
        }

        /// <summary>
        /// 获取房源内容
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // H0356fSpiderForBrowser collects the detail page into a HouseData using the GB2312
            // _encode, and Adapter then copies it into info.
            CollectContext context = new CollectContext(info, _encode);
            HouseData houseData = new HouseData();
            H0356fSpiderForBrowser.GetData(context, houseData);
            RemindHouseInfo.Adapter(houseData, ref info);
            return info;
        }
    }
}
