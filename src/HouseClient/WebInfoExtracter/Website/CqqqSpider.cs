/*
 * Scrapes house listings from esf.cq.qq.com in two stages. List pages yield RemindHouseInfo
 * entries, and each entry's detail page is then parsed into a HouseData. CqqqSpider picks the
 * start URL by SpiderType and pages through results by following the anchor whose text contains
 * "下一页". It keeps a listing row only when its link, title and posting time are all usable. GetInfo
 * hands the detail page to CqqqSpiderForBrowser.GetData and copies the result back with
 * RemindHouseInfo.Adapter. CnywSpiderForBrowser has its own static GetData, which cuts labelled
 * fields out of a page's raw HTML from a WebBrowser read as gb2312 or from another CollectContext.
 */
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Overrides the Spider hooks for this site: the list start URL, the next-page link, list
    /// parsing and detail parsing.
    /// </summary>
    public class CqqqSpider : Spider
    {
        public CqqqSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {}

        protected override void NextpageInit(Listpager listpager)
        {
            // The base setup runs first, so the site values set below are assigned after it and
            // replace anything it put in the same properties.
            base.NextpageInit(listpager);

            // RootUrl is the base against which relative hrefs from list pages are resolved, both
            // for the next-page link and for each listing's URL.
            listpager.RootUrl = "http://esf.cq.qq.com/";
            // Only rental and second-hand sale get a start URL. Any other SpiderType keeps
            // whatever ListPageStartUrl the base left, and GetInfoList rejects it.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.租房:
                    listpager.ListPageStartUrl = "http://esf.cq.qq.com/c=zu&q=v22";
                    break;
                case SpiderType.二手房出售:
                    listpager.ListPageStartUrl = "http://esf.cq.qq.com/c=fang&q=v22";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            string url = string.Empty;
            // Scans every anchor in document order and takes the first whose text contains "下一页",
            // making its href absolute against RootUrl. When no such anchor exists, the empty
            // string is returned.
            foreach (HtmlElement elem in listpager.CurrPageHtmlDoc.GetElementsByTagName("a"))
            {
                if (FFHelper.ContainsString(elem.Text, "下一页"))
                {
                    url = FFHelper.GetAbsoluteUrl(elem.GetAttributeString("href", ""), listpager.RootUrl);
                    break;
                }
            }
            return url;
        }

        /// <summary>
        /// Dispatches by SpiderType. Types other than rental and sale throw an ArgumentException
        /// naming the type.
        /// </summary>
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.租房: return GetRentResults(listpager);
                case SpiderType.二手房出售: return GetSellResults(listpager);
                default:
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        /// <summary>
        /// Walks the div with class house_list; when it is absent, the result is an empty list.
        /// Each dl with class con is one listing. It must contain an h3 whose top anchor gives URL
        /// and title, plus a span with class up holding the posting time.
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>(175);

            HtmlElement listElem = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.Tag_Class, "div", "house_list", out listElem) == true)
            {
                foreach (HtmlElement elem in listElem.GetElementsByTagName("dl"))
                {
                    // dl elements whose class does not match con are skipped.
                    if (FFHelper.EqualsString(elem.GetAttributeString("class", string.Empty), "con") == false)
                    {
                        continue;
                    }
                    HtmlElement h3Elem = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(elem, "h3", out h3Elem))
                    {
                        HtmlElement aElem = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(h3Elem, "a", out aElem))
                        {
                            HtmlElement spanElem = null;
                            if (OpenlabHtmlHelper.TryGetHtmlElement(elem, TryGetHEByTagEnum.Tag_Class, "span", "up", out spanElem))
                            {
                                string href = aElem.GetAttributeString("href", string.Empty);
                                string hreftxt = aElem.Text;
                                string time = spanElem.Text;
                                // Rows with an empty href or empty link text produce no entry.
                                if (!string.IsNullOrEmpty(href) && !string.IsNullOrEmpty(hreftxt))
                                {
                                    // time
                                    RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                                    // Relative hrefs are resolved against RootUrl, and the title
                                    // is trimmed of surrounding whitespace.
                                    info.PageURL = FFHelper.GetAbsoluteUrl(href.Trim(), listpager.RootUrl);
                                    info.Title = hreftxt.Trim();
                                    // The entry is kept only when TryParseTime accepts the span
                                    // text, which it writes into info by ref. A row whose time
                                    // does not parse is dropped.
                                    if (PerDataExtracter.TryParseTime(time, ref info))
                                    {
                                        results.Add(info);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Sale listings are parsed with the same rules as rentals by delegating to GetRentResults.
        /// </summary>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = GetRentResults(listpager);
            return results;
        }

        /// <summary>
        /// Builds a CollectContext from the entry with the spider's encoding and fills a fresh
        /// HouseData through CqqqSpiderForBrowser.GetData. It then copies that data onto info by
        /// ref via RemindHouseInfo.Adapter and returns the same entry.
        /// </summary>
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, _encode);
            HouseData data = new HouseData();
            CqqqSpiderForBrowser.GetData(context, data);
            // adapter
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }

    /// <summary>
    /// HouseData subclass for a live browser page. The sell and rent overrides parse the same way,
    /// filling this instance.
    /// </summary>
    public class CnywSpiderForBrowser : HouseData
    {
        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            // Page text is read as gb2312 before the static parser runs on it.
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        /// <summary>
        /// Fills data by cutting text between fixed labels. Most fields are searched only inside
        /// the propInfoBox segment, while contact name and phone are searched across the whole
        /// page.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            // The type comes from the URL alone: a URL containing "rent" is a rental, and every
            // other URL is a purchase.
            if (context.PageUrl.Contains("rent") == true)
            {
                data.DataType = HouseDataType.租房;
            }
            else
            {
                data.DataType = HouseDataType.买房;
            }

            string propInfoBox = string.Empty;
            // Segment between the quoted propInfoBox and propID markers; price, area, layout,
            // floor, location and the browser-only fields are all looked up within it.
            FFHelper.TrySubString1(context.Html, "\"propInfoBox\"", "\"propID\"", out propInfoBox);
            string title = string.Empty;
            // The title is cut up to the next "<" after propInfoTitle, and then only the text
            // after the first ">" is kept. For example, <h1 id="propInfoTitle">Sunny flat</h1>
            // first gives ">Sunny flat" and then "Sunny flat".
            if (FFHelper.TrySubString1(propInfoBox, "\"propInfoTitle\"", "<", out title))
            {
                if (FFHelper.TrySubString1(title, ">", "", out title))
                {
                    data.Title = title;
                }
            }

            // price
            string strPrice = string.Empty;
            // The "格：" price label is tried first; only when it is missing is the "金：" label used.
            // Either value runs up to the closing em tag.
            if (FFHelper.TrySubString1(propInfoBox, "格：", "</em>", out strPrice))
            {
                PerDataExtracter.TryParsePrice(strPrice, ref data);
            }
            else if (FFHelper.TrySubString1(propInfoBox, "金：", "</em>", out strPrice))
            {
                PerDataExtracter.TryParsePrice(strPrice, ref data);
            }

            // area
            string area = string.Empty;
            // Area, layout and floor each take the text from their label to the end of its li
            // element and leave the parsing to PerDataExtracter.
            if (FFHelper.TrySubString1(propInfoBox, "积：", "</li>", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            // housetype
            string hoseType = string.Empty;
            if (FFHelper.TrySubString1(propInfoBox, "房型：", "</li>", out hoseType))
            {
                PerDataExtracter.TryParseHouseType1(hoseType, ref data);
            }

            // floor
            string hosefloor = string.Empty;
            if (FFHelper.TrySubString1(propInfoBox, "层：", "</li>", out hosefloor))
            {
                PerDataExtracter.TryParseHouseFloor(hosefloor, ref data);
            }

            // 地点
            string strPosition = string.Empty;
            // Wymc is set to the same fixed value for every page, before the location fields are
            // read.
            data.Wymc = "义乌";
            // Estate name and address each come from their own li with tags removed.
            if (FFHelper.TrySubString1(propInfoBox, "小区：", "</li>", out strPosition))
            {
                data.AreaName = FFHelper.ClearHTML(strPosition);
            }
            if (FFHelper.TrySubString1(propInfoBox, "地址：", "</li>", out strPosition))
            {
                data.Address = FFHelper.ClearHTML(strPosition);
            }

            string customer = string.Empty;
            // Contact name is the text after the prop_new_line marker up to the first br, keeping
            // only what follows the first ">", with tags removed.
            if (FFHelper.TrySubString1(context.Html, "\"prop_new_line\"", "<br />", out customer))
            {
                if (FFHelper.TrySubString1(customer, ">", "", out customer))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                }
            }
            string customerTel = string.Empty;
            // The mobile number is preferred. The landline label is read only when no mobile
            // number was found.
            if (FFHelper.TrySubString1(context.Html, "联系手机：", "</li>", out customerTel))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel);
            }
            if (string.IsNullOrEmpty(data.CustomerData.CustomerTel))
            {
                if (FFHelper.TrySubString1(context.Html, "联系电话：", "</li>", out customerTel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel);
                }
            }

            // Fitment, age, orientation, facilities, description and pictures are read only when
            // the context wraps a browser.
            if (context.IsBrowser == true)
            {
                // fitment
                string fitment = string.Empty;
                if (FFHelper.TrySubString1(propInfoBox, "修：", "</li>", out fitment))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitment);
                }
                // HouseAge
                string houseAge = string.Empty;
                if (FFHelper.TrySubString1(propInfoBox, "龄：", "</li>", out houseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAge);
                }
                // dirction
                string dirction = string.Empty;
                if (FFHelper.TrySubString1(propInfoBox, "朝向：", "</li>", out dirction))
                {
                    data.HouseOri = FFHelper.ClearHTML(dirction);
                }
                // have
                string have = string.Empty;
                if (FFHelper.TrySubString1(propInfoBox, "设施：", "</li>", out have))
                {
                    have = FFHelper.ClearHTML(have);
                    // Facilities are split on single spaces and appended, so consecutive spaces
                    // add empty entries.
                    data.RentData.HouseHave.AddRange(have.Split(' '));
                }

                // content
                HtmlElement elem = null;
                // The description div's HTML becomes Content and is reparsed. Each img in it is
                // removed from Content and added as a picture, with its URL made absolute against
                // the page URL.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Tag_Class,
                                                        "div", "propDescValue", out elem))
                {
                    data.Content = elem.HTML;
                    HtmlDocument doc = HtmlDocument.Create(elem.HTML);
                    foreach (HtmlElement h in doc.AllElements)
                    {
                        if (FFHelper.EqualsString(h.Name, "img"))
                        {
                            data.Content = FFHelper.ClearStrings(data.Content, h.HTML);
                            HouseImage houseImage = PerDataExtracter.ParseHouseImageByImageHtmlElement(h);
                            houseImage.Image = FFHelper.GetAbsoluteUrl(houseImage.Image, context.PageUrl);
                            data.AddPictureByHouseImage(houseImage);
                        }
                    }
                }
            }
        }
    }
}
