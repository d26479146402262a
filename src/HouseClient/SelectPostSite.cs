/*
 * Builds a dialog that lists the websites a house listing can be posted to, refreshed on or
 * deleted from, and records which sites, accounts and timing the user picks. Initial reads Action,
 * PostType and IsSell, filters PostWebSiteManager's sites through FilterWebSite and lays out one
 * checkbox plus logo per site in spPanel, with account checkboxes when any enabled site has
 * several accounts. The click, checkbox and combo handlers enforce selection rules while the user
 * edits. btnOK_Click validates, saves the choices through PostEnableSiteManage, sets IsSave and
 * closes. The caller then reads SelectSiteList, PostAccountType, SelectedAccountsIndex, PostTime
 * and AutoDelete.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using HouseCommon;
using HouseClientHelper;

namespace HouseClient
{
    public partial class SelectPostSite : BaseForm
    {
        public SelectPostSite()
        {
            InitializeComponent();
            // Initial capacity only; the list grows past eight. The same instance is cleared and
            // refilled on each successful OK.
            _selectSiteList = new List<PostWebSite>(8);
            // Created once so logo download callbacks can pass it to Control.Invoke and run
            // SetPicboxImageProc on the UI thread.
            SetPicboxImageHandler = new SetPicboxImage(SetPicboxImageProc);
        }

        /// <summary>
        /// Called through Invoke when a downloaded logo arrives. pb.Tag holds the site's CheckBox
        /// and its Tag holds the PostWebSite. An enabled site gets a copy of the image and a
        /// disabled one a grayscale version. If either Tag is missing, the image is shown
        /// unchanged.
        /// </summary>
        private void SetPicboxImageProc(PictureBox pb, Image img)
        {
            CheckBox cb = pb.Tag as CheckBox;
            if (cb != null)
            {
                PostWebSite e = cb.Tag as PostWebSite;
                if (e != null)
                {
                    if (e.EnabledPost)
                    {
                        // new Bitmap(img) draws a separate bitmap, so the PictureBox does not hold
                        // the same object stored in curSite.SiteImage.
                        img = new Bitmap(img);
                    }
                    else
                    {
                        img = ImageButton.SetPictureGray(img);
                    }
                }
            }
            pb.Image = img; 
        }


        /// <summary>
        /// Chooses the Post, Refresh or Delete behaviour in FilterWebSite, Initial,
        /// box_CheckedChanged and PostTime. It must be set before Initial runs.
        /// </summary>
        public PostAction Action { get; set; }

        private List<PostWebSite> _selectSiteList = null;
        public List<PostWebSite> SelectSiteList
        {
            get
            {
                return _selectSiteList;
            }
        }

       
        /// <summary>
        /// Keeps only the sites that pass the area check, the post-type check for PostType and
        /// IsSell, and the action-specific check. Survivors with at least one account come first
        /// and account-less ones after, each group in input order. For example, input [A(no users),
        /// B(2 users), C(1 user)] returns [B, C, A].
        /// </summary>
        public List<PostWebSite> FilterWebSite(List<PostWebSite> siteList)
        {
            List<PostWebSite> list = new List<PostWebSite>(siteList.Count);
            List<string> siteListString = PostEnableSiteManage.Instance.SiteList;
            List<string> allSiteList = PostEnableSiteManage.Instance.AllSiteList;
            List<PostWebSite> validateSites = new List<PostWebSite>(siteList.Count);
            List<PostWebSite> invalidateSites = new List<PostWebSite>(siteList.Count);

            foreach (PostWebSite site in siteList)
            {
                if (!AreaManager.Instance.CheckSite(site.SiteKeyName))
                {
                    continue;
                }

                if (!CityManager.Instance.CheckPostType(site.SiteKeyName, PostType, IsSell))
                {
                    continue;
                }
                if (Action == PostAction.Post)
                {
                    // Applies only when the user's enabled-site list is non-empty. A site is
                    // dropped only if it is missing from that list but known in AllSiteList, so a
                    // site absent from AllSiteList still passes. With SiteList = [x] and
                    // AllSiteList = [x, y], site y is dropped and site z is kept.
                    if (siteListString.Count > 0 && !siteListString.Contains(site.SiteKeyName) && allSiteList.Contains(site.SiteKeyName))
                    {
                        continue;
                    }
                }
                else if (Action == PostAction.Refresh)
                {
                    // Refresh also requires the site to support refreshing. Delete has no
                    // action-specific filter.
                    if (!CityManager.Instance.CheckSiteRefresh(site.SiteKeyName))
                    {
                        continue;
                    }
                }
                // A null Users list counts the same as an empty one, so such sites land in the
                // trailing group.
                if (site.Users == null || site.Users.Count == 0)
                {
                    invalidateSites.Add(site);
                }
                else
                {
                    validateSites.Add(site);
                }
            }
            list.AddRange(validateSites);
            list.AddRange(invalidateSites);

            return list;
        }
         
        public bool AutoDelete
        {
            get
            {
                // Reads the checkbox even when Initial has hidden it for Refresh or Delete.
                return cbAutoDelete.Checked;
            }
        }
        

        /// <summary>
        /// Rebuilds the whole form from current settings. It is run again by btnUpdate_LinkClicked
        /// and can be handed to PostEnableSiteManage as PostSiteChanged, so it clears spPanel and
        /// the account boxes before adding new ones.
        /// </summary>
        public void Initial()
        {
            if (ShowPostDataDetail.Current != null)
            {
                // The detail window is rebound only while it is still alive. Any exception is
                // logged and does not stop the form from being built.
                if (!ShowPostDataDetail.Current.IsDisposed)
                {
                    try
                    {
                        ShowPostDataDetail.Current.ReBind();
                    }
                    catch (Exception ex)
                    {
                        LogManager.Error("SelectPostSite.Initial", ex);
                    }
                }
            }

            // The saved index is checked against the item count. On a first call the combo holds
            // two items, so a saved index of 2 falls back to 0 here and is restored below only
            // when refreshing.
            if (PostEnableSiteManage.Instance.PostSelectedIndex < cbPostType.Items.Count)
            {
                cbPostType.SelectedIndex = PostEnableSiteManage.Instance.PostSelectedIndex;
            }
            else
            {
                cbPostType.SelectedIndex = 0;
            }
            // A saved value that is not an integer is turned into "5" by cbMinute_TextChanged.
            cbMinute.Text = PostEnableSiteManage.Instance.PostMinute.ToString();

            string actionString = null;
            bool showPostHint = false;
            if (Action == PostAction.Refresh)
            {
                actionString = "刷新";
                lbRefresh.Visible = true;
                // The Contains check keeps reruns of Initial from adding the third mode twice.
                if (!cbPostType.Items.Contains("预约刷新"))
                {
                    cbPostType.Items.Add("预约刷新");
                }
                // Restores the scheduled-refresh mode that the item-count guard above could not
                // select.
                if (PostEnableSiteManage.Instance.PostSelectedIndex == 2)
                {
                    cbPostType.SelectedIndex = 2;
                }
                cbAutoDelete.Visible = false;
            }
            else if (Action == PostAction.Delete)
            {
                cbAutoDelete.Visible = false;
                actionString = "删除";
                cbMinute.Visible = false;
                cbPostType.Visible = false;
                lbMinute.Visible = false;
                cbHours.Visible = false;
                cbMinutes.Visible = false;
            }
            else
            {
                showPostHint = true;
                actionString = "发布";
                // Only Post reaches here. For every main type except Sell, a HouseData with the
                // matching sub type supplies the name shown in the hint; Sell keeps the designer
                // text. A main type not listed leaves SubType at its default.
                if (this.PostType != HouseDataMainType.Sell)
                {
                    HouseData h = new HouseData();
                    if (this.PostType == HouseDataMainType.SellOrders)
                    {
                        h.SubType = HouseDataSubType.SellOrders;
                    }
                    else if (this.PostType == HouseDataMainType.Buy)
                    {
                        h.SubType = HouseDataSubType.Buy;
                    }
                    else if (this.PostType == HouseDataMainType.Rent)
                    {
                        h.SubType = HouseDataSubType.Rent;
                    }
                    else if (this.PostType == HouseDataMainType.QiuGou)
                    {
                        h.SubType = HouseDataSubType.QiuGou;
                    }
                    else if (this.PostType == HouseDataMainType.QiuZu)
                    {
                        h.SubType = HouseDataSubType.QiuZu;
                    }
                    else if (this.PostType == HouseDataMainType.SpotGoods)
                    {
                        h.SubType = HouseDataSubType.SpotGoods;
                    }
                    else if (this.PostType == HouseDataMainType.MachineryAndEquipment)
                    {
                        h.SubType = HouseDataSubType.MachineryAndEquipment;
                    }
                    else if (this.PostType == HouseDataMainType.PrivateCar)
                    {
                        h.SubType = HouseDataSubType.PrivateCar;
                    }
                    lbPostHint.Text = "小提示：您现在发布[" + h.SubTypeName + "]信息，不支持发布[" + h.SubTypeName + "]的网站不会显示";
                }
            }
            // string.Format fills the designer's {0} with the action word. After the first call no
            // placeholder remains, so later reruns leave these texts as they are.
            rbPostStep1.Text = string.Format(rbPostStep1.Text, actionString);
            rbPostStep2.Text = string.Format(rbPostStep2.Text, actionString);
            btnPostSetting.Visible = showPostHint;
            this.Text = string.Format(this.Text, actionString);
            label1.Text = string.Format(label1.Text, actionString);
            // Formats each mode item, including the added third one, which has no placeholder and
            // stays unchanged.
            for (int i = 0; i < cbPostType.Items.Count; i++)
            {
                cbPostType.Items[i] = string.Format(cbPostType.Items[i].ToString(), actionString);
            }

            spPanel.Controls.Clear();
            List<PostWebSite> webSiteList = PostWebSiteManager.Instance.WebSiteList;
            webSiteList = FilterWebSite(webSiteList);
            cbList = new List<CheckBox>(webSiteList.Count);
            int j = 0;
            int k = 0;
            int crol = 3;
            // The panel is split into three columns. With the designer width of 607, w = (607 -
            // 22) / 3 = 195 pixels.
            int w = (spPanel.Width - 22) / crol;
            bool moreAccount = false;
            int maxAccount = 0;
            foreach (PostWebSite postWebSite in webSiteList)
            {
                // A fresh closure per site captures curSite and pb, so each download callback
                // updates its own site and picture box.
                Action<Image> siteImageHandler = null;

                List<PostWebSiteUser> list = postWebSite.Users;

                CheckBox box = new CheckBox();
                PictureBox pb = new PictureBox();
                PostWebSite curSite = postWebSite;
                // Without a cached logo the image is fetched through HouseHelper. The callback
                // stores it on the site, so later Initial calls use the cached branch. It then
                // sets it through Invoke, and any exception from Invoke is ignored.
                if (curSite.SiteImage == null)
                {
                    if (siteImageHandler == null)
                        siteImageHandler = img =>
                                               {
                                                   if (img != null)
                                                   {
                                                       curSite.SiteImage = img;
                                                       try
                                                       {
                                                           pb.Invoke(SetPicboxImageHandler, pb, img);
                                                       }
                                                       catch
                                                       {
                                                       }
                                                   }
                                               };
                    HouseHelper.Instance.DownloadImage(StringResource.ServerHost + curSite.SitePic, siteImageHandler);
                }
                else
                {
                    // A cached logo is grayed only when the site has accounts and posting is
                    // disabled; otherwise the box shows a copy.
                    Bitmap bmp = !(list != null && list.Count != 0 && !postWebSite.EnabledPost) ? new Bitmap(postWebSite.SiteImage) : ImageButton.SetPictureGray(postWebSite.SiteImage);
                    pb.Image = bmp;
                }

                
                // Only enabled sites count toward maxAccount, which decides how many account
                // checkboxes appear.
                if (postWebSite.EnabledPost)
                {
                    if (list.Count > maxAccount)
                    {
                        maxAccount = list.Count;
                    }
                }
                pb.SizeMode = PictureBoxSizeMode.StretchImage;
                cbList.Add(box); 
                box.Text = postWebSite.SiteName;
                box.Tag = postWebSite;
                box.CheckedChanged += box_CheckedChanged;
                // j is the 1-based column and k the row; j wraps to a new row after three boxes.
                // Tracing the fourth site: j=3, 3 % 3 == 0 gives k=1 and j=0, then j=1. So box.Top
                // = 55 and box.Left = 5, and the logo sits at Top 45, Left 20.
                if (j > 0)
                {
                    if (j % crol == 0)
                    {
                        k++;
                        j = 0;
                    }
                }
                j++;
                pb.Width = 80;
                pb.Height = 40;
                box.Width = 90;
                box.Top = k * 45 + 10;
                pb.Top = box.Top - 10;
                box.Left = (j - 1) * w + 5;
                pb.Left = 15 + box.Left;
                // Links the picture to its checkbox for pb_Click and SetPicboxImageProc.
                pb.Tag = box;

                // Disabled sites get a link 100 pixels right of their checkbox. It reads as
                // account management when the site is free or has no accounts, and as a renewal
                // prompt otherwise.
                if (!postWebSite.EnabledPost)
                {
                    LinkLabel lbLink = new LinkLabel();
                    lbLink.Top = box.Top + 5;
                    lbLink.Left = box.Left + 100;
                    if (postWebSite.Price == 0 || list.Count == 0)
                    {
                        lbLink.Text = "账号管理";
                    }
                    else
                    {
                        lbLink.Text = "(请续费)";
                    }
                    lbLink.Width = 70;
                    spPanel.Controls.Add(lbLink);
                    lbLink.Tag = postWebSite;
                    lbLink.MouseHover += lbLink_MouseHover;
                    lbLink.Click += lbLink_Click;
                }
                pb.Click += new EventHandler(pb_Click);
                
                spPanel.Controls.Add(pb);
                spPanel.Controls.Add(box);
            }
            // Account options appear only when at least one enabled site has two or more accounts.
            moreAccount = maxAccount > 1;
            // Post and Refresh get hour items 08 to 23 and minute items 00 to 59, defaulting to
            // server time plus five minutes. Hour and minute are chosen separately. At 07:40 the
            // shifted time is 07:45, so the first hour not earlier is 08 (index 0) and the minute
            // is 45, giving 08:45. At 14:57 it becomes 15:02, selecting "15时" (index 7) and "02分".
            if (Action == PostAction.Post || Action == PostAction.Refresh)
            {
                DateTime now = HouseGlobal.SrvDateTime.AddMinutes(5);
                bool find = false;
                cbHours.Items.Clear();
                cbMinutes.Items.Clear();
                j = 8;
                int selectIndex = 0;
                for (; j < 24; j++,selectIndex++ )
                {
                    cbHours.Items.Add(j.ToString().PadLeft(2, '0') + "时");
                    if (now.Hour <= j)
                    {
                        if (!find)
                        {
                            find = true;
                            cbHours.SelectedIndex = selectIndex;
                        }
                    }
                }
                find = false;
                k = 0;
                selectIndex = 0;
                for (; k < 60; k++)
                {
                    cbMinutes.Items.Add(k.ToString().PadLeft(2, '0') + "分");
                    if (k >= now.Minute)
                    {
                        if (!find)
                        {
                            find = true;
                            cbMinutes.SelectedIndex = selectIndex;
                        }
                    }
                    selectIndex++;
                }
                if (cbHours.SelectedIndex == 0)
                {
                    cbHours.SelectedIndex = 0;
                }
                if (cbMinutes.SelectedIndex == -1)
                {
                    cbMinutes.SelectedIndex = 0;
                }
            }
            // 清除原有账号选择
            foreach (CheckBox cb in _moreAccountBox)
            {
                // Removes the previous run's account boxes so reruns do not stack them in the
                // panel.
                pnlMoreAccount.Controls.Remove(cb);
            }
            _moreAccountBox.Clear();

            // 如果是多账号
            if (maxAccount > 1)
            {
                // 追加账号选择框
                for (j = 0,k=1; j < maxAccount; j++,k++)
                {
                    // Each box's Tag is the zero-based account index that SelectedAccountsIndex
                    // returns, while its label is 1-based. With maxAccount 3, boxes for accounts 1
                    // to 3 sit at x 264, 334 and 404. They start enabled only in specific-account
                    // mode.
                    var cb = new CheckBox();
                    cb.Text = "账号" + k.ToString();
                    cb.Top = 3;
                    cb.Enabled = !rbPostStep1.Checked;
                    cb.Tag = j;
                    cb.AutoSize = true;
                    cb.Left = 264 + j * 70;
                    cb.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    pnlMoreAccount.Controls.Add(cb);
                    _moreAccountBox.Add(cb);
                }
            }
            // lbText and rbPostStep1 occupy the same spot, so only one of them is shown.
            lbText.Visible = !moreAccount;
            rbPostStep1.Visible = moreAccount;
            rbPostStep2.Visible = moreAccount;
            rbPostStep2.CheckedChanged += rbPostStep1_CheckedChanged;
            rbPostStep1.CheckedChanged += rbPostStep1_CheckedChanged;
            // A saved PostType of 1 restores specific-account mode. Because this runs after the
            // handlers are attached, rbPostStep1_CheckedChanged enables the account boxes.
            if (PostEnableSiteManage.Instance.PostType == 1)
            {
                rbPostStep2.Checked = true;
            }
        }

        /// <summary>
        /// Site checkboxes in the same order as the filtered list. btnOK_Click and
        /// cbSelectAll_CheckedChanged walk it.
        /// </summary>
        List<CheckBox> cbList = null;

        SetPicboxImage SetPicboxImageHandler = null;

        /// <summary>
        /// Account checkboxes currently placed in pnlMoreAccount; each Tag is an int index.
        /// </summary>
        private List<CheckBox> _moreAccountBox = new List<CheckBox>();

        /// <summary>
        /// Acts only when posting. Any check change on a disabled site opens the account editor for
        /// that site. For an enabled site that has just been checked, the two paired site keys
        /// exclude each other: the other box is unchecked and a message explains why. That uncheck
        /// reruns this handler, which returns early because the box is now unchecked.
        /// </summary>
        void box_CheckedChanged(object sender, EventArgs e)
        {
            if (Action == PostAction.Post)
            {
                CheckBox selectedBox = sender as CheckBox;
                PostWebSite site = selectedBox.Tag as PostWebSite;
                if (!site.EnabledPost)
                {
                    ShowPostDataDetail.GotoEditMyAccount(site.SiteId);
                }
                else
                {
                    if (!selectedBox.Checked)
                    {
                        return;
                    }
                    string otherSiteKey = null;
                    if (site.SiteKeyName == "58vip")
                    {
                        otherSiteKey = "58agent";
                    }
                    else if (site.SiteKeyName == "58agent")
                    {
                        otherSiteKey = "58vip";
                    }
                    if (otherSiteKey != null)
                    {
                        CheckBox box360Agent = FindCheckBoxBySiteKey(otherSiteKey);
                        if (box360Agent != null && box360Agent.Checked)
                        {
                            box360Agent.Checked = false;
                            ShowError("58不能同时发布，同时发布发布会报发贴重复", selectedBox);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans spPanel, skipping picture boxes and links, and returns the first checkbox whose
        /// site has the key, or null.
        /// </summary>
        private CheckBox FindCheckBoxBySiteKey(string siteKey)
        {
            CheckBox boxfind = null;
            foreach (Control ctrl in spPanel.Controls)
            {
                CheckBox box = ctrl as CheckBox;
                if (box == null)
                {
                    continue;
                }
                PostWebSite site = box.Tag as PostWebSite;
                if (site.SiteKeyName == siteKey)
                {
                    boxfind = box;
                    break;
                }
            }
            return boxfind;
        }
        /// <summary>
        /// Toggles the linked checkbox only when it is enabled. The toggle fires box_CheckedChanged
        /// just as a direct click would.
        /// </summary>
        void pb_Click(object sender, EventArgs e)
        {
            CheckBox box = (sender as PictureBox).Tag as CheckBox;
            if (box.Enabled)
            {
                box.Checked = !box.Checked;
            }
        }

        /// <summary>
        /// Uses the same test as the link text in Initial, plus a null check. It opens the account
        /// editor for free or account-less sites, and the help page on the server host otherwise.
        /// </summary>
        void lbLink_Click(object sender, EventArgs e)
        {
            PostWebSite site = (sender as LinkLabel).Tag as PostWebSite;
            if (site.Price == 0 || site.Users == null || site.Users.Count == 0)
            {
                ShowPostDataDetail.GotoEditMyAccount(site.SiteId);
            }
            else
            {
                MainForm.GotoWebSite(StringResource.ServerHost + "help/index.aspx");
            }
        }

        void lbLink_MouseHover(object sender, EventArgs e)
        {
            PostWebSite site = (sender as LinkLabel).Tag as PostWebSite;
            string text = null;
            // The hover hint chooses between adding an account and renewing, shown near the link.
            if (site.Price == 0 || site.SiteUsers == null || site.SiteUsers.Count == 0)
            {
                text = "请添加发布账号";
            }
            else
            {
                text = "续费会员";
            }
            ShowError(text, sender as Control);
        }

        /// <summary>
        /// Becomes true only after btnOK_Click passes every check and saves. Closing the form any
        /// other way leaves it false.
        /// </summary>
        private bool _isSave = false;
        public bool IsSave
        {
            get
            {
                return _isSave;
            }
        }

        /// <summary>
        /// 0 means use all accounts in order and 1 means only the chosen accounts. The designer
        /// starts with rbPostStep1 checked.
        /// </summary>
        public int PostAccountType
        {
            get
            {
                return rbPostStep1.Checked ? 0 : 1;
            }
        }

        /// <summary>
        /// Empty unless PostAccountType is 1; otherwise it holds the zero-based indices of the
        /// checked account boxes in creation order. For example, checking accounts 1 and 3 yields
        /// [0, 2].
        /// </summary>
        public List<int> SelectedAccountsIndex
        {
            get
            {
                List<int> list = new List<int>();
                if (PostAccountType == 1)
                {
                    foreach (CheckBox cb in _moreAccountBox)
                    {
                        if (cb.Checked)
                        {
                            list.Add((int)cb.Tag);
                        }
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Checks run in order and each failure shows a message and returns. First, in visible
        /// specific-account mode at least one account is required. Next, at least one checked
        /// enabled site is required. Finally, for scheduled refresh a refresh time still ahead
        /// today is required. Only then are settings saved and the form closed.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Control focusBox;
            if (rbPostStep2.Visible && rbPostStep2.Checked)
            {
                
                if (SelectedAccountsIndex.Count == 0)
                {
                    // The error anchors to the first account box, or to the OK button when there
                    // are none.
                    focusBox = _moreAccountBox.Count > 0 ? _moreAccountBox[0] : btnOK;
                    ShowError("请至少选择一个要发布的账号", focusBox);
                    return;
                }
            }
            _selectSiteList.Clear();
            foreach (CheckBox box in cbList)
            {
                if (box.Checked)
                {
                    PostWebSite site = box.Tag as PostWebSite;
                    // A checked box whose site is not enabled for posting is left out of the
                    // result.
                    if (site.EnabledPost)
                    {
                        _selectSiteList.Add(site);
                    }
                }
            }
            
            if (_selectSiteList.Count > 0)
            {
                var curpostType = cbPostType.SelectedIndex;
                if (curpostType == 2)
                {
                    // Each Size stores an hour in Width and a minute in Height, as
                    // ShowRefreshSetting builds them. Each is placed on today's server date and
                    // one must be strictly later than now. At 14:30, the times (9,0), (14,30) and
                    // (16,0) pass because of 16:00; without (16,0) the save is refused.
                    List<Size> sizeList = PostEnableSiteManage.Instance.RefreshTimes;

                    DateTime now = HouseGlobal.SrvDateTime;

                    int year = now.Year;
                    int month = now.Month;
                    int day = now.Day;
                    bool haveOne = false;
                    foreach (Size size in sizeList)
                    {
                        DateTime current = new DateTime(year, month, day, size.Width, size.Height, 0);
                        if (current > now)
                        {
                            haveOne = true;
                            break;
                        }
                    }
                    if (!haveOne)
                    {
                        MessageBox.Show("请先设置要预约刷新的时间！");
                        return;
                    }
                }
                int postType = 0;
                // Reads the radio even when it is hidden, so single-account forms save whatever
                // state it last had.
                if (rbPostStep2.Checked)
                {
                    postType = 1;
                }
                int interval = 0;
                // A backstop for text that is still not an integer; it stores and shows 5.
                if (!int.TryParse(cbMinute.Text, out interval))
                {
                    interval = 5;
                    cbMinute.Text = "5";
                }

                var webSiteNames = new List<string>();
                foreach (PostWebSite webSite in _selectSiteList)
                {
                    webSiteNames.Add(webSite.SiteKeyName);
                }

                // Initial later reads PostSelectedIndex, PostMinute and PostType back from this
                // same manager.
                PostEnableSiteManage.Instance.Update(webSiteNames, postType, interval, curpostType);
                _isSave = true;
                Close();
            }
            else
            {
                // The error anchors to the first site box, or to OK when the filtered list is
                // empty.
                ShowError("请至少选择一个要发布的站点", cbList.Count > 0 ? (Control)cbList[0] : btnOK);
            }
        }

        /// <summary>
        /// Passed to CheckPostType in FilterWebSite, so it only takes effect at the next Initial.
        /// </summary>
        public bool IsSell = false;
        /// <summary>
        /// Only enabled sites are toggled. Each change fires box_CheckedChanged, so when posting
        /// and both paired sites are enabled, checking the later one unchecks the earlier one and
        /// only the later stays checked.
        /// </summary>
        private void cbSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            if (cbSelectAll.Checked)
            {
                cbSelectAll.Text = "取消选择";
            }
            else
            {
                cbSelectAll.Text = "选择全部";
            }
            foreach (CheckBox box in cbList)
            {
                PostWebSite site = box.Tag as PostWebSite;
                if (site.EnabledPost)
                {
                    box.Checked = cbSelectAll.Checked;
                }
            }
        }

        private void btnUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A successful update rebuilds the form and disables the link for the rest of this
            // form's life. A refused update shows the frequency message instead.
            if (PostWebSiteManager.Instance.Update())
            {
                Initial();
                btnUpdate.Enabled = false;
            }
            else
            {
                ShowError("对不起，您的刷新频度太快了，1分钟内，可以刷新一次", btnUpdate);
            }
        }

        private void btnMore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowPostDataDetail.GotoEditMyAccount();
        }

        /// <summary>
        /// The listing's main type, used by FilterWebSite and the post hint. It is separate from
        /// the integer PostType on PostEnableSiteManage.
        /// </summary>
        public HouseCommon.HouseDataMainType PostType { get; set; }
        private void btnPostSetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            PostEnableSetting setting = new PostEnableSetting();
            // Hands Initial to the shared manager before showing the dialog, so the manager can
            // call back to rebuild this form.
            PostEnableSiteManage.Instance.PostSiteChanged = Initial;
            setting.Icon = Icon;
            setting.ShowDialog();
        }

        private void cbIsDeleteOld_CheckedChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Attached to both radios, so one switch fires it twice. Each call enables the account
        /// boxes exactly when specific-account mode is selected.
        /// </summary>
        void rbPostStep1_CheckedChanged(object sender, EventArgs e)
        {
            foreach (CheckBox box in _moreAccountBox)
            {
                box.Enabled = rbPostStep2.Checked;
            }
        }

        /// <summary>
        /// Scheduled refresh (mode 2) returns DateTime.MinValue rather than a real time. Timed mode
        /// (1) parses the first two characters of the hour and minute items onto today's server
        /// date; "09时" and "30分" give today 09:30, with no check that this is still ahead.
        /// Otherwise Refresh gets the current server time and the other actions get null.
        /// </summary>
        public DateTime? PostTime
        {
            get
            {
                if (Action == PostAction.Refresh && cbPostType.SelectedIndex == 2)
                {
                    return DateTime.MinValue;
                }
                else if (cbPostType.SelectedIndex == 1)
                {
                    DateTime date = HouseGlobal.SrvDateTime.Date;
                    int hour = int.Parse(cbHours.Text.ToString().Substring(0, 2));
                    int minute = int.Parse(cbMinutes.Text.ToString().Substring(0, 2));
                    return date.AddHours(hour).AddMinutes(minute);
                }
                else
                {
                    if (Action == PostAction.Refresh)
                    {
                        return HouseGlobal.SrvDateTime;
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// In timed mode the interval text chains after the minute picker: with cbMinutes at Left
        /// 239 and Width 46, lbMinute1 moves to 285, cbMinute to 285 plus lbMinute1's width, and
        /// lbMinute after cbMinute. In other modes the chain starts at cbHours' left and is hidden,
        /// and only mode 2 shows the refresh-settings link.
        /// </summary>
        private void cbPostType_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool b = cbPostType.SelectedIndex == 1;
            lbMinute1.Left = !b ? cbHours.Left : cbMinutes.Left + cbMinutes.Width;
            cbMinute.Left = lbMinute1.Left + lbMinute1.Width;
            lbMinute.Left = cbMinute.Width + cbMinute.Left;
            cbMinutes.Visible = b;
            cbHours.Visible = b;
            label2.Visible = !b;
            lbMinute1.Visible = b;
            cbMinute.Visible = b;
            lbMinute.Visible = b;
            lbRefreshSetting.Visible = cbPostType.SelectedIndex == 2;
        }

        private void cbMinute_TextChanged(object sender, EventArgs e)
        {
            int result = 0;
            // Any text that is not an integer, including empty text, becomes "5". That assignment
            // raises TextChanged again, and "5" parses, which stops the loop.
            if (!int.TryParse(cbMinute.Text, out result))
            {
                cbMinute.Text = "5";
            }
        }

        /// <summary>
        /// The owner only supplies the icon. If the dialog saves, its hour-to-minutes map is
        /// flattened into (hour, minute) Size pairs before storing. For example, {9:[0,30],
        /// 14:[15]} becomes (9,0), (9,30) and (14,15), stored along with setting.Minutes.
        /// </summary>
        public static void ShowRefreshSetting(Form owner)
        {
            RefreshSetting setting = new RefreshSetting();
            setting.Icon = owner.Icon;
            setting.ShowInTaskbar = true;
            setting.ShowDialog();
            if (setting.IsSave)
            {
                Dictionary<int, List<int>> dict = setting.Result;

                List<Size> sizeList = new List<Size>(10);
                foreach (KeyValuePair<int, List<int>> kv in dict)
                {
                    foreach (int value in kv.Value)
                    {
                        sizeList.Add(new Size(kv.Key, value));
                    }
                }
                PostEnableSiteManage.Instance.UpdateRefreshInfo(sizeList, setting.Minutes);
            }
        }

        private void lbRefreshSetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link is visible only in scheduled-refresh mode.
            ShowRefreshSetting(this);
        }
    }
}
