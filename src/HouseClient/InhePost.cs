/*
 * Automates an agent account on a house-listing site: it logs in, fills and submits the listing
 * form for the current house, uploads its images and then saves the photo form. PostHouseData
 * downloads the post form for the house's type, stores it in formPage and CurUrl, and hands it to
 * the SjzZhijiaPost area helpers together with PostInfo. PostInfo submits that form and, on
 * success, takes houseId from the final URL and calls UploadImage. UploadImage loads the picture
 * page into curPage, uploads each image, adds the returned values as form fields, posts the form
 * and reports the detail link through ItemPostStop. Failures with a message go to PostNext and
 * empty responses go to DoNext.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Openlab.Utils.Html;
using Openlab.Utils;

namespace HouseClient
{
    public class InhePost : HousePostBase
    {
        private const string baseUrl = "http://esf.house.inhe.net/";
        private string _loginUrl = "http://esf.house.inhe.net/passport/login";
        private string _loginPostUrl = "http://esf.house.inhe.net/passport/login?submit=yes";
        /// <summary>
        /// Filled by TryLoadHouserId and matched by TryGetViewHouseUrl against link endings of the
        /// form "&lt;_id&gt;.html".
        /// </summary>
        private string _id = string.Empty;
        /// <summary>
        /// Prefix for every log message written by this class.
        /// </summary>
        private string Tag = "SjzInHePost.";
        /// <summary>
        /// Listing form set by PostHouseData and submitted later by PostInfo, so PostHouseData must
        /// run first.
        /// </summary>
        private HousePostWebPage formPage = null;
        /// <summary>
        /// Last path segment of the URL reached after the listing is posted. It is used in the
        /// picture page path, in every upload request and to pick the detail link.
        /// </summary>
        private string houseId = null;
        /// <summary>
        /// Fallback pattern for detail links such as "/abc/detail/123.html", used when no link ends
        /// with houseId.
        /// </summary>
        private Regex reg = new Regex(@"/\w{1,}/detail/\d{1,}\.html");
        /// <summary>
        /// Picture form built by UploadImage; each successful upload adds fields to it before it is
        /// posted.
        /// </summary>
        private HousePostWebPage curPage = null;

        public InhePost()
            : base(Encoding.GetEncoding("utf-8"))
        {
        }

        public override bool CheckLogin()
        {
            // Delegates to the base check with the agent sell-post page and a label text to look
            // for on it.
            return base.CheckLogin("http://esf.house.inhe.net/my/agent/psell/post", "标题：");
        }

        protected override void LoginProc()
        {
            HousePostWebPage page = HousePostWebPage.Create(PostHelper.DownloadString(_loginUrl), "div");
            page.SetValue("username", CurrentSiteUser.UserName);
            page.SetValue("userpass", CurrentSiteUser.Password);
            string content = null;
            // Redirects are switched off only around the login post and switched back on right
            // after it, so later downloads follow redirects again.
            PostHelper.BrowseModel.Redirect = false;
            PostHelper.PostForm(_loginPostUrl, page, ref content);
            PostHelper.BrowseModel.Redirect = true;

            // Login counts as failed only when the final URL lacks "my/personal/" and the body is
            // non-empty. An empty body goes down the success path and is judged by the follow-up
            // page.
            if (!PostHelper.Url.Contains("my/personal/") && !string.IsNullOrEmpty(content))
            { // 验证不成功
                LogManager.Error(Tag + "LoginProc:" + content);

                string error = string.Empty;
                // The page's own error text is used when one is found; otherwise the generic form
                // error is used.
                if (!TryGetLoginError(content, out error))
                {
                    error = StringResource.FormError;
                }

                LoginCallback(false, error);
            }
            else
            {
                // Moves the session cookies from the www host to the bare host that the later
                // requests use.
                PostHelper.ChangeCookieUrl("http://www.esf.house.inhe.net", "esf.house.inhe.net");
                string locationUrl = null;
                // Follows a script redirect of the form location.replace('...') when present,
                // resolved against the current URL. Otherwise the current URL is downloaded again.
                CrawlHelper.TrySubString(content, "location.replace('", "')", ref locationUrl);
                if (!string.IsNullOrEmpty(locationUrl))
                {
                    locationUrl = GetContextUrl(PostHelper.Url, locationUrl);
                }
                else
                {
                    locationUrl = PostHelper.Url;
                }
                content = PostHelper.DownloadString(locationUrl, _loginUrl);
                // Login succeeds only if the landing page shows one of the two agent-area markers.
                // Any other page means the account is not an agent account.
                if (!string.IsNullOrEmpty(content)
                    && (content.Contains("经纪人会员") || content.Contains("管理出售")))
                {
                    LoginCallback(true, string.Empty);
                }
                else
                {
                    LogManager.Error(Tag + "LoginProc:" + content);
                    LoginCallback(false, "非经纪人不能使用该端口，注册地址：http://esf.house.inhe.net/passport/signup/agent");
                }
            }
        }

        private void PostInfo()
        {
            // The form's action attribute is resolved against CurUrl, which PostHouseData set to
            // the form page.
            string actionUrl = GetContextUrl(CurUrl, formPage.Form.GetAttributeString("action", string.Empty));
            string content = null;
            PostHelper.PostForm(actionUrl, formPage, ref content);
            if (!string.IsNullOrEmpty(content))
            {
                // Any of the three markers counts as success, because the site may land directly
                // on the photo step.
                if (content.Contains("发布成功") || content.Contains("室内图") || content.Contains("平面图"))
                {
                    // For a final URL ending ".../hid/12345", index points at the last '/', so
                    // houseId becomes "12345". If the URL has no '/', index is -1 and the whole
                    // URL is taken.
                    int index = PostHelper.Url.LastIndexOf('/');
                    houseId = PostHelper.Url.Substring(index + 1);
                    UploadImage();
                }
                else
                {
                    // The error shown is the trimmed text of the first <p> element, or the generic
                    // form error when there is none.
                    HtmlDocument doc = HtmlDocument.Create(content);
                    List<HtmlElement> list = doc.GetElementsByTagName("p");
                    string error = null;
                    if (list.Count > 0)
                    {
                        error = list[0].Text.Trim();
                    }

                    if (string.IsNullOrEmpty(error))
                    {
                        error = StringResource.FormError;
                    }

                    LogManager.Error(Tag + "PostInfo." + content);
                    PostNext(error);
                }
            }
            else
            {
                DoNext();
            }
        }

        private void UploadImage()
        {
            // Images are consumed from a queue, so each image is uploaded once and in list order.
            Queue<HouseImage> queue = HouseHelper.Instance.ListToQueue<HouseImage>(CurrentHouseData.AllImages);
            string zhijiaType = SjzZhijiaPost.GetZhijiaType(CurrentHouseData);
            // CurUrl is moved to the picture page, so the uploads and the final form action below
            // resolve against it.
            string postImgUrl = GetContextUrl(CurUrl, "/my/agent/picture/" + zhijiaType + "/hid/" + houseId);
            string content = PostHelper.DownloadString(postImgUrl);
            CurUrl = postImgUrl;

            // The upload step runs only if the picture page contains the upload marker; otherwise
            // the listing is reported as posted without images.
            if (!string.IsNullOrEmpty(content) && content.Contains("上传"))
            {
                curPage = HousePostWebPage.Create(content);
                string ck = null;
                string url = null;
                // The ck token and the upload endpoint are scraped from the page script. If a
                // marker is missing, the value stays null and is sent as is.
                CrawlHelper.TrySubString(content, @"""ck"": """, "\"", ref ck);
                CrawlHelper.TrySubString(content, @"swfurl:""", "\"", ref url);
                while (queue.Count > 0)
                {
                    HouseImage image = queue.Dequeue();
                    Dictionary<string, string> valuePara = new Dictionary<string, string>();
                    valuePara["Filename"] = Path.GetFileName(image.LocalImage);
                    valuePara["Upload"] = "Submit Query";
                    string type = null;
                    string fileKey = null;
                    string jsonPattern = "0|{0}|{1}";
                    // Floor plans map to "room"/"pic_room[]" and interior images to
                    // "solo"/"pic_layout[]". Every other image type falls back to
                    // "outdoor"/"pic_outside[]".
                    if (image.ImageType == HouseImageEnum.HuXingTu)
                    {
                        type = "room";
                        fileKey = "pic_room[]";
                        jsonPattern = "{0}|{1}";
                    }
                    else if (image.ImageType == HouseImageEnum.ShiNeiTu)
                    {
                        type = "solo";
                        fileKey = "pic_layout[]";
                    }
                    else
                    {
                        type = "outdoor";
                        fileKey = "pic_outside[]";
                    }

                    valuePara["type"] = type;
                    valuePara["ck"] = ck;
                    valuePara["hid"] = houseId;
                    valuePara["housetype"] = SjzZhijiaPost.GetZhijiaType(CurrentHouseData);
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    // The request imitates the page's Flash uploader, posting the file as
                    // octet-stream to the scraped endpoint with CurUrl as context.
                    headers["User-Agent"] = "Shockwave Flash";
                    content = UploadImage(image, valuePara, headers, url, CurUrl, type, "application/octet-stream");
                    if (!string.IsNullOrEmpty(content))
                    {
                        try
                        {
                            // The reply is read as JSON and accepted only when state is "succ". A
                            // parse failure or a missing "val" throws, is logged here, and the
                            // loop moves on to the next image.
                            Hashtable hashResult = JSON.JsonDecode(content) as Hashtable;
                            if (hashResult[@"state"] != null && hashResult[@"state"].ToString() == "succ")
                            {
                                string src = hashResult[@"src"].ToString();
                                if (!string.IsNullOrEmpty(src))
                                {
                                    // The first successful image sets titlepic, but only while the
                                    // form has no value for it yet. Later images never replace it.
                                    TextField tf = curPage.GetFieldByName("titlepic");
                                    if (tf == null || string.IsNullOrEmpty(tf.FieldValue))
                                    {
                                        curPage.SetValue("titlepic", src);
                                    }

                                    // Each image adds another field under the same key, so three
                                    // interior images produce three "pic_layout[]" fields.
                                    string val = hashResult["val"].ToString();
                                    TextField field = new TextField(fileKey, val);
                                    curPage.AddField(field);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogManager.Error(Tag + "UploadImage:", ex, content);
                        }
                    }
                }

                // The per-type helper fields are cleared and the submit button value is set before
                // the photo form is posted to its action.
                curPage.SetValue("room", string.Empty);
                curPage.SetValue("solo", string.Empty);
                curPage.SetValue("outdoor", string.Empty);
                curPage.SetValue("dosubmit", "保存房源照片");
                string actionUrl = GetContextUrl(CurUrl, curPage.Form.GetAttributeString("action", string.Empty));
                PostHelper.PostForm(actionUrl, curPage, ref content);
                if (!string.IsNullOrEmpty(content))
                {
                    if (content.Contains("发布成功"))
                    {
                        HtmlDocument doc = HtmlDocument.Create(content);
                        string url1 = null;
                        // A link ending with "<houseId>.html" wins and stops the scan. Otherwise
                        // the first link matching reg is kept, because url1 is only assigned while
                        // it is still null. If neither is found, url1 stays null.
                        foreach (HtmlElement item in doc.GetElementsByTagName("a"))
                        {
                            string href = item.GetAttributeString("href", string.Empty);
                            if (!string.IsNullOrEmpty(href)
                                && href.EndsWith(houseId + ".html", StringComparison.InvariantCulture))
                            {
                                url1 = href;
                                break;
                            }

                            if (url1 == null && !string.IsNullOrEmpty(href) && reg.IsMatch(href))
                            {
                                url1 = href;
                            }
                        }

                        // Reports success with the detail link, which may be null, and the site's
                        // house id.
                        ItemPostStop(HousePostStatus.Create(true, url1, houseId));
                    }
                    else
                    {
                        PostNext("提交图片数据失败");
                    }
                }
                else
                {
                    PostNext("发布成功，但上传图片失败");
                }
            }
            else
            {
                PostNext("发布成功，但上传图片失败");
            }

        }

        protected override void PostHouseData()
        {
            // The post form URL depends on the house type from SjzZhijiaPost.GetZhijiaType. The
            // same URL is passed as both arguments of DownloadString.
            string zhijiaType = SjzZhijiaPost.GetZhijiaType(CurrentHouseData);
            string url = "http://esf.house.inhe.net/my/agent/post/" + zhijiaType;
            string content = PostHelper.DownloadString(url, url);
            CurUrl = url;
            if (string.IsNullOrEmpty(content))
            {
                DoNext();
                return;
            }
            // One marker means the package for this house type is not opened; another means the
            // account reached the non-agent entrust page. Only when neither appears is the form
            // parsed.
            if (!content.Contains("没有开通"))
            {
                if (!content.Contains("委托出售"))
                {
                    formPage = HousePostWebPage.Create(content);
                    // Shops go through the shop area helper and all other subtypes through the
                    // general one. PostInfo is passed to both.
                    if (CurrentHouseData.SubType == HouseDataSubType.Shop)
                    {
                        SjzZhijiaPost.GetShopAreaInfo(this, formPage, PostInfo);
                    }
                    else
                    {
                        SjzZhijiaPost.GetAreaInfo(this, formPage, PostInfo, Tag);
                    }
                }
                else
                {
                    PostNext("非经纪人不能使用该端口，注册地址：http://esf.house.inhe.net/passport/signup/agent");
                }
            }
            else
            {
                PostNext("没有开通" + CurrentHouseData.SubTypeName + "套餐");
            }
        }

        /// <summary>
        /// Takes the text of the first &lt;li&gt; whose class contains "ptErr", cleaned of line
        /// breaks and spaces. Returns true only if that text is non-empty.
        /// </summary>
        private bool TryGetLoginError(string html, out string error)
        {
            error = string.Empty;
            HtmlDocument doc = HtmlDocument.Create(html);
            foreach (HtmlElement item in doc.GetElementsByTagName("li"))
            {
                if (CrawlHelper.ContainsString(item.CssClass, "ptErr"))
                {
                    error = CrawlHelper.ClearStrings(item.Text, "\r\n", " ");
                    break;
                }
            }

            return !string.IsNullOrEmpty(error);
        }

        /// <summary>
        /// Parses the page only when it contains the system-prompt marker, and then reads just the
        /// first &lt;p&gt; element.
        /// </summary>
        private bool TryGetSubmitError(string html, out string error)
        {
            error = string.Empty;
            if (html.Contains("系统提示"))
            {
                HtmlDocument doc = HtmlDocument.Create(html);
                foreach (HtmlElement item in doc.GetElementsByTagName("p"))
                {
                    error = CrawlHelper.ClearStrings(item.Text, "\r\n", " ");
                    break;
                }
            }

            return !string.IsNullOrEmpty(error);
        }

        /// <summary>
        /// Matching ignores case. With an empty _id, any href ending in ".html" matches.
        /// </summary>
        private bool TryGetViewHouseUrl(string html, out string url)
        {
            url = string.Empty;
            HtmlDocument doc = HtmlDocument.Create(html);
            foreach (HtmlElement item in doc.GetElementsByTagName("a"))
            {
                string href = item.GetAttributeString("href", string.Empty);
                if (!string.IsNullOrEmpty(href) && href.EndsWith(_id + ".html", StringComparison.InvariantCultureIgnoreCase))
                {
                    url = href;
                    break;
                }
            }

            return !string.IsNullOrEmpty(url);
        }

        /// <summary>
        /// Reads the part of the auto-redirect link after "/post/" into _id. _id is not reset
        /// first, so a value from an earlier call survives when no such link is found.
        /// </summary>
        private bool TryLoadHouserId(string html)
        {
            HtmlDocument doc = HtmlDocument.Create(html);
            foreach (HtmlElement item in doc.GetElementsByTagName("a"))
            {
                if (CrawlHelper.ContainsString(item.Text, "自动跳转"))
                {
                    CrawlHelper.TrySubString(item.GetAttributeString("href", string.Empty), "/post/", string.Empty, ref _id);
                    break;
                }
            }

            return !string.IsNullOrEmpty(_id);
        }

        /// <summary>
        /// Loads the agent sell list, builds a page from the form at index 2 and sets its "dodel"
        /// field. An empty list page goes to DoNext.
        /// </summary>
        protected override void DeleteHouseData()
        {
            string content = PostHelper.DownloadString("http://esf.house.inhe.net/mycenter/agent/msell");
            if (!string.IsNullOrEmpty(content))
            {
                string formHtml = HousePostWebPage.GetFormHtmlByIndex(content, 2);
                HousePostWebPage webPage = HousePostWebPage.Create(formHtml);
                webPage.GetFieldByName("dodel").FieldValue = "删除";
            }
            else
            {
                DoNext();
            }
        }

        protected override void RefreshHouseData()
        {

        }
    }
}
