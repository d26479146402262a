/*
 * Reads one 596fc detail page, rent or sale, into a HouseData. The browser entry points wrap the
 * WebBrowser in a gb2312 CollectContext and call the static GetData with this same object.
 * P596fcSpider.GetInfo also calls GetData, with a fresh HouseData. GetData first sets the data
 * type from the URL. It then cuts out the main block of the page and pulls each field from it by
 * searching for the field's Chinese label and the closing tag that follows. Fitment, orientation,
 * year, facilities, description and images are read only when the context has IsBrowser set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;
using Openlab.Utils;

namespace HouseClient.WebInfoExtracter.Website
{
    public class P596fcSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sale and rent pages share one layout, so both entry points run the same GetData.
        /// </summary>
        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            this.GetData(browser);
        }

        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            this.GetData(browser);
        }

        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));

            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // Any page URL that contains "rent" is treated as a rental, and every other URL is
            // treated as a sale.
            if (FFHelper.ContainsString(context.PageUrl, "rent"))
            {
                data.DataType = HouseDataType.出租;
            }
            else
            {
                data.DataType = HouseDataType.出售;
            }

            string html = string.Empty;
            // The empty end marker keeps everything after the "ib_left_Main" attribute. Because of
            // this, the label searches below do not match anything earlier in the page.
            FFHelper.TrySubString1(context.Html, "\"ib_left_Main\"", "", out html);

            string s = string.Empty;
            if (FFHelper.TrySubString1(html, "<h1>", "</h1>", out s))
            {
                s = FFHelper.ClearHTML(s);
                // The h1 text can carry the listing number after the title. Keeping only the text
                // before 房源编号 drops that number.
                if (FFHelper.ContainsString(s, "房源编号"))
                {
                    FFHelper.TrySubString1(s, "", "房源编号", out s);
                }
                data.Title = s;
            }

            string a = string.Empty;
            // Sale pages label the price 总价 and rent pages label it 租金. The sale label is tried
            // first, and the rent label only when the sale label is missing.
            if (FFHelper.TrySubString1(html, "总价：", "</span>", out a))
            {
                PerDataExtracter.TryParsePrice(a, ref data);
            }
            else if (FFHelper.TrySubString1(html, "租金：", "</span>", out a))
            {
                PerDataExtracter.TryParsePrice(a, ref data);
            }

            string t0 = string.Empty;
            if (FFHelper.TrySubString1(html, "户型：", "</span>", out t0))
            {
                PerDataExtracter.TryParseHouseType1(t0, ref data);
            }

            string t = string.Empty;
            // The area comes from the same 户型 slice as the layout. SubLastIntFromString reads it
            // with ㎡ as the unit marker, or with 平米 when ㎡ does not appear.
            if (FFHelper.TrySubString1(html, "户型：", "</span>", out t))
            {
                if (FFHelper.ContainsString(t, "㎡"))
                {
                    data.BuildArea = FFHelper.SubLastIntFromString(t, "㎡");
                }
                else
                {
                    data.BuildArea = FFHelper.SubLastIntFromString(t, "平米");
                }
            }

            string t2 = string.Empty;
            if (FFHelper.TrySubString1(html, "楼层：", "</li>", out t2))
            {
                // F is cleared from the floor text before TryParseHouseFloor sees it.
                t2 = FFHelper.ClearStrings(t2, "F");
                PerDataExtracter.TryParseHouseFloor(t2, ref data);
            }

            string t3 = string.Empty;
            if (FFHelper.TrySubString1(html, "小区：", "</li>", out t3))
            {
                t3 = FFHelper.ClearHTML(t3);
                data.AreaName = t3;
            }

            if (FFHelper.TrySubString1(html, "地址：", "</li>", out t3))
            {
                t3 = FFHelper.ClearHTML(t3);
                data.Address = t3;
            }


            string t4 = string.Empty;
            // The phone sits in the element after the "Tel" attribute. Taking the text past the
            // first > skips the rest of that opening tag before the HTML is cleared.
            if (FFHelper.TrySubString1(html, "\"Tel\"", "</li>", out t4))
            {
                if (FFHelper.TrySubString1(t4, ">", "", out t4))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(t4);
                }
            }

            // The contact name is found the same way, inside the block that starts at the
            // "jr_info" attribute and ends at </dt>.
            if (FFHelper.TrySubString1(html, "\"jr_info\"", "</dt>", out t4))
            {
                if (FFHelper.TrySubString1(t4, ">", "", out t4))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(t4);
                }
            }

            if (context.IsBrowser)
            {
                string Fitment = string.Empty;
                if (FFHelper.TrySubString1(html, "装修：", "</li>", out Fitment))
                {
                    data.FitmentType = FFHelper.ClearHTML(Fitment);
                }

                string Houseori = string.Empty;
                if (FFHelper.TrySubString1(html, "朝向：", "</li>", out Houseori))
                {
                    data.HouseOri = FFHelper.ClearHTML(Houseori);
                }

                string HouseAge = string.Empty;
                if (FFHelper.TrySubString1(html, "年份：", "</li>", out HouseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(HouseAge);
                }

                //配套设施：<br>
                //<span>厨房设备</span>
                //;<span>床</span>
                //;<span>衣柜</span>
                //;<span>冰箱</span>
                //;<span>洗衣机</span><br>
                //<br>
                string houseSheShi = string.Empty;
                // Facilities are searched in the whole page, not just the main block, and only up
                // to the first <br />.
                if (FFHelper.TrySubString1(context.Html, "基础设施：", "<br />", out houseSheShi))
                {
                    // Each <span> is turned into ; before the tags are stripped. This leaves the
                    // item names separated by ;, so the split gives one entry per span.
                    houseSheShi = houseSheShi.Replace("<span>", ";");
                    houseSheShi = FFHelper.ClearHTML(houseSheShi);
                    data.RentData.HouseHave.AddRange(houseSheShi.Split(';'));
                }


                HtmlElement h = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.IndexOf, "div", "comments", ref h))
                {
                    // The description keeps the raw HTML of the comments div, not only its text.
                    data.Content = ((HtmlNode)h).HTML;
                }

                // Every img in the whole document is checked, not only those in the main block.
                // Only images whose HTML contains uploadfile are kept, and each one's address is
                // made absolute against the page URL.
                foreach (var item in context.HtmlDocument.GetElementsByTagName("img"))
                {
                    //http://www.596fc.com/uploadfile/2012/1231/20121231155130940.jpg
                    if (FFHelper.ContainsString(((HtmlNode)item).HTML, "uploadfile"))
                    {
                        HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(item);
                        image.Image = FFHelper.GetAbsoluteUrl(image.Image, context.PageUrl);
                        data.AddPictureByHouseImage(image);
                    }
                }
            }
        }
    }
}
