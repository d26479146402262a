/*
 * Crawls rent and sale listings from a regional housing site whose pages are decoded as GB2312.
 * NextpageInit sets a fixed RootUrl and a start page filtered with switch=owner. GetInfoList
 * parses the "details" blocks of each list page into RemindHouseInfo entries, and GetNextPageUrl
 * advances by the pageno query parameter of the current URL. GetInfo fills one entry from its
 * detail page. Sale and rent pages share one parser, and only entries with a usable month and day
 * are returned.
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
    /// 丽水住房网(http://www.fdc0594.com/)爬虫模块
    /// </summary>
    public class Fdc0594Spider : Spider
    {
        /// <param name="spiderKey"></param>
        public Fdc0594Spider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // Pages are decoded as GB2312 so the "发布：" marker can be found.
            _encode = Encoding.GetEncoding("gb2312");
        }

        /// <summary>
        /// 列表页初始化
        /// </summary>
        /// <param name="listpager"></param>
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);

            // RootUrl is set for both types; GetRentResults resolves relative detail links against
            // it.
            listpager.RootUrl = "http://www.fdc0594.com";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租:
                    listpager.ListPageStartUrl = "http://www.fdc0594.com/rent/index.php?switch=owner";
                    break;
                case SpiderType.出售:
                    listpager.ListPageStartUrl = "http://www.fdc0594.com/sale/index.php?switch=owner";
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
            // The call passes the current URL, the parameter name pageno and a step of 1. Paging
            // therefore follows the pageno query parameter from whichever page the crawl is on.
            string nextpageUrl = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "pageno", 1);
            return nextpageUrl;
        }

        /// <summary>
        /// 从当前页提取出房源信息，并添加至Listpager.Houses中
        /// </summary>
        /// <param name="listpager"></param>
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            // Any SpiderType other than rent or sale throws ArgumentException.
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
            // Items are the div elements with class "details" nested under the div with class
            // "listing". Every other div under that container is skipped by the class check below.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ByCssClass, "div", "listing", ref hePagrlistTable))
            {
                foreach (var fyItemDiv in hePagrlistTable.GetElementsByTagName("div"))
                {
                    if (!FFHelper.EqualsString(fyItemDiv.CssClass, "details"))
                        continue;
                    HtmlElement heA = null;

                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(fyItemDiv, "a", ref heA))
                    {
                        RemindHouseInfo remindHouseInfo = new RemindHouseInfo(listpager.Key);

                        // The href is trimmed and then resolved against RootUrl. The title is
                        // trimmed as well.
                        remindHouseInfo.PageURL = FFHelper.GetAbsoluteUrl(heA.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);

                        remindHouseInfo.Title = heA.Text.Trim();

                        string sDate = string.Empty;
                        // The site prints the publish date as month and day only, as "发布：12月16日";
                        // the segment between "发布：" and the closing "</span>" is searched for it.
                        if (FFHelper.TrySubString1(fyItemDiv.HTML, "发布：", "</span>", out sDate))
                        {
                            //<span>房东：...</span>
                            //<span>地址：...</span>
                            //<span>装修：一般装修</span>
                            //<span>发布：12月16日</span>
                          
                            int day = FFHelper.SubLastIntFromString(sDate, "日");
                            // For the sample text 12月16日, the day is read as the number before 日
                            // (16) and the month as the number before 月 (12).
                            int month = FFHelper.SubLastIntFromString(sDate, "月");
                            // An item whose day or month is not positive is dropped and never
                            // reaches the results.
                            if (day > 0 && month > 0)
                            {
                                // The text carries no year, so the local clock's current year is
                                // used: 12月16日 becomes 16 December of this year. A day and month
                                // that form no real date, such as 2月30日, make the DateTime
                                // constructor throw ArgumentOutOfRangeException.
                                remindHouseInfo.PublishTime = new DateTime(DateTime.Now.Year, month, day);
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
            // Sale list pages share the rent markup, so the rent parser is reused.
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
            // GetInfo passes the GB2312 encoding set in the constructor to CollectContext.
            // Fdc0594SpiderForBrowser fills the HouseData, which Adapter then copies into info.
            CollectContext context = new CollectContext(info, _encode);
            HouseData houseData = new HouseData();
            Fdc0594SpiderForBrowser.GetData(context, houseData);
            RemindHouseInfo.Adapter(houseData, ref info);
            return info;
        }
    }
}
