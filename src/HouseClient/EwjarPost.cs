/*
 * Automates one property listing site. LoginProc posts the credentials as JSON to an AJAX login
 * endpoint and reports the outcome through LoginCallback. PostHouseData then downloads the listing
 * form at CurUrl and fills it row by row from CurrentHouseData. It optionally uploads the first
 * image first, then submits the form and looks up the new listing's link and id. The curPage field
 * is shared between the two steps, and each step replaces it with its own page. Error text from
 * failed responses is taken out by GetLoginErrorMsg.
 */
using Openlab.Utils.Html;
using Openlab.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;

namespace HouseClient
{
    public class EwjarPost : HousePostBase
    {
        /// <summary>
        /// Prefix for log entries, joined with the caller's tag and the response body in
        /// GetLoginErrorMsg.
        /// </summary>
        string Tag = "EwjarPost.";

        /// <summary>
        /// Form being filled; login and posting each overwrite it, so it holds only the last page
        /// parsed.
        /// </summary>
        HousePostWebPage curPage = null;

        string loginUrl = "http://e.ewjar.com/";

        /// <summary>
        /// Page whose content CheckLogin tests for the logged-in marker.
        /// </summary>
        string houseUrl = "http://e.ewjar.com/WebPro/RoomManage/RM01/RM0101/RM010102.aspx";
        string shopUrl = "http://e.ewjar.com/WebPro/RoomManage/RM02/RM0201/RM020102.aspx";
        string officeUrl = "http://e.ewjar.com/WebPro/RoomManage/RM04/RM0401/RM040102.aspx";

        /// <summary>
        /// The base class receives UTF-8, which it presumably uses for requests and responses.
        /// </summary>
        public EwjarPost()
            : base(Encoding.UTF8)
        {
        }

        protected override void LoginProc()
        {
            string body = PostHelper.DownloadString(loginUrl);

            curPage = HousePostWebPage.Create(body);

            curPage.SetValue("txt_name", CurrentSiteUser.UserName);
            curPage.SetValue("txt_password", CurrentSiteUser.Password);

            string postUrl = curPage.Form.GetAttributeString("action", string.Empty);

            postUrl = "http://e.ewjar.com/ajaxpro/login,App_Web_ntucreir.ashx";

            // A fresh, empty page is built so that the login post carries only the single field
            // "a" and no fields from the downloaded form.
            curPage = new HousePostWebPage();
            var serializer = new JavaScriptSerializer();
            // The JSON is assembled by hand, but JavaScriptSerializer.Serialize quotes and escapes
            // each value, so a user name ab"c becomes "ab\"c". A null user name or password is
            // sent as an empty string.
            curPage.AddField(new TextField("a", "{\"computer\":\"\",\"cpu\":\"\",\"hardid\":\"\",\"mac\":\"\",\"textinfo\":" + serializer.Serialize(CurrentSiteUser.UserName ?? string.Empty) + ",\"txtpassword\":" + serializer.Serialize(CurrentSiteUser.Password ?? string.Empty) + "}"));

            var dic = new Dictionary<string, string>();

            // Extra request header that names the server-side method the AJAX endpoint should run.
            dic["x-ajaxpro-method"] = "WriteLogin";

            PostHelper.PostForm(postUrl, CurUrl, curPage, dic, ref body);

            if (!string.IsNullOrEmpty(body))
            {
                // The reply is a JSON string literal, so a success value beginning with 100
                // arrives as "100…, with the leading quote. Any other non-empty reply is reported
                // as a user error.
                if (body.StartsWith("\"100"))
                {
                    LoginCallback(true, string.Empty);
                }
                else
                {
                    LoginCallback(false, StringResource.LoginErrorUser);
                }
            }
            else
            {
                // An empty reply is treated as a connection or service failure, not as bad
                // credentials.
                LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }
        }

        /// <summary>
        /// Extracts a human-readable error in three tiers: the text of a JavaScript alert('…') up
        /// to the next single quote, then the trimmed text of the first &lt;p&gt; element, then a
        /// generic form error. Only the last tier logs the tag and the full body.
        /// </summary>
        private string GetLoginErrorMsg(string body, string tag)
        {
            string msg = null;
            CrawlHelper.TrySubString(body, "alert('", "'", ref msg);

            if (string.IsNullOrEmpty(msg))
            {
                var doc = HtmlDocument.Create(body);

                var msgElements = doc.GetElementsByTagName("p");

                if (msgElements.Count > 0)
                {
                    msg = msgElements[0].Text.Trim();
                }

                if (string.IsNullOrEmpty(msg))
                {
                    LogManager.Error(Tag + tag+body);

                    msg = StringResource.FormError;
                }
            }

            return msg;
        }

        #region PostHouse

        /// <summary>
        /// Passes the house form URL and a label that appears only on the filled-in form page; the
        /// base implementation decides how these are checked.
        /// </summary>
        public override bool CheckLogin()
        {
            return base.CheckLogin(houseUrl, "小区名称：");
        }

        protected override void PostHouseData()
        {
            #region commonSetting
            PostNext("功能正在开发中，请等待");
            #endregion

            // The form is fetched from CurUrl, so the caller must set it to the right listing page
            // before posting.
            string body = this.PostHelper.DownloadString(CurUrl);

            if (!string.IsNullOrEmpty(body))
            {
                // The same label text used by CheckLogin confirms that the form, and not a login
                // or error page, came back.
                if (body.Contains("小区名称："))
                {
                    curPage = HousePostWebPage.Create(body);

                    // Rows are recognised by their label text, and the else-if chain means the
                    // first matching label wins for a row. Inputs and selects are addressed by
                    // position, so a row with fewer controls than expected throws.
                    foreach (var tr in curPage.Form.GetElementsByTagName("tr"))
                    {
                        string text = tr.Text;

                        if (text.Contains("联系人："))
                        {
                            var texts = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(texts[0], this.DisplayName);
                            curPage.SetFieldValue(texts[1], this.MobileNo);
                        }
                        else if (text.Contains("小区名称："))
                        {
                            var texts = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(texts[0], CurrentHouseData.AreaName);

                            // Second-hand listings put the address in the second input of this
                            // row. Other types pick a property option from the row's select
                            // instead.
                            if (CurrentHouseData.DataType == HouseDataType.SecondHand)
                            {
                                curPage.SetFieldValue(texts[1], CurrentHouseData.Address);
                            }
                            else
                            {
                                var selects = tr.GetElementsByTagName("select");
                                curPage.SetSelectByText(selects[0], CurrentHouseData.Wymc, 0);
                            }
                        }
                        else if (text.Contains("详细地址："))
                        {
                            var texts = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(texts[0], CurrentHouseData.Address);

                            var selects = tr.GetElementsByTagName("select");
                            curPage.SetSelectByText(selects[0], CurrentHouseData.ShortGanjiFitmentType, 0);
                        }
                        else if (text.Contains("房屋用途："))
                        {
                            var selects = tr.GetElementsByTagName("select");
                            curPage.SetSelectByText(selects[0], CurrentHouseData.SubTypeName, 0);

                            // The second select takes the property option for second-hand
                            // listings, which matches the swap in the area-name row above.
                            if (CurrentHouseData.DataType == HouseDataType.SecondHand)
                            {
                                curPage.SetSelectByText(selects[1], CurrentHouseData.Wymc, 0);
                            }
                            else
                            {
                                var texts = tr.GetElementsByTagName("input");
                                curPage.SetFieldValue(texts[0], CurrentHouseData.HouseAge.ToString());
                            }
                        }
                        else if (text.Contains("建筑面积："))
                        {
                            var texts = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(texts[0], CurrentHouseData.BuildArea.ToString());
                            // Inputs 1 and 2 take the floor the unit is on and the building's
                            // total floors.
                            curPage.SetFieldValue(texts[1], CurrentHouseData.HouseFloor.ProFloor.ToString());
                            curPage.SetFieldValue(texts[2], CurrentHouseData.HouseFloor.FloorNum.ToString());
                        }
                        else if (text.Contains("房屋租金：") || text.Contains("售价："))
                        {
                            var texts = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(texts[0], CurrentHouseData.Price.ToString());

                            var houseType = CurrentHouseData.HouseType;

                            // Inputs 1 to 3 take rooms, living rooms and toilets in that order, so
                            // a house type of 3/2/1 fills them with "3", "2", "1".
                            curPage.SetFieldValue(texts[1], houseType.RoomCount.ToString());
                            curPage.SetFieldValue(texts[2], houseType.OfficeCount.ToString());
                            curPage.SetFieldValue(texts[3], houseType.ToiletCount.ToString());
                        }
                        else if (text.Contains("房屋朝向："))
                        {
                            var selects = tr.GetElementsByTagName("select");
                            curPage.SetSelectByText(selects[0], CurrentHouseData.HouseOri, 0);
                            curPage.SetSelectByText(selects[1], CurrentHouseData.RentData.RentTypeString, 0);
                        }
                        else if (text.Contains("装修程度："))
                        {
                            var selects = tr.GetElementsByTagName("select");
                            curPage.SetSelectByText(selects[0], CurrentHouseData.ShortGanjiFitmentType, 0);
                            curPage.SetSelectByText(selects[1], CurrentHouseData.RentData.Payment.ToPrivilinString(), 0);
                        }
                        else if (text.Contains("配套设施："))
                        {
                            var texts = tr.GetElementsByTagName("input");
                            // Checkboxes are ticked by the text that follows each one, matched
                            // against the facilities list.
                            curPage.SelectedCheckboxByNextText(texts[0], CurrentHouseData.RentData.HouseHave);
                        }
                        else if (text.Contains("房源标题："))
                        {
                            var texts = tr.GetElementsByTagName("input");
                            curPage.SetFieldValue(texts[0], CurrentHouseData.Title);
                        }
                        else if (text.Contains("源描述："))
                        {
                            var texts = tr.GetElementsByTagName("textarea");
                            curPage.SetFieldValue(texts[0], CurrentHouseData.Content);
                        }
                    }

                    var images = CurrentHouseData.AllImages;

                    var channelId = HouseHelper.Instance.GetUrlParamByName(CurUrl, "ChannelID");

                    // Only the first image is uploaded, and only when at least one exists.
                    if (images.Count > 0)
                    {
                        string imageUploadUrl = "http://www.0797sf.com/user/User_UpFile.asp?Type=Pic&ChannelID=" + channelId;

                        string uploadBody = PostHelper.DownloadString(imageUploadUrl);
                        
                        string pass = null;

                        // A per-session password is cut from the upload page's JSON between
                        // RndPassWord":" and the next ", so the upload that follows can present
                        // it.
                        CrawlHelper.TrySubString(uploadBody, "RndPassWord\":\"", "\",", ref pass);

                        // header holds the upload's named values. header2 holds the request
                        // headers, here a User-Agent identifying the upload client.
                        var header = new Dictionary<string, string>();

                        var header2 = new Dictionary<string, string>();
                        header2["User-Agent"] = "Shockwave Flash";

                        header["Filename"] = Path.GetFileName(images[0].LocalImage);
                        header["RndPassWord"] = pass;
                        header["DefaultUrl"] = "1";
                        header["UserName"] = CurrentSiteUser.UserName;
                        header["AutoRename"] = "4";
                        header["BasicType"] = "1";
                        header["UpType"] = "Pic";
                        header["AddWaterFlag"] = "0";
                        header["ChannelID"] = channelId;
                        header["Upload"] = "Submit Query";

                        string uploadUrl = GetContextUrl(CurUrl, "/user/swfupload.asp");

                        uploadBody = UploadImage(images[0], header, header2, uploadUrl, CurUrl, "Filedata", "application/octet-stream");

                        // A successful upload answers with a stored file path, followed by '@' and
                        // more data. The part before '@' goes into the PhotoUrl field, and any
                        // other answer leaves the form without a photo.
                        if (uploadBody.StartsWith("/UploadFiles/"))
                        {
                            curPage.SetValue("PhotoUrl", uploadBody.Split('@')[0]);
                        }
                    }

                    string postUrl = curPage.Form.GetAttributeString("action", string.Empty);

                    // The form's action may be relative, so it is resolved against CurUrl before
                    // posting.
                    postUrl = GetContextUrl(CurUrl, postUrl);

                    PostHelper.PostForm(postUrl, CurUrl, curPage, null, ref body);

                    // Success is detected only by a fixed message in the reply. Anything else is
                    // passed to GetLoginErrorMsg to find a reason.
                    if (body.Contains("添加成功"))
                    {
                        string dataUrl = null;
                        string houseId = null;

                        var dataBackUrl = GetContextUrl(CurUrl, "/user/User_ItemInfo.asp?channelid=" + channelId);

                        body = PostHelper.DownloadString(dataBackUrl);

                        var doc = HtmlDocument.Create(body);

                        // The first link containing show.asp? on the user's item list is taken as
                        // the new listing. Its "d" parameter becomes the id, so for show.asp?d=42
                        // the id is "42".
                        foreach (var a in doc.GetElementsByTagName("a"))
                        {
                            string link = a.GetAttributeString("href", string.Empty);

                            if (link.Contains("show.asp?"))
                            {
                                dataUrl = GetContextUrl(CurUrl, link);
                                houseId = HouseHelper.Instance.GetUrlParamByName(dataUrl, "d");

                                break;
                            }
                        }

                        // Success is reported even when no such link is found, with dataUrl and
                        // houseId left null.
                        ItemPostStop(HousePostStatus.Create(true, dataUrl, houseId));
                    }
                    else
                    {
                        #region msg
                        string msg = GetLoginErrorMsg(body, "PostHouseData 2:");
                        PostNext(msg);
                        #endregion
                    }

                }
                else
                {
                    #region msg
                    string msg = GetLoginErrorMsg(body, "PostHouseData:");
                    PostNext(msg);
                    #endregion
                }
            }
            else
            {
                PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }

        }

        /// <summary>
        /// Maps the listing subtype to the site's category code: shop gives "2", office gives "3",
        /// and every other subtype gives "1".
        /// </summary>
        private string HouseMainType
        {
            get
            {
                if (CurrentHouseData.SubType == HouseDataSubType.Shop)
                {
                    return "2";
                }
                else if(CurrentHouseData.SubType== HouseDataSubType.Office)
                {
                     return "3";
                }
                else
                return "1";
            }
        }

        private void GetAreaInfo()
        {
            string body;
            // The area-name suggestion lookup is filtered by the category code from HouseMainType
            // and limited to 12 rows.
            body = this.PostHelper.DownloadString("http://e.ewjar.com/WebPro/CommonPage/SelectEstate/SelectEstate.ashx?query=" + CurrentHouseData.AreaName + "&type=" + HouseMainType + "&maxRows=12", CurUrl);
        }

        #endregion
    }
}
