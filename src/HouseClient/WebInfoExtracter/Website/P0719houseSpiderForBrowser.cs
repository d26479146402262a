/*
 * Extracts the details of one listing page into HouseData. The instance methods read from a live
 * WebBrowser, and the static GetData reads from a CollectContext, which is how spiders call it.
 * Most fields are cut from the HTML between the "inrent_l" and "inrent2 mt8 clearfix" markers and
 * parsed through PerDataExtracter. The contact name and fitment are searched in the whole page
 * instead. House age, fitment, furnishings, content and images are read only when the context
 * comes from a browser.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;

using HouseClient;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Rent and sell both go to one parser, because the data type is decided from the page URL
    /// inside GetData.
    /// </summary>
    public class P0719houseSpiderForBrowser : HouseData
    {
        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            this.GetData(browser);
        }
        public override void  GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            this.GetData(browser);
        }
        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            // The page is read as gb2312 and the results are written into this instance.
            var c =new CollectContext( browser,Encoding.GetEncoding("gb2312"));
            GetData(c, this);
        }
        public static void GetData(CollectContext context, HouseData data)
        {
            //IsOldHouse
            if (FFHelper.ContainsString(context.PageUrl, "oldhouse"))
            {
                // Pages whose URL contains "oldhouse" are sale listings, all others rentals.
                data.DataType = HouseDataType.Sell;
            }
            else
            {
                data.DataType = HouseDataType.HouseRentData;
            }

            string html = string.Empty;// "<div class=\"inrent_l\"";
            // The return value is ignored; every field searched in html below depends on this
            // slice.
            FFHelper.TrySubString1(context.Html, "\"inrent_l\"", "\"inrent2 mt8 clearfix\"", out html);
            //title
            string title = string.Empty;
            if (FFHelper.TrySubString1(html, "<h1>", "</h1>", out title))
            {
                data.Title = FFHelper.ClearHTML(title);
            }
            //须使用PerDataExtracter
            string price = string.Empty;// "租金：1500元/月";
            // The rent price stops at "元", so "租金：1500元/月" gives "1500". The sale price stops at
            // "万". Both go through TryParsePrice into the same data, the sale one second.
            if (FFHelper.TrySubString1(html, "租金：", "元", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            if (FFHelper.TrySubString1(html, "售价：", "万", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            string houseArea = string.Empty;// "<li>面积：100㎡</li>";
            // The area stops at "㎡", so "面积：100㎡" gives "100".
            if (FFHelper.TrySubString1(html, "面积：", "㎡", out houseArea))
            {
                PerDataExtracter.TryParseBuildArea(houseArea, ref data);
            }
          
            string houseInfo = string.Empty; //"<li>户型：3室/2厅/1卫</li>";
            // The layout text runs up to "</dt>" before TryParseHouseType1 splits rooms, halls and
            // bathrooms.
            if (FFHelper.TrySubString1(html, "户型：", "</dt>", out houseInfo))
            {
                PerDataExtracter.TryParseHouseType1(houseInfo, ref data);
            }
            string floor = string.Empty;// "<li>楼层：4楼/共11楼</li>";
            // Floor text such as "4楼/共11楼" is passed whole to TryParseHouseFloor.
            if (FFHelper.TrySubString1(html, "楼层：", "</li>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }
            string region = string.Empty;// "<li>所在区域：市中</li>";
          
            if (FFHelper.TrySubString1(html, "所在区域：", "</li>", out region))
            {
                // The region text is stored in Wymc after its tags are stripped.
                data.Wymc = FFHelper.ClearHTML(region);
            }
            if (FFHelper.TrySubString1(html, "详细地址：", "</li>", out region))
            {
                region = FFHelper.ClearHTML(region);
                // A cleaned detail address longer than five characters becomes Address. Five or
                // fewer, such as "市中", becomes AreaName.
                if (region.Length > 5)
                {
                    data.Address = region;
                }
                else
                {
                    data.AreaName = region;
                }
            }
            string tel = string.Empty;// "<li>电话：<i>...</i></li>";
            // The phone is cut up to "</i>" so the number inside the i tag is included, then the
            // tags are stripped.
            if (FFHelper.TrySubString1(html, "电话：", "</i>", out tel))
            {
                tel = FFHelper.ClearHTML(tel);
                data.CustomerData.CustomerTel = tel;
            }
            string linkMan = string.Empty;// "<li>联系人：...</li>";
            // The contact name is searched in the whole page, not the slice, and ends at the next
            // "<".
            if (FFHelper.TrySubString1(context.Html, "联系人：", "<", out linkMan))
            {
                linkMan = FFHelper.ClearHTML(linkMan);
                data.CustomerData.Customer = linkMan;
            }
           
            // These fields need a parsed HtmlDocument and are skipped for non-browser contexts.
            if (context.IsBrowser)
            {
                string houseAge = string.Empty;// "<li>房龄：5年</li>";
                if (FFHelper.TrySubString1(html, "房龄：", "年", out houseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAge);
                }
                string fitment = string.Empty;// "<li>装修状况：毛坯</li>";
                // Fitment is searched in the whole page rather than the slice.
                if (FFHelper.TrySubString1(context.Html,    "装修状况：", "</li>", out fitment))
                {
                   
                    data.FitmentType = FFHelper.ClearHTML(fitment);
                }
                
                string homeList = string.Empty; // 家居清单："<li>家居清单：暖气 燃气热水器 空调 门厅 地板 衣柜 飘窗  暖气 阳台  暖气 书桌 飘窗  暖气 书桌  暖气 书桌 飘窗 </li>
                if (FFHelper.TrySubString1(html, "家居清单：", "</li>", out homeList))
                {
                    // Each space-separated token is added as it is, so consecutive spaces add
                    // empty entries and repeated items are kept.
                    data.RentData.HouseHave.AddRange(homeList.Split(' '));
                }
                HtmlElement element = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CSSClass, "div", "inrent2 mt8 clearfix", out element))
                {
                    // Content holds the raw HTML of the description block, not plain text.
                    data.Content = element.HTML;
                }
                   
                HtmlElement imgDiv = null;
                // Each img URL in the block is resolved against the page URL before the picture is
                // added.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CSSClass, "div", "inrent2 mt8", out imgDiv))
                {
                    foreach (var item in imgDiv.GetElementsByTagName("img"))
                    {
                        var image = PerDataExtracter.ParseHouseImageByImageHtmlElement(item);
                        image.Image = FFHelper.GetAbsoluteUrl(image.Image, context.PageUrl);
                        data.AddPictureByHouseImage(image);
                    }
                }
            }
        }
      
    }
}
