/*
 * Automates listing a property for sale or rent on the wofang.com site for the current user: it
 * logs in, fills the listing form, uploads photos, submits, and then reads the listing's URL and
 * id back from the user's management page. PostHouseData downloads the add form into curPage and
 * fills it by matching each li element's label text to a HouseData value. If the form has a
 * captcha field, it hands control to the user through UserInputImageCode, and
 * InputImageCodeCallback later calls SubmitPost with the typed code. Otherwise SubmitPost runs at
 * once. Refresh and delete use the stored CurDataRefId, so they depend on the id captured after a
 * successful post.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Openlab.Utils.Html;
using System.Threading;

namespace HouseClient
{
    /// <summary>
    /// Site-specific posting client built on HousePostBase. Pages are read and forms are sent as
    /// UTF-8, as set in the base constructor call.
    /// </summary>
    public class WoFangPost : HousePostBase
    {
        private string loginUrl = "http://www.wofang.com/login.html";

        /// <summary>
        /// Add-listing form for sale items, chosen when CurrentHouseData.DataType is Sell. It is
        /// also the page CheckLogin probes.
        /// </summary>
        private string sellUrl = "http://www.wofang.com/index.php?g=user&m=sale&a=add";

        private string rentUrl = "http://www.wofang.com/index.php?g=user&m=hire&a=add";

        /// <summary>
        /// List of the user's sale listings, scanned after a successful submit to recover the new
        /// listing's URL and id.
        /// </summary>
        private string sellManageUrl = "http://www.wofang.com/index.php?g=user&m=sale&a=index";

        private string rentManageUrl = "http://www.wofang.com/index.php?g=user&m=hire&a=index";

        /// <summary>
        /// Shared form state. LoginProc replaces it with a bare login page, PostHouseData with the
        /// parsed listing form, and SubmitPost posts whichever one is current, so the listing form
        /// must be built before SubmitPost runs.
        /// </summary>
        private HousePostWebPage curPage = null;

        private string Tag = "WoFangPost.";

        /// <summary>
        /// Extra request headers that mark a request as XMLHttpRequest. They are sent with the
        /// login post and the district lookup, but not with the final form upload.
        /// </summary>
        private Dictionary<string, string> dict = new Dictionary<string, string>();

        public WoFangPost()
            : base(Encoding.UTF8)
        {
            dict["X-Requested-With"] = "XMLHttpRequest";
        }

        protected override void LoginProc()
        {
            string url2 = GetContextUrl(loginUrl, "/index.php?g=User&m=Login&a=doLogin");
            // Downloads the login page with itself as referer before posting. The html variable is
            // then passed by ref, so afterwards it holds whatever PostForm writes back.
            string html = base.PostHelper.DownloadString(loginUrl, loginUrl);
            curPage = new HousePostWebPage();
            curPage.SetValue("userName", CurrentSiteUser.UserName);
            curPage.SetValue("password", CurrentSiteUser.Password);
            base.PostHelper.PostForm(url2, loginUrl, curPage, dict, ref html);
            html = CrawlHelper.ConvertUnionToGB2312(html);

            // Login succeeds only when the converted response contains a JSON status field equal
            // to 1. Any other body is turned into a user-facing message by GetErrorMsg.
            if (html.Contains("\"status\":1"))
            {
                base.LoginCallback(true, string.Empty);
            }
            else
            {
                this.LoginCallback(false, this.GetErrorMsg(html, "LoginProc:"));
            }
        }

        /// <summary>
        /// Pulls a readable error out of a login response by trying, in order, the JSON info value,
        /// the first span whose class contains f14, and the whole body if it is under 50
        /// characters. It falls back to StringResource.FormError. The body is logged on every call,
        /// including when a message is found.
        /// </summary>
        private string GetErrorMsg(string body, string tag)
        {
            string str = null;
            if (string.IsNullOrEmpty(str))
            {
                CrawlHelper.TrySubString(body, "info\":\"", "\"", ref str);
            }
            if (string.IsNullOrEmpty(str))
            {
                HtmlDocument document = HtmlDocument.Create(body);
                foreach (HtmlElement element in document.GetElementsByTagName("span"))
                {
                    if (CrawlHelper.ContainsString(element.CssClass, "f14"))
                    {
                        str = element.Text.Trim();
                        break;
                    }
                }
            }
            // A short body is taken as the message itself. For example, a 20-character plain-text
            // reply becomes the error shown to the user.
            if (string.IsNullOrEmpty(str) && (body.Length < 50))
            {
                str = body.Trim();
            }
            LogManager.Error("WoFangPost." + tag + body);
            if (string.IsNullOrEmpty(str))
            {
                str = StringResource.FormError;
            }
           
            return str;
        }

        /// <summary>
        /// Entry point after the user types a captcha. The callback is stored so SubmitPost can
        /// report whether the code was accepted, and the submit reuses the form already held in
        /// curPage.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            InputImageCodeCallbackHandler = callback;

            this.SubmitPost(imageCode);
        }

        /// <summary>
        /// Fetches a fresh captcha image from the site's verify endpoint, with the login page as
        /// referer.
        /// </summary>
        public override System.Drawing.Image ReGetImageCode()
        {
            string imgUrl = "http://www.wofang.com/index.php?g=user&m=register&a=verify";

            return PostHelper.GetImage(imgUrl, loginUrl);
        }

        /// <summary>
        /// Runs synchronously: the image is fetched on the calling thread and passed straight to
        /// the callback.
        /// </summary>
        public override void ReGetImageCode(Action<System.Drawing.Image> callback)
        {
            callback(this.ReGetImageCode());
        }

        /// <summary>
        /// Posts the filled form and decides the outcome. A null or empty imageCode leaves any
        /// existing yzm value unchanged, which is the path used when the form has no captcha.
        /// </summary>
        private void SubmitPost(string imageCode)
        {
            if (!string.IsNullOrEmpty(imageCode))
            {
                curPage.SetValue("yzm", imageCode);
            }

            // The target is the form's own action attribute, resolved against CurUrl, so a
            // relative action such as one starting with /index.php becomes an absolute URL.
            string url2 = curPage.Form.GetAttributeString("action", string.Empty);
            url2 = GetContextUrl(CurUrl, url2);

            // Blocks the calling thread for 12 seconds before the submit.
            Thread.Sleep(12000);
            string html = string.Empty;

            // Sent through UploadImages with no extra headers, so the X-Requested-With header in
            // dict is not included here.
            base.PostHelper.UploadImages(url2, CurUrl, this.curPage, null, ref html);

            if (!string.IsNullOrEmpty(html))
            {
                // The submit counts as successful only when the response body contains the literal
                // success text. Any other non-empty response goes to the error branch.
                if (html.Contains("成功"))
                {
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }

                    string houseUrl = null, dataRefId = null;

                    // The new listing's id is not read from the submit response. Instead, the
                    // matching management list is downloaded and its first link of the form
                    // /fang/<digits>/ is taken.
                    string manageHouseUrl = (CurrentHouseData.DataType == HouseDataType.Sell) ? sellManageUrl : rentManageUrl;
                    html = base.PostHelper.DownloadString(manageHouseUrl);

                    HtmlDocument result = HtmlDocument.Create(html);
                    List<HtmlElement> list = result.GetElementsByTagName("a");
                    var regex = new Regex(@"\/fang\/\d{1,20}\/");
                    foreach (HtmlElement element in list)
                    {
                        var href = element.GetAttributeString("href", string.Empty);
                        if (regex.IsMatch(href))
                        {
                            houseUrl = HousePostBase.GetContextUrl(manageHouseUrl, href);
                            int index = houseUrl.LastIndexOf('/', houseUrl.Length - 3);
                            dataRefId = houseUrl.Substring(index+1, houseUrl.Length - index - 2);
                            break;
                        }
                    }

                    // If no matching link is found, houseUrl and dataRefId stay null but the item
                    // is still reported as posted.
                    this.ItemPostStop(HousePostStatus.Create(true, houseUrl, dataRefId));
                }
                else
                {
                    string msg = this.GetErrorMessage(html, "PostHouseData 2");
                    // A message containing the captcha keyword, with a pending callback, reports
                    // false and returns without moving on. The user can then enter a new code, and
                    // SubmitPost runs again on the same curPage.
                    if (msg.Contains("验证码") && InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(false, msg);
                        InputImageCodeCallbackHandler = null;

                        return;
                    }

                    // For any other failure, the captcha prompt is closed with true before
                    // PostNext records the message. Clearing the handler after each call means it
                    // fires at most once per prompt.
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }

                    this.PostNext(msg);
                }
            }
            else
            {
                // An empty response is reported as a network or service problem rather than a form
                // error.
                if (InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(true, string.Empty);
                    InputImageCodeCallbackHandler = null;
                }

                this.PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Extracts an error from a submit response: first the text of a single- or double-quoted
        /// JavaScript alert, then the raw body if it is under 40 characters, then the text of the
        /// first p element. The body is logged only when all of these come up empty and FormError
        /// is used.
        /// </summary>
        private string GetErrorMessage(string body, string flag)
        {
            string message = null;
            CrawlHelper.TrySubString(body, "alert('", "'", ref message);
            if (string.IsNullOrEmpty(message))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", ref message);
            }
            if (string.IsNullOrEmpty(message))
            {
                if (body.Length < 40)
                {
                    message = body;
                }
                else
                {
                   
                    HtmlDocument document = HtmlDocument.Create(body);
                    List<HtmlElement> list = document.GetElementsByTagName("p");
                    if (list.Count > 0)
                    {
                        message = list[0].Text.Trim();
                    }
                }
                if (string.IsNullOrEmpty(message))
                {
                    message = StringResource.FormError;
                    LogManager.Error("WoFangPost." + flag + ":" + body);
                }
                
            }
            return message;
        }

        /// <summary>
        /// Builds and fills the listing form, attaches photos, then either asks for a captcha or
        /// submits at once. A page without the title label is treated as a failure and the next
        /// item is processed.
        /// </summary>
        protected override void PostHouseData()
        {
            CurUrl = CurrentHouseData.DataType == HouseDataType.Sell ? sellUrl : rentUrl;
            string html = base.PostHelper.DownloadString(CurUrl, CurUrl);
            // The title label is used as the marker that the add form, not a login or error page,
            // was returned.
            if (html.Contains("房源标题："))
            {
                curPage = HousePostWebPage.Create(html);

                curPage.SetValue("contact", this.DisplayName);
                curPage.SetValue("tel", this.MobileNo);

                // Each li element inside the form is one labelled field. The label text, or the
                // li's own text when it has no label, selects which HouseData value is written
                // into its controls. Only the first matching branch runs for each li.
                foreach (HtmlElement li in curPage.Form.GetElementsByTagName("li"))
                {
                    string key = null;
                    List<HtmlElement> label = li.GetElementsByTagName("label");
                    if (label.Count > 0)
                    {
                        key = label[0].Text;
                    }
                    else
                    {
                        key = li.Text;
                    }

                    // Removes ASCII spaces, non-breaking spaces and ideographic spaces, so a label
                    // spaced out for layout still matches the compact keys below.
                    key = key.Replace(" ", "").Replace("\xa0", "").Replace("\u3000", "");
                    var elements = new List<HtmlElement>();
                    if (key.Contains("房源类型："))
                    {
                        elements = li.GetElementsByTagName("select");
                        this.curPage.SetSelectByText(elements[0], CurrentHouseData.SubTypeName, 0);
                    }
                    else if (key.Contains("房源标题："))
                    {
                        elements = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(elements[0], CurrentHouseData.Title);
                    }
                    else if (key.Contains("小区名称："))
                    {
                        elements = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(elements[0], CurrentHouseData.AreaName);
                    }
                    else if (key.Contains("区属板块："))
                    {
                        // Two-step district choice: the city is chosen in the first select, then
                        // its option value is sent as bid to an AJAX endpoint that returns the
                        // option list for the second select.
                        elements = li.GetElementsByTagName("select");
                        this.curPage.SetSelectByText(elements[0], HouseGlobal.CurrentUser.City, 0);

                        string regHtml = null, block = null;
                        base.PostHelper.DownloadString("http://www.wofang.com/index.php?g=User&m=Ajax&a=getCity&bid=" 
                            + curPage.GetFieldByHtmlElement(elements[0]).FieldValue,
                            CurUrl, dict, ref regHtml, ref block);
                        if (!string.IsNullOrEmpty(regHtml))
                        {
                            HtmlDocument bidhtml = HtmlDocument.Create(regHtml);
                            string value = string.Empty;
                            // The first option's value is kept as a default, and an option whose
                            // text contains Wymc replaces it. For example, if no option matches,
                            // the second select gets the first option's value.
                            foreach (var option in bidhtml.GetElementsByTagName("option"))
                            {
                                if (string.IsNullOrEmpty(value))
                                {
                                    value = option.GetAttributeString("value", string.Empty);
                                }

                                if (CrawlHelper.ContainsString(option.Text, CurrentHouseData.Wymc))
                                {
                                    value = option.GetAttributeString("value", string.Empty);
                                    break;
                                }
                            }

                            curPage.SetFieldValue(elements[1], value);
                        }
                    }
                    else if (key.Contains("小区地址："))
                    {
                        elements = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(elements[0], CurrentHouseData.Address);
                    }
                    else if (key.Contains("金：") || key.Contains("价："))
                    {
                        elements = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(elements[0], CurrentHouseData.Price.ToString());
                    }
                    else if (key.Contains("面积："))
                    {
                        elements = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(elements[0], CurrentHouseData.BuildArea.ToString());
                    }
                    else if (key.Contains("层："))
                    {
                        // The first select is set by the text 多层. The two inputs then take
                        // ProFloor and FloorNum, in that order.
                        elements = li.GetElementsByTagName("select");
                        curPage.SetSelectByText(elements[0], "多层", 1);

                        elements = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(elements[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                        curPage.SetFieldValue(elements[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                    }
                    else if (key.Contains("年代："))
                    {
                        // Two selects in this row take HouseAge (as text) and Jzjg, in that order.
                        elements = li.GetElementsByTagName("select");
                        curPage.SetSelectByText(elements[0], CurrentHouseData.HouseAge.ToString(), -1);
                        curPage.SetSelectByText(elements[1], CurrentHouseData.Jzjg, 1);

                    }
                    else if (key.Contains("属："))
                    {
                        elements = li.GetElementsByTagName("select");
                        curPage.SetSelectByText(elements[0], "商品房", 1);
                    }
                    else if (key.Contains("装修程度："))
                    {
                        elements = li.GetElementsByTagName("input");
                        curPage.SelectRadioByNextText(elements[0], CurrentHouseData.ShortGanjiFitmentType, 1);
                    }
                    else if (key.Contains("向："))
                    {
                        elements = li.GetElementsByTagName("select");
                        curPage.SetSelectByText(elements[0], CurrentHouseData.ShortHouseOri, 1);
                    }
                    else if (key.Contains("型："))
                    {
                        elements = li.GetElementsByTagName("select");
                        var ht = CurrentHouseData.HouseType;
                        curPage.SetSelectByValue(elements[0], ht.RoomCount.ToString(), 1);
                        curPage.SetSelectByValue(elements[1], ht.OfficeCount.ToString(), 1);
                        curPage.SetSelectByValue(elements[2], ht.ToiletCount.ToString(), 1);
                        // A kitchen count of 0 is submitted as 1.
                        int c = ht.CookroomCount;
                        if (c == 0) c = 1;
                        curPage.SetSelectByValue(elements[3], c.ToString(), 1);
                        // Balconies are raised from 0 to 1 only for homes with more than one room.
                        // For example, 3 rooms and 0 balconies submits 1, while 1 room and 0
                        // balconies submits 0.
                        int b = ht.BalconyCount;
                        if (b == 0 && ht.RoomCount > 1) b = 1;
                        curPage.SetSelectByValue(elements[4], b.ToString(), 1);
                    }
                    else if (key.Contains("设施："))
                    {
                        // Checkboxes are ticked from the rent facility list, plus the office or
                        // shop service list when the subtype is office building or shop.
                        elements = li.GetElementsByTagName("input");
                        curPage.SelectedCheckboxByNextText(elements[0], CurrentHouseData.RentData.HouseHave);

                        if (CurrentHouseData.SubType == HouseDataSubType.OfficeBuilding)
                        {
                            curPage.SelectedCheckboxByNextText(elements[0], CurrentHouseData.OfficeData.BaseService);
                        }
                        else if (CurrentHouseData.SubType == HouseDataSubType.Shop)
                        {
                            curPage.SelectedCheckboxByNextText(elements[0], CurrentHouseData.ShopData.BaseService);
                        }
                    }
                    else if (key.Contains("售价：") || key.Contains("金："))
                    {
                        elements = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(elements[0], CurrentHouseData.Price.ToString());
                    }
                    else if (key.Contains("出租状态："))
                    {
                        elements = li.GetElementsByTagName("input");
                        curPage.SelectRadioByNextText(elements[0], "出租中", -1);
                    }
                    else if (key.Contains("出售状态："))
                    {
                        elements = li.GetElementsByTagName("input");
                        curPage.SelectRadioByNextText(elements[0], "出售中", -1);
                    }
                    else if (key.Contains("描述："))
                    {
                        // The description is composed from area, subtype, estate name and facility
                        // lines, followed by the plain text of this.Content.
                        elements = li.GetElementsByTagName("textarea");
                        if (elements.Count > 0)
                        {
                            HouseData hd = CurrentHouseData;
                            var content = new StringBuilder();
                            content.AppendLine("区域：" + hd.Wymc + " " + hd.CommName);
                            content.AppendLine("楼型：" + hd.SubTypeName);
                            content.AppendLine("楼盘名称：" + hd.AreaName);
                            content.AppendLine("周边设施：" + string.Join(",", hd.RentData.HouseHave.ToArray()));

                            // <br> and <p> become line breaks and </p> is dropped before the inner
                            // text is extracted, so paragraph breaks in the HTML content survive
                            // as separate lines.
                            var rex = new Regex("<br>|<p>", RegexOptions.IgnoreCase);
                            string html2_ = rex.Replace(this.Content, "\r\n");
                            var rex2 = new Regex("</p>", RegexOptions.IgnoreCase);
                            html2_ = rex2.Replace(html2_, string.Empty);
                            html2_ = HouseHelper.Instance.GetInnerText(html2_).Trim();
                            content.AppendLine(html2_);

                            curPage.SetFieldValue(elements[0], content.ToString());
                        }
                    }
                }

                // At most the first 8 images are uploaded.
                List<HouseImage> imageList = CurrentHouseData.AllImages;

                if (imageList.Count > 8)
                {
                    imageList = imageList.GetRange(0, 8);
                }

                // The upload endpoint reuses the m parameter of CurUrl, so sale and rent forms
                // upload to their own module.
                string uploadImageUrl = "http://www.wofang.com/index.php?g=user&m=" + HouseHelper.Instance.GetUrlParamByName(CurUrl, "m") + "&a=uploadify";
                var dictParam = new Dictionary<string, string>();
                foreach (HouseImage imageInfo in imageList)
                {
                    dictParam["info"] = "上传";
                    string imageId = base.UploadImage(imageInfo, dictParam, null, uploadImageUrl, CurUrl, "userfile", "image/pjpeg");

                    // A result that is non-empty and under 50 characters is taken as an image id.
                    // Anything longer is skipped and not added to the form.
                    if (!string.IsNullOrEmpty(imageId) && imageId.Length < 50)
                    {
                        curPage.AddField(new TextField("pictures[]", imageId));
                        curPage.AddField(new TextField("picname[]", imageInfo.Title));
                        // The first accepted image id becomes the icon unless the form already has
                        // a non-empty icon value.
                        TextField iconField = curPage.GetFieldByName("icon");
                        if (iconField == null || string.IsNullOrEmpty(iconField.FieldValue))
                        {
                            this.curPage.SetValue("icon", imageId);
                        }
                        // Requests the uploaded image from the temporary image host. Any exception
                        // from this request is caught and ignored, so it never stops the post.
                        try
                        {
                            PostHelper.GetImage("http://temp.wofang.com/temp_images/" + imageId, CurUrl);
                        }
                        catch
                        {
                        }
                    }
                }

                // The form's yzm field signals a captcha. Posting then waits for
                // InputImageCodeCallback, and this method returns without submitting.
                TextField yzmField = curPage.GetFieldByName("yzm");
                if (yzmField != null)
                {
                    var arg = new InputImageCodeArgs(this, ReGetImageCode(),"请输入发布验证码");
                    this.UserInputImageCode(arg);

                    return;
                }

                this.SubmitPost(null);
            }
            else
            {
                // Logs the unexpected page and uses a double-quoted alert text from it as the
                // message when one is present.
                LogManager.Error("WoFangPost.PostHouseData:" + html);
                string msg = null;
                CrawlHelper.TrySubString(html, "alert(\"", "\"", ref msg);
                if (string.IsNullOrEmpty(msg))
                {
                    msg = StringResource.FormError;
                }

                this.PostNext(msg);
            }
        }

        /// <summary>
        /// Posts the stored listing id to the sale or hire refresh endpoint. Success is reported
        /// whatever the response contains.
        /// </summary>
        protected override void RefreshHouseData()
        {
            string url = (CurrentHouseData.DataType == HouseDataType.Sell) ?
                "http://www.wofang.com/index.php?g=User&m=Sale&a=refresh"
                : "http://www.wofang.com/index.php?g=User&m=Hire&a=refresh";

            var mfpage = new HousePostWebPage();
            mfpage.SetValue("id", this.CurDataRefId);
            string html = null;
            base.PostHelper.PostForm(url, CurUrl, mfpage, null, ref html);

            this.ItemPostStop(HousePostStatus.Create(true, string.Empty, string.Empty));
        }

        /// <summary>
        /// Requests the delete URL for the stored id, with a model parameter chosen by data type.
        /// It returns true without inspecting the response.
        /// </summary>
        protected override bool RemoteDeleteHouseData()
        {
            string url = (CurrentHouseData.DataType == HouseDataType.Sell) ?
                "http://www.wofang.com/index.php?g=user&m=sale&a=delete&id=" + this.CurDataRefId + "&model=SaleHouse"
                : "http://www.wofang.com/index.php?g=user&m=sale&a=delete&id=" + this.CurDataRefId + "&model=HireHouse";
            base.PostHelper.DownloadString(url, url);
            return true;
        }

        /// <summary>
        /// Deletes remotely, then always reports the item as finished successfully.
        /// </summary>
        protected override void DeleteHouseData()
        {
            this.RemoteDeleteHouseData();
            this.ItemPostStop(HousePostStatus.Create(true, string.Empty, string.Empty));
        }

        /// <summary>
        /// 检查登录状态是否有效
        /// </summary>
        /// <returns>是否有效</returns>
        public override bool CheckLogin()
        {
            // Delegates to the base check, passing the sale add-form URL and the title label that
            // PostHouseData also uses to recognise that form.
            return base.CheckLogin(sellUrl, "房源标题：");
        }
    }
}
