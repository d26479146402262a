/*
 * Fills a HouseData from one listing detail page, taken either from a live browser or from a
 * CollectContext passed in. The instance overrides wrap the browser in a gb2312 CollectContext and
 * hand this object to the static GetData, which chooses GetData1 or GetData2. Both readers cut the
 * page into blocks between text markers. They pass price, area, layout and floor text to
 * PerDataExtracter and set address, contact and names directly. Fields that need the parsed
 * document are read only when the context comes from a browser: age, orientation, fitment,
 * facilities, content and images.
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
    /// Page reader for a second listing site whose pages are decoded as gb2312. Two page layouts
    /// are told apart by the stylesheet path.
    /// </summary>
    public class FccsSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sale and rent share one reader, because GetData1 and GetData2 take the rent or sale
        /// choice from the page URL.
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
        /// Wraps the IDddWebBrowser in a gb2312 context and fills this instance, the same path the
        /// WebBrowser overload below takes.
        /// </summary>
        public override void GetData(HouseDataType houseDataType, IDddWebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        /// <summary>
        /// Accepts any CollectContext and any HouseData target. The fields that read
        /// context.HtmlDocument are filled only when context.IsBrowser is true.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            // Pages that link this stylesheet use the newer layout that GetData2 reads; all other
            // pages go to GetData1.
            if (FFHelper.ContainsString(context.Html, "public/v1/css/css.css"))
            {
                GetData2(context, data);
            }
            else
            {
                GetData1(context, data);
            }
        }

        /// <summary>
        /// Reads the older layout. Most fields come from the block between "main" and "contact",
        /// while the broker list, broker name and page elements are searched across the whole page.
        /// </summary>
        public static void GetData1(CollectContext context, HouseData data)
        {
            // Rent or sale is decided from the URL alone.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            string mainHtml = string.Empty;
            if (!(FFHelper.TrySubString1(context.Html, @"""main""", @"""contact""", out mainHtml)))
            {

            }

            string price = string.Empty;
            // Both labels are tried one after the other; if both are found, the sale price is
            // parsed last.
            if (FFHelper.TrySubString1(mainHtml, @"租金：", "</span>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            if (FFHelper.TrySubString1(mainHtml, @"售价：", "</span>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            string tmp = string.Empty;
            // The raw area text up to the closing div, tags included, is passed to
            // TryParseBuildArea.
            if (FFHelper.TrySubString1(mainHtml, @"面积：", @"</div>", out tmp))
            {
                PerDataExtracter.TryParseBuildArea(tmp, ref data);
            }

            // 房型 is tried first and 户型 only when it is missing, and both feed the same parser.
            if (FFHelper.TrySubString1(mainHtml, @"房型：", @"</div>", out tmp))
            {
                PerDataExtracter.TryParseHouseType1(tmp, ref data);
            }
            else if (FFHelper.TrySubString1(mainHtml, @"户型：", @"</div>", out tmp))
            {
                PerDataExtracter.TryParseHouseType1(tmp, ref data);
            }
            
            if (FFHelper.TrySubString1(mainHtml, @"楼层：", @"</div>", out tmp))
            {
                tmp = FFHelper.ClearHtmlAndStrings(tmp, new String[] { "层", "共", ")" });
                // For "5层(共18层)" the words are dropped and '(' becomes '/', giving "5/18".
                tmp = tmp.Replace("(", "/");
                PerDataExtracter.TryParseHouseFloor(tmp, ref data);
            }
            
            string district = string.Empty;
            string tmp1 = string.Empty;
            string tmp2 = string.Empty;
            string address = string.Empty;
            string[] array1;
            // The region text runs to the closing div and has its tags cleared before it is split.
            // With one word only Wymc is set, and with none neither field changes.
            if (FFHelper.TrySubString1(mainHtml, @"区域：", @"</div>", out address))
            {
                // The region text is split on spaces: the first word is Wymc and the second is
                // CommName.
                address = FFHelper.ClearHTML(address);
                array1 = address.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (array1.Length > 0)
                {
                    data.Wymc = array1[0];
                }

                if (array1.Length > 1)
                {
                    data.CommName = array1[1];
                }
            }
            
            // The address ends at the first '<' after the label, so only the text before the next
            // tag is kept.
            if (FFHelper.TrySubString1(mainHtml, @"地址：", @"<", out address))
            {
                data.Address = FFHelper.ClearHTML(address);
            }

            if (FFHelper.TrySubString1(mainHtml, @"小区：", @"</div>", out address))
            {
                data.AreaName = FFHelper.ClearHTML(address);
            }
            
            
            string customerTelHtml = string.Empty;
            // The phone text is whatever follows the first '>' inside the phone block, up to </p>.
            if (FFHelper.TrySubString1(mainHtml, @"""phone""", @"""tips""", out customerTelHtml))
            {
                if (FFHelper.TrySubString1(customerTelHtml, ">", "</p>", out customerTelHtml))
                {
                    // Some pages show the phone as an image; then its absolute address is stored
                    // instead of the number.
                    if (customerTelHtml.Contains("src"))
                    {
                        if (FFHelper.TrySubString1(customerTelHtml, @"src=""", @"""", out customerTelHtml))
                        {
                            data.CustomerData.CustomerTelImgUrl = FFHelper.GetAbsoluteUrl(customerTelHtml, context.PageUrl);
                        }
                    }
                    else
                    {
                        data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTelHtml);
                    }
                }
            }

            string customerCol = string.Empty;
            // If the broker block is missing, customerCol stays empty and the broker-name fallback
            // below is used.
            if(!( FFHelper.TrySubString1(context.Html, @"brokerInfo pb8", "</ul>", out customerCol))){}

            string customer = string.Empty;            
            // The contact name comes from the 联系人 item of the broker list. If that item is not
            // found, the page's brokerName label is searched instead.
            if (FFHelper.TrySubString1(customerCol, @"联系人：", "</li>", out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }
            else
            {
                // customerCol is reused to hold the label HTML, and the text after its first '>'
                // is taken through TrySubString2.
                if (FFHelper.TrySubString1(context.Html, @"""brokerName""", @"</label>", out customerCol))
                {
                    if (FFHelper.TrySubString2(customerCol, ">", "", out customer))
                    {
                        data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                    }
                }
            }
            
            // Everything below either reads context.HtmlDocument or is only filled for browser
            // contexts.
            if (context.IsBrowser)
            {
                HtmlElement div = context.HtmlDocument.GetElementById("appraise");
                if (div != null)
                {
                    // When the appraise element is present, its text overrides any title set
                    // earlier.
                    data.Title = div.Text;
                }

                string ageString = string.Empty;
                if (FFHelper.TrySubString1(mainHtml, @"建造年代：", @"</div>", out ageString))
                {
                    // The build-year text up to the closing div goes to ParseHouseYear, and its
                    // return value is stored as is.
                    data.HouseAge = PerDataExtracter.ParseHouseYear(ageString);
                }

                string orientationString = string.Empty;
                if (FFHelper.TrySubString1(mainHtml, @"朝向：", @"</div>", out orientationString))
                {
                    data.HouseOri = FFHelper.ClearHTML(orientationString);
                }
                
                string fTypeString = string.Empty;
                if (FFHelper.TrySubString1(mainHtml, @"装修情况：", @"</div>", out fTypeString))
                {
                    data.FitmentType = FFHelper.ClearHTML(fTypeString);
                }
                
                string DdJsSs = string.Empty;
                // The facilities block ends at </li>, unlike the neighbouring fields, which end at
                // </div>.
                if (FFHelper.TrySubString1(mainHtml, @"配套设施：", @"</li>", out DdJsSs))
                {
                    DdJsSs = FFHelper.ClearHTML(DdJsSs);
                    // Facilities are slash separated; empty pieces are kept, unlike the other
                    // splits.
                    data.RentData.HouseHave.AddRange(DdJsSs.Split(new Char[] { '/' }));
                }
                
                // div is reused for the copyHtml element, whose inner markup, tags kept, becomes
                // Content.
                div = context.HtmlDocument.GetElementById("copyHtml");
                if (div != null)
                {
                    data.Content = div.HTML;
                }

                HtmlElement div1 = null;
                // The houseBaseInfo div is found with the CheckClass lookup. Its ul elements are
                // tested for h_b_i_Photos by containment, so a list carrying extra classes still
                // matches.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CheckClass, "div","houseBaseInfo",ref div1))
                {
                    foreach (HtmlElement div2 in div1.GetElementsByTagName("ul"))
                    {
                        if (FFHelper.ContainsString(div2.CssClass, "h_b_i_Photos"))
                        {
                            foreach (HtmlElement div3 in div2.GetElementsByTagName("li"))
                            {
                                HouseImage houseImage = new HouseImage();
                                // Photo addresses come from the custom data attribute of each list
                                // item, and only the first photo list is read.
                                houseImage.Image = div3.GetAttributeString("data", "");
                                // Every li in the matched photo list adds one picture, even when
                                // its data attribute is empty.
                                data.AddPictureByHouseImage(houseImage);
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the newer layout. Price, area, layout, floor, address and community come from the
        /// block after "detail", while the title, breadcrumb, phone and name are searched across
        /// the whole page.
        /// </summary>
        public static void GetData2(CollectContext context, HouseData data)
        {
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            string mainHtml = string.Empty;
            // The main block ends at the navigation marker; if that is missing, the explain marker
            // is tried instead.
            if (!(FFHelper.TrySubString1(context.Html, @"""detail""", @"""wrap_nav""", out mainHtml)))
            {
                if (!(FFHelper.TrySubString1(context.Html, @"""detail""", @"""explain""", out mainHtml)))
                { }
            }

            string title = string.Empty;
            // The title is the text after the first '>' of the h1 with classes h1 wryh fb, with
            // tags cleared.
            if (FFHelper.TrySubString1(context.Html, @"""h1 wryh fb""", @"</h1>", out title))
            {
                if (FFHelper.TrySubString1(title, ">", "", out title))
                {
                    data.Title = FFHelper.ClearHTML(title);
                }
            }
            string price = string.Empty;
            // The rent price ends at the 元 unit, so "月租金：1500元" gives "1500" to TryParsePrice.
            if (FFHelper.TrySubString1(mainHtml, @"月租金：", "元", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            // Both labels are tried; the sale total, in units of ten thousand, wins if both
            // appear.
            if (FFHelper.TrySubString1(mainHtml, @"总价：", "万", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            string tmp = string.Empty;
            // The area unit can be the character ㎡ or the HTML entity m&sup2;, so both are tried.
            if (FFHelper.TrySubString1(mainHtml, @"面积：", @"㎡", out tmp))
            {
                PerDataExtracter.TryParseBuildArea(tmp, ref data);
            }
            else if (FFHelper.TrySubString1(mainHtml, @"面积：", @"m&sup2;", out tmp))
            {
                PerDataExtracter.TryParseBuildArea(tmp, ref data);
            }
            // Unlike GetData1, only 房型 is tried for the layout, and the floor label is 所在楼层,
            // ending at </dd>.
            if (FFHelper.TrySubString1(mainHtml, @"房型：", @"</dd>", out tmp))
            {
                PerDataExtracter.TryParseHouseType1(tmp, ref data);
            }
            if (FFHelper.TrySubString1(mainHtml, @"所在楼层：", @"</dd>", out tmp))
            {
                PerDataExtracter.TryParseHouseFloor(tmp, ref data);
            }

            string wymc = string.Empty;
            string commName = string.Empty;
            string tmp1 = string.Empty;
            string tmp2 = string.Empty;
            List<string> list = null;
            // The breadcrumb div with classes fl f12 is split into its link texts. With fewer than
            // three links, Wymc is left unset.
            if (FFHelper.TrySubString1(context.Html, @"""fl f12""", @"</div>", out tmp2))
            {
                list = FFHelper.SplitByHtmlElement(tmp2, "a");
                if (list.Count > 2)
                {
                    // Wymc is taken from the third breadcrumb link only when it has the resale or
                    // rent word, and that word is stripped off.
                    if (FFHelper.ContainsString(list[2], "二手房", "租房"))
                    {
                        // For a third link reading "XX二手房", Wymc becomes "XX".
                        data.Wymc = FFHelper.ClearStrings(list[2], "二手房", "租房");
                    }
                }
            }

            if (FFHelper.TrySubString1(mainHtml, @"小区地址：", @"</div>", out tmp2))
            {
                // The address runs to the closing div and has its tags cleared before the map text
                // is checked.
                tmp2 = FFHelper.ClearHTML(tmp2);
                if (FFHelper.ContainsString(tmp2, "地图"))
                {
                    // Map link text after the address is cut off.
                    FFHelper.TrySubString1(tmp2, "", "地图", out tmp2);
                }
                data.Address = tmp2;
            }
            // The community name ends at the first line break, and everything from an ASCII '(' on
            // is dropped, so "A(B)" becomes "A".
            if (FFHelper.TrySubString1(mainHtml, @"小区名称：", @"<br />", out tmp2))
            {
                tmp2 = FFHelper.ClearHTML(tmp2);
                if (FFHelper.ContainsString(tmp2, "("))
                {
                    FFHelper.TrySubString1(tmp2, "", "(", out tmp2);
                }
                data.AreaName = tmp2;
            }

            string tel = string.Empty;
            // The class attribute appears with its words in either order, so both spellings are
            // tried.
            if (FFHelper.TrySubString1(context.Html, @"""tel fr fb wryh""", @"<", out tel) ||
                FFHelper.TrySubString1(context.Html, @"""tel fr wryh fb""", @"<", out tel))
            {
                // The tel block runs from the class marker to the next '<', so the text after its
                // first '>' is the bare number.
                if (FFHelper.TrySubString1(tel, ">", "", out tel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
                }
            }

            // The contact name uses the same two class spellings with name in place of tel, and
            // tel is reused as scratch.
            if (FFHelper.TrySubString1(context.Html, @"""name fr fb wryh""", @"<", out tel) ||
                FFHelper.TrySubString1(context.Html, @"""name fr wryh fb""", @"<", out tel))
            {
                if (FFHelper.TrySubString1(tel, ">", "", out tel))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(tel);
                }
            }

            if (context.IsBrowser)
            {
                string houseAgeString = string.Empty;
                // Here the build year ends at 年 rather than at a tag, so the unit word is not
                // passed on.
                if (FFHelper.TrySubString1(mainHtml, @"建造年代：", @"年", out houseAgeString))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAgeString);
                }

                string orientationString = string.Empty;
                if (FFHelper.TrySubString1(mainHtml, @"房屋朝向：", @"</dd>", out orientationString))
                {
                    data.HouseOri = FFHelper.ClearHTML(orientationString);
                }

                string fTypeString = string.Empty;
                if (FFHelper.TrySubString1(mainHtml, @"装修程度：", @"</dd>", out fTypeString))
                {
                    data.FitmentType = FFHelper.ClearHTML(fTypeString);
                }

                string DdJsSs = string.Empty;
                // The facilities text ends at the first line break after the label and has its
                // tags cleared before splitting.
                if (FFHelper.TrySubString1(mainHtml, @"配套设施：", @"<br />", out DdJsSs))
                {
                    DdJsSs = FFHelper.ClearHTML(DdJsSs);
                    List<string> list1 = data.RentData.HouseHave;
                    // Facilities here are separated by '-'.
                    list1.AddRange(DdJsSs.Split(new Char[] { '-' }));
                }

                HtmlElement div1 = null;
                // Content is the markup of the div found by the CheckClass lookup for Col f14.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CheckClass, "div", "Col f14", ref div1))
                {
                    data.Content = div1.HTML;
                }

                HtmlElement div2 = null;
                // The smallLists list is found with the CheckAll lookup, and every img inside it
                // becomes one HouseImage.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CheckAll, "ul", "smallLists", ref div2))
                {
                    foreach (HtmlElement img in div2.GetElementsByTagName("img"))
                    {
                        HouseImage house = new HouseImage();
                        // The full image address is in the rel attribute.
                        house.Image = img.GetAttributeString("rel", "");
                        // ClearHTML is applied to the rel value before the image is filed.
                        house.Image = FFHelper.ClearHTML(house.Image);                            
                        
                        // Images with the floor-plan word in their alt text are stored as layout
                        // images; all others go in the general image list.
                        if (FFHelper.ContainsString(img.GetAttributeString("alt", ""), @"户型图"))
                        {   
                            house.ImageType= HouseImageEnum.HouseTypeImage;
                            data.HouseTypeImages.Add(house);
                        }
                        else
                        {
                            house.ImageType= HouseImageEnum.ImageData;
                            data.Images.Add(house);
                        }
                    }
                }
            }
        }
    }
}
