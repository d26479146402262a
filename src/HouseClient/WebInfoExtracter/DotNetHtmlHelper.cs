/*
 * Finds the first element with a given tag whose class matches, either in a WinForms page or under
 * one element. Both overloads use Find and return false when the document or parent is null.
 */
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 在浏览器控件（WinForms）的页面中查找元素，与 OpenlabHtmlHelper 对应。
    /// </summary>
    public static class DotNetHtmlHelper
    {
        /// <summary>页面中第一个标签为 tagName、class 等于 className 的元素。</summary>
        public static bool TryGetTopElementByClass(HtmlDocument doc, string tagName, string className, ref HtmlElement result)
        {
            return doc != null && Find(doc.GetElementsByTagName(tagName), className, ref result);
        }

        /// <summary>parent 之内第一个标签为 tagName、class 等于 className 的元素。</summary>
        public static bool TryGetTopElementByClass(HtmlElement parent, string tagName, string className, ref HtmlElement result)
        {
            return parent != null && Find(parent.GetElementsByTagName(tagName), className, ref result);
        }

        private static bool Find(HtmlElementCollection elements, string className, ref HtmlElement result)
        {
            foreach (HtmlElement e in elements)
            {
                // IE's DOM exposes the class attribute as "className". EqualsString trims and
                // ignores case but compares the whole value, so class "a b" does not match "a". If
                // nothing matches, result is left unchanged.
                if (FFHelper.EqualsString(e.GetAttribute("className"), className))
                {
                    result = e;
                    return true;
                }
            }
            return false;
        }
    }
}
