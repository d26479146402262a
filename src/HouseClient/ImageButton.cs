/*
 * Flat Windows Forms button that paints every state itself. OnPaint clears to BackColor, then adds
 * a vertical gradient for the checked, pressed or hovered state, the centered image (a grayscale
 * copy when disabled, the hover image while hovered), an optional 16-pixel color square and a
 * one-pixel border. The mouse overrides only set the _isHover and _isMouseDown flags and call
 * Refresh, so each visual change goes through OnPaint. EnableChecked governs both the Checked
 * setter and the pressed look.
 */
namespace HouseClient
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using HouseClientUIControls;
    using System.Drawing.Drawing2D;
    
    
    /// <summary>
    /// 鼠标经过发生变化的按键
    /// </summary>
    public class ImageButton : Button
    {
       
		
        /// <summary>
        /// When false, Checked is forced to false, and a mouse-down paints neither the pressed
        /// gradient nor the border.
        /// </summary>
        private bool _enableChecked = true;
        /// <summary>
        /// Set in OnMouseHover rather than on mouse enter, so the hover look appears only after the
        /// system hover delay; OnMouseLeave clears it.
        /// </summary>
        private bool _isHover = false;
        private bool _isMouseDown = false;
        private string _txt = string.Empty;
        /// <summary>
        /// Read only while the button is disabled: true makes OnPaint draw a grayscale copy of
        /// Image made by SetPictureGray.
        /// </summary>
        private bool _isGray = true;

        /// <summary>
        /// 是否灰色
        /// </summary>
        public bool IsGray
        {
            get { return _isGray; }
            set { _isGray = value; }
        }

        /// <summary>
        /// Drawn instead of Image while the button is hovered and not pressed; when set, it also
        /// suppresses the hover gradient.
        /// </summary>
        private Image _hoverBackgroundImage = null;
        private bool _isCheck = false;
        /// <summary>
        /// Light and dark ends of the gradient shared by the hover and checked fills; the brush
        /// angle of 90 runs it from top to bottom.
        /// </summary>
        private Color _hoverLightColor = Color.FromArgb(255, 255, 220);
        private Color _hoverDarkColor = Color.FromArgb(247, 193, 94);

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
			this.SuspendLayout();
			// 
			// ImageButton
			// 
			this.Name = "ImageButton";

        }

        #endregion

        public ImageButton()
        {
            InitializeComponent();
            // A flat style with zero border size keeps the base Button from drawing its own frame,
            // so OnPaint draws the outline.
            this.FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 0;
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            base.OnMouseDown(mevent);
            _isMouseDown = true;
            this.Refresh();
        }


        /// <summary>
        /// Sets Image and the hover image and subscribes clickEvent. Each call adds clickEvent to
        /// Click again, so calling twice with the same handler runs it twice per click.
        /// </summary>
        public void SetProperty(string txt, Image img, Image hoverImg, EventHandler clickEvent)
        {
            _txt = txt;
            this.Image = img;
            _hoverBackgroundImage = hoverImg;
            this.Click += clickEvent;
        }

        public bool EnableChecked
        {
            get { return _enableChecked; }
            set { _enableChecked = value; }
        }

        public bool Checked
        {
            get
            {
                return _isCheck;
            }
            set
            {
                // With EnableChecked false, any assigned value is stored as false. The control
                // repaints even when the value is unchanged.
                if (_enableChecked)
                {
                    if (_isCheck != value)
                        _isCheck = value;
                }
                else
                    _isCheck = false;
                this.Refresh();
            }
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            _isMouseDown = false;
            this.Refresh();
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            if (!this._isHover)
            {
                this._isHover = true;
                this.Refresh();
                // The tooltip shows Text 20 pixels above the top-left corner; any exception from
                // Show is ignored.
                if (!string.IsNullOrEmpty(this.Text))
                {
                    try
                    {
                        _tooltip.Show(this.Text, this, 0, -20);
                    }
                    catch
                    {
                    }
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (this._isHover)
            {
                this._isHover = false;
                this.Refresh();
                try
                {
                    _tooltip.Hide(this);
                }
                catch 
                {
                }
            }
        }

        private ToolTip _tooltip = new ToolTip();

        /// <summary>
        /// Color.Empty, the default, means no square; any other color is painted as a centered
        /// 16x16 square over the image.
        /// </summary>
        private Color _color= Color.Empty;
        public Color ImageColor
        {
            get { return _color; }
            set
            {
                _color = value;
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            // Clearing after base.OnPaint discards whatever the base Button drew, so only the
            // layers painted below remain.
            pevent.Graphics.Clear(this.BackColor);
            // A checked button always gets the hover gradient. Otherwise a press (with
            // EnableChecked) takes precedence over hover, and hover fills only when no hover image
            // is set.
            if (!_isCheck)
            {
                if (_isMouseDown && _enableChecked)
                {

                    LinearGradientBrush lgb = new LinearGradientBrush(pevent.ClipRectangle, Color.FromArgb(255, 153, 63), Color.FromArgb(255, 184, 94), 90);
                    pevent.Graphics.FillRectangle(lgb, pevent.ClipRectangle);
                }
                else
                {
                    if (_isHover)
                    {
                        if (_hoverBackgroundImage == null)
                        {
                            LinearGradientBrush lgb = new LinearGradientBrush(
                                pevent.ClipRectangle,
                                   _hoverLightColor,
                                     _hoverDarkColor, 90);
                            
                            pevent.Graphics.FillRectangle(lgb, pevent.ClipRectangle);
                        }
                    }
                }
            }
            else
            {
                LinearGradientBrush lgb = new LinearGradientBrush(pevent.ClipRectangle,
                 _hoverLightColor,
                    _hoverDarkColor, 90);
                pevent.Graphics.FillRectangle(lgb, pevent.ClipRectangle);
            }

            if (this.Image != null)
            {
                Bitmap img = null;
                // Disabled with IsGray gives the grayscale copy; otherwise hovered, not pressed
                // and with a hover image gives that image; otherwise a copy of Image. Each is a
                // new Bitmap, disposed after drawing.
                if (!this.Enabled && _isGray)
                {
                    img = SetPictureGray(this.Image);
                }
                else
                {
                    if (!_isMouseDown && this._isHover && _hoverBackgroundImage != null)
                    {
                        img = new Bitmap(_hoverBackgroundImage);
                    }
                    else
                    {
                        img = new Bitmap(this.Image);
                    }
                }
                // Centering uses Image's size even when the hover image is drawn, so only a region
                // of that size from the hover image's top-left is used. Example: a 20x20 button
                // with a 16x16 image gives (20-16)>>1 = 2, so the rectangle is (2, 2, 16, 16).
                Rectangle imageRect = new Rectangle((this.Width - this.Image.Width) >> 1,
                (this.Height - this.Image.Height) >> 1,
                this.Image.Width,
                this.Image.Height);

                pevent.Graphics.DrawImage(img, imageRect, 0, 0, this.Image.Width, this.Image.Height, GraphicsUnit.Pixel);
                img.Dispose();
            }

            if (_color != System.Drawing.Color.Empty)
            {
                int w = 16;
                Rectangle imageRect = new Rectangle((this.Width - w) >> 1, (this.Height - w) >> 1, w, w);
                SolidBrush b = new SolidBrush(_color);
                pevent.Graphics.FillRectangle(b, imageRect);
            }

            // && binds tighter than ||, so the border appears when pressed with EnableChecked,
            // when hovered, or when checked. Subtracting 1 from width and height keeps the
            // one-pixel outline inside the clip rectangle.
            if (_isMouseDown && _enableChecked || _isHover || _isCheck)
            {
                pevent.Graphics.DrawRectangle(new Pen(Color.FromArgb(251, 140, 60)), new Rectangle(0, 0, pevent.ClipRectangle.Width - 1, pevent.ClipRectangle.Height - 1));
            }
        }

        //手动调整实现置灰的效果
        public static Bitmap SetPictureGray(Image img)
        {
            // Works on a copy, so the input image is not changed. Each pixel with nonzero alpha
            // becomes the integer mean of R, G and B at full alpha; for example (90, 120, 31) sums
            // to 241, and 241 / 3 truncates to 80. Fully transparent pixels are left as they are.
            Bitmap result = new Bitmap(img);
            for (int i = 0; i < result.Width; i++)
            {
                for (int j = 0; j < result.Height; j++)
                {
                    Color temp = result.GetPixel(i, j);
                    int temp_rgb = (temp.R + temp.G + temp.B) / 3;
                    if (temp.A > 0)
                    {
                        result.SetPixel(i, j, Color.FromArgb(temp_rgb, temp_rgb, temp_rgb));
                    }
                }
            }
            return result;
        }
    }
}
