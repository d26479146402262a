/*
 * Crawls one property site's rent and sale list pages, which are decoded as GB2312. NextpageInit
 * sets the root and start URLs by spider type, and GetNextPageUrl builds each following page URL
 * from a page key read out of the current page. GetInfoList sends both types to GetRentResults.
 * GetRentResults turns rows of the listing table into RemindHouseInfo entries holding a URL, a
 * title and an update time. GetInfo later fills each entry from its detail page through
 * F9ihomeSpiderForBrowser.GetData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 九易房产
    /// http://www.9ihome.com/
    /// </summary>
    public class F9ihomeHouseSpider : Spider
    {
        public F9ihomeHouseSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // The same _encode is used again to URL-encode the page key and to decode detail pages
            // in GetInfo.
            _encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.9ihome.com/";
            // Only Rent and Sell get a start URL here; any other type makes GetInfoList throw.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://www.9ihome.com/INDEX_FANGYUAN_LIST.asp?S_mytype=4";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.9ihome.com/INDEX_FANGYUAN_LIST.asp?S_mytype=2";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            string currPageKey = string.Empty;
            // The page key is cut from the current list page in two steps: first the markup after
            // the 'pagecode' name up to the next input tag, then the value between the first pair
            // of single quotes.
            FFHelper.TrySubString1(listpager.CurrPageHtml, "'pagecode'", "<input", out currPageKey);
            FFHelper.TrySubString1(currPageKey, "'", "'", out currPageKey);
            // The result is the start URL plus the URL-encoded key and the page number, so a
            // CurrPageNO of 3 gives a URL ending in '&pagecode=<key>&page=3'.
            string nextPageUrl = string.Format("{0}&pagecode={1}&page={2}", listpager.ListPageStartUrl, System.Web.HttpUtility.UrlEncode(currPageKey, _encode), listpager.CurrPageNO);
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
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public bool IsAd(string html)
        {
            bool isAd = false;
            // Rows that carry the recommendation icon are treated as adverts, and GetRentResults
            // skips them.
            if (FFHelper.ContainsString(html,"tuijian.gif"))
            {
                isAd = true;
            }
            //<img src="/images/tuijian.gif" />
            return isAd;
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> result = new List<RemindHouseInfo>();
            foreach (HtmlElement table in listpager.CurrPageHtmlDoc.GetElementsByTagName("table"))
            {
                // The listing table is recognised only by its bgcolor value '#ababad'.
                if (!FFHelper.EqualsString(table.GetAttributeString("bgcolor", ""), "#ababad"))
                {
                    continue;
                }
                foreach (HtmlElement item in table.GetElementsByTagName("tr"))
                {
                    if (IsAd(item.HTML))
                    {
                        continue;
                    }
                    HtmlElement a = null;
                    // A row with no anchor adds no entry. The row's first anchor gives both the
                    // detail URL, made absolute against RootUrl, and the title.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(item, "a", ref a))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        info.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                        info.Title = a.Text;
                        string update = string.Empty;
                        // The update time is taken from the first font tag. A row is added only if
                        // this text is found and TryParseTime accepts it.
                        if (FFHelper.TrySubString3(item.HTML, "<font", "<", out update))
                        {
                            if (FFHelper.TrySubString3(update, ">", "", out update))//"时间"
                            {
                                if (update.Contains("月"))
                                {
                                    // Times without a year get the current year put in front, so
                                    // '3月5日' becomes the current year followed by '年3月5日'.
                                    update = DateTime.Now.Year + "年" + update;//"九易m月d日"
                                }
                                if (PerDataExtracter.TryParseTime(update, ref info))
                                {
                                    result.Add(info);
                                }
                            }
                            
                        }                       
                    }
                }
                // Only the first table that matches is processed.
                break;
            }
            return result;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sell pages go through exactly the same row parsing as rent pages.
            return GetRentResults(listpager);
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // A context is built from the entry and the page encoding. It fills a fresh HouseData,
            // whose values are then copied back into the same info object.
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            F9ihomeSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }
}
