/*
 * Scrapes a szhome sale or rent listing page into a HouseData. Both the sell and rent overrides
 * call the instance GetData, which wraps the browser in a UTF-8 CollectContext and passes it, with
 * this object as the target, to the static GetData. The static method finds each field by cutting
 * text between label markers. Most searches stay inside the "tit"…"gallery" header block, and a
 * few search the whole page. Floor, fitment, age, orientation, facilities, description and photos
 * are read only when the context comes from a live browser.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Openlab.Utils;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// http://www.szhome.com/ershou/634264/
    /// http://www.szhome.com/zufang/633130/
    /// http://www.szhome.com/search/ershou/?s%5Bkw%5D=1&s%5Bsc_id%5D=0&s%5Bot_id%5D=5&s%5Barea_feet%5D=0&s%5Bsale_total%5D=0&s%5Brene_unit%5D=0&s%5Bb_id%5D=0&s%5Bprop_type%5D=0&s%5Bp_id%5D=0&s%5Bsort%5D=1&s%5Brene_total%5D=0&s%5Broom_type%5D=0
    /// http://www.szhome.com/zufang/639064.html
    /// 
    /// http://www.szhome.com/ershou/694836/
    /// http://www.szhome.com/ershou/694982/
    /// http://www.szhome.com/ershou/694906/
    /// </summary>
    public class SzhomeSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sale and rent pages share one parser because the page's own price label sets DataType.
        /// </summary>
        public override void GetSellData(WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetRentData(WebBrowser browser)
        {
            GetData(browser);
        }

        /// <summary>
        /// The spider instance is itself the HouseData being filled, so parsed fields land on this
        /// object.
        /// </summary>
        public void GetData(WebBrowser browser)
        {
            // Unlike House365, this site is read as UTF-8.
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }

        /// <summary>
        /// Every assignment happens only when its markers are found, so any field that is not
        /// located keeps whatever value data already had.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            // If the "tit"…"gallery" block is missing, the whole page is searched instead.
            string highLight = context.Html;
            string slice;
            if (FFHelper.TrySubString1(context.Html, "\"tit\"","\"gallery\"", out slice))
            {
                highLight = slice;
            }

            string titleHtml = string.Empty;
            // The title is the first h1 inside the header block, with its tags removed.
            if (FFHelper.TrySubString1(highLight, "<h1>", "</h1>", out titleHtml))
            {
                data.Title = FFHelper.ClearHTML(titleHtml);
            }
            string priceHtml = string.Empty;
            // Whether the page is a sale or a rental is decided by which price label is present.
            // If neither is found, DataType is left unchanged.
            if (FFHelper.TrySubString1(highLight, "总价：", "万", out priceHtml))
            {
                // The cut stops at "万", so for "总价：320万" the price parser receives "320", the
                // amount in units of ten thousand.
                data.DataType = HouseDataType.Sell;
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            else if (FFHelper.TrySubString1(highLight, "租金：", "元", out priceHtml))
            {
                // Rent is cut at "元", so for "租金：2500元" the parser receives "2500".
                data.DataType = HouseDataType.Rent;
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            string areaHtml = string.Empty;
            if (FFHelper.TrySubString1(highLight, "面积：", "㎡", out areaHtml))
            {
                PerDataExtracter.TryParseBuildArea(areaHtml, ref data);
            }
            string typeHtml = string.Empty;
            if (FFHelper.TrySubString1(highLight, "户型：", "</dd>", out typeHtml))
            {
                // This layout is read with TryParseHouseType2, not the TryParseHouseType1 parser
                // used for House365 pages.
                PerDataExtracter.TryParseHouseType2(typeHtml, ref data);
            }
            string areaName = string.Empty;
            // The estate name is searched across the whole page, not only the header block, and
            // anything from "(" onward is dropped.
            if (FFHelper.TrySubString1(context.Html, "小区：", "</dd>", out areaName))
            {
                // Tags are cleared before the "(" check, so the cut works on plain text:
                // "景田花园(福田)" becomes "景田花园".
                areaName = FFHelper.ClearHTML(areaName);
                if (areaName.Contains("("))
                {
                    FFHelper.TrySubString1(areaName, "", "(", out areaName);
                }
                data.AreaName = areaName;
            }

            string inHtml;
            // The block is found by the exact quoted class string, so a page whose class attribute
            // differs in any way skips the district and address fields.
            if (FFHelper.TrySubString1(context.Html, "\"infor fix xqxx\"", "</dl>", out inHtml))
            {
                string places = string.Empty;
                if (FFHelper.TrySubString1(inHtml, "所属片区：", "</dd>", out places))
                {
                    // The field holds the district and the sub-area separated by spaces; the word
                    // "片区" is removed from the second part.
                    string[] wymcData = places.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (wymcData.Length > 0)
                    {
                        data.Wymc = wymcData[0];
                    }
                    if (wymcData.Length > 1)
                    {
                        // For "福田 香蜜湖片区", Wymc becomes "福田" and CommName becomes "香蜜湖". Any parts
                        // after the second are ignored.
                        data.CommName = FFHelper.ClearStrings(wymcData[1], "片区");
                    }
                }
                // The places variable is reused here to hold the address cell.
                if (FFHelper.TrySubString1(inHtml, "小区地址：", "</dd>", out places))
                {
                    data.Address = FFHelper.ClearHTML(places);
                }
            }

            string tel = string.Empty;
            // The phone is the text after the first ">" that follows the "tel" marker, up to
            // "</p>", with tags cleared.
            if (FFHelper.TrySubString1(context.Html, "\"tel\"", "</p>", out tel))
            {
                if (FFHelper.TrySubString1(tel, ">", "", out tel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
                }
            }
            string customer = string.Empty;
            // The contact name is read the same way as the phone, starting from the "name" marker.
            if (FFHelper.TrySubString1(context.Html, "\"name\"", "</p>", out customer))
            {
                if (FFHelper.TrySubString1(customer, ">", "", out customer))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                }
            }

            if (context.IsBrowser)
            {
                string tempHtml = string.Empty;
                //层数
                if (FFHelper.TrySubString1(highLight, "楼层：", "</dd>", out tempHtml))
                {
                    // The floor is parsed as found, with no range handling like the House365
                    // parser has.
                    PerDataExtracter.TryParseHouseFloor(tempHtml, ref data);
                }
                //装修状况
                string fitmentHtml = string.Empty;
                if (FFHelper.TrySubString1(highLight, "装修：", "</dd>", out fitmentHtml))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitmentHtml);
                }
                //建筑年代
                string ageHtml = string.Empty;
                if (FFHelper.TrySubString1(highLight, "年代：", "</dd>", out ageHtml))
                {
                    // The whole cell up to "</dd>" is passed to the year parser, not a cut at "年".
                    data.HouseAge = PerDataExtracter.ParseHouseYear(ageHtml);
                }
                //朝向
                string direcHtml = string.Empty;
                if (FFHelper.TrySubString1(highLight, "朝向：", "</dd>", out direcHtml))
                {
                    data.HouseOri = FFHelper.ClearHTML(direcHtml);
                }
                //配套设施
                string haveHtml = string.Empty;
                // Both facility lists append to HouseHave on sale pages as well as rent pages, and
                // this method never clears the list first.
                if (FFHelper.TrySubString1(highLight, "室内设施：", "</p>",out haveHtml))
                {
                    haveHtml = FFHelper.ClearHTML(haveHtml);
                    // Facilities are split on the full-width comma. Empty entries are kept here,
                    // while the facility list below also splits on "_" and drops empty entries.
                    data.RentData.HouseHave.AddRange(haveHtml.Split('，'));
                }
                if (FFHelper.TrySubString1(highLight, "配套设施：", "</p>", out haveHtml))
                {
                    haveHtml = FFHelper.ClearHTML(haveHtml);
                    data.RentData.HouseHave.AddRange(haveHtml.Split(new char[] { '_', '，' }, StringSplitOptions.RemoveEmptyEntries));
                }

                HtmlElement otherEle = null;
                // The description keeps the raw HTML of the div whose class is exactly "other".
                if (context.HtmlDocument.TryGetHtmlElement(TryGetHEByTagEnum.Equals, "div", "other", ref otherEle))
                {
                    //http://www.szhome.com/ershou/633760/
                    //http://www.szhome.com/search/ershou/?s%5Bkw%5D=1&s%5Bsc_id%5D=0&s%5Bot_id%5D=5&s%5Barea_feet%5D=0&s%5Bsale_total%5D=0&s%5Brene_unit%5D=0&s%5Bb_id%5D=0&s%5Bprop_type%5D=0&s%5Bp_id%5D=0&s%5Bsort%5D=1&s%5Brene_total%5D=0&s%5Broom_type%5D=0
                    data.Content = otherEle.HTML;
                }

                HtmlElement photoBox = null;
                // The gallery div is matched by containing the class, unlike the exact match used
                // for "other".
                if (context.HtmlDocument.TryGetHtmlElement(TryGetHEByTagEnum.ContainsClass, "div", "gallery", ref photoBox))
                {
                    foreach (HtmlElement dt in photoBox.GetElementsByTagName("a"))
                    {
                        HouseImage housePhoto = new HouseImage();
                        // Each photo URL is the link's href, not an img src; links without an href
                        // add an empty image.
                        housePhoto.Image = dt.GetAttributeString("href", "");
                        data.AddPictureByHouseImage(housePhoto);
                    }
                }
            }
        }
    }
}
