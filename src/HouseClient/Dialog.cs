using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
<<<<<<< HEAD
    /// 提示对话框
=======
    /// 简单的提示对话框
>>>>>>> main
    /// </summary>
    public static class Dialog
    {
        /// <summary>
<<<<<<< HEAD
        /// 显示一条提示信息
=======
        /// 弹出提示信息
>>>>>>> main
        /// </summary>
        public static void ShowTipInfo(string message)
        {
            MessageBox.Show(message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
