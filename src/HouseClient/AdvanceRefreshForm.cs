/*
 * Lets the user pick one of the listing sites enabled for their city and one saved account for it,
 * then logs in on a worker thread. After login it loads that account's published listings into one
 * grid per tab, and when the user ticks rows and presses start it closes with those listings
 * exposed through RefreshList. Choosing a site creates a HouseRefresh helper and a HousePostBase
 * handler and points the helper's callbacks at UpdateList and UpdateStautsHandler. Worker-thread
 * results reach the UI through Invoke on stored delegates and are dropped once _formIsClosed is
 * set. When login asks for a captcha, pnlImageCode collects the code and sends it back through the
 * post handler.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using HouseClient;
using HouseCommon;
using System.Drawing;
using Gipmis.Client.Controls;


namespace HouseClient
{
    public class AdvanceRefreshForm : HouseClient.BaseForm
    {
        /// <summary>
        /// Must be assigned before any site is chosen: cbSites_SelectedIndexChanged calls it with
        /// the site key and uses the result both as HousePost and as the helper's PostBase.
        /// </summary>
        public static ICreatePostBase CreateSiteHandler = null;

        private System.Windows.Forms.ComboBox cbSites;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbAccounts;
        private System.Windows.Forms.TabControl tabHouse;
        private System.Windows.Forms.Button txtBind;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.TextBox Lab_Msg;
        private System.Windows.Forms.Panel pnlImageCode;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox Pic_ImageCode;
        private System.Windows.Forms.Button But_Submit;
        private System.Windows.Forms.TextBox Txt_ImageCode;
        private System.Windows.Forms.LinkLabel lbRefresh;

        /// <summary>
        /// Display names added in the constructor; each must match a case in
        /// cbSites_SelectedIndexChanged, otherwise siteKey stays empty and nothing is bound for
        /// that choice.
        /// </summary>
        private List<string> sites = new List<string>();
        /// <summary>
        /// Replaced on every site change; txtBind_Click sets its current user and captcha hook just
        /// before login.
        /// </summary>
        private HousePostBase HousePost = null;

        /// <summary>
        /// 登录回调（绑定后）
        /// </summary>
        public Action<bool, string> LoginBack = null;
        /// <summary>
        /// 输入验证码回调
        /// </summary>
        private SiteInputImageCodeHandler SiteInputImageCodeCallback = null;
        /// <summary>
        /// 图片验证码变化回调
        /// </summary>
        private ImageCodeChangedHandler ImageCodeChangedCallback = null;

        /// <summary>
        /// 提交验证码后回调
        /// </summary>
        private EditSiteUserHandler InputImageCodeCallback = null;

        /// <summary>
        /// Kept as fields so worker-thread callbacks can pass them to Invoke and run the matching
        /// method on the UI thread.
        /// </summary>
        private Action<int, List<HouseData>> UpdateHouseList = null;
        private System.Action<string> UpdateStatusMsg = null;

        /// <summary>
        /// Prefix for log entries written by this form.
        /// </summary>
        private string Tag = "AdvanceRefreshForm.";

        /// <summary>
        /// Optional; when set, the settings link calls it with this form.
        /// </summary>
        public System.Action<Form> OpenSettingProc = null;

        /// <summary>
        /// The most recent captcha request. Submitting and clicking the image both read its
        /// HousePost, so they need a request to have arrived first.
        /// </summary>
        public InputImageCodeArgs InputImageCodeArgs = null;
        private string ImageCode = string.Empty;
        /// <summary>
        /// Filled by btnStart_Click and handed out through RefreshList after the form closes.
        /// </summary>
        private List<HouseData> _selectList = new List<HouseData>();
        /// <summary>
        /// Set when the form closes. Every worker-thread callback checks it before Invoke, so
        /// results that arrive late are dropped instead of being marshalled to a closed form.
        /// </summary>
        private bool _formIsClosed = false;

        #region 全局变量
        PostWebSite webSite = null;
        PostWebSiteUser curUser = null;

        /// <summary>
        /// Running listing count per tab index. It is cleared on each bind so totals restart, and
        /// added to per batch because one tab's listings can arrive in several calls.
        /// </summary>
        Dictionary<int, int> dictCounts = new Dictionary<int, int>();

        /// <summary>
        /// 当前选择的网站KEY
        /// </summary>
        string siteKey = string.Empty;
        /// <summary>
        /// 刷新帮助类
        /// </summary>
        HouseRefresh refreshHelper = null;
        #endregion

        /// <summary>
        /// Only disposed in Dispose when not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public AdvanceRefreshForm()
        {
            InitializeComponent();
            // The captcha panel stays hidden until a login asks for a code.
            pnlImageCode.Visible = false;
            // Only sites enabled for the current user's city are offered; if none are, the site
            // list is empty and binding always stops at the site check.
            if (HouseAreaManager.CheckSite("privilin", HouseGlobal.CurrentUser.City))
            {
                sites.Add("搜房帮");
            }
            if (HouseAreaManager.CheckSite("58vip", HouseGlobal.CurrentUser.City))
            {
                sites.Add("58网邻通");
            }
            if (HouseAreaManager.CheckSite("ganjivip", HouseGlobal.CurrentUser.City))
            {
                sites.Add("赶集房产帮帮");
            }
            // Each callback is wrapped once here, so the same delegate instance is passed to
            // Invoke every time.
            UpdateHouseList = new Action<int, List<HouseData>>(UpdateHouseListProc);
            this.cbSites.Items.AddRange(sites.ToArray());
            // Nothing is preselected, so no helper or handler exists until the user chooses a
            // site.
            this.cbSites.SelectedIndex = -1;


            InputImageCodeCallback = new EditSiteUserHandler(InputImageCodeProc);
            LoginBack = new Action<bool, string>(LoginCallback);
            SiteInputImageCodeCallback = new SiteInputImageCodeHandler(SiteInputImageCodeProc);
            ImageCodeChangedCallback = new ImageCodeChangedHandler(ImageCodeChangedProc);
            UpdateStatusMsg = new System.Action<string>(UpdateStautsPrco);
            // The closed handler raises the flag that silences late callbacks and stops the
            // helper.
            this.FormClosed += new FormClosedEventHandler(AdvanceRefreshForm_FormClosed);
        }
        //输入验证码
        void SiteInputImageCodeProc(InputImageCodeArgs args)
        {
            // Runs on the UI thread via UserInputImageCode. It keeps the request for the later
            // submit or refresh, shows its image and hint, and clears any earlier typed code.
            try
            {
                this.InputImageCodeArgs = args;
                this.pnlImageCode.Visible = true;
                this.Pic_ImageCode.Image = args.Img;
                Txt_ImageCode.Text = string.Empty;
                this.Lab_Msg.Text = args.Hint;
                But_Submit.Enabled = true;
            }
            catch (Exception e)
            {
                LogManager.Error("SiteInputImageCodeProc", e);
            }
        }
        //提交验证码
        private void But_SubmitImageCode_Click(object sender, EventArgs e)
        {
            // An empty code is rejected and focus goes back to the text box. Otherwise the button
            // is disabled until the answer arrives, so the same code is not sent twice.
            try
            {
                ImageCode = this.Txt_ImageCode.Text;
                if (string.IsNullOrEmpty(ImageCode))
                {
                    this.ShowError("请输入验证码", Txt_ImageCode);
                    Txt_ImageCode.Select();
                    return;
                }
                But_Submit.Enabled = false;
                SubmitImageCode();
            }
            catch (Exception ex)
            {
                LogManager.Error("But_SubmitImageCode_Click", ex);
            }
        }
        /// <summary>
        /// 图验回调
        /// </summary>
        private void InputImageCodeProc(bool result, string msg)
        {
            // Answer to a submitted code, run on the UI thread. Success hides the panel; failure
            // shows the message (or a default text when it is empty), loads a new image
            // synchronously and lets the user submit again.
            try
            {
                if (result)
                {
                    pnlImageCode.Visible = false;
                }
                else
                {
                    Lab_Msg.Text = string.IsNullOrEmpty(msg) ? "图验不正确" : msg;
                    //刷新图片验证码
                    Pic_ImageCode.Image = InputImageCodeArgs.HousePost.ReGetImageCode();
                    But_Submit.Enabled = true;
                }

            }
            catch (Exception e)
            {
                LogManager.Error("InputImageCodeProc", e);
            }
        }
        /// <summary>
        ///刷新列表
        /// </summary>
        public List<HouseData> RefreshList
        {
            get
            {
                // Returns the live list, not a copy; a later start click clears and refills the
                // same instance.
                return _selectList;
            }
        }
        /// <summary>
        /// 提交图片验证码
        /// </summary>
        private void SubmitImageCode()
        {
            try
            {
                HousePostBase tempItem = InputImageCodeArgs.HousePost as HousePostBase;
                // Sends the text box content to the post handler. The reply may come from another
                // thread, so it is marshalled to InputImageCodeProc unless the form has closed.
                this.InputImageCodeArgs.HousePost.InputImageCodeCallback(Txt_ImageCode.Text, (result, msg) =>
                {
                    try
                    {
                        if (!_formIsClosed) this.Invoke(this.InputImageCodeCallback, result, msg);

                    }
                    catch (Exception ex)
                    {
                        LogManager.Error(this.Tag + "SubmitImageCode", ex);
                    }
                });
            }
            catch (Exception ex)
            {
                LogManager.Error(this.Tag + "SubmitImageCode", ex);
            }
        }
        /// <summary>
        /// 图片验证码回调
        /// </summary>
        /// <param name="img"></param>
        private void ImageCodeChangedProc(Image img)
        {
            // Receives a refreshed captcha image that Pic_ImageCode_Click has already marshalled
            // to the UI thread.
            try
            {
                Pic_ImageCode.Image = img;
            }
            catch (Exception e)
            {
                LogManager.Error(Tag + "ImageCodeChangedProc", e);
            }
        }
        /// <summary>
        /// Clicking the image takes one of two paths, chosen by the handler's CaptchaType. The 打码
        /// type opens a modal CaptchaForm and copies back its image and recognized text when they
        /// are provided. Any other type asks for a new image asynchronously and shows it through
        /// ImageCodeChangedProc.
        /// </summary>
        private void Pic_ImageCode_Click(object sender, EventArgs e)
        {
            HousePostBase tempItem = InputImageCodeArgs.HousePost as HousePostBase;
            if (tempItem.CaptchaType == CaptchaImageType.打码)
            {
                HouseClient.Ui.CaptchaForm form = new HouseClient.Ui.CaptchaForm();
                form.Icon = this.Icon;
                form.Initial(Pic_ImageCode.Image, tempItem);
                form.ShowDialog();
                if (form.CurImage != null)
                {
                    Pic_ImageCode.Image = form.CurImage;
                }
                if (!string.IsNullOrEmpty(form.ImageStr))
                {
                    Txt_ImageCode.Text = form.ImageStr;
                }
            }
            else
            {
                try
                {
                    this.InputImageCodeArgs.HousePost.ReGetImageCode(new System.Action<Image>(img =>
                    {
                        try
                        {
                            if (!_formIsClosed) this.Invoke(ImageCodeChangedCallback, img);

                        }
                        catch (Exception ex)
                        {
                            LogManager.Error("Pic_ImageCode_Click", ex);
                        }
                    }));
                }
                catch (Exception ex)
                {
                    LogManager.Error("Pic_ImageCode_Click", ex);
                }
            }
        }
        private void AdvanceRefreshForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Raised before stopping the helper, so callbacks that race the close see the flag.
            // Stop clears the helper's running flag, and no member of HouseRefresh sets it again.
            _formIsClosed = true;
            if (refreshHelper != null)
            {
                refreshHelper.Stop();
            }
        }
        /// <summary>
        /// 网站
        /// </summary>
        public PostWebSite WebSite
        {
            // The site chosen last; it is kept when the selection is cleared or unrecognized.
            get { return webSite; }
        }
        /// <summary>
        /// 账户
        /// </summary>
        public PostWebSiteUser WebSiteUser
        {
            // The account chosen at the last bind attempt, even if that login failed.
            get { return curUser; }
        }
        /// <summary>
        /// 更新状态（切换到UI线程）
        /// </summary>
        /// <param name="msg"></param>
        private void UpdateStautsHandler(string msg)
        {
            // Given to the helper as its status callback and also used by LoginCallback's worker
            // action; it moves the text to the UI thread.
            if (!_formIsClosed)
            {
                this.Invoke(this.UpdateStatusMsg, msg);
            }
        }
        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="msg"></param>
        private void UpdateStautsPrco(string msg)
        {
            // The phrase 获取信息完成 marks the end of a listing fetch and unlocks the site, account and
            // bind controls that txtBind_Click disabled.
            this.Lab_Msg.Text = msg;
            if (msg.Contains("获取信息完成"))
            {
                txtBind.Enabled = true;
                cbAccounts.Enabled = true;
                cbSites.Enabled = true;
            }
        }
        /// <summary>
        /// 绑定账户
        /// </summary>
        private void txtBind_Click(object sender, EventArgs e)
        {
            // Checks run in order: a site is chosen, the site has accounts, an account is chosen,
            // then the site's EnabledPost flag. Each failure shows its own error next to the
            // relevant control.
            if (this.cbSites.SelectedIndex < 0)
            {
                this.ShowError("请先选择要刷新的站点", cbSites);
            }
            else if (cbAccounts.Items.Count > 0)
            {
                if (cbAccounts.SelectedIndex > -1)
                {
                    // Locks the site, account and bind controls during login and fetch; a site
                    // change now would replace refreshHelper and HousePost while they are in use.
                    txtBind.Enabled = false;
                    cbAccounts.Enabled = false;
                    cbSites.Enabled = false;
                    //获取要登录的账号
                    PostWebSiteUser user = cbAccounts.SelectedItem as PostWebSiteUser;
                    this.curUser = user;
                    //检查账户是否已到期
                    if (webSite.EnabledPost)
                    {
                        //初始化变量
                        dictCounts.Clear();
                        // The handler must know the account before Login runs.
                        HousePost.CurrentSiteUser = new SiteUserInfo()
                        {
                            SiteName = this.siteKey,
                            UserName = user.UserName,
                            Password = user.Password
                        };

                        // One tab per entry in refreshHelper.Tabs, in the same order.
                        // UpdateHouseListProc uses the helper's tab index to reach both TabPages
                        // and Tabs, so the two must line up.
                        tabHouse.TabPages.Clear();

                        string[] tabStrings = refreshHelper.Tabs;
                        for (int i = 0; i < tabStrings.Length; i++)
                        {
                            string item = tabStrings[i];
                            TabPage page = new TabPage();
                            page.Text = item;
                            DataGridView grid = CreateDataGridView();
                            grid.CellContentClick += new DataGridViewCellEventHandler(grid_CellContentClick);
                            page.Controls.Add(grid);
                            tabHouse.TabPages.Add(page);
                        }

                        // Hooked before login so a captcha request during login reaches the panel.
                        HousePost.UserInputImageCode = new InputImageCode(UserInputImageCode);

                        // Login runs off the UI thread; its result is marshalled to LoginCallback
                        // unless the form has closed.
                        Action actionRun = () =>
                            {
                                HousePost.Login(user.UserName, user.Password, (isLogin, msg) =>
                                {
                                    try
                                    {
                                        if (!_formIsClosed)
                                        {
                                            this.Invoke(this.LoginBack, isLogin, msg);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogManager.Error("EditSiteUserCallback error", ex);
                                    }
                                });
                            };
                        this.Lab_Msg.Text = "正在登录中，请等待......";
                        // Queues the login through the shared thread manager instead of blocking
                        // the UI.
                        PostThreadManager.Instace.GetUseThread(actionRun, new SiteUserInfo());

                    }
                    else
                    {
                        // Accounts on a site whose EnabledPost flag is false cannot bind; the
                        // controls are not locked in this case.
                        this.ShowError("您还没有续费，不能使用该功能", cbAccounts);
                    }
                }
                else
                {
                    this.ShowError("请先选择要刷新的账号", cbAccounts);
                }
            }
            else
            {
                this.ShowError("还未添加要刷新的账号，请在单多多菜单，我的单多多，网站账号管理处，添加网站账号", cbAccounts);
            }
        }
        /// <summary>
        /// Only the link column (index 3 in CreateDataGridView) of a data row reacts. It opens the
        /// listing's CurrentUrl stored in the row Tag, if that is non-empty.
        /// </summary>
        void grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            //查看
            if (e.RowIndex > -1 && e.ColumnIndex > 0)
            {
                if (e.ColumnIndex == 3)
                {
                    DataGridView grid = sender as DataGridView;
                    HouseData hc = grid.Rows[e.RowIndex].Tag as HouseData;
                    if (hc != null)
                    {
                        if (!string.IsNullOrEmpty(hc.CurrentUrl))
                        {
                            IEHelper.OpenUrl(hc.CurrentUrl);
                        }
                    }
                }
            }
        }
        //输入验证码
        private void UserInputImageCode(InputImageCodeArgs args)
        {
            try
            {
                // Called by the post handler, possibly from a worker thread; it forwards the
                // request to SiteInputImageCodeProc on the UI thread.
                if (!_formIsClosed) this.Invoke(this.SiteInputImageCodeCallback, args);

            }
            catch (Exception e)
            {
                LogManager.Error("UserInputImageCode", e);
            }
        }
        /// <summary>
        /// 登录回调
        /// </summary>
        /// <param name="isLogin"></param>
        private void LoginCallback(bool isLogin, string msg)
        {
            // On success the listing fetch runs on another worker thread. The 获取信息完成 status is
            // sent both when GetList returns and when it throws, so the locked controls come back
            // either way.
            if (isLogin)
            {
                this.Lab_Msg.Text = "登录成功，正在获取房源信息";

                Action getListAction = () =>
                    {
                        try
                        {
                            refreshHelper.GetList();
                            this.UpdateStautsHandler("获取信息完成");
                        }
                        catch (Exception ex)
                        {
                            LogManager.Error(Tag + "GetList:", ex);
                            try
                            {
                                this.UpdateStautsHandler("获取信息完成");
                            }
                            catch (Exception ex2)
                            {
                                LogManager.Error(Tag + "GetList:", ex2);
                            }
                        }
                    };
                PostThreadManager.Instace.GetUseThread(getListAction, new SiteUserInfo());
            }
            else
            {
                // Line breaks are removed so a multi-line failure message fits the one-line status
                // box. The controls are unlocked so the user can retry.
                this.Lab_Msg.Text = string.IsNullOrEmpty(msg) ? "验证失败" : msg.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                txtBind.Enabled = true;
                cbAccounts.Enabled = true;
                cbSites.Enabled = true;
            }
        }
        /// <summary>
        /// 开始刷新
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            // Collects ticked rows from every tab. EndEdit commits a checkbox the user just
            // clicked, which would otherwise stay in edit and not show in cell.Value.
            _selectList.Clear();
            foreach (TabPage item in tabHouse.TabPages)
            {
                DataGridView gridView = item.Controls[0] as DataGridView;
                gridView.EndEdit();
                foreach (DataGridViewRow row in gridView.Rows)
                {
                    //检查是否已选择
                    DataGridViewCheckBoxCell cell = row.Cells[0] as DataGridViewCheckBoxCell;
                    // Convert.ToBoolean turns a never-touched cell's null value into false.
                    bool selected = Convert.ToBoolean(cell.Value);

                    if (selected)
                    {
                        HouseData hc = row.Tag as HouseData;
                        if (hc != null)
                        {
                            _selectList.Add(hc);
                        }

                    }
                }
            }
            // The form closes only when at least one listing is picked; the caller then reads
            // RefreshList.
            if (_selectList.Count > 0)
            {
                this.Close();
            }
            else
            {
                this.ShowError("您还没有选择房源", btnStart);
            }
        }
        /// <summary>
        /// 更新列表（切换到UI线程）
        /// </summary>
        /// <param name="index"></param>
        /// <param name="list"></param>
        private void UpdateList(int index, List<HouseData> list)
        {
            // The helper's list callback, run on a worker thread; it passes the tab index and
            // batch to UpdateHouseListProc on the UI thread.
            if (!_formIsClosed)
            {
                this.Invoke(this.UpdateHouseList, index, list);
            }

        }
        /// <summary>
        /// 更新列表
        /// </summary>
        /// <param name="index"></param>
        /// <param name="list"></param>
        private void UpdateHouseListProc(int index, List<HouseData> list)
        {
            //更新数量
            int count = 0;
            // Adds the batch to the tab's total. Example: a first batch of 20 then one of 15 gives
            // count 35, so the tab reads name(35) and the status message reports 35.
            dictCounts.TryGetValue(index, out count);
            count += list.Count;
            dictCounts[index] = count;

            // The index must fall within the tabs built at bind time.
            TabPage page = tabHouse.TabPages[index];
            string tabName = refreshHelper.Tabs[index];
            page.Text = tabName + "(" + count + ")";

            string msg = "[" + tabName + "]获取了" + count.ToString() + "条房源";
            Lab_Msg.Text = msg;

            DataGridView grid = page.Controls[0] as DataGridView;

            // One row per listing. Cell 1 holds the image loaded from the local Address path, or a
            // spacer resource when Address is empty; cell 2 holds the title; cell 3 holds the link
            // text. The row Tag keeps the item for the view link and the start selection.
            foreach (HouseData item in list)
            {
                grid.Rows.Add();
                DataGridViewRow row = grid.Rows[grid.Rows.Count - 1];
                if (!string.IsNullOrEmpty(item.Address))
                {
                    Image img = ImageDeal.GetImageFromFile(item.Address);
                    row.Cells[1].Value = img;//图片
                }
                else
                {
                    var imgUrl = "Images.Spacer.png";
                    row.Cells[1].Value = ResourceManager.GetImage(imgUrl);
                }
                row.Cells[2].Value = item.Title;//标题
                row.Cells[3].Value = "查看";
                row.Height = 60;
                row.Tag = item;
            }
        }
        /// <summary>
        /// 切换网站
        /// </summary>
        private void cbSites_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clears the key, account list and helper before matching, so an unrecognized name
            // leaves nothing bound.
            siteKey = string.Empty;
            cbAccounts.Items.Clear();
            refreshHelper = null;
            if (cbSites.SelectedIndex > -1)
            {
                string site = cbSites.SelectedItem.ToString();
                switch (site)
                {
                    case "搜房帮":
                        siteKey = "privilin";
                        refreshHelper = new FangRefresh();
                        break;
                    case "58网邻通":
                        siteKey = "58vip";
                        refreshHelper = new Vip58Refresh();
                        break;
                    case "赶集房产帮帮":
                        siteKey = "ganjivip";
                        refreshHelper = new GanjiVipRefresh();
                        break;
                    default:
                        break;
                }
                if (!string.IsNullOrEmpty(siteKey))
                {
                    // The local variable shadows the field and is then copied into it.
                    PostWebSite webSite = PostWebSiteManager.Instance.GetPostWebSite(siteKey);
                    this.webSite = webSite;
                    // Helper results come back through the form's thread-switching wrappers.
                    refreshHelper.UpdateHandler = UpdateList;
                    refreshHelper.UpdateStautsHandler = UpdateStautsHandler;

                    foreach (PostWebSiteUser item in webSite.SiteUsers)
                    {
                        cbAccounts.Items.Add(item);
                    }

                    // A new post handler is created for each site change and shared with the
                    // helper.
                    HousePost = CreateSiteHandler(siteKey);
                    refreshHelper.PostBase = HousePost;
                }

            }
        }
        /// <summary>
        /// Wired to the submit button in InitializeComponent. It rejects an empty code, disables
        /// the button until the answer arrives, and submits the code.
        /// </summary>
        private void But_Submit_Click(object sender, EventArgs e)
        {
            try
            {
                ImageCode = this.Txt_ImageCode.Text;
                if (string.IsNullOrEmpty(ImageCode))
                {
                    this.ShowError("请输入验证码", Txt_ImageCode);
                    Txt_ImageCode.Select();
                    return;
                }
                But_Submit.Enabled = false;
                SubmitImageCode();
            }
            catch (Exception ex)
            {
                LogManager.Error("But_SubmitImageCode_Click", ex);
            }
        }
        private void cbAccounts_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// 创建新表格
        /// </summary>
        /// <returns></returns>
        private DataGridView CreateDataGridView()
        {
            // The column order is fixed: 0 checkbox, 1 image, 2 title, 3 link. btnStart_Click,
            // UpdateHouseListProc and grid_CellContentClick read cells by these positions, so
            // reordering the columns breaks them.
            DataGridView RefreshHouseList = new DataGridView();
            DataGridViewCheckBoxColumn IsCheck = new DataGridViewCheckBoxColumn();
            DataGridViewImageColumn dcImageCodeSitePic = new DataGridViewImageColumn();
            DataGridViewTextBoxColumn dcSiteBeizhu = new DataGridViewTextBoxColumn();
            DataGridViewLinkColumn dcSiteFetchData = new DataGridViewLinkColumn();

            IsCheck.Frozen = true;
            IsCheck.HeaderText = "选择";
            IsCheck.FillWeight = 15;
            IsCheck.HeaderText = "选择";
            IsCheck.Name = "IsCheck";
            IsCheck.Width = 40;
            IsCheck.Resizable = System.Windows.Forms.DataGridViewTriState.True;


            dcImageCodeSitePic.Frozen = true;
            dcImageCodeSitePic.HeaderText = "图片";
            dcImageCodeSitePic.ImageLayout = DataGridViewImageCellLayout.Stretch;
            dcImageCodeSitePic.Name = "dcImageCodeSitePic";
            dcImageCodeSitePic.FillWeight = 30;
            dcImageCodeSitePic.ReadOnly = true;
            dcImageCodeSitePic.Width = 80;

            dcSiteBeizhu.FillWeight = 200;
            dcSiteBeizhu.Frozen = true;
            dcSiteBeizhu.HeaderText = "标题";
            dcSiteBeizhu.Name = "dcImageCodeHint";
            dcSiteBeizhu.ReadOnly = true;
            dcSiteBeizhu.SortMode = DataGridViewColumnSortMode.NotSortable;
            dcSiteBeizhu.Width = 300;

            dcSiteFetchData.FillWeight = 80;
            dcSiteFetchData.HeaderText = "查看";
            dcSiteFetchData.Name = "dcSiteView";
            dcSiteFetchData.ReadOnly = true;
            dcSiteFetchData.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            dcSiteFetchData.Width = 80;

            // With no new-row placeholder, Rows holds only listing rows, which
            // UpdateHouseListProc's last-row lookup relies on.
            RefreshHouseList.AllowUserToAddRows = false;
            RefreshHouseList.AllowUserToDeleteRows = false;
            RefreshHouseList.AllowUserToResizeColumns = false;
            RefreshHouseList.AllowUserToResizeRows = false;
            RefreshHouseList.BackgroundColor = Color.White;
            RefreshHouseList.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            RefreshHouseList.Columns.AddRange(new DataGridViewColumn[] {
            IsCheck,
            dcImageCodeSitePic,
            dcSiteBeizhu,
            dcSiteFetchData});
            RefreshHouseList.GridColor = Color.Gray;
            RefreshHouseList.Location = new Point(13, 137);
            RefreshHouseList.Name = "dgvImageCode";
            RefreshHouseList.RowHeadersVisible = false;
            RefreshHouseList.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            RefreshHouseList.RowTemplate.Height = 23;
            RefreshHouseList.SelectionMode = DataGridViewSelectionMode.CellSelect;

            // Filling the tab page means the Location set above has no visible effect.
            RefreshHouseList.Dock = DockStyle.Fill;

            return RefreshHouseList;
        }

        private void lbRefresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The settings link does nothing when no callback is assigned.
            if (this.OpenSettingProc != null)
            {
                this.OpenSettingProc(this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when there is one, then lets the base form dispose
            // the controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires their events, including both combo-box
        /// change handlers, the bind, start and submit buttons, the captcha image click and the
        /// settings link.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbSites = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbAccounts = new System.Windows.Forms.ComboBox();
            this.tabHouse = new System.Windows.Forms.TabControl();
            this.txtBind = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.Lab_Msg = new System.Windows.Forms.TextBox();
            this.pnlImageCode = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.Pic_ImageCode = new System.Windows.Forms.PictureBox();
            this.But_Submit = new System.Windows.Forms.Button();
            this.Txt_ImageCode = new System.Windows.Forms.TextBox();
            this.lbRefresh = new System.Windows.Forms.LinkLabel();
            this.pnlImageCode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Pic_ImageCode)).BeginInit();
            this.SuspendLayout();
            // 
            // cbSites
            // 
            this.cbSites.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSites.FormattingEnabled = true;
            this.cbSites.Location = new System.Drawing.Point(75, 12);
            this.cbSites.Name = "cbSites";
            this.cbSites.Size = new System.Drawing.Size(121, 20);
            this.cbSites.TabIndex = 0;
            this.cbSites.SelectedIndexChanged += new System.EventHandler(this.cbSites_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "选择网站：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(227, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "选择账号：";
            // 
            // cbAccounts
            // 
            this.cbAccounts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAccounts.FormattingEnabled = true;
            this.cbAccounts.Location = new System.Drawing.Point(289, 12);
            this.cbAccounts.Name = "cbAccounts";
            this.cbAccounts.Size = new System.Drawing.Size(134, 20);
            this.cbAccounts.TabIndex = 0;
            this.cbAccounts.SelectedIndexChanged += new System.EventHandler(this.cbAccounts_SelectedIndexChanged);
            // 
            // tabHouse
            // 
            this.tabHouse.Location = new System.Drawing.Point(12, 38);
            this.tabHouse.Name = "tabHouse";
            this.tabHouse.SelectedIndex = 0;
            this.tabHouse.Size = new System.Drawing.Size(557, 409);
            this.tabHouse.TabIndex = 2;
            // 
            // txtBind
            // 
            this.txtBind.Location = new System.Drawing.Point(429, 10);
            this.txtBind.Name = "txtBind";
            this.txtBind.Size = new System.Drawing.Size(78, 25);
            this.txtBind.TabIndex = 14;
            this.txtBind.Text = "查找房源";
            this.txtBind.UseVisualStyleBackColor = true;
            this.txtBind.Click += new System.EventHandler(this.txtBind_Click);
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(491, 453);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(78, 25);
            this.btnStart.TabIndex = 14;
            this.btnStart.Text = "开始刷新";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // Lab_Msg
            // 
            this.Lab_Msg.Location = new System.Drawing.Point(12, 453);
            this.Lab_Msg.Multiline = true;
            this.Lab_Msg.Name = "Lab_Msg";
            this.Lab_Msg.ReadOnly = true;
            this.Lab_Msg.Size = new System.Drawing.Size(473, 25);
            this.Lab_Msg.TabIndex = 19;
            // 
            // pnlImageCode
            // 
            this.pnlImageCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlImageCode.Controls.Add(this.label3);
            this.pnlImageCode.Controls.Add(this.Pic_ImageCode);
            this.pnlImageCode.Controls.Add(this.But_Submit);
            this.pnlImageCode.Controls.Add(this.Txt_ImageCode);
            this.pnlImageCode.Location = new System.Drawing.Point(13, 38);
            this.pnlImageCode.Name = "pnlImageCode";
            this.pnlImageCode.Size = new System.Drawing.Size(311, 96);
            this.pnlImageCode.TabIndex = 18;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.Crimson;
            this.label3.Location = new System.Drawing.Point(5, 7);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 12);
            this.label3.TabIndex = 11;
            this.label3.Text = "请输入验证码：";
            // 
            // Pic_ImageCode
            // 
            this.Pic_ImageCode.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Pic_ImageCode.Location = new System.Drawing.Point(8, 24);
            this.Pic_ImageCode.Name = "Pic_ImageCode";
            this.Pic_ImageCode.Size = new System.Drawing.Size(171, 61);
            this.Pic_ImageCode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.Pic_ImageCode.TabIndex = 6;
            this.Pic_ImageCode.TabStop = false;
            this.Pic_ImageCode.Click += new System.EventHandler(this.Pic_ImageCode_Click);
            // 
            // But_Submit
            // 
            this.But_Submit.Location = new System.Drawing.Point(206, 59);
            this.But_Submit.Name = "But_Submit";
            this.But_Submit.Size = new System.Drawing.Size(87, 23);
            this.But_Submit.TabIndex = 9;
            this.But_Submit.Text = "提交";
            this.But_Submit.UseVisualStyleBackColor = true;
            this.But_Submit.Click += new System.EventHandler(this.But_Submit_Click);
            // 
            // Txt_ImageCode
            // 
            this.Txt_ImageCode.Location = new System.Drawing.Point(206, 27);
            this.Txt_ImageCode.MaxLength = 10;
            this.Txt_ImageCode.Name = "Txt_ImageCode";
            this.Txt_ImageCode.Size = new System.Drawing.Size(87, 21);
            this.Txt_ImageCode.TabIndex = 8;
            // 
            // lbRefresh
            // 
            this.lbRefresh.AutoSize = true;
            this.lbRefresh.Location = new System.Drawing.Point(513, 18);
            this.lbRefresh.Name = "lbRefresh";
            this.lbRefresh.Size = new System.Drawing.Size(53, 12);
            this.lbRefresh.TabIndex = 20;
            this.lbRefresh.TabStop = true;
            this.lbRefresh.Text = "刷新设置";
            this.lbRefresh.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbRefresh_LinkClicked);
            // 
            // AdvanceRefreshForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(581, 487);
            this.Controls.Add(this.lbRefresh);
            this.Controls.Add(this.Lab_Msg);
            this.Controls.Add(this.pnlImageCode);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.txtBind);
            this.Controls.Add(this.tabHouse);
            this.Controls.Add(this.cbAccounts);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbSites);
            this.Controls.Add(this.label1);
            this.Name = "AdvanceRefreshForm";
            this.Text = "网站直接刷新-直接刷新已发布的房源";
            this.pnlImageCode.ResumeLayout(false);
            this.pnlImageCode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Pic_ImageCode)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }


    }
}
