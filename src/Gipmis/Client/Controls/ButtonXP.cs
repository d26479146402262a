using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Gipmis.Client.Controls
{
    /// <summary>
    /// 带配色方案的按钮；Hint 非空时鼠标停留显示提示。
    /// </summary>
    public class ButtonXP : Button
    {
        /// <summary>
        /// 配色方案
        /// </summary>
        public enum Schemes
        {
            Default,
            Blue,
            Green
        }

        private Schemes _scheme = Schemes.Default;
        private bool _defaultScheme = true;
        private string _hint = string.Empty;
        private ToolTip _toolTip;

        /// <summary>
        /// 配色方案，DefaultScheme 为 false 时才生效。
        /// </summary>
        [DefaultValue(Schemes.Default)]
        public Schemes Scheme
        {
            get { return _scheme; }
            set { _scheme = value; ApplyScheme(); }
        }

        /// <summary>
        /// true 时使用系统按钮的外观。
        /// </summary>
        [DefaultValue(true)]
        public bool DefaultScheme
        {
            get { return _defaultScheme; }
            set { _defaultScheme = value; ApplyScheme(); }
        }

        /// <summary>
        /// 鼠标停留时的提示文字
        /// </summary>
        [DefaultValue("")]
        public string Hint
        {
            get { return _hint; }
            set
            {
                _hint = value ?? string.Empty;
                if (_hint.Length > 0 && _toolTip == null)
                {
                    _toolTip = new ToolTip();
                }
                if (_toolTip != null)
                {
                    _toolTip.SetToolTip(this, _hint);
                }
            }
        }

        private void ApplyScheme()
        {
            if (_defaultScheme || _scheme == Schemes.Default)
            {
                FlatStyle = FlatStyle.Standard;
                return;
            }
            FlatStyle = FlatStyle.Flat;
            Color border = _scheme == Schemes.Blue ? Color.FromArgb(0, 60, 116) : Color.FromArgb(33, 115, 70);
            FlatAppearance.BorderColor = border;
            FlatAppearance.MouseOverBackColor = _scheme == Schemes.Blue ? Color.FromArgb(222, 236, 253) : Color.FromArgb(226, 245, 231);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _toolTip != null)
            {
                _toolTip.Dispose();
                _toolTip = null;
            }
            base.Dispose(disposing);
        }
    }
}
