/*
 * Modal prompt that shows HTML supplied by the caller in an embedded browser and offers three
 * buttons. After it closes, the caller reads IsClick and IsPostNotPost to tell which button was
 * pressed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Gipmis.Client.Controls;
using HouseCommon;

namespace HouseClient
{
    public class ShowPostConfirm : BaseForm
    {
        private Panel panel1;
        private WebBrowser wb;
        private ButtonXP btnOK;
        private ButtonXP btnCancel;
        private ButtonXP btnPostNoPost;
        /// <summary>
        /// Set by both accepting buttons; stays false if the form is closed by Cancel or the
        /// window's close box.
        /// </summary>
        private bool isClick = false;
        public bool IsClick
        {
            get { return isClick; }
        }

        /// <summary>
        /// Set only by the third button, which also sets IsClick, so a caller checking IsClick
        /// first still sees acceptance.
        /// </summary>
        public bool IsPostNotPost = false;

        private string _html = string.Empty;
        private System.ComponentModel.IContainer components = null;

        public ShowPostConfirm()
        {
            InitializeComponent();

            // The HTML is put into the page only when about:blank finishes loading. SetHtml must
            // therefore be called before that load completes, normally right after construction
            // and before the form is shown.
            this.wb.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(wb_DocumentCompleted);
            this.wb.Navigate("about:blank");
        }

        void wb_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            this.wb.Document.Body.SetAttribute("style", "padding:5px;margin:0px;");
            this.wb.Document.Body.InnerHtml = _html;
        }

        void btnOK_Click(object sender, EventArgs e)
        {
            this.isClick = true;
            this.Close();
        }

        public void SetHtml(string html)
        {
            this._html = html;
        }

        void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        void btnPostNoPost_Click(object sender, EventArgs e)
        {
            this.IsPostNotPost = true;
            this.isClick = true;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Lays out a top-docked panel that holds the browser, with the three buttons in a row
        /// below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.wb = new System.Windows.Forms.WebBrowser();
            this.btnOK = new Gipmis.Client.Controls.ButtonXP();
            this.btnCancel = new Gipmis.Client.Controls.ButtonXP();
            this.btnPostNoPost = new Gipmis.Client.Controls.ButtonXP();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.wb);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            
            this.panel1.Size = new System.Drawing.Size(527, 270);
            this.panel1.TabIndex = 0;
            // 
            // wb
            // 
            this.wb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wb.Location = new System.Drawing.Point(0, 0);
            this.wb.MinimumSize = new System.Drawing.Size(20, 20);
            this.wb.Name = "wb";
            this.wb.Size = new System.Drawing.Size(527, 270);
            this.wb.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.btnOK.DefaultScheme = true;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOK.Hint = "";
            this.btnOK.Location = new System.Drawing.Point(306, 277);
            this.btnOK.Name = "btnOK";
            this.btnOK.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.btnOK.Size = new System.Drawing.Size(112, 29);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确认全部发布";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.btnCancel.DefaultScheme = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCancel.Hint = "";
            this.btnCancel.Location = new System.Drawing.Point(434, 277);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.btnCancel.Size = new System.Drawing.Size(80, 29);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消修改";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnPostNoPost
            // 
            this.btnPostNoPost.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.btnPostNoPost.DefaultScheme = true;
            this.btnPostNoPost.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPostNoPost.Hint = "";
            this.btnPostNoPost.Location = new System.Drawing.Point(133, 277);
            this.btnPostNoPost.Name = "btnPostNoPost";
            this.btnPostNoPost.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.btnPostNoPost.Size = new System.Drawing.Size(156, 29);
            this.btnPostNoPost.TabIndex = 1;
            this.btnPostNoPost.Text = "仅发未发布数据";
            this.btnPostNoPost.UseVisualStyleBackColor = false;
            this.btnPostNoPost.Click += new System.EventHandler(this.btnPostNoPost_Click);
            // 
            // ShowPostConfirm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(527, 313);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnPostNoPost);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.panel1);
            this.Name = "ShowPostConfirm";
            this.Text = "重复发布提示";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
