/*
 * Wraps an HtmlAgilityPack element and exposes its name, attributes and children, plus a search by
 * tag name over its descendants. Attribute reads decode entities and fall back to a default, while
 * writes go straight to the underlying node. Children and matches come back through HtmlNode.Wrap,
 * so each underlying node always maps to the same wrapper object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hap = HtmlAgilityPack;

namespace Openlab.Utils.Html
{
    /// <summary>
    /// 网页中的一个元素。
    /// </summary>
    public class HtmlElement : HtmlNode
    {
        /// <summary>
        /// This is internal, so instances come only from Wrap or from HtmlDocument.
        /// </summary>
        internal HtmlElement(Hap.HtmlNode node)
            : base(node)
        {
        }

        /// <summary>标签名（小写）。</summary>
        public string Name
        {
            get { return Node.Name; }
        }

        /// <summary>id 属性，没有时为空串。</summary>
        public string Id
        {
            get { return GetAttributeString("id", string.Empty); }
        }

        /// <summary>class 属性，没有时为空串。</summary>
        public string CssClass
        {
            get { return GetAttributeString("class", string.Empty); }
        }

        /// <summary>第一个子节点，没有时为 null。</summary>
        public HtmlNode FirstChild
        {
            // This is null when there are no children, and it can be a text or comment node
            // instead of an element.
            get { return Wrap(Node.FirstChild); }
        }

        /// <summary>子节点。</summary>
        public HtmlNodeCollection Nodes
        {
            // A new collection is made on each read, but it works on the live child list, so
            // changes show up straight away.
            get { return new HtmlNodeCollection(this); }
        }

        /// <summary>属性值（实体已解码），没有该属性时为 null。</summary>
        public string GetAttributeString(string name)
        {
            return GetAttributeString(name, null);
        }

        /// <summary>属性值（实体已解码），没有该属性时为 defaultValue。</summary>
        public string GetAttributeString(string name, string defaultValue)
        {
            var attr = Node.Attributes[name];
            // Entities are decoded; for example, "a&amp;b" comes back as "a&b".
            return attr == null ? defaultValue : Hap.HtmlEntity.DeEntitize(attr.Value);
        }

        /// <summary>设置属性值。</summary>
        public void SetAttribute(string name, string value)
        {
            // This adds the attribute when it is missing and replaces its value otherwise.
            Node.SetAttributeValue(name, value);
        }

        /// <summary>按标签名取所有后代元素（不分大小写；"*" 为全部）。</summary>
        public List<HtmlElement> GetElementsByTagName(string tagName)
        {
            var list = new List<HtmlElement>();
            // Descendants covers every depth below this element but not the element itself.
            foreach (var n in Node.Descendants())
            {
                // Only element nodes pass, so the cast below always holds, because Wrap creates an
                // HtmlElement for every element node; for example, "DIV" matches div elements.
                if (n.NodeType == Hap.HtmlNodeType.Element
                    && (tagName == "*" || string.Equals(n.Name, tagName, StringComparison.OrdinalIgnoreCase)))
                {
                    list.Add((HtmlElement)Wrap(n));
                }
            }
            return list;
        }
    }
}
