/*
 * Builds a MainPanel with a single top label. ShowData clears the label when the server supports
 * personal houses and otherwise says that it does not; the label stays blank until ShowData is
 * first called.
 */
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// 服务器版个人房源的下载页面（PerhouseSVHouseListForm 在 B 为 false 时用；现在 B 恒为 true，不建立）。
    /// </summary>
    public class PerhouseSVHouseListForm2 : Form
    {
        public Panel MainPanel;
        private readonly Label _label;

        public PerhouseSVHouseListForm2()
        {
            MainPanel = new Panel { Dock = DockStyle.Fill };
            _label = new Label { Dock = DockStyle.Top, Height = 40 };
            MainPanel.Controls.Add(_label);
            Controls.Add(MainPanel);
        }

        public void ShowData()
        {
            _label.Text = PSVManager.SupportPerhouse ? string.Empty : "服务器没有为本账号提供个人房源（服务器版）。";
        }
    }
}
