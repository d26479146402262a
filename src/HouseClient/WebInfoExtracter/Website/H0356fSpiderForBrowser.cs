/*
 * Fills a HouseData record from one listing detail page for both sale and rent, through a gb2312
 * CollectContext handed to the static GetData. The listing type comes from the breadcrumb text and
 * the title from the text after the "description" marker. Most other fields come from labelled
 * rows inside the mainL table, each cut up to </tr> or </li>. Floor numbers are parsed into a
 * fresh HouseFloor that replaces data.HouseFloor on every call. Fitment, facilities and
 * description are read only for browser contexts.
 */
using System;
using System.Text;
using HouseClient;
using Openlab.Utils.Html;
using System.Collections.Generic;

namespace HouseClient.WebInfoExtracter.Website
{
    public class H0356fSpiderForBrowser : HouseData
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
            CollectContext collectContext = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(collectContext, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            string preSource = string.Empty;
            // The breadcrumb between the current-location and details markers decides the type:
            // text containing 二手房 means sale, and anything else means rent. If the breadcrumb is
            // not found, DataType keeps its previous value.
            if (FFHelper.TrySubString1(context.Html,
                "当前位置:", "详细内容",
                out preSource))
            {
                if (FFHelper.ContainsString(preSource, "二手房"))
                {
                    data.DataType = HouseDataType.Sell;
                }
                else
                {
                    data.DataType = HouseDataType.Rent;
                }
            }
            string source = string.Empty;

            //<table class="mainL" 
            FFHelper.TrySubString1(context.Html,
                "\"mainL\"", "</table>",
                out source);

            string title = string.Empty;
            if (FFHelper.TrySubString1(context.Html,
                "\"description\"", "/>",
                out title))
            {
                // The title runs from the first '"' after the description marker up to the first
                // full-width colon, and it is stored as is without clearing HTML.
                if (FFHelper.TrySubString1(title,
                    "\"", "：",
                    out title))
                {
                    data.Title = title;
                }
            }

            string priceString = string.Empty;
            if (FFHelper.TrySubString1(source,
                "格：", "</tr>",
                out priceString) ||
            FFHelper.TrySubString1(source,
                "价：", "</tr>",
                out priceString))
            {
                PerDataExtracter.TryParsePrice(priceString, ref data);
            }

            string buildAreaString = string.Empty;
            if (FFHelper.TrySubString1(source,
                "积：", "(",
                out buildAreaString))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaString, ref data);
            }

            string houseTypeString = string.Empty;
            if (FFHelper.TrySubString1(source,
                "型：", "</tr>",
                out houseTypeString))
            {
                PerDataExtracter.TryParseHouseType2(houseTypeString, ref data);
            }

            // Int32.TryParse writes 0 into the field when the text is not a number, so a missing
            // or unreadable floor becomes 0. data.HouseFloor is replaced even when neither label
            // is found.
            HouseFloor floor = new HouseFloor();
            string floorString = string.Empty;
            if (FFHelper.TrySubString1(source,
                "所在楼层：", "</tr>",
                out floorString))
            {
                Int32.TryParse(FFHelper.ClearHTML(floorString), out floor.ProFloor);
            }

            if (FFHelper.TrySubString1(source,
                "总 楼 层：", "</tr>",
                out floorString))
            {
                // A total such as "6+1" is cut before the '+', so FloorNum becomes 6.
                if (floorString.Contains("+"))
                {
                    FFHelper.TrySubString1(floorString,
                    "", "+",
                    out floorString);
                }
                Int32.TryParse(FFHelper.ClearHTML(floorString), out floor.FloorNum);
            }
            data.HouseFloor = floor;

            string districtString = string.Empty;

            if (FFHelper.TrySubString1(source,
                "具体地址：", "</tr>",
                out districtString))
            {
                data.Address = FFHelper.ClearHTML(districtString);
            }

            string customer = string.Empty;
            if (FFHelper.TrySubString1(source,
                "联系人：", "</li>",
                out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }

            string customerTel = string.Empty;

            if (FFHelper.TrySubString1(source,
                "机：", "</li>",
                out customerTel))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel);
            }

            // The landline label is read only when the mobile label produced no number.
            if (string.IsNullOrEmpty(data.CustomerData.CustomerTel))
            {
                if (FFHelper.TrySubString1(source,
                    "电　话：", "</li>",
                    out customerTel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel);
                }
            }

            if (context.IsBrowser)
            {
                string fitmentType = string.Empty;
                if (FFHelper.TrySubString1(source,
                    "装修情况：", "</tr>",
                    out fitmentType))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitmentType);
                }

                string gid = string.Empty;
                if (FFHelper.TrySubString1(source,
                    "配套设施：", "</tr>",
                    out gid))
                {
                    gid = FFHelper.ClearHTML(gid);
                    data.RentData.HouseHave.AddRange(gid.Split(','));

                }

                string content = string.Empty;
                if (FFHelper.TrySubString1(source,
                    "其他说明：", "</tr>",
                    out content))
                {
                    // The fixed notice sentence is removed from the description together with the
                    // HTML.
                    data.Content = FFHelper.ClearHtmlAndStrings(content, "联系我时，请说明是在晋城房产网上看到的，谢谢！");
                }
            }
        }

    }
}
