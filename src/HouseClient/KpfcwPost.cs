/*
 * Automates posting a sale or rental listing to one property website, whose pages use the gb2312
 * encoding. LoginProc downloads the login page, fills in the user name and password, posts the
 * form and reports the result through LoginCallback. PostHouseData picks the sell or rent form URL
 * into CurUrl, downloads that form, fills fields by matching label text in each table row, and
 * uploads at most four images. It then either submits at once or asks the user for a verification
 * code when the form has a "key" field. SubmitPost posts the form kept in curPage, which
 * PostHouseData and InputImageCodeCallback share, so PostHouseData must run first; failures become
 * readable messages through GetErrorMessage.
 */
namespace HouseClient
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using Openlab.Utils.Html;

    /// <summary>
    /// 科莆房产网发房信息类
    /// </summary>
    public class KpfcwPost : HousePostBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public KpfcwPost() : base(Encoding.GetEncoding("gb2312"))
        {
        }

        /// <summary>
        /// 登录Url
        /// </summary>
        private string LoginUrl = "http://www.kpfcw.com/e/member/login/";

        /// <summary>
        /// 源网页
        /// </summary>
        private HousePostWebPage curPage = null;

        /// <summary>
        /// 出售
        /// </summary>
        private string sellUrl = "http://www.kpfcw.com/e/DoInfo/AddInfo.php?mid=11&enews=MAddInfo&classid=3&Submit=%CF%C2%D2%BB%B2%BD";
        
        /// <summary>
        /// 租房
        /// </summary>
        private string rentUrl = "http://www.kpfcw.com/e/DoInfo/AddInfo.php?mid=10&enews=MAddInfo&classid=4&Submit=%CF%C2%D2%BB%B2%BD";

        /// <summary>
        /// 标记头
        /// </summary>
        private string Tag = "KpfcwPost.";

        /// <summary>
        /// 网站登录
        /// </summary>
        protected override void LoginProc()
        {
            // 获取登录参数
            string htmlBody = this.PostHelper.DownloadString(this.LoginUrl, this.LoginUrl);
            // The parsed login page becomes curPage, so a later post form replaces it and the
            // login form is never reused after this method.
            curPage = HousePostWebPage.Create(htmlBody);
            curPage.SetValue("username", this.CurrentSiteUser.UserName);
            curPage.SetValue("password", this.CurrentSiteUser.Password);

            // 获取登录Url
            string formUrl = curPage.Form.GetAttributeString("action", string.Empty);
            // The form's action attribute is resolved against the login URL, so a relative action
            // such as "../doaction.php" becomes an absolute address.
            formUrl = HousePostBase.GetContextUrl(LoginUrl, formUrl);
            // PostForm writes the response into htmlBody by ref, replacing the downloaded login
            // page, so the check below inspects the login reply.
            this.PostHelper.PostForm(formUrl, this.LoginUrl, curPage, null, ref htmlBody);

            // 判断登录是否成功
            if (htmlBody.Contains("登录成功"))
            {
                // Success is judged only by the login-success marker text appearing somewhere in
                // the response.
                LoginCallback(true, string.Empty);
            }
            else
            {
                // Any other response is logged in full and reduced to a short message for the
                // caller.
                var msg = GetErrorMessage(htmlBody, "LoginProc");
                LoginCallback(false, msg);
            }
        }

        /// <summary>
        /// 获取错误信息
        /// </summary>
        /// <param name="body">网页代码</param>
        /// <param name="flag">调用标记</param>
        /// <returns>错误信息</returns>
        private string GetErrorMessage(string body, string flag)
        {
            string message = null;
            // The whole page is logged under Tag plus flag, for example "KpfcwPost.LoginProc:",
            // before extraction, so the raw reply is kept even when no message can be found.
            LogManager.Error(Tag + flag + ":" + body);
            // The first try takes single-quoted script alert text; a body containing alert('wrong
            // password') yields "wrong password".
            CrawlHelper.TrySubString(body, "alert('", "'", ref message);
            if (string.IsNullOrEmpty(message))
            {
                // Double-quoted alert text is the second try, used only when the single-quoted
                // form found nothing.
                CrawlHelper.TrySubString(body, "alert(\"", "\"", ref message);
            }

            if (string.IsNullOrEmpty(message))
            {
                // A body shorter than 50 characters is taken whole as the message; it may be an
                // empty string when the body is empty.
                if (body.Length < 50)
                {
                    message = body;
                }
                else
                {
                    var doc = Openlab.Utils.Html.HtmlDocument.Create(body);
                    
                    var elements = doc.GetElementsByTagName("div");
                    // Next fallback is the first text between <b> and </b> anywhere in the body.
                    CrawlHelper.TrySubString(body, "<b>", "</b>", ref message);

                    if (string.IsNullOrEmpty(message))
                    {
                        elements = doc.GetElementsByTagName("table");
                        foreach (var element in elements)
                        {
                            // Only the first table with the CSS class "tabmain" is used, and its
                            // prompt-heading text is stripped before trimming.
                            if (element.CssClass == "tabmain")
                            {
                                message = element.Text.Replace("提示信息", string.Empty).Trim();
                                break;
                            }
                        }
                    }
                    
                    if (string.IsNullOrEmpty(message))
                    {
                        // A body of 50 or more characters never yields an empty message, because
                        // the generic form error resource is the last fallback.
                        message = StringResource.FormError;
                    }
                }
            }

            return message;
        }

        /// <summary>
        /// 检查登录
        /// </summary>
        /// <returns>登录标记</returns>
        public override bool CheckLogin()
        {
            // The session counts as logged in when the sell form page shows the title label, which
            // only appears to a signed-in member.
            return CheckLogin(sellUrl, "标题：");
        }

        /// <summary>
        /// 执行发房信息逻辑
        /// </summary>
        protected override void PostHouseData()
        {
            // CurUrl is set here and later serves as referer and base URL for ReGetImageCode and
            // SubmitPost.
            this.CurUrl = this.CurrentHouseData.DataType == HouseDataType.Sell ? sellUrl : rentUrl;
            string htmlBody = this.PostHelper.DownloadString(this.CurUrl, this.CurUrl);
            // Without the title label the page is treated as an error page rather than the posting
            // form.
            if (htmlBody.Contains("标题："))
            {
                curPage = HousePostWebPage.Create(htmlBody);
                // Each row is matched by its label text in the order of the branches below, so a
                // row whose text holds several labels is handled by the first match only; the
                // first control of the expected kind in that row receives the value.
                foreach (var element in curPage.Form.GetElementsByTagName("tr"))
                {
                    string txt = element.Text;
                    if (txt.Contains("标题："))
                    {
                        var input = element.GetElementsByTagName("input");
                        curPage.SetFieldValue(input[0], this.CurrentHouseData.Title);
                    }
                    else if (txt.Contains("面积："))
                    {
                        var input = element.GetElementsByTagName("input");
                        curPage.SetFieldValue(input[0], this.CurrentHouseData.BuildArea.ToString());
                    }
                    else if (txt.Contains("价格："))
                    {
                        var input = element.GetElementsByTagName("input");
                        curPage.SetFieldValue(input[0], this.CurrentHouseData.Price.ToString());
                    }
                    else if (txt.Contains("联系人："))
                    {
                        var input = element.GetElementsByTagName("input");
                        curPage.SetFieldValue(input[0], this.DisplayName);
                    }
                    else if (txt.Contains("电话："))
                    {
                        var input = element.GetElementsByTagName("input");
                        curPage.SetFieldValue(input[0], this.MobileNo);
                    }
                    else if (txt.Contains("内容："))
                    {
                        var input = element.GetElementsByTagName("textarea");
                        curPage.SetFieldValue(input[0], this.CurrentHouseData.ContentText.Trim());
                    }
                    else if (txt.Contains("方位："))
                    {
                        var input = element.GetElementsByTagName("select");
                        // The location row has three selects: the first is chosen by option text
                        // equal to CommName, then the second and third are set as field values to
                        // the area name and community name.
                        curPage.SetSelectByText(input[0], this.CurrentHouseData.CommName, -1);
                        curPage.SetFieldValue(input[1], this.CurrentHouseData.AreaName);
                        curPage.SetFieldValue(input[2], this.CurrentHouseData.CommName);
                    }
                    else if (txt.Contains("朝向："))
                    {
                        var input = element.GetElementsByTagName("select");
                        string shortHouseOri = this.CurrentHouseData.ShortHouseOri;
                        // A one-character orientation gets the "朝" prefix, so "南" becomes "朝南" to
                        // match the option text; longer values pass unchanged.
                        if (shortHouseOri.Length == 1)
                        {
                            shortHouseOri = "朝" + shortHouseOri;
                        }

                        curPage.SetSelectByText(input[0], shortHouseOri, -1);
                    }
                    else if (txt.Contains("装修程度："))
                    {
                        var input = element.GetElementsByTagName("select");
                        string shortHouseOri = this.CurrentHouseData.ShortGanjiFitmentType;
                        // Two fitment abbreviations are remapped to this form's option wording,
                        // "毛" to "没" and "中" to "普"; any other value is used as-is.
                        switch (shortHouseOri)
                        {
                            case "毛":
                                shortHouseOri = "没";
                                break;
                            case "中":
                                shortHouseOri = "普";
                                break;
                        }

                        curPage.SetSelectByText(input[0], shortHouseOri, -1);
                    }
                    else if (txt.Contains("房屋结构："))
                    {
                        var input = element.GetElementsByTagName("select");
                        var type = this.CurrentHouseData.HouseType;
                        // Four selects take room, office, toilet and balcony counts by option
                        // text, so a house with 3 rooms selects the option reading "3".
                        curPage.SetSelectByText(input[0], type.RoomCount.ToString(), -1);
                        curPage.SetSelectByText(input[1], type.OfficeCount.ToString(), -1);
                        curPage.SetSelectByText(input[2], type.ToiletCount.ToString(), -1);
                        curPage.SetSelectByText(input[3], type.BalconyCount.ToString(), -1);
                    }
                    else if (txt.Contains("年份："))
                    {
                        var input = element.GetElementsByTagName("input");
                        curPage.SetFieldValue(input[0], this.CurrentHouseData.HouseAge.ToString());
                    }
                    else if (txt.Contains("楼层："))
                    {
                        var input = element.GetElementsByTagName("select");
                        // ProFloor goes to the first select and FloorNum to the second, both set
                        // by value rather than by option text.
                        curPage.SetFieldValue(input[0], this.CurrentHouseData.HouseFloor.ProFloor.ToString());
                        curPage.SetFieldValue(input[1], this.CurrentHouseData.HouseFloor.FloorNum.ToString());
                    }
                }

                string mapInfo = this.CurrentHouseData.MapInfo;
                if (!string.IsNullOrEmpty(mapInfo))
                {
                    // MapInfo is read as "x,y"; for example "119.0,25.4" sets map_x to "119.0" and
                    // map_y to "25.4".
                    var arr = mapInfo.Split(',');
                    curPage.SetValue("map_x", arr[0]);
                    curPage.SetValue("map_y", arr[1]);
                }

                string imgUploadUrl = null;
                foreach (var element in curPage.Form.GetElementsByTagName("iframe"))
                {
                    if (element.Id == "upload_iframe")
                    {
                        // The upload iframe's src carries the classid, u and filepass query values
                        // that the upload endpoint needs.
                        imgUploadUrl = element.GetAttributeString("src", string.Empty);
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(imgUploadUrl))
                {
                    // The upload endpoint is rebuilt from those three parameters read out of the
                    // iframe src.
                    imgUploadUrl = "http://www.kpfcw.com/e/DoInfo/upe/images_add_upload_do.php?classid=" + HouseHelper.Instance.GetUrlParamByName(
                        imgUploadUrl, "classid") + "&u=" + HouseHelper.Instance.GetUrlParamByName(
                        imgUploadUrl, "u") + "&filepass=" + HouseHelper.Instance.GetUrlParamByName(
                        imgUploadUrl, "filepass");
                    var houseImages = CurrentHouseData.AllImages;
                    // Only the first four images are uploaded; any further images are dropped.
                    if (houseImages.Count > 4)
                    {
                        houseImages = houseImages.GetRange(0, 4);
                    }

                    Dictionary<string, string> args = new Dictionary<string, string>();
                    // One argument dictionary is reused for every upload, with Filename
                    // overwritten per image.
                    args["Upload"] = "Submit Query";
                    foreach (var img in houseImages)
                    {
                        args["Filename"] = Path.GetFileName(img.LocalImage);
                        var uploadResult = UploadImage(img, args, null, imgUploadUrl, this.CurUrl, "Filedata", "application/octet-stream");
                        // A reply such as "ok|/d/file/a.jpg" is split on '|', and its second part
                        // is added as both the small and the big image field; an empty reply adds
                        // nothing for that image.
                        if (!string.IsNullOrEmpty(uploadResult))
                        {
                            var tmp = uploadResult.Split('|');
                            curPage.AddField(new TextField("image_s[]", tmp[1]));
                            curPage.AddField(new TextField("image_b[]", tmp[1]));
                        }
                    }
                }

                // A "key" field means the form needs a verification code, so submission waits for
                // user input; otherwise it posts at once with no code.
                var fieldKey = curPage.GetFieldByName("key");
                if (fieldKey == null)
                {
                    this.SubmitPost(string.Empty);
                }
                else
                {
                    // The code image goes to the user, and their answer comes back through
                    // InputImageCodeCallback, which submits the same curPage.
                    this.UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入发布验证码"));
                }
            }
            else
            {
                // A page without the form is reported through PostNext with the extracted message,
                // moving on to the next item.
                var msg = GetErrorMessage(htmlBody, "PostHouseData ");
                this.PostNext(msg);
            }
        }

        /// <summary>
        /// 输入验证码完毕
        /// </summary>
        /// <param name="imageCode">验证码</param>
        /// <param name="callback">回调</param>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            // The callback is stored so SubmitPost can tell the prompt whether the code was
            // accepted; SubmitPost clears it after one use.
            this.InputImageCodeCallbackHandler = callback;
            SubmitPost(imageCode);
        }

        /// <summary>
        /// 重新下载验证码图片
        /// </summary>
        /// <returns>验证码图片</returns>
        public override Image ReGetImageCode()
        {
            string imgUrl = "http://www.kpfcw.com/e/ShowKey/?v=info";
            // CurUrl is sent as referer, so PostHouseData must have set it before a code image is
            // requested.
            return this.PostHelper.GetImage(imgUrl, this.CurUrl, null);
        }

        /// <summary>
        /// 重新下载验证码图片
        /// </summary>
        /// <param name="callback">图片回调</param>
        public override void ReGetImageCode(Action<Image> callback)
        {
            // The callback runs on the calling thread before this method returns.
            callback(ReGetImageCode());
        }

        /// <summary>
        /// 发布房源数据
        /// </summary>
        /// <param name="imgCode">图片验证码</param>
        private void SubmitPost(string imgCode)
        {
            string htmlBody = null;
            // An empty code leaves the key field untouched, which is the path for forms without a
            // key field.
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("key", imgCode);
            }

            // 获取提交Url
            string formUrl = curPage.Form.GetAttributeString("action", string.Empty);
            formUrl = HousePostBase.GetContextUrl(this.CurUrl, formUrl);
            this.PostHelper.PostForm(formUrl, this.CurUrl, curPage, null, ref htmlBody);
            // Success is judged only by the success marker text in the reply to the post.
            if (htmlBody.Contains("信息成功"))
            {
                // The prompt is told the code was accepted and the handler is cleared, so no later
                // result reaches the same prompt.
                if (this.InputImageCodeCallbackHandler != null)
                {
                    this.InputImageCodeCallbackHandler(true, string.Empty);
                    this.InputImageCodeCallbackHandler = null;
                }

                string sourceUrl = null;
                string remoteHouseId = null;

                string jumpUrl = null;
                // The success page redirects through a script location.href; following it leads to
                // a page that links to the new listing.
                if (CrawlHelper.TrySubString(htmlBody, ".location.href='", "'", ref jumpUrl))
                {
                    jumpUrl = HousePostBase.GetContextUrl(this.CurUrl, jumpUrl);
                    htmlBody = this.PostHelper.DownloadString(jumpUrl, this.CurUrl);
                    if (!string.IsNullOrEmpty(htmlBody))
                    {
                        var doc = Openlab.Utils.Html.HtmlDocument.Create(htmlBody);
                        foreach (var element in doc.GetElementsByTagName("a"))
                        {
                            string href = element.GetAttributeString("href", string.Empty);
                            // The first link of the form "/house/...html" is taken as the listing
                            // URL, and the remote id is cut from it between '/' and '.' by
                            // HouseIdHelper.Substring.
                            if (href.StartsWith("/house/") && href.EndsWith(".html"))
                            {
                                sourceUrl = HousePostBase.GetContextUrl(jumpUrl, href);
                                remoteHouseId = HouseIdHelper.Substring(sourceUrl, '/', '.');
                                break;
                            }
                        }
                    }
                }

                // Success is reported even when no listing link was found, in which case sourceUrl
                // and remoteHouseId stay null.
                this.ItemPostStop(HousePostStatus.Create(true, sourceUrl, remoteHouseId));
            }
            else
            {
                string msg = GetErrorMessage(htmlBody, "PostHouseData 2");
                // An error mentioning the verification code, with a prompt still waiting, is
                // reported to that prompt as a failure so the user can try again; PostNext is not
                // called on this path.
                if (msg.Contains("验证码") && this.InputImageCodeCallbackHandler != null)
                {
                    this.InputImageCodeCallbackHandler(false, msg);
                    this.InputImageCodeCallbackHandler = null;
                }
                else
                {
                    // Any other error closes a waiting prompt as accepted, since the code is not
                    // the problem, and then hands the message to PostNext.
                    if (this.InputImageCodeCallbackHandler != null)
                    {
                        this.InputImageCodeCallbackHandler(true, string.Empty);
                        this.InputImageCodeCallbackHandler = null;
                    }

                    this.PostNext(msg);
                }
            }
        }
    }
}
