/*
 * Fills a DataGridView passed in by the caller with one row per website listed for the current
 * city. A row starts ticked when a saved remind-site entry of the same sub-type parses to its key.
 * The row's select-all box is kept in step with its four type boxes, and ticked rows are turned
 * back into saved entries. Init must run first, because it stores the grid and sub-type that
 * Entry, the click handler and GetResult read. Entries come in through SpiderManager.TryParseSite
 * and go out through Entry, so the two formats have to match.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using HouseClient.Common.WebConfig;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 个人房源设置里一种房源（住宅、商铺、写字楼）的网站表：每行一个当前城市能采集的网站，
    /// 列为 网站、出租、出售、求租、求购、全选、站点标识。勾选的网站记为“站点标识”（住宅）或“站点标识|子类型”
    /// （SpiderManager.TryParseSite 读）。
    /// </summary>
    public class WebsiteConfigView
    {
        /// <summary>
        /// Columns 1 to 4 are the per-type checkboxes, 5 is select-all and 6 is the hidden site
        /// key. This order matches the seven values passed to Rows.Add in Init.
        /// </summary>
        private const int ColFirstType = 1;
        private const int ColLastType = 4;
        private const int ColAll = 5;
        private const int ColKey = 6;

        /// <summary>
        /// Stays null until Init runs. GetResult returns an empty list while it is null.
        /// </summary>
        private DataGridView _dgv;
        private HouseDataSubType _subType;

        /// <summary>勾选了网站时</summary>
        public event SelectedWebSiteHandler SelectedWebSiteHandler;

        /// <summary>
        /// Rebuilds every row from scratch. A saved entry records only the site and sub-type, not
        /// which kinds were chosen. So a saved site is ticked in all four type columns and in
        /// select-all.
        /// </summary>
        public void Init(HouseDataSubType subType, DataGridView dgv)
        {
            _dgv = dgv;
            _subType = subType;
            _dgv.Rows.Clear();
            _dgv.Columns[ColKey].Visible = false;
            // Holds keys of sites saved for this sub-type only. Entries that fail to parse, or
            // that belong to another sub-type, are left out.
            List<string> selected = new List<string>();
            foreach (string entry in ExtracterConfig.UserRemindSites)
            {
                SpiderWebsite site;
                HouseDataSubType type;
                if (SpiderManager.TryParseSite(entry, out site, out type) && type == subType)
                {
                    selected.Add(site.Key);
                }
            }
            foreach (A.Website site in WebsiteConfig.GetCityWebsiteList(PerHouseGlobal.City))
            {
                bool on = selected.Contains(site.WebsiteKey);
                _dgv.Rows.Add(site.WebsiteName, on, on, on, on, on, site.WebsiteKey);
            }
            _dgv.CellContentClick += Dgv_CellContentClick;
        }

        /// <summary>设置中记下的一个网站：住宅为站点标识，其他为“站点标识|子类型”</summary>
        private string Entry(string key)
        {
            // Example: key "abc" gives "abc" for House and "abc|商铺" for Shop. Any other sub-type
            // gets its numeric enum value after the bar.
            switch (_subType)
            {
                case HouseDataSubType.House: return key;
                case HouseDataSubType.Shop: return key + "|商铺";
                case HouseDataSubType.Office: return key + "|写字楼";
                default: return key + "|" + (int)_subType;
            }
        }

        private void Dgv_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header clicks (RowIndex -1) and clicks on the name column and the hidden key
            // column. Only columns 1 to 5 react.
            if (e.RowIndex < 0 || e.ColumnIndex < ColFirstType || e.ColumnIndex > ColAll)
            {
                return;
            }
            // Commits the pending checkbox edit so the cell Value holds the state just clicked.
            // Without it, IsChecked would still read the state from before the click.
            _dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
            DataGridViewRow row = _dgv.Rows[e.RowIndex];
            bool on = IsChecked(row, e.ColumnIndex);
            // Clicking select-all copies its state to all four type boxes. Clicking a type box
            // recomputes select-all as the AND of the four, so ticking three of the four leaves it
            // cleared.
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
            // The listener is told only when a box was turned on, never when one was cleared.
            if (on && SelectedWebSiteHandler != null)
            {
                SelectedWebSiteHandler();
            }
        }

        private static bool IsChecked(DataGridViewRow row, int column)
        {
            // A cell whose Value is null, or is not a bool, counts as unchecked.
            return row.Cells[column].Value is bool && (bool)row.Cells[column].Value;
        }

        /// <summary>勾选了（任一种信息的）网站</summary>
        public List<string> GetResult()
        {
            List<string> result = new List<string>();
            if (_dgv == null)
            {
                return result;
            }
            foreach (DataGridViewRow row in _dgv.Rows)
            {
                // A row adds one entry if any of its four type boxes is ticked. The select-all
                // column is not read, and the entry does not say which kinds were ticked.
                for (int i = ColFirstType; i <= ColLastType; i++)
                {
                    if (IsChecked(row, i))
                    {
                        result.Add(Entry((string)row.Cells[ColKey].Value));
                        break;
                    }
                }
            }
            return result;
        }
    }
}
