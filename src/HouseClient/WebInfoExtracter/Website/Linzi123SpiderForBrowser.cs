/*
 * Parses one listing detail page into a HouseData. Input can come from a WebBrowser through the
 * GetSellData and GetRentData overrides, or from any CollectContext through the static GetData.
 * The title comes from the whole page. Everything else is read from a slice between the "detail"
 * and "housenum" markers, and rent or sale is decided by whether that slice contains '出租'. Price,
 * area, layout, contact and phone are cut by label. The district is fixed and the address is
 * copied from the title. The description is read only when IsBrowser is set.
 */
using System.Text;
using Openlab.Utils.Html;
using HouseClient;
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// http://linzi.123.com.cn/detail/tang2005/2008/05/26/181782.html
    /// </summary>
    public class Linzi123SpiderForBrowser : HouseData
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
            if (FFHelper.TrySubString1(context.Html, "\"infotitle\"", "</h1>", out tempHtml))
            {
                if (FFHelper.TrySubString1(tempHtml, "<h1>", "", out tempHtml))
                {
                    data.Title = FFHelper.ClearHTML(tempHtml);
                }
            }

            // 放盘类型
            string infoHtml = string.Empty;
            // The type decision depends on this slice, so any listing whose slice lacks '出租',
            // including one where the markers were not found, is stored as Sell.
            FFHelper.TrySubString1(context.Html, "\"detail\"", "\"housenum\"", out infoHtml);
            if (FFHelper.ContainsString(infoHtml, "出租"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            // 价格
            if (FFHelper.TrySubString1(infoHtml, "价格:", 3, "</span>", out tempHtml))
            {
                // '面议' is removed before parsing so that text does not reach TryParsePrice.
                tempHtml = FFHelper.ClearStrings(tempHtml, "面议");
                PerDataExtracter.TryParsePrice(tempHtml, ref data);
            }

            // 面积
            if (FFHelper.TrySubString1(infoHtml, "面积:", 3, "</span>", out tempHtml))
            {
                PerDataExtracter.TryParseBuildArea(tempHtml, ref data);
            }

            // 户型
            if (FFHelper.TrySubString1(infoHtml, "户型:", 3, "</span>", out tempHtml))
            {
                PerDataExtracter.TryParseHouseType2(tempHtml, ref data);
            }

            // Address is copied from Title, so this line must stay after the title step or it
            // would copy an unset value.
            data.Wymc = "临淄";
            data.Address = data.Title;

            // 联系人
            if (FFHelper.TrySubString1(infoHtml, "联系人:", 3, "</span>", out tempHtml))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(tempHtml);
            }

            if (FFHelper.TrySubString1(infoHtml, "电话:", 3, "</span>", out tempHtml))
            {
                // Only the part before '(' is kept, so '555 1234(note)' becomes '555 1234' before
                // tags are stripped.
                if (FFHelper.ContainsString(tempHtml, "("))
                {
                    FFHelper.TrySubString1(tempHtml, "", "(", out tempHtml);
                }
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(tempHtml);
            }

            if (context.IsBrowser)
            {
                // 内容
                string contentHtml = string.Empty;
                // The description is searched inside infoHtml, so it is found only if it lies
                // before the "housenum" marker. The second cut drops the rest of the opening div
                // tag.
                if (FFHelper.TrySubString1(infoHtml, "\"line licontent\"", "</div>", out contentHtml))
                {
                    if (FFHelper.TrySubString1(contentHtml, ">", "", out contentHtml))
                    {
                        data.Content = contentHtml;
                    }
                }
            }
        }
    }
}
