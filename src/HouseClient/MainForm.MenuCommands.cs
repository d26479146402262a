/*
 * Handles the main window's menu commands, builds the window, and runs its startup work.
 * MenuClicked switches on the menu item's key and opens dialogs, web pages or tab pages. Tab pages
 * are cached in _houseTabList under a fixed name or a URL, so a closed page is re-added rather
 * than rebuilt. Posting flows from the PostHouse case (first downloading full data through
 * CouldHelper in Internet save mode) into _tempPostList and curPostForm, then into BeginPost,
 * which queues work on PostHouseDataManager and calls DoPost. The constructor sets up the database
 * helpers and sub-initializers, and MainForm_Load starts the background services and offers to
 * resume unfinished posts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using HouseClient.Ui;
using HouseClientHelper;
using HouseClientHelper.Ui;
using HouseCommon;
using HouseClient.UI;
using HouseResource;
using Gipmis.Client.Controls;
using HouseClient.WebInfoExtracter.UI;
using HouseClient.WebInfoExtracter;
using HouseClient.HouseManage;
using HouseClient.Updater;
using System.Web;
using HouseClient.WebInfoExtracter.UI.Collection;
using HouseClient;
using HouseClient.CouldAres;
using System.Timers;
using HouseClient.HouseManage.HasRentedHouse.UI;
using HouseClient.HouseManage.RentedHouse;
using System.Threading;
using DiskCommon;
using HouseClientUIControls;

namespace HouseClient
{
    /// <summary>
    /// 主界面
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// 客户端登录窗口
        /// </summary>
        public ClientLoginForm LoginForm
        {
            get;
            set;
        }
        /// <summary>
        /// Shows the advanced refresh dialog modally, then queues the houses it returns for refresh
        /// under the one site account chosen there. A RefreshId already queued for that site, as
        /// tracked per SiteKeyName in _dictAdvList, is dropped. Each new item gets a fresh
        /// negative-counting DbId from advMaxId. Nothing is queued, and DoPost is not called, when
        /// every item turns out to be a duplicate.
        /// </summary>
        private void AdvanceRefresh()
        {
            AdvanceRefreshForm advForm = new AdvanceRefreshForm();
            advForm.Icon = this.Icon;
            advForm.ShowInTaskbar = true;
            advForm.OpenSettingProc = SelectPostSite.ShowRefreshSetting;
            advForm.ShowDialog();
            List<HouseData> houseDataList = advForm.RefreshList;
            if (advForm.RefreshList.Count > 0)
            {
                //添加发布网站 
                int index = 0;
                // The chosen account's position in the site's Users list is passed as the only
                // selected index, so GetSiteUserListByPostUser builds account info for that single
                // account.
                index = advForm.WebSite.Users.IndexOf(advForm.WebSiteUser);

                List<PostWebSite> webList = new List<PostWebSite>();
                webList.Add(advForm.WebSite);

                List<SiteUserInfo> advSiteUserList = this.GetSiteUserListByPostUser(webList, new List<int>() { index });
                List<string> advList = null;
                // The per-site list is created once and stored back into the dictionary, so later
                // refreshes on the same site check against every RefreshId queued so far.
                if (!_dictAdvList.TryGetValue(advForm.WebSite.SiteKeyName, out advList))
                {
                    advList = new List<string>();
                    _dictAdvList[advForm.WebSite.SiteKeyName] = advList;
                }

                // Walks backwards so that RemoveAt(i) only shifts items that were already visited.
                // For example, removing index 2 of a three-item list leaves indexes 0 and 1 still
                // to be checked in place.
                for (int i = houseDataList.Count - 1; i > -1; i--)
                {
                    HouseData tempData = houseDataList[i];
                    if (!advList.Contains(tempData.RefreshId))
                    {
                        advList.Add(tempData.RefreshId);
                        // Each accepted item takes the current advMaxId, and the counter then
                        // steps down. If advMaxId were 100, three new items would get 100, 99 and
                        // 98, and the field would end at 97. Because the loop runs backwards, the
                        // last item in the list gets the highest id.
                        tempData.DbId = advMaxId;
                        advMaxId--;
                    }
                    else
                    {
                        houseDataList.RemoveAt(i);
                    }
                }

                if (houseDataList.Count > 0)
                {
                    // Refresh items are queued with DateTime.MinValue as their time, unlike the
                    // PostHouse path, which passes a planned time or null.
                    PostHouseDataManager.Instance.AddRefreshInfo(advSiteUserList, houseDataList, DateTime.MinValue);

                    this.DoPost();
                }
            }
        }

        /// <summary>
        /// 按键处理
        /// </summary>
        /// <param name="menuItem"></param>
        void MenuClicked(HouseMenuItem menuItem)
        {
            // Unknown keys reach the default branch and do nothing. Several keys share one action,
            // for example OpenLogDialog and OpenLogDialog4.
            switch (menuItem.Key)
            {
                case "UserUnRegister":
                    // The logout flags and the stopped keep-alive are set before Close, so any
                    // code that runs while closing already sees a logout rather than a full exit.
                    this.isCloseAll = false;
                    LoginForm.IsLoginExit = false;
                    LoginForm.IsClose = false;
                    LoginForm.StopKeepAlive();
                    this.Close();
                    break;
                case "LockScreen":
                    // Locking the screen is skipped entirely when there is no login form.
                    if (this.LoginForm != null)
                    {
                        LockScreen();
                    }
                    break;
                case "Jianyi":
                    GotoWebSite(StringResource.ServerHost + "help/jianyi.aspx");
                    break;
                case "UserAccountManager":
                    ShowPostDataDetail.GotoEditMyAccount();
                    break;
                case "OnlinePay":
                    GotoWebSite("user/userpay.aspx");
                    break;
                case "EditPassword":
                    GotoWebSite("user/UpdatePwd.aspx");
                    break;
                case "EditUserInfo":
                    GotoWebSite("user/Updateuserinfo.aspx");
                    break;
                case "SetHouseDefaultPic":
                    GotoWebSite("user/sethousepic.aspx");
                    break;
                case "UserHelper":
                    GotoWebSite(StringResource.ServerHost + "/help/index.aspx");
                    break;
                case "RefreshSetting":
                    SelectPostSite.ShowRefreshSetting(this);
                    break;
                case "WaterSetting":
                    using (WaterForm waterForm = new WaterForm())
                    {
                        waterForm.Icon = this.Icon;
                        waterForm.ShowDialog();
                    }
                    break;
                case "OpenLogDialog":
                    // Opens the log folder under the user path. OpenLogDialog4 below opens the
                    // same folder.
                    ProcessStart(Path.Combine(CityManager.UserPath, @"log"));
                    break;
                case "OpenLogDialog1":
                    ProcessStart(HouseAreaManager.GetCurrentPath);
                    break;
                case "OpenLogDialog2":
                    // Builds the path current path\fktoo\log with two Path.Combine calls.
                    string path = Path.Combine(HouseAreaManager.GetCurrentPath, "fktoo");
                    path = Path.Combine(path, "log");
                    ProcessStart(path);
                    break;
                case "OpenLogDialog3":
                    ProcessStart(CityManager.UserPath);
                    break;
                case "OpenLogDialog4":
                    ProcessStart(Path.Combine(CityManager.UserPath, @"log"));
                    break;
                case "CheckUpgrade":
                    CheckUpdaterForm form = new CheckUpdaterForm();
                    form.ShowDialog();
                    break;
                case "LoginWebSite":
                    {
                        // The first time, this creates an AutoLoginForm and moves its pnlMain
                        // panel into a new tab page. The form is kept in the page's Tag, and the
                        // page is cached under "LoginWebSite". Later clicks re-add the cached page
                        // if it was closed and take the form back from Tag. Initial runs on every
                        // click, not only on creation.
                        BaseForm loginForm = new BaseForm();
                        TabPage nextTabPage = null;
                        AutoLoginForm autoLogin = null;
                        if (!_houseTabList.TryGetValue("LoginWebSite", out nextTabPage))
                        {

                            autoLogin = new AutoLoginForm();
                            autoLogin.InvokeControl = this;
                            loginForm = autoLogin;
                            nextTabPage = new TabPage(menuItem.Text);
                            nextTabPage.BackColor = this.BackColor;
                            loginForm.CurrentTab = this.mainTab;
                            loginForm.Icon = this.Icon;

                            // Find with searchAllChildren set to false looks only at the form's
                            // direct children. If no pnlMain exists, the tab page is still added,
                            // but it stays empty.
                            Control[] controlList = loginForm.Controls.Find("pnlMain", false);
                            if (controlList.Length > 0)
                            {
                                // Adding the panel to the tab page's Controls takes it out of the
                                // form's Controls, since a WinForms control has one parent.
                                nextTabPage.Controls.Add(controlList[0]);

                            }
                            nextTabPage.Tag = autoLogin;
                            this.mainTab.TabPages.Add(nextTabPage);
                            _houseTabList["LoginWebSite"] = nextTabPage;
                        }
                        else
                        {
                            if (mainTab.TabPages.IndexOf(nextTabPage) == -1)
                            {
                                this.mainTab.TabPages.Add(nextTabPage);
                            }
                            autoLogin = nextTabPage.Tag as AutoLoginForm;
                        }

                        autoLogin.Initial();
                        this.mainTab.SelectedTab = nextTabPage;
                    }
                    break;
                case "CaptureInnerData":
                    {

                        TabPage nextTabPage = null;

                        // Works like LoginWebSite but caches under "CaptureMainForm" and moves
                        // every top-level control of the form into the page. Initial runs only
                        // when the page is first created.
                        if (!_houseTabList.TryGetValue("CaptureMainForm", out nextTabPage))
                        {

                            CaptureMainForm frm = new CaptureMainForm();
                            frm.Icon = this.Icon;
                            frm.InvokeControl = this;
                            frm.ShowTipHandler = this.ShowTip;
                            frm.AddHouseDataHandler = this.AddDataToGrid;
                            nextTabPage = new TabPage();
                            // The controls are copied into an array first. AddRange re-parents
                            // each control, which removes it from frm.Controls, so iterating that
                            // collection directly while adding would skip controls.
                            Control[] controlList = new Control[frm.Controls.Count];
                            for (int i = 0; i < frm.Controls.Count; i++)
                            {
                                controlList[i] = frm.Controls[i];
                            }
                            nextTabPage.Controls.AddRange(controlList);
                            _houseTabList["CaptureMainForm"] = nextTabPage;
                            this.mainTab.TabPages.Add(nextTabPage);
                            nextTabPage.Text = "内网抓取工具";
                            this.mainTab.SelectedTab = nextTabPage;
                            frm.Initial();
                        }
                        else if (mainTab.TabPages.IndexOf(nextTabPage) == -1)
                        {
                            this.mainTab.TabPages.Add(nextTabPage);
                        }
                        this.mainTab.SelectedTab = nextTabPage;
                    }
                    break;
                case "HasRentedHouse":
                    ShowHasRentedHouseListForm();
                    break;
                case "RentedHouseManager":
                    RentedHouseManager();
                    break;
                case "StoresHouseData":
                    ShowStoresHouseDataForm();
                    break;
                case "SaveSetting":
                    ShowSaveMode();
                    break;
                case "ImportPrivilinHouse":
                    ShowImportWebsiteHouseForm();
                    break;
                case "ExportSelectHouse":
                    HouseMainHelper.ShowExportDialog(this.CurSelectList, this.Icon);
                    break;
                case "BackupAllHouse":
                    HouseMainHelper.ShowExportDialog(null, this.Icon);
                    break;
                case "ImportHouse":
                    HouseMainHelper.Import(this.Icon, this,btnSearch_Click);
                    break;
                case "DeleteListHouse":
                    using (DelHouseManage delHouseManage = new DelHouseManage())
                    {
                        delHouseManage.Initial(this, this.btnSearch_Click);
                        delHouseManage.Icon = this.Icon;
                        delHouseManage.ShowDialog();
                    }
                    break;
                case "DiskSetting":
                    this.ShowDiskInfo (string.Empty);
                    break;
                case "CaptureSetting":
                    using (CaptureSetting captureSetting = new CaptureSetting())
                    {
                        captureSetting.Icon = this.Icon;
                        captureSetting.ShowDialog();
                    }
                    break;
                case "PerHouseSetting":
                    personalHouseListForm.SpiderConfig_Click(null, null);
                    break;
                case "Coohouse":
                    //进入Coohouse
                    AddCoohouse();
                    break;
                case "WorkerRemind":
                    ShowWorderRemindForm();
                    break;
                case "SelectHouseList":
                    {
                        // The dialog is switched to rent mode when tab index 1 is selected, the
                        // position the rent list page holds after the sell page.
                        WebInfoExtracter.UI.SelectHouseList selectHouseForm = new WebInfoExtracter.UI.SelectHouseList();
                        selectHouseForm.Text = menuItem.Text;
                        selectHouseForm.Icon = this.Icon;
                        selectHouseForm.SubType = (HouseDataSubType)this.CurHouseSubType;
                        if (this.mainTab.SelectedIndex == 1)
                        {
                            selectHouseForm.SetRent();
                        }

                        selectHouseForm.ShowDialog();

                        if (selectHouseForm.IsSelected && selectHouseForm.CurrentItem != null)
                        {
                            TabPage nextTabPage = null;
                            // Builds a tab title from the list name (or the site name when the
                            // list name is empty), the rent or second-hand label, and the user's
                            // city. A rent list "A" in city "X" gives "[A]-出租-X".
                            string strType = selectHouseForm.CurrentItem.WebSiteType == WebInfoExtracter.WebSiteType.Rent ? "出租" : "二手房";
                            string listName = string.IsNullOrEmpty(selectHouseForm.CurrentItem.ListName) ? selectHouseForm.CurrentItem.WebSite.Name : selectHouseForm.CurrentItem.ListName;
                            string tabName = "[" + listName + "]" + "-" + strType + "-" + HouseGlobal.CurrentUser.City;

                            string cityPingyin = null;
                            // CheckSite returns the city's pinyin through its out parameter, and
                            // that value fills the {0} placeholder of the item's URL template. A
                            // template "{0}/list" with "abc" becomes "abc/list".
                            AreaManager.Instance.CheckSite(selectHouseForm.CurrentItem.WebSite.EnName, out cityPingyin);
                            string url = string.Format(selectHouseForm.CurrentItem.Url, cityPingyin);
                            HouseListPageForm listPageForm = null;

                            // Pages are cached by the formatted URL, so choosing the same list for
                            // the same city reuses one tab. Only its title is updated, and the
                            // page is not navigated again.
                            if (!_houseTabList.TryGetValue(url, out nextTabPage))
                            {
                                listPageForm = new HouseListPageForm(url);
                                listPageForm.InvokeControl = this;
                                listPageForm.WebSiteUrl = selectHouseForm.CurrentItem;
                                listPageForm.ShowHouseViewDetailHandler += new ShowHouseViewDetail(house_ShowHouseViewDetailHandler);
                                listPageForm.CurUrl = url;
                                listPageForm.Nav();

                                nextTabPage = new TabPage(tabName);
                                // Indexing [0] directly requires HouseListPageForm to have a
                                // direct child named pnlMain. Otherwise this throws.
                                nextTabPage.Controls.Add(listPageForm.Controls.Find("pnlMain", false)[0]);

                                nextTabPage.Tag = listPageForm;
                                this.mainTab.TabPages.Add(nextTabPage);
                                _houseTabList[url] = nextTabPage;
                            }
                            else
                            {
                                if (mainTab.TabPages.IndexOf(nextTabPage) == -1)
                                {
                                    this.mainTab.TabPages.Add(nextTabPage);
                                }
                                listPageForm = nextTabPage.Tag as HouseListPageForm;
                                nextTabPage.Text = tabName;
                            }
                            if (mainTab.SelectedTab != nextTabPage)
                            {
                                this.mainTab.SelectedTab = nextTabPage;
                            }
                        }

                        break;
                    }
                case "DeleteHouseData":
                    this.mainTab.SelectedIndex = 0;
                    break;
              
                case "HouseEdit":
                    // A new house defaults to the form's own data type and becomes a rent house
                    // only when the rent tab (index 1) is selected. It reaches the grid only when
                    // the form reports a save and returns data.
                    using (HouseEdit houseForm = new HouseEdit())
                    {
                        houseForm.Icon = this.Icon;

                        if (this.mainTab.SelectedIndex == 1)
                        {
                            houseForm.DataType = HouseDataType.RentHouse;
                        }
                        houseForm.Text = "新增房源";
                        houseForm.ShowDialog();

                        if ((houseForm.CurrentData != null) && houseForm.IsSave)
                        {
                            this.AddDataToGrid(houseForm.CurrentData);
                        }

                        break;
                    }
                case "Close":
                    {
                        // The focus and the selection leave the page first (to the page before, or after the
                        // first): Mono's TabControl fails when the page that holds the focus is removed while
                        // still selected, and leaves the page moving into a selected index 0 undrawn.
                        TabPage closePage = mainTab.SelectedTab;
                        this.mainTab.Focus();
                        // Worked cases: with tab 3 selected, tab 2 becomes selected. With tab 0
                        // selected and four tabs, tab 1 is selected. With only one tab,
                        // Math.Min(1, 0) gives 0.
                        this.mainTab.SelectedIndex = mainTab.SelectedIndex > 0 ? mainTab.SelectedIndex - 1 : Math.Min(1, mainTab.TabCount - 1);
                        this.mainTab.TabPages.Remove(closePage);
                        break;
                    }
                case "GetCurrentData":
                    {
                        GetCurrentData();
                        break;
                    }
                case "PostHouse":
                    {
                        // Posting needs at least one selected house and a saved choice in the site
                        // selection dialog. When no site is chosen, only a tip is shown.
                        List<HouseData> curSelText = this.CurSelectList;

                        if (curSelText.Count > 0)
                        {
                            SelectPostSite selectPostSite = CreateSelectPostDialog(PostAction.None);

                            if (selectPostSite.IsSave)
                            {
                                //检测匹配用户  
                                if (selectPostSite.SelectSiteList.Count > 0)
                                {
                                    // The dialog is kept in curPostForm because BeginPost reads
                                    // the chosen accounts, AutoDelete and PostTime from it,
                                    // possibly later from the download callback.
                                    this.curPostForm = selectPostSite;
                                    if (HouseGlobal.CurrentUser.SaveModel == HouseSaveMode.Internet)
                                    {
                                        this.ShowTip("正在准备下载房源，请等待...");

                                        // In Internet save mode, full house data is downloaded
                                        // first. The callback stores the downloaded list and posts
                                        // it, or shows a failure tip when the list is empty.
                                        CouldHelper.DownloadList(curSelText, (dList) =>
                                        {
                                            _tempPostList = dList;
                                            if (dList.Count > 0)
                                            {
                                                BeginPost();
                                            }
                                            else
                                            {
                                                this.ShowTip("下载房源失败");
                                            }
                                        });
                                    }
                                    else
                                    {
                                        // In the other save modes, the selected rows are posted as
                                        // they are.
                                        this._tempPostList = curSelText;
                                        BeginPost();
                                    }
                                }
                                else
                                {
                                    //弹出提示
                                    this.ShowTip("您没有配置当前网站的用户");
                                }
                            }
                        }
                        else
                        {
                            //提示选择数据  
                            this.ShowTip("请选择要 [发布] 的房源，红色的数据不能发布");
                        }

                        break;
                    }
               
                case "ShowPostDataDetail":
                    {
                        ShowPostDetail();
                        break;
                    }
                case "ShowPersonHouseSrc":
                    ShowPersonalHouseListForm();
                    break;
                case "CustomerManage":
                    {
                        AddCustomerManage();
                        break;
                    }
                case "ApplyAgent":
                    // The city and city area are joined with "-" and URL-encoded so they can be
                    // used as the city query value.
                    GotoWebSite(StringResource.ServerHost + "agent.aspx?city=" + HttpUtility.UrlEncode(HouseGlobal.CurrentUser.City + "-" + HouseGlobal.CurrentUser.CityArea));
                    break;
                case "RecommendReward":
                    GotoWebSite("user/invite/RecommendReward.aspx");
                    break;
                case "About":

                    Form aboutForm = null;
                    aboutForm = new AboutForm();
                    aboutForm.Icon = this.Icon;
                    aboutForm.ShowDialog();
                    break;
                case "Fangkebangbang":
                    {
                        // Looks for an open tab whose text matches. AddHome runs only when no such
                        // tab was found and selected.
                        foreach (TabPage tempPage in this.mainTab.TabPages)
                        {
                            if (tempPage.Text == "房客帮帮")
                            {
                                this.mainTab.SelectedTab = tempPage;
                                break;
                            }
                        }
                        if (this.mainTab.SelectedTab == null || this.mainTab.SelectedTab.Text != "房客帮帮")
                        {
                            AddHome();
                        }
                    }
                    break;
                case "HouseSellList"://二手房列表
                    {
                        // Re-inserts the sell list page at position 0 if it was closed, then
                        // selects it by its Name.
                        if (mainTab.TabPages.IndexOf(mainSellPage) == -1)
                        {
                            this.mainTab.TabPages.Insert(0, mainSellPage);
                        }
                        foreach (TabPage tempPage in this.mainTab.TabPages)
                        {
                            if (tempPage.Name == "mainSellPage")
                            {
                                this.mainTab.SelectedTab = tempPage;
                                break;
                            }
                        }
                    }
                    break;
                case "HouseRentist"://出租列表
                    {
                        if (mainTab.TabPages.IndexOf(mainRentPage) == -1)
                        {
                            // Re-inserts the rent page just after the sell page. If the sell page
                            // is also closed, IndexOf gives -1, so the rent page goes to position
                            // 0.
                            this.mainTab.TabPages.Insert(mainTab.TabPages.IndexOf(mainSellPage) + 1, mainRentPage);
                        }
                        foreach (TabPage tempPage in this.mainTab.TabPages)
                        {
                            if (tempPage.Name == "mainRentPage")
                            {
                                this.mainTab.SelectedTab = tempPage;
                                break;
                            }
                        }
                    }
                    break;
                case "Tool_LoanCalculator":
                    GotoWebSite("http://www.solvinor.com/calculator/loan");
                    break;
                case "Tool_PaintingRoomChart":
                    GotoWebSite(StringResource.ServerHost + "draw");
                    break;
                case "ViewShareHouse":
                    ViewShareHouse();
                    break;
                case "AdvanceHouse":
                    AdvanceRefresh();
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// 发布
        /// </summary>
        private void BeginPost()
        {
            // Reads _tempPostList and curPostForm, so both must be set before the call. It checks
            // each house against each chosen account for earlier posts and builds an HTML warning.
            // The user can then post everything, post only the houses not yet posted per account,
            // or cancel.
            List<HouseData> curSelText = this._tempPostList;
            Dictionary<int, List<int>> dictPostHouseSite = new Dictionary<int, List<int>>(curSelText.Count);
            StringBuilder houseMessage = new StringBuilder(128);
            List<HouseData> repostList = new List<HouseData>(8);

            List<SiteUserInfo> selectList = GetSiteUserListByPostUser(
                this.curPostForm.SelectSiteList,
                this.curPostForm.SelectedAccountsIndex);

            // For the three listed site names, only the first account per site is kept, while
            // other sites keep every chosen account. For example, two accounts on "58agent" and
            // two on another site leave three accounts.
            List<string> filterList = new List<string>() { "ganjiagent", "58agent", "baixin" };
            List<string> hasFilter = new List<string>(filterList.Count);
            List<SiteUserInfo> newList = new List<SiteUserInfo>(selectList.Count);

            bool isDelete = this.curPostForm.AutoDelete;

            foreach (SiteUserInfo userInfo in selectList)
            {
                if (filterList.Contains(userInfo.SiteName))
                {
                    if (!hasFilter.Contains(userInfo.SiteName))
                    {
                        hasFilter.Add(userInfo.SiteName);
                        newList.Add(userInfo);
                    }
                }
                else
                {
                    newList.Add(userInfo);
                }
            }
            selectList = newList;

            // The planned time is the dialog's PostTime when given. Otherwise, when PostMinute is
            // positive, it is the server time. Otherwise it is null.
            DateTime? aginPostTimePlan = null;

            if (this.curPostForm.PostTime != null || PostEnableSiteManage.Instance.PostMinute>0)
            {
                if (this.curPostForm.PostTime != null)
                {
                    aginPostTimePlan = this.curPostForm.PostTime;
                }
                else
                {
                    aginPostTimePlan=HouseGlobal.SrvDateTime;
                }
            }

            // Holds, per account, the houses not yet posted there. Each list starts as a copy of
            // all houses and loses every house that CheckIsPost reports as already posted to that
            // account's site.
            Dictionary<SiteUserInfo, List<HouseData>> dictSiteRealList = new Dictionary<SiteUserInfo, List<HouseData>>();

            int index = 0;
            foreach (HouseData tempData in curSelText)
            {
                tempData.IsAutoDelete = isDelete;

                //发布判断更新
                //判断房源是否在指定的站点进行过发布 

                //记录 实际发布到网站的房源
                #region set css
                StringBuilder paddStr = new StringBuilder(128);
                // The first house's block has no top padding, and each later one gets 15px, so the
                // blocks are spaced apart in the warning HTML.
                string detailPaddTop = string.Empty;
                if (index > 0)
                {
                    detailPaddTop = "padding-top:15px;";
                }
                paddStr.Append("<div style='font-size:14px;line-height:20px;" + detailPaddTop + "'>房源：<span style='color:red;font-weight:bold;'>" +
                    tempData.Title + "</span></div>");
                index++;
                #endregion

                bool result = false;
                bool isPost = false;
                bool isInfoTimeOut = false;
                foreach (SiteUserInfo siteUserInfo in selectList)
                {
                    //每个用户发布 （分站点）
                    result = HouseDbHelper.CheckIsPost(tempData.DbId, siteUserInfo.WebSite.SiteId, tempData.Title, siteUserInfo.UserName, out isInfoTimeOut);
                    List<HouseData> userRealPostList = null;
                    if (!dictSiteRealList.TryGetValue(siteUserInfo, out userRealPostList))
                    {
                        userRealPostList = new List<HouseData>(curSelText.ToArray());

                        dictSiteRealList[siteUserInfo] = userRealPostList;
                    }
                    if (result)
                    {
                        userRealPostList.Remove(tempData);
                        isPost = true;
                        #region
                        List<int> tempHsList = null;
                        // The first site found for a house opens the "on these sites" block, and
                        // later sites add a comma first. A house posted to sites A and B yields
                        // "在以下网站：A,B 已发布过".
                        if (!dictPostHouseSite.TryGetValue(tempData.DbId, out tempHsList))
                        {
                            tempHsList = new List<int>(8);
                            dictPostHouseSite[tempData.DbId] = tempHsList;
                            paddStr.Append("<div style='font-size:14px;line-height:20px; padding-top:3px;'>在以下网站：<span style='color:blue;font-weight:bold;'>");
                        }
                        else
                        {
                            paddStr.Append(",");
                        }
                        paddStr.Append(siteUserInfo.WebSite.SiteName);
                        tempHsList.Add(siteUserInfo.WebSite.SiteId);
                        #endregion 
                    }
                }
                if (isInfoTimeOut)
                {
                    repostList.Add(tempData);
                }
                if (isPost)
                {
                    paddStr.Append("</span> 已发布过</div>");
                    houseMessage.Append(paddStr);
                }
            }
            // The dialog is shown only when some house was already posted to one of the chosen
            // sites. Otherwise everything is queued for every account at once.
            if (dictPostHouseSite.Count > 0 && houseMessage.Length > 0)
            {
                ShowPostConfirm showPostConfirm = new ShowPostConfirm();
                showPostConfirm.Icon = this.Icon;
                showPostConfirm.ShowInTaskbar = true;
                showPostConfirm.SetHtml("<div style='font-size:14px;line-height:20px;color:gray;'>建议您修改标题，内容后再进行发布</div>" + houseMessage.ToString());
                showPostConfirm.ShowDialog();
                // Closing the dialog without choosing returns before anything is queued, so DoPost
                // is not called either.
                if (!showPostConfirm.IsClick)
                {
                    return;
                }
                if (showPostConfirm.IsPostNotPost)
                {
                    // Only accounts that still have unposted houses get a queue entry, each with
                    // just that account.
                    foreach (KeyValuePair<SiteUserInfo, List<HouseData>> tempPostList in dictSiteRealList)
                    {
                        if (tempPostList.Value.Count > 0)
                        {
                            PostHouseDataManager.Instance.AddPostInfo(new List<SiteUserInfo>() { tempPostList.Key }, tempPostList.Value, aginPostTimePlan);
                        }
                    }
                }
                else
                {
                   PostHouseDataManager.Instance.AddPostInfo(selectList, curSelText, aginPostTimePlan);
                }
            }
            else
            {
                PostHouseDataManager.Instance.AddPostInfo(selectList, curSelText, aginPostTimePlan);
            }
            
            // Runs after both queueing branches, so the post queue is processed whichever choice
            // was made.
            this.DoPost();
            this.ShowTip("正在发布，请等待...");
        }
        /// <summary>
        /// 页面初始化
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            // The temp folder is emptied by deleting and recreating it, and any failure is
            // ignored. When the folder does not exist, it is not created here.
            string tempPath = Path.Combine(HouseCommon.CityManager.CurrentPath, "temp");
            if (Directory.Exists(tempPath))
            {
                try
                {
                    Directory.Delete(tempPath, true);
                    Directory.CreateDirectory(tempPath);
                }
                catch
                { }
            }
            this.Load += new EventHandler(MainForm_Load);
            this.Icon = HouseResource.House.House.House_32x32;
            // Sets the static Instance before the initializers below run.
            MainForm.Instance = this;
            this.pbWaiting.Image = HouseClientHelper.ResourceManager.GetImage("Images.Loading.gif");
            this.pnlWaiting.Visible = false;

            this.btnSelColumn.Image = HouseResource.Column.Column.Column_16x16;
            this.btnRentSelCol.Image = HouseResource.Column.Column.Column_16x16;
            NotifyHandler = new Action(ShowNotify);
            
            // The database and user helpers are set up before LockInit, MenuInit and the other
            // initializers are called.
            DbHelper.Initial();
            HouseDbHelper.InitTalbe();
            HouseDbHelper.WaterHandler = HouseClientHelper.WaterSetting.Instance.DrawImage;
            HouseUserHelper.Initial();
            
            LockInit();
            MenuInit();
            HouseInit();
            CollectionInit();
            PostAndRefreshInit();
            lbRentPhone.Text = "客服电话：" + StringResource.ServicePhone;
            lbPhone.Text = lbRentPhone.Text;
            
            this.Text = "单多多-房源发布好帮手";
            ShowTipHandler = this.ShowTip;
            flashTip = new HouseClient.UI. FlashTip(this.lbNotify, this.pnlNotify);
            ShowNotiryWindowHandler = this.ShowNotiryWindowProc;
            this.mainSplit.SplitterDistance = 31;
            this.xSplitContainer1.SplitterDistance = 31;
            this.pbNotify.Image = HouseClientHelper.ResourceManager.GetImage("Images.Info.png");
            cmNotifyIconExit.Image = HouseClientHelper.ResourceManager.GetImage("Images.Logout.png");
            cmNotifyIconLogin.Image = HouseClientHelper.ResourceManager.GetImage("Images.Nav.s_105.png");
            btnClear.Image = HouseClientHelper.ResourceManager.GetImage("Images.Back.png");
            this.btnClearRent.Image = this.btnClear.Image;
            btnDelete.Image = HouseClientHelper.ResourceManager.GetImage("Images.Delete.png");
            this.btnDeleteRent.Image = this.btnDelete.Image;

            System.Drawing.Image sellMenuImage = HouseClientHelper.ResourceManager.GetImage("Images.Back.png");
            // RotateFlip changes the loaded image in place, turning the Back arrow so it can be
            // used as an expand arrow on each button.
            sellMenuImage.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipX);
            this.btnSellExpand.Image = sellMenuImage;

            System.Drawing.Image rentMenuImage = HouseClientHelper.ResourceManager.GetImage("Images.Back.png");
            rentMenuImage.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipX);
            this.btnRentExpand.Image = rentMenuImage;
            WorkerRemind.WorkerRemindManager.WorkerRemindHandler = DoWorkerRemind;
            WorkerRemind.WorkerRemindManager.Init();
            this.workerRemindConfigFrom=new WorkerRemind.UI.WorkerRemindConfigFrom();
            this.workerRemindConfigFrom.Icon=this.Icon;
            // With TopLevel false, these forms can be placed inside another control instead of
            // opening as their own windows.
            this.workerRemindConfigFrom.TopLevel=false;
            this.hasRentedHouseListForm = new HasRentedHouseListForm();
            this.hasRentedHouseListForm.Icon = this.Icon;
            this.hasRentedHouseListForm.TopLevel = false;
            HouseClient.HouseManage.RentedHouse.RentedHouseManager.Init(DoRentedHouseRemind);
        }
        /// <summary>
        /// NotifyCode is read as "version,time". The notice form is shown only when the time
        /// parses, the server time is still before it, and notifyver.txt is missing or holds a
        /// different version. With "7,T", a file holding "7" suppresses the notice.
        /// </summary>
        private void ShowNotify()
        {
            string[] tempArray =NotifyCode.Split(new char[] { ',' });
            if (tempArray !=null && tempArray.Length>1)
            {
                DateTime updateTime;
                if (DateTime.TryParse(tempArray[1],out updateTime))
                    {
                       
                    if (HouseGlobal.SrvDateTime < updateTime)
                    {
                         string verString=string.Empty;
                         string verPath = Path.Combine(CityManager.UserPath, "notifyver.txt");
                         if (File.Exists(verPath))
                         {
                             verString= File.ReadAllText(verPath);
                         }
                         if (verString!=tempArray[0])
                         {
                             HouseClient.Ui.NotifyForm tempForm = new Ui.NotifyForm();
                             tempForm.Icon = ResourceManager.Icon;
                             tempForm.SetLastTime(updateTime, tempArray[0]);
                             tempForm.Show();
                         }
                    }
                }
            }
        }
      
        private void MainForm_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(NotifyCode))
            {
                // After a 5-second wait on a thread from PostThreadManager, the notice check is
                // marshalled to the UI thread with Invoke, unless the form was already disposed.
                var thread=PostThreadManager.Instace.GetUseThread(() =>
                {
                    Thread.Sleep(5000);
                    if (!this.IsDisposed)
                    {
                        this.Invoke(this.NotifyHandler);
                    }
                }, new SiteUserInfo());
            }

            ReSetStatusInfo();
            ShowRenew();
            CouldHelper.InvokeControl = this;
            CouldHelper.Handler = NetSeachHandler;
            btnSearch_Click(null, null);
            pnlMarquee.ReSetList(this.LoginForm.SystemNotify);
            if (this.LoginForm != null)
            {
                this.LoginForm.Visible = true;
                this.LoginForm.Visible = false;
            }
            // Removing the handler before adding it keeps at most one subscription, even if this
            // runs again with the same login form.
            this.LoginForm.FormClosing -= LoginForm_FormClosing;
            this.LoginForm.FormClosing += LoginForm_FormClosing;

            DateTime lastTime = GetLasterTime();
            // In Internet mode, membership counts as expired when the last time plus
            // VipUserExpires days falls before today's server date. With VipUserExpires 30, a last
            // time on day 1 is expired on day 32.
            if (HouseGlobal.CurrentUser.SaveModel == HouseCommon.HouseSaveMode.Internet && lastTime.AddDays(HouseGlobal.CurrentUser.VipUserExpires) < HouseGlobal.SrvDateTime.Date)
            {
                ShowTip("您的会员已过期，不能修改房源，仅能查看");
            }
           
            // The save mode dialog opens for a server-registered user in local database mode whose
            // last time is later than the current server time.
            if (HouseGlobal.CurrentUser.ServerId > 0 && lastTime > HouseGlobal.SrvDateTime && HouseGlobal.CurrentUser.SaveModel == HouseCommon.HouseSaveMode.LoacalDb)
            {
                this.ShowSaveMode();
            }

            HouseDbHelper.Initial(null);

            // Cloud synchronisation starts in every save mode except local disk.
            if (HouseGlobal.CurrentUser.SaveModel == HouseCommon.HouseSaveMode.LoacalDisk)
            {
                
            }
            else
            {
                CouldHelper.Start();
            }

            //检测下载图标是否存在
            foreach (PostWebSite webSite in PostWebSiteManager.Instance.WebSiteList)
            {
                // Site icons are downloaded only when the local icon file is missing. Each
                // iteration gets its own holder object, so each callback stores the image for its
                // own site.
                System.Action<System.Drawing.Image> imageLoadHandler = null;

                var webSiteObj = new InternalPGClass();
                webSiteObj.curSite = webSite;
                if (!File.Exists(webSiteObj.curSite.SiteImagePath))
                {
                    HouseHelper.Instance.DownloadImage(StringResource.ServerHost + webSiteObj.curSite.SitePic, 
                        imageLoadHandler ?? (imageLoadHandler = (photo) => { webSiteObj.LoadedPhoto(photo); }));
                }
            }

            #region 发布状态记录
            // Posting tasks left unfinished by an abnormal close can be resumed. On Yes, each
            // account's houses are queued again and posted. Either way, the saved state is cleared
            // so the question is not asked again.
            Dictionary<SiteUserInfo, List<HouseData>> curSelText = LasterPostStatus.Instance.GetLastInfo();
            if (curSelText.Count > 0)
            {
                if (BaseForm.ShowConfirm("上次有异常关闭的发布任务，是否继续发布？") == DialogResult.Yes)
                {
                    foreach (KeyValuePair<SiteUserInfo, List<HouseData>> tempPostList in curSelText)
                    {
                        List<SiteUserInfo> siteNameList = new List<SiteUserInfo>();
                        siteNameList.Add(tempPostList.Key);
                        PostHouseDataManager.Instance.AddPostInfo(siteNameList, tempPostList.Value);
                    }
                    this.DoPost();
                    this.ShowTip("正在发布，请等待...");
                }
                LasterPostStatus.Instance.Clear();
            }
            #endregion
            LockLoad();
            this.SetPostWebSiteImage();
            PostForAbnormalClose();
        }
    }
}
