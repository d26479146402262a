using System.Drawing;
using System.Windows.Forms;
using Gipmis.Client.Controls;
namespace HouseClient.WebInfoExtracter.UI
{
    partial class PersonalHouseRemindCfgForm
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
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PersonalHouseRemindCfgForm));
            this.groupBox_BaseSet1 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.enableNotifyCheckBox = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.closeRemindRadioButton = new System.Windows.Forms.RadioButton();
            this.enalbeRemindRadioButton = new System.Windows.Forms.RadioButton();
            this.groupBox_Website = new System.Windows.Forms.GroupBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.Dgv_Website_House = new System.Windows.Forms.DataGridView();
            this.Col_House_WebsiteSub = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Col_House_Rent = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_House_Sell = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_House_ToHire = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_House_ToBuy = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_House_AllSelected = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_House_WebsiteSubKey = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.Dgv_Website_Shop = new System.Windows.Forms.DataGridView();
            this.Col_Shop_WebsiteSub = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Col_Shop_Rent = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_Shop_Sell = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_Shop_ToHire = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_Shop_ToBuy = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_Shop_AllSelected = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_Shop_WebsiteSubKey = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.Dgv_Website_Office = new System.Windows.Forms.DataGridView();
            this.Col_Office_WebsiteSub = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Col_Office_Rent = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_Office_Sell = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_Office_ToHire = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_Office_ToBuy = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_Office_AllSelected = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Col_Office_WebsiteSubKey = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.groupBox_Keyword = new System.Windows.Forms.GroupBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.lab_KeywordMsg = new System.Windows.Forms.Label();
            this.keywordPanel = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonXP2 = new Gipmis.Client.Controls.ButtonXP();
            this.buttonXP1 = new Gipmis.Client.Controls.ButtonXP();
            this.resetButton = new Gipmis.Client.Controls.ButtonXP();
            this.txtDays = new Gipmis.Client.Controls.NumericTextBox();
            this.cbTimes = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox_BaseSet2 = new System.Windows.Forms.GroupBox();
            this.panel_WithInTime = new System.Windows.Forms.Panel();
            this.radioBut_WithInTimeOfHour = new System.Windows.Forms.RadioButton();
            this.radioBut_WithInTimeOfDay = new System.Windows.Forms.RadioButton();
            this.panel_Main = new System.Windows.Forms.Panel();
            this.label_Space = new System.Windows.Forms.Label();
            this.groupBox_WymcComm = new System.Windows.Forms.GroupBox();
            this.panel_GroupBox_Wymc = new System.Windows.Forms.Panel();
            this.panel_Comm = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBox_CommSelectAll = new System.Windows.Forms.CheckBox();
            this.checkedListBox_Comm = new System.Windows.Forms.CheckedListBox();
            this.panel_Wymc = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.checkBox_WymSelectAll = new System.Windows.Forms.CheckBox();
            this.checkedListBox_Wymc = new System.Windows.Forms.CheckedListBox();
            this.listBox_SelectedWymcComm = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.linkLabel_BaseSet = new System.Windows.Forms.LinkLabel();
            this.linkLabel_WebsiteSet = new System.Windows.Forms.LinkLabel();
            this.linkLabel_AreaSet = new System.Windows.Forms.LinkLabel();
            this.linkLabel_KeywordSet = new System.Windows.Forms.LinkLabel();
            this.radioButton_ExtByArea = new System.Windows.Forms.RadioButton();
            this.radioButton_ExtByKeyword = new System.Windows.Forms.RadioButton();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.radioButton_PerhouseSV = new System.Windows.Forms.RadioButton();
            this.radioButton_PerhouseCV = new System.Windows.Forms.RadioButton();
            this.label13 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel_PerhouseCV = new System.Windows.Forms.Panel();
            this.panel_client_config_info = new System.Windows.Forms.Panel();
            this.panel_client_config_menu = new System.Windows.Forms.Panel();
            this.groupBox_BaseSet1.SuspendLayout();
            this.groupBox_Website.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Dgv_Website_House)).BeginInit();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Dgv_Website_Shop)).BeginInit();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Dgv_Website_Office)).BeginInit();
            this.groupBox_Keyword.SuspendLayout();
            this.groupBox_BaseSet2.SuspendLayout();
            this.panel_WithInTime.SuspendLayout();
            this.panel_Main.SuspendLayout();
            this.groupBox_WymcComm.SuspendLayout();
            this.panel_GroupBox_Wymc.SuspendLayout();
            this.panel_Comm.SuspendLayout();
            this.panel_Wymc.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel_PerhouseCV.SuspendLayout();
            this.panel_client_config_info.SuspendLayout();
            this.panel_client_config_menu.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_BaseSet1
            // 
            this.groupBox_BaseSet1.Controls.Add(this.label6);
            this.groupBox_BaseSet1.Controls.Add(this.label5);
            this.groupBox_BaseSet1.Controls.Add(this.enableNotifyCheckBox);
            this.groupBox_BaseSet1.Controls.Add(this.label1);
            this.groupBox_BaseSet1.Controls.Add(this.closeRemindRadioButton);
            this.groupBox_BaseSet1.Controls.Add(this.enalbeRemindRadioButton);
            this.groupBox_BaseSet1.Location = new System.Drawing.Point(7, 10);
            this.groupBox_BaseSet1.Name = "groupBox_BaseSet1";
            this.groupBox_BaseSet1.Size = new System.Drawing.Size(469, 48);
            this.groupBox_BaseSet1.TabIndex = 0;
            this.groupBox_BaseSet1.TabStop = false;
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(305, 20);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(11, 12);
            this.label6.TabIndex = 5;
            this.label6.Text = ")";
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(152, 20);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(11, 12);
            this.label5.TabIndex = 4;
            this.label5.Text = "(";
            // 
            // enableNotifyCheckBox
            // 
            this.enableNotifyCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.enableNotifyCheckBox.AutoSize = true;
            this.enableNotifyCheckBox.Enabled = false;
            this.enableNotifyCheckBox.Location = new System.Drawing.Point(164, 18);
            this.enableNotifyCheckBox.Name = "enableNotifyCheckBox";
            this.enableNotifyCheckBox.Size = new System.Drawing.Size(144, 16);
            this.enableNotifyCheckBox.TabIndex = 3;
            this.enableNotifyCheckBox.Text = "在桌面右下角弹出通知";
            this.toolTip1.SetToolTip(this.enableNotifyCheckBox, "当有新的房源时，会在屏幕的右下角弹出提示窗。");
            this.enableNotifyCheckBox.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "个人房源采集：";
            // 
            // closeRemindRadioButton
            // 
            this.closeRemindRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.closeRemindRadioButton.AutoSize = true;
            this.closeRemindRadioButton.Checked = true;
            this.closeRemindRadioButton.Location = new System.Drawing.Point(332, 17);
            this.closeRemindRadioButton.Name = "closeRemindRadioButton";
            this.closeRemindRadioButton.Size = new System.Drawing.Size(47, 16);
            this.closeRemindRadioButton.TabIndex = 1;
            this.closeRemindRadioButton.TabStop = true;
            this.closeRemindRadioButton.Text = "关闭";
            this.closeRemindRadioButton.UseVisualStyleBackColor = true;
            this.closeRemindRadioButton.CheckedChanged += new System.EventHandler(this.closeRemindRadioButton_CheckedChanged);
            // 
            // enalbeRemindRadioButton
            // 
            this.enalbeRemindRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.enalbeRemindRadioButton.AutoSize = true;
            this.enalbeRemindRadioButton.Location = new System.Drawing.Point(108, 18);
            this.enalbeRemindRadioButton.Name = "enalbeRemindRadioButton";
            this.enalbeRemindRadioButton.Size = new System.Drawing.Size(47, 16);
            this.enalbeRemindRadioButton.TabIndex = 0;
            this.enalbeRemindRadioButton.Text = "开启";
            this.enalbeRemindRadioButton.UseVisualStyleBackColor = true;
            // 
            // groupBox_Website
            // 
            this.groupBox_Website.Controls.Add(this.tabControl);
            this.groupBox_Website.Controls.Add(this.linkLabel2);
            this.groupBox_Website.Location = new System.Drawing.Point(3, 69);
            this.groupBox_Website.Name = "groupBox_Website";
            this.groupBox_Website.Size = new System.Drawing.Size(469, 279);
            this.groupBox_Website.TabIndex = 1;
            this.groupBox_Website.TabStop = false;
            this.groupBox_Website.Tag = "";
            this.groupBox_Website.Text = "网站选择";
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage1);
            this.tabControl.Controls.Add(this.tabPage2);
            this.tabControl.Controls.Add(this.tabPage3);
            this.tabControl.Location = new System.Drawing.Point(11, 20);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(394, 253);
            this.tabControl.TabIndex = 12;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.Dgv_Website_House);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(386, 227);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "住宅";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // Dgv_Website_House
            // 
            this.Dgv_Website_House.AllowUserToAddRows = false;
            this.Dgv_Website_House.AllowUserToResizeColumns = false;
            this.Dgv_Website_House.AllowUserToResizeRows = false;
            this.Dgv_Website_House.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Dgv_Website_House.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Dgv_Website_House.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Col_House_WebsiteSub,
            this.Col_House_Rent,
            this.Col_House_Sell,
            this.Col_House_ToHire,
            this.Col_House_ToBuy,
            this.Col_House_AllSelected,
            this.Col_House_WebsiteSubKey});
            this.Dgv_Website_House.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Dgv_Website_House.Location = new System.Drawing.Point(3, 3);
            this.Dgv_Website_House.Name = "Dgv_Website_House";
            this.Dgv_Website_House.RowHeadersVisible = false;
            this.Dgv_Website_House.RowTemplate.Height = 23;
            this.Dgv_Website_House.Size = new System.Drawing.Size(380, 221);
            this.Dgv_Website_House.TabIndex = 11;
            // 
            // Col_House_WebsiteSub
            // 
            this.Col_House_WebsiteSub.HeaderText = "网站";
            this.Col_House_WebsiteSub.Name = "Col_House_WebsiteSub";
            this.Col_House_WebsiteSub.ReadOnly = true;
            this.Col_House_WebsiteSub.Width = 110;
            // 
            // Col_House_Rent
            // 
            this.Col_House_Rent.HeaderText = "出租";
            this.Col_House_Rent.Name = "Col_House_Rent";
            this.Col_House_Rent.Width = 40;
            // 
            // Col_House_Sell
            // 
            this.Col_House_Sell.HeaderText = "出售";
            this.Col_House_Sell.Name = "Col_House_Sell";
            this.Col_House_Sell.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Col_House_Sell.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Col_House_Sell.Width = 40;
            // 
            // Col_House_ToHire
            // 
            this.Col_House_ToHire.HeaderText = "求租";
            this.Col_House_ToHire.Name = "Col_House_ToHire";
            this.Col_House_ToHire.Width = 40;
            // 
            // Col_House_ToBuy
            // 
            this.Col_House_ToBuy.HeaderText = "求购";
            this.Col_House_ToBuy.Name = "Col_House_ToBuy";
            this.Col_House_ToBuy.Width = 40;
            // 
            // Col_House_AllSelected
            // 
            this.Col_House_AllSelected.HeaderText = "(全选)";
            this.Col_House_AllSelected.Name = "Col_House_AllSelected";
            this.Col_House_AllSelected.Width = 50;
            // 
            // Col_House_WebsiteSubKey
            // 
            this.Col_House_WebsiteSubKey.HeaderText = "Col_WebsiteSubKey";
            this.Col_House_WebsiteSubKey.Name = "Col_House_WebsiteSubKey";
            this.Col_House_WebsiteSubKey.ReadOnly = true;
            this.Col_House_WebsiteSubKey.Visible = false;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.Dgv_Website_Shop);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(386, 227);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "商铺";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // Dgv_Website_Shop
            // 
            this.Dgv_Website_Shop.AllowUserToAddRows = false;
            this.Dgv_Website_Shop.AllowUserToResizeColumns = false;
            this.Dgv_Website_Shop.AllowUserToResizeRows = false;
            this.Dgv_Website_Shop.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Dgv_Website_Shop.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Dgv_Website_Shop.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Col_Shop_WebsiteSub,
            this.Col_Shop_Rent,
            this.Col_Shop_Sell,
            this.Col_Shop_ToHire,
            this.Col_Shop_ToBuy,
            this.Col_Shop_AllSelected,
            this.Col_Shop_WebsiteSubKey});
            this.Dgv_Website_Shop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Dgv_Website_Shop.Location = new System.Drawing.Point(3, 3);
            this.Dgv_Website_Shop.Name = "Dgv_Website_Shop";
            this.Dgv_Website_Shop.RowHeadersVisible = false;
            this.Dgv_Website_Shop.RowTemplate.Height = 23;
            this.Dgv_Website_Shop.Size = new System.Drawing.Size(380, 221);
            this.Dgv_Website_Shop.TabIndex = 12;
            // 
            // Col_Shop_WebsiteSub
            // 
            this.Col_Shop_WebsiteSub.HeaderText = "网站";
            this.Col_Shop_WebsiteSub.Name = "Col_Shop_WebsiteSub";
            this.Col_Shop_WebsiteSub.ReadOnly = true;
            this.Col_Shop_WebsiteSub.Width = 110;
            // 
            // Col_Shop_Rent
            // 
            this.Col_Shop_Rent.HeaderText = "出租";
            this.Col_Shop_Rent.Name = "Col_Shop_Rent";
            this.Col_Shop_Rent.Width = 40;
            // 
            // Col_Shop_Sell
            // 
            this.Col_Shop_Sell.HeaderText = "出售";
            this.Col_Shop_Sell.Name = "Col_Shop_Sell";
            this.Col_Shop_Sell.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Col_Shop_Sell.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Col_Shop_Sell.Width = 40;
            // 
            // Col_Shop_ToHire
            // 
            this.Col_Shop_ToHire.HeaderText = "求租";
            this.Col_Shop_ToHire.Name = "Col_Shop_ToHire";
            this.Col_Shop_ToHire.Width = 40;
            // 
            // Col_Shop_ToBuy
            // 
            this.Col_Shop_ToBuy.HeaderText = "求购";
            this.Col_Shop_ToBuy.Name = "Col_Shop_ToBuy";
            this.Col_Shop_ToBuy.Width = 40;
            // 
            // Col_Shop_AllSelected
            // 
            this.Col_Shop_AllSelected.HeaderText = "(全选)";
            this.Col_Shop_AllSelected.Name = "Col_Shop_AllSelected";
            this.Col_Shop_AllSelected.Width = 50;
            // 
            // Col_Shop_WebsiteSubKey
            // 
            this.Col_Shop_WebsiteSubKey.HeaderText = "Col_WebsiteSubKey";
            this.Col_Shop_WebsiteSubKey.Name = "Col_Shop_WebsiteSubKey";
            this.Col_Shop_WebsiteSubKey.ReadOnly = true;
            this.Col_Shop_WebsiteSubKey.Visible = false;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.Dgv_Website_Office);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(386, 227);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "写字楼";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // Dgv_Website_Office
            // 
            this.Dgv_Website_Office.AllowUserToAddRows = false;
            this.Dgv_Website_Office.AllowUserToResizeColumns = false;
            this.Dgv_Website_Office.AllowUserToResizeRows = false;
            this.Dgv_Website_Office.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Dgv_Website_Office.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Dgv_Website_Office.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Col_Office_WebsiteSub,
            this.Col_Office_Rent,
            this.Col_Office_Sell,
            this.Col_Office_ToHire,
            this.Col_Office_ToBuy,
            this.Col_Office_AllSelected,
            this.Col_Office_WebsiteSubKey});
            this.Dgv_Website_Office.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Dgv_Website_Office.Location = new System.Drawing.Point(3, 3);
            this.Dgv_Website_Office.Name = "Dgv_Website_Office";
            this.Dgv_Website_Office.RowHeadersVisible = false;
            this.Dgv_Website_Office.RowTemplate.Height = 23;
            this.Dgv_Website_Office.Size = new System.Drawing.Size(380, 221);
            this.Dgv_Website_Office.TabIndex = 12;
            // 
            // Col_Office_WebsiteSub
            // 
            this.Col_Office_WebsiteSub.HeaderText = "网站";
            this.Col_Office_WebsiteSub.Name = "Col_Office_WebsiteSub";
            this.Col_Office_WebsiteSub.ReadOnly = true;
            this.Col_Office_WebsiteSub.Width = 110;
            // 
            // Col_Office_Rent
            // 
            this.Col_Office_Rent.HeaderText = "出租";
            this.Col_Office_Rent.Name = "Col_Office_Rent";
            this.Col_Office_Rent.Width = 40;
            // 
            // Col_Office_Sell
            // 
            this.Col_Office_Sell.HeaderText = "出售";
            this.Col_Office_Sell.Name = "Col_Office_Sell";
            this.Col_Office_Sell.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Col_Office_Sell.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Col_Office_Sell.Width = 40;
            // 
            // Col_Office_ToHire
            // 
            this.Col_Office_ToHire.HeaderText = "求租";
            this.Col_Office_ToHire.Name = "Col_Office_ToHire";
            this.Col_Office_ToHire.Width = 40;
            // 
            // Col_Office_ToBuy
            // 
            this.Col_Office_ToBuy.HeaderText = "求购";
            this.Col_Office_ToBuy.Name = "Col_Office_ToBuy";
            this.Col_Office_ToBuy.Width = 40;
            // 
            // Col_Office_AllSelected
            // 
            this.Col_Office_AllSelected.HeaderText = "(全选)";
            this.Col_Office_AllSelected.Name = "Col_Office_AllSelected";
            this.Col_Office_AllSelected.Width = 50;
            // 
            // Col_Office_WebsiteSubKey
            // 
            this.Col_Office_WebsiteSubKey.HeaderText = "Col_WebsiteSubKey";
            this.Col_Office_WebsiteSubKey.Name = "Col_Office_WebsiteSubKey";
            this.Col_Office_WebsiteSubKey.ReadOnly = true;
            this.Col_Office_WebsiteSubKey.Visible = false;
            // 
            // linkLabel2
            // 
            this.linkLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.Location = new System.Drawing.Point(411, 16);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new System.Drawing.Size(53, 12);
            this.linkLabel2.TabIndex = 9;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "更多网站";
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // groupBox_Keyword
            // 
            this.groupBox_Keyword.Controls.Add(this.linkLabel1);
            this.groupBox_Keyword.Controls.Add(this.lab_KeywordMsg);
            this.groupBox_Keyword.Controls.Add(this.keywordPanel);
            this.groupBox_Keyword.Location = new System.Drawing.Point(3, 871);
            this.groupBox_Keyword.Name = "groupBox_Keyword";
            this.groupBox_Keyword.Size = new System.Drawing.Size(466, 160);
            this.groupBox_Keyword.TabIndex = 5;
            this.groupBox_Keyword.TabStop = false;
            this.groupBox_Keyword.Text = "关键字设置";
            // 
            // linkLabel1
            // 
            this.linkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(397, 16);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(65, 12);
            this.linkLabel1.TabIndex = 2;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "增加关键字";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // lab_KeywordMsg
            // 
            this.lab_KeywordMsg.Location = new System.Drawing.Point(8, 15);
            this.lab_KeywordMsg.Name = "lab_KeywordMsg";
            this.lab_KeywordMsg.Size = new System.Drawing.Size(343, 28);
            this.lab_KeywordMsg.TabIndex = 1;
            this.lab_KeywordMsg.Text = "您可以设置 地址、小区名称 等关键字，房客通只会帮您过滤附合关键字的房源，减少了大量对您无用的信息。";
            // 
            // keywordPanel
            // 
            this.keywordPanel.AutoScroll = true;
            this.keywordPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.keywordPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.keywordPanel.Location = new System.Drawing.Point(3, 46);
            this.keywordPanel.Name = "keywordPanel";
            this.keywordPanel.Size = new System.Drawing.Size(460, 111);
            this.keywordPanel.TabIndex = 0;
            // 
            // buttonXP2
            // 
            this.buttonXP2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonXP2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(240)))), ((int)(((byte)(248)))), ((int)(((byte)(255)))));
            this.buttonXP2.DefaultScheme = true;
            this.buttonXP2.DialogResult = System.Windows.Forms.DialogResult.None;
            this.buttonXP2.Hint = "";
            this.buttonXP2.Location = new System.Drawing.Point(735, 595);
            this.buttonXP2.Name = "buttonXP2";
            this.buttonXP2.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Green;
            this.buttonXP2.Size = new System.Drawing.Size(63, 25);
            this.buttonXP2.TabIndex = 7;
            this.buttonXP2.Text = "取消";
            this.buttonXP2.UseVisualStyleBackColor = false;
            this.buttonXP2.Click += new System.EventHandler(this.button2_Click);
            // 
            // buttonXP1
            // 
            this.buttonXP1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonXP1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(240)))), ((int)(((byte)(248)))), ((int)(((byte)(255)))));
            this.buttonXP1.DefaultScheme = true;
            this.buttonXP1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.buttonXP1.Hint = "";
            this.buttonXP1.Location = new System.Drawing.Point(666, 595);
            this.buttonXP1.Name = "buttonXP1";
            this.buttonXP1.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Green;
            this.buttonXP1.Size = new System.Drawing.Size(63, 25);
            this.buttonXP1.TabIndex = 6;
            this.buttonXP1.Text = "确定";
            this.buttonXP1.UseVisualStyleBackColor = false;
            this.buttonXP1.Click += new System.EventHandler(this.button1_Click);
            // 
            // resetButton
            // 
            this.resetButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.resetButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(240)))), ((int)(((byte)(248)))), ((int)(((byte)(255)))));
            this.resetButton.DefaultScheme = true;
            this.resetButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.resetButton.Hint = "";
            this.resetButton.Location = new System.Drawing.Point(5, 462);
            this.resetButton.Name = "resetButton";
            this.resetButton.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Green;
            this.resetButton.Size = new System.Drawing.Size(115, 25);
            this.resetButton.TabIndex = 9;
            this.resetButton.Text = "恢复初始设置";
            this.resetButton.UseVisualStyleBackColor = false;
            this.resetButton.Click += new System.EventHandler(this.resetButton_Click);
            // 
            // txtDays
            // 
            this.txtDays.FloatCount = 2;
            this.txtDays.Location = new System.Drawing.Point(10, 2);
            this.txtDays.MaxLength = 3;
            this.txtDays.Name = "txtDays";
            this.txtDays.Size = new System.Drawing.Size(32, 21);
            this.txtDays.TabIndex = 15;
            // 
            // cbTimes
            // 
            this.cbTimes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTimes.FormattingEnabled = true;
            this.cbTimes.Items.AddRange(new object[] {
            "自定义",
            "3天内",
            "一周内",
            "半个月内",
            "一个月内"});
            this.cbTimes.Location = new System.Drawing.Point(173, 18);
            this.cbTimes.Name = "cbTimes";
            this.cbTimes.Size = new System.Drawing.Size(78, 20);
            this.cbTimes.TabIndex = 14;
            this.cbTimes.SelectedIndexChanged += new System.EventHandler(this.cbTimes_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(8, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(161, 12);
            this.label4.TabIndex = 13;
            this.label4.Text = "设置抓取房源发布时间范围：";
            // 
            // groupBox_BaseSet2
            // 
            this.groupBox_BaseSet2.Controls.Add(this.panel_WithInTime);
            this.groupBox_BaseSet2.Controls.Add(this.label4);
            this.groupBox_BaseSet2.Controls.Add(this.cbTimes);
            this.groupBox_BaseSet2.Location = new System.Drawing.Point(3, 3);
            this.groupBox_BaseSet2.Name = "groupBox_BaseSet2";
            this.groupBox_BaseSet2.Size = new System.Drawing.Size(469, 51);
            this.groupBox_BaseSet2.TabIndex = 10;
            this.groupBox_BaseSet2.TabStop = false;
            // 
            // panel_WithInTime
            // 
            this.panel_WithInTime.Controls.Add(this.radioBut_WithInTimeOfHour);
            this.panel_WithInTime.Controls.Add(this.radioBut_WithInTimeOfDay);
            this.panel_WithInTime.Controls.Add(this.txtDays);
            this.panel_WithInTime.Location = new System.Drawing.Point(257, 15);
            this.panel_WithInTime.Name = "panel_WithInTime";
            this.panel_WithInTime.Size = new System.Drawing.Size(165, 28);
            this.panel_WithInTime.TabIndex = 16;
            // 
            // radioBut_WithInTimeOfHour
            // 
            this.radioBut_WithInTimeOfHour.AutoSize = true;
            this.radioBut_WithInTimeOfHour.Location = new System.Drawing.Point(84, 4);
            this.radioBut_WithInTimeOfHour.Name = "radioBut_WithInTimeOfHour";
            this.radioBut_WithInTimeOfHour.Size = new System.Drawing.Size(47, 16);
            this.radioBut_WithInTimeOfHour.TabIndex = 17;
            this.radioBut_WithInTimeOfHour.TabStop = true;
            this.radioBut_WithInTimeOfHour.Text = "小时";
            this.radioBut_WithInTimeOfHour.UseVisualStyleBackColor = true;
            // 
            // radioBut_WithInTimeOfDay
            // 
            this.radioBut_WithInTimeOfDay.AutoSize = true;
            this.radioBut_WithInTimeOfDay.Location = new System.Drawing.Point(49, 4);
            this.radioBut_WithInTimeOfDay.Name = "radioBut_WithInTimeOfDay";
            this.radioBut_WithInTimeOfDay.Size = new System.Drawing.Size(35, 16);
            this.radioBut_WithInTimeOfDay.TabIndex = 18;
            this.radioBut_WithInTimeOfDay.TabStop = true;
            this.radioBut_WithInTimeOfDay.Text = "天";
            this.radioBut_WithInTimeOfDay.UseVisualStyleBackColor = true;
            // 
            // panel_Main
            // 
            this.panel_Main.AutoScroll = true;
            this.panel_Main.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel_Main.BackColor = System.Drawing.Color.White;
            this.panel_Main.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel_Main.Controls.Add(this.panel_client_config_info);
            this.panel_Main.Controls.Add(this.label_Space);
            this.panel_Main.Controls.Add(this.groupBox_BaseSet1);
            this.panel_Main.Location = new System.Drawing.Point(282, 15);
            this.panel_Main.Name = "panel_Main";
            this.panel_Main.Size = new System.Drawing.Size(506, 520);
            this.panel_Main.TabIndex = 11;
            // 
            // label_Space
            // 
            this.label_Space.AutoSize = true;
            this.label_Space.Location = new System.Drawing.Point(13, 1559);
            this.label_Space.Name = "label_Space";
            this.label_Space.Size = new System.Drawing.Size(71, 12);
            this.label_Space.TabIndex = 12;
            this.label_Space.Text = "label_Space";
            // 
            // groupBox_WymcComm
            // 
            this.groupBox_WymcComm.Controls.Add(this.panel_GroupBox_Wymc);
            this.groupBox_WymcComm.Location = new System.Drawing.Point(3, 365);
            this.groupBox_WymcComm.Name = "groupBox_WymcComm";
            this.groupBox_WymcComm.Size = new System.Drawing.Size(469, 481);
            this.groupBox_WymcComm.TabIndex = 11;
            this.groupBox_WymcComm.TabStop = false;
            this.groupBox_WymcComm.Text = "区域设置";
            // 
            // panel_GroupBox_Wymc
            // 
            this.panel_GroupBox_Wymc.Controls.Add(this.panel_Comm);
            this.panel_GroupBox_Wymc.Controls.Add(this.panel_Wymc);
            this.panel_GroupBox_Wymc.Controls.Add(this.listBox_SelectedWymcComm);
            this.panel_GroupBox_Wymc.Controls.Add(this.label2);
            this.panel_GroupBox_Wymc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_GroupBox_Wymc.Location = new System.Drawing.Point(3, 17);
            this.panel_GroupBox_Wymc.Name = "panel_GroupBox_Wymc";
            this.panel_GroupBox_Wymc.Size = new System.Drawing.Size(463, 461);
            this.panel_GroupBox_Wymc.TabIndex = 0;
            // 
            // panel_Comm
            // 
            this.panel_Comm.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel_Comm.Controls.Add(this.label3);
            this.panel_Comm.Controls.Add(this.checkBox_CommSelectAll);
            this.panel_Comm.Controls.Add(this.checkedListBox_Comm);
            this.panel_Comm.Location = new System.Drawing.Point(9, 320);
            this.panel_Comm.Name = "panel_Comm";
            this.panel_Comm.Size = new System.Drawing.Size(445, 130);
            this.panel_Comm.TabIndex = 7;
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.Color.Tomato;
            this.label3.Location = new System.Drawing.Point(308, 4);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(132, 15);
            this.label3.TabIndex = 3;
            this.label3.Text = "请选择您要采集的地区";
            // 
            // checkBox_CommSelectAll
            // 
            this.checkBox_CommSelectAll.AutoSize = true;
            this.checkBox_CommSelectAll.Location = new System.Drawing.Point(4, 3);
            this.checkBox_CommSelectAll.Name = "checkBox_CommSelectAll";
            this.checkBox_CommSelectAll.Size = new System.Drawing.Size(48, 16);
            this.checkBox_CommSelectAll.TabIndex = 2;
            this.checkBox_CommSelectAll.Text = "全选";
            this.checkBox_CommSelectAll.UseVisualStyleBackColor = true;
            this.checkBox_CommSelectAll.CheckedChanged += new System.EventHandler(this.checkBox_CommSelectAll_CheckedChanged);
            // 
            // checkedListBox_Comm
            // 
            this.checkedListBox_Comm.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.checkedListBox_Comm.ColumnWidth = 100;
            this.checkedListBox_Comm.FormattingEnabled = true;
            this.checkedListBox_Comm.Location = new System.Drawing.Point(3, 25);
            this.checkedListBox_Comm.MultiColumn = true;
            this.checkedListBox_Comm.Name = "checkedListBox_Comm";
            this.checkedListBox_Comm.Size = new System.Drawing.Size(435, 96);
            this.checkedListBox_Comm.TabIndex = 2;
            this.checkedListBox_Comm.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox_Comm_ItemCheck);
            // 
            // panel_Wymc
            // 
            this.panel_Wymc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel_Wymc.Controls.Add(this.label7);
            this.panel_Wymc.Controls.Add(this.checkBox_WymSelectAll);
            this.panel_Wymc.Controls.Add(this.checkedListBox_Wymc);
            this.panel_Wymc.Location = new System.Drawing.Point(9, 171);
            this.panel_Wymc.Name = "panel_Wymc";
            this.panel_Wymc.Size = new System.Drawing.Size(445, 130);
            this.panel_Wymc.TabIndex = 6;
            // 
            // label7
            // 
            this.label7.ForeColor = System.Drawing.Color.Tomato;
            this.label7.Location = new System.Drawing.Point(308, 4);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(132, 15);
            this.label7.TabIndex = 4;
            this.label7.Text = "请选择您要采集的地区";
            // 
            // checkBox_WymSelectAll
            // 
            this.checkBox_WymSelectAll.AutoSize = true;
            this.checkBox_WymSelectAll.Location = new System.Drawing.Point(4, 3);
            this.checkBox_WymSelectAll.Name = "checkBox_WymSelectAll";
            this.checkBox_WymSelectAll.Size = new System.Drawing.Size(48, 16);
            this.checkBox_WymSelectAll.TabIndex = 1;
            this.checkBox_WymSelectAll.Text = "全选";
            this.checkBox_WymSelectAll.UseVisualStyleBackColor = true;
            this.checkBox_WymSelectAll.CheckedChanged += new System.EventHandler(this.checkBox_WymSelectAll_CheckedChanged);
            // 
            // checkedListBox_Wymc
            // 
            this.checkedListBox_Wymc.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.checkedListBox_Wymc.ColumnWidth = 100;
            this.checkedListBox_Wymc.FormattingEnabled = true;
            this.checkedListBox_Wymc.Location = new System.Drawing.Point(3, 25);
            this.checkedListBox_Wymc.MultiColumn = true;
            this.checkedListBox_Wymc.Name = "checkedListBox_Wymc";
            this.checkedListBox_Wymc.Size = new System.Drawing.Size(435, 96);
            this.checkedListBox_Wymc.TabIndex = 0;
            this.checkedListBox_Wymc.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox_Wymc_ItemCheck);
            this.checkedListBox_Wymc.SelectedIndexChanged += new System.EventHandler(this.checkedListBox_Wymc_SelectedIndexChanged);
            // 
            // listBox_SelectedWymcComm
            // 
            this.listBox_SelectedWymcComm.FormattingEnabled = true;
            this.listBox_SelectedWymcComm.HorizontalScrollbar = true;
            this.listBox_SelectedWymcComm.ItemHeight = 12;
            this.listBox_SelectedWymcComm.Location = new System.Drawing.Point(9, 31);
            this.listBox_SelectedWymcComm.Name = "listBox_SelectedWymcComm";
            this.listBox_SelectedWymcComm.Size = new System.Drawing.Size(445, 124);
            this.listBox_SelectedWymcComm.TabIndex = 5;
            this.listBox_SelectedWymcComm.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedWymcComm_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(7, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(117, 19);
            this.label2.TabIndex = 4;
            this.label2.Text = "您选择了以下区域:";
            // 
            // linkLabel_BaseSet
            // 
            this.linkLabel_BaseSet.AutoSize = true;
            this.linkLabel_BaseSet.Location = new System.Drawing.Point(11, 15);
            this.linkLabel_BaseSet.Name = "linkLabel_BaseSet";
            this.linkLabel_BaseSet.Size = new System.Drawing.Size(53, 12);
            this.linkLabel_BaseSet.TabIndex = 13;
            this.linkLabel_BaseSet.TabStop = true;
            this.linkLabel_BaseSet.Text = "基本设置";
            this.linkLabel_BaseSet.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_BaseSet_LinkClicked);
            // 
            // linkLabel_WebsiteSet
            // 
            this.linkLabel_WebsiteSet.AutoSize = true;
            this.linkLabel_WebsiteSet.Location = new System.Drawing.Point(3, 10);
            this.linkLabel_WebsiteSet.Name = "linkLabel_WebsiteSet";
            this.linkLabel_WebsiteSet.Size = new System.Drawing.Size(53, 12);
            this.linkLabel_WebsiteSet.TabIndex = 14;
            this.linkLabel_WebsiteSet.TabStop = true;
            this.linkLabel_WebsiteSet.Text = "网站设置";
            this.linkLabel_WebsiteSet.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_WebsiteSet_LinkClicked);
            // 
            // linkLabel_AreaSet
            // 
            this.linkLabel_AreaSet.AutoSize = true;
            this.linkLabel_AreaSet.Location = new System.Drawing.Point(3, 37);
            this.linkLabel_AreaSet.Name = "linkLabel_AreaSet";
            this.linkLabel_AreaSet.Size = new System.Drawing.Size(53, 12);
            this.linkLabel_AreaSet.TabIndex = 15;
            this.linkLabel_AreaSet.TabStop = true;
            this.linkLabel_AreaSet.Text = "区域设置";
            this.linkLabel_AreaSet.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_AreaSet_LinkClicked);
            // 
            // linkLabel_KeywordSet
            // 
            this.linkLabel_KeywordSet.AutoSize = true;
            this.linkLabel_KeywordSet.Location = new System.Drawing.Point(3, 63);
            this.linkLabel_KeywordSet.Name = "linkLabel_KeywordSet";
            this.linkLabel_KeywordSet.Size = new System.Drawing.Size(65, 12);
            this.linkLabel_KeywordSet.TabIndex = 16;
            this.linkLabel_KeywordSet.TabStop = true;
            this.linkLabel_KeywordSet.Text = "关键字设置";
            this.linkLabel_KeywordSet.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_KeywordSet_LinkClicked);
            // 
            // radioButton_ExtByArea
            // 
            this.radioButton_ExtByArea.AutoSize = true;
            this.radioButton_ExtByArea.Location = new System.Drawing.Point(68, 35);
            this.radioButton_ExtByArea.Name = "radioButton_ExtByArea";
            this.radioButton_ExtByArea.Size = new System.Drawing.Size(47, 16);
            this.radioButton_ExtByArea.TabIndex = 17;
            this.radioButton_ExtByArea.TabStop = true;
            this.radioButton_ExtByArea.Text = "开启";
            this.radioButton_ExtByArea.UseVisualStyleBackColor = true;
            this.radioButton_ExtByArea.CheckedChanged += new System.EventHandler(this.radioButton_ExtByAreaOrKeyword_CheckedChanged);
            // 
            // radioButton_ExtByKeyword
            // 
            this.radioButton_ExtByKeyword.AutoSize = true;
            this.radioButton_ExtByKeyword.Location = new System.Drawing.Point(77, 61);
            this.radioButton_ExtByKeyword.Name = "radioButton_ExtByKeyword";
            this.radioButton_ExtByKeyword.Size = new System.Drawing.Size(47, 16);
            this.radioButton_ExtByKeyword.TabIndex = 18;
            this.radioButton_ExtByKeyword.TabStop = true;
            this.radioButton_ExtByKeyword.Text = "开启";
            this.radioButton_ExtByKeyword.UseVisualStyleBackColor = true;
            this.radioButton_ExtByKeyword.CheckedChanged += new System.EventHandler(this.radioButton_ExtByAreaOrKeyword_CheckedChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(57, 37);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(11, 12);
            this.label8.TabIndex = 19;
            this.label8.Text = "(";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(66, 63);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(11, 12);
            this.label9.TabIndex = 20;
            this.label9.Text = "(";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(121, 63);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(11, 12);
            this.label10.TabIndex = 21;
            this.label10.Text = ")";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(112, 37);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(11, 12);
            this.label11.TabIndex = 22;
            this.label11.Text = ")";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.ForeColor = System.Drawing.Color.Red;
            this.label12.Location = new System.Drawing.Point(3, 91);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(233, 12);
            this.label12.TabIndex = 23;
            this.label12.Text = "提示：[区域] 和 [关键字] 只能选择一种!";
            // 
            // radioButton_PerhouseSV
            // 
            this.radioButton_PerhouseSV.AutoSize = true;
            this.radioButton_PerhouseSV.Location = new System.Drawing.Point(5, 4);
            this.radioButton_PerhouseSV.Name = "radioButton_PerhouseSV";
            this.radioButton_PerhouseSV.Size = new System.Drawing.Size(71, 16);
            this.radioButton_PerhouseSV.TabIndex = 24;
            this.radioButton_PerhouseSV.TabStop = true;
            this.radioButton_PerhouseSV.Text = "服务器版";
            this.radioButton_PerhouseSV.UseVisualStyleBackColor = true;
            this.radioButton_PerhouseSV.CheckedChanged += new System.EventHandler(this.radioButton_PerhouseVersion_CheckedChanged);
            // 
            // radioButton_PerhouseCV
            // 
            this.radioButton_PerhouseCV.AutoSize = true;
            this.radioButton_PerhouseCV.Location = new System.Drawing.Point(80, 4);
            this.radioButton_PerhouseCV.Name = "radioButton_PerhouseCV";
            this.radioButton_PerhouseCV.Size = new System.Drawing.Size(71, 16);
            this.radioButton_PerhouseCV.TabIndex = 25;
            this.radioButton_PerhouseCV.TabStop = true;
            this.radioButton_PerhouseCV.Text = "客户端版";
            this.radioButton_PerhouseCV.UseVisualStyleBackColor = true;
            this.radioButton_PerhouseCV.CheckedChanged += new System.EventHandler(this.radioButton_PerhouseVersion_CheckedChanged);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.ForeColor = System.Drawing.Color.Red;
            this.label13.Location = new System.Drawing.Point(157, 6);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(137, 12);
            this.label13.TabIndex = 26;
            this.label13.Text = "(切换版本需要重新登录)";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radioButton_PerhouseSV);
            this.panel1.Controls.Add(this.label13);
            this.panel1.Controls.Add(this.radioButton_PerhouseCV);
            this.panel1.Location = new System.Drawing.Point(17, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(328, 24);
            this.panel1.TabIndex = 27;
            // 
            // panel_PerhouseCV
            // 
            this.panel_PerhouseCV.Controls.Add(this.panel_client_config_menu);
            this.panel_PerhouseCV.Controls.Add(this.linkLabel_BaseSet);
            this.panel_PerhouseCV.Controls.Add(this.panel_Main);
            this.panel_PerhouseCV.Location = new System.Drawing.Point(9, 48);
            this.panel_PerhouseCV.Name = "panel_PerhouseCV";
            this.panel_PerhouseCV.Size = new System.Drawing.Size(795, 538);
            this.panel_PerhouseCV.TabIndex = 28;
            // 
            // panel_client_config_info
            // 
            this.panel_client_config_info.Controls.Add(this.groupBox_BaseSet2);
            this.panel_client_config_info.Controls.Add(this.groupBox_Keyword);
            this.panel_client_config_info.Controls.Add(this.groupBox_WymcComm);
            this.panel_client_config_info.Controls.Add(this.groupBox_Website);
            this.panel_client_config_info.Location = new System.Drawing.Point(4, 61);
            this.panel_client_config_info.Name = "panel_client_config_info";
            this.panel_client_config_info.Size = new System.Drawing.Size(480, 1052);
            this.panel_client_config_info.TabIndex = 13;
            // 
            // panel_client_config_menu
            // 
            this.panel_client_config_menu.Controls.Add(this.resetButton);
            this.panel_client_config_menu.Controls.Add(this.linkLabel_WebsiteSet);
            this.panel_client_config_menu.Controls.Add(this.label8);
            this.panel_client_config_menu.Controls.Add(this.radioButton_ExtByKeyword);
            this.panel_client_config_menu.Controls.Add(this.label12);
            this.panel_client_config_menu.Controls.Add(this.label9);
            this.panel_client_config_menu.Controls.Add(this.linkLabel_AreaSet);
            this.panel_client_config_menu.Controls.Add(this.radioButton_ExtByArea);
            this.panel_client_config_menu.Controls.Add(this.label11);
            this.panel_client_config_menu.Controls.Add(this.label10);
            this.panel_client_config_menu.Controls.Add(this.linkLabel_KeywordSet);
            this.panel_client_config_menu.Location = new System.Drawing.Point(8, 30);
            this.panel_client_config_menu.Name = "panel_client_config_menu";
            this.panel_client_config_menu.Size = new System.Drawing.Size(268, 493);
            this.panel_client_config_menu.TabIndex = 24;
            // 
            // PersonalHouseRemindCfgForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(812, 624);
            this.Controls.Add(this.panel_PerhouseCV);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonXP2);
            this.Controls.Add(this.buttonXP1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PersonalHouseRemindCfgForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "个人房源提醒配置";
            this.groupBox_BaseSet1.ResumeLayout(false);
            this.groupBox_BaseSet1.PerformLayout();
            this.groupBox_Website.ResumeLayout(false);
            this.groupBox_Website.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Dgv_Website_House)).EndInit();
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Dgv_Website_Shop)).EndInit();
            this.tabPage3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Dgv_Website_Office)).EndInit();
            this.groupBox_Keyword.ResumeLayout(false);
            this.groupBox_Keyword.PerformLayout();
            this.groupBox_BaseSet2.ResumeLayout(false);
            this.groupBox_BaseSet2.PerformLayout();
            this.panel_WithInTime.ResumeLayout(false);
            this.panel_WithInTime.PerformLayout();
            this.panel_Main.ResumeLayout(false);
            this.panel_Main.PerformLayout();
            this.groupBox_WymcComm.ResumeLayout(false);
            this.panel_GroupBox_Wymc.ResumeLayout(false);
            this.panel_Comm.ResumeLayout(false);
            this.panel_Comm.PerformLayout();
            this.panel_Wymc.ResumeLayout(false);
            this.panel_Wymc.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel_PerhouseCV.ResumeLayout(false);
            this.panel_PerhouseCV.PerformLayout();
            this.panel_client_config_info.ResumeLayout(false);
            this.panel_client_config_menu.ResumeLayout(false);
            this.panel_client_config_menu.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox_BaseSet1;
        private System.Windows.Forms.RadioButton closeRemindRadioButton;
        private System.Windows.Forms.RadioButton enalbeRemindRadioButton;
        private System.Windows.Forms.GroupBox groupBox_Website;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox_Keyword;
        private System.Windows.Forms.Panel keywordPanel;
        private System.Windows.Forms.Label lab_KeywordMsg;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.ToolTip toolTip1;
        private ButtonXP resetButton;
        private ButtonXP buttonXP1;
        private ButtonXP buttonXP2;
        private System.Windows.Forms.LinkLabel linkLabel2;
        private System.Windows.Forms.CheckBox enableNotifyCheckBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn Col_WebstieKey;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private NumericTextBox txtDays;
        private ComboBox cbTimes;
        private Label label4;
        private GroupBox groupBox_BaseSet2;
        private RadioButton radioBut_WithInTimeOfDay;
        private RadioButton radioBut_WithInTimeOfHour;
        private Panel panel_WithInTime;
        private TabControl tabControl;
        private TabPage tabPage2;
        private TabPage tabPage1;
        private DataGridView Dgv_Website_House;
        private DataGridView Dgv_Website_Shop;
        private TabPage tabPage3;
        private DataGridView Dgv_Website_Office;
        private DataGridViewTextBoxColumn Col_House_WebsiteSub;
        private DataGridViewCheckBoxColumn Col_House_Rent;
        private DataGridViewCheckBoxColumn Col_House_Sell;
        private DataGridViewCheckBoxColumn Col_House_ToHire;
        private DataGridViewCheckBoxColumn Col_House_ToBuy;
        private DataGridViewCheckBoxColumn Col_House_AllSelected;
        private DataGridViewTextBoxColumn Col_House_WebsiteSubKey;
        private DataGridViewTextBoxColumn Col_Shop_WebsiteSub;
        private DataGridViewCheckBoxColumn Col_Shop_Rent;
        private DataGridViewCheckBoxColumn Col_Shop_Sell;
        private DataGridViewCheckBoxColumn Col_Shop_ToHire;
        private DataGridViewCheckBoxColumn Col_Shop_ToBuy;
        private DataGridViewCheckBoxColumn Col_Shop_AllSelected;
        private DataGridViewTextBoxColumn Col_Shop_WebsiteSubKey;
        private DataGridViewTextBoxColumn Col_Office_WebsiteSub;
        private DataGridViewCheckBoxColumn Col_Office_Rent;
        private DataGridViewCheckBoxColumn Col_Office_Sell;
        private DataGridViewCheckBoxColumn Col_Office_ToHire;
        private DataGridViewCheckBoxColumn Col_Office_ToBuy;
        private DataGridViewCheckBoxColumn Col_Office_AllSelected;
        private DataGridViewTextBoxColumn Col_Office_WebsiteSubKey;
        private Panel panel_Main;
        private LinkLabel linkLabel_KeywordSet;
        private LinkLabel linkLabel_AreaSet;
        private LinkLabel linkLabel_WebsiteSet;
        private LinkLabel linkLabel_BaseSet;
        private GroupBox groupBox_WymcComm;
        private Panel panel_GroupBox_Wymc;
        private CheckedListBox checkedListBox_Wymc;
        private Label label_Space;
        private CheckedListBox checkedListBox_Comm;
        private Label label2;
        private ListBox listBox_SelectedWymcComm;
        private Panel panel_Comm;
        private CheckBox checkBox_CommSelectAll;
        private Panel panel_Wymc;
        private CheckBox checkBox_WymSelectAll;
        private Label label3;
        private Label label7;
        private RadioButton radioButton_ExtByArea;
        private RadioButton radioButton_ExtByKeyword;
        private Label label8;
        private Label label9;
        private Label label10;
        private Label label11;
        private Label label12;
        private RadioButton radioButton_PerhouseSV;
        private RadioButton radioButton_PerhouseCV;
        private Label label13;
        private Panel panel1;
        private Panel panel_PerhouseCV;
        private Panel panel_client_config_info;
        private Panel panel_client_config_menu;
    }
}
