/*
 * Runs a logged-in session against one listing site to publish, delete and refresh house listings
 * through the shared PostHelper. LoginProc fills the login form and either submits it at once or
 * waits for an image code from the user, which InputImageCodeCallback passes on to SubmitLogin.
 * PostHouseData fills the sell form row by row, calls UploadImages to attach one picture, posts
 * the form and then looks for the new item on the member page. Every path ends in a base-class
 * report such as LoginCallback, ItemPostStop, PostNext or DoNext. The curPage field carries the
 * parsed form from the method that builds it to the one that posts it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Text;
using Openlab.Utils.Html;
using System.Drawing;

namespace HouseClient
{
    /// <summary>
    /// 0759
    /// </summary>
    public class Home0759Post : HousePostBase
    {
        /// <summary>
        /// Prefix for log entries from this class; the method name or flag is appended after it.
        /// </summary>
        private string Tag = "Home0759Post.";

        /// <summary>
        /// The login page that holds the form, the referer for the login post, and the base for
        /// resolving relative form actions.
        /// </summary>
        private string loginUrl = "http://www.0759home.com/esf/index.asp";

        /// <summary>
        /// The sell form page; CheckLogin reads the same page to test whether the session is still
        /// logged in.
        /// </summary>
        private string sellUrl = "http://www.0759home.com/addh.asp";

        /// <summary>
        /// The form being filled. LoginProc sets it to the login form, PostHouseData to the sell
        /// form and RefreshHouseData to an empty page. SubmitLogin depends on the login form still
        /// being here when the image code arrives later.
        /// </summary>
        private HousePostWebPage curPage = null;

        /// <summary>
        /// Passes UTF-8 to the base class for this site's pages.
        /// </summary>
        public Home0759Post()
            : base(Encoding.UTF8)
        {
        }

        protected override void LoginProc()
        {
            // Downloads the login page, takes the form at index 2 and fills in the current site
            // user's name and password.
            string html = this.PostHelper.DownloadString(this.loginUrl);
            
            string loginForm = HousePostWebPage.GetFormHtmlByIndex(html, 2);
            // An empty form result means the page did not load or has no such form, so login fails
            // with the network message.
            if (!string.IsNullOrEmpty(loginForm))
            {
                this.curPage = HousePostWebPage.Create(loginForm);
                this.curPage.SetValue("username", this.CurrentSiteUser.UserName);
                this.curPage.SetValue("password", this.CurrentSiteUser.Password);

                // The presence of a "codestr" field decides whether an image code is needed. If it
                // is, login pauses here until InputImageCodeCallback brings the typed code to
                // SubmitLogin.
                if (this.curPage.GetFieldByName("codestr") != null)
                {
                    this.UserInputImageCode(new InputImageCodeArgs(this, this.ReGetImageCode(), "请输入登录验证码"));
                }
                else
                {
                    // No code field, so the form is submitted at once; the empty string leaves the
                    // form untouched.
                    SubmitLogin(String.Empty);
                }
            }
            else
            {
                LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        //用户已输入验证码，提交登录
        private void SubmitLogin(string imgCode)
        {
            // An empty code keeps whatever value the page gave "codestr".
            if (!string.IsNullOrEmpty(imgCode))
            {
                this.curPage.SetValue("codestr", imgCode);
            }

            string formPostUrl = this.curPage.Form.GetAttributeString("action", string.Empty);
            // Resolves the action against loginUrl, so a relative action becomes an absolute
            // address.
            formPostUrl = GetContextUrl(this.loginUrl, formPostUrl);

            string resultHtml = null;

            // Keep-alive is on and redirects are off for the login post only. Both are restored
            // right after, so later requests in the session follow redirects again.
            this.PostHelper.BrowseModel.KeepAlive = true;
            this.PostHelper.BrowseModel.Redirect = false;
            this.PostHelper.PostForm(formPostUrl, this.loginUrl, this.curPage, null, ref resultHtml);
            this.PostHelper.BrowseModel.KeepAlive = false;
            this.PostHelper.BrowseModel.Redirect = true;

            // When the helper ends on the index page or the forum check page, the index page is
            // fetched again so the check below sees the logged-in content.
            if (this.PostHelper.Url == "http://www.0759home.com/esf/index.asp"
                || this.PostHelper.Url == "http://www.0759home.com/bbs/mylogin.asp?action=chk")
            {
                resultHtml = this.PostHelper.DownloadString("http://www.0759home.com/esf/index.asp", this.loginUrl);
            }

            if (!string.IsNullOrEmpty(resultHtml))
            {
                // The presence of "安全退出" in the page is taken as proof of a successful login.
                if (resultHtml.Contains("安全退出"))
                {
                    // A pending image-code callback is answered once and cleared. The same pattern
                    // appears in every branch that ends the login.
                    if (this.InputImageCodeCallbackHandler != null)
                    {
                        this.InputImageCodeCallbackHandler(true,string.Empty);
                        this.InputImageCodeCallbackHandler = null;
                    }
                    // Loads the member page before success is reported. PostHouseData, delete and
                    // refresh later use this same page.
                    this.PostHelper.DownloadString("http://www.0759home.com/myh.asp");
                    LoginCallback(true, string.Empty);
                    return;
                }
                else
                {
                    string errormsg = null;
                    // When the site redirected to its error page, that page is fetched, resolved
                    // against the form action, so the message can be read from it.
                    if (this.PostHelper.Url.Contains("showerr.asp"))
                    {
                        resultHtml = this.PostHelper.DownloadString(HousePostBase.GetContextUrl(formPostUrl, this.PostHelper.Url), this.loginUrl);
                    }


                    // The message is the text between "<li><li>" and "</li>". If it is not found,
                    // the generic form error is used.
                    if (!CrawlHelper.TrySubString(resultHtml, "<li><li>", "</li>", ref errormsg))
                    {
                        errormsg = StringResource.FormError;
                    }

                    // The code callback gets true here as well; the failure itself reaches the
                    // caller through LoginCallback(false, ...).
                    if (this.InputImageCodeCallbackHandler != null)
                    {
                        this.InputImageCodeCallbackHandler(true, string.Empty);
                        this.InputImageCodeCallbackHandler = null;
                    }
                    LoginCallback(false, errormsg);
                    return;
                }
            }
            else
            {
                //如果重定向url不存在cookie
                Cookie userCookie = this.PostHelper.FindCookie(this.loginUrl, "DvForum+8%2E2+utf8%5Fwww%2E0759home%2Ecom");
                // With an empty response, success is judged from the forum cookie instead: it must
                // exist and its value must contain "userid=".
                if (userCookie != null && userCookie.Value.Contains("userid="))
                {
                    if (this.InputImageCodeCallbackHandler != null)
                    {
                        this.InputImageCodeCallbackHandler(true,string.Empty);
                        this.InputImageCodeCallbackHandler = null;
                    }
                    this.PostHelper.DownloadString("http://www.0759home.com/myh.asp");
                    LoginCallback(true, string.Empty);
                    return;
                }
            }
            // Reached only when the response was empty and no matching cookie was found; no
            // LoginCallback is made on this path.
            DoNext();
        }
        
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            // The callback is stored before submitting so SubmitLogin can answer it. When already
            // logged in, the code is not used and the callback stays stored.
            this.InputImageCodeCallbackHandler = callback;
            if (!this._isLogin)
            {
                SubmitLogin(imageCode);
            }
        }

        public override System.Drawing.Image ReGetImageCode()
        {
            var r = new System.Random();
            // A new random query value is added to each request, so every call fetches a fresh
            // image; CurUrl is sent as the referer.
            return this.PostHelper.GetImage("http://www.0759home.com/bbs/Dv_GetCode.asp?t=" + r.Next(), this.CurUrl, null);
        }

        public override void ReGetImageCode(Action<Image> callback)
        {
            // Fetches the image synchronously and hands it straight to the callback.
            callback(ReGetImageCode());
        }

        public override bool CheckLogin()
        {
            // The session counts as logged in when the sell page contains "信息主题：", the same label
            // PostHouseData checks before filling the form.
            return base.CheckLogin(this.sellUrl, "信息主题：");
        }

        protected override void PostHouseData()
        {
            // Loads the sell page. If it shows the title label, the form at index 2 is parsed and
            // filled, a picture is uploaded, and the form is posted. The result is reported by
            // ItemPostStop on success or PostNext on any failure.
            this.CurUrl = this.sellUrl;
            string getHtml = this.PostHelper.DownloadString(this.CurUrl);
            if (!string.IsNullOrEmpty(getHtml))
            {
                if (getHtml.Contains("信息主题："))
                {
                    string sellForm = HousePostWebPage.GetFormHtmlByIndex(getHtml, 2);
                    this.curPage = HousePostWebPage.Create(sellForm);

                    // Fields are found by the label text of each table row, not by field names.
                    // Only the first matching branch runs per row, so a row containing "发布类型：" and
                    // "出售" never reaches the later "中介" branch.
                    foreach (HtmlElement row in this.curPage.Form.GetElementsByTagName("tr"))
                    {
                        // Normal, no-break and ideographic spaces are removed so labels still
                        // match when the page pads them.
                        string rowText = row.Text.Replace(" ", "").Replace("\u00A0", "").Replace("\u3000", "");

                        if (rowText.Contains("信息主题："))
                        {
                            List<HtmlElement> inputElements = row.GetElementsByTagName("input");
                            // The title is cut to 60 by CrawlHelper.SubString and written into the
                            // row's first input.
                            this.curPage.SetFieldValue(inputElements[0], CrawlHelper.SubString(this.CurrentHouseData.Title, 60));
                        }
                        else if (rowText.Contains("发布类型：") && rowText.Contains("出售"))
                        {
                            List<HtmlElement> inputElements = row.GetElementsByTagName("input");
                            string ss = "";
                            // The publish-type radio gets "0" for 二手房 and "1" for any other data
                            // type.
                            if (CurrentHouseData.DataType == HouseDataType.二手房)
                                ss = "0";
                            else
                                ss = "1";

                            this.curPage.SelectedRadioByValue(inputElements[0], ss);
                        }
                        else if (rowText.Contains("物业类型："))
                        {
                            List<HtmlElement> selectElements = row.GetElementsByTagName("select");
                            this.curPage.SetSelectByText(selectElements[0], this.CurrentHouseData.SubTypeName, 0);
                        }
                        else if (rowText.Contains("物业名称："))
                        {
                            List<HtmlElement> inputElements = row.GetElementsByTagName("input");
                            this.curPage.SetFieldValue(inputElements[0], CrawlHelper.SubString(this.CurrentHouseData.AreaName, 20));
                        }
                        else if (rowText.Contains("所在区域："))
                        {
                            List<HtmlElement> selectElements = row.GetElementsByTagName("select");
                            this.curPage.SetSelectByText(selectElements[0], this.CurrentHouseData.Wymc, 0);
                        }
                        else if (rowText.Contains("物业地址："))
                        {
                            List<HtmlElement> inputElements = row.GetElementsByTagName("input");
                            this.curPage.SetFieldValue(inputElements[0], CrawlHelper.SubString(this.CurrentHouseData.Address, 50));
                        }
                        else if (rowText.Contains("物业产权："))
                        {
                            List<HtmlElement> selectElements = row.GetElementsByTagName("select");
                            this.curPage.SelectedRadioByValue(selectElements[0], CurrentHouseData.Privilege);
                        }
                        else if (rowText.Contains("装修程度："))
                        {
                            List<HtmlElement> inputElements = row.GetElementsByTagName("input");
                            var z = this.CurrentHouseData.ShortGanjiFitmentType;
                            // Maps the fitment short form to the option text: "毛" becomes "尚", and
                            // "精" or "豪" become "高". Any other value is used as it is to match the
                            // text after a radio.
                            switch (z)
                            {
                                case "毛":
                                    z="尚";
                                    break;
                                case "精":
                                case "豪":
                                    z="高";
                                    break;
                            }
                            this.curPage.SelectRadioByNextText(inputElements[0], z, 1);
                        }
                        else if (rowText.Contains("物业楼层："))
                        {
                            List<HtmlElement> inputElements = row.GetElementsByTagName("input");
                            // The first input gets the unit's floor and the second the building's
                            // total floors.
                            this.curPage.SetFieldValue(inputElements[0], this.CurrentHouseData.HouseFloor.ProFloor.ToString());
                            this.curPage.SetFieldValue(inputElements[1], this.CurrentHouseData.HouseFloor.FloorNum.ToString());
                            List<HtmlElement> selectElements = row.GetElementsByTagName("select");
                            if (selectElements.Count > 0)
                            {
                                // Only when the building has more than 7 floors is "二电梯" chosen in
                                // the row's first select; otherwise the select keeps its default.
                                if (this.CurrentHouseData.HouseFloor.FloorNum > 7)
                                    this.curPage.SetSelectByText(selectElements[0], "二电梯", 1);
                            }
                        }
                        else if (rowText.Contains("建筑年份："))
                        {
                            List<HtmlElement> inputElements = row.GetElementsByTagName("input");
                            this.curPage.SetFieldValue(inputElements[0], CurrentHouseData.HouseAge.ToString());
                        }
                        else if (rowText.Contains("物业结构："))
                        {
                            List<HtmlElement> selectElements = row.GetElementsByTagName("select");
                            HouseType houseType = this.CurrentHouseData.HouseType;
                            // The three selects in this row take the room, hall and toilet counts
                            // in that order. For example, a 3-2-1 layout sets "3", "2" and "1".
                            this.curPage.SetSelectByValue(selectElements[0], houseType.RoomCount.ToString(), 1);
                            this.curPage.SetSelectByValue(selectElements[1], houseType.OfficeCount.ToString(), 1);
                            this.curPage.SetSelectByValue(selectElements[2], houseType.ToiletCount.ToString(), 1);
                        }
                        else if (rowText.Contains("物业朝向："))
                        {
                            List<HtmlElement> selectElements = row.GetElementsByTagName("select");
                            this.curPage.SetSelectByValue(selectElements[0], this.CurrentHouseData.ShortHouseOri, 1);
                        }
                        else if (rowText.Contains("物业面积："))
                        {
                            List<HtmlElement> inputElements = row.GetElementsByTagName("input");
                            this.curPage.SetFieldValue(inputElements[0], this.CurrentHouseData.BuildArea.ToString());
                            // Both area inputs receive BuildArea, so 89.5 is written into each.
                            this.curPage.SetFieldValue(inputElements[1], this.CurrentHouseData.BuildArea.ToString());
                        }
                        else if (rowText.Contains("配套设施"))
                        {
                            List<HtmlElement> inputElements = row.GetElementsByTagName("input");
                            // Water and electricity are ticked on a copy, so the listing's own
                            // facility list is left as it was.
                            List<string> haves = new List<string>(this.CurrentHouseData.RentData.HouseHave) { "水", "电" };
                            this.curPage.SelectedCheckboxByNextText(inputElements[0], haves);
                        }
                        else if (rowText.Contains("月租") || rowText.Contains("售价"))
                        {
                            List<HtmlElement> inputElements = row.GetElementsByTagName("input");
                            this.curPage.SetFieldValue(inputElements[0], this.CurrentHouseData.Price.ToString());
                            if (inputElements.Count > 1)
                            {
                                // This radio uses the reverse values from the publish-type row:
                                // "1" for 二手房 and "0" otherwise.
                                this.curPage.SelectedRadioByValue(inputElements[1], CurrentHouseData.DataType==HouseDataType.二手房?"1":"0");
                            }
                            List<HtmlElement> selectElements = row.GetElementsByTagName("select");
                            if (selectElements.Count > 0)
                            {
                                string ss = "";
                                // The price unit is "整套" for a sale and "月" for any other type.
                                if (CurrentHouseData.DataType == HouseDataType.二手房)
                                    ss = "整套";
                                else
                                    ss = "月";
                                this.curPage.SetSelectByText(selectElements[0], ss, 0);
                            }
                        }
                        else if (rowText.Contains("发布人姓名"))
                        {
                            List<HtmlElement> inputElements = row.GetElementsByTagName("input");
                            this.curPage.SetFieldValue(inputElements[0], this.DisplayName);
                        }
                        else if (rowText.Contains("联系电话："))
                        {
                            List<HtmlElement> inputElements = row.GetElementsByTagName("input");
                            // The phone input takes MobileNo, and the name row above takes
                            // DisplayName.
                            this.curPage.SetFieldValue(inputElements[0], MobileNo);
                        }
                        else if (rowText.Contains("发布类型：") && rowText.Contains("中介"))
                        {
                            List<HtmlElement> inputElements = row.GetElementsByTagName("input");
                            this.curPage.SetSelectByValue(inputElements[0], "1", 1);
                        }
                        else if (rowText.Contains("房源备注") || rowText.Contains("详细介绍"))
                        {
                            List<HtmlElement> inputElements = row.GetElementsByTagName("textarea");
                            this.curPage.SetFieldValue(inputElements[0], CurrentHouseData.ContentText);
                        }
                    }

                    // This must come after the form is filled and before it is posted, because it
                    // writes the uploaded picture name into curPage's "pic" field.
                    UploadImages();

                    string formPostUrl = this.curPage.Form.GetAttributeString("action", string.Empty);
                    formPostUrl = this.CurUrl + formPostUrl;

                    this.PostHelper.PostForm(formPostUrl, this.curPage, ref getHtml);

                    if (!string.IsNullOrEmpty(getHtml))
                    {
                        // "成功发布" in the response marks a successful post; the member page is then
                        // loaded to find the new item.
                        if (getHtml.Contains("成功发布"))
                        {
                            string myPublishUrl = "http://www.0759home.com/myh.asp";
                            getHtml = this.PostHelper.DownloadString(myPublishUrl);

                            string houseIndexUrl = null;
                            string houseId = null;

                            string title = CrawlHelper.SubString(this.CurrentHouseData.Title, 60);
                            title = title.Split(' ')[0];
                            //在列表中查找刚刚发布的信息
                            HtmlDocument doc = HtmlDocument.Create(getHtml);
                            // The first link whose href contains "id=" is taken as the new item,
                            // and its "id" parameter becomes the house id. If no link matches,
                            // success is still reported, with both values null.
                            foreach (HtmlElement row in doc.GetElementsByTagName("a"))
                            {
                                string itemUrl = row.GetAttributeString("href", string.Empty);
                                if (itemUrl.Contains("id="))
                                {
                                    houseIndexUrl = HousePostBase.GetContextUrl(myPublishUrl, itemUrl);
                                    houseId = HouseHelper.Instance.GetUrlParamByName(houseIndexUrl, "id");
                                    break;
                                }
                            }

                            ItemPostStop(HousePostStatus.Create(true, houseIndexUrl, houseId));
                        }
                        else
                        {
                            // Builds the failure message with GetErrorMessage, which also logs the
                            // whole response.
                            string errorMsg = GetErrorMessage(getHtml, "SubmitPost:");
                            if (InputImageCodeCallbackHandler != null)
                            {
                                InputImageCodeCallbackHandler(true, string.Empty);
                                InputImageCodeCallbackHandler = null;
                            }
                            PostNext(errorMsg);
                        }
                    }
                    else
                    {
                        PostNext("请确认网络连接是否正确，并且检查服务是否打开");
                    }
                }
                else
                {
                    // The page loaded but had no title label, so it is logged in full and reported
                    // as a form error.
                    LogManager.Error(this.Tag + "PostHouseData:" + getHtml);

                    PostNext(StringResource.FormError);
                }
            }
            else
            {
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        private string GetErrorMessage(string body, string flag)
        {
            // Tries these sources in order: text inside alert('...'), then alert("..."), then the
            // whole body if it is under 50 characters, then the text of each li containing "！".
            // For example, two such items "标题不能为空！" and "电话错误！" give " ，标题不能为空！ ，电话错误！". If none
            // are found, the generic form error is returned.
            string errorMsg = null;

            LogManager.Error(this.Tag + flag + ":" + body);
            CrawlHelper.TrySubString(body, "alert('", "'", ref errorMsg);
            if (string.IsNullOrEmpty(errorMsg))
            {
                //对方竟然把错误信息的消息框写成script标签
                CrawlHelper.TrySubString(body, "alert(\"", "\"", ref errorMsg);
            }

            if (string.IsNullOrEmpty(errorMsg))
            {
                if (body.Length < 50)
                {
                    errorMsg = body;
                }
                else
                {
                    HtmlDocument doc = HtmlDocument.Create(body);
                    List<HtmlElement> errorElements = doc.GetElementsByTagName("li");
                    foreach (HtmlElement element in errorElements)
                    {
                        if (element.Text.Contains("！"))
                            errorMsg += " ，" + element.Text.Trim();
                    }

                    if (string.IsNullOrEmpty(errorMsg))
                    {
                        errorMsg = StringResource.FormError;
                    }
                }
            }

            return errorMsg;
        }

        private void UploadImages()
        {

            string uploadUrl = "http://www.0759home.com/esfuppic.asp";
            // The upload page is downloaded before the image count is checked, so the request is
            // made even when there is nothing to upload.
            string uploadHtml = this.PostHelper.DownloadString(uploadUrl);

            List<HouseImage> allImages = this.CurrentHouseData.AllImages;
            // Only the first image is kept, and a listing with no images returns early, leaving
            // "pic" unset.
            if (allImages.Count > 1)
            {
                allImages = allImages.GetRange(0, 1);
            }
            else if (allImages.Count == 0)
            {
                return;
            }

            // The upload form is the one at index 1 on the upload page.
            string uploadForm = HousePostWebPage.GetFormHtmlByIndex(uploadHtml, 1);
            HousePostWebPage uploadPage = HousePostWebPage.Create(uploadForm);

            //不能使用uploadpage.propertyBag 它的顺序不一致
            Dictionary<string, string> postData = new Dictionary<string, string>();
            foreach (TextField field in uploadPage.Fields)
            {
                // Each field name and value is copied into the dictionary; a repeated name keeps
                // its last value.
                postData[field.FieldName] = field.FieldValue;
            }

            string resultStr = string.Empty;

            string formPostUrl = uploadPage.Form.GetAttributeString("action", string.Empty);
            // The form action is appended directly to uploadUrl to form the post address.
            string finalUrl = uploadUrl + formPostUrl;

            string errorMessage = null;

            //暂时只上传第一张图片
            var img = allImages[0];
            // Sends the image as field "file1" with content type "image/pjpeg", together with the
            // copied form fields, using uploadUrl as the referer.
            resultStr = UploadImage(img, postData, null, finalUrl, uploadUrl, "file1", "image/pjpeg");

            if (resultStr.Contains("图片上传成功"))
            {
                string imageName = string.Empty;
                // On success the picture name is the text inside addcontent("...") in the
                // response, and it is stored in the sell form's "pic" field.
                CrawlHelper.TrySubString(resultStr, "addcontent(\"", "\"", ref imageName);
                this.curPage.SetValue("pic", imageName);
            }
            else
            {
                // A failed upload is only logged through GetErrorMessage; the listing is still
                // posted without a picture.
                errorMessage = GetErrorMessage(resultStr, "UploadImages");
            }
        }

        protected override bool RemoteDeleteHouseData()
        {
            // Without a reference id there is nothing to delete, so no request is made.
            if (string.IsNullOrEmpty(this.CurDataRefId))
                return false;

            // The item is addressed only by go=del and the reference id in the query string; an
            // empty page is posted to that address, which is also the referer.
            string deletePostUrl = "http://www.0759home.com/myh.asp?go=del&id=" + this.CurDataRefId;
            string resultStr = string.Empty;
            HousePostWebPage deletePage = new HousePostWebPage();

            this.PostHelper.PostForm(deletePostUrl, deletePostUrl, deletePage, null, ref resultStr);
            // Success is a non-empty response without "失败"; an empty response (no answer) fails.
            if (!string.IsNullOrEmpty(resultStr) && !resultStr.Contains("失败"))
            {
                return true;
            }
            else
            {
                LogManager.Error(this.Tag + "RemoteDeleteHouseData:" + resultStr);
                return false;
            }
        }

        protected override void DeleteHouseData()
        {
            // Turns the boolean from RemoteDeleteHouseData into ItemPostStop on success or
            // PostNext on failure.
            if (this.RemoteDeleteHouseData())
            {
                ItemPostStop(HousePostStatus.Create(true, "删除成功", string.Empty));
            }
            else
            {
                PostNext("删除失败");
            }
        }

        protected override void RefreshHouseData()
        {
            // The refresh is addressed by go=up and the reference id, and posts an empty page like
            // delete does.
            string refreshPostUrl = "http://www.0759home.com/myh.asp?go=up&id=" + this.CurDataRefId;
            string resultStr = string.Empty;
            // Replaces curPage, so any form held from login or posting is dropped here.
            this.curPage = new HousePostWebPage();

            this.PostHelper.PostForm(refreshPostUrl, refreshPostUrl, this.curPage, null, ref resultStr);

            // As with delete, a non-empty response without "失败" counts as success. On failure, the
            // alert text is shown when present, otherwise a generic message.
            if (!string.IsNullOrEmpty(resultStr) && !resultStr.Contains("失败"))
            {
                ItemPostStop(HousePostStatus.Create(true, "刷新成功", string.Empty));
            }
            else
            {
                string errorMsg = string.Empty;
                CrawlHelper.TrySubString(resultStr, "alert('", "'", ref errorMsg);
                if (errorMsg == "")
                    errorMsg = "刷新失败";
                PostNext(errorMsg);
            }
        }
    }
}
