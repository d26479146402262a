/*
 * Extracts one Qufu123 detail page into a HouseData. The browser entry points do not read the
 * browser's loaded document. They download the browser's current URL again as gb2312 through
 * HousePostData, build a CollectContext by hand and pass it, with this object, to the static
 * GetData. GetData narrows its search to the block after 收藏房源 when that block exists. It decides
 * rent or sale from which price label is present and reads each field by its Chinese label.
 * Contact name and phone are searched in the full page. The fields that need IsBrowser are filled
 * last.
 */
using Openlab.Utils;
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Text;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 曲阜分站蜘蛛
    /// </summary>
    public class Qufu123SpiderForBrowser : HouseData
    {
        /// <summary>
        /// 查询SellInfo
        /// </summary>
        /// <returns></returns>
        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            // Sale and rent pages are read by the same code path.
            this.GetData(browser);
        }

        /// <summary>
        /// 查询RentInfo
        /// </summary>
        /// <returns></returns>
        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            this.GetData(browser);
        }

        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            string html = string.Empty;
            string charstring = string.Empty;
            System.Text.Encoding encode = System.Text.Encoding.GetEncoding("gb2312");
            HousePostData hpd = new HousePostData(encode, new HttpClient());
            hpd.DownloadString(browser.Url.ToString(), browser.Url.ToString(), null, ref html, ref charstring);
            CollectContext context = new CollectContext();
            context.Encoding = encode;
            // IsBrowser is set by hand so that the detailed fields at the end of GetData are read.
            context.IsBrowser = true;
            context.PageUrl = browser.Url.ToString();
            context.Html = html;
            // The downloaded HTML is also parsed into an HtmlDocument, because the description and
            // image lookups work on elements rather than strings.
            context.HtmlDocument = Openlab.Utils.Html.HtmlDocument.Create(context.Html);
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            string html = context.Html;
            string slice;
            // When the 收藏房源 marker is found, every html search below runs on the slice up to the
            // next </div>. Otherwise those searches use the whole page.
            if (FFHelper.TrySubString1(context.Html, "收藏房源", 100, "</div>", out slice))
            {
                html = slice;
            }
            string s = string.Empty;

            // The title is the first li in that block, with its opening tag cut off at the first
            // >.
            if (FFHelper.TrySubString1(html, "<li", "</li>", out s))
            {
                if (FFHelper.TrySubString1(s, ">", "", out s))
                {
                    data.Title = FFHelper.ClearHTML(s);
                }
            }

            string tt = string.Empty;
            // A 出售 price marks the listing as a sale. A 租金 price found afterwards overrides both
            // the price and the type.
            if (FFHelper.TrySubString1(html, "出售：", "万", out tt))
            {
                PerDataExtracter.TryParsePrice(tt, ref data);
                data.DataType = HouseDataType.出售;
            }

            if (FFHelper.TrySubString1(html, "租金：", "元", out tt))
            {
                // Thousands separators are removed first, so "1,200" reaches the parser as "1200".
                tt = tt.Replace(",", "");
                PerDataExtracter.TryParsePrice(tt, ref data);
                data.DataType = HouseDataType.出租;
            }
            // 租金面议 marks a rental even when no rent figure was parsed.
            if(FFHelper.ContainsString(html, "租金面议"))
            {
                data.DataType = HouseDataType.出租;
            }

            string Mianji = string.Empty;
            if (FFHelper.TrySubString1(html, "面积：", "平", out Mianji))
            {
                PerDataExtracter.TryParseBuildArea(Mianji, ref data);
            }

            string s3 = string.Empty;
            if (FFHelper.TrySubString1(html, "户型：", "</li>", out s3))
            {
                PerDataExtracter.TryParseHouseType1(s3, ref data);
            }

            string LouCeng = string.Empty;
            if (FFHelper.TrySubString1(html, "楼层：", "</li>", out LouCeng))
            {
                PerDataExtracter.TryParseHouseFloor(LouCeng, ref data);
            }

            string Fitment = string.Empty;
            if (FFHelper.TrySubString1(html, "装修程度：", "</li>", out Fitment))
            {
                data.FitmentType = FFHelper.ClearHTML(Fitment);
            }

            string XiaoQu = string.Empty;
            if (FFHelper.TrySubString1(html, "小区名称：", "</li>", out XiaoQu))
            {
                data.AreaName = FFHelper.ClearHTML(XiaoQu);
            }

            if (FFHelper.TrySubString1(html, "地址：", "</li>", out XiaoQu))
            {
                data.Address = FFHelper.ClearHTML(XiaoQu);
            }

            string fname = string.Empty;
            // The name follows the user.gif icon. The slice up to the next < still holds the rest
            // of the img tag, so the text after its > is the name.
            if (FFHelper.TrySubString1(context.Html, "user.gif", "<", out fname))
            {
                if (FFHelper.TrySubString1(fname, ">", "", out fname))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(fname);
                }
            }

            string fphone = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "tel.gif", "<", out fphone))
            {
                if (FFHelper.TrySubString1(fphone, ">", "", out fphone))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(fphone);
                }
            }
            // If the number from tel.gif is missing or shorter than 10 characters, for example 7
            // characters, it is replaced by the number after mobile.gif when that exists.
            if (string.IsNullOrEmpty(data.CustomerData.CustomerTel) || data.CustomerData.CustomerTel.Length < 10)
            {
                if (FFHelper.TrySubString1(context.Html, "mobile.gif", "<", out fphone))
                {
                    if (FFHelper.TrySubString1(fphone, ">", "", out fphone))
                    {
                        data.CustomerData.CustomerTel = FFHelper.ClearHTML(fphone);
                    }
                }
            }

            if (context.IsBrowser)
            {
                string BuildAge = string.Empty;
                if (FFHelper.TrySubString1(html, "建筑年代：", "</li>", out BuildAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(BuildAge);
                }

                string Lz = string.Empty;
                if (FFHelper.TrySubString1(html, "朝向：", "</li>", out Lz))
                {
                    data.HouseOri = FFHelper.ClearHTML(Lz);
                }

                string SheSi;
                if (FFHelper.TrySubString1(html, "配套设施：", "</li>", out SheSi))
                {
                    // Facilities are the text between the first > and the next < inside the 配套设施
                    // item, split on spaces into separate entries.
                    if (FFHelper.TrySubString1(SheSi, ">", "<", out SheSi))
                    {
                        data.RentData.HouseHave.AddRange(SheSi.Split(' '));
                    }
                }

                HtmlElement p = null;
                // The description is the plain text of the ul that the "content f14" lookup finds.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.IndexOf, "ul", "content f14", ref p))
                {
                    data.Content = p.Text;
                }

                // If that lookup gave nothing, the section between the 详细介绍 comment and the
                // fws_bar div is parsed on its own. The first ul with exactly that inline style
                // supplies the text.
                if (string.IsNullOrEmpty(data.Content))
                {
                    string ContentHtml = string.Empty;
                    if (FFHelper.TrySubString1(context.Html, "<!--详细介绍-->", "<div class=\"fws_bar\">", out ContentHtml))
                    {
                        HtmlDocument contentdoc = Openlab.Utils.Html.HtmlDocument.Create(ContentHtml);
                        List<HtmlElement> cs = contentdoc.GetElementsByTagName("ul");
                        foreach (HtmlElement c in cs)
                        {
                            if (FFHelper.EqualsString(c.GetAttributeString("style", ""), "padding:15px;line-height:150%"))
                            {
                                data.Content = c.Text;
                                break;
                            }
                        }
                    }
                }

                //图片
                HtmlElement m = null;
                // Images come from the ul that the "content" lookup finds. Every img src in it is
                // made absolute against the page URL, with no filtering.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.IndexOf, "ul", "content", ref m))
                {
                    List<Openlab.Utils.Html.HtmlElement> imgs = m.GetElementsByTagName("img");
                    foreach (Openlab.Utils.Html.HtmlElement img in imgs)
                    {
                        HouseImage image = new HouseImage();
                        image.Image = FFHelper.GetAbsoluteUrl(img.GetAttributeString("src", ""), context.PageUrl);
                        data.AddPictureByHouseImage(image);
                    }
                }
            }
        }
    }
}
