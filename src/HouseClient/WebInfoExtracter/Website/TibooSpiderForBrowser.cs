/*
 * Fills a HouseData record from one detail page of a UTF-8 site. Both browser overrides route to
 * the instance GetData, which passes this object to the public static GetData. Listing fields come
 * from a summary block cut from the page. Contact details come from the full page. Fitment,
 * orientation, raw description HTML and pictures are added only for browser contexts.
 * GetCapturePostion supplies a fixed offset for page captures.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using HouseClient;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    public class TibooSpiderForBrowser : HouseData  
    {
        public override void GetSellData(WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetRentData(WebBrowser browser)
        {
            GetData(browser);
        }

        /// <summary>
        /// The offset is fixed at x 0 and y -50; the portrait argument is not used.
        /// </summary>
        public override void GetCapturePostion(Image portrait, ref int x, ref int y)
        {
            x = 0;
            y = -50;
        }


        public void GetData(WebBrowser browser)
        {
            // Unlike the gb2312 sites, this site's pages are decoded as UTF-8.
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this as HouseData);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // A URL containing "chuzu" marks a rental; any other URL is a sale.
            if (context.PageUrl.Contains("chuzu"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }
            string addr = string.Empty;//地区
            // The title is cut in two steps: first the span after the quoted info_title attribute
            // up to </h1>, then the part after <h1> inside it.
            string titleChild = string.Empty;

            //title
            if (FFHelper.TrySubString1(context.Html, "\"info_title\""
                , ("</h1>"), out titleChild))//title
            {
                if (FFHelper.TrySubString1(titleChild, "<h1>"
                    , (""), out titleChild))
                {
                    data.Title = titleChild;
                }
            }
            //上面的Html
            string html2 = string.Empty;
            // Nearly every field below is read from html2, the block running from the quoted
            // tag_div attribute to </dl>. The contact name and phone are the exceptions and are
            // searched in the full page.
            FFHelper.TrySubString1(context.Html, "\"tag_div\"", "</dl>", out html2);

            //Price
            string priceHtml = string.Empty;
            if (FFHelper.TrySubString1(html2, ("金："), ("</dt>"), out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            // For the price label, the span is cut again before the full-width "（", so whatever
            // follows the figure in parentheses is not passed to TryParsePrice.
            if (FFHelper.TrySubString1(html2, ("价："), ("</dt>"), out priceHtml))
            {
                if (FFHelper.TrySubString1(priceHtml,
                  (""), ("（"), out priceHtml))
                {
                    PerDataExtracter.TryParsePrice(priceHtml, ref data);
                }
            }
            //BuildArea
            string buildAreaHtml = string.Empty;
            if (FFHelper.TrySubString1(html2, ("积："), ("</dt>"), out buildAreaHtml))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaHtml, ref data);
            }
            //型

            String houseType = string.Empty;
            if (FFHelper.TrySubString1(html2, ("型："), ("</dt>"), out houseType))
            {
                PerDataExtracter.TryParseHouseType1(houseType, ref data);
            }

            //楼层
            string floor = string.Empty;
            // Some pages have their own floor label. When it is missing, the layout row is
            // searched again with TrySubString3, and the part after 第 is parsed as the floor.
            if (FFHelper.TrySubString1(html2, ("楼层："), ("</dt>"), out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }
            else if (FFHelper.TrySubString3(html2, ("型："), ("</dt>"), out floor))
            {
                if (FFHelper.TrySubString1(floor, ("第"), (""), out floor))
                {
                    PerDataExtracter.TryParseHouseFloor(floor, ref data);
                }
            }

            //小区名称和楼盘名称
            string wymcAndCommName = string.Empty;
            if (FFHelper.TrySubString1(html2, ("域："), ("</dt>"), out wymcAndCommName))
            {
                // "&nbsp;" separates the two names. It is turned into ";" before ClearHTML so the
                // split still works. The first part is Wymc and the second is CommName, and a
                // missing second part leaves CommName as it was.
                wymcAndCommName = wymcAndCommName.Replace("&nbsp;", ";");
                wymcAndCommName = FFHelper.ClearHTML(wymcAndCommName);
                string[] temp = wymcAndCommName.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (temp.Length > 0)
                {
                    data.Wymc = temp[0];
                }
                if (temp.Length > 1)
                {
                    data.CommName = temp[1];
                }
            }
            // AreaName is written by the building-name label and then by the community-name label,
            // so when both are present the community name wins.
            if (FFHelper.TrySubString1(html2, ("楼盘名称："), ("</dt>"), out wymcAndCommName))
            {
                wymcAndCommName = FFHelper.ClearHTML(wymcAndCommName);
                data.AreaName = wymcAndCommName;
            }
            if (FFHelper.TrySubString1(html2, ("小区名称："), ("</dt>"), out wymcAndCommName))
            {
                wymcAndCommName = FFHelper.ClearHTML(wymcAndCommName);
                data.AreaName = wymcAndCommName;
            }

            //地址
            if (FFHelper.TrySubString1(html2, ("址："), ("</dt>"), out addr))
            {
                addr = FFHelper.ClearHTML(addr);
                data.Address = addr;
            }

            //经纪人名字
            string customer = string.Empty;
            // The first occurrence of 人： anywhere on the page is taken as the contact name, up to
            // the next </p>.
            if (FFHelper.TrySubString1(context.Html, "人：", ("</p>")
                 , out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }

            //联系电话
            string tel = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "联系电话："
                , ("</i>"), out tel))
            {
                // The phone cell holds either an image or text. An image's src is stored as
                // CustomerTelImgUrl without being made absolute. Otherwise the cleaned text
                // becomes CustomerTel.
                if (FFHelper.TrySubString1(tel, ("src='"), ("'"), out tel))
                {
                    data.CustomerData.CustomerTelImgUrl = tel;
                }
                else
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
                }
            }
            

            if (context.IsBrowser)
            {
                //装修程度
                string fitmentType = string.Empty;
                if (FFHelper.TrySubString1(html2, ("装修程度："), ("</dt>"), out fitmentType))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitmentType);
                }
                //朝向
                string ori = string.Empty;
                if (FFHelper.TrySubString1(html2, ("向："), ("</dt>"), out ori))
                {
                    data.HouseOri = FFHelper.ClearHTML(ori);
                }

                HtmlElement divCcmt10 = null;
                // The description keeps the matched div's raw HTML rather than cleaned text, so
                // tags reach Content unchanged.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TagName, ("div"), ("cc mt10 f14 info_content"), ref divCcmt10))
                {
                    data.Content = divCcmt10.HTML;
                }

                HtmlElement infoImg = null;
                // Each img inside the infoPhoto div is turned into a HouseImage by
                // ParseHouseImageByImageHtmlElement and added in document order.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TagName, ("div"), "infoPhoto", ref infoImg))
                {
                    foreach (HtmlElement he2 in infoImg.GetElementsByTagName("img"))
                    {
                        HouseImage hi = PerDataExtracter.ParseHouseImageByImageHtmlElement(he2);
                        data.AddPictureByHouseImage(hi);
                    }
                }
            }
        }
    }
}
