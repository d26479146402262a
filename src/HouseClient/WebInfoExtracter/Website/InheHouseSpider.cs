/*
 * Crawls list pages of one site for rent or sale listings. NextpageInit sets the start and root
 * URLs by spider type, and GetInfoList turns the current page into RemindHouseInfo entries.
 * GetNextPageUrl finds the following page's link, and GetInfo fills one entry from its detail
 * page. List rows for both types go through the same rent routine. Detail parsing is handed to
 * InheSpiderForBrowser.GetData through a temporary HouseData whose fields are then copied back.
 */
using System;
using System.Collections.Generic;
using Openlab.Utils.Html;
using HouseClient.WebInfoExtracter;

namespace HouseClient.WebInfoExtracter.Website
{
    public class InheHouseSpider : HouseClient.WebInfoExtracter.Spider
    {
        public InheHouseSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {

        }

        protected override void NextpageInit(Listpager listpager)
        {
            // Base initialisation runs first, so the URLs below replace whatever it set; a spider
            // type other than rent or sale keeps the base values.
            base.NextpageInit(listpager);

            switch (listpager.Key.SpiderType)
            {
                case SpiderType.GetRentInfo:
                    listpager.ListPageStartUrl = "http://esf.house.inhe.net/rent/list-r1-s1.html";
                    listpager.RootUrl = "http://esf.house.inhe.net/rent/";
                    break;
                case SpiderType.GetSaleInfo:
                    listpager.ListPageStartUrl = "http://esf.house.inhe.net/list-r1.html";
                    listpager.RootUrl = "http://esf.house.inhe.net/";
                    break;
            }
        }

        /// <summary>
        /// Returns an empty string when there is no "pagination" div or no link whose text contains
        /// "下一页"; only the first such link is used.
        /// </summary>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            string nextpageUrl = string.Empty;

            #region
            //通过查找“下一页”超级链接
            HtmlElement nextpageBox = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc,
                TryGetHEByTagEnum.ByCssClass, "div", "pagination", ref nextpageBox))
            {
                foreach (HtmlElement link in nextpageBox.GetElementsByTagName("a"))
                {
                    if (FFHelper.ContainsString(link.Text, "下一页"))
                    {
                        // The href is made absolute against RootUrl.
                        nextpageUrl = link.GetAttributeString("href", "").Trim().GetAbsoluteUrl(listpager.RootUrl);
                        break;
                    }
                }
            }
            #endregion

            return nextpageUrl;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.GetRentInfo:
                    return GetRentResults(listpager);
                case SpiderType.GetSaleInfo:
                    return GetSellResults(listpager);
                default:
                    // Types other than rent and sale raise an exception instead of returning an
                    // empty list.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        //http://esf.house.inhe.net/list-r1.html
        //http://esf.house.inhe.net/rent/list-r1-s1.html
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> result = new List<RemindHouseInfo>();

            // The listing table is the element with id "FyList"; if it is absent, the result is an
            // empty list.
            HtmlElement FyListHE = listpager.CurrPageHtmlDoc.GetElementById("FyList");

            if (FyListHE != null)
            {
                foreach (HtmlElement trHE in FyListHE.GetElementsByTagName("tr"))
                {
                    HtmlElement tmpHE = null;

                    //个人、 更新
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(trHE, "a", ref tmpHE))
                    {
                        RemindHouseInfo houseInfo;
                        houseInfo = new RemindHouseInfo(listpager.Key);
                        houseInfo.PageURL = tmpHE.GetAttributeString("href", "");
                        houseInfo.Title = tmpHE.Text;

                        string updateDate = string.Empty;
                        // The update time is the text between "(个人)" and "更新". The words for
                        // today, yesterday and the day before are replaced with the matching
                        // yyyy-MM-dd date from the local clock. For example, "昨天 10:30" becomes
                        // yesterday's date followed by " 10:30".
                        if (FFHelper.TrySubString1(trHE.HTML, @"(个人)", "更新", out updateDate))
                        {
                            if (updateDate.Contains("今天"))
                            {
                                updateDate = updateDate.Replace("今天",
                                    DateTime.Now.ToString("yyyy-MM-dd"));}
                            else if (updateDate.Contains("昨天"))
                            {
                                updateDate = updateDate.Replace("昨天",
                                    DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                            }
                            else if (updateDate.Contains("前天"))
                            {
                                updateDate = updateDate.Replace("前天",
                                   DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd"));
                            }
                            // A row is added only when TryParseTime accepts the time, so rows
                            // without "(个人)", or with a time it rejects, are dropped.
                            if (PerDataExtracter.TryParseTime(updateDate, ref houseInfo))
                            {
                                result.Add(houseInfo);
                            }
                        }
                    }
                }
            }

            return result;
        }

        //http://esf.house.inhe.net/list-r1.html
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale list pages are read with the rent parser, so both types yield the same row
            // shape.
            return GetRentResults(listpager);
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // _encode comes from the base class; the context is built from the info entry rather
            // than from a browser.
            CollectContext context = new CollectContext(info, _encode);

            HouseData tmpData = new HouseData();
            InheSpiderForBrowser.GetData(context, tmpData);
            // Adapter copies the scraped fields back into info, which is then returned.
            RemindHouseInfo.Adapter(tmpData, ref info);

            return info;
        }

    }
}
