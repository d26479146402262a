/*
 * ShowIsagentFrom is a form filled by a docked WebBrowser, used to look up a listing's contact
 * phone number with a web search. Show(RemindHouseInfo) puts the number in the title and navigates
 * to the search results.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.UI
{
    public class ShowIsagentFrom : Form
    {
        private System.Windows.Forms.WebBrowser webBrowser;
        private System.ComponentModel.IContainer components = null;

        public ShowIsagentFrom()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This overload sets the title and starts navigation but does not display the form; the
        /// caller has to show it separately.
        /// </summary>
        public void Show(RemindHouseInfo pageData)
        {
            this.Text = "验证 " + pageData.ContacterTelNO + " 是否为中介";

            this.webBrowser.Navigate("http://www.baidu.com/s?wd=" + pageData.ContacterTelNO);
        }

        protected override void Dispose(bool disposing)
        {
            // This releases the designer's component container before the base form disposes its
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(701, 530);
            this.webBrowser.TabIndex = 0;
            // 
            // ShowIsagentFrom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(701, 530);
            this.Controls.Add(this.webBrowser);
            this.Name = "ShowIsagentFrom";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ShowIsagentFrom";
            this.ResumeLayout(false);
        }
    }
}
