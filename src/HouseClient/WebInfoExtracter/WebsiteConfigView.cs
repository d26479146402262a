using System.Collections.Generic;
using System.Windows.Forms;
using HouseClient.Common.WebConfig;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 个人房源设置里的一张网站表：每行一个网站，列为 网站、出租、出售、求租、求购、全选、站点标识。
    /// 个人房源采集（SpiderManager）按网站采集住宅，住宅表列出当前城市能采集的网站，其他类型的表为空。
    /// </summary>
    public class WebsiteConfigView
    {
        private const int ColFirstType = 1;
        private const int ColLastType = 4;
        private const int ColAll = 5;
        private const int ColKey = 6;

        private DataGridView _dgv;

        /// <summary>勾选了网站时</summary>
        public event SelectedWebSiteHandler SelectedWebSiteHandler;

        public void Init(HouseDataSubType subType, DataGridView dgv)
        {
            _dgv = dgv;
            _dgv.Rows.Clear();
            _dgv.Columns[ColKey].Visible = false;
            if (subType == HouseDataSubType.House)
            {
                List<string> selected = ExtracterConfig.UserRemindSites;
                foreach (A.Website site in WebsiteConfig.GetCityWebsiteList(PerHouseGlobal.City))
                {
                    bool on = selected.Contains(site.WebsiteKey);
                    _dgv.Rows.Add(site.WebsiteName, on, on, on, on, on, site.WebsiteKey);
                }
            }
            _dgv.CellContentClick += Dgv_CellContentClick;
        }

        private void Dgv_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < ColFirstType || e.ColumnIndex > ColAll)
            {
                return;
            }
            _dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
            DataGridViewRow row = _dgv.Rows[e.RowIndex];
            bool on = IsChecked(row, e.ColumnIndex);
            if (e.ColumnIndex == ColAll)
            {
                for (int i = ColFirstType; i <= ColLastType; i++)
                {
                    row.Cells[i].Value = on;
                }
            }
            else
            {
                bool all = true;
                for (int i = ColFirstType; i <= ColLastType; i++)
                {
                    all &= IsChecked(row, i);
                }
                row.Cells[ColAll].Value = all;
            }
            if (on && SelectedWebSiteHandler != null)
            {
                SelectedWebSiteHandler();
            }
        }

        private static bool IsChecked(DataGridViewRow row, int column)
        {
            return row.Cells[column].Value is bool && (bool)row.Cells[column].Value;
        }

        /// <summary>勾选了（任一种信息的）网站的站点标识</summary>
        public List<string> GetResult()
        {
            List<string> result = new List<string>();
            if (_dgv == null)
            {
                return result;
            }
            foreach (DataGridViewRow row in _dgv.Rows)
            {
                for (int i = ColFirstType; i <= ColLastType; i++)
                {
                    if (IsChecked(row, i))
                    {
                        result.Add((string)row.Cells[ColKey].Value);
                        break;
                    }
                }
            }
            return result;
        }
    }
}
