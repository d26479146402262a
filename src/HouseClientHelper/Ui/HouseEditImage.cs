/*
 * Dialog for retyping and rotating one picture. LoadImage puts the bitmap in both pictureBox1.Tag
 * and its Image, each Rotate click replaces it with a turned copy, and the caller reads the result
 * from Tag after OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HouseClientHelper.Ui
{
    /// <summary>
    /// 编辑一张房源图片：改类型（comboBox1 的序号即 HouseImageEnum）、旋转；确定后 pictureBox1.Tag 是改好的图片
    /// </summary>
    public class HouseEditImage : HouseClient.BaseForm
    {
        public ComboBox comboBox1;
        public PictureBox pictureBox1;
        private Button btnRotate;
        private Button btnOK;
        private Button btnCancel;

        public HouseEditImage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 载入要编辑的图片（调用方在关闭后释放 pictureBox1.Tag）
        /// </summary>
        public void LoadImage(Bitmap bitmap)
        {
            // Tag holds the current bitmap that the caller takes back; Image only displays it.
            pictureBox1.Tag = bitmap;
            pictureBox1.Image = bitmap;
        }

        private void btnRotate_Click(object sender, EventArgs e)
        {
            Bitmap old = pictureBox1.Tag as Bitmap;
            Bitmap rotated = HouseClientHelper.Common.HouseEditHelper.Rotate(old, 90);
            LoadImage(rotated);
            // When Rotate returns a new bitmap, the old one is disposed only after the box already
            // shows the replacement; if Rotate returns the same object, nothing is disposed.
            if (!ReferenceEquals(old, rotated))
            {
                old.Dispose();
            }
        }

        private void InitializeComponent()
        {
            this.comboBox1 = new ComboBox();
            this.pictureBox1 = new PictureBox();
            this.btnRotate = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.Items.AddRange(new object[] { "室内图", "户型图", "小区图" });
            this.comboBox1.Location = new Point(8, 8);
            this.comboBox1.Size = new Size(120, 20);

            this.pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            this.pictureBox1.Location = new Point(8, 36);
            this.pictureBox1.Size = new Size(560, 420);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;

            this.btnRotate.Location = new Point(136, 6);
            this.btnRotate.Size = new Size(75, 25);
            this.btnRotate.Text = "旋转";
            this.btnRotate.Click += new EventHandler(btnRotate_Click);

            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(412, 464);
            this.btnOK.Size = new Size(75, 25);
            this.btnOK.Text = "确定";

            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(493, 464);
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.Text = "取消";

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(576, 498);
            this.Controls.AddRange(new Control[] { comboBox1, pictureBox1, btnRotate, btnOK, btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "编辑图片";
            this.ResumeLayout(false);
        }
    }
}
