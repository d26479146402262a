/*
 * Fills a HouseData listing from one detail page by cutting labelled fragments out of the page
 * HTML with marker pairs. The WebBrowser overloads wrap the browser in a gb2312 CollectContext and
 * pass this object to the static GetData, which other code can also call with any context and
 * target. Most fields come from the "show_list" to "show_r" fragment. The "loc" breadcrumb gives
 * the sale or rent type, the title and the estate names, and contact fields are searched across
 * the whole page. Content, photos and a few extras are read only when the context is
 * browser-backed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using HouseClient;
using Openlab.Utils.Html;

using webLib = System.Web;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 反恶意站点
    /// </summary>
    public class FfwSpiderForBrowser : HouseClient.HouseData
    {
        /// <summary>
        /// Sale and rent pages share one layout, so both entry points run the same extraction, and
        /// the type is decided from the page itself.
        /// </summary>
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
            // The page is decoded as gb2312 before any marker search.
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        { 
            string temp = string.Empty;
            // The type comes from the "loc" breadcrumb. A found breadcrumb that mentions 租房 means
            // rent, and any other found breadcrumb means sale. If the block is absent, DataType
            // keeps its prior value.
            if (FFHelper.TrySubString1(context.Html, "\"loc\"", "</div>", out temp))
            {
                if (temp.Contains("租房"))
                {
                    data.DataType = HouseDataType.Rent;
                }
                else
                {
                    data.DataType = HouseDataType.Sell;
                }
            }

            string temp1 = string.Empty;
            // The title is the text of the first font tag inside the same breadcrumb slice, taken
            // after that tag's closing '>'.
            if (FFHelper.TrySubString1(temp, "<font", "<", out temp1))
            {
                if (FFHelper.TrySubString1(temp1, ">", "", out temp1))
                {
                    data.Title = temp1;
                }
            }

            string pic = string.Empty;
            // The return value is not checked; the label searches below all run on pic.
            FFHelper.TrySubString1(context.Html, "\"show_list\"", "\"show_r\"", out pic);

            string strPrice = string.Empty;
            if (FFHelper.TrySubString1(pic, "金：", "</font>", out strPrice))
            {
                PerDataExtracter.TryParsePrice(strPrice, ref data);
            }
            // Both price labels are tried, so on a page that has both, the 价： value is parsed
            // last.
            if (FFHelper.TrySubString1(pic, "价：", "</font>", out strPrice))
            {
                PerDataExtracter.TryParsePrice(strPrice, ref data);
            }

            string strHouseType = string.Empty;
            if (FFHelper.TrySubString1(pic, "型：", "<", out strHouseType))
            {
                PerDataExtracter.TryParseHouseType1(strHouseType, ref data);
            }

            string strBuildArea = string.Empty;
            if (FFHelper.TrySubString1(pic, "积：", "<", out strBuildArea))
            {
                PerDataExtracter.TryParseBuildArea(strBuildArea, ref data);
            }

            string strHouseFloor = string.Empty;
            if (FFHelper.TrySubString1(pic, "楼层：", "<", out strHouseFloor))
            {
                // The floor text goes straight to int.TryParse, so any non-numeric text, such as a
                // number with a suffix, leaves FloorNum at 0.
                int.TryParse(strHouseFloor, out data.HouseFloor.FloorNum);
            }

            string strAddress = string.Empty;
            // The breadcrumb is read again for the estate names, and this step relies on DataType
            // having been set above.
            if (FFHelper.TrySubString1(context.Html, "\"loc\"", "</div>", out strAddress))
            {
                if (FFHelper.TrySubString1(strAddress, ">", "", out strAddress))
                {
                    strAddress = FFHelper.ClearHtmlAndStrings(strAddress, "租房", "二手房");
                    // Rent breadcrumbs carry one more leading segment than sale ones, so the
                    // segment index starts at 2 for rent and 1 for sale. For rent with segments
                    // a>b>c>d>e, Wymc is c and CommName is d, which then becomes "d,e". Missing
                    // segments are simply skipped.
                    int removeCount = data.DataType == HouseDataType.Rent ? 2 : 1;
                    string[] tempArr = strAddress.Split('>');
                    if (tempArr.Length > removeCount)
                    {
                        data.Wymc = tempArr[removeCount];
                    }
                    removeCount++;

                    if (tempArr.Length > removeCount)
                    {
                        data.CommName = tempArr[removeCount];
                    }
                    removeCount++;

                    if (tempArr.Length > removeCount)
                    {
                        data.CommName += "," + tempArr[removeCount];
                    }
                }
            }

            if (FFHelper.TrySubString1(pic, "区：", "</li>", out strAddress))
            {
                strAddress = FFHelper.ClearHTML(strAddress);
                // A bracketed suffix is dropped by keeping only the text before the '['.
                if (strAddress.Contains("["))
                {
                    FFHelper.TrySubString1(strAddress, "", "[", out strAddress);
                }
                data.AreaName = strAddress;
            }
            if (FFHelper.TrySubString1(pic, "址：", "<", out strAddress))
            {
                data.Address = FFHelper.ClearHTML(strAddress);
            }

            string temp2 = string.Empty;
            // The owner label is tried first over the whole page, and the agent label is used only
            // when the owner label is absent.
            if (FFHelper.TrySubString1(context.Html, "东：", "</li>", out temp2))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(temp2);
            }
            else
            {
                if (FFHelper.TrySubString1(context.Html, "经纪人：", "</li>", out temp2))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(temp2);
                }
            }

            string temp3 = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "机：", "</li>", out temp3))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(temp3);
            }

            // The remaining fields, including those read from the element tree, are filled only
            // for a browser-backed context.
            if (context.IsBrowser)
            {
                string temp4 = string.Empty;
                if (FFHelper.TrySubString1(pic, "装修：", "<", out temp4))
                {
                    data.FitmentType = temp4;
                }

                string temp5 = string.Empty;
                if (FFHelper.TrySubString1(pic, "朝向：", "<", out temp5))
                {
                    data.HouseOri = FFHelper.ClearHTML(temp5);
                }

                string temp6 = string.Empty;
                if (FFHelper.TrySubString1(pic, "房龄：", "<", out temp6))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(temp6);
                }

                HtmlElement heContent = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.FindByCssClass, "div", "fy_info", ref heContent))
                {
                    // Content keeps the raw HTML of the fy_info div, not plain text.
                    data.Content = heContent.HTML;
                }

                string temp51 = string.Empty;
                // Photos sit in a script call that appends markup to #imgctrl rather than in the
                // static markup. The string argument after ".append('" is cut out and parsed as a
                // document of its own.
                if (FFHelper.TrySubString1(context.Html, "$('#imgctrl')", "')", out temp51))
                { 
                    if (FFHelper.TrySubString1(temp51, ".append('", "", out temp51))
                    {
                        try
                        {
                            HtmlDocument htmlDoc = HtmlDocument.Create(temp51);
                            if (htmlDoc != null)
                            {
                                List<HtmlElement> lstImg = htmlDoc.GetElementsByTagName("img");
                                if (lstImg != null)
                                {
                                    foreach (HtmlElement he in lstImg)
                                    {
                                        HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(he);
                                        data.AddPictureByHouseImage(image);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures while parsing the photo markup are logged and swallowed, so
                            // the fields already filled are kept.
                            RemindLogManager.Error("FfwSpiderForBrowser.get img", ex);
                        }
                    }
                }

            }
        }
    }
}
