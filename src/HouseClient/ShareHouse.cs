/*
 * Form that shares a list of HouseData records with another account, identified by mobile number,
 * for a period chosen in a drop-down. Typing an 11th digit or pressing OK runs IsViv, which checks
 * the number locally, asks the cloud service to resolve it, and stores the resolved user id in
 * ToUserId. btnOK_Click then builds one HouseShare per record through GetHouseShareList and saves
 * them through the cloud helper, but only in cloud save mode; local mode shows a message and
 * stops. Validation and save errors are shown in label_SaveMsg instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Gipmis.Client.Controls;
using HouseClient.UI.Controls;
using ThoughtWorks.QRCode.Codec;
using System.Text.RegularExpressions;

namespace HouseClient
{
    /// <summary>
    /// 共享(房源或客源)窗体
    /// </summary>
    public class ShareHouse : BaseForm
    {

        // 单次发布最大数量
        private static int _PageSize = 20;

        // 发布房源数据
        private List<HouseData> _houseData;
        // 用于前台调用
        private Control _invokeControl;
        /// <summary>
        /// 0 means no recipient is resolved; IsViv resets it to 0 and sets it only when the service
        /// answers with code 200.
        /// </summary>
        int ToUserId = 0;
       

        /// <summary>
        /// 资源释放
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初始化操作
        /// </summary>
        private void InitializeComponent()
        {
            this.panel_Main = new System.Windows.Forms.Panel();
            this.labXM = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label_SaveMsg = new System.Windows.Forms.Label();
            this.txtShareTime = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtToUserMobileNo = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel_HouseInfo = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel_Main.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel_HouseInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_Main
            // 
            this.panel_Main.Controls.Add(this.labXM);
            this.panel_Main.Controls.Add(this.label4);
            this.panel_Main.Controls.Add(this.label_SaveMsg);
            this.panel_Main.Controls.Add(this.txtShareTime);
            this.panel_Main.Controls.Add(this.label3);
            this.panel_Main.Controls.Add(this.txtToUserMobileNo);
            this.panel_Main.Controls.Add(this.panel1);
            this.panel_Main.Controls.Add(this.label1);
            this.panel_Main.Controls.Add(this.panel_HouseInfo);
            this.panel_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Main.Location = new System.Drawing.Point(0, 0);
            this.panel_Main.Name = "panel_Main";
            this.panel_Main.Size = new System.Drawing.Size(594, 265);
            this.panel_Main.TabIndex = 0;
            // 
            // labXM
            // 
            this.labXM.AutoSize = true;
            this.labXM.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labXM.ForeColor = System.Drawing.Color.Red;
            this.labXM.Location = new System.Drawing.Point(127, 109);
            this.labXM.Name = "labXM";
            this.labXM.Size = new System.Drawing.Size(0, 12);
            this.labXM.TabIndex = 10;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(46, 109);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(77, 12);
            this.label4.TabIndex = 9;
            this.label4.Text = "共享给姓名：";
            // 
            // label_SaveMsg
            // 
            this.label_SaveMsg.AutoSize = true;
            this.label_SaveMsg.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_SaveMsg.ForeColor = System.Drawing.Color.Red;
            this.label_SaveMsg.Location = new System.Drawing.Point(46, 183);
            this.label_SaveMsg.Name = "label_SaveMsg";
            this.label_SaveMsg.Size = new System.Drawing.Size(245, 12);
            this.label_SaveMsg.TabIndex = 8;
            this.label_SaveMsg.Text = "输入对方手机号进行共享，可以设置共享时间";
            // 
            // txtShareTime
            // 
            this.txtShareTime.DisplayMember = "1天";
            this.txtShareTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.txtShareTime.FormattingEnabled = true;
            this.txtShareTime.Items.AddRange(new object[] {
            "1天",
            "3天",
            "1周",
            "1个月"});
            this.txtShareTime.Location = new System.Drawing.Point(402, 65);
            this.txtShareTime.Name = "txtShareTime";
            this.txtShareTime.Size = new System.Drawing.Size(122, 20);
            this.txtShareTime.TabIndex = 7;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(343, 70);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "共享时间";
            // 
            // txtToUserMobileNo
            // 
            this.txtToUserMobileNo.Location = new System.Drawing.Point(127, 65);
            this.txtToUserMobileNo.MaxLength = 50;
            this.txtToUserMobileNo.Name = "txtToUserMobileNo";
            this.txtToUserMobileNo.Size = new System.Drawing.Size(199, 21);
            this.txtToUserMobileNo.TabIndex = 5;
            this.txtToUserMobileNo.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtToUserMobileNo_KeyUp);
            this.txtToUserMobileNo.Leave += new System.EventHandler(this.txtToUserMobileNo_Leave);
            // 
            // panel1
            // 
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(594, 32);
            this.panel1.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(10, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(265, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "输入对方手机号进行共享，可以设置共享时间";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(36, 69);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "共享给(手机号)";
            // 
            // panel_HouseInfo
            // 
            this.panel_HouseInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel_HouseInfo.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel_HouseInfo.Controls.Add(this.btnOK);
            this.panel_HouseInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel_HouseInfo.Location = new System.Drawing.Point(0, 207);
            this.panel_HouseInfo.Name = "panel_HouseInfo";
            this.panel_HouseInfo.Size = new System.Drawing.Size(594, 58);
            this.panel_HouseInfo.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.Location = new System.Drawing.Point(247, 14);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(90, 23);
            this.btnOK.TabIndex = 205;
            this.btnOK.Text = "确 认";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // ShareHouse
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(594, 265);
            this.Controls.Add(this.panel_Main);
            this.Name = "ShareHouse";
            this.Text = "共享房源";
            this.Load += new System.EventHandler(this.ShareHouse_Load);
            this.panel_Main.ResumeLayout(false);
            this.panel_Main.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel_HouseInfo.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region 属性

        public Panel MainPanel { get { return this.panel_Main; } }
        /// <summary>
        /// The form itself, set in the constructor.
        /// </summary>
        public Control InvokeControl { get { return this._invokeControl; } }
        #endregion
        private Panel panel_Main;
        private Panel panel_HouseInfo;
        private Panel panel1;
        private Label label2;
        private Label label1;
        private System.ComponentModel.IContainer components = null;

        private Label label3;
        private TextBox txtToUserMobileNo;
        private ComboBox txtShareTime;
        private Button btnOK;
        private Label label_SaveMsg;
        private Label labXM;
        private Label label4;

        #region 构造方法
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="houseData"></param>
        public ShareHouse(List<HouseData> houseData)
        {
            // InitializeComponent has to run before Init and before Load, because the handlers use
            // the controls it creates.
            InitializeComponent();
            this._houseData = houseData;
            this._invokeControl = this;
            this.Init();
        }

        #endregion

        #region 方法

        /// <summary>
        /// 初始化操作
        /// </summary>
        private void Init()
        {
            try
            {
                this.Load += new EventHandler(form_OnLoad); // 事件注册

            }
            catch (Exception ex)
            {
                LogManager.Error("Init error", ex);
            }
        }

        /// <summary>
        /// 窗体加载后执行事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void form_OnLoad(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 共享
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                List<HouseShare> shareList = null;
                try
                {
                    // The number is checked with the service again on OK even if KeyUp already
                    // did, so ToUserId always matches the current text.
                    IsViv();
                    // IsViv does not throw for service codes other than 200 and 300; ToUserId then
                    // stays 0, and this check stops the save.
                    if (ToUserId == 0)
                    {
                        throw new Exception("[共享给手机号] 请输入正确的手机号码！");
                    }
                    shareList = GetHouseShareList();

                    var sharemodels = new HouseShareAddArgs();
                    sharemodels.List = shareList;

                    HouseShareAddResult mResult = null;

                    // Only cloud-mode users can share; in any other mode the method returns
                    // without saving.
                    if (HouseGlobal.CurrentUser.SaveModel == HouseCommon.HouseSaveMode.IsCould)//网络版走云端共享
                    { 
                        //共享
                        mResult = HouseClient.CouldAres.CouldHelper.SaveHouseShare(sharemodels);
                    }
                    else//本地版本不能共享
                    {
                        MessageBox.Show("本地存储房源不能共享！"); ;
                        return;
                        
                    }

                    

                    // A null result or any code but 200 leaves the form open with a generic error.
                    if (mResult == null || mResult.Code != 200)
                    {
                        this.label_SaveMsg.Text = "发生错误，请稍后再试.";
                    }
                    else
                    {
                        MessageBox.Show("房源分享成功！");
                        this.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Validation and service messages go to the label; the outer catch only logs
                    // exceptions raised outside this block.
                    label_SaveMsg.Text = ex.Message;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error("button_Save_Click error", ex);
            }
        }

        /// <summary>
        /// 是否存在
        /// </summary>
        private void IsViv()
        {
            // Reset first, so a failed check never leaves an earlier recipient in place.
            ToUserId = 0;
            string mobileno = txtToUserMobileNo.Text;

            // With the length fixed at 11, the pattern covers the whole input: a leading 1, one
            // digit from 3 to 8, then nine digits, e.g. "13912345678".
            if (txtToUserMobileNo.Text.Length != 11)
            {
                throw new Exception("[共享给手机号] 输入错误，请重新输入");
            }
            if (!Regex.IsMatch(mobileno,
                 @"^1[345678]\d{9}$"))
            {
                throw new Exception("[共享给手机号] 请输入正确的手机号码！");
            }

            // The service reply is used without a null check, so a null result throws here.
            HouseShareAddResult mResult = HouseClient.CouldAres.CouldHelper.IsValidateShareMobileNo(mobileno);
            if (mResult.Code == 300)
            {
                MessageBox.Show("请正确输入要共享人的手机号码！");
                throw new Exception("[共享给手机号] 请输入正确的手机号码！");
            }
            else if (mResult.Code == 200)
            {
                labXM.Text = mResult.Mesage;
                ToUserId = mResult.UserId;
                label_SaveMsg.Text = "";
            }
            else
            {
                // Other codes only show the number in a message box, leaving ToUserId at 0.
                MessageBox.Show(mResult.Code.ToString());
            }
        }

        //获取共享内容
        private List<HouseShare> GetHouseShareList()
        {
            //需要进行共享的条数；
            int totalvalue = _houseData.Count;
            //全局变量当前系统时间
            DateTime curtime = DateTime.Now;

            //开始共享时间段

            string time = txtShareTime.Text;

            //根据选择时间添加相应的时间段
            if (time == "1天")
            {
                // The chosen text maps to an offset from now: "1天" adds 1 day, "3天" 3, "1周" 7 and
                // "1个月" a fixed 30. Text matching none of these leaves the end date at the current
                // time.
                curtime = curtime.AddDays(1);
            }
            if (time == "3天")
            {
                curtime = curtime.AddDays(3);
            }
            if (time == "1周")
            {
                curtime = curtime.AddDays(7);
            }
            if (time == "1个月")
            {
                curtime = curtime.AddDays(30);
            }


            //共享项
            List<HouseShare> shareList = new List<HouseShare>();

            // One share item per record, all with the same recipient and end date.
            for (int i = 0; i < totalvalue; i++)
            {
                //当前系统的登陆人
                HouseShare shareItem = new HouseShare(_houseData[i].DbId, HouseGlobal.CurrentUser.UserId);
                // ShareDate comes from a separate DateTime.Now call, so it can differ slightly
                // from the base of ToDate.
                shareItem.ShareDate = DateTime.Now;
                shareItem.ToUserId = this.ToUserId;
                shareItem.Title = _houseData[i].Title;
                shareItem.ToDate = curtime;
                shareList.Add(shareItem);
            }
            return shareList;
        }

        #endregion


        private void ShareHouse_Load(object sender, EventArgs e)
        {
            // Preselects the first item, "1天", so the period text always matches a known duration.
            txtShareTime.SelectedIndex = 0;
        }

        private void txtToUserMobileNo_Leave(object sender, EventArgs e)
        {
        }

        private void txtToUserMobileNo_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void txtToUserMobileNo_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Validation runs only when the text is exactly 11 characters; errors go to the
                // label, and a code 300 reply also opens a message box on each such key release.
                if (txtToUserMobileNo.Text.Length == 11)
                {
                    IsViv();
                }
            }
            catch (Exception ex)
            {
                label_SaveMsg.Text = ex.Message;
                return;
            }
        }

       


    }
}
