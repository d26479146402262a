/*
 * Builds a form whose panel holds a button bar and a read-only grid with one row per account of
 * each publishing site, showing that site's login page address. Initial loads the login config
 * only when LoginConfig.xml exists under CityManager.ZalvavanPath and records success in
 * _configLoaded, which GetLoginUrl reads while the rows are filled, so the grid stays empty until
 * Initial runs. Refresh reloads the site list and then re-runs Initial. The button or a
 * double-click passes the selected row's address to BrowserHelper.SafeOpenURL.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using HouseCommon;

namespace HouseClient
{
    /// <summary>
    /// “登录网站”：列出用户在各发布网站上的账号，选一个打开该网站的登录页（LoginConfig.xml 中的地址）。
    /// 内容在 pnlMain 上，放进主窗体的标签页。
    /// </summary>
    public class AutoLoginForm : BaseForm
    {
        private readonly DataGridView _grid;
        /// <summary>
        /// Set only after AutoLoginConfigManager initialises without throwing; nothing here sets it
        /// back to false.
        /// </summary>
        private bool _configLoaded;

        /// <summary>所在的主窗体</summary>
        public Control InvokeControl { get; set; }

        public AutoLoginForm()
        {
            Text = "登录网站";
            Panel panel = new Panel { Name = "pnlMain", Dock = DockStyle.Fill, BackColor = Color.White };
            FlowLayoutPanel top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Padding = new Padding(4) };
            Button btnLogin = new Button { Text = "打开登录页", Width = 90 };
            btnLogin.Click += (s, e) => OpenSelected();
            Button btnRefresh = new Button { Text = "刷新", Width = 60 };
            // The site list is reloaded first so that Initial rebuilds the rows from the new data.
            btnRefresh.Click += (s, e) => { PostWebSiteManager.Instance.Refresh(); Initial(); };
            top.Controls.AddRange(new Control[] { btnLogin, btnRefresh });
            _grid = new DataGridView
            {
                Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = Color.White
            };
            _grid.Columns.Add("SiteName", "网站");
            _grid.Columns.Add("UserName", "账号");
            _grid.Columns.Add("LoginUrl", "登录页");
            _grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) OpenSelected(); };
            panel.Controls.Add(_grid);
            // Added after the grid so the Top-docked bar takes its strip before the Fill grid
            // takes the rest; in the other order the grid would cover the bar.
            panel.Controls.Add(top);
            Controls.Add(panel);
        }

        /// <summary>
        /// 读入登录配置，列出账号
        /// </summary>
        public void Initial()
        {
            try
            {
                // A missing file is not an error: the config stays unloaded and every row gets an
                // empty address. A thrown exception is logged and the grid is still filled.
                if (File.Exists(Path.Combine(CityManager.ZalvavanPath, "LoginConfig.xml")))
                {
                    AutoLoginConfigManager.Instance.Initial();
                    _configLoaded = true;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error("AutoLoginForm.Initial", ex);
            }
            // Cleared first so that a repeat call from Refresh does not duplicate rows.
            _grid.Rows.Clear();
            foreach (PostWebSite site in PostWebSiteManager.Instance.WebSiteList)
            {
                // Sites with no user list add no rows; a site with two users adds two rows with
                // the same site and address.
                if (site.SiteUsers == null)
                {
                    continue;
                }
                foreach (PostWebSiteUser user in site.SiteUsers)
                {
                    int index = _grid.Rows.Add(site.SiteName, user.UserName, GetLoginUrl(site.SiteKeyName));
                    _grid.Rows[index].Tag = site;
                }
            }
        }

        private string GetLoginUrl(string siteKey)
        {
            // 没有 LoginConfig.xml 时没有登录页
            AutoLoginConfig config = _configLoaded ? AutoLoginConfigManager.Instance.GetLoginConfig(siteKey) : null;
            // A null config (unknown key, or config not loaded) becomes an empty string, which
            // OpenSelected treats as "not supported".
            return config == null ? string.Empty : config.Url;
        }

        private void OpenSelected()
        {
            // MultiSelect is false, so at most one row can be selected.
            if (_grid.SelectedRows.Count == 0)
            {
                ShowError("请选择要登录的账号", _grid);
                return;
            }
            // Convert.ToString turns a null cell value into an empty string, which is caught
            // below.
            string url = Convert.ToString(_grid.SelectedRows[0].Cells["LoginUrl"].Value);
            if (string.IsNullOrEmpty(url))
            {
                ShowInfo("该网站暂不支持打开登录页");
                return;
            }
            BrowserHelper.SafeOpenURL(url);
        }
    }
}
