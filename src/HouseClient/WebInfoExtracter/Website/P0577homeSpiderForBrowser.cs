/*
 * Reads a listing page into a HouseData, and the price label found decides whether it counts as
 * sale or rent. The override entry points wrap the browser in a UTF-8 CollectContext and call the
 * static GetData on this object. Most fields come from the block between the main_title and appBox
 * markers, and the contact comes from the two_general_title table. Fitment, orientation,
 * facilities, description and gallery links are read only for a browser context.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms; 
using HtmlElement = Openlab.Utils.Html.HtmlElement;
namespace HouseClient.WebInfoExtracter.Website
{
    [ClassCategory(ClassCategoryEnum.DefaultSite)]
    [EditClass(EditClassEnum.Ttsh2313erad)]
    public class P0577homeSpiderForBrowser : HouseData
    {
        #region Express
 
        public override void GetSellData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        public override void GetRentData(WebBrowser browser)
        {
            this.GetData(browser);
        }
 
        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            #region main_title

            string tmp = string.Empty;
            // tmp holds the main block, and the title, price, size, layout, estate, address,
            // fitment and orientation are all searched inside it.
            FFHelper.TrySubString1(context.Html, "\"main_title\"", "\"appBox\"", out tmp); 

            string restmp = string.Empty;
            // The title is the first text between a ">" and the next "<" in the block, with tags
            // removed.
            if (FFHelper.TrySubString1(tmp, ">", "<", out restmp))
            {
                data.Title = FFHelper.ClearHTML(restmp);
            }

            restmp = string.Empty;
            // The price label sets DataType: a sale price gives SaleData and a rent price gives
            // RentData. If both appear, the rent price is parsed last and decides.
            if (FFHelper.TrySubString1(tmp, "售价：", "</td>", out restmp))
            {
                PerDataExtracter.TryParsePrice(restmp, ref data);
                data.DataType = HouseDataType.SaleData;
            }

            if (FFHelper.TrySubString1(tmp, "租金：", "</td>", out restmp))
            {
                PerDataExtracter.TryParsePrice(restmp, ref data);
                data.DataType = HouseDataType.RentData;
            }


            restmp = string.Empty;
            if (FFHelper.TrySubString1(tmp, "面积：", "</td>", out restmp))
            {
                PerDataExtracter.TryParseBuildArea(restmp, ref data);
            }

            restmp = string.Empty;
            if (FFHelper.TrySubString1(tmp, "户型：", "</td>", out restmp))
            {
                PerDataExtracter.TryParseHouseType1(restmp, ref data);
            }

            restmp = string.Empty;
            // A bracketed suffix is dropped from the estate name, so "Sunny Court[Map]" becomes
            // "Sunny Court".
            if (FFHelper.TrySubString1(tmp, "小区：", "</td>", out restmp))
            {
                restmp = FFHelper.ClearHTML(restmp);
                if (FFHelper.ContainsString(restmp, "["))
                {
                    FFHelper.TrySubString1(restmp, "", "[", out restmp);
                }
                data.AreaName = restmp;
            }

            if (FFHelper.TrySubString1(tmp, "地址：", "</td>", out restmp))
            {
                data.Address = FFHelper.ClearHTML(restmp);
            }
            #endregion
             
            #region two_general_title

            restmp=string.Empty;
            // The contact name is the first table row after two_general_title, with tags removed.
            if (FFHelper.TrySubString1(context.Html, "\"two_general_title\"", "</table>", out restmp))
            {
                if (FFHelper.TrySubString1(restmp, "<tr>", "</tr>", out restmp))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(restmp); 
                }
            }

            restmp = string.Empty;
            // The phone is stored as the src URL of the image that follows the phone label, in
            // CustomerTelImgUrl, and not as a number.
            if (FFHelper.TrySubString1(context.Html, "\"two_general_title\"", "</table>", out restmp))
            {
                if (FFHelper.TrySubString1(restmp, "电话：", "</div>", out restmp))
                {
                    if (FFHelper.TrySubString1(restmp, "src=\"", "\"", out restmp))
                    {
                        data.CustomerData.CustomerTelImgUrl = restmp; 
                    }
                }
            }

            #endregion

            if (context.IsBrowser)
            {
                #region 其他信息

                restmp = string.Empty;
                if (FFHelper.TrySubString1(tmp, "装修：", "</td>", out restmp))
                {
                    data.FitmentType = FFHelper.ClearHTML(restmp);
                }

                restmp = string.Empty;
                if (FFHelper.TrySubString1(tmp, "朝向：", "</td>", out restmp))
                {
                    data.HouseOri = FFHelper.ClearHTML(restmp);
                }

                restmp = string.Empty;
                // Facilities are searched for in the whole page and split on ',' into
                // RentData.HouseHave whatever the DataType, and a trailing comma adds an empty
                // entry.
                if (FFHelper.TrySubString1(context.Html, "配套：", "</td>", out restmp))
                {
                    restmp = FFHelper.ClearHTML(restmp); 
                    data.RentData.HouseHave.AddRange(restmp.Split(new char[] { ',' }));
                }
                #endregion
 
                #region 处理html

                HtmlElement he = null;
                // The description is the text, not the HTML, of a div whose class includes
                // house-view-detail-view.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByCssClassContains, "div", "house-view-detail-view", ref he))
                {
                    data.Content = he.Text;
                }
                #endregion

                #region Images
 
                // Each anchor whose class equals colorbox adds a picture from its href, made
                // absolute against the page URL.
                foreach (HtmlElement item in context.HtmlDocument.GetElementsByTagName("a"))
                {
                    if (FFHelper.EqualsString(item.CssClass, "colorbox"))
                    {
                        HouseImage hi = new HouseImage();
                        hi.Image = FFHelper.GetAbsoluteUrl(item.GetAttributeString("href",""), context.PageUrl);
                        data.AddPictureByHouseImage(hi); 
                    } 
                }
                #endregion
            }
        }

        #endregion
    }
}
