/*
 * Fills a HouseData record from one listing detail page, handling sale and rent pages the same
 * way. The browser overrides wrap the WebBrowser in a gb2312 CollectContext and call the static
 * GetData, which works on any HouseData. Most labels are searched in the block between the d_main
 * and d_description markers and stop at </dd>. The title and phone come from the whole page, and
 * the district is a fixed value. Fitment, orientation, age and description are read only for
 * browser contexts, with the description taken from the DOM rather than the raw HTML.
 */
using System;
using System.Text;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class FeichengSpiderForBrowser : HouseData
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
            CollectContext collectContext = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(collectContext, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // A URL containing "chuzu" marks a rental and every other URL a sale. string.Contains
            // compares ordinally, so case matters here.
            if (context.PageUrl.Contains("chuzu"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }
            // source is the block from the d_main class up to the d_description class, matching
            // the markup noted below.
            string source = string.Empty;

            //<div class="d_main">
            FFHelper.TrySubString1(context.Html,
                "\"d_main\"", "\"d_description\"",
                out source);

            string title = string.Empty;
            if (FFHelper.TrySubString1(context.Html,
                "<h1>", "</h1>",
                out title))
            {
                data.Title = FFHelper.ClearHTML(title);
            }

            string priceString = string.Empty;
            // The price is found under either of two labels, up to </dd>. The number is then cut
            // before 元 if present, otherwise before 万, and that cut is parsed.
            if (FFHelper.TrySubString1(source,
                "格：", "</dd>",
                out priceString) ||
            FFHelper.TrySubString1(source,
                "价：", "</dd>",
                out priceString))
            {
                string priceValue = string.Empty;
                if (FFHelper.TrySubString1(priceString,
                "", "元",
                out priceValue) ||
            FFHelper.TrySubString1(priceString,
                "", "万",
                out priceValue))
                {
                    PerDataExtracter.TryParsePrice(priceValue, ref data);
                }
            }

            string buildAreaString = string.Empty;
            // If the area label is missing, the cut from the layout label up to ㎡ is used instead.
            // Either cut is handed to SubLastFloatFromString for the area value.
            if (FFHelper.TrySubString1(source,
                "积：", "㎡",
                out buildAreaString) ||
                 FFHelper.TrySubString1(source,
                "型：", "㎡",
                out buildAreaString))
            {
                data.BuildArea = FFHelper.SubLastFloatFromString(buildAreaString);
            }

            string houseTypeString = string.Empty;
            if (FFHelper.TrySubString1(source,
                "型：", "</dd>",
                out houseTypeString))
            {
                PerDataExtracter.TryParseHouseType2(houseTypeString, ref data);
            }

            string floorString = string.Empty;
            if (FFHelper.TrySubString1(source,
                "楼层：", "</dd>",
                out floorString))
            {
                // All 楼 characters are stripped before the floor text is parsed.
                floorString = FFHelper.ClearStrings(floorString, "楼");
                PerDataExtracter.TryParseHouseFloor(floorString, ref data);
            }

            string districtString = string.Empty;
            // Wymc is always set to this fixed value, whatever the page contains.
            data.Wymc = "肥城";
            if (FFHelper.TrySubString1(source,
                "小区：", "</dd>",
                out districtString))
            {

                data.AreaName = FFHelper.ClearHTML(districtString);
            }

            if (FFHelper.TrySubString1(source,
                "址：", "</dd>",
                out districtString))
            {
                data.Address = FFHelper.ClearHTML(districtString);
            }

            string customer = string.Empty;
            if (FFHelper.TrySubString1(source,
                "人：", "</dd>",
                out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }

            string customerTel = string.Empty;
            // The phone is read from a Tel = '...' assignment in the full HTML, not from source,
            // and is stored without clearing HTML.
            if (FFHelper.TrySubString1(context.Html,
                "Tel = '", "'",
                out customerTel))
            {
                data.CustomerData.CustomerTel = customerTel;
            }

            if (context.IsBrowser)
            {
                //<DD>
                //  年份：<SPAN class=b>（精装修，三次装修）</SPAN></DD>
                if (FFHelper.TrySubString1(source,
                    "年份：", "</dd>",
                    out customer))
                {
                    // The year field carries fitment notes in full-width parentheses, as the
                    // sample markup shows. The text inside them becomes FitmentType, while the
                    // text before the opening parenthesis is parsed for the house age further
                    // down.
                    if (FFHelper.TrySubString1(customer,
                    "（", "）",
                    out customer))
                    {
                        data.FitmentType = FFHelper.ClearHTML(customer);
                    }
                }

                string houWebInfoExtracter = string.Empty;
                if (FFHelper.TrySubString1(source,
                    "朝向：", "</dd>",
                    out houWebInfoExtracter))
                {
                    data.HouseOri = FFHelper.ClearHTML(houWebInfoExtracter);
                }

                if (FFHelper.TrySubString1(source,
                    "年份：", "（",
                    out houWebInfoExtracter))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houWebInfoExtracter);
                }

                //<DIV class=d_description>
                int i = 0;
                // The description is the first p under the second div with class d_description,
                // and the first such div is passed over by the counter. The loop stops at the
                // second div even when it has no p, which leaves Content unset.
                foreach (HtmlElement element in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    if (FFHelper.EqualsString(element.CssClass, "d_description"))
                    {
                        i++;
                        if (i == 2)
                        {
                            HtmlElement pElement = null;
                            if (OpenlabHtmlHelper.TryGetTopHtmlElement(element, "p", ref pElement))
                            {
                                data.Content = pElement.HTML;
                            }
                            break;
                        }
                    }
                }

            }
        }

    }
}
