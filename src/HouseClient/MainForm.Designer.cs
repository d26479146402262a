using HouseClient;
namespace HouseClient
{
    partial class MainForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.msMain = new Gipmis.Client.Controls.Strip.StyleMenuStrip();
            this.toolStrip = new Gipmis.Client.Controls.Strip.StyleToolStrip();
            this.ssStatus = new Gipmis.Client.Controls.Strip.StyleStatusStrip();
            this.tsMainStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.acStyle = new Gipmis.Client.Controls.Strip.AppearanceControl();
            this.mainTab = new System.Windows.Forms.TabControl();
            this.mainSellPage = new System.Windows.Forms.TabPage();
            this.mainListView = new System.Windows.Forms.ListView();
            this.mainSplit = new Gipmis.Client.Controls.XSplitContainer();
            this.label1 = new System.Windows.Forms.Label();
            this.cbHouseType = new System.Windows.Forms.ComboBox();
            this.txtAreaName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtStartSize = new Gipmis.Client.Controls.NumericTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtEndSize = new Gipmis.Client.Controls.NumericTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtEndPrice = new Gipmis.Client.Controls.NumericTextBox();
            this.txtStartPrice = new Gipmis.Client.Controls.NumericTextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.pnlNotify = new System.Windows.Forms.Panel();
            this.pbNotify = new System.Windows.Forms.PictureBox();
            this.lbNotify = new System.Windows.Forms.Label();
            this.niTip = new System.Windows.Forms.NotifyIcon(this.components);
            this.cmNotifyIcon = new Gipmis.Client.Controls.Strip.StyleContextMenu(this.components);
            this.cmNotifyIconLogin = new System.Windows.Forms.ToolStripMenuItem();
            this.cmNotifyIconExit = new System.Windows.Forms.ToolStripMenuItem();
            this.btnClear = new ImageButton();
            this.btnDelete = new ImageButton();
            this.mainRentPage = new System.Windows.Forms.TabPage();
            this.xSplitContainer1 = new Gipmis.Client.Controls.XSplitContainer();
            this.btnDeleteRent = new ImageButton();
            this.btnClearRent = new ImageButton();
            this.txtRentEndPrice = new Gipmis.Client.Controls.NumericTextBox();
            this.txtRentStartPrice = new Gipmis.Client.Controls.NumericTextBox();
            this.txtRentEndAreaSize = new Gipmis.Client.Controls.NumericTextBox();
            this.txtRentStartSize = new Gipmis.Client.Controls.NumericTextBox();
            this.cbRentHouseType = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtRentArea = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.cbSellSelectAll = new Gipmis.Client.Controls.ButtonXP();
            this.cbRentSelectAll = new Gipmis.Client.Controls.ButtonXP();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnlMarquee = new MarqueePanel();
            this.cbSellHouseType = new System.Windows.Forms.ComboBox();
            this.label28 = new System.Windows.Forms.Label();
            this.cbHouseRentType = new System.Windows.Forms.ComboBox();
            this.label14 = new System.Windows.Forms.Label();
            this.btnRentMore = new Gipmis.Client.Controls.ButtonXP();
            this.btnRefeshPostHouse2 = new Gipmis.Client.Controls.ButtonXP();
            this.cmGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tmEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.tmCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.tmDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.tmRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.tmDeleteSiteData = new System.Windows.Forms.ToolStripMenuItem();
            this.tsSplit1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnSellMore = new Gipmis.Client.Controls.ButtonXP();
            this.btnRefreshHouse = new Gipmis.Client.Controls.ButtonXP();
            this.cmMore = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tmDeleteHouse = new System.Windows.Forms.ToolStripMenuItem();
            this.tmImportStores = new System.Windows.Forms.ToolStripMenuItem();
            this.tsExport = new System.Windows.Forms.ToolStripMenuItem();
            this.cbSellStatus = new System.Windows.Forms.ComboBox();
            this.cbRentStatus = new System.Windows.Forms.ComboBox();
            this.tsImport = new System.Windows.Forms.ToolStripMenuItem();
            this.cbSellIsPost = new System.Windows.Forms.ComboBox();
            this.cbRentIsPost = new System.Windows.Forms.ComboBox();
            this.btnSellExpand = new ImageButton();
            this.txtSellFloorCount = new Gipmis.Client.Controls.NumericTextBox();
            this.txtSellFloor = new Gipmis.Client.Controls.NumericTextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.txtSellMobileNo = new System.Windows.Forms.TextBox();
            this.txtSellName = new System.Windows.Forms.TextBox();
            this.txtRentMobileNo = new System.Windows.Forms.TextBox();
            this.txtRentName = new System.Windows.Forms.TextBox();
            this.txtRentFloorCount = new Gipmis.Client.Controls.NumericTextBox();
            this.txtRentFloor = new Gipmis.Client.Controls.NumericTextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.btnRentExpand = new ImageButton();
            this.panelRight = new System.Windows.Forms.Panel();
            this.tsSplit2 = new System.Windows.Forms.ToolStripSeparator();
            this.tmFollowUp = new System.Windows.Forms.ToolStripMenuItem();
            this.tmShare = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSelColumn = new ImageButton();
            this.btnRentSelCol = new ImageButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dataGrid = new DevDataGridView();
            this.IsCheck = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.pgSell = new Pager();
            this.lbPhone = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.dataGridRent = new DevDataGridView();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.pgRent = new Pager();
            this.lbRentPhone = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.pnlWaiting = new System.Windows.Forms.Panel();
            this.label24 = new System.Windows.Forms.Label();
            this.pbWaiting = new System.Windows.Forms.PictureBox();
            this.tmPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.imgChangeTitle = new ImageButton();
            this.imgChangeTitle2 = new ImageButton();
            this.ssStatus.SuspendLayout();
            this.mainTab.SuspendLayout();
            this.mainSellPage.SuspendLayout();
            this.mainSplit.Panel1.SuspendLayout();
            this.mainSplit.Panel2.SuspendLayout();
            this.mainSplit.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            this.mainRentPage.SuspendLayout();
            this.xSplitContainer1.Panel1.SuspendLayout();
            this.xSplitContainer1.Panel2.SuspendLayout();
            this.xSplitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridRent)).BeginInit();
            this.pnlNotify.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbNotify)).BeginInit();
            this.cmNotifyIcon.SuspendLayout();
            this.cmGrid.SuspendLayout();
            this.cmMore.SuspendLayout();
            this.panelRight.SuspendLayout();
            this.pnlWaiting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbWaiting)).BeginInit();
            this.SuspendLayout();
            // 
            // msMain
            // 
            this.msMain.Location = new System.Drawing.Point(0, 0);
            this.msMain.Name = "msMain";
            this.msMain.Size = new System.Drawing.Size(1008, 25);
            this.msMain.TabIndex = 0;
            // 
            // toolStrip
            // 
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip.Location = new System.Drawing.Point(0, 25);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(1008, 55);
            this.toolStrip.TabIndex = 1;
            // 
            // ssStatus
            // 
            this.ssStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMainStatus});
            this.ssStatus.Location = new System.Drawing.Point(0, 707);
            this.ssStatus.Name = "ssStatus";
            this.ssStatus.Size = new System.Drawing.Size(1008, 22);
            this.ssStatus.TabIndex = 4;
            // 
            // tsMainStatus
            // 
            this.tsMainStatus.Name = "tsMainStatus";
            this.tsMainStatus.Size = new System.Drawing.Size(32, 17);
            this.tsMainStatus.Text = "就绪";
            // 
            // pnlMarquee
            // 
            this.pnlMarquee.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlMarquee.Location = new System.Drawing.Point(0, 80);
            this.pnlMarquee.Name = "pnlMarquee";
            this.pnlMarquee.Size = new System.Drawing.Size(1008, 24);
            this.pnlMarquee.TabIndex = 2;
            // 
            // mainTab
            // 
            this.mainTab.Controls.Add(this.mainSellPage);
            this.mainTab.Controls.Add(this.mainRentPage);
            this.mainTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTab.Location = new System.Drawing.Point(0, 104);
            this.mainTab.Name = "mainTab";
            this.mainTab.SelectedIndex = 0;
            this.mainTab.ShowToolTips = true;
            this.mainTab.Size = new System.Drawing.Size(1008, 603);
            this.mainTab.TabIndex = 3;
            this.mainTab.SelectedIndexChanged += new System.EventHandler(this.mainTab_SelectedIndexChanged);
            this.mainTab.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.mainTab_MouseDoubleClick);
            // 
            // mainSellPage
            // 
            this.mainSellPage.Controls.Add(this.mainSplit);
            this.mainSellPage.Location = new System.Drawing.Point(4, 22);
            this.mainSellPage.Name = "mainSellPage";
            this.mainSellPage.Size = new System.Drawing.Size(1000, 577);
            this.mainSellPage.TabIndex = 0;
            this.mainSellPage.Text = "住宅出售";
            this.mainSellPage.UseVisualStyleBackColor = true;
            // 
            // mainSplit
            // 
            this.mainSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainSplit.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.mainSplit.IsSplitterFixed = true;
            this.mainSplit.Location = new System.Drawing.Point(0, 0);
            this.mainSplit.Name = "mainSplit";
            this.mainSplit.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.mainSplit.Size = new System.Drawing.Size(1000, 577);
            this.mainSplit.SplitterDistance = 31;
            this.mainSplit.SplitterWidth = 1;
            this.mainSplit.TabIndex = 0;
            // 
            // mainSplit.Panel1
            // 
            this.mainSplit.Panel1.Controls.Add(this.label28);
            this.mainSplit.Panel1.Controls.Add(this.cbSellHouseType);
            this.mainSplit.Panel1.Controls.Add(this.label1);
            this.mainSplit.Panel1.Controls.Add(this.cbHouseType);
            this.mainSplit.Panel1.Controls.Add(this.label2);
            this.mainSplit.Panel1.Controls.Add(this.txtStartSize);
            this.mainSplit.Panel1.Controls.Add(this.label3);
            this.mainSplit.Panel1.Controls.Add(this.txtEndSize);
            this.mainSplit.Panel1.Controls.Add(this.label4);
            this.mainSplit.Panel1.Controls.Add(this.txtStartPrice);
            this.mainSplit.Panel1.Controls.Add(this.label5);
            this.mainSplit.Panel1.Controls.Add(this.txtEndPrice);
            this.mainSplit.Panel1.Controls.Add(this.label6);
            this.mainSplit.Panel1.Controls.Add(this.txtAreaName);
            this.mainSplit.Panel1.Controls.Add(this.cbSellStatus);
            this.mainSplit.Panel1.Controls.Add(this.cbSellIsPost);
            this.mainSplit.Panel1.Controls.Add(this.btnSellExpand);
            this.mainSplit.Panel1.Controls.Add(this.btnClear);
            this.mainSplit.Panel1.Controls.Add(this.cbSellSelectAll);
            this.mainSplit.Panel1.Controls.Add(this.btnDelete);
            this.mainSplit.Panel1.Controls.Add(this.btnRefreshHouse);
            this.mainSplit.Panel1.Controls.Add(this.btnSellMore);
            this.mainSplit.Panel1.Controls.Add(this.btnSelColumn);
            this.mainSplit.Panel1.Controls.Add(this.imgChangeTitle);
            this.mainSplit.Panel1.Controls.Add(this.label16);
            this.mainSplit.Panel1.Controls.Add(this.txtSellFloor);
            this.mainSplit.Panel1.Controls.Add(this.label17);
            this.mainSplit.Panel1.Controls.Add(this.txtSellFloorCount);
            this.mainSplit.Panel1.Controls.Add(this.label18);
            this.mainSplit.Panel1.Controls.Add(this.txtSellName);
            this.mainSplit.Panel1.Controls.Add(this.label19);
            this.mainSplit.Panel1.Controls.Add(this.txtSellMobileNo);
            // 
            // mainSplit.Panel2
            // 
            this.mainSplit.Panel2.Controls.Add(this.splitContainer1);
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(5, 9);
            this.label28.Name = "label28";
            this.label28.Text = "类型";
            // 
            // cbSellHouseType
            // 
            this.cbSellHouseType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSellHouseType.FormattingEnabled = true;
            this.cbSellHouseType.Items.AddRange(new object[] {
            "住宅",
            "别墅",
            "商铺",
            "写字楼",
            "厂房",
            "仓库",
            "土地",
            "车位"});
            this.cbSellHouseType.Location = new System.Drawing.Point(36, 5);
            this.cbSellHouseType.Name = "cbSellHouseType";
            this.cbSellHouseType.Size = new System.Drawing.Size(66, 20);
            this.cbSellHouseType.TabIndex = 1;
            this.cbSellHouseType.SelectedIndexChanged += new System.EventHandler(this.cbHouseType_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(106, 9);
            this.label1.Name = "label1";
            this.label1.Text = "房型";
            // 
            // cbHouseType
            // 
            this.cbHouseType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbHouseType.FormattingEnabled = true;
            this.cbHouseType.Items.AddRange(new object[] {
            "不限",
            "一室",
            "二室",
            "三室",
            "四室及以上"});
            this.cbHouseType.Location = new System.Drawing.Point(137, 5);
            this.cbHouseType.Name = "cbHouseType";
            this.cbHouseType.Size = new System.Drawing.Size(66, 20);
            this.cbHouseType.TabIndex = 2;
            this.cbHouseType.SelectedIndexChanged += new System.EventHandler(this.cbHouseType_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(207, 9);
            this.label2.Name = "label2";
            this.label2.Text = "面积";
            // 
            // txtStartSize
            // 
            this.txtStartSize.Location = new System.Drawing.Point(238, 5);
            this.txtStartSize.Name = "txtStartSize";
            this.txtStartSize.Size = new System.Drawing.Size(36, 21);
            this.txtStartSize.TabIndex = 3;
            this.txtStartSize.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(275, 9);
            this.label3.Name = "label3";
            this.label3.Text = "-";
            // 
            // txtEndSize
            // 
            this.txtEndSize.Location = new System.Drawing.Point(285, 5);
            this.txtEndSize.Name = "txtEndSize";
            this.txtEndSize.Size = new System.Drawing.Size(36, 21);
            this.txtEndSize.TabIndex = 4;
            this.txtEndSize.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(325, 9);
            this.label4.Name = "label4";
            this.label4.Text = "价格";
            // 
            // txtStartPrice
            // 
            this.txtStartPrice.Location = new System.Drawing.Point(356, 5);
            this.txtStartPrice.Name = "txtStartPrice";
            this.txtStartPrice.Size = new System.Drawing.Size(40, 21);
            this.txtStartPrice.TabIndex = 5;
            this.txtStartPrice.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(397, 9);
            this.label5.Name = "label5";
            this.label5.Text = "-";
            // 
            // txtEndPrice
            // 
            this.txtEndPrice.Location = new System.Drawing.Point(407, 5);
            this.txtEndPrice.Name = "txtEndPrice";
            this.txtEndPrice.Size = new System.Drawing.Size(40, 21);
            this.txtEndPrice.TabIndex = 6;
            this.txtEndPrice.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(448, 9);
            this.label6.Name = "label6";
            this.label6.Text = "万";
            // 
            // txtAreaName
            // 
            this.txtAreaName.Location = new System.Drawing.Point(467, 5);
            this.txtAreaName.Name = "txtAreaName";
            this.txtAreaName.Size = new System.Drawing.Size(100, 21);
            this.txtAreaName.TabIndex = 7;
            this.toolTip1.SetToolTip(this.txtAreaName, "小区、标题、编号或拼音");
            this.txtAreaName.TextChanged += new System.EventHandler(this.txtAreaName_TextChanged);
            // 
            // cbSellStatus
            // 
            this.cbSellStatus.FormattingEnabled = true;
            this.cbSellStatus.Items.AddRange(new object[] {
            "有效",
            "无效",
            "暂不售",
            "已售",
            "重点推荐",
            "推荐"});
            this.cbSellStatus.Location = new System.Drawing.Point(571, 5);
            this.cbSellStatus.Name = "cbSellStatus";
            this.cbSellStatus.Size = new System.Drawing.Size(66, 20);
            this.cbSellStatus.TabIndex = 8;
            this.cbSellStatus.SelectedIndexChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // cbSellIsPost
            // 
            this.cbSellIsPost.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSellIsPost.FormattingEnabled = true;
            this.cbSellIsPost.Items.AddRange(new object[] {
            "全部",
            "已发布",
            "未发布"});
            this.cbSellIsPost.Location = new System.Drawing.Point(641, 5);
            this.cbSellIsPost.Name = "cbSellIsPost";
            this.cbSellIsPost.Size = new System.Drawing.Size(60, 20);
            this.cbSellIsPost.TabIndex = 9;
            this.cbSellIsPost.SelectedIndexChanged += new System.EventHandler(this.cbIsPost_SelectedIndexChanged);
            // 
            // btnSellExpand
            // 
            this.btnSellExpand.Location = new System.Drawing.Point(705, 4);
            this.btnSellExpand.Name = "btnSellExpand";
            this.btnSellExpand.Size = new System.Drawing.Size(23, 23);
            this.btnSellExpand.TabIndex = 10;
            this.toolTip1.SetToolTip(this.btnSellExpand, "更多条件");
            this.btnSellExpand.UseVisualStyleBackColor = true;
            this.btnSellExpand.Click += new System.EventHandler(this.btnSellExpand_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(731, 4);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(40, 23);
            this.btnClear.TabIndex = 11;
            this.btnClear.Text = "清空";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // cbSellSelectAll
            // 
            this.cbSellSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSellSelectAll.Location = new System.Drawing.Point(775, 4);
            this.cbSellSelectAll.Name = "cbSellSelectAll";
            this.cbSellSelectAll.Size = new System.Drawing.Size(40, 23);
            this.cbSellSelectAll.TabIndex = 12;
            this.cbSellSelectAll.Text = "全选";
            this.cbSellSelectAll.UseVisualStyleBackColor = true;
            this.cbSellSelectAll.Click += new System.EventHandler(this.cbSellSelectAll_CheckedChanged);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.Location = new System.Drawing.Point(817, 4);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(40, 23);
            this.btnDelete.TabIndex = 13;
            this.btnDelete.Text = "删除";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnRefreshHouse
            // 
            this.btnRefreshHouse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefreshHouse.Location = new System.Drawing.Point(859, 4);
            this.btnRefreshHouse.Name = "btnRefreshHouse";
            this.btnRefreshHouse.Size = new System.Drawing.Size(40, 23);
            this.btnRefreshHouse.TabIndex = 14;
            this.btnRefreshHouse.Text = "刷新";
            this.btnRefreshHouse.UseVisualStyleBackColor = true;
            this.btnRefreshHouse.Click += new System.EventHandler(this.btnRefreshHouse_Click);
            // 
            // btnSellMore
            // 
            this.btnSellMore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSellMore.Location = new System.Drawing.Point(901, 4);
            this.btnSellMore.Name = "btnSellMore";
            this.btnSellMore.Size = new System.Drawing.Size(40, 23);
            this.btnSellMore.TabIndex = 15;
            this.btnSellMore.Text = "更多";
            this.btnSellMore.UseVisualStyleBackColor = true;
            this.btnSellMore.Click += new System.EventHandler(this.btnSellMore_Click);
            // 
            // btnSelColumn
            // 
            this.btnSelColumn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelColumn.Location = new System.Drawing.Point(943, 4);
            this.btnSelColumn.Name = "btnSelColumn";
            this.btnSelColumn.Size = new System.Drawing.Size(23, 23);
            this.btnSelColumn.TabIndex = 16;
            this.toolTip1.SetToolTip(this.btnSelColumn, "选择显示的列");
            this.btnSelColumn.UseVisualStyleBackColor = true;
            this.btnSelColumn.Click += new System.EventHandler(this.btnSelColumn_Click);
            // 
            // imgChangeTitle
            // 
            this.imgChangeTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imgChangeTitle.Location = new System.Drawing.Point(968, 4);
            this.imgChangeTitle.Name = "imgChangeTitle";
            this.imgChangeTitle.Size = new System.Drawing.Size(23, 23);
            this.imgChangeTitle.TabIndex = 17;
            this.toolTip1.SetToolTip(this.imgChangeTitle, "批量修改标题");
            this.imgChangeTitle.UseVisualStyleBackColor = true;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(5, 36);
            this.label16.Name = "label16";
            this.label16.Text = "楼层";
            // 
            // txtSellFloor
            // 
            this.txtSellFloor.Location = new System.Drawing.Point(38, 32);
            this.txtSellFloor.Name = "txtSellFloor";
            this.txtSellFloor.Size = new System.Drawing.Size(40, 21);
            this.txtSellFloor.TabIndex = 18;
            this.txtSellFloor.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(79, 36);
            this.label17.Name = "label17";
            this.label17.Text = "-";
            // 
            // txtSellFloorCount
            // 
            this.txtSellFloorCount.Location = new System.Drawing.Point(90, 32);
            this.txtSellFloorCount.Name = "txtSellFloorCount";
            this.txtSellFloorCount.Size = new System.Drawing.Size(40, 21);
            this.txtSellFloorCount.TabIndex = 19;
            this.txtSellFloorCount.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(146, 36);
            this.label18.Name = "label18";
            this.label18.Text = "业主";
            // 
            // txtSellName
            // 
            this.txtSellName.Location = new System.Drawing.Point(179, 32);
            this.txtSellName.Name = "txtSellName";
            this.txtSellName.Size = new System.Drawing.Size(80, 21);
            this.txtSellName.TabIndex = 20;
            this.txtSellName.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(264, 36);
            this.label19.Name = "label19";
            this.label19.Text = "电话";
            // 
            // txtSellMobileNo
            // 
            this.txtSellMobileNo.Location = new System.Drawing.Point(297, 32);
            this.txtSellMobileNo.Name = "txtSellMobileNo";
            this.txtSellMobileNo.Size = new System.Drawing.Size(100, 21);
            this.txtSellMobileNo.TabIndex = 21;
            this.txtSellMobileNo.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dataGrid);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.pgSell);
            this.splitContainer1.Panel2.Controls.Add(this.label9);
            this.splitContainer1.Panel2.Controls.Add(this.lbPhone);
            this.splitContainer1.Size = new System.Drawing.Size(1000, 545);
            this.splitContainer1.SplitterDistance = 513;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 0;
            // 
            // dataGrid
            // 
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGrid.BackgroundColor = System.Drawing.Color.White;
            this.dataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IsCheck});
            this.dataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGrid.Location = new System.Drawing.Point(0, 0);
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.RowHeadersVisible = false;
            this.dataGrid.RowTemplate.Height = 23;
            this.dataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGrid.Size = new System.Drawing.Size(1000, 513);
            this.dataGrid.TabIndex = 0;
            this.dataGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellClick);
            this.dataGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellDoubleClick);
            this.dataGrid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellEndEdit);
            this.dataGrid.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGrid_CellMouseUp);
            this.dataGrid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridRent_EditingControlShowing);
            this.dataGrid.Sorted += new System.EventHandler(this.dataGrid_Sorted);
            // 
            // IsCheck
            // 
            this.IsCheck.FillWeight = 30F;
            this.IsCheck.HeaderText = "";
            this.IsCheck.Name = "IsCheck";
            this.IsCheck.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // pgSell
            // 
            this.pgSell.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgSell.Location = new System.Drawing.Point(0, 0);
            this.pgSell.Name = "pgSell";
            this.pgSell.Size = new System.Drawing.Size(620, 31);
            this.pgSell.TabIndex = 0;
            // 
            // label9
            // 
            this.label9.Dock = System.Windows.Forms.DockStyle.Right;
            this.label9.Location = new System.Drawing.Point(620, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(200, 31);
            this.label9.Text = "右键点击房源可进行更多操作";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbPhone
            // 
            this.lbPhone.Dock = System.Windows.Forms.DockStyle.Right;
            this.lbPhone.Location = new System.Drawing.Point(820, 0);
            this.lbPhone.Name = "lbPhone";
            this.lbPhone.Size = new System.Drawing.Size(180, 31);
            this.lbPhone.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // mainRentPage
            // 
            this.mainRentPage.Controls.Add(this.xSplitContainer1);
            this.mainRentPage.Location = new System.Drawing.Point(4, 22);
            this.mainRentPage.Name = "mainRentPage";
            this.mainRentPage.Size = new System.Drawing.Size(1000, 577);
            this.mainRentPage.TabIndex = 1;
            this.mainRentPage.Text = "住宅出租";
            this.mainRentPage.UseVisualStyleBackColor = true;
            // 
            // xSplitContainer1
            // 
            this.xSplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xSplitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.xSplitContainer1.IsSplitterFixed = true;
            this.xSplitContainer1.Location = new System.Drawing.Point(0, 0);
            this.xSplitContainer1.Name = "xSplitContainer1";
            this.xSplitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.xSplitContainer1.Size = new System.Drawing.Size(1000, 577);
            this.xSplitContainer1.SplitterDistance = 31;
            this.xSplitContainer1.SplitterWidth = 1;
            this.xSplitContainer1.TabIndex = 0;
            // 
            // xSplitContainer1.Panel1
            // 
            this.xSplitContainer1.Panel1.Controls.Add(this.label14);
            this.xSplitContainer1.Panel1.Controls.Add(this.cbHouseRentType);
            this.xSplitContainer1.Panel1.Controls.Add(this.label7);
            this.xSplitContainer1.Panel1.Controls.Add(this.cbRentHouseType);
            this.xSplitContainer1.Panel1.Controls.Add(this.label8);
            this.xSplitContainer1.Panel1.Controls.Add(this.txtRentStartSize);
            this.xSplitContainer1.Panel1.Controls.Add(this.label10);
            this.xSplitContainer1.Panel1.Controls.Add(this.txtRentEndAreaSize);
            this.xSplitContainer1.Panel1.Controls.Add(this.label11);
            this.xSplitContainer1.Panel1.Controls.Add(this.txtRentStartPrice);
            this.xSplitContainer1.Panel1.Controls.Add(this.label12);
            this.xSplitContainer1.Panel1.Controls.Add(this.txtRentEndPrice);
            this.xSplitContainer1.Panel1.Controls.Add(this.label13);
            this.xSplitContainer1.Panel1.Controls.Add(this.txtRentArea);
            this.xSplitContainer1.Panel1.Controls.Add(this.cbRentStatus);
            this.xSplitContainer1.Panel1.Controls.Add(this.cbRentIsPost);
            this.xSplitContainer1.Panel1.Controls.Add(this.btnRentExpand);
            this.xSplitContainer1.Panel1.Controls.Add(this.btnClearRent);
            this.xSplitContainer1.Panel1.Controls.Add(this.cbRentSelectAll);
            this.xSplitContainer1.Panel1.Controls.Add(this.btnDeleteRent);
            this.xSplitContainer1.Panel1.Controls.Add(this.btnRefeshPostHouse2);
            this.xSplitContainer1.Panel1.Controls.Add(this.btnRentMore);
            this.xSplitContainer1.Panel1.Controls.Add(this.btnRentSelCol);
            this.xSplitContainer1.Panel1.Controls.Add(this.imgChangeTitle2);
            this.xSplitContainer1.Panel1.Controls.Add(this.label20);
            this.xSplitContainer1.Panel1.Controls.Add(this.txtRentFloor);
            this.xSplitContainer1.Panel1.Controls.Add(this.label21);
            this.xSplitContainer1.Panel1.Controls.Add(this.txtRentFloorCount);
            this.xSplitContainer1.Panel1.Controls.Add(this.label22);
            this.xSplitContainer1.Panel1.Controls.Add(this.txtRentName);
            this.xSplitContainer1.Panel1.Controls.Add(this.label23);
            this.xSplitContainer1.Panel1.Controls.Add(this.txtRentMobileNo);
            // 
            // xSplitContainer1.Panel2
            // 
            this.xSplitContainer1.Panel2.Controls.Add(this.splitContainer2);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(5, 9);
            this.label14.Name = "label14";
            this.label14.Text = "类型";
            // 
            // cbHouseRentType
            // 
            this.cbHouseRentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbHouseRentType.FormattingEnabled = true;
            this.cbHouseRentType.Items.AddRange(new object[] {
            "住宅",
            "别墅",
            "商铺",
            "写字楼",
            "厂房",
            "仓库",
            "土地",
            "车位"});
            this.cbHouseRentType.Location = new System.Drawing.Point(36, 5);
            this.cbHouseRentType.Name = "cbHouseRentType";
            this.cbHouseRentType.Size = new System.Drawing.Size(66, 20);
            this.cbHouseRentType.TabIndex = 1;
            this.cbHouseRentType.SelectedIndexChanged += new System.EventHandler(this.cbHouseType_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(106, 9);
            this.label7.Name = "label7";
            this.label7.Text = "房型";
            // 
            // cbRentHouseType
            // 
            this.cbRentHouseType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRentHouseType.FormattingEnabled = true;
            this.cbRentHouseType.Items.AddRange(new object[] {
            "不限",
            "一室",
            "二室",
            "三室",
            "四室及以上"});
            this.cbRentHouseType.Location = new System.Drawing.Point(137, 5);
            this.cbRentHouseType.Name = "cbRentHouseType";
            this.cbRentHouseType.Size = new System.Drawing.Size(66, 20);
            this.cbRentHouseType.TabIndex = 2;
            this.cbRentHouseType.SelectedIndexChanged += new System.EventHandler(this.cbHouseType_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(207, 9);
            this.label8.Name = "label8";
            this.label8.Text = "面积";
            // 
            // txtRentStartSize
            // 
            this.txtRentStartSize.Location = new System.Drawing.Point(238, 5);
            this.txtRentStartSize.Name = "txtRentStartSize";
            this.txtRentStartSize.Size = new System.Drawing.Size(36, 21);
            this.txtRentStartSize.TabIndex = 3;
            this.txtRentStartSize.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(275, 9);
            this.label10.Name = "label10";
            this.label10.Text = "-";
            // 
            // txtRentEndAreaSize
            // 
            this.txtRentEndAreaSize.Location = new System.Drawing.Point(285, 5);
            this.txtRentEndAreaSize.Name = "txtRentEndAreaSize";
            this.txtRentEndAreaSize.Size = new System.Drawing.Size(36, 21);
            this.txtRentEndAreaSize.TabIndex = 4;
            this.txtRentEndAreaSize.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(325, 9);
            this.label11.Name = "label11";
            this.label11.Text = "租金";
            // 
            // txtRentStartPrice
            // 
            this.txtRentStartPrice.Location = new System.Drawing.Point(356, 5);
            this.txtRentStartPrice.Name = "txtRentStartPrice";
            this.txtRentStartPrice.Size = new System.Drawing.Size(40, 21);
            this.txtRentStartPrice.TabIndex = 5;
            this.txtRentStartPrice.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(397, 9);
            this.label12.Name = "label12";
            this.label12.Text = "-";
            // 
            // txtRentEndPrice
            // 
            this.txtRentEndPrice.Location = new System.Drawing.Point(407, 5);
            this.txtRentEndPrice.Name = "txtRentEndPrice";
            this.txtRentEndPrice.Size = new System.Drawing.Size(40, 21);
            this.txtRentEndPrice.TabIndex = 6;
            this.txtRentEndPrice.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(448, 9);
            this.label13.Name = "label13";
            this.label13.Text = "元";
            // 
            // txtRentArea
            // 
            this.txtRentArea.Location = new System.Drawing.Point(467, 5);
            this.txtRentArea.Name = "txtRentArea";
            this.txtRentArea.Size = new System.Drawing.Size(100, 21);
            this.txtRentArea.TabIndex = 7;
            this.toolTip1.SetToolTip(this.txtRentArea, "小区、标题、编号或拼音");
            this.txtRentArea.TextChanged += new System.EventHandler(this.txtRentArea_TextChanged);
            // 
            // cbRentStatus
            // 
            this.cbRentStatus.FormattingEnabled = true;
            this.cbRentStatus.Items.AddRange(new object[] {
            "有效",
            "无效",
            "暂不租",
            "已租",
            "重点推荐",
            "推荐"});
            this.cbRentStatus.Location = new System.Drawing.Point(571, 5);
            this.cbRentStatus.Name = "cbRentStatus";
            this.cbRentStatus.Size = new System.Drawing.Size(66, 20);
            this.cbRentStatus.TabIndex = 8;
            this.cbRentStatus.SelectedIndexChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // cbRentIsPost
            // 
            this.cbRentIsPost.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRentIsPost.FormattingEnabled = true;
            this.cbRentIsPost.Items.AddRange(new object[] {
            "全部",
            "已发布",
            "未发布"});
            this.cbRentIsPost.Location = new System.Drawing.Point(641, 5);
            this.cbRentIsPost.Name = "cbRentIsPost";
            this.cbRentIsPost.Size = new System.Drawing.Size(60, 20);
            this.cbRentIsPost.TabIndex = 9;
            this.cbRentIsPost.SelectedIndexChanged += new System.EventHandler(this.cbIsPost_SelectedIndexChanged);
            // 
            // btnRentExpand
            // 
            this.btnRentExpand.Location = new System.Drawing.Point(705, 4);
            this.btnRentExpand.Name = "btnRentExpand";
            this.btnRentExpand.Size = new System.Drawing.Size(23, 23);
            this.btnRentExpand.TabIndex = 10;
            this.toolTip1.SetToolTip(this.btnRentExpand, "更多条件");
            this.btnRentExpand.UseVisualStyleBackColor = true;
            this.btnRentExpand.Click += new System.EventHandler(this.btnSellExpand_Click);
            // 
            // btnClearRent
            // 
            this.btnClearRent.Location = new System.Drawing.Point(731, 4);
            this.btnClearRent.Name = "btnClearRent";
            this.btnClearRent.Size = new System.Drawing.Size(40, 23);
            this.btnClearRent.TabIndex = 11;
            this.btnClearRent.Text = "清空";
            this.btnClearRent.UseVisualStyleBackColor = true;
            this.btnClearRent.Click += new System.EventHandler(this.btnClearRent_Click);
            // 
            // cbRentSelectAll
            // 
            this.cbRentSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbRentSelectAll.Location = new System.Drawing.Point(775, 4);
            this.cbRentSelectAll.Name = "cbRentSelectAll";
            this.cbRentSelectAll.Size = new System.Drawing.Size(40, 23);
            this.cbRentSelectAll.TabIndex = 12;
            this.cbRentSelectAll.Text = "全选";
            this.cbRentSelectAll.UseVisualStyleBackColor = true;
            this.cbRentSelectAll.Click += new System.EventHandler(this.cbRentSelectAll_CheckedChanged);
            // 
            // btnDeleteRent
            // 
            this.btnDeleteRent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDeleteRent.Location = new System.Drawing.Point(817, 4);
            this.btnDeleteRent.Name = "btnDeleteRent";
            this.btnDeleteRent.Size = new System.Drawing.Size(40, 23);
            this.btnDeleteRent.TabIndex = 13;
            this.btnDeleteRent.Text = "删除";
            this.btnDeleteRent.UseVisualStyleBackColor = true;
            this.btnDeleteRent.Click += new System.EventHandler(this.btnDeleteRent_Click);
            // 
            // btnRefeshPostHouse2
            // 
            this.btnRefeshPostHouse2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefeshPostHouse2.Location = new System.Drawing.Point(859, 4);
            this.btnRefeshPostHouse2.Name = "btnRefeshPostHouse2";
            this.btnRefeshPostHouse2.Size = new System.Drawing.Size(40, 23);
            this.btnRefeshPostHouse2.TabIndex = 14;
            this.btnRefeshPostHouse2.Text = "刷新";
            this.btnRefeshPostHouse2.UseVisualStyleBackColor = true;
            this.btnRefeshPostHouse2.Click += new System.EventHandler(this.btnRefreshHouse_Click);
            // 
            // btnRentMore
            // 
            this.btnRentMore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRentMore.Location = new System.Drawing.Point(901, 4);
            this.btnRentMore.Name = "btnRentMore";
            this.btnRentMore.Size = new System.Drawing.Size(40, 23);
            this.btnRentMore.TabIndex = 15;
            this.btnRentMore.Text = "更多";
            this.btnRentMore.UseVisualStyleBackColor = true;
            this.btnRentMore.Click += new System.EventHandler(this.btnSellMore_Click);
            // 
            // btnRentSelCol
            // 
            this.btnRentSelCol.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRentSelCol.Location = new System.Drawing.Point(943, 4);
            this.btnRentSelCol.Name = "btnRentSelCol";
            this.btnRentSelCol.Size = new System.Drawing.Size(23, 23);
            this.btnRentSelCol.TabIndex = 16;
            this.toolTip1.SetToolTip(this.btnRentSelCol, "选择显示的列");
            this.btnRentSelCol.UseVisualStyleBackColor = true;
            this.btnRentSelCol.Click += new System.EventHandler(this.btnSelColumn_Click);
            // 
            // imgChangeTitle2
            // 
            this.imgChangeTitle2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imgChangeTitle2.Location = new System.Drawing.Point(968, 4);
            this.imgChangeTitle2.Name = "imgChangeTitle2";
            this.imgChangeTitle2.Size = new System.Drawing.Size(23, 23);
            this.imgChangeTitle2.TabIndex = 17;
            this.toolTip1.SetToolTip(this.imgChangeTitle2, "批量修改标题");
            this.imgChangeTitle2.UseVisualStyleBackColor = true;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(5, 36);
            this.label20.Name = "label20";
            this.label20.Text = "楼层";
            // 
            // txtRentFloor
            // 
            this.txtRentFloor.Location = new System.Drawing.Point(38, 32);
            this.txtRentFloor.Name = "txtRentFloor";
            this.txtRentFloor.Size = new System.Drawing.Size(40, 21);
            this.txtRentFloor.TabIndex = 18;
            this.txtRentFloor.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(79, 36);
            this.label21.Name = "label21";
            this.label21.Text = "-";
            // 
            // txtRentFloorCount
            // 
            this.txtRentFloorCount.Location = new System.Drawing.Point(90, 32);
            this.txtRentFloorCount.Name = "txtRentFloorCount";
            this.txtRentFloorCount.Size = new System.Drawing.Size(40, 21);
            this.txtRentFloorCount.TabIndex = 19;
            this.txtRentFloorCount.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(146, 36);
            this.label22.Name = "label22";
            this.label22.Text = "业主";
            // 
            // txtRentName
            // 
            this.txtRentName.Location = new System.Drawing.Point(179, 32);
            this.txtRentName.Name = "txtRentName";
            this.txtRentName.Size = new System.Drawing.Size(80, 21);
            this.txtRentName.TabIndex = 20;
            this.txtRentName.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(264, 36);
            this.label23.Name = "label23";
            this.label23.Text = "电话";
            // 
            // txtRentMobileNo
            // 
            this.txtRentMobileNo.Location = new System.Drawing.Point(297, 32);
            this.txtRentMobileNo.Name = "txtRentMobileNo";
            this.txtRentMobileNo.Size = new System.Drawing.Size(100, 21);
            this.txtRentMobileNo.TabIndex = 21;
            this.txtRentMobileNo.TextChanged += new System.EventHandler(this.cbSell_CheckedChanged);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.dataGridRent);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.pgRent);
            this.splitContainer2.Panel2.Controls.Add(this.label15);
            this.splitContainer2.Panel2.Controls.Add(this.lbRentPhone);
            this.splitContainer2.Size = new System.Drawing.Size(1000, 545);
            this.splitContainer2.SplitterDistance = 513;
            this.splitContainer2.SplitterWidth = 1;
            this.splitContainer2.TabIndex = 0;
            // 
            // dataGridRent
            // 
            this.dataGridRent.AllowUserToAddRows = false;
            this.dataGridRent.AllowUserToDeleteRows = false;
            this.dataGridRent.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridRent.BackgroundColor = System.Drawing.Color.White;
            this.dataGridRent.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridRent.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewCheckBoxColumn1});
            this.dataGridRent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridRent.Location = new System.Drawing.Point(0, 0);
            this.dataGridRent.Name = "dataGridRent";
            this.dataGridRent.RowHeadersVisible = false;
            this.dataGridRent.RowTemplate.Height = 23;
            this.dataGridRent.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridRent.Size = new System.Drawing.Size(1000, 513);
            this.dataGridRent.TabIndex = 0;
            this.dataGridRent.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellClick);
            this.dataGridRent.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellDoubleClick);
            this.dataGridRent.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellEndEdit);
            this.dataGridRent.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGrid_CellMouseUp);
            this.dataGridRent.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridRent_EditingControlShowing);
            this.dataGridRent.Sorted += new System.EventHandler(this.dataGrid_Sorted);
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.FillWeight = 30F;
            this.dataGridViewCheckBoxColumn1.HeaderText = "";
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            this.dataGridViewCheckBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // pgRent
            // 
            this.pgRent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgRent.Location = new System.Drawing.Point(0, 0);
            this.pgRent.Name = "pgRent";
            this.pgRent.Size = new System.Drawing.Size(620, 31);
            this.pgRent.TabIndex = 0;
            // 
            // label15
            // 
            this.label15.Dock = System.Windows.Forms.DockStyle.Right;
            this.label15.Location = new System.Drawing.Point(620, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(200, 31);
            this.label15.Text = "右键点击房源可进行更多操作";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbRentPhone
            // 
            this.lbRentPhone.Dock = System.Windows.Forms.DockStyle.Right;
            this.lbRentPhone.Location = new System.Drawing.Point(820, 0);
            this.lbRentPhone.Name = "lbRentPhone";
            this.lbRentPhone.Size = new System.Drawing.Size(180, 31);
            this.lbRentPhone.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmGrid
            // 
            this.cmGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmEdit,
            this.tmCopy,
            this.tmDelete,
            this.tsSplit1,
            this.tmRefresh,
            this.tmDeleteSiteData,
            this.tsSplit2,
            this.tmFollowUp,
            this.tmShare,
            this.tmPrint});
            this.cmGrid.Name = "cmGrid";
            this.cmGrid.Size = new System.Drawing.Size(161, 192);
            // 
            // tmEdit
            // 
            this.tmEdit.Name = "tmEdit";
            this.tmEdit.Size = new System.Drawing.Size(160, 22);
            this.tmEdit.Text = "编辑";
            this.tmEdit.Click += new System.EventHandler(this.tmEdit_Click);
            // 
            // tmCopy
            // 
            this.tmCopy.Name = "tmCopy";
            this.tmCopy.Size = new System.Drawing.Size(160, 22);
            this.tmCopy.Text = "复制";
            this.tmCopy.Click += new System.EventHandler(this.tmEdit_Click);
            // 
            // tmDelete
            // 
            this.tmDelete.Name = "tmDelete";
            this.tmDelete.Size = new System.Drawing.Size(160, 22);
            this.tmDelete.Text = "删除";
            this.tmDelete.Click += new System.EventHandler(this.tmEdit_Click);
            // 
            // tsSplit1
            // 
            this.tsSplit1.Name = "tsSplit1";
            this.tsSplit1.Size = new System.Drawing.Size(157, 6);
            // 
            // tmRefresh
            // 
            this.tmRefresh.Name = "tmRefresh";
            this.tmRefresh.Size = new System.Drawing.Size(160, 22);
            this.tmRefresh.Text = "刷新";
            this.tmRefresh.Click += new System.EventHandler(this.tmEdit_Click);
            // 
            // tmDeleteSiteData
            // 
            this.tmDeleteSiteData.Name = "tmDeleteSiteData";
            this.tmDeleteSiteData.Size = new System.Drawing.Size(160, 22);
            this.tmDeleteSiteData.Text = "删除网站房源";
            this.tmDeleteSiteData.Click += new System.EventHandler(this.tmEdit_Click);
            // 
            // tsSplit2
            // 
            this.tsSplit2.Name = "tsSplit2";
            this.tsSplit2.Size = new System.Drawing.Size(157, 6);
            // 
            // tmFollowUp
            // 
            this.tmFollowUp.Name = "tmFollowUp";
            this.tmFollowUp.Size = new System.Drawing.Size(160, 22);
            this.tmFollowUp.Text = "跟进";
            this.tmFollowUp.Click += new System.EventHandler(this.tmEdit_Click);
            // 
            // tmShare
            // 
            this.tmShare.Name = "tmShare";
            this.tmShare.Size = new System.Drawing.Size(160, 22);
            this.tmShare.Text = "共享";
            this.tmShare.Click += new System.EventHandler(this.tmEdit_Click);
            // 
            // tmPrint
            // 
            this.tmPrint.Name = "tmPrint";
            this.tmPrint.Size = new System.Drawing.Size(160, 22);
            this.tmPrint.Text = "打印";
            this.tmPrint.Click += new System.EventHandler(this.tmEdit_Click);
            // 
            // cmMore
            // 
            this.cmMore.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmDeleteHouse,
            this.tmImportStores,
            this.tsExport,
            this.tsImport});
            this.cmMore.Name = "cmMore";
            this.cmMore.Size = new System.Drawing.Size(161, 92);
            // 
            // tmDeleteHouse
            // 
            this.tmDeleteHouse.Name = "tmDeleteHouse";
            this.tmDeleteHouse.Size = new System.Drawing.Size(160, 22);
            this.tmDeleteHouse.Text = "删除网站房源";
            this.tmDeleteHouse.Click += new System.EventHandler(this.btnDeletePostHouse_Click);
            // 
            // tmImportStores
            // 
            this.tmImportStores.Name = "tmImportStores";
            this.tmImportStores.Size = new System.Drawing.Size(160, 22);
            this.tmImportStores.Text = "导入店铺";
            this.tmImportStores.Click += new System.EventHandler(this.tmImportStores_Click);
            // 
            // tsExport
            // 
            this.tsExport.Name = "tsExport";
            this.tsExport.Size = new System.Drawing.Size(160, 22);
            this.tsExport.Text = "导出房源";
            this.tsExport.Click += new System.EventHandler(this.tsExport_Click);
            // 
            // tsImport
            // 
            this.tsImport.Name = "tsImport";
            this.tsImport.Size = new System.Drawing.Size(160, 22);
            this.tsImport.Text = "导入房源";
            this.tsImport.Click += new System.EventHandler(this.tsImport_Click);
            // 
            // niTip
            // 
            this.niTip.ContextMenuStrip = this.cmNotifyIcon;
            this.niTip.Text = "房源管理";
            this.niTip.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.niTip_MouseDoubleClick);
            // 
            // cmNotifyIcon
            // 
            this.cmNotifyIcon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmNotifyIconLogin,
            this.cmNotifyIconExit});
            this.cmNotifyIcon.Name = "cmNotifyIcon";
            this.cmNotifyIcon.Size = new System.Drawing.Size(125, 48);
            // 
            // cmNotifyIconLogin
            // 
            this.cmNotifyIconLogin.Name = "cmNotifyIconLogin";
            this.cmNotifyIconLogin.Size = new System.Drawing.Size(124, 22);
            this.cmNotifyIconLogin.Text = "打开主界面";
            this.cmNotifyIconLogin.Click += new System.EventHandler(this.cmNotifyIconLogin_Click);
            // 
            // cmNotifyIconExit
            // 
            this.cmNotifyIconExit.Name = "cmNotifyIconExit";
            this.cmNotifyIconExit.Size = new System.Drawing.Size(124, 22);
            this.cmNotifyIconExit.Text = "退出";
            this.cmNotifyIconExit.Click += new System.EventHandler(this.cmNotifyIconExit_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.mainListView);
            this.panelRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelRight.Location = new System.Drawing.Point(888, 104);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new System.Drawing.Size(120, 603);
            this.panelRight.TabIndex = 5;
            this.panelRight.Visible = false;
            // 
            // mainListView
            // 
            this.mainListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainListView.Location = new System.Drawing.Point(0, 0);
            this.mainListView.MultiSelect = false;
            this.mainListView.Name = "mainListView";
            this.mainListView.Size = new System.Drawing.Size(120, 603);
            this.mainListView.TabIndex = 0;
            this.mainListView.UseCompatibleStateImageBehavior = false;
            // 
            // pnlNotify
            // 
            this.pnlNotify.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlNotify.BackColor = System.Drawing.Color.LightYellow;
            this.pnlNotify.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNotify.Controls.Add(this.lbNotify);
            this.pnlNotify.Controls.Add(this.pbNotify);
            this.pnlNotify.Location = new System.Drawing.Point(708, 672);
            this.pnlNotify.Name = "pnlNotify";
            this.pnlNotify.Size = new System.Drawing.Size(290, 30);
            this.pnlNotify.TabIndex = 6;
            this.pnlNotify.Visible = false;
            // 
            // pbNotify
            // 
            this.pbNotify.Location = new System.Drawing.Point(4, 6);
            this.pbNotify.Name = "pbNotify";
            this.pbNotify.Size = new System.Drawing.Size(16, 16);
            this.pbNotify.TabStop = false;
            // 
            // lbNotify
            // 
            this.lbNotify.Location = new System.Drawing.Point(24, 2);
            this.lbNotify.Name = "lbNotify";
            this.lbNotify.Size = new System.Drawing.Size(262, 24);
            this.lbNotify.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlWaiting
            // 
            this.pnlWaiting.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlWaiting.BackColor = System.Drawing.Color.White;
            this.pnlWaiting.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlWaiting.Controls.Add(this.pbWaiting);
            this.pnlWaiting.Controls.Add(this.label24);
            this.pnlWaiting.Location = new System.Drawing.Point(404, 340);
            this.pnlWaiting.Name = "pnlWaiting";
            this.pnlWaiting.Size = new System.Drawing.Size(200, 50);
            this.pnlWaiting.TabIndex = 7;
            // 
            // pbWaiting
            // 
            this.pbWaiting.Location = new System.Drawing.Point(10, 9);
            this.pbWaiting.Name = "pbWaiting";
            this.pbWaiting.Size = new System.Drawing.Size(32, 32);
            this.pbWaiting.TabStop = false;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(50, 19);
            this.label24.Name = "label24";
            this.label24.Text = "正在加载房源，请稍候...";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 729);
            this.Controls.Add(this.pnlWaiting);
            this.Controls.Add(this.pnlNotify);
            this.Controls.Add(this.mainTab);
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.pnlMarquee);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.msMain);
            this.Controls.Add(this.ssStatus);
            this.MainMenuStrip = this.msMain;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ssStatus.ResumeLayout(false);
            this.ssStatus.PerformLayout();
            this.mainSplit.Panel1.ResumeLayout(false);
            this.mainSplit.Panel1.PerformLayout();
            this.mainSplit.Panel2.ResumeLayout(false);
            this.mainSplit.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            this.mainSellPage.ResumeLayout(false);
            this.xSplitContainer1.Panel1.ResumeLayout(false);
            this.xSplitContainer1.Panel1.PerformLayout();
            this.xSplitContainer1.Panel2.ResumeLayout(false);
            this.xSplitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridRent)).EndInit();
            this.mainRentPage.ResumeLayout(false);
            this.mainTab.ResumeLayout(false);
            this.pnlNotify.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbNotify)).EndInit();
            this.cmNotifyIcon.ResumeLayout(false);
            this.cmGrid.ResumeLayout(false);
            this.cmMore.ResumeLayout(false);
            this.panelRight.ResumeLayout(false);
            this.pnlWaiting.ResumeLayout(false);
            this.pnlWaiting.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbWaiting)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Gipmis.Client.Controls.Strip.StyleMenuStrip msMain;
        private Gipmis.Client.Controls.Strip.StyleToolStrip toolStrip;
        private Gipmis.Client.Controls.Strip.StyleStatusStrip ssStatus;
        private System.Windows.Forms.ToolStripStatusLabel tsMainStatus;
        private Gipmis.Client.Controls.Strip.AppearanceControl acStyle;
        private System.Windows.Forms.TabControl mainTab;
        private System.Windows.Forms.TabPage mainSellPage;
        private System.Windows.Forms.ListView mainListView;
        private Gipmis.Client.Controls.XSplitContainer mainSplit;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbHouseType;
        private System.Windows.Forms.TextBox txtAreaName;
        private System.Windows.Forms.Label label2;
        private Gipmis.Client.Controls.NumericTextBox txtStartSize;
        private System.Windows.Forms.Label label3;
        private Gipmis.Client.Controls.NumericTextBox txtEndSize;
        private System.Windows.Forms.Label label4;
        private Gipmis.Client.Controls.NumericTextBox txtEndPrice;
        private Gipmis.Client.Controls.NumericTextBox txtStartPrice;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel pnlNotify;
        private System.Windows.Forms.PictureBox pbNotify;
        private System.Windows.Forms.Label lbNotify;
        private System.Windows.Forms.NotifyIcon niTip;
        private Gipmis.Client.Controls.Strip.StyleContextMenu cmNotifyIcon;
        private System.Windows.Forms.ToolStripMenuItem cmNotifyIconLogin;
        private System.Windows.Forms.ToolStripMenuItem cmNotifyIconExit;
        private ImageButton btnClear;
        private ImageButton btnDelete;
        private System.Windows.Forms.TabPage mainRentPage;
        private Gipmis.Client.Controls.XSplitContainer xSplitContainer1;
        private ImageButton btnDeleteRent;
        private ImageButton btnClearRent;
        private Gipmis.Client.Controls.NumericTextBox txtRentEndPrice;
        private Gipmis.Client.Controls.NumericTextBox txtRentStartPrice;
        private Gipmis.Client.Controls.NumericTextBox txtRentEndAreaSize;
        private Gipmis.Client.Controls.NumericTextBox txtRentStartSize;
        private System.Windows.Forms.ComboBox cbRentHouseType;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtRentArea;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private Gipmis.Client.Controls.ButtonXP cbSellSelectAll;
        private Gipmis.Client.Controls.ButtonXP cbRentSelectAll;
        private System.Windows.Forms.ToolTip toolTip1;
        private MarqueePanel pnlMarquee;
        private System.Windows.Forms.ComboBox cbSellHouseType;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.ComboBox cbHouseRentType;
        private System.Windows.Forms.Label label14;
        private Gipmis.Client.Controls.ButtonXP btnRentMore;
        private Gipmis.Client.Controls.ButtonXP btnRefeshPostHouse2;
        private System.Windows.Forms.ContextMenuStrip cmGrid;
        private System.Windows.Forms.ToolStripMenuItem tmEdit;
        private System.Windows.Forms.ToolStripMenuItem tmCopy;
        private System.Windows.Forms.ToolStripMenuItem tmDelete;
        private System.Windows.Forms.ToolStripMenuItem tmRefresh;
        private System.Windows.Forms.ToolStripMenuItem tmDeleteSiteData;
        private System.Windows.Forms.ToolStripSeparator tsSplit1;
        private Gipmis.Client.Controls.ButtonXP btnSellMore;
        private Gipmis.Client.Controls.ButtonXP btnRefreshHouse;
        private System.Windows.Forms.ContextMenuStrip cmMore;
        private System.Windows.Forms.ToolStripMenuItem tmDeleteHouse;
        private System.Windows.Forms.ToolStripMenuItem tmImportStores;
        private System.Windows.Forms.ToolStripMenuItem tsExport;
        private System.Windows.Forms.ComboBox cbSellStatus;
        private System.Windows.Forms.ComboBox cbRentStatus;
        private System.Windows.Forms.ToolStripMenuItem tsImport;
        private System.Windows.Forms.ComboBox cbSellIsPost;
        private System.Windows.Forms.ComboBox cbRentIsPost;
        private ImageButton btnSellExpand;
        private Gipmis.Client.Controls.NumericTextBox txtSellFloorCount;
        private Gipmis.Client.Controls.NumericTextBox txtSellFloor;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox txtSellMobileNo;
        private System.Windows.Forms.TextBox txtSellName;
        private System.Windows.Forms.TextBox txtRentMobileNo;
        private System.Windows.Forms.TextBox txtRentName;
        private Gipmis.Client.Controls.NumericTextBox txtRentFloorCount;
        private Gipmis.Client.Controls.NumericTextBox txtRentFloor;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label23;
        private ImageButton btnRentExpand;
        private System.Windows.Forms.Panel panelRight;
        private System.Windows.Forms.ToolStripSeparator tsSplit2;
        private System.Windows.Forms.ToolStripMenuItem tmFollowUp;
        private System.Windows.Forms.ToolStripMenuItem tmShare;
        private ImageButton btnSelColumn;
        private ImageButton btnRentSelCol;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private DevDataGridView dataGrid;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsCheck;
        private Pager pgSell;
        private System.Windows.Forms.Label lbPhone;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private DevDataGridView dataGridRent;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private Pager pgRent;
        private System.Windows.Forms.Label lbRentPhone;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Panel pnlWaiting;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.PictureBox pbWaiting;
        private System.Windows.Forms.ToolStripMenuItem tmPrint;
        private ImageButton imgChangeTitle;
        private ImageButton imgChangeTitle2;
    }
}
