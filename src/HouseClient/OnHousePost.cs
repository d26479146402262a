/*
 * Automates publishing a sale or rental house listing to one property website by scraping and
 * filling its HTML forms. LoginProc fills the login form and either submits it or asks the user
 * for a captcha. InputImageCodeCallback sends the user's code to SubmitLogin or SubmitPost,
 * depending on whether login has finished. PostHouseData loads the publish form and reads its
 * upload tokens. WriteForm then fills fields by row label, uploads up to six photos and asks for
 * an image or SMS code when the form has one. SubmitPost sends the form and looks up the new
 * listing's link. The fields curPage, isSms and the upload tokens carry state between these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Openlab.Utils.Html;

namespace HouseClient
{
    /// <summary>
    /// Site-specific poster built on HousePostBase, which supplies the current user, the house
    /// data, the HTTP helpers and the completion callbacks used below.
    /// </summary>
    public class OnHousePost : HousePostBase
    {
        private string loginUrl = "http://www.onfun.net/user/login.php";
        private string postSellUrl = "http://esf.onfun.net/pubinfo.php?item=cs&ac=add";
        private string postRentUrl = "http://esf.onfun.net/pubinfo.php?item=cz&ac=add";
        private string manageSellUrl = "http://www.onfun.net/user/used_house.php?ac=cs";
        private string manageRentUrl = "http://www.onfun.net/user/used_house.php?ac=cz";
        #region properties       

        /// <summary>
        /// The form being filled; it holds the login form first and is replaced by the publish form
        /// in PostHouseData, so captcha callbacks always act on whichever form was loaded last.
        /// </summary>
        HousePostWebPage curPage = null;
        string Tag = "OnHousePost.";

        /// <summary>
        /// The upload values token, dir, ONFUN_SESS and timestamp are scraped in PostHouseData and
        /// sent as extra fields with each photo upload in WriteForm, so PostHouseData must run
        /// first.
        /// </summary>
        string token = null;
        string dir = null;
        string ONFUN_SESS = null;
        string timestamp = null;

        /// <summary>
        /// True when the publish form asks for an SMS code instead of an image code; it picks the
        /// field SubmitPost writes to and makes ReGetImageCode return no image.
        /// </summary>
        bool isSms = false;

        /// <summary>
        /// Passes UTF-8 to the base class as the encoding for this site's pages.
        /// </summary>
        public OnHousePost()
            : base(System.Text.Encoding.UTF8)
        {
        }
        #endregion

        #region login
        /// <summary>
        /// Starts login: downloads the login page, takes its second form (index 1), fills account,
        /// password and a fixed "use" value, then submits at once or waits for a captcha from the
        /// user.
        /// </summary>
        protected override void LoginProc()
        {
            CurUrl = loginUrl;
            string html = PostHelper.DownloadString(CurUrl);
            string logForm = HousePostWebPage.GetFormHtmlByIndex(html, 1);
            curPage = HousePostWebPage.Create(logForm);


            curPage.SetValue("acout", CurrentSiteUser.UserName);
            curPage.SetValue("paswd", CurrentSiteUser.Password);
            curPage.SetValue("use", "login");

     

            // A "ckcod" field on the form means a captcha is required; without it the form is
            // submitted with an empty code, and SubmitLogin then leaves the field untouched.
            TextField code = curPage.GetFieldByName("ckcod");
            if (code == null)
            {
                SubmitLogin(string.Empty);
            }
            else
            {
                // The flow pauses here; the user's answer comes back through
                // InputImageCodeCallback, which calls SubmitLogin because _isLogin is still false.
                UserInputImageCode.Invoke(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
            }
        }
        /// <summary>
        /// Downloads a fresh captcha image with the current page as referer; in SMS mode there is
        /// no image, so the prompt is shown without one.
        /// </summary>
        public override Image ReGetImageCode()
        {
            if (isSms) return null;
            string img = "http://www.onfun.net/codeimg.php?t=ui";

            return PostHelper.GetImage(img, CurUrl);

        }
        public override void ReGetImageCode(System.Action<System.Drawing.Image> callback)
        {
            callback(ReGetImageCode());
        }

        /// <summary>
        /// Stores the UI callback so the submit methods can report whether the entered code was
        /// accepted, then resumes login or posting based on _isLogin.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            InputImageCodeCallbackHandler = callback;

            if (_isLogin)
            {
                SubmitPost(imageCode);
            }
            else
            {
                SubmitLogin(imageCode);
            }
        }

        /// <summary>
        /// Posts the login form to its action URL, resolved against the login page, or to the login
        /// page itself when no action is set, and reads the reply to choose success, captcha retry
        /// or failure.
        /// </summary>
        private void SubmitLogin(string imgCode)
        {
            string resultHtml = null;
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("ckcod", imgCode);
            }

            string action = curPage.Form.GetAttributeString("action", string.Empty);

            if (string.IsNullOrEmpty(action))
            {
                action = CurUrl;
            }
            else
            {
                action = GetContextUrl(CurUrl, action);
            }

            PostHelper.PostForm(action, CurUrl, curPage, null, ref resultHtml);

            if (!string.IsNullOrEmpty(resultHtml))
            {
                string location = null;
                // The reply is script text: a redirect target is read from location.href and an
                // error tip from login.tips("...").
                CrawlHelper.TrySubString(resultHtml, ".location.href=\"", "\"", ref location);
                string message = null;
                CrawlHelper.TrySubString(resultHtml, "login.tips(\"", "\"", ref message);
                // Login counts as successful when there is no tip and either the page contains one
                // of the two success phrases, there is no redirect, or the redirect points to
                // loginscuess.php. Example: no tip and a redirect to loginscuess.php gives
                // success; any tip text gives failure.
                if (!(!string.IsNullOrEmpty(message) || (!resultHtml.Contains("顺利登录") && !resultHtml.Contains("登陆成功") && !string.IsNullOrEmpty(location) &&
                    !string.IsNullOrEmpty(location) && !location.Contains("loginscuess.php"))))
                {
                    // The captcha handler is cleared after each call so a single code entry is
                    // answered at most once.
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    LoginCallback(true, string.Empty);
                    return;
                }
                else
                {
                    string msg = GetErrorMessage(resultHtml, "SubmitLogin:");
                    // An error that mentions a verification code (验证码) is returned to the captcha
                    // prompt with false, so the user can type it again without the login failing.
                    if (msg.Contains("验证码") && InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(false, msg);
                        InputImageCodeCallbackHandler = null;
                    }
                    else
                    {
                        // For any other error the captcha prompt is closed with true before login
                        // failure is reported, so the dialog is not left waiting.
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(true, string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }
                        LoginCallback(false, msg);
                        
                    }
                    return;
                }
            }
            else
            {
                // An empty reply skips the result checks and hands control to DoNext.
                DoNext();
            }
        }

        /// <summary>
        /// Logs the whole response, then takes the first message it finds from alert('...'),
        /// alert("...") or login.tips("..."), falling back to the generic form-error text.
        /// </summary>
        private string GetErrorMessage(string body, string flag)
        {
            string errorMsg = null;
            LogManager.Error(Tag + flag + ":" + body);
            CrawlHelper.TrySubString(body, "alert('", "'", ref errorMsg);
            if (string.IsNullOrEmpty(errorMsg)) CrawlHelper.TrySubString(body, "alert(\"", "\"", ref errorMsg);
            if (string.IsNullOrEmpty(errorMsg)) CrawlHelper.TrySubString(body, "login.tips(\"", "\"", ref errorMsg);
            if (string.IsNullOrEmpty(errorMsg))
                errorMsg = StringResource.FormError;
            return errorMsg;
        }

        /// <summary>
        /// Passes the user-area page and a menu text to the base login check.
        /// </summary>
        public override bool CheckLogin()
        {
            return CheckLogin("http://www.onfun.net/user/", "出售管理");
        }
        #endregion

        #region post house
        /// <summary>
        /// Reads a string value from a JSON-like script block on the publish page, trying the
        /// "key": "value" spacing first and then "key":"value"; it returns null when neither is
        /// found.
        /// </summary>
        private string GetUploadValue(string body, string key)
        {
            string v = null;

            if (!CrawlHelper.TrySubString(body, "\"" + key + "\": \"", "\"", ref v))
            {
                CrawlHelper.TrySubString(body, "\"" + key + "\":\"", "\"", ref v);
            }
            return v;
        }

        /// <summary>
        /// Loads the sale or rental publish page for the current house. When the page is the real
        /// form, it reads the upload tokens and builds curPage, then moves on to WriteForm.
        /// </summary>
        protected override void PostHouseData()
        {
            if (CurrentHouseData.DataType == HouseDataType.Sell)
            {
                CurUrl = postSellUrl;
            }
            else
            {
                CurUrl = postRentUrl;
            }

            string html = PostHelper.DownloadString(CurUrl, CurUrl);
            if (!string.IsNullOrEmpty(html))
            {
                // The page is treated as the publish form only when it contains the community-name
                // label 小区名称; any other page is an error or limit notice.
                if (html.Contains("小区名称"))
                {
                    dir = GetUploadValue(html, "dir");
                    token = GetUploadValue(html, "token");
                    ONFUN_SESS = GetUploadValue(html, "ONFUN_SESS");
                    timestamp = GetUploadValue(html, "timestamp");

                    curPage = HousePostWebPage.Create(html);
                    // Reset here so a captcha prompt left over from an earlier house does not
                    // carry SMS mode into this one; WriteForm sets it again.
                    isSms = false;
                    WriteForm();
                }
                else
                {
                    LogManager.Error(Tag + "PostHouseData:" + html);

                    // The site's over-limit notice (超过限制) is turned into a message about the
                    // six-per-day posting limit for sale or rental listings, and the item is
                    // skipped.
                    if (html.Contains("超过限制"))
                    {
                        PostNext("您今天发布出" + (CurrentHouseData.DataType == HouseDataType.Sell ? "二手房" : "租房") + "源数量超过限制（每天最多6套），请明天再来发布");
                        
                    }
                    else
                    {
                        string msg = null;
                        CrawlHelper.TrySubString(html, "alert(\"", "\"", ref msg);
                        if (string.IsNullOrEmpty(msg)) msg = StringResource.FormError;
                        PostNext(msg);
                    }
                }
            }
            else
            {
                // An empty download skips this house's form handling and hands control to DoNext.
                DoNext();
            }
        }

        /// <summary>
        /// Submits the filled publish form together with any entered code, then reports the
        /// outcome; on success it looks up the new listing's address in the user's list.
        /// </summary>
        private void SubmitPost(string imageCode)
        {
            if (!string.IsNullOrEmpty(imageCode))
            {
                // The code goes into sms_code or img_code, matching the field WriteForm found; an
                // empty code leaves both untouched.
                if (isSms)
                {
                    curPage.SetValue("sms_code", imageCode);
                }
                else
                {
                    curPage.SetValue("img_code", imageCode);
                }
            }

            string action = curPage.Form.GetAttributeString("action", string.Empty);
            string url = GetContextUrl(CurUrl, action);

            string html = null;
            PostHelper.UploadImages(url, CurUrl, curPage, null, ref html);

            if (!string.IsNullOrEmpty(html))
            {
                // Either 成功 or pubsuccess in the reply is taken as a successful publish.
                if (html.Contains("成功") || html.Contains("pubsuccess"))
                {
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    // The user's own listing page uses ac=cs for sale and ac=cz for rent; the
                    // first link ending in .html under /cs/ or /cz/ is taken as the new listing.
                    url = "http://www.onfun.net/user/used_house.php?ac=" + (CurrentHouseData.DataType == HouseDataType.Sell ? "cs" : "cz");
                    string listHtml = PostHelper.DownloadString(url);
                    string houseId = string.Empty;
                    if (!string.IsNullOrEmpty(listHtml))
                    {
                        HtmlDocument doc = HtmlDocument.Create(listHtml);
                        foreach (HtmlElement e in doc.GetElementsByTagName("a"))
                        {
                            string href = e.GetAttributeString("href", string.Empty);
                            if (href.EndsWith(".html") && (href.Contains("/cs/") || href.Contains("/cz/")))
                            {
                                url = HousePostBase.GetContextUrl(CurUrl, href);
                                houseId = HouseIdHelper.Substring(href, '/', '.');
                                break;
                            }
                        }
                    }

                    // When no matching link is found, the reported URL stays the list page and the
                    // house id stays empty.
                    ItemPostStop(HousePostStatus.Create(true, url, houseId));
                    
                    return;
                }
                else
                {
                    string msg = null;
                    CrawlHelper.TrySubString(html, "alert(\"", "\"", ref msg);
                    // Error text is taken from alert("...") first, then from a show_error('...')
                    // call, then from the generic form error.
                    if (string.IsNullOrEmpty(msg)) CrawlHelper.TrySubString(html, ".show_error('", "'", ref msg);
                    if (string.IsNullOrEmpty(msg)) msg = StringResource.FormError;
                    LogManager.Error(Tag + "FillForm:" + html);

                    // As with login, a message about the verification code returns false to the
                    // prompt so the user can retry; other errors close the prompt and move to the
                    // next item.
                    if (msg.Contains("验证码") && InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(false, msg);

                        InputImageCodeCallbackHandler = null;
                        return;
                    }
                    else
                    {
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(true, string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }
                        PostNext(msg);
                        return;
                    }
                }
            }
            else
            {
                // An empty reply is treated as a network or service failure and the item is
                // skipped with that message.
                if (InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(true, string.Empty);
                    InputImageCodeCallbackHandler = null;
                }
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// 填写表单并提交
        /// </summary>
        public void WriteForm()
        {

            // Each table row is matched by its label: the text of its first th, or the whole row
            // text when there is none, with ordinary, non-breaking and full-width spaces removed.
            // The else-if chain stops at the first key the label contains, so earlier keys take
            // priority.
            foreach (HtmlElement element in curPage.Form.GetElementsByTagName("tr"))
            {
                string name = null;
                List<HtmlElement> ths = element.GetElementsByTagName("th");
                if (ths.Count > 0) name = ths[0].Text;
                if (string.IsNullOrEmpty(name)) name = element.Text;
                name = name.Replace(" ", "").Replace("\u00a0", "").Replace("\u3000", "");

                //出租类型
                #region rentType
                if (name.Contains("出租类型"))
                {
                    List<HtmlElement> input = element.GetElementsByTagName("input");
                    // Picks the rental-type radio button whose following text matches the house's
                    // rent type.
                    curPage.SelectRadioByNextText(input[0], CurrentHouseData.RentData.RentTypeString, 1);
                }
                #endregion
                #region title
                else if (name.Contains("标题"))
                {
                    List<HtmlElement> input = element.GetElementsByTagName("input");
                    // The title is cut to 30 characters before being set.
                    curPage.SetFieldValue(input[0], CrawlHelper.SubString(CurrentHouseData.Title, 30));
                }
                #endregion

                else if (name.Contains("名称"))
                {
                    List<HtmlElement> input = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(input[0], CurrentHouseData.AreaName);
                }
                else if (name.Contains("区域"))
                {
                    // The first select is the district; after it is chosen by name, its value is
                    // posted with do=linkage to fetch the community list for that district.
                    List<HtmlElement> selects = element.GetElementsByTagName("select");
                    curPage.SetSelectByText(selects[0], CurrentHouseData.Wymc, 1);
                    
                    String AreaId = this.curPage.GetFieldByHtmlElement(selects[0]).FieldValue;
                    HousePostWebPage forms = new HousePostWebPage();
                    forms.SetValue("aid", AreaId);
                    forms.SetValue("do", "linkage");
                    string html = null;
                    PostHelper.PostForm(GetContextUrl(CurUrl, "/pubinfo.php"), CurUrl, forms, null, ref html);

                    TextField commField = this.curPage.GetFieldByHtmlElement(selects[1]);
                    HtmlDocument doc = HtmlDocument.Create(html);
                    // The community select's options are replaced with those returned by the
                    // linkage request so that the community name can then be selected by text.
                    commField.Ele.Nodes.Clear();
                    foreach (HtmlElement tempEle in doc.GetElementsByTagName("option"))
                    {
                        
                        commField.Ele.Nodes.Add(tempEle);
                    }
                    
                    curPage.SetSelectByText(selects[1], CurrentHouseData.CommName, -1);

                    //这个一定要放在最后否则会被清空

                    selects = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(selects[0], CurrentHouseData.Address);
                }
                #region type
                else if (name.Contains("户型"))
                {
                    List<HtmlElement> selects = element.GetElementsByTagName("select");
                    // The room, hall, toilet and balcony counts are set by option value only when
                    // all four selects are present; rows with fewer selects are left as they are.
                    if (selects.Count > 3)
                    {
                        HouseType type = CurrentHouseData.HouseType;
                        curPage.SetSelectByValue(selects[0], type.RoomCount.ToString(), 0);
                        curPage.SetSelectByValue(selects[1], type.OfficeCount.ToString(), 0);
                        curPage.SetSelectByValue(selects[2], type.ToiletCount.ToString(), 0);
                        curPage.SetSelectByValue(selects[3], type.BalconyCount.ToString(), 0);
                    }
                }
                #endregion
                #region buildtype
                else if (name.Contains("房屋类型"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(inputs[0], CurrentHouseData.SubTypeName, 0);
                }
                #endregion
                #region Fitment 1豪华装修,2中档装修,3简单装修,4毛坯
                else if (name.Contains("装修状况"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(inputs[0], CurrentHouseData.ShortGanjiFitmentType, 0);
                }
                #endregion
                #region orientat
                else if (name.Contains("朝向"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(inputs[0], CurrentHouseData.ShortHouseOri, 1);
                }
                #endregion
                #region usetimeType
                else if (name.Contains("产权年限"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    // The property-term radio is always set to the option labelled 70.
                    curPage.SelectRadioByNextText(inputs[0], "70", -1);
                }
                #endregion
                #region buildArea
                else if (name.Contains("面积"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.BuildArea.ToString());
                }
                #endregion

                #region price
                else if (name.Contains("总价") || name.Contains("租金"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.Price.ToString());
                }
                #endregion
                #region Payment
                else if (name.Contains("付款方式"))
                {
                    List<HtmlElement> selects = element.GetElementsByTagName("select");
                    string value = CurrentHouseData.RentData.Payment.To58String();
                    curPage.SetSelectByText(selects[0], value, -1);
                }
                #endregion
                #region buildAge
                else if (name.Contains("建筑年代"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseAge.ToString());
                }
                #endregion
                #region floor
                else if (name.Contains("所在楼层"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                }
                else if (name.Contains("楼层总数"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseFloor.FloorNum.ToString());
                }
                #endregion
                #region content
                else if (name.Contains("详细介绍"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("textarea");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.ContentText);
                }
                #endregion
                #region feature
                else if (name.Contains("房屋特色"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    // Sale features are always the same three fixed tags, not taken from the house
                    // data.
                    List<string> items = new List<string>(new string[] { "房东急售", "交通便利", "家电齐全" });
                    curPage.SelectedCheckboxByNextText(inputs[0], items, false);
                }
                #endregion

                #region feature
                else if (name.Contains("配套设施"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SelectedCheckboxByNextText(inputs[0], CurrentHouseData.RentData.HouseHave, false);
                }
                #endregion

                #region contract
                else if (name.Contains("联系人"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    if (inputs.Count > 0)
                    {
                        curPage.SetFieldValue(inputs[0], DisplayName);
                        
                    }
                }
                else if (name.Contains("手机号码"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    if (inputs.Count > 0)
                    {
                        curPage.SetFieldValue(inputs[0], MobileNo);
                    }
                }
                #endregion

            }
            // At most the first six photos are uploaded; extra images are dropped.
            List<HouseImage> imgs = CurrentHouseData.AllImages;
            if (imgs.Count > 6)
                imgs = imgs.GetRange(0, 6);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            // Photos go to the uploadify endpoint with the scraped session values as extra fields;
            // Filename is replaced for each image before its upload.
            string action = GetContextUrl(CurUrl, "/inc/swf-upload/uploadify.php");
            headers["Upload"] = "Submit Query";
            headers["token"] = token;
            headers["dir"] = dir;
            headers["ONFUN_SESS"] = ONFUN_SESS;
            headers["timestamp"] = timestamp;
            foreach (HouseImage img in imgs)
            {
                headers["Filename"] = Path.GetFileName(img.LocalImage);
                string str = UploadImage(img, headers, null, action, CurUrl, "Filedata", "application/octet-stream");
                if (!string.IsNullOrEmpty(str))
                {
                    string imgUrl = null;
                    if (CrawlHelper.TrySubString(str, "\"url\":\"", "\"", ref imgUrl)
                        && !string.IsNullOrEmpty(imgUrl))
                    {
                        curPage.AddField(new TextField("imgalt[]", img.Title));
                        curPage.AddField(new TextField("imgsrc[]", imgUrl.Replace("\\", "")));
                    }
                }
            }

            // An image-code field takes priority; only when it is missing is an SMS-code field
            // looked for, and then the SMS is sent before the user is asked for it.
            TextField img_code = curPage.GetFieldByName("img_code");
            isSms = false;
            if (img_code == null)
            {
                img_code = curPage.GetFieldByName("sms_code");
                if (img_code != null)
                {
                    isSms = true;
                    string msg = null;
                    bool result = SendSms(ref msg);
                    if (!result)
                    {
                        PostNext(msg);
                        return;
                    }
                }
            }



            // With a code field the flow waits for the user and resumes in SubmitPost through
            // InputImageCodeCallback; without one the form is submitted right away.
            if (img_code != null)
            {
                string msg = isSms ? "请输短信验证码" : "请输入发布验证码";
                //提交图片验证码
                UserInputImageCode.Invoke(new InputImageCodeArgs(this,ReGetImageCode(), msg));
                return;
            }
            else
            {
                SubmitPost(string.Empty);
            }
               
        }

        /// <summary>
        /// Asks the site to text a publish code to the user's mobile number and reads the JSON
        /// reply's status: 1 or 2 means sent, 3 means the daily SMS limit was reached (num is the
        /// allowed count), anything else is a failure.
        /// </summary>
        private bool SendSms(ref string msg)
        {
            HousePostWebPage form = new HousePostWebPage();
            form.SetValue("ac", "pub_used_house");
            form.SetValue("phone", MobileNo);
            string url = GetContextUrl(CurUrl, "/inc/send_smscode.php");
            string html = null;
            PostHelper.PostForm(url, CurUrl, form, null, ref html);

            bool result = false;
            if (!string.IsNullOrEmpty(html))
            {
                Hashtable hashTable = JSON.JsonDecode(html) as Hashtable;
                // A reply that is not a JSON object is treated as an empty one, so its status
                // parses as 0 and falls to the default failure message.
                if (hashTable == null) hashTable = new Hashtable();
                int status = 0;
                int.TryParse(Convert.ToString(hashTable["status"]), out status);
                int num = 0;
                int.TryParse(Convert.ToString(hashTable["num"]), out num);

                switch (status)
                {
                    case 1:
                    case 2:
                        result = true;
                        break;
                    case 3:
                        msg = "每天只能获取" + num + "次验证短信，请更换手机号码";
                        break;
                    default:
                        msg = "短信验证码获取失败";
                        break;
                }
            }
            else
            {
                // An empty reply yields a generic system-error message and false.
                msg = "系统错误";
            }
            return result;
        }

        #endregion
    }
}
