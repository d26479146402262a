/*
 * Fills a HouseData record from one listing detail page by cutting text between fixed markers in
 * the page HTML. The browser overrides wrap the WebBrowser in a gb2312 CollectContext and pass the
 * instance itself to the static GetData, which can fill any HouseData. Most fields are read from a
 * slice between the info block and the share counter. The title and contact name are read from the
 * whole page. Fitment, age, orientation, facilities, description and pictures are read only when
 * the context comes from a browser.
 */
using System;
using System.Text;
using HouseClient;
using Openlab.Utils.Html;
using System.Collections.Generic;

namespace HouseClient.WebInfoExtracter.Website
{
    public class FangyijuSpiderForBrowser : HouseData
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
            // The page is decoded as gb2312. The extraction lives in the static overload so that
            // the same code can also fill a separate HouseData.
            CollectContext collectContext = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(collectContext, this);
        }
        public static void GetData(CollectContext context, HouseData data)
        {
            // The listing type comes from the URL alone: a URL containing "rent" is a rental, and
            // every other URL is treated as a sale.
            if (FFHelper.ContainsString(context.PageUrl, "rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }
            string source = context.Html;

            string slice;
            // When the block between the info marker and the share counter is not found, source
            // stays as the whole page, so the label searches below still run over the full HTML.
            if (FFHelper.TrySubString1(context.Html, "class=info", "\"shareCount\"", out slice))
            {
                source = slice;
            }

            string title = string.Empty;
            // The title is cut from the full HTML starting at the InfoTitle marker. That first cut
            // can still hold the rest of the tag, so a second cut from '>' runs before tags are
            // cleared.
            if (FFHelper.TrySubString1(context.Html,
                "InfoTitle", "<",
                out title))
            {
                if (FFHelper.TrySubString1(title,
                    ">", "",
                    out title))
                {
                    data.Title = FFHelper.ClearHTML(title);
                }
            }

            string priceString = string.Empty;
            // The sale price ends at 万 and the rent ends at 元. Both are tried, so on a page
            // holding both labels TryParsePrice runs twice on the same record, with the rent value
            // last.
            if (FFHelper.TrySubString1(source,
                "价：", "万", out priceString))
            {
                PerDataExtracter.TryParsePrice(priceString, ref data);
            }

            if (FFHelper.TrySubString1(source,
                "金：", "元", out priceString))
            {
                PerDataExtracter.TryParsePrice(priceString, ref data);
            }

            string buildAreaString = string.Empty;
            // Area, layout, floor, district, estate and address all use the overload with an extra
            // numeric argument, and each cut stops at the next closing </TD>.
            if (FFHelper.TrySubString1(source,
                "面积：", 5, "</TD>",
                out buildAreaString))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaString, ref data);
            }

            string houseTypeString = string.Empty;

            if (FFHelper.TrySubString1(source,
                "户型：", 5, "</TD>",
                out houseTypeString))
            {
                PerDataExtracter.TryParseHouseType1(houseTypeString, ref data);
            }

            string floorString = string.Empty;
            if (FFHelper.TrySubString1(source,
                "楼层：", 5, "</TD>",
                out floorString))
            {
                PerDataExtracter.TryParseHouseFloor(floorString, ref data);
            }

            string districtString = string.Empty;
            if (FFHelper.TrySubString1(source,
                "区域：", 5, "</TD>",
                out districtString))
            {
                data.Wymc = FFHelper.ClearHTML(districtString);
            }

            if (FFHelper.TrySubString1(source,
                "小区：", 5, "</TD>",
                out districtString))
            {
                // An estate name with a parenthesised note is cut before the first '(', so "X(Y)"
                // becomes "X".
                if (FFHelper.ContainsString(districtString, "("))
                {
                    FFHelper.TrySubString1(districtString,
                    "", "(",
                    out districtString);

                }

                data.AreaName = FFHelper.ClearHTML(districtString);
            }

            if (FFHelper.TrySubString1(source,
                "地址：", 5, "</TD>",
                out districtString))
            {
                data.Address = FFHelper.ClearHTML(districtString);
            }

            string customer = string.Empty;
            // The contact name is searched in the full HTML rather than in source, up to the next
            // '<'.
            if (FFHelper.TrySubString1(context.Html,
                "姓名：", "<",
                out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }

            string customerTel = string.Empty;
            // The phone sits in an element with class tel. As with the title, the text is taken
            // after the '>' that ends the tag, up to </B>.
            if (FFHelper.TrySubString1(source,
                "class=tel", "</B>",
                out customerTel))
            {
                if (FFHelper.TrySubString1(customerTel,
                    ">", "",
                    out customerTel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel);
                }
            }

            // These fields are filled only for a browser context; any other context gets just the
            // fields above.
            if (context.IsBrowser)
            {
                string fitmentType = string.Empty;
                if (FFHelper.TrySubString1(source,
                    "装修：", 5, "</TD>",
                    out fitmentType))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitmentType);
                }

                string houWebInfoExtracter = string.Empty;
                if (FFHelper.TrySubString1(source,
                    "年代：", 5, "</TD>",
                    out houWebInfoExtracter))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houWebInfoExtracter);
                }

                if (FFHelper.TrySubString1(source,
                    "朝向：", 5, "</TD>",
                    out houWebInfoExtracter))
                {
                    data.HouseOri = FFHelper.ClearHTML(houWebInfoExtracter);
                }

                string gid = string.Empty;
                if (FFHelper.TrySubString1(source,
                    "配套：", 5, "</TD>",
                    out gid))
                {
                    gid = FFHelper.ClearHTML(gid);
                    // Facilities are cleared of HTML, split on ASCII commas and appended to
                    // RentData.HouseHave whatever the DataType is. A value without commas becomes
                    // a single item.
                    data.RentData.HouseHave.AddRange(gid.Split(',')); ;
                    
                }
                string content = null;
                // The description is cut from the full HTML between the FangyuanCon and clear
                // class markers. It is then narrowed between '>' and '<' with TrySubString2 and
                // stored without clearing HTML.
                if (FFHelper.TrySubString1(context.Html,
                    "class=FangyuanCon", "class=clear",
                    out content))
                {
                    if (FFHelper.TrySubString2(content, ">", "<", out content))
                    {
                        data.Content = content;
                    }
                }


                HtmlElement imgElement = null;
                // Pictures come from the img tags under the element found by the Img1 key. Each
                // image URL is resolved against the page URL before it is added, so relative src
                // values become absolute.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByTagNum,
                    "div", "Img1", ref imgElement))
                {
                    List<HtmlElement> imgs = imgElement.GetElementsByTagName("img");
                    foreach (HtmlElement img in imgs)
                    {
                        HouseImage info = PerDataExtracter.ParseHouseImageByImageHtmlElement(img);
                        info.Image = FFHelper.GetAbsoluteUrl(info.Image, context.PageUrl);
                        data.AddPictureByHouseImage(info);
                    }
                }
            }
        }
    }
}
