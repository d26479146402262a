using System;
using System.Drawing;
using System.Windows.Forms;
using HouseClientHelper.Common;

namespace HouseClient
{
    /// <summary>
    /// 学区管理：当前城市的小学或中学列表（school.xml，与服务器同步），可添加、删除
    /// </summary>
    public class SchoolManager : BaseForm
    {
        private ListBox lbSchools;
        private TextBox txtName;
        private Button btnAdd;
        private Button btnDelete;

        private int _schoolType = SchoolType.JuniorMiddleSchool;

        public SchoolManager()
        {
            InitializeComponent();
        }

        /// <summary>
        /// isPrimary 为 true 管理小学，否则管理中学
        /// </summary>
        public void Initial(bool isPrimary)
        {
            _schoolType = isPrimary ? SchoolType.PrimarySchool : SchoolType.JuniorMiddleSchool;
            SchoolManagerHelper.SetInvokeContrl(this);
            BindList();
        }

        private void BindList()
        {
            lbSchools.Items.Clear();
            foreach (SchoolInfo s in SchoolManagerHelper.GetSchoolList(_schoolType))
            {
                lbSchools.Items.Add(s);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            string name = txtName.Text.Trim();
            if (name.Length == 0)
            {
                ShowError("请输入学校名称", txtName);
                return;
            }
            SchoolInfo sc = new SchoolInfo();
            sc.Name = name;
            sc.SType = _schoolType;
            sc.City = HouseGlobal.CurrentUser.City;
            btnAdd.Enabled = false;
            SchoolManagerHelper.UpdateSchool(sc, (ok, msg) =>
            {
                btnAdd.Enabled = true;
                if (ok)
                {
                    txtName.Text = string.Empty;
                    BindList();
                }
                else
                {
                    ShowError(msg, txtName);
                }
            });
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            SchoolInfo s = lbSchools.SelectedItem as SchoolInfo;
            if (s == null)
            {
                ShowError("请选择要删除的学校", lbSchools);
                return;
            }
            if (ShowConfirm("确定删除“" + s.Name + "”？") == DialogResult.Yes)
            {
                SchoolManagerHelper.Delete(s.Id);
                lbSchools.Items.Remove(s);
            }
        }

        private void InitializeComponent()
        {
            this.lbSchools = new ListBox();
            this.txtName = new TextBox();
            this.btnAdd = new Button();
            this.btnDelete = new Button();
            this.SuspendLayout();

            // SchoolInfo.Name 是字段，DisplayMember 只认属性
            this.lbSchools.FormattingEnabled = true;
            this.lbSchools.Format += (s, e) => e.Value = ((SchoolInfo)e.ListItem).Name;
            this.lbSchools.Location = new Point(8, 8);
            this.lbSchools.Size = new Size(260, 280);

            this.txtName.Location = new Point(8, 296);
            this.txtName.Size = new Size(180, 21);

            this.btnAdd.Location = new Point(194, 294);
            this.btnAdd.Size = new Size(75, 25);
            this.btnAdd.Text = "添加";
            this.btnAdd.Click += new EventHandler(btnAdd_Click);

            this.btnDelete.Location = new Point(194, 324);
            this.btnDelete.Size = new Size(75, 25);
            this.btnDelete.Text = "删除";
            this.btnDelete.Click += new EventHandler(btnDelete_Click);

            this.ClientSize = new Size(278, 356);
            this.Controls.AddRange(new Control[] { lbSchools, txtName, btnAdd, btnDelete });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
