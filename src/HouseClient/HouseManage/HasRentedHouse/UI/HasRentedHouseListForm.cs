/*
 * Shows every rental contract in a read-only grid and marks in red the next-charge dates that are
 * due and the end dates that are near. Its buttons edit the contract, record rent as collected or
 * delete it, and a checkbox switches reminders on or off. All controls sit on MainPanel, which
 * ReBind refills whenever the panel becomes visible and after every change. Each grid row keeps
 * its HasRentedHouseInfo in Tag, and the action methods use it to find the contract behind the
 * selected rows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HouseClient.HouseManage.HasRentedHouse.UI
{
    /// <summary>
    /// “已出租房源管理”：全部租约，要收租、快到租期的标红；修改、记收租、删除，提醒开关。
    /// 内容在 MainPanel 上，放进主窗体的标签页。
    /// </summary>
    public class HasRentedHouseListForm : BaseForm
    {
        /// <summary>
        /// Filled only by ReBind. Every row's Tag holds the contract it shows, and EditSelected and
        /// ForSelected read it from there.
        /// </summary>
        private readonly DataGridView _grid;
        /// <summary>
        /// Counts for today from DataAccess.GetRemind, refreshed on each ReBind.
        /// </summary>
        private readonly Label _lbRemind;
        /// <summary>
        /// Toggling writes the setting back at once. When ReBind loads a stored value that differs
        /// from the box, the assignment fires CheckedChanged and writes that same value back.
        /// </summary>
        private readonly CheckBox _cbNotify;

        /// <summary>窗体的全部内容</summary>
        public Panel MainPanel { get; private set; }

        public HasRentedHouseListForm()
        {
            Text = "已出租房源管理";
            Size = new Size(800, 500);
            // Everything is placed on this panel rather than on the form itself, so a host can
            // move the panel into a tab page as one piece.
            MainPanel = new Panel { Name = "pnlMain", Dock = DockStyle.Fill, BackColor = Color.White };

            FlowLayoutPanel top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Padding = new Padding(4) };
            Button btnEdit = new Button { Text = "修改", Width = 60 };
            btnEdit.Click += (s, e) => EditSelected();
            Button btnCharged = new Button { Text = "已收租", Width = 70 };
            // Marks each selected contract as charged. ForSelected then reloads the grid once,
            // which recomputes the red marks and the counts.
            btnCharged.Click += (s, e) => ForSelected(info => DataAccess.Charged(info.Id));
            Button btnDelete = new Button { Text = "删除", Width = 60 };
            btnDelete.Click += (s, e) =>
            {
                // The confirmation appears only when rows are selected. With no selection the
                // click does nothing.
                if (_grid.SelectedRows.Count > 0 && ShowConfirm("您确认删除选择的租约？") == DialogResult.Yes)
                {
                    ForSelected(info => DataAccess.Delete(info.Id));
                }
            };
            // Starts checked, but the first ReBind replaces this with the stored setting.
            _cbNotify = new CheckBox { Text = "开启提醒", AutoSize = true, Checked = true };
            _cbNotify.CheckedChanged += (s, e) => DataAccess.SetEnableNotify(_cbNotify.Checked);
            _lbRemind = new Label { AutoSize = true, ForeColor = Color.Red, Margin = new Padding(10, 7, 0, 0) };
            top.Controls.AddRange(new Control[] { btnEdit, btnCharged, btnDelete, _cbNotify, _lbRemind });

            _grid = new DataGridView
            {
                Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BackgroundColor = Color.White
            };
            // ReBind colours cells by index, so this order fixes index 5 as the end date and index
            // 7 as the next charge date.
            foreach (string header in new string[] { "房源", "租客", "电话", "月租金", "起租日", "到期日", "几月一付", "下次收租日", "备注" })
            {
                _grid.Columns.Add(header, header);
            }
            // RowIndex is -1 on the header row, so double-clicking a column header does not open
            // the editor.
            _grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) EditSelected(); };
            MainPanel.Controls.Add(_grid);
            // The grid is added before the toolbar because docking is laid out from the last-added
            // control: the Top bar claims its strip first and the Fill grid takes the rest.
            MainPanel.Controls.Add(top);
            // The grid reloads each time the panel is shown, so returning to the tab shows current
            // data. Hiding the panel does nothing.
            MainPanel.VisibleChanged += (s, e) => { if (MainPanel.Visible) ReBind(); };
            Controls.Add(MainPanel);
        }

        /// <summary>
        /// 重新读取租约
        /// </summary>
        public void ReBind()
        {
            try
            {
                _cbNotify.Checked = DataAccess.IsEnableNotify();
                _grid.Rows.Clear();
                // A single date serves both the row colours and the remind counts, so the two
                // agree even if the loop runs past midnight.
                DateTime today = DateTime.Today;
                foreach (HasRentedHouseInfo info in DataAccess.GetList())
                {
                    // F0 drops the decimals with rounding, so 1500.6 shows as 1501. Dates are
                    // shown as year-month-day.
                    int index = _grid.Rows.Add(info.Title, info.Tenant, info.TenantTel, info.Rent.ToString("F0"),
                        info.StartDate.ToString("yyyy-MM-dd"), info.EndDate.ToString("yyyy-MM-dd"), info.PayMonths,
                        info.NextChargeDate.ToString("yyyy-MM-dd"), info.Remark);
                    DataGridViewRow row = _grid.Rows[index];
                    row.Tag = info;
                    if (DataAccess.IsChargeDue(info, today))
                    {
                        // Index 7 is the next-charge-date column.
                        row.Cells[7].Style.ForeColor = Color.Red;
                    }
                    if (DataAccess.IsMaturityDue(info, today))
                    {
                        // Index 5 is the end-date column.
                        row.Cells[5].Style.ForeColor = Color.Red;
                    }
                }
                HasRentedHouseRemind remind = DataAccess.GetRemind(today);
                _lbRemind.Text = string.Format("要收租 {0} 套，快到租期 {1} 套", remind.ChargeCount, remind.MaturityCount);
            }
            catch (Exception ex)
            {
                // A failure part way through is logged only. The grid keeps the rows added before
                // the error, and the label keeps its old text.
                LogManager.Error("HasRentedHouseListForm.ReBind", ex);
            }
        }

        private void EditSelected()
        {
            if (_grid.SelectedRows.Count == 0)
            {
                return;
            }
            // Only the first selected row is edited, even when several rows are selected.
            HasRentedHouseInfo info = _grid.SelectedRows[0].Tag as HasRentedHouseInfo;
            // The dialog is disposed when it closes. The grid reloads only when the dialog returns
            // OK.
            using (HasRentedHouseInfoForm form = new HasRentedHouseInfoForm(null, info.Id))
            {
                form.Icon = Icon;
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    ReBind();
                }
            }
        }

        /// <summary>
        /// Runs the action for each selected row's contract, skipping rows without one, then
        /// reloads once after all of them. An exception from the action leaves the loop and skips
        /// the reload.
        /// </summary>
        private void ForSelected(Action<HasRentedHouseInfo> action)
        {
            foreach (DataGridViewRow row in _grid.SelectedRows)
            {
                HasRentedHouseInfo info = row.Tag as HasRentedHouseInfo;
                if (info != null)
                {
                    action(info);
                }
            }
            ReBind();
        }
    }
}
