/*
 * Shows a message in a modal box with an OK button, an information icon and the caption 提示.
 */
using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
    /// 简单的提示对话框
    /// </summary>
    public static class Dialog
    {
        /// <summary>
        /// 弹出提示信息
        /// </summary>
        public static void ShowTipInfo(string message)
        {
            MessageBox.Show(message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
