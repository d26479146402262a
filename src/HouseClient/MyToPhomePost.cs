/*
 * Automates an agent account on a listing site whose pages use the gb2312 encoding: it logs in,
 * publishes sale or rent listings, takes them down and refreshes them. LoginProc fills the login
 * form and either posts it at once or waits for a captcha code that InputImageCodeCallback passes
 * to SubmitLogin. After a successful login, ReGetUrl scans the account menu for the real publish
 * and management links and for siteId. PostHouseData then fills the publish form by block label,
 * uploads pictures into that form, posts it and reads the management list for the new listing. The
 * fields fromCityId, siteId, isFindUrl and curPage carry state from login into posting, so login
 * has to come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.IO;
using HouseCommon;
using Openlab.Utils.Html;
using Newtonsoft.Json;
using System.Web;
namespace HouseClient
{
    //楼盘名称为小区内输入框的文字，可能从下拉中选取也可以是自定义的输入框文字
    public class MyToPhomePost : HousePostBase
    {
        #region --变量--
        /// <summary>
        /// Prefix added to every log message this class writes, so errors can be traced to the
        /// method that logged them.
        /// </summary>
        string Tag = "MyToPhomePost.";
        /// <summary>
        /// Both placeholders take CityId. LoginProc formats this field in place, so after the first
        /// call it holds a finished URL and is also the base for the captcha, form-post and
        /// fallback-login URLs.
        /// </summary>
        string loginUrl = "http://sso.{0}.mytophome.com/login_agent.jsp?city={0}";
        /// <summary>
        /// Fallback template: {0} is CityId, {1} is fromCityId from the login page and {2} is
        /// siteId. ReGetUrl may overwrite it with a finished link, and isFindUrl records whether
        /// that happened.
        /// </summary>
        string sellUrl = "http://ia.{0}.mytophome.com/admin/newpropJourManage/loadPropJournal.do?mthPropJournal.userId=&cityId={1}&salesType=S&siteId={2}&crmId=&propertyType=Z";
        string rentUrl = "http://ia.{0}.mytophome.com/admin/newpropJourManage/loadPropJournal.do?mthPropJournal.userId=&cityId={1}&salesType=R&siteId={2}&propertyType=Z";
        // 客户库存管理：
        string selMageUrl = "http://ia.{0}.mytophome.com/admin/newsalerent/queryPropJour.do?cityId={1}&salesType=S&propJour.status=1&sar.agentTitle=0&siteId={2}&propertyType=Z";
        /// <summary>
        /// Templates for the sale and rent management lists, with the same three placeholders as
        /// the publish templates. They are read after a successful post to find the newly created
        /// listing.
        /// </summary>
        string rentMaUrl = "http://ia.{0}.mytophome.com/admin/newsalerent/queryPropJour.do?cityId={1}&salesType=R&propJour.status=1&sar.agentTitle=0&siteId={2}&propertyType=Z";

        //保存从主框架页获取的信息
        string fromCityId = string.Empty;
        /// <summary>
        /// Like fromCityId, it is read from a hidden field of the login page when LoginProc runs.
        /// </summary>
        string oid = string.Empty;
        string siteId = string.Empty;
        /// <summary>
        /// The form being worked on. It holds the login form during login, the publish form while
        /// posting (UploadImages also writes picture ids into it) and an empty page during refresh.
        /// </summary>
        HousePostWebPage curPage = null;
        /// <summary>
        /// Set only when the account menu has a link labelled for publishing a sale. When it is
        /// set, PostHouseData uses the stored URLs as they are and does not format them.
        /// </summary>
        bool isFindUrl = false;
        #endregion
        /// <summary>
        /// Passes gb2312 to the base class, which presumably uses it to encode and decode the
        /// site's pages.
        /// </summary>
        public MyToPhomePost()
            : base(Encoding.GetEncoding("gb2312"))
        {
        }

        #region --重写方法--
        /// <summary>
        /// post 登录处理方法
        /// </summary>
        protected override void LoginProc()
        {
            //提交登陆
            this.loginUrl = string.Format(this.loginUrl, CityId);
            // The login page has to contain a form; GetFormHtmlByIndex returning nothing is
            // treated as a network or service failure and reported through LoginCallback.
            string body = PostHelper.DownloadString(this.loginUrl);
            string formHtml = HousePostWebPage.GetFormHtmlByIndex(body, 1);
            if (!string.IsNullOrEmpty(formHtml))
            {
                // The page must contain elements with the ids fromCityId and oid. Their values are
                // kept for building later URLs, since the site's own city id can differ from
                // CityId.
                HtmlDocument doc = HtmlDocument.Create(body);
                HtmlElement fromCityIdEle = doc.GetElementById("fromCityId");
                HtmlElement oidEle = doc.GetElementById("oid");
                fromCityId = fromCityIdEle.GetAttributeString("value", string.Empty);
                oid = oidEle.GetAttributeString("value", string.Empty);

                // Credentials and fixed login values are written into the page's first form tag,
                // so its other hidden inputs are posted back unchanged.
                curPage = new HousePostWebPage(doc.GetElementsByTagName("form")[0]);
                curPage.SetValue("caccount", CurrentSiteUser.UserName);
                curPage.SetValue("cpassword", CurrentSiteUser.Password);
                curPage.SetValue("method", "login");
                curPage.SetValue("cusertype", "A");
                // Current tick count sent as the value of the now field.
                curPage.SetValue("now", DateTime.Now.Ticks.ToString());
                // A checktext field means the site wants a captcha. The image is shown to the
                // user, and the login continues only when their answer arrives through
                // InputImageCodeCallback.
                if (curPage.GetFieldByName("checktext") != null)
                {
                    UserInputImageCode(new InputImageCodeArgs(this as IHousePost, this.ReGetImageCode(), "请输入登录验证码"));
                }
                else
                {
                    SubmitLogin(string.Empty);
                }
            }
            else
            {
                LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }
        }
        /// <summary>
        /// Downloads the account's left-hand menu and matches anchor text to find the publish-sale,
        /// publish-rent, sale-management and rent-management links. Each match is resolved against
        /// the last URL the helper loaded. siteId is taken from the first href that carries a
        /// non-empty siteId parameter, so later links cannot change it. Links that are not found
        /// keep their templates.
        /// </summary>
        private void ReGetUrl()
        {
            string body = PostHelper.DownloadString("http://ia." + CityId + ".mytophome.com/admin/userInfo/loadLeft.do?item=1&crmId=&open=");
            HtmlDocument doc = HtmlDocument.Create(body);
            foreach (HtmlElement ele in doc.GetElementsByTagName("a"))
            {
                string href = ele.GetAttributeString("href", string.Empty);
                // Only the publish-sale link sets isFindUrl. For example, a menu that has that
                // link but no publish-rent link leaves rentUrl as its unformatted template.
                if (CrawlHelper.ContainsString(ele.Text, "发布出售"))
                {
                    sellUrl = GetContextUrl(PostHelper.Url, href);
                    isFindUrl = true;
                }
                else if (CrawlHelper.ContainsString(ele.Text, "发布出租"))
                {
                    rentUrl = GetContextUrl(PostHelper.Url, href);
                }
                else if (CrawlHelper.ContainsString(ele.Text, "出售管理"))
                {
                    selMageUrl = GetContextUrl(PostHelper.Url, href);
                }
                else if (CrawlHelper.ContainsString(ele.Text, "出租管理"))
                {
                    rentMaUrl = GetContextUrl(PostHelper.Url, href);
                }
                if (string.IsNullOrEmpty(siteId))
                {
                    siteId = HouseHelper.Instance.GetUrlParamByName(href, "siteId");
                }
            }
        }
        /// <summary>
        /// Posts the login form to the loginOrOut endpoint. Any response other than empty or "-1"
        /// counts as success. On "-1" it retries against the web-login endpoint and accepts only a
        /// reply equal to the user name followed by one of two address-like suffixes, one of which
        /// includes CityId. Each path ends in exactly one LoginCallback.
        /// </summary>
        private void SubmitLogin(string imgCode)
        {
            // An empty code means no captcha was asked for, so checktext is left as the page gave
            // it.
            if (!string.IsNullOrEmpty(imgCode))
                curPage.SetValue("checktext", imgCode);
            // The post goes to the same host as the login page, with the login page as referrer.
            string postUrl = GetContextUrl(loginUrl, "/loginOrOut");
            string body = null;
            PostHelper.PostForm(postUrl, loginUrl, curPage, null, ref body);
            if (!String.IsNullOrEmpty(body))
            {
                if (!(body == "-1"))
                {
                    if (InputImageCodeCallbackHandler != null)
                    {
                        // Tells the captcha dialog that the entered code was accepted. The handler
                        // is then cleared so it fires only once per login attempt.
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    // Menu links must be discovered before LoginCallback, because posting right
                    // after login depends on sellUrl, rentUrl and isFindUrl.
                    ReGetUrl();
                    LoginCallback(true, string.Empty);
                    return;
                }
                else
                {
                    //detail来自这个帐户的IP和通常登录的IP不一致！请查看登录帐户的邮箱及手机通知信息
                    postUrl = GetContextUrl(loginUrl, "/crm/webLogin.do");
                    // Sends the same filled form to a second endpoint; this branch only runs after
                    // the first endpoint answered "-1".
                    PostHelper.PostForm(postUrl, loginUrl, curPage, null, ref body);
                    if (body.Trim() == (CurrentSiteUser.UserName + "@" + CityId + ".mytophome.com") || body.Trim() == (CurrentSiteUser.UserName + "@mytophome.com"))
                    {
                        ReGetUrl();
                        LoginCallback(true, string.Empty);
                        return;
                    }
                    else
                    {
                        // The fixed message reports that the password does not match the account
                        // or phone number; any other reply from the fallback endpoint is treated
                        // this way.
                        string detail = "密码与帐号或手机号码不匹配";
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(true, string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }
                        LoginCallback(false, detail);
                    }
                }
            }
            else
            {
                // Reached when the first login post returned nothing; GetErrorMessage logs the
                // response and builds the text shown to the user.
                string detail = GetErrorMessage(body, "SubmitLogin");
                if (InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(true, string.Empty);
                    InputImageCodeCallbackHandler = null;
                }
                LoginCallback(false, detail);
            }
        }
        /// <summary>
        /// Entry point for the captcha code entered by the user. The callback is stored so
        /// SubmitLogin can report the outcome. The post is skipped when the base class already
        /// marks the session as logged in.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            InputImageCodeCallbackHandler = callback;
            if (!_isLogin)
            {
                SubmitLogin(imageCode);
            }
        }
        public override Image ReGetImageCode()
        {
            Random rand = new Random();
            // The random query value gives each captcha request a distinct URL; CurUrl is sent as
            // referrer.
            return PostHelper.GetImage(GetContextUrl(loginUrl, "/RandomNumber?times=" + rand.Next()), CurUrl, null);
        }

        /// <summary>
        /// Async-style overload that simply runs the synchronous fetch and hands the image to the
        /// callback.
        /// </summary>
        public override void ReGetImageCode(Action<Image> callback)
        {
            callback(this.ReGetImageCode());
        }

        /// <summary>
        /// 检查是否成功登录到Crm网站,如果已经登录到网站则不再需要执行登录动作(不是本网站的登录状态)
        /// </summary>
        /// <returns>成功登录返回真，失败返回假</returns>
        public override bool CheckLogin()
        {
            // Delegates to the base check with the sale-publish URL and the property-name label
            // that the publish form contains.
            return CheckLogin(sellUrl, "物业名称：");
        }

        /// <summary>
        /// Publishes CurrentHouseData. It chooses the sale or rent publish page, resolves the
        /// estate, fills each publishList block by its label, uploads pictures, posts the form and
        /// then locates the new listing in the management list. Every exit reports through exactly
        /// one of ItemPostStop or PostNext.
        /// </summary>
        protected override void PostHouseData()
        {
            //提交post
            if (isFindUrl)
            {
                // Links found by ReGetUrl are already complete, so they are used as they are.
                if (CurrentHouseData.DataType == HouseDataType.Sell)
                    CurUrl = sellUrl;
                else
                    CurUrl = rentUrl;
            }
            else
            {
                // Fallback: fills the template with CityId, fromCityId and siteId, all of which
                // come from the login step.
                if (CurrentHouseData.DataType == HouseDataType.Sell)
                    CurUrl = string.Format(sellUrl, CityId, fromCityId, siteId);
                else
                    CurUrl = string.Format(rentUrl, CityId, fromCityId, siteId);
            }

            // Must run after CurUrl is set, because the estate lookup URL is resolved against it.
            // An empty answer, including one caused by a failed request, stops this item with a
            // message asking for the estate name.
            string areaName = InitialAreaInfo();
            if (string.IsNullOrEmpty(areaName))
            {
                PostNext("请确正输入小区名称！");
                return;
            }

            // The lookup reply is expected to hold at least six '|'-separated fields; indexes 0,
            // 1, 2, 4 and 5 are used below. For "A|B|C|D|E|F", the property-name inputs get A and
            // B, the road input gets C, and the district selects get E and F.
            string[] arealist = areaName.Split('|');//经纬小区名称
            string body = PostHelper.DownloadString(this.CurUrl);
            if (!string.IsNullOrEmpty(body))
            {
                // The property-name label only appears on the publish form, so a page without it
                // is logged and reported as a form error.
                if (body.Contains("物业名称："))
                {
                    string formHtml = HousePostWebPage.GetFormHtmlByIndex(body, 1);
                    curPage = HousePostWebPage.Create(formHtml);
                    // Each field group sits in a div of class publishList. Its text, with spaces
                    // removed, is matched against the known labels, and the inputs or selects
                    // inside it are filled by position.
                    foreach (HtmlElement attribute in curPage.Form.GetElementsByTagName("div"))
                    {
                        string className = attribute.GetAttributeString("class", "");
                        if (className != "publishList")
                        {

                        }
                        else
                        {
                            // Removes ordinary spaces, non-breaking spaces, ideographic spaces and
                            // literal entity text, so a label such as "物业 名称：" still matches
                            // "物业名称：".
                            var label = attribute.Text.Replace(" ", "").Replace("\u00a0", "").Replace("\u3000", "").Replace("&nbsp;", "");
                            if (label.Contains("CRM盘编："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputs[0], CurrentHouseData.UserDefineCode);
                            }
                            else if (label.Contains("物业名称："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                // The first two inputs of the property-name block get the first
                                // two estate fields from the lookup reply.
                                curPage.SetFieldValue(inputs[0], arealist[0]);
                                curPage.SetFieldValue(inputs[1], arealist[1]);
                            }
                            else if (label.Contains("盘源类型："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                // Listing subtype defaults to "2"; only a sale of a new house
                                // sends "1". A rental always sends "2", whether or not it is new.
                                string subType = "2";
                                if (CurrentHouseData.DataType == HouseDataType.Sell)
                                {
                                    if (CurrentHouseData.IsNewHouse)
                                        subType = "1";
                                }
                                curPage.SelectedRadioByValue(inputs[0], subType, 1);
                            }
                            else if (label.Contains("物业类型："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                curPage.SelectedRadioByParentNextText(inputs[0], CurrentHouseData.SubTypeName, 0);
                            }
                            else if (label.Contains("区域板块："))
                            {
                                var inputs = attribute.GetElementsByTagName("select");
                                // District and sub-district selects take fields 4 and 5 of the
                                // lookup reply; field 3 is not used anywhere.
                                curPage.SetFieldValue(inputs[0], arealist[4]);
                                curPage.SetFieldValue(inputs[1], arealist[5]);
                            }
                            else if (label.Contains("所在路段："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputs[0], arealist[2]);
                            }
                            else if (label.Contains("详细地址："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                // Address and title pass through CrawlHelper.SubString with limits
                                // of 80 and 24, which presumably keeps them within what the form
                                // accepts.
                                curPage.SetFieldValue(inputs[0], CrawlHelper.SubString(CurrentHouseData.Address, 80));
                            }
                            else if (label.Contains("楼层："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                                curPage.SetFieldValue(inputs[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                            }
                            else if (label.Contains("物业户型："))
                            {
                                var inputs = attribute.GetElementsByTagName("select");
                                var house = CurrentHouseData.HouseType;
                                curPage.SetSelectByValue(inputs[0], house.RoomCount.ToString(), 1);
                                curPage.SetSelectByValue(inputs[1], house.OfficeCount.ToString(), 1);
                                curPage.SetSelectByValue(inputs[2], house.ToiletCount.ToString(), 1);
                                curPage.SetSelectByValue(inputs[3], house.BalconyCount.ToString(), 1);
                            }
                            else if (label.Contains("物业面积："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputs[0], CurrentHouseData.BuildArea.ToString());
                            }
                            else if (label.Contains("物业售价：") || label.Contains("物业租价："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputs[0], (CurrentHouseData.Price).ToString());
                            }
                            else if (label.Contains("楼龄："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                // The form asks for a build year, so it is computed as the current
                                // year minus HouseAge; an age of 10 gives the year ten years
                                // before now.
                                curPage.SetFieldValue(inputs[0], (DateTime.Now.Year - CurrentHouseData.HouseAge).ToString());
                            }
                            else if (label.Contains("朝向："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                curPage.SelectedRadioByParentNextText(inputs[0], CurrentHouseData.ShortHouseOri, 0);
                            }
                            else if (label.Contains("装修情况："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                // Maps the fitment short name to the radio label used by this
                                // site: "精" becomes "新" and "简" becomes "普通". Any other value is
                                // looked up as it is.
                                var value = CurrentHouseData.ShortGanjiFitmentType;
                                switch (value)
                                {
                                    case "精": value = "新"; break;
                                    case "简": value = "普通"; break;
                                }
                                curPage.SelectedRadioByParentNextText(inputs[0], value, 0);
                            }
                            else if (label.Contains("房产证："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                // The certificate radio gets "1" when the house has been held over
                                // five years, otherwise "0".
                                var value = CurrentHouseData.IsOverFiveYear ? "1" : "0";
                                curPage.SelectedRadioByValue(inputs[0], value);
                            }
                            else if (label.Contains("电梯："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                var value = "楼梯楼";
                                // Elevator is derived from building height: 8 or more floors picks
                                // the elevator label, 7 or fewer the stairs label.
                                if (CurrentHouseData.HouseFloor.FloorNum > 7)
                                    value = "电梯楼";
                                curPage.SelectedRadioByParentNextText(inputs[0], value, 0);
                            }
                            else if (label.Contains("房屋性质："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                curPage.SelectedRadioByParentNextText(inputs[0], CurrentHouseData.Jyxz, 0);
                            }
                            else if (label.Contains("房屋标题："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputs[0], CrawlHelper.SubString(CurrentHouseData.Title, 24));
                            }
                            else if (label.Contains("房源分类："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                // Two category checkboxes are ticked: the second-hand or rental
                                // category from DataType, plus the subtype name, where "求购" is
                                // replaced by "一手房".
                                List<string> values = new List<string>();
                                if (CurrentHouseData.DataType == HouseDataType.Sell)
                                    values.Add("二手房");
                                else
                                    values.Add("租房");
                                //求购：一手房
                                if (CurrentHouseData.SubTypeName == "求购")
                                    values.Add("一手房");
                                else
                                    values.Add(CurrentHouseData.SubTypeName);
                                curPage.SelectedCheckboxByParentText(inputs[0], values, false);
                            }
                            else if (label.Contains("房屋标签："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                string value = "";
                                // Every tag input is checked. The tag id is extracted from each
                                // input's onclick-style HTML between "this,'" and "'" into value,
                                // and whatever value holds after the loop goes into tagids. The
                                // topic block below works the same way for catids.
                                foreach (HtmlElement ele in inputs)
                                {
                                    curPage.GetFieldByHtmlElement(ele).Checked = true;
                                    CrawlHelper.TrySubString(ele.HTML, "this,'", "'", ref value);
                                }
                                curPage.SetValue("tagids", value);
                            }
                            else if (label.Contains("我的专题："))
                            {
                                var inputs = attribute.GetElementsByTagName("input");
                                string value = "";
                                foreach (HtmlElement ele in inputs)
                                {
                                    curPage.GetFieldByHtmlElement(ele).Checked = true;
                                    CrawlHelper.TrySubString(ele.HTML, "this,'", "'", ref value);
                                }
                                curPage.SetValue("catids", value);
                            }
                        }
                    }

                    // Fields set after the label loop, so these fixed values win over anything the
                    // loop wrote to the same names.
                    curPage.SetValue("propJour.content", CurrentHouseData.Content);
                    curPage.SetValue("crmFlag", "true");
                    curPage.SetValue("propJour.status", "1");
                    curPage.SetValue("countprivate", "1");
                    // Must run after the form has been parsed, because it reads crmId, buildingId,
                    // estateId and propertyName from curPage. It must also run before the post,
                    // because it writes the returned picture ids into curPage. The page body is
                    // passed so the upload URL can be cut out of the page script.
                    this.UploadImages(body);

                    string formAction = curPage.Form.GetAttributeString("action", string.Empty);
                    formAction = GetContextUrl(CurUrl, formAction);
                    var headers = new Dictionary<string, string>();
                    // The form is sent with UploadData and an explicit gzip/deflate
                    // Accept-Encoding header, not with PostForm.
                    headers["Accept-Encoding"] = "gzip, deflate";
                    PostHelper.UploadData(formAction, CurUrl, curPage, headers, ref body);
                    if (!string.IsNullOrEmpty(body))
                    {
                        // Success is recognised only by the confirmation text in the reply;
                        // anything else is turned into an error message by GetErrorMessage.
                        if (body.Contains("房评成功"))
                        {
                            string url = string.Empty;
                            // Picks the management list for the listing's type, complete or
                            // formatted, in the same way as the publish URL above.
                            if (isFindUrl)
                            {
                                if (CurrentHouseData.DataType == HouseDataType.Sell)
                                    url = selMageUrl;
                                else
                                    url = rentMaUrl;
                            }
                            else
                            {
                                if (CurrentHouseData.DataType == HouseDataType.Sell)
                                    url = string.Format(selMageUrl, CityId, fromCityId, siteId);
                                else
                                    url = string.Format(rentMaUrl, CityId, fromCityId, siteId);
                            }
                            var headers2 = new Dictionary<string, string>();
                            string body2 = string.Empty;
                            // Loads the management list into body, with the publish page as
                            // referrer.
                            PostHelper.DownloadString(url, CurUrl, headers2, ref body, ref body2);
                            //如果没在库存发布，跳转到小经联，需重新获取到库存页
                            if (body.Contains("被删除或不存在"))
                            {
                                // A "deleted or missing" reply means the listing landed outside
                                // the stock area, so the other manager's list is loaded instead,
                                // with the path resolved against CurUrl and fromCityId as city.
                                if (CurrentHouseData.DataType == HouseDataType.Sell)
                                    url = string.Format("/admin/ebayManage/queryPropJour.do?cityId={0}&salesType=S", fromCityId);
                                else
                                    url = string.Format("/admin/ebayManage/queryPropJour.do?cityId={0}&salesType=R", fromCityId);
                                url = GetContextUrl(CurUrl, url);
                                PostHelper.DownloadString(url, CurUrl, headers2, ref body, ref body2);
                            }

                            string curItemUrl = null;
                            string curItemId = null;
                            // When the list page has a form, it is reposted with orderBy=cdesc so
                            // the newest listing comes first; the anchor scan below relies on that
                            // order.
                            formHtml = HousePostWebPage.GetFormHtmlByIndex(body, 1);
                            if (formHtml != null)
                            {
                                curPage = HousePostWebPage.Create(formHtml);
                                curPage.SetValue("orderBy", "cdesc");
                                formAction = GetContextUrl(url, curPage.Form.GetAttributeString("action", ""));
                                //强制按创建时间倒排
                                PostHelper.PostForm(formAction, url, curPage, null, ref body);
                            }
                            //开始分析
                            HtmlDocument doc = HtmlDocument.Create(body);
                            foreach (HtmlElement ele in doc.GetElementsByTagName("a"))
                            {
                                string href = ele.GetAttributeString("href", string.Empty);
                                if (href.Contains("prop/view/"))
                                {
                                    CrawlHelper.TrySubString(body, "prop/view/", ".html", ref curItemId);
                                    curItemUrl = GetContextUrl(url, href);
                                    break;
                                }
                            }
                            ItemPostStop(HousePostStatus.Create(true, curItemUrl, curItemId));
                        }
                        else
                        {
                            // The captcha handler is reported and cleared here too, so a stale
                            // handler cannot fire on the next item.
                            string detail = GetErrorMessage(body, "SubmitPost:");
                            if (InputImageCodeCallbackHandler != null)
                            {
                                InputImageCodeCallbackHandler(true, string.Empty);
                                InputImageCodeCallbackHandler = null;
                            }
                            PostNext(detail);
                            return;
                        }
                    }
                    else
                    {
                        PostNext("请确认网络连接是否正确，并且检查服务是否打开");
                    }
                }
                else
                {
                    // The unexpected page is logged in full before the item is skipped with the
                    // generic form error.
                    LogManager.Error(Tag + "PostHouseData:" + body);
                    PostNext(StringResource.FormError);
                }
            }
            else
            {
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }
        /// <summary>
        /// 客体验删除房源
        /// </summary>
        /// <returns></returns>
        protected override bool RemoteDeleteHouseData()
        {
            // Without a remote listing id there is nothing to delete, so false is returned without
            // a request.
            if (string.IsNullOrEmpty(CurDataRefId))
                return false;

            // Posts an empty form to the invalidation action for CurDataRefId, using fromCityId as
            // city. salesType and siteId are fixed in the URL.
            string url = "http://ia." + CityId + ".mytophome.com/admin/newsalerent/toInval.do?id=" + CurDataRefId + "&cityId=" + fromCityId + "&ppage=50&count=10&salesType=S&sar.agentTitle=0&siteId=3427";
            string body = string.Empty;
            var page = new HousePostWebPage();
            PostHelper.PostForm(url, url, page, null, ref body);
            // Success is either a reply that mentions the sale-management list path or one that
            // contains "成功".
            if (body.Contains("mytophome.com/admin/newsalerent/queryPropJour.do") || body.Contains("成功"))
            {
                return true;
            }
            else
            {
                LogManager.Error(Tag + "RemoteDeleteHouseData:" + body);
                return false;
            }
        }
        /// <summary>
        /// Turns the boolean from RemoteDeleteHouseData into the base class's stop or next-item
        /// reporting.
        /// </summary>
        protected override void DeleteHouseData()
        {
            if (RemoteDeleteHouseData())
            {
                ItemPostStop(HousePostStatus.Create(true, "下架成功", string.Empty));
            }
            else
            {
                PostNext("下架失败");
            }
        }
        /// <summary>
        /// Re-promotes CurDataRefId by posting an empty form to the rePromote action. The result is
        /// judged only by "成功" in the reply.
        /// </summary>
        protected override void RefreshHouseData()
        {
            Random rand = new Random();
            string url = "http://ia." + CityId + ".mytophome.com//admin/newsalerent/rePromote.do?id=" + CurDataRefId + "&cityId=" + fromCityId + "&siteId=3427&ppage=0&count=10&sar.agentTitle=0";
            string body = string.Empty;
            curPage = new HousePostWebPage();
            PostHelper.PostForm(url, url, curPage, null, ref body);
            if (body.Contains("成功"))
            {
                ItemPostStop(HousePostStatus.Create(true, "刷新成功", string.Empty));
            }
            else
            {
                // On failure, the text of the first single-quoted alert in the reply is shown. If
                // there is none, a fixed refresh-failed message is used.
                string msg = string.Empty;
                CrawlHelper.TrySubString(body, "alert('", "'", ref msg);
                if (msg == "") msg = "刷新失败";
                PostNext(msg);
            }
        }

        /// <summary>
        /// Logs the raw reply under the given flag, then derives a user-facing message. It tries a
        /// single-quoted alert, then a double-quoted alert, then the whole reply when it is under
        /// 50 characters. For longer pages it joins every li item that contains a full-width "！".
        /// FormError is the last resort.
        /// </summary>
        private string GetErrorMessage(string body, string flag)
        {
            string detail = null;
            LogManager.Error(Tag + flag + ":" + body);
            CrawlHelper.TrySubString(body, "alert('", "'", ref detail);
            if (string.IsNullOrEmpty(detail))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", ref detail);
            }
            if (string.IsNullOrEmpty(detail))
            {
                // For example, a 30-character reply with no alert is returned as it is, while a
                // long page with list items "A！" and "B！" yields " ，A！ ，B！".
                if (body.Length < 50)
                {
                    detail = body;
                }
                else
                {
                    HtmlDocument doc = HtmlDocument.Create(body);
                    foreach (HtmlElement ele in doc.GetElementsByTagName("li"))
                    {
                        if (ele.Text.Contains("！"))
                        {
                            detail += " ，" + ele.Text.Trim();
                        }
                    }
                    if (string.IsNullOrEmpty(detail))
                    {
                        detail = StringResource.FormError;
                    }
                }
            }
            return detail;
        }
        /// <summary>
        /// 传图
        /// </summary>
        /// <param name="body"></param>
        private void UploadImages(string body)
        {
            // The upload page URL is cut out of the publish page script between "TB_show(name, '"
            // and ",false)". It still contains JavaScript concatenations, which are replaced
            // below.
            string uploadUrl = string.Empty;
            CrawlHelper.TrySubString(body, "TB_show(name, '", ",false)", ref uploadUrl);
            var imageType = "1";
            // crmId may be missing and then becomes empty. buildingId, estateId and propertyName
            // must exist on the form.
            var agentId = curPage.GetFieldById("crmId") == null ? "" : curPage.GetFieldById("crmId").FieldValue;
            var buildingId = curPage.GetFieldById("buildingId").FieldValue;
            var estateId = curPage.GetFieldById("estateId").FieldValue;
            var propertyName = curPage.GetFieldById("propertyName").FieldValue;

            var sortNum = "1";
            var savePic_flag = "1";
            var pressLogFlag = "1";
            var wayFlag = "3";
            var propertyId = "";
            // journalId is read from the upload URL before its placeholders are replaced and is
            // sent with every picture.
            CrawlHelper.TrySubString(uploadUrl, "&journalId=", "&", ref propertyId);

            var fileext = @"*.jpg;*.gif;*.png";
            var folder = "/common/upload/SWFUpload/swfuploadexample/";


            // Replaces the script's string concatenations with real values. The id placeholder
            // gets imageType, which is still "1" at this point.
            uploadUrl = uploadUrl.Replace("'+crmId+'", agentId);
            uploadUrl = uploadUrl.Replace("'+buildingId+'", buildingId);
            uploadUrl = uploadUrl.Replace("'+estateId+'", estateId);
            uploadUrl = uploadUrl.Replace("'+id+'", imageType);
            // Opens the upload page once before any picture is sent; its content is not inspected.
            var content = this.PostHelper.DownloadString(GetContextUrl(this.CurUrl, uploadUrl));

            var images = CurrentHouseData.AllImages;
            // Separate counters cap each picture kind: at most 3 Room pictures, 10 Shi pictures
            // and 5 Xiao pictures. Each counter also becomes the 1-based slot number in the form
            // field names.
            int roomIdx = 0, fangxingIdx = 0, xiaoquIdx = 0;
            foreach (var img in images)
            {
                if (img.ImageType == HouseImageEnum.Room)
                {
                    // The check comes before the increment. A fourth Room picture sees fangxingIdx
                    // equal to 3 and is skipped, so the slots used are 1 to 3.
                    if (fangxingIdx > 2) continue;
                    ++fangxingIdx;
                    imageType = "1";
                }
                else if (img.ImageType == HouseImageEnum.Shi)
                {
                    if (roomIdx > 9) continue;
                    ++roomIdx;
                    imageType = "2";
                }
                else if (img.ImageType == HouseImageEnum.Xiao)
                {
                    if (xiaoquIdx > 4) continue;
                    ++xiaoquIdx;
                    imageType = "3";
                }
                // Each picture is posted to the ajax upload action with fields and a User-Agent
                // matching the page's Flash uploader. The upload page URL is the referrer, and
                // filedata1 is the file field.
                string reUploadUrl = GetContextUrl(CurUrl, string.Format("/pic/ajaxUpload.do"));
                var headers = new Dictionary<string, string>();
                var formParams = new Dictionary<string, string>();
                formParams.Add("Filename", Path.GetFileName(img.LocalImage));
                formParams.Add("Upload", "Submit Query");
                formParams.Add("folder", folder);
                formParams.Add("propertyName", propertyName); ;
                formParams.Add("journalId", propertyId);
                formParams.Add("wayFlag", wayFlag);

                formParams.Add("savePic_flag", savePic_flag);
                formParams.Add("type", imageType);
                formParams.Add("pressLogFlag", pressLogFlag);
                formParams.Add("fileext", fileext);
                formParams.Add("sortNum", sortNum);
                headers["User-Agent"] = "Shockwave Flash";
                headers["Accept-Encoding"] = "gzip,deflate,sdch";
                var result = UploadImage(img, formParams, headers, reUploadUrl, uploadUrl, "filedata1", "application/octet-stream");
                // Only a non-empty reply containing ';' is used. Part 0 is treated as the picture
                // path and part 1 as its id; a reply without ';' leaves the form unchanged for
                // that picture.
                if (!(string.IsNullOrEmpty(result) || !result.Contains(";")))
                {
                    var arrPic = result.Split(';');
                    if (img.ImageType == HouseImageEnum.Room)
                    {
                        // The id goes into the numbered field for its kind, for example
                        // jiange_pic2_picid for the second Room picture.
                        curPage.SetValue(string.Format("jiange_pic{0}_picid", fangxingIdx.ToString()), arrPic[1]);
                    }
                    else if (img.ImageType == HouseImageEnum.Shi)
                    {
                        curPage.SetValue(string.Format("room_pic{0}_picid", roomIdx.ToString()), arrPic[1]);
                        // The first Shi picture's path also becomes the listing's display picture.
                        if (roomIdx == 1) curPage.SetValue("propJour.displayPicPath", arrPic[0]);
                    }
                    else if (img.ImageType == HouseImageEnum.Xiao)
                    {
                        curPage.SetValue(string.Format("xiaoqu_pic{0}_content", xiaoquIdx.ToString()), arrPic[1]);
                    }
                }
            }
        }
        private string InitialAreaInfo()
        {
            try
            {
                // Queries the site's estate search with the area name URL-encoded as gb2312 and
                // fromCityId as city. The raw reply is returned for PostHouseData to split on '|'.
                string body = PostHelper.DownloadString(GetContextUrl(this.CurUrl, "/admin/estateManage/queryEstateForAjax.do?cityId=" + this.fromCityId + "&q=" + HttpUtility.UrlEncode(CurrentHouseData.AreaName, Encoding.GetEncoding("gb2312"))));
                return body;
            }
            catch
            {
                // Any exception during the lookup becomes an empty string, which PostHouseData
                // treats as an unknown estate.
                return "";
            }
        }
        #endregion
    }

}
