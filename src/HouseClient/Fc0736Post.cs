/*
 * Logs into one property-listing site and posts house listings to it through forms scraped from
 * its pages. Login downloads the form, fills the account fields and asks the user for a picture
 * code; the UI's answer arrives in InputImageCodeCallback, which submits the form through
 * SubmitLogin and UserLogin and reports back on two callbacks. Posting chooses a form page by
 * listing category, uploads up to five images, fills the form row by row from the label text, then
 * submits it and reads the result page. The curPage field carries the parsed form across these
 * steps, and CurUrl, set when the form is fetched, is used to resolve later actions and referrers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.IO;
using System.Drawing;
using Openlab.Utils.Http;
using Openlab.Utils.Http.Browse;

using Openlab.Utils.Html;

namespace HouseClient
{
    /// <summary>
    /// Site adapter driven by HousePostBase, which calls LoginProc, PostHouseData and CheckLogin
    /// and receives results through LoginCallback, PostNext and ItemPostStop.
    /// </summary>
    public class Fc0736Post : HousePostBase
    {
        /// <summary>
        /// Prefix put in front of every log message from this class, so each logged page shows
        /// which method it came from.
        /// </summary>
        private string Tag = "Fc0736Post.";

        string loginUrl = "http://www.0736fc.com/SF/SFgrdl.aspx";
        /// <summary>
        /// The form currently being filled. LoginProc sets it to the login form, and PostHouseData
        /// and each image upload replace it, so login must finish before a post and a post
        /// overwrites any login form still held.
        /// </summary>
        HousePostWebPage curPage = null;

        /// <summary>
        /// One form page for each listing category. PostHouseData chooses among them, and sellUrl
        /// is also the page CheckLogin probes and the base against which the final form action is
        /// resolved.
        /// </summary>
        string sellUrl = "http://www.0736fc.com/SF/SFxxfb.aspx?check=0";
        string rentUrl = "http://www.0736fc.com/SF/SFzfxx.aspx";
        string officeUrl = "http://www.0736fc.com/SF/Shfbxzl.aspx";
        string shopUrl = "http://www.0736fc.com/SF/SFsyzr.aspx";
        string otherUrl = "http://www.0736fc.com/SF/Shcfcktd.aspx";

        /// <summary>
        /// Hands UTF-8 to the base class; nothing else is set up here.
        /// </summary>
        public Fc0736Post()
            : base(Encoding.UTF8)
        {
        }

        /// <summary>
        /// First half of login. The form is kept in curPage with the account fields filled, and a
        /// fresh code image goes to the user. The submit waits until InputImageCodeCallback
        /// delivers the typed code.
        /// </summary>
        protected override void LoginProc()
        {         
            string html = PostHelper.DownloadString(loginUrl);
            if(!string.IsNullOrEmpty(html))
            {
                curPage = HousePostWebPage.Create(html);
                curPage.SetValue("username", CurrentSiteUser.UserName);
                curPage.SetValue("password", CurrentSiteUser.Password);
                // The image is fetched after the login page, so it belongs to the same browsing
                // state that later posts the form.
                UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
            }
            else
            {
                // An empty download ends login at once and the user is never asked for a code.
                LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Completes the login form in curPage and reports the outcome. A captcha error is reported
        /// only on the image-code callback, so the user can retry with a new code without login
        /// being marked failed.
        /// </summary>
        private void SubmitLogin(string img)
        {
            if (!string.IsNullOrEmpty(img))
            {
                curPage.SetValue("password1", img);
            }
            // The submit control is an image button, and a click on one sends its name with ".x"
            // and ".y" coordinates; any values within the image will do.
            curPage.SetValue("ImageButton1.x", "10");
            curPage.SetValue("ImageButton1.y", "10");
           
            string errorMsg = null;
            // Each branch calls InputImageCodeCallbackHandler at most once and then clears it, so
            // a stale handler can't fire on a later login.
            if (UserLogin(out errorMsg))
            {
                if(InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(true, string.Empty);
                    InputImageCodeCallbackHandler = null;
                }

                LoginCallback(true, errorMsg);
            }
            else
            {
                // A failure whose message mentions the verification code goes only to the code
                // prompt, as false, and LoginCallback is not called, which leaves login open for
                // another code.
                if (errorMsg.Contains("验证码") && InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(false, errorMsg);
                    InputImageCodeCallbackHandler = null;
                }
                else
                {
                    // Any other failure closes the code prompt as accepted, then fails the login
                    // itself with the site's message.
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }

                    LoginCallback(false, errorMsg);
                }
            }
        }

        /// <summary>
        /// The code image path is relative to the login page and climbs one folder from it. The
        /// same address is sent as the referrer.
        /// </summary>
        public override System.Drawing.Image ReGetImageCode()
        {
            string codeImagePage = HousePostBase.GetContextUrl(loginUrl, "../ht/CodeImg.aspx");
            return PostHelper.GetImage(codeImagePage, codeImagePage, null);
        }

        /// <summary>
        /// Synchronous fetch wrapped for callers that expect a callback; the callback runs before
        /// this returns.
        /// </summary>
        public override void ReGetImageCode(Action<Image> callback)
        {
            callback(ReGetImageCode());
        }

        /// <summary>
        /// Entry point for the code the user typed. The callback is stored first, because
        /// SubmitLogin reports through it.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            InputImageCodeCallbackHandler = callback;

            SubmitLogin(imageCode);
        }

        /// <summary>
        /// Posts the login form without following redirects and classifies the raw response.
        /// Success is decided by text in the page, not by the status. On failure errorMsg comes, in
        /// order, from a script alert, then from the Label3 element, then from a generic form
        /// error.
        /// </summary>
        bool UserLogin(out string errorMsg)
        {
            bool loginSuccess = false;
            errorMsg = null;
            string html = null;
            string url = HousePostBase.GetContextUrl(loginUrl, curPage.Form.GetAttributeString("action", string.Empty));
            PostHelper.BrowseModel.Redirect = false; //FC0736有问题，需要不自动跳转
            PostHelper.PostForm(url, loginUrl, curPage, null, out html);
            // Redirects are switched back on straight after the post, because every other request
            // in this class relies on them being followed.
            PostHelper.BrowseModel.Redirect = true;
            if (!string.IsNullOrEmpty(html))
            {
                // Success is recognised on the unfollowed response. Its first link is fetched with
                // "&amp;" decoded, then the admin index, before login counts as done.
                if (html.Contains("欢迎") || html.Contains("_admin/index.aspx"))
                {
                    string redirectUrl = null;
                    if(CrawlHelper.TrySubString(html, "<a href=\"", "\"", out redirectUrl))
                    {
                        redirectUrl = HousePostBase.GetContextUrl(loginUrl, redirectUrl).Replace("&amp;", "&");
                        PostHelper.DownloadString(redirectUrl, redirectUrl);
                    }
                    PostHelper.DownloadString("http://www.0736fc.com/SF_admin/index.aspx");
                    loginSuccess = true;
                }
                else
                {
                    // An alert text in the response is taken as the full error and is not logged.
                    // Only the fallback paths write the page to the log.
                    if(!CrawlHelper.TrySubString(html, "alert('", "')", out errorMsg))
                    {
                        Openlab.Utils.Html.HtmlDocument doc = Openlab.Utils.Html.HtmlDocument.Create(html);
                        Openlab.Utils.Html.HtmlElement errMsgLable = doc.GetElementById("Label3");
                        if (errMsgLable != null)
                        {
                            errorMsg = errMsgLable.Text.Trim();
                        }
                        if (string.IsNullOrEmpty(errorMsg))
                        {
                            errorMsg = StringResource.FormError;
                        }

                        LogManager.Error(Tag + "LoginProc:" + html);
                    }
                }
            }
            else
            {
                // An empty response is reported as a user-credential error rather than a network
                // error.
                errorMsg = StringResource.LoginErrorUser;
            }
            return loginSuccess;
        }

        /// <summary>
        /// Login counts as live when the sell form can be fetched and contains the community-name
        /// label, which appears only on the form itself.
        /// </summary>
        public override bool CheckLogin()
        {
            return CheckLogin(sellUrl, "小区名称：");
        }

        /// <summary>
        /// Picks the form page for the current listing and starts filling it. Office and shop
        /// listings are tested before the other-house flag, so an office marked as other house
        /// still gets the office form.
        /// </summary>
        protected override void PostHouseData()
        {
            string url = null;

            if (CurrentHouseData.SubType == HouseDataSubType.Office)
            {
                url = officeUrl;
            }
            else if (CurrentHouseData.SubType == HouseDataSubType.Shop)
            {
                url = shopUrl;
            }
            else if (CurrentHouseData.IsOtherHouse)
            {
                url = otherUrl;
            }
            else
            {
                // Plain residential listings split only by sale versus rent.
                url = CurrentHouseData.DataType == HouseDataType.Sell ? sellUrl : rentUrl;
            }

            string html = PostHelper.DownloadString(url, url);
            // CurUrl is set even if the download failed. UploadImages and FillForm resolve the
            // form action and send referrers against it.
            CurUrl = url;
            if (!string.IsNullOrEmpty(html))
            {
                // The title label marks a real listing form; any other page, such as a login
                // redirect, is logged and the item is skipped with a form error.
                if (html.Contains("标题："))
                {
                    curPage = HousePostWebPage.Create(html);
                    FillForm();
                }
                else
                {
                    LogManager.Error(Tag + "PostHouseData:" + html);
                    PostNext(StringResource.FormError);
                }
            }
            else
            {
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }

        }

        /// <summary>
        /// Uploads at most five images one at a time through the form's own upload button, before
        /// any field is filled. Each response becomes the new curPage, and its field values are
        /// copied into extraValues, so each following upload carries whatever the previous response
        /// returned.
        /// </summary>
        void UploadImages()
        {
            List<HouseImage> houseImages = CurrentHouseData.AllImages;
            // Eight images, for example, leave only the first five; the rest are dropped without a
            // message.
            if (houseImages.Count > 5)
            {
                houseImages = houseImages.GetRange(0, 5);
            }
            // The upload button is taken out of the form here whether or not there are images, so
            // the final submit isn't read as an upload.
            curPage.Remove("Button1");
            if (houseImages.Count > 0)
            {
                Dictionary<string, string> extraValues = new Dictionary<string, string>();

                // While uploading, the publish button is left out and the upload button is sent
                // instead, so each multipart post acts as a press of upload.
                curPage.Remove("ImageButton1");
                foreach (TextField field in curPage.Fields)
                {
                    extraValues[field.FieldName] = field.FieldValue;
                }
                string url = HousePostBase.GetContextUrl(CurUrl, curPage.Form.GetAttributeString("action", string.Empty));
                extraValues["Button1"] = "上传";

                foreach (HouseImage image in houseImages)
                {
                    // Each image's title goes in the description field that travels with its file.
                    extraValues["imgdesc"] = image.Title;
                    string html = UploadImage(image, extraValues, null, url, CurUrl, "imgUpload", "image/jpeg");
                    if (!string.IsNullOrEmpty(html))
                    {
                        // An empty response leaves curPage and extraValues as they were. Keys are
                        // overwritten but never removed, so a field missing from a later response
                        // keeps its older value.
                        curPage = HousePostWebPage.Create(html);
                        foreach (TextField field in curPage.Fields)
                        {
                            extraValues[field.FieldName] = field.FieldValue;
                        }
                    }
                }
                // The publish button is put back only after images were uploaded, because it was
                // removed only in that case.
                curPage.SetValue("ImageButton1", "发布");
            }
        }

        /// <summary>
        /// Fills curPage from CurrentHouseData, submits it and reports the outcome through
        /// ItemPostStop on success or PostNext on failure. Images go first, because each upload
        /// replaces curPage and would discard values filled earlier.
        /// </summary>
        private void FillForm()
        {
            UploadImages();

            // Rows are matched by their label text rather than by field names, so one routine
            // serves every category form. A row whose label matches nothing is left as the server
            // sent it.
            foreach (HtmlElement tr in curPage.Form.GetElementsByTagName("tr"))
            {
                string outHtmlText = tr.FirstChild.NodeText;

                List<HtmlElement> nodes = tr.GetElementsByTagName("td");
                if (nodes.Count > 0)
                {
                    // The label is the first cell's text. A row without cells falls back to its
                    // whole text.
                    outHtmlText = nodes[0].Text;
                }
                else
                {
                    outHtmlText = tr.Text;
                }

                // ASCII spaces, non-breaking spaces and full-width spaces are all stripped, so
                // spaced-out labels still match the unspaced fragments below.
                outHtmlText = outHtmlText.Replace(" ", "").Replace("\u00A0", "").Replace("　", "");

                // Only the first branch whose fragment appears in the label runs, so the order of
                // these tests decides which handler a row gets. Titles are cut to 30 characters.
                if (outHtmlText.Contains("标题："))
                {
                    nodes = tr.GetElementsByTagName("input");

                    curPage.SetFieldValue(nodes[0], CrawlHelper.SubString(CurrentHouseData.Title, 30));
                }
                else if (outHtmlText.Contains("供求："))
                {
                    nodes = tr.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(nodes[0], CurrentHouseData.DataType == HouseDataType.Sell ? "出售" : "出租");
                }
                else if (outHtmlText.Contains("名称："))
                {
                    nodes = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(nodes[0], CurrentHouseData.AreaName);
                }
                else if (outHtmlText.Contains("户型："))
                {
                    nodes = tr.GetElementsByTagName("input");

                    // The room, hall and toilet counts and the build area need at least four
                    // inputs. A fifth input, when present, takes the usable area, and a row with
                    // fewer inputs is left untouched.
                    if (nodes.Count > 3)
                    {
                        curPage.SetFieldValue(nodes[0], CurrentHouseData.HouseType.RoomCount.ToString()); ;
                        curPage.SetFieldValue(nodes[1], CurrentHouseData.HouseType.OfficeCount.ToString());
                        curPage.SetFieldValue(nodes[2], CurrentHouseData.HouseType.ToiletCount.ToString());
                        curPage.SetFieldValue(nodes[3], CurrentHouseData.BuildArea.ToString());
                        if (nodes.Count > 4)
                        {
                            curPage.SetFieldValue(nodes[4], CurrentHouseData.UseArea.ToString());
                        }
                    }
                }
                else if (outHtmlText.Contains("类型："))
                {
                    nodes = tr.GetElementsByTagName("select");
                    // The type row differs by category. Offices put the build area in the second
                    // input, shops fill nothing, other-house forms take a subtype select plus the
                    // area, and residential forms have four selects.
                    if (CurrentHouseData.SubType == HouseDataSubType.Office)
                    {
                        nodes = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(nodes[1], CurrentHouseData.BuildArea.ToString());
                    }
                    else if (CurrentHouseData.SubType != HouseDataSubType.Shop)
                    {
                        if (CurrentHouseData.IsOtherHouse)
                        {
                            curPage.SetSelectByText(nodes[0], CurrentHouseData.SubTypeName);
                            nodes = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(nodes[0], CurrentHouseData.BuildArea.ToString());
                        }
                        else
                        {
                            curPage.SetSelectByText(nodes[0], CurrentHouseData.SubTypeName);
                            curPage.SetSelectByText(nodes[1], CurrentHouseData.Jzjg, 1);
                            curPage.SetSelectByText(nodes[2], CurrentHouseData.ShortFitmentType, 1);
                            curPage.SetSelectByText(nodes[3], CurrentHouseData.HouseOri, 1);
                        }
                    }
                }
                else if (outHtmlText.Contains("状况："))
                {
                    // Three selects in a fixed order: fitment, subtype name, orientation.
                    nodes = tr.GetElementsByTagName("select");
                    curPage.SetSelectByText(nodes[0], CurrentHouseData.ShortFitmentType, 1);
                    curPage.SetSelectByText(nodes[1], CurrentHouseData.SubTypeName);
                    curPage.SetSelectByText(nodes[2], CurrentHouseData.HouseOri, 1);
                }
                else if (outHtmlText.Contains("房屋配置："))
                {
                    nodes = tr.GetElementsByTagName("input");
                    curPage.SelectedCheckboxByNextText(nodes[0], CurrentHouseData.RentData.HouseHave);
                }
                else if (outHtmlText.Contains("面积："))
                {
                    nodes = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(nodes[0], CurrentHouseData.BuildArea.ToString());
                }
                else if (outHtmlText.Contains("地图："))
                {
                    nodes = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(nodes[0], CurrentHouseData.MapInfo);
                }
                else if (outHtmlText.Contains("楼层："))
                {
                    nodes = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(nodes[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                    curPage.SetFieldValue(nodes[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                }
                else if (outHtmlText.Contains("区域：") || outHtmlText.Contains("位置："))
                {
                    nodes = tr.GetElementsByTagName("select");
                    curPage.SetSelectByText(nodes[0], CurrentHouseData.Wymc, 0);
                    nodes = tr.GetElementsByTagName("input");
                    if (nodes.Count > 0)
                    {
                        curPage.SetFieldValue(nodes[0], CrawlHelper.SubString(CurrentHouseData.Address, 30));
                    }
                }
                else if (outHtmlText.Contains("格：") || outHtmlText.Contains("总价：") || outHtmlText.Contains("金："))
                {
                    // Matches price, total-price and rent labels. A payment-method select is set
                    // only for subtypes ordered before Shop.
                    nodes = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(nodes[0], CurrentHouseData.Price.ToString());
                    nodes = tr.GetElementsByTagName("select");
                    if (nodes.Count > 0)
                    {
                        if (CurrentHouseData.SubType < HouseDataSubType.Shop)
                        {
                            curPage.SetSelectByText(nodes[0], CurrentHouseData.RentData.Payment.To58String(), 1);
                        }
                    }
                }
                else if (outHtmlText.Contains("首付:"))
                {
                    nodes = tr.GetElementsByTagName("input");
                    // Down payment is 30% of the price and the monthly payment comes from the
                    // other 70%. The price is multiplied by 10000 before the ratio is applied, so
                    // a price of 100 gives a down payment of 30 and a loan of 700000, which at the
                    // ratio below, about 0.00749, fills roughly 5239. Both values are truncated by
                    // the int casts.
                    curPage.SetFieldValue(nodes[0], ((int)(CurrentHouseData.Price * 0.3)).ToString());
                    double z;
                    z = CurrentHouseData.Price * 0.7 * 10000;
                    int sum;
                    sum = (int)(z * ratio());
                    curPage.SetFieldValue(nodes[1], sum.ToString());
                }
                else if (outHtmlText.Contains("名称："))
                {
                    nodes = tr.GetElementsByTagName("input");
                    // 小区名称
                    curPage.SetFieldValue(nodes[0], CrawlHelper.SubString(CurrentHouseData.AreaName, 30));
                }
                else if (outHtmlText.Contains("地段："))
                {
                    nodes = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(nodes[0], CurrentHouseData.CommName);
                    curPage.SetFieldValue(nodes[1], CurrentHouseData.Address);
                }
                else if (outHtmlText.Contains("装修程度："))
                {
                    nodes = tr.GetElementsByTagName("input");
                    string type = CurrentHouseData.ShortGanjiFitmentType;
                    curPage.SelectRadioByNextText(nodes[0], type, -1);
                }
                else if (outHtmlText.Contains("特色："))
                {
                    nodes = tr.GetElementsByTagName("input");

                    int index = 0;
                    // Each comma-separated traffic entry fills the next input in order, and an
                    // empty entry gets a default phrase. For example "a,,b" fills three inputs
                    // with a, the default, and b.
                    foreach (string key in CurrentHouseData.Traffic.Split(','))
                    {
                        if (!string.IsNullOrEmpty(key))
                        {
                            curPage.SetFieldValue(nodes[index], key);
                        }
                        else
                        {
                            curPage.SetFieldValue(nodes[index], "交通便利");
                        }
                        index++;
                    }
                }
                else if (outHtmlText.Contains("设施："))
                {
                    nodes = tr.GetElementsByTagName("input");
                    int index = 0;
                    // Facility entries fill inputs in order, with a default word for empty ones.
                    // The loop stops once four inputs are filled.
                    foreach (string key in CurrentHouseData.RentData.HouseHave)
                    {
                        if (!string.IsNullOrEmpty(key))
                        {
                            curPage.SetFieldValue(nodes[index], key);
                        }
                        else
                        {
                            curPage.SetFieldValue(nodes[index], "水电");
                        }
                        index++;
                        if(index > 3)
                        {
                            break;
                        }
                    }
                }
                else if (outHtmlText.Contains("产权性质："))
                {
                    nodes = tr.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(nodes[0], CurrentHouseData.Privilege, 0);
                }
                else if (outHtmlText.Contains("房屋性质："))
                {
                    nodes = tr.GetElementsByTagName("input");
                    curPage.SelectRadioByNextText(nodes[0], "商品房", 0);
                }
                else if (outHtmlText.Contains("年代："))
                {
                    nodes = tr.GetElementsByTagName("input");
                    curPage.SetFieldValue(nodes[0], CurrentHouseData.HouseAge.ToString());
                    nodes = tr.GetElementsByTagName("select");
                    if (nodes.Count > 1)
                    {
                        curPage.SetSelectByText(nodes[0], CurrentHouseData.PrivilegeYear, 1);
                        curPage.SetSelectByText(nodes[1], CurrentHouseData.Privilege, 0);
                    }
                }
                else if (outHtmlText.Contains("天数："))
                {
                    nodes = tr.GetElementsByTagName("input");
                    // The validity-days field is always sent as 60.
                    curPage.SetFieldValue(nodes[0], "60");
                }
                else if (outHtmlText.Contains("详细介绍：") || outHtmlText.Contains("说明："))
                {
                    nodes = tr.GetElementsByTagName("textarea");
                    curPage.SetFieldValue(nodes[0], CurrentHouseData.ContentText);
                }
            }
            // Contact fields are set by name, outside the row matching, from the logged-in user
            // and the mobile number.
            curPage.SetValue("people", HouseGlobal.CurrentUser.DisplayName);
            curPage.SetValue("qq", HouseGlobal.CurrentUser.OICQ);
            curPage.SetValue("dianhua", MobileNo);
            // The upload button is removed again, because each upload response can bring it back
            // into curPage.
            curPage.Remove("Button1");
            // Submits through the image button, the same way the login form does.
            curPage.SetValue("ImageButton1.x", "10");
            curPage.SetValue("ImageButton1.y", "10");
            // The action is resolved against the sell page no matter which category form was
            // filled.
            string posturl = HousePostBase.GetContextUrl(sellUrl, curPage.Form.GetAttributeString("action", string.Empty));
            string html = null;
            PostHelper.PostForm(posturl, curPage, out html);
            if (!string.IsNullOrEmpty(html))
            {
                string redirectUrl = null;
                // The site answers with a script redirect. When one is found, the target page
                // replaces the response and the result is read from that page.
                if(CrawlHelper.TrySubString(html, "location.href='", "'", out redirectUrl))
                {
                    redirectUrl = HousePostBase.GetContextUrl(CurUrl, redirectUrl);
                    html = PostHelper.DownloadString(redirectUrl, CurUrl);
                }
                // Success is judged only by the success word in the final page.
                if (html.Contains("成功"))
                {
                    string pid = null;
                    string AdID = null;
                    Openlab.Utils.Html.HtmlDocument doc = Openlab.Utils.Html.HtmlDocument.Create(html);
                    foreach (Openlab.Utils.Html.HtmlElement elment in doc.GetElementsByTagName("a"))
                    {
                        string href = elment.GetAttributeString("href", string.Empty);
                        // The first link carrying an ID parameter in either case is taken as the
                        // listing's address, made absolute against CurUrl.
                        if (href.Contains("ID=") || href.Contains("id="))
                        {
                            pid = HousePostBase.GetContextUrl(CurUrl, href);
                            break;
                        }
                    }
                    // The ad id is the text between "ID=" and the next "&" in the redirect
                    // address. If nothing matches, AdID stays null.
                    CrawlHelper.TrySubString(redirectUrl, "ID=", "&", out AdID);
                    ItemPostStop(HousePostStatus.Create(true, pid, AdID));
                }
                else
                {
                    LogManager.Error(Tag + "FillForm:" + html);

                    string alertMsg = null;
                    // A failing page is always logged. Its alert text, up to the first quote,
                    // becomes the message for PostNext, with a generic form error when there is
                    // none.
                    if (!CrawlHelper.TrySubString(html, "alert('", "'", out alertMsg))
                    {
                        alertMsg = StringResource.FormError;
                    }
                    PostNext(alertMsg);
                }
            }
            else
            {
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Monthly payment per unit borrowed for a fixed 240-month loan at 6.55% a year, using the
        /// equal-instalment formula r(1+r)^n/((1+r)^n-1). With r = 0.0655/12 ≈ 0.005458 and n =
        /// 240, (1+r)^n ≈ 3.693, which gives about 0.007485.
        /// </summary>
        private double ratio()//注册者计算月供的比
        {
            // Despite the name, this holds the number of months, 20 years × 12.
            double year = 20 * 12;
            double yearly_interest_rate = 6.55 / 100 / 12;//利率
            double Nian = 1 + yearly_interest_rate;
            double repayment = yearly_interest_rate * Math.Pow(Nian, year) / (Math.Pow(Nian, year) - 1d);
            return repayment;
        }

        /// <summary>
        /// Maps room and hall counts to one of the site's layout labels. Subtypes from Shop onward,
        /// and room counts below one, keep the default other-layout label.
        /// </summary>
        private string GetHouseType()
        {
            
            string houseType = "其他结构";
            HouseType type = CurrentHouseData.HouseType;
            if(CurrentHouseData.SubType < HouseDataSubType.Shop)
            {
                // One room with no hall gives the studio label; one room with any halls gives one
                // room one hall.
                if (type.RoomCount == 1)
                {
                    if (type.OfficeCount == 0)
                    {
                        houseType = "一室户";
                    }
                    else
                    {
                        houseType = "一房一厅";
                    }
                }
                else if (type.RoomCount == 2)
                {
                    // For two or three rooms, fewer than two halls maps to the one-hall label and
                    // two or more to the two-hall label. Four rooms always gives four rooms two
                    // halls, and more than four the five-plus label.
                    if (type.OfficeCount < 2)
                    {
                        houseType = "两房一厅";
                    }
                    else
                    {
                        houseType = "两房两厅";
                    }
                }
                else if (type.RoomCount == 3)
                {
                    if (type.OfficeCount < 2)
                    {
                        houseType = "三房一厅";
                    }
                    else
                    {
                        houseType = "三房两厅";
                    }
                }
                else if (type.RoomCount == 4)
                {
                    houseType = "四房两厅";
                }
                else if (type.RoomCount > 4)
                {
                    houseType = "五房以上";
                }
            }
            return houseType;
        }
    }
}
