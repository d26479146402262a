using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
    /// 分隔线：FirstColor 画线，SecondColor 在其下（或右）一像素画第二条，成凹刻效果。
    /// </summary>
    public class Line : Control
    {
        private LineStyle _lineStyle = LineStyle.Horizontal;
        private DashStyle _dashStyle = DashStyle.Solid;
        private Color _firstColor = SystemColors.ControlDark;
        private Color _secondColor = SystemColors.ControlLightLight;

        public Line()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            TabStop = false;
        }

        [DefaultValue(LineStyle.Horizontal)]
        public LineStyle LineStyle
        {
            get { return _lineStyle; }
            set { _lineStyle = value; Invalidate(); }
        }

        [DefaultValue(DashStyle.Solid)]
        public DashStyle DashStyle
        {
            get { return _dashStyle; }
            set { _dashStyle = value; Invalidate(); }
        }

        public Color FirstColor
        {
            get { return _firstColor; }
            set { _firstColor = value; Invalidate(); }
        }

        public Color SecondColor
        {
            get { return _secondColor; }
            set { _secondColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var first = new Pen(_firstColor) { DashStyle = _dashStyle })
            using (var second = new Pen(_secondColor) { DashStyle = _dashStyle })
            {
                if (_lineStyle == LineStyle.Vertical)
                {
                    e.Graphics.DrawLine(first, 0, 0, 0, Height);
                    e.Graphics.DrawLine(second, 1, 0, 1, Height);
                }
                else
                {
                    e.Graphics.DrawLine(first, 0, 0, Width, 0);
                    e.Graphics.DrawLine(second, 0, 1, Width, 1);
                }
            }
        }
    }
}
