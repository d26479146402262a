/*
 * Signs in to a housing forum and posts one sell or rent listing as a new thread. LoginProc loads
 * the home page, fetches the ajax login fragment, fills in the site user's credentials, posts them
 * and reports the outcome through LoginCallback. PostHouseData loads the sell or rent form, fills
 * each table row by matching its label text, uploads up to four images and then calls SubmitPost.
 * SubmitPost reports the outcome through ItemPostStop or PostNext. The curPage and imageCodeName
 * fields carry state from form filling to submission, so SubmitPost and RepairSelect rely on
 * PostHouseData having built curPage first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Openlab.Utils;
using System.IO;
using HousePostCommon;
using Openlab.Utils.Html;

namespace HouseClient
{
    //白菜信息
    public class BxxxPost : HousePostBase
    {
        /// <summary>
        /// Fetched first during login and sent as the Referer of the login fragment request.
        /// </summary>
        private const string baseUrl = @"http://bbs.bxxx.cn/";
        /// <summary>
        /// Prefix for error log entries, so a logged page body can be traced to this class and
        /// step.
        /// </summary>
        string Tag = "BxxxPost.";
        /// <summary>
        /// Holds the login form during LoginProc and later the listing form; RepairSelect, the
        /// image loop and SubmitPost all read or extend the same instance.
        /// </summary>
        HousePostWebPage curPage = null;
        
        /// <summary>
        /// Returns an ajax response whose login form is wrapped in a CDATA section, which LoginProc
        /// cuts out before parsing.
        /// </summary>
        string loginUrl = @"http://bbs.bxxx.cn/member.php?mod=logging&action=login&infloat=yes&handlekey=login&inajax=1&ajaxtarget=fwin_content_login";
        /// <summary>
        /// Used when CurrentHouseData.DataType is Sell; rentUrl is used for every other type, and
        /// the two differ only in the sortid parameter.
        /// </summary>
        string sellUrl = "http://bbs.bxxx.cn/forum.php?mod=post&action=newthread&sortid=1&fid=2&cedit=yes&extra=";
        string rentUrl = "http://bbs.bxxx.cn/forum.php?mod=post&action=newthread&sortid=4&fid=2&cedit=yes&extra=";
        /// <summary>
        /// Name of the verification code input, found while scanning form rows; it is kept on the
        /// instance and decides which argument PostHouseData passes to SubmitPost.
        /// </summary>
        string imageCodeName = string.Empty;

        /// <summary>
        /// Passes UTF-8 to the base class as the page encoding.
        /// </summary>
        public BxxxPost() : base(Encoding.UTF8)
        {
        }

        /// <summary>
        /// Login runs in two steps: a plain visit to the home page, then the login fragment request
        /// with the home page as Referer. Every outcome ends in exactly one LoginCallback call.
        /// </summary>
        protected override void LoginProc()
        {
            //先登陆
            string body = PostHelper.DownloadString(baseUrl);

            //再获取
            CurUrl = loginUrl;
            // CurUrl is set first so the later form post can use it both to resolve the form
            // action and as its Referer.
            body = PostHelper.DownloadString(CurUrl, baseUrl);

            if (!string.IsNullOrEmpty(body))
            {
                string formHtml = null;
                // Keeps only the text between "CDATA[" and "]]>", which is the form markup inside
                // the ajax envelope.
                CrawlHelper.TrySubString(body, "CDATA[", "]]>", out formHtml);
                curPage = HousePostWebPage.Create(formHtml);
                curPage.SetValue("username", CurrentSiteUser.UserName);
                curPage.SetValue("password", CurrentSiteUser.Password);

                // The form action may be relative, so it is resolved against CurUrl; "&inajax=1"
                // is appended so the site answers in its ajax format.
                string url = GetContextUrl(CurUrl, curPage.Form.GetAttributeString("action", string.Empty));
                PostHelper.PostForm(url + "&inajax=1", CurUrl, curPage, null, out body);

                if (!string.IsNullOrEmpty(body))
                {
                    // Success is judged only by text that appears on a signed-in page, such as the
                    // logout link or the welcome-back phrase.
                    if (body.Contains("退出") || body.Contains("欢迎您回来"))
                    {
                        LoginCallback(true, string.Empty);
                    }
                    else
                    {
                        string msg = null;
                        // The site's error text comes from the first quoted argument of
                        // errorhandle_login. When that call is not found and msg is empty, the raw
                        // body is logged and the generic FormError text is reported instead.
                        if (!CrawlHelper.TrySubString(body, @"errorhandle_login('", @"'", out msg))
                        {
                            if (string.IsNullOrEmpty(msg))
                            {
                                LogManager.Error(Tag + "LoginProc:" + body);
                                msg = StringResource.FormError;
                            }
                        }
                        LoginCallback(false, msg);
                    }
                }
                else
                {
                    // An empty reply to the credentials post and an empty login fragment, handled
                    // below, both give the same network message.
                    LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
                }
            }
            else
            {
                LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Finds a readable error in a failed page and falls back to a generic message, logging the
        /// body under the given tag.
        /// </summary>
        private string GetErrorMsg(string body, string tag)
        {
            HtmlDocument doc = HtmlDocument.Create(body);
            string errorMsg = null;

            foreach (HtmlElement element in doc.GetElementsByTagName("div"))
            {
                // && binds tighter than ||, so a div matches when its class contains "alert_error"
                // in any case, or when its id is exactly "messagetext". The first match in
                // document order wins.
                if (!string.IsNullOrEmpty(element.CssClass) && element.CssClass.IndexOf("alert_error", StringComparison.InvariantCultureIgnoreCase) > -1
                     || string.Equals(element.Id, "messagetext"))
                {

                    errorMsg = element.Text.Trim();
                    break;
                }
            }
            // No matching div, or only a blank one, means the page shape was unexpected, so the
            // whole body is logged for diagnosis.
            if (string.IsNullOrEmpty(errorMsg))
            {
                LogManager.Error(Tag + tag + body);
                errorMsg = StringResource.FormError;
            }
            return errorMsg;
        }

        /// <summary>
        /// Waits six seconds, loads the form for the listing type and either fills and submits it
        /// or reports the page's error through PostNext.
        /// </summary>
        protected override void PostHouseData()
        {
            Thread.Sleep(6000);

            // Sell and rent use different forum sort ids, so the form and its rows depend on the
            // listing type.
            CurUrl = CurrentHouseData.DataType == HouseDataType.Sell ? sellUrl : rentUrl;
            // The form URL is also sent as its own Referer.
            string body = PostHelper.DownloadString(CurUrl, CurUrl);

            // The region label appears only on a usable posting form. Any other page is treated as
            // a refusal and its message is extracted instead.
            if (body.Contains("房源区域"))
            {
                //获取主表单
                string formHtml = HousePostWebPage.GetFormHtmlByIndex(body, 2);

                curPage = HousePostWebPage.Create(formHtml);
                // typeexpiration and subject are set directly by field name, because they are not
                // reached through the labelled rows below.
                curPage.SetValue("typeexpiration", "2592000");
                curPage.SetValue("subject", CurrentHouseData.Title);

                //设置必要的字段
                foreach (HtmlElement tr in curPage.Form.GetElementsByTagName("tr"))
                {

                    //如果是普通字段
                    //获取字段的标题
                    string htmlText = null;
                    // The label comes from the row's first th cell; if there is none or it is
                    // empty, the whole row text is used below.
                    List<HtmlElement> thwithin = tr.GetElementsByTagName("th");
                    if (thwithin.Count > 0)
                    {
                        htmlText = thwithin[0].Text;
                    }
                    if (string.IsNullOrEmpty(htmlText))
                    {
                        thwithin = tr.GetElementsByTagName("th");
                        if (thwithin.Count > 0)
                        {
                            htmlText = thwithin[0].Text;
                        }
                    }
                    if (string.IsNullOrEmpty(htmlText))
                    {
                        htmlText = tr.Text;
                    }
                    if (!string.IsNullOrEmpty(htmlText))
                    {
                        if (htmlText.Contains("供求："))
                        {
                            List<HtmlElement> inputs = tr.GetElementsByTagName("input");
                            curPage.SelectRadioByNextText(
                                    inputs[0],
                                 CurrentHouseData.DataType == HouseDataType.Sell ? "出售" : "出租", 2);

                        }
                        else if (htmlText.Contains("信息来源"))
                        {
                            List<HtmlElement> inputs
                                = tr.GetElementsByTagName("input");
                            curPage.SelectedRadioByParentText(
                                    inputs[0],
                                    "2", -1);

                        }
                        else if (htmlText.Contains("小区名称"))
                        {
                            List<HtmlElement> inputs
                                = tr.GetElementsByTagName("input");

                            curPage.SetFieldValue(inputs[0],
                                      CurrentHouseData.AreaName);

                        }
                        else if (htmlText.Contains("房源区域"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("select");
                            // Called before setting a value, so a select with no name first gets
                            // one and is registered as a form field.
                            RepairSelect(sels[0]);
                            curPage.SetSelectByText(sels[0],
                                        CurrentHouseData.Wymc, 1);
                        }
                        else if (htmlText.Contains("贷款形式"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("select");
                            RepairSelect(sels[0]);
                            // Masks the extension flags to the mortgage bit alone, so any other
                            // flags set on the listing do not affect the choice.
                            HouseExtType et = (HouseExtType)CurrentHouseData.HouseExtType & HouseExtType.可按揭;
                            curPage.SetSelectByText(sels[0],
                                      et == HouseExtType.可按揭 ? "按揭贷款" : "无贷款", 1);
                        }
                        else if (htmlText.Contains("出租方式"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("input");
                            curPage.SelectedRadioByValue(
                                       sels[0],
                            CurrentHouseData.RentData.RentType == RentType.Earn ? "2" : "1", 0);
                        }
                        else if (htmlText.Contains("性别要求"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("input");
                            curPage.SelectedRadioByParentText(
                                        sels[0],
                             CurrentHouseData.RentData.Restrict, 0);
                        }
                        else if (htmlText.Contains("房屋户型"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("input");
                            HouseType t = CurrentHouseData.HouseType;
                            curPage.SetFieldValue(sels[0], t.ToString());
                        }
                        else if (htmlText.Contains("房屋面积"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("select");
                            RepairSelect(sels[0]);
                            // Area is put into option buckets with exclusive bounds: 120 gives
                            // "3", exactly 100 gives "2", 30 stays "1" and 600 gives "5".
                            string s = "1";
                            if (CurrentHouseData.BuildArea > 500)
                            {
                                s = "5";
                            }
                            else if (CurrentHouseData.BuildArea > 200)
                            {
                                s = "4";
                            }
                            else if (CurrentHouseData.BuildArea > 100)
                            {
                                s = "3";
                            }
                            else if (CurrentHouseData.BuildArea > 50)
                            {
                                s = "2";
                            }
                            curPage.SetFieldValue(sels[0], s);
                        }
                        else if (htmlText.Contains("装修程度"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("select");
                            RepairSelect(sels[0]);
                            curPage.SetSelectByText(sels[0],
                               CurrentHouseData.ShortGanjiFitmentType, 1);
                        }
                        else if (htmlText.Contains("房屋类型"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("select");
                            RepairSelect(sels[0]);
                            curPage.SetSelectByText(sels[0],
                                CurrentHouseData.SubTypeName, 1);
                        }
                        else if (htmlText.Contains("房屋朝向"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("select");
                            RepairSelect(sels[0]);
                            curPage.SetSelectByText(sels[0],
                                CurrentHouseData.ShortHouseOri, -1);
                        }
                        else if (htmlText.Contains("房屋售价"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("select");
                            RepairSelect(sels[0]);
                            // Sale price uses the bounds 10, 30, 50 and 100: 60 gives "4", exactly
                            // 100 also gives "4", and 8 stays "1".
                            string s = "1";
                            if (CurrentHouseData.Price > 100)
                            {
                                s = "5";
                            }
                            else if (CurrentHouseData.Price > 50)
                            {
                                s = "4";
                            }
                            else if (CurrentHouseData.Price > 30)
                            {
                                s = "3";
                            }
                            else if (CurrentHouseData.Price > 10)
                            {
                                s = "2";
                            }
                            curPage.SetFieldValue(sels[0], s);
                        }
                        else if (htmlText.Contains("租金"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("select");
                            RepairSelect(sels[0]);
                            // Rent uses the bounds 500, 1000 and 3000: 800 gives "2", exactly 3000
                            // gives "3", and 3500 gives "4".
                            string s = "1";
                            if (CurrentHouseData.Price > 3000)
                            {
                                s = "4";
                            }
                            else if (CurrentHouseData.Price > 1000)
                            {
                                s = "3";
                            }
                            else if (CurrentHouseData.Price > 500)
                            {
                                s = "2";
                            }
                            curPage.SetFieldValue(sels[0], s);
                        }
                        else if (htmlText.Contains("房屋类型"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("select");
                            RepairSelect(sels[0]);
                            curPage.SetSelectByText(sels[0],
                                CurrentHouseData.SubTypeName, 3);
                        }
                        else if (htmlText.Contains("产权年限"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("select");
                            RepairSelect(sels[0]);
                            curPage.SetSelectByText(sels[0],
                                CurrentHouseData.PrivilegeYear, -1);
                        }
                        else if (htmlText.Contains("房屋楼层"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(sels[0], CurrentHouseData.HouseFloor.ToString());
                        }
                        else if (htmlText.Contains("建筑年代"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(sels[0], CurrentHouseData.HouseAge.ToString());
                        }
                        else if (htmlText.Contains("面积"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(sels[0], CurrentHouseData.BuildArea.ToString());
                        }
                        else if (htmlText.Contains("付款方式"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("input");
                            curPage.SelectedRadioByParentText(
                                        sels[0],
                                CurrentHouseData.RentData.Payment.To58String(), 4);
                        }
                        else if (htmlText.Contains("房屋配置"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("input");
                            curPage.SelectedCheckboxByNextText(
                                        sels[0],
                                CurrentHouseData.RentData.HouseHave);
                        }
                        else if (htmlText.Contains("房源特色："))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("input");
                            List<string> traffics = new List<string>(CurrentHouseData.Traffic.Split(','));
                            //租房要单独处理
                            curPage.SelectedCheckboxByNextText(sels[0], CurrentHouseData.RentData.HouseHave);
                        }
                        else if (htmlText.Contains("房源描述") || htmlText.Contains("说明"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("textarea");
                            // The HTML description becomes plain text. <br> and <p> turn into
                            // CRLF, </p> is dropped and other markup is stripped. For example
                            // "<p>A</p><p>B</p>" becomes "\r\nA\r\nB", which the trim reduces to
                            // "A\r\nB".
                            Regex re = new Regex(@"<br>|<p>",
                                RegexOptions.IgnoreCase);
                            string content = re.Replace(CurrentHouseData.Content,
                                "\r\n");
                            re = new Regex(@"</p>",
                                                RegexOptions.IgnoreCase);
                            content = re.Replace(content, string.Empty);
                            content = HouseHelper.Instance.GetInnerText(content).Trim();
                            curPage.SetFieldValue(sels[0], content);
                            // The same text is also written to the "message" field, so it is sent
                            // even if the textarea carries another name.
                            curPage.SetValue("message", content);
                        }
                        else if (htmlText.Contains("联系人"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(sels[0],
                                          DisplayName);
                        }
                        else if (htmlText.Contains("联系电话") || htmlText.Contains("手机号码"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(sels[0], MobileNo);
                        }
                        else if (htmlText.Contains("中介名称"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(sels[0], HouseGlobal.CurrentUser.CompanyName);
                        }
                        else if (htmlText.Contains("验证码:"))
                        {
                            List<HtmlElement> sels
                                = tr.GetElementsByTagName("input");
                            if (sels.Count > 0)
                            {
                                // Only the field's name is kept. Whether a code row was seen
                                // decides the argument SubmitPost receives.
                                imageCodeName = curPage.GetFieldByHtmlElement(sels[0]).FieldName;
                            }
                        }
                    }
                }

                //发布部分
                curPage.SetValue("m_mobile", MobileNo);
                //增加图片
                List<HouseImage> imgs = CurrentHouseData.AllImages;
                // Only the first four images are sent: with six images, items 0 to 3 are uploaded.
                if (imgs.Count > 4)
                {
                    imgs = imgs.GetRange(0, 4);
                }

                string uid = string.Empty;
                // uid and hash are read from quoted "uid":"…" and "hash":"…" pairs in the form
                // page. They are sent with every upload request.
                CrawlHelper.TrySubString(body, "uid\":\"", "\"", out uid);
                string hash = string.Empty;
                CrawlHelper.TrySubString(body, "hash\":\"", "\"", out hash);

                Dictionary<string, string> extraFields = new Dictionary<string, string>();
                extraFields["uid"] = uid;
                extraFields["hash"] = hash;
                extraFields["type"] = "image";
                extraFields["filetype"] = ".jpg";

                // The forum id is taken from the form URL's query, which is "2" for both the sell
                // and the rent URL.
                string fid = HouseHelper.Instance.GetUrlParamByName(CurUrl, "fid");

                string attachUrl = GetContextUrl(CurUrl, @"/misc.php?mod=swfupload&action=swfupload&operation=upload&fid=" + fid);
                int index = 0;
                foreach (HouseImage image in imgs)
                {
                    extraFields["Filename"] = Path.GetFileName(image.LocalImage);
                    string url = attachUrl;
                    // The first image goes to a separate upload endpoint, and its reply is parsed
                    // differently below.
                    if (index == 0)
                    {
                        url = GetContextUrl(CurUrl, "/misc.php?mod=swfupload&operation=upload&type=image&inajax=yes&infloat=yes&simple=2");
                    }
                    //先把图片段上传到服务器
                    string resp = UploadImage(image, extraFields, null, url, CurUrl, "Filedata", "application/octet-stream");
                    string imgIndex = resp.Trim();
                    if (index == 0)
                    {
                        // The first image's reply is a '|'-separated record. It is used only when
                        // it has at least seven parts, and part [5] fills both the listing's image
                        // URL fields.
                        string[] parts = resp.Split('|');
                        if (parts.Length > 6)
                        {
                            string firstImgId = parts[5];
                            curPage.SetValue("sortaid_csfytp_3_url", firstImgId);
                            curPage.SetValue("typeoption[csfytp_3][url]", "data/attachment/forum/" + firstImgId);
                        }
                    }
                    else
                    {
                        // Every later reply, trimmed, is treated as an attachment id and added as
                        // a description field and an album entry. For a reply of "123", these are
                        // attachnew[123][description] and albumaid[] = 123.
                        curPage.AddField(new TextField("attachnew[" + imgIndex + "][description]", image.Title));
                        curPage.AddField(new TextField("albumaid[]", imgIndex));
                    }
                    index++;
                }
                // A non-empty imageCodeName leads to a different SubmitPost argument.
                if (string.IsNullOrEmpty(imageCodeName))
                {
                    SubmitPost(string.Empty);
                }
                else
                {
                    SubmitPost("abcd");
                }
            }
            else
            {
                // The form did not load, so the page's own error text is passed on. A message
                // containing "发布失败" is replaced with a note that the daily posting limit for this
                // category has been reached.
                string msg = GetErrorMsg(body, "getpageinfo:");
                if (msg.Contains("发布失败"))
                {
                    msg = "当前分类您的发布量已达上限";
                }
                PostNext(msg);
            }
        }

        /// <summary>
        /// Gives a nameless select a field name taken from its onchange handler. For onchange
        /// "checkoption('abc', …)" the select is named "typeoption[abc]" and added to curPage so
        /// its value is posted. Selects that already have a name, or have no checkoption call, are
        /// left as they are.
        /// </summary>
        private void RepairSelect(HtmlElement sel)
        {
            string eventScript;
            if (CrawlHelper.TrySubString(sel.GetAttributeString("onchange", string.Empty), "checkoption('", "'", out eventScript))
            {
                if (sel.GetAttributeString("name", string.Empty).Length == 0)
                {
                    string name = "typeoption[" + eventScript + "]";
                    sel.SetAttribute("name", name);
                    TextField tf = TextField.Create(sel);
                    curPage.AddField(tf);
                }
            }
        }

        /// <summary>
        /// Waits five seconds, posts the filled curPage to its form action with CurUrl as Referer,
        /// and turns the reply into a result.
        /// </summary>
        private void SubmitPost(string imageCode)
        {
            //设置最终表单
            string body = string.Empty;
            string url = GetContextUrl(CurUrl, curPage.Form.GetAttributeString("action", string.Empty));
            Thread.Sleep(5000);
            PostHelper.PostForm(url, CurUrl, curPage, null, out body);

            string postUrl = null;
            if (!string.IsNullOrEmpty(body))
            {
                // Success is shown by the delete-thread link or the success word. The thread id is
                // the "tid" parameter of PostHelper.Url after the post.
                if (body.Contains("彻底删除") || body.Contains("成功"))
                {
                    postUrl = PostHelper.Url;
                    string tid = HouseHelper.Instance.GetUrlParamByName(postUrl, "tid");
                    ItemPostStop(HousePostStatus.Create(true, postUrl, tid));
                }
                else if (body.Contains("需要审核"))
                {
                    // A post held for moderation still counts as posted. The URL comes from the
                    // link whose text contains "击此链接", and with no break the last such link wins.
                    // If there is none, postUrl and tid stay null.
                    HtmlDocument doc = HtmlDocument.Create(body);
                    string tid = null;
                    foreach (HtmlElement ele in doc.GetElementsByTagName("a"))
                    {
                        if (ele.Text.Contains("击此链接"))
                        {
                            postUrl = GetContextUrl(CurUrl, ele.GetAttributeString("href", string.Empty));
                            tid = HouseHelper.Instance.GetUrlParamByName(postUrl, "tid");
                        }
                    }

                    ItemPostStop(HousePostStatus.Create(true, postUrl, tid));
                }
                else
                {
                    // Any other non-empty reply is treated as a failure, and its message is taken
                    // from the page.
                    string msg = GetErrorMsg(body, "submit:");
                    PostNext(msg);
                }
            }
            else
            {
                // An empty reply gives the same network message as the login path.
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }
    }
}
