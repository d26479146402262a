/*
 * Parses one listing detail page into a HouseData record. The sell and rent entry points both go
 * through the instance GetData, which wraps the WebBrowser in a UTF-8 CollectContext and hands it,
 * with this object as the target, to the static GetData. The static method sets the data type from
 * the URL and reads the title and contact name from the whole page. It reads price, area, layout,
 * floor, estate and phone from the "house_source_info" list, cutting each value between a label
 * and an end marker. Fitment, orientation, age, facilities, description and photos are read only
 * when the context is browser-backed. Most fields are written only when their markers are found,
 * so absent items leave earlier values in place.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;
using System.Windows.Forms;
using HtmlElement = Openlab.Utils.Html.HtmlElement;
namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Detail page parser for one site; the data type comes from the URL, not from the caller.
    /// </summary>
    public class CqqqSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Whichever override is called, the result is the same, because GetData picks the data
        /// type itself.
        /// </summary>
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
            // The page text is taken as UTF-8 for this site, whatever the browser reports.
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            // Passing this as the target means the static parser fills the fields of this instance
            // in place.
            GetData(context, this);
        }

        /// <summary>
        /// Static so it can run on any CollectContext and HouseData pair. DataType is always set
        /// first, even if nothing else on the page can be read.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            // Only URLs containing "=zu" are treated as rentals; every other URL is a sale.
            if (context.PageUrl.Contains("=zu"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }


            {
                #region title
                string titleStr = string.Empty;
                // The title is cut from the "title" attribute to the closing h2. The second cut
                // then drops everything up to and including the first ">", which ends the opening
                // tag.
                if (FFHelper.TrySubString1(context.Html, @"""title""", "</h2>", out titleStr))
                {
                    if (FFHelper.TrySubString1(titleStr, ">", "", out titleStr))
                    {
                        // Inner tags such as spans are removed, so only the visible title text is
                        // stored.
                        data.Title = FFHelper.ClearHTML(titleStr);
                    }
                }
                #endregion
            }
            string dataHtml = string.Empty;
            // If the info list cannot be found, dataHtml stays empty and every field lookup on it
            // fails.
            FFHelper.TrySubString1(context.Html, "house_source_info", "</ul>", out dataHtml);
            {
                #region price
                string priceHtml = string.Empty;
                // Rent prices end at an ASCII "(" and sale prices at a full-width "（"; when both
                // match, the second wins.
                if (FFHelper.TrySubString1(dataHtml, "金：", "(", out priceHtml))
                {
                    // The price is parsed into data through the ref argument. The currency text
                    // cut here is not stored separately.
                    PerDataExtracter.TryParsePrice(priceHtml, ref data);
                }
                if (FFHelper.TrySubString1(dataHtml, "价：", "（", out priceHtml))
                {
                    PerDataExtracter.TryParsePrice(priceHtml, ref data);
                }
                #endregion
            }
            {
                #region area
                string areaHtml = string.Empty;
                // The "㎡" unit is the end marker, so only the number and any text before it reach
                // the area parser.
                if (FFHelper.TrySubString1(dataHtml, "积：", "㎡", out areaHtml))
                {
                    PerDataExtracter.TryParseBuildArea(areaHtml, ref data);
                }
                #endregion
            }
            {
                #region type
                string typeHtml = string.Empty;
                // The layout text runs to the end of its list item, and TryParseHouseType1 takes
                // out the room counts.
                if (FFHelper.TrySubString1(dataHtml, "型：", "</li>", out typeHtml))
                {
                    PerDataExtracter.TryParseHouseType1(typeHtml, ref data);
                }
                #endregion
            }
            {
                #region floor
                string floorHtml = string.Empty;
                if (FFHelper.TrySubString1(dataHtml, "楼层：", "</li>", out floorHtml))
                {
                    // The floor text is passed without ClearHTML, so the floor parser receives any
                    // inline markup as well.
                    PerDataExtracter.TryParseHouseFloor(floorHtml, ref data);
                }
                #endregion
            }
            {
                #region address
                string areaHtml = string.Empty;
                // areaHtml is reused here for the estate text. For "X（A-B）" this gives AreaName
                // "X", Wymc "A" and CommName "B".
                if (FFHelper.TrySubString1(dataHtml, "楼盘名称：", "</li>", out areaHtml))
                {
                    areaHtml = FFHelper.ClearHTML(areaHtml);
                    // With a full-width bracket, the text before it is the estate name and "A-B"
                    // inside it fills Wymc and CommName; without one the whole text becomes the
                    // address.
                    if (FFHelper.ContainsString(areaHtml, "（"))
                    {
                        // AreaName is passed as an out argument, so the call assigns it even when
                        // the cut does not succeed.
                        FFHelper.TrySubString1(areaHtml, "", "（", out data.AreaName);
                        FFHelper.TrySubString1(areaHtml, "（", "）", out areaHtml);
                        // Empty pieces are dropped, so "A--B" still gives two parts. With "A-B-C",
                        // only the first two parts are used.
                        string[] strs = areaHtml.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                        if (strs.Length > 0)
                        {
                            data.Wymc = strs[0];
                        }
                        if (strs.Length > 1)
                        {
                            data.CommName = strs[1];
                        }
                    }
                    else
                    {
                        // Without a bracket, AreaName, Wymc and CommName are left untouched.
                        data.Address = areaHtml;
                    }
                }
                #endregion
            }
            {
                #region info
                string telStr = string.Empty;
                // The phone text after the first ">" is stored without ClearHTML, unlike most
                // other fields.
                if (FFHelper.TrySubString1(dataHtml, @"full phone""", "</li>", out telStr))
                {
                    if (FFHelper.TrySubString1(telStr, ">", "", out telStr))
                    {
                        data.CustomerData.CustomerTel = telStr;
                    }
                }
                // The contact name is read from the whole page, not the info list, and leftover
                // ">" characters are removed.
                if (FFHelper.TrySubString1(context.Html, @"""first mt10""", "</p>", out telStr))
                {
                    if (FFHelper.TrySubString1(telStr, ">", "", out telStr))
                    {
                        // ClearHtmlAndStrings strips the tags and also removes each string in the
                        // given array.
                        telStr = FFHelper.ClearHtmlAndStrings(telStr, new string[] { ">" });
                        data.CustomerData.Customer = telStr;
                    }
                }
                #endregion info
            }
            // Fitment, orientation, age, facilities, description and photos need a live browser
            // document.
            if (context.IsBrowser)
            {
                #region 排除采集活动的特殊情况
                {
                    #region Roomtype
                    {
                        #region Fitment
                        string fitmentHtml = string.Empty;
                        // Fitment, orientation and age are still cut from the dataHtml string, but
                        // only inside this browser-only branch.
                        if (FFHelper.TrySubString1(dataHtml, "装修：", "</li>", out fitmentHtml))
                        {
                            data.FitmentType = FFHelper.ClearHTML(fitmentHtml);
                        }
                        #endregion
                    }
                    {
                        #region HouseOri
                        string oriHtml = string.Empty;
                        if (FFHelper.TrySubString1(dataHtml, "朝向：", "</li>", out oriHtml))
                        {
                            data.HouseOri = FFHelper.ClearHTML(oriHtml);
                        }
                        #endregion
                    }
                    {
                        #region HouseAge
                        string ageHtml = string.Empty;
                        if (FFHelper.TrySubString1(dataHtml, "年代：", "</li>", out ageHtml))
                        {
                            // ParseHouseYear returns the age directly, and it is assigned whenever
                            // the label is found.
                            data.HouseAge = PerDataExtracter.ParseHouseYear(ageHtml);
                        }
                        #endregion
                    }

                    {
                        #region Service
                        string serviceHtml = string.Empty;
                        if (FFHelper.TrySubString1(dataHtml, "配套设施：", "</li>", out serviceHtml))
                        {
                            // Facilities go into RentData.HouseHave for both rent and sale pages.
                            serviceHtml = FFHelper.ClearHTML(serviceHtml);
                            // Facilities are listed with the Chinese enumeration comma '、'.
                            data.RentData.HouseHave.AddRange(serviceHtml.Split('、'));
                        }
                        #endregion
                    }
                    {
                        #region other
                        HtmlElement contentElem = null;
                        // The description div is matched by its full class string "mb15 detail
                        // f14".
                        if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "div", "mb15 detail f14", ref contentElem))
                        {
                            // The element's HTML markup is stored, not its plain text, so the
                            // description keeps its formatting tags.
                            data.Content = contentElem.HTML;
                        }
                        #endregion
                    }
                    {
                        #region pic
                        // Every p element in the document is scanned, not only those inside the
                        // description.
                        List<HtmlElement> pElements = context.HtmlDocument.GetElementsByTagName("p");
                        foreach (HtmlElement p in pElements)
                        {
                            // Every <p> with class exactly "mb15" counts as a photo holder, and
                            // only its first image is taken.
                            if (FFHelper.EqualsString(p.CssClass, "mb15"))
                            {
                                HtmlElement isPics = null;
                                // TryGetTopHtmlElement gives the first img under the paragraph.
                                // Paragraphs without an image are skipped.
                                if (OpenlabHtmlHelper.TryGetTopHtmlElement(p, "img", ref isPics))
                                {
                                    HouseImage hi = new HouseImage();
                                    // The src is stored as written, without making it absolute.
                                    hi.Image = isPics.GetAttributeString("src", "");
                                    // Each matching paragraph adds one HouseImage, in document
                                    // order.
                                    data.AddPictureByHouseImage(hi);
                                }
                            }
                        }
                        #endregion
                    }
                    #endregion
                }
                #endregion
            }
        }
    }
}
