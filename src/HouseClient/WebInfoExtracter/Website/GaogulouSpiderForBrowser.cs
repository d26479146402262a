/*
 * Fills a HouseData from one listing's detail page. Both overrides call the instance GetData,
 * which wraps the browser in a gb2312 CollectContext and passes this object to the static GetData.
 * That static overload accepts any context and HouseData, so spiders can reuse it without a
 * browser. It takes the title from the h1 block and cuts the page from the "typeoption" marker to
 * the end of that table. All labeled fields are read from that slice, and whether the page is a
 * sale or a rental is decided by which price label appears. Rent type, fitment, orientation,
 * facilities, description and images are read only when context.IsBrowser is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.Website;
using System.Windows.Forms;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;
namespace HouseClient.WebInfoExtracter.Website
{
    public class GaogulouSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sale and rent pages take the same path; neither override sets DataType, which is decided
        /// later by the price label.
        /// </summary>
        public override void GetSellData(WebBrowser browser)
        {
            GetData(browser);
        }
        public override void GetRentData(WebBrowser browser)
        {
            GetData(browser);
        }
        /// <summary>
        /// 从浏览器中获取数据
        /// </summary>
        /// <param name="browser"></param>
        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            // Passing this as the target writes every parsed field onto the spider object itself.
            GetData(context, this);
        }
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="data"></param>
        public static void GetData(CollectContext context, HouseData data)
        {
            #region [note]URL分析 http://www.hfgghf.com/chuzu/detail-44903.html
            //http://www.hfgghf.com/chuzu/detail-44903.html
            //http://www.hfgghf.com/ershoufang/detail-135431.html
            #endregion
            string link = string.Empty;
            #region 标题
            //<ul class="tablelist">
            //    <h1>
            //        <li class="tlist1">
            //            天都双气垫新出租零成本拎包入住
            //        </li>
            //        <li class="icon_hot">
            //        </li>
            //        <li class="tlist3">
            //            租金：
            //            <span>
            //                2500元
            //            </span>/月
            //        </li>
            //        <li class="tlist2">
            //            <font color="#346fa4">
            //                <span class="mln_qduilian">
            //                    <i class="checkeds" style="display:">
            //                    </i>
            //                    速签约
            //                </span>
            //            </font>
            //            <span>
            //                <a href="#" target="_blank" alt="经纪人">
            //                    经纪人：
            //                    <font color="#EE7923">
            //                    </font>
            //                </a>
            //            </span>
            //        </li>
            //    </h1>
            //</ul>
            #endregion
            if (FFHelper.TrySubString1(context.Html, "<h1", "</h1>", out link))
            {
                // The slice starts inside the opening h1 tag, so only the text after its '>' is
                // kept, and ClearHTML then removes the nested li, span and font tags.
                if (FFHelper.TrySubString1(link, ">", "", out link))
                {
                    data.Title = FFHelper.ClearHTML(link);
                }
            }
            string content = string.Empty;
            // Every labeled lookup below searches only this table slice, and the result of this
            // call is not checked.
            FFHelper.TrySubString1(context.Html, "\"typeoption\"", "</table>", out content);
            string price = string.Empty;
            //价格
            if (FFHelper.TrySubString1(content, "租金:", "元", out price))
            {
                data.DataType = HouseDataType.Rent;
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            else if (FFHelper.TrySubString1(content, "总价（万）:", "万", out price))
            {
                data.DataType = HouseDataType.Sell;
                PerDataExtracter.TryParsePrice(price, ref data);
            }
           
            string buildArea = string.Empty;
            if (FFHelper.TrySubString1(content, "面积:", "㎡", out buildArea))
            {
                PerDataExtracter.TryParseBuildArea(buildArea, ref data);
            }
            //房型
            string rh = string.Empty;
            if (FFHelper.TrySubString1(content, "户型:", "</td>", out rh))
            {
                PerDataExtracter.TryParseHouseType2(rh, ref data);
            }
            // 楼层
            string floorNum = string.Empty;
            string floorNumString = string.Empty;
            // The floor and the total floor count are read separately and joined as "floor/total",
            // so "5" and "18" become "5/18" for TryParseHouseFloor.
            FFHelper.TrySubString1(content, "第几层:", "</td>", out floorNum);
            FFHelper.TrySubString1(content, "楼层总数:", "</td>", out floorNumString);
            floorNum += "/" + floorNumString;
            PerDataExtracter.TryParseHouseFloor(floorNum, ref data);
            string commuName = string.Empty;
            // Every page from this site gets this same fixed Wymc value, whatever the page holds.
            data.Wymc = "高古楼";
            //小区
            if (FFHelper.TrySubString1(content, "区域:", "</td>", out commuName))
            {
                // The text after the 区域 label becomes CommName. The same local variable is then
                // reused for the address.
                data.CommName = FFHelper.ClearHTML(commuName);
            }
            if (FFHelper.TrySubString1(content, "小区地址:", "</td>", out commuName))
            {
                data.Address = FFHelper.ClearHTML(commuName);
            }
            string localstring = string.Empty;
            //联系人
            if (FFHelper.TrySubString1(content, "联系人:", "</td>", out localstring))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(localstring);
            }
            if (FFHelper.TrySubString1(content, "联系电话:", "</td>", out localstring))
            {
                data.CustomerData.CustomerTel=FFHelper.ClearHTML(localstring);
            }
            // Browser-only fields follow. When IsBrowser is false, these fields keep whatever
            // values the HouseData already had.
            if (context.IsBrowser)
            {
                // Only the 整租 case is set here. Any other page leaves RentType unchanged.
                if (content.Contains("整租"))
                {
                    data.RentData.RentType = RentType.整租;
                }
                string trimString;
                //房屋设施
                if (FFHelper.TrySubString1(content, "装修程度:", "</td>", out trimString))
                {
                    data.FitmentType = FFHelper.ClearHTML(trimString);
                }
                if (FFHelper.TrySubString1(content, "朝向:", "</td>", out trimString))
                {
                    data.HouseOri = FFHelper.ClearHTML(trimString);
                }
                //配套设施
                string support = string.Empty;
                if (FFHelper.TrySubString1(content, "配套:", "</td>", out support))
                {
                    // Each &nbsp; becomes a ';' before tags are cleared, so the facilities split
                    // into one list item per separator.
                    support = FFHelper.ClearHTML(support.Replace("&nbsp;", ";"));
                   data.RentData.HouseHave.AddRange(support.Split(new char[] { ';' }));
                }
                #region 描述
                 //<div class="blank20">
                 //</div>
                 //<div class="typeallbg">
                 //    <div class="typeallmain">
                 //        <div class="typeallmini">
                 //            <h2>
                 //                天都双气垫新出租零成本拎包入住
                 //            </h2>
                 //        </div>
                 //    </div>
                 //    <div class="blank2 allline">
                 //    </div>
                 //    <div class="typeallmain">
                 //        <div class="typeallmini">
                 //            <!--文字描述start-->
                 //            <div class="t_fsz">
                 //                天都双气垫新出租零成本拎包入住
                 //            </div>
                 //        </div>
                 //    </div>
                 //    <div class="typeallline2">
                 //    </div>
                 //    <p align="right">
                 //        <a class="facnav" href="#" target="_blank">
                 //            马上联系
                 //        </a>
                 //        &nbsp;&nbsp;&nbsp;&nbsp; <a class="facnav" href="#" target="_blank">
                 //            举报此房屋信息
                 //        </a>&nbsp;&nbsp;
                 //    </p>
                 //    <!--文字描述end-->
                 //</div>
                #endregion
                HtmlElement parentEle = null;
                // The description is the HTML of the table that TryGetTopHtmlElement finds under
                // the t_fsz div. If either element is missing, Content is left as it was.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CssClass, "div", "t_fsz", ref parentEle))
                {
                    HtmlElement localele = null;
                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(parentEle, "table", ref localele))
                    {
                        data.Content = localele.HTML;
                    }
                }
                #region 房源图片
                var images = context.HtmlDocument.GetElementsByTagName("img");
                foreach (HtmlElement img in images)
                {
                    HouseImage houseImage = new HouseImage();
                    // Images come from the "file" attribute, not "src", on every img element in
                    // the document.
                    houseImage.Image = img.GetAttributeString("file","");
                    if (string.IsNullOrEmpty(houseImage.Image))
                    {
                        // An img without a "file" attribute is skipped.
                        continue;
                    }
                    // Relative image paths are resolved against the page URL before they are
                    // added.
                    houseImage.Image = FFHelper.GetAbsoluteUrl(houseImage.Image, context.PageUrl);
                    data.AddPictureByHouseImage(houseImage);
                }
                #endregion
             }
        }
       
    }

    
}
