using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using HouseClient.FormTemplate;
using HouseClientHelper;

namespace HouseClient
{
    /// <summary>
    /// 模板管理：用户自己的短模板（与服务器同步，缓存在 template.xml），选一个“使用”后由 TemplateContent 取回
    /// </summary>
    public class TemplateManager : BaseForm
    {
        private ListBox lbTemplates;
        private TextBox txtTitle;
        private TextBox txtContent;
        private Button btnNew;
        private Button btnSave;
        private Button btnUse;
        private Label lbTip;

        private TemplateItem _current;

        /// <summary>
        /// 选中并“使用”的模板内容；没有使用时为 null
        /// </summary>
        public string TemplateContent;

        public TemplateManager()
        {
            InitializeComponent();
            TemplateHelper.InvokeControl = this;
            this.Load += delegate { TemplateHelper.GetTemplateVer(BindList); };
        }

        private void BindList(List<TemplateItem> list)
        {
            lbTemplates.Items.Clear();
            if (list != null)
            {
                foreach (TemplateItem t in list)
                {
                    if (t.ConType == TemplateType.ShortTemplate.ToString())
                    {
                        lbTemplates.Items.Add(t);
                    }
                }
            }
        }

        private void lbTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            TemplateItem t = lbTemplates.SelectedItem as TemplateItem;
            if (t == null)
            {
                return;
            }
            _current = t;
            txtTitle.Text = t.Title;
            // 缓存里的内容不是最新的就从服务器取
            if (t.ContentHtml == null || t.OldTime < t.UpdateTime)
            {
                txtContent.Text = string.Empty;
                TemplateHelper.DownloadItem(t.Id, item =>
                {
                    if (item != null && _current == t)
                    {
                        t.ContentHtml = item.ContentHtml;
                        t.OldTime = item.UpdateTime;
                        txtContent.Text = item.ContentHtml;
                    }
                });
            }
            else
            {
                txtContent.Text = t.ContentHtml;
            }
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            _current = null;
            lbTemplates.ClearSelected();
            txtTitle.Text = string.Empty;
            txtContent.Text = string.Empty;
            txtTitle.Focus();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (txtTitle.Text.Trim().Length == 0)
            {
                ShowError("请输入模板名称", txtTitle);
                return;
            }
            TemplateItem item = new TemplateItem();
            item.Id = _current != null ? _current.Id : 0;
            item.Title = txtTitle.Text.Trim();
            item.ContentHtml = txtContent.Text;
            item.ConType = TemplateType.ShortTemplate.ToString();
            item.UserId = HouseGlobal.CurrentUser.UserId;
            btnSave.Enabled = false;
            TemplateHelper.UpdateTemplate(item, id =>
            {
                btnSave.Enabled = true;
                if (id > 0)
                {
                    TemplateHelper.GetTemplateVer(BindList);
                }
                else
                {
                    ShowError("保存失败，请稍后再试", btnSave);
                }
            });
        }

        private void btnUse_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtContent.Text))
            {
                ShowError("请选择一个模板", lbTemplates);
                return;
            }
            TemplateContent = txtContent.Text;
            Close();
        }

        private void InitializeComponent()
        {
            this.lbTemplates = new ListBox();
            this.txtTitle = new TextBox();
            this.txtContent = new TextBox();
            this.btnNew = new Button();
            this.btnSave = new Button();
            this.btnUse = new Button();
            this.lbTip = new Label();
            this.SuspendLayout();

            // TemplateItem.Title 是字段，DisplayMember 只认属性
            this.lbTemplates.FormattingEnabled = true;
            this.lbTemplates.Format += (s, e) => e.Value = ((TemplateItem)e.ListItem).Title;
            this.lbTemplates.Location = new Point(8, 8);
            this.lbTemplates.Size = new Size(180, 340);
            this.lbTemplates.SelectedIndexChanged += new EventHandler(lbTemplates_SelectedIndexChanged);

            this.txtTitle.Location = new Point(196, 8);
            this.txtTitle.Size = new Size(400, 21);

            this.txtContent.Location = new Point(196, 36);
            this.txtContent.Multiline = true;
            this.txtContent.ScrollBars = ScrollBars.Vertical;
            this.txtContent.Size = new Size(400, 250);

            this.lbTip.Location = new Point(196, 292);
            this.lbTip.Size = new Size(400, 24);
            this.lbTip.Text = "可用：[小区] [城市] [电话] [联系人] [年代] [门店] [价格]";

            this.btnNew.Location = new Point(196, 322);
            this.btnNew.Size = new Size(75, 25);
            this.btnNew.Text = "新建";
            this.btnNew.Click += new EventHandler(btnNew_Click);

            this.btnSave.Location = new Point(280, 322);
            this.btnSave.Size = new Size(75, 25);
            this.btnSave.Text = "保存";
            this.btnSave.Click += new EventHandler(btnSave_Click);

            this.btnUse.Location = new Point(521, 322);
            this.btnUse.Size = new Size(75, 25);
            this.btnUse.Text = "使用";
            this.btnUse.Click += new EventHandler(btnUse_Click);

            this.ClientSize = new Size(606, 356);
            this.Controls.AddRange(new Control[] { lbTemplates, txtTitle, txtContent, lbTip, btnNew, btnSave, btnUse });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "模板管理";
            this.ResumeLayout(false);
        }
    }
}
