using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Openlab.Utils;
using System.Windows.Forms;
using HouseClient;
using Openlab.Utils.Html;
using HtmlElement = Openlab.Utils.Html.HtmlElement;
using HtmlDocument = Openlab.Utils.Html.HtmlDocument;
namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 路演网
    /// </summary>
    public class P21918SpiderForBrowser : HouseData
    {
        /// <summary>
        /// 获得出售数据
        /// </summary>
        /// <param name="browser"></param>
        public override void GetSellData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        /// <summary>
        /// 获得出租数据
        /// </summary>
        /// <param name="browser"></param>
        public override void GetRentData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        /// <summary>
        /// 获得数据
        /// </summary>
        /// <param name="browser"></param>
        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.UTF8);
            GetData(context, this);
        }

        /// <summary>
        /// 获得数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="data"></param>
        public static void GetData(CollectContext context, HouseData data)
        {
            string htmlTemp = string.Empty;
            //1-标题
            if (FFHelper.TrySubString1(context.Html, "\"AgentIndex_Basic\"", "</h1>", out htmlTemp))
            {
                if (FFHelper.TrySubString1(htmlTemp, "<h1>", "", out htmlTemp))
                {
                    data.Title = FFHelper.ClearHTML(htmlTemp);
                }
            }
            string right = string.Empty;
            FFHelper.TrySubString1(context.Html, "\"Ant_Right\"", "\"Bg3", out right);
            //2-价格，出售价格万元，出租价金
            string price = string.Empty;
            if (FFHelper.TrySubString1(right, "金：", "元", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
                data.DataType = HouseDataType.Rent;
            }
            // Both price searches run, so when a block holds both labels the sale price and Sell
            // type overwrite the rent values set just above.
            if (FFHelper.TrySubString1(right, "价：", "万", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
                data.DataType = HouseDataType.Sell;
            }
            //3-建筑面积
            string area = string.Empty;
            if (FFHelper.TrySubString1(right, "积：", "㎡", out area))
            {
                PerDataExtracter.TryParseBuildArea(area, ref data);
            }
            //4-户型
            string type = string.Empty;
            if (FFHelper.TrySubString1(right, "房型：", "</li>", out type))
            {
                PerDataExtracter.TryParseHouseType1(type, ref data);
            }
            //5-楼层
            string floor = string.Empty;
            if (FFHelper.TrySubString1(right, "层：", "</li>", out floor))
            {
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }
            //6-小区名
            string xqmc = string.Empty;
            // Wymc is always set to this fixed value for this site, whatever the page says.
            data.Wymc = "常熟";
            if (FFHelper.TrySubString1(right, "小区：", "</li>", out xqmc))
            {
                data.AreaName = FFHelper.ClearHTML(xqmc);
            }
            //7-地址,地址是发布者填写，十分不准确。
            if (FFHelper.TrySubString1(right, "地址：", "</li>", out xqmc))
            {
                data.Address = FFHelper.ClearHtmlAndStrings(xqmc, "地图");
            }
            //8-客户联系
            string customer = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"AgentAvatar\"", "</div>", out customer))
            {
                if (FFHelper.TrySubString1(customer, ">", "", out customer))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                }
            }
            // The name label is a fallback, used only when the avatar search left the customer
            // string empty.
            if (string.IsNullOrEmpty(customer))
            {
                if (FFHelper.TrySubString1(context.Html, "姓名：", "</li>", out customer))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(customer);
                }
            }
            //9-客户电话
            string tel = string.Empty;
            if (FFHelper.TrySubString1(right, "\"Tel", "</div>", out tel))
            {
                if (FFHelper.TrySubString1(tel, ">", "", out tel))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(tel);
                }
            }
            // The fields in this block are filled only when the context comes from a live browser.
            // Collection without a browser gets only the fields above.
            if (context.IsBrowser)
            {
                //10-装修
                string fitMent = string.Empty;
                if (FFHelper.TrySubString1(right, "装修：", "</li>", out fitMent))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitMent);
                }
                //11-朝向
                string orit = string.Empty;
                if (FFHelper.TrySubString1(right, "朝向：", "</li>", out orit))
                {
                    data.HouseOri = FFHelper.ClearHTML(orit);
                }
                //12-房龄
                string orit1 = string.Empty;
                if (FFHelper.TrySubString1(right, "房龄：", "年", out orit1))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(orit1);
                }
                //13-描述
                HtmlElement div = null;
                if (HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ById, "table", "SkinContentCss", ref div))
                {
                    // Only the HTML of the first row of the description table is kept. A table
                    // with no rows gives an empty description.
                    data.Content = div.GetElementsByTagName("tr").Count > 0 ? div.GetElementsByTagName("tr")[0].HTML : "";

                }
                //14-图片
                HtmlElement rootParent = null;
                if (HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByClass, "div", "morepiclinkshow", ref rootParent))
                {
                    foreach (HtmlElement item in rootParent.GetElementsByTagName("img"))
                    {
                        HouseImage picture = new HouseImage();
                        // Relative image sources are resolved against the page URL.
                        picture.Image = FFHelper.GetAbsoluteUrl(item.GetAttributeString("src", ""), context.PageUrl);
                        data.AddPictureByHouseImage(picture);
                    }
                }
            }
        }
    }
}
namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 顾益房产交易
    /// </summary>
    public class GyfceSpiderForBrowser : HouseData
    {
        /// <summary>
        /// 获得出售数据
        /// </summary>
        /// <param name="browser"></param>
        public override void GetSellData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        /// <summary>
        /// 获得出租数据
        /// </summary>
        /// <param name="browser"></param>
        public override void GetRentData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        /// <summary>
        /// 获得数据
        /// </summary>
        /// <param name="browser"></param>
        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        /// <summary>
        /// 获得数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="data"></param>
        public static void GetData(CollectContext context, HouseData data)
        {
            //交易类型
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }
            string htmlTemp = string.Empty;
            // Rent pages are tried first. If the rent heading is missing, the sale heading is
            // used, and both share the same end marker.
            if (!FFHelper.TrySubString1(context.Html, "出租房源详情</li>", "交易联系方式</li>", out htmlTemp))
            {
                FFHelper.TrySubString1(context.Html, "出售房源详情</li>", "交易联系方式</li>", out htmlTemp);
            }
            //1-价格
            string price = string.Empty;
            if (FFHelper.TrySubString1(htmlTemp, "租金：", "</ul>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            // If both "租金：" and "价格：" appear, the later parse overwrites the first. DataType comes
            // from the URL, not from which label matched.
            if (FFHelper.TrySubString1(htmlTemp, "价格：", "</ul>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            //2-建筑面积
            string buildeArea = string.Empty;
            if (FFHelper.TrySubString1(htmlTemp, "面积：", "</ul>", out buildeArea))
            {
                PerDataExtracter.TryParseBuildArea(buildeArea, ref data);
            }
            //3-户型
            string type = string.Empty;
            if (FFHelper.TrySubString1(htmlTemp, "结构：", "</ul>", out type))
            {
                PerDataExtracter.TryParseHouseType1(type, ref data);
            }

            //4-楼层
            string floorStr = string.Empty;
            int floor = 0;
            // Floor values are set only when the cleaned text is a plain integer. On a failed
            // parse ProFloor and FloorNum stay untouched.
            if (FFHelper.TrySubString1(htmlTemp, "所在楼层：", "楼", out floorStr))
            {
                floorStr = FFHelper.ClearHTML(floorStr);
                if (int.TryParse(floorStr, out floor))
                {
                    data.HouseFloor.ProFloor = floor;
                }
            }
            if (FFHelper.TrySubString1(htmlTemp, "楼层总数：", "层", out floorStr))
            {
                floorStr = FFHelper.ClearHTML(floorStr);
                if (int.TryParse(floorStr, out floor))
                {
                    data.HouseFloor.FloorNum = floor;
                }
            }
            //5-装修
            string fitment = string.Empty;
            if (FFHelper.TrySubString1(htmlTemp, "装修程度：", "</ul>", out fitment))
            {
                data.FitmentType = FFHelper.ClearHTML(fitment);
            }
            //8-地点,方位小区地段
            string address = string.Empty;
            string wymc = string.Empty;
            string areaName = string.Empty;
            if (FFHelper.TrySubString1(htmlTemp, "方位：", "小区地段", out areaName))
            {
                data.Wymc = FFHelper.ClearHTML(areaName);
            }
            if (FFHelper.TrySubString1(htmlTemp, "地段：", "</ul>", out areaName))
            {
                data.Address = FFHelper.ClearHTML(areaName);
            }
            //联系人
            string customerHtml = string.Empty;
            FFHelper.TrySubString1(context.Html, "交易联系方式</li>", "在线留言咨询</li>", out customerHtml);
            string customer = string.Empty;
            if (FFHelper.TrySubString1(customerHtml, "人：", "手机号码", out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }
            //9-客户电话
            if (FFHelper.TrySubString1(customerHtml, "手机号码：", "</ul>", out customer))
            {
                data.CustomerData.CustomerTel = FFHelper.ClearHTML(customer);
            }
            //标题：地段+装修情况
            data.Title = data.Address + " " + data.FitmentType;


            if (context.IsBrowser)
            {
                //10-房龄
                string houseAge = string.Empty;
                if (FFHelper.TrySubString1(htmlTemp, "年份：", "每", out houseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAge);
                }
                //11-朝向
                string houseOri = string.Empty;
                // Orientation ends at "土地" when that follows. Otherwise it falls back to "付款" as
                // the end marker.
                if (FFHelper.TrySubString1(htmlTemp, "朝向：", "土地", out houseOri))
                {
                    data.HouseOri = FFHelper.ClearHTML(houseOri);
                }
                else if (FFHelper.TrySubString1(htmlTemp, "朝向：", "付款", out houseOri))
                {
                    data.HouseOri = FFHelper.ClearHTML(houseOri);
                }
                //12-描述
                string content = string.Empty;
                if (FFHelper.TrySubString1(htmlTemp, "备注说明：", "</ul>", out content))
                {
                    data.Content = FFHelper.ClearHTML(content);
                }
                //13-图片
                HtmlElement rootParent = null;
                if (HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByClass, "div", "mainp", ref rootParent))
                {
                    foreach (HtmlElement item in rootParent.GetElementsByTagName("a"))
                    {
                        HouseImage picture = new HouseImage();
                        picture.Image = item.GetAttributeString("onclick", "");
                        // The image URL is taken from the first single-quoted argument in the
                        // link's onclick script.
                        FFHelper.TrySubString1(picture.Image, "'", "'", out picture.Image);
                        picture.Image = FFHelper.GetAbsoluteUrl(picture.Image, context.PageUrl);
                        data.AddPictureByHouseImage(picture);
                    }
                }
            }
        }
    }
}
namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 快拍房产网
    /// </summary>
    public class KpfcwSpiderForBrowser : HouseData
    {
        /// <summary>
        /// 获得出售数据
        /// </summary>
        /// <param name="browser"></param>
        public override void GetSellData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        /// <summary>
        /// 获得出租数据
        /// </summary>
        /// <param name="browser"></param>
        public override void GetRentData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        /// <summary>
        /// 获得数据
        /// </summary>
        /// <param name="browser"></param>
        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        /// <summary>
        ///  获得数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="data"></param>
        public static void GetData(CollectContext context, HouseData data)
        {
            //交易类型
            if (context.PageUrl.Contains("/cz/"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }
            //据分析：该网站和该网站的列表有相同的内容,该内容在 left1 f_l 之前
            string htmlTemp = context.Html;
            FFHelper.TrySubString1(context.Html, "\"left1 f_l\"", "\"box2\"", out htmlTemp);
            //1-标题
            string biaoTitle = string.Empty;
            // The title is searched in the full page, not the narrowed section. The text after the
            // first ">" is kept as is, without HTML cleanup.
            if (FFHelper.TrySubString1(context.Html, "\"font24\"", "<", out biaoTitle))
            {
                if (FFHelper.TrySubString1(biaoTitle, ">", "", out biaoTitle))
                {
                    data.Title = biaoTitle;
                }
            }
            //2-价格
            string price = string.Empty;
            if (FFHelper.TrySubString1(htmlTemp, "价 ：", "</b>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            //3-建筑面积
            string buildeArea = string.Empty;
            if (FFHelper.TrySubString1(htmlTemp, "积 ：", "㎡", out buildeArea))
            {
                PerDataExtracter.TryParseBuildArea(buildeArea, ref data);
            }
            //4-户型
            string type = string.Empty;
            if (FFHelper.TrySubString1(htmlTemp, "户型 ：", "</li>", out type))
            {
                PerDataExtracter.TryParseHouseType1(type, ref data);
            }
            //9-地点
            string address = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "置 ：", "</li>", out address))
            {
                address = FFHelper.ClearHTML(address);
                // The location reads as "a/b/c" and fills Wymc, CommName and AreaName in that
                // order, with empty segments dropped. For example, "X/Y" sets only Wymc=X and
                // CommName=Y.
                string[] areaName = address.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (areaName.Length > 0)
                {
                    data.Wymc = areaName[0];
                }
                if (areaName.Length > 1)
                {
                    data.CommName = areaName[1];
                }
                if (areaName.Length > 2)
                {
                    data.AreaName = areaName[2];
                }
            }
            //10-客户
            string customer = string.Empty;
            if (FFHelper.TrySubString1(htmlTemp, "联系人：", "</span>", out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }
            //1-客户电话
            string customerTel = string.Empty;
            // The outer search only checks that both contact labels exist. The image URL itself is
            // the text between the first "src=" and "class" anywhere in the detail section,
            // resolved against the page URL.
            if (FFHelper.TrySubString1(htmlTemp, "联系人：", "联系电话：", out customerTel))
            {
                if (FFHelper.TrySubString1(htmlTemp, "src=", "class", out customerTel))
                {
                    data.CustomerData.CustomerTelImgUrl = FFHelper.GetAbsoluteUrl(customerTel.Trim(), context.PageUrl);
                }
            }

            if (context.IsBrowser)
            {
                //11-楼层
                string floor = string.Empty;
                if (FFHelper.TrySubString1(htmlTemp, "层 ：", "</li>", out floor))
                {
                    // The word "在" is stripped so the floor parser receives only the floor
                    // figures.
                    floor = FFHelper.ClearHtmlAndStrings(floor, "在");
                    PerDataExtracter.TryParseHouseFloor(floor, ref data);
                }
                //12-装修
                string fitMent = string.Empty;
                if (FFHelper.TrySubString1(htmlTemp, "修 ：", "</li>", out fitMent))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitMent);
                }
                //13-房龄
                string houseAge = string.Empty;
                if (FFHelper.TrySubString1(htmlTemp, "份 ：", "</li>", out houseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAge);
                }
                //14-朝向
                string houseOri = string.Empty;
                if (FFHelper.TrySubString1(htmlTemp, "向 ：", "</li>", out houseOri))
                {
                    data.HouseOri = FFHelper.ClearHTML(houseOri);
                }
                //15-描述与图片
                int index = 0;
                // Only divs with class "lh180" count. The first is the description and the second
                // holds the photos. Any further ones are ignored, so the order of these divs on
                // the page matters.
                foreach (HtmlElement item in context.HtmlDocument.GetElementsByTagName("div"))
                {
                    if (FFHelper.EqualsString(item.CssClass, "lh180"))
                    {
                        index++;
                        if (index == 1)
                        {
                            //描述
                            data.Content = item.HTML;
                        }
                        else if (index == 2)
                        {
                            //图片
                            foreach (HtmlElement itemImg in item.GetElementsByTagName("img"))
                            {
                                HouseImage picture = PerDataExtracter.ParseHouseImageByImageHtmlElement(itemImg);
                                picture.Image = FFHelper.GetAbsoluteUrl(picture.Image, context.PageUrl);
                                data.AddPictureByHouseImage(picture);
                            }
                        }
                    }
                }
            }
        }
    }
}
#if ABSENT_SITES // JiadingSpiderForBrowser, its detail reader, is in no file
namespace HouseClient.WebInfoExtracter.Website
{
    public class JiadingSpider : Spider
    {
        public JiadingSpider(SpiderKey spiderKey)
            : base(spiderKey)
        {
            _encode = Encoding.UTF8;
        }

        protected override void NextpageInit(Listpager listpager)
        {
            base.NextpageInit(listpager);
            // The root URL is used to make the relative detail links in the list absolute.
            listpager.RootUrl = @"http://www.jiading.com.cn/house/";

            switch (listpager.Key.SpiderType)
            {
                case SpiderType.CzList: listpager.ListPageStartUrl = @"http://www.jiading.com.cn/house/search.php?type=1&area=&housetype=&price=&m2=&zj=p"; break;
                case SpiderType.CsList: listpager.ListPageStartUrl = @"http://www.jiading.com.cn/house/search.php?type=3&area=&housetype=&price=&m2=&zj=p"; break;
            }
        }

        protected override string GetNextPageUrl(Listpager listpager)
        {
            // The next page is the current URL with the "pagenumber" parameter stepped by 1.
            string nextUrl = Listpagers.GetNextPageUrl(listpager.CurrPageUrl, "pagenumber", 1);
            return nextUrl;
        }

        protected override List<RemindHouseInfo> GetInfoList(Listpager listpager)
        {
            switch (listpager.Key.SpiderType)
            {
                case SpiderType.CzList: return GetRentResults(listpager);
                case SpiderType.CsList: return GetSellResults(listpager);
                // Only the rent and sale list types are supported, and any other type throws.
                default: throw new ArgumentException(string.Format("Unsupport type {0}", listpager.Key.SpiderType));
            }
        }

        public List<RemindHouseInfo> GetRentResults(Listpager listpager)
        {
            var result = new List<RemindHouseInfo>(175);
            HtmlElement table = null;
            foreach (HtmlElement item in listpager.CurrPageHtmlDoc.GetElementsByTagName("table"))
            {
                // The first table with cellpadding="4" is taken as the listing table. If there is
                // none, the result is an empty list.
                if (FFHelper.EqualsString(item.GetAttributeString("cellpadding", ""), "4"))
                {
                    table = item;
                    break;
                }
            }
            if (table != null)
            {
                foreach (HtmlElement itemTR in table.GetElementsByTagName("tr"))
                {
                    HtmlElement alink = null;
                    // Header rows without a link and rows with under seven cells are skipped.
                    if (HouseClient.OpenlabHtmlHelper.TryGetTopHtmlElement(itemTR, "a", ref alink) && itemTR.GetElementsByTagName("td").Count >= 7)
                    {
                        RemindHouseInfo info = new RemindHouseInfo(listpager.Key);
                        info.PageURL = FFHelper.GetAbsoluteUrl(alink.GetAttributeString("href", string.Empty).Trim(),listpager.RootUrl);
                        // Each link row must have a font element; cell index 6 holds the time. A
                        // row is added only if that time parses.
                        info.Title = itemTR.GetElementsByTagName("font")[0].Text;
                        HtmlElement timetd = itemTR.GetElementsByTagName("td")[6];

                        if (PerDataExtracter.TryParseTime(timetd.Text, ref info))
                        {
                            result.Add(info);
                        }
                    }
                }
            }
            return result;
        }

        public List<RemindHouseInfo> GetSellResults(Listpager listpager)
        {
            // Sale list pages share the rent page layout, so the same row parser is used.
            var result = GetRentResults(listpager);
            return result;
        }

        protected override RemindHouseInfo GetInfo(RemindHouseInfo info)
        {
            // The detail page is parsed into a fresh HouseData, and the result is copied back into
            // the same info object.
            CollectContext context = new CollectContext(info, _encode);
            HouseData houseData = new HouseData();
            JiadingSpiderForBrowser.GetData(context, houseData);
            RemindHouseInfo.Adapter(houseData, ref info);
            return info;
        }
    }
}
#endif
namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 申丰房产网
    /// </summary>
    public class Sf0797SpiderForBrowser : HouseData
    {
        /// <summary>
        /// 获得出售数据
        /// </summary>
        /// <param name="browser"></param>
        public override void GetSellData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        /// <summary>
        /// 获得出租数据
        /// </summary>
        /// <param name="browser"></param>
        public override void GetRentData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        /// <summary>
        /// 获得数据
        /// </summary>
        /// <param name="browser"></param>
        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        /// <summary>
        /// 获得数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="data"></param>
        public static void GetData(CollectContext context, HouseData data)
        {
            //该网站采用了跳转方式，将跳转后的页面提取，重新处理
            if (!FFHelper.ContainsString(context.Html, "<body"))
            {
                string u = string.Empty;
                FFHelper.TrySubString1(context.Html, "url=", "\"", out u);
                HousePostData post = new HousePostData(context.Encoding, new HouseClient.HttpClient());
                context.Html = post.DownloadString(u);
                context.HtmlDocument = HtmlDocument.Create(context.Html);
            }
            string htmlTemp = string.Empty;
            //1-标题
            if (FFHelper.TrySubString1(context.Html, "<h1>", "</h1>", out htmlTemp))
            {
                data.Title = FFHelper.ClearHTML(htmlTemp);
            }
            string right = string.Empty;
            FFHelper.TrySubString1(context.Html, "\"house_info\"", "</div", out right);
            //2-价格，出售价格万元，出租价金
            string price = string.Empty;
            // The else-if makes rent win here. A block that carries "金：" is never read as a sale,
            // even if "价：" is also present.
            if (FFHelper.TrySubString1(right, "金：", "元", out price))
            {
                data.DataType = HouseDataType.Rent;
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            else if (FFHelper.TrySubString1(right, "价：", "万", out price))
            {
                data.DataType = HouseDataType.Sell;
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            //3-建筑面积
            string area = string.Empty;
            // The text between "户型：" and "平米" holds the layout followed by the area, and the last
            // number in it is taken as the area. For example, "3室2厅 120平米" gives 120.
            if (FFHelper.TrySubString1(right, "户型：", "平米", out area))
            {
                data.BuildArea = FFHelper.SubLastFloatFromString(area);
            }
            //4-户型
            string type = string.Empty;
            // The search takes the first "型：" inside the block, and that match can sit inside a
            // longer label ending in the same characters.
            if (FFHelper.TrySubString1(right, "型：", "</li>", out type))
            {
                PerDataExtracter.TryParseHouseType1(type, ref data);
            }
            //5-楼层
            string floor = string.Empty;
            if (FFHelper.TrySubString1(right, "类型：", "</li>", out floor))
            {
                // When the value has a hyphen, only the part after the first hyphen is parsed as
                // the floor. For example, "A-5/12" is parsed as "5/12".
                if (FFHelper.ContainsString(floor, "-"))
                {
                    FFHelper.TrySubString1(floor, "-", "", out floor);
                }
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }
            //6-地址,地址是发布者填写，十分不准确。
            string wymc = string.Empty;
            if (FFHelper.TrySubString1(right, "位置：", "</li>", out wymc))
            {
                wymc = FFHelper.ClearHTML(wymc);
                if (FFHelper.ContainsString(wymc, "-"))
                {
                    // The part before the first hyphen becomes Wymc. Address always keeps the full
                    // cleaned text, hyphen included.
                    data.Wymc = wymc.Split('-')[0];
                }
                data.Address = wymc;
            }
            //7-客户联系,\"de_pople\"
            string yh = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "\"de_pople\"", "clear", out yh))
            {
                string ygmc = string.Empty;
                if (FFHelper.TrySubString1(yh, "姓名：", "<", out ygmc))
                {
                    data.CustomerData.Customer = FFHelper.ClearHTML(ygmc);
                }
                if (FFHelper.TrySubString1(yh, "电话：", "</strong>", out ygmc))
                {
                    data.CustomerData.CustomerTel = FFHelper.ClearHTML(ygmc);
                }
            }
            if (context.IsBrowser)
            {
                //10-房龄
                string houseAge = string.Empty;
                if (FFHelper.TrySubString1(right, "龄：", "</li>", out houseAge))
                {
                    data.HouseAge = PerDataExtracter.ParseHouseYear(houseAge);
                }
                //11-朝向
                string houseOri = string.Empty;
                if (FFHelper.TrySubString1(right, "向：", "</li>", out houseOri))
                {
                    data.HouseOri = FFHelper.ClearHTML(houseOri);
                }
                //2-装修
                string fitMent = string.Empty;
                if (FFHelper.TrySubString1(right, "装修情况：", "</li>", out fitMent))
                {
                    data.FitmentType = FFHelper.ClearHTML(fitMent);
                }
                //3-配套
                string supporting = string.Empty;
                if (FFHelper.TrySubString1(right, "配套设施：", "</li>", out supporting))
                {
                    if (supporting.Contains(">"))
                    {
                        FFHelper.TrySubString1(supporting, ">", "<", out supporting);
                    }
                    // The facilities text is split on single spaces and every piece is appended,
                    // empty pieces from double spaces included. Repeated calls on the same data
                    // keep adding to the list.
                    data.RentData.HouseHave.AddRange(supporting.Split(' '));
                }
                //13-描述
                HtmlElement div = null;
                if (HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ById, "div", "explain", ref div))
                {
                    foreach (HtmlElement item in div.GetElementsByTagName("p"))
                    {
                        // The HTML of every paragraph is appended to Content, so any content
                        // already present is kept in front.
                        data.Content += item.HTML;
                    }
                    foreach (HtmlElement item in div.GetElementsByTagName("img"))
                    {
                        HouseImage image = PerDataExtracter.ParseHouseImageByImageHtmlElement(item);
                        data.AddPictureByHouseImage(image);
                    }
                }
            }
        }
    }
}
namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 置尚网络
    /// </summary>
    public class ZshouseSpiderForBrowser : HouseData
    {
        /// <summary>
        /// 获得出售数据
        /// </summary>
        /// <param name="browser"></param>
        public override void GetSellData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        /// <summary>
        /// 获得出租数据
        /// </summary>
        /// <param name="browser"></param>
        public override void GetRentData(WebBrowser browser)
        {
            this.GetData(browser);
        }

        /// <summary>
        /// 获得数据
        /// </summary>
        /// <param name="browser"></param>
        public void GetData(WebBrowser browser)
        {
            CollectContext context = new CollectContext(browser, Encoding.GetEncoding("gb2312"));
            GetData(context, this);
        }

        /// <summary>
        /// 获得数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="data"></param>
        public static void GetData(CollectContext context, HouseData data)
        {
            //交易类型
            if (context.PageUrl.Contains("rent"))
            {
                data.DataType = HouseDataType.Rent;
            }
            else
            {
                data.DataType = HouseDataType.Sell;
            }
            //1-标题
            string htmlTemp = string.Empty;
            if (FFHelper.TrySubString1(context.Html, "[标题]</span>", "</li>", out htmlTemp))
            {
                data.Title = FFHelper.ClearHTML(htmlTemp);
            }
            string right = string.Empty;
            // The block runs between two "agent_detail" markers. Price, floor, address, phone,
            // fitting and orientation are searched only in this block.
            FFHelper.TrySubString1(context.Html, "agent_detail", "agent_detail", out right);
            //2-价格，出售价格万元，出租价金
            string price = string.Empty;
            if (FFHelper.TrySubString1(right, "金：", "</span>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            // Both price labels are tried, and a later match overwrites the earlier one.
            if (FFHelper.TrySubString1(right, "价：", "</span>", out price))
            {
                PerDataExtracter.TryParsePrice(price, ref data);
            }
            //3-建筑面积，户型 类型：单元房 户型：2室2厅1卫 面积：99.46米 [总楼层]13/[所在楼层]04/[装修状况]装修毛坯/[付款方式]一次性付款/
            string htmlStr = string.Empty;
            string[] items;
            if (FFHelper.TrySubString1(context.Html, "a_detail012", "</ul>", out htmlStr))
            {
                htmlStr = FFHelper.ClearHTML(htmlStr);
                // The summary is split on "|". Pieces with "米" are read as area. Pieces with a
                // room, hall or bath character are read as layout, using the text after "]".
                items = htmlStr.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in items)
                {
                    if (FFHelper.ContainsString(item, "米"))
                    {
                        PerDataExtracter.TryParseBuildArea(item, ref data);
                    }
                    else if (FFHelper.ContainsString(item, "室") || FFHelper.ContainsString(item, "厅") || FFHelper.ContainsString(item, "卫"))
                    {
                        string value = string.Empty;
                        if (FFHelper.TrySubString1(item, "]", "", out value))
                        {
                            PerDataExtracter.TryParseHouseType1(value, ref data);
                        }
                    }
                }
            }
            //4-楼层
            string floor = string.Empty;
            if (FFHelper.TrySubString1(right, "楼层：", "</span>", out floor))
            {
                // The "F" suffixes are removed before parsing. For example, "5F/12F" becomes
                // "5/12".
                floor = floor.Replace("F", "");
                PerDataExtracter.TryParseHouseFloor(floor, ref data);
            }
            //8-地点
            string address = string.Empty;
            string wymc = string.Empty;
            string outAddress = string.Empty;
            string areaName = string.Empty;
            if (FFHelper.TrySubString1(right, "址：", "<", out outAddress))
            {
                // "&nbsp;" separates district from street. The first piece becomes Wymc and the
                // second becomes Address.
                string value = outAddress.Replace("&nbsp;", ";");
                items = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (items.Length > 0)
                {
                    data.Wymc = items[0];
                }
                if (items.Length > 1)
                {
                    data.Address = items[1];
                }
            }
            // The first bracketed text after "a_detail012" is taken as the area name.
            if (FFHelper.TrySubString1(context.Html, "a_detail012", "ul", out outAddress))
            {
                if (FFHelper.TrySubString1(outAddress, "[", "]", out outAddress))
                {
                    data.AreaName = outAddress;
                }

            }
            //9-客户联系
            string customer = string.Empty;
            string agent_img = string.Empty;
            FFHelper.TrySubString1(context.Html, "agent_img", "agent_img", out agent_img);
            // "名：" is tried first, and "经纪人：" only when that label is absent.
            if (FFHelper.TrySubString1(agent_img, "名：", "<", out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }
            else if (FFHelper.TrySubString1(agent_img, "经纪人：", "<", out customer))
            {
                data.CustomerData.Customer = FFHelper.ClearHTML(customer);
            }
            //10-客户电话
            string tel = string.Empty;
            if (FFHelper.TrySubString1(right, "看房咨询", "<", out tel))
            {
                // Colons of both widths are removed so only the number remains.
                data.CustomerData.CustomerTel = FFHelper.ClearHtmlAndStrings(tel, ":", "：");
            }

            if (context.IsBrowser)
            {
                //11-装修
                string fitStr = string.Empty;
                if (FFHelper.TrySubString1(right, "装修：", "</span>", out fitStr))
                {
                    // The word "装修" is removed from the value. For example, "装修毛坯" becomes "毛坯".
                    fitStr = fitStr.Replace("装修", "");
                    data.FitmentType = FFHelper.ClearHTML(fitStr);
                }
                //12-朝向
                string orist = string.Empty;
                if (FFHelper.TrySubString1(right, "朝向：", "</span>", out orist))
                {
                    data.HouseOri = FFHelper.ClearHTML(orist);
                }
                //12-描述
                HtmlElement div = null;
                if (HouseClient.OpenlabHtmlHelper.TryGetHtmlElement(context.HtmlDocument, TryGetHEByTagEnum.ByClass, "div", "con-abstruct em2", ref div))
                {
                    data.Content = div.HTML;
                }
                //13-图片
                List<HtmlElement> div_s = context.HtmlDocument.GetElementsByTagName("div");
                foreach (HtmlElement item in div_s)
                {
                    // From each "vill_pic" div, the href of its top link is taken as a photo URL,
                    // unresolved.
                    if (FFHelper.EqualsString(item.CssClass, "vill_pic"))
                    {
                        HtmlElement urlImage = null;
                        if (HouseClient.OpenlabHtmlHelper.TryGetTopHtmlElement(item, "a", ref urlImage))
                        {
                            HouseImage image = new HouseImage();
                            image.Image = urlImage.GetAttributeString("href", "");
                            data.AddPictureByHouseImage(image);
                        }
                    }
                }
            }
        }
    }
}
