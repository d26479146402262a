using System.Text.RegularExpressions;

namespace HouseClient
{
    /// <summary>
    /// 清理从 Word 粘贴来的 HTML：去掉条件注释、Office 命名空间标签（如 &lt;o:p&gt;）、
    /// class/style/lang 属性和空的 span，留下正文与基本格式。
    /// </summary>
    public static class ScriptClear
    {
        public static string CleanWord(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return html ?? string.Empty;
            }
            html = Regex.Replace(html, @"<!--.*?-->|<!\[.*?\]>|<\?xml[^>]*>", string.Empty, RegexOptions.Singleline);
            html = Regex.Replace(html, @"</?\w+:\w+[^>]*>", string.Empty);
            html = Regex.Replace(html, @"\s(class|style|lang)\s*=\s*(""[^""]*""|'[^']*'|[^\s>]+)", string.Empty, RegexOptions.IgnoreCase);
            html = Regex.Replace(html, @"<span\s*>(.*?)</span>", "$1", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return html;
        }
    }
}
