/*
 * Fills a HouseData record for one listing page by cutting labelled substrings out of the page
 * HTML and handing each piece to PerDataExtracter or FFHelper. Both browser overrides go to the
 * instance GetData, which wraps the browser in a UTF-8 CollectContext and calls the static GetData
 * with itself as the target. The static method isolates a basic-info block first, then reads each
 * field from that block or from the whole page; a field whose markers are missing keeps its
 * earlier value. Several fields, including the description and photos taken from the parsed
 * HtmlDocument, are only read when context.IsBrowser is true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class EsfxxSpiderForBrowser : HouseData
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
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }

        /// <summary>
        /// Static so that a caller holding only a CollectContext and a separate HouseData can reuse
        /// the extraction. The data type is decided from the page URL, not from whether GetRentData
        /// or GetSellData was called.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            //类型
            if (FFHelper.ContainsString(context.PageUrl, "rent"))
            {
                // A URL containing "rent" marks a rental; every other URL, including one with no
                // type marker, is treated as 二手房.
                data.DataType = HouseDataType.租房;
            }
            else
            {
                data.DataType = HouseDataType.二手房;
            }

            //标题
            string title = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "<h3>", "</h3>", out title))
            {
                data.Title = FFHelper.ClearHTML(title);
            }
            //基本信息
            string sBasicInfo = string.Empty;
            // Price, area, house type, detailed address and build year are looked up inside this
            // block only, while floor, the location path, contact details and fitment are searched
            // across the whole page.
            FFHelper.TrySubString1(context.Html, "\"esf_info\"", "\"desc\"", out sBasicInfo);

            //价格
            string price = string.Empty;
            if (FFHelper.TrySubString1(sBasicInfo, "金：", "</span>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            // Both price labels are tried; when a page has both, the sale-price parse runs second,
            // after the rent one.
            if (FFHelper.TrySubString1(sBasicInfo, "价：", "</span>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            //面积
            string area = string.Empty;
            // Area text runs from the label to the first "平", so the unit is cut off before
            // TryParseBuildArea sees it.
            if (FFHelper.TrySubString1(sBasicInfo, "积：", "平", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            //户型
            string sHouseType = string.Empty;
            if (FFHelper.TrySubString1(sBasicInfo, "型：", "</span>", out sHouseType))
            {
                PerDataExtracter.TryParseHouseType1(sHouseType, ref data);
            }

            //楼层
            string floor = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "层：", "</span>", out floor))
            {
                // The "共" separator is turned into "/" so that text such as "3共6" reaches
                // TryParseHouseFloor as "3/6".
                floor = floor.Replace("共", "/");
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }

            //地区
            string address = string.Empty;
            List<string> linkList = null;
            if (FFHelper.TrySubString1(context.Html, "\"path\"", "</div>", out address))
            {
                // Breadcrumb links are taken by position. With five or more links, indexes 2, 3
                // and 4 fill Wymc, CommName and AreaName; with three links only Wymc is set, and
                // with two or fewer none is.
                linkList = FFHelper.SplitByHtmlElement(address, "a");
                if (linkList.Count > 2)
                {
                    data.Wymc = linkList[2];
                }
                if (linkList.Count > 3)
                {
                    data.CommName = linkList[3];
                }
                if (linkList.Count > 4)
                {
                    data.AreaName = linkList[4];
                }
            }
            //详细地址
            if (FFHelper.TrySubString1(sBasicInfo, "址：", "</li>", out address))
            {
                address = FFHelper.ClearHTML(address);
                // Anything from the full-width opening parenthesis onward is dropped, keeping only
                // the text before it.
                if (FFHelper.ContainsString(address, "（"))
                {
                   FFHelper.TrySubString1(address, "", "（", out address);
                }
                data.Address = address;
            }

            //联系人
            string customer = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"jr_info\"", "</dd>", out customer))
            {
                if (FFHelper.TrySubString1(customer, "<span>", "</span>", out customer))
                {
                    customer = FFHelper.ClearHTML(customer);
                    data.CustomerData.Customer = customer;
                }
            }
            //电话
            if (FFHelper.TrySubString1(context.Html, "\"jr_info\"", "</dd>", out customer))
            {
                if (FFHelper.TrySubString1(customer, "手机：", "</strong>", out customer))
                {
                    customer = FFHelper.ClearHTML(customer);
                    data.CustomerData.CustomerTel = customer;
                }
            }

            if (context.IsBrowser)
            {
                //房龄
                string houseAge = string.Empty;
                if (FFHelper.TrySubString1(sBasicInfo, "年代：", "年", out houseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAge);
                }

                //装修类型
                string fitmentType = string.Empty;
                if (FFHelper.TrySubString1(context.Html, "修：", "</span>", out fitmentType))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitmentType);
                }

                //详细信息
                HtmlElement divContent = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.AttributeValue, "div", "mbody", ref divContent))
                {
                    // Content keeps the element's raw HTML, not plain text.
                    data.Content = divContent.HTML;
                }

                //图片
                HtmlElement divImgParent = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.AttributeValue, "div", "house_look", ref divImgParent))
                {
                    // Every img under the house_look div is turned into a HouseImage by
                    // PerDataExtracter and added in document order.
                    foreach (HtmlElement item in divImgParent.GetElementsByTagName("img"))
                    {
                        HouseImage img = PerDataExtracter.ParseHouseImageByImageHtmlElement(item);
                        data.AddPictureByHouseImage(img);
                    }
                }
            }
        }
    }
}
