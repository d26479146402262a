/*
 * Automates a user account on one property-listing website. It logs in, fills and submits sale or
 * rent listing forms with their photos, and deletes or refreshes a posted listing through the
 * site's management list. The overrides mostly report their outcome through LoginCallback,
 * ItemPostStop or PostNext rather than by return value; RemoteDeleteHouseData and CheckLogin
 * return a bool instead. All steps share curPage, which is rebuilt from each page just fetched,
 * and CurUrl, which is the base for resolving relative form actions. PostHouseData must take
 * controlName from the add page and run GetAreaInfo before it builds field names, while the
 * manage-page methods use a fixed control prefix.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;
using System.IO;
using System.Runtime.CompilerServices;
using Openlab.Utils;
using Openlab.Utils.Html;
using HouseCommon;

namespace HouseClient
{
    /// <summary>
    /// Posts each step as the site's own forms would, by filling a parsed copy of the page's form
    /// and posting it back, so every request depends on the hidden fields the previous reply
    /// carried.
    /// </summary>
    public class SzHousePost : HousePostBase
    {
        /// <summary>
        /// Downloaded first by LoginProc and also stored as CurUrl, so the login form's relative
        /// action resolves against it.
        /// </summary>
        string loginUrl = "http://esf.szhome.com/login.aspx";

        /// <summary>
        /// Prefix for log entries, joined with a method tag and the raw response body.
        /// </summary>
        string Tag = "SzHousePost.";

        /// <summary>
        /// Form being filled at the moment. Each download or post replaces it with a new page, so
        /// values set on an earlier page are never carried into a later request.
        /// </summary>
        HousePostWebPage curPage = null;
        
        /// <summary>
        /// Add forms for sale and rent listings. CheckLogin also tests the sale page for the same
        /// label that PostHouseData uses to confirm the form loaded.
        /// </summary>
        string sellUrl = "http://esf.szhome.com/manage/sell_add.aspx";
        string rentUrl = "http://esf.szhome.com/manage/rent_add.aspx";
        /// <summary>
        /// List pages read right after a successful add, to pick up the new listing's link and id.
        /// </summary>
        string manageSellUrl = "http://esf.szhome.com/manage/sell_list.aspx";
        string manageRentUrl = "http://esf.szhome.com/manage/rent_list.aspx";
        /// <summary>
        /// Set by GetAreaInfo. If it is still empty, PostHouseData stops the item with
        /// StringResource.AreaError.
        /// </summary>
        string areaId = null;
        /// <summary>
        /// ASP.NET naming-container prefix such as "ctl00$ContentPlaceHolderMain$". Every field
        /// name that PostHouseData builds is this value plus a control id.
        /// </summary>
        string controlName = null;
        /// <summary>
        /// Estate name as the site returns it. It is written into the form's name field in place of
        /// the user's own spelling.
        /// </summary>
        string areaName = null;
        
                
        /// <summary>
        /// List pages used by delete and refresh. They are separate from manageSellUrl and
        /// manageRentUrl, which are read only after posting.
        /// </summary>
        string sellManageUrl = "http://market.szhome.com/manage/sell_list.aspx";
        public string rentManageUrl = "http://market.szhome.com/manage/rent_list.aspx";

        /// <summary>
        /// Hands UTF-8 to the base class as the encoding for this site.
        /// </summary>
        public SzHousePost()
            : base(System.Text.Encoding.UTF8)
        {
        }

        /// <summary>
        /// Downloads the login form and fills the credentials twice: once by matching row labels
        /// and once by the fixed names UserName and Password. It posts with redirects off, then
        /// judges the reply by the resulting URL or by management-home text in the body.
        /// </summary>
        protected override void LoginProc()
        {
            string body;
            body = PostHelper.DownloadString(loginUrl);
            // Must be set before GetContextUrl at the action step, which resolves the form's
            // action against it.
            CurUrl = loginUrl;
            
            if (!string.IsNullOrEmpty(body))
            {
                curPage = HousePostWebPage.Create(body);
                // Rows are matched on their visible text after plain spaces, no-break spaces
                // (U+00A0) and ideographic spaces (U+3000) are removed, so a label rendered with
                // padding between its characters still matches.
                foreach (HtmlElement ele in curPage.Form.GetElementsByTagName("tr"))
                {
                    string text = ele.Text.Replace(" ", "").Replace("\xA0", "").Replace("\x3000", "");

                    if (text.Contains("用户名："))
                    {
                        var inputEli = ele.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputEli[0], CurrentSiteUser.UserName);
                    }
                    else if (text.Contains("密码："))
                    {
                        var inputEli = ele.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputEli[0], CurrentSiteUser.Password);
                    }
                }
                // Sets the same values under fixed field names as well, so a form whose inputs
                // carry these names is filled even if no row label matched.
                curPage.SetValue("UserName", CurrentSiteUser.UserName);
                curPage.SetValue("Password", CurrentSiteUser.Password);

                string loginPostUrl = curPage.Form.GetAttributeString("action", string.Empty);
                //取出完整的表单提交url
                loginPostUrl = GetContextUrl(CurUrl, loginPostUrl);

                // Redirects are off only for this one post and are switched back on immediately,
                // so every later download follows redirects as before.
                PostHelper.BrowseModel.Redirect = false;
                PostHelper.PostForm(loginPostUrl, curPage, ref body);
                PostHelper.BrowseModel.Redirect = true;

                if (!string.IsNullOrEmpty(body))
                {
                    // Success if the final URL is the management default page, or if the body
                    // contains either management or member-centre home heading text.
                    if (PostHelper.Url.Contains("/manage/default.aspx") || body.Contains("会员中心首页") || body.Contains("管理中心首页"))
                    {
                        // A pending image-code callback is answered and then cleared, so it fires
                        // at most once per login.
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(true, string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }

                        LoginCallback(true, string.Empty);
                    }
                    else
                    {
                        // GetErrorMsg also writes the whole body to the error log under the
                        // "LoginProc:" tag.
                        string msg = GetErrorMsg(body, "LoginProc:");

                        // If the error mentions the captcha and a code was already typed, the
                        // failure goes back through the pending callback. If none was typed, the
                        // user is asked for a code. This class has no submit for the code, so the
                        // base ends the login as failed when the code arrives.
                        if (msg.Contains("验证码"))
                        {
                            if (InputImageCodeCallbackHandler != null)
                            {
                                InputImageCodeCallbackHandler(false, msg);
                                InputImageCodeCallbackHandler = null;
                            }
                            else
                            {
                                // No LoginCallback is made on this path; the login stays open
                                // until the user responds to this prompt.
                                UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
                            }
                        }
                        else
                        {
                            // For failures not about the code, any pending code callback is closed
                            // with success, and the real failure goes through LoginCallback with
                            // the extracted message.
                            if (InputImageCodeCallbackHandler != null)
                            {
                                InputImageCodeCallbackHandler(true, string.Empty);
                                InputImageCodeCallbackHandler = null;
                            }

                            LoginCallback(false, msg);
                        }
                    }
                }
                else
                {
                    // The post returned nothing; this uses the same network-check message as a
                    // failed first download.
                    LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
                }
            }
            else
            {
                LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Pulls a readable error out of a failed login reply, trying each source in order. First
        /// comes the first h2's text with line breaks and spaces removed. Next is the text between
        /// "alert('" and the next quote. Then the whole body if it is under 50 characters. Last is
        /// StringResource.FormError. The body is always logged first. For example, "&lt;h2&gt; A B
        /// &lt;/h2&gt;" gives "AB", and a 10-character body with neither h2 nor alert is returned
        /// unchanged.
        /// </summary>
        private string GetErrorMsg(string body, string tag)
        {
            string msg = null;
            LogManager.Error(Tag + tag + body);
            HtmlDocument doc = HtmlDocument.Create(body);

            // Only the first h2 is read; the loop breaks after one pass.
            foreach (var ele in doc.GetElementsByTagName("h2"))
            {
                msg = ele.Text.Trim().Replace("\r\n", "").Replace(" ", "");
                break;
            }

            if (string.IsNullOrEmpty(msg))
            {
                CrawlHelper.TrySubString(body, "alert('", "'", ref msg);
            }

            // Short replies count as the message itself. A body of 50 or more characters with no
            // h2 or alert falls through to the generic message.
            if (string.IsNullOrEmpty(msg) && body.Length < 50)
            {
                msg = body;
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = StringResource.FormError;
            }

            return msg;
        }

        /// <summary>
        /// Delegates to the base overload with the sale add page and the label that only the add
        /// form shows.
        /// </summary>
        public override bool CheckLogin()
        {
            return CheckLogin(sellUrl, "名称：");
        }

        /// <summary>
        /// Looks up the site's estate id for a name through its autocomplete service. An exact
        /// project-name match wins; otherwise the first result is used. If nothing comes back, the
        /// call repeats with the last character dropped while the name is longer than 2. For
        /// example, "ABCDE" with no results tries "ABCD", "ABC" and finally "AB" (four queries),
        /// and stops there because "AB" has length 2.
        /// </summary>
        private void GetAreaInfo(string mAreaName)
        {
            // Reset on every call, including each recursive retry, so a match from a previous
            // listing cannot leak into this one.
            areaId = string.Empty;
            areaName = string.Empty;

             // The path is relative and resolves against CurUrl, which is the add page when
             // PostHouseData calls this.
             string url = GetContextUrl(CurUrl, "/AutoComplete/AutoCompleteSearch.asmx/GetProjectListAuto?q=" + mAreaName + "&limit=10&timestamp=1&city=1");
             string result = null;
             Dictionary<string, string> heads = new Dictionary<string, string>();
             heads["Content-Type"] = "application/json; charset=utf-8";
             heads["x-requested-with"] = "XMLHttpRequest";
             result = PostHelper.DownloadString(url, CurUrl);

             // The reply is expected to be a JSON array of objects with "project" and "globalId"
             // keys. Any other shape decodes to null or to non-Hashtable items, and those give no
             // match.
             ArrayList arrayList = JSON.JsonDecode(result) as ArrayList;
             string firstGlonalId = string.Empty;

             if (arrayList != null && arrayList.Count > 0)
             {
                 foreach (var obj in arrayList)
                 {
                     Hashtable hashTable = obj as Hashtable;
                     if (hashTable != null)
                     {
                         // The first object's name and id are remembered as the fallback if no
                         // exact match follows.
                         if (string.IsNullOrEmpty(firstGlonalId))
                         {
                             areaName = hashTable["project"].ToString();
                             firstGlonalId = hashTable["globalId"].ToString();
                         }

                         // An exact name match replaces the fallback name and id and ends the
                         // scan.
                         if (hashTable["project"].ToString() == mAreaName)
                         {
                             areaId = hashTable["globalId"].ToString();
                             areaName = hashTable["project"].ToString();
                             break;
                         }
                     }
                 }
             }

             if (string.IsNullOrEmpty(areaId))
             {
                 areaId = firstGlonalId;
             }

             // Retries only when even the fallback was empty, which happens when the service
             // returned no usable objects.
             if (string.IsNullOrEmpty(areaId) && mAreaName.Length > 2)
             {
                 GetAreaInfo(mAreaName.Substring(0, mAreaName.Length - 1));
             }
        }

        /// <summary>
        /// Loads the sale or rent add form and reads the field prefix from it. For rents, it posts
        /// back the payment choice first. It then resolves the estate, fills each labelled row,
        /// uploads up to eight images into hidden fields, and submits. On success it reads the list
        /// page for the new listing's link and id. Every exit ends in ItemPostStop or PostNext,
        /// directly or through PostErrorInfo.
        /// </summary>
        protected override void PostHouseData()
        {
            // CurUrl stays on this add page through the uploads and final post, where it serves as
            // the base for relative URLs.
            CurUrl = CurrentHouseData.DataType == HouseDataType.Sell ? sellUrl : rentUrl;
            
            string body = PostHelper.DownloadString(CurUrl);

            if (!string.IsNullOrEmpty(body))
            {
                // The label shows the add form really loaded. Any other page, such as a login
                // page, goes to PostErrorInfo with an empty tag.
                if (body.Contains("名称："))
                {
                    curPage = HousePostWebPage.Create(body);
                    // The first input name on the page supplies the prefix, kept through its last
                    // '$'. For example, "ctl00$ContentPlaceHolderMain$txtTitle" gives
                    // "ctl00$ContentPlaceHolderMain$". A name with no '$' after the first
                    // character is kept whole.
                    if (CrawlHelper.TrySubString(body, "input name=\"", "\"", ref controlName))
                    {
                        int index = controlName.LastIndexOf("$");
                        if (index > 0)
                        {
                            controlName = controlName.Substring(0, index + 1);
                        }
                    }
                    else
                    {
                        controlName = "ctl00$ContentPlaceHolderMain$";
                    }

                    // For rents, the payment select is set and posted back as the event target,
                    // the way a WebForms auto-postback works. curPage becomes the re-rendered
                    // reply, so every field below is filled on that new page.
                    if (CurrentHouseData.DataType == HouseDataType.Rent)
                    {
                        TextField field = curPage.GetFieldByName(controlName + "ddlPayTypeSum");
                        curPage.SetSelectByText(field.Ele, CurrentHouseData.RentData.Payment.To58String(), 2);
                        curPage.SetValue("__EVENTTARGET", controlName + "ddlPayTypeSum");
                        string url = GetContextUrl(CurUrl, curPage.Form.GetAttributeString("action", string.Empty));
                        PostHelper.PostForm(url, CurUrl, curPage, null, ref body);
                        curPage = HousePostWebPage.Create(body);
                    }

                    // Runs after any rent postback so that the hidden project id is set on the
                    // current curPage.
                    GetAreaInfo(CurrentHouseData.AreaName);

                    if (!string.IsNullOrEmpty(areaId))
                    {
                        curPage.SetValue(controlName + "hidProjectId", areaId);

                        // Only li elements with class "releaseli" are scanned. Each branch matches
                        // one label and fills controls by their position inside that li.
                        foreach (var ele in curPage.Form.GetElementsByTagName("li"))
                        {
                            if (ele.CssClass != "releaseli")
                            {
                                continue;
                            }
                            
                            string text = ele.Text.Replace(" ", "").Replace("\xA0", "").Replace("\x3000", "");

                            // Each pair of labels covers the sale and rent wording of the same
                            // row.
                            if (text.Contains("物业名称：") || text.Contains("楼盘名称："))
                            {
                                var inputEli = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputEli[0], areaName);
                            }
                            else if (text.Contains("物业用途：") || text.Contains("物业类型："))
                            {
                                var inputEli = ele.GetElementsByTagName("input");
                                curPage.SelectRadioByNextText(inputEli[0], CurrentHouseData.SubTypeName, 0);
                            }
                            else if (text.Contains("产权归属："))
                            {
                                var inputEli = ele.GetElementsByTagName("select");
                                string productType = "商品房";
                                // Always picks the same fixed ownership option, whatever the
                                // listing data says.
                                curPage.SetSelectByText(inputEli[0], productType, -1);
                            }
                            else if (text.Contains("户型："))
                            {
                                var inputEli = ele.GetElementsByTagName("select");
                                // The select gets a room/hall label built by GetCurHouseType, or
                                // its fallback option.
                                string productType = GetCurHouseType();
                                curPage.SetSelectByText(inputEli[0], productType, -1);                                
                            }
                            else if (text.Contains("面积："))
                            {
                                var inputEli = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputEli[0], CurrentHouseData.BuildArea.ToString());
                            }
                            else if (text.Contains("售价：") )
                            {
                                var inputEli = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputEli[0], CurrentHouseData.Price.ToString());
                                // The second input is a radio, chosen by the fixed text that
                                // follows it.
                                curPage.SelectRadioByNextText(inputEli[1], "房东到手价", 2);
                            }
                            else if (text.Contains("租金："))
                            {
                                var inputEli = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputEli[0], CurrentHouseData.Price.ToString());
                                // The rent row's second input is a radio, chosen by the listing's
                                // rent-type text.
                                curPage.SelectRadioByNextText(inputEli[1], CurrentHouseData.RentData.RentTypeString, 1);
                            }
                            else if (text.Contains("最小租期："))
                            {
                                var inputEli = ele.GetElementsByTagName("input");
                                // Always selects the same fixed minimum-lease option.
                                curPage.SelectRadioByNextText(inputEli[0], "一年", 2);
                            }
                            else if (text.Contains("支付方式："))
                            {
                                var inputEli = ele.GetElementsByTagName("select");
                                curPage.SetSelectByText(inputEli[0], CurrentHouseData.RentData.Payment.To58String(), 2);
                                // The two selects receive the same payment value in two different
                                // string forms.
                                curPage.SetSelectByText(inputEli[1], CurrentHouseData.RentData.Payment.ToUpperString(), 2);
                            }
                            else if (text.Contains("房龄：") || text.Contains("建筑年代："))
                            {
                                var inputEli = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputEli[0], CurrentHouseData.HouseAge.ToString());
                            }
                            else if (text.Contains("楼层："))
                            {
                                var inputEli = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputEli[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                                curPage.SetFieldValue(inputEli[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                            }
                            else if (text.Contains("装修情况："))
                            {
                                var inputEli = ele.GetElementsByTagName("input");
                                curPage.SelectRadioByNextText(inputEli[0], CurrentHouseData.ShortGanjiFitmentType, 0);
                            }
                            else if (text.Contains("朝向："))
                            {
                                var inputEli = ele.GetElementsByTagName("input");
                                curPage.SelectRadioByNextText(inputEli[0], CurrentHouseData.ShortHouseOri, 0);
                            }
                            else if (text.Contains("基础设施：") || text.Contains("家电："))
                            {
                                var inputEli = ele.GetElementsByTagName("input");
                                // Passes the row's third input along with the listing's HouseHave
                                // list to the checkbox helper.
                                curPage.SelectedCheckboxByNextText(inputEli[2], CurrentHouseData.RentData.HouseHave);
                            }
                            else if (text.Contains("标题："))
                            {
                                var inputEli = ele.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputEli[0], CurrentHouseData.Title);
                            }
                            else if (text.Contains("内容：") || text.Contains("描述："))
                            {
                                var inputEli = ele.GetElementsByTagName("textarea");
                                curPage.SetFieldValue(inputEli[0], CurrentHouseData.ContentText);
                            }
                        }

                        // At most the first eight images in AllImages order are uploaded. GetRange
                        // makes a new list, so AllImages itself is unchanged.
                        List<HouseImage> allImages = CurrentHouseData.AllImages;
                        if (allImages.Count > 8)
                        {
                            allImages = allImages.GetRange(0, 8);
                        }

                        // Hidden default-image field. It takes the reference from the first
                        // successful upload and is then left alone.
                        string imgKeyStr = controlName + "hidDefaultImg";

                        foreach (var houseImage in allImages)
                        {
                            string ImageType = houseImage.ImageType == HouseImageEnum.Home ? "0" : "1";
                            string ImageKey = houseImage.ImageType == HouseImageEnum.Home ? controlName + "fuHXT" : controlName + "fuSNT";
                            // Images of type Home are appended to the hidHxt hidden field; all
                            // other types go to hidSnt.
                            string ImageValue = houseImage.ImageType == HouseImageEnum.Home ? controlName + "hidHxt" : controlName + "hidSnt";
                            
                            string uploadUrl = GetContextUrl(CurUrl, "http://market.szhomeimg.com/flashuploadimg.aspx");
                            var heads = new Dictionary<string, string>();
                            // Extra form values sent with the file: its file name and a fixed
                            // Upload value.
                            heads.Add("Filename", Path.GetFileName(houseImage.LocalImage));
                            heads.Add("Upload", "Submit Query");
                            
                            // Posts the file under the field name "Filedata" as
                            // application/octet-stream. The trimmed reply text is used as the
                            // stored image reference.
                            string result = UploadImage(houseImage, heads, null, uploadUrl, "http://market.szhome.com/uploadimage_flash.aspx?type=1&ulimt=0", "Filedata", "application/octet-stream");

                            // A reply counts as an upload unless it is empty or contains the
                            // access-denied phrase. Failed images are skipped, and the listing is
                            // still submitted.
                            if (!string.IsNullOrEmpty(result) && !result.Contains("的访问被拒绝"))
                            {
                                var imgFileField = curPage.GetFieldByName(imgKeyStr);
                                if (imgFileField == null || string.IsNullOrEmpty(imgFileField.FieldValue))
                                {
                                    curPage.SetValue(imgKeyStr, result.Trim());
                                }

                                var imgValueField = curPage.GetFieldByName(ImageValue);
                                // Each image adds a semicolon-terminated entry. For example, the
                                // reply "a.jpg" with the title "Hall" gives "a.jpg|0|Hall|0|0;",
                                // and a second image appends its own entry right after it.
                                string str = result.Trim() + "|0|" + houseImage.Title + "|0|0;";

                                if (imgValueField == null || string.IsNullOrEmpty(imgValueField.FieldValue))
                                {
                                    curPage.SetValue(ImageValue, str);
                                }
                                else
                                {
                                    // Appends to the field's existing value, so every image of the
                                    // same kind ends up in one hidden field.
                                    imgValueField.FieldValue += str;
                                }
                            }
                        }

                        string postUrl = GetContextUrl(CurUrl, curPage.Form.GetAttributeString("action", string.Empty));
                        PostHelper.PostForm(postUrl, CurUrl, curPage, null, ref body);
                        if (!string.IsNullOrEmpty(body))
                        {
                            // Only this success phrase counts as posted. Any other non-empty reply
                            // is parsed by PostErrorInfo.
                            if (body.Contains("添加成功"))
                            {
                                string pageUrl = null;
                                CrawlHelper.TrySubString(body, "href = '","'",ref pageUrl);

                                // The listing id is read from the sale or rent list page, not from
                                // the add reply.
                                CurUrl = CurrentHouseData.DataType == HouseDataType.Sell ? manageSellUrl : manageRentUrl;
                                string houseId = null;
                                string pic = null;

                                body = PostHelper.DownloadString(CurUrl);
                                if (!string.IsNullOrEmpty(body))
                                {
                                    // Only the page's second form is parsed for listing links.
                                    string html = HousePostWebPage.GetFormHtmlByIndex(body, 1);
                                    
                                    if (!string.IsNullOrEmpty(html))
                                    {
                                        HtmlDocument doc = HtmlDocument.Create(html);

                                        // Matches any run of 1 to 10 digits anywhere in the link.
                                        Regex r = new Regex(@"\d{1,10}");

                                        foreach (var hrefeli in doc.GetElementsByTagName("a"))
                                        {
                                            pageUrl = hrefeli.GetAttributeString("href", string.Empty);
                                            // The first link ending in ".html" that contains a
                                            // digit is taken as the new listing.
                                            if (pageUrl.EndsWith(".html") && r.IsMatch(pageUrl))
                                            {
                                                pic = GetContextUrl(CurUrl, pageUrl);
                                                // The id is cut from the link using '/' and '.' as
                                                // delimiters.
                                                houseId = HouseIdHelper.Substring(pageUrl, '/', '.');
                                                break;
                                            }
                                        }
                                    }
                                }

                                // Reported as a success even if no link was found, in which case
                                // pic and houseId are still null.
                                ItemPostStop(HousePostStatus.Create(true, pic, houseId));
                            }
                            else
                            {
                                // Tag "1" marks a failure on the final submit in the error log.
                                PostErrorInfo(body, "1");
                            }
                        }
                        else
                        {
                            PostNext("请确认网络连接是否正确，并且检查服务是否打开");
                        }
                    }
                    else
                    {
                        // Reached when GetAreaInfo found no estate id even after trimming the
                        // name.
                        PostNext(StringResource.AreaError);
                    }
                }
                else
                {
                    PostErrorInfo(body, string.Empty);
                }
            }
            else
            {
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Finds the message for a failed post and always finishes the item with PostNext. It tries
        /// the text between "alert('" and "');", then the first div whose class contains "text",
        /// flattened and with its system-prompt heading removed. Unlike GetErrorMsg, it logs the
        /// body only when neither source gives a message, and then falls back to FormError.
        /// </summary>
        private void PostErrorInfo(string body,string tag)
        {
            string msg = null;
            CrawlHelper.TrySubString(body, "alert('", "');", ref msg);
            if (string.IsNullOrEmpty(msg))
            {
                HtmlDocument doc = HtmlDocument.Create(body);

                foreach (var div in doc.GetElementsByTagName("div"))
                {
                    if (CrawlHelper.ContainsString(div.CssClass, "text"))
                    {
                        msg = div.Text.Trim().Replace("\r\n", " ").Replace("系统提示", "").Trim();
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(msg))
            {
                msg = StringResource.FormError;
                LogManager.Error(Tag + "PostHouseData" + tag + ":" + body);
            }

            PostNext(msg);
        }
        /// <summary>
        /// 得到当前套型（四房一厅）
        /// </summary>
        /// <returns></returns>
        private string GetCurHouseType()
        {
            // Only NewBuilding listings get a room/hall option; every other subtype returns the
            // catch-all option. Zero or one room gives the one-room-one-hall option if there is
            // any hall, otherwise the single-apartment option. For 2 to 4 rooms, up to one hall
            // picks the one-hall option and two or more picks the two-hall option, so 3 rooms with
            // 2 halls picks three-rooms-two-halls. Five or more rooms ignores the hall count.
            string productType = string.Empty;
            if (CurrentHouseData.SubType == HouseDataSubType.NewBuilding)
            {
                var type = CurrentHouseData.HouseType;
                if (type.RoomCount < 2)
                {
                    if (type.OfficeCount >= 1)
                    {
                        productType = "一房一厅";
                    }
                    else
                    {
                        productType = "单身公寓";
                    }
                }
                else if (type.RoomCount == 2)
                {
                    if (type.OfficeCount <= 1)
                    {
                        productType = "两房一厅";
                    }
                    else
                    {
                        productType = "两房两厅";
                    }
                }
                else if (type.RoomCount == 3)
                {
                    if (type.OfficeCount <= 1)
                    {
                        productType = "三房一厅";
                    }
                    else
                    {
                        productType = "三房两厅";
                    }
                }
                else if (type.RoomCount == 4)
                {
                    if (type.OfficeCount <= 1)
                    {
                        productType = "四房一厅";
                    }
                    else
                    {
                        productType = "四房两厅";
                    }
                }
                else if (type.RoomCount >= 5)
                {
                    productType = "五房以上";
                }
            }
            
            if (string.IsNullOrEmpty(productType))
            {
                productType = "其他";
            }

            return productType;
        }

        /// <summary>
        /// Removes the listing whose id is CurDataRefId. It searches the list page by estate name,
        /// finds the row holding that id, and posts back with that row's delete link as the event
        /// target. It returns false when there is no id, no page, the id is not in the results, or
        /// the row has no delete link.
        /// </summary>
        protected override bool RemoteDeleteHouseData()
        {
            if (string.IsNullOrEmpty(CurDataRefId))
                return false;

            string manageUrl = CurrentHouseData.DataType == HouseDataType.Sell ? sellManageUrl : rentManageUrl;

            string body = PostHelper.DownloadString(manageUrl);
            if (string.IsNullOrEmpty(body))
            {
                return false;
            }

            curPage = HousePostWebPage.Create(body);

            // Uses the fixed prefix rather than controlName, because only PostHouseData sets
            // controlName.
            curPage.SetValue("ctl00$ContentPlaceHolderMain$txtProjectName", CurrentHouseData.AreaName);
            // A browser sends only the submit button that was clicked. Dropping these keeps the
            // search post from also carrying refresh, delete or logout actions.
            RemoveSubmitContral();

            string url = GetContextUrl(manageUrl, curPage.Form.GetAttributeString("action", string.Empty));

            PostHelper.PostForm(url, manageUrl, curPage, null, ref body);

            // The search results must contain the id before any row is scanned.
            if (!body.Contains(CurDataRefId))
            {
                return false;
            }

            curPage = HousePostWebPage.Create(body);
            RemoveSubmitContral();
            // The search button is dropped too, so only __EVENTTARGET names the action on this
            // second post.
            curPage.Remove("ctl00$ContentPlaceHolderMain$btnSearch");
            string deleteKey = string.Empty;
            
            foreach (var trEle in curPage.Form.GetElementsByTagName("tr"))
            {
            	string td = trEle.HTML;
            	// Rows whose markup lacks the id are skipped. The first matching row with a delete
            	// link wins.
            	if(!td.Contains(CurDataRefId)) continue;
            	
                foreach (var aEli in trEle.GetElementsByTagName("a"))
                {
                    string text = aEli.Text;
                    if (text == "删除")
                    {
                        deleteKey = aEli.GetAttributeString("id", "");
                        // The link's id becomes the postback target by turning '_' into '$'. For
                        // example, "ctl00_Main_lb" becomes "ctl00$Main$lb".
                        deleteKey = deleteKey.Replace("_", "$");
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(deleteKey)) break;
            }

            if (string.IsNullOrEmpty(deleteKey))
            {
                return false;
            }

            curPage.SetValue("__EVENTTARGET", deleteKey);

            // Any non-empty reply counts as deleted. The reply text is not checked.
            PostHelper.PostForm(url, manageUrl, curPage, null, ref body);

            if (!string.IsNullOrEmpty(body))
            {
                return true;
            }
            else
            {
                LogManager.Error(Tag + "RemoteDeleteHouseData:" + body);
                return false;
            }
        }

        /// <summary>
        /// Maps RemoteDeleteHouseData's bool to a finished item or to a failure message.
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
        /// Follows the same search, row-match and postback steps as RemoteDeleteHouseData, but
        /// targets the row's refresh link. Success is judged by the success text in the reply, and
        /// failures report through PostNext instead of returning.
        /// </summary>
        protected override void RefreshHouseData()
        {
            string manageUrl = CurrentHouseData.DataType == HouseDataType.Sell ? sellManageUrl : rentManageUrl;

            string body = PostHelper.DownloadString(manageUrl);

            curPage = HousePostWebPage.Create(body);

            curPage.SetValue("ctl00$ContentPlaceHolderMain$txtProjectName", CurrentHouseData.AreaName);
            RemoveSubmitContral();

            string url = GetContextUrl(manageUrl, curPage.Form.GetAttributeString("action", string.Empty));

            PostHelper.PostForm(url, manageUrl, curPage, null, ref body);

            // Stops early when there is no stored id or the search results do not contain it.
            if (string.IsNullOrEmpty(CurDataRefId) || !body.Contains(CurDataRefId))
            {
                PostNext("没有找到发布的房源！");
                return;
            }

            curPage = HousePostWebPage.Create(body);
            RemoveSubmitContral();
            curPage.Remove("ctl00$ContentPlaceHolderMain$btnSearch");
            string deleteKey = string.Empty;

            foreach (var trEle in curPage.Form.GetElementsByTagName("tr"))
            {
                if(!trEle.HTML.Contains(CurDataRefId)) continue;

                foreach (var aEli in trEle.GetElementsByTagName("a"))
                {
                    string text = aEli.Text;
                    if (text == "刷新")
                    {
                        deleteKey = aEli.GetAttributeString("id", "");
                        deleteKey = deleteKey.Replace("_", "$");
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(deleteKey)) break;
            }

            // Here deleteKey holds the refresh link's postback target.
            curPage.SetValue("__EVENTTARGET", deleteKey);

            PostHelper.PostForm(url, manageUrl, curPage, null, ref body);

            if (!string.IsNullOrEmpty(body))
            {
                string msg = string.Empty;
                // Any reply containing the success text counts as refreshed; other non-empty
                // replies go to PostErrorInfo.
                if (body.Contains("成功"))
                {
                    ItemPostStop(HousePostStatus.Create(true, "刷新成功", string.Empty));
                }
                else
                {
                    PostErrorInfo(body, "RefreshHouseData");
                }
            }
            else
            {
                PostNext("刷新失败");
            }
        }

        /// <summary>
        /// Strips the list page's own submit buttons and the logout button from curPage. Callers
        /// then post only the search or the __EVENTTARGET action they set.
        /// </summary>
        private void RemoveSubmitContral()
        {
            curPage.Remove("ctl00$ContentPlaceHolderMain$btnRefresh");
            curPage.Remove("ctl00$ContentPlaceHolderMain$btnCancelPreRefresh");
            curPage.Remove("ctl00$ContentPlaceHolderMain$btnRemove");
            curPage.Remove("ctl00$ContentPlaceHolderMain$btnDelete");
            curPage.Remove("ctl00$ContentPlaceHolderMain$btnBatsetCompPick");
            curPage.Remove("ctl00$ContentPlaceHolderMain$btnBatsetPersPick");
            curPage.Remove("ctl00$ContentPlaceHolderMain$btnCancelPick");
            curPage.Remove("ctl00$btnLogout");
        }
    }
}
