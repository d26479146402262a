using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Detail-page extractor for one site. It works in both browser mode and plain-HTML mode; the
    /// fields read from the DOM are filled only in browser mode.
    /// </summary>
    public class FdcSpiderForBrowser : HouseData
    {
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
            // Browser pages for this site are decoded as UTF-8, unlike the GB2312 sites.
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="data"></param>
        public static void GetData(CollectContext context, HouseData data)
        {
            #region [note]URL分析
            //http://www.jsfdc.net/chuzu/show-111078.html
            //http://www.jsfdc.net/chuzu/show-101575.html
            #endregion
            if (context.PageUrl.Contains("zufang") || context.PageUrl.Contains("chuzu"))
            {
                // The type is decided only by whether the URL contains "zufang" or "chuzu"; every
                // other URL is treated as a sale.
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            #region [note]标题附近结构
            //<div class="house_intro">
            //    <style>.house_intro .top span{ margin-top:3px;}</style>
            //    <div class="tab">
            //        <input name="zfpg_input_v" type="hidden" value="1.56">
            //        <input name="zfpg_input_tag" type="hidden" value="1.503">
            //        <ul class="tab_list">
            //            <li><a class="flag_2" title="收藏房源" rel="nofollow"/></li>
            //        </ul>
            //    </div>
            //    <div class="top">
            //        <h1>
            //            &nbsp;万达广场三居室出租          
            //        </h1>
            //    </div>
            //    <div class="xxx_price">
            //        <p class="box_left">
            //            <strong>3000元</strong>
            //            <em>/月</em>
            //        </p>
            //         <p class="box_cen">
            //            <span>合同签1个月</span>
            //         </p>
            //        <p class="box_rig">
            //            <span>付款方式押1付3</span>
            //        </p>
            //   </div>
            //   <div class="xxx_likw">
            //        <p class="box_left">
            //        </p>
            //        <p class="box_cen">
            //        </p>
            //        <p class="box_rig">
            //        </p>
            //    </div>
            //    <div class="xxx_3com">
            //        <ul>
            //            <li class="cen" style="background:none;">
            //                <span>3</span><i>室</i>
            //            </li>
            //            <li class="cen">
            //                <span>120</span><i>㎡</i>
            //            </li>
            //            <li class="rig">
            //                <span>10/18</span>
            //            </li>
            //        </ul>
            //    </div>
            //    <!--house_data-->
            //    <!--字段来自：房屋基本数据块-->
            //    <div class="xxx_class clearfix">
            //        <p class="xxx_l cor_1">
            //            <span class="name">装　　　修</span>
            //            <em class="value">精装修</em>
            //        </p>
            //        <p class="xxx_r">
            //            <span class="name">房　　　型</span>
            //            <em class="value">3室1厅2卫</em>
            //        </p>
            //        <p class="xxx_l">
            //            <span class="name">朝　　　向</span>
            //            <em class="value">南北</em>
            //        </p>
            //        <p class="xxx_r">
            //            <span class="name">建成时间</span>
            //                <em class="value">2006年</em>
            //        </p>
            //        <p class="xxx_l cor_1">
            //            <span class="name">房源状态</span>
            //            <em class="value">未知</em>
            //        </p>
            //        <p class="xxx_r">
            //            <span class="name">所　　　在</span>
            //            <em class="value"><a >新北区</a></em>
            //        </p>
            //        <p class="xxx_all" style="width:100%">
            //            <span class="name">小区名称</span>
            //            <em class="value"><a href="/community-115.html">万达广场</a></em>
            //        </p>
            //    </div>
            //    <div class="cle"></div>
            //    <div class="appoint">
            //        <p class="adds">预约看房地址：<b><span class="name">万达广场</span></b></p>
            //        <div class="button">
            //            <a href="#fy_comment_box">评价</a>
            //        </div>
            //    </div>
            //    <div class="cle"></div>
            //</div>
            #endregion
            string house_intro = string.Empty;
            // Later extraction is limited to the text between the house_intro and house_detail
            // markers. If the markers are missing, house_intro stays empty and every lookup on it
            // fails quietly.
            FFHelper.TrySubString1(context.Html, "\"house_intro\"", "\"house_detail\"", out house_intro);
            string title = string.Empty;
            // The title is cut twice: first up to </h1>, then after <h1>, so attributes and the
            // marker prefix are dropped.
            if (FFHelper.TrySubString1(house_intro, "\"title\"", "</h1>", out title))
            {
                if (FFHelper.TrySubString1(title, "<h1>", "", out title))
                {
                    data.Title = FFHelper.ClearHTML(title);
                }
            }
            string price = string.Empty;
            // The rent label is tried before the sale price label. Each is matched by its last
            // character plus the full-width colon.
            if (FFHelper.TrySubString1(house_intro, "金：", "</em>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            else if (FFHelper.TrySubString1(house_intro, "价：", "</em>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            string buildArea = string.Empty;
            // Area text ends at the first "m", so a value like "120m²" yields "120".
            if (FFHelper.TrySubString1(house_intro, "积：", "m", out buildArea))
            {
                PerDataExtracter.TryParseBuildArea(buildArea, ref data);
            }

            string rh = string.Empty;
            if (FFHelper.TrySubString1(house_intro, "型：", "</li>", out rh))
            {
                PerDataExtracter.TryParseHouseType1(rh, ref data);
            }
            string floorNum = string.Empty;
            if (FFHelper.TrySubString1(house_intro, "层：", "</li>", out floorNum))
            {
                // Parenthesised notes after the floor, such as a full-width "（", are cut off
                // before parsing.
                if (FFHelper.ContainsString(floorNum, "（"))
                {
                    FFHelper.TrySubString1(floorNum, "", "（", out floorNum);
                }
                PerDataExtracter.TryParseHouseFloor(floorNum, ref data);
            }

            #region [note]位置区域
            //<div class="weizhi">
            //    <div class="weizhi_txt">
            //        <a href="/index.html">房产网</a>
            //        <a href="/chuzu">租房</a>
            //        <a>新北区</a>
            //        <a>星城建材公司</a>
            //        <em>万达广场三居室出租</em>
            //    </div>
            //</div>
            #endregion
            string weizhi = string.Empty;
            // Breadcrumb links are split by turning each </a> into ";". For example,
            // "房产网;租房;新北区;星城..." gives index 2 = district and index 3 = area.
            if (FFHelper.TrySubString1(context.Html, "当前位置：", "</div>", out weizhi))
            {
                weizhi = weizhi.Replace("</a>", ";");
                weizhi = FFHelper.ClearHTML(weizhi);
                string[] locationInfo = weizhi.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // Both indexes are guarded, so a short breadcrumb leaves Wymc and AreaName unset.
                if (locationInfo.Length > 2)
                {
                    data.Wymc = locationInfo[2];
                }
                if (locationInfo.Length  >3)
                {
                    data.AreaName = locationInfo[3];
                }
            }
            #region [note]楼盘
            //<div class="house_data clearfix">
            //    <div class="xxx_class clearfix">
            //        <p class="xxx_l cor_1">
            //            <span class="name">装　　　修</span>
            //            <em class="value">精装修</em>
            //        </p>
            //        <p class="xxx_r">
            //            <span class="name">房　　　型</span>
            //            <em class="value">3室1厅2卫</em>
            //        </p>
            //        <p class="xxx_l">
            //            <span class="name">朝　　　向</span>
            //            <em class="value">南北</em>
            //        </p>
            //        <p class="xxx_r">
            //            <span class="name">建成时间</span>
            //            <em class="value">2006年</em>
            //        </p>
            //        <p class="xxx_l cor_1">
            //            <span class="name">房源状态</span>
            //            <em class="value">未知</em>
            //        </p>
            //        <p class="xxx_r">
            //            <span class="name">所　　　在</span>
            //            <em class="value"><a >新北区</a></em>
            //        </p>
            //        <p class="xxx_all" style="width:100%">
            //            <span class="name">小区名称</span>
            //            <em class="value"><a href="/community-115.html">万达广场</a></em>
            //        </p>
            //    </div>
            //</div>
            #endregion
            if (FFHelper.TrySubString1(house_intro, "区：", "</li>", out weizhi)
                || FFHelper.TrySubString1(house_intro, "小区名称：", "</li>", out weizhi))
            {
                // Only the text inside the full-width parentheses is used as the community name,
                // with the Wymc value and the characters "区" and "片" stripped from it.
                if (FFHelper.TrySubString1(weizhi, "（", "）", out weizhi))
                {
                    data.CommName = FFHelper.ClearHtmlAndStrings(weizhi, data.Wymc, "区","片");
                }
            }
            #region [note]地址
            //<div class="house_box03">
            //    <span>地址：</span>
            //    <a href="#dtt">查看地图</a>
            //    <a href="#" target="_blank">预约看房</a>
            //    <a href="#fy_comment_box">评价</a>
            //</div>
            #endregion
            if (FFHelper.TrySubString1(house_intro, "置：", "</li>", out weizhi)
                || FFHelper.TrySubString1(house_intro, "址：", "</li>", out weizhi))
            {
                data.Address = FFHelper.ClearHTML(weizhi);
                // When a community name is known, the address is prefixed with it and a hyphen.
                // The raw text is re-cleaned afterwards.
                if (!string.IsNullOrEmpty(data.CommName) )
                {
                    data.Address = data.CommName +"-"+ weizhi;
                }
                data.Address = FFHelper.ClearHTML(data.Address);
            }
            // If no title was found, the area name from the breadcrumb is used instead.
            if (string.IsNullOrEmpty(data.Title))
            {
                data.Title = data.AreaName;
            }

            #region [note]联系人
            //<div class="lxfs">
            //    <b>  
            //    <tt>联系方式：</tt> 
            //    <i>
            //        <span>
            //        </span>
            //     </i> 
            //    </b> 
            //    </div>
            #endregion
            string localstring = string.Empty;
            // The contact name is the text between the label and <i>. The phone is taken from the
            // following <span> in the same block.
            if (FFHelper.TrySubString1(house_intro, "联系方式：", "<i>", out localstring))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(localstring);
            }
            if (FFHelper.TrySubString1(house_intro, "联系方式：", "</span>", out localstring))
            {
                if (FFHelper.TrySubString1(localstring, "<span>", "", out localstring))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(localstring);
                }
            }
            // The following fields need the parsed DOM and are only filled when the context comes
            // from a browser.
            if (context.IsBrowser)
            {
                #region [note]出租整租
                //<div class="zf_free clearfix">
                //    <p>
                //            整租
                //            </p>
                //    <p class="noxxx">
                //        域名建站
                //    </p>
                //    <p class="noxxx">
                //        互联网
                //    </p>
                //    <p class="noxxx">
                //        生物制药
                //    </p>
                //</div>
                #endregion
                if (FFHelper.ContainsString(house_intro, "整租"))
                {
                    data.RentData.RentType = RentType.整租;
                }
                else
                {
                    data.RentData.RentType = RentType.合租;
                }
                #region [note]房屋状况
                //<div class="haivewind">
                //    <b>房屋状况:</b> <span>精装修 南北
                //    <cite>
                //    提供免费工商注册地址，专业办租房，公司注册、地址，提供工商注册和执照，银行开户等相关业务，办理租房执照。
                //    </cite>
                //    </span>
                //</div>
                #endregion
                string sztype = string.Empty;
                if (FFHelper.TrySubString1(house_intro, "况：", "<cite>", out sztype))
                {
                    if (FFHelper.TrySubString1(sztype, "<span>", "", out sztype))
                    {
                        // The status text is split on spaces. Token 0 is the fitment (for example,
                        // 精装修) and token 1 is the orientation (for example, 南北).
                        string[] szInfo = sztype.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (szInfo.Length > 0)
                        {
                            data.FitmentType = szInfo[0];
                        }
                        if (szInfo.Length > 1)
                        {
                            data.HouseOri = szInfo[1];
                        }
                    }

                }

                #region [note]建成时间单独一行
                //<div class="xxx_class clearfix">
                //    <p class="xxx_l">
                //        <span class="name">建成时间：</span>
                //        <em class="value">
                //        2012年
                //        </em>
                //    </p>
                //</div>
                #endregion
                string buildYear = string.Empty;
                // The year is cut before "年", so "2012年" yields "2012" for age parsing.
                if (FFHelper.TrySubString1(house_intro, "建成时间：", "年", out buildYear))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(buildYear);
                }



                HtmlElement basicEle = null;
                // Facility lists are tried under the sale container first, then the rent
                // container.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CssClass, "div", "oldhouse_basic", ref basicEle)
                    || OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CssClass, "div", "zufang_basic", ref basicEle))
                {
                    var services = basicEle.GetElementsByTagName("dd");
                    foreach (var item in services)
                    {
                        // Only dd and div children with class "yes" are facilities the listing
                        // has; others are skipped.
                        if (item.CssClass.EqualsString("yes"))
                        {
                            data.RentData.HouseHave.Add(item.Text);
                        }
                    }
                    var services2 = basicEle.GetElementsByTagName("div");
                    foreach (var item in services2)
                    {
                        if (item.CssClass.EqualsString("yes"))
                        {
                            data.RentData.HouseHave.Add(item.Text);
                        }
                    }
                }
                #region [note]简介注释
                //<div class="fy_introduce">
                //    <h2>房源简介：</h2>
                //    <a name="xx"></a>
                //    <p>
                //        详情请联系我了解。
                //    </p>
                //</div>
                #endregion
                HtmlElement fy_introduce = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CssClass, "div", "detail_01", ref fy_introduce))
                {
                    if (OpenlabHtmlHelper.TryGetHtmlElement(fy_introduce, TryGetHEByTagEnum.CssClass, "div", "detail_box", ref fy_introduce))
                    {
                        // The description keeps the raw HTML of the detail_box inside detail_01.
                        data.Content = fy_introduce.HTML;
                    }
                }
                #region [note]房源图片
                //<div class="house-img" align="center">
                //    <p>
                //    <img width="280" src="http://file.oshowo.com/housepic//yxtgp_pic_2_20141115_12_14_0_0_074502275.jpg" alt="新闸路男女混合合租">
                //    <img width="280" src="http://file.oshowo.com/housepic//yxtgp_pic_3_20141115_12_15_0_0_011566029.jpg" alt="新闸路男女混合合租">
                //    </p>
                //</div>
                #endregion
                HtmlElement localele = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CssClass, "div", "detail_02", ref localele))
                {
                    PerDataExtracter.ParseHouseImageByMainHtmlElement(localele, ref data);
                }
            }
        }
    }

}
