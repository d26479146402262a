/*
 * Automates a housing-listing site for the current user: logging in, posting sale or rent listings
 * with up to five images, and deleting a posted residential listing. LoginProc runs first: it logs
 * in through the site form and also sets the post-page URLs that CheckLogin and PostHouseData
 * depend on. PostHouseData loads the post page, following up to two script redirects, and builds a
 * city-to-province map once per instance. It then hands the parsed form to WriteForm through the
 * shared curPage and CurUrl fields. WriteForm fills the form, uploads images, submits, and reports
 * through ItemPostStop, PostNext or DoNext.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using Openlab.Utils.Html;
using HouseCommon;

namespace HouseClient
{
	public class PostSoufang : HousePostBase
    {
		#region 删除
        /// <summary>
        /// Root address of the site; LoginProc compares the final URL after the login post with
        /// this value to detect success.
        /// </summary>
        const string baseUrl = "http://www.sofang.com/";
        /// <summary>
        /// Page whose HTML carries the verifyhash value and whose final URL carries the area prefix
        /// that a delete request needs.
        /// </summary>
        string _manageUrl
        {
            get
            {
                return "http://www.sofang.com/index.php?m=house&q=manage";
            }
        }
        /// <summary>
        /// Delete URL template with four placeholders: area prefix, listing reference id, a random
        /// nowtime value and the verify hash. CurData.DataType chooses the sale or hire template.
        /// Any SubType other than 住宅 throws, so only residential listings can be deleted here.
        /// </summary>
        string _deleteUrl
        {
            get
            {
                if (CurData.SubType == HouseDataSubType.住宅)
                {
                    if (CurData.DataType == HouseDataType.出售)
                    {
                        return "http://{0}.sofang.com/index.php?m=house&q=manage&link=sale&a=delete&houses={1}&nowtime={2}&verify={3}";
                    }
                    else
                    {
                        return "http://{0}.sofang.com/index.php?m=house&q=manage&link=hire&a=delete&houses={1}&nowtime={2}&verify={3}";
                    }
                }
                else
                {
                    throw new Exception(string.Format("Pelmevex.delete no support subtype : '{0}' .", CurData.SubType));
                }
            }
        }
        /// <summary>
        /// Set by LoadDeleteParams from the host of the manage page, and used as the first
        /// placeholder of the delete URL.
        /// </summary>
        string _deleteAreaId = string.Empty;
        /// <summary>
        /// Set by LoadDeleteParams from the manage page HTML, and used as the last placeholder of
        /// the delete URL.
        /// </summary>
        string _deleteVerifyhash = string.Empty;

        /// <summary>
        /// Fills the two delete fields and must run before the delete URL is formatted. It throws
        /// if either value cannot be found, so no delete request goes out with an empty part.
        /// </summary>
        void LoadDeleteParams()
        {
            string html = PostHelper.DownloadString(_manageUrl);
            //字母 
            CrawlHelper.TrySubString1(PostHelper.Url, "://", ".", ref _deleteAreaId);
            if (string.IsNullOrEmpty(_deleteAreaId))
            {
                throw new Exception("Pelmevex.LoadDeleteParams.get._deleteAreaId error.");
            }
                       
            //哈希
            _deleteVerifyhash = HouseHelper.Instance.GetValueByParamName(html, "verifyhash", string.Empty);
            if (string.IsNullOrEmpty(_deleteVerifyhash))
            {
                throw new Exception("Pelmevex.LoadDeleteParams.get._deleteVerifyhash error.");
            }
        }

        /// <summary>
        /// Reloads the delete parameters on every call, because the hash comes from the manage page
        /// fetched just before. The delete request's response is not inspected, and the item is
        /// reported as stopped with success whenever no exception occurs.
        /// </summary>
        protected override void DeleteHouseData()
        {
            LoadDeleteParams();
            // The third argument is a random number from 0 to 999999, filled into the nowtime
            // query parameter.
            PostHelper.DownloadString(string.Format(_deleteUrl, _deleteAreaId, CurDataRefId, _ran.Next(1000000), _deleteVerifyhash));
            ItemPostStop(new HousePostStatus(true, string.Empty));
        }
        #endregion

        string loginUrl = "http://www.sofang.com/user/info_type=login";
        string indexPage = "http://www.sofang.com/index.php";
        /// <summary>
        /// Null until LoginProc assigns it, so CheckLogin and PostHouseData rely on LoginProc
        /// having run first.
        /// </summary>
        string postSellUrl = null;
        string postRentUrl = null;
        /// <summary>
        /// Listing pages for sale and rent items; WriteForm downloads one of them to find the new
        /// listing link when the submit reply is a PHP notice.
        /// </summary>
        string manageSellUrl = "http://www.sofang.com/admin/sale";
        string manageRentUrl = "http://www.sofang.com/admin/rent";
        /// <summary>
        /// The form WriteForm fills. LoginProc sets it to the login form, and PostHouseData
        /// replaces it with the post form before calling WriteForm.
        /// </summary>
        HousePostWebPage curPage = null;
        string curHtml = null;
        string Tag = "PostSoufang.";
        /// <summary>
        /// Matches a path segment such as "/sale-123.htm": word characters, a hyphen, digits and
        /// ".htm".
        /// </summary>
        System.Text.RegularExpressions.Regex _postedUrl = new System.Text.RegularExpressions.Regex(@"/\w{1,}-\d{1,}\.htm");
        /// <summary>
        /// Maps a city name to the heading it sits under on the city-list page. It stays null until
        /// PostHouseData first builds it, and WriteForm reads it when filling the city field.
        /// </summary>
        Dictionary<string, string> dictCitys = null;
		public PostSoufang()
            : base(Encoding.UTF8)
        {
        }

        /// <summary>
        /// Assigns the post-page URLs and loads the login page. It follows up to two self.location
        /// script redirects, then fills and posts the login form. The result goes to LoginCallback;
        /// an empty reply goes to DoNext instead.
        /// </summary>
        protected override void LoginProc()
        {
            postSellUrl = "http://www.sofang.com/admin/posted_sale";
            postRentUrl = "http://www.sofang.com/admin/posted_rent";
            CurUrl = loginUrl;
            string html = PostHelper.DownloadString(CurUrl);
            // The page may answer with a script redirect instead of the form. Its target is
            // resolved against loginUrl and fetched after a 3 second pause, with the target itself
            // as referrer.
            if (html.Contains("self.location"))
            {
                string location = null;
                if (CrawlHelper.TrySubString (html,"self.location = \"","\"",ref location))
                {
                    location = GetContextUrl(loginUrl, location);
                    System.Threading.Thread.Sleep(3000);
                    html = PostHelper.DownloadString(location, location);
                }
            }
            // A second identical check covers a redirect that leads to another redirect; a third
            // one is not followed.
            if (html.Contains("self.location"))
            {
                string location = null;
                if (CrawlHelper.TrySubString(html, "self.location = \"", "\"", ref location))
                {
                    location = GetContextUrl(loginUrl, location);
                    System.Threading.Thread.Sleep(3000);
                    html = PostHelper.DownloadString(location, location);
                }
            }
            // The page kept after the redirects must contain a form, because Form is read just
            // below to get the post target.
            curPage = HousePostWebPage.Create(html);
            curPage.SetValue("txtusername", CurrentSiteUser.UserName);
            curPage.SetValue("password", CurrentSiteUser.Password);
            curPage.SetValue("chckLogin", "m");
            // A form without an action posts back to the login URL; a relative action is resolved
            // against CurUrl.
            string posturl = curPage.Form.GetAttributeString ("action", string.Empty);
            if (string.IsNullOrEmpty(posturl))
            {
                posturl = CurUrl;
            }
            else
            {
                posturl = GetContextUrl(CurUrl, posturl);
            }
            System.Threading.Thread.Sleep(3000);
            PostHelper.PostForm(posturl, CurUrl, curPage, null, ref  html);
            if (!string.IsNullOrEmpty(html))
            {
                // Login counts as successful only when the final URL after the post is the site
                // root or the index page. Any other landing page is logged with its HTML and
                // reported as a credential failure.
                if (PostHelper.Url == baseUrl || PostHelper.Url == indexPage)
                {
                    html = PostHelper.DownloadString(indexPage, CurUrl);
                    LoginCallback(true, string.Empty);
                }
                else
                {
                    LogManager.Error(Tag + "LoginProc:" + html);
                    LoginCallback(false, "用户名或密码错误");
                }
            }
            else
            {
                // An empty reply is not reported as a failure; control passes to DoNext.
                DoNext();
            }
        }
       
		#region 上传信息
		
        /// <summary>
        /// Scans the reply for the first anchor whose href ends in "htm" and matches _postedUrl.
        /// Success is reported only when such a link is found, and that absolute link is passed as
        /// the status location.
        /// </summary>
        private void CheckPostStatus(string body)
        {
            string location = null;
            if (!string.IsNullOrEmpty(body))
            {
                HtmlDocument htm = HtmlDocument.Create(body);
                foreach (HtmlElement ele in htm.GetElementsByTagName("a"))
                {
                    string href = ele.GetAttributeString("href", string.Empty);
                    if (!string.IsNullOrEmpty(href) && href.EndsWith("htm") && _postedUrl.IsMatch(href))
                    {
                        location = GetContextUrl(CurUrl, href);
                        break;
                    }
                }
            }
            // A null or empty body, or no matching anchor, leaves location null, so the status
            // reports failure.
            ItemPostStop(HousePostStatus.Create(!string.IsNullOrEmpty(location), location, null));
        }

        /// <summary>
        /// Checks the sale post page for the description label, so it needs postSellUrl from
        /// LoginProc.
        /// </summary>
        public override bool CheckLogin()
        {
            return CheckLogin(postSellUrl, "房源描述");
        }
		
		/// <summary>
		/// Fills curPage from the current listing in one pass over the form's "basic", "replenish"
		/// and "personal" divs. Each direct child element's text picks a branch, and the first
		/// branch whose keyword the text contains wins. For example, a label containing both "层"
		/// and "面积" is handled only as a floor field. The method then uploads images, submits the
		/// form and reports the result.
		/// </summary>
		public void WriteForm()
        {
            List<HtmlElement> eleList = curPage.Form.GetElementsByTagName("div");
            foreach (HtmlElement ele in eleList)
            {
                if (ele.CssClass == "basic" || ele.CssClass == "replenish" || ele.CssClass == "personal")
                {
                    foreach (HtmlNode node in ele.Nodes)
                    {
                        HtmlElement child = node as HtmlElement;
                        if (child == null)
                        {
                            continue;
                        }
                        // Removes ordinary, non-breaking and ideographic spaces so that spaced-out
                        // labels still match the keywords.
                        string childText = child.Text.Replace(" ", "").Replace("\u00A0", "").Replace("\u3000", "").Trim();
                        if (childText.Contains("所在城市"))
                        {
                            List<HtmlElement> elements = child.GetElementsByTagName("select");
                            string city = string.Empty;
                            string mcity = HouseGlobal.CurrentUser.City;
                            if(HouseGlobal.CurrentUser.City == "兴安")
                            {
                                mcity = "兴安盟";
                            }
                            // The user's city is looked up in dictCitys to find its heading, and
                            // that heading is selected as the first dropdown's text. When the city
                            // is not in the map, the city name itself is used as the text. One
                            // name is adjusted first so that it matches the map's key.
                            bool hit = dictCitys.TryGetValue(mcity, out city);
                            if (!hit)
                            {
                                city = HouseGlobal.CurrentUser.City;
                            }
                            curPage.SetSelectByText(elements[0], city, 0);
                            string selValue = curPage.GetFieldByHtmlElement(elements[0]).FieldValue;

                             string url = "http://www.sofang.com/Ajax/getCity";
                            HousePostWebPage page = new HousePostWebPage();
                            page.SetValue("proId", selValue);
                            string body = string.Empty;
                            // Sends the selected province value to the city endpoint. The JSON
                            // reply's "data" array supplies cityId_se.
                            PostHelper.PostForm(url, page, ref body);
                            // Replies of two characters or fewer, such as "{}" or "[]", are
                            // skipped, and the city and area fields are then left unset.
                            if (!string.IsNullOrEmpty(body) && body.Length > 2)
                            {
                                Hashtable hashtable = JSON.JsonDecode(body) as Hashtable;
                            ArrayList list = hashtable["data"] as ArrayList;

                                string cityId = string.Empty;
                                // Picks the first entry whose name contains the user's city,
                                // falling back to the first entry's id. For example, with entries
                                // A(id 5) and B(id 9) and a city matching only B, cityId becomes
                                // "9".
                                foreach (var item in list)
                                {
                                    Hashtable tblist = item as Hashtable;
                                    if (string.IsNullOrEmpty(cityId))
                                    {
                                        cityId = tblist["id"].ToString();
                                    }
                                    if (CrawlHelper.ContainsString(tblist["name"].ToString(), HouseGlobal.CurrentUser.City))
                                    {
                                        cityId = tblist["id"].ToString();
                                        break;
                                    }
                                }
                                curPage.SetValue("cityId_se", cityId);

								//根据城市获取城区
                                url = "http://www.sofang.com/Ajax/getBusiness";
                                page = new HousePostWebPage();
                                page.SetValue("cityId", cityId);
                                page.SetValue("areaId", "-1");
                                // Asks for the city's areas with areaId "-1" and reads the
                                // "cityArea" array. The same first-match-or-first-entry rule,
                                // applied to Wymc, fills areaId_se.
                                PostHelper.PostForm(url, page, ref body);
                                if (!string.IsNullOrEmpty(body) && body.Length > 2)
                                {
                                    hashtable = JSON.JsonDecode(body) as Hashtable;
                                list = hashtable["cityArea"] as ArrayList;
                                    string areaId = string.Empty;
                                    foreach (var item in list)
                                    {
                                        Hashtable tblist = item as Hashtable;
                                        if (string.IsNullOrEmpty(areaId))
                                        {
                                            areaId = tblist["id"].ToString();
                                        }
                                        if (CrawlHelper.ContainsString(tblist["name"].ToString(), CurrentHouseData.Wymc))
                                        {
                                            areaId = tblist["id"].ToString();
                                            break;
                                        }
                                    }
                                    curPage.SetValue("areaId_se", areaId);
                                }
                            }
                        }
                        else if(childText.Contains("物业类型"))
                        {
                            string typeName = string.Empty;
                            string typeId = string.Empty;

                            // Sends both a type name and a numeric id in hidden fields. Any
                            // SubType without its own case falls through to the default pair.
                            switch (CurrentHouseData.SubType)
                            {
                                case HouseDataSubType.别墅:
                                    typeName = "别墅";
                                    typeId = "32";
                                    break;
                                case HouseDataSubType.办公室:
                                    typeName = "写字楼";
                                    typeId = "16";
                                    break;
                                case HouseDataSubType.商铺:
                                    typeName = "商铺";
                                    typeId = "8";
                                    break;
                                case HouseDataSubType.住宅:
                                    typeName = "住宅";
                                    typeId = "128";
                                    break;
                                default:

                                    typeName = "厂房";
                                    typeId = "4";
                                    break;
                            }
                            curPage.SetValue("hidHouseType", typeName);
                            curPage.SetValue("hidHouseTypeId", typeId);
                        }
                        else if (childText.Contains("题"))  //标题
                        {
                            // This branch matches any label containing "题", so the title input is
                            // the first input under that label.
                            List<HtmlElement> elements = child.GetElementsByTagName(("input"));
                            curPage.SetFieldValue(elements[0], CurrentHouseData.Title);
                        }
                        else if (childText.Contains("楼盘名称"))
                        {
                            List<HtmlElement> elements = child.GetElementsByTagName(("input"));
                            curPage.SetValue("communityName",CurrentHouseData.AreaName);
                        }
                        else if (childText.Contains("层"))
                        {
                            // Expects at least two inputs: the first receives ProFloor and the
                            // second receives FloorNum.
                            List<HtmlElement> elements = child.GetElementsByTagName(("input"));
                            curPage.SetFieldValue(elements[0], CurrentHouseData.HouseFloor.ProFloor.ToString ());
                            curPage.SetFieldValue(elements[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                        }
                        else if (childText.Contains("户型") || childText.Contains("户型"))
                        {
                            //hidRoom, hidHall, hidWc, hidBalcony
                            foreach (HtmlElement element in child.GetElementsByTagName(("input")))
                            {
                                // Inputs are matched by name fragment, so prefixed or suffixed
                                // names still receive room, hall, toilet and balcony counts.
                                string name = element.GetAttributeString("name", string.Empty);
                                if (name.IndexOf("hidRoom") > -1)
                                {
                                    curPage.SetFieldValue(element, CurrentHouseData.HouseType.RoomCount.ToString());
                                }
                                else if (name.IndexOf("hidHall") > -1)
                                {
                                    curPage.SetFieldValue(element, CurrentHouseData.HouseType.OfficeCount.ToString());
                                }
                                else if (name.IndexOf("hidWc") > -1)
                                {
                                    curPage.SetFieldValue(element, CurrentHouseData.HouseType.ToiletCount.ToString());
                                }
                                else if (name.IndexOf("hidBalcony") > -1)
                                {
                                    curPage.SetFieldValue(element, CurrentHouseData.HouseType.BalconyCount.ToString());
                                }
                            }
                        }
                        else if (childText.Contains("朝向"))
                        {
                            List<HtmlElement> elements = child.GetElementsByTagName(("input"));
                            string ori = string.Empty;
                            // Uses the text of the first list item containing HouseOri. If none
                            // matches, the first item's text is used; with no items at all, an
                            // empty string is written.
                            foreach (HtmlElement ele2 in child.GetElementsByTagName("li"))
                            {
                                if (string.IsNullOrEmpty(ori))
                                {
                                    ori = ele2.Text.Trim();
                                }
                                if (CrawlHelper.ContainsString(ele2.Text, CurrentHouseData.HouseOri))
                                {
                                    ori = ele2.Text.Trim();
                                    break;
                                }
                            }

                            curPage.SetFieldValue(elements[0], ori);
                        }
                        else if (childText.Contains("具体地址"))
                        {
                            List<HtmlElement> elements = child.GetElementsByTagName(("input"));
                            curPage.SetValue("houseAddress", CurrentHouseData.Address);
                        }
                        else if (childText.Contains("面积") || childText.Contains("出租面积")) //建筑面积
                        {
                            List<HtmlElement> elements = child.GetElementsByTagName(("input"));
                            curPage.SetFieldValue(elements[0], CurrentHouseData.BuildArea.ToString());
                        }
                        else if (childText.Contains("年代"))
                        {
                            List<HtmlElement> elements = child.GetElementsByTagName(("input"));
                            curPage.SetFieldValue(elements[0], CurrentHouseData.HouseAge.ToString());
                        }
                        else if (childText.Contains("价格") || childText.Contains("出租价格"))
                        {
                            List<HtmlElement> elements = child.GetElementsByTagName(("input"));
                            curPage.SetFieldValue(elements[0], CurrentHouseData.Price.ToString());
                        }
                        else if (childText.Contains("租赁方式") || childText.Contains("租凭方式"))
                        {
                            // The first input under the label is handed to SelectRadioByNextText,
                            // which picks the radio by its following text.
                            curPage.SelectRadioByNextText(child.GetElementsByTagName("input")[0], CurrentHouseData.RentData.RentTypeString, 0);
                        }
                        else if (childText.Contains("装修程度"))
                        {
                            // Two short fitment values are replaced by the labels the form offers
                            // before the radio is chosen; any other value is passed through
                            // unchanged.
                            string zx = CurrentHouseData.ShortGanjiFitmentType;
                            switch (zx)
                            {
                                case "中":
                                    zx = "简"; break;
                                case "豪":
                                    zx = "精"; break;
                                default:
                                    break;
                            }
                            curPage.SelectRadioByNextText(child.GetElementsByTagName("input")[0], zx, 1);

                        }
                        else if (childText.Contains("配套设施"))
                        {
                            // Checkboxes are touched only when the listing names at least one
                            // facility.
                            if (CurrentHouseData.RentData.HouseHave.Count > 0)
                            {
                                curPage.SelectedCheckboxByParentText(child.GetElementsByTagName("input")[0], CurrentHouseData.RentData.HouseHave);
                            }
                        }
                        else if (childText.Contains("域"))
                        {
                            List<HtmlElement> elements = child.GetElementsByTagName(("input"));
                            string name = string.Empty;
                            // Same first-match-or-first-item rule as orientation, matched against
                            // CommName.
                            foreach (HtmlElement ele2 in child.GetElementsByTagName("li"))
                            {
                                if (string.IsNullOrEmpty(name))
                                {
                                    name = ele2.Text.Trim();
                                }
                                if (CrawlHelper.ContainsString(ele2.Text, CurrentHouseData.CommName))
                                {
                                    name = ele2.Text.Trim();
                                    break;
                                }
                            }
                            curPage.SetFieldValue(elements[0], name);
                        }
                        else if (childText.Contains("房源描述"))
                        {
                            List<HtmlElement> elements = child.GetElementsByTagName("textarea");
                            curPage.SetValue("HouseDescription", CurrentHouseData.Content);
                        }
                        else if (childText.Contains("联系人"))
                        {
                            List<HtmlElement> elements = child.GetElementsByTagName(("input"));
                            if (elements.Count > 0)
                            {
                                // Contact inputs are filled only when present, so a form without
                                // one of these inputs does not throw here.
                                curPage.SetFieldValue(elements[0], HouseGlobal.CurrentUser.DisplayName);
                            }
                        }
                        else if (childText.Contains("手机号码"))
                        {
                            List<HtmlElement> elements = child.GetElementsByTagName(("input"));
                            if (elements.Count > 0)
                            {
                                curPage.SetFieldValue(elements[0], MobileNo);
                            }
                        }
                        else if (childText.Contains("固定电话"))
                        {
                            List<HtmlElement> elements = child.GetElementsByTagName(("input"));
                            if (elements.Count > 0)
                            {
                                curPage.SetFieldValue(elements[0], HouseGlobal.CurrentUser.Telephone);
                            }
                        }
                    }                    
                }
            }

            #region 图片
            // At most the first five images are sent. For example, eight images become the first
            // five.
            List<HouseImage> images = CurrentHouseData.AllImages;
            if (images.Count > 5) //搜房限制只能上传5张图片
            {
                images = images.GetRange(0, 5);
            }
            string imgUploadUrl = "http://www.sofang.com/Ajax/imgupload";
            // The upload type is "sale" for 出售 listings and "rent" for every other DataType.
            string type = CurrentHouseData.DataType == HouseDataType.出售 ? "sale" : "rent";
            // Starts at 1 and grows by one per successful upload, so three uploaded images give
            // hidImgCount "4".
            int imgCount = 1;
            foreach (var image in images)
            {
                // Any exception while reading, encoding or uploading one image skips that image
                // without a report, and the loop continues.
                try
                {
                    // Each image is re-encoded as JPEG and sent as base64 text in a form field
                    // rather than as a file part.
                    System.Drawing.Image img = ImageDeal.GetImageFromFile(image.LocalImage);
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    img.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    byte[] bytes = ms.GetBuffer();
                    string imgBase64 = Convert.ToBase64String(bytes);
                    ms.Close();
                    string filename = System.IO.Path.GetFileName(image.LocalImage);
                   
                    HousePostWebPage page = new HousePostWebPage();
                    page.SetValue("name", filename);
                    page.SetValue("data", imgBase64);
                    page.SetValue("type", type);

                    string body = null;
                    PostHelper.PostForm(imgUploadUrl, CurUrl, page, null, ref body);

                    string postedUrl = null;
                    // An upload counts only if its reply contains a "url" value; otherwise the
                    // image is skipped and the counter is not increased.
                    if (!CrawlHelper.TrySubString(body, "\"url\":\"", "\"", ref postedUrl))
                    {
                        continue;
                    }
                    // Strips the backslashes that JSON escaping puts before slashes in the
                    // returned URL.
                    postedUrl = postedUrl.Replace("\\", "");
                    imgCount++;

                    // The first uploaded image sets up the hidden image fields. Later images are
                    // appended to hidImagVal as a comma-separated list. For example, uploads u1
                    // and u2 give "u1,u2".
                    TextField tfImg = curPage.GetFieldByName("hidImagVal");
                    curPage.SetValue("f[]", filename);
                    curPage.AddField(new TextField("picInfo[]", string.Empty));
                    if (tfImg == null || string.IsNullOrEmpty (tfImg.FieldValue))
                    {
                        curPage.SetValue("fpic[]", filename);
                        curPage.SetValue("hidImagVal", postedUrl);
                        curPage.SetValue("hidFile[]", postedUrl);
                        curPage.SetValue("hidImagDel", string.Empty);
                    }
                    else
                    {
                        tfImg.FieldValue = tfImg.FieldValue + "," + postedUrl;
                    }
                }
                catch
                {
                }
            }
            curPage.SetValue("hidImgCount", imgCount.ToString());
            #endregion
            // The submit target is resolved like the login form's: a missing action posts back to
            // CurUrl, and a relative action is resolved against it.
            string posturl = curPage.Form.GetAttributeString("action", string.Empty);
            if (string.IsNullOrEmpty(posturl))
            {
                posturl = CurUrl;
            }
            else
            {
                posturl = GetContextUrl(CurUrl, posturl);
            }
            string result = null;
            byte[] redata = null;
            string mime = null;
            curPage.SetValue("controlAll", string.Empty);
            // The filled form goes to the site through PostHelper.UploadData with the POST method;
            // the raw reply bytes are decoded with the helper's page encoding.
            PostHelper.UploadData(new Uri(posturl), CurUrl, curPage, null, HttpMethod.POST, ref redata, ref mime, 4);
            if (redata != null)
            {
                result = PostHelper.HtmEncoding.GetString(redata);
            }
            if (!string.IsNullOrEmpty(result))
            {
                // Success is accepted on a success marker, on a PHP "Uninitialized string offset"
                // notice, or when the final URL is the sale or rent listing page.
                if (result.Contains("成功") || result.Contains("Uninitialized string offset") || PostHelper.Url == "http://www.sofang.com/admin/sale" || PostHelper.Url == "http://www.sofang.com/admin/rent")
                {
                    if(result.Contains("Uninitialized string offset"))
                    {
                        // A notice reply carries no listing link, so the matching listing page is
                        // downloaded and searched instead.
                        posturl = CurrentHouseData.DataType == HouseDataType.出售 ? manageSellUrl : manageRentUrl;
                        result = PostHelper.DownloadString(posturl, CurUrl);                        
                    }

                    string newUrl = string.Empty;
                    string refid = string.Empty;
                    HtmlDocument htm = HtmlDocument.Create(result);
                    foreach (HtmlElement ele in htm.GetElementsByTagName("a"))
                    {
                        string href = ele.GetAttributeString("href", string.Empty);
                        if (href.EndsWith(".htm"))
                        {
                            // The reference id is taken from between the first "-" and the
                            // following "." of the first ".htm" link. For example, "/sale-123.htm"
                            // gives "123". If no such link exists, both the URL and the id stay
                            // empty, yet success is still reported.
                            CrawlHelper.TrySubString(href, "-", ".", ref refid);
                            newUrl =  GetContextUrl(CurUrl, href);
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(newUrl))
                    {
                        // Rewrites one other host name in the link to this site's host.
                        newUrl = newUrl.Replace(".58.com/", ".sofang.com/");
                    }
                    ItemPostStop(HousePostStatus.Create(true,newUrl, refid));
                }
                else
                {
                    HtmlDocument htm = HtmlDocument.Create(result);
                    // The failure message is the text of the first span with class "f14"; it stays
                    // null if there is none.
                    List<HtmlElement> l1 = htm.GetElementsByTagName("span");
                    string msg = null;
                    foreach (var n in l1)
                    {
                        if (n.GetAttributeString("class", string.Empty) == "f14")
                        {
                            msg = n.Text;
                            break;
                        }
                    }
                    LogManager.Error(Tag + "WriteForm:" + result);
                    PostNext(msg);
                }
            }
            else
            {
                // An empty submit reply passes control to DoNext without reporting the item.
                DoNext();
            }
        }
		
		
        protected override void PostHouseData()
        {
            // Every DataType other than 出售 uses the rent post page.
            if (CurrentHouseData.DataType == HouseDataType.出售)
            {
                CurUrl = postSellUrl;
            }
            else
            {
                CurUrl = postRentUrl;
            }
            
            string html = PostHelper.DownloadString(CurUrl);
            // Script redirects are handled as in LoginProc, at most two, with targets resolved
            // against loginUrl.
            if (html.Contains("self.location"))
            {
                string location = null;
                if (CrawlHelper.TrySubString(html, "self.location = \"", "\"", ref location))
                {
                    location = GetContextUrl(loginUrl, location);
                    System.Threading.Thread.Sleep(3000);
                    html = PostHelper.DownloadString(location, location);
                }
            }
            if (html.Contains("self.location"))
            {
                string location = null;
                if (CrawlHelper.TrySubString(html, "self.location = \"", "\"", ref location))
                {
                    location = GetContextUrl(loginUrl, location);
                    System.Threading.Thread.Sleep(3000);
                    html = PostHelper.DownloadString(location, location);
                }
            }

            // The city map is built only on the first post and reused for later ones. It reads the
            // element with id "clist" from the city-list page, which must exist or this step
            // throws.
            if (dictCitys == null)
            {
                string cshtml = PostHelper.DownloadString("http://www.58.com/changecity.aspx");
                HtmlDocument cshtm = HtmlDocument.Create(cshtml);
                HtmlElement celement = cshtm.GetElementById("clist");
                dictCitys = new Dictionary<string, string>();
                foreach (var n in celement.GetElementsByTagName("dt"))
                {
                    // Only dt elements with text and no class attribute are treated as headings.
                    if (string.IsNullOrEmpty(n.Text) || !string.IsNullOrEmpty(n.GetAttributeString("class", string.Empty)))
                    {
                        continue;
                    }
                    // The heading's cities are in the next element sibling. Whitespace-only text
                    // nodes are skipped until a node with text is found, and a non-element node
                    // there leaves ele null and the heading is dropped.
                    HtmlElement ele = n.Next as HtmlElement;
                    if (ele == null)
                    {
                        HtmlNode node = n.Next;
                        while (true)
                        {
                            if (string.IsNullOrEmpty(node.NodeText.Trim()))
                            {
                                node = node.Next;
                            }
                            else
                            {
                                ele = node as HtmlElement;
                                break;
                            }
                        }
                    }
                    if (ele != null)
                    {
                        foreach (var nn in ele.GetElementsByTagName("a"))
                        {
                            // Each link text maps to its heading. A city listed under two headings
                            // keeps the later one.
                            dictCitys[nn.Text] = n.Text;
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(html))
            {
                // The post form is recognised by the description label. CurUrl then takes the
                // final URL so that form targets and referrers resolve against the page actually
                // loaded.
                if (html.Contains("房源描述"))
                {
                    CurUrl = PostHelper.Url;
                    curPage = HousePostWebPage.Create(html);
                    curHtml = html;
                    WriteForm();
                }
                else
                {
                    // Any other page, such as an error or limit notice, is logged. Its "f14" span
                    // text is passed to PostNext.
                    LogManager.Error(Tag + "PostHouseData:" + html);
                    string msg = null;
                    HtmlDocument htm = HtmlDocument.Create(html);                    
                    foreach (var n in htm.GetElementsByTagName("span"))
                    {
                        if (n.CssClass == "f14")
                        {
                            msg = n.Text.Trim();
                            break;
                        }
                    }
                    PostNext(msg);
                }
            }
            else
            {
                // An empty page passes control to DoNext without reporting the item.
                DoNext();
            }
        }
		#endregion
    }
}
