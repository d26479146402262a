/*
 * Fills a HouseData listing from a detail page whose facts sit in a tex-ul list, through a gb2312
 * CollectContext built by the browser overloads. GetData takes the title from the first h3, then
 * cuts the tex-ul block and reads price, area, layout, floor, community, address and facilities
 * from it. Phone and agent name come from the full page. The rent label is checked before the sale
 * label, and that check sets DataType. Browser contexts add rent type, fitment, orientation, age,
 * facilities, description markup and images from the DOM.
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
    public class P5j99SpiderForBrowser : HouseData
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
            //标题
            string titleHtml = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "<h3", "</h3>", out titleHtml))
            {
                // The title uses TrySubString3 for the part after '>', while the other fields in
                // this file use TrySubString1.
                if (FFHelper.TrySubString3(titleHtml, ">", "", out titleHtml))
                {
                    data.Title = titleHtml.ClearHTML();
                }
            }
            string subHtml = string.Empty;
            // The result is not checked; price, area, layout, floor, community, address and the
            // browser-only fields are all searched in subHtml.
            if (FFHelper.TrySubString1(context.Html, "\"tex-ul\"", "</div>", out subHtml))
            {}
            //价格
            string priceHtml = string.Empty;
            // The rent label 金： is tried first, and only when it is absent does 价： mark a sale;
            // when neither is found, DataType and the price stay unchanged.
            if (FFHelper.TrySubString1(subHtml, "金：", "</li>", out priceHtml))
            {
                data.DataType = HouseDataType.rent;
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            else if(FFHelper.TrySubString1(subHtml, "价：", "</li>", out priceHtml))
            {
                data.DataType = HouseDataType.sell;
                PerDataExtracter.TryParsePrice(priceHtml, ref data);
            }
            //面积
            string areaHtml = string.Empty;
            // The area text is cut up to the first 'M' after the label, not at the end of the list
            // item.
            if (FFHelper.TrySubString1(subHtml, "面积：", "M", out areaHtml))
            {
                PerDataExtracter.TryParseBuildArea(areaHtml, ref data);
            }
            //户型
            string houseTypeHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "户型：", "</li>", out houseTypeHtml))
            {
                PerDataExtracter.TryParseHouseType1(houseTypeHtml, ref data);
            }
            //楼层
            string floorHtml = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "楼层：", "</li>", out floorHtml))
            {
                PerDataExtracter.TryParseHouseFloor(floorHtml, ref data);
            }
            //物业门户、小区名称、地址
            string areaNameHtml = string.Empty;
            string areaStuts = string.Empty;
            string priceStr = string.Empty;
            string houseAddress = string.Empty;
            if (FFHelper.TrySubString1(subHtml, "所属小区：", "</li>", out houseAddress))
            {
                // Tags and the album link text are removed first. When the value contains '[', the
                // bracketed part goes to Wymc and the text after ']' goes to AreaName, e.g.
                // '[East]Garden' gives 'East' and 'Garden'. Without '[', Wymc receives priceStr,
                // which is still empty here, and AreaName receives the whole cleaned value.
                houseAddress = houseAddress.ClearHtmlAndStrings("(房源相册)");
                if (houseAddress.ContainsString("["))
                {
                    // The results of these two cuts are not checked, so the values assigned below
                    // are whatever the calls left in the buffers.
                    FFHelper.TrySubString1(houseAddress, "[", "]", out priceStr);
                    FFHelper.TrySubString1(houseAddress, "]", "", out houseAddress);
                }
                data.Wymc = priceStr;
                data.AreaName = houseAddress;
            }
            // houseAddress is reused as the buffer for the address; AreaName was already assigned
            // above.
            if (FFHelper.TrySubString1(subHtml, "地址：", "</li>", out houseAddress))
            {
                data.Address = houseAddress.ClearHTML();
            }
            //电话号码
            string custTelHtml = string.Empty;
            // Phone and agent name are searched in the full page HTML, not in subHtml, and
            // custTelHtml is reused for the name.
            if(FFHelper.TrySubString1(context.Html,"\"tex-tel\"","</p>",out custTelHtml))
            {
                if (FFHelper.TrySubString1(custTelHtml, ">", "", out custTelHtml))
                {
                    data.CustomerData.CustomerTel = custTelHtml.ClearHTML();
                }
            }
            //姓名
            if(FFHelper.TrySubString1(context.Html,"\"broker_bo\"","</div>",out custTelHtml))
            {
                if(FFHelper.TrySubString1(custTelHtml,">","",out custTelHtml))
                {
                    data.CustomerData.Customer = custTelHtml.ClearHTML();
                }
            }
            if (context.IsBrowser)
            {
                //租赁类型 整租、合租
                if (context.Html.Contains("整套"))
                {
                    data.RentData.RentType = RentType.zhengZu;
                }
                else
                {
                    data.RentData.RentType = RentType.heZu;
                }
                //装修情况
                string fitmentHtml = string.Empty;
                if (FFHelper.TrySubString1(subHtml, "装修：", "</li>", out fitmentHtml))
                {
                    data.FitmentType = fitmentHtml.ClearHTML();
                }
                //朝向
                if (FFHelper.TrySubString1(subHtml, "朝向：", "</li>", out priceStr))
                {
                    data.HouseOri = priceStr.ClearHTML();
                }
                //建成年
                if (FFHelper.TrySubString1(subHtml, "房龄：", "</li>", out priceStr))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(priceStr);
                }
                //配套设施
                if (FFHelper.TrySubString1(subHtml, "配置：", "</li>", out priceStr))
                {
                    // Facilities are split on single spaces and every piece is appended; without
                    // RemoveEmptyEntries, consecutive spaces produce empty strings in HouseHave.
                    data.RentData.HouseHave.AddRange(priceStr.Split(' '));
                }
                //其他描述
                HtmlElement otherdesc = null;
                if(OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,TryGetHEByTagEnum.byClassName,"div","house_content",ref otherdesc))
                {
                    // Content keeps the element's HTML markup, not its plain text.
                    data.Content = otherdesc.HTML;
                }
                //图片
                HtmlElement picTd = null;
                if(OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,TryGetHEByTagEnum.byClassName,"div","house_pic_list",ref picTd))
                {
                    // Image paths are stored as ParseHouseImageByImageHtmlElement returns them,
                    // with no resolution against the page URL.
                    List<HtmlElement> picHes = picTd.GetElementsByTagName("img");
                    foreach(HtmlElement picHe in picHes)
                    {
                        HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(picHe);
                        data.AddPictureByHouseImage(image);
                    }
                }
            }
        }
    }
}
