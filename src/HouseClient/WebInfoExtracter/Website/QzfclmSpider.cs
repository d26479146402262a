/*
 * Crawls the list pages of a house site for rent and sale listings. NextpageInit sets a separate
 * root and start URL for each type, and GetNextPageUrl builds the next list URL from a PageNo
 * query parameter. GetInfoList reads listing rows from tables with a fixed background color, and
 * GetInfo parses one listing through QzfclmSpiderForBrowser.GetData into the same RemindHouseInfo.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;
using HouseClient.WebInfoExtracter.Website;

namespace HouseClient.WebInfoExtracter.Website
{
    //http://www.qzfclm.com

    public class QzfclmSpider : Spider
    {
        #region 构造

        public QzfclmSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {

            // _encode is GB2312, and GetInfo passes it to each detail-page context.
            _encode = Encoding.GetEncoding("gb2312");
        }

        #endregion

        #region 重载函数
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // Types other than Rent and Sell leave RootUrl and ListPageStartUrl untouched here.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.RootUrl = @"http://www.qzfclm.com/cz/";
                    listpager.ListPageStartUrl = @"http://www.qzfclm.com/cz/?infotype=%B8%F6%C8%CB";
                    break;
                case SpiderType.Sell:
                    listpager.RootUrl = @"http://www.qzfclm.com/cs/";
                    listpager.ListPageStartUrl = @"http://www.qzfclm.com/cs/?infotype=%B8%F6%C8%CB";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            // The next URL is built from the current one by Listpagers.GetNextPageUrl on the
            // PageNo parameter. Any lowercase "pageno" in the result is then rewritten as
            // "PageNo".
            string nextPageUrl = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "PageNo", 1);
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
                    throw new ArgumentException(String.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> result = new List<RemindHouseInfo>();
            List<HtmlElement> tables = listpager.CurrPageHtmlDoc.GetElementsByTagName("table");
            foreach (HtmlElement table in tables)
            {
                // Only tables with bgcolor #f4f4f4 are scanned for listing rows.
                if (FFHelper.EqualsString(table.GetAttributeString("bgcolor", ""), "#f4f4f4"))
                {
                    List<HtmlElement> rows = table.GetElementsByTagName("tr");
                    foreach (HtmlElement row in rows)
                    {
                        List<HtmlElement> columns = row.GetElementsByTagName("td");
                        // Rows with fewer than eight cells are skipped, which keeps the columns[1]
                        // and columns[7] reads in range.
                        if (columns.Count < 8)
                        {
                            continue;
                        }
                        HtmlElement href = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(columns[1], "a", ref href))
                        {
                            RemindHouseInfo rhi = new RemindHouseInfo(listpager.Key);
                            // The link is made absolute against RootUrl, not the current page URL,
                            // so a relative href resolves under the root set for its type in
                            // NextpageInit.
                            rhi.PageURL = FFHelper.GetAbsoluteUrl(href.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                            rhi.Title = href.Text;
                            //7列为时间
                            string time = columns[7].Text;
                            // The brackets around the time text are passed to ClearStrings. The
                            // row is kept only when the rest parses as a time.
                            string time1 = FFHelper.ClearStrings(time, "[", "]");
                            if (PerDataExtracter.TryParseTime(time1, ref rhi))
                            {
                                result.Add(rhi);
                            }
                        }
                    }
                }
            }
            return result;
        }
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale lists have the same table layout, so the rent reader serves both.
            return GetRentResults(listpager);
        }
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, _encode);

            HouseData data = new HouseData();

            QzfclmSpiderForBrowser.GetData(context, data);

            RemindHouseInfo.Adapter(data, ref info);

            return info;
        }
        #endregion
    }
}
