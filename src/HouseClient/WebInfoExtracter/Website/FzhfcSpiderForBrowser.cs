/*
 * Extracts one listing's details from a detail page by cutting the text between fixed labels in
 * the raw HTML and passing each piece to PerDataExtracter or ClearHTML. GetSellData and
 * GetRentData both go through GetData(WebBrowser), which wraps the browser in a gb2312
 * CollectContext and fills this instance. The static overload fills any HouseData from an already
 * prepared context. Rent versus sale is decided from the page URL, and age, orientation and
 * description are read only when the context comes from a browser.
 */
using HouseClient;
using Openlab.Utils.Html;
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 
    /// 福州房产网
    /// </summary>   
    public class FzhfcSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sell and rent requests take the same path; the listing type is set later from the page
        /// URL.
        /// </summary>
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
            // Any URL containing 'rent' is recorded as rental; every other page, including
            // unrecognised ones, is recorded as a sale.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.RentData;
            }
            else
            {
                data.DataType = HouseDataType.SellData;
            }

            //所有信息的大部分
            string infoHtml = string.Empty;
            // The main block runs from the rental-details heading to the contact heading; sale
            // pages use a different heading, so the second start marker is tried when the first is
            // absent.
            if (!context.Html.TrySubString1("出租房源详情</li>", "交易联系方式</li>", out infoHtml))
            {
                context.Html.TrySubString1("出售房源详情</li>", "交易联系方式</li>", out infoHtml);
            }

            //价格
            string priceString = string.Empty;
            // Both price labels are checked; on a page with both, the value after '价格：' is parsed
            // last and wins.
            if (infoHtml.TrySubString1("租金：", "</ul>", out priceString))
            {
                PerDataExtracter.TryParsePrice(priceString, ref data);
            }

            if (infoHtml.TrySubString1("价格：", "</ul>", out priceString))
            {
                PerDataExtracter.TryParsePrice(priceString, ref data);
            }

            //面积
            string buildAreaString = string.Empty;
            if (infoHtml.TrySubString1("面积：", "</ul>", out buildAreaString))
            {
                PerDataExtracter.TryParseBuildArea(buildAreaString, ref data);
            }

            //户型，结构    <span>二室二厅二卫</span></li></ul> 
            string houseType1String = string.Empty;
            if (infoHtml.TrySubString1("结构：", "</ul>", out houseType1String))
            {
                PerDataExtracter.TryParseHouseType1(houseType1String, ref data);
            }

            //楼层                                           
            string floorString = string.Empty;
            int pFloor = 0;
            // The floor is cut at the first '楼' and must be a plain integer after ClearHTML;
            // otherwise ProFloor is left unchanged.
            if (infoHtml.TrySubString1("所在楼层：", "楼", out floorString))
            {
                floorString = floorString.ClearHTML();
                if (int.TryParse(floorString, out pFloor))
                {
                    data.HouseFloor.ProFloor = pFloor;
                }
            }

            if (infoHtml.TrySubString1("楼层总数：", "层", out floorString))
            {
                floorString = floorString.ClearHTML();
                if (int.TryParse(floorString, out pFloor))
                    data.HouseFloor.FloorNum = pFloor;
            }


            //装修类型
            string fitmentTypeString = string.Empty;
            if (infoHtml.TrySubString1("装修程度：", "</ul>", out fitmentTypeString))
            {
                data.FitmentType = fitmentTypeString.ClearHTML();
            }


            //位置
            string areaString = string.Empty;

            //商圈
            if (infoHtml.TrySubString1("方位：", "小区地段", out areaString))
            {
                data.Wymc = areaString.ClearHTML();
            }

            if (infoHtml.TrySubString1("地段：", "</ul>", out areaString))
            {
                data.Address = areaString.ClearHTML();
            }


            string customerDataHtml = string.Empty;
            // Contact details come from their own slice, from the contact heading to the
            // online-message heading, not from infoHtml.
            context.Html.TrySubString1("交易联系方式</li>", "在线留言咨询</li>", out customerDataHtml);

            //客户姓名
            string customerString = string.Empty;
            if (customerDataHtml.TrySubString1("人：", "手机号码", out customerString))
            {
                data.CustomerData.Customer = customerString.ClearHTML();
            }
            //客户电话
            if (customerDataHtml.TrySubString1("手机号码：", "</ul>", out customerString))
            {
                data.CustomerData.CustomerTel = customerString.ClearHTML();
            }

            // The landline label is a fallback read only when no mobile number was found.
            if (string.IsNullOrEmpty(data.CustomerData.CustomerTel))
            {
                if (customerDataHtml.TrySubString1("联系电话：", 5, "</li>", out customerString))
                {
                    data.CustomerData.CustomerTel = customerString.ClearHTML();
                }
            }

            //标题
            data.Title = data.Address + " " + data.FitmentType;

            // Year, orientation and description are read only for browser-backed contexts; other
            // callers get the fields above only.
            if (context.IsBrowser)
            {
                //年代
                string houseAgeString = string.Empty;
                if (infoHtml.TrySubString1("年份：", "每", out houseAgeString))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAgeString);
                }

                //朝向
                string oriString = string.Empty;
                // Orientation ends at whichever of two following labels is present, tried in this
                // order.
                if (infoHtml.TrySubString1("朝向：", "土地", out oriString))
                {
                    data.HouseOri = oriString.ClearHTML();
                }
                else if (infoHtml.TrySubString1("朝向：", "付款", out oriString))
                {
                    data.HouseOri = oriString.ClearHTML();
                }

                //文字描述
                string contentString = string.Empty;
                if (infoHtml.TrySubString1("备注说明：", "</ul>", out contentString))
                {
                    data.Content = contentString.ClearHTML();
                }
            }
        }
    }
}
