/*
 * Automates one property-listing website for the house posting framework. It logs in with a
 * verification code that the user types, fills and submits the sale or rent form, uploads photos,
 * and deletes or refreshes listings. LoginProc asks the user for a code, and
 * InputImageCodeCallback sends that code to SubmitLogin before login and to SubmitPost after it. A
 * successful login reads the sale and rent form links from the account page, which PostHouseData
 * and CheckLogin use later. PostHouseData fills curPage from the current house data, uploads
 * images into it and posts it, then reports through ItemPostStop on success or PostNext on
 * failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using HouseCommon;
using Openlab.Utils.Html;

namespace HouseClient
{
    /// <summary>
    /// Uses PostHelper, the login and code callbacks, CurUrl and the current house data, none of
    /// which are declared in this class.
    /// </summary>
    public class GdmmPost : HousePostBase
    {
        /// <summary>
        /// Also serves as the base URL for resolving relative links read from the account page and
        /// from form actions.
        /// </summary>
        private string loginUrl = "http://www.gdmm.com/Account/MemberLogin.aspx";

        private string Tag = "GdmmPost.";
        /// <summary>
        /// The form being filled for the current item. PostHouseData builds it, UploadImage extends
        /// it and SubmitPost reads it; delete and refresh replace it with an empty page.
        /// </summary>
        private HousePostWebPage curPage = null;
        /// <summary>
        /// Sale and rent form links read from the account page after login. They stay empty until
        /// SubmitLogin succeeds and finds the matching link texts.
        /// </summary>
        private string sellUrl = "";
        private string rentUrl = "";
        private string imgControlName = null;
        /// <summary>
        /// JSON objects for the images that uploaded successfully. UploadImage joins them with
        /// commas, and UploadImages wraps them in brackets.
        /// </summary>
        private StringBuilder sbAllImages = null;
        /// <summary>
        /// Counts successful uploads for the current item and numbers each entry's event_id, so the
        /// ids run 0, 1, 2 over successful uploads only.
        /// </summary>
        private int _uploadCount = 0;

        /// <summary>
        /// Passes UTF-8 to the base class as the encoding.
        /// </summary>
        public GdmmPost()
            : base(Encoding.UTF8)
        {
        }

        protected override void LoginProc()
        {
            // The login page is fetched first. An empty reply is treated as a network or service
            // failure and reported through LoginCallback without showing a prompt.
            var body = PostHelper.DownloadString(loginUrl);
            if (!string.IsNullOrEmpty(body))
            {
                // Gives the user a fresh code image and a prompt; the typed code comes back
                // through InputImageCodeCallback.
                this.UserInputImageCode.Invoke(new InputImageCodeArgs(this, this.ReGetImageCode(), "请输入登录验证码"));
            }
            else
            {
                this.LoginCallback.Invoke(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            // Stored so SubmitLogin or SubmitPost can tell the prompt the outcome; each path
            // invokes it at most once and then clears it.
            this.InputImageCodeCallbackHandler = callback;
            // Login and posting share one code prompt, so the login flag decides which request
            // gets the code.
            if (!_isLogin)
            {
                SubmitLogin(imageCode);
            }
            else
            {
                SubmitPost(imageCode);
            }
        }

        public override Image ReGetImageCode()
        {
            // A random t value gives each call a different image URL.
            var imageUrl = "http://www.gdmm.com/VerifyCode/VerifyCode.aspx?key=1&t=" + _ran.Next().ToString();
            var image = PostHelper.GetImage(imageUrl, loginUrl);
            return image;
        }

        public override void ReGetImageCode(Action<Image> callback)
        {
            callback.Invoke(ReGetImageCode());
        }

        private void SubmitLogin(string imgCode)
        {
            string body = null;

            // The user name, password and code go in the query string of a download request; the
            // random value at the end changes the URL on each attempt.
            string postUrl = string.Format("http://www.gdmm.com/public/ajax.aspx?action=login&chrname={0}&chrpwd={1}&chrcode={2}&flag=&_={3}", this.CurrentSiteUser.UserName, this.CurrentSiteUser.Password, imgCode, this._ran.Next());
            body = this.PostHelper.DownloadString(postUrl, loginUrl);
            if (!string.IsNullOrEmpty(body))
            {
                // A reply of exactly "1" is the only success case. The prompt is closed with true
                // before the account page is read.
                if (body == "1")
                {
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }

                    body = PostHelper.DownloadString("http://www.gdmm.com/Account/");
                    var htmlDoc = HtmlDocument.Create(body);
                    // Scans every link on the account page. Links whose text matches the rent or
                    // sale posting labels are resolved against the login URL and stored, and a
                    // later match overwrites an earlier one.
                    foreach (var tag in htmlDoc.GetElementsByTagName("a"))
                    {
                        if (tag.Text == "发布出租房源")
                        {
                            rentUrl = GetContextUrl(this.loginUrl, tag.GetAttributeString("href", string.Empty));
                        }
                        else if (tag.Text == "发布出售房源")
                        {
                            sellUrl = GetContextUrl(this.loginUrl, tag.GetAttributeString("href", string.Empty));
                        }
                    }
                    this.LoginCallback(true, string.Empty);
                    return;
                }
                else if (body.Contains("验证码") && InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(false, body);
                    InputImageCodeCallbackHandler = null;
                    return;
                }
                // Any other reply closes the prompt with true and reports the extracted error as a
                // failed login through LoginCallback.
                if (InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(true, string.Empty);
                    InputImageCodeCallbackHandler = null;
                }
                var errMsg = GetErrorMessage(body, "SubmitLogin");
                this.LoginCallback(false, errMsg);
            }
            else
            {
                if (InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(true, string.Empty);
                    InputImageCodeCallbackHandler = null;
                }

                this.LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Turns a server reply into a message for the user, trying these in order: a single-quoted
        /// alert text, a double-quoted alert text, the whole reply if it is under 50 characters, an
        /// error div, a tabmain table, and finally the generic form error. For example, a reply
        /// containing alert('x') gives x without parsing any HTML. The raw reply is always logged
        /// together with the caller's flag.
        /// </summary>
        private string GetErrorMessage(string body, string flag)
        {
            string errMsg = null;
            LogManager.Error(Tag + flag+":"+body);
            CrawlHelper.TrySubString(body, "alert('", "'", ref errMsg);
            if (string.IsNullOrEmpty(errMsg))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", ref errMsg);
            }
            if (string.IsNullOrEmpty(errMsg))
            {
                // Short replies are returned unchanged: a 49-character reply comes back as is,
                // while a 50-character one goes through HTML parsing.
                if (body.Length < 50)
                {
                    errMsg = body;
                }
                else
                {
                    var htmlDoc = HtmlDocument.Create(body);
                    var tags = htmlDoc.GetElementsByTagName("div");
                    foreach (var tag in tags)
                    {
                        // The first div with this class wins, and the text of its first paragraph
                        // is preferred over the div's whole trimmed text.
                        if (tag.CssClass == "Ant-ErrorInfo")
                        {
                            var pTags = tag.GetElementsByTagName("p");
                            if (pTags.Count > 0)
                            {
                                errMsg = pTags[0].Text;
                            }
                            else
                            {
                                errMsg = tag.Text.Trim();
                            }
                            break;
                        }
                    }
                    if (string.IsNullOrEmpty(errMsg))
                    {
                        tags = htmlDoc.GetElementsByTagName("table");
                        foreach (var tag in tags)
                        {
                            if (tag.CssClass == "tabmain")
                            {
                                // Removes the table's heading text so that only the message
                                // remains.
                                errMsg = tag.Text.Replace("提示信息", "").Trim();
                                break;
                            }
                        }
                    }
                    if (string.IsNullOrEmpty(errMsg))
                    {
                        errMsg = StringResource.FormError;
                    }
                }
            }
            return errMsg;
        }

        public override bool CheckLogin()
        {
            // Passes the sale form URL and a field label found on that form to the base check.
            // Before login, sellUrl is empty.
            return base.CheckLogin(this.sellUrl, "小区名称");
        }

        /// <summary>
        /// Submits curPage again after the user has typed a code for it. It resolves the form
        /// action to a full URL, posts the form, and reports the outcome through the prompt handler
        /// and ItemPostStop or PostNext; an empty reply goes to DoNext.
        /// </summary>
        private void SubmitPost(string imgCode)
        {
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue(imgControlName, imgCode);
            }
            string url = curPage.Form.GetAttributeString("action",string.Empty);
            // An action that is only a query string replaces the query of CurUrl: CurUrl
            // a.aspx?x=1 with action ?y=2 gives a.aspx?y=2. CurUrl itself keeps the stripped form
            // afterwards.
            if (url.StartsWith("?"))
            {
                if (CurUrl.IndexOf('?') > -1)
                {
                    CurUrl = CurUrl.Substring(0, CurUrl.IndexOf('?'));
                }
                url = CurUrl + url;
            }
            else
            {
                url = GetContextUrl(loginUrl, url);
            }
            string body = null;
            PostHelper.PostForm(url, curPage, ref body);
            if (!string.IsNullOrEmpty(body))
            {
                var errMsg = GetErrorMessage(body, "SubmitPost");
                // Counts as success when the reply has the publish-success text, or when the
                // extracted message mentions review, so a listing held for review also counts as
                // posted.
                if (body.Contains("发布成功") || errMsg.Contains("审核"))
                {
                    var aUrl = "http://www.gdmm.com/Account/MemberHouse.aspx";
                    body = PostHelper.DownloadString(aUrl);
                    var aDoc = HtmlDocument.Create(body);
                    string tmpUrl = null, adId = null;
                    // The first link ending in .html on the member listing page is taken as the
                    // new ad. Its id is the text that CrawlHelper.TrySubString finds between a
                    // dash and a dot.
                    foreach (var tag in aDoc.GetElementsByTagName("a"))
                    {
                        var titleUrl = tag.GetAttributeString("href",string.Empty);
                        if (titleUrl.EndsWith(".html"))
                        {
                            tmpUrl = GetContextUrl(this.CurUrl, titleUrl);
                            CrawlHelper.TrySubString(tmpUrl, "-", ".", ref adId);
                            break;
                        }
                    }
                    ItemPostStop(HousePostStatus.Create(true, tmpUrl, adId));
                    return;
                }
                else if (errMsg.Contains("验证码") && InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(false, errMsg);
                    InputImageCodeCallbackHandler = null;
                    return;
                }
                else
                {
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    PostNext(errMsg);
                    return;
                }
            }
            DoNext();
        }

        protected override void PostHouseData()
        {
            // Chooses the sale or rent form link read at login, based on the item's data type.
            CurUrl = this.CurrentHouseData.DataType == HouseDataType.Sale ? this.sellUrl : this.rentUrl;

            var body = PostHelper.DownloadString(CurUrl);
            if (!string.IsNullOrEmpty(body))
            {
                // Only the form at index 2 on the page is parsed into curPage, and the rows below
                // are looked up inside that form.
                string formBody = HousePostWebPage.GetFormHtmlByIndex(body, 2);
                curPage = HousePostWebPage.Create(formBody);
                // Each table row is matched by its label text and filled from CurrentHouseData.
                // Because of the else-if chain, a row is filled by the first label it contains.
                // Rows with these labels must hold the inputs or selects indexed below.
                foreach (var tag in curPage.Form.GetElementsByTagName("tr"))
                {
                    var trName = tag.Text;
                    if (trName.Contains("房源性质："))
                    {
                        var inputs = tag.GetElementsByTagName("input");
                        if (inputs.Count > 0)
                        {
                            // Checks the first input in the property-nature row.
                            curPage.GetFieldByHtmlElement(inputs[0]).Checked = true;
                        }
                    }
                    else if (trName.Contains("标题："))
                    {
                        var inputs = tag.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.Title);
                    }
                    else if (trName.Contains("小区名称："))
                    {
                        var inputs = tag.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.AreaName);
                    }
                    else if (trName.Contains("小区方位："))
                    {
                        var selects = tag.GetElementsByTagName("select");
                        // When an area id is stored, it is set directly as the select value;
                        // otherwise the option is chosen by the Wymc text.
                        if (!string.IsNullOrEmpty(this._wymcId))
                        {
                            curPage.SetFieldValue(selects[0], this._wymcId);
                        }
                        else
                        {
                            curPage.SetSelectByText(selects[0], CurrentHouseData.Wymc, 1);
                        }
                    }
                    else if (trName.Contains("小区地址："))
                    {
                        var inputs = tag.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.Address);
                    }
                    else if (trName.Contains("整套户型："))
                    {
                        // Expects five inputs in order: RoomCount, OfficeCount and ToiletCount,
                        // then ProFloor and FloorNum from HouseFloor.
                        var inputs = tag.GetElementsByTagName("input");
                        var houseType = CurrentHouseData.HouseType;
                        curPage.SetFieldValue(inputs[0], houseType.RoomCount.ToString());
                        curPage.SetFieldValue(inputs[1], houseType.OfficeCount.ToString());
                        curPage.SetFieldValue(inputs[2], houseType.ToiletCount.ToString());
                        curPage.SetFieldValue(inputs[3], CurrentHouseData.HouseFloor.ProFloor.ToString());
                        curPage.SetFieldValue(inputs[4], CurrentHouseData.HouseFloor.FloorNum.ToString());
                    }
                    else if (trName.Contains("面积："))
                    {
                        // The first input takes the build area and the second the house age.
                        var inputs = tag.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.BuildArea.ToString());
                        curPage.SetFieldValue(inputs[1], CurrentHouseData.HouseAge.ToString());
                    }
                    else if (trName.Contains("房屋装修："))
                    {
                        // The first select gets the fitment text and the second the orientation
                        // text.
                        var selects = tag.GetElementsByTagName("select");
                        curPage.SetSelectByText(selects[0], CurrentHouseData.ShortGanjiFitmentType, 2);
                        curPage.SetSelectByText(selects[1], CurrentHouseData.ShortHouseOri.ToString(), 2);
                    }
                    else if (trName.Contains("房屋类型："))
                    {
                        var selects = tag.GetElementsByTagName("select");
                        curPage.SetSelectByText(selects[0], CurrentHouseData.SubTypeName, 1);
                    }
                    else if (trName.Contains("联系电话："))
                    {
                        var inputs = tag.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], base.MobileNo);
                    }
                    else if (trName.Contains("售价："))
                    {
                        var inputs = tag.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.Price.ToString());
                    }
                    else if (trName.Contains("付款要求："))
                    {
                        // Fills the payment and rent-type selects from RentData.
                        var selects = tag.GetElementsByTagName("select");
                        curPage.SetSelectByText(selects[0], CurrentHouseData.RentData.Payment.ToBaixingString(), 1);
                        curPage.SetSelectByText(selects[1], CurrentHouseData.RentData.RentTypeString, 0);
                    }
                    else if (trName.Contains("描述："))
                    {
                        var inputs = tag.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.Content);
                    }
                    else if (trName.Contains("房屋配置："))
                    {
                        var inputs = tag.GetElementsByTagName("input");
                        // Passes the row's first input and HouseHave to
                        // SelectedCheckboxByNextText, which ticks the matching options.
                        curPage.SelectedCheckboxByNextText(inputs[0], CurrentHouseData.RentData.HouseHave);
                    }
                }
                // Images are uploaded before posting, so their URLs are written into curPage
                // fields that are sent with the form.
                UploadImages();


                // The form's action is read but then replaced by a fixed add-house URL built from
                // the data type and the form page URL. A sale item gives saction=addhouseSale and
                // a rent item gives saction=addhouserent.
                var submitUrl = curPage.Form.GetAttributeString("action",string.Empty);
                var padTotal = CurrentHouseData.DataType == HouseDataType.Sale ? "Sale" : "rent";
                submitUrl = GetContextUrl(this.CurUrl, "/Account/MemberHouseAddOver.aspx?saction=addhouse" + padTotal + "&from=" + this.CurUrl);
                this.PostHelper.PostForm(submitUrl, curPage, ref body);
                if (!string.IsNullOrEmpty(body))
                {
                    // Only the publish-success text counts as success here. Any other reply is
                    // turned into a message by GetErrorMessage and passed to PostNext.
                    if (body.Contains("发布成功"))
                    {
                        string adUrl = null, adId = null;
                        // Same lookup as in SubmitPost: the first .html link on the member listing
                        // page gives the ad URL and id.
                        body = this.PostHelper.DownloadString("http://www.gdmm.com/Account/MemberHouse.aspx");
                        var bodyDoc = HtmlDocument.Create(body);
                        foreach (var tag in bodyDoc.GetElementsByTagName("a"))
                        {
                            var curTagUrl = tag.GetAttributeString("href",string.Empty);
                            if (curTagUrl.EndsWith(".html"))
                            {
                                adUrl = GetContextUrl(CurUrl, curTagUrl);
                                CrawlHelper.TrySubString(adUrl, "-", ".", ref adId);
                                break;
                            }
                        }

                        ItemPostStop(HousePostStatus.Create(true, adUrl, adId));
                        return;
                    }
                    else
                    {
                        var errMsg = GetErrorMessage(body, "PostHouseData");
                        PostNext(errMsg);
                        return;
                    }
                }
                // Reached when the form post returns nothing; the final PostNext below covers an
                // empty form page.
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
                return;
            }
            PostNext("请确认网络连接是否正确，并且检查服务是否打开");
        }

        /// <summary>
        /// Uploads at most the first eight images of the item, in order, so eleven images upload
        /// only the first eight. It first resets the per-item image state so entries from the
        /// previous item are not carried over. If any upload succeeds, the collected entries are
        /// stored in the images field as a JSON array.
        /// </summary>
        private void UploadImages()
        {
            List<HouseImage> imgs = CurrentHouseData.AllImages;
            if (imgs.Count > 8)
            {
                imgs = imgs.GetRange(0, 8);
            }

            sbAllImages = new StringBuilder();
            _uploadCount = 0;
            foreach (var img in imgs)
            {
                UploadImage(img);
            }
            if (sbAllImages.Length > 0)
            {
                curPage.SetValue("images", "[" + sbAllImages.ToString() + "]");
            }
        }

        /// <summary>
        /// Sends one local image to the site's upload handler. On a reply containing error 0, it
        /// records the returned URLs in curPage. A failed upload adds nothing and does not advance
        /// _uploadCount.
        /// </summary>
        private void UploadImage(HouseImage img)
        {

            var fileName = System.IO.Path.GetFileName(img.LocalImage);
            // Upload options go in the query string, with the local file name added at the end as
            // name.
            var imageUploadUrl = "/SWFupload/upload.ashx?maxSize=512000&thumbWidth=320&watermarkMiddle=true&from=HouseSales&resizeCutEnable=false&middleHeight=208&resizeHeight=450&thumbHeight=240&middleWidth=334&debug=false&maxNum=20&createThumb=true&createMiddle=false&type=gif,jpg,jpeg,png,bmp&uploadDir=Upload/images/&resizeWidth=600&watermark=true&name=" + fileName;
            var imgUrl = GetContextUrl(this.CurUrl, imageUploadUrl);

            Dictionary<string, string> dicHeader = new Dictionary<string, string>();
            // A fixed User-Agent and the Filename and Upload form fields go with the file, which
            // is sent under the Filedata field name as a generic binary type.
            dicHeader["User-Agent"] = "Shockwave Flash";

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["Filename"] = fileName;
            dic["Upload"] = "Submit Query";
            string html = base.UploadImage(img, dic, dicHeader, imgUrl, this.CurUrl, "Filedata", "application/octet-stream");


            if (!string.IsNullOrEmpty(html) && html.Contains("\"error\":0"))
            {
                var res = JSON.JsonDecode(html) as Hashtable;
                // Reads the first element of the info array; its url and thumbUrl are used below.
                var resData = (res["info"] as ArrayList)[0] as Hashtable;

                // Adds a comma before every entry except the first, so the entries form a list
                // once wrapped in brackets.
                if (sbAllImages.Length > 0)
                {
                    sbAllImages.Append(",");
                }
                var firstImg = this.curPage.GetFieldByName("AntFirstImages");
                // AntFirstImages keeps only the first successful image URL, while AntAllImages
                // collects every URL separated by commas; after two uploads it holds u1,u2.
                if (firstImg == null || string.IsNullOrEmpty(firstImg.FieldValue))
                {
                    curPage.SetValue("AntFirstImages", GetContextUrl(this.CurUrl, resData["url"].ToString()));
                }
                var allImg = this.curPage.GetFieldByName("AntAllImages");
                if (allImg == null || string.IsNullOrEmpty(allImg.FieldValue))
                {
                    curPage.SetValue("AntAllImages", GetContextUrl(this.CurUrl, resData["url"].ToString()));
                }
                else
                {
                    allImg.FieldValue += "," + GetContextUrl(this.CurUrl, resData["url"].ToString());
                }

                // A key taken from the current tick count names each entry and is repeated as its
                // id.
                var key = "tmp" + DateTime.Now.Ticks.ToString();
                sbAllImages.Append("{\"" + key + "\":{\"image\":\"" + resData["url"].ToString() + "\""
                    + ",\"thumb_image\":\"" + resData["thumbUrl"].ToString() + "\""
                    + ",\"middle_image\":\"" + resData["thumbUrl"].ToString() + "\""
                    + ",\"event_id\":\"SWFUpload_0_" + _uploadCount.ToString() + "\",\"id\":\"" + key + "\",\"is_new\":true}}");
                _uploadCount++;
            }
        }

        string _wymcId = null;
        private void GetAreaInfo()
        {
            _wymcId = null;
            var searchUrl = "http://www.gdmm.com/public/ajax.aspx?action=ShowHouseAgent&keyword=" + CurrentHouseData.AreaName + "&_=" + _ran.Next();
            var body = PostHelper.DownloadString(searchUrl);
            if (!string.IsNullOrEmpty(body))
            {
                var items = body.Split('§');
                foreach (var item in items)
                {
                    var parts = item.Split('±');
                    if (parts.Length == 3 && parts[0] == CurrentHouseData.AreaName)
                    {
                        _wymcId = parts[2];
                        break;
                    }
                }
            }
        }

        protected override bool RemoteDeleteHouseData()
        {
            // Without the reference id of the posted listing there is nothing to delete, so false
            // is returned.
            if (string.IsNullOrEmpty(this.CurDataRefId))
                return false;

            // The time since the Unix epoch in ticks, shortened by CrawlHelper.SubString to 13
            // characters, is sent as the _ parameter.
            var nowTicks = DateTime.Now - new DateTime(1970, 1, 1);
            var ticks = CrawlHelper.SubString(nowTicks.Ticks.ToString(), 13);
            var postUrl = "http://www.gdmm.com/public/ajax.aspx?action=deletehouse&InfoID=" + base.CurDataRefId + "&_=" + ticks;
            string body = string.Empty;
            // A fresh empty page replaces curPage, so the post carries no form fields.
            curPage = new HousePostWebPage();
            PostHelper.PostForm(postUrl, postUrl, curPage, null, ref body);
            if (!string.IsNullOrEmpty(body))
            {
                // Only a reply of exactly "0" counts as deleted. Anything else, including an empty
                // reply, is logged and returns false.
                if (body == "0")
                {
                    return true;
                }
            }
            LogManager.Error(Tag + "RemoteDeleteHouseData:" + body);
            return false;
        }

        protected override void DeleteHouseData()
        {
            // Maps the remote result to ItemPostStop with a deletion-success message, or to
            // PostNext with a deletion-failure message.
            if (this.RemoteDeleteHouseData())
                ItemPostStop(HousePostStatus.Create(true, "删除成功", string.Empty));
            else
                PostNext("删除失败");
        }

        protected override void RefreshHouseData()
        {
            var postUrl = "http://www.gdmm.com/public/ajax.aspx?action=flushhouseall&InfoID=" + base.CurDataRefId;
            string body = string.Empty;
            curPage = new HousePostWebPage();
            PostHelper.PostForm(postUrl, postUrl, curPage, null, ref body);
            if (!string.IsNullOrEmpty(body))
            {
                // A reply containing Success ends the item as refreshed. Other replies are passed
                // to PostNext as the message, and an empty reply gives a generic refresh-failure
                // message.
                if (body.Contains("Success"))
                {
                    ItemPostStop(HousePostStatus.Create(true, "刷新成功", string.Empty));
                }
                else
                {
                    PostNext(body);
                }
            }
            else
            {
                PostNext("刷新失败");
            }
        }
    }
}
