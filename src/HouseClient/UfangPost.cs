/*
 * Drives a property-listing website on behalf of the house posting client. It logs in as the
 * current site user, fills the site's sale or rent add-form from the current house record, uploads
 * up to five images and submits the form. It can also delete or refresh an existing listing by its
 * remote id. Login must run first, because it records the sale and rent management page URLs that
 * PostHouseData later downloads to find the new listing's link and id. The curPage field is shared
 * state: each operation replaces it, and the helpers SetFieldValue and ResetFieldValue edit
 * whichever page it holds. Results are reported through the base-class hooks LoginCallback,
 * ItemPostStop and PostNext.
 */
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HouseCommon;

namespace HouseClient
{
    /// <summary>
    /// Site-specific poster that plugs into HousePostBase by overriding its login, login-check,
    /// post, delete and refresh hooks; all form filling goes through the shared curPage.
    /// </summary>
    public class UfangPost : HousePostBase
    {
        /// <summary>
        /// Besides being the login page, this URL is the referer for the login post and the base
        /// against which relative links found after login are resolved.
        /// </summary>
        string loginUrl = "http://esf.ufang.com/login";
        /// <summary>
        /// Prefix for log entries; GetErrorMsg and RemoteDeleteHouseData append their own method
        /// tag to it, giving entries such as "UfangPost.LoginProc:" followed by the page body.
        /// </summary>
        string Tag = "UfangPost.";
        /// <summary>
        /// Form being built or posted; LoginProc, PostHouseData, RemoteDeleteHouseData and
        /// RefreshHouseData each replace it, and SetFieldValue and ResetFieldValue work on whatever
        /// it currently holds.
        /// </summary>
        HousePostWebPage curPage = null;
        string sellUrl = null;
        string rentUrl = null;
        /// <summary>
        /// Set by LoginProc only when the personal-centre page has links whose text is exactly the
        /// sale or rent management label; otherwise both stay null. PostHouseData chooses between
        /// them by DataType after a successful submit.
        /// </summary>
        string mamageSellUrl = null;
        string manageRentUrl = null;
        /// <summary>
        /// Maps a region id to its own table of community id to community name. It is parsed from
        /// the "area =" script object on the add page the first time a post runs, then reused for
        /// every later post by this instance.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> _dictArea = null;
        /// <summary>
        /// Hands UTF-8 to HousePostBase as the encoding for this site.
        /// </summary>
        public UfangPost()
            : base(Encoding.UTF8)
        {
        }
        /// <summary>
        /// Downloads the login page, puts the user name and password into its parsed form and posts
        /// it to the form's action. Success is recognised from marker text in the response. After
        /// success it follows the personal-centre link, records the two management links and
        /// reports true. Each path ends in exactly one LoginCallback call.
        /// </summary>
        protected override void LoginProc()
        {
            string html = PostHelper.DownloadString(loginUrl, loginUrl);
            if (!string.IsNullOrEmpty(html))
            {
                // The whole parsed form is kept, so any other fields the login page defines are
                // posted along with the credentials.
                curPage = HousePostWebPage.Create(html);
                curPage.SetValue("LoginForm[username]", this.CurrentSiteUser.UserName);
                curPage.SetValue("LoginForm[password]", this.CurrentSiteUser.Password);

                // The action may be relative or empty; GetContextUrl resolves it against loginUrl,
                // so an empty action presumably posts back to the login page.
                string url = curPage.Form.GetAttributeString("action", string.Empty);
                url = GetContextUrl(loginUrl, url);
                // html is passed by ref and overwritten with the response body; the login page
                // itself is not needed again.
                PostHelper.PostForm(url, loginUrl, curPage, null, ref html);

                if (!string.IsNullOrEmpty(html))
                {
                    // Login is judged only by the response text: either the success word or the
                    // logout link must appear. Anything else is handed to GetErrorMsg, which
                    // extracts a message and logs the page.
                    if (html.Contains("成功")
                        || html.Contains("退出登录"))
                    {
                        // Fallback path, used when no link text contains the personal-centre
                        // label.
                        string infoUrl = "/agent";
                        HtmlDocument document = HtmlDocument.Create(html);
                        foreach (HtmlElement element in document.GetElementsByTagName("a"))
                        {
                            // A substring match, and the loop stops at the first link that
                            // matches.
                            if (CrawlHelper.ContainsString(element.Text, "个人中心"))
                            {
                                infoUrl = element.GetAttributeString("href", string.Empty);
                                break;
                            }
                        }

                        infoUrl = GetContextUrl(loginUrl, infoUrl);
                        html = PostHelper.DownloadString(infoUrl, infoUrl);

                        document = HtmlDocument.Create(html);
                        foreach (HtmlElement element in document.GetElementsByTagName("a"))
                        {
                            // Exact text equality here, unlike the substring test above. With no
                            // break, the last matching link of each kind wins.
                            if (element.Text == "出售管理")
                            {
                                mamageSellUrl = GetContextUrl(loginUrl, element.GetAttributeString("href", string.Empty));
                            }
                            else if (element.Text == "出租管理")
                            {
                                manageRentUrl = GetContextUrl(loginUrl, element.GetAttributeString("href", string.Empty));
                            }
                        }

                        // The marker check alone decides success; whether the management links
                        // were found does not change the result.
                        LoginCallback.Invoke(true, string.Empty);
                    }
                    else
                    {
                        // GetErrorMsg also writes the whole response to the error log.
                        string errorMsg = GetErrorMsg(html, "LoginProc:");
                        LoginCallback.Invoke(false, errorMsg);
                    }
                }
                else
                {
                    // An empty response to the login post is reported with the same fixed
                    // connectivity message as an empty login page.
                    LoginCallback.Invoke(false, "请确认网络连接是否正确，并且检查服务是否打开");
                }
            }
            else
            {
                // The login page could not be downloaded (empty result), so no form is posted.
                LoginCallback.Invoke(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Extracts a readable error from a failed page, trying three sources in order: the text of
        /// the first div whose class contains errorMessage or tip_error, then a single-quoted
        /// JavaScript alert, then a double-quoted one. It falls back to StringResource.FormError,
        /// so the result is never empty. It logs the full body every time.
        /// </summary>
        string GetErrorMsg(string body, string tag)
        {
            string errorMsg = null;
            HtmlDocument document = HtmlDocument.Create(body);
            foreach (HtmlElement element in document.GetElementsByTagName("div"))
            {
                if (CrawlHelper.ContainsString(element.CssClass, "errorMessage")
                    || CrawlHelper.ContainsString(element.CssClass, "tip_error"))
                {
                    // Trim removes whitespace around the text; a div holding only whitespace
                    // yields an empty message, so the alert searches still run.
                    errorMsg = element.Text.Trim();
                    break;
                }
            }
            if (string.IsNullOrEmpty(errorMsg))
            {
                // Takes the text between "alert('" and the next quote, for example a body
                // containing alert('abc') yields abc.
                CrawlHelper.TrySubString(body, "alert('", "'", ref errorMsg);
            }
            if (string.IsNullOrEmpty(errorMsg))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", ref errorMsg);
            }

            // Logged whether or not a message was found, so every failing page can be examined
            // later.
            LogManager.Error(Tag + tag + body);
            if (string.IsNullOrEmpty(errorMsg))
            {
                errorMsg = StringResource.FormError;
            }
            return errorMsg;
        }


        /// <summary>
        /// Delegates to the base check with the sale add page and its name-field label. This is the
        /// same label PostHouseData uses to recognise the add form, so finding it means the session
        /// can reach that form.
        /// </summary>
        public override bool CheckLogin()
        {
            return base.CheckLogin("http://esf.ufang.com/house/add", "名称：");
        }

        /// <summary>
        /// Office maps to "office", Shop to "shop", and every other subtype to "house".
        /// </summary>
        string GetPostType(HouseDataSubType subType)
        {
            if (subType == HouseDataSubType.Office)
                return "office";
            else if (subType == HouseDataSubType.Shop)
                return "shop";
            return "house";
        }

        /// <summary>
        /// Matches by name suffix so callers need not know the full field name. Only the first
        /// field whose name ends with the suffix is changed; if none matches, nothing happens.
        /// </summary>
        void SetFieldValue(string name, string value)
        {
            foreach (TextField field in curPage.Fields)
            {
                if (field.FieldName.EndsWith(name))
                {
                    field.FieldValue = value;
                    break;
                }
            }
        }

        /// <summary>
        /// Downloads the sale or rent add form, fills each table row from CurrentHouseData by its
        /// label, uploads images into the same form, posts it to the submit URL taken from the page
        /// script, and then reads the new listing's link from a management page. Each outcome ends
        /// in ItemPostStop on success or PostNext with a message on failure.
        /// </summary>
        protected override void PostHouseData()
        {
            string rentString = CurrentHouseData.DataType == HouseDataType.Sale ? string.Empty : "rent";
            string middleString = CurrentHouseData.DataType == HouseDataType.Sale ? "add" : "Add";
            CurUrl = string.Format("http://esf.ufang.com/house/{0}{1}", rentString, middleString);

            // CurUrl also serves as the referer and as the base for the picUpload and submit URLs
            // below.
            string html = PostHelper.DownloadString(CurUrl, CurUrl);
            // The name-field label marks the add form. Any other page, for example when the
            // session has expired, goes to the error branch at the end.
            if (html.Contains("名称："))
            {
                curPage = HousePostWebPage.Create(html);
                string str = null;
                // The script text after " uploadifyInit" up to the first semicolon is split into
                // arguments on single quotes; entries 3 and 4 later supply the timestamp and token
                // for every image upload.
                CrawlHelper.TrySubString(html, " uploadifyInit", ";", ref str);
                string[] parameters = HouseHelper.Instance.ParseJsParam(str, '\'');

                // 小区数据
                if (_dictArea == null)
                {
                    // Created before parsing, so a page whose area script is missing or not a JSON
                    // object leaves an empty, non-null cache that is not parsed again.
                    _dictArea = new Dictionary<string, Dictionary<string, string>>();
                    string areaJson = null;
                    CrawlHelper.TrySubString(html, "area =", ";", ref areaJson);
                    JObject jsonObj = JsonConvert.DeserializeObject(areaJson) as JObject;
                    if (jsonObj != null)
                    {
                        foreach (KeyValuePair<string, JToken> kvp in jsonObj)
                        {
                            string key = kvp.Key;
                            JArray value = kvp.Value as JArray;
                            // Each value is an array of [id, name] pairs, so
                            // {"5":[["12","A"],["13","B"]]} gives _dictArea["5"]["12"] = "A" and
                            // _dictArea["5"]["13"] = "B".
                            _dictArea[key] = new Dictionary<string,string>();
                            foreach( object o in value)
                            {
                                JArray tmpArray = o as JArray;
                                _dictArea[key][tmpArray[0].ToString()] = tmpArray[1].ToString();
                            }
                        }
                    }
                }

                // Each form row is identified by its label text, and its controls are addressed by
                // position within the row. A change to the site's row layout therefore shifts
                // values into the wrong controls rather than failing.
                foreach (HtmlElement tr in curPage.Form.GetElementsByTagName("tr"))
                {
                    string name = null;
                    List<HtmlElement> ths = tr.GetElementsByTagName("th");
                    if (ths.Count > 0)
                    {
                        // The label comes from the row's first th cell, or from the whole row text
                        // when the row has no th.
                        name = ths[0].Text;
                    }
                    else
                    {
                        name = tr.Text;
                    }
                    name = name.Replace(" ", "").Replace("\u00A0", "").Replace("\u3000", "");
                    // Branches are tried in order and the first match wins; most tests match only
                    // a label's tail, so "价：" catches any label ending in it.
                    if (name.Contains("题："))
                    {
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        // The title goes through CrawlHelper.SubString with limit 20, the area
                        // name with 15 and the address with 30.
                        curPage.SetFieldValue(tags[0], CrawlHelper.SubString(CurrentHouseData.Title, 20));
                    }
                    else if (name.Contains("名称："))
                    {
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(tags[0], CrawlHelper.SubString(CurrentHouseData.AreaName, 15));
                    }
                    else if (name.Contains("地址："))
                    {
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(tags[0], CrawlHelper.SubString(CurrentHouseData.Address, 30));
                    }
                    else if (name.Contains("区域："))
                    {
                        // Every link in the region row is a region choice. The first five
                        // characters of each link id are dropped to leave the region id. The first
                        // link is the default, replaced by the first link whose text contains
                        // Wymc.
                        List<HtmlElement> tags = tr.GetElementsByTagName("a");
                        string parentId = null;
                        foreach (HtmlElement e in tags)
                        {
                            string id = e.Id.Substring(5);
                            if (string.IsNullOrEmpty(parentId))
                            {
                                parentId = id;
                            }
                            if (CrawlHelper.ContainsString(e.Text, CurrentHouseData.Wymc))
                            {
                                parentId = id;
                                break;
                            }
                        }

                        Dictionary<string, string> dictCommName = null;
                        // The community id is taken from that region's table: the first entry by
                        // default, or the first whose name contains CommName.
                        _dictArea.TryGetValue(parentId, out dictCommName);
                        string childId = string.Empty;
                        foreach (KeyValuePair<string, string> kvp in dictCommName)
                        {
                            if (string.IsNullOrEmpty(childId))
                            {
                                childId = kvp.Key;
                            }
                            if (CrawlHelper.ContainsString(kvp.Value, CurrentHouseData.CommName))
                            {
                                childId = kvp.Key;
                                break;
                            }
                        }

                        // Both ids go into the fields whose names end with Form[paid] and
                        // Form[aid], via the suffix match in SetFieldValue.
                        SetFieldValue("Form[paid]", parentId);
                        SetFieldValue("Form[aid]", childId);

                    }
                    else if (name.Contains("级别："))
                    {
                        // Only offices fill this row: the first select gets the office type and
                        // the second the property grade.
                        List<HtmlElement> tags = tr.GetElementsByTagName("select");
                        if (CurrentHouseData.SubType == HouseDataSubType.Office)
                        {
                            curPage.SetSelectByText(tags[0], CurrentHouseData.OfficeData.Type, 1);
                            curPage.SetSelectByText(tags[1], CurrentHouseData.OfficeData.PropertyGrade, 1);
                        }
                    }
                    else if (name.Contains("价："))
                    {
                        // The first input receives the price; for offices the second and third
                        // inputs receive ProFloor and FloorNum.
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(tags[0], CurrentHouseData.Price.ToString());
                        if (CurrentHouseData.SubType == HouseDataSubType.Office)
                        {
                            curPage.SetFieldValue(tags[1], CurrentHouseData.HouseFloor.ProFloor.ToString());
                            curPage.SetFieldValue(tags[2], CurrentHouseData.HouseFloor.FloorNum.ToString());
                        }
                    }
                    else if (name.Contains("金："))
                    {
                        // Rent row: the price goes into the first input. For offices and shops, a
                        // radio is chosen starting from the third input by its following text
                        // "元/月", before the payment select is set.
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(tags[0], CurrentHouseData.Price.ToString());
                        if (CurrentHouseData.SubType == HouseDataSubType.Office || CurrentHouseData.SubType == HouseDataSubType.Shop)
                        {
                            curPage.SelectRadioByNextText(tags[2], "元/月", 3);
                            tags = tr.GetElementsByTagName("select");
                            curPage.SetSelectByText(tags[0], CurrentHouseData.RentData.Payment.To58String(), 1);
                        }
                        else
                        {
                            tags = tr.GetElementsByTagName("select");
                            curPage.SetSelectByText(tags[0], CurrentHouseData.RentData.Payment.To58String(), 1);
                        }
                    }
                    else if (name.Contains("年代："))
                    {
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(tags[0], CurrentHouseData.HouseAge.ToString());
                    }
                    else if (name.Contains("物业费："))
                    {
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(tags[0], CurrentHouseData.PropFee.ToString());
                    }
                    else if (name.Contains("物业公司："))
                    {
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(tags[0], CurrentHouseData.PropCompany.ToString());
                    }
                    else if (name.Contains("是否可分割："))
                    {
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        // The radio choice in the second input is driven by IsDivisi, giving value
                        // "1" or "0".
                        curPage.SelectedRadioByValue(tags[1], CurrentHouseData.IsDivisi ? "1" : "0");
                    }
                    else if (name.Contains("户型："))
                    {
                        // The first five inputs take the room, office, toilet, cookroom and
                        // balcony counts in that order. When the row has more than five inputs,
                        // the sixth and seventh take ProFloor and FloorNum.
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        HouseType houseType = CurrentHouseData.HouseType;
                        curPage.SetFieldValue(tags[0], houseType.RoomCount.ToString());
                        curPage.SetFieldValue(tags[1], houseType.OfficeCount.ToString());
                        curPage.SetFieldValue(tags[2], houseType.ToiletCount.ToString());
                        curPage.SetFieldValue(tags[3], houseType.CookroomCount.ToString());
                        curPage.SetFieldValue(tags[4], houseType.BalconyCount.ToString());
                        if (tags.Count > 5)
                        {
                            curPage.SetFieldValue(tags[5], CurrentHouseData.HouseFloor.ProFloor.ToString());
                            curPage.SetFieldValue(tags[6], CurrentHouseData.HouseFloor.FloorNum.ToString());
                        }
                    }
                    else if (name.Contains("面积："))
                    {
                        // Build area goes in the first input, and use area in the second only when
                        // the row has one.
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(tags[0], CurrentHouseData.BuildArea.ToString());
                        if (tags.Count > 1)
                        {
                            curPage.SetFieldValue(tags[1], CurrentHouseData.UseArea.ToString());
                        }
                    }
                    else if (name.Contains("楼层："))
                    {
                        // Two floor inputs are followed by an orientation select filled from
                        // HouseOri.
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(tags[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                        curPage.SetFieldValue(tags[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                        tags = tr.GetElementsByTagName("select");
                        curPage.SetSelectByText(tags[0], CurrentHouseData.HouseOri, 1);
                    }
                    else if (name.Contains("物业类型："))
                    {
                        // Shops set two selects from ShopData. Other subtypes pick a radio by
                        // SubTypeName and collapse its group with ResetFieldValue; then a sale
                        // puts HouseAge in the row's last input, while a rent sets the row's
                        // select from HouseOri.
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        if (CurrentHouseData.SubType == HouseDataSubType.Shop)
                        {
                            curPage.SetSelectByText(tags[0], CurrentHouseData.ShopData.Type, 1);
                            curPage.SetSelectByText(tags[1], CurrentHouseData.ShopData.ShopType, 1);
                        }
                        else
                        {
                            curPage.SelectRadioByNextText(tags[1], CurrentHouseData.SubTypeName, 1);
                            ResetFieldValue(curPage.GetFieldByHtmlElement(tags[0]).FieldName);
                            if (CurrentHouseData.DataType == HouseDataType.Sale)
                            {
                                curPage.SetFieldValue(tags[tags.Count - 1], CurrentHouseData.HouseAge.ToString());
                            }
                            else
                            {
                                tags = tr.GetElementsByTagName("select");
                                curPage.SetSelectByText(tags[0], CurrentHouseData.HouseOri, 1);
                            }
                        }
                    }
                    else if (name.Contains("住宅类别："))
                    {
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        // The radio is located from the row's last input, while the group name
                        // used by ResetFieldValue comes from the first input.
                        curPage.SelectRadioByNextText(tags[tags.Count - 1], CurrentHouseData.SubTypeName, 1);
                        ResetFieldValue(curPage.GetFieldByHtmlElement(tags[0]).FieldName);
                    }
                    else if (name.Contains("租赁方式："))
                    {
                        // 出售-租赁方式
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        curPage.SelectRadioByNextText(tags[tags.Count - 1], CurrentHouseData.RentData.RentTypeString, 1);
                    }
                    else if (name.Contains("房屋结构："))
                    {
                        // A radio is chosen by BuildType starting from the second input, and the
                        // group is then collapsed to its checked value.
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        curPage.SelectRadioByNextText(tags[1], CurrentHouseData.BuildType, 1); 
                        ResetFieldValue(curPage.GetFieldByHtmlElement(tags[0]).FieldName);
                    }
                    else if (name.Contains("租赁方式："))
                    {
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        curPage.SelectRadioByNextText(tags[1], CurrentHouseData.RentData.RentTypeString, 1);
                        ResetFieldValue(curPage.GetFieldByHtmlElement(tags[0]).FieldName);
                    }
                    else if (name.Contains("装修程度："))
                    {
                        // Fitment radio choice, then collapse of its group. For subtypes whose
                        // enum value is below Shop, the row's last radio group is also set to the
                        // phone-appointment option and collapsed.
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        curPage.SelectRadioByNextText(tags[1], CurrentHouseData.ShortGanjiFitmentType, 1);
                        ResetFieldValue(curPage.GetFieldByHtmlElement(tags[0]).FieldName);
                        if (CurrentHouseData.SubType < HouseDataSubType.Shop)
                        {
                            curPage.SelectRadioByNextText(tags[tags.Count - 1], "电话预约", 1);
                            ResetFieldValue(curPage.GetFieldByHtmlElement(tags[tags.Count - 1]).FieldName);
                        }
                    }
                    else if (name.Contains("手机号码："))
                    {
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        // MobileNo comes from the base class, not from the house record.
                        curPage.SetFieldValue(tags[0], MobileNo);
                    }
                    else if (name.Contains("配套设施：")
                        || name.Contains("可经营类别：")
                        || name.Contains("配套："))
                    {
                        // Checkboxes from the third input on are ticked by their following text
                        // from HouseHave. Offices and shops then also tick their BaseService
                        // items. Rows with no inputs are skipped.
                        List<HtmlElement> tags = tr.GetElementsByTagName("input");
                        if (tags.Count > 0)
                        {
                            curPage.SelectedCheckboxByNextText(tags[2], CurrentHouseData.RentData.HouseHave, false);
                            if (CurrentHouseData.SubType == HouseDataSubType.Office)
                            {
                                curPage.SelectedCheckboxByNextText(tags[2], CurrentHouseData.OfficeData.BaseService, false);
                            }
                            else if (CurrentHouseData.SubType == HouseDataSubType.Shop)
                            {
                                curPage.SelectedCheckboxByNextText(tags[2], CurrentHouseData.ShopData.BaseService, false);
                            }
                        }
                    }
                    else if (name.Contains("房源描述："))
                    {
                        List<HtmlElement> tags = tr.GetElementsByTagName("textarea");
                        // The description goes into the row's first textarea.
                        curPage.SetFieldValue(tags[0], CurrentHouseData.ContentText);
                    }
                }

                // 图片数据
                List<HouseImage> houseImages = CurrentHouseData.AllImages;
                // Only the first five images are uploaded; the rest are ignored.
                if (houseImages.Count > 5)
                {
                    houseImages = houseImages.GetRange(0, 5);
                }

                // http://esf.ufang.com/ajax/picUpload
                string postUri = GetContextUrl(CurUrl, "/ajax/picUpload");
                foreach (HouseImage houseImage in houseImages)
                {
                    // Each upload sends the file name, the timestamp and token from the
                    // uploadifyInit arguments, and a fixed Upload value, with the file itself in
                    // the Filedata part.
                    Dictionary<string, string> form = new Dictionary<string, string>();
                    form["Filename"] = Path.GetFileName(houseImage.LocalImage);
                    form["timestamp"] = parameters[3];
                    form["token"] = parameters[4];
                    form["Upload"] = "Submit Query";

                    string response = UploadImage(houseImage, form, null, postUri, CurUrl, "Filedata", "application/octet-stream");
                    // Success is detected by the text "status":1 in the response. A failed upload
                    // is skipped without error, and the listing is still submitted.
                    if (response.Contains("status\":1"))
                    {
                        // 图片放置位置
                        string imagePos = "1";
                        if (houseImage.ImageType == HouseImageEnum.Room)
                        {
                            imagePos = "3";
                        }
                        else if (houseImage.ImageType == HouseImageEnum.Hall)
                        {
                            imagePos = "2";
                        }

                        string fid = null;
                        if (CrawlHelper.TrySubString(response, "fid\":\"", "\"", ref fid))
                        {
                            // Adds a field keyed by position and file id; for example a hall image
                            // with fid 77 adds "up[2][77]" holding the image title.
                            curPage.SetValue(string.Format("up[{0}][{1}]", imagePos, fid), houseImage.Title);

                            // '/upload/house/2013/12/u1387364338qaj1.jpg'
                            string fileName = null;
                            CrawlHelper.TrySubString(response, "\"file\":\"", "\"", ref fileName);

                            string fiId = null;
                            // Finds the field whose name ends with Form[pic]. Because it is
                            // written only while empty, it keeps the file path from the first
                            // successful upload.
                            foreach (TextField field in curPage.Fields)
                            {
                                if (field.FieldName.EndsWith("Form[pic]"))
                                {
                                    fiId = field.FieldName;
                                    break;
                                }
                            }

                            TextField imgField = curPage.GetFieldByName(fiId);
                            if (string.IsNullOrEmpty(imgField.FieldValue))
                            {
                                imgField.FieldValue = fileName;
                            }
                        }
                    }
                }

                // 参数
                string msgUrl = null;
                // The submit URL is read from the page script between "url :" and "',", stripped
                // of quotes and resolved against CurUrl.
                CrawlHelper.TrySubString(html, "url :", "',", ref msgUrl);
                msgUrl = msgUrl.Replace("'", "").Trim();
                msgUrl = GetContextUrl(CurUrl, msgUrl);
                // The whole filled form, including image fields, is posted; html now holds the
                // submit response.
                PostHelper.PostForm(msgUrl, CurUrl, curPage, null, ref html);

                if (html.Contains("status\":1"))
                {
                    string postId = null;
                    string postUrl = null;
                    // After a successful submit, the matching management page is downloaded and
                    // its first link ending in ".htm" is taken as the new listing's URL.
                    string action = CurrentHouseData.DataType == HouseDataType.Sale ? mamageSellUrl : manageRentUrl;
                    CurUrl = action;
                    html = PostHelper.DownloadString(CurUrl, CurUrl);

                    HtmlDocument document = HtmlDocument.Create(html);
                    foreach (HtmlElement element in document.GetElementsByTagName("a"))
                    {
                        string href = element.GetAttributeString("href", string.Empty);
                        if (href.EndsWith(".htm"))
                        {
                            postUrl = GetContextUrl(CurUrl, href);
                            break;
                        }
                    }
                    // The listing id is cut from that URL between the '/' and '.' delimiters by
                    // HouseIdHelper.
                    postId = HouseIdHelper.Substring(postUrl, '/', '.'); 
                    ItemPostStop(HousePostStatus.Create(true, postUrl, postId));
                }
                else
                {
                    string postError = null;
                    // The site's "msg" text is passed through ConvertUnionToGB2312 before being
                    // reported; when there is none, the generic form error is used.
                    if (!CrawlHelper.TrySubString(html, "msg\":\"", "\"", ref postError))
                    {
                        postError = StringResource.FormError;
                    }
                    else
                    {
                        postError = CrawlHelper.ConvertUnionToGB2312(postError);
                    }
                    PostNext(postError);
                }
            }
            else
            {
                // The add form was not reached; GetErrorMsg supplies the message and logs the
                // page.
                string errorMsg = GetErrorMsg(html, "PostHouseData:");
                PostNext(errorMsg);
            }
        }

        /// <summary>
        /// Returns false at once when no remote id is known. Otherwise it posts the id and a "sale"
        /// or "rent" type to the delete endpoint on a fresh, empty page. It returns true only when
        /// the response contains "status":1, and logs every other response.
        /// </summary>
        protected override bool RemoteDeleteHouseData()
        {
            if (string.IsNullOrEmpty(CurDataRefId)) return false;

            string url = "http://esf.ufang.com/ajax/postDelete";
            string html = string.Empty;
            curPage = new HousePostWebPage();
            curPage.SetValue("id", CurDataRefId);
            curPage.SetValue("type", CurrentHouseData.DataType == HouseDataType.Sale ? "sale" : "rent");
            PostHelper.PostForm(url, url, curPage, null, ref html);

            if (!string.IsNullOrEmpty( html))
            {
                if (html.Contains("\"status\":1"))
                {
                    return true;
                }
            }
            LogManager.Error(Tag + "RemoteDeleteHouseData:" + html);
            return false;
        }

        /// <summary>
        /// Collapses every field sharing a name, such as a radio group, into a single field holding
        /// the checked member's value, or an empty string when none is checked. The value is read
        /// before Remove because the removed fields carry the checked state.
        /// </summary>
        void ResetFieldValue(string name)
        {
            string value = string.Empty;

            List<TextField> fields = curPage.GetFieldsByName(name);
            foreach (TextField field in fields)
            {
                if (field.Checked)
                {
                    value = field.FieldValue;
                    break;
                }
            }

            curPage.Remove(name);
            curPage.SetValue(name, "");
            curPage.AddField(new TextField(name, value));
        }

        /// <summary>
        /// Translates the boolean from RemoteDeleteHouseData into the base-class success or failure
        /// callbacks.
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
        /// Posts the remote id and type to the refresh endpoint. "status":1 reports success, and
        /// "status":0 reports the already-refreshed message through PostNext. Any other response
        /// uses its "msg" text, percent-decoded with Uri.UnescapeDataString, or a default failure
        /// message when none is found.
        /// </summary>
        protected override void RefreshHouseData()
        {
            string url = "http://esf.ufang.com/ajax/postRefresh";
            string html = string.Empty;
            curPage = new HousePostWebPage();
            curPage.SetValue("id", CurDataRefId);
            curPage.SetValue("type", CurrentHouseData.DataType == HouseDataType.Sale ? "sale" : "rent");
            PostHelper.PostForm(url, url, curPage, null, ref html);

            if (!string.IsNullOrEmpty(html))
            {
                if (html.Contains("\"status\":1"))
                {
                    ItemPostStop(HousePostStatus.Create(true, "刷新成功", string.Empty));
                }
                else if (html.Contains("\"status\":0"))
                {
                    PostNext("已经刷新了");
                }
                else
                {
                    string msg = string.Empty;
                    CrawlHelper.TrySubString(html, "msg\":\"", "\"", ref msg);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        // Uri.UnescapeDataString decodes percent-escapes, so "%20" in the message
                        // becomes a space.
                        msg = Uri.UnescapeDataString(msg);
                    }
                    else msg = "刷新失败";
                    PostNext(msg);
                }
            }
            else
            {
                PostNext("刷新失败");
            }
        }
    }
}
