/*
 * Lays out a fixed-size dialog holding a confirm and a cancel button; the constructor builds every
 * control through InitializeComponent.
 */
using System.Windows.Forms;
using HouseClientHelper;

namespace HouseClientHelper.Ui
{
    public class ExportForm : Form
    {
        public ExportForm()
        {
            InitializeComponent();
           
        }

        private void InitializeComponent() {
            this.btnCancel = new Gipmis.Client.Controls.ButtonXP();
            this.btnSubmit = new Gipmis.Client.Controls.ButtonXP();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.FromArgb(0, 212, 208, 200);
            this.btnCancel.DefaultScheme = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCancel.Hint = "";
            this.btnCancel.Location = new System.Drawing.Point(566, 300);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.btnCancel.Size = new System.Drawing.Size(69, 26);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = false;
            // 
            // btnSubmit
            // 
            this.btnSubmit.BackColor = System.Drawing.Color.FromArgb(0, 212, 208, 200);
            this.btnSubmit.DefaultScheme = true;
            this.btnSubmit.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnSubmit.Hint = "";
            this.btnSubmit.Location = new System.Drawing.Point(482, 300);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
            this.btnSubmit.Size = new System.Drawing.Size(69, 26);
            this.btnSubmit.TabIndex = 2;
            this.btnSubmit.Text = "确认";
            this.btnSubmit.UseVisualStyleBackColor = false;
            // 
            // ExportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(647, 336);
            this.Controls.Add(this.btnSubmit);
            this.Controls.Add(this.btnCancel);
            this.Name = "ExportForm";
            this.Text = "导出设置";
            this.ResumeLayout(false);
        }
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Nothing is ever added to components, so only base disposal runs, and that also disposes
        /// both buttons through Controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private Gipmis.Client.Controls.ButtonXP btnCancel;
        private Gipmis.Client.Controls.ButtonXP btnSubmit;
    }
}
