/*
 * Crawls a site's sale and rent list pages as a Spider, decoding detail pages as gb2312.
 * NextpageInit sets the root and the start list URL for each spider type, and GetInfoList
 * dispatches by type. Sale list pages are parsed by the same code as rent list pages. GetInfo
 * fills one entry from its detail page through YbvvSpiderForBrowser.GetData and
 * RemindHouseInfo.Adapter.
 */
using System;
using System.Text;
using HouseClient;
using Openlab.Utils.Html;
using System.Collections.Generic;
using System.Web;

namespace HouseClient.WebInfoExtracter.Website
{
    public class YbvvSpider : Spider
    {
        public YbvvSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            _encode = Encoding.GetEncoding("gb2312");
        }
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.ybvv.cn/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://www.ybvv.cn/House/ListCZ.asp?ClassID=2&ShowZJ=2";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.ybvv.cn/House/ListCS.asp?ClassID=0&ShowZJ=2";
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
                    // Any spider type other than Rent or Sell is rejected with an exception.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>();
            HtmlElement resultsTable = null;
            // The list table is looked up with the ListTab1 key. If it is not found, the result is
            // an empty list.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ByTagNum,
                "table", "ListTab1", ref resultsTable))
            {
                foreach (HtmlElement element in resultsTable.GetElementsByTagName("tr"))
                {
                    // Each row is parsed inside its own try block. A row that throws, such as one
                    // with fewer than six cells where tds[5] is out of range, is logged with the
                    // whole page HTML and the loop goes on.
                    try
                    {
                        HtmlElement linkElement = null;
                        // Rows without a link produce no entry. For the rest, the link text
                        // becomes the title and the sixth cell supplies the time.
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(element, "a", ref linkElement))
                        {

                            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                            info.PageURL = FFHelper.GetAbsoluteUrl(linkElement.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                            info.Title = linkElement.Text;

                            List<HtmlElement> tds = element.GetElementsByTagName("td");
                            HtmlElement timeElement = tds[5];
                            string timeStr = timeElement.Text;

                            // Only rows whose time text parses are added.
                            if (PerDataExtracter.TryParseTime(timeStr, ref info))
                            {
                                results.Add(info);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        RemindLogManager.ErrorFormat(ex, "html:\r\n{0}", listpager.CurrPageHtmlDoc.HTML);
                    }
                }
            }

            return results;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale list pages are parsed by GetRentResults, using the same table key and cell
            // positions.
            List<RemindHouseInfo> results = GetRentResults(listpager);
            return results;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext collectContext = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            YbvvSpiderForBrowser.GetData(collectContext, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }

}
