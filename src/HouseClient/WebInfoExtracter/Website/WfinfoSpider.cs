/*
 * Collects rent and sale listings from a site whose list pages sit under one /house/ root.
 * NextpageInit sets that root and a start URL for each type. GetInfoList routes both types to one
 * div-based parser that reads the link, the title and the posting time. GetInfo hands each kept
 * entry to WfinfoSpiderForBrowser for its detail data. No encoding or next-page rule is set here,
 * so those come from the Spider base.
 */
using System;
using System.Collections.Generic;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class WfinfoSpider : Spider
    {
        public WfinfoSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // One root serves both types because rent and sale pages share the /house/ path.
            listpager.RootUrl = "http://www.wfinfo.cn/house/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    // The filter parameters are sent empty; the rent query ends with tt=2, while
                    // the sale query ends with tt2=2.
                    listpager.ListPageStartUrl = "http://www.wfinfo.cn/house/chuzhu.html?size=&lei=&bigid=&smallid=&price=&paixu=&teshe=&zhuangxiu=&keyword=&tt2=&huxing=&tt1=&tt=2";
                    break;

                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.wfinfo.cn/house/chushou.html?lei=&bigid=&smallid=&price=&size=&teshe=&zhuangxiu=&keyword=&paixu=&huxing=&tt1=&tt2=2";
                    break;
            }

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
                    // Unlike the matching switches in the other spiders, an unsupported type
                    // raises ArgumentException here.
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            // The list is sized ahead of time with a capacity of 175 entries.
            List<RemindHouseInfo> resultList = new List<RemindHouseInfo>(175);

            // If the listzone block is missing, no entries are read and an empty list is returned.
            HtmlElement tableElement = null;
            // Only divs with the "text" class inside the "listzone" block are listing entries.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ByClass, "div", "listzone", ref tableElement))
            {
                foreach (HtmlElement houseElement in tableElement.GetElementsByTagName("div"))
                {
                    if (!FFHelper.EqualsString(houseElement.CssClass, "text"))
                    {
                        continue;
                    }
                    HtmlElement aelement = null;
                    // The link found here supplies both the page URL and the title.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(houseElement, "a", ref aelement))
                    {
                        RemindHouseInfo remindHouseInfo = new RemindHouseInfo(listpager.Key);
                        remindHouseInfo.PageURL = FFHelper.GetAbsoluteUrl(aelement.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
                        // The link text is trimmed here, while the href is trimmed before it is
                        // made absolute.
                        remindHouseInfo.Title = aelement.Text.Trim();

                        //时间
                        string timeStr = string.Empty;
                        // The update time is preferred over the post time; if neither is found,
                        // the time stays empty and the entry is dropped.
                        if (FFHelper.TrySubString1(houseElement.HTML, "更新时间：", "</p>", out timeStr))
                        {
                        }
                        else if (FFHelper.TrySubString1(houseElement.HTML, "发布时间：", "</p>", out timeStr))
                        {
                        }
                        // The time value follows the last tag close inside the cut text.
                        if (FFHelper.TrySubString3(timeStr, ">", "", out timeStr))
                        {
                            // TryParseTime receives the entry by ref; only entries where it
                            // succeeds are added.
                            if (PerDataExtracter.TryParseTime(timeStr, ref remindHouseInfo))
                            {
                                resultList.Add(remindHouseInfo);
                            }
                        }

                    }
                }
            }
            return resultList;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale list pages have the same layout as rent pages.
            List<RemindHouseInfo> resultList = GetRentResults(listpager);
            return resultList;
        }

        #region 从详细页面获取浏览器传过来的数据
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            var context = new CollectContext(info, _encode);
            var houseData = new HouseData();
            // The list entry and the shared encoding travel in the context; the browser parser
            // fills houseData, which Adapter then copies onto info through ref.
            WfinfoSpiderForBrowser.GetData(context, houseData);
            RemindHouseInfo.Adapter(houseData, ref info);
            return info;
        }
        #endregion

    }
}
