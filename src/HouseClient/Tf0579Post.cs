/*
 * Drives a posting session against one GB2312 listings site. LoginProc posts the home page's login
 * form with redirects off, accepts either a success phrase or a member-centre address, then posts
 * the daily sign-in before reporting back. PostHouseData downloads the form chosen by listing
 * category into curPage, fills each table row by the label it contains, uploads one image,
 * submits, and on success reads the new listing's link and ID from that category's management
 * list. SetHouseStatus uses the same category order and serves both refresh and delete by posting
 * only CurDataRefId to a bulk-action URL. Login and posting both reassign curPage, so it holds the
 * form of the latest step.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Openlab.Utils.Html;
using Openlab.Utils;

namespace HouseClient
{
    /// <summary>
    /// Posts listings to 0579tf.com in GB2312. It picks a sale, rent, shop or factory form by
    /// listing type, fills each row by its label text, and finds the new listing's ID on the
    /// matching management page.
    /// </summary>
    public class Tf0579Post : HousePostBase
    {
        /// <summary>
        /// The home page doubles as the login page. It is also the base for resolving the login
        /// form's action and the referer for the login post.
        /// </summary>
        private string loginUrl = "http://www.0579tf.com/";
        private string Tag = "Tf0579Post.";
        /// <summary>
        /// Shared by LoginProc and PostHouseData. Each one replaces it with the form it has just
        /// downloaded and filled.
        /// </summary>
        private HousePostWebPage curPage = null;
        /// <summary>
        /// PostHouseData picks one of these four form pages by category and stores it in CurUrl.
        /// Relative form actions and listing links are then resolved against it.
        /// </summary>
        private string sellUrl = "http://www.0579tf.com/mypub_sell.asp";
        private string rentUrl = "http://www.0579tf.com/mypub_rent.asp";
        private string storeUrl = "http://www.0579tf.com/mypub_factory.asp";
        private string shopUrl = "http://www.0579tf.com/mypub_dianpu.asp";
        /// <summary>
        /// Management lists in the same category order as the form pages. Only PostHouseData reads
        /// them, while SetHouseStatus builds its own bulk-action URL from the category name.
        /// </summary>
        private string sellManUrl = "http://www.0579tf.com/myhouse.asp?action=sell";
        private string rentManUrl = "http://www.0579tf.com/myhouse.asp?action=rent";
        private string storeManUrl = "http://www.0579tf.com/myhouse.asp?action=factory";
        private string shopManUrl = "http://www.0579tf.com/myhouse.asp?action=dianpu";


        /// <summary>
        /// The base class is given GB2312 as the encoding the site is read and posted in.
        /// </summary>
        public Tf0579Post()
            : base(Encoding.GetEncoding("gb2312"))
        {

        }

        /// <summary>
        /// Tries several sources for the site's message in turn: a single-quoted alert, then the
        /// whole body if it is under 50 characters, then a double-quoted alert, then the first
        /// &lt;p&gt; in the "ts_div" block. Only when all of these fail does it log the body and
        /// use the generic form error.
        /// </summary>
        private string GetErrorMessage(string body, string flag)
        {
            // The error stays null until a source yields text. Each later probe runs only while it
            // is still empty.
            string error = null;
            CrawlHelper.TrySubString(body, "alert('", "'", ref error);
            // A short plain reply is taken whole as the message, for example a 12-character body.
            // At 50 characters or more the next probe runs.
            if (string.IsNullOrEmpty(error) && body.Length < 50)
            {
                error = body;
            }

            if (string.IsNullOrEmpty(error))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", ref error);
            }

            if (string.IsNullOrEmpty(error))
            {
                HtmlDocument doc = HtmlDocument.Create(body);
                List<HtmlElement> ps = doc.GetElementsByTagName("div");
                foreach (HtmlElement p in ps)
                {
                    // Only a div whose class is exactly "ts_div" matches, and the first one found
                    // ends the search.
                    if (p.CssClass == "ts_div")
                    {
                        List<HtmlElement> divs = p.GetElementsByTagName("p");
                        error = divs[0].Text.Trim();
                        break;
                    }
                }

                // The body is logged only on this last fallback, and flag names the calling step
                // in the log line.
                if (string.IsNullOrEmpty(error))
                {
                    error = StringResource.FormError;
                    LogManager.Error(Tag + flag + ":" + body);
                }
            }

            return error;
        }

        /// <summary>
        /// Posts the daily sign-in form with a fixed greeting after login. Its result is ignored.
        /// </summary>
        private void AddSignin()
        {
            string content = PostHelper.DownloadString("http://www.0579tf.com/signin/");
            // The sign-in form is taken to be the third form (index 2). When it is absent,
            // formHtml is empty and nothing is posted.
            string formHtml = HousePostWebPage.GetFormHtmlByIndex(content, 2);
            if (!string.IsNullOrEmpty(formHtml))
            {
                HousePostWebPage page = HousePostWebPage.Create(formHtml);
                page.SetValue("myword", "大家好，我来了");
                string url = page.Form.GetAttributeString("action", string.Empty);
                // The action is resolved against PostHelper.Url after the download, which is also
                // sent as the referer.
                url = GetContextUrl(PostHelper.Url, url);
                // The reply overwrites content and is not examined, so a failed sign-in does not
                // affect login.
                PostHelper.PostForm(url, PostHelper.Url, page, null, ref content);
            }
        }

        protected override void LoginProc()
        {
            // An empty home page ends the step through DoNext without calling LoginCallback.
            string content = PostHelper.DownloadString(loginUrl);
            if (!string.IsNullOrEmpty(content))
            {
                // The login form is taken to be the third form on the home page.
                string formHtml = HousePostWebPage.GetFormHtmlByIndex(content, 2);
                this.curPage = HousePostWebPage.Create(formHtml);
                curPage.SetValue("username", CurrentSiteUser.UserName);
                curPage.SetValue("password", CurrentSiteUser.Password);

                string url = curPage.Form.GetAttributeString("action", string.Empty);
                // The action may be relative, so it is resolved against the home page it came
                // from.
                url = GetContextUrl(loginUrl, url);

                // Redirects are off so the redirect target can be checked as a success sign. They
                // are turned back on before any other request.
                PostHelper.BrowseModel.Redirect = false;
                PostHelper.PostForm(url, loginUrl, curPage, null, ref content);
                PostHelper.BrowseModel.Redirect = true;
                // A null URL means the request failed, so processing moves on without an error
                // message.
                if (PostHelper.Url != null)
                {
                    url = PostHelper.Url;
                    // Either the success phrase in the body or a member-centre page in
                    // PostHelper.Url counts as a logged-in session.
                    if (content.Contains("登录成功")
                        || PostHelper.Url.Contains("mycenter.asp"))
                    {
                        // The sign-in runs before LoginCallback, so its requests finish before the
                        // caller learns the login worked.
                        AddSignin();
                        LoginCallback(true, string.Empty);
                    }
                    else
                    {
                        // The failure text comes from the same probe chain used for posting
                        // errors, with "LoginProc:" tagging any log entry.
                        string error = GetErrorMessage(content, "LoginProc:");
                        LoginCallback(false, error);
                    }
                }
                else
                {
                    DoNext();
                }
            }
            else
            {
                DoNext();
            }
        }

        public override bool CheckLogin()
        {
            // Uses the sale form and the same label that PostHouseData checks before filling a
            // form.
            return base.CheckLogin(this.sellUrl, "标题：");
        }

        protected override void RefreshHouseData()
        {
            // The bulk reply is not read, so refresh always reports success with an empty URL and
            // ID.
            SetHouseStatus("repub");
            ItemPostStop(HousePostStatus.Create(true, string.Empty, string.Empty));
        }

        /// <summary>
        /// Runs a bulk action ("repub" or "del") on the management list for this listing's
        /// category, posting only this listing's checkbox.
        /// </summary>
        private void SetHouseStatus(string action)
        {
            string type = null;
            // Same category order as in PostHouseData: "other" listings first, then shops and
            // apartments, then sale, with rent as the rest.
            if (CurrentHouseData.IsOtherHouse)
            {
                type = "factory";
            }
            else if (CurrentHouseData.SubType == HouseDataSubType.Shop
                || CurrentHouseData.SubType == HouseDataSubType.Apartment)
            {
                type = "dianpu";
            }
            else if (CurrentHouseData.DataType == HouseDataType.SecondHandHouse)
            {
                type = "sell";
            }
            else
            {
                type = "rent";
            }

            // For example, "repub" on a sale listing gives a query of actiongo=repub, action=sell
            // and an empty page value.
            string url = "http://www.0579tf.com/myhouse.asp?actiongo=" + action + "&action=" + type + "&page=";
            // A fresh page carries only the chkNo field, so the bulk action names just this
            // listing's remote ID.
            HousePostWebPage page = new HousePostWebPage();
            page.SetValue("chkNo", CurDataRefId);

            string content = null;
            // The reply is left in content and not checked.
            PostHelper.PostForm(url, url, page, null, ref content);
        }

        /// <summary>
        /// Always reports success, because the reply to the delete post is never checked.
        /// </summary>
        protected override bool RemoteDeleteHouseData()
        {
            SetHouseStatus("del");
            return true;
        }

        protected override void DeleteHouseData()
        {
            // The result is ignored, and deletion always stops the item as a success with no URL
            // or ID.
            RemoteDeleteHouseData();
            ItemPostStop(HousePostStatus.Create(true, string.Empty, string.Empty));
        }

        protected override void PostHouseData()
        {
            string html = null;
            // Shared-listing checks come first. For example, an apartment for sale goes to the
            // shop form, not the sale form, because the shop/apartment test precedes the sale
            // test.
            if (CurrentHouseData.IsOtherHouse)
            {
                CurUrl = storeUrl;
            }
            else if (CurrentHouseData.SubType == HouseDataSubType.Shop
                || CurrentHouseData.SubType == HouseDataSubType.Apartment)
            {
                CurUrl = shopUrl;
            }
            else if (CurrentHouseData.DataType == HouseDataType.SecondHandHouse)
            {
                CurUrl = sellUrl;
            }
            else
            {
                CurUrl = rentUrl;
            }

            // CurUrl is sent both as the address and as the referer.
            html = PostHelper.DownloadString(CurUrl, CurUrl);
            // "标题：" appears only on the form for a logged-in user. Any other page is handled as an
            // error.
            if (html.Contains("标题："))
            {
                // The post form is taken to be the third form (index 2), the same index used for
                // the login and sign-in forms.
                string formHtml = HousePostWebPage.GetFormHtmlByIndex(html, 2);
                curPage = HousePostWebPage.Create(formHtml);

                List<HtmlElement> rows = curPage.Form.GetElementsByTagName("tr");
                foreach (HtmlElement item in rows)
                {
                    string rowText = item.Text.Replace("　", string.Empty);
                    // Each row is handled by the first label in this chain that its text contains.
                    // A row matching two labels only gets the earlier one, so the order of the
                    // tests matters.
                    if (rowText.Contains("类型："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        string text = string.Empty;
                        // Wanted listings pick the "wanted" radio. Other sales pick "sell", and
                        // other rentals pick whole or shared by RentType.
                        if (CurrentHouseData.DataType == HouseDataType.SecondHandHouse)
                        {
                            if (CurrentHouseData.SubType == HouseDataSubType.Qiugou)
                            {
                                text = "求购";
                            }
                            else
                            {
                                text = "出售";
                            }
                        }
                        else
                        {
                            if (CurrentHouseData.SubType == HouseDataSubType.Qiugou)
                            {
                                text = "求租";
                            }
                            else if (CurrentHouseData.RentData.RentType == RentType.ZhengZuHouse)
                            {
                                text = "出租";
                            }
                            else
                            {
                                text = "合租";
                            }
                        }

                        // Radio buttons are picked by the text that follows them: buy/sell for
                        // sale, and want/whole/shared for rent.
                        curPage.SelectRadioByNextText(list[0], text, 0);
                    }
                    else if (rowText.Contains("房型：") && item.GetElementsByTagName("select").Count < 5)
                    {
                        // Factory and other listings use radio buttons for the type here, while
                        // homes use a drop-down. The room-count row (five drop-downs) goes below.
                        if (CurrentHouseData.IsOtherHouse)
                        {
                            List<HtmlElement> list = item.GetElementsByTagName("input");
                            curPage.SelectRadioByNextText(list[0], CurrentHouseData.SubTypeName, 0);
                        }
                        else
                        {
                            List<HtmlElement> list = item.GetElementsByTagName("select");
                            curPage.SetSelectByText(list[0], CurrentHouseData.SubTypeName, 1);
                        }
                    }
                    else if (rowText.Contains("房型："))
                    {
                        // The room-count row: rooms, halls, kitchens, toilets, balconies.
                        List<HtmlElement> list = item.GetElementsByTagName("select");
                        HouseType ty = CurrentHouseData.HouseType;
                        // Counts are matched as option text, so a listing with 3 rooms selects the
                        // option reading "3".
                        curPage.SetSelectByText(list[0], ty.RoomCount.ToString(), 0);
                        curPage.SetSelectByText(list[1], ty.OfficeCount.ToString(), 0);
                        curPage.SetSelectByText(list[2], ty.CookroomCount.ToString(), 0);
                        curPage.SetSelectByText(list[3], ty.ToiletCount.ToString(), 0);
                        curPage.SetSelectByText(list[4], ty.BalconyCount.ToString(), 0);
                    }
                    else if (rowText.Contains("房源标题："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(list[0], CurrentHouseData.Title);
                    }
                    else if (rowText.Contains("区域："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("select");
                        // The region drop-down is matched to CommName, while the community row
                        // below uses AreaName for both its text box and its drop-down.
                        curPage.SetSelectByText(list[0], CurrentHouseData.CommName, 1);
                    }
                    else if (rowText.Contains("房屋产权："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("select");
                        curPage.SetSelectByText(list[0], CurrentHouseData.Privilege, 1);
                    }
                    else if (rowText.Contains("小区名称："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(list[0], CurrentHouseData.AreaName);
                        // The same AreaName is also chosen in the row's drop-down, so both the
                        // typed name and the listed one are set.
                        list = item.GetElementsByTagName("select");
                        curPage.SetSelectByText(list[0], CurrentHouseData.AreaName, 0);
                    }
                    else if (rowText.Contains("地址："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(list[0], CurrentHouseData.Address);
                    }
                    else if (rowText.Contains("楼层："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        // The first input receives ProFloor and the second FloorNum, both as plain
                        // integers.
                        curPage.SetFieldValue(list[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                        curPage.SetFieldValue(list[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                    }
                    else if (rowText.Contains("性别要求："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SelectRadioByNextText(list[0], CurrentHouseData.RentData.Restrict, 0);
                    }
                    else if (rowText.Contains("价格："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(list[0], CurrentHouseData.Price.ToString());
                        list = item.GetElementsByTagName("select");
                        // The price unit follows the listing type. A sale price of 120 is sent
                        // with "万元", while a rental price is sent with "元/月".
                        string text = CurrentHouseData.DataType == HouseDataType.SecondHandHouse ? "万元" : "元/月";
                        curPage.SetSelectByText(list[0], text, 1);
                    }
                    else if (rowText.Contains("房龄："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(list[0], CurrentHouseData.HouseAge.ToString());
                    }
                    else if (rowText.Contains("租金："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(list[0], CurrentHouseData.Price.ToString());
                        list = item.GetElementsByTagName("select");
                        // This row is only for rent, so the unit is always set to per month.
                        curPage.SetSelectByText(list[0], "元/月", 1);
                    }
                    else if (rowText.Contains("朝向："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("select");
                        curPage.SetSelectByText(list[0], CurrentHouseData.ShortHouseOri, 1);
                    }
                    else if (rowText.Contains("面积："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SetFieldValue(list[0], CurrentHouseData.BuildArea.ToString());
                    }
                    else if (rowText.Contains("付租方式："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("select");
                        // The payment text comes from To58String, matched against this drop-down's
                        // options.
                        curPage.SetSelectByText(list[0], CurrentHouseData.RentData.Payment.To58String(), 2);
                    }
                    else if (rowText.Contains("装修程度："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        curPage.SelectRadioByNextText(list[0], CurrentHouseData.ShortGanjiFitmentType, 1);
                    }
                    else if (rowText.Contains("基本设施："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("input");
                        // All facilities go into the first input of the row as one string.
                        curPage.SetFieldValue(list[0], CurrentHouseData.RentData.HouseHaveString);
                    }
                    else if (rowText.Contains("详细介绍："))
                    {
                        List<HtmlElement> list = item.GetElementsByTagName("textarea");
                        // Turns <br> and <p> into line breaks and drops </p>, then strips the
                        // remaining markup, since the textarea takes plain text.
                        Regex reg = new Regex(@"<br>|<p>", RegexOptions.IgnoreCase);
                        // For example, "a<br>b<p>c</p>" becomes "a\r\nb\r\nc" after these two
                        // replacements. GetInnerText and Trim then give the final text.
                        string content = reg.Replace(CurrentHouseData.Content, "\r\n");
                        reg = new Regex(@"</p>", RegexOptions.IgnoreCase);
                        content = reg.Replace(content, string.Empty);
                        content = HouseHelper.Instance.GetInnerText(content).Trim();
                        curPage.SetFieldValue(list[0], content);
                    }
                }

                List<HouseImage> images = CurrentHouseData.AllImages;
                // Only the first image is uploaded, and its reply is not read or added to the
                // form.
                if (images.Count > 0)
                {
                    string postImgUrl = "http://www.0579tf.com/uppicsave.asp";
                    HouseImage img = images[0];
                    Dictionary<string, string> valuePara = new Dictionary<string, string>();
                    // These fields go with the file part to the upload endpoint, and the referer
                    // is the form page.
                    valuePara["Submit"] = "上传";
                    valuePara["filepath"] = "/upload";
                    valuePara["file"] = System.IO.Path.GetFileName(img.LocalImage);
                    string content = UploadImage(img, valuePara, null, postImgUrl, CurUrl, "file", @"image/jpeg");
                }

                // Contact fields are set by field name after the row loop rather than matched by
                // label.
                curPage.SetValue("myname", DisplayName);
                curPage.SetValue("mymobile", MobileNo);
                // The mobile number fills both the mobile and the phone fields.
                curPage.SetValue("mytel", MobileNo);
                string actionUrl = GetContextUrl(CurUrl, curPage.Form.GetAttributeString("action", string.Empty));
                // The reply replaces html, which is then tested for the success phrase.
                PostHelper.PostForm(actionUrl, CurUrl, curPage, null, ref html);
                // Any reply without the success phrase goes through GetErrorMessage and PostNext
                // rather than stopping the item.
                if (html.Contains("发布成功"))
                {
                    string houseId = null;
                    string dataUrl = null;
                    string manUrl = null;
                    // The management list is chosen with the same category order as the form, so
                    // the new listing is looked for in the list it was posted to.
                    if (CurrentHouseData.IsOtherHouse)
                    {
                        manUrl = storeManUrl;
                    }
                    else if (CurrentHouseData.SubType == HouseDataSubType.Shop
                        || CurrentHouseData.SubType == HouseDataSubType.Apartment)
                    {
                        manUrl = shopManUrl;
                    }
                    else if (CurrentHouseData.DataType == HouseDataType.SecondHandHouse)
                    {
                        manUrl = sellManUrl;
                    }
                    else
                    {
                        manUrl = rentManUrl;
                    }

                    // The list is downloaded fresh after the post, so the new listing should
                    // already appear on it.
                    html = PostHelper.DownloadString(manUrl);
                    HtmlDocument doc = HtmlDocument.Create(html);
                    // The newest listing is taken as the first link shaped like "-123.html" on the
                    // management list, which gives ID "123".
                    Regex reg = new Regex(@"\-\d{1,12}\.html");
                    foreach (HtmlElement item in doc.GetElementsByTagName("a"))
                    {
                        string href = item.GetAttributeString("href", string.Empty);
                        if (reg.IsMatch(href))
                        {
                            houseId = HouseIdHelper.Substring(href, '-', '.');
                            // The link is resolved against CurUrl, the form page, to give an
                            // absolute listing address.
                            dataUrl = GetContextUrl(CurUrl, href);
                            break;
                        }
                    }

                    // dataUrl and houseId stay null when no matching link is found, but the post
                    // still counts as successful.
                    ItemPostStop(HousePostStatus.Create(true, dataUrl, houseId));
                }
                else
                {
                    // "PostHouseData 2:" marks a rejected submission in the log, as opposed to a
                    // form page that could not be loaded.
                    string error = GetErrorMessage(html, "PostHouseData 2:");
                    PostNext(error);
                }
            }
            else
            {
                // A missing form label usually means the page is not the form at all, for example
                // a login prompt. Its message is probed the same way.
                string error = GetErrorMessage(html, "PostHouseData:");
                PostNext(error);
            }
        }
    }
}
