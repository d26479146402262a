/*
 * Crawls the site's rental and sale search results and sends each listed detail page through the
 * shared detail extractor. NextpageInit sets the root URL and a fixed search query for each spider
 * type. GetInfoList reads the current list page into RemindHouseInfo entries whose title is built
 * from two table cells. GetInfo fills a HouseData through QzfceSpiderForBrowser.GetData and copies
 * it back into the entry. GetNextPageUrl is not overridden, so moving between pages is left to the
 * base Spider.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class QzfceSpider : Spider 
    {
        public QzfceSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // The gb2312 encoding stored in _encode is reused when GetInfo fetches detail pages.
            _encode = Encoding.GetEncoding("gb2312");
        }

        #region ISpider 成员

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.qzfce.cn/";

            switch (listpager.Key.SpiderType)
            {
                case SpiderType.RentData:
                    // The search queries carry percent-encoded values and wide-open range bounds;
                    // they must stay exactly as written to reproduce the same result set.
                    listpager.ListPageStartUrl = ("http://www.qzfce.cn/rentsearch.php?ly=%B8%F6%C8%CB&fw=&dd=&fx=&hx=&zx=&lc1=-1&lc2=99&mj1=-1&mj2=65535&jg1=-1&jg2=99999999&&fs=&fk=&rq=9999");
                    break;
                case SpiderType.SellData:
                    listpager.ListPageStartUrl =  "http://www.qzfce.cn/salesearch.php?ly=%B8%F6%C8%CB&fw=&dd=&fx=&hx=&zx=&lc1=-1&lc2=99&mj1=-1&mj2=65535&jg1=-1&jg2=65535&wn=&xx=&xz=";
                    break;
            }
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.RentData:
                    return GetRentResults(listpager);
                case SpiderType.SellData:
                    return GetSellResults(listpager);
                default:
                    throw new Exception(string.Format("Unsupport type {0}"
                        , listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> list = new List<RemindHouseInfo>();

            // Listings are the ul elements with class ul0 or ul1 under the element with id mainn;
            // every other ul is skipped.
            HtmlElement divMainN = listpager.CurrPageHtmlDoc.GetElementById("mainn");
            foreach (HtmlElement he in divMainN.GetElementsByTagName("ul"))
            {
                if (!FFHelper.EqualsString(he.CssClass, "ul0")
                    && !FFHelper.EqualsString(he.CssClass, "ul1")
                    )
                {
                    continue;
                }
                // The title is the link text from the lidd1 or lidd0 cell, then a space and the
                // link text from the lizx1 or lizx0 cell. For example, "North" and "Fine" give
                // "North Fine". If only the second cell is found, the title is " Fine", which is
                // not empty, so the row is still kept.
                String title = string.Empty;

                HtmlElement liTemp = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(he
                    , TryGetHEByTagEnum.TagName, "li", "lidd1", ref liTemp)
                    || OpenlabHtmlHelper.TryGetHtmlElement(he
                    , TryGetHEByTagEnum.TagName, "li", "lidd0", ref liTemp))
                {
                    HtmlElement aTemp = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(liTemp, "a", ref aTemp))
                    {
                        title += aTemp.Text;
                    }
                }
                if (OpenlabHtmlHelper.TryGetHtmlElement(he
                    , TryGetHEByTagEnum.TagName, "li", "lizx1", ref liTemp)
                  || OpenlabHtmlHelper.TryGetHtmlElement(he
                  , TryGetHEByTagEnum.TagName, "li", "lizx0", ref liTemp))
                {
                    HtmlElement aTemp = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(liTemp, "a", ref aTemp))
                    {
                        title += " " + aTemp.Text;
                    }
                }
                // A row where neither cell yields text has an empty title and is skipped before
                // the date cell is read.
                if (!string.IsNullOrEmpty(title))
                {
                    // The date cell, lirq1 or lirq0, supplies both the detail link and the time
                    // text. The entry is added only when TryParseTime parses that link text.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(he
                        , TryGetHEByTagEnum.TagName, "li", "lirq1", ref liTemp)
                        || OpenlabHtmlHelper.TryGetHtmlElement(he
                        , TryGetHEByTagEnum.TagName, "li", "lirq0", ref liTemp))
                    {
                        HtmlElement aTemp = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(liTemp, "a", ref aTemp))
                        {
                            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                            info.PageURL = FFHelper.GetAbsoluteUrl(aTemp.GetAttributeString("href", "").Trim()
                                , listpager.RootUrl);
                            info.Title = title;
                            if (PerDataExtracter.TryParseTime(aTemp.Text, ref info))
                            {
                                list.Add(info);
                            }
                        }
                    }
                }
            }
            return list;
        }


        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale list pages share the rental markup, so the same parser produces their entries.
            List<RemindHouseInfo> list = GetRentResults(listpager);
            return list;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The detail context is built from the entry with _encode, filled through the site's
            // static extractor, and copied back into the same info object by Adapter.
            CollectContext context = new CollectContext(info, this._encode);

            HouseData data = new HouseData();
            QzfceSpiderForBrowser.GetData(context, data);

            RemindHouseInfo.Adapter(data, ref info);

            return info;
        }
        #endregion


    }
}
