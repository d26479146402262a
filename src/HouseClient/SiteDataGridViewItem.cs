/*
 * Two plain holder classes: one groups a grid with a label and a check box, and the other sorts
 * grid rows into three lists plus two single rows.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace HouseClient
{
    public class SiteDataGridViewItem
    {
        public DataGridView Grid;
        public Label Lb;
        public CheckBox CbBox;
    }

    public class SiteGridStatus
    {
        /// <summary>
        /// The 8 is only the starting capacity of each list, not a limit on how many rows it can
        /// hold.
        /// </summary>
        public List<DataGridViewRow> Rows = new List<DataGridViewRow>(8);
        public DataGridViewRow LoginErrorRow;
        public DataGridViewRow InputImageCodeRow;
        public List<DataGridViewRow> RefreshRows = new List<DataGridViewRow>(8);
        public List<DataGridViewRow> DeleteRows = new List<DataGridViewRow>(8);
    }
}
