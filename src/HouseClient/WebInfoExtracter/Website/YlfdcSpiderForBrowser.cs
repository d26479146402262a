/*
 * Extracts one listing's fields from a GB2312 page by slicing the raw HTML between Chinese labels
 * and "</td>". Both overrides wrap the browser in a CollectContext and run the static GetData on
 * this object, which spiders can also call directly. The rent/sale type comes from the title text,
 * not the URL. Floor, fitment, facilities and the description are read only when the context is
 * backed by a browser.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.Website
{
    public class YlfdcSpiderForBrowser : HouseData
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
            string titleStr = string.Empty;
            // The title lies between the f14 class marker and the publish-time bracket, and its
            // text starts after the first ">". If it is not found, this method leaves DataType
            // unset.
            if (context.Html.TrySubString1("class=f14", "[发布时间", out titleStr))
            {
                if (titleStr.TrySubString1(">", "", out titleStr))
                {
                    data.Title = FFHelper.ClearHTML(titleStr);
                    // A title containing 出租 means rent; any other title means sale.
                    if (data.Title.ContainsString("出租"))
                    {
                        data.DataType = HouseDataType.Rent;
                    }
                    else
                    {
                        data.DataType = HouseDataType.Sell;
                    }
                }
            }
            string priceStr = string.Empty;
            if (context.Html.TrySubString1("价格：", 5, "</td>", out priceStr))
            {
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }
            string buildAreaStr = string.Empty;
            if (context.Html.TrySubString1("积：", 5, "</td>", out buildAreaStr))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaStr, ref data);
            }
            string houseTypeStr = string.Empty;
            if (context.Html.TrySubString1("型：", 5, "</td>", out houseTypeStr))
            {
                string peitaoStr = string.Empty;
                // The supporting-building text is optional; its cleaned text is appended directly
                // after the cleaned layout text, with no separator, before parsing.
                context.Html.TrySubString1("配套建筑：", 5, "</td>", out peitaoStr);
                houseTypeStr = FFHelper.ClearHTML(houseTypeStr) + FFHelper.ClearHTML(peitaoStr);
                PerDataExtracter.TryParseHouseType2(houseTypeStr, ref data);
            }
            string addressStr = string.Empty;
            if (context.Html.TrySubString1("地址：", 5, "</td>", out addressStr))
            {
                data.Address = FFHelper.ClearHTML(addressStr);
            }
            string customerStr = string.Empty;
            if (context.Html.TrySubString1("联系人：", 5, "</td>", out customerStr))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customerStr);
            }
            // Only the mobile label feeds CustomerTel.
            if (context.Html.TrySubString1("手机：", 5, "</td>", out customerStr))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerStr);
            }


            if (context.IsBrowser)
            {
                string houseFloorStr = string.Empty;
                if (context.Html.TrySubString1("楼层：", 5, "</td>", out houseFloorStr))
                {//1号楼从碎碎从5到8
                    // Trace: "从5到8" loses each 从 to become "5到8", then 到 becomes "/", giving "5/8"
                    // for TryParseHouseFloor.
                    houseFloorStr = FFHelper.ClearHtmlAndStrings(houseFloorStr, "从");
                    houseFloorStr = houseFloorStr.Replace("到", "/");
                    PerDataExtracter.TryParseHouseFloor(houseFloorStr, ref data);
                }
                string fitmentStr = string.Empty;
                if (context.Html.TrySubString1("装修等次：", 5, "</td>", out fitmentStr))
                {//精装修
                    data.FitmentType = FFHelper.ClearHTML(fitmentStr);
                }
               
                string xuqiuStr = string.Empty;
                if (context.Html.TrySubString1("配套设施：", 5, "</td>", out xuqiuStr))
                {
                    xuqiuStr = FFHelper.ClearHTML(xuqiuStr);
                    // Facilities are split on the character 有 with empty pieces dropped, so text
                    // of the form 有X有Y gives the two items X and Y, which are appended to
                    // HouseHave.
                    data.RentData.HouseHave.AddRange(xuqiuStr.Split(new[] { '有' }, StringSplitOptions.RemoveEmptyEntries));
                }
                string contentStr = string.Empty;
                if (context.Html.TrySubString1("其他说明：", 5, "</td>", out contentStr))
                {
                    data.Content = FFHelper.ClearHTML(contentStr);
                }
            }
        }
    }
}
