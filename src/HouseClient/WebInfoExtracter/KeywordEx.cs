/*
 * Holds the display HTML for one listing and builds each piece by HTML-encoding the text and
 * wrapping every keyword match in a red font tag.
 */
using System.Web;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 一条个人房源显示用的 HTML 片段（已转义，关键字标红）。
    /// </summary>
    public class KeywordEx
    {
        public string Keyword;
        public string TitleHTML;
        public string HouseInfoHTML;
        public string AddressHTML;

        /// <summary>转义 text，并把其中的 keyword 包进红色 font。</summary>
        public static string Highlight(string text, string keyword)
        {
            string html = HttpUtility.HtmlEncode(text ?? string.Empty);
            if (string.IsNullOrEmpty(keyword))
            {
                return html;
            }
            // The keyword is encoded too so it lines up with the encoded text. For example, "A&B"
            // becomes "A&amp;B" before the case-sensitive Replace runs.
            string k = HttpUtility.HtmlEncode(keyword);
            return html.Replace(k, "<font color=\"red\">" + k + "</font>");
        }
    }
}
