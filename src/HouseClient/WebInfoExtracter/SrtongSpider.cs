/*
 * Collects rent and sale post summaries from one site's list pages, then completes each post from
 * its detail page. NextpageInit picks the start URL by spider type, and a shared helper works out
 * the next page. GetInfoList passes each page to GetRentResults, which sale pages reuse. Each row
 * gives a RemindHouseInfo with an absolute URL, a title and a parsed time, and only rows whose
 * time parses are kept. GetInfo later runs the site's browser parser on each kept info and copies
 * its HouseData back.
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
    public class SrtongSpider : Spider
    {
        /// <summary>
        /// _encode, set here, is also passed to CollectContext in GetInfo, so list and detail pages
        /// share one decoding.
        /// </summary>
        public SrtongSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // The list pages are read as gb2312.
            this._encode = Encoding.GetEncoding("gb2312");
        }

        #region ICrm 成员

        /// <summary>
        /// Base initialization runs first, so the values below replace anything it set. Types other
        /// than Rent and Sell get no start URL here.
        /// </summary>
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // RootUrl is the srtong host, so relative links resolve against it.
            listpager.RootUrl = "http://esf.srtong.com/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://esf.srtong.com/rent/list-0-0-0-0-0-5-0-0-0.html";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://esf.srtong.com/sale/list-0-0-0-0-0-5-0-0-0.html";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            // Paging is worked out from the current document and URL by a shared helper.
            string nextPageUrl = Listpagers.GetNextPageUrl2(listpager.CurrPageHtmlDoc, listpager.CurrPageUrl);
            return nextPageUrl;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            // Any SpiderType other than Rent or Sell throws.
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
            HtmlElement differentElement = null;
            // The container is found by id; when it is missing, an empty list is returned.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.AttrId, "div", "salelist_content", ref differentElement))
            {
                foreach (HtmlElement item in differentElement.GetElementsByTagName("div"))
                {
                    // Only divs whose class is exactly "div02" are posts.
                    if (!item.CssClass.EqualsString("div02"))
                    {
                        continue;
                    }

                    HtmlElement hrefHtmlElement = null;
                    // A post without a link is skipped.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(item, "a", ref hrefHtmlElement))
                    {
                        RemindHouseInfo remindHouseInfo = new RemindHouseInfo(listpager.Key);
                        remindHouseInfo.PageURL = hrefHtmlElement.GetAttributeString("href", "").Trim().GetAbsoluteUrl(listpager.RootUrl);
                        remindHouseInfo.Title = hrefHtmlElement.Text;

                        //time                                
                        string timeString = string.Empty;
                        // The time lies between the first closing span and "更新".
                        if (item.HTML.TrySubString3("</span>", "更新", out timeString))  //年，月，日，时 时间块
                        {
                            // The cut can still hold tags, so they are stripped before parsing.
                            timeString = timeString.ClearHTML();

                            // There is no fallback time. A row is kept only when this parse
                            // succeeds, and rows that lack the marker pair are dropped.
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
            // Sale lists share the rent markup, so the same parser is used.
            return GetRentResults(listpager);
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // Each call fills a fresh HouseData and returns the same info object after Adapter
            // copies the data into it.
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            SrtongSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
        #endregion
    }
}
