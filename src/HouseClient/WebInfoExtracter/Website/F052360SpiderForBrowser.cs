/*
 * Scrapes one house listing page, decoded as gb2312, into a HouseData object. The sell and rent
 * overrides both call the instance GetData. That method wraps the browser in a CollectContext and
 * passes it, with this object as the target, to the static GetData, which can also fill any other
 * HouseData. The listing kind comes from the page URL. Most fields are cut from the block between
 * the "d_main" and "d_description" markers. Fitment, orientation, build year and description are
 * read only when the context reports a browser source.
 */
using HouseClient;
using System;
using System.Text;
using System.Windows.Forms;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    // ReSharper disable once InconsistentNaming
    public class F052360SpiderForBrowser : HouseData
    {
        public override void GetSellData(WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetRentData(WebBrowser browser)
        {
            GetData(browser);
        }

        public void GetData(WebBrowser browser)
        {
            // The page is decoded as gb2312 so that the Chinese labels used as cut markers below
            // can be found in the text.
            var context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // Any URL containing "chuzu" marks a rental; every other URL is treated as a sale.
            if (context.PageUrl.Contains("chuzu"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            string divPlContent = string.Empty;
            // The success flag is ignored here. The field lookups below search only this block,
            // while the title and phone number are taken from the whole page.
            FFHelper.TrySubString1(context.Html, "\"d_main\"", "\"d_description\"", out divPlContent);


            string tempStr = string.Empty;
            //标题
            if (FFHelper.TrySubString1(context.Html, "<h1>", "</h1>", out tempStr))
            {
                data.Title = FFHelper.ClearHTML(tempStr);
            }

            #region 价格
            string price = string.Empty;
            if (FFHelper.TrySubString1(divPlContent, "格：", "</b>", out price))
            {
                // Prices carry the 万 unit, so only the text before it is passed on; for example,
                // "85万" is reduced to "85" before TryParsePrice sees it.
                if (price.Contains("万"))
                {
                    FFHelper.TrySubString1(price, "", "万", out price);
                }
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            #endregion

            #region 建筑面积
            string buildArea = string.Empty;
            if (FFHelper.TrySubString1(divPlContent, "积：", "</dd>", out buildArea))
            {
                data.BuildArea = FFHelper.SubLastIntFromString(buildArea, "㎡");
            }
            #endregion

            #region 户型
            string houseType = string.Empty;
            if (FFHelper.TrySubString1(divPlContent, "型：", "</dd>", out houseType))
            {
                PerDataExtracter.TryParseHouseType2(houseType, ref data);
            }
            #endregion

            #region 楼层 共2层
            string housefloor = string.Empty;
            if (FFHelper.TrySubString1(divPlContent, "楼层：", "</dd>", out housefloor))
            {
                // The 楼 character is stripped before floor parsing, so a value such as "3楼"
                // reaches TryParseHouseFloor as "3".
                housefloor = FFHelper.ClearStrings(housefloor, "楼");
                PerDataExtracter.TryParseHouseFloor(housefloor, ref data);
            }
            #endregion

            #region 小区名称
            string Name = string.Empty;
            // Wymc gets this fixed value for every page, whether or not the estate name is found.
            data.Wymc = "辛集";
            if (FFHelper.TrySubString1(divPlContent, "小区：", "</dd>", out Name))
            {
                data.AreaName = FFHelper.ClearHTML(Name);

            }
            #endregion

            #region 小区地址
            // The Name variable is reused here. The address lookup runs whether or not the estate
            // name was found.
            if (FFHelper.TrySubString1(divPlContent, "址：", "</dd>", out Name))
            {
                data.Address = FFHelper.ClearHTML(Name);

            }
            #endregion

            #region 经纪人
            string customer = string.Empty;
            if (FFHelper.TrySubString1(divPlContent, "人：", "</dd>", out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }
            #endregion

            #region 联系电话
            string CustomerTel = string.Empty;
            // The phone number is cut from the full page, as the text between "Tel = '" and the
            // next single quote, not from the listing block.
            if (FFHelper.TrySubString1(context.Html, "Tel = '", "'", out CustomerTel))
            {
                data.CustomerData.CustomerTel = CustomerTel;
            }
            #endregion

            //以下为完整抓取数据
            if (context.IsBrowser)
            {
                #region 装修阶段
                string tmp = string.Empty;
                // The 年份 field holds the build year followed by the fitment stage in full-width
                // parentheses. This region keeps the part inside the parentheses, and the
                // build-year region below keeps the text before "（".
                if (FFHelper.TrySubString1(divPlContent, "年份：", "</dd>", out tmp))
                {
                    if (FFHelper.TrySubString1(tmp, "（", "）", out tmp))
                    {
                        data.FitmentType = FFHelper.ClearHTML(tmp);
                    }
                }
                #endregion

                #region 朝向
                string housedir = string.Empty;
                if (FFHelper.TrySubString1(divPlContent, "朝向：", "</dd>", out housedir))
                {
                    data.HouseOri = FFHelper.ClearHTML(housedir);
                }
                #endregion

                #region 建成年代
                string HouseAge = string.Empty;
                if (FFHelper.TrySubString1(divPlContent, "年份：", "（", out HouseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(HouseAge);
                }
                #endregion


                #region 描述

                // Counts div elements whose class is d_description. Only the second one is used,
                // and the HTML of the p element returned by TryGetTopHtmlElement is stored as is,
                // markup included.
                int indexDiv = 0;
                foreach (var element in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    if (FFHelper.EqualsString(element.CssClass, "d_description"))
                    {
                        indexDiv++;
                        if (indexDiv == 2)
                        {
                            HtmlElement pelement = null;
                            if (OpenlabHtmlHelper.TryGetTopHtmlElement(element, "p", ref pelement))
                            {
                                data.Content = pelement.HTML;
                            }
                            // The loop stops at the second match whether or not a p element was
                            // found.
                            break;
                        }

                    }
                }
                #endregion

            }
        }

    }
}
