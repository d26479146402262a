namespace HouseClient.WebInfoImport
{
    partial class WebInfoImportForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.comBox_Users = new System.Windows.Forms.ComboBox();
            this.Panel_ImageCode = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.Pic_ImageCode = new System.Windows.Forms.PictureBox();
            this.But_Submit = new Gipmis.Client.Controls.ButtonXP();
            this.Txt_ImageCode = new System.Windows.Forms.TextBox();
            this.but_Selected = new Gipmis.Client.Controls.ButtonXP();
            this.label1 = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPage_Rent = new System.Windows.Forms.TabPage();
            this.panel_Rent = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.txtBox_RentKeyword = new System.Windows.Forms.TextBox();
            this.but_Rent_SelectAll = new Gipmis.Client.Controls.ButtonXP();
            this.dgv_Rent = new System.Windows.Forms.DataGridView();
            this.dgv_Rent_Col_ChkBox = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgv_Rent_Col_SubType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgv_Rent_Col_Info = new System.Windows.Forms.DataGridViewLinkColumn();
            this.but_Rent_SelectAllCancel = new Gipmis.Client.Controls.ButtonXP();
            this.tabPage_Sell = new System.Windows.Forms.TabPage();
            this.panel_Sell = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.txtBox_SellKeyword = new System.Windows.Forms.TextBox();
            this.but_Sell_SelectAll = new Gipmis.Client.Controls.ButtonXP();
            this.dgv_Sell = new System.Windows.Forms.DataGridView();
            this.dgv_Sell_Col_ChkBox = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgv_Sell_Col_SubType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgv_Sell_Col_Info = new System.Windows.Forms.DataGridViewLinkColumn();
            this.but_Sell_SelectAllCancel = new Gipmis.Client.Controls.ButtonXP();
            this.but_Import = new Gipmis.Client.Controls.ButtonXP();
            this.but_Cancel = new Gipmis.Client.Controls.ButtonXP();
            this.dgv_Selected = new System.Windows.Forms.DataGridView();
            this.dgv_Selected_Col_Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgv_Selected_Col_SubType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgv_Selected_Col_Type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgv_Selected_Col_Info = new System.Windows.Forms.DataGridViewLinkColumn();
            this.dgv_Selected_Col_Result = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.but_Close = new Gipmis.Client.Controls.ButtonXP();
            this.label5 = new System.Windows.Forms.Label();
            this.comBox_Websites = new System.Windows.Forms.ComboBox();
            this.Lab_Msg = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBox_House = new System.Windows.Forms.CheckBox();
            this.checkBox_Shop = new System.Windows.Forms.CheckBox();
            this.checkBox_Office = new System.Windows.Forms.CheckBox();
            this.panel_TabControl = new System.Windows.Forms.Panel();
            this.panel_Args = new System.Windows.Forms.Panel();
            this.Panel_ImageCode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Pic_ImageCode)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabPage_Rent.SuspendLayout();
            this.panel_Rent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Rent)).BeginInit();
            this.tabPage_Sell.SuspendLayout();
            this.panel_Sell.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Sell)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Selected)).BeginInit();
            this.panel_TabControl.SuspendLayout();
            this.panel_Args.SuspendLayout();
            this.SuspendLayout();
            // 
            // comBox_Users
            // 
            this.comBox_Users.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comBox_Users.FormattingEnabled = true;
            this.comBox_Users.Location = new System.Drawing.Point(68, 35);
            this.comBox_Users.Name = "comBox_Users";
            this.comBox_Users.Size = new System.Drawing.Size(123, 20);
            this.comBox_Users.TabIndex = 16;
            // 
            // Panel_ImageCode
            // 
            this.Panel_ImageCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Panel_ImageCode.Controls.Add(this.label3);
            this.Panel_ImageCode.Controls.Add(this.Pic_ImageCode);
            this.Panel_ImageCode.Controls.Add(this.But_Submit);
            this.Panel_ImageCode.Controls.Add(this.Txt_ImageCode);
            this.Panel_ImageCode.Location = new System.Drawing.Point(257, 34);
            this.Panel_ImageCode.Name = "Panel_ImageCode";
            this.Panel_ImageCode.Size = new System.Drawing.Size(357, 55);
            this.Panel_ImageCode.TabIndex = 15;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.Crimson;
            this.label3.Location = new System.Drawing.Point(3, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(113, 12);
            this.label3.TabIndex = 11;
            this.label3.Text = "请输入登陆验证码：";
            // 
            // Pic_ImageCode
            // 
            this.Pic_ImageCode.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Pic_ImageCode.Location = new System.Drawing.Point(119, 3);
            this.Pic_ImageCode.Name = "Pic_ImageCode";
            this.Pic_ImageCode.Size = new System.Drawing.Size(141, 45);
            this.Pic_ImageCode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.Pic_ImageCode.TabIndex = 6;
            this.Pic_ImageCode.TabStop = false;
            // 
            // But_Submit
            // 
            this.But_Submit.BackColor = System.Drawing.Color.FromArgb(0, 240, 240, 240);
            this.But_Submit.DefaultScheme = true;
            this.But_Submit.DialogResult = System.Windows.Forms.DialogResult.None;
            this.But_Submit.Hint = "";
            this.But_Submit.Location = new System.Drawing.Point(266, 25);
            this.But_Submit.Name = "But_Submit";
            this.But_Submit.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.But_Submit.Size = new System.Drawing.Size(87, 23);
            this.But_Submit.TabIndex = 9;
            this.But_Submit.Text = "提交";
            this.But_Submit.UseVisualStyleBackColor = true;
            this.But_Submit.Click += new System.EventHandler(this.But_Submit_Click);
            // 
            // Txt_ImageCode
            // 
            this.Txt_ImageCode.Location = new System.Drawing.Point(266, 3);
            this.Txt_ImageCode.MaxLength = 10;
            this.Txt_ImageCode.Name = "Txt_ImageCode";
            this.Txt_ImageCode.Size = new System.Drawing.Size(87, 21);
            this.Txt_ImageCode.TabIndex = 8;
            // 
            // but_Selected
            // 
            this.but_Selected.BackColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
            this.but_Selected.DefaultScheme = true;
            this.but_Selected.DialogResult = System.Windows.Forms.DialogResult.None;
            this.but_Selected.Hint = "";
            this.but_Selected.Location = new System.Drawing.Point(377, 100);
            this.but_Selected.Name = "but_Selected";
            this.but_Selected.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.but_Selected.Size = new System.Drawing.Size(47, 23);
            this.but_Selected.TabIndex = 12;
            this.but_Selected.Text = "确定";
            this.but_Selected.UseVisualStyleBackColor = true;
            this.but_Selected.Click += new System.EventHandler(this.but_Selected_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(3, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 12);
            this.label1.TabIndex = 12;
            this.label1.Text = "选择账号:";
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage_Sell);
            this.tabControl.Controls.Add(this.tabPage_Rent);
            this.tabControl.Location = new System.Drawing.Point(4, 5);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(614, 478);
            this.tabControl.TabIndex = 17;
            // 
            // tabPage_Rent
            // 
            this.tabPage_Rent.BackColor = System.Drawing.Color.White;
            this.tabPage_Rent.Controls.Add(this.panel_Rent);
            this.tabPage_Rent.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Rent.Name = "tabPage_Rent";
            this.tabPage_Rent.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_Rent.Size = new System.Drawing.Size(606, 452);
            this.tabPage_Rent.TabIndex = 0;
            this.tabPage_Rent.Text = "出租房源";
            // 
            // panel_Rent
            // 
            this.panel_Rent.Controls.Add(this.label4);
            this.panel_Rent.Controls.Add(this.txtBox_RentKeyword);
            this.panel_Rent.Controls.Add(this.but_Rent_SelectAll);
            this.panel_Rent.Controls.Add(this.dgv_Rent);
            this.panel_Rent.Controls.Add(this.but_Rent_SelectAllCancel);
            this.panel_Rent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Rent.Location = new System.Drawing.Point(3, 3);
            this.panel_Rent.Name = "panel_Rent";
            this.panel_Rent.Size = new System.Drawing.Size(600, 446);
            this.panel_Rent.TabIndex = 21;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(167, 10);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(35, 12);
            this.label4.TabIndex = 23;
            this.label4.Text = "搜索:";
            // 
            // txtBox_RentKeyword
            // 
            this.txtBox_RentKeyword.Location = new System.Drawing.Point(207, 6);
            this.txtBox_RentKeyword.Name = "txtBox_RentKeyword";
            this.txtBox_RentKeyword.Size = new System.Drawing.Size(146, 21);
            this.txtBox_RentKeyword.TabIndex = 21;
            this.txtBox_RentKeyword.TextChanged += new System.EventHandler(this.txtBox_RentKeyword_TextChanged);
            // 
            // but_Rent_SelectAll
            // 
            this.but_Rent_SelectAll.BackColor = System.Drawing.Color.FromArgb(0, 240, 240, 240);
            this.but_Rent_SelectAll.DefaultScheme = true;
            this.but_Rent_SelectAll.DialogResult = System.Windows.Forms.DialogResult.None;
            this.but_Rent_SelectAll.Hint = "";
            this.but_Rent_SelectAll.Location = new System.Drawing.Point(3, 6);
            this.but_Rent_SelectAll.Name = "but_Rent_SelectAll";
            this.but_Rent_SelectAll.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.but_Rent_SelectAll.Size = new System.Drawing.Size(52, 20);
            this.but_Rent_SelectAll.TabIndex = 19;
            this.but_Rent_SelectAll.Text = "全选";
            this.but_Rent_SelectAll.UseVisualStyleBackColor = true;
            this.but_Rent_SelectAll.Click += new System.EventHandler(this.but_Rent_SelectAll_Click);
            // 
            // dgv_Rent
            // 
            this.dgv_Rent.AllowUserToAddRows = false;
            this.dgv_Rent.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv_Rent.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_Rent.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgv_Rent_Col_ChkBox,
            this.dgv_Rent_Col_SubType,
            this.dgv_Rent_Col_Info});
            this.dgv_Rent.Location = new System.Drawing.Point(0, 32);
            this.dgv_Rent.Name = "dgv_Rent";
            this.dgv_Rent.RowHeadersVisible = false;
            this.dgv_Rent.RowTemplate.Height = 23;
            this.dgv_Rent.Size = new System.Drawing.Size(600, 414);
            this.dgv_Rent.TabIndex = 18;
            this.dgv_Rent.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_Rent_CellContentClick);
            // 
            // dgv_Rent_Col_ChkBox
            // 
            this.dgv_Rent_Col_ChkBox.FillWeight = 10F;
            this.dgv_Rent_Col_ChkBox.HeaderText = "";
            this.dgv_Rent_Col_ChkBox.Name = "dgv_Rent_Col_ChkBox";
            this.dgv_Rent_Col_ChkBox.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dgv_Rent_Col_SubType
            // 
            this.dgv_Rent_Col_SubType.FillWeight = 20F;
            this.dgv_Rent_Col_SubType.HeaderText = "用途";
            this.dgv_Rent_Col_SubType.Name = "dgv_Rent_Col_SubType";
            this.dgv_Rent_Col_SubType.ReadOnly = true;
            // 
            // dgv_Rent_Col_Info
            // 
            this.dgv_Rent_Col_Info.HeaderText = "房源信息";
            this.dgv_Rent_Col_Info.Name = "dgv_Rent_Col_Info";
            // 
            // but_Rent_SelectAllCancel
            // 
            this.but_Rent_SelectAllCancel.BackColor = System.Drawing.Color.FromArgb(0, 240, 240, 240);
            this.but_Rent_SelectAllCancel.DefaultScheme = true;
            this.but_Rent_SelectAllCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this.but_Rent_SelectAllCancel.Hint = "";
            this.but_Rent_SelectAllCancel.Location = new System.Drawing.Point(61, 6);
            this.but_Rent_SelectAllCancel.Name = "but_Rent_SelectAllCancel";
            this.but_Rent_SelectAllCancel.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.but_Rent_SelectAllCancel.Size = new System.Drawing.Size(70, 20);
            this.but_Rent_SelectAllCancel.TabIndex = 20;
            this.but_Rent_SelectAllCancel.Text = "全部取消";
            this.but_Rent_SelectAllCancel.UseVisualStyleBackColor = true;
            this.but_Rent_SelectAllCancel.Click += new System.EventHandler(this.but_Rent_SelectAllCancel_Click);
            // 
            // tabPage_Sell
            // 
            this.tabPage_Sell.BackColor = System.Drawing.Color.White;
            this.tabPage_Sell.Controls.Add(this.panel_Sell);
            this.tabPage_Sell.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Sell.Name = "tabPage_Sell";
            this.tabPage_Sell.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_Sell.Size = new System.Drawing.Size(606, 452);
            this.tabPage_Sell.TabIndex = 1;
            this.tabPage_Sell.Text = "出售房源";
            // 
            // panel_Sell
            // 
            this.panel_Sell.Controls.Add(this.label2);
            this.panel_Sell.Controls.Add(this.txtBox_SellKeyword);
            this.panel_Sell.Controls.Add(this.but_Sell_SelectAll);
            this.panel_Sell.Controls.Add(this.dgv_Sell);
            this.panel_Sell.Controls.Add(this.but_Sell_SelectAllCancel);
            this.panel_Sell.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Sell.Location = new System.Drawing.Point(3, 3);
            this.panel_Sell.Name = "panel_Sell";
            this.panel_Sell.Size = new System.Drawing.Size(600, 446);
            this.panel_Sell.TabIndex = 18;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(167, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 12);
            this.label2.TabIndex = 22;
            this.label2.Text = "搜索:";
            // 
            // txtBox_SellKeyword
            // 
            this.txtBox_SellKeyword.Location = new System.Drawing.Point(207, 6);
            this.txtBox_SellKeyword.Name = "txtBox_SellKeyword";
            this.txtBox_SellKeyword.Size = new System.Drawing.Size(146, 21);
            this.txtBox_SellKeyword.TabIndex = 22;
            this.txtBox_SellKeyword.TextChanged += new System.EventHandler(this.txtBox_SellKeyword_TextChanged);
            // 
            // but_Sell_SelectAll
            // 
            this.but_Sell_SelectAll.BackColor = System.Drawing.Color.FromArgb(0, 240, 240, 240);
            this.but_Sell_SelectAll.DefaultScheme = true;
            this.but_Sell_SelectAll.DialogResult = System.Windows.Forms.DialogResult.None;
            this.but_Sell_SelectAll.Hint = "";
            this.but_Sell_SelectAll.Location = new System.Drawing.Point(3, 6);
            this.but_Sell_SelectAll.Name = "but_Sell_SelectAll";
            this.but_Sell_SelectAll.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.but_Sell_SelectAll.Size = new System.Drawing.Size(52, 20);
            this.but_Sell_SelectAll.TabIndex = 18;
            this.but_Sell_SelectAll.Text = "全选";
            this.but_Sell_SelectAll.UseVisualStyleBackColor = true;
            this.but_Sell_SelectAll.Click += new System.EventHandler(this.but_Sell_SelectAll_Click);
            // 
            // dgv_Sell
            // 
            this.dgv_Sell.AllowUserToAddRows = false;
            this.dgv_Sell.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv_Sell.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_Sell.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgv_Sell_Col_ChkBox,
            this.dgv_Sell_Col_SubType,
            this.dgv_Sell_Col_Info});
            this.dgv_Sell.Location = new System.Drawing.Point(0, 32);
            this.dgv_Sell.Name = "dgv_Sell";
            this.dgv_Sell.RowHeadersVisible = false;
            this.dgv_Sell.RowTemplate.Height = 23;
            this.dgv_Sell.Size = new System.Drawing.Size(597, 414);
            this.dgv_Sell.TabIndex = 0;
            this.dgv_Sell.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_Sell_CellContentClick);
            // 
            // dgv_Sell_Col_ChkBox
            // 
            this.dgv_Sell_Col_ChkBox.FillWeight = 10F;
            this.dgv_Sell_Col_ChkBox.HeaderText = "";
            this.dgv_Sell_Col_ChkBox.Name = "dgv_Sell_Col_ChkBox";
            // 
            // dgv_Sell_Col_SubType
            // 
            this.dgv_Sell_Col_SubType.FillWeight = 20F;
            this.dgv_Sell_Col_SubType.HeaderText = "用途";
            this.dgv_Sell_Col_SubType.Name = "dgv_Sell_Col_SubType";
            this.dgv_Sell_Col_SubType.ReadOnly = true;
            // 
            // dgv_Sell_Col_Info
            // 
            this.dgv_Sell_Col_Info.HeaderText = "房源信息";
            this.dgv_Sell_Col_Info.Name = "dgv_Sell_Col_Info";
            this.dgv_Sell_Col_Info.ReadOnly = true;
            this.dgv_Sell_Col_Info.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_Sell_Col_Info.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // but_Sell_SelectAllCancel
            // 
            this.but_Sell_SelectAllCancel.BackColor = System.Drawing.Color.FromArgb(0, 240, 240, 240);
            this.but_Sell_SelectAllCancel.DefaultScheme = true;
            this.but_Sell_SelectAllCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this.but_Sell_SelectAllCancel.Hint = "";
            this.but_Sell_SelectAllCancel.Location = new System.Drawing.Point(61, 6);
            this.but_Sell_SelectAllCancel.Name = "but_Sell_SelectAllCancel";
            this.but_Sell_SelectAllCancel.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.but_Sell_SelectAllCancel.Size = new System.Drawing.Size(70, 20);
            this.but_Sell_SelectAllCancel.TabIndex = 21;
            this.but_Sell_SelectAllCancel.Text = "全部取消";
            this.but_Sell_SelectAllCancel.UseVisualStyleBackColor = true;
            this.but_Sell_SelectAllCancel.Click += new System.EventHandler(this.but_Sell_SelectAllCancel_Click);
            // 
            // but_Import
            // 
            this.but_Import.BackColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
            this.but_Import.DefaultScheme = true;
            this.but_Import.DialogResult = System.Windows.Forms.DialogResult.None;
            this.but_Import.Hint = "";
            this.but_Import.Location = new System.Drawing.Point(427, 100);
            this.but_Import.Name = "but_Import";
            this.but_Import.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.but_Import.Size = new System.Drawing.Size(47, 23);
            this.but_Import.TabIndex = 18;
            this.but_Import.Text = "导入";
            this.but_Import.UseVisualStyleBackColor = true;
            this.but_Import.Click += new System.EventHandler(this.but_Import_Click);
            // 
            // but_Cancel
            // 
            this.but_Cancel.BackColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
            this.but_Cancel.DefaultScheme = true;
            this.but_Cancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this.but_Cancel.Hint = "";
            this.but_Cancel.Location = new System.Drawing.Point(480, 100);
            this.but_Cancel.Name = "but_Cancel";
            this.but_Cancel.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.but_Cancel.Size = new System.Drawing.Size(48, 23);
            this.but_Cancel.TabIndex = 19;
            this.but_Cancel.Text = "取消";
            this.but_Cancel.UseVisualStyleBackColor = true;
            this.but_Cancel.Click += new System.EventHandler(this.but_Cancel_Click);
            // 
            // dgv_Selected
            // 
            this.dgv_Selected.AllowUserToAddRows = false;
            this.dgv_Selected.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv_Selected.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_Selected.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgv_Selected_Col_Id,
            this.dgv_Selected_Col_SubType,
            this.dgv_Selected_Col_Type,
            this.dgv_Selected_Col_Info,
            this.dgv_Selected_Col_Result});
            this.dgv_Selected.Location = new System.Drawing.Point(661, 139);
            this.dgv_Selected.Name = "dgv_Selected";
            this.dgv_Selected.RowHeadersVisible = false;
            this.dgv_Selected.RowTemplate.Height = 23;
            this.dgv_Selected.Size = new System.Drawing.Size(614, 488);
            this.dgv_Selected.TabIndex = 20;
            this.dgv_Selected.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_Selected_CellContentClick);
            // 
            // dgv_Selected_Col_Id
            // 
            this.dgv_Selected_Col_Id.FillWeight = 10F;
            this.dgv_Selected_Col_Id.HeaderText = "dgv_Selected_Col_Id";
            this.dgv_Selected_Col_Id.Name = "dgv_Selected_Col_Id";
            this.dgv_Selected_Col_Id.ReadOnly = true;
            this.dgv_Selected_Col_Id.Visible = false;
            // 
            // dgv_Selected_Col_SubType
            // 
            this.dgv_Selected_Col_SubType.FillWeight = 10F;
            this.dgv_Selected_Col_SubType.HeaderText = "用途";
            this.dgv_Selected_Col_SubType.Name = "dgv_Selected_Col_SubType";
            this.dgv_Selected_Col_SubType.ReadOnly = true;
            // 
            // dgv_Selected_Col_Type
            // 
            this.dgv_Selected_Col_Type.FillWeight = 10F;
            this.dgv_Selected_Col_Type.HeaderText = "类型";
            this.dgv_Selected_Col_Type.Name = "dgv_Selected_Col_Type";
            // 
            // dgv_Selected_Col_Info
            // 
            this.dgv_Selected_Col_Info.FillWeight = 40F;
            this.dgv_Selected_Col_Info.HeaderText = "房源信息";
            this.dgv_Selected_Col_Info.Name = "dgv_Selected_Col_Info";
            this.dgv_Selected_Col_Info.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_Selected_Col_Info.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // dgv_Selected_Col_Result
            // 
            this.dgv_Selected_Col_Result.FillWeight = 10F;
            this.dgv_Selected_Col_Result.HeaderText = "";
            this.dgv_Selected_Col_Result.Name = "dgv_Selected_Col_Result";
            // 
            // but_Close
            // 
            this.but_Close.BackColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
            this.but_Close.DefaultScheme = true;
            this.but_Close.DialogResult = System.Windows.Forms.DialogResult.None;
            this.but_Close.Hint = "";
            this.but_Close.Location = new System.Drawing.Point(534, 100);
            this.but_Close.Name = "but_Close";
            this.but_Close.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.but_Close.Size = new System.Drawing.Size(47, 23);
            this.but_Close.TabIndex = 21;
            this.but_Close.Text = "关闭";
            this.but_Close.UseVisualStyleBackColor = true;
            this.but_Close.Click += new System.EventHandler(this.but_Close_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(3, 10);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(59, 12);
            this.label5.TabIndex = 22;
            this.label5.Text = "选择网站:";
            // 
            // comBox_Websites
            // 
            this.comBox_Websites.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comBox_Websites.FormattingEnabled = true;
            this.comBox_Websites.Location = new System.Drawing.Point(68, 6);
            this.comBox_Websites.Name = "comBox_Websites";
            this.comBox_Websites.Size = new System.Drawing.Size(123, 20);
            this.comBox_Websites.TabIndex = 23;
            this.comBox_Websites.SelectedIndexChanged += new System.EventHandler(this.comBox_Websites_SelectedIndexChanged);
            // 
            // Lab_Msg
            // 
            this.Lab_Msg.AutoSize = true;
            this.Lab_Msg.ForeColor = System.Drawing.Color.Crimson;
            this.Lab_Msg.Location = new System.Drawing.Point(20, 9);
            this.Lab_Msg.Name = "Lab_Msg";
            this.Lab_Msg.Size = new System.Drawing.Size(47, 12);
            this.Lab_Msg.TabIndex = 24;
            this.Lab_Msg.Text = "Lab_Msg";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Location = new System.Drawing.Point(3, 72);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(59, 12);
            this.label6.TabIndex = 25;
            this.label6.Text = "选择用途:";
            // 
            // checkBox_House
            // 
            this.checkBox_House.AutoSize = true;
            this.checkBox_House.Location = new System.Drawing.Point(68, 71);
            this.checkBox_House.Name = "checkBox_House";
            this.checkBox_House.Size = new System.Drawing.Size(48, 16);
            this.checkBox_House.TabIndex = 26;
            this.checkBox_House.Text = "住宅";
            this.checkBox_House.UseVisualStyleBackColor = true;
            // 
            // checkBox_Shop
            // 
            this.checkBox_Shop.AutoSize = true;
            this.checkBox_Shop.Location = new System.Drawing.Point(122, 71);
            this.checkBox_Shop.Name = "checkBox_Shop";
            this.checkBox_Shop.Size = new System.Drawing.Size(48, 16);
            this.checkBox_Shop.TabIndex = 27;
            this.checkBox_Shop.Text = "商铺";
            this.checkBox_Shop.UseVisualStyleBackColor = true;
            // 
            // checkBox_Office
            // 
            this.checkBox_Office.AutoSize = true;
            this.checkBox_Office.Location = new System.Drawing.Point(177, 71);
            this.checkBox_Office.Name = "checkBox_Office";
            this.checkBox_Office.Size = new System.Drawing.Size(60, 16);
            this.checkBox_Office.TabIndex = 28;
            this.checkBox_Office.Text = "写字楼";
            this.checkBox_Office.UseVisualStyleBackColor = true;
            // 
            // panel_TabControl
            // 
            this.panel_TabControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel_TabControl.Controls.Add(this.tabControl);
            this.panel_TabControl.Location = new System.Drawing.Point(10, 139);
            this.panel_TabControl.Name = "panel_TabControl";
            this.panel_TabControl.Size = new System.Drawing.Size(621, 488);
            this.panel_TabControl.TabIndex = 29;
            // 
            // panel_Args
            // 
            this.panel_Args.Controls.Add(this.label5);
            this.panel_Args.Controls.Add(this.comBox_Users);
            this.panel_Args.Controls.Add(this.checkBox_Office);
            this.panel_Args.Controls.Add(this.label1);
            this.panel_Args.Controls.Add(this.checkBox_Shop);
            this.panel_Args.Controls.Add(this.comBox_Websites);
            this.panel_Args.Controls.Add(this.checkBox_House);
            this.panel_Args.Controls.Add(this.label6);
            this.panel_Args.Location = new System.Drawing.Point(17, 32);
            this.panel_Args.Name = "panel_Args";
            this.panel_Args.Size = new System.Drawing.Size(238, 91);
            this.panel_Args.TabIndex = 30;
            // 
            // WebInfoImportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(642, 640);
            this.Controls.Add(this.panel_Args);
            this.Controls.Add(this.panel_TabControl);
            this.Controls.Add(this.Lab_Msg);
            this.Controls.Add(this.but_Close);
            this.Controls.Add(this.dgv_Selected);
            this.Controls.Add(this.but_Cancel);
            this.Controls.Add(this.but_Import);
            this.Controls.Add(this.but_Selected);
            this.Controls.Add(this.Panel_ImageCode);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "WebInfoImportForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "导入网络房源";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WebInfoImportForm_FormClosing);
            this.Panel_ImageCode.ResumeLayout(false);
            this.Panel_ImageCode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Pic_ImageCode)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabPage_Rent.ResumeLayout(false);
            this.panel_Rent.ResumeLayout(false);
            this.panel_Rent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Rent)).EndInit();
            this.tabPage_Sell.ResumeLayout(false);
            this.panel_Sell.ResumeLayout(false);
            this.panel_Sell.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Sell)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Selected)).EndInit();
            this.panel_TabControl.ResumeLayout(false);
            this.panel_Args.ResumeLayout(false);
            this.panel_Args.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ComboBox comBox_Users;
        private System.Windows.Forms.Panel Panel_ImageCode;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox Pic_ImageCode;
        private Gipmis.Client.Controls.ButtonXP But_Submit;
        private System.Windows.Forms.TextBox Txt_ImageCode;
        private Gipmis.Client.Controls.ButtonXP but_Selected;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPage_Rent;
        private System.Windows.Forms.DataGridView dgv_Rent;
        private System.Windows.Forms.TabPage tabPage_Sell;
        private System.Windows.Forms.DataGridView dgv_Sell;
        private Gipmis.Client.Controls.ButtonXP but_Rent_SelectAll;
        private Gipmis.Client.Controls.ButtonXP but_Sell_SelectAll;
        private Gipmis.Client.Controls.ButtonXP but_Rent_SelectAllCancel;
        private Gipmis.Client.Controls.ButtonXP but_Sell_SelectAllCancel;
        private System.Windows.Forms.Panel panel_Rent;
        private System.Windows.Forms.Panel panel_Sell;
        private Gipmis.Client.Controls.ButtonXP but_Import;
        private Gipmis.Client.Controls.ButtonXP but_Cancel;
        private System.Windows.Forms.DataGridView dgv_Selected;
        private Gipmis.Client.Controls.ButtonXP but_Close;
        private System.Windows.Forms.TextBox txtBox_RentKeyword;
        private System.Windows.Forms.TextBox txtBox_SellKeyword;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox comBox_Websites;
        private System.Windows.Forms.Label Lab_Msg;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dgv_Rent_Col_ChkBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgv_Rent_Col_SubType;
        private System.Windows.Forms.DataGridViewLinkColumn dgv_Rent_Col_Info;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgv_Selected_Col_Id;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgv_Selected_Col_SubType;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgv_Selected_Col_Type;
        private System.Windows.Forms.DataGridViewLinkColumn dgv_Selected_Col_Info;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgv_Selected_Col_Result;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dgv_Sell_Col_ChkBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgv_Sell_Col_SubType;
        private System.Windows.Forms.DataGridViewLinkColumn dgv_Sell_Col_Info;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox checkBox_House;
        private System.Windows.Forms.CheckBox checkBox_Shop;
        private System.Windows.Forms.CheckBox checkBox_Office;
        private System.Windows.Forms.Panel panel_TabControl;
        private System.Windows.Forms.Panel panel_Args;
    }
}
