/*
 * Fills HouseData from a detail page whose fields sit in table rows labelled with a half-width
 * colon. The instance overrides wrap the browser in a gb2312 CollectContext and fill this object,
 * and the static GetData works on any context and target. Each field is cut from the raw HTML
 * between its label and the row's closing tag, often taking the value from the following cell. The
 * phone falls back from a TEL: value to an image URL. Extra attributes, facilities, description
 * and pictures are read only for browser-backed contexts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;

using System.Windows.Forms;
using Openlab.Utils;
using HtmlElement = Openlab.Utils.Html.HtmlElement;
using HtmlDocument = Openlab.Utils.Html.HtmlDocument;

namespace HouseClient.WebInfoExtracter.Website
{
    public class QingdaonewsSpiderForBrowser : HouseData
    {
        #region Methods

        public override void GetRentData(WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetSellData(WebBrowser browser)
        {
            GetData(browser);
        }

        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));

            GetData(context, this);
        }

        /// <summary>
        /// 用WebBrowser抓取资料的共有方法
        /// </summary>
        /// <param name="context"></param>
        /// <param name="data"></param>
        public static void GetData(CollectContext context, HouseData data)
        {
            // URLs containing chuzu are treated as rent and all others as sale. This choice also
            // selects which contact label is matched further down.
            if (context.PageUrl.ContainsString("chuzu"))
            {
                data.DataType = HouseDataType.RentData;
            }
            else
            {
                data.DataType = HouseDataType.SellData;
            }

            string tmpStr = context.Html;
            //标题
            string title = string.Empty;
            if (tmpStr.TrySubString1("题:", "</tr>", out title))
            {
                data.Title = title.ClearHTML();
            }

            //价格
            string price = string.Empty;
            if (tmpStr.TrySubString1("价:", "</tr>", out price))
            {
                // The label cell closes first, so the text between the first and second </td> in
                // the row is the value cell.
                if (price.TrySubString1("</td>", "</td>", out price))
                {
                    PerDataExtracter.TryParsePrice(price, ref data);
                }
            }

            //面积
            string area = string.Empty;
            if (tmpStr.TrySubString1("面积:", "</tr>", out area))
            {
                if (area.TrySubString1("</td>", "</td>", out area))
                {
                    PerDataExtracter.TryParseBuildArea(area, ref data);
                }
            }

            //户型
            string houseType = string.Empty;
            // The label holds two ideographic spaces (U+3000) between its characters, so a marker
            // with plain spaces would not match it.
            if (tmpStr.TrySubString1("房\u3000\u3000型:", "</tr>", out houseType))
            {
                PerDataExtracter.TryParseHouseType2(houseType, ref data);
            }

            //楼层
            string floorStr = string.Empty;
            if (tmpStr.TrySubString1("所在楼层:", "</tr>", out floorStr))
            {
                PerDataExtracter.TryParseHouseFloor(floorStr, ref data);
            }

            //区域/物业/小区
            if (context.Html.TrySubString1("所在区市:", "</tr>", out area))
            {
                // The area variable is reused for district, business circle, estate and address.
                // Each successful cut overwrites it, going to Wymc, CommName and AreaName
                // respectively.
                data.Wymc = area.ClearHTML();
            }

            if (context.Html.TrySubString1("所属商圈:", "</tr>", out area))
            {
                data.CommName = area.ClearHTML();
            }

            if (context.Html.TrySubString1("小区名称:", "</tr>", out area))
            {
                if (area.TrySubString1("</td>", "</td>", out area))
                {
                    data.AreaName = area.ClearHTML();
                }
            }

            //地址
            if (context.Html.TrySubString1("物业地址:", "</tr>", out area))
            {
                // The bracketed 查看地图 link text is stripped from the address.
                data.Address = area.ClearHtmlAndStrings("[", "查看地图", "]");
            }

            //联系人
            string customer = string.Empty;
            // On rent pages the contact label is matched with its colon. On sale pages it is
            // matched without the colon, which ClearHtmlAndStrings then removes.
            if (data.DataType == HouseDataType.RentData)
            {
                if (context.Html.TrySubString1("联 系 人:", "</tr>", out customer))
                {
                    data.CustomerData.Customer = customer.ClearHTML();
                }
            }
            else
            {
                if (context.Html.TrySubString1("联 系 人", "</tr>", out customer))
                {
                    data.CustomerData.Customer = customer.ClearHtmlAndStrings(":");
                }
            }

            //联系电话
            string tel = string.Empty;
            // The phone is first looked for as the text after TEL: up to a semicolon, and it is
            // stored without HTML cleaning.
            if (context.Html.TrySubString1("TEL:", ";", out tel))
            {
                data.CustomerData.CustomerTel = tel;
            }

            // When no text phone was found, the src value of the tag after 联系电话: is stored as
            // CustomerTelImgUrl instead.
            if (string.IsNullOrEmpty(data.CustomerData.CustomerTel))
            {
                if (context.Html.TrySubString1("联系电话:", 5, "</td>", out tel))
                {
                    if (tel.TrySubString1("src=", ">", out tel))
                    {
                       data.CustomerData.CustomerTelImgUrl = tel;
                    }
                }
            }


            if (context.IsBrowser)
            {
                //建筑年代
                string houseAge = string.Empty;
                if (context.Html.TrySubString1("建筑年代:", "</tr>", out houseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAge);
                }

                //朝向
                string chaoXiang = string.Empty;
                if (context.Html.TrySubString1("房屋朝向:", "</tr>", out chaoXiang))
                {
                    data.HouseOri = chaoXiang.ClearHTML();
                }

                //装修
                string fitmentType = string.Empty;
                if (context.Html.TrySubString1("装修程度:", "</tr>", out fitmentType))
                {
                    data.FitmentType = fitmentType.ClearHTML();
                }

                //房屋设施
                string sheShi = string.Empty;
                if (context.Html.TrySubString1("房屋设施:", "</tr>", out sheShi))
                {
                    sheShi = sheShi.ClearHTML();
                    // Items are split on ASCII commas. Surrounding amenities below are appended to
                    // the same HouseHave list, so both sets accumulate there.
                    data.RentData.HouseHave.AddRange(sheShi.Split(','));
                }

                //周边设施
                if (context.Html.TrySubString1("周边设施:", "</tr>", out sheShi))
                {
                    sheShi = sheShi.ClearHTML();
                    data.RentData.HouseHave.AddRange(sheShi.Split(','));
                }

                //房屋描述
                string des = null;
                // The description is everything after the 备注 label cell up to the end of its
                // table, with HTML stripped.
                if (context.Html.TrySubString1(@"备注</td>", "</table>", out des))
                {
                    data.Content = des.ClearHTML();
                }

                //房屋图片
                string picContent = null;
                if (context.Html.TrySubString1("房源照片</td>", "</table>", out picContent))
                {
                    // Taking the text after the first </tr> drops the rest of the row holding the
                    // 房源照片 label.
                    if (picContent.TrySubString1("</tr>", "", out picContent))
                    {
                        // Parse errors in this fragment are swallowed. Fields already set stay, as
                        // do any pictures added before the error.
                        try
                        {
                            HtmlDocument doc = HtmlDocument.Create(picContent);

                            //房屋图片处理
                            foreach (HtmlElement item in doc.GetElementsByTagName("img"))
                            {
                                HouseImage houseImg = PerDataExtracter.ParseHouseImageByImageHtmlElement(item);
                                data.AddPictureByHouseImage(houseImg);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        #endregion Methods
    }
}
