/*
 * Shows each posting website as one grid row with its bound user names, service end date and
 * action cells, and handles clicks on those cells. The Load handler fetches four icons and then
 * calls LoadData, which rebuilds every row from PostWebSiteManager's site list. The click handler
 * finds the clicked site through the hidden SiteId cell and acts according to the column: edit,
 * renew, register, delete or import. Edits and deletions refresh the manager and call LoadData
 * again, so the grid follows the refreshed list. Setting SelectSiteId before the form loads
 * highlights that site's row and scrolls to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using HouseClient.WebInfoImport;

namespace HouseClient
{
    public partial class UserAccountManager : BaseForm
    {
        public UserAccountManager()
        {
            InitializeComponent();
            // Wrapping lets the user names, which are joined with CRLF, show on separate lines
            // inside the 40-pixel rows.
            dgv_UserAccoutManager.RowsDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            HouseHelper.SetDoubleBuffered(dgv_UserAccoutManager, true);
        }

        /// <summary>
        /// InitializeComponent never assigns this field, so the components branch in Dispose is
        /// skipped.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// These icons are filled in by the Load handler, and LoadData puts them into cells, so
        /// rows built before Load would get null images.
        /// </summary>
        private Image imgAdd          = null;
        private Image imgEdit         = null;
        private Image imgDelete       = null;
        private Image imgSpacer       = null;
        /// <summary>
        /// Zero means no selection, because LoadData highlights a row only when this value is
        /// greater than zero.
        /// </summary>
        private int selectSiteId = 0;
        public int SelectSiteId { get => selectSiteId; set => selectSiteId = value; }

        private void UserAccountManager_Load(object sender, EventArgs e)
        {
            dgv_UserAccoutManager.AutoGenerateColumns = false;
            dgv_UserAccoutManager.AllowUserToAddRows = false;

            imgAdd = ResourceManager.GetImage("Images.btn_add_user_account.gif");
            imgEdit = ResourceManager.GetImage("Images.btn_edit_user_account.gif");
            imgDelete = ResourceManager.GetImage("Images.btn_del_user_account.gif");
            imgSpacer = ResourceManager.GetImage("Images.Spacer.gif");
            this.LoadData();
        }

        private void LoadData()
        {
            // Clearing first keeps repeated calls after a refresh from adding the same sites
            // twice.
            this.dgv_UserAccoutManager.Rows.Clear();

            List<PostWebSite> webSiteList = PostWebSiteManager.Instance.WebSiteList;

            foreach (PostWebSite ws in webSiteList)
            {
                // The count is read before Add, so it is the index of the row that Add appends.
                int idx = dgv_UserAccoutManager.Rows.Count;
                dgv_UserAccoutManager.Rows.Add();
                var row = dgv_UserAccoutManager.Rows[idx];
                row.Height = 40;

                row.Cells["SiteId"].Value = ws.SiteId;
                row.Cells["SiteImage"].Value = ws.SiteImage;
                row.Cells["SiteName"].Value = ws.SiteName;

                List<PostWebSiteUser> users = ws.SiteUsers;
                if (users != null && users.Count > 0)
                {
                    // The separator goes only before names after the first, so users "a" and "b"
                    // give "a\r\nb" with no trailing break.
                    StringBuilder sb_userNames = new StringBuilder(128);
                    foreach (var wsu in users)
                    {
                        if (sb_userNames.Length > 0)
                        {
                            sb_userNames.Append("\r\n");
                        }
                        sb_userNames.Append(wsu.UserName);
                    }
                    row.Cells["SiteUser_UserName"].Value = sb_userNames.ToString();
                    // Only paid sites show an end date; a free site with users leaves this cell
                    // empty.
                    if (!ws.Free)
                    {
                        row.Cells["ServiceEndTime"].Value = ws.ServiceEndTime.ToShortDateString();
                    }
                }
                else
                {
                    // The register link text is set only for sites with no users.
                    row.Cells["Register"].Value = "去网站注册";
                }

                // Setting the scroll index inside the loop scrolls the grid to the matching row as
                // soon as that row is built.
                if (SelectSiteId > 0 && SelectSiteId == ws.SiteId)
                {
                    row.DefaultCellStyle.BackColor = ColorDefined.GetPostRightColor;
                    dgv_UserAccoutManager.FirstDisplayedScrollingRowIndex = row.Index;
                }

                // HasAddedUser picks both the edit or add icon and the delete icon; sites without
                // an added user show the spacer image in the delete column instead.
                row.Cells["UpdateAccount"].Value = ws.HasAddedUser ? imgEdit : imgAdd;
                if (ws.HasAddedUser)
                {
                    row.Cells["dcDelete"].Value = imgDelete;
                }
                else
                {
                    row.Cells["dcDelete"].Value = imgSpacer;
                }

                // A free site shows a red, never-underlined "免费". A paid site with users and
                // posting disabled shows "续费". Any other site leaves the cell empty.
                DataGridViewLinkCell cell = row.Cells[ "Renew" ] as DataGridViewLinkCell;
                if (ws.Free)
                {
                    cell.Value = "免费";
                    cell.LinkColor = Color.Red;
                    cell.VisitedLinkColor = Color.Red;
                    cell.LinkBehavior = LinkBehavior.NeverUnderline;
                }
                else
                {
                    if (ws.Users.Count > 0 && !ws.EnabledPost)
                    {
                        cell.Value = "续费";
                    }
                }
                // The import link appears only for sites whose key name
                // WebInfoImportGlobal.ContainsWebsit accepts.
                if (HouseClient.WebInfoImport.WebInfoImportGlobal.ContainsWebsit(ws.SiteKeyName))
                {
                    row.Cells["Import"].Value = "导入房源";
                }
            }
        }

        private void dgv_UserAccoutManager_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // The site id comes from the current row's hidden SiteId cell. If no site in the
            // manager's list has that id, the click does nothing.
            int siteId = int.Parse(dgv_UserAccoutManager.CurrentRow.Cells["SiteId"].Value.ToString());

            PostWebSite ws = PostWebSiteManager.Instance.WebSiteList.Find(ws2 => { return ws2.SiteId == siteId; });
            if (ws != null)
            {
                if (e.ColumnIndex == dgv_UserAccoutManager.Columns["UpdateAccount"].Index)
                {
                    ShowEditUserAccoutForm(ws, false);
                }
                else if (e.ColumnIndex == dgv_UserAccoutManager.Columns["Renew"].Index)
                {
                    if (!ws.Free)
                    {
                        // The payment URL is built from the site id format string, and the current
                        // user's URL-encoded name and password are added as query parameters.
                        MainForm.GotoWebSite(string.Format(StringResource.OnlinePayBySiteIdUrl, ws.SiteId)
                            + "&username=" + System.Web.HttpUtility.UrlEncode(HouseGlobal.CurrentUser.UserName)
                            + "&password=" + System.Web.HttpUtility.UrlEncode(HouseGlobal.CurrentUser.Password));
                    }
                }
                else if (e.ColumnIndex == dgv_UserAccoutManager.Columns["Register"].Index)
                {
                    MainForm.GotoWebSite(ws.RegUrl);
                }
                else if (e.ColumnIndex == dgv_UserAccoutManager.Columns["dcDelete"].Index)
                {
                    // With exactly one user, the user is asked to confirm and the account is
                    // deleted here. A result of 200 refreshes the data and reloads the grid, and
                    // any other result shows the daily-limit message. With several users, the edit
                    // form opens in delete mode instead.
                    if ((ws.SiteUsers != null) && (ws.SiteUsers.Count > 0))
                    {
                        if (ws.SiteUsers.Count == 1)
                        {
                            if (ShowConfirm("您确认删除 " + ws.SiteName + " -(" + ws.SiteUsers[0].UserName + ")？") == DialogResult.Yes)
                            {
                                int result = EditSiteUser.DeleteSiteUser(ws.SiteUsers[0].Id);
                                if (result == 200)
                                {
                                    PostWebSiteManager.Instance.Refresh();
                                    this.LoadData();
                                    ShowInfo("操作成功");
                                }
                                else {
                                    ShowInfo("每日修改账号信息不能超过 6 次");
                                }
                            }
                        }
                        else
                        {
                            ShowEditUserAccoutForm(ws, true);
                        }
                    }
                }
                else if (e.ColumnIndex == dgv_UserAccoutManager.Columns["Import"].Index) 
                {
                    // A site with no bound accounts gets a message and the edit form for binding,
                    // and the method returns without opening the import form.
                    if (ws.SiteUsers == null || ws.SiteUsers.Count == 0)
                    {
                        MessageBox.Show("绑定账号后才能导入房源，请先绑定账号！");
                        ShowEditUserAccoutForm(ws, false);
                        return;
                    }
                    MainForm.Instance.ShowImportWebsiteHouseForm(ws.SiteKeyName);
                }
            }
        }

        #region 修改用户
        /// <summary>
        /// Opens the edit dialog modally and gives it a handler that refreshes the manager and
        /// rebuilds this grid. The using block disposes the form once ShowDialog returns.
        /// </summary>
        private void ShowEditUserAccoutForm(PostWebSite webSite, bool isDelete)
        {
            using (EditSiteUser form = new EditSiteUser())
            {
                form.Icon = this.Icon;
                form.PostWebSite = webSite;
                form.RefreshHanlder = delegate() {
                    PostWebSiteManager.Instance.Refresh();
                    this.LoadData();
                };
                if (isDelete)
                {
                    // Delete mode is set before ShowDialog so that it applies while the dialog is
                    // open.
                    form.SetIsDelete();
                }

                form.ShowDialog();
            }
        }
        #endregion
    }
}
