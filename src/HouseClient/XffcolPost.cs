/*
 * Drives a house-listing site through the shared posting base: login downloads the login form,
 * fills user name and password, and when the form has a captcha field waits for the user's image
 * code before submitting. On a recognised success page it copies response cookies onto the listing
 * host's domain, follows any script redirect and reports through LoginCallback. Posting downloads
 * the add page, walks the rows of the form at index 1 matching each row's label to a house-data
 * value, uploads up to four images, waits and submits, then reads the user's list page for the new
 * item's link and id. curPage is shared: LoginProc or PostHouseData must set it before SubmitLogin
 * or UploadImages use it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using Openlab.Utils.Html;
using System.Collections;
using System.Net;

namespace HouseClient { 
    public class XffcolPost : HousePostBase {
        /// <summary>
        /// Prefix for error log entries written by GetErrorMessage; the caller's flag and the full
        /// response body follow it.
        /// </summary>
        private string Tag = "XffcolPost.";

        /// <summary>
        /// Every request made through the base helpers for this site uses UTF-8.
        /// </summary>
        public XffcolPost()
            : base(Encoding.UTF8)
        {

        }

        #region 登录

        private string loginUrl = "http://2sf.xffcol.com/user/login.html";
        /// <summary>
        /// The form being filled; LoginProc sets it, SubmitLogin reuses it on each captcha retry,
        /// and PostHouseData replaces it with the listing form.
        /// </summary>
        private HousePostWebPage curPage = null;

        protected override void LoginProc()
        {
            // The login URL is both target and referer; an empty body is treated as a network
            // failure and reported without building a form.
            string body = PostHelper.DownloadString(loginUrl, loginUrl);
            if (string.IsNullOrEmpty(body))
            {
                LoginCallback( false, "请确认网络连接是否正确，并且检查服务是否打开");
                return;
            }
            curPage = HousePostWebPage.Create(body);
            curPage.SetValue("uernm", CurrentSiteUser.UserName);
            curPage.SetValue("paswd", CurrentSiteUser.Password);

            // A "ckcod" field means the form wants a captcha, so login pauses here; the user's
            // answer later arrives through InputImageCodeCallback, which submits. Returning keeps
            // the form from being posted without the code.
            TextField image = curPage.GetFieldByName("ckcod");
            if (image != null)
            {
                UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
                return;
            }
            // No captcha: an empty code is passed, and SubmitLogin then leaves the form's fields
            // as they are.
            SubmitLogin(string.Empty);
        }

        /// <summary>
        /// The add-listing page; also the URL GetCookie looks cookies up against and the page
        /// CheckLogin tests.
        /// </summary>
        private string sellUrl = "http://2sf.xffcol.com/user/fangyuan_per.php?ac=add";
        /// <summary>
        /// Reads the Set-Cookie header of the last response, which must still be the login POST, so
        /// it has to run before any further request. A cookie with no same-named match visible for
        /// sellUrl is added for path "/" on the dotted parent domain so every subdomain sends it;
        /// an existing one only has its value overwritten.
        /// </summary>
        private void GetCookie()
        {
            CookieCollection cookies = PostHelper.GetCookiesFromReponseHeadEx(PostHelper.BrowseModel.Response.Headers["Set-Cookie"], PostHelper.BrowseModel.Response.ResponseUri.Host);
            foreach (Cookie cookie in cookies)
            {
                Cookie sCookie = PostHelper.FindCookie(sellUrl, cookie.Name);
                if (sCookie == null)
                {
                    var newC = new Cookie(cookie.Name, cookie.Value, "/", ".xffcol.com");
                    PostHelper.SetCookie(newC);
                    continue;
                }

                sCookie.Value = cookie.Value;
            }
        }
        
        /// <summary>
        /// Reached directly from LoginProc or from InputImageCodeCallback after the user typed a
        /// code. Success is judged only by the body containing either the welcome text or the
        /// user-page path.
        /// </summary>
        private void SubmitLogin(string imageCode)
        {
            if (!string.IsNullOrEmpty(imageCode))
            {
                curPage.SetValue("ckcod", imageCode);
            }

            string body = string.Empty;
            string posturl = curPage.Form.GetAttributeString("action", string.Empty);
            // The form's action is resolved against the login URL, so relative actions post to the
            // right host.
            posturl = GetContextUrl(loginUrl, posturl);
            PostHelper.PostForm(posturl, loginUrl, curPage, null, ref body);

            if (body.Contains("欢迎您：") || body.Contains("/user/per.php"))
            {
                GetCookie();
                // The handler is set only when the call came through InputImageCodeCallback; it is
                // cleared after one use so a later login does not report to a stale callback.
                if (InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(true, string.Empty);
                    InputImageCodeCallbackHandler = null;
                }

                string newUrl = string.Empty;
                // When the success page sets parent.location.href by script, that target is
                // fetched before success is reported; its body is discarded.
                if (CrawlHelper.TrySubString(body, "parent.location.href=\"", "\"", ref newUrl))
                {
                    newUrl = GetContextUrl(loginUrl, newUrl);
                    PostHelper.DownloadString(newUrl, newUrl);
                }
                LoginCallback(true, string.Empty);
            }
            else
            {
                string errDesc = GetErrorMessage(body, "LoginProc");
                // For a captcha error raised after the user's input, only the captcha callback
                // hears of it and LoginCallback is not called, leaving the retry to the user.
                // Without such a callback a fresh image is requested instead.
                if (errDesc.Contains("验证码"))
                {
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(false, errDesc);
                        InputImageCodeCallbackHandler = null;
                        return;
                    }

                    UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
                    return;
                }

                // Any other failure tells the captcha callback the code step passed, then reports
                // the real error through LoginCallback.
                if (InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(true, string.Empty);
                    InputImageCodeCallbackHandler = null;
                }
                LoginCallback(false, errDesc);
            }
        }

        public override Image ReGetImageCode()
        {
            string imurl= "http://2sf.xffcol.com/codeimg.php?web=";
            return PostHelper.GetImage(imurl, imurl, null);
        }

        /// <summary>
        /// Runs synchronously: the callback receives the downloaded image before this method
        /// returns.
        /// </summary>
        public override void ReGetImageCode(Action<Image> callback)
        {
            callback(ReGetImageCode());
        }

        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            // Stored before submitting so SubmitLogin can report the captcha outcome to this
            // caller.
            InputImageCodeCallbackHandler = callback;
            SubmitLogin(imageCode);
        }

        /// <summary>
        /// Tries sources in order and keeps the first non-empty one: the text of the element with
        /// id "errormsg", text inside alert('...'), alert("..."), .itMsg("..."), the whole body
        /// when shorter than 50 characters, the first li with class "ab", then the first div's
        /// first p or its own text minus a heading phrase, and finally StringResource.FormError.
        /// For "&lt;script&gt;alert('x')&lt;/script&gt;" the result is "x". The body is logged
        /// before any of the fallbacks.
        /// </summary>
        private string GetErrorMessage(string body, string flag)
        {
            string errMessage = null;
            HtmlDocument doc = HtmlDocument.Create(body);
            HtmlElement element = doc.GetElementById("errormsg");
            if (element != null)
            {
                errMessage = element.Text.Trim();
            }
            LogManager.Error(Tag + flag + ":" + body);

            if (string.IsNullOrEmpty(errMessage))
            {
                CrawlHelper.TrySubString(body, "alert('", "'", ref errMessage);
            }

            if (string.IsNullOrEmpty(errMessage))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", ref errMessage);
            }

            if (string.IsNullOrEmpty(errMessage))
            {
                CrawlHelper.TrySubString(body, ".itMsg(\"", "\"", ref errMessage);
            }

            if (string.IsNullOrEmpty(errMessage))
            {
                if (body.Length < 50)
                {
                    errMessage = body;
                }
                else
                {
                    if (string.IsNullOrEmpty(errMessage))
                    {
                        foreach (HtmlElement element1 in doc.GetElementsByTagName("li"))
                        {
                            if (element1.CssClass == "ab")
                            {
                                errMessage = element1.Text;
                                break;
                            }
                        }
                    }

                    if (string.IsNullOrEmpty(errMessage))
                    {
                        List<HtmlElement> elements = doc.GetElementsByTagName("div");
                        // Only the first div is examined; break leaves after it whether or not its
                        // text was empty, in which case FormError is used.
                        foreach (HtmlElement element1 in elements)
                        {
                            List<HtmlElement> plist = element1.GetElementsByTagName("p");
                            if (plist.Count > 0)
                            {
                                errMessage = plist[0].Text.Trim();
                            }
                            else
                            {
                                errMessage = element1.Text.Trim().Replace("系统消息", "");
                            }
                            break;
                        }


                        if (string.IsNullOrEmpty(errMessage))
                        {
                            errMessage = StringResource.FormError;
                        }
                    }
                }
            }
            return errMessage;
        }

        /// <summary>
        /// Takes the text between the brackets of a script call and splits it into arguments on the
        /// quote character dot and on commas; empty or null input returns null. For "f('a','b')"
        /// with a single quote, temp is "'a','b'" and the loop yields "a" then "b". For "f(1, 'x')"
        /// the unquoted 1 is cut at the comma and trimmed, giving "1" then "x".
        /// </summary>
        private string[] ParseJsParam(string jsParam, char dot)
        {
            List<string> strs = null;
            if (!string.IsNullOrEmpty(jsParam))
            {
                string temp = null;
                CrawlHelper.TrySubString2(jsParam, "(", ")", ref temp);
                strs = new List<string>(4);
                int pos = 0, start = 0, subLoc = 0;
                while (true)
                {
                    if (pos == 0)
                    {
                        pos = temp.IndexOf(dot);
                        subLoc = temp.IndexOf(',');
                    }
                    else if (pos > 0)
                    {
                        start = pos;
                        pos = temp.IndexOf(dot, start);
                        subLoc = temp.IndexOf(',', start);
                        // A comma found after the last quote is skipped when only whitespace
                        // surrounds it, so the next pass starts from the quote opening the
                        // following argument.
                        if (pos > subLoc)
                        {
                            if (string.IsNullOrEmpty(temp.Substring(subLoc + 1, pos - subLoc - 1).Trim())
                                && string.IsNullOrEmpty(temp.Substring(start, subLoc - start).Trim()))
                            {
                                subLoc = pos;
                            }
                        }
                    }
                    if (subLoc < pos && subLoc > start)
                    {
                        strs.Add(temp.Substring(start, subLoc - start).Trim());
                        pos = subLoc + 1;
                    }
                    else
                    {
                        if (pos == -1)
                        {
                            if (subLoc > -1)
                            {
                                subLoc++;
                                if (temp.Length > subLoc)
                                {
                                    strs.Add(temp.Substring(subLoc));
                                }
                            }
                            break;
                        }
                        // pos points at an opening quote; the value runs to the next quote, and
                        // pos moves past the closing one.
                        pos++;
                        if (pos < temp.Length)
                        {
                            start = temp.IndexOf(dot, pos);
                            if (start == -1)
                            {
                                strs.Add(temp.Substring(pos));
                                break;
                            }
                            else
                            {
                                strs.Add(temp.Substring(pos, start - pos));
                                pos = start + 1;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            if (strs == null)
            {
                return null;
            }
            return strs.ToArray();
        }
        
        #endregion

        protected override bool RemoteDeleteHouseData()
        {
            // Deletion is a plain GET carrying CurDataRefId; the response is not inspected and
            // true is returned regardless.
            string del_url = "http://2sf.xffcol.com/user/fangyuan_per.php?ac=del&id=" + CurDataRefId;
            PostHelper.DownloadString(del_url, del_url);
            return true;
        }

        protected override void DeleteHouseData()
        {
            RemoteDeleteHouseData();
            // The stop status reports success with an empty URL and id.
            ItemPostStop(HousePostStatus.Create(true, string.Empty, string.Empty));
        }

        #region 发布

        public override bool CheckLogin()
        {
            // Passes the add page and the title label text to the base check.
            return CheckLogin(sellUrl, "标题：");
        }

        protected override void PostHouseData()
        {
            // CurUrl is set first because it serves as referer, as the base for the action URL and
            // as the base for the upload URL in UploadImages.
            CurUrl = sellUrl;
            string gotoBody = PostHelper.DownloadString(CurUrl, CurUrl);
            if (string.IsNullOrEmpty(gotoBody))
            {
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
                return;
            }

            // Without the info-type label the page is not the add form, so whatever message it
            // carries is passed to PostNext.
            if (!gotoBody.Contains("信息类型"))
            {
                string errDesc = GetErrorMessage(gotoBody, "PostHouseData");
                PostNext(errDesc);
                return;
            }

            string formHtml = HousePostWebPage.GetFormHtmlByIndex(gotoBody, 1);
            curPage = HousePostWebPage.Create(formHtml);
            // Carries the region select's value to the community row; if that row comes before the
            // region row, the lookup runs with an empty value.
            string fylx = string.Empty;
            foreach (HtmlElement element in curPage.Form.GetElementsByTagName("tr"))
            {
                string tdText = null;
                List<HtmlElement> thList = element.GetElementsByTagName("th");
                if (thList.Count > 0)
                    tdText = thList[0].Text;
                else
                    tdText = element.Text;
                // Ordinary, no-break and ideographic spaces are stripped so padded labels still
                // match. For each row only the first matching branch below runs, so the order of
                // these tests matters.
                tdText = tdText.Replace(" ", "").Replace("\u00A0", "").Replace("\u3000", "");

                if (tdText.Contains("信息类型"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    // Picks the radio whose following text is the sell or rent label, according to
                    // the data type.
                    curPage.SelectRadioByNextText(inputs[0],
                                                  CurrentHouseData.DataType == HouseDataType.Sell ? "出售" : "出租", 0);
                }
                else if (tdText.Contains("标题："))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.Title);
                }
                else if (tdText.Contains("区域"))
                {
                    List<HtmlElement> selects = element.GetElementsByTagName("select");
                    curPage.SetSelectByText(selects[0], CurrentHouseData.Wymc, 0);
                    fylx = curPage.GetFieldByHtmlElement(selects[0]).FieldValue;
                }
                else if (tdText.Contains("小区"))
                {
                    List<HtmlElement> selects = element.GetElementsByTagName("select");
                    
                    // Fetches the community list for the chosen region as a JSON array of objects
                    // with id and name. The first id is the default, and the first name containing
                    // AreaName replaces it. For [{5,"A"},{9,"B Garden"}] with AreaName "B", fl is
                    // 9; with no match it is 5; an empty or non-array reply leaves fl empty.
                    string url = GetContextUrl(CurUrl, "/user/fangyuan_per.php?ac=getmct&fl="+fylx);
                    string json_str = PostHelper.DownloadString(url, url);

                    ArrayList al = JSON.JsonDecode(json_str.Trim()) as ArrayList;
                    if (al == null)
                    {
                        al = new ArrayList();
                    }
                    string fl = string.Empty;
                    foreach (var obj in al)
                    {
                        Hashtable hso = obj as Hashtable;
                        string id = hso["id"].ToString();
                        string name = hso["name"].ToString();
                        if (string.IsNullOrEmpty(fl))
                        {
                            fl = id;
                        }
                        if (CrawlHelper.ContainsString(name, CurrentHouseData.AreaName))
                        {
                            fl = id;
                            break;
                        }
                    }
                    
                    curPage.SetFieldValue(selects[0], fl);
                }
                else if (tdText.Contains("房屋关键词"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    // The keyword box "fwgjc" is ticked only for houses over five years; otherwise
                    // it stays as the page set it.
                    if (CurrentHouseData.IsOverFiveYear)
                    {
                        curPage.GetFieldByName("fwgjc").Checked = true;
                    }
                }
                else if (tdText.Contains("建筑面积"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.BuildArea.ToString());
                }
                else if (tdText.Contains("房型"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("select");
                    if (inputs.Count > 0)
                    {
                        // Only when the row has a select: the room label from GetHouseType picks
                        // the option, and the row's first input gets HouseAge.
                        curPage.SetSelectByText(inputs[0], GetHouseType(), 1);
                        inputs = element.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseAge.ToString());
                    }
                }
                else if (tdText.Contains("建筑类别"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.Jzjg);
                    // This row holds two inputs, filled in page order: structure first, then the
                    // second value.
                    curPage.SetFieldValue(inputs[1], CurrentHouseData.Jyxz);
                }
                else if (tdText.Contains("房屋朝向"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseOri);
                    // The orientation row also holds the price input as its second field.
                    curPage.SetFieldValue(inputs[1], CurrentHouseData.Price.ToString());
                }
                else if (tdText.Contains("首付"))
                {
                    if (CurrentHouseData.DataType == HouseDataType.Sell)
                    {
                        List<HtmlElement> inputs = element.GetElementsByTagName("input");
                        // The down payment is 30% of Price truncated to an integer; Price 100
                        // gives "30". Rentals leave both fields untouched.
                        curPage.SetFieldValue(inputs[0], ((int)( CurrentHouseData.Price * 0.3)).ToString());
                        double fs = CurrentHouseData.Price * 0.7 * 10000;
                        // The monthly figure is the loan (70% of Price, scaled by 10,000) times
                        // ratio() over 240 months. For Price 100, fs is 700000, ratio() is about
                        // 1.796, so the payment comes to roughly 5240 after truncation.
                        int manth = (int)(fs * ratio() / 240.0);
                        curPage.SetFieldValue(inputs[1], manth.ToString());
                    }
                }
                else if (tdText.Contains("楼高"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseFloor.FloorNum.ToString());
                    curPage.SetFieldValue(inputs[1], CurrentHouseData.HouseFloor.ProFloor.ToString());
                }
                else if (tdText.Contains("具体位置"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.Address);
                }
                else if (tdText.Contains("装修情况"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.FitmentType);
                }
                else if (tdText.Contains("设施情况"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("textarea");
                    curPage.SetFieldValue(inputs[0], CurrentHouseData.RentData.HouseHaveString);
                }
                else if (tdText.Contains("信息备注"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("textarea");
                    // The remark is cut to 100 characters by CrawlHelper.SubString.
                    curPage.SetFieldValue(inputs[0], CrawlHelper.SubString(CurrentHouseData.ContentText, 100));
                }
                else if (tdText.Contains("姓名"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], DisplayName);
                }
                else if (tdText.Contains("联系电话"))
                {
                    List<HtmlElement> inputs = element.GetElementsByTagName("input");
                    curPage.SetFieldValue(inputs[0], MobileNo);
                }
            }

            // Name and telephone are also set by field name after the loop, so they are filled
            // even when no row label matched.
            curPage.SetValue("name", DisplayName);
            curPage.SetValue("tel", MobileNo);

            // Uploads run before the post because each successful one writes a picture path into a
            // tp field of curPage.
            UploadImages(gotoBody);

            string postUrl = curPage.Form.GetAttributeString("action", string.Empty);
            // An action beginning with "?" is a query on the current page: it is appended to
            // CurUrl, replacing any existing query. With CurUrl ending "fangyuan_per.php?ac=add"
            // and action "?ac=save", the post goes to "fangyuan_per.php?ac=save".
            if (postUrl.StartsWith("?"))
            {
                if(!CurUrl.Contains("?"))
                    postUrl = CurUrl + postUrl;
                else
                    postUrl = CurUrl.Substring(0, CurUrl.IndexOf('?')) + postUrl;
            }
            else
            {
                postUrl = GetContextUrl(CurUrl, postUrl);
            }
            // The thread is blocked for 12 seconds before the form is posted.
            System.Threading.Thread.Sleep(1000 * 12);
            // The Submit field is removed so the form is posted without it.
            curPage.Remove("Submit");
            PostHelper.PostForm(postUrl, CurUrl, curPage, null, ref gotoBody);
            // Success is judged only by the reply containing the success text. The list page is
            // then read and the first link containing "/html/" supplies the item URL and, via
            // HouseIdHelper, its id; with no such link both stay null but success is still
            // reported.
            if (gotoBody.Contains("成功"))
            {
                string newUrl = null, dataRefId = null;

                CurUrl = "http://2sf.xffcol.com/user/fangyuan_per.php?ac=list";
                gotoBody = PostHelper.DownloadString(CurUrl, CurUrl);
                HtmlDocument doc = HtmlDocument.Create(gotoBody);
                foreach (HtmlElement element in doc.GetElementsByTagName("a"))
                {
                    string link = element.GetAttributeString("href", string.Empty);
                    if (link.Contains("/html/"))
                    {
                        newUrl = GetContextUrl(CurUrl, link);
                        dataRefId = HouseIdHelper.Substring(link, '/', '.');
                        break;
                    }
                }
                ItemPostStop(HousePostStatus.Create(true, newUrl, dataRefId));
            }
            else
            {
                string errDesc = GetErrorMessage(gotoBody, "PostHouseData 2");
                PostNext(errDesc);
            }
        }

        private void UploadImages(string body)
        {
            // At most the first four images are sent.
            List<HouseImage> imgs = CurrentHouseData.AllImages;
            if (imgs.Count > 4)
            {
                imgs = imgs.GetRange(0, 4);
            }
            string vKey = string.Empty;
            // The upload key is read from the add page between "uKey=" and the next "&"; if
            // absent, vKey stays empty and is sent as such.
            CrawlHelper.TrySubString(body, "uKey=", "&", ref vKey);
            string posturl = GetContextUrl(CurUrl, "/SimUpload/?uKey=" + vKey + "&t=newhouse&fsInpt=tp1&fsImg=tp_1&w=140&h=105");

            int ni = 1;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param["k"] = vKey;
            param["t"] = "newhouse";
            param["w"] = "140";
            param["h"] = "105";
            param["inpt"] = "tp1";
            param["img"] = "tp_1";
            param["submit"] = "上传";
            foreach (HouseImage hi in imgs)
            {
                // Every upload sends the same parameters, including the tp1 and tp_1 targets; only
                // the file changes.
                string result = UploadImage(hi, param, null, posturl, CurUrl, "filedata", "image/jpeg");
                string fileName = null;
                // The saved path is read from the reply's script text after '").val("'. It keeps
                // only what follows the last ".." when that is not at the start, and "\/" becomes
                // "/". For "x/..\/up\/a.jpg" the stored value is "/up/a.jpg".
                if (CrawlHelper.TrySubString(result, "\").val(\"", "\"", ref fileName))
                {
                    if (fileName.LastIndexOf("..") > 0)
                    {
                        fileName = fileName.Substring(fileName.LastIndexOf("..") + 2);
                    }
                    curPage.SetValue("tp" + ni, fileName.Replace("\\/", "/"));
                    // ni advances only on a parsed reply, so filled fields stay consecutive from
                    // tp1 even if an upload fails.
                    ni++;
                }
            }
        }

        #endregion

        #region 辅助方法
        private double ratio()
        {
            // n matches the 240 divisor in PostHouseData, so the two cancel and the monthly figure
            // there is just the loan times the amortization factor.
            double n = 240;
            double s = 1 + 0.005458333333333333;
            // The result is n times the amortization factor (s - 1) * s^n / (s^n - 1), about 1.796.
            double sn = power(s, n);
            double rate = n * (s - 1) * sn / (sn - 1);
            return rate;
        }

        /// <summary>
        /// s to the n; n of 0 or less returns 1.
        /// </summary>
        private double power(double s, double n)
        {
            double r = 1;
            // The loop runs once per whole step below n; for n of 240 that is 240 multiplications.
            for (int i = 0; i < n; i++)
            {
                r = r * s;
            }
            return r;
        }

        /// <summary>
        /// Builds the room label that selects the room-type option; only the Normal subtype is
        /// mapped, and others, as well as room counts below 1, return SubTypeName. Hall count is
        /// capped per room count, and zero halls give a rooms-only label for one to three rooms.
        /// Four or more rooms map to the four-room labels, with fewer than two halls read as one: 5
        /// rooms and 0 halls give "四室一厅".
        /// </summary>
        private string GetHouseType()
        {
            string value = CurrentHouseData.SubTypeName;
            HouseType type = CurrentHouseData.HouseType;
            if (CurrentHouseData.SubType == HouseDataSubType.Normal)
            {
                if (type.RoomCount == 1)
                {
                    if (type.OfficeCount == 0)
                    {
                        value = "一室";
                    }
                    else
                    {
                        value = "一室一厅";
                    }
                }
                else if (type.RoomCount == 2)
                {
                    if (type.OfficeCount < 1)
                    {
                        value = "二室";
                    }
                    else if (type.OfficeCount < 2)
                    {
                        value = "二室一厅";
                    }
                    else
                    {
                        value = "二室二厅";
                    }
                }
                else if (type.RoomCount == 3)
                {
                    if (type.OfficeCount < 1)
                    {
                        value = "三室";
                    }
                    else if (type.OfficeCount < 2)
                    {
                        value = "三室一厅";
                    }
                    else if (type.OfficeCount == 2)
                    {
                        value = "三室二厅";
                    }
                    else
                    {
                        value = "三室三厅";
                    }
                }
                else if (type.RoomCount >= 4)
                {
                    if (type.OfficeCount < 2)
                    {
                        value = "四室一厅";
                    }
                    else if (type.OfficeCount == 2)
                    {
                        value = "四室二厅";
                    }
                    else
                    {
                        value = "四室三厅";
                    }
                }
            }
            return value;
        }

        #endregion
    }

}
