/*
 * Extracts listing fields from a sale page into a HouseData, using the same text slicing as the
 * rent template for the basic-info section, title, price, rent type, area, layout, floor, estate
 * and address. For browser contexts it also reads age, orientation, fitment and the description.
 * It then collects image src attributes from three tab containers, con_one_1, con_one_2 and
 * con_one_3, into Images, AreaImages and HouseTypeImages respectively.
 */
using HouseClient.WebInfoExtracter;
using Openlab.Utils.Html;

namespace HouseClient
{
    public class XhjBrowser_House_Sell_Template1
    {
        public static void SetData(WebInfoExtracter.CollectContext context, ref HouseData data)
        {
            string info = string.Empty;
            // The basic-info slice runs from jicuxinxi to fytp, or to fytp_t when fytp is missing;
            // later label lookups search only this slice.
            if (!WebInfoExtracter.FFHelper.TrySubString1(context.Html, @"""jicuxinxi""", @"""fytp""", out info))
            {
                WebInfoExtracter.FFHelper.TrySubString1(context.Html, @"""jicuxinxi""", @"""fytp_t""", out info);
            }

            //标题
            string title = string.Empty;
            // Falls back to the quoted value after the titleShow marker when no h1 title is found.
            if (WebInfoExtracter.FFHelper.TrySubString5(context.Html, @"<h1", out title))
            {
                data.Title = title;
            }
            else
            {
                if (WebInfoExtracter.FFHelper.TrySubString1(context.Html, @"""titleShow""", ">", out title))
                {
                    if (WebInfoExtracter.FFHelper.TrySubString1(title, @"""", @"""", out title))
                    {
                        data.Title = title;
                    }
                }
            }

            //价格
            string price = string.Empty;
            // Both labels are tried in order, so a 价： price is parsed after a 租： price.
            if (WebInfoExtracter.FFHelper.TrySubString1(info, @"租：", "元", out price))
            {
                WebInfoExtracter.PerDataExtracter.TryParsePrice(price, ref data);
            }
            if (WebInfoExtracter.FFHelper.TrySubString1(info, @"价：", "元", out price))
            {
                WebInfoExtracter.PerDataExtracter.TryParsePrice(price, ref data);
            }

            //整租
            if (WebInfoExtracter.FFHelper.ContainsString(info, @"整租"))
            {
                data.RentData.RentType = RentType.整租;
            }
            else
            {
                data.RentData.RentType = RentType.合租;
            }

            //面积
            string mj = string.Empty;
            // The area text runs from 积： up to m² and is left to TryParseBuildArea.
            if (WebInfoExtracter.FFHelper.TrySubString1(info, @"积：", @"m²", out mj))
            {
                WebInfoExtracter.PerDataExtracter.TryParseBuildArea(mj, ref data);
            }

            //房型
            string type = string.Empty;
            // The layout text from 型： to </li> goes to TryParseHouseType1.
            if (WebInfoExtracter.FFHelper.TrySubString1(info, @"型：", @"</li>", out type))
            {
                WebInfoExtracter.PerDataExtracter.TryParseHouseType1(type, ref data);
            }

            //楼层
            string floor = string.Empty;
            // The floor text runs from 层： to the closing </li>.
            if (WebInfoExtracter.FFHelper.TrySubString1(info, @"层：", @"</li>", out floor))
            {
                WebInfoExtracter.PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }

            //楼盘
            string name = string.Empty;
            string wy = string.Empty;
            string region = string.Empty;
            string loupan = string.Empty;
            // For "[A] B", A goes to Wymc and the text after ] goes to AreaName; with no brackets,
            // the whole cleaned value is the AreaName.
            if (WebInfoExtracter.FFHelper.TrySubString1(info, @"楼盘：", @"</li>", out loupan))
            {
                if (WebInfoExtracter.FFHelper.TrySubString1(loupan, @"[", @"]", out wy))
                {
                    data.Wymc = WebInfoExtracter.FFHelper.ClearHTML(wy);
                    if (WebInfoExtracter.FFHelper.TrySubString1(loupan, @"]", @"", out region))
                    {
                        data.AreaName = WebInfoExtracter.FFHelper.ClearHTML(region);
                    }
                }
                else
                {
                    data.AreaName = WebInfoExtracter.FFHelper.ClearHTML(loupan);
                }
            }

            //详细地址
            if (WebInfoExtracter.FFHelper.TrySubString1(info, @"址：", @"</li>", out loupan))
            {
                data.Address = WebInfoExtracter.FFHelper.ClearHtmlAndStrings(loupan, "〖", "地图查看", "〗");
            }

            // Everything in this block is skipped unless IsBrowser is set, as SetData in
            // XhjSpiderForBrowser does.
            if (context.IsBrowser)
            {
                string houseYear = string.Empty;
                string houseOri = string.Empty;
                string fitmentType = string.Empty;
                //楼龄
                if (WebInfoExtracter.FFHelper.TrySubString1(info, @"龄：", @"</li>", out houseYear))
                {
                    data.HouseAge = WebInfoExtracter.PerDataExtracter.ParseHouseYear(houseYear);
                }

                //朝向
                if (WebInfoExtracter.FFHelper.TrySubString1(info, @"向：", @"</li>", out houseOri))
                {
                    data.HouseOri = WebInfoExtracter.FFHelper.ClearHTML(houseOri);
                }

                //装修
                if (WebInfoExtracter.FFHelper.TrySubString1(info, @"修：", @"</li>", out fitmentType))
                {
                    data.FitmentType = WebInfoExtracter.FFHelper.ClearHTML(fitmentType);
                }

                Openlab.Utils.Html.HtmlElement div = null;
                // Content is the HTML of the top p under miaosu_center; a missing div or p leaves
                // Content as it was.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByAttribute1, "div", "miaosu_center", ref div))
                {
                    Openlab.Utils.Html.HtmlElement he = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(div, "p", ref he))
                    {
                        data.Content = he.HTML;
                    }
                }

                //地图
                var node = context.HtmlDocument.GetElementById("con_one_1");
                if (node != null)
                {
                    Openlab.Utils.Html.HtmlElement div1 = null;
                    if (OpenlabHtmlHelper.TryGetHtmlElement(node, TryGetHEByTagEnum.ByAttribute1, "ul", "guideMinmapCon", ref div1))
                    {
                        foreach (var img in div1.GetElementsByTagName("img"))
                        {
                            var image = new HouseImage();
                            // An img without src yields an empty Image string rather than being
                            // skipped.
                            image.Image = img.GetAttributeString("src","");
                            image.ImageType = HouseImageEnum.房源实景图;
                            data.Images.Add(image);
                        }
                    }
                }

                //小区图片
                var node1 = context.HtmlDocument.GetElementById("con_one_2");
                if (node1 != null)
                {
                    Openlab.Utils.Html.HtmlElement div1 = null;
                    if (OpenlabHtmlHelper.TryGetHtmlElement(node1, TryGetHEByTagEnum.ByAttribute1, "ul", "guideMinmapCon", ref div1))
                    {
                        foreach (var img in div1.GetElementsByTagName("img"))
                        {
                            var image = new HouseImage();
                            image.Image = img.GetAttributeString("src", "");
                            image.ImageType = HouseImageEnum.小区户型图;
                            data.AreaImages.Add(image);
                        }
                    }
                }

                //户型图片
                var node2 = context.HtmlDocument.GetElementById("con_one_3");
                if (node2 != null)
                {
                    Openlab.Utils.Html.HtmlElement div1 = null;
                    if (OpenlabHtmlHelper.TryGetHtmlElement(node2, TryGetHEByTagEnum.ByAttribute1, "ul", "guideMinmapCon", ref div1))
                    {
                        foreach (var img in div1.GetElementsByTagName("img"))
                        {
                            var image = new HouseImage();
                            image.Image = img.GetAttributeString("src", "");
                            image.ImageType = HouseImageEnum.房源户型图;
                            data.HouseTypeImages.Add(image);
                        }
                    }
                }

            }

            
        }
    }
}
