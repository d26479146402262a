/*
 * Pulls one house listing's fields out of a GB2312 page by cutting the text between fixed Chinese
 * labels. The sale and rent overrides both wrap the WebBrowser in a CollectContext and pass it,
 * with this object as the target, to the static GetData, which a spider can also call with any
 * HouseData. GetData sets the rent/sale type from the URL and then reads title, price, area,
 * layout, address and contact. Only when the context comes from a browser does it also read
 * fitment, orientation and facility lists. Every field is optional: a missing label leaves that
 * field as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Openlab.Utils.Http;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class NdfcSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sale and rent pages share one extractor; the type is decided later from the URL, not by
        /// which override runs.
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
            var context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // A URL containing "cz" anywhere counts as rent; every other URL is treated as sale.
            if (context.PageUrl.Contains("cz"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }
            string str = string.Empty;
            // The title is the page title up to its first "-", not trimmed.
            if (context.Html.TrySubString1("<title>", "-", out str))
            {
                data.Title = str;
            }


            #region 价格
            string priceStr = string.Empty;
            // Both the sale-price block and the text after "金：" go through TryParsePrice on the
            // same data; when a page has both, the second call runs last.
            if (context.Html.TrySubString1("出售价格：", "付款方式", out priceStr))
            {
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }

            if (context.Html.TrySubString1("金：", "</tr>", out priceStr))
            {
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }
            #endregion

            string buildAreStr = string.Empty;
            if (context.Html.TrySubString1("房屋面积：", "</tr>", out buildAreStr))
            {
                PerDataExtracter.TryParseBuildArea(buildAreStr, ref data);
            }
            string houseTypeStr = string.Empty;
            if (context.Html.TrySubString1("房屋户型：", "房屋面积", out houseTypeStr))
            {
                PerDataExtracter.TryParseHouseType2(houseTypeStr, ref data);
            }
            string addressStr = string.Empty;
            if (context.Html.TrySubString1("详细地址：", "</tr>", out addressStr))
            {
                data.Address = FFHelper.ClearHTML(addressStr);
            }

            string customerStr = string.Empty;
            // The short label "人：" matches the first label on the page that ends in that
            // character, so the contact is whatever follows that first match.
            if (context.Html.TrySubString1("人：", "</tr>", out customerStr))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customerStr);
            }
            if (context.Html.TrySubString1("联系电话：", "</tr>", out customerStr))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerStr);
                // The mobile-number label is tried only when the phone label was found but cleaned
                // to empty; if the phone label is absent, no fallback runs.
                if (string.IsNullOrEmpty(data.CustomerData.CustomerTel))
                {
                    if (context.Html.TrySubString1("手机号码：", "</tr>", out customerStr))
                    {
                        data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerStr);
                    }
                }
            }



            string decorationStr = string.Empty;
            // The detail table block is cut once, and the floor, fitment, orientation and facility
            // lookups below search only inside it; whether the cut succeeded is not checked.
            context.Html.TrySubString1("→ 详细信息", "</table>", out decorationStr);
            string houseFloorStr = null;
            if (decorationStr.TrySubString1("层：", "朝向", out houseFloorStr))
            {//条件：一层\该层共27层
                houseFloorStr = FFHelper.ClearStrings(houseFloorStr, "在");
                PerDataExtracter.TryParseHouseFloor(houseFloorStr, ref data);
                // The two values TryParseHouseFloor produced are swapped, so whatever it stored in
                // ProFloor moves to FloorNum and the reverse. This runs only when the floor label
                // was found.
                int tmp = data.HouseFloor.ProFloor;
                data.HouseFloor.ProFloor = data.HouseFloor.FloorNum;
                data.HouseFloor.FloorNum = tmp;
            }

            // Fitment, orientation and facilities are read only for browser-backed contexts.
            if (context.IsBrowser)
            {
                string fitmentStr = string.Empty;
                if (decorationStr.TrySubString1("装修程度：", "<div", out fitmentStr))
                {//精装修
                    data.FitmentType = FFHelper.ClearHTML(fitmentStr);
                }
              
                string houseOriStr = string.Empty;
                if (decorationStr.TrySubString1("朝向", "</td>", out houseOriStr))
                {
                    data.HouseOri = FFHelper.ClearHTML(houseOriStr);
                }
                string xuqiuStr = string.Empty;
                if (decorationStr.TrySubString1("基础设施：", "</tr>", out xuqiuStr))
                {
                    xuqiuStr = FFHelper.ClearHTML(xuqiuStr);
                    // Facilities are split on ASCII commas and appended, so both blocks add to the
                    // same HouseHave list and an item present in both appears twice.
                    data.RentData.HouseHave.AddRange(xuqiuStr.Split(','));

                }
                if (decorationStr.TrySubString1("设备情况：", "</tr>", out xuqiuStr))
                {
                    xuqiuStr = FFHelper.ClearHTML(xuqiuStr);
                    data.RentData.HouseHave.AddRange(xuqiuStr.Split(','));

                }
            }
        }
    }
}
