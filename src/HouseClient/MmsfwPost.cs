/*
 * Posts, deletes and refreshes property listings on one housing web site. It downloads the site's
 * HTML forms, fills them from the current listing and sends them back through PostHelper.
 * LoginProc fills the login form and either submits it or asks the user for a captcha; the answer
 * returns through InputImageCodeCallback into SubmitLogin. PostHouseData picks an edit page by
 * listing type and fills each table row by its label text. UploadImages then adds picture fields
 * to the same form, and the form is submitted. The curPage field carries the form between these
 * steps, so a login and a post overlapping on one instance would mix their forms.
 */
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace HouseClient
{
    /// <summary>
    /// Overrides the HousePostBase steps for this site. Most outcomes are reported through
    /// LoginCallback, ItemPostStop or PostNext rather than returned; RemoteDeleteHouseData is the
    /// exception and returns a bool.
    /// </summary>
    public class MmsfwPost : HousePostBase
    {
        /// <summary>
        /// Prefix for every log entry written by GetErrorMessage and RemoteDeleteHouseData, so each
        /// entry names the class and the step that failed.
        /// </summary>
        private string Tag = "MmsfwPost.";
        string loginUrl = "http://www.mmsfw.com/login.php";
        string sellUrl = "http://www.mmsfw.com/user/user_sell_edit.php";
        /// <summary>
        /// Whole-unit rental edit page. Joint rentals use this page with zu_type=2 appended, and
        /// Garden rentals use a different page, both chosen in PostHouseData.
        /// </summary>
        string rentUrl = "http://www.mmsfw.com/user/user_hack_edit.php";
        string selMageUrl = "";
        string rentMaUrl = "";
        string fromCityId = string.Empty;
        string oid = string.Empty;
        /// <summary>
        /// Form being filled. LoginProc sets it and SubmitLogin reuses it; PostHouseData replaces
        /// it and UploadImages adds fields to it. It stays null until LoginProc finds a login form.
        /// </summary>
        private HousePostWebPage curPage = null;

        /// <summary>
        /// Encoding.GetEncoding throws if the GB2312 code page is unavailable; on .NET Core the
        /// code pages provider must be registered first.
        /// </summary>
        public MmsfwPost()
            : base(Encoding.GetEncoding("gb2312"))
        {
        }

        protected override void LoginProc()
        {
            string body = PostHelper.DownloadString(loginUrl);
            // Takes the form at index 1 of the login page. An empty result goes to the else
            // branch, which reports a connection problem.
            string loginForm = HousePostWebPage.GetFormHtmlByIndex(body, 1);
            if (!string.IsNullOrEmpty(loginForm))
            {
                curPage = HousePostWebPage.Create(loginForm);
                curPage.SetValue("username", CurrentSiteUser.UserName);
                curPage.SetValue("password", CurrentSiteUser.Password);
                // A checktext field means the site wants a captcha. The image is fetched and the
                // user is prompted, and login only continues when the answer reaches
                // InputImageCodeCallback; without that field the form is submitted at once.
                if (curPage.GetFieldByName("checktext") != null)
                {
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
        /// Posts the login form to login_accept.php, resolved against loginUrl. The reply is split
        /// on '|': a first part of "y" means success and the third part is a path to fetch. For
        /// example, "y|ok|/user/" succeeds and fetches /user/, while "n|bad password" fails with
        /// "bad password".
        /// </summary>
        void SubmitLogin(string imgCode)
        {
            // Only a non-empty answer is written into checktext; the path without a captcha passes
            // an empty string.
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("checktext", imgCode);
            }
            string actionUrl = GetContextUrl(loginUrl, "/login_accept.php");
            string body = null;
            PostHelper.PostForm(actionUrl, loginUrl, curPage, null, ref body);
            if (!string.IsNullOrEmpty(body))
            {
                string[] msgArr = body.Split('|');
                if (msgArr[0] == "y")
                {
                    // The prompt's callback is invoked and then cleared, so it cannot fire a
                    // second time from a later step.
                    if(InputImageCodeCallbackHandler !=null)
                    {
                        InputImageCodeCallbackHandler(true,string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    // The returned path is fetched before success is reported; its body is not
                    // inspected.
                    body = PostHelper.DownloadString(GetContextUrl(loginUrl, msgArr[2]));
                    LoginCallback(true, string.Empty);
                }
                else
                {
                    // A reply without '|' yields a one-element array, so the message falls back to
                    // GetErrorMessage, which scans the raw reply.
                    string errorMsg = msgArr.Length > 1 ? msgArr[1] : string.Empty;
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true,string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    if (string.IsNullOrEmpty(errorMsg)) errorMsg = GetErrorMessage(body, "SubmitLogin");
                    LoginCallback(false, errorMsg);
                }
            }
            else
            {
                string errorMsg = GetErrorMessage(body, "SubmitLogin");
                if (InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(true, string.Empty);
                    InputImageCodeCallbackHandler = null;
                }
                LoginCallback(false, errorMsg);
            }
        }

        /// <summary>
        /// Receives the user's captcha answer. The prompt's callback is stored so SubmitLogin or
        /// PostHouseData can report to it. The login is only submitted while _isLogin is false;
        /// after login the answer is ignored and only the callback is kept.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            InputImageCodeCallbackHandler = callback;
            if (!_isLogin)
            {
                SubmitLogin(imageCode);
            }
        }

        public override Image ReGetImageCode()
        {
            Random rand = new Random();
            // The random n value makes each image URL distinct, so a repeated request does not
            // return an earlier image.
            return PostHelper.GetImage(GetContextUrl(loginUrl, "/verifyimg.php?act=water&n=" + rand.Next()), CurUrl);
        }

        public override void ReGetImageCode(Action<Image> callback)
        {
            // Runs synchronously: the callback gets the image on the calling thread before this
            // method returns.
            callback(ReGetImageCode());
        }

        public override bool CheckLogin()
        {
            // Counts the session as logged in when the sale edit page contains the same label that
            // PostHouseData uses to recognise its form.
            return CheckLogin(sellUrl, "标题:");
        }

        protected override void PostHouseData()
        {
            // Page choice: a sale goes to the buy edit page for Garden and to sellUrl otherwise. A
            // rental goes to the hire edit page for Garden, rentUrl with zu_type=2 for joint
            // rentals, and rentUrl otherwise. CurUrl is also used to resolve the form action and
            // the uploads.
            if (CurrentHouseData.DataType == HouseDataType.Sell)
            {
                if (CurrentHouseData.SubType == HouseDataSubType.Garden)
                {
                    CurUrl="http://www.mmsfw.com/user/user_buy_edit.php";
                }
                else CurUrl = sellUrl;
            }
            else
            {
                if (CurrentHouseData.SubType == HouseDataSubType.Garden)
                {
                    CurUrl = "http://www.mmsfw.com/user/user_hire_edit.php";
                }
                else
                {
                    if(CurrentHouseData.RentData.RentType ==RentType.Joint)
                        CurUrl = "http://www.mmsfw.com/user/user_hack_edit.php?zu_type=2";
                    else
                        CurUrl = rentUrl;
                }
            }

            // Set when the name row resolves the estate through the zone lookup, which then skips
            // the address row. It only has that effect if the name row comes before the address
            // row in the form.
            bool hasGardenArea = false;
            string body = PostHelper.DownloadString(CurUrl);
            if (string.IsNullOrEmpty(body))
            {
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
            else if (body.Contains("标题:"))
            {
                string form = HousePostWebPage.GetFormHtmlByIndex(body, 1);
                curPage = HousePostWebPage.Create(form);
                // Rows are matched by their text after plain spaces, no-break spaces, ideographic
                // spaces and &nbsp; entities are removed. Only the first matching label counts for
                // each row. Fields within a row are addressed by position, so a row with fewer
                // inputs or selects than indexed throws ArgumentOutOfRangeException.
                foreach (HtmlElement trel in curPage.Form.GetElementsByTagName("tr"))
                {
                    string txt = trel.Text.Replace(" ", "").Replace("\u00A0", "").Replace("\u3000", "").Replace("&nbsp;", "");
                    if (txt.Contains("手工编号:"))
                    {
                        List<HtmlElement> inputArr = trel.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputArr[0], CurrentHouseData.UserDefineCode);
                    }
                    else if (txt.Contains("标题:"))
                    {
                        List<HtmlElement> inputArr = trel.GetElementsByTagName("input");
                        // The title is shortened by CrawlHelper.SubString to a limit of 40.
                        curPage.SetFieldValue(inputArr[0], CrawlHelper.SubString(CurrentHouseData.Title,40));
                    }
                    else if (txt.Contains("名称:"))
                    {
                        List<HtmlElement> inputArr = trel.GetElementsByTagName("input");
                        string checkUrl = "http://www.mmsfw.com/esf/php/jquery_zone.php";
                        string result = string.Empty;
                        // The reply is used only if it mentions the area name and holds a
                        // GetZoneName(...) call. Its quotes are stripped and it is split on
                        // commas. For example, '12','Park View','5','7' sets wymc_id=12, wymc=Park
                        // View, szqx=5 and path_id=7. Otherwise the name goes as free text into
                        // the row's first input.
                        result = PostHelper.DownloadString(checkUrl + "?n=" + CurrentHouseData.AreaName);
                        if (!string.IsNullOrEmpty(result) && result.Contains(CurrentHouseData.AreaName))
                        {
                            string xqStr = string.Empty;
                            if (CrawlHelper.TrySubString(result, "GetZoneName(", ")\"", ref xqStr))
                            {
                                xqStr = xqStr.Replace("'", "");
                                string[] xqArr = xqStr.Split(',');
                                curPage.SetValue("wymc_id", xqArr[0]);
                                curPage.SetValue("wymc", xqArr[1]);
                                curPage.SetValue("szqx", xqArr[2]);
                                curPage.SetValue("path_id", xqArr[3]);
                                hasGardenArea = true;
                            }
                            else
                            {
                                curPage.SetFieldValue(inputArr[0], CurrentHouseData.AreaName);
                            }
                        }
                        else
                        {
                            curPage.SetFieldValue(inputArr[0], CurrentHouseData.AreaName);
                        }

                        // The row's second input is a checkbox; it is ticked with value "1" for
                        // new houses.
                        if (inputArr.Count > 1)
                        {
                            if (CurrentHouseData.IsNewHouse)
                            {
                                curPage.SelectedCheckboxByValues(inputArr[1],new List<string>{"1"} ,true);
                            }
                        }

                        List<HtmlElement> sels = trel.GetElementsByTagName("select");
                        if (sels.Count > 0)
                        {
                            curPage.SetSelectByText(sels[0], CurrentHouseData.SubTypeName,0);
                        }
                    }
                    else if (txt.Contains("区域地址:"))
                    {
                        // Skipped when the zone lookup already filled the estate and district
                        // fields.
                        if (!hasGardenArea)
                        {
                            List<HtmlElement> sels = trel.GetElementsByTagName("select");
                            if (sels.Count > 0) curPage.SetSelectByText(sels[0], CurrentHouseData.Wymc,1);
                            List<HtmlElement> inputArr = trel.GetElementsByTagName("input");
                            if (inputArr.Count > 0) curPage.SetFieldValue(inputArr[0], CurrentHouseData.Address);
                        }
                    }
                    else if (txt.Contains("售价:") || txt.Contains("租金:"))
                    {
                        List<HtmlElement> inputArr = trel.GetElementsByTagName("input");
                        // The sale price and the rent share one handler, because only one of those
                        // labels appears on a given page.
                        curPage.SetFieldValue(inputArr[0], CurrentHouseData.Price.ToString());
                    }
                    else if (txt.Contains("面积:"))
                    {
                        List<HtmlElement> inputArr = trel.GetElementsByTagName("input");
                        // The first input takes the build area and the second the use area.
                        curPage.SetFieldValue(inputArr[0], CurrentHouseData.BuildArea.ToString());
                        curPage.SetFieldValue(inputArr[1], CurrentHouseData.UseArea.ToString());
                    }
                    else if (txt.Contains("户型:"))
                    {
                        List<HtmlElement> sels = trel.GetElementsByTagName("select");
                        HouseType type = CurrentHouseData.HouseType;
                        // The five selects are expected in this order: room count, office count,
                        // toilet count, orientation and fitment.
                        curPage.SetSelectByText(sels[0], type.RoomCount.ToString(),0);
                        curPage.SetSelectByText(sels[1], type.OfficeCount.ToString(),0);
                        curPage.SetSelectByText(sels[2], type.ToiletCount.ToString(),0);
                        curPage.SetSelectByText(sels[3], CurrentHouseData.ShortHouseOri,0);
                        curPage.SetSelectByText(sels[4], CurrentHouseData.ShortGanjiFitmentType,0);
                    }
                    else if (txt.Contains("租赁方式"))
                    {
                        List<HtmlElement> inputArr = trel.GetElementsByTagName("input");
                        // The rental-type radio is chosen by the text that follows it, starting
                        // from the row's first input.
                        curPage.SelectRadioByNextText(inputArr[0], CurrentHouseData.RentData.RentTypeString, 0);
                    }
                    else if (txt.Contains("楼层:"))
                    {
                        List<HtmlElement> inputArr = trel.GetElementsByTagName("input");
                        // The first input takes ProFloor and the second FloorNum.
                        curPage.SetFieldValue(inputArr[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                        curPage.SetFieldValue(inputArr[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                    }
                    else if (txt.Contains("年份:"))
                    {
                        List<HtmlElement> inputArr = trel.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputArr[0], CurrentHouseData.HouseAge.ToString());
                        List<HtmlElement> sels = trel.GetElementsByTagName("select");
                        // Jyxz and Privilege are set only when the row has at least two selects;
                        // the age input is filled either way.
                        if (sels.Count > 1)
                        {
                            curPage.SetSelectByText(sels[0], CurrentHouseData.Jyxz,-1);
                            curPage.SetSelectByText(sels[1], CurrentHouseData.Privilege,-1);
                        }
                    }
                    else if (txt.Contains("基础设施:"))
                    {
                        List<HtmlElement> inputArr = trel.GetElementsByTagName("input");
                        List<string> finalHaves = new List<string>(CurrentHouseData.RentData.HouseHave);
                        // Water and electricity are always ticked. They are added to a copy, so
                        // the listing's own facility list is left as it was.
                        finalHaves.Add("水");
                        finalHaves.Add("电");
                        curPage.SelectedCheckboxByNextText(inputArr[1], finalHaves, true);
                    }
                    else if (txt.Contains("周边设施:"))
                    {
                        List<HtmlElement> inputArr = trel.GetElementsByTagName("input");
                        // The surrounding-facilities and furniture rows reuse the same HouseHave
                        // list as the basic-facilities row. One list therefore drives all three
                        // checkbox groups, each ticking the boxes whose following text matches.
                        curPage.SelectedCheckboxByNextText(inputArr[1], CurrentHouseData.RentData.HouseHave, false);
                    }
                    else if (txt.Contains("家具电器:"))
                    {
                        List<HtmlElement> inputArr = trel.GetElementsByTagName("input");
                        curPage.SelectedCheckboxByNextText(inputArr[1], CurrentHouseData.RentData.HouseHave, false);
                    }
                    else if (txt.Contains("备注:"))
                    {
                        List<HtmlElement> inputArr = trel.GetElementsByTagName("textarea");
                        // The remarks textarea is shortened by CrawlHelper.SubString to a limit of
                        // 200.
                        curPage.SetFieldValue(inputArr[0], CrawlHelper.SubString(CurrentHouseData.ContentText,200));
                    }
                    else if (txt.Contains("联系人:"))
                    {
                        List<HtmlElement> inputArr = trel.GetElementsByTagName("input");
                        // The contact name and mobile come from the base class's DisplayName and
                        // MobileNo, not from the listing.
                        curPage.SetFieldValue(inputArr[0], DisplayName);
                        curPage.SetFieldValue(inputArr[1], MobileNo);
                    }
                }

                // Must run before UploadData, because it adds housepics[] and cid[] fields to
                // curPage for each uploaded picture.
                UploadImages(body);
                string actionUrl = curPage.Form.GetAttributeString("action", string.Empty);
                // A relative action is resolved against the edit page; a form without an action
                // posts back to the edit page itself.
                if (!string.IsNullOrEmpty(actionUrl)) actionUrl = GetContextUrl(CurUrl, actionUrl);
                else actionUrl = CurUrl;
                PostHelper.UploadData(actionUrl, CurUrl, curPage,null, ref body);
                if (!string.IsNullOrEmpty(body))
                {
                    // Success is recognised by a new_id parameter in the reply. For example,
                    // "...&new_id=345&x=1" gives 345, which forms the listing link and becomes the
                    // status reference.
                    if (body.Contains("&new_id="))
                    {
                        string newId = null;
                        CrawlHelper.TrySubString(body, "new_id=", "&", ref newId);
                        string info = "http://www.mmsfw.com/esf/house_info.php?id=" + newId;
                        ItemPostStop(HousePostStatus.Create(true, info, newId));
                    }
                    else
                    {
                        string errorMsg = GetErrorMessage(body, "SubmitPost:");
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(true,string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }
                        PostNext(errorMsg);
                    }
                }
                else
                {
                    PostNext("请确认网络连接是否正确，并且检查服务是否打开");
                }
            }
            else
            {
                string errorMsg = GetErrorMessage(body, "PostHouseData:");
                PostNext(errorMsg);
            }

        }

        /// <summary>
        /// Logs the whole reply, then looks for a message in this order: alert('...'), then
        /// alert("..."), then the whole reply if it is under 50 characters. Next it collects list
        /// items containing a full-width exclamation mark, and finally falls back to
        /// StringResource.FormError. Collected items start from null, so two matches A and B give "
        /// ，A ，B", with the leading separator kept.
        /// </summary>
        string GetErrorMessage(string body, string flag)
        {
            string errorBody = null;
            LogManager.Error(Tag+flag+":" + body);

            CrawlHelper.TrySubString(body, "alert('", "'", ref errorBody);
            if (string.IsNullOrEmpty(errorBody))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", ref errorBody);
            }
            if (string.IsNullOrEmpty(errorBody))
            {
                if (body.Length < 50)
                {
                    errorBody = body;
                }
                else
                {
                    HtmlDocument doc = HtmlDocument.Create(body);
                    List<HtmlElement> lis = doc.GetElementsByTagName("li");
                    foreach (HtmlElement li in lis)
                    {
                        if (li.Text.Contains("！"))
                        {
                            errorBody += " ，" + li.Text.Trim();
                        }
                    }
                    if (string.IsNullOrEmpty(errorBody))
                    {
                        errorBody = StringResource.FormError;
                    }
                }
            }
            return errorBody;
        }

        void UploadImages(string body)
        {
            // The upload script supplies the upload URL and the session id. The cid=1 in the URL
            // becomes a {0} placeholder so that string.Format can insert each picture's category.
            string content = PostHelper.DownloadString("http://www.mmsfw.com/js/swf_upload.js.php?id=");
            string actionUrl = string.Empty;
            CrawlHelper.TrySubString(content,"upload_url: \"", "\"", ref actionUrl);
            string sessionId = string.Empty;
            CrawlHelper.TrySubString(content, "PHPSESSID\" : \"", "\"", ref sessionId);
            actionUrl = actionUrl.Replace("cid=1", "cid={0}");
            string cid = "1";
            List<HouseImage> images = CurrentHouseData.AllImages;

            // Per-category limits: each counter is checked before it is incremented. Floor plans
            // stop after three (0, 1 and 2 pass, the fourth is skipped), and indoor and location
            // pictures stop after eleven each. A picture of any other type keeps whichever cid the
            // previous picture set, starting at "1".
            int midIndex = 0;
            int huxIndex = 0;
            int lxIndex = 0;
            foreach (HouseImage im in images)
            {
                if (im.ImageType == HouseImageEnum.HouseType)
                {
                    if (huxIndex > 2) continue;
                    huxIndex++;
                    cid = "2";
                }
                else if (im.ImageType == HouseImageEnum.Indoor)
                {
                    if (midIndex > 10) continue;
                    midIndex++;
                    cid = "1";
                }
                else if (im.ImageType == HouseImageEnum.Location)
                {
                    if (lxIndex > 10) continue;
                    lxIndex++;
                    cid = "3";
                }
                string action = string.Format(actionUrl, cid);
                Dictionary<string, string> fields = new Dictionary<string, string>();
                fields.Add("Filename", Path.GetFileName(im.LocalImage));
                fields.Add("Upload", "Submit Query");
                // The session id from the script is sent as a form field together with the file
                // name.
                fields.Add("PHPSESSID", sessionId);
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers["Accept-Encoding"] = "gzip,deflate,sdch";
                // Keep-alive is switched on only around each single upload and switched off again
                // afterwards.
                PostHelper.BrowseModel.KeepAlive = true;
                string res = UploadImage(im, fields,headers, action, CurUrl, "Filedata", "application/octet-stream");
                PostHelper.BrowseModel.KeepAlive = false;
                // An accepted upload returns at least five '|' parts. Part 3 followed by part 1
                // forms the picture path, and part 4 is the category. For example,
                // "a|x.jpg|b|/up/|2" adds housepics[]=/up/x.jpg and cid[]=2. Rejected uploads add
                // nothing, and the listing is still posted without them.
                if (!string.IsNullOrEmpty(res) && res.Contains("|"))
                {
                    string[] resArr = res.Split('|');
                    if (resArr.Length>4)
                    {
                        curPage.AddField(new TextField("housepics[]", resArr[3]+resArr[1]));
                        curPage.AddField(new TextField("cid[]", resArr[4]));
                    }
                }
            }
        }

        protected override bool RemoteDeleteHouseData()
        {
            // An empty reference returns false without any request. Otherwise the listing page is
            // fetched first and its body discarded, and the delete URL follows.
            if (string.IsNullOrEmpty(CurDataRefId))return false;
            string url = "http://www.mmsfw.com/user/user_house_list.php";
            PostHelper.DownloadString(url);
            string deleteUrl = "http://www.mmsfw.com/user/user_house_delete.php?id="+CurDataRefId+"&action=delete";
            string body = PostHelper.DownloadString(deleteUrl);
            // Success is judged only by the reply containing "delete"; any other reply is logged
            // and reported as a failure.
            if (body.Contains("delete"))
            {
                return true;
            }
            else
            {
                LogManager.Error(Tag+"RemoteDeleteHouseData:"+body);
                return false;
            }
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

        protected override void RefreshHouseData()
        {
            Random rand = new Random();
            string refreshUrl = "http://www.mmsfw.com/user/do.php?action=1&items="+CurDataRefId;
            string body =PostHelper.DownloadString(refreshUrl);
            // Success is judged by the reply containing the expected confirmation word. Otherwise
            // the text of an alert('...') is reported, or a generic refresh failure if no alert
            // text is found.
            if (body.Contains("更新"))
            {
                ItemPostStop(HousePostStatus.Create(true, "刷新成功", string.Empty));
            }
            else
            {
                string text=String.Empty;
                CrawlHelper.TrySubString(body, "alert('", "'", ref text);
                if (text != "")
                {
                    PostNext(text);
                }
                else
                {
                    PostNext("刷新失败");
                }
            }

        }
    }
}
