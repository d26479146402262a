/*
 * Scrapes a property listing page open in a browser. The page at the browser's current address is
 * downloaded again as gb2312 text, with one retry if the first download comes back empty. SetData
 * wraps the HTML in a CollectContext and swaps in the page of a class "f" iframe when there is
 * one, then hands the context to GetHouseData. GetHouseData classifies the page from its URL into
 * a sub type, a spider type and a layout number, and passes it to the house, shop or office
 * extractor, which fills this object. Afterwards the three Get*Data entry points rescale small
 * prices on non-residential sale listings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class PriviLinSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sets one capture offset from the portrait's shape and leaves the other ref argument as
        /// the caller passed it. A landscape image whose height/width is under 0.7 gets x = -190;
        /// any other landscape, square or portrait image gets y = -65. For example, 800x500 gives
        /// 0.625, so x = -190, and 800x600 gives 0.75, so y = -65.
        /// </summary>
        public override void GetCapturePostion(Image portrait, ref int x, ref int y)
        {
            if (portrait.Width > portrait.Height)
            {
                // The cast to double keeps the fraction. Integer division would give 0 for every
                // landscape image and would always take the x branch.
                var vv = (double)portrait.Height / portrait.Width;
                if (vv < 0.7)
                {
                    //TXImage1.Width 
                    x = -190;
                }
                else
                {
                    //TXImage1.Height
                    y = -65;
                }
            }
            else
            {
                //TXImage1.Height
                y = -65;
            }
        }

        #region Browser
        /// <summary>
        /// Downloads the current URL itself instead of reading the browser's DOM. The same URL goes
        /// in both address positions and null in the third. The price check below reads DataType
        /// and SubType from this object after SetData has run.
        /// </summary>
        public override void GetData(HouseDataType houseDataType, IDddWebBrowser browser)
        {
            var htmlCode = string.Empty;
            var header = string.Empty;

            var postData = new HousePostData(Encoding.GetEncoding("gb2312"), new HttpClient());
            postData.DownloadString(
                browser.Url.ToString(), browser.Url.ToString(),
                null,
                ref htmlCode, ref header);
            // There is a single retry when the first download returns null or empty text. If the
            // retry also fails, SetData still runs on the empty string.
            if (string.IsNullOrEmpty(htmlCode))
            {
                postData.DownloadString(
                    browser.Url.ToString(), browser.Url.ToString(),
                    null,
                    ref htmlCode, ref header);
            }

            SetData(browser.Url.ToString(), htmlCode);
            if (this.DataType == HouseDataType.卖)
            {
                if (this.SubType != HouseDataSubType.住房)
                {
                    // Prices below 100 on non-residential sale listings are multiplied by
                    // BuildArea and 30. For example, Price 2.5 with BuildArea 120 becomes 2.5 *
                    // 120 * 30 = 9000. Larger prices, residential listings and non-sale listings
                    // keep the extracted value.
                    if (this.Price < 100)
                    {
                        this.Price = this.Price * this.BuildArea * 30;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same download, retry, SetData and price steps as GetData, driven by a WinForms
        /// WebBrowser.
        /// </summary>
        public override void GetSellData(WebBrowser browser)
        {
            var htmlCode = string.Empty;
            var header = string.Empty;
            var postData = new HousePostData(Encoding.GetEncoding("gb2312"), new HttpClient());
            postData.DownloadString(
                browser.Url.ToString(), browser.Url.ToString(),
                null,
                ref htmlCode, ref header);
            if (string.IsNullOrEmpty(htmlCode))
            {
                postData.DownloadString(
                    browser.Url.ToString(), browser.Url.ToString(),
                    null,
                    ref htmlCode, ref header);
            }
            SetData(browser.Url.ToString(), htmlCode);
            if (this.DataType == HouseDataType.卖)
            {
                if (this.SubType != HouseDataSubType.住房)
                {
                    if (this.Price < 100)
                    {
                        this.Price = this.Price * this.BuildArea * 30;
                    }
                }
            }
        }

        /// <summary>
        /// Identical to GetSellData, including the sale-only price step. A rent page is therefore
        /// affected only when extraction has set DataType to 卖.
        /// </summary>
        public override void GetRentData(WebBrowser browser)
        {
            var htmlCode = string.Empty;
            var header = string.Empty;
            var postData = new HousePostData(Encoding.GetEncoding("gb2312"), new HttpClient());
            postData.DownloadString(
                browser.Url.ToString(), browser.Url.ToString(),
                null,
                ref htmlCode, ref header);
            if (string.IsNullOrEmpty(htmlCode))
            {
                postData.DownloadString(
                    browser.Url.ToString(), browser.Url.ToString(),
                    null,
                    ref htmlCode, ref header);
            }
            SetData(browser.Url.ToString(), htmlCode);
            if (this.DataType == HouseDataType.卖)
            {
                if (this.SubType != HouseDataSubType.住房)
                {
                    if (this.Price < 100)
                    {
                        this.Price = this.Price * this.BuildArea * 30;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the extraction context for one page and fills this object through GetHouseData.
        /// The outer HTML is cleaned and parsed before the iframe lookup, because the lookup works
        /// on the parsed document.
        /// </summary>
        public void SetData(string url, string html)
        {
            var context = new CollectContext();
            context.IsBrowser = true;
            context.PageUrl = url;
            context.Html = PrivilinSpiderGlobal.ClearDirtyHtml(html);
            context.HtmlDocument = Openlab.Utils.Html.HtmlDocument.Create(context.Html);
            context.Encoding = Encoding.GetEncoding("gb2312");

            Openlab.Utils.Html.HtmlElement iframe_he = null;
            // When a class "f" iframe exists, its src page replaces both Html and HtmlDocument.
            // Extraction and layout detection then run on the framed page, while PageUrl keeps the
            // outer URL that TryAdapterBrowserContext classifies by. The framed page is downloaded
            // once, with no retry, and is not passed through ClearDirtyHtml.
            if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.tagname_classvalue, "iframe", "f", ref iframe_he) && iframe_he.Name == "iframe")
            {
                RemindLogManager.Error(string.Format("download iframe src:{0}", iframe_he.GetAttributeString("src", "")));

                var url2 = iframe_he.GetAttributeString("src", "");

                var htmlCode = string.Empty;
                var header = string.Empty;
                var postData = new HousePostData(Encoding.GetEncoding("gb2312"), new HttpClient());
                postData.DownloadString(
                    url2, url2,
                    null,
                    ref htmlCode, ref header);

                context.Html = htmlCode;
                context.HtmlDocument = Openlab.Utils.Html.HtmlDocument.Create(context.Html);
            }

            GetHouseData(context, this);
        }
        #endregion

        #region static

        /// <summary>
        /// Routes the page to one extractor by SubType: 住房 to PrivilinBrowser_House, 商业类 to
        /// PrivilinBrowser_Shop and 写字楼 to PrivilinBrowser_Offic. Because housedata is passed by
        /// ref, the returned reference is whatever the extractor leaves in it. If classification
        /// fails, only a log entry is written.
        /// </summary>
        public static HouseData GetHouseData(CollectContext context, HouseData housedata)
        {
            #region 获取SoufunBrowserContext 检测页面的类型及subType
            PrivilinBrowserContext browserContext = null;
            if (TryAdapterBrowserContext(context, out browserContext))
            {
                if (browserContext.SubType == HouseDataSubType.住房)
                {
                    PrivilinBrowser_House.GetData(context, browserContext, ref housedata);
                }
                else if (browserContext.SubType == HouseDataSubType.商业类)
                {
                    PrivilinBrowser_Shop.GetData(context, browserContext, ref housedata);
                }
                else if (browserContext.SubType == HouseDataSubType.写字楼)
                {
                    PrivilinBrowser_Offic.GetData(context, browserContext, ref housedata);
                }
            }
            else
            {
                RemindLogManager.Error(string.Format("TryAdapterBrowserContext error,url:{0}", context.PageUrl));
            }
            #endregion

            return housedata;
        }

        /// <summary>
        /// 根据页面内容 获取SoufunBrowserContext
        /// </summary>
        /// <param name="context"></param>
        /// <param name="browserContext"></param>
        /// <returns></returns>
        static bool TryAdapterBrowserContext(CollectContext context, out PrivilinBrowserContext browserContext)
        {
            // Classification goes by URL alone, with checks in the order "esf.", "zu.", "shop",
            // "office", and the first match wins. A URL containing both "esf." and "shop" is
            // therefore residential. The method returns false when nothing matches.
            bool r = false;

            // Assigned before any check, so callers get a non-null context even when false is
            // returned.
            browserContext = new PrivilinBrowserContext();

            if (context.PageUrl.ContainsString("esf."))
            {
                if (context.PageUrl.ContainsString("/qiugou/"))
                {
                    browserContext.SubType = HouseDataSubType.住房;
                    browserContext.SpiderType = SpiderType.求购;
                }
                else
                {
                    browserContext.SubType = HouseDataSubType.住房;
                    browserContext.SpiderType = SpiderType.卖;
                    // Only sale pages get a layout number. Wanted-to-buy pages keep the default
                    // value on PrivilinBrowserContext.
                    browserContext.DataTemplateNO = GetHouseHouseSellTemplateNO(context.Html);
                }
                r = true;
            }
            else if (context.PageUrl.ContainsString("zu."))
            {
                if (context.PageUrl.ContainsString("/qiuzu/"))
                {
                    browserContext.SubType = HouseDataSubType.住房;
                    browserContext.SpiderType = SpiderType.求租;
                }
                else
                {
                    browserContext.SubType = HouseDataSubType.住房;
                    browserContext.SpiderType = SpiderType.出租;
                    browserContext.RentType = RentType.整租;
                    browserContext.DataTemplateNO = GetHouseRentTemplateNO(context.Html);
                }

                // A breadcrumb (from "bread" up to the next </div>) that mentions 写字楼 overrides
                // the result with an office rent and the office layout number. This also applies
                // to /qiuzu/ URLs.
                var guideStr = string.Empty;
                if (FFHelper.TrySubString1(context.Html, "bread", "</div>", out guideStr))
                {
                    if (guideStr.ContainsString("写字楼"))
                    {
                        browserContext.SubType = HouseDataSubType.写字楼;
                        browserContext.SpiderType = SpiderType.出租;
                        browserContext.DataTemplateNO = GetHouseOfficTemplateNO(context.Html);
                    }
                }
                r = true;
            }
            else if (context.PageUrl.ContainsString("shop"))
            {
                // Shop and office pages first take 卖 and a layout number, then "/zu/" in the URL
                // settles SpiderType. The layout number is the same for rent and sale.
                browserContext.SubType = HouseDataSubType.商业类;
                browserContext.SpiderType = SpiderType.卖;
                browserContext.DataTemplateNO = GetHouseShopTemplateNO(context.Html);

                //租
                if (context.PageUrl.ContainsString("/zu/"))
                {
                    browserContext.SpiderType = SpiderType.出租;
                }
                else
                {
                    browserContext.SpiderType = SpiderType.卖;
                }
                r = true;
            }
            else if (context.PageUrl.ContainsString("office"))
            {
                browserContext.SubType = HouseDataSubType.写字楼;
                browserContext.SpiderType = SpiderType.卖;
                browserContext.DataTemplateNO = GetHouseOfficTemplateNO(context.Html);

                //租
                if (context.PageUrl.ContainsString("/zu/"))
                {
                    browserContext.SpiderType = SpiderType.出租;
                }
                else
                {
                    browserContext.SpiderType = SpiderType.卖;
                }
                r = true;
            }

            return r;
        }

        /// <summary>
        /// 根据导航内容 获取SoufunBrowserContext
        /// </summary>
        /// <param name="html"></param>
        /// <param name="browserContext"></param>
        /// <returns></returns>
        static bool TryAdapterBrowserContext_bak_1(string html, out PrivilinBrowserContext browserContext)
        {
            // Classifies a page from its breadcrumb text instead of its URL. It collects
            // breadcrumb items, tries other breadcrumb containers while fewer than two items are
            // found, then scans the items from last to first and stops at the first one matching a
            // keyword.
            bool r = false;

            browserContext = new PrivilinBrowserContext();

            var guideStr = string.Empty;
            var guideList = new List<string>();
            // The quotes in the marker mean only the exact class value "guide mb10" matches here.
            // The two-space and bare "guide" variants are tried later.
            if (FFHelper.TrySubString1(html, "\"guide mb10\"", "</p>", out guideStr))
            {
                guideList = FFHelper.SplitByHtmlElement(guideStr, "a");

                //获取最后一个A后面的文本
                try
                {
                    // Any exception while reading the trailing text is swallowed, so the anchors
                    // already collected are still used.
                    var stringNew = string.Empty;
                    if (FFHelper.TrySubString4(guideStr, "</a>", string.Empty, out stringNew))
                    {
                        stringNew = FFHelper.ClearHtmlAndStrings(stringNew, new string[] { "&gt;" });
                    }
                    if (!string.IsNullOrEmpty(stringNew))
                    {
                        guideList.Add(stringNew);
                    }
                }
                catch
                {
                }

                #region 写字楼处理
                // Appended last, so the reverse scan meets "写字楼" first and classifies the page as
                // an office, unless a fallback replaces the list.
                if (guideStr.ContainsString("写字楼"))
                {
                    guideList.Add("写字楼");
                }
                #endregion
            }

            // Each fallback runs only while fewer than two items exist, and it replaces the list
            // instead of adding to it. The bare "guide" marker comes last because it also matches
            // the earlier markers.
            if (guideList == null || guideList.Count < 2)
            {
                if (FFHelper.TrySubString1(html, "bread", "</div>", out guideStr))
                {
                    guideList = FFHelper.SplitByHtmlElement(guideStr, "a");
                }
            }
            if (guideList == null || guideList.Count < 2)
            {
                if (FFHelper.TrySubString1(html, "guide  mb10", "</div>", out guideStr))
                {
                    guideList = FFHelper.SplitByHtmlElement(guideStr, "a");
                }
            }
            if (guideList == null || guideList.Count < 2)
            {
                if (FFHelper.TrySubString1(html, "guide", "</div>", out guideStr))
                {
                    guideList = FFHelper.SplitByHtmlElement(guideStr, "a");
                }
            }

            // Within one item, keywords are tested in the order 租房, 二手房, 求购, 求租, 写字楼, 商铺. An item
            // containing both 租房 and 写字楼 is therefore residential rent.
            for (int i = guideList.Count - 1; i >= 0; i--)
            {
                var itemClear = FFHelper.ClearHTML(guideList[i]);
                if (!string.IsNullOrEmpty(itemClear))
                {
                    if (itemClear.ContainsString("租房"))
                    {
                        browserContext.SubType = HouseDataSubType.住房;
                        browserContext.SpiderType = SpiderType.出租;
                        browserContext.RentType = RentType.整租;
                        browserContext.DataTemplateNO = GetHouseRentTemplateNO(html);

                        r = true;
                    }
                    else if (itemClear.ContainsString("二手房"))
                    {
                        browserContext.SubType = HouseDataSubType.住房;
                        browserContext.SpiderType = SpiderType.卖;
                        browserContext.DataTemplateNO = GetHouseHouseSellTemplateNO(html);

                        r = true;
                    }
                    else if (itemClear.ContainsString("求购"))
                    {
                        browserContext.SubType = HouseDataSubType.住房;
                        browserContext.SpiderType = SpiderType.求购;

                        r = true;
                    }
                    else if (itemClear.ContainsString("求租"))
                    {
                        browserContext.SubType = HouseDataSubType.住房;
                        browserContext.SpiderType = SpiderType.求租;

                        r = true;
                    }
                    else if (itemClear.ContainsString("写字楼"))
                    {
                        browserContext.SubType = HouseDataSubType.写字楼;
                        browserContext.SpiderType = SpiderType.卖;
                        browserContext.DataTemplateNO = GetHouseOfficTemplateNO(html);

                        //租
                        var isZu = false;
                        // Office rent is set when any breadcrumb item contains 租. Otherwise the
                        // highlighted navigation entry decides, and 卖 stays when none of those
                        // markers is found.
                        foreach (var cGuideListItem in guideList)
                        {
                            if (cGuideListItem.ContainsString("租"))
                            {
                                isZu = true;
                                browserContext.SpiderType = SpiderType.出租;
                                break;
                            }
                        }
                        if (!isZu)
                        {
                            var cStr = string.Empty;
                            if (FFHelper.TrySubString1(html, "class=li_on", "</dd>", out cStr)
                                || FFHelper.TrySubString1(html, "\"li-on\"", "</li>", out cStr)
                                || FFHelper.TrySubString1(html, "\"li_on\"", "</dd>", out cStr))
                            {
                                if (cStr.ContainsString("出租"))
                                {
                                    browserContext.SpiderType = SpiderType.出租;
                                }
                                else
                                {
                                    browserContext.SpiderType = SpiderType.卖;
                                }
                            }
                        }
                        r = true;
                    }
                    else if (itemClear.ContainsString("商铺"))
                    {
                        browserContext.SubType = HouseDataSubType.商业类;
                        browserContext.SpiderType = SpiderType.卖;
                        browserContext.DataTemplateNO = GetHouseShopTemplateNO(html);
                        //租
                        var cStr = string.Empty;
                        // The first of these navigation sections found decides: any 租 in it means
                        // rent, otherwise sale.
                        if (FFHelper.TrySubString1(html, "\"navtdup\"", "</div>", out cStr)
                            || FFHelper.TrySubString1(html, "class=li_on", "</dd>", out cStr)
                            || FFHelper.TrySubString1(html, "\"li_on\"", "</dd>", out cStr))
                        {
                            if (cStr.ContainsString("租"))
                            {
                                browserContext.SpiderType = SpiderType.出租;
                            }
                            else
                            {
                                browserContext.SpiderType = SpiderType.卖;
                            }
                        }

                        r = true;
                    }

                    // Items without a keyword leave r false, so the scan moves on to the previous
                    // item.
                    if (r)
                    {
                        break;
                    }
                }
            }

            return r;
        }

        /// <summary>
        /// 获取二手房住宅详情模板样式编号
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static int GetHouseHouseSellTemplateNO(string html)
        {
            // Null or empty HTML gives 1. Otherwise the markers are tested in order, the first hit
            // wins, and 2 is the default. A page containing both "detail2014only3.css" and
            // "\"inforTxt\"" gets 2, because the earlier test matches first.
            int r = 1;

            if (!string.IsNullOrEmpty(html))
            {
                if (html.ContainsString("styleHead20140211.css"))
                {
                    r = 1;
                }
                else if (html.ContainsString("esf_detail2014.css"))
                {
                    r = 1;
                }
                else if (html.ContainsString("detail2014only3.css"))
                {
                    r = 2;
                }
                else if (html.ContainsString("wtStyle20140425.css?v="))
                {
                    r = 3;
                }
                else if (html.ContainsString("\"inforTxt\""))
                {
                    r = 4;
                }
                else
                {
                    r = 2;
                }
            }

            return r;
        }

        /// <summary>
        /// 获取住宅出租详情模板样式编号
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static int GetHouseRentTemplateNO(string html)
        {
            // Follows the same pattern for rent pages: 1 for empty HTML, 1 to 4 from the first
            // matching stylesheet name, and 2 when nothing matches.
            int r = 1;

            if (!string.IsNullOrEmpty(html))
            {
                if (html.ContainsString("rent_detail.css"))//Template1
                {
                    r = 1;
                }
                else if (html.ContainsString("rentDetailStyle20140320.css"))
                {
                    r = 2;
                }
                else if (html.ContainsString("rent_newdetail20140117.css"))
                {
                    r = 3;
                }
                else if (html.ContainsString("detail20130225.css"))
                {
                    r = 4;
                }
                else
                {
                    r = 2;
                }
            }

            return r;
        }

        /// <summary>
        /// 获取商铺详情模板样式编号
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static int GetHouseOfficTemplateNO(string html)
        {
            // Office pages use the shop rules unchanged. Any office-specific layout added to
            // GetHouseShopTemplateNO also changes shop results.
            return GetHouseShopTemplateNO(html);
        }

        /// <summary>
        /// 获取商铺详情模板样式编号
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static int GetHouseShopTemplateNO(string html)
        {
            // Tests run in the order 1, 2, 4, 3, so a page containing both "\"inforTxt\"" and
            // "rent_newdetail.css" gets 4. Empty HTML gives 1 and unmatched HTML gives 2.
            int r = 1;

            if (!string.IsNullOrEmpty(html))
            {
                if (html.ContainsString("detailper.css"))
                {
                    r = 1;
                }
                else if (html.ContainsString("detail2011only.css"))
                {
                    r = 2;
                }
                else if (html.ContainsString("\"inforTxt\""))
                {
                    r = 4;
                }
                else if (html.ContainsString("rent_newdetail.css"))
                {
                    r = 3;
                }
                else
                {
                    r = 2;
                }
            }

            return r;
        }
        #endregion
    }
}
