/*
 * Fills a HouseData record from one detail page of a gb2312 site. Both browser overrides route to
 * the instance GetData, which passes this object to the public static GetData. That method cuts
 * the page from a navigation marker onward and reads title, price, area, layout, location, contact
 * and phone image there. Sale and rental pages use different colons in their location labels.
 * Floor, fitment, age, orientation, description and pictures are read only for browser contexts.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Web;
using HouseClient;
using HtmlElement = Openlab.Utils.Html.HtmlElement;


namespace HouseClient.WebInfoExtracter.Website
{
    public class Yes888SpiderForBrowser : HouseData  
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
            GetData(context, this as HouseData);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // Any URL containing "rent" is a rental; any other URL is a sale.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            string leftHtml = context.Html;
            // Most fields below are searched in leftHtml, cut from the quoted img_nav attribute
            // onward, so matching labels that appear earlier on the page are ignored.
            FFHelper.TrySubString1(context.Html, ("\"img_nav\""), (""), out leftHtml);
            //Title
            string title = string.Empty;
            // The title sits in the first element styled font-weight:bold; the text is cut up to
            // the next "<" and then taken after its ">".
            if (FFHelper.TrySubString1(leftHtml, ("font-weight:bold"), "<", out title))
            {
                if (FFHelper.TrySubString1(title, ">", "", out title))
                {
                    data.Title = title;
                }
            }

            //Price
            string priceHtml = string.Empty;
            // The sale price ends at 万 and the rental price at 元. The rental label is tried only
            // when the sale label is absent.
            if (FFHelper.TrySubString1(leftHtml, ("价："), ("万"), out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            else if (FFHelper.TrySubString1(leftHtml, ("金："), ("元"), out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }

            //BuildArea
            string buildAreaHtml = string.Empty;
            if (FFHelper.TrySubString1(leftHtml, ("积："), ("㎡"), out buildAreaHtml))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaHtml, ref data);
            }

            String houseType = string.Empty;
            // This label uses an ASCII colon, unlike most labels here.
            if (FFHelper.TrySubString1(leftHtml, ("房型:"), ("</td>"), out houseType))
            {
                PerDataExtracter.TryParseHouseType1(houseType, ref data);
            }

            //房屋区域
            string wymc = string.Empty;
            // Sale pages label region, road section and address with the full-width colon ：, while
            // rental pages use the ASCII colon :, so each branch carries its own markers.
            if (data.DataType == HouseDataType.Sell)
            {
                if (FFHelper.TrySubString1(leftHtml, ("房屋区域："), 5, ("</td>"), out wymc))
                {
                    data.Wymc = FFHelper.ClearHTML(wymc);
                }

                //路段
                string addrPart = string.Empty;
                if (FFHelper.TrySubString1(leftHtml, ("路段："), 5, ("</td>"), out addrPart))
                {
                    data.AreaName = FFHelper.ClearHTML(addrPart);
                }

                //房屋地址
                string address = string.Empty;
                if (FFHelper.TrySubString1(leftHtml, ("房屋地址："), 5, ("</td>"), out address))
                {
                    data.Address = FFHelper.ClearHTML(address);
                }
            }
            else
            {
               if(FFHelper.TrySubString1(leftHtml, "房屋区域:", 5, ("</td>"), out wymc))
                {
                    data.Wymc = FFHelper.ClearHTML(wymc);
                }

                //路段
                string addrPart = string.Empty;
                if (FFHelper.TrySubString1(leftHtml, ("路段:"), 5, ("</td>"), out addrPart))
                {
                    data.AreaName = FFHelper.ClearHTML(addrPart);
                }

                //房屋地址
                string address = string.Empty;
                if (FFHelper.TrySubString1(leftHtml, ("房屋地址:"), 5, ("</td>"), out address))
                {
                    data.Address = FFHelper.ClearHTML(address);
                }
            }

            //经纪人
            string customer = string.Empty;
            // The contact label is matched with a leading space, so text that lacks that space
            // does not match.
            if (FFHelper.TrySubString1(leftHtml, " 联系人：", ("</span>"), out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }


             //联系电话
            string tel = string.Empty;
            // The phone is kept only as an image. The src inside the phone cell is made absolute
            // against the page URL. A cell without a src stores nothing.
            if (FFHelper.TrySubString1(leftHtml, ("联系电话："), ("</div>")
                , out tel))
            {
                if (FFHelper.TrySubString1(tel, ("src=\""), ("\""), out tel))
                {
                    data.CustomerData.CustomerTelImgUrl = FFHelper.GetAbsoluteUrl(tel.Trim()
                        , context.PageUrl);
                }
            }


            if (context.IsBrowser)
            {
                //楼层：
                string floor = string.Empty;
                if (FFHelper.TrySubString1(leftHtml, ("楼层："), ("</td>")
                    , out floor))
                {
                    PerDataExtracter.TryParseHouseFloor(floor, ref data);
                }

                //装修
                string fitmentType = string.Empty;
                if (FFHelper.TrySubString1(leftHtml
                    , ("装修："), ("</td>"), out fitmentType))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitmentType);
                }

                string houseAge = string.Empty;
                if (FFHelper.TrySubString1(leftHtml, "年份："
                    , ("</td>"), out houseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAge);
                }
                //朝向
                string ori = string.Empty;
                if (FFHelper.TrySubString1(leftHtml, ("朝向："), 5, ("</td>"), out ori))
                {
                    data.HouseOri = FFHelper.ClearHTML(ori);
                }

                //备注
                string content = string.Empty;
                // The selling-point cell is tried first. If Content is still null or empty, the
                // first table whose style attribute equals the given line-height and font-size
                // string supplies its text instead.
                if (FFHelper.TrySubString1(leftHtml, ("房屋卖点:"), 5, ("</td>"), out content))
                {
                    data.Content = FFHelper.ClearHTML(content);
                }
                if(string.IsNullOrEmpty(data.Content))
                {
                    foreach (HtmlElement tableHE in context.HtmlDocument.GetElementsByTagName("table"))
                    {
                        if(FFHelper.EqualsString(tableHE.GetAttributeString("style", ""), 
                            "line-height:160%; font-size:14px;"))
                        {
                            data.Content = tableHE.Text;
                            break;
                        }
                    }
                }
                // A fixed notice sentence is removed from Content after both sources have been
                // tried.
                data.Content = FFHelper.ClearStrings(data.Content, "(联系我时，请说是在YES88看到，谢谢。)");



                //Pictures
                foreach (HtmlElement he in context.HtmlDocument.GetElementsByTagName("img"))
                {
                    // Pictures are img elements anywhere in the document whose onload attribute
                    // contains initimg. Each parsed image URL is made absolute against the page
                    // URL before it is added.
                    if (FFHelper.ContainsString(he.GetAttributeString("onload", ""), "initimg"))
                    {
                        HouseImage image1 = PerDataExtracter.ParseHouseImageByImageHtmlElement(he);
                        image1.Image = FFHelper.GetAbsoluteUrl(image1.Image, context.PageUrl);
                        data.AddPictureByHouseImage(image1);

                    }
                }
            }
        }
    }
}
