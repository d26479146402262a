/*
 * Reads house details from a gb2312 detail page into a HouseData. A live WebBrowser can fill the
 * instance itself, or a spider can pass in a CollectContext and a target. The static GetData first
 * sets the type from the URL and reads the title from the whole page. It then takes price, area,
 * layout, floor, community and contact fields from one slice of the page, from the "propinfo"
 * marker to the "content" marker. Fitment, orientation, age, description and photos are read only
 * when the context wraps a browser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using HouseClient;
using Openlab.Utils.Html;
using HouseClient.WebInfoExtracter;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Page parser for a gb2312-encoded site. Rent and sale share one layout.
    /// </summary>
    public class Ms6666111SpiderForBrowsercs : HouseData
    {
        /// <summary>
        /// Sale and rent both go through the same parser, since the type is decided inside it from
        /// the URL.
        /// </summary>
        public override void GetSellData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        public override void GetRentData(WebBrowser browser)
        {
            this.GetData(browser);
        }
        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));

            // Passing this as the target means the parsed fields land on the browser instance
            // itself.
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            #region 成套

            #region 检查数据类型
            // Type is inferred from the URL alone: any URL containing "rent" counts as rent, and
            // every other URL counts as sale.
            if (context.PageUrl.Contains("rent"))
            {
                // Rent pages are tagged with HouseDataType.Out, not Rent.
                data.DataType = HouseDataType.Out;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }
            #endregion

            #region 标题
            string title_html = string.Empty;
            string title = string.Empty;

            if (context.Html.TrySubString1("\"propInfoTitle\"", "</h1>", out title_html))
            {
                // The title is the text after the first ">" in the slice, with inner tags stripped
                // by ClearHTML.
                if (title_html.TrySubString1(">", "", out title))
                {
                    data.Title = title.ClearHTML();
                }
            }
            #endregion

            #region 价格
            string price_html = string.Empty;
            // The result is ignored, and price_html is the only source for every field below
            // except the title.
            context.Html.TrySubString1("\"propinfo\"", "\"content\"", out price_html);
            string price = string.Empty;
            // The short label "价：" matches the first label that ends with it, such as "售价：" or
            // "总价：". Likewise "积：" and "型：" below match labels such as "建筑面积：" and "户型：".
            if (price_html.TrySubString1("价：", "</span>", out price))
            {
                PerDataExtracter.TryParsePrice(price,ref data);
            }
            #endregion

            #region 建筑面积
            string acreage_html = string.Empty;
            if (price_html.TrySubString1("积：", "<", out acreage_html))
            {
                PerDataExtracter.TryParseBuildArea(acreage_html, ref data);
            }
            #endregion

            #region 房型
            string HouseType_html = string.Empty;
            if (price_html.TrySubString1("型：", "<", out HouseType_html))
            {
                PerDataExtracter.TryParseHouseType1(HouseType_html, ref data);
            }
            #endregion

            #region 楼层
            string FloorInfo_html = string.Empty;
            // The floor cell goes to TryParseHouseFloor with its markup still in it.
            if (price_html.TrySubString1("楼层：", "</td>", out FloorInfo_html))
            {
                PerDataExtracter.TryParseHouseFloor(FloorInfo_html,ref data);
            }
            #endregion

            #region 小区


            #region 小区名字、地点
            string Community_html = string.Empty;

            // The cell reads like "name(address 地图)". The text before "(" is the name, and the
            // text inside the brackets is the address. Without "(", the name lookup fails and
            // Address stays unset.
            if (price_html.TrySubString1("小区名称：", "</tr>", out Community_html))
            {
                Community_html = Community_html.ClearHTML();
                // The out argument writes the name straight into data.AreaName, taking the cleaned
                // text before the first "(".
                Community_html.TrySubString1("", "(", out data.AreaName );
                if (Community_html.TrySubString1("(",")",out Community_html))
                {
                    // For "Garden(North Rd 地图)", Address becomes "North Rd " once "地图" is removed.
                    // The name part, "Garden", has already gone to AreaName.
                    data.Address = Community_html.ClearStrings("地图");
                }
            }
            #endregion
            #endregion

            #region 联系人

            string Contact_html = string.Empty;
            if (price_html.TrySubString1("\"phone\"", "</span>", out Contact_html))
            {
                #region 电话
                // Takes everything after the first ">" up to </span>. The "估价热线：" label is then
                // removed so only the number is kept.
                if (Contact_html.TrySubString1(">", "", out Contact_html))
                {
                    data.CustomerData.CustomerTel = Contact_html;
                    data.CustomerData.CustomerTel = data.CustomerData.CustomerTel.ClearStrings("估价热线：");
                }
                #endregion
            }

            // The contact name is the text after the first ">" between the "prop_new_line" marker
            // and the next </a>.
            if (price_html.TrySubString1("\"prop_new_line\"", "</a>", out Contact_html))
            {
                #region 姓名
                if (Contact_html.TrySubString1(">", "", out Contact_html))
                {
                    data.CustomerData.Customer = Contact_html.ClearHTML();
                }
                #endregion
            }
            #endregion

            #region 检查浏览器
            // Without a browser context, the fields in this block stay unset.
            if (context.IsBrowser)
            {
                

                #region 裝修

                string fitment_html = string.Empty;
                // Fitment, orientation and age each end at the next </td>, so each reads one table
                // cell.
                if (price_html.TrySubString1("装修：", "</td>", out fitment_html))
                {
                    data.FitmentType = fitment_html.ClearHTML();
                }
                #endregion

                #region 朝向

                string direction_html = string.Empty;
                if (price_html.TrySubString1("朝向：", "</td>", out direction_html))
                {
                    data.HouseOri = direction_html.ClearHTML();
                }
                #endregion

                #region 房龄

                string houseage_html = string.Empty;
                if (price_html.TrySubString1("房龄：", "</td>", out houseage_html))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseage_html);
                }
                #endregion

                #region 楼盘介绍
                HtmlElement Content_html = null;
                // The description is stored as the raw HTML of the first div matching "xxjs",
                // markup included.
                if (HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "div", "xxjs", ref Content_html))
                {
                    data.Content = Content_html.HTML;
                }
                #endregion

                #region
                // Every div on the whole page is checked, not only those inside the price slice.
                List<HtmlElement> houseplan = context.HtmlDocument.GetElementsByTagName("div");
                foreach (HtmlElement divDom in houseplan)
                {
                    // Only the first img in each shinei_photo div is taken. Its src is stored as
                    // written, not made absolute.
                    if (divDom.CssClass.EqualsString("shinei_photo"))
                    {
                        HtmlElement domImgurl = null;

                        if (HouseClient.OpenlabHtmlHelper.TryGetTopHtmlElement(divDom, "img", ref domImgurl))
                        {
                            HouseImage image = new HouseImage();
                            image.Image = domImgurl.GetAttributeString("src", string.Empty);
                            data.AddPictureByHouseImage(image);
                        }
                    }
                }


                #endregion

            }
            #endregion

            #endregion
        }
    }
}
