/*
 * Builds a white panel that fills the form, with one top label telling the user whether the server
 * offers personal houses for this account. The owning form hosts MainPanel. The constructor fills
 * the label once. ShowData chooses the text from PSVManager.SupportPerhouse, so calling it again
 * brings the label up to date after that flag changes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// 服务器版个人房源的页面（放进 PerhouseSVHouseListForm 的 MainPanel）。服务器版要服务器为账号提供个人房源
    /// （PSVManager.SupportPerhouse）；没有提供时页面说明这一点，请用户改用客户端版。
    /// </summary>
    public class PerhouseSVHouseListForm1 : Form
    {
        public Panel MainPanel;
        private readonly Label _label;

        public PerhouseSVHouseListForm1(PerhouseSVHouseListForm owner)
        {
            MainPanel = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            _label = new Label { Dock = DockStyle.Top, Height = 60, Padding = new Padding(10), Font = new Font("宋体", 10.5F) };
            MainPanel.Controls.Add(_label);
            Controls.Add(MainPanel);
            ShowData();
        }

        public void ShowData()
        {
            _label.Text = PSVManager.SupportPerhouse
                ? "服务器版个人房源：正在从服务器读取……"
                : "服务器没有为本账号提供个人房源（服务器版）。请在“个人房源设置”中改用客户端版。";
        }
    }
}
