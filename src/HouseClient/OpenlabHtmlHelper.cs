using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Openlab.Utils.Html;

namespace HouseClient
{
    /// <summary>
    /// 在 Openlab.Utils.Html 的元素中查找子元素。
    /// </summary>
    public static class OpenlabHtmlHelper
    {
        private static readonly Regex _space = new Regex(@"\s+");

        /// <summary>在 parent 的后代中找第一个标签为 tagName、且按 type 与 value 相符的元素；找到时放入 result。</summary>
        public static bool TryGetHtmlElement(this HtmlElement parent, TryGetHEByTagEnum type, string tagName, string value, ref HtmlElement result)
        {
            if (parent == null)
            {
                return false;
            }
            HtmlElement found = null;
            foreach (HtmlElement e in parent.GetElementsByTagName((tagName ?? "*").Trim()))
            {
                if (Match(e, type, value ?? string.Empty))
                {
                    found = e;
                    if (type != TryGetHEByTagEnum.TryGetLast)
                    {
                        break;
                    }
                }
            }
            if (found == null)
            {
                return false;
            }
            result = found;
            return true;
        }

        /// <summary>同上，以 out 取结果（找不到时为 null）。</summary>
        public static bool TryGetHtmlElement(this HtmlNode parent, TryGetHEByTagEnum type, string tagName, string value, out HtmlElement result)
        {
            result = null;
            return TryGetHtmlElement(parent as HtmlElement, type, tagName, value, ref result);
        }

        /// <summary>parent 的后代中第一个标签为 tagName 的元素。</summary>
        public static bool TryGetTopHtmlElement(this HtmlElement parent, string tagName, ref HtmlElement result)
        {
            return TryGetIndexHtmlElementByTagName(parent, tagName, 0, ref result);
        }

        /// <summary>同上，以 out 取结果（找不到时为 null）。</summary>
        public static bool TryGetTopHtmlElement(this HtmlNode parent, string tagName, out HtmlElement result)
        {
            result = null;
            return TryGetTopHtmlElement(parent as HtmlElement, tagName, ref result);
        }

        /// <summary>parent 的后代中标签为 tagName 的第 index 个（从 0 数起）元素。</summary>
        public static bool TryGetIndexHtmlElementByTagName(HtmlElement parent, string tagName, int index, ref HtmlElement result)
        {
            if (parent == null || index < 0)
            {
                return false;
            }
            List<HtmlElement> list = parent.GetElementsByTagName(tagName.Trim());
            if (index >= list.Count)
            {
                return false;
            }
            result = list[index];
            return true;
        }

        private static bool Match(HtmlElement e, TryGetHEByTagEnum type, string value)
        {
            switch (type)
            {
                case TryGetHEByTagEnum.Id:
                    return e.Id == value;
                case TryGetHEByTagEnum.Class:
                    return SameText(e.CssClass, value);
                case TryGetHEByTagEnum.ClassContains:
                    return value.Length > 0 && e.CssClass.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
                case TryGetHEByTagEnum.InnerText:
                    return value.Length > 0 && e.Text.Contains(value);
                case TryGetHEByTagEnum.属性值中包含:
                    foreach (var attr in e.Node.Attributes)
                    {
                        if (value.Length > 0 && e.GetAttributeString(attr.Name, string.Empty).IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            return true;
                        }
                    }
                    return false;
                default:
                    foreach (var attr in e.Node.Attributes)
                    {
                        if (string.Equals(attr.Name, value, StringComparison.OrdinalIgnoreCase)
                            || SameText(e.GetAttributeString(attr.Name, string.Empty), value))
                        {
                            return true;
                        }
                    }
                    return false;
            }
        }

        private static bool SameText(string a, string b)
        {
            return string.Equals(_space.Replace(a.Trim(), " "), _space.Replace(b.Trim(), " "), StringComparison.OrdinalIgnoreCase);
        }
    }
}
