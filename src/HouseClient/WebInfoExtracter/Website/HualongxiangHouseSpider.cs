/*
 * Collects house listings from one site's rent and sale list pages, and then fills in each listing
 * from its detail page. NextpageInit sets the link root and the start page, and may swap the start
 * page for a district's own page when the key names one. GetInfoList sends rent and sale keys to
 * one parser, which builds a RemindHouseInfo for each dated row. GetInfo downloads the detail page
 * with this spider's encoding, parses it with HualongxiangSpiderForBrowser.GetData, and copies the
 * result back onto the same record.
 */
using System;
using System.Collections.Generic;
using HouseClient.WebInfoExtracter;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// List-page spider. Detail pages are parsed by HualongxiangSpiderForBrowser.GetData.
    /// </summary>
    public class HualongxiangHouseSpider : Spider
    {
        public HualongxiangHouseSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
        }

        protected override void NextpageInit(Listpager listpager)
        {
            // The base runs first, so the root and start URL set below overwrite whatever defaults
            // it assigns.
            base.NextpageInit(listpager);

            listpager.RootUrl = "http://fang.hualongxiang.com/";

            #region 设置 List Page Start Url

            // Any other spider type keeps the base start URL, but GetInfoList throws for such
            // types later.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = @"http://fang.hualongxiang.com/zf/a1";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = @"http://fang.hualongxiang.com/esf/a1";
                    break;
                default:
                    break;
            }

            // A Wymc narrows the start page to that district's link. If the plain name is not
            // found, the name with "区" appended is tried. If both fail, the unfiltered start URL
            // is kept and an error is logged.
            if (!string.IsNullOrEmpty(listpager.Key.Wymc))
            {
                // The URL starts empty, so the check further down depends only on whether either
                // lookup filled it, not on a return value.
                string listPageUrl = string.Empty;
                if (!ToolSet.TryGetGoalAnchorUrl(listpager.ListPageStartUrl, this.Encode, listpager.Key.Wymc,
                                          out listPageUrl))
                { 
                    ToolSet.TryGetGoalAnchorUrl(listpager.ListPageStartUrl, this.Encode, listpager.Key.Wymc + "区",
                                                out listPageUrl);
                }

                if (!string.IsNullOrEmpty(listPageUrl))
                {
                    listpager.ListPageStartUrl = listPageUrl;
                }
                else
                {
                    // The log names the key's SubType and SpiderType, and also the unfiltered URL
                    // that stays in use.
                    RemindLogManager.Error(string.Format("NextpageInit-hualongxiang-{0}-{1} not find wymc:{2} url:{3}",
                                                         listpager.Key.SubType,
                                                         listpager.Key.SpiderType,
                                                         listpager.Key.Wymc,
                                                         listpager.ListPageStartUrl));
                }

            }

            #endregion
        }

        /// <summary>
        /// An empty next URL means only the first list page is read.
        /// </summary>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            return string.Empty;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    return this.GetRentResults(listpager);
                case SpiderType.Sell:
                    return this.GetSellResults(listpager);
                default:
                    // This is the only place an unsupported type stops the crawl, because
                    // NextpageInit skips such types without an error.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        /// <summary>
        /// Each house_list div gives one entry: the first a inside dl/li. An entry is kept only if
        /// the &lt;span&gt; time in the dl parses, so entries without a time are dropped.
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> infos = new List<RemindHouseInfo>();

            // Every div in the document is visited, nested ones included, and only those with
            // class house_list are read.
            foreach (HtmlElement div in listpager.CurrPageHtmlDoc.GetElementsByTagName("div"))
            {
                if (div.GetAttributeString("class", "").EqualsString("house_list"))
                {
                    #region

                    HtmlElement htmlElement_dl = null;
                    // Each of dl, li and a must be found in turn, and a house_list div missing any
                    // of them adds no entry.
                    if (HouseClient.OpenlabHtmlHelper.TryGetTopHtmlElement(div, "dl", ref htmlElement_dl))
                    {
                        HtmlElement htmlElement_li = null;
                        if (HouseClient.OpenlabHtmlHelper.TryGetTopHtmlElement(htmlElement_dl, "li", ref htmlElement_li))
                        {
                            HtmlElement htmlElement_a = null;
                            if (HouseClient.OpenlabHtmlHelper.TryGetTopHtmlElement(htmlElement_li, "a", ref htmlElement_a))
                            {
                                RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                                // A relative href is resolved against the RootUrl that
                                // NextpageInit set.
                                info.PageURL = FFHelper.GetAbsoluteUrl(htmlElement_a.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                                info.Title = htmlElement_a.Text;

                                //time
                                string timeStr = string.Empty;
                                if (htmlElement_dl.HTML.TrySubString3("<span>", "</span>", out timeStr))
                                {
                                    // TryParseTime writes the posting time into info through ref,
                                    // and the entry is added only when it succeeds.
                                    if (PerDataExtracter.TryParseTime(timeStr, ref info))
                                    {
                                        infos.Add(info);
                                    }
                                }
                            }
                        }
                    }

                    #endregion
                }
            }

            return infos;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Rent and sale lists share one markup, so the same parser serves both.
            return GetRentResults(listpager);
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The context is built from the listing record and this spider's _encode, so the
            // detail page is read with the spider's encoding.
            CollectContext context = new CollectContext(info, _encode);
            HouseData houseData = new HouseData();
            HualongxiangSpiderForBrowser.GetData(context, houseData);
            // Adapter copies the parsed HouseData onto the record passed in, and that same record
            // is returned.
            RemindHouseInfo.Adapter(houseData, ref info);
            return info;
        }
    }
}
