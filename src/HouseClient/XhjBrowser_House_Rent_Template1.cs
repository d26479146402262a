/*
 * Extracts listing fields from a page's raw HTML into a HouseData by string slicing. Most fields
 * come from the basic-info section bounded by the jicuxinxi and fytp markers. Each is found by a
 * Chinese label, such as 积：, up to a closing </li>, and is passed to PerDataExtracter or
 * ClearHTML. Only when the context comes from a browser does it also read age, orientation,
 * fitment, the description paragraph and the image list.
 */
using System;
using System.Collections.Generic;

namespace HouseClient
{
    public class XhjBrowser_House_Rent_Template1
    {
        public static void SetData(WebInfoExtracter.CollectContext context, ref HouseData data)
        {
            string info = string.Empty;
            // The section ends at the fytp marker, or at fytp_t when fytp is absent. Every later
            // lookup searches only this slice, except the title and the image list.
            if (!WebInfoExtracter.FFHelper.TrySubString1(context.Html, @"""jicuxinxi""", @"""fytp""", out info))
            {
                WebInfoExtracter.FFHelper.TrySubString1(context.Html, @"""jicuxinxi""", @"""fytp_t""", out info);
            }

            //标题
            string title = string.Empty;
            // The title comes from the h1 element, or else from the quoted value after the
            // titleShow marker.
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
            if (WebInfoExtracter.FFHelper.TrySubString1(info, @"租：", "元", out price))
            {
                WebInfoExtracter.PerDataExtracter.TryParsePrice(price, ref data);
            }
            // Both price labels are tried; when both are present, the 价： price is parsed last.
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
            if (WebInfoExtracter.FFHelper.TrySubString1(info, @"积：", @"m²", out mj))
            {
                WebInfoExtracter.PerDataExtracter.TryParseBuildArea(mj, ref data);
            }

            //房型
            string type = string.Empty;
            if (WebInfoExtracter.FFHelper.TrySubString1(info, @"型：", @"</li>", out type))
            {
                WebInfoExtracter.PerDataExtracter.TryParseHouseType1(type, ref data);
            }

            //楼层
            string floor = string.Empty;
            if (WebInfoExtracter.FFHelper.TrySubString1(info, @"层：", @"</li>", out floor))
            {
                WebInfoExtracter.PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }

            //楼盘
            string name = string.Empty;
            string wy = string.Empty;
            string region = string.Empty;
            string loupan = string.Empty;
            // A value like "[A] B" puts A into Wymc and the text after ] into AreaName; without
            // brackets, the whole cleaned value becomes AreaName.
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

            // This block is skipped for non-browser contexts, so this method sets no age,
            // orientation, fitment, content or images for them.
            if (context.IsBrowser)
            {
                string fitmentType = string.Empty;
                string houseYear = string.Empty;
                string houseOri = string.Empty;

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
                // Content becomes the HTML of the top p element under the miaosu_center div, and
                // stays as it was if either element is missing.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByAttribute1, "div", "miaosu_center", ref div))
                {
                    Openlab.Utils.Html.HtmlElement he = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(div, "p", ref he))
                    {
                        data.Content = he.HTML;
                    }
                }

                //图片
                string htmlImgs = string.Empty;
                // Reads the quoted, comma-separated list after imgs":[ and splits it on quotes and
                // commas, dropping empty pieces.
                if (WebInfoExtracter.FFHelper.TrySubString1(context.Html, @"imgs"":[""", @"""]", out htmlImgs))
                {
                    var lisImg = new List<string>();
                    lisImg.AddRange(htmlImgs.Split(new char[] { '\"', ',' }, StringSplitOptions.RemoveEmptyEntries));
                    string areaImage = string.Empty;
                    string houseImage = string.Empty;
                    // With three or more entries, the last is the house layout image, the one
                    // before it is the community layout image, and the rest are photos. For
                    // example, a,b,c,d gives photos a and b, area image c and house image d.
                    if (lisImg.Count >= 3)
                    {
                        houseImage = lisImg[lisImg.Count - 1];
                        lisImg.RemoveAt(lisImg.Count - 1);
                        areaImage = lisImg[lisImg.Count - 1];
                        lisImg.RemoveAt(lisImg.Count - 1);
                    }
                    foreach (var item in lisImg)
                    {
                        var image = new HouseImage();
                        image.Image = item;
                        image.ImageType = HouseImageEnum.房源实景图;
                        data.Images.Add(image);
                    }
                    // With fewer than three entries, every entry is a photo, and the area and
                    // house layout entries are still added with empty Image strings.
                    var imageArea = new HouseImage();
                    imageArea.Image = areaImage;
                    imageArea.ImageType = HouseImageEnum.小区户型图;
                    data.AreaImages.Add(imageArea);

                    var imageHouse = new HouseImage();
                    imageHouse.Image = houseImage;
                    imageHouse.ImageType = HouseImageEnum.房源户型图;
                    data.HouseTypeImages.Add(imageHouse);
                }
            }
        }
    }
}
