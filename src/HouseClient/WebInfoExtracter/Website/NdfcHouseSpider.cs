/*
 * Collects private rent and sale listings from a gb2312 site and turns each list row into a
 * RemindHouseInfo. NextpageInit picks the root and start URL by spider type, GetNextPageUrl moves
 * to the next page through the PageNo parameter, and GetInfoList sends both types to the same
 * table-row parser. The Listpager carries the current URL, the parsed page and RootUrl between
 * these calls. _encode is set once in the constructor and handed to the detail parser in GetInfo.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class NdfcHouseSpider : Spider
    {
        public NdfcHouseSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // GetInfo passes this encoding into CollectContext, so detail pages are read with it
            // as well.
            _encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    // Rent and sale listings sit under separate directories, so each type gets its
                    // own RootUrl for resolving relative hrefs; any other type keeps whatever the
                    // base setup left.
                    listpager.RootUrl = "http://www.ndfc.cn/cz/";
                    // The query value is a gb2312 percent-encoded filter, which limits the list to
                    // private listings.
                    listpager.ListPageStartUrl = "http://www.ndfc.cn/cz/index.php?infotype=%B8%F6%C8%CB";
                    break;

                case SpiderType.Sell:
                    listpager.RootUrl = "http://www.ndfc.cn/cs/";
                    listpager.ListPageStartUrl = "http://www.ndfc.cn/cs/index.php?infotype=%B8%F6%C8%CB";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            // The Replace below is case-sensitive and rewrites every lowercase "pageno" in the
            // URL, not only the parameter name.
            string nextPageUrl = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "pageno", 1);
            // The page helper writes the lowercase name, but the site expects "PageNo", so it is
            // renamed after building the URL.
            nextPageUrl = nextPageUrl.Replace("pageno", "PageNo");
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
                    // Only Rent and Sell are handled; any other type stops the page with an
                    // exception.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> resultList = new List<RemindHouseInfo>();

            // Every table the document returns is checked; a page with no matching table yields an
            // empty list.
            foreach (HtmlElement tableElement in listpager.CurrPageHtmlDoc.GetElementsByTagName("table"))
            {
                // Only tables with this background colour hold listings.
                if (!FFHelper.EqualsString(tableElement.GetAttributeString("bgcolor", ""), "#f4f4f4"))
                {
                    continue;
                }
                foreach (HtmlElement rowElement in tableElement.GetElementsByTagName("tr"))
                {
                    var tds = rowElement.GetElementsByTagName("td");
                    // This check keeps the tds[1] and tds[7] lookups below in range.
                    if (tds.Count < 8)
                    {
                        continue;
                    }

                    HtmlElement aelement = null;
                    // The link sits in the second cell and the bracketed time in the eighth; a row
                    // with fewer cells is skipped above.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(tds[1], "a", ref aelement))
                    {
                        RemindHouseInfo remindHouseInfo = new RemindHouseInfo(listpager.Key);
                        remindHouseInfo.PageURL = FFHelper.GetAbsoluteUrl(aelement.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                        // The title comes from the link text, not from a title attribute.
                        remindHouseInfo.Title = aelement.Text;
                        // The brackets around the date are removed before it is parsed.
                        string timeStr = FFHelper.ClearStrings(tds[7].Text, "[", "]");
                        if (PerDataExtracter.TryParseTime(timeStr, ref remindHouseInfo))
                        {
                            resultList.Add(remindHouseInfo);
                        }
                    }
                }

            }
            return resultList;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            return GetRentResults(listpager);
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The detail parser fills houseData from the context, and Adapter then copies
            // houseData onto info through ref before info is returned.
            var context = new CollectContext(info, _encode); var houseData = new HouseData();
            NdfcSpiderForBrowser.GetData(context, houseData);
            RemindHouseInfo.Adapter(houseData, ref info);
            return info;
        }
    }
}
