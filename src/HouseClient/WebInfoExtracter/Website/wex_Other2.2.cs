/*
 * Extracts house listing details (type, title, price, area, layout, floor, location and contact)
 * from detail pages of several real-estate sites, plus a list-page spider for one more site. Each
 * *SpiderForBrowser class wraps a WebBrowser in a CollectContext with that site's page encoding.
 * It then passes the context, with itself as the target HouseData, to a static GetData that cuts
 * the HTML between text labels and writes fields onto the target. When a label lookup fails, the
 * matching field is left untouched. Fields in each IsBrowser block are read only when the context
 * reports a browser. FeichengSpider walks list pages into RemindHouseInfo entries and fills each
 * one through another extractor's static GetData and RemindHouseInfo.Adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 金寨惠丰置业有限公司 信息提取工具
    /// </summary>
    public class JzhfzSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Sale and rent pages share one layout, so both overrides route to the same GetData; the
        /// listing type is decided later from the page URL, not by which override was called.
        /// </summary>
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
            // The page is read as UTF-8; the context built from the live browser supplies the
            // HTML, page URL and parsed document that the static overload uses.
            CollectContext context = new CollectContext(browser, System.Text.Encoding.UTF8);
            // The instance passes itself as the target, so every extracted field lands on this
            // object.
            GetData(context, this);
        }

        /// <summary>
        /// Static so any HouseData can be filled from any CollectContext, not only this
        /// browser-bound instance. Each field is found by cutting the text between a label and a
        /// closing marker, then cleaning or parsing the cut.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            #region 类型
            // Any URL containing "rent" marks a rental listing; every other URL, including one
            // with no type hint at all, is treated as a second-hand sale.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.出租房源;
            }
            else
            {
                data.DataType = HouseDataType.二手房;
            }
            #endregion
            // 截取信息段
            string mainHtml = string.Empty;
            // The result is not checked; the lookups that follow run on whatever mainHtml holds,
            // while contact details are searched in the full page instead.
            FFHelper.TrySubString1(context.Html, "<!--房源信息开始-->", "<!--房源信息结束-->", out mainHtml);

            #region 标题
            string title = string.Empty;
            // The title comes from the first h4 in the info block; the inner cut keeps the text
            // after the first '>', which drops the tag's attributes before ClearHTML strips
            // remaining markup.
            if (FFHelper.TrySubString1(mainHtml, "<h4", "</h4>", out title))
            {
                if (FFHelper.TrySubString1(title, ">", "", out title))
                {
                    data.Title = FFHelper.ClearHTML(title);
                }
            }
            #endregion

            #region 价格
            string price = string.Empty;
            // The cut runs from "格：" to the first "元", so "格：1200元" hands "1200" to TryParsePrice,
            // which writes the price into data.
            if (FFHelper.TrySubString1(mainHtml, "格：", "元", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            #endregion

            // area
            string area = string.Empty;
            // Same pattern for area, stopping at the square-metre sign: "积：90㎡" yields "90".
            if (FFHelper.TrySubString1(mainHtml, "积：", "㎡", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }

            #region 户型
            string typeHtml = string.Empty;
            // Layout and floor text run to the end of their dd cell and go to the shared
            // PerDataExtracter parsers unchanged, markup included.
            if (FFHelper.TrySubString1(mainHtml, "户型：", "</dd>", out typeHtml))
            {
                PerDataExtracter.TryParseHouseType1(typeHtml, ref data);
            }
            #endregion

            #region 楼层
            string floorHtml = string.Empty;
            if (FFHelper.TrySubString1(mainHtml, "楼层：", "</dd>", out floorHtml))
            {
                PerDataExtracter.TryParseHouseFloor(floorHtml, ref data);
            }
            #endregion

            #region 所在区域、地址
            string wyHtml = string.Empty;
            // wyHtml is reused. The region goes into Wymc and the street address into Address, and
            // the second cut overwrites the first value in the variable.
            if (FFHelper.TrySubString1(mainHtml, "区域：", "</dd>", out wyHtml))
            {
                data.Wymc = FFHelper.ClearHTML(wyHtml);
            }
            if (FFHelper.TrySubString1(mainHtml, "地址：", "</dd>", out wyHtml))
            {
                data.Address = FFHelper.ClearHTML(wyHtml);
            }
            #endregion

            #region 联系方式
            string tel = string.Empty;
            // The phone is searched in the whole page from the element whose attribute value is
            // "tel"; the inner cut skips to after that tag's '>' so only its content is cleaned.
            if (FFHelper.TrySubString1(context.Html, "\"tel\"", "</p>", out tel))
            {
                if (FFHelper.TrySubString1(tel, ">", "", out tel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
                }
            }
            #endregion

            #region 联系人
            string customer = string.Empty;
            // The contact name follows the same two-step cut, starting from the "name" attribute
            // value and ending at the span close.
            if (FFHelper.TrySubString1(context.Html, "\"name\"", "</span>", out customer))
            {
                if (FFHelper.TrySubString1(customer, ">", "", out customer))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                }
            }
            #endregion

            // 额外数据
            if (context.IsBrowser)
            {
                #region 装修
                // From here on, the fields are read only for browser contexts. Fitment is the
                // cleaned text of the decoration row.
                string fitment = string.Empty;
                if (FFHelper.TrySubString1(mainHtml, "装修：", "</dd>", out fitment))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitment);
                }
                #endregion

                #region 房朝向
                string oriStr = string.Empty;
                // Orientation is read from the area row. The text inside its first parentheses is
                // split on commas and the second item kept, so "(a,b)" gives "b". With fewer than
                // two items, HouseOri stays unchanged.
                if (FFHelper.TrySubString1(mainHtml, "面积：", "</dd>", out oriStr))
                {
                    if (FFHelper.TrySubString1(oriStr, "(", ")", out oriStr))
                    {
                        string[] oris = oriStr.Split(',');
                        if (oris.Length > 1)
                        {
                            data.HouseOri = oris[1];
                        }
                    }
                }
                #endregion

                #region 特色，如电梯等
                Openlab.Utils.Html.HtmlElement faceDiv = null;
                // This uses the parsed document rather than string cuts: each dd under the div
                // with class "facility" appends its text to RentData.HouseHave, after anything
                // already there.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "div", "facility", ref faceDiv))
                {
                    foreach (Openlab.Utils.Html.HtmlElement he in faceDiv.GetElementsByTagName("dd"))
                    {
                        data.RentData.HouseHave.Add(he.Text);
                    }
                }
                #endregion

                #region 备注
                Openlab.Utils.Html.HtmlElement xxContent = null;
                // The remark is the plain Text of the div with class "text", so inner markup is
                // not kept.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "div", "text", ref xxContent))
                {
                    data.Content = xxContent.Text;
                }
                #endregion


                #region img
                // Only img elements whose class equals "JS_loadImg" are pictures; each URL is made
                // absolute against the page URL before the image is added.
                foreach (Openlab.Utils.Html.HtmlElement img in context.HtmlDocument.GetElementsByTagName("img"))
                {
                    if (!FFHelper.EqualsString(img.CssClass, "JS_loadImg"))
                    { continue; }
                    HouseImage houseImage = PerDataExtracter.ParseHouseImageByImageHtmlElement(img);
                    houseImage.Image = FFHelper.GetAbsoluteUrl(houseImage.Image, context.PageUrl);
                    data.AddPictureByHouseImage(houseImage);
                }
                #endregion
            }
        }

    }

    /// <summary>
    /// 格县上眼 信息提取工具
    /// </summary>
    public class GxskySpiderForBrowser : HouseData
    {
        /// <summary>
        /// Both overrides share one GetData, as the page type is read from the title rather than
        /// the entry point.
        /// </summary>
        public override void GetRentData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        public override void GetSellData(System.Windows.Forms.WebBrowser browser)
        {
            GetData(browser);
        }

        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            // This site is decoded as gb2312; reading it as UTF-8 would garble every Chinese label
            // the cuts depend on.
            CollectContext context = new CollectContext(browser, System.Text.Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            #region 类型
            string title = string.Empty;
            // The type comes from the page title: a title containing "租赁" (lease) marks a rental,
            // any other a sale. Without a title element, DataType is not set here.
            if (FFHelper.TrySubString1(context.Html, "<title>", "</title>", out title))
            {
                if (FFHelper.ContainsString(title, "租赁"))
                {
                    data.DataType = HouseDataType.出租房源;
                }
                else
                {
                    data.DataType = HouseDataType.二手房;
                }
            }
            #endregion

            #region 标题
            string biaoti = string.Empty;
            // The title starts at the element with attribute value "ts" and ends at its link
            // close; the inner cut drops the opening tag.
            if (FFHelper.TrySubString1(context.Html, "\"ts\"", "</a>", out biaoti))
            {
                if (FFHelper.TrySubString1(biaoti, ">", "", out biaoti))
                {
                    data.Title = FFHelper.ClearHTML(biaoti);
                }
            }
            #endregion

            string center = string.Empty;
            // All later fields, except those read through the parsed document, are cut from the
            // template block; the result is not checked.
            FFHelper.TrySubString1(context.Html, "房产模板start", "房产模板end", out center);

            #region 价格
            string price = string.Empty;
            // Both the rent label and the sale label are tried in turn. If a page carries both,
            // the sale price is parsed second.
            if (FFHelper.TrySubString1(center, "租金：", "</span>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            if (FFHelper.TrySubString1(center, "售价：", "</span>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            #endregion

            #region 面积
            string area = string.Empty;
            // Area text runs to the closing em tag and goes to the shared area parser.
            if (FFHelper.TrySubString1(center, "面积：", "</em>", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }
            #endregion

            #region 户型
            string typeHtml = string.Empty;
            // "户型：" is tried first and "房型：" only if it fails; the empty bodies exist because only
            // the out value matters.
            if (FFHelper.TrySubString1(center, "户型：", "</p>", out typeHtml))
            {
            }
            else if (FFHelper.TrySubString1(center, "房型：", "</p>", out typeHtml))
            {
            }
            // Parsing is skipped when neither label produced text.
            if (!string.IsNullOrEmpty(typeHtml))
            {
                // Chinese numerals become digits so the digit-based parser can read them. For
                // example, "三室两厅" becomes "3室2厅". "以上" ("or more") is removed.
                typeHtml = typeHtml.Replace("零", "0").Replace("一", "1").Replace("二", "2").Replace("两", "2")
                    .Replace("三", "3").Replace("四", "4").Replace("五", "5").Replace("六", "6").Replace("七", "7")
                    .Replace("八", "8").Replace("九", "9").Replace("十", "10").Replace("以上", "");
                PerDataExtracter.TryParseHouseType1(typeHtml, ref data);
            }
            #endregion

            #region 楼层
            string floorHtml = string.Empty;
            // Floor text up to the paragraph close goes to the shared floor parser.
            if (FFHelper.TrySubString1(center, "楼层：", "</p>", out floorHtml))
            {
                PerDataExtracter.TryParseHouseFloor(floorHtml, ref data);
            }
            #endregion

            #region 联系电话
            string tel = string.Empty;
            // The phone is cleaned text up to the span close within the template block.
            if (FFHelper.TrySubString1(center, "联系电话：", "</span>", out tel))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
            }
            #endregion

            #region 联系人
            string customer = string.Empty;
            // This label uses an ASCII colon, unlike the full-width colons of the other labels, so
            // it must stay exactly as written to match.
            if (FFHelper.TrySubString1(center, "联系人:", "</span>", out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }
            #endregion

            #region 所在区域、地址
            string wyName = string.Empty, xqName = string.Empty;
            string quyu = string.Empty;
            // The region row separates parts with the &raquo; entity. Turning these into commas
            // before ClearHTML lets the split work, so "A&raquo;B" gives Wymc "A" and CommName
            // "B". Empty pieces are dropped, so stray separators do not shift the parts.
            if (FFHelper.TrySubString1(center, "区域：", "</p>", out quyu))
            {
                quyu = quyu.Replace("&raquo;", ",");
                quyu = FFHelper.ClearHTML(quyu);
                string[] qys = quyu.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (qys.Length > 0)
                {
                    data.Wymc = qys[0];
                }
                if (qys.Length > 1)
                {
                    data.CommName = qys[1];
                }
            }
            // quyu is reused for community and address; community goes into AreaName.
            if (FFHelper.TrySubString1(center, "小区：", "</p>", out quyu))
            {
                data.AreaName = FFHelper.ClearHTML(quyu);
            }
            if (FFHelper.TrySubString1(center, "地址：", "</p>", out quyu))
            {
                data.Address = FFHelper.ClearHTML(quyu);
            }
            #endregion

            // 额外数据
            if (context.IsBrowser)
            {
                #region 朝向
                string ori = string.Empty;
                // Orientation is only read for browser contexts, as cleaned text of its row.
                if (FFHelper.TrySubString1(center, "朝向：", "</p>", out ori))
                {
                    data.HouseOri = FFHelper.ClearHTML(ori);
                }
                #endregion

                #region 配套设施
                string ps = string.Empty;
                // Facility items are separated by &nbsp;. That entity becomes "-" before tags are
                // stripped, and the result is split on "-", with every piece appended, empty ones
                // included.
                if (FFHelper.TrySubString1(center, "配套：", "</p>", out ps))
                {
                    ps = ps.Replace("&nbsp;", "-");
                    ps = FFHelper.ClearHTML(ps);
                    data.RentData.HouseHave.AddRange(ps.Split('-'));
                }
                #endregion

                #region 备注
                Openlab.Utils.Html.HtmlElement xxContent = null;
                // This matches a span whose class contains "travle_body". Content receives the
                // element's HTML, not its text, so markup is kept.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ClassContains, "span", "travle_body", ref xxContent))
                {
                    data.Content = xxContent.HTML;
                }
                #endregion

                #region getimg ok
                // Pictures come from the element with id "house". Returning when it is absent
                // skips nothing else, as image collection is the last step.
                HtmlElement p = context.HtmlDocument.GetElementById("house");
                if (p == null)
                    return;
                // Each p whose class contains "item" adds a picture when its text contains "点击查看".
                // The picture URL is the trimmed href of the p's top a element, used without
                // making it absolute.
                foreach (HtmlElement item in p.GetElementsByTagName("p"))
                {
                    if (!FFHelper.ContainsString(item.CssClass, "item"))
                        continue;

                    HtmlElement imgHe = null;

                    if (OpenlabHtmlHelper.TryGetTopHtmlElement(item, "a", ref imgHe))
                    {
                        if (FFHelper.ContainsString(item.Text, "点击查看"))
                        {
                            var pic = new HouseImage();

                            pic.Image = imgHe.GetAttributeString("href", string.Empty).Trim();

                            data.AddPictureByHouseImage(pic);
                        }
                    }
                }
                #endregion

            }

        }

    }

    /// <summary>
    /// 蚌埠速营 信息提取工具
    /// </summary>
    public class SuinfSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Both overrides route to one GetData; the type is taken from the URL.
        /// </summary>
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
            // This site is read as gb2312 so that its Chinese labels match.
            CollectContext context = new CollectContext(browser, System.Text.Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            #region 类型
            // As with the other URL-typed site, "rent" anywhere in the URL marks a rental;
            // everything else is a sale.
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.出租房源;
            }
            else
            {
                data.DataType = HouseDataType.二手房;
            }
            #endregion

            string mainInfo = string.Empty;
            // The detail block lies between the rental-detail tab and the contact tab. If that cut
            // fails, the sale-detail tab is tried as the start instead.
            if (!FFHelper.TrySubString1(context.Html, "出租房源详情</li>", "交易联系方式</li>", out mainInfo))
            {
                FFHelper.TrySubString1(context.Html, "出售房源详情</li>", "交易联系方式</li>", out mainInfo);
            }

            #region 价格
            string price = string.Empty;
            // The rent label is cut first and the price label second, each up to the list close.
            if (FFHelper.TrySubString1(mainInfo, "租金：", "</ul>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            if (FFHelper.TrySubString1(mainInfo, "价格：", "</ul>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            #endregion

            #region 面积
            string areaStr = string.Empty;
            // Area text up to the list close goes to the shared area parser.
            if (FFHelper.TrySubString1(mainInfo, "面积：", "</ul>", out areaStr))
            {
                PerDataExtracter.TryParseBuildArea(areaStr, ref data);
            }
            #endregion

            #region 户型
            string typeHtml = string.Empty;
            // The layout is labelled "结构：" (structure) on this site and uses the Type1 parser.
            if (FFHelper.TrySubString1(mainInfo, "结构：", "</ul>", out typeHtml))
            {
                PerDataExtracter.TryParseHouseType1(typeHtml, ref data);
            }
            #endregion

            #region 楼层
            string floorHtml = string.Empty;
            int floorInt = 0;
            // Floors are parsed here, not by the shared parser. "所在楼层：5楼" gives ProFloor 5, and
            // "楼层总数：18层" gives FloorNum 18. Text that int.TryParse rejects leaves the value
            // unchanged.
            if (FFHelper.TrySubString1(mainInfo, "所在楼层：", "楼", out floorHtml))
            {
                floorHtml = FFHelper.ClearHTML(floorHtml);
                if (int.TryParse(floorHtml, out floorInt))
                {
                    data.HouseFloor.ProFloor = floorInt;
                }
            }
            if (FFHelper.TrySubString1(mainInfo, "楼层总数：", "层", out floorHtml))
            {
                floorHtml = FFHelper.ClearHTML(floorHtml);
                if (int.TryParse(floorHtml, out floorInt))
                {
                    data.HouseFloor.FloorNum = floorInt;
                }
            }
            #endregion

            #region 装修
            string fitment = string.Empty;
            // Fitment is read outside the browser-only block because the title built below depends
            // on it.
            if (FFHelper.TrySubString1(mainInfo, "装修程度：", "</ul>", out fitment))
            {
                data.FitmentType = FFHelper.ClearHTML(fitment);
            }
            #endregion

            #region 区域地段小区
            string wyHtml = string.Empty, xqHtml = string.Empty, qyHtml = string.Empty;
            // The region runs up to the next label, "小区地段", rather than to a tag, and goes into
            // Wymc; the address is cut from "地段：".
            if (FFHelper.TrySubString1(mainInfo, "方位：", "小区地段", out qyHtml))
            {
                data.Wymc = FFHelper.ClearHTML(qyHtml);
            }
            if (FFHelper.TrySubString1(mainInfo, "地段：", "</ul>", out qyHtml))
            {
                data.Address = FFHelper.ClearHTML(qyHtml);
            }
            #endregion

            #region 个人
            string contactHtml = string.Empty;
            // The contact block is cut from the full page, between the contact tab and the
            // online-message tab.
            FFHelper.TrySubString1(context.Html, "交易联系方式</li>", "在线留言咨询</li>", out contactHtml);

            string customer = string.Empty;
            // The name sits after "人：" and before the mobile-number label.
            if (FFHelper.TrySubString1(contactHtml, "人：", "手机号码", out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);

                // If the name cell holds the not-reviewed notice instead of a name, the contact is
                // set to the agent placeholder "中介".
                if (data.CustomerData.Customer.Contains("此信息未审核"))
                {
                    data.CustomerData.Customer = "中介";
                }
            }

            string inctel = string.Empty;
            // The phone runs from the mobile-number label to the list close.
            if (FFHelper.TrySubString1(contactHtml, "手机号码：", "</ul>", out inctel))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(inctel);
            }
            #endregion

            // No title is cut on this site, so it is composed from Address and FitmentType, for
            // example "X路 精装". Both are read above, before this line.
            data.Title = data.Address + " " + data.FitmentType;

            if (context.IsBrowser)
            {
                #region 年代
                string yearHtml = string.Empty;
                // The year text stops at "每" and is turned into HouseAge by ParseHouseYear.
                if (FFHelper.TrySubString1(mainInfo, "年份：", "每", out yearHtml))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(yearHtml);
                }
                #endregion

                #region 朝向
                string oriName = string.Empty;
                // The label after orientation varies, so "土地" is tried as the end marker first and
                // "付款" second.
                if (FFHelper.TrySubString1(mainInfo, "朝向：", "土地", out oriName))
                {
                    data.HouseOri = FFHelper.ClearHTML(oriName);
                }
                else if (FFHelper.TrySubString1(mainInfo, "朝向：", "付款", out oriName))
                {
                    data.HouseOri = FFHelper.ClearHTML(oriName);
                }
                #endregion

                #region 备注
                string other = string.Empty;
                // The remarks become Content as cleaned text up to the list close.
                if (FFHelper.TrySubString1(mainInfo, "备注说明：", "</ul>", out other))
                {
                    data.Content = FFHelper.ClearHTML(other);
                }
                #endregion
            }
        }

    }

    /// <summary>
    /// 芜湖鸿象资讯 信息提取工具
    /// </summary>
    public class WhhouseSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Both overrides share one GetData; the type is decided by which price label matches.
        /// </summary>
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
            // This site's pages are read as UTF-8.
            CollectContext context = new CollectContext(browser, System.Text.Encoding.UTF8);
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            //截取
            string mainInfo = string.Empty;
            // The detail block runs from the "bg_dashed" attribute value to the first iframe; the
            // result is not checked.
            FFHelper.TrySubString1(context.Html, "\"bg_dashed\"", "<iframe", out mainInfo);

            #region 标题
            string inTitle = string.Empty;
            // The title is cut from the full page at the element ending in "lh_25", and the inner
            // cut drops the opening tag.
            if (FFHelper.TrySubString1(context.Html, "lh_25\"", "</div>", out inTitle))
            {
                if (FFHelper.TrySubString1(inTitle, ">", "", out inTitle))
                {
                    data.Title = FFHelper.ClearHTML(inTitle);
                }
            }
            #endregion

            #region 价格
            string price = string.Empty;
            // The type follows the price label. "金：" (rent) sets a rental and "价：" (price) a sale.
            // The sale check runs second, so it decides when both match. When neither matches,
            // DataType is not set here.
            if (FFHelper.TrySubString1(mainInfo, "金：", "元", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data); data.DataType = HouseDataType.出租房源;
            }
            if (FFHelper.TrySubString1(mainInfo, "价：", "元", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data); data.DataType = HouseDataType.二手房;
            }
            #endregion

            #region 面积
            string area = string.Empty;
            // Area text stops at "平", as in "积：80平" giving "80".
            if (FFHelper.TrySubString1(mainInfo, "积：", "平", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }
            #endregion

            #region 户型
            string typeHtml = string.Empty;
            // Layout here goes to TryParseHouseType2 rather than Type1, the two being separate
            // parsers for differing formats.
            if (FFHelper.TrySubString1(mainInfo, "型：", "</strong>", out typeHtml))
            {
                PerDataExtracter.TryParseHouseType2(typeHtml, ref data);
            }
            #endregion

            #region 楼层
            string floorHtml = string.Empty;
            // These table-cell lookups use the overload with an extra numeric argument and end at
            // the cell close.
            if (FFHelper.TrySubString1(mainInfo, "总高：", 5, "</td>", out floorHtml))
            {
                PerDataExtracter.TryParseHouseFloor(floorHtml, ref data);
            }
            #endregion

            #region 区域
            string wyHtml = string.Empty;
            // The region goes into Wymc, the community name into AreaName and the address into
            // Address, reusing wyHtml.
            if (FFHelper.TrySubString1(mainInfo, "区域：", 5, "</td>", out wyHtml))
            {
                data.Wymc = FFHelper.ClearHTML(wyHtml);
            }
            if (FFHelper.TrySubString1(mainInfo, "小区名称：", 5, "</td>", out wyHtml))
            {
                data.AreaName = FFHelper.ClearHTML(wyHtml);
            }
            if (FFHelper.TrySubString1(mainInfo, "地址：", 5, "</td>", out wyHtml))
            {
                data.Address = FFHelper.ClearHTML(wyHtml);
            }
            #endregion

            // 联系方式
            string iname = string.Empty;
            // The contact name comes from the detail block, but the phone is cut from the whole
            // page at "话：".
            if (FFHelper.TrySubString1(mainInfo, "联系人：", "</strong>", out iname))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(iname);
            }
            string idh = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "话：", "</strong>", out idh))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(idh);
            }

            if (context.IsBrowser)
            {
                #region 年代
                string year = string.Empty;
                // The year is parsed into HouseAge by the shared year parser.
                if (FFHelper.TrySubString1(mainInfo, "年代：", 5, "</td>", out year))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(year);
                }
                #endregion

                #region 装修
                string fit = string.Empty;
                // Fitment and orientation are cleaned cell text.
                if (FFHelper.TrySubString1(mainInfo, "装修程度：", 5, "</td>", out fit))
                {
                    data.FitmentType = FFHelper.ClearHTML(fit);
                }
                #endregion

                #region 朝向
                string ori = string.Empty;
                if (FFHelper.TrySubString1(mainInfo, "向：", 5, "</td>", out ori))
                {
                    data.HouseOri = FFHelper.ClearHTML(ori);
                }
                #endregion

                #region 设备
                string mp = string.Empty;
                // Facilities are searched in the whole page and split on the Chinese enumeration
                // comma '、'; each piece is appended.
                if (FFHelper.TrySubString1(context.Html, "基础配套：", 5, "</td>", out mp))
                {
                    mp = FFHelper.ClearHTML(mp);
                    data.RentData.HouseHave.AddRange(mp.Split(new char[] { '、' }));
                }
                #endregion

                #region 备注
                string other = string.Empty;
                // The house description becomes Content as cleaned text.
                if (FFHelper.TrySubString1(mainInfo, "房屋介绍：", 5, "</td>", out other))
                {
                    data.Content = FFHelper.ClearHTML(other);
                }
                #endregion

                #region image  ok
                HtmlElement img = null;
                // The ul must match the class "photo-list gallery" through the Class option. Each
                // link's href inside it, made absolute against the page URL, becomes one picture.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "ul", "photo-list gallery", ref img))
                {
                    foreach (var h in img.GetElementsByTagName("a"))
                    {
                        var pic = new HouseImage();

                        pic.Image = FFHelper.GetAbsoluteUrl((h.GetAttributeString("href", "")), context.PageUrl);

                        data.AddPictureByHouseImage(pic);
                    }
                }
                #endregion
            }
        }

    }

    /// <summary>
    /// 临泉房网 
    /// </summary>
    public class LinfangwangSpiderForBrowser : HouseData
    {
        /// <summary>
        /// Both overrides share one GetData; the type is read from the page title.
        /// </summary>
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
            // This site is read as gb2312.
            CollectContext context = new CollectContext(browser, System.Text.Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        public static void GetData(CollectContext context, HouseData data)
        {
            #region 类型
            string title = string.Empty;
            // A title containing "出租房源" marks a rental; any other title marks a sale. Without a
            // title element, DataType is not set here.
            if (FFHelper.TrySubString1(context.Html, "<title>", "</title>", out title))
            {
                if (title.Contains("出租房源"))
                {
                    data.DataType = HouseDataType.出租房源;
                }
                else
                {
                    data.DataType = HouseDataType.二手房;
                }
            }
            #endregion

            string mainHtml = context.Html;
            // The detail block runs from the "nl_b" attribute value to "nl_bottom"; the cut's
            // result is not checked.
            FFHelper.TrySubString1(context.Html, "\"nl_b\"", "\"nl_bottom\"", out mainHtml);

            #region 标题
            string biaotiHtml = string.Empty;
            // The title is the first link in the block, with its opening tag dropped before
            // cleaning.
            if (FFHelper.TrySubString1(mainHtml, "<a", "</a>", out biaotiHtml))
            {
                if (FFHelper.TrySubString1(biaotiHtml, ">", "", out biaotiHtml))
                {
                    data.Title = FFHelper.ClearHTML(biaotiHtml);
                }
            }
            #endregion

            #region 价格
            string price = string.Empty;
            PerDataExtracter.TryParsePrice(price, ref data);
            // The price runs from "价格：" to the dd close and goes to TryParsePrice.
            if (FFHelper.TrySubString1(mainHtml, "价格：", "</dd>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            #endregion

            #region area
            string area = string.Empty;
            // The area cut ends at the first "M" after the label.
            if (FFHelper.TrySubString1(mainHtml, "面积：", "M", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }
            #endregion

            #region 户型
            string typeHtml = string.Empty;
            if (FFHelper.TrySubString1(mainHtml, "户型：", "</dd>", out typeHtml))
            {
                // Layout uses TryParseHouseType2, as on the previous site.
                PerDataExtracter.TryParseHouseType2(typeHtml, ref data);
            }
            #endregion

            #region 楼层
            string floorHtml = string.Empty;
            if (FFHelper.TrySubString1(mainHtml, "楼层：", "</dd>", out floorHtml))
            {
                // If the floor text still holds a full-width colon from an inner label, only the
                // part after that colon is parsed.
                if (FFHelper.ContainsString(floorHtml, "："))
                {
                    FFHelper.TrySubString1(floorHtml, "：", "", out floorHtml);
                }
                PerDataExtracter.TryParseHouseFloor(floorHtml, ref data);
            }
            #endregion

            #region 区域
            string wyHtml = string.Empty;
            // The region ends at the dd close, but the house position ends at the div close and
            // goes into Address.
            if (FFHelper.TrySubString1(mainHtml, "区域：", "</dd>", out wyHtml))
            {
                data.Wymc = FFHelper.ClearHTML(wyHtml);
            }
            if (FFHelper.TrySubString1(mainHtml, "房屋位置：", "</div>", out wyHtml))
            {
                data.Address = FFHelper.ClearHTML(wyHtml);
            }
            #endregion

            // 联系方式
            string lxr = string.Empty;
            // The contact name and phone are cut from the full page, each up to the div close.
            if (FFHelper.TrySubString1(context.Html, "联系人：", "</div>", out lxr))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(lxr);
            }
            string dh = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "电话：", "</div>", out dh))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(dh);
            }

            if (context.IsBrowser)
            {
                #region 装修
                string fit = string.Empty;
                // Fitment is cleaned text from the block.
                if (FFHelper.TrySubString1(mainHtml, "装修：", "</dd>", out fit))
                {
                    data.FitmentType = FFHelper.ClearHTML(fit);
                }
                #endregion

                #region 年代
                string yearStr = string.Empty;
                if (FFHelper.TrySubString1(mainHtml, "年份：", "</dd>", out yearStr))
                {
                    // The year text goes through the shared year parser into HouseAge.
                    data.HouseAge = PerDataExtracter.ParseHouseYear(yearStr);
                }
                #endregion

                #region 朝向
                string ori = string.Empty;
                if (FFHelper.TrySubString1(mainHtml, "朝向：", "</dd>", out ori))
                {
                    // Orientation is cleaned text up to the dd close.
                    data.HouseOri = FFHelper.ClearHTML(ori);
                }
                #endregion

                #region 配套设施
                string psStr = string.Empty;
                // Two facility lists are appended in turn: "配套设施" split on '/' and "屋内设施" split on
                // ','. Empty pieces are dropped in both.
                if (FFHelper.TrySubString1(mainHtml, "配套设施：", "</div>", out psStr))
                {
                    data.RentData.HouseHave.AddRange(psStr.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
                }
                if (FFHelper.TrySubString1(mainHtml, "屋内设施：", "</div>", out psStr))
                {
                    data.RentData.HouseHave.AddRange(psStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                }
                #endregion

                #region 备注
                string other = string.Empty;
                // The remark runs up to the "nn_text" attribute. The inner TrySubString2, with an
                // empty start and "<" as the end, keeps the leading text before the first tag. Any
                // exception it throws is swallowed, and Content is left unchanged.
                if (FFHelper.TrySubString1(mainHtml, "备注信息：", "\"nn_text", out other))
                {
                    try
                    {
                        if (FFHelper.TrySubString2(other, "", "<", out other))
                        {
                            data.Content = FFHelper.ClearHTML(other);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                #endregion

                #region image
                HtmlElement img = null;
                // The gallery is a div whose class contains "nlb_tp". Each img in it is parsed
                // into a HouseImage and its URL made absolute against the page URL.
                if (OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ClassContains, "div", "nlb_tp", ref img))
                {
                    // Only the img tags inside the gallery div are collected as listing pictures.
                    var imgs = img.GetElementsByTagName("img");
                    foreach (var item in imgs)
                    {
                        HouseImage houseImage = PerDataExtracter.ParseHouseImageByImageHtmlElement(item);
                        houseImage.Image = FFHelper.GetAbsoluteUrl(houseImage.Image, context.PageUrl);
                        data.AddPictureByHouseImage(houseImage);
                    }
                }
                #endregion
            }
        }

    }
    /// <summary>
    /// 淮南肥城同城网 信息提取工具
    /// </summary>
    public class FeichengSpider : Spider
    {
        /// <summary>
        /// The gb2312 encoding is stored in _encode because GetInfo builds its detail-page contexts
        /// with it.
        /// </summary>
        public FeichengSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            _encode = System.Text.Encoding.GetEncoding("gb2312");
        }

        /// <summary>
        /// Base setup runs first, then the root URL and the start URL for the spider type are set.
        /// Types other than rent and sale keep the base settings.
        /// </summary>
        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            listpager.RootUrl = "http://www.feicheng.ccoo.cn/";// 设定根地址，不设定则为起始网址的根地址。

            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租:
                    listpager.ListPageStartUrl = "http://www.feicheng.ccoo.cn/post/fangwu/chuzu/gr/";	// 默认起始网址
                    break;
                case SpiderType.出售:
                    listpager.ListPageStartUrl = "http://www.feicheng.ccoo.cn/post/fangwu/chushou/gr/";	// 默认起始网址
                    break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            // The next list page is found by Listpagers.GetNextPageUrl2 from the current document
            // and URL.
            string nextPage = Listpagers.GetNextPageUrl2(listpager.CurrPageHtmlDoc, listpager.CurrPageUrl);
            return nextPage;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            // Rent and sale dispatch to their own collectors; any other type throws, naming the
            // type.
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.出租:
                    return GetRentResults(listpager);
                case SpiderType.出售:
                    return GetSellResults(listpager);
                default:
                    throw new Exception(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        /// <summary>
        /// The collector scans the div with id "newscontent". Each inner div whose class equals
        /// "esfcen" and has a top link yields a candidate. Its URL is made absolute against
        /// RootUrl, and its title is the trimmed link text.
        /// </summary>
        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            List<RemindHouseInfo> results = new List<RemindHouseInfo>();
            // 主内容
            HtmlElement centerWebDiv = listpager.CurrPageHtmlDoc.GetElementById("newscontent");
            foreach (var div in centerWebDiv.GetElementsByTagName("div"))
            {
                if (!FFHelper.EqualsString(div.CssClass, "esfcen"))
                    continue;
                HtmlElement ahe = null;
                if (OpenlabHtmlHelper.TryGetTopHtmlElement(div, "a", ref ahe))
                {
                    var reminfo = new RemindHouseInfo(listpager.Key);// 提醒消息
                    reminfo.PageURL = FFHelper.GetAbsoluteUrl(ahe.GetAttributeString("href", "").Trim(), listpager.RootUrl);
                    reminfo.Title = ahe.Text.Trim();

                    string timeStr = string.Empty;
                    // The posting time is the last span in the "fccc" element, so spans [a, b, t]
                    // give t. A candidate is only added when TryParseTime accepts that text, so
                    // rows without a readable time are dropped.
                    if (FFHelper.TrySubString1(div.HTML, "\"fccc\"", "</div>", out timeStr))
                    {
                        List<string> spans = FFHelper.SplitByHtmlElement(timeStr, "span");
                        if (spans.Count > 0)
                        {
                            timeStr = spans[spans.Count - 1];

                            if (PerDataExtracter.TryParseTime(timeStr, ref reminfo))
                            {
                                results.Add(reminfo);
                            }
                        }
                    }

                }
            }
            return results;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale list pages share the rent layout, so the rent collector is reused as is.
            List<RemindHouseInfo> info = GetRentResults(listpager);
            return info;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // Each list entry becomes a context read with the stored encoding. It is filled into a
            // fresh HouseData by FeichengSpiderForBrowser.GetData, then passed with info to
            // RemindHouseInfo.Adapter by ref, and that info is returned.
            CollectContext context = new CollectContext(info, this._encode);
            HouseData data = new HouseData();
            FeichengSpiderForBrowser.GetData(context, data);
            RemindHouseInfo.Adapter(data, ref info);
            return info;
        }

    }
}
