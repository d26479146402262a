/*
 * Adds left-button drag handlers to a given control so the user can move it inside its parent.
 * Mouse down records the grab point in the control's own coordinates, mouse move shifts the
 * control by the offset from that point, and mouse up ends the drag. MoveTo clamps each new
 * position to the parent's client area.
 */
using System.Drawing;
using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
    /// 让一个控件可用鼠标在其父控件内拖动（截图框等）。
    /// </summary>
    public class BarcodeControl
    {
        private readonly Control _control;
        private Point _downPoint;
        private bool _dragging;

        public BarcodeControl(Control control)
        {
            _control = control;
            _control.Cursor = Cursors.SizeAll;
            _control.MouseDown += (s, e) =>
            {
                if (e.Button != MouseButtons.Left) return;
                _dragging = true;
                _downPoint = e.Location;
            };
            _control.MouseMove += (s, e) =>
            {
                if (!_dragging) return;
                // Example: Left 50, grabbed at X 10, mouse now at X 25, so the new left is 65.
                MoveTo(_control.Left + e.X - _downPoint.X, _control.Top + e.Y - _downPoint.Y);
            };
            _control.MouseUp += (s, e) => _dragging = false;
        }

        /// <summary>
        /// 移到 (left, top)，限定在父控件的客户区内。
        /// </summary>
        private void MoveTo(int left, int top)
        {
            Control parent = _control.Parent;
            if (parent != null)
            {
                // Example: parent width 300 and control width 100 keep left between 0 and 200. Max
                // is applied last, so a control wider than its parent is pinned to 0.
                left = System.Math.Max(0, System.Math.Min(left, parent.ClientSize.Width - _control.Width));
                top = System.Math.Max(0, System.Math.Min(top, parent.ClientSize.Height - _control.Height));
            }
            _control.Location = new Point(left, top);
        }
    }
}
