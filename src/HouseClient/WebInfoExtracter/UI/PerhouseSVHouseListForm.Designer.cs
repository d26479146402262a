namespace HouseClient.WebInfoExtracter.UI
{
    partial class PerhouseSVHouseListForm
    {
        #region 窗口控件

        public System.Windows.Forms.Panel MainPanel;

        private void InitializeComponent() {
            this.MainPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(576, 517);
            this.MainPanel.TabIndex = 1;
            // 
            // PerhouseSVHouseListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(576, 517);
            this.Controls.Add(this.MainPanel);
            this.Name = "PerhouseSVHouseListForm";
            this.Text = "PerhouseSVHouseListForm";
            this.Load += new System.EventHandler(this.PerhouseSVHouseListForm_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
