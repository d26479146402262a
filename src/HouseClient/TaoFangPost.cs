/*
 * Posts a sale or rental listing to a property site by filling in its web forms. LoginProc loads
 * the login page. It either submits the page at once or asks the user for an image code, and
 * InputImageCodeCallback then resumes in SubmitLogin, which reports through LoginCallback.
 * PostHouseData loads the add page and calls GetAreaInfo to resolve the estate or block. It then
 * fills the form row by row from CurrentHouseData and submits it. If the reply is the photo step,
 * it uploads the chosen images, adds the returned photo ids as fields, saves the photo page and
 * reports through ItemPostStop, PostNext or DoNext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Openlab.Utils.Html;

namespace HouseClient
{
    public class TaoFangPost : HousePostBase
    {
        /// <summary>
        /// Prefix for log messages from this class, e.g. "TaoFangPost.LoginProc:" followed by the
        /// page text.
        /// </summary>
        private string Tag = "TaoFangPost.";
        /// <summary>
        /// Parsed form of the page in use. LoginProc fills it and SubmitLogin posts it.
        /// PostHouseData replaces it with the add page and later with the photo page, so
        /// GetAreaInfo must run only while it holds the add page.
        /// </summary>
        private HousePostWebPage curPage = null;
        private string loginUrl = "http://passport.taofang.com/agent/login";
        /// <summary>
        /// Site city id, taken from the cityId field the first time GetAreaInfo runs and kept for
        /// later listings. It goes into the estate lookup query and into every photo upload.
        /// </summary>
        private string curCityId = null;
        public TaoFangPost()
            : base(Encoding.UTF8)
        {
        }

        public override bool CheckLogin()
        {
            // Passes the listing add page and the community-name label to the base check; the same
            // label marks the add form in PostHouseData.
            return base.CheckLogin("http://agent.taofang.com/resale/add", "小区名称：");
        }

        protected override void LoginProc()
        {
            string result = PostHelper.DownloadString(loginUrl);
            // CurUrl is set to the login page so that the form action and the image-code path
            // resolve against it, and so that it is sent as the referrer.
            CurUrl = loginUrl;
            // An empty reply is reported as a network or service failure and is not retried.
            if (string.IsNullOrEmpty(result))
            {
                LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
                return;
            }

            // A page containing the word for "login" is taken as the login form; any other reply
            // is logged and the item is skipped through DoNext.
            if (result.Contains("登录"))
            {
                curPage = HousePostWebPage.Create(result);
                curPage.GetFieldByName("username").FieldValue = CurrentSiteUser.UserName;
                curPage.GetFieldByName("password").FieldValue = CurrentSiteUser.Password;
                // verifycode may be absent from the form; a null field means no image code is
                // asked for.
                TextField field = curPage.GetFieldByName("verifycode");

                bool hasVerify = false;
                if (field != null)
                {
                    // The code counts as required only when the input's grandparent has no style,
                    // or a style without "none". For example, "display:none" hides it, and the
                    // form is then submitted straight away.
                    string styleText = (field.Ele.Parent.Parent.GetAttributeString("style", string.Empty));
                    if (string.IsNullOrEmpty(styleText) || styleText.IndexOf("none", StringComparison.InvariantCultureIgnoreCase) == -1)
                    {
                        hasVerify = true;
                    }
                }
                if (!hasVerify)
                {
                    SubmitLogin(null);
                    return;
                }

                // Asks the user for the code and passes along a freshly fetched image; login goes
                // on when InputImageCodeCallback receives the answer.
                UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
            }
            else
            {
                LogManager.Error(Tag + "LoginProc:" + result);
                DoNext();
            }
        }

        /// <summary>
        /// Posts the filled login form, with the image code when one is given, and reports through
        /// LoginCallback. The exception is a code error, which goes only to the pending image-code
        /// callback so the user can try again.
        /// </summary>
        private void SubmitLogin(string imageCode)
        {
            if (!string.IsNullOrEmpty(imageCode))
            {
                curPage.GetFieldByName("verifycode").FieldValue = imageCode;
            }
            // The form action is resolved against the login page, which is also sent as the
            // referrer.
            string url = GetContextUrl(CurUrl, curPage.Form.GetAttributeString("action", string.Empty));
            string body = null;
            PostHelper.PostForm(url, CurUrl, curPage, null, ref body);
            if (!string.IsNullOrEmpty(body))
            {
                // The shop-dashboard text marks a successful login. The pending image-code
                // callback, if any, is told the code was accepted and is then cleared, so it fires
                // only once.
                if (body.Contains("我的店铺"))
                {
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }

                    // Loads the agent home page to check whether the account still needs
                    // verification and to read the site's city.
                    body = PostHelper.DownloadString("http://agent.taofang.com/home");
                    if (body.Contains("验证通过后才能使用相关功能"))
                    {
                        LoginCallback(false, "您已正经常登录，但需要去[淘房网]进行验证 手机号，身份认证");
                        return;
                    }
                    string city = null;
                    // The city name sits between "cityName:'" and the next quote in the page
                    // script. When it is not found, city stays null and the comparison below
                    // fails.
                    CrawlHelper.TrySubString(body, "cityName:'", "'", ref city);
                    // Login succeeds only when the site city equals the logged-in user's city; a
                    // mismatch gives a message naming both cities.
                    if (city == HouseGlobal.CurrentUser.City)
                    {
                        LoginCallback(true, string.Empty);
                    }
                    else
                    {
                        LoginCallback(false, "您当前的城市为[" + HouseGlobal.CurrentUser.City + "]，[淘房网]的城市为[" + city + "]");
                    }
                }
                else
                {
                    // The failure message is taken from the element with id errorTip. If that is
                    // empty, a re-register hint is used when the reply is a personal-profile page,
                    // and otherwise the generic form error.
                    HtmlDocument document = HtmlDocument.Create(body);
                    HtmlElement ele = document.GetElementById("errorTip");
                    string msg = ele != null ? ele.Text : null;
                    if (string.IsNullOrEmpty(msg) && (body.Contains("个人中心") || body.Contains("个人资料")))
                    {
                        msg = "您请重新注册经纪人账号";
                    }
                    if (string.IsNullOrEmpty(msg))
                    {
                        msg = StringResource.FormError;
                    }
                    else
                    {
                        // An error that mentions the verification code goes to the image-code
                        // callback as a failure, and LoginCallback is not called. The user can
                        // then enter a new code, and InputImageCodeCallback submits again.
                        if (msg.Contains("验证码") && InputImageCodeCallbackHandler != null)
                        {
                            InputImageCodeCallbackHandler(false, msg);
                            InputImageCodeCallbackHandler = null;

                            return;
                        }
                    }

                    // Any other failure first releases the pending image-code prompt as accepted
                    // and then reports the message through LoginCallback.
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    LoginCallback(false, msg);
                }
            }
            else
            {
                // No reply at all skips to the next item.
                DoNext();
            }
        }

        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            // The callback must be stored before SubmitLogin runs, because SubmitLogin reads and
            // clears InputImageCodeCallbackHandler. Once logged in, the code is not submitted
            // anywhere.
            this.InputImageCodeCallbackHandler = callback;
            if (!this._isLogin)
            {
                SubmitLogin(imageCode);
            }
            else
            {
            }
        }

        public override void ReGetImageCode(Action<Image> callback)
        {
            // Fetches the image synchronously and hands it to the callback on the same thread.
            callback(ReGetImageCode());
        }

        public override Image ReGetImageCode()
        {
            // Both states use the same path, resolved against CurUrl and sent with CurUrl as the
            // referrer.
            string imageUrl = _isLogin ? "/user/verifycode" : "/user/verifycode";
            return PostHelper.GetImage(GetContextUrl(CurUrl, imageUrl), CurUrl);
        }

        /// <summary>
        /// Path segment for the listing type: "resale" for SALE and "rent" for any other type. It
        /// is used in the add-page URL, in the upload query and in the upload folder.
        /// </summary>
        private string CurDataType
        {
            get
            {
                return this.CurrentHouseData.DataType == HouseDataType.SALE ? "resale" : "rent";
            }
        }
        #region 发布房源信息

        /// <summary>
        /// Loads the add page for the current type, resolves the estate, fills the form and submits
        /// it. A photo-step reply leads to image uploads and a second submit of the photo page.
        /// </summary>
        protected override void PostHouseData()
        {
            string pageUrl = "http://agent.taofang.com/" + CurDataType + "/add";
            CurUrl = pageUrl;
            string body = PostHelper.DownloadString(pageUrl, pageUrl);
            // An empty reply skips the item. A page without the community-name label is logged and
            // skipped, since it is not the add form.
            if (string.IsNullOrEmpty(body))
            {
                DoNext();
            }
            else if (body.Contains("小区名称："))
            {
                curPage = HousePostWebPage.Create(body);
                // GetAreaInfo reads cityId from this page and writes the estate or block fields,
                // so it must run after curPage is replaced. When it fails, the item ends with the
                // area error.
                if (GetAreaInfo())
                {
                    curPage.GetFieldByName("estatename").FieldValue = this.CurrentHouseData.AreaName;
                    // actionType is 1 for the listing form and is changed to 2 before the photo
                    // page is saved.
                    curPage.GetFieldByName("actionType").FieldValue = "1";
                    // Each table row is matched by its label text. Because of the else-if chain, a
                    // row takes only the first label it contains, so the order of the checks
                    // matters.
                    foreach (HtmlElement row in curPage.Form.GetElementsByTagName("tr"))
                    {
                        // Ideographic (full-width) spaces are removed so that labels padded with
                        // them still match.
                        string text = row.Text.Replace("　", "");
                        if (!string.IsNullOrEmpty(text))
                        {
                            // A row whose text holds both the house-type and the community-name
                            // labels spans several fields and is skipped, so only rows with their
                            // own label get filled.
                            if (text.Contains("房屋类型：") && text.Contains("小区名称："))
                            {
                                continue;
                            }

                            if (text.Contains("房屋类型："))
                            {
                                List<HtmlElement> inputs = row.GetElementsByTagName("input");
                                curPage.SelectRadioByNextText(inputs[0], CurrentHouseData.SubTypeName);
                            }

                            else if (text.Contains("面积："))
                            {
                                List<HtmlElement> inputs = row.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputs[0], this.CurrentHouseData.BuildArea.ToString());
                            }
                            else if (text.Contains("租金：") || text.Contains("售价："))
                            {
                                List<HtmlElement> inputs = row.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputs[0], this.CurrentHouseData.Price.ToString());
                            }
                            else if (text.Contains("产权性质："))
                            {
                                List<HtmlElement> inputs = row.GetElementsByTagName("input");
                                curPage.SelectRadioByNextText(inputs[0], CurrentHouseData.Privilege);
                            }
                            else if (text.Contains("支付方式："))
                            {
                                List<HtmlElement> inputs = row.GetElementsByTagName("input");
                                // The first input takes the deposit count and the second the
                                // payment count, e.g. deposit 1 and pay 3; the row must have at
                                // least two inputs.
                                curPage.SetFieldValue(inputs[0], this.CurrentHouseData.RentData.Payment.DepositNum.ToString());

                                curPage.SetFieldValue(inputs[1], this.CurrentHouseData.RentData.Payment.PayNum.ToString());
                            }
                            else if (text.Contains("楼层："))
                            {
                                List<HtmlElement> inputs = row.GetElementsByTagName("input");

                                // The floor row takes the current floor first and then the total
                                // floors.
                                curPage.SetFieldValue(inputs[0], this.CurrentHouseData.HouseFloor.ProFloor.ToString());
                                curPage.SetFieldValue(inputs[1], this.CurrentHouseData.HouseFloor.FloorNum.ToString());
                            }
                            else if (text.Contains("房型："))
                            {
                                List<HtmlElement> inputs = row.GetElementsByTagName("input");

                                // Rooms, living rooms and toilets go into the row's first three
                                // inputs, in that order.
                                curPage.SetFieldValue(inputs[0], this.CurrentHouseData.HouseType.RoomCount.ToString());
                                curPage.SetFieldValue(inputs[1], this.CurrentHouseData.HouseType.OfficeCount.ToString());
                                curPage.SetFieldValue(inputs[2], this.CurrentHouseData.HouseType.ToiletCount.ToString());
                            }

                            else if (text.Contains("建造年份："))
                            {
                                List<HtmlElement> inputs = row.GetElementsByTagName("input");
                                curPage.SetFieldValue(inputs[0], this.CurrentHouseData.HouseAge.ToString());
                            }
                            else if (text.Contains("装修情况："))
                            {
                                List<HtmlElement> inputs = row.GetElementsByTagName("input");
                                curPage.SelectRadioByNextText(inputs[0], this.CurrentHouseData.ShortFitmentType, 1);
                            }
                            else if (text.Contains("朝向："))
                            {
                                List<HtmlElement> inputs = row.GetElementsByTagName("input");
                                curPage.SelectRadioByNextText(inputs[0], this.CurrentHouseData.HouseOri, 1);
                            }

                            else if (text.Contains("出租类型"))
                            {
                                List<HtmlElement> inputs = row.GetElementsByTagName("input");
                                curPage.SelectRadioByNextText(inputs[0], this.CurrentHouseData.RentData.RentTypeString);
                            }
                            else if (text.Contains("租约情况：") )
                            {
                                List<HtmlElement> inputs = row.GetElementsByTagName("input");
                                // "是" (yes) in IsRent selects the leased option; any other value
                                // selects vacant.
                                curPage.SelectRadioByNextText(inputs[0], CurrentHouseData.IsRent == "是" ? "带租约" : "空置");
                            }
                            else if (text.Contains("配套设施："))
                            {
                                List<HtmlElement> inputs = row.GetElementsByTagName("input");

                                // Ticks the rental amenities first, then adds the subtype's own
                                // list for offices, shops and villas; other subtypes get only the
                                // rental list.
                                curPage.SelectedCheckboxByNextText(inputs[0], this.CurrentHouseData.RentData.HouseHave);
                                List<string> have = null;
                                if (CurrentHouseData.SubType == HouseDataSubType.OFFICE_BUILD)
                                {
                                    have = CurrentHouseData.OfficeData.BaseService;
                                }
                                else if (CurrentHouseData.SubType == HouseDataSubType.SHOP)
                                {
                                    have = CurrentHouseData.ShopData.BaseService;
                                }
                                else if (CurrentHouseData.SubType == HouseDataSubType.HOUSE_VILLA)
                                {
                                    have = CurrentHouseData.VillaData.HaveList;
                                }
                                if (have != null)
                                {
                                    curPage.SelectedCheckboxByNextText(inputs[0], have);
                                }
                            }
                            else if (text.Contains("室内设施："))
                            {
                                List<HtmlElement> inputs = row.GetElementsByTagName("input");

                                curPage.SelectedCheckboxByNextText(inputs[0], this.CurrentHouseData.RentData.HouseHave);
                            }

                               else if (text.Contains("房源标题："))
                            {
                                List<HtmlElement> inputs = row.GetElementsByTagName("input");

                                // The title is capped at 40 by CrawlHelper.SubString, and the
                                // description text at 500.
                                curPage.SetFieldValue(inputs[0], CrawlHelper.SubString(CurrentHouseData.Title, 40));
                            }
                               else if (text.Contains("房源描述："))
                               {
                                   List<HtmlElement> inputs = row.GetElementsByTagName("textarea");

                                   curPage.SetFieldValue(inputs[0], CrawlHelper.SubString(CurrentHouseData.ContentText, 500));
                               }
                               else if (text.Contains("添加标签词"))
                               {
                                   List<HtmlElement> inputs = row.GetElementsByTagName("input");
                                   if (!string.IsNullOrEmpty(CurrentHouseData.Traffic))
                                   {
                                       // Traffic is split on commas and fills the tag inputs in
                                       // order, and words beyond the number of inputs are dropped.
                                       // For example, "a,b,c" with two inputs fills "a" and "b".
                                       // With no traffic, a single default label word is set
                                       // instead.
                                       string[] trafficArr = CurrentHouseData.Traffic.Split(',');
                                       for (int i = 0; i < trafficArr.Length && i < inputs.Count; i++)
                                       {
                                           curPage.SetFieldValue(inputs[i], trafficArr[i]);
                                       }
                                   }
                                   else
                                   {
                                       curPage.SetValue("labelWords", "交通便利");
                                   }
                               }
                        }
                    }//forech

                    // Orientation is applied again through the faceto field when the form has one.
                    TextField faceField = curPage.GetFieldByName("faceto");
                    if (faceField != null)
                    {
                        curPage.SelectRadioByNextText(faceField.Ele, this.CurrentHouseData.HouseOri, 1);
                    }


                    // Turns the HTML content into plain text. <br> and <p> become line breaks,
                    // </p> is removed, the remaining markup is stripped, and the result is trimmed
                    // and capped at 700. For example, "<p>A</p><p>B</p>" gives "A" and "B" on
                    // separate lines.
                    Regex br = new Regex("<br>|<p>", RegexOptions.IgnoreCase);
                    string houseDescription = br.Replace(CurrentHouseData.Content, "\r\n");
                    br = new Regex("</p>", RegexOptions.IgnoreCase);
                    houseDescription = br.Replace(houseDescription, string.Empty);
                    houseDescription = HouseHelper.Instance.GetInnerText(houseDescription).Trim();
                    houseDescription = CrawlHelper.SubString(houseDescription, 700);
                    // The same text goes into four fields: the value and text forms of both
                    // extinfo and description.
                    curPage.SetValue("extinfo", houseDescription);
                    curPage.SetValue("extinfotext", houseDescription);

                    curPage.SetValue("descriptiontext", houseDescription);
                    curPage.SetValue("description", houseDescription);

                    string url = GetContextUrl(CurUrl, curPage.Form.GetAttributeString("action", string.Empty));
                    // body is reused for the reply, and the form action is resolved against the
                    // add-page URL.
                    PostHelper.PostForm(url, CurUrl, curPage, null, ref body);

                    if (!string.IsNullOrEmpty(body))
                    {

                        // The upload-layout-image label marks the photo step. The reply is parsed
                        // into curPage, and houseId and estateId are read from it below.
                        if (body.Contains("上传户型图："))
                        {
                            curPage = HousePostWebPage.Create(body);
                            #region 图片处理
                            // Images are gathered in this order: up to 10 house photos, up to 2
                            // layout images and up to 10 community images, so at most 22. When
                            // there are none at all, the default image is used if one is set.
                            List<HouseImage> images = new List<HouseImage>();
                            curPage.SetValue("houseStatus", "1");

                            if (CurrentHouseData.Images != null)
                            {
                                if (CurrentHouseData.Images.Count > 10)
                                {
                                    images.AddRange(CurrentHouseData.Images.GetRange(0, 10));
                                }
                                else
                                {
                                    images.AddRange(CurrentHouseData.Images);
                                }
                            }
                            if (CurrentHouseData.HouseTypeImages != null)
                            {
                                if (CurrentHouseData.HouseTypeImages.Count > 2)
                                {
                                    images.AddRange(CurrentHouseData.HouseTypeImages.GetRange(0, 2));
                                }
                                else
                                {
                                    images.AddRange(CurrentHouseData.HouseTypeImages);
                                }
                            }
                            if (CurrentHouseData.AreaImages != null)
                            {
                                if (CurrentHouseData.AreaImages.Count > 10)
                                {
                                    images.AddRange(CurrentHouseData.AreaImages.GetRange(0, 10));
                                }
                                else
                                {
                                    images.AddRange(CurrentHouseData.AreaImages);
                                }
                            }

                            if (images.Count == 0)
                            {
                                if (HouseUserHelper.DefaultImage != null)
                                    images.Add(HouseUserHelper.DefaultImage);
                            }

                            Dictionary<string, string> headers = new Dictionary<string, string>();
                            // Sent as the User-Agent on every upload request.
                            headers["User-Agent"] = "Shockwave Flash";
                            // houseId and estateId come from fields of the photo page and tie each
                            // upload to the new listing.
                            string houseId = (curPage.GetFieldByName("houseId").FieldValue);
                            string areaId = (curPage.GetFieldByName("estateId").FieldValue);
                            curPage.SetValue("completion", "2000");
                            #region 图片上传
                            foreach (HouseImage image in images)
                            {

                                Dictionary<string, string> query = new Dictionary<string, string>();
                                query["Filename"] = Path.GetFileName(image.LocalImage);
                                query["city_id"] = curCityId;
                                query["type"] = CurDataType;
                                // The folder is built from the type, e.g. "/resale/edit/" for a
                                // sale.
                                query["folder"] = "/" + query["type"] + "/edit/";
                                string category = null;
                                string categoryValue = null;
                                // House images are uploaded as "layout" (category value 10), area
                                // images as "community" (200), and every other type as "inner"
                                // (100). The value is also posted back in categoryValues.
                                if (image.ImageType == HouseImageEnum.HOUSE)
                                {
                                    category = "layout";
                                    categoryValue = "10";
                                }
                                else if (image.ImageType == HouseImageEnum.AREA)
                                {
                                    category = "community";
                                    categoryValue = "200";
                                }
                                else
                                {
                                    category = "inner";
                                    categoryValue = "100";
                                }
                                query["category"] = category;
                                query["houseid"] = houseId;
                                query["fileext"] = "*.jpg;*.gif;*.png;*.jpeg;*.bmp";
                                // md5 is a random 32-hex-digit GUID string made for each upload,
                                // not a digest of the file.
                                query["md5"] = Guid.NewGuid().ToString("N");
                                string localImageName = Path.GetFileName(image.LocalImage);
                                string localImageNameWithOutExt = Path.GetFileNameWithoutExtension(image.LocalImage);
                                // queueid is the file name without its extension, e.g. "room1" for
                                // a file named "room1.jpg".
                                query["queueid"] = localImageNameWithOutExt;
                                query["width"] = "400";
                                query["height"] = "300";
                                query["Filename"] = localImageName;
                                query["Upload"] = "Submit Query";

                                // hostm gets a new random number on each upload; type, houseId and
                                // estateId repeat the form values in the query string.
                                string uploadUrl = "/upload/photo?hostm=" + _ran.Next().ToString() + "&type=" + CurDataType + "&houseId=" + houseId + "&estateId=" + areaId;

                                body = UploadImage(image, query, headers, GetContextUrl(CurUrl, uploadUrl), CurUrl);
                                // Uploads with an empty or unsuccessful reply add no fields, so
                                // the listing may end up with fewer photos than were chosen.
                                if (!string.IsNullOrEmpty(body))
                                {


                                    if (body.Contains("\"result\":true"))
                                    {
                                        string photoId = null;
                                        // The photo id is the text between "\"id\":" and the next
                                        // comma. For example, the reply
                                        // {"result":true,"id":123,...} gives "123".
                                        if (CrawlHelper.TrySubString(body, "\"id\":", ",", ref photoId))
                                        {
                                            // The first uploaded photo becomes the default cover
                                            // when defaultPhotoId is empty or "0"; later photos
                                            // leave it unchanged.
                                            string defaultPhotoId = curPage.GetFieldByName("defaultPhotoId").FieldValue;
                                            if (string.IsNullOrEmpty(defaultPhotoId) || defaultPhotoId == "0")
                                            {
                                                curPage.GetFieldByName("defaultPhotoId").FieldValue = photoId;
                                            }
                                            // A group of fields is added for each uploaded photo:
                                            // its id, category value and cover flag. The album
                                            // field is named after the category, e.g.
                                            // "layoutInalbums".
                                            TextField albumAdd = new TextField(category + @"Inalbums", "0");
                                            curPage.AddField(albumAdd);
                                            curPage.AddField(new TextField("refIds", "0"));
                                            curPage.AddField(new TextField("newPhotoIds", photoId));
                                            curPage.AddField(new TextField("hdPhotoIds", photoId));
                                            curPage.AddField(new TextField("ids", photoId));
                                            curPage.AddField(new TextField("coverFlags", "N"));
                                            curPage.AddField(new TextField("categoryValues", categoryValue));
                                            // Side photos also get an innertype room code. It
                                            // comes from an exact title match in the map, then
                                            // from the first key that matches the title by
                                            // containment, and otherwise it is 8.
                                            if (image.ImageType == HouseImageEnum.SIDE)
                                            {
                                                //1主卧2次卧3客厅4厨房5卫生间6阳台7书房8其他

                                                Dictionary<string, string> dic = new Dictionary<string, string>();
                                                dic["主卧"] = "1";
                                                dic["次卧"] = "2";
                                                dic["客厅"] = "3";
                                                dic["厨房"] = "4";
                                                dic["卫生间"] = "5";
                                                dic["阳台"] = "6";
                                                dic["书房"] = "7";
                                                dic["其他"] = "8";
                                                string midConfirm = null;
                                                if (!dic.TryGetValue(image.Title, out midConfirm))
                                                {
                                                    foreach (var pair in dic)
                                                    {
                                                        if (CrawlHelper.ContainsString(pair.Key, image.Title))
                                                        {
                                                            midConfirm = pair.Value;
                                                            break;
                                                        }
                                                    }
                                                    if (string.IsNullOrEmpty(midConfirm))
                                                    {
                                                        midConfirm = "8";
                                                    }
                                                }
                                                TextField insideConfirm = new TextField("innertype", midConfirm);
                                                curPage.AddField(insideConfirm);
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion
                            string err = null;
                            curPage.GetFieldByName("actionType").FieldValue = "2";
                            // The photo page is posted to the savePhoto path, resolved against the
                            // page URL.
                            PostHelper.UploadImages(GetContextUrl(CurUrl, @"/housePhoto/savePhoto"), CurUrl, curPage, null, ref body);
                            if (!string.IsNullOrEmpty(body))
                            {

                                // A reply containing the "success" text ends the item as posted.
                                // The listing URL is built from CityId, the sale or rent path and
                                // houseId.
                                if (body.Contains("成功"))
                                {
                                    ItemPostStop(HousePostStatus.Create(true, "http://" + CityId + ".taofang.com/" + (CurrentHouseData.DataType == HouseDataType.SALE ? "ershoufang" : "zufang") + "/" + houseId + "-0.html", houseId));
                                }
                                else
                                {
                                    err = null;
                                    // On failure the message is taken first from the error
                                    // parameter of the URL-decoded PostHelper.Url. If that is
                                    // empty, it comes from a p element whose class contains
                                    // "errors", then from a div with class "warm". err may stay
                                    // null.
                                    string url2 = HttpUtility.UrlDecode(PostHelper.Url);
                                    err = HouseHelper.Instance.GetUrlParamByName(url2, "error");
                                    if (string.IsNullOrEmpty(err))
                                    {
                                        HtmlDocument doc = HtmlDocument.Create(body);
                                        foreach (HtmlElement ele in doc.GetElementsByTagName("p"))
                                        {
                                            if (CrawlHelper.ContainsString(ele.GetAttributeString("class", string.Empty), "errors"))
                                            {
                                                err = ele.Text.Trim();
                                                break;
                                            }
                                        }
                                        if (string.IsNullOrEmpty(err))
                                        {
                                            foreach (HtmlElement ele in doc.GetElementsByTagName("div"))
                                            {
                                                if (ele.CssClass == "warm")
                                                {
                                                    err = ele.Text.Trim();
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The parameter value is URL-decoded once more before it
                                        // is used.
                                        err = HttpUtility.UrlDecode(err);
                                    }
                                    PostNext(err);
                                }
                            }
                            else
                            {
                                // No reply to the photo save skips to the next item.
                                DoNext();
                            }

                            #endregion

                        }
                        else 
                        {
                            // When the listing form is rejected, a quota notice is recognised
                            // first. Next comes the message passed to validationPrompt in the page
                            // script, then a div with class "warm". err may stay null when none of
                            // these is found.
                            string err = null;

                            if (body.Contains("通过认证用"))
                            {
                                err = "通过认证用户当待发布房源具备10套以上高质量房源时，请联系淘房工作人员给予开通免费套餐权限!";
                            }
                            if (string.IsNullOrEmpty(err))
                            {
                                CrawlHelper.TrySubString(body, "validationPrompt(\"", "\"", ref err);
                            }
                            if (string.IsNullOrEmpty(err))
                            {
                                HtmlDocument doc = HtmlDocument.Create(body);

                                foreach (HtmlElement ele in doc.GetElementsByTagName("div"))
                                {
                                    if (ele.CssClass == "warm")
                                    {
                                        err = ele.Text;
                                        break;
                                    }
                                }
                            }


                            PostNext(err);
                        }
                    }
                    else
                    {
                        // No reply to the listing form skips to the next item.
                        DoNext();
                    }
                }
                else
                {
                    PostNext(StringResource.AreaError);
                }
            }
            else
            {
                LogManager.Error(Tag + "PostHouseData body:" + body);
                DoNext();
            }
        }
        /// <summary>
        /// Returns the file's MD5 as 32 hex digits with BitConverter's dashes removed, e.g.
        /// "0A-1B-..." becomes "0A1B...". Any exception returns the exception's text instead of a
        /// hash.
        /// </summary>
        public string md5_hash(string path)
        {
            try
            {
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
                byte[] retVal = MD5.ComputeHash(fs);
                string result = BitConverter.ToString(retVal);
                result = result.Replace("-", "");
                return result;
            }
            catch (Exception ex)
            {

                return ex.ToString();
            }
        }

        /// <summary>
        /// Resolves the listing's estate on the add page. It tries an exact name in the estate
        /// suggestion list first, then falls back to district and block, and returns whether a
        /// match was written into curPage.
        /// </summary>
        private bool GetAreaInfo()
        {
            string cityId = (curPage.GetFieldByName("cityId").FieldValue);
            // Once curCityId is set, later pages do not overwrite it.
            if (string.IsNullOrEmpty(curCityId))
            {
                curCityId = cityId;
            }
            // Asks the suggestion service for up to 10 estates named AreaName in curCityId, with a
            // random value in the "_" parameter.
            string url = HousePostBase.GetContextUrl(this.CurUrl, "/json/getestate?q=" + CurrentHouseData.AreaName + "&limit=10&_=" + _ran.Next().ToString() + "&cityId=" + curCityId + "&estatename=" + CurrentHouseData.AreaName);
            string body = PostHelper.DownloadString(url, CurUrl);
            bool succeed = false;

            if (!string.IsNullOrEmpty(body))
            {
                Hashtable ht = JSON.JsonDecode(body) as Hashtable;
                // The reply must be a JSON object holding an "elist" array; anything else falls
                // through to the block lookup.
                ArrayList List = ht != null && ht.Contains("elist") ? ht["elist"] as ArrayList : null;
                if (List != null && List.Count > 0)
                {

                    // Every entry is checked and there is no break, so when several names match,
                    // the estateId of the last one is kept.
                    foreach (object infoObj in List)
                    {
                        ht = infoObj as Hashtable;

                        if (CrawlHelper.EqualsString(ht["estateName"].ToString(), CurrentHouseData.AreaName))
                        {

                            curPage.GetFieldByName("estateAddr").FieldValue = CurrentHouseData.Address;

                            curPage.GetFieldByName("estateid").FieldValue = ht["estateId"].ToString();

                            succeed = true;
                        }
                    }
                }
            }

            if (!succeed)
            {
                // Fallback: the district select is set by the text of Wymc, and its resulting
                // value chooses which block list is fetched.
                TextField distIdField = curPage.GetFieldByName("distid");
                curPage.SetSelectByText(distIdField.Ele, CurrentHouseData.Wymc, 1);
                string distId = distIdField.FieldValue;
                url = GetContextUrl(CurUrl, "/json/getblocks?distid=" + distId);
                body = PostHelper.DownloadString(url, CurUrl);
                if (!string.IsNullOrEmpty(body))
                {
                    Hashtable ht = JSON.JsonDecode(body) as Hashtable;
                    ArrayList areaList = ht != null && ht.Contains("blocks") ? ht["blocks"] as ArrayList : null;
                    if (areaList != null && areaList.Count > 0)
                    {
                        // Maps block names to ids; when a name repeats, the last id wins.
                        Dictionary<string, string> areaMap = new Dictionary<string, string>(2);
                        foreach (object areaObj in areaList)
                        {
                            ht = areaObj as Hashtable;
                            if (ht != null)
                            {
                                areaMap[ht["name"].ToString()] = ht["id"].ToString();
                            }
                        }

                        string areaId = null;
                        // An exact CommName match sets blockid directly. Otherwise the loose match
                        // on block name sets blockid.
                        if (!areaMap.TryGetValue(CurrentHouseData.CommName, out areaId))
                        {
                            foreach (var pair in areaMap)
                            {
                                if (CrawlHelper.ContainsString(pair.Key, CurrentHouseData.Wymc) || CrawlHelper.ContainsString(pair.Key, CurrentHouseData.CommName))
                                {
                                    curPage.GetFieldByName("blockid").FieldValue = pair.Value;
                                    succeed = true;

                                    break;
                                }
                            }
                        }
                        else
                        {
                            curPage.GetFieldByName("blockid").FieldValue = areaId;
                            succeed = true;
                        }
                    }
                    else
                    {
                        // A district with no blocks counts as success and leaves blockid
                        // untouched.
                        succeed = true;
                    }
                }
            }

            if (succeed)
            {
                // On success, estatename and estateAddr are written again from the listing data.
                curPage.SetValue("estatename", CurrentHouseData.AreaName);
                curPage.SetValue("estateAddr", CurrentHouseData.Address);
            }

            return succeed;
        }

        #endregion
    }
}
