using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Gipmis.Client.Controls
{
    /// <summary>
    /// 只能输入数字的文本框；FloatCount 大于 0 时允许小数点及其后 FloatCount 位小数。
    /// </summary>
    public class NumericTextBox : TextBox
    {
        /// <summary>
        /// 允许的小数位数，0 表示只能输入整数。
        /// </summary>
        [DefaultValue(0)]
        public int FloatCount { get; set; }

        /// <summary>
        /// 整数值，空或无法识别时为 0，小数部分舍去。
        /// </summary>
        [Browsable(false)]
        public int Value
        {
            get { return (int)FloatValue; }
        }

        /// <summary>
        /// 数值，空或无法识别时为 0。
        /// </summary>
        [Browsable(false)]
        public float FloatValue
        {
            get
            {
                float v;
                return float.TryParse(Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !IsAllowed(e.KeyChar))
            {
                e.Handled = true;
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// 按当前文字和光标位置判断能否输入 c。
        /// </summary>
        private bool IsAllowed(char c)
        {
            string text = Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, c.ToString());
            if (c == '.')
            {
                return FloatCount > 0 && text.IndexOf('.') == text.LastIndexOf('.');
            }
            if (c < '0' || c > '9')
            {
                return false;
            }
            int dot = text.IndexOf('.');
            return dot < 0 || text.Length - dot - 1 <= FloatCount;
        }
    }
}
