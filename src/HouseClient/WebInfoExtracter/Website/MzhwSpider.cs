/*
 * Collects rent and sale listings from mzhw.com. NextpageInit picks the start list page by spider
 * type, and GetNextPageUrl finds the next page from the parsed current page. GetInfoList turns
 * each info cell of the FyList table into a RemindHouseInfo that has a parsed update time. GetInfo
 * then fills one listing's details through MzhwSpiderForBrowser. Sale pages reuse the rent parsing
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Spider for mzhw.com. This site has no RootUrl, so links are resolved against the current
    /// page URL.
    /// </summary>
    public class MzhwSpider : Spider
    {
        public MzhwSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // The page encoding is kept in the inherited field and passed into CollectContext when
            // a listing's details are fetched in GetInfo.
            _encode = Encoding.UTF8;
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // Spider types other than Rent and Sell keep whatever start URL the base set, and
            // GetInfoList throws for them.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://mzhw.com/rent/list-u1.html";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://mzhw.com/sale/list-u1.html";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager Listpager)
        {
            // The shared helper works from the parsed current page and its URL, so this site needs
            // no extra paging key.
            string nextPageUrl = Listpagers.GetNextPageUrl2(Listpager.CurrPageHtmlDoc, Listpager.CurrPageUrl);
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
                    // Reached for any spider type that has no list parser here.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> result = new List<RemindHouseInfo>();
            HtmlElement FyListElement = null;
            // Only the table the helper finds by the attribute or class "FyList" is read. If there
            // is none, the empty list is returned.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.HasAttributeOrClass, "table", "FyList", ref FyListElement))
            {
                foreach (HtmlElement item in FyListElement.GetElementsByTagName("td"))
                {
                    // Only cells whose class equals "info" hold a listing. Every other td in the
                    // table is skipped.
                    if (!FFHelper.EqualsString(item.CssClass, "info"))
                    {
                        continue;
                    }
                    HtmlElement a = null;
                    // A cell with no top-level link yields no listing.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(item, "a", ref a))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        // Relative links are resolved against the list page being read.
                        info.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", "").Trim(), listpager.CurrPageUrl);
                        info.Title = a.Text;
                        string update = string.Empty;
                        // The update time is located by its year prefix. Rows where no dated
                        // "更新" entry is found leave update empty and are skipped.
                        if (FFHelper.TrySubString1(item.Text, @"2014-", @"更新", out update))
                        {
                            // The year is the search marker and so is cut away. Adding it back
                            // gives e.g. "2015-03-02".
                            update = "2014-" + update;
                        }
                        else if (FFHelper.TrySubString1(item.Text, @"2015-",@"更新", out update))
                        {
                            update = "2015-" + update;
                        }
                        else if (FFHelper.TrySubString1(item.Text, @"2016-", @"更新", out update))
                        {
                            update = "2016-" + update;
                        }
                        else
                        {
                            // This is the fallback for other years. It matches lazily from the
                            // first "dddd-" up to the first "更新", and Singleline lets the span
                            // cross line breaks. For example, "2017-05-01 更新" gives "2017-05-01 ".
                            Match m = Regex.Match(item.Text, @"(\d{4}-.*?)更新", RegexOptions.Singleline);
                            if (m.Success)
                            {
                                update = m.Groups[1].Value;
                            }
                        }
                        if (!string.IsNullOrEmpty(update))
                        {
                            // A row is added only when its time parses into info, so every
                            // returned listing carries an update time.
                            if (PerDataExtracter.TryParseTime(update, ref info))
                            {
                                result.Add(info);
                            }
                        }
                        
                    }
                }
                
            }
            return result;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale pages share the rent page layout.
            List<RemindHouseInfo> result = GetRentResults(listpager);
            return result;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The listing and the UTF-8 encoding are handed to the browser-based extractor as one
            // context.
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            MzhwSpiderForBrowser.GetData(context, data);
            // Adapter copies the collected HouseData into info through the ref parameter, and the
            // same instance is returned.
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }
}
