using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using HouseClient.CouldAres;

namespace HouseClient
{
    /// <summary>
    /// 客户端登录窗口：登录成功后打开主界面；主界面锁定或注销时再次显示，用于解锁或重新登录
    /// </summary>
    public class ClientLoginForm : BaseForm
    {
        /// <summary>
        /// 保持在线：每隔一段时间重新验证一次账号，同步服务器时间
        /// </summary>
        private const int KeepAliveMinutes = 10;

        private TextBox txtUserName;
        private TextBox txtPassword;
        private Button btnLogin;
        private Button btnExit;
        private Label lbUserName;
        private Label lbPassword;
        private Timer keepAliveTimer;

        /// <summary>
        /// 锁定时输入密码后退出客户端，而不是回到主界面
        /// </summary>
        public bool IsLoginExit { get; set; }

        /// <summary>
        /// 关闭此窗口时只隐藏到托盘，不退出客户端
        /// </summary>
        public bool IsClose { get; set; }

        /// <summary>
        /// 锁定的主界面，解锁后重新显示
        /// </summary>
        public Form RootForm { get; set; }

        /// <summary>
        /// 登录时服务器下发的系统公告（主界面跑马灯）
        /// </summary>
        public List<MarqueeItem> SystemNotify { get; private set; }

        /// <summary>
        /// 登录时服务器下发的共享房源消息
        /// </summary>
        public string GetShareInfo { get; private set; }

        public ClientLoginForm()
        {
            SystemNotify = new List<MarqueeItem>();
            InitializeComponent();
            this.Icon = HouseResource.House.House.House_32x32;
        }

        private void InitializeComponent()
        {
            this.lbUserName = new Label();
            this.txtUserName = new TextBox();
            this.lbPassword = new Label();
            this.txtPassword = new TextBox();
            this.btnLogin = new Button();
            this.btnExit = new Button();
            this.keepAliveTimer = new Timer();
            this.SuspendLayout();
            this.lbUserName.AutoSize = true;
            this.lbUserName.Location = new Point(30, 33);
            this.lbUserName.Text = "用户名";
            this.txtUserName.Location = new Point(90, 30);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new Size(170, 21);
            this.txtUserName.TabIndex = 0;
            this.lbPassword.AutoSize = true;
            this.lbPassword.Location = new Point(30, 68);
            this.lbPassword.Text = "密  码";
            this.txtPassword.Location = new Point(90, 65);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new Size(170, 21);
            this.txtPassword.TabIndex = 1;
            this.btnLogin.Location = new Point(90, 105);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new Size(80, 26);
            this.btnLogin.TabIndex = 2;
            this.btnLogin.Text = "登录";
            this.btnLogin.Click += new EventHandler(this.btnLogin_Click);
            this.btnExit.Location = new Point(180, 105);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new Size(80, 26);
            this.btnExit.TabIndex = 3;
            this.btnExit.Text = "退出";
            this.btnExit.Click += new EventHandler(this.btnExit_Click);
            this.keepAliveTimer.Interval = KeepAliveMinutes * 60 * 1000;
            this.keepAliveTimer.Tick += new EventHandler(this.keepAliveTimer_Tick);
            this.AcceptButton = this.btnLogin;
            this.ClientSize = new Size(300, 160);
            this.Controls.Add(this.lbUserName);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lbPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "ClientLoginForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "用户登录";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            string userName = txtUserName.Text.Trim();
            string password = txtPassword.Text;
            if (string.IsNullOrEmpty(userName))
            {
                ShowError("请输入用户名", txtUserName);
                return;
            }
            if (string.IsNullOrEmpty(password))
            {
                ShowError("请输入密码", txtPassword);
                return;
            }

            if (RootForm != null)
            {
                Unlock(password);
                return;
            }

            LoginResult result = LoginHelper.Login(userName, password);
            if (result == null)
            {
                ShowError("无法连接服务器，请检查网络后重试", btnLogin);
                return;
            }
            if (result.Code != 200)
            {
                ShowError(string.IsNullOrEmpty(result.Message) ? StringResource.LoginErrorUser : result.Message, txtPassword);
                return;
            }

            SystemNotify = new List<MarqueeItem>();
            foreach (string title in result.SystemNotify)
            {
                SystemNotify.Add(new MarqueeItem { Type = MarqueeItemType.Url, Title = title });
            }
            GetShareInfo = result.ShareInfo;
            MainForm.NotifyCode = result.NotifyCode ?? string.Empty;
            IsLoginExit = false;
            IsClose = false;
            keepAliveTimer.Start();

            MainForm mainForm = new MainForm();
            mainForm.LoginForm = this;
            this.Visible = false;
            mainForm.Show();
        }

        /// <summary>
        /// 锁定状态下只核对当前用户的密码
        /// </summary>
        private void Unlock(string password)
        {
            if (password != HouseGlobal.CurrentUser.Password)
            {
                ShowError(StringResource.LoginErrorUser, txtPassword);
                return;
            }
            Form root = RootForm;
            RootForm = null;
            txtUserName.ReadOnly = false;
            if (IsLoginExit)
            {
                StopKeepAlive();
                Application.Exit();
                return;
            }
            this.Visible = false;
            root.ShowInTaskbar = true;
            root.Visible = true;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // 从托盘打开的窗口关闭时回到托盘，客户端保持锁定
            if (IsClose && RootForm != null && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Visible = false;
                ((MainForm)RootForm).ShowTaskIcon();
                return;
            }
            StopKeepAlive();
        }

        private void keepAliveTimer_Tick(object sender, EventArgs e)
        {
            HouseUser user = HouseGlobal.CurrentUser;
            if (user != null)
            {
                LoginHelper.Login(user.UserName, user.Password);
                // 重新登录换了当前用户，保留本次选择的保存方式
                HouseGlobal.CurrentUser.SaveModel = user.SaveModel;
            }
        }

        /// <summary>
        /// 停止保持在线（注销或退出时）
        /// </summary>
        public void StopKeepAlive()
        {
            keepAliveTimer.Stop();
        }

        /// <summary>
        /// 锁定：只能用当前用户的密码解锁
        /// </summary>
        public void Lock()
        {
            txtUserName.Text = HouseGlobal.CurrentUser.UserName;
            txtUserName.ReadOnly = true;
        }

        /// <summary>
        /// 清除已输入的密码
        /// </summary>
        public void ClearPassword()
        {
            txtPassword.Clear();
        }
    }
}
