/*
 * Fills a HouseData from one rental listing page by cutting text between fixed markers in the raw
 * HTML. Numeric pieces go to the PerDataExtracter parsers, and text pieces are stored after
 * ClearHTML strips their tags. Most fields are read from one info block that is cut once and
 * reused. Title and contact come from the whole page instead. On the browser path the parsed
 * HtmlDocument also supplies the description and images, and a few more fields are read.
 */
using System;
using System.Collections.Generic;
using HouseClient;
using Openlab.Utils.Html;
using System.Drawing.Imaging;
using System.Drawing;
using HouseClient.WebInfoExtracter;

namespace HouseClient.WebInfoExtracter.Website
{
    public class PrivilinBrowser_House_Rent_Template3
    {
        /// <summary>
        /// data is passed by ref and each field is written only inside a successful match, so a
        /// missing marker leaves whatever value the field already had.
        /// </summary>
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            string t = string.Empty;
            // The title is cut in stages: up to the end of the first line block, then up to the
            // closing heading tag, then after the opening tag.
            if (FFHelper.TrySubString1(context.Html, "\"main_center\"", "</dt>", out t))
            {
                if (FFHelper.TrySubString1(t, "", "</h1>", out t))
                {
                    if (FFHelper.TrySubString1(t, "<h1>", "", out t))
                    {
                        data.Title = FFHelper.ClearHTML(t);
                    }
                }
            }


            string s = string.Empty;
            // The return value is ignored. On a miss, s holds whatever the failed call leaves in
            // it, and the fields below read from it.
            FFHelper.TrySubString1(context.Html, "\"info floatr\"", "\"clear\"", out s);
            string rentstate = string.Empty;
            // The text between the rent label and the yuan sign is handed whole to TryParsePrice,
            // which decides what number it holds.
            if (FFHelper.TrySubString1(s, "金：", "元", out rentstate))
            {
                PerDataExtracter.TryParsePrice(rentstate, ref data);
            }

            string s10 = string.Empty;
            // The cut stops at the square-metre sign, so a page that writes the unit another way
            // leaves the area unset.
            if (FFHelper.TrySubString1(s, "面积：", "㎡", out s10))
            {
                PerDataExtracter.TryParseBuildArea(s10, ref data);
            }

            string s12 = string.Empty;
            // The layout text runs up to the closing strong tag, not to the end of the list item
            // like the floor below.
            if (FFHelper.TrySubString1(s, "型：", "</strong>", out s12))
            {
                PerDataExtracter.TryParseHouseType1(s12, ref data);
            }


            string s14 = string.Empty;
            if (FFHelper.TrySubString1(s, "层：", "</dd>", out s14))
            {
                PerDataExtracter.TryParseHouseFloor(s14, ref data);
            }


            string area = string.Empty;
            // Wymc and CommName come from the links inside the first parentheses. For example,
            // "<a>X</a><a>Y</a>" becomes "X;Y;" after the replace and ClearHTML, and the split
            // gives X then Y. RemoveEmptyEntries drops the empty piece after the last semicolon.
            if (FFHelper.TrySubString1(s, "楼盘：", "</dt>", out area))
            {
                if (FFHelper.TrySubString1(area, "(", ")", out area))
                {
                    area = area.Replace("</a>", ";");
                    area = FFHelper.ClearHTML(area);
                    string[] strCommWy = area.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strCommWy.Length > 0)
                    {
                        data.Wymc = strCommWy[0];
                    }
                    if (strCommWy.Length > 1)
                    {
                        data.CommName = strCommWy[1];
                    }
                }
            }

            // The area name is the text before the first parenthesis. This call has its own test,
            // so it does not depend on the Wymc step above.
            if (FFHelper.TrySubString1(s, "楼盘：", "(", out area))
            {
                area = FFHelper.ClearHTML(area);
                data.AreaName = area;
            }

            string customer = string.Empty;
            // The name and phone come from the value attributes of input tags.
            if (FFHelper.TrySubString1(context.Html, "\"talkAgentName\"", "/>", out customer))
            {
                // The name is trimmed here, but the phone below is stored as cut.
                if (FFHelper.TrySubString1(customer, "value=\"", "\"", out customer))
                {
                    data.CustomerData.Customer = customer.Trim();
                }
            }


            string tel = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"talkAgentPhone\"", "/>", out tel))
            {
                if (FFHelper.TrySubString1(tel, "value=\"", "\"", out tel))
                {
                    data.CustomerData.CustomerTel = tel;
                }
            }

            if (context.IsBrowser)
            {
                string sLevel = string.Empty;
                // This search runs on the whole page, not the info block. A match that does not
                // mention a villa leaves SubType unchanged.
                if (FFHelper.TrySubString1(context.Html, "物业类型", "</dd>", out sLevel))
                {
                    if (FFHelper.ContainsString(sLevel, "别墅"))
                    {
                        data.SubType = HouseDataSubType.SubType1;
                    }
                }


                string ts1 = string.Empty;
                // Orientation and fitment are stored as stripped text, with no further parsing.
                if (FFHelper.TrySubString1(s, "向：", "</dd>", out ts1))
                {
                    data.HouseOri = FFHelper.ClearHTML(ts1);
                }

                string s9 = string.Empty;
                if (FFHelper.TrySubString1(s, "修：", "</dd>", out s9))
                {
                    data.FitmentType = FFHelper.ClearHTML(s9);
                }

                string s20 = string.Empty;
                if (FFHelper.TrySubString1(s, "配置设施：", "</dt>", out s20))
                {
                    s20 = FFHelper.ClearHTML(s20);
                    // Only ASCII commas split the list, and empty pieces are kept. The pieces are
                    // appended, so items already in HouseHave stay.
                    data.RentData.HouseHave.AddRange(s20.Split(','));
                }


                HtmlElement he = null;
                // The description is stored as the element's HTML, without ClearHTML, unlike the
                // other text fields.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.WithClassName, "div", "describe mt10", ref he))
                {
                    data.Content = he.HTML;
                }

                // The two image passes are not exclusive, so an image inside an img-class div that
                // also has an onerror handler is added twice.
                foreach (HtmlElement item in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    // Only divs whose class equals the image marker are used. Every img inside
                    // them goes through the shared image parser.
                    if (!FFHelper.EqualsString(item.CssClass, "img"))
                    {
                        continue;
                    }
                    foreach (HtmlElement imgHe in item.GetElementsByTagName("img"))
                    {
                        HouseImage hi = PerDataExtracter.ParseHouseImageByImageHtmlElement(imgHe);
                        data.AddPictureByHouseImage(hi);
                    }
                }

                foreach (var item in context.HtmlDocument.GetElementsByTagName("img"))
                {
                    var he2 = (HtmlElement)item;
                    // Images without an onerror attribute are skipped in this pass.
                    var src = he2.GetAttributeString("onerror", "");
                    if (!string.IsNullOrEmpty(src))
                    {
                        string t1 = string.Empty;
                        // The URL is the text between the first two single quotes. For example,
                        // onerror="this.src='a.jpg'" gives a.jpg. Without a quoted part the image
                        // is skipped.
                        if (FFHelper.TrySubString1(src, "'", "'", out t1))
                        {
                            HouseImage hi = new HouseImage();
                            hi.Image = t1;
                            // Floor-plan images are recognised by their markup or by their src
                            // path; estate images by their markup; everything else counts as a
                            // photo.
                            if (FFHelper.ContainsString(he2.XHTML, "户型") || FFHelper.ContainsString(he2.GetAttributeString("src", ""), "houseinfo"))
                            {
                                hi.ImageType = HouseImageEnum.HouseType;
                                data.HouseTypeImages.Add(hi);
                            }
                            else if (FFHelper.ContainsString(he2.XHTML, "小区"))
                            {
                                hi.ImageType = HouseImageEnum.BriefImageInfo;
                                data.AreaImages.Add(hi);
                            }
                            else
                            {
                                hi.ImageType = HouseImageEnum.Picture;
                                data.Images.Add(hi);
                            }
                        }
                    }
                }
            }

        }

    }
}
