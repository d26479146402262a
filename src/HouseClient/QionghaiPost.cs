/*
 * Automates logging in to a local classifieds site and publishing one sale or rental listing from
 * the current house data. LoginProc posts the account's credentials and reports the result through
 * LoginCallback. PostHouseData fetches the listing form for the house type, fills it row by row,
 * uploads up to six images and records the submit URL and any captcha field name. If a captcha
 * field exists, the user is asked for the code and InputImageCodeCallback later runs SubmitPost;
 * otherwise SubmitPost runs at once. The fields curPage, curImageName and submitUrl carry state
 * between these steps, so PostHouseData must run before SubmitPost.
 */
using System.Text;

using System.Drawing;

using System;
using Openlab.Utils.Html;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using System.IO;
using System.Threading;

namespace HouseClient
{
    public class QionghaiPost : HousePostBase
    {
        /// <summary>
        /// Used both as the page downloaded before login and as the referrer of the login post.
        /// </summary>
        string loginUrl = "http://www.qionghai.ccoo.cn/login/";
        string Tag = "QionghaiPost.";
        /// <summary>
        /// Form under construction. LoginProc, PostHouseData and SubmitPost each replace or fill
        /// it, so it only reflects the most recent step.
        /// </summary>
        HousePostWebPage curPage = null;

        string mainPostUrl = "http://www.qionghai.ccoo.cn/post/fabu/";

        /// <summary>
        /// Extra request headers. The constructor sets them, and only the login post uses them.
        /// </summary>
        Dictionary<string, string> header = new Dictionary<string, string>();

        /// <summary>
        /// Passes the GB2312 encoding to the base class so that pages and posted forms use that
        /// encoding.
        /// </summary>
        public QionghaiPost() :base( System.Text.Encoding.GetEncoding("gb2312"))
        {
            header["X-Requested-With"] = "XMLHttpRequest";
        }

        /// <summary>
        /// Downloads the login page first and then posts username and password to the login
        /// handler.
        /// </summary>
        protected override void LoginProc()
        {
            string body = PostHelper.DownloadString(loginUrl, loginUrl);

            string posturl = "http://www.qionghai.ccoo.cn/login/login.asp";

            curPage = new HousePostWebPage();
            curPage.SetValue("username", CurrentSiteUser.UserName);

            curPage.SetValue("password", CurrentSiteUser.Password);

            PostHelper.PostForm(posturl, loginUrl, curPage, header, ref body);

            // Login counts as successful whenever the response contains the character "1".
            // Otherwise the whole response body becomes the failure message.
            if (body.Contains(@"1"))
            {
                this.LoginCallback(true, string.Empty);
            }
            else
            {
                this.LoginCallback(false, body);
            }
        }

        /// <summary>
        /// Pulls a readable error out of a response. It tries, in order, the text of an alert with
        /// single quotes, an alert with double quotes, then a 'msg' JSON value. After that it takes
        /// the trimmed body itself if the body is under 50 characters. The body is always logged
        /// under the caller's tag. If nothing was found, a body under 200 characters is URL-decoded
        /// with the site encoding, and a longer one gives the generic form error.
        /// </summary>
        private string GetErrorMsg(string body, string tag)
        {
            string errorMsg = null;

            // errorMsg starts as null, so this first attempt always runs.
            if (string.IsNullOrEmpty(errorMsg)) CrawlHelper.TrySubString(body, "alert('", "'", ref errorMsg);
            if (string.IsNullOrEmpty(errorMsg)) CrawlHelper.TrySubString(body, "alert(\"", "\"", ref errorMsg);
            if (string.IsNullOrEmpty(errorMsg)) CrawlHelper.TrySubString(body, "'msg':'", "'", ref errorMsg);
            if (string.IsNullOrEmpty(errorMsg) && body.Length < 50) errorMsg = body.Trim();

            LogManager.Error(Tag + tag + body);

            if (string.IsNullOrEmpty(errorMsg))
            {
                if (body.Length < 200) errorMsg = HttpUtility.UrlDecode(body, PostHelper.HtmEncoding);
                else errorMsg = StringResource.FormError;
            }

            return errorMsg;
        }

        public override bool CheckLogin()
        {
            // The user counts as logged in when the publish page shows the logout link text.
            return base.CheckLogin(@"http://www.qionghai.ccoo.cn/post/fabu/", "退出");
        }

        #region 发布


        public override Image ReGetImageCode()
        {
            string url = @"http://www.qionghai.ccoo.cn/reg/verifycode.asp?t=0.4489141667727381";
            return base.PostHelper.GetImage(url, url, null);
        }

        /// <summary>
        /// Runs the download synchronously and passes the image straight to the callback.
        /// </summary>
        public override void ReGetImageCode(Action<Image> callback)
        {
            callback(ReGetImageCode());
        }

        /// <summary>
        /// The handler is stored before submitting. SubmitPost calls it once with the outcome and
        /// then clears it.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool,string> callback)
        {
            this.InputImageCodeCallbackHandler = callback;
            SubmitPost(imageCode);
        }

        /// <summary>
        /// Sends the filled form and sorts the reply into three outcomes: published, pending
        /// review, or error.
        /// </summary>
        private void SubmitPost(string imgCode)
        {
            Thread.Sleep(20000);

            // An empty code means the form had no captcha row, so no captcha field is set.
            if (!string.IsNullOrEmpty(imgCode))
                curPage.SetValue(this.curImageName, imgCode);

            // 发布

            string url = submitUrl;
            // submitUrl came from the form's script and may be relative, so it is resolved against
            // the page it was read from.
            url= GetContextUrl(this.CurUrl, url);
            string body = null;

            PostHelper.PostForm(url, this.CurUrl, curPage, null, ref body);

            Regex reg = new Regex(@"^\d+$");
            string postUrl = null;
            string userId = null;
            // An all-digit reply is taken as the new listing's number. The result page is then
            // downloaded from a path that uses "fwcs" for sales and "fwcz" for rentals. The number
            // is also kept as the userId of the status.
            if (reg.IsMatch(body.Trim()))
            {
                string tag = CurrentHouseData.DataType == HouseDataType.Sale ? "fwcs" : "fwcz";
                string url2 = @"http://www.qionghai.ccoo.cn/post/" + tag + @"/url/" + body.Trim() + @"/";
                userId = body.Trim();

                body = PostHelper.DownloadString(url2, url2);
            }

            // The result page has a "view this listing" link. Its href becomes the listing URL. If
            // no such anchor is found, postUrl stays null.
            if (body.Contains("查看此信息"))
            {
                if (this.InputImageCodeCallbackHandler != null)
                {
                    this.InputImageCodeCallbackHandler(true, string.Empty);
                    this.InputImageCodeCallbackHandler = null;
                }
                var doc = HtmlDocument.Create(body);
                foreach (HtmlElement m in doc.GetElementsByTagName("a"))
                {
                    if (CrawlHelper.ContainsString(m.Text, "查看此信息"))
                    {
                        postUrl = m.GetAttributeString("href", string.Empty);
                        break;
                    }
                }
                base.ItemPostStop(HousePostStatus.Create(true, postUrl, userId));
            }
            else if (body.Contains("正在审核中"))
            {
                // A page saying the listing is under review is passed to PostNext as a message,
                // not reported through ItemPostStop.
                PostNext("您的信息发布成功！正在审核中");
            }
            else
            {
                string errorMsg = GetErrorMsg(body, "SubmitPost:");
                // A captcha error reports false to the waiting prompt and does not call PostNext,
                // so the user can enter a new code and retry. Any other error closes the prompt
                // with true and moves on through PostNext.
                if (errorMsg.Contains("验证码") && this.InputImageCodeCallbackHandler != null)
                {
                    this.InputImageCodeCallbackHandler(false, errorMsg);
                    this.InputImageCodeCallbackHandler = null;
                }
                else
                {
                    if (this.InputImageCodeCallbackHandler != null)
                    {
                        this.InputImageCodeCallbackHandler(true, string.Empty);
                        this.InputImageCodeCallbackHandler = null;
                    }
                    PostNext(errorMsg);
                }
            }
        }

        /// <summary>
        /// Form field name of the captcha input. It stays null when the form has no captcha row.
        /// </summary>
        string curImageName = null;
        /// <summary>
        /// Submit URL scraped from the form's script in PostHouseData.
        /// </summary>
        string submitUrl = null;

        /// <summary>
        /// Builds and fills the listing form. It publishes directly, or hands off to the captcha
        /// prompt.
        /// </summary>
        protected override void PostHouseData()
        {
            curImageName = null;

            // Category code sent as ids2. Sale gives 1 and rent gives 2; villas give 3 for sale
            // and 4 for rent; the Other subtype gives 5 for either.
            string isNew = CurrentHouseData.DataType == HouseDataType.Sale ? "1" : "2";
            string isElevator = "0";



            if (CurrentHouseData.SubType == HouseDataSubType.Villa)
            {
                isNew = CurrentHouseData.DataType == HouseDataType.Sale ? "3" : "4";
            }
            else if (CurrentHouseData.SubType == HouseDataSubType.Other)
            {
                isNew = "5";
            }

            curPage = new HousePostWebPage();

            curPage.SetValue("ids1", "fw");
            curPage.SetValue("ids2", isNew);

            curPage.SetValue("ids3", isElevator);
            curPage.SetValue("ids4", "0");

            string body = null;

            // This post returns the HTML of the form for the chosen category.
            PostHelper.PostForm("http://www.qionghai.ccoo.cn/post/fabu/ajax_form.asp", mainPostUrl, curPage, null, ref body);

            // Later steps use this as the referrer, the base for resolving submitUrl, and the
            // upload referrer.
            base.CurUrl = mainPostUrl;

            string initUrl = null;
            string userId = null;
            // The reply is treated as a form only if it contains the end of the title label.
            // Otherwise it is handled as an error.
            if (body.Contains("题："))
            {
                string init = null;
                // Takes the arguments of the page's init(...) call. After the split on double
                // quotes, the first value is the user id and the second is placed in front of
                // mainPostUrl to form the upload URL.
                if (CrawlHelper.TrySubString(body, "init(\"", "});", ref init))
                {
                    init = "init(\"" + init;
                    string[] ss = HouseHelper.Instance.ParseJsParam(init, '\"');
                    userId = ss[0];
                    initUrl = ss[1] + mainPostUrl;
                }

                CrawlHelper.TrySubString(body, "url: \"", "\"", ref submitUrl);

                // Rebuilds curPage from the returned form, which discards the category fields set
                // above.
                this.curPage = HousePostWebPage.Create(body);
                foreach (HtmlElement m in curPage.Form.GetElementsByTagName("tr"))
                {
                    // Full-width spaces are removed so that labels padded with them still match.
                    string text = m.Text.Replace("　", "").Trim();
                    if (text.Contains("标题："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("input");
                        // The last input in the title row receives the title.
                        curPage.SetFieldValue(ems[ems.Count - 1], CurrentHouseData.Title);
                    }
                    else if (text.Contains("区域："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("select");
                        curPage.SetSelectByText(ems[0], CurrentHouseData.CommName, 1);
                    }
                    else if (text.Contains("小区："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("input");

                        // Looks up the estate by AreaName. Only replies longer than 30 characters
                        // are parsed. The first li gives the estate id from its val attribute and
                        // the address from its first em. Otherwise the id stays "0" and the
                        // address stays empty.
                        string query = PostHelper.DownloadString(@"http://www.qionghai.ccoo.cn/post/xqxx.asp?action=getxqword&key=" + CurrentHouseData.AreaName);

                        string xqid = "0";
                        string address = string.Empty;

                        if (!string.IsNullOrEmpty(query) && query.Length > 30)
                        {
                            var doc = HtmlDocument.Create(query);
                            foreach (HtmlElement e in doc.GetElementsByTagName("li"))
                            {
                                xqid = e.GetAttributeString("val", string.Empty);

                                List<HtmlElement> list = e.GetElementsByTagName("em");
                                if (list.Count > 0)
                                {
                                    address = list[0].Text.Trim();
                                }
                                break;
                            }
                        }
                        curPage.SetValue("xqid", xqid);
                        curPage.SetValue("areazone", CurrentHouseData.AreaName);
                        curPage.SetValue("address", address);
                    }
                    else if (text.Contains("地址："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("input");
                        curPage.SetFieldValue(ems[0], CurrentHouseData.Address);
                    }
                    else if (text.Contains("户型："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("select");
                        curPage.SetSelectByText(ems[0], GetHouseType, 1);
                    }
                    else if (text.Contains("面积："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("input");
                        curPage.SetFieldValue(ems[0], CurrentHouseData.BuildArea.ToString());
                    }
                    else if (text.Contains("价格：") || text.Contains("租金："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("input");
                        curPage.SetFieldValue(ems[0], CurrentHouseData.Price.ToString());
                        if (CurrentHouseData.DataType == HouseDataType.Rent)
                        {
                            ems = m.GetElementsByTagName("select");
                            curPage.SetSelectByText(ems[0], CurrentHouseData.RentData.Payment.To58String(), 1);
                        }
                    }
                    else if (text.Contains("楼层："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("input");
                        curPage.SetFieldValue(ems[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                        curPage.SetFieldValue(ems[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                    }
                    else if (text.Contains("年份："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("select");
                        // The first select gets the building age. The second and third get fitment
                        // and orientation only if a second exists, so a row with exactly two
                        // selects would fail on the third.
                        curPage.SetFieldValue(ems[0], CurrentHouseData.HouseAge.ToString());

                        if (ems.Count > 1)
                        {
                            curPage.SetSelectByText(ems[1], CurrentHouseData.ShortGanjiFitmentType, 1);
                            curPage.SetSelectByText(ems[2], CurrentHouseData.ShortHouseOri, 1);
                        }
                    }
                    else if (text.Contains("房屋情况："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("select");
                        curPage.SetSelectByText(ems[0], CurrentHouseData.ShortGanjiFitmentType, 1);
                        curPage.SetSelectByText(ems[1], CurrentHouseData.ShortHouseOri, 1);
                    }
                    else if (text.Contains("装修程度："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("select");
                        curPage.SetSelectByText(ems[0], CurrentHouseData.ShortGanjiFitmentType, 1);
                        curPage.SetSelectByText(ems[1], CurrentHouseData.ShortHouseOri, 1);
                    }
                    else if (text.Contains("设施："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("input");

                        // Ticks the facility checkboxes whose following text matches the rental's
                        // facilities, starting from the first input of the row.
                        curPage.SelectedCheckboxByNextText(ems[0], CurrentHouseData.RentData.HouseHave,false);
                    }
                    else if (text.Contains("描述："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("textarea");
                        curPage.SetFieldValue(ems[0], CurrentHouseData.ContentText);
                    }
                    else if (text.Contains("联系人："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("input");
                        curPage.SetFieldValue(ems[0], DisplayName);
                    }
                    else if (text.Contains("电话："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("input");
                        curPage.SetFieldValue(ems[0], MobileNo);
                    }
                    else if (text.Contains("密码："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("input");
                        curPage.SetFieldValue(ems[0], CurrentSiteUser.Password);
                    }
                    else if (text.Contains("验证码："))
                    {
                        List<HtmlElement> ems = m.GetElementsByTagName("input");

                        // Only the captcha field's name is recorded. Its value is filled in
                        // SubmitPost.
                        TextField field = curPage.GetFieldByHtmlElement(ems[0]);
                        curImageName = field.FieldName;
                    }
                }
                curPage.SetValue("nid", CurrentHouseData.MapInfo);

                if (!string.IsNullOrEmpty(initUrl))
                {
                    // The user id from the init call is appended as a query parameter.
                    initUrl += "&userid=" + userId;

                    List<HouseImage> imgs = CurrentHouseData.AllImages;
                    // At most the first six images are uploaded.
                    if (imgs.Count > 6)
                        imgs = imgs.GetRange(0, 6);

                    int imageNumber = 1;
                    // upNum starts at 8 and drops by one for each successful upload. For example,
                    // 3 successes send upNum 5. With the six-image cap it never goes below 2.
                    int upNumber = 8;
                    foreach (HouseImage img in imgs)
                    {
                        Dictionary<string, string> prms = new Dictionary<string, string>();
                        prms["Filename"] = Path.GetFileName(img.LocalImage);
                        prms["Upload"] = "Submit Query";
                        string uploadResult = UploadImage(img, prms, null, initUrl, base.CurUrl, "Filedata", "application/octet-stream");

                        if (uploadResult.StartsWith("http://"))
                        {
                            TextField curImgField = curPage.GetFieldByName("upLoadList");
                            string guid = uploadResult.Trim();
                            int index = guid.LastIndexOf('.');
                            // Removes the single character just before the last dot. For example,
                            // ".../photo2.jpg" becomes ".../photo.jpg". This expects the reply to
                            // contain a dot.
                            string imgUrl = guid.Substring(0, index - 1) + guid.Substring(index);
                            if (curImgField != null)
                                curImgField.FieldValue += imgUrl + @"|";
                            else
                                curPage.SetValue("upLoadList", imgUrl + @"|");

                            // Successful images are also sent as Images1, Images2 and so on,
                            // numbered in upload order.
                            curPage.AddField(new TextField("Images" + imageNumber.ToString(), imgUrl));
                            imageNumber++;
                            upNumber--;
                        }
                    }
                    curPage.SetValue("upNum", upNumber.ToString());
                }

                if (string.IsNullOrEmpty(curImageName))
                {
                    SubmitPost(string.Empty);
                }
                else
                {
                    // A fresh captcha image is shown to the user. Submission resumes in
                    // InputImageCodeCallback.
                    UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入发布验证码"));
                }
            }
            else
            {
                string errorMsg = GetErrorMsg(body, "PostHouseData:");

                PostNext(errorMsg);
            }
        }

        /// <summary>
        /// 获取户型字符串
        /// </summary>
        private string GetHouseType
        {
            get
            {
                // Maps room and hall counts to the site's layout options. Any one-room layout
                // gives one room and one hall, whatever the hall count. Two or three rooms split
                // on one hall or fewer versus more. Every other count, including 0, falls into
                // four or more rooms. For example, 3 rooms with 2 halls gives three rooms and two
                // halls.
                int r = CurrentHouseData.HouseType.RoomCount;
                int h = CurrentHouseData.HouseType.OfficeCount;
                if (r == 1)
                    return "一室一厅";
                else if (r == 2)
                {
                    if (h <= 1)
                        return "二室一厅";
                    else
                        return "二室两厅";
                }
                else if (r == 3)
                {
                    if (h <= 1)
                        return "三室一厅";
                    else
                        return "三室两厅";
                }
                else
                    return "四室及以上";
            }
        }
        #endregion

    }
}
