/*
 * Collects rent and sale post summaries from one site's list pages, then fills each post from its
 * detail page. NextpageInit chooses the start URL by spider type. GetNextPageUrl raises the ToPage
 * value in the current URL. GetInfoList routes each page to GetRentResults, which sale pages
 * share. Each row becomes a RemindHouseInfo with an absolute URL, a title and a time, and it is
 * kept only when that time parses. GetInfo passes each kept info to the site's browser parser and
 * copies the resulting HouseData back into it.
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
    public class WjSpider : Spider
    {
        /// <summary>
        /// GetInfo passes _encode to CollectContext, so detail pages are decoded with the same
        /// encoding.
        /// </summary>
        public WjSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // This site is read as UTF-8.
            this._encode = Encoding.UTF8;
        }

        #region ICrm 成员

        /// <summary>
        /// Base initialization runs first, so RootUrl and the start URL set here replace anything
        /// it set. A type other than Rent or Sell gets no start URL.
        /// </summary>
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.wjfcw.com/Aspx/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    // The rent list (was the sale list, so the rent run collected sale posts).
                    listpager.ListPageStartUrl = "http://www.wjfcw.com/rent/list-0-0-0-0-0-0-0-0-0-1-1.html";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.wjfcw.com/sale/list-0-0-0-0-0-0-0-0-0-1-1.html";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            // The next page adds 1 to the "ToPage" value in the current URL.
            string nextPageUrl = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "ToPage", 1);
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
            // Stays empty and is returned as is when the list_1 container is absent.
            List<RemindHouseInfo> remindHouseInfos = new List<RemindHouseInfo>();
            HtmlElement differentElement = null;
            // Posts are divs with the "details" class inside the ul with id list_1.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.AttrId, "ul", "list_1", ref differentElement))
            {
                foreach (HtmlElement item in differentElement.GetElementsByTagName("div"))
                {
                    // Only divs whose class is exactly "details" count as posts.
                    if (!item.CssClass.EqualsString("details"))
                    {
                        continue;
                    }

                    HtmlElement hrefHtmlElement = null;
                    // A post without a link produces no entry.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(item, "a", ref hrefHtmlElement))
                    {
                        RemindHouseInfo remindHouseInfo = new RemindHouseInfo(listpager.Key);
                        remindHouseInfo.PageURL = hrefHtmlElement.GetAttributeString("href", "").Trim().GetAbsoluteUrl(listpager.RootUrl);
                        remindHouseInfo.Title = hrefHtmlElement.Text;

                        //time                                
                        string timeString = string.Empty;
                        // The time follows the element with class "fr". The first cut includes the
                        // rest of its tag, which the second cut after '>' removes.
                        if (item.HTML.TrySubString1("\"fr\"", "<", out timeString))  //年，月，日，时 时间块
                        {
                            // The first cut starts right after the quoted class name, so it begins
                            // with the end of that tag. Cutting after '>' with an empty end marker
                            // keeps only the text; for example, if the cut is '>T', the result is
                            // 'T'.
                            if (timeString.TrySubString1(">", "", out timeString))
                            {
                                // Rows whose time does not parse are dropped rather than added
                                // without a time.
                                if (PerDataExtracter.TryParseTime(timeString, ref remindHouseInfo))
                                {
                                    remindHouseInfos.Add(remindHouseInfo);
                                }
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
            // Each call fills a fresh HouseData, so no fields carry over between posts, and the
            // same info object is returned once Adapter has copied the data into it.
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            WjSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
        #endregion
    }
}
