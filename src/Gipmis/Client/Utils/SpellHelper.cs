using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Gipmis.Client.Utils
{
    /// <summary>
    /// 汉字转拼音。拼音表 Pinyin.txt（GB2312 一、二级汉字，每行“拼音 汉字…”）嵌在程序集中。
    /// </summary>
    public static class SpellHelper
    {
        private static Dictionary<char, string> _table;

        private static Dictionary<char, string> Table
        {
            get
            {
                if (_table == null)
                {
                    var table = new Dictionary<char, string>(7000);
                    using (Stream s = typeof(SpellHelper).Assembly.GetManifestResourceStream("Gipmis.Client.Utils.Pinyin.txt"))
                    using (var reader = new StreamReader(s, Encoding.UTF8))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            int space = line.IndexOf(' ');
                            if (space <= 0) continue;
                            string py = line.Substring(0, space);
                            for (int i = space + 1; i < line.Length; i++)
                            {
                                table[line[i]] = py;
                            }
                        }
                    }
                    _table = table;
                }
                return _table;
            }
        }

        /// <summary>
        /// 每个汉字的拼音首字母（小写），其它字符原样保留。
        /// </summary>
        public static string MakeSpellCode(string text)
        {
            return MakeSpellCode(text, SpellOptions.None);
        }

        /// <summary>
        /// 按 options 把 text 中的汉字换成拼音（首字母或全拼，首字母可大写），其它字符原样保留。
        /// </summary>
        public static string MakeSpellCode(string text, SpellOptions options)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            var sb = new StringBuilder(text.Length * 4);
            foreach (char c in text)
            {
                string py;
                if (!Table.TryGetValue(c, out py))
                {
                    sb.Append(c);
                    continue;
                }
                if ((options & SpellOptions.All) == 0) py = py.Substring(0, 1);
                if ((options & SpellOptions.First) != 0) py = char.ToUpperInvariant(py[0]) + py.Substring(1);
                sb.Append(py);
            }
            return sb.ToString();
        }
    }
}
