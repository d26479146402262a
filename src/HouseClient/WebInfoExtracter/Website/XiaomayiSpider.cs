/*
 * Collects rent and sale listings from a site whose list pages carry the page number in the URL
 * path. NextpageInit and GetNextPageUrl both build their URL with GetPagerUrl from
 * Listpager.CurrPageNO, so paging follows that counter and not the current URL. Rent rows are kept
 * only when they mention "个人", and their time is taken from the last cell. Sale rows are found by
 * link class, and their time is taken from the "y" paragraph. Each row is parsed inside its own
 * try, and kept entries go to XiaomayiSpiderForBrowser through GetInfo.
 */
using System;
using System.Collections.Generic;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class XiaomayiSpider : Spider
    {
        public XiaomayiSpider(SpiderKey spiderKey)
            : base(spiderKey)
        { }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // Relative hrefs from both parsers are resolved against this www root, while the list
            // pages themselves are fetched from the xinxi host built in GetPagerUrl.
            listpager.RootUrl = "http://www.xiaomayi.net/";
            // The start URL comes from the same builder as later pages, so the first page and the
            // ones after it share one format.
            listpager.ListPageStartUrl = GetPagerUrl(listpager);
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            string nextPageUrl = GetPagerUrl(listpager);
            return nextPageUrl;
        }

        /// <summary>
        /// The page number is part of the URL path, so the next page is built from the current
        /// number, not from query parameters.
        /// </summary>
        private string GetPagerUrl(Listpager listpager)
        {
            // Before the first page is loaded the counter is 0, which is treated as page 1.
            int currPageNO = listpager.CurrPageNO == 0 ? 1 : listpager.CurrPageNO;
            string address = string.Empty;
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    address = string.Format("http://xinxi.xiaomayi.net/zufang/{0}_0_0_0_0_1_1/", currPageNO);
                    break;

                case SpiderType.Sell:
                    address = string.Format("http://xinxi.xiaomayi.net/ershoufang/{0}_0_0_0_0_0_0_0_0_0_1/", currPageNO);
                    break;
            }
            // An unhandled type returns an empty address.
            return address;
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
                    // Any type other than Rent or Sell throws here; GetPagerUrl returns an empty
                    // address for the same types.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> resultList = new List<RemindHouseInfo>();
            // Throws if the page has no "threadlist" element; this call is outside the per-row
            // try.
            var dateList = listpager.CurrPageHtmlDoc.GetElementById("threadlist").GetElementsByTagName("tr");

            foreach (HtmlElement tr in dateList)
            {

                // Each row is parsed in its own try so that one broken row is logged with the page
                // HTML without losing the other rows.
                try
                {
                    //发布个人信息
                    if (!FFHelper.ContainsString(tr.HTML, "个人"))
                    {
                        // Rows without "个人" in their HTML are skipped before any parsing; the sale
                        // parser applies no such filter.
                        continue;
                    }
                    #region 标题 超链接 地址
                    HtmlElement aelement = null;
                    // The first link of the row supplies both the URL and the title.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(tr, "a", ref aelement))
                    {
                        string href = aelement.GetAttributeString("href", string.Empty);
                        string title = aelement.Text;
                        // A link with an empty href or empty text yields no entry.
                        if (!string.IsNullOrEmpty(href) && !string.IsNullOrEmpty(title))
                        {
                            var remindHouseInfo = new RemindHouseInfo(listpager.Key);
                            remindHouseInfo.PageURL = FFHelper.GetAbsoluteUrl(href.Trim(), listpager.RootUrl);
                            remindHouseInfo.Title = title.Trim();

                            var tds = tr.GetElementsByTagName("td");
                            // The count check guards the last-cell index below; a row with no
                            // cells is skipped silently.
                            if (tds.Count > 0)
                            {
                                // The posting time sits in the last cell, in the span's title
                                // attribute rather than its text.
                                var lastTd = tds[tds.Count - 1];
                                HtmlElement spanHtmlElement = null;
                                if (OpenlabHtmlHelper.TryGetTopHtmlElement(lastTd, "span", ref spanHtmlElement))
                                {
                                    string time = spanHtmlElement.GetAttributeString("title", string.Empty);
                                    // TryParseTime receives the entry by ref; only rows where it
                                    // succeeds are added.
                                    if (PerDataExtracter.TryParseTime(time, ref remindHouseInfo))
                                    {
                                        resultList.Add(remindHouseInfo);
                                    }
                                }

                            }

                        }

                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // The full page HTML is written for each failing row, so several broken rows
                    // log the same page several times; the loop then goes on with the next row.
                    RemindLogManager.ErrorFormat(ex, "html:\r\n{0}", listpager.CurrPageHtmlDoc.HTML);
                }
            }
            // The returned list holds only rows that passed every check, and it may be empty.
            return resultList;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> resultList = new List<RemindHouseInfo>();
            // This is the same threadlist lookup as in the rent parser, also outside the per-row
            // try, so a page without it throws from this method.
            var dateList = listpager.CurrPageHtmlDoc.GetElementById("threadlist").GetElementsByTagName("tr");

            foreach (HtmlElement tr in dateList)
            {

                try
                {
                    #region 标题 超链接 地址
                    HtmlElement aelement = null;
                    // The class is tried with and without a trailing space, because the lookup
                    // compares the class text exactly.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(tr, TryGetHEByTagEnum.ByClass, "a", "subject_t ", ref aelement) ||
                        OpenlabHtmlHelper.TryGetHtmlElement(tr, TryGetHEByTagEnum.ByClass, "a", "subject_t", ref aelement))
                    {
                        string href = aelement.GetAttributeString("href", string.Empty);
                        string title = aelement.Text;
                        // As in the rent parser, an entry needs both an href and link text.
                        if (!string.IsNullOrEmpty(href) && !string.IsNullOrEmpty(title))
                        {
                            var remindHouseInfo = new RemindHouseInfo(listpager.Key);
                            remindHouseInfo.PageURL = FFHelper.GetAbsoluteUrl(href.Trim(), listpager.RootUrl);
                            remindHouseInfo.Title = title.Trim();

                            HtmlElement pHtmlElement = null;
                            // Sale rows hold the time in a span inside the "y" paragraph instead
                            // of the last cell.
                            if (OpenlabHtmlHelper.TryGetHtmlElement(tr, TryGetHEByTagEnum.ByClass, "p", "y", ref pHtmlElement))
                            {
                                HtmlElement spanHtmlElement = null;
                                if (OpenlabHtmlHelper.TryGetTopHtmlElement(pHtmlElement, "span", ref spanHtmlElement))
                                {
                                    string time = spanHtmlElement.GetAttributeString("title", string.Empty);
                                    // Rows whose span title is missing or does not parse as a time
                                    // are left out.
                                    if (PerDataExtracter.TryParseTime(time, ref remindHouseInfo))
                                    {
                                        resultList.Add(remindHouseInfo);
                                    }
                                }
                            }
                        }

                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Logs the same way as the rent parser and continues with the next row.
                    RemindLogManager.ErrorFormat(ex, "html:\r\n{0}", listpager.CurrPageHtmlDoc.HTML);
                }
            }
            return resultList;
        }

        #region 从详细页面获取浏览器传过来的数据
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            var context = new CollectContext(info, _encode);
            var houseData = new HouseData();
            // The context carries the list entry and _encode, which this class never sets, so the
            // base value is used; Adapter then copies houseData onto info through ref.
            XiaomayiSpiderForBrowser.GetData(context, houseData);
            RemindHouseInfo.Adapter(houseData, ref info);
            return info;
        }
        #endregion

    }
}
