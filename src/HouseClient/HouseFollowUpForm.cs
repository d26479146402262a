/*
 * Shows one house's follow-up records in a paged grid and lets the user add a new record from a
 * second tab. Loading starts from the form's Load event, or from InHouseEditFormOnLoad when the
 * form is embedded in another control. It fills the header line and the type list, then fetches
 * the current page on a thread-pool thread. Grid and waiting-panel updates are marshalled back
 * through InvokeControl. A save validates the inputs, sends the record through HouseFollowUpM and
 * then reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Threading;

using Gipmis.Client.Utils;

namespace HouseClient
{
    public partial class HouseFollowUpForm : BaseForm
    {
        /// <summary>
        /// Page size sent with every list request; it is static, so all instances share it.
        /// </summary>
        private static int _PageSize = 20;
        private HouseData _houseData;
        /// <summary>
        /// Control whose Invoke runs UI updates from the worker thread; it starts as this form and
        /// InHouseEditFormOnLoad replaces it with the host's control.
        /// </summary>
        private Control _invokeControl;

        public HouseFollowUpForm(HouseData houseData)
        {
            InitializeComponent();

            _houseData = houseData;
            _invokeControl = this;

            // Init has to run after InitializeComponent because it sets properties on the
            // designer-created controls.
            Init();
        }

        public Panel MainPanel
        {
            get
            {
                return panel_Main;
            }
        }

        public Control InvokeControl
        {
            get
            {
                return _invokeControl;
            }
        }

        private void Init()
        {
            try
            {
                this.Load += new System.EventHandler(form_OnLoad);
                label_SaveMsg.Text = string.Empty;
                pnlWaiting.Visible = false;
                pbWaiting.Image = ResourceManager.GetImage("Images.Loading.gif");
                dgv_FollowUp.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                this.dgv_FollowUp.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
                this.dgv_FollowUp.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
                this.InitFollowUpContent();
                // Moving to another page reuses the refresh handler, which ignores its arguments,
                // so passing nulls is harmless.
                this.pager_Log.PageIndexChanged += delegate(object sender, EventArgs e) { this.linkLabel_Refresh_LinkClicked(null, null); };
            }
            catch (Exception ex)
            {
                LogManager.Error("Init error", ex);
            }
        }

        // 初始化 跟进内容
        private void InitFollowUpContent()
        {
            // Keep this in step with the 100-character limit checked in GetFollowUp.
            int maxLength = 100;
            this.textBox_FollowUpContent.TextChanged += delegate(object sender, EventArgs e)
            {
                // For example, 120 typed characters give restLength = 100 - 120 = -20, and the
                // label reads "已超出 20 个字".
                int restLength = maxLength - this.textBox_FollowUpContent.TextLength;
                if (restLength >= 0)
                {
                    this.label_FollowUpContentLength.Text = string.Format("1-{0}个字,还可以输入 {1} 个字.", maxLength, restLength);
                }
                else
                {
                    this.label_FollowUpContentLength.Text = string.Format("1-{0}个字,已超出 {1} 个字.", maxLength, -restLength);
                }
            };

            // Initial hint, because TextChanged does not fire until the text is edited.
            this.label_FollowUpContentLength.Text = string.Format("1-{0}个字", maxLength);
        }

        /// <summary>
        /// True disables the tabs and brings the waiting panel to the front; false reverses both.
        /// Invoke is synchronous, so a worker-thread caller waits until the UI thread has applied
        /// the change.
        /// </summary>
        private void SetControlForLoadData(bool bOre)
        {
            InvokeControl.Invoke(new MethodInvoker(delegate
            {
                if (bOre)
                {
                    this.tabControl.Enabled = false;
                    this.pnlWaiting.Visible = true;
                    this.pnlWaiting.BringToFront();
                }
                else
                {
                    this.tabControl.Enabled = true;
                    this.pnlWaiting.Visible = false;
                }
            }));
        }

        /// <summary>
        /// Replaces all grid rows with one page. A null list leaves the grid empty, but the pager
        /// is still updated with the counts.
        /// </summary>
        private void BindSGV(List<HouseFollowUp> list, int pagecount, int datacount)
        {
            InvokeControl.Invoke(new MethodInvoker(delegate
            {
                dgv_FollowUp.Rows.Clear();
                if (list != null)
                {
                    foreach (HouseFollowUp item in list)
                    {
                        AddDGVDataFieldRow(item);
                    }
                }
                pager_Log.SetPager(pagecount, datacount);
            }));
        }

        #region 加载数据

        /// <summary>
        /// All three steps share one try, so an exception in LoadHouseInfo or LoadFollowUpType
        /// skips the later steps and only logs the error.
        /// </summary>
        private void LoadData()
        {
            try
            {
                this.LoadHouseInfo();
                this.LoadFollowUpType();
                this.LoadFollowUpList();
            }
            catch (Exception ex)
            {
                LogManager.Error("LoadData error", ex);
            }
        }

        private void LoadHouseInfo()
        {
            string houseInfo = string.Format("[{0} {1} {2} {3} {4}]", _houseData.Title, _houseData.AreaName, _houseData.HouseType, _houseData.HouseFloor, _houseData.BuildArea);
            this.label_HouseInfo.Text = houseInfo;
        }

        /// <summary>
        /// The UI is locked before the work is queued. The worker's finally unlocks it again after
        /// a success, a failure or a null result. The outer catch only covers a failure to queue
        /// the work.
        /// </summary>
        private void LoadFollowUpList()
        {
            try
            {
                this.SetControlForLoadData(true);
                ThreadPool.QueueUserWorkItem(delegate(object a)
                {
                    try
                    {
                        HouseFollowUpSearchResult result = HouseFollowUpM.GetHouseFollowUpList(new HouseFollowUpSearchArgs
                        {
                            HouseId = _houseData.DbId,
                            UserId = HouseGlobal.CurrentUser.UserId,
                            PageSize = _PageSize,
                            PageIndex = this.pager_Log.PageIndex,
                        });

                        // A null result leaves the previous rows in place.
                        if (result != null)
                        {
                            this.BindSGV(result.List, result.PageCount, result.DataCount);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.Error("LoadFollowUpList error", ex);
                    }
                    finally
                    {
                        try
                        {
                            this.SetControlForLoadData(false);
                        }
                        catch (Exception ex)
                        {
                            LogManager.Error("LoadFollowUpList error", ex);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                this.SetControlForLoadData(false);
                LogManager.Error("LoadFollowUpList error", ex);
            }
        }

        private void LoadFollowUpType()
        {
            // Clearing first stops repeated loads from adding duplicate entries. The combo box is
            // not DropDownList, so the user can still type any text, and GetFollowUp limits it to
            // 1 to 10 characters.
            this.comboBox_FollowUpType.Items.Clear();
            this.comboBox_FollowUpType.Items.Add("查看电话");
            this.comboBox_FollowUpType.Items.Add("电话沟通");
            this.comboBox_FollowUpType.Items.Add("实勘看房");
            this.comboBox_FollowUpType.Items.Add("预约看房");
            this.comboBox_FollowUpType.Items.Add("带客户看房");
            this.comboBox_FollowUpType.Items.Add("店面约谈");
            this.comboBox_FollowUpType.Items.Add("其他");
            this.comboBox_FollowUpType.Items.Add("成交");
        }

        /// <summary>
        /// 增加跟进行
        /// </summary>
        /// <param name="followUp"></param>
        private void AddDGVDataFieldRow(HouseFollowUp followUp)
        {
            // Rows.Add() returns the index of the new empty row, which is then filled in place.
            DataGridViewRow row = this.dgv_FollowUp.Rows[this.dgv_FollowUp.Rows.Add()];
            row.Height = 28;
            row.Cells[dgv_FollowUp_Col_FollowUpType.Name].Value = followUp.Type;
            row.Cells[dgv_FollowUp_Col_FollowConent.Name].Value = followUp.Content;
            row.Cells[dgv_FollowUp_Col_FollowTime.Name].Value = followUp.Time.ToString("yyyy.MM.dd HH:mm");
            // Keeps the source object on the row so later code can reach it.
            row.Tag = followUp;
        }

        #endregion

        #region 保存跟进

        /// <summary>
        /// Throws an Exception whose message is meant for the user; button_Save_Click shows it in
        /// label_SaveMsg. Text lengths are counted in UTF-16 chars.
        /// </summary>
        private HouseFollowUp GetFollowUp()
        {
            if (this.comboBox_FollowUpType.Text.Length < 1 || this.comboBox_FollowUpType.Text.Length > 10)
            {
                throw new Exception("[跟进类型] 输入错误，请重新输入");
            }

            if (this.textBox_FollowUpContent.Text.Length < 1 || this.textBox_FollowUpContent.Text.Length > 100)
            {
                throw new Exception("[跟进内容] 输入错误，请重新输入");
            }

            // The time comes from HouseGlobal.SrvDateTime, not from the local clock.
            return new HouseFollowUp(_houseData.DbId, _houseData.UserId)
            {
                Type = this.comboBox_FollowUpType.Text,
                Content = this.textBox_FollowUpContent.Text,
                Time = HouseGlobal.SrvDateTime
            };
        }

        /// <summary>
        /// Turns true after the first successful save and is never reset here.
        /// </summary>
        public bool IsSaveOk = false;
        #endregion

        private void form_OnLoad(object sender, EventArgs e)
        {
            this.LoadData();
        }

        private void button_Save_Click(object sender, EventArgs e)
        {
            try
            {
                HouseFollowUp item = null;

                try
                {
                    // 获得 跟进数据
                    item = this.GetFollowUp();
                    // Replaces the user id taken from _houseData with the current user's id.
                    item.UserId = HouseGlobal.CurrentUser.UserId;

                    HouseFollowUpAddResult result = HouseFollowUpM.SaveHouseFollowUp(new HouseFollowUpAddArgs { HouseFollowUp = item });

                    // Only Code 200 counts as success. Any other code, or a null result, keeps the
                    // entered text so the user can retry.
                    if (result == null || result.Code != 200)
                    {
                        label_SaveMsg.Text = "发生错误，请稍后再试.";
                        return;
                    }
                    else
                    {
                        IsSaveOk = true;
                    }
                }
                catch (Exception ex)
                {
                    // Validation messages from GetFollowUp are shown here, and the inputs are
                    // kept.
                    label_SaveMsg.Text = ex.Message;
                    return;
                }

                // 清空 数据
                this.comboBox_FollowUpType.Text = string.Empty;
                this.textBox_FollowUpContent.Text = string.Empty;
                this.label_SaveMsg.Text = string.Empty;

                // 加载保存的跟进
                this.AddDGVDataFieldRow(item);

                // 选中 跟进记录 tab
                this.tabControl.SelectedIndex = 0;

                this.LoadFollowUpList();
            }
            catch (Exception ex)
            {
                LogManager.Error("button_Save_Click error", ex);
            }
        }

        private void linkLabel_Refresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                this.LoadFollowUpList();
            }
            catch (Exception ex)
            {
                LogManager.Error("linkLabel_Refresh_LinkClicked error", ex);
            }
        }

        /// <summary>
        /// Prepares the form to be hosted inside another control. It hides the header and moves
        /// tabControl to label_HouseInfo's location, for example from (3, 40) to (5, 8). It then
        /// loads data right away, and later UI updates go through invokeControl.
        /// </summary>
        public void InHouseEditFormOnLoad(Control invokeControl)
        {
            _invokeControl = invokeControl;

            this.FormBorderStyle = FormBorderStyle.None;
            this.TopLevel = false;

            this.panel_HouseInfo.Visible = false;
            this.tabControl.Location = label_HouseInfo.Location;
            this.panel_DataList.AutoScroll = true;
            this.tabControl.Height = 600;

            form_OnLoad(null, null);
        }

    }
}
