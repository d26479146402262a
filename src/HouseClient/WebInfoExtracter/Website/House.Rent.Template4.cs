/*
 * Fills a HouseData record from one rental detail page by cutting labelled pieces out of the raw
 * HTML with FFHelper marker searches and passing the numeric parts to PerDataExtracter parsers.
 * Most fields come from the houseInfo-to-detail block held in zuding, while the contact name and
 * the phone-image URL are searched in the whole page. Facilities, the description and photos need
 * the parsed HtmlDocument, so they are read only when context.IsBrowser is true. Each field is set
 * only when its markers are found, so a missing label leaves that value in data as it was.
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
    public class PrivilinBrowser_House_Rent_Template4
    {
        public static void GetDetailResult(CollectContext context, ref HouseData data)
        {
            // Starts as Type1; only a room-detail item that mentions 合租 (shared rent) below
            // switches it to Type0.
            data.RentData.RentType = RentType.Type1;

            string zuding = string.Empty;
            FFHelper.TrySubString1(context.Html, "\"houseInfo\"", "\"detail\"", out zuding);

            string s = string.Empty;
            if (FFHelper.TrySubString1(zuding, "\"title\"", "</span>", out s))
            {
                // Steps past the end of the title's opening tag, so only its inner text is cleaned
                // and kept.
                if (FFHelper.TrySubString1(s, ">", "", out s))
                {
                    data.Title = FFHelper.ClearHTML(s);
                }
            }

            string rentstate = string.Empty;
            // Rent is the text between 金： and 元, so any label ending in 金： matches and the
            // currency unit is left out.
            if (FFHelper.TrySubString1(zuding, "金：", "元", out rentstate))
            {
                PerDataExtracter.TryParsePrice(rentstate, ref data);
            }

            string houseinfo = string.Empty;
            if (FFHelper.TrySubString1(zuding, "出租间：", "</dt>", out houseinfo))
            {
                // Details are separated by the full-width comma ， rather than the ASCII one. Each
                // piece is tested against the keywords in order and only the first match is used,
                // so a piece holding both 平米 and 层 is read as an area.
                string[] arr = FFHelper.ClearHTML(houseinfo).Split('，');
                foreach (var item in arr)
                {
                    if (FFHelper.ContainsString(item, "平米"))
                    {
                        PerDataExtracter.TryParseBuildArea(item, ref data);
                    }
                    else if (FFHelper.ContainsString(item, "合租"))
                    {
                        data.RentData.RentType = RentType.Type0;
                    }
                    else if (FFHelper.ContainsString(item, "室", "厅", "卫"))
                    {
                        // Example: 3室1厅1卫 contains 室 and goes to the house-type parser.
                        PerDataExtracter.TryParseHouseType1(item, ref data);
                    }
                    else if (FFHelper.ContainsString(item, "装修"))
                    {
                        data.FitmentType = item;
                    }
                    else if (FFHelper.ContainsString(item, "层"))
                    {
                        PerDataExtracter.TryParseHouseFloor(item, ref data);
                    }
                    else if (FFHelper.ContainsString(item, "朝向"))
                    {
                        // Orientation keeps the item text with the 朝向 label removed.
                        data.HouseOri = FFHelper.ClearStrings(item, "朝向");

                    }
                }
            }

            string area = string.Empty;
            if (FFHelper.TrySubString1(zuding, "盘：", "</dt>", out area))
            {
                area = FFHelper.ClearHTML(area);
                // The estate text is split on '-' and empty pieces are dropped. A-B-C sets
                // AreaName A, Wymc B and CommName C, while A--C yields only two pieces, so C lands
                // in Wymc.
                string[] strArea = area.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                if (strArea.Length > 0)
                {
                    data.AreaName = strArea[0];
                }
                if (strArea.Length > 1)
                {
                    data.Wymc = strArea[1];
                }
                if (strArea.Length > 2)
                {
                    data.CommName = strArea[2];
                }
            }


            // area is reused here to hold the address.
            if (FFHelper.TrySubString1(zuding, "址：", "</dt>", out area))
            {
                area = FFHelper.ClearHTML(area);
                data.Address = area;
            }


            string customer = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"mt8\"", "</span>", out customer))
            {
                if (FFHelper.TrySubString1(customer, ">", "", out customer))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                }
            }


            string telurl = string.Empty;
            // The phone is stored as the src URL of an image, not as text.
            if (FFHelper.TrySubString1(context.Html, "\"telgr mt10\"", "/>", out telurl))
            {
                if (FFHelper.TrySubString1(telurl, "src=\"", "\"", out telurl))
                {
                    data.CustomerData.CustomerTelImgUrl = telurl;
                }
            }

            // Everything below reads context.HtmlDocument or browser-rendered markup, so it runs
            // only in browser mode.
            if (context.IsBrowser)
            {
                string facility = string.Empty;
                if (FFHelper.TrySubString1(context.Html, "\"blod\"", "</dd>", out facility))
                {
                    if (FFHelper.TrySubString1(facility, "<dd>", "", out facility))
                    {
                        facility = FFHelper.ClearHTML(facility);
                        // Facilities are split on the ASCII comma, unlike the room details above.
                        data.RentData.HouseHave.AddRange(facility.Split(','));
                    }
                }


                foreach (HtmlElement he in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    // Only the first div whose style is exactly -moz-user-select: none; becomes
                    // the description; break stops the search there.
                    if (FFHelper.EqualsString(he.GetAttributeString("style", ""), "-moz-user-select: none;"))
                    {
                        data.Content = he.HTML;
                        break;
                    }
                }


                string jsonString = string.Empty;
                if (FFHelper.TrySubString1(context.Html, "var photoJsonTop", "</script>", out jsonString))
                {

                    // Collects every bimg value from the photo script, first in the double-quoted
                    // JSON form and, only if none match, in the single-quoted form. Each URL is
                    // added as a BriefImageInfo picture.
                    var leftImgUrl = FFHelper.Split(jsonString, "\"bimg\":\"", "\"");
                    if (leftImgUrl.Count == 0)
                    {
                        leftImgUrl = FFHelper.Split(jsonString, "bimg':'", "'");
                    }

                    foreach (var item in leftImgUrl)
                    {
                        HouseImage hi = new HouseImage();
                        hi.Image = item;
                        hi.ImageType = HouseImageEnum.BriefImageInfo;
                        data.AddPictureByHouseImage(hi);
                    }
                }
            }
        }
    }
}
