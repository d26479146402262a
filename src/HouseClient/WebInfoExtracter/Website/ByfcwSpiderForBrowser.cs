/*
 * Fills a HouseData record from one listing detail page by cutting labelled spans out of the page
 * HTML and parsing them. Both browser overrides call the instance GetData. That method wraps the
 * WebBrowser in a gb2312 CollectContext and passes it, with this object as the target, to the
 * public static GetData. The static method decides rent or sale from the URL, narrows the page to
 * a details block and a contact block, and sets each field only when its markers are found. Age,
 * orientation, description and pictures are read only for browser contexts.
 */
using System;
using System.Text;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{ 
    public class ByfcwSpiderForBrowser : HouseData  
    {
        /// <summary>
        /// Sale and rent pages share one layout here, so both overrides run the same extraction;
        /// the data type is decided later from the URL, not from which override was called.
        /// </summary>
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
            // Passing this as the target makes the static extractor fill this object's own fields,
            // so the instance and static paths share one set of parsing rules.
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this as HouseData);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // Any URL containing "rent" anywhere, including its query string, marks the record as
            // a rental; every other URL is treated as a sale.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }
            string dataHtml = string.Empty;
            // The rental heading is tried first and the sale heading only when it is missing. Both
            // blocks end at the contact heading, so the field lookups below search only the
            // listing details and not the whole page.
            if (!FFHelper.TrySubString1(context.Html, ("出租房源详情</li>"), ("交易联系方式</li>"), out dataHtml))
            {
                FFHelper.TrySubString1(context.Html, ("出售房源详情</li>"), ("交易联系方式</li>"), out dataHtml);
            }

            //Price
            string priceHtml = string.Empty;
            if (FFHelper.TrySubString1(dataHtml, ("租金："), ("</ul>"), out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            // There is no else here: when both the rent label and the price label match,
            // TryParsePrice runs twice and the price label is parsed last.
            if (FFHelper.TrySubString1(dataHtml, ("价格："), ("</ul>"), out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }

            //BuildArea
            string buildAreaHtml = string.Empty;
            if (FFHelper.TrySubString1(dataHtml, ("面积："), ("</ul>"), out buildAreaHtml))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaHtml, ref data);
            }

            string houseTypeHtml = string.Empty;
            if (FFHelper.TrySubString1(dataHtml, ("结构："), ("</ul>"), out houseTypeHtml))
            {
                PerDataExtracter.TryParseHouseType1(houseTypeHtml, ref data);
            }

            string floor = string.Empty;
            int temp = 0;
            // The current floor runs up to the 楼 after the number. For example, "所在楼层：5楼" gives
            // "5" after tag stripping, and ProFloor becomes 5. Text that does not parse as an
            // integer leaves ProFloor unchanged. The same temp variable is reused for the total
            // below.
            if (FFHelper.TrySubString1(dataHtml, ("所在楼层："), ("楼"), out floor))
            {
                floor = FFHelper.ClearHTML(floor);
                if (int.TryParse(floor, out temp))
                {
                    data.HouseFloor.ProFloor = temp;
                }
            }
            // The total follows the same pattern with 层 as the end marker, so "楼层总数：18层" gives
            // FloorNum 18.
            if (FFHelper.TrySubString1(dataHtml, ("楼层总数："), ("层"), out floor))
            {
                floor = FFHelper.ClearHTML(floor);
                if (int.TryParse(floor, out temp))
                {
                    data.HouseFloor.FloorNum = temp;
                }
            }
            //所在楼层：xxx楼</tr>楼层总数：xxx层</tr>
            //data.HouseFloor.ProFloor，所在楼层；data.HouseFloor.FloorNum，楼层总数

            string fitmentType = string.Empty;
            if (FFHelper.TrySubString1(dataHtml, ("装修程度："), ("</ul>"), out fitmentType))
            {
                data.FitmentType = FFHelper.ClearHTML(fitmentType);
            }

            string commName = string.Empty;
            string address = string.Empty;
            string ori = string.Empty;

            // Wymc is set to a fixed value before any lookup, so every record from this extractor
            // carries it, whatever the page says.
            data.Wymc = "宝应";  
            // The community name is the text between the orientation label and the next label. The
            // address has its own label. Both are stripped of tags.
            if (FFHelper.TrySubString1(dataHtml, ("方位："), ("小区地段"), out commName))
            {
                data.CommName = FFHelper.ClearHTML(commName);
            }
            if (FFHelper.TrySubString1(dataHtml, ("地段："), ("</ul>"), out address))
            {
                data.Address = FFHelper.ClearHTML(address);
            }
           

            //交易联系方式
            string contactHtml = string.Empty;
            // The contact block is cut from the full page rather than from dataHtml, because the
            // details block stops exactly where the contact heading begins.
            FFHelper.TrySubString1(context.Html, ("交易联系方式</li>"), ("在线留言咨询</li>")
               , out contactHtml);
            string customer = string.Empty;
            string tel = string.Empty;
            // The name runs from the first label ending in 人： up to the mobile-number label, so it
            // relies on that label coming next.
            if (FFHelper.TrySubString1(contactHtml, ("人："), ("手机号码")
                , out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }
            if (FFHelper.TrySubString1(contactHtml, ("手机号码："), ("</ul>")
                , out tel))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
            }




            //经纪人该网站上面没有Title的
            data.Title = data.Address + " " + data.FitmentType;

            // The Title just above joins Address and FitmentType with a space, so it must stay
            // after those lookups. The steps below need the browser page and its HtmlDocument.
            // Contexts that are not from a browser get only the fields filled above.
            if (context.IsBrowser)
            {
                //楼龄
                string houseAge = string.Empty;
                if (FFHelper.TrySubString1(dataHtml, "年份："
                    , "每"
                    , out houseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAge);
                }

                //朝向
                if (FFHelper.TrySubString1(dataHtml, ("朝向："), ("土地"), out ori))
                {
                    // The orientation span ends at the 土地 label when that label follows it. Only
                    // when that fails is the span up to the 付款 label used instead.
                    data.HouseOri = FFHelper.ClearHTML(ori);
                }
                else if (FFHelper.TrySubString1(dataHtml, ("朝向："), ("付款"), out ori))
                {
                    data.HouseOri = FFHelper.ClearHTML(ori);
                }

                //Content
                string content = string.Empty;
                if (FFHelper.TrySubString1(dataHtml, ("备注说明："), ("</ul>")
                    , out content))
                {
                    data.Content = FFHelper.ClearHTML(content);
                }


                //Pictures
                HtmlElement divMainP = null;
                // Pictures come from the anchors inside the div whose class is mainp. Each
                // anchor's onclick value holds the image path between single quotes. That path is
                // cut out and made absolute against the page URL before it is added.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument
                    , TryGetHEByTagEnum.CssClassEquals_i, ("div"), "mainp", ref divMainP))
                {
                    foreach (HtmlElement he in divMainP.GetElementsByTagName("a"))
                    {
                        HouseImage houseShot = new HouseImage();
                        houseShot.Image = he.GetAttributeString("onclick", "");
                        FFHelper.TrySubString1(houseShot.Image, "'", "'", out houseShot.Image);
                        houseShot.Image = FFHelper.GetAbsoluteUrl(houseShot.Image, context.PageUrl);
                        data.AddPictureByHouseImage(houseShot);
                    }
                }
            }
        }
    }
}
