using System.ComponentModel;
using System.Windows.Forms;

namespace HouseClient.UI.Controls
{
    /// <summary>
    /// 房源描述编辑器：在多行文本框里编辑描述的 HTML。Text 与 ContentText 都是这段 HTML。
    /// </summary>
    public class HtmlEditor : UserControl
    {
        private readonly TextBox _box;

        public HtmlEditor()
        {
            _box = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, AcceptsReturn = true };
            Controls.Add(_box);
        }

        /// <summary>
        /// 描述的 HTML
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return _box.Text; }
            set { _box.Text = value; }
        }

        /// <summary>
        /// 正文 HTML（用于取纯文字、校验长度）
        /// </summary>
        [Browsable(false)]
        public string ContentText
        {
            get { return _box.Text; }
        }
    }
}
