/*
 * Extracts a house detail page into HouseData by cutting text between fixed labels in the raw
 * HTML. The sell and rent overrides both wrap a live WebBrowser page read as gb2312 and fill the
 * instance itself, while the static GetData can fill any HouseData from any CollectContext. The
 * rental or purchase type comes from which price label is found, not from the URL. Rent type,
 * fitment, orientation, facilities, description and pictures are read only when the context is a
 * browser.
 */
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
    public class ZjgzfSpiderForBrowser : HouseData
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

            string title = string.Empty;
            // The title is the h1 text after the pLR10 marker, with tags removed.
            if (FFHelper.TrySubString1(context.Html, "\"pLR10\"", "</h1>", out title))
            {
                if (FFHelper.TrySubString1(title, "<h1>", "", out title))
                {
                    data.Title = FFHelper.ClearHTML(title);
                }
            }

            string baseInfo = string.Empty;
            // baseInfo spans from house_info to de_pople and holds most labelled fields. The
            // contact lookup below starts at de_pople, where this segment ends.
            if (!FFHelper.TrySubString1(context.Html, "\"house_info\"", "\"de_pople\"", out baseInfo))
            {
            }

            // price
            string strPrice = string.Empty;
            // A monthly rent label marks a rental, parsed up to 元. Otherwise a sale price label
            // marks a purchase, parsed up to 万. With neither, DataType is left unchanged and no
            // price is parsed.
            if (FFHelper.TrySubString1(baseInfo, "月租：", "元", out strPrice))
            {
                data.DataType = HouseDataType.租房;
                PerDataExtracter.TryParsePrice(strPrice, ref data);
            }
            else if (FFHelper.TrySubString1(baseInfo, "售价：", "万", out strPrice))
            {
                data.DataType = HouseDataType.买房;
                PerDataExtracter.TryParsePrice(strPrice, ref data);
            }

            // area
            string area = string.Empty;
            // The area comes from the 户型 line, which runs up to 平米, and SubLastFloatFromString
            // reads it from that text.
            if (FFHelper.TrySubString1(baseInfo, "户型：", "平米", out area))
            {
                data.BuildArea = FFHelper.SubLastFloatFromString(area);
            }

            // housetype
            string hoseType = string.Empty;
            // The layout is read from "型：" to the end of the li and parsed with
            // TryParseHouseType2.
            if (FFHelper.TrySubString1(baseInfo, "型：", "</li>", out hoseType))
            {
                PerDataExtracter.TryParseHouseType2(hoseType, ref data);
            }

            // floor
            string hosefloor = string.Empty;
            if (FFHelper.TrySubString1(baseInfo, "楼层：", "</li>", out hosefloor))
            {
                PerDataExtracter.TryParseHouseFloor(hosefloor, ref data);
            }

            // 小区
            string strPosition = string.Empty;
            if (FFHelper.TrySubString1(baseInfo, "小区：", "</li>", out strPosition))
            {
                strPosition = FFHelper.ClearHTML(strPosition);
                // An estate name followed by a full-width bracket is cut before the bracket; for
                // example, "Garden Court（North）" becomes "Garden Court".
                if (FFHelper.ContainsString(strPosition, "（"))
                {
                    FFHelper.TrySubString1(strPosition, "", "（", out strPosition);
                }
                data.AreaName = strPosition;
            }

            // user
            string customerInfo = string.Empty;
            // The contact block runs from de_pople to the clearfix class. Name and phone each run
            // to the end of their li, with tags removed.
            if (FFHelper.TrySubString1(context.Html, "\"de_pople\"", "\"clearfix", out customerInfo))
            {
                string customer = string.Empty;
                if (FFHelper.TrySubString1(customerInfo, "姓名：", "</li>", out customer))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                }

                string customerTel = string.Empty;
                if (FFHelper.TrySubString1(customerInfo, "电话：", "</li>", out customerTel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel);
                }
            }

            if (context.IsBrowser == true)
            {
                // Any occurrence of 整租 in baseInfo sets RentType.整租; otherwise RentType is not
                // touched.
                if (baseInfo.Contains("整租") == true)
                {
                    data.RentData.RentType = RentType.整租;
                }
                // fitment
                string fitment = string.Empty;
                // Fitment text runs up to the next 楼层 label rather than to a closing tag.
                if (FFHelper.TrySubString1(baseInfo, "装修：", "楼层", out fitment))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitment);
                }
                // dirction
                string dirction = string.Empty;
                if (FFHelper.TrySubString1(baseInfo, "朝向：", "</tr>", out dirction))
                {
                    data.HouseOri = FFHelper.ClearHTML(dirction);
                }
                // have
                string have = string.Empty;
                // Facilities text is split on single spaces and appended.
                if (FFHelper.TrySubString1(baseInfo, "配套：", "</tr>", out have))
                {
                    data.RentData.HouseHave.AddRange(have.Split(' '));
                }

                // content
                string content = string.Empty;
                // Content is the text of the FangyuanCon imageauto div after its opening tag, up
                // to the first closing div, with tags removed.
                if (FFHelper.TrySubString1(context.Html, "\"FangyuanCon imageauto\"", "</div>", out content))
                {
                    if (FFHelper.TrySubString1(content, ">", "", out content))
                    {
                        data.Content = FFHelper.ClearHTML(content);
                    }
                }

                HtmlElement elem = null;
                // The same div is located as an element, and each img in it becomes a picture with
                // its URL resolved against the page URL.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Tag_Class, "div", "FangyuanCon imageauto", out elem))
                {
                    List<HtmlElement> aElems = elem.GetElementsByTagName("img");
                    foreach (HtmlElement h in aElems)
                    {
                        HouseImage houseImage = PerDataExtracter.ParseHouseImageByImageHtmlElement(h);
                        houseImage.Image = FFHelper.GetAbsoluteUrl(houseImage.Image, context.PageUrl);
                        data.AddPictureByHouseImage(houseImage);
                    }
                }
            }
        }
    }
}
