/*
 * Extracts one house listing from a loaded page into a HouseData object: a title, sale or rent
 * price, area, layout, location names and contact details. Text fields are cut out of the raw HTML
 * between fixed label markers. Most price, area, layout and floor values go through
 * PerDataExtracter. The instance methods only wrap the browser in a UTF-8 CollectContext and pass
 * themselves as the target. The static GetData does the work, so other callers can fill any
 * HouseData from a context. Floors, fitment, age, orientation, facilities, description HTML and
 * pictures are read only when the context comes from a live browser.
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
    /// Page parser that is also the HouseData it fills, so sell and rent requests both write into
    /// this same instance.
    /// </summary>
    public class MzhwSpiderForBrowser : HouseData
    {
        public override void GetSellData(WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetRentData(WebBrowser browser)
        {
            GetData(browser);
        }

        /// <summary>
        /// Wraps the browser in a context that decodes the page as UTF-8, then fills this object
        /// through the shared static parser.
        /// </summary>
        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }

        /// <summary>
        /// Each block below is independent: when its marker is missing, the matching field keeps
        /// whatever value it already had, so a partly matching page still gives a partly filled
        /// record.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            string bodyHtml = string.Empty;
            // Every later search starts from the body, so markers that also appear in the head are
            // not matched.
            FFHelper.TrySubString1(context.Html, "<body", "", out bodyHtml);
            {
                #region title
                string titleStr = string.Empty;
                // The title is taken from the first h1 after the "de_info cf" class marker,
                // keeping only the text after the opening h1 tag.
                if (FFHelper.TrySubString1(bodyHtml, "\"de_info cf\"", "</h1>", out titleStr))
                {
                    if (FFHelper.TrySubString1(titleStr, "<h1>", "", out titleStr))
                    {
                        data.Title = titleStr;
                    }
                }
                #endregion
            }
            string dataHtml = bodyHtml;
            // Narrows the search to the block between the "house_info" marker and "a_fangyuan",
            // where the price, area, layout, contact and floor labels are searched.
            FFHelper.TrySubString1(bodyHtml, @"""house_info""", "a_fangyuan", out dataHtml);
            {
                #region price
                string priceHtml = string.Empty;
                // The label decides the listing kind: a sale-price label (ending at the
                // ten-thousand unit) marks a sale, and a rent label (ending at the yuan unit)
                // marks a rental. The sale label is tried first.
                if (FFHelper.TrySubString1(dataHtml, "售价：", "万", out priceHtml))
                {
                    data.DataType = HouseDataType.Sell;
                    PerDataExtracter.TryParsePrice(priceHtml, ref data);
                }
                else if (FFHelper.TrySubString1(dataHtml, "租金：", "元", out priceHtml))
                {
                    data.DataType = HouseDataType.Rent;
                    PerDataExtracter.TryParsePrice(priceHtml, ref data);
                }
                #endregion
            }
            {
                #region area
                string areaHtml = string.Empty;
                if (FFHelper.TrySubString1(dataHtml, "面积：", "平米", out areaHtml))
                {
                    PerDataExtracter.TryParseBuildArea(areaHtml, ref data);
                }
                #endregion
            }
            {
                #region type
                string typeHtml = string.Empty;
                // The layout text runs from its label to the end of the table row and is parsed by
                // TryParseHouseType1.
                if (FFHelper.TrySubString1(dataHtml, "户型：", "</tr>", out typeHtml))
                {
                    PerDataExtracter.TryParseHouseType1(typeHtml, ref data);
                }
                #endregion
            }
            {
                #region address
                string communityName = string.Empty;
                string distinct = string.Empty;
                string address = string.Empty;
                string distinctAddress = string.Empty;
                // Region text is searched in the whole body, not the narrowed block. Closing
                // anchor tags become ';' before the tags are stripped, so each link text is its
                // own segment. For example, "<a>A</a><a>B</a>" becomes "A;B;", which gives Wymc
                // "A" and CommName "B".
                if (FFHelper.TrySubString1(bodyHtml, "区域：", "类型：", out distinctAddress))
                {
                    distinctAddress = distinctAddress.Replace("</a>", ";");
                    distinctAddress = FFHelper.ClearHTML(distinctAddress);
                    string[] strs = distinctAddress.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strs.Length > 0)
                    {
                        data.Wymc = strs[0];
                    }
                    if (strs.Length > 1)
                    {
                        data.CommName = strs[1];
                    }
                }
                // Community name: any text from the first "(" onward is cut off, so only the name
                // itself is kept.
                if (FFHelper.TrySubString1(bodyHtml, "小区：", "</tr>", out distinctAddress))
                {
                    distinctAddress = FFHelper.ClearHTML(distinctAddress);
                    if (distinctAddress.Contains("("))
                    {
                        FFHelper.TrySubString1(distinctAddress, "", "(", out distinctAddress);
                    }
                    data.AreaName = distinctAddress;
                }
                // Street address, trimmed at the first "(" the same way as the community name.
                if (FFHelper.TrySubString1(bodyHtml, "地址：", "</li>", out distinctAddress))
                {
                    distinctAddress = FFHelper.ClearHTML(distinctAddress);
                    if (distinctAddress.Contains("("))
                    {
                        FFHelper.TrySubString1(distinctAddress, "", "(", out distinctAddress);
                    }
                    data.Address = FFHelper.ClearHTML(distinctAddress);
                }
                #endregion
            }
            {
                #region info
                string nameHtml = string.Empty;
                // The owner label is tried before the plain name label, and only the text up to
                // the next tag is kept.
                if (FFHelper.TrySubString1(dataHtml, "房东：", "<", out nameHtml))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(nameHtml);
                }
                else if (FFHelper.TrySubString1(dataHtml, "姓名：", "<", out nameHtml))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(nameHtml);
                }

                string telStr = string.Empty;
                // The "tel" attribute marker sits inside a tag, so the text is first cut after the
                // next ">" to drop the rest of that tag.
                if (FFHelper.TrySubString1(dataHtml, "\"tel\"", "</p>", out telStr))
                {
                    if (FFHelper.TrySubString1(telStr, ">", "", out telStr))
                    {
                        data.CustomerData.CustomerTel = FFHelper.ClearHTML(telStr);
                    }
                }
                #endregion info
            }
            // These fields are read only when the context comes from a live browser, because the
            // description and pictures need its HtmlDocument.
            if (context.IsBrowser)
            {
                #region 排除采集活动的特殊情况
                {
                    #region Floors
                    string floorStr = string.Empty;
                    if (FFHelper.TrySubString1(dataHtml, "楼层：", "</tr>", out floorStr))
                    {
                        // The floor row loses its markup and the ordinal, floor and total
                        // characters, so TryParseHouseFloor gets mostly numbers and separators.
                        floorStr = FFHelper.ClearHtmlAndStrings(floorStr, new string[] { "第", "层", "总" });
                        PerDataExtracter.TryParseHouseFloor(floorStr, ref data);
                    }
                    #endregion
                }
                {
                    #region Other
                    string fitmentStr = string.Empty;
                    // Fitment text has no closing marker of its own, so it ends at the floor label
                    // that follows it on the page.
                    if (FFHelper.TrySubString1(dataHtml, "装修：", "楼层：", out fitmentStr))
                    {
                        data.FitmentType = FFHelper.ClearHTML(fitmentStr);
                    }

                    string houseAgeStr = string.Empty;
                    // House age likewise ends at the next label, the orientation label.
                    if (FFHelper.TrySubString1(dataHtml, "房龄：", "朝向：", out houseAgeStr))
                    {
                        data.HouseAge = PerDataExtracter.ParseHouseYear(houseAgeStr);
                    }
                    string oriStr = string.Empty;
                    if (FFHelper.TrySubString1(dataHtml, "朝向：", "</tr>", out oriStr))
                    {
                        data.HouseOri = FFHelper.ClearHTML(oriStr);
                    }

                    string serviceStr = string.Empty;
                    // Facilities are split on single spaces after tags are removed, and each piece
                    // is appended to RentData.HouseHave.
                    if (FFHelper.TrySubString1(dataHtml, "配套：", "</tr>", out serviceStr))
                    {
                        serviceStr = FFHelper.ClearHTML(serviceStr);
                        data.RentData.HouseHave.AddRange(serviceStr.Split(' '));
                    }
                    #endregion
                }
                {
                    #region other
                    HtmlElement contentElem = null;
                    // The description is the raw inner HTML of the div with id FangyuanCon, kept
                    // with its markup.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Id, "div", "FangyuanCon", ref contentElem))
                    {
                        data.Content = contentElem.HTML;
                    }
                    #endregion
                }
                {
                    #region pic
                    HtmlElement picElem = null;
                    // Each img inside the esfhouse_con div becomes a HouseImage and is added in
                    // document order.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Id, "div", "esfhouse_con", ref picElem))
                    {
                        foreach (HtmlElement e in picElem.GetElementsByTagName("img"))
                        {
                            var houseImage = PerDataExtracter.ParseHouseImageByImageHtmlElement(e);
                            data.AddPictureByHouseImage(houseImage);
                        }
                    }
                    #endregion
                }
                #endregion
            }
        }
    }
}
