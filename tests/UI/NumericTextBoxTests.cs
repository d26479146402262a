/*
 * Reads NumericTextBox values from its Text: "12.5" gives Value 12 and FloatValue 12.5,
 * surrounding spaces are ignored, and empty or non-numeric text gives 0 for both.
 */
using Gipmis.Client.Controls;
using Xunit;

namespace HouseClient.Tests.UI
{
    public class NumericTextBoxTests
    {
        /// <summary>
        /// 搜索条件与房源校验读 Value / FloatValue：空或非数字算 0，小数部分对 Value 舍去。
        /// </summary>
        [Theory]
        [InlineData("12.5", 12, 12.5f)]
        [InlineData(" 7 ", 7, 7f)]
        [InlineData("", 0, 0f)]
        [InlineData("abc", 0, 0f)]
        public void ReadsNumberFromText(string text, int value, float floatValue)
        {
            using (var box = new NumericTextBox { Text = text })
            {
                Assert.Equal(value, box.Value);
                Assert.Equal(floatValue, box.FloatValue);
            }
        }
    }
}
