/*
 * Fills a HouseData listing from a house detail page. The WebBrowser overloads wrap the browser in
 * a gb2312 CollectContext and pass this object to the static GetData, which is public and can be
 * given any context and target. GetData first takes the intro section of the page HTML. It then
 * reads title, price, area, layout, floor, community name and contact from that section, setting
 * each field only when its marker pair is found. The price lookup also decides whether the listing
 * is a sale or a rent. Description and pictures come from the DOM and are read only when
 * context.IsBrowser is true.
 */
using System.Text;
using HouseClient;
using HouseClient.WebInfoExtracter;
using Openlab.Utils;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class Fkt0595qzSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sale and rent pages run the same extraction, so the listing type is decided by the price
        /// text and not by which override was called.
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
            // The gb2312 encoding is given to the context together with the browser, and this
            // instance is the target, so every extracted field lands on this object.
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        /// <summary>
        /// 获取房屋数据
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            string subHtml = string.Empty;
            // The result is not checked; every following text field is searched in subHtml,
            // whatever this call returned.
            if(FFHelper.TrySubString1(context.Html, "\"house_intro\"", "\"tabs\"", out subHtml))
            {}
            //标题
            string titleHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "<h3", "</h3>", out titleHtml))
            {
                // The '>' start marker with an empty end aims past the attributes of the opening
                // h3 tag before ClearHTML strips the remaining tags.
                if (FFHelper.TrySubString1(titleHtml, ">" ,"",out titleHtml))
                {
                    titleHtml = titleHtml.ClearHTML();
                    string title = string.Empty;
                    // When the heading has text between ']' and '※', only that part becomes the
                    // title; otherwise the whole cleaned heading is used.
                    if (FFHelper.TrySubString1(titleHtml, "]" , "※", out title))
                    {}
                    else
                    {
                        title = titleHtml;
                    }
                    data.Title = title;
                }
            }
            string priceStr = string.Empty;
            // The sale test runs first: a price ending in 万 marks a sale, and one ending in 元/月
            // marks a rent. If neither matches, DataType and the price keep their previous values.
            if(FFHelper.TrySubString1(subHtml,"价：","万",out priceStr))
            {
                data.DataType = HouseDataType.sell;
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }
            else if (FFHelper.TrySubString1(subHtml, "价：", "元/月", out priceStr))
            {
                data.DataType = HouseDataType.rent;
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }
            //面积
            string areaStr = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "面积：" ,"</li>",out areaStr))
            {
                PerDataExtracter.TryParseBuildArea(areaStr, ref data);
            }
            //户型
            string houseTypeHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "户 型：", "</li>", out houseTypeHtml))
            {
                PerDataExtracter.TryParseHouseType2(houseTypeHtml, ref data);
            }
            //楼层
            string floorHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "层：", "</li>", out floorHtml))
            {
                PerDataExtracter.TryParseHouseFloor(floorHtml, ref data);
            }
            //小区名称
            string areaNameHtml = string.Empty;
            if(FFHelper.TrySubString1(subHtml,"小区名称：","</li>",out areaNameHtml))
            {
                data.AreaName = areaNameHtml.ClearHTML();
            }
            //姓名
            string customerHtml = string.Empty;
            // Name and telephone both start at the same contact label. The name ends at the first
            // '<', while the number is the text after the first '>' up to the closing span.
            if(FFHelper.TrySubString1(subHtml,"联系方式：","<",out customerHtml))
            {
                data.CustomerData.Customer = customerHtml.ClearHTML();
            }
            //电话号码
            string custTelHtml = string.Empty;
            if(FFHelper.TrySubString1(subHtml,"联系方式：","</span>",out custTelHtml))
            {
                if( FFHelper.TrySubString1(custTelHtml,">","",out custTelHtml) )
                {
                    data.CustomerData.CustomerTel = custTelHtml.ClearHTML();
                }
            }
            // The element lookups below need context.HtmlDocument, so they run only for browser
            // contexts; the text fields above are set either way.
            if(context.IsBrowser)
            {
                HtmlElement contentHe = null;
                if(OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,TryGetHEByTagEnum.byId,"div","tabs1",ref contentHe))
                {
                    // Content takes the plain text of the element with id tabs1, not its markup.
                    data.Content = contentHe.Text;
                }
                HtmlElement picDivHe = null;
                if(OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,TryGetHEByTagEnum.byId,"div","tabs2",ref picDivHe))
                {
                    foreach(HtmlElement picHe in picDivHe.GetElementsByTagName("img"))
                    {
                        HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(picHe);
                        // Each image source is resolved against the page URL before it is stored,
                        // so relative paths become absolute.
                        image.Image = FFHelper.GetAbsoluteUrl(image.Image,context.PageUrl);
                        data.AddPictureByHouseImage(image);
                    }
                }
            }
        }
    }
}
