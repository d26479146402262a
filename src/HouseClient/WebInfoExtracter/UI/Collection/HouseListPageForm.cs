/*
 * Hosts an embedded browser in pnlMain for browsing house list pages, blinks the hint label2 for a
 * few seconds, and routes each new-window request to ShowHouseViewDetailHandler together with the
 * first URL this form navigated. Navigation goes through the IDddWebBrowser directly when its type
 * is AxWebBrowser and through WinIE otherwise; WinIE may load list-page HTML from its dddTC58 or
 * dddGanji helpers instead of navigating. When an IE-type document completes, WinIE either lets a
 * helper attach list-page events or strips elements per site and rewrites Solvinor links. The
 * blink state (_changeCon, the two colours, _changeCount, count) is set on the caller's thread and
 * then changed by a worker that marshals each step back through Control.Invoke.
 */
using System;
using System.Text;
using System.IO;

using System.Threading;
using System.Windows.Forms;
using System.Web;
using System.Drawing;

using SHDocVw;
using HouseCommon;
using HouseClient;


namespace HouseClient.WebInfoExtracter.UI.Collection {
    /// <summary>
    /// 原始窗口
    /// </summary>
    public partial class HouseListPageForm : Form {
        #region 变量属性

        public Control InvokeControl;

        /// <summary>
        /// 查看明细 委托
        /// </summary>
        public event ShowHouseViewDetail ShowHouseViewDetailHandler;

        /// <summary>
        /// 开始url
        /// </summary>
        private string _firstNavUrl;

        /// <summary>
        /// 开始url
        /// </summary>
        private string FisrtNavUrl {
            get {
                // Returns _curUrl until the CurUrl setter has recorded a first URL: built with A
                // and then Nav(B), _firstNavUrl becomes A and _curUrl becomes B, so this yields A.
                return string.IsNullOrEmpty(_firstNavUrl) ? _curUrl : _firstNavUrl;
            }
        }

        public WebSiteUrl WebSiteUrl;

        /// <summary>
        /// 浏览器
        /// </summary>
        private IDddWebBrowser browser = null;
        /// <summary>
        /// winie
        /// </summary>
        private WinIE winIE = null;

        /// <summary>
        /// 执行Action
        /// </summary>
        private Action ChangeBgColorHandler = null;

        /// <summary>
        /// 改变颜色控件
        /// </summary>
        private Control _changeCon = null;

        /// <summary>
        /// 修改后的颜色
        /// </summary>
        private System.Drawing.Color _changeColor;
        /// <summary>
        /// 原来的颜色
        /// </summary>
        private System.Drawing.Color _oldBgColor;
        /// <summary>
        /// 当前线程
        /// </summary>
        private Thread _curThread = null;
        /// <summary>
        /// 改变颜色次数，奇数时为修改后的颜色，偶数为原来的颜色
        /// </summary>
        private int _changeCount = 0;
        /// <summary>
        /// 改变颜色的循环次数
        /// </summary>
        private int count = 0;
        /// <summary>
        /// 当前Url
        /// </summary>
        private string _curUrl;

        private System.ComponentModel.IContainer components = null;
        #endregion

        #region 绘制窗口

        public HouseListPageForm(string url) {
            // The designer controls must exist before label2 is used for blinking and before
            // pnlMain receives the browser below.
            InitializeComponent();
            OpenWindowManager.Instance.AddForm(this);

            _curUrl = url;

            // Starts blinking label2 between its designer colour and the colour
            // HouseHelper.GetColor returns; StartChangeBgColor does nothing if a worker already
            // exists.
            StartChangeBgColor(this.label2, HouseHelper.GetColor(16769942));

            // Each tick of the blink worker invokes this delegate on the UI thread.
            ChangeBgColorHandler = new Action(ChangeBgColorProc);

            // Creates the browser inside pnlMain; its completion and new-window events are
            // forwarded to DocumentCompleted and NewWindow, where NewWindow can set cancel by
            // reference.
            browser = DddWebbrowserManager.Create(this.pnlMain, BrowserType.AxWebBrowser);
            browser.DocumentCompletedHandler += delegate() {
                this.DocumentCompleted();
            };
            browser.NewWindowHander += delegate(string openUrl, string parentUrl, ref bool cancel) { this.NewWindow(openUrl, parentUrl, ref cancel); };

            // WinIE is built from the same browser; it only takes the underlying WebBrowser and
            // hooks its helpers when the browser's type is IE.
            winIE = new WinIE(browser);
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 设置Lable可见性
        /// </summary>
        /// <param name="visible"></param>
        public void SetLableVisible(bool visible) {
            this.label2.Visible = visible;
        }

        /// <summary>
        /// 停止改变颜色
        /// </summary>
        public void StopChangeBgColor() {
            try {
                if (_curThread != null) {
                    // Aborts the blink worker if one was started; a failure is logged rather than
                    // thrown. _curThread stays set, so a later StartChangeBgColor call does
                    // nothing.
                    _curThread.Abort();
                }
            }
            catch (Exception e) {
                LogManager.Error("StopChangeBgColor.Error", e);
            }
        }

        /// <summary>
        /// 每0.3秒改变一次,执行ChangeBgColorProc
        /// </summary>
        public void StartChangeBgColor(Control con, System.Drawing.Color changeColor) {
            // Only the first call takes effect: once _curThread is set, later calls keep the first
            // control and colours.
            if (_curThread == null) {
                _changeCon = con;
                // The control's current colour is kept so that even ticks can restore it.
                _oldBgColor = con.BackColor;
                _changeColor = changeColor;

                // 每0.3秒改变一次颜色 循环15次
                _curThread = PostThreadManager.Instace.GetUseThread(delegate() {
                    // count starts at 0 and is raised before the test, so ticks run for count 1
                    // through 14: fourteen colour changes 300 ms apart, about 4.2 seconds, ending
                    // on an even _changeCount and therefore on the original colour; count 15 ends
                    // the worker.
                    while (true) {
                        count++;
                        if (count < 15) {
                            try {
                                // Invoke runs ChangeBgColorProc on the control's UI thread and
                                // waits for it; if it throws, for example once the control is
                                // disposed, the error is logged and the worker stops.
                                _changeCon.Invoke(ChangeBgColorHandler);
                                Thread.Sleep(300);
                            }
                            catch (Exception e) {
                                LogManager.Error("StartChangeBgColor", e);
                                return;
                            }
                        }
                        else {
                            return;
                        }
                    }
                }, null);
            }
        }


        /// <summary>
        /// 改变控件颜色
        /// </summary>
        private void ChangeBgColorProc() {
            // Runs on the UI thread. Odd counts show _changeColor and even counts restore
            // _oldBgColor: counts 1, 2, 3 give changed, original, changed.
            _changeCount++;
            System.Drawing.Color color = _changeCount % 2 == 1
                ? _changeColor
                : _oldBgColor;

            if (_changeCon != null) {
                _changeCon.BackColor = color;
            }
        }

        #endregion

        #region 统计

        #region 导航

        /// <summary>
        /// 当前URL
        /// </summary>
        public string CurUrl {
            get { return _curUrl; }
            set {
                // Only the first change records a start URL, and what it records is the previous
                // current URL, the one passed to the constructor; while _curUrl is still null or
                // empty, the next change tries again.
                if (string.IsNullOrEmpty(_firstNavUrl)) {
                    _firstNavUrl = _curUrl;
                }
                _curUrl = value;
            }
        }

        /// <summary>
        /// 导航
        /// </summary>
        public virtual void Nav() {
            // AxWebBrowser types navigate through IDddWebBrowser.Nav; any other type goes through
            // WinIE.Nav, which queues the work on the thread pool and may load helper HTML
            // instead.
            if (browser.BrowserType == BrowserType.AxWebBrowser) {
                browser.Nav(CurUrl);
            }
            else {
                winIE.Nav(CurUrl);
            }
        }

        /// <summary>
        /// 导航
        /// </summary>
        /// <param name="url"></param>
        public virtual void Nav(string url) {
            // Assigning through the CurUrl setter rather than the field keeps the first-URL
            // capture before navigating.
            CurUrl = url;
            this.Nav();
        }

        #endregion

        /// <summary>
        /// 加载完成
        /// </summary>
        private void DocumentCompleted() {
            // Only IE-type browsers get the post-load cleanup; WinIE's browser field is set only
            // for that type.
            if (browser.BrowserType == BrowserType.IE) {
                winIE.ClearTag(CurUrl);
            }
        }
        #endregion

        #region 网站一

        /// <summary>
        /// "http://www.baidu.com/cpro.php?"不用拦截
        /// </summary>
        /// <param name="openUrl"></param>
        /// <param name="parentUrl"></param>
        /// <param name="cancel"></param>
        private void NewWindow(string openUrl, string parentUrl, ref bool cancel) {
            // URLs containing the one excluded prefix leave cancel as the browser passed it; any
            // other popup goes to the subscriber with the first navigated URL as the list page,
            // and without a subscriber it is cancelled.
            if (CrawlHelper.ContainsString(openUrl, "http://www.baidu.com/cpro.php?")) {

            }
            else if (ShowHouseViewDetailHandler != null) {
                ShowHouseViewDetailHandler(FisrtNavUrl, openUrl, ref cancel);
            }
            else {
                cancel = true;
            }
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);

            // The browser is disposed after the base form, whether or not disposing is true.
            browser.Dispose();
        }

        /// <summary>
        /// label2 is added to pnlMain and anchored top-right, so the hint stays in the corner of
        /// the panel that also hosts the browser.
        /// </summary>
        private void InitializeComponent() {
            this.pnlMain = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.label2);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(405, 268);
            this.pnlMain.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(255)))), ((int)(((byte)(198)))));
            this.label2.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(179, 4);
            this.label2.Name = "label2";
            this.label2.Padding = new System.Windows.Forms.Padding(5);
            this.label2.Size = new System.Drawing.Size(207, 22);
            this.label2.TabIndex = 1;
            this.label2.Text = "第一步：点击待抓取房源，查看明细";
            // 
            // HouseListPageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(405, 268);
            this.Controls.Add(this.pnlMain);
            this.Name = "HouseListPageForm";
            this.Text = "HouseListForm";
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.ResumeLayout(false);
        }

        protected System.Windows.Forms.Panel pnlMain;
        public System.Windows.Forms.Label label2;

        #endregion

        #region 58同城

        /// <summary>
        /// Static helpers acting on a WinForms WebBrowser for URLs matching the '.58.' markers.
        /// </summary>
        private class TC58 {
            /// <summary>
            /// Time of the last re-issued navigation; it starts at DateTime.MinValue, so the first
            /// matching URL always passes the two-second test.
            /// </summary>
            private static DateTime oldDt;

            public static void TC58_ResetPinPai(object sender, WebBrowserNavigatingEventArgs e, System.Windows.Forms.WebBrowser webBrowser) {
                try {
                    // Re-navigates only when the URL has the prefix tested here, contains one of
                    // the four keywords, and more than two seconds have passed since the last
                    // re-issue.
                    if (e.Url.ToString().StartsWith("http://shop.58.")
                        && oldDt.AddSeconds(2) < DateTime.Now
                        && (e.Url.ToString().Contains("ershoufang")
                            || e.Url.ToString().Contains("chuzu")
                            || e.Url.ToString().Contains("wangluomendian")
                            || e.Url.ToString().Contains("jingjiren"))) {
                        // oldDt is stamped before Navigate, so the Navigating event raised by the
                        // re-issued request fails the two-second test and does not loop.
                        oldDt = DateTime.Now;
                        string targetFrameName = string.Empty;
                        // Navigates to the same URL with empty post data, no target frame and an
                        // explicit Accept header; any exception is swallowed.
                        byte[] postData = Encoding.ASCII.GetBytes(string.Empty);
                        string headers = "Accept: text/html, application/xhtml+xml, */*";
                        webBrowser.Navigate(e.Url.ToString(), targetFrameName, postData, headers);
                    }
                }
                catch {
                }
            }

            public static void Clear(System.Windows.Forms.WebBrowser webBrowser) {
                // Each script whose markup mentions referrer4.js is reported in a message box,
                // then, after a two-second pause on the calling thread, replaced with an empty tab
                // element.
                HtmlElementCollection scripts = webBrowser.Document.GetElementsByTagName("script");
                foreach (HtmlElement script in scripts) {
                    if (FFHelper.ContainsString(script.OuterHtml, "referrer4.js")) {
                        MessageBox.Show("referrer4.js");
                        Thread.Sleep(2000);
                        script.OuterHtml = "<tab></tab>";
                    }
                }
            }

            public static void ClearTag(System.Windows.Forms.WebBrowser webBrowser, string url, string tag) {
                // Only URLs containing '.58.' are touched; the removal is the WinIE overload that
                // takes the browser first.
                if (url.Contains(".58.")) {
                    WinIE.RemoveWebBrowserTag(webBrowser, tag);
                }
            }
        }

        #endregion

        #region 安居客

        /// <summary>
        /// Rewrites list-page links on URLs containing '.solvinor.' so that they lead to detail
        /// pages.
        /// </summary>
        public class Solvinor {
            /// <summary>
            /// 把地图链接改为房源明细链接
            /// </summary>
            public static void FomatMapLink(string url, System.Windows.Forms.WebBrowser webBrowser) {
                try {
                    if (url.Contains(".solvinor.")) {
                        if (webBrowser.Document != null) {
                            // First pass: an anchor whose href contains both 'map' and 'prop_id'
                            // gets its href rewritten to the detail page built from that href's
                            // base and prop_id.
                            foreach (HtmlElement link in webBrowser.Document.GetElementsByTagName("a")) {
                                string href = link.GetAttribute("href");
                                if (!string.IsNullOrEmpty(href)) {
                                    if (FFHelper.ContainsString(href, "map") && FFHelper.ContainsString(href, "prop_id")) {
                                        string baseUrl = string.Empty;
                                        string propId = string.Empty;
                                        string infoUrl = string.Empty;
                                        GetBaseUrlAndPropIdFromMapUrl(href, out baseUrl, out propId);
                                        infoUrl = CreateInfoPageUrl(baseUrl, propId);
                                        link.SetAttribute("href", infoUrl);
                                    }
                                }
                            }

                            // Second pass: IE's DOM reports the class attribute as 'classname'.
                            // Each list-item div with a link attribute has its top item-title dt
                            // replaced by an anchor to that link with target _blank, so a click
                            // opens a new window.
                            foreach (HtmlElement div in webBrowser.Document.GetElementsByTagName("div")) {
                                if (FFHelper.ContainsString(div.GetAttribute("classname"), "list-item")) {
                                    string itemLink = div.GetAttribute("link");
                                    if (!string.IsNullOrEmpty(itemLink)) {
                                        HtmlElement titleElement = null;
                                        if (DotNetHtmlHelper.TryGetTopElementByClass(div, "dt", "item-title", ref titleElement)) {
                                            titleElement.OuterHtml = string.Format("<a href=\"{0}\" target=\"_blank\">{1}</a>", itemLink, titleElement.InnerText);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e) {
                    LogManager.Error("RemoveJavascript ", e);
                }
            }

            /// <summary>
            /// Both outputs start empty. baseUrl is the text TrySubString1 gives ahead of '.com',
            /// with '.com' appended again; prop_id is read after 'prop_id=' up to the next '&amp;',
            /// and if that lookup reports failure it is retried with an empty end marker.
            /// </summary>
            public static void GetBaseUrlAndPropIdFromMapUrl(string url, out string baseUrl, out string prop_id) {
                baseUrl = string.Empty;
                prop_id = string.Empty;
                FFHelper.TrySubString1(url, "", 0, ".com", out baseUrl);
                baseUrl = baseUrl + ".com";
                if (!FFHelper.TrySubString1(url, "prop_id=", 0, "&", out prop_id)) {
                    FFHelper.TrySubString1(url, "prop_id=", 0, "", out prop_id);
                }
            }

            /// <summary>
            /// Example: baseUrl 'X.com' and prop_id '123' give 'X.com/prop/view/A123'.
            /// </summary>
            public static string CreateInfoPageUrl(string baseUrl, string prop_id) {
                return string.Format("{0}/prop/view/A{1}", baseUrl, prop_id);
            }
        }

        #endregion

        #region WinIE

        /// <summary>
        /// IE浏览器
        /// </summary>
        public class WinIE {
            /// <summary>
            /// List-page helpers; Nav and ClearTag ask each in turn, dddTC58 first.
            /// </summary>
            public DddTC58 dddTC58 = new DddTC58();
            public DddGanji dddGanji = new DddGanji();

            /// <summary>
            /// Stays null unless the wrapped browser's type is IE.
            /// </summary>
            private System.Windows.Forms.WebBrowser browser = null;

            public WinIE(IDddWebBrowser browser) {
                if (browser.BrowserType == BrowserType.IE) {
                    this.browser = (System.Windows.Forms.WebBrowser)browser.Kernel;
                    // Both helpers' list-page searches replace the page through Search.
                    dddTC58.ListPageSearchHandler = new System.Action<string>(Search);
                    dddGanji.ListPageSearchHandler = new System.Action<string>(Search);
                }
            }

            /// <summary>
            /// 导航
            /// </summary>
            public void Nav(string url) {
                // Runs on a thread-pool thread, so Nav returns before loading starts. A helper
                // that accepts the URL supplies DDDHTML as the document instead of a navigation;
                // failures are shown in a message box rather than thrown.
                ThreadPool.QueueUserWorkItem(delegate(object state) {
                    try {
                        if (dddTC58.TryUseListPage(url)) {
                            browser.DocumentText = dddTC58.DDDHTML;
                        }
                        else if (dddGanji.TryUseListPage(url)) {
                            browser.DocumentText = dddGanji.DDDHTML;
                        }
                        else {
                            browser.Navigate(url);
                        }
                    }
                    catch (Exception e) {
                        MessageBox.Show(string.Format("访问服务器异常,请稍后再试.({0})", e.Message));
                    }
                });
            }

            /// <summary>
            /// 清除标签
            /// </summary>
            public void ClearTag(string url) {
                try {
                    // If either site builds its own list page events, nothing is stripped or
                    // rewritten. Otherwise tags are removed first and Solvinor links are rewritten
                    // afterwards.
                    if (dddTC58.TryBuildListPageEvent(browser)) {
                    }
                    else if (dddGanji.TryBuildListPageEvent(browser)) {
                    }
                    else {
                        RemoveWebBrowserTag(url, browser);
                        Solvinor.FomatMapLink(url, browser);
                    }
                }
                catch (Exception e) {
                    // Failures are both logged and shown to the user.
                    LogManager.Error("ShowData error", e);
                    MessageBox.Show(string.Format("访问服务器异常,请稍后再试.({0})", e.Message));
                }
            }

            private void Search(string html) {
                // Called by the helpers through ListPageSearchHandler; the given HTML replaces the
                // whole document.
                browser.DocumentText = html;
            }

            /// <summary>
            /// Overload taking the URL first; the other overload, taking the browser first, removes
            /// one tag name. The '.58.' test is case-sensitive while the '.ganji.' and '.fang.'
            /// tests lowercase the URL; removals in the first two branches are each gated by a
            /// PostEnableSiteManage flag.
            /// </summary>
            public static void RemoveWebBrowserTag(string url, System.Windows.Forms.WebBrowser webBrowser) {
                try {
                    if (url.Contains(".58.")) {
                        if (PostEnableSiteManage.Instance.IsCaptureClear58Js) {
                            try {
                                if (webBrowser != null) {
                                    // Before scripts go, the keyword1 input is swapped for fresh
                                    // markup with its own onkeyup handler, and each img with a
                                    // lazy_src value gets it copied into src.
                                    HtmlElement keyword = webBrowser.Document.GetElementById("keyword1");
                                    if (keyword != null) {
                                        keyword.OuterHtml = "<input type=\"text\" value=\"\" onkeyup=\"win1.GetContentData();\" class=\"keyword\" fdv=\"\" id=\"keyword1\" name=\"key\" para=\"key\" autocomplete=\"off\" />";
                                    }
                                    foreach (HtmlElement img in webBrowser.Document.GetElementsByTagName("img")) {
                                        string lazySrc = img.GetAttribute("lazy_src");
                                        if (!string.IsNullOrEmpty(lazySrc)) {
                                            img.SetAttribute("src", lazySrc);
                                        }
                                    }
                                }
                            }
                            catch {
                            }
                            // The empty catch above lets script removal go ahead even if the input
                            // or image edits fail.
                            RemoveWebBrowserTag(webBrowser, "script");
                        }
                        if (PostEnableSiteManage.Instance.IsCaptureClear58Iframe) {
                            RemoveWebBrowserTag(webBrowser, "iframe");
                        }
                    }
                    else if (url.ToLower().Contains(".ganji.")) {
                        if (PostEnableSiteManage.Instance.IsCaptureClearGanjiJs) {
                            RemoveWebBrowserTag(webBrowser, "script");
                        }
                        if (PostEnableSiteManage.Instance.IsCaptureClearGanjiIframe) {
                            RemoveWebBrowserTag(webBrowser, "iframe");
                        }
                    }
                    else if (url.ToLower().Contains(".fang.")) {
                        // Here only the first link element whose href contains 'imageview' in any
                        // case and the first iframe named 'I1' are replaced with an empty tab
                        // element; no flags are checked.
                        if (webBrowser.Document != null) {
                            HtmlElement imageView = null;
                            HtmlElementCollection links = webBrowser.Document.GetElementsByTagName("link");
                            if (links != null && links.Count > 0) {
                                foreach (HtmlElement link in links) {
                                    string href = link.GetAttribute("href");
                                    if (!string.IsNullOrEmpty(href) && href.ToLower().Contains("imageview")) {
                                        imageView = link;
                                        break;
                                    }
                                }
                            }
                            if (imageView != null) {
                                LogManager.Error("ImageView != null");
                                imageView.OuterHtml = "<tab></tab>";
                                LogManager.Error("ImageView set OuterHtml ok.");
                            }

                            HtmlElement iframeI1 = null;
                            HtmlElementCollection iframes = webBrowser.Document.GetElementsByTagName("iframe");
                            if (iframes != null && iframes.Count > 0) {
                                foreach (HtmlElement iframe in iframes) {
                                    string name = iframe.GetAttribute("name");
                                    if (!string.IsNullOrEmpty(name) && name == "I1") {
                                        iframeI1 = iframe;
                                        break;
                                    }
                                }
                            }
                            if (iframeI1 != null) {
                                LogManager.Error("I1 != null");
                                iframeI1.OuterHtml = "<tab></tab>";
                                LogManager.Error("I1 set OuterHtml ok.");
                            }
                        }
                    }
                }
                catch (Exception e) {
                    LogManager.Error("RemoveJavascript ", e);
                }
            }

            /// <summary>
            /// A missing document is only logged. Otherwise every element with the tag name is
            /// detached through its mshtml DOM node's parent; elements without such a node are
            /// skipped, and any exception is logged.
            /// </summary>
            public static void RemoveWebBrowserTag(System.Windows.Forms.WebBrowser webBrowser, string tag) {
                try {
                    if (webBrowser.Document == null) {
                        LogManager.Error("RemoveWebBrowserTag webBrowser.Document == null");
                    }
                    else {
                        HtmlElementCollection elements = webBrowser.Document.GetElementsByTagName(tag);
                        LogManager.Error(string.Concat(new object[] { "RemoveWebBrowserTag:", tag, " | count:", elements.Count, " | url:", webBrowser.Url }));
                        foreach (HtmlElement element in elements) {
                            mshtml.IHTMLDOMNode node = element.DomElement as mshtml.IHTMLDOMNode;
                            if (node != null) {
                                LogManager.Error("removeChild:" + tag + " node:" + element.OuterHtml);
                                node.parentNode.removeChild(node);
                            }
                        }
                    }
                }
                catch (Exception e) {
                    LogManager.Error("RemoveWebBrowserTag ", e);
                }
            }
        }

        #endregion
    }
}
