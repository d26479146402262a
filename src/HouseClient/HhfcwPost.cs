/*
 * Automates logging in to a housing site and publishing one sell or rent listing through its web
 * forms, as a HousePostBase subclass. LoginProc downloads the login page, fills in the credentials
 * and either submits at once or asks the user for an image code. InputImageCodeCallback then sends
 * the typed code to SubmitLogin or SubmitPost, depending on _isLogin. PostHouseData fills the
 * publish form row by row by matching label text, attaches up to five images and submits, and
 * SubmitPost then reads a management page to find the new listing's number. curPage holds the form
 * being filled between the image-code prompt and the submit, so each submit must follow its own
 * fill step.
 */
using System;
using System.Drawing;
using System.Net;
using System.Text;
using HouseCommon;
using Openlab.Utils.Html;
namespace HouseClient
{
    public class HhfcwPost : HousePostBase
    {
        /// <summary>
        /// Form under edit: set by LoginProc and PostHouseData, and replaced by the management
        /// page's form after a successful post.
        /// </summary>
        private HousePostWebPage curPage;
        private string loginUrl;
        private string rentUrl;
        private string sellUrl;
        /// <summary>
        /// Prefix for log lines written by GetErrorMessage.
        /// </summary>
        private string Tag;
        /// <summary>
        /// Name of the publish form's image-code field, or null when that form has none;
        /// PostHouseData resets it for each listing.
        /// </summary>
        private string yzmName;
        /// <summary>
        /// Management list pages read after a successful post to find the new listing's number;
        /// this one is for sell listings and the next for rent listings.
        /// </summary>
        private string manageSellUrl = "http://www.hhfcw.com/index.php?module=View_agent&action=manageUsedHousing";
        private string manageRentUrl = "http://www.hhfcw.com/index.php?module=View_agent&action=managerental_info";
        public HhfcwPost()
            : base(Encoding.UTF8)
        {
            loginUrl = "http://www.hhfcw.com/index.php?module=View_login";
            curPage = null;
            Tag = "HhfcwPost.";
            sellUrl = "http://www.hhfcw.com/index.php?module=View_agent&action=sendUsedHousing";
            rentUrl = "http://www.hhfcw.com/index.php?module=View_agent&action=sendrental_info";
            yzmName = null;
        }
        public override bool CheckLogin()
        {
            // The session counts as logged in when the sell page includes the property-type label
            // that PostHouseData also looks for.
            return base.CheckLogin(sellUrl, "房源类型：");
        }
        /// <summary>
        /// Entries are split on ',' and cut at the first ';'. Example: "sid=abc; path=/" gives key
        /// "sid", value "abc". A stray fragment like " path=/" has value "/" and is skipped, as is
        /// any piece without '=' or with an empty key or value.
        /// </summary>
        public CookieCollection GetCookiesFromReponseHead(string setCookieHeadStr, string defaultDomain)
        {
            CookieCollection cookies = new CookieCollection();
            if (!string.IsNullOrEmpty(setCookieHeadStr))
            {
                // Splitting on ',' also cuts through cookie expiry values that contain a comma,
                // which leaves a tail fragment ending in "path=/". The '=' found in that fragment
                // gives the value "/", so the check below drops it.
                string[] cookieStrs = setCookieHeadStr.Split(',');
                foreach (string oneCookieStr in cookieStrs)
                {
                    int index = oneCookieStr.IndexOf('=');
                    if (index < 0)
                    {
                        continue;
                    }
                    string key = oneCookieStr.Substring(0, index);
                    string value = oneCookieStr.Substring(index + 1);
                    // Only a ';' after the first character cuts the value, so a value that starts
                    // with ';' is kept whole.
                    index = value.IndexOf(';');
                    if (index > 0)
                    {
                        value = value.Substring(0, index);
                    }
                    if (value == "/")
                    {
                        continue;
                    }
                    if ((!string.IsNullOrEmpty(key)) && (!string.IsNullOrEmpty(value)))
                    {
                        // Each cookie gets path "/" and the caller's domain, whatever attributes
                        // the header gave.
                        cookies.Add(new Cookie(key, value, "/", defaultDomain));
                    }
                }
            }
            return cookies;
        }
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            // Stored so SubmitLogin or SubmitPost can report whether the code was accepted. They
            // clear it after reporting, so each code is answered once.
            this.InputImageCodeCallbackHandler = callback;
            // Before login the code belongs to the login form; after login it belongs to the
            // publish form.
            if (!_isLogin) { SubmitLogin(imageCode); } else { SubmitPost(imageCode); }
        }
        protected override void LoginProc()
        {
            string loginPageHtml = PostHelper.DownloadString(loginUrl);
            if (!string.IsNullOrEmpty(loginPageHtml))
            {
                // The login form is taken as the form at index 2 of the downloaded page.
                var formHtml = HousePostWebPage.GetFormHtmlByIndex(loginPageHtml, 2);
                curPage = HousePostWebPage.Create(formHtml);
                curPage.SetValue("LoginName", CurrentSiteUser.UserName);
                curPage.SetValue("LoginPwd", CurrentSiteUser.Password);
                // A "secode" field means the site wants an image code. The user's answer comes
                // back through InputImageCodeCallback and then reaches SubmitLogin.
                if (curPage.GetFieldByName("secode") != null)
                {
                    UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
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
        /// Adds up '+'-separated integers: "3 + 4" gives "7". Null or empty text gives an empty
        /// string, and int.Parse throws on any piece that is not a number.
        /// </summary>
        private string ParseJsValue(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                string[] segs = text.Split('+');
                int sum = 0;
                foreach (string s in segs)
                {
                    string v = s;
                    sum += int.Parse(v.Trim());
                }
                return sum.ToString();
            }
            return string.Empty;
        }
        protected override void PostHouseData()
        {
            // Cleared so a code field from the previous listing's form cannot trigger a prompt for
            // this one.
            yzmName = null;
            // CurUrl also serves as the referrer and as the base for resolving the form action in
            // SubmitPost.
            this.CurUrl = CurrentHouseData.DataType == HouseDataType.Sell ? sellUrl : rentUrl;
            var postHtml = PostHelper.DownloadString(CurUrl, CurUrl);
            if (!string.IsNullOrEmpty(postHtml))
            {
                // The label confirms the publish form was served. Any other page goes through
                // GetErrorMessage, and PostNext skips this listing.
                if (postHtml.Contains("房源类型："))
                {
                    curPage = HousePostWebPage.Create(postHtml);
                    // Each table row is matched by its label ending, and the first matching branch
                    // wins. "房源类型：" is tested before "型：" because it also contains "型：" and would
                    // otherwise be filled as the room-layout row.
                    foreach (var tr in curPage.Form.GetElementsByTagName("tr"))
                    {
                        var tdText = tr.Text;
                        if (tdText.Contains("题："))
                        {
                            var eles = tr.GetElementsByTagName("input");
                            // The first input gets the title, and the row's third input is set
                            // checked.
                            curPage.SetFieldValue(eles[0], CurrentHouseData.Title);
                            curPage.GetFieldByHtmlElement(eles[2]).Checked = true;
                        }
                        else if (tdText.Contains("房源类型："))
                        {
                            var eles = tr.GetElementsByTagName("select");
                            curPage.SetSelectByText(eles[0], CurrentHouseData.SubTypeName, 0);
                        }
                        else if (tdText.Contains("中介："))
                        {
                            var eles = tr.GetElementsByTagName("input");
                            curPage.SelectRadioByNextText(eles[0], "中介", 0);
                        }
                        else if (tdText.Contains("域："))
                        {
                            var eles = tr.GetElementsByTagName("select");
                            // The row's first select gets Wymc and its first input gets AreaName.
                            curPage.SetSelectByText(eles[0], CurrentHouseData.Wymc, 0);
                            eles = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(eles[0], CurrentHouseData.AreaName);
                        }
                        else if (tdText.Contains("址："))
                        {
                            var eles = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(eles[0], CurrentHouseData.Address);
                        }
                        else if (tdText.Contains("龄："))
                        {
                            var eles = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(eles[0], CurrentHouseData.HouseAge.ToString());
                        }
                        else if (tdText.Contains("积："))
                        {
                            var eles = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(eles[0], CurrentHouseData.BuildArea.ToString());
                        }
                        else if (tdText.Contains("型："))
                        {
                            var eles = tr.GetElementsByTagName("select");
                            var houseType = CurrentHouseData.HouseType;
                            // Each layout count is matched against option values, so 3 rooms
                            // selects the option whose value is "3". The five selects are taken in
                            // the order rooms, offices, toilets, kitchens, balconies.
                            curPage.SetSelectByValue(eles[0], houseType.RoomCount.ToString(), 1);
                            curPage.SetSelectByValue(eles[1], houseType.OfficeCount.ToString(), 1);
                            curPage.SetSelectByValue(eles[2], houseType.ToiletCount.ToString(), 1);
                            curPage.SetSelectByValue(eles[3], houseType.CookroomCount.ToString(), 1);
                            curPage.SetSelectByValue(eles[4], houseType.BalconyCount.ToString(), 1);
                        }
                        else if (tdText.Contains("装修情况："))
                        {
                            var eles = tr.GetElementsByTagName("select");
                            // Short fitment codes are mapped to the site's wording before matching
                            // option text: "中" becomes "简" and "精" becomes "豪". Any other code is
                            // used unchanged.
                            string tmp = CurrentHouseData.ShortGanjiFitmentType;
                            switch (tmp)
                            {
                                case "中":
                                    tmp = "简";
                                    break;
                                case "精":
                                    tmp = "豪";
                                    break;
                            }
                            curPage.SetSelectByText(eles[0], tmp, 1);
                        }
                        else if (tdText.Contains("电器配置："))
                        {
                            var eles = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(eles[0], CurrentHouseData.RentData.HouseHaveString);
                        }
                        else if (tdText.Contains("层："))
                        {
                            var eles = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(eles[0], CurrentHouseData.HouseFloor + "");
                        }
                        else if (tdText.Contains("物业："))
                        {
                            var eles = tr.GetElementsByTagName("select");
                            // The property-management select is always set to "是".
                            curPage.SetSelectByText(eles[0], "是", 0);
                        }
                        else if (tdText.Contains("付款方式："))
                        {
                            var eles = tr.GetElementsByTagName("select");
                            curPage.SetSelectByText(eles[0], CurrentHouseData.RentData.Payment.To58String(), 0);
                        }
                        else if (tdText.Contains("金：") || tdText.Contains("价："))
                        {
                            var eles = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(eles[0], CurrentHouseData.Price.ToString());
                        }
                        else if (tdText.Contains("描述："))
                        {
                            var eles = tr.GetElementsByTagName("textarea");
                            // The description is shortened to 250 with CrawlHelper.SubString
                            // before it goes into the textarea.
                            curPage.SetFieldValue(eles[0], CrawlHelper.SubString(CurrentHouseData.ContentText, 250));
                        }
                        else if (tdText.Contains("联系人："))
                        {
                            var eles = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(eles[0], DisplayName);
                        }
                        else if (tdText.Contains("手机号码："))
                        {
                            var eles = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(eles[0], MobileNo);
                        }
                        else if (tdText.Contains("验证码："))
                        {
                            // Only the field's name is kept here, and only to decide whether to
                            // prompt. SubmitPost writes the code into the field named "secode".
                            var eles = tr.GetElementsByTagName("input");
                            var field = curPage.GetFieldByHtmlElement(eles[0]);
                            if (field != null)
                            {
                                yzmName = field.FieldName;
                            }
                        }
                    }
                    // 插入图片
                    var imgLst = CurrentHouseData.AllImages;
                    // Only the first five images are attached, each as a file field named
                    // "pic1[]".
                    if (imgLst.Count > 5)
                        imgLst = imgLst.GetRange(0, 5);
                    foreach (HouseImage houseImage in imgLst)
                    {
                        var fileTextField = new FileTextField(null, houseImage, "pic1[]", "image/pjpeg");
                        curPage.AddField(fileTextField);
                    }
                    // With no code field the form is submitted right away. Otherwise the user is
                    // prompted, and the answer reaches SubmitPost through InputImageCodeCallback.
                    if (string.IsNullOrEmpty(yzmName))
                    {
                        this.SubmitPost(string.Empty);
                    }
                    else
                    {
                        UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入发布验证码"));
                    }
                }
                else
                {
                    string msg = GetErrorMessage(postHtml, "PostHouseData:");
                    PostNext(msg);
                }
            }
            else
            {
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }
        public override Image ReGetImageCode()
        {
            // The random rnd parameter makes each request fetch a new image rather than a cached
            // one. The login page is sent as the referrer.
            string url = "http://www.hhfcw.com//index.php?module=View_secode&action=view&rnd=" + _ran.Next().ToString();
            return PostHelper.GetImage(url, loginUrl, null);
        }
        public override void ReGetImageCode(Action<Image> callback)
        {
            callback(ReGetImageCode());
        }
        /// <summary>
        /// Logs the whole body, then tries text inside alert('...') and then alert("..."). A body
        /// shorter than 50 characters is returned as is. Otherwise the message comes from the first
        /// div only: the text of its first p, or else its own text without "系统消息".
        /// StringResource.FormError is used when all of these are empty.
        /// </summary>
        private string GetErrorMessage(string body, string flag)
        {
            string msg = null;
            LogManager.Error(Tag + flag + ":" + body);
            CrawlHelper.TrySubString(body, @"alert('", @"'", ref msg);
            if (string.IsNullOrEmpty(msg))
            {
                CrawlHelper.TrySubString(body, @"alert(""", @"""", ref msg);
            }
            if (string.IsNullOrEmpty(msg))
            {
                if (body.Length < 50)
                {
                    msg = body;
                }
                else
                {
                    var htmlDoc = HtmlDocument.Create(body);
                    var divLst = htmlDoc.GetElementsByTagName("div");
                    foreach (var div in divLst)
                    {
                        var pLst = div.GetElementsByTagName("p");
                        if (pLst.Count > 0)
                        {
                            msg = pLst[0].Text.Trim();
                        }
                        else
                        {
                            msg = div.Text.Trim().Replace("系统消息", "");
                        }
                        break;
                    }
                    if (string.IsNullOrEmpty(msg))
                    {
                        msg = StringResource.FormError;
                    }
                }
            }
            return msg;
        }
        private void SubmitLogin(string imgCode)
        {
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("secode", imgCode);
            }
            string resultHtml = null;
            // The form's action may be relative, so it is resolved against the login page URL. An
            // empty result page goes to DoNext.
            string submitUrl = GetContextUrl(this.loginUrl, curPage.Form.GetAttributeString("action", string.Empty));
            PostHelper.PostForm(submitUrl, curPage, ref resultHtml);
            if (!string.IsNullOrEmpty(resultHtml))
            {
                // Either marker in the returned page is taken as a successful login.
                if (resultHtml.Contains("管理中心") || resultHtml.Contains("退出"))
                {
                    if (InputImageCodeCallbackHandler != null)
                    {
                        // Tells a waiting code dialog the code was accepted before any further
                        // checks run.
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    // A login can succeed for an account that cannot publish, so the helper page
                    // must offer "发布二手房". Without it, login is reported as failed with an
                    // explanation.
                    resultHtml = this.PostHelper.DownloadString("http://www.hhfcw.com/index.php?module=View_agent&action=jjrhelp", this.loginUrl);
                    if (resultHtml.Contains("发布二手房"))
                    {
                        LoginCallback(true, string.Empty);
                    }
                    else
                    {
                        LoginCallback(false, "登录成功，但您的用户没有发布功能，请登录网页查看");
                    }
                }
                else
                {
                    string msg = this.GetErrorMessage(resultHtml, "SubmitLogin:");
                    // A message that mentions "验证码" means the code was wrong or missing. A waiting
                    // dialog gets false so it can retry. With no dialog, as when the form was sent
                    // without a prompt, a new prompt with a fresh image is opened.
                    if (msg.Contains("验证码"))
                    {
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(false, msg);
                            InputImageCodeCallbackHandler = null;
                        }
                        else { UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码")); }
                    }
                    else
                    {
                        if (InputImageCodeCallbackHandler != null)
                        {
                            // Any other error closes the dialog as accepted, then reports the
                            // login failure.
                            InputImageCodeCallbackHandler(true, string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }
                        LoginCallback(false, msg);
                    }
                }
            }
            else { DoNext(); }
        }
        private void SubmitPost(string imgCode)
        {
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("secode", imgCode);
            }
            var postUrl = curPage.Form.GetAttributeString("action", string.Empty); //要提交的URL
            // The action is resolved against the page the form came from. An empty result goes to
            // DoNext.
            postUrl = GetContextUrl(this.CurUrl, postUrl);
            string resultHtml = null;
            PostHelper.UploadImages(postUrl, this.CurUrl, curPage, null, ref resultHtml);
            if (!string.IsNullOrEmpty(resultHtml))
            {
                // Any result page containing "成功" counts as a successful post.
                if (resultHtml.Contains("成功"))
                {
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    resultHtml = PostHelper.DownloadString(this.CurrentHouseData.DataType == HouseDataType.Sell ? manageSellUrl : manageRentUrl, this.CurUrl);
                    #region 计算已发布房源所在页面地址
                    string houseUrl = null;
                    string houseNo = null;
                    // The management form is taken as the form at index 1 of the page; it replaces
                    // curPage.
                    string curPageHtml = HousePostWebPage.GetFormHtmlByIndex(resultHtml, 1);
                    curPage = HousePostWebPage.Create(curPageHtml);
                    foreach (var aEle in curPage.Form.GetElementsByTagName("a"))
                    {
                        // The first link labelled "显示到首页" carries the new listing's number in its
                        // id parameter, and the loop stops there. If no such link exists, houseNo
                        // stays null.
                        if (aEle.Text == "显示到首页")
                        {
                            var href = aEle.GetAttributeString("href", string.Empty);
                            houseNo = HouseHelper.Instance.GetUrlParamByName(href, "id");
                            houseUrl = GetContextUrl(postUrl, href);
                            break;
                        }
                    }
                    // The final address is built from the listing type and number. For number 123,
                    // a sell listing gets the sell detail path ending in "123/" and a rent listing
                    // gets the rent one.
                    houseUrl = this.CurrentHouseData.DataType == HouseDataType.Sell ? "http://www.hhfcw.com/oldhouse_con/" + houseNo + "/" : "http://www.hhfcw.com/rent_con/" + houseNo + "/";
                    #endregion
                    // Reports this listing as posted, with its address and number.
                    ItemPostStop(HousePostStatus.Create(true, houseUrl, houseNo));
                }
                else
                {
                    string msg = this.GetErrorMessage(resultHtml, "SubmitPost:");
                    // Wrong-code handling matches SubmitLogin, except that new prompts ask for the
                    // publish code.
                    if (msg.Contains("验证码"))
                    {
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(false, msg);
                            InputImageCodeCallbackHandler = null;
                        }
                        else { UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入发布验证码")); }
                    }
                    else
                    {
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(true, string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }
                        // The dialog is closed as accepted, and PostNext records the error and
                        // moves on to the next listing.
                        PostNext(msg);
                    }
                }
            }
            else { DoNext(); }
        }
    }
}
