/*
 * Handles the main window's shutdown, its tab pages and its house-capture flow. The first two tabs
 * of mainTab stay fixed; tabs from index 2 on host embedded list, detail and tool forms and can be
 * closed by double-clicking. When a tab closes, its entry is dropped from _houseTabList or
 * _houseViewList and its browser or controls are released. Capturing reads the current detail page
 * into a HouseData, rejects URLs already in dataUrlList, downloads the listed images and then adds
 * the record to the grid. CollectionInit must run first, because it creates dataUrlList, starts
 * the spider and wires the static handlers that other forms use to call back into this form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using HouseClient.Common;
using System.Drawing;
using System.Diagnostics;
using HousePostBaseManager;
using Gipmis.Client.Controls;
using HouseCommon;
using HouseResource;
using System.Threading;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.UI.Collection;
using System.Text.RegularExpressions;
using HouseClient.WebInfoExtracter.UI;
using DiskCommon;
using HouseClient.UI.Controls;
using HouseClient.Ui;
using HouseClient.WorkerRemind.UI;
using HouseClient.WorkerRemind;
using HouseClient.WebInfoImport;
using HouseClient.HouseManage.HasRentedHouse.UI;

namespace HouseClient
{
    /// <summary>
    /// 客户端主界面
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Confirms before closing while posting work is running, then shuts down the timer,
        /// marquee, open windows, spider and reminder manager. Each step has its own try/catch so
        /// that one failure does not skip the steps after it.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (PostHouseDataManager.Instance.IsRun)
                {
                    // Any answer other than Yes cancels the close and leaves everything running.
                    if (DialogResult.Yes != BaseForm.ShowConfirm("当前有未完成的工作，您确认关闭客户端"))
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
            catch
            {
            }
            try
            {
                if (remindTimer != null)
                {
                    // Change(-1, -1) stops any further callbacks before the timer is disposed, so
                    // remindTimerCallBack does not fire during teardown.
                    remindTimer.Change(-1, -1);
                    remindTimer.Dispose();
                }
            }
            catch { }
            base.OnClosing(e);
            try
            {
                pnlMarquee.Stop();
            }
            catch { }
            try
            {
                // The window cleanup only runs when a login form exists, because the non-exit
                // branch needs it to return the user to the login screen.
                if (LoginForm != null)
                {
                    foreach (Form f in OpenWindowManager.Instance.OpenFormList)
                    {
                        try
                        {
                            if (!f.IsDisposed)
                            {
                                f.Close();
                                f.Dispose();
                            }
                        }
                        catch { }
                    }
                    try { if (personalHouseListForm != null) personalHouseListForm.Dispose(); }
                    catch { }
                    try { if (perhouseSVHouseListForm != null) perhouseSVHouseListForm.Dispose(); }
                    catch { }
                    try { if (workerRemindConfigFrom != null) workerRemindConfigFrom.Dispose(); }
                    catch { }
                    try
                    {
                            SpiderManager.Instance.Stop();
                    }
                    catch { }
                    try
                    {
                        WorkerRemindManager.Stop();
                    }
                    catch { }
                    // When isCloseAll is set, the whole process ends after resources are cleared;
                    // otherwise the main form closes and the login form is shown again with its
                    // password cleared.
                    if (isCloseAll)
                    {
                        ClearResource();
                        Process.GetCurrentProcess().Kill();
                        Application.Exit();
                    }
                    else
                    {
                        LoginForm.ClearPassword();
                        LoginForm.Visible = true;
                    }
                        
                }
            }
            catch
            {
            }
        }
        private void toolTip1_Popup(object sender, PopupEventArgs e)
        {
            // The tooltip is only for the closable tabs (index 2 and up), so it is suppressed when
            // only the two fixed tabs exist.
            if (mainTab.TabCount <= 2)
            {
                e.Cancel = true;
            }
            else
            {
                bool cancel = true;
                // The mouse position is converted to mainTab coordinates so it can be tested
                // against each tab's header rectangle.
                Point p = mainTab.PointToClient(Control.MousePosition);
                for (int i = 2; i < mainTab.TabCount; i++)
                {
                    if (mainTab.GetTabRect(i).Contains(p))
                    {
                        cancel = false;
                        break;
                    }
                }
                if (cancel)
                {
                    e.Cancel = true;
                }
            }

        }
        private void mainTab_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returning to either fixed tab reruns the search so its grid shows current data.
            if (mainTab.SelectedIndex < 2)
            {
                btnSearch_Click(null, null);
            }
            // The fourth toolbar item is shown only while one of the two fixed tabs is selected.
            this.toolStrip.Items[3].Visible = mainTab.SelectedIndex < 2;
        }
        private void mainTab_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var point = new Point(e.X, e.Y);
            TabPage removePage = null;
            int index = -1;
            // Searches for the tab header under the double-click. Only tabs with index above 1 can
            // be removed, so double-clicking a fixed tab does nothing.
            for (index=0;index <mainTab.TabCount;index++)
            {
                if(mainTab.GetTabRect(index).Contains(point))
                {
                   if (index > 1)
                    {
                        // The page removed is the selected tab. A double-click on a header
                        // normally selects that tab before this handler runs.
                        removePage = mainTab.SelectedTab;
                        break;
                    }
                }
            }
            if (removePage != null)
            {
                // Selection moves to the tab on the left before removal. For example, closing tab
                // 3 selects tab 2.
                mainTab.SelectedIndex = index -1;
                mainTab.TabPages.Remove(removePage);
                // The page's tracking entries and resources are released before its hosted form is
                // closed.
                mainTab_RemoveTabPage(removePage);
                var frm = removePage.Tag as Form;
                if (frm != null)
                {
                    frm.Close();
                }
                bool b = workerRemindConfigFrom.MainPanel.IsDisposed;
            }
        }
        /// <summary>
        /// Releases one closed tab page. Its lookup entries are removed, browsers and colour timers
        /// are stopped for list and detail pages, hosted tool forms are detached, and then the page
        /// is disposed.
        /// </summary>
        private void mainTab_RemoveTabPage(TabPage toRemovePage)
        {
            if (toRemovePage != null)
            {
                foreach (var item in _houseTabList)
                {
                    if (item.Value == toRemovePage)
                    {
                        // Removing an item invalidates the dictionary enumerator, so the loop must
                        // break right after Remove.
                        _houseTabList.Remove(item.Key);
                        break;
                    }
                }
                foreach (var item in _houseViewList)
                {
                    if (item.Value == toRemovePage)
                    {
                        _houseViewList.Remove(item.Key);
                        break;
                    }
                }
                if (toRemovePage.Tag is HouseListStatusObject)
                {
                    var pageObj = toRemovePage.Tag as HouseListStatusObject;
                    // The background-colour change is stopped before the browser is disposed, so
                    // nothing touches a disposed browser.
                    pageObj.CurrentForm.StopChangeBgColor();
                    pageObj.CurrentForm.Browser.Dispose();
                }
                else if (toRemovePage.Tag is HouseViewForm)
                {
                    var pageObj = toRemovePage.Tag as HouseViewForm;
                    pageObj.StopChangeBgColor();
                    pageObj.Browser.Dispose();
                }
                else if (toRemovePage.Tag is PersonalHouseListForm)
                {
                    // Clearing the controls detaches the shared form instance from the page, so
                    // disposing the page does not dispose that form. The form is reused when the
                    // tab is shown again and is disposed in OnClosing.
                    toRemovePage.Controls.Clear();
                }
                else if (toRemovePage.Tag is PerhouseSVHouseListForm)
                {
                    toRemovePage.Controls.Clear();
                }
                else if (toRemovePage.Tag is WorkerRemindConfigFrom)
                {
                    toRemovePage.Controls.Clear();
                }
                else if (toRemovePage.Tag is HasRentedHouseListForm)
                {
                    toRemovePage.Controls.Clear();
                }
                toRemovePage.Dispose();
                // A full collection is forced to reclaim the memory held by the released browser
                // pages.
                GC.Collect();
            }
        }
        /// <summary>
        /// 对网格初始化
        /// </summary>
        /// <param name="grid"></param>
        private void InitGridColumns(DevDataGridView grid,List<HouseColumn> cols)
        {
            // Rebuilds the grid from a column list. Rows are cleared and every column except index
            // 0 is removed before the visible configured columns are appended.
            grid.Rows.Clear();
            //删除除第一列外的其他列
            for (int i = grid.Columns.Count - 1; i > 0; i--)
            {
                grid.Columns.RemoveAt(i);
            }
            foreach (var h in cols)
            {
                if (h.Visible)
                {
                    DataGridViewColumn col = null;
                    switch (h.ColumnType)
                    {
                        case HouseColumnType.ComboBox:
                            col = new DataGridViewComboBoxColumn();
                            // A reference comparison with RentColumns picks the rent status
                            // options; any other list gets the sell status options.
                            if (cols == HouseColumnConfig.Instance.RentColumns)
                            {
                                ((DataGridViewComboBoxColumn)col).Items.AddRange(new object[] { "有效", "无效", "暂不租", "已租", "重点推荐", "推荐" });
                            }
                            else
                            {
                                ((DataGridViewComboBoxColumn)col).Items.AddRange(new object[] { "有效", "无效", "暂不售", "已售", "重点推荐", "推荐" });
                            }
                            break;
                        case HouseColumnType.Link:
                            col = new DataGridViewLinkColumn();
                            break;
                        case HouseColumnType.Image:
                            col = new DataGridViewImageColumn();
                            break;
                        default:
                            col = new DataGridViewTextBoxColumn();
                            break;
                    }
                    col.Name = h.EnName;
                    col.HeaderText = h.Name;
                    // The configured width is used as a fill weight, so it sets a relative share
                    // of the grid width, not pixels.
                    col.FillWeight = h.Width;
                    col.ReadOnly = h.ReadOnly;
                    col.Resizable = h.Resizable ? DataGridViewTriState.True : DataGridViewTriState.False;
                    if (!h.EnabledOrder)
                    {
                        // Columns with ordering disabled cannot be sorted by clicking their
                        // header.
                        col.SortMode = DataGridViewColumnSortMode.NotSortable;
                    }
                    grid.Columns.Add(col);
                }
            }
        }
        private void btnSelColumn_Click(object sender, EventArgs e)
        {
            HouseClient.Ui.SelectColumnForm frm = new Ui.SelectColumnForm();
            DevDataGridView grid = null;
            // The clicked button decides which grid and which column configuration are edited. The
            // rent button maps to dataGridRent and every other sender maps to the sell grid.
            if (sender == btnRentSelCol)
            {
                grid = dataGridRent;
                frm.Cls = HouseColumnConfig.Instance.RentColumns;
            }
            else
            {
                grid = dataGrid;
                frm.Cls = HouseColumnConfig.Instance.SellColumns;
            }
            // The same list object given to the dialog is kept here, so any changes the dialog
            // makes to it are what InitGridColumns rebuilds from.
            List<HouseColumn> hcs = frm.Cls;
            frm.Icon = this.Icon;
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // Grid columns are rebuilt only when the dialog returns OK, and the search reruns
                // to fill the new columns.
                InitGridColumns(grid,hcs);
                btnSearch_Click(null, null);
            }
        }
        /// <summary>
        /// 对采集进行初始化
        /// </summary>
        private void CollectionInit()
        {
            // dataUrlList records captured URLs so GetCurrentData can refuse duplicates, so it
            // must exist before any capture happens.
            dataUrlList = new List<string>(16);
            SpiderManager.Instance.InitOver = () =>
            {
                // InitOver may be raised before this form's window handle exists, and Invoke needs
                // a handle, so this waits in 2 ms steps.
                while (!this.IsHandleCreated)
                {
                    Thread.Sleep(2);
                }
                this.Invoke(new MethodInvoker(() =>
                {
                    personalHouseListForm = new HouseClient.WebInfoExtracter.UI.PersonalHouseListForm();
                    personalHouseListForm.Icon = this.Icon;
                    // The personal house list form is created as a non-top-level form so it can be
                    // embedded in a tab page.
                    personalHouseListForm.TopLevel = false;
                    // The reminder timer first fires 30 seconds after spider initialisation, then
                    // every 60 seconds.
                    remindTimer = new System.Threading.Timer(remindTimerCallBack, null, 30000, 60000);
                }));
            };
            SpiderManager.ChangeVersinHandler += new Action(ChangerPSVersion);
            SpiderManager.Instance.Start();
            // Imports from other parts of the program download images and save through this form's
            // DownloadHouseData, with this form given as the control for that handler.
            WebInfoImportBase.DownloadImgAndSaveDBHandler = new Action<HouseData,string,System.Action<HouseData>>( this.DownloadHouseData);
            WebInfoImportBase.DownloadImgAndSaveDBHandlerControl = this;
            //房源详情页加载图片更新
            HouseViewForm.GetHouseInfoFromBrowserHandler = this.GetCurrentData;
            PSVNewHouseData.PSVNewHouseDataChangeHandler += new PSVNewHouseDataChangeDelegate(PSVNewHouseDataChange);
        }
        /// <summary>
        /// 放盘版本切换，也该成精简版了
        /// </summary>
        private void ChangerPSVersion()
        {
            try
            {
                // Finds the tab hosting either personal list form. If several match, the last one
                // wins. That tab is released and the list form is shown again, so the tab is
                // rebuilt for the new version.
                TabPage removePage = null;
                foreach (TabPage toRemovePage in this.mainTab.TabPages)
                {
                    if (toRemovePage.Tag is PersonalHouseListForm)
                    {
                        removePage = toRemovePage;
                    }
                    else if (toRemovePage.Tag is PerhouseSVHouseListForm)
                    {
                        removePage = toRemovePage;
                    }
                }
                if (removePage != null)
                {
                    this.mainTab_RemoveTabPage(removePage);
                    this.ShowPersonalHouseListForm();
                }
            }
            catch { }
        }
        /// <summary>
        /// 点击【抓取】
        /// </summary>
        public void GetCurrentData(HouseViewForm viewForm)
        {
            // Captures the house shown in a detail view. The page must be loaded and its URL not
            // captured before. Extraction uses the WinForms browser directly or the wrapper, then
            // the record gets an Id and is handed to DownloadHouseData.
            if (viewForm == null) return;
            var website = viewForm.Browser;
            if (website.BrowserUrl == null || !website.Ready())
            {
                this.ShowTip("页面还没有加载完成，请稍后再试");
                return;
            }
            // Every '#' is removed from the URL before it is compared or stored, so for example
            // "a#b" and "ab" count as the same page.
            string currentUrl = website.BrowserUrl.Replace("#", "").Trim();

            if (currentUrl.Contains("about:blank"))
            {
                // A blank page has no real address, so the URL kept in the browser's Tag is used
                // when one is set.
                currentUrl = website.Tag == null ? currentUrl : website.Tag.ToString();
            }
            if (dataUrlList.Contains(currentUrl))
            {
                ShowTip("该房源已经存在了");
                return;
            }
                this.Cursor = Cursors.WaitCursor;
                var webInfo = ((Control)viewForm).Tag as HouseInfoStatusObject;
                var hData = HousePostBaseManager.CreateManager.GetHouseData(webInfo.CurrentUrl.WebSite.EnName);
                hData.CurrentUrl = currentUrl;
                try
                {
                    // Only the ZFSell site type is read as sale data; every other type is read as
                    // rent data.
                    var dType = webInfo.CurrentUrl.WebSiteType == WebSiteType.ZFSell ? HouseDataType.Sell : HouseDataType.Rent;
                    if (website.BrowserType == BrowserType.WinForm)
                    {
                        hData.GetData(dType, (WebBrowser)website.Kernel);
                    }
                    else
                    {
                        hData.GetData(dType, website);
                    }
                    // A URL is recorded only after extraction succeeds, so a page that failed can
                    // be captured again.
                    dataUrlList.Add(currentUrl);
                }
                catch (Exception ex)
                {
                    this.Cursor = Cursors.Default;
                    LogManager.Error("MainForm.GetData Error", ex);
                    return;
                }
                hData.RootPath = webInfo.CurrentUrl.WebSite.EnName;
                var groups = viewForm.CurrentReg.Match(currentUrl).Groups;
                // The Id is taken from the first capture group of the view's URL pattern when the
                // pattern has one.
                if (groups.Count > 1)
                {
                    hData.Id = viewForm.CurrentReg.Match(currentUrl).Groups[1].Value;
                }
                if (string.IsNullOrEmpty(hData.Id))
                {
                    // With no Id from the URL, a per-session counter gives a unique one. For
                    // example, with site name "abc" and houseTempId at 4, the Id becomes "abc5".
                    houseTempId++;
                    hData.Id = webInfo.CurrentUrl.WebSite.EnName + houseTempId.ToString();
                }
                DownloadHouseData(hData, webInfo.CurrentUrl.WebSite.EnName, null);
                this.Cursor = Cursors.Default;
        }
        private void GetCurrentData()
        {
            GetCurrentData(this.mainTab.SelectedTab.Tag as HouseViewForm);
        }
        /// <summary>
        /// 下载并保存图片
        /// </summary>
        private void DownloadHouseData(HouseData data, string siteEnName, Action<HouseData> callback)
        {
            // With no images, the record is added to the grid at once and the callback still runs,
            // even if adding fails. Otherwise TotalImageCount is set first, and each image's
            // completion counts toward it.
            var imgItems = data.AllImagesWithoutDefault;
            if (imgItems.Count > 0)
            {
                this.ShowTip("正在下载房源图片请等待....");
                data.TotalImageCount = imgItems.Count;
                // Locking on the record keeps all its image tasks from being queued while another
                // thread that locks on the same record is using it.
                lock (data)
                {
                    foreach (var dataImage in imgItems)
                    {
                        DownloadImage(dataImage, data, siteEnName, callback);
                    }
                }
            }
            else
            {
                try
                {
                    this.AddDataToGrid(data);
                }
                finally
                {
                    if (callback != null)
                    {
                        callback(data);
                    }
                }
            }
        }
        /// <summary>
        /// 图片下载
        /// </summary>
        /// <param name="img"></param>
        /// <param name="data"></param>
        /// <param name="siteName"></param>
        /// <param name="callback"></param>
        private void DownloadImage(HouseImage img, HouseData data, string siteName, Action<HouseData> callback)
        {
            // Only images with a remote address and no local copy are queued to the worker
            // threads. The rest count as done straight away on the calling thread.
            if (img != null && string.IsNullOrEmpty(img.LocalImage) && !string.IsNullOrEmpty(img.Image))
            {
                PostThreadManager.Instace.GetUseThread(() =>
                {
                    // Whichever completion first brings the returned count up to TotalImageCount
                    // adds the record to the grid on the UI thread through Invoke and then runs
                    // the callback.
                    if (data.UpdateImageCount() >= data.TotalImageCount)
                    {
                        try
                        {
                            this.Invoke(_addHouseDataHandler, data);
                        }
                        finally
                        {
                            if (callback != null)
                            {
                                callback(data);
                            }
                        }
                    }
                }, null);
            }
            else
            {
                if (data.UpdateImageCount() >= data.TotalImageCount)
                {
                    try
                    {
                        this.Invoke(_addHouseDataHandler, data);
                    }
                    finally
                    {
                        if (callback != null)
                        {
                            callback(data);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 显示放盘详情
        /// </summary>
        /// <param name="url"></param>
        void house_ShowHouseViewDetailHandler(string parentUrl,string url,ref bool cancel)
        {
            try
            {
                // cancel is set first so the list page's own navigation is suppressed in every
                // case, including when an exception is swallowed below.
                cancel = true;
                if (!string.IsNullOrEmpty(url))
                {
                    Regex classReg = null;
                    // The list form is looked up by its parent URL. An unknown key throws, and the
                    // catch below ignores it.
                    var houseListForm = _houseTabList[parentUrl].Tag as HouseListPageForm;
                    // A link matching the site's detail pattern opens a detail view; any other
                    // link is followed inside the list page.
                    if (houseListForm.WebSiteUrl.WebSite.CheckIsRightUrl(url, houseListForm.WebSiteUrl.WebSiteType, ref classReg))
                    {
                        // The view title is the list's own name, or the site name when the list
                        // name is empty.
                        var title = string.IsNullOrEmpty(houseListForm.WebSiteUrl.ListName) ? houseListForm.WebSiteUrl.WebSite.Name : houseListForm.WebSiteUrl.ListName;
                        var weburl = houseListForm.WebSiteUrl;
                        HouseClient.WebInfoExtracter.UI.HouseViewForm.Show(weburl, url, parentUrl, title, 1, this);
                    }
                    else
                    {
                       houseListForm.Nav(url);
                    }
                }
            }
            catch (Exception)
            {
            }

        }
        private void PSVNewHouseDataChange(bool isRentChange, bool isSellChange, bool isToHireChange, bool isToBuyChange)
        {
            // Which lists changed is ignored. NotifyPersonalHouse(0) always runs, marshalled onto
            // the UI thread.
            Invoke(new Action<int>(NotifyPersonalHouse) ,0);
        }
        private void ShowNotiryWindowProc(string info)
        {
            try
            {
                // Only one notification window is kept. An existing one is closed before the
                // replacement is created.
                if (_notify != null)
                {
                    if (!_notify.IsDisposed)
                    {
                        _notify.Close();
                    }
                    _notify = null;
                }
                _notify = new NotifyWindow("请输入图验", info);
                // Clicking either the text or the title opens the post detail.
                _notify.TextClicked += new EventHandler(NotifyClicked);
                _notify.TitleClicked += new EventHandler(NotifyClicked);
                _notify.SetCloseButton(this.btnDelete.Image);
                _notify.SetBackgroudImage(ResourceManager.GetImage("Images.NotifyBg.png"));
                _notify.Notify(this);
            }
            catch (Exception ex)
            {
                LogManager.Error("MainForm.ShowNotiryWindowProc", ex);
            }
        }
        /// <summary>
        /// 通知窗口的点击事件
        /// </summary>
        private void NotifyClicked(object sender, EventArgs e)
        {
            ShowPostDetail();
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为真；否则为假。</param>
        protected override void Dispose(bool disposing)
        {
            // The designer component container is released only on explicit disposal, not during
            // finalisation.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
