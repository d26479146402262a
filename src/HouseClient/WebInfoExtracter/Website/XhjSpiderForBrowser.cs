/*
 * Parses a listing page shown in a WinForms WebBrowser. The page's URL and HTML go into a
 * CollectContext, and keywords in the URL pick a subtype and rent or sale mode. The matching
 * XhjBrowser_House, XhjBrowser_Shop or XhjBrowser_Offic handler then writes the fields into this
 * same HouseData object. Sell and rent pages take the same path, because the URL decides the mode.
 * Two helpers derive a template number from the digits between "/res/" and a stylesheet path.
 */
using HouseClient.WebInfoExtracter;
using Openlab.Utils.Html;
using System;
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
    public class XhjSpiderForBrowser : HouseClient.HouseData
    {
        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            SetData(browser.Url.ToString(), browser.DocumentText);
        }

        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            SetData(browser.Url.ToString(), browser.DocumentText);
        }

        /// <summary>
        /// Sets the capture offset by image shape: a landscape image wider than 320 gets x = -142;
        /// otherwise an image taller than 240 gets y = -88; any other image leaves both unchanged.
        /// For example, 640x480 sets only x, 300x400 sets only y, and 200x100 changes neither.
        /// </summary>
        public override void GetCapturePostion(System.Drawing.Image img, ref int x, ref int y)
        {
            if (img.Width > img.Height && img.Width > 320)
            {
                x = -142;
            }
            else if (img.Height > 240)
            {
                y = -88;
            }
        }

        public void SetData(string url, string html)
        {
            var context = new WebInfoExtracter.CollectContext();
            // Setting IsBrowser to true turns on the browser-only block in the templates, which
            // reads age, orientation, fitment, description and images.
            context.IsBrowser = true;
            context.PageUrl = url;
            context.Html = html;
            context.HtmlDocument = HtmlDocument.Create(context.Html);
            context.Encoding = Encoding.UTF8;

            // Because this object is passed in, the parsed fields land on the instance whose
            // GetSellData or GetRentData was called.
            GetHouseData(context, this);
        }


        public static HouseClient.HouseData GetHouseData(WebInfoExtracter.CollectContext context, HouseClient.HouseData housedata)
        {
            XhjBrowserContext browserContext = null;
            // The URL that is checked is housedata.CurrentUrl, not the url given to SetData, while
            // the error log below reports context.PageUrl.
            if (TryAdapterBrowserContext(context.Html, housedata.CurrentUrl, out browserContext))
            {
                // Only these three subtypes have a handler; a context whose SubType matches none
                // of them leaves housedata unchanged.
                if (browserContext.SubType == HouseDataSubType.二手房)
                {
                    XhjBrowser_House.GetData(context, browserContext, ref housedata);
                }
                else if (browserContext.SubType == HouseDataSubType.商铺)
                {
                    XhjBrowser_Shop.GetData(context, browserContext, ref housedata);
                }
                else if (browserContext.SubType == HouseDataSubType.写字楼)
                {
                    XhjBrowser_Offic.GetData(context, browserContext, ref housedata);
                }
            }
            else
            {
                RemindLogManager.Error(string.Format("TryAdapterBrowserContext error,url:{0}", context.PageUrl));
            }

            return housedata;
        }

        /// <summary>
        /// 分析页面
        /// </summary>
        /// <param name="html"></param>
        /// <param name="browserContext"></param>
        /// <returns></returns>
        static bool TryAdapterBrowserContext(string html, string url, out XhjBrowserContext browserContext)
        {
            // The first keyword found wins, so zufang is tested before ershoufang and before the
            // office and shop keywords; a cz suffix maps to Rent and a cs suffix to Sell.
            bool result = false;
            browserContext = new XhjBrowserContext();

            if (FFHelper.ContainsString(url, "zufang"))
            {
                browserContext.SubType = HouseDataSubType.二手房;
                browserContext.SpiderType = SpiderType.Rent;
            }
            else if (FFHelper.ContainsString(url, "ershoufang"))
            {
                browserContext.SubType = HouseDataSubType.二手房;
                browserContext.SpiderType = SpiderType.Sell;
            }
            else if (FFHelper.ContainsString(url, "xieziloucz"))
            {
                browserContext.SubType = HouseDataSubType.写字楼;
                browserContext.SpiderType = SpiderType.Rent;
            }
            else if (FFHelper.ContainsString(url, "xieziloucs"))
            {
                browserContext.SubType = HouseDataSubType.写字楼;
                browserContext.SpiderType = SpiderType.Sell;
            }
            else if (FFHelper.ContainsString(url, "shangpucz"))
            {
                browserContext.SubType = HouseDataSubType.商铺;
                browserContext.SpiderType = SpiderType.Rent;
            }
            else if (FFHelper.ContainsString(url, "shangpucs"))
            {
                browserContext.SubType = HouseDataSubType.商铺;
                browserContext.SpiderType = SpiderType.Sell;
            }

            // This is set to true for every URL, so a URL with none of the keywords still yields a
            // context whose fields keep their default values.
            result = true;

            return result;
        }

        /// <summary>
        /// 解析出租页面模板
        /// </summary>
        /// <param name="html"></param>
        public static int GetHouseRentTemplateNO(string html)
        {
            // The result stays 1 for null or empty HTML, a missing marker, or a capture that does
            // not parse as an int.
            int result = 1;
            if (!string.IsNullOrEmpty(html))
            {
                html = html.ToLower();
                string css = string.Empty;
                // The lowercased HTML is searched for the text between /res/ and the rent
                // stylesheet path, or, failing that, the first /b/. For example,
                // /res/20142604/b/... gives 20142604, which exceeds 20142514, so the result is 2;
                // 20142514 itself gives 1.
                if (FFHelper.TrySubString1(html, "/res/", "/b/zufang_web_rent_yep_view.css", out css) || FFHelper.TrySubString1(html, "/res/", "/b/", out css))
                {
                    int cssym = 0;
                    if (int.TryParse(css, out cssym))
                    {
                        if (cssym > 20142514)
                        {
                            result = 2;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 取出售页面模板
        /// </summary>
        /// <param name="html"></param>
        public static int GetHouseSellTemplateNO(string html)
        {
            int result = 1;
            if (!string.IsNullOrEmpty(html))
            {
                html = html.ToLower();
                var css = string.Empty;
                // A number above 20142514 between /res/ and a sale stylesheet path returns 2 at
                // once. Otherwise, including when parsing fails, the chain of literal markers
                // below decides.
                if (FFHelper.TrySubString1(html, "/res/", "/b/ershou_web_property_view.css", out css) || FFHelper.TrySubString1(html, "/res/", "/b/Ershou_Web_Property_View_View.css", out css))
                {
                    int cssym = 0;
                    if (int.TryParse(css, out cssym))
                    {
                        if (cssym > 20142514)
                        {
                            result = 2;
                            return result;
                        }
                    }
                }

                // The first matching marker wins: 20142513 gives 1, the 20142514, 20142604 and
                // 20142701 markers give 2, and no match gives 1.
                if (FFHelper.ContainsString(html, "20142513/b/View_Property_ViewPropSale.css"))
                {
                    result = 1;
                }
                else if (FFHelper.ContainsString(html, "20142514/b/Ershou_Web_Property_View.css"))
                {
                    result = 2;
                }
                else if (FFHelper.ContainsString(html, "20142604/b/Ershou_Web_Property_View.css"))
                {
                    result = 2;
                }
                else if (FFHelper.ContainsString(html, "/20142701/b/ershou_web_property_view.css"))
                {
                    result = 2;
                }
                else
                {
                    result = 1;
                }
            }

            return result;
        }
    }
}
