/*
 * Extracts a UTF-8 detail page into HouseData through the same pair of GetData overloads as the
 * other browser extractors, with both public overrides landing in the static one. Fields are cut
 * from the span between the "x_right fl" and "x_title x_two_orange" markers. The rent or sale type
 * is decided by which price label appears rather than by the URL. The phone number is kept as an
 * image URL, not as text. Fitment, age, orientation, facilities, description and images need
 * context.IsBrowser.
 */
using Openlab.Utils;
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace HouseClient.WebInfoExtracter.Website
{
    //http://www.lywww.com/Sell/SellDetail_1417940.html
    public class LywwwSpiderForBrowser : HouseData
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
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }
        public static void GetData(CollectContext context, HouseData data)
        {
            //因为只有这个站点是提取这个
            string infoHtml = context.Html;
            // When either marker is missing, infoHtml keeps the
            // whole page as a fallback.
            string infoSlice = string.Empty;
            if (context.Html.TrySubString1("\"x_right fl\"", "\"x_title x_two_orange\"", out infoSlice))
                infoHtml = infoSlice;
            //取值

            string title = string.Empty;
            // The title is the text after the first ">" inside the "x_top" element, up to its
            // closing span.
            if (infoHtml.TrySubString1("\"x_top\"", "</span>", out title))
            {
                if (title.TrySubString1(">", "", out title))
                {
                    data.Title = title.ClearHTML();
                }
            }

            // The price is first set to "面议" so a listing with no readable price still gets the
            // negotiable value; the text found below picks the rent/sale type and is then
            // parsed.
            string priceStr = "面议";
            PerDataExtracter.TryParsePrice(priceStr, ref data);
            //租金：<span class="yellow xx16"><strong>面议</strong></span>
            if (infoHtml.TrySubString1("金：", "</li>", out priceStr))
            {
                data.DataType = HouseDataType.RentData;
                // Tags are stripped before parsing, so the price parser sees only the text of the
                // cell.
                PerDataExtracter.TryParsePrice(priceStr.ClearHTML(), ref data);
            }//价格：<strong>150万</strong>
            else if (infoHtml.TrySubString1("价：", "</li>", out priceStr))
            {
                data.DataType = HouseDataType.SellData;
                PerDataExtracter.TryParsePrice(priceStr.ClearHTML(), ref data);
            }

            string areaStr = string.Empty;
            if (infoHtml.TrySubString1("面积：", "M", out areaStr))
            {
                PerDataExtracter.TryParseBuildArea(areaStr, ref data);
            }

            string structStr = string.Empty;
            // The short "型：" label matches any label ending in those characters, for example
            // "户型：".
            if (infoHtml.TrySubString1("型：", "</li>", out structStr))
            {               
                PerDataExtracter.TryParseHouseType1(structStr, ref data);
            }

            string houseFloorStr = string.Empty;
            if (infoHtml.TrySubString1("楼层：", "</li>", out houseFloorStr))
            {
                PerDataExtracter.TryParseHouseFloor(houseFloorStr, ref data);
            }

            string aArea = string.Empty;
            if (infoHtml.TrySubString1("域：", "</li>", out aArea))
            {
                // The area cell holds links and is split by its a elements. The first piece
                // becomes Wymc, and the second, with "板块" cleared from it, becomes CommName.
                List<string> housctmp = aArea.SplitByHtmlElement("a");
                if (housctmp.Count > 0)
                {
                    data.Wymc = housctmp[0];
                }
                if (housctmp.Count > 1)
                {
                    data.CommName = housctmp[1].ClearStrings("板块");
                }
            }
            if (infoHtml.TrySubString1("所属：", "</span>", out aArea))
            {
                data.AreaName = aArea.ClearHTML();
            }

            if (infoHtml.TrySubString1("地址：", "</p>", out aArea))
            {
                data.Address = aArea.ClearHTML();
            }

            string customerArea = string.Empty;
            // The contact name comes from the whole page: the text after the first ">" following
            // the "x_name" marker, up to "</p>".
            if (context.Html.TrySubString1("\"x_name\"", "</p>", out customerArea))
            {
                string cust = string.Empty;
                if (customerArea.TrySubString1(">", "", out cust))
                {
                    data.CustomerData.Customer = cust.ClearHTML();
                }
            }
            string phoneUrl = string.Empty;
            if (infoHtml.TrySubString1("\"x_bg\"", "</p>", out customerArea))
            {
                // The phone is published as an image. Its single-quoted src is taken up to the "?"
                // so the query string is dropped, and the path is made absolute against the page
                // URL.
                if (customerArea.TrySubString1("src='", "?", out phoneUrl))
                {
                    data.CustomerData.CustomerTelImgUrl = FFHelper.GetAbsoluteUrl(phoneUrl, context.PageUrl);
                }

            }

            if (context.IsBrowser)
            {
                string fitment=string.Empty;
                if (infoHtml.TrySubString1("装修情况：", "</li>", out fitment))
                {
                    data.FitmentType = fitment.ClearHTML();
                }

                string year = string.Empty;
                if (infoHtml.TrySubString1("龄：", "</li>", out year))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(year);
                }

                string tryToward = string.Empty;
                if (infoHtml.TrySubString1("朝向：", "</li>", out tryToward))
                {
                    data.HouseOri = tryToward.ClearHTML();
                }

                string equipment=string.Empty;
                if (infoHtml.TrySubString1("设施：", "</p>", out equipment))
                {
                    // Facilities are split on single spaces, tags included, and appended to
                    // RentData.HouseHave.
                    data.RentData.HouseHave.AddRange(equipment.Split(' '));
                }
                //描述
                //<p class="x_blue x_adress"
                HtmlElement y_label=null;
                // The description is the HTML of the p element found with class "x_blue x_adress".
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,TryGetHEByTagEnum.CSSClass, "p", "x_blue x_adress", ref y_label))
                {
                    data.Content = y_label.HTML;
                }

                //图片是js的
                HtmlElement conbox = null;
                // Images are gathered from inside the "conbox" div only.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CSSClass, "div", "conbox", ref conbox))
                {
                    // Each img in conbox is converted by ParseHouseImageByImageHtmlElement and
                    // added in document order.
                    List<HtmlElement> houseImgs = conbox.GetElementsByTagName("img");
                    foreach (HtmlElement houseImgEle in houseImgs)
                    {
                        data.AddPictureByHouseImage(PerDataExtracter.ParseHouseImageByImageHtmlElement(houseImgEle));
                    }
                }
            }
        }
    }
}
