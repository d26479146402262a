/*
 * Logs in to a city-specific housing classifieds site and posts, refreshes or removes sale and
 * rental listings, using HTTP form traffic through the inherited PostHelper. LoginProc builds the
 * login, sale and rent URLs from CityId, checks the user name, performs the real login and reports
 * the outcome through LoginCallback. PostHouseData depends on those URLs and on the session
 * cookies. It loads the add form, fills fields by matching row labels, resolves area codes through
 * GetAreaInfo, uploads images and submits, then reports through ItemPostStop or PostNext. curPage
 * holds the form being built and is shared by these three methods, and dictAreas caches the parsed
 * area list across posts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using Openlab.Utils.Html;
using System.Web;
using System.Text.RegularExpressions;
using System.IO;
using System.Threading;

namespace HouseClient
{
    /// <summary>
    /// Posting driver for one site; page text is decoded as gbk unless a step switches
    /// PostHelper.HtmEncoding for a single request.
    /// </summary>
    public class Sjz98Post : HousePostBase
    {
        /// <summary>
        /// Community id taken from the word-lookup response in GetAreaInfo; when it stays empty,
        /// GetAreaInfo falls back to the cached district list.
        /// </summary>
        private string _areaId;

        /// <summary>
        /// These three URLs stay empty until LoginProc builds them from CityId, so LoginProc has to
        /// run before CheckLogin, GetCookie or PostHouseData read them.
        /// </summary>
        private string loginUrl = string.Empty;
        private string sellUrl = string.Empty;
        private string rentUrl = string.Empty;

        /// <summary>
        /// Prefix placed in front of every log entry that GetErrorMsg writes.
        /// </summary>
        private string Tag = "Sjz98Post.";

        /// <summary>
        /// Form under construction. LoginProc fills it with login fields, PostHouseData replaces it
        /// with the parsed add form, and GetAreaInfo writes area fields into it.
        /// </summary>
        private HousePostWebPage curPage = null;

        /// <summary>
        /// District-to-communities map parsed from area.js. It is filled only while empty, so later
        /// posts reuse it. NameAndValue does not override equality, so keys are compared by
        /// reference.
        /// </summary>
        private Dictionary<NameAndValue, List<NameAndValue>> dictAreas = new Dictionary<NameAndValue, List<NameAndValue>>();

        /// <summary>
        /// Allows one automatic re-login per failed form load. It is set before re-login and
        /// cleared again once the form page loads.
        /// </summary>
        private bool isReLogin = false;

        public Sjz98Post()
            : base(Encoding.GetEncoding("gbk"))
        {
        }

        /// <summary>
        /// Copies the cookies from the last response's Set-Cookie header into the helper's jar with
        /// path "/" and a leading-dot domain, so every subdomain receives them. A cookie already
        /// known for sellUrl only has its value updated, which avoids a second entry with the same
        /// name.
        /// </summary>
        private void GetCookie()
        {
            CookieCollection cookies = this.PostHelper.GetCookiesFromReponseHeadEx(this.PostHelper.BrowseModel.Response.Headers["Set-Cookie"], this.PostHelper.BrowseModel.Response.ResponseUri.Host);
            foreach (Cookie cookie in cookies)
            {
                // Looks the cookie up against sellUrl, which LoginProc assigns before calling this
                // method.
                Cookie old = this.PostHelper.FindCookie(sellUrl, cookie.Name);
                if (old == null)
                {
                    this.PostHelper.SetCookie(new Cookie(cookie.Name, cookie.Value, "/", ".98.com"));
                }
                else
                {
                    old.Value = cookie.Value;
                }
            }
        }

        protected override void LoginProc()
        {
            loginUrl = "http://" + this.CityId + ".98.com/publog.asp";
            sellUrl = "http://" + this.CityId + ".98.com/vip/chushou/add.asp";
            rentUrl = "http://" + this.CityId + ".98.com/vip/chuzu/add.asp";
            // Keep-alive stays on for the whole login exchange; PostHouseData switches it off
            // after submitting.
            this.PostHelper.BrowseModel.KeepAlive = true;

            // Loads the login entry page and then the login page itself, each with the login page
            // as referer. Only the cookies of the last response matter here, and GetCookie
            // collects them next.
            string body = this.PostHelper.DownloadString("http://" + this.CityId + ".98.com/denglu", loginUrl);
            body = this.PostHelper.DownloadString(loginUrl, loginUrl);

            GetCookie();

            // Marks the username check as an XMLHttpRequest, as a script on the page would send
            // it.
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["X-Requested-With"] = "XMLHttpRequest";

            curPage = new HousePostWebPage();
            curPage.SetValue("Action", "post");
            // The first check sends the credentials URL-encoded as UTF-8.
            curPage.SetValue("username", HttpUtility.UrlEncode(this.CurrentSiteUser.UserName, Encoding.UTF8));
            curPage.SetValue("password", HttpUtility.UrlEncode(this.CurrentSiteUser.Password, Encoding.UTF8));
            string url = GetContextUrl(loginUrl, "http://" + CityId + ".98.com/checkusername");
            // The check response is read as UTF-8 and the previous encoding is restored right
            // after. Otherwise later gbk pages would decode with the wrong encoding.
            Encoding partEncoding = this.PostHelper.HtmEncoding;
            this.PostHelper.HtmEncoding = Encoding.UTF8;
            this.PostHelper.PostForm(url, loginUrl, curPage, headers, ref body);
            this.PostHelper.HtmEncoding = partEncoding;
            // Any non-empty answer other than "yes" triggers one more check with the unencoded
            // credentials; its answer replaces the first one.
            if (!string.IsNullOrEmpty(body) && body != "yes")
            {
                curPage.SetValue("username", this.CurrentSiteUser.UserName);
                curPage.SetValue("password", this.CurrentSiteUser.Password);
                url = GetContextUrl(loginUrl, "http://" + CityId + ".98.com/checkusername");
                partEncoding = this.PostHelper.HtmEncoding;
                this.PostHelper.HtmEncoding = Encoding.UTF8;
                this.PostHelper.PostForm(url, loginUrl, curPage, headers, ref body);
                this.PostHelper.HtmEncoding = partEncoding;
            }

            // An empty answer or "yes" counts as a passed check. The real login then posts user
            // name, password, tab and submit button, and drops the Action field that only the
            // check needs.
            if (string.IsNullOrEmpty(body) || body == "yes")
            {
                string loginLink = "http://" + this.CityId + ".98.com/dologin";
                curPage.SetValue("tab", "0");
                curPage.SetValue("username", this.CurrentSiteUser.UserName);
                curPage.SetValue("password", this.CurrentSiteUser.Password);
                curPage.Remove("Action");
                curPage.SetValue("btnSubmit", "登录");

                // The real login is a plain form post without the XMLHttpRequest header.
                PostHelper.PostForm(loginLink, loginUrl, curPage, null, ref body);

                string startUrl = string.Empty;

                // The login response redirects by script. The target inside location.href='...' is
                // resolved against loginUrl and fetched so the session is completed, and success
                // is then reported without inspecting that page.
                CrawlHelper.TrySubString(body, ".location.href='", "'", ref startUrl);
                startUrl = GetContextUrl(loginUrl, startUrl);
                body = this.PostHelper.DownloadString(startUrl, startUrl);

                this.LoginCallback(true, string.Empty);
            }
            else
            {
                // A failed check maps its answer to a message: "no2" gives the wrong-password
                // text, "no" gives the unknown-user text, and anything else gives the generic
                // LoginErrorUser string.
                string errMsg = StringResource.LoginErrorUser;
                if (body == "no2")
                {
                    errMsg = "您输入的密码有误";
                }
                else if (body == "no")
                {
                    errMsg = "该用户名不存在";
                }
                this.LoginCallback(false, errMsg);
            }
        }

        /// <summary>
        /// Fills the area fields of curPage (Select1 to Select4, word, wordid, address). Province
        /// and city codes come from the page script, with fixed defaults when they are missing.
        /// Community codes come from a server lookup by AreaName, or else from the district list in
        /// area.js. CurUrl must already point at the form page.
        /// </summary>
        private void GetAreaInfo(string body)
        {
            _areaId = string.Empty;

            string v1 = string.Empty;
            string v2 = string.Empty;

            // When the page has no v1 or v2 value, a fixed province code and the current CityId
            // are used instead.
            if (!CrawlHelper.TrySubString(body, "v1:'", "'", ref v1))
            {
                v1 = "hebei";
            }
            if (!CrawlHelper.TrySubString(body, "v2:'", "'", ref v2))
            {
                v2 = this.CityId;
            }
            curPage.SetValue("Select1", v1);
            curPage.SetValue("Select2", v2);
            curPage.SetValue("word", CurrentHouseData.AreaName);

            string url = GetContextUrl(this.CurUrl, "/getcommunityword");

            var page = new HousePostWebPage();
            page.SetValue("word", System.Web.HttpUtility.UrlEncode(CurrentHouseData.AreaName));
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["X-Requested-With"] = "XMLHttpRequest";

            // Posts the URL-encoded area name to the lookup service; the reply replaces body only
            // inside this method.
            PostHelper.PostForm(url, this.CurUrl, page, headers, ref body);

            if (!string.IsNullOrEmpty(body))
            {
                var doc = HtmlDocument.Create(body);
                // Only the first link in the reply is used. Its idd, code and code2 attributes
                // become wordid, Select3 and Select4.
                foreach (var el in doc.GetElementsByTagName("a"))
                {
                    _areaId = el.GetAttributeString("idd", string.Empty);
                    curPage.SetValue("wordid", _areaId);
                    curPage.SetValue("Select3", el.GetAttributeString("code", string.Empty));
                    curPage.SetValue("Select4", el.GetAttributeString("code2", string.Empty));
                    break;
                }
            }

            if (string.IsNullOrEmpty(_areaId))
            {
                // area.js is downloaded and parsed only while the cache is empty, so every later
                // post reuses the first parse.
                if (dictAreas.Count == 0)
                {
                    string urlarea = GetContextUrl(this.CurUrl, "/js/area.js");
                    body = this.PostHelper.DownloadString(urlarea, this.CurUrl);

                    string sjzString = null;
                    // Takes the text between the quoted city of the current user and the next
                    // "}}}},", then skips past the first "items:{" so only the district entries
                    // remain.
                    if (CrawlHelper.TrySubString(body, "'" + HouseGlobal.CurrentUser.City + "'", "}}}},", ref sjzString))
                    {
                        string ItemsString = "items:{";

                        int startindex = sjzString.IndexOf(ItemsString);
                        sjzString = sjzString.Substring(startindex + ItemsString.Length);

                        //'栾城':{items:{'北环张段学区': '北环张段学区:zdxq',},val:'luancheng'}}}},
                        Regex regPattern = new Regex("}},");
                        // Splits the remaining text into one chunk per district. In each chunk the
                        // text before "items:{" gives the district name and val, and the text
                        // after it holds the community entries.
                        string[] subSjz = regPattern.Split(sjzString);
                        foreach (string sjzStr in subSjz)
                        {
                            startindex = sjzStr.IndexOf(ItemsString);

                            string nameValues = sjzStr.Substring(0, startindex);
                            string areasString = sjzStr.Substring(startindex + ItemsString.Length);
                            string[] sjzAreaArray = areasString.Split(',');

                            string name = null;
                            string val = null;

                            CrawlHelper.TrySubString(nameValues, "'", "'", ref name);
                            CrawlHelper.TrySubString(nameValues, "val:'", "'", ref val);
                            NameAndValue col = new NameAndValue() { Name = name, Value = val };

                            dictAreas[col] = new List<NameAndValue>();

                            // Each comma-separated entry is split on ':' and entries without a
                            // colon are skipped. The name is the first part without quotes, cut
                            // after its first space, and the value is the second part without
                            // quotes. Example: "'x y':'z'" gives name "y" and value "z".
                            foreach (string areaStr in sjzAreaArray)
                            {
                                string[] arrF = areaStr.Split(':');
                                if (arrF.Length < 2)
                                {
                                    continue;
                                }

                                string areaNa = arrF[0].Replace("'", "");
                                startindex = areaNa.IndexOf(' ');
                                if (startindex > -1)
                                {
                                    areaNa = areaNa.Substring(startindex + 1);
                                }

                                dictAreas[col].Add(new NameAndValue() { Name = areaNa, Value = arrF[1].Replace("'", "") });
                            }
                        }
                    }
                }

                string areaID = string.Empty;
                string commID = string.Empty;

                // The defaults are the first district's value and the first community of that
                // district. A district whose name contains Wymc replaces them, together with its
                // community whose name contains CommName. Example: with districts A(a1) and
                // B(b1,b2), Wymc matching B and CommName matching b2, the result is B and b2; if
                // CommName matches nothing, it is B and b1.
                foreach (var item in dictAreas)
                {
                    if (string.IsNullOrEmpty(areaID))
                    {
                        areaID = item.Key.Value;
                    }
                    foreach (var comm in item.Value)
                    {
                        if (string.IsNullOrEmpty(commID))
                        {
                            commID = comm.Value;
                            break;
                        }
                    }

                    if (CrawlHelper.ContainsString(item.Key.Name, CurrentHouseData.Wymc))
                    {
                        areaID = item.Key.Value;
                        commID = string.Empty;

                        foreach (var comm in item.Value)
                        {
                            if (string.IsNullOrEmpty(commID))
                            {
                                commID = comm.Value;
                            }

                            if (CrawlHelper.ContainsString(comm.Name, CurrentHouseData.CommName))
                            {
                                commID = comm.Value;
                                break;
                            }
                        }

                        break;
                    }
                }
                curPage.SetValue("Select3", areaID);
                curPage.SetValue("Select4", commID);
            }

            // The address is set in both branches, whether the lookup found a community or not.
            curPage.SetValue("address", CurrentHouseData.Address);
        }

        public override bool CheckLogin()
        {
            // Counts the session as logged in when the sale form page contains the title label
            // text.
            return base.CheckLogin(sellUrl, "标题");
        }

        /// <summary>
        /// Pulls a readable error out of a response by trying these sources in order: a
        /// single-quoted alert, a double-quoted alert, the text after two line breaks in a centered
        /// paragraph, a span with class f14, and finally the whole body when it is under 50
        /// characters. Example: "&lt;script&gt;alert('x')&lt;/script&gt;" gives "x". The full body
        /// is always logged, and FormError is returned when nothing matched.
        /// </summary>
        private string GetErrorMsg(string body, string tag)
        {
            string errMsg = null;

            if (string.IsNullOrEmpty(errMsg))
            {
                CrawlHelper.TrySubString(body, "alert('", "'", ref errMsg);
            }
            if (string.IsNullOrEmpty(errMsg))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", ref errMsg);
            }
            if (string.IsNullOrEmpty(errMsg))
            {
                CrawlHelper.TrySubString(body, "<p align=center><br><br>", "<br>", ref errMsg);
            }
            if (string.IsNullOrEmpty(errMsg))
            {
                HtmlDocument doc = HtmlDocument.Create(body);
                foreach (var el in doc.GetElementsByTagName("span"))
                {
                    if (CrawlHelper.ContainsString(el.CssClass, "f14"))
                    {
                        errMsg = el.Text.Trim();
                        break;
                    }
                }
            }

            // Short plain answers are returned as they are. Example: a body of "no" gives the
            // message "no".
            if (string.IsNullOrEmpty(errMsg) && body.Length < 50)
            {
                errMsg = body.Trim();
            }

            LogManager.Error(Tag + tag + body);

            if (string.IsNullOrEmpty(errMsg))
            {
                errMsg = StringResource.FormError;
            }
            return errMsg;
        }


        protected override void RefreshHouseData()
        {
            // Refreshes the listing with one GET to the member listing page, with only= set to the
            // stored ref id and cityclass set to chushou for second-hand sales and chuzu
            // otherwise. The response is not checked, and success is reported either way.
            string hType = CurrentHouseData.DataType == HouseDataType.SecondHandHouse ? "chushou" : "chuzu";
            string redirctUrl = "http://" + CityId + ".98.com/myuser/info.asp?page=1&mark=0&only=" + CurDataRefId + "&method=only&cityclass=" + hType;
            PostHelper.DownloadString(redirctUrl, redirctUrl);

            base.ItemPostStop(HousePostStatus.Create(true, string.Empty, string.Empty));
        }

        protected override bool RemoteDeleteHouseData()
        {
            string hType = CurrentHouseData.DataType == HouseDataType.SecondHandHouse ? "chushou" : "chuzu";
            // Same request pattern as RefreshHouseData but with method xjone. The method returns
            // true without examining the response.
            string redirctUrl = "http://" + CityId + ".98.com/myuser/info.asp?page=1&mark=0&xjone=" + CurDataRefId + "&method=xjone&cityclass=" + hType;
            PostHelper.DownloadString(redirctUrl, redirctUrl);

            return true;
        }

        protected override void DeleteHouseData()
        {
            // Deletion is reported as successful whatever the remote request returned.
            this.RemoteDeleteHouseData();
            base.ItemPostStop(HousePostStatus.Create(true, string.Empty, string.Empty));
        }



        /// <summary>
        /// Posts the current listing. It loads the sale or rent form, fills it from
        /// CurrentHouseData by row labels and fixed field names, uploads up to ten images, waits
        /// and submits. It reports through ItemPostStop on success or PostNext on failure, and
        /// re-logs in once when the form asks for a login.
        /// </summary>
        protected override void PostHouseData()
        {
            // Requests this page before loading the form, and again right before the submit.
            PostHelper.DownloadString(GetContextUrl(sellUrl, "/myuser/_a.asp"));

            // CurUrl selects the form, and GetAreaInfo and the upload and submit calls use it as
            // referer and as the base for relative URLs.
            this.CurUrl = CurrentHouseData.DataType == HouseDataType.SecondHandHouse ? sellUrl : rentUrl;
            string body = this.PostHelper.DownloadString(this.CurUrl, this.CurUrl);

            // The title label is present only on the real form, so its absence leads to the error
            // and re-login branch.
            if (body.Contains("标题"))
            {
                // Clears the retry flag so a later failed load may re-login again.
                isReLogin = false;
                curPage = HousePostWebPage.Create(body);

                // Area fields are set before the row loop. Any row field with the same name, such
                // as the address input, ends up with the row's value.
                GetAreaInfo(body);

                // Each row is identified by the text of its first th, else its first td, else the
                // whole row text. The first label in the chain it contains decides the mapping, so
                // the order of the branches matters.
                foreach (var tr in curPage.Form.GetElementsByTagName("tr"))
                {
                    string headText = null;
                    var ths = tr.GetElementsByTagName("th");
                    if (ths.Count > 0)
                    {
                        headText = ths[0].Text;
                    }
                    else
                    {
                        var tds = tr.GetElementsByTagName("td");
                        if (tds.Count > 0)
                        {
                            headText = tds[0].Text;
                        }
                        else
                        {
                            headText = tr.Text;
                        }
                    }

                    // Inputs are filled in the order RoomCount, OfficeCount, ToiletCount; the
                    // fourth input receives HouseAge for a sale and BuildArea for a rental.
                    if (headText.Contains("房屋户型"))
                    {
                        var inputs = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseType.RoomCount.ToString());
                        curPage.SetFieldValue(inputs[1], CurrentHouseData.HouseType.OfficeCount.ToString());
                        curPage.SetFieldValue(inputs[2], CurrentHouseData.HouseType.ToiletCount.ToString());

                        if (CurrentHouseData.DataType == HouseDataType.SecondHandHouse)
                        {
                            curPage.SetFieldValue(inputs[3], CurrentHouseData.HouseAge.ToString());
                        }
                        else
                        {
                            curPage.SetFieldValue(inputs[3], CurrentHouseData.BuildArea.ToString());
                        }
                    }
                    else if (headText.Contains("出租方式"))
                    {
                        var inputs = tr.GetElementsByTagName("input");
                        curPage.SelectRadioByNextText(inputs[0], CurrentHouseData.RentData.RentType == RentType.EntireRenting ? "整套" : "单间");
                    }
                    else if (headText.Contains("供求"))
                    {
                        var inputs = tr.GetElementsByTagName("input");
                        curPage.SelectRadioByNextText(inputs[0], CurrentHouseData.DataType == HouseDataType.SecondHandHouse ? "出售" : "出租");
                    }
                    else if (headText.Contains("建筑年代"))
                    {
                        var inputs = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseAge.ToString());
                    }
                    else if (headText.Contains("房屋朝向"))
                    {
                        var inputs = tr.GetElementsByTagName("select");
                        curPage.SetSelectByText(inputs[0], CurrentHouseData.ShortHouseOri.ToString());
                    }
                    else if (headText.Contains("楼层"))
                    {
                        var inputs = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.HouseFloor.ProFloor.ToString());
                        curPage.SetFieldValue(inputs[1], CurrentHouseData.HouseFloor.FloorNum.ToString());
                    }
                    else if (headText.Contains("地段"))
                    {
                        var inputs = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.CommName);
                        curPage.SetFieldValue(inputs[1], CurrentHouseData.Address);
                    }
                    else if (headText.Contains("历史经营"))
                    {
                        var inputs = tr.GetElementsByTagName("input");
                        // Joins BaseService with commas and drops the trailing one. Example:
                        // ["a","b"] gives "a,b", and an empty list gives "".
                        StringBuilder sb = new StringBuilder();
                        if (CurrentHouseData.ShopData.BaseService.Count > 0)
                        {
                            foreach (var s in CurrentHouseData.ShopData.BaseService)
                            {
                                sb.Append(s + ",");
                            }
                            if (sb.Length > 0)
                            {
                                sb.Remove(sb.Length - 1, 1);
                            }
                        }
                        curPage.SetFieldValue(inputs[0], sb.ToString());
                    }
                    else if (headText.Contains("产权年限"))
                    {
                        var inputs = tr.GetElementsByTagName("select");
                        // The sale and rent forms place different selects in this row, so each
                        // branch sets its own order.
                        if (CurrentHouseData.DataType == HouseDataType.SecondHandHouse)
                        {
                            curPage.SetSelectByText(inputs[0], CurrentHouseData.PrivilegeYear);
                            curPage.SetSelectByText(inputs[1], CurrentHouseData.ShortGanjiFitmentType, 1);
                            curPage.SetSelectByText(inputs[2], CurrentHouseData.SubTypeName, 1);
                            curPage.SetSelectByText(inputs[3], CurrentHouseData.Jyxz, 1);
                        }
                        else
                        {
                            curPage.SetSelectByText(inputs[0], CurrentHouseData.ShortHouseOri);
                            curPage.SetSelectByText(inputs[1], CurrentHouseData.ShortGanjiFitmentType, 1);
                            curPage.SetSelectByText(inputs[2], CurrentHouseData.SubTypeName, 1);
                        }
                    }
                    else if (headText.Contains("类型"))
                    {
                        var inputs = tr.GetElementsByTagName("select");
                        // Stores, offices and other house types also set mianji from BuildArea.
                        // For ordinary housing the sale form uses selects 0, 2 and 3 while the
                        // rent form uses 2, 0 and 1 for the same values.
                        if (CurrentHouseData.SubType == HouseDataSubType.Store)
                        {
                            curPage.SetValue("mianji", CurrentHouseData.BuildArea.ToString());
                            curPage.SetSelectByText(inputs[0], CurrentHouseData.ShopData.Type);
                        }
                        else if (CurrentHouseData.SubType == HouseDataSubType.Office)
                        {
                            curPage.SetValue("mianji", CurrentHouseData.BuildArea.ToString());
                            curPage.SetSelectByText(inputs[0], CurrentHouseData.OfficeData.Type);
                        }
                        else if (CurrentHouseData.IsOtherHouse)
                        {
                            curPage.SetValue("mianji", CurrentHouseData.BuildArea.ToString());
                            curPage.SetSelectByText(inputs[0], CurrentHouseData.SubTypeName);
                        }
                        else
                        {
                            if (CurrentHouseData.DataType == HouseDataType.SecondHandHouse)
                            {
                                curPage.SetSelectByText(inputs[0], CurrentHouseData.SubTypeName);
                                curPage.SetSelectByText(inputs[2], CurrentHouseData.ShortHouseOri, 1);
                                curPage.SetSelectByText(inputs[3], CurrentHouseData.ShortGanjiFitmentType, 1);
                            }
                            else
                            {
                                curPage.SetSelectByText(inputs[2], CurrentHouseData.SubTypeName);
                                curPage.SetSelectByText(inputs[0], CurrentHouseData.ShortHouseOri, 1);
                                curPage.SetSelectByText(inputs[1], CurrentHouseData.ShortGanjiFitmentType, 1);
                            }
                        }
                    }
                    else if (headText.Contains("房屋配置"))
                    {
                        var inputs = tr.GetElementsByTagName("input");
                        curPage.SelectedCheckboxByNextText(inputs[0], CurrentHouseData.RentData.HouseHave, false);
                    }
                    else if (headText.Contains("总价"))
                    {
                        var inputs = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.Price.ToString());

                        // Bit 2 of HouseExtType ticks the second input. Example: 3 & 2 = 2 ticks
                        // it, while 1 & 2 = 0 leaves it unchanged.
                        if ((CurrentHouseData.HouseExtType & 2) == 2)
                        {
                            curPage.GetFieldByHtmlElement(inputs[1]).Checked = true;
                        }
                    }
                    else if (headText.Contains("租金"))
                    {
                        var inputs = tr.GetElementsByTagName("input");
                        curPage.SetFieldValue(inputs[0], CurrentHouseData.Price.ToString());
                        inputs = tr.GetElementsByTagName("select");
                        curPage.SetSelectByText(inputs[0], CurrentHouseData.RentData.Payment.To58String(), -1);
                    }
                    else if (headText.Contains("标题"))
                    {
                        var inputs = tr.GetElementsByTagName("input");
                        if (inputs.Count > 0)
                        {
                            curPage.SetFieldValue(inputs[0], CurrentHouseData.Title);
                        }
                    }
                    else if (headText.Contains("房源描述") || headText.Contains("补充说明"))
                    {
                        var inputs = tr.GetElementsByTagName("textarea");
                        // Turns HTML content into plain text. <br> and <p> become CRLF, </p> is
                        // removed, and the remaining tags are stripped before trimming. Example:
                        // "a<br>b</p>" gives "a\r\nb".
                        Regex reBr = new Regex("<br>|<p>", RegexOptions.IgnoreCase);
                        string newContent = reBr.Replace(CurrentHouseData.Content, "\r\n");
                        Regex rePl = new Regex("</p>", RegexOptions.IgnoreCase);
                        newContent = rePl.Replace(newContent, string.Empty);
                        newContent = HouseHelper.Instance.GetInnerText(newContent).Trim();

                        curPage.SetFieldValue(inputs[0], newContent);
                    }
                }

                // Relies on the enum order: only subtypes declared after ZhengZu get the jiage
                // field.
                if (CurrentHouseData.SubType > HouseDataSubType.ZhengZu)
                {
                    curPage.SetValue("jiage", CurrentHouseData.Price.ToString());
                }
                curPage.SetValue("bm_a", CurrentHouseData.BuildArea.ToString());
                curPage.SetValue("mianji1", CurrentHouseData.BuildArea.ToString());
                // mianji2 is BuildArea minus 8. Example: 90 gives "82".
                curPage.SetValue("mianji2", (CurrentHouseData.BuildArea - 8f).ToString());
                curPage.SetValue("lianxiren", DisplayName);
                curPage.SetValue("mobile", this.MobileNo);
                curPage.SetValue("flo", CurrentHouseData.HouseFloor.ProFloor.ToString());
                curPage.SetValue("floors", CurrentHouseData.HouseFloor.FloorNum.ToString());

                // allspell is built with both the First and All options, and spell with the
                // default options, both from AreaName.
                string spell = Gipmis.Client.Utils.SpellHelper.MakeSpellCode(CurrentHouseData.AreaName, Gipmis.Client.Utils.SpellOptions.First
                    | Gipmis.Client.Utils.SpellOptions.All);
                string spell2 = Gipmis.Client.Utils.SpellHelper.MakeSpellCode(CurrentHouseData.AreaName);
                curPage.SetValue("spell", spell2);
                curPage.SetValue("allspell", spell);

                curPage.SetValue("btnSubmit", "立即发布");
                string uploadUrl;

                var imgs = CurrentHouseData.AllImages;
                // At most ten images are uploaded. Example: with 12 images only the first 10 are
                // sent and titlepicid is set to "1".
                if (imgs.Count > 10)
                {
                    imgs = imgs.GetRange(0, 10);
                    curPage.SetValue("titlepicid", "1");
                }

                // pos counts every attempted upload, failed ones included, so TfileUploadNum ends
                // as the number attempted. Example: 3 images leave pos at 4 and send "3".
                int pos = 1;
                uploadUrl = GetContextUrl(this.CurUrl, "/fileupload.asp");
                foreach (var item in imgs)
                {
                    var imageFile = new FileInfo(item.LocalImage);

                    // Extra values passed to UploadImage with each file. Name and size come from
                    // the local file, and the rest are fixed.
                    Dictionary<string, string> header = new Dictionary<string, string>();
                    header["uid"] = "123";
                    header["id"] = "WU_FILE_0";
                    header["name"] = Path.GetFileName(item.LocalImage);
                    header["type"] = "image/jpeg";
                    header["size"] = imageFile.Length.ToString();
                    header["lastModifiedDate"] = "Mon Jul 14 2014 19:20:06 GMT+0800 (北京时间)";

                    string rsellUrl = base.UploadImage(item, header, null, uploadUrl, CurUrl, "file", "image/jpeg");

                    if (!string.IsNullOrEmpty(rsellUrl))
                    {
                        string imgUrl = string.Empty;
                        // The image URL is read from the "result" value of the upload reply. The
                        // first one becomes titlepic and titlepic2, and every one is added as
                        // another filepath field.
                        if (CrawlHelper.TrySubString(rsellUrl, "\"result\" :\"", "\"", ref imgUrl))
                        {
                            var lastf = curPage.GetFieldByName("titlepic2");
                            if (lastf == null || string.IsNullOrEmpty(lastf.FieldValue))
                            {
                                curPage.SetValue("titlepic2", imgUrl);
                                curPage.SetValue("titlepic", imgUrl);
                            }

                            curPage.AddField(new TextField("filepath", imgUrl));
                        }
                    }

                    pos++;
                }
                curPage.SetValue("TfileUploadNum", (pos - 1).ToString());

                string actionUrl = curPage.Form.GetAttributeString("action", string.Empty);
                // The form action may be relative, so it is resolved against CurUrl.
                actionUrl = GetContextUrl(this.CurUrl, actionUrl);

                PostHelper.BrowseModel.KeepAlive = true;

                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers["X-Requested-With"] = "XMLHttpRequest";

                // Blocks the calling thread for 30 seconds, then repeats the earlier page request
                // and submits the form; body is replaced by the submit response.
                Thread.Sleep(30000);
                PostHelper.DownloadString(GetContextUrl(sellUrl, "/myuser/_a.asp"));
                PostHelper.PostForm(actionUrl, this.CurUrl, curPage, null, ref body);

                PostHelper.BrowseModel.KeepAlive = false;

                // Success is recognized either by the success text in the body or by a final URL
                // containing sucess.asp. The ref id is the idd parameter of that URL, or of the
                // info link found on the page.
                if (body.Contains("发布成功") || this.PostHelper.Url.Contains("sucess.asp"))
                {
                    string infoUrl = string.Empty;
                    string refID = string.Empty;
                    if (this.PostHelper.Url.Contains("/sucess.asp?"))
                    {
                        infoUrl = this.PostHelper.Url;
                        refID = HouseHelper.Instance.GetUrlParamByName(infoUrl, "idd");
                    }
                    else
                    {
                        HtmlDocument doc = HtmlDocument.Create(body);
                        foreach (var a in doc.GetElementsByTagName("a"))
                        {
                            if (CrawlHelper.ContainsString(a.Text, "查看信息"))
                            {
                                infoUrl = a.GetAttributeString("href", string.Empty);
                                infoUrl = GetContextUrl(actionUrl, infoUrl);
                                refID = HouseHelper.Instance.GetUrlParamByName(infoUrl, "idd");
                                break;
                            }
                        }
                    }

                    // infoUrl and refID stay empty when neither source gave them, and success is
                    // still reported.
                    base.ItemPostStop(HousePostStatus.Create(true, infoUrl, refID));

                }
                else
                {
                    string errMsg = GetErrorMsg(body, "PostHouseData 2:");
                    PostNext(errMsg);
                }

            }
            else
            {
                // A login prompt on the first failure resets the cookie jar and points
                // LoginCallback at a callback that reruns this method on success or reports the
                // message on failure. It then logs in again, and isReLogin stops a second retry.
                string errMsg = GetErrorMsg(body, "PostHouseData:");
                if (errMsg.Contains("请登录后") && !isReLogin)
                {
                    isReLogin = true;
                    PostHelper.BrowseModel.Cookies = new CookieContainer();
                    LoginCallback = (l, m) =>
                    {
                        if (l)
                        {
                            PostHouseData();
                        }
                        else
                        {
                            PostNext(m);
                        }
                    };
                    LoginProc();
                }
                else
                {
                    PostNext(errMsg);
                }
            }
        }



        #region Nested type: NameAndValue

        /// <summary>
        /// Holder for a display name and its code, used as both key and item in dictAreas; equality
        /// is by reference.
        /// </summary>
        public class NameAndValue
        {
            public string Name;

            public string Value;
        }
        #endregion
    }

}
