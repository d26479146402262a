/*
 * Fills a HouseData from one listing page. The browser entry points wrap the WebBrowser in a
 * gb2312 CollectContext and call the static GetData with this instance. GetData sets the rent or
 * sell type from the page URL. It then reads title, price, layout, area, floor, region, address
 * and contact from one block cut out of the page, plus the phone from the whole page. Only in
 * browser mode does it add orientation, age, remarks and pictures.
 */
using System.Text;
using System.Windows.Forms;
using HouseClient.WebInfoExtracter;
using HouseClient;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    public class H0591SpiderForBrowser : HouseData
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
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        /// <summary>
        /// Every field comes from a labelled slice, so fields whose labels are missing keep the
        /// values data already had.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            #region 租房判断是依据网址中是否存在rent

            // A URL containing "rent" marks a rental; every other URL is treated as a sale.
            if (FFHelper.ContainsString(context.PageUrl, "rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }
            #endregion

            #region 价格、户型、面积、楼层、朝向信息

            string thingInfoHtml = string.Empty;
            // The block runs from the "<!--title-->" marker to "id=map". When that end marker is
            // absent, the quoted "map" is tried instead, so either markup for the map element can
            // close the block.
            if (!FFHelper.TrySubString1(context.Html, "<!--title-->", "id=map", out thingInfoHtml))
            {
                FFHelper.TrySubString1(context.Html, @"<!--title-->", @"""map""", out thingInfoHtml);
            }
            //标题
            {
                string tmp = string.Empty;
                // The first bold text in the block is taken as the title, with tags stripped.
                if (FFHelper.TrySubString1(thingInfoHtml, @"<b>", @"</b>", out tmp))
                {
                    data.Title = FFHelper.ClearHTML(tmp);
                }
            }

            //解析价格
            {
                string priceHtml = string.Empty;
                // "价格：" is preferred, and "售价：" is read only when the first label is missing. In
                // both cases the text handed to TryParsePrice stops before the "元" unit.
                if (FFHelper.TrySubString1(thingInfoHtml, "价格：", "元", out priceHtml))
                {
                    PerDataExtracter.TryParsePrice(priceHtml, ref data);
                }
                else if (FFHelper.TrySubString1(thingInfoHtml, "售价：", "元", out priceHtml))
                {
                    PerDataExtracter.TryParsePrice(priceHtml, ref data);
                }
            }

            //解析房源户型
            {
                string huXingHtml = string.Empty;
                if (FFHelper.TrySubString1(thingInfoHtml, "户型：", 5, @"</tr>", out huXingHtml))
                {
                    PerDataExtracter.TryParseHouseType1(huXingHtml, ref data);
                }
            }

            //解析房源面积
            {
                string areaHtml = string.Empty;
                // The area text stops before the "平方" unit and is parsed by TryParseBuildArea.
                if (FFHelper.TrySubString1(thingInfoHtml, "面积：", @"平方", out areaHtml))
                {
                    PerDataExtracter.TryParseBuildArea(areaHtml, ref data);
                }
            }

            //解析楼层信息
            {
                string floorHtml = string.Empty;
                if (FFHelper.TrySubString1(thingInfoHtml, @"楼层：", 5, @"</tr>", out floorHtml))
                {
                    PerDataExtracter.TryParseHouseFloor(floorHtml, ref data);
                }
            }

            //区域
            {
                string areaHtml = string.Empty;
                // The region text is stored in Wymc, not AreaName.
                if (FFHelper.TrySubString1(thingInfoHtml, "房屋区域：", "<", out areaHtml))
                {
                    data.Wymc = FFHelper.ClearHTML(areaHtml);
                }
            }

            //小区位置
            {
                string xiaoQuAddrHtml = string.Empty;
                if (FFHelper.TrySubString1(thingInfoHtml, @"房屋地址：", @"<", out xiaoQuAddrHtml))
                {
                    data.Address = FFHelper.ClearHTML(xiaoQuAddrHtml);
                }
            }

            //联系人
            {
                string jingjirenHtml = string.Empty;
                if (FFHelper.TrySubString1(thingInfoHtml, "联系人：", @"<", out jingjirenHtml))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(jingjirenHtml);
                }
            }

            {
                string phoneHtml = string.Empty;
                // The phone is searched over the whole page, not the block, and ends at the first
                // "</font>" after the label.
                if (FFHelper.TrySubString1(context.Html, "联系电话：", "</font>", out phoneHtml))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(phoneHtml);
                }
            }

            if (context.IsBrowser)
            {
                {//朝向
                    string targetValue = string.Empty;
                    if (FFHelper.TrySubString1(thingInfoHtml, "朝向：", 5, "</td>", out targetValue))
                    {
                        data.HouseOri = FFHelper.ClearHTML(targetValue);
                    }
                }

                {//使用年限
                    string targetValue = string.Empty;
                    if (FFHelper.TrySubString1(thingInfoHtml, "年代：", 5, "</td>", out targetValue))
                    {
                        data.HouseAge = PerDataExtracter.ParseHouseYear(targetValue);
                    }
                }

                {//补充说明
                    string targetValue = string.Empty;
                    // Remarks end at "</li>" and are stored with tags stripped.
                    if (FFHelper.TrySubString1(thingInfoHtml, "补充说明：", @"</li>", out targetValue))
                    {
                        data.Content = FFHelper.ClearHTML(targetValue);
                    }
                }

                //房屋图片
                {
                    HtmlElement innerHtmlDoc = null;
                    // Pictures come from the div whose id is "img". Each parsed image URL is
                    // resolved against the page URL before it is added, so relative paths become
                    // absolute.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ById,
                        "div", "img", ref innerHtmlDoc))
                    {
                        foreach (HtmlElement img in innerHtmlDoc.GetElementsByTagName("img"))
                        {
                            HouseImage hi = PerDataExtracter.ParseHouseImageByImageHtmlElement(img);
                            hi.Image = FFHelper.GetAbsoluteUrl(hi.Image, context.PageUrl);
                            data.AddPictureByHouseImage(hi);
                        }
                    }
                }
            }
            #endregion
        }
    }
}
