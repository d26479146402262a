/*
 * Runs the house-listing search tabs of the main form. At startup it sets up the sell and rent
 * grids, pagers and context menu. On each search it turns the filter controls of the selected tab
 * into a SQL condition string, queries HouseDbHelper and refills that tab's grid and pager. Tab
 * index 0 uses dataGrid, pgSell and sellSelList; any other tab uses dataGridRent, pgRent and
 * rentSelList, and most methods choose between these by mainTab.SelectedIndex. In local mode the
 * grid is filled at once; in cloud mode btnSearch_Click only shows pnlWaiting, and NetSeachHandler
 * fills the grid later. Row checkboxes survive reloads through _selectHouseList, and
 * _valueChangeSearch stops searches while controls are reset in code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;

using Gipmis.Client.Controls;
using HouseClient.CouldAres;
using HouseClient.HouseManage.HasRentedHouse.UI;
using HouseClient.UI;
using HouseClient.UI.Controls;
using HouseClientHelper.Common;
using HouseCommon;
using HousePostBaseManager;

using HouseResource;
using DiskCommon;
using HouseListForm = HouseClient.WebInfoExtracter.UI.Collection.HouseListPageForm;

namespace HouseClient
{
    public partial class MainForm : Form
    {
        #region Property

        #region 分享房源相关属性及方法
        /// <summary>
        /// 查看从分享房源
        /// </summary>
        private void ViewShareHouse()
        {
            string url = string.Empty;
            bool b = false;
            // Looks for an open tab by its title, so repeated calls bring the existing tab to the
            // front instead of adding duplicates.
            foreach (TabPage item in mainTab.TabPages)
            {
                if (item.Text == "查看共享房源")
                {
                    b = true;
                    mainTab.SelectedTab = item;
                    break;
                }
            }
            if (!b)
            {
                // The new tab hosts the direct child named "pnlMain" of a new HouseListForm;
                // Find(..., false) searches only direct children and [0] expects that panel to
                // exist.
                TabPage page = new TabPage("查看共享房源");
                HouseListForm frm = new HouseListForm();
                frm.StartChangeBgColor(frm.label2, HouseHelper.GetColor(16769942));
                page.Controls.Add(frm.Controls.Find("pnlMain", false)[0]);
                // The HouseListForm that owns the moved panel is kept in the tab's Tag, so it
                // stays reachable from the tab.
                page.Tag = frm;
                mainTab.TabPages.Add(page);
                mainTab.SelectedTab = page;
                frm.SetLableVisible(false);
                // The initial search is handed to PostThreadManager only after the tab has been
                // added and selected and the label hidden.
                PostThreadManager.Instace.GetUseThread(new Action(() => frm.context.InitSearch()), null);
            }
        }
        #endregion

        #endregion

        #region 共享房源提示
        /// <summary>
        /// 共享房源提醒
        /// </summary>
        private void NotifyShareHouse()
        {
            // With no shared-house message, nothing is shown.
            if (string.IsNullOrEmpty(_ShareMesage))
                return;
            System.Threading.Thread.Sleep(100);
            NotifyWindow notifyForm = null;
            try
            {
                string text = string.Format("{0}，请点击共享房源请查看。", _ShareMesage);
                notifyForm = new NotifyWindow("共享房源提醒", text);
                // A click on either the text or the title opens the shared-house tab through
                // ViewShareHouse.
                notifyForm.TextClicked += shareHouseNotifyForm;
                notifyForm.TitleClicked += shareHouseNotifyForm;
                notifyForm.SetCloseButton(btnDelete.Image);
                notifyForm.SetBackgroudImage(ResourceManager.GetImage("Images.NotifyBg.png"));
                notifyForm.Notify(this);
            }
            catch (Exception ex)
            {
                // Any failure while building or showing the window is logged and swallowed, so the
                // caller carries on.
                LogManager.Error("MainForm.ShowNotiryWindowProc", ex);
            }
        }
        /// <summary>
        /// 共享房源提醒框单击事件 -- 查看房源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void shareHouseNotifyForm(object sender, EventArgs e)
        {
            ViewShareHouse();
        }

        /// <summary>
        /// Blocks the calling thread until the form has a window handle, polling every 10 ms,
        /// because BeginInvoke needs that handle. It then queues the progress window and holds the
        /// calling thread for a further 10 seconds. Because it waits and sleeps, it ties up
        /// whatever thread calls it.
        /// </summary>
        private void DoRentedHouseRemind(string text, string url)
        {
            while (!this.IsHandleCreated)
            {
                System.Threading.Thread.Sleep(10);
            }
            try
            {
                // BeginInvoke returns at once; the progress window appears later on Instance's UI
                // thread, and its action opens url through BrowserHelper.SafeOpenURL.
                Instance.BeginInvoke(new MethodInvoker(() =>
                {
                    ProgressWindowFactory.ShowProgress(text, "点击后在浏览器中进行操作, 完成后关闭该窗口", () => { BrowserHelper.SafeOpenURL(url); });
                }));
                System.Threading.Thread.Sleep(10000);
            }
            catch (Exception ex)
            {
                LogManager.Error("MainForm.DoRentedHouseRemind", ex);
            }
        }
        #endregion

        #region 续费VIP提示
        /// <summary>
        /// Asks LeadManager.IsAlertRenew whether a reminder is due; bvip and days come back through
        /// the out parameters. Exceptions are logged, not rethrown.
        /// </summary>
        private void ShowRenew()
        {
            try
            {
                bool bvip = false;
                int days = 0;
                if (LeadManager.IsAlertRenew(true, out bvip, out days))
                {
                    // Any earlier renewal window is closed and the field cleared first, so the
                    // field never refers to more than one open reminder.
                    if (renewNotifyForm != null)
                    {
                        if (!renewNotifyForm.IsDisposed)
                            renewNotifyForm.Close();
                        renewNotifyForm = null;
                    }

                    string text = string.Empty;
                    // VIP users get the days-left text; for example, days = 5 puts 5 into the
                    // message. Other users get a fixed invitation to become VIP.
                    if (bvip)
                    {
                        text = string.Format("您好，您的VIP服务{0}天后将到期，为了不影响您正常使用，请及时续费。点击可立即充值。", days);
                    }
                    else
                    {
                        text = "您好，成为VIP用户可享受更多优质服务。点击可立即充值。";
                    }

                    renewNotifyForm = new NotifyWindow("提醒", text);
                    // Both the text and the title open the payment page "user/userpay.aspx"
                    // through GotoWebSite.
                    renewNotifyForm.TextClicked += (o, e) =>
                    {
                        GotoWebSite("user/userpay.aspx");
                    };
                    renewNotifyForm.TitleClicked += (o, e) =>
                    {
                        GotoWebSite("user/userpay.aspx");
                    };
                    renewNotifyForm.SetCloseButton(btnDelete.Image);
                    renewNotifyForm.SetBackgroudImage(ResourceManager.GetImage("Images.NotifyBg.png"));
                    renewNotifyForm.Notify(this);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error("MainForm.ShowRenew", ex);
            }
        }
        #endregion

        #region HouseData init

        /// <summary>
        /// One-time setup that must run before any search. It creates _houseTabList, _houseViewList
        /// and _selectHouseList, which btnSearch_Click and AddDataToGrid rely on, and it sets up
        /// columns, pagers, combo defaults and menu images.
        /// </summary>
        private void HouseInit()
        {
            pgSell.SetBackColor(ColorTranslator.ToWin32(Color.White));
            pgRent.SetBackColor(ColorTranslator.ToWin32(Color.White));

            InitGridColumns(dataGrid, HouseColumnConfig.Instance.SellColumns);
            InitGridColumns(dataGridRent, HouseColumnConfig.Instance.RentColumns);

            // A page change on either pager re-runs the search, which reads that pager's
            // PageIndex.
            pgRent.PageIndexChanged += btnSearch_Click;
            pgSell.PageIndexChanged += btnSearch_Click;

            dataGrid.BgImage = ResourceManager.GetImage("Images.logobg.gif");
            imgChangeTitle.Image = ResourceManager.GetImage("Images.Toolbar.Base.exportquery.png");
            imgChangeTitle2.Image = imgChangeTitle.Image;
            imgChangeTitle.Click += imgChangeTitle_Click;
            imgChangeTitle2.Click += imgChangeTitle_Click;


            dataGridRent.BgImage = dataGrid.BgImage;


            _houseTabList = new Dictionary<string, TabPage>(16);
            _houseViewList = new Dictionary<string, TabPage>(16);
            _selectHouseList = new List<int>(10);
            // Cells enter edit mode as soon as they get focus, so a checkbox can hold an
            // uncommitted edit. For that reason the selection loops read EditedFormattedValue as
            // well as Value.
            this.dataGrid.EditMode = DataGridViewEditMode.EditOnEnter;
            this.dataGridRent.EditMode = DataGridViewEditMode.EditOnEnter;
            HouseHelper.SetDoubleBuffered(dataGrid, true);
            HouseHelper.SetDoubleBuffered(dataGridRent, true);

            // The one-argument AddDataToGrid is also given to HouseEditHelper, so code outside
            // this form can push a listing into the matching grid.
            _addHouseDataHandler = AddDataToGrid;
            HouseEditHelper.AddHouseDataHandler = AddDataToGrid;

            // Setting SelectedIndex can fire a change handler that calls btnSearch_Click, as
            // cbHouseType_SelectedIndexChanged does. While the flag is false that call does
            // nothing, so no query runs until setup restores the flag.
            _valueChangeSearch = false;
            cbHouseType.SelectedIndex = 0;
            cbRentHouseType.SelectedIndex = 0;
            // Restores the last chosen subtypes from PostEnableSiteManage;
            // cbHouseType_SelectedIndexChanged writes them back on every change.
            cbHouseRentType.SelectedIndex = PostEnableSiteManage.Instance.RentSearchType;
            cbSellHouseType.SelectedIndex = PostEnableSiteManage.Instance.SellSearchType;
            _valueChangeSearch = true;

            // The menu items refer to images by index, so the order added here matters: 0 export,
            // 1 add, 2 delete, 3 exportquery, 4 Find. Both delete items share index 2.
            ImageList imageList = new ImageList();
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.ImageSize = new Size(16, 16);
            imageList.Images.Add(ResourceManager.GetImage("Images.Toolbar.Base.export.png"));
            imageList.Images.Add(ResourceManager.GetImage("Images.Toolbar.Base.add.png"));
            imageList.Images.Add(ResourceManager.GetImage("Images.Toolbar.Base.delete.png"));
            imageList.Images.Add(ResourceManager.GetImage("Images.Toolbar.Base.exportquery.png"));
            imageList.Images.Add(ResourceManager.GetImage("Images.Find.png"));
            this.cmGrid.ImageList = imageList;
            this.tmEdit.ImageIndex = 0;
            tmCopy.ImageIndex = 1;
            tmDelete.ImageIndex = 2;
            tmDeleteSiteData.ImageIndex = 2;
            tmRefresh.ImageIndex = 3;
            tmPrint.ImageIndex = 4;

            // Gives CreateManager.Create to AdvanceRefreshForm and PostHouseDataManager as their
            // creation handler.
            AdvanceRefreshForm.CreateSiteHandler = CreateManager.Create;
            PostHouseDataManager.CreatePostHandler = CreateManager.Create;
        }

        private void imgChangeTitle_Click(object sender, EventArgs e)
        {
            // imgChangeTitle selects the sell grid; any other sender, meaning imgChangeTitle2,
            // selects the rent grid. EndEdit commits a pending checkbox edit before rows are read.
            DevDataGridView gridView = (sender == imgChangeTitle ? dataGrid : dataGridRent);
            gridView.EndEdit();

            List<int> selectIds = new List<int>(gridView.Rows.Count);
            DataGridViewCheckBoxCell chk = null;
            HouseData hd = null;

            foreach (DataGridViewRow item in gridView.Rows)
            {
                // Column 0 is expected to be a checkbox cell, and each checked row's Tag is
                // expected to hold a HouseData.
                chk = item.Cells[0] as DataGridViewCheckBoxCell;
                if (Convert.ToBoolean(chk.Value) || Convert.ToBoolean(chk.EditedFormattedValue))
                {
                    hd = item.Tag as HouseData;
                    selectIds.Add(hd.DbId);
                }
            }

            // When nothing is checked, only a tip is shown and no dialog opens.
            if (selectIds.Count == 0)
            {
                ShowTip("请选择要 [修改] 的房源");
            }
            else
            {
                ChangeTitleForm frm = new ChangeTitleForm();
                frm.ShowInTaskbar = true;
                frm.Icon = this.Icon;
                frm.BindIds(selectIds);
                frm.ShowDialog();
                // After the modal dialog closes, the page is reloaded only if the dialog reports a
                // change.
                if (frm.IsChange)
                {
                    btnSearch_Click(null, EventArgs.Empty);
                }

            }
        }
        #endregion

        #region HouseData

        private void dataGrid_Sorted(object sender, EventArgs e)
        {
            // Sorting re-queries instead of only reordering rows on screen: btnSearch_Click reads
            // SortedColumn and its glyph to build the order it passes to the database. The null
            // arguments are harmless because btnSearch_Click ignores sender and e.
            btnSearch_Click(null, null);
        }

        /// <summary>
        /// Maps tab 0 to the sell subtype combo and any other tab to the rent one. The setter
        /// writes to the same combo, which can fire that combo's change handler.
        /// </summary>
        private int CurHouseSubType
        {
            get
            {
                int subtype = 0;
                if (mainTab.SelectedIndex == 0)
                {
                    subtype = cbSellHouseType.SelectedIndex;
                }
                else
                {
                    subtype = cbHouseRentType.SelectedIndex;
                }

                return subtype;
            }
            set
            {
                if (mainTab.SelectedIndex == 0)
                {
                    cbSellHouseType.SelectedIndex = value;
                }
                else
                {
                    cbHouseRentType.SelectedIndex = value;
                }
            }
        }

        /// <summary>
        /// Unlike CurHouseSubType, returns -1 for any tab other than 0 or 1, so NetSeachHandler
        /// never applies a result while such a tab is selected.
        /// </summary>
        public int CurSelectHouseType
        {
            get
            {
                if (mainTab.SelectedIndex == 0)
                {
                    return cbSellHouseType.SelectedIndex;
                }
                else if (mainTab.SelectedIndex == 1)
                {
                    return cbHouseRentType.SelectedIndex;
                }
                else
                    return -1;
            }
        }

        public int CurSelectTableIndex
        {
            get { return mainTab.SelectedIndex; }
        }


        /// <summary>
        /// Handles the result of a cloud search and always hides the waiting panel shown by
        /// btnSearch_Click. A page is applied only if its request's SubType and Type still equal
        /// the current subtype and tab index. For example, a reply with Type 1 that arrives while
        /// tab 0 is selected is dropped, so a late answer cannot overwrite the grid.
        /// </summary>
        public void NetSeachHandler(bool ret, object obj)
        {
            pnlWaiting.Visible = false;
            if (ret)
            {
                HouseListPage page = obj as HouseListPage;
                if (page != null)
                {
                    if ((int)(page.Req.SubType) == CurSelectHouseType && (int)(page.Req.Type) == CurSelectTableIndex)
                    {
                        List<int> selList = null;
                        Pager pager = null;
                        DataGridView grid = null;

                        // Chooses the selection list, pager and grid the same way btnSearch_Click
                        // does.
                        if (mainTab.SelectedIndex == 0)
                        {
                            selList = sellSelList;
                            pager = pgSell;
                            grid = dataGrid;
                        }
                        else
                        {
                            selList = rentSelList;
                            pager = pgRent;
                            grid = dataGridRent;
                        }
                        ReSetGridList(page.RecoredCount, page.List, pager, grid, selList);
                    }
                }
            }
            else
            {
                // A failed request leaves the grid as it is and only shows a tip suggesting local
                // mode.
                ShowTip(@"如果您的网络不属于电信，网通，建议您使用本地模式。");
            }
        }


        /// <summary>
        /// Clears the grid, updates the pager and refills the rows. The page count is rounded up:
        /// totalCount 45 with PageSize 20 gives 45/20 = 2, and the remainder 5 adds one page,
        /// making 3; a total of 40 gives exactly 2.
        /// </summary>
        public void ReSetGridList(int totalCount, List<HouseData> houseList, Pager pager, DataGridView grid, List<int> selList)
        {
            grid.Rows.Clear();
            int pageCount = totalCount / HouseDbHelper.PageSize;
            if (totalCount % HouseDbHelper.PageSize > 0)
            {
                pageCount++;
            }
            pager.SetPager(pageCount, totalCount);

            if (houseList != null)
            {
                DateTime bt = DateTime.Now;
                // Every row is inserted at index 0, so walking the list backwards leaves the rows
                // on screen in the list's own order, in cloud and local mode alike.
                for (int i = houseList.Count - 1; i > -1; i--)
                {
                    HouseData item = houseList[i];
                    // Passing isSave = false makes AddDataToGrid set the checkbox from
                    // _selectHouseList instead of forcing it on.
                    AddDataToGrid(item, false);
                    if (selList.Contains(item.DbId))
                    {
                        // The row just added sits at index 0, so a DbId found in selList checks
                        // that new row.
                        grid.Rows[0].Cells[0].Value = true;
                    }
                }
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Always works on the sell grid, whichever tab is selected.
            DeleteSelectedGridRows(dataGrid);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Searches are suppressed while the sell filters are reset, because resetting
            // cbHouseType could trigger a search of its own. Only the sell-tab controls are
            // cleared here.
            _valueChangeSearch = false;
            txtAreaName.Clear();
            cbHouseType.SelectedIndex = 0;
            txtStartPrice.Clear();
            txtStartSize.Clear();
            txtEndPrice.Clear();
            txtEndSize.Clear();

            txtSellMobileNo.Clear();
            txtSellName.Clear();
            txtSellFloor.Clear();
            txtSellFloorCount.Clear();
            cbSellStatus.Text = string.Empty;

            if (dataGrid.SortedColumn != null)
            {
                // Clearing the glyph makes btnSearch_Click send order 0. SortedColumn still
                // exists, so orderField keeps its name.
                dataGrid.SortedColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
            }

            _valueChangeSearch = true;
            // After the page index is reset, exactly one search runs, with the flag turned back
            // on.
            ReSetPageIndex();
            btnSearch_Click(sender, e);
        }

        private void cbSellSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // The flag toggles on every CheckedChanged instead of reading Checked, and the label
            // switches between the select-all and invert wording.
            _isSellSelectAll = !_isSellSelectAll;
            SelectGrid(dataGrid, _isSellSelectAll);
            cbSellSelectAll.Text = _isSellSelectAll ? "反选" : "全选";
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Does nothing while _valueChangeSearch is false. whereSql always starts with a
            // DataType condition and then gets RootType, so it is never empty and every later
            // "Length > 0" check adds " AND ".
            if (_valueChangeSearch)
            {
                StringBuilder whereSql = new StringBuilder(128);
                DataGridView grid = null;
                ComboBox cbType = null;
                TextBox txtArea = null;
                NumericTextBox txtStatS = null;
                NumericTextBox txtStatE = null;
                NumericTextBox txtPriceS = null;
                NumericTextBox txtPriceE = null;

                NumericTextBox txtFloor = null;
                NumericTextBox txtFloorCount = null;

                TextBox txtName = null;
                TextBox txtMobileNo = null;


                int isPost = 0;

                int pageIndex = 0;
                Pager pgCurr = null;
                List<int> currSelList = null;

                string status = null;
                int subtype = 0;
                List<HouseColumn> columns = null;

                #region 条件
                string orderField = null;
                int order = 0;
                // Tab 0 searches sell listings with DataType 0; any other tab searches rent
                // listings with DataType 1, each using its own set of controls.
                if (mainTab.SelectedIndex == 0)
                {
                    currSelList = sellSelList;
                    pgCurr = pgSell;
                    pageIndex = pgSell.PageIndex;
                    whereSql.Append(" DataType = 0 ");
                    grid = dataGrid;
                    cbType = cbHouseType;
                    txtArea = txtAreaName;
                    txtStatS = txtStartSize;
                    txtStatE = txtEndSize;
                    txtPriceS = txtStartPrice;
                    txtPriceE = txtEndPrice;
                    subtype = cbSellHouseType.SelectedIndex;
                    status = cbSellStatus.Text;

                    isPost = cbSellIsPost.SelectedIndex;
                    txtFloor = txtSellFloor;
                    txtFloorCount = txtSellFloorCount;

                    txtName = txtSellName;
                    txtMobileNo = txtSellMobileNo;
                    columns = HouseColumnConfig.Instance.SellColumns;
                }
                else
                {
                    columns = HouseColumnConfig.Instance.RentColumns;
                    currSelList = rentSelList;

                    pgCurr = pgRent;
                    pageIndex = pgRent.PageIndex;
                    whereSql.Append(" DataType = 1 ");
                    grid = dataGridRent;
                    cbType = cbRentHouseType;
                    txtArea = txtRentArea;
                    txtStatS = txtRentStartSize;
                    txtStatE = txtRentEndAreaSize;
                    txtPriceS = txtRentStartPrice;
                    txtPriceE = txtRentEndPrice;
                    subtype = cbHouseRentType.SelectedIndex;
                    status = cbRentStatus.Text;

                    isPost = cbRentIsPost.SelectedIndex;
                    txtFloor = txtRentFloor;
                    txtFloorCount = txtRentFloorCount;

                    txtName = txtRentName;
                    txtMobileNo = txtRentMobileNo;

                }

                if (grid.SortedColumn != null)
                {
                    orderField = grid.SortedColumn.Name;
                    // order is 1 for an ascending glyph and 0 for descending or none.
                    order = (grid.SortedColumn.HeaderCell.SortGlyphDirection == SortOrder.Ascending ? 1 : 0);
                }

                List<string> colNames = new List<string>();
                HouseColumn column;
                foreach (var item in columns)
                {
                    column = item as HouseColumn;
                    if (column.Visible && (column.ColumnType == HouseColumnType.ComboBox || column.ColumnType == HouseColumnType.String))
                    {
                        if (column.EnName != "AgvPrice")
                        {
                            colNames.Add(column.EnName);
                        }
                    }
                }
                // RootType is the selected index of the subtype combo, such as 0 for the first
                // entry.
                whereSql.Append(" AND RootType=" + subtype.ToString() + " ");

                #region 三维条件
                if (!string.IsNullOrEmpty(status))
                {
                    // Single quotes are removed before the text is placed inside a quoted literal;
                    // for example, a'b becomes 'ab'.
                    whereSql.Append(" AND HouseStatus='" + status.Replace("'", "") + "'");
                }

                #endregion

                string area = txtArea.Text.Trim().Replace("'", "");
                if (!string.IsNullOrEmpty(area))
                {
                    if (whereSql.Length > 0)
                    {
                        whereSql.Append(" AND ");
                    }
                    // The keyword is matched as a substring against six columns joined by OR, so
                    // "abc" matches any listing whose area, pinyin fields, user code, title or
                    // community name contains abc.
                    whereSql.Append("(AreaName LIKE '%" + area + "%' OR [ShortPy] LIKE '%" + area + "%' OR [Py] LIKE '%" + area + "%' OR UserDefineCode LIKE '%" + area + "%' OR Title LIKE '%" + area + "%' OR CommName LIKE '%" + area + "%' )");
                }
                if (cbType.SelectedIndex > 0)
                {
                    if (whereSql.Length > 0)
                    {
                        whereSql.Append(" AND ");
                    }
                    // Room-count combo: index 0 adds no filter, indexes 1 to 3 require that exact
                    // count, and index 4 means four or more.
                    if (cbType.SelectedIndex == 4)
                    {
                        whereSql.Append(" RoomCount >= 4");
                    }
                    else
                    {
                        whereSql.Append(" RoomCount = " + cbType.SelectedIndex.ToString());
                    }
                }
                // Each numeric bound applies only when its value is above 0, so 0 or empty means
                // no limit, and the two ends are independent. For example, size 50 to 0 adds only
                // BuildArea >= 50.
                if (txtStatS.Value > 0)
                {
                    if (whereSql.Length > 0)
                    {
                        whereSql.Append(" AND ");
                    }
                    whereSql.Append(" BuildArea >= " + txtStatS.Value.ToString());
                }
                if (txtStatE.Value > 0)
                {
                    if (whereSql.Length > 0)
                    {
                        whereSql.Append(" AND ");
                    }
                    whereSql.Append(" BuildArea <= " + txtStatE.Value.ToString());
                }
                if (txtPriceS.Value > 0)
                {
                    if (whereSql.Length > 0)
                    {
                        whereSql.Append(" AND ");
                    }
                    whereSql.Append(" Price >= " + txtPriceS.Value.ToString());
                }
                if (txtPriceE.Value > 0)
                {
                    if (whereSql.Length > 0)
                    {
                        whereSql.Append(" AND ");
                    }
                    whereSql.Append(" Price <= " + txtPriceE.Value.ToString());
                }
                if (txtFloor.Value > 0)
                {
                    if (whereSql.Length > 0)
                    {
                        whereSql.Append(" AND ");
                    }
                    // Both floor boxes filter ProFloor: txtFloor sets the lower bound and
                    // txtFloorCount the upper bound.
                    whereSql.Append(" ProFloor >= " + txtFloor.Value.ToString());
                }
                if (txtFloorCount.Value > 0)
                {
                    if (whereSql.Length > 0)
                    {
                        whereSql.Append(" AND ");
                    }
                    whereSql.Append(" ProFloor <= " + txtFloorCount.Value.ToString());
                }
                // isPost index 0 means any, 1 requires HasPosted=1, and any other index requires
                // HasPosted=0.
                if (isPost > 0)
                {
                    if (isPost == 1)
                    {
                        whereSql.Append(" AND HasPosted=1");
                    }
                    else
                    {
                        whereSql.Append(" AND HasPosted=0");
                    }
                }

                string name = txtName.Text.Trim().Replace("'", "");
                string mobileNo = txtMobileNo.Text.Trim().Replace("'", "");
                // Name and phone filter through a subquery on CustomerInfo that returns HouseId
                // values; in cloud mode it is limited to the current user's rows. The phone is
                // matched by prefix and the name by substring, so "138" gives CustomerTel like
                // '138%'.
                if (!string.IsNullOrEmpty(name) || !string.IsNullOrEmpty(mobileNo))
                {
                    string sql = "select HouseId from CustomerInfo where 1=1 ";
                    if (HouseGlobal.CurrentUser.SaveModel == HouseSaveMode.Cloud)
                    {
                        sql += "and UserId=" + HouseGlobal.CurrentUser.UserId.ToString();
                    }
                    StringBuilder cusSql = new StringBuilder();
                    if (!string.IsNullOrEmpty(mobileNo))
                    {
                        cusSql.Append(" AND CustomerTel like '" + mobileNo + "%'");
                    }
                    if (!string.IsNullOrEmpty(name))
                    {
                        cusSql.Append(" AND Customer like '%" + name + "%'");
                    }
                    if (whereSql.Length > 0)
                    {
                        whereSql.Append(" AND ");
                    }
                    whereSql.Append(" Id IN (" + sql + cusSql.ToString() + ")");
                }
                #endregion

                #region 选择状态
                DataGridViewCheckBoxCell chk = null;
                HouseData sdata = null;
                // Before the rows are cleared, their checkbox states are merged into
                // _selectHouseList: checked DbIds are added once, unchecked ones removed, and rows
                // without a HouseData tag skipped. Ids from other pages keep their membership, so
                // AddDataToGrid can re-check them after any later reload.
                foreach (DataGridViewRow item in grid.Rows)
                {
                    chk = item.Cells[0] as DataGridViewCheckBoxCell;
                    sdata = item.Tag as HouseData;
                    if (sdata == null)
                        continue;

                    if (Convert.ToBoolean(chk.Value) || Convert.ToBoolean(chk.EditedFormattedValue))
                    {
                        if (!_selectHouseList.Contains(sdata.DbId))
                        {
                            _selectHouseList.Add(sdata.DbId);
                        }
                    }
                    else
                    {
                        if (_selectHouseList.Contains(sdata.DbId))
                        {
                            _selectHouseList.Remove(sdata.DbId);
                        }
                    }
                }
                // The grid is emptied here, so in cloud mode it stays empty until NetSeachHandler
                // fills it.
                grid.Rows.Clear();
                #endregion


                // Bit 1 is set when any of CName, CTel or CAddress is visible, and bit 2 when
                // FlowCount or DaikanCount is visible; both together give 3. The value is passed
                // on to GetLocalHouseData.
                int InQueryFlag = 0;
                foreach (HouseColumn item in columns)
                {
                    column = item as HouseColumn;
                    if (column.Visible)
                    {
                        if (column.EnName == "CName" || column.EnName == "CTel" || column.EnName == "CAddress")
                        {
                            InQueryFlag |= 1;
                        }
                        else if (column.EnName == "FlowCount" || column.EnName == "DaikanCount")
                        {
                            InQueryFlag |= 2;
                        }
                    }
                }

                int totalCount = 0;
                List<HouseData> housedatalist = null;

                // Runs the query with the built condition, the page index and the sort settings;
                // totalCount is filled in through ref.
                housedatalist = HouseDbHelper.GetLocalHouseData(DBKey.Default, false, false, HouseGlobal.CurrentUser.UserId, whereSql.ToString(), pageIndex, ref totalCount, InQueryFlag, orderField, order);

                // Local mode shows the page at once. Cloud mode only shows the waiting panel,
                // which NetSeachHandler hides when a result comes in.
                if (HouseGlobal.CurrentUser.SaveModel != HouseSaveMode.Cloud)
                {
                    ReSetGridList(totalCount, housedatalist, pgCurr, grid, currSelList);
                }
                else
                {
                    pnlWaiting.Visible = true;
                }
            }
        }


        /// <summary>
        /// Shared change handler for the filter combos. It resets the page index first and always
        /// ends with a search, which returns at once while _valueChangeSearch is false.
        /// </summary>
        private void cbHouseType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ReSetPageIndex();
            if (sender == cbSellHouseType || sender == cbHouseRentType)
            {
                ComboBox cb = sender as ComboBox;
                DevDataGridView grid = null;
                TabPage page = null;
                string title = null;
                if (cb == cbSellHouseType)
                {
                    grid = dataGrid;
                    title = "出售";
                    page = mainSellPage;

                    // Stores the chosen subtype so HouseInit can restore it next time.
                    PostEnableSiteManage.Instance.SellSearchType = cb.SelectedIndex;
                }
                else
                {
                    grid = dataGridRent;
                    title = "出租";
                    page = mainRentPage;

                    PostEnableSiteManage.Instance.RentSearchType = cb.SelectedIndex;
                }

                string colName = null;
                string name = null;
                // Indexes 0 and 1 use fixed tab names with the header 小区. A higher index is cast
                // to HouseDataSubType and its SubTypeName is used; for a subtype named X, the tab
                // reads X plus the sell or rent word and column 2 reads X名称.
                if (cb.SelectedIndex > 1)
                {
                    HouseData data = new HouseData();
                    data.SubType = (HouseDataSubType)cb.SelectedIndex;
                    colName = data.SubTypeName + "名称";
                    name = data.SubTypeName;
                }
                else
                {
                    if (cb.SelectedIndex == 1)
                        name = "别墅";
                    else
                        name = "住宅";
                    colName = "小区";
                }
                page.Text = name + title;
                grid.Columns[2].HeaderText = colName;
            }

            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// EndEdit commits pending edits first. With isSelect true, every row ends up checked,
        /// because checked rows stay checked and unchecked ones flip. With false, every row flips:
        /// [true, false] becomes [false, true].
        /// </summary>
        private void SelectGrid(DataGridView dgv, bool isSelect)
        {
            dgv.EndEdit();
            DataGridViewCheckBoxCell chk;
            bool isCheck;
            foreach (DataGridViewRow item in dgv.Rows)
            {
                chk = item.Cells[0] as DataGridViewCheckBoxCell;
                isCheck = Convert.ToBoolean(chk.Value);
                if (isSelect && isCheck)
                {
                    chk.Value = true;
                }
                else
                {
                    chk.Value = !isCheck;
                }
            }
        }

        private void cbRentSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            _isRentSelectAll = !_isRentSelectAll;
            SelectGrid(dataGridRent, _isRentSelectAll);
            cbRentSelectAll.Text = _isRentSelectAll ? "反选" : "全选";
        }

        private void btnDeletePostHouse_Click(object sender, EventArgs e)
        {
            List<HouseData> selectIds = CurSelectList;
            // With nothing selected, only a tip is shown.
            if (selectIds.Count > 0)
            {
                DeleteSiteHouseDataList(selectIds);
            }
            else
            {
                ShowTip("请选择要删除的房源");
            }
        }

        private void dataGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dGrid = sender as DataGridView;
            // Reacts only to the HouseStatus column. It expects the cell to have a value and the
            // row's Tag to hold a HouseData, and it does nothing if the new text equals
            // data.Status.
            if (dGrid.Columns[e.ColumnIndex].Name == "HouseStatus")
            {
                DataGridViewRow row = dGrid.Rows[e.RowIndex];
                HouseData data = row.Tag as HouseData;

                if (row.Cells[e.ColumnIndex].Value.ToString() != data.Status)
                {
                    // The model and row are updated first, then saved: in cloud mode through
                    // CouldHelper.UpdateHouseStatus, otherwise through
                    // HouseDbHelper.SaveHouseData.
                    data.Status = row.Cells[e.ColumnIndex].Value.ToString();
                    ReSetGridRowValue(row, data, false);
                    if (HouseGlobal.CurrentUser.SaveModel == HouseSaveMode.Cloud)
                    {
                        HouseStatusArgs args = new HouseStatusArgs();
                        args.CreateDate = HouseGlobal.SrvDateTime;
                        args.HouseId = data.DbId;
                        args.UserId = HouseGlobal.CurrentUser.UserId;
                        args.Stauts = data.Status;
                        // Success is ignored; only a failure shows a tip, and the row keeps the
                        // new status either way.
                        Action<bool> callBack = ret =>
                        {
                            if (ret)
                            {
                            }
                            else
                            {
                                ShowTip(@"状态更新失败，如果您的网络不属于电信，网通，建议您使用本地模式。");
                            }
                        };
                        CouldHelper.UpdateHouseStatus(args, callBack);
                    }
                    else
                    {
                        HouseDbHelper.SaveHouseData(data, true);
                    }
                    // The rented-house record is deleted for one status value. The other status
                    // opens HasRentedHouseInfoForm modally, but only for a single hard-coded user
                    // name.
                    if (data.Status == "暂不租")
                    {
                        HouseManage.HasRentedHouse.DataAccess.DeleteRentHouseInfo(data.DbId);
                    }
                    else if (data.Status == "已租")
                    {
                        if (HouseGlobal.CurrentUser.UserName == "sample_agent01")

                            using (HasRentedHouseInfoForm hasRented = new HasRentedHouseInfoForm(data, 0))
                            {
                                if (hasRented.ShowDialog(this) == DialogResult.OK)
                                {

                                }
                            }
                    }
                }

            }
        }
        #endregion

        /// <summary>
        /// 接受插件添加的房源
        /// </summary>
        /// <param name="data"></param>
        private void AddDataToGrid(HouseData data)
        {
            // The lock on _saveObj makes concurrent calls through this overload take turns. A
            // title longer than 7 characters is cut to 7 by CrawlHelper.SubString plus "...", so a
            // 10-character title shows 7 and the dots; an empty title shows a generic word.
            lock (_saveObj)
            {
                string title = "房源";
                if (!string.IsNullOrEmpty(data.Title))
                {
                    if (data.Title.Length > 7)
                    {
                        title = CrawlHelper.SubString(data.Title, 7) + "...";
                    }
                    else
                        title = data.Title;
                }
                // The tip is shown only when the listing has a non-empty Id.
                if (!string.IsNullOrEmpty(data.Id))
                {
                    ShowTip(string.Format("获取 {0} 成功，请修改后再发布", title));
                }

                // isSave = true leaves the new row checked.
                AddDataToGrid(data, true);

            }
        }



        /// <summary>
        /// The grid is chosen by data.DataType: Sell goes to dataGrid and anything else to
        /// dataGridRent. The row is always inserted at the top, which ReSetGridList depends on when
        /// it walks its list backwards.
        /// </summary>
        private void AddDataToGrid(HouseData data, bool isSave)
        {
            DataGridView grid = null;
            if (data.DataType == HouseDataType.Sell)
            {
                grid = dataGrid;
            }
            else
            {
                grid = dataGridRent;
            }
            grid.Rows.Insert(0, 1);
            DataGridViewRow row = grid.Rows[0];
            #region 房源记录的三种情况
            bool isTrue = false;
            // A saved listing is always checked; otherwise the checkbox shows whether its DbId is
            // in _selectHouseList.
            if (isSave)
            {
                isTrue = true;
            }
            else
            {
                isTrue = _selectHouseList.Contains(data.DbId);
            }
            row.Cells[0].Value = isTrue;
            #endregion
            ReSetGridRowValue(row, data, isSave);
            // Tag is set to the HouseData so the selection and edit handlers can read it back.
            row.Tag = data;
        }
    }
}
