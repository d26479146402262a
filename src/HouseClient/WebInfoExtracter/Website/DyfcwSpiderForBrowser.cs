/*
 * Fills a HouseData from a 德阳房产网 listing page by cutting pieces of the page HTML between fixed
 * text markers and handing them to the shared FFHelper and PerDataExtracter parsers. GetSellData
 * and GetRentData both run the same GetData. It wraps the browser in a gb2312 CollectContext and
 * calls the static GetData. Sale or rent is then decided by the page's price label, not by which
 * entry point ran. Title, price, area, layout, floor, location, address and contact are always
 * attempted. Rent type, fitment, orientation, facilities, description and pictures are read only
 * when the context reports IsBrowser.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using HouseClient;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 德阳房产网 http://www.dyfcw.cn/
    /// 
    /// 房源页
    // http://www.dyfcw.cn/fyDetail.aspx?ModelType=Sell&InfoType=Old&ID=36103
    // 请求房源	http://www.dyfcw.cn/fyDetail.aspx?ModelType=Sell&InfoType=Old&ID=20465 //(房源页)
    /// </summary>
    public class DyfcwSpiderForBrowser : HouseData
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
            // The page is read as gb2312, and the Chinese markers below are matched against the
            // text decoded this way.
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        /// <summary>
        /// Static, and it writes into the given HouseData rather than this, so it can run with any
        /// CollectContext and target. Each field is set only when its markers are found, so a
        /// missing label leaves that field as it was.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            string title = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"pLR10\"", "</h1>", out title))
            {
                // The first cut starts at the pLR10 class attribute. Cutting again at <h1> drops
                // the rest of that opening markup before tags are cleared.
                if (FFHelper.TrySubString1(title, "<h1>", "", out title))
                {
                    data.Title = FFHelper.ClearHTML(title);
                }
            }

            // 基本信息
            string info = string.Empty;
            // The block from house_info up to de_pople holds the labelled fields read below. The
            // contact block later starts at the same de_pople marker.
            FFHelper.TrySubString1(context.Html, "\"house_info\"", "\"de_pople\"", out info);

            // 价格
            string price = string.Empty;
            // The rent label is tried first. A page with 租金 becomes RentData, otherwise 售价 makes
            // it SellData. A page with neither keeps its previous DataType and price.
            if (FFHelper.TrySubString1(info, "租金：", "</span>", out price))
            {
                data.DataType = HouseDataType.RentData;
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            else if (FFHelper.TrySubString1(info, "售价：", "</span>", out price))
            {
                data.DataType = HouseDataType.SellData;
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            // 建筑面积
            string area = string.Empty;
            // The area value is taken up to the 户型 label, so this relies on area coming before the
            // house type in the block.
            if (FFHelper.TrySubString1(info, "面积：", "户型", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            // 户型
            string housetype = string.Empty;
            if (FFHelper.TrySubString1(info, "户型：", "</tr>", out housetype))
            {
                PerDataExtracter.TryParseHouseType1(housetype, ref data);
            }

            // 楼层
            string floor = string.Empty;
            if (FFHelper.TrySubString1(info, "楼层：", "</tr>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }

            // 楼盘
            string content = string.Empty;
            // The region, community and address rows are looked up only inside the table that
            // starts at 联系时请告知.
            FFHelper.TrySubString1(context.Html, "联系时请告知", "</table>", out content);
            string name = string.Empty;
            if (FFHelper.TrySubString1(content, "区域：", 5, "</td>", out name))
            {
                // Non-breaking spaces become '-' so the region can be split after tags are
                // cleared. For example 'A&nbsp;B' gives Wymc 'A' and CommName 'B'. Empty parts are
                // dropped and parts after the second are ignored.
                name = name.Replace("&nbsp;", "-");
                name = FFHelper.ClearHTML(name);
                string[] ss = name.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                if (ss.Length > 0)
                {
                    data.Wymc = ss[0];
                }
                if (ss.Length > 1)
                {
                    data.CommName = ss[1];
                }
            }

            // 小区
            if (FFHelper.TrySubString1(content, "小区：", "</tr>", out name))
            {
                // Everything from the first '(' on is cut off before the name is stored as
                // AreaName.
                if (name.Contains("("))
                {
                    FFHelper.TrySubString1(name, "", "(", out name);
                }
                data.AreaName = FFHelper.ClearHTML(name);
            }

            // 详细地址
            if (FFHelper.TrySubString1(content, "地址：", "</tr>", out name))
            {
                // The literal text (地图) is removed together with the markup.
                name = FFHelper.ClearHtmlAndStrings(name, "(地图)");
                data.Address = name;
            }

            // 联系方式
            string noneedclear = string.Empty;
            // Name and phone are read only inside this de_pople block, and each ends at its list
            // item.
            if (FFHelper.TrySubString1(context.Html, "\"de_pople\"", "\"clearfix", out noneedclear))
            {
                string info1 = string.Empty;
                if (FFHelper.TrySubString1(noneedclear, "姓名：", "</li>", out info1))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(info1);
                }
                if (FFHelper.TrySubString1(noneedclear, "电话：", "</li>", out info1))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(info1); 
                }
            }

            if (context.IsBrowser)
            {
                // Only 整租 sets RentType to Entirely. Otherwise RentType is left untouched.
                if (info.Contains("整租"))
                {
                    data.RentData.RentType = RentType.Entirely;
                }

                // 装修
                string fitment = string.Empty;
                // Fitment is read up to the 楼层 label, so it relies on the floor row following it.
                if (FFHelper.TrySubString1(info, "装修：", "楼层", out fitment))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitment);
                }

                // 朝向
                string ss = string.Empty;
                if (FFHelper.TrySubString1(info, "朝向：", "</tr>", out ss))
                {
                    data.HouseOri = FFHelper.ClearHTML(ss);
                }

                // 配套设施
                string sss = string.Empty;
                if (FFHelper.TrySubString1(info, "配套：", "</tr>", out sss))
                {
                    // Markup is cleared and empty entries are dropped when splitting on spaces.
                    sss = FFHelper.ClearHTML(sss);
                    // AddRange appends, so entries already in HouseHave are kept.
                    data.RentData.HouseHave.AddRange(sss.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                }

                // 房源描述
                string ss1 = null;
                if (FFHelper.TrySubString1(context.Html, "\"FangyuanCon imageauto\"", "</div>", out ss1))
                {
                    // The piece starts inside the description div's opening tag. Cutting after the
                    // first '>' skips the rest of that tag.
                    if (FFHelper.TrySubString1(ss1, ">", "", out ss1))
                    {
                        data.Content = FFHelper.ClearHTML(ss1);
                    }
                }

                // 图片节点
                HtmlElement fangyuanConRN = null;
                // The same description div is found in the parsed document. Each img element under
                // it is turned into a house image and added to the pictures.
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



            }
        }
    }
}
