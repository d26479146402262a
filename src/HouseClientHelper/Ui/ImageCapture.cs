/*
 * Lets the user load a picture, place a capture box over it and save the boxed area as a JPEG.
 * btnSelect_Click loads the file into curImage, rejecting very small images and shrinking very
 * large ones, and shows it in pbImage, which draws it in Zoom mode. pbCapture becomes a
 * transparent child of pbImage and is given to BarcodeControl in the constructor. btnSave_Click
 * converts the box from pbImage coordinates to pixels of curImage and writes that region with
 * ImageDeal.SaveQuality at quality 80.
 */
using HouseClient;
using HouseCommon;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;


namespace HouseClientHelper.Ui
{
	/// <summary>
	/// 图片截取
	/// </summary>
	public class ImageCapture : BaseForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private BarcodeControl curMove = null;
        /// <summary>
        /// The image shown in pbImage and the source of saved crops; it is null until a valid image
        /// is chosen, and btnSave_Click refuses to work without it.
        /// </summary>
        private Image curImage = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pbCapture;
        private System.Windows.Forms.PictureBox pbImage;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSelect = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pbCapture = new System.Windows.Forms.PictureBox();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbCapture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(519, 13);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(75, 23);
            this.btnSelect.TabIndex = 1;
            this.btnSelect.Text = "选择图片";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(519, 59);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "保存图片";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.pbCapture);
            this.panel1.Controls.Add(this.pbImage);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(506, 371);
            this.panel1.TabIndex = 3;
            // 
            // pbCapture
            // 
            this.pbCapture.BackColor = System.Drawing.Color.Transparent;
            this.pbCapture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbCapture.Location = new System.Drawing.Point(118, 54);
            this.pbCapture.Name = "pbCapture";
            this.pbCapture.Size = new System.Drawing.Size(184, 162);
            this.pbCapture.TabIndex = 5;
            this.pbCapture.TabStop = false;
            // 
            // pbImage
            // 
            this.pbImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbImage.Location = new System.Drawing.Point(0, 0);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(504, 369);
            this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbImage.TabIndex = 4;
            this.pbImage.TabStop = false;
            // 
            // ImageCapture
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(604, 375);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnSelect);
            this.Name = "ImageCapture";
            this.Text = "图片截取";
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbCapture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

		public ImageCapture()
        {
            InitializeComponent();
            curMove = new BarcodeControl(pbCapture);
            // As a child of pbImage, pbCapture's Top and Left are measured in pbImage coordinates,
            // which btnSave_Click relies on, and its transparent background shows the picture
            // underneath.
            pbCapture.Parent = pbImage;
            pbCapture.BackColor = Color.FromArgb(0, 0, 0, 0);
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "图片文件|*.bmp;*.jpg;*.jpeg;*.png;*.gif";
                if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    curImage = ImageDeal.GetImageFromFile(ofd.FileName);
                    if (curImage != null)
                    {
                        // An image with either side under 100 pixels is rejected and released.
                        if (curImage.Width < 100 || curImage.Height < 100)
                        {
                            curImage.Dispose();
                            curImage = null;
                            base.ShowErrorEx("选择的图片太小", btnSelect);
                            return;
                        }

                        // Images wider than 2000 or taller than 1500 go through ScaleCutEx with
                        // 2000 by 1500 and are saved at quality 80 with a GUID name under
                        // CityManager.CurrentPath\temp. They are then reloaded from there, so
                        // curImage becomes the reduced copy.
                        if (curImage.Width > 2000 || curImage.Height > 1500)
                        {
                            string savePath = Path.Combine(CityManager.CurrentPath, "temp");
                            if (!Directory.Exists(savePath))
                            {
                                Directory.CreateDirectory(savePath);
                            }

                            string tmpFileFullName = Path.Combine(savePath, Guid.NewGuid().ToString("N"));

                            Image tmpImg = ImageDeal.ScaleCutEx(curImage, 2000, 1500);
                            ImageDeal.SaveQuality(tmpImg, tmpFileFullName, 80L);
                            tmpImg.Dispose();

                            curImage = ImageDeal.GetImageFromFile(tmpFileFullName);
                        }
                        pbImage.Image = curImage;
                    }
                }
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (curImage != null)
            {
                int top = pbCapture.Top;
                int left = pbCapture.Left;

                int width = pbCapture.Width;
                int height = pbCapture.Height;

                int pictop = 0;
                int picleft = 0;
                int picw = 0;
                int pich = 0;

                // The two aspect ratios decide which side of pbImage the zoomed picture fills; the
                // other side gets equal blank margins, kept in pictop or picleft.
                float imgDrawRatio = (float)curImage.Width / (float)curImage.Height;
                float showImgRatio = (float)pbImage.Width / (float)pbImage.Height;

                //图片浅而宽时
                if (imgDrawRatio > showImgRatio)
                {
                    // Worked example with pbImage at 504 by 369 and a 1008 by 504 image: the image
                    // ratio 2 is larger than about 1.37, so picw is 504, pich is 504 / 2 = 252 and
                    // pictop is (369 - 252) / 2 = 58.
                    picw = pbImage.Width;
                    pich = (int)(curImage.Height / ((float)curImage.Width / (float)pbImage.Width));
                    pictop = (pbImage.Height - pich) / 2;
                }//图片窄而高时
                else if (showImgRatio > imgDrawRatio)
                {
                    pich = pbImage.Height;
                    picw = (int)(curImage.Width / ((float)curImage.Height / (float)pbImage.Height));
                    picleft = (pbImage.Width - picw) / 2;
                }
                else
                {
                    picw = pbImage.Width;
                    pich = pbImage.Height;
                }

                float oldWidth = 0;
                float oldHeight = 0;

                //计算缩放比
                oldWidth = (float)curImage.Width / (float)pbImage.Width;
                oldHeight = (float)curImage.Height / (float)pbImage.Height;

                // The larger ratio is the scale Zoom mode used, so each screen pixel of the box
                // covers zoom image pixels; in the example zoom is 2.
                float zoom = Math.Max(oldWidth, oldHeight);

                //截取
                if (top > pictop)
                {
                    // Box positions are shifted so they are measured from the drawn picture. A box
                    // starting in the top or left margin is clipped, and its height or width loses
                    // the part in the margin; in the example a box at top 54 with height 162
                    // becomes top 0 with height 158, while left 118 stays 118.
                    top = top - pictop;
                }
                else
                {
                    top = 0;
                    height = height - (pictop - pbCapture.Top);
                }

                if (left > picleft)
                {
                    left = left - picleft;
                }
                else
                {
                    left = 0;
                    width = width - (picleft - pbCapture.Left);
                }

                // Scaling by zoom turns box coordinates into image pixels; in the example left 118
                // becomes 236, width 184 becomes 368 and height 158 becomes 316.
                left = (int)(left * zoom);
                top = (int)(top * zoom);
                width = (int)(width * zoom);
                height = (int)(height * zoom);

                // The crop is cut back where the box runs past the picture's bottom or right edge;
                // in the example 316 is within 504 and 236 + 368 = 604 is within 1008, so nothing
                // changes.
                if (height + top > curImage.Height)
                {
                    height = curImage.Height - top;
                }

                if (width + left > curImage.Width)
                {
                    width = curImage.Width - left;
                }

               
                // A box lying wholly in a margin ends with no positive width or height and is
                // reported instead of saved.
                if (width > 0 && height > 0)
                {
                    using (SaveFileDialog sfd = new SaveFileDialog())
                    {
                        sfd.Filter = "图片文件.jpg|*.jpg";
                        if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            Bitmap img = new Bitmap(width, height);
                            Graphics g = Graphics.FromImage(img);
                            // Copies the source rectangle at left, top, of size width by height,
                            // pixel for pixel into a new bitmap of the same size.
                            g.DrawImage(curImage, new Rectangle(0, 0, width, height), new Rectangle(left, top, width, height), GraphicsUnit.Pixel);

                            ImageDeal.SaveQuality(img, sfd.FileName, 80L);
                            img.Dispose();
                        }
                    }
                }
                else
                {
                    this.ShowErrorEx("选择的区域不存在", this.btnSave);
                }
            }
            else
            {
                this.ShowErrorEx("请先选择一个图片",this.btnSelect);
            }
        }
    }
}
