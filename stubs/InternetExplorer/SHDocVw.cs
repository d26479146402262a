// Stands in for: SHDocVw (the Internet Explorer browser control's COM interop, "Microsoft Internet
// Controls"). Internet Explorer is absent here, so these are bare declarations of what the code uses:
// 020 CaptureMainForm wires the browser's NewWindow3 event (HouseListForm_NewWindow3 has its signature);
// 015 HouseListPageForm names the namespace. No WebBrowser here exposes this interface, so the event is
// never raised.
namespace SHDocVw
{
    /// <summary>浏览器要打开新窗口（ppDisp 新窗口，Cancel 置 true 则不开，bstrUrl 新窗口地址）。</summary>
    public delegate void DWebBrowserEvents2_NewWindow3EventHandler(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl);

    /// <summary>IE 浏览器控件（WebBrowser.ActiveXInstance；只声明用到的成员）。</summary>
    public interface WebBrowser
    {
        event DWebBrowserEvents2_NewWindow3EventHandler NewWindow3;
    }
}
