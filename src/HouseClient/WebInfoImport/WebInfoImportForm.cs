/*
 * Runs a dialog that imports property listings from a chosen website. 确定 builds a
 * WebInfoImportBase through ImportCreateManager for the selected site and usages, then hands Start
 * to PostThreadManager. Start logs in through the tool's HousePost, which can ask for a picture
 * code shown in Panel_ImageCode. Listed items come back through GetNewViewData into dgv_Rent or
 * dgv_Sell, and each row's Tag holds its ImportDataItem. 导入 copies the checked rows into
 * dgv_Selected and runs _import.Import, whose callbacks update each row's result. Control updates
 * go through Invoke, and IsRunning is read from but_Selected.Enabled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using HouseClient.WebInfoExtracter;
using Gipmis.Client.Controls;

namespace HouseClient.WebInfoImport
{
    /// <summary>
    /// 导入网络房源
    /// </summary>
    public partial class WebInfoImportForm : Form
    {
        /// <summary>
        /// Only builds the controls; nothing is bound until Run is called. DefaultWebsiteKey is
        /// read only during Run, so it takes effect only if it is set before that call.
        /// </summary>
        public WebInfoImportForm()
        {
            InitializeComponent();
        }

        #region 主要流程

        /// <summary>
        /// 启动
        /// </summary>
        public void Run()
        {
            // Entry point after construction. Any exception from loading is logged rather than
            // thrown to the caller, so the form keeps whatever state it had reached.
            try
            {
                LoadData();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("Run", ex);
            }
        }//end method

        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            try
            {
                // Order matters: the website list must be bound before the default can be looked
                // up among its items, and the accounts depend on whichever website ends up
                // selected.
                LoadWebsite();
                LoadDefaultWebsite();
                LoadUser();

                // Puts buttons, panels and grids into their idle state and moves dgv_Selected over
                // the tab panel.
                SetControlsForInit();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("LoadData", ex);
            }
        }//end method

        /// <summary>
        /// 加载网站
        /// </summary>
        private void LoadWebsite()
        {
            try
            {
                // With no supported website, a single placeholder entry keyed "null" is bound. The
                // combo box then still has an ImportWebsite selected, so the key and name helpers
                // return that entry's values.
                if (WebInfoImportGlobal.WebsiteList.Count == 0)
                {
                    Lab_Msg.Text = "您所在地区没有支持可导入房源的网站";

                    List<ImportWebsite> nulllist = new List<ImportWebsite>();
                    nulllist.Add(new ImportWebsite("null", "您所在地区不支持", null));

                    // DataSource is cleared before the new assignment so the list is rebound from
                    // scratch. Each change of selection raises
                    // comBox_Websites_SelectedIndexChanged, which reloads the accounts and the
                    // usage boxes.
                    this.comBox_Websites.DataSource = null;
                    this.comBox_Websites.DataSource = nulllist;
                    comBox_Websites.SelectedIndex = 0;
                }
                else
                {
                    this.comBox_Websites.DataSource = null;
                    this.comBox_Websites.DataSource = WebInfoImportGlobal.WebsiteList;

                    // Selects the first website; LoadDefaultWebsite may move the selection
                    // afterwards.
                    comBox_Websites.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("LoadWebsite", ex);
            }
        }//end method

        /// <summary>
        /// 加载默认网站
        /// </summary>
        private void LoadDefaultWebsite()
        {
            // Failures here are swallowed without logging, so a failed lookup leaves the earlier
            // selection in place.
            try
            {
                // -1 means no match, and then the selection made by LoadWebsite stays. Example:
                // with items keyed A, B and C and DefaultWebsiteKey B, selectedIndex becomes 1.
                int selectedIndex = -1;
                for (int i = 0; i < comBox_Websites.Items.Count; i++)
                {
                    ImportWebsite wi = (ImportWebsite)comBox_Websites.Items[i];
                    // DefaultWebsiteKey is the public field the caller sets before Run. Keys are
                    // compared through FFHelper.EqualsString, and the first matching item wins.
                    if (FFHelper.EqualsString(wi.Key, DefaultWebsiteKey))
                    {
                        selectedIndex = i;
                        break;
                    }//end if
                }//next

                if (selectedIndex >= 0)
                {
                    comBox_Websites.SelectedIndex = selectedIndex;
                }//end if
            }
            catch
            { ; }
        }//end method

        /// <summary>
        /// 加载用户
        /// </summary>
        private void LoadUser()
        {
            try
            {
                // Finds the PostWebSite whose SiteKeyName equals the selected import website key
                // and keeps that match in _webSite.
                _webSite = PostWebSiteManager.Instance.WebSiteList.Find(ws => ws.SiteKeyName == GetSelectWebsiteKey());
                if (_webSite.SiteUsers != null)
                {
                    // Rebinding replaces the previous site's accounts. The first account is
                    // preselected only when the site has any, and but_Selected_Click checks that
                    // same item count before starting.
                    comBox_Users.DataSource = null;
                    comBox_Users.DataSource = _webSite.SiteUsers;

                    if (comBox_Users.Items.Count > 0)
                    {
                        comBox_Users.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("LoadUser", ex);
            }
        }//end method

        /// <summary>
        /// 加载用途
        /// </summary>
        private void LoadSubType()
        {
            try
            {
                // All three usage boxes are first reset to disabled and unchecked, so boxes from
                // the previously selected website don't carry over.
                checkBox_House.Enabled = false;
                checkBox_House.Checked = false;
                checkBox_Shop.Enabled = false;
                checkBox_Shop.Checked = false;
                checkBox_Office.Enabled = false;
                checkBox_Office.Checked = false;

                ImportWebsite wi = this.comBox_Websites.SelectedItem as ImportWebsite;
                // Each usage the website supports is enabled and checked. Example: a
                // SupportSubTypeList of 住宅 and 写字楼 leaves those two boxes checked and 商铺 disabled,
                // and GetSelectSubTypeList then returns [住宅, 写字楼].
                foreach (HouseDataSubType subtype in wi.SupportSubTypeList)
                {
                    switch (subtype)
                    {
                        case HouseDataSubType.住宅:
                            checkBox_House.Enabled = true;
                            checkBox_House.Checked = true;
                            break;
                        case HouseDataSubType.商铺:
                            checkBox_Shop.Enabled = true;
                            checkBox_Shop.Checked = true;
                            break;
                        case HouseDataSubType.写字楼:
                            checkBox_Office.Enabled = true;
                            checkBox_Office.Checked = true;
                            break;
                    }//end switch
                }//next
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("LoadUser", ex);
            }
        }//end method

        /// <summary>
        /// 加载导入工具
        /// </summary>
        private void LoadImport()
        {
            try
            {
                // A new import tool is built on each 确定 click from the current website key and the
                // checked usages. _import has to be assigned before GetSelectedUser runs, because
                // that method reads _import.WebsiteKey.
                _import = ImportCreateManager.Create(GetSelectWebsiteKey(), GetSelectSubTypeList());
                _import.CurrentSiteUser = GetSelectedUser();
                // These delegates are how the import tool reports back: each new list item, the
                // end of listing, the start and end of each item's import, and the end of the
                // whole import. The handlers marshal their control updates with Invoke.
                _import.GetNewViewDataHandler = GetNewViewData;
                _import.LoadViewDataOverHandler = LoadViewDataOver;
                _import.ImportItemDataBeginHandler = GetHouseDataBegin;
                _import.ImportItemDataEndHandler = GetHouseDataEnd;
                _import.ImportOverHandler = ImportOver;
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("LoadImport", ex);
            }
        }//end method

        /// <summary>
        /// 开始
        /// </summary>
        private void Start()
        {
            try
            {
                // Login finishes through a callback. On success the view list is loaded. Otherwise
                // the message is shown with every CR/LF sequence stripped so it stays on one line
                // in Lab_Msg, or 验证失败 is shown when the message is empty.
                Login((isLogin, msg) =>
                {
                    if (isLogin)
                    {
                        LoadViewList();
                    }
                    else
                    {
                        ShowMsg(string.IsNullOrEmpty(msg) ? "验证失败" : FFHelper.ClearStrings(msg, new string[] { "\r\n", "\r", "\n" }));
                    }//end if
                });
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("Start", ex);
            }
        }//end method

        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="callback">回调函数</param>
        private void Login(Action<bool, string> callback)
        {
            try
            {
                ShowMsg("正在登陆,请稍等...");

                // HousePost is set up before every login: this form is its InvokeControl and
                // picture-code requests go to SiteInputImageCodeProc. The three proxy delegates
                // are copied from the public fields here, so later changes to those fields apply
                // only from the next login.
                _import.HousePost.InvokeControl = this;
                _import.HousePost.CurrentSiteUser = GetSelectedUser();
                _import.HousePost.UserInputImageCode = SiteInputImageCodeProc;
                _import.HousePost.GetCurrentProxyHanlder = GetCurrentProxyHanlder;
                _import.HousePost.GetProxyUrlHandler = GetProxyUrlHandler;
                _import.HousePost.GetCurrentProxyDocumentHandler = GetCurrentProxyDocumentHandler;

                // Credentials come from the SiteUserInfo just stored on HousePost. An exception
                // thrown by the caller's callback is caught here, then logged and reported in
                // Lab_Msg, so it does not escape into HousePost.
                _import.HousePost.Login(_import.HousePost.CurrentSiteUser.UserName, _import.HousePost.CurrentSiteUser.Password, 
                    (isLogin, msg) =>
                {
                    try
                    {
                        callback(isLogin, msg);
                    }
                    catch (Exception ex)
                    {
                        SetControlsForError();
                        RemindLogManager.Error("CheckWebSiteAccout error", ex);
                    }
                });
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("CheckWebSiteAccout", ex);
            }
        }//end method

        /// <summary>
        /// 输入验证码
        /// </summary>
        /// <param name="args">参数</param>
        private void SiteInputImageCodeProc(InputImageCodeArgs args)
        {
            try
            {
                // Stores the args for SubmitImageCode and shows the picture with an empty entry
                // box. Invoke runs this on the UI thread, and Control.Invoke blocks the calling
                // thread until the update is done.
                this.Invoke((MethodInvoker)(() =>
                {
                    _inputImageCodeArgs = args;
                    this.Panel_ImageCode.Visible = true;
                    this.Pic_ImageCode.Image = args.Img;
                    this.Txt_ImageCode.Text = string.Empty;
                    this.But_Submit.Enabled = true;
                }));  
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("SiteInputImageCodeProc", ex);
            }
        }//end method

        /// <summary>
        /// 提交验证码
        /// </summary>
        private void SubmitImageCode()
        {
            try
            {
                // Uses the HousePost carried by the stored args, so SiteInputImageCodeProc must
                // have run first. The result is marshalled back to InputImageCodeProc on the UI
                // thread.
                _inputImageCodeArgs.HousePost.InputImageCodeCallback(this.Txt_ImageCode.Text, (result, msg) =>
                {
                    try
                    {
                        this.Invoke(new Action<bool, string>(InputImageCodeProc), new object[]{ result, msg });
                    }
                    catch (Exception ex)
                    {
                        SetControlsForError();
                        RemindLogManager.Error("SubmitImageCode", ex);
                    }
                });
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("SubmitImageCode", ex);
            }
        }//end method

        /// <summary>
        /// 验证码输入后的处理
        /// </summary>
        /// <param name="result">返回值</param>
        /// <param name="msg">信息</param>
        private void InputImageCodeProc(bool result, string msg)
        {
            try
            {
                // On success the picture panel is hidden. On failure a new picture is fetched
                // through ReGetImageCode, and 提交, which But_Submit_Click disabled, is enabled
                // again for another try.
                if (result)
                {
                    Panel_ImageCode.Visible = false;
                }
                else
                {
                    ShowMsg(string.IsNullOrEmpty(msg) ? "图验不正确" : msg);

                    Pic_ImageCode.Image = _inputImageCodeArgs.HousePost.ReGetImageCode();
                    But_Submit.Enabled = true;
                }//end if
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("InputImageCodeProc", ex);
            }
        }//end method

        /// <summary>
        /// 加载列表
        /// </summary>
        private void LoadViewList()
        {
            try
            {
                // Items arrive afterwards through GetNewViewData, one per call, and
                // LoadViewDataOver marks the end of the list.
                ShowMsg("登陆成功,正在为您显示房源列表,请稍等...");
                
                _import.LoadViewList();
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("LoadViewList", ex);
            }
        }//end method

        /// <summary>
        ///  获取到新的房源
        /// </summary>
        /// <param name="item">项目</param>
        private void GetNewViewData(ImportDataItem item)
        {
            try
            {
                // The counts are read from the tool's ImportData lists each time an item arrives,
                // so the label tracks progress while rows are being added.
                ShowMsg(string.Format("正在为您显示房源列表( 出售:{0} 出租:{1} ) 请稍等...", _import.ImportData.SellList.Count, _import.ImportData.RentList.Count));

                AddDataGridView(item);
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("GetNewViewData", ex);
            }
        }//end method

        /// <summary>
        /// 添加到本地控件
        /// </summary>
        /// <param name="item">项目</param>
        private void AddDataGridView(ImportDataItem item)
        {
            try
            {
                DataGridView dgv = null;
                // Rental items go to dgv_Rent; every other type goes to dgv_Sell.
                if (item.ViewData.Type == HouseDataType.出租)
                {
                    dgv = this.dgv_Rent;
                }
                else
                {
                    dgv = this.dgv_Sell;
                }//end if
                // Rows are added inside Invoke because this method also runs from the import
                // tool's callback. Column names are built to match the Designer's names; for
                // example, a rent item writes dgv_Rent_Col_ChkBox, dgv_Rent_Col_SubType and
                // dgv_Rent_Col_Info.
                this.Invoke((MethodInvoker)(() =>
                {
                    int index = dgv.Rows.Add();
                    // New rows start checked, so every listed item is selected for import until
                    // the user unchecks it. The Tag keeps the ImportDataItem that
                    // GetSelectViewData and OpenHouseDataInIE read back.
                    dgv.Rows[index].Cells[string.Format("dgv_{0}_Col_ChkBox", item.ViewData.Type == HouseDataType.Rent ? "Rent" : "Sell")].Value = true;
                    dgv.Rows[index].Cells[string.Format("dgv_{0}_Col_SubType", item.ViewData.Type == HouseDataType.Rent ? "Rent" : "Sell")].Value = GetSubTypeText(item.ViewData.SubType);
                    dgv.Rows[index].Cells[string.Format("dgv_{0}_Col_Info", item.ViewData.Type == HouseDataType.Rent ? "Rent" : "Sell")].Value = item.ViewData.SimpleInfo;
                    dgv.Rows[index].Tag = item;
                }));
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("AddDataGridView", ex);
            }
        }//end method

        /// <summary>
        /// 加载完毕
        /// </summary>
        private void LoadViewDataOver()
        {
            try
            {
                // Rent is listed before sell here. Example: 4 rent items and 6 sell items give
                // 加载完成( 出租:4 出售:6 ).
                ShowMsg(string.Format("加载完成( 出租:{0} 出售:{1} ),请选择您要导入的房源后点击[导入]", _import.ImportData.RentList.Count, _import.ImportData.SellList.Count));
                // Enables 导入 while 确定 stays disabled, so IsRunning remains true between the end of
                // listing and the start of importing.
                SetControlsForLoadViewDataOver();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("LoadViewDataOver", ex);
            }
        }//end method

        /// <summary>
        /// 加载已选房源
        /// </summary>
        /// <param name="list"></param>
        private void LoadSelectedViewData(List<ImportDataItem> list)
        {
            try
            {
                // One Invoke per item adds its row to dgv_Selected. The hidden Id column is what
                // GetHouseDataBegin and GetHouseDataEnd match on, and every result cell starts as
                // 等待中....
                foreach (ImportDataItem item in list)
                {
                    this.Invoke((MethodInvoker)(() =>
                    {
                        int index = this.dgv_Selected.Rows.Add();
                        this.dgv_Selected.Rows[index].Cells["dgv_Selected_Col_Id"].Value = item.ViewData.Id;
                        this.dgv_Selected.Rows[index].Cells["dgv_Selected_Col_SubType"].Value = this.GetSubTypeText(item.ViewData.SubType);
                        this.dgv_Selected.Rows[index].Cells["dgv_Selected_Col_Type"].Value = (item.ViewData.Type == HouseDataType.出租 ? "出租" : "出售");
                        this.dgv_Selected.Rows[index].Cells["dgv_Selected_Col_Info"].Value = item.ViewData.SimpleInfo;
                        this.dgv_Selected.Rows[index].Cells["dgv_Selected_Col_Result"].Value = "等待中...";
                        this.dgv_Selected.Rows[index].Tag = item;
                    }));
                }//next
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("LoadSelectedViewData", ex);
            }
        }//end method

        /// <summary>
        /// 正在导入房源信息
        /// </summary>
        /// <param name="item">已选房源</param>
        private void GetHouseDataBegin(ImportDataItem item)
        {
            try
            {
                this.Invoke((MethodInvoker)(() =>
                {
                // Scans for the first row whose hidden Id text equals the item's Id and marks it
                // 正在导入. Rows are not indexed, so the cost of each lookup grows with the number of
                // selected items.
                foreach (DataGridViewRow dgvRow in this.dgv_Selected.Rows)
                {
                    if (dgvRow.Cells["dgv_Selected_Col_Id"].Value.ToString() == item.ViewData.Id)
                    {
                        dgvRow.Cells["dgv_Selected_Col_Result"].Value = "正在导入";
                        break;
                    }//end if
                }//next
                }));
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("GetHouseDataBegin", ex);
            }
        }//end method

        /// <summary>
        /// 房源信息导入完毕
        /// </summary>
        /// <param name="success">导入结果</param>
        /// <param name="item">已选房源</param>
        private void GetHouseDataEnd(bool success, ImportDataItem item)
        {
            try
            {
                // Progress comes from ImportData's counters. Example: ImportOverCount 3 and
                // ImportAllCount 10 show 已完成 3/10.
                ShowMsg(string.Concat("已完成 ", _import.ImportData.ImportOverCount, "/", _import.ImportData.ImportAllCount, " . 导入过程较慢,请耐心等待..."));

                this.Invoke((MethodInvoker)(() =>
                {
                // Uses the same first-match lookup by Id as GetHouseDataBegin. Success shows a
                // green 已导入; failure shows a red 导入失败.
                foreach (DataGridViewRow dgvRow in this.dgv_Selected.Rows)
                {
                    if (dgvRow.Cells["dgv_Selected_Col_Id"].Value.ToString() == item.ViewData.Id)
                    {
                        if (success)
                        {
                            dgvRow.Cells["dgv_Selected_Col_Result"].Style.ForeColor = System.Drawing.Color.Green;
                            dgvRow.Cells["dgv_Selected_Col_Result"].Value = "已导入";
                        }
                        else
                        {
                            dgvRow.Cells["dgv_Selected_Col_Result"].Style.ForeColor = System.Drawing.Color.Red;
                            dgvRow.Cells["dgv_Selected_Col_Result"].Value = "导入失败";
                        }//end if
                        break;
                    }//end if
                }//next
                }));
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("GetHouseDataEnd", ex);
            }
        }//end method

        /// <summary>
        /// 全部导入完毕
        /// </summary>
        private void ImportOver()
        {
            try
            {
                // SetControlsForOver re-enables 确定 and the settings panel, which ends IsRunning
                // and lets the user start another import.
                ShowMsg("导入完成. 点击 [关闭] 关闭当前窗口. 您也可以继续导入房源");
                SetControlsForOver();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error("GetHouseDataEnd", ex);
            }
        }//end method

        #endregion

        #region  界面操作

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void but_Close_Click(object sender, EventArgs e)
        {
            // Closing goes through WebInfoImportForm_FormClosing, which deals with any running
            // thread.
            this.Close();
        }//end method

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void but_Selected_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty account list means the site has no bound account. The site name in the
                // message comes from the selected ImportWebsite.
                if (comBox_Users.Items.Count < 1)
                {
                    MessageBox.Show("[" + GetSelectWebsiteName() + "]没有绑定端口,请先绑定端口.");
                }
                else
                {
                    // At least one usage must be checked, because the import tool is created for
                    // the checked usages only.
                    List<HouseDataSubType> subtypes = GetSelectSubTypeList();
                    if (subtypes.Count < 1)
                    {
                        MessageBox.Show("请选择[用途].");
                        return;
                    }

                    // Controls are locked first, which disables 确定 and so makes IsRunning true.
                    // Next the import tool is created on the UI thread, and only then is Start
                    // handed to PostThreadManager. The returned Thread is kept in _thread so it
                    // can be aborted on close or import.
                    SetControlsForStart();
                    LoadImport();
                    _thread = PostThreadManager.Instace.GetUseThread(new Action(Start), null);
                }
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("but_Selected_Click", ex);
            }
        }//end method

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void but_Cancel_Click(object sender, EventArgs e)
        {
            // Same as 关闭: the closing handler decides whether to ask for confirmation and abort.
            this.Close();
        }//end method

        /// <summary>
        /// 导入
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void but_Import_Click(object sender, EventArgs e)
        {
            try
            {
                // Rent rows are gathered before sell rows, so the selected list and dgv_Selected
                // keep that order. Example: 2 checked rent rows and 3 checked sell rows give a
                // list of 5 and the prompt 2条出租房源 3条出售房源.
                List<ImportDataItem> list = new List<ImportDataItem>();
                List<ImportDataItem> rentlist = GetSelectViewData(HouseDataType.出租, this.dgv_Rent);
                List<ImportDataItem> selllist = GetSelectViewData(HouseDataType.出售, this.dgv_Sell);
                foreach (ImportDataItem ri in rentlist)
                {
                    list.Add(ri); 
                }
                foreach (ImportDataItem si in selllist)
                {
                    list.Add(si); 
                }
                
                if (list.Count == 0)
                {
                    MessageBox.Show("您没有选择要导入的房源，请先选择要导入的房源.");
                    return;
                }//end if

                if (DialogResult.OK == MessageBox.Show(
                    "您选择了:    " + rentlist.Count + "条出租房源  " + selllist.Count + "条出售房源" + "\r\n\r\n\r\n" +
                    "点击 [确定] 开始导入" + "\r\n" +
                    "点击 [取消] 重新选择", "确认导入", MessageBoxButtons.OKCancel))
                {
                    // dgv_Selected takes the tab panel's place, since SetControlsForInit moved it
                    // there. It is cleared first so a second import starts with a fresh list.
                    but_Import.Enabled = false;
                    panel_TabControl.Visible = false;
                    dgv_Selected.Rows.Clear();
                    dgv_Selected.Visible = true;

                    LoadSelectedViewData(list);
                    ShowMsg("正在导入,请耐心等待...");
                    // SelectList is set before the import thread starts, so Import works on the
                    // new selection.
                    _import.ImportData.SelectList = list;

                    //终止当前的线程
                    if (_thread != null)
                    {
                        // The listing thread, if one is still held, is aborted and any failure
                        // from the abort is ignored. The import then gets its own thread in
                        // _thread.
                        try
                        {
                            _thread.Abort();
                            _thread = null;
                        }
                        catch
                        { ; }
                    }//end if
                    _thread = PostThreadManager.Instace.GetUseThread(new Action(_import.Import), null);
                }
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("but_Import_Click", ex);
            }
        }//end method

        /// <summary>
        /// 提交图验
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void But_Submit_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty code is rejected in Lab_Msg and focus returns to the entry box.
                // Otherwise 提交 stays disabled until InputImageCodeProc reports a failure, so only
                // one code is sent per picture.
                if (string.IsNullOrEmpty(this.Txt_ImageCode.Text))
                {
                    ShowMsg("请输入验证码");
                    this.Txt_ImageCode.Select();
                    return;
                }

                But_Submit.Enabled = false;
                SubmitImageCode();
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("But_Submit_Click", ex);
            }
        }//end method

        /// <summary>
        /// 出租全选
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void but_Rent_SelectAll_Click(object sender, EventArgs e)
        {
            try
            {
                // All four select buttons share SelectAll; they differ only in the list type and
                // the value written.
                SelectAll(HouseDataType.出租, true);
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("but_Rent_SelectAll_Click", ex);
            }
        }//end method

        /// <summary>
        /// 出售全选
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void but_Sell_SelectAll_Click(object sender, EventArgs e)
        {
            try
            {
                SelectAll(HouseDataType.出售, true);
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("but_Sell_SelectAll_Click", ex);
            }
        }//end method

        /// <summary>
        /// 出租取消
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void but_Rent_SelectAllCancel_Click(object sender, EventArgs e)
        {
            try
            {
                SelectAll(HouseDataType.出租, false);
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("but_Rent_SelectAllCancel_Click", ex);
            }
        }//end method

        /// <summary>
        /// 出售取消
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void but_Sell_SelectAllCancel_Click(object sender, EventArgs e)
        {
            try
            {
                SelectAll(HouseDataType.出售, false);
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("but_Sell_SelectAllCancel_Click", ex);
            }
        }//end method

        /// <summary>
        /// 在浏览器中打开出租信息
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void dgv_Rent_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Only clicks in the info link column open a browser; see OpenHouseDataInIE.
                OpenHouseDataInIE(HouseDataType.出租, sender as DataGridView, e);
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("dgv_Rent_CellContentClick", ex);
            }
        }//end method

        /// <summary>
        /// 在浏览器中打开出售信息
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void dgv_Sell_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                OpenHouseDataInIE(HouseDataType.出售, sender as DataGridView, e);
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("dgv_Sell_CellContentClick", ex);
            }
        }//end method

        /// <summary>
        /// 在浏览器中打开导入信息
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void dgv_Selected_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Reacts only to the link column. The row's Tag supplies the URL passed to
                // iexplore.exe.
                string name = dgv_Selected.Columns[e.ColumnIndex].Name;
                if (name == "dgv_Selected_Col_Info")
                {
                    ImportDataItem item = dgv_Selected.Rows[e.RowIndex].Tag as ImportDataItem;
                    System.Diagnostics.Process.Start("iexplore.exe", item.ViewData.Url);
                }
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("dgv_Selected_CellContentClick", ex);
            }
        }//end method

        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void WebInfoImportForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // IsRunning is true from 确定 until ImportOver, so closing during login, listing or
                // importing asks for confirmation. OK aborts the worker thread and closes the
                // form; Cancel keeps it open. At any other time a leftover thread is aborted
                // without asking.
                if (IsRunning)
                {
                    if (DialogResult.OK == MessageBox.Show("您确定要取消吗?", "确认取消", MessageBoxButtons.OKCancel))
                    {
                        if (_thread != null)
                        {
                            _thread.Abort();
                        }
                    }
                    else
                    {
                        e.Cancel = true;
                    }//end if
                }
                else
                {
                    if (_thread != null)
                    {
                        _thread.Abort();
                    }
                }//end if
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("but_Cancel_Click", ex);
            }
        }//end method

        /// <summary>
        /// 出租搜索
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void txtBox_RentKeyword_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // On every keystroke the grid is emptied and refilled from
                // ImportData.GetViewDataList for the keyword. Refilled rows come back checked,
                // because AddDataGridView sets the check box to true.
                this.dgv_Rent.Rows.Clear();
                SetSearchResult(HouseDataType.出租, this.txtBox_RentKeyword.Text);
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("txtBox_RentKeyword_TextChanged", ex);
            }
        }//end method

        /// <summary>
        /// 出售搜索
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void txtBox_SellKeyword_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.dgv_Sell.Rows.Clear();
                SetSearchResult(HouseDataType.出售, this.txtBox_SellKeyword.Text);
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("txtBox_SellKeyword_TextChanged", ex);
            }
        }//end method

        /// <summary>
        /// 网站改变
        /// </summary>
        /// <param name="sender">源</param>
        /// <param name="e">参数</param>
        private void comBox_Websites_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Accounts are reloaded for the new site before the usage boxes are reset.
                LoadUser();
                LoadSubType();
            }
            catch (Exception ex)
            {
                SetControlsForError();
                RemindLogManager.Error("comBox_Websites_SelectedIndexChanged", ex);
            }
        }//end method

        #endregion

        #region 辅助方法

        /// <summary>
        /// 得到网站KeyName
        /// </summary>
        /// <returns>网站KeyName</returns>
        private string GetSelectWebsiteKey()
        {
            // Returns an empty string when nothing is selected, and LoadUser then uses that empty
            // string as its search key.
            ImportWebsite wi = comBox_Websites.SelectedItem as ImportWebsite;
            return wi != null ? wi.Key : string.Empty;
        }//end method

        /// <summary>
        /// 得到选择的网站
        /// </summary>
        /// <returns>网站名称</returns>
        private string GetSelectWebsiteName()
        {
            // Used only in the no-account message; it is empty when nothing is selected.
            ImportWebsite wi = comBox_Websites.SelectedItem as ImportWebsite;
            return wi != null ? wi.Name : string.Empty;
        }//end method

        /// <summary>
        /// 得到选择
        /// </summary>
        /// <returns>当前账号</returns>
        private SiteUserInfo GetSelectedUser()
        {
            SiteUserInfo result;
            PostWebSiteUser wsu = null;
            // The combo box is read through Invoke because Login may call this off the UI thread.
            // When called from the UI thread, Control.Invoke runs the delegate directly.
            this.Invoke((MethodInvoker)(() =>
            {
                wsu = comBox_Users.SelectedItem as PostWebSiteUser;
            }));
            // SiteName is the import tool's WebsiteKey, so LoadImport must already have assigned
            // _import. A fresh SiteUserInfo is built on each call.
            result = new SiteUserInfo() 
            {
                SiteName = _import.WebsiteKey,
                UserName = wsu.UserName,
                Password = wsu.Password
            };
            return result;
        }//end method

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void SetControlsForInit()
        {
            // Idle state: the settings panel and 确定 are enabled, 导入 and 取消 are disabled, 关闭 is
            // hidden and the picture-code panel is cleared.
            this.Lab_Msg.Text = "选择账号后点击[确定]开始导入房源.";
            this.panel_Args.Enabled = true;
            this.but_Selected.Enabled = true;
            this.but_Import.Enabled = false;
            this.but_Cancel.Enabled = false;
            this.but_Close.Visible = false;
            this.Panel_ImageCode.Visible = false;
            this.Pic_ImageCode.Image = null;
            this.Txt_ImageCode.Text = string.Empty;
            panel_TabControl.Visible = true;
            dgv_Selected.Visible = false;
            // The Designer places dgv_Selected at (661, 139), outside the 642-wide client area.
            // Moving it to panel_TabControl's location (10, 139) lets the two controls swap places
            // by visibility alone.
            dgv_Selected.Location = new Point(panel_TabControl.Location.X, panel_TabControl.Location.Y);

            // Double buffering on the three grids is switched on here, through HouseHelper.
            HouseHelper.SetDoubleBuffered(dgv_Rent, true);
            HouseHelper.SetDoubleBuffered(dgv_Sell, true);
            HouseHelper.SetDoubleBuffered(dgv_Selected, true);
        }//end method

        /// <summary>
        /// 出现问题的控件处理
        /// </summary>
        private void SetControlsForError()
        {
            // Only the message changes; every button keeps its current state.
            ShowMsg("操做失败,请联系客服.");
        }//end method

        /// <summary>
        /// 登陆虚拟控件
        /// </summary>
        private void SetControlsForStart()
        {
            try
            {
                // Login and listing state: the settings panel and 确定 are locked, 取消 is enabled,
                // both listing grids are emptied and the tab panel is shown in place of
                // dgv_Selected. Exceptions, such as one from Invoke on a disposed form, are
                // swallowed.
                this.Invoke((MethodInvoker)(() =>
                {
                    this.panel_Args.Enabled = false;
                    this.but_Selected.Enabled = false;
                    this.but_Import.Enabled = false;
                    this.but_Cancel.Enabled = true;
                    this.but_Close.Visible = false;
                    this.dgv_Rent.Rows.Clear();
                    this.dgv_Sell.Rows.Clear();
                    panel_TabControl.Visible = true;
                    dgv_Selected.Visible = false;
                    this.Panel_ImageCode.Visible = false;
                    this.Pic_ImageCode.Image = null;
                    this.Txt_ImageCode.Text = string.Empty;
                }));  
            }
            catch
            { ; }
        }//end method

        /// <summary>
        /// 入库虚拟控件
        /// </summary>
        private void SetControlsForOver()
        {
            try
            {
                // Finished state: 确定 and the settings panel work again for another run, 导入 stays
                // off until a new listing completes, and 关闭 appears.
                this.Invoke((MethodInvoker)(() =>
                {
                    this.panel_Args.Enabled = true;
                    this.but_Selected.Enabled = true;
                    this.but_Import.Enabled = false;
                    this.but_Cancel.Enabled = true;
                    this.but_Close.Visible = true;
                    this.Panel_ImageCode.Visible = false;
                    this.Pic_ImageCode.Image = null;
                    this.Txt_ImageCode.Text = string.Empty;
                })); 
            }
            catch
            { ; }
        }//end method

        /// <summary>
        /// 加载房源数据完毕
        /// </summary>
        private void SetControlsForLoadViewDataOver()
        {
            try
            {
                // Only these two buttons change; the settings panel stays locked from
                // SetControlsForStart.
                this.Invoke((MethodInvoker)(() =>
                {
                    this.but_Selected.Enabled = false;
                    this.but_Import.Enabled = true;
                })); 
            }
            catch
            { ; }
        }//end method

        /// <summary>
        /// 显示信息
        /// </summary>
        /// <param name="msg">信息</param>
        private void ShowMsg(string msg)
        {
            try
            {
                // Every status message passes through here so that callers on other threads can
                // update Lab_Msg. Any failure is ignored, so a status update never interrupts the
                // calling flow.
                this.Invoke((MethodInvoker)(() =>
                {
                    this.Lab_Msg.Text = msg;
                })); 
            }
            catch
            { ; }
        }//end method

        /// <summary>
        /// 全选/取消当前列表的所有房源
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="selected">全选/取消</param>
        private void SelectAll(HouseDataType type, bool selected)
        {
            // Writes the given value into every row's check box cell in the chosen list and skips
            // cells that are not a DataGridViewCheckBoxCell. Rows removed by a search are no
            // longer in the grid, so they are not touched.
            DataGridView dgv = null;
            if (type == HouseDataType.出租)
            {
                dgv = this.dgv_Rent;
            }
            else
            {
                dgv = this.dgv_Sell;
            }//end if
            foreach (DataGridViewRow dgvRow in dgv.Rows)
            {
                DataGridViewCheckBoxCell cell = dgvRow.Cells[string.Format("dgv_{0}_Col_ChkBox", type == HouseDataType.Rent ? "Rent" : "Sell")] as DataGridViewCheckBoxCell;
                if (cell != null)
                {
                    cell.Value = selected;
                }//end if
            }//next
        }//end method

        /// <summary>
        /// 浏览器中打开房源信息
        /// </summary>
        private void OpenHouseDataInIE(HouseDataType type, DataGridView dgv, DataGridViewCellEventArgs e)
        {
            try
            {
                // The column name is compared with the info column for the type, for example
                // dgv_Sell_Col_Info for the sell grid. Exceptions are logged with only the
                // exception text.
                string name = dgv.Columns[e.ColumnIndex].Name;
                if (name == string.Format("dgv_{0}_Col_Info", type == HouseDataType.Rent ? "Rent" : "Sell"))
                {
                    ImportDataItem item = dgv.Rows[e.RowIndex].Tag as ImportDataItem;
                    System.Diagnostics.Process.Start("iexplore.exe", item.ViewData.Url);
                }//end if
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
            }
        }//end method

        /// <summary>
        /// 得到选择的房源
        /// </summary>
        private List<ImportDataItem> GetSelectViewData(HouseDataType type, DataGridView dgv)
        {
            // Collects the Tag items of checked rows. Check values are bools written by
            // AddDataGridView, SelectAll or the user, so ToString gives True or False, both of
            // which bool.Parse accepts.
            List<ImportDataItem> result = new List<ImportDataItem>();
            foreach (DataGridViewRow dgvRow in dgv.Rows)
            {
                DataGridViewCheckBoxCell cell = dgvRow.Cells[string.Format("dgv_{0}_Col_ChkBox", type == HouseDataType.Rent ? "Rent" : "Sell")] as DataGridViewCheckBoxCell;
                if (cell != null)
                {
                    bool v = bool.Parse(cell.Value.ToString());
                    if (v)
                    {
                        result.Add(dgvRow.Tag as ImportDataItem);
                    }
                }//end if

            }//next
            return result;
        }//end method

        /// <summary>
        /// 搜索房源
        /// </summary>
        private void SetSearchResult(HouseDataType type, string keyword)
        {
            // Items come from ImportData rather than from the grid. Each one goes through
            // AddDataGridView, which picks the grid by the item's own type.
            List<ImportDataItem> list = _import.ImportData.GetViewDataList(type, keyword);
            foreach (ImportDataItem item in list)
            {
                AddDataGridView(item);
            }//next
        }//end method

        /// <summary>
        /// 得到用途
        /// </summary>
        /// <param name="subtype">类型</param>
        /// <returns>类型</returns>
        private string GetSubTypeText(HouseDataSubType subtype)
        {
            // A throwaway HouseData supplies the display name, reusing its SubTypeName mapping.
            HouseData data = new HouseData();
            data.SubType = subtype;
            return data.SubTypeName;
        }//end method

        /// <summary>
        /// 得到选择的用途列表
        /// </summary>
        /// <returns>HouseDataSubType</returns>
        private List<HouseDataSubType> GetSelectSubTypeList()
        {
            // The order is always 住宅, 商铺, 写字楼 for whichever boxes are checked. With none checked
            // the list is empty, and but_Selected_Click rejects that.
            List<HouseDataSubType> result = new List<HouseDataSubType>();

            if (checkBox_House.Checked)
            {
                result.Add(HouseDataSubType.住宅);
            }
            if (checkBox_Shop.Checked)
            {
                result.Add(HouseDataSubType.商铺);
            }
            if (checkBox_Office.Checked)
            {
                result.Add(HouseDataSubType.写字楼);
            }

            return result;
        }//end method

        #endregion

        #region 属性

        /// <summary>
        /// 默认网站KeyName
        /// </summary>
        public string DefaultWebsiteKey;
        /// <summary>
        /// 是否正在工作
        /// </summary>
        private bool IsRunning
        {
            get
            {
                // Derived from the state of 确定: SetControlsForStart and
                // SetControlsForLoadViewDataOver disable it, while SetControlsForInit and
                // SetControlsForOver enable it. Example: after listing has ended but before the
                // import finishes, this is true.
                return this.but_Selected.Enabled == false ;
            }
        }//end property

        /// <summary>
        /// 线程
        /// </summary>
        private Thread _thread;

        /// <summary>
        /// 发送工具
        /// </summary>
        private PostWebSite _webSite;

        /// <summary>
        /// 导入工具
        /// </summary>
        private WebInfoImportBase _import;

        /// <summary>
        /// 输入图验所需要的参数
        /// </summary>
        private InputImageCodeArgs _inputImageCodeArgs;

        #endregion

        /// <summary>
        /// 获取代理地址
        /// </summary>
        public GetProxyUrl GetProxyUrlHandler = null;

        /// <summary>
        /// 得到当前代理IP
        /// </summary>
        public GetCurrentProxy GetCurrentProxyHanlder = null;

        /// <summary>
        /// 得到当前代理的 IE 句柄
        /// </summary>
        public GetCurrentProxyDocument GetCurrentProxyDocumentHandler = null;
    }//end class
}//end namespace
