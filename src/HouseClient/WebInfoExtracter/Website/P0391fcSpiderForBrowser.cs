/*
 * Parses one listing page into a HouseData. The browser overrides share one instance GetData,
 * which wraps the WebBrowser in a GB2312 CollectContext and calls the static GetData. The static
 * method takes the title from the page, then reads most fields by label from an info div slice. It
 * chooses Rent or Sell from which price label appears. The contact is preset to a fixed default
 * and overwritten when a contact label is found. Fitment, year, facilities, description and photos
 * are read only when IsBrowser is set. Facilities, description and photos are looked up across the
 * whole page rather than the slice.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;
using HouseClient;
using System.Windows.Forms;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// http://www.0391fc.com/detail/rent/10404.html
    /// </summary>
    public class P0391fcSpiderForBrowser : HouseData
    {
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
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            string tempHtml = string.Empty;

            // 标题
            if (FFHelper.TrySubString1(context.Html, "\"fang-content\"", "</h1>", out tempHtml))
            {
                if (FFHelper.TrySubString1(tempHtml, "<h1>", "", out tempHtml))
                {
                    data.Title = FFHelper.ClearHTML(tempHtml);
                }
            }

            // 各种价格信息
            string infoHtml = string.Empty;
            // The slice ends at the first "</div>" after the marker, so labels that come after a
            // nested closing div are not searched.
            FFHelper.TrySubString1(context.Html, "\"fang-info\"", "</div>", out infoHtml);
            // 售价
            string salePriceHtml = string.Empty;
            // The rent label '金：' is tried first. Sell is set only when it is missing and the sale
            // label '价：' is present. With neither label, neither DataType nor price is assigned
            // here.
            if (FFHelper.TrySubString1(infoHtml, "金：", "</li>", out salePriceHtml))
            {
                data.DataType = HouseDataType.Rent;

                PerDataExtracter.TryParsePrice(salePriceHtml, ref data);
            }
            else if (FFHelper.TrySubString1(infoHtml, "价：", "</li>", out salePriceHtml))
            {
                data.DataType = HouseDataType.Sell;
                PerDataExtracter.TryParsePrice(salePriceHtml, ref data);
            }
            // 面积
            string areaHtml = string.Empty;
            if (FFHelper.TrySubString1(infoHtml, "积：", "</li>", out areaHtml))
            {
                PerDataExtracter.TryParseBuildArea(areaHtml, ref data);
            }
            // 几室
            string bedroomNumHtml = string.Empty;
            // Layout and floor are read from the same '层：' value. For text 'X（Y）', the layout
            // parser gets 'X' here and the floor parser below gets 'Y'. Without '（' the whole
            // value goes to the layout parser.
            if (FFHelper.TrySubString1(infoHtml, "层：", "</li>", out bedroomNumHtml))
            {
                if (FFHelper.ContainsString(bedroomNumHtml, "（"))
                {
                    FFHelper.TrySubString1(bedroomNumHtml, "", "（", out bedroomNumHtml);
                }
                PerDataExtracter.TryParseHouseType1(bedroomNumHtml, ref data);
            }
            // 楼层
            string houseFloorHtml = string.Empty;
            // Only values with full-width brackets yield a floor; otherwise the floor is not
            // parsed.
            if (FFHelper.TrySubString1(infoHtml, "层：", "</li>", out houseFloorHtml))
            {
                if (FFHelper.TrySubString1(houseFloorHtml, "（", "）", out houseFloorHtml))
                {
                    PerDataExtracter.TryParseHouseFloor(houseFloorHtml, ref data);
                }
            }

            string addressHtml = string.Empty;
            string tempHtml2 = string.Empty;
            // 区域
            if (FFHelper.TrySubString1(infoHtml, "区域：", "</li>", out tempHtml2))
            {
                // This Wymc can be replaced below when the address value starts with a bracketed
                // district.
                data.Wymc = FFHelper.ClearHTML(tempHtml2);
            }
            // 小区
            if (FFHelper.TrySubString1(infoHtml, "小区：", "</li>", out tempHtml2))
            {
                data.AreaName = FFHelper.ClearHTML(tempHtml2);
            }
            // 地址
            if (FFHelper.TrySubString1(infoHtml, "址：", "</li>", out tempHtml2))
            {
                // For '【East】 5 Main Road', Wymc becomes 'East' and Address becomes the cleaned
                // text after '】'. Without the brackets, the whole cleaned value is the address and
                // the region-label Wymc stays.
                if (FFHelper.TrySubString1(tempHtml2, "【", "】", out addressHtml))
                {
                    data.Wymc = FFHelper.ClearHTML(addressHtml);
                    FFHelper.TrySubString1(tempHtml2, "】", "", out tempHtml2);
                    data.Address = FFHelper.ClearHTML(tempHtml2);
                }
                else
                {
                    data.Address = FFHelper.ClearHTML(tempHtml2);
                }
            }
            // 联系人
            data.CustomerData.Customer = "个人";
            // Listings without a '人：' label keep the default contact set just above.
            if (FFHelper.TrySubString1(infoHtml, "人：", "</li>", out tempHtml2))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(tempHtml2);
            }
            // 联系人电话
            if (FFHelper.TrySubString1(infoHtml, "方式：", "</li>", out tempHtml2))
            {
                // The phone is the value of a 'phone=' parameter inside the markup, up to the next
                // double quote. It is stored without tag stripping.
                if (FFHelper.TrySubString1(tempHtml2, "phone=", "\"", out tempHtml2))
                {
                    data.CustomerData.CustomerTel = tempHtml2;
                }
            }

            if (context.IsBrowser)
            {
                // 装修情况
                string fitmentHtml = string.Empty;
                if (FFHelper.TrySubString1(infoHtml, "装修：", "</li>", out fitmentHtml))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitmentHtml);
                }
                // 房龄
                string houseAgeHtml = string.Empty;
                // Only the text before '年' is passed to ParseHouseYear.
                if (FFHelper.TrySubString1(infoHtml, "年份：", "年", out houseAgeHtml))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAgeHtml);
                }
                // 小区配套
                string houseHaveHtml = string.Empty;
                // Both facility lists are searched on the whole page. Each is cleaned, split on
                // ASCII commas and appended, so HouseHave collects items from both.
                if (FFHelper.TrySubString1(context.Html, "配套设施：", "</li>", out houseHaveHtml))
                {
                    houseHaveHtml = FFHelper.ClearHTML(houseHaveHtml);
                    data.RentData.HouseHave.AddRange(houseHaveHtml.Split(','));
                }
                if (FFHelper.TrySubString1(context.Html, "基础设施：", "</li>", out houseHaveHtml))
                {
                    houseHaveHtml = FFHelper.ClearHTML(houseHaveHtml);
                    data.RentData.HouseHave.AddRange(houseHaveHtml.Split(','));
                }
                // 详情
                HtmlElement orgContentElement = null;
                // The lookup matches on the style rather than the class. The fixed width and
                // overflow declarations are then removed from the kept HTML.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,
                    TryGetHEByTagEnum.TagNameWithCssStyle,
                    "div",
                    "houseInfo",
                    ref orgContentElement))
                {
                    data.Content = FFHelper.ClearStrings(orgContentElement.HTML, "width:650px;overflow:hidden;");
                }
                // 相片
                HtmlElement imageDivs = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,
                    TryGetHEByTagEnum.TagNameWithCssClass,
                    "div",
                    "blockLD",
                    ref imageDivs))
                {
                    foreach (HtmlElement ele in imageDivs.GetElementsByTagName("img"))
                    {
                        HouseImage image = new HouseImage();
                        // Each img src is resolved against the page URL, so relative paths become
                        // absolute before the picture is added.
                        image.Image = FFHelper.GetAbsoluteUrl(ele.GetAttributeString("src", ""), context.PageUrl);
                        data.AddPictureByHouseImage(image);
                    }
                }
            }
        }
    }
}
