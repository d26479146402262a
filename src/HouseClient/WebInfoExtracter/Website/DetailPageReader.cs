/*
 * Fills a HouseData from a detail page in two passes. A text pass over the raw HTML sets the URL,
 * the rent or sell kind, the title and each labelled field. When the context comes from a browser
 * with a live document, a second pass reads div blocks for the description and pictures. Each
 * field is set only when a label yields a non-empty value, so unmatched fields keep whatever
 * HouseData already held.
 */
using System;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter.Website
{
    /// <summary>
    /// 读经纪人后台导入的详情页（58、赶集、Q房网的 *SpiderForBrowser 共用）：标题取 h1（没有时取 title
    /// 中第一个分隔符前的部分），其余按页面上的中文标签取值（“总价：120万”、“&lt;dt&gt;面积&lt;/dt&gt;&lt;dd&gt;89平米&lt;/dd&gt;”
    /// 等：标签之后到本行结束），描述取 class 含 desc 的块，图片取 class 含 pic/photo 的块中的图。
    /// 页面含“租金”或“元/月”时为出租，否则为出售。
    /// </summary>
    internal static class DetailPageReader
    {
        /// <summary>
        /// TryGetValue ends a value at the nearest of these closing tags, so their order in the
        /// array does not matter.
        /// </summary>
        static readonly string[] LineEnds = { "</li>", "</dd>", "</td>", "</p>", "</tr>", "</div>" };

        public static void Read(CollectContext context, HouseData data)
        {
            // Null HTML is treated as empty, so every label lookup simply fails.
            string html = context.Html ?? string.Empty;
            data.CurrentUrl = context.PageUrl;
            data.DataType = html.ContainsString("租金", "元/月") ? HouseDataType.Rent : HouseDataType.Sell;

            string text;
            // Takes the h1 content after the '>' that closes the opening tag, which skips any
            // attributes on it.
            if (FFHelper.TrySubString1(html, "<h1", "</h1>", out text) && FFHelper.TrySubString1(text, ">", "", out text))
            {
                data.Title = FFHelper.ClearHTML(text).Trim();
            }
            else if (FFHelper.TrySubString1(html, "<title>", "</title>", out text))
            {
                // Keeps the text before the first '-', '_' or '|'; for example, "Nice flat_58"
                // becomes "Nice flat".
                data.Title = text.Split('-', '_', '|')[0].Trim();
            }

            // Labels are tried in order, and the first one that yields a value wins, so a rent
            // figure is taken before a total price.
            if (TryGetValue(html, out text, "租金", "总价", "售价", "价格"))
            {
                PerDataExtracter.TryParsePrice(text, ref data);
            }
            if (TryGetValue(html, out text, "建筑面积", "面积"))
            {
                PerDataExtracter.TryParseBuildArea(text, ref data);
            }
            if (TryGetValue(html, out text, "户型", "房型"))
            {
                PerDataExtracter.TryParseHouseType1(text, ref data);
            }
            if (TryGetValue(html, out text, "楼层"))
            {
                PerDataExtracter.TryParseHouseFloor(text, ref data);
            }
            if (TryGetValue(html, out text, "小区"))
            {
                data.AreaName = text;
            }
            if (TryGetValue(html, out text, "地址"))
            {
                data.Address = text;
            }
            if (TryGetValue(html, out text, "联系人", "经纪人"))
            {
                data.CustomerData.Customer = text;
            }
            if (TryGetValue(html, out text, "联系电话", "电话"))
            {
                data.CustomerData.CustomerTel = text;
            }

            // Without a browser document the reader stops here, and the description and pictures
            // stay unset.
            if (!context.IsBrowser || context.HtmlDocument == null)
            {
                return;
            }
            foreach (HtmlElement div in context.HtmlDocument.GetElementsByTagName("div"))
            {
                string css = div.CssClass ?? string.Empty;
                // Only the first div whose class mentions desc sets Content. A div matching both
                // desc and pic while Content is still empty is taken as the description only.
                if (string.IsNullOrEmpty(data.Content) && css.ContainsString("desc"))
                {
                    data.Content = FFHelper.ClearHTML(div.HTML).Trim();
                }
                else if (css.ContainsString("pic", "photo"))
                {
                    PerDataExtracter.ParseHouseImageByMainHtmlElement(div, ref data);
                }
            }
        }

        /// <summary>
        /// 页面上标签之后、到本行结束的文字（去掉 HTML、冒号和空白）。标签后须紧跟冒号或标记（如 &lt;/dt&gt;），
        /// 标题等正文里碰巧含有的同样字眼不算。
        /// </summary>
        static bool TryGetValue(string html, out string value, params string[] labels)
        {
            value = string.Empty;
            foreach (string label in labels)
            {
                // Scans every occurrence of each label until one passes the check and yields text.
                for (int at = html.IndexOf(label, StringComparison.Ordinal); at >= 0; at = html.IndexOf(label, at + 1, StringComparison.Ordinal))
                {
                    int start = at + label.Length;
                    // Looks at up to 8 characters after the label, with leading whitespace
                    // removed. "总价：120万" passes, while "总价格便宜" fails.
                    string rest = html.Substring(start, Math.Min(8, html.Length - start)).TrimStart();
                    if (!(rest.StartsWith("：") || rest.StartsWith(":") || rest.StartsWith("<")))
                    {
                        continue;
                    }
                    // Without any line end after the label, the value runs to the end of the page.
                    int end = html.Length;
                    foreach (string lineEnd in LineEnds)
                    {
                        int i = html.IndexOf(lineEnd, start, StringComparison.OrdinalIgnoreCase);
                        // 标签自己的结束标记（如 </dt>、</th>）之后才是值
                        if (i >= 0 && i < end && Clean(html.Substring(start, i - start)).Length > 0)
                        {
                            end = i;
                        }
                    }
                    value = Clean(html.Substring(start, end - start));
                    // An empty value makes the scan move on to the next occurrence of the label.
                    if (value.Length > 0)
                    {
                        return true;
                    }
                }
            }
            // On failure the out value is the empty string.
            return false;
        }

        static string Clean(string html)
        {
            // Trims ASCII and full-width colons and spaces, tabs, line breaks and non-breaking
            // spaces.
            return FFHelper.ClearHTML(html).Trim(' ', '：', ':', '\t', '\r', '\n', '\u00a0', '\u3000');
        }
    }
}
