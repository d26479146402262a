/*
 * Partial MainForm code that queues house refresh and delete jobs for posting sites and runs the
 * lock-screen and tray-icon login cycle. It also builds several tab pages and pops up reminder
 * windows. A refresh starts at a button click and goes through the modal site picker from
 * CreateSelectPostDialog. In disk save mode the houses are first downloaded through CouldHelper.
 * BeginRefresh or BeginDelete then queue the work on the PostHouseDataManager singleton, and
 * DoPost makes sure the status window exists and starts the manager. The delegates handed to the
 * manager in PostAndRefreshInit reach the window through Invoke. Reminder methods wait for the
 * window handle, then BeginInvoke popups, and two of them share workerRemindNotifyForm.
 */
using Gipmis.Client.Controls;
using HouseClient.CouldAres;
using HouseClient.HouseManage.HasRentedHouse;
using HouseClient.HouseManage.HasRentedHouse.UI;
using HouseClient.UI;
using HouseClient.WebInfoExtracter;
using HouseClient.WebInfoExtracter.UI;
using HouseClient.WebInfoImport;
using HouseClient.WorkerRemind;
using HouseClient.WorkerRemind.UI;
using HouseCommon;
using Partner.Perhouse.Task.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web;
using System.Windows.Forms;
using UploadImage;
using DiskCommon;
using System.IO;
using System.Diagnostics;
using System.Text;
using HouseListForm = HouseClient.WebInfoExtracter.UI.Collection.HouseListPageForm;
namespace HouseClient
{
    public partial class MainForm : Form
    {
        #region 方法
        /// <summary>
        /// Builds one status tip from the pending counts. For example, upload 3 and download 2 give
        /// "有 3 条数据等待上传网盘，有 2 条数据等待下载". When neither count is above zero, message stays null and
        /// the sync-finished text is shown. When isRrefresh is true, the search handler runs again
        /// with a null sender so the list shows the synced data.
        /// </summary>
        private void RefreshCurList(int upload, int download, bool isRrefresh)
        {
            string message = null;
            if (upload > 0)
            {
                message = "有 " + upload + " 条数据等待上传网盘";
            }
            if (download > 0)
            {
                string msg = "有 " + download + " 条数据等待下载";
                if (!string.IsNullOrEmpty(message))
                {
                    message += "，" + msg;
                }
                else
                {
                    message = msg;
                }
            }

            if (string.IsNullOrEmpty(message))
            {
                message = "数据同步已完成";
            }
            ShowTip(message);

            if (isRrefresh)
            {
                btnSearch_Click(null, EventArgs.Empty);
            }
        }

        private void ShowDiskInfo(string msg)
        {
        }

        private void BindCloudUser(string msg)
        {
            if (Disk115Helper.Enabled)
            {
                ShowDiskInfo(msg);
            }
        }

        #endregion
        #region 事件
        #region 上锁处理
        /// <summary>
        /// Sets up the tray icon hidden, with a balloon greeting the current user, so
        /// HouseGlobal.CurrentUser must already be set. It wires mouse-move and balloon
        /// shown/closed handlers so that hovering shows the balloon only while none is open.
        /// VisibleChanged keeps the login form hidden once the main form shows. Each call adds
        /// these handlers again, so this runs once.
        /// </summary>
        private void LockInit()
        {
            this.pnlMarquee.InvokeControl = this;
            this.niTip.Icon = this.Icon;
            this.niTip.Visible = false;
            this.niTip.BalloonTipIcon = ToolTipIcon.Info;
            this.niTip.BalloonTipTitle = "亲爱的 " + HouseGlobal.CurrentUser.UserName + " 您好";
            this.niTip.BalloonTipText = "您的房客通已经锁定，请 双击此图标 或 点击鼠标右键 重新登录";
            this.niTip.MouseMove += new MouseEventHandler(niTip_MouseMove);
            this.niTip.BalloonTipShown += new EventHandler(niTip_BalloonTipShown);
            this.niTip.BalloonTipClosed += new EventHandler(niTip_BalloonTipClosed);
            this.VisibleChanged += new EventHandler(MainForm_VisibleChanged);
        }

        /// <summary>
        /// Runs after a re-login: the marquee is reloaded from the login form's system notices, and
        /// the shared-house info is refreshed before NotifyShareHouse uses it.
        /// </summary>
        private void LockLoad()
        {
            //重新登入时更新跑马灯
            this.pnlMarquee.ReSetList(this.LoginForm.SystemNotify);
            _ShareMesage = this.LoginForm.GetShareInfo;
            NotifyShareHouse();
            if (this.LoginForm != null)
            {
                // Showing and at once hiding the login form makes it create its window while
                // leaving it out of sight.
                this.LoginForm.Visible = true;
                this.LoginForm.Visible = false;
            }
            // Removing the handler before adding it keeps a single FormClosing subscription
            // however many times LockLoad runs; removing a handler that was never added does
            // nothing.
            this.LoginForm.FormClosing -= new FormClosingEventHandler(LoginForm_FormClosing);
            this.LoginForm.FormClosing += new FormClosingEventHandler(LoginForm_FormClosing);
        }

        /// <summary>
        /// _isShow mirrors whether the tray balloon is on screen; it is set here and cleared in
        /// niTip_BalloonTipClosed.
        /// </summary>
        private void niTip_BalloonTipShown(object sender, EventArgs e)
        {
            this._isShow = true;
        }

        private void niTip_BalloonTipClosed(object sender, EventArgs e)
        {
            this._isShow = false;
        }

        /// <summary>
        /// Mouse moves over the tray icon fire often, so the 5000 ms balloon is shown only when
        /// _isShow says none is open, rather than restarted on every move.
        /// </summary>
        private void niTip_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this._isShow)
            {
                this.niTip.ShowBalloonTip(5000);
            }
        }

        /// <summary>
        /// The tray icon is hidden only when the close was not cancelled. The cleanup below runs in
        /// either case. The shared ShowPostDataDetail.Current window is closed if it is still
        /// alive, and the reference is cleared even when Close throws. After that, posting threads
        /// and CouldHelper state are cleared. The outer try logs any failure so the close itself
        /// goes on.
        /// </summary>
        private void LoginForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (!e.Cancel)
                {
                    this.niTip.Visible = false;
                }
                if (ShowPostDataDetail.Current != null)
                {
                    if (!ShowPostDataDetail.Current.IsDisposed)
                    {
                        try
                        {
                            ShowPostDataDetail.Current.Close();
                        }
                        catch (Exception ex)
                        {
                            LogManager.Error("LoginForm_FormClosing.error", ex);
                        }
                    }
                    ShowPostDataDetail.Current = null;
                }
                PostThreadManager.Instace.Clear();
                CouldHelper.Clear();
            }
            catch (Exception ex)
            {
                LogManager.Error("LoginForm_FormClosing", ex);
            }
        }
        #region 系统锁定处理
        /// <summary>
        /// 系统锁定时，置登录窗体属性
        /// </summary>
        private void LockScreen()
        {
            // The login form is locked and its password cleared before this form hides. RootForm
            // then points back here, and the tray icon becomes the only visible way back in.
            this.ShowInTaskbar = false;
            this.LoginForm.Lock();
            this.LoginForm.ClearPassword();
            this.Visible = false;
            this.LoginForm.RootForm = this;
            this.niTip.Visible = true;
        }
        #endregion
        public void ShowTaskIcon()
        {
            this.niTip.Visible = true;
        }

        /// <summary>
        /// Brings back the login window and hides the tray icon; the effect of IsClose and
        /// IsLoginExit lies inside LoginForm. The tray exit item reuses this method and differs
        /// only in leaving IsLoginExit true.
        /// </summary>
        private void cmNotifyIconLogin_Click(object sender, EventArgs e)
        {
            this.LoginForm.Visible = true;
            this.niTip.Visible = false;
            this.LoginForm.IsClose = true;
            this.LoginForm.IsLoginExit = false;
        }

        private void niTip_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            cmNotifyIconLogin_Click(sender, e);
        }

        /// <summary>
        /// Keeps the two windows from showing together: once the main form becomes visible after
        /// login, the login form is hidden.
        /// </summary>
        private void MainForm_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                if (this.LoginForm.Visible == true)
                {
                    this.LoginForm.Visible = false;
                }
            }
        }

        private void cmNotifyIconExit_Click(object sender, EventArgs e)
        {
            cmNotifyIconLogin_Click(sender, e);
            this.LoginForm.IsLoginExit = true;
        }
        #endregion
        #region 刷新及发布
        /// <summary>
        /// Caches ShowPostDetail and RefreshPostDetail as delegates so the handlers below can
        /// Invoke the same instances. It also gives the manager singleton three callbacks into this
        /// form, so run it before posting starts.
        /// </summary>
        private void PostAndRefreshInit()
        {
            ShowPostDetailHandler = new Action(ShowPostDetail);
            RefreshPostDetailHandler = new Action(RefreshPostDetail);
            PostHouseDataManager.Instance.ShowPostStatusWindow = new Action(ShowPostStatusWindowHandler);
            PostHouseDataManager.Instance.RefreshStatusWindow = new Action(RefreshPostStatusWindowHandler);
            PostHouseDataManager.Instance.UserInputImageCode = new InputImageCode(UserInputImageCodeHandler);
        }

        /// <summary>
        /// 网站要求输入验证码：在发布状态窗口中加入该账号和验证码图片的一行
        /// </summary>
        private void UserInputImageCodeHandler(InputImageCodeArgs args)
        {
            SiteUserInfoStatusObject obj = new SiteUserInfoStatusObject();
            // The as-cast gives null when HousePost is not a HousePostBase, and reading
            // CurrentSiteUser then throws.
            obj.SiteUser = (args.HousePost as HousePostBase).CurrentSiteUser;
            obj.HousePost = args.HousePost;
            obj.CodeImage = args.Img;
            obj.Status = args.Hint;
            // Invoke runs AddImageCodeRow on the UI thread and blocks the calling posting thread
            // until the row has been added.
            this.Invoke(new AddImageCodeRowDelegate(AddImageCodeRow), obj, obj.SiteUser);
        }

        /// <summary>
        /// ShowPostDetail runs first so the status window exists, is not disposed and is visible
        /// before the captcha row goes into it.
        /// </summary>
        private void AddImageCodeRow(SiteUserInfoStatusObject obj, SiteUserInfo siteUser)
        {
            ShowPostDetail();
            this.showPostDataDetail.AddImageCodeRow(obj, siteUser);
        }

        private void btnRefreshHouse_Click(object sender, EventArgs e)
        {
            // Only the selected rows are refreshed; an empty selection just shows a tip and opens
            // no dialog.
            List<HouseData> list = this.CurSelectList;
            if (list.Count > 0)
            {
                RefreshHouseDataList(list);
            }
            else
            {
                ShowTip("请选择要刷新的房源");
            }
        }

        /// <summary>
        /// The site dialog is modal, so form.IsSave already holds the user's answer here. The form
        /// is kept in tempRefreshForm because BeginRefresh reads its sites, accounts and time,
        /// possibly later from the download callback. Nothing happens unless at least one site was
        /// picked. In disk save mode the houses are downloaded first, and the callback gets the
        /// downloaded list; an empty list is reported as a failed download instead of starting a
        /// refresh.
        /// </summary>
        private void RefreshHouseDataList(List<HouseData> list)
        {
            SelectPostSite form = CreateSelectPostDialog(PostAction.Refresh);
            if (form.IsSave)
            {
                tempRefreshForm = form;
                if (tempRefreshForm.SelectSiteList.Count > 0)
                {
                    if (HouseGlobal.CurrentUser.SaveModel == HouseSaveMode.Disk)
                    {
                        ShowTip("正在准备下载房源，请等待...");
                        Action<List<HouseData>> action = (dList) =>
                        {
                            if (dList.Count > 0)
                            {
                                BeginRefresh(dList);
                            }
                            else
                            {
                                ShowTip("下载房源失败");
                            }
                        };
                        CouldHelper.DownloadList(list, action);
                    }
                    else
                    {
                        BeginRefresh(list);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the chosen sites and account indexes from tempDeleteForm, so that field must hold
        /// the delete dialog's result before this runs. The delete jobs are queued and DoPost
        /// starts them.
        /// </summary>
        private void BeginDelete(List<HouseData> list)
        {
            List<SiteUserInfo> siteList = GetSiteUserListByPostUser(tempDeleteForm.SelectSiteList, tempDeleteForm.SelectedAccountsIndex);

            PostHouseDataManager.Instance.AddDeleteInfo(siteList, list);

            DoPost();
        }

        /// <summary>
        /// The post time is chosen in order. A time set in the dialog wins. Otherwise, when
        /// PostMinute is above zero, the server time HouseGlobal.SrvDateTime is used. Otherwise it
        /// stays null. For example, no time picked and PostMinute 5 gives the server time; no time
        /// and PostMinute 0 gives null.
        /// </summary>
        private void BeginRefresh(List<HouseData> list)
        {
            List<SiteUserInfo> siteList = GetSiteUserListByPostUser(tempRefreshForm.SelectSiteList, tempRefreshForm.SelectedAccountsIndex);
            DateTime? postTime = null;
            if (tempRefreshForm.PostTime.HasValue || PostEnableSiteManage.Instance.PostMinute > 0)
            {
                if (this.tempRefreshForm.PostTime.HasValue)
                {
                    postTime = this.tempRefreshForm.PostTime;
                }
                else
                {
                    postTime = HouseGlobal.SrvDateTime;
                }
            }
            PostHouseDataManager.Instance.AddRefreshInfo(siteList, list, postTime);

            DoPost();
        }

        public SuperUploadImage CreateSuperUploadImage(HouseImage img, string url, string picName, string contentType, string referer, string formId)
        {
            SuperUploadImage uploadImage = new SuperUploadImage(img, url, picName, contentType, referer, formId);
            return uploadImage;
        }

        /// <summary>
        /// Recreates the status window only when it is missing or disposed, rebinds it to the
        /// queued jobs, then starts the manager. Unlike ShowPostDetail, it neither shows the window
        /// nor registers it with OpenWindowManager.
        /// </summary>
        private void DoPost()
        {
            if (this.showPostDataDetail == null || this.showPostDataDetail.IsDisposed)
            {
                this.showPostDataDetail = new ShowPostDataDetail();
                this.showPostDataDetail.Icon = this.Icon;
                this.showPostDataDetail.ShowInTaskbar = true;
            }
            this.showPostDataDetail.ReBind();
            PostHouseDataManager.Instance.Start();
        }

        /// <summary>
        /// Reloads only a live status window; it never creates one, so refreshes with no window
        /// open do nothing.
        /// </summary>
        private void RefreshPostDetail()
        {
            if (this.showPostDataDetail != null && !this.showPostDataDetail.IsDisposed)
            {
                this.showPostDataDetail.ReLoad();
            }
        }

        private void ShowPostStatusWindowHandler()
        {
            try
            {
                // Invoke runs ShowPostDetail on the UI thread through the cached delegate and
                // waits for it to finish.
                this.Invoke(this.ShowPostDetailHandler);
            }
            catch(Exception ex) { }
        }

        private void RefreshPostStatusWindowHandler()
        {
            try
            {

                // Marshals RefreshPostDetail onto the UI thread and waits for it to finish.
                this.Invoke(this.RefreshPostDetailHandler);
            }
            catch(Exception ex)
            { }
        }

        /// <summary>
        /// A new window is registered with OpenWindowManager once, when it is created. Select,
        /// Visible and Show then bring an existing or hidden window back to the front.
        /// </summary>
        private void ShowPostDetail()
        {
            if (this.showPostDataDetail == null || this.showPostDataDetail.IsDisposed)
            {
                this.showPostDataDetail = new ShowPostDataDetail();
                this.showPostDataDetail.Icon = this.Icon;
                this.showPostDataDetail.ShowInTaskbar = true;
                OpenWindowManager.Instance.AddForm(showPostDataDetail);
            }
            this.showPostDataDetail.Select();
            if (!this.showPostDataDetail.Visible)
            {
                this.showPostDataDetail.Visible = true;
            }
            this.showPostDataDetail.Show();
        }

        /// <summary>
        /// 生成发布网站选择窗体
        /// </summary>
        /// <returns></returns>
        private SelectPostSite CreateSelectPostDialog(PostAction action)
        {
            // Sets the static Instance to this form before the dialog is built.
            Instance = this;
            SelectPostSite form = new SelectPostSite();
            // Tab index 0 is the sell tab, so its combo box decides the house type; any other tab
            // uses the rent combo.
            ComboBox houseCombox = (this.mainTab.SelectedIndex == 0) ? this.cbSellHouseType : this.cbHouseRentType;
            form.IsSell = (this.mainTab.SelectedIndex == 0);

            // Combo index 0 keeps Level2, and index k above zero becomes the flag 1 << k. For
            // example, index 3 gives 8, cast to HouseDataMainType.
            HouseDataMainType houseType = HouseDataMainType.Level2;
            if (houseCombox.SelectedIndex > 0)
            {
                int type = 1 << houseCombox.SelectedIndex;
                houseType = (HouseDataMainType)type;
            }

            form.PostType = houseType;
            form.Action = action;
            form.Initial();
            form.Icon = this.Icon;
            // ShowDialog blocks until the dialog closes, so callers can read IsSave,
            // SelectSiteList and PostTime straight from the returned form.
            form.ShowDialog();
            return form;
        }
        #endregion
        #region 系统资源加载
        /// <summary>
        /// 设置 可发布站点 图标
        /// </summary>
        private void SetPostWebSiteImage()
        {
            // Sites whose icon file already exists are skipped. For the others, the image is
            // fetched from ServerHost plus SitePic. The callback searches all nested controls for
            // one named after PostSiteCode, uses the image as its background and marks the site as
            // downloaded. Errors inside the callback are caught.
            foreach (PostWebSite curSite in PostWebSiteManager.Instance.WebSiteList)
            {
                if (!System.IO.File.Exists(curSite.SiteImagePath))
                {
                    HouseHelper.Instance.DownloadImage(StringResource.ServerHost + curSite.SitePic, (bm) =>
                    {
                        try
                        {
                            var pb = Controls.Find(curSite.PostSiteCode, true);
                            if (pb.Length > 0)
                            {
                                pb[0].BackgroundImage = bm;
                            }
                            curSite.IsDownload = true; 
                        }
                        catch (Exception ex)
                        { }
                    });
                }
            }
        }
        #endregion
        #region 异常发布
        private void PostForAbnormalClose()
        {
            // GetLastInfo maps each site account to the houses left unposted by an earlier
            // abnormal close. Each account is queued on its own with no post time, and DoPost runs
            // once after all are queued.
            Dictionary<SiteUserInfo, List<HouseData>> postInfo = LasterPostStatus.Instance.GetLastInfo();
            if (postInfo.Count > 0)
            {
                if (BaseForm.ShowConfirm("上次有异常关闭的发布任务，是否继续发布？") == DialogResult.Yes)
                {
                    foreach (var keyValue in postInfo)
                    {
                        List<SiteUserInfo> site = new List<SiteUserInfo>();
                        site.Add(keyValue.Key);
                        PostHouseDataManager.Instance.AddPostInfo(site, keyValue.Value, null);
                    }
                    DoPost();
                    ShowTip("正在发布，请等待...");
                }
                // The saved state is cleared whether the user agrees or not, so the prompt appears
                // only once for the same leftover jobs.
                LasterPostStatus.Instance.Clear();
            }
        }
        #endregion
        #region 退出清理资源

        public void ClearResource()
        {
            // Clears the manager's queue first, then the status window's state and the cached post
            // lists.
            PostHouseDataManager.Instance.Clear();
            if (this.showPostDataDetail != null)
            {
                this.showPostDataDetail.Clear();
            }
            PostWebSiteManager.Instance.ClearCachePostList();
        }
        #endregion

        #region 工具栏操作

        /// <summary>
        /// Paths that are not existing directories are ignored; an existing one is opened by the
        /// shell.
        /// </summary>
        private void ProcessStart(string path)
        {
            if (Directory.Exists(path))
            {
                Process.Start(path);
            }
        }

        #endregion
        #region 公用
        /// <summary>
        /// 状态Tip
        /// </summary>
        /// <param name="text"></param>
        private void ShowTip(string text)
        {
            // A failure in flashTip is logged instead of thrown, so callers such as download
            // callbacks go on.
            try
            {
                this.flashTip.ShowTip(text);
            }
            catch (Exception ex)
            {
                LogManager.Error("MainForm.ShowTip", ex);
            }
        }

        /// <summary>
        /// 打开指定url
        /// </summary>
        /// <param name="url"></param>
        public static void GotoWebSite(string url)
        {
            if (!url.StartsWith("http://"))
            {
                url = StringResource.ServerHost + url;
            }
            if (HouseGlobal.CurrentUser != null)
            {
                if (url.Contains(StringResource.ServerHost))
                {
                    if (!url.Contains("username="))
                    {
                        if (url.Contains("?"))
                        {
                            url += "&username=" + HttpUtility.UrlEncode(HouseGlobal.CurrentUser.UserName) + "&password=" + HttpUtility.UrlEncode(HouseGlobal.CurrentUser.Password);
                        }
                        else
                        {
                            url += "?username=" + HttpUtility.UrlEncode(HouseGlobal.CurrentUser.UserName) + "&password=" + HttpUtility.UrlEncode(HouseGlobal.CurrentUser.Password);
                        }
                    }
                }
            }
            // When IEHelper.OpenUrl reports failure, a modal TipForm shows the final URL instead.
            bool isExecute = HouseCommon.IEHelper.OpenUrl(url, true);
            if (!isExecute)
            {
                TipForm form = new TipForm();
                form.Icon = HouseResource.House.House.House_32x32;
                form.ShowInTaskbar = true;
                form.SetUrl(url);
                form.ShowDialog();
            }
        }

        private void AddCoohouse()
        {
            // Tabs are matched by their text, so a second call just selects the existing "同城合作"
            // tab.
            string tabTest = "同城合作";
            bool isFind = false;
            foreach (TabPage page in this.mainTab.TabPages)
            {
                if (page.Text == tabTest)
                {
                    isFind = true;
                    this.mainTab.SelectedTab = page;
                    break;
                }
            }
            if (!isFind)
            {
                TabPage page = new TabPage(tabTest);
                // The HouseListForm is never shown itself. Its top-level pnlMain control is moved
                // into the tab, and Find(...)[0] throws if no such control exists. page.Tag keeps
                // a reference to the form so the view stays reachable from the tab.
                HouseListForm view = new HouseListForm();

                view.StartChangeBgColor(view.label2, HouseHelper.GetColor(16769942));
                page.Controls.Add(view.Controls.Find("pnlMain", false)[0]);

                page.Tag = view;
                this.mainTab.TabPages.Add(page);
                this.mainTab.SelectedTab = page;
                view.SetLableVisible(false);
                // ReBind and SetShareController are handed to PostThreadManager.GetUseThread after
                // the tab is added and selected.
                PostThreadManager.Instace.GetUseThread(() =>
                {
                    view.ReBind();
                    view.SetShareController();
                });
            }
        }

        /// <summary>
        /// 连接客源管理
        /// </summary>
        private void AddCustomerManage()
        {
            // Same find-or-create pattern as AddCoohouse, but the HouseListForm is built with true
            // and only ReBind is queued.
            string tabTest = "客源管理";
            bool isFind = false;
            foreach (TabPage page in this.mainTab.TabPages)
            {
                if (page.Text == tabTest)
                {
                    isFind = true;
                    this.mainTab.SelectedTab = page;
                    break;
                }
            }

            if (!isFind)
            {
                TabPage page = new TabPage(tabTest);
                HouseListForm view = new HouseListForm(true);
                view.StartChangeBgColor(view.label2, HouseHelper.GetColor(16769942));
                page.Controls.Add(view.Controls.Find("pnlMain", false)[0]);
                page.Tag = view;
                this.mainTab.TabPages.Add(page);
                this.mainTab.SelectedTab = page;
                view.SetLableVisible(false);
                PostThreadManager.Instace.GetUseThread(() => { view.ReBind(); });
            }
        }

        private void AddHome()
        {
            // The tab is added only when Initial leaves at least one post info. The form's first
            // control is moved into the tab, and view.Initial(this) runs after the tab is
            // selected.
            ImMessageHelper.Instance.Initial();
            if (ImMessageHelper.Instance.PostInfos.Count > 0)
            {
                TabPage page = new TabPage("房客帮帮");
                ImMessageForm view = new ImMessageForm();
                page.Controls.Add(view.Controls[0]);
                this.mainTab.TabPages.Add(page);
                this.mainTab.SelectedTab = page;
                view.Initial(this);
            }
        }

        /// <summary>
        /// 依据 最近到期时间，设置状态栏信息
        /// </summary>
        private void ReSetStatusInfo()
        {
            // The user counts as VIP while the latest expiry date is on or after today's server
            // date, so an expiry of today still shows VIP. The status line reads CurrentUser
            // fields and needs a logged-in user.
            string mainStatus = string.Empty;
            DateTime lastDate = GetLasterTime();
            if (lastDate >= HouseGlobal.SrvDateTime.Date)
            {
                mainStatus = "您是 VIP 用户，过期时间：" + lastDate.ToString("yyyy-MM-dd");
            }
            else
            {
                mainStatus = "您是 免费 用户，请您及时续费，享受更多服务";
            }

            this.tsMainStatus.Text = "亲爱的 " + HouseGlobal.CurrentUser.DisplayName + "，您当前城市：" + HouseGlobal.CurrentUser.City + "，" + mainStatus + " 号码：" + HouseGlobal.CurrentUser.MobileNO;
        }
        #region 获取最近到期时间
        public DateTime GetLasterTime()
        {
            // The base date is RegisterTime plus En months when Et is "m", or plus En days
            // otherwise. For example, En 7 with any other Et gives RegisterTime plus 7 days.
            DateTime time = DateTime.MinValue;

            if (HouseGlobal.Et == "m")
            {
                //月
                time = HouseGlobal.CurrentUser.RegisterTime.AddMonths(HouseGlobal.En);
            }
            else
            {
                //天
                time = HouseGlobal.CurrentUser.RegisterTime.AddDays(HouseGlobal.En);
            }
            // Any site whose ServiceEndTime is later replaces the base, so the result is the
            // latest of all these dates, with the time of day dropped.
            foreach (PostWebSite site in PostWebSiteManager.Instance.WebSiteList)
            {
                if (site.ServiceEndTime > time)
                {
                    time = site.ServiceEndTime;
                }
            }
            return time.Date;
        }
        #endregion
        /// <summary>
        /// 显示保存类型选择窗体
        /// </summary>
        private void ShowSaveMode()
        {
            ShowSaveModeEx(string.Empty);
        }

        private void ShowSaveModeEx(string str)
        {
            // A non-empty str sets the caption and calls SetMode before the dialog opens. The
            // search handler below runs after the dialog closes, whatever the user chose.
            SetUserMode form = new SetUserMode();
            if (!string.IsNullOrEmpty(str))
            {
                form.Text = str;
                form.SetMode();
            }
            form.Icon = this.Icon;
            form.ShowDialog();
            //保存成功，重新加载视图
            btnSearch_Click(null, null);
        }

        /// <summary>
        /// 打开个人房源管理窗体
        /// </summary>
        private void ShowPersonalHouseListForm()
        {
            // The tab is found by its Tag. Either list form counts, so only one personal-house tab
            // exists whichever form it holds.
            TabPage findTabPage = null;
            foreach (TabPage page in this.mainTab.TabPages)
            {
                if (page.Tag != null)
                {
                    if (page.Tag == personalHouseListForm ||
                        page.Tag == perhouseSVHouseListForm)
                    {
                        findTabPage = page;
                        break;
                    }
                }
            }
            if (findTabPage == null)
            {
                findTabPage = new TabPage("个人房源");
                findTabPage.Font = new System.Drawing.Font("宋体", 9F);
                this.mainTab.TabPages.Add(findTabPage);
                // PerBase uses personalHouseListForm, which must already exist. Otherwise the SV
                // form is created once, made non-top-level so its MainPanel can sit inside the
                // tab, and loads its data on creation.
                if (ExtracterConfig.PerhouseVersionType == PerhouseVersionTypeEnum.PerBase)
                {
                    findTabPage.Tag = personalHouseListForm;
                    personalHouseListForm.Dock = DockStyle.Fill;
                    personalHouseListForm.Visible = true;
                    findTabPage.Controls.Add(personalHouseListForm.MainPanel);
                }
                else
                {
                    if (perhouseSVHouseListForm == null)
                    {
                        perhouseSVHouseListForm = new PerhouseSVHouseListForm();
                        perhouseSVHouseListForm.Icon = this.Icon;
                        perhouseSVHouseListForm.TopLevel = false;
                        perhouseSVHouseListForm.ShowData();
                    }
                    findTabPage.Tag = perhouseSVHouseListForm;
                    perhouseSVHouseListForm.Dock = DockStyle.Fill;
                    perhouseSVHouseListForm.Visible = true;
                    findTabPage.Controls.Add(perhouseSVHouseListForm.MainPanel);
                }
            }
            this.mainTab.SelectedTab = findTabPage;
            // Brings the main window to the front by its title after the tab is selected.
            Program.ShowWindowForAnycase(this.Text);
        }

        #region 新房源绑定
        private void remindTimerCallBack(object state)
        {
            try
            {
                // Only PerBase installs act here. The method returns early when the list form is
                // missing, reminders are off, or fewer than one new house is counted.
                if (ExtracterConfig.PerhouseVersionType == PerhouseVersionTypeEnum.PerBase)
                {

                    if (personalHouseListForm == null)
                    {
                        return;
                    }
                    if (!SpiderManager.IsPersonalHouseSrcRemind())
                    {
                        return;
                    }
                    int count = personalHouseListForm.GetNewHouseCount();
                    if (count < 1)
                    {
                        return;
                    }
                    // The popup is marshalled to the UI thread with Invoke and appears only when
                    // IsEnableNotify allows it; the marquee item below is added either way.
                    if(WebInfoExtracter.DataAccess.IsEnableNotify())this.Invoke(new Action<int>(NotifyPersonalHouse), new object[] { count });
                    MarqueeItem item = new MarqueeItem()
                    {
                        Type = MarqueeItemType.URL,
                        Title = string.Format("有新的 {0} 条房源信息，请点击查看", count),
                        Callback = new Action<object>((o) =>
                        {
                            this.ShowPersonalHouseListForm();
                        })
                    };
                    // The previous reminder item is replaced instead of adding another, so the
                    // marquee holds at most one of these items, and lastAddRemindItem tracks it.
                    // Clicking it opens the personal-house tab.
                    if (lastAddRemindItem != null)
                        pnlMarquee.ReplaceWithNewOne(lastAddRemindItem, item, 2);
                    else
                        pnlMarquee.AddMarqueeItem(item, 2);
                    lastAddRemindItem = item;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error("remindTimer_Elapsed error", ex);
            }
        }
        private void NotifyPersonalHouse(int count)
        {
            try
            {
                // Any earlier popup is closed and dropped first, so only one new-house popup is
                // open at a time.
                if (personalHouseNotifyForm != null)
                {
                    if (personalHouseNotifyForm.IsDisposed == false) personalHouseNotifyForm.Close();
                    personalHouseNotifyForm = null;
                }
                // A count of 0 gives a generic message, and any other count is shown in the text.
                // Clicking the title or text opens the personal-house tab.
                string text = count == 0 ? "有新房源,点击查看." : string.Format("有 {0} 条新的房源信息，请点击查看。", count);
                personalHouseNotifyForm = new NotifyWindow("提醒", text);
                personalHouseNotifyForm.TextClicked += this.HouseNotifyForm;
                personalHouseNotifyForm.TitleClicked += this.HouseNotifyForm;
                personalHouseNotifyForm.SetCloseButton(this.btnDelete.Image);
                personalHouseNotifyForm.SetBackgroudImage(ResourceManager.GetImage("Images.NotifyBg.png"));
                personalHouseNotifyForm.Notify(this);
            }
            catch (Exception ex)
            {
                LogManager.Error("MainForm.ShowNotiryWindowProc", ex);
            }
        }
        private void HouseNotifyForm(object sender, EventArgs e)
        {
            this.ShowPersonalHouseListForm();
        }
        #endregion
        #region 工作提醒
        /// <summary>
        /// 打开工作提醒窗体
        /// </summary>
        private void ShowWorderRemindForm()
        {
            TabPage findTabPage = null;
            foreach (TabPage page in this.mainTab.TabPages)
            {
                // Matched by Tag, so the worker-remind tab is added once and only selected
                // afterwards.
                if (page.Tag == workerRemindConfigFrom)
                {
                    findTabPage = page;
                    break;
                }
            }
            if (findTabPage == null)
            {
                findTabPage = new TabPage("我的工作提醒");
                findTabPage.Font = new System.Drawing.Font("宋体", 9F);
                findTabPage.Tag = workerRemindConfigFrom;
                workerRemindConfigFrom.Dock = DockStyle.Fill;
                workerRemindConfigFrom.Visible = true;
                findTabPage.Controls.Add(workerRemindConfigFrom.MainPanel);
                this.mainTab.TabPages.Add(findTabPage);
            }
            this.mainTab.SelectedTab = findTabPage;
            Program.ShowWindowForAnycase(this.Text);
        }
        /// <summary>
        /// 执行工作提醒任务
        /// </summary>
        /// <param name="workerRemind"></param>
        private void DoWorkerRemind(WorkerRemindItem workerRemind)
        {
            // BeginInvoke needs a window handle, so the calling thread polls every 10 ms until the
            // form has one.
            while (!this.IsHandleCreated)
            {
                System.Threading.Thread.Sleep(10);
            }
            try
            {
                MainForm.Instance.BeginInvoke(new WorkerRemindHandler((WorkerRemindItem w) =>
                {
                    try
                    {
                        // workerRemindNotifyForm is shared with DoHasRentedHouseRemind, so a new
                        // popup from either method closes the other's.
                        if (workerRemindNotifyForm != null)
                        {
                            if (workerRemindNotifyForm.IsDisposed == false) workerRemindNotifyForm.Close();
                            workerRemindNotifyForm = null;
                        }
                        Action<object, EventArgs> action = (object o, EventArgs e) =>
                        {
                            this.ShowWorderRemindForm();
                        };
                        // The text starts with a line break, and each count part is added only
                        // when above zero, with no separator between them. For example,
                        // ContactCount 2 and FollowUpCount 0 give only the rental-contact line,
                        // and both at zero give a popup with just the line break.
                        StringBuilder sb = new StringBuilder();
                        sb.Append("\r\n");
                        if (w.ContactCount > 0)
                        {
                            sb.AppendFormat("您还有{0}条求租客户信息要联系", w.ContactCount);
                        }
                        if (w.FollowUpCount > 0)
                        {
                            sb.AppendFormat("您还有{0}条出售客户信息需要跟进", w.FollowUpCount);
                        }
                        workerRemindNotifyForm = new NotifyWindow("工作提醒", sb.ToString());
                        workerRemindNotifyForm.Tag = w;
                        workerRemindNotifyForm.TextClicked += new EventHandler(action.Invoke);
                        workerRemindNotifyForm.TitleClicked += new EventHandler(action.Invoke);
                        workerRemindNotifyForm.SetCloseButton(this.btnDelete.Image);
                        workerRemindNotifyForm.SetBackgroudImage(ResourceManager.GetImage("Images.NotifyBg.png"));
                        workerRemindNotifyForm.Notify(this);
                    }
                    catch (Exception ex)
                    {
                        LogManager.Error("MainForm.ShowNotiryWindowProc", ex);
                    }
                }), workerRemind);
                // After queuing the popup, the calling thread sleeps 10 seconds, which spaces out
                // reminders handled on that thread.
                System.Threading.Thread.Sleep(10000);
            }
            catch (Exception ex)
            {
                LogManager.Error("MainForm.DoWorkerRemind", ex);
            }
        }
        #endregion

        #region 已出租房源
        /// <summary>
        /// Same flow as DoWorkerRemind. It waits for the handle, BeginInvokes a popup built from
        /// ChargeCount and MaturityCount, and holds the caller for 10 seconds. Clicking the popup
        /// opens the rented-house tab, and it reuses workerRemindNotifyForm.
        /// </summary>
        private void DoHasRentedHouseRemind(HasRentedHouseRemind hasRentedHouseRemind)
        {
            while (!this.IsHandleCreated)
            {
                System.Threading.Thread.Sleep(10);
            }
            try
            {
                MainForm.Instance.BeginInvoke(new HasRentedHouseRemindHandler((HasRentedHouseRemind w) =>
                {
                    try
                    {
                        if (workerRemindNotifyForm != null)
                        {
                            if (workerRemindNotifyForm.IsDisposed == false) workerRemindNotifyForm.Close();
                            workerRemindNotifyForm = null;
                        }
                        Action<object, EventArgs> action = (object o, EventArgs e) =>
                        {
                            this.ShowHasRentedHouseListForm();
                        };
                        StringBuilder sb = new StringBuilder();
                        sb.Append("\r\n");
                        if (w.ChargeCount > 0)
                        {
                            sb.AppendFormat("您有{0}条出租的房源需要收租了", w.ChargeCount);
                        }
                        if (w.MaturityCount > 0)
                        {
                            sb.AppendFormat("您有{0}条出租房源快到租期了", w.MaturityCount);
                        }
                        workerRemindNotifyForm = new NotifyWindow("已出租房源提醒", sb.ToString());
                        workerRemindNotifyForm.Tag = w;
                        workerRemindNotifyForm.TextClicked += new EventHandler(action.Invoke);
                        workerRemindNotifyForm.TitleClicked += new EventHandler(action.Invoke);
                        workerRemindNotifyForm.SetCloseButton(this.btnDelete.Image);
                        workerRemindNotifyForm.SetBackgroudImage(ResourceManager.GetImage("Images.NotifyBg.png"));
                        workerRemindNotifyForm.Notify(this);
                    }
                    catch (Exception ex)
                    {
                        LogManager.Error("MainForm.HasRentedHouseRemind", ex);
                    }
                }), hasRentedHouseRemind);
                System.Threading.Thread.Sleep(10000);
            }
            catch (Exception ex)
            {
                LogManager.Error("MainForm.HasRentedHouseRemind", ex);
            }
        }
        private void ShowHasRentedHouseListForm()
        {
            TabPage findTabPage = null;
            // Found by Tag, so hasRentedHouseListForm, which must already exist, is embedded
            // through its MainPanel only once.
            foreach (TabPage page in this.mainTab.TabPages)
            {
                if (page.Tag == hasRentedHouseListForm)
                {
                    findTabPage = page;
                    break;
                }
            }
            if (findTabPage == null)
            {
                findTabPage = new TabPage("已出租房源管理");
                findTabPage.Font = new System.Drawing.Font("宋体", 9F);
                findTabPage.Tag = hasRentedHouseListForm;
                hasRentedHouseListForm.Dock = DockStyle.Fill;
                hasRentedHouseListForm.Visible = true;
                findTabPage.Controls.Add(hasRentedHouseListForm.MainPanel);
                this.mainTab.TabPages.Add(findTabPage);
            }
            this.mainTab.SelectedTab = findTabPage;
            Program.ShowWindowForAnycase(this.Text);
        }
        private void ShowStoresHouseDataForm()
        {
            this.hasRentedHouseListForm.TopLevel = false;
            TabPage findTabPage = null;
            this.mainTab.SelectedTab = findTabPage;
            Program.ShowWindowForAnycase(this.Text);
        }
        #endregion

        
        /// <summary>
        /// 显示导数指定网站的房源。
        /// </summary>
        public void ShowImportWebsiteHouseForm()
        {
            ShowImportWebsiteHouseForm(string.Empty);
        }

        public void ShowImportWebsiteHouseForm(string defaultWebsiteKey)
        {
            // The window is built only when missing or disposed. defaultWebsiteKey and the proxy
            // delegates from PostHouseDataManager are set only then, so a later call with another
            // key keeps the first one. Run and Show are called on every request.
            if (this._webInfoImportForm == null || this._webInfoImportForm.IsDisposed)
            {
                this._webInfoImportForm = new WebInfoImportForm();
                this._webInfoImportForm.Icon = this.Icon;
                this._webInfoImportForm.GetProxyUrlHandler = new GetProxyUrl(PostHouseDataManager.GetProxyUrlProc);
                this._webInfoImportForm.GetCurrentProxyHanlder = new GetCurrentProxy(PostHouseDataManager.GetCurrentProxyStateProc);
                this._webInfoImportForm.GetCurrentProxyDocumentHandler = new GetCurrentProxyDocument(PostHouseDataManager.GetCurrentProxyDocumentProc);
                this._webInfoImportForm.DefaultWebsiteKey = defaultWebsiteKey;
            }
            this._webInfoImportForm.Run();
            this._webInfoImportForm.Show();
        }

        #region
        private void RentedHouseManager()
        {
            RentedHouseManager(string.Empty);
        }

        private void RentedHouseManager(string url)
        {
            // Same find-by-text pattern as AddCoohouse: the "已出租房源" tab is selected if present.
            // Otherwise a plain HouseListForm's pnlMain fills a new tab, and ReBind is handed to
            // PostThreadManager.
            string tabTest = "已出租房源";

            bool isFind = false;
            foreach (TabPage page in this.mainTab.TabPages)
            {
                if (page.Text == tabTest)
                {
                    isFind = true;
                    this.mainTab.SelectedTab = page;
                    break;
                }
            }

            if (!isFind)
            {
                TabPage page = new TabPage(tabTest);
                HouseListForm view = new HouseListForm();

                view.StartChangeBgColor(view.label2, HouseHelper.GetColor(16769942));
                page.Controls.Add(view.Controls.Find("pnlMain", false)[0]);

                page.Tag = view;
                this.mainTab.TabPages.Add(page);
                this.mainTab.SelectedTab = page;
                view.SetLableVisible(false);
                PostThreadManager.Instace.GetUseThread(() => { view.ReBind(); });
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
