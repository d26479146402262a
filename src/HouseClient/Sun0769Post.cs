/*
 * Automates an agent account on a property listing site: it logs in, posts sale or rental
 * listings, deletes them and refreshes them, all through HTML form posts made by PostHelper. Login
 * fills the scraped login form. When the form has a verification-code row, login pauses until the
 * user types the code, which comes back through InputImageCodeCallback into SubmitLogin. Posting
 * downloads the edit form and fills each table row by matching its label text. It uploads up to
 * five images into hidden fields, submits the form, and reads the new listing's id from the list
 * page. The shared curPage field holds whichever form the current step is building and is replaced
 * by each flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Web;
using System.Timers;
using Openlab.Utils.Html;

namespace HouseClient
{
    public class Sun0769Post : HousePostBase
    {
        /// <summary>
        /// Prefix for log messages written by this class.
        /// </summary>
        private string Tag = "Sun0769Post.";
        private string loginUrl = "http://home.sun0769.com/agency/login.action";
        /// <summary>
        /// Form being built by the current operation. SubmitLogin depends on LoginProc having
        /// filled it first, and the delete and refresh steps replace it with an empty page.
        /// </summary>
        private HousePostWebPage curPage = null;
        /// <summary>
        /// Field name of the verification-code input found on the login form. Null means the form
        /// has no such row, so login is submitted without asking the user.
        /// </summary>
        private string imgControlName = null;
        private string houseCat = null;
        /// <summary>
        /// Both values are scraped from the edit page in PostHouseData and then used by
        /// UploadImages. The images must therefore be uploaded only after that page has been
        /// parsed.
        /// </summary>
        private string sessionId = null;
        private string sellUrl = "http://home.sun0769.com/agency/esfEdit.action";
        private string rentUrl = "http://home.sun0769.com/agency/rentEditor.action";
        private string sellList = "http://home.sun0769.com/agency/esfList.action";
        private string rentList = "http://home.sun0769.com/agency/czfList.action";
        /// <summary>
        /// Passes the GB2312 encoding to the base class, which uses it for the site's pages.
        /// </summary>
        public Sun0769Post()
            : base(Encoding.GetEncoding("gb2312"))
        {

        }

        #region Login

        /// <summary>
        /// Walks every table row of the login form and matches rows by their label text, so the
        /// fields are found without knowing their names. Before matching, the label is stripped of
        /// ASCII spaces, non-breaking spaces and full-width spaces, so spaced-out labels still
        /// match.
        /// </summary>
        protected override void LoginProc()
        {
            // Reset on each attempt so that a captcha field seen on an earlier login is not
            // reused.
            imgControlName = null;
            string loginHtm = PostHelper.DownloadString(loginUrl);
            if (!string.IsNullOrEmpty(loginHtm))
            {
                curPage = HousePostWebPage.Create(loginHtm);
                foreach (HtmlElement element in curPage.Form.GetElementsByTagName("tr"))
                {
                    string eleValue = element.Text.Replace(" ", "").Replace("\xA0", "").Replace("　", "");
                    // The label is "user", so the row's first input gets the user name.
                    if (eleValue.Contains("用户"))
                    {
                        List<HtmlElement> inputs = element.GetElementsByTagName("input");
                        if (inputs.Count > 0)
                        {
                            curPage.SetFieldValue(inputs[0], CurrentSiteUser.UserName);
                        }
                    }
                    else if (eleValue.Contains("密码"))
                    {
                        List<HtmlElement> inputs = element.GetElementsByTagName("input");
                        if (inputs.Count > 0)
                        {
                            curPage.SetFieldValue(inputs[0], CurrentSiteUser.Password);
                        }
                    }
                    else if (eleValue.Contains("验证码"))
                    {
                        List<HtmlElement> inputs = element.GetElementsByTagName("input");
                        if (inputs.Count > 0)
                        {
                            TextField textField = curPage.GetFieldByHtmlElement(inputs[0]);
                            imgControlName = textField.FieldName;
                        }
                    }
                }
                // No code field was found, so the form is posted at once. Otherwise the user is
                // shown a fresh code image and the flow continues in InputImageCodeCallback.
                if (string.IsNullOrEmpty(imgControlName))
                {
                    SubmitLogin(string.Empty);
                }
                else
                {
                    UserInputImageCode.Invoke(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
                }
            }
            else
            {
                // An empty login page is reported as a failed login with no message.
                LoginCallback(false, string.Empty);
            }
        }

        /// <summary>
        /// Posts the login form and routes the outcome to two callbacks.
        /// InputImageCodeCallbackHandler closes the user's code prompt, and LoginCallback ends the
        /// login itself. Each time the handler is used it is cleared, so it fires at most once per
        /// code the user enters.
        /// </summary>
        private void SubmitLogin(string imgCode)
        {
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue(imgControlName, imgCode);
            }
            // submit.x and submit.y are the pair of values a browser sends when an image-type
            // submit button is clicked.
            curPage.SetValue("submit.x", "13");
            curPage.SetValue("submit.y", "4");
            string actionUrl = curPage.Form.GetAttributeString("action", string.Empty);
            // The form's action may be relative, so it is resolved against the login page URL.
            actionUrl = GetContextUrl(loginUrl, actionUrl);
            string loginResultHtm = null;
            PostHelper.PostForm(actionUrl, curPage, ref loginResultHtm);
            if (!string.IsNullOrEmpty(loginResultHtm))
            {
                // Success is recognised by the management system's title text appearing in the
                // response.
                if (loginResultHtm.Contains("阳光网房产经纪人管理系统"))
                {
                    // Copies the response cookies into the helper with a three-day expiry, so
                    // later requests keep the session even if the server marked them as
                    // session-only.
                    foreach (Cookie cookie in PostHelper.GetCookiesFromReponseHead(PostHelper.BrowseModel.Response.Headers["Set-Cookie"], PostHelper.BrowseModel.Response.ResponseUri.Host))
                    {
                        cookie.Expires = System.DateTime.Now.AddDays(3);
                        PostHelper.SetCookie(cookie);
                    }
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    LoginCallback(true, string.Empty);
                }
                else
                {
                    string msg = null;
                    // The site reports errors through a JavaScript alert. The quoted text is taken
                    // as the message, and the generic form error is used when no alert is found.
                    if (!CrawlHelper.TrySubString(loginResultHtm, "alert(\"", "\"", ref msg))
                    {
                        msg = StringResource.FormError;
                    }
                    // The error is about the code. The prompt is told the code was wrong and left
                    // open for another try, so the login is not ended. Only when there is no
                    // prompt is the login failed.
                    if (msg.Contains("验证码"))
                    {
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(false, msg);
                            InputImageCodeCallbackHandler = null;
                        }
                        else
                        {
                            LoginCallback(false, msg);
                        }
                    }
                    else
                    {
                        // For any other error, the prompt is closed as accepted and the login
                        // fails with the site's message.
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(true, string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }
                        LoginCallback(false, msg);
                    }
                }
            }
            else
            {
                // An empty response moves the workflow on without calling either callback.
                DoNext();
            }
        }

        /// <summary>
        /// Entry point for the code the user typed. The callback is stored before submitting so
        /// that SubmitLogin can answer it. When already logged in, the code is not submitted and
        /// the callback stays pending.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            InputImageCodeCallbackHandler = callback;
            if (!_isLogin)
            {
                SubmitLogin(imageCode);
            }
        }

        public override System.Drawing.Image ReGetImageCode()
        {
            // Fetches a new code image, passing CurUrl along with the request.
            return PostHelper.GetImage("http://home.sun0769.com/ImageServlet.actions", CurUrl, null);
        }

        public override void ReGetImageCode(Action<Image> callback)
        {
            callback(ReGetImageCode());
        }

        #endregion

        /// <summary>
        /// Checks the session by loading the sale edit page and looking for the "property name"
        /// label, the same marker PostHouseData uses to recognise the form.
        /// </summary>
        public override bool CheckLogin()
        {
            return base.CheckLogin(sellUrl, "物业名称");
        }

        #region Add House

        /// <summary>
        /// Downloads the sale or rent edit form and fills it row by row. It then uploads images,
        /// posts the form and looks up the new listing's id. Each row goes to the first label
        /// branch that matches, so branch order decides which branch a row takes. Every failure
        /// path ends in PostNext with a message; success ends in ItemPostStop.
        /// </summary>
        protected override void PostHouseData()
        {
            string postUrl = CurrentHouseData.DataType == HouseDataType.Sell ? sellUrl : rentUrl;
            CurUrl = postUrl;
            string postHtm = PostHelper.DownloadString(postUrl, postUrl);
            if (!string.IsNullOrEmpty(postHtm))
            {
                // Without the "property name" label the page is not the edit form, for example
                // because the session expired. The page is logged and a form error is reported.
                if (postHtm.Contains("物业名称"))
                {
                    sessionId = HouseHelper.Instance.GetValueByParamName(postHtm, "sessionId", string.Empty);
                    // houseCat falls back to "2" when the page has no such parameter. It is sent
                    // with every image upload.
                    houseCat = HouseHelper.Instance.GetValueByParamName(postHtm, "houseCat", "2");
                    curPage = HousePostWebPage.Create(postHtm);
                    foreach (HtmlElement element in curPage.Form.GetElementsByTagName("tr"))
                    {
                        string eleValue = element.Text;
                        // The name row holds two inputs, the estate name and then the address.
                        // Both are set only when at least two inputs are present.
                        if (eleValue.Contains("物业名称"))
                        {
                            List<HtmlElement> inputs = element.GetElementsByTagName("input");
                            if (inputs.Count > 1)
                            {
                                curPage.SetFieldValue(inputs[0], CurrentHouseData.AreaName);
                                curPage.SetFieldValue(inputs[1], CurrentHouseData.Address);
                            }
                        }
                        else if (eleValue.Contains("区镇"))
                        {
                            List<HtmlElement> sels = element.GetElementsByTagName("select");
                            curPage.SetSelectByText(sels[0], CurrentHouseData.Wymc, 1);
                            Dictionary<string, string> subareaDic = GetSubArea();
                            string vVal;
                            // Street lookup order: an exact name match, then the first key that
                            // CrawlHelper.ContainsString matches against CommName, then any street
                            // at all. For example, with {"B1": "12"} and CommName "B", the exact
                            // lookup fails and the second step can yield "12".
                            if (!subareaDic.TryGetValue(CurrentHouseData.CommName, out vVal))
                            {
                                foreach (KeyValuePair<string, string> kv in subareaDic)
                                {
                                    if (CrawlHelper.ContainsString(kv.Key, CurrentHouseData.CommName))
                                    {
                                        vVal = kv.Value;
                                        break;
                                    }
                                }
                            }
                            // Nothing matched, so the first value the dictionary enumerates is
                            // used. This way a street is always chosen whenever the list is not
                            // empty.
                            if (string.IsNullOrEmpty(vVal))
                            {
                                if (subareaDic.Count > 0)
                                {
                                    foreach (string v in subareaDic.Values)
                                    {
                                        vVal = v;
                                        break;
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(vVal))
                            {
                                curPage.SetFieldValue(sels[1], vVal);
                            }
                        }
                        else if (eleValue.Contains("物业类型"))
                        {
                            List<HtmlElement> sels = element.GetElementsByTagName("select");
                            string houseSubTypeName = CurrentHouseData.SubTypeName;
                            // Land listings use the site's "land" option text instead of the
                            // listing's subtype name.
                            if (CurrentHouseData.SubType == HouseDataSubType.Land)
                            {
                                houseSubTypeName = "地皮";
                            }
                            curPage.SetSelectByText(sels[0], houseSubTypeName, 1);
                            HouseType vHouseType = CurrentHouseData.HouseType;
                            // The five following selects take room, hall, toilet, kitchen and
                            // balcony counts, each matched by its numeric value.
                            curPage.SetSelectByValue(sels[1], vHouseType.RoomCount.ToString(), -1);
                            curPage.SetSelectByValue(sels[2], vHouseType.OfficeCount.ToString(), -1);
                            curPage.SetSelectByValue(sels[3], vHouseType.ToiletCount.ToString(), -1);
                            curPage.SetSelectByValue(sels[4], vHouseType.CookroomCount.ToString(), -1);
                            curPage.SetSelectByValue(sels[5], vHouseType.BalconyCount.ToString(), -1);
                        }
                        else if (eleValue.Contains("月租") || eleValue.Contains("售价"))
                        {
                            List<HtmlElement> inputs = element.GetElementsByTagName("input");
                            curPage.SetFieldValue(inputs[0], CurrentHouseData.Price.ToString());
                            if (CurrentHouseData.DataType == HouseDataType.Rent)
                            {
                                curPage.SetFieldValue(inputs[1], CurrentHouseData.RentData.Payment.ToString());
                            }
                        }
                        else if (eleValue.Contains("物业费"))
                        {
                            List<HtmlElement> inputs = element.GetElementsByTagName("input");
                            curPage.SetFieldValue(inputs[0], CurrentHouseData.PropFee.ToString());
                            List<HtmlElement> sels = element.GetElementsByTagName("select");
                            if (sels.Count > 0)
                            {
                                curPage.SetSelectByText(sels[0], "面议", -1);
                            }
                        }
                        else if (eleValue.Contains("建筑面积"))
                        {
                            List<HtmlElement> inputs = element.GetElementsByTagName("input");
                            curPage.SetFieldValue(inputs[0], CurrentHouseData.BuildArea.ToString());
                            // Both area inputs receive the same building area.
                            curPage.SetFieldValue(inputs[1], CurrentHouseData.BuildArea.ToString());
                        }
                        else if (eleValue.Contains("楼层"))
                        {
                            List<HtmlElement> inputs = element.GetElementsByTagName("input");
                            // The first two inputs take the listing's floor and the building's
                            // floor count. The fourth input anchors the orientation radio group.
                            curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                            curPage.SetFieldValue(inputs[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                            curPage.SelectRadioByNextText(inputs[3], CurrentHouseData.HouseOri, 2);
                        }
                        else if (eleValue.Contains("装修程度"))
                        {
                            List<HtmlElement> inputs = element.GetElementsByTagName("input");
                            curPage.SelectRadioByNextText(inputs[0], CurrentHouseData.ShortGanjiFitmentType, 1);
                            if (CurrentHouseData.DataType == HouseDataType.Sell)
                            {
                                // Only sale forms have the structure radio group, which starts at
                                // the eighth input of this row.
                                curPage.SelectRadioByNextText(inputs[7], CurrentHouseData.Jzjg, 0);
                            }
                        }
                        else if (eleValue.Contains("产权归属"))
                        {
                            List<HtmlElement> inputs = element.GetElementsByTagName("input");
                            curPage.SelectRadioByNextText(inputs[0], CurrentHouseData.Privilege, -1);
                        }
                        else if (eleValue.Contains("建筑年代"))
                        {
                            List<HtmlElement> sels = element.GetElementsByTagName("select");
                            curPage.SetFieldValue(sels[0], CurrentHouseData.HouseAge.ToString());
                            List<HtmlElement> inputs = element.GetElementsByTagName("input");
                            if (CurrentHouseData.DataType == HouseDataType.Sell)
                            {
                                // Sale forms also carry an input in the build-year row, filled
                                // with the constant "30".
                                curPage.SetFieldValue(inputs[0], "30");
                            }
                        }
                        else if (eleValue.Contains("最短租期"))
                        {
                            List<HtmlElement> inputs = element.GetElementsByTagName("input");
                            // Minimum-lease row: the "six months" option is picked, and the row's
                            // last input is set to "30".
                            curPage.SelectRadioByNextText(inputs[0], "六个月", 3);
                            curPage.SetFieldValue(inputs[inputs.Count - 1], "30");
                        }
                        else if (eleValue.Contains("基础设施"))
                        {
                            List<HtmlElement> inputs = element.GetElementsByTagName("input");
                            curPage.SelectedCheckboxByNextText(inputs[0], CurrentHouseData.RentData.HouseHave);
                        }
                        else if (eleValue.Contains("房源备注"))
                        {
                            List<HtmlElement> inputs = element.GetElementsByTagName("textarea");
                            // The remarks box gets the description passed through
                            // CrawlHelper.SubString with a cap of 190. The description row below
                            // gets the full text.
                            curPage.SetFieldValue(inputs[0], CrawlHelper.SubString(CurrentHouseData.ContentText, 190));
                        }
                        else if (eleValue.Contains("房源描述"))
                        {
                            List<HtmlElement> inputs = element.GetElementsByTagName("textarea");
                            curPage.SetFieldValue(inputs[0], CurrentHouseData.ContentText);
                        }
                    }
                    curPage.SetValue("submitBtn.x", "13");
                    curPage.SetValue("submitBtn.y", "4");
                    // Uploads must finish before the post, because they add picTitle, model.pic
                    // and picJson to curPage.
                    UploadImages();
                    string actionUrl = curPage.Form.GetAttributeString("action", string.Empty);
                    actionUrl = GetContextUrl(CurUrl, actionUrl);
                    TextField hfPicJson = curPage.GetFieldByName("picJson");
                    // When no image was uploaded, picJson is sent as an empty JSON object rather
                    // than an empty value.
                    if (string.IsNullOrEmpty(hfPicJson.FieldValue))
                    {
                        hfPicJson.FieldValue = "{}";
                    }
                    PostHelper.PostForm(actionUrl, CurUrl, curPage, null, ref postHtm);
                    if (!string.IsNullOrEmpty(postHtm))
                    {
                        // The response says the account's capacity is full, so the listing was not
                        // added.
                        if (postHtm.Contains("容量已满"))
                        {
                            PostNext("本端口二手房源容量已满,不能再添加!");
                        }
                        else
                        {
                            // The site's post response does not give the new listing, so the list
                            // page is read instead. The first "preview" link supplies both the
                            // view URL and the id used later for delete and refresh. When no link
                            // is found, both are null but the post is still reported as
                            // successful.
                            string refreshUrl = CurrentHouseData.DataType == HouseDataType.Sell ? sellList : rentList;
                            postHtm = PostHelper.DownloadString(refreshUrl);
                            HtmlDocument listDoc = HtmlDocument.Create(postHtm);
                            string viewUrl = null;
                            string refId = null;
                            foreach (HtmlElement element in listDoc.GetElementsByTagName("a"))
                            {
                                if (CrawlHelper.ContainsString(element.Text, "预览"))
                                {
                                    viewUrl = GetContextUrl(refreshUrl, element.GetAttributeString("href", string.Empty));
                                    refId = HouseHelper.Instance.GetUrlParamByName(viewUrl, "id");
                                    break;
                                }
                            }
                            ItemPostStop(HousePostStatus.Create(true, viewUrl, refId));
                        }
                    }
                    else
                    {
                        PostNext("请确认网络连接是否正确，并且检查服务是否打开");
                    }
                }
                else
                {
                    LogManager.Error(Tag + "PostHouseData:" + postHtm);
                    PostNext(StringResource.FormError);
                }
            }
            else
            {
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Uploads at most the first five images, one multipart request each, through the
        /// session-bound upload action. Each image whose response carries a "pic" value adds a
        /// picTitle field. The first such image also becomes model.pic unless that field already
        /// had a value.
        /// </summary>
        private void UploadImages()
        {
            List<HouseImage> images = CurrentHouseData.AllImages;
            if (images.Count > 5)
            {
                images = images.GetRange(0, 5);
            }
            Dictionary<string, string> heads = new Dictionary<string, string>();
            // The upload requests are sent with a "Shockwave Flash" User-Agent header.
            heads["User-Agent"] = "Shockwave Flash";
            // The session id goes into the path as a jsessionid segment, so the upload is tied to
            // the same server session as the edit form.
            string uploadUrl = GetContextUrl(CurUrl, string.Format("/agency/uploadHousePic.action;jsessionid={0}", sessionId));
            List<string> responseValList = new List<string>();
            foreach (HouseImage img in images)
            {
                Dictionary<string, string> property = new Dictionary<string, string>();
                property["Filename"] = System.IO.Path.GetFileName(img.LocalImage);
                property["houseCat"] = houseCat;
                property["submit"] = "true";
                property["inJson"] = "true";
                property["Upload"] = "Submit Query";

                string responseVal = UploadImage(img, property, heads, uploadUrl, CurUrl, "Filedata", "application/octet-stream");
                if (!string.IsNullOrEmpty(responseVal))
                {
                    // The response is URL-encoded. It is decoded with the page encoding before the
                    // "pic" value is searched for.
                    string responseInfo = HttpUtility.UrlDecode(responseVal, PostHelper.HtmEncoding);
                    if (!string.IsNullOrEmpty(responseInfo))
                    {
                        string picUrl = null;
                        CrawlHelper.TrySubString(responseInfo, @"""pic"":""", @"""", ref picUrl);
                        if (!string.IsNullOrEmpty(picUrl))
                        {
                            // The whole decoded response is kept, because picJson embeds each
                            // response as raw JSON.
                            responseValList.Add(responseInfo);
                            curPage.AddField(new TextField("picTitle", img.Title));
                            TextField hfPic = curPage.GetFieldByName("model.pic");
                            if (hfPic != null)
                            {
                                // Only an empty model.pic is overwritten, so the first successful
                                // image becomes the main picture.
                                if (string.IsNullOrEmpty(hfPic.FieldValue))
                                {
                                    hfPic.FieldValue = picUrl;
                                }
                            }
                            else
                            {
                                curPage.SetValue("model.pic", picUrl);
                            }
                        }
                    }
                }
            }
            // Builds an object keyed by upload order. For example, two kept responses r0 and r1
            // give {"0":r0,"1":r1}. Failed uploads are skipped without leaving gaps in the
            // numbering.
            if (responseValList.Count > 0)
            {
                StringBuilder valJson = new StringBuilder();
                int i = 0;
                foreach (string v in responseValList)
                {
                    if (valJson.Length > 0)
                    {
                        valJson.Append(",");
                    }
                    valJson.Append(string.Format("\"{0}\":{1}", i, v));
                    i++;
                }
                curPage.SetValue("picJson", "{" + valJson.ToString() + "}");
            }
        }

        /// <summary>
        /// Asks the site's AJAX endpoint for the streets of the town currently in model.Town and
        /// maps each street name to its id. An empty or non-array response gives an empty
        /// dictionary. Array items that are not objects are skipped, and a repeated name keeps the
        /// last id seen.
        /// </summary>
        private Dictionary<string, string> GetSubArea()
        {
            Dictionary<string, string> subareaDic = new Dictionary<string, string>();
            TextField hfTown = curPage.GetFieldByName("model.Town");
            string subareaUrl = GetContextUrl(CurUrl, string.Format("/pub/streetGrab.action?houseTown={0}&needs=Id,AreaName", hfTown.FieldValue));
            Dictionary<string, string> heads = new Dictionary<string, string>();
            // These headers make the request look like the page's own AJAX call so that it gets a
            // JSON reply.
            heads["X-Requested-With"] = "XMLHttpRequest";
            heads["Accept"] = "application/json, text/javascript, */*";
            string responseVal = null;
            string statusCode = null;
            PostHelper.DownloadString(subareaUrl, CurUrl, heads, ref responseVal, ref statusCode);
            if (!string.IsNullOrEmpty(responseVal))
            {
                ArrayList areaArrayList = JSON.JsonDecode(responseVal) as ArrayList;
                foreach (Object areaObj in areaArrayList ?? new ArrayList())
                {
                    Hashtable areaHashData = areaObj as Hashtable;
                    if (areaHashData != null)
                    {
                        subareaDic[areaHashData["areaName"].ToString()] = areaHashData["id"].ToString();
                    }
                }
            }
            return subareaDic;
        }

        #endregion

        #region Delete House

        /// <summary>
        /// Deletes the listing whose remote id is held in CurDataRefId, using the sale or rent
        /// handler. Without an id it returns false at once. Success means the response contains
        /// "success"; every other response, including an empty one, is logged and returns false.
        /// </summary>
        protected override bool RemoteDeleteHouseData()
        {
            if (string.IsNullOrEmpty(CurDataRefId)) return false;
            string deleteUrl = string.Empty;
            if (CurrentHouseData.DataType == HouseDataType.Sell) deleteUrl = "http://home.sun0769.com/agency/esfHandle.action";
            else deleteUrl = "http://home.sun0769.com/agency/rentHandle.action";
            string deleteHtm = string.Empty;
            curPage = new HousePostWebPage();
            curPage.SetValue("cache", "false");
            curPage.SetValue("id", CurDataRefId);
            // actionType "2" selects the delete action on the handler.
            curPage.SetValue("actionType", "2");
            PostHelper.PostForm(deleteUrl, deleteUrl, curPage, null, ref deleteHtm);
            if (!string.IsNullOrEmpty(deleteHtm))
            {
                if (deleteHtm.Contains("success"))
                {
                    return true;
                }
            }
            LogManager.Error(Tag + "RemoteDeleteHouseData:" + deleteHtm);
            return false;
        }

        /// <summary>
        /// Wraps the remote delete so that its result reaches the workflow as success or failure.
        /// </summary>
        protected override void DeleteHouseData()
        {
            if (RemoteDeleteHouseData())
            {
                ItemPostStop(HousePostStatus.Create(true, "删除成功",string.Empty));
            }
            else
            {
                PostNext("删除失败");
            }
        }

        #endregion

        #region Refresh House

        /// <summary>
        /// Refreshes one listing by posting its id as the selected checkbox to the same handler
        /// used for deletion. The "refresh listing" button label goes in as the submit value,
        /// escaped before it is added. A response containing "success" counts as refreshed; any
        /// other or empty response is reported as a failure.
        /// </summary>
        protected override void RefreshHouseData()
        {
            string refreshUrl = string.Empty;
            if (CurrentHouseData.DataType == HouseDataType.Sell) refreshUrl = "http://home.sun0769.com/agency/esfHandle.action";
            else refreshUrl = "http://home.sun0769.com/agency/rentHandle.action";
            string refreshHtm = string.Empty;
            curPage = new HousePostWebPage();
            curPage.SetValue("ifAjax", "true");
            curPage.SetValue("checkBox", CurDataRefId);
            curPage.SetValue("submit", Uri.EscapeDataString("刷新房源"));
            curPage.SetValue("freshtime", "");
            PostHelper.PostForm(refreshUrl, refreshUrl, curPage, null, ref refreshHtm);
            if (!string.IsNullOrEmpty(refreshHtm))
            {
                if (refreshHtm.Contains("success"))
                {
                    ItemPostStop(HousePostStatus.Create(true, "刷新成功", string.Empty));
                }
                else
                {
                    PostNext("刷新失败");
                }
            }
            else
            {
                PostNext("刷新失败");
            }
        }

        #endregion

    }
}
