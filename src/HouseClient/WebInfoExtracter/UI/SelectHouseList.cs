/*
 * Lets the user pick sell or rent listings and a property category, then shows every matching
 * collection site as a radio button in a scroll panel. Load selects a combo entry, which raises
 * SelectedIndexChanged; that handler and both sell/rent radio buttons call ReSelectType, which
 * rebuilds the site list and resets the current site. Clicking a site stores it in _currentItem
 * and saves it as the last sell or rent site, so the next rebuild pre-checks it. The user then
 * confirms the choice, which sets IsSelected, or enters a page address to open or collect
 * directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Security.Cryptography;

using Gipmis.Client.Controls;
using HouseCommon;
using HouseClient;

using System.Web.Security;
using static HouseClient.WebInfoExtracter.UI.Collection.HouseListPageForm;

namespace HouseClient.WebInfoExtracter.UI
{
    public partial class SelectHouseList : BaseForm
    {
        /// <summary>
        /// Read by Load to preselect the category and by ReSelectType to choose the site filter. A
        /// caller sets it before showing the form, and the combo overwrites it whenever its
        /// selection changes.
        /// </summary>
        public HouseDataSubType SubType;
        


        public SelectHouseList()
        {
            InitializeComponent();
            // Selecting the combo entry here raises cbHouseType_SelectedIndexChanged, which builds
            // the first site list. The combo starts at -1, so any index counts as a change.
            Load += new EventHandler(SelectHouseList_Load);
        }

        void SelectHouseList_Load(object sender, EventArgs e)
        {
            // The enum value is used directly as a combo index. Out-of-range values fall back to
            // entry 0.
            if ((int)SubType < cbHouseType.Items.Count)
            {
                cbHouseType.SelectedIndex = (int)SubType;
            }
            else
            {
                cbHouseType.SelectedIndex = 0;//默认普通住宅
            }
        }

        /// <summary>
        /// Becomes true only when btnOk_Click closes the form with a site chosen. Closing any other
        /// way leaves it false.
        /// </summary>
        bool _isSelected = false;
        /// <summary>
        /// 是否已经选择了网站
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
        }

        /// <summary>
        /// 设置选择为出租
        /// </summary>
        public void SetRent()
        {
            // Raises CheckedChanged, which rebuilds the site list for rent sites.
            rbHouseTypeRent.Checked = true;
        }

        /// <summary>
        ///重新设置选择
        /// </summary>
        private void ReSelectType()
        {
            // Cleared first so that a site from the previous list never survives when no site in
            // the new list matches the remembered one.
            _currentItem = null;//重置当前项
            WebSiteType siteType;
            string lastSiteName = null;
            //设置类型
            if (rbHouseTypeSell.Checked)
            {
                siteType = WebSiteType.SellSite;
                lastSiteName = PostEnableSiteManage.Instance.LastSellSite;
            }
            else
            {
                siteType = WebSiteType.RentSite;
                lastSiteName = PostEnableSiteManage.Instance.LastRentSite;
            }
            int mask = 0;
            HouseDataMainType mainType = HouseDataMainType.House;
            // Sub-types without a case, including the default, keep HouseDataMainType.House.
            switch (SubType)
            {
                case HouseDataSubType.BusinessDistrict:
                    mainType = HouseDataMainType.Shop;
                    break;
                case HouseDataSubType.Office:
                    mainType = HouseDataMainType.Office;
                    break;
                case HouseDataSubType.Industrial:
                    mainType = HouseDataMainType.Working;
                    break;
                case HouseDataSubType.Storage:
                    mainType = HouseDataMainType.Warehouse;
                    break;
                case HouseDataSubType.Land:
                    mainType = HouseDataMainType.Land;
                    break;
                case HouseDataSubType.Garage:
                    mainType = HouseDataMainType.Garage;
                    break;
            }
            // A site passes when its ExpType has every bit of this mask set. For House, a site
            // with ExpType 0 is also accepted.
            mask = (int)mainType;
            //获取网站列表
            List<WebSiteUrl> list = WebSiteManager.Instance.QueryWebSiteUrl(siteType);
            scrollPanel.Controls.Clear();
            int i = 0;
            int left = 0;
            // Gives two columns across the panel. With the designer width of 360 this is (360 -
            // 22) >> 1 = 169.
            int wid = (scrollPanel.Width - 22) >> 1;
            bool isChecked = false;
            foreach (var item in list)
            {
                // Sites that AreaManager.Instance.CheckSite rejects are skipped before the type
                // filter is applied.
                if (AreaManager.Instance.CheckSite(item.WebSite.EnName))
                {
                    if ((item.ExpType & mask) == mask || ((mainType == HouseDataMainType.House) && item.ExpType == 0))
                    {
                        RadioButton box = new RadioButton();
                        box.Text = string.IsNullOrEmpty(item.ListName) ? item.WebSite.Name : item.ListName;
                        box.Tag = item;
                        box.AutoSize = true;
                        // The stored name can be either a Key or an EnName, matching what
                        // box_Click saves. Only the first matching site is checked and made
                        // current.
                        if (item.WebSite.EnName == lastSiteName || item.Key == lastSiteName)
                        {
                            if (!isChecked)
                            {
                                box.Checked = true;
                                _currentItem = item;
                                isChecked = true;
                            }
                        }
                        box.Click += new EventHandler(box_Click);
                        // Double-clicking a site confirms it just like the OK button.
                        box.DoubleClick += new EventHandler(btnOk_Click);
                        // Places buttons two per row, 25 pixels apart. Trace: the first site gets
                        // i=1 at (5, 0) and the second gets i=2 at (174, 0). For the third, i=2 is
                        // even, so the row advances, i is reset and then becomes 1, placing it at
                        // (5, 25).
                        if (i > 0 && i % 2 == 0)
                        {
                            left++;
                            i = 0;
                        }
                        i++;
                        box.Top = left * 25;
                        box.Left = (i - 1) * wid + 5;
                        scrollPanel.Controls.Add(box);
                    }
                }
            }
        }

        /// <summary>
        /// 网站被选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void box_Click(object sender, EventArgs e)
        {
            RadioButton box = sender as RadioButton;
            _currentItem = box.Tag as WebSiteUrl;
            string lastSiteName = null;
            // The Key is preferred over EnName, so sites that share a website but have different
            // list keys are remembered separately.
            if (!string.IsNullOrEmpty(_currentItem.Key))
            {
                lastSiteName = _currentItem.Key;
            }
            else 
            {
                lastSiteName = _currentItem.WebSite.EnName;
            }

            // The remembered site is kept separately for sell and rent, matching the choice
            // ReSelectType reads back.
            if (rbHouseTypeSell.Checked)
            {
                PostEnableSiteManage.Instance.LastSellSite = lastSiteName;
            }
            else
            {
                PostEnableSiteManage.Instance.LastRentSite = lastSiteName;
            }
            
        }


        WebSiteUrl _currentItem;
        /// <summary>
        /// 当前选中的项
        /// </summary>
        public WebSiteUrl CurrentItem
        {
            get
            {
                return _currentItem;
            }
        }
 

        /// <summary>
        /// 按钮确定方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Closes without setting DialogResult, so callers check IsSelected and CurrentItem
            // afterwards.
            if (_currentItem != null)
            {
                _isSelected = true;
                Close();
            }
            else
            {
                ShowError("请选择一个网站", this.btnOk);
            }
        }

        /// <summary>
        /// 选择以后的处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbHouseTypeSell_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons share this handler. Switching between them raises it once for the
            // button being unchecked and once for the one being checked, so the list is rebuilt
            // twice.
            ReSelectType();
        }

        private void cbHouseType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo index is cast straight to the enum, so the order of the designer's item
            // list must match the HouseDataSubType values by position.
            SubType = (HouseDataSubType)cbHouseType.SelectedIndex;
            ReSelectType();
        }

        //采集指定房源
        private void button_CrawlUrl_Click(object sender, EventArgs e)
        {
            try
            {
                if (_currentItem == null)
                {
                    ShowError("请先选择网站", button_CrawlUrl);
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(textBox_url.Text))
                    {
                        ShowError("请输入网址", button_CrawlUrl);
                    }
                    else
                    {
                        string url = textBox_url.Text;

                        #region 如果输入的地图网址 转化为信息页网址

                        // An solvinor map address is converted to its info page address before it is
                        // checked against the site.
                        if (Helper.ContainsString(url, ".solvinor.") && Helper.ContainsString(url, "map") && Helper.ContainsString(url, "prop_id"))
                        {
                            string baseUrl = string.Empty;
                            string propId = string.Empty;
                            // The map address is split into a base address and a property id, and
                            // then rebuilt as an info page address.
                            Solvinor.GetBaseUrlAndPropIdFromMapUrl(url, out baseUrl, out propId);
                            url = Solvinor.CreateInfoPageUrl(baseUrl, propId);
                        }

                        #endregion
                        //查询此ID 的网站类型
                        WebSiteUrl currentItemNew = HouseViewForm.GetSiteUrl(_currentItem.WebSite.EnName, _currentItem.WebSiteType);
                        Regex outreg;
                        if (!currentItemNew.WebSite.CheckIsRightUrl(url, _currentItem.WebSiteType, out outreg))
                        {
                            ShowError((@" [{0}] 和您输入的网址不匹配，您选择正确的抓取类型和网站").FormatWith(_currentItem.WebSite.Name), button_CrawlUrl);
                            return;
                        }


                        // Opens the view form for this address and then closes this selector.
                        HouseViewForm.Show(_currentItem.WebSite.EnName, _currentItem.WebSiteType, url, string.Empty, ("采集 [{0}] 指定网址的房源").FormatWith(_currentItem.WebSite.Name));
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during conversion, lookup or opening is logged and shown beside the
                // OK button, and the form stays open.
                RemindLogManager.Error((this.ToString()) + " button_CrawlUrl_Click error ", ex);
                ShowError("未知错误:{0}".FormatWith(ex.Message), btnOk);
            }
        }

        //采集指定房源 指定的网站不在指定范围内 直接采集
        private void buttonXP_Collection_Click(object sender, EventArgs e)
        {
            try
            {
                if (_currentItem == null)
                {
                    ShowError("请先选择网站", button_CrawlUrl);
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(textBox_url.Text))
                    {
                        ShowError("请输入网址", button_CrawlUrl);
                    }
                    else
                    {
                        //查询此ID 的网站类型
                        WebSiteUrl currentItemNew = HouseViewForm.GetSiteUrl(_currentItem.WebSite.EnName, _currentItem.WebSiteType);
                        Regex outreg;
                        // Unlike button_CrawlUrl_Click, the typed address is used as entered, with
                        // no map-address conversion. The matching Regex is kept for the view form.
                        if (!currentItemNew.WebSite.CheckIsRightUrl(textBox_url.Text, _currentItem.WebSiteType, out outreg))
                        {
                            ShowError((@" [{0}] 和您输入的网址不匹配，您选择正确的抓取类型和网站").FormatWith(_currentItem.WebSite.Name), button_CrawlUrl);
                            return;
                        }

                        // Builds the view form by hand instead of calling HouseViewForm.Show. It
                        // carries the address, the matched Regex and a status object wrapping the
                        // site record.
                        HouseViewForm viewForm = HouseViewForm.Create(textBox_url.Text);
                        viewForm.ViewUrl = textBox_url.Text;
                        viewForm.CurrentReg = outreg;
                        viewForm.Tag = new HouseInfoStatusObject(currentItemNew);

                        // Extraction happens only when the browser reports the page as loaded.
                        // This form then closes. The handler is attached before Nav() so it is in
                        // place when loading finishes.
                        viewForm.Browser.DocumentCompletedHandler += () =>
                        {
                            //采集信息
                            HouseViewForm.GetHouseInfoFromBrowserHandler(viewForm);
                            Close();
                        };
                        viewForm.Nav();
                    }
                }
            }
            catch (Exception ex)
            {
                // Shares the log text and error display with button_CrawlUrl_Click.
                RemindLogManager.Error((this.ToString()) + " button_CrawlUrl_Click error ", ex);
                ShowError("未知错误:{0}".FormatWith(ex.Message), btnOk);
            }
        }
    }
}
