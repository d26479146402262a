using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
    /// 发布详情窗口：“发布状态”页列出发布队列（PostHouseDataManager.TaskList）中每个账号、每条房源的进度和结果，
    /// 网站要求输入验证码时在其上方列出账号和验证码图片，用户输入后点“确定”交给发布对象，“看不清”换一张；
    /// “我的账号”页放着网站账号管理（UserAccountManager）：各发布网站和用户在其上的账号，可添加、修改、删除。
    /// Current 为最近打开的一个。
    /// </summary>
    public class ShowPostDataDetail : BaseForm
    {
        /// <summary>最近打开的发布详情窗口</summary>
        public static ShowPostDataDetail Current { get; set; }

        private readonly TabControl _tab;
        private readonly TabPage _pageAccount;
        private readonly DataGridView _gridTask;
        private readonly DataGridView _gridCode;

        public ShowPostDataDetail()
        {
            Text = "发布详情";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(760, 480);
            _tab = new TabControl { Dock = DockStyle.Fill };

            TabPage pageTask = new TabPage("发布状态");
            _gridTask = CreateGrid(new string[] { "网站", "账号", "房源", "操作", "时间", "状态" });
            pageTask.Controls.Add(_gridTask);
            _gridCode = CreateGrid(new string[] { "网站", "账号", "状态" });
            _gridCode.Columns.Insert(2, new DataGridViewImageColumn { HeaderText = "验证码", ImageLayout = DataGridViewImageCellLayout.Zoom });
            _gridCode.Columns.Insert(3, new DataGridViewTextBoxColumn { HeaderText = "输入验证码" });
            _gridCode.Columns.Insert(4, new DataGridViewButtonColumn { Text = "看不清", UseColumnTextForButtonValue = true });
            _gridCode.Columns.Insert(5, new DataGridViewButtonColumn { Text = "确定", UseColumnTextForButtonValue = true });
            _gridCode.ReadOnly = false;
            foreach (DataGridViewColumn column in _gridCode.Columns)
            {
                column.ReadOnly = column.Index != 3;
            }
            _gridCode.EditMode = DataGridViewEditMode.EditOnEnter;
            _gridCode.RowTemplate.Height = 40;
            _gridCode.Dock = DockStyle.Top;
            _gridCode.Height = 130;
            _gridCode.Visible = false;
            _gridCode.CellContentClick += GridCode_CellContentClick;
            pageTask.Controls.Add(_gridCode);

            _pageAccount = new TabPage("我的账号");

            _tab.SelectedIndexChanged += (s, e) => { if (_tab.SelectedTab == _pageAccount && _pageAccount.Controls.Count == 0) ShowAccounts(0); };
            _tab.TabPages.Add(pageTask);
            _tab.TabPages.Add(_pageAccount);
            Controls.Add(_tab);
            Current = this;
            FormClosed += (s, e) => { if (Current == this) Current = null; };
        }

        private static DataGridView CreateGrid(string[] headers)
        {
            DataGridView grid = new DataGridView
            {
                Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = Color.White
            };
            foreach (string header in headers)
            {
                grid.Columns.Add(header, header);
            }
            return grid;
        }

        /// <summary>
        /// 打开（没有时新建）发布详情窗口的“我的账号”页；siteId 大于 0 时选中该网站
        /// </summary>
        public static void GotoEditMyAccount(int siteId = 0)
        {
            ShowPostDataDetail form = Current;
            if (form == null || form.IsDisposed)
            {
                form = new ShowPostDataDetail();
                form.ShowInTaskbar = true;
            }
            form._tab.SelectedTab = form._pageAccount;
            form.ShowAccounts(siteId);
            form.Show();
            form.Activate();
        }

        /// <summary>
        /// 重新列出发布队列和账号
        /// </summary>
        public void ReBind()
        {
            ReLoad();
            ShowAccounts(0);
        }

        /// <summary>
        /// 重新列出发布队列的进度
        /// </summary>
        public void ReLoad()
        {
            _gridTask.Rows.Clear();
            foreach (HouseTaskInfo task in PostHouseDataManager.Instance.TaskList)
            {
                PostWebSite site = task.User == null ? null : task.User.WebSite;
                int index = _gridTask.Rows.Add(
                    site != null ? site.SiteName : (task.User == null ? string.Empty : task.User.SiteName),
                    task.User == null ? string.Empty : task.User.UserName,
                    task.Data == null ? string.Empty : task.Data.Title,
                    GetActionName(task.Action),
                    task.RunTime == DateTime.MinValue ? string.Empty : task.RunTime.ToString("MM-dd HH:mm"),
                    GetStatus(task));
                _gridTask.Rows[index].Tag = task;
                if (task.IsEnd)
                {
                    _gridTask.Rows[index].DefaultCellStyle.ForeColor = task.IsSuccess ? Color.Green : Color.Red;
                }
            }
        }

        /// <summary>
        /// 清空列表
        /// </summary>
        public void Clear()
        {
            _gridTask.Rows.Clear();
        }

        private static string GetActionName(PostAction action)
        {
            switch (action)
            {
                case PostAction.Refresh:
                    return "刷新";
                case PostAction.Delete:
                    return "删除";
                default:
                    return "发布";
            }
        }

        private static string GetStatus(HouseTaskInfo task)
        {
            if (!task.IsEnd)
            {
                return "等待中";
            }
            return (task.IsSuccess ? "成功" : "失败") + (string.IsNullOrEmpty(task.Message) ? string.Empty : "：" + task.Message);
        }

        /// <summary>
        /// 网站要求输入验证码（AddImageCodeRowDelegate）：加入一行，显示账号和验证码图片
        /// </summary>
        public void AddImageCodeRow(SiteUserInfoStatusObject obj, SiteUserInfo siteUser)
        {
            PostWebSite site = siteUser.WebSite;
            int index = _gridCode.Rows.Add(site != null ? site.SiteName : siteUser.SiteName, siteUser.UserName, obj.CodeImage, obj.Code, null, null, obj.Status);
            _gridCode.Rows[index].Tag = obj;
            _gridCode.Visible = true;
            _tab.SelectedIndex = 0;
        }

        private void GridCode_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || (e.ColumnIndex != 4 && e.ColumnIndex != 5))
            {
                return;
            }
            DataGridViewRow row = _gridCode.Rows[e.RowIndex];
            SiteUserInfoStatusObject obj = (SiteUserInfoStatusObject)row.Tag;
            if (e.ColumnIndex == 4)
            {
                ReGetImageCode(row);
                return;
            }
            _gridCode.EndEdit();
            obj.Code = Convert.ToString(row.Cells[3].Value);
            obj.Status = "正在提交验证码...";
            row.Cells[6].Value = obj.Status;
            // 提交验证码（发布对象会请求网站）不在界面线程上进行，结果再交回界面线程
            PostThreadManager.Instace.GetUseThread(() => obj.HousePost.InputImageCodeCallback(obj.Code, (isOk, msg) =>
                BeginInvoke((MethodInvoker)delegate { ImageCodeResult(row, isOk, msg); })), obj.SiteUser);
        }

        /// <summary>
        /// 验证码的结果：通过（或不再需要）时移去该行，否则显示原因并换一张验证码
        /// </summary>
        private void ImageCodeResult(DataGridViewRow row, bool isOk, string msg)
        {
            SiteUserInfoStatusObject obj = (SiteUserInfoStatusObject)row.Tag;
            if (isOk)
            {
                _gridCode.Rows.Remove(row);
                _gridCode.Visible = _gridCode.Rows.Count > 0;
                return;
            }
            obj.Status = string.IsNullOrEmpty(msg) ? "验证码错误" : msg;
            row.Cells[6].Value = obj.Status;
            row.Cells[3].Value = string.Empty;
            ReGetImageCode(row);
        }

        /// <summary>
        /// 在工作线程上向网站取一张新的验证码图片，显示在该行
        /// </summary>
        private void ReGetImageCode(DataGridViewRow row)
        {
            SiteUserInfoStatusObject obj = (SiteUserInfoStatusObject)row.Tag;
            PostThreadManager.Instace.GetUseThread(() => obj.HousePost.ReGetImageCode(img =>
                BeginInvoke((MethodInvoker)delegate { obj.CodeImage = img; row.Cells[2].Value = img; })), obj.SiteUser);
        }

        /// <summary>
        /// “我的账号”页：放入网站账号管理；siteId 大于 0 时选中该网站
        /// </summary>
        private void ShowAccounts(int siteId)
        {
            Control[] olds = new Control[_pageAccount.Controls.Count];
            _pageAccount.Controls.CopyTo(olds, 0);
            foreach (Control old in olds)
            {
                old.Dispose();
            }
            UserAccountManager manager = new UserAccountManager();
            manager.TopLevel = false;
            manager.FormBorderStyle = FormBorderStyle.None;
            manager.Dock = DockStyle.Fill;
            manager.SelectSiteId = siteId;
            _pageAccount.Controls.Add(manager);
            manager.Show();
        }
    }
}
