/*
 * Crawls a site's sale and rent list pages as a Spider. NextpageInit sets the root and the first
 * list page for the spider type. GetInfoList turns the current list page into RemindHouseInfo
 * entries, and GetNextPageUrl builds the next list URL from the current one and its page query
 * parameter. Each row yields a detail URL, a title joined from several cells and a time, and only
 * rows whose time parses are kept. GetInfo then fills one entry from its detail page through
 * JnhouseSpiderForBrowser.GetData and RemindHouseInfo.Adapter.
 */
using System;
using System.Text;
using HouseClient;
using Openlab.Utils.Html;
using System.Collections.Generic;
using System.Web;

namespace HouseClient.WebInfoExtracter.Website
{
    public class JnhouseSpider : Spider
    {
        public JnhouseSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // _encode is used by GetInfo to decode detail pages.
            _encode = Encoding.GetEncoding("gb2312");
        }
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.jnhouse.com/";
            // Only Rent and Sell get a start URL; any other type keeps what the base
            // initialisation set.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://www.jnhouse.com/czqz/chuzu.asp?source=%B8%F6%C8%CB&page=1";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.jnhouse.com/esf/esf.asp?source=%B8%F6%C8%CB&page=1";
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
                    // Any spider type other than Rent or Sell is rejected here with an exception.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            // The next list URL is derived from the current URL, with the parameter name "page"
            // and 1 passed to Listpagers.GetNextPageUrl.
            string result = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "page", 1);
            return result;
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>();

            HtmlElement resultsTable = null;
            // The listing table is the first table whose bgcolor is #FF6600. If there is none, the
            // method returns an empty list.
            foreach (HtmlElement element in listpager.CurrPageHtmlDoc.GetElementsByTagName("table"))
            {
                if (FFHelper.EqualsString(element.GetAttributeString("bgcolor", ""), "#FF6600"))
                {
                    resultsTable = element;
                    break;
                }
            }

            if (resultsTable != null)
            {
                bool isFirst = true;
                foreach (HtmlElement element in resultsTable.GetElementsByTagName("tr"))
                {

                    // The first row of the table is always skipped, whatever it holds.
                    if (isFirst)
                    {
                        isFirst = false;
                        continue;
                    }

                    HtmlElement linkElement = null;
                    // Rows without a link are ignored. Rows with fewer than seven cells are
                    // skipped before any cell is read, so the rent cells up to index 6 exist.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(element, "a", ref linkElement))
                    {
                        List<HtmlElement> tds = element.GetElementsByTagName("td");
                        if (tds.Count < 7)
                        {
                            continue;
                        }
                        // The href is trimmed and resolved against the root URL, so relative links
                        // become full detail URLs.
                        string url = FFHelper.GetAbsoluteUrl(linkElement.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                        string title = string.Empty;
                        string timeStr = string.Empty;
                        // For rentals the title joins cells 0, 1, 3 and 5 with spaces and the time
                        // is cell 6. For sales the title joins cells 0, 1, 3 and 6 and the time is
                        // cell 7.
                        switch (listpager.Key.SpiderType)
                        {
                            case SpiderType.Rent:
                                {
                                    title += tds[0].Text + " ";
                                    title += tds[1].Text + " ";
                                    title += tds[3].Text + " ";
                                    title += tds[5].Text;
                                    timeStr = tds[6].Text;
                                    break;
                                }
                            case SpiderType.Sell:
                                {

                                    title += tds[0].Text + " ";
                                    title += tds[1].Text + " ";
                                    title += tds[3].Text + " ";
                                    title += tds[6].Text;
                                    timeStr = tds[7].Text;
                                    break;
                                }
                        }
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        info.PageURL = url;
                        info.Title = FFHelper.ClearHTML(title);

                        // A row is kept only when TryParseTime accepts its time text; other rows
                        // are dropped without logging.
                        if (PerDataExtracter.TryParseTime(timeStr, ref info))
                        {
                            results.Add(info);
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Sale pages use the same table lookup and row rules as rentals. A row needs at least
        /// eight cells here, because the sale time is read from cell 7.
        /// </summary>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>();

            HtmlElement resultsTable = null;
            foreach (HtmlElement element in listpager.CurrPageHtmlDoc.GetElementsByTagName("table"))
            {
                if (FFHelper.EqualsString(element.GetAttributeString("bgcolor", ""), "#FF6600"))
                {
                    resultsTable = element;
                    break;
                }
            }

            if (resultsTable != null)
            {
                bool isFirst = true;
                foreach (HtmlElement element in resultsTable.GetElementsByTagName("tr"))
                {

                    if (isFirst)
                    {
                        isFirst = false;
                        continue;
                    }

                    HtmlElement linkElement = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(element, "a", ref linkElement))
                    {

                        List<HtmlElement> tds = element.GetElementsByTagName("td");
                        if (tds.Count < 8)
                        {
                            continue;
                        }
                        string url = FFHelper.GetAbsoluteUrl(linkElement.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                        string title = string.Empty;
                        string timeStr = string.Empty;
                        switch (listpager.Key.SpiderType)
                        {
                            case SpiderType.Rent:
                                {
                                    title += tds[0].Text + " ";
                                    title += tds[1].Text + " ";
                                    title += tds[3].Text + " ";
                                    title += tds[5].Text;
                                    timeStr = tds[6].Text;
                                    break;
                                }
                            case SpiderType.Sell:
                                {

                                    title += tds[0].Text + " ";
                                    title += tds[1].Text + " ";
                                    title += tds[3].Text + " ";
                                    title += tds[6].Text;
                                    timeStr = tds[7].Text;
                                    break;
                                }
                        }
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        info.PageURL = url;
                        info.Title = FFHelper.ClearHTML(title);

                        if (PerDataExtracter.TryParseTime(timeStr, ref info))
                        {
                            results.Add(info);
                        }
                    }
                }
            }

            return results;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The detail page is read through a CollectContext built from the info and _encode,
            // then parsed into a new HouseData that Adapter copies back onto info.
            CollectContext collectContext = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            JnhouseSpiderForBrowser.GetData(collectContext, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }

}
