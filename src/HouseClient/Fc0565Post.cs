/*
 * Automates one property-listing site for the house client: it signs in with the current site
 * user, posts sale or rent listings with photos, refreshes and deletes them, all through
 * PostHelper with GBK-encoded pages. Login downloads the login form into curPage and, when the
 * form has a code field, hands a captcha image to the user; InputImageCodeCallback then resumes
 * with SubmitLogin, which settles the stored handler and calls LoginCallback. Posting replaces
 * curPage with the listing form, lets GetAreaInfo resolve or create the community first, fills
 * each table row by its label, uploads images and submits. Every outcome ends in ItemPostStop,
 * PostNext, LoginCallback or DoNext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using Openlab.Utils.Html;
using Openlab.Utils.Http;
using System.Drawing;
using System.Threading;
using System.Collections;

namespace HouseClient
{
    /// <summary>
    /// Each instance keeps one working form in curPage: the login form during login, then the
    /// listing form during PostHouseData. SubmitLogin therefore relies on LoginProc having run
    /// first.
    /// </summary>
    public class Fc0565Post : HousePostBase
    {
        private string loginUrl = "http://www.0565fc.com/index.php?s=member/index/login";
        /// <summary>
        /// Prefix for LogManager entries, so a logged page body can be traced to this class and to
        /// the flag passed by the caller.
        /// </summary>
        private string Tag = "Fc0565Post.";
        /// <summary>
        /// Login steps, posting steps and GetAreaInfo all read and write this shared form, so its
        /// field values carry between the steps of one operation.
        /// </summary>
        private HousePostWebPage curPage = null;
        private string sellUrl = "http://www.0565fc.com/index.php?s=member/index/esf";
        private string rentUrl = "http://www.0565fc.com/index.php?s=member/index/rent";
        private Dictionary<string, string> _dictAreaList = new Dictionary<string, string>();

        /// <summary>
        /// Pages are read and written as GBK by default; AddAreaInfo switches PostHelper to UTF-8
        /// for one request only.
        /// </summary>
        public Fc0565Post() : base(System.Text.Encoding.GetEncoding("gbk")) { }

        /// <summary>
        /// Fills the login form, then either asks the user for a captcha or submits at once. An
        /// empty download skips login through DoNext.
        /// </summary>
        protected override void LoginProc()
        {
            string body = PostHelper.DownloadString(loginUrl);
            if (!string.IsNullOrEmpty(body))
            {
                curPage = HousePostWebPage.Create(body); 
                curPage.SetValue("username", CurrentSiteUser.UserName);
                curPage.SetValue("password", CurrentSiteUser.Password);

                // The captcha field only appears on some loads of the page. Its presence decides
                // whether the flow waits for user input or submits straight away.
                TextField field = curPage.GetFieldByName("code");
                if (field != null)
                {
                    // The flow pauses here and resumes when the user's answer comes back through
                    // InputImageCodeCallback.
                    UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
                }
                else
                {
                    SubmitLogin(string.Empty);
                }  
            }
            else
            {
                DoNext();
            }
        }

        /// <summary>
        /// The callback is stored so SubmitLogin can report whether the typed code was accepted.
        /// When the client is already logged in, the handler is kept but nothing is submitted.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            InputImageCodeCallbackHandler = callback;
            if (!_isLogin)
            {
                SubmitLogin(imageCode);
            }
        }

        /// <summary>
        /// Posts the login form to its action address and reads the reply. An empty reply means
        /// DoNext; the success marker means LoginCallback(true); any other reply means a captcha
        /// retry or LoginCallback(false).
        /// </summary>
        private void SubmitLogin(string imgCode)
        {
            // An empty code leaves the form's own code value as downloaded, which is the path
            // LoginProc takes when the form has no code field.
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("code", imgCode);
            }
            string actionUrl = curPage.Form.GetAttributeString("action", string.Empty);
            // The form's action may be relative, so it is resolved against the login page address.
            actionUrl =HousePostBase.GetContextUrl(loginUrl, actionUrl);
            string body = null;
            
            PostHelper.PostForm(actionUrl, loginUrl, curPage, null, ref body);
            if (!string.IsNullOrEmpty(body))
            {
                if (body.Contains("登录成功"))
                {
                    // The handler is called at most once and then cleared, so a stale callback
                    // cannot fire on a later attempt.
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    // The member home page is requested before login is reported; its body is
                    // ignored, so only the request itself matters here.
                    PostHelper.DownloadString("http://www.0565fc.com/index.php?s=member/index");

                    LoginCallback(true, string.Empty);
                }
                else
                {
                    string error = GetErrorMessage(body, "SubmitLogin:");
                    // When the error mentions the verification code and a handler is waiting, only
                    // the handler learns of the failure, with false. LoginCallback is not called,
                    // so the user can type a new code and trigger SubmitLogin again.
                    if (error.Contains("验证码") && InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(false, error);
                        InputImageCodeCallbackHandler = null;
                    }
                    else
                    {
                        // For any other error the captcha handler is released with true, and the
                        // real failure goes to LoginCallback.
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(true, string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }
                        LoginCallback(false, error);
                    }
                }
            }
            else
            { 
                DoNext();
            }
        } 

        /// <summary>
        /// Downloads a fresh captcha image, using the image address as its own referer.
        /// </summary>
        public override System.Drawing.Image ReGetImageCode()
        {
            string imageCodeUrl = "http://www.0565fc.com/api.php?op=checkcode&code_len=2&font_size=14&width=84&height=24&font_color=&background=";
            return PostHelper.GetImage(imageCodeUrl,imageCodeUrl);
        }

        /// <summary>
        /// Same image as the parameterless overload, delivered through the callback synchronously
        /// on the calling thread.
        /// </summary>
        public override void ReGetImageCode(Action<Image> callback)
        {
            callback(ReGetImageCode());
        }
  
        /// <summary>
        /// Pulls a readable error out of a reply. When IsLogin is true it tries, in order: a
        /// single-quoted alert text, the whole body if shorter than 50 characters, then a
        /// double-quoted alert text. Otherwise, or if these all fail, it looks for the first p in a
        /// div with class ts_div. If nothing is found, it returns StringResource.FormError and logs
        /// the body tagged with flag. The result is therefore never null.
        /// </summary>
        private string GetErrorMessage(string body, string flag)
        {
            string error = null;
            if (IsLogin)
            {
                CrawlHelper.TrySubString(body, "alert('", "'", ref error);
                // The short-body check covers replies that are a bare message rather than a page.
                // For example, a 20-character reply with no alert becomes the error itself.
                if (string.IsNullOrEmpty(error) && body.Length < 50)
                {
                    error = body;
                }
                if (string.IsNullOrEmpty(error))
                {
                    CrawlHelper.TrySubString(body, "alert(\"", "\"", ref error);
                }
            }
            if (string.IsNullOrEmpty(error))
            {
                // Pages without an alert show their notice inside a ts_div block. Only the first
                // matching div is read.
                HtmlDocument document = HtmlDocument.Create(body);
                List<HtmlElement> divList = document.GetElementsByTagName("div");
                foreach (var div in divList)
                {
                    if (div.CssClass == "ts_div")
                    {
                        List<HtmlElement> pList = div.GetElementsByTagName("p");
                        error = pList[0].Text.Trim();
                        break;
                    }
                }


                if (string.IsNullOrEmpty(error))
                {
                    error = StringResource.FormError;
                    LogManager.Error(Tag + flag + ":" + body);
                }
            }
            return error;
        }
         
        /// <summary>
        /// The logged-in state is judged by whether the sale form page contains the listing-title
        /// label, the same marker PostHouseData checks.
        /// </summary>
        public override bool CheckLogin()
        {
            return CheckLogin(sellUrl, "房源标题：");
        } 

        /// <summary>
        /// Picks the sale or rent form, fills it from CurrentHouseData, uploads up to eight images,
        /// submits, and on success finds the new listing's link to report its URL and id.
        /// </summary>
        protected override void PostHouseData()
        { 
            // BuyHouse data goes to the sale form and every other type goes to the rent form.
            // CurUrl then serves as referer and base address for the rest of the posting.
            CurUrl = CurrentHouseData.DataType == HouseDataType.BuyHouse ? sellUrl : rentUrl;
            string body = PostHelper.DownloadString(CurUrl,CurUrl);

            // Fixed two-second pause between loading the form page and the following area lookups.
            Thread.Sleep(2 * 1000);
            if (body.Contains("房源标题："))
            {
                // The listing form is the second form on the page (index 1), so the first form is
                // skipped.
                string formHtml = HousePostWebPage.GetFormHtmlByIndex(body, 1);
                curPage = HousePostWebPage.Create(formHtml);
                // If GetAreaInfo returns false it has already reported the reason through
                // PostNext, and nothing further is submitted.
                if (GetAreaInfo())
                {
                    // Rows are matched by the label text they contain, so the fill works on both
                    // the sale and rent layouts. Because this is an else-if chain, a row is filled
                    // by the first label in this order that it contains.
                    foreach (HtmlElement ele in curPage.Form.GetElementsByTagName("tr"))
                    {
                        // Ordinary and non-breaking spaces are stripped so labels match even when
                        // the page pads them, for example "房源 标题：" becomes "房源标题：".
                        string txt = ele.Text.Replace(" ", "").Replace("\u00A0", "");
                        if (!string.IsNullOrEmpty(txt))
                        {
                            if (txt.Contains("房源标题："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                // The title is trimmed to a width of 40 by mb_cutstr, where
                                // non-Latin-1 characters count double.
                                curPage.SetFieldValue(elements[0], mb_cutstr(CurrentHouseData.Title,40));
                            }
                            else if (txt.Contains("地址："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                            }
                            else if (txt.Contains("小区名称："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(elements[0],  CurrentHouseData.AreaName);
                            }
                            else if (txt.Contains("房屋类型："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");  
                                // The radio whose following text matches the sub-type is chosen.
                                // The third argument differs from the neighbouring calls (-1
                                // rather than 0) and is passed through to SelectRadioByNextText.
                                curPage.SelectRadioByNextText(elements[0], CurrentHouseData.SubTypeName, -1); 
                            }
                            else if (txt.Contains("装修："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                curPage.SelectRadioByNextText(elements[0], CurrentHouseData.ShortGanjiFitmentType, 0);
                            }
                            else if (txt.Contains("朝向："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                curPage.SelectRadioByNextText(elements[0], CurrentHouseData.ShortHouseOri, 0);
                            }
                            else if (txt.Contains("出租方式："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                curPage.SelectRadioByNextText(elements[0], CurrentHouseData.RentData.RentTypeString, 0);
                            }
                            else if (txt.Contains("价格："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(elements[0], CurrentHouseData.Price.ToString());

                             } else if (txt.Contains("售价："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(elements[0], CurrentHouseData.Price.ToString());
                                // The sale-price row also sets two fixed options to "2" alongside
                                // the price.
                                curPage.SetValue("info[priceyq]", "2");
                                curPage.SetValue("info[pricems]", "2");
                            } else if (txt.Contains("租金："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(elements[0], CurrentHouseData.Price.ToString());
                            } else if (txt.Contains("面积："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(elements[0], CurrentHouseData.BuildArea.ToString());
                            } else if (txt.Contains("款方式："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(elements[0], CurrentHouseData.RentData.Payment.DepositNum.ToString());
                                curPage.SetFieldValue(elements[1], CurrentHouseData.RentData.Payment.PayNum.ToString());
                            } 
                            else if (txt.Contains("区域方位："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("select");
                                // Area and sub-area selects are picked by visible text, with Wymc
                                // going to the first and CommName to the second.
                                curPage.SetSelectByText(elements[0], CurrentHouseData.Wymc,1);
                                curPage.SetSelectByText(elements[1], CurrentHouseData.CommName, 0);
                            }
                            else if (txt.Contains("户型："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");

                                HouseType type = CurrentHouseData.HouseType;
                                curPage.SetFieldValue(elements[0], type.RoomCount.ToString());
                                curPage.SetFieldValue(elements[1], type.OfficeCount.ToString());
                                curPage.SetFieldValue(elements[2], type.ToiletCount.ToString());
                            }
                            else if (txt.Contains("房屋情况："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("select");
                                // Some layouts hold type, fitment and orientation as three selects
                                // in one row instead of separate radio rows, so both layouts are
                                // handled.
                                curPage.SetSelectByText(elements[0], CurrentHouseData.SubTypeName, 0); 
                                curPage.SetSelectByText(elements[1], CurrentHouseData.ShortGanjiFitmentType, 0);
                                curPage.SetSelectByText(elements[2], CurrentHouseData.ShortHouseOri, 0); 
                            }
                            else if (txt.Contains("年代："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(elements[0], CurrentHouseData.HouseAge.ToString()); 
                            }
                            else if (txt.Contains("产权性质："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("select");
                                curPage.SetSelectByText(elements[0], CurrentHouseData.Privilege, 0);
                            }
                            else if (txt.Contains("楼层："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(elements[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                                curPage.SetFieldValue(elements[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                            }
                            else if (txt.Contains("房屋配套："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                // Amenity checkboxes are ticked when their parent text is listed
                                // in RentData.HouseHave.
                                curPage.SelectedCheckboxByParentText(elements[0], CurrentHouseData.RentData.HouseHave, true);
                            }
                            else if (txt.Contains("地图："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                // The map value goes into the second input of the row, not the
                                // first.
                                curPage.SetFieldValue(elements[1], CurrentHouseData.MapInfo);
                            }
                            else if (txt.Contains("描述："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("textarea");
                                // The description row is guarded against having no textarea,
                                // unlike the other rows, which index their first element directly.
                                if (elements.Count > 0)
                                {
                                    curPage.SetFieldValue(elements[0], CurrentHouseData.Content);
                                }
                                
                            }

                            else if (txt.Contains("联系人："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(elements[0], this.DisplayName);
                            }
                            else if (txt.Contains("号码："))
                            {
                                List<HtmlElement> elements = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(elements[0], MobileNo);
                            }
                        }
                    }

                    // The top-level content field is set from Content after the row loop,
                    // independent of the description row.
                    curPage.SetValue("content", Content);
                    List<HouseImage> images = CurrentHouseData.AllImages;
                    // At most the first eight images are uploaded; any beyond that are dropped.
                    if (images.Count > 8)
                    {
                        images = images.GetRange(0, 8);
                    }
                    string  uploadInfo = string.Empty;
                    // The upload arguments are read from the page's flashupload(...) call, up to
                    // the closing ")\"".
                    CrawlHelper.TrySubString(body, "flashupload(", ")\"",ref uploadInfo); 
                    // Quoted and unquoted arguments are normalised into a ^-separated list. For
                    // example, 'x', 'y', 1 becomes 'x','y',1, then 'x^y',1, then 'x^y^1, and once
                    // the quotes are removed it splits into [x, y, 1]. The code reads eight
                    // positions, so fewer than eight arguments would make an index fail.
                    uploadInfo = uploadInfo.Replace(" ", ""). Replace(",'", "^").Replace("',", "^");

                    char[] split = new char[] { '^'};
                    string[] arrStrings = uploadInfo.Replace("'", "").Split(split);
                    string bid = arrStrings[0];
                    string module = arrStrings[1];
                    string userid = arrStrings[2];
                    string groupid = arrStrings[3];
                    string renzheng = arrStrings[4];
                    string isshu = arrStrings[5];
                    string m = arrStrings[6];
                    string funcs = arrStrings[7]; 
                    string uploadUrl = "http://www.0565fc.com/index.php?s=attachment/attachments/swfupload/dosubmit/1"; 

                    // Only positions 6 and 7 of the parsed arguments feed the uploader page
                    // request, as its catid and authkey.
                    string gifUrl = "http://www.0565fc.com/index.php?s=attachment/attachments/swfupload&args=5,gif|jpg|jpeg|png|bmp,0&module=content&catid=" + m + "&authkey=" + funcs;
                    string uploadBody = PostHelper.DownloadString(gifUrl);
                    string parasStr = string.Empty;
                    // The uploader page lists its post parameters as an object literal ending with
                    // "},". The cut drops the closing brace, so "}" is appended back before JSON
                    // decoding.
                    CrawlHelper.TrySubString(uploadBody, "post_params:", "},", ref parasStr);
                    // If decoding does not produce a Hashtable, no images are uploaded, but the
                    // form is still submitted.
                    Hashtable data = JSON.JsonDecode(parasStr+"}") as Hashtable;

                    if (data != null)
                    {
                        Dictionary<string, string> picheader = new Dictionary<string, string>();
                        // Upload requests identify themselves with the User-Agent header set here,
                        // in place of PostHelper's default.
                        picheader["User-Agent"] = "Shockwave Flash";
                        Dictionary<string, string> uploadParams = new Dictionary<string, string>();
                        foreach (var key in data.Keys)
                        {
                            string k = key.ToString();
                            uploadParams.Add(k, data[k].ToString());
                        }

                        // Added after the decoded parameters, so a decoded key with either name
                        // would make Add throw a duplicate-key exception.
                        uploadParams.Add("Upload", "Submit Query");
                        uploadParams.Add("Filename", "");
                        bool isTitle = true;
                       

                        foreach (HouseImage image in images)
                        {
                            uploadParams["Filename"] =System.IO.Path.GetFileName(image.LocalImage);
                            // Each upload waits five seconds first, so eight images add about
                            // forty seconds.
                            Thread.Sleep(5 * 1000);
                            uploadBody = UploadImage(image, uploadParams, picheader, uploadUrl, CurUrl, "Filedata", "application/octet-stream");
                            // A successful upload answers with comma-separated values whose second
                            // part is the stored image address. Replies without a comma are
                            // skipped, and that image is left out of the form.
                            if (!string.IsNullOrEmpty(uploadBody) && uploadBody.Contains(","))
                            {
                                string[] bodys = uploadBody.Split(',');
                                string name = string.Empty;
                                // Image type picks the field name prefix. A type not listed leaves
                                // the prefix empty, so the fields become plain url[] and alt[].
                                switch (image.ImageType)
                                {
                                    case HouseImageEnum.Indoor:
                                        name = "house_room_";
                                        break;
                                    case HouseImageEnum.OutDoor:
                                        name = "house_outdoor_";
                                        break;
                                    case HouseImageEnum.Avatar:
                                        name = "house_pic_";
                                        break;
                                }

                                TextField urlField = new TextField(name + "url[]", bodys[1]);
                                curPage.AddField(urlField);
                                TextField altField = new TextField(name + "alt[]", image.Title);
                                curPage.AddField(altField);
                                // Only the first successfully uploaded image becomes the title
                                // picture, even if earlier images in the list failed.
                                if (isTitle)
                                {
                                    curPage.SetValue("titlepic", bodys[1]);
                                    isTitle = false;
                                }

                            }
                        }
                    }

                    // A fixed twenty-second pause runs before the form is submitted, whether or
                    // not any images were uploaded.
                    Thread.Sleep(20 * 1000);
                     string actionUrl = curPage.Form.GetAttributeString("action", string.Empty);
                    actionUrl = HousePostBase.GetContextUrl(CurUrl, actionUrl);
                    // Keep-alive is on only for this submit and is switched off again right after.
                    // Because it is a shared PostHelper setting, an exception in PostForm would
                    // leave it on.
                    PostHelper.BrowseModel.KeepAlive = true;

                    PostHelper.PostForm(actionUrl, CurUrl, curPage, null, ref body);

                    PostHelper.BrowseModel.KeepAlive = false;
                    if (!string.IsNullOrEmpty(body))
                    {
                        if (body.Contains("发布成功"))
                        {
                            string dataUrl = string.Empty;
                            // After a successful post the matching management list is loaded to
                            // find the new listing's address, since the submit reply itself is not
                            // parsed for it.
                            body = PostHelper.DownloadString(CurrentHouseData.DataType == HouseDataType.BuyHouse ? "http://www.0565fc.com/index.php?s=member/index/manage_sell" : "http://www.0565fc.com/index.php?s=member/index/manage_rent");
                            string refId = null;

                            // Listing links are recognised by a hyphen, 1 to 10 digits and
                            // ".html". The first such anchor on the page is taken as the new
                            // listing.
                            Regex regex = new Regex(@"\-\d{1,10}\.html");
                            HtmlDocument document = HtmlDocument.Create(body);
                            foreach (HtmlElement ele in document.GetElementsByTagName("a"))
                            { 
                                string href = ele.GetAttributeString("href", string.Empty);
                                if (regex.IsMatch(href))
                                {
                                    dataUrl = HousePostBase.GetContextUrl(CurUrl, ele.GetAttributeString("href", string.Empty));

                                    refId = HouseIdHelper.Substring(dataUrl, '-', '.');
                                    break;
                                }
                            } 
                            // If no link matched, success is still reported, with an empty URL and
                            // a null id.
                            ItemPostStop(HousePostStatus.Create(true, dataUrl, refId));
                        }
                        else
                        {
                            string error = GetErrorMessage(body, "PostHouseData 2:");
                            PostNext(error);
                        }
                    }
                    else
                    {
                        PostNext("请确认网络连接是否正确，并且检查服务是否打开");
                    }
                }
            }
            else
            {
                string error = GetErrorMessage(body, "PostHouseData:");
                PostNext(error);
            }
        }

        /// <summary>
        /// Makes sure the form names a community. It first looks the name up, and if that finds
        /// nothing it creates the community under the chosen area and sub-area. Returns true only
        /// when cid and communityname have been set. On every false path except the
        /// community-lookup failure it has already called PostNext.
        /// </summary>
        private bool GetAreaInfo()
        {
            // The community name is put into the query unescaped.
            string addUrl = GetContextUrl(CurUrl, "/api.php?op=village&query=" + CurrentHouseData.AreaName + "&pn=30&action=community");
            Dictionary<string, string> header = new Dictionary<string, string>();
            header["x-requested-with"] = "XMLHttpRequest";
            string html = null;
            string url = null;
            // The AJAX header is sent with the lookup request, and html receives the reply body.
            PostHelper.DownloadString(addUrl,CurUrl,header, ref html,ref url);
            
            bool result = false;
            if (!string.IsNullOrEmpty(html))
            {
                string areaName = null;
                string areaId = ParseAreaId(html, out areaName);
                // A lookup hit sets cid and communityname. As ParseAreaId shows, this may be the
                // first suggestion rather than an exact name match.
                if (!string.IsNullOrEmpty(areaId))
                {
                    result = true;
                    curPage.GetFieldByName("cid").FieldValue = areaId;
                    curPage.GetFieldByName("communityname").FieldValue = areaName;
                    curPage.SetValue("txtCommunityAddress", CurrentHouseData.Address); 
                }
            }
            // With no lookup hit, a new community has to be created, which needs the area chosen
            // in the form's areaid select.
            if (!result)
            {
                TextField areaIdField = curPage.GetFieldByName("areaid");
                curPage.SetSelectByText(areaIdField.Ele, CurrentHouseData.Wymc, 1);
                // An empty value or the placeholder text means the select has no option matching
                // Wymc.
                if (string.IsNullOrEmpty(areaIdField.FieldValue)||areaIdField.FieldValue=="选择区域")
                {
                    PostNext("您所填写的 [" + CurrentHouseData.Wymc + "] 区域不存在，请确认是否正确");
                }
                else
                {
                    addUrl = GetContextUrl(CurUrl, "/api.php?op=circle&areaid=" + areaIdField.FieldValue); 

                    PostHelper.DownloadString(addUrl, CurUrl, header, ref html, ref url);
                    // A null reply means the download failed. An empty reply means it succeeded
                    // with no sub-areas. The two cases give different messages.
                    if (html != null)
                    { 
                        string zhjiaId = null;
                        if (html == string.Empty)
                        { 
                            PostNext("添加小区失败，请联系客服人员，谢谢");
                            result = false;
                        }
                        else
                        {
                            // The reply is an HTML fragment of sub-area options, matched against
                            // CommName.
                            result = ParseZhijiaPlaceInfo(html, out zhjiaId);
                            if (!result)
                            {
                                PostNext("地段 [" + CurrentHouseData.CommName + "]，未找到，请确认填写是否正确");
                            }
                        }
                        if (result)
                        { 
                            // result is cleared so that only a "succ" reply from the create call
                            // sets it again.
                            result = false;
                            string operate = "community";
                            addUrl = GetContextUrl(CurUrl, "/api.php?op=addcommunity");
                            html = AddAreaInfo(areaIdField, zhjiaId, addUrl, header, operate);
                            if (!string.IsNullOrEmpty(html))
                            {
                                if (html.Contains("succ"))
                                {
                                    result = true;
                                    // The create reply is expected as "succ|<id>"; the part after
                                    // the first "|" becomes cid. For example, "succ|57" gives 57.
                                    string areaId = html.Split('|')[1];
                                     
                                    curPage.GetFieldByName("cid").FieldValue = areaId;
                                    curPage.GetFieldByName("communityname").FieldValue = CurrentHouseData.AreaName;
                                    curPage.GetFieldByName("circleid").FieldValue = zhjiaId;
                                    curPage.GetFieldByName("txtCommunityAddress").FieldValue = CurrentHouseData.Address;
                                }
                                else
                                {
                                    LogManager.Error(Tag + "GetAreaInfo:"+html);
                                    // Failure replies are decoded as JSON, and their alert entry
                                    // is shown to the user.
                                    Hashtable data = JSON.JsonDecode(html) as Hashtable;
                                    string error = data["alert"].ToString();
                                    PostNext(error);
                                }
                            }
                            else
                            {
                                PostNext("添加小区失败，请联系客服人员，谢谢");
                            }
                        }
                    }
                    else
                    {
                        PostNext("地段获取失败，请联系客服人员，谢谢");
                    }
                }
            }
            return result;
        }
         
        /// <summary>
        /// Posts the new community's name, area, sub-area and address. The areaid field is added as
        /// the same TextField object taken from curPage.
        /// </summary>
        private string AddAreaInfo(TextField areaid,string circleid , string url, Dictionary<string, string> header, string operate)
        {
            string body = null;
            HousePostWebPage postParams = new HousePostWebPage();
            TextField name = new TextField("name", CurrentHouseData.AreaName);
            postParams.AddField(name);
            postParams.AddField(areaid);
            postParams.SetValue("communityname", CurrentHouseData.AreaName);
            postParams.SetValue("villagename", CurrentHouseData.AreaName);
            TextField zhijia = new TextField("circleid", circleid);
            postParams.AddField(zhijia);
          
            TextField address = new TextField("address", CurrentHouseData.Address);
            postParams.AddField(address);
            postParams.SetValue("txtCommunityAddress", CurrentHouseData.Address);
          
            postParams.SetValue("operate", operate);
            Encoding encoding = PostHelper.HtmEncoding;
            // This endpoint is read and written as UTF-8. The previous encoding is restored
            // afterwards so later GBK pages decode correctly.
            PostHelper.HtmEncoding = System.Text.Encoding.UTF8;
            PostHelper.PostForm(url, CurUrl, postParams, header, ref body);
            PostHelper.HtmEncoding = encoding;
            return body;
        }

        /// <summary>
        /// Wraps the options fragment in a form so it can be parsed, then selects the option whose
        /// text matches CommName. A value of "0" counts as not found.
        /// </summary>
        private bool ParseZhijiaPlaceInfo(string info, out string circleid)
        {
            HousePostWebPage webPage = HousePostWebPage.Create("<form>"+info+"</form>");
            webPage.SetSelectByText(webPage.GetFieldByName("circleid").Ele, CurrentHouseData.CommName,1);
            circleid = webPage.GetFieldByName("circleid").FieldValue;

            return circleid != "0";
        }

        /// <summary>
        /// Decodes the community suggestions and returns the cid of the entry named exactly as
        /// AreaName, or else the first entry's cid, with areaName set to match. For example,
        /// [{name:A,cid:5},{name:B,cid:9}] gives 9 and B for AreaName B, and 5 and A for AreaName
        /// C. An empty or undecodable list returns null and leaves areaName as AreaName.
        /// </summary>
        private string ParseAreaId(string body, out string areaName)
        {
            string areaId = null;
            areaName = CurrentHouseData.AreaName;
            string result = null;
            // When TrySubString2 returns true, its extracted text replaces the body before JSON
            // decoding.
            if (CrawlHelper.TrySubString2(body, "(", ")", ref result))
            {
                body = result;
            }
            ArrayList aList = JSON.JsonDecode(body) as ArrayList;
            if (aList != null && aList.Count > 0)
            {
                string firstCid = null;
                foreach (object name in aList)
                {
                    Hashtable data = name as Hashtable;
                    if (data != null)
                    {
                        string addrName = data["name"].ToString();
                        if (string.IsNullOrEmpty(firstCid))
                        {
                            firstCid = data["cid"].ToString();
                            areaName = addrName;
                        }
                        if (addrName == CurrentHouseData.AreaName)
                        {
                            areaId = data["cid"].ToString();
                            areaName = addrName;
                            break;
                        }
                    }
                }
                if (string.IsNullOrEmpty(areaId))
                {
                    areaId = firstCid;
                }
            }
            return areaId;
        }

        /// <summary>
        /// Success or failure depends only on RemoteDeleteHouseData's return value.
        /// </summary>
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
        /// Requests deletion by appending CurDataRefId to a fixed path. The reply body is not
        /// inspected, and the method returns true once the download call returns.
        /// </summary>
        protected override bool RemoteDeleteHouseData()
        {
            string url = "http://www.0565fc.com/index.php?s=member/index/delete/catid/112/id/" + CurDataRefId;

            string body = PostHelper.DownloadString(url, url);
            return true;
        }
        /// <summary>
        /// Builds a prefix of str whose width is at most maxlen, where characters in 0–255 count 1
        /// and all others count 2, stopping at the first character that would go over. For example,
        /// "AB" followed by twenty CJK characters with maxlen 40 reaches 40 after nineteen of them,
        /// so the twentieth is dropped.
        /// </summary>
        private string mb_cutstr(string str, int maxlen)
        {
            int len = 0; //当前长度
            string re = "";
            for (int i = 0; i < str.Length; i++)
            {
                len += (str[i] >= 0 && str[i] <= 255) ? 1 : 2;
                if (len > maxlen)
                    break;
                re += str.Substring(i, 1);
            }
            return re;
        }

        /// <summary>
        /// Asks the site to bump the listing CurDataRefId, sending the same catid as the delete
        /// request. Only a reply of exactly "1" counts as success.
        /// </summary>
        protected override void RefreshHouseData()
        {
            string Url = "http://www.0565fc.com/index.php?s=member/index/doupdate";
            string body = string.Empty;
            HousePostWebPage webPage = new HousePostWebPage();
            webPage.SetValue("hid", CurDataRefId);
            webPage.SetValue("catid", "112");
            webPage.SetValue("doupdate","true");
            PostHelper.BrowseModel.KeepAlive = true;
            // Keep-alive wraps just this request, as in PostHouseData.
            PostHelper.PostForm(Url, Url, webPage, null, ref body);

            PostHelper.BrowseModel.KeepAlive = false;
                if (!string.IsNullOrEmpty(body) && body == "1")
                {
                    ItemPostStop(HousePostStatus.Create(true, "刷新成功", string.Empty));
                }
                else
                {
                    // The error message comes from GetErrorMessage, which falls back to FormError
                    // rather than returning an empty string.
                    string error = GetErrorMessage(body, "PostHouseData:");
                    if (error == "") CrawlHelper.TrySubString(body, "alert('", "')", ref error);
                    if (error == "") error = "刷新失败";
                    PostNext(error);
                }
        }
    }
}
