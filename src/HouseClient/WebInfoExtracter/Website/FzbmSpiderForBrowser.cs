using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Detail-page extractor for a site whose pages are GB2312. Browser-only fields need the parsed
    /// DOM.
    /// </summary>
    public class FzbmSpiderForBrowser : HouseData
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
            // This site is decoded as GB2312 when it is read from a browser.
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="data"></param>
        public static void GetData(CollectContext context, HouseData data)
        {
            #region [note]URL分析 http://www.htfd.com.cn/chuzu//show-33339.html
            //http://www.htfd.com.cn/chuzu/show-33339.html
            //http://www.htfd.com.cn/ershoufang/show-33160.html
            #endregion
            if (context.PageUrl.ContainsString("chuzu"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }

            string link = string.Empty;
            #region 标题内容
            //<h1 class="es_nr_center_left_top_h1">
            //    泰宇阳光新干线1层一楼营业大门publicw有证  <a  class="es_index_dp_sc"> </a>          
            //</h1>
            #endregion
            if (FFHelper.TrySubString1(context.Html, "\"es_nr_center_left_top\"", "</h1>", out link))
            {
                // 取  >你好，欢迎从www.htfd.com访问业主宝典< 此类内容
                if (FFHelper.TrySubString1(link, ">", "", out link))
                {
                    data.Title = FFHelper.ClearHTML(link);
                }
            }
            #region [note]左边 价格区
            //<div class="es_nr_left_r">
            //    <ul>
            //        <li>
            //            <label>
            //                总价：<strong>99.8</strong>万
            //            </label>
            //        </li>
            //        <li>
            //            <span>
            //                房型：2室2厅2卫
            //            </span>
            //            <span>
            //                面积：106.9㎡
            //            </span>
            //        </li>
            //        <li>
            //            <span>
            //                楼层：18层/28层
            //            </span>
            //            <span>
            //                装修：简单装修
            //            </span>
            //        </li>
            //        <li>
            //            <span>
            //                朝向：南北
            //            </span>
            //            <span>
            //                建筑年代：1994年
            //            </span>
            //        </li>
            //        <li>
            //            <b>
            //                区域：
            //            </b>
            //            <p>
            //                奥城-<a href='http://www.htfd.com.cn/ershoufang/index.aspx?hu=5603&keywords='> 工农路 </a>- <a href='http://www.htfd.com.cn/ershoufang/index.aspx?xq=9456&keywords='> 舜江苑 </a>
            //            </p>
            //        </li>
            //        <li>
            //            <span>
            //                小区：<a href='http://www.htfd.com.cn/ershoufang/?xiaoqu=舜江苑' target='_blank'> 舜江苑</a>
            //            </span>
            //        </li>
            //        <li>
            //            <b>
            //                地址：
            //            </b>
            //            <p>
            //                <a href="#" target="_blank">
            //                    地图
            //                </a>
            //            </p>
            //        </li>
            //    </ul>
            //</div>
            #endregion
            string content = string.Empty;
            // Most fields are searched only inside the left info block, between es_nr_left_r and
            // es_nr_right. If that block is missing, content is empty and those lookups fail.
            FFHelper.TrySubString1(context.Html, "\"es_nr_left_r\"", "\"es_nr_right\"", out content);
            //价格
            string price = string.Empty;
            // The rent label is tried before the total-price label. Price text ends at </strong>,
            // so the unit (万) is not included.
            if (FFHelper.TrySubString1(content, "租金：", "</strong>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            else if (FFHelper.TrySubString1(content, "总价：", "</strong>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            //房型
            string rh = string.Empty;
            if (FFHelper.TrySubString1(content, "房型：", "</span>", out rh))
            {
                PerDataExtracter.TryParseHouseType1(rh, ref data);
            }
            string buildArea = string.Empty;
            if (FFHelper.TrySubString1(content, "面积：", "</span>", out buildArea))
            {
                PerDataExtracter.TryParseBuildArea(buildArea, ref data);
            }

            string floorNum = string.Empty;
            if (FFHelper.TrySubString1(content, "楼层：", "</span>", out floorNum))
            {
                PerDataExtracter.TryParseHouseFloor(floorNum, ref data);
            }
            string location = string.Empty;
            //小区
            if (FFHelper.TrySubString1(content, "小区：", "</li>", out location))
            {
                location = FFHelper.ClearHTML(location);
                data.AreaName = location;
            }
            //区域
            if (FFHelper.TrySubString1(content, "区域：", "</span>", out location))
            {
                location = FFHelper.ClearHTML(location);
                string[] locationInfo = location.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                if (locationInfo.Length > 0)
                {
                    data.Wymc = locationInfo[0];
                }
                if (locationInfo.Length > 1)
                {
                    data.CommName = locationInfo[1];
                }
            }
            if (FFHelper.TrySubString1(content, "地址：", "</li>", out location))
            {
                // The map link text and its parentheses are stripped from the address.
                location = FFHelper.ClearHtmlAndStrings(location, "(", "地图", ")");
                data.Address = location;
            }
            
            // Sale pages have a breadcrumb. Positions 3 and 4 after splitting on ">" fill Wymc and
            // CommName only when the region block left Wymc empty.
            if (data.DataType == HouseDataType.Sell)
            {
                if (FFHelper.TrySubString1(context.Html, "\"es_n_dt\"", "</div>", out location))
                {
                    if (FFHelper.TrySubString1(location, ">", "", out location))
                    {
                        location = FFHelper.ClearHtmlAndStrings(location, "二手房");
                        string[] locationInfo = location.Split(new char[] { '>' }, StringSplitOptions.RemoveEmptyEntries);
                        if (string.IsNullOrEmpty(data.Wymc))
                        {
                            if (locationInfo.Length > 3)
                            {
                                data.Wymc = locationInfo[3];
                            }
                            if (locationInfo.Length > 4)
                            {
                                data.CommName = locationInfo[4];
                            }
                        }
                    }

                }
            }
            #region 联系方式
            //<div class="es_n_lxrx" style="margin-top: 21px;">
            //    <label style="font-size:0px;background:#FFF;">联</label>
            //    <a style="background:none;" href="#" target="_blank"></a>
            //    <div></div>
            //    <p>
            //        <i class="im_zhaof"></i> <!--im_nan -->
            //        <font class="es_nr_fb_d"></font>
            //        <em class="es_dh_hm"></em>
            //    </p>
            //</div>
            #endregion
            string contact = string.Empty;
            if (FFHelper.TrySubString1(content, "\"es_dh_hm\"", "</span>", out contact))
            {
                if (FFHelper.TrySubString1(contact, ">", "", out contact))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(contact);
                }
            }
            // The contact name is searched in the whole page, not just the left block.
            if (FFHelper.TrySubString1(context.Html, "\"es_nr_fb_d\"", "</div>", out contact))
            {
                if (FFHelper.TrySubString1(contact, ">", "", out contact))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(contact);
                }
            }
            #region [note] 详情分析

            //<div class="es_nr_left_pis_ms">
            //    <p>
            //        泰宇阳光新干线一楼营业大门，有证，上千平面积可以接手上千平方变现偏包，你可以自行选择先装修在出租也可以原有装修原因不愿意修改也可以出租，实属经济（诚信第一，合同第一，一次交易到底） 一站式：产品+才干+您的需求  未经过的禁止看 
            //    </p>
            //    <p class="es_mem_fyms_btn">
            //        <a href="#" target="_blank" rel="nofollow">
            //            房源维护码：
            //        </a>
            //        <a href="#" target="_blank">
            //            点此添加本服务商网页到微信
            //        </a>
            //    </p>
            //</div>
            //<div class="es_pis_xq">
            //    <ul>
            //        <label>
            //            装修：简单装修
            //        </label>
            //        <span>
            //            朝向：南北
            //        </span>
            //        <span>
            //            建筑年代： 1994年
            //        </span>
            //        <p>
            //        </p>
            //    </ul>
            //</div>
            //<div class="es_dhebc">

            //    <div><a class="a1" href="#">地图</a><a class="a2" href="#">电话</a><a class="a3" href="#dtt">换一批</a></div>
            //</div>
            //<div class="es_mem_sjfb">
            //    <p>
            //        <a class="es_mem_dl" href="http://www.htfd.com.cn/user/login.aspx" target="_blank" rel="nofollow">
            //        </a>
            //        <a class="es_mem_jb" href="#" data-id="33339" data-ez="1">
            //        </a>
            //    </p>
            //</div>
            //<div class="es_shuj">
            //    <ul>
            //        <li>
            //            <a target="_blank" href="http://www.htfd.com.cn/ershoufang/detail-21404544.aspx">蓝领之家精装电梯两居兄弟宝宝一线江景</a>
            //        </li>
            //        <li>
            //            <label>
            //                540万
            //            </label> |
            //            <span>
            //                2室2厅1卫
            //            </span> ·
            //            <p>
            //                110.33㎡
            //            </p>
            //        </li>
            //    </ul>
            //</div>
            //<p style="float:left;width:100%;text-align:left;font-size:13px;">
            //    <span style="color:#228dca;">这房子不错，收藏！</span>|<span>共被匿名用户收藏过 <b>0</b>次</span> | <span style="color:red">今天关注点击量 <b id="sj" data-dataid="33339">1</b>次</span>
            //</p>
            #endregion
            
            if (context.IsBrowser)
            {
                #region [note] >建筑年代： < 行的父节点是<div class="es_pis_xq">
                //<div class="es_pis_xq">
                //    <ul>
                //        <label>
                //            装修：简单装修
                //        </label>
                //        <span>
                //            朝向：南北
                //        </span>
                //        <span>
                //            建筑年代： 1994年
                //        </span>
                //        <p>
                //        </p>
                //    </ul>
                //</div>
                #endregion
                string fitmentType = string.Empty;
                // The fitment value is stored as found, without HTML cleanup, unlike orientation.
                if (FFHelper.TrySubString1(content, "装修：", "</span>", out fitmentType))
                {
                    data.FitmentType = fitmentType;
                }
                string houseOri = string.Empty;
                if (FFHelper.TrySubString1(content, "朝向：", "</span>", out houseOri))
                {
                    data.HouseOri = FFHelper.ClearHTML(houseOri);
                }
                string buildTime = string.Empty;
                if (FFHelper.TrySubString1(content, "建筑年代：", "</span>", out buildTime))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(buildTime);
                }
                string houseHave = string.Empty;
                if (FFHelper.TrySubString1(context.Html, "配套设施：", "</ul>", out houseHave))
                {
                    // Each <li> tag gets a ";" separator in front. After the tags are cleared, the text
                    // splits into one facility per item.
                    houseHave = houseHave.Replace("<li", ";<li");
                    houseHave = FFHelper.ClearHTML(houseHave);
                    data.RentData.HouseHave.AddRange(houseHave.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                }
                #region [note] 配套设施<div class="pp_nr" style="margin-top:5px;">的父节点是<div class="es_n_htip clearfix">
                //<div class="es_n_htip clearfix">
                //    <div class="pp_btn_b"></div>
                //    <div class="pp_nr" style="margin-top:5px;">
                //        <ul>
                //        <p class="ycon01"> <li style="width:150px;height:145px;">卧室</li></p>
                //        <p class="ycon02"> <li style="width:150px;height:145px;">书房</li></p>
                //        <p class="ycon04"> <li style="width:150px;height:145px;">厨房</li></p>
                //        <p class="ycon05"> <li style="width:150px;height:145px;">阳台</li></p>
                //        <p class="ycon06"> <li style="width:150px;height:145px;">客厅</li></p>
                //        <p class="ycon07"> <li style="width:150px;height:145px;">卫生间</li></p>
                //        <p class="ycon08"> <li style="width:150px;height:145px;">电梯</li></p>
                //        </ul>
                //        <br class="cle">
                //        <div class="jjr"> 
                //            <br class="cle">
                //            <b></b>
                //        </div>
                //    </div>
                //    <div class="pp_btn_t"></div>
                //</div>
                #endregion
                HtmlElement tempEle = null;
                foreach (var item in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    // The first pp_nr div that is not the facility list is taken as the
                    // description. The one with "配套设施：" is skipped because it already fed
                    // HouseHave.
                    if (item.CssClass.EqualsString("pp_nr"))
                    {
                        if (item.Text.ContainsString("配套设施："))
                        {
                            continue;
                        }
                        tempEle = item;
                        break;
                    }
                }
                if (tempEle != null)
                {
                    data.Content = tempEle.HTML;
                }
                #region [note]图文
                //<div class="es_fy_zp">
                //    <div class="es_fy_zp_fd">
                //        <div class="jbn_img">
                //            <div class="container">
                //                <ul class="jqueryslidemenu">
                //                    <li></li>
                //                    <li data-imgurl="http://file.066fang.com/housepic/ap_20130405180854_4860.jpg" data-info1="//6320万">
                //                    </li>
                //                </ul><em>
                //                    6320万</em>
                //            </div>
                //            <br class="cle">
                //        </div>
                //        <div class="es_hx_img">
                //            <p>
                //                <label id="videocontent">
                //                </label>
                //            </p>
                //        </div>
                //    </div>
                //</div>
                #endregion
                HtmlElement imgParentEle = null;
                // Every img under es_fy_zp is added as a picture.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.CssClass, "div", "es_fy_zp", ref imgParentEle))
                {
                    foreach (var item in imgParentEle.GetElementsByTagName("img"))
                    {
                        HouseImage img = PerDataExtracter.ParseHouseImageByImageHtmlElement(item);
                        data.AddPictureByHouseImage(img);
                    }
                }
            }
        }
    }

}
