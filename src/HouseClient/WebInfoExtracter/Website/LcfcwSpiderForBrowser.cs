/*
 * Fills a HouseData from one listing page. The browser entry points wrap the WebBrowser in a
 * gb2312 CollectContext and pass this instance to the static GetData. GetData takes rent or sale
 * from the URL and the title from the "propInfoTitle" heading. Price, area, layout, floor,
 * community, address and contact come from the block between "propinfo" and "content". In browser
 * mode it also reads fitment, orientation, age, the description markup and photos through the
 * parsed HtmlDocument.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using HouseClient.WebInfoExtracter;
using HouseClient;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    public class LcfcwSpiderForBrowser : HouseData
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
            #region 判断是否租房

            // string.Contains is ordinal and case-sensitive, so only a lowercase "rent" in the URL
            // marks a rental.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }
            #endregion

            #region 标题
            {
                string titleHtml = string.Empty;
                if (FFHelper.TrySubString1(context.Html, @"""propInfoTitle""", "</h1>", out titleHtml))
                {
                    // The title is the text after the first ">" in the slice, past the heading's
                    // opening tag, with the remaining tags stripped.
                    if (FFHelper.TrySubString1(titleHtml, @">", "", out titleHtml))
                    {
                        data.Title = FFHelper.ClearHTML(titleHtml);
                    }
                }
            }
            #endregion

            #region 价格、户型、面积、楼层、小区、门牌 信息列表

            string detailInfoHtml = string.Empty;
            // The result is not checked; all detail lookups below search only this slice.
            FFHelper.TrySubString1(context.Html, @"""propinfo""", @"""content""", out detailInfoHtml);

            //解析价格 详细信息中的价格总是比标题上的要准确一些
            {
                string temp = string.Empty;

                // The text up to "</span>" goes to TryParsePrice without any tag stripping.
                if (FFHelper

.TrySubString1(detailInfoHtml, @"价：", "</span>", out temp))
                {
                    PerDataExtracter.TryParsePrice(temp, ref data);
                }
            }

            //解析面积
            {
                string temp = string.Empty;
                if (FFHelper.TrySubString1(detailInfoHtml, @"积：", "<", out temp))
                {
                    PerDataExtracter.TryParseBuildArea(temp, ref data);
                }
            }
            //解析户型
            {
                string temp = string.Empty;
                if (FFHelper.TrySubString1(detailInfoHtml, @"型：", "<", out temp))
                {
                    PerDataExtracter.TryParseHouseType1(temp, ref data);
                }
            }
            //解析楼层
            {
                string temp = string.Empty;
                if (FFHelper.TrySubString1(detailInfoHtml, @"楼层：", @"</td>", out temp))
                {
                    PerDataExtracter.TryParseHouseFloor(temp, ref data);
                }
            }
            //小区名
            {
                string temp = string.Empty;
                if (FFHelper.TrySubString1(detailInfoHtml, @"小区名称：", "</tr>", out temp))
                {
                    temp = FFHelper.ClearHTML(temp);
                    // The cleaned cell is split at the parentheses. The part before "(" is written
                    // straight into data.AreaName, and the part inside becomes Address with "地图"
                    // removed. For example, "A小区(B路1号地图)" gives "A小区" and "B路1号".
                    FFHelper.TrySubString1(temp, "", "(", out data.AreaName);

                    //门牌号
                    if (FFHelper.TrySubString1(temp, "(", ")", out temp))
                    {
                        data.Address = FFHelper.ClearStrings(temp, "地图");
                    }
                }
            }
            #endregion

            #region 经理人信息
            {
                {//联系方式
                    string tmp = string.Empty;
                    // The phone is the span text after its opening tag, with the label "估价热线："
                    // removed; no tag stripping is applied.
                    if (FFHelper.TrySubString1(detailInfoHtml, @"""phone""", "</span>", out tmp))
                    {
                        if (FFHelper.TrySubString1(tmp, @">", "", out tmp))
                        {
                            data.CustomerData.CustomerTel = tmp;
                            data.CustomerData.CustomerTel = FFHelper.ClearStrings(data.CustomerData.CustomerTel, "估价热线：");
                        }
                    }
                }

                {//经纪人
                    string tmp = string.Empty;
                    // The contact name is the link text after the "prop_new_line" marker, with
                    // tags, "(个人)" and "删除该房源" removed.
                    if (FFHelper.TrySubString1(detailInfoHtml, @"""prop_new_line""", "</a>", out tmp))
                    {
                        if (FFHelper.TrySubString1(tmp, ">", "", out tmp))
                        {
                            data.CustomerData.Customer = FFHelper.ClearHtmlAndStrings(tmp, "(个人)", "删除该房源");
                        }
                    }
                }
            }
            #endregion

            #region
            // These fields use the parsed HtmlDocument and are read only when context.IsBrowser is
            // true.
            if (context.IsBrowser)
            {
                {//装修
                    string tmp = string.Empty;
                    if (FFHelper.TrySubString1(detailInfoHtml, @"装修：", "</td>", out tmp))
                    {
                        data.FitmentType = FFHelper.ClearHTML(tmp);
                    }
                }

                {//朝向
                    string tmp = string.Empty;
                    if (FFHelper.TrySubString1(detailInfoHtml, @"朝向：", "</td>", out tmp))
                    {
                        data.HouseOri = FFHelper.ClearHTML(tmp);
                    }
                }

                {//建成年代
                    string tmp = string.Empty;
                    if (FFHelper.TrySubString1(detailInfoHtml, @"房龄：", "</td>", out tmp))
                    {
                        data.HouseAge = PerDataExtracter.ParseHouseYear(tmp);
                    }
                }

                //房源描述
                {
                    HtmlElement tmpHtmlEle = null;
                    // Content keeps the HTML of the first "xxjs" div, markup included, rather than
                    // its plain text.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,
                        TryGetHEByTagEnum.ByCssClass, "div", "xxjs",
                        ref tmpHtmlEle))
                    {
                        data.Content = tmpHtmlEle.HTML;
                    }
                }

                //房源图片
                List<HtmlElement> divLst = context.HtmlDocument.GetElementsByTagName("div");

                // Each div with class "shinei_photo" contributes its first top-level img. The src
                // is stored as written and is not resolved against the page URL.
                foreach (HtmlElement div in divLst)
                {
                    if (FFHelper.EqualsString(div.CssClass, "shinei_photo"))
                    {
                        HtmlElement imgHE = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(div, "img", ref imgHE))
                        {
                            HouseImage hi = new HouseImage();
                            hi.Image = imgHE.GetAttributeString("src", string.Empty);
                            data.AddPictureByHouseImage(hi);
                        }
                    }
                }

            }
            #endregion
        }

    }
}
