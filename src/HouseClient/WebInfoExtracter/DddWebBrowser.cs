/*
 * Wraps a WinForms WebBrowser behind IDddWebBrowser. The constructor docks the control in the
 * parent and wires its DocumentCompleted, Navigated, Navigating and NewWindow events to delegate
 * properties. Those properties are read each time an event fires, so callers can assign or swap
 * handlers after construction, and an unset handler is skipped. Nav loads a page from any thread,
 * Ready reports whether the document has finished loading, and Kernel exposes the raw control for
 * code such as CollectContext.
 */
using System;
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// IDddWebBrowser 的实现：一个铺满父控件的 WinForms WebBrowser，把它的事件转给各 Handler。
    /// </summary>
    public class DddWebBrowser : IDddWebBrowser
    {
        private readonly WebBrowser _browser;
        private readonly BrowserType _browserType;

        public DddWebBrowser(Control parent, BrowserType browserType)
        {
            _browserType = browserType;
            _browser = new WebBrowser();
            _browser.Dock = DockStyle.Fill;
            // This keeps script errors on collected pages from opening dialogs.
            _browser.ScriptErrorsSuppressed = true;
            if (parent != null)
            {
                parent.Controls.Add(_browser);
                // 面板上原有的提示、按钮留在浏览器上面
                _browser.SendToBack();
            }
            _browser.DocumentCompleted += delegate(object sender, WebBrowserDocumentCompletedEventArgs e)
            {
                if (DocumentCompletedHandler != null) DocumentCompletedHandler();
            };
            _browser.Navigated += delegate(object sender, WebBrowserNavigatedEventArgs e)
            {
                if (NavigatedHandler != null) NavigatedHandler();
            };
            _browser.Navigating += delegate(object sender, WebBrowserNavigatingEventArgs e)
            {
                if (NavigatingHandler != null) NavigatingHandler(e.Url == null ? null : e.Url.ToString(), this);
            };
            _browser.NewWindow += delegate(object sender, System.ComponentModel.CancelEventArgs e)
            {
                // With no handler, cancel stays false and the browser opens the new window; a
                // handler cancels it by setting cancel to true.
                bool cancel = false;
                if (NewWindowHander != null)
                {
                    NewWindowHander(GetNewWindowUrl(), BrowserUrl, ref cancel);
                }
                e.Cancel = cancel;
            };
        }

        /// <summary>要在新窗口打开的链接：WebBrowser 不给出网址，取被点的链接，没有时取状态栏的文字</summary>
        private string GetNewWindowUrl()
        {
            try
            {
                HtmlElement active = _browser.Document == null ? null : _browser.Document.ActiveElement;
                // Climbs from the focused element to the enclosing anchor, so a click on an image
                // or span inside a link still yields the link's href.
                while (active != null && !"A".Equals(active.TagName, StringComparison.OrdinalIgnoreCase))
                {
                    active = active.Parent;
                }
                if (active != null && !string.IsNullOrEmpty(active.GetAttribute("href")))
                {
                    return active.GetAttribute("href");
                }
            }
            catch (Exception ex)
            {
                LogManager.Error("DddWebBrowser.GetNewWindowUrl", ex);
            }
            // This is also reached when there is no document, when no anchor encloses the element,
            // or when the lookup threw. StatusText is the browser's status-bar text and may be
            // empty.
            return _browser.StatusText;
        }

        public object Kernel
        {
            get { return _browser; }
        }

        public BrowserType BrowserType
        {
            get { return _browserType; }
        }

        public object Tag { get; set; }

        public Uri Url
        {
            get { return _browser.Url; }
        }

        public string BrowserUrl
        {
            get { return _browser.Url == null ? null : _browser.Url.ToString(); }
        }

        public Action DocumentCompletedHandler { get; set; }

        public Action NavigatedHandler { get; set; }

        public Action<string, IDddWebBrowser> NavigatingHandler { get; set; }

        public NewWindowHandler NewWindowHander { get; set; }

        public void Nav(string url)
        {
            // 可能在线程池里调用
            if (_browser.InvokeRequired)
            {
                // Invoke blocks until the UI thread has run Nav, and then this call returns
                // without navigating a second time.
                _browser.Invoke(new Action<string>(Nav), url);
                return;
            }
            // Tag is cleared on every navigation, so anything a caller attached for the previous
            // page does not carry over.
            Tag = null;
            _browser.Navigate(url);
        }

        public bool Ready()
        {
            // Only the Complete state counts; loading, interactive and uninitialized all give
            // false.
            return _browser.ReadyState == WebBrowserReadyState.Complete;
        }

        public void Dispose()
        {
            _browser.Dispose();
        }
    }
}
