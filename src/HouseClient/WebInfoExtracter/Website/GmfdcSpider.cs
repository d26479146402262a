/*
 * Crawls GB2312 list pages of one site for rental and sale listings, then fills each listing from
 * its detail page. NextpageInit sets the root and the starting list URL by SpiderType, and
 * GetInfoList sends each page to the rent or sell reader. The sell reader reuses the rent reader
 * unchanged. Each kept list entry becomes a RemindHouseInfo holding a link, a title and a posting
 * time. GetInfo later loads that link, parses it with GmfdcSpiderForBrowser.GetData and passes the
 * result to RemindHouseInfo.Adapter.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Openlab.Utils;
using Openlab.Utils.Html;

using HouseClient;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// http://www.gmfdc.cn/search.php?chid=3&caid=3&mchid=1
    /// http://www.gmfdc.cn/search.php?chid=2&caid=4&mchid=1
    /// </summary>
    public class GmfdcSpider : Spider
    {
        public GmfdcSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // GetInfo reads _encode when it builds the context for each detail page.
            _encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);

            // Relative links found on the list pages are resolved against this root.
            listpager.RootUrl = @"http://www.gmfdc.cn/";
            // A SpiderType other than Rent or Sell leaves the start URL as the base set it, and
            // GetInfoList throws ArgumentException for such a type.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent: // 出租
                    listpager.ListPageStartUrl = "http://www.gmfdc.cn/search.php?chid=2&caid=4&mchid=1";
                    break;
                case SpiderType.Sell: // 出售
                    listpager.ListPageStartUrl = "http://www.gmfdc.cn/search.php?chid=3&caid=3&mchid=1";
                    break;
            }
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
            // 175 is only an initial capacity; the list grows past it if needed.
            List<RemindHouseInfo> infoList = new List<RemindHouseInfo>(175);

            HtmlElement esfyHE = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc,
                TryGetHEByTagEnum.TagNameWithCssClass,
                "div",
                "esfy",
                ref esfyHE))
            {
                List<HtmlElement> divs = esfyHE.GetElementsByTagName("div");
                foreach (HtmlElement div in divs)
                {
                    // Other divs inside the 'esfy' container are skipped; only exact 'esfylist'
                    // rows are parsed.
                    if (!FFHelper.EqualsString(div.CssClass, "esfylist"))
                    {
                        continue;
                    }

                    HtmlElement titleHE = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(div, "a", ref titleHE))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);

                        // The href is trimmed, then resolved against RootUrl. The title comes from
                        // the anchor's title attribute, not its text.
                        info.PageURL = FFHelper.GetAbsoluteUrl(titleHE.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
                        info.Title = titleHE.GetAttributeString("title", string.Empty);

                        HtmlElement dateHE = null; 
                        if (OpenlabHtmlHelper.TryGetHtmlElement(div, 
                            TryGetHEByTagEnum.TagNameWithCssClass,
                            "div",
                            "info",
                            ref dateHE))
                        {
                            string dateTimeString = string.Empty;
                            //<span>09-01</span>
                            if(FFHelper.TrySubString3(dateHE.HTML,
                                "<span>", "",
                                out dateTimeString))
                            {
                                // An entry is added only when its 'info' div has a span whose text
                                // TryParseTime accepts. Rows without that div, without a span, or
                                // with an unparseable date are dropped.
                                if (PerDataExtracter.TryParseTime(dateTimeString, ref info))
                                {
                                    infoList.Add(info);
                                }
                            }
                        }
                    }
                }
            }

            return infoList;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale list pages are read with the rental reader, so any change to GetRentResults
            // affects both types.
            List<RemindHouseInfo> infoList = GetRentResults(listpager);

            return infoList;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // Each listing gets a context built from the stored info rather than a browser, and a
            // new HouseData, so values from one listing are not carried into the next.
            CollectContext context = new CollectContext(info, _encode);

            HouseData data = new HouseData();
            GmfdcSpiderForBrowser.GetData(context, data);

            // Adapter receives info by ref, and whatever it leaves in info is returned.
            RemindHouseInfo.Adapter(data, ref info);

            return info;
        }
    }
}
