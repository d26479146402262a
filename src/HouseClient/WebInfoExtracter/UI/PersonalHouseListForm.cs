/*
 * Shows locally collected personal houses in an embedded browser. The constructor builds search
 * conditions for the user's city, Query filters the local store with them, and ShowData renders
 * the condition bar, one page of rows and the pager as one HTML document. After each load,
 * Browser_DocumentCompleted wires link clicks and select changes back into Search and the pager,
 * so every interaction rebuilds the whole page. GetNewHouseCount lets a host poll for new houses
 * and refreshes on the UI thread. The export button configures the static ExportThread and reports
 * its progress through SetInfo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Web;
using System.Windows.Forms;
using HouseClient.WebInfoExtracter.UI.Perhouse;
using HouseCommon;

namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// 个人房源（客户端版）：本地库里采集到的个人房源，上面是条件栏（Perhouse 的查询条件），下面分页列出；
    /// “设置”打开个人房源设置，“导出”把房源导出为一个网页。主窗体把 MainPanel 放进一个标签页。
    /// </summary>
    public class PersonalHouseListForm : Form
    {
        public Panel MainPanel;
        private Panel _toolPanel;
        private Button _btnRefresh;
        private Button _btnExport;
        private Button _btnConfig;
        private Label _lblInfo;
        private WebBrowser _browser;

        private readonly PerhouseSearchArgs _args;
        private int _lastNewHouseCount;

        public PersonalHouseListForm()
        {
            InitializeComponent();
            _args = PerhouseSearchArgs.Create(GetCity(), new PerRegion());
            // 年份的选项只来自服务器版网页的下拉框（SetData），本地库没有，不提供
            _args.HouseOfDataYearArgs.SupportedSpiderType.Clear();
            // Fills the area options with no selection yet, so the first query runs unfiltered by
            // area.
            LoadAreas(string.Empty);
            _args.PagerArgs.ReSet();
            // Records the current counter as a baseline, so the first poll counts only houses
            // collected after this form opened.
            _lastNewHouseCount = SpiderManager.Instance.NewHouseCount;
            ShowData();
        }

        private void InitializeComponent()
        {
            MainPanel = new Panel { Dock = DockStyle.Fill, Name = "MainPanel" };
            _toolPanel = new Panel { Dock = DockStyle.Top, Height = 30 };
            _btnRefresh = new Button { Text = "刷新", Left = 5, Top = 3, Width = 60 };
            _btnExport = new Button { Text = "导出", Left = 70, Top = 3, Width = 60 };
            _btnConfig = new Button { Text = "设置", Left = 135, Top = 3, Width = 60 };
            _lblInfo = new Label { Left = 205, Top = 8, AutoSize = true };
            _browser = new WebBrowser { Dock = DockStyle.Fill, ScriptErrorsSuppressed = true };
            _btnRefresh.Click += (s, e) => ShowData();
            _btnExport.Click += BtnExport_Click;
            _btnConfig.Click += SpiderConfig_Click;
            _browser.DocumentCompleted += Browser_DocumentCompleted;
            _toolPanel.Controls.AddRange(new Control[] { _btnRefresh, _btnExport, _btnConfig, _lblInfo });
            MainPanel.Controls.Add(_browser);
            MainPanel.Controls.Add(_toolPanel);
            Controls.Add(MainPanel);
            ClientSize = new Size(800, 560);
            Text = "个人房源";
        }

        /// <summary>当前用户的城市（City.txt 中没有时只有名称）</summary>
        private static CityItem GetCity()
        {
            return CityManager.GetCity(PerHouseGlobal.City) ?? new CityItem { Text = PerHouseGlobal.City, ChildList = new List<CityItem>() };
        }

        /// <summary>
        /// 按条件设置区域条件的选项：当前城市的区域，选了区域时再加它的地段（第一项为不限）
        /// </summary>
        private void LoadAreas(string pvalue)
        {
            // The first item, "不限", keeps the option list non-empty even when the city has no
            // areas.
            List<string> areas = new List<string> { "不限" };
            areas.AddRange(CityManager.Instance.GetAreaList());
            _args.HouseOfWymcArgs.SetData(areas, new List<string>());
            // ReSet runs twice because the section choice in pvalue can be applied only after the
            // options for the chosen area's sections exist.
            _args.ReSet(pvalue);
            string area;
            _args.HouseOfWymcArgs.OutputValue(out area);
            if (!string.IsNullOrEmpty(area))
            {
                List<string> comms = new List<string> { "不限" };
                comms.AddRange(CityManager.Instance.GetCommonList(area));
                _args.HouseOfWymcArgs.SetData(null, comms);
                _args.ReSet(pvalue);
            }
        }

        /// <summary>
        /// 上次问过以来新采集到的房源条数（主窗体定时问，有新房源时提醒）；有新的时刷新列表。
        /// </summary>
        public int GetNewHouseCount()
        {
            int now = SpiderManager.Instance.NewHouseCount;
            // Worked example: the counter was 10 at the last poll and is 13 now, so this returns 3
            // and stores 13. A smaller counter gives a negative result and no refresh.
            int count = now - _lastNewHouseCount;
            _lastNewHouseCount = now;
            // BeginInvoke needs a window handle, and it queues the refresh instead of running it
            // inside the caller.
            if (count > 0 && MainPanel.IsHandleCreated)
            {
                MainPanel.BeginInvoke(new Action(ShowData));
            }
            return count;
        }

        /// <summary>“设置”：打开个人房源设置，关闭后重新列出</summary>
        public void SpiderConfig_Click(object sender, EventArgs e)
        {
            using (PersonalHouseRemindCfgForm form = new PersonalHouseRemindCfgForm())
            {
                form.Icon = Icon;
                form.ShowDialog();
            }
            // Re-queries after the dialog closes so that changed settings show at once.
            ShowData();
        }

        /// <summary>条件栏所选信息类型在本地库中的类型</summary>
        public static SpiderType ToLocalSpiderType(SpiderType type)
        {
            // For example, FangGouSell maps to ToBuy; any type not listed, including Rent itself,
            // maps to Rent.
            switch (type)
            {
                case SpiderType.TaoFangSell: return SpiderType.Sell;
                case SpiderType.FangGouRent: return SpiderType.ToHire;
                case SpiderType.FangGouSell: return SpiderType.ToBuy;
                default: return SpiderType.Rent;
            }
        }

        /// <summary>
        /// 按条件栏查询本地库：类型、关键字、来源网站由 DataAccess 查，售价、租价、面积、房型、楼层按各条件所选的范围筛选，
        /// 房源类型、装修、区域（有关键字时不用）按所选的值筛选；
        /// 与导出一样一次取出全部再分页。
        /// </summary>
        private List<RemindHouseInfo> Query()
        {
            HouseList.SearchArgs args = new HouseList.SearchArgs();
            SpiderType type = _args.SpiderTypeArgs.SpiderType;
            args.SpiderTypeArgs.SpiderType = ToLocalSpiderType(type);
            _args.HouseOfKeyword.OutputValue(out args.HouseArgs.Keyword);
            _args.HouseOfWebsiteArgs.OutputValue(out args.HouseArgs.Website);
            // A page size this large makes DataAccess return every match in one page; paging is
            // done afterwards in ShowData.
            args.PagerArgs.PageSize = 99999;
            string area = string.Empty;
            // The area applies only when no keyword is given and the area condition supports the
            // selected type.
            if (string.IsNullOrEmpty(args.HouseArgs.Keyword) && _args.HouseOfWymcArgs.SupportedSpiderType.Contains(type))
            {
                _args.HouseOfWymcArgs.OutputValue(out area);
            }
            int subType, fitment;
            _args.HouseOfSubTypeArgs.OutputValue(out subType);
            _args.HouseOfFitmentTypeArgs.OutputValue(out fitment);
            // Fitment is matched by the selected item's name, and only when a real choice (greater
            // than 0) is made for a supported type.
            string fitmentName = fitment > 0 && _args.HouseOfFitmentTypeArgs.SupportedSpiderType.Contains(type) ? _args.HouseOfFitmentTypeArgs.SelectedItem.Name : null;
            // The area is matched as a substring of address, Wymc and community name joined with
            // spaces; a subType below 0 means no limit.
            return DataAccess.GetHouseInfoList(args).FindAll(info =>
                InRange(_args.HouseOfSellPriceArgs, type, info.Price)
                && InRange(_args.HouseOfRentPriceArgs, type, info.Price)
                && InRange(_args.HouseOfAreaArgs, type, info.BuildArea)
                && InRange(_args.HouseOfTypeArgs, type, new HouseType(info.HouseType).RoomCount)
                && InRange(_args.HouseOfFloorArgs, type, HouseFloor.Create1(info.HouseFloor).ProFloor)
                && (subType < 0 || (int)info.ListpagerKey.SubType == subType)
                && (fitmentName == null || info.FitmentType == fitmentName)
                && (area.Length == 0 || (info.Address + " " + info.Wymc + " " + info.CommName).Contains(area)));
        }

        /// <summary>值在条件所选的范围内（-1 为不限）；条件不用于该类型时为 true</summary>
        private static bool InRange(HouseArgsBase filter, SpiderType type, float value)
        {
            // A condition that does not apply to this type never excludes a row.
            if (!filter.SupportedSpiderType.Contains(type))
            {
                return true;
            }
            SelectItem item = filter.SelectedItem;
            // Worked example: with StartValue 50 and EndValue 100, a value of 49 fails and 100
            // passes; with StartValue -1 and EndValue 60, any value up to 60 passes.
            return (item.StartValue < 0 || value >= item.StartValue) && (item.EndValue < 0 || value <= item.EndValue);
        }

        /// <summary>重新列出（条件栏、当前页的房源、分页）</summary>
        public void ShowData()
        {
            try
            {
                List<RemindHouseInfo> all = Query();
                int size = _args.PagerArgs.PageSize;
                // Ceiling division: 45 rows at 20 per page gives 3 pages, and 0 rows gives 0
                // pages.
                _args.PagerArgs.TotalPage = (all.Count + size - 1) / size;
                // Clamps the page index into 1..TotalPage; with 0 pages the index still becomes 1.
                _args.PagerArgs.PageIndex = Math.Max(1, Math.Min(_args.PagerArgs.PageIndex, _args.PagerArgs.TotalPage));
                // Both GetRange bounds are clamped, so an offset past the end yields an empty page
                // instead of an exception.
                List<RemindHouseInfo> list = all.GetRange(Math.Min(all.Count, _args.PagerArgs.Offset), Math.Max(0, Math.Min(size, all.Count - _args.PagerArgs.Offset)));
                // Setting DocumentText reloads the browser, and the DocumentCompleted handler then
                // rewires every link and select.
                _browser.DocumentText = BuildHtml(list);
                _lblInfo.Text = string.Format("共 {0} 条", all.Count);
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("PersonalHouseListForm.ShowData", ex);
                _lblInfo.Text = "读取个人房源失败：" + ex.Message;
            }
        }

        private string BuildHtml(List<RemindHouseInfo> list)
        {
            string keyword;
            _args.HouseOfKeyword.OutputValue(out keyword);
            StringBuilder html = new StringBuilder();
            html.Append("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />");
            html.Append("<style>body{font-size:12px} a{color:#0066cc} a.cur{color:red;font-weight:bold} dl{margin:4px 0} dt{float:left;width:50px} table{width:100%;font-size:12px;border-bottom:1px solid #ddd}</style>");
            html.Append("</head><body><a name=\"top\"></a>");
            html.Append(_args.OutputHtml());
            foreach (RemindHouseInfo info in list)
            {
                // Must run before KeywordEx is read, because it builds that object's HTML for the
                // current keyword.
                info.CreateKeywordEx(keyword);
                html.Append("<table><tr>");
                // The detail URL goes in a custom url attribute instead of href, so a click does
                // not navigate the embedded browser; Link_Click reads the attribute and opens the
                // viewer.
                html.AppendFormat("<td style=\"width:40%\"><a name=\"HouseTitle\" style=\"cursor:pointer\" url=\"{0}\">{1}</a></td>",
                    HttpUtility.HtmlAttributeEncode(info.PageURL), info.KeywordEx.TitleHTML);
                html.AppendFormat("<td style=\"width:20%\">{0}</td><td style=\"width:25%\">{1}</td><td>{2}</td>",
                    info.KeywordEx.HouseInfoHTML, info.KeywordEx.AddressHTML, HttpUtility.HtmlEncode(info.PublishTime.ToString("yyyy-MM-dd HH:mm")));
                // A house with no SpiderWebsite shows an empty source column.
                html.AppendFormat("<td><font color=\"Gray\">{0}</font></td></tr>", HttpUtility.HtmlEncode(info.SpiderWebsite == null ? string.Empty : info.SpiderWebsite.WebsiteName));
                html.AppendFormat("<tr><td colspan=\"5\">联系人: {0} 电话: {1}</td></tr></table>",
                    HttpUtility.HtmlEncode(info.Contacter), HttpUtility.HtmlEncode(info.ContacterTelNO));
            }
            html.Append("<div>" + _args.PagerArgs.ToHtml() + "</div>");
            html.Append("</body></html>");
            return html.ToString();
        }

        private void Browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Without a document nothing is wired, and the page stays inert until the next load.
            if (_browser.Document == null)
            {
                return;
            }
            foreach (HtmlElement a in _browser.Document.GetElementsByTagName("a"))
            {
                // Every anchor gets the same handler, including titles, condition links and pager
                // links; Link_Click tells them apart by their attributes.
                a.Click += Link_Click;
            }
            foreach (HtmlElement select in _browser.Document.GetElementsByTagName("select"))
            {
                // Each handler closes over its own select and reads that select's value as the new
                // condition string.
                HtmlElement current = select;
                current.AttachEventHandler("onchange", (s, args) => Search(current.GetAttribute("value")));
            }
        }

        private void Link_Click(object sender, HtmlElementEventArgs e)
        {
            HtmlElement a = (HtmlElement)sender;
            string pvalue = a.GetAttribute("pvalue");
            string pageIndex = a.GetAttribute("pageindex");
            string urlFormat = a.GetAttribute("searchargsurlformat");
            // The first matching case wins: title, then pvalue, then page index, then URL format.
            if (a.Name == "HouseTitle")
            {
                HouseViewForm.Show((WebSiteUrl)null, a.GetAttribute("url"), string.Empty, a.InnerText, 0, null);
            }
            else if (!string.IsNullOrEmpty(pvalue))
            {
                Search(pvalue);
            }
            else if (!string.IsNullOrEmpty(pageIndex))
            {
                // A non-numeric page index makes TryParse store 0, and ShowData then clamps that
                // to page 1.
                int.TryParse(pageIndex, out _args.PagerArgs.PageIndex);
                ShowData();
            }
            else if (!string.IsNullOrEmpty(urlFormat))
            {
                // 筛选链接 my_xxx_btn 旁边是 txt_xxx_my_b、txt_xxx_my_e 两个框
                string range = a.Id.StartsWith("my_") ? a.Id.Substring(3, a.Id.Length - 7) : string.Empty;
                Search(urlFormat, BoxValue("txt_keyword"), BoxValue("txt_" + range + "_my_b"), BoxValue("txt_" + range + "_my_e"));
            }
        }

        private string BoxValue(string id)
        {
            // A missing box reads as an empty string, which leaves that bound of the range open.
            HtmlElement box = _browser.Document.GetElementById(id);
            return box == null ? string.Empty : box.GetAttribute("value").Trim();
        }

        /// <summary>按搜索、筛选链接的格式查询：{keyword} 换成关键字，{b}_{e} 换成自定义范围；范围不是数字时不查</summary>
        private void Search(string urlFormat, string keyword, string b, string e)
        {
            int n;
            // Empty bounds are allowed. A bound such as "12a" stops the search and shows a message
            // instead.
            if ((b.Length > 0 && !int.TryParse(b, out n)) || (e.Length > 0 && !int.TryParse(e, out n)))
            {
                _lblInfo.Text = "自定义范围请填数字";
                return;
            }
            // The keyword is URL-encoded, while the bounds, already checked as integers, are
            // inserted as they are.
            Search(urlFormat.Replace("{keyword}", HttpUtility.UrlEncode(keyword)).Replace("{b}", b).Replace("{e}", e));
        }

        /// <summary>按条件（s=…&amp;r=… 形式）重新查询，从第一页起</summary>
        private void Search(string pvalue)
        {
            // A null pvalue is treated as empty, which clears the conditions; the pager then goes
            // back to the first page.
            LoadAreas(pvalue ?? string.Empty);
            _args.PagerArgs.ReSet();
            ShowData();
        }

        private void BtnExport_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "网页 (*.html)|*.html", FileName = "个人房源.html" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // The path is read while the dialog still exists, before the using block disposes
                // it.
                ExportThread.FileSavePath = dialog.FileName;
            }
            // ExportThread keeps its settings in static state, so all of them must be assigned
            // before Start is called.
            ExportThread.WithinTime = ExtracterConfig.WithinTime;
            // The export always covers all four local types, whatever the condition bar shows.
            ExportThread.ExportSpiderTypeList = new List<SpiderType> { SpiderType.Rent, SpiderType.Sell, SpiderType.ToHire, SpiderType.ToBuy };
            ExportThread.LoadDataOverHandler = dic => SetInfo("正在导出……");
            ExportThread.ExportItemOverHandler = (type, all, over) => SetInfo(string.Format("正在导出{0}：{1}/{2}", ExportThread.GetSheetNameBySpiderType(type), over, all));
            ExportThread.ExportOverHandler = ok => SetInfo(ok ? "导出完成：" + ExportThread.FileSavePath : "导出失败");
            // The button stays disabled until SetInfo receives a message that does not begin with
            // "正在".
            _btnExport.Enabled = false;
            ExportThread.Start();
        }

        private void SetInfo(string text)
        {
            // Progress that arrives after the form is disposed is dropped.
            if (IsDisposed)
            {
                return;
            }
            // Marshals onto the UI thread so that export callbacks can update the label and
            // button.
            MainPanel.BeginInvoke(new Action(() =>
            {
                _lblInfo.Text = text;
                _btnExport.Enabled = !text.StartsWith("正在");
            }));
        }
    }
}
