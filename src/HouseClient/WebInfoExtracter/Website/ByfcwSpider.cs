/*
 * Crawls one listing site's rent and sale search results. NextpageInit points the list pager at
 * the site root and at a search URL chosen by spider type. GetInfoList sends each result page to a
 * per-type parser that turns qualifying ul rows inside the "mainn" element into RemindHouseInfo
 * records with a title, an absolute page URL and a parsed time. GetInfo later fills in one listing
 * by running its page, decoded with the gb2312 encoding set in the constructor, through
 * ByfcwSpiderForBrowser.GetData and copying the result back into the same record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;
using HouseClient;

namespace HouseClient.WebInfoExtracter.Website
{
    public class ByfcwSpider : Spider
    {
        public ByfcwSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // GetInfo passes _encode to CollectContext, so detail pages are read as gb2312; a
            // different encoding here would garble the Chinese labels that the detail parser
            // searches for.
            _encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            // Base setup runs first, so the root and start URLs assigned below replace whatever it
            // set.
            base.NextpageInit(listpager);

            listpager.RootUrl = "http://www.byfcw.cn/";
            // Only rent and sale get a start URL here; any other type keeps the base value, and
            // GetInfoList would then throw for it.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.RentData:
                    listpager.ListPageStartUrl = "http://www.byfcw.cn/rentsearch.php?ly=%B8%F6%C8%CB&fw=&dd=&fx=&hx=&zx=&lc1=-1&lc2=99&mj1=-1&mj2=65535&jg1=-1&jg2=99999999&&fs=&fk=&rq=9999";
                    break;
                case SpiderType.SellData:
                    listpager.ListPageStartUrl = "http://www.byfcw.cn/salesearch.php?ly=%B8%F6%C8%CB&fw=&dd=&fx=&hx=&zx=&lc1=-1&lc2=99&mj1=-1&mj2=65535&jg1=-1&jg2=65535&wn=&xx=&xz=";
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
                    // An unsupported type stops the page with an exception instead of returning an
                    // empty list.
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
            
           
        }
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> list = new List<RemindHouseInfo>();
            HtmlElement mainHe = listpager.CurrPageHtmlDoc.GetElementById("mainn");
            foreach (HtmlElement ulHe in mainHe.GetElementsByTagName("ul"))
            {
                // Only rows styled ul0 or ul1 count as listings; every other ul inside mainn is
                // passed over.
                if (!(FFHelper.EqualsString(ulHe.CssClass, "ul0") || FFHelper.EqualsString(ulHe.CssClass, "ul1")))
                {
                    continue;
                }

                // The title is the first link text in the lidd0 cell, then a space and the first
                // link text in the lizx0 cell. For example, "A" and "B" give "A B", and with only
                // the second cell present the title is " B".
                string title = string.Empty;
                HtmlElement HE区域 = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(ulHe, TryGetHEByTagEnum.CssClass, "li", "lidd0", ref HE区域))
                {
                    HtmlElement aHe = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(HE区域, "a", ref aHe))
                    {
                        title += aHe.Text;
                    }
                }

                HtmlElement HE小区 = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(ulHe, TryGetHEByTagEnum.CssClass, "li", "lizx0", ref HE小区))
                {
                    HtmlElement aHe = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(HE小区, "a", ref aHe))
                    {
                        title += " " + aHe.Text;
                    }   
                }
                // A row with neither link has no title and is dropped before any URL or date work.
                if (string.IsNullOrEmpty(title))
                {
                    continue;
                }


                HtmlElement HE日期 = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(ulHe, TryGetHEByTagEnum.CssClass, "li", "lirq0", ref HE日期))
                {
                    HtmlElement aHE = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(HE日期, "a", ref aHE))
                    {
                        // A record is made only when the lirq0 cell holds a link: its href, made
                        // absolute against RootUrl, is the page URL, and its text is the time.
                        RemindHouseInfo rhl = new RemindHouseInfo(
                            listpager.Key);

                        rhl.PageURL = FFHelper.GetAbsoluteUrl(
                            aHE.GetAttributeString("href", "").Trim(),
                            listpager.RootUrl);

                        rhl.Title = title;

                        // Rows whose date text TryParseTime rejects are discarded, so every
                        // returned record carries a parsed time.
                        if (PerDataExtracter.TryParseTime(aHE.Text, ref rhl))
                        {
                            list.Add(rhl);
                        }
                    }
                }
            }
            return list;
        }
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> list = new List<RemindHouseInfo>();
            HtmlElement mainHe = listpager.CurrPageHtmlDoc.GetElementById("mainn");
            foreach (HtmlElement ulHe in mainHe.GetElementsByTagName("ul"))
            {
                if (!(FFHelper.EqualsString(ulHe.CssClass, "ul0") || FFHelper.EqualsString(ulHe.CssClass, "ul1")))
                {
                    continue;
                }

                // Sale rows are read by anchor position: anchors 1 to 4 (anchor 0 skipped) form
                // the comma-joined title, the first anchor gives the detail URL and the last
                // anchor's text is the date, so a row needs at least five links.
                List<HtmlElement> heAList = ulHe.GetElementsByTagName("a");

                string title =heAList[1].Text + ","
                    + heAList[2].Text + "," + heAList[3].Text+",".Trim()
                    +heAList[4].Text;

                HtmlElement aHE =null;

                if (OpenlabHtmlHelper.TryGetTopHtmlElement(ulHe, "a", ref aHE))
                {
                    RemindHouseInfo rhl = new RemindHouseInfo(
                        listpager.Key);

                    rhl.PageURL = FFHelper.GetAbsoluteUrl(
                        aHE.GetAttributeString("href", "").Trim(),
                        listpager.RootUrl);

                    rhl.Title = title;

                    if (PerDataExtracter.TryParseTime(heAList[heAList.Count-1].Text, ref rhl))
                    {
                        list.Add(rhl);
                    }
                }
                                
            }
            return list;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // Detail extraction reuses the browser parser's static GetData on a context built from
            // the listing and _encode; Adapter then writes the collected HouseData into the same
            // info object, which is returned.
            CollectContext context = new CollectContext(info, _encode);
            HouseData house = new HouseData();
            ByfcwSpiderForBrowser.GetData(context, house);
            RemindHouseInfo.Adapter(house, ref info);
            return info;
        }
    }
}
