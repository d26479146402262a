/*
 * Automates posting, refreshing and deleting housing listings on one classifieds site by driving
 * its web forms through the shared PostHelper session. LoginProc reads a token from the login page
 * and posts the credentials, then selects the site city that matches the current user's city.
 * PostHouseData chooses one of four form pages, fills that form by matching the label text in each
 * list item, uploads up to six images and submits the form. It then scrapes the user's listing
 * page for the new item's link and id. GetErrorMessage pulls a readable message out of failed
 * responses, and refresh and delete each issue one GET built from CurDataRefId.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Openlab.Utils;
using Openlab.Utils.Html;

namespace HouseClient
{
    /// <summary>
    /// 广清司精灵信息发布
    /// </summary>
    public class GqsjPost : HousePostBase
    {
        /// <summary>
        /// 出售发布地址
        /// </summary>
        private string sellUrl = "http://www.gqsj.cc/www/sendinfo/house_cs.php";
        /// <summary>
        /// 出租发布地址
        /// </summary>
        private string rentUrl = "http://www.gqsj.cc/www/sendinfo/house_cz.php";
        /// <summary>
        /// 登录地址
        /// </summary>
        private string loginUrl = "http://www.gqsj.cc/www/login.php";
        /// <summary>
        /// Form page for wanted-to-buy listings, chosen when the sub type is a wanted one and the
        /// data type is ESF.
        /// </summary>
        private string wantSellUrl = "http://www.gqsj.cc/www/sendinfo/house_qg.php";
        /// <summary>
        /// Form page for wanted-to-rent listings, chosen for wanted sub types with any data type
        /// other than ESF.
        /// </summary>
        private string wantRentUrl = "http://www.gqsj.cc/www/sendinfo/house_qz.php";

        /// <summary>
        /// Form model shared between steps: LoginProc fills it with login fields, and PostHouseData
        /// replaces it with the parsed listing form, so it holds only the form built last.
        /// </summary>
        private HousePostWebPage curPage = null;
        /// <summary>
        /// Prefix for log entries written by GetErrorMessage.
        /// </summary>
        string Tag = "GqsjPost.";

        /// <summary>
        /// 初始化GqsjPost类的新实例
        /// </summary>
        public GqsjPost()
            : base(Encoding.UTF8)
        {
        }

        /// <summary>
        /// 登录处理
        /// </summary>
        protected override void LoginProc()
        {
            // The login page body is read first because it carries the r value that must be sent
            // back in the login post.
            string body = this.PostHelper.DownloadString(this.loginUrl);
            // Fixed city cookies for the site domain are set before the login post so that they
            // travel with it and with every later request.
            this.PostHelper.SetCookie(new Cookie("GQSJ_CITY_COOKIE_PY", "yanji", "/", ".gqsj.cc"));
            this.PostHelper.SetCookie(new Cookie("GQSJ_CITY_COOKIE_NAME", "%E5%BB%B6%E5%90%89", "/", ".gqsj.cc"));
            curPage = new HousePostWebPage();
            string r = HouseHelper.Instance.GetValueByParamName(body, "r");
            curPage.SetValue("user", this.CurrentSiteUser.UserName);
            curPage.SetValue("pass", this.CurrentSiteUser.Password);
            curPage.SetValue("act", "login");
            curPage.SetValue("r", r);
            string loginPostUrl = "http://www.gqsj.cc/www/userAjax.php";
            this.PostHelper.PostForm(loginPostUrl, this.loginUrl, curPage, null, out body);
            // The reply is JSON; status 1 and status 2 both count as success, and anything else
            // goes to the message branch.
            if (body.Contains("status\":2") || body.Contains("status\":1"))
            {
                this.PostHelper.DownloadString("http://www.gqsj.cc/user/index.php", this.loginUrl);
                HousePostWebPage updateCityPage = new HousePostWebPage();
                string updateCityPostUrl = "http://www.gqsj.cc/www/sendinfo/InfoAjax.php";
                updateCityPage.SetValue("action", "chengshiliebiao");
                // The chengshiliebiao action returns JSON whose data field holds the city list
                // HTML as an escaped string.
                this.PostHelper.PostForm(updateCityPostUrl, updateCityPage, out body);
                string cityPageText = string.Empty;
                // Takes the text between {"data":" and "}. If that text is not found, no link can
                // match, so the default ID below is sent.
                CrawlHelper.TrySubString(body, "{\"data\":\"", "\"}", ref cityPageText);
                // Escaped unicode is converted, and escaped slashes are restored so that closing
                // tags and href values parse as HTML.
                cityPageText = CrawlHelper.ConvertUnionToGB2312(cityPageText);
                cityPageText = cityPageText.Replace("\\/", "/");

                HtmlDocument doc = HtmlDocument.Create(cityPageText);
                // City id sent when no link text matches the user's city.
                string ID = "82";
                foreach (var link in doc.GetElementsByTagName("a"))
                {
                    // A link matches on equal text or on containing the city name, and the first
                    // match wins because of the break.
                    if (link.Text == HouseGlobal.CurrentUser.City || CrawlHelper.ContainsString(link.Text, HouseGlobal.CurrentUser.City))
                    {
                        string href = link.GetAttributeString("href", string.Empty);
                        // The id is the text between yID(' and the next quote; for example, an
                        // href of javascript:yID('15') gives "15".
                        CrawlHelper.TrySubString(href, "yID('", "'", ref ID);
                        break;
                    }
                }
                // The same page object is reused, with action set to city and the chosen id sent
                // as Cid.
                updateCityPage.SetValue("action", "city");
                updateCityPage.SetValue("Cid", ID);
                this.PostHelper.PostForm(updateCityPostUrl, this.loginUrl, updateCityPage, null, out body);
                // Success is reported without inspecting the city-switch reply.
                LoginCallback(true, string.Empty);
            }
            else
            {
                string message = null;
                // Escaped slashes are restored, then the message is the text after msg":"<span up
                // to the next '<'. If that pattern is absent, message stays null and is passed as
                // null.
                body = body.Replace("\\/", "/");
                if (CrawlHelper.TrySubString(body, "msg\":\"<span", "<", ref message))
                    message = CrawlHelper.ConvertUnionToGB2312(message);

                LoginCallback(false, message);
            }
        }

        /// <summary>
        /// 检测登录是否成功
        /// </summary>
        /// <returns>成功返回true，否则返回false</returns>
        public override bool CheckLogin()
        {
            // Delegates to the base check, passing the sell form page and the identity label text
            // found on that form.
            return this.CheckLogin(sellUrl, "身份：");
        }

        /// <summary>
        /// 发布房源
        /// </summary>
        protected override void PostHouseData()
        {
            #region 发布url、格式化字段、获取发布页面

            // The index page is visited first; it is also the referer for the form page request
            // below.
            this.PostHelper.DownloadString("http://www.gqsj.cc/www/sendinfo/index.php");
            // Four-way choice: ESF with a wanted sub type gives wantSellUrl, another data type
            // with a wanted sub type gives wantRentUrl, and otherwise ESF gives sellUrl and the
            // rest give rentUrl.
            if (CurrentHouseData.SubType == HouseDataSubType.WantedRent || CurrentHouseData.SubType == HouseDataSubType.WantedSale)
            {
                this.CurUrl = CurrentHouseData.DataType == HouseDataType.ESF ? wantSellUrl : wantRentUrl;
            }
            else
            {
                this.CurUrl = CurrentHouseData.DataType == HouseDataType.ESF ? sellUrl : rentUrl;
            }
            this.PostHelper.BrowseModel.KeepAlive = true;
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Accept-Language"] = "zh-CN,zh;q=0.8";
            headers["Accept-Charset"] = "GBK,utf-8;q=0.7,*;q=0.3";
            headers["Accept"] = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";

            string Body = null;
            string uri = null;
            this.PostHelper.DownloadString(this.CurUrl, "http://www.gqsj.cc/www/sendinfo/index.php", headers, out Body, out uri);
            // Listing form pages contain the title label; a page without it skips all filling and
            // goes to the else branch.
            if (Body.Contains("题："))
            {
                if (!Body.Contains("<form"))
                {
                    // The body is wrapped when it has no form tag so that HousePostWebPage.Create
                    // still yields a Form to search.
                    Body = "<form>" + Body + "</form>";
                }
                curPage = HousePostWebPage.Create(Body);
                // Each list item is matched on substrings of its label text in this else-if order,
                // so an item whose text holds several labels takes only the first matching branch.
                // Indexing eles[n] throws ArgumentOutOfRangeException when an item has fewer
                // controls than expected.
                foreach (HtmlElement li in curPage.Form.GetElementsByTagName("li"))
                {
                    string t = li.Text;
                    if (t.Contains("售价："))
                    {
                        List<HtmlElement> eles = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(eles[0], CurrentHouseData.Price.ToString());
                    }
                    else if (t.Contains("身份："))
                    {
                        // The field is removed before being set, so "shenfen" ends up holding only
                        // the agent value.
                        curPage.Remove("shenfen");
                        curPage.SetValue("shenfen", "中介");
                    }
                    else if (t.Contains("户型："))
                    {
                        List<HtmlElement> eles = li.GetElementsByTagName("input");
                        HouseType ht = CurrentHouseData.HouseType;
                        // The three inputs are filled in order with rooms, halls and toilets.
                        curPage.SetFieldValue(eles[0], ht.RoomCount.ToString());
                        curPage.SetFieldValue(eles[1], ht.OfficeCount.ToString());
                        curPage.SetFieldValue(eles[2], ht.ToiletCount.ToString());
                    }
                    else if (t.Contains("面积："))
                    {
                        List<HtmlElement> eles = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(eles[0], CurrentHouseData.BuildArea.ToString());
                    }
                    else if (t.Contains("楼层："))
                    {
                        List<HtmlElement> eles = li.GetElementsByTagName("input");
                        // The first input takes the listing's floor and the second takes the
                        // building's total floor count.
                        curPage.SetFieldValue(eles[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                        curPage.SetFieldValue(eles[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                    }
                    else if (t.Contains("类型："))
                    {
                        List<HtmlElement> eles = li.GetElementsByTagName("select");
                        // The three selects take sub type, fitment and orientation; orientation
                        // gets the 朝 prefix, so "南" selects the option "朝南".
                        curPage.SetSelectByText(eles[0], CurrentHouseData.SubTypeName, 0);
                        curPage.SetSelectByText(eles[1], CurrentHouseData.ShortGanjiFitmentType, 0);
                        curPage.SetSelectByText(eles[2], "朝" + CurrentHouseData.ShortHouseOri, 0);
                    }
                    else if (t.Contains("产权："))
                    {
                        List<HtmlElement> eles = li.GetElementsByTagName("select");
                        curPage.SetSelectByText(eles[0], CurrentHouseData.PrivilegeYear, 1);
                        curPage.SetSelectByText(eles[1], CurrentHouseData.Privilege, 0);
                        eles = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(eles[0], CurrentHouseData.HouseAge.ToString());
                    }
                    else if (t.Contains("位置："))
                    {
                        List<HtmlElement> eles = li.GetElementsByTagName("input");
                        // Joined with hyphens; for example, Wymc "A", CommName "B" and AreaName
                        // "C" give "A-B-C".
                        curPage.SetFieldValue(eles[0], CurrentHouseData.Wymc + "-" + CurrentHouseData.CommName + "-" + CurrentHouseData.AreaName);
                    }
                    else if (t.Contains("区域选择："))
                    {
                        List<HtmlElement> eles = li.GetElementsByTagName("select");
                        curPage.SetSelectByText(eles[0], CurrentHouseData.Wymc, 1);
                    }
                    else if (t.Contains("押金："))
                    {
                        List<HtmlElement> eles = li.GetElementsByTagName("select");
                        // The payment mode is converted with To58String so that it matches the
                        // option text.
                        curPage.SetSelectByText(eles[0], CurrentHouseData.RentData.Payment.To58String(), 1);
                    }
                    else if (t.Contains("题："))
                    {
                        List<HtmlElement> eles = li.GetElementsByTagName("input");
                        // The title is set by the field name "tit" rather than through the inputs
                        // found in the item.
                        curPage.SetValue("tit", CurrentHouseData.Title);
                    }
                    else if (t.Contains("介："))
                    {
                        List<HtmlElement> eles = li.GetElementsByTagName("textarea");
                        // Converts HTML to plain text: <br> and <p> become CRLF, </p> is dropped,
                        // the remaining tags are stripped, and the result is trimmed and cut to
                        // 500 characters. For example, "<p>A</p><p>B</p>" becomes "A\r\nB".
                        Regex r = new Regex("<br>|<p>", RegexOptions.IgnoreCase);
                        string content = r.Replace(Content, "\r\n");
                        Regex r1 = new Regex("</p>", RegexOptions.IgnoreCase);
                        content = r1.Replace(content, string.Empty);
                        content = HouseHelper.Instance.GetInnerText(content).Trim();
                        curPage.SetValue("con", CrawlHelper.SubString(content, 500));
                    }
                }
                #endregion

                // These fields are set by name whatever labels the form shows; the *_company
                // fields carry unit words.
                curPage.SetValue("address", CurrentHouseData.Address);
                curPage.SetValue("tel", MobileNo);
                curPage.SetValue("lxr", DisplayName);
                curPage.SetValue("infoDate", "180");
                curPage.SetValue("di_company", "层");
                curPage.SetValue("gong_company", "层");
                curPage.SetValue("mianji_company", "平米");
                curPage.SetValue("shi_company", "室");
                curPage.SetValue("ting_company", "厅");
                curPage.SetValue("wei_company", "卫");
                curPage.SetValue("niandai_company", "年");
                curPage.SetValue("weizhi_company", "");
                curPage.SetValue("map", CurrentHouseData.MapInfo);

                #region 拼装自定义内容

                string Custom = string.Empty;
                curPage.SetValue("action", "submit");
                // ESF posts use classid 24 with the price unit 万. All other posts use classid 26
                // with 元 and also set the rent mode.
                if (CurrentHouseData.DataType == HouseDataType.ESF)
                {
                    curPage.SetValue("classid", "24");
                    curPage.SetValue("jiage_company", "万");
                    // Builds a plain-text summary of the listing for custom2; for example, a price
                    // of 80 begins it with "售价:80万,身份:中介".
                    Custom = "售价:" + CurrentHouseData.Price.ToString() + "万,身份:中介,户型:"
                + CurrentHouseData.HouseType + ",面积:"
                + CurrentHouseData.BuildArea.ToString() + "平米,类型:"
                + CurrentHouseData.SubTypeName + "," + CurrentHouseData.FitmentType + "," + CurrentHouseData.HouseOri + ",产权:"
                + CurrentHouseData.Privilege + ",建筑年代" + CurrentHouseData.HouseAge + "年,位置:" + CurrentHouseData.AreaName + ",楼层:第" + CurrentHouseData.HouseFloor.ProFloor
                + "层,共" + CurrentHouseData.HouseFloor.FloorNum + "层,";
                }
                else
                {
                    // The field is removed before being set, so "fangshi" holds one value: 整套出租
                    // for whole rentals and 单间出租 for any other rent type.
                    curPage.Remove("fangshi");
                    curPage.SetValue("fangshi", CurrentHouseData.RentData.RentType == RentType.Whole ? "整套出租" : "单间出租");
                    curPage.SetValue("classid", "26");
                    curPage.SetValue("jiage_company", "元");
                    Custom = "租金:" + CurrentHouseData.Price.ToString() + "元,身份:中介,户型:"
                + CurrentHouseData.HouseType + ",面积:"
                + CurrentHouseData.BuildArea.ToString() + "平米,类型:"
                + CurrentHouseData.SubTypeName + "," + CurrentHouseData.FitmentType + "," + CurrentHouseData.HouseOri + ",产权:"
                + CurrentHouseData.Privilege + ",建筑年代" + CurrentHouseData.HouseAge + "年,位置:" + CurrentHouseData.AreaName + ",楼层:第" + CurrentHouseData.HouseFloor.ProFloor
                + "层,共" + CurrentHouseData.HouseFloor.FloorNum + "层,";
                }
                curPage.SetValue("custom2", Custom);
                #endregion

                #region 上传图片

                List<HouseImage> imgs = CurrentHouseData.AllImages;
                // Only the first six images are uploaded.
                if (imgs.Count > 6)
                {
                    imgs = imgs.GetRange(0, 6);
                }
                // The upload URL carries today's date in yyyy-MM-dd form as the p parameter.
                string uploadImageUrl = "http://www.gqsj.cc/www/sendinfo/upfileas01.php?p=" + DateTime.Now.ToString("yyyy-MM-dd");
                foreach (var img in imgs)
                {
                    Dictionary<string, string> idic = new Dictionary<string, string>();
                    idic["Filename"] = Path.GetFileName(img.LocalImage);
                    idic["Upload"] = "Submit Query";
                    // A non-empty reply body is taken as the stored image reference, and an empty
                    // reply skips that image.
                    string bodyy = UploadImage(img, idic, null, uploadImageUrl, this.CurUrl, "Filedata", "application/octet-stream");
                    if (!string.IsNullOrEmpty(bodyy))
                    {
                        // References accumulate in the img field separated by commas; for example,
                        // "a.jpg" and then "b.jpg" give "a.jpg,b.jpg".
                        var img1 = curPage.GetFieldByName("img");
                        if (img1 == null || string.IsNullOrEmpty(img1.FieldValue))
                            curPage.SetValue("img", bodyy);
                        else
                            img1.FieldValue += "," + bodyy;
                    }
                }
                #endregion

                #region 提交
                // The submit URL is built from the form page URL and InfoAjax.php via
                // GetContextUrl, and the form page URL is sent as referer.
                string url = HousePostBase.GetContextUrl(this.CurUrl, "InfoAjax.php");
                this.PostHelper.PostForm(url, this.CurUrl, curPage, null, out Body);
                // Only status 1 counts as success here, unlike login, which also accepts 2.
                if (Body.Contains("status\":1"))
                {
                    string detailUrl = string.Empty;
                    string id = string.Empty;
                    // The user's listing page is scraped, and the first link containing
                    // /content.php? is taken as the new item. If no such link exists, success is
                    // still reported with an empty URL and id.
                    Body = this.PostHelper.DownloadString("http://user.gqsj.cc/user/u_xx.php", this.CurUrl);
                    HtmlDocument htmlDom = HtmlDocument.Create(Body);
                    foreach (HtmlElement link in htmlDom.GetElementsByTagName("a"))
                    {
                        string src = link.GetAttributeString("href", string.Empty);
                        if (src.Contains("/content.php?"))
                        {
                            detailUrl = HousePostBase.GetContextUrl(this.sellUrl, src);
                            id = HouseHelper.Instance.GetUrlParamByName(src, "id");
                            break;
                        }
                    }
                    base.ItemPostStop(HousePostStatus.Create(true, detailUrl, id));
                }
                else
                {
                    //发布失败
                    string error = null;
                    // Error sources are tried in order: the message inside a span, then the plain
                    // msg value, then GetErrorMessage.
                    if (CrawlHelper.TrySubString(Body, "msg\":\"<span>", "<", ref error))
                        error = CrawlHelper.ConvertUnionToGB2312(error);
                    if (string.IsNullOrEmpty(error))
                    {
                        if (CrawlHelper.TrySubString(Body, "msg\":\"", "\"", ref error))
                            error = CrawlHelper.ConvertUnionToGB2312(error);
                    }
                    if (string.IsNullOrEmpty(error))
                    {
                        error = GetErrorMessage(Body,"PostHouseData 2:");
                    }
                    // PostNext receives the message and ends this item as failed.
                    this.PostNext(error);
                }
                #endregion
            }
            else
            {
                string error = GetErrorMessage(Body,"PostHouseData:");
                // A page without the title label is not a form, so the item ends with a fixed
                // message.
                base.PostNext("正在开发中，请等待...");
            }
        }

        /// <summary>
        /// Tries, in order: the text of a single-quoted alert, the whole body when it is under 50
        /// characters, a double-quoted alert, and the text of the first table. If all of these
        /// fail, it returns StringResource.FormError and logs the body. For flag "PostHouseData:",
        /// the log prefix is "GqsjPost.PostHouseData::".
        /// </summary>
        private string GetErrorMessage(string body,string flag)
        {
            string error = null;
            CrawlHelper.TrySubString(body, "alert('", "'", ref  error);
            if (string.IsNullOrEmpty(error) && body.Length < 50)
            {
                error = body;
            }
            if (string.IsNullOrEmpty(error))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", ref  error);
            }
            if (string.IsNullOrEmpty(error))
            {
                HtmlDocument doc = HtmlDocument.Create(body);
                List<HtmlElement> tables = doc.GetElementsByTagName("table");
                if (tables.Count > 0)
                {
                    error = tables[0].Text.Trim();
                }
                if (string.IsNullOrEmpty(error))
                {
                    error = StringResource.FormError;
                    LogManager.Error(Tag + flag + ":" + body);
                }
            }
            return error;
        }

        /// <summary>
        /// 更新房源
        /// </summary>
        protected override void RefreshHouseData()
        {
            // Refresh is a single GET with CurDataRefId, and success is reported without reading
            // the reply.
            this.PostHelper.DownloadString("http://user.gqsj.cc/user/userAjax.php?act=u_update&id=" + this.CurDataRefId);
            base.ItemPostStop(HousePostStatus.Create(true, string.Empty, string.Empty));
        }

        /// <summary>
        /// 删除房源处理
        /// </summary>
        /// <returns>成功返回true，否则返回false</returns>
        protected override bool RemoteDeleteHouseData()
        {
            // The delete reply is read but not checked, and the method returns true.
            string body = this.PostHelper.DownloadString("http://user.gqsj.cc/user/userAjax.php?act=delete&id=" + this.CurDataRefId);
            return true;
        }

        /// <summary>
        /// 删除房源
        /// </summary>
        protected override void DeleteHouseData()
        {
            // The return value is ignored, and success is reported directly.
            this.RemoteDeleteHouseData();
            base.ItemPostStop(HousePostStatus.Create(true, string.Empty, string.Empty));
        }
    }
}
