/*
 * Fills a HouseData listing from a detail page that marks fields with Label element ids, using a
 * gb2312 CollectContext built by the browser overloads. GetData sets the listing type from the
 * page URL. It reads the title and then cuts the block from esf_sale to the description heading
 * for price, area, layout, floor, region and address. Contact name, phone and facilities are read
 * from the full page. Browser contexts also get build year, fitment, facilities, a note and
 * images, the images resolved against the page URL.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HouseClient;
using HouseClient.WebInfoExtracter;
using Openlab.Utils;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class WhinfoSpiderForBrowser : HouseData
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
            // The type comes only from the URL: a URL in which ContainsString finds 'rent' is a
            // rental, and every other URL is a sale.
            if(context.PageUrl.ContainsString("rent"))
            {
                data.DataType = HouseDataType.rent;
            }
            else
            {
                data.DataType = HouseDataType.sell;
            }
            //标题
            string titleHtml = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"LabelTitle\"", "<", out titleHtml))
            {
                if (FFHelper.TrySubString1(titleHtml, ">", "", out titleHtml))
                {
                    data.Title = titleHtml.ClearHTML();
                }
            }
            string subHtml = string.Empty;
            // subHtml runs from the esf_sale block up to the description heading; name, phone and
            // facilities are searched in the full page instead.
            if (FFHelper.TrySubString1(context.Html, "\"esf_sale\"", "房源描述", out subHtml))
            {}
            //价格
            string priceHtml = string.Empty;
            // The rent price (租： up to 元) is tried before the sale price (格： up to 万); DataType is
            // not touched here because it came from the URL.
            if (FFHelper.TrySubString1(subHtml, "租：", "元", out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            else if (FFHelper.TrySubString1(subHtml, "格：", "万", out priceHtml))
            {
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            //面积
            string areaHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "积：", "</span>", out areaHtml))
            {
                PerDataExtracter.TryParseBuildArea(areaHtml, ref data);
            }
            //户型
            string houseTypeHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "\"LabelStructure\"", "<", out houseTypeHtml))
            {
                // The layout value is the text after the '>' that closes the LabelStructure
                // element, up to the next '<'.
                if (FFHelper.TrySubString1(houseTypeHtml, ">", "", out houseTypeHtml))
                {
                    PerDataExtracter.TryParseHouseType1(houseTypeHtml, ref data);
                }
            }
            //楼层
            string floorHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "层：", "</span>", out floorHtml))
            {
                PerDataExtracter.TryParseHouseFloor(floorHtml, ref data);
            }
            //物业门户、小区名称、地址
            string wuyeHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "域：", "</p>", out wuyeHtml))
            {
                // Each closing span becomes '-' before the tags are removed so the parts can be
                // split, and empty pieces are dropped. E.g. 'District</span>Garden</span>' becomes
                // 'District-Garden-', giving Wymc 'District' and AreaName 'Garden'. A '-' inside a
                // name would also split it.
                wuyeHtml = wuyeHtml.Replace("</span>", "-").ClearHTML();
                string[] infos = wuyeHtml.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                if (infos.Length > 0)
                {
                    data.Wymc = infos[0];
                }
                if (infos.Length > 1)
                {
                    data.AreaName = infos[1];
                }
            }
            if (FFHelper.TrySubString1(subHtml, "址：", "</p>", out wuyeHtml))
            {
                data.Address = wuyeHtml.ClearHTML();
            }
            //姓名
            string customerHtml = string.Empty;
            // The short labels 人： and 话： are matched in the full page, so the first occurrence of
            // each anywhere on the page is used.
            if(FFHelper.TrySubString1(context.Html,"人：","</p>",out customerHtml))
            {
                data.CustomerData.Customer = customerHtml.ClearHTML();
            }
            //电话号码
            string custTelHtml = string.Empty;
            if(FFHelper.TrySubString1(context.Html,"话：","</p>",out custTelHtml))
            {
                data.CustomerData.CustomerTel = custTelHtml.ClearHTML();
            }
            if (context.IsBrowser)
            {
                //建成时间
                string timeHtml = string.Empty;
                if (FFHelper.TrySubString1(subHtml, "建成时间：", "</span>", out timeHtml))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(timeHtml);
                }
                //装修情况
                string fitmentHtml = string.Empty;
                if (FFHelper.TrySubString1(subHtml, "装修情况：", "</span>", out fitmentHtml))
                {
                    data.FitmentType = fitmentHtml.ClearHTML();
                }
                //配套设施
                string houseHaveHtml = string.Empty;
                if(FFHelper.TrySubString1(context.Html,"配套设施：","</span>",out houseHaveHtml))
                {
                    houseHaveHtml = houseHaveHtml.ClearHTML();
                    // Facilities are split on '、' and all pieces are appended to HouseHave.
                    data.RentData.HouseHave.AddRange(houseHaveHtml.Split('、'));
                }
                //其他描述
                string otherHtml = string.Empty;
                if (FFHelper.TrySubString1(subHtml, "注：", "</span>", out otherHtml))
                {
                    data.Content = otherHtml.ClearHTML();
                }
                //图片
                HtmlElement picTd = null;
                if(OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,TryGetHEByTagEnum.byId,"span","LabelPic1",ref picTd))
                {
                    foreach(HtmlElement picHe in picTd.GetElementsByTagName("img"))
                    {
                        // The loop stops at the first img whose class is not img_o, so only the
                        // leading run of img_o images is added.
                        if(!picHe.CssClass.EqualsString("img_o"))//避免重复
                        {
                            break;
                        }
                        HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(picHe);
                        // Each image source is resolved against the page URL before the picture is
                        // added.
                        image.Image = FFHelper.GetAbsoluteUrl(image.Image,context.PageUrl);
                        data.AddPictureByHouseImage(image);
                    }
                }
            }
        }
    }
}
