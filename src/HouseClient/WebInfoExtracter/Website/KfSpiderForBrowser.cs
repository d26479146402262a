/*
 * Extracts a listing from a property site's detail page into a HouseData by reading labelled
 * fields out of the page HTML with marker pairs. The static GetData first handles a redirect stub.
 * A page without a body tag is replaced by downloading the URL it points to, and both the HTML
 * text and the parsed document in the context are swapped before extraction. Most fields come from
 * the "house_info" to "de_pople" fragment, and the contact name and phone come from the blocks
 * after it. Fitment, orientation, facilities and description are read only when the context is
 * browser-backed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using HouseClient;
using Openlab.Utils.Html;

using webLib = System.Web;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 开封房地产 http://www.kffdc.cn/list/
    /// </summary>
    public class KfSpiderForBrowser : HouseClient.HouseData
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
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // A page with no <body is treated as a redirect. The address after "url=", up to the
            // next quote, is downloaded with the context's encoding.
            if (!FFHelper.ContainsString(context.Html, "<body"))
            {
                string url = string.Empty; 
                FFHelper.TrySubString1(context.Html, "url=", "\"", out url);
                HousePostData httpClient = new HousePostData(context.Encoding, new HouseClient.HttpClient());

                context.Html = httpClient.DownloadString(url);
                // The document is rebuilt from the new text so that later element lookups see the
                // same page as the string searches.
                context.HtmlDocument = HtmlDocument.Create(context.Html);
            }

            string temp = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"pLR10\"", "</h1>", out temp))
            {
                if (FFHelper.TrySubString1(temp, "<h1>", "", out temp))
                {
                    data.Title = FFHelper.ClearHTML(temp);
                }
            }

            string pic = string.Empty;
            // The result is not checked, and all label searches below run on pic.
            if (FFHelper.TrySubString1(context.Html, "\"house_info\"", "\"de_pople\"", out pic))
            { }

            string strPrice = string.Empty;
            // Rent is checked first, and the sale label is tried only when no rent price is found,
            // so each page gets at most one type from this step.
            if (FFHelper.TrySubString1(pic, "租金：", "元", out strPrice))
            {
                data.DataType = HouseDataType.Rent;
                PerDataExtracter.TryParsePrice(strPrice, ref data);
            }
            else if (FFHelper.TrySubString1(pic, "售价：", "万", out strPrice))
            {
                data.DataType = HouseDataType.Sell;
                PerDataExtracter.TryParsePrice(strPrice, ref data);
            }

            string strBuildArea = string.Empty;
            if (FFHelper.TrySubString1(pic, "面积：", "平米", out strBuildArea))
            {
                // Area is read by SubLastFloatFromString from the text before 平米, not by
                // TryParseBuildArea.
                data.BuildArea = FFHelper.SubLastFloatFromString(strBuildArea);
            }

            string strHouseType = string.Empty;
            if (FFHelper.TrySubString1(pic, "户型：", 5, "</td>", out strHouseType))
            {
                PerDataExtracter.TryParseHouseType1(strHouseType, ref data);
            }

            string strHouseFloor = string.Empty;
            if (FFHelper.TrySubString1(pic, "楼层：", 5, "</td>", out strHouseFloor))
            {
                PerDataExtracter.TryParseHouseFloor(strHouseFloor, ref data);
            }
            string strAddress = string.Empty;

            if (FFHelper.TrySubString1(pic, "区域：", 5, "</td>", out strAddress))
            {
                // The district label fills Wymc, while the 小区 label fills AreaName.
                data.Wymc = FFHelper.ClearHTML(strAddress);
            }

            if (FFHelper.TrySubString1(pic, "小区：", 5, "</td>", out strAddress))
            {
                data.AreaName = FFHelper.ClearHTML(strAddress); ;
            }

            if (FFHelper.TrySubString1(pic, "地址：", 5, "</td>", out strAddress))
            {
                // The "(地图)" link text is removed from the address along with the tags.
                data.Address = FFHelper.ClearHtmlAndStrings(strAddress, "(地图)");
            }

            string temp2 = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"de_pople\"", "\"clearfix", out temp2))
            {
                string temp3 = string.Empty;
                // The name is taken from the 姓名 item. Otherwise the first list item of the contact
                // block is used.
                if (FFHelper.TrySubString1(temp2, "姓名：", "</li>", out temp3))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(temp3);
                }
                else if (FFHelper.TrySubString1(temp2, "<li>", "</li>", out temp3))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(temp3);
                }
            }

            string temp4 = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"tel\"", "</p>", out temp4))
            {
                if (FFHelper.TrySubString1(temp4, ">", "", out temp4))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(temp4);
                }
            }

            if (context.IsBrowser)
            {
                string temp5 = string.Empty;
                if (FFHelper.TrySubString1(pic, "装修标准", "</tr>", out temp5))
                {
                    data.FitmentType = FFHelper.ClearHTML(temp5);
                }

                string temp6 = string.Empty;
                if (FFHelper.TrySubString1(pic, "房屋朝向", "<td bgcolor=#F7FBEF", out temp6))
                {
                    data.HouseOri = FFHelper.ClearHTML(temp6);
                }

                string temp7 = string.Empty;
                if (FFHelper.TrySubString1(pic, "基础设施", "</tr>", out temp7))
                {
                    temp7 = FFHelper.ClearHTML(temp7);
                    // Both facility labels append to the same list. Items are split on '、' with
                    // empty items dropped, so "空调、、宽带" adds 空调 and 宽带.
                    data.RentData.HouseHave.AddRange(temp7.Split(new char[] { '、' }, StringSplitOptions.RemoveEmptyEntries));
                }
                if (FFHelper.TrySubString1(pic, "配套设施", "</tr>", out temp7))
                {
                    temp7 = FFHelper.ClearHTML(temp7);
                    data.RentData.HouseHave.AddRange(temp7.Split(new char[] { '、' }, StringSplitOptions.RemoveEmptyEntries));
                }

                string temp8 = string.Empty;
                if (FFHelper.TrySubString1(pic, "详细描述", "</tr>", out temp8))
                {
                    data.Content = FFHelper.ClearHTML(temp8);
                }

                if (FFHelper.TrySubString1(pic, "交通状况", "<td bgcolor=#F7FBEF", out temp8))
                {
                    // Traffic notes are appended after the description under a 交通状况 label. If no
                    // description was found, they are appended to whatever Content already held.
                    data.Content += "    交通状况：" + FFHelper.ClearHTML(temp8);
                }

            }
        }
    }
}
