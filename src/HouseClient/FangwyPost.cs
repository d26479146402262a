/*
 * Posts property listings to one listing site by driving its member web pages. Login downloads the
 * login form, fills in the account, and either submits it directly or waits for the user to enter
 * an image code through InputImageCodeCallback, which then submits. Posting picks a detail page
 * from the listing's subtype and sale or rent type, resolves an area id from the site's lookup
 * endpoint, and fills the form row by row in WriteForm. After the form is accepted, it uploads up
 * to five images and reports the listing link. Deletion posts a batch-delete form to the matching
 * list page. The curPage field is shared by every step, and each step replaces it before use.
 */
using Openlab.Utils;
using Openlab.Utils.Html;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Web;

namespace HouseClient {
    public class FangwyPost : HousePostBase {

        /// <summary>
        /// Login and the six detail pages, one per subtype and deal type. sellUrl also serves as
        /// the base for resolving list pages and as the probe page for CheckLogin.
        /// </summary>
        string loginUrl = "http://member.fangwy.com/login.aspx";
        string sellUrl = "http://member.fangwy.com/esf_detail.aspx";
        string rentUrl = "http://member.fangwy.com/czf_detail.aspx";
        string officeSellUrl = "http://member.fangwy.com/xzl_shou_detail.aspx";
        string officeRentUrl = "http://member.fangwy.com/xzl_zu_detail.aspx";
        string shopSellUrl = "http://member.fangwy.com/sp_shou_detail.aspx";
        string shopRentUrl = "http://member.fangwy.com/sp_zu_detail.aspx";

        /// <summary>
        /// The parsed form currently being filled. It is set by LoginProc, PostHouseData,
        /// RemoteDeleteHouseData and, after images are uploaded, by WriteForm, so each flow must
        /// create it before SubmitLogin or WriteForm reads it.
        /// </summary>
        HousePostWebPage curPage = null;

        /// <summary>
        /// Prefix for every log entry written by this class, followed by the method tag.
        /// </summary>
        string Tag = "FangwyPost.";
        public FangwyPost()
            : base(Encoding.UTF8) {
        }

        /// <summary>
        /// Fills the account and password before checking for the code field, so the same curPage,
        /// with credentials already set, is reused when SubmitLogin runs later from the image-code
        /// callback.
        /// </summary>
        protected override void LoginProc() {
            CurUrl = loginUrl;
            string html = PostHelper.DownloadString(CurUrl);
            curPage = HousePostWebPage.Create(html);
            curPage.SetValue("account", CurrentSiteUser.UserName);
            curPage.SetValue("password", CurrentSiteUser.Password);
            var tx = curPage.GetFieldByName("vcode");
            if (tx != null) {
                // Returning here leaves login pending; SubmitLogin runs only once the user answers
                // through InputImageCodeCallback.
                UserInputImageCode.Invoke(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
                return;
            }
            this.SubmitLogin(string.Empty);
        }
        /// <summary>
        /// The handler is stored before submitting because SubmitLogin reports the code result
        /// through it and clears it afterwards.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback) {
            this.InputImageCodeCallbackHandler = callback;
            if (!_isLogin) {
                SubmitLogin(imageCode);
            }
        }

        public override System.Drawing.Image ReGetImageCode() {
            string url = "http://member.fangwy.com/vcode.html";
            return PostHelper.GetImage(url, loginUrl, null);
        }
        public override void ReGetImageCode(Action<System.Drawing.Image> callback) {
            callback.Invoke(ReGetImageCode());
        }

        /// <summary>
        /// An empty imgCode leaves the vcode field as parsed, which is the path used when the login
        /// page has no code field.
        /// </summary>
        private void SubmitLogin(string imgCode) {
            string html = null;
            if (!string.IsNullOrEmpty(imgCode)) {
                curPage.SetValue("vcode", imgCode);
            }
            // A form without an action posts back to the login page itself; a relative action is
            // resolved against it.
            var url = curPage.Form.GetAttributeString("action", string.Empty);
            if (string.IsNullOrEmpty(url)) {
                url = CurUrl;
            }
            else {
                url = GetContextUrl(CurUrl, url);
            }
            this.PostHelper.PostForm(url, CurUrl, curPage, null, ref html);
            if (!string.IsNullOrEmpty(html)) {
                string nextUrl = null;
                CrawlHelper.TrySubString(html, "document.location=\"", "\"", ref nextUrl);
                // Either of the two welcome texts counts as a successful login.
                if (html.Contains("顺利登录") || html.Contains("欢迎来到")) {
                    if (InputImageCodeCallbackHandler != null) {
                        this.InputImageCodeCallbackHandler.Invoke(true, string.Empty);
                        this.InputImageCodeCallbackHandler = null;
                    }
                    this.LoginCallback.Invoke(true, string.Empty);
                }
                else {
                    string msg = GetErrorMessage(html, "SubmitLogin:");
                    // A message that mentions the verification code goes only to the image-code
                    // handler, and LoginCallback is not called, so the caller can ask for a new
                    // code and retry on the same curPage.
                    if (msg.Contains("验证码") && InputImageCodeCallbackHandler != null) {
                        InputImageCodeCallbackHandler.Invoke(false, msg);
                        InputImageCodeCallbackHandler = null;
                    }
                    else {
                        // Any other failure tells the image-code handler the code was fine, so it
                        // closes, and then reports the real error through LoginCallback.
                        if (this.InputImageCodeCallbackHandler != null) {
                            this.InputImageCodeCallbackHandler.Invoke(true, string.Empty);
                            this.InputImageCodeCallbackHandler = null;
                        }
                        this.LoginCallback.Invoke(false, msg);
                    }
                }
            }
            else {
                this.DoNext();
            }


        }

        /// <summary>
        /// Extracts a user-facing error from a response, logging the full body first. Four script
        /// patterns are tried in order and the first non-empty match wins; only if all fail is the
        /// visible body text used.
        /// </summary>
        string GetErrorMessage(string body, string flag) {
            string msg = null;
            LogManager.Error(Tag + flag + ":" + body);
            CrawlHelper.TrySubString(body, "ShowMsg('<p>", "<", ref msg);
            if (string.IsNullOrEmpty(msg)) {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", ref msg);
            }
            if (string.IsNullOrEmpty(msg)) {
                CrawlHelper.TrySubString(body, "dialog.tips(\"", "\"", ref msg);
            }
            if (string.IsNullOrEmpty(msg)) {
                CrawlHelper.TrySubString(body, "Message':'", "'", ref msg);
            }
            if (string.IsNullOrEmpty(msg)) {
                // Appends a closing body tag when none appears, case-insensitively, so that
                // HtmlDocument.Create yields a BodyElement for truncated responses.
                if (body.LastIndexOf("/body", StringComparison.InvariantCultureIgnoreCase) == -1) {
                    body += "</body>";
                }
                HtmlDocument doc = HtmlDocument.Create(body);
                // Line breaks are removed so the message fits on one line; an empty body text
                // falls back to the generic form error.
                msg = doc.BodyElement.Text.Replace("\n", "").Replace("\r", "");
                if (string.IsNullOrEmpty(msg)) {
                    msg = StringResource.FormError;
                }

            }
            return msg;
        }

        public override bool CheckLogin() {
            // Uses the sale detail page and the same description label that PostHouseData treats
            // as proof that the form was served.
            return CheckLogin(this.sellUrl, "房源描述：");
        }

        /// <summary>
        /// Any subtype other than Office or Shop is posted as residential, and any DataType other
        /// than Sale uses the rent page. For example, a Shop with Rent goes to shopRentUrl.
        /// </summary>
        protected override void PostHouseData() {
            if (CurrentHouseData.SubType == HouseDataSubType.Office) {
                if (CurrentHouseData.DataType == HouseDataType.Sale) {
                    CurUrl = officeSellUrl;
                }
                else {
                    CurUrl = officeRentUrl;
                }
            }
            else if (CurrentHouseData.SubType == HouseDataSubType.Shop) {
                if (CurrentHouseData.DataType == HouseDataType.Sale) {
                    CurUrl = shopSellUrl;
                }
                else {
                    CurUrl = shopRentUrl;
                }
            }
            else {

                if (CurrentHouseData.DataType == HouseDataType.Sale) {
                    CurUrl = sellUrl;
                }
                else {
                    CurUrl = rentUrl;
                }
            }


            // The page is requested with itself as referrer. An empty response is left to DoNext
            // rather than reported as an error.
            string html = PostHelper.DownloadString(CurUrl, CurUrl);
            if (!string.IsNullOrEmpty(html)) {
                // The description label appears only on the real posting form; any other page is
                // treated as a rejection and its alert text is reported.
                if (html.Contains("房源描述：")) {
                    this.curPage = HousePostWebPage.Create(html);
                    GetAreaInfo();
                    // Without an area id the post cannot proceed, so the item is skipped with the
                    // area error.
                    if (string.IsNullOrEmpty(areaId)) {
                        base.PostNext(StringResource.AreaError);
                        return;
                    }
                    // Both the hidden area id and the visible area name are set so that they match
                    // the lookup result.
                    curPage.SetValue("hd_xl_xq_id", areaId);
                    curPage.SetValue("xl_xq", CurrentHouseData.AreaName);
                    WriteForm();
                }
                else {
                    LogManager.Error(Tag + "PostHouseData:" + html);
                    string error = null;
                    if (!CrawlHelper.TrySubString(html, "alert(\"", "\")", ref error)) {
                        error = StringResource.FormError;
                    }
                    base.PostNext(error);
                }
            }
            else {
                this.DoNext();
            }



        }

        /// <summary>
        /// Result of GetAreaInfo. It is reset to null at the start of each lookup, so a stale id
        /// from a previous listing is never reused.
        /// </summary>
        string areaId = null;

        /// <summary>
        /// Queries the area lookup endpoint for the listing's subtype and stores the chosen id in
        /// areaId.
        /// </summary>
        void GetAreaInfo() {
            areaId = null;
            string apiName = null;
            if (CurrentHouseData.SubType == HouseDataSubType.Office) {
                apiName = "ajax_json_lp.aspx";
            }
            else if (CurrentHouseData.SubType == HouseDataSubType.Shop) {
                apiName = "ajax_json_sp.aspx";
            }
            else {
                apiName = "ajax_json_xq.aspx";
            }
            // The area name is inserted into the query string as is, and the path is resolved
            // against the current detail page.
            string queryUrl = GetContextUrl(CurUrl, "/" + apiName + "?q=" + CurrentHouseData.AreaName + "&limit=10&timestamp=1432007737822");
            string json = PostHelper.DownloadString(queryUrl);
            // A response of two characters or fewer, such as an empty JSON array, is skipped and
            // leaves areaId null.
            if (!string.IsNullOrEmpty(json) && json.Length > 2) {
                var items = JSON.JsonDecode(json) as ArrayList;
                foreach (var item in items) {
                    var obj = item as Hashtable;
                    // An exact name match on the xiaoqu field wins. Otherwise the first result is
                    // taken. For example, a search for "Park" returning only {xiaoqu:"Park East",
                    // id:7} gives areaId "7".
                    if (obj["xiaoqu"].ToString() == CurrentHouseData.AreaName) {
                        this.areaId = obj["id"].ToString();
                        break;
                    }
                }
                if (string.IsNullOrEmpty(areaId)) {
                    if (items.Count > 0) {
                        this.areaId = (items[0] as Hashtable)["id"].ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the list page with the same subtype and deal-type rules as PostHouseData and
        /// resolves its file name against sellUrl.
        /// </summary>
        protected override bool RemoteDeleteHouseData() {
            string listUrl = string.Empty;
            if (CurrentHouseData.SubType == HouseDataSubType.Office) {
                if (CurrentHouseData.DataType == HouseDataType.Sale) {
                    listUrl = "xzl_shou_list.aspx";
                }
                else {
                    listUrl = "xzl_zu_list.aspx";
                }
            }
            else if (CurrentHouseData.SubType == HouseDataSubType.Shop) {

                if (CurrentHouseData.DataType == HouseDataType.Sale) {
                    listUrl = "sp_shou_list.aspx";
                }
                else {
                    listUrl = "sp_zu_list.aspx";
                }
            }
            else {

                if (CurrentHouseData.DataType == HouseDataType.Sale) {
                    listUrl = "esf_list.aspx";
                }
                else {
                    listUrl = "czf_list.aspx";
                }
            }
            listUrl = GetContextUrl(sellUrl, listUrl);
            // A fresh page is built rather than parsed: the search filters are blanked, and the
            // batch-delete button value is sent with the single id CurDataRefId checked.
            curPage = new HousePostWebPage();
            curPage.SetValue("xl_xq", string.Empty);
            curPage.SetValue("t_shi", string.Empty);
            curPage.SetValue("t_mj1", string.Empty);
            curPage.SetValue("t_mj2", string.Empty);
            curPage.SetValue("t_dj1", string.Empty);
            curPage.SetValue("t_dj2", string.Empty);
            curPage.SetValue("sel_yx", string.Empty);
            curPage.SetValue("del", "批量删除");
            curPage.SetValue("hd_xl_xq_id", string.Empty);

            curPage.SetValue("chkall", "on");
            curPage.SetValue("chkid", CurDataRefId);
            string html = string.Empty;
            PostHelper.PostForm(listUrl, curPage, ref html);
            // Returns true whatever the site answers, because the response is not inspected.
            return true;
        }

        protected override void DeleteHouseData() {
            RemoteDeleteHouseData();
            // Always reports success with no link or id once the delete request has been sent.
            ItemPostStop(HousePostStatus.Create(true, string.Empty, string.Empty));
        }




        /// <summary>
        /// Fills the posting form by walking its table rows and matching each row's label text.
        /// Then it submits the form, uploads images and reports the result.
        /// </summary>
        public void WriteForm() {
            foreach (var item in curPage.Form.GetElementsByTagName("tr")) {
                // The label defaults to the row text without normal or non-breaking spaces. The
                // first cell's trimmed text replaces it when the row has cells, and the stripped
                // row text is used again if that cell is empty.
                string label = item.Text.Replace(" ", "").Replace("\u00A0", "");
                var ds = item.GetElementsByTagName("td");
                if (ds.Count > 0) {
                    label = ds[0].Text.Trim();
                }
                if (string.IsNullOrEmpty(label)) {
                    label = item.Text.Replace(" ", "").Replace("\u00A0", "").Trim();
                }
                // Matching uses Contains, so branch order matters. For example, the floor-position
                // label is checked before the plain floor label it contains, and the two monthly
                // rent labels are checked before the generic price-or-rent branch, which matches
                // any label containing its suffix.
                if (label.Contains("标题：")) {
                    var es = item.GetElementsByTagName("input");
                    // The title is passed through CrawlHelper.SubString with a limit of 20.
                    curPage.SetFieldValue(es[0], CrawlHelper.SubString(CurrentHouseData.Title, 20));
                }

                else if (label.Contains("类型：")) {
                    var es = item.GetElementsByTagName("select");
                    if (CurrentHouseData.SubType == HouseDataSubType.Shop) {
                        curPage.SetSelectByText(es[0], CurrentHouseData.ShopData.Type, 1);
                    }
                    else if (CurrentHouseData.SubType == HouseDataSubType.Office) {
                        curPage.SetSelectByText(es[0], CurrentHouseData.OfficeData.Type, 1);
                    }
                    else {
                        curPage.SetSelectByText(es[0], CurrentHouseData.SubTypeName, 0);
                    }
                }
                else if (label.Contains("所在楼层：")) {
                    var es = item.GetElementsByTagName("input");
                    string floorType = string.Empty;
                    // Floor position is the ratio of the listing's floor to the building's floors.
                    // For example, 5 of 20 gives 0.25 and radio "1", 12 of 20 gives 0.6 and "2",
                    // and 18 of 20 gives 0.9 and "3".
                    float val = (float)CurrentHouseData.HouseFloor.ProFloor / (float)CurrentHouseData.HouseFloor.FloorNum;
                    if (val <= 0.3f) {
                        floorType = "1";
                    }
                    else if (val <= 0.7f) {
                        floorType = "2";
                    }
                    else {
                        floorType = "3";
                    }
                    curPage.SelectedRadioByValue(es[0], floorType, 0);
                }
                else if (label.Contains("楼层：")) {
                    var es = item.GetElementsByTagName("input");
                    // The first input takes the listing's floor and the second takes the
                    // building's total floors.
                    curPage.SetFieldValue(es[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                    curPage.SetFieldValue(es[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                }
                else if (label.Contains("户型：")) {
                    var es = item.GetElementsByTagName("input");
                    var ht = CurrentHouseData.HouseType;
                    // The three inputs are, in order, rooms, living rooms and toilets.
                    curPage.SetFieldValue(es[0], ht.RoomCount.ToString());
                    curPage.SetFieldValue(es[1], ht.OfficeCount.ToString());
                    curPage.SetFieldValue(es[2], ht.ToiletCount.ToString());
                }
                else if (label.Contains("月租金：")) {
                    var es = item.GetElementsByTagName("input");
                    // The price divided by the area, truncated to an integer. For example, Price
                    // 3000 over BuildArea 100 gives 30.
                    curPage.SetFieldValue(es[0], ((int)(CurrentHouseData.Price / CurrentHouseData.BuildArea)).ToString());
                }
                else if (label.Contains("总价：")) {
                    var es = item.GetElementsByTagName("input");
                    curPage.SetFieldValue(es[0], CurrentHouseData.Price.ToString());
                }
                else if (label.Contains("房源编码：")) {
                    var es = item.GetElementsByTagName("input");
                    curPage.SetFieldValue(es[0], CurrentHouseData.HouseCode.ToString());
                }
                else if (label.Contains("月总租金：")) {
                    var es = item.GetElementsByTagName("input");
                    curPage.SetFieldValue(es[0], CurrentHouseData.Price.ToString());

                    es = item.GetElementsByTagName("select");
                    // Rows with this label hold both an amount input and a payment select, and the
                    // select is matched against the payment text from ToBaixingString.
                    curPage.SetSelectByText(es[0], CurrentHouseData.RentData.Payment.ToBaixingString(), 1);
                }
                else if (label.Contains("售价：") || label.Contains("金：")) {
                    var es = item.GetElementsByTagName("input");
                    curPage.SetFieldValue(es[0], CurrentHouseData.Price.ToString());

                    // The payment select is filled only for rentals; sale rows are expected to
                    // have just the price input.
                    if (CurrentHouseData.DataType == HouseDataType.Rent) {
                        es = item.GetElementsByTagName("select");
                        curPage.SetSelectByText(es[0], CurrentHouseData.RentData.Payment.ToBaixingString(), 1);
                    }

                }
                else if (label.Contains("单价：")) {
                    var es = item.GetElementsByTagName("input");
                    // The price is scaled by 10000 before dividing by the area and then truncated.
                    // For example, Price 150 over BuildArea 100 gives 15000.
                    curPage.SetFieldValue(es[0], ((int)(CurrentHouseData.Price * 10000 / CurrentHouseData.BuildArea)).ToString());
                }
                else if (label.Contains("得房率：")) {
                    var es = item.GetElementsByTagName("input");
                    // This field has no listing source, so a fixed value is sent.
                    curPage.SetFieldValue(es[0], "85");
                }
                else if (label.Contains("租方式：")) {
                    var es = item.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(es[0], CurrentHouseData.RentData.RentTypeString, 1);
                }
                else if (label.Contains("付押方式：")) {
                    var es = item.GetElementsByTagName("select");
                    // The option text is built as the pay character, the converted PayNum, the
                    // deposit character and the converted DepositNum. For example, PayNum 3 and
                    // DepositNum 1 produce the characters with 3 and 1 converted by
                    // CrawlHelper.CovertIntToToUpper.
                    var payVal = "付" + CrawlHelper.CovertIntToToUpper(CurrentHouseData.RentData.Payment.PayNum) + "押" + CrawlHelper.CovertIntToToUpper(CurrentHouseData.RentData.Payment.DepositNum);
                    curPage.SetSelectByText(es[0], payVal, -1);

                }
                else if (label.Contains("面积：")) {
                    var es = item.GetElementsByTagName("input");
                    curPage.SetFieldValue(es[0], CurrentHouseData.BuildArea.ToString());
                }

                else if (label.Contains("年代：")) {
                    var es = item.GetElementsByTagName("input");
                    curPage.SetFieldValue(es[0], CurrentHouseData.HouseAge.ToString());
                }
                else if (label.Contains("情况：")) {
                    var es = item.GetElementsByTagName("select");
                    var ori = CurrentHouseData.ShortHouseOri;
                    // A one-character orientation gets the prefix so it matches the select's
                    // two-character options. The fitment and subtype selects in the same row are
                    // matched next.
                    if (ori.Length == 1) {
                        ori = "正" + ori;
                    }
                    curPage.SetSelectByText(es[0], ori, 2);
                    curPage.SetSelectByText(es[1], CurrentHouseData.ShortGanjiFitmentType, 2);
                    curPage.SetSelectByText(es[2], CurrentHouseData.SubTypeName, 1);
                }
                else if (label.Contains("描述：")) {
                    var es = item.GetElementsByTagName("textarea");
                    curPage.SetFieldValue(es[0], CurrentHouseData.Content);
                }
                else if (label.Contains("向：")) {
                    var es = item.GetElementsByTagName("input");
                    // This orientation branch, which covers rows with a radio group, is reached
                    // only by labels not already taken by the situation row above.
                    curPage.SelectRadioByNextText(es[0], CurrentHouseData.ShortHouseOri, 1);
                }
                else if (label.Contains("配置：")) {
                    var es = item.GetElementsByTagName("input");
                    curPage.SelectedCheckboxByNextText(es[0], CurrentHouseData.RentData.HouseHave, false);
                }
            }
            // Only the first three comma-separated traffic entries are used, and they go to
            // txtfybq1 through txtfybq3. For example, "a,b,c,d" fills a, b and c.
            if (!string.IsNullOrEmpty(CurrentHouseData.Traffic)) {
                int j = 0;
                foreach (var item in CurrentHouseData.Traffic.Split(',')) {
                    var val = item;
                    j++;
                    curPage.SetValue("txtfybq" + j, val);
                    if (j >= 3) {
                        break;
                    }
                }
            }
            var url = curPage.Form.GetAttributeString("action", string.Empty);
            // The form action is appended directly to CurUrl rather than resolved like the other
            // links.
            url = CurUrl + url;
            string html = null;
            PostHelper.PostForm(url, curPage, ref html);
            if (!string.IsNullOrEmpty(html)) {
                // Success needs the operation-success text and the absence of the saved-only text.
                // A response with the saved text goes to the error branch, where the recycle-bin
                // note is added.
                if (html.Contains("操作成功") && !html.Contains("保存成功")) {
                    string nextUrl = string.Empty;
                    string nextPage = null;
                    string argBody = string.Empty;
                    CrawlHelper.TrySubString(html, ".location=\"", "\"", ref nextUrl);
                    // If the gonext script body is missing, argBody stays empty, the next
                    // extraction fails as well, and the default management page is used in both
                    // cases.
                    if (!CrawlHelper.TrySubString(html, "gonext(id)", "}", ref argBody)) {
                        nextPage = CurrentHouseData.DataType == HouseDataType.Sale ? "manageSale.php" : "manageRent.php";
                    }
                    if (!CrawlHelper.TrySubString(argBody, ".location=\"", "\"", ref nextPage)) {
                        nextPage = CurrentHouseData.DataType == HouseDataType.Sale ? "manageSale.php" : "manageRent.php";
                    }
                    string houseId = string.Empty;
                    // The new listing's id is read from the gonext call and appended to the photo
                    // page path, then later used for the upload and to find the listing link.
                    CrawlHelper.TrySubString(html, "javascript:gonext(", ")", ref houseId);

                    string href = GetContextUrl(CurUrl, nextPage + houseId);
                    string photosPage = PostHelper.DownloadString(href);

                    var imgs = CurrentHouseData.AllImages;
                    // At most the first five images are uploaded.
                    if (imgs.Count > 5) {
                        imgs = imgs.GetRange(0, 5);
                    }
                    // The session cookie value is sent as a form field with each upload, alongside
                    // the id, key and the lx value read from the photo page.
                    var cookies = PostHelper.FindCookie(CurUrl, "ASP.NET_SessionId");
                    var sessionId = cookies.Value;
                    var dic = new Dictionary<string, string>();
                    dic["ASPSESSID"] = sessionId;

                    dic["id"] = houseId;
                    dic["key"] = "YOUR_UPLOAD_KEY";
                    string lx = string.Empty;
                    var uploadImgUrl = "http://member.fangwy.com/uploadFile.aspx";
                    CrawlHelper.TrySubString(photosPage, "Helper(\"" + houseId + "\",\"", "\"", ref lx);
                    dic["lx"] = lx;
                    dic["Upload"] = "Submit Query";
                    // The same dictionary is reused for every image, and only Filename changes per
                    // upload.
                    foreach (var himg in imgs) {
                        dic["Filename"] = Path.GetFileName(himg.LocalImage);
                        base.UploadImage(himg, dic, null, uploadImgUrl, CurUrl, "Filedata", "application/octet-stream");
                    }
                    // After uploading, the redirect from the submit response is followed, and the
                    // second form on that page is searched for the first link containing the house
                    // id. If none matches, href stays the photo page address.
                    nextUrl = GetContextUrl(CurUrl, nextUrl);
                    photosPage = PostHelper.DownloadString(nextUrl);
                    if (!string.IsNullOrEmpty(photosPage)) {
                        var body = HousePostWebPage.GetFormHtmlByIndex(photosPage, 1);
                        curPage = HousePostWebPage.Create(body);
                        foreach (var item in curPage.Form.GetElementsByTagName("a")) {
                            var val = item.GetAttributeString("href", string.Empty);
                            if (val.Contains(houseId)) {
                                href = GetContextUrl(CurUrl, val);
                                break;
                            }
                        }
                    }

                    base.ItemPostStop(HousePostStatus.Create(true, href, houseId));
                }
                else {
                    string error = null;
                    // The error is taken from the ShowMsg call, with the generic form error used
                    // when it is absent.
                    CrawlHelper.TrySubString(html, "ShowMsg('", "'", ref error);
                    if (string.IsNullOrEmpty(error)) {
                        error = StringResource.FormError;
                    }
                    if (error.Contains("保存成功")) {
                        error += "，保存在回收站里，请您登录网站完成身份认证。";
                    }
                    LogManager.Error(Tag + "FillForm:" + html);
                    base.PostNext(error);

                }
            }
            else {
                // An empty submit response is reported as a network or service problem rather than
                // passed to DoNext.
                base.PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }
    }
}
