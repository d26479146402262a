/*
 * Automates a listing account on yes88.com by scripting its HTML forms: it logs in, fills and
 * submits sell or rent listings with images, and deletes or refreshes listings it has already
 * posted. LoginProc fills the login form and reports the outcome through LoginCallback.
 * PostHouseData downloads the listing form, fills it row by row from CurrentHouseData, and uploads
 * up to six images. It then either submits directly or first asks the user for an image code, and
 * the submit step runs in SubmitPost either way. The page object in curPage is shared, so a later
 * download or post replaces the form that SubmitPost will send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.IO;
using System.Web;
using Openlab.Utils;
using Openlab.Utils.Html;
using Newtonsoft.Json;
 

namespace HouseClient
{
    /// <summary>
    /// Adapter for one listing site, built on HousePostBase, which supplies the current user, the
    /// house data, the post helpers and the status callbacks used here.
    /// </summary>
    public class Yes88Post: HousePostBase
    {

        string loginUrl = "http://www.yes88.com/sso/login.asp";
        string Tag = "Yes88Post."; 

        /// <summary>
        /// Holds the form being worked on: the login page, then the listing form, then the small
        /// forms built for delete and refresh; SubmitPost posts whatever it holds at that moment.
        /// </summary>
        HousePostWebPage curPage = null;
        /// <summary>
        /// The site's pages are GB2312, so the base helpers are set up to read and post with that
        /// encoding.
        /// </summary>
        public Yes88Post()
            : base(Encoding.GetEncoding("GB2312"))
        {

        }

        /// <summary>
        /// The sell and rent forms differ only in fdstype (1 versus 3); PostHouseData appends a
        /// styles parameter to pick the property type.
        /// </summary>
        string sellUrl = "http://www.yes88.com/jmfdc/managefdc/sale.asp?fdstype=1&type=0&sjid=0";
        string rentUrl = "http://www.yes88.com/jmfdc/managefdc/sale.asp?fdstype=3&type=0&sjid=0";
        string mamageSellUrl = null;
        string manageRentUrl = null;

        /// <summary>
        /// Downloads the login page so that hidden form fields are kept, fills the name and
        /// password inputs, and posts the form to its own action URL.
        /// </summary>
        protected override void LoginProc()
        {
            string body = PostHelper.DownloadString(loginUrl, loginUrl); //loginUrl 为登录界面Url

            if (!string.IsNullOrEmpty(body))
            {
                //获取登录页面中的信息， 如 form 中 隐藏的字段信息
                curPage = HousePostWebPage.Create(body);
                // The field names yes88name and psw come from the site's login form; if they
                // change, SetValue has nothing to fill and the login post fails.
                curPage.SetValue("yes88name", CurrentSiteUser.UserName);
                curPage.SetValue("psw", CurrentSiteUser.Password);

                // The action attribute may be relative, so it is resolved against the login page
                // URL; an empty action resolves to the login page itself.
                string posturl = curPage.Form.GetAttributeString("action", string.Empty);
                posturl = GetContextUrl(loginUrl, posturl);

                PostHelper.PostForm(posturl, loginUrl, curPage, null, out body);

                if (!string.IsNullOrEmpty(body))
                {
                    // The site signals success only through this text ("login succeeded") in the
                    // response; any other non-empty response is reported as a wrong user name or
                    // password.
                    if (body.Contains("登录成功"))
                    {
                        // The management index page is fetched before success is reported; its
                        // content is not examined.
                        string weburl = "/jmfdc/managefdc/index.asp";
                        weburl = GetContextUrl(loginUrl, weburl);
                        body = PostHelper.DownloadString(weburl, weburl);
                        LoginCallback(true, string.Empty);
                    }
                    else
                    {
                        string err = GetErrorMsg(body, "LoginProc:");
                        LoginCallback(false, "用户名或密码不正确");
                    }
                }
                else
                {
                    LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
                }
            }
            else
            {
                LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }

        }

        /// <summary>
        /// Builds a readable error from a failed page: it tries a div styled errorMessage or
        /// tip_error, then the text of a JavaScript alert with single quotes, then with double
        /// quotes, and falls back to StringResource.FormError.
        /// </summary>
        private string GetErrorMsg(string body, string tag)
        {
            string err = null;
            HtmlDocument doc = HtmlDocument.Create(body);
            foreach (HtmlElement item in doc.GetElementsByTagName("div"))
            {
                // The first matching div wins; its trimmed text becomes the message and the search
                // stops.
                if (CrawlHelper.ContainsString(item.CssClass, "errorMessage") || CrawlHelper.ContainsString(item.CssClass, "tip_error"))
                {
                    err = item.Text.Trim();
                    break;
                }
            }
            if (string.IsNullOrEmpty(err))
            {
                CrawlHelper.TrySubString(body, "alert('", "'", out err);
            }

            if (string.IsNullOrEmpty(err))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", out err);
            }
            // The whole response body is logged under the caller's tag whether or not a message
            // was found.
            LogManager.Error(Tag + tag + body);
            if (string.IsNullOrEmpty(err))
            {
                err = StringResource.FormError;
            }
            return err;
        }

        /// <summary>
        /// Passes the sell form URL together with the title label text, the same marker
        /// PostHouseData uses to recognise the listing form.
        /// </summary>
        public override bool CheckLogin()
        {
            return CheckLogin(sellUrl, "房源标题");
        }

        /// <summary>
        /// Fills the listing form and uploads images, then hands off to the image-code prompt or
        /// straight to SubmitPost; an unrecognised form page goes to PostNext with an error.
        /// </summary>
        protected override void PostHouseData()
        {
            // The site labels parking as "车库" rather than "车位", so the subtype is renamed before
            // it is used both as the styles query value and as the radio label to select.
            string HouseClass = CurrentHouseData.SubTypeName;
            if (HouseClass == "车位") HouseClass = "车库";
             
            string BaseUrl = "";
            if (CurrentHouseData.DataType == HouseDataType.Sell)
                BaseUrl = sellUrl; 
            else 
                BaseUrl = rentUrl; 

            // The first download uses the previous CurUrl as referrer; CurUrl is only reset to the
            // chosen form URL after it.
            System.Threading.Thread.Sleep(3000); 
            string body = PostHelper.DownloadString(BaseUrl, CurUrl);

            if (CurrentHouseData.DataType == HouseDataType.Sell)
                CurUrl = sellUrl;
            else
                CurUrl = rentUrl; 

            // For example, subtype "住宅" is URL-encoded with the page encoding and appended as
            // &styles=..., so the server returns the form for that type.
            CurUrl += "&styles=" + HttpUtility.UrlEncode(HouseClass, PostHelper.HtmEncoding);

            body = PostHelper.DownloadString(CurUrl, BaseUrl);

            // The title label appears only on the listing form, so its absence means the form was
            // not served, for example after a lost session.
            if (body.Contains("房源标题"))
            {
                curPage = HousePostWebPage.Create(body);

                // Each table row is matched by its label text; the first matching branch wins, so
                // branch order matters for a row whose text contains more than one label.
                foreach (HtmlElement item in curPage.Form.GetElementsByTagName("tr"))
                {
                    string str = item.Text;
                    // Ordinary, no-break and ideographic spaces are stripped so that labels padded
                    // with spaces still match; a trailing * marks a label the code treats as
                    // required.
                    str = str.Replace(" ", "").Replace("\u00A0", "").Replace("\u3000", "");

                    if (str.Contains("房屋类型*"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SelectedRadioByParentText(list[0], HouseClass);
                    }
                    else if (str.Contains("路段名称*"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(list[0], CrawlHelper.SubString(CurrentHouseData.AreaName, 30));
                    }
                    else if (str.Contains("详细地址*"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("select");
                        curPage.SetFieldValue(list[0], CurrentHouseData.Wymc);

                        list = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(list[0], CrawlHelper.SubString(CurrentHouseData.Address,60));
                    }
                    else if (str.Contains("售价*") || str.Contains("租金*"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                         curPage.SetFieldValue(list[0], CurrentHouseData.Price.ToString());
                    }
                    else if (str.Contains("面积*"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(list[0], CurrentHouseData.BuildArea.ToString());
                        // The area row may carry a second input for usable area; it is filled only
                        // when present.
                        if (list.Count > 1)
                        {
                            curPage.SetFieldValue(list[1], CurrentHouseData.UseArea.ToString());
                        }
                    }
                    else if (str.Contains("付款方式"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");

                        // The payment row is expected to hold deposit count then payment count, in
                        // that order.
                        curPage.SetFieldValue(list[0], CurrentHouseData.RentData.Payment.DepositNum.ToString());
                        curPage.SetFieldValue(list[1], CurrentHouseData.RentData.Payment.PayNum.ToString());
                    }
                    else if (str.Contains("租赁方式*"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SelectedRadioByParentText(list[0], CurrentHouseData.RentData.RentTypeString);
                    }
                    else if (str.Contains("建造年代"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(list[0], CurrentHouseData.HouseAge.ToString());
                    }
                    else if (str.Contains("装修情况*"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SelectedRadioByParentText(list[0], CurrentHouseData.ShortGanjiFitmentType);
                    }
                    else if (str.Contains("租约*"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SelectedRadioByParentText(list[0], CurrentHouseData.IsRent);
                    }
                    else if (str.Contains("整套户型*"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        HouseType type = CurrentHouseData.HouseType;
                        curPage.SetFieldValue(list[0], type.RoomCount.ToString());
                        curPage.SetFieldValue(list[1], type.OfficeCount.ToString());
                        curPage.SetFieldValue(list[2], type.ToiletCount.ToString());
                        curPage.SetFieldValue(list[3], type.BalconyCount.ToString());
                        // Some forms put the floor inputs in the same row as the layout counts;
                        // when there are more than four inputs, the fifth and sixth take the floor
                        // and the total floor count.
                        if (list.Count>4)
                        { 
                            curPage.SetFieldValue(list[4], CurrentHouseData.HouseFloor.ProFloor.ToString() );
                            curPage.SetFieldValue(list[5], CurrentHouseData.HouseFloor.FloorNum.ToString());
                        }
                    }
                    else if (str.Contains("产权*"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SelectedRadioByParentText(list[0], CurrentHouseData.Jyxz);
                    }
                    else if (str.Contains("朝向"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SelectedRadioByParentText(list[0], CurrentHouseData.HouseOri);
                    }
                    else if (str.Contains("最短租期"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("select");
                        // The payment count is turned into the select's option text: 3 becomes
                        // "一季", 6 "半年" and 12 "一年"; any other count is matched by its plain
                        // number, e.g. "2".
                        string dz = CurrentHouseData.RentData.Payment.PayNum.ToString();
                        if(dz=="3")
                            dz="一季";
                        else if (dz=="6")
                            dz= "半年";
                        else if (dz=="12")
                            dz= "一年";
                        curPage.SetSelectByText(list[0], dz);
                    }
                    else if (str.Contains("房源配套") || str.Contains("房屋配套"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SelectedCheckboxByValues(list[0], new List<string> { CurrentHouseData.RentData.HouseHaveString });
                    }
                    else if (str.Contains("房源标题"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(list[0], CrawlHelper.SubString(CurrentHouseData.Title, 30));
                    }
                    else if (str.Contains("房源卖点"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("textarea");
                        curPage.SetFieldValue(list[0], CrawlHelper.SubString(CurrentHouseData.ContentText, 900));
                    }
                    else if (str.Contains("房源图片"))
                    {
                        // The image row is left alone here because pictures are uploaded
                        // separately below and written into the fdc_pic fields.
                        continue;
                    }
                    else if (str.Contains("房屋特色"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(list[0], CurrentHouseData.PropFee.ToString());
                    }
                    else if (str.Contains("附近地标"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(list[0], CurrentHouseData.CommName);
                    }
                    else if (str.Contains("手机*"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        // A mobile number set on this adapter takes precedence; the logged-in
                        // user's telephone is used only when it is null or empty.
                        curPage.SetFieldValue(list[0], string.IsNullOrEmpty(MobileNo) ? HouseGlobal.CurrentUser.Telephone : MobileNo);
                    }
                    else if (str.Contains("联系人*"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(list[0], DisplayName);
                    }
                    else if (str.Contains("收费资源意向"))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SelectedRadioByParentText(list[0], "信息前置一次");
                    }
                }

                // At most the first six images are sent, matching the fdc_pic1 to fdc_pic6 fields
                // that the upload loop fills.
                List<HouseImage> imgList = CurrentHouseData.AllImages;
                if (imgList.Count > 6)
                {
                    imgList = imgList.GetRange(0, 6);
                }

                DateTime curTime = DateTime.Now;
                // Uploaded files go under a folder named by four-digit year and two-digit month,
                // e.g. month 3 gives "03"; the same path prefixes each stored picture field value.
                string imgPath = "/images/image/" + curTime.Year.ToString() + (curTime.Month < 10 ? "0" + curTime.Month.ToString() : curTime.Month.ToString());
                int iImg = 1;
                // A 30 second pause comes before the uploads, and each upload waits a further 2
                // seconds, so posting a listing with images takes well over half a minute.
                System.Threading.Thread.Sleep(30000); 
                foreach (HouseImage item in imgList)
                {
                    // Each upload gets its own process id, and the same id is then used to ask
                    // getProcess.asp for the result of that upload.
                    string processid = getprocessid();

                    string uploadUrl = GetContextUrl(CurUrl, string.Format("/jmfdc/pub/Upload/upload.asp?path={0}&processid={1}", imgPath, processid));

                    Dictionary<string, string> fileinfo = new Dictionary<string, string>();
                    fileinfo["file1"] = Path.GetFileName(item.LocalImage);

                    System.Threading.Thread.Sleep(2000); 
                    string body2 = UploadImage(item, fileinfo, null, uploadUrl, CurUrl, "file1", "multipart/form-data");

                    // The random rnd value makes each status URL unique, so the status response is
                    // not served from a cache.
                    string imageUrl = GetContextUrl(CurUrl, string.Format("/jmfdc/pub/Upload/getProcess.asp?processid={0}&rnd={1}", processid, (new Random()).Next().ToString()));
                    body2 = PostHelper.DownloadString(imageUrl, CurUrl);

                    // Only a status containing step:"saved" counts; a failed upload is skipped
                    // without an error and leaves its picture field unfilled.
                    if (body2.Contains("step:\"saved\""))
                    { 
                        string fileflag = "";
                        // The stored file name is the text between {name:' and ',size: in the
                        // status response, e.g. {name:'abc.jpg',size:... gives abc.jpg.
                        CrawlHelper.TrySubString(body2, "{name:'", "',size:", out fileflag);
                        TextField field = curPage.GetFieldByName("fdc_pic" + iImg.ToString());
                        field.FieldValue = imgPath + "/" + fileflag; 
                        // The counter moves on only after a saved upload, so successful images
                        // fill fdc_pic1, fdc_pic2 and so on without gaps.
                        iImg++;
                    } 
                }

                // A vcode field means the form needs an image code: the user is shown a fresh code
                // image, and the answer comes back through InputImageCodeCallback, which calls
                // SubmitPost.
                TextField field2 = curPage.GetFieldByName("vcode");
                if (field2 != null)
                {
                    UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入发布验证码"));
                }
                else
                    SubmitPost("");
            }
            else
            { 
                string err = GetErrorMsg(body, "PostHouseData:");
                PostNext(err);
            }

        }

        /// <summary>
        /// Stores the caller's callback for SubmitPost to answer; if the session is not logged in
        /// it returns without submitting, and the stored callback is left uncalled.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            InputImageCodeCallbackHandler = callback;
            if (!_isLogin)
            {
                return;
            }

            SubmitPost(imageCode);
        }
        /// <summary>
        /// The code image is requested with the listing form as referrer, so CurUrl must already
        /// point at that form.
        /// </summary>
        public override Image ReGetImageCode()
        {
            return PostHelper.GetImage("http://www.yes88.com/jmfdc/pub/GetCode_ss.asp?", CurUrl, null);
        }

        public override void  ReGetImageCode(System.Action<Image> callback)
        {
            callback(ReGetImageCode());
        }

        /// <summary>
        /// Posts the filled listing form to its action URL and reports the outcome; empty imgCode
        /// means no code is required.
        /// </summary>
        void SubmitPost(string imgCode)
        {
            // The vcode field is written only when a code was supplied, so a direct submit leaves
            // it untouched.
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("vcode", imgCode);
            }
            // A fixed 60 second wait comes before every submit, including those that follow an
            // image code prompt.
            System.Threading.Thread.Sleep(60000);

            string posturl = curPage.Form.GetAttributeString("action", string.Empty);
            posturl = HousePostBase.GetContextUrl(CurUrl, posturl);
            string body = null;
            PostHelper.PostForm(posturl, CurUrl, curPage, null, out body);
            if (!string.IsNullOrEmpty(body))
            {
                // A response that contains this ad image path is taken as the success page; its
                // body is still logged for later checking.
                if (body.Contains("images/ads/ads2.jpg"))
                {
                    LogManager.Error(Tag + ":SubmitPost:" + body);
                    // The image code callback is called with true in both outcomes and then
                    // cleared, so it fires at most once for each prompt.
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    ItemPostStop(HousePostStatus.Create(true, posturl, ""));
                }
                else
                {
                    string res = GetErrorMessage(body, "SubmitPost:");
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }

                    PostNext(res);
                }
            }
            else
            {
                // An empty response is neither success nor a reported error; the flow simply moves
                // on through DoNext.
                DoNext();
            }

        }

        /// <summary>
        /// Extracts a failure message from a submit, delete or refresh response: alert text first,
        /// then the whole body if it is shorter than 50 characters, then the table row after the
        /// "操作失败" row, then StringResource.FormError.
        /// </summary>
        private string GetErrorMessage(string body, string flag)
        {
            string errorMsg = null;
            LogManager.Error(Tag + flag + ":" + body);
            CrawlHelper.TrySubString(body, "alert('", "'", out errorMsg);
            if (string.IsNullOrEmpty(errorMsg))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", out errorMsg);
            }

            if (string.IsNullOrEmpty(errorMsg))
            {
                // A very short body, such as a bare status word, is more useful as the message
                // than parsing it as HTML.
                if (body.Length < 50)
                {
                    errorMsg = body;
                }
                else
                {
                    HtmlDocument doc = HtmlDocument.Create(body);
                    var trlist = doc.GetElementsByTagName("tr");
                    bool isStart = false;

                    foreach (HtmlElement rowtr in trlist)
                    {
                        string str = rowtr.Text;
                        str = str.Replace(" ", "").Replace("\u00A0", "").Replace("\u3000", "");
                        // The row that reads "操作失败" (operation failed) is the marker; the message
                        // is in the next row, not in this one.
                        if (str.Contains("操作失败"))
                        {
                            isStart = true;
                            continue;
                        }
                        if (isStart)
                        {
                            // The "系统消息" heading is stripped from the following row, leaving only
                            // the message text.
                            errorMsg = rowtr.Text.Trim().Replace("系统消息", "");
                            break;
                        }
                    }

                    if (string.IsNullOrEmpty(errorMsg))
                    {
                        errorMsg = StringResource.FormError;
                    }
                }
            }
            return errorMsg;
        }

        /// <summary>
        /// Builds a 16-character upload id: two-digit year, month, day, hour, minute and second,
        /// then four random digits.
        /// </summary>
        private string getprocessid()
        {
            DateTime time = System.DateTime.Now;
            string year = time.Year.ToString();
            year = year.Substring(2);
            string month = "";
            if (time.Month < 10)
            {
                month = '0' + time.Month.ToString();
            }
            else month = time.Month.ToString();

            string day = string.Empty;
            if (time.Day < 10)
            {
                day = '0' + time.Day.ToString();
            }
            else day = time.Day.ToString();

            string hour = string.Empty;
            if (time.Hour < 10)
            {
                hour = '0' + time.Hour.ToString();
            }
            else hour = time.Hour.ToString();

            string minute = string.Empty;
            if (time.Minute < 10)
            {
                minute = '0' + time.Minute.ToString();
            }
            else minute = time.Minute.ToString();

            string second = string.Empty;
            if (time.Second < 10)
            {
                second = '0' + time.Second.ToString();
            }
            else second = time.Second.ToString();

            Random rand = new Random();
            // Zeros are prepended and the last four characters kept, so a value of 7 gives "0007"
            // and 12345 gives "2345".
            string process = "000" + Math.Floor((decimal)(rand.Next() * 1000)).ToString();
            process = process.Substring(process.Length - 4);
            return year + month + day + hour + minute + second + process;
        }

        /// <summary>
        /// Deletes the listing whose site id is CurDataRefId and returns true only when the
        /// response contains "成功"; with no stored id it returns false without any request.
        /// </summary>
        protected override bool RemoteDeleteHouseData()
        {

            if (string.IsNullOrEmpty(CurDataRefId))
                return false;

            // The account's sjID is read from the first info.asp?sjID= link on this page, up to
            // the closing quote; if no link is found it stays empty and the delete URL ends with
            // sjid=.
            string bodyalllist = PostHelper.DownloadString("http://www.yes88.com/jmfdc/manage/red.asp?def=1");
            string subid = string.Empty;
            CrawlHelper.TrySubString(bodyalllist, "info.asp?sjID=", "\"", out subid);


            string delurl = "http://www.yes88.com/jmfdc/managefdc/fdcsaleslist.asp?types=1&type=0&fds_type=0&sjid=" + subid;

            string body = string.Empty;

            // A fresh page object is posted with only these three fields, so the delete does not
            // depend on any downloaded form; it also replaces the listing form held in curPage.
            curPage = new HousePostWebPage();
            curPage.SetValue("delflag", "toptype");
            curPage.SetValue("delselid", CurDataRefId);
            curPage.SetValue("Submit", "删除");

            PostHelper.PostForm(delurl, delurl, curPage, null, out body);
            if (!string.IsNullOrEmpty(body))
            {
                // Any response containing "成功" (success) counts as a successful delete; all other
                // cases are logged and reported as failure.
                if (body.Contains("成功"))
                {
                    return true;
                }
            }

            LogManager.Error(Tag + "RemoteDeleteHouseData:" + body);

            return false;
        }

        protected override void DeleteHouseData()
        {
            if (RemoteDeleteHouseData())
            {
                ItemPostStop(HousePostStatus.Create(true, "删除成功", string.Empty));
            }
            else
            {
                PostNext("删除失败");
            }
        }

        /// <summary>
        /// Refreshes the listing named by CurDataRefId by posting to the list page with coll=2,
        /// using the same sjID lookup as the delete; "成功" in the response means success.
        /// </summary>
        protected override void RefreshHouseData()
        {
            string bodyalllist = PostHelper.DownloadString("http://www.yes88.com/jmfdc/manage/red.asp?def=1");
            string subid = string.Empty;
            CrawlHelper.TrySubString(bodyalllist, "info.asp?sjID=", "\"", out subid);


            // The URL alone carries the action: sjid names the account and dsID the listing, and
            // the posted form is empty.
            string delurl = "http://www.yes88.com/jmfdc/managefdc/fdcsaleslist.asp?coll=2&sjid=" + subid + "&ulbid=0&dsID=" + CurDataRefId;

            string body = string.Empty;
            curPage = new HousePostWebPage();
            PostHelper.PostForm(delurl, delurl, curPage, null, out body);

            if (!string.IsNullOrEmpty(body))
            {
                if (body.Contains("成功"))
                {
                    ItemPostStop(HousePostStatus.Create(true, "刷新成功", string.Empty));
                }
                else
                {
                    string err = GetErrorMessage(body, "DeleteHouseData");
                    PostNext(err);
                }
            }
            else
            {
                PostNext("刷新失败");
            }
        } 

    }
}
