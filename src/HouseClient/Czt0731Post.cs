/*
 * Automates signing in to a gb2312-encoded property site and publishing a sale or rental listing
 * through its member forms. LoginProc loads the login form, fills the credentials, and either asks
 * the user for an image code (the answer comes back through InputImageCodeCallback) or submits at
 * once; SubmitLogin judges the response and reports through LoginCallback. PostHouseData opens the
 * sale or rent form, resolves the estate id with GetAreaInfo (creating the estate through
 * AddAreaInfo when the lookup finds none), and WriteForm fills the fields, uploads up to four
 * images, posts, and reports the result. The fields curPage, CurUrl and areaId carry state from
 * one step to the next, so each step relies on the page and URL the previous step left behind.
 */
using System;
using System.Collections.Generic;
using Openlab.Utils.Html;
using System.IO;
using System.Drawing;

namespace HouseClient
{
    public class Czt0731Post : HousePostBase
    {
        string loginUrl = "http://fdc.0731.cn/login/login.php";
        string postSellUrl = "http://fdc.0731.cn/member/houseSale.php";
        string postRentUrl = "http://fdc.0731.cn/member/houseRent.php";
        string manageSellUrl = "http://fdc.0731.cn/member/manageSale.php";
        string manageRentUrl = "http://fdc.0731.cn/member/manageRent.php";

        /// <summary>
        /// Holds the login form during login and the listing form while posting. After a successful
        /// post it is replaced by the form parsed from the manage page.
        /// </summary>
        HousePostWebPage curPage = null;
        string Tag = "Czt0731Post.";
        /// <summary>
        /// Estate id for the current listing. GetAreaInfo clears it, GetAreaInfo or AddAreaInfo
        /// sets it, and WriteForm reads it. It can stay null when both the lookup and the creation
        /// fail.
        /// </summary>
        string areaId = null;

        /// <summary>
        /// The base class receives the gb2312 encoding, and GetAreaInfo URL-encodes the estate name
        /// with the same encoding.
        /// </summary>
        public Czt0731Post()
            : base(System.Text.Encoding.GetEncoding("gb2312"))
        {
        }

        protected override void LoginProc()
        {
            // CurUrl must point at the login page before SubmitLogin runs. SubmitLogin uses it as
            // the fallback form action and as the referer.
            CurUrl = loginUrl;
            string html = PostHelper.DownloadString(CurUrl);
            curPage = HousePostWebPage.Create(html);
            curPage.SetValue("username", CurrentSiteUser.UserName);
            curPage.SetValue("passwd", CurrentSiteUser.Password);
            // The presence of the "vaild" input decides whether an image code is needed. Without
            // that input the form is submitted with no code.
            TextField field = curPage.GetFieldByName("vaild");
            if (field != null)
            {
                // Login does not finish here. It resumes when InputImageCodeCallback delivers the
                // code the user typed.
                UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
            }
            else
            {
                SubmitLogin(string.Empty);
            }
        }

        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            // The handler is stored so SubmitLogin can tell the caller whether the code was
            // accepted. Once _isLogin is set, a code is ignored, but the handler is still stored.
            InputImageCodeCallbackHandler = callback;
            if (!_isLogin)
            {
                SubmitLogin(imageCode);
            }
        }

        public override Image ReGetImageCode()
        {
            // The random query value makes each image request URL distinct. The login page is
            // passed along with the request.
            string imageUrl = "http://fdc.0731.cn/valid.php?r=" + _ran.Next();
            return PostHelper.GetImage(imageUrl, loginUrl, null);
        }

        public override void ReGetImageCode(Action<Image> callback)
        {
            // The image is fetched synchronously, and the callback runs on the caller's thread
            // before this method returns.
            callback(ReGetImageCode());
        }

        private void SubmitLogin(string imgCode)
        {
            string html = null;
            // An empty code leaves the form's code field as it was loaded.
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("vaild", imgCode);
            }
            // If the form has no action attribute, the form posts back to the login page.
            // Otherwise the action is resolved against the login page URL.
            string action = curPage.Form.GetAttributeString("action", string.Empty);
            if (string.IsNullOrEmpty(action))
            {
                action = CurUrl;
            }
            else
            {
                action = GetContextUrl(CurUrl, action);
            }
            PostHelper.PostForm(action, CurUrl, curPage, null, ref html);
            if (!string.IsNullOrEmpty(html))
            {
                string url = null;
                // Pulls the script redirect target from the response. If that marker is absent,
                // url stays null.
                CrawlHelper.TrySubString(html, "document.location=\"", "\"", ref url);
                // Login counts as successful when either success phrase appears or the redirect
                // points into the member index.
                if (html.Contains("顺利登录")
                    || html.Contains("登陆成功")
                    || (!string.IsNullOrEmpty(url) && url.Contains("member/index")))
                {
                    #region  成功
                    // The pending code handler is answered and then cleared, so a later login
                    // attempt cannot call it a second time.
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    // Cookies are reset for the domain before and after following the redirect.
                    // This surrounds the request that opens the member area.
                    ReSetCookie(loginUrl, ".0731.cn");
                    html = PostHelper.DownloadString(GetContextUrl(loginUrl, url), CurUrl);
                    ReSetCookie(loginUrl, ".0731.cn");

                    LoginCallback(true, string.Empty);
                    #endregion
                }
                else
                {
                    #region 失败
                    // On failure, the message shown to the user is taken from the first li element
                    // with class login_check. If there is none, a generic credentials message is
                    // used.
                    HtmlDocument docy = HtmlDocument.Create(html);
                    LogManager.Error(Tag + "LoginProc:" + html);
                    string msg = "用户名或密码错误";
                    foreach (var ele in docy.GetElementsByTagName("li"))
                    {
                        if (ele.CssClass == "login_check")
                        {
                            msg = ele.Text;
                            break;
                        }
                    }
                    // When the message concerns the image code and a handler is waiting, only that
                    // handler is told false and LoginCallback is not called. The caller can then
                    // retry with a new code. In every other case the handler is closed with true
                    // and the failure goes to LoginCallback.
                    if (msg.Contains("验证码") && InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(false, msg);
                        InputImageCodeCallbackHandler = null;
                    }
                    else
                    {
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(true, string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }
                        LoginCallback(false, msg);
                    }
                    #endregion
                }
            }
            else
            {
                // An empty response skips both callbacks and moves on with DoNext.
                DoNext();
            }
        }

        public override bool CheckLogin()
        {
            // Passes the sale form URL and the house-type label to the base login check. Logged-in
            // pages of that form show this label.
            return base.CheckLogin(postSellUrl, "房屋类型：");
        }

        protected override void PostHouseData()
        {
            // Any data type other than Sell is posted through the rent form.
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
                // The house-type label marks a real listing form. Any other page is treated as an
                // error: its first alert text is used if present, otherwise the generic FormError
                // message.
                if (html.Contains("房屋类型："))
                {
                    curPage = HousePostWebPage.Create(html);
                    GetAreaInfo();
                    WriteForm();
                }
                else
                {
                    LogManager.Error(Tag + "PostHouseData:" + html);
                    string subhtml = null;
                    if (!CrawlHelper.TrySubString(html, "alert(\"", "\")", ref subhtml))
                    {
                        subhtml = StringResource.FormError;
                    }
                    PostNext(subhtml);
                }
            }
            else
            {
                DoNext();
            }
        }

        private void GetAreaInfo()
        {
            // Cleared first so that an id left over from the previous listing is never reused.
            areaId = null;
            // Asks the estate lookup endpoint for names matching AreaName, encoded in gb2312, with
            // up to 150 results. The random timestamp makes each request URL distinct.
            string getAreasUrl = GetContextUrl(CurUrl, "/member/ajax.php?action=getBoroughList&q=" + System.Web.HttpUtility.UrlEncode(CurrentHouseData.AreaName, System.Text.Encoding.GetEncoding("gb2312")) + "&limit=150&timestamp=" + _ran.Next());
            string areasText = PostHelper.DownloadString(getAreasUrl);
            if (!string.IsNullOrEmpty(areasText))
            {
                string[] areas = areasText.Split('\n');
                int j = areas.Length;
                // Every newline-separated entry is examined (an empty piece after a trailing
                // newline fails the field count). Each entry must split into exactly three '|'
                // fields, with the name first and the id second, and the first name match wins.
                for (int i = 0; i < j; i++)
                {
                    string area = areas[i];
                    string[] arr = area.Split('|');
                    if (arr.Length == 3 && CrawlHelper.EqualsString(arr[0], CurrentHouseData.AreaName))
                    {
                        areaId = arr[1];
                        break;
                    }
                }
            }
            // A new estate is created only when no entry matched, or when the lookup returned
            // nothing.
            if (string.IsNullOrEmpty(areaId))
            {
                AddAreaInfo();
            }
        }

        private void AddAreaInfo()
        {
            // Loads the add-estate dialog page and fills its form. The district is chosen by the
            // Wymc text and the estate type by SubTypeName. Each chosen select value is then
            // copied into the matching id field that is posted.
            string postAreaUrl = GetContextUrl(CurUrl, "/member/addBorough.php?height=240&width=400&modal=true&rnd=" + _ran.Next());
            string areaPageHtml = PostHelper.DownloadString(postAreaUrl);
            if (!string.IsNullOrEmpty(areaPageHtml))
            {
                HousePostWebPage areaPage = HousePostWebPage.Create(areaPageHtml);
                areaPage.SetValue("borough_name", CurrentHouseData.AreaName);
                TextField authorityField = areaPage.GetFieldByName("addBoroughCityarea");
                areaPage.SetSelectByText(authorityField.Ele, CurrentHouseData.Wymc, 1);
                areaPage.SetValue("cityarea_id", authorityField.FieldValue);
                areaPage.SetValue("borough_address", CurrentHouseData.Address);
                TextField typeField = areaPage.GetFieldByName("addBoroughType");
                areaPage.SetSelectByText(typeField.Ele, CurrentHouseData.SubTypeName, 0);
                areaPage.SetValue("borough_type", typeField.FieldValue);
                string actionUrl = GetContextUrl(CurUrl, "ajax.php?action=saveBorough");
                PostHelper.PostForm(actionUrl, areaPage, ref areaPageHtml);
                if (!string.IsNullOrEmpty(areaPageHtml))
                {
                    // The save response is split on '|' and must give exactly two parts, the first
                    // being the new id. Any other shape leaves areaId null, and WriteForm then
                    // sends only the estate name.
                    string[] resData = areaPageHtml.Split('|');
                    if (resData.Length == 2)
                    {
                        areaId = resData[0];
                    }
                }
            }
        }

        public void WriteForm()
        {
            // Each table row is matched by its label text after spaces and non-breaking spaces are
            // removed. Only the first matching branch runs for a row, so branch order matters: for
            // example, the row labelled "房屋类型：" falls into the "类型：" branch.
            foreach (var ele in curPage.Form.GetElementsByTagName("tr"))
            {
                string html = ele.Text.Replace(" ", string.Empty).Replace("\u00A0", string.Empty);
                if (html.Contains("标题："))
                {
                    List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                    // The title is cut to 20 characters by CrawlHelper.SubString before it is
                    // written.
                    curPage.SetFieldValue(inputs[0], CrawlHelper.SubString(CurrentHouseData.Title, 20));
                }
                else if (html.Contains("类型："))
                {
                    List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(inputs[0], CurrentHouseData.SubTypeName, 0);
                }
                else if (html.Contains("名称："))
                {
                    if (!string.IsNullOrEmpty(areaId))
                    {
                        // borough_id is written only when an estate id was found or created. The
                        // name is always written.
                        curPage.SetValue("borough_id", areaId);
                    }
                    curPage.SetValue("borough_name", CurrentHouseData.AreaName);
                }
                else if (html.Contains("权："))
                {
                    List<HtmlElement> inputs = ele.GetElementsByTagName("select");
                    // One generic ownership value is mapped to a specific site option. Every other
                    // value is passed through as option text.
                    curPage.SetSelectByText(inputs[0], CurrentHouseData.Privilege == "产权" ? "商品房" : CurrentHouseData.Privilege, 3);
                }
                else if (html.Contains("层："))
                {
                    List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                    // The first input takes the listing's own floor and the second takes the
                    // building's total floor count.
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                    curPage.SetFieldValue(inputs[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                }
                else if (html.Contains("户型："))
                {
                    List<HtmlElement> inputs = ele.GetElementsByTagName("select");
                    HouseType ht = CurrentHouseData.HouseType;
                    // The four selects are filled in row order from the room, hall, toilet and
                    // balcony counts, matched by option value.
                    curPage.SetSelectByValue(inputs[0], ht.RoomCount.ToString(), -1);
                    curPage.SetSelectByValue(inputs[1], ht.OfficeCount.ToString(), -1);
                    curPage.SetSelectByValue(inputs[2], ht.ToiletCount.ToString(), -1);
                    curPage.SetSelectByValue(inputs[3], ht.BalconyCount.ToString(), -1);
                }
                else if (html.Contains("价：") || html.Contains("金："))
                {
                    List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.Price.ToString());
                }
                else if (html.Contains("付押方式："))
                {
                    List<HtmlElement> inputs = ele.GetElementsByTagName("select");
                    // Builds the payment option text from the pay and deposit counts.
                    // CovertIntToToUpper converts each count, and the pieces are joined around the
                    // two fixed characters.
                    string temp ="付"+CrawlHelper.CovertIntToToUpper(CurrentHouseData.RentData.Payment.PayNum)+"押"
                        + CrawlHelper.CovertIntToToUpper(CurrentHouseData.RentData.Payment.DepositNum);
                    curPage.SetSelectByText(inputs[0], temp, -1);
                }
                else if (html.Contains("面积："))
                {
                    List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.BuildArea.ToString());
                }
                else if (html.Contains("年代："))
                {
                    List<HtmlElement> inputs = ele.GetElementsByTagName("select");
                    curPage.SetSelectByValue(inputs[0], CurrentHouseData.HouseAge.ToString(), 1);
                }
                else if (html.Contains("情况："))
                {
                    List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(inputs[0], CurrentHouseData.ShortGanjiFitmentType, 1);
                }
                else if (html.Contains("描述："))
                {
                    List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.Content);
                }
                else if (html.Contains("向："))
                {
                    List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(inputs[0], CurrentHouseData.ShortHouseOri, 1);
                }
                else if (html.Contains("特色："))
                {
                    List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                    // These feature checkboxes come from a fixed list, not from the house data.
                    List<string> muArray = new List<string>(new string[] { "房东急售", "交通便利", "家电齐全" });
                    curPage.SelectedCheckboxByNextText(inputs[0], muArray, false);
                }
                else if (html.Contains("配套："))
                {
                    List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                    // The facility checkboxes read RentData, and this happens only when the form
                    // has a row with this label.
                    curPage.SelectedCheckboxByNextText(inputs[0], CurrentHouseData.RentData.HouseHave, false);
                }
            }
            List<HouseImage> imageArray = new List<HouseImage>();
            curPage.SetValue("borough_addr", CurrentHouseData.Address);
            // Image choice: at most the first three photos, plus the first plan image. The default
            // image is added only when neither source gives any, so at most four uploads happen.
            if (CurrentHouseData.Images != null && CurrentHouseData.Images.Count > 0)
            {
                if (CurrentHouseData.Images.Count > 3)
                {
                    imageArray = CurrentHouseData.Images.GetRange(0, 3);
                }
                else
                {
                    imageArray = CurrentHouseData.Images.GetRange(0, CurrentHouseData.Images.Count);
                }
            }
            if (CurrentHouseData.HouseTypeImages != null && CurrentHouseData.HouseTypeImages.Count > 0)
            {
                imageArray.Add(CurrentHouseData.HouseTypeImages[0]);
            }
            if (imageArray.Count == 0 && HouseUserHelper.DefaultImage != null)
            {
                imageArray.Add(HouseUserHelper.DefaultImage);
            }
            string uploadImgUrl = GetContextUrl(CurUrl, "/upload.php?action=doupload&to=");
            foreach (HouseImage imageData in imageArray)
            {
                // Plan images go to the drawing upload target. Other images go to the sell or rent
                // picture target, depending on the listing type.
                string strType = imageData.ImageType == HouseImageEnum.Plan ? "uploadHouseDrawing|borough|drawing" :
                    CurrentHouseData.DataType == HouseDataType.Sell ? "uploadHousePicture|house|sell" : "uploadHousePicture|house|rent";
                string action = uploadImgUrl + strType;
                Dictionary<string, string> param = new Dictionary<string, string>();
                param["submit"] = "上传";
                string resData = UploadImage(imageData, param, null, action, CurUrl, "uploadfile", "image/pjpeg");
                if (!string.IsNullOrEmpty(resData))
                {
                    string resCode = null;
                    // The upload response contains a script call after "parentForm.", and its
                    // quoted arguments are parsed out. At least three are required. Argument 0 is
                    // the stored file and argument 2 is the thumbnail.
                    if (CrawlHelper.TrySubString(resData, "parentForm.", ";", ref resCode))
                    {
                        string[] resArr = HouseHelper.Instance.ParseJsParam(resCode, '\'');
                        if (resArr != null && resArr.Length > 2)
                        {
                            if (imageData.ImageType == HouseImageEnum.Plan)
                            {
                                // Each plan image overwrites the single house_drawing field, so
                                // only the last plan uploaded is kept.
                                curPage.SetValue("house_drawing", resArr[0]); ;
                            }
                            else
                            {
                                // Each photo adds one entry to each of three array fields
                                // (description, url and thumbnail). Adding them together keeps the
                                // three arrays aligned by position.
                                TextField desc = new TextField("house_picture_desc[]", imageData.Title);
                                curPage.AddField(desc);
                                TextField sourceName = new TextField("house_picture_url[]", resArr[0]);
                                curPage.AddField(sourceName);
                                TextField thumbName = new TextField("house_picture_thumb[]", resArr[2]);
                                curPage.AddField(thumbName);
                            }

                        }
                    }
                }
            }
            string action1 = curPage.Form.GetAttributeString("action", string.Empty);
            // The form action is appended to the current form URL as it stands, without being
            // resolved.
            string postUrl = CurUrl + action1;
            string msg = null;
            PostHelper.PostForm(postUrl, curPage, ref msg);
            if (!string.IsNullOrEmpty(msg))
            {
                // A plain success phrase leads to the manage page. The "saved" variant means the
                // listing was only stored, so it goes to the failure branch with extra advice
                // added.
                if (msg.Contains("成功") && !msg.Contains("保存成功"))
                {
                    string gotoUrl = null;
                    if (!CrawlHelper.TrySubString(msg, ".location=\"", "\"", ref gotoUrl))
                    {
                        // If the response has no script redirect, the manage page for the listing
                        // type is opened instead.
                        gotoUrl = CurrentHouseData.DataType == HouseDataType.Sell ? "manageSale.php" : "manageRent.php";
                    }
                    postUrl = GetContextUrl(CurUrl, gotoUrl);
                    string urlHtml = PostHelper.DownloadString(postUrl);
                    string houseId = string.Empty;
                    if (!string.IsNullOrEmpty(urlHtml))
                    {
                        // Only the form at index 2 of the manage page is parsed to look for the
                        // new listing's link.
                        string subHtml = HousePostWebPage.GetFormHtmlByIndex(urlHtml, 2);
                        curPage = HousePostWebPage.Create(subHtml);
                        foreach (var ele in curPage.Form.GetElementsByTagName("a"))
                        {
                            action1 = ele.GetAttributeString("href", string.Empty);
                            // The first link ending in ".html" is taken as the listing page, and
                            // its id is cut from between '-' and '.'. If no such link exists, the
                            // manage page URL is reported and the id stays empty.
                            if (action1.EndsWith(".html"))
                            {
                                postUrl = GetContextUrl(CurUrl, action1);
                                houseId = HouseIdHelper.Substring(action1, '-', '.');
                                break;
                            }
                        }
                    }
                    ItemPostStop(HousePostStatus.Create(true, postUrl, houseId));
                }
                else
                {
                    string text = null;
                    CrawlHelper.TrySubString(msg, "alert(\"", "\"", ref text);
                    if (string.IsNullOrEmpty(text))
                    {
                        text = StringResource.FormError;
                    }
                    if (text.Contains("保存成功"))
                    {
                        text += "，保存在回收站里，请您登录网站完成身份认证。";
                    }
                    LogManager.Error(Tag + "FillForm:" + msg);
                    PostNext(text);
                }
            }
            else
            {
                // An empty response to the final post is reported as a connection or service
                // problem.
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }
    }
}
