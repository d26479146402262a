/*
 * Crawls GB2312 list pages of one site for rental and sale listings and fills each listing from
 * its detail page. NextpageInit sets the root and a start URL carrying fixed search parameters
 * ending in page=1. GetNextPageUrl advances by rewriting the page parameter in the current URL.
 * GetInfoList dispatches by SpiderType, and both types go through GetRentResults, which tells the
 * two table layouts apart by row attributes and date column. GetInfo parses each detail page with
 * QingdaonewsSpiderForBrowser.GetData and passes the result to RemindHouseInfo.Adapter.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Openlab.Utils.Html;
using HouseClient;

namespace HouseClient.WebInfoExtracter.Website
{
    public class QingdaonewsSpider : Spider
    {
        public QingdaonewsSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            _encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);

            listpager.RootUrl = "http://house.qingdaonews.com/ershou/";

            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent: // 出租
                    // The query values are already percent-encoded and are used as they stand.
                    // Both start URLs end in page=1 so GetNextPageUrl can step from there.
                    listpager.ListPageStartUrl = "http://house.qingdaonews.com/ershou/chuzulist.html?qy=%B2%BB%CF%DE&cx=%B2%BB%CF%DE&wylx=%B2%BB%CF%DE&jg1=0&jg2=10000000&limitdate=-30&flag=0&submit_login=%B2%E9%D1%AF&page=1";
                    break;
                case SpiderType.Sell: // 出售
                    listpager.ListPageStartUrl = "http://house.qingdaonews.com/ershou/chushoulist.html?qy=%B2%BB%CF%DE&cx=%B2%BB%CF%DE&cb=%B2%BB%CF%DE&djrq=-60&flag=0&dz=&submit_login=%B2%E9%D1%AF&page=1";
                    break;
            }
        }

        /// <summary>
        /// A URL without 'page' gets '&amp;page=2' appended. page=1 becomes page=2, page=2 becomes
        /// page=3 and page=3 becomes page=4. A URL matching none of these, such as one on page=4,
        /// yields an empty string.
        /// </summary>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            string url = string.Empty;
            if (!FFHelper.ContainsString(listpager.CurrPageUrl, "page"))
            {
                url = string.Format("{0}&page=2", listpager.CurrPageUrl);
            }
            else if (FFHelper.ContainsString(listpager.CurrPageUrl, "page=1")) // 如果当前网页是第一页
            {
                url = listpager.CurrPageUrl.Replace("page=1", "page=2");
            }
            else if (FFHelper.ContainsString(listpager.CurrPageUrl, "page=2")) // 如果当前网页是第二页
            {
                url = listpager.CurrPageUrl.Replace("page=2", "page=3");
            }
            else if (FFHelper.ContainsString(listpager.CurrPageUrl, "page=3")) // 如果当前网页是第三页
            {
                url = listpager.CurrPageUrl.Replace("page=3", "page=4");
            }

            return url;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent: // 出租
                    return GetRentResults(listpager);
                case SpiderType.Sell: // 出售
                    return GetSellResults(listpager);
                default:
                    throw new ArgumentException(String.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            #region 检查有效性

            EnumAssert.IsErrorEnum("type", listpager.Key.SpiderType);

            #endregion // 检查有效性

            // 175 is only an initial capacity; the list grows past it.
            List<RemindHouseInfo> infoList = new List<RemindHouseInfo>(175);

            List<HtmlElement> trs = listpager.CurrPageHtmlDoc.GetElementsByTagName("tr");
            foreach (HtmlElement tr in trs)
            {
                bool flag = false;
                int index = 0;
                // Listing rows are picked by attributes: rental rows have height 30 and sale rows
                // height 25, both with the same bgcolor. The date sits in td index 5 for rentals
                // and 6 for sales, both zero-based.
                if (listpager.Key.SpiderType == SpiderType.Rent)
                {
                    flag = FFHelper.EqualsString(tr.GetAttributeString("height", string.Empty), "30") && FFHelper.EqualsString(tr.GetAttributeString("bgcolor", string.Empty), "#f7f7f3");
                    index = 5;
                }
                else
                {
                    flag = FFHelper.EqualsString(tr.GetAttributeString("height", string.Empty), "25") && FFHelper.EqualsString(tr.GetAttributeString("bgcolor", string.Empty), "#f7f7f3");
                    index = 6;
                }

                if (flag)
                {
                    HtmlElement a = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(tr, "a", ref a))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);

                        info.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
                        // The title comes from the anchor's trimmed text. The href is trimmed and
                        // resolved against RootUrl.
                        info.Title = a.Text.Trim();

                        List<HtmlElement> tds = tr.GetElementsByTagName("td");

                        // Index 5 means the sixth td returned for the row. A row is kept only when
                        // that cell's text parses as a time.
                        if (PerDataExtracter.TryParseTime(tds[index].Text, ref info))
                        {
                            infoList.Add(info);
                        }
                    }
                }
            }

            return infoList;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale pages use the same reader; the SpiderType check inside it selects the sale row
            // height and date column.
            List<RemindHouseInfo> infoList = GetRentResults(listpager);

            return infoList;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // Each listing gets a context built from the stored info and a new HouseData, so
            // fields from one listing are not carried into the next.
            CollectContext context = new CollectContext(info, _encode);

            HouseData data = new HouseData();
            QingdaonewsSpiderForBrowser.GetData(context, data);

            RemindHouseInfo.Adapter(data, ref info);

            return info;
        }
    }
}
