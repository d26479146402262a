/*
 * Crawls rental and second-hand sale listings from a regional listing site whose pages are decoded
 * as GB2312. NextpageInit builds the city's rent or sale start URL from the city pinyin and can
 * narrow it to a named area, then to a community, by following matching anchors. GetNextPageUrl
 * hands paging to Listpagers.GetNextPageUrl2. The list parsers keep only entries whose update time
 * parses. GetInfo passes each entry's page to SinalejufreeSpiderForBrowser through a
 * CollectContext, then copies the resulting HouseData back into the RemindHouseInfo.
 */
using System;
using System.Collections.Generic;
using System.Text;

 

using Openlab.Utils.Html;

using HouseClient;
using HouseCommon;

namespace HouseClient.WebInfoExtracter.Website
{
    public class SinalejufreeSpider : Spider
    {

        public SinalejufreeSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // GetInfo's CollectContext reads detail pages with this encoding.
            _encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);

            var pinyin = string.Empty; 
            // The city name is turned into pinyin for the subdomain, so a pinyin of abc yields
            // start URLs under abc.zufang or abc.esf.
            CityManager.Instance.GetPinYin(base.Key.City, out pinyin);

            // Spider types other than Rent and Sell leave RootUrl and ListPageStartUrl as the base
            // call set them.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.RootUrl = "http://{0}.zufang.sina.com.cn/".FormatStr(pinyin);
                    listpager.ListPageStartUrl = "http://{0}.zufang.sina.com.cn/house/v0/".FormatStr(pinyin); 
                    break;
                case SpiderType.Sell:
                    listpager.RootUrl = "http://{0}.esf.sina.com.cn/".FormatStr(pinyin);
                    listpager.ListPageStartUrl = "http://{0}.esf.sina.com.cn/house/v0/".FormatStr(pinyin); 
                    break;
                }
            // With a Wymc, the start page is searched for an anchor matching it, and that anchor's
            // URL replaces the start URL. Comm is tried only after that lookup succeeds. Each
            // failed lookup is logged, and the previous URL stays in use.
            if (!string.IsNullOrEmpty(listpager.Key.Wymc))
            {
                string r1 = string.Empty;
                if (ToolSet.TryGetGoalAnchorUrl(listpager.ListPageStartUrl, Encode, listpager.Key.Wymc, out r1))
                {
                    listpager.ListPageStartUrl = r1;
                    if (!string.IsNullOrEmpty(listpager.Key.Comm))
                    {
                        string r2 = string.Empty;
                        if (ToolSet.TryGetGoalAnchorUrl(listpager.ListPageStartUrl, Encode, listpager.Key.Comm, out r2))
                        {
                            listpager.ListPageStartUrl = r2;
                        }
                        else
                        {
                            RemindLogManager.Error("NextpageInit-sinalejufree-{0}-{1} not find comm:{2} url:{3}".FormatStr(listpager.Key.SubType, listpager.Key.SpiderType, listpager.Key.Comm, listpager.ListPageStartUrl));
                        }
                    }
                }
                else
                {
                    RemindLogManager.Error("NextpageInit-sinalejufree-{0}-{1} not find wymc:{2} url:{3}".FormatStr(listpager.Key.SubType, listpager.Key.SpiderType, listpager.Key.Wymc, listpager.ListPageStartUrl));
                }
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            var r = Listpagers.GetNextPageUrl2(listpager.CurrPageHtmlDoc, listpager.CurrPageUrl);
            return r;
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
                    throw new Exception("Unsupport type {0}".FormatStr(listpager.Key.SpiderType));
            }

        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> list = new List<RemindHouseInfo>();
            HtmlElement he1 = null;

            // Entries are the search_item_font_list divs inside search_list_img; a page without
            // that container yields an empty list.
            if (listpager.CurrPageHtmlDoc.TryGetHtmlElement(TryGetHEByTagEnum.ByClassID, "div", "search_list_img", out he1))
            {
                foreach (HtmlElement her in he1.GetElementsByTagName("div"))
                {
                    if (!her.CssClass.EqualsString("search_item_font_list")) { continue; }

                    HtmlElement he0 = null;
                    if (her.TryGetTopHtmlElement("a", out he0))
                    {
                        var info = new RemindHouseInfo(listpager.Key);
                        // Relative hrefs are made absolute against RootUrl.
                        info.PageURL = he0.GetAttributeString("href", "").Trim().GetAbsoluteUrl(listpager.RootUrl);
                        info.Title = he0.Text;
                        var dateString = string.Empty;
                        // The bracketed text holds the update time, and the update label is
                        // removed before parsing. An entry with no brackets, or whose time can't
                        // be parsed, is dropped.
                        if (her.HTML.TrySubString3("[", "]", out dateString))
                        {
                            dateString = dateString.ClearStrings(new string[] { "更新" });
                            if (PerDataExtracter.TryParseTime(dateString, ref info))
                            { list.Add(info); }
                        }
                    }
                }
            }
            return list;
        }
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> list = new List<RemindHouseInfo>();
            HtmlElement he1 = null;

            if (listpager.CurrPageHtmlDoc.TryGetHtmlElement(TryGetHEByTagEnum.ByClassID, "div", "search_item_list", out he1))
            {
                foreach (HtmlElement her in he1.GetElementsByTagName("div"))
                {
                    if (!her.CssClass.EqualsString("inventory_list_r")) { continue; }

                    HtmlElement he0 = null;
                    if (her.TryGetTopHtmlElement("a", out he0))
                    {
                        var info = new RemindHouseInfo(listpager.Key);
                        info.PageURL = he0.GetAttributeString("href", "").Trim().GetAbsoluteUrl(listpager.RootUrl);
                        info.Title = he0.Text;

                        HtmlElement heTemp = null;
                        if (her.TryGetHtmlElement(TryGetHEByTagEnum.ByClassID, "div", "inventory_list_r_details_l", out heTemp))
                        {
                            // The details text is split on '|' with empty pieces removed, and the
                            // last piece is taken as the update time.
                            var arr = heTemp.Text.ClearHTML().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            if (arr.Length > 0)
                            {
                                var dateString = arr[arr.Length - 1].ClearStrings(new string[] { "更新" });
                                // Text containing 今日 is replaced by 今天 before parsing, so both
                                // ways of writing today reach TryParseTime in one form.
                                if (dateString.ContainsString("今日"))
                                {
                                    dateString = "今天";
                                }
                                if (PerDataExtracter.TryParseTime(dateString, ref info))
                                { list.Add(info); }
                            }
                        }
                    }
                }
            }
            return list;
        }


        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The detail page is parsed by SinalejufreeSpiderForBrowser into a fresh HouseData.
            // Adapter then copies those fields into info, which is returned.
            var context = new CollectContext(info, _encode);
            HouseData houseData = new HouseData();
            SinalejufreeSpiderForBrowser.GetData(context, houseData);

            RemindHouseInfo.Adapter(houseData, ref info);
            return info;
        }


    }
}
