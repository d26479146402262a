/*
 * Automates one gb2312 classifieds site for house listings: logging in, posting one house record
 * through the site's form, and deleting a posted record by its reference id. LoginProc fills the
 * login form with the current site user and reports through LoginCallback. PostHouseData picks a
 * category page from the record's sub type, fills that page's form row by row by label text,
 * uploads it with at most one image, and reports through ItemPostStop on success or PostNext with
 * a message on failure. RemoteDeleteHouseData reuses the same sub-type choice to find the category
 * id for the delete request. GetErrorMsg turns any failed response into a message for all three
 * paths.
 */
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace HouseClient
{
    /// <summary>
    /// 博大综合信息网：http://www.sanxia.net，
    /// 按道理三峡房屋网是同一个平台，但是那个网站三西是买卖分开，三峡不是。
    /// 并且推广情况不一样，这边搜索不到那边的账户。
    /// </summary>
    public class SanxiaPost : HousePostBase
    {
        /// <summary>
        /// Prefix for every log line that GetErrorMsg writes, followed by the caller's tag.
        /// </summary>
        private string Tag = "SanxiaPost.";

        /// <summary>
        /// Serves both as the page the login form is read from and as the base for resolving that
        /// form's action.
        /// </summary>
        private string loginUrl = "http://market.sanxia.net/member/";
        /// <summary>
        /// The six category pages differ only in their fid parameter. PostHouseData and
        /// RemoteDeleteHouseData choose one by sub type, and this sell page is the fallback for any
        /// sub type not matched.
        /// </summary>
        private string sellUrl = "http://market.sanxia.net/post.php?city_id=1&zone_id=0&street_id=0&fid=12";
        private string officeUrl = "http://market.sanxia.net/post.php?city_id=1&zone_id=0&street_id=0&fid=13";
        private string shopUrl = "http://market.sanxia.net/post.php?city_id=1&zone_id=0&street_id=0&fid=14";
        private string villaUrl = "http://market.sanxia.net/post.php?city_id=1&zone_id=0&street_id=0&fid=15";
        private string groundUrl = "http://market.sanxia.net/post.php?city_id=1&zone_id=0&street_id=0&fid=16";
        private string storeUrl = "http://market.sanxia.net/post.php?city_id=1&zone_id=0&street_id=0&fid=17";
        /// <summary>
        /// Form model shared between steps: LoginProc builds it from the login page, and
        /// PostHouseData replaces it with the post form before filling and uploading it.
        /// </summary>
        private HousePostWebPage curPage = null;
        /// <summary>
        /// Set only when a remote delete fails, because RemoteDeleteHouseData can return just a
        /// bool; DeleteHouseData passes it on to PostNext.
        /// </summary>
        private string mMessage = null;

        /// <summary>
        /// The only setup is the gb2312 encoding given to the base class; every URL is a fixed
        /// field.
        /// </summary>
        public SanxiaPost() : 
            base(Encoding.GetEncoding("gb2312"))
        {
        }

        /// <summary>
        /// Reports only through LoginCallback: true when the response contains the success text,
        /// otherwise false with a message from GetErrorMsg.
        /// </summary>
        protected override void LoginProc()
        {
            // The login page is requested with itself as referer.
            string html = this.PostHelper.DownloadString(loginUrl, loginUrl);
            // Takes the form at index 2 on the member page; if the page gains or loses a form
            // before it, the wrong form gets filled.
            string formHtml = HousePostWebPage.GetFormHtmlByIndex(html, 2);
            curPage = HousePostWebPage.Create(formHtml);
            curPage.SetValue("username", this.CurrentSiteUser.UserName);
            curPage.SetValue("password", this.CurrentSiteUser.Password);
            // Fixed cookietime value, sent as is.
            curPage.SetValue("cookietime", "86400000");
            string action = curPage.Form.GetAttributeString("action", string.Empty);
            // The form's action may be relative, so it is resolved against the login page.
            action = HousePostBase.GetContextUrl(this.loginUrl, action);
            // The response replaces html through the ref argument, and the success check below
            // runs on that response.
            PostHelper.PostForm(action, this.CurUrl, curPage, null, ref html);
            // Login counts as successful only when the page contains 登录成功.
            if (html.Contains("登录成功"))
            {
                LoginCallback(true, string.Empty);
            }
            else
            {
                string errMsg = this.GetErrorMsg(html, "LoginProc:");
                LoginCallback(false, errMsg);
            }
        }

        /// <summary>
        /// Tries sources in a fixed order and keeps the first non-empty one: the text of the table
        /// with id MsgTable minus its 信息提示: prefix, then the first alert('…'), then alert("…"),
        /// then a JSON message or msg value, then the whole body if it is shorter than 50
        /// characters, and finally StringResource.FormError. For example, a body holding only
        /// &lt;script&gt;alert('标题不能为空')&lt;/script&gt; yields 标题不能为空.
        /// </summary>
        private string GetErrorMsg(string body, string tag)
        {
            string errorInfo = null;

            HtmlDocument doc = HtmlDocument.Create(body);
            foreach (HtmlElement ele in doc.GetElementsByTagName("table"))
            {
                if (ele.GetAttributeString("id", string.Empty) == "MsgTable")
                {
                    // Only the first table with id MsgTable is used; the loop stops there.
                    errorInfo = ele.Text.Replace("信息提示:", string.Empty).Trim();
                    break;
                }
            }
            if (string.IsNullOrEmpty(errorInfo))
            {
                CrawlHelper.TrySubString(body, "alert('", "'", out errorInfo);
            }
            if (string.IsNullOrEmpty(errorInfo))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", out errorInfo);
            }
            if (string.IsNullOrEmpty(errorInfo))
            {
                CrawlHelper.TrySubString(body, "message\":\"", "\"", out errorInfo);
            }
            if (string.IsNullOrEmpty(errorInfo))
            {
                CrawlHelper.TrySubString(body, "\"msg\":\"", "\"", out errorInfo);
            }
            // Short replies such as a bare one-line error are returned whole, trimmed.
            if (string.IsNullOrEmpty(errorInfo) && body.Length < 50)
            {
                errorInfo = body.Trim();
            }

            // The full body is logged on every call, even when a message was found.
            LogManager.Error(this.Tag + tag + body);
            if (string.IsNullOrEmpty(errorInfo))
            {
                errorInfo = StringResource.FormError;
            }
            return errorInfo;
        }

        /// <summary>
        /// Each failure ends the item through PostNext with a message. The failures are an empty
        /// category page, a page without the area label, an empty upload response, and a response
        /// without either success phrase. Success ends it through ItemPostStop with the item URL
        /// and id.
        /// </summary>
        protected override void PostHouseData()
        {
            // Ground, Store, Office, Shop and Villa have their own pages; ErShouFang and every
            // other sub type post to the sell page.
            if (this.CurrentHouseData.SubType == HouseDataSubType.Ground)
            {
                this.CurUrl = this.groundUrl;
            }
            else if (this.CurrentHouseData.SubType == HouseDataSubType.Store)
            {
                this.CurUrl = this.storeUrl;
            }
            else if (this.CurrentHouseData.SubType == HouseDataSubType.Office)
            {
                this.CurUrl = this.officeUrl;
            }
            else if (this.CurrentHouseData.SubType == HouseDataSubType.Shop)
            {
                this.CurUrl = this.shopUrl;
            }
            else if (this.CurrentHouseData.SubType == HouseDataSubType.Villa)
            {
                this.CurUrl = this.villaUrl;
            }
            else
            {
                this.CurUrl = this.sellUrl;
            }

            // The category page is its own referer; an empty result is reported as a network or
            // service problem.
            string html = PostHelper.DownloadString(this.CurUrl, this.CurUrl);
            if (!string.IsNullOrEmpty(html))
            {
                // The form page is recognised by its area label; any other page goes through
                // GetErrorMsg as an error.
                if (html.Contains("所在区域:"))
                {
                    // The post form is the one at index 3 on the category page.
                    string formHtml = HousePostWebPage.GetFormHtmlByIndex(html, 3);

                    this.curPage = HousePostWebPage.Create(formHtml);
                    //* 所在区域:
                    //* 标题:添加二级标题
                    //* 图片介绍:上传图片(2M以内，支持jpg|gif|png格式图片）
                    //* 地图位置:添加二级标题（二级标题的地图位置会显示在一级标题页面）
                    //* 有效日期:
                    //* 联系方式:
                    //签:如：共享难得的青天，共享明亮的房租，共有安静的晚上........
                    //交易类型: 出售(Sell)  出租(Lease)
                    //性质: 中介(Middleman) 个人(Personal)
                    //* 价格:数值
                    //* 特色签名:
                    //*户型:
                    //* 配套设施:
                    //* 面积:      
                    //* 装修情况:
                    //* 年份:
                    //* 附注信息:
                    foreach (HtmlElement ele in this.curPage.Form.GetElementsByTagName("tr"))
                    {
                        // Each row is matched by its text against an if/else chain, so a row is
                        // handled by the first label it contains; 所在区域: is caught by the 区域: test.
                        string value = ele.Text;
                        if (value.Contains("区域:"))
                        {
                            List<HtmlElement> eleList = ele.GetElementsByTagName("select");

                            // The city is fixed to 1, the same city_id the category URLs carry.
                            this.curPage.SetValue("postdb[city_id]", "1");

                            // Zone options come from a script endpoint whose response assigns an
                            // HTML select to innerHTML.
                            string url2 = HousePostBase.GetContextUrl(this.CurUrl, "/f/job.php?job=getzone&typeid=&fup=1&fid=&delstreet=1");
                            string cntResult = this.PostHelper.DownloadString(url2, this.CurUrl);
                            string optionHtml = null;
                            // Extracts the text between ).innerHTML=' and ';. If it is not found,
                            // the zone and street fields keep what the form already had.
                            if (CrawlHelper.TrySubString(cntResult, ").innerHTML='", "';", out optionHtml))
                            {
                                // The form's own zone field is removed so that only the field
                                // built from the fetched options is sent.
                                this.curPage.Remove("postdb[zone_id]");

                                // Backslashes from the script's string escaping are stripped, and
                                // the fragment is wrapped in a form so Create can parse the select
                                // into a field.
                                optionHtml = "<form>" + optionHtml.Replace("\\", "") + "</form>";
                                HousePostWebPage selectPage = HousePostWebPage.Create(optionHtml);
                                TextField zoneField = selectPage.GetFieldByName("postdb[zone_id]");
                                // The zone is picked by the record's Wymc text; its resulting
                                // value drives the street request below.
                                selectPage.SetSelectByText(zoneField.Ele, this.CurrentHouseData.Wymc, 1);

                                this.curPage.AddField(zoneField);

                                // The street list is requested with the chosen zone value as fup,
                                // so the zone must be set first.
                                url2 = HousePostBase.GetContextUrl(this.CurUrl, "/f/job.php?job=getstreet&typeid=&fup=" + zoneField.FieldValue + "&fid=");
                                cntResult = PostHelper.DownloadString(url2, this.CurUrl);

                                if (CrawlHelper.TrySubString(cntResult, ").innerHTML='", "';", out optionHtml))
                                {
                                    optionHtml = "<form>" + optionHtml.Replace("\\", "") + "</form>";
                                    selectPage = HousePostWebPage.Create(optionHtml);
                                    TextField streetField = selectPage.GetFieldByName("postdb[street_id]");
                                    // The street is picked by the record's CommName.
                                    selectPage.SetSelectByText(streetField.Ele, this.CurrentHouseData.CommName);

                                    this.curPage.AddField(streetField);

                                    // A street value equal to the placeholder 请选择 is sent as an
                                    // empty value.
                                    if (streetField.FieldValue == "请选择")
                                    {
                                        streetField.FieldValue = string.Empty;
                                    }
                                }
                            }
                        }
                        else if (value.Contains("标题:"))
                        {
                            List<HtmlElement> eleList = ele.GetElementsByTagName("input");

                            // Like the other rows, this one expects at least one matching element
                            // and uses the first.
                            this.curPage.SetFieldValue(eleList[0], this.CurrentHouseData.Title);
                        }
                        else if (value.Contains("图片介绍:"))
                        {
                            List<HtmlElement> eleList = ele.GetElementsByTagName("input");

                            // Removing before setting leaves a single ftype[1] value of "in".
                            this.curPage.Remove("ftype[1]");
                            this.curPage.SetValue("ftype[1]", "in");

                            List<HouseImage> imgList = CurrentHouseData.AllImages;
                            // Only the first image is uploaded, as local_file1; with no images no
                            // file field is added.
                            if (imgList.Count > 0)
                            {
                                this.curPage.AddField(new FileTextField(null, imgList[0], "local_file1", "image/pjpeg"));
                            }
                        }
                        else if (value.Contains("地图位置:"))
                        {
                            List<HtmlElement> eleList = ele.GetElementsByTagName("input");

                            this.curPage.SetFieldValue(eleList[0], this.CurrentHouseData.MapInfo);
                        }
                        else if (value.Contains("有效日期:"))
                        {
                            List<HtmlElement> eleList = ele.GetElementsByTagName("select");

                            // The validity select is set to the fixed value "20".
                            this.curPage.SetFieldValue(eleList[0], "20");
                        }
                        else if (value.Contains("联系方式:"))
                        {
                            // Contact details go to fixed field names rather than to the row's own
                            // inputs.
                            this.curPage.SetValue("postdb[mobphone]", this.MobileNo);
                            this.curPage.SetValue("postdb[msn]", this.DisplayName);
                        }
                        else if (value.Contains("签:"))
                        {
                            List<HtmlElement> eleList = ele.GetElementsByTagName("input");

                            this.curPage.SetFieldValue(eleList[0], this.CurrentHouseData.Traffic);
                        }
                        else if (value.Contains("交易类型:"))
                        {
                            List<HtmlElement> eleList = ele.GetElementsByTagName("input");

                            // The radio is chosen by the text that follows it: 出售 for ErShouFang
                            // records and 出租 for all others.
                            this.curPage.SelectRadioByNextText(eleList[0], this.CurrentHouseData.DataType == HouseDataType.ErShouFang ? "出售" : "出租", 1);
                        }
                        else if (value.Contains("性质:"))
                        {
                            List<HtmlElement> eleList = ele.GetElementsByTagName("input");

                            // The nature radio is always set to 中介.
                            this.curPage.SelectRadioByNextText(eleList[0], "中介", 1);
                        }
                        else if (value.Contains("价格:"))
                        {
                            List<HtmlElement> eleList = ele.GetElementsByTagName("input");

                            this.curPage.SetFieldValue(eleList[0], this.CurrentHouseData.Price.ToString());
                        }
                        else if (value.Contains("户型:"))
                        {
                            List<HtmlElement> eleList = ele.GetElementsByTagName("select");

                            // The 户型 select is chosen by the label from GetHouseType.
                            this.curPage.SetSelectByText(eleList[0], this.GetHouseType());
                        }
                        else if (value.Contains("配套设施:"))
                        {
                            List<HtmlElement> eleList = ele.GetElementsByTagName("input");

                            // Checkboxes are ticked by the text after them, matched against
                            // RentData.HouseHave.
                            this.curPage.SelectedCheckboxByNextText(eleList[0], this.CurrentHouseData.RentData.HouseHave);
                        }
                        else if (value.Contains("面积:"))
                        {
                            List<HtmlElement> eleList = ele.GetElementsByTagName("input");

                            this.curPage.SetFieldValue(eleList[0], this.CurrentHouseData.BuildArea.ToString());
                        }
                        else if (value.Contains("装修情况:"))
                        {
                            List<HtmlElement> eleList = ele.GetElementsByTagName("input");

                            // Unlike the other radio rows, this call passes 0 as its last
                            // argument.
                            this.curPage.SelectRadioByNextText(eleList[0], this.CurrentHouseData.ShortGanjiFitmentType, 0);
                        }
                        else if (value.Contains("年份:"))
                        {
                            List<HtmlElement> eleList = ele.GetElementsByTagName("input");

                            this.curPage.SetFieldValue(eleList[0], this.CurrentHouseData.HouseAge.ToString());
                        }
                        else if (value.Contains("附注信息:"))
                        {
                            List<HtmlElement> eleList = ele.GetElementsByTagName("textarea");

                            this.curPage.SetFieldValue(eleList[0], this.CurrentHouseData.ContentText);
                        }
                    }
                    // An action beginning with "?" is replaced by post.php?action=postnew. Either
                    // way, the action is then resolved against the category page.
                    string actionAttr = this.curPage.Form.GetAttributeString("action", string.Empty);
                    if (actionAttr.StartsWith("?"))
                    {
                        actionAttr = "post.php?action=postnew";
                    }
                    actionAttr = HousePostBase.GetContextUrl(this.CurUrl, actionAttr);
                    // Sends the form with its file field as an upload and replaces html with the
                    // response.
                    this.PostHelper.UploadImages(actionAttr, this.CurUrl, this.curPage, null, ref html);
                    if (!string.IsNullOrEmpty(html))
                    {
                        // Either of the two success phrases counts as success.
                        if (html.Contains("发布成功") || html.Contains("发表成功"))
                        {
                            string itemUrl = string.Empty;
                            string refId = string.Empty;
                            HtmlDocument doc = HtmlDocument.Create(html);
                            // The item link is the first anchor whose text contains 点击这里, and its
                            // id parameter becomes refId. With no such anchor, success is still
                            // reported with an empty URL and id.
                            foreach (HtmlElement ele in doc.GetElementsByTagName("a"))
                            {
                                if (CrawlHelper.ContainsString(ele.Text, "点击这里"))
                                {
                                    itemUrl = HousePostBase.GetContextUrl(actionAttr, ele.GetAttributeString("href", string.Empty));
                                    refId = HouseHelper.Instance.GetUrlParamByName(itemUrl, "id");
                                    break;
                                }
                            }
                            this.ItemPostStop(HousePostStatus.Create(true, itemUrl, refId));
                        }
                        else
                        {
                            string errMsg = this.GetErrorMsg(html, "PostHouseData 2");
                            this.PostNext(errMsg);
                        }
                    }
                    else
                    {
                        // An empty upload response is reported as the server being busy.
                        this.PostNext("服务器忙，请稍后再试");
                    }
                }
                else
                {
                    string errMsg = this.GetErrorMsg(html, "PostHouseData");
                    this.PostNext(errMsg);
                }
            }
            else
            {
                this.PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Chooses the category page with the same sub-type rules as PostHouseData, which also
        /// leaves it in CurUrl as the referer. For example, an Office record gives fid 13. It then
        /// requests the delete with that fid and CurDataRefId, and counts success only when the
        /// reply contains 删除成功.
        /// </summary>
        protected override bool RemoteDeleteHouseData()
        {
            if (this.CurrentHouseData.SubType == HouseDataSubType.Ground)
            {
                this.CurUrl = this.groundUrl;
            }
            else if (this.CurrentHouseData.SubType == HouseDataSubType.Store)
            {
                this.CurUrl = this.storeUrl;
            }
            else if (this.CurrentHouseData.SubType == HouseDataSubType.Office)
            {
                this.CurUrl = this.officeUrl;
            }
            else if (this.CurrentHouseData.SubType == HouseDataSubType.Shop)
            {
                this.CurUrl = this.shopUrl;
            }
            else if (this.CurrentHouseData.SubType == HouseDataSubType.Villa)
            {
                this.CurUrl = this.villaUrl;
            }
            else
            {
                this.CurUrl = this.sellUrl;
            }
            // fid is read back from the chosen category URL rather than stored separately.
            string fidVal = HouseHelper.Instance.GetUrlParamByName(this.CurUrl, "fid");

            string cntResult = this.PostHelper.DownloadString("http://market.sanxia.net/f/post.php?action=del&fid=" + fidVal + "&id=" + this.CurDataRefId, this.CurUrl);
            if (cntResult.Contains("删除成功"))
            {
                return true;
            }
            else
            {
                // The message is kept in mMessage because this method can only return a bool.
                this.mMessage = this.GetErrorMsg(cntResult, "RemoteDeleteHouseData");
                return false;
            }
        }

        /// <summary>
        /// Success is reported with an empty URL and id. Failure passes on the message
        /// RemoteDeleteHouseData stored.
        /// </summary>
        protected override void DeleteHouseData()
        {
            if (this.RemoteDeleteHouseData())
            {
                this.ItemPostStop(HousePostStatus.Create(true, string.Empty, string.Empty));
            }
            else
            {
                this.PostNext(this.mMessage);
            }
        }

        // 这边按 房+厅划分物业类型。
        private string GetHouseType()
        {
            // SubTypeName is the default and is kept for every sub type other than ErShouFang, and
            // for room counts below 1.
            string result = this.CurrentHouseData.SubTypeName;
            HouseType type = this.CurrentHouseData.HouseType;
            if (this.CurrentHouseData.SubType == HouseDataSubType.ErShouFang)
            {
                // Examples: 1 room with 0 halls gives 单间, 1 room with any other hall count gives
                // 一室一厅, 2 rooms with 0 or 1 hall gives 两室一厅, and 3 rooms with 2 or more halls
                // gives 三室两厅.
                if (type.RoomCount == 1)
                {
                    if (type.OfficeCount == 0)
                    {
                        result = "单间";
                    }
                    else
                    {
                        result = "一室一厅";
                    }
                }
                else if (type.RoomCount == 2)
                {
                    if (type.OfficeCount < 2)
                    {
                        result = "两室一厅";
                    }
                    else
                    {
                        result = "两室两厅";
                    }
                }
                else if (type.RoomCount == 3)
                {
                    if (type.OfficeCount < 2)
                    {
                        result = "三室一厅";
                    }
                    else
                    {
                        result = "三室两厅";
                    }
                }
                else if (type.RoomCount >= 4)
                {
                    // Four or more rooms always map to 四室两厅, whatever the hall count.
                    result = "四室两厅";
                }
            }
            return result;
        }
    }
}
