namespace HouseClient.Ui
{
    partial class CaptchaForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnClear = new Gipmis.Client.Controls.ButtonXP();
            this.btnRefreshHouse = new Gipmis.Client.Controls.ButtonXP();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.txtCode = new System.Windows.Forms.TextBox();
            this.btnRefresh = new Gipmis.Client.Controls.ButtonXP();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClear.BackColor = System.Drawing.Color.FromArgb(0, 240, 240, 240);
            this.btnClear.DefaultScheme = false;
            this.btnClear.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnClear.Hint = "";
            this.btnClear.Location = new System.Drawing.Point(329, 175);
            this.btnClear.Name = "btnClear";
            this.btnClear.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.btnClear.Size = new System.Drawing.Size(54, 22);
            this.btnClear.TabIndex = 14;
            this.btnClear.Text = "清除";
            this.btnClear.UseVisualStyleBackColor = false;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnRefreshHouse
            // 
            this.btnRefreshHouse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefreshHouse.BackColor = System.Drawing.Color.FromArgb(0, 240, 240, 240);
            this.btnRefreshHouse.DefaultScheme = true;
            this.btnRefreshHouse.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnRefreshHouse.Hint = "";
            this.btnRefreshHouse.Location = new System.Drawing.Point(205, 175);
            this.btnRefreshHouse.Name = "btnRefreshHouse";
            this.btnRefreshHouse.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.btnRefreshHouse.Size = new System.Drawing.Size(54, 22);
            this.btnRefreshHouse.TabIndex = 15;
            this.btnRefreshHouse.Text = "确认";
            this.btnRefreshHouse.UseVisualStyleBackColor = false;
            // 
            // pbImage
            // 
            this.pbImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbImage.Location = new System.Drawing.Point(12, 12);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(182, 185);
            this.pbImage.TabIndex = 13;
            this.pbImage.TabStop = false;
            this.pbImage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbImage_MouseUp);
            // 
            // txtCode
            // 
            this.txtCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCode.Location = new System.Drawing.Point(205, 12);
            this.txtCode.Multiline = true;
            this.txtCode.Name = "txtCode";
            this.txtCode.Size = new System.Drawing.Size(178, 157);
            this.txtCode.TabIndex = 16;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefresh.BackColor = System.Drawing.Color.FromArgb(0, 240, 240, 240);
            this.btnRefresh.DefaultScheme = false;
            this.btnRefresh.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRefresh.Hint = "";
            this.btnRefresh.Location = new System.Drawing.Point(267, 175);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.btnRefresh.Size = new System.Drawing.Size(54, 22);
            this.btnRefresh.TabIndex = 14;
            this.btnRefresh.Text = "看不清 ";
            this.btnRefresh.UseVisualStyleBackColor = false;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // CaptchaForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(394, 209);
            this.Controls.Add(this.txtCode);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnRefreshHouse);
            this.Controls.Add(this.pbImage);
            this.Name = "CaptchaForm";
            this.Text = "请点击图片位置";
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Gipmis.Client.Controls.ButtonXP btnClear;
        private Gipmis.Client.Controls.ButtonXP btnRefreshHouse;
        private System.Windows.Forms.PictureBox pbImage;
        private System.Windows.Forms.TextBox txtCode;
        private Gipmis.Client.Controls.ButtonXP btnRefresh;
    }
}
