/*
 * Extracts a listing from either of two page layouts of the same site into a HouseData. The static
 * GetData probes for a "TB" block and runs GetData1 for the older table layout when none is found,
 * or GetData2 for the newer labelled layout otherwise. Each path narrows the page to a fragment
 * and pulls price, area, type, floor, location and contact out by label markers. Only for a
 * browser-backed context does it then add fitment, description and photos from the element tree.
 * The WebBrowser entry points wrap the browser in a gb2312 context and fill this object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using webLib = System.Web;
using Openlab.Utils.Html;
using HouseClient;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 捷牛网候选方法需要用js生成特殊链接http://item.jol.com.cn/102295-105MTcisSSIwIDEwMCA2MCBGIExh8eCaHPFhtX5zc_l7U4S.html
    /// 但此链接可解出默认状态的链接http://esf.jol.com.cn/Share/MeetDetail.aspx?OrderNo=2728
    /// </summary>
    public class JnhouseSpiderForBrowser : HouseClient.HouseData
    {
        /// <summary>
        /// Sale and rent share the same extraction, and both the layout and the type are read from
        /// the page.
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
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {

            string html = context.Html;
            // Three end markers are tried in order, the last one empty. This slice only chooses
            // the layout, and GetData2 repeats the same search for itself.
            if (!FFHelper.TrySubString1(context.Html, "\"TB\"", "\"toptoolbar\"", out html))
            {
                if (!FFHelper.TrySubString1(context.Html, "\"TB\"", "\"Showconten\"", out html))
                {
                    FFHelper.TrySubString1(context.Html, "\"TB\"", "", out html);
                }
            }
            // A null or empty slice is taken to mean the page has no "TB" block, which selects the
            // older layout.
            if (string.IsNullOrEmpty(html))
            {
                GetData1(context, data);
            }
            else
            {
                GetData2(context, data);
            }
          
        }

        public static void GetData1(CollectContext context, HouseData data)
        {
            // In this layout a rent page is recognised by the 出租方式 label anywhere on the page, and
            // every other page is treated as a sale.
            if (FFHelper.ContainsString(context.Html, "出租方式"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            string pic = context.Html;
            string slice;
            // The data table sits between two occurrences of the same a2.gif image path. The slice
            // goes into a separate variable so that pic stays the whole page when that pair is not
            // found.
            if (FFHelper.TrySubString1(context.Html, "jxfy/images/a2.gif", "jxfy/images/a2.gif", out slice))
            {
                pic = slice;
            }

            string strPrice = string.Empty;
            // The price label and its unit differ by type, so DataType must be set before this
            // step. Rent reads up to 元 and sale reads up to 万.
            if (data.DataType == HouseDataType.Rent)
            {
                if (FFHelper.TrySubString1(pic, "金", "元", out strPrice))
                {
                    PerDataExtracter.TryParsePrice(strPrice, ref data);
                }
            }
            if (data.DataType == HouseDataType.Sell)
            {
                if (FFHelper.TrySubString1(pic, "价", "万", out strPrice))
                {
                    PerDataExtracter.TryParsePrice(strPrice, ref data);
                }
            }

            string strBuildArea = string.Empty;
            if (FFHelper.TrySubString1(pic, "积", "</tr>", out strBuildArea))
            {
                PerDataExtracter.TryParseBuildArea(strBuildArea, ref data);
            }

            string strHouseType = string.Empty;
            if (FFHelper.TrySubString1(pic, "房屋类型", "</tr>", out strHouseType))
            {
                // The house type comes after the first ';', which skips a leading entity such as
                // &nbsp;.
                if (FFHelper.TrySubString3(strHouseType, ";", "", out strHouseType))
                {
                    PerDataExtracter.TryParseHouseType1(strHouseType, ref data);
                }
            }
            string strHouseFloor = string.Empty;
            // The floor value is in the cell after the 层 label, which is matched together with its
            // &nbsp; and closing TD.
            if (FFHelper.TrySubString1(pic, "&nbsp; 层</TD>", "</tr>", out strHouseFloor))
            {
                PerDataExtracter.TryParseHouseFloor(strHouseFloor, ref data);
            }
            string strAddress = string.Empty;

            if (FFHelper.TrySubString1(pic, "小区名称", "</tr>", out strAddress))
            {
                data.AreaName = FFHelper.ClearHTML(strAddress);
            }
            if (FFHelper.TrySubString1(pic, "房源位置", "</tr>", out strAddress))
            {
                data.Address = FFHelper.ClearHTML(strAddress);
            }

            // The title is composed rather than read, so it must come after price, type and area
            // are parsed. Its form is "{Wymc} {HouseType} {BuildArea}㎡ {Price}元", with 万 in place
            // of 元 for a sale. Wymc is not read in this method, so it keeps whatever value data
            // already had.
            data.Title = string.Format("{0} {1} {2}㎡ {3}{4}", data.Wymc, data.HouseType, data.BuildArea, data.Price, data.DataType == HouseDataType.Rent ? "元" : "万");

            string temp2 = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "联 系 人", "<a", out temp2))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(temp2);
            }

            string temp3 = string.Empty;
            // The phone number is taken first from the tel query value of the tpwz.asp link, up to
            // its closing quote. The labelled text up to "(", cleared of tags, is the fallback.
            if (FFHelper.TrySubString1(pic, "tpwz.asp?tel=", "\"", out temp3))
            {
                data.CustomerData.CustomerTel = temp3;
            }
            else if (FFHelper.TrySubString3(pic, "联系方式", "(", out temp3))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(temp3);
            }

            // Fitment, description and photos are read only for a browser-backed context.
            if (context.IsBrowser)
            {
                string temp4 = string.Empty;
                if (FFHelper.TrySubString1(pic, "装修标准", "</tr>", out temp4))
                {
                    data.FitmentType = FFHelper.ClearHTML(temp4);
                }

                string temp5 = string.Empty;
                if (FFHelper.TrySubString1(pic, "其他说明", "</tr>", out temp5))
                {
                    data.Content = FFHelper.ClearHTML(temp5);
                }

                HtmlElement heDiv = null;
                // Images are gathered from inside the table9 div only.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.FindByID, "div", "table9", ref heDiv))
                {
                    List<HtmlElement> lstImg = heDiv.GetElementsByTagName("img");
                    foreach (HtmlElement he in lstImg)
                    {
                        data.AddPictureByHouseImage(PerDataExtracter.ParseHouseImageByImageHtmlElement(he));
                    }
                }

            }
        }

        public static void GetData2(CollectContext context, HouseData data)
        {
            // pic is computed with the same three-step search as GetData, so every label below is
            // looked up inside the "TB" block.
            string pic = context.Html;
            if (!FFHelper.TrySubString1(context.Html, "\"TB\"", "\"toptoolbar\"", out pic))
            {
                if (!FFHelper.TrySubString1(context.Html, "\"TB\"", "\"Showconten\"", out pic))
                {
                    FFHelper.TrySubString1(context.Html, "\"TB\"", "", out pic);
                }
            }
            string strTitle = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "<TITLE>", "</TITLE>", out strTitle))
            {
                // The page title becomes the listing title, with &nbsp; entities turned into
                // spaces.
                data.Title = strTitle.Replace("&nbsp;", " ");
            }

            string strPrice = string.Empty;
            // DataType is set by whichever price label is found. If both are present, the sale
            // check runs second and wins.
            if (FFHelper.TrySubString1(pic, "金：", "元", out strPrice))
            {
                data.DataType = HouseDataType.Rent;
                PerDataExtracter.TryParsePrice(strPrice, ref data);
            }

            if (FFHelper.TrySubString1(pic, "价：", "万", out strPrice))
            {
                data.DataType = HouseDataType.Sell;
                PerDataExtracter.TryParsePrice(strPrice, ref data);
            }

            string strBuildArea = string.Empty;
            if (FFHelper.TrySubString1(pic, "积：", "</span>", out strBuildArea))
            {
                PerDataExtracter.TryParseBuildArea(strBuildArea, ref data);
            }

            string strHouseType = string.Empty;
            if (FFHelper.TrySubString1(pic, "户<span style=\"padding-left: 25px;\"></span>型：", "</span>", out strHouseType))
            {
                PerDataExtracter.TryParseHouseType1(strHouseType, ref data);
            }

            string strHouseFloor = string.Empty;
            if (FFHelper.TrySubString1(pic, "层：", "</td>", out strHouseFloor))
            {
                PerDataExtracter.TryParseHouseFloor(strHouseFloor, ref data);
            }

            string strAddress = string.Empty;
            if (FFHelper.TrySubString1(pic, "小区名称：", "</span>", out strAddress))
            {
                data.AreaName = FFHelper.ClearHTML(strAddress);
            }

            if (FFHelper.TrySubString1(pic, "置：", "</span>", out strAddress))
            {
                data.Address = FFHelper.ClearHTML(strAddress); ;
            }

            string temp2 = string.Empty;
            // The contact name follows the photo.gif image. The text after the first '>' of that
            // slice, cleared of tags, is kept.
            if (FFHelper.TrySubString1(context.Html, "housemorenew/images/photo.gif", 20, "</div>", out temp2))
            {
                if (FFHelper.TrySubString1(temp2, ">", "", out temp2))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(temp2);
                }
            }

            string temp3 = string.Empty;
            // The phone is the text inside the "phone_top" element, taken after its first '>' and
            // before the closing label tag.
            if (FFHelper.TrySubString3(pic, "\"phone_top\"", "</label>", out temp3))
            {
                if (FFHelper.TrySubString1(temp3, ">", "", out temp3))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(temp3);
                }
            }

            if (context.IsBrowser)
            {
                string temp4 = string.Empty;
                if (FFHelper.TrySubString1(pic, "装修标准：", "</span>", out temp4))
                {
                    data.FitmentType = FFHelper.ClearHTML(temp4);
                }

                string temp5 = string.Empty;
                if (FFHelper.TrySubString1(pic, "建筑年代：", "</span>", out temp5))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear((temp5));
                }
                string temp6 = string.Empty;
                if (FFHelper.TrySubString1(pic, "向：", "</span>", out temp6))
                {
                    data.HouseOri = FFHelper.ClearHTML(temp6);
                }
                //配套设施：<span title="燃气,暖气,宽带,租房可做饭"></span>
                string temp7 = string.Empty;
                // Facilities are read from the title attribute and split on commas, so the markup
                // in the comment above gives 燃气, 暖气, 宽带 and 租房可做饭 as four entries.
                if (FFHelper.TrySubString1(pic, "配套设施：", "</span>", out temp7))
                {
                    if (FFHelper.TrySubString1(temp7, "title=\"", "\"", out temp7))
                    {
                        data.RentData.HouseHave.AddRange(temp7.Split(','));
                    }
                }

                HtmlElement heDom = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.FindByID, "div", "ShowcontenAbout", ref heDom))
                {
                    // Content keeps the raw HTML of the ShowcontenAbout div.
                    data.Content = heDom.HTML;
                }
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.FindByID, "div", "ShowcontenImage", ref heDom))
                {
                    // Each img inside the ShowcontenImage div becomes one picture.
                    List<HtmlElement> lstImg = heDom.GetElementsByTagName("img");
                    foreach (HtmlElement he in lstImg)
                    {
                        data.AddPictureByHouseImage(PerDataExtracter.ParseHouseImageByImageHtmlElement(he));
                    }
                }
            }
        }
    }
}
