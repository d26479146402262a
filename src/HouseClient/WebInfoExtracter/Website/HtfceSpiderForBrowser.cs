/*
 * Fills a HouseData from a 桓台房产网 detail page. Both browser entry points call GetData, which builds
 * a gb2312 context and hands off to the static GetData. Rent or sale is set from the page URL.
 * Each field is then cut from the detail section or the contact section between fixed Chinese
 * labels. The title is built from the address and fitment read earlier, so those two must be
 * extracted first. Build year, orientation and remarks are read only for browser contexts.
 */
using System;
using System.Text;
using System.Windows.Forms;

using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 桓台房产网 http://www.htfce.com/
    /// 
    //请求房源	
    //租房	http://www.htfce.com/more.aspx?utype=3
    //出售房	http://www.htfce.com/more.aspx?utype=4
    /// </summary>
    public class HtfceSpiderForBrowser : HouseData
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
            // Any URL containing 'rent' is taken as a rent page. Every other URL becomes a sale.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.RentData;
            }
            else
            {
                data.DataType = HouseDataType.SellData;
            }


            string detail = string.Empty;
            // The detail section runs up to the contact heading. It starts at the rent heading, or
            // at the sale heading when the rent one is absent.
            if (!FFHelper.TrySubString1(context.Html, "出租房源详情</li>", "交易联系方式</li>", out detail))
            {
                FFHelper.TrySubString1(context.Html, "出售房源详情</li>", "交易联系方式</li>", out detail);
            }

            // 价格
            string price = string.Empty;
            // The two price labels are tried separately, not as alternatives. If a page had both,
            // the 价格 value would be parsed last.
            if (FFHelper.TrySubString1(detail, "租金：", "</ul>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            if (FFHelper.TrySubString1(detail, "价格：", "</ul>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            // 建筑面积
            string area = string.Empty;
            if (FFHelper.TrySubString1(detail, "面积：", "</ul>", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            // 户型
            string housetype = string.Empty;
            if (FFHelper.TrySubString1(detail, "结构：", "</ul>", out housetype))
            {
                PerDataExtracter.TryParseHouseType1(housetype, ref data);
            }


            // 楼层
            string floor = string.Empty;
            int tappro = 0;
            // The floor text runs up to 楼, is cleared of tags and must parse as a whole number.
            // For example '5' sets ProFloor to 5, and anything else leaves the floor unchanged.
            // tappro is reused for the total floor count.
            if (FFHelper.TrySubString1(detail, "所在楼层：", "楼", out floor))
            {
                floor = FFHelper.ClearHTML(floor);
                if (int.TryParse(floor, out tappro))
                {
                    data.HouseFloor.ProFloor = tappro;
                }
            }
            if (FFHelper.TrySubString1(detail, "楼层总数：", "层", out floor))
            {
                floor = FFHelper.ClearHTML(floor);
                if (int.TryParse(floor, out tappro))
                {
                    data.HouseFloor.FloorNum = tappro;
                }
            }

            // 装修
            string fitment = string.Empty;
            if (FFHelper.TrySubString1(detail, "装修程度：", "</ul>", out fitment))
            {
                data.FitmentType = FFHelper.ClearHTML(fitment);
            }

            string location = string.Empty;

            // 楼盘
            data.Wymc = "桓台";
            if (FFHelper.TrySubString1(detail, "方位：", "小区地段", out location))
            {
                data.CommName = FFHelper.ClearHTML(location);
            }

            // 详细地址
            if (FFHelper.TrySubString1(detail, "地段：", "</ul>", out location))
            {
                data.Address = FFHelper.ClearHTML(location);
            }

            // 联系方式
            string undoClear1 = string.Empty;
            FFHelper.TrySubString1(context.Html, "交易联系方式</li>", "在线留言咨询</li>", out undoClear1);

            string info1 = string.Empty;
            // The contact name runs from the label ending in 人： up to 手机号码. The phone runs from
            // 手机号码： to the end of the list.
            if (FFHelper.TrySubString1(undoClear1, "人：", "手机号码", out info1))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(info1);
            }
            if (FFHelper.TrySubString1(undoClear1, "手机号码：", "</ul>", out info1))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(info1);
            }

            // 房源标题
            data.Title = data.Address + " " + data.FitmentType;


            // ========浏览器运行的数据========
            if (context.IsBrowser)
            {
                // 房龄
                string year = string.Empty;
                // The build year text runs up to 每 and is turned into HouseAge by ParseHouseYear.
                if (FFHelper.TrySubString1(detail, "年份：", "每", out year))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(year);
                }

                // 朝向
                string ori = string.Empty;
                // Orientation normally ends at the 土地 label. When that cut fails, 付款 is tried as
                // the end marker.
                if (FFHelper.TrySubString1(detail, "朝向：", "土地", out ori))
                {
                    data.HouseOri = FFHelper.ClearHTML(ori);
                }
                else
                {
                    if (FFHelper.TrySubString1(detail, "朝向：", "付款", out ori))
                    {
                        data.HouseOri = FFHelper.ClearHTML(ori);
                    }
                }

                // 详细信息
                string remark = string.Empty;
                // The remarks are cleared of tags and stored as the description.
                if (FFHelper.TrySubString1(detail, "备注说明：", "</ul>", out remark))
                {
                    data.Content  = FFHelper.ClearHTML(remark);
                }

            }
        }
    }
}
