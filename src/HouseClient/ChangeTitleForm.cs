using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using HouseClient.CouldAres;
using HouseCommon;

namespace HouseClient
{
    /// <summary>
    /// 批量修改所选房源的标题：逐条改，确定时保存改了的（本地库或网络）。IsChange 表示有改动。
    /// </summary>
    public class ChangeTitleForm : BaseForm
    {
        private readonly DataGridView _grid;
        private readonly List<HouseData> _list = new List<HouseData>();

        /// <summary>是否改了标题</summary>
        public bool IsChange { get; private set; }

        public ChangeTitleForm()
        {
            Text = "修改标题";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(560, 360);
            _grid = new DataGridView
            {
                Location = new Point(12, 12), Size = new Size(536, 300), AllowUserToAddRows = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            _grid.Columns.Add("AreaName", "小区");
            _grid.Columns[0].ReadOnly = true;
            _grid.Columns[0].FillWeight = 30;
            _grid.Columns.Add("Title", "标题");
            Button btnOK = new Button { Text = "确定", Location = new Point(388, 324), Width = 75, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnOK.Click += btnOK_Click;
            Button btnCancel = new Button { Text = "取消", Location = new Point(473, 324), Width = 75, DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Controls.AddRange(new Control[] { _grid, btnOK, btnCancel });
            CancelButton = btnCancel;
        }

        private static bool IsNet
        {
            get { return HouseGlobal.CurrentUser != null && HouseGlobal.CurrentUser.SaveModel == HouseSaveMode.Net; }
        }

        /// <summary>
        /// 要修改的房源（DbId）
        /// </summary>
        public void BindIds(List<int> ids)
        {
            foreach (int id in ids)
            {
                if (IsNet)
                {
                    CouldHelper.GetHouseData(id, data => { if (data != null) AddRow(data); });
                }
                else
                {
                    HouseData data = HouseDbHelper.GetHouseData(id);
                    if (data != null)
                    {
                        AddRow(data);
                    }
                }
            }
        }

        private void AddRow(HouseData data)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<HouseData>(AddRow), data);
                return;
            }
            _list.Add(data);
            int index = _grid.Rows.Add(data.AreaName, data.Title);
            _grid.Rows[index].Tag = data;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            _grid.EndEdit();
            foreach (DataGridViewRow row in _grid.Rows)
            {
                HouseData data = row.Tag as HouseData;
                string title = Convert.ToString(row.Cells[1].Value).Trim();
                if (data == null || title == (data.Title ?? string.Empty))
                {
                    continue;
                }
                if (title.Length == 0)
                {
                    ShowError("标题不能为空", _grid);
                    return;
                }
                data.Title = title;
                if (IsNet)
                {
                    CouldHelper.SaveHouseData(data, (ret, obj) => { });
                }
                else
                {
                    HouseDbHelper.SaveHouseData(data);
                }
                IsChange = true;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
