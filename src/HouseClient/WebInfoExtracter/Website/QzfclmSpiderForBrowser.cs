/*
 * Fills a HouseData record from one detail page by cutting labelled spans out of the HTML. Both
 * browser overrides route to the instance GetData, which builds a gb2312 context and passes this
 * object to the public static GetData. That method reads title, price, area, layout, address and
 * contacts from the full page. It reads floor, fitment, orientation and facilities from a narrower
 * details section. The last three are read only for browser contexts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using HouseClient;

namespace HouseClient.WebInfoExtracter.Website
{
    public class QzfclmSpiderForBrowser : HouseData  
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
            // A URL containing "cz" anywhere marks the record as a rental; every other URL is a
            // sale.
            if (context.PageUrl.Contains("cz"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }
            //title

            string titleChild = string.Empty;
            // The title is the text from <title> up to the first hyphen, so any site suffix after
            // the hyphen is dropped.
            if (FFHelper.TrySubString1(context.Html, ("<title>"), ("-"), out titleChild))
            {
                data.Title = titleChild;
            }

            //Price
            string priceHtml = string.Empty;
            // The sale price runs from its label to the payment-method label. The rent label
            // ending in 金： is tried as well, with no else, so a page matching both is parsed
            // twice.
            if (FFHelper.TrySubString1(context.Html, ("出售价格："), ("付款方式"), out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            if (FFHelper.TrySubString1(context.Html, ("金："), ("</tr>"), out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }

            string buildAreaHtml = string.Empty;
            if (FFHelper.TrySubString1(context.Html, ("房屋面积："), ("</tr>"), out buildAreaHtml))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaHtml, ref data);
            }

            String houseType = string.Empty;
            // The layout span ends at the area label, and it is parsed with the TryParseHouseType2
            // variant rather than TryParseHouseType1.
            if (FFHelper.TrySubString1(context.Html, ("房屋户型："), ("房屋面积"), out houseType))
            {
                PerDataExtracter.TryParseHouseType2(houseType, ref data);
            }

            //其他信息
            string addr = string.Empty;
            if (FFHelper.TrySubString1(context.Html, ("详细地址："), ("</tr>"), out addr))
            {
                data.Address = FFHelper.ClearHTML(addr);
            }

            string customer = string.Empty;
            if (FFHelper.TrySubString1(context.Html, ("人："), ("</tr>"), out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }

            string tel = string.Empty;
            if (FFHelper.TrySubString1(context.Html, ("联系电话："), ("</tr>"), out tel))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
                // When the phone label exists but its cleaned text is empty, the mobile-number
                // label is tried instead. If the phone label is absent altogether, the mobile
                // label is never consulted.
                if (string.IsNullOrEmpty(data.CustomerData.CustomerTel))
                {
                    if (FFHelper.TrySubString1(context.Html, ("手机号码："), ("</tr>"), out tel))
                    {
                        data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
                    }
                }
            }

            string html2 = string.Empty;
            // The following fields are searched only from the detailed-info marker up to the end
            // of its table, so the same labels elsewhere on the page do not match.
            FFHelper.TrySubString1(context.Html, ("→ 详细信息"), ("</table>"), out html2);
            string floor = string.Empty;
            if (FFHelper.TrySubString1(html2, ("层："), ("朝向"), out floor))
            {
                // The character 在 is removed before parsing. Afterwards the two values
                // TryParseHouseFloor stored are swapped. For example, ProFloor 6 and FloorNum 2
                // from the parser end as ProFloor 2 and FloorNum 6. The swap runs whenever the
                // label is found, even if parsing changed nothing.
                floor = FFHelper.ClearStrings(floor, "在");
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
                int i = data.HouseFloor.ProFloor;
                data.HouseFloor.ProFloor = data.HouseFloor.FloorNum;
                data.HouseFloor.FloorNum = i;
            }
            if (context.IsBrowser)
            {
                //装修程度
                string fitmentType = string.Empty;
                if (FFHelper.TrySubString1(html2, ("装修程度："), ("<div"), out fitmentType))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitmentType);
                }
                //朝向
                string ori = string.Empty;
                // This label is matched without its colon, so the span includes whatever follows
                // the word up to the cell end, and ClearHTML strips the tags from it.
                if (FFHelper.TrySubString1(html2, ("朝向"), ("</td>"), out ori))
                {
                    data.HouseOri = FFHelper.ClearHTML(ori);
                }
                string other = string.Empty;
                // Facilities and equipment are both split on commas and appended to
                // RentData.HouseHave, whatever the data type. A cleaned empty string still adds
                // one empty entry, because Split returns a single empty element.
                if (FFHelper.TrySubString1(html2, ("基础设施："), ("</tr>"), out other))
                {
                    other = FFHelper.ClearHTML(other);
                    data.RentData.HouseHave.AddRange(other.Split(','));
                }
                if (FFHelper.TrySubString1(html2, ("设备情况："), ("</tr>"), out other))
                {
                    other = FFHelper.ClearHTML(other);
                    data.RentData.HouseHave.AddRange(other.Split(','));
                }
            }
        }
    }
}
