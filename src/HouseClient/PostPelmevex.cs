/*
 * Automates logging in to a real estate site and posting, refreshing and deleting sale and rental
 * listings through its HTML user pages, filling scraped forms from the current house record. Login
 * loads the login page, fills the name and password inputs, and either posts at once or asks the
 * user for an image code; InputImageCodeCallback later routes the typed answer to Login or
 * SubmitPost according to PostStatus. A post runs as a chain: PostHouseData loads the edit form,
 * WriteForm finds or creates the building entry, WriteFormEx fills the fields, UploadImage sends
 * the pictures, SubmitPost posts the form, and RightGo reads a successful reply. The steps share
 * curPage, the scraped cityName, custId and ip, and the image counters as instance state, so each
 * step relies on the earlier ones having set them. Results go out through LoginCallback,
 * ItemPostStop, PostNext or DoNext, and DoNext is the branch taken whenever a download comes back
 * empty.
 */
using HouseClient;
using HouseCommon;
using Openlab.Utils.Html;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
namespace HouseClient
{
    /// <summary>
    /// Site-specific poster on top of HousePostBase, created with UTF-8 encoding for its page
    /// downloads and form posts; the base class drives the calls to LoginProc, PostHouseData,
    /// RefreshHouseData and DeleteHouseData.
    /// </summary>
    public class PostPelmevex : HousePostBase
    {
        #region Fields
        string loginUrl = "http://user.fangtoo.com/";
        string loginOkRz = "http://user.fangtoo.com/user/Info/brokerRz.htm";
        /// <summary>
        /// Logged-in user home page, sent as the referer when PostHouseData downloads the edit
        /// form.
        /// </summary>
        string loginOk = "http://user.fangtoo.com/user/";
        /// <summary>
        /// Sale edit form; besides posting, it is the page CheckLogin probes and the base URL that
        /// the refresh path is resolved against.
        /// </summary>
        string sellUrl = "http://user.fangtoo.com/user/trade_1/edit?frame=1";
        string rentUrl = "http://user.fangtoo.com/user/lease_1/edit?frame=1";
        /// <summary>
        /// Public listing address templates: {0} takes the scraped city domain and {1} the id from
        /// the submit reply's msg field.
        /// </summary>
        string _sellPostedUrl = "http://{0}.fangtoo.com/es/{1}/";
        string _rentPostedUrl = "http://{0}.fangtoo.com/cz/{1}/";
        /// <summary>
        /// Page model of the form being worked on: the login form during login, and the listing
        /// edit form from PostHouseData until SubmitPost.
        /// </summary>
        HousePostWebPage curPage = null;
        /// <summary>
        /// Name of the login code input; it stays null or empty when the login page has no code
        /// row, which makes LoginProc post straight away.
        /// </summary>
        string imageCodeName = null;
        /// <summary>
        /// Absolute address of the login code image, built in LoginProc and fetched again by
        /// ReGetImageCode with a random query parameter.
        /// </summary>
        string imageUrl = null;
        string curHtml = null;
        /// <summary>
        /// Set by WriteFormEx when the edit form has a code row with an input; it makes UploadImage
        /// ask for an SMS code and makes ReGetImageCode request an SMS instead of an image.
        /// </summary>
        bool isSmsCode = false;
        string Tag = "PostPelmevex.";
        /// <summary>
        /// Cleared in PostHouseData and set to the matched building in WriteForm.
        /// </summary>
        Hashtable curArea = null;
        string strAreaId = null;
        string strAreaName = null;
        string strAddress = null;
        /// <summary>
        /// Count of images whose upload reply parsed successfully for the current listing; it is
        /// sent as totalpic and the first success fills the Pics field.
        /// </summary>
        int imageCount = 0;
        /// <summary>
        /// cityName, custId and ip are scraped from the edit page only while empty, so once found
        /// they are reused for every later listing in this instance.
        /// </summary>
        private string cityName = null;
        private string custId = null;
        private string ip = null;
        /// <summary>
        /// Per-category upload counters, bumped before each upload whether or not it succeeds, and
        /// written to HouseTypePicCount and PicCount.
        /// </summary>
        private int typeImageCount = 0;
        private int innerRoomCount = 0;

        private string _tradehouseUrl { get { return "http://user.fangtoo.com/user/tradehouse/index.htm"; } }
        /// <summary>
        /// Delete endpoint chosen from CurData: only the common subtype is accepted, anything else
        /// throws, and sale and rental listings use different paths whose {0} takes the city
        /// domain.
        /// </summary>
        private string _deleteUrl
        {
            get
            {
                if (CurData.SubType != HouseDataSubType.CommonHouse)
                {
                    throw new Exception(string.Format("Pelmevex.delete no support subtype :'{0}'", CurData.SubType));
                }
                if (CurData.DataType == HouseDataType.SellData)
                {
                    return "http://user.fangtoo.com/user/tradehouse/Del.htm?cityDomain={0}";
                }
                else
                {
                    return "http://user.fangtoo.com/user/leasehouse/Del.htm?cityDomain={0}";
                }
            }
        }
        #endregion
        public PostPelmevex()
            : base(Encoding.UTF8)
        {
        }
        /// <summary>
        /// Loads the login page and fills its list-item rows by their label text, since the inputs
        /// are located by label rather than by name.
        /// </summary>
        protected override void LoginProc()
        {
            CurUrl = loginUrl;
            string html = PostHelper.DownloadString(CurUrl);
            if (!string.IsNullOrEmpty(html))
            {
                curPage = HousePostWebPage.Create(html);

                foreach (HtmlElement curEle in curPage.Form.GetElementsByTagName("li"))
                {
                    string text = curEle.Text;
                    if (string.IsNullOrEmpty(text))
                    {
                        continue;
                    }
                    // Plain and non-breaking spaces are stripped so the label checks below match
                    // however the page spaces its labels.
                    text = text.Replace(" ", "").Replace("\u00A0", "");

                    // An item holding both the username and password labels wraps both rows;
                    // without this skip it would hit the username branch and write the name into
                    // its first input.
                    if (text.Contains("用户名") && text.Contains("密码"))
                    { continue; }
                    // Matches the tail of the username label; the first input in the row gets the
                    // site user name.
                    if (text.Contains("户名："))
                    {
                        List<HtmlElement> eleList = curEle.GetElementsByTagName("input");
                        curPage.SetFieldValue(eleList[0], CurrentSiteUser.UserName);
                    }
                    else if (text.Contains("密码："))
                    {
                        List<HtmlElement> eleList = curEle.GetElementsByTagName("input");
                        curPage.SetFieldValue(eleList[0], CurrentSiteUser.Password);
                    }
                    else if (text.Contains("验证码："))
                    {
                        List<HtmlElement> eleList = curEle.GetElementsByTagName("input");
                        // The code input's name is kept for Login, and the image source is
                        // resolved against the login page URL so ReGetImageCode can fetch it.
                        imageCodeName = eleList[0].GetAttributeString("name", string.Empty);
                        eleList = curEle.GetElementsByTagName("img");
                        imageUrl = GetContextUrl(CurUrl, eleList[0].GetAttributeString("src", string.Empty));
                    }
                }
                // No code row means no user prompt: Login runs right away with an empty code.
                if (string.IsNullOrEmpty(imageCodeName))
                {
                    Login(string.Empty);
                }
                else
                {
                    // Fetches the code image and asks the user; the answer comes back through
                    // InputImageCodeCallback, which calls Login while PostStatus is the login
                    // state.
                    UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
                }
            }
            else
            {
                DoNext();
            }
        }
        /// <summary>
        /// Posts the filled login form and reports the outcome, answering any pending code prompt
        /// first so it is settled before LoginCallback runs.
        /// </summary>
        private void Login(string imageCode)
        {
            // The code field is only filled when LoginProc found one; otherwise the form goes as
            // scraped.
            if (!string.IsNullOrEmpty(imageCodeName))
            {
                TextField field = curPage.GetFieldByName(imageCodeName);
                field.FieldValue = imageCode;
            }
            // The form action is resolved against the login page, and an empty action posts back
            // to the login page itself.
            string url = curPage.Form.GetAttributeString("action", string.Empty);
            if (string.IsNullOrEmpty(url))
            {
                url = CurUrl;
            }
            else
            {
                url = GetContextUrl(CurUrl, url);
            }
            string body = null;
            PostHelper.PostForm(url, CurUrl, curPage, null, out body);
            string message = null;
            // The reply is scanned for the text after the Errors key up to the closing
            // quote-bracket; whatever is found is the error message.
            CrawlHelper.TrySubString(body, "Errors\":", "\"]", out message);
            // A non-empty reply with no error text, or one under four characters, counts as a
            // successful login.
            if (!string.IsNullOrEmpty(body) && (string.IsNullOrEmpty(message) || message.Length < 4))
            {
                if (InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(true, string.Empty);
                    InputImageCodeCallbackHandler = null;
                }
                LoginCallback(true, string.Empty);
            }
            else if (!string.IsNullOrEmpty(body))
            {
                // A reply mentioning the verification code means the code was wrong: a pending
                // prompt is answered false with the message so the user can try again, and without
                // a prompt the login fails with a code-error text.
                if (body.Contains("验证码"))
                {
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(false, message);
                        InputImageCodeCallbackHandler = null;
                    }
                    else
                    {
                        LoginCallback(false, "验证码错误");
                    }
                }
                else
                {
                    // Any other error closes the prompt as accepted, fails the login with the
                    // extracted message and logs the whole reply.
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    LoginCallback(false, message);
                    LogManager.Error(Tag + "Login(imageCode):" + body);
                }
            }
            else
            {
                DoNext();
            }
        }
        /// <summary>
        /// Starts one listing: loads the sale or rental edit form and, if it is really the form,
        /// hands on to WriteForm; otherwise reports the page's own error.
        /// </summary>
        protected override void PostHouseData()
        {
            // Counters and the building are instance fields reused between listings, so they are
            // reset before each one.
            imageCount = 0;
            typeImageCount = 0;
            innerRoomCount = 0;
            curArea = null;
            if (CurrentHouseData.DataType == HouseDataType.SellData)
            {
                CurUrl = sellUrl;
            }
            else
            {
                CurUrl = rentUrl;
            }
            string body = PostHelper.DownloadString(CurUrl, loginOk);
            if (!string.IsNullOrEmpty(body))
            {
                // The "fill in basic info" heading marks the real edit form; any other page is
                // treated as an error page.
                if (body.Contains("填写基本信息"))
                {
                    curHtml = body;
                    curPage = HousePostWebPage.Create(curHtml);
                    WriteForm();
                }
                else
                {
                    string message = null;
                    // The error text is taken from a JavaScript alert, then from an if-test string
                    // literal, then a generic form-error resource, and the page is logged.
                    CrawlHelper.TrySubString(body, "alert('", "'", out message);
                    if (string.IsNullOrEmpty(message))
                    {
                        CrawlHelper.TrySubString(body, "if ('", "' !", out message);
                    }
                    if (string.IsNullOrEmpty(message))
                    {
                        message = StringResource.FormError;
                    }
                    LogManager.Error(Tag + "PostHouseData:" + body);
                    PostNext(message);
                }
            }
            else
            {
                DoNext();
            }
        }
        /// <summary>
        /// Turns the JSON reply of a successful submit into a result: a msg value is the new
        /// listing id, a bare success flag sends it to read the online list for the id, and
        /// anything else fails with r_msg.
        /// </summary>
        void RightGo(string body)
        {
            Hashtable paramsObj = JSON.JsonDecode(body) as Hashtable;
            string getUrl = PostHelper.Url;
            if (paramsObj.Contains("msg") && paramsObj["msg"] != null)
            {
                string r_msg = paramsObj["msg"].ToString();
                string chkId = null;
                if (CurrentHouseData.DataType == HouseDataType.SellData)
                {
                    chkId = _sellPostedUrl;
                }
                else
                {
                    chkId = _rentPostedUrl;
                }
                // Example: city domain "abc" and msg "123" on a sale give the sale template filled
                // as /es/123/ on the abc subdomain, with "123" as the stored id.
                string u = string.Format(chkId, cityName, r_msg);
                ItemPostStop(HousePostStatus.Create(true, u, r_msg));
            }
            else if (paramsObj.Contains("success") && paramsObj["success"].ToString().ToLower() == "true")
            {
                // With only a success flag the id is not in the reply, so the online-listings page
                // for sale or rent is downloaded to find it.
                CurUrl = CurrentHouseData.DataType == HouseDataType.SellData ? "http://user.fangtoo.com/user/trade/index/?frame=1&type=OnlineList" : "http://user.fangtoo.com/user/lease/index/?frame=1&type=OnlineList";
                body = PostHelper.DownloadString(CurUrl, CurUrl);
                string u = null;
                string chkId = null;
                // The first link whose href ends in a slash followed by 1 to 10 digits is taken as
                // the new listing; for "/es/4567" the id becomes "4567" and the URL is resolved
                // against the list page.
                Regex rg = new Regex(@"/\d{1,10}$");

                HtmlDocument doc = HtmlDocument.Create(body);
                foreach (HtmlElement ele in doc.GetElementsByTagName("a"))
                {
                    u = ele.GetAttributeString("href", string.Empty);
                    if (rg.IsMatch(u))
                    {
                        u = GetContextUrl(CurUrl, u);
                        chkId = u.Substring(u.LastIndexOf('/') + 1);
                        break;
                    }
                }
                ItemPostStop(HousePostStatus.Create(true, u, chkId));
            }
            else
            {
                // Neither msg nor a true success flag: the reply's r_msg text is the failure
                // message.
                string errors = paramsObj["r_msg"].ToString();
                PostNext(errors);
            }
        }
        /// <summary>
        /// Finds the building for the listing's area name through the site's search, preferring an
        /// exact name match, and goes on to WriteFormEx; with no result it creates the building
        /// through AddAreaInfo.
        /// </summary>
        private void WriteForm()
        {
            string areaName = CurrentHouseData.AreaName;
            bool isSet = false;
            string body = null;
            Hashtable jot = new Hashtable();
            Hashtable areaInfo = null;
            // Building values are cleared first so a failed lookup cannot carry the previous
            // listing's building forward.
            strAreaId = null;
            strAreaName = null;
            strAddress = null;
            if (string.IsNullOrEmpty(cityName))
            {
                // The city domain, customer id and ip come from script settings in the edit page,
                // each tried with single quotes and then double quotes where both forms are
                // handled.
                CrawlHelper.TrySubString(curHtml, "cityDomain: \"", "\"", out cityName);
            }
            if (string.IsNullOrEmpty(custId))
            {
                if (!CrawlHelper.TrySubString(curHtml, "custId: '", "'", out custId))
                {
                    CrawlHelper.TrySubString(curHtml, "custId: \"", "\"", out custId);
                }
            }
            if (string.IsNullOrEmpty(ip))
            {
                if (!CrawlHelper.TrySubString(curHtml, "ip: '", "'", out ip))
                {
                    CrawlHelper.TrySubString(curHtml, "ip: \"", "\"", out ip);
                }
            }
            // Searches buildings by the listing's area name within the scraped city domain; the
            // reply is JSON with a suggestions array.
            body = PostHelper.DownloadString(GetContextUrl(CurUrl, "/Building/GetBuildingList/?cityDomain=" + cityName + "&query=" + areaName), CurUrl);

            if (!string.IsNullOrEmpty(body))
            {
                jot = JSON.JsonDecode(body) as Hashtable;
                if (jot["suggestions"] != null)
                {
                    ArrayList jotList = jot["suggestions"] as ArrayList;
                    areaInfo = null;
                    if (jotList != null && jotList.Count > 0)
                    {
                        // The first suggestion is kept as a fallback while the loop looks for one
                        // whose BuildingName equals the area name through
                        // CrawlHelper.EqualsString; a match stops the loop.
                        foreach (Object obj in jotList)
                        {
                            Hashtable tempInfo = obj as Hashtable;
                            if (areaInfo == null)
                            {
                                areaInfo = tempInfo;
                            }
                            if (CrawlHelper.EqualsString(tempInfo["BuildingName"].ToString(), areaName))
                            {
                                strAreaId = tempInfo["BuildingID"].ToString();
                                strAddress = tempInfo["Addr"].ToString();
                                strAreaName = tempInfo["BuildingName"].ToString();
                                isSet = true;
                                break;
                            }
                        }
                        // With no exact match, the first suggestion is used, so any non-empty
                        // suggestion list always yields a building.
                        if (!isSet && areaInfo != null)
                        {
                            strAreaId = areaInfo["BuildingID"].ToString();
                            strAddress = areaInfo["Addr"].ToString();
                            strAreaName = areaInfo["BuildingName"].ToString();
                            isSet = true;
                        }
                    }
                    if (!isSet)
                    {
                        strAreaId = null;
                        areaInfo = null;
                    }
                }
            }
            // Reached with nothing set when the download is empty, suggestions are missing or the
            // list is empty; in each case a new building is created.
            if (!isSet)
            {
                AddAreaInfo();
            }
            else
            {
                curArea = areaInfo;
                WriteFormEx();
            }
        }
        /// <summary>
        /// Creates the building on the site from the listing's area name, region (selected by the
        /// Wymc text) and address, then continues to WriteFormEx with the id from the reply.
        /// </summary>
        private void AddAreaInfo()
        {
            string addNewUrl = GetContextUrl(CurUrl, "/user/house/Addbuilding/?frame=1");

            string body = PostHelper.DownloadString(addNewUrl, CurUrl);

            if (!string.IsNullOrEmpty(body))
            {
                HousePostWebPage page = HousePostWebPage.Create(body);
                page.SetValue("BuildingName", CurrentHouseData.AreaName);
                page.SetSelectByText(page.GetFieldByName("RegionCode").Ele, CurrentHouseData.Wymc, 0);
                page.SetValue("Addr", CurrentHouseData.Address);
                string postUrl = GetContextUrl(CurUrl, "/user/house/CreateBuilding/");

                PostHelper.PostForm(postUrl, CurUrl, page, null, out body);
                // Success is read from the literal success flag in the reply, and the new id comes
                // from its BuildingId key; without the flag the post fails with an add-building
                // error.
                if (body.Contains("\"success\":true"))
                {
                    strAddress = CurrentHouseData.Address;
                    strAreaName = CurrentHouseData.AreaName;
                    Hashtable map = JSON.JsonDecode(body) as Hashtable;
                    strAreaId = map["BuildingId"].ToString();
                    WriteFormEx();
                }
                else
                {
                    PostNext("添加小区失败");
                }
            }
            else
            {
                PostNext("添加小区失败");
            }
        }
        /// <summary>
        /// Passes the sale form URL and the layout label text to the base login check, so a session
        /// that can open the sale form is seen as logged in.
        /// </summary>
        public override bool CheckLogin()
        {
            return CheckLogin(sellUrl, "户型：");
        }
        /// <summary>
        /// Fills the edit form from the house record by matching each table row's label text, sets
        /// the remark fields, then starts the image uploads.
        /// </summary>
        private void WriteFormEx()
        {
            // Reset per listing; only a code row found in this form sets it again.
            isSmsCode = false;
            // Hidden fields take the building chosen by WriteForm or AddAreaInfo.
            curPage.SetValue("Building.SellStatus", "0");
            curPage.SetValue("BuildingId", strAreaId);
            curPage.SetValue("Building.BuildingName", strAreaName);
            curPage.SetValue("Addr", strAddress);
            foreach (HtmlElement curEle in curPage.Form.GetElementsByTagName("tr"))
            {
                string text = curEle.Text;
                if (string.IsNullOrEmpty(text))
                {
                    continue;
                }
                // Ideographic spaces are stripped too, since the form's labels may be padded with
                // them.
                text = text.Replace(" ", "").Replace("\u00A0", "").Replace("\u3000", "");
                if (text.Contains("房屋类型："))
                {
                    curPage.SelectRadioByNextText(curEle.GetElementsByTagName("input")[0], CurrentHouseData.SubTypeName, 0);
                }
                else if (text.Contains("户型："))
                {
                    List<HtmlElement> eleList = curEle.GetElementsByTagName("select");
                    // The five selects in order take the room, office, toilet, kitchen and balcony
                    // counts.
                    curPage.SetFieldValue(eleList[0], CurrentHouseData.HouseType.RoomCount.ToString());
                    curPage.SetFieldValue(eleList[1], CurrentHouseData.HouseType.OfficeCount.ToString());
                    curPage.SetFieldValue(eleList[2], CurrentHouseData.HouseType.ToiletCount.ToString());
                    curPage.SetFieldValue(eleList[3], CurrentHouseData.HouseType.CookroomCount.ToString());
                    curPage.SetFieldValue(eleList[4], CurrentHouseData.HouseType.BalconyCount.ToString());
                }
                else if (text.Contains("面积："))
                {
                    List<HtmlElement> eleList = curEle.GetElementsByTagName("input");
                    curPage.SetFieldValue(eleList[0], CurrentHouseData.BuildArea.ToString());
                }
                else if (text.Contains("年代："))
                {
                    List<HtmlElement> eleList = curEle.GetElementsByTagName("input");
                    curPage.SetFieldValue(eleList[0], CurrentHouseData.HouseAge.ToString());
                }
                else if (text.Contains("装修："))
                {
                    curPage.SelectRadioByNextText(curEle.GetElementsByTagName("input")[0], CurrentHouseData.ShortFitmentType, -1);
                }
                else if (text.Contains("售价：") || text.Contains("租金："))
                {
                    List<HtmlElement> eleList = curEle.GetElementsByTagName("input");
                    curPage.SetFieldValue(eleList[0], CurrentHouseData.Price.ToString());
                }
                else if (text.Contains("楼层："))
                {
                    List<HtmlElement> eleList = curEle.GetElementsByTagName("input");
                    // The first input takes ProFloor and the second FloorNum.
                    curPage.SetFieldValue(eleList[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                    curPage.SetFieldValue(eleList[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                }
                else if (text.Contains("朝向："))
                {
                    curPage.SelectRadioByNextText(curEle.GetElementsByTagName("input")[0], CurrentHouseData.HouseOri, 7);
                }
                else if (text.Contains("营业税："))
                {
                    // The business-tax radio is set to "no" when the house is over five years old
                    // and "yes" otherwise.
                    curPage.SelectRadioByNextText(curEle.GetElementsByTagName("input")[0], CurrentHouseData.IsOverFiveYear ? "否" : "是", -1);
                }
                else if (text.Contains("房源标题"))
                {
                    List<HtmlElement> eleList = curEle.GetElementsByTagName("input");
                    // Title is cut to 30 characters and the description below to 500 through
                    // CrawlHelper.SubString.
                    curPage.SetFieldValue(eleList[0], CrawlHelper.SubString(CurrentHouseData.Title, 30));
                }
                else if (text.Contains("内部编号："))
                {
                    List<HtmlElement> eleList = curEle.GetElementsByTagName("input");
                    curPage.SetFieldValue(eleList[0], CurrentHouseData.UserDefineCode + _ran.Next(1000, 9000));
                }
                else if (text.Contains("编号："))
                {
                    List<HtmlElement> eleList = curEle.GetElementsByTagName("input");
                    curPage.SetFieldValue(eleList[0], CurrentHouseData.UserDefineCode + _ran.Next(1000, 9000));
                }
                else if (text.Contains("详细描述："))
                {
                    List<HtmlElement> eleList = curEle.GetElementsByTagName("textarea");
                    curPage.SetFieldValue(eleList[0], CrawlHelper.SubString(CurrentHouseData.ContentText, 500));
                }
                else if (text.Contains("是否上架"))
                {
                    // Listing-online, agency-fee and feature choices are fixed values, not taken
                    // from the house record.
                    curPage.SelectRadioByNextText(curEle.GetElementsByTagName("input")[0], "是", 0);
                }
                else if (text.Contains("出租方式："))
                {
                    // Rent-type, payment and facility rows only appear on rental forms; payment's
                    // two selects take PayNum then DepositNum.
                    curPage.SelectRadioByNextText(curEle.GetElementsByTagName("input")[0], CurrentHouseData.RentData.RentTypeString, 0);
                }
                else if (text.Contains("付款方式："))
                {
                    List<HtmlElement> eleList = curEle.GetElementsByTagName("select");
                    curPage.SetFieldValue(eleList[0], CurrentHouseData.RentData.Payment.PayNum.ToString());
                    curPage.SetFieldValue(eleList[1], CurrentHouseData.RentData.Payment.DepositNum.ToString());
                }
                else if (text.Contains("中介费："))
                {
                    curPage.SelectRadioByNextText(curEle.GetElementsByTagName("input")[0], "有", 0);
                }
                else if (text.Contains("房屋配套："))
                {
                    curPage.SelectedCheckboxByNextText(curEle.GetElementsByTagName("input")[0], CurrentHouseData.RentData.HouseHave);
                }
                else if (text.Contains("房源特点："))
                {
                    curPage.SelectRadioByNextText(curEle.GetElementsByTagName("input")[0], "离市中心近", 1);
                }
                else if (text.Contains("联系人："))
                {
                    List<HtmlElement> eleList = curEle.GetElementsByTagName("input");
                    if (eleList.Count > 0)
                    {
                        curPage.SetFieldValue(eleList[0], DisplayName);
                    }
                }
                else if (text.Contains("手机号："))
                {
                    List<HtmlElement> eleList = curEle.GetElementsByTagName("input");
                    if (eleList.Count > 0)
                    {
                        curPage.SetFieldValue(eleList[0], MobileNo);
                    }
                }
                else if (text.Contains("验证码："))
                {
                    // A code row with an input means the submit needs an SMS code; UploadImage
                    // acts on this after the uploads.
                    List<HtmlElement> eleList = curEle.GetElementsByTagName("input");
                    if (eleList.Count > 0)
                    {
                        isSmsCode = true;
                    }
                }
            }
            // The cleaned content falls back to the raw content when cleaning leaves nothing, and
            // the same text goes into every remark field the form might read.
            string remarkcontent = ScriptClear.CleanWord(CurrentHouseData.Content);
            if (string.IsNullOrEmpty(remarkcontent))
            {
                remarkcontent = CurrentHouseData.Content;
            }
            curPage.SetValue("Remark", remarkcontent);
            curPage.SetValue("Remark_1", remarkcontent);
            curPage.SetValue("RemarkContent", remarkcontent);
            curPage.SetValue("RemarkValid", remarkcontent);
            curPage.SetValue("hidRemark", remarkcontent);
            curPage.SetValue("IsUrgentSale", "false");
            curPage.SetValue("IsHot", "false");
            curPage.SetValue("X-Requested-With", "XMLHttpRequest");
            // Uploads run after the fields are set because UploadFile writes image fields into the
            // same page.
            UploadImage();
        }
        /// <summary>
        /// Uploads one picture and writes its resource id, title and reply into curPage so the
        /// later submit carries it.
        /// </summary>
        private void UploadFile(HouseImage img)
        {
            string itemType = null;
            // Layout pictures and all other pictures use different category codes, each split into
            // rental and sale variants.
            switch (img.ImageType)
            {
                case HouseImageEnum.HouseTypePic:
                    if (CurrentHouseData.DataType == HouseDataType.RentData)
                    {
                        itemType = "lht";
                    }
                    else
                    {
                        itemType = "tht";
                    }
                    typeImageCount++;
                    break;
                default:
                    if (CurrentHouseData.DataType == HouseDataType.RentData)
                    {
                        itemType = "lh";
                    }
                    else
                    {
                        itemType = "th";
                    }
                    innerRoomCount++;
                    break;
            }
            string url = "http://imgs.fangtuwang.com/file/imageupload.htm";
            Dictionary<string, string> formData = new Dictionary<string, string>();
            formData["imgData"] = "";
            formData["Filename"] = Path.GetFileName(img.LocalImage);
            // The upload config is built as a JSON string by concatenation; custId is placed
            // unquoted as a number and also as StaId.
            formData["config"] = "{\"cityDomain\":\"" + cityName + "\",\"custId\":" + custId + ",\"markName\":\" \",\"ip\":\"" + ip + "\",\"isThumbnail\":true,\"isNewPic\":true,\"isMorePic\":true,\"category\":\"" + itemType + "\",\"StaId\":\"" + custId + "\"}";
            formData["buildingId"] = "0";
            formData["cityDomain"] = cityName;
            formData["title"] = "";
            formData["itemUrl"] = "";
            formData["category"] = itemType;
            formData["totalpic"] = imageCount.ToString();
            formData["markName"] = HouseGlobal.CurrentUser.DisplayName;
            formData["Upload"] = "Submit Query";
            Dictionary<string, string> headerArgs = new Dictionary<string, string>();
            headerArgs["User-Agent"] = "Shockwave Flash";
            string referer = "http://user.fangtoo.com/Content/swf/FTPic.swf";
            // Posts the file as "upFile" with a generic binary type, along with the form data and
            // headers above.
            string responseString = UploadImage(img, formData, headerArgs, url, referer, "upFile", "application/octet-stream");
            if (!string.IsNullOrEmpty(responseString))
            {
                try
                {
                    string imgPath = null;
                    string pathId = null;
                    // Both the resId list and the wwwPath list must be in the reply, or the image
                    // is quietly left out of the form.
                    if (CrawlHelper.TrySubString(responseString, "\"resId\":[", "]", out pathId) && CrawlHelper.TrySubString(responseString, "\"wwwPath\":[\"", "\"]", out imgPath))
                    {
                        string titleName = img.ImageType == HouseImageEnum.HouseTypePic ? "typePicTitle" : "innerPicTitle";
                        string resName = img.ImageType == HouseImageEnum.HouseTypePic ? "typePicInfo" : "innerPicInfo";
                        // Field names carry the resource id, so resource id 88 on a layout picture
                        // gives typePicTitle88 and typePicInfo88, keeping each picture's fields
                        // apart.
                        titleName = titleName + pathId;
                        resName = resName + pathId;
                        curPage.SetValue(titleName, img.Title);
                        curPage.SetValue(resName, responseString);
                        imageCount++;
                        // Only the first successful image sets Pics, with the image host prefix
                        // removed to leave a path.
                        if (imageCount == 1)
                        {
                            curPage.SetValue("Pics", imgPath.Replace("http://imgs.fangtuwang.com", ""));
                        }
                        string idName = img.ImageType == HouseImageEnum.HouseTypePic ? "uploadtypeResIds" : "uploadinnerResIds";
                        TextField field = curPage.GetFieldById(idName);
                        if (img.ImageType == HouseImageEnum.HouseTypePic)
                        {
                            // AddField appends, so each image adds its own resource-id and status
                            // pair and the submit carries one entry per image.
                            curPage.AddField(new TextField("ThtResids", pathId));
                            curPage.AddField(new TextField("ThtImageStatus", "1"));
                        }
                        else
                        {
                            curPage.AddField(new TextField("ResIds", pathId));
                            curPage.AddField(new TextField("ThImgStatus", "1"));
                        }
                        curPage.AddField(new TextField("titleChoose", img.Title));
                        curPage.SetValue("HouseTypePicCount", typeImageCount.ToString());
                        curPage.SetValue("PicCount", innerRoomCount.ToString());

                        // The first id goes to resEleId while the id field is missing, empty or
                        // "0"; after that ids are added to that field as a comma list.
                        if (field == null || string.IsNullOrEmpty(field.FieldValue) || field.FieldValue == "0")
                        {
                            curPage.SetValue("resEleId", pathId);
                        }
                        else
                        {
                            field.FieldValue += "," + pathId;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error("Ixravan.UploadFile", ex, responseString);
                }
            }
        }
        /// <summary>
        /// Asks the site to send an SMS code to MobileNo; the reply and status code are not read.
        /// </summary>
        private void GetSmsCode()
        {
            string codeUrl = "http://user.fangtoo.com/home/GetCheckCode/?mobile=" + MobileNo + "&codeType=FDFTes";
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["X-Requested-With"] = "XMLHttpRequest";
            string code = null;
            string body = null;
            PostHelper.DownloadString(codeUrl, CurUrl, headers, out body, out code);
        }
        /// <summary>
        /// Uploads at most the first ten images in order, then either asks for the SMS code or
        /// submits right away.
        /// </summary>
        private void UploadImage()
        {
            List<HouseImage> imgArk = CurrentHouseData.AllImages;
            if (imgArk.Count > 10)
            {
                imgArk = imgArk.GetRange(0, 10);
            }
            foreach (HouseImage curImg in imgArk)
            {
                UploadFile(curImg);
            }
            if (isSmsCode)
            {
                // With isSmsCode set, ReGetImageCode sends the SMS and returns no image; the code
                // comes back through InputImageCodeCallback to SubmitPost.
                UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "(" + MobileNo + ")请输入短信验证码"));
            }
            else
            {
                SubmitPost(string.Empty);
            }
        }
        /// <summary>
        /// Posts the filled edit form, adding the typed code when given, and sorts the reply into
        /// success, retry of the code, or failure.
        /// </summary>
        private void SubmitPost(string imgCode)
        {
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("ValidateCode", imgCode);
            }
            string url = curPage.Form.GetAttributeString("action", string.Empty);
            if (string.IsNullOrEmpty(url))
            {
                url = CurUrl;
            }
            else
            {
                url = GetContextUrl(CurUrl, url);
            }
            string body = null;
            // The urgent and hot flags are forced false again just before posting.
            curPage.SetValue("IsUrgentSale", "false");
            curPage.SetValue("IsHot", "false");
            PostHelper.PostForm(url, CurUrl, curPage, null, out body);
            if (!string.IsNullOrEmpty(body))
            {
                // A success flag alone is not enough: an Errors text alongside it is still treated
                // as a failure and reported through the base PostNext.
                if (body.Contains("\"success\":true"))
                {
                    string message = string.Empty;
                    if (CrawlHelper.TrySubString(body, "Errors\":[\"", "\"", out message))
                    {
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(true, string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }
                        base.PostNext(message);
                    }
                    else
                    {
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(true, string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }
                        RightGo(body);
                    }
                }
                else
                {
                    LogManager.Error(Tag + "UploadImage:" + body);
                    string message = null;
                    CrawlHelper.TrySubString(body, "Errors\":[\"", "\"", out message);
                    if (string.IsNullOrEmpty(message))
                    {
                        // The failure message is tried from Errors and then r_msg, and with
                        // neither it defaults to a "same listing already posted" text.
                        CrawlHelper.TrySubString(body, "r_msg\":\"", "\"", out message);
                    }
                    if (string.IsNullOrEmpty(message))
                    {
                        message = "您之前已经发布了相同的房源了";
                    }
                    // An error about the code with a pending prompt answers false and asks again
                    // for the SMS code instead of failing the listing.
                    if (message.Contains("验证码") && InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(false, "(" + MobileNo + ")请输入短信验证码");
                        InputImageCodeCallbackHandler = null;
                    }
                    else
                    {
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(true, string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }
                        PostNext(message);
                    }
                }
            }
            else
            {
                DoNext();
            }
        }
        /// <summary>
        /// Fetches a fresh login code image, or, once the edit form needs an SMS code, requests the
        /// SMS and returns null.
        /// </summary>
        public override Image ReGetImageCode()
        {
            if (!isSmsCode)
            {
                // A random value is appended as an extra query parameter, joined with "&" or "?"
                // depending on whether the URL has a query, so each fetch gets a new image.
                string tx = (imageUrl.IndexOf("?") > -1 ? imageUrl + "&aaa=" + _ran.Next().ToString() : imageUrl + "?bbb=" + _ran.Next().ToString());
                return PostHelper.GetImage(tx, CurUrl, null);
            }
            else
            {
                GetSmsCode();
                return null;
            }
        }
        public override void ReGetImageCode(Action<Image> callback)
        {
            callback(ReGetImageCode());
        }
        /// <summary>
        /// Stores the caller's callback, which Login or SubmitPost answer and clear, and sends the
        /// code to login while logging in and to the listing submit otherwise.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            InputImageCodeCallbackHandler = callback;
            if (PostStatus == HousePostContinueType.TypeLogin)
            {
                Login(imageCode);
            }
            else
            {
                SubmitPost(imageCode);
            }
        }

        #region 刷新与删除

        protected override void RefreshHouseData()
        {
            // Sale listings are refreshed on the trade pages, rentals on the lease pages.
            string kind = CurrentHouseData.DataType == HouseDataType.SellData ? "trade" : "lease";
            // Reads the sale or rental list page to get the staff and building ids carried on its
            // ids element.
            string geturl = "http://user.fangtoo.com/user/" + kind + "/index/?frame=1&r=1436079390217";
            string html = PostHelper.DownloadString(geturl);
            string url = "/user/" + kind + "/_Refresh/?frame=1&r=1436078360117";
            url = GetContextUrl(sellUrl, url);
            HtmlDocument htmldoc = HtmlDocument.Create(html);
            List<HtmlElement> ids = htmldoc.GetElementsByTagName("ids");
            string _staId = ids[0].GetAttributeString("data-staId", string.Empty);
            string _buildingId = ids[0].GetAttributeString("data-buildingId", string.Empty);
            HousePostWebPage page = new HousePostWebPage();
            // The refresh request is a single param field holding JSON with the listing's
            // CurDataRefId and the two ids read above.
            page.SetValue("param", "{\"Id\":" + CurDataRefId + ",\"labelCounts\":0,\"CustId\":" + _staId + ",\"BuildingId\":" + _buildingId + ",\"CountRefZero\":0,\"RecordStatus\":0}");
            PostHelper.PostForm(url, url, page, null, out html);
            // Success is reported once the post returns; the refresh reply is not checked.
            ItemPostStop(HousePostStatus.Create(true, string.Empty, string.Empty));
        }
        protected override void DeleteHouseData()
        {
            // The city domain and TargetCustId are read from the sale list page and posted with
            // the listing's CurDataRefId as ids.
            string html = PostHelper.DownloadString(_tradehouseUrl);
            string cityName = HouseHelper.Instance.GetValueByParamName(html, "cityDomain", "beijing");
            if (string.IsNullOrEmpty(cityName))
            {
                throw new Exception("DeleteHouseData.cityName is null.");
            }
            string targetCustId = HtmlDocument.Create(html).GetElementById("TargetCustId").GetAttributeString("value", string.Empty);

            if (string.IsNullOrEmpty(cityName))
            {
                throw new Exception("DeleteHouseData.targetCustId is null.");
            }
            HousePostWebPage page = new HousePostWebPage();
            page.AddField(new TextField("TargetCustId", targetCustId));
            page.AddField(new TextField("city", cityName));
            page.AddField(new TextField("page", string.Empty));
            page.AddField(new TextField("ord1", string.Empty));
            page.AddField(new TextField("ids", CurDataRefId));
            page.AddField(new TextField("ord2", string.Empty));
            string body = string.Empty;
            // The delete form goes to the endpoint chosen by _deleteUrl with the city domain in
            // place, and success is reported without reading the reply.
            PostHelper.PostForm(string.Format(_deleteUrl, cityName), page, out body);
            ItemPostStop(new HousePostStatus(true, string.Empty));
        }

        #endregion
    }
}
