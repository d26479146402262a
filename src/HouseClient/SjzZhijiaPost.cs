/*
 * Posts a house listing to a property website by driving its HTML login, listing and picture forms
 * through the shared PostHelper. LoginProc fills and submits the login form, copies the returned
 * cookies to the site's parent domain and reports through LoginCallback. PostHouseData then loads
 * the form for the listing kind given by GetZhijiaType and hands it to GetAreaInfo or
 * GetShopAreaInfo, which resolve district, community and business-circle ids, call FillForm and
 * then invoke PostInfo. PostInfo submits the form, reads the new house id from the final URL and
 * moves on to UploadImage, which uploads every image, adds the returned values as form fields and
 * submits once more before ItemPostStop. curPage, CurUrl and houseId carry the page, referer and
 * id between these steps, so the steps must run in this order, and the static helpers also serve
 * other HousePostBase subclasses through a runtime type check.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Openlab.Utils.Html;
using System.Text.RegularExpressions;
using System.Net;
using Gipmis.Client.Utils;
using System.Collections;
using System.IO;

namespace HouseClient
{
    /// <summary>
    /// 石家庄置家发布
    /// </summary>
    public class SjzZhijiaPost : HousePostBase
    {
        /// <summary>
        /// Address of the login page; LoginProc also uses it as the referer and as the base for
        /// resolving relative URLs found on that page.
        /// </summary>
        string loginUrl = "http://passport.zhijia.com/login/index";
        string Tag = "SjzZhijiaPost.";
        /// <summary>
        /// Page model shared by the login, listing and picture steps; each step replaces it with
        /// the page it has just loaded, and later steps read the fields the earlier ones filled.
        /// </summary>
        HousePostWebPage curPage = null;
        /// <summary>
        /// Root that the agent paths in PostHouseData and LoginProc are appended to.
        /// </summary>
        string baseUrl = "http://my.zhijia.com/";
        /// <summary>
        /// Listing form that CheckLogin loads to test whether the session can post.
        /// </summary>
        string sellUrl = "http://my.zhijia.com/agent/post/sell";

        /// <summary>
        /// The base class receives UTF-8 as the page encoding.
        /// </summary>
        public SjzZhijiaPost()
            : base(Encoding.GetEncoding("utf-8"))
        {
        }

        /// <summary>
        /// Logs in in one pass and always finishes through LoginCallback or DoNext; DoNext is taken
        /// when the login page or the response URL cannot be read.
        /// </summary>
        protected override void LoginProc()
        {
            string body = PostHelper.DownloadString(loginUrl);
            if (!string.IsNullOrEmpty(body))
            {
                curPage = HousePostWebPage.Create(body);

                // Login inputs are found by the visible text of their enclosing li rather than by
                // name, and the first input inside a matching li receives the value.
                foreach (HtmlElement item in curPage.Form.GetElementsByTagName("li"))
                {
                    string text = item.Text;
                    if (!string.IsNullOrEmpty(text))
                    {
                        // Removing ordinary and non-breaking spaces lets the label test succeed
                        // however the HTML pads the text.
                        text = text.Replace(" ", "").Replace("\u00A0", "");
                        if (text.Contains("用户名"))
                        {
                            List<HtmlElement> inps = item.GetElementsByTagName("input");
                            if (inps.Count > 0)
                            {
                                curPage.SetFieldValue(inps[0], this.CurrentSiteUser.UserName);
                            }
                        }
                        else if (text.Contains("密码"))
                        {
                            List<HtmlElement> inps = item.GetElementsByTagName("input");
                            if (inps.Count > 0)
                            {
                                curPage.SetFieldValue(inps[0], this.CurrentSiteUser.Password);
                            }
                        }
                    }
                }

                // The same credentials are also set by field name, which covers forms whose li
                // labels do not match; this runs after the label pass.
                curPage.SetValue("username", this.CurrentSiteUser.UserName);
                curPage.SetValue("password", this.CurrentSiteUser.Password);
                // This local shadows the field of the same name; this.loginUrl still means the
                // login page, and a relative form action is resolved against it.
                string loginUrl = curPage.Form.GetAttributeString("action", string.Empty);
                loginUrl = HousePostBase.GetContextUrl(this.loginUrl, loginUrl);

                // Redirects are turned off for the post so the Set-Cookie headers of the login
                // response itself can be read below, then turned back on for every later request.
                PostHelper.BrowseModel.Redirect = false;
                PostHelper.PostForm(loginUrl, this.loginUrl, curPage, null, out body);
                PostHelper.BrowseModel.Redirect = true;
                if (PostHelper.Url != null)
                {
                    string url = PostHelper.Url;
                    // Success is inferred from the final URL or from markers in the body; any of
                    // the three is enough.
                    if (url.Contains("my/personal") || body.Contains("/agent") || body.Contains("登录成功"))
                    {
                        // Each cookie from the login response is re-scoped to the parent domain so
                        // it is also sent to the other subdomains the later steps call.
                        foreach (Cookie item in PostHelper.GetCookiesFromReponseHead(PostHelper.BrowseModel.Response.Headers["Set-Cookie"], PostHelper.BrowseModel.Response.ResponseUri.Host))
                        {
                            item.Domain = ".zhijia.com";
                            PostHelper.SetCookie(item);
                        }

                        HtmlDocument doc = HtmlDocument.Create(body);
                        // Every script referenced by the login response is requested with the
                        // login page as referer; the downloaded content is discarded.
                        foreach (HtmlElement item in doc.GetElementsByTagName("script"))
                        {
                            string src = item.GetAttributeString("src", string.Empty);
                            PostHelper.DownloadString(HousePostBase.GetContextUrl(this.loginUrl, src), this.loginUrl);
                        }

                        // Loads the agent page with the login page as referer before reporting
                        // success.
                        body = PostHelper.DownloadString(HousePostBase.GetContextUrl(this.baseUrl, "/agent/"), this.loginUrl);
                        if (string.IsNullOrEmpty(body) || (!body.Contains("经纪人会员") && !body.Contains("管理出售")))
                        {
                            LoginCallback(true, string.Empty);
                        }else
                            LoginCallback(true, string.Empty);

                    }
                    else
                    {
                        // The error message is the text of the first li with the ptErr class, with
                        // line breaks and spaces removed; it stays empty when no such li exists.
                        string err = string.Empty;
                        HtmlDocument doc = HtmlDocument.Create(body);
                        foreach (HtmlElement item in doc.GetElementsByTagName("li"))
                        {
                            if (CrawlHelper.ContainsString(item.CssClass, "ptErr"))
                            {
                                err = CrawlHelper.ClearStrings(item.Text, "\r\n", " ");
                                break;
                            }
                        }
                        LogManager.Error(Tag + "LoginProc:" + body);
                        LoginCallback(false, err);
                    }
                }
                else
                    DoNext();
            }
            else
                DoNext();
        }

        /// <summary>
        /// 检测用户是否可发帖
        /// </summary>
        /// <returns></returns>
        public override bool CheckLogin()
        {
            // The base check loads sellUrl and looks for the title label that marks the listing
            // form.
            return base.CheckLogin(sellUrl, "标题：");
        }
        /// <summary>
        /// 置家是否自动登陆
        /// </summary>
        private bool _isAutoLogin = false;
        protected override void PostHouseData()
        {
            // For example, an office for rent gives "officerent", so the form is loaded from
            // baseUrl plus "agent/post/officerent".
            string typeName = GetZhijiaType(CurrentHouseData);
            string url = baseUrl + "agent/post/" + typeName;
            string body = PostHelper.DownloadString(url);
            // CurUrl is set before branching because the area lookups, PostInfo and UploadImage
            // use it as referer and as the base for relative URLs.
            CurUrl = url;
            if (!string.IsNullOrEmpty(body))
            {
                // The title label is taken as proof that the listing form came back; the other
                // branches read the reason from the page text.
                if (body.Contains("标题："))
                {
                    curPage = HousePostWebPage.Create(body);
                    // Shops resolve only district and business circle; every other kind first
                    // looks up the community. Both paths fill the form themselves and call
                    // PostInfo only on success.
                    if (CurrentHouseData.SubType == HouseDataSubType.Shop)
                    {
                        GetShopAreaInfo(this, curPage, PostInfo);
                    }
                    else
                        GetAreaInfo(this, curPage, PostInfo, Tag);
                }
                else if (body.Contains("没有开通"))
                {
                    PostNext("没有开通" + CurrentHouseData.SubTypeName + "套餐");
                }
                else if (body.Contains("认证"))
                {
                    PostNext("请登录 置家网 认证您的手机！");
                }
                else
                {
                    LogManager.Error(Tag + "PostHouseData:" + body);
                    // A not-logged-in page triggers one relogin. The flag is set before the
                    // attempt, and nothing in this class sets it back to false, so a second such
                    // page for this instance goes to DoNext instead of looping.
                    if (body.Contains("您还没有登陆！")&&!_isAutoLogin)
                    {
                        _isAutoLogin = true;
                        //清空cookie重新登陆
                        PostHelper.BrowseModel.Cookies = new CookieContainer();
                        // The callback is replaced so a successful relogin resumes PostHouseData
                        // and a failed one ends the item with the login message.
                        LoginCallback = (loaded, msg) =>
                        {
                            if (loaded)
                            {
                                PostHouseData();
                            }
                            else
                                PostNext(msg);
                        };
                        LoginProc();
                    }
                    else
                        DoNext();
                }
            }
            else
                DoNext();
        }

        /// <summary>
        /// 填充房屋数据
        /// </summary>
        /// <param name="curPage"></param>
        /// <param name="CurrentHouseData"></param>
        public static void FillForm(HousePostWebPage curPage, HouseData CurrentHouseData)
        {
            // Each li is matched by its label: the text of its first span, or the whole li text
            // when there is none. An li whose first element child is a textarea is skipped. Labels
            // are tested as substrings in a fixed order, so the shop-type and house-type labels
            // must stay ahead of the bare type label that both of them contain. Inputs are indexed
            // directly, so an li with fewer inputs than a branch expects throws
            // ArgumentOutOfRangeException.
            foreach (HtmlElement li in curPage.Form.GetElementsByTagName("li"))
            {
                string title = null;
                List<HtmlElement> spans = li.GetElementsByTagName("span");
                if (spans.Count > 0)
                {
                    title = spans[0].Text;
                }

                if (string.IsNullOrEmpty(title))
                {
                    title = li.Text;
                }

                if (li.FirstChild != null)
                {
                    HtmlElement child = null;
                    // Text nodes are skipped so that only the first element child decides whether
                    // the li is skipped.
                    HtmlNode node = li.FirstChild;
                    while (node != null)
                    {
                        child = node as HtmlElement;
                        if (child != null)
                        {
                            break;
                        }
                        node = node.Next;
                    }

                    if (child != null && child.Name.ToLower() == "textarea")
                    {
                        continue;
                    }
                }

                if (!string.IsNullOrEmpty(title))
                {
                    // Removes ASCII, non-breaking and ideographic (U+3000) spaces so labels match
                    // however they are padded.
                    title = title.Replace(" ", "").Replace("\u00A0", "").Replace("\u3000", "");

                    if (title.Contains("房屋类型："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SelectedRadioByParentText(inputs[0], CurrentHouseData.SubTypeName);
                    }
                    else if (title.Contains("楼层："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        if (CurrentHouseData.SubType == HouseDataSubType.Office)
                        {
                            // Offices choose a band from floor over total floors: floor 12 of 30
                            // gives 0.4, which picks the middle band, and 25 of 30 gives about
                            // 0.83, the high band. With zero total floors the float division gives
                            // Infinity (high band) or, for 0 of 0, NaN, which fails both tests and
                            // picks the low band.
                            float scale = (float)CurrentHouseData.HouseFloor.ProFloor / (float)CurrentHouseData.HouseFloor.FloorNum;
                            string setVal = null;
                            if (scale >= 0.66)
                            {
                                setVal = "高区";
                            }
                            else if (scale >= 0.33)
                            {
                                setVal = "中区";
                            }
                            else
                            {
                                setVal = "低区";
                            }

                            curPage.SelectRadioByNextText(inputs[0], setVal, 1);
                        }
                        else if (CurrentHouseData.SubType == HouseDataSubType.Shop)
                        {
                            // On the shop form the floor number and total floors sit at the fourth
                            // and fifth inputs of this li, after the radio group.
                            curPage.SelectRadioByNextText(inputs[0], "多层", 1);
                            curPage.SetFieldValue(inputs[3], CurrentHouseData.HouseFloor.ProFloor.ToString());
                            curPage.SetFieldValue(inputs[4], CurrentHouseData.HouseFloor.FloorNum.ToString());
                        }
                        else
                        {
                            // Other kinds use the first two inputs for floor and total floors.
                            curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                            curPage.SetFieldValue(inputs[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                        }
                    }
                    else if (title.Contains("面积："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.BuildArea.ToString());
                    }
                    else if (title.Contains("出租方式："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SelectRadioByNextText(inputs[0], CurrentHouseData.RentData.RentTypeString);
                    }
                    else if (title.Contains("地址："))
                    {
                        curPage.SetValue("txtCommunityAddress", CurrentHouseData.Address);
                    }
                    else if (title.Contains("户型："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseType.RoomCount.ToString());
                        curPage.SetFieldValue(inputs[1], CurrentHouseData.HouseType.OfficeCount.ToString());
                        curPage.SetFieldValue(inputs[2], CurrentHouseData.HouseType.ToiletCount.ToString());
                        // Some forms add a fourth input to the layout row, and it receives the
                        // building area.
                        if (inputs.Count > 3)
                        {
                            curPage.SetFieldValue(inputs[3], CurrentHouseData.BuildArea.ToString());
                        }
                    }
                    else if (title.Contains("价格：") || title.Contains("租金："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.Price.ToString());
                    }
                    else if (title.Contains("物业名称："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        // An empty property company falls back to the community name.
                        curPage.SetFieldValue(inputs[0], string.IsNullOrEmpty(CurrentHouseData.PropCompany)
                            ? CurrentHouseData.AreaName : CurrentHouseData.PropCompany);
                    }
                    else if (title.Contains("物业管理费："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.PropFee.ToString());
                    }
                    else if (title.Contains("装修："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SelectedRadioByParentText(inputs[0], CurrentHouseData.ShortFitmentType, 1);
                    }
                    else if (title.Contains("朝向："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SelectedRadioByParentText(inputs[0], CurrentHouseData.ShortHouseOri, 1);
                    }
                    else if (title.Contains("推荐行业："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SelectedCheckboxByNextText(inputs[0], CurrentHouseData.ShopData.AimOperastion, false);
                    }
                    else if (title.Contains("年代："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseAge.ToString());
                    }
                    else if (title.Contains("物业配套："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SelectedCheckboxByNextText(inputs[1], CurrentHouseData.VillaData.HaveList, false);
                    }
                    else if (title.Contains("配套设施："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SelectedCheckboxByParentText(inputs[0], CurrentHouseData.RentData.HouseHave);
                        if (CurrentHouseData.SubType == HouseDataSubType.Office)
                        {
                            curPage.SelectedCheckboxByNextText(inputs[1], CurrentHouseData.OfficeData.BaseService, false);
                        }
                        else if (CurrentHouseData.SubType == HouseDataSubType.Shop)
                        {
                            curPage.SelectedCheckboxByNextText(inputs[1], CurrentHouseData.ShopData.BaseService, false);
                        }
                        else if (CurrentHouseData.SubType == HouseDataSubType.Villa)
                        {
                            curPage.SelectedCheckboxByNextText(inputs[1], CurrentHouseData.VillaData.HaveList, false);
                        }
                    }
                    else if (title.Contains("商铺类型："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SelectedRadioByParentText(inputs[0], CurrentHouseData.ShopData.Type);
                    }
                    else if (title.Contains("类型："))
                    {
                        List<HtmlElement> selects = li.GetElementsByTagName("select");
                        if (CurrentHouseData.SubType == HouseDataSubType.Shop)
                        {
                            curPage.SetSelectByText(selects[0], CurrentHouseData.ShopData.Type);
                            curPage.SetSelectByText(selects[1], "营业中", 1);
                            curPage.SetSelectByText(selects[2], CurrentHouseData.ShopData.ShopType, 1);
                        }
                        else
                        {
                            curPage.SetSelectByText(selects[0], CurrentHouseData.SubTypeName);
                            curPage.SetSelectByText(selects[1], CurrentHouseData.ShortGanjiFitmentType);
                            curPage.SetSelectByText(selects[2], CurrentHouseData.ShortHouseOri);
                        }
                    }
                    else if (title.Contains("房源特色："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        List<string> texts = null;
                        if(string.IsNullOrEmpty(CurrentHouseData.Traffic))
                        {
                            // Without traffic text two fixed tags are used. Otherwise the text is
                            // split on commas and cut to its first four parts, so "a,b,c,d,e"
                            // gives four tags; each tag is added as a separate "tagtext[]" field.
                            texts = new List<string>("交通便利,成熟商圈".Split(',')); 
                        }
                        else
                        {
                            texts = new List<string>(CurrentHouseData.Traffic.Split(','));
                            if (texts.Count > 4)
                            {
                                texts = texts.GetRange(0, 4);
                            }
                        }
                        foreach (string text in texts)
                        {
                            curPage.AddField(new TextField("tagtext[]", text));
                        }
                    }
                    else if (title.Contains("产权："))
                    {
                        List<HtmlElement> selects = li.GetElementsByTagName("select");
                        curPage.SetSelectByText(selects[0], CurrentHouseData.PrivilegeYear);
                        curPage.SetSelectByText(selects[1], "商品房");
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseAge.ToString());
                    }
                    else if (title.Contains("标题："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CrawlHelper.SubOrFillString(CurrentHouseData.Title, 4, 30));
                    }
                    else if (title.Contains("描述："))
                    {
                        List<HtmlElement> text = li.GetElementsByTagName("textarea");
                    }
                    else if (title.Contains("是否合租："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        // Shared rent posts "1"; every other rent type posts "2".
                        curPage.SelectedRadioByValue(inputs[0], CurrentHouseData.RentData.RentType == RentType.PublicRent ? "1" : "2");
                    }
                    else if (title.Contains("付款方式："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");

                        curPage.SetFieldValue(inputs[0], CurrentHouseData.RentData.Payment.DepositNum.ToString());
                        curPage.SetFieldValue(inputs[1], CurrentHouseData.RentData.Payment.PayNum.ToString());
                    }
                    else if (title.Contains("使用率："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        // The usage rate is always posted as 70.
                        curPage.SetFieldValue(inputs[0], "70");
                    }
                    else if (title.Contains("内部编号："))
                    {
                        List<HtmlElement> inputs = li.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.UserDefineCode);
                    }
                }
            }
            // These are set after the loop for every listing kind; the description comes from
            // Content, since the textarea li is skipped above.
            curPage.SetValue("info", CurrentHouseData.Content);
            curPage.SetValue("photo", "1");
        }

        /// <summary>
        /// 替换html标签为置家允许的范围
        /// </summary>
        /// <param name="html">原始html</param>
        /// <returns></returns>
        public static string ReplaceHtml(string html)
        {
            // Keeps text as is and keeps only tags whose lowercased text starts with "<" or "</"
            // plus an allowed name; other tags are dropped but their inner text stays. The test is
            // a prefix test, so a tag such as <address> passes because it starts with "<a". Kept
            // tags are written lowercased, attributes included. For example "<P>Hi<BR/></P>"
            // becomes "Hi<br/>".
            string[] allows = new string[] { "div", "br", "font", "span", "table", "td", "tr", "a" };
            // Input with no '<' is returned unchanged without building a copy.
            int index = html.IndexOf('<');
            if (index > -1)
            {
                StringBuilder sb = new StringBuilder(html.Length);
                int next = 0;
                while (true)
                {
                    index = html.IndexOf('<', next);
                    if (index == -1)
                    {
                        sb.Append(html.Substring(next));
                        break;
                    }
                    sb.Append(html.Substring(next, index - next));
                    int end = html.IndexOf('>', index);
                    // A '<' with no closing '>' is copied with the rest of the text, and scanning
                    // stops.
                    if (end == -1)
                    {
                        sb.Append(html.Substring(index));
                        break;
                    }
                    end++;
                    string tag = html.Substring(index, end - index).ToLower();
                    index = end;
                    next = end;
                    foreach (string item in allows)
                    {
                        if (tag.StartsWith("<" + item) || tag.StartsWith("</" + item))
                        {
                            sb.Append(tag);
                            break;
                        }
                    }
                }
                return sb.ToString();
            }
            return html;
        }

        private void PostInfo()
        {
            // The form action is resolved against CurUrl, which is also sent as referer.
            string action = HousePostBase.GetContextUrl(CurUrl, curPage.Form.GetAttributeString("action", string.Empty));
            string body = null;
            PostHelper.PostForm(action, CurUrl, curPage, null, out body);
            if (!string.IsNullOrEmpty(body))
            {
                // Either the success text or the text of the picture step means the listing was
                // created, and the final URL then ends with the new house id: a URL ending
                // "/12345" gives houseId "12345".
                if (body.Contains("发布成功") || body.Contains("室内图"))
                {
                    int index = PostHelper.Url.LastIndexOf('/');
                    houseId = PostHelper.Url.Substring(index + 1);
                    UploadImage();
                }
                else
                {
                    // The failure reason is the trimmed text of the first p element, or the
                    // generic form error when that is empty or missing.
                    HtmlDocument doc = HtmlDocument.Create(body);
                    List<HtmlElement> errors = doc.GetElementsByTagName("p");
                    string err = null;
                    if (errors.Count > 0)
                    {
                        err = errors[0].Text.Trim();
                    }
                    if (string.IsNullOrEmpty(err))
                    {
                        err = StringResource.FormError;
                    }
                    LogManager.Error(Tag + "PostInfo." + body);
                    PostNext(err);
                }
            }
            else
                DoNext();
        }

        /// <summary>
        /// House id from PostInfo; UploadImage uses it in the picture URL, in each upload's form
        /// data and to filter the links on the result page.
        /// </summary>
        string houseId = null;
        /// <summary>
        /// Loads the picture page for this listing, uploads each image in queue order, then submits
        /// the picture form. An empty picture page or one without the upload text ends the item
        /// with a "published but image upload failed" message rather than a failure of the listing.
        /// </summary>
        private void UploadImage()
        {
            Queue<HouseImage> waitImages = HouseHelper.Instance.ListToQueue(CurrentHouseData.AllImages);
            string posttype = GetZhijiaType(CurrentHouseData);
            string uploadUrl = HousePostBase.GetContextUrl(CurUrl, "/agent/picture/" + posttype + "/hid/" + houseId);
            string body = PostHelper.DownloadString(uploadUrl);
            CurUrl = uploadUrl;
            if (!string.IsNullOrEmpty(body) && body.Contains("上传"))
            {
                curPage = HousePostWebPage.Create(body);
                string serverurl = null, url = null;
                CrawlHelper.TrySubString(body, "\"ck\": \"", "\"", out serverurl);
                // The upload endpoint is read from the swfurl value in the page script; every
                // image is posted there.
                CrawlHelper.TrySubString(body, "swfurl:\"", "\"", out url);
                while (waitImages.Count > 0)
                {
                    HouseImage image = waitImages.Dequeue();
                    Dictionary<string, string> postparams = new Dictionary<string, string>();
                    postparams["Filename"] = Path.GetFileName(image.LocalImage);
                    postparams["Upload"] = "Submit Query";
                    string type = null, fieldname = null;
                    // House photos go to the room group, layout drawings to the solo group and
                    // every other image type to the outdoor group, each with its own repeated form
                    // field.
                    if (image.ImageType == HouseImageEnum.House)
                    {
                        type = "room";
                        fieldname = "pic_room[]";
                    }
                    else if (image.ImageType == HouseImageEnum.Layout)
                    {
                        type = "solo";
                        fieldname = "pic_layout[]";
                    }
                    else
                    {
                        type = "outdoor";
                        fieldname = "pic_outside[]";
                    }

                    postparams["type"] = type;

                    postparams["hid"] = houseId;
                    // Any data type other than Sell is sent as rent.
                    postparams["housetype"] = CurrentHouseData.DataType == HouseDataType.Sell ? "sell" : "rent";

                    //减少误判    
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers["User-Agent"] = "Shockwave Flash";

                    body = base.UploadImage(image, postparams, headers, url, CurUrl, type, "application/octet-stream");
                    if (!string.IsNullOrEmpty(body))
                    {
                        try
                        {
                            // A response that is not a JSON object, or one that lacks an expected
                            // key, throws inside this try; the error is logged with the body and
                            // the loop moves on to the next image.
                            Hashtable state = JSON.JsonDecode(body) as Hashtable;
                            if (state["state"] != null && state["state"].ToString() == "succ")
                            {
                                string imageurl = state["src"].ToString();
                                if (!string.IsNullOrEmpty(imageurl))
                                {
                                    TextField tf = curPage.GetFieldByName("titlepic");
                                    // The first uploaded image becomes the title picture; later
                                    // ones only add to their group field.
                                    if (tf == null || string.IsNullOrEmpty(tf.FieldValue))
                                    {
                                        curPage.SetValue("titlepic", imageurl);
                                    }
                                    string val = state["val"].ToString();
                                    // The returned val is what the picture form submits for the
                                    // image, added as one more repeated field per success.
                                    TextField f = new TextField(fieldname, val);
                                    curPage.AddField(f);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogManager.Error(Tag + "UploadImage:", ex, body);
                        }
                    }
                }

                // The room, solo and outdoor fields are emptied before the final submit; the
                // uploaded images travel in the pic_* fields added above.
                curPage.SetValue("room", string.Empty);
                curPage.SetValue("solo", string.Empty);
                curPage.SetValue("outdoor", string.Empty);
                string action = HousePostBase.GetContextUrl(CurUrl, curPage.Form.GetAttributeString("action", string.Empty));
                PostHelper.PostForm(action, curPage, out body);
                if (!string.IsNullOrEmpty(body))
                {
                    if (body.Contains("发布成功"))
                    {
                        HtmlDocument doc = HtmlDocument.Create(body);
                        string gotourl = null;
                        // The link to follow is the first non-empty href that neither ends with
                        // the house id page nor matches reg, so the listing's own detail pages are
                        // passed over; gotourl stays null when no link qualifies.
                        foreach (HtmlElement item in doc.GetElementsByTagName("a"))
                        {
                            string href = item.GetAttributeString("href", string.Empty);
                            if (!string.IsNullOrEmpty(href))
                            {
                                if (!href.EndsWith(houseId + ".html", StringComparison.InvariantCulture)
                                    && !reg.IsMatch(item.GetAttributeString("href", string.Empty)))
                                {
                                    gotourl = href;
                                    break;
                                }
                            }
                        }

                        // The item is reported as posted with the chosen link and the house id.
                        ItemPostStop(HousePostStatus.Create(true, gotourl, houseId));                        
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
        /// <summary>
        /// Matches absolute detail-page links on the site's subdomains, with a numeric page name.
        /// </summary>
        Regex reg = new Regex(@"http://\w{1,}\.zhijia\.com/\w{1,}/detail/\d{1,}\.html");

        /// <summary>
        /// 获取小区信息
        /// </summary>
        /// <param name="post"></param>
        /// <param name="curPage">当前页面数据</param>
        /// <param name="postAction">获取到小区信息后执行的发帖动作</param>
        public static void GetAreaInfo(HousePostBase post, HousePostWebPage curPage, Action postAction, string Tag)
        {
            // Other subclasses use a deeper manage path, and the office kind searches a separate
            // community list.
            string managePath = post is SjzZhijiaPost ? "/agent" : "/my/agent";
            string type = post.CurrentHouseData.SubType == HouseDataSubType.Office ? "office" : "community";
            string url = HousePostBase.GetContextUrl(post.CurUrl, managePath + "/ajax/village?query=" + post.CurrentHouseData.AreaName + "&pn=30&action=" + type + "&type=" + type);
            Dictionary<string, string> header = new Dictionary<string, string>();
            header["x-requested-with"] = "XMLHttpRequest";
            string body = null;
            string getcookie = null;
            // The header marks the request as AJAX, with CurUrl as referer.
            post.PostHelper.DownloadString(url, post.CurUrl, header, out body, out getcookie);
            bool gotArea = false;
            if (!string.IsNullOrEmpty(body))
            {
                string areaName = null;
                // An exact name match wins; otherwise the first community in the results is used,
                // and its name replaces the one the user gave.
                string id = ParseAreaId(body, post.CurrentHouseData, out areaName);
                if (!string.IsNullOrEmpty(id))
                {
                    gotArea = true;
                    // The found community id and name go into the form before FillForm runs, so
                    // FillForm sees them already set.
                    curPage.GetFieldByName("cid").FieldValue = id;
                    curPage.GetFieldByName("communityname").FieldValue = areaName;
                    curPage.SetValue("txtCommunityAddress", post.CurrentHouseData.Address);

                    FillForm(curPage, post.CurrentHouseData);
                    postAction();
                }
            }

            // With no matching community, a new one is created: choose the district from Wymc,
            // look up the business circle and post AddAreaInfo.
            if (!gotArea)
            {
                TextField areaid = curPage.GetFieldByName("areaid");
                curPage.SetSelectByText(areaid.Ele, post.CurrentHouseData.Wymc);

                // When the select was not set, or still holds the placeholder text, the district
                // is treated as unknown and the item ends.
                if (string.IsNullOrEmpty(areaid.FieldValue) || areaid.FieldValue == "选择区域")
                {
                    post.PostNext("您所填写的 [" + post.CurrentHouseData.Wymc + "] 区域不存在，请确认是否正确");
                }
                else
                {
                    // This class asks for circles without the in_ajax flag; other subclasses add
                    // it and use their own manage path.
                    url = post is SjzZhijiaPost ?
                        HousePostBase.GetContextUrl(post.CurUrl, "/agent/ajax/circle?areaid=" + areaid.FieldValue) :
                        HousePostBase.GetContextUrl(post.CurUrl, managePath + "/ajax/circle?areaid=" + areaid.FieldValue + "&in_ajax=1");
                    post.PostHelper.DownloadString(url, post.CurUrl, header, out body, out getcookie);

                    if (body != null)
                    {
                        string circleid = null;
                        // An empty response means the district has no circles; the placeholder
                        // text is then sent as the circle id and the lookup counts as found.
                        if (body == string.Empty)
                        {
                            circleid = "选择所在商圈";
                            gotArea = true;
                        }
                        else
                        {
                            gotArea = ParseZhijiaPlaceInfo(body, out circleid, post.CurrentHouseData);
                            if (!gotArea)
                            {
                                post.PostNext("地段 [" + post.CurrentHouseData.CommName + "]，未找到，请确认填写是否正确");
                            }
                        }

                        if (gotArea)
                        {                        
                            type = "addcommunity";                          
                            string managetype = post.CurrentHouseData.SubType == HouseDataSubType.Office ? "office" : "community";
                            url = HousePostBase.GetContextUrl(post.CurUrl, managePath + "/ajax/" + type);
                            // Office listings add the community with the office operate value;
                            // every other kind uses community.
                            body = AddAreaInfo(post.CurrentHouseData, areaid, circleid, url, post.PostHelper, header, post.CurUrl, managetype);

                            if (!string.IsNullOrEmpty(body))
                            {
                                // Success is detected by the "succ" substring; the body is then
                                // decoded as JSON to read the new community id, which is written
                                // to the form along with name, circle and address.
                                if (body.Contains("succ"))
                                {
                                    Hashtable result = JSON.JsonDecode(body) as Hashtable;
                                    curPage.GetFieldByName("cid").FieldValue = result["cid"].ToString();
                                    curPage.GetFieldByName("communityname").FieldValue = post.CurrentHouseData.AreaName;
                                    curPage.GetFieldByName("circleid").FieldValue = circleid;
                                    curPage.GetFieldByName("txtCommunityAddress").FieldValue = post.CurrentHouseData.Address;

                                    FillForm(curPage, post.CurrentHouseData);
                                    postAction();
                                }
                                else
                                {
                                    LogManager.Error(Tag + "GetAreaInfo:" + body);
                                    // On failure the reason is read from the alert key of the JSON
                                    // reply.
                                    Hashtable result = JSON.JsonDecode(body) as Hashtable;
                                    string err = result["alert"].ToString();
                                    post.PostNext(err);
                                }
                            }
                            else
                            {
                                post.PostNext("添加小区失败，请联系客服人员，谢谢");
                            }
                        }
                    }
                    else
                    {
                        post.PostNext("地段获取失败，请联系客服人员，谢谢");
                    }
                }
            }
        }

        /// <summary>
        /// Shops and offices get their own prefixes and every other sub type uses the plain form: a
        /// shop for rent gives "shoprent", a villa for sale gives "sell". Any data type other than
        /// Sell counts as rent.
        /// </summary>
        public static string GetZhijiaType(HouseData data)
        {
            if (data.SubType == HouseDataSubType.Shop)
            {
                return (data.DataType == HouseDataType.Sell ? "shopsell" : "shoprent");
            }
            if (data.SubType == HouseDataSubType.Office)
            {
                return data.DataType == HouseDataType.Sell ? "officesell" : "officerent";
            }
            return (data.DataType == HouseDataType.Sell ? "sell" : "rent");
        }

        /// <summary>
        /// 获取商铺小区信息
        /// </summary>
        /// <param name="post"></param>
        /// <param name="curPage">当前页面数据</param>
        /// <param name="postAction">获取到小区信息后执行的发帖动作</param>
        public static void GetShopAreaInfo(HousePostBase post, HousePostWebPage curPage, Action postAction)
        {
            // Shops skip the community search: only the district select and the business-circle
            // list are resolved before FillForm and postAction run.
            Dictionary<string, string> header = new Dictionary<string, string>();
            header["x-requested-with"] = "XMLHttpRequest";
            TextField areaid = curPage.GetFieldByName("areaid");
            curPage.SetSelectByText(areaid.Ele, post.CurrentHouseData.Wymc);

            if (string.IsNullOrEmpty(areaid.FieldValue) || areaid.FieldValue == "选择区域")
            {
                post.PostNext("您所填写的 [" + post.CurrentHouseData.Wymc + "] 区域不存在，请确认是否正确");
            }
            else
            {
                string managePath = post is SjzZhijiaPost ? "/agent" : "/my/agent";
                string url = HousePostBase.GetContextUrl(post.CurUrl, managePath + "/ajax/place?pid=" + areaid.FieldValue + "&in_ajax=1");
                string body = null;
                string getcookie = null;
                bool gotArea = false;
                post.PostHelper.DownloadString(url, post.CurUrl, header, out body, out getcookie);

                if (body != null)
                {
                    string circleid = null;
                    if (body == string.Empty)
                    {
                        circleid = "选择所在商圈";
                        gotArea = true;
                    }
                    else
                    {
                        // The circle id is written to the form only when it was parsed from a
                        // non-empty list; in the empty-response case it is not set.
                        gotArea = ParseZhijiaPlaceInfo(body, out circleid, post.CurrentHouseData);
                        if (!gotArea)
                        {
                            post.PostNext("地段 [" + post.CurrentHouseData.CommName + "]，未找到，请确认填写是否正确");
                        }else
                            curPage.SetValue("circleid", circleid);
                    }

                    if (gotArea)
                    {
                        FillForm(curPage, post.CurrentHouseData);
                        postAction();
                    }
                }
                else
                {
                    post.PostNext("地段获取失败，请联系客服人员，谢谢");
                }
            }
        }

        /// <summary>
        /// Expects a JSON array of objects with name and val. An exact match on CommName stops the
        /// scan at once; otherwise the first stored entry whose name passes
        /// CrawlHelper.ContainsString with CommName is used. Duplicate names keep the later val.
        /// The result is true only for a non-empty id other than "0", so an exact match whose val
        /// is "0" still fails.
        /// </summary>
        public static bool ParseZhijiaPlaceInfo(string info, out string circleid, HouseData CurrentHouseData)
        {
            ArrayList zones = JSON.JsonDecode(info) as ArrayList;
            circleid = null;
            Dictionary<string, string> circles = new Dictionary<string, string>();
            foreach (object item in zones)
            {
                Hashtable circle = item as Hashtable;
                string names = circle["name"].ToString();
                string ids = circle["val"].ToString();
                circles[names] = ids;
                if (names == CurrentHouseData.CommName)
                {
                    circleid = ids;
                    break;
                }
            }

            if (string.IsNullOrEmpty(circleid))
            {
                foreach (KeyValuePair<string, string> item in circles)
                {
                    if (CrawlHelper.ContainsString(item.Key, CurrentHouseData.CommName))
                    {
                        circleid = item.Value;
                        break;
                    }
                }
            }

            return !string.IsNullOrEmpty(circleid) && circleid != "0";
        }

        /// <summary>
        /// Each entry must be "id|name"; an entry without '|' throws IndexOutOfRangeException. An
        /// exact name match is tried first, then the first entry whose name passes
        /// CrawlHelper.ContainsString with CommName. For example, with CommName "B" the entries
        /// "1|A" and "2|B" give circleid "2" and true.
        /// </summary>
        public static bool ParsePlaceInfo(string[] array, out string circleid, HouseData CurrentHouseData)
        {
            circleid = null;
            bool gotArea = false;
            //获取小区信息
            List<string[]> circles = new List<string[]>(array.Length);
            foreach (string item in array)
            {
                string[] infos = item.Split('|');
                circles.Add(infos);
                if (infos[1] == CurrentHouseData.CommName)
                {
                    circleid = infos[0];
                    gotArea = true;
                    break;
                }
            }

            if (!gotArea)
            {
                foreach (string[] item in circles)
                {
                    if (CrawlHelper.ContainsString(item[1], CurrentHouseData.CommName))
                    {
                        circleid = item[0];
                        gotArea = true;
                        break;
                    }
                }
            }

            return gotArea;
        }

        /// <summary>
        /// Returns the cid of the entry whose name equals AreaName, else the cid of the first
        /// entry; areaName follows the chosen entry. With no usable entries the id is null and
        /// areaName stays AreaName. Items that are not JSON objects are skipped.
        /// </summary>
        public static string ParseAreaId(string body, HouseData CurrentHouseData, out string areaName)
        {
            string id = null;
            areaName = CurrentHouseData.AreaName;
            string tmpbody = null;
            //筛掉可能存在的jsonp
            if (CrawlHelper.TrySubString2(body, "(", ")", out tmpbody))
            {
                body = tmpbody;
            }

            ArrayList areas = JSON.JsonDecode(body) as ArrayList;
            if (areas != null && areas.Count > 0)
            {
                string first = null;
                foreach (object item in areas)
                {
                    Hashtable area = item as Hashtable;
                    if (area != null)
                    {
                        string name = area["name"].ToString();
                        if (string.IsNullOrEmpty(first))
                        {
                            first = area["cid"].ToString();
                            areaName = name;
                        }

                        if (name == CurrentHouseData.AreaName)
                        {
                            id = area["cid"].ToString();
                            areaName = name;
                            break;
                        }
                    }
                }

                if (string.IsNullOrEmpty(id))
                {
                    id = first;
                }
            }

            return id;
        }

        /// <summary>
        /// Builds a new page holding the community fields and posts it to url with the given header
        /// and referer, returning the raw response body, or null when nothing came back.
        /// </summary>
        public static string AddAreaInfo(HouseData CurrentHouseData, TextField areaid, string circleid, string url, HousePostData PostHelper, Dictionary<string, string> header, string CurUrl, string operate)
        {
            string body = null;
            HousePostWebPage curPage = new HousePostWebPage();
            TextField f = new TextField("name", CurrentHouseData.AreaName);
            curPage.AddField(f);
            // The district field is added as the same TextField object taken from the listing
            // page.
            curPage.AddField(areaid);
            curPage.SetValue("communityname", CurrentHouseData.AreaName);
            curPage.SetValue("villagename", CurrentHouseData.AreaName);

            f = new TextField("circleid", circleid);
            curPage.AddField(f);

            f = new TextField("address", CurrentHouseData.Address);
            curPage.AddField(f);
            curPage.SetValue("txtCommunityAddress", CurrentHouseData.Address);
            curPage.SetValue("operate", operate);

            // The encoding is switched to UTF-8 for this one post and the previous value is put
            // back afterwards, so later posts keep the page's encoding.
            Encoding old = PostHelper.HtmEncoding;
            PostHelper.HtmEncoding = Encoding.UTF8;
            PostHelper.PostForm(url, CurUrl, curPage, header, out body);
            PostHelper.HtmEncoding = old;
            return body;
        }
    }
}
