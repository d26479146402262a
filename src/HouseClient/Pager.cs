/*
 * Paging bar control. SetPager takes the page and record totals, normalizes the current page,
 * fills the labels, shows or hides the navigation panel and resizes the control. The first,
 * previous, next and last buttons change _pageIndex and write it into txtPageIndex; that box's
 * TextChanged handler clamps the value and calls ReSetPagesStatus, which enables the buttons and
 * raises PageIndexChanged. _isChange lets SetPager refresh all of this without raising the event,
 * and tbPage is a separate jump-to-page box.
 */
namespace HouseClient
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	public class Pager : UserControl
	{
		private EventHandler _pageIndexChanged;
		private int _pageIndex;
		private int _totalPage;
		private int _totalRecord;
		/// <summary>
		/// One-shot suppression flag. SetPager sets it false so that neither
		/// txtPageIndex_TextChanged nor ReSetPagesStatus raises PageIndexChanged, and
		/// ReSetPagesStatus sets it back to true when it finishes.
		/// </summary>
		private bool _isChange = true;
		private Label lblSp;
		private Label lbTotalPage;
		private ImageButton ibFirst;
		private ImageButton ibForward;
		private ImageButton ibNext;
		private ImageButton ibLast;
		private TextBox txtPageIndex;
		private Panel pnlNav;
		private Label lblTotolRecord;
		private Label label2;
		private TextBox tbPage;
		private Label label1;
		private bool autoHideNav;


		/// <summary>
		/// Cleared while tbPage_TextChanged writes the clamped page back into tbPage, so that write
		/// does not re-enter the handler.
		/// </summary>
		private bool isChangeText = true;
		private System.ComponentModel.IContainer components = null;

		public Pager()
		{
			this.InitializeComponent();
			_totalPage = 0;
			_pageIndex = 1;
			AutoHideNav = true;
		}

		public bool AutoHideNav
		{
			get{return autoHideNav;}
			set{autoHideNav = value;}
		}
		public void SetBackColor(int color)
		{
			// Unpacks a 0xRRGGBB integer into an opaque color; for example 0x336699 gives red 51,
			// green 102 and blue 153.
			this.BackColor = Color.FromArgb(255,(color & 0xFF0000) >> 16,(color  &  0xFF00 ) >> 8,color  &  0xFF);
			pnlNav.BackColor = this.BackColor;
			txtPageIndex.BackColor = this.BackColor;
		}

		/// <summary>
		/// 用于当前页发生改变时的事件
		/// </summary>
		public event EventHandler PageIndexChanged
		{
			add
			{
				_pageIndexChanged += value;
			}
			remove
			{
				_pageIndexChanged -= value;
			}
		}

		/// <summary>
		/// 返回或设置当前的页码数
		/// </summary>
		public int PageIndex
		{
			get
			{
				return _pageIndex;
			}
			set
			{
				// Assigns only the field; the text box and buttons are not updated and no event
				// fires until SetPager or a navigation action runs.
				_pageIndex = value;
			}
		}

		/// <summary>
		/// 只读属性，返回总页码数
		/// </summary>
		public int TotalPage
		{
			get
			{
				return _totalPage;
			}
		}

		public void SetPager(int totalPage,int totalRecord)
		{
			SetPager(totalPage, totalRecord,string.Empty);
		}

		/// <summary>
		/// 用于设置当前页，总页数，总记录数
		/// </summary>
		/// <param name="totalPage">总页数</param>
		/// <param name="totalRecord">总记录数</param>
		/// <param name="txt">附加在记录数后的文字</param>
		public void SetPager(int totalPage, int totalRecord,string txt)
		{
			
			_isChange = false;
			_totalPage = totalPage;
			_totalRecord = totalRecord;

			// Fewer than one page sets both the total and the index to 0; otherwise an index of 0
			// becomes 1.
			if(totalPage < 1)
			{
				_totalPage = 0;
				_pageIndex = 0;
			}
			else
			{
				if(_pageIndex == 0)
				{
					_pageIndex = 1;
				}
			}

			//设置总页数
			lbTotalPage.Text = totalPage.ToString();

			//设置总记录数
			lblTotolRecord.Text = "共" + totalRecord.ToString() + "条记录"+txt;

			//设置当前页
			txtPageIndex.Text = _pageIndex.ToString();

			// With AutoHideNav on, one page or none hides the navigation panel and moves the
			// record label to the left edge. The width is the label's right edge plus 110, e.g.
			// 258 + 59 + 110 = 427 with the panel shown and a 59-pixel label.
			if(totalPage<= 1 && AutoHideNav)
			{
				pnlNav.Visible = false;
                lblTotolRecord.Left = 0; 
			}
			else
			{
				pnlNav.Visible = true;
                lblTotolRecord.Left = 258; 
			}
           
            this.Width = lblTotolRecord.Left + lblTotolRecord.Width + 110;

				
			//设置按钮的状态
			ReSetPagesStatus();
			
		}


		

		private void txtPageIndex_TextChanged(object sender, EventArgs e)
		{
		   if(_isChange == true)
			{
				int ok = 1;
				// A failed parse leaves ok at 0, so empty or invalid text becomes page 1; values
				// above _totalPage are capped, e.g. "9" with 5 pages gives 5. The box's text is
				// not rewritten to the clamped value.
				int.TryParse(txtPageIndex.Text.Trim(),out ok);
				if(ok < 1)
				{
					ok = 1;
				}
				else if(ok > _totalPage)
				{
					ok = _totalPage;
				}
               
				_pageIndex = ok;

                
				//设置PageIndex
				ReSetPagesStatus();
			}
		}

		private void ReSetPagesStatus()
		{
			bool tf = false;
			// Next and last are enabled only below the last page, and first and previous only
			// above page 1; with a single page all four are disabled.
			if(_pageIndex < _totalPage)
			{
				tf = true;
			}

			
			ibLast.Enabled = tf;
			ibNext.Enabled = tf;

			tf = false;
			if(_pageIndex > 1)
			{
				tf = true;
			}

			
			ibForward.Enabled = tf;
			ibFirst.Enabled = tf;

		   

			// The event is raised with null EventArgs.
			if(_isChange == true && _pageIndexChanged != null)
			{
				_pageIndexChanged(this,null);
			}

			_isChange = true;

		}

		private void pbFirst_Click(object sender, EventArgs e)
		{
			if(_pageIndex != 1)
			{
				_pageIndex = 1;
				// Writing the text triggers txtPageIndex_TextChanged, which refreshes the buttons
				// and raises PageIndexChanged; the navigation handlers below work the same way.
				txtPageIndex.Text = _pageIndex.ToString();
			}
		}

		private void pbForward_Click(object sender, EventArgs e)
		{
			if(_pageIndex > 1)
			{
				_pageIndex--;
				txtPageIndex.Text = _pageIndex.ToString();
			}
		}

		private void pbNext_Click(object sender, EventArgs e)
		{
			if(_pageIndex < _totalPage)
			{
				_pageIndex++;
				txtPageIndex.Text = _pageIndex.ToString();
			}
		}

		private void pbLast_Click(object sender, EventArgs e)
		{
			if(_pageIndex != _totalPage)
			{
				_pageIndex = _totalPage;
				txtPageIndex.Text = _pageIndex.ToString();
			}
		}

		private void txtPageIndex_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Only characters between '/' and ':' (the digits 0 to 9) and backspace (8) pass; any
			// other key press is marked handled and dropped.
			if((e.KeyChar >'/' && e.KeyChar < ':') || e.KeyChar == (char)8)
			{
			   
			  
			}
			else
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Delete is applied on key up, so the text box's own handling on key down is suppressed.
		/// </summary>
		private void txtPageIndex_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete)
			{
				e.Handled = true;
			}
		}

		private void txtPageIndex_KeyUp(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete)
			{
				// Removes the selection, or else the single character after the caret, then
				// restores the caret position; assigning Text runs txtPageIndex_TextChanged again.
				if(txtPageIndex.SelectionStart < txtPageIndex.Text.Length)
				{
					int selectStart = txtPageIndex.SelectionStart;
					if(txtPageIndex.SelectedText.Length >0)
					{
						txtPageIndex.Text = txtPageIndex.Text.Remove(txtPageIndex.SelectionStart, txtPageIndex.SelectionLength);
						txtPageIndex.SelectionStart =selectStart;
					}
					else
					{
						if(selectStart < txtPageIndex.Text.Length)
						{
							txtPageIndex.Text = txtPageIndex.Text.Remove(selectStart, 1);
							txtPageIndex.SelectionStart =selectStart;
						}
					}

				}
			}
		}

		 private void tbPage_TextChanged(object sender, System.EventArgs e)
		{

            if (isChangeText)
            {
                int page = 0;
                // Negative numbers clamp to 1 and values above _totalPage clamp to _totalPage;
                // with 4 pages, "7" is rewritten to "4". Text that does not parse, such as "-", is
                // cleared.
                if (int.TryParse(tbPage.Text, out page))
                {
                    if (page < 1)
                    {
                        page = 1;
                    }
                    else if (page > _totalPage)
                    {
                        page = _totalPage;
                    }

                    // Only a real page change refreshes the buttons and can raise
                    // PageIndexChanged.
                    if (_pageIndex != page)
                    {
                        isChangeText = false;
                        _pageIndex = page;
                        tbPage.Text = page.ToString();
                        ReSetPagesStatus();
                        isChangeText = true;
                    }
                }
                else
                {
                  
                    tbPage.Clear();
                }

                
            }

            
		}


		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region 组件设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Pager));
            lblSp = new System.Windows.Forms.Label();
            lbTotalPage = new System.Windows.Forms.Label();
            txtPageIndex = new System.Windows.Forms.TextBox();
            pnlNav = new System.Windows.Forms.Panel();
            lblTotolRecord = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            tbPage = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            ibForward = new ImageButton();
            ibFirst = new ImageButton();
            ibLast = new ImageButton();
            ibNext = new ImageButton();
            pnlNav.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSp
            // 
            lblSp.AutoSize = true;
            lblSp.Location = new System.Drawing.Point(68, 8);
            lblSp.Name = "lblSp";
            lblSp.Size = new System.Drawing.Size(11, 12);
            lblSp.TabIndex = 3;
            lblSp.Text = "/";
            // 
            // lbTotalPage
            // 
            lbTotalPage.AutoSize = true;
            lbTotalPage.Location = new System.Drawing.Point(75, 7);
            lbTotalPage.Name = "lbTotalPage";
            lbTotalPage.Size = new System.Drawing.Size(11, 12);
            lbTotalPage.TabIndex = 4;
            lbTotalPage.Text = "0";
            // 
            // txtPageIndex
            // 
            txtPageIndex.BackColor = System.Drawing.Color.LightGray;
            txtPageIndex.BorderStyle = System.Windows.Forms.BorderStyle.None;
            txtPageIndex.Location = new System.Drawing.Point(44, 7);
            txtPageIndex.Name = "txtPageIndex";
            txtPageIndex.Size = new System.Drawing.Size(26, 14);
            txtPageIndex.TabIndex = 1;
            txtPageIndex.Text = "0";
            txtPageIndex.TextAlign = HorizontalAlignment.Right;
            txtPageIndex.TextChanged += new System.EventHandler(txtPageIndex_TextChanged);
            txtPageIndex.KeyPress += new System.Windows.Forms.KeyPressEventHandler(txtPageIndex_KeyPress);
            txtPageIndex.KeyDown += new System.Windows.Forms.KeyEventHandler(txtPageIndex_KeyDown);
            txtPageIndex.KeyUp += new System.Windows.Forms.KeyEventHandler(txtPageIndex_KeyUp);
            // 
            // pnlNav
            // 
            pnlNav.BackColor = System.Drawing.Color.LightGray;
            pnlNav.Controls.Add(label2);
            pnlNav.Controls.Add(tbPage);
            pnlNav.Controls.Add(label1);
            pnlNav.Controls.Add(lbTotalPage);
            pnlNav.Controls.Add(ibForward);
            pnlNav.Controls.Add(txtPageIndex);
            pnlNav.Controls.Add(ibFirst);
            pnlNav.Controls.Add(ibLast);
            pnlNav.Controls.Add(ibNext);
            pnlNav.Controls.Add(lblSp);
            pnlNav.Dock = System.Windows.Forms.DockStyle.Left;
            pnlNav.Location = new System.Drawing.Point(0, 0);
            pnlNav.Name = "pnlNav";
            pnlNav.Size = new System.Drawing.Size(260, 26);
            pnlNav.TabIndex = 20;
            // 
            // lblTotolRecord
            // 
            lblTotolRecord.AutoSize = true;
            lblTotolRecord.BackColor = System.Drawing.Color.Transparent;
            lblTotolRecord.Location = new System.Drawing.Point(268, 7);
            lblTotolRecord.Name = "lblTotolRecord";
            lblTotolRecord.Size = new System.Drawing.Size(59, 12);
            lblTotolRecord.TabIndex = 19;
            lblTotolRecord.Text = "共0条记录";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(237, 7);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(17, 12);
            label2.TabIndex = 26;
            label2.Text = "页";
            // 
            // tbPage
            // 
            tbPage.Location = new System.Drawing.Point(200, 2);
            tbPage.Name = "tbPage";
            tbPage.Size = new System.Drawing.Size(34, 21);
            tbPage.TabIndex = 24;
            tbPage.TextChanged += new System.EventHandler(tbPage_TextChanged);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(151, 7);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(53, 12);
            label1.TabIndex = 25;
            label1.Text = "跳转到：";
            // 
            // ibForward
            // 
            ibForward.Checked = false;
            ibForward.EnableChecked = true;
            ibForward.Enabled = false;
            ibForward.FlatAppearance.BorderSize = 0;
            ibForward.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ibForward.Image = ((Image)(resources.GetObject("ibForward.Image")));
            ibForward.IsGray = true;
            ibForward.Location = new System.Drawing.Point(21, 3);
            ibForward.Name = "ibForward";
            ibForward.Size = new System.Drawing.Size(20, 20);
            ibForward.TabIndex = 14;
            ibForward.UseVisualStyleBackColor = true;
            ibForward.Click += new System.EventHandler(pbForward_Click);
            // 
            // ibFirst
            // 
            ibFirst.Checked = false;
            ibFirst.EnableChecked = true;
            ibFirst.FlatAppearance.BorderSize = 0;
            ibFirst.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ibFirst.Image = ((Image)(resources.GetObject("ibFirst.Image")));
            ibFirst.IsGray = true;
            ibFirst.Location = new System.Drawing.Point(1, 3);
            ibFirst.Name = "ibFirst";
            ibFirst.Size = new System.Drawing.Size(20, 20);
            ibFirst.TabIndex = 13;
            ibFirst.UseVisualStyleBackColor = true;
            ibFirst.Click += new System.EventHandler(pbFirst_Click);
            // 
            // ibLast
            // 
            ibLast.Checked = false;
            ibLast.EnableChecked = true;
            ibLast.FlatAppearance.BorderSize = 0;
            ibLast.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ibLast.Image = ((Image)(resources.GetObject("ibLast.Image")));
            ibLast.IsGray = true;
            ibLast.Location = new System.Drawing.Point(122, 3);
            ibLast.Name = "ibLast";
            ibLast.Size = new System.Drawing.Size(20, 20);
            ibLast.TabIndex = 16;
            ibLast.UseVisualStyleBackColor = true;
            ibLast.Click += new System.EventHandler(pbLast_Click);
            // 
            // ibNext
            // 
            ibNext.Checked = false;
            ibNext.EnableChecked = true;
            ibNext.Enabled = false;
            ibNext.FlatAppearance.BorderSize = 0;
            ibNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ibNext.Image = ((Image)(resources.GetObject("ibNext.Image")));
            ibNext.IsGray = true;
            ibNext.Location = new System.Drawing.Point(102, 3);
            ibNext.Name = "ibNext";
            ibNext.Size = new System.Drawing.Size(20, 20);
            ibNext.TabIndex = 15;
            ibNext.UseVisualStyleBackColor = true;
            ibNext.Click += new System.EventHandler(pbNext_Click);
            // 
            // Pager
            // 
            this.BackColor = System.Drawing.Color.LightGray;
            this.Controls.Add(pnlNav);
            this.Controls.Add(lblTotolRecord);
            this.Font = new System.Drawing.Font("SimSun", 9F);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "Pager";
            this.Size = new System.Drawing.Size(358, 26);
            pnlNav.ResumeLayout(false);
            pnlNav.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

	}
}
