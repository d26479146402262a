/*
 * Crawls Zp365 rent and sale list pages for the city in the spider key through the Spider base
 * class. NextpageInit takes the site root and the first list page from Zp365ListPageTaskPrototype.
 * GetNextPageUrl follows the 下一页 link. GetInfoList turns each list page into RemindHouseInfo
 * entries with a URL, a title and a publish time, and sale pages go through the rent parser.
 * GetInfo fills each entry from its detail page with Zp365SpiderForBrowser.GetData and
 * RemindHouseInfo.Adapter.
 */
using System;
using System.Collections.Generic;
using Openlab.Utils;
using Openlab.Utils.Html;
using Partner.Perhouse.Task.Common;

namespace HouseClient.WebInfoExtracter.Website
{
    //http://www.len365.com/
    public class Zp365Spider : Spider
    {
        public Zp365Spider(SpiderKey spiderKey)
            : base(spiderKey)
        {
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);

            // The root URL depends on the city, and the relative links below are resolved against
            // it.
            listpager.RootUrl = Zp365ListPageTaskPrototype.GetDomain(this.Key.City);
            string startPageUrl = string.Empty;
            // The start URL is set only when a first-page URL exists for this city, sub type and
            // spider type. Otherwise the value from the base setup stays.
            if (Zp365ListPageTaskPrototype.TryGetPageNOOneUrl(this.Key.City, listpager.Key.SubType, listpager.Key.SpiderType, ref startPageUrl))
            {
                listpager.ListPageStartUrl = startPageUrl;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            #region 1
            //<div class="pgBar">
            //<ul class="clearfix">
            //<li class="pgBt"><span class=""><font></font></span></li>
            //<div class="pgCubar"><ul>
            //<li class="pgOn" page="2-1" p="2-1"><a href="#">1</a></li>
            //<li class="pgNo" page="2-2" p="2-2"><a href="#">2</a></li>
            //<li class="pgNo" page="2-3" p="2-3"><a href="#">3</a></li>
            //<li class="pgNo" page="2-4" p="2-4"><a href="#">4</a></li>
            //<li class="pgNo" page="2-5" p="2-5"><a href="#">5</a></li>
            //<li class="pgNo" page="2-6" p="2-6"><a href="#">6</a></li>
            //<li class="pgNo" page="2-7" p="2-7"><a href="#">7</a></li>
            //<li class="pgNo" page="2-8" p="2-8"><a href="#">8</a></li>
            //<li class="pgNo" page="2-9" p="2-9"><a href="#">9</a></li>
            //<li class="pgNo" page="2-10" p="2-10"><a href="#">10</a></li>
            //<li class="page_num">...</li>
            //<li class="pgNo" page="2-201" p="2-201">
            //<a href="/home/soufang/solist-z-0--460-0-0-0---0---0---1">201</a></li>
            //<li class="pgBt" page="2-2" p="2-2">
            //<a href="/home/soufang/solist-z-0--460-0-0-0---0---0---1">下一页</a></li>
            //<li class="pgSkip">
            //<input type="text" value="1" class="skipPNo" maxlength="5" p="2">
            //<font>跳<span>GO</span></font></li></ul></div></div>
            #endregion

            string nextUrl = string.Empty;
            // The first anchor whose text contains 下一页 is used. In the sample, the numbered page
            // links point to # and only the last-page and next-page links carry real paths.
            foreach (HtmlElement item in listpager.CurrPageHtmlDoc.GetElementsByTagName("a"))
            {
                if (FFHelper.ContainsString(item.Text, "下一页"))
                {
                    nextUrl = FFHelper.GetAbsoluteUrl(item.GetAttributeString("href", ""), listpager.RootUrl);
                    break;
                }
            }

            // If no such link exists, the result is an empty string.
            return nextUrl;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    return this.GetRentResults(listpager);
                case SpiderType.Sell:
                    return this.GetSellResults(listpager);
            }
            // Any SpiderType other than Rent or Sell is rejected with an ArgumentException.
            throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> ret = new List<RemindHouseInfo>(175);

            HtmlElement div = null;
            // A page without the zpb_sslist_dul ul gives an empty list.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.IndexOf, "ul", "zpb_sslist_dul", ref div))
            {
                List<Openlab.Utils.Html.HtmlElement> divs = div.GetElementsByTagName("div");
                foreach (HtmlElement item in divs)
                {
                    // Only divs whose class is exactly "zpb_sslist_dul_r fl" are entries, and the
                    // first a inside each one is the title link.
                    if (FFHelper.EqualsString(item.CssClass, "zpb_sslist_dul_r fl"))
                    {
                        HtmlElement titleHtmlElement = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(item, "a", ref titleHtmlElement))
                        {
                            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                            // Links are resolved against the site root, not against the current
                            // page URL.
                            info.PageURL = FFHelper.GetAbsoluteUrl(titleHtmlElement.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
                            info.Title = titleHtmlElement.Text.Trim();

                            string t = string.Empty;
                            // The publish time is the first argument of the gettimejg(' call in
                            // the entry's HTML, read up to the next quote. Entries without this
                            // call, or with a time that does not parse, are left out.
                            if (FFHelper.TrySubString1(((HtmlNode)item).HTML, "gettimejg('", "'", out t))
                            {
                                if (PerDataExtracter.TryParseTime(t, ref info))
                                {
                                    ret.Add(info);
                                }
                            }
                        }
                    }
                }
            }

            return ret;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale list pages share the rent markup, so they go through the same parser.
            List<RemindHouseInfo> ret = this.GetRentResults(listpager);
            return ret;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // A fresh HouseData takes the detail-page fields, then it is passed with info, by ref,
            // to RemindHouseInfo.Adapter before info is returned.
            CollectContext context = new CollectContext(info, this._encode);
            HouseData data = new HouseData();

            Zp365SpiderForBrowser.GetData(context, data);

            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }
}
