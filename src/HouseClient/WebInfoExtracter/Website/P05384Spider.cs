/*
 * Crawls the rent and sale list pages of one housing site, read as GB2312. NextpageInit sets the
 * root URL and a start URL per type, and GetNextPageUrl steps the "page" value of the current URL.
 * GetInfoList turns each page's dl items into RemindHouseInfo entries that carry a parsed publish
 * time. GetInfo then fills an entry's details through P05384SpiderForBrowser.GetData and
 * RemindHouseInfo.Adapter.
 */
using System;
using System.Text;
using Openlab.Utils.Html;
using HouseClient.WebInfoExtracter.Website;
using System.Collections.Generic;

namespace HouseClient.WebInfoExtracter.Website
{
    public class P05384Spider : Spider
    {
        public P05384Spider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            _encode = Encoding.GetEncoding("gb2312");
        }
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // RootUrl is set for every type, while the start URLs below are chosen only for Rent
            // and Sell.
            listpager.RootUrl = "http://www.feicheng.ccoo.cn/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://www.05384.com/house/chuzu/?dqid=0&key=&lx=0";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.05384.com/house/chushou/?dqid=0&key=&lx=0";
                    break;
                default:
                    break;
            }
        }
        protected override string GetNextPageUrl(Listpager listpager)
        {
            // The next URL is built from the current URL alone, by stepping its "page" parameter
            // by 1; no page content is consulted.
            string nextPageUrl_Default = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "page", 1);
            return nextPageUrl_Default;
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
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        /// <summary>
        /// Reads every dl under the element with id "keylist". Each dl needs an anchor, whose href
        /// becomes the absolute PageURL and whose trimmed text becomes the title, and a time string
        /// that TryParseTime accepts; otherwise the dl is skipped.
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>();
            HtmlElement divList_col3 = listpager.CurrPageHtmlDoc.GetElementById("keylist");
            var dlList = divList_col3.GetElementsByTagName("dl");
            foreach (var dl in dlList)
            {
                #region
                var a = null as HtmlElement;
                if (OpenlabHtmlHelper.TryGetTopHtmlElement(dl, "a", out a))
                {
                    RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                    info.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", "").Trim(), listpager.CurrPageUrl);
                    info.Title = a.Text.Trim();
                    string timeStr = string.Empty;
                    // The time is taken from the element marked "news": the text from that marker
                    // to the next "<", then everything after the tag's closing ">".
                    if (FFHelper.TrySubString1(dl.HTML, "\"news\"", "<", out timeStr))
                    {
                        if (FFHelper.TrySubString1(timeStr, ">", "", out timeStr))
                        {
                            if (PerDataExtracter.TryParseTime(timeStr, ref info))
                            {
                                results.Add(info);
                            }
                        }
                    }


                }
                #endregion
            }
            return results;
        }

        /// <summary>
        /// Sale pages run the rent parser unchanged.
        /// </summary>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            var results = GetRentResults(listpager);
            return results;
        }

        /// <summary>
        /// Uses the shared encoding for the detail page, and returns the same info after Adapter
        /// has copied the extracted data into it.
        /// </summary>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            var context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            P05384SpiderForBrowser.GetData(context, data);

            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }
}
