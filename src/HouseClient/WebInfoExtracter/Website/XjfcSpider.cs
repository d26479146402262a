/*
 * Crawls the site's rental and sale list pages and sends each listed detail page through the
 * shared detail extractor. NextpageInit sets the root and start URLs, and GetNextPageUrl asks
 * Listpagers for the next URL using the current document and URL. GetInfoList keeps only the
 * listings whose publication date parses. GetInfo fills a HouseData through
 * XjfcSpiderForBrowser.GetData and copies it into the entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{

    public class XjfcSpider : Spider
    {

        public XjfcSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // The site is UTF-8, and _encode carries that encoding into GetInfo's detail context.
            _encode = Encoding.UTF8;
        }

        #region ISpider 成员
        protected override void NextpageInit(Listpager listpager)
        {
            // The base initialisation runs first, so the URLs set here are the final ones. Other
            // spider types keep whatever the base set.
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.xjfc.com.cn/";

            switch (listpager.Key.SpiderType)
            {
                case SpiderType.RentData:
                    listpager.ListPageStartUrl = ("http://www.xjfc.com.cn/zu_0_0___0_____1_/___/____");
                    break;
                case SpiderType.SellData:
                    listpager.ListPageStartUrl = "http://www.xjfc.com.cn/esf_0_0___0_____1_/___/____";
                    break;
            }
        }

        protected override String GetNextPageUrl(Listpager listpager)
        {

            // GetNextPageUrl2 receives both the parsed current page and its URL, unlike the
            // URL-only stepping used elsewhere.
            string nextPageUrl = Listpagers.GetNextPageUrl2(listpager.CurrPageHtmlDoc, listpager.CurrPageUrl);

            return nextPageUrl;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.RentData:
                    return GetRentResults(listpager);
                case SpiderType.SellData:
                    return GetSellResults(listpager);
                default:
                    // Any spider type other than rent or sale is rejected with an
                    // ArgumentException before the page is read.
                    throw new ArgumentException(string.Format("Unsupport type {0}"
                        , listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            // The 175 is only an initial capacity; the list grows if a page holds more listings.
            List<RemindHouseInfo> list = new List<RemindHouseInfo>(175);

            // Every div in the whole document is scanned, and only those whose class is esfContent
            // are treated as listings.
            foreach (HtmlElement he in listpager.CurrPageHtmlDoc.GetElementsByTagName("div"))
            {
                if (!FFHelper.EqualsString(he.CssClass, "esfContent"))
                {
                    continue;
                }
                HtmlElement titleHE = null;
                // The first anchor of a listing gives the detail link, made absolute against
                // RootUrl, and its text becomes the title.
                if (OpenlabHtmlHelper.TryGetTopHtmlElement(he, "a", ref titleHE))
                {
                    RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                    info.PageURL = FFHelper.GetAbsoluteUrl(titleHE.GetAttributeString("href", ""), listpager.RootUrl);
                    info.Title = titleHE.Text;
                    string time = string.Empty;
                    // The date is the text after "&nbsp;" inside the "发布人：" segment. A listing
                    // whose date fails any of the three steps is dropped, not kept undated.
                    if (FFHelper.TrySubString1(he.HTML, ("发布人："), ("<"), out time))
                    {
                        if (FFHelper.TrySubString1(time, "&nbsp;", "", out time))
                        {
                            if (PerDataExtracter.TryParseTime(time, ref info))
                            {
                                list.Add(info);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Sale list pages use the same esfContent markup, so the rental parser is reused.
        /// </summary>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> list = GetRentResults(listpager);
            return list;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The detail context uses the entry and _encode. The site extractor fills a new
            // HouseData, and Adapter copies it into the returned info.
            CollectContext context = new CollectContext(info, this._encode);

            HouseData data = new HouseData();
            XjfcSpiderForBrowser.GetData(context, data);

            RemindHouseInfo.Adapter(data, ref info);

            return info;
        }
        #endregion
    }

}
