/*
 * Collects housing listings from several regional property sites in two ways. The Spider
 * subclasses set a start URL per rent or sell type, turn each list page into RemindHouseInfo items
 * (URL, title, post time) and work out the next page URL. Their GetInfo loads a detail page into a
 * CollectContext, fills a new HouseData through the static GetData of a matching browser class,
 * and copies the result back with RemindHouseInfo.Adapter. The two HouseData subclasses are such
 * detail parsers: they cut text between fixed label strings in the page HTML, so a missing label
 * leaves only that field unset. Fields that need the parsed document are read only when
 * context.IsBrowser is true.
 */
using HouseClient;
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    #region jiaodong 已解析

    /// <summary>
    /// 即时在线找房WebBrowser模式数据读取
    /// </summary>
    public class JiaodongSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Both the sell and rent entry points run the same parse; the rent or sell kind is then
        /// set from the price label found on the page, not from which entry point was called.
        /// </summary>
        public override void GetSellData(WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetRentData(WebBrowser browser)
        {
            GetData(browser);
        }

        public void GetData(WebBrowser browser)
        {
            // The page is read through the browser with GB2312 encoding before the shared static
            // parser runs.
            CollectContext context = new CollectContext( browser, Encoding.GetEncoding("gb2312"));
            // Passing this makes the parsed fields land on this instance.
            GetData(context, this);
        }

        /// <summary>
        /// Each field is found by TrySubString1 between a label and an end marker and is set only
        /// when that match succeeds, so a page with a changed layout leaves the rest untouched
        /// rather than failing.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            //main
            string main = string.Empty;
            // Later label searches run only inside this slice between the two class attribute
            // strings, so the same label elsewhere on the page is not picked up.
            FFHelper.TrySubString1(context.Html, "\"fr w410\"", "\"clearfix zoom mt10 grayborder\"", out main);

            string strh2 = string.Empty;
            if (FFHelper.TrySubString1(main, "<h2>", @"</h2>", out strh2))
                data.Title = FFHelper.ClearHTML(strh2);

            string prices = string.Empty;
            // The rent and sell labels are both checked; if a page had both, the sell branch runs
            // second, so its price and HouseDataType.Sell win.
            if (FFHelper.TrySubString1(main, "租价：", "元", out prices))
            {
                PerDataExtracter.TryParsePrice(prices, ref data);
                data.DataType = HouseDataType.Rent;
            }

            if (FFHelper.TrySubString1(main, "售价：", "元", out prices))
            {
                PerDataExtracter.TryParsePrice(prices, ref data);
                data.DataType = HouseDataType.Sell;
            }


            string area = string.Empty;
            // The area text ends at the square-metre sign, so "面积：89㎡" passes "89" to the area
            // parser.
            if (FFHelper.TrySubString1(main, "面积：", "㎡", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            string type = string.Empty;
            if (FFHelper.TrySubString1(main, "户型：", "</span>", out type))
            {
                PerDataExtracter.TryParseHouseType1(type, ref data);
            }

            string floor = string.Empty;
            if (FFHelper.TrySubString1(main, "楼层：", "</span>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }


            // area_name is reused below for the address; each successful match overwrites it
            // before it is stored.
            string area_name = string.Empty;
            if (FFHelper.TrySubString1(main, "区域：", "</span>", out area_name))
            {
                data.Wymc = FFHelper.ClearHTML(area_name);
            }

            if (FFHelper.TrySubString1(main, "地址：", "</span>", out area_name))
            {
                data.Address = FFHelper.ClearHTML(area_name);
            }

            string people = string.Empty;
            // This takes the text from the dp-tel class attribute up to the next '<', which still
            // starts with the rest of the opening tag.
            if (FFHelper.TrySubString1(main, "\"dp-tel\"", "<", out people))
            {
                // Everything after the first '>' is the element's first text run, e.g. "Contact
                // 0535-123 456" from `"dp-tel">Contact 0535-123 456<`.
                if (FFHelper.TrySubString1(people, ">", "", out people))
                {
                    // The number is read as the first run of digits, dashes and spaces of that
                    // text and kept as text, so separators and a leading zero survive.
                    data.CustomerData.CustomerTel = Regex.Match(people, @"\d[\d -]*").Value.TrimEnd(' ', '-');
                    // The contact name comes from the same text with the matched number passed to
                    // ClearStrings; when the text has no digit, CustomerTel is the empty string.
                    data.CustomerData.Customer = FFHelper.ClearStrings(people, data.CustomerData.CustomerTel);

                }
            }


            // Browser模式特有数据
            if (context.IsBrowser)
            {
                // Fitment, orientation, facilities, description and photos are read only in
                // browser mode; the photos need context.HtmlDocument.
                string decorate = string.Empty;
                if (FFHelper.TrySubString1(main, "装修情况：", "</span>", out decorate))
                {
                    data.FitmentType = FFHelper.ClearHTML(decorate);
                }

                string orientation = string.Empty;
                if (FFHelper.TrySubString1(main, "朝向：", "</span>", out orientation))
                {
                    data.HouseOri = FFHelper.ClearHTML(orientation);
                }

                string building = string.Empty;
                if (FFHelper.TrySubString1(main, "配套设施：", "</dd>", out building))
                {
                    building = FFHelper.ClearHTML(building);
                    // Tags are stripped before splitting on ASCII commas, so no markup ends up in
                    // the items; pieces are not trimmed and empty pieces are kept, so "a,,b" adds
                    // three entries.
                    data.RentData.HouseHave.AddRange( building.Split(',') );
                }

                string content = string.Empty;
                // The description is searched in the whole page, not in main; the next step drops
                // the rest of the opening tag up to its first '>'.
                if (FFHelper.TrySubString1(context.Html, "\"p10 f12 lh24\"", "</dd>", out content))
                {
                    if (FFHelper.TrySubString1(content, ">", "", out content))
                    {
                        data.Content = FFHelper.ClearHTML(content);
                    }
                }

                HtmlElement pic = null;
                // Only the first dd with class "p10 f12 tc" is used, and each img src inside it is
                // made absolute against the page URL.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "dd", "p10 f12 tc", ref pic))
                {
                    foreach (HtmlElement imgTag in pic.GetElementsByTagName("img"))
                    {
                        HouseImage img = new HouseImage();
                        img.Image = FFHelper.GetAbsoluteUrl(imgTag.GetAttributeString("src"), context.PageUrl);
                        data.AddPictureByHouseImage(img);
                    }
                }
            }
        }
     

    }
    #endregion

    #region qufu123

    /// <summary>
    /// 曲阜网
    /// 
    /// http://www.qufu123.com/
    /// </summary>
    public class Qufu123Spider : Spider
    {
        /// <summary>
        /// This encoding is stored in _encode and is used again by GetInfo when the detail page is
        /// loaded.
        /// </summary>
        public Qufu123Spider(SpiderKey spiderKey) : base(spiderKey)
        {
            _encode = Encoding.GetEncoding("gb2312");
        }

        /// <summary>
        /// The base setup runs first; only rent and sell get a start URL here, so other types keep
        /// whatever the base set.
        /// </summary>
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);

            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://www.qufu123.com/house/cz.asp?source=1";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.qufu123.com/house/cs.asp?zjid=0";
                    break;
            }
        }

        /// <summary>
        /// Types other than rent and sell throw, so a spider key must carry one of those two.
        /// </summary>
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

        /// <summary>
        /// The next URL is derived from the current URL's "page" query parameter through
        /// Listpagers.GetNextPageUrl with the argument 1.
        /// </summary>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            string s = Listpagers.GetNextPageUrl(listpager.CurrPageUrl,"page",1);
            return s;
        }

        /// <summary>
        /// Each ul with class "list_body" is one listing, and its layout is read by position: li
        /// index 1 holds the time and li index 5 holds the title link.
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> list = new List<RemindHouseInfo>();
            foreach (HtmlElement table in listpager.CurrPageHtmlDoc.GetElementsByTagName("ul"))
            {
                if (!FFHelper.EqualsString(table.CssClass, "list_body")) continue;

                List<HtmlElement> li_s = table.GetElementsByTagName("li");
                HtmlElement div_t = li_s[1];//time
                HtmlElement div_l = li_s[5];//title
                HtmlElement a = null;
                if (OpenlabHtmlHelper.TryGetTopHtmlElement(div_l, "a", ref a))
                {
                    RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                    info.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href").Trim(), listpager.CurrPageUrl);
                    info.Title = a.Text;
                    string s = string.Empty;
                    // The time is the text between the first '>' and the next '<' of that li, i.e.
                    // its first text run; only listings whose time parses are added, so undated
                    // rows are dropped.
                    if (FFHelper.TrySubString1(div_t.HTML, ">", "<", out s))
                    {
                        if (PerDataExtracter.TryParseTime(s, ref info))
                            list.Add(info);
                    }
                }

            }
            return list;
        }

        /// <summary>
        /// Sell listings use a different markup: a ul with class "list hlist", a title li with
        /// class "w-title", and the title taken from the link's title attribute rather than its
        /// text.
        /// </summary>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> list = new List<RemindHouseInfo>();
            foreach(HtmlElement ul in listpager.CurrPageHtmlDoc.GetElementsByTagName("ul"))
            {
                if(!FFHelper.EqualsString(ul.CssClass,"list hlist")){
                    continue;
                }
                HtmlElement li = null;
                if(OpenlabHtmlHelper.TryGetHtmlElement(ul,TryGetHEByTagEnum.Class,"li","w-title",ref li))
                {
                    HtmlElement a = null;
                    if(OpenlabHtmlHelper.TryGetTopHtmlElement(li,"a",ref a))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        info.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href").Trim(),listpager.CurrPageUrl);
                        info.Title = a.GetAttributeString("title");
                        HtmlElement li_time = null;
                        // Both class strings are tried for the time li, the combined "w-utime
                        // c_red3" first, so either form of the time cell is accepted.
                        if (OpenlabHtmlHelper.TryGetHtmlElement(ul, TryGetHEByTagEnum.Class, "li", "w-utime c_red3", ref li_time)
                            || OpenlabHtmlHelper.TryGetHtmlElement(ul, TryGetHEByTagEnum.Class, "li", "w-utime", ref li_time))
                        {
                            if (PerDataExtracter.TryParseTime(li_time.Text, ref info))
                                list.Add(info);
                        }

                    }
                }
            }
            return list;
        }

        /// <summary>
        /// The detail page is loaded from info.PageURL with _encode, parsed into a fresh HouseData,
        /// and copied into the same info object, which is then returned.
        /// </summary>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            
            Qufu123SpiderForBrowser.GetData(context, data);

            RemindHouseInfo.Adapter(data, ref info);

            return info;
        }
    }
#endregion

    #region nhaidu
    /// <summary>
    /// 
    /// http://www.nhaidu.com/
    /// 
    /// </summary>
    public class NhaiduSpider : Spider
    {
        /// <summary>
        /// No encoding is set here, so _encode keeps whatever value the base constructor gives it.
        /// </summary>
        public NhaiduSpider(SpiderKey spiderKey) : base(spiderKey) { }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // RootUrl is the base for resolving both listing links and the next-page link.
            listpager.RootUrl = "http://house.nhaidu.com/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                   // Query values are URL-encoded with _encode: mo_identity is "房东" (landlord),
                   // searchbtn is "搜索" (search), and mo_subject is the keyword, or an empty value
                   // when the key has none.
                   listpager.ListPageStartUrl = string.Format(
                           "http://house.nhaidu.com/m.php?name=renthouse&mo_identity={0}&searchbtn={1}&mo_subject={2}",
                           HttpUtility.UrlEncode("房东", _encode),
                           HttpUtility.UrlEncode("搜索", _encode),
                           string.IsNullOrEmpty(listpager.Key.Keyword) ? "" : HttpUtility.UrlEncode(listpager.Key.Keyword,_encode)
                           );
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = string.Format(
                            "http://house.nhaidu.com/m.php?name=oldhouse&mo_identity={0}&searchbtn={1}&mo_subject={2}",
                            HttpUtility.UrlEncode("房东", _encode),
                            HttpUtility.UrlEncode("搜索", _encode),
                            string.IsNullOrEmpty(listpager.Key.Keyword) ? "" : HttpUtility.UrlEncode(listpager.Key.Keyword, _encode)
                           );
                    break;
            }
        }

        /// <summary>
        /// The first anchor whose text is "下一页" (next page) gives the next URL, resolved against
        /// RootUrl; when no such link exists the method returns an empty string.
        /// </summary>
        protected override string GetNextPageUrl(Listpager listpager)
        {
            string url = string.Empty;

            foreach (HtmlElement a in listpager.CurrPageHtmlDoc.GetElementsByTagName("a"))
            {
                if (FFHelper.EqualsString(a.Text, "下一页"))
                {
                    url = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href"), listpager.RootUrl);
                    break;
                }
            }
            return url;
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
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        /// <summary>
        /// Inside the table with id categoryTabs-1, each div whose class contains "renthouse" or
        /// "oldhouse" is one listing, so this one method also serves sell lists. The title and link
        /// come from the first a of the first h3, and the time from the first nested div whose
        /// class contains "dateline".
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            // The capacity of 175 only preallocates the list and does not limit how many items are
            // added.
            List<RemindHouseInfo> list = new List<RemindHouseInfo>(175);
            HtmlElement table = null;

            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Id, "table", "categoryTabs-1", ref table))
            {
                foreach (HtmlElement tr in table.GetElementsByTagName("div"))
                {
                    if (!(FFHelper.ContainsString(tr.GetAttributeString("class"), "renthouse")
                        || FFHelper.ContainsString(tr.GetAttributeString("class"), "oldhouse")))
                        continue;

                    HtmlElement h3 = null;
                    if (!OpenlabHtmlHelper.TryGetTopHtmlElement(tr, "h3", ref h3))
                        continue;
                    HtmlElement a = null;
                    if (!OpenlabHtmlHelper.TryGetTopHtmlElement(h3, "a", ref a))
                        continue;

                    RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                    info.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
                    info.Title = a.Text.Trim();

                    HtmlElement div = null;
                    foreach (HtmlElement div2 in tr.GetElementsByTagName("div"))
                    {
                        if (FFHelper.ContainsString(div2.GetAttributeString("class"), "dateline"))
                        {
                            div = div2;
                            break;
                        }
                    }

                    // Listings with no dateline div, or whose date text does not parse, are left
                    // out of the result.
                    if (div != null)
                    {
                        if (PerDataExtracter.TryParseTime(div.Text, ref info))
                            list.Add(info);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Sell pages reuse the rent parser, whose class filter already accepts "oldhouse" entries.
        /// </summary>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> list = GetRentResults(listpager);
            return list;
        }

        /// <summary>
        /// The detail page is parsed by NhaiduSpiderForBrowser.GetData into a new HouseData, and
        /// Adapter merges it into the passed info.
        /// </summary>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            NhaiduSpiderForBrowser.GetData(context, data);

            RemindHouseInfo.Adapter(data, ref info);
            
            return info;
        }
    }

    #endregion

    #region gaogulou
    /// <summary>
    /// 
    /// http://www.gaogulou.com/forum.php
    /// 
    /// </summary>
    public class GaogulouSpider : Spider
    {
        /// <summary>
        /// GB2312 is set as _encode, and GetInfo reads detail pages with it.
        /// </summary>
        public GaogulouSpider(SpiderKey spiderKey) : base(spiderKey) 
        {
            _encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    // Rent and sell lists are the same forum listing filtered by sortid 5 or 8;
                    // the trailing page=1 is the parameter that GetNextPageUrl steps.
                    listpager.ListPageStartUrl = "http://www.gaogulou.com/forum.php?mod=forumdisplay&fid=278&sortid=5&searchoption[46][value]=1&searchoption[46][type]=radio&sortid=5&filter=sortid&page=1";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.gaogulou.com/forum.php?mod=forumdisplay&fid=278&sortid=8&searchoption[46][value]=1&searchoption[46][type]=radio&sortid=8&filter=sortid&page=1";
                    break;
            }
        }

        /// <summary>
        /// The next URL is derived from the current URL's "page" parameter through
        /// Listpagers.GetNextPageUrl with the argument 1.
        /// </summary>
        protected override string GetNextPageUrl(Listpager Listpager)
        {
            string s = Listpagers.GetNextPageUrl(Listpager.CurrPageUrl,"page",1);
            return s;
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
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        /// <summary>
        /// In the table with id threadlisttableid, each tr holding an anchor with class "s xst" is
        /// one thread; rows without it, such as header rows, are skipped.
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> list = new List<RemindHouseInfo>(175);
            HtmlElement thread_table = null;

            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Id, "table", "threadlisttableid", ref thread_table))
            {
                foreach (HtmlElement tr in thread_table.GetElementsByTagName("tr"))
                {
                    HtmlElement div_a = null;
                    if (!OpenlabHtmlHelper.TryGetHtmlElement(tr, TryGetHEByTagEnum.Class, "a", "s xst", ref div_a))
                        continue;

                    RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                    info.PageURL = FFHelper.GetAbsoluteUrl(div_a.GetAttributeString("href", string.Empty).Trim(), listpager.CurrPageUrl);
                    info.Title = div_a.Text;

                    string s = string.Empty;
                    // When "extra=" occurs in the link, only the part before it is kept, so one
                    // thread reached from different list pages gives the same URL.
                    if (FFHelper.TrySubString1(info.PageURL, "", "extra=", out s))
                    {
                        info.PageURL = s;
                    }

                    HtmlElement tdtime = null;
                    // The time is the text of the first em in the first td with class "by"; rows
                    // lacking either are skipped, and rows whose time does not parse are not
                    // added.
                    if (!OpenlabHtmlHelper.TryGetHtmlElement(tr, TryGetHEByTagEnum.Class, "td", "by", ref tdtime))
                        continue;
                    HtmlElement time = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(tdtime, "em", ref time))
                    {
                        if (PerDataExtracter.TryParseTime(time.Text, ref info))
                            list.Add(info);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Sell lists share the rent parser because both sortid views use the same thread table.
        /// </summary>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> list = GetRentResults(listpager);
            return list;
        }

        /// <summary>
        /// The thread page is parsed by GaogulouSpiderForBrowser.GetData and merged into info
        /// through Adapter.
        /// </summary>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            GaogulouSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            
            return info;
        }

    }
    #endregion

    #region zzfcw

    /// <summary>
    /// 
    /// http://www.zzfcw.com.cn/
    /// </summary>
    public class ZzfcwHouseSpider : Spider
    {
        /// <summary>
        /// GB2312 is set as _encode for the detail page load in GetInfo.
        /// </summary>
        public ZzfcwHouseSpider(SpiderKey spiderKey) : base(spiderKey) 
        {
            _encode = System.Text.Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // RootUrl is the base used to make each listing href absolute.
            listpager.RootUrl = "http://www.zzfcw.com.cn/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.Rent:
                    listpager.ListPageStartUrl = "http://www.zzfcw.com.cn/rent/list.php?typeid=0";
                    break;
                case SpiderType.Sell:
                    listpager.ListPageStartUrl = "http://www.zzfcw.com.cn/sell/list.php?typeid=0";
                    break;
            }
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

        /// <summary>
        /// The table with id FyList only has to exist for the scan to run; rows are then taken from
        /// every tr in the whole document, and rows without an anchor are skipped.
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> list = new List<RemindHouseInfo>();
            HtmlElement maindiv = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Id, "table", "FyList", ref maindiv))
            {
                foreach (HtmlElement dl in listpager.CurrPageHtmlDoc.GetElementsByTagName("tr"))
                {
                    HtmlElement a = null;
                    if( !OpenlabHtmlHelper.TryGetTopHtmlElement(dl, "a", ref a))
                    {
                        continue;
                    }
                    RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                    // A missing href becomes "" before it is resolved against RootUrl.
                    info.PageURL = FFHelper.GetAbsoluteUrl(a.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                    info.Title = a.Text;
                    List<HtmlElement> tds = dl.GetElementsByTagName("td");
                    // The date is fixed at column index 5, so rows with fewer than six cells are
                    // skipped.
                    if (tds.Count > 5 && PerDataExtracter.TryParseTime(tds[5].Text, ref info))
                        list.Add(info);
                }
            }
            return list;
        }

        /// <summary>
        /// Sell list pages are parsed exactly like rent list pages.
        /// </summary>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            return GetRentResults(listpager);
        }

        /// <summary>
        /// The detail page is parsed by ZzfcwSpiderForBrowser.GetData and merged into info through
        /// Adapter.
        /// </summary>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            ZzfcwSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }

    #endregion


    #region wfinfo

    /// <summary>
    /// http://www.wfinfo.cn/
    /// </summary>
    public class WfinfoSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Both entry points run the same parse, and the kind is then decided from the page URL.
        /// </summary>
        public override void GetSellData(WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetRentData(WebBrowser browser)
        {
            GetData(browser);
        }

        public void GetData(WebBrowser browser)
        {
            // This site is read as UTF-8, unlike the GB2312 sites above.
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }

        /// <summary>
        /// A URL containing "chuzhu" marks a rent page, and any other URL is treated as a sale,
        /// e.g. ".../chuzhu/123.html" gives Rent.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            if (context.PageUrl.Contains("chuzhu"))
                data.DataType = HouseDataType.Rent;
            else
                data.DataType = HouseDataType.Sell;

            //主要
            string table1 = string.Empty;
            // Most labels are searched only inside this slice between the "position" and "bh"
            // class attribute strings.
            FFHelper.TrySubString1(context.Html, "\"position\"", "\"bh\"", out table1);

            string pirce = string.Empty;
            // "价格：" (price) is tried first, and "租金：" (rent) only when the first label is missing;
            // both values end at </span>.
            if (FFHelper.TrySubString1(table1, "价格：", "</span>", out pirce))
            {
                PerDataExtracter.TryParsePrice(pirce, ref data);
            }
            else if(FFHelper.TrySubString1(table1, "租金：", "</span>", out pirce)){
                PerDataExtracter.TryParsePrice( pirce, ref data);
            }

            string area = string.Empty;
            if (FFHelper.TrySubString1(table1, "面积：", "</td>", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            string room = string.Empty;
            if (FFHelper.TrySubString1(table1, "房型：", "</td>", out room))
            {
                PerDataExtracter.TryParseHouseType1(room, ref data);
            }

            string area_name = string.Empty;
            // area_name is reused for the region and the location; each match overwrites it before
            // it is stored.
            if (FFHelper.TrySubString1(table1, "小区：", "</td>", out area_name))
            {
                data.AreaName = FFHelper.ClearHTML(area_name);
            }
            if (FFHelper.TrySubString1(table1, "区域：", "</td>", out area_name))
            {
                data.Wymc = FFHelper.ClearHTML(area_name);
            }
            if (FFHelper.TrySubString1(table1, "地段：", "</td>", out area_name))
            {
                data.Address = FFHelper.ClearHTML(area_name);
            }

            string people = string.Empty;
            // The contact name is searched in the whole page, taking the first occurrence of a
            // quoted "name" string, and the text after the next '>' up to '<' becomes the name.
            if (FFHelper.TrySubString1(context.Html, "\"name\"", "<", out people))
            {
                if (FFHelper.TrySubString1(people, ">", "", out people))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(people);
                }
            }

            //电话
            string phone = string.Empty;
            // The phone is searched only inside table1, and its text is taken the same way as the
            // name.
            if (FFHelper.TrySubString1(table1, "\"tel\"", "<", out phone))
            {
                if (FFHelper.TrySubString1(phone, ">", "", out phone))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(phone);
                }
            }


            // Browser模式特有数据
            if (context.IsBrowser)
            {
                HtmlElement strh2_tag = null;
                // The title is the first h3 under the first div with class "right"; strh2_tag is
                // reused as the target of the inner lookup.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class,"div","right", ref strh2_tag))
                {
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(strh2_tag, "h3", ref strh2_tag))
                    {
                        data.Title = strh2_tag.Text;
                    }
                }

                string build_floor = string.Empty;
                if (FFHelper.TrySubString1(table1, "楼层：", "</td>", out build_floor))
                {
                    PerDataExtracter.TryParseHouseFloor(build_floor, ref data);
                }

                string buildclassName = string.Empty;
                if (FFHelper.TrySubString1(table1, "装修：", "</td>", out buildclassName))
                {
                    data.FitmentType = FFHelper.ClearHTML(buildclassName);
                }

                string time = string.Empty;
                if (FFHelper.TrySubString1(table1, "房龄：", "</td>", out time))
                {
                    // House age is converted from the text by PerDataExtracter.ParseHouseYear
                    // instead of being stored as raw text.
                    data.HouseAge = PerDataExtracter.ParseHouseYear(time);
                }

                string cr = string.Empty;
                if (FFHelper.TrySubString1(table1, "朝向：", "</td>", out cr))
                {
                    data.HouseOri = FFHelper.ClearHTML(cr);
                }

                string pz = string.Empty;
                // The configuration and infrastructure cells are both appended to HouseHave. Each
                // is split on spaces with empty pieces removed, and neither is passed through
                // ClearHTML first.
                if (FFHelper.TrySubString1(context.Html, "房屋配置：", "</td>", out pz))
                {
                    data.RentData.HouseHave.AddRange(pz.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                }
                if (FFHelper.TrySubString1(context.Html, "基础设施：", "</td>", out pz))
                {
                    data.RentData.HouseHave.AddRange(pz.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                }

       
                HtmlElement bz = null;
                // The description is the inner HTML of the div with class "bd" inside the div with
                // class "bh", so it is stored as HTML and not as plain text.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class,"div","bh", ref bz))
                {
                    if (OpenlabHtmlHelper.TryGetHtmlElement(bz, TryGetHEByTagEnum.Class, "div", "bd", ref bz))
                    {
                        data.Content = bz.HTML;
                    }
                }

                HtmlElement pic = null;
                // Only the img elements inside the photo block are added.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "div", "bd picZS", ref pic))
                {
                    List<HtmlElement> ims = pic.GetElementsByTagName("img");
                    foreach (HtmlElement img in ims)
                    {
                        HouseImage houseImage = new HouseImage();
                        // A missing src becomes "" before it is made absolute against the page
                        // URL.
                        houseImage.Image = img.GetAttributeString("src", "");
                        houseImage.Image = FFHelper.GetAbsoluteUrl(houseImage.Image, context.PageUrl);
                        data.AddPictureByHouseImage(houseImage);
                    }
                }
            }
        }
    }
    #endregion
}
