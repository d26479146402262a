using System;
using System.Text;
using System.Text.RegularExpressions;
using HouseClient.WebInfoExtracter;

namespace HouseClient
{
    /// <summary>
    /// 发布时切取、比较字符串的方法。TrySubString 系列有 ref 与 out 两种调用：
    /// ref 的找不到时不动原值，out 的找不到时得空串（末尾的 bool 参数只为区分两种写法）。
    /// </summary>
    public static class CrawlHelper
    {
        /// <summary>取 start 与其后第一个 end 之间的文字；start 为空串时从头取，end 为空串时取到末尾。</summary>
        public static bool TrySubString(string source, string start, string end, ref string result)
        {
            string r;
            if (!FFHelper.Cut(source, start, 0, end, out r))
            {
                return false;
            }
            result = r;
            return true;
        }

        public static bool TrySubString(string source, string start, string end, out string result, bool outForm = true)
        {
            return FFHelper.Cut(source, start, 0, end, out result);
        }

        /// <summary>同 TrySubString。</summary>
        public static bool TrySubString1(string source, string start, string end, ref string result)
        {
            return TrySubString(source, start, end, ref result);
        }

        /// <summary>同 TrySubString。</summary>
        public static bool TrySubString2(string source, string start, string end, ref string result)
        {
            return TrySubString(source, start, end, ref result);
        }

        public static bool TrySubString2(string source, string start, string end, out string result, bool outForm = true)
        {
            return FFHelper.Cut(source, start, 0, end, out result);
        }

        /// <summary>同 TrySubString。</summary>
        public static bool TrySubString3(string source, string start, string end, ref string result)
        {
            return TrySubString(source, start, end, ref result);
        }

        public static bool TrySubString3(string source, string start, string end, out string result, bool outForm = true)
        {
            return FFHelper.Cut(source, start, 0, end, out result);
        }

        /// <summary>source 中是否含有 values 中的任一个（不分大小写）。</summary>
        public static bool ContainsString(this string source, params string[] values)
        {
            return FFHelper.ContainsString(source, values);
        }

        /// <summary>去首尾空白后是否相等（不分大小写）。</summary>
        public static bool EqualsString(string a, string b)
        {
            return FFHelper.EqualsString(a, b);
        }

        /// <summary>去掉所有给出的字符串，再去首尾空白。</summary>
        public static string ClearStrings(string source, params string[] strings)
        {
            return FFHelper.ClearStrings(source, strings);
        }

        /// <summary>最多取前 maxLength 个字符；null 得空串。</summary>
        public static string SubString(this string source, int maxLength)
        {
            if (string.IsNullOrEmpty(source))
            {
                return string.Empty;
            }
            return source.Length > maxLength ? source.Substring(0, maxLength) : source;
        }

        /// <summary>长于 maxLength 时截断；短于 minLength 时把文字重复接上直到够长（空串不变）。</summary>
        public static string SubOrFillString(string source, int minLength, int maxLength)
        {
            string s = SubString(source, maxLength);
            if (s.Length == 0)
            {
                return s;
            }
            var sb = new StringBuilder(s);
            while (sb.Length < minLength)
            {
                sb.Append(s);
            }
            return SubString(sb.ToString(), maxLength);
        }

        /// <summary>把 \uXXXX 转义还原为汉字等字符。</summary>
        public static string ConvertUnionToGB2312(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                return source ?? string.Empty;
            }
            return Regex.Replace(source, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        }

        /// <summary>把 0–99 的整数写成中文数字，如 3 得 "三"，12 得 "十二"，20 得 "二十"。</summary>
        public static string CovertIntToToUpper(int number)
        {
            const string digits = "零一二三四五六七八九";
            if (number < 0 || number > 99)
            {
                return number.ToString();
            }
            if (number < 10)
            {
                return digits[number].ToString();
            }
            string tens = number / 10 == 1 ? "十" : digits[number / 10] + "十";
            return number % 10 == 0 ? tens : tens + digits[number % 10];
        }
    }
}
