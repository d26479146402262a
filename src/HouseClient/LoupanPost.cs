/*
 * Automates a property listing site for one account: logging in, then filling and submitting a
 * sale or rental listing form. LoginProc builds the login form in curPage and either submits it or
 * asks the user for a captcha, whose answer returns through InputImageCodeCallback to SubmitLogin.
 * PostHouseData loads the listing form into curPage, fills it from CurrentHouseData and uploads
 * images, then calls SubmitPost. After login, a captcha answer is checked with the site and then
 * sent on through SubmitPost. curPage and CurUrl are shared by every step, so each submit posts
 * the form and referer left by the step that loaded it.
 */
using Openlab.Utils.Html;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace HouseClient
{
    public class LoupanPost : HousePostBase
    {
        private string loginUrl
        {
            get
            {
                return "http://user.loupan.com/session/sign_in";
            }
        }

        /// <summary>
        /// The sale form lives on a per-city subdomain built from CityId, so CityId must be set
        /// before this is read.
        /// </summary>
        private string sellUrl
        {
            get
            {
                return "http://" + CityId + ".esf.loupan.com/index.php/esf/release/";
            }
        }

        private string rentUrl
        {
            get
            {
                return "http://" + CityId + ".zu.loupan.com/index.php/rent_housing/rent_post/";
            }
        }

        /// <summary>
        /// Prefix for log entries, joined with the method tag passed to GetErrorMsg.
        /// </summary>
        private string Tag = "LoupanPost.";
        /// <summary>
        /// The form being filled: the login form from LoginProc until login succeeds, then the
        /// listing form from PostHouseData.
        /// </summary>
        private HousePostWebPage curPage = null;
        /// <summary>
        /// Upload endpoint read from the listing page's script, resolved against CurUrl before
        /// images are sent.
        /// </summary>
        private string baseUploadUrl = null;

        /// <summary>
        /// Pages and form posts for this site are handled as UTF-8 by the base class.
        /// </summary>
        public LoupanPost()
            : base(Encoding.UTF8)
        {
        }

        /// <summary>
        /// Hands the base check the sale form page and the title label that only appears on the
        /// filled-in listing form.
        /// </summary>
        public override bool CheckLogin()
        {
            return CheckLogin(sellUrl, "标题：");
        }

        /// <summary>
        /// Flow: fetch the login page, build curPage, set the credentials, then either prompt for a
        /// captcha or submit directly. An empty page ends the login as failed with a network
        /// message.
        /// </summary>
        protected override void LoginProc()
        {
            string body = PostHelper.DownloadString(loginUrl);
            if (!string.IsNullOrEmpty(body))
            {
                // Kept as the referer for the login post and as the base URL for the captcha image
                // path.
                CurUrl = loginUrl;
                // The login form is looked for as the form at index 2; when it is absent, every
                // input in the whole page is collected instead, so the post still carries hidden
                // fields.
                string vaildHtml = HousePostWebPage.GetFormHtmlByIndex(body, 2);
                if (string.IsNullOrEmpty(vaildHtml))
                {
                    curPage = new HousePostWebPage();
                    var loginDoc = HtmlDocument.Create(body);
                    foreach (var field in loginDoc.GetElementsByTagName("input"))
                    {
                        var textField = TextField.Create(field);
                        curPage.AddField(textField);
                    }
                }
                else
                {
                    curPage = HousePostWebPage.Create(vaildHtml);
                }

                curPage.SetValue("sign_in[email]", CurrentSiteUser.UserName);
                curPage.SetValue("sign_in[passwd]", CurrentSiteUser.Password);

                // A field named vaild marks a captcha-protected login; its presence decides the
                // branch below.
                var vaild = curPage.GetFieldByName("vaild");
                curPage.SetValue("sign_in[sign_in_cookies]", "seven");

                if (vaild != null)
                {
                    // The image is fetched now, with CurUrl pointing at the login page, so
                    // ReGetImageCode uses the pre-login captcha path.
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
        /// The same entry point serves two stages chosen by _isLogin: before login, the code is
        /// sent with the login form; after login, it is checked with the site before the listing is
        /// posted.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            if (!_isLogin)
            {
                // Stored so SubmitLogin can close the captcha prompt once the login response is
                // known; SubmitLogin clears it after one use.
                InputImageCodeCallbackHandler = callback;
                SubmitLogin(imageCode);
            }
            else
            {
                var url = GetContextUrl(CurUrl, "/index.php/esf/check_code_is_right?esfcode=" + imageCode);
                var body = PostHelper.DownloadString(url, url);
                // The check endpoint answers with the text 1 for a correct code; any other text
                // leaves the form unsent so the user can retry.
                if (body.Trim() == "1")
                {
                    callback(true, string.Empty);
                    SubmitPost(imageCode);
                }
                else
                {
                    callback(false, "验证码错误");
                }
            }
        }

        /// <summary>
        /// Posts curPage to the login endpoint and sorts the reply into success, captcha error or
        /// other failure. Each outcome clears InputImageCodeCallbackHandler after calling it, so
        /// the prompt is answered once.
        /// </summary>
        private void SubmitLogin(string imgCode)
        {
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("vaild", imgCode);
            }

            var url = "http://user.loupan.com/session/auth_ajax";
            string body = null;
            PostHelper.PostForm(url, CurUrl, curPage, null, ref body);
            if (!string.IsNullOrEmpty(body))
            {
                string jumpTo = null;
                // A script redirect in the reply, or a JSON code of 0, counts as a successful
                // login.
                CrawlHelper.TrySubString(body, ".location=\"", "\"", out jumpTo);
                if (!string.IsNullOrEmpty(jumpTo) || body.Contains("\"code\":0"))
                {
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }

                    // The redirect target is requested before reporting success, so the session
                    // goes through the same page a browser would open next.
                    PostHelper.DownloadString(GetContextUrl(CurUrl, jumpTo));

                    LoginCallback(true, string.Empty);
                }
                else
                {
                    var errMsg = GetErrorMsg(body, "SubmitLogin");
                    // A message that mentions the captcha goes back to the prompt as a failure
                    // without calling LoginCallback, so the user can enter a new code and the
                    // login continues.
                    if (errMsg.Contains("验证码") && InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(false, errMsg);
                        InputImageCodeCallbackHandler = null;
                    }
                    else
                    {
                        if (InputImageCodeCallbackHandler != null)
                        {
                            // For other errors the prompt is closed as done and the failure is
                            // reported through LoginCallback instead.
                            InputImageCodeCallbackHandler(true, string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }

                        LoginCallback(false, errMsg);
                    }
                }
            }
            else
            {
                // An empty reply gives no message to report, so the flow just moves on through
                // DoNext.
                DoNext();
            }
        }

        /// <summary>
        /// Logs the raw reply, then tries, in order, a single- or double-quoted alert text, a JSON
        /// msg value that replaces it, a p with class ui-tiptext-error, and a div with class ts or
        /// fy_wt_success. When none yield text, the generic form error is returned.
        /// </summary>
        private string GetErrorMsg(string body, string tag)
        {
            LogManager.Error(Tag + tag + ":" + body);
            string errorMsg = null;
            CrawlHelper.TrySubString(body, "alert('", "'", out errorMsg);
            if (string.IsNullOrEmpty(errorMsg))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", out errorMsg);
            }

            if (body.Contains("\"msg\":"))
            {
                // The body is passed through CrawlHelper.ConvertUnionToGB2312 before the msg value
                // is cut out of it.
                body = CrawlHelper.ConvertUnionToGB2312(body);
                CrawlHelper.TrySubString(body, "\"msg\":\"", "\"", out errorMsg);
            }

            if (string.IsNullOrEmpty(errorMsg))
            {
                var doc = HtmlDocument.Create(body);
                foreach (var element in doc.GetElementsByTagName("p"))
                {
                    if (CrawlHelper.ContainsString(element.CssClass, "ui-tiptext-error"))
                    {
                        errorMsg = element.Text;
                        break;
                    }
                }

                if (string.IsNullOrEmpty(errorMsg))
                {
                    foreach (var element in doc.GetElementsByTagName("div"))
                    {
                        if (element.CssClass == "ts" || CrawlHelper.ContainsString(element.CssClass, "fy_wt_success"))
                        {
                            errorMsg = element.Text.Trim();
                            break;
                        }
                    }
                }
            }

            if (string.IsNullOrEmpty(errorMsg))
            {
                errorMsg = StringResource.FormError;
            }

            return errorMsg;
        }

        public override void ReGetImageCode(Action<Image> callback)
        {
            callback(ReGetImageCode());
        }

        /// <summary>
        /// The captcha path depends on the stage and is resolved against CurUrl, so CurUrl must
        /// point to the login page before login and to the listing page after it.
        /// </summary>
        public override Image ReGetImageCode()
        {
            var url = _isLogin ? "/index.php/esf/captcha" : "/valid.php";
            return PostHelper.GetImage(GetContextUrl(CurUrl, url), CurUrl, null);
        }

        /// <summary>
        /// Loads the sale or rent form, fills each labelled section from CurrentHouseData, uploads
        /// up to 8 images, sets contact and address fields, then submits. A page without the title
        /// label is treated as an error page and its alert text is reported through PostNext.
        /// </summary>
        protected override void PostHouseData()
        {
            CurUrl = CurrentHouseData.DataType == HouseDataType.SellHouse ? sellUrl : rentUrl;
            var body = PostHelper.DownloadString(CurUrl, CurUrl);

            // The form page may answer with a script redirect; it is followed after a 3 second
            // pause, and this check is repeated once more, so at most two redirects are followed.
            if (body.Contains("self.location"))
            {
                string jumpUrl = null;
                if (CrawlHelper.TrySubString(body, "self.location = \"", "\"", out jumpUrl))
                {
                    jumpUrl = GetContextUrl(CurUrl, jumpUrl);
                    Thread.Sleep(3000);
                    body = PostHelper.DownloadString(jumpUrl, jumpUrl);
                }
            }

            if (body.Contains("self.location"))
            {
                string jumpUrl = null;
                if (CrawlHelper.TrySubString(body, "self.location = \"", "\"", out jumpUrl))
                {
                    jumpUrl = GetContextUrl(CurUrl, jumpUrl);
                    Thread.Sleep(3000);
                    body = PostHelper.DownloadString(jumpUrl, jumpUrl);
                }
            }

            if (!string.IsNullOrEmpty(body))
            {
                // The title label shows the real form was served rather than a login or notice
                // page.
                if (body.Contains("标题："))
                {
                    CrawlHelper.TrySubString(body, "'uploader': '", "'", out baseUploadUrl);

                    curPage = HousePostWebPage.Create(body);
                    // Fills the community id and name before the labelled sections are walked, so
                    // a later section may overwrite those values.
                    GetAreaInfo();

                    // Each form section is a div with class ui-form-item; its text, with plain and
                    // non-breaking spaces removed, is matched against label texts. The first label
                    // that matches wins, so the order of these branches matters.
                    foreach (var element in curPage.Form.GetElementsByTagName("div"))
                    {
                        if (!CrawlHelper.ContainsString(element.CssClass, "ui-form-item"))
                        {
                            continue;
                        }

                        var labelText = element.Text;
                        if (!string.IsNullOrEmpty(labelText))
                        {
                            labelText = labelText.Replace(" ", "").Replace("\u00A0", "");
                            if (labelText.Contains("房屋类型："))
                            {
                                var selectList = element.GetElementsByTagName("select");
                                // The three selects are taken by position as sub type, fitment and
                                // orientation; a section with fewer selects throws here.
                                curPage.SetSelectByText(selectList[0], CurrentHouseData.SubTypeName);
                                curPage.SetSelectByText(selectList[1], CurrentHouseData.ShortGanjiFitmentType);
                                curPage.SetSelectByText(selectList[2], CurrentHouseData.ShortHouseOri);
                            }
                            else if (labelText.Contains("总价：") || labelText.Contains("租金："))
                            {
                                var inputList = element.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputList[0], CurrentHouseData.Price.ToString());
                                var selectList = element.GetElementsByTagName("select");
                                if (selectList.Count > 0)
                                {
                                    // Only the rent form has a payment select next to the price;
                                    // the sale form has none, so the count check keeps this branch
                                    // shared.
                                    curPage.SetSelectByText(selectList[0], CurrentHouseData.RentData.Payment.To58String(), 3);
                                }
                            }
                            else if (labelText.Contains("首付："))
                            {
                                var inputList = element.GetElementsByTagName("input");
                                // Down payment is 30% of the price and the loan is the other 70%,
                                // multiplied by 10000. For price 100: down payment 30, loan
                                // 700000, and the monthly amount is 700000 * ratio() / 240, about
                                // 5239 after truncation.
                                curPage.SetFieldValue(inputList[0], ((int)(CurrentHouseData.Price * 0.3)).ToString());
                                var loan = CurrentHouseData.Price * 0.7 * 10000;
                                var dueMoney = (int)(loan * ratio() / 240);
                                curPage.SetFieldValue(inputList[1], dueMoney.ToString());
                            }
                            else if (labelText.Contains("位置："))
                            {
                                var selectList = element.GetElementsByTagName("select");
                                // The district select is second to last and the sub-area select
                                // last; the district's option value is needed to fetch the
                                // sub-area list.
                                curPage.SetSelectByText(selectList[selectList.Count - 2], CurrentHouseData.Wymc);
                                var areaValue = curPage.GetFieldByHtmlElement(selectList[selectList.Count - 2]).FieldValue;

                                var areaUrl = GetContextUrl(CurUrl, string.Concat("http://", CityId, ".esf.loupan.com/index.php/esf/get_child_city/", areaValue));
                                var areaBody = PostHelper.DownloadString(areaUrl, areaUrl);
                                var areaList = JSON.JsonDecode(areaBody) as ArrayList;
                                if (areaList != null)
                                {
                                    var areaId = string.Empty;
                                    // The first id is kept as a default and replaced by the first
                                    // entry whose name contains CommName. For entries {5, A} and
                                    // {7, B} with CommName B the id is 7; with no match it stays
                                    // 5.
                                    foreach (var item in areaList)
                                    {
                                        var areaItem = item as Hashtable;
                                        if (string.IsNullOrEmpty(areaId))
                                        {
                                            areaId = areaItem["id"].ToString();
                                        }

                                        if (CrawlHelper.ContainsString(areaItem["name"].ToString(), CurrentHouseData.CommName))
                                        {
                                            areaId = areaItem["id"].ToString();
                                            break;
                                        }
                                    }

                                    curPage.SetFieldValue(selectList[selectList.Count - 1], areaId);
                                }

                                var inputList = element.GetElementsByTagName("input");
                                // The address goes into the last input of the section, shortened
                                // with CrawlHelper.SubString to 20.
                                curPage.SetFieldValue(inputList[inputList.Count - 1], CrawlHelper.SubString(CurrentHouseData.Address, 20));
                            }
                            else if (labelText.Contains("产权："))
                            {
                                var inputList = element.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputList[0], CurrentHouseData.HouseAge.ToString());
                            }
                            else if (labelText.Contains("身份："))
                            {
                                var inputList = element.GetElementsByTagName("input");
                                curPage.SelectRadioByNextText(inputList[0], "经纪人");
                            }
                            else if (labelText.Contains("小区名称："))
                            {
                                var inputList = element.GetElementsByTagName("input");
                                curPage.SetValue("community", CurrentHouseData.AreaName);
                            }
                            else if (labelText.Contains("面积："))
                            {
                                var inputList = element.GetElementsByTagName("input");
                                // The area section comes in two layouts: one input for area plus
                                // three selects for room, hall and toilet counts, or four inputs
                                // holding the counts first and the area last.
                                if (inputList.Count == 1)
                                {
                                    curPage.SetFieldValue(inputList[0], CurrentHouseData.BuildArea.ToString());
                                    var selectList = element.GetElementsByTagName("select");
                                    curPage.SetFieldValue(selectList[0], CurrentHouseData.HouseType.RoomCount.ToString());
                                    curPage.SetFieldValue(selectList[1], CurrentHouseData.HouseType.OfficeCount.ToString());
                                    curPage.SetFieldValue(selectList[2], CurrentHouseData.HouseType.ToiletCount.ToString());
                                }
                                else
                                {
                                    curPage.SetFieldValue(inputList[0], CurrentHouseData.HouseType.RoomCount.ToString());
                                    curPage.SetFieldValue(inputList[1], CurrentHouseData.HouseType.OfficeCount.ToString());
                                    curPage.SetFieldValue(inputList[2], CurrentHouseData.HouseType.ToiletCount.ToString());
                                    curPage.SetFieldValue(inputList[3], CurrentHouseData.BuildArea.ToString());
                                }
                            }
                            else if (labelText.Contains("楼层："))
                            {
                                var inputList = element.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputList[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                                curPage.SetFieldValue(inputList[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                            }
                            else if (labelText.Contains("房龄：") || labelText.Contains("年代："))
                            {
                                var selectList = element.GetElementsByTagName("select");
                                curPage.SetFieldValue(selectList[0], CurrentHouseData.HouseAge.ToString());
                            }
                            else if (labelText.Contains("朝向："))
                            {
                                var inputList = element.GetElementsByTagName("input");
                                curPage.SelectedRadioByParentText(inputList[0], CurrentHouseData.HouseOri);
                            }
                            else if (labelText.Contains("装修情况："))
                            {
                                var inputList = element.GetElementsByTagName("input");
                                curPage.SelectedRadioByParentText(inputList[0], CurrentHouseData.ShortGanjiFitmentType);
                            }
                            else if (labelText.Contains("标题："))
                            {
                                var inputList = element.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputList[0], CrawlHelper.SubString(CurrentHouseData.Title, 28));
                            }
                            else if (labelText.Contains("描述："))
                            {
                                var inputList = element.GetElementsByTagName("input");
                                if (inputList.Count > 0)
                                {
                                    curPage.SetFieldValue(inputList[0], CurrentHouseData.ContentText);
                                }
                                else
                                {
                                    inputList = element.GetElementsByTagName("textarea");
                                    if (inputList.Count > 0)
                                    {
                                        curPage.SetFieldValue(inputList[0], CurrentHouseData.ContentText);
                                    }
                                }
                            }
                            else if (labelText.Contains("房源特色："))
                            {
                                // A single default feature is used unless Traffic is set; then
                                // each comma-separated part becomes its own housing_feature[]
                                // field, added as-is.
                                List<string> items = new List<string>(new string[]
                                {
                                    "交通便利"
                                });

                                if (!string.IsNullOrEmpty(CurrentHouseData.Traffic))
                                {
                                    items.Clear();
                                    items.AddRange(CurrentHouseData.Traffic.Split(','));
                                }

                                foreach (var item in items)
                                {
                                    curPage.AddField(new TextField("housing_feature[]", item));
                                }
                            }
                            else if (labelText.Contains("配置：") || labelText.Contains("设施："))
                            {
                                var inputList = element.GetElementsByTagName("input");
                                curPage.SelectedCheckboxByParentText(inputList[0], CurrentHouseData.RentData.HouseHave);
                            }
                        }
                    }

                    // Content is rebuilt as plain text: br and opening p tags become line breaks,
                    // closing p tags are removed, then the remaining markup is stripped. This
                    // overwrites any description field set in the sections above.
                    var regex = new Regex("<br>|<p>", RegexOptions.IgnoreCase);
                    var trueContent = regex.Replace(Content, "\r\n");
                    var regEnd = new Regex("</p>", RegexOptions.IgnoreCase);
                    trueContent = regEnd.Replace(trueContent, string.Empty);
                    trueContent = HouseHelper.Instance.GetInnerText(trueContent).Trim();
                    curPage.SetValue("description", trueContent);

                    var images = CurrentHouseData.AllImages;
                    // At most the first 8 images are sent.
                    if (images.Count > 8)
                    {
                        images = images.GetRange(0, 8);
                    }

                    // The upload URL is resolved against CurUrl twice; the second pass resolves an
                    // already absolute URL.
                    var uploadUrl = GetContextUrl(CurUrl, baseUploadUrl);
                    uploadUrl = GetContextUrl(CurUrl, uploadUrl);
                    var header = new Dictionary<string, string>();
                    // The upload is sent with these headers and form fields, and the file goes in
                    // the Filedata part as an octet stream.
                    header["User-Agent"] = "Shockwave Flash";
                    int index = 1;
                    foreach (var image in images)
                    {
                        var fields = new Dictionary<string, string>();
                        fields["Filename"] = System.IO.Path.GetFileName(image.LocalImage);
                        fields["Upload"] = "Submit Query";
                        var link = UploadImage(image, fields, header, uploadUrl, CurUrl, "Filedata", "application/octet-stream");
                        // Only links starting with /fy are added as image fields. index still
                        // advances on a failed upload, so numbers can skip: if image 2 fails,
                        // fields exist for image 1 and image 3.
                        if (!string.IsNullOrEmpty(link) && link.StartsWith("/fy"))
                        { 
                            curPage.AddField(new TextField("image[" + index.ToString() + "][url]", link));
                            curPage.AddField(new TextField("image[" + index.ToString() + "][description]", image.Title));
                        }

                        index ++;
                    }

                    // Sale and rent forms name their contact fields differently.
                    if (CurrentHouseData.DataType == HouseDataType.SellHouse)
                    {
                        curPage.SetValue("linkman", HouseGlobal.CurrentUser.DisplayName);
                        curPage.SetValue("phone", MobileNo);
                    }
                    else
                    {
                        curPage.SetValue("contact_name", HouseGlobal.CurrentUser.DisplayName);
                        curPage.SetValue("contact_tel", MobileNo);
                    }

                    var locationId = curPage.GetFieldByName("location_id");
                    // An empty location_id is posted as 0.
                    if (locationId != null && string.IsNullOrEmpty(locationId.FieldValue))
                    {
                        locationId.FieldValue = "0";
                    }

                    // Set by name as well, so the address is present even if the location section
                    // was not found.
                    curPage.SetValue("address", CrawlHelper.SubString(CurrentHouseData.Address, 20));

                    var subCode = curPage.GetFieldByName("subcode");
                    if (subCode != null)
                    {
                        // With a subcode field present, the form is sent at once with 1 as its
                        // value instead of prompting for a captcha.
                        SubmitPost("1");
                    }
                    else
                    {
                        SubmitPost(string.Empty);
                    }

                }
                else
                {
                    LogManager.Error(Tag + "PostHouseData:" + body);
                    string errMsg = null;
                    CrawlHelper.TrySubString(body, "alert('", "'", out errMsg);
                    if (string.IsNullOrEmpty(errMsg))
                    {
                        CrawlHelper.TrySubString(body, "alert(\"", "\"", out errMsg);
                    }

                    if (string.IsNullOrEmpty(errMsg))
                    {
                        errMsg = StringResource.FormError;
                    }

                    PostNext(errMsg);
                }
            }
            else
            {
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Posts curPage to its form action, resolved against CurUrl. A reply containing the
        /// success text counts as posted; any other non-empty reply is turned into a message by
        /// GetErrorMsg, and an empty reply gives the area error.
        /// </summary>
        private void SubmitPost(string imageCode)
        {
            if (!string.IsNullOrEmpty(imageCode))
            {
                curPage.SetValue("subcode", imageCode);
            }

            var url = GetContextUrl(CurUrl, curPage.Form.GetAttributeString("action", string.Empty));
            var body = string.Empty;
            // Keep-alive is turned on only for this form post and turned off right after.
            PostHelper.BrowseModel.KeepAlive = true;
            PostHelper.PostForm(url, CurUrl, curPage, null, ref body);
            PostHelper.BrowseModel.KeepAlive = false;
            if (!string.IsNullOrEmpty(body))
            {
                if (body.Contains("成功"))
                {
                    var doc = HtmlDocument.Create(body);
                    // The listing link is the first anchor whose href has a digit followed by
                    // .html; the item id is cut out of that link between a slash and a dot.
                    var regex = new Regex("\\d\\.html");
                    string linkUrl = null;
                    foreach (var link in doc.GetElementsByTagName("a"))
                    {
                        var href = link.GetAttributeString("href", string.Empty);
                        if (!string.IsNullOrEmpty(href) && regex.IsMatch(href))
                        {
                            linkUrl = GetContextUrl(CurUrl, href);
                            break;
                        }
                    }

                    string itemId = null;
                    CrawlHelper.TrySubString3(linkUrl, "/", ".", out itemId);
                    ItemPostStop(HousePostStatus.Create(true, linkUrl, itemId));
                }
                else
                {
                    var errMsg = GetErrorMsg(body, "PostHouseData");
                    PostNext(errMsg);
                }
            }
            else
            {
                PostNext(StringResource.AreaError);
            }
        }

        /// <summary>
        /// Returns n * b * a^n / (a^n - 1) with n = 240 and a = 1 + b. The caller divides by 240,
        /// which cancels n, leaving the level-payment factor b * a^n / (a^n - 1) over 240 periods,
        /// about 0.0074854 per unit of loan.
        /// </summary>
        private double ratio()
        {
            var n = 240.00;
            var b = 0.005458333333333333;
            var a = 1 + b;
            var d = ((n * b * power(a, n)) / (power(a, n) - 1));
            return d;
        }

        /// <summary>
        /// Repeated multiplication: the loop runs while i &lt; n, so a whole n gives s to the n,
        /// and a fractional n rounds the count of multiplications up.
        /// </summary>
        private double power(double s, double n)
        {
            var a = 1.00;
            for (int i = 0; i < n; i++)
            {
                a *= s;
            }

            return a;
        }

        /// <summary>
        /// Looks up the community by name and site_id and, when the site returns a list, fills the
        /// id and name fields; sale and rent forms use different field names. ret is never set to
        /// true, so the block below always runs and the method returns false.
        /// </summary>
        private bool GetAreaInfo()
        {
            bool ret = false;
            // site_id must be a field in the listing form just loaded into curPage.
            var siteId = curPage.GetFieldByName("site_id").FieldValue;

            var searchUrl = GetContextUrl(sellUrl, "/index.php/esf/suggest_community/" + CurrentHouseData.AreaName + "/" + siteId);
            var form = new HousePostWebPage();
            string body = null;
            // The lookup is posted as an empty form.
            PostHelper.PostForm(searchUrl, CurUrl, form, null, ref body);
            if (!string.IsNullOrEmpty(body))
            {
                // Replies of 4 characters or fewer are skipped, so a short reply such as an empty
                // JSON list never reaches the index below.
                if (body.Length > 4)
                {
                    var areaList = JSON.JsonDecode(body) as ArrayList;
                    if(areaList != null)
                    {
                        // The first suggestion is taken as the match.
                        var areaInfo = areaList[0] as Hashtable;
                        if (CurrentHouseData.DataType == HouseDataType.SellHouse)
                        {
                            curPage.SetValue("community_id", areaInfo["id"].ToString());
                            curPage.SetValue("community", CurrentHouseData.AreaName);
                        }
                        else
                        {
                            curPage.SetValue("house_name", CurrentHouseData.AreaName);
                            curPage.SetValue("house_id", areaInfo["id"].ToString());
                        }
                    }
                }
            }

            if (!ret)
            {
                if (CurrentHouseData.DataType == HouseDataType.SellHouse)
                {
                    curPage.SetValue("community", CurrentHouseData.AreaName);
                }
                else
                {
                    curPage.SetValue("house_name", CurrentHouseData.AreaName);
                }
            }

            return ret;
        }
    }
}
