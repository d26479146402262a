/*
 * A form that lists where a house record was posted. Setting HouseId to a positive value fills a
 * grid from the local HousePostTable, one row per post whose site is known, and clicking the link
 * column opens that row's stored address. In online save mode the setter first compares the local
 * record's update time with CurrentData's. If the record is missing or the times differ, it asks
 * the cloud helper to fetch the house data and fills the grid in that call's callback; otherwise
 * it fills the grid at once. CurrentData must be set before HouseId, since the setter reads it in
 * online mode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using HouseCommon ;

namespace HouseClient
{
    public class ShowHistory : BaseForm
    {
        #region private class

        private System.Windows.Forms.DataGridView dgvHistory;
        private System.Windows.Forms.DataGridViewImageColumn dcImage;
        private System.Windows.Forms.DataGridViewTextBoxColumn  dcSiteName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dcAccount;
        private System.Windows.Forms.DataGridViewTextBoxColumn dcPostTime;
        private System.Windows.Forms.DataGridViewLinkColumn dcUrl ;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion
        private HouseData aq;
        /// <summary>
        /// Times are compared as text in this format, so they match only to the second:
        /// 10:00:00.300 and 10:00:00.900 count as equal.
        /// </summary>
        string format = "yyyy-MM-dd HH:mm:ss";

        public ShowHistory()
        {
            this.InitializeComponent();
            HouseHelper.SetDoubleBuffered(this.dgvHistory, true);
        }


        public HouseData CurrentData
        {
            get { return aq; }
            set { aq = value; }
        }

        int _houseId = 0;
        public int HouseId
        {
            get 
            {
                return _houseId; 
            }
            set
            {
                // Stored before the checks because BindPostList reads HouseId for its query; zero
                // or negative values are kept but load nothing.
                _houseId = value;
                if (value > 0)
                {
                    // 判断修改时间是否相同
                    if (HouseGlobal.CurrentUser.SaveModel == HouseSaveMode.OnLine)
                    {
                        HouseData data = HouseDbHelper.GetHouseData(CurrentData.DbId);
                        if (data==null||data.UpdateTime.ToString(format) != CurrentData.UpdateTime.ToString(format))
                        {
                            CouldAres.CouldHelper.GetHouseData(CurrentData.DbId,
                                (temp) =>
                                {
                                    // The callback ignores its argument and rebinds from the local
                                    // table.
                                    this.BindPostList();
                                });
                        }
                        else
                        {
                            // 显示发布记录
                            BindPostList();
                        }
                    }
                    else
                    {
                        // 显示发布记录
                        BindPostList();
                    }
                }
            }
        }

        /// <summary>
        /// Appends one row per matching post without clearing the grid first, so each positive
        /// HouseId set adds its rows to those already shown.
        /// </summary>
        private void BindPostList()
        {
            DataSet set = DbHelper.ExecuteQueryDataSet("SELECT [SiteId],[PostTime],[Title],[Url],[AccountName] FROM [HousePostTable] WHERE [HouseId]="+HouseId.ToString());
            foreach (DataRow dr in set.Tables[0].Rows)
            {
                // Columns are read by position in the SELECT order: 0 SiteId, 1 PostTime, 2 Title,
                // 3 Url, 4 AccountName.
                int siteId =Convert.ToInt32( dr[0]);
                string postTime = Convert.ToDateTime(dr[1]).ToString();
                string title = dr[2].ToString();
                string url = dr[3].ToString();
                PostWebSite site = PostWebSiteManager.Instance.GetPostWebSite(siteId);
                // Posts whose site id PostWebSiteManager does not return are skipped.
                if (null != site)
                {
                    dgvHistory.Rows.Add();
                    DataGridViewRow row = dgvHistory.Rows[dgvHistory.Rows.Count - 1];
                    Image image = site.SiteImage;
                    if (image == null)
                    {
                        // A site without an image gets the spacer and keeps the template height of
                        // 23; only rows with a real image grow to 40.
                        image = ResourceManager.GetImage("Images.Spacer.png");
                    }
                    else
                    {
                        row.Height = 40;
                    }
                    row.Cells[0].Value = image;
                    row.Cells[1].Value = site.SiteName;
                    if (dr[4] !=DBNull.Value)
                    {
                        row.Cells[2].Value = dr[4].ToString();
                    }
                    row.Cells[3].Value = postTime;
                    row.Cells[4].Value = "查看";
                    // The address lives in the row Tag, not in a cell; the link cell only shows
                    // text, and dgvHistory_CellClick reads the Tag back.
                    row.Tag = url;
                }
            }
        }

        private void dgvHistory_CellClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // RowIndex -1 is the header row; column 4 is the link column dcUrl.
            if (e.RowIndex >-1 && e.ColumnIndex == 4)
            {
                string url = dgvHistory.Rows[e.RowIndex].Tag as string;
                if (!string.IsNullOrEmpty(url))
                {
                    try
                    {
                        HouseGlobal.OpenUrl(url);
                    }
                    catch(Exception ex)
                    {
                        // Open failures are logged and shown instead of thrown.
                        LogManager.Error("dgvHistory_CellClick",ex);
                        this.ShowInfo(ex.Message);
                    }
                    
                }
                else
                {
                    ShowError("发布成功，但地址没有保存", this.dgvHistory);
                }
            }
        }

        #region Windows 窗体设计器生成的代码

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

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.dgvHistory = new System.Windows.Forms.DataGridView();
            this.dcImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.dcSiteName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dcAccount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dcPostTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dcUrl = new System.Windows.Forms.DataGridViewLinkColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvHistory)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvHistory
            // 
            this.dgvHistory.AllowUserToAddRows = false;
            this.dgvHistory.AllowUserToDeleteRows = false;
            this.dgvHistory.AllowUserToResizeColumns = false;
            this.dgvHistory.AllowUserToResizeRows = false;
            this.dgvHistory.BackgroundColor = System.Drawing.Color.White;
            this.dgvHistory.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvHistory.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dcImage,
            this.dcSiteName,
            this.dcAccount,
            this.dcPostTime,
            this.dcUrl});
            this.dgvHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvHistory.Location = new System.Drawing.Point(0, 0);
            this.dgvHistory.Name = "dgvHistory";
            this.dgvHistory.RowHeadersVisible = false;
            this.dgvHistory.RowTemplate.Height = 23;
            this.dgvHistory.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgvHistory.Size = new System.Drawing.Size(673, 368);
            this.dgvHistory.TabIndex = 0;
            this.dgvHistory.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvHistory_CellClick);
            // 
            // dcImage
            // 
            this.dcImage.Frozen = true;
            this.dcImage.HeaderText = "网站";
            this.dcImage.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Stretch;
            this.dcImage.Name = "dcImage";
            this.dcImage.ReadOnly = true;
            this.dcImage.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dcSiteName
            // 
            this.dcSiteName.FillWeight = 120F;
            this.dcSiteName.Frozen = true;
            this.dcSiteName.HeaderText = "网站名称";
            this.dcSiteName.Name = "dcSiteName";
            this.dcSiteName.ReadOnly = true;
            this.dcSiteName.Width = 120;
            // 
            // dcAccount
            // 
            this.dcAccount.FillWeight = 140F;
            this.dcAccount.Frozen = true;
            this.dcAccount.HeaderText = "账号";
            this.dcAccount.Name = "dcAccount";
            this.dcAccount.ReadOnly = true;
            this.dcAccount.Width = 140;
            // 
            // dcPostTime
            // 
            this.dcPostTime.FillWeight = 120F;
            this.dcPostTime.Frozen = true;
            this.dcPostTime.HeaderText = "发布时间";
            this.dcPostTime.Name = "dcPostTime";
            this.dcPostTime.ReadOnly = true;
            this.dcPostTime.Width = 120;
            // 
            // dcUrl
            // 
            this.dcUrl.Frozen = true;
            this.dcUrl.HeaderText = "发布地址";
            this.dcUrl.Name = "dcUrl";
            this.dcUrl.ReadOnly = true;
            // 
            // ShowHistory
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(673, 368);
            this.Controls.Add(this.dgvHistory);
            this.Name = "ShowHistory";
            this.Text = "ShowHistory";
            ((System.ComponentModel.ISupportInitialize)(this.dgvHistory)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
