/*
 * Fills a HouseData listing from a UTF-8 detail page and supplies a capture offset for portrait
 * images. The browser overloads build the context and call the static GetData, which sets the type
 * from the URL. It then reads the title from the first h1 and price, area, layout, floor,
 * community, address and agent contact from the inforight block. Region and facilities are read
 * from the full page. Browser contexts add rent type, fitment, age, description markup and images,
 * with the image parsing handed to PerDataExtracter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseClient;
using HouseClient.WebInfoExtracter;
using Openlab.Utils;
using Openlab.Utils.Html;
using System.Drawing;

namespace HouseClient.WebInfoExtracter.Website
{
    public class WuhanSpiderForBrowser : HouseData
    {

        /// <summary>
        /// Picks a capture offset from the image's shape. A landscape image with height/width under
        /// 0.70 sets x to -190, e.g. 600x400 gives 0.667. Other landscape images, e.g. 500x400 at
        /// 0.8, and all portrait or square images set y to -80. Only one coordinate is written; the
        /// other keeps the caller's value.
        /// </summary>
        public override void GetCapturePostion(Image portrait, ref int x, ref int y)
        {
            if (portrait.Width > portrait.Height)
            {
                //横图
                double val = (double)portrait.Height / (double)portrait.Width;
                if (val < 0.70)
                {
                    x = -190;
                }
                else
                {
                    y = -80;
                }
            }
            else
            {
                //竖图
                y = -80;
            }
        }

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
            // This site is read as UTF-8, unlike the gb2312 contexts the other detail parsers
            // build.
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }

        /// <summary>
        /// 获取房屋数据
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            // string.Contains is case-sensitive here, so only a URL with lowercase 'zufang' is
            // treated as a rental.
            if (context.PageUrl.Contains("zufang"))
            {
                data.DataType = HouseDataType.rent;
            }
            else
            {
                data.DataType = HouseDataType.sell;
            }
            string subHtml = string.Empty;
            // The result is not checked; the title, region, facilities and DOM lookups use the
            // full page, and the other fields use subHtml.
            if (FFHelper.TrySubString1(context.Html, "\"inforight\"", "\"finfomain", out subHtml))
            {}
            //标题
            string titleHtml = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "<h1>", "</h1>", out titleHtml))
            {
                data.Title = titleHtml.ClearHTML();
            }
            //价格
            string priceHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "租：", "元", out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            else if (FFHelper.TrySubString1(subHtml, "价：", "万", out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            //面积
            string areaHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "积：", "</td>", out areaHtml))
            {
                PerDataExtracter.TryParseBuildArea(areaHtml, ref data);
            }
            //户型
            string houseTypeHtml = string.Empty;
            // The marker starts with '>', so it matches the label only when it directly follows a
            // closing tag.
            if (FFHelper.TrySubString1(subHtml, ">型：", "</td>", out houseTypeHtml))
            {
                PerDataExtracter.TryParseHouseType1(houseTypeHtml, ref data);
            }
            //楼层
            string floorHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "层：", "</td>", out floorHtml))
            {
                PerDataExtracter.TryParseHouseFloor(floorHtml, ref data);
            }
            //物业门户、小区名称、地址
            string areaNameHtml = string.Empty;
            // In the region cell each closing anchor becomes ';', then tags are stripped and empty
            // pieces dropped; e.g. 'A</a>B</a>' becomes 'A;B;', giving Wymc 'A' and CommName 'B'.
            if (FFHelper.TrySubString1(context.Html, "域：", "</td>", out areaNameHtml))
            {
                areaNameHtml = areaNameHtml.Replace("</a>", ";");
                areaNameHtml = areaNameHtml.ClearHTML();
                string[] infos = areaNameHtml.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (infos.Length > 0)
                {
                    data.Wymc = infos[0];
                }
                if (infos.Length > 1)
                {
                    data.CommName = infos[1];
                }
            }
            // The community name ends at the first closing anchor after its label, so it is taken
            // from the link text.
            if (FFHelper.TrySubString1(subHtml, "楼盘名称：", "</a>", out areaNameHtml))
            {
                data.AreaName = areaNameHtml.ClearHTML();
            }
            if (FFHelper.TrySubString1(subHtml, "址：", "</td>", out areaNameHtml))
            {
                data.Address = areaNameHtml.ClearHTML();
            }
            //姓名
            string customerHtml = string.Empty;
            // The agent name is the text after the '>' that closes the element with class fp_ag
            // agname, up to the next '<'.
            if (FFHelper.TrySubString1(subHtml, "\"fp_ag agname\"", "<", out customerHtml))
            {
                if (FFHelper.TrySubString1(customerHtml, ">", "", out customerHtml))
                {
                    data.CustomerData.Customer = customerHtml.ClearHTML();
                }
            }
            //电话号码
            string custTelHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "\"phone\"", "</span>", out custTelHtml))
            {
                if (FFHelper.TrySubString1(custTelHtml, ">", "", out custTelHtml))
                {
                    data.CustomerData.CustomerTel = custTelHtml.ClearHTML();
                }
            }
            //描述
            if (context.IsBrowser)
            {
                // 整租 anywhere in subHtml gives whole rental, otherwise shared; this is set even
                // when DataType is sell.
                if (subHtml.ContainsString("整租"))
                {
                    data.RentData.RentType = RentType.zhengZu;
                }
                else
                {
                    data.RentData.RentType = RentType.heZu;
                }
                string fitmentHtml = string.Empty;
                if (FFHelper.TrySubString1(subHtml, "修：", "</td>", out fitmentHtml))
                {
                    data.FitmentType = fitmentHtml.ClearHTML();
                }
                // fitmentHtml is reused as the buffer for house age and both facility lists.
                if (FFHelper.TrySubString1(subHtml, "代：", "</td>", out fitmentHtml))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(fitmentHtml);
                }
                // Both facility labels are split on ',' and appended to the same HouseHave list,
                // so items from the two labels end up combined in that order.
                if(FFHelper.TrySubString1(context.Html,"配套设施：","</td>",out fitmentHtml))
                {
                    fitmentHtml = fitmentHtml.ClearHTML();
                    data.RentData.HouseHave.AddRange(fitmentHtml.Split(','));
                }
                if(FFHelper.TrySubString1(context.Html,"室内设施：","</td>",out fitmentHtml))
                {
                    fitmentHtml = fitmentHtml.ClearHTML();
                    data.RentData.HouseHave.AddRange(fitmentHtml.Split(','));
                }
                HtmlElement otherdesc = null;
                // The class name given includes a space, matching the div whose class attribute
                // reads finfocont fcont1; Content keeps its HTML markup.
                if(OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,TryGetHEByTagEnum.byClassName,"div","finfocont fcont1",ref otherdesc))
                {
                    data.Content = otherdesc.HTML;
                }
                //图片
                HtmlElement picTd = null;
                if(OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,TryGetHEByTagEnum.byClassName,"div","finfocont fcont2",ref picTd))
                {
                    // Image parsing for the whole picture div is handed to
                    // ParseHouseImageByMainHtmlElement, which receives data by ref.
                    PerDataExtracter.ParseHouseImageByMainHtmlElement(picTd, ref data);
                }
            }
        }
    }
}
