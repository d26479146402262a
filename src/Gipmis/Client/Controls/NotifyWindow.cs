using System;
using System.Drawing;
using System.Windows.Forms;

namespace Gipmis.Client.Controls
{
    /// <summary>
    /// 屏幕右下角弹出的提醒窗口：标题、正文可点击，右上角关闭按钮。
    /// </summary>
    public class NotifyWindow : Form
    {
        private readonly Label _title;
        private readonly Label _text;
        private readonly PictureBox _close;

        /// <summary>
        /// 点击正文
        /// </summary>
        public event EventHandler TextClicked;

        /// <summary>
        /// 点击标题
        /// </summary>
        public event EventHandler TitleClicked;

        public NotifyWindow(string title, string text)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.White;
            Size = new Size(260, 150);
            BackgroundImageLayout = ImageLayout.Stretch;

            _close = new PictureBox { Size = new Size(16, 16), Location = new Point(Width - 22, 6), Cursor = Cursors.Hand, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.Transparent };
            _close.Click += (s, e) => Close();
            _title = new Label { Text = title, Location = new Point(8, 6), Size = new Size(Width - 36, 20), Font = new Font(Font, FontStyle.Bold), Cursor = Cursors.Hand, BackColor = Color.Transparent };
            _title.Click += (s, e) => { if (TitleClicked != null) TitleClicked(this, e); };
            _text = new Label { Text = text, Location = new Point(8, 34), Size = new Size(Width - 16, Height - 42), Cursor = Cursors.Hand, BackColor = Color.Transparent };
            _text.Click += (s, e) => { if (TextClicked != null) TextClicked(this, e); };
            Controls.Add(_close);
            Controls.Add(_title);
            Controls.Add(_text);
        }

        /// <summary>
        /// 关闭按钮的图片；为 null 时显示“×”。
        /// </summary>
        public void SetCloseButton(Image image)
        {
            _close.Image = image;
            if (image == null)
            {
                _close.Paint += (s, e) => e.Graphics.DrawString("×", Font, Brushes.Black, 1, 0);
            }
        }

        /// <summary>
        /// 背景图片
        /// </summary>
        public void SetBackgroudImage(Image image)
        {
            BackgroundImage = image;
        }

        /// <summary>
        /// 在屏幕工作区右下角显示，不抢焦点。
        /// </summary>
        public void Notify(IWin32Window owner)
        {
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            Location = new Point(area.Right - Width - 2, area.Bottom - Height - 2);
            Show(owner);
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }
    }
}
