/*
 * Automates a property listing site account: it logs in by filling the site's login form, then
 * publishes, deletes or refreshes house listings for the current user. LoginProc downloads the
 * login page, posts the credentials, follows a meta refresh and sorts the account by marker text
 * in the reply, reporting through LoginCallback and remembering the page that CheckLogin later
 * checks. PostHouseData picks a form by sale or rent and by subtype, fills each table row by
 * matching its label text, uploads images and submits. If the form request lands on the login
 * page, it logs in again once and retries through a replaced callback. Delete and refresh post
 * empty forms to endpoints keyed by CurDataRefId, and every operation replaces the shared curPage
 * before using it.
 */
using Openlab.Utils.Html;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;

namespace HouseClient
{
    public class YinShaPost : HousePostBase
    {
        #region local variables
        /// <summary>
        /// Prefix for log messages, so a logged error names this class and the method that wrote
        /// it.
        /// </summary>
        private string Tag = "YinShaPost.";

        /// <summary>
        /// POST: loginUrl;
        /// </summary>
        private string loginUrl = "http://esf.yinsha.com/login/index.html";

        /// <summary>
        /// 当前页面
        /// </summary>
        private HousePostWebPage curPage = null;

        /// <summary>
        /// 判断是否已经登陆的url
        /// </summary>
        private string loginCheckUrl = null;

        /// <summary>
        /// 是否正在重新登陆
        /// </summary>
        private bool _isReLogin = false;
        #endregion

        /// <summary>
        /// The base class reads and writes site pages as UTF-8.
        /// </summary>
        public YinShaPost()
            : base(System.Text.Encoding.UTF8)
        {
        }

        /// <summary>
        /// Reports its outcome only through LoginCallback, and each path through the method calls
        /// it exactly once, with true or with false and a message.
        /// </summary>
        protected override void LoginProc()
        {
            var html = this.PostHelper.DownloadString(this.loginUrl);
            if (!string.IsNullOrEmpty(html))
            {
                // The downloaded form keeps its own hidden fields; only the name and password
                // fields are overwritten before posting.
                curPage = HousePostWebPage.Create(html);
                curPage.SetValue("name", this.CurrentSiteUser.UserName);
                curPage.SetValue("passwd", this.CurrentSiteUser.Password);
                string postUrl = HousePostBase.GetContextUrl(this.loginUrl, curPage.Form.GetAttributeString("action", ""));
                //登录
                this.PostHelper.PostForm(postUrl, loginUrl, curPage, null, ref html);
                if (!string.IsNullOrEmpty(html))
                {
                    string refreshUrl = null;
                    // A successful login reply carries a meta refresh of the form ;URL='...'. The
                    // target is fetched and remembered as the login check page, so the membership
                    // markers below are read from the refreshed page, not from the post reply.
                    if (CrawlHelper.TrySubString(html, ";URL='", "'", ref refreshUrl))
                    {
                        refreshUrl = HousePostBase.GetContextUrl(this.loginUrl, refreshUrl);
                        this.loginCheckUrl = refreshUrl;
                        html = this.PostHelper.DownloadString(refreshUrl);
                    }
                    // Either VIP marker counts as a VIP account, and only VIP accounts get the
                    // expiry check below.
                    if (html.Contains("您是银沙房产VIP") || html.Contains("银沙二手房VIP会员"))
                    {
                        if (string.IsNullOrEmpty(this.loginCheckUrl))
                            this.loginCheckUrl = "http://esf.yinsha.com/user/";
                        // The expiry date is the text between the validity label and the next full
                        // stop. If it is missing or does not parse, TryParse fails and the login
                        // succeeds without any expiry check.
                        string dateStr = null;
                        CrawlHelper.TrySubString(html, "有效期至", "。", ref dateStr);
                        var deadDate = DateTime.Now;
                        if (DateTime.TryParse(dateStr, out deadDate))
                        {
                            // Compared with the server date at midnight: an expiry of yesterday is
                            // earlier and is refused, while an expiry of today is not earlier and
                            // still logs in.
                            if (deadDate < HouseGlobal.SrvDateTime.Date)   //如果到期
                            {
                                this.LoginCallback(false, "您的银沙网VIP已到期，不能发布，请登录银沙网");
                                return;
                            }
                        }
                        this.LoginCallback(true, string.Empty);
                    }
                    else if (html.Contains("普通会员") || html.Contains("通过身份验证"))
                    {
                        this.LoginCallback(true, string.Empty);
                    }
                    else
                    {
                        // Any other reply is a failure. The whole page is logged, and the message
                        // shown is the first h1 inside the first table, or the generic form error
                        // if there is none.
                        HtmlDocument document = HtmlDocument.Create(html);
                        LogManager.Error(this.Tag + "LoginProc." + html);
                        List<HtmlElement> tableEles = document.GetElementsByTagName("table");
                        var msg = (string)null;
                        if (tableEles.Count > 0)
                        {
                            List<HtmlElement> tEles = tableEles[0].GetElementsByTagName("h1");
                            if (tEles.Count > 0)
                            {
                                msg = tEles[0].Text;
                            }
                        }
                        if (string.IsNullOrEmpty(msg))
                        {
                            msg = StringResource.FormError;
                        }
                        this.LoginCallback(false, msg);
                    }
                }
                else
                {
                    this.LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
                }
            }
            else
            {
                this.LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Passes the base check the remembered check page and the subject label, the same marker
        /// PostHouseData uses to recognise the publish form.
        /// </summary>
        public override bool CheckLogin()
        {
            return base.CheckLogin(this.loginCheckUrl, "信息主题：");
        }

        /// <summary>
        /// Each path ends in ItemPostStop on success or PostNext with a message on failure, except
        /// the re-login path, which hands the outcome to the replaced LoginCallback.
        /// </summary>
        protected override void PostHouseData()
        {
            string pType = null;
            if (this.CurrentHouseData.DataType == HouseDataType.SaleData)
            {
                // The fragment ends in '&', so the category is appended straight after it; for
                // example, a sale of a Shop gives ".../sale?type=1&category=14".
                pType = "sale?type=1&";
            }
            else
            {
                pType = "rental?type=2&";
            }

            // Each listed subtype maps to the site's own category code, and any subtype not listed
            // falls to "9".
            string category = null;
            if (this.CurrentHouseData.SubType == HouseDataSubType.Shop)
            {
                category = "14";
            }
            else if (this.CurrentHouseData.SubType == HouseDataSubType.StorageWorkshop)
            {
                category = "13";
            }
            else if (this.CurrentHouseData.SubType == HouseDataSubType.Flat)
            {
                category = "15";
            }
            else if (this.CurrentHouseData.SubType == HouseDataSubType.Office)
            {
                category = "11";
            }
            else if (this.CurrentHouseData.SubType == HouseDataSubType.House)
            {
                category = "10";
            }
            else if (this.CurrentHouseData.SubType == HouseDataSubType.Villa)
            {
                category = "12";
            }
            else
            {
                category = "9";
            }

            this.CurUrl = "http://esf.yinsha.com/user/housing/" + pType + "category=" + category;
            string html = this.PostHelper.DownloadString(this.CurUrl, this.CurUrl);
            if (!string.IsNullOrEmpty(html))
            {
                // The subject label shows the publish form was served. Without it, the else branch
                // below treats the page as a login redirect or an error page.
                if (html.Contains("信息主题："))
                {
                    curPage = HousePostWebPage.Create(html);

                    // Relies on enum order: only subtypes declared before Shop get the community
                    // lookup here and the image uploads further down.
                    if (this.CurrentHouseData.SubType < HouseDataSubType.Shop)
                        this.GetAreaInfo();

                    // Rows are matched in this if/else order and the first matching label wins, so
                    // a row holding two labels is filled only for the earlier one. Control indexes
                    // such as inputEles[0] follow the site's row layout.
                    foreach (HtmlElement item in this.curPage.Form.GetElementsByTagName("tr"))
                    {
                        string text = item.Text;
                        if (text.Contains("信息主题："))
                        {
                            var inputEles = item.GetElementsByTagName("input");
                            curPage.SetFieldValue(inputEles[0], CrawlHelper.SubString(this.CurrentHouseData.Title, 25));
                        }
                        else if (text.Contains("地址："))
                        {
                            var inputEles = item.GetElementsByTagName("select");
                            // The district option is chosen by the Wymc text with "区" removed, so
                            // a value like "X区" selects the option "X".
                            curPage.SetSelectByText(inputEles[0], this.CurrentHouseData.Wymc.Replace("区", ""));
                            inputEles = item.GetElementsByTagName("input");
                            curPage.SetFieldValue(inputEles[0], CrawlHelper.SubString(this.CurrentHouseData.Address, 25));
                        }
                        else if (text.Contains("小区："))
                        {
                            var inputEles = item.GetElementsByTagName("input");
                            // The community is set by field name instead of through the row's
                            // input element.
                            curPage.SetValue("community", this.CurrentHouseData.AreaName);
                        }
                        else if (text.Contains("户型："))
                        {
                            // The five inputs of this row are filled in order: RoomCount,
                            // OfficeCount, ToiletCount, then ProFloor and FloorNum.
                            var inputEles = item.GetElementsByTagName("input");
                            var houserType = this.CurrentHouseData.HouseType;
                            curPage.SetFieldValue(inputEles[0], houserType.RoomCount.ToString());
                            curPage.SetFieldValue(inputEles[1], houserType.OfficeCount.ToString());
                            curPage.SetFieldValue(inputEles[2], houserType.ToiletCount.ToString());
                            curPage.SetFieldValue(inputEles[3], this.CurrentHouseData.HouseFloor.ProFloor.ToString());
                            curPage.SetFieldValue(inputEles[4], this.CurrentHouseData.HouseFloor.FloorNum.ToString());
                        }
                        else if (text.Contains("面积："))
                        {
                            var inputEles = item.GetElementsByTagName("input");
                            curPage.SetFieldValue(inputEles[0], this.CurrentHouseData.BuildArea.ToString());
                            // Some forms have no second area input, so UseArea is set only when
                            // one is present.
                            if (inputEles.Count > 1)
                                curPage.SetFieldValue(inputEles[1], this.CurrentHouseData.UseArea.ToString());
                        }
                        else if (text.Contains("楼龄："))
                        {
                            var inputEles = item.GetElementsByTagName("input");
                            curPage.SetFieldValue(inputEles[0], this.CurrentHouseData.HouseAge.ToString());
                        }
                        else if (text.Contains("经营项目："))
                        {

                            var inputEles = item.GetElementsByTagName("input");
                            // Each AimOperastion entry goes into one text field, joined with
                            // commas.
                            curPage.SetFieldValue(inputEles[0], string.Join(",", this.CurrentHouseData.ShopData.AimOperastion.ToArray()));
                        }
                        else if (text.Contains("售价："))
                        {
                            var inputEles = item.GetElementsByTagName("input");
                            curPage.SetFieldValue(inputEles[0], this.CurrentHouseData.Price.ToString());
                        }
                        else if (text.Contains("租金："))
                        {
                            var inputEles = item.GetElementsByTagName("input");
                            curPage.SetFieldValue(inputEles[0], this.CurrentHouseData.Price.ToString());
                            inputEles = item.GetElementsByTagName("select");
                            // The rent type option is chosen by its text, and the lease term
                            // select is always set to the one-year option.
                            curPage.SetSelectByText(inputEles[0], this.CurrentHouseData.RentData.RentTypeString, 0);
                            curPage.SetSelectByText(inputEles[1], "一年");
                        }
                        else if (text.Contains("物业产权"))
                        {
                            var inputEles = item.GetElementsByTagName("select");
                            // The first select is always set to the commercial-housing text, and
                            // the next two take HouseOri and ShortGanjiFitmentType.
                            curPage.SetSelectByText(inputEles[0], "商品房", 1);
                            curPage.SetSelectByText(inputEles[1], this.CurrentHouseData.HouseOri, 1);
                            curPage.SetSelectByText(inputEles[2], this.CurrentHouseData.ShortGanjiFitmentType, 1);
                        }
                        else if (text.Contains("押金方式"))
                        {
                            var inputEles = item.GetElementsByTagName("select");
                            // The first select takes Privilege here, while the second and third
                            // get the same values as in the property-rights row.
                            curPage.SetSelectByText(inputEles[0], this.CurrentHouseData.Privilege, 1);
                            curPage.SetSelectByText(inputEles[1], this.CurrentHouseData.HouseOri, 1);
                            curPage.SetSelectByText(inputEles[2], this.CurrentHouseData.ShortGanjiFitmentType, 1);
                        }
                        else if (text.Contains("商铺类别"))
                        {
                            var inputEles = item.GetElementsByTagName("select");
                            curPage.SetSelectByText(inputEles[0], this.CurrentHouseData.ShopData.Type, 1);
                        }
                        else if (text.Contains("说明："))
                        {
                            var inputEles = item.GetElementsByTagName("textarea");
                            curPage.SetFieldValue(inputEles[0], this.CurrentHouseData.ContentText);
                        }
                        else if (text.Contains("联系人："))
                        {
                            var inputEles = item.GetElementsByTagName("input");
                            // The contact name comes from the globally logged-in user, not from
                            // the listing data.
                            curPage.SetFieldValue(inputEles[0], HouseGlobal.CurrentUser.DisplayName);
                        }
                        else if (text.Contains("电话："))
                        {
                            var inputEles = item.GetElementsByTagName("input");
                            curPage.SetFieldValue(inputEles[0], this.MobileNo);
                        }
                    }
                    // The agent checkbox is ticked only when the form has one.
                    var agentField = curPage.GetFieldByName("is_agent");
                    if (agentField != null)
                    {
                        agentField.Checked = true;
                    }
                    if (this.CurrentHouseData.SubType < HouseDataSubType.Shop)
                    {
                        var images = this.CurrentHouseData.AllImages;
                        // Only the first eight images are uploaded; with twelve images,
                        // GetRange(0, 8) keeps items 0 to 7.
                        if (images.Count > 8)
                        {
                            images = images.GetRange(0, 8);
                        }
                        foreach (var image in images)
                        {
                            var para1 = new Dictionary<string, string>();
                            para1["Filename"] = Path.GetFileName(image.LocalImage);
                            para1["fileext"] = "*.jpg;*.gif;*.png";
                            para1["folder"] = "/uploads";
                            para1["Upload"] = "Submit Query";
                            string imagePostUrl = HousePostBase.GetContextUrl(this.CurUrl, "/user/uploads/index.html");
                            // Each upload reply is expected to be JSON with a "name" key. A reply
                            // without it adds no fields, so the listing then carries fewer
                            // pictures than were sent.
                            string imgUploadBackStr = this.UploadImage(image, para1, null, imagePostUrl, this.CurUrl, "Filedata", "application/octet-stream");
                            if (!string.IsNullOrEmpty(imgUploadBackStr))
                            {
                                Hashtable hash = JSON.JsonDecode(imgUploadBackStr) as Hashtable;
                                if (hash != null && hash.ContainsKey("name"))
                                {
                                    // The name and the title are added as a pair for each uploaded
                                    // image, so pics[] and pic_titles[] stay aligned by position.
                                    curPage.AddField(new TextField("pics[]", hash["name"].ToString()));
                                    curPage.AddField(new TextField("pic_titles[]", image.Title));
                                }
                            }
                        }
                    }
                    // The form action is resolved against the publish page URL.
                    string postPageUrl = HousePostBase.GetContextUrl(this.CurUrl, curPage.Form.GetAttributeString("action", ""));

                    HousePostWebPage pageTemp = new HousePostWebPage();
                    // Before submitting, the phone number is posted as "k" to the site's filter
                    // endpoint. Its reply goes into html, which the final submit overwrites before
                    // anything reads it.
                    pageTemp.SetValue("k", this.MobileNo);
                    this.PostHelper.PostForm("http://esf.yinsha.com/ajax/info/filter/", pageTemp, ref html);
                    // Blocks the calling thread for ten seconds between the filter request and the
                    // final submit.
                    Thread.Sleep(10000);
                    // The filled form, including the added picture fields, is submitted through
                    // UploadImages, and the reply lands in html.
                    this.PostHelper.UploadImages(postPageUrl, this.CurUrl, curPage, null, ref html);
                    if (!string.IsNullOrEmpty(html))
                    {
                        // On success, the first link whose text is exactly "查看信息" gives the
                        // listing URL, and its eid parameter becomes the reference id. If no such
                        // link exists, both are passed as null.
                        if (html.Contains("操作成功") || html.Contains("发布成功"))
                        {
                            string dataRefUrl = null;
                            string dataRefId = null;
                            HtmlDocument backDocument = HtmlDocument.Create(html);
                            foreach (var item in backDocument.GetElementsByTagName("a"))
                            {
                                if (item.Text == "查看信息")
                                {
                                    dataRefUrl = HousePostBase.GetContextUrl(this.CurUrl, item.GetAttributeString("href", string.Empty));
                                    dataRefId = HouseHelper.Instance.GetUrlParamByName(dataRefUrl, "eid");
                                    break;
                                }
                            }
                            this.ItemPostStop(HousePostStatus.Create(true, dataRefUrl, dataRefId));
                        }
                        else
                        {
                            // The failure message is the text of the step3 element, or the generic
                            // form error if it is empty.
                            LogManager.Error(this.Tag + "PostHouseData 1." + html);
                            HtmlDocument document = HtmlDocument.Create(html);
                            string msg = null;
                            var stepEle = document.GetElementById("step3");
                            if (stepEle != null)
                            {
                                msg = stepEle.Text;
                            }

                            if (string.IsNullOrEmpty(msg))
                            {
                                msg = StringResource.FormError;
                            }
                            this.PostNext(msg);
                        }
                    }
                    else
                    {
                        this.PostNext("请确认网络连接是否正确，并且检查服务是否打开");
                    }
                }
                else   //判断是否出错
                {
                    // PostHelper.Url containing "/login/" means the request ended on the login
                    // page. LoginCallback is replaced for good, so this login and any later one
                    // re-run PostHouseData on success or report through PostNext on failure.
                    if (this.PostHelper.Url.Contains("/login/") && !this._isReLogin)
                    {
                        this._isReLogin = true;
                        this.LoginCallback = (isLogin, msg) =>
                        {
                            if (isLogin)
                            {
                                this.PostHouseData();
                            }
                            else
                            {
                                this.PostNext(msg);
                            }
                        };
                        this.LoginProc();
                    }
                    else
                    {
                        LogManager.Error(this.Tag + "PostHouseData." + html);
                        // The message is taken from step3, then from tips, then from the generic
                        // form error, using whichever is first non-empty.
                        HtmlDocument document = HtmlDocument.Create(html);
                        string msg = null;
                        var stepEle = document.GetElementById("step3");
                        if (stepEle != null)
                        {
                            msg = stepEle.Text.Trim();
                        }
                        if (string.IsNullOrEmpty(msg))
                        {
                            stepEle = document.GetElementById("tips");
                            if (stepEle != null)
                            {
                                msg = stepEle.Text.Trim();
                            }
                        }

                        if (string.IsNullOrEmpty(msg))
                        {
                            msg = StringResource.FormError;
                        }
                        this.PostNext(msg);
                    }
                }
            }
            else
            {
                this.PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Looks up the community id by name. Each reply line has the form name|...|id, and the
        /// first line whose first field equals AreaName exactly sets community_id from the third
        /// field; for example, "Garden|x|123" gives "123". With no match, the field is left as the
        /// form had it.
        /// </summary>
        private void GetAreaInfo()
        {
            Dictionary<string, string> heads = new Dictionary<string, string>();
            // The header marks the request as an XMLHttpRequest, and the value of _ran.Next() is
            // sent as the timestamp parameter.
            heads["x-requested-with"] = "XMLHttpRequest";
            string location = null;
            string html = null;
            this.PostHelper.DownloadString("http://esf.yinsha.com/ajax/community/?q="
                + this.CurrentHouseData.AreaName + "&limit=150&timestamp=" + _ran.Next().ToString(), this.CurUrl, heads, ref html, ref location);
            if (!string.IsNullOrEmpty(html))
            {
                // The reply is split on '\n', and each line is trimmed before splitting on '|'.
                var strs = html.Trim().Split('\n');
                foreach (var item in strs)
                {
                    var itemStrs = item.Trim().Split('|');
                    if (itemStrs[0] == this.CurrentHouseData.AreaName)
                    {
                        curPage.SetValue("community_id", itemStrs[2]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without contacting the site when there is no reference id. Otherwise
        /// success means the reply contains "成功", and any other reply is logged.
        /// </summary>
        protected override bool RemoteDeleteHouseData()
        {
            if (string.IsNullOrEmpty(this.CurDataRefId))
                return false;
            string deleteUrl = "http://esf.yinsha.com/user/pub/del/?eid=" + this.CurDataRefId;
            string html = string.Empty;

            // Posts an empty form, because the listing is chosen only by the eid in the URL.
            curPage = new HousePostWebPage();
            this.PostHelper.PostForm(deleteUrl, deleteUrl, curPage, null, ref html);
            if (!string.IsNullOrEmpty(html))
            {
                if (html.Contains("成功"))
                {
                    return true;
                }
            }
            LogManager.Error(this.Tag + "RemoteDeleteHouseData:" + html);
            return false;
        }

        /// <summary>
        /// Turns the boolean result of RemoteDeleteHouseData into a stop status or a failure
        /// message.
        /// </summary>
        protected override void DeleteHouseData()
        {
            if (this.RemoteDeleteHouseData())
            {
                this.ItemPostStop(HousePostStatus.Create(true, "删除成功", string.Empty));
            }
            else
            {
                this.PostNext("删除失败");
            }
        }

        /// <summary>
        /// Refreshes the listing named by CurDataRefId by posting an empty form to the refresh
        /// endpoint.
        /// </summary>
        protected override void RefreshHouseData()
        {
            string postUrl = "http://esf.yinsha.com/user/ajax/free/reflesh/?eid=" + this.CurDataRefId;
            string html = string.Empty;
            curPage = new HousePostWebPage();
            this.PostHelper.PostForm(postUrl, postUrl, curPage, null, ref html);
            if (!string.IsNullOrEmpty(html))
            {
                // The remaining-refresh text counts as success. Otherwise the message is the first
                // <p><b>…</b> text in the reply, or a generic refresh failure.
                if (html.Contains("还可以刷新"))
                {
                    this.ItemPostStop(HousePostStatus.Create(true, "刷新成功", string.Empty));
                }
                else
                {
                    string msg = string.Empty;
                    CrawlHelper.TrySubString(html, "<p><b>", "</b>", ref msg);
                    if (string.IsNullOrEmpty(msg)) msg = "刷新失败";
                    this.PostNext(msg);
                }
            }
            else
            {
                this.PostNext("刷新失败");
            }
        }
    }
}
