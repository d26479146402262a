namespace HouseClient.WebInfoExtracter.UI
{
    partial class SelectHouseList
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOk = new Gipmis.Client.Controls.ButtonXP();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbHouseType = new System.Windows.Forms.ComboBox();
            this.label28 = new System.Windows.Forms.Label();
            this.rbHouseTypeRent = new System.Windows.Forms.RadioButton();
            this.rbHouseTypeSell = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.scrollPanel = new HouseClient.ScrollPanel();
            this.textBox_url = new System.Windows.Forms.TextBox();
            this.button_CrawlUrl = new Gipmis.Client.Controls.ButtonXP();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.buttonXP_Collection = new Gipmis.Client.Controls.ButtonXP();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.BackColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
            this.btnOk.DefaultScheme = true;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.Hint = "";
            this.btnOk.Location = new System.Drawing.Point(311, 451);
            this.btnOk.Name = "btnOk";
            this.btnOk.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.btnOk.Size = new System.Drawing.Size(67, 24);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "确认";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.cbHouseType);
            this.groupBox1.Controls.Add(this.label28);
            this.groupBox1.Controls.Add(this.rbHouseTypeRent);
            this.groupBox1.Controls.Add(this.rbHouseTypeSell);
            this.groupBox1.Location = new System.Drawing.Point(12, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(366, 50);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "抓取类型";
            // 
            // cbHouseType
            // 
            this.cbHouseType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbHouseType.FormattingEnabled = true;
            this.cbHouseType.Items.AddRange(new object[] {
            "普通住宅",
            "别墅",
            "商铺",
            "写字楼",
            "厂房",
            "仓库",
            "土地",
            "车位"});
            this.cbHouseType.Location = new System.Drawing.Point(276, 19);
            this.cbHouseType.Name = "cbHouseType";
            this.cbHouseType.Size = new System.Drawing.Size(80, 20);
            this.cbHouseType.TabIndex = 274;
            this.cbHouseType.SelectedIndexChanged += new System.EventHandler(this.cbHouseType_SelectedIndexChanged);
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label28.Location = new System.Drawing.Point(210, 23);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(65, 12);
            this.label28.TabIndex = 273;
            this.label28.Text = "房源分类：";
            // 
            // rbHouseTypeRent
            // 
            this.rbHouseTypeRent.AutoSize = true;
            this.rbHouseTypeRent.Location = new System.Drawing.Point(84, 23);
            this.rbHouseTypeRent.Name = "rbHouseTypeRent";
            this.rbHouseTypeRent.Size = new System.Drawing.Size(71, 16);
            this.rbHouseTypeRent.TabIndex = 1;
            this.rbHouseTypeRent.Text = "出租信息";
            this.rbHouseTypeRent.UseVisualStyleBackColor = true;
            this.rbHouseTypeRent.CheckedChanged += new System.EventHandler(this.rbHouseTypeSell_CheckedChanged);
            // 
            // rbHouseTypeSell
            // 
            this.rbHouseTypeSell.AutoSize = true;
            this.rbHouseTypeSell.Checked = true;
            this.rbHouseTypeSell.Location = new System.Drawing.Point(7, 23);
            this.rbHouseTypeSell.Name = "rbHouseTypeSell";
            this.rbHouseTypeSell.Size = new System.Drawing.Size(71, 16);
            this.rbHouseTypeSell.TabIndex = 0;
            this.rbHouseTypeSell.TabStop = true;
            this.rbHouseTypeSell.Text = "出售信息";
            this.rbHouseTypeSell.UseVisualStyleBackColor = true;
            this.rbHouseTypeSell.CheckedChanged += new System.EventHandler(this.rbHouseTypeSell_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.scrollPanel);
            this.groupBox2.Location = new System.Drawing.Point(12, 69);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(366, 287);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "抓取网站";
            // 
            // scrollPanel
            // 
            this.scrollPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.scrollPanel.AutoScroll = true;
            this.scrollPanel.Location = new System.Drawing.Point(3, 17);
            this.scrollPanel.Name = "scrollPanel";
            this.scrollPanel.Size = new System.Drawing.Size(360, 264);
            this.scrollPanel.TabIndex = 0;
            this.scrollPanel.Text = "scrollPanel1";
            // 
            // textBox_url
            // 
            this.textBox_url.Location = new System.Drawing.Point(6, 46);
            this.textBox_url.Name = "textBox_url";
            this.textBox_url.Size = new System.Drawing.Size(255, 21);
            this.textBox_url.TabIndex = 5;
            // 
            // button_CrawlUrl
            // 
            this.button_CrawlUrl.BackColor = System.Drawing.Color.FromArgb(0, 240, 240, 240);
            this.button_CrawlUrl.DefaultScheme = true;
            this.button_CrawlUrl.DialogResult = System.Windows.Forms.DialogResult.None;
            this.button_CrawlUrl.Hint = "";
            this.button_CrawlUrl.Location = new System.Drawing.Point(265, 45);
            this.button_CrawlUrl.Name = "button_CrawlUrl";
            this.button_CrawlUrl.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.button_CrawlUrl.Size = new System.Drawing.Size(96, 24);
            this.button_CrawlUrl.TabIndex = 6;
            this.button_CrawlUrl.Text = "打开房源页面";
            this.button_CrawlUrl.UseVisualStyleBackColor = false;
            this.button_CrawlUrl.Click += new System.EventHandler(this.button_CrawlUrl_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(233, 12);
            this.label1.TabIndex = 7;
            this.label1.Text = "请先选择抓取类型、抓取网站再输入网址：";
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.buttonXP_Collection);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.button_CrawlUrl);
            this.groupBox3.Controls.Add(this.textBox_url);
            this.groupBox3.Location = new System.Drawing.Point(12, 366);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(366, 81);
            this.groupBox3.TabIndex = 8;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "抓取指定房源";
            // 
            // buttonXP_Collection
            // 
            this.buttonXP_Collection.BackColor = System.Drawing.Color.FromArgb(0, 240, 240, 240);
            this.buttonXP_Collection.DefaultScheme = true;
            this.buttonXP_Collection.DialogResult = System.Windows.Forms.DialogResult.None;
            this.buttonXP_Collection.Hint = "";
            this.buttonXP_Collection.Location = new System.Drawing.Point(264, 15);
            this.buttonXP_Collection.Name = "buttonXP_Collection";
            this.buttonXP_Collection.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.buttonXP_Collection.Size = new System.Drawing.Size(96, 24);
            this.buttonXP_Collection.TabIndex = 8;
            this.buttonXP_Collection.Text = "直接下载";
            this.buttonXP_Collection.UseVisualStyleBackColor = false;
            this.buttonXP_Collection.Visible = false;
            this.buttonXP_Collection.Click += new System.EventHandler(this.buttonXP_Collection_Click);
            // 
            // SelectHouseList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(390, 482);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOk);
            this.Name = "SelectHouseList";
            this.Text = "采集房源";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Gipmis.Client.Controls.ButtonXP btnOk;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbHouseTypeRent;
        private System.Windows.Forms.RadioButton rbHouseTypeSell;
        private System.Windows.Forms.GroupBox groupBox2;
        private HouseClient.ScrollPanel scrollPanel;
        private System.Windows.Forms.ComboBox cbHouseType;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.TextBox textBox_url;
        private Gipmis.Client.Controls.ButtonXP button_CrawlUrl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox3;
        private Gipmis.Client.Controls.ButtonXP buttonXP_Collection;
    }
}
