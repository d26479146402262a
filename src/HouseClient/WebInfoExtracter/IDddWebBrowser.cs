using System;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 页面要在新窗口打开时：新窗口的网址、当前页的网址；cancel 置 true 则不打开。
    /// </summary>
    public delegate void NewWindowHandler(string openUrl, string parentUrl, ref bool cancel);

    /// <summary>
    /// 放在窗体面板里的浏览器。Kernel 是里面的 System.Windows.Forms.WebBrowser。
    /// </summary>
    public interface IDddWebBrowser : IDisposable
    {
        /// <summary>里面的浏览器控件（WinForms WebBrowser）</summary>
        object Kernel { get; }

        BrowserType BrowserType { get; }

        /// <summary>页面由 DocumentText 放进来时，这里记着它本来的网址</summary>
        object Tag { get; set; }

        /// <summary>当前页面的网址；还没有页面时为 null</summary>
        Uri Url { get; }

        /// <summary>当前页面网址的文字；还没有页面时为 null</summary>
        string BrowserUrl { get; }

        Action DocumentCompletedHandler { get; set; }

        Action NavigatedHandler { get; set; }

        Action<string, IDddWebBrowser> NavigatingHandler { get; set; }

        NewWindowHandler NewWindowHander { get; set; }

        void Nav(string url);

        /// <summary>页面是否已加载完成</summary>
        bool Ready();
    }
}
