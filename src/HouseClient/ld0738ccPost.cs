/*
 * Publishes one sale or rental housing listing to a single housing website by scripted HTTP calls
 * through PostHelper. LoginProc signs in with the current site user, then scans the account page
 * for the sale and rental form links and keeps them in sellUrl and rentUrl. PostHouseData then
 * downloads the matching form and fills its rows from CurrentHouseData. It calls UploadImages,
 * which writes image URLs into the same curPage form, then posts the form and reports through
 * ItemPostStop or PostNext. GetErrorMsg turns any failed response into the message for those
 * callbacks, and LoginProc must run before a rental post because only it assigns rentUrl.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using HouseClient;
using Openlab.Utils.Html;
using Openlab.Utils;

namespace HouseClient
{
    /// <summary>
    /// 长沙乐居无限发布
    /// </summary>
    public class Ld0738ccPost : HousePostBase
    {
        /// <summary>
        /// Prefix for the log entries written by GetErrorMsg, joined with the caller's own tag such
        /// as "LoginProc:".
        /// </summary>
        private string Tag = "Ld0738ccPost.";

        /// <summary>
        /// 登录
        /// </summary>
        private string loginUrl = "http://www.0738.cc/Account/MemberLogin.aspx";
        /// <summary>
        /// 出售URL
        /// </summary>
        private string sellUrl = "http://lp.shm.com.cn/index-htm-m-house-q-manage-a-addsale.html";
        /// <summary>
        /// 出租URL
        /// </summary>
        private string rentUrl = null;
        /// <summary>
        /// 当前页面
        /// </summary>
        private HousePostWebPage curPage = null;

        /// <summary>
        /// Only hands UTF-8 to HousePostBase, so the URL fields keep their initial values until
        /// LoginProc replaces them.
        /// </summary>
        public Ld0738ccPost()
            : base(Encoding.UTF8)
        {
        }

        #region 登录
        /// <summary>
        /// 登录到网站
        /// </summary>
        protected override void LoginProc()
        {
            // The login page serves only as a reachability check; its content is not parsed, and
            // an empty result is reported below as a network problem.
            string body = PostHelper.DownloadString(loginUrl);
            if (!string.IsNullOrEmpty(body))
            {
                // The credentials go to the site's ajax login handler as query parameters of a GET
                // request, which is made alongside loginUrl.
                string url = GetContextUrl(loginUrl, ("/public/ajax.aspx?action=login&chrname="+CurrentSiteUser.UserName+"&chrpwd="+CurrentSiteUser.Password+"&chrcode=&flag="));
                body = PostHelper.DownloadString(url, loginUrl);

                // Login counts as successful if the reply contains the character "1" anywhere; any
                // other reply is turned into a message by GetErrorMsg.
                if (body.Contains("1"))
                {
                    //获取发布出售URL
                    body = PostHelper.DownloadString("http://www.0738.cc/Account/");
                    HtmlDocument doc = HtmlDocument.Create(body);
                    // The loop never breaks, so if several links match, the last one wins for each
                    // kind; if none matches, sellUrl keeps its initial value and rentUrl stays
                    // null.
                    foreach (HtmlElement element in doc.GetElementsByTagName("a"))
                    {
                        if (element.Text.Contains("发布出售房源"))//发布出售房源
                        {
                            // Relative hrefs are resolved against loginUrl, and a missing href is
                            // passed on as an empty string.
                            sellUrl = GetContextUrl(loginUrl, element.GetAttributeString("href", string.Empty));
                        }
                        else if (element.Text.Contains("发布出租房源"))//发布出租房源
                        {
                            rentUrl = GetContextUrl(loginUrl, element.GetAttributeString("href", string.Empty));
                        }
                    }

                    // Success is reported even when neither form link was found.
                    LoginCallback(true, string.Empty);
                }
                else
                {
                    string message = GetErrorMsg(body, "LoginProc:");
                    LoginCallback(false, message);
                }
            }
            else
            {
                LoginCallback(false, "请确认网络连接是否正确，并且检查服务是否打开");
            }
        }
        #endregion

        /// <summary>
        /// 从body中获得错误信息
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        private string GetErrorMsg(string body, string tag)
        {
            string Message = null;
            // The full body is always logged first. Message sources are then tried in order: quota
            // text, the first p with class "f14 mb10", alert text, a short raw body, and finally
            // StringResource.FormError, each only while Message is still empty.
            LogManager.Error(Tag + tag + body);

            if (body.Contains("已受限制"))
            {//对不起，您发布的房源数量已受限制，请先申请入驻经纪人可以发更多房源。
                Message = "对不起，您发布的房源数量已受限制，请先申请入驻经纪人可以发更多房源。";
            }
            else
            {
                //自己解析返回的出错信息,只分离第一个P标签
                HtmlDocument doc = HtmlDocument.Create(body);
                foreach (HtmlElement item in doc.GetElementsByTagName("p"))
                {
                    // The class is compared as a whole string, so a p with extra or reordered
                    // classes does not match.
                    if (item.CssClass == "f14 mb10")
                    {
                        Message = item.Text.Trim();
                        break;
                    }
                }
            }
            if (string.IsNullOrEmpty(Message))
            {
                // Picks up script errors, taking the text between alert(' and the next single
                // quote.
                CrawlHelper.TrySubString(body, "alert('", "'", ref Message);
            }
            if (string.IsNullOrEmpty(Message)
                && body.Length < 50)
            {
                // Short replies, such as a bare code from the login handler, are shown as they
                // are.
                Message = body;
            }
            if (string.IsNullOrEmpty(Message))
            {
                Message = StringResource.FormError;
            }
            return Message;
        }

        #region 检查是否已经登录
        /// <summary>
        /// 检查是否已经登录
        /// </summary>
        /// <returns>是否已经登录</returns>
        public override bool CheckLogin()
        {
            // The sale form URL is used as the login probe, with the label 小区名称 from that form as
            // its marker.
            return base.CheckLogin(sellUrl, "小区名称");
        }
        #endregion

        /// <summary>
        /// 把房子记录发布到网上
        /// </summary>
        protected override void PostHouseData()
        {
            // Any data type other than SaleHouse uses rentUrl.
            CurUrl = CurrentHouseData.DataType == HouseDataType.SaleHouse ? sellUrl : rentUrl;
            string body = PostHelper.DownloadString(CurUrl);
            //在发布之前先获取到必要的信息
            if (body.Contains("标题："))
            {//页面正确，进行第二步发布操作
                // curPage holds the fields of this form for the rest of the post, and UploadImages
                // also writes into it.
                string formHtml = HousePostWebPage.GetFormHtmlByIndex(body, 2); //此form中有action>
                curPage = HousePostWebPage.Create(formHtml);

                // Each table row is matched by its label text. In the else-if chain the earliest
                // matching label decides a row, so a row whose text holds two labels is filled
                // only by the earlier branch.
                foreach (HtmlElement currEm in curPage.Form.GetElementsByTagName("tr"))
                {
                    // Both normal and non-breaking spaces are removed, so a label written as
                    // "标&nbsp;题：" still matches "标题：".
                    string emText = currEm.Text.Replace(" ", "").Replace("\u00A0", "");

                    if (emText.Contains("房源性质："))
                    {
                        List<HtmlElement> currItems = currEm.GetElementsByTagName("input");
                        // Only the first input in the row is ticked.
                        curPage.GetFieldByHtmlElement(currItems[0]).Checked = true; //个人
                    }
                    else if (emText.Contains("标题："))
                    {
                        List<HtmlElement> currItems = currEm.GetElementsByTagName("input");
                        curPage.SetFieldValue(currItems[0], CurrentHouseData.Title); //标题
                    }
                    else if (emText.Contains("小区名称："))
                    {
                        List<HtmlElement> currItems = currEm.GetElementsByTagName("input");
                        curPage.SetFieldValue(currItems[0], CurrentHouseData.AreaName); //小区名称
                    }
                    else if (emText.Contains("小区方位："))
                    {
                        List<HtmlElement> currItems = currEm.GetElementsByTagName("select");
                        curPage.SetSelectByText(currItems[0], CurrentHouseData.Wymc, 1); //小区方位
                    }
                    else if (emText.Contains("小区地址："))
                    {
                        List<HtmlElement> currItems = currEm.GetElementsByTagName("input");
                        curPage.SetFieldValue(currItems[0], CurrentHouseData.Address); //小区地址
                    }
                    else if (emText.Contains("整套户型："))
                    {
                        List<HtmlElement> currItems = currEm.GetElementsByTagName("input");
                        HouseType currType = CurrentHouseData.HouseType;
                        // The five inputs are taken by position as room, hall, toilet, floor and
                        // total floors, so this depends on the form keeping that order.
                        curPage.SetFieldValue(currItems[0], currType.RoomCount.ToString()); //室  
                        curPage.SetFieldValue(currItems[1], currType.OfficeCount.ToString()); //厅  
                        curPage.SetFieldValue(currItems[2], currType.ToiletCount.ToString()); //卫
                        curPage.SetFieldValue(currItems[3], CurrentHouseData.HouseFloor.ProFloor.ToString()); //所在楼层
                        curPage.SetFieldValue(currItems[4], CurrentHouseData.HouseFloor.FloorNum.ToString()); //共几层

                    }
                    else if (emText.Contains("面积："))
                    {
                        List<HtmlElement> currItems = currEm.GetElementsByTagName("input");
                        curPage.SetFieldValue(currItems[0], CurrentHouseData.BuildArea.ToString()); //面积
                        curPage.SetFieldValue(currItems[1], CurrentHouseData.HouseAge.ToString()); //房屋年代
                    }
                    else if (emText.Contains("付款要求："))
                    {//仅出租房有
                        List<HtmlElement> currItems = currEm.GetElementsByTagName("select");
                        // RentData is read only in the rows the rental form shows, so a sale post
                        // never reaches it.
                        curPage.SetSelectByText(currItems[0], CurrentHouseData.RentData.Payment.ToBaixingString(), 1); //押  
                        curPage.SetSelectByText(currItems[1], CurrentHouseData.RentData.RentTypeString, 0); //付
                    }
                    else if (emText.Contains("房屋装修："))
                    {
                        List<HtmlElement> currItems = currEm.GetElementsByTagName("select");
                        curPage.SetSelectByText(currItems[0], CurrentHouseData.ShortGanjiFitmentType, 2); //装修
                        curPage.SetSelectByText(currItems[1], CurrentHouseData.ShortHouseOri, 1); //朝向
                    }
                    else if (emText.Contains("房屋配置："))
                    {//仅出租房有
                        List<HtmlElement> currItems = currEm.GetElementsByTagName("input");
                        // Only the first checkbox of the row is passed in, together with the
                        // wanted equipment list from HouseHave.
                        curPage.SelectedCheckboxByNextText(currItems[0], CurrentHouseData.RentData.HouseHave); //配置
                    }
                    else if (emText.Contains("房屋类型："))
                    {
                        List<HtmlElement> currItems = currEm.GetElementsByTagName("select");
                        curPage.SetSelectByText(currItems[0], CurrentHouseData.SubTypeName, -1);  //房屋类  
                    }
                    else if (emText.Contains("联系电话："))
                    {
                        List<HtmlElement> currItems = currEm.GetElementsByTagName("input");
                        // MobileNo comes from the base class rather than from CurrentHouseData.
                        curPage.SetFieldValue(currItems[0], MobileNo); //联系电话
                    }
                    else if (emText.Contains("租金：") || emText.Contains("售价："))
                    {
                        List<HtmlElement> currItems = currEm.GetElementsByTagName("input");
                        // One branch fills both the rental and the sale price, whichever label the
                        // form carries.
                        curPage.SetFieldValue(currItems[0], CurrentHouseData.Price.ToString()); //租金  
                    }
                    else if (emText.Contains("描述："))
                    {
                        List<HtmlElement> currItems = currEm.GetElementsByTagName("textarea");
                        curPage.SetFieldValue(currItems[0], CurrentHouseData.ContentText); //描述
                    }

                }

                // 填充图片
                UploadImages();

                // The form action is resolved against CurUrl and passed as the from parameter of
                // the completion page, with saction chosen by data type and sID copied out of the
                // action URL. If the action resolves to U containing sID=7 on a rental, the target
                // is ...MemberHouseAddOver.aspx?from=U&saction=addhouserent&sID=7.
                string currUrl = GetContextUrl(CurUrl, curPage.Form.GetAttributeString("action", string.Empty));
                currUrl = "http://www.0738.cc/Account/MemberHouseAddOver.aspx?from=" + currUrl
                    + "&saction=" + (CurrentHouseData.DataType == HouseDataType.SaleHouse ? "addhousesale" : "addhouserent")
                    + "&sID=" + HouseHelper.Instance.GetUrlParamByName(currUrl, "sID");
                // body is passed by ref and receives the response.
                PostHelper.PostForm(currUrl, curPage, ref body);

                // The match is exact, including the ASCII exclamation mark.
                if (body.Contains("发布成功!"))
                {//用户查询URL
                    string currUserHouseListUrl = "http://www.0738.cc/Account/MemberHouse.aspx";
                    body = PostHelper.DownloadString(currUserHouseListUrl);
                    string hostUrl = null;
                    string hostId = null;
                    HtmlDocument doc = HtmlDocument.Create(body);
                    // The first link ending in .html on the member's list is taken as the new
                    // listing. hostId is the text between the first "-" and the next ".", so
                    // .../house-123.html gives 123.
                    foreach (HtmlElement item in doc.GetElementsByTagName("a"))
                    {
                        string hostHrefUrl = item.GetAttributeString("href", string.Empty);
                        if (hostHrefUrl.EndsWith(".html"))
                        {
                            hostUrl = GetContextUrl(CurUrl, hostHrefUrl);
                            CrawlHelper.TrySubString(hostUrl, "-", ".", ref hostId);
                            break;
                        }
                    }
                    // Success is reported even if no such link was found, with a null URL and id.
                    ItemPostStop(HousePostStatus.Create(true, hostUrl, hostId));
                }
                else
                {
                    string message = GetErrorMsg(body, "PostHouseData 2:");
                    PostNext(message);
                }
            }
            else
            {
                string message = GetErrorMsg(body, "PostHouseData:");
                PostNext(message);
            }
        }

        /// <summary>
        /// Uploads the listing images one at a time and records the returned URLs in curPage's
        /// AntFirstImages, AntAllImages and images fields.
        /// </summary>
        private void UploadImages()
        {
            List<HouseImage> imageList = CurrentHouseData.AllImages;
            // At most the first ten images are uploaded, in their original order.
            if (imageList.Count > 10)
            {
                imageList = imageList.GetRange(0, 10);
            }

            int indexNum = 0;
            StringBuilder jsonAllImages = new StringBuilder();
            foreach (HouseImage item in imageList)
            {
                string fileName = Path.GetFileName(item.LocalImage);
                // Every upload uses the same fixed size and thumbnail parameters; only the name
                // changes.
                string uploadImageUrl = GetContextUrl(CurUrl, "/SWFupload/upload.ashx?maxSize=512000&thumbWidth=320&middleWidth=334&from=HouseSales&resizeCutEnable=false&type=gif,jpg,jpeg,png,bmp&resizeHeight=450&watermarkMiddle=true&thumbHeight=240&middleHeight=208&debug=false&maxNum=20&createThumb=true&createMiddle=false&uploadDir=Upload/images/&resizeWidth=600&watermark=false&name=" + fileName);

                Dictionary<string, string> dicFormData = new Dictionary<string, string>();
                Dictionary<string, string> dicHeaders = new Dictionary<string, string>();

                // The header and the Filename and Upload fields make each request look like a
                // Flash upload, with the file sent as Filedata.
                dicHeaders["User-Agent"] = "Shockwave Flash";

                dicFormData["Filename"] = fileName;
                dicFormData["Upload"] = "Submit Query";
                string json = UploadImage(item, dicFormData, dicHeaders, uploadImageUrl, CurUrl, "Filedata", "application/octet-stream");

                // A failed upload is skipped silently and does not advance indexNum.
                if (json.Contains("\"error\":0"))
                {
                    //重置上传图片的表单数据
                    TextField field = curPage.GetFieldByName("AntFirstImages");
                    string oneImageurl = null;
                    CrawlHelper.TrySubString(json, "\"url\":\"", "\"", ref oneImageurl);
                    if (!string.IsNullOrEmpty(oneImageurl))
                    {
                        string uploadImageUrl2 = GetContextUrl(CurUrl, oneImageurl);
                        // AntFirstImages is set by the first successful upload only, while
                        // AntAllImages collects absolute URLs joined by commas, for example
                        // "U1,U2" after two uploads.
                        if ((field == null || string.IsNullOrEmpty(field.FieldValue)))
                        {
                            curPage.SetValue("AntFirstImages", uploadImageUrl2);
                        }
                        field = curPage.GetFieldByName("AntAllImages");
                        if (field == null || string.IsNullOrEmpty(field.FieldValue))
                        {
                            curPage.SetValue("AntAllImages", uploadImageUrl2);
                        }
                        else
                        {
                            field.FieldValue += "," + uploadImageUrl2;
                        }

                        //拼接json块
                        string hashKeyName = "tmp" + DateTime.Now.Ticks;
                        // Each entry is keyed by "tmp" plus the current ticks, uses the relative
                        // URL for all three image sizes, and numbers event_id by successful
                        // uploads only. Each entry ends with a comma.
                        jsonAllImages.Append("{\"" + hashKeyName + "\":{\"image\":\"" + oneImageurl + "\",\"thumb_image\":\"" + oneImageurl + "\",\"middle_image\":\"" + oneImageurl + "\",\"event_id\":\"SWFUpload_0_" + indexNum + "\",\"id\":\"" + hashKeyName + "\",\"is_new\":true},");
                        indexNum++;
                    }
                }
            }

            if (jsonAllImages.Length > 0)
            {
                // The closing {} follows the last entry's trailing comma, so two images give
                // [{...},{...},{}]. The field is not set when no upload succeeded.
                curPage.SetValue("images", ("[" + jsonAllImages.ToString() + "{}]"));
            }
        }
    }
}
