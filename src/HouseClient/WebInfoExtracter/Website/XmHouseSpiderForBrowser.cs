/*
 * Reads a UTF-8 listing page into HouseData, searching the whole page HTML for each labelled field
 * rather than a cut-out block. Both overrides call the instance GetData, which builds a
 * CollectContext and hands itself to the static GetData. XmhouseSpider calls that static method
 * directly with a context built from a list entry. The rent or sale type comes from a "zu."
 * fragment in the URL. Fields beyond price, area, location, layout, floor and contact are read
 * only when context.IsBrowser holds.
 */
using Openlab.Utils;
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace HouseClient.WebInfoExtracter.Website
{
    public class XmHouseSpiderForBrowser : HouseData
    {
        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }
        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }
        public static void GetData(CollectContext context, HouseData data)
        {
            //取值
            if (context.PageUrl.ContainsString("zu."))
            {
                // A URL containing "zu." marks rent, matching the rent list host set in
                // XmhouseSpider. Every other URL is taken as sale.
                data.DataType = HouseDataType.RentData;
            }
            else
            {
                data.DataType = HouseDataType.SellData;
            }

            string title = string.Empty;
            if (context.Html.TrySubString1("addressTitle c_blue0041d9", "</h1>", out title))
            {
                if (title.TrySubString1(">", "", out title))
                {
                    data.Title = title.ClearHTML();
                }
            }

            string priceStr = string.Empty;
            // The "格：" label matches the tail of any price label ending that way, and the slice
            // runs to the closing span.
            if (context.Html.TrySubString1("格：", "</span>", out priceStr))
            {
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }

            string areaStr = string.Empty;
            // The area ends at the first "(", so any parenthesised text after the number is left
            // out.
            if (context.Html.TrySubString1("面积：", "(", out areaStr))
            {
                PerDataExtracter.TryParseBuildArea(areaStr, ref data);
            }


            string wymc = string.Empty;
            if (context.Html.TrySubString1("区域：", "</span>", out wymc))
            {
                data.Wymc = wymc.ClearHTML();
            }
            // When the district slice contains a link it is narrowed with "</a>" as end marker,
            // then stripped of tags. It is stored only when it is at most 10 characters long;
            // otherwise AreaName keeps its previous value.
            if (context.Html.TrySubString1("区：", "</span>", out wymc))
            {
                if (wymc.ContainsString("</a>"))
                {
                    wymc.TrySubString1("", "</a>", out wymc);
                }
                wymc = wymc.ClearHTML();
                if (wymc.Length <= 10)
                {
                    data.AreaName = wymc;
                }
            }

            // wymc is reused here for the address found after "址：".
            if (context.Html.TrySubString1("址：", "</span>", out wymc))
            {
                data.Address = wymc.ClearHTML();
            }

            string structStr = string.Empty;
            if (context.Html.TrySubString1("布局：", "</span>", out structStr))
            {     
                // Each "房" is replaced with "室" before parsing, so a layout like "3房2厅" reaches
                // TryParseHouseType1 as "3室2厅".
                structStr = structStr.Replace("房", "室");
                PerDataExtracter.TryParseHouseType1(structStr, ref data);
            }

            string houseFloorStr = string.Empty;
            if (context.Html.TrySubString1("所在楼层：", "</span>", out houseFloorStr))
            {
                PerDataExtracter.TryParseHouseFloor(houseFloorStr, ref data);
            }

            string customerArea = string.Empty;
            // Inside the "ContactTel" block, the phone is the slice ending at the first "</span>",
            // with tags and ">" removed by ClearHtmlAndStrings. The name is the content of the
            // first strong element after its opening tag's ">".
            if (context.Html.TrySubString1("\"ContactTel\"", "</dd>", out customerArea))
            {
                string tel = string.Empty;
                if (customerArea.TrySubString1(string.Empty, "</span>", out tel))
                {
                    data.CustomerData.CustomerTel = tel.ClearHtmlAndStrings(">");
                }
                string cust = string.Empty;
                if (customerArea.TrySubString1("<strong", "</strong>",out cust))
                {
                    if (cust.TrySubString1(">", string.Empty, out cust))
                    {
                        // The name is stored as cut, without ClearHTML.
                        data.CustomerData.Customer = cust;
                    }
                }
            }

            if (context.IsBrowser)
            {
                string fitment=string.Empty;
                if (context.Html.TrySubString1("装修程度：", "</li>", out fitment))
                {
                    data.FitmentType = fitment.ClearHTML();
                }

                string year = string.Empty;
                if (context.Html.TrySubString1("建成年份：", "</li>", out year))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(year);
                }

                string tryToward = string.Empty;
                if (context.Html.TrySubString1("房屋朝向：", "</li>", out tryToward))
                {
                    data.HouseOri = tryToward.ClearHTML();
                }

                string equipment=string.Empty;
                if (context.Html.TrySubString1("基础设施：", "</li>", out equipment))
                {
                    equipment = equipment.ClearHTML();
                    // Both facility labels are tag-stripped, split on commas and appended to the
                    // same list, so a page carrying both contributes the items of each.
                    data.RentData.HouseHave.AddRange(equipment.Split(','));
                }
                if (context.Html.TrySubString1("设备情况：", "</li>", out equipment))
                {
                    equipment = equipment.ClearHTML();
                    data.RentData.HouseHave.AddRange(equipment.Split(','));
                }

                //描述
                //<div style="padding: 5px 18px 8px; font-size: 12px; line-height: 25px;">
                foreach (HtmlElement item in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    // The description div has no class or id, so it is found by an exact match of
                    // its inline style string, and the first match wins.
                    if (item.GetAttributeString("style", "").EqualsString("padding: 5px 18px 8px; font-size: 12px; line-height: 25px;"))
                    {
                        data.Content = item.HTML;
                        break;
                    }
                }

                //图片
                HtmlElement housePic = context.HtmlDocument.GetElementById("house_pic");
                // Images come from the "house_pic" and "housesPiclist" elements in turn. Either
                // may be absent, and a page with both adds both sets.
                if (housePic != null)
                {
                    List<HtmlElement> houseImgs = housePic.GetElementsByTagName("img");
                    foreach (HtmlElement houseImgEle in houseImgs)
                    {
                        data.AddPictureByHouseImage(PerDataExtracter.ParseHouseImageByImageHtmlElement(houseImgEle));
                    }
                }
                HtmlElement housePic2 = context.HtmlDocument.GetElementById("housesPiclist");
                if (housePic2 != null)
                {
                    foreach (HtmlElement houseImgEle in housePic2.GetElementsByTagName("img"))
                    {
                        data.AddPictureByHouseImage(PerDataExtracter.ParseHouseImageByImageHtmlElement(houseImgEle));
                    }
                }
            }
        }
    }
}
