/*
 * Logs in to a housing-listing site and publishes a sale or rental listing through its member
 * pages, reporting results through the HousePostBase callbacks. LoginProc fills the login form and
 * hands it to SubmitLogin, which judges success from the reply and confirms it by loading the
 * member page before calling LoginCallback. PostHouseData loads the add form, GetAreaInfo resolves
 * the complex ids (calling AddAreaInfo when the lookup misses), and WriteForm fills, uploads and
 * submits, ending in ItemPostStop or PostNext. curPage, areaId and wymcId are shared across these
 * steps, so GetAreaInfo must run before WriteForm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

using Openlab.Utils.Http;
using Openlab.Utils.Html;

using HouseCommon;

namespace HouseClient
{
    public class SyhfwPost : HousePostBase
    {
        private string loginUrl = @"http://www.syhfw.com/member/login.php";
        /// <summary>
        /// The two add pages differ only in mid (5 for sale, 7 for rent); WriteForm reads that mid
        /// back out of CurUrl as the upload moduleid.
        /// </summary>
        private string postSellUrl = @"http://www.syhfw.com/member/my.php?mid=5&action=add";
        private string postRentUrl = @"http://www.syhfw.com/member/my.php?mid=7&action=add";
        /// <summary>
        /// The management pages are used only as the fallback target in WriteForm when the submit
        /// reply carries no script redirect.
        /// </summary>
        private string manageSellUrl = @"http://www.syhfw.com/member/my.php?mid=5";
        private string manageRentUrl = @"http://www.syhfw.com/member/my.php?mid=7";

        /// <summary>
        /// Holds the form last parsed; LoginProc, PostHouseData and the end of WriteForm each
        /// replace it, so later steps always act on the most recent page.
        /// </summary>
        private HousePostWebPage curPage = null;

        /// <summary>
        /// Prefix for every log entry written by this class, followed by the method tag and the raw
        /// page body.
        /// </summary>
        private string Tag = "SyhfwPost.";

        /// <summary>
        /// The same gb2312 encoding is used in GetAreaInfo to URL-encode the complex name for the
        /// lookup query.
        /// </summary>
        public SyhfwPost()
            : base(Encoding.GetEncoding("gb2312"))
        {
        }

        protected override void LoginProc()
        {
            // CurUrl is set first because SubmitLogin resolves a relative form action against it
            // and passes it along with the post.
            CurUrl = loginUrl;
            string body = PostHelper.DownloadString(CurUrl);
            // The form is picked by index 1 from the login page, so a change in the page's form
            // order would fill the wrong form.
            string formHtml = HousePostWebPage.GetFormHtmlByIndex(body, 1);
            this.curPage = HousePostWebPage.Create(formHtml);

            curPage.SetValue("username", CurrentSiteUser.UserName);
            curPage.SetValue("password", CurrentSiteUser.Password);
            // Passing an empty code leaves the verification field alone; SubmitLogin only sets
            // "vaild" when a code is given.
            SubmitLogin(string.Empty);
        }

        /// <summary>
        /// Both ids are cleared at the start of GetAreaInfo, filled by GetAreaInfo or AddAreaInfo,
        /// and read by WriteForm when it fills the complex row.
        /// </summary>
        private string areaId = null;
        private string wymcId = null;
        /// <summary>
        /// Posts the prepared login form and routes the outcome: success signals lead to a
        /// member-page check and LoginCallback, a verification-code error goes only to the
        /// image-code handler, other errors go to LoginCallback with the message, and an empty
        /// reply falls through to DoNext.
        /// </summary>
        private void SubmitLogin(string imgCode)
        {
            string body = null;
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("vaild", imgCode);
            }
            // An empty action posts back to the login page; otherwise the action is resolved
            // against CurUrl.
            string actionUrl = this.curPage.Form.GetAttributeString("action", string.Empty);
            if (string.IsNullOrEmpty(actionUrl))
            {
                actionUrl = CurUrl;
            }
            else
            {
                actionUrl = HousePostBase.GetContextUrl(CurUrl, actionUrl);
            }
            this.PostHelper.PostForm(actionUrl, CurUrl, curPage, null, ref body);
            if (!string.IsNullOrEmpty(body))
            {
                string jsRedirect = null;
                // jsRedirect is filled only when the reply has a document.location assignment, so
                // the null/empty check below covers replies without one.
                CrawlHelper.TrySubString(body, @"document.location=""", @"""", out jsRedirect);
                // Any one of five signals counts as success: either of two marker texts, a script
                // redirect to the member index, or the post ending on the member page or the site
                // root.
                if (body.Contains("顺利登录") ||
                    body.Contains("管理中心") ||
                   (!string.IsNullOrEmpty(jsRedirect) && jsRedirect.Contains("member/index")) ||
                    PostHelper.Url.EndsWith(@"/member/my.php") ||
                    PostHelper.Url == @"http://www.syhfw.com/")
                {
                    // The image-code handler is told true and then cleared, so it fires at most
                    // once per login attempt.
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    // Cookies are reset for the site domain before loading the member page, and
                    // again once that page shows the logout text confirming the session.
                    ReSetCookie(loginUrl, ".syhfw.com");
                    body = PostHelper.DownloadString(@"http://www.syhfw.com/member/");
                    if (body.Contains("退出登录"))
                    {
                        ReSetCookie(loginUrl, ".syhfw.com");
                        LoginCallback(true, string.Empty);
                    }
                    else
                    {
                        // A success signal on the post is not enough; without the logout text on
                        // the member page the login is reported as a user error.
                        LoginCallback(false, StringResource.LoginErrorUser);
                    }
                }
                else
                {
                    // GetErrorMessage also logs the full reply under the "SubmitLogin:" tag.
                    string errorMessage = GetErrorMessage(body, "SubmitLogin:");
                    // A message mentioning the verification code is handed to the image-code
                    // handler instead of LoginCallback, so the login result stays open for another
                    // attempt.
                    if (errorMessage.Contains("验证码") && InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(false, errorMessage);
                        InputImageCodeCallbackHandler = null;
                    }
                    else
                    {
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(true, string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }
                        LoginCallback(false, errorMessage);
                    }
                }
            }
            else
            {
                // An empty reply raises no callback here; control passes to DoNext.
                DoNext();
            }
        }

        /// <summary>
        /// Extracts a readable error from a reply page and logs the whole body first. It tries a
        /// single-quoted alert, then a double-quoted alert, then the text of the first div with
        /// class "content" or "warn", and finally StringResource.FormError. Example: a body with
        /// alert('bad password') returns "bad password".
        /// </summary>
        private string GetErrorMessage(string body, string tag)
        {
            LogManager.Error(Tag + tag + body);
            string value = null;
            CrawlHelper.TrySubString(body, "alert('", "'", out value);
            if (string.IsNullOrEmpty(value))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", out value);
            }
            if (string.IsNullOrEmpty(value))
            {
                HtmlDocument doc = HtmlDocument.Create(body);
                foreach (HtmlElement ele in doc.GetElementsByTagName("div"))
                {
                    if (ele.CssClass == "content" || ele.CssClass == "warn")
                    {
                        value = ele.Text.Trim();
                        break;
                    }
                }
            }
            if (string.IsNullOrEmpty(value))
            {
                value = StringResource.FormError;
            }
            return value;
        }

        /// <summary>
        /// Uses the sell add page and the same form marker text that PostHouseData checks before
        /// filling.
        /// </summary>
        public override bool CheckLogin()
        {
            return base.CheckLogin(postSellUrl, "房屋类型：");
        }

        protected override void PostHouseData()
        {
            // Blocks the calling thread for 200 seconds (200 * 1000 ms) before every listing is
            // posted.
            Thread.Sleep(200 * 1000);
            // Any data type other than PostSell is posted through the rent page.
            if (CurrentHouseData.DataType == HouseDataType.PostSell)
            {
                CurUrl = postSellUrl;
            }
            else
            {
                CurUrl = postRentUrl;
            }
            string formHtml = PostHelper.DownloadString(CurUrl, CurUrl);
            if (!string.IsNullOrEmpty(formHtml))
            {
                // The marker text separates the real add form from error or limit pages, which are
                // logged and reported through PostNext.
                if (formHtml.Contains("房屋类型："))
                {
                    this.curPage = HousePostWebPage.Create(formHtml);
                    GetAreaInfo();
                    WriteForm();
                }
                else
                {
                    LogManager.Error(Tag + "PostHouseData:" + formHtml);
                    if (formHtml.Contains("超过限制"))
                    {
                        // The limit message names sale or rent housing by the data type and states
                        // a cap of six listings per day.
                        PostNext("您今天发布出" + (CurrentHouseData.DataType == HouseDataType.PostSell ? "二手房" : "租房") + "源数量超过限制（每天最多6套），请明天再来发布");
                    }
                    else
                    {
                        string errorMessage = GetErrorMessage(formHtml, "PostHouseData 2:");
                        PostNext(errorMessage);
                    }
                }
            }
            else
            {
                // An empty download skips this listing's error path and calls DoNext.
                DoNext();
            }
        }

        /// <summary>
        /// Looks up the complex by name and sets areaId and wymcId from the first line whose first
        /// field equals AreaName. Example: a reply line "Oak|123|x|45" with AreaName "Oak" gives
        /// areaId "123" and wymcId "45"; lines without exactly four fields are skipped.
        /// </summary>
        private void GetAreaInfo()
        {
            areaId = null;
            wymcId = null;
            // The complex lookup returns newline-separated lines of four '|' fields; field 0 is
            // the name, 1 the complex id and 3 the area id. The name goes into the query
            // URL-encoded.
            string areaUrl = GetContextUrl(CurUrl, @"/member/ajaxs.php?action=getBoroughList&q=" + HttpUtility.UrlEncode(CurrentHouseData.AreaName, Encoding.GetEncoding("gb2312")) + "&limit=150&rand=" + _ran.Next().ToString());
            string json = this.PostHelper.DownloadString(areaUrl);
            if (!string.IsNullOrEmpty(json))
            {
                string[] arr = json.Split('\n');
                // Every element is examined, so the last line counts even without a trailing
                // newline.
                for (int i = 0, count = arr.Length; i < count; i++)
                {
                    // This local areaId holds the raw line and hides the field, so the field is
                    // written through this.areaId below.
                    string areaId = arr[i];
                    string[] areaInfo = areaId.Split('|');

                    if (areaInfo.Length == 4 && CrawlHelper.EqualsString(areaInfo[0], CurrentHouseData.AreaName))
                    {
                        this.areaId = areaInfo[1];
                        wymcId = areaInfo[3];
                        break;
                    }
                }
            }
            // Outside the loop areaId is the field again; when no line matched, the complex is
            // created through AddAreaInfo.
            if (string.IsNullOrEmpty(areaId))
            {
                AddAreaInfo();
            }
        }

        /// <summary>
        /// Loads the add-complex dialog, fills name, district, address and type, and posts it to
        /// the saveBorough action. A reply of exactly two '|' fields sets areaId from the first;
        /// any other reply leaves areaId null, and WriteForm then skips post[houseid].
        /// </summary>
        private void AddAreaInfo()
        {
            string url = GetContextUrl(CurUrl, @"/member/addBorough.php?height=240&width=400&modal=true&rnd=" + _ran.Next().ToString());
            string body = PostHelper.DownloadString(url);
            if (!string.IsNullOrEmpty(body))
            {
                HousePostWebPage postForm = HousePostWebPage.Create(body);
                foreach (HtmlElement ele in postForm.Form.GetElementsByTagName("p"))
                {
                    string text = ele.Text;
                    if (text.Contains("小区名字:"))
                    {
                        List<HtmlElement> nameEles = ele.GetElementsByTagName("input");
                        // The first input in the name paragraph receives the complex name.
                        postForm.SetFieldValue(nameEles[0], CurrentHouseData.AreaName);
                    }
                    else if (text.Contains("区域:"))
                    {
                        List<HtmlElement> eles = ele.GetElementsByTagName("select");
                        // The last select in the district paragraph is matched against Wymc; the
                        // chosen value goes into the paragraph's first input and replaces wymcId.
                        string areaVal = SelectText(eles[eles.Count - 1], CurrentHouseData.Wymc);
                        List<HtmlElement> valueEles = ele.GetElementsByTagName("input");
                        postForm.SetFieldValue(valueEles[0], areaVal);
                        this.wymcId = areaVal;
                    }
                }
                postForm.SetValue("borough_name", CurrentHouseData.AreaName);
                TextField cityarea_id = postForm.GetFieldByName("addBoroughCityarea");
                postForm.SetSelectByText(cityarea_id.Ele, CurrentHouseData.Wymc, 1);
                // The value selected in addBoroughCityarea is copied into cityarea_id, and the
                // type select is copied the same way below.
                postForm.SetValue("cityarea_id", cityarea_id.FieldValue);
                postForm.SetValue("borough_address", CurrentHouseData.Address);
                TextField borough_type = postForm.GetFieldByName("addBoroughType");
                postForm.SetSelectByText(borough_type.Ele, CurrentHouseData.SubTypeName, 0);
                postForm.SetValue("borough_type", borough_type.FieldValue);
                string doUrl = GetContextUrl(CurUrl, "/member/ajaxs.php?action=saveBorough");
                this.PostHelper.PostForm(doUrl, postForm, ref body);
                if (!string.IsNullOrEmpty(body))
                {
                    string[] areaInfo = body.Split('|');
                    if (areaInfo.Length == 2)
                    {
                        // Only the first field is kept; wymcId stays as set from the district
                        // select.
                        areaId = areaInfo[0];
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value of the option whose space-free text equals text, else the first option
        /// whose text contains it, else a fallback. Example: options "0"/"-", "12"/"North",
        /// "15"/"North East": "North" gives "12", "East" gives "15", "West" gives "12".
        /// </summary>
        public string SelectText(HtmlElement ele, string text)
        {
            string value = null;
            bool isFind = false;
            foreach (HtmlElement child in ele.GetElementsByTagName("option"))
            {
                // The fallback is the first option value that is neither empty nor "0"; if every
                // value is "0" it stays "0", and with no options the result is null.
                if (string.IsNullOrEmpty(value) || value == "0")
                {
                    value = child.GetAttributeString("value", string.Empty);
                }
                if (CrawlHelper.EqualsString(child.Text.Trim().Replace(" ", ""), text))
                {
                    isFind = true;
                    value = child.GetAttributeString("value", string.Empty);
                    break;
                }
            }
            if (!isFind)
            {
                foreach (HtmlElement child in ele.GetElementsByTagName("option"))
                {
                    if (CrawlHelper.ContainsString(child.Text.Trim().Replace(" ", ""), text))
                    {
                        value = child.GetAttributeString("value", string.Empty);
                        break;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Fills the add form row by row from CurrentHouseData, uploads images, submits, and
        /// reports the outcome. Each row's text has spaces and non-breaking spaces removed before
        /// label matching; since the branches form an else-if chain, a row is handled by the first
        /// label it contains, so label order decides overlaps.
        /// </summary>
        public void WriteForm()
        {
            foreach (HtmlElement tr in curPage.Form.GetElementsByTagName("tr"))
            {
                string text = tr.Text.Replace(" ", "").Replace("\u00A0", "");
                //标题：
                if (text.Contains("标题："))
                {
                    List<HtmlElement> eles = tr.GetElementsByTagName("input");
                    // The title is cut to 30 characters by CrawlHelper.SubString.
                    curPage.SetFieldValue(eles[0], CrawlHelper.SubString(CurrentHouseData.Title, 30));
                }
                else if (text.Contains("类型："))
                {
                    List<HtmlElement> eles = tr.GetElementsByTagName("select");
                    curPage.SetSelectByText(eles[0], CurrentHouseData.SubTypeName, 0);
                }
                else if (text.Contains("名称："))
                {
                    if (!string.IsNullOrEmpty(areaId))
                    {
                        // post[houseid] is set only when a complex id was found or created; the
                        // name and wymcId are always written.
                        curPage.SetValue("post[houseid]", areaId);
                    }
                    curPage.SetValue("post[housename]", CurrentHouseData.AreaName);
                    curPage.SetValue("post[areaid]", wymcId);
                }
                else if (text.Contains("权："))
                {
                    List<HtmlElement> eles = tr.GetElementsByTagName("select");
                    // A privilege value of "产权" is sent as "商品房"; any other value is matched as it
                    // stands.
                    curPage.SetSelectByText(eles[0], CurrentHouseData.Privilege == "产权" ? "商品房" : CurrentHouseData.Privilege, 3);
                }
                else if (text.Contains("层："))
                {
                    List<HtmlElement> eles = tr.GetElementsByTagName("input");
                    // The first input gets the listing's floor and the second the building's floor
                    // count.
                    curPage.SetFieldValue(eles[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                    curPage.SetFieldValue(eles[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                }
                else if (text.Contains("户型："))
                {
                    List<HtmlElement> eles = tr.GetElementsByTagName("input");
                    HouseType type = CurrentHouseData.HouseType;
                    curPage.SetSelectByValue(eles[0], type.RoomCount.ToString(), -1);
                    curPage.SetSelectByValue(eles[1], type.OfficeCount.ToString(), -1);
                    curPage.SetSelectByValue(eles[2], type.ToiletCount.ToString(), -1);
                    curPage.SetSelectByValue(eles[3], type.BalconyCount.ToString(), -1);
                }
                else if (text.Contains("价格：") ||
                         text.Contains("金："))
                {
                    List<HtmlElement> eles = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(eles[0], CurrentHouseData.Price.ToString());
                }
                else if (text.Contains("付款方式："))
                {
                    List<HtmlElement> eles = tr.GetElementsByTagName("input");
                    // Deposit and pay counts come from RentData and fill the first two inputs of
                    // the payment row.
                    curPage.SetFieldValue(eles[0], CurrentHouseData.RentData.Payment.DepositNum.ToString());
                    curPage.SetFieldValue(eles[1], CurrentHouseData.RentData.Payment.PayNum.ToString());
                }
                else if (text.Contains("面积："))
                {
                    List<HtmlElement> eles = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(eles[0], CurrentHouseData.BuildArea.ToString());
                }
                else if (text.Contains("年代：") ||
                         text.Contains("龄："))
                {
                    List<HtmlElement> eles = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(eles[0], CurrentHouseData.HouseAge.ToString());
                }
                else if (text.Contains("是否合租："))
                {
                    List<HtmlElement> eles = tr.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(eles[0], CurrentHouseData.RentData.RentType == RentType.RentAlone ? "是" : "否", 1);
                }
                else if (text.Contains("描述："))
                {
                    List<HtmlElement> eles = tr.GetElementsByTagName("textarea");
                    // Description HTML is flattened: <br> and <p> become CRLF, </p> is dropped,
                    // and GetInnerText strips the rest. Example: "a<br>b<p>c</p>" becomes
                    // "a\r\nb\r\nc".
                    Regex reg = new Regex("<br>|<p>", RegexOptions.IgnoreCase);
                    string value = reg.Replace(CurrentHouseData.Content, "\r\n");
                    reg = new Regex("</p>", RegexOptions.IgnoreCase);
                    value = reg.Replace(value, string.Empty);
                    value = HouseHelper.Instance.GetInnerText(value).Trim();
                    curPage.SetFieldValue(eles[0], value);
                }
                else if (text.Contains("装修："))
                {
                    List<HtmlElement> eles = tr.GetElementsByTagName("input");
                    string value = CurrentHouseData.ShortGanjiFitmentType;
                    // "简" and "中" map to "普", "豪" maps to "精", and any other short fitment value
                    // is matched unchanged.
                    switch (value)
                    {
                        case "简":
                        case "中":
                            value = "普";
                            break;
                        case "豪":
                            value = "精";
                            break;
                    }
                    curPage.SelectRadioByNextText(eles[0], value, 1);
                }
                else if (text.Contains("向："))
                {
                    List<HtmlElement> eles = tr.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(eles[0], CurrentHouseData.ShortHouseOri, 1);
                }
                else if (text.Contains("特色："))
                {
                    List<HtmlElement> eles = tr.GetElementsByTagName("input");
                    // The same three feature tags are offered for every listing, independent of
                    // the house data.
                    List<string> tags = new List<string>(new string[] { "房东急售", "交通便利", "家电齐全" });
                    curPage.SelectedCheckboxByNextText(eles[0], tags, false);
                }
                else if (text.Contains("配套："))
                {
                    List<HtmlElement> eles = tr.GetElementsByTagName("input");
                    curPage.SelectedCheckboxByNextText(eles[0], CurrentHouseData.RentData.HouseHave, false);
                }
            }
            // Contact name and mobile are set after the row loop, so they apply whatever rows the
            // form has.
            curPage.SetValue("post[truename]", DisplayName);
            curPage.SetValue("post[mobile]", MobileNo);
            //上传项目
            List<HouseImage> effectHouseImages = CurrentHouseData.AllImages;
            // At most the first five images are uploaded.
            if (effectHouseImages.Count > 5)
            {
                effectHouseImages = effectHouseImages.GetRange(0, 5);
            }
            string actionUrl = GetContextUrl(CurUrl, @"/upload.php?action=doupload&to=");
            int postNum = 0;
            foreach (HouseImage image in effectHouseImages)
            {
                string imageActionUrl = actionUrl;
                Dictionary<string, string> ExtentedQueryParam = new Dictionary<string, string>();
                ExtentedQueryParam["submit"] = "上传";
                ExtentedQueryParam["fid"] = "";
                // moduleid repeats the mid from CurUrl, 5 for sale and 7 for rent.
                ExtentedQueryParam["moduleid"] = HouseHelper.Instance.GetUrlParamByName(CurUrl, "mid");
                ExtentedQueryParam["from"] = "album";
                ExtentedQueryParam["old"] = "";
                ExtentedQueryParam["isremote"] = "0";
                ExtentedQueryParam["remote"] = "http://";
                ExtentedQueryParam["width"] = "100";
                ExtentedQueryParam["height"] = "100";

                string uploadResult = UploadImage(image, ExtentedQueryParam, null, imageActionUrl, CurUrl, "upalbum", "image/pjpeg");
                if (!string.IsNullOrEmpty(uploadResult))
                {
                    string photoKey = null;
                    // The photo key is the text between getAlbum(" and ", in the upload reply;
                    // uploads without it leave their slot unset.
                    if (CrawlHelper.TrySubString(uploadResult, @"getAlbum(""", @""",", out photoKey))
                    {
                        // The first image fills post[thumb] and later ones post[thumb1],
                        // post[thumb2] and so on by position.
                        if (postNum < 1)
                        {
                            curPage.SetValue("post[thumb]", photoKey);
                        }
                        else
                        {
                            curPage.SetValue("post[thumb" + postNum.ToString() + "]", photoKey);
                        }
                    }
                }
                // postNum advances even when an upload fails, so slots follow image order.
                // Example: with three images and the second failing, post[thumb] and post[thumb2]
                // are set.
                postNum++;
            }

            string subUrl = this.curPage.Form.GetAttributeString("action", string.Empty);
            // The form action is resolved against the current URL; an empty action posts back to it.
            string url = string.IsNullOrEmpty(subUrl) ? CurUrl : HousePostBase.GetContextUrl(CurUrl, subUrl);
            string body = null;
            this.PostHelper.PostForm(url, curPage, ref body);
            if (!string.IsNullOrEmpty(body))
            {
                string jsRedirect = null;
                // With no script redirect in the reply, the default management page is used so
                // the page lookup below still has a target.
                bool hasRedirect = CrawlHelper.TrySubString(body, @".location=""", @"""", out jsRedirect);
                if (!hasRedirect)
                {
                    jsRedirect = CurrentHouseData.DataType == HouseDataType.PostSell ? manageSellUrl : manageRentUrl;
                }
                // Success is either a reply containing "成功" or a real script redirect to a
                // management list; the fallback URL alone does not count because hasRedirect is
                // required.
                if (body.Contains("成功") ||
                    hasRedirect && !string.IsNullOrEmpty(jsRedirect) && jsRedirect.Contains("member/my.php?mid="))
                {
                    string houseViewUrl = HousePostBase.GetContextUrl(CurUrl, jsRedirect);
                    string manageBody = PostHelper.DownloadString(houseViewUrl);
                    string houseId = string.Empty;
                    if (!string.IsNullOrEmpty(manageBody))
                    {
                        // The listing link is searched in form index 2 of the management page, and
                        // that form replaces curPage.
                        string areaSelectHtml = HousePostWebPage.GetFormHtmlByIndex(manageBody, 2);
                        curPage = HousePostWebPage.Create(areaSelectHtml);
                        foreach (HtmlElement ele in curPage.Form.GetElementsByTagName("a"))
                        {
                            string href = ele.GetAttributeString("href", string.Empty);
                            // The first link ending in ".html" becomes the listing URL and
                            // HouseIdHelper.Substring cuts the id from it between '-' and '.';
                            // with no such link, the management page URL and an empty id are
                            // reported.
                            if (href.EndsWith(@".html"))
                            {
                                houseViewUrl = HousePostBase.GetContextUrl(CurUrl, href);
                                houseId = HouseIdHelper.Substring(href, '-', '.');
                                break;
                            }
                        }
                    }
                    ItemPostStop(HousePostStatus.Create(true, houseViewUrl, houseId));
                }
                else
                {
                    string errorMessage = null;
                    // Unlike GetErrorMessage, the double-quoted alert is tried before the
                    // single-quoted one here.
                    CrawlHelper.TrySubString(body, "alert(\"", "\"", out errorMessage);
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        CrawlHelper.TrySubString(body, "alert('", "'", out errorMessage);
                    }
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        errorMessage = StringResource.FormError;
                    }
                    LogManager.Error(Tag + "FillForm:" + body);
                    PostNext(errorMessage);
                }
            }
            else
            {
                // An empty submit reply is reported as a network or service problem and posting
                // moves on through PostNext.
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }
    }
}
