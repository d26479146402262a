/*
 * Logs into one housing site and submits sale or rent listings to it, building on HousePostBase.
 * LoginProc fetches the login form, fills in the site user's credentials and posts it, then
 * reports through LoginCallback or asks the user for an image code. PostHouseData loads the sell
 * or rent form, fills each table row by matching its label text, uploads up to five images,
 * submits the form and reports through ItemPostStop or PostNext. The curPage field carries the
 * parsed form between these steps, and CurUrl is the base that GetContextUrl resolves relative
 * URLs against. InputImageCodeCallback stores a handler that the next LoginProc outcome calls and
 * then clears.
 */
using Openlab.Utils;
using Openlab.Utils.Html;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

namespace HouseClient
{
    public class Fdc0731Post : HousePostBase
    {
        /// <summary>
        /// Prefix for the error log entries written by LoginProc and PostHouseData, so each entry
        /// shows which class and method logged the raw page.
        /// </summary>
        private string Tag = "Fdc0731Post.";
        private string loginUrl = "http://esf.0731fdc.com/login";
        /// <summary>
        /// Parsed form being filled in. LoginProc and PostHouseData each replace it before they set
        /// any field.
        /// </summary>
        private HousePostWebPage curPage = null;
        /// <summary>
        /// PostHouseData picks this or rentUrl by CurrentHouseData.DataType. CheckLogin also uses
        /// this page to test the session.
        /// </summary>
        private string sellUrl = "http://esf.0731fdc.com/member/sale/add";
        private string rentUrl = "http://esf.0731fdc.com/member/rent/add";
        /// <summary>
        /// After a successful submit, CurUrl becomes one of these two pages, and the link to the
        /// new listing is resolved against it.
        /// </summary>
        private string manageSellUrl = "http://esf.0731fdc.com/member/sale";
        private string manageRentUrl = "http://esf.0731fdc.com/member/rent";

        /// <summary>
        /// Passes UTF-8 to the base class as the text encoding.
        /// </summary>
        public Fdc0731Post()
            : base(Encoding.UTF8)
        { }

        /// <summary>
        /// Every path ends in exactly one report: LoginCallback, the pending image-code handler, or
        /// a new image-code prompt. A failed download or post gives the network error text.
        /// </summary>
        protected override void LoginProc()
        {
            string html = PostHelper.DownloadString(loginUrl);
            // CurUrl must hold the login page before the form action is resolved. ReGetImageCode
            // also passes it to GetImage.
            CurUrl = loginUrl;
            if (!string.IsNullOrEmpty(html))
            {
                curPage = HousePostWebPage.Create(html);
                curPage.SetValue("uname", CurrentSiteUser.UserName);
                curPage.SetValue("pwd", CurrentSiteUser.Password);
                // A missing action attribute gives an empty string, which GetContextUrl resolves
                // against CurUrl.
                string postUrl = curPage.Form.GetAttributeString("action", string.Empty);
                postUrl = GetContextUrl(CurUrl, postUrl);
                // html is passed by ref and is overwritten with the login response, so the checks
                // below read the reply, not the form.
                PostHelper.PostForm(postUrl, curPage, ref html);
                if (!string.IsNullOrEmpty(html))
                {
                    // Success is detected only by a fixed text in the response body.
                    if (html.Contains("登陆成功"))
                    {
                        // When this attempt follows an entered image code, the pending handler is
                        // told it succeeded. It is then cleared so it fires only once.
                        if (InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(true, string.Empty);
                            InputImageCodeCallbackHandler = null;
                        }

                        LoginCallback(true, string.Empty);
                    }
                    else
                    {
                        string tipMsg = null;
                        HtmlDocument doc = HtmlDocument.Create(html);
                        // The first div whose class list contains login-tip supplies the message
                        // the site shows.
                        foreach (HtmlElement ele in doc.GetElementsByTagName("div"))
                        {
                            if (CrawlHelper.ContainsString(ele.CssClass, "login-tip"))
                            {
                                tipMsg = ele.Text.Trim();
                                break;
                            }
                        }

                        // When no tip is found, the generic form error is reported and the whole
                        // page is logged for inspection.
                        if (string.IsNullOrEmpty(tipMsg))
                        {
                            tipMsg = StringResource.FormError;
                            LogManager.Error(Tag + "LoginProc:" + html);
                        }

                        // A tip about the image code does not call LoginCallback here. A pending
                        // handler (the user already typed a code) gets the failure, otherwise the
                        // user is prompted with a freshly fetched image.
                        if (tipMsg.Contains("验证码"))
                        {
                            if (InputImageCodeCallbackHandler != null)
                            {
                                InputImageCodeCallbackHandler(false, tipMsg);
                                InputImageCodeCallbackHandler = null;
                            }
                            else
                            {
                                UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
                            }
                        }
                        else
                        {
                            // Any other failure first closes a pending image-code handler with
                            // success, so that dialog does not stay waiting, and then reports the
                            // site's message through LoginCallback.
                            if (InputImageCodeCallbackHandler != null)
                            {
                                InputImageCodeCallbackHandler(true, string.Empty);
                                InputImageCodeCallbackHandler = null;
                            }
                            LoginCallback(false, tipMsg);
                        }
                    }
                }
                else
                {
                    // The login post returned nothing.
                    LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
                }
            }
            else
            {
                // The login page itself could not be downloaded.
                LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Only keeps the callback. LoginProc calls it with the outcome of the next login attempt
        /// and then clears it.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            InputImageCodeCallbackHandler = callback;
        }

        public override System.Drawing.Image ReGetImageCode()
        {
            string url = null;
            // The image-code URL is set only while _isLogin is false. CurUrl, normally the login
            // page, goes with the request.
            if (!_isLogin)
            {
                url = "http://esf.0731fdc.com/login/authimg";
            }

            Image img = PostHelper.GetImage(url, CurUrl, null);
            return img;
        }

        /// <summary>
        /// Treats the session as logged in by using the sell form and the same district label that
        /// PostHouseData uses to recognise that form.
        /// </summary>
        public override bool CheckLogin()
        {
            return base.CheckLogin(this.sellUrl, "行政区");
        }

        /// <summary>
        /// Rows are filled in page order. Because of the else-if chain, a row whose text has
        /// several labels is handled by the first matching branch only. Each branch indexes inputs
        /// or selects by position, so it depends on the row layout of the site's form.
        /// </summary>
        protected override void PostHouseData()
        {
            // CurUrl is also the base for the upload URL and the form action resolved below.
            CurUrl = this.CurrentHouseData.DataType == HouseDataType.Sell ? this.sellUrl : this.rentUrl;
            string html = PostHelper.DownloadString(CurUrl);
            if (!string.IsNullOrEmpty(html))
            {
                // The district label marks a usable form. Any other page, such as a verification
                // or error page, goes to the message extraction at the end.
                if (html.Contains("行政区"))
                {
                    // Only the form at index 1 of the page is parsed, so the fields of any other
                    // form on the page are not posted.
                    string formHtml = HousePostWebPage.GetFormHtmlByIndex(html, 1);
                    curPage = HousePostWebPage.Create(formHtml);

                    foreach (HtmlElement ele in curPage.Form.GetElementsByTagName("tr"))
                    {
                        // Removes ordinary, no-break (U+00A0) and ideographic (U+3000) spaces, so
                        // a label padded with them still matches its text.
                        string eleText = ele.Text.Replace(" ", "").Replace("\u00A0", "").Replace("\u3000", "");
                        if (eleText.Contains("标题"))
                        {
                            List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                            // CrawlHelper.SubString limits the title to 30.
                            curPage.SetFieldValue(inputs[0], CrawlHelper.SubString(CurrentHouseData.Title, 30));
                        }
                        else if (eleText.Contains("楼盘名"))
                        {
                            List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                            curPage.SetFieldValue(inputs[0], CurrentHouseData.AreaName);

                            List<HtmlElement> selEles = ele.GetElementsByTagName("select");
                            if (selEles.Count > 0)
                            {
                                string typeName = CurrentHouseData.SubTypeName;
                                // The shop subtype is shown in the site's list under a commercial
                                // label, not under its own name.
                                if (CurrentHouseData.SubType == HouseDataSubType.Shop)
                                {
                                    typeName = "商业";
                                }

                                curPage.SetSelectByText(selEles[0], typeName, -1);
                            }
                        }
                        else if (eleText.Contains("行政区"))
                        {
                            List<HtmlElement> selEles = ele.GetElementsByTagName("select");
                            // After the district is chosen, its value is posted to the area
                            // endpoint to get the sub-area options for that district.
                            curPage.SetSelectByText(selEles[0], CurrentHouseData.Wymc, -1);

                            string postUrl = "http://esf.0731fdc.com/member/area/json";
                            string postHtml = null;
                            HousePostWebPage postPage = new HousePostWebPage();
                            postPage.AddField(new TextField("districtid", curPage.GetFieldByHtmlElement(selEles[0]).FieldValue));
                            PostHelper.PostForm(postUrl, postPage, ref postHtml);
                            if (!string.IsNullOrEmpty(postHtml))
                            {
                                Hashtable getIdHashtable = JSON.JsonDecode(postHtml) as Hashtable;
                                // Data holds raw option markup. A length of 5 or less is treated
                                // as an empty list, and then no sub-area is set.
                                string dataHtml = getIdHashtable["Data"].ToString();
                                if (dataHtml.Length > 5)
                                {
                                    // The options are wrapped in a form so HousePostWebPage can
                                    // parse them and select by community name. The chosen value is
                                    // then copied into curPage under the same field name.
                                    dataHtml = string.Format("<form><SELECT id='areaid' name='info[areaid]'>{0}</SELECT></form>", dataHtml);
                                    postPage = HousePostWebPage.Create(dataHtml);
                                    postPage.SetSelectByText(postPage.GetFieldByName("info[areaid]").Ele, CurrentHouseData.CommName, 1);
                                    curPage.SetValue("info[areaid]", postPage.GetFieldByName("info[areaid]").FieldValue);
                                }
                            }

                            // Sets PostHelper.CurHtml back to the form page html after the area
                            // request.
                            PostHelper.CurHtml = html;
                        }
                        else if (eleText.Contains("地址"))
                        {
                            List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                            curPage.SetFieldValue(inputs[0], CurrentHouseData.Address);
                        }
                        else if (eleText.Contains("户型"))
                        {
                            List<HtmlElement> selEles = ele.GetElementsByTagName("select");
                            if (selEles.Count > 0)
                            {
                                // The first three inputs take the room, living-room and toilet
                                // counts in that order.
                                List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                                HouseType houseType = CurrentHouseData.HouseType;
                                curPage.SetFieldValue(inputs[0], houseType.RoomCount.ToString());
                                curPage.SetFieldValue(inputs[1], houseType.OfficeCount.ToString());
                                curPage.SetFieldValue(inputs[2], houseType.ToiletCount.ToString());

                                selEles = ele.GetElementsByTagName("select");
                                curPage.SetSelectByText(selEles[0], CurrentHouseData.ShortGanjiFitmentType, -1);
                                // Only rent listings fill the second and third selects, with the
                                // rent type and the restriction text.
                                if (CurrentHouseData.DataType == HouseDataType.Rent)
                                {
                                    curPage.SetSelectByText(selEles[1], CurrentHouseData.RentData.RentTypeString, 1);
                                    curPage.SetSelectByText(selEles[2], CurrentHouseData.RentData.Restrict, 0);
                                }
                            }
                        }
                        else if (eleText.Contains("所在层"))
                        {
                            List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                            HouseFloor houseFloor = CurrentHouseData.HouseFloor;
                            // The first input is the listing's own floor (ProFloor) and the second
                            // is FloorNum.
                            curPage.SetFieldValue(inputs[0], houseFloor.ProFloor.ToString());
                            curPage.SetFieldValue(inputs[1], houseFloor.FloorNum.ToString());
                        }
                        else if (eleText.Contains("总价") || eleText.Contains("月租"))
                        {
                            List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                            curPage.SetFieldValue(inputs[0], CurrentHouseData.Price.ToString());
                            curPage.SetFieldValue(inputs[1], CurrentHouseData.BuildArea.ToString());
                        }
                        else if (eleText.Contains("房屋类别"))
                        {
                            List<HtmlElement> selEles = ele.GetElementsByTagName("select");
                            string typeName = CurrentHouseData.SubTypeName;
                            if (CurrentHouseData.SubType == HouseDataSubType.Shop)
                            {
                                typeName = "商业";
                            }

                            // The category is set in the row's second select, not its first.
                            curPage.SetSelectByText(selEles[1], typeName, -1);
                        }
                        else if (eleText.Contains("年代"))
                        {
                            List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                            curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseAge.ToString());

                            List<HtmlElement> selEles = ele.GetElementsByTagName("select");
                            curPage.SetSelectByText(selEles[0], CurrentHouseData.ShortHouseOri, -1);
                        }
                        else if (eleText.Contains("付款方式"))
                        {
                            List<HtmlElement> selEles = ele.GetElementsByTagName("select");
                            string zfString = null;
                            // Reads RentData, so this row is expected on the rent form only. The
                            // thresholds map payNum 12 and up to yearly, 6 to 11 to half-yearly, 3
                            // to 5 to quarterly and anything lower to monthly. For example, 4
                            // gives quarterly.
                            int payNum = CurrentHouseData.RentData.Payment.PayNum;
                            if (payNum >= 12)
                            {
                                zfString = "年付";
                            }
                            else if (payNum >= 6)
                            {
                                zfString = "半年付";
                            }
                            else if (payNum >= 3)
                            {
                                zfString = "季付";
                            }
                            else
                            {
                                zfString = "月付";
                            }
                            curPage.SetSelectByText(selEles[0], zfString, 2);

                            curPage.SetSelectByText(selEles[1], CurrentHouseData.ShortHouseOri, -1);
                        }
                        else if (eleText.Contains("联系人"))
                        {
                            List<HtmlElement> inputs = ele.GetElementsByTagName("input");
                            // The contact name comes from HouseGlobal.CurrentUser, not from the
                            // site account. The phone is MobileNo.
                            curPage.SetFieldValue(inputs[0], HouseGlobal.CurrentUser.DisplayName);
                            curPage.SetFieldValue(inputs[1], MobileNo);
                        }
                        else if (eleText.Contains("补充说明"))
                        {
                            List<HtmlElement> textareas = ele.GetElementsByTagName("textarea");
                            curPage.SetFieldValue(textareas[0], CurrentHouseData.ContentText);
                        }
                    }

                    string regDataStr = null;
                    // The upload parameters come from a script object in the page. The text
                    // between "params: {" and the first "}" is wrapped in braces with single
                    // quotes turned into double quotes, so {'a':'b'} becomes {"a":"b"} for the
                    // JSON decoder.
                    if (CrawlHelper.TrySubString(html, "params: {", "}", ref regDataStr))
                    {
                        regDataStr = "{" + regDataStr.Replace('\'', '"') + "}";
                        Hashtable hashtable = JSON.JsonDecode(regDataStr) as Hashtable;
                        if (hashtable != null)
                        {
                            Dictionary<string, string> imgPostPageContent = new Dictionary<string, string>();
                            // The user id, token and session id are copied into the form content
                            // that goes with every upload request.
                            imgPostPageContent["__userid"] = hashtable["__userid"].ToString();
                            imgPostPageContent["__token"] = hashtable["__token"].ToString();
                            imgPostPageContent["PHPSESSID"] = hashtable["PHPSESSID"].ToString();

                            List<HouseImage> houseImages = CurrentHouseData.AllImages;
                            // Only the first five images are uploaded. The rest are dropped.
                            if (houseImages.Count > 5)
                            {
                                houseImages = houseImages.GetRange(0, 5);
                            }

                            Dictionary<string, string> imgPostHeaders = new Dictionary<string, string>();
                            // The same content dictionary is reused for every image. Only Filename
                            // changes per iteration.
                            imgPostPageContent["Upload"] = "Submit Query";
                            imgPostHeaders["User-Agent"] = "Shockwave Flash";
                            string tmpUrl = GetContextUrl(CurUrl, "/member/upload");
                            foreach (HouseImage hi in houseImages)
                            {
                                imgPostPageContent["Filename"] = Path.GetFileName(hi.LocalImage);
                                string imgHtml = UploadImage(hi, imgPostPageContent, imgPostHeaders, tmpUrl, CurUrl, "Filedata", "application/octet-stream");
                                if (!string.IsNullOrEmpty(imgHtml))
                                {
                                    Hashtable regImgHashtable = JSON.JsonDecode(imgHtml) as Hashtable;
                                    if (regImgHashtable != null)
                                    {
                                        // The upload reply may put its payload under either Data
                                        // or data, so both keys are tried.
                                        Hashtable dataHashtable = regImgHashtable["Data"] as Hashtable;
                                        if (dataHashtable == null)
                                        {
                                            dataHashtable = regImgHashtable["data"] as Hashtable;
                                        }

                                        if (dataHashtable != null && dataHashtable.ContainsKey("aid"))
                                        {
                                            string img = dataHashtable["aid"].ToString();

                                            // The first uploaded attachment id becomes defaultimg
                                            // unless the field already has a value. Each id is
                                            // also added as a separate attachment[] field.
                                            TextField defaultImgField = curPage.GetFieldByName("defaultimg");
                                            if (defaultImgField == null || string.IsNullOrEmpty(defaultImgField.FieldValue))
                                            {
                                                curPage.SetValue("defaultimg", img);
                                            }

                                            curPage.AddField(new TextField("attachment[]", img));
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The submit URL comes from the form's own action, resolved against the sell
                    // or rent form URL.
                    string submitUrl = GetContextUrl(CurUrl, curPage.Form.GetAttributeString("action", string.Empty));
                    PostHelper.PostForm(submitUrl, curPage, ref html);
                    if (!string.IsNullOrEmpty(html))
                    {
                        if (html.Contains("发布成功"))
                        {
                            string detailUrl = null;
                            CrawlHelper.TrySubString(html, "href = '", "'", ref detailUrl);

                            // The management page becomes CurUrl, so the link to the listing found
                            // below is resolved against it.
                            CurUrl = this.CurrentHouseData.DataType == HouseDataType.Sell ? this.manageSellUrl : this.manageRentUrl;

                            string url = null;
                            string houseId = null;
                            if (!string.IsNullOrEmpty(html))
                            {
                                HtmlDocument doc = HtmlDocument.Create(html);
                                // The first anchor whose href ends in .html is taken as the
                                // listing page. HouseIdHelper.Substring extracts the id from that
                                // href using the '-' and '.' delimiters.
                                foreach (HtmlElement ele in doc.GetElementsByTagName("a"))
                                {
                                    detailUrl = ele.GetAttributeString("href", string.Empty);
                                    if (detailUrl.EndsWith(".html"))
                                    {
                                        url = GetContextUrl(CurUrl, detailUrl);
                                        houseId = HouseIdHelper.Substring(detailUrl, '-', '.');
                                        break;
                                    }
                                }
                            }

                            // Success is reported even if no such link is found. In that case url
                            // and houseId stay null.
                            ItemPostStop(HousePostStatus.Create(true, url, houseId));
                        }
                        else
                        {
                            // Messages are looked up first in a div with the exact class
                            // member-form-tip, then in one with the exact class frame-cont. Unlike
                            // the login check, this compares the whole class string.
                            string tipMsg = null;
                            HtmlDocument doc = HtmlDocument.Create(html);
                            foreach (HtmlElement ele in doc.GetElementsByTagName("div"))
                            {
                                if (ele.CssClass == "member-form-tip")
                                {
                                    tipMsg = ele.Text.Trim();
                                    break;
                                }
                            }

                            if (string.IsNullOrEmpty(tipMsg))
                            {
                                foreach (HtmlElement ele in doc.GetElementsByTagName("div"))
                                {
                                    if (ele.CssClass == "frame-cont")
                                    {
                                        tipMsg = ele.Text.Trim();
                                        break;
                                    }
                                }
                            }

                            // With neither div present, the generic error is used and the full
                            // reply is logged under a separate tag.
                            if (string.IsNullOrEmpty(tipMsg))
                            {
                                tipMsg = StringResource.FormError;
                                LogManager.Error(Tag + "PostHouseData 2:" + html);
                            }

                            PostNext(tipMsg);
                        }
                    }
                    else
                    {
                        // The submit post returned nothing.
                        PostNext("请确认网络连接是否正确，并且检查服务是否打开");
                    }
                }
                else
                {
                    string tipMsg = null;
                    // A phone-verification page gets a fixed explanatory message instead of text
                    // scraped from the page.
                    if (html.Contains("验证手机"))
                    {
                        tipMsg = "系统已经开启强制验证手机号码，请验证手机号码后，才能进行其它相关操作。";
                    }
                    else
                    {
                        HtmlDocument doc = HtmlDocument.Create(html);
                        foreach (HtmlElement ele in doc.GetElementsByTagName("div"))
                        {
                            if (CrawlHelper.ContainsString(ele.CssClass, "frame-cont"))
                            {
                                tipMsg = ele.Text.Trim();
                                break;
                            }
                        }
                    }

                    if (string.IsNullOrEmpty(tipMsg))
                    {
                        // The last fallback before the generic error is the text of the first
                        // script alert call on the page.
                        CrawlHelper.TrySubString(html, "alert('", "'", ref tipMsg);

                        if (string.IsNullOrEmpty(tipMsg))
                        {
                            tipMsg = StringResource.FormError;
                            LogManager.Error(Tag + "PostHouseData:" + html);
                        }
                    }

                    PostNext(tipMsg);
                }
            }
            else
            {
                // The form page itself could not be downloaded.
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }
    }
}
