/*
 * User control that draws its own text. Font, ForeColor and Text are overridden to use private
 * fields instead of the base control's values. Setting Font or Text resizes the control to the
 * measured string, and OnPaint draws that string at the top-left with ClearType grid fitting.
 * Nothing is drawn until a font is assigned, and the color starts as yellow.
 */
namespace HouseClientUIControls
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;


    public class HouseLabel : UserControl
    {     
        private System.ComponentModel.IContainer components = null;

        //文本显示字体
        private Font _font = null;

        //文本显示字符
        private string _text = null;

        //文本显示的前景色
        private Color _color;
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
			// HouseLabel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "HouseLabel";
			this.Size = new System.Drawing.Size(398, 69);
			this.ResumeLayout(false);

        }

        #endregion
     
        public HouseLabel()
        {
            InitializeComponent();
            _color = Color.Yellow;
        }
    
        public override Font Font
        {
            // Returns null until a font is set; the base control's font is never consulted.
            get { return _font; }

            set
            {
                _font = value;
                ReSize();
                this.Refresh();
            }
        }
      
        public override Color ForeColor
        {
            get { return _color; }
            set { _color = value; this.Refresh(); }
        }
       
        public override string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                ReSize();
                this.Refresh();
            }
        }

        private void ReSize()
        {
            if (_font != null)
            {
                // Reading Handle creates the window handle if it does not exist yet. Measured
                // sizes are truncated, e.g. 57.6 x 12.9 becomes 57 x 12.
                using (Graphics g = Graphics.FromHwnd(this.Handle))
                {
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    SizeF sf = g.MeasureString(_text, _font);
                    this.Size = new Size((int)sf.Width, (int)sf.Height);
                }
            }
        }
      
        protected override void OnPaint(PaintEventArgs e)
        {
            // base.OnPaint is not called, so Paint event handlers attached to this control do not
            // run.
            if (_font == null)
                return;
            SolidBrush sb = new SolidBrush(_color);
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            e.Graphics.DrawString(_text, _font, sb , new PointF(0, 0));
        }
    }
}
