/*
 * Automates publishing, and removing, house listings on a property website through the
 * HousePostBase hooks for login, posting and deletion. LoginProc fills and posts the login form,
 * then judges the result by the final URL; it keeps the authkey value and the sell and rent form
 * addresses that later steps depend on. PostHouseData opens the sell or rent form, and WriteForm
 * resolves the community and fills table rows by their label text. UploadImage and UploadFile then
 * call each other, uploading one queued image at a time until the queue is empty and the form is
 * submitted. DeleteHouseData pages through the broker's listing tables to find the current item
 * and sends a state-change request for it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Web;
using System.IO;
using Openlab.Utils.Html;


namespace HouseClient
{
    /// <summary>
    /// State set during login, namely authKey and the two post URLs, stays on the instance and is
    /// reused by every later listing and deletion it handles.
    /// </summary>
    public class PostIxravan : HousePostBase
    {
        #region Vars

        /// <summary>
        /// Used only by the delete path; it is read lazily from the first listing page
        /// DeleteHouseData receives.
        /// </summary>
        private string _authkey;
        private string loginUrl = "http://www.tofun.cn/yonghu/denglu.jsp";
        private string loginCheck = "http://www.tofun.cn/yonghu/doLogin.jsp";
        /// <summary>
        /// Prefix of the URL reached after a successful login; the authkey query value appears in
        /// it.
        /// </summary>
        private string loginOk = "http://www.tofun.cn/mytofun/jjr/?authkey=";
        /// <summary>
        /// The authkey query string is appended to this URL during login, or the URL is replaced by
        /// a link scraped from the broker home page.
        /// </summary>
        private string postSellUrl = "http://www.tofun.cn/mytofun/jjr/tofun_sell.jsp";
        private string postRentUrl = "http://www.tofun.cn/mytofun/jjr/tofun_rent.jsp";

        /// <summary>
        /// Form currently being filled; it holds the login form first and is then replaced by the
        /// listing form in PostHouseData.
        /// </summary>
        private HousePostWebPage curPage = null;
        private HtmlDocument curDoc = null;
        private string Tag = "PostIxravan.";
        /// <summary>
        /// Captured from the post-login URL and sent as a parameter on every image upload request.
        /// </summary>
        private string authKey = null;
        /// <summary>
        /// Images still waiting to upload; UploadImage dequeues from it and only submits the form
        /// once it is empty.
        /// </summary>
        private Queue<HouseImage> _imageList = null;
        private Encoding curEncoding = Encoding.UTF8;
        /// <summary>
        /// Per upload-field image counts, used to number image ids; for example, the second outdoor
        /// image gets the id "type1_12".
        /// </summary>
        private Dictionary<string, int> dictImageCount = null;

        /// <summary>
        /// Counts images across the whole listing; the first one is also written into an extra
        /// cover field.
        /// </summary>
        private int totalImageCount = 0;

        #endregion

        #region HousePostBase Members

        public PostIxravan()
            : base(Encoding.UTF8)
        {

        }


        /// <summary>
        /// Result reaches the base class only through LoginCallback: false with the site's error
        /// text, false with an empty message, or true.
        /// </summary>
        protected override void LoginProc()
        {
            string html = PostHelper.DownloadString(this.loginUrl);
            HtmlDocument doc = HtmlDocument.Create(html);
            HtmlElement formElem = doc.GetElementById("aspnetForm");

            this.curPage = new HousePostWebPage(formElem);
            this.curPage.GetFieldByName("userName").FieldValue = this.CurrentSiteUser.UserName;
            this.curPage.GetFieldByName("psw").FieldValue = this.CurrentSiteUser.Password;

            // An empty form action posts back to the login page itself; otherwise the action is
            // resolved against the login page URL.
            string posturl = curPage.Form.GetAttributeString("action", string.Empty);
            if (string.IsNullOrEmpty(posturl))
                posturl = this.loginUrl;
            else
                posturl = GetContextUrl(this.loginUrl, posturl);

            // The response body comes back through the ref html, and PostHelper.Url holds the URL
            // the request ended on, which the checks below inspect.
            PostHelper.PostForm(posturl, this.loginUrl, curPage, null, ref html);

            // Ending on the login or login-check page means the credentials were rejected; the
            // first div with class loginErr supplies the message, which stays null if that div's
            // text is blank.
            if (PostHelper.Url.IndexOf(this.loginUrl, System.StringComparison.InvariantCultureIgnoreCase) > -1 ||
                    PostHelper.Url.IndexOf(this.loginCheck, System.StringComparison.InvariantCultureIgnoreCase) > -1)
            {
                doc = HtmlDocument.Create(html);
                var divList = doc.GetElementsByTagName("div");
                string errorMsg = null;
                foreach (HtmlElement div in divList)
                {
                    if (div.GetAttributeString("class", string.Empty) == "loginErr")
                    {
                        if (!string.IsNullOrEmpty(div.Text) && div.Text.Trim().Length > 0)
                            errorMsg = div.Text.Trim();
                        break;
                    }
                }
                this.LoginCallback(false, errorMsg);
                return;
            }

            // Success is recognised by landing on the loginOk prefix or on a broker index path.
            if (PostHelper.Url.IndexOf(this.loginOk, System.StringComparison.InvariantCultureIgnoreCase) > -1 || PostHelper.Url.IndexOf("/broker/index.action", System.StringComparison.InvariantCultureIgnoreCase) > -1)
            {
                if(string.IsNullOrEmpty(this.authKey))
                {
                    #region 取得authkey
                    // Example: a final URL ending "?authkey=abc" has no '&' or '#', so endIndex
                    // becomes the URL length and the key read is "abc".
                    string authkeystr = "authkey=";
                    int authKeyStrIndex = PostHelper.Url.IndexOf(authkeystr);
                    if (authKeyStrIndex > -1)
                    {
                        authKeyStrIndex += authkeystr.Length;
                        int endIndex = PostHelper.Url.IndexOf('&');
                        if (endIndex == -1)
                            endIndex = PostHelper.Url.IndexOf('#');
                        if (endIndex == -1)
                            endIndex = PostHelper.Url.Length;
                        this.authKey = PostHelper.Url.Substring(authKeyStrIndex, endIndex - authKeyStrIndex);
                    }
                    #endregion
                    // This runs only while authKey is still empty; once a key is known, later
                    // logins take the else branch instead.
                    this.postSellUrl += "?authkey="+this.authKey;
                    this.postRentUrl += "?authkey="+this.authKey;
                }
                else
                {
                    #region 取得出售、出租地址

                    // With a key already known, the sell and rent form addresses are taken from
                    // the broker home page links whose text mentions publishing and whose href
                    // carries authkey.
                    html = PostHelper.DownloadString("http://www.tofun.cn/mytofun/jjr/");
                    doc = HtmlDocument.Create(html);
                    foreach (HtmlElement a in doc.GetElementsByTagName("a"))
                    {
                        string href = a.GetAttributeString("href", string.Empty);
                        if (CrawlHelper.ContainsString(a.Text, "发布出售") && href.Contains("authkey"))
                        {
                            this.postSellUrl = GetContextUrl(this.PostHelper.Url, href);
                        }
                        else if (CrawlHelper.ContainsString(a.Text, "发布出租") && href.Contains("authkey"))
                        {
                            this.postRentUrl = GetContextUrl(this.PostHelper.Url, href);
                        }
                    }
                    #endregion
                }

                LoginCallback(true, string.Empty);
            }
            else
            {
                // Any other landing page is logged with its HTML and reported as a failed login
                // with no message.
                LogManager.Error(this.Tag + "LoginProc:" + html);
                this.LoginCallback(false, string.Empty);
            }
        }

        /// <summary>
        /// Treats the session as logged in when the sell form page contains the room-type label.
        /// </summary>
        public override bool CheckLogin()
        {
            return base.CheckLogin(this.postSellUrl, "房型：");
        }

        private void WriteForm()
        {
            // The community name is shortened one character at a time until the site's search
            // returns entries; for example "ABCD" becomes "ABC", then "AB", and so on, until it is
            // empty.
            string communityName = CurrentHouseData.AreaName;

            bool findCommunity = false;
            string communityNameRet = null;
            string communityIdRet = null;
            string addressRet = null;
            while (communityName.Length > 0)
            {
                string json = this.PostHelper.DownloadString("http://www.tofun.cn/mytofun/jjr/tofan_list_community.jsp?kw=" + HttpUtility.UrlEncode(communityName), postSellUrl);
                if (!string.IsNullOrEmpty(json))
                {
                    HtmlDocument doc = HtmlDocument.Create(json);
                    var liList = doc.GetElementsByTagName("li");
                    // Any non-empty result list counts as found; if no entry's name contains the
                    // search term, the values of the last entry are kept.
                    if (liList.Count > 0)
                    {
                        findCommunity = true;
                        foreach (HtmlElement li in liList)
                        {
                            string xml = li.XHTML;
                            // Each li carries a quoted JavaScript argument list read in the order
                            // name, id, address.
                            string[] paramArray = HouseHelper.Instance.ParseJsParam(xml, '\'');
                            communityNameRet = paramArray[0];
                            communityIdRet = paramArray[1];
                            addressRet = paramArray[2];

                            if (communityNameRet == communityName || communityNameRet.IndexOf(communityName) > -1)
                            {
                                findCommunity = true;
                                break;
                            }
                        }
                    }
                }
                if (!findCommunity)
                    communityName = communityName.Substring(0, communityName.Length - 1);
                else
                    break;
            }

            if (!findCommunity)
            {
                // No search result for any prefix of the name ends this listing with the area
                // error.
                PostNext(StringResource.AreaError);
                return;
            }

            // The id from the search populates the form's commId field.
            curPage.GetFieldByName("commId").FieldValue = communityIdRet;

            #region 填表单

            // Rows are recognised by their label text and tested in the else-if order below, so
            // the first matching label decides how a row is filled.
            foreach (HtmlElement tr in curPage.Form.GetElementsByTagName("tr"))
            {
                string xml = tr.Text;
                if (string.IsNullOrEmpty(xml))
                    continue;
                // A row holding both community labels is skipped, so only the rows that carry one
                // of them are filled.
                if (xml.Contains("小区名称：") && xml.Contains("小区地址："))
                    continue;
                #region 小区名,地址类型
                if (xml.Contains("小区名称："))
                {
                    var ips = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(ips[0], communityNameRet);
                }
                else if (xml.Contains("小区地址："))
                {
                    var ips = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(ips[0], addressRet);
                }
                else if (xml.Contains("自定义编号："))
                {
                    var ips = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(ips[0], CurrentHouseData.UserDefineCode);
                }
                else if (xml.Contains("产证面积：") || xml.Contains("室内面积："))
                {
                    var ips = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(ips[0], CurrentHouseData.BuildArea.ToString());
                }
                #endregion
                #region 室、厅、卫、阳台
                else if (xml.Contains("房型："))
                {
                    // The four selects are taken in order as rooms, halls, toilets and balconies.
                    var selects = tr.GetElementsByTagName("select");
                    curPage.SetFieldValue(selects[0], CurrentHouseData.HouseType.RoomCount.ToString());
                    curPage.SetFieldValue(selects[1], CurrentHouseData.HouseType.OfficeCount.ToString());
                    curPage.SetFieldValue(selects[2], CurrentHouseData.HouseType.ToiletCount.ToString());
                    curPage.SetFieldValue(selects[3], CurrentHouseData.HouseType.BalconyCount.ToString());
                }
                #endregion
                #region 售价/租金
                else if (xml.Contains("售价：") || xml.Contains("租金："))
                {
                    var fds = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(fds[0], CurrentHouseData.Price.ToString());
                }
                #endregion
                #region 付租方式
                else if (xml.Contains("付租方式："))
                {
                    var fds = tr.GetElementsByTagName("input");
                    // First input takes the deposit months, second the payment months.
                    curPage.SetFieldValue(fds[0], CurrentHouseData.RentData.Payment.DepositNum.ToString());
                    curPage.SetFieldValue(fds[1], CurrentHouseData.RentData.Payment.PayNum.ToString());
                }
                #endregion
                #region 租赁方式
                else if (xml.Contains("租赁方式："))
                {
                    var fds = tr.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(fds[0], CurrentHouseData.RentData.RentTypeString, 0);
                }
                #endregion
                #region 楼层以及总楼层
                else if (xml.Contains("楼层："))
                {
                    var fds = tr.GetElementsByTagName("input");
                    // First input takes the floor of the house, second the total floor count.
                    curPage.SetFieldValue(fds[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                    curPage.SetFieldValue(fds[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                }
                #endregion
                #region 建成年代
                else if (xml.Contains("建成年代："))
                {
                    var fds = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(fds[0], CurrentHouseData.HouseAge.ToString());
                }
                #endregion
                #region 是否带租约
                else if (xml.Contains("是否带租约："))
                {
                    var fds = tr.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(fds[0], CurrentHouseData.IsRent, 0);
                }
                #endregion
                #region 房屋配置
                else if (xml.Contains("房屋配置："))
                {
                    // This row and the facilities row below are both checked from the same
                    // HouseHave list.
                    curPage.SelectedCheckboxByNextText(tr.GetElementsByTagName("input")[0], CurrentHouseData.RentData.HouseHave);
                }
                #endregion
                #region 基础设施
                else if (xml.Contains("基础设施："))
                {
                    curPage.SelectedCheckboxByNextText(tr.GetElementsByTagName("input")[0], CurrentHouseData.RentData.HouseHave);
                }
                #endregion
                #region 装修情况
                else if (xml.Contains("装修情况："))
                {
                    var fds = tr.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(fds[0], CurrentHouseData.ShortFitmentType, 0);
                }
                #endregion
                #region 房屋类型
                else if (xml.Contains("房屋类型："))
                {
                    var fds = tr.GetElementsByTagName("input");
                    // The office-building subtype name is replaced with the site's own label for
                    // that option before matching a radio button.
                    curPage.SelectRadioByNextText(fds[0], CurrentHouseData.SubTypeName == "写字楼" ? "办公楼" : CurrentHouseData.SubTypeName, 0);
                }
                #endregion
                #region 房屋朝向
                else if (xml.Contains("房屋朝向："))
                {
                    var ips = tr.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(ips[0], CurrentHouseData.HouseOri, 0);
                }
                #endregion
                #region 购房
                else if (xml.Contains("是否限购："))
                {
                    var ips = tr.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(ips[0], "64", 0);
                }
                #endregion
                #region 房源标题
                else if (xml.Contains("房源标题："))
                {
                    var ips = tr.GetElementsByTagName("input");
                    // Titles are cut by CrawlHelper.SubString to 30.
                    curPage.SetFieldValue(ips[0], CrawlHelper.SubString(CurrentHouseData.Title, 30));
                }
                #endregion
                #region 房源描述
                else if (xml.Contains("房源描述："))
                {
                    var ips = tr.GetElementsByTagName("textarea");
                    curPage.SetFieldValue(ips[0], CurrentHouseData.Content);
                }
                #endregion
            }
            #endregion

          
            // Submission happens only after this chain of uploads has worked through every image.
            List<HouseImage> allImages = this.CurrentHouseData.AllImages;
            this._imageList = HouseHelper.Instance.ListToQueue(allImages);
            UploadImage();           
        }

        /// <summary>
        /// Each call either uploads one image, and is called again from UploadFile, or submits the
        /// form; the call depth therefore grows with the image count.
        /// </summary>
        private void UploadImage()
        {
            if (this._imageList.Count > 0)
            {
                HouseImage img = this._imageList.Dequeue();
                UploadFile(img);
            }
            else
            {
                string posturl = curPage.Form.GetAttributeString("action", string.Empty);
                if (string.IsNullOrEmpty(posturl))
                    posturl = this.CurUrl;
                else
                    posturl = GetContextUrl(this.CurUrl, posturl);

                string html = string.Empty;
                PostHelper.UploadImages(posturl, this.CurUrl, curPage, null, ref html);

                // Still being on the form's action URL after submitting means the site rejected
                // the post; the text between the error marker and "</li>" is shown, with a
                // duplicate-listing message used when none is found.
                if (this.PostHelper.Url.IndexOf(posturl, System.StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    string msg = null;
                    CrawlHelper.TrySubString1(html, "错误！", "</li>", ref msg);
                    LogManager.Error(this.Tag + "UploadImage:" + html);
                    PostNext(string.IsNullOrEmpty(msg) ? "您之前已经发布了相同的房源了" : msg.Replace("<li>", ""));
                    return;
                }

                // The result page contains a link to view the new listing, and its href is made
                // absolute for the success status.
                if (this.PostHelper.Url.IndexOf("http://www.tofun.cn/mytofun/jjr/tofun_result", System.StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    string detailUrl = null;
                    HtmlDocument hd = HtmlDocument.Create(html);
                    foreach (HtmlElement a in hd.GetElementsByTagName("a"))
                    {
                        if (a.Text.Contains("浏览该房源"))
                        {
                            detailUrl = a.GetAttributeString("href", string.Empty);
                            break;
                        }
                    }

                    ItemPostStop(HousePostStatus.Create(true, GetContextUrl(this.loginUrl, detailUrl)));
                }
                else
                {
                    // Any other outcome is logged with the page and the poster moves on to the
                    // next item.
                    LogManager.Error(this.Tag + "UploadImage:" + html);
                    DoNext();
                }
            }
        }

        /// <summary>
        /// Maps the image type to the site's type code and upload field name, then bumps that
        /// field's counter before uploading.
        /// </summary>
        private void UploadFile(HouseImage img)
        {
            int intImgCount = 0;
            this.totalImageCount++;

            string type = null;
            string uploadFieldName = null;
            switch (img.ImageType)
            {
                case HouseImageEnum.房型图:
                    type = "0";
                    uploadFieldName = "type1_0";
                    break;
                case HouseImageEnum.户外图:
                    type = "1";
                    uploadFieldName = "type1_1";
                    break;
                case HouseImageEnum.其它:
                    type = "3";
                    uploadFieldName = "type1_3";
                    break;
            }
            this.dictImageCount.TryGetValue(uploadFieldName, out intImgCount);
            intImgCount++;
            this.dictImageCount[uploadFieldName] = intImgCount;


            // An empty double_size parameter goes with the upload, and the User-Agent header is
            // set to the given value.
            Dictionary<string, string> paramHeader = new Dictionary<string, string>();
            paramHeader["double_size"] = "";
            Dictionary<string, string> paramSupper = new Dictionary<string, string>();
            paramSupper["User-Agent"] = "Shockwave Flash";
            string uploadText = this.UploadImage(img, paramHeader, paramSupper,
                string.Concat("http://www.tofun.cn/mytofun/java/fileupload.jsp?type=", type, "&funame=", uploadFieldName, "&authKey=", this.authKey),
                this.CurUrl, "name", "image/pjpeg");

            if (!string.IsNullOrEmpty(uploadText))
            {
                // The response is expected to be JSON with url and name keys; a missing key throws
                // inside the try, is logged, and the chain still continues.
                Hashtable hash = JSON.JsonDecode(uploadText) as Hashtable;
                if (hash != null)
                {
                    try
                    {
                        string url = hash["url"].ToString();
                        string name = hash["name"].ToString();
                        // Example: the second floor-plan image gets uploadFieldName "type1_0" and
                        // count 2, so its id is "type1_02" and its URL field is "url_type1_02".
                        string imgid = uploadFieldName + intImgCount;
                        
                        var field = new TextField("url_" + imgid, url);
                        curPage.AddField(field);

                        field = new TextField("upload" + uploadFieldName, imgid);
                        curPage.AddField(field);

                        field = new TextField("desc_" + imgid, "");
                        curPage.AddField(field);

                        // The first image of the listing is also written into url_type1_41.
                        if (this.totalImageCount == 1)
                        {
                            curPage.AddField(new TextField("url_type1_41", url));
                        }

                        if (img.ImageType == HouseImageEnum.其它)
                        {
                            // field refers to the desc_ field here, so only images of the other
                            // type get their title as a description.
                            field.FieldValue = img.Title;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.Error("Ixravan.UploadFile", ex, uploadText);
                    }
                }
            }

            // The next image, or the final submission, follows whether or not this upload
            // succeeded.
            this.UploadImage();
        }

        protected override void PostHouseData()
        {
            // Counters are reset per listing so image ids restart from 1.
            this.totalImageCount = 0;
            this.dictImageCount = new Dictionary<string, int>();

            if (this.CurrentHouseData.DataType == HouseDataType.SaleHouse)
                this.CurUrl = this.postSellUrl;
            else
                this.CurUrl = this.postRentUrl;

            // The sell URL is sent as the referrer for both the sale and the rent pages.
            string html = PostHelper.DownloadString(this.CurUrl, this.postSellUrl);
            if (!string.IsNullOrEmpty(html))
            {
                // Only a page whose text contains the publish marker is treated as the form; both
                // sale and rent forms are read from the sellForm element.
                if (html.Contains("发布出"))
                {
                    this.curDoc = HtmlDocument.Create(html);
                    var newHouseFormElem = this.curDoc.GetElementById("sellForm");

                    this.curPage = new HousePostWebPage(newHouseFormElem);
                    this.WriteForm();
                    return;
                }
                LogManager.Error(this.Tag + "PostHouseData:" + html);
                this.DoNext();
                return;
            }
            this.DoNext();

        }

        #endregion

        #region Delete

        string _deleteUrl
        {
            get
            {

                // {0} is the authkey, {1} the current tick count and {2} the GetHid result.
                string template = "http://www.tofun.cn/mytofun/jjr/mark.jsp?authkey={0}&child=&d={1}&hid={2}&value=5&action=upstate";
                return template;
            }

        }

        string _deleteForeachPageUrl
        {
            get
            {
                // {0} is the page number; Type is 1 for sale listings and 0 otherwise.
                if (this.CurData.DataType == HouseDataType.SaleHouse)
                    return "http://www.tofun.cn/mytofun/jjr/list.jsp?Type=1&o=0&r=0&recom=3&skw=&communityID=0&p={0}";
                else
                    return "http://www.tofun.cn/mytofun/jjr/list.jsp?Type=0&o=0&r=0&recom=3&skw=&communityID=0&p={0}";
            }
        }


        string GetAuthkey(string html)
        {
            // Reads the authkey parameter from the listing page HTML and throws when the page has
            // none.
            string val = HouseHelper.Instance.GetValueByParamName(html, "authkey", string.Empty);
            if (string.IsNullOrEmpty(val))
                throw new Exception("Pelmevex.LoadDeleteParams.get._deleteVerifyhash error.");

            return val;
        }

        string GetHid()
        {
            return string.Empty;
        }

        protected override void DeleteHouseData()
        {
            // Set only if the item's row is found and the state-change request returns a non-empty
            // body.
            bool deleted = false;
            DeleteByForeachPage.Do
                (
                this.PostHelper,
                this._deleteForeachPageUrl,
                (ex, html) =>
                        {
                            // The callback returns true once a row containing the item's reference
                            // id is found, and false for pages without it or after a failed
                            // download.
                            if (ex == null && !string.IsNullOrEmpty(html))
                            {
                                // The key is read from the first successfully downloaded page and
                                // reused for the later pages.
                                if (string.IsNullOrEmpty(this._authkey))
                                {
                                    this._authkey = GetAuthkey(html);
                                }

                                HtmlDocument doc = HtmlDocument.Create(html);
                                foreach (HtmlElement elemTable in doc.GetElementsByTagName("table"))
                                {
                                    if (CrawlHelper.EqualsString(elemTable.GetAttributeString("class", string.Empty), "FYTable"))
                                    {
                                        foreach (HtmlElement elemTr in doc.GetElementsByTagName("tr"))
                                        {
                                            if (CrawlHelper.ContainsString(elemTr.HTML, this.CurDataRefId))
                                            {
                                                // The row id with "trline" removed must be non-empty
                                                // before the request is sent.
                                                string d = CrawlHelper.ClearStrings(elemTr.Id, "trline");

                                                if (!string.IsNullOrEmpty(d))
                                                {
                                                    deleted = !string.IsNullOrEmpty(this.PostHelper.DownloadString(string.Format(this._deleteUrl, _authkey, DateTime.Now.Ticks, GetHid())));
                                                }
                                                return true;
                                            }
                                        }//foreach tr
                                    }
                                }//foreach
                            }
                            return false;
                        }
                );

            // Reports the outcome after paging stops; deleted stays false when no matching row was
            // found.
            ItemPostStop(new HousePostStatus(deleted, string.Empty));
        }

        #endregion


    }

}
