/*
 * Crawls the csgfw.cn rent and sale lists and fills a RemindHouseInfo for each listing.
 * NextpageInit picks the start URL by spider type, and GetNextPageUrl moves through the pages.
 * GetInfoList sends each list page to the parser for its type, which keeps only entries with a
 * parsable posting time. GetInfo then fills an entry from its detail page, using the encoding set
 * in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// http://www.csgfw.cn/
    /// </summary>
    public class CsgfwSpider : Spider
    {
        #region 构造

        public CsgfwSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // This site is decoded as gb2312.
            _encode = Encoding.GetEncoding("gb2312");
        }

        #endregion

        #region 重载函数
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager); 
            // Rent and sale lists share one root, used to resolve relative detail links.
            listpager.RootUrl = @"http://www.csgfw.cn/";
            // Spider types other than Rent and Sell keep the start URL that the base set.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = @"http://www.csgfw.cn/search.php?chid=2&caid=4&mchid=1";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = @"http://www.csgfw.cn/search.php?chid=3&caid=3&mchid=1";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            // The next page is the current URL with the "page" parameter moved forward by 1.
            string nextPageUrl = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "page", 1);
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
                    // Any spider type other than Rent or Sell throws, so no list is returned for
                    // it.
                    throw new Exception(String.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> result = new List<RemindHouseInfo>();
            HtmlElement listDiv = null;
            // If the page has no div with id "house-list-body", the result stays empty.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ById, "div", "house-list-body", ref listDiv))
            {
                List<HtmlElement> divs = listDiv.GetElementsByTagName("div");
                foreach (HtmlElement div in divs)
                {
                    //只取 appraise
                    if (!FFHelper.EqualsString(div.CssClass, "appraise"))
                    {
                        // Only divs whose class is "appraise" count as entries, and all other divs
                        // in the list are skipped.
                        continue;
                    }
                    HtmlElement href = null;
                    // Entries where TryGetTopHtmlElement finds no anchor are skipped. The anchor
                    // found gives both the detail link and the title.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(div, "a", ref href))
                    {
                        RemindHouseInfo rhi = new RemindHouseInfo(listpager.Key);

                        // The href is trimmed before it is resolved against RootUrl, so spaces
                        // around the link do not end up in PageURL.
                        rhi.PageURL = FFHelper.GetAbsoluteUrl(href.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                        rhi.Title = href.Text;
                        string str = string.Empty;
                        // The first span inside the entry holds the posting time; entries without
                        // a parsable time are not added.
                        if (FFHelper.TrySubString3(div.HTML, "<span>", "</span>", out str))
                        {
                            // TryParseTime writes the time into rhi. If it fails, the entry is
                            // dropped even though its URL and title are already set.
                            if (PerDataExtracter.TryParseTime(str, ref rhi))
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
            // Sale lists share the rent list markup.
            return GetRentResults(listpager);
        }
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The detail page is fetched with gb2312 and parsed by the browser-side extractor.
            CollectContext context = new CollectContext(info, _encode);
            // A new HouseData is used for each call, so fields the extractor does not find keep
            // their default values.
            HouseData data = new HouseData();
            CsgfwSpiderForBrowser.GetData(context, data);
            // Adapter gets info by ref, so this method returns whatever Adapter leaves in info.
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
        #endregion
    }
}
