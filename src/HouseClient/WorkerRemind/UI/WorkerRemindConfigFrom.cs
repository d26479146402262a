/*
 * Builds a reminder editor in code. A strip at the top holds type, customer, phone, content and
 * time inputs plus add, done and delete buttons, above a read-only grid of stored reminders. All
 * reads and writes go through WorkerRemindManager. Each change ends in ReBind, which reloads the
 * grid from storage and puts each task object into its row's Tag so the done and delete buttons
 * can act on the selected rows. The grid also reloads whenever MainPanel becomes visible, so it
 * refreshes on show even when MainPanel is hosted elsewhere.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HouseClient.WorkerRemind.UI
{
    /// <summary>
    /// “我的工作提醒”：记下何时联系求租客户、跟进出售客户，标记办完或删除。内容在 MainPanel 上，放进主窗体的标签页。
    /// </summary>
    public class WorkerRemindConfigFrom : BaseForm
    {
        private readonly DataGridView _grid;
        private readonly ComboBox _cbType;
        private readonly TextBox _txtCustomer;
        private readonly TextBox _txtTel;
        private readonly TextBox _txtContent;
        private readonly DateTimePicker _dtTime;
        private readonly CheckBox _cbShowDone;

        /// <summary>窗体的全部内容</summary>
        public Panel MainPanel { get; private set; }

        public WorkerRemindConfigFrom()
        {
            Text = "我的工作提醒";
            Size = new Size(800, 500);
            MainPanel = new Panel { Name = "pnlMain", Dock = DockStyle.Fill, BackColor = Color.White };

            FlowLayoutPanel top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 64, Padding = new Padding(4) };
            _cbType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 110 };
            // The item order must match WorkerRemindType, because btnAdd_Click casts SelectedIndex
            // straight to the enum. Index 0 becomes Contact and index 1 becomes FollowUp.
            _cbType.Items.AddRange(new object[] { "联系求租客户", "跟进出售客户" });
            _cbType.SelectedIndex = 0;
            _txtCustomer = new TextBox { Width = 80 };
            _txtTel = new TextBox { Width = 100 };
            _txtContent = new TextBox { Width = 200 };
            _dtTime = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy-MM-dd HH:mm", Width = 130 };
            Button btnAdd = new Button { Text = "添加", Width = 60 };
            btnAdd.Click += btnAdd_Click;
            Button btnDone = new Button { Text = "已办", Width = 60 };
            // Each selected task is marked done and saved under its existing Id, which updates its
            // row instead of inserting a new one.
            btnDone.Click += (s, e) => ForSelected(task => { task.IsDone = true; WorkerRemindManager.Save(task); });
            Button btnDelete = new Button { Text = "删除", Width = 60 };
            btnDelete.Click += (s, e) =>
            {
                // Nothing is asked when no row is selected. Deletion goes ahead only on a Yes
                // answer.
                if (_grid.SelectedRows.Count > 0 && ShowConfirm("您确认删除选择的提醒？") == DialogResult.Yes)
                {
                    ForSelected(task => WorkerRemindManager.Delete(task.Id));
                }
            };
            _cbShowDone = new CheckBox { Text = "显示已办", AutoSize = true };
            // Reloads the grid with or without finished tasks, following the box.
            _cbShowDone.CheckedChanged += (s, e) => ReBind();
            top.Controls.AddRange(new Control[] {
                new Label { Text = "类型", AutoSize = true, Margin = new Padding(3, 7, 0, 0) }, _cbType,
                new Label { Text = "客户", AutoSize = true, Margin = new Padding(3, 7, 0, 0) }, _txtCustomer,
                new Label { Text = "电话", AutoSize = true, Margin = new Padding(3, 7, 0, 0) }, _txtTel,
                new Label { Text = "内容", AutoSize = true, Margin = new Padding(3, 7, 0, 0) }, _txtContent,
                new Label { Text = "提醒时间", AutoSize = true, Margin = new Padding(3, 7, 0, 0) }, _dtTime,
                btnAdd, btnDone, btnDelete, _cbShowDone });

            _grid = new DataGridView
            {
                Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BackgroundColor = Color.White
            };
            foreach (string header in new string[] { "类型", "客户", "电话", "内容", "提醒时间", "状态" })
            {
                _grid.Columns.Add(header, header);
            }
            // The grid is added before the top strip. Docking lays out the control added last
            // first, so the strip takes the top edge and the grid fills the rest.
            MainPanel.Controls.Add(_grid);
            MainPanel.Controls.Add(top);
            // Reloads each time the panel is shown.
            MainPanel.VisibleChanged += (s, e) => { if (MainPanel.Visible) ReBind(); };
            Controls.Add(MainPanel);
        }

        /// <summary>
        /// 重新读取提醒列表
        /// </summary>
        public void ReBind()
        {
            // A failure while loading is logged, not thrown, and the grid keeps whatever rows were
            // added before it.
            try
            {
                _grid.Rows.Clear();
                // One value of now serves every row, so the status text and the red colour agree.
                // Example: a task due at 09:00, viewed at 09:30, shows 到时 in red. A task due at
                // 10:00 shows 未到 in the default colour.
                DateTime now = DateTime.Now;
                foreach (WorkerRemindTask task in WorkerRemindManager.GetList(_cbShowDone.Checked))
                {
                    int index = _grid.Rows.Add(task.RemindType == WorkerRemindType.Contact ? "联系求租客户" : "跟进出售客户",
                        task.Customer, task.Tel, task.Content, task.RemindTime.ToString("yyyy-MM-dd HH:mm"),
                        task.IsDone ? "已办" : (task.RemindTime <= now ? "到时" : "未到"));
                    // The Tag carries the task so ForSelected can reach its Id without parsing the
                    // cell text.
                    _grid.Rows[index].Tag = task;
                    if (!task.IsDone && task.RemindTime <= now)
                    {
                        _grid.Rows[index].DefaultCellStyle.ForeColor = Color.Red;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error("WorkerRemindConfigFrom.ReBind", ex);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // At least one of customer or phone must be non-blank after trimming. Content may be
            // empty.
            if (string.IsNullOrEmpty(_txtCustomer.Text.Trim()) && string.IsNullOrEmpty(_txtTel.Text.Trim()))
            {
                ShowError("请输入客户或电话", _txtCustomer);
                return;
            }
            WorkerRemindTask task = new WorkerRemindTask();
            task.RemindType = (WorkerRemindType)_cbType.SelectedIndex;
            task.Customer = _txtCustomer.Text.Trim();
            task.Tel = _txtTel.Text.Trim();
            task.Content = _txtContent.Text.Trim();
            // The picker shows only minutes, but its full Value is stored, including any seconds
            // it holds.
            task.RemindTime = _dtTime.Value;
            // A new task has Id 0, so Save inserts it and writes the new key back.
            WorkerRemindManager.Save(task);
            // Type and time are not reset, which leaves them ready for the next reminder.
            _txtCustomer.Text = _txtTel.Text = _txtContent.Text = string.Empty;
            ReBind();
        }

        /// <summary>
        /// Rows with no task in Tag are skipped. The grid reloads once after all selected rows are
        /// handled, which also removes deleted rows.
        /// </summary>
        private void ForSelected(Action<WorkerRemindTask> action)
        {
            foreach (DataGridViewRow row in _grid.SelectedRows)
            {
                WorkerRemindTask task = row.Tag as WorkerRemindTask;
                if (task != null)
                {
                    action(task);
                }
            }
            ReBind();
        }
    }
}
