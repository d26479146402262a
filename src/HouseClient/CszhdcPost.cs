/*
 * Automates one real-estate site's back office through the HousePostBase workflow: logging in,
 * publishing sell or rent listings with photos, and deleting or refreshing them. Login downloads
 * the login page, fills credentials into curPage and posts it. The response text then decides
 * between success, a captcha round that comes back into SubmitLogin through CheckImageCode or
 * InputImageCodeCallback, or a reported failure. Publishing reuses curPage as shared state:
 * PostHouseData loads the add page, GetAreaInfo writes a street id into it, form fields and
 * uploaded image paths are filled in, and SubmitPost sends it and looks up the new record's id.
 * The _isLogin flag decides whether an accepted captcha continues login or publishing, and
 * outcomes reach the base class through LoginCallback, PostNext or ItemPostStop.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using Openlab.Utils.Html;
using System.Collections;

namespace HouseClient
{
    public class CszhdcPost : HousePostBase
    {
        /// <summary>
        /// Prefix for the log entries written by GetErrorMsg, so a logged response body shows which
        /// class and which step produced it.
        /// </summary>
        private string Tag = "CszhdcPost.";
        private string loginUrl = "http://admin.cszhdc.com/admin/";
        /// <summary>
        /// Sell and rent use the same add page with different trailing query values; PostHouseData
        /// picks one by DataType, and CheckLogin probes sellUrl.
        /// </summary>
        private string sellUrl = "http://admin.cszhdc.com/admin/html/housesources/ui_housesource_add.html?_=1441860777371";
        private string rentUrl = "http://admin.cszhdc.com/admin/html/housesources/ui_housesource_add.html?_=1441860869793";
        /// <summary>
        /// Form state shared across calls: LoginProc fills it for SubmitLogin, and PostHouseData
        /// replaces it for GetAreaInfo and SubmitPost. Each submit method must therefore run after
        /// its matching loader.
        /// </summary>
        private HousePostWebPage curPage = null;
        private Dictionary<string, Dictionary<string, string>> _dict = null;
        private string pid = null;
        /// <summary>
        /// Set by GetAreaInfo and read by PostHouseData right after that call to decide whether
        /// publishing continues.
        /// </summary>
        private bool isFindArea = false;

        /// <summary>
        /// Passes UTF-8 to the base constructor.
        /// </summary>
        public CszhdcPost()
            : base(System.Text.Encoding.UTF8)
        {

        }

        /// <summary>
        /// An empty download is treated as a network or service failure and reported through
        /// LoginCallback without trying to post.
        /// </summary>
        protected override void LoginProc()
        {
            string responseUriString = base.PostHelper.DownloadString(loginUrl);
            if (!string.IsNullOrEmpty(responseUriString))
            {
                // Only the form at index 1 of the login page is wrapped, so curPage carries just
                // that form's fields.
                string form = HousePostWebPage.GetFormHtmlByIndex(responseUriString, 1);
                curPage = HousePostWebPage.Create(form);
                curPage.SetValue("loginName", base.CurrentSiteUser.UserName);
                curPage.SetValue("loginPwd", base.CurrentSiteUser.Password);
                var field = curPage.GetFieldByName("regcode");
                // The first attempt goes out without a captcha value; if the server's reply
                // mentions the captcha, SubmitLogin starts the captcha round itself.
                SubmitLogin(string.Empty);
            }
            else
            {
                LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Posts the login form and routes the reply. An empty imgCode leaves the regcode field as
        /// it was loaded, which is the case on the first attempt.
        /// </summary>
        private void SubmitLogin(string imgCode)
        {
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("regcode", imgCode);
            }
            string action = null;
            curPage.SetValue("action", "login");
            string postUrl = curPage.Form.GetAttributeString("action", string.Empty);
            // The post target comes from GetContextUrl, using loginUrl and the login handler
            // address.
            postUrl = GetContextUrl(loginUrl, "http://admin.cszhdc.com/admin/ashx/bg_user_login.ashx");
            // PostForm writes the response body into action through the ref parameter; a null or
            // empty body counts as a connection failure below.
            base.PostHelper.PostForm(postUrl, loginUrl, curPage, null, ref action);
            if (!string.IsNullOrEmpty(action))
            {
                // Success is recognised only by the success text appearing in the body.
                if (action.Contains("登录成功"))
                {
                    // When login was retried with a code entered through InputImageCodeCallback,
                    // that handler is told of the success once and then cleared, so a later prompt
                    // cannot report to it again.
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }

                    // The mobile-number check runs only when IsCheckMobileNo is set; a failed
                    // check turns a successful login into a failure message naming the site.
                    if (!IsCheckMobileNo || CheckMobileNo())
                    {
                        LoginCallback(true, string.Empty);
                    }
                    else
                    {
                        LoginCallback(false, string.Format(StringResource.CheckMobileInfo, WebSite.SiteName));
                    }

                }
                else
                {
                    string msg = GetErrorMsg(action, "LoginProc");
                    // A message that mentions the captcha is treated as a captcha request. A
                    // pending handler receives the failure and is cleared; otherwise AutoYzmEx
                    // prompts and passes the entry to CheckImageCode, which calls SubmitLogin
                    // again.
                    if (msg.Contains("验证码"))
                    {
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(false, msg);
                            InputImageCodeCallbackHandler = null;
                        }
                        else
                        {
                            AutoYzmEx("请输入登录验证码", CheckImageCode);
                        }
                    }
                    else
                    {
                        LoginCallback(false, msg);
                    }
                }
            }
            else
            {
                LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Posts a first-page paging request (20 rows sorted by Id) to the user details handler and
        /// returns true if MobileNo appears anywhere in the raw response text. This is a substring
        /// test, not a comparison of a parsed field.
        /// </summary>
        public bool CheckMobileNo()
        {
            string getUrl = "http://admin.cszhdc.com/admin/ashx/bg_userdetails.ashx?action=myInit";
            string state = string.Empty;
            var page = new HousePostWebPage();
            page.SetValue("page", "1");
            page.SetValue("rows", "20");
            page.SetValue("sort", "Id");
            page.SetValue("order", "asc");
            base.PostHelper.PostForm(getUrl, base.CurUrl, page, null, ref state);
            if (state.Contains(MobileNo))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Passes the sell add page and the community-name label expected on it to the base
        /// overload.
        /// </summary>
        public override bool CheckLogin()
        {
            return CheckLogin(sellUrl, "小区名称");
        }

        /// <summary>
        /// Picks the captcha image address from _isLogin: the publishing variant once logged in,
        /// the login variant otherwise. CurUrl is passed along with the request.
        /// </summary>
        public override Image ReGetImageCode()
        {
            string url = null;
            if (_isLogin)
            {
                url = "http://www.kfhome.com/tools/regcode.php?t=1388077655&verify=archive&r=1111";
            }
            else
            {
                url = "http://www.kfhome.com/tools/regcode.php?verify=08login";
            }
            return base.PostHelper.GetImage(url, base.CurUrl, null);
        }

        /// <summary>
        /// Synchronous wrapper: the callback runs on the calling thread before this method returns.
        /// </summary>
        public override void ReGetImageCode(Action<Image> callback)
        {
            callback(ReGetImageCode());
        }

        /// <summary>
        /// Logs the body, then extracts a readable reason. It first tries the JSON "msg" value. If
        /// that is absent, it searches the HTML in this order: a div whose class is message or
        /// contains tipm_botmsg, then a p with class stat_txt, then the last row of the table with
        /// class tabmain, and finally the generic StringResource.FormError. For example, a body of
        /// {"msg":"X"} yields X.
        /// </summary>
        private string GetErrorMsg(string body, string tag)
        {
            LogManager.Error(Tag + tag + ":" + body);
            string value = null;
            if (!CrawlHelper.TrySubString(body, "\"msg\":\"", "\"", ref value))
            {
                HtmlDocument document = HtmlDocument.Create(body);
                foreach (HtmlElement element in document.GetElementsByTagName("div"))
                {
                    if (element.CssClass == "message" || CrawlHelper.ContainsString(element.CssClass, "tipm_botmsg"))
                    {
                        // Newlines are removed so the message stays on one line when shown or
                        // tested with Contains.
                        value = element.Text.Trim().Replace("\n", "").Trim();
                        break;
                    }
                }
                if (string.IsNullOrEmpty(value))
                {
                    foreach (HtmlElement element in document.GetElementsByTagName("p"))
                    {
                        if (element.CssClass == "stat_txt")
                        {
                            value = element.Text.Trim();
                            break;
                        }
                    }
                }
                if (string.IsNullOrEmpty(value))
                {
                    foreach (HtmlElement element in document.GetElementsByTagName("table"))
                    {
                        if (element.CssClass == "tabmain")
                        {
                            List<HtmlElement> list2 = element.GetElementsByTagName("tr");
                            // The last tr of the table is taken as the message, so the table is
                            // expected to have at least one row.
                            value = list2[list2.Count - 1].Text.Trim();
                            break;
                        }
                    }
                }

                if (string.IsNullOrEmpty(value))
                {
                    value = StringResource.FormError;
                }
            }
            return value;
        }

        /// <summary>
        /// Checks a code typed at an AutoYzmEx prompt. The verify type is "08login" before login
        /// and "archive" after it. An empty or whitespace-only reply means the code was accepted,
        /// and the flow continues in SubmitPost or SubmitLogin. Any other reply prompts again with
        /// this same method as the callback, so the loop repeats until a code is accepted.
        /// </summary>
        private void CheckImageCode(string imageCode)
        {
            string strType = null;
            if (!_isLogin)
            {
                strType = "08login";
            }
            else
            {
                strType = "archive";
            }
            string checkUrl = "http://www.kfhome.com/tools/ajax.php?action=regcode&verify=" + strType + "&regcode=" + imageCode;

            string result = base.PostHelper.DownloadString(checkUrl, base.CurUrl);
            if (string.IsNullOrEmpty(result) || string.IsNullOrEmpty(result.Trim()))
            {
                if (_isLogin)
                {
                    SubmitPost(imageCode);
                }
                else
                {
                    SubmitLogin(imageCode);
                }
            }
            else
            {
                base.AutoYzmEx("请输入发布验证码", CheckImageCode);
            }
        }

        /// <summary>
        /// Caller-driven version of CheckImageCode. It needs the PHPSESSID cookie stored for
        /// loginUrl to build the check address. A reply counts as accepted if it is empty,
        /// whitespace-only, or exactly the empty JSONP callback.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            string strType = null;
            if (!_isLogin)
            {
                strType = "08login";
            }
            else
            {
                strType = "archive";
            }
            var cookie = base.PostHelper.FindCookie(loginUrl, "PHPSESSID");
            var encoding = base.PostHelper.HtmEncoding;
            // The helper's encoding is switched to UTF-8 only for this check and restored right
            // after the download.
            base.PostHelper.HtmEncoding = System.Text.Encoding.UTF8;
            string checkUrl = "http://www.kfhome.com/index.php?/ajax/regcode/verify/" + strType + "/regcode/" + imageCode + "/PHPSESSID/" + cookie.Value + "/domain/www.kfhome.com/datatype/json/callback/callback_vajax";

            string result = base.PostHelper.DownloadString(checkUrl, base.CurUrl);
            base.PostHelper.HtmEncoding = encoding;
            if (string.IsNullOrEmpty(result) || string.IsNullOrEmpty(result.Trim()) || result == "callback_vajax(\"\");")
            {
                // The callback is told of acceptance before the login or post continues, so the
                // caller hears about the code before the outcome of the submission.
                callback(true, string.Empty);
                if (_isLogin)
                {
                    SubmitPost(imageCode);
                }
                else
                {
                    SubmitLogin(imageCode);
                }
            }
            else
            {
                callback(false, "验证码错误");
            }
        }

        protected override void PostHouseData()
        {
            // CurUrl is set to the chosen add page so that the image uploads and SubmitPost that
            // follow use it as their context URL.
            string url = CurrentHouseData.DataType == HouseDataType.Sell ? sellUrl : rentUrl;
            string body = base.PostHelper.DownloadString(url);
            base.CurUrl = url;
            if (!string.IsNullOrEmpty(body))
            {
                // The presence of this label shows that the add page itself loaded; any other page
                // goes to GetErrorMsg, and its reason is passed to PostNext.
                if (body.Contains("楼盘字典："))
                {
                    // curPage wraps the whole page body rather than one form, and it replaces the
                    // login form state.
                    this.curPage = HousePostWebPage.Create(body);
                    string imageCode = null;
                    {
                        // This must run after curPage is replaced, because GetAreaInfo writes the
                        // street id into it; without a street, the item is skipped with AreaError.
                        GetAreaInfo();
                        if (!isFindArea)
                        {
                            PostNext(StringResource.AreaError);
                        }
                        else
                        {
                            base.PostHelper.CurHtml = body;
                            // Fields are found by the label text inside each p element rather than
                            // by field name, so the order of the else-if tests matters.
                            foreach (HtmlElement element in curPage.Form.GetElementsByTagName("p"))
                            {
                                // Ordinary spaces, no-break spaces (U+00A0) and ideographic spaces
                                // (U+3000) are all removed, so a label still matches however it is
                                // padded.
                                string text = element.Text.Replace(" ", "").Replace("\u00A0", "").Replace("\u3000", "");
                                if (text.Contains("房源标题："))
                                {
                                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                                    if (inputs.Count > 0)
                                    {
                                        // Only the title branch checks that an input exists; the
                                        // other branches index their inputs directly.
                                        curPage.SetFieldValue(inputs[0], CurrentHouseData.Title);
                                    }
                                }
                                else if (text.Contains("房源编号："))
                                {
                                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                                    // The house code falls back to UserDefineCode when HouseCode
                                    // is empty; the image upload and delete steps use the same
                                    // rule.
                                    curPage.SetFieldValue(inputs[0], string.IsNullOrEmpty(CurrentHouseData.HouseCode) ? CurrentHouseData.UserDefineCode : CurrentHouseData.HouseCode);
                                }
                                else if (text.Contains("房源种类："))
                                {
                                    List<HtmlElement> inputs = element.GetElementsByTagName("select");
                                    // The option list is appended to the first select before
                                    // SetSelectByText, so matching by visible text can find a
                                    // value in it.
                                    var doc = HtmlDocument.Create("<option value='10'>住宅</option><option value='11'>商铺</option><option value='12'>写字楼</option><option value='13'>商住</option><option value='14'>车位</option><option value='15'>车库</option>");
                                    foreach (var option in doc.GetElementsByTagName("option"))
                                    {
                                        inputs[0].Nodes.Add(option);
                                    }
                                    curPage.SetSelectByText(inputs[0], CurrentHouseData.SubTypeName, 0);
                                    // The second select gets a fixed value chosen by DataType: "7"
                                    // for sell and "8" for rent.
                                    curPage.SetFieldValue(inputs[1], CurrentHouseData.DataType == HouseDataType.Sell ? "7" : "8");

                                    // Fitment options are appended to the third select and matched
                                    // by ShortGanjiFitmentType's text.
                                    doc = HtmlDocument.Create("<option value='26'>毛坯</option><option value='27'>简装</option><option value='28'>中装</option><option value='29'>精装</option><option value='30'>高装</option><option value='31'>豪装</option><option value='32'>清水</option><option value='33'>新装修</option>");
                                    foreach (var option in doc.GetElementsByTagName("option"))
                                    {
                                        inputs[2].Nodes.Add(option);
                                    }
                                    curPage.SetSelectByText(inputs[2], CurrentHouseData.ShortGanjiFitmentType, 0);
                                }
                                else if (text.Contains("型："))
                                {
                                    List<HtmlElement> inputs = element.GetElementsByTagName("select");
                                    var houseType = CurrentHouseData.HouseType;
                                    // The room, hall and toilet selects are set by value using the
                                    // plain counts, so each select's option values must be the
                                    // counts themselves.
                                    curPage.SetFieldValue(inputs[0], houseType.RoomCount.ToString());
                                    curPage.SetFieldValue(inputs[1], houseType.OfficeCount.ToString());
                                    curPage.SetFieldValue(inputs[2], houseType.ToiletCount.ToString());

                                    string officeName = CurrentHouseData.ShortHouseOri;
                                    // A one-character orientation gets a prefix to match the
                                    // option text; for example, the south character becomes the
                                    // option labelled with value 36, while two-character values
                                    // such as north-south are used unchanged.
                                    if (officeName.Length == 1)
                                    {
                                        officeName = "正" + officeName;
                                    }
                                    var doc = HtmlDocument.Create("<option value='34'>南北</option><option value='35'>正东</option><option value='36'>正南</option><option value='37'>正北</option><option value='38'>正西</option><option value='39'>东北</option><option value='40'>东南</option><option value='41'>西南</option><option value='42'>西北</option><option value='105'>东西</option>");
                                    foreach (var option in doc.GetElementsByTagName("option"))
                                    {
                                        inputs[3].Nodes.Add(option);
                                    }
                                    curPage.SetSelectByText(inputs[3], officeName, 0);
                                }
                                else if (text.Contains("总楼层："))
                                {
                                    // This branch must stay before the plain floor-label test,
                                    // because the total-floor label also contains that text.
                                    // Swapping them would write FloorNum into the current-floor
                                    // field.
                                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                                    curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseFloor.FloorNum.ToString());
                                }
                                else if (text.Contains("楼层："))
                                {
                                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                                    curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                                }
                                else if (text.Contains("总价：") && CurrentHouseData.DataType == HouseDataType.Sell)
                                {
                                    // Price fills the total-price field for sell and the rent
                                    // field for rent; each label is handled only for its own data
                                    // type.
                                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                                    curPage.SetFieldValue(inputs[0], CurrentHouseData.Price.ToString());
                                }
                                else if (text.Contains("租金：") && CurrentHouseData.DataType == HouseDataType.Rent)
                                {
                                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                                    curPage.SetFieldValue(inputs[0], CurrentHouseData.Price.ToString());
                                }
                                else if (text.Contains("面积："))
                                {
                                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                                    curPage.SetFieldValue(inputs[0], CurrentHouseData.BuildArea.ToString());
                                }
                            }

                            // The description is set by field name rather than found by a label.
                            curPage.SetValue("ui_housesource_self", CurrentHouseData.Content);

                            List<HouseImage> images = CurrentHouseData.AllImages;
                            // At most the first six images are uploaded; GetRange keeps their
                            // original order.
                            if (images.Count > 6)
                            {
                                images = images.GetRange(0, 6);
                            }
                            StringBuilder sb = new StringBuilder();
                            string codeName = string.IsNullOrEmpty(CurrentHouseData.HouseCode) ? CurrentHouseData.UserDefineCode : CurrentHouseData.HouseCode;
                            foreach (var image in images)
                            {
                                var paras = new Dictionary<string, string>();
                                paras["HouseNumber"] = codeName;
                                paras["name"] = Path.GetFileName(image.LocalImage);
                                paras["FoldType"] = "house";

                                string myUrl = "http://admin.cszhdc.com/admin/ashx/common/UploadHouseHandler.ashx";
                                // Each upload posts the file with the house code, the file name
                                // and a fixed folder type. The stored path is then read from the
                                // JSON "file" value.
                                string resutl = UploadImage(image, paras, null, myUrl, base.CurUrl, "file", "image/pjpeg");
                                if (!string.IsNullOrEmpty(resutl))
                                {
                                    string r = string.Empty;
                                    if (CrawlHelper.TrySubString(resutl, "\"file\":\"", "\"", ref r))
                                    {
                                        // Removing backslashes undoes JSON slash escaping; for
                                        // example, a\/b.jpg becomes a/b.jpg.
                                        r = r.Replace("\\", string.Empty);
                                        string name = string.Empty;
                                        string countName = string.Empty;
                                        // The image type chooses which path field and count field
                                        // receive this upload.
                                        switch (image.ImageType)
                                        {
                                            case HouseImageEnum.Interior:
                                                name = "ui_housesource_inimage";
                                                countName = "ui_housesource_inimagecount";
                                                break;
                                            case HouseImageEnum.External:
                                                name = "ui_housesource_outimage";
                                                countName = "ui_housesource_outimagecount";
                                                break;
                                            case HouseImageEnum.Others:
                                                name = "ui_housesource_typeimage";
                                                countName = "ui_housesource_typeimagecount";
                                                break;
                                        }

                                        // The first image that uploads successfully becomes the
                                        // title image; later uploads leave it as is.
                                        var tempField = curPage.GetFieldByName("ui_housesource_titleimage");
                                        if (tempField == null || string.IsNullOrEmpty(tempField.FieldValue))
                                        {
                                            curPage.SetValue("ui_housesource_titleimage", r);
                                        }

                                        tempField = curPage.GetFieldByName(name);
                                        // The first image in a category sets its path and a count
                                        // of 1. Each later one appends ",path" and adds one to the
                                        // count, so two interior images give "p1,p2" with a count
                                        // of "2". The count field must hold an integer.
                                        if (tempField == null || string.IsNullOrEmpty(tempField.FieldValue))
                                        {
                                            curPage.SetValue(countName, "1");
                                            curPage.SetValue(name, r);
                                        }
                                        else
                                        {
                                            tempField.FieldValue = tempField.FieldValue + "," + r;
                                            tempField = curPage.GetFieldByName(countName);
                                            tempField.FieldValue = (int.Parse(tempField.FieldValue) + 1).ToString();
                                        }
                                    }
                                }
                            }
                            if (string.IsNullOrEmpty(imageCode))
                            {
                                SubmitPost(string.Empty);
                            }
                            else
                            {
                                AutoYzmEx("请输入发布验证码", CheckImageCode);
                            }
                        }
                    }
                }
                else
                {
                    string txt = GetErrorMsg(body, "PostHouseData");
                    PostNext(txt);
                }
            }
            else
            {
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Adds the captcha fields only when a code is given; the house tag is always set to "16".
        /// </summary>
        private void SubmitPost(string imgCode)
        {
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("verify", "archive");
                curPage.SetValue("regcode", imgCode);
            }

            curPage.SetValue("ui_housesource_housetag", "16");
            string state = null;
            string postUrl = curPage.Form.GetAttributeString("action", string.Empty);
            // A form action that starts with "?" is resolved with RepairUrl; any other action uses
            // GetContextUrl. In both cases CurUrl is combined with the listing handler address.
            if (!string.IsNullOrEmpty(postUrl) && postUrl.StartsWith("?"))
            {
                postUrl = RepairUrl(CurUrl, "http://admin.cszhdc.com/admin/ashx/bg_housesources.ashx");
            }
            else
            {
                postUrl = GetContextUrl(CurUrl, "http://admin.cszhdc.com/admin/ashx/bg_housesources.ashx");
            }
            // The action field is set after the URL is resolved, and it chooses between adding a
            // sale and adding a rental.
            curPage.SetValue("action", CurrentHouseData.DataType == HouseDataType.Sell ? "addsell" : "addrent");
            base.PostHelper.PostForm(postUrl, base.CurUrl, curPage, null, ref state);

            if (!string.IsNullOrEmpty(state))
            {
                // Either of the two success texts is accepted.
                if (state.Contains("发布成功") || state.Contains("添加成功"))
                {
                    string strUrl = CurrentHouseData.DataType == HouseDataType.Sell ? "sellInit" : "rentInit";

                    string Url = "http://admin.cszhdc.com/admin/ashx/bg_housesources.ashx?action=" + strUrl;
                    HousePostWebPage page = new HousePostWebPage();
                    page.SetValue("page", "1");
                    page.SetValue("rows", "20");
                    page.SetValue("sort", "UpdateTime");
                    page.SetValue("order", "desc");
                    // After success, this fetches the first 20 listings sorted by UpdateTime in
                    // descending order. The first "ID": value is taken as the new listing's id;
                    // for example, "ID":123, gives "123". This relies on the new listing being the
                    // most recently updated one.
                    base.PostHelper.PostForm(Url, page, ref state);
                    string id = null;
                    CrawlHelper.TrySubString(state, "\"ID\":", ",", ref id);

                    string NewHouseUrl = "http://www.cszhdc.com/House/Details/" + id;
                    // Reports success to the base class together with the public detail URL and
                    // the id.
                    base.ItemPostStop(HousePostStatus.Create(true, NewHouseUrl, id));
                }
                else
                {
                    string txt = GetErrorMsg(state, "SubmitPost 2");
                    PostNext(txt);
                }
            }
            else
            {
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Resets isFindArea and then looks up streets, sending AreaName as both q and keyword. A
        /// reply of five characters or fewer, such as [], counts as no match. In the decoded array
        /// of objects with Name and MarkId, the first Name that EqualsString matches wins. If none
        /// matches, the first entry is used, so any non-empty list sets isFindArea to true.
        /// </summary>
        private void GetAreaInfo()
        {
            isFindArea = false;
            string url = "http://admin.cszhdc.com/admin/ashx/common/List.ashx?action=GetFilterStreet";
            var page = new HousePostWebPage();
            page.SetValue("q", CurrentHouseData.AreaName);
            page.SetValue("keyword", CurrentHouseData.AreaName);

            string json = null;
            base.PostHelper.PostForm(url, page, ref json);
            if (!string.IsNullOrEmpty(json) && json.Length > 5)
            {
                if (!string.IsNullOrEmpty(json))
                {
                    ArrayList list = JSON.JsonDecode(json) as ArrayList;
                    foreach (var item in list)
                    {
                        var hb = item as Hashtable;
                        if (CrawlHelper.EqualsString(hb["Name"].ToString(), CurrentHouseData.AreaName))
                        {
                            curPage.SetValue("ui_housesource_street", hb["MarkId"].ToString());
                            isFindArea = true;
                            break;
                        }
                    }

                    if (!isFindArea)
                    {
                        Hashtable ht = list[0] as Hashtable;
                        curPage.SetValue("ui_housesource_street", ht["MarkId"].ToString());
                        isFindArea = true;
                    }
                }
            }
        }

        /// <summary>
        /// If url1 has a query, everything from the '?' onward is dropped before appending url2;
        /// for example, "a/b?x=1" and "c" give "a/bc". Without a '?', the two strings are simply
        /// joined.
        /// </summary>
        private string RepairUrl(string url1, string url2)
        {
            if (url1.IndexOf('?') > -1)
            {
                return url1.Substring(0, url1.IndexOf('?')) + url2;
            }
            else
            {
                return url1 + url2;
            }
        }

        #region 删除房源 刷新房源

        /// <summary>
        /// Sends delete plus "sell" or "rent" with the house code wrapped in single quotes as the
        /// id. The result is true only if the response contains the delete-success text.
        /// </summary>
        protected override bool RemoteDeleteHouseData()
        {
            string codeName = string.IsNullOrEmpty(CurrentHouseData.HouseCode) ? CurrentHouseData.UserDefineCode : CurrentHouseData.HouseCode;
            string dataType = CurrentHouseData.DataType == HouseDataType.Sell ? "sell" : "rent";
            var page = new HousePostWebPage();
            page.SetValue("action", "delete" + dataType);
            page.SetValue("id", "'" + codeName + "'");
            page.SetValue("timespan", "1441943361198");
            string postUrl = "http://admin.cszhdc.com/admin/ashx/bg_housesources.ashx";
            string errorMsg = string.Empty;

            base.PostHelper.PostForm(postUrl, page, ref errorMsg);
            return errorMsg.Contains("删除成功");
        }

        /// <summary>
        /// Turns the boolean from RemoteDeleteHouseData into a success passed to ItemPostStop or a
        /// failure passed to PostNext.
        /// </summary>
        protected override void DeleteHouseData()
        {
            if (RemoteDeleteHouseData())
            {
                ItemPostStop(HousePostStatus.Create(true, "删除成功", string.Empty));
            }
            else
            {
                PostNext("删除失败");
            }
        }

        /// <summary>
        /// Refresh identifies the listing by CurDataRefId rather than by the house code.
        /// </summary>
        protected override void RefreshHouseData()
        {
            string dataType = CurrentHouseData.DataType == HouseDataType.Sell ? "sell" : "rent";
            var page = new HousePostWebPage();
            page.SetValue("action", "hrefresh" + dataType);
            page.SetValue("id", CurDataRefId);
            page.SetValue("timespan", "1441943361198");
            string postUrl = "http://admin.cszhdc.com/admin/ashx/bg_housesources.ashx";
            string errorMsg = string.Empty;

            base.PostHelper.PostForm(postUrl, page, ref errorMsg);

            // The response read into errorMsg is not examined; ItemPostStop is called with a
            // success status and an empty message and id.
            ItemPostStop(HousePostStatus.Create(true, string.Empty, string.Empty));
        }
        #endregion

    }
}
