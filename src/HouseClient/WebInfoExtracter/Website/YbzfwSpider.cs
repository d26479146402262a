/*
 * Crawls a site's sale and rent list pages as a Spider and fetches list pages itself with
 * HttpWebRequest. NextpageInit sets the root and the start URL for each type, and
 * DownloadNextPageHtml returns the page text decoded as gb2312. GetInfoList parses rows of the
 * bord table into RemindHouseInfo entries, handling sale pages with the rent code. GetInfo fills
 * one entry from its detail page through YbzfwSpiderForBrowser.GetData and
 * RemindHouseInfo.Adapter.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using HouseClient;
using Openlab.Utils.Html;
using System.Collections.Generic;
using System.Web;

namespace HouseClient.WebInfoExtracter.Website
{
    public class YbzfwSpider : Spider
    {
        public YbzfwSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            _encode = Encoding.GetEncoding("gb2312");
        }
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.ybzfw.com/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    // The rental start URL builds its two query values by URL-encoding Chinese
                    // words in gb2312, so the server receives bytes in that encoding rather than
                    // UTF-8.
                    listpager.ListPageStartUrl = "http://www.ybzfw.com/houselist.asp?" + "geren=" + HttpUtility.UrlEncode("个人", Encoding.GetEncoding("gb2312")) + "&leixin=" + HttpUtility.UrlEncode("出租", Encoding.GetEncoding("gb2312"));
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.ybzfw.com/houselist.asp?geren=%B8%F6%C8%CB&leixin=%B3%F6%CA%DB";
                    break;
            }
        }

        public override string DownloadNextPageHtml(Listpager listpager)
        {
            // A WebException still carries the server's error response, so its body is read and
            // returned like a normal page. Any other failure, including a WebException without a
            // response, ends in the outer catch and yields an empty string.
            string result = string.Empty;
            try
            {
                WebResponse response = null;
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(listpager.CurrPageUrl);
                    request.Method = "get";
                    using (response = request.GetResponse())
                    {
                        // The body is decoded with _encode, the gb2312 encoding set in the
                        // constructor.
                        StreamReader sr = new StreamReader(response.GetResponseStream(), _encode);
                        result = sr.ReadToEnd();
                    }
                }
                catch (WebException ex)
                {
                    using (response = ex.Response)
                    {
                        StreamReader sr = new StreamReader(response.GetResponseStream(), _encode);
                        result = sr.ReadToEnd();
                    }
                }
            }
            catch
            {
            }

            return result;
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
                    // Types other than Rent and Sell are rejected with an exception.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>();
            HtmlElement resultsTable = null;

            // Rows come from the table found by the bord key. If that table is missing, the result
            // is an empty list.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ByTagNum,
                "table", "bord", ref resultsTable))
            {
                foreach (HtmlElement element in resultsTable.GetElementsByTagName("tr"))
                {
                    // A row that throws is logged with the full page HTML and skipped, so one bad
                    // row does not stop the rest of the page from being read.
                    try
                    {
                        List<HtmlElement> tds = element.GetElementsByTagName("td");
                        // Rows with fewer than four cells are skipped before indexing. The link
                        // comes from the first cell and the time text from the fourth.
                        if (tds.Count < 4)
                        {
                            continue;
                        }

                        HtmlElement linkElement = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(tds[0], "a", ref linkElement))
                        {

                            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                            info.PageURL = FFHelper.GetAbsoluteUrl(linkElement.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                            info.Title = linkElement.Text;

                            string timeStr = tds[3].Text;

                            // Only rows whose time text parses are returned.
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
            // Sale list pages go through GetRentResults unchanged, with the same table key and
            // cell positions.
            List<RemindHouseInfo> results = GetRentResults(listpager);
            return results;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext collectContext = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            YbzfwSpiderForBrowser.GetData(collectContext, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }
}
