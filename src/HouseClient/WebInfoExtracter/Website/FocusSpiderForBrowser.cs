/*
 * Turns a page shown in a WinForms WebBrowser into listing fields by filling this object, which is
 * itself the HouseData record. Rent and sell captures both go through SetData, which wraps the URL
 * and HTML in a CollectContext, parses the element tree and picks a template. URLs containing
 * ".esf." go to GetData_3 when the HTML has a quoted "house_basic" marker, and to GetData_1
 * otherwise; every other URL is handed to FocusBroext.Extract. The GetData methods share one
 * pattern: cut a basic-info block out of the raw HTML by start and end markers, read labelled
 * items from it, then take broker details, description and images. They differ mainly in those
 * markers and in where the phone and description are found.
 */
using HouseClient;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.Website;
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{

    /// <summary>
    /// Deriving from HouseData lets each template write into this same instance, which SetData
    /// passes as the data argument.
    /// </summary>
    public class FocusSpiderForBrowser : HouseData
    {

        /// <summary>
        /// For a portrait taller than 210 pixels, y becomes -60. At 210 or less, x and y stay as
        /// the caller set them, and x is never changed.
        /// </summary>
        public override void GetCapturePostion(Image portrait, ref int x, ref int y)
        {
            if (portrait.Height > 210)
                y = -60;
        }

        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            // Rent and sell pages take the same route. The .esf. templates set DataType to SELL
            // whichever of these two methods was called.
            SetData(browser.Url.ToString(), browser.DocumentText);
        }

        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            SetData(browser.Url.ToString(), browser.DocumentText);
        }

        public void SetData(string url, string html)
        {
            // IsBrowser is always true here, so the browser-only sections of GetData_1 and
            // GetData_3 run. Encoding is fixed to UTF-8.
            CollectContext context = new CollectContext();
            context.IsBrowser = true;
            context.PageUrl = url;
            context.Html = html;
            // The element tree must exist before any template runs, because element lookups use it
            // while label searches use context.Html.
            context.HtmlDocument = Openlab.Utils.Html.HtmlDocument.Create(context.Html);
            context.Encoding = Encoding.UTF8;

            // 老房子详情页
            if (FFHelper.ContainsString(url.ToString(), ".esf."))
            {
                // The quoted "house_basic" value selects GetData_3. Pages without it fall back to
                // GetData_1, which cuts its block between the "l" and "r" markers.
                if (FFHelper.ContainsString(context.Html, @"""house_basic"""))
                {
                    this.GetData_3(context, this);
                }
                else
                {
                    this.GetData_1(context, this);
                }
            }
            else
            {
                // Pages outside .esf. are parsed by FocusBroext from the raw HTML only, with
                // SOLD_TEMPLATE_1 passed as the type and this object as the target.
                FocusBroext.Extract(this, HouseDataType.SOLD_TEMPLATE_1, context.Html);
            }
        }

        // 老房子详情页模版
        private void GetData_1(CollectContext context, HouseData data)
        {
            // Reads the older layout. Every labelled field except broker and phone is searched
            // only inside BasicBoard.
            string html = context.Html;

            data.DataType = HouseDataType.SELL;

            string texts = string.Empty;

            // The title comes from the keywords meta tag. For name="keywords" content="A,B" />,
            // the text after the "keywords" marker is cut at "/>", and the first quoted part,
            // "A,B", becomes the title.
            if (FFHelper.TrySubString1(html, @"""keywords""", "/>", out texts))
            {
                if (FFHelper.TrySubString1(texts, "\"", "\"", out texts))
                {
                    // 标题
                    data.Title = FFHelper.ClearHTML(texts);
                }
            }

            string BasicBoard = string.Empty;
            // The return value is ignored, so the label lookups below run on whatever the helper
            // left in BasicBoard.
            FFHelper.TrySubString1(html, @"""l""", @"""r""", out BasicBoard);

            // 总价
            string price = string.Empty;
            // Labels are matched by their last character plus the full-width colon, so "价：" finds
            // the price label and "积：" the area label whatever word comes before them. The price
            // stops at the 万 unit, and the other items stop at their </li>.
            if (FFHelper.TrySubString1(BasicBoard, "价：", "万", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            // 面积
            string area = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "积：", "</li>", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            // 房型
            string housetype = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "型：", "</li>", out housetype))
            {
                PerDataExtracter.TryParseHouseType1(housetype, ref data);
            }

            // 楼层
            string floor = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "层：", "</li>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }

            // 小区
            string village = string.Empty;
            // AreaName comes from the 小区 item, while Wymc and CommName come from the links in the
            // address item below.
            if (FFHelper.TrySubString1(BasicBoard, "小区：", "</li>", out village))
            {
                data.AreaName = FFHelper.ClearHTML(village);
            }

            //坐落
            string address = string.Empty;
            // The address item is read into village, reusing that variable, and only the span
            // inside it is parsed further.
            if (FFHelper.TrySubString1(BasicBoard, "地址：", "</li>", out village))
            {
                if (FFHelper.TrySubString1(village, "<span", "</span>", out address))
                {
                    // Link texts fill the first two location levels in order: two links "A" and
                    // "B" set Wymc to "A" and CommName to "B". Address is the text after a closing
                    // </a>, with tags removed.
                    List<string> collection = FFHelper.SplitByHtmlElement(address, "a");
                    if (collection.Count > 0)
                    {
                        data.Wymc = collection[0];
                    }
                    if (collection.Count > 1)
                    {
                        data.CommName = collection[1];
                    }
                    if (FFHelper.TrySubString3(address, "</a>", "", out address))
                    {
                        data.Address = FFHelper.ClearHTML(address);
                    }
                }
            }

            //经纪人
            string brocker = string.Empty;
            // Broker name and phone are searched across the whole page, not inside BasicBoard.
            if (FFHelper.TrySubString1(html, "经纪人：", "</p>", out brocker))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(brocker);
            }

            //电话
            string tel = string.Empty;
            // The phone runs from the "num" marker to </p>. Only the text after the first ">" is
            // kept, which drops the rest of the opening tag.
            if (FFHelper.TrySubString1(html, @"""num""", "</p>", out tel))
            {
                if (FFHelper.TrySubString1(tel, ">", "", out tel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
                }
            }

            // SetData always sets IsBrowser, so this section runs whenever the method is reached
            // from there.
            if (context.IsBrowser)
            {
                //实际情况
                string fitment = string.Empty;
                if (FFHelper.TrySubString1(BasicBoard, "修：", "</li>", out fitment))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitment);
                }

                string directoin = string.Empty;
                if (FFHelper.TrySubString1(BasicBoard, "向：", "</li>", out directoin))
                {
                    data.HouseOri = FFHelper.ClearHTML(directoin);
                }

                string detail = string.Empty;
                // Each feature in the 房源配置 paragraph is split into its own entry.
                // "<p><span>A</span><span>B</span>" becomes ";A;B" after the replace and
                // ClearHTML, giving "A" and "B" in RentData.HouseHave, with empty pieces dropped.
                if (FFHelper.TrySubString1(html, "房源配置：", "</p>", out detail))
                {
                    if (FFHelper.TrySubString1(detail, "<p>", "", out detail))
                    {
                        detail = detail.Replace("<span>", ";");
                        detail = FFHelper.ClearHTML(detail);
                        string[] strs = detail.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        data.RentData.HouseHave.AddRange(strs);
                    }
                }

                //描述
                HtmlElement content = null;
                // The description keeps the house_desc div's HTML minus its heading. The heading
                // string, including its leading space, must match exactly to be removed.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TAG_CSS_CONTAIN, "div", "house_desc", ref content))
                {
                    data.Content = FFHelper.ClearStrings(content.HTML, new string[] { @" <h2 class=""f14 fb"">房源描述：</h2>" });
                }

                //图片
                foreach (HtmlElement div in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    if (FFHelper.EqualsString(div.CssClass, "house_pic_box"))
                    {
                        PerDataExtracter.ParseHouseImageByMainHtmlElement(div, ref data);
                    }
                }

                HtmlElement divPics = null;
                // Every img in the first div whose class contains house_pic_slide is stored in
                // AreaImages as a SUBDISTRICT image.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TAG_CSS_CONTAIN, "div", "house_pic_slide", ref divPics))
                {
                    foreach (HtmlElement img in divPics.GetElementsByTagName("img"))
                    {
                        HouseImage houseImg = PerDataExtracter.ParseHouseImageByImageHtmlElement(img);
                        houseImg.ImageType = HouseImageEnum.SUBDISTRICT;
                        data.AreaImages.Add(houseImg);
                    }
                }
            }
        }

        // 新房子详情页模版
        private void GetData_2(CollectContext context, HouseData data)
        {
            // Follows the same steps as GetData_1 with other markers. BasicBoard runs from
            // "house_basic" to "house_desc1", the address item has no span cut out, fitment uses
            // the full 装修情况 label, and the phone follows the "f18" marker.
            string html = context.Html;

            data.DataType = HouseDataType.SELL;

            string texts = string.Empty;

            if (FFHelper.TrySubString1(html, @"""keywords""", "/>", out texts))
            {
                if (FFHelper.TrySubString1(texts, "\"", "\"", out texts))
                {
                    // 标题
                    data.Title = FFHelper.ClearHTML(texts);
                }
            }

            string BasicBoard = string.Empty;
            FFHelper.TrySubString1(html, @"""house_basic""", @"""house_desc1""", out BasicBoard);

            // 总价
            string price = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "价：", "万", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            // 面积
            string area = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "积：", "</li>", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            // 房型
            string housetype = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "型：", "</li>", out housetype))
            {
                PerDataExtracter.TryParseHouseType1(housetype, ref data);
            }

            // 楼层
            string floor = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "层：", "</li>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }

            // 小区
            string village = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "小区：", "</li>", out village))
            {
                data.AreaName = FFHelper.ClearHTML(village);
            }

            //坐落
            string address = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "地址：", "</li>", out village))
            {
                // Links are split straight from the address item. Address is whatever follows a
                // closing </a>, cleared of tags.
                List<string> collection = FFHelper.SplitByHtmlElement(village, "a");
                if (collection.Count > 0)
                {
                    data.Wymc = collection[0];
                }
                if (collection.Count > 1)
                {
                    data.CommName = collection[1];
                }
                if (FFHelper.TrySubString3(village, "</a>", "", out address))
                {
                    data.Address = FFHelper.ClearHTML(address);
                }
            }

            //经纪人
            string brocker = string.Empty;
            if (FFHelper.TrySubString1(html, "经纪人：", "</p>", out brocker))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(brocker);
            }

            //电话
            string tel = string.Empty;
            // The match stops at the first "<" after "f18", so the phone must be the first text in
            // that element; the part after ">" is then kept.
            if (FFHelper.TrySubString1(html, "\"f18\"", "<", out tel))
            {
                if (FFHelper.TrySubString1(tel, ">", "", out tel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
                }
            }

            // Fitment, orientation, description and images are read only on the browser path.
            // There is no 房源配置 step here, unlike GetData_1.
            if (context.IsBrowser)
            {
                //实际情况
                string fitment = string.Empty;
                if (FFHelper.TrySubString1(BasicBoard, "装修情况：", "</li>", out fitment))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitment);
                }

                string directoin = string.Empty;
                if (FFHelper.TrySubString1(BasicBoard, "向：", "</li>", out directoin))
                {
                    data.HouseOri = FFHelper.ClearHTML(directoin);
                }

                //描述
                HtmlElement content = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TAG_CSS_CONTAIN, "div", "house_desc", ref content))
                {
                    data.Content = FFHelper.ClearStrings(content.HTML, new string[] { @" <h2 class=""f14 fb"">房源描述：</h2>" });
                }

                //图片
                foreach (HtmlElement div in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    if (FFHelper.EqualsString(div.CssClass, "house_pic_box"))
                    {
                        PerDataExtracter.ParseHouseImageByMainHtmlElement(div, ref data);
                    }
                }

                HtmlElement divPics = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TAG_CSS_CONTAIN, "div", "house_pic_slide", ref divPics))
                {
                    foreach (HtmlElement img in divPics.GetElementsByTagName("img"))
                    {
                        HouseImage houseImg = PerDataExtracter.ParseHouseImageByImageHtmlElement(img);
                        houseImg.ImageType = HouseImageEnum.SUBDISTRICT;
                        data.AreaImages.Add(houseImg);
                    }
                }
            }
        }

        // 老房子详情页模版,新
        private void GetData_3(CollectContext context, HouseData data)
        {
            // Reads the layout SetData selects when "house_basic" appears. The start marker is
            // therefore present whenever this method is reached from SetData.
            string html = context.Html;

            data.DataType = HouseDataType.SELL;

            string texts = string.Empty;

            if (FFHelper.TrySubString1(html, @"""keywords""", "/>", out texts))
            {
                if (FFHelper.TrySubString1(texts, "\"", "\"", out texts))
                {
                    // 标题
                    data.Title = FFHelper.ClearHTML(texts);
                }
            }

            string BasicBoard = string.Empty;
            // The basic block runs from "house_basic" up to the "house_intro" marker, which also
            // bounds the description area further down the page.
            FFHelper.TrySubString1(html, @"""house_basic""", @"""house_intro""", out BasicBoard);

            // 总价
            string price = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "价：", "万", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            // 面积
            string area = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "积：", "</li>", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            // 房型
            string housetype = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "型：", "</li>", out housetype))
            {
                PerDataExtracter.TryParseHouseType1(housetype, ref data);
            }

            // 楼层
            string floor = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "层：", "</li>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }

            // 小区
            string village = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "小区：", "</li>", out village))
            {
                data.AreaName = FFHelper.ClearHTML(village);
            }

            //坐落
            string address = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "地址：", "</li>", out village))
            {
                // As in GetData_2, links come straight from the address item, with no span cut out
                // first.
                List<string> collection = FFHelper.SplitByHtmlElement(village, "a");
                if (collection.Count > 0)
                {
                    data.Wymc = collection[0];
                }
                if (collection.Count > 1)
                {
                    data.CommName = collection[1];
                }
                if (FFHelper.TrySubString3(village, "</a>", "", out address))
                {
                    data.Address = FFHelper.ClearHTML(address);
                }
            }

            //经纪人
            string brocker = string.Empty;
            if (FFHelper.TrySubString1(html, "经纪人：", "</p>", out brocker))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(brocker);
            }

            //电话
            string tel = string.Empty;
            // The phone follows the quoted "tel" marker up to the next "<", and dashes are
            // removed, so "010-12345678" is stored as "01012345678".
            if (FFHelper.TrySubString1(html, "\"tel\"", "<", out tel))
            {
                if (FFHelper.TrySubString1(tel, ">", "", out tel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHtmlAndStrings(tel, new string[] { "-" });
                }
            }

            if (context.IsBrowser)
            {
                //实际情况
                string fitment = string.Empty;
                if (FFHelper.TrySubString1(BasicBoard, "装修情况：", "</li>", out fitment))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitment);
                }

                string directoin = string.Empty;
                if (FFHelper.TrySubString1(BasicBoard, "向：", "</li>", out directoin))
                {
                    data.HouseOri = FFHelper.ClearHTML(directoin);
                }

                //描述
                HtmlElement content = null;
                // The description comes from the first div whose class contains "intro", with the
                // 详细介绍 heading text removed.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TAG_CSS_CONTAIN, "div", "intro", ref content))
                {
                    data.Content = FFHelper.ClearStrings(content.HTML, new string[] { @"详细介绍" });
                }

                //图片
                foreach (HtmlElement div in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    if (FFHelper.EqualsString(div.CssClass, "house_pic_box"))
                    {
                        PerDataExtracter.ParseHouseImageByMainHtmlElement(div, ref data);
                    }
                }

                HtmlElement divPics = null;
                // Slide images are handled as in GetData_1: each img under house_pic_slide goes to
                // AreaImages as SUBDISTRICT.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TAG_CSS_CONTAIN, "div", "house_pic_slide", ref divPics))
                {
                    foreach (HtmlElement img in divPics.GetElementsByTagName("img"))
                    {
                        HtmlElement img1 = img;

                        HouseImage houseImg = PerDataExtracter.ParseHouseImageByImageHtmlElement(img1);
                        houseImg.ImageType = HouseImageEnum.SUBDISTRICT;
                        data.AreaImages.Add(houseImg);
                    }
                }

                // run counts imgWrap divs in document order, and only bigImg images inside the
                // first one are kept as INTERIOR. With three imgWrap divs, the bigImg images of
                // the second and third are parsed but not stored.
                int run = 0;

                foreach (HtmlElement div in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    if (FFHelper.EqualsString(div.CssClass, "imgWrap"))
                    {
                        run++;

                        foreach (HtmlElement img in div.GetElementsByTagName("img"))
                        {
                            HtmlElement imgEle = img;

                            if (FFHelper.EqualsString(imgEle.CssClass, "bigImg"))
                            {
                                HouseImage houseImg = PerDataExtracter.ParseHouseImageByImageHtmlElement(imgEle);

                                if (run == 1)
                                {
                                    houseImg.ImageType = HouseImageEnum.INTERIOR;
                                    data.Images.Add(houseImg);
                                }
                            }
                        }
                    }
                }
            }
        }

        // 老房子详情页模版,新2
        private void GetData_4(CollectContext context, HouseData data)
        {
            // Matches GetData_3 step for step except the description lookup, which uses the id
            // "house_intro" instead of a class containing "intro".
            string html = context.Html;

            data.DataType = HouseDataType.SELL;

            string texts = string.Empty;

            if (FFHelper.TrySubString1(html, @"""keywords""", "/>", out texts))
            {
                if (FFHelper.TrySubString1(texts, "\"", "\"", out texts))
                {
                    // 标题
                    data.Title = FFHelper.ClearHTML(texts);
                }
            }

            string BasicBoard = string.Empty;
            // Uses the same "house_basic" to "house_intro" markers as GetData_3, so the labelled
            // fields come from the same block.
            FFHelper.TrySubString1(html, @"""house_basic""", @"""house_intro""", out BasicBoard);

            // 总价
            string price = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "价：", "万", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            // 面积
            string area = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "积：", "</li>", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            // 房型
            string housetype = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "型：", "</li>", out housetype))
            {
                PerDataExtracter.TryParseHouseType1(housetype, ref data);
            }

            // 楼层
            string floor = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "层：", "</li>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }

            // 小区
            string village = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "小区：", "</li>", out village))
            {
                data.AreaName = FFHelper.ClearHTML(village);
            }

            //坐落
            string address = string.Empty;
            if (FFHelper.TrySubString1(BasicBoard, "地址：", "</li>", out village))
            {
                List<string> collection = FFHelper.SplitByHtmlElement(village, "a");
                if (collection.Count > 0)
                {
                    data.Wymc = collection[0];
                }
                if (collection.Count > 1)
                {
                    data.CommName = collection[1];
                }
                if (FFHelper.TrySubString3(village, "</a>", "", out address))
                {
                    data.Address = FFHelper.ClearHTML(address);
                }
            }

            //经纪人
            string brocker = string.Empty;
            if (FFHelper.TrySubString1(html, "经纪人：", "</p>", out brocker))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(brocker);
            }

            //电话
            string tel = string.Empty;
            if (FFHelper.TrySubString1(html, "\"tel\"", "<", out tel))
            {
                if (FFHelper.TrySubString1(tel, ">", "", out tel))
                {
                    // As in GetData_3, dashes are stripped from the phone text taken after the
                    // "tel" marker.
                    data.CustomerData.CustomerTel = FFHelper.ClearHtmlAndStrings(tel, new string[] { "-" });
                }
            }

            if (context.IsBrowser)
            {
                //实际情况
                string fitment = string.Empty;
                if (FFHelper.TrySubString1(BasicBoard, "装修情况：", "</li>", out fitment))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitment);
                }

                string directoin = string.Empty;
                if (FFHelper.TrySubString1(BasicBoard, "向：", "</li>", out directoin))
                {
                    data.HouseOri = FFHelper.ClearHTML(directoin);
                }

                //描述
                HtmlElement content = null;
                // The div is found by its id, so a div that only carries a class containing
                // "intro" is not matched here.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TAG_ID, "div", "house_intro", ref content))
                {
                    data.Content = FFHelper.ClearStrings(content.HTML, new string[] { @"详细介绍" });
                }

                //图片
                foreach (HtmlElement div in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    if (FFHelper.EqualsString(div.CssClass, "house_pic_box"))
                    {
                        PerDataExtracter.ParseHouseImageByMainHtmlElement(div, ref data);
                    }
                }

                HtmlElement divPics = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TAG_CSS_CONTAIN, "div", "house_pic_slide", ref divPics))
                {
                    foreach (HtmlElement img in divPics.GetElementsByTagName("img"))
                    {
                        HtmlElement img1 = img;

                        HouseImage houseImg = PerDataExtracter.ParseHouseImageByImageHtmlElement(img1);
                        houseImg.ImageType = HouseImageEnum.SUBDISTRICT;
                        data.AreaImages.Add(houseImg);
                    }
                }

                // Applies the same first-imgWrap rule as GetData_3: only bigImg images found while
                // run equals 1 are added to Images.
                int run = 0;

                foreach (HtmlElement div in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    if (FFHelper.EqualsString(div.CssClass, "imgWrap"))
                    {
                        run++;

                        foreach (HtmlElement img in div.GetElementsByTagName("img"))
                        {
                            HtmlElement imgEle = img;

                            if (FFHelper.EqualsString(imgEle.CssClass, "bigImg"))
                            {
                                HouseImage houseImg = PerDataExtracter.ParseHouseImageByImageHtmlElement(imgEle);

                                if (run == 1)
                                {
                                    houseImg.ImageType = HouseImageEnum.INTERIOR;
                                    data.Images.Add(houseImg);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

}
