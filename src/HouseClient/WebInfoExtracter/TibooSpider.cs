/*
 * Scrapes rental and sale listing pages of one site. NextpageInit chooses the root URL and first
 * list-page URL by SpiderType. GetInfoList turns the current page's table rows into
 * RemindHouseInfo entries, and GetNextPageUrl finds the link to the next page. Rent and sell rows
 * share the same table and row filter but keep their posting time in different markup, which
 * GetTimeString normalises before PerDataExtracter.TryParseTime reads it. GetInfo then fills in
 * one listing's details through TibooSpiderForBrowser.GetData and RemindHouseInfo.Adapter.
 */
using System;
using System.Collections.Generic;
using Openlab.Utils.Html;
using HouseClient;
using HouseClient.WebInfoExtracter.Website;
using Openlab.Utils;

namespace HouseClient.WebInfoExtracter
{
    public class TibooSpider : Spider
    {
        public TibooSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
        }

        #region ICrm 成员

        protected override void NextpageInit(Listpager listpager)
        {
            // The base initialisation runs first, so these URLs replace whatever it set; for
            // SpiderType values other than Rent and Sell the base values stay as they are.
            base.NextpageInit(listpager);
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.RootUrl = "http://www.tiboo.cn/chuzu/";
                    listpager.ListPageStartUrl = "http://www.tiboo.cn/chuzu/1_0_1/";
                    break;
                case SpiderType.Sell:
                    listpager.RootUrl = "http://www.tiboo.cn/chushou/";
                    listpager.ListPageStartUrl = "http://www.tiboo.cn/chushou/1_0_0_1/";
                    break;
            }
        }

        /// <summary>
        /// Scans every anchor on the current page and takes the first whose text equals the
        /// next-page label, resolving its href against RootUrl; when no such link exists, as on a
        /// last page, the result is an empty string.
        /// </summary>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            string nextPageUrl = string.Empty;
            foreach (HtmlElement item in listpager.CurrPageHtmlDoc.GetElementsByTagName("a"))
            {
                if (item.Text.EqualsString("下一页"))
                {
                    nextPageUrl = item.GetAttributeString("href", "").GetAbsoluteUrl(listpager.RootUrl);
                    break;
                }
            }
            return nextPageUrl;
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
                    // Only Rent and Sell have row parsers, so any other SpiderType throws here
                    // instead of yielding an empty list.
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        //提取供求信息
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            // A rent list page becomes entries from the rows of the threadlist tbody whose class
            // contains tr3 and that hold at least two anchors; the second anchor supplies the URL
            // and the title.
            List<RemindHouseInfo> remindHouseInfos = new List<RemindHouseInfo>(175);
            HtmlElement threadListElement = null;
            // When the threadlist body is not found, the empty list is returned, so a changed
            // layout yields no entries rather than an exception.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.AttrCssClass, "tbody ", "threadlist", ref threadListElement))
            {
                List<HtmlElement> trElementList = threadListElement.GetElementsByTagName("tr");
                for (int i = 0; i < trElementList.Count; i++)
                {
                    if (!trElementList[i].CssClass.ContainsString("tr3"))
                    {
                        continue;
                    }
                    List<HtmlElement> aElements = trElementList[i].GetElementsByTagName("a");   //href: title
                    if (aElements == null || aElements.Count < 2)
                    {
                        continue;
                    }

                    RemindHouseInfo remindHouseInfo = new RemindHouseInfo(listpager.Key);
                    // The href is made absolute against RootUrl, so NextpageInit must already have
                    // set it for this SpiderType.
                    remindHouseInfo.PageURL = aElements[1].GetAttributeString("href", string.Empty).Trim().GetAbsoluteUrl(listpager.RootUrl);
                    remindHouseInfo.Title = aElements[1].Text.Trim();
                    string timeString = string.Empty;
                    // The posting time sits in the row's first span: the slice from '<span' to the
                    // next '<' still holds the tag's attributes, so the second cut keeps only what
                    // follows '>'.
                    if (trElementList[i].HTML.TrySubString3("<span", "<", out timeString))
                    {
                        if (timeString.TrySubString3(">", "", out timeString))
                        {
                            timeString = GetTimeString(timeString);
                            // A row is kept only when its time parses; rows with unreadable times
                            // are dropped without notice.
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

        /// <summary>
        /// Uses the same row filter and anchor rules as GetRentResults; sell rows differ only in
        /// carrying their time inside an &lt;i&gt; element.
        /// </summary>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> remindHouseInfos = new List<RemindHouseInfo>(175);
            HtmlElement threadListElement = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.AttrCssClass, "tbody ", "threadlist", ref threadListElement))
            {
                List<HtmlElement> trElementList = threadListElement.GetElementsByTagName("tr");
                for (int i = 0; i < trElementList.Count; i++)
                {
                    if (!trElementList[i].CssClass.ContainsString("tr3"))
                    {
                        continue;
                    }
                    List<HtmlElement> aElements = trElementList[i].GetElementsByTagName("a");   //href: title
                    if (aElements == null || aElements.Count < 2)
                    {
                        continue;
                    }

                    RemindHouseInfo remindHouseInfo = new RemindHouseInfo(listpager.Key);
                    remindHouseInfo.PageURL = aElements[1].GetAttributeString("href", string.Empty).Trim().GetAbsoluteUrl(listpager.RootUrl);
                    remindHouseInfo.Title = aElements[1].Text.Trim();
                    string timeString = string.Empty;
                    // The marker '<i>' already includes the closing bracket, so no second cut is
                    // needed here, unlike the rent rows.
                    if (trElementList[i].HTML.TrySubString3("<i>", "<", out timeString))
                    {
                        timeString = GetTimeString(timeString);
                        if (PerDataExtracter.TryParseTime(timeString, ref remindHouseInfo))
                        {
                            remindHouseInfos.Add(remindHouseInfo);
                        }
                    }
                }
            }
            return remindHouseInfos;
        }

        /// <summary>
        /// Prepares a listing time for TryParseTime by reducing relative times to a number plus one
        /// unit. For example, '两小时前' becomes '二小时前', the part before '小时' goes through
        /// ParseToLowerInt, and '小时' is appended again.
        /// </summary>
        private string GetTimeString(string input)
        {
            string timeString = string.Empty;
            // Half an hour is rewritten as thirty minutes, so it takes the minutes branch; after
            // this replacement the text no longer contains '小时'.
            input = input.Replace("半小时", "三十分");
            // '两' is replaced by '二' before the number part reaches ParseToLowerInt.
            input = input.Replace("两", "二");
            // Units are tested in the order minutes, hours, days, and only the first match is
            // used; any text after the unit is discarded.
            if (input.TrySubString1("", "分", out timeString))
            {
                timeString = timeString.ParseToLowerInt() + "分";
            }
            else if (input.TrySubString1("", "小时", out timeString))
            {
                timeString = timeString.ParseToLowerInt() + "小时";
            }
            else if (input.TrySubString1("", "天", out timeString))
            {
                timeString = timeString.ParseToLowerInt() + "天";
            }
            else
            {
                // Not relative: "20" is prefixed to the year. The prefix is added to the input
                // itself.
                timeString = "20" + input;
            }
            return timeString;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The detail page is parsed into a fresh HouseData using this spider's _encode, then
            // copied back onto the same info object, which is also the return value.
            CollectContext context = new CollectContext(info, this._encode);
            HouseData data = new HouseData();
            TibooSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
        #endregion
    }
}
