/*
 * Parses a listing detail page that comes in two layouts. The sale and rent browser overrides both
 * call GetData(browser), which wraps the WebBrowser in a gb2312 CollectContext and passes it to
 * the static GetData. That method sets the data type from the page URL, then picks GetData1 when
 * the HTML contains the quoted "title" marker and GetData2 otherwise. Both parsers cut fields
 * between fixed text labels into the shared HouseData, write a placeholder when contact data is
 * hidden, and read decoration, notes and images only for browser contexts.
 */
using System;
using System.Text;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    public class Fw0579SpiderForBrowser : HouseData
    {
        #region IHouseData 成员

        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        #endregion

        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            // A URL containing "rent" marks rent data; every other URL marks sale, before either
            // layout parser runs.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.RentData;
            }
            else
            {
                data.DataType = HouseDataType.SellData;
            }

            // The quoted "title" attribute is the only signal used to choose the layout; its
            // absence sends the page to GetData2.
            if (FFHelper.ContainsString(context.Html, "\"title\""))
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
            string reString = context.Html;

            string tempStr = string.Empty;

            //标题
            if (FFHelper.TrySubString1(reString, "\"title\"", "</h1>", out tempStr))
            {
                if (FFHelper.TrySubString1(tempStr, ":", "", out tempStr))
                {
                    data.Title = tempStr;
                }
            }

            //价格
            if (FFHelper.TrySubString1(reString, "租金：", "</span>", out tempStr))
            {
                PerDataExtracter.TryParsePrice(tempStr, ref data);
            }

            //面积
            if (FFHelper.TrySubString1(reString, "面积：", "</span>", out tempStr))
            {
                PerDataExtracter.TryParseBuildArea(tempStr, ref data);
            }

            //户型
            if (FFHelper.TrySubString1(reString, "型：", "</li>", out tempStr))
            {
                PerDataExtracter.TryParseHouseType2(tempStr, ref data);
            }
            //楼层
            if (FFHelper.TrySubString1(reString, "层：", "</li>", out tempStr))
            {
                PerDataExtracter.TryParseHouseFloor(tempStr, ref data);
            }

            //小区
            if (FFHelper.TrySubString1(context.Html, "路段名称：", "</p>", out tempStr))
            {
                data.AreaName = FFHelper.ClearHTML(tempStr);
            }

            //经纪人
            string customer = string.Empty;
            // When no 经纪人 label is present, the name is set to the placeholder 登录后查看 instead of
            // being left empty.
            if (FFHelper.TrySubString1(reString, "经纪人：", "<", out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }
            else
            {
                //登录后才能看到
                data.CustomerData.Customer = "登录后查看";
            }

            //联系电话
            string customerTel = string.Empty;
            // The phone is the text between 手机： and </b>; when it is absent, this layout leaves
            // CustomerTel untouched.
            if (FFHelper.TrySubString1(reString, "手机：", "</b>", out customerTel))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel);
            }

            //浏览器方式才抓（完整数据）
            if (context.IsBrowser)
            {
                //装修
                string decorate = string.Empty;
                if (FFHelper.TrySubString1(reString, "修：", "</li>", out decorate))
                {
                    data.FitmentType = FFHelper.ClearHTML(decorate);
                }

                //配套设施
                string content = string.Empty;
                // Content is appended rather than replaced: the facilities text goes first, then
                // the 注： text, with no separator, after anything already in Content.
                if (FFHelper.TrySubString1(reString, "配套设施：", "</p>", out content))
                {
                    data.Content += FFHelper.ClearHTML(content);
                }
                string content2 = null;
                if (FFHelper.TrySubString1(reString, "注：", "</p>", out content2))
                {
                    data.Content += FFHelper.ClearHTML(content2);
                }

                //图片
                HtmlElement imageSpanElement = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CssClass, "div", "esin_pic", ref imageSpanElement))
                {
                    foreach (HtmlElement imageElement in imageSpanElement.GetElementsByTagName("img"))
                    {
                        // Each img in the esin_pic div is converted by
                        // ParseHouseImageByImageHtmlElement and then added through
                        // AddPictureByHouseImage.
                        HouseImage houseImage = PerDataExtracter.ParseHouseImageByImageHtmlElement(imageElement);
                        data.AddPictureByHouseImage(houseImage);
                    }
                }
            }
        }

        public static void GetData2(CollectContext context, HouseData data)
        {

            string reString = context.Html;

            string tempStr = string.Empty;

            //标题
            if (FFHelper.TrySubString1(reString, "\"blue f14\"", "<", out tempStr))
            {
                if (FFHelper.TrySubString1(tempStr, ">", "", out tempStr))
                {
                    data.Title = tempStr;
                }
            }

            //价格
            if (FFHelper.TrySubString1(reString, "价格说明：", "（", out tempStr))
            {
                PerDataExtracter.TryParsePrice(tempStr, ref data);
            }

            //面积
            if (FFHelper.TrySubString1(reString, "面积：", "（", out tempStr))
            {
                PerDataExtracter.TryParseBuildArea(tempStr, ref data);
            }

            //户型
            if (FFHelper.TrySubString1(reString, "房屋套型：", "</tr>", out tempStr))
            {
                PerDataExtracter.TryParseHouseType2(tempStr, ref data);
            }

            //楼层
            string floorString = string.Empty;
            // Floor values must be plain integers once HTML is removed; text such as "5层" fails
            // int.TryParse and leaves the field unchanged.
            int floor = 0;
            if (FFHelper.TrySubString1(reString, "房产楼层：", "（", out floorString))
            {
                floorString = FFHelper.ClearHTML(floorString);
                if (int.TryParse(floorString, out floor))
                {
                    data.HouseFloor.ProFloor = floor;
                }
            }
            if (FFHelper.TrySubString1(reString, "总楼层：", "（", out floorString))
            {
                floorString = FFHelper.ClearHTML(floorString);
                if (int.TryParse(floorString, out floor))
                {
                    data.HouseFloor.FloorNum = floor;
                }
            }

            string smallArea = string.Empty;
            string area = string.Empty;
            string building = string.Empty;
            string keyWord = string.Empty;
            //区域
            if (FFHelper.TrySubString1(context.Html, "区 域：", "</tr>", out keyWord))
            {
                data.Wymc = FFHelper.ClearHTML(keyWord);
            }
            //小区
            if (FFHelper.TrySubString1(context.Html, "小区路段：", "</tr>", out keyWord))
            {
                data.AreaName = FFHelper.ClearHTML(keyWord);
            }

            //联系人
            string customer = string.Empty;
            // The contact labels in this layout use an ASCII colon, unlike the full-width colons
            // above.
            if (FFHelper.TrySubString1(reString, "联系人:", "</tr>", out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }
            else
            {
                //登录后才能看到
                data.CustomerData.Customer = "登录后查看";
            }

            //联系电话
            string customerTel = string.Empty;
            if (FFHelper.TrySubString1(reString, "移动电话:", "</tr>", out customerTel))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel);
            }
            // The phone falls back in steps: the 移动电话 value first, then 联系电话 if the phone is still
            // empty, and the placeholder 登录后查看 if that label is missing too. A mobile cell that
            // clears to an empty string also triggers the fallback.
            if (string.IsNullOrEmpty(data.CustomerData.CustomerTel))
            {
                if (FFHelper.TrySubString1(reString, "联系电话:", "</tr>", out customerTel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(customerTel);
                }
                else
                {
                    data.CustomerData.CustomerTel = "登录后查看";
                }
            }
            //浏览器方式才抓（完整数据）
            if (context.IsBrowser)
            {
                //装修
                string decorate = string.Empty;
                if (FFHelper.TrySubString1(reString, "装修情况：", "</tr>", out decorate))
                {
                    data.FitmentType = FFHelper.ClearHTML(decorate);
                }

                string note = null;
                if (FFHelper.TrySubString1(reString, "备注：", "</tr>", out note))
                {
                    // Unlike GetData1, this layout overwrites Content with the note text.
                    data.Content = FFHelper.ClearHTML(note);
                }

                //图片
                HtmlElement imageSpanElement = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CssClass, "div", "esin_pic", ref imageSpanElement))
                {
                    foreach (HtmlElement imageElement in imageSpanElement.GetElementsByTagName("img"))
                    {
                        HouseImage houseImage = PerDataExtracter.ParseHouseImageByImageHtmlElement(imageElement);
                        data.AddPictureByHouseImage(houseImage);
                    }
                }

            }
        }

        
    }
}
