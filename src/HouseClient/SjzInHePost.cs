/*
 * Posts house listings to a listing site for agents. LoginProc signs in through the site's login
 * form. PostHouseData loads the post form for the listing's type and hands it to the SjzZhijiaPost
 * area helpers, which continue into PostInfo. When PostInfo succeeds, it reads the new house id
 * and runs UploadImage, which uploads each image and then submits the photo form. The steps share
 * state through fields: curPage holds the login page and later the picture page, formPage holds
 * the listing form, houseId holds the posted id, and CurUrl holds the page that relative form
 * actions are resolved against. Results go back through LoginCallback, DoNext, PostNext and
 * ItemPostStop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Net;
using Openlab.Utils.Html;
using Openlab.Utils;
namespace HouseClient
{
    public class SjzInHePost : HousePostBase
    {
        /// <summary>
        /// Site root that relative paths such as "/my/agent/" are resolved against after login.
        /// </summary>
        const string baseUrl = "http://www.inhe.com/";

        string _loginUrl = "http://www.inhe.com/passport/login";
        string _loginPostUrl = "http://www.inhe.com/passport/login?submit=yes";
        /// <summary>
        /// House id read by TryLoadHouserId and matched by TryGetViewHouseUrl; it starts empty and
        /// is separate from houseId, which UploadImage uses.
        /// </summary>
        string _id = string.Empty;

        /// <summary>
        /// Prefix for every log message written here, so that entries show this class and the
        /// failing step.
        /// </summary>
        string Tag = "SjzInHePost.";

        /// <summary>
        /// Listing form filled in by the area helpers and then posted by PostInfo; it is set only
        /// once PostHouseData gets a usable form page.
        /// </summary>
        HousePostWebPage formPage = null;

        /// <summary>
        /// Pages are downloaded and posted with UTF-8 through the base class.
        /// </summary>
        public SjzInHePost()
            : base(Encoding.GetEncoding("utf-8"))
        {

        }

        public override bool CheckLogin()
        {
            // Gives the base login check the agent sale-post page and the "标题：" text that page is
            // expected to show to a signed-in user.
            return this.CheckLogin("http://www.inhe.com/my/agent/psell/post", "标题：");
        }

        /// <summary>
        /// Shared page object: LoginProc fills it with the login form, and UploadImage later
        /// replaces it with the picture form before posting it.
        /// </summary>
        HousePostWebPage curPage = null;
        protected override void LoginProc()
        {
            var url = _loginUrl;
            string html = this.PostHelper.DownloadString(url);
            if (!string.IsNullOrEmpty(html))
            {
                this.curPage = HousePostWebPage.Create(html);
                // Login fields are found by the text of their list item rather than by input name,
                // so the first input under a "用户名" item gets the user name and the first input
                // under a "密码" item gets the password.
                foreach (var item in this.curPage.Form.GetElementsByTagName("li"))
                {
                    var value = item.Text;
                    if (!string.IsNullOrEmpty(value))
                    {
                        // Plain spaces and non-breaking spaces are stripped so that a spaced-out
                        // label still contains the search word.
                        value = value.Replace(" ", "").Replace("\xA0", "");
                        if (value.Contains("用户名"))
                        {
                            var inputs = item.GetElementsByTagName("input");
                            if (inputs.Count > 0)
                            {
                                this.curPage.SetFieldValue(inputs[0], this.CurrentSiteUser.UserName);
                            }
                        }
                        else if (value.Contains("密码"))
                        {
                            var inputs = item.GetElementsByTagName("input");
                            if (inputs.Count > 0)
                            {
                                this.curPage.SetFieldValue(inputs[0], this.CurrentSiteUser.Password);
                            }
                        }
                    }
                }

                // The fields are also set by the names "username" and "password", which covers a
                // form whose labels did not match above.
                this.curPage.SetValue("username", this.CurrentSiteUser.UserName);
                this.curPage.SetValue("password", this.CurrentSiteUser.Password);
                string v2 = this.curPage.Form.GetAttributeString("action", string.Empty);
                v2 = HousePostBase.GetContextUrl(url, v2);
                // Redirects are off for the login post so that the response read below, with its
                // Set-Cookie header and URL, is the login reply itself; they are turned back on
                // right after.
                this.PostHelper.BrowseModel.Redirect = false;
                this.PostHelper.PostForm(v2, url, this.curPage, null, ref html);
                this.PostHelper.BrowseModel.Redirect = true;

                if (this.PostHelper.Url != null)
                {
                    string v3 = this.PostHelper.Url;
                    // Login counts as accepted if the resulting URL contains "my/personal" or the
                    // reply contains "/agent" or "登录成功"; any one of these is enough.
                    if (v3.Contains("my/personal") || html.Contains("/agent") || html.Contains("登录成功"))
                    {
                        foreach (Cookie v4 in this.PostHelper.GetCookiesFromReponseHead(this.PostHelper.BrowseModel.Response.Headers["Set-Cookie"], this.PostHelper.BrowseModel.Response.ResponseUri.Host))
                        {
                            // Each cookie from the login reply is re-registered under the fixed
                            // parent domain, so it is also sent to other hosts under it, such as
                            // the one DeleteHouseData downloads from.
                            v4.Domain = ".inhe.cn";
                            this.PostHelper.SetCookie(v4);
                        }

                        var doc = HtmlDocument.Create(html);
                        // Every script on the reply page is downloaded, with the login page passed
                        // along; the results are discarded.
                        foreach (var item in doc.GetElementsByTagName("script"))
                        {
                            var v = item.GetAttributeString("src", string.Empty);
                            this.PostHelper.DownloadString( HousePostBase.GetContextUrl(url, v), url);

                        }
                        html = this.PostHelper.DownloadString(GetContextUrl( baseUrl,"/my/agent/"), url);
                        // Signing in is not enough: the agent center must show the agent-member or
                        // manage-sales text, or the account is rejected as a non-agent.
                        if (!string.IsNullOrEmpty(html)
                            && (html.Contains("经纪人会员")
                            || html.Contains("管理出售"))
                            )
                        {
                            this.LoginCallback(true, string.Empty);
                        }
                        else
                        {
                            this.LoginCallback(false, "该端口只允许经纪人使用");
                        }
                    }
                    else
                    {
                        // On failure, the message is the text of the first li whose class contains
                        // "ptErr", with line breaks and spaces removed; it stays empty if there is
                        // no such item.
                        String v = string.Empty;
                        HtmlDocument doc = HtmlDocument.Create(html);
                        foreach (var item in doc.GetElementsByTagName("li"))
                        {
                            if (CrawlHelper.ContainsString(item.CssClass, "ptErr"))
                            {
                                v = CrawlHelper.ClearStrings(item.Text, "\r\n", " ");
                                break;
                            }
                        }
                        LogManager.Error(this.Tag + "LoginProc:" + html);
                        this.LoginCallback(false, v);
                    }
                }
                else
                {
                    // A null URL after the post, like an empty login page below, goes to DoNext
                    // instead of a login callback.
                    this.DoNext();
                }
            }
            else
            {
                this.DoNext();
            }
        }

        private void PostInfo()
        {
            // The form action is resolved against CurUrl, which PostHouseData set to the post
            // page.
            string url = HousePostBase.GetContextUrl(this.CurUrl, this.formPage.Form.GetAttributeString("action", string.Empty));
            string html = null;
            this.PostHelper.PostForm(url, this.formPage, out html);
            if (!string.IsNullOrEmpty(html))
            {
                // Any of three texts in the reply means the listing was created: success, or the
                // indoor-picture or floor-plan labels of the next page.
                if (html.Contains("发布成功")
                    || html.Contains("室内图")
                    || html.Contains("平面图")
                    )
                {
                    // The house id is the last path segment of the final URL; for a URL ending
                    // "/456", it is "456". With no slash, LastIndexOf gives -1 and the whole URL
                    // is used.
                    var index = this.PostHelper.Url.LastIndexOf('/');
                    this.houseId = this.PostHelper.Url.Substring(index + 1);
                    this.UploadImage();
                }
                else
                {
                    // The error shown is the trimmed text of the first p element, or
                    // StringResource.FormError when there is none or it is empty.
                    var doc = HtmlDocument.Create(html);
                    var pArray = doc.GetElementsByTagName("p");
                    string error = null;
                    if (pArray.Count > 0)
                    {
                        error = pArray[0].Text.Trim();
                    }
                    if (string.IsNullOrEmpty(error))
                    {
                        error = StringResource.FormError;
                    }
                    LogManager.Error(this.Tag + "PostInfo." + html);
                    this.PostNext(error);
                }
            }
            else
            {
                this.DoNext();
            }
        }

        /// <summary>
        /// Matches listing links such as "/sell/detail/789.html": a word segment, then "/detail/",
        /// then digits and ".html".
        /// </summary>
        System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"/\w{1,}/detail/\d{1,}\.html");
        string houseId = null;

        private void UploadImage()
        {

            Queue<HouseImage> list = HouseHelper.Instance.ListToQueue(this.CurrentHouseData.AllImages);
            var zhijiaType = SjzZhijiaPost.GetZhijiaType(this.CurrentHouseData);
            // The picture page address is built from the listing type and houseId and becomes
            // CurUrl, so the upload referrer and the form action below are resolved against it.
            string currentUrl = HousePostBase.GetContextUrl(this.CurUrl, "/my/agent/picture/" + zhijiaType + "/hid/" + this.houseId);
            string html = this.PostHelper.DownloadString(currentUrl);
            this.CurUrl = currentUrl;
            if (!string.IsNullOrEmpty(html) && html.Contains("上传"))
            {
                this.curPage = HousePostWebPage.Create(html);
                string ck = null;
                string swfurl = null;
                // ck and swfurl are cut out of the page script; they stay null if their markers
                // are missing, and each upload then sends them as they are.
                CrawlHelper.TrySubString(html, "\"ck\": \"", "\"", out ck);
                CrawlHelper.TrySubString(html, "swfurl:\"", "\"", out swfurl);
                while (list.Count > 0)
                {
                    HouseImage item = list.Dequeue();
                    var formValues = new Dictionary<string, string>();
                    
                    formValues["Filename"] = System.IO.Path.GetFileName(item.LocalImage);
                    formValues["Upload"] = "Submit Query";

                    string name = null;
                    string exName = null;
                    // The image type picks both the upload field name and the form array that
                    // collects results: 户型图 uses room and pic_room[], 效果图 uses solo and
                    // pic_layout[], and every other type uses outdoor and pic_outside[].
                    if (item.ImageType == HouseImageEnum.户型图)
                    {
                        name = "room";
                        exName = "pic_room[]";
                    }
                    else if (item.ImageType == HouseImageEnum.效果图)
                    {
                        name = "solo";
                        exName = "pic_layout[]";
                    }
                    else
                    {
                        name = "outdoor";
                        exName = "pic_outside[]";
                    }
                    formValues["type"] = name;
                    formValues["ck"] = ck;
                    formValues["hid"] = this.houseId;
                    formValues["housetype"] = SjzZhijiaPost.GetZhijiaType(this.CurrentHouseData);
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    // Each upload is sent with a Shockwave Flash user agent, together with the
                    // swfurl value and the picture page, through the base UploadImage overload.
                    headers["User-Agent"] = "Shockwave Flash";
                    
                    html = this.UploadImage(item, formValues, headers, swfurl, this.CurUrl, name, "application/octet-stream");
                    if (!string.IsNullOrEmpty(html))
                    {
                        try
                        {
                            // A reply counts only when its JSON "state" is "succ". A parse
                            // failure, a null result or a missing key throws; the exception is
                            // logged and the loop moves on to the next image.
                            var obj = JSON.JsonDecode(html) as Hashtable;
                            if (obj[ "state"] != null
                                && obj[ "state"].ToString() == "succ")
                            {
                                var src = obj["src"].ToString();
                                if (!string.IsNullOrEmpty(src))
                                {
                                    var v = this.curPage.GetFieldByName("titlepic");
                                    // The first uploaded image with a src becomes titlepic, unless
                                    // the page already has a value there.
                                    if (v == null || string.IsNullOrEmpty(v.FieldValue))
                                    {
                                        this.curPage.SetValue("titlepic", src);
                                    }
                                    var val = obj["val"].ToString();
                                    // Each result adds a new field, so three floor plans give
                                    // three pic_room[] entries in the submitted form.
                                    var field = new TextField(exName, val);
                                    this.curPage.AddField(field);
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            LogManager.Error(Tag + "UploadImage:", ex, html);
                        }
                    }
                }
                // The upload fields are emptied before the form is saved, so the post carries only
                // the collected result fields and the save-photos button value.
                this.curPage.SetValue("room", string.Empty);
                this.curPage.SetValue("solo", string.Empty);
                this.curPage.SetValue("outdoor", string.Empty);
                this.curPage.SetValue("dosubmit", "保存房源照片");
                string url = HousePostBase.GetContextUrl(this.CurUrl,this.curPage.Form.GetAttributeString("action",string.Empty));
                this.PostHelper.PostForm(url, this.curPage, out html);
                if (!string.IsNullOrEmpty(html))
                {
                    if (html.Contains("发布成功"))
                    {
                        var doc = HtmlDocument.Create(html);
                        string v = null;
                        foreach (var item in doc.GetElementsByTagName("a"))
                        {
                            var v2 = item.GetAttributeString("href", string.Empty);
                            // The listing link is the anchor ending in the house id plus ".html";
                            // failing that, the first anchor matching the detail-page pattern. If
                            // none matches, success is still reported, with a null link.
                            if (!string.IsNullOrEmpty(v2)
                                && v2.EndsWith(this.houseId + ".html", StringComparison.InvariantCulture))
                            {
                                v = v2;
                                break;
                            }

                            if (v == null && !string.IsNullOrEmpty(v2) && this.reg.IsMatch(v2))
                            {
                                v = v2;
                            }
                        }
                        // The listing is finished with success, the found link (which may be null)
                        // and houseId.
                        this.ItemPostStop(HousePostStatus.Create(true,v,this.houseId));
                    }
                    else
                    {
                        this.PostNext("提交图片数据失败");
                    }
                }
                else
                {
                    // Here the listing already exists, so both a failed save and a missing picture
                    // page are reported as published but without images.
                    this.PostNext("发布成功，但上传图片失败");
                }
            }
            else
            {
                this.PostNext("发布成功，但上传图片失败");
            }
        }

        protected override void PostHouseData()
        {
            var zhijiaType = SjzZhijiaPost.GetZhijiaType(this.CurrentHouseData);
            string url = "http://www.inhe.com/my/agent/post/" + zhijiaType;
            // The post page URL is passed along with the download as well, and CurUrl is set to it
            // for resolving the form action in PostInfo.
            string html = this.PostHelper.DownloadString(url, url);
            this.CurUrl = url;
            // A non-empty post form page is checked first for a missing package for this listing type,
            // then for the owner-sale text that non-agent accounts see. Only when neither appears
            // is the form filled in.
            if (string.IsNullOrEmpty(html))
            {
                this.DoNext();
            }
            else if (html.Contains("没有开通"))
            {
                this.PostNext("没有开通" + this.CurrentHouseData.SubTypeName + "套餐");
            }
            else if (html.Contains("委托出售"))
            {
                this.PostNext("非经纪人不能使用该端口，注册地址：http://house.inhe.cn/passport/signup/agent");
            }
            else
            {
                this.formPage = HousePostWebPage.Create(html);
                // Shops and other types use different area helpers; both get PostInfo as the step
                // to continue with once the form is filled.
                if (this.CurrentHouseData.SubType == HouseDataSubType.商铺)
                {
                    SjzZhijiaPost.GetShopAreaInfo(this, this.formPage, this.PostInfo);
                }
                else
                {
                    SjzZhijiaPost.GetAreaInfo(this, this.formPage, this.PostInfo, this.Tag);
                }
            }
        }

        /// <summary>
        /// Reads a login error the same way as LoginProc's failure branch: the first li with a
        /// class containing "ptErr", cleaned of line breaks and spaces; returns false when none is
        /// found.
        /// </summary>
        private bool TryGetLoginError(string html, out string error)
        {
            error = string.Empty;
            HtmlDocument doc = HtmlDocument.Create(html);
            foreach (var item in doc.GetElementsByTagName("li"))
            {
                if (CrawlHelper.ContainsString(item.CssClass, "ptErr"))
                {
                    error = CrawlHelper.ClearStrings(item.Text, "\r\n", " ");
                    break;
                }
            }
            return !string.IsNullOrEmpty(error);
        }

        /// <summary>
        /// Takes a submit error from the first p element, but only on pages containing "系统提示"; any
        /// other page gives false and an empty error.
        /// </summary>
        private bool TryGetSubmitError(String html, out String error)
        {
            error = string.Empty;
            if (html.Contains("系统提示"))
            {
                var doc = HtmlDocument.Create(html);
                foreach (var item in doc.GetElementsByTagName("p"))
                {
                    error = CrawlHelper.ClearStrings(item.Text, "\r\n", " ");
                    break;
                }
            }
            return !string.IsNullOrEmpty(error);
        }

        /// <summary>
        /// Looks for the first link ending in _id plus ".html", ignoring case, unlike UploadImage's
        /// case-sensitive match on houseId.
        /// </summary>
        private bool TryGetViewHouseUrl(string html, out string url)
        {
            url = string.Empty;
            HtmlDocument doc = HtmlDocument.Create(html);
            foreach (var item in doc.GetElementsByTagName("a"))
            {
                var href = item.GetAttributeString("href", string.Empty);
                if (!string.IsNullOrEmpty(href)
                    && href.EndsWith(this._id + ".html", StringComparison.InvariantCultureIgnoreCase))
                {
                    url = href;
                    break;
                }
            }
            return !string.IsNullOrEmpty(url);
        }

        /// <summary>
        /// The id is taken from the href of the first link whose text contains "自动跳转", starting
        /// after "/post/", and stored in _id; the result tells whether _id ended up non-empty.
        /// </summary>
        private bool TryLoadHouserId(string html)
        {

            HtmlDocument doc = HtmlDocument.Create(html);
            foreach (var item in doc.GetElementsByTagName("a"))
            {
                if (CrawlHelper.ContainsString(item.Text, "自动跳转"))
                {
                    CrawlHelper.TrySubString(item.GetAttributeString("href", string.Empty), "/post/", string.Empty, out this._id);
                    break;
                }

            }
            return !string.IsNullOrEmpty(this._id);
        }

        /// <summary>
        /// Downloads the agent sale-management page, builds a page from the form chosen by index 2,
        /// and sets its dodel field to "删除"; an empty download goes to DoNext.
        /// </summary>
        protected override void DeleteHouseData()
        {
            var html = this.PostHelper.DownloadString("http://esf.house.inhe.cn/mycenter/agent/msell");
            if (!string.IsNullOrEmpty(html))
            {
                var formHtml = HousePostWebPage.GetFormHtmlByIndex(html, 2);
                var page = HousePostWebPage.Create(formHtml);
                page.GetFieldByName("dodel").FieldValue = "删除";
            }
            else
            {
                this.DoNext();
            }
        }

        protected override void RefreshHouseData()
        {
        }
    }
}
