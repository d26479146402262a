/*
 * A base form that gives subclasses common error, info and confirm dialogs and one balloon
 * tooltip. The tooltip is created on first use and disposed with the form. CurrentPage and
 * CurrentTab record where the form's content sits when it is hosted in a tab; they are hidden from
 * the designer and not serialized.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
    /// 窗体基类：统一的出错、提示、确认对话，以及作为主窗体标签页内容时所在的页和标签控件。
    /// </summary>
    public class BaseForm : Form
    {
        private ToolTip _errorTip;

        /// <summary>
        /// 窗体内容嵌入主窗体时所在的标签页
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TabPage CurrentPage { get; set; }

        /// <summary>
        /// 窗体内容嵌入主窗体时所在的标签控件
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TabControl CurrentTab { get; set; }

        /// <summary>
        /// 在出错的控件旁显示提示气泡，并把焦点移到该控件。
        /// </summary>
        public void ShowError(string message, Control control)
        {
            // Without a control the balloon has nothing to anchor to, so the message falls back to
            // a modal dialog.
            if (control == null)
            {
                ShowErrorEx(message, null);
                return;
            }
            // One ToolTip is reused for every call and released in Dispose.
            if (_errorTip == null)
            {
                _errorTip = new ToolTip { IsBalloon = true, ToolTipIcon = ToolTipIcon.Warning, ToolTipTitle = "提示" };
            }
            control.Focus();
            // Anchored at the bottom centre of the control; for a 120×24 box that is (60, 24). It
            // hides after 3000 ms.
            _errorTip.Show(message, control, control.Width / 2, control.Height, 3000);
        }

        /// <summary>
        /// 弹出出错对话框，关闭后把焦点移到出错的控件。
        /// </summary>
        public void ShowErrorEx(string message, Control control)
        {
            // Passing this as the owner makes the dialog modal to this form; focus is restored
            // afterwards because the dialog took it.
            MessageBox.Show(this, message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // A hidden or disabled control cannot take focus, so it is skipped.
            if (control != null && control.CanFocus)
            {
                control.Focus();
            }
        }

        /// <summary>
        /// 弹出提示对话框
        /// </summary>
        public void ShowInfo(string message)
        {
            MessageBox.Show(this, message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// 弹出是/否确认对话框
        /// </summary>
        public static DialogResult ShowConfirm(string message)
        {
            // Static and ownerless, so it can be called without a form instance.
            return MessageBox.Show(message, "确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        protected override void Dispose(bool disposing)
        {
            // The tooltip is managed, so it is released only on an explicit dispose; it is nulled
            // so a later call to ShowError creates a new one.
            if (disposing && _errorTip != null)
            {
                _errorTip.Dispose();
                _errorTip = null;
            }
            base.Dispose(disposing);
        }
    }
}
