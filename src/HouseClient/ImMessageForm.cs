/*
 * Window whose panel lists the customer private messages held by ImMessageHelper. Each row keeps
 * its message object, so a double-click can open that message's listing page in the browser.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
    /// 房客帮帮：列出客户发来的私信，双击打开所问的房源页。内容是 Controls[0]（一块面板），放进主窗体的标签页。
    /// </summary>
    public class ImMessageForm : Form
    {
        private readonly DataGridView _grid;

        public ImMessageForm()
        {
            Text = "房客帮帮";
            Panel panel = new Panel { Name = "pnlMain", Dock = DockStyle.Fill, BackColor = Color.White };
            _grid = new DataGridView
            {
                Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                BackgroundColor = Color.White
            };
            foreach (string header in new string[] { "时间", "客户", "房源", "内容" })
            {
                _grid.Columns.Add(header, header);
            }
            // Double-clicks on the header row have RowIndex -1 and are ignored.
            _grid.CellDoubleClick += (s, e) =>
            {
                if (e.RowIndex >= 0)
                {
                    // The Tag holds the message object that Initial put on the row.
                    ImMessageItem item = _grid.Rows[e.RowIndex].Tag as ImMessageItem;
                    if (item != null)
                    {
                        BrowserHelper.SafeOpenURL(item.Url);
                    }
                }
            };
            panel.Controls.Add(_grid);
            Controls.Add(panel);
        }

        /// <summary>
        /// 列出私信；invokeControl 为所在的主窗体
        /// </summary>
        public void Initial(Control invokeControl)
        {
            // The grid is cleared first, so calling Initial again refreshes the list instead of
            // duplicating rows.
            _grid.Rows.Clear();
            foreach (ImMessageItem item in ImMessageHelper.Instance.PostInfos)
            {
                // Shows the receive time to the minute, for example "2020-01-02 13:05".
                int index = _grid.Rows.Add(item.RecvTime.ToString("yyyy-MM-dd HH:mm"), item.UserName, item.Title, item.Message);
                _grid.Rows[index].Tag = item;
            }
        }
    }
}
