/*
 * Reads one property listing page into a HouseData, first following a redirect when the fetched
 * HTML has no body. The listing type is set from the page URL. Price, area, room type, floor,
 * location and address come from the "house_info" block, and the contact name from the "de_pople"
 * block. The phone number is searched in the whole page. Age, orientation, fitment, description
 * and photos are read only when the context reports a browser. Photo URLs are made absolute
 * against the page URL.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Web;
using HouseClient;
using Openlab.Utils;
using Openlab.Utils.Html;


namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 房源网
    /// </summary>
    public class Wf777SpiderForBrowser : HouseData
    {
        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            this.GetData(browser);
        }
        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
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
            // 页面不含 body 时采集到的是重定向地址
            if (!context.Html.ContainsString("<body"))
            {
                string gotoUrl = string.Empty;
                context.Html.TrySubString1("url=", "\"", out gotoUrl);
                HousePostData post = new HousePostData(context.Encoding, new HttpClient());
                context.Html = post.DownloadString(gotoUrl);
                context.HtmlDocument = HtmlDocument.Create(context.Html);
            }

            // DataType is decided from the context's page URL. A URL containing "zu." means Rent,
            // and any other URL means Sell.
            if (context.PageUrl.ContainsString("zu."))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            string title = string.Empty;

            if (context.Html.TrySubString1("<h1>", "</h1>", out title))
            {
                data.Title = title.ClearHTML();
            }

            string houseInfo = string.Empty;
            // If the "house_info" block is missing, every field inside this branch stays unset.
            // houseInfo also stays empty for the later age lookup.
            if (context.Html.TrySubString1("\"house_info\"", "\"de_pople\"", out houseInfo))
            {
                // 价格
                string price = string.Empty;
                // The end markers "元" and "万" drop the unit, and the rent label is tried before
                // the sale label.
                if (houseInfo.TrySubString1("租金：", "元", out price))
                {
                    PerDataExtracter.TryParsePrice(price, ref data);
                }
                else if (houseInfo.TrySubString1("售价：", "万", out price))
                {
                    PerDataExtracter.TryParsePrice(price, ref data);
                }

                // 面积
                string area = string.Empty;
                if (houseInfo.TrySubString1("户型：", "平米", out area))
                {
                    // The area shares the "户型：" line with the room type, so only the last number
                    // before "平米" is kept. A segment like "3室2厅-120" gives 120.
                    data.BuildArea = area.SubLastFloatFromString();
                }

                // 房型
                string houseType = string.Empty;
                if (houseInfo.TrySubString1("户型：", "</li>", out houseType))
                {
                    if (houseType.ContainsString("-"))
                    {
                        // The room type is the part before "-", which separates it from the area.
                        houseType.TrySubString1("", "-", out houseType);
                    }
                    

                    PerDataExtracter.TryParseHouseType1(houseType, ref data);
                }

                string houseFloorString = string.Empty;
                if (houseInfo.TrySubString1("类型：", "</li>", out houseFloorString))
                {
                    // Only the first two parts split on "-" are checked. Each one containing "层"
                    // is handed to TryParseHouseFloor in order.
                    string[] parts = houseFloorString.Split('-');
                    if (parts.Length > 0)
                    {
                        if (parts[0].ContainsString("层"))
                        {
                            PerDataExtracter.TryParseHouseFloor(parts[0], ref data);
                        }
                    }

                    if (parts.Length > 1)
                    {
                        if (parts[1].ContainsString("层"))
                        {
                            PerDataExtracter.TryParseHouseFloor(parts[1], ref data);
                        }
                    }


                }

                // 位置
                string address = string.Empty;
                if (houseInfo.TrySubString1("位置：", "</li>", out address))
                {
                    // "(房源相册)" is removed, and the location is split on "-". The first piece
                    // becomes Wymc and the second AreaName.
                    address = address.ClearHtmlAndStrings("(房源相册)");

                    string[] texts = address.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (texts.Length > 0)
                    {
                        data.Wymc = texts[0];
                    }


                    if (texts.Length > 1)
                    {
                        data.AreaName = texts[1];
                    }
                }

                if (houseInfo.TrySubString1("地址：", "</li>", out address))
                {
                    address = address.ClearHtmlAndStrings("(地图)");
                    data.Address = address;
                }

            }


            // 联系人信息
            string peopleString = string.Empty;
            if (context.Html.TrySubString1("\"de_pople\"", "\"clearfix", out peopleString))
            {
                string customer = string.Empty;
                if (peopleString.TrySubString1("姓名：", "</li>", out customer))
                {
                    data.CustomerData.Customer = customer.ClearHTML();
                }
            }

            string tel = string.Empty;
            if (context.Html.TrySubString1("\"tel\"", "</p>", out tel))
            {
                // The text after the first ">" is kept, which drops the rest of the "tel"
                // element's opening tag.
                if (tel.TrySubString1(">", "", out tel))
                {
                    data.CustomerData.CustomerTel = tel.ClearHTML();
                }
            }



            if (context.IsBrowser)
            {
                string yearString = string.Empty;
                // The age is read from the "house_info" block. It matches the first "龄：" there, up
                // to "</td>".
                if (houseInfo.TrySubString1("龄：", "</td>", out yearString))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(yearString);
                }


                string ori = string.Empty;
                if (context.Html.TrySubString1("朝向：", "</td>", out ori))
                {
                    data.HouseOri = ori.ClearHTML();
                }


                string fitment = string.Empty;
                if (context.Html.TrySubString1("装修：", "</td>", out fitment))
                {
                    data.FitmentType = fitment.ClearHTML();
                }


                // 房源说明
                HtmlElement memoBodyContainer = null;
                // The description is the first "bd" div inside the first "bh" div. The same
                // variable is reused for the inner match and for the photo container below.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TryGetFirst, "div", "bh", ref memoBodyContainer))
                {
                    if (OpenlabHtmlHelper.TryGetHtmlElement(memoBodyContainer, TryGetHEByTagEnum.TryGetFirst, "div", "bd", ref memoBodyContainer))
                    {
                        data.Content = memoBodyContainer.HTML;
                    }
                }

                // 房源图片
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TryGetFirst, "div", "bd picZS", ref memoBodyContainer))
                {
                    foreach (var item in memoBodyContainer.GetElementsByTagName("img"))
                    {
                        HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(item);
                        // Image sources are resolved against PageUrl before being added.
                        image.Image = FFHelper.GetAbsoluteUrl(image.Image, context.PageUrl);
                        data.AddPictureByHouseImage(image);
                    }
                }
            }
        }
    }
}
