/*
 * Fills a HouseData from a listing page of another site. The sell and rent overrides both decode
 * the browser page as gb2312 and call the static GetData with this object. The listing type comes
 * from the URL: one containing "outshow" is 二手房, and any other is 租房. Price, area, type, floor,
 * district and address come from the text between "房屋编号" and the next "table"; the community name,
 * contact and mobile come from the whole page. The title is copied from the community name, and
 * fitment, orientation and age are read only for browser contexts.
 */
using System;
using System.Linq;
using System.Text;
using Openlab.Utils.Html;
using HouseClient;
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.Website
{
    public class WlmqfSpiderForBrowser : HouseData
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
            if (context.PageUrl.Contains("outshow"))
            {
                data.DataType = HouseDataType.二手房;
            }
            else
            {
                data.DataType = HouseDataType.租房;
            }

            string housedata = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "房屋编号", "table", out housedata))
            {
                string pricestring = string.Empty;
                // Both price labels are tried; when both match, the second overwrites the first.
                if (FFHelper.TrySubString1(housedata, "金：", "</b>", out pricestring))
                {
                    PerDataExtracter.TryParsePrice(pricestring, ref data);
                }
                if (FFHelper.TrySubString1(housedata, "价：", "</b>", out pricestring))
                {
                    PerDataExtracter.TryParsePrice(pricestring, ref data);
                }

                string areastring = string.Empty;
                if (FFHelper.TrySubString1(housedata, "积：", "</b>", out areastring))
                {
                    PerDataExtracter.TryParseBuildArea(areastring, ref data);
                }

                string hometypestring = string.Empty;
                // The type runs up to a full-width opening parenthesis, so a bracketed note after
                // it is left out.
                if (FFHelper.TrySubString1(housedata, "型：", "（", out hometypestring))
                {
                    PerDataExtracter.TryParseHouseType1(hometypestring, ref data);
                }

                string floorstring = string.Empty;
                if (FFHelper.TrySubString1(housedata, "层：", "<br", out floorstring))
                {
                    PerDataExtracter.TryParseHouseFloor(floorstring, ref data);
                }

                string telstring = string.Empty;
                string orientation = string.Empty;
                string housetype = string.Empty;
                string otherstring = string.Empty;
                // "域：" matches the first label in the block that ends that way.
                if (FFHelper.TrySubString1(housedata, "域：", "<br>", out otherstring))
                {
                    data.Wymc = FFHelper.ClearHTML(otherstring);
                }
                // Searched in the whole page, not in housedata, so it does not depend on the block
                // above being found.
                if (FFHelper.TrySubString1(context.Html, "小区名称：", "<br>", out otherstring))
                {
                    data.AreaName = FFHelper.ClearHTML(otherstring);
                }
                if (FFHelper.TrySubString1(housedata, "地理位置：", "<", out otherstring))
                {
                    data.Address = FFHelper.ClearHTML(otherstring);
                }

            }

            string pepoleInfo = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "人：", "<", out pepoleInfo))
            {
                // The contact is the text after the first "人：" in the page up to '<', with "(",
                // "个人" and ")" removed.
                data.CustomerData.Customer = FFHelper.ClearHtmlAndStrings(pepoleInfo, "(", "个人", ")");
            }

            string telinfo = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "手机：", "</b>", out telinfo))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(telinfo);
            }
            // The title is copied after all parsing, so a page without the community label leaves
            // the title equal to whatever AreaName already held.
            data.Title = data.AreaName;

            if (context.IsBrowser)
            {
                string diff = string.Empty;
                if (FFHelper.TrySubString1(housedata, "装修程度：", "<br", out diff))
                {
                    // "装修" is removed so that only the degree itself is stored.
                    diff = diff.Replace("装修", "");
                    data.FitmentType = FFHelper.ClearHTML(diff);
                }
                string ori = string.Empty;
                // Orientation ends at the first '&' after the label.
                if (FFHelper.TrySubString1(housedata, "向：", "&", out ori))
                {
                    data.HouseOri = FFHelper.ClearHTML(ori);
                }
                string age = string.Empty;
                if (FFHelper.TrySubString1(housedata, "年代：", "<br", out age))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(age);
                }
            }
        }
    }
}
