/*
 * Fills a HouseData with one house listing by cutting text between fixed markers in the page HTML
 * and passing the pieces to the PerDataExtracter parsers. The browser overrides build a
 * CollectContext that decodes the page as gb2312 and pass the spider itself as the target. The
 * static GetData picks one of two layout parsers from the page URL's subdomain and whether the URL
 * contains "rent". GetData1 reads a layout built around a "fy_tab2" block, and GetData2 reads one
 * built around "houseInfoMain". Each sets DataType first because later steps branch on it, and
 * reads the description and pictures only when the context reports IsBrowser.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Openlab.Utils;
using Openlab.Utils.Html;
using System.Drawing;
using HouseClient;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// http://cz.house365.com/public/2168341354.html
    /// http://hz.house365.com/public/2168366050.html
    /// http://sz.house365.com/public/2168290272.html
    /// http://xa.house365.com/public/2170214572.html
    /// http://wh.house365.com/public/2168119852.html
    /// </summary>
    public class House365SpiderForBrowser : HouseData
    {
        /// <summary>
        /// Wide images more than 320 pixels across get x = -200; otherwise images taller than 150
        /// get y = -80, and neither is changed for smaller images. Example: 400x300 sets x = -200
        /// and leaves y alone, because the height test is an else-branch; 200x300 sets only y =
        /// -80.
        /// </summary>
        public override void GetCapturePostion(Image portrait, ref int x, ref int y)
        {
            if (portrait.Width > portrait.Height && portrait.Width > 320)
            {
                x = -200;
            }
            else if (portrait.Height > 150)
            {
                y = -80;
            }
        }

        /// <summary>
        /// Sell and rent both go through the same GetData, so the data type comes from the page URL
        /// and not from which override was called.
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
            // Page text is decoded as gb2312 before any marker search, so the Chinese labels used
            // below can match.
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        /// <summary>
        /// Substring checks on the URL choose the parser: a URL containing "cz." or "xa." and also
        /// "rent" goes to GetData1, and every other URL goes to GetData2, including sale pages on
        /// those subdomains. The first subdomain test that matches wins, and the match may fall
        /// anywhere in the URL.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            if (context.PageUrl.Contains("cz."))
            {
                if (context.PageUrl.Contains("rent"))
                {
                    GetData1(context, data);
                }
                else
                {
                    GetData2(context, data);
                }
            }
            else if (context.PageUrl.Contains("hz."))
            {
                if (context.PageUrl.Contains("rent"))
                {
                    GetData2(context, data);
                }
                else
                {
                    GetData2(context, data);
                }
            }
            else if (context.PageUrl.Contains("sz."))
            {
                if (context.PageUrl.Contains("rent"))
                {
                    GetData2(context, data);
                }
                else
                {
                    GetData2(context, data);
                }
            }
            else if (context.PageUrl.Contains("xa."))
            {
                if (context.PageUrl.Contains("rent"))
                {
                    GetData1(context, data);
                }
                else
                {
                    GetData2(context, data);
                }
            }
            else if (context.PageUrl.Contains("wh."))
            {
                if (context.PageUrl.Contains("rent"))
                {
                    GetData2(context, data);
                }
                else
                {
                    GetData2(context, data);
                }
            }
            else
            {
                if (context.PageUrl.Contains("rent"))
                {
                    GetData2(context, data);
                }
                else
                {
                    GetData2(context, data);
                }
            }
        }

        public static void GetData1(CollectContext context, HouseData data)
        {
            // DataType is decided here from the URL alone, and the rent/sell branches further down
            // read it.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            string titleHtml = string.Empty;
            // The cut runs from the "fy_name" attribute to "</h1>". The second cut keeps only what
            // follows the first ">", which drops the rest of the opening tag before the tags are
            // stripped.
            if (FFHelper.TrySubString1(context.Html,"\"fy_name\"","</h1>",out titleHtml))
            {
                if(FFHelper.TrySubString1(titleHtml,">","",out titleHtml))
                {
                    data.Title = FFHelper.ClearHTML(titleHtml);
                }
            }

            string highLightArea = string.Empty;
            // All field lookups below search only this block, so the same labels elsewhere on the
            // page are not picked up. The return value is not checked.
            FFHelper.TrySubString1(context.Html, "\"fy_tab2\"","\"nav2\"", out highLightArea);
            string priceHtml = string.Empty;
            if (FFHelper.TrySubString1(highLightArea, "售价：", "</span>", out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            // This matches any label ending in "金：", which includes a rent label. If both this
            // label and the sale price label are present, this parse runs second.
            if (FFHelper.TrySubString1(highLightArea, "金：", "</span>", out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            string areaHtml = string.Empty;
            if (FFHelper.TrySubString1(highLightArea, "面积：", "</td>", out areaHtml))
            {
                PerDataExtracter.TryParseBuildArea(areaHtml, ref data);
            }
            string typeHtml = string.Empty;
            if (FFHelper.TrySubString1(highLightArea, "户型：", "</td>", out typeHtml))
            {
                // Room counts written with "房" are rewritten with "室" before TryParseHouseType1
                // sees them, so "3房" becomes "3室".
                typeHtml = typeHtml.Replace("房", "室");
                PerDataExtracter.TryParseHouseType1(typeHtml, ref data);
            }
            string floorHtml = string.Empty;
            if (FFHelper.TrySubString1(highLightArea, "楼层：", "</td>", out floorHtml))
            {
                // Only the part after the first "-" is kept, so a floor cell of "5-18" is parsed
                // as "18".
                if (floorHtml.Contains("-"))
                {
                    FFHelper.TrySubString1(floorHtml, "-", "", out floorHtml);
                }
                PerDataExtracter.TryParseHouseFloor(floorHtml, ref data);
            }

            string inHtml = string.Empty;
            if (data.DataType == HouseDataType.Rent)
            {
                if (FFHelper.TrySubString1(highLightArea, "区属：", "</td>", out inHtml))
                {
                    // Link ends become ";" before the tags are stripped, so separate link texts
                    // stay separated. Example: "<a>D</a><a>B</a>" becomes "D;B;" and splits to
                    // ["D","B"], the first going to Wymc and the second to CommName.
                    inHtml = inHtml.Replace("</a>", ";");
                    inHtml = FFHelper.ClearHTML(inHtml);
                    string[] places = inHtml.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (places.Length > 0)
                    {
                        data.Wymc = places[0];
                    }
                    if (places.Length > 1)
                    {
                        data.CommName = places[1];
                    }
                }
                if (FFHelper.TrySubString1(highLightArea, "小区：", "</td>", out inHtml))
                {
                    data.AreaName = FFHelper.ClearHTML(inHtml);
                }
                if (FFHelper.TrySubString1(highLightArea, "地址：", "</td>", out inHtml))
                {
                    data.Address = FFHelper.ClearHTML(inHtml);
                }
            }
            else
            {
                // Sale pages keep the district and the block in separate cells, so each is read on
                // its own and not split.
                if (FFHelper.TrySubString1(highLightArea, "区属：", "</td>", out inHtml))
                {
                    data.Wymc = FFHelper.ClearHTML(inHtml);
                }
                if (FFHelper.TrySubString1(highLightArea, "板块：", "</td>", out inHtml))
                {
                    data.CommName = FFHelper.ClearHTML(inHtml);
                }
                if (FFHelper.TrySubString1(highLightArea, "小区：", "</td>", out inHtml))
                {
                    data.AreaName = FFHelper.ClearHTML(inHtml);
                }
                // The address is taken from the rest of the estate row, after the first "</td>".
                // It is assigned only when the stripped text is non-empty, so a blank cell leaves
                // Address as it was.
                if (FFHelper.TrySubString1(highLightArea, "小区：", "</tr>", out inHtml))
                {
                    if (FFHelper.TrySubString1(inHtml, "</td>", "", out inHtml))
                    {
                        inHtml = FFHelper.ClearHTML(inHtml);
                        if (!string.IsNullOrEmpty(inHtml))
                        {
                            data.Address = FFHelper.ClearHTML(inHtml);
                        }
                    }
                }
            }

            string customer = string.Empty;
            // Contact and phone are searched over the whole page, not the block. The leading ">"
            // requires the label to follow a closing tag bracket directly.
            if (FFHelper.TrySubString1(context.Html, ">联系人：", "</td>", out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }
            string tel = string.Empty;
            if (FFHelper.TrySubString1(context.Html, ">电话：", "</td>", out tel))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
            }
            else if (FFHelper.TrySubString1(context.Html, "\"tel_num1\"", "</td>", out tel))
            {
                if (FFHelper.TrySubString1(tel, ">", "", out tel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
                }
            }

            // Rent type, fitment, age, orientation, description and pictures are read only when
            // the context is browser-backed.
            if (context.IsBrowser)
            {
                if (data.DataType == HouseDataType.Rent)
                {
                    string rentTypeHtml = string.Empty;
                    if (FFHelper.TrySubString1(highLightArea, "方式：", "</td>", out rentTypeHtml))
                    {
                        // Only text containing "整" sets TotalRent; any other text leaves RentType
                        // unchanged.
                        if (FFHelper.ContainsString(rentTypeHtml, "整"))
                        {
                            data.RentData.RentType = RentType.TotalRent;
                        }
                    }
                }
                string fitmentHtml = string.Empty;
                if (FFHelper.TrySubString1(highLightArea, "装修：", "</td>", out fitmentHtml))
                {
                    data.FitmentType = fitmentHtml;
                }
                string ageHtml = string.Empty;
                // The cut stops at "年", so a cell such as "2005年" hands "2005" to ParseHouseYear.
                if (FFHelper.TrySubString1(highLightArea, "年代：", "年", out ageHtml))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(ageHtml);
                }
                string direcHtml=string.Empty;
                if (FFHelper.TrySubString1(highLightArea, "朝向：", "</td>", out direcHtml))
                {
                    data.HouseOri = FFHelper.ClearHTML(direcHtml);
                }

                HtmlElement tempEle = null;
                // The first div whose class contains "remark" supplies the description. Its HTML
                // markup is stored, not plain text.
                if (context.HtmlDocument.TryGetHtmlElement(TryGetHEByTagEnum.ContainsClass, "div", "remark", ref tempEle))
                {
                    data.Content = tempEle.HTML;
                }

                // Every img in the document whose markup contains "drawImage" is added as a
                // picture, and all other images are ignored.
                foreach (HtmlElement it in context.HtmlDocument.GetElementsByTagName("img"))
                {
                    if (FFHelper.ContainsString(it.HTML, "drawImage"))
                    {
                        data.AddPictureByHouseImage(PerDataExtracter.ParseHouseImageByImageHtmlElement(it));
                    }
                }
            }
        }

        //hz.house365.com sz.house365.com wh.house365.com
        //http://hz.house365.com/public/2170009452.html
        //http://hz.house365.com/public/2170763764.html
        public static void GetData2(CollectContext context, HouseData data)
        {
            // GetData2 is set up like GetData1 but with its own markers, "titleT" for the title
            // and the "houseInfoMain"…"functionIco" block for the fields, and with "</dd>" as the
            // usual field end.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            string titleHtml = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"titleT\"", "</h1>", out titleHtml))
            {
                if (FFHelper.TrySubString1(titleHtml, ">", "", out titleHtml))
                {
                    data.Title = FFHelper.ClearHTML(titleHtml);
                }
            }

            string highLightArea = string.Empty;
            FFHelper.TrySubString1(context.Html, "\"houseInfoMain\"", "\"functionIco\"", out highLightArea);
            string priceHtml = string.Empty;
            if (FFHelper.TrySubString1(highLightArea, "价格：", "</span>", out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            // Both the "价格：" and the "总价：" labels feed TryParsePrice; when both exist, the total
            // price is parsed last.
            if (FFHelper.TrySubString1(highLightArea, "总价：", "</span>", out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            string areaHtml = string.Empty;
            // The cut ends at the "㎡" sign, so the unit is excluded from the text that is parsed.
            if (FFHelper.TrySubString1(highLightArea, "面积：", "㎡", out areaHtml))
            {
                PerDataExtracter.TryParseBuildArea(areaHtml, ref data);
            }
            string typeHtml = string.Empty;
            if (FFHelper.TrySubString1(highLightArea, "户型：", "</dd>", out typeHtml))
            {
                PerDataExtracter.TryParseHouseType1(typeHtml, ref data);
            }
            string floorHtml = string.Empty;
            if (FFHelper.TrySubString1(highLightArea, "楼层：", "</dd>", out floorHtml))
            {
                PerDataExtracter.TryParseHouseFloor(floorHtml, ref data);
            }

            string inHtml = string.Empty;
            if (data.DataType == HouseDataType.Rent)
            {
                if (FFHelper.TrySubString1(highLightArea, "区域：", "</dd>", out inHtml))
                {
                    // The first two entries returned for the district cell's "a" elements become
                    // Wymc and CommName; a cell with fewer links leaves the rest unset.
                    List<string> places = FFHelper.SplitByHtmlElement(inHtml, "a");
                    if (places.Count > 0)
                    {
                        data.Wymc = places[0];
                    }
                    if (places.Count > 1)
                    {
                        data.CommName = places[1];
                    }
                }
                if (FFHelper.TrySubString1(highLightArea, "小区：", "</dd>", out inHtml))
                {
                    // The link text "更多租房" and the "&gt;" arrow are removed so that only the
                    // estate name remains.
                    data.AreaName = FFHelper.ClearHtmlAndStrings(inHtml, "更多租房", "&gt;");
                }
            }
            else
            {
                if (FFHelper.TrySubString1(highLightArea, "小区：", "</dd>", out inHtml))
                {
                    // On sale pages the estate cell may hold the district in parentheses. Only the
                    // text before "(" becomes AreaName, so "Name(…)" gives "Name".
                    if (inHtml.Contains("("))
                    {
                        FFHelper.TrySubString1(inHtml, "", "(", out inHtml);
                        data.AreaName = FFHelper.ClearHTML(inHtml);
                    }
                    else
                    {
                        data.AreaName = FFHelper.ClearHTML(inHtml);
                    }
                }
                // The same estate cell is cut again, this time for the part inside the
                // parentheses. Link ends become ";" so that "(<a>D</a><a>B</a>)" yields "D;B;",
                // which splits into Wymc "D" and CommName "B".
                if (FFHelper.TrySubString1(highLightArea, "小区：", "</dd>", out inHtml))
                {
                    if (FFHelper.TrySubString1(inHtml, "(", ")", out inHtml))
                    {
                        inHtml = inHtml.Replace("</a>", ";");
                        inHtml = FFHelper.ClearHTML(inHtml);
                        string[] places = inHtml.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        if (places.Length > 0)
                        {
                            data.Wymc = places[0];
                        }
                        if (places.Length > 1)
                        {
                            data.CommName = places[1];
                        }
                    }
                }
            }

            string tel = string.Empty;
            // The phone number is first taken from a "?mobile=" query value up to the next double
            // quote. Otherwise it is taken from the text of the element marked 'fd_telephone', up
            // to the next "<".
            if (FFHelper.TrySubString1(context.Html,"?mobile=","\"",out tel))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
            }
            else if (FFHelper.TrySubString1(context.Html, "'fd_telephone'", "<", out tel))
            {
                if (FFHelper.TrySubString1(tel, ">", "", out tel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
                }
            }
            //http://gz.house365.com/public/2169820228.html
            string customer = string.Empty;
            // The contact name comes from the value attribute of the element marked "infouname".
            // The first cut ends at ">", so only that element's opening tag is searched.
            if (FFHelper.TrySubString1(context.Html, "\"infouname\"", ">", out customer))
            {
                if (FFHelper.TrySubString1(customer, " value=\"", "\"", out customer))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                }
            }

            if (context.IsBrowser)
            {
                // "整租" is searched over the whole page, not just the info block, and this happens
                // whatever DataType holds.
                if (FFHelper.ContainsString(context.Html, "整租"))
                {
                    data.RentData.RentType = RentType.TotalRent;
                }
                string fitmentHtml = string.Empty;
                if (FFHelper.TrySubString1(highLightArea, "装修：", "</dd>", out fitmentHtml))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitmentHtml);
                }

                HtmlElement houseDetailsBox = null;
                // The description is the HTML of the div matched with "text" inside the one
                // matched with "houseDetailsBox", using Equals matching rather than ContainsClass.
                if (context.HtmlDocument.TryGetHtmlElement(TryGetHEByTagEnum.Equals, "div", "houseDetailsBox", ref houseDetailsBox))
                {
                    HtmlElement tempTextElement = null;
                    if (houseDetailsBox.TryGetHtmlElement(TryGetHEByTagEnum.Equals, "div", "text", ref tempTextElement))
                    {
                        data.Content = tempTextElement.HTML;
                    }
                }

                HtmlElement portrait = null;
                // When a div whose class contains "fyzp" exists, its child divs whose class is
                // exactly "info" are scanned. Every image in such a div is filed by that div's
                // text: "户型图" goes to HouseTypeImages, "外景图" to AreaImages, and anything else to
                // Images.
                if (context.HtmlDocument.TryGetHtmlElement(TryGetHEByTagEnum.ContainsClass, "div", "fyzp", ref portrait))
                {
                    foreach (HtmlElement div in portrait.GetElementsByTagName("div"))
                    {
                        if (FFHelper.EqualsString(div.CssClass, "info"))
                        {
                            foreach (HtmlElement it in div.GetElementsByTagName("img"))
                            {
                                HtmlElement img = it;
                                HouseImage houseImage = PerDataExtracter.ParseHouseImageByImageHtmlElement(img);
                                if (FFHelper.ContainsString(div.Text, "户型图"))
                                {
                                    houseImage.ImageType = HouseImageEnum.HouseType;
                                    data.HouseTypeImages.Add(houseImage);
                                }
                                else if (FFHelper.ContainsString(div.Text, "外景图"))
                                {
                                    houseImage.ImageType = HouseImageEnum.AreaImage;
                                    data.AreaImages.Add(houseImage);
                                }
                                else
                                {
                                    houseImage.ImageType = HouseImageEnum.Unknown;
                                    data.Images.Add(houseImage);
                                }
                            }
                        }
                    }
                }
                else if (houseDetailsBox != null)
                {
                    foreach (HtmlElement div in houseDetailsBox.GetElementsByTagName("div"))
                    {
                        if (FFHelper.EqualsString(div.CssClass, "details"))
                        {
                            foreach (HtmlElement div2 in div.GetElementsByTagName("div"))
                            {
                                if (FFHelper.EqualsString(div2.CssClass, "photoBox"))
                                {
                                    HtmlElement img = null;
                                    // Only the top img of each "photoBox" is taken, and only if
                                    // its class is "JS_loadImg".
                                    if (div2.TryGetTopHtmlElement("img",ref img))
                                    {
                                        if (FFHelper.EqualsString(img.CssClass, "JS_loadImg"))
                                        {
                                            HouseImage houseImage = PerDataExtracter.ParseHouseImageByImageHtmlElement(img);
                                            // Classification reads the text of the outer "details"
                                            // div, not the photo box. The labels here are spaced,
                                            // as in "户 型 图", unlike the "fyzp" branch.
                                            if (FFHelper.ContainsString(div.Text, "户 型 图"))
                                            {
                                                houseImage.ImageType = HouseImageEnum.HouseType;
                                                data.HouseTypeImages.Add(houseImage);
                                            }
                                            else if (FFHelper.ContainsString(div.Text, "外 景 图"))
                                            {
                                                houseImage.ImageType = HouseImageEnum.AreaImage;
                                                data.AreaImages.Add(houseImage);
                                            }
                                            else
                                            {
                                                houseImage.ImageType = HouseImageEnum.Unknown;
                                                data.Images.Add(houseImage);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
