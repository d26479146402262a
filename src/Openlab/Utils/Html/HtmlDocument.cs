/*
 * Parses HTML with HtmlAgilityPack and wraps the document node as an element, so every element
 * query also works on the whole page. The constructor registers the wrapper before any lookup, so
 * later Wrap calls return this same object for the document node. The lookups walk the descendants
 * in document order and return the first match or all matches.
 */
using System;
using System.Collections.Generic;
using Hap = HtmlAgilityPack;

namespace Openlab.Utils.Html
{
    /// <summary>
    /// 解析好的网页（由 HtmlAgilityPack 解析）；文档本身也是一个元素，可在其中查找。
    /// </summary>
    public class HtmlDocument : HtmlElement
    {
        /// <summary>
        /// Registration must run before anything wraps the document node; otherwise Wrap would
        /// create a plain HtmlNode for it, and Parent on top-level elements would not return this
        /// document.
        /// </summary>
        private HtmlDocument(Hap.HtmlDocument doc)
            : base(doc.DocumentNode)
        {
            Register(doc.DocumentNode, this);
        }

        /// <summary>解析一段 HTML。</summary>
        public static HtmlDocument Create(string html)
        {
            var doc = new Hap.HtmlDocument();
            // Null input parses as an empty document instead of failing.
            doc.LoadHtml(html ?? string.Empty);
            return new HtmlDocument(doc);
        }

        /// <summary>第一个 id 等于 id 的元素，没有时为 null。</summary>
        public HtmlElement GetElementById(string id)
        {
            // This is a linear scan that compares the raw attribute value exactly, without
            // decoding entities and case-sensitively.
            foreach (var n in Node.Descendants())
            {
                if (n.NodeType == Hap.HtmlNodeType.Element && n.GetAttributeValue("id", null) == id)
                {
                    return (HtmlElement)Wrap(n);
                }
            }
            return null;
        }

        /// <summary>全部元素，按文档顺序。</summary>
        public List<HtmlElement> AllElements
        {
            get { return GetElementsByTagName("*"); }
        }

        /// <summary>body 元素；页面没有 body 时为文档本身（浏览器把内容放进 body）。</summary>
        public HtmlElement BodyElement
        {
            // With no body element, falling back to the document keeps callers from having to
            // check for null.
            get { return First("body") ?? this; }
        }

        /// <summary>head 元素，没有时为 null。</summary>
        public HtmlElement HeadElement
        {
            get { return First("head"); }
        }

        /// <summary>title 元素，没有时为 null。</summary>
        public HtmlElement TitleElement
        {
            get { return First("title"); }
        }

        /// <summary>
        /// This gathers every matching element and then takes the first, so the whole document is
        /// scanned even when the first match comes early.
        /// </summary>
        private HtmlElement First(string tagName)
        {
            var list = GetElementsByTagName(tagName);
            return list.Count > 0 ? list[0] : null;
        }
    }
}
