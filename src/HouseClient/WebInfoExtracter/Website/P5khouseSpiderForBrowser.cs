/*
 * Extracts a house listing from one site's page into a HouseData object, working from either a
 * live WebBrowser or a prepared CollectContext. GetData picks between two page layouts by which
 * pair of section markers the HTML contains, then hands off to GetData1 or GetData2. Both follow
 * the same sequence: title, then a price block whose text is searched for nearly every later
 * field, then contact details. Only when the context comes from a browser do they go on to
 * fitment, orientation, age, features, description and photos. Rent versus sale is decided from
 * the price unit on the page, not from which entry point was called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using HouseClient;
using Openlab.Utils.Html;
using HouseClient.WebInfoExtracter;
using HtmlElement = Openlab.Utils.Html.HtmlElement;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// Both overrides run the same extraction, so a rent call on a sale page still yields a sale
    /// record, because DataType is set from the price text.
    /// </summary>
    public class P5khouseSpiderForBrowser : HouseData
    {
        public override void GetSellData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        public override void GetRentData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        public void GetData(System.Windows.Forms.WebBrowser browser)
        {
            // The page is read as UTF-8, and the context then supplies Html, PageUrl and the
            // HtmlDocument used below. The instance itself is the HouseData that gets filled.
            CollectContext context = new CollectContext(browser, Encoding.UTF8);

            GetData(context, this);
        }

        /// <summary>
        /// Tests the first layout's markers before the second. A page matching neither is left
        /// untouched and no error is raised. The substring found here is discarded and fetched
        /// again inside the chosen method.
        /// </summary>
        public static void GetData(CollectContext context, HouseData data)
        {
            string start = string.Empty;

            if (context.Html.TrySubString1("\"jg\"", "\"tools\"", out start))
            {
                GetData1(context, data);
            }
            else if (context.Html.TrySubString1("\"info\"", "\"share\"", out start))
            {
                GetData2(context, data);
            }
        }

        /// <summary>
        /// Parses the layout built around a "jg" … "tools" block, where each field is a list item
        /// closed by &lt;/li&gt;.
        /// </summary>
        public static void GetData1(CollectContext context, HouseData data)
        {
            #region

            #region 标题
            string title_html = string.Empty;
            string title = string.Empty;

            // The title is narrowed in two steps: first the stretch from the "title" marker to
            // </h1>, then the part after <h1>, with tags cleared.
            if (context.Html.TrySubString1("\"title\"", "</h1>", out title_html))
            {
                if (title_html.TrySubString1("<h1>", "", out title))
                {
                    data.Title = title.ClearHTML();
                }
            }
            #endregion

            #region 价格
            string price_html = string.Empty;
            // The return value is ignored here. When this method is reached through GetData, this
            // marker pair is already known to be present, and price_html becomes the block in
            // which all later fields are searched.
            context.Html.TrySubString1("\"jg\"", "\"tools\"",
                                       out price_html);

            string price = string.Empty;
            // Rent is tried first: a price ending in 元/月 marks a rental and sets Out, otherwise a
            // price ending in 万元 marks a sale and sets Sell. If neither unit is found, both price
            // and DataType are left as they were.
            if (price_html.TrySubString1("￥", "元/月", out price))
            {//租
                PerDataExtracter.TryParsePrice(price, ref data);
                data.DataType = HouseDataType.Out;
            }
            else if (price_html.TrySubString1("￥", "万元", out price))
            {//卖
                PerDataExtracter.TryParsePrice(price, ref data);
                data.DataType = HouseDataType.Sell;
            }
            
            #endregion

            #region 建筑面积
            string acreage_html = string.Empty;
            // Each labelled field is matched by the last character of its label plus the
            // full-width colon, for example 积： for the building area, and is read up to the
            // closing tag or unit.
            if (price_html.TrySubString1("积：", "㎡", out acreage_html))
            {
                PerDataExtracter.TryParseBuildArea(acreage_html, ref data);
            }
            #endregion

            #region 房型
            string HouseType_html = string.Empty;
            if (price_html.TrySubString1("型：", "</li>", out HouseType_html))
            {
                PerDataExtracter.TryParseHouseType1(HouseType_html, ref data);
            }
            #endregion

            #region 楼层
            string FloorInfo_html = string.Empty;
            if (price_html.TrySubString1("层：", "</li>", out FloorInfo_html))
            {
                PerDataExtracter.TryParseHouseFloor(FloorInfo_html, ref data);
            }
            #endregion

            #region 小区


            #region 小区名字
            string AreaName_html = string.Empty;
            // Wymc comes from the page URL rather than the HTML, so it is set even when the
            // community fields below are absent.
            data.Wymc = Partner.Obletix.Task.Common.P5khouseListPageTaskPrototype.GetWymc(context.PageUrl);

            if (price_html.TrySubString1("区：", "</li>", out AreaName_html))
            {
                // The community name is cleared of tags and of the listed link labels and
                // parentheses before it is stored.
                data.AreaName = AreaName_html.ClearHtmlAndStrings("(", "房源", "相册", "行情", ")");
            }
            #endregion

            #region 小区地点


            string Community_html = string.Empty;
            if (price_html.TrySubString1("址：", "</li>", out Community_html))
            {
                data.Address = Community_html.ClearHtmlAndStrings("(", "在大地图上查看", ")");
            }
            #endregion

            #endregion

            #region 联系人
            string Contact_html = string.Empty;//联系方式
            // The contact block runs from the "tel" marker to the next <ul. The phone is the text
            // after its first > up to <div>, and the name is the text inside that div. Tel_html is
            // reused for the name.
            if (price_html.TrySubString1("\"tel\"", "<ul", out Contact_html))
            {
                #region 电话
                string Tel_html = string.Empty;
                if (Contact_html.TrySubString1(">", "<div>", out Tel_html))
                {
                    data.CustomerData.CustomerTel = Tel_html.ClearHTML();
                }
                #endregion

                #region 姓名
                if (Contact_html.TrySubString1("<div>", "</div>", out Tel_html))
                {
                    data.CustomerData.Customer = Tel_html.ClearHTML();
                }
                #endregion
            }
            #endregion

            #region 检查浏览器
            // Only browser-backed contexts get these fields. The description and photos query
            // context.HtmlDocument, while the text fields read price_html alone.
            if (context.IsBrowser)
            {
                

                #region 裝修

                string fitment_html = string.Empty;
                if (price_html.TrySubString1("装修情况：", "</li>", out fitment_html))
                {
                    data.FitmentType = fitment_html.ClearHTML();
                }
                #endregion

                #region 朝向

                string direction_html = string.Empty;
                if (price_html.TrySubString1("向：", "</li>", out direction_html))
                {
                    data.HouseOri = direction_html.ClearHTML();
                }
                #endregion

                #region 房龄

                string houseage_html = string.Empty;
                if (price_html.TrySubString1("代：", "</li>", out houseage_html))
                {
                    // House age goes through ParseHouseYear instead of being stored as cleared
                    // text like the neighbouring fields.
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseage_html);
                }
                #endregion

                #region 房屋配置
                string feature_html = string.Empty;
                // The numeric argument is passed to TrySubString1 as is. The features text is
                // split on ASCII commas only and appended to RentData.HouseHave, even for sale
                // listings, so running this twice on the same data adds the items again.
                if (price_html.TrySubString1("置：", 10, "</li>", out feature_html))
                {
                    feature_html = feature_html.ClearHTML();
                    data.RentData.HouseHave.AddRange(feature_html.Split(','));
                }
                #endregion

                #region 楼盘介绍
                HtmlElement Content_html = null;
                // The description comes from the div with class "kuang jbinfo2", taken between its
                // </ul> and the text piclist, then narrowed by TrySubString4 from a line break to
                // the next tag. data.Content is assigned whenever the div exists, even if the
                // narrowing steps find nothing.
                if (HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "div", "kuang jbinfo2", ref Content_html))
                {
                    string contetn_html_retern = string.Empty;

                    if (Content_html.HTML.TrySubString1("</ul>", "piclist", out contetn_html_retern))
                    {
                        contetn_html_retern.TrySubString4("\r\n", "<", out contetn_html_retern);
                    }

                    data.Content = contetn_html_retern;
                }
                #endregion

                #region 图片

                HtmlElement house_photo_class = null;
                if (HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "div", "piclist", ref house_photo_class))
                {
                    // Every img inside the piclist div becomes one HouseImage, with its src
                    // resolved against PageUrl so that relative paths become absolute.
                    foreach (HtmlElement e in (IEnumerable<HtmlElement>)house_photo_class.GetElementsByTagName("img"))
                    {

                        HouseImage image = new HouseImage();
                        image.Image = FFHelper.GetAbsoluteUrl(e.GetAttributeString("src", ""), context.PageUrl);
                        data.AddPictureByHouseImage(image);


                    }
                }
                #endregion

            }
            #endregion

            #endregion
        }

        /// <summary>
        /// Parses the layout built around an "info" … "share" block, where fields sit in dt/dd
        /// pairs. It repeats GetData1 step for step with different markers.
        /// </summary>
        public static void GetData2(CollectContext context, HouseData data)
        {
            #region

            #region 标题
            string title_html = string.Empty;
            string title = string.Empty;

            if (context.Html.TrySubString1("\"title\"", "</h1>", out title_html))
            {
                if (title_html.TrySubString1("<h1>", "", out title))
                {
                    data.Title = title.ClearHTML();
                }
            }
            #endregion

            #region 价格
            string price_html = string.Empty;
            context.Html.TrySubString1("\"info\"", "\"share\"",
                                       out price_html);

            string price = string.Empty;
            // In this layout rent is marked by 金： before a 元/月 price and sale by 价： before a price
            // in 万, and rent is again tested first.
            if (price_html.TrySubString1("金：", "元/月", out price))
            {//租
                PerDataExtracter.TryParsePrice(price, ref data);
                data.DataType = HouseDataType.Out;
            }
            else if (price_html.TrySubString1("价：", "万", out price))
            {//卖
                PerDataExtracter.TryParsePrice(price, ref data);
                data.DataType = HouseDataType.Sell;
            }

            #endregion

            #region 建筑面积
            string acreage_html = string.Empty;
            if (price_html.TrySubString1("积：", "㎡", out acreage_html))
            {
                PerDataExtracter.TryParseBuildArea(acreage_html, ref data);
            }
            #endregion

            #region 房型
            string HouseType_html = string.Empty;
            // Field values end at </dd> here, while the community name and address end at </dt>.
            if (price_html.TrySubString1("型：", "</dd>", out HouseType_html))
            {
                PerDataExtracter.TryParseHouseType1(HouseType_html, ref data);
            }
            #endregion

            #region 楼层
            string FloorInfo_html = string.Empty;
            if (price_html.TrySubString1("层：", "</dd>", out FloorInfo_html))
            {
                PerDataExtracter.TryParseHouseFloor(FloorInfo_html, ref data);
            }
            #endregion

            #region 小区


            #region 小区名字
            string AreaName_html = string.Empty;
            data.Wymc = Partner.Obletix.Task.Common.P5khouseListPageTaskPrototype.GetWymc(context.PageUrl);

            if (price_html.TrySubString1("区：", "</dt>", out AreaName_html))
            {
                data.AreaName = AreaName_html.ClearHtmlAndStrings("(", "房源", "相册", "行情", ")");
            }
            #endregion

            #region 小区地点


            string Community_html = string.Empty;
            if (price_html.TrySubString1("址：", "</dt>", out Community_html))
            {
                // Unlike GetData1, the address cleaning here also removes 近地图.
                data.Address = Community_html.ClearHtmlAndStrings("(", "在大地图上查看", "近地图", ")");
            }
            #endregion

            #endregion

            #region 联系人
            string Contact_html = string.Empty;//联系方式
            // The contact block is the "jg" element up to its first </span>. The phone is the text
            // inside <b>, and the name is what follows <span>.
            if (price_html.TrySubString1("\"jg\"", "</span>", out Contact_html))
            {
                #region 电话
                string Tel_html = string.Empty;
                if (Contact_html.TrySubString1("<b>", "</b>", out Tel_html))
                {
                    data.CustomerData.CustomerTel = Tel_html.ClearHTML();
                }
                #endregion

                #region 姓名
                if (Contact_html.TrySubString1("<span>", "", out Tel_html))
                {
                    data.CustomerData.Customer = Tel_html.ClearHTML();
                }
                #endregion
            }
            #endregion

            #region 检查浏览器
            if (context.IsBrowser)
            {


                #region 裝修

                string fitment_html = string.Empty;
                // The end marker </d matches both </dd> and </dt>, so each of these fields stops
                // at whichever closing tag comes first.
                if (price_html.TrySubString1("装修情况：", "</d", out fitment_html))
                {
                    data.FitmentType = fitment_html.ClearHTML();
                }
                #endregion

                #region 朝向

                string direction_html = string.Empty;
                if (price_html.TrySubString1("向：", "</d", out direction_html))
                {
                    data.HouseOri = direction_html.ClearHTML();
                }
                #endregion

                #region 房龄

                string houseage_html = string.Empty;
                if (price_html.TrySubString1("代：", "</d", out houseage_html))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseage_html);;
                }
                #endregion

                #region 房屋配置
                string feature_html = string.Empty;
                if (price_html.TrySubString1("置：", 10, "</d", out feature_html))
                {
                    feature_html = feature_html.ClearHTML();
                    // As in GetData1, features are split on ASCII commas and appended to
                    // RentData.HouseHave.
                    data.RentData.HouseHave.AddRange(feature_html.Split(','));
                }
                #endregion

                #region 楼盘介绍
                HtmlElement Content_html = null;
                if (HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "div", "kuang jbinfo2", ref Content_html))
                {
                    string contetn_html_retern  = string.Empty;

                    if (Content_html.HTML.TrySubString1("</ul>", "piclist", out contetn_html_retern))
                    {
                        contetn_html_retern.TrySubString4("\r\n", "<", out contetn_html_retern);
                    }

                    data.Content = contetn_html_retern;
                }
                #endregion

                #region 图片

                HtmlElement house_photo_class = null;
                if (HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.Class, "div", "piclist", ref house_photo_class))
                {
                    foreach (HtmlElement e in (IEnumerable<HtmlElement>)house_photo_class.GetElementsByTagName("img"))
                    {
                        HouseImage image = new HouseImage();
                        image.Image = FFHelper.GetAbsoluteUrl(e.GetAttributeString("src", ""), context.PageUrl);
                        data.AddPictureByHouseImage(image);


                    }
                }
                #endregion

            }
            #endregion

            #endregion
        }
    }
}
