using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
    public class GyfceSpider : Spider
    {
        public GyfceSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            // The encoding set here is the one GetInfo passes to CollectContext for detail pages.
            this._encode = Encoding.GetEncoding("gb2312");
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);

            listpager.RootUrl = "http://www.gyfce.cn/";
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.租房:
                    // Each start URL carries the site's full search form with page=1. The rental
                    // and sale forms differ in path and in some ranges.
                    listpager.ListPageStartUrl = "http://www.gyfce.cn/rentsearch.php?ly=%B8%F6%C8%CB&fw=&dd=&fx=&hx=&zx=&lc1=-1&lc2=99&mj1=-1&mj2=65535&jg1=-1&jg2=99999999&&fs=&fk=&rq=9999&page=1";
                    break;
                case SpiderType.二手房出售:
                    listpager.ListPageStartUrl = "http://www.gyfce.cn/salesearch.php?ly=%B8%F6%C8%CB&fw=&dd=&fx=&hx=&zx=&lc1=-1&lc2=99&mj1=-1&mj2=65535&jg1=-1&jg2=65535&wn=&xx=&xz=&page=1";
                    break;
            }
        }

        /// <summary>
        /// Unsupported types throw a plain Exception naming the type.
        /// </summary>
        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.租房: return GetRentResults(listpager);
                case SpiderType.二手房出售: return GetSellResults(listpager);
                default:
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        /// <summary>
        /// A rental title joins the link text of li.lidd0 and li.lizx0 with a space; either part
        /// may be missing, but a row with neither is skipped. The link inside li.lirq0 supplies
        /// both the detail URL and the posting time text.
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>();

            HtmlElement rootElem = listpager.CurrPageHtmlDoc.GetElementById("mainn");
            foreach (HtmlElement ulElem in rootElem.GetElementsByTagName("ul"))
            {
                // Rows whose class is neither ul0 nor ul1 are skipped, so rows of both classes are
                // read.
                if (FFHelper.EqualsString(ulElem.CssClass, "ul0") == false && FFHelper.EqualsString(ulElem.CssClass, "ul1") == false)
                {
                    continue;
                }
                string title = string.Empty;
                HtmlElement temp = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(ulElem, TryGetHEByTagEnum.Tag_Class,
                    "li", "lidd0", out temp))
                {
                    HtmlElement elem = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(temp, "a", out elem))
                    {
                        title += elem.Text;
                    }
                }
                if (OpenlabHtmlHelper.TryGetHtmlElement(ulElem, TryGetHEByTagEnum.Tag_Class,
                    "li", "lizx0", out temp))
                {
                    HtmlElement elem = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(temp, "a", out elem))
                    {
                        // With only the lizx0 text present, the title starts with the separating
                        // space; for example, "Decorated" becomes " Decorated".
                        title += " " + elem.Text;
                    }
                }
                if (!string.IsNullOrEmpty(title))
                {
                    // time
                    if (OpenlabHtmlHelper.TryGetHtmlElement(ulElem, TryGetHEByTagEnum.Tag_Class,
                        "li", "lirq0", out temp))
                    {
                        HtmlElement elem = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(temp, "a", out elem))
                        {
                            RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                            info.PageURL = FFHelper.GetAbsoluteUrl(elem.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                            info.Title = title;
                            // The entry is kept only when the lirq0 link text parses as a time.
                            if (PerDataExtracter.TryParseTime(elem.Text, ref info))
                            {
                                results.Add(info);
                            }
                        }
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// A sale title joins anchors 1 to 4 with commas. The URL comes from the first top-level
        /// anchor and the posting time from the last anchor, so each row needs at least five
        /// anchors.
        /// </summary>
        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>();

            HtmlElement rootElem = listpager.CurrPageHtmlDoc.GetElementById("mainn");
            foreach (HtmlElement ulElem in rootElem.GetElementsByTagName("ul"))
            {
                if (FFHelper.EqualsString(ulElem.CssClass, "ul0") == false && FFHelper.EqualsString(ulElem.CssClass, "ul1") == false)
                {
                    continue;
                }
                List<HtmlElement> elems = ulElem.GetElementsByTagName("a");
                // For anchors A0 to A5, the title is "A1,A2,A3,A4" and the time is read from A5.
                string title = elems[1].Text + "," + elems[2].Text + "," + elems[3].Text + "," + elems[4].Text;
                HtmlElement temp = null;
                if (OpenlabHtmlHelper.TryGetTopHtmlElement(ulElem, "a", out temp))
                {
                    RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                    info.PageURL = FFHelper.GetAbsoluteUrl(temp.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                    info.Title = title;
                    if (PerDataExtracter.TryParseTime(elems[elems.Count - 1].Text, ref info))
                    {
                        results.Add(info);
                    }
                }
            }
            return results;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            CollectContext context = new CollectContext(info, this._encode);
            HouseData data = new HouseData();
            GyfceSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }
    }

    public class CzfcwSpiderForBrowser : HouseData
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
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        /// <summary>
        /// Fills data by cutting text between labels in raw HTML. Title, breadcrumb and contact
        /// block are searched across the whole page. Price, area, layout, floor, position and the
        /// phone fallback are searched only in the fangyuan_peizhi segment.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            // The type comes solely from whether the URL contains "rent".
            if (context.PageUrl.Contains("rent") == true)
            {
                data.DataType = HouseDataType.租房;
            }
            else
            {
                data.DataType = HouseDataType.买房;
            }

            string temp = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"FyName\"", "<br />", out temp))
            {
                if (FFHelper.TrySubString1(temp, ">", "", out temp))
                {
                    // Tags and the rental and sale markers are stripped from the title.
                    data.Title = FFHelper.ClearHtmlAndStrings(temp, "[出租]", "[出售]");
                }
            }

            string propInfoBox = string.Empty;
            // Segment from fangyuan_peizhi up to left_biaoti, holding most labelled fields.
            FFHelper.TrySubString1(context.Html, "\"fangyuan_peizhi\"", "\"left_biaoti\"", out propInfoBox);

            // price
            string strPrice = string.Empty;
            // The price is the text between "总价：" and "元".
            if (FFHelper.TrySubString1(propInfoBox, "总价：", "元", out strPrice))
            {
                PerDataExtracter.TryParsePrice(strPrice, ref data);
            }

            // area
            string area = string.Empty;
            if (FFHelper.TrySubString1(propInfoBox, "面积：", "</li>", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            // housetype
            string hoseType = string.Empty;
            if (FFHelper.TrySubString1(propInfoBox, "房型：", "</li>", out hoseType))
            {
                // 房 is rewritten to 室 before parsing; for example, "3房2厅" becomes "3室2厅".
                hoseType = hoseType.Replace("房", "室");
                PerDataExtracter.TryParseHouseType1(hoseType, ref data);
            }

            // floor
            string hosefloor = string.Empty;
            if (FFHelper.TrySubString1(propInfoBox, "楼层：", "</li>", out hosefloor))
            {
                PerDataExtracter.TryParseHouseFloor(hosefloor, ref data);
            }

            // 位置
            string strPosition = string.Empty;
            // Wymc is the third anchor of the PathNav breadcrumb with "租房" and "二手房" removed. With
            // two or fewer anchors, it stays unset.
            if (FFHelper.TrySubString1(context.Html, "\"PathNav\"", "</div>", out strPosition))
            {
                List<string> elems = FFHelper.SplitByHtmlElement(strPosition, "a");
                if (elems.Count > 2)
                {
                    data.Wymc = FFHelper.ClearStrings(elems[2], "租房", "二手房");
                }
            }
            // Position text runs to the next <p>, with markup and "地图" removed, and becomes
            // AreaName.
            if (FFHelper.TrySubString1(propInfoBox, "位置：", "<p>", out strPosition))
            {
                strPosition = FFHelper.ClearHtmlAndStrings(strPosition, "地图");
                data.AreaName = strPosition;
            }

            string customer = string.Empty;
            string customerTel = string.Empty;
            // The Innerborder block is split into p segments. With exactly three, the first is
            // taken as the name and the second as the phone, as they stand. Otherwise each segment
            // is checked for the name and mobile labels, and a later matching segment overwrites
            // an earlier one.
            if (FFHelper.TrySubString1(context.Html, "\"Innerborder\"", "</div>", out customerTel))
            {
                List<string> eles = FFHelper.SplitByHtmlElement(customerTel, "p");
                if (eles.Count == 3)
                {
                    if (eles.Count > 0)
                    {
                        data.CustomerData.Customer = eles[0];
                    }
                    if (eles.Count > 1)
                    {
                        data.CustomerData.CustomerTel = eles[1];
                    }
                }
                else
                {
                    foreach (string e in eles)
                    {
                        if (FFHelper.ContainsString(e, "人："))
                        {
                            data.CustomerData.Customer = FFHelper.ClearHtmlAndStrings(e, "联系人：");
                        }
                        if (FFHelper.ContainsString(e, "机："))
                        {
                            data.CustomerData.CustomerTel = FFHelper.ClearHtmlAndStrings(e, "联系手机：");
                        }
                    }
                }
            }
            // If there is still no phone, the text after the phone.png image up to the next br is
            // used, keeping what follows the first ">".
            if (string.IsNullOrEmpty(data.CustomerData.CustomerTel))
            {
                if (FFHelper.TrySubString1(propInfoBox, "phone.png", "<br />", out customerTel))
                {
                    if (FFHelper.TrySubString1(customerTel, ">", "", out customerTel))
                    {
                        data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel);
                    }
                }
            }

            // When no title was found, Address is used as the title.
            if (string.IsNullOrEmpty(data.Title))
            {
                data.Title = data.Address;
            }
            // Fitment, description and pictures are read only when the context wraps a browser.
            if (context.IsBrowser == true)
            {
                // fitment
                string fitment = string.Empty;
                if (FFHelper.TrySubString1(propInfoBox, "装修：", "</li>", out fitment))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitment);
                }

                // content
                HtmlElement elem = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Tag_Class,
                    "div", "SecondInfoContent", out elem))
                {
                    // Content keeps the SecondInfoContent div's HTML unchanged, markup included.
                    data.Content = elem.HTML;
                }

                // Every img in the div matched by D1pic1 on its name, class or id is added as a
                // picture.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Tag_Name_Class_idLike,
                    "div", "D1pic1", out elem))
                {
                    foreach (HtmlElement imgElem in elem.GetElementsByTagName("img"))
                    {
                        HouseImage houseImage = PerDataExtracter.ParseHouseImageByImageHtmlElement(imgElem);
                        data.AddPictureByHouseImage(houseImage);
                    }
                }
            }
        }
    }
}
