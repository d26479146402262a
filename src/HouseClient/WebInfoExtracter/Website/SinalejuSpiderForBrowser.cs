/*
 * Fills a HouseData record from a listing page by cutting text between fixed markers out of the
 * page HTML and handing the pieces to PerDataExtracter parsers or FFHelper cleaners. The sell and
 * rent entry points are the same: they wrap the WebBrowser in a UTF-8 CollectContext and pass it
 * to SinalejufreeSpiderForBrowser.GetData. Each of the three template methods first sets DataType
 * from the URL, then fills the fields that can be read from the raw HTML string. Only when
 * context.IsBrowser holds does it also walk the parsed document for the description and pictures,
 * downloading iframe pages over HTTP where needed. A field whose marker is missing is skipped, so
 * it keeps whatever value data already held.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using HouseClient;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Page reader for one listing site that delegates all extraction to the free-listing reader;
    /// SinalejufreeSpiderForBrowser picks one of the three template methods below by page layout.
    /// </summary>
    public class SinalejuSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sell and rent pages take the same path, because the sale or rental type is decided later
        /// from the page URL.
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
            // The encoding is fixed to UTF-8 here; callers of the static overload supply their own
            // context and encoding.
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }

        /// <summary>
        /// This static overload lets another reader fill any HouseData instance, not only this one.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            SinalejufreeSpiderForBrowser.GetData(context, data);
        }

        internal static void GetDataOfHouseTemplate5(CollectContext context, HouseData data)
        {
            // A URL containing "zufang" is read as a rental; any other URL, including an empty
            // one, is read as a sale. The other two templates open with the same rule.
            if (context.PageUrl.Contains("zufang"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            string mainHtml = string.Empty;
            // The result is ignored, so the label lookups below search whatever TrySubString1
            // wrote to mainHtml, and the method carries on instead of returning when the summary
            // block is absent.
            if (FFHelper.TrySubString1(context.Html, @"""summary-property""", @"""desc-box""", out mainHtml))
            { }

            string title = string.Empty;
            if (FFHelper.TrySubString1(mainHtml, @"<h3>", @"</h3>", out title))
            {
                data.Title = FFHelper.ClearHTML(title);
            }

            string price = string.Empty;
            // The rent figure is the text between the "租金：" label and the "元" unit. TryParsePrice
            // receives data by ref and writes the price into it.
            if (FFHelper.TrySubString1(mainHtml, @"租金：", @"元", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }           

            string buildAreaString = string.Empty;
            // The area, room-type, floor, estate and address labels below are each read up to the
            // closing </li>. A missing label only skips its own field.
            if (FFHelper.TrySubString1(mainHtml, @"面积：", @"</li>", out buildAreaString))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaString, ref data);
            }           

            string houseTypeString = string.Empty;
            if (FFHelper.TrySubString1(mainHtml, @"房型：", @"</li>", out houseTypeString))
            {
                PerDataExtracter.TryParseHouseType1(houseTypeString, ref data);
            }
            
            string floor = string.Empty;
            if (FFHelper.TrySubString1(mainHtml, @"楼层：", @"</li>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }
            
            string tmp = string.Empty;
            if (FFHelper.TrySubString1(mainHtml, @"小区：", @"</li>", out tmp))
            {
                data.AreaName = FFHelper.ClearHTML(tmp);
            }

            if (FFHelper.TrySubString1(mainHtml, @"地址：", @"</li>", out tmp))
            {
                data.Address = FFHelper.ClearHTML(tmp);
            }
            
            // The anchors inside the "localLinks" block are indexed by position: the third becomes
            // Wymc and the fourth CommName. The count checks mean a list with three or fewer links
            // leaves CommName untouched.
            if (FFHelper.TrySubString1(context.Html, @"""localLinks""", @"</div>", out tmp))
            {
                List<string> list = FFHelper.SplitByHtmlElement(tmp, "a");
                if (list.Count > 2)
                {
                    data.Wymc =list[2];
                }

                if (list.Count > 3)
                {
                    data.CommName = list[3];
                }
            }
            
            string customer = string.Empty;
            // Two cuts isolate the text node. For `"agent-name">NAME</span>`, the first cut stops
            // at "<" and yields `>NAME`, and the second cut drops everything up to ">" and leaves
            // "NAME". The phone number below uses the same two steps.
            if (FFHelper.TrySubString1(context.Html, @"""agent-name""", "<", out customer))
            {
                if (FFHelper.TrySubString1(customer, ">", "", out customer))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                }
            }            
            string customerTel = string.Empty;
            if (FFHelper.TrySubString1(context.Html, @"""number""", "<", out customerTel))
            {
                if (FFHelper.TrySubString1(customerTel, ">", "", out customerTel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel);
                }
            }
            
            // Everything in this block, including the plain string fields, is filled only for
            // browser-backed contexts. That is because part of it needs context.HtmlDocument and
            // extra downloads.
            if (context.IsBrowser)
            {
                string fTypeString = string.Empty;
                if (FFHelper.TrySubString1(mainHtml, @"装修：", @"</li>", out fTypeString))
                {
                    data.FitmentType = FFHelper.ClearHTML(fTypeString);
                }

                string orientationString = string.Empty;
                if (FFHelper.TrySubString1(mainHtml, @"朝向：", @"</li>", out orientationString))
                {
                    data.HouseOri = FFHelper.ClearHTML( orientationString);
                }
                
                string houseHave = string.Empty;
                if (FFHelper.TrySubString1(mainHtml, @"配置：", @"</li>", out houseHave))
                {
                    houseHave = FFHelper.ClearHTML(houseHave);
                    // The configuration text is split on ASCII commas with empty pieces dropped.
                    // The pieces are appended to HouseHave, so running the method twice on the
                    // same data repeats them.
                    data.RentData.HouseHave.AddRange(houseHave.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                }
                
                HtmlElement dd = null;
                // The description sits in a separate page behind the "frame_content" iframe. Its
                // src is made absolute against the page URL and fetched with the context's
                // encoding.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CheckAll, "iframe", "frame_content", ref dd))
                {
                    string url = dd.GetAttributeString("src", "");
                    url = FFHelper.GetAbsoluteUrl(url, context.PageUrl);

                    HousePostData post = new HousePostData(context.Encoding, new HttpClient());
                    string url_html = post.DownloadString(url);

                    // The first cut runs from "<body" to "</body>". The cut after ">" then removes
                    // the rest of the body tag's own attributes, so Content holds only the inner
                    // markup.
                    if (FFHelper.TrySubString3(url_html, @"<body", @"</body>",out url_html))
                    {
                        if (FFHelper.TrySubString1(url_html, ">", "", out url_html))
                        {
                            data.Content = url_html;
                        }
                    }
                }

                HtmlElement divPic = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CheckAll, "div", "small_center", ref divPic))
                {
                    foreach (HtmlElement img in divPic.GetElementsByTagName("img"))
                    {
                        HouseImage image = new HouseImage();
                        // Pictures come from each img's "lgsrc" attribute, not its src, resolved
                        // against the page URL. An img without that attribute yields an image
                        // built from an empty string.
                        image.Image = FFHelper.GetAbsoluteUrl( img.GetAttributeString("lgsrc", ""),context.PageUrl);
                        data.AddPictureByHouseImage(image);
                    }
                }
            }
        }

        internal static void GetDataOfHouseTemplate2(CollectContext context, HouseData data)
        {
            if (context.PageUrl.Contains("zufang"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }
            
            string title = string.Empty;
            // The title is taken from the text after the "titlebg" marker's closing ">" up to
            // "</span>".
            if (FFHelper.TrySubString1(context.Html, @"""titlebg""", "</span>", out title))
            {
                if (FFHelper.TrySubString1(title, ">", "", out title))
                {
                    data.Title = FFHelper.ClearHTML(title);
                }
            }

            string mainHtml = string.Empty;
            // As in the other templates, a failed cut does not stop the method. The lookups below
            // run on whatever mainHtml holds.
            if (!(FFHelper.TrySubString1(context.Html, @"<!--详细信息 开始-->", @"<!--详细信息 结束-->", out mainHtml)))
            { }
            
            // RentType is decided by whether "整租" appears anywhere in the details block, and it is
            // set whether the page was classed as rent or sale.
            if (mainHtml.Contains("整租"))
            {
                data.RentData.RentType = RentType.WholeObject;
            }
            else
            {
                data.RentData.RentType = RentType.PerRoom;
            }

            string price = string.Empty;
            // The rent label ending at "元" is tried first. Only if it is absent is the price read
            // from "价：" up to the "万" unit.
            if (FFHelper.TrySubString1(mainHtml, @"金</span>：", @"元", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            else if (FFHelper.TrySubString1(mainHtml, @"价：", @"万", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            
            string buildAreaString = string.Empty;
            // The full "面积：" label ending at </span> is tried first. The shorter "积：" label ending
            // at </li> then catches markup where the label is split or the value ends the list
            // item.
            if (FFHelper.TrySubString1(mainHtml, @"面积：", @"</span>", out buildAreaString))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaString, ref data);
            }
            else if (FFHelper.TrySubString1(mainHtml, @"积：", @"</li>", out buildAreaString))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaString, ref data);
            }
            

            string houseTypeString = string.Empty;
            if (FFHelper.TrySubString1(mainHtml, @"型</span>：", @"</span>", out houseTypeString))
            {
                PerDataExtracter.TryParseHouseType1(houseTypeString, ref data);
            }
            string tmp = string.Empty;
            string[] tmpArray;
            // When the estate text contains an ASCII "(", only the part before it is kept.
            // Otherwise the two link captions are stripped from the cleaned text.
            if (FFHelper.TrySubString1(mainHtml, @"小区名称：", @"</li>", out tmp))
            {
                if (tmp.Contains("("))
                {
                    if (FFHelper.TrySubString1(tmp, "", "(", out tmp))
                    {
                        data.AreaName = FFHelper.ClearHTML(tmp);
                    }
                }
                else
                {
                    data.AreaName = FFHelper.ClearHtmlAndStrings(tmp, new String[] { "查看小区信息>>", "（查看小区信息）" });
                }
            }
            
            // After tags are cleared, the breadcrumb is split on ">". The second segment becomes
            // Wymc and the third CommName; for "A>B>C>D" that gives B and C.
            if (FFHelper.TrySubString1(context.Html, @"""bread""", "<div", out tmp))
            {
                if (FFHelper.TrySubString1(tmp, ">", "", out tmp))
                {
                    tmp = FFHelper.ClearHTML(tmp);
                    tmpArray = tmp.Split('>');
                    if (tmpArray.Length > 1)
                    {
                        data.Wymc = tmpArray[1];
                    }

                    if (tmpArray.Length > 2)
                    {
                        data.CommName = tmpArray[2];
                    }
                }
            }

            // The address is searched in the whole page, not the details block, because its label
            // sits outside it.
            if (FFHelper.TrySubString1(context.Html, @"地址</b>：", "</p>", out tmp))
            {
                data.Address = FFHelper.ClearHTML(tmp);
            }
            
            string customer = string.Empty;
            if (FFHelper.TrySubString1(context.Html, @"""Tel_n""", "</a>", out customer))
            {
                if (FFHelper.TrySubString1(customer, ">", "", out customer))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                }
            }
            
            string customerTel = string.Empty;
            if (FFHelper.TrySubString1(context.Html, @"""Tel_t f12br""", "</span>", out customerTel))
            {
                if (FFHelper.TrySubString1(customerTel, ">", "", out customerTel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel);
                }
            }
            
            if (context.IsBrowser)
            {
                string floor = string.Empty;
                // The "第", "层" and "共" markers are stripped before parsing, which leaves the floor
                // numbers and their separator for TryParseHouseFloor.
                if (FFHelper.TrySubString1(mainHtml, @"层</span>：", @"</span>", out floor))
                {
                    floor = FFHelper.ClearHtmlAndStrings(floor, new string[] {"第","层","共" });
                    PerDataExtracter.TryParseHouseFloor(floor, ref data);
                }
                
                string fTypeString = string.Empty;
                if (FFHelper.TrySubString1(mainHtml, @"装修情况：", "</span>", out fTypeString))
                {
                    data.FitmentType = FFHelper.ClearHTML(fTypeString);
                }

                string houseAge = string.Empty;
                // A year ending at "年" is preferred. If the label has no "年" after it, the text up
                // to "</span>" is parsed instead.
                if (FFHelper.TrySubString1(mainHtml, @"建筑年代：", @"年", out houseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAge);
                }
                else if (FFHelper.TrySubString1(mainHtml, @"建筑年代：", @"</span>", out houseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAge);
                }

                string orientationString = string.Empty;
                if (FFHelper.TrySubString1(mainHtml, @"向</span>：", "</span>", out orientationString))
                {
                    data.HouseOri = FFHelper.ClearHTML(orientationString);
                }

                string houseHave = string.Empty;
                if (FFHelper.TrySubString1(mainHtml, @"房屋配置：", @"</span>", out houseHave))
                {
                    houseHave = FFHelper.ClearHTML(houseHave);
                    data.RentData.HouseHave.AddRange(houseHave.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                }

                HtmlElement dd = null;
                // The description is looked up inside the first "searlab_box" div, found by class.
                // If that div holds a "detail_iframe", the iframe page is downloaded; otherwise
                // the div's own HTML becomes Content.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CheckClass, "div", "searlab_box",ref dd))
                {
                    HtmlElement dd1 = null;
                    if (OpenlabHtmlHelper.TryGetHtmlElement(dd, TryGetHEByTagEnum.CheckAll, "iframe", "detail_iframe", ref dd1))
                    {
                        string url = dd1.GetAttributeString("src", "");
                        url = FFHelper.GetAbsoluteUrl(url, context.PageUrl);

                        // This download uses gb2312, not context.Encoding, and the using block
                        // disposes the client once the page has been read.
                        using (HttpClient client = new HttpClient(null, Encoding.GetEncoding("gb2312")))
                        {
                            string url_html = client.DownloadString(url);

                            // Only the body up to the first "<script" is kept, which drops scripts
                            // that follow the content.
                            if (FFHelper.TrySubString3(url_html, @"<body", @"<script", out url_html))
                            {
                                if (FFHelper.TrySubString1(url_html, ">", "", out url_html))
                                {
                                    data.Content = url_html;
                                }
                            }
                        }
                    }
                    else
                    {
                        data.Content = dd.HTML;
                    }
                }

                // Every p element with class "showpic" contributes all of its img elements, so
                // pictures from several such paragraphs are combined.
                foreach (HtmlElement div in context.HtmlDocument.GetElementsByTagName("p"))
                {
                    if (FFHelper.EqualsString(div.CssClass, "showpic"))
                    {
                        foreach (HtmlElement img in div.GetElementsByTagName("img"))
                        {
                            HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(img);
                            data.AddPictureByHouseImage(image);
                        }
                    }
                }
            }
        }

        internal static void GetDataOfHouseTemplate1(CollectContext context, HouseData data)
        {
            if (context.PageUrl.Contains("zufang"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            string mainHtml = string.Empty;
            // The details block runs from the "approvecot" marker to the "areas" marker. Price,
            // area, room layout and estate are all read from it.
            if (!(FFHelper.TrySubString1(context.Html, @"""approvecot""", @"""areas""", out mainHtml)))
            {}

            string title = string.Empty;
            if (FFHelper.TrySubString1(context.Html, @"""approvecot_titbg""", "</span>", out title))
            {
                if (FFHelper.TrySubString1(title, ">", "", out title))
                {
                    data.Title = FFHelper.ClearHTML(title);
                }
            }

            string tmp = string.Empty;
            // The price is the text of the first "Red" element up to "</strong>", with the
            // element's own tag remainder cut off at ">".
            if (FFHelper.TrySubString1(mainHtml, @"""Red""", @"</strong>", out tmp))
            {
                if (FFHelper.TrySubString1(tmp,">","",out tmp))
                {
                    PerDataExtracter.TryParsePrice(tmp, ref data);
                }
            }
            
            // The area is the last integer found before "㎡" in the block, turned into a string. It
            // is always passed to TryParseBuildArea, even when no such marker exists.
            string buildAreaString = FFHelper.SubLastIntFromString(mainHtml, "㎡").ToString();
            PerDataExtracter.TryParseBuildArea(buildAreaString, ref data);
            
            string tmp1 = string.Empty;
            string[] tmpArray;
            if (FFHelper.TrySubString1(mainHtml, @"""approve_price""", @"</div>", out tmp1))
            {
                if (FFHelper.TrySubString3(tmp1, "&nbsp;","", out tmp1))
                {
                    tmp1 = FFHelper.ClearHTML(tmp1);
                    // The cleaned summary is split on "/" and read by position: room type,
                    // orientation, fitment, then floor. Any trailing parts that are absent leave
                    // their fields unchanged.
                    tmpArray = tmp1.Split(new Char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (tmpArray.Length>0)
                    {
                        PerDataExtracter.TryParseHouseType1(tmpArray[0], ref data);
                    }

                    if (tmpArray.Length > 1)
                    {
                        data.HouseOri = FFHelper.ClearHTML( tmpArray[1]);
                    }

                    if (tmpArray.Length > 2)
                    {
                        data.FitmentType = FFHelper.ClearHTML(tmpArray[2]);
                    }

                    if (tmpArray.Length>3)
                    {
                        // The floor part has its markers removed and the full-width "（" turned
                        // into "/". A value like "第5层（共18层）" is meant to reach TryParseHouseFloor
                        // as "5/18".
                        string floor = FFHelper.ClearStrings(tmpArray[3], new string[] { "第", "层", "共", "）" });
                        floor=floor.Replace("（", "/");
                        PerDataExtracter.TryParseHouseFloor(floor, ref data);
                    }
                }
            }
            
            string tmp2 = string.Empty;
            if (FFHelper.TrySubString1(mainHtml, @"小区名称：", "<br", out tmp2))
            {
                tmp2 = FFHelper.ClearHTML(tmp2);
                // Full-width parentheses are used here. From "NAME（A-B）", AreaName gets "NAME",
                // and the bracketed "A-B" is split on "-" to give Wymc "A" and CommName "B".
                if (tmp2.Contains("（"))
                {
                    // The out argument writes straight into the data.AreaName field, and the
                    // result is ignored.
                    FFHelper.TrySubString1(tmp2, "", "（", out data.AreaName);
                    if (FFHelper.TrySubString1(tmp2, "（", "）", out tmp2))
                    {
                        tmpArray = tmp2.Split(new Char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                        if (tmpArray.Length>0)
                        {
                            data.Wymc = tmpArray[0];
                        }

                        if (tmpArray.Length>1)
                        {
                            data.CommName=tmpArray[1];
                        }
                    }
                }
                else
                {
                    data.AreaName = tmp2;
                }
            }
            
            string address = string.Empty;
            // The address is looked for only after the "查看小区信息" link text, within the same list.
            if (FFHelper.TrySubString1(context.Html, @"查看小区信息", "</ul>", out address))
            {             
                if (FFHelper.TrySubString1(address, @"地址：", "</li>", out address))
                {
                    data.Address = FFHelper.ClearHTML(address);
                }
            }
            
            
            string customer = string.Empty;
            // The contact block is cut twice from the same marker. This first pass stores the text
            // from the first ">" to "</span>" as the phone number.
            if (FFHelper.TrySubString1(context.Html, @"""HouseInfo_M HouseInfo_M01"">", @"</div>", out customer))
            {
                if (FFHelper.TrySubString1(customer, ">", "</span>", out customer))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(customer);
                }
            }
            if (FFHelper.TrySubString1(context.Html, @"""HouseInfo_M HouseInfo_M01"">", @"</div>", out customer))
            {
                if (FFHelper.TrySubString1(customer, "<a", "</a>", out customer))
                {
                    if (FFHelper.TrySubString1(customer, ">", "", out customer))
                    {
                        data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                    }
                }
            }

            // When the anchor-based lookup left no name, the name is read from the "Tel_n" span in
            // the same block instead.
            if (string.IsNullOrEmpty(data.CustomerData.Customer))
            {
                if (FFHelper.TrySubString1(context.Html, @"""HouseInfo_M HouseInfo_M01"">", @"</div>", out customer))
                {
                    if (FFHelper.TrySubString1(customer, "Tel_n", "</span>", out customer))
                    {
                        if (FFHelper.TrySubString1(customer, ">", "", out customer))
                        {
                            data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                        }
                    }
                }
            }

            if (context.IsBrowser)
            {
                // The element with id "detail_iframe" decides the source. Without it, the
                // description comes from the page itself; with it, the iframe page is downloaded.
                HtmlElement info = context.HtmlDocument.GetElementById(@"detail_iframe");
                if (info == null)
                {
                    int num = 0;
                    // Rental pages take the first "searlab_box" div and sale pages the second. The
                    // loop stops at that div even when it has no top-level p element to copy.
                    int num1 = data.DataType == HouseDataType.Rent ? 1 : 2;
                    foreach (HtmlElement div in context.HtmlDocument.GetElementsByTagName("div"))
                    {
                        if (FFHelper.EqualsString(div.CssClass, "searlab_box"))
                        {
                            num++;
                            if (num >= num1)
                            {
                                HtmlElement div2 = null;
                                if (OpenlabHtmlHelper.TryGetTopHtmlElement(div, "p", ref div2))
                                {
                                    data.Content = div2.HTML;
                                }

                                break;
                            }
                        }
                    }
                }
                else
                {
                    string url = info.GetAttributeString("src", "");
                    url = FFHelper.GetAbsoluteUrl(url, context.PageUrl);

                    using (HttpClient client = new HttpClient(null, context.Encoding))
                    {
                        string url_html = client.DownloadString(url);

                        // The out argument writes straight into data.Content, from the literal
                        // "<body>" tag up to the first "<script".
                        if (FFHelper.TrySubString1(url_html, @"<body>", @"<script", out data.Content)) { }
                    }
                }

                HtmlElement divPic = null;
                // Picture URLs are the href of each anchor in the "ad-thumbs" div, taken as
                // written and not resolved against the page URL.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CheckClass, "div", "ad-thumbs", ref divPic))
                {
                    List<HtmlElement> aList = divPic.GetElementsByTagName("a");
                    foreach (HtmlElement img in aList)
                    {
                        HouseImage image = new HouseImage();
                        image.Image = img.GetAttributeString("href", "");
                        data.AddPictureByHouseImage(image);
                    }
                }
            }
        }
    }
}
