/*
 * Automates one real-estate listing site over HTTP with GB2312 encoding: it logs in, fills the
 * sale or rent add form from CurrentHouseData, uploads up to five images, posts the form, and
 * finds the new listing's URL and id; it also refreshes and deletes listings by id. State is
 * shared through fields: curPage holds the form parsed from the last page downloaded, first the
 * login form and later the add form. RndPassWord is scraped from the add page for the image
 * uploads, and areaId and isAddArea tie GetAreaInfo to AddAreaInfo. LoginProc must run before
 * SubmitLogin or InputImageCodeCallback, because both post the curPage it creates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Openlab.Utils;
using Gipmis.Client.Utils;
using System.Collections;
using System.Web;
using System.Drawing;
using Openlab.Utils.Html;
using System.IO;
namespace HouseClient
{
    public class LjiaPost : HousePostBase
    {
        String loginUrl = "http://www.ljia.net/user/login/";
        /// <summary>
        /// Prefix for the log entries written by GetErrorMessage.
        /// </summary>
        String Tag = "LjiaPost.";

        /// <summary>
        /// Replaced by the login page in LoginProc and by the add page in PostHouseData;
        /// SubmitLogin, AddAreaInfo and UploadImages all read whichever form it holds at the time.
        /// </summary>
        HousePostWebPage curPage = null;

        String sellUrl = "http://www.ljia.net/user/a_esf_add.asp";
        String rentUrl = "http://www.ljia.net/user/a_zf_add.asp";
        /// <summary>
        /// Scraped from the add page in PostHouseData and sent with every image upload; stays null
        /// if the marker text is not found.
        /// </summary>
        String RndPassWord = null;
        String selManUrl = "http://www.ljia.net/User/Ljia_salelist.asp";
        String renManUrl = "http://www.ljia.net/User/Ljia_leaselist.asp";
        /// <summary>
        /// Error text carried from RemoteDeleteHouseData to DeleteHouseData, which passes it to
        /// PostNext.
        /// </summary>
        String mMessage = null;
        public LjiaPost()
            : base(Encoding.GetEncoding("gb2312"))
        {
        }
        /// <summary>
        /// Downloads the login page and fills the user name and password. If the form has a
        /// Verifycode field, the user is asked for the image code and login continues in
        /// InputImageCodeCallback; otherwise the form is submitted at once with an empty code.
        /// </summary>
        protected override void LoginProc()
        {
            String loginCode = PostHelper.DownloadString(loginUrl);
            curPage = HousePostWebPage.Create(loginCode);
            curPage.SetValue("Username", CurrentSiteUser.UserName);
            curPage.SetValue("Password", CurrentSiteUser.Password);
            TextField field = curPage.GetFieldByName("Verifycode");
            if (field != null)
            {

                // The prompt shows a freshly fetched image from ReGetImageCode.
                UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
            }
            else
            {
                SubmitLogin(String.Empty);
            }
        }

        /// <summary>
        /// Fetches the verification image, with the login page address given as the second argument
        /// to GetImage.
        /// </summary>
        public override Image ReGetImageCode()
        {
            String geturl = "http://www.ljia.net/plus/verifycode.asp";
            return PostHelper.GetImage(geturl, loginUrl, null);
        }

        /// <summary>
        /// Runs synchronously: the callback gets the image before this method returns.
        /// </summary>
        public override void ReGetImageCode(Action<Image> callback)
        {
            callback(ReGetImageCode());
        }

        /// <summary>
        /// Stores the callback so SubmitLogin can report whether the code was accepted. If already
        /// logged in, it returns without calling it, and the handler stays stored.
        /// </summary>
        public override void InputImageCodeCallback(String imageCode, Action<Boolean, String> callback)
        {
            InputImageCodeCallbackHandler = callback;
            if (_isLogin)
            {
                return;
            }
            this.SubmitLogin(imageCode);
        }

        /// <summary>
        /// Posts curPage to its form action, resolved against the login URL, and sorts the reply
        /// into three outcomes. A success marker means logged in. A reply mentioning the code while
        /// a handler is waiting means a wrong code, so the user can retry and LoginCallback is not
        /// called. Anything else is a login failure.
        /// </summary>
        void SubmitLogin(String imgCode)
        {
            // The code-free path passes an empty string, so the Verifycode field is left
            // untouched.
            if (!String.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("Verifycode", imgCode);
            }
            String url = curPage.Form.GetAttributeString("action", String.Empty);
            url = GetContextUrl(loginUrl, url);
            String body = null;
            PostHelper.PostForm(url, loginUrl, curPage, null, ref body);
            // Any one of three markers counts as success: the admin heading, a link back to the
            // login path, or the login-check script address.
            if (body.Contains("后台管理系统") || body.Contains("/user/login/") 
                || body.Contains("http://www.ljia.net/user/CheckUserLogin.asp"))
            {
                if (InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(true, String.Empty);
                    InputImageCodeCallbackHandler = null;
                }
                // After a success, the login path is downloaded again relative to PostHelper.Url
                // before LoginCallback runs.
                PostHelper.DownloadString(GetContextUrl(PostHelper.Url,"/user/login/"));
                LoginCallback(true, String.Empty);
            }
            else if (body.Contains("验证码") && InputImageCodeCallbackHandler != null)
            {
                // This branch is only taken when a handler is waiting; a failed code-free login
                // falls through to the generic failure below.
                InputImageCodeCallbackHandler(false, "验证码错误");
                InputImageCodeCallbackHandler = null;
            }
            else
            {
                // The handler is told true here so the image-code prompt closes, and the actual
                // failure is reported through LoginCallback.
                if (InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(true, String.Empty);
                    InputImageCodeCallbackHandler = null;
                }
                String error = GetErrorMessage(body, "SubmitLogin:");
                LoginCallback(false, error);
            }
        }

        /// <summary>
        /// Logs the whole body, then tries each source in turn: text inside alert('...'), then
        /// alert("..."), then the whole body if it is under 50 characters, then the text of the
        /// SendForm element, and finally StringResource.FormError. For example,
        /// "&lt;script&gt;alert('bad');&lt;/script&gt;" gives "bad". The flag only labels the log
        /// entry.
        /// </summary>
        String GetErrorMessage(String body, String flag)
        {
            String errorMessage = null;
            LogManager.Error(Tag + flag + ":" + body);
            CrawlHelper.TrySubString(body, "alert('", "'", ref errorMessage);
            if (String.IsNullOrEmpty(errorMessage))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", ref errorMessage);
            }
            if (String.IsNullOrEmpty(errorMessage))
            {
                if (body.Length < 50)
                {
                    errorMessage = body;
                }
                else
                {
                    Openlab.Utils.Html.HtmlDocument document = Openlab.Utils.Html.HtmlDocument.Create(body);
                    Openlab.Utils.Html.HtmlElement ele = document.GetElementById("SendForm");
                    if (ele != null)
                    {
                        errorMessage = ele.Text.Trim();
                    }
                    if (String.IsNullOrEmpty(errorMessage))
                    {
                        errorMessage = StringResource.FormError;
                    }
                }
            }
            return errorMessage;
        }

        /// <summary>
        /// Counts as logged in when the sale add page shows the same heading that PostHouseData
        /// checks for.
        /// </summary>
        public override Boolean CheckLogin()
        {
            return CheckLogin(sellUrl, "房源基本信息");
        }
        protected override void PostHouseData()
        {
            // CurUrl picks the sale or rent form, and it also serves as the referer and base URL
            // for the later requests in GetAreaInfo and AddAreaInfo.
            CurUrl = CurrentHouseData.DataType == HouseDataType.Forsale ? sellUrl : rentUrl;
            String body = PostHelper.DownloadString(CurUrl, CurUrl);
            if (!String.IsNullOrEmpty(body))
            {
                // Without this heading the add form was not served, and the body goes to
                // GetErrorMessage instead.
                if (body.Contains("房源基本信息"))
                {
                    curPage = HousePostWebPage.Create(body);
                    CrawlHelper.TrySubString(body, "RndPassWord\":\"", "\"", ref RndPassWord);
                    // Reset so that AddAreaInfo can be tried at most once for each listing.
                    isAddArea = false;
                    // The area lookup runs with UTF-8, which GetAreaInfo also uses to URL-encode
                    // the area name; the previous encoding is restored afterwards.
                    Encoding entype = PostHelper.HtmEncoding;
                    PostHelper.HtmEncoding = Encoding.UTF8;
                    GetAreaInfo();
                    PostHelper.HtmEncoding = entype;
                    // When neither lookup nor add yields an id, the item is skipped with the area
                    // error.
                    if(String.IsNullOrEmpty(areaId))
                    {
                        PostNext(StringResource.AreaError);
                        return;
                    }
                    curPage.SetValue("xgid", areaId);
                    // Fields are found by the label in each row's first cell, not by input name.
                    // Plain, no-break and ideographic spaces are removed from the label first, and
                    // the first matching label branch wins.
                    foreach (Openlab.Utils.Html.HtmlElement eletr in curPage.Form.GetElementsByTagName("tr"))
                    {
                        String name = null;
                        List<Openlab.Utils.Html.HtmlElement> rows = eletr.GetElementsByTagName("td");
                        if (rows.Count > 0)
                        {
                            name = rows[0].Text;
                        }
                        else
                        {
                            name = eletr.Text;
                        }
                        name = name.Replace(" ", "").Replace("\u00A0", "").Replace("\u3000", "");
                        if (name.Contains("小区"))
                        {
                            rows = eletr.GetElementsByTagName("input");
                            curPage.SetFieldValue(rows[0], CurrentHouseData.AreaName);
                        }
                        else if (name.Contains("户型"))
                        {
                            // The four inputs take rooms, OfficeCount, toilets and build area; a
                            // 3/2/1 layout of 98 fills "3", "2", "1" and "98".
                            rows = eletr.GetElementsByTagName("input");
                            HouseType type = CurrentHouseData.HouseType;
                            curPage.SetFieldValue(rows[0], type.RoomCount.ToString());
                            curPage.SetFieldValue(rows[1], type.OfficeCount.ToString());
                            curPage.SetFieldValue(rows[2], type.ToiletCount.ToString());
                            curPage.SetFieldValue(rows[3], CurrentHouseData.BuildArea.ToString());
                        }
                        else if (name.Contains("售价") || name.Contains("租金"))
                        {
                            // Sale and rent rows use the same first input for the price.
                            rows = eletr.GetElementsByTagName("input");
                            curPage.SetFieldValue(rows[0], CurrentHouseData.Price.ToString());
                        }
                        else if (name.Contains("楼层"))
                        {
                            rows = eletr.GetElementsByTagName("input");
                            curPage.SetFieldValue(rows[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                            curPage.SetFieldValue(rows[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                        }
                        else if (name.Contains("类型"))
                        {
                            // The three selects take the subtype name, fixed text and the short
                            // fitment type, each chosen by option text.
                            rows = eletr.GetElementsByTagName("select");
                            curPage.SetSelectByText(rows[0], CurrentHouseData.SubTypeName, 1);
                            curPage.SetSelectByText(rows[1], "条子", 1);
                            curPage.SetSelectByText(rows[2], CurrentHouseData.ShortGanjiFitmentType, 1);
                        }
                        else if (name.Contains("朝向"))
                        {
                            rows = eletr.GetElementsByTagName("input");
                            // The orientation radio is chosen by the text that follows each
                            // button.
                            curPage.SelectRadioByNextText(rows[0], CurrentHouseData.ShortHouseOri, 0);
                        }
                        else if (name.Contains("产权"))
                        {
                            rows = eletr.GetElementsByTagName("select");
                            curPage.SetSelectByText(rows[0], "商品房", 1);
                            rows = eletr.GetElementsByTagName("input");
                            curPage.SetFieldValue(rows[0], CurrentHouseData.HouseAge.ToString());
                        }
                        else if (name.Contains("设施"))
                        {
                            rows = eletr.GetElementsByTagName("input");
                            curPage.SelectedCheckboxByNextText(rows[0], CurrentHouseData.RentData.HouseHave, false);
                        }
                        else if (name.Contains("标题"))
                        {
                            rows = eletr.GetElementsByTagName("input");
                            // The title is shortened to 30 through CrawlHelper.SubString.
                            curPage.SetFieldValue(rows[0], CrawlHelper.SubString(CurrentHouseData.Title, 30));
                        }
                        else if (name.Contains("房源内容"))
                        {
                            rows = eletr.GetElementsByTagName("textarea");
                            curPage.SetFieldValue(rows[0], CurrentHouseData.Content);
                        }
                    }
                    // Uploads come after the field filling, so PicUrls and the picinfo fields are
                    // on curPage before it is posted.
                    UploadImages();
                    // This button is dropped from the form so it is not sent with the post.
                    curPage.Remove("Submit2");
                    String contextUrl = GetContextUrl(CurUrl, curPage.Form.GetAttributeString("action", String.Empty));
                    PostHelper.PostForm(contextUrl, CurUrl, curPage, null, ref body);
                    if (body.Contains("添加成功"))
                    {
                        String newUrl = null;
                        String newId = null;
                        String newUrl2 = null;
                        // The success reply redirects through location.href. That page is fetched
                        // with order=1 appended when missing, and its first link containing
                        // ".html" is taken as the new listing; the id is cut out by HouseIdHelper.
                        // If there is no redirect, success is still reported, with null url and
                        // id.
                        if (CrawlHelper.TrySubString3(body, ".location.href='", "'", ref newUrl2))
                        {
                            newUrl2 = GetContextUrl(CurUrl, newUrl2);
                            if (!newUrl2.Contains("&order="))
                            {
                                newUrl2 += "&order=1";
                            }
                            body = PostHelper.DownloadString(newUrl2);
                            Openlab.Utils.Html.HtmlDocument document = Openlab.Utils.Html.HtmlDocument.Create(body);
                            foreach (Openlab.Utils.Html.HtmlElement ele in document.GetElementsByTagName("a"))
                            {
                                String href = ele.GetAttributeString("href", String.Empty);
                                if (href.Contains(".html"))
                                {
                                    newUrl = GetContextUrl(newUrl2, href);
                                    newId = HouseIdHelper.Substring(newUrl, '/', '.');
                                    break;
                                }
                            }
                        }
                        ItemPostStop(HousePostStatus.Create(true, newUrl, newId));
                    }
                    else
                    {
                        String error = GetErrorMessage(body,"PostHouseData2:");
                        PostNext(error);
                        return;
                    }
                }
                else
                {
                    String error = GetErrorMessage(body,"PostHouseData1:");
                    PostNext(error);
                }
            }
            else
            {
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Calls the manage page with Action=del, channel 115 for sale or 116 for rent, and the
        /// stored listing id; any reply containing the success word counts as done.
        /// </summary>
        protected override void RefreshHouseData()
        {
            String tmp = CurrentHouseData.DataType == HouseDataType.Forsale ? "115" : "116";
            String url = "http://www.ljia.net/user/a_manage.asp?c=" + tmp + "&Action=del&id=" + CurDataRefId;
            String body = PostHelper.DownloadString(url,url);
            if (body.Contains("成功"))
            {
                ItemPostStop(HousePostStatus.Create(true, String.Empty, String.Empty));
            }
            else
            {
                mMessage = GetErrorMessage(body,"RefreshHouseData:");
                PostNext(mMessage);
            }
        }

        protected override bool RemoteDeleteHouseData()
        {
            // Cleared first, so a successful delete leaves no stale message.
            mMessage = String.Empty;
            String url = CurrentHouseData.DataType == HouseDataType.Forsale ? selManUrl : renManUrl;
            url = url + "?action=Del&ID=" + CurDataRefId;
            String body = PostHelper.DownloadString(url,url);
            if (body.Contains("成功"))
            {
                return true;
            }
            else
            {
                mMessage = GetErrorMessage(body,"RemoteDeleteHouseData:");
                return false;
            }
        }

        protected override void DeleteHouseData()
        {
            if (RemoteDeleteHouseData())
            {
                ItemPostStop(HousePostStatus.Create(true, String.Empty, String.Empty));
            }
            else
            {
                PostNext(mMessage);
            }
        }
        /// <summary>
        /// Set by GetAreaInfo or AddAreaInfo; empty means no estate id is known yet.
        /// </summary>
        String areaId = String.Empty;
        /// <summary>
        /// Guards against looping: AddAreaInfo may call GetAreaInfo again, which must not add a
        /// second time.
        /// </summary>
        Boolean isAddArea = false;
        /// <summary>
        /// Queries the estate search, which returns parallel "suggestions" and "mainids" arrays.
        /// Each name is cut at its first '&lt;' and compared with the area name. An exact match
        /// wins at once; otherwise a collected name that contains the area name is used. If neither
        /// is found, AddAreaInfo is tried once.
        /// </summary>
        void GetAreaInfo()
        {
            areaId = String.Empty;
            String url = GetContextUrl(CurUrl, "/xq/ajax.asp?action=find&pn=30&query=" + HttpUtility.UrlEncode(CurrentHouseData.AreaName, PostHelper.HtmEncoding));
            String body = PostHelper.DownloadString(url, CurUrl);
            Hashtable ht = JSON.JsonDecode(body) as Hashtable;
            if (ht != null)
            {
                ArrayList areaNameList = ht["suggestions"] as ArrayList;
                ArrayList areaIdList = ht["mainids"] as ArrayList;
                Dictionary<string, string> areaInfos = new Dictionary<string, string>();
                int i = 0;
                foreach (Object obj in areaNameList)
                {
                    String name = obj as String;
                    // The '<' must come after position 0, so a name that starts with '<' is kept
                    // whole.
                    if (name.IndexOf('<') > 0)
                    {
                        name = name.Substring(0, name.IndexOf('<'));
                    }
                    String id = areaIdList[i].ToString();
                    if (CrawlHelper.EqualsString(name, CurrentHouseData.AreaName))
                    {
                        areaId = id;
                        break;
                    }
                    // A later duplicate name overwrites the earlier id.
                    areaInfos[name] = id;
                    i++;
                }
                if (String.IsNullOrEmpty(areaId))
                {
                    foreach (KeyValuePair<String, String> lastData in areaInfos)
                    {
                        if (CrawlHelper.ContainsString(lastData.Key, CurrentHouseData.AreaName))
                        {
                            areaId = lastData.Value;
                            break;
                        }
                    }

                }
            }
            if (String.IsNullOrEmpty(areaId))
            {
                if (!isAddArea)
                {
                    AddAreaInfo();
                }
            }
        }

        void UploadImages()
        {
            List<HouseImage> list = CurrentHouseData.AllImages;
            if (list.Count > 5)
            {
                list = list.GetRange(0, 5);
            }
            String url = "http://www.ljia.net/user/swfupload.asp";
            Dictionary<String, String> fields = new Dictionary<string, string>();
            fields["Submit"] = "开始上传";
            fields["BasicType"] = "2";
            fields["AutoRename"] = "4";
            fields["DefaultUrl"] = "1";
            fields["ChannelID"] = "115";
            fields["UserName"] = CurrentSiteUser.UserName;
            fields["AddWaterFlag"] = "0";
            fields["RndPassWord"] = RndPassWord;
            int Index = 0;
            foreach (HouseImage img in list)
            {
                fields["fileNames"] = Path.GetFileName(img.LocalImage);
                String body = UploadImage(img, fields, null,
                    url, "http://www.ljia.net/User/User_UpFile.asp?ChannelID=9008", "File1", "image/pjpeg");
                String newBody = null;
                if (body.StartsWith("http://"))
                {
                    int index = body.LastIndexOf("@");
                    newBody = img.Title+"|"+ body.Substring(0, index).Trim().Replace("@", "|");
                    TextField field = curPage.GetFieldByName("PicUrls");
                    if (field == null || String.IsNullOrEmpty(field.FieldValue))
                    {
                        curPage.SetValue("PicUrls", newBody);
                    }
                    else
                    {
                        field.FieldValue = field.FieldValue + "|||" + newBody;
                    }
                    // Index counts only successful uploads, so the picinfo numbers stay
                    // consecutive.
                    curPage.SetValue("picinfo" + Index.ToString(), img.Title);
                    Index++;
                }
            }
        }

        /// <summary>
        /// Sets isAddArea first so the nested GetAreaInfo cannot come back here. It then selects
        /// the district in curPage's "quyu" select by Wymc text and posts a new estate with that
        /// district value, name and address. A "success" reply carrying a '|' gives the id as its
        /// second segment; otherwise the search is run again.
        /// </summary>
        void AddAreaInfo()
        {
            isAddArea = true;
            String body = null;
            HousePostWebPage area = new HousePostWebPage();
            String url = GetContextUrl(CurUrl, "/xq/ajax.asp");
            TextField field = curPage.GetFieldByName("quyu");
            // FieldValue is read after the selection, so the selected option's value is what gets
            // posted.
            curPage.SetSelectByText(field.Ele, CurrentHouseData.Wymc, 0);
            area.SetValue("areaid", field.FieldValue);
            area.SetValue("name", CurrentHouseData.AreaName);
            area.SetValue("address", CurrentHouseData.Address);
            area.SetValue("action", "add");
            area.SetValue("username", CurrentSiteUser.UserName);
            PostHelper.PostForm(url, CurUrl, area, null, ref body);
            if (body.Contains("success"))
            {
                if (body.Split('|').Length > 1)
                {
                    areaId = body.Split('|')[1];
                }
                if (String.IsNullOrEmpty(areaId))
                {
                    GetAreaInfo();
                }
            }
        }
    }
}
