namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 内置浏览器的种类。这里只有 WinForms 的 WebBrowser，种类只决定窗体走哪条路（直接导航，或先重建 58/赶集页面）。
    /// </summary>
    public enum BrowserType
    {
        /// <summary>IE 的 ActiveX 控件（列表页窗体用）</summary>
        AxWebBrowser,
        /// <summary>IE（列表页窗体在此种类下重建 58/赶集页面并清除脚本）</summary>
        IE,
        /// <summary>WinForms 的 WebBrowser</summary>
        WinIE,
        WinForm = WinIE,
        /// <summary>读页面的浏览器（58、赶集、fccs、fang 的明细页）</summary>
        WebInfoEx
    }
}
