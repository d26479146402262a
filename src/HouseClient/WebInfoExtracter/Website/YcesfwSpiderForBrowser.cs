/*
 * Reads one listing from a GB2312 detail page into a HouseData object; both overrides run the same
 * path. DataType is set from the URL, and the core fields come from the table after the xq_td
 * marker. The phone comes from an sjhm query value anywhere in the page. When IsBrowser is set,
 * the household variable is reused for the InfoUl block, which supplies age, orientation, fitment
 * and facilities, and then the description and pictures are read from the DOM.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseClient;
using System.Windows.Forms;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 宜春二手房（卖) 解释类
    /// </summary>
    public class YcesfwSpiderForBrowser : HouseData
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
            YcesfwSpiderForBrowser.GetData(context, this);
        }

        /// <summary>
        /// 采集入口
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            // URLs without "rent" count as sales.
            if (context.PageUrl.ContainsString("rent"))
            {
                data.DataType = HouseDataType.ToRent;
            }
            else
            {
                data.DataType = HouseDataType.ToSell;
            }
            string title = string.Empty;
            if (context.Html.TrySubString1("\"lbtsbt\"", "</span>", out title))
            {
                if (title.TrySubString1(">", "", out title))
                {
                    data.Title = title.ClearHTML();
                }
            }

            string household = string.Empty;
            // The result is not checked, so the household lookups below run on whatever this call
            // leaves.
            context.Html.TrySubString1("\"xq_td\"", "</table>", out household);
            string price = string.Empty;
            // The sale (价：) and rent (金：) labels are both tried, each ending at 元; when both
            // appear, the second one is parsed last.
            if (household.TrySubString1("价：", "元", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            if (household.TrySubString1("金：", "元", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            string buildarea = string.Empty;
            // The area is cut at the first "M" after the label.
            if (household.TrySubString1("积：", "M", out buildarea))
            {
                PerDataExtracter.TryParseBuildArea(buildarea, ref data);
            }

            string housetype = string.Empty;
            if (household.TrySubString1("户型：", 5, "</td>", out housetype))
            {
                PerDataExtracter.TryParseHouseType1(housetype, ref data);
            }

            string floor = string.Empty;
            if (household.TrySubString1("层：", 5, "</td>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }


            string address = string.Empty;
            if (household.TrySubString1("区域：", 5,"</td>", out address))
            {
                if (address.TrySubString1("<span", "</span>", out address))
                {
                    if (address.TrySubString1(">", "", out address))
                    {
                        // The span text splits on spaces. With three pieces the first is skipped,
                        // so "A B C" gives Wymc "B" and CommName "C". Otherwise the first two
                        // pieces are used, so "A B" gives Wymc "A" and CommName "B".
                        string[] commaddress = address.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (commaddress.Length == 3)
                        {
                            data.Wymc = commaddress[1];
                            data.CommName = commaddress[2];
                        }
                        else
                        {
                            if (commaddress.Length > 0)
                            {
                                data.Wymc = commaddress[0];
                            }
                            if (commaddress.Length > 1)
                            {
                                data.CommName = commaddress[1];
                            }

                        }
                    }
                }
            }
            if (household.TrySubString1("小区名称：", 5, "</td>", out address))
            {
                data.AreaName = address.ClearHTML();
            }

            if (household.TrySubString1("地址：", 5, "</td>", out address))
            {
                data.Address = address.ClearHTML();
            }
            string congtact = string.Empty;
            // The phone is the value of the first sjhm query parameter in the page, taken up to
            // the closing quote.
            if (context.Html.TrySubString1("?sjhm=", "\"",out congtact))
            {
                data.CustomerData.CustomerTel = congtact;
            }
            // Customer is always set to the fixed 未公开 text, whether or not a phone was found.
            data.CustomerData.Customer = "未公开";
            if (context.IsBrowser)
            {
                // household now holds the InfoUl block, so the lookups below no longer see the
                // xq_td table.
                context.Html.TrySubString1("\"InfoUl\"", "\"cb\"", out household);
                string housage = string.Empty;
                if (household.TrySubString1("龄：", "年", out housage))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(housage);
                }

                string ori = string.Empty;
                if (household.TrySubString1("向：", "</span>", out ori))
                {
                    data.HouseOri = ori.ClearHTML();
                }

                string fitment = string.Empty;
                if (household.TrySubString1("装修情况：", "</span>", out fitment))
                {
                    data.FitmentType = fitment.ClearHTML();
                }
                string housefacilities = string.Empty;
                if (household.TrySubString1("配套设施：", "</li>", out housefacilities))
                {
                    // Each span becomes one facility entry, appended to HouseHave; any existing
                    // entries are kept.
                    List<string> facility = housefacilities.SplitByHtmlElement("span");
                    data.RentData.HouseHave.AddRange(facility);
                }
                HtmlElement imgDiv = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.byId, "div", "lbHouseMemo", ref imgDiv))
                {
                    data.Content = imgDiv.HTML;
                }
                // Every img in each ul with class PhotoUl is added, resolved against the page URL.
                foreach (HtmlElement ul in context.HtmlDocument.GetElementsByTagName("ul"))
                {
                    if (ul.CssClass.EqualsString("PhotoUl"))
                    {
                        foreach (HtmlElement img in ul.GetElementsByTagName("img"))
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
