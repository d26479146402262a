/*
 * Base for posting listings through one site account. It owns the session in PostHelper, the login
 * flow, and a per-item run that publishes, refreshes or deletes a listing. Login runs LoginProc on
 * a worker thread and wraps the caller's callback so it fires at most once, and RunItem wraps the
 * per-item result the same way. Subclasses end a step with ItemPostStop, PostNext or DoNext.
 * PostStatus decides the route: while it is TypeLogin a failure goes to the login callback,
 * otherwise to the item handler. Captcha text goes out through UserInputImageCode and comes back
 * through InputImageCodeCallback to the handler that AutoYzmEx registered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Openlab.Utils.Html;

namespace HouseClient
{
    /// <summary>
    /// 站点发布的基类。一个对象对应一个站点账号的一次会话（PostHelper 持有 cookie）。
    /// 调用方设好 CurrentSiteUser、UserInputImageCode 后调用 Login；登录成功后逐条设置
    /// CurrentHouseData 等并调用 Post/Delete/Refresh，每条以 ItemPostStop、PostNext 或 DoNext 之一结束。
    /// </summary>
    public abstract class HousePostBase : IHousePost
    {
        /// <summary>
        /// Cleared by Login and set by the wrapped LoginCallback. IsLogin and the base CheckLogin
        /// read it.
        /// </summary>
        protected bool _isLogin = false;

        protected Random _ran = new Random();

        /// <summary>
        /// The handler last registered by AutoYzmEx. It is never cleared here, so later captcha
        /// submissions keep going to it until it is replaced.
        /// </summary>
        private Action<string> _autoYzmHandler = null;

        /// <summary>
        /// Once-only wrapper built by RunItem. Each RunItem call replaces it, so results reported
        /// later go to the newest item.
        /// </summary>
        private Action<bool, string, HousePostStatus> _itemEndHandler = null;

        protected HousePostBase()
            : this(Encoding.UTF8)
        {
        }

        protected HousePostBase(Encoding encoding)
        {
            // Each instance gets its own HousePostData and therefore its own cookie container, so
            // sessions of different accounts do not mix.
            PostHelper = new HousePostData(encoding, new HttpClient());
            // A new object is in the login phase, so any early EndWithoutResult is reported as a
            // login failure.
            PostStatus = HousePostContinueType.TypeLogin;
        }

        #region 状态

        /// <summary>本站会话（cookie、编码、最后的地址）。</summary>
        public HousePostData PostHelper { get; set; }

        /// <summary>当前页地址，作提交的来源页。</summary>
        public string CurUrl { get; set; }

        public HouseData CurrentHouseData { get; set; }

        public HouseData CurData
        {
            get { return CurrentHouseData; }
            set { CurrentHouseData = value; }
        }

        public SiteUserInfo CurrentSiteUser { get; set; }

        /// <summary>账号所属站点。</summary>
        public PostWebSite WebSite
        {
            get { return CurrentSiteUser == null ? null : CurrentSiteUser.WebSite; }
        }

        /// <summary>当前房源在站点上的编号（删除、刷新用）。</summary>
        public string CurDataRefId { get; set; }

        public string MobileNo { get; set; }

        public string DisplayName { get; set; }

        public string CityId { get; set; }

        public string Content { get; set; }

        /// <summary>登录时是否核对站点账号的手机号与 MobileNo 一致。</summary>
        public bool IsCheckMobileNo { get; set; }

        public bool IsLogin
        {
            get { return _isLogin; }
        }

        /// <summary>当前阶段：登录中还是处理房源。</summary>
        public HousePostContinueType PostStatus { get; set; }

        public CaptchaImageType CaptchaType { get; set; }

        public Thread CurThread { get; set; }

        public Control InvokeControl { get; set; }

        public GetProxyUrl GetProxyUrlHandler { get; set; }

        public GetCurrentProxy GetCurrentProxyHanlder { get; set; }

        public GetCurrentProxyDocument GetCurrentProxyDocumentHandler { get; set; }

        /// <summary>登录结果回调（true 成功；false 带错误消息）。</summary>
        public Action<bool, string> LoginCallback { get; set; }

        /// <summary>当前验证码输入框的回调，用完置 null。</summary>
        public Action<bool, string> InputImageCodeCallbackHandler { get; set; }

        /// <summary>请求用户输入验证码。</summary>
        public InputImageCode UserInputImageCode { get; set; }

        #endregion

        #region 登录

        /// <summary>
        /// 在工作线程上登录。结果（包括经过验证码往返之后的结果）通过 callback 返回一次。
        /// </summary>
        public void Login(string userName, string password, Action<bool, string> callback)
        {
            // The user object is created when absent, so Login works without CurrentSiteUser being
            // set first.
            if (CurrentSiteUser == null)
            {
                CurrentSiteUser = new SiteUserInfo();
            }
            CurrentSiteUser.UserName = userName;
            CurrentSiteUser.Password = password;

            // The flag is cleared before the attempt, so IsLogin reads false until this login
            // succeeds.
            _isLogin = false;
            PostStatus = HousePostContinueType.TypeLogin;
            // A fresh flag for each Login call. Only the first result of this attempt reaches
            // callback, and later ones are dropped.
            int done = 0;
            LoginCallback = (isLogin, msg) =>
            {
                // For example, if LoginProc reports success and a later step then calls PostNext,
                // only the success is delivered.
                if (Interlocked.Exchange(ref done, 1) == 1)
                {
                    return;
                }
                _isLogin = isLogin;
                if (isLogin)
                {
                    // Moving to TypePost sends later failures to the item handler instead of back
                    // to this callback.
                    PostStatus = HousePostContinueType.TypePost;
                }
                if (callback != null)
                {
                    // A null message is passed on as an empty string.
                    callback(isLogin, msg ?? string.Empty);
                }
            };
            // The worker comes from PostThreadManager, keyed by CurrentSiteUser, and is kept in
            // CurThread.
            CurThread = PostThreadManager.Instace.GetUseThread(() =>
            {
                // A thread abort ends quietly and reports nothing. Any other exception is logged
                // and reported as a failed login with the general error text.
                try
                {
                    LoginProc();
                }
                catch (ThreadAbortException)
                {
                }
                catch (Exception ex)
                {
                    LogManager.Error(GetType().Name + ".LoginProc", ex);
                    LoginCallback(false, StringResource.FormError);
                }
            }, CurrentSiteUser);
        }

        protected abstract void LoginProc();

        /// <summary>未重写时以登录结果为准。</summary>
        public virtual bool CheckLogin()
        {
            return _isLogin;
        }

        /// <summary>打开 url，页面含 marker 即视为已登录。</summary>
        public bool CheckLogin(string url, string marker)
        {
            string html = PostHelper.DownloadString(url);
            // An empty download counts as not logged in, as does a page without the marker.
            return !string.IsNullOrEmpty(html) && html.Contains(marker);
        }

        /// <summary>把 url 下得到的 cookie 改挂到 domain（如 ".site.com"），供子域使用。</summary>
        public void ReSetCookie(string url, string domain)
        {
            PostHelper.ChangeCookieUrl(url, domain);
        }

        #endregion

        #region 验证码

        public virtual Image ReGetImageCode()
        {
            return null;
        }

        public virtual void ReGetImageCode(Action<Image> callback)
        {
            // Gets the image synchronously through the parameterless overload and hands it
            // straight to callback.
            callback(ReGetImageCode());
        }

        /// <summary>
        /// 用户提交验证码。未重写时交给 AutoYzmEx 登记的处理方法；没有时（站点类不能提交验证码）
        /// 关闭输入框并以失败结束当前的登录或房源，不让结果一直等下去。
        /// </summary>
        public virtual void InputImageCodeCallback(string imageCode, Action<bool, string> callback)
        {
            // Stored so that the subclass handler can answer the input box once it has tried the
            // code.
            InputImageCodeCallbackHandler = callback;
            Action<string> handler = _autoYzmHandler;
            if (handler != null)
            {
                handler(imageCode);
            }
            else
            {
                // With no registered handler, the box's callback is cleared and then given true
                // with an empty message, as the summary describes for closing the box. The current
                // login or item then fails with a fixed message.
                InputImageCodeCallbackHandler = null;
                callback(true, string.Empty);
                EndWithoutResult("暂不支持该网站的验证码");
            }
        }

        /// <summary>
        /// 请用户输入验证码（hint 为提示），输入的验证码交给 handler。
        /// </summary>
        protected void AutoYzmEx(string hint, Action<string> handler)
        {
            // The handler is registered before asking, so the user's answer has somewhere to go
            // when it arrives.
            _autoYzmHandler = handler;
            if (UserInputImageCode == null)
            {
                // With no way to ask the user, the current login or item fails with hint as its
                // message.
                EndWithoutResult(hint);
                return;
            }
            // The image comes from ReGetImageCode, which returns null unless a subclass overrides
            // it.
            UserInputImageCode(new InputImageCodeArgs(this, ReGetImageCode(), hint));
        }

        #endregion

        #region 房源

        protected abstract void PostHouseData();

        protected virtual void DeleteHouseData()
        {
            // RemoteDeleteHouseData returns false in the base class, so without an override every
            // delete ends as a failure.
            if (RemoteDeleteHouseData())
            {
                ItemPostStop(HousePostStatus.Create(true, "删除成功", string.Empty));
            }
            else
            {
                PostNext("删除失败");
            }
        }

        protected virtual void RefreshHouseData()
        {
            PostNext("该网站不支持刷新");
        }

        protected virtual bool RemoteDeleteHouseData()
        {
            return false;
        }

        /// <summary>
        /// 处理一条房源（发布、刷新或删除）。结果在 ItemPostStop / PostNext / DoNext 时经 itemEnd 返回一次：
        /// (成功, 房源地址或消息, 状态)。操作抛出的异常作失败结束。
        /// </summary>
        public void RunItem(HousePostContinueType type, Action<bool, string, HousePostStatus> itemEnd)
        {
            // A fresh flag for each item, so itemEnd runs at most once even if a subclass reports
            // twice.
            int done = 0;
            _itemEndHandler = (ok, msg, status) =>
            {
                if (Interlocked.Exchange(ref done, 1) == 0)
                {
                    itemEnd(ok, msg, status);
                }
            };
            // Setting the phase before the work runs makes EndWithoutResult report to the item
            // handler rather than the login callback.
            PostStatus = type;
            try
            {
                switch (type)
                {
                    case HousePostContinueType.TypeDelete:
                        DeleteHouseData();
                        break;
                    case HousePostContinueType.TypeRefresh:
                        RefreshHouseData();
                        break;
                    default:
                        PostHouseData();
                        break;
                }
            }
            catch (ThreadAbortException)
            {
                // Rethrown so that a thread abort still ends the worker instead of being reported
                // as an item failure.
                throw;
            }
            catch (Exception ex)
            {
                LogManager.Error(GetType().Name + ".RunItem", ex);
                // Any other exception ends the item as a failure with the general error text,
                // through PostNext.
                PostNext(StringResource.FormError);
            }
        }

        /// <summary>本条成功结束。</summary>
        protected void ItemPostStop(HousePostStatus status)
        {
            Action<bool, string, HousePostStatus> handler = _itemEndHandler;
            if (handler != null)
            {
                // On success the message is the listing's address from status.Url.
                handler(status.IsSuccess, status.Url, status);
            }
        }

        /// <summary>本条失败结束（登录阶段则为登录失败），msg 为原因；队列继续下一条。</summary>
        public void PostNext(string msg)
        {
            EndWithoutResult(msg ?? string.Empty);
        }

        /// <summary>本条无结果结束（登录阶段则为登录失败），队列继续。</summary>
        protected void DoNext()
        {
            EndWithoutResult(string.Empty);
        }

        private void EndWithoutResult(string msg)
        {
            // During login, a missing result is a login failure, and LoginCallback's once-only
            // guard drops any repeats.
            if (PostStatus == HousePostContinueType.TypeLogin)
            {
                Action<bool, string> login = LoginCallback;
                if (login != null)
                {
                    login(false, msg);
                }
                return;
            }
            Action<bool, string, HousePostStatus> handler = _itemEndHandler;
            if (handler != null)
            {
                // Failures reach the item handler with a null status.
                handler(false, msg, null);
            }
        }

        /// <summary>
        /// 以 multipart 上传一张图片（fileTag 为文件字段名），fields 为其余表单字段，返回站点的应答。
        /// </summary>
        protected string UploadImage(HouseImage img, Dictionary<string, string> fields, Dictionary<string, string> headers,
            string url, string referer, string fileTag = "Filedata", string contentType = "application/octet-stream")
        {
            // Builds a page that holds the extra fields first and the file field last, then sends
            // it as multipart through PostHelper.UploadImages.
            HousePostWebPage page = new HousePostWebPage();
            if (fields != null)
            {
                foreach (KeyValuePair<string, string> pair in fields)
                {
                    page.AddField(new TextField(pair.Key, pair.Value));
                }
            }
            page.AddField(new FileTextField(null, img, fileTag, contentType));
            string body = string.Empty;
            PostHelper.UploadImages(url, referer, page, headers, ref body);
            return body;
        }

        /// <summary>把 url 按 baseUrl 解析为绝对地址；无法解析时原样返回。</summary>
        public static string GetContextUrl(string baseUrl, string url)
        {
            // An empty url gives back baseUrl itself.
            if (string.IsNullOrEmpty(url))
            {
                return baseUrl;
            }
            try
            {
                // A relative url is resolved against baseUrl's directory, and an absolute url
                // comes back unchanged. When baseUrl cannot be parsed, url is returned as it is.
                return new Uri(new Uri(baseUrl), url).ToString();
            }
            catch (Exception)
            {
                return url;
            }
        }

        #endregion
    }
}
