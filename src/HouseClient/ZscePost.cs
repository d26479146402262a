/*
 * Automates posting a sale or rental listing to one property website by filling and submitting its
 * HTML forms through a shared PostHelper session. LoginProc downloads the login form into curPage
 * and fills in the user name and password. It then either submits straight away or asks the user
 * for an image code, in which case InputImageCodeCallback resumes the login at SubmitPost.
 * PostHouseData reuses the same session: it loads the sell or rent form into curPage, fills it row
 * by row, uploads up to six images and submits. On success it reads the management list to find
 * the new listing's link and id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Drawing;
using HouseClient;
using Newtonsoft.Json;
using Openlab.Utils.Html;

namespace HouseClient
{
    public class ZscePost : HousePostBase
    {
        /// <summary>
        /// Prefix for log entries; GetErrorMsg appends the caller's own tag to it before logging
        /// the response body.
        /// </summary>
        String Tag = "ZscePost.";

        /// <summary>
        /// Serves as the page to download, the referer for the image-code fetch and the login post,
        /// and the base for resolving the form's relative action.
        /// </summary>
        String loginUrl = "http://www.zsce.cn/reg/login.aspx";
        
        /// <summary>
        /// PostHouseData picks the sell form when DataType is Loupan and the rent form for every
        /// other type.
        /// </summary>
        String sellUrl = "http://www.zsce.cn/shop/admin/salehouse_pub.aspx";
        String rentUrl = "http://www.zsce.cn/shop/admin/renthouse_pub.aspx";

        /// <summary>
        /// After a successful submit, the matching list page is scanned for the new listing's view
        /// link and id.
        /// </summary>
        String sellManagerUrl = "http://www.zsce.cn/shop/admin/salehouse_manage.aspx?sftj=0";
        String rentManagerUrl = "http://www.zsce.cn/shop/admin/renthouse_manage.aspx?sftj=0";

        /// <summary>
        /// Holds the form being filled. LoginProc and PostHouseData replace it, so SubmitPost must
        /// run only after LoginProc has loaded the login form.
        /// </summary>
        HousePostWebPage curPage = null;

        /// <summary>
        /// Pages are decoded as gb2312 by default; the district lookup in PostHouseData switches to
        /// UTF-8 for its single JSON request.
        /// </summary>
        public ZscePost()
            : base(Encoding.GetEncoding("gb2312"))
        {
        }

        /// <summary>
        /// Each call downloads a fresh image, using the login page as referer.
        /// </summary>
        public override System.Drawing.Image ReGetImageCode()
        {
            String imageUrl = "http://www.zsce.cn/include/safecode.aspx";
            return PostHelper.GetImage(imageUrl, loginUrl);
        }

        /// <summary>
        /// Runs synchronously: the callback receives the image before this method returns.
        /// </summary>
        public override void ReGetImageCode(Action<Image> callback)
        {
            callback(ReGetImageCode());
        }

        /// <summary>
        /// Stores the callback so that SubmitPost can report whether the code was accepted, then
        /// submits the login form with the code.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            this.InputImageCodeCallbackHandler = callback;

            SubmitPost(imageCode);
        }


        /// <summary>
        /// Ends in one of three ways: success, a rejected image code reported only to the code
        /// handler, or any other failure reported through LoginCallback.
        /// </summary>
        void SubmitPost(string imgCode)
        {
            // 输入验证码
            bool hasValidateCode = !string.IsNullOrEmpty(imgCode);
            // An empty code means the login form had no code field, so no field is set.
            if (hasValidateCode)
            {
                curPage.SetValue("txtCode", imgCode);
            }
            // The form action may be relative, so it is resolved against the login page URL before
            // posting.
            String postUrl = curPage.Form.GetAttributeString("action", String.Empty);
            // GetContextUrl(上下文Url，形式Url)
            postUrl = HousePostBase.GetContextUrl(loginUrl, postUrl);

            String htm = null;
            PostHelper.PostForm(postUrl, loginUrl, curPage, null, out htm);

            // 登录成功 http://www.zsce.cn/index.aspx

            if (htm.Contains("登录成功")
                || PostHelper.Url.StartsWith("http://www.zsce.cn/index.aspx")
                )
            {
                // The handler is cleared after use so that a later outcome cannot call the same
                // handler a second time.
                if (this.InputImageCodeCallbackHandler != null)
                {
                    this.InputImageCodeCallbackHandler(true, String.Empty);
                    this.InputImageCodeCallbackHandler = null;
                }
                this.LoginCallback(true, String.Empty);
            }
            else
            {
                String errMsg = GetErrorMsg(htm, "SubmitPost:");
                // When the error text mentions the verification code (验证码), only the code handler
                // hears about it. LoginCallback is not called on this path, so the login stays
                // open for another code.
                if (errMsg.Contains("验证码") && this.InputImageCodeCallbackHandler != null)
                {
                    this.InputImageCodeCallbackHandler(false, errMsg);
                    this.InputImageCodeCallbackHandler = null;
                }
                else
                {
                    // For any other error, the code handler is told the code step succeeded, and
                    // the real failure goes to LoginCallback with the extracted message.
                    if (this.InputImageCodeCallbackHandler != null)
                    {
                        this.InputImageCodeCallbackHandler(true, String.Empty);
                        this.InputImageCodeCallbackHandler = null;
                    }
                    this.LoginCallback(false, errMsg);
                }
            }
        }

        /// <summary>
        /// Tries four patterns in turn, and the first non-empty match wins. For example, a body
        /// containing alert('bad password') yields "bad password". If nothing matches and the body
        /// is shorter than 50 characters, the trimmed body is used. Otherwise the generic
        /// StringResource.FormError is returned.
        /// </summary>
        String GetErrorMsg(String body, String tag)
        {
            String errMsg = null;
            
            if (String.IsNullOrEmpty(errMsg))
            {
                CrawlHelper.TrySubString(body, "alert('", "'", out errMsg);
            }

            if (String.IsNullOrEmpty(errMsg))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", out errMsg);
            }

            if (String.IsNullOrEmpty(errMsg))
            {
                CrawlHelper.TrySubString(body, "message\":\"", "\"", out errMsg);
            }

            if (String.IsNullOrEmpty(errMsg))
            {
                CrawlHelper.TrySubString(body, "\"msg\":\"", "\"", out errMsg);
            }

            // Short plain-text replies that match no pattern become the message themselves.
            if (String.IsNullOrEmpty(errMsg) && body.Length < 50)
            {
                errMsg = body.Trim();
            }

            // The full body is logged on every call, whether or not a message was extracted.
            LogManager.Error(Tag + tag + body);

            if (String.IsNullOrEmpty(errMsg))
            {
                errMsg = StringResource.FormError;
            }
            return errMsg;
        }

        protected override void LoginProc()
        {
            String body = PostHelper.DownloadString(loginUrl, loginUrl);

            curPage = HousePostWebPage.Create(body);

            curPage.SetValue("txtUserName", this.CurrentSiteUser.UserName);
            curPage.SetValue("txtPwd", this.CurrentSiteUser.Password);
            // Whether a txtCode field is present decides the flow. With it, the user is shown a
            // freshly fetched image and the submit waits for InputImageCodeCallback. Without it,
            // the form is posted at once.
            TextField imgField = curPage.GetFieldByName("txtCode");
            if (imgField != null)
            {
                this.UserInputImageCode(new InputImageCodeArgs(this, this.ReGetImageCode(), "请输入登录验证码"));
            }
            else
            {
                SubmitPost(String.Empty);
            }
        }

        public override bool CheckLogin()
        {
            // Passes the sell form URL and the community-address label text to the base login
            // check.
            return CheckLogin(this.sellUrl, "小区地址：");
        }

        protected override void PostHouseData()
        {
            // CurUrl is reused later as the referer for downloads and posts and as the base for
            // resolving relative URLs.
            CurUrl = (CurrentHouseData.DataType == HouseDataType.Loupan) ? this.sellUrl : this.rentUrl;

            String body = PostHelper.DownloadString(CurUrl, CurUrl);

            // The community-address label is present only on the real publishing form. Any other
            // page is treated as an error and goes to PostNext.
            if (body.Contains("小区地址"))
            {
                curPage = HousePostWebPage.Create(body);
                // Each table row is matched on its label text, and the first matching branch wins.
                // The short suffixes such as "型：" and "层：" therefore only catch rows that no
                // earlier, more specific label has claimed.
                foreach (HtmlElement item in curPage.Form.GetElementsByTagName("tr"))
                {
                    
                    String text = item.Text;
                    if (text.Contains("小区地址："))
                    {
                        IList<HtmlElement> inputs = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.Address);
                    }
                    else if (text.Contains("出租类型："))
                    {
                        IList<HtmlElement> inputs = item.GetElementsByTagName("input");
                        // The radio button is chosen by the text that follows it.
                        curPage.SelectRadioByNextText(inputs[0], CurrentHouseData.RentData.RentTypeString, 1);
                    }
                    else if (text.Contains("选择区县") || text.Contains("区县片区"))
                    {
                        // Selecting the district fills the first select. The second input's
                        // options come from a server lookup keyed on the selected district value.
                        IList<HtmlElement> inputs = item.GetElementsByTagName("select");
                        curPage.SetSelectByText(inputs[0], CurrentHouseData.Wymc, 1);

                        HousePostWebPage temp = new HousePostWebPage();
                        // The request body is a JSON object carrying the selected district's value
                        // under strmc.
                        temp.AddField(new TextField("aa", "{\"strmc\":\"" +  curPage.GetFieldByHtmlElement(inputs[0]).FieldValue + "\"}", TextFieldType.Code));
                        Dictionary<String, String> headers = new Dictionary<string, string>();
                        // This header names the server-side method the request calls.
                        headers["X-AjaxPro-Method"] = "Getqxsq";
                        // The current encoding is saved, set to UTF-8 for the JSON request, and
                        // restored straight after the post.
                        Encoding tempEnc = PostHelper.HtmEncoding;
                        PostHelper.HtmEncoding = Encoding.UTF8;
                        headers["Content-Type"] = "text/plain; charset=UTF-8";
                        headers["Accept-Charset"] = "GBK,utf-8;q=0.7,*;q=0.3";
                        PostHelper.PostForm("http://www.zsce.cn/ajaxpro/user_admin_salehouse_pub,App_Web_oqg5mgdb.ashx", CurUrl, temp, headers, out body);
                        PostHelper.HtmEncoding = tempEnc;
                        String tempString = null;
                        // The list sits between the marker and ")]". Brackets and quotes are
                        // stripped and the rest is split on commas. For example, ["Xa","Xb"]
                        // becomes "Xa,Xb" and then the two names Xa and Xb.
                        if (CrawlHelper.TrySubString(body, "String\"]],", ")]", out tempString))
                        {
                            tempString = tempString.Replace("[", String.Empty).Replace("]", String.Empty).Replace("\"", String.Empty);
                            String[] subStrs = tempString.Split(',');
                            Boolean find = false;
                            foreach (String noun in subStrs)
                            {
                                // The first name containing the listing's community name is used.
                                if (CrawlHelper.ContainsString(noun, CurrentHouseData.CommName))
                                {
                                    find = true;
                                    curPage.SetFieldValue(inputs[1], noun);
                                    break;
                                }
                            }
                            // With no match, the first returned name is used.
                            if (!find)
                                curPage.SetFieldValue(inputs[1], subStrs[0]);
                        }
                    }
                    else if (text.Contains("向："))
                    {
                        IList<HtmlElement> inputs = item.GetElementsByTagName("select");
                        curPage.SetSelectByText(inputs[0], CurrentHouseData.HouseOri, 1);
                    }
                    else if (text.Contains("物业用途："))
                    {
                        IList<HtmlElement> inputs = item.GetElementsByTagName("select");
                        curPage.SetSelectByText(inputs[0], CurrentHouseData.SubTypeName, 1);
                        // The second select is always set to the "多层" (multi-storey) option.
                        curPage.SetSelectByText(inputs[1], "多层", 1);
                    }
                    else if (text.Contains("型："))
                    {
                        IList<HtmlElement> infos = item.GetElementsByTagName("select");
                        // Room fields are filled only when there are at least four selects. The
                        // sell form puts kitchen third and toilet fourth, while the rent form
                        // swaps them, hence the swapped indexes.
                        if (infos.Count > 3)
                        {
                            HouseType houseType = CurrentHouseData.HouseType;
                            curPage.SetSelectByText(infos[0], houseType.RoomCount.ToString(), 1);
                            curPage.SetSelectByText(infos[1], houseType.OfficeCount.ToString(), 1);
                            if (CurrentHouseData.DataType == HouseDataType.Loupan)
                            {
                                curPage.SetSelectByText(infos[2], houseType.CookroomCount.ToString(), 1);
                                curPage.SetSelectByText(infos[3], houseType.ToiletCount.ToString(), 1);
                            }
                            else
                            {
                                curPage.SetSelectByText(infos[3], houseType.CookroomCount.ToString(), 1);
                                curPage.SetSelectByText(infos[2], houseType.ToiletCount.ToString(), 1);
                            }
                        }
                        
                    }
                    else if (text.Contains("面积："))
                    {
                        IList<HtmlElement> inputs = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.BuildArea.ToString());
                    }
                    else if (text.Contains("总价：")
                        || text.Contains("金："))
                    {
                        IList<HtmlElement> inputs = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.Price.ToString());
                    }
                    else if (text.Contains("层："))
                    {
                        IList<HtmlElement> inputs = item.GetElementsByTagName("input");
                        // The first input takes the unit's floor and the second takes the
                        // building's total floor count.
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                        curPage.SetFieldValue(inputs[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                    }
                    else if (text.Contains("状况："))
                    {

                        IList<HtmlElement> infos = item.GetElementsByTagName("select");
                        if (infos.Count > 0)
                        {
                            curPage.SetSelectByText(infos[0], CurrentHouseData.ShortGanjiFitmentType, 1);
                        }
                    }
                    else if (text.Contains("状态：")) // 商铺的状态
                    {

                        IList<HtmlElement> infos = item.GetElementsByTagName("select");
                        curPage.SetSelectByText(infos[0], CurrentHouseData.SubTypeName, 1);
                        curPage.SetSelectByText(infos[1], CurrentHouseData.ShortGanjiFitmentType, 1);
                    }
                    else if (text.Contains("时间："))
                    {
                        IList<HtmlElement> infos = item.GetElementsByTagName("select");
                        if (infos.Count > 1)
                        {
                            // Both selects receive fixed option texts.
                            curPage.SetFieldValue(infos[0], "预约看房");
                            curPage.SetFieldValue(infos[1], "商品房");
                        }
                    }
                    else if (text.Contains("配套设施："))
                    {
                        IList<HtmlElement> inputs = item.GetElementsByTagName("input");
                        // The checkboxes are ticked from the second input onward, each chosen by
                        // the text that follows it.
                        curPage.SelectedCheckboxByNextText(inputs[1], CurrentHouseData.RentData.HouseHave, false);
                    }
                    else if (text.Contains("标题："))
                    {
                        IList<HtmlElement> inputs = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.Title);
                    }
                    else if (text.Contains("描述："))
                    {
                        IList<HtmlElement> infos = item.GetElementsByTagName("textarea");
                        if (infos.Count > 0)
                        {
                            curPage.SetFieldValue(infos[0], CurrentHouseData.Title);
                        }
                    }
                }

                #region description

                // Converts the HTML description into plain lines. <br> and <p> become CRLF and
                // </p> is removed before inner-text extraction. For example, "a<p>b</p>" becomes
                // "a\r\nb".
                Regex NewLineRegex = new Regex("<br>|<p>", RegexOptions.IgnoreCase);

                String desc = NewLineRegex.Replace(CurrentHouseData.Content, "\r\n");

                Regex PRegex = new Regex("</p>", RegexOptions.IgnoreCase);

                desc = PRegex.Replace(desc, String.Empty);

                desc = HouseHelper.Instance.GetInnerText(desc).Trim();

                curPage.SetValue("FCKeditor1", desc);

                // The contact name and phone come from this poster's own profile.
                curPage.SetValue("lxr", this.DisplayName);

                curPage.SetValue("lxdh", this.MobileNo);

                
                #endregion


                List<HouseImage> imgs = this.CurrentHouseData.AllImages;
                // At most the first six images are uploaded.
                if (imgs.Count > 6)
                {
                    imgs = imgs.GetRange(0, 6);
                }

                Dictionary<String, String> uploadheaders;
                Dictionary<String, String> uploadpostData;
                String imgHtm;

                String uploadimageUrl = "http://www.zsce.cn/shop/admin/upload.aspx";


                // Counts only successful uploads and is used as the suffix for MyPic, MyText and
                // MySelect, so failed uploads leave no gaps. For example, if the second of three
                // uploads fails, slots 0 and 1 are filled and MyShi becomes "2".
                Int32 titleCount = 0;
                foreach (HouseImage item in imgs)
                {
                    uploadheaders = new Dictionary<string, string>();
                    // Every upload passes this fixed __VIEWSTATE entry in the headers dictionary
                    // to UploadImage.
                    uploadheaders["__VIEWSTATE"] = "/wEPDwUKLTEwMzY4MjYzMWRk3cjtcYfVKRDqEdQNA3qYBn7KCXY=";
                    uploadpostData = null;
                    imgHtm = this.UploadImage(item, uploadheaders, uploadpostData, uploadimageUrl, CurUrl, "file1", "image/jpeg");

                    String imgUrl = null;
                    // The image URL is read from the uploadsuccess('...') call in the response.
                    // Uploads without it are skipped.
                    if (CrawlHelper.TrySubString(imgHtm, "uploadsuccess('", "'", out imgUrl))
                    {
                        curPage.SetValue("MyPic" + titleCount, imgUrl);
                        curPage.SetValue("MyText" + titleCount, item.Title);
                        // Every picture gets the same fixed category value.
                        curPage.SetValue("MySelect" + titleCount, "shineitu");
                        titleCount++;
                    }
                }
                curPage.SetValue("MyShi", titleCount.ToString());

                String postNewHouse = curPage.Form.GetAttributeString("action", String.Empty);
                // The form action is resolved against the form page URL.
                postNewHouse = HousePostBase.GetContextUrl(CurUrl, postNewHouse);

                PostHelper.PostForm(postNewHouse, CurUrl, curPage, null, out body);
                // The response is treated as success when it contains "成功" (success).
                if (body.Contains("成功"))
                {
                    CurUrl = (CurrentHouseData.DataType == HouseDataType.Loupan) ? this.sellManagerUrl : this.rentManagerUrl;
                    body = PostHelper.DownloadString(CurUrl);
                    String url0 = String.Empty;
                    String id = String.Empty;
                    HtmlDocument htmDoc = HtmlDocument.Create(body);
                    // The first link with both "/view" and "&id=" is taken as the new listing. If
                    // none is found, url0 and id stay empty and success is still reported.
                    foreach (HtmlElement link in htmDoc.GetElementsByTagName("a"))
                    {
                        String qqq = link.GetAttributeString("href", String.Empty);

                        if (qqq.Contains("/view") && qqq.Contains("&id="))
                        {
                            url0 = GetContextUrl(CurUrl, qqq);
                            id = HouseHelper.Instance.GetUrlParamByName(url0, "id");
                            break;
                        }
                    }
                    ItemPostStop(HousePostStatus.Create(true, url0, id));
                }
                else
                {
                    // A failed submit passes the extracted message to PostNext.
                    String errMsg = GetErrorMsg(body, "PostHouseData 2:");
                    PostNext(errMsg);
                }
            }
            else
            {
                // Reached when the form page lacked its label, so the downloaded body is parsed
                // for an error message.
                String errMsg = GetErrorMsg(body, "PostHouseData:");
                PostNext(errMsg);
            }
        }
    }
}
