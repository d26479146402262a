/*
 * Fills a HouseData listing from another site's detail page, using the same wrapper pattern: the
 * browser overloads build a gb2312 CollectContext and call the static GetData with this object as
 * target. GetData first sets the listing type from the category text. It then reads the title,
 * contact name and phone image from the full page HTML, and price, area, layout, floor, community
 * and address from the c_nr block. Fitment, orientation and house age are read only for browser
 * contexts. Wymc is set to a fixed literal instead of being read from the page.
 */
using System;
using System.Text;
using HouseClient;
using HouseClient.WebInfoExtracter;
using Openlab.Utils;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class P05384SpiderForBrowser : HouseData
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
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        /// <summary>
        /// 获取房屋数据
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            string typeHtml = string.Empty;
            // Category text containing 出租 gives rent, and any other category text gives sell;
            // without the category marker DataType stays unchanged.
            if(FFHelper.TrySubString1(context.Html, "类别：", "<b>", out typeHtml ))
            {
                if (typeHtml.Contains("出租"))
                {
                    data.DataType = HouseDataType.rent;
                }
                else
                {
                    data.DataType = HouseDataType.sell;
                }
            }

            string subHtml = string.Empty;
            // subHtml feeds price, area, layout, floor, community, address and the browser-only
            // fields; title, contact and category are searched in the full page HTML.
            if (FFHelper.TrySubString1(context.Html, "\"c_nr\"", "</div>", out subHtml))
            {}
            //标题
            string titleHtml = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"c_bt\"", "</div>", out titleHtml))
            {
                if (FFHelper.TrySubString1(titleHtml, ">", "", out titleHtml))
                {
                    titleHtml = titleHtml.ClearHTML();
                    // The cleaned heading is split on '/' and the last piece is kept, e.g.
                    // 'A/B/Title' gives 'Title'; a heading with no '/' is kept whole.
                    string[] infos = titleHtml.Split('/');
                    if (infos.Length > 0)
                    {
                        data.Title = infos[infos.Length - 1];
                    }
                }
            }

            //价格
            string priceHtml = string.Empty;
            // Both price labels are tried in turn with the same priceHtml buffer; when both are
            // present, TryParsePrice runs twice and the second call runs last.
            if (FFHelper.TrySubString1(subHtml, "租金：", "<",out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            if (FFHelper.TrySubString1(subHtml, "价格：", "<", out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            //面积
            string areaHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "积：", "<", out areaHtml))
            {
                PerDataExtracter.TryParseBuildArea(areaHtml, ref data);
            }
            //户型
            string houseTypeHtml = string.Empty;
            // Two layout labels are tried with different parsers, TryParseHouseType2 for the first
            // label and TryParseHouseType1 for the second, and both can run.
            if (FFHelper.TrySubString1(subHtml, "房型：", "<", out houseTypeHtml))
            {
                PerDataExtracter.TryParseHouseType2(houseTypeHtml, ref data);
            }
            if(FFHelper.TrySubString1(subHtml, "户型：", "<", out houseTypeHtml))
            {
                PerDataExtracter.TryParseHouseType1(houseTypeHtml, ref data);
            }
            //楼层
            string floorHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "楼层：", "<", out floorHtml))
            {
                // 楼 is removed from the floor text before it is parsed.
                floorHtml = floorHtml.ClearStrings("楼");
                PerDataExtracter.TryParseHouseFloor(floorHtml, ref data);
            }
            //门户
            data.Wymc = "肥城";
            //小区名称、地址
            string areaNameHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "小区：", "</dd>", out areaNameHtml))
            {
                data.AreaName = areaNameHtml.ClearHTML();
            }
            // The address reuses areaNameHtml as its buffer; AreaName has already been assigned,
            // so the reuse does not change it.
            if (FFHelper.TrySubString1(subHtml, "址：", "</dd>", out areaNameHtml))
            {
                data.Address = areaNameHtml.ClearHTML();
            }
            //姓名
            string customerHtml = string.Empty;
            if(FFHelper.TrySubString1(context.Html,"联系人","<",out customerHtml))
            {
                // The marker has no colon, so the matched text still begins with '：';
                // ClearHtmlAndStrings removes both the tags and that colon from the name.
                data.CustomerData.Customer = customerHtml.ClearHtmlAndStrings("：");
            }
            //电话号码
            string custTelHtml = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "电话/手机：", "/>", out custTelHtml))
            {
                // The phone number is shown as an image, so its src is resolved against the page
                // URL and stored as CustomerTelImgUrl instead of as text.
                if (FFHelper.TrySubString1(custTelHtml, "src=\"", "\"", out custTelHtml))
                {
                    string imgurl = FFHelper.GetAbsoluteUrl(custTelHtml, context.PageUrl);
                    data.CustomerData.CustomerTelImgUrl = imgurl;
                }
            }
            //描述
            if (context.IsBrowser)
            {
                string fitmentHtml = string.Empty;
                if (FFHelper.TrySubString1(subHtml, "装修：", "<", out fitmentHtml))
                {
                    data.FitmentType = fitmentHtml.ClearHTML();
                }
                string priceStr = string.Empty;
                // priceStr is only a reused buffer here: it first holds the orientation text, then
                // the house-age text.
                if (FFHelper.TrySubString1(subHtml, "朝向：", "<", out priceStr))
                {
                    data.HouseOri = priceStr.ClearHTML();
                }
                if (FFHelper.TrySubString1(subHtml, "房龄：", "<", out priceStr))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(priceStr);
                }
            }
            
        }
    }
}
