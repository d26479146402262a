using System;
using System.Windows.Forms;
using System.Drawing;
using HouseCommon;
using HouseClientHelper;

namespace HouseClient
{
    partial class SelectPostSite
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.spPanel = new ScrollPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.cbSelectAll = new System.Windows.Forms.CheckBox();
            this.btnOK = new Gipmis.Client.Controls.ButtonXP();
            this.btnUpdate = new System.Windows.Forms.LinkLabel();
            this.btnMore = new System.Windows.Forms.LinkLabel();
            this.btnPostSetting = new System.Windows.Forms.LinkLabel();
            this.lbHint = new System.Windows.Forms.Label();
            this.lbRefresh = new System.Windows.Forms.Label();
            this.lbPostHint = new System.Windows.Forms.Label();
            this.pnlMoreAccount = new System.Windows.Forms.Panel();
            this.lbPostHistory = new System.Windows.Forms.LinkLabel();
            this.rbPostStep2 = new System.Windows.Forms.RadioButton();
            this.rbPostStep1 = new System.Windows.Forms.RadioButton();
            this.lbText = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbPostType = new System.Windows.Forms.ComboBox();
            this.cbMinute = new System.Windows.Forms.ComboBox();
            this.lbMinute = new System.Windows.Forms.Label();
            this.line3 = new Line();
            this.line2 = new Line();
            this.line1 = new Line();
            this.lbMinute1 = new System.Windows.Forms.Label();
            this.cbHours = new System.Windows.Forms.ComboBox();
            this.cbMinutes = new System.Windows.Forms.ComboBox();
            this.cbAutoDelete = new System.Windows.Forms.CheckBox();
            this.lbRefreshSetting = new System.Windows.Forms.LinkLabel();
            this.pnlMoreAccount.SuspendLayout();
            this.SuspendLayout();
            // 
            // spPanel
            // 
            this.spPanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.spPanel.AutoScroll = true;
            this.spPanel.Location = new System.Drawing.Point(12, 99);
            this.spPanel.Name = "spPanel";
            this.spPanel.Size = new System.Drawing.Size(607, 292);
            this.spPanel.TabIndex = 0;
            this.spPanel.Text = "scrollPanel1";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "请选择要{0}的网站：";
            // 
            // cbSelectAll
            // 
            this.cbSelectAll.AutoSize = true;
            this.cbSelectAll.Location = new System.Drawing.Point(16, 37);
            this.cbSelectAll.Name = "cbSelectAll";
            this.cbSelectAll.Size = new System.Drawing.Size(72, 16);
            this.cbSelectAll.TabIndex = 4;
            this.cbSelectAll.Text = "选择全部";
            this.cbSelectAll.UseVisualStyleBackColor = true;
            this.cbSelectAll.CheckedChanged += new System.EventHandler(this.cbSelectAll_CheckedChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.BackColor = System.Drawing.Color.FromArgb(0, 240, 240, 240);
            this.btnOK.DefaultScheme = true;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOK.Hint = "";
            this.btnOK.Location = new System.Drawing.Point(542, 402);
            this.btnOK.Name = "btnOK";
            this.btnOK.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.btnOK.Size = new System.Drawing.Size(77, 25);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "确认";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnUpdate.AutoSize = true;
            this.btnUpdate.Location = new System.Drawing.Point(461, 8);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(77, 12);
            this.btnUpdate.TabIndex = 7;
            this.btnUpdate.TabStop = true;
            this.btnUpdate.Text = "更新全网账号";
            this.btnUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnUpdate_LinkClicked);
            // 
            // btnMore
            // 
            this.btnMore.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnMore.AutoSize = true;
            this.btnMore.Location = new System.Drawing.Point(550, 8);
            this.btnMore.Name = "btnMore";
            this.btnMore.Size = new System.Drawing.Size(53, 12);
            this.btnMore.TabIndex = 8;
            this.btnMore.TabStop = true;
            this.btnMore.Text = "账号管理";
            this.btnMore.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnMore_LinkClicked);
            // 
            // btnPostSetting
            // 
            this.btnPostSetting.AutoSize = true;
            this.btnPostSetting.Location = new System.Drawing.Point(370, 8);
            this.btnPostSetting.Name = "btnPostSetting";
            this.btnPostSetting.Size = new System.Drawing.Size(77, 12);
            this.btnPostSetting.TabIndex = 12;
            this.btnPostSetting.TabStop = true;
            this.btnPostSetting.Text = "发布网站设置";
            this.btnPostSetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnPostSetting_LinkClicked);
            // 
            // lbHint
            // 
            this.lbHint.AutoSize = true;
            this.lbHint.ForeColor = System.Drawing.Color.Maroon;
            this.lbHint.Location = new System.Drawing.Point(227, 8);
            this.lbHint.Name = "lbHint";
            this.lbHint.Size = new System.Drawing.Size(137, 12);
            this.lbHint.TabIndex = 13;
            this.lbHint.Text = "网站找不到了？看看这里";
            // 
            // lbRefresh
            // 
            this.lbRefresh.AutoSize = true;
            this.lbRefresh.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
            this.lbRefresh.Location = new System.Drawing.Point(14, 409);
            this.lbRefresh.Name = "lbRefresh";
            this.lbRefresh.Size = new System.Drawing.Size(281, 12);
            this.lbRefresh.TabIndex = 15;
            this.lbRefresh.Text = "小提示：部分网站不支持刷新功能，您可以重新发布";
            this.lbRefresh.Visible = false;
            // 
            // lbPostHint
            // 
            this.lbPostHint.AutoSize = true;
            this.lbPostHint.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
            this.lbPostHint.Location = new System.Drawing.Point(10, 409);
            this.lbPostHint.Name = "lbPostHint";
            this.lbPostHint.Size = new System.Drawing.Size(329, 12);
            this.lbPostHint.TabIndex = 16;
            this.lbPostHint.Text = "小提示：发布完成会自动设置预约刷新，不需要您去网站设置";
            this.lbPostHint.Visible = false;
            // 
            // pnlMoreAccount
            // 
            this.pnlMoreAccount.Controls.Add(this.lbPostHistory);
            this.pnlMoreAccount.Controls.Add(this.rbPostStep2);
            this.pnlMoreAccount.Controls.Add(this.rbPostStep1);
            this.pnlMoreAccount.Controls.Add(this.lbText);
            this.pnlMoreAccount.Location = new System.Drawing.Point(10, 69);
            this.pnlMoreAccount.Name = "pnlMoreAccount";
            this.pnlMoreAccount.Size = new System.Drawing.Size(611, 20);
            this.pnlMoreAccount.TabIndex = 21;
            // 
            // lbPostHistory
            // 
            this.lbPostHistory.AutoSize = true;
            this.lbPostHistory.Location = new System.Drawing.Point(556, 4);
            this.lbPostHistory.Name = "lbPostHistory";
            this.lbPostHistory.Size = new System.Drawing.Size(53, 12);
            this.lbPostHistory.TabIndex = 24;
            this.lbPostHistory.TabStop = true;
            this.lbPostHistory.Text = "发布历史";
            // 
            // rbPostStep2
            // 
            this.rbPostStep2.AutoSize = true;
            this.rbPostStep2.Location = new System.Drawing.Point(131, 3);
            this.rbPostStep2.Name = "rbPostStep2";
            this.rbPostStep2.Size = new System.Drawing.Size(101, 16);
            this.rbPostStep2.TabIndex = 23;
            this.rbPostStep2.Text = "仅{0}指定账号";
            this.rbPostStep2.UseVisualStyleBackColor = true;
            // 
            // rbPostStep1
            // 
            this.rbPostStep1.AutoSize = true;
            this.rbPostStep1.Checked = true;
            this.rbPostStep1.Location = new System.Drawing.Point(6, 3);
            this.rbPostStep1.Name = "rbPostStep1";
            this.rbPostStep1.Size = new System.Drawing.Size(113, 16);
            this.rbPostStep1.TabIndex = 22;
            this.rbPostStep1.TabStop = true;
            this.rbPostStep1.Text = "顺序{0}所有账号";
            this.rbPostStep1.UseVisualStyleBackColor = true;
            // 
            // lbText
            // 
            this.lbText.AutoSize = true;
            this.lbText.Location = new System.Drawing.Point(7, 5);
            this.lbText.Name = "lbText";
            this.lbText.Size = new System.Drawing.Size(293, 12);
            this.lbText.TabIndex = 21;
            this.lbText.Text = "您还没有添加多账号，立即点击[账号管理]，进行添加";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(458, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(161, 12);
            this.label2.TabIndex = 22;
            this.label2.Text = "小提示：被禁用的账号不计数";
            // 
            // cbPostType
            // 
            this.cbPostType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPostType.FormattingEnabled = true;
            this.cbPostType.Items.AddRange(new object[] {
            "普通{0}",
            "定时{0}"});
            this.cbPostType.Location = new System.Drawing.Point(105, 35);
            this.cbPostType.Name = "cbPostType";
            this.cbPostType.Size = new System.Drawing.Size(74, 20);
            this.cbPostType.TabIndex = 23;
            this.cbPostType.SelectedIndexChanged += new System.EventHandler(this.cbPostType_SelectedIndexChanged);
            // 
            // cbMinute
            // 
            this.cbMinute.FormattingEnabled = true;
            this.cbMinute.Items.AddRange(new object[] {
            "0",
            "5",
            "10"});
            this.cbMinute.Location = new System.Drawing.Point(201, 35);
            this.cbMinute.Name = "cbMinute";
            this.cbMinute.Size = new System.Drawing.Size(45, 20);
            this.cbMinute.TabIndex = 24;
            this.cbMinute.Visible = false;
            this.cbMinute.TextChanged += new System.EventHandler(this.cbMinute_TextChanged);
            // 
            // lbMinute
            // 
            this.lbMinute.AutoSize = true;
            this.lbMinute.Location = new System.Drawing.Point(247, 39);
            this.lbMinute.Name = "lbMinute";
            this.lbMinute.Size = new System.Drawing.Size(173, 12);
            this.lbMinute.TabIndex = 25;
            this.lbMinute.Text = "分钟发一帖，间隔点击率会更高";
            this.lbMinute.Visible = false;
            // 
            // line3
            // 
            this.line3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.line3.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.line3.FirstColor = System.Drawing.SystemColors.ControlDark;
            this.line3.LineStyle = LineStyle.Horizontal;
            this.line3.Location = new System.Drawing.Point(10, 61);
            this.line3.Name = "line3";
            this.line3.SecondColor = System.Drawing.SystemColors.ControlLightLight;
            this.line3.Size = new System.Drawing.Size(609, 2);
            this.line3.TabIndex = 11;
            this.line3.TabStop = false;
            // 
            // line2
            // 
            this.line2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.line2.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.line2.FirstColor = System.Drawing.SystemColors.ControlDark;
            this.line2.LineStyle = LineStyle.Horizontal;
            this.line2.Location = new System.Drawing.Point(12, 397);
            this.line2.Name = "line2";
            this.line2.SecondColor = System.Drawing.SystemColors.ControlLightLight;
            this.line2.Size = new System.Drawing.Size(609, 2);
            this.line2.TabIndex = 3;
            this.line2.TabStop = false;
            // 
            // line1
            // 
            this.line1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.line1.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.line1.FirstColor = System.Drawing.SystemColors.ControlDark;
            this.line1.LineStyle = LineStyle.Horizontal;
            this.line1.Location = new System.Drawing.Point(10, 26);
            this.line1.Name = "line1";
            this.line1.SecondColor = System.Drawing.SystemColors.ControlLightLight;
            this.line1.Size = new System.Drawing.Size(609, 2);
            this.line1.TabIndex = 3;
            this.line1.TabStop = false;
            // 
            // lbMinute1
            // 
            this.lbMinute1.AutoSize = true;
            this.lbMinute1.Location = new System.Drawing.Point(185, 39);
            this.lbMinute1.Name = "lbMinute1";
            this.lbMinute1.Size = new System.Drawing.Size(17, 12);
            this.lbMinute1.TabIndex = 26;
            this.lbMinute1.Text = "每";
            this.lbMinute1.Visible = false;
            // 
            // cbHours
            // 
            this.cbHours.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbHours.FormattingEnabled = true;
            this.cbHours.Location = new System.Drawing.Point(186, 35);
            this.cbHours.Name = "cbHours";
            this.cbHours.Size = new System.Drawing.Size(47, 20);
            this.cbHours.TabIndex = 27;
            // 
            // cbMinutes
            // 
            this.cbMinutes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMinutes.FormattingEnabled = true;
            this.cbMinutes.Location = new System.Drawing.Point(239, 35);
            this.cbMinutes.Name = "cbMinutes";
            this.cbMinutes.Size = new System.Drawing.Size(46, 20);
            this.cbMinutes.TabIndex = 27;
            this.cbMinutes.Visible = false;
            // 
            // cbAutoDelete
            // 
            this.cbAutoDelete.AutoSize = true;
            this.cbAutoDelete.Location = new System.Drawing.Point(419, 407);
            this.cbAutoDelete.Name = "cbAutoDelete";
            this.cbAutoDelete.Size = new System.Drawing.Size(120, 16);
            this.cbAutoDelete.TabIndex = 28;
            this.cbAutoDelete.Text = "重复发布自动删除";
            this.cbAutoDelete.UseVisualStyleBackColor = true;
            // 
            // lbRefreshSetting
            // 
            this.lbRefreshSetting.AutoSize = true;
            this.lbRefreshSetting.Location = new System.Drawing.Point(184, 40);
            this.lbRefreshSetting.Name = "lbRefreshSetting";
            this.lbRefreshSetting.Size = new System.Drawing.Size(53, 12);
            this.lbRefreshSetting.TabIndex = 30;
            this.lbRefreshSetting.TabStop = true;
            this.lbRefreshSetting.Text = "刷新设置";
            this.lbRefreshSetting.Visible = false;
            this.lbRefreshSetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbRefreshSetting_LinkClicked);
            // 
            // SelectPostSite
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(631, 431);
            this.Controls.Add(this.lbRefreshSetting);
            this.Controls.Add(this.cbAutoDelete);
            this.Controls.Add(this.cbMinutes);
            this.Controls.Add(this.cbHours);
            this.Controls.Add(this.cbMinute);
            this.Controls.Add(this.lbMinute1);
            this.Controls.Add(this.lbMinute);
            this.Controls.Add(this.cbPostType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.pnlMoreAccount);
            this.Controls.Add(this.lbRefresh);
            this.Controls.Add(this.lbPostHint);
            this.Controls.Add(this.lbHint);
            this.Controls.Add(this.btnPostSetting);
            this.Controls.Add(this.line3);
            this.Controls.Add(this.btnMore);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.cbSelectAll);
            this.Controls.Add(this.line2);
            this.Controls.Add(this.line1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.spPanel);
            this.Name = "SelectPostSite";
            this.Text = "选择要{0}的网站";
            this.pnlMoreAccount.ResumeLayout(false);
            this.pnlMoreAccount.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ScrollPanel spPanel;
        private System.Windows.Forms.Label label1;
        private Line line1;
        private Line line2;
        private System.Windows.Forms.CheckBox cbSelectAll;
        private Gipmis.Client.Controls.ButtonXP btnOK;
        private System.Windows.Forms.LinkLabel btnUpdate;
        private System.Windows.Forms.LinkLabel btnMore;
        private Line line3;
        private System.Windows.Forms.LinkLabel btnPostSetting;
        private System.Windows.Forms.Label lbHint;
        private System.Windows.Forms.Label lbRefresh;
        private System.Windows.Forms.Label lbPostHint;
        private System.Windows.Forms.Panel pnlMoreAccount;
        private System.Windows.Forms.RadioButton rbPostStep2;
        private System.Windows.Forms.RadioButton rbPostStep1;
        private System.Windows.Forms.Label lbText;
        private System.Windows.Forms.LinkLabel lbPostHistory;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbPostType;
        private System.Windows.Forms.ComboBox cbMinute;
        private System.Windows.Forms.Label lbMinute;
        private System.Windows.Forms.Label lbMinute1;
        private System.Windows.Forms.ComboBox cbHours;
        private System.Windows.Forms.ComboBox cbMinutes;
        private System.Windows.Forms.CheckBox cbAutoDelete;
        private System.Windows.Forms.LinkLabel lbRefreshSetting;
    }
}
