/*
 * Fills a HouseData rental record from one listing detail page by cutting text between fixed
 * markers in the raw HTML with FFHelper.TrySubString1 and passing the pieces to PerDataExtracter
 * parsers. The title comes first, then the price block and the house block. If either block is
 * missing, parsing stops early. Contact details follow. Description, facilities and pictures are
 * read only when the context reports a browser.
 */
using System;
using System.Collections.Generic;
using Openlab.Utils.Html;
using HouseClient.WebInfoExtracter;
using Openlab.Utils;

namespace HouseClient.WebInfoExtracter.Website
{
    public class PrivilinBrowser_House_Rent_Template1
    {
        /// <summary>
        /// Writes straight into the caller's HouseData, so fields set before an early return are
        /// kept and the rest stay unchanged.
        /// </summary>
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            string html = context.Html;

            //标题
            string title = string.Empty;
            if (FFHelper.TrySubString1(html, "\"title flc\"", "</h1>", out title))
            {
                // The second cut starts after the first '>' so the rest of the heading's opening
                // tag is not kept as title text.
                if (FFHelper.TrySubString1(title, ">", "", out title))
                {
                    data.Title = FFHelper.ClearHTML(title);
                }            
            }

            string price = string.Empty;
            // Without the price block the method returns at once, so no area, house, contact or
            // browser-only fields are read.
            if (!FFHelper.TrySubString1(html, "\"price\"", "</dl>", out price))
            {
                return;
            }

            //租金
            string zj = string.Empty;
            // Takes the text between the rent label and the yuan unit and hands it to the price
            // parser.
            if (FFHelper.TrySubString1(price, "金：", "元", out zj))
            {
                PerDataExtracter.TryParsePrice(zj, ref data);
            }

            //面积
            string area = string.Empty;
            if (FFHelper.TrySubString1(price, "面积：", "平", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            string houseinfo = string.Empty;
            // A missing house block also ends parsing here, after rent and area are already
            // stored.
            if (!FFHelper.TrySubString1(html, "\"house\"", "</dl>", out houseinfo))
            {
                return;
            }

            //户型
            string houseType = string.Empty;
            if (FFHelper.TrySubString1(price, "型：", "</dd>", out houseType))
            {
                PerDataExtracter.TryParseHouseType2(houseType, ref data);
            }
            //楼层
            string floor = string.Empty;
            if (FFHelper.TrySubString1(houseinfo, "层：", "</dd>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }

            //楼盘信息
            string comreInfo = string.Empty;
            // Each link's closing tag becomes a ';' before markup is stripped, so link texts stay
            // apart; for example "(A</a>B</a>)" gives "A;B;" and then Wymc = A and CommName = B.
            if (FFHelper.TrySubString1(houseinfo, "楼盘名称：", "</dt>", out comreInfo))
            {
                if (FFHelper.TrySubString1(comreInfo, "(", ")", out comreInfo))
                {
                    comreInfo = comreInfo.Replace("</a>", ";");
                    comreInfo = FFHelper.ClearHTML(comreInfo);
                    string[] comInfoSplit = comreInfo.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (comInfoSplit.Length > 0)
                    {
                        data.Wymc = comInfoSplit[0];
                    }
                    if (comInfoSplit.Length > 1)
                    {
                        data.CommName = comInfoSplit[1];
                    }
                }
            }
            // comreInfo is reused here, and the same label is cut again up to the strong tag to
            // get the area name.
            if (FFHelper.TrySubString1(houseinfo, "楼盘名称：", "</strong>", out comreInfo))
            {
                comreInfo = FFHelper.ClearHTML(comreInfo);
                data.AreaName = comreInfo;
            }
            //地址
            if (FFHelper.TrySubString1(houseinfo, "址：", "</dt>", out comreInfo))
            {
                comreInfo = FFHelper.ClearHTML(comreInfo);
                data.Address = comreInfo;
            }

            string contactinfo = string.Empty;
            string phone = string.Empty;
            // The phone is taken first from the value attribute after the Hidden1 marker, then
            // from text inside a strong tag if no number was found.
            if (FFHelper.TrySubString1(html, "\"card\"", "dl>", out contactinfo))
            {
                string contact = string.Empty;
                if (FFHelper.TrySubString1(contactinfo, "人：", "<", out contact))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(contact);
                }
                if (FFHelper.TrySubString1(contactinfo, "Hidden1", ">", out phone))
                {
                    // This second cut narrows the hidden field fragment to the quoted value, which
                    // becomes the phone text.
                    FFHelper.TrySubString1(contactinfo, "value=\"", "\"", out phone);
                    data.CustomerData.CustomerTel = phone;
                }
                if (string.IsNullOrEmpty(phone))
                {
                    if (FFHelper.TrySubString1(contactinfo, "strong", "strong", out phone))
                    {
                        if (FFHelper.TrySubString1(phone, ">", "<", out phone))
                        {
                            data.CustomerData.CustomerTel = phone;
                        }
                    }

                }
            }

            // The phone image URL is stored only when no text phone was found, so a record
            // normally carries one form or the other.
            if (string.IsNullOrEmpty(data.CustomerData.CustomerTel))
            {
                if (FFHelper.TrySubString1(html, "\"telgr\"", "</span>", out phone))
                {
                    if (FFHelper.TrySubString1(phone, "src=\"", "\"", out phone))
                    {
                        data.CustomerData.CustomerTelImgUrl = phone;
                    }
                }
            } 

            // Only a browser-loaded page has these extra fields filled, and it is the only case
            // where context.HtmlDocument is used.
            if (context.IsBrowser)
            {
                string houseage = string.Empty;
                if (FFHelper.TrySubString1(houseinfo, "年代：", "年", out houseage))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseage);
                }

                string oritation = string.Empty;
                if (FFHelper.TrySubString1(houseinfo, "向：", "</dd>", out oritation))
                {
                    data.HouseOri = FFHelper.ClearHTML(oritation);
                }

                string decoration = string.Empty;
                if (FFHelper.TrySubString1(houseinfo, "修：", "</dd>", out decoration))
                {
                    data.FitmentType = FFHelper.ClearHTML(decoration);
                }
                //配套设施
                string house_peitao = string.Empty;
                // Facilities are searched in the whole page, not the house block, and the
                // comma-separated names are appended to any already in the list.
                if (FFHelper.TrySubString1(context.Html, "配套设施：", "</dt>", out house_peitao))
                {
                    house_peitao = FFHelper.ClearHTML(house_peitao);
                    data.RentData.HouseHave.AddRange(house_peitao.Split(','));
                }

                HtmlElement content = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.End, "div", "beizhu", ref content))
                {
                    // The description keeps the element's inner HTML as it is, without stripping
                    // markup.
                    data.Content = content.HTML;
                }
                //获取图片
                HtmlElement picture = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.End, "dl", "xqpic", ref picture))
                {
                    List<HtmlElement> pictures = picture.GetElementsByTagName("img");
                    // Each img tag inside the picture list becomes a HouseImage that is added to
                    // the record in page order.
                    foreach (HtmlElement pic in pictures)
                    {
                        HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(pic);
                        data.AddPictureByHouseImage(image);
                    }
                }
            }

        }
    }
}
