using System;
using System.Drawing;
using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
    /// 要用户去别处（浏览器）办一件事时的小窗口：说明、提示、“去办理”按钮，用户办完后自己关闭。
    /// </summary>
    public static class ProgressWindowFactory
    {
        /// <summary>
        /// 显示窗口（不阻塞）；点“去办理”时执行 action。返回该窗口。
        /// </summary>
        public static Form ShowProgress(string text, string tip, Action action)
        {
            Form form = new Form
            {
                Text = "提醒", FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false,
                StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(360, 150), TopMost = true
            };
            Label lbText = new Label { Text = text, Location = new Point(12, 12), Size = new Size(336, 54) };
            Label lbTip = new Label { Text = tip, Location = new Point(12, 72), Size = new Size(336, 30), ForeColor = Color.Gray };
            Button btnGo = new Button { Text = "去办理", Location = new Point(188, 112), Width = 75 };
            btnGo.Click += (s, e) => { if (action != null) action(); };
            Button btnClose = new Button { Text = "关闭", Location = new Point(273, 112), Width = 75 };
            btnClose.Click += (s, e) => form.Close();
            form.Controls.AddRange(new Control[] { lbText, lbTip, btnGo, btnClose });
            form.Show();
            return form;
        }
    }
}
