/*
 * Crawls a property listing site city by city and turns its list and detail pages into
 * RemindHouseInfo and HouseData records. For the supported cities, NextpageInit sets a root URL
 * and a first list page for rent or sell, and can narrow that page to the district anchor named by
 * Wymc. GetNextPageUrl then steps through list pages by rewriting a page token, and stops after
 * page 4. GetInfoList picks one of two list-page layouts and keeps only entries whose update time
 * parses. GetInfo hands each entry's detail page to House365SpiderForBrowser.GetData, while
 * AnjufwSpiderForBrowser fills HouseData by cutting field values out of raw detail-page HTML
 * between text labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 365房产网
    /// </summary>
    public class House365HouseSpider : Spider
    {
        /// <summary>
        /// Stores gb2312 in _encode, which GetInfo passes to CollectContext when it reads detail
        /// pages.
        /// </summary>
        public House365HouseSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            _encode = Encoding.GetEncoding("gb2312");
        }

        /// <summary>
        /// The base initialisation runs first, and the city branches then overwrite RootUrl and
        /// ListPageStartUrl. A city not matched here, or a SpiderType other than Rent or Sell,
        /// keeps whatever the base set. The 南京 URLs use the page_N scheme and every other city uses
        /// dl_pN.html, which are the two schemes GetNextPageUrl recognises.
        /// </summary>
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);

            // City names are compared by exact string equality, so a variant spelling falls
            // through every branch.
            if (base.Key.City=="南京")
            {
                switch (listpager.Key.SpiderType)
                {
                    case SpiderType.Rent:
                        listpager.RootUrl = @"http://rent.house365.com/";
                        listpager.ListPageStartUrl = @"http://rent.house365.com/house/infofrom_1/page_1";
                        break;
                    case SpiderType.Sell:
                        listpager.RootUrl = @"http://sell.house365.com/";
                        listpager.ListPageStartUrl = @"http://sell.house365.com/house/infofrom_1/page_1";
                        break;
                }                
            }
            else if (base.Key.City == "常州")
            {
                switch (listpager.Key.SpiderType)
                {
                    case SpiderType.Rent:
                        listpager.RootUrl = @"http://cz.rent.house365.com/";
                        listpager.ListPageStartUrl=@"http://cz.rent.house365.com/district_i1/dl_p1.html";
                        break;
                    case SpiderType.Sell:
                        listpager.RootUrl = @"http://cz.sell.house365.com/";
                        listpager.ListPageStartUrl = @"http://cz.sell.house365.com/district_i1/dl_p1.html";
                        break;
                }                
            }
            else if (base.Key.City == "杭州")
            {
                switch (listpager.Key.SpiderType)
                {
                    case SpiderType.Rent:
                        listpager.RootUrl = @"http://hz.rent.house365.com/";
                        listpager.ListPageStartUrl = @"http://hz.rent.house365.com/district_i1/dl_p1.html";
                        break;
                    case SpiderType.Sell:
                        listpager.RootUrl = @"http://hz.sell.house365.com/";
                        listpager.ListPageStartUrl = @"http://hz.sell.house365.com/district_i1/dl_p1.html";
                        break;
                }
            }
            else if (base.Key.City == "苏州")
            {
                switch (listpager.Key.SpiderType)
                {
                    case SpiderType.Rent:
                        listpager.RootUrl = @"http://sz.rent.house365.com/";
                        listpager.ListPageStartUrl = @"http://sz.rent.house365.com/district_i1/dl_p1.html";
                        break;
                    case SpiderType.Sell:
                        listpager.RootUrl = @"http://sz.sell.house365.com/";
                        listpager.ListPageStartUrl = @"http://sz.sell.house365.com/district_i1/dl_p1.html";
                        break;
                }
            }
            else if (base.Key.City == "芜湖")
            {
                switch (listpager.Key.SpiderType)
                {
                    case SpiderType.Rent:
                        listpager.RootUrl = @"http://wh.rent.house365.com/";
                        listpager.ListPageStartUrl = @"http://wh.rent.house365.com/district_i1/dl_p1.html";
                        break;
                    case SpiderType.Sell:
                        listpager.RootUrl = @"http://wh.sell.house365.com/";
                        listpager.ListPageStartUrl = @"http://wh.sell.house365.com/district_i1/dl_p1.html";
                        break;
                }
            }
            else if (base.Key.City == "合肥")
            {
                switch (listpager.Key.SpiderType)
                {
                    case SpiderType.Rent:
                        listpager.RootUrl = @"http://hf.rent.house365.com/";
                        listpager.ListPageStartUrl = @"http://hf.rent.house365.com/district_i1/dl_p1.html";
                        break;
                    case SpiderType.Sell:
                        listpager.RootUrl = @"http://hf.sell.house365.com/";
                        listpager.ListPageStartUrl = @"http://hf.sell.house365.com/district_i1/dl_p1.html";
                        break;
                }
            }

            //
            // 设置起始页的URL
            //
            if (!string.IsNullOrEmpty(listpager.Key.Wymc))
            {
                // Stays empty if neither anchor lookup sets it, so the IsNullOrEmpty test below
                // detects failure.
                string nextPageUrl = string.Empty;
                // Looks on the start page for an anchor whose text matches Wymc. If that fails, it
                // retries with "区" appended, so a district given without its suffix can still
                // match.
                if (!ToolSet.TryGetGoalAnchorUrl(listpager.ListPageStartUrl, base.Encode, listpager.Key.Wymc, out nextPageUrl))
                {
                    ToolSet.TryGetGoalAnchorUrl(listpager.ListPageStartUrl, base.Encode, listpager.Key.Wymc + "区", out nextPageUrl);
                }
                // When no anchor is found, the error is logged and the city-wide start URL stays
                // in use, so the crawl goes on without the district filter.
                if (string.IsNullOrEmpty(nextPageUrl))
                {
                    RemindLogManager.Error(string.Format("NextpageInit-house365-{0}-{1} not find wymc:{2} url:{3}",
                        listpager.Key.SubType, listpager.Key.SpiderType, listpager.Key.Wymc, listpager.ListPageStartUrl));
                }
                else
                {
                    listpager.ListPageStartUrl = nextPageUrl;
                }
            }
        }

        /// <summary>
        /// Advances by rewriting the page token in the current URL. For example ".../dl_p1.html"
        /// becomes ".../dl_p2.html", and ".../page_3" becomes ".../page_4". Page 4, or a URL with
        /// no known token, matches no branch and returns an empty string, so at most four list
        /// pages are produced from one start URL.
        /// </summary>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            string nextPageUrl = string.Empty;

            if (base.Key.City == "南京")
            {
                // Lower tokens are tested first, so a URL holding both "page_1" and "page_2" is
                // treated as page 1. Replace rewrites every occurrence of the token, not only the
                // one in the path.
                if (FFHelper.ContainsString(listpager.CurrPageUrl, "page_1"))
                {
                    nextPageUrl = listpager.CurrPageUrl.Replace("page_1", "page_2");
                }
                else if (FFHelper.ContainsString(listpager.CurrPageUrl, "page_2"))
                {
                    nextPageUrl = listpager.CurrPageUrl.Replace("page_2", "page_3");
                }
                else if (FFHelper.ContainsString(listpager.CurrPageUrl, "page_3"))
                {
                    nextPageUrl = listpager.CurrPageUrl.Replace("page_3", "page_4");
                }
            }
            else
            {
                // "p1" is a plain substring test, so it matches anywhere in the URL, including
                // district or query parts that happen to contain it.
                if (FFHelper.ContainsString(listpager.CurrPageUrl, "p1"))
                {
                    nextPageUrl = listpager.CurrPageUrl.Replace("p1", "p2");
                }
                else if (FFHelper.ContainsString(listpager.CurrPageUrl, "p2"))
                {
                    nextPageUrl = listpager.CurrPageUrl.Replace("p2", "p3");
                }
                else if (FFHelper.ContainsString(listpager.CurrPageUrl, "p3"))
                {
                    nextPageUrl = listpager.CurrPageUrl.Replace("p3", "p4");
                }
            }                        

            return nextPageUrl;
        }

        /// <summary>
        /// Only Rent and Sell are handled, and any other SpiderType throws.
        /// </summary>
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    return GetRentResults(listpager);
                case SpiderType.Sell:
                    return GetSellResults(listpager);
            }
            throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
        }

        /// <summary>
        /// Rent and sell list pages are parsed by the same GetResults path.
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            var infos = this.GetResults(listpager);

            return infos;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            var infos = this.GetResults(listpager);

            return infos;
        }

        private List<RemindHouseInfo> GetResults(Listpager listpager)
        {
            var infos = new List<RemindHouseInfo>(); //不会为null

            // The layout is chosen by a raw text search of the page HTML. A page containing
            // "JS_listPag" anywhere is parsed as the dd-based layout, and every other page as the
            // table layout.
            if (listpager.CurrPageHtml.Contains("JS_listPag"))
            {
                infos = GetResults1(listpager);
            }
            else
            {
                infos = GetResults2(listpager);
            }

            return infos;
        }

        /// <summary>
        /// Walks each dd under the element with id JS_listPag. An entry needs an h3 holding an
        /// anchor, which gives the absolute URL (resolved against RootUrl) and the title. It also
        /// needs a span with class "time", whose text has "更新" stripped before it goes to
        /// TryParseTime. An entry is added only when its time parses, so items without a readable
        /// update time are dropped.
        /// </summary>
        private List<RemindHouseInfo> GetResults1(Listpager listpager)
        {
            var infos = new List<RemindHouseInfo>(); //不会为null

            HtmlElement element = listpager.CurrPageHtmlDoc.GetElementById("JS_listPag");

            foreach (HtmlElement item2 in element.GetElementsByTagName("dd"))
            {
                HtmlElement h3element = null;
                // Entries without an h3 or an anchor are skipped rather than added with empty
                // fields.
                if (!OpenlabHtmlHelper.TryGetTopHtmlElement(item2, "h3", ref h3element)) continue;

                HtmlElement aElement = null;
                if (!OpenlabHtmlHelper.TryGetTopHtmlElement(h3element, "a", ref aElement)) continue;

                RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                info.PageURL = FFHelper.GetAbsoluteUrl(aElement.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                info.Title = aElement.Text;

                HtmlElement span = null;

                if (OpenlabHtmlHelper.TryGetHtmlElement(item2, TryGetHEByTagEnum.ClassMindPerfect, "span", "time", ref span))
                {
                    string text = span.Text;
                    string item = FFHelper.ClearStrings(text, new string[] { "更新" });
                    if (PerDataExtracter.TryParseTime(item, ref info)) infos.Add(info);
                }
            }

            return infos;
        }

        /// <summary>
        /// Runs only when a div with class list_con exists, but then scans every tbody in the whole
        /// document, not just that div. Each tbody needs a td with class title_fy that holds an
        /// anchor. If the list_con div is missing, an empty list is returned.
        /// </summary>
        private List<RemindHouseInfo> GetResults2(Listpager listpager)
        {
            var infos = new List<RemindHouseInfo>(); //不会为null

            HtmlElement element = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ClassMindPerfect,
                "div", "list_con", ref element))
            {              
                foreach (HtmlElement item2 in listpager.CurrPageHtmlDoc.GetElementsByTagName("tbody"))
                {
                    HtmlElement tdElement = null;
                    if (!OpenlabHtmlHelper.TryGetHtmlElement(item2, TryGetHEByTagEnum.ClassMindPerfect, "td", "title_fy", ref tdElement)) continue;

                    HtmlElement aElement = null;
                    if (!OpenlabHtmlHelper.TryGetTopHtmlElement(tdElement, "a", ref aElement)) continue;

                    RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                    info.PageURL = FFHelper.GetAbsoluteUrl(aElement.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                    info.Title = aElement.Text;

                    #region Temp
                    // The time is taken from the first span anywhere in the tbody's HTML, not from
                    // a specific cell.
                    string tdHtml = item2.HTML;
                    string text = string.Empty;
                    // Cuts the HTML between the first "<span" and "</span>". The next step keeps
                    // what follows ">", which drops the tag's attributes and leaves the span text,
                    // for example the text X out of a span reading X.
                    if (!FFHelper.TrySubString3(tdHtml, "<span", "</span>", out text)) continue;

                    if (!FFHelper.TrySubString1(text, ">", "", out text)) continue;
                    string item = FFHelper.ClearStrings(text, new string[] { "更新" });
                    if (PerDataExtracter.TryParseTime(item, ref info)) infos.Add(info);
                    #endregion
                }
            }

            return infos;
        }      

        /// <summary>
        /// Builds a CollectContext from the list entry and the gb2312 encoding, and lets
        /// House365SpiderForBrowser.GetData fill a fresh HouseData. RemindHouseInfo.Adapter then
        /// copies those fields back into info, which is returned.
        /// </summary>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext cxt = new CollectContext(info, _encode);

            HouseData data = new HouseData();

            House365SpiderForBrowser.GetData(cxt, data);

            RemindHouseInfo.Adapter(data, ref info);

            return info;
        }
    }

    /// <summary>
    /// 按居网
    /// </summary>
    public class AnjufwSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sell and rent share one extraction, and the data type is decided later from the page
        /// URL.
        /// </summary>
        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            this.GetData(browser);
        }

        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            this.GetData(browser);
        }

        /// <summary>
        /// Wraps the browser in a gb2312 CollectContext and fills this instance through the static
        /// GetData.
        /// </summary>
        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            CollectContext cxt = new CollectContext(browser, Encoding.GetEncoding("gb2312"));

            GetData(cxt, this);
        }

        /// <summary>
        /// The static form takes any CollectContext, so it serves both live browser pages and
        /// contexts built from a list entry. Fields that need the parsed document are read only
        /// when context.IsBrowser is true. Every lookup is independent, so a missing label just
        /// leaves that field unset.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            // Any URL containing "rent" is treated as a rental, and every other URL as a sale.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            //
            //主运算
            //
            string temp = string.Empty;
            // Property fields (title, price, area, type, floor, estate, address, and the
            // browser-only extras) are searched only inside this block between "propInfoBox" and
            // "propID". Contact details are searched in the whole page.
            FFHelper.TrySubString1(context.Html, "\"propInfoBox\"", "\"propID\"", out temp);
            string title = string.Empty;
            // The title runs from the propInfoTitle marker up to the next "<". The second cut
            // keeps what follows ">", leaving the heading text without its tag attributes.
            if (FFHelper.TrySubString1(temp, "\"propInfoTitle\"", "<", out title))
            {
                if (FFHelper.TrySubString1(title, ">", "", out title))
                {
                    data.Title = title;
                }
            }
            string price = string.Empty;
            // The second label is tried only when the first yields nothing, so a page carrying
            // both uses the first.
            if (FFHelper.TrySubString1(temp, "格：", "</em>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            else if (FFHelper.TrySubString1(temp, "金：", "</em>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            string buildArea = string.Empty;
            // Labels are matched by their last characters plus "：", and each value ends at the
            // closing "</li>".
            if (FFHelper.TrySubString1(temp, "积：", "</li>", out buildArea))
            {
                PerDataExtracter.TryParseBuildArea(buildArea, ref data);
            }
            string houseType = string.Empty;
            if (FFHelper.TrySubString1(temp, "房型：", "</li>", out houseType))
            {
                PerDataExtracter.TryParseHouseType1(houseType, ref data);
            }
            string floor = string.Empty;
            if (FFHelper.TrySubString1(temp, "层：", "</li>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }
            string areaName = string.Empty;
            if (FFHelper.TrySubString1(temp, "小区：", "</li>", out areaName))
            {
                data.AreaName = FFHelper.ClearHTML(areaName);
            }
            // areaName is reused here as a scratch variable for the address.
            if (FFHelper.TrySubString1(temp, "地址：", "</li>", out areaName))
            {
                data.Address = FFHelper.ClearHTML(areaName);
            }
            string custName = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"prop_new_line\"", "<br />", out custName))
            {
                if (FFHelper.TrySubString1(custName, ">", "", out custName))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(custName);
                }
            }
            string custMobile = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "联系手机：", "</li>", out custMobile))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(custMobile);
            }
            // The "联系电话" line is used only when the mobile line is missing or cleared to an empty
            // string.
            if (string.IsNullOrEmpty(data.CustomerData.CustomerTel))
            {
                if (FFHelper.TrySubString1(context.Html, "联系电话：", "</li>", out custMobile))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(custMobile);
                }
            }
            if (context.IsBrowser)
            {
                string fitmentType = string.Empty;
                if (FFHelper.TrySubString1(temp, "修：", "</li>", out fitmentType))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitmentType);
                }
                string houseAge = string.Empty;
                if (FFHelper.TrySubString1(temp, "龄：", "</li>", out houseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAge);
                }
                string houseDirection = string.Empty;
                if (FFHelper.TrySubString1(temp, "朝向：", "</li>", out houseDirection))
                {
                    data.HouseOri = FFHelper.ClearHTML(houseDirection);
                }
                //租房特有属性
                string rentHave = string.Empty;
                if (FFHelper.TrySubString1(temp, "设施：", "</li>", out rentHave))
                {
                    rentHave = FFHelper.ClearHTML(rentHave);
                    // Facilities are split on single spaces, so runs of spaces produce empty
                    // entries in HouseHave.
                    data.RentData.HouseHave.AddRange(rentHave.Split(' '));
                }                    

                //
                // 获取内容
                //
                HtmlElement contentEle = null;
                // Content starts as the raw HTML of the propDescValue div. Each img found in it is
                // removed from that HTML and recorded as a picture, with its address made absolute
                // against the page URL.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ClassMindPerfect, "div", @"propDescValue", ref contentEle))
                {
                    data.Content = contentEle.HTML;

                    var conDoc = HtmlDocument.Create(contentEle.HTML);
                    foreach (var ele in conDoc.AllElements)
                    {
                        if (FFHelper.EqualsString(ele.Name, "img"))
                        {
                            // Removes the exact img markup from Content, so the text keeps the
                            // description without inline images.
                            data.Content = FFHelper.ClearStrings(data.Content, new string[] { ele.HTML });
                            var hi = PerDataExtracter.ParseHouseImageByImageHtmlElement(ele);
                            hi.Image = FFHelper.GetAbsoluteUrl(hi.Image, context.PageUrl);
                            data.AddPictureByHouseImage(hi);
                        }
                    }
                }
            }               
        }
    }
}
