/*
 * Reads one property listing page into a HouseData. Most fields are cut from the "propinfo" block,
 * which runs up to the "content" marker. The listing type comes from the page URL, and the title
 * from the "propInfoTitle" heading. Fitment, orientation, age, description and photos are read
 * only when the context reports a browser. Rent and sale share the same parser.
 */
using System;
using System.Linq;
using System.Text;
using Openlab.Utils;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// ZW0731 镇江
    /// http://www.zw0731.com
    /// </summary>
    public class Zw0731SpiderForBrowser : HouseData
    {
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
            // This path decodes the page as gb2312 and writes the results into this instance.
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {

            // A page URL containing "rent" means Rent, and any other URL means Sell.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }


            string title = string.Empty;
            if (context.Html.TrySubString1("\"propInfoTitle\"", "</h1>", out title))
            {
                if (title.TrySubString1(">", "", out title))
                {
                    data.Title = title.ClearHTML();
                }
            }


            string propinfoString = string.Empty;
            // Every field below searches only this block, and the result of the extraction is not
            // checked.
            context.Html.TrySubString1("\"propinfo\"", "\"content\"", out propinfoString);

            // 价格
            string price = string.Empty;
            // The short label suffixes "价：", "积：" and "型：" match the first label in the block that
            // ends with those characters.
            if (propinfoString.TrySubString1("价：", "</span>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            // 面积
            string area = string.Empty;
            if (propinfoString.TrySubString1("积：", "<", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            // 房型
            string houseType = string.Empty;
            if (propinfoString.TrySubString1("型：", "<", out houseType))
            {
                PerDataExtracter.TryParseHouseType1(houseType, ref data);
            }

            // 楼层
            string floor = string.Empty;
            if (propinfoString.TrySubString1("楼层：", "</td>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }

            // 小区
            string commString = string.Empty;
            if (propinfoString.TrySubString1("小区名称：", "</tr>", out commString))
            {
                string commName = string.Empty;
                // AreaName is the text before "[", and the bracketed text becomes Wymc with "地图"
                // removed. Without a "[", commName stays empty and AreaName is set from it.
                if (commString.ContainsString("["))
                {
                    commString.TrySubString1("", "[", out commName);
                }
                data.AreaName = commName.ClearHTML();

                if (commString.TrySubString1("[", "]", out commName))
                {
                    data.Wymc = commName.ClearHtmlAndStrings("地图");
                }
            }

            // 地址
            if (propinfoString.TrySubString1("地址：", "</td>", out commString))
            {
                data.Address = commString.ClearHTML();
            }

            // 联系电话
            string tel = string.Empty;
            if (propinfoString.TrySubString1("\"phone\"", "</span>", out tel))
            {
                if (tel.TrySubString1(">", "", out tel))
                {
                    // The text after the first ">" is kept, and the "估价热线：" prefix is stripped
                    // from the number.
                    data.CustomerData.CustomerTel = tel.ClearStrings("估价热线：");
                }
            }

            // 经纪人
            string customer = string.Empty;
            if (propinfoString.TrySubString1("\"prop_new_line\"", "</a>", out customer))
            {
                // The agent name is the text of the link after "prop_new_line", taken from after
                // its first ">".
                if (customer.TrySubString1(">", "", out customer))
                {
                    data.CustomerData.Customer = customer.ClearHTML();
                }
            }

            // These fields are filled only when the context reports a browser.
            if (context.IsBrowser)
            {
                string fitment = string.Empty;
                if (propinfoString.TrySubString1("装修：", "</td>", out fitment))
                {
                    data.FitmentType = fitment.ClearHTML();
                }

                string ori = string.Empty;
                if (propinfoString.TrySubString1("朝向：", "</td>", out ori))
                {
                    data.HouseOri = ori.ClearHTML();
                }

                string year = string.Empty;
                if (propinfoString.TrySubString1("房龄：", "</td>", out year))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(year);
                }

                // 房源说明
                HtmlElement memoBodyContainer = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TryGetFirst, "div", "xxjs", ref memoBodyContainer))
                {
                    data.Content = memoBodyContainer.HTML;
                }

                // 房源图片
                foreach (var div in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    // Every div whose class is exactly "shinei_photo" adds one picture, taken from
                    // its top img.
                    if (div.CssClass.EqualsString("shinei_photo"))
                    {
                        HtmlElement img = null;
                        if (OpenlabHtmlHelper.TryGetTopHtmlElement(div, "img", ref img))
                        {
                            HouseImage image = new HouseImage();
                            // The src is stored as it appears in the page, without being resolved
                            // against the page URL.
                            image.Image = img.GetAttributeString("src", string.Empty);
                            data.AddPictureByHouseImage(image);
                        }
                    }
                }
            }
        }
    }
}
