/*
 * Automates posting house records to another gb2312 site that may demand an image code at login
 * and at posting. LoginProc loads the login form and submits it without a code. When a code is
 * needed, the caller answers through InputImageCodeCallback, which sends it to SubmitLogin or
 * SubmitPost depending on _isLogin. PostHouseData fills the sell or rent form by row labels and
 * adds up to five images. It then either submits at once or asks the user for a code, after which
 * SubmitPost uploads the form. An empty upload response starts a relogin whose success reruns
 * PostHouseData.
 */
using Openlab.Utils.Html;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace HouseClient
{
    public class Sy0719House : HousePostBase
    {
        /// <summary>
        /// Prefix for log lines written by GetErrorMessage.
        /// </summary>
        private string Tag = "Sy0719House.";
        /// <summary>
        /// The same page object is filled by LoginProc or PostHouseData and resubmitted later by
        /// SubmitLogin or SubmitPost, so a code entered afterwards lands in the already-filled
        /// form.
        /// </summary>
        HousePostWebPage curPage = null;

        private string sellUrl = "http://www.0719house.com/member/fbcs.jsp";
        private string rentUrl = "http://www.0719house.com/member/fbcz.jsp";
        /// <summary>
        /// Also used as the referer when fetching code images, including those for posting.
        /// </summary>
        private string loginUrl = "http://www.0719house.com/reg.action?p=pduser";
        /// <summary>
        /// Name of the code input found while filling the post form; null means no code row, so
        /// PostHouseData submits without asking the user.
        /// </summary>
        private string imgControlName = null;

        /// <summary>
        /// Checked by SubmitPost before it starts a relogin, set there, and cleared at the start of
        /// PostHouseData.
        /// </summary>
        bool isReLogin = false;

        public Sy0719House() :
            base(Encoding.GetEncoding("gb2312"))
        {
        }

        protected override void LoginProc()
        {
            string html = this.PostHelper.DownloadString(loginUrl); // 开始初始化Cookies
            // The whole login page is parsed as the form source.
            this.curPage = HousePostWebPage.Create(html);
            this.curPage.SetValue("user.username", CurrentSiteUser.UserName);
            this.curPage.SetValue("user.password", CurrentSiteUser.Password);

            TextField field = this.curPage.GetFieldByName("imgRand");
            // The first attempt sends no code, so imgRand keeps whatever the page gave it.
            this.SubmitLogin(string.Empty);
        }

        /// <summary>
        /// The callback is stored and later invoked once, and then cleared, by whichever submit
        /// runs. _isLogin decides whether the code belongs to the post form or the login form.
        /// </summary>
        public override void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            this.InputImageCodeCallbackHandler = callback;
            if (_isLogin) // 发布验证码
            {
                this.SubmitPost(imageCode);
            }
            else // 登录验证码
            {
                this.SubmitLogin(imageCode);
            }
        }

        public override Image ReGetImageCode()
        {
            // The code image URL and its num parameter are fixed and sent as is.
            string imageUrl = "http://www.0719house.com/createImg.jsp?num=0.7685921269003302";
            return this.PostHelper.GetImage(imageUrl, this.loginUrl, null);
        }

        public override void ReGetImageCode(Action<Image> callback)
        {
            // Fetches the image synchronously, then hands it to the callback.
            callback.Invoke(this.ReGetImageCode());
        }
        private void SubmitLogin(string imageCode)
        {
            // An empty code leaves imgRand untouched.
            if (!string.IsNullOrEmpty(imageCode))
            {
                this.curPage.SetValue("imgRand", imageCode);
            }

            string action = this.curPage.Form.GetAttributeString("action", string.Empty);
            action = HousePostBase.GetContextUrl(this.loginUrl, action);
            string html = null;
            this.PostHelper.PostForm(action, loginUrl, this.curPage, null, ref html);
            // Login counts as successful when the response contains 房源管理 or href='index.asp';. A
            // pending code callback gets true before LoginCallback runs.
            if (html.Contains("房源管理") || html.Contains("href='index.asp';"))
            {
                if (this.InputImageCodeCallbackHandler != null)
                {
                    this.InputImageCodeCallbackHandler(true, string.Empty);
                    this.InputImageCodeCallbackHandler = null;
                }
                this.LoginCallback(true, string.Empty);
            }
            else
            {
                // A failure mentioning 验证码 with a pending callback reports a wrong code and skips
                // LoginCallback, so the caller can retry with a new code. Any other failure
                // reports the code as accepted and then fails the login with a parsed message.
                if (html.Contains("验证码") && this.InputImageCodeCallbackHandler != null)
                {
                    this.InputImageCodeCallbackHandler(false, "验证码错误");
                    this.InputImageCodeCallbackHandler = null;
                }
                else
                {
                    if (this.InputImageCodeCallbackHandler != null)
                    {
                        this.InputImageCodeCallbackHandler(true, string.Empty);
                        this.InputImageCodeCallbackHandler = null;
                    }
                    string errMsg = this.GetErrorMessage(html, "SubmitLogin:");
                    LoginCallback(false, errMsg);
                }
            }
        }

        private void SubmitPost(string imgCode)
        {
            if (!string.IsNullOrEmpty(imgCode))
            {
                // The code always goes into the field named rand.
                this.curPage.SetValue("rand", imgCode);
            }

            // The image submit button's click coordinates are sent as if it had been pressed.
            this.curPage.SetValue("imageField.x", "10");
            this.curPage.SetValue("imageField.y", "10");
            string action = this.curPage.Form.GetAttributeString("action", string.Empty);
            action = HousePostBase.GetContextUrl(this.CurUrl, action);

            string html = null;
            this.curPage.SetValue("p", "addRent"); // 没有这个，发不了。这个应该是必须的。
            this.PostHelper.UploadImages(action, this.CurUrl, this.curPage, null, ref html);
            // An empty response is treated as a lost session.
            if (string.IsNullOrEmpty(html))
            {
                // 需要重新登录
                if (!this.isReLogin)
                {
                    this.isReLogin = true;
                    // LoginCallback is replaced and stays replaced. After the relogin, success
                    // reruns PostHouseData and failure ends the item with the login error.
                    this.LoginCallback = delegate(bool load, string errMsg)
                    {
                        if (load)
                        {
                            this.PostHouseData();
                        }
                        else
                        {
                            this.PostNext(errMsg);
                        }
                    };
                    this.LoginProc();
                }
                else
                {
                    this.PostNext("登录状态丢失，请关闭软件，重新发布");
                }
            }
            else
            {
                if (html.Contains("发布成功"))
                {
                    if (this.InputImageCodeCallbackHandler != null)
                    {
                        this.InputImageCodeCallbackHandler(true, string.Empty);
                        this.InputImageCodeCallbackHandler = null;
                    }

                    string itemUrl = null;
                    string refId = null;
                    // The item is located on the member list page rather than in the post
                    // response.
                    html = this.PostHelper.DownloadString("http://www.0719house.com/member/admin_sale.jsp", this.CurUrl);
                    HtmlDocument doc = HtmlDocument.Create(html);
                    foreach (HtmlElement a in doc.GetElementsByTagName("a"))
                    {
                        string curHref = a.GetAttributeString("href", string.Empty);
                        // The first link ending in .html is taken as the new item. refId is the
                        // text between its first two underscores, so …/sale_123_1.html gives 123.
                        if (curHref.EndsWith(".html"))
                        {
                            itemUrl = HousePostBase.GetContextUrl(this.CurUrl, curHref);
                            CrawlHelper.TrySubString(itemUrl, "_", "_", out refId);
                            break;
                        }
                    }
                    // Blocks the calling thread for 30 seconds before reporting success.
                    Thread.Sleep(30000);
                    this.ItemPostStop(HousePostStatus.Create(true, itemUrl, refId));
                }
                else
                {
                    // Same code-error handling as SubmitLogin: a wrong code leaves the form ready
                    // for another SubmitPost call.
                    if (html.Contains("验证码") && this.InputImageCodeCallbackHandler != null)
                    {
                        this.InputImageCodeCallbackHandler(false, "验证码错误");
                        this.InputImageCodeCallbackHandler = null;
                    }
                    else
                    {
                        if (this.InputImageCodeCallbackHandler != null)
                        {
                            this.InputImageCodeCallbackHandler(true, string.Empty);
                            this.InputImageCodeCallbackHandler = null;
                        }
                        string errMsg = this.GetErrorMessage(html, "PostHouseData:");
                        this.PostNext(errMsg);
                    }
                }
            }
        }

        public override bool CheckLogin()
        {
            // Passes the member info page and the text 真实姓名： to the base login check.
            return this.CheckLogin("http://0719house.com/member/info.jsp", "真实姓名：");
        }
        
        /// <summary>
        /// Logs the body first. A body containing 发布条数已满 always yields the fixed daily-limit
        /// message, even over an alert. Otherwise the order is alert('…'), alert("…"), the whole
        /// body if it is under 50 characters (so an empty body gives an empty message), the first
        /// table's text without newlines, and finally FormError.
        /// </summary>
        private string GetErrorMessage(string body, string flag)
        {
            string errorInfo = null;

            LogManager.Error(this.Tag + flag + ":" + body);
            CrawlHelper.TrySubString(body, "alert('", "'", out errorInfo);
            if (body.Contains("发布条数已满"))
            {
                errorInfo = "发布失败！您今日发布条数已满";
            }
            else if (string.IsNullOrEmpty(errorInfo))
            {
                CrawlHelper.TrySubString(body, "alert(\"", "\"", out errorInfo);
                if (string.IsNullOrEmpty(errorInfo))
                {
                    if (body.Length < 50)
                    {
                        errorInfo = body;
                    }
                    else
                    {
                        HtmlDocument doc = HtmlDocument.Create(body);
                        // Only the first table is read, whatever it holds.
                        foreach (HtmlElement ele in doc.GetElementsByTagName("table"))
                        {
                            errorInfo = ele.Text.Replace("\n", "").Trim();
                            break;
                        }
                        if (string.IsNullOrEmpty(errorInfo))
                        {
                            errorInfo = StringResource.FormError;
                        }
                    }
                }
            }
            return errorInfo;
        }

        protected override void PostHouseData()
        {
            // Per-item state is reset so nothing from the previous item is reused.
            this.isReLogin = false;
            this.imgControlName = null;

            // ErShouFang records use the sell form; every other data type uses the rent form.
            this.CurUrl = this.CurrentHouseData.DataType == HouseDataType.ErShouFang ? this.sellUrl : this.rentUrl;
            string html = PostHelper.DownloadString(this.CurUrl, this.CurUrl);
            if (!string.IsNullOrEmpty(html))
            {
                // The form page is recognised by its title label; any other page is reported
                // through GetErrorMessage.
                if (html.Contains("标题："))
                {
                    this.curPage = HousePostWebPage.Create(html);
                    //标题：
                    //区域：
                    //小区：
                    //地址：
                    //验证码：(编辑自动不显示)
                    //售价：
                    //房龄：
                    //户型：
                    //楼层：
                    //面积：
                    //装修情况：
                    //描述：
                    //电梯：
                    //车位：
                    //交通：
                    foreach (HtmlElement tr in this.curPage.Form.GetElementsByTagName("tr"))
                    {
                        // A row's label comes from its first th, else its first td, else the whole
                        // row text.
                        string text = null;
                        List<HtmlElement> eleList = tr.GetElementsByTagName("th");
                        if (eleList.Count > 0)
                        {
                            text = eleList[0].Text;
                        }
                        if (string.IsNullOrEmpty(text))
                        {
                            eleList = tr.GetElementsByTagName("td");
                            if (eleList.Count > 0)
                            {
                                text = eleList[0].Text;
                            }
                        }
                        if (string.IsNullOrEmpty(text))
                        {
                            text = tr.Text;
                        }
                        text = text.Replace(" ", ""); // HalfSpace
                        text = text.Replace("\u00A0", ""); // NoBreakSpace
                        text = text.Replace("\u3000", ""); // FullSpace
                        // The first matching label wins, and short suffixes such as 龄：, 型： and 层：
                        // match any label ending that way.
                        if (text.Contains("标题："))
                        {
                            eleList = tr.GetElementsByTagName("input");
                            this.curPage.SetFieldValue(eleList[0], this.CurrentHouseData.Title);
                        }
                        else if (text.Contains("区域："))
                        {
                            eleList = tr.GetElementsByTagName("select");
                            // The area is picked by CommName; if that leaves the value "11", it is
                            // picked again by Wymc.
                            this.curPage.SetSelectByText(eleList[0], this.CurrentHouseData.CommName);

                            if (this.curPage.GetFieldByHtmlElement(eleList[0]).FieldValue == "11")
                            {
                                this.curPage.SetSelectByText(eleList[0], this.CurrentHouseData.Wymc);
                            }
                        }
                        else if (text.Contains("地址："))
                        {
                            eleList = tr.GetElementsByTagName("input");
                            this.curPage.SetFieldValue(eleList[0], this.CurrentHouseData.Address);
                        }
                        else if (text.Contains("验证码："))
                        {
                            eleList = tr.GetElementsByTagName("input");
                            // The code row only records the input's name; its presence switches
                            // the flow to user code entry at the end.
                            this.imgControlName = this.curPage.GetFieldByHtmlElement(eleList[0]).FieldName;
                        }
                        else if (text.Contains("金：") || text.Contains("价："))
                        {
                            eleList = tr.GetElementsByTagName("input");
                            this.curPage.SetFieldValue(eleList[0], this.CurrentHouseData.Price.ToString());
                        }
                        else if (text.Contains("龄："))
                        {
                            eleList = tr.GetElementsByTagName("input");
                            this.curPage.SetFieldValue(eleList[0], this.CurrentHouseData.HouseAgeShort.ToString());
                        }
                        else if (text.Contains("型："))
                        {
                            eleList = tr.GetElementsByTagName("select");
                            HouseType type = this.CurrentHouseData.HouseType;

                            // The row needs three selects, taken in order as rooms, halls and
                            // toilets.
                            this.curPage.SetFieldValue(eleList[0], type.RoomCount.ToString());
                            this.curPage.SetFieldValue(eleList[1], type.OfficeCount.ToString());
                            this.curPage.SetFieldValue(eleList[2], type.ToiletCount.ToString());
                        }
                        else if (text.Contains("层："))
                        {
                            eleList = tr.GetElementsByTagName("input");
                            // Two inputs, filled in order with ProFloor and FloorNum.
                            this.curPage.SetFieldValue(eleList[0], this.CurrentHouseData.HouseFloor.ProFloor.ToString());
                            this.curPage.SetFieldValue(eleList[1], this.CurrentHouseData.HouseFloor.FloorNum.ToString());
                        }
                        else if (text.Contains("面积："))
                        {
                            eleList = tr.GetElementsByTagName("input");
                            this.curPage.SetFieldValue(eleList[0], this.CurrentHouseData.BuildArea.ToString());
                        }
                        else if (text.Contains("装修情况："))
                        {
                            eleList = tr.GetElementsByTagName("input");
                            this.curPage.SelectRadioByNextText(eleList[0], this.CurrentHouseData.ShortGanjiFitmentType, 1);
                        }
                        else if (text.Contains("描述："))
                        {
                            eleList = tr.GetElementsByTagName("textarea");
                            // Converts the HTML content to text: <br> and <p> become line breaks
                            // and </p> is dropped, ignoring case. For example, a<br>b<p>c</p>
                            // becomes a, b and c on separate lines before GetInnerText runs.
                            Regex regex1 = new Regex("<br>|<p>", RegexOptions.IgnoreCase);
                            string cntResult = regex1.Replace(this.CurrentHouseData.Content, "\r\n");
                            Regex regex2 = new Regex("</p>", RegexOptions.IgnoreCase);
                            cntResult = regex2.Replace(cntResult, string.Empty);
                            cntResult = HouseHelper.Instance.GetInnerText(cntResult).Trim(); // 怕替换不干净，再用弄到txt的方式过滤。
                            this.curPage.SetFieldValue(eleList[0], cntResult);
                        }
                    }

                    // The facility string is written to rent.basic for both data types.
                    curPage.SetValue(this.CurrentHouseData.DataType == HouseDataType.ErShouFang ? "rent.basic" : "rent.basic", this.CurrentHouseData.RentData.HouseHaveString);

                    List<HouseImage> imgList = this.CurrentHouseData.AllImages;
                    // At most the first five images are sent, as file0 to file4.
                    if (imgList.Count > 5)
                    {
                        imgList = imgList.GetRange(0, 5);
                    }
                    int imgIndex = 0;
                    foreach (HouseImage img in imgList)
                    {
                        this.curPage.AddField(new FileTextField(null, img, "file" + imgIndex, "image/pjpeg"));
                        imgIndex++;
                    }
                    // Without a code row the form is submitted now. Otherwise a code image is
                    // fetched and shown to the user, and the code arrives later through
                    // InputImageCodeCallback.
                    if (string.IsNullOrEmpty(this.imgControlName))
                    {
                        this.SubmitPost(string.Empty);
                    }
                    else
                    {
                        this.UserInputImageCode(new InputImageCodeArgs((IHousePost)this, this.ReGetImageCode(), "请输入发布验证码"));
                    }
                }
                else
                {
                    string errMsg = this.GetErrorMessage(html, "PostHouseData:");
                    this.PostNext(errMsg);
                }
            }
            else
            {
                this.PostNext("请确认网络连接是否正确，并且检查服务是否打开");
            }
        }
    }
}
