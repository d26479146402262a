/*
 * Automates logging in to a property listing site and publishing one sale or rental listing
 * through its HTML forms. LoginProc loads the login form into curPage and either submits it at
 * once or asks the user for an image code. The typed code comes back through
 * InputImageCodeCallback into SubmitLogin, which reports the outcome through LoginCallback.
 * PostHouseData loads the sale or rent form, resolves the community through GetAreaInfo (falling
 * back to AddAreaInfo), fills fields row by row from their labels, uploads images, posts the form
 * and scrapes the manage page for the new listing link. curPage, sessid and the community fields
 * are shared state that is set earlier in a pass and read later in it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Web;
using HouseCommon;
using Openlab.Utils;
using Openlab.Utils.Html;

namespace HouseClient
{
    public class EsfxxPost : HousePostBase
    {
        /// <summary>
        /// Parsed form currently being filled: the login form while logging in, then replaced by
        /// the listing form in PostHouseData.
        /// </summary>
        HousePostWebPage curPage = null;
        string Tag = "EsfxxPost.";
        string loginUrl = "http://www.esfxx.com/login.php";
		string sellManageUrl = "http://www.esfxx.com/user/house.php?ac=sale";
		string rentManageUrl = "http://www.esfxx.com/user/house.php?ac=rent";
		string sellUrl = "http://www.esfxx.com/user/house.php";
		string rentUrl = "http://www.esfxx.com/user/house.php?ac=pubrent";
		/// <summary>
		/// Limits automatic re-login to one attempt; it is cleared each time the listing form loads
		/// successfully.
		/// </summary>
		bool isReLogin = false;
		/// <summary>
		/// Read from the listing page and sent as a header with every image upload.
		/// </summary>
		string sessid = string.Empty;
		/// <summary>
		/// Community match filled by GetAreaInfo or AddAreaInfo; an empty _commonId means no match,
		/// so the form gets only the typed community name.
		/// </summary>
		string _areaName = null;
		string _address = null;
		string _commonId = null;

        public EsfxxPost()
            : base(Encoding.UTF8)
        {
        }

        /// <summary>
        /// Uses the form at index 1 of the login page. A "ckcod" field on that form means an image
        /// code is required, and login then finishes later in InputImageCodeCallback instead of
        /// here.
        /// </summary>
        protected override void LoginProc()
        {
            string body = PostHelper.DownloadString(loginUrl, loginUrl);
            body = HousePostWebPage.GetFormHtmlByIndex(body, 1);
            curPage = HousePostWebPage.Create(body);
            curPage.SetValue("user", CurrentSiteUser.UserName);
            curPage.SetValue("pwd", CurrentSiteUser.Password);
            curPage.SetValue("do", "index");
            TextField tbImgCode = curPage.GetFieldByName("ckcod");

            //需要输入图片验证码登录
            if (tbImgCode != null)
            {
                UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), "请输入登录验证码"));
            }
            else
            {
                SubmitLogin(string.Empty);
            }
        }

        public override Image ReGetImageCode()
        {
            // The random query value makes every request URL different, so a cached image is not
            // returned.
            string url = "http://www.esfxx.com/codeimg.php?web=" + _ran.Next().ToString();            
            return PostHelper.GetImage(url, loginUrl, null);
        }

        public override void ReGetImageCode(Action<Image> callback)
        {
            callback(ReGetImageCode());
        }

        /// <summary>
        /// When already logged in, the handler is stored but neither invoked here nor followed by a
        /// second submit.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            InputImageCodeCallbackHandler = callback;
            //已登录成功，验证码正确
            if (_isLogin)
            {
                return;
            }

            SubmitLogin(imageCode);
        }

        /// <summary>
        /// Submits curPage, so LoginProc must have loaded the login form first; an empty code
        /// leaves ckcod untouched.
        /// </summary>
        private void SubmitLogin(string imgCode)
        {
            if (!string.IsNullOrEmpty(imgCode))
            {
                curPage.SetValue("ckcod", imgCode);
            }

            string action = curPage.Form.GetAttributeString("action", string.Empty);
            action = GetContextUrl(loginUrl, action);

            string body = null;
            PostHelper.PostForm(action, loginUrl, curPage, null, ref body);

            // Any one of these markers counts as success, including an empty response.
            if (body.Contains("登录成功") || body.ToLower().Contains("location.href=\"/user/\"")
                 || body.Contains("http://www.esfxx.com/user/") || body.Length == 0)
            {
                // The user home page is read to check the account type before success is reported.
                body = PostHelper.DownloadString(GetContextUrl(loginUrl, "/user/"));
                if (InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(true, string.Empty);
                    InputImageCodeCallbackHandler = null;
                }
                // Company accounts fail login through LoginCallback, although the image-code
                // handler has already been told the code was accepted.
                if (body.Contains("用户类型：中介公司"))
                {
                    LoginCallback(false, "您是公司用户，不以发布房源。");
                    return;
                }
                
                LoginCallback(true, string.Empty);
            }
            else
            {
                string msg = null;
                // A bare "false" response is mapped to the wrong user or password message; other
                // responses are scraped for text.
                if (body == "false")
                {
                    msg = StringResource.LoginErrorUser;
                }
                else
                {
                    msg = GetErrorMessage(body, "SubmitLogin");
                }
                // A message mentioning the verification code goes only to the waiting handler so
                // the user can retry, and LoginCallback is not called; otherwise the handler is
                // closed with true and the failure goes to LoginCallback.
                if (msg.Contains("验证码") && InputImageCodeCallbackHandler != null)
                {
                    InputImageCodeCallbackHandler(false, msg);
                    InputImageCodeCallbackHandler = null;
                }
                else
                {
                    if (InputImageCodeCallbackHandler != null)
                    {
                        InputImageCodeCallbackHandler(true, string.Empty);
                        InputImageCodeCallbackHandler = null;
                    }
                    LoginCallback(false, msg);
                }
            }
        }

        /// <summary>
        /// Logs the whole body under Tag plus flag, then tries each source in order until one
        /// yields text: itMsg("…"), .Tips("…"), alert("…"), alert('…'), the first div whose class
        /// contains "noanys", the first span whose class is exactly "bt", and finally
        /// StringResource.FormError. For example, a body holding alert("密码错误") misses the first two
        /// patterns and returns 密码错误.
        /// </summary>
        private string GetErrorMessage(string body, string flag)
        {
            string msg = null;
            LogManager.Error(Tag + flag + ":" + body);
            CrawlHelper.TrySubString(body, "itMsg(\"", "\"", ref msg);

            if (string.IsNullOrEmpty(msg))
            {
                CrawlHelper.TrySubString(body, ".Tips(\"", "\"", ref msg);
            }

            if (string.IsNullOrEmpty(msg))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", ref msg);
            }

            if (string.IsNullOrEmpty(msg))
            {
                CrawlHelper.TrySubString(body, "alert('", "'", ref msg);
            }
            

            if (string.IsNullOrEmpty(msg))
            {
                HtmlDocument doc = HtmlDocument.Create(body);

                foreach (var ele in doc.GetElementsByTagName("div"))
                {
                    if (CrawlHelper.ContainsString(ele.CssClass, "noanys"))
                    {
                        msg = ele.Text.Trim().Replace("\n", "");
                        break;
                    }
                }

                if (string.IsNullOrEmpty(msg))
                {
                    foreach (var ele in doc.GetElementsByTagName("span"))
                    {
                        if (ele.CssClass == "bt")
                        {
                            msg = ele.Text.Trim();
                            break;
                        }
                    }

                    if (string.IsNullOrEmpty(msg))
                    {
                        msg = StringResource.FormError;
                    }
                }
            }


            return msg;
        }

        /// <summary>
        /// Passes the sale form URL and the label "名称：" to the base check.
        /// </summary>
        public override bool CheckLogin()
        {
            return CheckLogin(sellUrl, "名称：");
        }

        protected override void PostHouseData()
        {
            // CurUrl must be set first because GetAreaInfo, UploadImage and the form post all use
            // it as the referer.
            CurUrl = CurrentHouseData.DataType == HouseDataType.Sell ? sellUrl : rentUrl;
			string body = PostHelper.DownloadString(CurUrl, CurUrl);
            // The community label appears only when the listing form loaded; other pages are
            // handled by the branches below.
            if (body.Contains("小区名称："))
            {
				isReLogin = false;

                string formBody = HousePostWebPage.GetFormHtmlByIndex(body, 1);
                curPage = HousePostWebPage.Create(formBody);
                // Runs before the row loop so _commonId is ready when the community row is
                // reached.
                GetAreaInfo();

                // A fixed fallback value is sent when the page has no sessid.
                if (!CrawlHelper.TrySubString(body, "\"sessid\":\"", "\"", ref sessid))
                {
                    sessid = "SESSION_ID_PLACEHOLDER";
                }

                // Each row is matched by the label in its th, or by the whole row text if there is
                // none, and the first matching branch ends with continue, so a row is filled once
                // even when its text holds several labels.
                foreach (var tr in curPage.Form.GetElementsByTagName("tr"))
                {                    
                    string value = null;
                    var eles = tr.GetElementsByTagName("th");
                    if (eles.Count > 0)
                    {
                        value = eles[0].Text;
                    }

                    //Tag<th>标签不存在时，直接取上层标签的值
                    if (string.IsNullOrEmpty(value))
                    {
                        value = tr.Text;
                    }
                    
                    // Removes normal, non-breaking and ideographic spaces, so a label written as
                    // "户 型：" still matches "户型：".
                    value = value.Replace(" ", "").Replace("\u00A0", "").Replace("\u3000", "");


                    if (value.Contains("小区名称："))
                    {
						if (string.IsNullOrEmpty(_commonId))
						{
							curPage.SetValue("commName", CurrentHouseData.AreaName);
						}
						else
						{
							curPage.SetValue("commId", _commonId);
							curPage.SetValue("commName", _areaName);
						}
                        continue;
                    }

                    if (value.Contains("户型："))
                    {
                        eles = tr.GetElementsByTagName("select");
                        HouseType type = CurrentHouseData.HouseType;

                        // The four selects are read in order as rooms, halls, toilets and
                        // balconies.
                        curPage.SetFieldValue(eles[0], type.RoomCount.ToString());
                        curPage.SetFieldValue(eles[1], type.OfficeCount.ToString());
                        curPage.SetFieldValue(eles[2], type.ToiletCount.ToString());
                        curPage.SetFieldValue(eles[3], type.BalconyCount.ToString());
                        continue;
                    }

                    // The second input holds the price on the sale form, while on the rent form
                    // the second and third inputs take the floor and total floor values.
                    if (value.Contains("建筑面积："))
                    {
                        eles = tr.GetElementsByTagName("input");
						curPage.SetFieldValue(eles[0], CurrentHouseData.BuildArea.ToString());
						if (CurrentHouseData.DataType == HouseDataType.Sell)
                        {
							curPage.SetFieldValue(eles[1], CurrentHouseData.Price.ToString());
                        }
                        else
                        {
                            curPage.SetFieldValue(eles[1], CurrentHouseData.HouseFloor.ProFloor.ToString());
                            curPage.SetFieldValue(eles[2], CurrentHouseData.HouseFloor.FloorNum.ToString());
                        }
                        continue;
                    }

                    if (value.Contains("楼层："))
                    {
						eles = tr.GetElementsByTagName("input");
						curPage.SetFieldValue(eles[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
						curPage.SetFieldValue(eles[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
						eles = tr.GetElementsByTagName("select");
						curPage.SetFieldValue(eles[0], CurrentHouseData.HouseAge.ToString());
                        continue;
                    }

                    if (value.Contains("房屋类型："))
                    {
                        eles = tr.GetElementsByTagName("select");

                        // The second select is always set to "商品房" whatever the data says.
                        curPage.SetSelectByText(eles[0], CurrentHouseData.SubTypeName, 1);
                        curPage.SetSelectByText(eles[1], "商品房", 1);
						curPage.SetSelectByText(eles[2], CurrentHouseData.ShortGanjiFitmentType, -1);
						curPage.SetSelectByText(eles[3], CurrentHouseData.HouseOri, -1);
                        continue;
                    }

                    if (value.Contains("出租方式："))
                    {
                        eles = tr.GetElementsByTagName("select");

						curPage.SetSelectByText(eles[0], CurrentHouseData.RentData.RentTypeString, 1);
						curPage.SetSelectByText(eles[1], CurrentHouseData.SubTypeName, 1);
						curPage.SetSelectByText(eles[2], CurrentHouseData.ShortGanjiFitmentType, -1);
						curPage.SetSelectByText(eles[3], CurrentHouseData.HouseOri, -1);
                        continue;
                    }

                    if (value.Contains("付款方式："))
                    {
                        eles = tr.GetElementsByTagName("select");
						curPage.SetFieldValue(eles[0], CurrentHouseData.RentData.Payment.PayNum.ToString());
						curPage.SetFieldValue(eles[1], CurrentHouseData.RentData.Payment.DepositNum.ToString());
						eles = tr.GetElementsByTagName("input");
						curPage.SetFieldValue(eles[0], CurrentHouseData.Price.ToString());
                        continue;
                    }

                    if (value.Contains("房源特色：") || value.Contains("房源配置："))
                    {
                        eles = tr.GetElementsByTagName("input");
						// Checkboxes are ticked by the text next to them, from HouseHave and then
						// from Traffic split on commas, so "地铁,公交" ticks two boxes.
						curPage.SelectedCheckboxByNextText(eles[0], CurrentHouseData.RentData.HouseHave, true);
						if (!string.IsNullOrEmpty(CurrentHouseData.Traffic))
                        {
							List<string> list = new List<string>(CurrentHouseData.Traffic.Split(','));
                            curPage.SelectedCheckboxByNextText(eles[0], list, true);
                        }
                        continue;
                    }

                    if (value.Contains("标题："))
                    {
                        eles = tr.GetElementsByTagName("input");
						// The title is cut with CrawlHelper.SubString to 20 before it is set.
						curPage.SetFieldValue(eles[0], CrawlHelper.SubString(CurrentHouseData.Title, 20));
                        continue;
                    }

                    if (value.Contains("房源描述："))
                    {
                        eles = tr.GetElementsByTagName("textarea");
                        // <br> and <p> become line breaks, </p> is dropped and GetInnerText strips
                        // the remaining tags; "<p>a</p><p>b</p>" becomes "\r\na\r\nb", and
                        // trimming then gives "a\r\nb".
                        Regex brReg = new Regex("<br>|<p>", RegexOptions.IgnoreCase);
                        string desc = brReg.Replace(CurrentHouseData.Content, "\r\n");
                        Regex pReg = new Regex("</p>", RegexOptions.IgnoreCase);
                        desc = pReg.Replace(desc, string.Empty);
                        desc = HouseHelper.Instance.GetInnerText(desc).Trim();

                        curPage.SetFieldValue(eles[0], desc);
                        continue;
                    }
                }

                // Runs after the fields are filled and before the post, because it adds the image
                // fields to curPage.
                UploadImage();
                string action = curPage.Form.GetAttributeString("action", string.Empty);
                action = GetContextUrl(CurUrl, action);
                PostHelper.PostForm(action, CurUrl, curPage, null, ref body);

                // An empty response goes to DoNext instead of being parsed for an error.
                if (!string.IsNullOrEmpty(body))
                {
                    if (body.Contains("成功"))
                    {
                        string detailUrl = null;
                        string houseId = null;

						CurUrl = CurrentHouseData.DataType == HouseDataType.Sell ? sellManageUrl : rentManageUrl;
						body = PostHelper.DownloadString(CurUrl, CurUrl);
                        HtmlDocument doc = HtmlDocument.Create(body);

                        // The first link matching 1 to 10 digits plus ".html" is taken as the new
                        // listing; if none matches, success is still reported with a null URL and
                        // id.
                        var reg = new Regex("\\d{1,10}\\.html");
                        foreach (var ele in doc.GetElementsByTagName("a"))
                        {
                            string href = ele.GetAttributeString("href", string.Empty);
                            if (reg.IsMatch(href))
                            {
                                detailUrl = GetContextUrl(CurUrl, href);
                                houseId = HouseIdHelper.Substring(detailUrl, '/', '.');
                                break;
                            }
                        }

                        ItemPostStop(HousePostStatus.Create(true, detailUrl, houseId));
                    }
                    else
                    {
                        string msg = GetErrorMessage(body, "PostHouseData 2");
                        PostNext(msg);
                    }
                }
                else
                {
                    DoNext();
                }
            }
            else if (body.Contains("实名认证"))
            {
                PostNext("请先登录网站，完成身份证认证");
            }
            else if (PostHelper.Url.EndsWith("account.html"))
            {
                PostNext("请先登录网站，完成身份证认证");
            }
			else if (body.Contains("href=\"login.php"))
			{
				if (isReLogin == false)
				{
                    isReLogin = true;
					LoginCallback = (bool login, string msg) => 
                        {
							if (login)
							{
								PostHouseData();
							}
							else
							{
								PostNext(msg);
							}
						};
					LoginProc();
				}
				else
				{
					PostNext("登录信息丢失，请重新登录软件");	
				}
			}
            else
            {
                string msg = GetErrorMessage(body, "PostHouseData");
                PostNext(msg);
            }
        }

		/// <summary>
		/// Uploads at most the first six images and records the returned URLs in the form fields
		/// that are later posted with curPage.
		/// </summary>
		void UploadImage()
		{
			List<HouseImage> allImages = CurrentHouseData.AllImages;
			if (allImages.Count > 6)
			{
                allImages = allImages.GetRange(0, 6);
			}
			
			// Header values are sent with each upload; "do" is overwritten per image with its
			// 1-based position, so six images send 1 to 6.
			string host = "http://www.esfxx.com//SWFUpload/";
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["w"] = "100";
			headers["h"] = "75";
			headers["do"] = "1";
			headers["Upload"] = "Submit Query";
            headers["sessid"] = sessid;

			int jj = 1;
			foreach (HouseImage hi in allImages)            
			{
                headers["do"] = jj.ToString(); 
                jj++;

				string ret = UploadImage(hi, headers, null, host, CurUrl, "Filedata", "image/jpeg");
				if (!string.IsNullOrEmpty(ret))
				{
					// A reply starting with "thumsrc" carries the image URL after the first '|'.
					if (ret.StartsWith("thumsrc"))
					{
                        curPage.AddField(new TextField("caseIntro", hi.Title));
						string url = ret.Split('|')[1];
						TextField f1 = curPage.GetFieldByName("casepics");
						TextField f2 = curPage.GetFieldByName("caseintros");
                        // The first stored image also becomes casedef, and later ones are appended
                        // with commas, so casepics grows as "u1,u2" with caseintros in the same
                        // order.
                        if(f1 == null || string.IsNullOrEmpty(f1.FieldValue))
						{
							curPage.SetValue("casepics", url);
							curPage.SetValue("casedef", url);
							curPage.SetValue("caseintros", hi.Title);
						}
						else
						{
							f1.FieldValue = f1.FieldValue + "," + url;
							f2.FieldValue = f2.FieldValue + "," + hi.Title;
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the previous match so values from an earlier listing are never reused, then
		/// searches the community list by AreaName. The first entry with both a link and a span
		/// becomes the fallback, while one whose link text contains AreaName replaces it and ends
		/// the search. The id comes from the link's rel attribute.
		/// </summary>
		void GetAreaInfo()
		{
			_commonId = null;
			_areaName = null;
			_address = null;
			string url = "http://www.esfxx.com/user/commlist.php?k=" + CurrentHouseData.AreaName;
			// The false argument lets Uri escape the area name placed in the query.
			Uri uri = new Uri(url, false);
			string realUrl = null;
			string ret = null;
			PostHelper.DownloadString(uri, CurUrl, null, ref ret, ref realUrl);
			HtmlDocument doc = HtmlDocument.Create(ret);
			foreach (HtmlElement li in doc.GetElementsByTagName("li"))
			{
				var aList = li.GetElementsByTagName("a");
				var spanList = li.GetElementsByTagName("span");
				if (aList.Count > 0 && spanList.Count > 0)
				{
					if (string.IsNullOrEmpty(_commonId))
					{
						_commonId = aList[0].GetAttributeString("rel", string.Empty);
						_areaName = aList[0].Text.Trim();
						_address = spanList[0].Text.Trim();
					}
					//优先选择名称相等
					if (CrawlHelper.ContainsString(aList[0].Text, CurrentHouseData.AreaName))
					{
						_commonId = aList[0].GetAttributeString("rel", string.Empty);
						_areaName = aList[0].Text.Trim();
						_address = spanList[0].Text.Trim();
						break;
					}
				}
			}
			if (string.IsNullOrEmpty(_commonId))
			{
				// With no match at all, AddAreaInfo is tried; if that also fails, _commonId stays
				// empty and only the typed name is posted.
				AddAreaInfo();
			}
		}

		/// <summary>
		/// Opens the add-community form and returns without changes when the page says to contact
		/// support. Otherwise it fills the region selects, name and address from their row labels
		/// and posts the form back to the same URL. On "添加成功" the new id is read from the script
		/// that sets the commId value, and the name and address are taken from the listing data.
		/// </summary>
		void AddAreaInfo()
		{
			string uri = "http://www.esfxx.com/user/commlist.php?ac=addnew";
			string ret = PostHelper.DownloadString(uri, CurUrl);
			if(ret.Contains("请联系客服添加"))
			{
				return;
			}

			HousePostWebPage webPage = HousePostWebPage.Create(ret);
			foreach (HtmlElement tr in webPage.Form.GetElementsByTagName("tr"))
			{
				string ty = tr.Text;
				// "区域：" is tested before "名称：", and a row is filled by the first of these labels
				// its text contains.
				if (ty.Contains("区域："))
				{
					var list = tr.GetElementsByTagName("select");
					webPage.SetSelectByText(list[0], CurrentHouseData.Wymc, 0);
					webPage.SetSelectByText(list[1], CurrentHouseData.CommName, 0);
				}
				else if (ty.Contains("名称："))
				{
					var list = tr.GetElementsByTagName("input");
					webPage.SetFieldValue(list[0], CurrentHouseData.AreaName);
				}
				else if (ty.Contains("地址："))
				{
					var list = tr.GetElementsByTagName("input");
					webPage.SetFieldValue(list[0], CurrentHouseData.Address);
				}  
			}

			PostHelper.PostForm(uri, uri, webPage, null, ref ret);
			if (!string.IsNullOrEmpty(ret) && ret.Contains("添加成功"))
			{
				CrawlHelper.TrySubString(ret, "commId\").attr(\"value\",\"", "\"", ref _commonId);
				_areaName = CurrentHouseData.AreaName;
				_address = CurrentHouseData.Address;
			}
		}
    }
}
