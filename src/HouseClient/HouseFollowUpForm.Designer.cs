namespace HouseClient
{
    partial class HouseFollowUpForm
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
            this.panel_Main = new System.Windows.Forms.Panel();
            this.panel_HouseInfo = new System.Windows.Forms.Panel();
            this.label_HouseInfo = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPage_Log = new System.Windows.Forms.TabPage();
            this.panel_DataList = new System.Windows.Forms.Panel();
            this.pager_Log = new HouseClient.Pager();
            this.linkLabel_Refresh = new System.Windows.Forms.LinkLabel();
            this.dgv_FollowUp = new System.Windows.Forms.DataGridView();
            this.dgv_FollowUp_Col_FollowUpType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgv_FollowUp_Col_FollowConent = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgv_FollowUp_Col_FollowTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPage_Add = new System.Windows.Forms.TabPage();
            this.panel_Add = new System.Windows.Forms.Panel();
            this.label_SaveMsg = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label_FollowUpContentLength = new System.Windows.Forms.Label();
            this.button_Save = new System.Windows.Forms.Button();
            this.textBox_FollowUpContent = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBox_FollowUpType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlWaiting = new System.Windows.Forms.Panel();
            this.label89 = new System.Windows.Forms.Label();
            this.pbWaiting = new System.Windows.Forms.PictureBox();
            this.panel_Main.SuspendLayout();
            this.panel_HouseInfo.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPage_Log.SuspendLayout();
            this.panel_DataList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_FollowUp)).BeginInit();
            this.tabPage_Add.SuspendLayout();
            this.panel_Add.SuspendLayout();
            this.pnlWaiting.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbWaiting)).BeginInit();
            this.SuspendLayout();
            // 
            // panel_Main
            // 
            this.panel_Main.Controls.Add(this.panel_HouseInfo);
            this.panel_Main.Controls.Add(this.tabControl);
            this.panel_Main.Controls.Add(this.pnlWaiting);
            this.panel_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Main.Location = new System.Drawing.Point(0, 0);
            this.panel_Main.Name = "panel_Main";
            this.panel_Main.Size = new System.Drawing.Size(852, 606);
            this.panel_Main.TabIndex = 0;
            // 
            // panel_HouseInfo
            // 
            this.panel_HouseInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_HouseInfo.Controls.Add(this.label_HouseInfo);
            this.panel_HouseInfo.Location = new System.Drawing.Point(7, 4);
            this.panel_HouseInfo.Name = "panel_HouseInfo";
            this.panel_HouseInfo.Size = new System.Drawing.Size(838, 30);
            this.panel_HouseInfo.TabIndex = 1;
            // 
            // label_HouseInfo
            // 
            this.label_HouseInfo.AutoSize = true;
            this.label_HouseInfo.Location = new System.Drawing.Point(5, 8);
            this.label_HouseInfo.Name = "label_HouseInfo";
            this.label_HouseInfo.Size = new System.Drawing.Size(95, 12);
            this.label_HouseInfo.TabIndex = 0;
            this.label_HouseInfo.Text = "label_HouseInfo";
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabPage_Log);
            this.tabControl.Controls.Add(this.tabPage_Add);
            this.tabControl.Location = new System.Drawing.Point(3, 40);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(846, 563);
            this.tabControl.TabIndex = 0;
            // 
            // tabPage_Log
            // 
            this.tabPage_Log.BackColor = System.Drawing.Color.White;
            this.tabPage_Log.Controls.Add(this.panel_DataList);
            this.tabPage_Log.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Log.Name = "tabPage_Log";
            this.tabPage_Log.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_Log.Size = new System.Drawing.Size(838, 537);
            this.tabPage_Log.TabIndex = 0;
            this.tabPage_Log.Text = "跟进记录";
            // 
            // panel_DataList
            // 
            this.panel_DataList.Controls.Add(this.pager_Log);
            this.panel_DataList.Controls.Add(this.linkLabel_Refresh);
            this.panel_DataList.Controls.Add(this.dgv_FollowUp);
            this.panel_DataList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_DataList.Location = new System.Drawing.Point(3, 3);
            this.panel_DataList.Name = "panel_DataList";
            this.panel_DataList.Size = new System.Drawing.Size(832, 531);
            this.panel_DataList.TabIndex = 308;
            // 
            // pager_Log
            // 
            this.pager_Log.AutoHideNav = true;
            this.pager_Log.BackColor = System.Drawing.Color.White;
            this.pager_Log.Font = new System.Drawing.Font("SimSun", 9F);
            this.pager_Log.Location = new System.Drawing.Point(7, 3);
            this.pager_Log.Margin = new System.Windows.Forms.Padding(0);
            this.pager_Log.Name = "pager_Log";
            this.pager_Log.PageIndex = 1;
            this.pager_Log.Size = new System.Drawing.Size(217, 26);
            this.pager_Log.TabIndex = 307;
            // 
            // linkLabel_Refresh
            // 
            this.linkLabel_Refresh.AutoSize = true;
            this.linkLabel_Refresh.Location = new System.Drawing.Point(231, 12);
            this.linkLabel_Refresh.Name = "linkLabel_Refresh";
            this.linkLabel_Refresh.Size = new System.Drawing.Size(29, 12);
            this.linkLabel_Refresh.TabIndex = 0;
            this.linkLabel_Refresh.TabStop = true;
            this.linkLabel_Refresh.Text = "刷新";
            this.linkLabel_Refresh.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_Refresh_LinkClicked);
            // 
            // dgv_FollowUp
            // 
            this.dgv_FollowUp.AllowUserToAddRows = false;
            this.dgv_FollowUp.AllowUserToResizeColumns = false;
            this.dgv_FollowUp.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv_FollowUp.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_FollowUp.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgv_FollowUp_Col_FollowUpType,
            this.dgv_FollowUp_Col_FollowConent,
            this.dgv_FollowUp_Col_FollowTime});
            this.dgv_FollowUp.Location = new System.Drawing.Point(3, 32);
            this.dgv_FollowUp.Name = "dgv_FollowUp";
            this.dgv_FollowUp.RowHeadersVisible = false;
            this.dgv_FollowUp.RowTemplate.Height = 23;
            this.dgv_FollowUp.Size = new System.Drawing.Size(826, 496);
            this.dgv_FollowUp.TabIndex = 1;
            // 
            // dgv_FollowUp_Col_FollowUpType
            // 
            this.dgv_FollowUp_Col_FollowUpType.HeaderText = "跟进类型";
            this.dgv_FollowUp_Col_FollowUpType.Name = "dgv_FollowUp_Col_FollowUpType";
            this.dgv_FollowUp_Col_FollowUpType.ReadOnly = true;
            this.dgv_FollowUp_Col_FollowUpType.Width = 180;
            // 
            // dgv_FollowUp_Col_FollowConent
            // 
            this.dgv_FollowUp_Col_FollowConent.HeaderText = "内容";
            this.dgv_FollowUp_Col_FollowConent.Name = "dgv_FollowUp_Col_FollowConent";
            this.dgv_FollowUp_Col_FollowConent.ReadOnly = true;
            this.dgv_FollowUp_Col_FollowConent.Width = 520;
            // 
            // dgv_FollowUp_Col_FollowTime
            // 
            this.dgv_FollowUp_Col_FollowTime.HeaderText = "时间";
            this.dgv_FollowUp_Col_FollowTime.Name = "dgv_FollowUp_Col_FollowTime";
            this.dgv_FollowUp_Col_FollowTime.ReadOnly = true;
            this.dgv_FollowUp_Col_FollowTime.Width = 120;
            // 
            // tabPage_Add
            // 
            this.tabPage_Add.Controls.Add(this.panel_Add);
            this.tabPage_Add.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Add.Name = "tabPage_Add";
            this.tabPage_Add.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_Add.Size = new System.Drawing.Size(838, 537);
            this.tabPage_Add.TabIndex = 1;
            this.tabPage_Add.Text = "写跟进";
            this.tabPage_Add.UseVisualStyleBackColor = true;
            // 
            // panel_Add
            // 
            this.panel_Add.BackColor = System.Drawing.Color.White;
            this.panel_Add.Controls.Add(this.label_SaveMsg);
            this.panel_Add.Controls.Add(this.label2);
            this.panel_Add.Controls.Add(this.label_FollowUpContentLength);
            this.panel_Add.Controls.Add(this.button_Save);
            this.panel_Add.Controls.Add(this.textBox_FollowUpContent);
            this.panel_Add.Controls.Add(this.label3);
            this.panel_Add.Controls.Add(this.comboBox_FollowUpType);
            this.panel_Add.Controls.Add(this.label1);
            this.panel_Add.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Add.Location = new System.Drawing.Point(3, 3);
            this.panel_Add.Name = "panel_Add";
            this.panel_Add.Size = new System.Drawing.Size(832, 531);
            this.panel_Add.TabIndex = 0;
            // 
            // label_SaveMsg
            // 
            this.label_SaveMsg.AutoSize = true;
            this.label_SaveMsg.ForeColor = System.Drawing.Color.Red;
            this.label_SaveMsg.Location = new System.Drawing.Point(183, 117);
            this.label_SaveMsg.Name = "label_SaveMsg";
            this.label_SaveMsg.Size = new System.Drawing.Size(83, 12);
            this.label_SaveMsg.TabIndex = 10;
            this.label_SaveMsg.Text = "label_SaveMsg";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(282, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 9;
            this.label2.Text = "1-10个字";
            // 
            // label_FollowUpContentLength
            // 
            this.label_FollowUpContentLength.AutoSize = true;
            this.label_FollowUpContentLength.ForeColor = System.Drawing.Color.Red;
            this.label_FollowUpContentLength.Location = new System.Drawing.Point(373, 93);
            this.label_FollowUpContentLength.Name = "label_FollowUpContentLength";
            this.label_FollowUpContentLength.Size = new System.Drawing.Size(167, 12);
            this.label_FollowUpContentLength.TabIndex = 8;
            this.label_FollowUpContentLength.Text = "label_FollowUpContentLength";
            // 
            // button_Save
            // 
            this.button_Save.Location = new System.Drawing.Point(92, 112);
            this.button_Save.Name = "button_Save";
            this.button_Save.Size = new System.Drawing.Size(75, 23);
            this.button_Save.TabIndex = 7;
            this.button_Save.Text = "保存";
            this.button_Save.UseVisualStyleBackColor = true;
            this.button_Save.Click += new System.EventHandler(this.button_Save_Click);
            // 
            // textBox_FollowUpContent
            // 
            this.textBox_FollowUpContent.Location = new System.Drawing.Point(92, 38);
            this.textBox_FollowUpContent.Multiline = true;
            this.textBox_FollowUpContent.Name = "textBox_FollowUpContent";
            this.textBox_FollowUpContent.Size = new System.Drawing.Size(275, 67);
            this.textBox_FollowUpContent.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(27, 41);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "跟进内容:";
            // 
            // comboBox_FollowUpType
            // 
            this.comboBox_FollowUpType.FormattingEnabled = true;
            this.comboBox_FollowUpType.Location = new System.Drawing.Point(92, 8);
            this.comboBox_FollowUpType.Name = "comboBox_FollowUpType";
            this.comboBox_FollowUpType.Size = new System.Drawing.Size(184, 20);
            this.comboBox_FollowUpType.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(27, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "跟进类型:";
            // 
            // pnlWaiting
            // 
            this.pnlWaiting.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlWaiting.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlWaiting.Controls.Add(this.label89);
            this.pnlWaiting.Controls.Add(this.pbWaiting);
            this.pnlWaiting.Location = new System.Drawing.Point(250, 245);
            this.pnlWaiting.Name = "pnlWaiting";
            this.pnlWaiting.Size = new System.Drawing.Size(239, 52);
            this.pnlWaiting.TabIndex = 293;
            // 
            // label89
            // 
            this.label89.AutoSize = true;
            this.label89.Location = new System.Drawing.Point(56, 32);
            this.label89.Name = "label89";
            this.label89.Size = new System.Drawing.Size(131, 12);
            this.label89.TabIndex = 1;
            this.label89.Text = "正在加载中，请稍等...";
            // 
            // pbWaiting
            // 
            this.pbWaiting.Location = new System.Drawing.Point(7, 5);
            this.pbWaiting.Name = "pbWaiting";
            this.pbWaiting.Size = new System.Drawing.Size(226, 20);
            this.pbWaiting.TabIndex = 0;
            this.pbWaiting.TabStop = false;
            // 
            // HouseFollowUpForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(852, 606);
            this.Controls.Add(this.panel_Main);
            this.Name = "HouseFollowUpForm";
            this.Text = "房源跟进";
            this.panel_Main.ResumeLayout(false);
            this.panel_HouseInfo.ResumeLayout(false);
            this.panel_HouseInfo.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabPage_Log.ResumeLayout(false);
            this.panel_DataList.ResumeLayout(false);
            this.panel_DataList.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_FollowUp)).EndInit();
            this.tabPage_Add.ResumeLayout(false);
            this.panel_Add.ResumeLayout(false);
            this.panel_Add.PerformLayout();
            this.pnlWaiting.ResumeLayout(false);
            this.pnlWaiting.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbWaiting)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel_Main;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPage_Log;
        private System.Windows.Forms.TabPage tabPage_Add;
        private System.Windows.Forms.Panel panel_Add;
        private System.Windows.Forms.ComboBox comboBox_FollowUpType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView dgv_FollowUp;
        private System.Windows.Forms.LinkLabel linkLabel_Refresh;
        private System.Windows.Forms.Button button_Save;
        private System.Windows.Forms.TextBox textBox_FollowUpContent;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel_HouseInfo;
        private System.Windows.Forms.Label label_HouseInfo;
        private Pager pager_Log;
        private System.Windows.Forms.Label label_FollowUpContentLength;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label_SaveMsg;
        private System.Windows.Forms.Panel pnlWaiting;
        private System.Windows.Forms.Label label89;
        private System.Windows.Forms.PictureBox pbWaiting;
        private System.Windows.Forms.Panel panel_DataList;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgv_FollowUp_Col_FollowUpType;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgv_FollowUp_Col_FollowConent;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgv_FollowUp_Col_FollowTime;
    }
}
