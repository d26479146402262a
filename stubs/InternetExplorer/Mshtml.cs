// Stands in for: mshtml (Internet Explorer's HTML DOM, Microsoft.mshtml COM interop). Internet Explorer
// is absent here (Mono's WebBrowser shows nothing), so these are bare declarations of the members the
// code uses, so that it compiles: 020 CaptureMainForm (IHTMLWindow2.execScript), 015 HouseListPageForm
// (IHTMLDOMNode.parentNode / removeChild), 007 (using mshtml). Nothing implements them; casts to them
// from a WebBrowser's DomWindow / DomElement find no such object here.
namespace mshtml
{
    /// <summary>IE 的窗口对象（只声明用到的成员）。</summary>
    public interface IHTMLWindow2
    {
        object execScript(string code, string language);
    }

    /// <summary>IE 的 DOM 节点（只声明用到的成员）。</summary>
    public interface IHTMLDOMNode
    {
        IHTMLDOMNode parentNode { get; }

        IHTMLDOMNode removeChild(IHTMLDOMNode oldChild);
    }
}
