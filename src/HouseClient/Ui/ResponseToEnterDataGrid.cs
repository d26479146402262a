/*
 * DataGridView that intercepts Enter before the grid handles it, calls EnterPressed if set, and
 * returns true so the grid's default Enter handling is skipped.
 */
using System.Windows.Forms;

namespace HouseClient.Ui
{
    public class ResponseToEnterDataGrid : DataGridView
    {
        public KeyEventHandler EnterPressed;
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Enter)
            {
                if (EnterPressed != null)
                    EnterPressed(this, new KeyEventArgs(keyData));
                return true;
            }
            else
                return base.ProcessCmdKey(ref msg, keyData);

        }

    }
}
