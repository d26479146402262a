/*
 * Holds a list-page crawler and a detail-page extractor. F0731fdcSpider sets a fixed root and a
 * per-type start URL, and it follows each page's next-page link. It collects RemindHouseInfo
 * entries from the "item" divs in the list container. For each entry, F0731fdcSpiderForBrowser's
 * static GetData fills a HouseData, which RemindHouseInfo.Adapter then takes together with the
 * entry. SyhfwSpiderForBrowser follows the browser-extractor pattern: both overrides decode the
 * page as gb2312 and call its static GetData, which cuts labelled fields out of the HTML into a
 * HouseData.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Openlab.Utils;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class F0731fdcSpider : Spider
    {
        public F0731fdcSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);

            // RootUrl is set for every spider type, but ListPageStartUrl only for rent and sale.
            listpager.RootUrl = "http://esf.0731fdc.com/";

            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租二手房:
                    listpager.ListPageStartUrl = "http://esf.0731fdc.com/rent/s/3________/o/___";
                    break;
                case SpiderType.出售二手房:
                    listpager.ListPageStartUrl = "http://esf.0731fdc.com/sale/s/3________/o/___";
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            string URL = string.Empty;
            // The next page is the first anchor whose text contains "下一页". When no such anchor
            // exists, the method returns string.Empty.
            foreach (HtmlElement he in listpager.CurrPageHtmlDoc.GetElementsByTagName("a"))
            {
                if (FFHelper.ContainsString(he.Text, "下一页"))
                {
                    URL = FFHelper.GetAbsoluteUrl(he.GetAttributeString("href", ""), listpager.RootUrl);
                    break;
                }
            }
            return URL;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租二手房:
                    return this.GetRentResults(listpager);
                case SpiderType.出售二手房:
                    return this.GetSellResults(listpager);
                default:
                    // Any type other than rent and sale throws ArgumentException.
                    throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            // Capacity is preset to 55 * 3 + 20 = 185 entries; the list still grows if a page
            // yields more.
            List<RemindHouseInfo> infoList = new List<RemindHouseInfo>(55 * 3 + 20);

            HtmlElement divListSales = null;
            // The sale container class is looked up first, and the rent one only if the sale one
            // is absent, which lets one method serve both list kinds. If neither exists, the list
            // stays empty.
            if (!OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.AttributeValue, "div", "list-cont list-sale-cont", ref divListSales))
            {
                OpenlabHtmlHelper.TryGetHtmlElement(listpager.CurrPageHtmlDoc, TryGetHEByTagEnum.AttributeValue, "div", "list-cont list-rent-cont", ref divListSales);
            }
            if (divListSales != null)
            {
                foreach (HtmlElement item in divListSales.GetElementsByTagName("div"))
                {
                    // Only divs whose class is exactly "item" are listing rows; nested divs with
                    // other classes are skipped.
                    if (!FFHelper.EqualsString(item.CssClass, "item"))
                        continue;

                    HtmlElement heTitle = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(item, "a", ref heTitle))
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        info.PageURL = FFHelper.GetAbsoluteUrl(heTitle.GetAttributeString("href", string.Empty).Trim(), listpager.RootUrl);
                        // The "[置顶]" pin marker is stripped from the title.
                        info.Title = FFHelper.ClearStrings(heTitle.Text, "[置顶]");

                        HtmlElement divTime = null;
                        if (OpenlabHtmlHelper.TryGetHtmlElement(item, TryGetHEByTagEnum.AttributeValue, "div", "time", ref divTime))
                        {
                            string sTime = string.Empty;
                            // The time is the text after the self-closing tag in the time div, up
                            // to the next '<'. Entries with no time div, no such text or an
                            // unparsable time are not added.
                            if (FFHelper.TrySubString3(divTime.HTML, "/>", "<", out sTime))
                            {
                                if (PerDataExtracter.TryParseTime(sTime, ref info))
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
            List<RemindHouseInfo> infoList = this.GetRentResults(listpager);
            return infoList;
        }
        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // This class's constructor never sets _encode, so the detail page is decoded with
            // whatever encoding the base Spider holds.
            CollectContext context = new CollectContext(info, this._encode);
            HouseData data = new HouseData();
            F0731fdcSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);

            return info;
        }
    }

    public class SyhfwSpiderForBrowser : HouseData
    {
        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }
        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            //类型
            if (FFHelper.ContainsString(context.PageUrl, "rent"))
            {
                data.DataType = HouseDataType.租房;
            }
            else
            {
                data.DataType = HouseDataType.二手房;
            }

            //标题
            string title = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"de_info cf\"", "</h1>", out title))
            {
                if (FFHelper.TrySubString1(title, "<h1>", "", out title))
                {
                    data.Title = FFHelper.ClearHTML(title);
                }
            }

            string sBasicInfo = string.Empty;
            // Price, area, house type, region, estate, address, phone, age, orientation and
            // fitment are looked up in the block between "house_info" and "a_fangyuan". Floor and
            // contact name are searched across the whole page.
            FFHelper.TrySubString1(context.Html, "\"house_info\"", "\"a_fangyuan\"", out sBasicInfo);

            //价格
            string price = string.Empty;
            // Rent ends at "元" and sale price at "万", so the unit is excluded. Both are tried, and
            // when both match the sale parse runs last.
            if (FFHelper.TrySubString1(sBasicInfo, "租金：", "元", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            if (FFHelper.TrySubString1(sBasicInfo, "售价：", "万", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            //面积
            string area = string.Empty;
            if (FFHelper.TrySubString1(sBasicInfo, "面积：", "平", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            //户型
            string sHouseType = string.Empty;
            if (FFHelper.TrySubString1(sBasicInfo, "户型：", 5, "</td>", out sHouseType))
            {
                PerDataExtracter.TryParseHouseType1(sHouseType, ref data);
            }

            //楼层
            string floor = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "楼层：", 5, "</td>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }

            //地区
            string address = string.Empty;
            if (FFHelper.TrySubString1(sBasicInfo, "区域：", 5, "</td>", out address))
            {
                // Wymc has its tags removed along with the province and city words given in the
                // call, leaving the finer region text.
                data.Wymc = FFHelper.ClearHtmlAndStrings(address, "湖北", "省", "十堰市");
            }
            //小区
            if (FFHelper.TrySubString1(sBasicInfo, "小区：", 5, "</td>", out address))
            {
                data.AreaName = FFHelper.ClearHTML(address);
            }
            //详细地址
            if(FFHelper.TrySubString1(sBasicInfo, "地址：", 5, "</td>", out address))
            {
                // The "(地图)" map-link text is removed from the address.
                address = FFHelper.ClearHtmlAndStrings(address, "(地图)");
                data.Address = address;
            }

            //联系信息
            string sContact = string.Empty;
            if (FFHelper.TrySubString1(sBasicInfo, "\"tel\"", "</p>", out sContact))
            {
                // Cutting after the first '>' drops the remaining attributes of the "tel" element
                // before HTML is cleared.
                if (FFHelper.TrySubString1(sContact, ">", "", out sContact))
                {
                    sContact = FFHelper.ClearHTML(sContact);
                    data.CustomerData.CustomerTel = sContact;
                }
            }
            if (FFHelper.TrySubString1(context.Html, "姓名：", "<", out sContact))
            {
                sContact = FFHelper.ClearHTML(sContact);
                data.CustomerData.Customer = sContact;
            }

            if (context.IsBrowser)
            {
                //房龄
                string houseAge = string.Empty;
                if (FFHelper.TrySubString1(sBasicInfo, "房龄：", "年", out houseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAge);
                }

                //朝向
                string houseori = string.Empty;
                if (FFHelper.TrySubString1(sBasicInfo, "朝向：", 5, "</td>", out houseori))
                {
                    houseori = FFHelper.ClearHTML(houseori);
                    // The orientation cell can hold several '|'-separated values. Each piece that
                    // ContainsString accepts for the compass characters is assigned in turn, so
                    // the last such piece wins.
                    string[] houseoris = houseori.Split('|');
                    foreach (string item in houseoris)
                    {
                        if (FFHelper.ContainsString(item, "东", "南", "西", "北"))
                        {
                            data.HouseOri = item;
                        }
                    }
                }

                //装修类型
                string fitmentType = string.Empty;
                if (FFHelper.TrySubString1(sBasicInfo, "装修:", "</td>", out fitmentType))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitmentType);
                }

                //详细信息
                HtmlElement divContent = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.AttributeValue, "div", "FangyuanCon", ref divContent))
                {
                    data.Content = divContent.HTML;
                }

                //图片
                HtmlElement divImgParent = null;
                // Pictures come from the Img1 div. Each img's data-src attribute, not src, is
                // resolved against the page URL into a new HouseImage.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.AttributeValue, "div", "Img1", ref divImgParent))
                {
                    foreach (HtmlElement item in divImgParent.GetElementsByTagName("img"))
                    {
                        HouseImage img = new HouseImage();
                        img.Image = FFHelper.GetAbsoluteUrl(item.GetAttributeString("data-src", string.Empty), context.PageUrl);
                        data.AddPictureByHouseImage(img);
                    }
                }
            }
        }
    }
}
