/*
 * Reads one listing from a detail page decoded as GB2312 and fills a HouseData object; both
 * overrides take the same path. DataType comes from whether the URL contains "rent". Most fields
 * are then cut by label from the block between the houseview and menu markers, while the region
 * label is searched in the whole page. Age, fitment, description and pictures are read from the
 * DOM only when IsBrowser is set.
 */
using System.Text;
using HouseClient;
using System.Windows.Forms;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Srtong（卖) 解释类
    /// </summary>
    public class SrtongSpiderForBrowser : HouseData
    {

        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        /// <summary>
        /// 采集入口
        /// </summary>
        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, System.Text.Encoding.GetEncoding("gb2312"));
            SrtongSpiderForBrowser.GetData(context, this);
        }

        /// <summary>
        /// 采集入口
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            // Any URL without "rent" is treated as a sale.
            if (context.PageUrl.ContainsString("rent"))
            {
                data.DataType = HouseDataType.ToRent;
            }
            else
            {
                data.DataType = HouseDataType.ToSell;
            }
            string household = string.Empty;
            // The result is not checked, so the household lookups below run on whatever this call
            // leaves.
            context.Html.TrySubString1("\"houseview\"", "\"menu\"", out household);

            string title = string.Empty;
            // The title is the first div in the block, from its '>' to the next '<', with tags
            // removed.
            if (household.TrySubString1("<div", "<", out title))
            {
                if (title.TrySubString1(">", "", out title))
                {
                    data.Title = title.ClearHTML();
                }
            }
            
            string price = string.Empty;
            if (household.TrySubString1("金：", "元", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            // Both price labels are tried; on a page that has both, the 价： total is parsed last.
            if (household.TrySubString1("价：", "万", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            string buildarea = string.Empty;
            if (household.TrySubString1("面积：", "平", out buildarea))
            {
                PerDataExtracter.TryParseBuildArea(buildarea, ref data);
            }

            string housetype = string.Empty;
            if (household.TrySubString1("户型：", "</span>", out housetype))
            {
                PerDataExtracter.TryParseHouseType1(housetype, ref data);
            }

            string floor = string.Empty;
            if (household.TrySubString1("楼层：", "</li>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }


            string address = string.Empty;
            // Unlike the other fields, 地区： is searched in the whole page, not only in the
            // houseview block.
            if (context.Html.TrySubString1("地区：", "</li>", out address))
            {
                data.Wymc = address.ClearHTML();
            }

            if (household.TrySubString1("小区：", "</li>", out address))
            {
                // Strips the bracketed 详情 and 相册 link text from the community name.
                data.AreaName = address.ClearHtmlAndStrings("（", "详情", "相册", "）");
            }
            if (household.TrySubString1("地址：", "</li>", out address))
            {
                data.Address = address.ClearHtmlAndStrings("地图");
            }
            string tel = string.Empty;
            if (household.TrySubString1("联系电话：", "</span>", out tel))
            {
                data.CustomerData.CustomerTel = tel.ClearHTML();
            }
            // The contact name is the text between the houseright marker and the phone label, cut
            // from its first '>'.
            if (household.TrySubString1("\"houseright\"", "联系电话", out tel))
            {
                if (tel.TrySubString1(">", "", out tel))
                {
                    data.CustomerData.Customer = tel.ClearHTML();
                }
            }
            if (context.IsBrowser)
            {
                string housage = string.Empty;
                if (household.TrySubString1("年代：", "年", out housage))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(housage);
                }

                string fitment = string.Empty;
                if (household.TrySubString1("装修：", "</li>", out fitment))
                {
                    data.FitmentType = fitment.ClearHTML();
                }
                // The description is the first houseviewpic div whose text includes 房屋说明：, and the
                // break keeps later matches from overwriting it.
                foreach (HtmlElement div in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    HtmlElement div1 = div;
                    if (div1.CssClass.EqualsString("houseviewpic"))
                    {
                        if (div1.Text.ContainsString("房屋说明："))
                        {
                            data.Content = div1.HTML;
                            break;
                        }
                    }
                }
                // This is a second pass over the same divs. Every img inside a houseviewpic div
                // whose HTML contains UploadFile is added, resolved against the page URL.
                foreach (HtmlElement div in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    HtmlElement div1 = div;
                    if (div1.CssClass.EqualsString("houseviewpic"))
                    {
                        foreach (HtmlElement img in div1.GetElementsByTagName("img"))
                        {
                            if (img.HTML.ContainsString("UploadFile"))
                            {
                                HouseImage houseimg = PerDataExtracter.ParseHouseImageByImageHtmlElement(img);
                                houseimg.Image = houseimg.Image.GetAbsoluteUrl(context.PageUrl);
                                data.AddPictureByHouseImage(houseimg);
                            }
                        }
                    }
                }

            }
        }
    }

    
}
