/*
 * Dialog for editing one of two HTML snippets kept in the current user's folder. Setting
 * IsTopContent picks the file and loads its text into the box. Save writes the box back to the
 * same file as UTF-8 and closes with OK, while Cancel closes without writing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using HouseCommon;

namespace HouseClientHelper.Ui
{
    /// <summary>
    /// 内容模板设置：房源描述的页眉或页脚，存在用户目录的 ContentTop.html / ContentBottom.html
    /// </summary>
    public class ContentTemplate : HouseClient.BaseForm
    {
        private TextBox txtContent;
        private Button btnSave;
        private Button btnCancel;

        private bool _isTopContent;

        public ContentTemplate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// true 编辑页眉，false 编辑页脚
        /// </summary>
        public bool IsTopContent
        {
            get { return _isTopContent; }
            set
            {
                // The flag is stored before loading because FilePath reads it to choose the file.
                _isTopContent = value;
                // A file that does not exist yet shows an empty box; the first save creates it.
                txtContent.Text = File.Exists(FilePath) ? File.ReadAllText(FilePath, Encoding.UTF8) : string.Empty;
            }
        }

        private string FilePath
        {
            get { return Path.Combine(CityManager.UserPath, _isTopContent ? "ContentTop.html" : "ContentBottom.html"); }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Overwrites the whole file; an empty box leaves an empty file rather than deleting
            // it.
            File.WriteAllText(FilePath, txtContent.Text, Encoding.UTF8);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.txtContent = new TextBox();
            this.btnSave = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.txtContent.Location = new Point(8, 8);
            this.txtContent.Multiline = true;
            this.txtContent.ScrollBars = ScrollBars.Vertical;
            this.txtContent.Size = new Size(480, 260);

            this.btnSave.Location = new Point(332, 276);
            this.btnSave.Size = new Size(75, 25);
            this.btnSave.Text = "保存";
            this.btnSave.Click += new EventHandler(btnSave_Click);

            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(413, 276);
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.Text = "取消";

            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(496, 310);
            this.Controls.AddRange(new Control[] { txtContent, btnSave, btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
