/*
 * Fills a HouseData from one listing page. The browser entry points wrap the WebBrowser in a
 * gb2312 CollectContext and hand this instance to the static GetData. GetData cuts two tables out
 * of the page: "房源详细信息" for the property and "交易联系方式" for the contact. It then reads each field
 * after its label, and the URL decides rent or sale. Fitment, orientation, facilities,
 * surroundings, notes and photos are read only when context.IsBrowser is true. The photo table is
 * re-parsed as its own HtmlDocument.
 */
using HouseClient.WebInfoExtracter;
using HouseClient;
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using HtmlDocument = Openlab.Utils.Html.HtmlDocument;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    public class KaifcSpiderForBrowser : HouseData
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

        /// <summary>
        /// 判断是否租房是依据网址中是否包含rent,此方法可能存在某些问题，如包含passrent一类的网址
        /// </summary>
        /// <param name="context"></param>
        /// <param name="data"></param>
        public static void GetData(CollectContext context, HouseData data)
        {
            string detailInfoBoxHtml = string.Empty;
            // Neither slice result is checked; each lookup below succeeds only if its label lies
            // inside the slice.
            FFHelper.TrySubString1(context.Html, @"<b>房源详细信息</b>", "</table>", out detailInfoBoxHtml);

            //联系我们等(当前经纪人信息展示区号内容)
            string detailInfoContactHtml = string.Empty;
            FFHelper.TrySubString1(context.Html, @"<b>交易联系方式</b>", "</table>", out detailInfoContactHtml);

            string targetData = string.Empty;

            if (FFHelper.ContainsString(context.PageUrl, "rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            //价格从“详细信息盒子”中提取
            targetData = string.Empty;
            // Rent ends at "元" and the sale price at "万". Both are tried, so when both labels
            // exist the sale parse runs last.
            if (FFHelper.TrySubString1(detailInfoBoxHtml, "租金：", "元", out targetData))
            {
                PerDataExtracter.TryParsePrice(targetData, ref data);
            }
            if (FFHelper.TrySubString1(detailInfoBoxHtml, "交易价格：", "万", out targetData))
            {
                PerDataExtracter.TryParsePrice(targetData, ref data);
            }
            targetData = string.Empty;

            //面积
            if (FFHelper.TrySubString1(detailInfoBoxHtml, "面积：", 5, @"</td>", out targetData))
            {
                PerDataExtracter.TryParseBuildArea(targetData, ref data);
            }

            //户型
            targetData = string.Empty;
            // This layout label goes to TryParseHouseType2, unlike the sites that use
            // TryParseHouseType1.
            if (FFHelper.TrySubString1(detailInfoBoxHtml, "户型结构：", 5, @"</td>", out targetData))
            {
                PerDataExtracter.TryParseHouseType2(targetData, ref data);
            }

            //楼层信息
            targetData = string.Empty;
            // If the cleaned text is not a plain integer, int.TryParse yields 0, and ProFloor is
            // still overwritten with that 0.
            if (FFHelper.TrySubString1(detailInfoBoxHtml, @"所在楼层：", "楼", out targetData))
            {
                targetData = FFHelper.ClearHTML(targetData);
                int tmpValue = 0;
                int.TryParse(targetData, out tmpValue);
                data.HouseFloor.ProFloor = tmpValue;
            }
            // Same rule for the total: a failed parse stores 0 in FloorNum.
            if (FFHelper.TrySubString1(detailInfoBoxHtml, @"楼层总数：", "层", out targetData))
            {
                targetData = FFHelper.ClearHTML(targetData);
                int tmpValue = 0;
                int.TryParse(targetData, out tmpValue);
                data.HouseFloor.FloorNum = tmpValue;
            }

            //区域(开封电子地图)
            //小区位置
            targetData = string.Empty;
            if (FFHelper.TrySubString1(detailInfoBoxHtml, @"区域方位：", 5, "</td>", out targetData))
            {
                // The map link text "[开封电子地图]" is stripped along with tags, so only the region
                // text remains in Wymc.
                data.Wymc = FFHelper.ClearHtmlAndStrings(targetData, @"[开封电子地图]");
            }

            //小区地段
            targetData = string.Empty;
            if (FFHelper.TrySubString1(detailInfoBoxHtml, @"小区地段：", 5, "</td>", out targetData))
            {
                data.AreaName = FFHelper.ClearHTML(targetData);
                // Title is copied from AreaName, so it is set only when the "小区地段：" label is
                // found.
                data.Title = data.AreaName;
            }

            //经纪人
            targetData = string.Empty;
            // "人：" matches the end of the contact label inside the contact table only.
            if (FFHelper.TrySubString1(detailInfoContactHtml, @"人：", 5, "</td>", out targetData))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(targetData);
            }

            //电话
            targetData = string.Empty;
            if (FFHelper.TrySubString1(detailInfoContactHtml, @"电话：", 5, "</td>", out targetData))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(targetData);
            }

            if (context.IsBrowser)
            {
                string strTarget = string.Empty;
                if (FFHelper.TrySubString1(detailInfoBoxHtml, @"装修程度：", 5, "</td>", out strTarget))
                {
                    data.FitmentType = FFHelper.ClearHTML(strTarget);
                }

                strTarget = string.Empty;
                if (FFHelper.TrySubString1(detailInfoBoxHtml, @"房屋朝向：", 5, "</td>", out strTarget))
                {
                    data.HouseOri = FFHelper.ClearHTML(strTarget);
                }

                strTarget = string.Empty;
                if (FFHelper.TrySubString1(detailInfoBoxHtml, @"配套设施：", 5, "</td>", out strTarget))
                {
                    strTarget = FFHelper.ClearHTML(strTarget);
                    // Facilities are split on ASCII commas only and appended to RentData.HouseHave
                    // for both rent and sale listings. AddRange adds to whatever the list already
                    // held.
                    data.RentData.HouseHave.AddRange(strTarget.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                }

                strTarget = string.Empty;
                if (FFHelper.TrySubString1(detailInfoBoxHtml, @"周边环境：", 5, "</td>", out strTarget))
                {
                    // Content is appended to, so the surroundings and the notes follow whatever
                    // Content already held, with "<br />" before the notes.
                    data.Content += "周边环境：" + FFHelper.ClearHTML(strTarget);
                }

                strTarget = string.Empty;
                if (FFHelper.TrySubString1(detailInfoBoxHtml, @"备注说明：", 5, "</td>", out strTarget))
                {
                    data.Content += @"<br />备注说明：" + FFHelper.ClearHTML(strTarget);
                }

                //房源照片展示
                string photoBoxHtml = string.Empty;
                FFHelper.TrySubString1(context.Html, @"<b>房源照片展示</b>", "</table>", out photoBoxHtml);
                // The photo table is parsed on its own so its anchors can be enumerated; each href
                // is resolved against the page URL and added as a picture.
                HtmlDocument tmpHtmlDoc = HtmlDocument.Create(photoBoxHtml);
                foreach (HtmlElement imgHE in tmpHtmlDoc.GetElementsByTagName("a"))
                {
                    HouseImage hi = new HouseImage();
                    hi.Image = FFHelper.GetAbsoluteUrl(imgHE.GetAttributeString("href", ""), context.PageUrl);
                    data.AddPictureByHouseImage(hi);
                }
            }
        }
    }
}
