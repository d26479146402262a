/*
 * Scrapes a house listing page, decoded as gb2312, into a HouseData object. The sell and rent
 * overrides both go through the instance GetData, which builds a CollectContext from the browser
 * and calls the static GetData with this object as the target. The listing kind is decided by
 * which price label appears in the "house_info" block, not by the URL. Area, house type and floor
 * come from that block. Region, estate and address come from the full page, and owner name and
 * phone from the "de_pople" block. Rent type, fitment, orientation, facilities, description and
 * pictures are added only when the context reports a browser source.
 */
using HouseClient;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    // ReSharper disable once InconsistentNaming
    public class GmfdcSpiderForBrowser : HouseData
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
            var context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            string tempStr = string.Empty;

            //标题
            if (FFHelper.TrySubString1(context.Html, "\"pLR10\"", "</h1>", out tempStr))
            {
                if (FFHelper.TrySubString1(tempStr, "<h1>", "", out tempStr))
                {
                    data.Title = FFHelper.ClearHTML(tempStr);
                }
            }

            string info = string.Empty;
            // info holds the block between "house_info" and "de_pople". The price, area, house
            // type, floor, fitment, orientation, facility and rent-type lookups search only this
            // block.
            if (FFHelper.TrySubString1(context.Html, "\"house_info\"", "\"de_pople\"", out info))
            {

            }

            //出售价格/出租价格
            string priceStr = string.Empty;

            // A 租金 label makes the record a rental; failing that, a 售价 label makes it a sale. With
            // neither label, DataType is left unchanged and no price is parsed.
            if (FFHelper.TrySubString1(info, "租金：", "</span>", out priceStr))
            {
                data.DataType = HouseDataType.Rent;
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }
            else if (FFHelper.TrySubString1(info, "售价：", "</span>", out priceStr))
            {
                data.DataType = HouseDataType.Sell;
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }

            //建筑面积
            string buildAreaStr = string.Empty;
            // The area text ends at the 户型 label that follows it, and the whole piece is handed to
            // TryParseBuildArea.
            if (FFHelper.TrySubString1(info, "面积：", "户型", out buildAreaStr))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaStr, ref data);
            }

            //房型
            string houseTypeStr = string.Empty;
            if (FFHelper.TrySubString1(info, "户型：", "</tr>", out houseTypeStr))
            {
                PerDataExtracter.TryParseHouseType1(houseTypeStr, ref data);
            }

            //楼层
            string houseFloorStr = string.Empty;
            if (FFHelper.TrySubString1(info, "楼层：", "</tr>", out houseFloorStr))
            {
                PerDataExtracter.TryParseHouseFloor(houseFloorStr, ref data);
            }

            //位置
            string wymcStr = string.Empty;
            // wymcStr is reused for the region, the estate name and the address. Each is searched
            // in the full page rather than in info.
            if (FFHelper.TrySubString1(context.Html, "区域：", "类型", out wymcStr))
            {
                data.Wymc = FFHelper.ClearHTML(wymcStr);
            }

            //小区名字
            if (FFHelper.TrySubString1(context.Html, "小区：", "</tr>", out wymcStr))
            {
                // A parenthesised suffix on the estate name is dropped, so "Name(extra)" is
                // reduced to "Name".
                if (wymcStr.Contains("("))
                {
                    FFHelper.TrySubString1(wymcStr, "", "(", out wymcStr);
                }
                data.AreaName = FFHelper.ClearHTML(wymcStr);
            }

            //地址
            if (FFHelper.TrySubString1(context.Html, "地址：", "</tr>", out wymcStr))
            {
                // Tags and the "(地图)" link text are removed from the address before it is stored.
                wymcStr = FFHelper.ClearHtmlAndStrings(wymcStr, "(地图)");
                data.Address = wymcStr;
            }

            //业主信息
            string customer = string.Empty;
            // Owner name and phone are read only inside the block from "de_pople" to "clearfix".
            // If that block is missing, CustomerData is left as it was.
            if (FFHelper.TrySubString1(context.Html, "\"de_pople\"", "\"clearfix", out customer))
            {
                //姓名
                string customerName = string.Empty;
                if (FFHelper.TrySubString1(customer, "姓名：", "</li>", out customerName))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customerName);
                }
                string customerTelStr = string.Empty;
                if (FFHelper.TrySubString1(customer, "电话：", "</li>", out customerTelStr))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTelStr);
                }
            }
            //以下为完整抓取数据

            if (context.IsBrowser)
            {
                //合租整租
                if (info.Contains("整租"))
                {
                    // Only the whole-rent case is set. When 整租 is absent, RentType is not touched,
                    // and the check runs for sale listings too.
                    data.RentData.RentType = RentType.Whole;
                }
                //装修情况
                string zh_zhuangxiu = string.Empty;
                // Fitment text runs from the 装修 label up to the next 楼层 label.
                if (FFHelper.TrySubString1(info, "装修：", "楼层", out zh_zhuangxiu))
                {
                    data.FitmentType = FFHelper.ClearHTML(zh_zhuangxiu);
                }

                //朝向
                string houseOriIn = string.Empty;
                if (FFHelper.TrySubString1(info, "朝向：", "</tr>", out houseOriIn))
                {
                    data.HouseOri = FFHelper.ClearHTML(houseOriIn);
                }

                //房源便利设施

                string search2 = string.Empty;
                if (FFHelper.TrySubString1(info, "配套：", "</tr>", out search2))
                {
                    // Facilities are split on single spaces and appended. Consecutive spaces
                    // therefore produce empty entries, and running the method twice on one object
                    // adds the items again.
                    data.RentData.HouseHave.AddRange(search2.Split(' '));
                }


                //描述
                string searchff = null;

                if (FFHelper.TrySubString1(context.Html, "\"FangyuanCon imageauto\"", "</div>", out searchff))
                {
                    // Skips past the first ">", which closes the opening tag of the container,
                    // then strips the remaining HTML.
                    if (FFHelper.TrySubString1(searchff, ">", "", out searchff))
                    {
                        data.Content = FFHelper.ClearHTML(searchff);
                    }
                }

                //房源图片

                HtmlElement fcQGTime = null;
                // Pictures come from every img element under the div with class "FangyuanCon
                // imageauto", the same container the description is cut from.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByClass, "div", "FangyuanCon imageauto", ref fcQGTime))
                {
                    var imgHtmlElements = fcQGTime.GetElementsByTagName("img");
                    foreach (var imgHtmlElement in imgHtmlElements)
                    {
                        data.AddPictureByHouseImage(PerDataExtracter.ParseHouseImageByImageHtmlElement(imgHtmlElement));
                    }
                }
            }
        }

    }
}
