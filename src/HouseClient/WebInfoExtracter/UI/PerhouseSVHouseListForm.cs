/*
 * Builds one of two child forms and docks its MainPanel inside this form's MainPanel, choosing by
 * B. When B is true the first child form is built on Load with this form passed in; otherwise the
 * second is built in the constructor, and ShowData reaches only that second form.
 */
using System;
using System.Windows.Forms;


namespace HouseClient.WebInfoExtracter.UI
{
    public partial class PerhouseSVHouseListForm : Form {
        public PerhouseSVHouseListForm() {
            InitializeComponent();

            if (B) {
            }
            else {
                _perhouseForm2 = new PerhouseSVHouseListForm2();
                InitFormDownload(this.MainPanel, _perhouseForm2.MainPanel);
            }
        }

        private void PerhouseSVHouseListForm_Load(object sender, EventArgs e) {
            if (B) {
                _perhouseForm1 = new PerhouseSVHouseListForm1(this);
                InitFormDownload(this.MainPanel, _perhouseForm1.MainPanel);
            }
            else {
            }
        }

        #region Dispose

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region 私有方法

        public void ShowData() {
            if (_perhouseForm2 != null) {
                _perhouseForm2.ShowData();
            }
        }

        /// <summary>
        /// 初始化窗口
        /// </summary>
        private void InitFormDownload(Control parent, Panel cPanel) {
            // Only reparents the child's panel; the child form itself is not shown.
            parent.Controls.Add(cPanel);
        }


        #endregion

        #region 变量

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Returns true in every case, so the Load branch is the one that runs.
        /// </summary>
        private bool B {
            get { return true; }
        }

        private PerhouseSVHouseListForm1 _perhouseForm1 = null;
        private PerhouseSVHouseListForm2 _perhouseForm2 = null;

        #endregion
    }
}
