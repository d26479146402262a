/*
 * Collects rent and sale post summaries from one site's list pages, then fills in each post from
 * its detail page. NextpageInit sets the root and start URLs for the spider type. GetNextPageUrl
 * follows the link whose text is the next-page label. GetInfoList sends each page to
 * GetRentResults, which sale pages also use, and each row becomes a RemindHouseInfo with an
 * absolute URL, a title and a time. GetInfo later passes each kept info to the site's browser
 * parser and copies the parsed HouseData back into it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;
using HouseClient;
using HouseClient.WebInfoExtracter.Website;
using Openlab.Utils;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// The constructor sets _encode, and GetInfo hands it to CollectContext, so detail pages are
    /// decoded with the same encoding.
    /// </summary>
    public class Sf0797Spider : Spider
    {
        public Sf0797Spider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // The list pages are read as gb2312.
            this._encode = Encoding.GetEncoding("gb2312");
        }

        #region ICrm 成员

        /// <summary>
        /// The base initialization runs first, so the RootUrl and start URL set here replace
        /// anything it set. A SpiderType other than Rent or Sell leaves the start URL untouched.
        /// </summary>
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.797sun.com/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://www.797sun.com/search.php?page=1&caid=4&chid=2&searchmode=subject&orderby=aid&addno=0&mchid=1";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.797sun.com/search.php?chid=3&caid=3&mchid=1";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            // Starts empty, so a page with no next-page link returns an empty string.
            string nextPageUrl = string.Empty;
            // Only the first anchor whose text equals the label is used, because the loop breaks
            // there.
            foreach (HtmlElement item in listpager.CurrPageHtmlDoc.GetElementsByTagName("a"))
            {
                if (item.Text.EqualsString("下一页"))
                {
                    // The href is made absolute against RootUrl.
                    nextPageUrl = item.GetAttributeString("href", "").Trim().GetAbsoluteUrl(listpager.RootUrl);
                    break;
                }
            }
            return nextPageUrl;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            // Any SpiderType other than Rent or Sell throws, so only those two keys can be
            // crawled.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    return GetRentResults(listpager);
                case SpiderType.Sell:
                    return GetSellResults(listpager);
                default:
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        //提取供求信息
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> remindHouseInfos = new List<RemindHouseInfo>();
            HtmlElement esfyElement = null;
            // If the div with class esfy is missing, the loop never runs and an empty list is
            // returned.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.AttrCssClass, "div", "esfy", ref esfyElement))
            {
                foreach (HtmlElement item in esfyElement.GetElementsByTagName("div"))
                {
                    // Only divs whose class is exactly "info" count as posts; other nested divs
                    // are skipped.
                    if (!item.CssClass.EqualsString("info"))
                    {
                        continue;
                    }

                    HtmlElement hrefHtmlElement = null;
                    // A post div without a link produces no entry.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(item, "a", ref hrefHtmlElement))
                    {
                        RemindHouseInfo remindHouseInfo = new RemindHouseInfo(listpager.Key);
                        remindHouseInfo.PageURL = hrefHtmlElement.GetAttributeString("href", "").Trim().GetAbsoluteUrl(listpager.RootUrl);
                        remindHouseInfo.Title = hrefHtmlElement.Text;

                        //time                                
                        string timeString = string.Empty;
                        // Posts without a time span are stamped with yesterday's local time, so
                        // they are still collected and not dropped.
                        if (item.HTML.TrySubString3("<span>", "</span>", out timeString))  //年，月，日，时 时间块
                        {
                            // The info is added only when the time parses, so rows with an
                            // unreadable span are dropped.
                            if (PerDataExtracter.TryParseTime(timeString, ref remindHouseInfo))
                            {
                                remindHouseInfos.Add(remindHouseInfo);
                            }

                        }
                        else
                        {
                            DateTime d = DateTime.Now;
                            d = d.AddDays(-1);
                            // DateTime.ToString uses the current culture, so TryParseTime must
                            // accept that format.
                            timeString = d.ToString();  //来填充一下,昨天,

                            if (PerDataExtracter.TryParseTime(timeString, ref remindHouseInfo))
                            {
                                remindHouseInfos.Add(remindHouseInfo);
                            }
                        }
                    }
                }
            }

            return remindHouseInfos;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale lists share the rent markup.
            return GetRentResults(listpager);
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // A new HouseData is created for each call, so fields from an earlier post never carry
            // over. The same info object is returned after Adapter fills it.
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            Sf0797SpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
        #endregion
    }
}
