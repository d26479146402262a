/*
 * Scrapes property listings from several sites. Four Spider subclasses each set a start URL and a
 * root URL per rent or sale type in NextpageInit. They turn each list page into RemindHouseInfo
 * summaries (link, title, publish time) and, in GetInfo, build a CollectContext from a summary,
 * fill a new HouseData with a site-specific static GetData, and pass both to
 * RemindHouseInfo.Adapter. Three HouseData subclasses are detail-page parsers: their instance
 * GetData wraps a live WebBrowser in a CollectContext, and their static GetData cuts fields out of
 * raw HTML between marker strings. Rent or sale is decided from a substring of the page URL, and
 * two of the parsers read a further set of fields only when context.IsBrowser is true.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using HouseClient;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

#endregion

namespace HouseClient.WebInfoExtracter.Website
{
    #region 好住风采

    /// <summary>
    /// Crawls owner-posted rent and sale lists for one site. Both types go through GetRentResults,
    /// so both list pages must use the same div 'listing' and div 'details' markup for any entry to
    /// be found.
    /// </summary>
    public class HzfcSpider : Spider
    {
        public HzfcSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // GB2312 is stored in _encode, which GetInfo passes into CollectContext, so detail
            // pages are decoded the same way as list pages.
            this._encode = System.Text.Encoding.GetEncoding("gb2312");
        }

        /// <summary>
        /// Base initialisation runs first and the fields are then overwritten; a spider type other
        /// than rent or sale keeps the start URL the base left.
        /// </summary>
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // Set once for both types; this class resolves list links against CurrPageUrl, so this
            // value does not feed PageURL here.
            listpager.RootUrl = "http://house.lywww.com/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.t_Rent:
                    listpager.ListPageStartUrl = "http://esf.hzfc.cc/rent/index.php?switch=owner";
                    break;
                case SpiderType.t_Sell:
                    listpager.ListPageStartUrl = "http://esf.hzfc.cc/sale/index.php?switch=owner";
                    break;
            }
        }

        /// <summary>
        /// Chooses the list parser by spider type; any other type throws, which ends processing of
        /// that list page.
        /// </summary>
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.t_Rent:
                    return this.GetRentResults(listpager);
                case SpiderType.t_Sell:
                    return this.GetSellResults(listpager);
                default:
                    throw new Exception(string.Format("Unsupport type {0}",
                        listpager.Key.SpiderType));
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
                // The next list URL comes from the current one, using the pageno query parameter
                // and a step of 1; nothing here detects the last page.
                string strUrl = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "pageno", 1);
                return strUrl;
        }

        /// <summary>
        /// Finds the 'listing' div, keeps only nested divs whose class is 'details', takes each
        /// one's first anchor as link and title, and reads the date from its font markup. Entries
        /// lacking a link, the font text or a valid month and day are dropped silently, so an empty
        /// result can mean either no listings or changed markup.
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> infoList = new List<RemindHouseInfo>();
            var listingNode = default(HtmlElement);
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ByTag, "div",
                "listing", ref listingNode))
            {
                // GetElementsByTagName returns every nested div, not just direct entries, which is
                // why the class test below is needed.
                foreach (var detailsNode in listingNode.GetElementsByTagName("div"))
                {
                    if (!FFHelper.EqualsString(detailsNode.CssClass, "details"))
                        continue;
                    var linkNode = default(HtmlElement);
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(detailsNode, "a", ref linkNode))
                    {
                        var info = new RemindHouseInfo(listpager.Key);
                        // The trimmed href is resolved against the list page URL, so relative
                        // links work from either the rent or the sale directory.
                        info.PageURL = FFHelper.GetAbsoluteUrl(linkNode.GetAttributeString("href", "").Trim(),
                            listpager.CurrPageUrl);
                        info.Title = linkNode.GetAttributeString("title", "");
                        var publishctime = string.Empty;
                        // Only entries whose details block holds a font element with date text get
                        // this far; others are not added.
                        if (FFHelper.TrySubString3(detailsNode.HTML, "<font", "</font>", out publishctime))
                        {
                            int month = FFHelper.SubLastIntFromString(publishctime, "月");
                            int day = FFHelper.SubLastIntFromString(publishctime, "日");
                            // The list shows only month and day, so the year is taken from the
                            // clock; an entry whose month or day is outside the calendar is skipped.
                            int year = DateTime.Now.Year;
                            // The month range is tested first because DateTime.DaysInMonth throws
                            // for a month outside 1 to 12. Example: month 2, day 29 passes only in
                            // a leap year, where DaysInMonth(year, 2) is 29 instead of 28; day 30
                            // always fails and the entry is skipped.
                            if (month >= 1 && month <= 12 && day >= 1 && day <= DateTime.DaysInMonth(year, month))
                            {
                                info.PublishTime = new DateTime(year, month, day);
                                infoList.Add(info);
                            }
                        }
                    }
                }
            }
            return infoList;
        }

        /// <summary>
        /// Sale lists reuse the rent parser unchanged.
        /// </summary>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            return this.GetRentResults(listpager);
        }

        /// <summary>
        /// 获取某条出租房源信息
        /// </summary>
        /// <param name="info">房源信息简要</param>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The context is built from the summary and the GB2312 encoding. A fresh HouseData is
            // filled by the site parser and then passed with info to Adapter, and info is returned
            // after that call.
            CollectContext context = new CollectContext(info, this._encode);
            HouseData data = new HouseData();
            HzfcSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }

    #endregion

    #region 嘉朗地产网 网页分析扩展模块

    /// <summary>
    /// Crawls rent and sale lists for another site, where each entry is an li item holding a p
    /// element 'mcdd' with the link and a slash-separated line ending in the date.
    /// </summary>
    public class WhinfoSpider : Spider
    {
        public WhinfoSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            _encode = System.Text.Encoding.GetEncoding("gb2312");
        }
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // Unlike the previous spider, this root URL is used: list links are resolved against
            // it.
            listpager.RootUrl = "http://house.whinfo.net.cn/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.t_Rent:
                    listpager.ListPageStartUrl = "http://house.whinfo.net.cn/ListRentHouseInfoSearch.aspx?strStat=s0";
                    break;
                case SpiderType.t_Sell:
                    listpager.ListPageStartUrl = "http://house.whinfo.net.cn/ListSaleHouseInfoSearch.aspx?strStat=s0";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            string strUrl = string.Empty;
            // The next page comes from the current URL's page query parameter with a step of 1.
            strUrl = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "page", 1);
            return strUrl;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.t_Rent:
                    return this.GetRentResults(listpager);
                case SpiderType.t_Sell:
                    return this.GetSellResults(listpager);
                default:
                    throw new ArgumentException(string.Format(
                       "Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            // 175 only presizes the list; more entries can still be added.
            List<RemindHouseInfo> infoList = new List<RemindHouseInfo>(175);
            HtmlElement listNode = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ByTag, "div", "list_c", ref listNode))
            {
                foreach (HtmlElement li in listNode.GetElementsByTagName("li"))
                {
                    var mcddNode = default(HtmlElement);
                    // li items without a 'mcdd' paragraph, such as separators or ads, are skipped.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(li, TryGetHEByTagEnum.ByTag, "p", "mcdd", ref mcddNode))
                    {
                        var linkNode = default(HtmlElement);
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(mcddNode, "a", ref linkNode))
                        {
                            var info = new RemindHouseInfo(listpager.Key);
                            // Resolved against RootUrl rather than the current page, so hrefs must
                            // be relative to the site root.
                            info.PageURL = FFHelper.GetAbsoluteUrl(linkNode.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
                            info.Title = linkNode.Text.Trim();
                            // Split always returns at least one element, so strarr.Length - 1
                            // stays in range even when the text has no '/', and the whole text is
                            // then used.
                            string[] strarr = mcddNode.Text.Split('/');
                            // The last segment, with markup removed, is prefixed with the current
                            // year and a dot. Example: a segment '05-12' becomes the current year
                            // followed by '.05-12' before parsing.
                            string strdate = DateTime.Now.Year + "." + FFHelper.ClearHTML(strarr[strarr.Length - 1]);
                            // TryParseTime sets the time on info, and only entries it accepts are
                            // kept.
                            if (PerDataExtracter.TryParseTime(strdate, ref info))
                            {
                                infoList.Add(info);
                            }
                        }
                    }
                }
            }
            return infoList;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> infoList = this.GetRentResults(listpager);
            return infoList;
        }

        /// <summary>
        /// 获取某条出租房源信息
        /// </summary>
        /// <param name="info">房源信息简要</param>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, this._encode);
            HouseData data = new HouseData();
            WhinfoSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }

    #endregion

    #region 商都房产网 网页分析扩展模块

    /// <summary>
    /// Parses a detail page for one site, either from a live browser through the instance methods
    /// or from a prepared context through the static GetData.
    /// </summary>
    public class ShangduSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sell and rent entry points run the same parser, because the type is taken from the URL,
        /// not from which method was called.
        /// </summary>
        public override void GetSellData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        public override void GetRentData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        public void GetData(WebBrowser browser)
        {
            // Page text is decoded as GB2312 before any marker search.
            CollectContext context = new CollectContext(browser, System.Text.Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // A URL containing 'chuzu' is treated as rent; any other URL, including unrelated
            // pages, is treated as sale. string.Contains is an ordinal, case-sensitive test.
            if (context.PageUrl.Contains("chuzu"))
                data.DataType = HouseDataType.t_Rent;
            else
                data.DataType = HouseDataType.t_Sell;

            string tline = string.Empty;
            // The title comes from a two-stage cut. The first stops at the next '<' after the
            // title_name attribute, and the second keeps only what follows the '>' closing that
            // tag.
            if (FFHelper.TrySubString1(context.Html, "\"title_name\"", "<", out tline))
            {
                if (FFHelper.TrySubString1(tline, ">", "", out tline))
                {
                    data.Title = tline;
                }
            }

            string dprice = string.Empty;
            // All later fields are searched only inside this block between class="infodet" and
            // id="fixed". The result is not checked here; each later lookup has its own test.
            FFHelper.TrySubString1(context.Html, "class=\"infodet\"", "id=\"fixed\"", out dprice);
            string price = string.Empty;
            // The rent label (金：) and the sale label (价：) are both tried in turn, so a block
            // carrying both runs TryParsePrice twice on the same data.
            if (FFHelper.TrySubString1(dprice, "金：", "<a", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            if (FFHelper.TrySubString1(dprice, "价：", "<a", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            string strBuildArea = string.Empty;
            // The markers are the last character of each label plus a full-width colon (积：, 型：,
            // 层：), so any label ending that way matches.
            if (FFHelper.TrySubString1(dprice, "积：", "</dd>", out strBuildArea))
            {
                PerDataExtracter.TryParseBuildArea(strBuildArea, ref data);
            }

            string strHouseType = string.Empty;
            if (FFHelper.TrySubString1(dprice, "型：", "</dd>", out strHouseType))
            {
                PerDataExtracter.TryParseHouseType1(strHouseType, ref data);
            }

            string strHouseFloor = string.Empty;
            if (FFHelper.TrySubString1(dprice, "层：", "</dd>", out strHouseFloor))
            {
                PerDataExtracter.TryParseHouseFloor(strHouseFloor, ref data);
            }

            string strAreaName = string.Empty;
            if (FFHelper.TrySubString1(dprice, "楼盘名称：", "</dd>", out strAreaName))
            {
                strAreaName = FFHelper.ClearHTML(strAreaName);
                // Full-width brackets split the name. Example: 'A（B）' puts 'B' into Wymc and
                // leaves 'A' as AreaName; text without '（' is stored whole.
                if (strAreaName.Contains("（"))
                {
                    FFHelper.TrySubString1(strAreaName, "（", "）", out data.Wymc);
                    // Passing strAreaName as both input and out target is allowed because the
                    // argument is read before the call writes the result.
                    FFHelper.TrySubString1(strAreaName, "", "（", out strAreaName);
                }
                data.AreaName = strAreaName;
            }

            string strCustomer = string.Empty;
            if (FFHelper.TrySubString1(dprice, "人：", "</span>", out strCustomer))
            {
                // Contact name and phone are stripped of markup, because the cut ends at '</span>'
                // and can include inner tags.
                data.CustomerData.Customer = FFHelper.ClearHTML(strCustomer);
            }

            string strCustomerTel = string.Empty;
            if (FFHelper.TrySubString1(dprice, "机：", "</span>", out strCustomerTel))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(strCustomerTel);
            }

            // Fitment, orientation, building year, description and pictures are read only when the
            // context reports a browser.
            if (context.IsBrowser)
            {
                string strFitment = string.Empty;
                if (FFHelper.TrySubString1(dprice, "装修程度：", "</dd>", out strFitment))
                {
                    data.FitmentType = FFHelper.ClearHTML(strFitment);
                }

                string strOri = string.Empty;
                if (FFHelper.TrySubString1(dprice, "向：", "</dd>", out strOri))
                {
                    data.HouseOri = FFHelper.ClearHTML(strOri);
                }

                string strHouseAge = string.Empty;
                // The text before '年' (year) is converted by ParseHouseYear.
                if (FFHelper.TrySubString1(dprice, "建筑年代：", "年", out strHouseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(strHouseAge);
                }
            
                var content = default(HtmlElement);
                // The description keeps its HTML markup, not plain text.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByTag, "p", "info-con", ref content))
                {
                    data.Content = content.HTML;
                }

                // Pictures are gathered from three containers in order: div_shinei, table2 and
                // p_img1_huxing. Each img src is made absolute against the page URL, and a missing
                // container is skipped; no duplicate check is made here.
                if (context.HtmlDocument.GetElementById("div_shinei") != null)
                {
                    foreach (HtmlElement element in context.HtmlDocument.GetElementById("div_shinei").GetElementsByTagName("img"))
                    {
                        HouseImage img = new HouseImage();
                        img.Image = FFHelper.GetAbsoluteUrl(element.GetAttributeString("src", ""), context.PageUrl);
                        data.AddPictureByHouseImage(img);
                    }
                }
                if (context.HtmlDocument.GetElementById("table2") != null)
                {
                    foreach (HtmlElement element in context.HtmlDocument.GetElementById("table2").GetElementsByTagName("img"))
                    {
                        HouseImage img = new HouseImage();
                        img.Image = FFHelper.GetAbsoluteUrl(element.GetAttributeString("src", ""), context.PageUrl);
                        data.AddPictureByHouseImage(img);
                    }

                }

                if (context.HtmlDocument.GetElementById("p_img1_huxing") != null)
                {
                    foreach (HtmlElement element in context.HtmlDocument.GetElementById("p_img1_huxing").GetElementsByTagName("img"))
                    {
                        HouseImage img = new HouseImage();
                        img.Image = FFHelper.GetAbsoluteUrl(element.GetAttributeString("src", ""), context.PageUrl);
                        data.AddPictureByHouseImage(img);
                    }

                }
            }
        }
    }

    #endregion

    #region 0591网 房产频道 网页分析扩展模块

    /// <summary>
    /// Crawls rent and sale lists for a site served as UTF-8. Both types use one parser that keys
    /// on div class 'li_Two' and the update-time label.
    /// </summary>
    public class H0591Spider : Spider
    {
        public H0591Spider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            this._encode = System.Text.Encoding.UTF8;
        }
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // The root and start URLs differ per type; the query strings are passed on exactly as
            // written.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.t_Rent:
                    listpager.RootUrl = "http://2s.h0591.com/RentOut/";
                    listpager.ListPageStartUrl = "http://2s.h0591.com/HouseListSearch/RentListSearch.aspx?pageIndex=1&SearchCondition=eVdmRDZYNjFsM04yT0JFbUsvQVk2citUdlc0eDh0aWVld3VMYVJkMEtlND0$";
                    break;
                case SpiderType.t_Sell:
                    listpager.RootUrl = "http://2s.h0591.com/SellOut/";
                    listpager.ListPageStartUrl = "http://2s.h0591.com/HouseListSearch/SellListSearch.aspx?pageIndex=1&pageindex=3&SearchCondition=eVdmRDZYNjFsM04yT0JFbUsvQVk2citUdlc0eDh0aWVld3VMYVJkMEtlND0$";
                    break;
            }
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.t_Rent:
                    return this.GetRentResults(listpager);
                case SpiderType.t_Sell:
                    return this.GetSellResults(listpager);
                default:
                    throw new ArgumentException(string.Format(
                       "Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> infoList = new List<RemindHouseInfo>(175);
            HtmlElement listNode = null;
            // ByClassAndTag needs the outer div to carry the Sell_ConOutLeft class; if it is
            // missing, the page yields an empty list.
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ByClassAndTag, "div", "Sell_ConOutLeft", ref listNode))
            {
                foreach (HtmlElement listli in listNode.GetElementsByTagName("div"))
                {
                    // Only divs with class li_Two are entries; other nested divs are skipped.
                    if (!FFHelper.EqualsString(listli.CssClass, "li_Two"))
                        continue;
                    var linkNode = default(HtmlElement);
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(listli, "a", ref linkNode))
                    {
                        var info = new RemindHouseInfo(listpager.Key);
                        // The link is resolved against the current list page, not RootUrl.
                        info.PageURL = FFHelper.GetAbsoluteUrl(linkNode.GetAttributeString("href", string.Empty).Trim(), listpager.CurrPageUrl);
                        info.Title = linkNode.Text.Trim();
                        string strtime = string.Empty;
                        // The time string is the text after '更新时间：' (update time) up to the next
                        // tag, and it must parse for the entry to be kept.
                        if (FFHelper.TrySubString1(listli.HTML, "更新时间：", "<", out strtime))
                        {
                            if (PerDataExtracter.TryParseTime(strtime, ref info))
                            {
                                infoList.Add(info);
                            }
                        }
                    }
                }
            }
            return infoList;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> infoList = this.GetRentResults(listpager);
            return infoList;
        }

        /// <summary>
        /// 获取某条出租房源信息
        /// </summary>
        /// <param name="info">房源信息简要</param>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, this._encode);
            HouseData data = new HouseData();
            H0591SpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }

    #endregion

    #region 义乌房产网 网页分析扩展模块
    /// <summary>
    /// Parses a detail page for another site; the type, title, price, area, layout, floor, address
    /// and contact are read on every call, and the rest only with a browser.
    /// </summary>
    public class YbvvSpiderForBrowser : HouseData
    {
        public override void GetSellData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        public override void GetRentData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, System.Text.Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // A URL containing the '/CZ/' segment is rent; everything else is sale.
            if (FFHelper.ContainsString(context.PageUrl, "/CZ/"))
                data.DataType = HouseDataType.t_Rent;
            else
                data.DataType = HouseDataType.t_Sell;



            string dtPrice = string.Empty;
            // Most fields are searched inside the block between the RealtorBody and nPopWin
            // markers; the title is searched in the whole page.
            FFHelper.TrySubString1(context.Html, "\"RealtorBody\"", "\"nPopWin\"", out dtPrice);

            string tline = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"PreTitle\"", "</dt>", out tline))
            {
                if (FFHelper.TrySubString1(tline, "<dt>", "", out tline))
                {
                    // &nbsp; entities are turned into underscores so the title parts stay visibly
                    // separated.
                    tline = tline.Replace("&nbsp;", "_");
                    data.Title = tline;
                }
            }

            string strPrice = string.Empty;
            // With ||, the sale label is tried only when the rent label fails. The cut stops
            // before the unit (元 for rent, 万 for sale), so the unit is not in the text passed on.
            if (FFHelper.TrySubString1(dtPrice, "金：", "元", out strPrice) ||
                FFHelper.TrySubString1(dtPrice, "价：", "万", out strPrice))
            {
                PerDataExtracter.TryParsePrice(strPrice, ref data);
            }

            string strBuildArea = string.Empty;
            // The area text is cut off at the first 'M' after the label.
            if (FFHelper.TrySubString1(dtPrice, "积：", "M", out strBuildArea))
            {
                PerDataExtracter.TryParseBuildArea(strBuildArea, ref data);
            }

            string strHouseType = string.Empty;
            // The label contains two full-width spaces, which must match the page exactly.
            if (FFHelper.TrySubString1(dtPrice, "户　　型：", "</tr>", out strHouseType))
            {
                PerDataExtracter.TryParseHouseType1(strHouseType, ref data);
            }

            string strHouseFloor = string.Empty;
            if (FFHelper.TrySubString1(dtPrice, "层：", "</tr>", out strHouseFloor))
            {
                PerDataExtracter.TryParseHouseFloor(strHouseFloor, ref data);
            }

            string strAddress = string.Empty;
            if (FFHelper.TrySubString1(dtPrice, "址：", "</tr>", out strAddress))
            {
                string strWymc = string.Empty;
                if (FFHelper.ContainsString(strAddress, "["))
                {
                    if (FFHelper.TrySubString1(strAddress, "", "[", out strWymc))
                    {
                        data.Address = FFHelper.ClearHTML(strWymc);
                    }
                    if (FFHelper.TrySubString1(strAddress, "[", "]", out strWymc))
                    {
                        // RemoveEmptyEntries stops runs of full-width spaces from producing empty
                        // pieces that would shift CommName.
                        string[] arrWymc = strWymc.Split(new char[] { '　' }, StringSplitOptions.RemoveEmptyEntries);
                        if (arrWymc.Length > 0)
                        {
                            data.Wymc = arrWymc[0];
                        }
                        if (arrWymc.Length > 1)
                        {
                            data.CommName = arrWymc[1];
                        }
                    }
                }
                else
                {
                    data.Address = FFHelper.ClearHTML(strAddress);
                }
            }

            string strCustomer = string.Empty;
            if (FFHelper.TrySubString1(dtPrice, "人：", "</li>", out strCustomer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(strCustomer);
            }

            string strCustomerTel = string.Empty;
            if (FFHelper.TrySubString1(dtPrice, "电话：", "</li>", out strCustomerTel))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(strCustomerTel);
            }

            if (context.IsBrowser)
            {
                string strHouseAge = string.Empty;
                // The labels end in '</td>', so the value is read from the next table cell, up to
                // its closing tag.
                if (FFHelper.TrySubString1(dtPrice, "年份：</td>", "</td>", out strHouseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(strHouseAge);
                }

                string strFitment = string.Empty;
                if (FFHelper.TrySubString1(dtPrice, "装修程度：</td>", "</td>", out strFitment))
                {
                    data.FitmentType = FFHelper.ClearHTML(strFitment);
                }

                string strOri = string.Empty;
                if (FFHelper.TrySubString1(dtPrice, "朝向：</td>", "</td>", out strOri))
                {
                    data.HouseOri = FFHelper.ClearHTML(strOri);
                }

                string strHave = string.Empty;
                if (FFHelper.TrySubString1(dtPrice, "基础设施：</td>", "</td>", out strHave))
                {
                    strHave = FFHelper.ClearHTML(strHave);
                    // Basic and supporting facilities are both split on spaces and '、' and
                    // appended to RentData.HouseHave, for sale pages too; repeated items are not
                    // removed here.
                    data.RentData.HouseHave.AddRange(strHave.Split(new char[] { ' ', '、' }, StringSplitOptions.RemoveEmptyEntries));
                }

                // strHave is reused; its value is overwritten only when this second label is
                // found.
                if (FFHelper.TrySubString1(dtPrice, "配套设施：</td>", "</td>", out strHave))
                {
                    strHave = FFHelper.ClearHTML(strHave);
                    data.RentData.HouseHave.AddRange(strHave.Split(new char[] { ' ', '、' }, StringSplitOptions.RemoveEmptyEntries));
                }


                var imageList = default(HtmlElement);
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByTag, "ul", "HousePhoto", ref imageList))
                {
                    foreach (HtmlElement element in imageList.GetElementsByTagName("img"))
                    {
                        // Each image is built from its img element, and its path is then made
                        // absolute against the page URL.
                        HouseImage img = PerDataExtracter.ParseHouseImageByImageHtmlElement(element);
                        img.Image = FFHelper.GetAbsoluteUrl(img.Image, context.PageUrl);
                        data.AddPictureByHouseImage(img);
                    }
                }
            }
        }
    }


    #endregion

    #region 中原房产网 网页分析扩展模块
    /// <summary>
    /// Parses a detail page for a UTF-8 site. There is no browser-only branch, so every field comes
    /// from the page text in both paths.
    /// </summary>
    public class ZzfcwSpiderForBrowser : HouseData
    {
        public override void GetSellData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        public override void GetRentData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, System.Text.Encoding.UTF8);
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // Any URL containing 'rent' is treated as rent, otherwise sale.
            if (FFHelper.ContainsString(context.PageUrl, "rent"))
                data.DataType = HouseDataType.t_Rent;
            else
                data.DataType = HouseDataType.t_Sell;

            string title = string.Empty;
            // The title is the page title up to the first underscore. Example: '<title>Flat
            // A_Listing' gives 'Flat A'; a title without '_' leaves Title unset.
            if (FFHelper.TrySubString1(context.Html, "<title>", "_", out title))
            {
                data.Title = title;
            }

            string dtPrice = string.Empty;
            // The start marker leaves the attribute quote open so it matches a class list
            // beginning 'col_sub sumary'. The block runs to the des_tit marker.
            FFHelper.TrySubString1(context.Html, "\"col_sub sumary", "\"des_tit\"", out dtPrice);
            
            string strPrice = string.Empty;
            if (FFHelper.TrySubString1(dtPrice, "金：", "元", out strPrice) ||
                FFHelper.TrySubString1(dtPrice, "价：", "万", out strPrice))
            {
                PerDataExtracter.TryParsePrice(strPrice, ref data);
            }

            string strBuildArea = string.Empty;
            // The area text stops at '平', before its unit.
            if (FFHelper.TrySubString1(dtPrice, "积：", "平", out strBuildArea))
            {
                PerDataExtracter.TryParseBuildArea(strBuildArea, ref data);
            }

            string strHouseType = string.Empty;
            if (FFHelper.TrySubString1(dtPrice, "型：", 5, "</div>", out strHouseType))
            {
                PerDataExtracter.TryParseHouseType1(strHouseType, ref data);
            }


            string strArea = string.Empty;
            // The region text after '区域：' is stored in Wymc.
            if (FFHelper.TrySubString1(dtPrice, "区域：", 5, "</div>", out strArea))
            {
                data.Wymc = FFHelper.ClearHTML(strArea);
            }

            string strCustomer = string.Empty;
            if (FFHelper.TrySubString1(dtPrice, "联系人：", "<", out strCustomer))
            {
                data.CustomerData.Customer =FFHelper.ClearHTML( strCustomer);
            }

            string strCustomerTel = string.Empty;
            // The phone is read from the '电话：' label up to '<br>'. Only if that fails is the
            // t_phone element tried, keeping the text after its '>' up to '</b>'.
            if (FFHelper.TrySubString1(dtPrice, "电话：", "<br>", out strCustomerTel))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML( strCustomerTel);
            }
            else if (FFHelper.TrySubString1(dtPrice, "\"t_phone\"", "</b>", out strCustomerTel))
            {
                if (FFHelper.TrySubString1(strCustomerTel, ">", "", out strCustomerTel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(strCustomerTel);
                }
            }
        }
    }
    #endregion

    #region 乐昌房产网
    /// <summary>
    /// Crawls owner-posted rent and sale lists for another site with the same 'listing'/'details'
    /// layout as the first spider. Here the link is the anchor with class color000, and the time
    /// comes from the font text.
    /// </summary>
    public class LcfcwSpider : Spider
    {
        public LcfcwSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            this._encode = System.Text.Encoding.GetEncoding("gb2312");
        }
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.t_Rent:
                    // Each type has its own root directory, and list links are resolved against
                    // it.
                    listpager.RootUrl = "http://es.lcfcw.com/rent/";
                    listpager.ListPageStartUrl = "http://es.lcfcw.com/rent/index.php?switch=owner";
                    break;
                case SpiderType.t_Sell:
                    listpager.RootUrl = "http://es.lcfcw.com/sale/";
                    listpager.ListPageStartUrl = "http://es.lcfcw.com/sale/index.php?switch=owner";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            // The next page comes from the pageno query parameter with a step of 1.
            string strUrl = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "pageno", 1);
            return strUrl;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.t_Rent:
                    return this.GetRentResults(listpager);
                case SpiderType.t_Sell:
                    return this.GetSellResults(listpager);
                default:
                    throw new Exception(string.Format("Unsupport type {0}",
                        listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> infoList = new List<RemindHouseInfo>(175);
            HtmlElement listNode = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.ByTag, "div", "listing", ref listNode))
            {
                foreach (HtmlElement detail in listNode.GetElementsByTagName("div"))
                {
                    if (!FFHelper.EqualsString(detail.CssClass, "details"))
                        continue;
                    var aNode = default(HtmlElement);
                    // Only the anchor with class color000 is taken as the link, so other anchors
                    // in the details block are ignored.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(detail, TryGetHEByTagEnum.ByTag, "a", "color000", ref aNode))
                    {
                        var info = new RemindHouseInfo(listpager.Key);
                        // The link is resolved against RootUrl, which differs for rent and sale.
                        info.PageURL = FFHelper.GetAbsoluteUrl(aNode.GetAttributeString("href", string.Empty).Trim(),
                            listpager.RootUrl);
                        info.Title = aNode.Text.Trim();

                        var fontNode = default(HtmlElement);
                        // TryGetTopHtmlElement picks the first font element in the entry, which is
                        // expected to hold the publish text.
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(detail, "font", ref fontNode))
                        {
                            
                            var strTime = string.Empty;
                            // The text between a space and '发布' (published) is taken as the time
                            // string; entries without that pattern are dropped.
                            if (FFHelper.TrySubString2(fontNode.Text, " ", "发布", out strTime))
                            {
                                if (PerDataExtracter.TryParseTime(strTime, ref info))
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

        /// <summary>
        /// Sale lists use the same parser as rent lists.
        /// </summary>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> infoList = this.GetRentResults(listpager);
            return infoList;
        }

        /// <summary>
        /// 获取某条出租房源信息
        /// </summary>
        /// <param name="info">房源信息简要</param>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // GB2312 context from the summary; the site parser fills data, and Adapter then
            // receives data together with info.
            CollectContext context = new CollectContext(info, this._encode);
            HouseData data = new HouseData();
            LcfcwSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }

    #endregion


}
