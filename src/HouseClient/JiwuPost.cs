/*
 * Automates a user's account on a property listing site: it logs in by filling and posting the
 * site's login form, then publishes, refreshes and deletes sale listings through the site's form
 * and action URLs. LoginProc has to succeed first, because the posting, refresh and delete
 * requests depend on the cookies it copies into PostHelper's cookie pool. PostHouseData downloads
 * the posting form and checks the account's publishing status. It then maps the listing's area
 * name to a site code, fills the labelled form sections, uploads up to six images, submits the
 * form and reads back the new listing's URL. Results go to LoginCallback, ItemPostStop or
 * PostNext, with failure text taken from GetErrorMsg or from fixed messages.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using HousePostCommon;
using System.Web;
using HouseCommon;
using System.Net;
using System.Drawing.Imaging;
using Openlab.Utils.Html;

namespace HouseClient
{
    public class JiwuPost : HousePostBase
    {
        string loginUrl = @"http://t.jiwu.com/";
        string sellUrl = @"http://t.jiwu.com/house!add.action";
        string Tag = @"JiwuPost.";
        /// <summary>
        /// Holds the form being filled. LoginProc and PostHouseData each replace it with the page
        /// they just downloaded.
        /// </summary>
        HousePostWebPage curPage = null;
        /// <summary>
        /// Cache that maps an area name to the site's area code. It is filled only while empty, so
        /// the area script is downloaded at most once per instance.
        /// </summary>
        Dictionary<string, string> dictArea = new Dictionary<string, string>();
        public JiwuPost() : base(System.Text.Encoding.UTF8)
        { }

        /// <summary>
        /// Pulls a readable failure message out of a response body. It tries a single-quoted
        /// alert(...) text first, then a double-quoted one, then the first div with class "logtips"
        /// that has non-blank text. It falls back to StringResource.FormError if none of these
        /// match.
        /// </summary>
        private string GetErrorMsg(string body, string tag)
        {
            string errorMsg = null;
            if (string.IsNullOrEmpty(errorMsg))
            {
                CrawlHelper.TrySubString(body, "alert('", "'", ref errorMsg);
            }
            if (string.IsNullOrEmpty(errorMsg))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", ref errorMsg);
            }
            if (string.IsNullOrEmpty(errorMsg))
            {
                HtmlDocument doc = HtmlDocument.Create(body);
                foreach (HtmlElement element in doc.GetElementsByTagName(@"div"))
                {
                    if (element.CssClass == @"logtips" && !string.IsNullOrEmpty(element.Text.Trim()))
                    {
                        errorMsg = element.Text.Trim();
                        break;
                    }
                }
            }
            // The raw body is logged under the caller's tag whether or not a message was found.
            LogManager.Error(Tag + tag + body);
            if (string.IsNullOrEmpty(errorMsg))
            {
                errorMsg = StringResource.FormError;
            }
            return errorMsg;
        }


        /// <summary>
        /// Fills the login page's form and posts it to the form's action URL.
        /// </summary>
        protected override void LoginProc()
        {
            string body = PostHelper.DownloadString(this.loginUrl);
            this.curPage = HousePostWebPage.Create(body);
            // Both the userName/password pair and the registerEntity.* pair are set, so the
            // credentials reach whichever field names the downloaded form uses.
            this.curPage.SetValue(@"userName", this.CurrentSiteUser.UserName);
            this.curPage.SetValue(@"password", this.CurrentSiteUser.Password);

            this.curPage.SetValue(@"registerEntity.userName", this.CurrentSiteUser.UserName);
            this.curPage.SetValue(@"registerEntity.password", this.CurrentSiteUser.Password);

            string action = curPage.Form.GetAttributeString("action", string.Empty);
            action = GetContextUrl(this.loginUrl, action);
            PostHelper.PostForm(action, loginUrl, this.curPage, null, ref body);
            // Login counts as successful if the body contains the "login succeeded" text, or if
            // the final URL after redirects lands on the home or agent home action.
            if (body.Contains(@"登录成功") || PostHelper.Url.Contains(@"/home!index.action") || PostHelper.Url.Contains(@"/agent!home.action"))
            {
                // Copies the login response's cookies into the pool so that later requests on the
                // site's subdomains are authenticated.
                this.GetUserCookie(loginUrl, @".jiwu.com");
                this.LoginCallback(true, string.Empty);
            }
            else
            {
                string errorMsg = GetErrorMsg(body, "LoginProc");
                // An errorId=1 parameter in the final URL replaces any scraped text with the
                // wrong-user message.
                if (HouseHelper.Instance.GetUrlParamByName(PostHelper.Url, @"errorId") == @"1")
                {
                    errorMsg = StringResource.LoginErrorUser;
                }
                LoginCallback(false, errorMsg);
            }
        }

        /// <summary>
        /// Reads the Set-Cookie header of the most recent response. A cookie already in the pool
        /// for url only has its value overwritten. Any other cookie is added with path "/" and the
        /// given domain, so it is sent to every host under that domain.
        /// </summary>
        private void GetUserCookie(string url, string domain)
        {
            CookieCollection cookies = this.PostHelper.GetCookiesFromReponseHeadEx(
              PostHelper.BrowseModel.Response.Headers["Set-Cookie"], PostHelper.BrowseModel.Response.ResponseUri.Host);

            foreach (Cookie item in cookies)
            {
                Cookie ckInPool = PostHelper.FindCookie(url, item.Name);
                if (ckInPool == null)
                {
                    PostHelper.SetCookie(new Cookie(item.Name, item.Value, @"/", domain));
                }
                else
                {
                    ckInPool.Value = item.Value;
                }
            }
        }

        /// <summary>
        /// Posts the current listing's id to the delete action. The response is not inspected, so
        /// the method returns true whatever the site answers.
        /// </summary>
        protected override bool RemoteDeleteHouseData()
        {
            string deleteUrl = @"http://t.jiwu.com/house!delete.action?isflag=-1&page=1";
            HousePostWebPage form = new HousePostWebPage();
            form.SetValue(@"pageSource", @"0");
            form.SetValue(@"ids", this.CurDataRefId);
            form.SetValue(@"mypage", @"1");
            string body = null;
            PostHelper.PostForm(deleteUrl, form, ref body);
            return true;
        }

        /// <summary>
        /// Reports success right after the delete request, whatever the site replied.
        /// </summary>
        protected override void DeleteHouseData()
        {
            RemoteDeleteHouseData();
            ItemPostStop(HousePostStatus.Create(true, string.Empty, string.Empty));
        }


        /// <summary>
        /// Requests the refresh action for the current listing id. The body is unused and success
        /// is reported without checking it.
        /// </summary>
        protected override void RefreshHouseData()
        {
            string url = "http://t.jiwu.com/house!refresh.action?id=" + this.CurDataRefId + @"&page=1&timestemp=0.39243840239942074";
            string body = PostHelper.DownloadString(url ,url);
            ItemPostStop(HousePostStatus.Create(true, string.Empty, string.Empty));
        }


        public override bool CheckLogin()
        {
            // Passes the posting page URL and the listing-title label text from that page's form
            // to the base check.
            return base.CheckLogin(sellUrl, @"房源标题：");
        }

        protected override void PostHouseData()
        {
            // Blocks the calling thread for 60 seconds before every posting attempt.
            Thread.Sleep(60000);
            this.CurUrl = sellUrl;
            string body = PostHelper.DownloadString(this.CurUrl , this.CurUrl);
            // The page's isflag parameter gates posting. -1 means the listing quota is full, -2,
            // -3 and -4 mean the account is not certified, and any other negative value means the
            // free posting count is exceeded. An empty value or a non-negative one lets posting go
            // on.
            string isflag = HouseHelper.Instance.GetValueByParamName(body, @"isflag", string.Empty);
            if (isflag == @"-1")
            {
                PostNext(@"您的房源库存已满,请先下架其他房源后发布");
                return;
            }
            else if (isflag == @"-2" || isflag == @"-4" || isflag == @"-3")
            {
                PostNext(@"您未通过认证，发布房源会自动放入待审核中");
                return;
            }
            else if (isflag.Length > 0 && int.Parse(isflag) < 0)
            {
                PostNext(@"您的房源发布数已超过免费次数！");
                return;
            }
   
            string scriptSrc = null;
            // The area table comes from the esfbuild script that the posting page links to. Each
            // line beginning "citys[" is split on single quotes, and its second value (name) is
            // mapped to its first (code).
            if (dictArea.Count == 0 && CrawlHelper.TrySubString(body, @"/js/esfbuild", @".js", ref scriptSrc))
            {
                HtmlDocument doc = HtmlDocument.Create(body);
                foreach (HtmlElement scriptElement in doc.GetElementsByTagName(@"script"))
                {
                    string src = scriptElement.GetAttributeString(@"src", string.Empty);
                    if (!string.IsNullOrEmpty(src))
                    {
                        if (src.Contains(@"/js/esfbuild"))
                        {
                            // The script's src may be relative, so it is resolved against the URL
                            // of the page just downloaded.
                            scriptSrc = GetContextUrl(PostHelper.Url, src);
                            break;
                        }
                    }
                }
                string script = PostHelper.DownloadString(scriptSrc, this.CurUrl);
                foreach (string item in script.Split('\n'))
                {
                    if (item.StartsWith(@"citys["))
                    {
                        string[] arr = HouseHelper.Instance.ParseJsParam(item, '\'');
                        dictArea[arr[1]] = arr[0];
                    }
                }
            }

            this.curPage = HousePostWebPage.Create(body);
     
  
            string area = null;
            // An exact name match is tried first. Otherwise the first dictionary entry for which
            // CrawlHelper.ContainsString(key, AreaName) holds is used. If neither finds a code,
            // the listing is skipped with the area error.
            if (!dictArea.TryGetValue(this.CurrentHouseData.AreaName, out area))
            {
                foreach (KeyValuePair<string, string> item in dictArea)
                {
                    if (CrawlHelper.ContainsString(item.Key, this.CurrentHouseData.AreaName))
                    {
                        area = item.Value;
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(area))
            {
                PostNext(StringResource.AreaError);
                return;
            }
            // Form sections are divs whose class contains "bdcont", and each is identified by its
            // label text. The community section takes the area name in its first input and the
            // area code in its second.
            foreach (HtmlElement div in curPage.Form.GetElementsByTagName(@"div"))
            {
                if (CrawlHelper.ContainsString(div.CssClass, @"bdcont"))
                {
                    string text = div.Text;
                    if (text.Contains(@"小区："))
                    {
                        List<HtmlElement> array = div.GetElementsByTagName(@"input");
                        curPage.SetFieldValue(array[0], this.CurrentHouseData.AreaName);
                        curPage.SetFieldValue(array[1], area);
                    }
                    else if (text.Contains(@"标题："))
                    {
                        List<HtmlElement> array = div.GetElementsByTagName(@"input");
                        curPage.SetFieldValue(array[0], this.CurrentHouseData.Title);
                    }
                    else if (text.Contains(@"面积："))
                    {
                        List<HtmlElement> array = div.GetElementsByTagName(@"input");
                        curPage.SetFieldValue(array[0], this.CurrentHouseData.BuildArea.ToString());
                    }
                    else if (text.Contains(@"售价："))
                    {
                        List<HtmlElement> array = div.GetElementsByTagName(@"input");
                        curPage.SetFieldValue(array[0], this.CurrentHouseData.Price.ToString());
                        // The average price is Price scaled by 10000 and divided by BuildArea,
                        // then truncated by the int cast. For example, Price 150 and BuildArea 100
                        // give 1,500,000 / 100 = 15000.
                        curPage.SetValue(@"house.averagePrice", ((int)(CurrentHouseData.Price * 10000.0 / this.CurrentHouseData.BuildArea)).ToString());
                    }
                    else if (text.Contains(@"户型："))
                    {
                        List<HtmlElement> array = div.GetElementsByTagName(@"input");
                        HouseType ht = this.CurrentHouseData.HouseType;
                        curPage.SetFieldValue(array[0], ht.RoomCount.ToString());
                        curPage.SetFieldValue(array[1], ht.OfficeCount.ToString());
                        curPage.SetFieldValue(array[2], ht.ToiletCount.ToString());
                    }
                    else if (text.Contains(@"情况："))
                    {
                        List<HtmlElement> array = div.GetElementsByTagName(@"select");
                        // The condition section's two selects take fitment type and orientation,
                        // each matched by option text through SetSelectByText with argument 2.
                        curPage.SetSelectByText(array[0], this.CurrentHouseData.ShortGanjiFitmentType, 2);
                        curPage.SetSelectByText(array[1], this.CurrentHouseData.ShortHouseOri, 2);
                    }
                    else if (text.Contains(@"楼层："))
                    {
                        List<HtmlElement> array = div.GetElementsByTagName(@"input");
                        curPage.SetFieldValue(array[0], this.CurrentHouseData.HouseFloor.ProFloor.ToString());
                        curPage.SetFieldValue(array[1], this.CurrentHouseData.HouseFloor.FloorNum.ToString());
                    }
                    else if (text.Contains(@"描述："))
                    {
                        List<HtmlElement> array = div.GetElementsByTagName(@"textarea");
                        curPage.SetFieldValue(array[0], this.CurrentHouseData.Content);
                    }
                }
            }

            // Only the first six images are uploaded.
            List<HouseImage> list = this.CurrentHouseData.AllImages;
            if (list.Count > 6)
            {
                list = list.GetRange(0, 6);
            }
            string posturl = @"http://t.jiwu.com/Upload?";
            foreach (HouseImage image in list)
            {
                    Dictionary<string, string> paramDict = new Dictionary<string, string>();
                    paramDict[@"Filename"] = Path.GetFileName(image.LocalImage);
                    paramDict[@"Upload"] = "Submit Query";
                    string uploadResult = UploadImage(image, paramDict, null, posturl, this.CurUrl, @"Filedata", "application/octet-stream");
                    if (uploadResult.StartsWith(@"http://"))
                    {
                        TextField isoverField = curPage.GetFieldByName(@"isover");
                        // isover keeps the first uploaded URL. Every image adds its own
                        // picremark/picpath pair, and picString gathers all URLs comma-separated,
                        // so uploads A and B give "A,B".
                        if (isoverField == null || string.IsNullOrEmpty(isoverField.FieldValue))
                        {
                            curPage.SetValue(@"isover", uploadResult.Trim());
                        }

                        curPage.AddField(new TextField(@"picremark", image.Title));
                        curPage.AddField(new TextField(@"picpath", uploadResult.Trim()));

                        TextField picStringField = curPage.GetFieldByName(@"picString");
                        if (picStringField == null || string.IsNullOrEmpty(picStringField.FieldValue))
                        {
                            curPage.SetValue(@"picString", uploadResult.Trim());
                        }
                        else
                        {
                            picStringField.FieldValue += @"," + uploadResult.Trim();
                        }
                    }
            }

            string postAction = curPage.Form.GetAttributeString("action", string.Empty);
            postAction = GetContextUrl(this.CurUrl, postAction);
            PostHelper.PostForm(postAction, this.CurUrl, curPage, null, ref body);
            // The outcome comes from the pagemsg parameter of the redirected URL, URL-decoded as
            // UTF-8. A message containing "success", or a body whose title is 404, counts as
            // posted.
            string errorMsg = HttpUtility.UrlDecode(HouseHelper.Instance.GetUrlParamByName(PostHelper.Url, @"pagemsg"), System.Text.Encoding.UTF8);
            if (errorMsg.Contains(@"成功") || body.Contains(@"<title>404</title>"))
            {
                string detailUrl = null;
                string refId = string.Empty;

                string recentlyUrl = @"http://t.jiwu.com/house!list.action";
                // The new listing's address is read from the listing page, taking the first link
                // whose href ends in ".html". The reference id is the part that
                // HouseIdHelper.Substring cuts from it between '/' and '.'.
                body = PostHelper.DownloadString(recentlyUrl, recentlyUrl);
                HtmlDocument doc = HtmlDocument.Create(body);
                foreach (HtmlElement element in doc.GetElementsByTagName(@"a"))
                {
                    string detial = element.GetAttributeString(@"href", string.Empty);
                    if (detial.EndsWith(@".html"))
                    {
                        detailUrl = GetContextUrl(this.CurUrl, detial);
                        refId = HouseIdHelper.Substring(detailUrl, '/', '.');
                        break;
                    }
                }
                // If no such link exists, success is still reported, with a null detail URL and an
                // empty reference id.
                ItemPostStop(HousePostStatus.Create(true, detailUrl, refId));
            }
            else
            {
                // On failure the decoded pagemsg text becomes the reason passed to PostNext.
                PostNext(errorMsg);
                return;
            }
        }
    }
}
