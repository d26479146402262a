/*
 * Text helpers that collection templates use to cut fragments out of page HTML, strip markup,
 * compare strings and read numbers. Most slicing goes through Cut: TrySubString1 to TrySubString5,
 * Split and the two-argument SubLastIntFromString all call it. ClearHTML and its variants turn
 * markup into single-spaced text. The number readers pull arabic or Chinese numerals out of
 * listing text, and the remaining helpers resolve URLs, build cookies and format strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Openlab.Utils.Html;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 采集时切取、清理、比较字符串的方法；每个方法也可当 string 的扩展方法用。
    /// </summary>
    public static class FFHelper
    {
        /// <summary>
        /// Matches comments, and script or style blocks with their content, using the
        /// back-reference \1 to the opening tag name. Singleline lets . span line breaks, and the
        /// lazy .*? stops at the first closing tag.
        /// </summary>
        private static readonly Regex _script = new Regex(@"<!--.*?-->|<(script|style)\b.*?</\1\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        /// <summary>
        /// Opening or closing block-level tags are replaced by a space so text from adjacent cells
        /// or lines does not run together.
        /// </summary>
        private static readonly Regex _blockTag = new Regex(@"</?(br|p|div|li|tr|td|th|dd|dt|h\d|table|ul|ol)\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex _tag = new Regex(@"<[^>]*>");
        private static readonly Regex _space = new Regex(@"\s+");
        /// <summary>
        /// Numbers carry no sign or grouping: "-5" reads as 5, and "1,200" reads as two numbers, 1
        /// and 200.
        /// </summary>
        private static readonly Regex _number = new Regex(@"\d+(\.\d+)?");

        /// <summary>
        /// 取 start 之后、其后第一个 end 之前的文字。start 为空串时从头取，end 为空串时取到末尾；
        /// skip 为找 end 前跳过的字符数（跳过的字符仍在结果中）。找不到时 result 为空串，返回 false。
        /// </summary>
        internal static bool Cut(string source, string start, int skip, string end, out string result)
        {
            result = string.Empty;
            if (source == null)
            {
                return false;
            }
            int begin = 0;
            if (!string.IsNullOrEmpty(start))
            {
                int i = source.IndexOf(start, StringComparison.Ordinal);
                if (i < 0)
                {
                    return false;
                }
                // For example, source "a[xy]b" with start "[" and end "]" gives begin 2, stop 4
                // and result "xy".
                begin = i + start.Length;
            }
            // from is clamped to the string length, so a skip past the end does not throw; a
            // negative skip acts as 0.
            int from = Math.Min(source.Length, begin + Math.Max(0, skip));
            int stop = source.Length;
            if (!string.IsNullOrEmpty(end))
            {
                // The end search starts at from, but the result still starts at begin, so skipped
                // characters stay in it. Matching is ordinal and case-sensitive.
                stop = source.IndexOf(end, from, StringComparison.Ordinal);
                if (stop < 0)
                {
                    return false;
                }
            }
            result = source.Substring(begin, stop - begin);
            return true;
        }

        /// <summary>取 start 与 end 之间的文字（见 Cut）。</summary>
        public static bool TrySubString1(this string source, string start, string end, out string result)
        {
            return Cut(source, start, 0, end, out result);
        }

        /// <summary>同上；找 end 时先跳过 start 之后的 skip 个字符。</summary>
        public static bool TrySubString1(this string source, string start, int skip, string end, out string result)
        {
            return Cut(source, start, skip, end, out result);
        }

        /// <summary>同 TrySubString1。</summary>
        public static bool TrySubString2(this string source, string start, string end, out string result)
        {
            return Cut(source, start, 0, end, out result);
        }

        /// <summary>同 TrySubString1。</summary>
        public static bool TrySubString3(this string source, string start, string end, out string result)
        {
            return Cut(source, start, 0, end, out result);
        }

        /// <summary>同 TrySubString1。</summary>
        public static bool TrySubString4(this string source, string start, string end, out string result)
        {
            return Cut(source, start, 0, end, out result);
        }

        /// <summary>取以 startTag（如 "&lt;h1"）开头的第一个元素的文字（已去标签）。</summary>
        public static bool TrySubString5(this string source, string startTag, out string result)
        {
            string inner;
            // For "<h1" the name is "h1". The first Cut takes text up to "</h1", and the second
            // drops the rest of the opening tag up to its ">", so "<h1 class=t>Title</h1>" gives
            // "Title". An element holding only markup or blanks returns false.
            string name = startTag.TrimStart('<').Trim();
            if (Cut(source, startTag, 0, "</" + name, out inner) && Cut(inner, ">", 0, string.Empty, out inner))
            {
                result = ClearHTML(inner);
                return result.Length > 0;
            }
            result = string.Empty;
            return false;
        }

        /// <summary>去掉标签、注释和脚本（块级标签处留一个空格），解码实体（&amp;nbsp; 为空格），连续空白并为一个空格，去首尾空白。</summary>
        public static string ClearHTML(this string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return string.Empty;
            }
            // Order matters. Scripts and comments go first so markup inside them is not kept as
            // text; block tags become spaces; remaining tags are dropped; entities are decoded
            // last so an escaped "&lt;b&gt;" survives as text. "<td>a</td><td>b</td>" gives "a b".
            string text = _tag.Replace(_blockTag.Replace(_script.Replace(html, string.Empty), " "), string.Empty);
            // DeEntitize turns &nbsp; into U+00A0, which becomes an ordinary space before
            // whitespace is collapsed.
            text = HtmlAgilityPack.HtmlEntity.DeEntitize(text).Replace('\u00A0', ' ');
            return _space.Replace(text, " ").Trim();
        }

        /// <summary>去掉所有给出的字符串，再去首尾空白。</summary>
        public static string ClearStrings(this string source, params string[] strings)
        {
            if (source == null)
            {
                return string.Empty;
            }
            foreach (string s in strings)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    source = source.Replace(s, string.Empty);
                }
            }
            return source.Trim();
        }

        /// <summary>去掉给出的字符串（去标签前后各一次），并去掉 HTML（见 ClearHTML）。</summary>
        public static string ClearHtmlAndStrings(this string html, params string[] strings)
        {
            // The second pass catches text that only forms once tags are gone: removing "总价" from
            // "总<b>价</b>" works only after ClearHTML.
            return ClearStrings(ClearHTML(ClearStrings(html, strings)), strings);
        }

        /// <summary>source 中是否含有 values 中的任一个（不分大小写）。</summary>
        public static bool ContainsString(this string source, params string[] values)
        {
            if (source == null)
            {
                return false;
            }
            foreach (string v in values)
            {
                // Null entries are skipped. An empty entry matches any non-null source, since
                // IndexOf of an empty string is 0.
                if (v != null && source.IndexOf(v, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>去掉两边所有空白（含全角空格、&amp;nbsp;）后，source 是否含有 value。</summary>
        public static bool ContainsStringByClearSpace(this string source, string value)
        {
            if (source == null || value == null)
            {
                return false;
            }
            // Case is also ignored, through ContainsString; "3 室" contains "3室".
            return ContainsString(RemoveSpace(source), RemoveSpace(value));
        }

        /// <summary>去首尾空白后是否相等（不分大小写）；a 为 null 时只与 null 相等。</summary>
        public static bool EqualsString(this string a, string b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            return string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>同 EqualsString。</summary>
        public static bool CompareString(this string a, string b)
        {
            return EqualsString(a, b);
        }

        /// <summary>把 url（可为相对地址）按 baseUrl 补成绝对地址；url 为空时得空串，无法解析时原样返回。</summary>
        public static string GetAbsoluteUrl(this string url, string baseUrl)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }
            url = url.Trim();
            Uri result;
            // Already-absolute http and https addresses are returned normalized; other schemes
            // fall through to resolution against baseUrl.
            if (Uri.TryCreate(url, UriKind.Absolute, out result) && (result.Scheme == Uri.UriSchemeHttp || result.Scheme == Uri.UriSchemeHttps))
            {
                return result.AbsoluteUri;
            }
            Uri baseUri;
            if (!string.IsNullOrEmpty(baseUrl) && Uri.TryCreate(baseUrl.Trim(), UriKind.Absolute, out baseUri)
                && !url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase)
                && Uri.TryCreate(baseUri, url, out result))
            {
                return result.AbsoluteUri;
            }
            return url;
        }

        /// <summary>同 GetAbsoluteUrl，参数次序为 (基地址, 地址)。</summary>
        public static string CombineUrl1(string baseUrl, string url)
        {
            return GetAbsoluteUrl(url, baseUrl);
        }

        /// <summary>html 中每个 tagName 元素的文字，依次排列。</summary>
        public static List<string> SplitByHtmlElement(this string html, string tagName)
        {
            var list = new List<string>();
            foreach (HtmlElement e in HtmlDocument.Create(html).GetElementsByTagName(tagName))
            {
                list.Add(e.Text);
            }
            return list;
        }

        /// <summary>source 中所有 start 与其后 end 之间的文字，依次排列。</summary>
        public static List<string> Split(string source, string start, string end)
        {
            var list = new List<string>();
            string item;
            while (Cut(source, start, 0, end, out item))
            {
                list.Add(item);
                // With no end marker, Cut has already taken the whole rest of the string, so
                // looping again would repeat it.
                if (string.IsNullOrEmpty(end))
                {
                    break;
                }
                // Resumes right after the end marker just matched. For "<li>a</li><li>b</li>" with
                // "<li>" and "</li>", 0 + 4 + 1 + 5 = 10 leaves "<li>b</li>", so the list is "a",
                // "b".
                source = source.Substring(source.IndexOf(start, StringComparison.Ordinal) + start.Length + item.Length + end.Length);
            }
            return list;
        }

        /// <summary>按 separator 切开，去掉各项首尾空白和空项。</summary>
        public static List<string> ConvertToStringList(string source, char separator)
        {
            var list = new List<string>();
            foreach (string s in (source ?? string.Empty).Split(separator))
            {
                // Empty or blank entries are dropped: " a, ,b " split on ',' gives "a" and "b".
                if (s.Trim().Length > 0)
                {
                    list.Add(s.Trim());
                }
            }
            return list;
        }

        /// <summary>source 中最后一个数（如 "3室2厅 120.5" 得 120.5），没有时为 0。</summary>
        public static double SubLastDoubleFromString(this string source)
        {
            MatchCollection ms = _number.Matches(source ?? string.Empty);
            // The invariant culture makes "120.5" parse the same under any regional setting.
            return ms.Count == 0 ? 0 : double.Parse(ms[ms.Count - 1].Value, CultureInfo.InvariantCulture);
        }

        /// <summary>同 SubLastDoubleFromString，得 float。</summary>
        public static float SubLastFloatFromString(this string source)
        {
            return (float)SubLastDoubleFromString(source);
        }

        /// <summary>source 中最后一个数的整数部分。</summary>
        public static int SubLastIntFromString(string source)
        {
            // The cast truncates toward zero: "89.9" gives 89.
            return (int)SubLastDoubleFromString(source);
        }

        /// <summary>source 中第一个 end 之前的最后一个数的整数部分（如 "3室 89㎡" 与 "㎡" 得 89）。</summary>
        public static int SubLastIntFromString(string source, string end)
        {
            string before;
            // If end is not found in source, the result is 0 rather than a number from the whole
            // string; an empty end uses all of source.
            return Cut(source, string.Empty, 0, end, out before) ? SubLastIntFromString(before) : 0;
        }

        /// <summary>source 开头（去首部空白后）的数，没有时为 0。</summary>
        public static double SubStartDoubleFromString(string source)
        {
            // Only a number at the very start counts: "12.5万" gives 12.5, and "约12" gives 0.
            Match m = Regex.Match((source ?? string.Empty).TrimStart(), @"^\d+(\.\d+)?");
            return m.Success ? double.Parse(m.Value, CultureInfo.InvariantCulture) : 0;
        }

        /// <summary>
        /// 读出文字中的第一个数：阿拉伯数字，或小写中文数字（如 "二十"、"三"）；没有时为 0。
        /// </summary>
        public static int ParseToLowerInt(this string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return 0;
            }
            // Whichever comes first in the text wins: a run of arabic digits or a run of Chinese
            // numerals.
            Match m = Regex.Match(source, @"\d+|[零〇一二三四五六七八九十百千]+");
            if (!m.Success)
            {
                return 0;
            }
            if (char.IsDigit(m.Value[0]))
            {
                int n;
                return int.TryParse(m.Value, out n) ? n : 0;
            }
            // digit holds the pending numeral. A unit multiplies it into total and clears it, and
            // a unit with no numeral before it counts as one. "二十三": 二 sets 2, 十 adds 20, 三 sets
            // 3, giving 23. "十五" gives 10 + 5 = 15, and "一千零五" gives 1000, then 0, then 5, for
            // 1005.
            int total = 0, digit = 0;
            foreach (char c in m.Value)
            {
                int d = "零一二三四五六七八九".IndexOf(c);
                if (c == '〇') d = 0;
                if (d >= 0)
                {
                    digit = d;
                    continue;
                }
                int unit = c == '十' ? 10 : c == '百' ? 100 : 1000;
                total += (digit == 0 ? 1 : digit) * unit;
                digit = 0;
            }
            return total + digit;
        }

        /// <summary>把 "名=值; 名=值" 形式的 cookie 串转成 domain 下的 CookieCollection（名取第一个 "=" 之前）。</summary>
        public static CookieCollection GetCookieCollection(string cookies, string domain)
        {
            var result = new CookieCollection();
            foreach (string part in (cookies ?? string.Empty).Split(';'))
            {
                int i = part.IndexOf('=');
                // Parts with no "=", or with "=" as the first character, are skipped. A value may
                // itself contain "=": "b=x=y" gives name b and value "x=y". Every cookie gets path
                // "/".
                if (i > 0)
                {
                    result.Add(new Cookie(part.Substring(0, i).Trim(), part.Substring(i + 1).Trim(), "/", domain));
                }
            }
            return result;
        }

        /// <summary>string.Format 的扩展写法。</summary>
        public static string FormatStr(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>同 FormatStr。</summary>
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        private static string RemoveSpace(string s)
        {
            var sb = new StringBuilder();
            // Drops the literal text "&nbsp;" and every char.IsWhiteSpace character, including the
            // full-width space U+3000 and U+00A0.
            foreach (char c in s.Replace("&nbsp;", string.Empty))
            {
                if (!char.IsWhiteSpace(c))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
