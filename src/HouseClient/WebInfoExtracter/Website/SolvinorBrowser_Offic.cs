/*
 * Fills a HouseData with the fields of an office listing's detail page. The public GetData picks
 * rent or sale from the browser context's SpiderType. Rent is stored as HouseDataType.New and sale
 * as Old, and both use the Office subtype. Both paths then run the shared private parser. The
 * parser cuts labelled values out of the raw HTML: the title, price and area come from the whole
 * page, and most other fields from the block between "fy_info" and "xzl_desc". Facilities, service
 * fee, description and images are read only when the context comes from a browser.
 */
using System;
using System.Collections.Generic;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class SolvinorBrowser_Offic
    {
        public static void GetData(CollectContext context, SolvinorBrowserContext browserContext, ref HouseData houseData)
        {
            // A SpiderType other than Rent or Sell leaves houseData unchanged.
            switch (browserContext.SpiderType)
            {
                case SpiderType.Rent:
                    GetRentData(context, ref houseData);
                    break;
                case SpiderType.Sell:
                    GetSellData(context, ref houseData);
                    break;
            }
        }

        private static void GetRentData(CollectContext context, ref HouseData houseData)
        {
            // Rent listings are stored as HouseDataType.New, not as a separate rent type.
            houseData.DataType = HouseDataType.New;
            houseData.SubType = HouseDataSubType.Office;
            GetData(context, ref houseData);
        }

        private static void GetSellData(CollectContext context, ref HouseData houseData)
        {
            houseData.DataType = HouseDataType.Old;
            houseData.SubType = HouseDataSubType.Office;
            GetData(context, ref houseData);
        }

        private static void GetData(CollectContext context, ref HouseData data)
        {
            string html = string.Empty;

            //标题
            if (FFHelper.TrySubString1(context.Html, "<h1", "</h1>", out html))
            {
                // Only the text after the h1 tag's closing '>' is kept, so the tag's attributes
                // stay out of the title.
                if (FFHelper.TrySubString1(html, ">", "", out html))
                {
                    data.Title = FFHelper.ClearHTML(html);
                }
            }

            //价格
            string txt = string.Empty;
            if (FFHelper.TrySubString1(context.Html, @"""price-tag""", "</em>", out txt))
            {
                if (FFHelper.TrySubString1(txt, ">", "", out txt))
                {
                    // The price is the text of the element marked "price-tag", after its opening
                    // tag and before '</em>'.
                    PerDataExtracter.TryParsePrice(txt, ref data);
                }
            }

            //面积
            string area = string.Empty;
            if (FFHelper.TrySubString1(context.Html, @"""area-tag""", "m²", out area))
            {
                if (FFHelper.TrySubString1(area, ">", "", out area))
                {
                    PerDataExtracter.TryParseBuildArea(area, ref data);
                }
            }

            //“房源信息”
            string matchTxt = string.Empty;
            // The result is not checked. The address, building, floor, facilities and fee lookups
            // below all search only this block.
            FFHelper.TrySubString1(context.Html, "\"fy_info\"", "\"xzl_desc\"", out matchTxt);

            if (FFHelper.TrySubString1(matchTxt, "地址</span>", "</span>", out txt))
            {
                if (FFHelper.TrySubString1(txt, ">", "", out txt))
                {
                    string[] addresses = txt.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // With three or more space-separated parts, the parts are split into fields:
                    // 'A B地区 C' gives Wymc 'A', CommName 'B' with '地区' removed, and Address 'C'.
                    // Any further parts are dropped.
                    if (addresses.Length > 2)
                    {
                        if (addresses.Length > 0)
                            data.Wymc = addresses[0];
                        if (addresses.Length > 1)
                            data.CommName = FFHelper.ClearStrings(addresses[1], "地区");
                        if (addresses.Length > 2)
                            data.Address = addresses[2];
                    }
                    else
                    {
                        // With fewer parts, the cleaned text is added to any existing Address
                        // after a space instead of replacing it.
                        data.Address += " " + FFHelper.ClearHTML(txt);
                    }
                }
            }

            //所属小区
            if (FFHelper.TrySubString1(matchTxt, "楼盘名</span>", "</li>", out txt))
            {
                data.AreaName = FFHelper.ClearHTML(txt);
            }

            //楼层
            //当前楼层第：3层
            string floor = string.Empty;
            if (FFHelper.TrySubString1(matchTxt, @"楼层</span>", "</li>", out floor))
            {
                if (FFHelper.TrySubString1(floor, @"第", @"层", out floor))
                {
                    // int.TryParse writes 0 into ProFloor when the text is not a plain integer, so
                    // a failed parse overwrites any earlier value.
                    int.TryParse(floor, out data.HouseFloor.ProFloor);
                }
            }
            //总楼层： 5层
            if (FFHelper.TrySubString1(context.Html, "总楼层", "层", out floor))
            {
                floor = FFHelper.ClearHTML(floor);
                int.TryParse(floor, out data.HouseFloor.FloorNum);
            }

            //联系人
            string uTxt = string.Empty;
            // The contact's name and phone are both read from the "bInfo" block, up to its first
            // closing div.
            if (FFHelper.TrySubString1(context.Html, @"""bInfo""", "</div>", out uTxt))
            {
                string userName = string.Empty;
                if (FFHelper.TrySubString1(uTxt, @"""name""", "</strong>", out userName))
                {
                    if (FFHelper.TrySubString1(userName, ">", "", out userName))
                    {
                        data.CustomerData.Customer = FFHelper.ClearHTML(userName);
                    }
                }
                if (FFHelper.TrySubString1(uTxt, @"""phone""", "</strong>", out userName))
                {
                    if (FFHelper.TrySubString1(userName, ">", "", out userName))
                    {
                        // Hyphens are removed from the phone number together with the HTML.
                        data.CustomerData.CustomerTel = (FFHelper.ClearHtmlAndStrings(userName, "-"));
                    }
                }
            }

            if (context.IsBrowser)
            {
                //公共配套设施
                string fts = string.Empty;
                if (FFHelper.TrySubString1(matchTxt, @"物业配套</span>", "</li>", out fts))
                {
                    // The facilities list is split on the full-width comma '，' only, and empty
                    // entries are dropped.
                    data.ShopData.BaseService.AddRange(FFHelper.ClearHTML(fts).Split(new char[] { '，' }, StringSplitOptions.RemoveEmptyEntries));
                }
                //物业费
                //<li class="pfw">0.28元/月*平</li>
                string wyfPrice = string.Empty;
                // The fee text ends at the first '元'. For example, '0.28元/月*平' gives 0.28, and a
                // failed parse leaves ServiceCharge at 0.
                if (FFHelper.TrySubString1(matchTxt, @"物业费</span>", "元", out wyfPrice))
                {
                    if (FFHelper.TrySubString1(wyfPrice, ">", "", out wyfPrice))
                    {
                        wyfPrice = FFHelper.ClearHTML(wyfPrice);
                        float.TryParse(wyfPrice, out data.ServiceCharge);
                    }
                }

                //描述
                HtmlElement dis = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.HasAttributeOrClass, "div", @"desc-con", ref dis))
                {
                    // The description keeps the div's inner HTML, markup included.
                    data.Content = dis.HTML;
                }

                //获取图片
                foreach (HtmlElement img in context.HtmlDocument.GetElementsByTagName(@"img"))
                {
                    // Only images that have a data-lazy attribute are collected. Their paths are
                    // made absolute against the page URL.
                    string image = img.GetAttributeString("data-lazy", "");
                    if (string.IsNullOrEmpty(image))
                    {
                        continue;
                    }
                    HouseImage imageData = new HouseImage();
                    imageData.Image = FFHelper.GetAbsoluteUrl(image, context.PageUrl);
                    data.AddPictureByHouseImage(imageData);
                }
            }
        }
    }
}
