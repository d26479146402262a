using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 建立放在窗体面板里的浏览器。
    /// </summary>
    public static class DddWebbrowserManager
    {
        /// <summary>在 parent 里放一个铺满的浏览器；各种类都用 WinForms 的 WebBrowser</summary>
        public static IDddWebBrowser Create(Control parent, BrowserType browserType)
        {
            return new DddWebBrowser(parent, browserType);
        }
    }
}
