using System;

namespace Gipmis.Client.Utils
{
    /// <summary>
    /// MakeSpellCode 的选项，可组合。
    /// </summary>
    [Flags]
    public enum SpellOptions
    {
        /// <summary>每个汉字取拼音首字母，小写</summary>
        None = 0,
        /// <summary>每个拼音的首字母大写</summary>
        First = 1,
        /// <summary>取全拼而不是首字母</summary>
        All = 2
    }
}
