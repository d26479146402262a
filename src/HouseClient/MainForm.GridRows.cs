/*
 * Fills and maintains the rows of the sale and rent house grids, and handles their click,
 * context-menu, filter, delete, copy and edit events. ReSetGridRowValue writes one HouseData into
 * a row, walking the visible configured columns in order, and can also save the record either to
 * the cloud or to the local database. sellSelList and rentSelList hold the DbIds of ticked rows,
 * so the checkbox column survives reloads; cell clicks, saves and edits all update these lists.
 * Edits go through EditHouseData, which opens a modal editor on a clone and then saves, moves the
 * row between grids if the type changed, and refreshes or re-searches. Deletion first removes grid
 * rows and URLs, then deletes by DbId in a single cloud call or once per id locally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Gipmis.Client.Controls;
using HouseClient.CouldAres;
using HouseClient.UI.Controls;
using HouseCommon;
using HousePostBaseManager;
using HousePostCommon;
using HouseResource;
namespace HouseClient
{
    public partial class MainForm : Form
    {

        public static string NotifyCode = string.Empty;
        public static MainForm Instance = null;

        #region 初始数据
        /// <summary>
        /// Paints a row from data and, when isSave is true, also persists the record. A null row
        /// returns at once, so nothing is saved either.
        /// </summary>
        private void ReSetGridRowValue(DataGridViewRow lastRow, HouseData data, bool isSave)
        {
            if (lastRow == null)
            {
                return;
            }

            // The base colour depends only on the record type. Failing CheckBaseInfo overrides it,
            // and that check takes priority over the status literal compared below.
            Color newRowColor = data.DataType == HouseDataType.Sell ? HouseHelper.GetColor(0xFFFBCE) : HouseHelper.GetColor(0xDFFFE3);
            if (!data.CheckBaseInfo())
            {
                newRowColor = HouseHelper.GetColor(0xFFBCBC);
            }
            else if (data.Status == "重点推荐")
            {
                newRowColor = HouseHelper.GetColor(0xC1DAFF);
            }

            lastRow.DefaultCellStyle.BackColor = newRowColor;
            List<int> selIds = data.DataType == HouseDataType.Sell ? sellSelList : rentSelList;

            // Cell 0 is the selection checkbox, restored from the per-type list of selected DbIds.
            lastRow.Cells[0].Value = selIds.Contains(data.DbId);
            List<HouseColumn> columns = null;
            if (data.DataType == HouseDataType.Sell)
            {
                columns = HouseColumnConfig.Instance.SellColumns;
            } 
            else
            {
                columns = HouseColumnConfig.Instance.RentColumns;
            }

            // Data cells start at 1 because cell 0 is the checkbox. colIndex only advances for
            // visible columns, so the grid's columns must follow the visible entries of the config
            // list in the same order, or values land in the wrong cells.
            int colIndex = 1;
            foreach (HouseColumn col in columns)
            {
                if (!col.Visible)
                {
                    continue;
                }

                switch (col.EnName)
                {
                    case "Key":
                        // Several cases below write nothing when the source is empty or zero, so
                        // the cell keeps whatever value it already held rather than being blanked.
                        lastRow.Cells[colIndex].Value = data.IsHaveKey ? "有" : string.Empty;
                        break;
                    case "AreaName":
                        if (!string.IsNullOrEmpty(data.AreaName))
                        {
                            lastRow.Cells[colIndex].Value = data.AreaName;
                        }
                        
                        break;
                    case "Title":
                        if (!string.IsNullOrEmpty(data.Title))
                        {
                            lastRow.Cells[colIndex].Value = data.Title;
                        }
                        break;
                    case "Images":
                        string name = data.IsMorePic ? "Images.More.gif" : "Images.Spacer.png";
                        lastRow.Cells[colIndex].Value = ResourceManager.GetImage(name);
                        break;
                    case "HouseType":
                        lastRow.Cells[colIndex].Value = data.HouseType.ToString();
                        break;
                    case "BuildArea":
                        lastRow.Cells[colIndex].Value = data.BuildArea.ToString();
                        break;
                    case "Price":
                        lastRow.Cells[colIndex].Value = data.Price.ToString();
                        break;
                    case "Location":
                        if (!string.IsNullOrEmpty(data.HouseOri))
                        {
                            lastRow.Cells[colIndex].Value = data.HouseOri;
                        }
                        break;
                    case "Floor":
                        lastRow.Cells[colIndex].Value = data.HouseFloor;
                        break;
                    case "CreateDate":
                        lastRow.Cells[colIndex].Value = data.UpdateTime.ToString("yyyy-MM-dd HH:mm");
                        break;
                    case "Fitment":
                        if (!string.IsNullOrEmpty(data.FitmentType))
                        {
                            lastRow.Cells[colIndex].Value = data.FitmentType;
                        }
                        break;
                    case "HouseAge":
                        lastRow.Cells[colIndex].Value = data.HouseAge;
                        break;
                    case "HouseStatus":
                        // The cell at this index is cast to a combo-box column. A status missing
                        // from its Items is added first, because a combo-box cell whose value is
                        // not among its column's items raises a DataGridView data error.
                        DataGridViewComboBoxColumn boxColumn = (DataGridViewComboBoxColumn)lastRow.DataGridView.Columns[colIndex];
                        if (!boxColumn.Items.Contains(data.Status))
                        {
                            boxColumn.Items.Add(data.Status);
                        }
                        lastRow.Cells[colIndex].Value = data.Status;

                        // Overrides the row colour for this one cell only, so the status editor
                        // always shows on white.
                        lastRow.Cells[colIndex].Style.BackColor = Color.White;
                        break;
                    case "dcViewHistory":
                        if (data.HasPosted)
                        {
                            lastRow.Cells[colIndex].Value = "查看";
                        }
                        else
                        {
                            lastRow.Cells[colIndex].Value = "未发布";
                        }

                        break;
                    case "AgvPrice":
                        // Unit price defaults to 0 and is only computed when both price and area
                        // are positive, which also rules out dividing by zero. Sale:
                        // price*10000/area, e.g. 120 and 100 give "12000.00". Rent: price/30/area,
                        // e.g. 3000 and 100 give "1.00".
                        float agvPrice = 0;
                        bool isAdd = true;
                        if (!(data.Price > 0))
                        {
                            isAdd = false;
                        }

                        if (!(data.BuildArea > 0))
                        {
                            isAdd = false;
                        }

                        if (isAdd)
                        {
                            agvPrice = data.DataType == HouseDataType.Sell ? (data.Price * 10000) / data.BuildArea : data.Price / 30 / data.BuildArea;
                        }

                        lastRow.Cells[colIndex].Value = agvPrice.ToString("F2");
                        break;
                    case "FlowCount":
                        if (data.FlowCount > 0)
                        {
                            lastRow.Cells[colIndex].Value = data.FlowCount.ToString();
                        }
                        break;
                    case "DaikanCount":
                        if (data.DaikanCount > 0)
                        {
                            lastRow.Cells[colIndex].Value = data.DaikanCount.ToString();
                        }
                        break;
                    case "CName":
                        // The customer columns write a value only when CustomerData exists and the
                        // field is non-empty. A null CustomerData counts the same as an empty
                        // field.
                        bool isAdd2 = data.CustomerData != null ? string.IsNullOrEmpty(data.CustomerData.Customer) : true;
                        if (!isAdd2)
                        {
                            lastRow.Cells[colIndex].Value = data.CustomerData.Customer;
                        }
                        break;
                    case "CTel":
                        bool isAdd3 = data.CustomerData != null ? string.IsNullOrEmpty(data.CustomerData.CustomerTel) : true;
                        if (!isAdd3)
                        {
                            lastRow.Cells[colIndex].Value = data.CustomerData.CustomerTel;
                        }
                        break;
                    case "CAddress":
                        bool isAdd4 = data.CustomerData != null ? string.IsNullOrEmpty(data.CustomerData.HouseAddress) : true;
                        if (!isAdd4)
                        {
                            lastRow.Cells[colIndex].Value = data.CustomerData.HouseAddress;
                        }
                        break;
                    default:
                        break;
                }

                colIndex++;
            }

            if (isSave)
            {
                // In cloud mode the save is handed to CouldHelper, with IsCheckRepeat set to 1 on
                // the record first. The local branch saves to HouseDbHelper, ticks the record, and
                // switches the view to its type and sub type.
                if (HouseGlobal.CurrentUser.SaveModel == HouseSaveMode.Cloud)
                {
                    ShowTip("正在保存房源....");
                    data.IsCheckRepeat = 1;
                    SaveHouse(data);
                }
                else
                {
                    HouseDbHelper.SaveHouseData(data);

                    List<int> selectList = null;
                    if (data.DataType == HouseDataType.Rent)
                    {
                        selectList = rentSelList;
                    }
                    else
                    {
                        selectList = sellSelList;
                    }
                    // Adding the DbId marks the saved record as ticked, and the Contains check
                    // keeps the list free of duplicates.
                    if (!selectList.Contains(data.DbId))
                    {
                        selectList.Add(data.DbId);
                    }

                    // The tab index is taken straight from the numeric DataType, so tab order must
                    // match the enum values (the sale grid is tab 0 and the rent grid tab 1
                    // elsewhere in this class). The sub type is synced in both branches.
                    if (mainTab.SelectedIndex != (int)data.DataType)
                    {
                        mainTab.SelectedIndex = (int)data.DataType;

                        if (CurHouseSubType != (int)data.SubType)
                        {
                            CurHouseSubType = (int)data.SubType;
                        }
                    }
                    else
                    {
                        if (CurHouseSubType != (int)data.SubType)
                        {
                            CurHouseSubType = (int)data.SubType;
                        }
                    }
                }
            }


        }
        private void SaveHouse(HouseData data)
        {
            // Starts a cloud save. The completion callback is given an empty body, so this method
            // returns without waiting for or inspecting the result.
            HouseClient.CouldAres.CouldHelper.SaveHouseData(data, (returnFlag, obj) =>
            {
            });
        }

        /// <summary>
        /// 通过SiteKeyName获取SiteUserInfo列表
        /// </summary>
        private List<SiteUserInfo> GetSiteUserListByPostUser(List<PostWebSite> list, List<int> accountIndexs)
        {
            // Builds the account list for every chosen site. It reconciles accounts registered
            // with SiteUserManager against the site's post users, matched on Id plus UserName, and
            // returns all of them concatenated in site order.
            List<SiteUserInfo> sslist = new List<SiteUserInfo>(list.Count);

            foreach (PostWebSite pwSite in list)
            {  
                //获取站点注册的账号信息
                List<SiteUserInfo> siteUserList = SiteUserManager.Instance.GetSiteUserInfo(pwSite.SiteKeyName);
              
                List<SiteUserInfo> pcUserList = null; 
                if (siteUserList == null)
                {
                    pcUserList = new List<SiteUserInfo>();
                }
                else
                {
                    // GetRange(0, Count) gives a new list, so removing entries below does not
                    // shrink the manager's own list.
                    pcUserList = siteUserList.GetRange(0,siteUserList.Count);
                }

                List<PostWebSiteUser> itemList = pwSite.Users;
                // When indexes are given, this keeps only the post users at those positions. It
                // changes pwSite.Users in place. Walking backwards keeps the indices still to be
                // checked valid: for users [a,b,c] and indexes [0,2], position 2 is kept, 1 is
                // removed and 0 is kept, leaving [a,c].
                if(accountIndexs!=null && accountIndexs.Count>0)
                {
                    for (int i = itemList.Count - 1; i > -1; i--)
                    {
                         PostWebSiteUser ww = itemList[i];
                         if (!accountIndexs.Contains(i))
                         {
                             itemList.RemoveAt(i);
                             continue;
                         }
                    }
                }
                //删除多余的行程
                for (int i = pcUserList.Count - 1; i > -1; i--)
                {
                    bool isExist = false;
                    int index = 0;
                    foreach (PostWebSiteUser pwsu in itemList)
                    {
                        PostWebSiteUser tempP = pwsu;

                        if (CrawlHelper.EqualsString(tempP.UserName, pcUserList[i].UserName) &&
                            pcUserList[i].Id == tempP.Id)
                        {
                            isExist = true;
                            break;
                        }
                        index = index + 1;
                    }

                    if (!isExist)
                    {
                        pcUserList.RemoveAt(i);
                    }
                }

                // For each post user, a matching registered account gets its password overwritten.
                // Otherwise a new SiteUserInfo is registered with the manager and added to this
                // site's result.
                foreach(PostWebSiteUser pwsu in itemList)
                {
                    PostWebSiteUser tempP = pwsu;
                    bool isExist = false;
                    foreach (SiteUserInfo sui in pcUserList)
                    {
                        SiteUserInfo oldInfo = sui;
                        if (oldInfo.Id == tempP.Id && CrawlHelper.EqualsString(oldInfo.UserName, tempP.UserName))
                        {
                            oldInfo.Password = tempP.Password;
                            isExist = true;
                            break;
                        }
                    }
                    if (!isExist)
                    {
                        SiteUserInfo sInfo = new SiteUserInfo { Id = tempP.Id, Password = tempP.Password, SiteName = pwSite.SiteKeyName, UserName = tempP.UserName };
                        SiteUserManager.Instance.AppendUserInfo(sInfo);
                        if (!pcUserList.Contains(sInfo))
                        {
                            pcUserList.Add(sInfo);
                        }
                    }
                }
                sslist.AddRange(pcUserList);
            }
            return sslist;
        }

        /// <summary>
        /// Handles both expand buttons. The sender decides whether the sale or the rent flag and
        /// splitter are toggled. The button image is flipped in place on every click, so the image
        /// direction stays in step with the flag only if both start in agreement.
        /// </summary>
        private void btnSellExpand_Click(object sender, EventArgs e)
        {
            ImageButton btn = sender as ImageButton;
            bool btnFlag = false;
            XSplitContainer mainSplit = null;

            if (btn == btnSellExpand)
            {
                this.sellExpand = !this.sellExpand;

                mainSplit = this.mainSplit;
                btnFlag = this.sellExpand;
            }
            else
            {
                this.rentExpand = !this.rentExpand;

                mainSplit = this.xSplitContainer1;
                btnFlag = this.rentExpand;
            }

            btn.Image.RotateFlip(RotateFlipType.Rotate180FlipX);
            // The splitter goes to 57 when the toggled flag is true and to 31 when it is false.
            if (btnFlag)
            {
                mainSplit.SplitterDistance = 57;
            }
            else
            {
                mainSplit.SplitterDistance = 31;
            }
        }
        #endregion

        #region 数据过滤

        private void cbSell_CheckedChanged(object sender, EventArgs e)
        {
            // Each filter change returns its tab's pager to page 1 before searching, so a new
            // filter never starts on a page past the end of the new results.
            ReSetPageIndex();
            btnSearch_Click(sender, e);
        }
        #endregion

        private void txtRentArea_TextChanged(object sender, EventArgs e)
        {
            ReSetPageIndex();
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Resets every rent filter field. _valueChangeSearch is false only while the fields are
        /// cleared, then set back to true before the pager is reset and one explicit search runs.
        /// </summary>
        private void btnClearRent_Click(object sender, EventArgs e)
        {
            _valueChangeSearch = false;
            this.txtRentArea.Clear();
            this.cbRentHouseType.SelectedIndex = 0;
            this.txtRentStartPrice.Clear();
            this.txtRentStartSize.Clear();
            this.txtRentEndAreaSize.Clear();
            this.txtRentEndPrice.Clear();
            this.txtRentMobileNo.Clear();
            this.txtRentName.Clear();
            this.txtRentFloor.Clear();
            this.txtRentFloorCount.Clear();
            this.cbRentStatus.Text = string.Empty;
            // Clears the sort arrow of the sorted column, if there is one, so the header no longer
            // shows a sort direction.
            if (this.dataGridRent.SortedColumn != null)
            {
                this.dataGridRent.SortedColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
            }
            _valueChangeSearch = true;
            pgRent.SetPager(0, 0);
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Returns the ticked records of the grid on the current tab, where tab 1 means the rent
        /// grid and any other index the sale grid. Ticked rows whose record fails CheckBaseInfo are
        /// left out, so callers can get fewer items than are ticked, or none.
        /// </summary>
        List<HouseData> CurSelectList
        {
            get
            {
                DevDataGridView grid = this.dataGrid;
                if (mainTab.SelectedIndex == 1)
                {
                    grid = this.dataGridRent;
                }
                // Commits any checkbox edit in progress, so a tick the user just made is already
                // in the cell Value read below.
                grid.EndEdit();
                List<HouseData> list = new List<HouseData>(grid.Rows.Count);
                foreach (DataGridViewRow row in grid.Rows)
                {
                    DataGridViewCheckBoxCell flagCell = row.Cells[0] as DataGridViewCheckBoxCell;
                    if (Convert.ToBoolean(flagCell.Value))
                    {
                        HouseData data = row.Tag as HouseData;
                        if (data.CheckBaseInfo())
                        {
                            list.Add(data);
                        }
                    }
                }
                return list;
            }
        }

 

        private void btnDeleteRent_Click(object sender, EventArgs e)
        {
            DeleteSelectedGridRows(this.dataGridRent);
        }

        /// <summary>
        /// On a right-click over a real cell (not a header, so both indexes are at least 0), this
        /// selects the cell and makes it current. It stores the row in _rowIndex for tmEdit_Click
        /// and opens the context menu at the cursor.
        /// </summary>
        private void dataGrid_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            DevDataGridView grid = sender as DevDataGridView;
            if (e.Button == MouseButtons.Right && e.RowIndex > -1 && e.ColumnIndex > -1)
            {
                if (!grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected)
                {
                    grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected = true;
                }

                grid.CurrentCell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                _rowIndex = e.RowIndex;
                cmGrid.Show(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);
            }
        }

        /// <summary>
        /// Shared handler for the row context menu. It works on the row saved in _rowIndex by the
        /// last right-click, in the grid of the current tab, and picks the action by comparing the
        /// sender with each menu item.
        /// </summary>
        private void tmEdit_Click(object sender, EventArgs e)
        {
            DevDataGridView grid = mainTab.SelectedIndex == 0 ? dataGrid : dataGridRent;
            var row = grid.Rows[_rowIndex];
            HouseData data = row.Tag as HouseData;
            ToolStripMenuItem lastItem = sender as ToolStripMenuItem;
            if (lastItem == tmEdit)
            {
                // Passes column 1 so that the double-click handler opens the editor. The follow-up
                // form opens instead only if that column is named FlowCount or DaikanCount.
                dataGrid_CellDoubleClick(grid, new DataGridViewCellEventArgs(1, _rowIndex));
            }
            else if (lastItem == tmCopy)
            {
                // Copy in cloud mode compares the locally stored record's UpdateTime with the
                // row's, to the second. If the local record is missing or differs, the record is
                // fetched from the cloud asynchronously behind the waiting panel. Otherwise the
                // local copy is used.
                if (HouseGlobal.CurrentUser.SaveModel == HouseSaveMode.Cloud)
                {
                    var format = "yyyy-MM-dd HH:mm:ss";
                    var newData = HouseDbHelper.GetHouseData(data.DbId);
                    if (newData == null || newData.UpdateTime.ToString(format) != data.UpdateTime.ToString(format))
                    {
                        pnlWaiting.Visible = true;
                        Action<HouseData> action = (hData) =>
                        {
                            pnlWaiting.Visible = false;
                            if (hData.CheckBaseInfo())
                            {
                                // A copy uses isDeep true, so EditHouseData clears the DbId and
                                // drops the row, and saving creates a new record instead of
                                // overwriting this one.
                                EditHouseData(row, hData, true);
                            }
                            else
                            {
                                Dialog.ShowTipInfo("验证房源信息失败，" + hData.LastMessage);
                            }
                        };
                       HouseClient.CouldAres.CouldHelper.GetHouseData(data.DbId, action);
                    }
                    else
                    {
                        EditHouseData(row, newData, true);
                    }
                }
                else
                {
                    EditHouseData(row, data, true);
                }
            }
            else if (lastItem == tmPrint)
            {
                HouseClientHelper.Ui.PrintForm print = new HouseClientHelper.Ui.PrintForm();
                print.Icon = this.Icon;
                print.ShowInTaskbar = true;
                print.BindData(data);
                print.ShowDialog();
            }
            else if (lastItem == tmDelete)
            {
                // After confirmation, the record's URL is dropped from dataUrlList and its row is
                // removed, before the record itself is deleted by DbId.
                if (DialogResult.Yes == BaseForm.ShowConfirm(deleteInfo))
                {
                    if (!string.IsNullOrEmpty(data.CurrentUrl))
                    {
                        dataUrlList.Remove(data.CurrentUrl);
                    }
                    grid.Rows.Remove(row);
                    DeleteHouse(new List<int>(new int[] { data.DbId }));
                }
            }
            else if (lastItem == tmDeleteSiteData)
            {
                // Site deletion and refresh take lists, so the single record is wrapped in a
                // one-item list.
                List<HouseData> list = new List<HouseData>(new HouseData[] { data });
                DeleteSiteHouseDataList(list);
            }
            else if (lastItem == tmRefresh)
            {
                List<HouseData> list = new List<HouseData>(new HouseData[] { data });
                RefreshHouseDataList(list);
            }
            else if (lastItem == tmFollowUp)
            {
                using (HouseFollowUpForm f = new HouseFollowUpForm(data))
                {

                    f.Icon = Icon;
                    f.ShowDialog();
                    if (f.IsSaveOk)
                    {
                        // A successful follow-up save re-runs the search so that the count columns
                        // reload. A null sender and args are passed here.
                        btnSearch_Click(null, null);
                    }
                }
            }
            else if (lastItem == tmShare)
            {
                using (ShareHouse f = new ShareHouse(new List<HouseData>() { data }))
                {
                    f.Icon = Icon;
                    f.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Deletes records from the posting sites. The site dialog must be saved with at least one
        /// site chosen. The dialog is kept in tempDeleteForm, and in cloud mode the full records
        /// are downloaded first, with BeginDelete run only if the download returns any.
        /// </summary>
        private void DeleteSiteHouseDataList(List<HouseData> list)
        {
            SelectPostSite selectDialog = CreateSelectPostDialog(PostAction.DeleteSiteHouse);
            if (selectDialog.IsSave)
            {
                tempDeleteForm = selectDialog;
                if (selectDialog.SelectSiteList.Count > 0)
                {
                    if (HouseGlobal.CurrentUser.SaveModel == HouseSaveMode.Cloud)
                    {
                        ShowTip("正在准备下载房源，请等待...");
                        Action<List<HouseData>> action = (dList) =>
                        {
                            if (dList.Count > 0)
                            {
                                BeginDelete(dList);
                            }
                            else
                            {
                                ShowTip("下载房源失败");
                            }
                        };
                        HouseClient.CouldAres.CouldHelper.DownloadList(list, action);
                    }
                    else
                    {
                        BeginDelete(list);
                    }
                }
            }
        }

        /// <summary>
        /// Handles two kinds of click: the column whose header text is "发布历史" opens the post
        /// history dialog for the row, and column 0 keeps the selection list in step with the
        /// checkbox.
        /// </summary>
        private void dataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex > -1)
            {
                DataGridView grid = sender as DataGridView;
                if(grid.Columns[e.ColumnIndex].HeaderText == "发布历史")
                {
                    ShowHistory history = new ShowHistory();
                    HouseData data = grid.Rows[e.RowIndex].Tag as HouseData;
                    history.CurrentData = data;
                    history.Text = "查看发布历史-" + data.Title; 
                    history.HouseId = data.DbId;
                    history.Icon = this.Icon;
                    history.ShowDialog();
                }
                else if (e.ColumnIndex == 0)
                {
                    HouseData data = grid.Rows[e.RowIndex].Tag as HouseData;
                    // The cell Value still holds the state from before this click, because the
                    // checkbox edit is not committed yet. So false means the row is being ticked
                    // and its DbId is added once, and true means it is being unticked and its DbId
                    // is removed.
                    bool flag = Convert.ToBoolean(grid.Rows[e.RowIndex].Cells[0].Value);

                   List<int> selectList = data.DataType == HouseDataType.Sell ? sellSelList : rentSelList;

                      if (!flag)
                      {
                          if (!selectList.Contains(data.DbId))
                          {
                              selectList.Add(data.DbId);
                          }
                      }
                      else
                      {
                          selectList.Remove(data.DbId);
                      }
                }
            }
        }

        private void dataGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex > -1)
            {
                DataGridView grid = sender as DataGridView;
                DataGridViewRow row = grid.Rows[e.RowIndex];
                HouseData data = row.Tag as HouseData;
                if (data != null)
                {
                    // Double-clicking a count column, matched by column Name rather than header
                    // text, opens the follow-up form. Any other column opens the editor.
                    if (grid.Columns[e.ColumnIndex].Name == "FlowCount" ||
                        grid.Columns[e.ColumnIndex].Name == "DaikanCount")
                    {
                        using (HouseFollowUpForm f = new HouseFollowUpForm(data))
                        {
                            f.Icon = this.Icon;
                            f.ShowDialog();
                            if (f.IsSaveOk)
                            {
                                btnSearch_Click(null, null);
                            }
                        }
                    }
                    else
                    {
                        DateTime time;
                        // _dictDbClick acts as an open-editor guard. The editor opens only if this
                        // DbId has no entry, and EditHouseData removes the entry once its dialog
                        // closes, so repeated double-clicks cannot open a second editor for the
                        // same record.
                        if (!_dictDbClick.TryGetValue(data.DbId, out time))
                        {
                            _dictDbClick[data.DbId] = DateTime.Now;
                            EditHouseData(row, data, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Edits a clone of data in a modal HouseEdit dialog. If the user saves, it writes the
        /// result to the grid, the database and the selection lists. isDeep true turns this into a
        /// copy: the clone's DbId is zeroed and row is set to null, so no existing row is updated
        /// or removed.
        /// </summary>
        public void EditHouseData(DataGridViewRow row, HouseData data, bool isDeep)
        {
            HouseData copyData = data.Clone(isDeep);
            if (isDeep)
            {
                copyData.DbId = 0;
                row = null;
            }
            bool isSave;
            HouseDataType oldDataType;
            HouseData editedData;
            using (HouseEdit f = new HouseEdit())
            {
                f.BindHouseData(copyData);
                f.Icon = this.Icon;
                f.Text = data.Title;
                f.ShowDialog();
                // The dialog results are read before the using block disposes the form.
                isSave = f.IsSave;
                oldDataType = f.OldDataType;
                editedData = f.CurrentData;
            }
            // Runs whether or not the user saved, so that the double-click guard is released.
            _dictDbClick.Remove(data.DbId);
          
            if (isSave)
            {
                List<int> selectList = null;
                DataGridView grid = null;
                // If the editor changed the record type, the id is removed from the old type's
                // selection list and the row is removed from the old grid. The row reference is
                // kept, and it still gets the new Tag below.
                if (copyData.DataType != oldDataType)
                {
                    if (oldDataType == HouseDataType.Rent)
                    {
                        selectList = rentSelList;
                        grid = dataGridRent;
                    }
                    else
                    {
                        selectList = sellSelList;
                        grid = dataGrid;
                    }
                    selectList.Remove(copyData.DbId);                       

                    if (row != null)
                    {
                        grid.Rows.Remove(row);
                    }
                }
                
                data = editedData;
                if (row != null)
                {
                    row.Tag = editedData;
                }

                // The edited record is saved locally even in cloud mode. It is then ticked in the
                // selection list of its type, whether that type is new or unchanged.
                HouseDbHelper.SaveHouseData(data);


                if (copyData.DataType == HouseDataType.Rent)
                {
                    selectList = rentSelList;
                    grid = dataGridRent;
                }
                else
                {
                    selectList = sellSelList;
                    grid = dataGrid;
                }
                if (!selectList.Contains(data.DbId))
                {
                    selectList.Add(data.DbId);
                }

                // When the record stays in the current sub type, cloud mode repaints just the
                // existing row without saving again (isSave false), and local mode re-runs the
                // search. A changed sub type is applied to CurHouseSubType instead.
                if ((int)data.SubType == CurHouseSubType)
                {
                    if (HouseGlobal.CurrentUser.SaveModel == HouseSaveMode.Cloud)
                    {
                        if (row != null)
                        {
                            ReSetGridRowValue(row, data, false);
                        }
                    }
                    else
                    {
                        btnSearch_Click(null, null);
                    }
                }
                else
                {
                    CurHouseSubType = (int)data.SubType;
                }
            }
        }
        /// <summary>
        /// Sets the pager of the current tab to page 1: tab 0 uses the sale pager and any other tab
        /// the rent pager.
        /// </summary>
        private void ReSetPageIndex()
        {
            Pager grid = null;
            if (this.mainTab.SelectedIndex == 0)
            {
                grid = this.pgSell;
            }
            else
            {
                grid = this.pgRent;
            }

            grid.PageIndex = 1;
        }
        private void DeleteSelectedGridRows(DataGridView grid)
        {
            List<int> list = new List<int>(grid.Rows.Count);

            foreach (DataGridViewRow row in grid.Rows)
            {
                DataGridViewCheckBoxCell flagCell = row.Cells[0] as DataGridViewCheckBoxCell;
                // A row counts as ticked if either the committed Value or the EditedFormattedValue
                // is true, so a tick still being edited is included.
                if (System.Convert.ToBoolean(flagCell.Value) || System.Convert.ToBoolean(flagCell.EditedFormattedValue))
                {
                    list.Add(row.Index);
                }
            }

            if (list.Count == 0)
            {
                ShowTip("请选择要 [删除] 的房源");
                return;
            }

            if (DialogResult.Yes == BaseForm.ShowConfirm(deleteInfo))
            {
                List<int> ids = new List<int>();

                // Row indexes were collected in ascending order, so removal runs from the last one
                // backwards to keep the earlier indexes valid. For ticked rows 1, 3 and 4, removal
                // goes 4, 3, 1, and ids ends up in that same reverse order.
                for (int i = list.Count - 1; i > -1; i--)
                {
                    var row = grid.Rows[list[i]];
                    HouseData data = row.Tag as HouseData;
                    if (!string.IsNullOrEmpty(data.CurrentUrl))
                    {
                        dataUrlList.Remove(data.CurrentUrl);
                    }
                    grid.Rows.RemoveAt(list[i]);
                    ids.Add(data.DbId);
                }

                DeleteHouse(ids);
            }
        }

        /// <summary>
        /// Deletes the given DbIds, in a single batch call in cloud mode, or once per id in local
        /// mode. Grid rows must already have been removed by the caller.
        /// </summary>
        private void DeleteHouse(List<int> list)
        {
            if (HouseGlobal.CurrentUser.SaveModel == HouseSaveMode.Cloud)
            {
                Action action = () =>
                {
                };
                HouseClient.CouldAres.CouldHelper.Delete(list, action);
            }
            else
            {
                foreach (int dbidKey in list)
                {
                    HouseDbHelper.Delete(dbidKey);
                }
            }
        }

        private void txtAreaName_TextChanged(object sender, EventArgs e)
        {
            ReSetPageIndex();
            btnSearch_Click(sender, e);
        }

        private void dataGridRent_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            var grid = sender as DataGridView;
            // For combo-box columns, the editing ComboBox is set to DropDown style with
            // append-style auto-complete drawn from its items, so the user can type into the
            // status cell.
            if (grid.CurrentCell.OwningColumn is DataGridViewComboBoxColumn)
            {
                ComboBox combobox = e.Control as ComboBox;
                combobox.DropDownStyle = ComboBoxStyle.DropDown;
                combobox.AutoCompleteMode = AutoCompleteMode.Append;
                combobox.AutoCompleteSource = AutoCompleteSource.ListItems; //自动完成备选项的系统资源
            }
        }

        private void cbIsPost_SelectedIndexChanged(object sender, EventArgs e)
        {
            ReSetPageIndex();
            btnSearch_Click(sender, e);
        }

        private void tmImportStores_Click(object sender, EventArgs e)
        {
            // Acts only when at least one ticked row passes CheckBaseInfo, then opens the stores
            // form.
            List<HouseData> list = CurSelectList;
            if (list.Count > 0)
            {
                List<int> dbIds = new List<int>();
                foreach (HouseData data in list)
                {
                    dbIds.Add(data.DbId);
                }
                ShowStoresHouseDataForm();
            }
        }

        private void tsExport_Click(object sender, EventArgs e)
        {
            // Exports the ticked rows that pass CheckBaseInfo.
            HouseClientUIControls.HouseMainHelper.ShowExportDialog(CurSelectList, Icon);
        }

        private void tsImport_Click(object sender, EventArgs e)
        {
            // The import helper is given a callback that runs the search, so imported records
            // appear in the grid.
            HouseClientUIControls.HouseMainHelper.Import(Icon, this, (sender1, e1) => btnSearch_Click(sender1,e1));
        }

        private void btnSellMore_Click(object sender, EventArgs e)
        {
            // Opens the more-actions menu at offset (0, 20) relative to the clicked control.
            cmMore.Show(sender as Control, 0, 20);
        }
    }
}
