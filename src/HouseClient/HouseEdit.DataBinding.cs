/*
 * Fills the house listing edit form and wires its event handlers. The constructor gathers the
 * form's check boxes and tag text boxes into lists, fills the combo boxes, and disables saving
 * when a NetVip account's service time has passed. On Load, a NetVip listing with a database id is
 * compared with its local copy by UpdateTime, to the second. A match goes to BaseLoadInfo;
 * otherwise SetControlStatus(false) is called and the data is requested through CouldHelper.
 * BindHouseData writes a HouseData into the controls, ticking the constructor's check box lists
 * and splitting comma-separated tags into the tag boxes. The _isValueChange flag is held false
 * while values are written, and txtcommName_OnSelectTextEventHandler auto-fills fields only while
 * it is true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using HouseClientHelper.Ui;
using Gipmis.Client.Utils;
using System.Drawing;
using HouseClientHelper.Common;

namespace HouseClient
{
    public partial class HouseEdit : BaseForm
    {
        private IContainer components = null;
        /// <summary>
        /// rbHaveList holds the rent facility check boxes added in the constructor; BindHouseData
        /// ticks those whose Text matches an entry in RentData.HouseHave.
        /// </summary>
        List<CheckBox> rbHaveList = null;
        private List<CheckBox> rbVillaHaveList= null;
        //商铺类型
        List<CheckBox> rbShopHaveList = null;
        List<CheckBox> rbShopAimOperastion = null;
        List<CheckBox> rbOfficeHaveList = null;
        //房产特权
        List<CheckBox> rbSellList = null;
        //40列，每列3.6
        private int builderSize = 144;

        /// <summary>
        /// lbTags and lbAreaTags are filled in the constructor from tabPage7's text boxes, in the
        /// order of that panel's Controls collection. Boxes whose name starts with "txtTs" go to
        /// lbTags; every other text box there goes to lbAreaTags.
        /// </summary>
        private List<TextBox> lbTags = new List<TextBox>();
        private List<TextBox> lbAreaTags = new List<TextBox>();

        private WebBrowser Map_WebBrowser = null;
        private bool isAutoLoad = false;
        /// <summary>
        /// Used to compare UpdateTime values as text to whole seconds, so two times that differ
        /// only below one second count as equal.
        /// </summary>
        private string format = "yyyy-MM-dd HH:mm:ss";
        private bool _isUpdateNo = false;

        /// <summary>
        /// 编辑页面初始化
        /// </summary>
        public HouseEdit()
        {
            InitializeComponent();

            // On screens at most 1024 pixels wide the form is narrowed to 914 pixels; wider
            // screens keep the designer width.
            if (Screen.PrimaryScreen.WorkingArea.Width <= 1024)
            {
                this.Width = 914;
            }

            ReloadHtmlEditor();

            // Each of these combo boxes needs at least one item, or setting SelectedIndex to 0
            // throws.
            cbShareLimit.SelectedIndex = 0;//共享类型默认选中第一个值
            cbShareType.SelectedIndex = 0;
            cboPrivilegeYear.SelectedIndex = 0;
            //合租
            rbHaveList = new List<CheckBox>(20);
            rbVillaHaveList = new List<CheckBox>(5);
            // The capacity of 20 is only an initial size; the list holds exactly the boxes named
            // here.
            rbHaveList.AddRange(new CheckBox[] { cbHave1, cbHave2, cbHave3, cbHave4, cbHave5, cbHave6, cbHave7, cbHave8, cbHave9, cbHave10, cbHave12, cbHave13, cbHave14, cbHave15, cbHave16,checkBox25,checkBox26});

            this.pbWaiting.Image = ResourceManager.GetImage("Images.Loading.gif");
            this.btnSetWater.Image = ResourceManager.GetImage("Images.Nav.refresh.png");
            this.pnlWaiting.Visible = false;
            // Only the check boxes on the panel are added; other controls are skipped.
            rbSellList = new List<CheckBox>(this.pnlSell.Controls.Count);
            foreach (Control item in this.pnlSell.Controls)
            {
               var cb= item as CheckBox;
               if (cb != null)
                   rbSellList.Add(cb);
            }

            //加载年代
            for (int i = HouseGlobal.SrvDateTime.Year; i >= 1960; i--)
            {
                txtHouseAge.Items.Add(i.ToString());
            }

            rbVillaHaveList.Add(this.cbVillaHave_1);
            rbVillaHaveList.Add(this.cbVillaHave_2);
            rbVillaHaveList.Add(this.cbVillaHave_3);
            rbVillaHaveList.Add(this.cbVillaHave_4);

            //设置到期时间
            var dt = GetLasterTime();
            if (HouseGlobal.CurrentUser.SaveModel == HouseCommon.HouseSaveMode.NetVip
                && dt.AddDays(HouseGlobal.CurrentUser.VipUserExpires) < HouseGlobal.SrvDateTime.Date)
            {
                button3.Enabled = false;
                btnOK.Enabled = false;
                lbExpire1.Visible = true;
                lbExpire2.Visible = true;
            }
            else
            {
                lbExpire1.Visible = false;
                lbExpire2.Visible = false;
            }

            // Both school links share one handler, which checks the sender to choose primary or
            // middle school management.
            linkLabel2.Click += new EventHandler(linkLabel2_Click);
            linkLabel3.Click += new EventHandler(linkLabel2_Click);

            rbShopHaveList = new List<CheckBox>(10);
            btnTemplate.Click += new EventHandler(btnTemplate_Click);
            rbShopHaveList.AddRange(new CheckBox[] { cbShopHave_1, cbShopHave_2, cbShopHave_3, cbShopHave_4, cbShopHave_5, cbShopHave_6, cbShopHave_7, cbShopHave_8, cbShopHave_9 });

            rbShopAimOperastion = new List<CheckBox>(new CheckBox[] {
                this.cbAimOperastion_1,
                this.cbAimOperastion_2,
                this.cbAimOperastion_3,
                this.cbAimOperastion_4,
                this.cbAimOperastion_5,
                this.cbAimOperastion_6,
                this.cbAimOperastion_7,
                this.cbAimOperastion_8,
                this.cbAimOperastion_9,
                this.cbAimOperastion_10,
                this.cbAimOperastion_11,
                this.cbAimOperastion_12,
                this.cbAimOperastion_13,
                this.cbAimOperastion_14,
                this.cbAimOperastion_15,
                this.cbAimOperastion_16,
                this.cbAimOperastion_17,
                this.cbAimOperastion_18
            });

            rbOfficeHaveList = new List<CheckBox>(new CheckBox[] { cbOfficeHave_1, cbOfficeHave_2, cbOfficeHave_3, cbOfficeHave_4, cbOfficeHave_5, cbOfficeHave_6 });
            // The area names for the user's city are tried first; when these are null or empty,
            // the CityManager list is used instead. If both are null, txtWymc gets no items.
            var list = HouseCommon.AreaConfig.GetAreaList(HouseGlobal.CurrentUser.City);
            if (list == null || list.Length == 0)
            {
                list = HouseCommon.CityManager.Instance.GetAreaList();
            }
            if (list != null)
            {
                txtWymc.Items.AddRange(list);
            }

            RefersSchool();
            this.But_TitleHelper.Image = ResourceManager.GetImage("Images.Nav.s_201.png");
            this.But_ContentHelper.Image = ResourceManager.GetImage("Images.Nav.s_s_013.png");
            this.btnHideSellFee.Image = ResourceManager.GetImage("Images.Delete.png");
            this.btnHader.Image = ResourceManager.GetImage("Images.Toolbar.Base.add.png");
            this.btnBottom.Image = ResourceManager.GetImage("Images.Toolbar.Base.export.png");
            txtHouseAge.Text = (HouseGlobal.SrvDateTime.Year - 5).ToString();

            this.Load += new EventHandler(HouseEdit_Load);
            rbRentModeAll.Click += new EventHandler(rbRentModeAll_Click);
            rbRentModeSingle.Click += new EventHandler(rbRentModeAll_Click);

            cbHouseType.SelectedIndex = 0;
            cbVillaBuildingType.SelectedIndex = 0;
            cbIsFull.SelectedIndex = 0;
            cbIsPrivate.SelectedIndex = 0;
            cbIsFive.SelectedIndex = 0;
            tabControl1.Selected += new TabControlEventHandler(tabControl1_Selected);
            linkLabel1.Click += new EventHandler(linkLabel1_Click);

            // Check boxes on the tags page keep the tag boxes in step through cb_Click. The text
            // boxes are sorted into lbTags and lbAreaTags by name prefix.
            foreach (Control c in this.tabPage7.Controls)
            {
                CheckBox cb = c as CheckBox;
                if (cb != null)
                {
                    cb.Click += new EventHandler(cb_Click);
                }
                else
                {
                    var txt = c as TextBox;
                    if (txt != null)
                    {
                        if (txt.Name.StartsWith("txtTs"))
                        {
                            lbTags.Add(txt);
                        }
                        else
                        {
                            lbAreaTags.Add(txt);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears and refills both school combo boxes from SchoolManagerHelper. It runs again after
        /// the school management dialog closes, so added or removed schools show up at once.
        /// </summary>
        private void RefersSchool()
        {
            cbSchoolList.Items.Clear();
            foreach (var schoolInfo in SchoolManagerHelper.GetSchoolList(SchoolType.PrimarySchool))
            {
                var s = schoolInfo;
                cbSchoolList.Items.Add(s.Name);
            }

            cbMiddleSchool.Items.Clear();
            foreach (var schoolInfo in SchoolManagerHelper.GetSchoolList(SchoolType.JuniorMiddleSchool))
            {
                var s = schoolInfo;
                cbMiddleSchool.Items.Add(s.Name);
            }
        }

        /// <summary>
        /// Returns the later of two things: the registration time shifted by HouseGlobal.En, and
        /// every posting site's ServiceEndTime. The shift is counted in months when HouseGlobal.Et
        /// is "m" and in days otherwise. With no sites, the shifted registration time is returned.
        /// </summary>
        public DateTime GetLasterTime()
        {
            DateTime time = DateTime.MinValue;
            if (HouseGlobal.Et == "m")
            {
                time = HouseGlobal.CurrentUser.RegisterTime.AddMonths(HouseGlobal.En);
            }
            else
            {
                time = HouseGlobal.CurrentUser.RegisterTime.AddDays(HouseGlobal.En);
            }

            foreach (var item in PostWebSiteManager.Instance.WebSiteList)
            {
                if (item.ServiceEndTime > time)
                {
                    time = item.ServiceEndTime;
                }
            }

            return time;
        }

        void linkLabel2_Click(object sender, EventArgs e)
        {
            bool isPrimary = false;
            var title = "中学学区管理";
            // Only linkLabel2 opens primary school management; linkLabel3, the other sender, opens
            // the middle school title and mode.
            if (sender == linkLabel2)
            {
                isPrimary = true;
                title = "小学学区管理";
            }
            using (var frm = new SchoolManager())
            {
                frm.Text = title;
                frm.Icon = this.Icon;
                frm.Initial(isPrimary);
                frm.ShowDialog();
            }
            // Runs after the modal dialog is disposed, so the combo boxes reflect any edits made
            // in it.
            RefersSchool();
        }

        void btnTemplate_Click(object sender, EventArgs e)
        {
            string templateContent;
            using (var frm = new TemplateManager())
            {
                frm.Icon = this.Icon;
                frm.ShowDialog();
                templateContent = frm.TemplateContent;
            }
            // An empty or null result, such as closing the dialog without choosing, leaves the
            // form unchanged.
            if (!string.IsNullOrEmpty(templateContent))
            {
                var phone = HouseGlobal.CurrentUser.MobileNO;
                // Only numbers starting with "1" are grouped 3-4-rest. For example, "13812345678"
                // becomes "138-1234-5678"; other numbers are used as they are.
                if (phone.StartsWith("1"))
                {
                    phone = phone.Substring(0, 3) + "-" + phone.Substring(3, 4) + "-" + phone.Substring(7);
                }
                // The price unit follows the listing's DataType when one is bound and the sale
                // radio button otherwise. A sale price of 120 gives "120万元", and a rent of 3000
                // gives "3000元/月".
                var pc = CurrentData != null && CurrentData.DataType == HouseDataType.Sell ? txtprice.FloatValue + "万元" : txtprice.FloatValue + "元/月";
                if (CurrentData == null)
                {
                    if (this.rbDataTypeSell.Checked)
                    {
                        pc = txtprice.FloatValue + "万元";
                    }
                    else
                    {
                        pc = txtprice.FloatValue + "元/月";
                    }
                }
                // Each bracketed placeholder in the template is replaced by the current form value
                // or the current user's data. The result is passed on as a short template.
                string tc = templateContent.Replace("[小区]", txtcommName.Text)
                                 .Replace("[城市]", HouseGlobal.CurrentUser.City)
                                 .Replace("[电话]", phone)
                                 .Replace("[联系人]", HouseGlobal.CurrentUser.DisplayName)
                                 .Replace("[年代]", this.txtHouseAge.Text)
                                 .Replace("[门店]", HouseGlobal.CurrentUser.StoreName)
                                 .Replace("[价格]", pc);
                SelectTemplateHandler(tc, FormTemplate.TemplateType.ShortTemplate);
            }
        }

        void linkLabel1_Click(object sender, EventArgs e)
        {
            var frm = new ImageCapture();
            frm.Icon = this.Icon;
            frm.ShowDialog();
        }

        /// <summary>
        /// Splits tags on commas into at most maxCount parts, so the last part keeps any extra
        /// commas. For example, "a,b,c,d,e" with maxCount 4 gives "a", "b", "c" and "d,e". Boxes
        /// past the number of parts are left as they were, and a null or empty tags string changes
        /// nothing.
        /// </summary>
        private void SetTags(string tags, List<TextBox> txts, int maxCount)
        {
            if (!string.IsNullOrEmpty(tags))
            {
                var list = tags.Split(new char[] { ',' }, maxCount);
                for (int i = 0; i < list.Length; i++)
                {
                    txts[i].Text = list[i];
                }
            }
        }

        /// <summary>
        /// Joins the non-empty boxes in list order with commas and skips blanks. For example, boxes
        /// "a", "" and "b" give "a,b", and all-empty boxes give an empty string.
        /// </summary>
        private string GetTags(List<TextBox> txts)
        {
            var builder = new System.Text.StringBuilder(30);
            foreach (var t in txts)
            {
                if (!string.IsNullOrEmpty(t.Text))
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(',');
                    }
                    builder.Append(t.Text);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Keeps lbTags in step with the tag check boxes by matching the box's Text against the tag
        /// boxes' text.
        /// </summary>
        void cb_Click(object sender, EventArgs e)
        {
            var cb = sender as CheckBox;
            int index = -1;
            int i = 0;
            foreach (var txt in lbTags)
            {
                if (txt.Text == cb.Text)
                {
                    index = i;
                    break;
                }
                i++;
            }

            // A tag that is found is removed only when its box is now unchecked. A checked box
            // whose tag is already present changes nothing.
            if (index > -1)
            {
                if (!cb.Checked)
                {
                    // Removing shifts the later tags up one place. For example, [A, B, C, ""] with
                    // B unchecked becomes [A, C, "", ""], and the last box is always cleared at
                    // the end.
                    for (; index < lbTags.Count - 1; index++)
                    {
                        lbTags[index].Text = lbTags[index + 1].Text;
                        lbTags[index + 1].Text = string.Empty;
                    }
                    lbTags[index].Text = string.Empty;
                }
            }
            else
            {
                // A tag not yet present goes into the first empty box, whatever the check state.
                // When every box is full, it is not added.
                foreach (var txt in lbTags)
                {
                    if (string.IsNullOrEmpty(txt.Text))
                    {
                        txt.Text = cb.Text;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Load picks the data source before filling the form. Non-NetVip users and new listings
        /// (no CurrentData or DbId 0) go straight to BaseLoadInfo.
        /// </summary>
        void HouseEdit_Load(object sender, EventArgs e)
        {
            if (HouseGlobal.CurrentUser.SaveModel == HouseCommon.HouseSaveMode.NetVip)
            {
                if (CurrentData != null && CurrentData.DbId > 0)
                {
                    var house = HouseDbHelper.GetHouseData(CurrentData.DbId);
                    // A missing local row or an UpdateTime that differs to the second sends the
                    // form to CouldHelper, with NetGetCallback as the continuation. When there is
                    // no local row, CurrentData's DbId is used for the request.
                    if (house == null || house.UpdateTime.ToString(format) != CurrentData.UpdateTime.ToString(format))
                    {
                        SetControlStatus(false);
                        if (house == null)
                        {
                            house = CurrentData;
                        }
                        CouldAres.CouldHelper.GetHouseData(house.DbId, NetGetCallback);
                    }
                    else
                    {
                        // A matching local row replaces CurrentData before BaseLoadInfo runs.
                        CurrentData = house;//新发布的系统会加入数据库
                        BaseLoadInfo();
                    }
                }
                else
                {
                    BaseLoadInfo();
                }
            }
            else
            {
                BaseLoadInfo();
            }
        }

        void BaseLoadInfo()
        {
            // Held false while defaults are written, and set back to true before the
            // community-name handler is attached.
            _isValueChange = false;
            if (DataType == HouseDataType.Rent)
            {
                if (CurrentData == null)
                {
                    cbHouseType.SelectedIndex = PostEnableSiteManage.Instance.RentSearchType;
                }
                // For rent listings the sale radio's handler is called directly, and then the rent
                // radio is checked.
                rbDataTypeSell_CheckedChanged(rbDataTypeSell, EventArgs.Empty);
                this.rbDataTypeRent.Checked = true;
            }
            else
            {
                if (CurrentData == null)
                {
                    cbHouseType.SelectedIndex = PostEnableSiteManage.Instance.SellSearchType;
                }
            }

            // Listings without a user-defined code get a new number: "ES" plus the counter for a
            // sale, and "CZ" plus the counter for a rent. _isUpdateNo marks that a number was
            // handed out.
            if (CurrentData == null || string.IsNullOrEmpty(CurrentData.UserDefineCode))//新建
            {
                _isUpdateNo = true;
                if (DataType == HouseDataType.Sell)
                {
                    txtUserDefine.Text = "ES" + PostEnableSiteManage.Instance.HouseNo;
                }
                else
                {
                    txtUserDefine.Text = "CZ" + PostEnableSiteManage.Instance.HouseNo;
                }

                //录入上次的小区名称
                if ((CurrentData == null) && !string.IsNullOrEmpty(PostEnableSiteManage.Instance.Wymc))
                {
                    this.txtWymc.Text = PostEnableSiteManage.Instance.Wymc;
                    this.txtCommonName.Text = PostEnableSiteManage.Instance.CommonName;
                }
            }

            // Called with null arguments, so that handler must not depend on its sender or event
            // arguments.
            cbHouseType_SelectedIndexChanged(null, null);
            _isValueChange = true;
            // BaseLoadInfo runs once per Load path, which attaches this handler once.
            txtcommName.OnSelectTextEventHandler += new AutoCompleteTextbox.SelectTextDelgate(txtcommName_OnSelectTextEventHandler);
            txtcommName.AutoCompleteList = HouseDbHelper.GetAreaNameList();
        }

        /// <summary>
        /// Picking a community name fills the area, community, address and age fields from
        /// HouseDbHelper, but only after loading has set _isValueChange to true.
        /// </summary>
        void txtcommName_OnSelectTextEventHandler(string text)
        {
            if (_isValueChange)
            {
                var item = HouseDbHelper.GetHouseWymcInfo(text);
                txtWymc.Text = item["Wymc"];
                txtCommonName.Text = item["CommName"];
                txtAddress.Text = item["Address"];
                string houseAge = string.Empty;
                // HouseAge is read with TryGetValue, so a missing key does not throw, unlike the
                // three keys read above it.
                item.TryGetValue("HouseAge", out houseAge);
                this.txtHouseAge.Text = houseAge;
            }
        }

        /// <summary>
        /// Clears the panel and builds one ImageControl per image, side by side. Left is index ×
        /// (width + 10), so 120-pixel controls sit at 0, 130 and 260. Each control is added to
        /// imgList, which the caller creates fresh.
        /// </summary>
        void BindHouseImage(List<HouseImage> list, ScrollPanel sp, List<ImageControl> imgList, bool isShowTitle)
        {
            sp.Controls.Clear();
            int index = 0;
            foreach (var img in list)
            {
                ImageControl item = new ImageControl(isShowTitle, sp, img, CurrentData, this);
                item.PicPath = img.LocalImage;
                item.Left = index * (item.Width + 10);
                item.Tag = img;
                item.Edit = this;
                item.Text = img.Title;
                item.Height = item.CurHeight;
                item.DeleteEvent = new EventHandler(DeleteImage);
                imgList.Add(item);
                // SetDefaultVsiable(false) is called only for the first image, and only when its
                // type is 厅; later images of that type are not affected.
                if (img.ImageType == HouseImageEnum.厅)
                {
                    if (index == 0)
                    {
                        item.SetDefaultVsiable(false);
                    }
                }
                index++;
            }
        }

        /// <summary>
        /// These image lists are replaced by copies of the bound listing's lists in BindHouseData.
        /// BindImages turns each of them into controls.
        /// </summary>
        public List<HouseImage> _houseTypeImageList = new List<HouseImage>();
        List<ImageControl> _houseTypeImageControl = null;
        public List<HouseImage> _houseAreaImageList = new List<HouseImage>();
        List<ImageControl> _houseAreaImageControl = null;
        public List<HouseImage> _houseImageList = new List<HouseImage>();
        List<ImageControl> _houseImageControl = null;
        string StringDeleteImage = "您确认删除此图片？";
        private string[] selectFileList = null;
        private int lbAreaLeft = 0;
        private int txtAreaLeft = 0;
        private bool _isValueChange = true;

        /// <summary>
        /// Each non-null list gets a new control list sized to its count. Only the main house
        /// images are shown with titles.
        /// </summary>
        public void BindImages()
        {
            if (_houseImageList != null)
            {
                _houseImageControl = new List<ImageControl>(_houseImageList.Count);
                BindHouseImage(_houseImageList, this.spHouseImage, _houseImageControl, true);
            }
            if (_houseTypeImageList != null)
            {
                _houseTypeImageControl = new List<ImageControl>(_houseTypeImageList.Count);
                BindHouseImage(_houseTypeImageList, this.spHouseTypImage, _houseTypeImageControl, false);
            }

            if (_houseAreaImageList != null)
            {
                _houseAreaImageControl = new List<ImageControl>(_houseAreaImageList.Count);
                BindHouseImage(_houseAreaImageList, this.spAraHouseType, _houseAreaImageControl, false);
            }
        }

        /// <summary>
        /// Only ever sets Checked to true, by exact Text match, and never unticks a box, so boxes
        /// already ticked stay ticked.
        /// </summary>
        private void SelectCheckList(List<CheckBox> cbList, List<string> list)
        {
            foreach (var item in cbList)
            {
                foreach (var child in list)
                {
                    if (item.Text == child)
                    {
                        item.Checked = true;
                        break;
                    }
                }
            }
        }

        //房屋数据类型
        HouseDataType _oldType = HouseDataType.Sell;
        /// <summary>
        /// The DataType the listing had when BindHouseData last ran, kept even if the form's type
        /// changes afterwards. Before any binding it is Sell.
        /// </summary>
        public HouseDataType OldDataType
        {
            get { return _oldType; }
        }

        //数据绑定
        public void BindHouseData(HouseData data)
        {
            _isValueChange = false;
            this.lbOpenPicFolder.Visible = true;
            _oldType = data.DataType;
            CurrentData = data;
            // For NetVip users, the local database row replaces the passed data only when its
            // UpdateTime matches to the second; otherwise the passed data is used as it is.
            if (HouseGlobal.CurrentUser.SaveModel == HouseCommon.HouseSaveMode.NetVip)
            {
                var or = HouseDbHelper.GetHouseData(CurrentData.DbId);
                if (or != null && or.UpdateTime.ToString(format) == CurrentData.UpdateTime.ToString(format))
                {
                    CurrentData = or;
                    data = or;
                }
            }
            // Casts SubType straight to an index, so the item order in cbHouseType must match the
            // HouseDataSubType enum values.
            cbHouseType.SelectedIndex = (int)data.SubType;
            //数据类型
            SelectCheckList(rbSellList, CurrentData.RentData.HouseHave);
            if (data.DataType == HouseDataType.Rent)
            {
                if (string.IsNullOrEmpty(CurrentData.UserDefineCode))//新建
                {
                    _isUpdateNo = true;
                }
                this.rbDataTypeRent.Checked = true;
                SelectCheckList(rbHaveList, CurrentData.RentData.HouseHave);
                if (CurrentData.RentData.Payment != null)
                {
                    txtDepositNum.Text = CurrentData.RentData.Payment.DepositNum.ToString();
                    txtPayNum.Text = CurrentData.RentData.Payment.PayNum.ToString();
                }

                // RentType.None selects the single-room mode; any other value runs the whole-rent
                // click handler.
                if (CurrentData.RentData.RentType == RentType.None)
                {
                    rbRentModeAll.Checked = false;
                    rbRentModeSingle.Checked = true;
                }
                else
                {
                    rbRentModeAll_Click(rbRentModeAll, null);
                }
                this.cbShareLimit.Text = CurrentData.RentData.Restrict;
                this.cbShareType.Text = CurrentData.RentData.Room;
            }

            //基本信息
            txtYjh.Text = CurrentData.RentData.YjhTitle;
            // GetRange makes new lists holding the same HouseImage objects. With no images, the
            // field keeps its earlier list, which is empty on a fresh form.
            if (CurrentData.Images.Count > 0)
            {
                _houseImageList = CurrentData.Images.GetRange(0, CurrentData.Images.Count);
            }
            if (CurrentData.HouseTypeImages.Count > 0)
            {
                _houseTypeImageList = CurrentData.HouseTypeImages.GetRange(0, CurrentData.HouseTypeImages.Count);
            }

            if (CurrentData.AreaImages.Count > 0)
            {
                _houseAreaImageList = CurrentData.AreaImages.GetRange(0, CurrentData.AreaImages.Count);
            }
            BindImages();

            txtcommName.Text = data.AreaName;
            txtProName.Text = data.Title;
            this.cbNewHouse.Checked = data.IsNewHouse;
            // HouseExtType is a bit set; each flag is tested with a mask and shown on its own
            // check box.
            this.cbIsDipost.Checked = (data.HouseExtType & (int)HouseExtType.IsDipost) == (int)HouseExtType.IsDipost;
            this.cbNotAgentFee.Checked = (data.HouseExtType & (int)HouseExtType.NotAgentFee) == (int)HouseExtType.NotAgentFee;
            txtHouseCode.Text = data.HouseCode;
            txtprice.Text = data.Price.ToString();

            // The selection is cleared first so that setting Text sets the age, even when it is
            // not one of the listed years.
            txtHouseAge.SelectedIndex = -1;
            txtHouseAge.Text = data.HouseAge.ToString();

            txtbuildArea.Text = data.BuildArea.ToString();
            txtAddress.Text = data.Address;

            //房型
            if (data.UseArea > 0)
            {
                txtUseArea.Text = data.UseArea.ToString();
            }
            txtroomNum.Text = data.HouseType.RoomCount.ToString();
            txthallNum.Text = data.HouseType.OfficeCount.ToString();
            txttoiletNum.Text = data.HouseType.ToiletCount.ToString();
            if (data.HouseType.BalconyCount > 0)
            {
                txtBalconyNum.Text = data.HouseType.BalconyCount.ToString();
            }
            if (data.HouseType.CookroomCount > 0)
            {
                txtCookroomNum.Text = data.HouseType.CookroomCount.ToString();
            }
            //所在楼层
            txtProFloor.Text = data.HouseFloor.ProFloor.ToString();
            txtFloorNum.Text = data.HouseFloor.FloorNum.ToString();

            //基本信息2
            if (data.FloorHeight > 0)
            {
            }

            txtCommonName.Text = data.CommName;
            SelectedCombox(cboHouseOri, data.HouseOri);
            SelectedCombox(cbofitmentType, data.ShortFitmentType);
            SelectedCombox(cboPrivilege, data.Privilege);
            SelectedCombox(cbBuildType, data.BuildType);
            SelectedCombox(cboJyxz, data.Jyxz);
            SelectedCombox(cboIsRent, data.IsRent);
            SelectedCombox(cboJZWX, data.JZWX);
            SelectedCombox(txtWymc, data.Wymc);
            SelectedCombox(cbJzjg, data.Jzjg);
            this.cbResidence.Checked = data.IsResidence;
            if (data.HeatingCharge > 0)
            {
            }
            if (data.ServiceCharge > 0)
            {
            }

            if (!string.IsNullOrEmpty(data.Content))
            {
                htmlEditor1.Text = data.Content;
            }

            // Only the panel matching the listing's SubType is filled; other subtypes skip all
            // three blocks.
            if (CurrentData.SubType == HouseDataSubType.Villa)
            {
                VillaData villaData = CurrentData.VillaData;

                SelectedCombox(cbVillaBuildingType, villaData.BuildeType);
                SelectedCombox(cbVillaStructure, villaData.RoomType);
                SelectedCombox(cbVillaforward, CurrentData.HouseOri);
                SelectedCombox(cbVillaJzjg, data.Jzjg);

                // The garden, car and parking check boxes are ticked only for positive values, but
                // their text boxes are always written, even when the value is 0.
                if (villaData.GardenSize > 0)
                {
                    cbVillaGarden_1.Checked = true;
                }

                txtVillaGarden.Text = villaData.GardenSize.ToString();

                if (villaData.CarStoreCount > 0)
                {
                    rbVillaCar_1.Checked = true;
                }

                txtVillaNumber.Text = villaData.CarStoreCount.ToString();
                if (villaData.CarParkingPlace > 0)
                {
                    rbVillaHaveparking_1.Checked = true;
                }
                txtVillaCarCount.Text = villaData.CarParkingPlace.ToString();
                SelectedCombox(cbVillaFitment, CurrentData.ShortFitmentType);

                SelectCheckList(this.rbVillaHaveList, CurrentData.VillaData.HaveList);
            }
            else if (CurrentData.SubType == HouseDataSubType.Shop)
            {
                ShopData data2 = CurrentData.ShopData;
                SelectedCombox(cbShopBuildType, data2.Type);
                SelectedCombox(cbShopType, data2.ShopType);

                txtShopSrvFee.Text = CurrentData.PropFee.ToString();
                txtShopSrvCompany.Text = CurrentData.PropCompany;

                SelectedCombox(cbShopFitment, CurrentData.ShortFitmentType);
                // IsDivisi true selects the first item and false selects the second; the office
                // block below uses the same mapping.
                cbShopIsSplit.SelectedIndex = CurrentData.IsDivisi ? 0 : 1;
                SelectCheckList(this.rbShopHaveList, data2.BaseService);
                SelectCheckList(this.rbShopAimOperastion, data2.AimOperastion);

                if (data2.TransferPrcie > 0)
                {
                    txtTransferPrice.Text = data2.TransferPrcie.ToString();
                }
                txtShopHistory.Text = data2.Hitsory;
                // Restrict is cast to the ShopRestrict flags, and each flag drives its own check
                // box.
                ShopRestrict re = (ShopRestrict)data2.Restrict;
                chkShopRestaurant.Checked = (re & ShopRestrict.Restaurant) == ShopRestrict.Restaurant;
                chkShopSewer.Checked = (re & ShopRestrict.Sewer) == ShopRestrict.Sewer;
                txtShopOther.Text = data2.RestrictOther;

                // Only these three state strings select a radio button; any other state leaves the
                // radios as they are.
                if (data2.State == "新铺")
                {
                    rbShopNew.Checked = true;
                }
                else if (data2.State == "空铺")
                {
                    rbShopEmpty.Checked = true;
                }
                else if (data2.State == "营业中")
                {
                    rbShopRuning.Checked = true;
                }
            }
            else if (CurrentData.SubType == HouseDataSubType.Office)
            {
                OfficeData d = CurrentData.OfficeData;
                cbOfficeIsSplit.SelectedIndex = CurrentData.IsDivisi ? 0 : 1;
                txtOffceSrvFee.Text = CurrentData.PropFee.ToString();
                txtOfficeSrvCompany.Text = CurrentData.PropCompany;
                SelectedCombox(cbOfficeType, d.Type);
                SelectedCombox(cbOfficeFitment, CurrentData.ShortFitmentType);
                SelectedCombox(cbOfficeLevel, d.PropertyGrade);
                SelectCheckList(this.rbOfficeHaveList, d.BaseService);
            }

            //业主信息
            txtUserDefine.Text = CurrentData.UserDefineCode;
            CustomerData c = CurrentData.CustomerData;
            txtCustomer.Text = c.Customer;
            txtCustomerTel.Text = c.CustomerTel;
            txtKey.Text = c.CKey;
            txtHouseAddress.Text = c.HouseAddress;
            txtRemark.Text = c.Remark;
            if (string.IsNullOrEmpty(txtCustomer.Text))
            {
                txtCustomer.Text = CurrentData.TempCustomerName;
            }

            if (string.IsNullOrEmpty(txtCustomerTel.Text))
            {
                if (!string.IsNullOrEmpty(CurrentData.TempCustomerTel) && !CurrentData.TempCustomerTel.StartsWith("http://"))
                {
                    txtCustomerTel.Text = CurrentData.TempCustomerTel;
                }
            }

            if (CurrentData.CustomerData.CustomerTelImgBytes != null && CurrentData.CustomerData.CustomerTelImgBytes.Length > 0)
            {
                try
                {
                    // The decoded image is copied into a new Bitmap and the source is disposed
                    // inside the using block. The picture box therefore keeps an image that does
                    // not depend on the stream.
                    using (var ms = new System.IO.MemoryStream(CurrentData.CustomerData.CustomerTelImgBytes))
                    {
                        var src = System.Drawing.Image.FromStream(ms);
                        var img = new System.Drawing.Bitmap(src);
                        src.Dispose();
                        picBox_FromPageTelUrl.Visible = true;
                        this.picBox_FromPageTelUrl.Image = img;
                    }
                }
                catch (Exception err)
                {
                    // A decode failure is logged with the byte count, and the picture box is left
                    // in its current state.
                    LogManager.Error("set CustomerTelImgBytes error,CustomerTelImgBytes.Length:" + CurrentData.CustomerData.CustomerTelImgBytes.Length, err);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(c.CustomerTelImgUrl))
                {
                    if (!string.IsNullOrEmpty(CurrentData.TempCustomerTel) && CurrentData.TempCustomerTel.StartsWith("http://"))
                    {
                        picBox_FromPageTelUrl.Visible = true;
                        this.picBox_FromPageTelUrl.ImageLocation = CurrentData.TempCustomerTel;
                    }
                    else
                    {
                        picBox_FromPageTelUrl.Visible = false;
                    }
                }
                else
                {
                    picBox_FromPageTelUrl.Visible = true;
                    picBox_FromPageTelUrl.ImageLocation = c.CustomerTelImgUrl;
                }
            }
            if (string.IsNullOrEmpty(CurrentData.CurrentUrl))
            {
                linkLabel_FromPageUrl.Visible = false;
            }
            else
            {
                linkLabel_FromPageUrl.Visible = true;
            }
            cbOtherAgent.Checked = CurrentData.IsOtherAgent;
            cbHaveKey.Checked = CurrentData.IsHaveKey;

            // DelegateAgent is checked first and wins over UniqueDelegate when both bits are set;
            // with neither bit set, the first item is selected.
            if ((CurrentData.HouseExtType & (int)HouseExtType.DelegateAgent) == (int)HouseExtType.DelegateAgent)
            {
                cboPrivilegeYear.SelectedIndex = 1;
            }
            else if ((CurrentData.HouseExtType & (int)HouseExtType.UniqueDelegate) == (int)HouseExtType.UniqueDelegate)
            {
                cboPrivilegeYear.SelectedIndex = 2;
            }
            else
            {
                cboPrivilegeYear.SelectedIndex = 0;
            }
            // Set back to true before the five-year selection and fee rebuild, so any handlers on
            // those run with it true.
            _isValueChange = true;

            // IsOverFiveYear true selects the first item and false selects the second.
            if (!data.IsOverFiveYear)
            {
                this.cbIsFive.SelectedIndex = 1;
            }
            else
            {
                this.cbIsFive.SelectedIndex = 0;
            }

            ReBuilderFeeInfo();

            cbSchoolList.Text = data.School;
            cbMiddleSchool.Text = data.MiddleSchool;
            // Traffic fills at most 4 tag boxes and RDQY at most 3, split on commas by SetTags.
            SetTags(CurrentData.Traffic, this.lbTags, 4);
            SetTags(CurrentData.RDQY, this.lbAreaTags, 3);
        }

        /// <summary>
        /// Only hides the OK button; every input control stays editable.
        /// </summary>
        public void SetReadonly()
        {
            btnOK.Visible = false;
        }
    }
}
