/*
 * Gives a live view of an element's children in which Add and Clear change the underlying document
 * straight away. Enumeration copies the current children into a list first, so changing the tree
 * during a foreach does not disturb the loop.
 */
using System.Collections;
using System.Collections.Generic;

namespace Openlab.Utils.Html
{
    /// <summary>
    /// 一个元素的子节点；增删直接改动所在的文档。
    /// </summary>
    public class HtmlNodeCollection : IEnumerable<HtmlNode>
    {
        private readonly HtmlElement _owner;

        internal HtmlNodeCollection(HtmlElement owner)
        {
            _owner = owner;
        }

        /// <summary>把节点的一份拷贝加为最后一个子节点。</summary>
        public void Add(HtmlNode node)
        {
            // A deep copy is appended, so the source node stays where it was, and the new child
            // gets its own wrapper when it is wrapped.
            _owner.Node.AppendChild(node.Node.CloneNode(true));
        }

        /// <summary>移除全部子节点。</summary>
        public void Clear()
        {
            _owner.Node.RemoveAllChildren();
        }

        public IEnumerator<HtmlNode> GetEnumerator()
        {
            // This snapshot is what allows children to be added or removed while a caller is
            // iterating.
            var list = new List<HtmlNode>();
            foreach (var n in _owner.Node.ChildNodes)
            {
                list.Add(HtmlNode.Wrap(n));
            }
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
