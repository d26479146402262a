/*
 * Parses one listing detail page into a HouseData. Input can come from a WebBrowser through the
 * GetSellData and GetRentData overrides, or from any CollectContext through the static GetData.
 * The page is decoded as UTF-8, and the text fields come from a slice between the "col_main" and
 * "col_sub" markers. Rent or Sell is chosen from the page URL, and the district is fixed. The
 * phone is kept as an image URL, not as text, with a fallback from the mobile image to the
 * landline image. Fitment and description are read only when IsBrowser is set.
 */
using System;
using System.Text;
using Openlab.Utils.Html;
using HouseClient;
using System.Windows.Forms;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// http://www.zblz.gov.cn/house/rent/show_18130.html
    /// </summary>
    public class ZblzSpiderForBrowser : HouseData
    {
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
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            string mainHtml = string.Empty;
            // Every label lookup below searches mainHtml, so a label that appears only outside the
            // main column is never matched.
            FFHelper.TrySubString1(context.Html, "\"col_main\"", "\"col_sub\"", out mainHtml);

            string tempHtml = string.Empty;

            // 标题
            if (FFHelper.TrySubString1(mainHtml, "<h1", "</h1>", out tempHtml))
            {
                // Searching from '<h1' rather than '<h1>' allows attributes on the heading, and
                // cutting after '>' drops them.
                if (FFHelper.TrySubString1(tempHtml, ">", "", out tempHtml))
                {
                    data.Title = FFHelper.ClearHTML(tempHtml);
                }
            }

            // 放盘类型
            if (FFHelper.ContainsString(context.PageUrl, "rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            // 价格
            string priceHtml = string.Empty;
            if (FFHelper.TrySubString1(mainHtml, "价格：", 10, "</td>", out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }

            // 面积
            string areaHtml = string.Empty;
            if (FFHelper.TrySubString1(mainHtml, "面积：", 10,"</td>", out areaHtml))
            {
                PerDataExtracter.TryParseBuildArea(areaHtml, ref data);
            }

            // 小区名称
            string areaNameHtml = string.Empty;
            // Wymc is set to this fixed value for every listing, even when no estate name is
            // found.
            data.Wymc = "临淄";
            if (FFHelper.TrySubString1(mainHtml, "小区名称：", 10, "</td>", out areaNameHtml))
            {
                data.AreaName = FFHelper.ClearHTML(areaNameHtml);
            }

            // 联系人
            string contactsHtml = string.Empty;
            if (FFHelper.TrySubString1(mainHtml, "联系人：", "<span", out contactsHtml))
            {
                contactsHtml = FFHelper.ClearHTML(contactsHtml);
                string[] contactsArray = contactsHtml.Split('　');
                if (contactsArray.Length > 0)
                {
                    data.CustomerData.Customer = contactsArray[0];
                }
            }

            // 联系人电话
            string phoneHtml = string.Empty;
            if (FFHelper.TrySubString1(mainHtml, "手机：", 10, "<span", out phoneHtml))
            {
                
                // The phone is an image: the first quoted value after 'img', up to the tag's '>',
                // is stored as CustomerTelImgUrl. A different attribute quoted before src would be
                // taken instead.
                if (FFHelper.TrySubString1(phoneHtml, "img", ">", out phoneHtml))
                {
                    if (FFHelper.TrySubString1(phoneHtml, "\"", "\"", out phoneHtml))
                    {
                        data.CustomerData.CustomerTelImgUrl = phoneHtml;
                    }
                }
            }

            // The landline image is tried when no mobile image URL was found, or when the mobile
            // URL contains this fixed fragment.
            if (string.IsNullOrEmpty(data.CustomerData.CustomerTelImgUrl) || FFHelper.ContainsString(data.CustomerData.CustomerTelImgUrl , "f4264972b5b86611"))
            {
                if (FFHelper.TrySubString1(mainHtml, "固话：", 10, "<span", out phoneHtml))
                {

                    if (FFHelper.TrySubString1(phoneHtml, "img", ">", out phoneHtml))
                    {
                        if (FFHelper.TrySubString1(phoneHtml, "\"", "\"", out phoneHtml))
                        {
                            data.CustomerData.CustomerTelImgUrl = phoneHtml;
                        }
                    }
                }
            }

            if (context.IsBrowser)
            {
                // 装修情况
                string fitmentHtml = string.Empty;
                if (FFHelper.TrySubString1(mainHtml, "装修程度：", 10,"</td>", out fitmentHtml))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitmentHtml);
                }

                // 房源详情
                HtmlElement orgContentElement = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,
                    TryGetHEByTagEnum.TagNameWithCssClass,
                    "div",
                    "cont_main",
                    ref orgContentElement))
                {
                    // Only the plain text of the 'cont_main' div is kept, not its HTML.
                    data.Content = orgContentElement.Text;
                }
            }
        }
    }
}
