/*
 * Parses a house listing page that comes in one of two layouts. The static GetData sends a page
 * holding a quoted "Content" marker to GetData1, and any other page to GetData2. Each parser cuts
 * a listing block out of the page, reads fields from it by label, and sets DataType from the price
 * label it finds; sale prices are divided by 10000. Contact data is read from the whole page. Age,
 * orientation and description are read only when the context reports a browser, and in GetData2 so
 * are fitment and facilities. The browser overrides build a GB2312 context and parse into the
 * object itself.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils.Html;
namespace HouseClient.WebInfoExtracter.Website
{
    //http://www.0570fc.com/index.aspx

    public class P0570fcSpiderForBrowser : HouseData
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
            // The pages are decoded as GB2312, and this must match the page for the Chinese labels
            // below to be found.
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // This is a plain text search for the quoted class name, so any quoted "Content"
            // anywhere on the page selects the first layout.
            if (FFHelper.ContainsString(context.Html, @"""Content"""))
            {
                GetData1(context, data);
            }
            else
            {
                GetData2(context, data);
            }
        }

        public static void GetData1(CollectContext context, HouseData data)
        {
            #region 先取出房源信息区域，从那里开始取数据是安全的
            string topNavHtml = string.Empty;
            // The block runs from the "Content" marker to the "dp_xxsm" marker. Its return value
            // is not checked.
            FFHelper.TrySubString1(context.Html, @"""Content""", @"""dp_xxsm""", out topNavHtml);
            #endregion

            #region 1. title
            string title = string.Empty;
            if (FFHelper.TrySubString1(topNavHtml, @"<h1>", "</h1>", out title))
            {
                data.Title = FFHelper.ClearHTML(title);
            }
            #endregion

            #region 2. 价格
            string priceStr = string.Empty;
            // Both price labels are tested, without an else. When a page holds both, the 报价：
            // branch runs last, and its Sell type and price win.
            if (FFHelper.TrySubString1(topNavHtml, "租金：", "元", out priceStr))
            {
                data.DataType = HouseDataType.Rent;
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }
            if (FFHelper.TrySubString1(topNavHtml, "报价：", "元", out priceStr))
            {
                data.DataType = HouseDataType.Sell;
                PerDataExtracter.TryParsePrice(priceStr, ref data);
                // Sale prices are divided by 10000, so a parsed price of 850000 becomes 85.
                data.Price = data.Price / 10000.0f;
            }
            #endregion

            #region 3. 建筑面积
            string buildAreaStr = string.Empty;
            // The area is cut before 平.
            if (FFHelper.TrySubString1(topNavHtml, "建筑面积：", "平", out buildAreaStr))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaStr, ref data);
            }
            #endregion

            #region 5. 户型
            string houseTypeStr = string.Empty;
            // The house type ends at the next closing tag of any kind.
            if (FFHelper.TrySubString1(topNavHtml, "房型结构：", "</", out houseTypeStr))
            {
                PerDataExtracter.TryParseHouseType1(houseTypeStr, ref data);
            }
            #endregion

            #region 8. 楼层
            string localInfoStr = string.Empty;
            if (FFHelper.TrySubString1(topNavHtml, "楼层：", "<", out localInfoStr))
            {
                PerDataExtracter.TryParseHouseFloor(localInfoStr, ref data);
            }
            #endregion

            #region 11. 装修情况
            string fitmentTypeStr = string.Empty;
            // In this layout, fitment is read outside the browser-only section, unlike in
            // GetData2.
            if (FFHelper.TrySubString1(topNavHtml, "装修情况：", "<", out fitmentTypeStr))
            {
                data.FitmentType = FFHelper.ClearHTML(fitmentTypeStr);
            }
            #endregion

            #region 9. 小区，地址
            string str = String.Empty;
            if (FFHelper.TrySubString1(topNavHtml, "区域：", "<", out str))
            {
                data.Wymc = FFHelper.ClearHTML(str);
            }
            if (FFHelper.TrySubString1(topNavHtml, "所在小区：", "<", out str))
            {
                data.AreaName = FFHelper.ClearHTML(str);
            }
            if (FFHelper.TrySubString1(topNavHtml, "所在地址：", "<", out str))
            {
                data.Address = FFHelper.ClearHTML(str);
            }
            #endregion

            #region 消息人
            string customer = string.Empty;
            // The contact name is the text between 该房源由 and 发布, searched anywhere on the page.
            if (FFHelper.TrySubString1(context.Html, @"该房源由", "发布", out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }
            #endregion

            #region 消息联系方式
            string customerTel = string.Empty;
            // When the 咨询电话： label is missing, a phone is taken only from pages that contain the
            // delegation notice below. That phone is read after 请联系电话： and stored with a "委托:"
            // prefix in front of the cleaned number.
            if (FFHelper.TrySubString1(context.Html, "咨询电话：", "<", out customerTel))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel);
            }
            else
            {
                if (FFHelper.ContainsString(context.Html, "该房源已委托衢州房产网出售"))
                {
                    if (FFHelper.TrySubString1(context.Html, "请联系电话：", "<", out customerTel))
                    {
                        data.CustomerData.CustomerTel = "委托:" + FFHelper.ClearHTML(customerTel);
                    }
                }
            }
            #endregion

            #region 第二部分，取更详细信息
            if (context.IsBrowser)
            {
                #region 12. 房龄
                string houseAgeStr = string.Empty;
                if (FFHelper.TrySubString1(topNavHtml, "建成年代：", "<", out houseAgeStr))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAgeStr);
                }
                #endregion

                #region 16. 朝向
                string houseOriStr = string.Empty;
                if (FFHelper.TrySubString1(topNavHtml, "朝向：", "<", out houseOriStr))
                {
                    data.HouseOri = FFHelper.ClearHTML(houseOriStr);
                }
                #endregion

                #region 17. 房屋描述
                string divStr = null;
                // The description runs from the "connitem" marker to the next "<div". The text is
                // then taken after the first '>', which drops the rest of the opening tag.
                if (FFHelper.TrySubString1(context.Html, @"""connitem""", "<div", out divStr))
                {
                    if (FFHelper.TrySubString1(divStr, ">", "", out divStr))
                    {
                        data.Content = FFHelper.ClearHTML(divStr);
                    }
                }
                #endregion
            }
            #endregion
        }


        public static void GetData2(CollectContext context, HouseData data)
        {
            #region 先取出房源信息区域，从那里开始取数据是安全的
            string topNavHtml = string.Empty;
            // This layout uses different markers for the listing block: from "conn" to "msconnf".
            FFHelper.TrySubString1(context.Html, @"""conn""", @"""msconnf""", out topNavHtml);
            #endregion

            #region 1. title
            string title = string.Empty;
            // The title is searched in the whole page, and the first quoted "title" marker is
            // used. The second cut keeps the text after that tag's '>'.
            if (FFHelper.TrySubString1(context.Html, @"""title""", "<", out title))
            {
                if (FFHelper.TrySubString1(title, ">", "", out title))
                {
                    data.Title = FFHelper.ClearHTML(title);
                }
            }
            #endregion

            #region 2. 价格
            string priceStr = string.Empty;
            // As in GetData1, a 价格： label found after 租金： overrides both the type and the price,
            // and sale prices are divided by 10000.
            if (FFHelper.TrySubString1(topNavHtml, "租金：", "元", out priceStr))
            {
                data.DataType = HouseDataType.Rent;
                PerDataExtracter.TryParsePrice(priceStr, ref data);
            }
            if (FFHelper.TrySubString1(topNavHtml, "价格：", "元", out priceStr))
            {
                data.DataType = HouseDataType.Sell;
                PerDataExtracter.TryParsePrice(priceStr, ref data);
                data.Price = data.Price / 10000.0f;
            }
            #endregion

            #region 3. 建筑面积
            string buildAreaStr = string.Empty;
            if (FFHelper.TrySubString1(topNavHtml, "建筑面积：", "平", out buildAreaStr))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaStr, ref data);
            }
            #endregion

            #region 5. 户型
            string houseTypeStr = string.Empty;
            // The house type ends at the closing </td> of its cell.
            if (FFHelper.TrySubString1(topNavHtml, "房型：", "</td>", out houseTypeStr))
            {
                PerDataExtracter.TryParseHouseType1(houseTypeStr, ref data);
            }
            #endregion

            #region 8. 楼层
            string localInfoStr = string.Empty;
            if (FFHelper.TrySubString1(topNavHtml, "楼层：", "<", out localInfoStr))
            {
                PerDataExtracter.TryParseHouseFloor(localInfoStr, ref data);
            }
            #endregion

            #region 9. 小区，地址
            string str = String.Empty;
            if (FFHelper.TrySubString1(topNavHtml, "区域：", "<", out str))
            {
                data.Wymc = FFHelper.ClearHTML(str);
            }
            if (FFHelper.TrySubString1(topNavHtml, "小区名称：", "<", out str))
            {
                data.AreaName = FFHelper.ClearHTML(str);
            }
            if (FFHelper.TrySubString1(topNavHtml, "具体地址：", "<", out str))
            {
                data.Address = FFHelper.ClearHTML(str);
            }
            #endregion

            #region 消息人及联系方式
            string divStr = string.Empty;
            // The name and phone are both searched only inside the "serviceinfo" block, up to its
            // first </div>.
            if (FFHelper.TrySubString1(context.Html, @"""serviceinfo""", "</div>", out divStr))
            {
                string customer = string.Empty;
                if (FFHelper.TrySubString1(divStr, "联系人：","<", out customer))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                }

                string customerTel = string.Empty;
                // The phone sits inside a font element after 联系电话. The cuts move past "<font" and
                // then past that tag's '>', so only its inner text remains.
                if (FFHelper.TrySubString1(divStr, "联系电话", "</font>", out customerTel))
                {
                    if (FFHelper.TrySubString1(customerTel, "<font", "", out customerTel))
                    {
                        if (FFHelper.TrySubString1(customerTel, ">", "", out customerTel))
                        {
                            data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel);
                        }
                    }
                }
            }
            #endregion

            #region 第二部分，取更详细信息
            if (context.IsBrowser)
            {
                #region 12. 房龄
                string houseAgeStr = string.Empty;
                if (FFHelper.TrySubString1(topNavHtml, "年代：", "<", out houseAgeStr))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAgeStr);
                }
                #endregion

                #region 16. 朝向
                string houseOriStr = string.Empty;
                if (FFHelper.TrySubString1(topNavHtml, "朝向：", "<", out houseOriStr))
                {
                    data.HouseOri = FFHelper.ClearHTML(houseOriStr);
                }
                #endregion

                #region 装修情况
                string fitmentTypeStr = string.Empty;
                if (FFHelper.TrySubString1(topNavHtml, "装修情况：", "<", out fitmentTypeStr))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitmentTypeStr);
                }
                #endregion

                #region 配套设施
                string configureStr = string.Empty;
                // The facilities are split on '/', so "空调/热水器" adds two entries to
                // RentData.HouseHave. A trailing '/' adds an empty entry.
                if (FFHelper.TrySubString1(topNavHtml, "配套设施：", "</", out configureStr))
                {
                    configureStr = FFHelper.ClearHTML(configureStr);
                    data.RentData.HouseHave.AddRange(configureStr.Split('/'));
                }
                #endregion

                #region 17. 房屋描述
                string divStr1 = null;
                // The description is read the same way as in GetData1.
                if (FFHelper.TrySubString1(context.Html, @"""connitem""", "<div", out divStr1))
                {
                    if (FFHelper.TrySubString1(divStr1, ">", "", out divStr1))
                    {
                        data.Content = FFHelper.ClearHTML(divStr1);
                    }
                }
                #endregion
            }
            #endregion
        }

    }
}
