/*
 * Extracts a listing's fields from a detail page into HouseData. The sale and rent overrides both
 * wrap the browser in a UTF-8 CollectContext and fill this object, while the static GetData
 * accepts any context and target. Fields are cut from the raw HTML as the text between marker
 * strings. Most come from the block starting at span-11 last, and contact details come from the
 * whole page. Fitment, orientation, age, description and pictures are read only when the context
 * is browser-backed.
 */
using System;
using System.Linq;
using System.Text;
using Openlab.Utils.Html;
using System.Windows.Forms;
using Openlab.Utils;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    public class NhaiduSpiderForBrowser : HouseData
    {
        #region Methods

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
            CollectContext context = new CollectContext(browser, Encoding.UTF8);

            GetData(context, this);
        }

        /// <summary>
        /// 用WebBrowser抓取资料的共有方法
        /// </summary>
        /// <param name="context"></param>
        /// <param name="data"></param>
        public static void GetData(CollectContext context, HouseData data)
        {
            // Rent or sale is decided from the URL alone: any URL containing "rent" counts as
            // rent, and every other URL counts as sale.
            if (context.PageUrl.ContainsString("rent"))
            {
                data.DataType = HouseDataType.RentData;
            }
            else
            {
                data.DataType = HouseDataType.SellData;
            }
            
            // Falls back to the whole page when the span-11 last block is not found, so the later
            // lookups still have text to search.
            string tmpStr = context.Html;
            string slice;
            if (context.Html.TrySubString1("span-11 last", "</table>", out slice))
            {
                tmpStr = slice;
            }
            //标题
            string title = string.Empty;
            string wymc = string.Empty;
            // The h1 text is read as [name]rest. The bracketed part becomes Wymc, and everything
            // after the first ] becomes the title. With no ], the title is left unset.
            if (tmpStr.TrySubString1("<h1", "</h1>", out title))
            {
                if (title.TrySubString1("[", "]", out wymc))
                {
                    data.Wymc = wymc.ClearHTML();
                }
                if (title.TrySubString1("]", "", out title))
                {
                    data.Title = title.ClearHTML();
                }
            }

            //价格
            string price = string.Empty;
            // The markers are only the tail of each label plus a full-width colon. Both price
            // forms are tried, the 价： one after the 金： one.
            if (tmpStr.TrySubString1("金：", "</td>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            if (tmpStr.TrySubString1("价：", "</td>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }

            //面积
            string buildArea = string.Empty;
            if (tmpStr.TrySubString1("积：", "</td>", out buildArea))
            {
                PerDataExtracter.TryParseBuildArea(buildArea, ref data);
            }

            //户型
            string houseType = string.Empty;
            if (tmpStr.TrySubString1("型：", "</td>", out houseType))
            {
                PerDataExtracter.TryParseHouseType1(houseType, ref data);
            }

            //楼层
            string floorStr = string.Empty;
            // For text like 第5层共18层, the digits between 第 and 层 go to ProFloor (5) and those
            // between 共 and 层 go to FloorNum (18). A failed int.TryParse writes 0.
            if (tmpStr.TrySubString1("楼层：", "</td>", out floorStr))
            {
                string floorNum = string.Empty;
                if (floorStr.TrySubString1("第", "层", out floorNum))
                {
                    int.TryParse(floorNum, out data.HouseFloor.ProFloor);
                }

                if (floorStr.TrySubString1("共", "层", out floorNum))
                {
                    int.TryParse(floorNum, out data.HouseFloor.FloorNum);
                }
            }

            //小区/地址
            string areaName = string.Empty;
            string address = string.Empty;
            string areaStr = string.Empty;

            if (tmpStr.TrySubString1("小区：", "</td>", out areaStr))
            {
                areaStr = areaStr.ClearHTML();

                // A bracketed suffix after the estate name is cut off, so "Garden[East]" becomes
                // "Garden".
                if (areaStr.Contains("["))
                {
                    areaStr.TrySubString1("", "[", out areaStr);
                }

                data.AreaName = areaStr;
            }

            if (tmpStr.TrySubString1("址：", "</td>", out areaStr))
            {
                areaStr = areaStr.ClearHTML();
                data.Address = areaStr;
            }

            //联系人
            string customer = string.Empty;
            // Contact name and phone are searched in the full page, not the sliced block. Quote,
            // angle-bracket, parenthesis and 房东 fragments around the name are stripped.
            if (context.Html.TrySubString1("authorName", "<", out customer))
            {
                data.CustomerData.Customer = customer.ClearHtmlAndStrings("\"", ">", "(", "房东", ")");
            }

            //联系电话
            string tel = string.Empty;
            if (context.Html.TrySubString1("联系电话：", "</td>", out tel))
            {
                data.CustomerData.CustomerTel = tel.ClearHTML();
            }

            // The fields below are filled only for a browser-backed context; any other context
            // leaves them unset.
            if (context.IsBrowser)
            {
                //装修
                string fitment = string.Empty;
                if (tmpStr.TrySubString1("装修：", "</td>", out fitment))
                {
                    data.FitmentType = fitment.ClearHTML();
                }

                //朝向
                string hori = string.Empty;
                if (tmpStr.TrySubString1("朝向：", "</td>", out hori))
                {
                    data.HouseOri = hori.ClearHTML();
                }

                //建成年代
                string houseAge = string.Empty;
                if (tmpStr.TrySubString1("建筑年代：", "</td>", out houseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAge);
                }

                //房屋描述
                string des = null;
                // The description is the HTML after the opening tag of the first div following the
                // 房源介绍 heading, up to the next script tag. It is stored without stripping.
                if (context.Html.TrySubString1(">房源介绍<", "<script", out des))
                {
                    if (des.TrySubString1("<div", "", out des))
                    {
                        if (des.TrySubString1(">", "", out des))
                        {
                            data.Content = des;
                        }
                    }
                }

                //房源图片
                HtmlElement elePic = context.HtmlDocument.GetElementById("oldhousePic");

                // oldhousePic is tried first and renthousePic second. If neither exists, no
                // pictures are added.
                if (elePic == null)
                {
                    elePic = context.HtmlDocument.GetElementById("renthousePic");
                }

                if (elePic != null)
                {
                    foreach (HtmlElement eleImg in elePic.GetElementsByTagName("img"))
                    {
                        data.AddPictureByHouseImage(PerDataExtracter.ParseHouseImageByImageHtmlElement(eleImg));
                    }
                }
            }
        }

        #endregion Methods
    }
}
