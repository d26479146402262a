/*
 * Lets the user move house columns between a hidden list and a shown list, then applies the
 * choice. Setting Cls fills both list boxes from each column's Visible flag and indexes the
 * columns by Name. The arrow buttons and double-clicks move items between the lists, refusing to
 * hide black-listed names. OK writes Visible back and stores the hidden names as the sell or the
 * rent setting. Cls must be set before the buttons are used, since the handlers rely on _dict.
 */
namespace HouseClient.Ui {
    using HouseClient;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class SelectColumnForm : BaseForm {
        private List<HouseColumn> _cls = null;
        /// <summary>
        /// Names that may never be moved to the hidden list; loaded once in the constructor.
        /// </summary>
        private List<string> blackList = null;
        private Gipmis.Client.Controls.ButtonXP btnCancel;
        private Gipmis.Client.Controls.ButtonXP btnOK;
        private Gipmis.Client.Controls.ButtonXP btnSelect;
        private Gipmis.Client.Controls.ButtonXP btnUnSelect;
        private IContainer components = null;
        /// <summary>
        /// Maps column Name to column; rebuilt by the Cls setter and read by btnOK_Click to turn
        /// list box items back into columns.
        /// </summary>
        private Dictionary<string, HouseColumn> _dict = null;
        private Label label1;
        private Label label2;
        private ListBox lbSelect;
        private ListBox lbUnSelect;

        public SelectColumnForm() {
            this.InitializeComponent();
            this.blackList = HouseColumnConfig.Instance.BlackList;
        }

        private void btnOK_Click(object sender, EventArgs e) {
            List<string> list = new List<string>();
            // Items are looked up by their ToString text as the Name key, so the two must agree or
            // the indexer throws KeyNotFoundException.
            foreach (object obj2 in this.lbSelect.Items) {
                string str = obj2.ToString();
                this._dict[str].Visible = true;
            }
            foreach (object obj3 in this.lbUnSelect.Items) {
                list.Add(obj3.ToString());
            }
            // With nothing hidden, the AllColumns marker is stored instead of an empty array.
            if (list.Count == 0) {
                list.Add(HouseColumnConfig.AllColumns);
            }
            // This is a reference comparison: only the exact SellColumns instance is saved as
            // SellUnColumns, and any other list, even an equal copy, is saved as RentUnColumns.
            if (this._cls == HouseColumnConfig.Instance.SellColumns) {
                PostEnableSiteManage.Instance.SellUnColumns = list.ToArray();
            }
            else {
                PostEnableSiteManage.Instance.RentUnColumns = list.ToArray();
            }
            // Hidden columns get Visible false only after the setting is stored, using the same
            // name lookup as above.
            foreach (object obj4 in this.lbUnSelect.Items) {
                string str2 = obj4.ToString();
                this._dict[str2].Visible = false;
            }
        }

        private void btnSelect_Click(object sender, EventArgs e) {
            if (this.lbUnSelect.SelectedItem != null) {
                this.lbSelect.Items.Add(this.lbUnSelect.SelectedItem);
                this.lbUnSelect.Items.Remove(this.lbUnSelect.SelectedItem);
                this.lbUnSelect.SelectedItem = null;
            }
            else {
                base.ShowError("请选择要显示的列", this.btnSelect);
            }
        }

        private void btnUnSelect_Click(object sender, EventArgs e) {
            if (this.lbSelect.SelectedItem != null) {
                string item = this.lbSelect.SelectedItem.ToString();
                // The check uses the item's text, so it matches by column name.
                if (!this.blackList.Contains(item)) {
                    this.lbUnSelect.Items.Add(this.lbSelect.SelectedItem);
                    this.lbSelect.Items.Remove(this.lbSelect.SelectedItem);
                    this.lbSelect.SelectedItem = null;
                }
                else {
                    // When reached from a double-click, sender is the list box, so the error is
                    // anchored to it rather than to the button.
                    base.ShowError("[" + item + "]列不能隐藏", (Control) sender);
                }
            }
            else {
                base.ShowError("请选择要隐藏的列", this.btnUnSelect);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.btnCancel = new Gipmis.Client.Controls.ButtonXP();
            this.btnOK = new Gipmis.Client.Controls.ButtonXP();
            this.btnUnSelect = new Gipmis.Client.Controls.ButtonXP();
            this.btnSelect = new Gipmis.Client.Controls.ButtonXP();
            this.lbUnSelect = new ListBox();
            this.lbSelect = new ListBox();
            this.label1 = new Label();
            this.label2 = new Label();
            base.SuspendLayout();
            this.btnCancel.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.btnCancel.BackColor = Color.FromArgb(0, 240, 240, 240);
            this.btnCancel.DefaultScheme = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Hint = "";
            this.btnCancel.Location = new Point(0xaf, 0xf3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Default;
            this.btnCancel.Size = new System.Drawing.Size(0x4d, 0x19);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnOK.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.btnOK.BackColor = Color.FromArgb(0, 240, 240, 240);
            this.btnOK.DefaultScheme = true;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Hint = "";
            this.btnOK.Location = new Point(0xaf, 0xa2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Default;
            this.btnOK.Size = new System.Drawing.Size(0x4d, 0x43);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "确认";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnUnSelect.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.btnUnSelect.BackColor = Color.FromArgb(0, 240, 240, 240);
            this.btnUnSelect.DefaultScheme = true;
            this.btnUnSelect.DialogResult = DialogResult.None;
            this.btnUnSelect.Hint = "";
            this.btnUnSelect.Location = new Point(0xaf, 0x56);
            this.btnUnSelect.Name = "btnUnSelect";
            this.btnUnSelect.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Default;
            this.btnUnSelect.Size = new System.Drawing.Size(0x4d, 0x19);
            this.btnUnSelect.TabIndex = 7;
            this.btnUnSelect.Text = "<<";
            this.btnUnSelect.UseVisualStyleBackColor = false;
            this.btnUnSelect.Click += new EventHandler(this.btnUnSelect_Click);
            this.btnSelect.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.btnSelect.BackColor = Color.FromArgb(0, 240, 240, 240);
            this.btnSelect.DefaultScheme = true;
            this.btnSelect.DialogResult = DialogResult.None;
            this.btnSelect.Hint = "";
            this.btnSelect.Location = new Point(0xaf, 0x23);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Default;
            this.btnSelect.Size = new System.Drawing.Size(0x4d, 0x19);
            this.btnSelect.TabIndex = 6;
            this.btnSelect.Text = ">>";
            this.btnSelect.UseVisualStyleBackColor = false;
            this.btnSelect.Click += new EventHandler(this.btnSelect_Click);
            this.lbUnSelect.FormattingEnabled = true;
            this.lbUnSelect.ItemHeight = 12;
            this.lbUnSelect.Location = new Point(12, 0x24);
            this.lbUnSelect.Name = "lbUnSelect";
            this.lbUnSelect.Size = new System.Drawing.Size(0x9a, 0xe8);
            this.lbUnSelect.TabIndex = 8;
            this.lbUnSelect.MouseDoubleClick += new MouseEventHandler(this.lbUnSelect_MouseDoubleClick);
            this.lbSelect.FormattingEnabled = true;
            this.lbSelect.ItemHeight = 12;
            this.lbSelect.Location = new Point(0x103, 0x25);
            this.lbSelect.Name = "lbSelect";
            this.lbSelect.Size = new System.Drawing.Size(0x9a, 0xe8);
            this.lbSelect.TabIndex = 8;
            this.lbSelect.MouseDoubleClick += new MouseEventHandler(this.lbSelect_MouseDoubleClick);
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 0x12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0x41, 12);
            this.label1.TabIndex = 9;
            this.label1.Text = "未显示的列";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(0x103, 0x12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0x35, 12);
            this.label2.TabIndex = 10;
            this.label2.Text = "显示的列";
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(0x1a9, 0x11b);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.lbSelect);
            base.Controls.Add(this.lbUnSelect);
            base.Controls.Add(this.btnUnSelect);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnSelect);
            base.Controls.Add(this.btnCancel);
            base.Name = "SelectColumnForm";
            this.Text = "选择要显示的列";
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void lbSelect_MouseDoubleClick(object sender, MouseEventArgs e) {
            if (this.lbSelect.SelectedItem != null) {
                // Passes the list box as sender and null event args; btnUnSelect_Click reads only
                // sender, and only for its error anchor.
                this.btnUnSelect_Click(sender, null);
            }
        }

        private void lbUnSelect_MouseDoubleClick(object sender, MouseEventArgs e) {
            if (this.lbUnSelect.SelectedItem != null) {
                this.btnSelect_Click(sender, null);
            }
        }

        public List<HouseColumn> Cls {
            get {
                return this._cls;
            }
            set {
                if (this._dict != null) {
                    this._dict.Clear();
                }
                this._dict = new Dictionary<string, HouseColumn>();
                this._cls = value;
                // A null value throws here. If two columns share a name, the later one wins in
                // _dict, yet both still appear in the lists.
                foreach (HouseColumn column in value) {
                    this._dict[column.Name] = column;
                }
                this.lbSelect.Items.Clear();
                this.lbUnSelect.Items.Clear();
                // Each column goes to exactly one list by its Visible flag, which btnOK_Click
                // sets, so the same list reopened shows the last confirmed choice.
                foreach (HouseColumn column2 in this._cls) {
                    if (column2.Visible) {
                        this.lbSelect.Items.Add(column2);
                    }
                    else {
                        this.lbUnSelect.Items.Add(column2);
                    }
                }
            }
        }
    }
}
