/*
 * Grid that paints a placeholder image in its centre whenever it holds no rows. Setting the image
 * repaints the grid at once.
 */
using System.Drawing;
using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
    /// 房源列表：没有行时在中央画 BgImage。
    /// </summary>
    public class DevDataGridView : DataGridView
    {
        private Image _bgImage;

        public DevDataGridView()
        {
            DoubleBuffered = true;
        }

        /// <summary>
        /// 空列表时居中显示的图片
        /// </summary>
        public Image BgImage
        {
            get { return _bgImage; }
            set { _bgImage = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_bgImage != null && Rows.Count == 0)
            {
                // The image is centred by halving the spare space. For example, a 400-wide grid
                // with a 100-wide image draws it at x 150.
                e.Graphics.DrawImage(_bgImage, (Width - _bgImage.Width) / 2, (Height - _bgImage.Height) / 2, _bgImage.Width, _bgImage.Height);
            }
        }
    }
}
