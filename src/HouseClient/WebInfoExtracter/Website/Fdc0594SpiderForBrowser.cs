/*
 * Reads one rental or sale listing page and fills a HouseData with its fields. The GetSellData and
 * GetRentData overrides both route to the instance GetData. That method wraps the WebBrowser in a
 * CollectContext decoded as GB2312 and passes this object to the static GetData. The static method
 * works on page text: it picks rent or sale from the page URL and takes the title from the whole
 * page. It then cuts one info table out of the page and reads price, room layout, area, floor,
 * estate name, contact and phone from that slice. Fitment, orientation, age, facilities,
 * description and photos are read only when the context reports IsBrowser.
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
    /// http://www.0594fdc.com/rent/detail_19048.htm
    /// </summary>
    public class Fdc0594SpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sale and rent pages are parsed the same way, so both overrides defer to one extraction.
        /// </summary>
        public override void GetSellData(WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetRentData(WebBrowser browser)
        {
            GetData(browser);
        }

        /// <summary>
        /// The context is built from the live browser and this instance is the target, so the
        /// parsed fields land on the object the browser caller holds.
        /// </summary>
        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        /// <summary>
        /// Static so a caller can supply any CollectContext and HouseData pair. Each field is
        /// assigned only when its marker is found; a field whose marker is missing is left as data
        /// already had it.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            string tempHtml = string.Empty;

            // 房源类型
            if (FFHelper.ContainsString(context.PageUrl, "rent"))
            {
                // Any URL containing 'rent' counts as a rental; every other URL becomes Sell.
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            // 标题
            if (FFHelper.TrySubString1(context.Html, "\"propInfoTitle\"", "<", out tempHtml))
            {
                // The first cut stops at the first '<' after the title marker, so it still holds
                // the rest of the opening tag. Cutting again after '>' leaves only the title text.
                if (FFHelper.TrySubString1(tempHtml, ">", "", out tempHtml))
                {
                    data.Title = tempHtml;
                }
            }

            string infoHtml = string.Empty;
            // The return value is ignored. Every label lookup below except the contact name
            // searches only this table slice, so matching labels elsewhere on the page are not
            // picked up.
            FFHelper.TrySubString1(context.Html, "\"propinfo\"", "</table>", out infoHtml);
            // 价格
            string moneyHtml = string.Empty;
            if (FFHelper.TrySubString1(infoHtml, "价：", "</td>", out moneyHtml))
            {
                PerDataExtracter.TryParsePrice(moneyHtml, ref data);
            }
            // 几室几厅几阳台
            string roomTypeHtml = string.Empty;
            if (FFHelper.TrySubString1(infoHtml, "型：", "<", out roomTypeHtml))
            {
                PerDataExtracter.TryParseHouseType1(roomTypeHtml, ref data);
            }
            // 面积
            string areaHtml = string.Empty;
            if (FFHelper.TrySubString1(infoHtml, "积：", "<", out areaHtml))
            {
                PerDataExtracter.TryParseBuildArea(areaHtml, ref data);
            }
            // 楼层
            string houseFloorHtml = string.Empty;
            if (FFHelper.TrySubString1(infoHtml, "楼层：", "<", out houseFloorHtml))
            {
                PerDataExtracter.TryParseHouseFloor(houseFloorHtml, ref data);
            }
            // 小区名称
            string areaNameHtml = string.Empty;
            if (FFHelper.TrySubString1(infoHtml, "小区名称：", "</td>", out areaNameHtml))
            {
                // The map link text is removed first so it does not end up in the name. A value
                // such as 'Name(Street 5)' is split into AreaName 'Name' and Address 'Street 5'.
                // Without both brackets, the whole cleaned text becomes AreaName and Address is
                // not set here.
                areaNameHtml = FFHelper.ClearHtmlAndStrings(areaNameHtml, "地图");
                if (areaNameHtml.Contains("(") && areaNameHtml.Contains(")"))
                {
                    FFHelper.TrySubString1(areaNameHtml, "", "(", out data.AreaName);
                    FFHelper.TrySubString1(areaNameHtml, "(", ")", out areaNameHtml);
                    data.Address = areaNameHtml;
                }
                else
                {
                    data.AreaName = areaNameHtml;
                }
            }
            // 联系人
            string contactsHtml = string.Empty;
            // The contact name is taken from the navigation block up to the first '(' on the whole
            // page, not from the info table, and tags are stripped afterwards.
            if (FFHelper.TrySubString1(context.Html, "\"navigation-propview\"", "(", out contactsHtml))
            {
                if (FFHelper.TrySubString1(contactsHtml, ">", "", out contactsHtml))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(contactsHtml);
                }
            }
            // 联系人电话
            string contactsPhoneHtml = string.Empty;
            if (FFHelper.TrySubString1(infoHtml, "看房咨询：", "</span>", out contactsPhoneHtml))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(contactsPhoneHtml);
            }

            if (context.IsBrowser)
            {
                // 装修情况
                string fitmentHtml = string.Empty;
                if (FFHelper.TrySubString1(infoHtml, "装修：", "<", out fitmentHtml))
                {
                    data.FitmentType = fitmentHtml;
                }
                // 朝向
                string houseOriHtml = string.Empty;
                if (FFHelper.TrySubString1(infoHtml, "朝向：", "<", out houseOriHtml))
                {
                    data.HouseOri = FFHelper.ClearHTML(houseOriHtml);
                }
                // 房龄
                string houseAgeHtml = string.Empty;
                if (FFHelper.TrySubString1(infoHtml, "房龄：", "<", out houseAgeHtml))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAgeHtml);
                }
                // 房屋配置
                string houseHaveHtml = string.Empty;
                if (FFHelper.TrySubString1(infoHtml, "配置：", "<", out houseHaveHtml))
                {
                    // Facilities are separated by single spaces, and each piece is appended as one
                    // HouseHave entry.
                    data.RentData.HouseHave.AddRange(houseHaveHtml.Split(' '));
                }
                // 详情
                HtmlElement orgContentElement = null;
                // The description keeps the raw HTML of the div matched by the 'xxjs' class, tags
                // included.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,
                    TryGetHEByTagEnum.TagNameWithCssClass,
                    "div",
                    "xxjs",
                    ref orgContentElement))
                {
                    data.Content = orgContentElement.HTML;
                }
                // 相片
                foreach (HtmlElement ele in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    if (FFHelper.EqualsString(ele.CssClass, "shinei_photo"))
                    {
                        PerDataExtracter.ParseHouseImageByMainHtmlElement(ele, ref data);
                    }
                }
            }
        }
    }
}
