/*
 * Reads a house listing for one site, either from a WebBrowser or from a CollectContext passed in.
 * The class is itself a HouseData, and both its sale and rent overrides run the same browser path.
 * That path builds a GB2312 context from the browser. If this throws, it downloads the page again
 * over HTTP and builds the context by hand. The static GetData then sets the type from the URL and
 * cuts labelled values out of the "about" to "house_detail" block. Decoration, age, orientation,
 * description and images are read only for browser-sourced contexts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// http://www.xzhouse.net/
    /// </summary>
    public class XiziSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sale and rent pages are parsed the same way. The type is set later from the URL.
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
            CollectContext context = null;
            try
            {
                // Any exception while building the context from the browser sends the code to the
                // HTTP fallback below.
                context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            }
            catch
            {
                string html = string.Empty;
                string htmlEncoding = string.Empty;
                HousePostData poster = new HousePostData(System.Text.Encoding.GetEncoding("gb2312"), new HttpClient());
                poster.DownloadString(browser.Url.ToString(), browser.Url.ToString(), null, ref html, ref htmlEncoding);
                // The download is tried a second time only if the first result is empty. If both
                // are empty, an empty page is parsed and no fields are filled.
                if (string.IsNullOrEmpty(html))
                {
                    poster.DownloadString(browser.Url.ToString(), browser.Url.ToString(), null, ref html, ref htmlEncoding);
                }
                context = new CollectContext();
                // The hand-built context is marked IsBrowser, so the browser-only fields are still
                // read from the downloaded HTML.
                context.IsBrowser = true;
                context.PageUrl = browser.Url.ToString();
                context.Html = html;
                context.HtmlDocument = Openlab.Utils.Html.HtmlDocument.Create(context.Html);
                context.Encoding = System.Text.Encoding.GetEncoding("gb2312");
            }
            // The data is written into this object, which is the HouseData.
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // Any URL that contains 'rent' is stored as HouseDataType.New, and all others as Old.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.New;
            }
            else
            {
                data.DataType = HouseDataType.Old;
            }
            
            string html = string.Empty;
            if (FFHelper.TrySubString1(context.Html, @"""info""", @"</h2>", out html))
            {
                if (FFHelper.TrySubString1(html, @"<h2>", "", out html))
                {
                    data.Title = FFHelper.ClearHTML(html);
                }
            }

            string matchData = string.Empty;            
            // The result is not checked. Every later lookup except the breadcrumb, title,
            // description and images searches only this block.
            FFHelper.TrySubString1(context.Html, @"""about""", @"""house_detail""", out matchData);

            string priceTxt = string.Empty;
            if (FFHelper.TrySubString1(matchData, @"格：", @"元", out priceTxt))
            {
                PerDataExtracter.TryParsePrice(priceTxt, ref data);                
            }

            string areaTxt = string.Empty;
            if (FFHelper.TrySubString1(matchData, @"积：", @"㎡", out areaTxt))
            {
                PerDataExtracter.TryParseBuildArea(areaTxt, ref data);
            }

            string hType = string.Empty;
            if (FFHelper.TrySubString1(matchData, @"型：", @"<span>", out hType))
            {
                // Text in brackets is dropped, so '3房2厅(复式)' becomes '3房2厅'.
                if (hType.Contains(@"("))
                {
                    FFHelper.TrySubString1(hType, "", "(", out hType);
                }
                // '房' becomes '室' before parsing, so '3房2厅' is parsed as '3室2厅'.
                hType = hType.Replace("房", "室");
                PerDataExtracter.TryParseHouseType2(hType, ref data);
            }

            string hFloor = string.Empty;
            if (FFHelper.TrySubString1(matchData, @"层：", @"<span>", out hFloor))
            {
                PerDataExtracter.TryParseHouseFloor(hFloor, ref data);
            }

            string temp = string.Empty;

            //当前位置
            if (FFHelper.TrySubString1(context.Html, @"当前位置：", @"二手房", out temp))
            {
                // The breadcrumb's site name and its escaped '>' separators are removed. What is
                // left, up to '二手房', becomes Wymc.
                temp = FFHelper.ClearHtmlAndStrings(temp, "西子房产", "&gt;");
                data.Wymc = temp;
            }

            //楼盘名称
            if (FFHelper.TrySubString1(matchData, @"楼盘名称：", @"<span>", out temp))
            {
                temp = FFHelper.ClearHtmlAndStrings(temp, "[楼盘详情]");
                data.AreaName = temp;
            }


            //地址
            if (FFHelper.TrySubString1(matchData, @"址：", @"<span>", out temp))
            {
                data.Address = FFHelper.ClearHTML(temp);
            }


            string cName = string.Empty;
            string cTel = string.Empty;
            string cSms = string.Empty;

            //姓名
            if (FFHelper.TrySubString1(matchData, @"人：", @"<span", out cName))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(cName);
            }

            //电话
            if (FFHelper.TrySubString1(matchData, @"话：", @"</b>", out cTel))
            {
                // Only the text after the last '>' found inside the phone fragment is kept.
                if (FFHelper.TrySubString3(cTel, ">", "", out cTel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(cTel);
                }
            }

            //短信，忽略


            if (context.IsBrowser)
            {
                //装修
                string zx = string.Empty;
                if (FFHelper.TrySubString1(matchData, @"修：", @"<span>", out zx))
                {
                    data.FitmentType = FFHelper.ClearHTML(zx);
                }

                //房龄
                string age = string.Empty;
                if (FFHelper.TrySubString1(matchData, @"代：", @"<span>", out age))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(age);
                }

                //朝向
                string ori = string.Empty;
                if (FFHelper.TrySubString1(matchData, @"向：", @"<span>", out ori))
                {
                    data.HouseOri = FFHelper.ClearHTML(ori);
                }

                //描述
                HtmlElement tabContentHE = context.HtmlDocument.GetElementById(@"tab_content");
                if (tabContentHE != null)
                {
                    string contentTxt = string.Empty;
                    // The description is the start of the tab_content HTML, cut before '房源照片' and
                    // then before the first '<h3>'. If either marker is missing, Content stays
                    // unset.
                    if (FFHelper.TrySubString1(tabContentHE.HTML, @"", "房源照片", out contentTxt))
                    {
                        if (FFHelper.TrySubString1(contentTxt, @"", "<h3>", out contentTxt))
                        {
                            data.Content = contentTxt;
                        }
                    }

                }

                //图片
                HtmlElement imageElen = context.HtmlDocument.GetElementById(@"small_pic");
                if (imageElen != null)
                {
                    List<HtmlElement> imgs = imageElen.GetElementsByTagName("img");
                    foreach (HtmlElement img in imgs)
                    {
                        HouseImage image = new HouseImage();
                        image.Image = img.GetAttributeString("src", "");
                        // Query strings are removed from image URLs, so 'a.jpg?w=100' becomes
                        // 'a.jpg'. The src value is not made absolute.
                        if (FFHelper.ContainsString(image.Image, "?"))
                        {
                            FFHelper.TrySubString1(image.Image, "", "?", out image.Image);
                        }
                        data.AddPictureByHouseImage(image);
                    }
                }
            }
        }
    }
}
