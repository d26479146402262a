/*
 * Reads the fields of one property listing page from its raw HTML and, when a browser is present,
 * from its DOM, writing them into a HouseData. Both the rent and sale entry points run the same
 * parser, which sets DataType from whichever price label it finds. Most fields come from a
 * "house_info" block when one is present and fall back to the whole page otherwise. The region,
 * estate and address fields always use the whole page. Floor, fitment, age, orientation,
 * facilities, description and photos are read only when the context reports a browser.
 * GetCapturePostion shifts the screenshot offset according to the size of the captured image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Openlab.Utils;
using HouseClient;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// inhe 房源
    /// </summary>
    public class InheSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Rent and sale share one parser, and the page's price label decides DataType.
        /// </summary>
        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            this.GetData(browser);
        }

        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            this.GetData(browser);
        }


        /// <summary>
        /// A landscape image wider than 340 moves x to -168. Otherwise a height above 180 moves y
        /// to -79, and any other image leaves x and y unchanged. For example, 400×300 sets x,
        /// 300×400 sets y, and 300×200 also sets y because its width is not above 340.
        /// </summary>
        public override void GetCapturePostion(Image portrait, ref int x, ref int y)
        {
            // inhe 采集房源图片时会截到右边的广告，先根据图片大小调整截屏的偏移
            if (portrait.Width > portrait.Height && portrait.Width > 340)
            {
                x = -168;
            }
            else if (portrait.Height > 180)
            {
                y = -79;
            }
            
        }


        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            // This path decodes the page as UTF-8 and writes the results into this instance.
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
            
        }

        public static void GetData(CollectContext context, HouseData data)
        {

                string title = string.Empty;

                // 标题
                if (context.Html.TrySubString1("\"de_info cf\"", "</h1>", out title))
                {
                    if (title.TrySubString1("<h1>", "", out title))
                    {
                        data.Title = title;
                    }
                }


                // Without a "house_info" block, the price, area, type, contact and browser-only
                // fields are searched in the whole page.
                string baseinfo = context.Html;
                string houseInfoBlock;
                if (context.Html.TrySubString1("\"house_info\"", "a_fangyuan", out houseInfoBlock))
                {
                    baseinfo = houseInfoBlock;
                }

                // 售价：<span class="red">78.80万</span>
                string money = string.Empty;
                // The sale label is tried first and sets Sell. The rent label sets Rent. If
                // neither is found, DataType and the price are left as they were.
                if (baseinfo.TrySubString1("售价：", "</span>", out money))
                {
                    data.DataType = HouseDataType.Sell;
                    PerDataExtracter.TryParsePrice(money, ref data);
                }
                else if (baseinfo.TrySubString1("租金：", "</span>", out money))
                {
                    data.DataType = HouseDataType.Rent;
                    PerDataExtracter.TryParsePrice(money, ref data);
                }



                // 面积：<i class="i1">100平米</i>
                string houseArea = string.Empty;
                // The end marker "平米" drops the unit, so TryParseBuildArea receives the number.
                if (baseinfo.TrySubString1("面积：", "平米", out houseArea))
                {
                    PerDataExtracter.TryParseBuildArea(houseArea, ref data);
                }

                // 户型：<em class="em1">2厅1卫</em>
                string houseType = string.Empty;
                if (baseinfo.TrySubString1("户型：", "</tr>", out houseType))
                {
                    PerDataExtracter.TryParseHouseType1(houseType, ref data);
                    
                }


                // 区域、小区、地址
                string wyString = string.Empty;
                if (context.Html.TrySubString1("区域：", "类型：", out wyString))
                {
                    // Each closing "</a>" becomes ";" before the tags are cleared, so the names of
                    // adjacent links stay separable. The first name becomes Wymc and the second
                    // CommName, and empty pieces are discarded.
                    wyString = wyString.Replace("</a>", ";");
                    wyString = wyString.ClearHTML();
                    string[] texts = wyString.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);

                    if (texts.Length > 0)
                    {
                        data.Wymc = texts[0];
                    }
                    if (texts.Length > 1)
                    {
                        data.CommName = texts[1];
                    }
                }

                if (context.Html.TrySubString1("小区：", "</tr>", out wyString))
                {
                    wyString = wyString.ClearHTML();
                    // Only the text before "(" is kept, so a trailing parenthesised note is cut
                    // from the estate name.
                    if (wyString.Contains("("))
                    {
                        wyString.TrySubString1("", "(", out wyString);
                    }
                    data.AreaName = wyString;
                }


                if (context.Html.TrySubString1("地址：", "</tr>", out wyString))
                {
                    wyString = wyString.ClearHTML();
                    if (wyString.Contains("("))
                    {
                        wyString.TrySubString1("", "(", out wyString);
                    }
                    data.Address =  wyString.ClearHTML();
                }



                string customer = string.Empty;
                // "房东：" is preferred, and "姓名：" is used only when it is absent. Each is read up to
                // the next "<".
                if (baseinfo.TrySubString1("房东：", "<", out customer))
                {
                    data.CustomerData.Customer = customer.ClearHTML();
                }
                else
                {
                    if (baseinfo.TrySubString1("姓名：", "<", out customer))
                    {
                        data.CustomerData.Customer = customer.ClearHTML();
                    }
                }

                string custometTel = string.Empty;
                if (baseinfo.TrySubString1("\"tel\"", "</p>", out custometTel))
                {
                    // The text after the first ">" is kept, which skips the rest of the opening
                    // tag of the "tel" element.
                    if (custometTel.TrySubString1(">", "", out custometTel))
                    {
                        data.CustomerData.CustomerTel = custometTel.ClearHTML();
                    }
                }

                // These fields are filled only when the context reports a browser, and are
                // otherwise left unchanged.
                if (context.IsBrowser)
                {



                    // 楼层
                    string floor = string.Empty;
                    if (baseinfo.TrySubString1("楼层：", "</tr>", out floor))
                    {
                        // "第", "层" and "总" are stripped so that TryParseHouseFloor gets the bare
                        // numbers.
                        floor = floor.ClearHtmlAndStrings("第", "层", "总");
                        PerDataExtracter.TryParseHouseFloor(floor, ref data);
                    }

                    // 装修：
                    string fitment = string.Empty;
                    // The fitment value is the text between "装修：" and the next "楼层：". It is found
                    // only when fitment comes before floor in the block.
                    if (baseinfo.TrySubString1("装修：", "楼层：", out fitment))
                    {
                        data.FitmentType = fitment.ClearHTML();
                    }


                    //房龄：2005年
                    string year = string.Empty;
                    if (baseinfo.TrySubString1("房龄：", "朝向：", out year))
                    {
                        data.HouseAge = PerDataExtracter.ParseHouseYear(year);
                        
                    }

                    // 朝向 <em class="em1">西南</em>
                    string direction = string.Empty;
                    if (baseinfo.TrySubString1("朝向：", "</tr>", out direction))
                    {
                        data.HouseOri = direction.ClearHTML();
                    }

                    string haveString = string.Empty;
                    if (baseinfo.TrySubString1("配套：", "</tr>", out haveString))
                    {
                        haveString = haveString.ClearHTML();
                        // The facilities are split on single spaces into RentData.HouseHave,
                        // whatever the DataType.
                        data.RentData.HouseHave.AddRange(haveString.Split(' '));
                    }

                    // 房源描述
                    HtmlElement memoBodyContainer = null;
                    if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.TryGetFirst, "div", "FangyuanCon", ref memoBodyContainer))
                    {
                        data.Content = memoBodyContainer.HTML;
                    }

                    // 房源图片

                    HtmlElement photoConatiner = context.HtmlDocument.GetElementById("photo");

                    if (photoConatiner != null)
                    {
                        foreach (var item in photoConatiner.GetElementsByTagName("img"))
                        {
                            // Every img under the element with id "photo" becomes a picture, in
                            // document order.
                            data.AddPictureByHouseImage(PerDataExtracter.ParseHouseImageByImageHtmlElement(item));
                        }
                    }


                }
          
        }
    }
}
