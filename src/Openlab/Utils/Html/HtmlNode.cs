/*
 * Wraps HtmlAgilityPack nodes so that each underlying node maps to exactly one wrapper, kept in a
 * weak table keyed by the node. Navigation properties go through Wrap, and HtmlDocument registers
 * itself for its document node. Text rebuilds browser-like innerText by walking the subtree
 * recursively. It collapses whitespace runs, puts block elements on their own lines, turns br into
 * line breaks, separates table cells with tabs and skips script, style, head and noscript. XHTML
 * re-parses the node's markup in a separate document, so the original stays untouched.
 */
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Hap = HtmlAgilityPack;

namespace Openlab.Utils.Html
{
    /// <summary>
    /// 网页中的一个节点（元素、文本或注释），包着 HtmlAgilityPack 的节点；同一节点总是同一个对象。
    /// </summary>
    public class HtmlNode
    {
        /// <summary>
        /// The weak table lets a wrapper live only as long as its node and gives repeated lookups
        /// the same object, so reference equality between wrappers works.
        /// </summary>
        private static readonly ConditionalWeakTable<Hap.HtmlNode, HtmlNode> _wrappers = new ConditionalWeakTable<Hap.HtmlNode, HtmlNode>();
        /// <summary>
        /// This matches runs of HTML whitespace (space, tab, CR, LF and form feed), but not the
        /// non-breaking space.
        /// </summary>
        private static readonly Regex _space = new Regex(@"[ \t\r\n\f]+");

        internal readonly Hap.HtmlNode Node;

        internal HtmlNode(Hap.HtmlNode node)
        {
            Node = node;
        }

        /// <summary>取节点的包装：元素得 HtmlElement，其他得 HtmlNode。</summary>
        internal static HtmlNode Wrap(Hap.HtmlNode node)
        {
            // Null passes through, so FirstChild, Next and Parent return null at the edges of the
            // tree.
            if (node == null) return null;
            // GetValue creates a wrapper only on the first lookup; element nodes get an
            // HtmlElement, which the casts in the element queries rely on.
            return _wrappers.GetValue(node, n => n.NodeType == Hap.HtmlNodeType.Element ? new HtmlElement(n) : new HtmlNode(n));
        }

        /// <summary>文档节点登记为 HtmlDocument 自身。</summary>
        internal static void Register(Hap.HtmlNode node, HtmlNode wrapper)
        {
            // Add throws if the node already has a wrapper, so registration has to come before any
            // Wrap call on that node.
            _wrappers.Add(node, wrapper);
        }

        /// <summary>节点的 HTML（outerHTML）。</summary>
        public string HTML
        {
            get { return Node.OuterHtml; }
        }

        /// <summary>节点的 XHTML 写法：标签小写、属性加引号、空元素自闭合。</summary>
        public string XHTML
        {
            get
            {
                // A fresh document with XML output options is used, so formatting the markup never
                // changes the live tree.
                var doc = new Hap.HtmlDocument();
                doc.OptionOutputAsXml = true;
                doc.OptionWriteEmptyNodes = true;
                doc.LoadHtml(Node.OuterHtml);
                var sb = new StringBuilder();
                // The markup can parse into several top-level nodes, so all of them are joined.
                foreach (var n in doc.DocumentNode.ChildNodes)
                {
                    sb.Append(n.OuterHtml);
                }
                return sb.ToString();
            }
        }

        /// <summary>节点的文本，如浏览器的 innerText。</summary>
        public string Text
        {
            get
            {
                var sb = new StringBuilder();
                AppendText(Node, sb);
                // Only these four characters are trimmed, so leading or trailing non-breaking
                // spaces remain.
                return sb.ToString().Trim(' ', '\t', '\r', '\n');
            }
        }

        /// <summary>节点自身的文本：文本节点为其内容，元素为其中所有文字（实体已解码）。</summary>
        public string NodeText
        {
            // Unlike Text, this does not collapse whitespace, add line breaks or skip script and
            // style content.
            get { return Hap.HtmlEntity.DeEntitize(Node.InnerText); }
        }

        /// <summary>下一个兄弟节点。</summary>
        public HtmlNode Next
        {
            get { return Wrap(Node.NextSibling); }
        }

        /// <summary>父元素（顶层元素的父为文档）。</summary>
        public HtmlElement Parent
        {
            // The document node's wrapper is an HtmlDocument, which is an HtmlElement, so
            // top-level elements return their document.
            get { return Wrap(Node.ParentNode) as HtmlElement; }
        }

        /// <summary>从所在的文档中移除本节点。</summary>
        public void Remove()
        {
            // The guard makes this a no-op for a node that has no parent.
            if (Node.ParentNode != null)
            {
                Node.Remove();
            }
        }

        /// <summary>
        /// The names come lowercase from the parser, so an exact match is enough.
        /// </summary>
        private static bool IsBlock(string name)
        {
            switch (name)
            {
                case "address": case "article": case "aside": case "blockquote": case "center": case "dd": case "div":
                case "dl": case "dt": case "fieldset": case "footer": case "form": case "h1": case "h2": case "h3":
                case "h4": case "h5": case "h6": case "header": case "hr": case "li": case "nav": case "ol": case "option":
                case "p": case "pre": case "section": case "table": case "tbody": case "thead": case "tfoot": case "tr":
                case "ul": case "caption": case "body": case "html":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Trailing spaces and tabs are removed first; a CRLF is then added only when the buffer is
        /// non-empty and doesn't already end in a newline. For example, "abc  " becomes "abc\r\n",
        /// and calling it again changes nothing, so nested blocks give one break and not blank
        /// lines.
        /// </summary>
        private static void NewLine(StringBuilder sb)
        {
            while (sb.Length > 0 && (sb[sb.Length - 1] == ' ' || sb[sb.Length - 1] == '\t'))
            {
                sb.Length--;
            }
            if (sb.Length > 0 && sb[sb.Length - 1] != '\n')
            {
                sb.Append("\r\n");
            }
        }

        /// <summary>
        /// This adds the visible text of a node and its subtree to sb, depending on what sb already
        /// ends with to decide spacing.
        /// </summary>
        private static void AppendText(Hap.HtmlNode node, StringBuilder sb)
        {
            switch (node.NodeType)
            {
                case Hap.HtmlNodeType.Text:
                    // Only text directly inside pre or textarea keeps its raw whitespace; text in
                    // a span nested in pre is still collapsed.
                    string text = node.ParentNode != null && (node.ParentNode.Name == "pre" || node.ParentNode.Name == "textarea")
                        ? ((Hap.HtmlTextNode)node).Text
                        : _space.Replace(((Hap.HtmlTextNode)node).Text, " ");
                    // Decoding comes after collapsing, so &nbsp; becomes U+00A0 and survives as a
                    // real space.
                    text = Hap.HtmlEntity.DeEntitize(text);
                    // A leading space is dropped when the buffer is empty or already ends in
                    // whitespace other than U+00A0. For example, "a" followed by " b" gives "a b",
                    // while "\r\n" followed by " b" gives "b".
                    if (text.StartsWith(" ") && (sb.Length == 0 || char.IsWhiteSpace(sb[sb.Length - 1]) && sb[sb.Length - 1] != '\u00A0'))
                    {
                        text = text.Substring(1);
                    }
                    sb.Append(text);
                    return;
                // Comments add no text.
                case Hap.HtmlNodeType.Comment:
                    return;
            }
            string name = node.Name;
            // These elements and their whole subtrees are skipped.
            if (name == "script" || name == "style" || name == "head" || name == "noscript")
            {
                return;
            }
            if (name == "br")
            {
                while (sb.Length > 0 && sb[sb.Length - 1] == ' ') sb.Length--;
                // Every br adds a break, even right after another one, so two br elements produce
                // a blank line.
                sb.Append("\r\n");
                return;
            }
            bool block = IsBlock(name);
            // The break before a block starts it on its own line.
            if (block) NewLine(sb);
            // A cell gets a tab before it only when an earlier element sibling exists; whitespace
            // text between cells is skipped. A row <td>a</td> <td>b</td> gives "a\tb", and the
            // first cell gets no tab.
            if ((name == "td" || name == "th") && node.PreviousSibling != null)
            {
                var prev = node.PreviousSibling;
                while (prev != null && prev.NodeType != Hap.HtmlNodeType.Element) prev = prev.PreviousSibling;
                if (prev != null)
                {
                    while (sb.Length > 0 && sb[sb.Length - 1] == ' ') sb.Length--;
                    sb.Append('\t');
                }
            }
            foreach (var child in node.ChildNodes)
            {
                AppendText(child, sb);
            }
            // The break after a block keeps following inline text off its last line.
            if (block) NewLine(sb);
        }
    }
}
