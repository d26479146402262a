/*
 * Backs the personal-listing reminder settings dialog. Init reads the stored ExtracterConfig
 * values into the controls in a fixed order, the handlers keep related controls in step while the
 * user edits, and button1_Click writes every section back, saves, and restarts the spider.
 * District and sub-area choices live in _wymccommSelectedTempDic, which the two checked lists, the
 * summary list box and the save step all share. An empty sub-area list means the whole district,
 * and an empty dictionary means the whole city. While code fills or ticks items itself, two flags
 * mute the checked lists' ItemCheck handlers so loading does not rewrite the dictionary. Website
 * choices go to three WebsiteConfigView objects, one per grid, and keywords are TextBoxes created
 * at run time in keywordPanel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Partner.Perhouse.Task.Common;
using HouseCommon;
using HouseClient;

namespace HouseClient.WebInfoExtracter.UI
{
    public partial class PersonalHouseRemindCfgForm : Form
    {
        /// <summary>
        /// One view per grid tab (residential, shop, office). InitWebsite binds each view to its
        /// DataGridView, and button1_Click concatenates their GetResult lists into UserRemindSites.
        /// </summary>
        WebsiteConfigView _websiteConfigView_House = new WebsiteConfigView();
        WebsiteConfigView _websiteConfigView_Shop = new WebsiteConfigView();
        WebsiteConfigView _websiteConfigView_Office = new WebsiteConfigView();
        /// <summary>
        /// These hold the stored reminder and notify settings as loaded by InitBasic. button1_Click
        /// compares against them so it writes EnableRemindPersonalHouse and EnableNotify only when
        /// the user changed them.
        /// </summary>
        bool originEnableRemind = false;
        bool originEnableNotify = false;

        /// <summary>
        /// Parallel to the cbTimes items by index, so selecting index 2 means 7 days. Index 0 holds
        /// 0 and marks the custom entry, whose value and unit come from txtDays and the day/hour
        /// radios instead.
        /// </summary>
        int[] _dayList = new int[] { 0, 3, 7, 15, 30 }; //0  3天内,7 一周内,15 半个月内,30 一个月内
        /// <summary>
        /// Maps a district name to its chosen sub-area names. An empty list stands for the whole
        /// district and an empty dictionary for the whole city; for example {A: []} selects all of
        /// A. InitWymcComm replaces it with the stored dictionary, and button1_Click hands it back
        /// to ExtracterConfig.
        /// </summary>
        Dictionary<string, List<string>> _wymccommSelectedTempDic = null;

        //标志控件
        bool checkedListBox_Wymc_ItemCheckAction = true;
        /// <summary>
        /// While these flags are false the two ItemCheck handlers do nothing, so items ticked by
        /// code during loading leave the dictionary alone. SetItemCheckAction sets both flags at
        /// once.
        /// </summary>
        bool checkedListBox_Comm_ItemCheckAction = true;

        public PersonalHouseRemindCfgForm()
        {
            // The dictionary is created before InitializeComponent so the area handlers and
            // button1_Click see a non-null dictionary even if Init throws before InitWymcComm
            // replaces it.
            _wymccommSelectedTempDic = new Dictionary<string, List<string>>();
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            try
            {
                // label_Space sits far below the groups in panel_Main and stretches its scroll
                // range. Clearing its text hides it but keeps that extent.
                this.label_Space.Text = string.Empty;
                // Cancel is the default result; only the OK path and the reset path change it to
                // OK before closing.
                this.DialogResult = DialogResult.Cancel;

                // The version step runs first because its handler enables or disables the
                // client-side panels that the later steps fill. An exception in any step is
                // logged, and the steps after it do not run.
                InitPerhouseVersion();
                InitBasic();
                InitWebsite();
                SetExtracterByType();
                InitWymcComm();
                InitKeyword();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Closes with the Cancel result set in Init and writes nothing.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Captured before the overwrite below so a version switch can be detected after
                // saving.
                PerhouseVersionTypeEnum origin_PerhouseVersionType = ExtracterConfig.PerhouseVersionType;
                //版本选择信息
                if (this.radioButton_PerhouseCV.Checked)
                {
                    ExtracterConfig.PerhouseVersionType = PerhouseVersionTypeEnum.客户端;
                }
                else
                {
                    ExtracterConfig.PerhouseVersionType = PerhouseVersionTypeEnum.服务器;
                }

                //基本信息
                //判断更改了没
                if ((originEnableNotify && this.enableNotifyCheckBox.Checked == false)
                    || (originEnableNotify == false && this.enableNotifyCheckBox.Checked))
                {
                    // The condition above is true only when the box differs from the stored value,
                    // so an unchanged setting is not written.
                    ExtracterConfig.EnableNotify = this.enableNotifyCheckBox.Checked;
                }

                //发布时间
                WithinTime w = new WithinTime();
                // Index 0 is the custom entry. Its value comes from txtDays, and the unit is Day
                // only when the day radio is checked, otherwise Hour.
                if (cbTimes.SelectedIndex == 0)//自定义
                {
                    w.Value = this.txtDays.Value;
                    if (this.radioBut_WithInTimeOfDay.Checked)
                    {
                        w.Unit = WithinTimeUnit.Day;
                    }
                    else
                    {
                        w.Unit = WithinTimeUnit.Hour;
                    }
                }
                else
                {
                    // Preset entries always use days; for example index 4 gives Value 30 and Unit
                    // Day.
                    w.Value = _dayList[cbTimes.SelectedIndex];
                    w.Unit = WithinTimeUnit.Day;
                }
                ExtracterConfig.WithinTime = w;

                //处理区域的选择
                if (radioButton_ExtByArea.Checked)
                {
                    ExtracterConfig.ExtracterByType = ExtracterByTypeEnum.区域;
                }
                else
                {
                    ExtracterConfig.ExtracterByType = ExtracterByTypeEnum.关键字;
                }
                // Hands over the dictionary the area handlers have been editing. It is written in
                // both modes, including keyword mode.
                ExtracterConfig.WymcAndCommDic = _wymccommSelectedTempDic;

                //处理关键字
                List<string> list = new List<string>();
                // Keywords are taken in panel order and trimmed. Blanks are skipped and repeats
                // are kept only once, so ' a ', 'a' and '' yield [a].
                foreach (Control item in keywordPanel.Controls)
                {
                    TextBox tb = item as TextBox;
                    if (tb == null)
                        continue;

                    string keyword = tb.Text.Trim();
                    if (!string.IsNullOrEmpty(keyword))
                    {
                        if (!list.Contains(keyword))
                        {
                            list.Add(keyword);
                        }
                    }
                }
                ExtracterConfig.Keywords = list;

                //处理网站
                List<string> site = new List<string>();
                // The three views' lists are appended in house, shop, office order, and nothing
                // here removes duplicates.
                site.AddRange(_websiteConfigView_House.GetResult());
                site.AddRange(_websiteConfigView_Shop.GetResult());
                site.AddRange(_websiteConfigView_Office.GetResult());
                ExtracterConfig.UserRemindSites = site;

                //提醒配置
                if (originEnableRemind && !this.enalbeRemindRadioButton.Checked)
                    ExtracterConfig.EnableRemindPersonalHouse = false;

                // Like the notify setting, the reminder flag is written only when it changed from
                // the loaded value.
                if (!originEnableRemind && this.enalbeRemindRadioButton.Checked)
                    ExtracterConfig.EnableRemindPersonalHouse = true;

                // Saving happens before ChangeVersinHandler and ReStart are called.
                ExtracterConfig.Save();

                //如果切换版本，则需要重新登陆
                if (origin_PerhouseVersionType != ExtracterConfig.PerhouseVersionType)
                {
                    try
                    {
                        // When no version-change handler is registered, or the handler throws, the
                        // user is only told to reopen the personal listing window.
                        if (SpiderManager.ChangeVersinHandler == null)
                        {
                            MessageBox.Show("如果您已经打开个人房源,请关闭后重新打开");
                        }
                        else
                        {
                            SpiderManager.ChangeVersinHandler();
                        }
                    }
                    catch
                    {
                        MessageBox.Show("如果您已经打开个人房源,请关闭后重新打开");
                    }
                }

                // The restart runs whether or not the version changed. An exception anywhere above
                // is logged, and the dialog stays open.
                SpiderManager.Instance.ReStart();

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
            }
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens a help page under the configured server host.
            HouseGlobal.OpenUrl(StringResource.ServerHost + "help/jianyi.aspx");
        }

        #region 界面信息选择
        private void linkLabel_BaseSet_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AutoscrollSet(0);
        }

        private void linkLabel_WebsiteSet_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AutoscrollSet(115);
        }

        private void linkLabel_AreaSet_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AutoscrollSet(410);
        }

        private void linkLabel_KeywordSet_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AutoscrollSet(920);
        }

        /// <summary>
        /// Scrolls panel_Main to vertical offset y and keeps the horizontal offset. The four link
        /// handlers pass fixed offsets (0, 115, 410, 920) that land near the base, website, area
        /// and keyword groups as laid out in the designer, so moving a group means updating its
        /// offset.
        /// </summary>
        private void AutoscrollSet(int y)
        {
            panel_Main.AutoScrollPosition = new Point(panel_Main.AutoScrollPosition.X, y);
        }
        #endregion

        /// <summary>
        /// Both mode radios share this handler, so it runs for the one losing the check and the one
        /// gaining it. It reads only radioButton_ExtByArea, which keeps area and keyword filtering
        /// exclusive in the UI, and it scrolls to whichever group is enabled.
        /// </summary>
        private void radioButton_ExtByAreaOrKeyword_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_ExtByArea.Checked)
            {
                groupBox_WymcComm.Enabled = true;
                groupBox_Keyword.Enabled = false;
                linkLabel_AreaSet.Enabled = true;
                linkLabel_KeywordSet.Enabled = false;
                linkLabel_AreaSet_LinkClicked(null, null);
            }
            else
            {
                groupBox_WymcComm.Enabled = false;
                groupBox_Keyword.Enabled = true;
                linkLabel_AreaSet.Enabled = false;
                linkLabel_KeywordSet.Enabled = true;
                linkLabel_KeywordSet_LinkClicked(null, null);
            }
        }

        /// <summary>
        /// 选择个人房源版本
        /// </summary>
        private void InitPerhouseVersion()
        {
            // Checks the radio that matches the stored version. The handler is then run directly
            // so the client-side panels are enabled or disabled regardless of which events fired.
            if (ExtracterConfig.PerhouseVersionType == PerhouseVersionTypeEnum.客户端)
            {
                radioButton_PerhouseCV.Checked = true;
            }
            else
            {
                radioButton_PerhouseSV.Checked = true;
            }
            radioButton_PerhouseVersion_CheckedChanged(null, null);

            //判断服务器是否支持个人房源
            if (PSVManager.SupportPerhouse == false)
            {
                // This only blocks choosing the server version. If the stored version is server,
                // its radio stays checked though disabled.
                radioButton_PerhouseSV.Enabled = false;
            }
        }

        private void radioButton_PerhouseVersion_CheckedChanged(object sender, EventArgs e)
        {
            // The client-side menu and settings panels are usable only under the client version;
            // under the server version they stay visible but disabled.
            if (radioButton_PerhouseCV.Checked)
            {
                panel_client_config_menu.Enabled = true;
                panel_client_config_info.Enabled = true;
            }
            else
            {
                panel_client_config_menu.Enabled = false;
                panel_client_config_info.Enabled = false;
            }
        }

        #region 基本信息
        private void InitBasic()
        {
            //基本设定1
            this.originEnableRemind = this.enalbeRemindRadioButton.Checked = ExtracterConfig.EnableRemindPersonalHouse;
            // The two reminder radios share groupBox_BaseSet1, so checking one unchecks the other.
            // The loaded values are kept in the origin fields for the change checks in
            // button1_Click.
            this.closeRemindRadioButton.Checked = !this.enalbeRemindRadioButton.Checked;
            this.originEnableNotify = this.enableNotifyCheckBox.Checked = ExtracterConfig.EnableNotify;
            //基本设定2
            List<int> _dayTimeList = new List<int>(_dayList);
            int _defaultSelectIndex = 0;
            // Only a day unit can match a preset: 15 days selects index 3. A value of 10 days (not
            // in the list), 0 days or any hour value falls back to index 0, the custom entry.
            if (ExtracterConfig.WithinTime.Unit == WithinTimeUnit.Day)
            {
                _defaultSelectIndex = _dayTimeList.IndexOf(ExtracterConfig.WithinTime.Value);

                if (_defaultSelectIndex < 0 || _defaultSelectIndex > this.cbTimes.Items.Count - 1)
                {
                    _defaultSelectIndex = 0;
                }
            }

            this.cbTimes.SelectedIndex = _defaultSelectIndex;
            // txtDays gets the stored value for every unit, but it is shown only while the custom
            // entry is selected.
            this.txtDays.Text = ExtracterConfig.WithinTime.Value.ToString();
        }


        private void closeRemindRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // The popup notification can be toggled only while reminding is on. Turning reminding
            // off disables the box but keeps its checked state.
            if (closeRemindRadioButton.Checked == true)
            {
                enableNotifyCheckBox.Enabled = false;
            }
            else
            {
                enableNotifyCheckBox.Enabled = true;
            }
        }

        private void cb_CheckedChanged(object sender, EventArgs e)
        {
            bool unchecked_ = true;
            foreach (Control item in this.groupBox_Website.Controls)
            {
                CheckBox cb = item as CheckBox;
                if (cb == null)
                    continue;
                if (cb.Checked)
                {
                    unchecked_ = false;
                    break;
                }
            }
            if (unchecked_)
                this.closeRemindRadioButton.Checked = true;
        }

        private void cbTimes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex indexes _dayList, so a value of 0 means the custom entry. Each time
            // custom is chosen, txtDays and the unit radio are reset from the stored config,
            // replacing anything typed before.
            int value_ = _dayList[cbTimes.SelectedIndex];
            if (value_ == 0)//自定义
            {
                panel_WithInTime.Visible = true;
                this.txtDays.Text = ExtracterConfig.WithinTime.Value.ToString();
                if (ExtracterConfig.WithinTime.Unit == WithinTimeUnit.Day)
                {
                    radioBut_WithInTimeOfDay.Checked = true;
                }
                else
                {
                    radioBut_WithInTimeOfHour.Checked = true;
                }
            }
            else
            {
                panel_WithInTime.Visible = false;
            }
        }
        #endregion

        #region 网址配置

        private void InitWebsite()
        {
            // Each view gets a data subtype and the grid it fills. All three report a site
            // selection through SelectedWebSite, which switches reminding on.
            _websiteConfigView_House.Init(HouseDataSubType.新盘独立式住宅, Dgv_Website_House);
            _websiteConfigView_Shop.Init(HouseDataSubType.商铺, Dgv_Website_Shop);
            _websiteConfigView_Office.Init(HouseDataSubType.写字楼, Dgv_Website_Office);

            _websiteConfigView_House.SelectedWebSiteHandler += new SelectedWebSiteHandler(SelectedWebSite);
            _websiteConfigView_Shop.SelectedWebSiteHandler += new SelectedWebSiteHandler(SelectedWebSite);
            _websiteConfigView_Office.SelectedWebSiteHandler += new SelectedWebSiteHandler(SelectedWebSite);
        }

        #endregion

        private void SetExtracterByType()
        {
            if (ExtracterConfig.ExtracterByType == ExtracterByTypeEnum.区域)
            {
                radioButton_ExtByArea.Checked = true;
            }
            else
            {
                radioButton_ExtByKeyword.Checked = true;
            }

            // Applied directly so the group enabling does not depend on which CheckedChanged
            // events fired.
            radioButton_ExtByAreaOrKeyword_CheckedChanged(null, null);
        }

        #region 区域设置
        private void SetItemCheckAction(bool action)
        {
            checkedListBox_Wymc_ItemCheckAction = action;
            checkedListBox_Comm_ItemCheckAction = action;
        }
        /// <summary>
        /// 加载采集的地区
        /// </summary>
        private void InitWymcComm()
        {
            try
            {
                // The handlers stay muted for the whole load. The stored dictionary becomes the
                // working one, the summary is built from it, and the district list is filled. The
                // sub-area panel starts hidden because no district is selected yet.
                SetItemCheckAction(false);
                _wymccommSelectedTempDic = ExtracterConfig.WymcAndCommDic;
                BuildSelectedWymcCommString();
                InitWymc();
                InitComm(string.Empty);
            }
            finally
            {
                SetItemCheckAction(true);
            }
        }
        private void InitWymc()
        {
            try
            {
                SetItemCheckAction(false);
                checkedListBox_Wymc.Items.Clear();
                // Each district returned by CityManager is added and ticked when it is a key in
                // the dictionary. A null or empty array leaves the box empty.
                string[] strArray = HouseCommon.CityManager.Instance.GetAreaList();
                if (strArray != null && strArray.Length > 0)
                {
                    foreach (string item in strArray)
                    {
                        checkedListBox_Wymc.Items.Add(item);
                        if (IsSelectedWymc(item))
                        {
                            int index = checkedListBox_Wymc.Items.Count - 1;
                            checkedListBox_Wymc.SetItemChecked(index, true);
                        }
                    }
                }
            }
            finally
            {
                SetItemCheckAction(true);
            }
        }

        private void InitComm(string wymc)
        {
            try
            {
                SetItemCheckAction(false);
                checkedListBox_Comm.Items.Clear();
                // An empty district name hides the sub-area panel. Otherwise the district's
                // sub-areas are listed and ticked per IsSelectedComm, so a district stored with an
                // empty list shows every sub-area ticked.
                if (string.IsNullOrEmpty(wymc))
                {
                    panel_Comm.Visible = false;
                }
                else
                {
                    panel_Comm.Visible = true;
                    string[] strArray = HouseCommon.CityManager.Instance.GetCommonList(wymc);
                    if (strArray != null && strArray.Length > 0)
                    {
                        foreach (string item in strArray)
                        {
                            checkedListBox_Comm.Items.Add(item);
                            if (IsSelectedComm(wymc, item))
                            {
                                int index = checkedListBox_Comm.Items.Count - 1;
                                checkedListBox_Comm.SetItemChecked(index, true);
                            }
                        }
                    }
                }
            }
            finally
            {
                SetItemCheckAction(true);
            }
        }


        /// <summary>
        /// 生成提交的数据
        /// </summary>
        private void BuildSelectedWymcCommString()
        {
            listBox_SelectedWymcComm.Items.Clear();
            // An empty dictionary is shown as the whole city. Otherwise each district gets one row
            // of the form 'district: a,b', built by joining with commas and dropping the last
            // comma. For example {A: [x, y], B: []} gives 'A: x,y' and a whole-district row for B.
            if (_wymccommSelectedTempDic.Count == 0)
            {
                listBox_SelectedWymcComm.Items.Add(string.Format("{0} 的全部地区", PerHouseGlobal.City));
            }
            else
            {
                string comm_;
                foreach (string item in _wymccommSelectedTempDic.Keys)
                {
                    comm_ = string.Empty;
                    if (_wymccommSelectedTempDic[item].Count == 0)
                    {
                        comm_ = "全部地区";
                    }
                    else
                    {
                        foreach (string comm in _wymccommSelectedTempDic[item])
                        {
                            comm_ += string.Format("{0},", comm);
                        }
                        comm_ = comm_.Substring(0, comm_.Length - 1);
                    }

                    listBox_SelectedWymcComm.Items.Add(string.Format("{0}: {1}", item, comm_));
                }
            }
        }

        /// <summary>
        /// 设置中间对象，selected 表示是选上还是取消
        /// </summary>
        /// <param name="selected"></param>
        private void SetWymcCommDic(bool selected, string wymc)
        {
            try
            {
                SetItemCheckAction(false);
                // Ticking a district adds it with an empty list (the whole district) unless it is
                // already present, in which case its sub-area list is kept. Unticking removes the
                // district along with its sub-areas.
                if (selected)
                {
                    if (_wymccommSelectedTempDic.ContainsKey(wymc))
                    {
                    }
                    else
                    {
                        _wymccommSelectedTempDic[wymc] = new List<string>();
                    }
                }
                else
                {
                    _wymccommSelectedTempDic.Remove(wymc);
                }
            }
            finally
            {
                SetItemCheckAction(true);
            }
        }

        /// <summary>
        /// 设置中间对象
        /// </summary>
        /// <param name="commList"></param>
        private void SetWymcCommDic(string wymc, List<string> commList)
        {
            try
            {
                SetItemCheckAction(false);
                // Stores the given list object itself as the district's value and replaces what
                // was there. The empty list created first is overwritten at once.
                if (!_wymccommSelectedTempDic.ContainsKey(wymc))
                {
                    _wymccommSelectedTempDic[wymc] = new List<string>();
                }

                _wymccommSelectedTempDic[wymc] = commList;
            }
            finally
            {
                SetItemCheckAction(true);
            }
        }

        /// <summary>
        /// 判断当前item是否被选上
        /// </summary>
        /// <param name="wymc"></param>
        /// <returns></returns>
        public bool IsSelectedWymc(string wymc)
        {
            // A district counts as selected exactly when it is a key, whatever its list holds.
            bool result = false;
            result = _wymccommSelectedTempDic.ContainsKey(wymc);
            return result;
        }

        /// <summary>
        /// 判断区域item是否被选上
        /// </summary>
        /// <param name="wymc"></param>
        /// <param name="comm"></param>
        /// <returns></returns>
        public bool IsSelectedComm(string wymc, string comm)
        {
            bool result = false;

            // An empty list makes every sub-area of the district count as selected, so {A: []}
            // returns true for any sub-area of A. A district that is not a key returns false.
            if (_wymccommSelectedTempDic.ContainsKey(wymc))
            {
                if (_wymccommSelectedTempDic[wymc].Count == 0)
                {
                    result = true;
                }
                else
                {
                    foreach (string item in _wymccommSelectedTempDic[wymc])
                    {
                        if (item == comm)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 检查某个CheckedListBox 
        /// </summary>
        /// <param name="checkedListBox"></param>
        /// <returns></returns>
        private List<string> CheckedListBoxGetSelected(CheckedListBox checkedListBox)
        {
            // Returns the text of the ticked items in list order. Called inside an ItemCheck
            // handler, it reflects the state before the pending change.
            int i = 0;
            List<string> result = new List<string>();
            for (i = 0; i < checkedListBox.Items.Count; i++)
            {
                if (checkedListBox.GetItemChecked(i))
                {
                    result.Add(checkedListBox.Items[i].ToString());
                }
            }

            return result;
        }

        /// <summary>
        /// 该CheckedListBox全选了没有
        /// </summary>
        /// <param name="checkedListBox"></param>
        /// <returns></returns>
        private bool CheckedListIsSelectedAll(CheckedListBox checkedListBox)
        {
            // True when nothing is ticked, which matches the rule that an empty sub-area list
            // means the whole district.
            List<string> result = CheckedListBoxGetSelected(checkedListBox);
            bool isAll = (result.Count == 0); //如果没有选中任何项，则代表 全选，将来就会按 区域->全部复选框 的方式加载
            return isAll;
        }

        /// <summary>
        /// 选择checkedListBox中所有选项
        /// </summary>
        /// <param name="checkedListBox"></param>
        private void CheckedListSelectAll(CheckedListBox checkedListBox, bool isChecked)
        {
            int i = 0;
            // Each SetItemChecked raises ItemCheck, so while the flags are on every item goes
            // through the normal handler. Select-all on districts therefore adds or removes each
            // district in the dictionary one by one.
            for (i = 0; i < checkedListBox.Items.Count; i++)
            {
                checkedListBox.SetItemChecked(i, isChecked);
            }
        }


        private void checkedListBox_Wymc_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Selecting a district loads its sub-areas. With nothing selected the ToString
                // call throws, and the exception is only logged.
                string wymc = checkedListBox_Wymc.SelectedItem.ToString();
                InitComm(wymc);
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
            }
        }

        private void checkedListBox_Wymc_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                // ItemCheck fires before the state changes, so e.NewValue gives the state being
                // applied. The dictionary and the summary are updated from that value.
                if (checkedListBox_Wymc_ItemCheckAction)
                {
                    string wymc = checkedListBox_Wymc.Items[e.Index].ToString();
                    bool selected = (e.NewValue == CheckState.Checked);

                    SetWymcCommDic(selected, wymc);    //生成采集信息
                    BuildSelectedWymcCommString();      //则将选中的内容放置在ListBox中
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
            }
        }

        private void checkedListBox_Comm_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                if (checkedListBox_Comm_ItemCheckAction)
                {
                    // The sub-areas shown belong to the selected district, so that selection gives
                    // the dictionary key.
                    string wymc = checkedListBox_Wymc.SelectedItem.ToString();
                    string comm = checkedListBox_Comm.Items[e.Index].ToString();
                    bool selected = (e.NewValue == CheckState.Checked);

                    //如果子项被勾选，则Wymc也勾选
                    if (selected)
                    {
                        // Ticking a sub-area under an unticked district ticks the district. The
                        // district's ItemCheck adds it with an empty list, and the SetWymcCommDic
                        // call below then replaces that list with the real sub-area list.
                        bool wymcIsChecked = checkedListBox_Wymc.GetItemChecked(checkedListBox_Wymc.SelectedIndex);

                        if (!wymcIsChecked)
                        {
                            checkedListBox_Wymc.SetItemChecked(checkedListBox_Wymc.SelectedIndex, true);
                        }
                    }

                    //检查是否选择了所有的区域
                    string[] strArray = HouseCommon.CityManager.Instance.GetCommonList(wymc);

                    //取得已选择的内容
                    List<string> selectedList = CheckedListBoxGetSelected(checkedListBox_Comm);
                    // CheckedListBoxGetSelected returns the state before this change, so the item
                    // being toggled is added or removed by hand. Ticking c while a and b are
                    // ticked gives [a, b, c].
                    if (e.NewValue == CheckState.Checked)
                    {
                        if (!selectedList.Contains(comm))
                        {
                            selectedList.Add(comm);
                        }
                    }
                    else
                    {
                        if (selectedList.Contains(comm))
                        {
                            selectedList.Remove(comm);
                        }
                    }

                    if (selectedList.Count == 0 && !selected)
                    {
                        // Unticking the last sub-area unticks the district (its ItemCheck removes
                        // it), because an empty list would mean the whole district.
                        checkedListBox_Wymc.SetItemChecked(checkedListBox_Wymc.SelectedIndex, false);
                        BuildSelectedWymcCommString();
                        return;
                    }

                    //如果全选,方便后面的采集工作
                    if (strArray != null && strArray.Length == selectedList.Count)
                    {
                        // When every sub-area of the district is ticked, the list is cleared,
                        // because an empty list means the whole district. For example, 5 of 5
                        // ticked is stored as [].
                        selectedList.Clear();
                    }

                    // Stores the resulting list, so 2 of 5 ticked stores those 2 names, and
                    // refreshes the summary rows.
                    SetWymcCommDic(wymc, selectedList);
                    BuildSelectedWymcCommString();
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
            }
        }

        private void checkBox_WymSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Ticks or unticks every district, and each change goes through
                // checkedListBox_Wymc_ItemCheck.
                CheckedListSelectAll(checkedListBox_Wymc, checkBox_WymSelectAll.Checked);
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
            }
        }

        private void checkBox_CommSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Ticks or unticks each sub-area of the shown district through
                // checkedListBox_Comm_ItemCheck. Unticking them all ends with the district
                // unticked.
                CheckedListSelectAll(checkedListBox_Comm, checkBox_CommSelectAll.Checked);
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
            }
        }


        private void listBox_SelectedWymcComm_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (listBox_SelectedWymcComm.SelectedItem != null)
                {
                    string selectedWymc = listBox_SelectedWymcComm.SelectedItem.ToString();

                    // Summary rows have the form 'district: sub-areas', and the district part is
                    // looked up. If it is a key, the matching district is selected in
                    // checkedListBox_Wymc, whose SelectedIndexChanged then loads its sub-areas.
                    if (FFHelper.TrySubString1(selectedWymc, "", ":", out selectedWymc))
                    {
                        if (_wymccommSelectedTempDic.ContainsKey(selectedWymc))
                        {
                            int index = -1;
                            bool findwymc = false;
                            foreach (var item in checkedListBox_Wymc.Items)
                            {
                                // index is raised before the comparison, so when the loop breaks
                                // it holds the matching item's position.
                                index++;
                                if (item.ToString() == selectedWymc)
                                {
                                    findwymc = true;
                                    break;
                                }
                            }
                            if (findwymc)
                            {
                                checkedListBox_Wymc.SetSelected(index, true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
            }
        }
        #endregion

        #region 关键字设置
        private void InitKeyword()
        {
            // Creates one TextBox per stored keyword plus one blank box, so there is always a free
            // slot, then lays them all out.
            List<string> keywords = ExtracterConfig.Keywords;

            foreach (string item in keywords)
            {
                keywordPanel.Controls.Add(CreateTextbox(item));
            }
            keywordPanel.Controls.Add(CreateTextbox(string.Empty));
            RangeTextBox();
        }
        #endregion

        /// <summary>
        /// 选中事件触发
        /// </summary>
        private void SelectedWebSite()
        {
            // The website views call this through SelectedWebSiteHandler. It turns reminding on,
            // which also enables the notify box.
            this.enalbeRemindRadioButton.Checked = true;
        }

        #region 关键字处理
        private TextBox CreateTextbox(string content)
        {
            TextBox t = new TextBox();
            t.Width = 150;
            t.Text = content;
            // The Validating handler blocks leaving a box whose text contains ';' and shows a
            // tooltip for 3000 ms. e.Cancel keeps focus in the box until the semicolon is removed.
            t.CausesValidation = true;
            t.Validating += new CancelEventHandler(t_Validating);

            return t;
        }

        private void t_Validating(object sender, CancelEventArgs e)
        {
            TextBox t = sender as TextBox;
            if (t == null) return;

            if (t.Text.Contains(";"))
            {
                toolTip1.Show("关键字不能包括分号 ';'", t, 3000);
                e.Cancel = true;
            }
        }

        private void RangeTextBox()
        {
            int y = 5;
            int x = 5;
            // Lays the boxes out in two columns. Even positions go to x=5 and odd ones to half the
            // panel width plus 5, and the row advances by box height plus 5 after each odd box, so
            // in a 460-wide panel boxes 0 and 1 sit at (5,5) and (235,5). The cast relies on every
            // control in keywordPanel being a TextBox; only CreateTextbox adds controls to it
            // here.
            for (int i = 0; i < keywordPanel.Controls.Count; i++)
            {
                TextBox t = keywordPanel.Controls[i] as TextBox;
                // Tab order follows the layout and starts at 10.
                t.TabStop = true;
                t.TabIndex = 10 + i;
                if ((i % 2) == 0)
                {
                    t.Location = new Point(x, y);
                }
                else
                {
                    t.Location = new Point(keywordPanel.Width / 2 + x, y);
                    y += t.Height + 5;
                }
            }
        }
        #endregion

        private void resetButton_Click(object sender, EventArgs e)
        {
            // Only a confirmed OK continues. The defaults are restored through
            // ExtracterConfig.RevertDefault and the dialog closes with OK, without the save and
            // restart steps of button1_Click.
            if (MessageBox.Show("您确定恢复默认值吗？", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
            {
                return;
            }
            try
            {
                ExtracterConfig.RevertDefault();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Adds one blank keyword box and lays out all boxes again, so the new box lands in the
            // next free column or row.
            keywordPanel.Controls.Add(CreateTextbox(string.Empty));
            RangeTextBox();
        }
    }
}
