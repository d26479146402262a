/*
 * Parses a house listing's detail page into a HouseData. The title comes first. After that,
 * everything depends on finding the "detail_msg" block. The price label decides the type: a price
 * in 万 marks a sale (Old) and a rent in 元 marks a rental (New). Area, layout, floor, name and
 * address come from labels in the block, and the area names come from the breadcrumb links. The
 * contact name and phone come from the page. Browser-sourced pages also get the villa subtype,
 * age, orientation, decoration, facilities, a description with its headings removed, and the
 * description's images.
 */
using System;
using System.Collections.Generic;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    internal class SoufangBrowser_House
    {
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            string pageHtml = context.Html;
            string txt = string.Empty;

            //标题
            if (FFHelper.TrySubString1(pageHtml, @"""detail_l""", @"</h2>", out txt))
            {
                if (FFHelper.TrySubString3(txt, ">", "", out txt))
                {
                    // Only the text after the last '>' found is kept, so the tag markup before the
                    // heading text is dropped.
                    data.Title = FFHelper.ClearHTML(txt);
                }
            }

            //关键信息
            string keyMsg = string.Empty;
            if (!FFHelper.TrySubString1(pageHtml, @"""detail_msg""", "</div>", out keyMsg))
            {
                // Without the "detail_msg" block the method returns here, so only the title is
                // filled, with no contact data or browser-only fields.
                return;
            }

            //租售价格
            if (FFHelper.TrySubString1(keyMsg, "价：", "万", out txt))
            {
                data.DataType = HouseDataType.Old;
                PerDataExtracter.TryParsePrice(txt, ref data);
            }
            else if (FFHelper.TrySubString1(keyMsg, "金：", "元", out txt))
            {
                data.DataType = HouseDataType.New;
                PerDataExtracter.TryParsePrice(txt, ref data);
            }
            //面积
            if (FFHelper.TrySubString1(keyMsg, "积：", "</li>", out txt))
            {
                PerDataExtracter.TryParseBuildArea(txt, ref data);
            }

            //户型
            if (FFHelper.TrySubString1(keyMsg, "型：", "</li>", out txt))
            {
                PerDataExtracter.TryParseHouseType1(txt, ref data);
            }

            //楼层
            if (FFHelper.TrySubString1(keyMsg, "层：", "</li>", out txt))
            {
                PerDataExtracter.TryParseHouseFloor(txt, ref data);
            }

            //小区名称
            string aa = string.Empty;
            if (FFHelper.TrySubString1(pageHtml, @"""list_nav""", "</div>", out aa))
            {
                List<string> aa_list = FFHelper.SplitByHtmlElement(aa, "a");
                // The breadcrumb is split by anchor. With 4 links the third gives Wymc. With 5
                // links the third gives Wymc and the fourth gives CommName, with '租房' and '二手房'
                // removed from both. Any other count fills neither field.
                if (aa_list.Count == 4)
                {
                    data.Wymc = FFHelper.ClearStrings(aa_list[2], "租房", "二手房");
                }
                if (aa_list.Count == 5)
                {
                    data.Wymc = FFHelper.ClearStrings(aa_list[2], "租房", "二手房");
                    data.CommName = FFHelper.ClearStrings(aa_list[3], "租房", "二手房");
                }
            }

            if (FFHelper.TrySubString1(keyMsg, "称：", "</li>", out aa))
            {
                data.AreaName = FFHelper.ClearHTML(aa);
            }

            //地址           
            if (FFHelper.TrySubString1(keyMsg, "址：", "</li>", out aa))
            {
                aa = FFHelper.ClearHTML(aa);
                data.Address = aa;
            }

            string username = string.Empty;
            if (FFHelper.TrySubString1(pageHtml, "\"people_name\"", "</p>", out username))
            {
                if (FFHelper.TrySubString1(username, ">", "", out username))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(username);
                }
            }

            string tel = string.Empty;
            if (FFHelper.TrySubString1(pageHtml, @"""phone width""", @"</span>", out tel))
            {
                if (FFHelper.TrySubString1(tel, ">", "", out tel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
                }
            }

            if (context.IsBrowser)
            {
                //物业类型（别墅等）
                string pro = string.Empty;
                if (FFHelper.TrySubString1(context.Html, "物业类型：", "</li>", out pro))
                {
                    // Only the villa property type changes SubType, so other types keep their
                    // earlier subtype.
                    if (FFHelper.ContainsString(pro, "别墅"))
                    {
                        data.SubType = HouseDataSubType.Villa;
                    }
                }

                //建成年代
                string ageTxt = string.Empty;
                if (FFHelper.TrySubString1(keyMsg, "代：", "年", out ageTxt))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(ageTxt);
                }

                //朝向
                string oriTxt = string.Empty;
                // Orientation is the one lookup that ends at '</span>' and takes an extra count
                // argument.
                if (FFHelper.TrySubString1(keyMsg, "向：", 5, "</span>", out oriTxt))
                {
                    data.HouseOri = FFHelper.ClearHTML(oriTxt);
                }

                //装修
                string decorationTxt = string.Empty;
                if (FFHelper.TrySubString1(keyMsg, "修：", "</li>", out decorationTxt))
                {
                    data.FitmentType = FFHelper.ClearHTML(decorationTxt);
                }

                //配套设施
                string haveTxt = string.Empty;
                if (FFHelper.TrySubString1(context.Html, "配套设施：", "</li>", out haveTxt))
                {
                    haveTxt = FFHelper.ClearHTML(haveTxt);
                    // Facilities are split on the ASCII comma, and empty entries are kept.
                    data.RentData.HouseHave.AddRange(haveTxt.Split(','));
                }

                HtmlElement contentHE = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.HasAttributeOrClass, "div", @"home_depict", ref contentHE))
                {
                    HtmlElement contentTitleHE = null;
                    // The first h2 and h5 and a div matched by 'span' are removed from the
                    // description element, so they are not part of the Content HTML captured
                    // below.
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(contentHE, @"h2", ref contentTitleHE))
                    {
                        contentTitleHE.Remove();
                    }
                    HtmlElement contentTitle2HE = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(contentHE, @"h5", ref contentTitle2HE))
                    {
                        contentTitle2HE.Remove();
                    }
                    HtmlElement contentTimeHE = null;
                    if (OpenlabHtmlHelper.TryGetHtmlElement(contentHE, TryGetHEByTagEnum.HasAttributeOrClass, "div", @"span", ref contentTimeHE))
                    {
                        contentTimeHE.Remove();
                    }
                    data.Content = contentHE.HTML;
                }

                //图片
                foreach (HtmlElement div in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    // A div is used only if its CssClass equals 'home_depict' exactly.
                    if (!object.Equals(div.CssClass, "home_depict"))
                    {
                        continue;
                    }
                    foreach (HtmlElement img in div.GetElementsByTagName("img"))
                    {
                        HouseImage image = new HouseImage();
                        image.Image = FFHelper.GetAbsoluteUrl(img.GetAttributeString("src", ""), context.PageUrl);
                        image.ImageType = HouseImageEnum.HouseImage;
                        // These images go straight into data.Images with type HouseImage, not
                        // through AddPictureByHouseImage as the other parsers do.
                        data.Images.Add(image);
                    }
                }
            }
        }
    }

}
