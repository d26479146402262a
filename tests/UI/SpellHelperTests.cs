/*
 * Checks SpellHelper.MakeSpellCode. The one-argument overload gives lower-case initials. First|All
 * gives full pinyin with each syllable capitalised. All gives lower-case full pinyin and keeps
 * Latin letters and digits. Empty text stays empty.
 */
using Gipmis.Client.Utils;
using Xunit;

namespace HouseClient.Tests.UI
{
    public class SpellHelperTests
    {
        /// <summary>
        /// 发帖时小区名的简拼与全拼（Sjz98Post 的 spell / allspell）。
        /// </summary>
        [Theory]
        [InlineData("中关村", SpellOptions.None, "zgc")]
        [InlineData("中关村", SpellOptions.First | SpellOptions.All, "ZhongGuanCun")]
        [InlineData("绿地A区2期", SpellOptions.All, "lvdiAqu2qi")]
        [InlineData("", SpellOptions.All, "")]
        public void MakesSpellCode(string text, SpellOptions options, string expected)
        {
            Assert.Equal(expected, options == SpellOptions.None ? SpellHelper.MakeSpellCode(text) : SpellHelper.MakeSpellCode(text, options));
        }
    }
}
