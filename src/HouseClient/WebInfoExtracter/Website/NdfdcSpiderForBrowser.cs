/*
 * Fills a HouseData from a 宁都房产网 detail page. As in the other browser extractors, both entry
 * points build a gb2312 context and call the static GetData. A response without a <body tag is
 * first replaced by the page its url= target points to. Rent or sale is decided by the 出租首页 text,
 * and each field is cut from the house_info block between labels. For browser contexts, pictures
 * are collected from the description div, then its images are removed to leave the description
 * HTML, so that order must be kept.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using HouseClient;

using Openlab.Utils.Html;
using HtmlDocument = Openlab.Utils.Html.HtmlDocument;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 宁都房产网 http://www.ndfdc.com/house/cs/
    /// 
    /// 房源页
    /// http://www.ndfdc.com/house/details/renttd/350700-367196.html
    /// 请求房源	
    //		请求租房源	http://www.ndfdc.com/house/ndfdczfc/cs/searchrentlist.asp
    //		请求购房源	http://www.ndfdc.com/house/ndfdczfc/cs/searchsalelist.asp
    /// </summary>
    public class NdfdcSpiderForBrowser : HouseData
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
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // Without <body, the response is treated as a redirect stub. The URL runs from url= to
            // the next quote. The downloaded page replaces both Html and HtmlDocument, so every
            // later read uses it.
            if (!FFHelper.ContainsString(context.Html, "<body"))
            {
                string url = string.Empty;
                FFHelper.TrySubString1(context.Html, "url=", "\"", out url);
                HousePostData postData = new HousePostData(context.Encoding, new HttpClient());
                context.Html = postData.DownloadString(url);
                context.HtmlDocument = HtmlDocument.Create(context.Html);
            }
            // A page containing 出租首页 is a rent listing. Any other page is treated as a sale.
            if (context.Html.Contains("出租首页"))
            {
                data.DataType = HouseDataType.RentData;
            }
            else
            {
                data.DataType = HouseDataType.SellData;
            }

            string title = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"pLR10\"", "</h1>", out title))
            {
                if (FFHelper.TrySubString1(title, "<h1>", "", out title))
                {
                    data.Title = FFHelper.ClearHTML(title);
                }
            }

            // 基本信息
            string info = string.Empty;
            FFHelper.TrySubString1(context.Html, "\"house_info\"", "\"de_pople\"", out info);

            // 价格
            string price = string.Empty;
            // The rent amount ends at 元 and the sale price at 万. The rent label is checked first.
            if (FFHelper.TrySubString1(info, "租金：", "元", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            else if (FFHelper.TrySubString1(info, "售价：", "万", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            // 建筑面积
            string area = string.Empty;
            // Area sits in the same 户型 row. The text up to 平米 is taken, and the last number in it
            // becomes BuildArea.
            if (FFHelper.TrySubString1(info, "户型：", "平米", out area))
            {
                data.BuildArea = FFHelper.SubLastFloatFromString(area);
            }

            // 户型
            string housetype = string.Empty;
            if (FFHelper.TrySubString1(info, "户型：", "</li>", out housetype))
            {
                // The layout row carries other values after '-', so only the part before the first
                // '-' is parsed as the house type.
                if (FFHelper.ContainsString(housetype, "-"))
                {
                    FFHelper.TrySubString1(housetype, "", "-", out housetype);
                }
                PerDataExtracter.TryParseHouseType1(housetype, ref data);
            }

            // 楼层
            string floor = string.Empty;
            if (FFHelper.TrySubString1(info, "类型：", "</li>", out floor))
            {
                // The 类型 row is split on '-' and only its first two parts are used. Each part is
                // parsed as a floor only when it contains 层. For example 'A-B层' passes just 'B层'.
                // If both parts qualify, the second is parsed after the first.
                string[] ss = floor.Split('-');
                if (ss.Length > 0)
                {
                    if (FFHelper.ContainsString(ss[0], "层"))
                    {
                        PerDataExtracter.TryParseHouseFloor(ss[0], ref data);
                    }
                }
                if (ss.Length > 1)
                {
                    if (FFHelper.ContainsString(ss[1], "层"))
                    {
                        PerDataExtracter.TryParseHouseFloor(ss[1], ref data);
                    }
                }
            }

            // 楼盘
            string name = string.Empty;
            if (FFHelper.TrySubString1(info, "位置：", "</li>", out name))
            {
                name = FFHelper.ClearHtmlAndStrings(name, "(房源相册)");
                // The location, with (房源相册) and markup removed, is split on '-'. The first part
                // becomes Wymc and the second AreaName. Empty parts are skipped and any further
                // parts are ignored.
                string[] ss = name.Split(new char[] {'-'}, StringSplitOptions.RemoveEmptyEntries);
                if (ss.Length > 0)
                {
                    data.Wymc = ss[0];
                }
                if (ss.Length > 1)
                {
                    data.AreaName = ss[1];
                }
            }

            // 详细地址
            if (FFHelper.TrySubString1(info, "地址：", "</li>", out name))
            {
                name = FFHelper.ClearHtmlAndStrings(name, "(地图)");
                data.Address = name;
            }

            // 联系方式
            string customer = string.Empty;
            // Only the contact name is read from the de_pople block. The phone comes from a
            // separate tel element.
            if (FFHelper.TrySubString1(context.Html, "\"de_pople\"", "\"clearfix", out customer))
            {
                string info1 = string.Empty;
                if (FFHelper.TrySubString1(customer, "姓名：", "</li>", out info1))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(info1);
                }
            }

            // 电话号码
            string telnumber = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"tel\"", "</p>", out telnumber))
            {
                // The captured text begins inside the tel element's opening tag. The part after
                // its first '>' is cleared and stored.
                if (FFHelper.TrySubString1(telnumber, ">", "", out telnumber))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(telnumber);
                }
            }

            if (context.IsBrowser)
            {

                // Only 整租 sets RentType to Entirely.
                if (info.Contains("整租"))
                {
                    data.RentData.RentType = RentType.Entirely;
                }

                // 装修
                string fitment = string.Empty;
                if (FFHelper.TrySubString1(info, "装修：", "</li>", out fitment))
                {
                    fitment = FFHelper.ClearHTML(fitment);
                    // The 装修 row mixes fitment and orientation separated by '-'. A part containing
                    // 装 becomes FitmentType. Otherwise a part with any of 东, 南, 西 or 北 becomes
                    // HouseOri. Later matching parts overwrite earlier ones.
                    string[] ss = fitment.Split(new char[] {'-'},StringSplitOptions.RemoveEmptyEntries);
                    foreach (string s in ss)
                    {
                        if (FFHelper.ContainsString(s, "装"))
                        {
                            data.FitmentType = s;
                        }
                        else
                        {
                            if (FFHelper.ContainsString(s, new string[] { "东", "南", "西", "北" }))
                            {
                                data.HouseOri = s;
                            }
                        }
                    }
                }

                // 房龄
                string year = string.Empty;
                if (FFHelper.TrySubString1(info, "房龄：", "</li>", out year))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(year);
                }

                // 配套设施
                string ss1 = string.Empty;
                if (FFHelper.TrySubString1(info, "配套：", "</li>", out ss1))
                {
                    // Facilities are split on single spaces, with no markup clearing, and appended
                    // to HouseHave.
                    data.RentData.HouseHave.AddRange(ss1.Split(' '));
                }

                // 图片节点
                HtmlElement fangyuanConRN = null;
                // Pictures are read here first because the next step removes the img elements from
                // this same div.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,
                    TryGetHEByTagEnum.Attribute,
                    "div", "FangyuanCon imageauto", ref fangyuanConRN))
                {
                    List<HtmlElement> ieCs = fangyuanConRN.GetElementsByTagName("img");
                    foreach (HtmlElement ie in ieCs)
                    {
                        data.AddPictureByHouseImage(PerDataExtracter.ParseHouseImageByImageHtmlElement(ie));
                    }
                }

                // ==================================================
                // 房源描述
                // 房源描述在图片节点脚下
                HtmlElement handle = null;
                // The div is looked up again and its img elements are removed. Its remaining HTML,
                // tags included, becomes Content.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument,
                    TryGetHEByTagEnum.Attribute,
                    "div", "FangyuanCon imageauto", ref handle))
                {
                    List<HtmlElement> ieCs = handle.GetElementsByTagName("img");
                    foreach (HtmlElement ie in ieCs)
                    {
                        ie.Remove();
                    }
                    data.Content = handle.HTML;
                }

            }


        }
    }
}
