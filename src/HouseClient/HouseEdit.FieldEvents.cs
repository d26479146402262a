/*
 * Event handlers for the house editing form. They switch tabs, panels and labels when the property
 * category or listing mode changes, and fill in usable area and tax rates from the built area. The
 * estimated fee summary is rebuilt from the price, rate and option controls, and it reads which
 * optional fields are visible, so each option handler sets visibility before asking for the
 * rebuild. Other handlers open helper dialogs and web pages, and build the map browser and
 * follow-up panel the first time their tabs are opened. Others send the listing as a customer
 * record, or watermark its images from untouched backup copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Gipmis.Client.Utils;
using HouseCommon;
using HouseClientHelper.Common;
using HouseClient;
using HouseClient.UI.Controls;
using System.Diagnostics;
using Gipmis.Client.Controls;
using System.Web;
using ThoughtWorks.QRCode.Codec;
using System.Drawing;
using System.Xml.Linq;
namespace HouseClient
{
    /// <summary>
    ///  房产编辑详细修改界面
    /// </summary>
    public partial class HouseEdit : BaseForm
    {
        /************************************窗口事件*******************************************/

        private void SetHaveList(List<CheckBox> list, CheckBox select)
        {
            // Every box in the group is set to the master box's state, so ticking the master
            // selects all and unticking clears all.
            foreach (CheckBox cb in list)
            {
                cb.Checked = select.Checked;
            }
            // The master's caption is switched so that it names the action that the next click
            // will perform.
            if (select.Checked)
            {
                select.Text = "反选";
            }
            else
            {
                select.Text = "全选";
            }
        }

        /// <summary>
        /// 模板选择回调方法
        /// </summary>
        /// <param name="s">标题或内容</param>
        /// <param name="tt">标题或内容标识</param>
        public void SelectTemplateHandler(string s, FormTemplate.TemplateType tt)
        {
            // Title templates fill only the title box. Every other template type is treated as
            // body content and goes to the HTML editor.
            if (tt == FormTemplate.TemplateType.RentTitle || tt == FormTemplate.TemplateType.SellTitle)
            {
                txtProName.Text = s;
            }
            else
            {
                // The editor is reloaded before its text is set. The incoming text also has two
                // fixed brand strings removed, the longer one first, so that the shorter one is
                // not left behind as a partial remainder.
                ReloadHtmlEditor();
                htmlEditor1.Text = s.Replace("链家地产", "").Replace("链家", "");
            }
        }

        private void But_TitleHelper_Click(object sender, EventArgs e)
        {
            // Only the first four categories in the category box have title templates. Choosing
            // any later category shows an error instead of opening the dialog.
            if (cbHouseType.SelectedIndex < 4)
            {
                // The base fields must pass validation before the template form is built, because
                // it is built from CurrentData. A rent listing gets the rent-title template and
                // every other listing gets the sell-title template.
                if (CheckBaseForm())
                {
                    FormTemplate.TemplateForm form = new FormTemplate.TemplateForm(CurrentData, CurrentData.DataType == HouseDataType.Rent ? FormTemplate.TemplateType.RentTitle : FormTemplate.TemplateType.SellTitle)
                    {
                        Icon = this.Icon,
                        Text = "帮我写标题",
                        SelectHandler = new FormTemplate.SelectHandler(SelectTemplateHandler)
                    };
                    // The dialog is modal. A chosen template comes back through
                    // SelectTemplateHandler while the dialog is still open.
                    form.ShowDialog();
                }
            }
            else
            {
                ShowError("该分类暂不支持此功能", But_TitleHelper);
            }
        }

        private void But_ContentHelper_Click(object sender, EventArgs e)
        {
            // This is the same category and validation gate as the title helper, but it opens the
            // rent or sell description templates.
            if (cbHouseType.SelectedIndex < 4)
            {
                if (CheckBaseForm())
                {
                    FormTemplate.TemplateForm form = new FormTemplate.TemplateForm(CurrentData, CurrentData.DataType == HouseDataType.Rent ? FormTemplate.TemplateType.RentDesc : FormTemplate.TemplateType.SellDesc)
                    {
                        Icon = this.Icon,
                        Text = "帮我写内容",
                        SelectHandler = new FormTemplate.SelectHandler(SelectTemplateHandler)
                    };
                    form.ShowDialog();
                }
            }
            else
            {
                ShowError("该分类暂不支持此功能", But_ContentHelper);
            }
        }

        private void lbOnlineDraw_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            HouseGlobal.OpenUrl(StringResource.ServerHost + "draw/index.aspx");
        }

        private void txtbuildArea_TextChanged(object sender, EventArgs e)
        {
            float value = 0;
            // The usable area is prefilled as the built area minus 10, for example 100 becomes 90.
            // This is skipped for category index 8, where both fields hold an expected area, and
            // it is skipped when the text does not parse as a number.
            if (float.TryParse(txtbuildArea.Text.Trim(), out value))
            {
                if (cbHouseType.SelectedIndex != 8)
                {
                    txtUseArea.Text = (value - 10).ToString();
                }
            }
            // The deed-tax rates for the first and second home are chosen from three area tiers.
            // Below 90 they are 1 and 3, below builderSize they are 1.5 and 3, and otherwise both
            // are 4. The top tier also shows the sales-tax fields. ReBuilderFeeInfo uses the same
            // tiers.
            if (txtbuildArea.FloatValue < 90)
            {
                txtBargainRate1.Text = "1";
                txtBargainRate2.Text = "3";
            }
            else if (txtbuildArea.FloatValue < builderSize)
            {
                txtBargainRate1.Text = "1.5";
                txtBargainRate2.Text = "3";
            }
            else
            {
                txtBargainRate1.Text = "4";
                txtBargainRate2.Text = "4";

                txtSellCess.Visible = true;
                txtSellCessUnit.Visible = true;
                lbSellCess.Visible = true;
            }
        }

        private void lbOpenPicFolder_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Only a saved record (DbId above 0) has an image folder. The folder is ImagePath
            // joined with the id, for example ImagePath\42 when DbId is 42.
            if (CurrentData != null && CurrentData.DbId > 0)
            {
                string path = Path.Combine(DBKey.Default.ImagePath, CurrentData.DbId.ToString());
                if (Directory.Exists(path))
                {
                    // Starting a directory path through the shell opens it in the file browser.
                    // Nothing happens if the folder has not been created yet.
                    Process.Start(path);
                }
            }
        }

        #region 切换出售或出租发布状态

        private void rbRentModeAll_Click(object sender, EventArgs e)
        {
            // This handler is shared by both rent-mode radio buttons. Share type can be edited
            // only in single-room mode, and share limit always follows share type's enabled state.
            RadioButton rb = sender as RadioButton;
            if (rb == rbRentModeSingle)
            {
                cbShareType.Enabled = true;
            }
            else
            {
                cbShareType.Enabled = false;
            }
            cbShareLimit.Enabled = cbShareType.Enabled;
        }

        /// <summary>
        /// Shows or hides the whole-or-shared rent options, and enables or disables the rent
        /// facility boxes, in one step. The caller passes true only for categories that support
        /// these options.
        /// </summary>
        private void SetOtherRentView(bool isEnbaled)
        {
            foreach (CheckBox cb in rbHaveList)
            {
                cb.Enabled = isEnbaled;
            }
            rbRentModeAll.Visible = isEnbaled;
            rbRentModeSingle.Visible = isEnbaled;
            label45.Visible = isEnbaled;
            label47.Visible = isEnbaled;
            cbShareLimit.Visible = isEnbaled;
            label44.Visible = isEnbaled;
            cbShareType.Visible = isEnbaled;
        }
        #endregion

        #region 楼盘类型：所有
        /// <summary>
        /// 窗口切换
        /// </summary>
        private void cbHouseType_SelectedIndexChanged(object sender, EventArgs e)
        {
            But_TitleHelper.Visible = true;
            But_ContentHelper.Visible = true;
            // Tab pages are ordered to match category indexes 0 to 3. The page for the selected
            // index is inserted at the front if it is missing, and the other three are removed.
            // For index 4 or higher all four are removed, so the first remaining page becomes the
            // page used below.
            TabPage[] tpages = new TabPage[] { tabPage6, tabPage3, tabPage4, tabPage5 };
            for (int i = 0; i < tpages.Length; i++)
            {
                if (i == cbHouseType.SelectedIndex)
                {
                    if (!tabControl1.TabPages.Contains(tpages[i]))
                    {
                        tabControl1.TabPages.Insert(0, tpages[i]);
                    }
                }
                else
                {
                    tabControl1.TabPages.Remove(tpages[i]);
                }
            }
            // The new-house option is shown only for the first three categories.
            if (cbHouseType.SelectedIndex < 3)
            {
                cbNewHouse.Visible = true;
            }
            else
            {
                cbNewHouse.Visible = false;
            }
            // Selecting the first tab makes SelectedTab identify the category's page, which the
            // branches below use to set labels and panels. Example: index 2 puts tabPage4 first,
            // so the title becomes the shop-name label and the floor panel is shown.
            tabControl1.SelectedIndex = 0;
            string title = null;
            if (tabControl1.SelectedTab == tabPage4)
            {
                title = "商铺名称：";
                pnlHouseType.Visible = false;
                pnlFloor.Visible = true;
            }
            else if (tabPage5 == tabControl1.SelectedTab)
            {
                title = "写 字 楼：";
                pnlHouseType.Visible = false;
                pnlFloor.Visible = true;
            }
            else if (tabPage1 == tabControl1.SelectedTab)//特价车位 特价他类 共用选项卡
            {
                // The shared page builds its title from the category text. Index 8 relabels both
                // area fields as expected area and keeps the room-layout panel as it was. Other
                // categories show certificate and actual area and hide that panel. The writing
                // helpers are hidden here, which matches the index check in their click handlers.
                title = cbHouseType.SelectedItem.ToString() + "名称：";
                if (cbHouseType.SelectedIndex != 8)
                {
                    label2.Text = "产证面积：";
                    label34.Text = "实际面积：";
                    pnlHouseType.Visible = false;
                }
                else
                {
                    label2.Text = "期望面积：";
                    label34.Text = "期望面积：";
                }
                pnlFloor.Visible = false;
                But_TitleHelper.Visible = false;//取消帮我写
                But_ContentHelper.Visible = false;//取消帮我写
            }
            else
            {
                title = "小区名称：";
                pnlHouseType.Visible = true;
                pnlFloor.Visible = true;
            }
            label1.Text = title;
            // In sell mode the sell handler is run again so it can reapply its view for the new
            // category. In rent mode the rent options are shown only for categories 0 to 3 and 8.
            if (rbDataTypeSell.Checked)
            {
                rbDataTypeSell_CheckedChanged(rbDataTypeSell, null);
            }
            else
            {
                SetOtherRentView(cbHouseType.SelectedIndex < 4 || cbHouseType.SelectedIndex == 8);
            }
        }
        #region 经济适用二手房特异情况处理
        private void cbIsPrivate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This handler is shared by three option combos and branches on the sender. Index 0 in
            // each combo means the optional fee fields stay hidden.
            ComboBox cb = sender as ComboBox;
            bool isShow;
            if (cb == cbIsFull)
            {
                // When cbIsFull is not at index 0, the difference-price field appears and the
                // personal-tax rate becomes 20. Otherwise the rate becomes 3. The fee summary then
                // bases personal tax on the difference price instead of the full price.
                isShow = cb.SelectedIndex != 0;
                lbDifPrice.Visible = isShow;
                txtDifPrice.Visible = isShow;
                if (isShow)
                {
                    txtUserCess.Text = "20";
                }
                else
                {
                    txtUserCess.Text = "3";
                }
            }
            else if (cb == cbIsPrivate)
            {
                isShow = cb.SelectedIndex != 0;
                lbLandCess.Visible = isShow;
                txtLandCess.Visible = isShow;
                txtLandCessUnit.Visible = isShow;
            }
            else if (cb == cbIsFive)
            {
                // The sales-tax fields also stay visible for a large area, at or above
                // builderSize, even when the combo is at index 0. This keeps them in line with the
                // top area tier set in txtbuildArea_TextChanged.
                isShow = cb.SelectedIndex != 0 || txtbuildArea.FloatValue >= builderSize;
                lbSellCess.Visible = isShow;
                txtSellCess.Visible = isShow;
                txtSellCessUnit.Visible = isShow;
            }
            // The fee summary is rebuilt after the visibility changes because it decides which tax
            // lines to include from those Visible flags.
            ReBuilderFeeInfo();
        }
        #endregion
        /// <summary>
        /// 别墅车位
        /// </summary>
        private void rbVillaCar_1_CheckedChanged(object sender, EventArgs e)
        {
            // This handler is shared by the radio pair and branches on the sender. Only the first
            // button shows the number box and focuses it. The other button clears the box so a
            // hidden value is not kept.
            RadioButton rb = sender as RadioButton;
            bool ret=false;
            if (rb == rbVillaCar_1)
            {
                ret = true;
            }
            else
            {
                txtVillaNumber.Text = string.Empty;
            }
            txtVillaNumber.Visible = ret;
            lbVillaCar.Visible = ret;
            if (ret)
            {
                txtVillaNumber.Select();
            }
        }

        private void cbVillaHave_All_CheckedChanged(object sender, EventArgs e)
        {
            SetHaveList(rbVillaHaveList, cbVillaHave_All);
        }

        /// <summary>
        /// 花园面积
        /// </summary>
        private void cbVillaGarden_1_CheckedChanged(object sender, EventArgs e)
        {
            // This uses the same pattern as the parking pair: the first button reveals and focuses
            // the garden-area box, and the other clears it.
            RadioButton rb = sender as RadioButton;
            bool ret = false;
            if (rb == cbVillaGarden_1)
            {
                ret = true;
            }
            else
            {
                txtVillaGarden.Text = string.Empty;
            }
            txtVillaGarden.Visible = ret;
            lbVillaGarden.Visible = ret;
            if (ret)
            {
                txtVillaGarden.Select();
            }
        }

        //别墅有无停车位
        private void rbVillaHaveparking_1_CheckedChanged(object sender, EventArgs e)
        {
            // This uses the same pattern again for the car-count box.
            RadioButton rb = sender as RadioButton;
            bool ret = false;
            if (rb == rbVillaHaveparking_1)
            {
                ret = true;
            }
            else
            {
                txtVillaCarCount.Text = string.Empty;
            }
            txtVillaCarCount.Visible = ret;
            lbVillaCarCount.Visible = ret;
            if (ret)
            {
                txtVillaCarCount.Select();
            }
        }
        #endregion

        #region 商铺
        private void cbShopHave_All_CheckedChanged(object sender, EventArgs e)
        {
            SetHaveList(rbShopHaveList, cbShopHave_All);
        }
        #endregion

        #region 设置信息
        /// <summary>
        /// 当前价格修改
        /// </summary>
        private void txtprice_TextChanged(object sender, EventArgs e)
        {
            ReBuilderFeeInfo();
        }

        /// <summary>
        /// 计算预计缴费金额
        /// </summary>
        private void ReBuilderFeeInfo()
        {
            // The summary is rebuilt only while _isValueChange is true. When it is false,
            // txtFeeInfo keeps its current text.
            if (_isValueChange)
            {
                StringBuilder sb = new StringBuilder(128);
                float[] bargainArray;
                float trantationFee;
                // bargainArray is filled from the same area tiers as the rate boxes. The tax lines
                // below read the rates from the text boxes instead, so an edited rate is used.
                bargainArray = new float[] { 0f, 0f };
                if (txtbuildArea.FloatValue < 90)
                {
                    bargainArray[0] = 1f;
                    bargainArray[1] = 3f;
                }
                else if (txtbuildArea.FloatValue < builderSize)
                {
                    bargainArray[0] = 1.5f;
                    bargainArray[1] = 3f;
                }
                else
                {
                    bargainArray[0] = 4f;
                    bargainArray[1] = 4f;
                }
                // The transaction service fee is 3 per unit of built area, for example 300 for an
                // area of 100.
                trantationFee = txtbuildArea.FloatValue * 3f;
                // Each tax line is price times rate divided by 100, in units of ten thousand. For
                // example, a price of 200 at rate 1.5 gives 3.
                sb.AppendLine("首套房契税：" + (txtprice.FloatValue * txtBargainRate1.FloatValue / 100).ToString() + "万元");
                sb.AppendLine("二套房契税：" + (txtprice.FloatValue * txtBargainRate2.FloatValue / 100).ToString() + "万元");
                // Sales tax appears only when its fields are visible. It uses the full price when
                // cbIsFive is at index 1. Otherwise it uses the difference price when that field
                // is visible, and the full price when it is not.
                if (txtSellCess.Visible)
                {
                    if (cbIsFive.SelectedIndex == 1)
                    {
                        sb.AppendLine("营业税：" + (txtprice.FloatValue * txtSellCess.FloatValue / 100).ToString() + "万元");
                    }
                    else
                    {
                        if (txtDifPrice.Visible)
                        {
                            sb.AppendLine("营业税：" + (txtDifPrice.FloatValue * txtSellCess.FloatValue / 100).ToString() + "万元");
                        }
                        else
                        {
                            sb.AppendLine("营业税：" + (txtprice.FloatValue * txtSellCess.FloatValue / 100).ToString() + "万元");
                        }
                    }
                }
                // Personal tax follows the same rule as sales tax: the difference price when its
                // field is shown, otherwise the full price.
                if (txtDifPrice.Visible)
                {
                    sb.AppendLine("个税：" + (txtDifPrice.FloatValue * txtUserCess.FloatValue / 100).ToString() + "万元");
                }
                else
                {
                    sb.AppendLine("个税：" + (txtprice.FloatValue * txtUserCess.FloatValue / 100).ToString() + "万元");
                }
                if (txtLandCess.Visible)
                {
                    sb.AppendLine("土地出让金：" + (txtprice.FloatValue * txtLandCess.FloatValue / 100).ToString() + "万元");
                }
                // The registration fee is a fixed 80. The service-fee number is appended without a
                // unit.
                sb.AppendLine("产权登记费：80，交易服务费：" + trantationFee);
                sb.Append("\r\n*注：不管产权人和购房人家庭怎样变化（家庭唯一住房是指当前情况下家庭就这一套维一住房）");
                txtFeeInfo.Text = sb.ToString();
            }
        }
        #endregion

        #region 显示默认楼盘图图片
        private void lbSetHousePic_MouseHover(object sender, EventArgs e)
        {
            ShowError("当房源没有图片时，会使用此图片", lbSetHousePic);
        }

        private void lbSetHousePic_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The user name and password are URL-encoded so that special characters survive as
            // query-string values.
            HouseGlobal.OpenUrl(StringResource.ServerHost + "user/sethousepic.aspx?username=" + HttpUtility.UrlEncode(HouseGlobal.CurrentUser.UserName) + "&password=" + HttpUtility.UrlEncode(HouseGlobal.CurrentUser.Password));
        }
        #endregion

        /// <summary>
        /// 区域变换的时候设置片区
        /// </summary>
        private void txtWymc_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The community list is cleared only while _isValueChange is true. When it is false,
            // the current text stays and the new district's entries are appended to the existing
            // ones.
            if (_isValueChange)
            {
                txtCommonName.Text = string.Empty;
                txtCommonName.Items.Clear();
            }
            string[] commonList = CityManager.Instance.GetCommonList(txtWymc.Text);
            // A null or empty lookup result leaves the list unchanged.
            if (commonList != null && commonList.Length > 0)
            {
                txtCommonName.Items.AddRange(commonList);
            }
        }

        private void lbWaterSetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (WaterForm form = new WaterForm())
            {
                form.Icon = this.Icon;
                form.ShowDialog();
            }
        }

        private void cbSellSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            SetHaveList(rbSellList, cbSellSelectAll);
        }

        private void txtcommName_TextChanged(object sender, EventArgs e)
        {
            // The map browser exists only after the map tab has been opened once. Until then the
            // typed name is not sent to the page script.
            if (Map_WebBrowser != null)
            {
                Map_WebBrowser.Document.InvokeScript("SetSearchValue", new[] { txtcommName.Text });
            }
        }

        /// <summary>
        /// 隐藏转让费详细
        /// </summary>
        private void btnHideSellFee_Click(object sender, EventArgs e)
        {
            gbSellFee.Hide();
        }

        /// <summary>
        /// 点击，查看转让信息
        /// </summary>
        private void llFeeCount_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            gbSellFee.Show();
        }

        /// <summary>
        /// 点击页眉
        /// </summary>
        private void btnHader_Click(object sender, EventArgs e)
        {
            ShowEditContent(true);
        }
        /// <summary>
        /// 点击页脚
        /// </summary>
        private void btnBottom_Click(object sender, EventArgs e)
        {
            ShowEditContent(false);
        }
        /// <summary>
        /// 内容模板设置
        /// </summary>
        /// <param name="isTop"></param>
        private void ShowEditContent(bool isTop)
        {
            // The template dialog is modal and is disposed when it closes. The isTop flag chooses
            // both the caption and whether the header or the footer template is edited.
            using (HouseClientHelper.Ui.ContentTemplate tmp = new HouseClientHelper.Ui.ContentTemplate())
            {
                tmp.Icon = this.Icon;
                tmp.Text = "内容模板设置-[" + (isTop ? "页眉" : "页脚") + "]";
                tmp.IsTopContent = isTop;
                tmp.ShowDialog();
            }
        }


        /// <summary>
        /// 查看水印教程
        /// </summary>
        private void lbTransWater_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            HouseGlobal.OpenUrl(StringResource.ServerHost + "help/water.aspx");
        }

        /// <summary>
        /// 转向链接点击
        /// </summary>
        private void linkLabel_FromPageUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // This opens the listing's current URL. It assumes CurrentData is set.
            HouseGlobal.OpenUrl(CurrentData.CurrentUrl);
        }

        /// <summary>
        /// 保存概述信息
        /// </summary>
        private void btnAddHouseDb_Click(object sender, EventArgs e)
        {
            if (CheckBaseForm())
            {
                // The customer name must be longer than 1 character and the phone number longer
                // than 5 characters. Otherwise the request is not built and an error is shown.
                if (txtCustomer.Text.Length > 1 && txtCustomerTel.Text.Length > 5)
                {
                    // The button is disabled so it cannot send a second request while the first is
                    // pending. GetCurrentHouseData runs first so that CurrentData holds the form's
                    // latest values.
                    btnAddHouseDb.Enabled = false;
                    GetCurrentHouseData();
                    HouseData data = CurrentData;
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    string s = "";
                    // Parking listings use type code 3 for sale and 4 for rent. All other listings
                    // use 1 for sale and 2 for rent.
                    if (data.SubType == HouseDataSubType.Park)
                    {
                        s = rbDataTypeSell.Checked ? "3" : "4";
                    }
                    else
                        s = rbDataTypeSell.Checked ? "1" : "2";
                    dic["CType"] = s;
                    dic["InfoSource"] = "到店";
                    string ds = data.SubTypeName;
                    // Subtype names are mapped to numeric building codes. Any unknown name falls
                    // back to 1, the ordinary-residence code.
                    switch (ds)
                    {
                        case "普通住宅": ds = "1"; break;
                        case "别墅": ds = "2"; break;
                        case "商铺": ds = "3"; break;
                        case "写字楼": ds = "4"; break;
                        case "厂房": ds = "5"; break;
                        case "仓库": ds = "6"; break;
                        case "土地": ds = "7"; break;
                        case "车位": ds = "8"; break;
                        default: ds = "1"; break;

                    }
                    dic["BuildType"] = ds;
                    dic["Region"] = data.Wymc;
                    dic["Round"] = data.CommName;
                    dic["Houses"] = data.AreaName;
                    // HouseAge is treated here as a build year, and its distance from the current
                    // year is bucketed. Up to 2 years gives 1, up to 5 gives 2, up to 10 gives 3,
                    // and anything older gives 4. For example, a building 7 years old gives 3.
                    int age = DateTime.Now.Year - data.HouseAge;
                    string hy = "4";
                    if (age <= 2) hy = "1";
                    else if (age <= 5) hy = "2";
                    else if (age <= 10) hy = "3";
                    dic["HouseYear"] = hy;
                    // Each minimum and maximum pair gets the same value, so every range sent
                    // describes this one listing exactly.
                    dic["Room_Min"] = data.HouseType.RoomCount.ToString();//室
                    dic["Room_Max"] = data.HouseType.RoomCount.ToString();
                    dic["Floor_Min"] = data.HouseFloor.ProFloor.ToString();//楼层 
                    dic["Floor_Max"] = data.HouseFloor.ProFloor.ToString();
                    dic["Aear_Min"] = data.BuildArea.ToString();//面积 
                    dic["Aear_Max"] = data.BuildArea.ToString();
                    dic["Price_Min"] = data.Price.ToString();//价格
                    dic["Price_Max"] = data.Price.ToString();
                    string fit = data.FitmentType;
                    // Unlike the building-type switch, this switch has no default. An unrecognised
                    // fitment text is sent unchanged, and the orientation switch below works the
                    // same way.
                    switch (fit)
                    {
                        case "毛坯": fit = "1"; break;
                        case "普通装修": fit = "2"; break;
                        case "中装": fit = "3"; break;
                        case "精装修": fit = "4"; break;
                        case "豪华装修": fit = "5"; break;
                        case "其它": fit = "6"; break;
                    }
                    dic["Fitment"] = fit;//装修
                    string chaoxiang = data.ShortHouseOri;
                    switch (chaoxiang)
                    {
                        case "东": chaoxiang = "1"; break;
                        case "南": chaoxiang = "2"; break;
                        case "西": chaoxiang = "3"; break;
                        case "北": chaoxiang = "4"; break;
                        case "东西": chaoxiang = "5"; break;
                        case "南北": chaoxiang = "6"; break;
                        case "东南": chaoxiang = "7"; break;
                        case "东北": chaoxiang = "8"; break;
                        case "西南": chaoxiang = "9"; break;
                    }
                    dic["Direct"] = chaoxiang;//朝向 
                    dic["Pay"] = "";//支付方式

                    // Listings with the valid status get a 30-day follow-up period and state 1.
                    // Any other status gets 3 days and state 3.
                    dic["LimitDate"] = data.Status == "有效" ? "30" : "3";//跟进期限
                    dic["CustomerName"] = data.CustomerData.Customer;
                    dic["Sex"] = "男";//性别 
                    dic["Telephone"] = data.CustomerData.CustomerTel;//电话 
                    dic["UserAge"] = "";
                    dic["Buy"] = "";
                    dic["WorkPlace"] = "0";
                    dic["Purpose"] = "0";
                    dic["CustomerType"] = "2";
                    dic["State"] = data.Status == "有效" ? "1" : "3";

                    // The customer's own address is used only when it has at least 3 characters.
                    // Otherwise the listing address is sent.
                    dic["Address"] = data.CustomerData.HouseAddress.Length < 3 ? data.Address : data.CustomerData.HouseAddress;
                    dic["CustomerAsk"] = "";
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("户型:" + data.HouseType.ToString());
                    sb.AppendLine("面积:" + data.BuildArea.ToString() + "平");
                    sb.AppendLine("价格:" + data.Price.ToString() + (data.DataType == HouseDataType.Sale ? "万" : "/月"));
                    sb.AppendLine("房龄:" + data.HouseAge);
                    sb.AppendLine("钥匙编号:" + txtKey.Text);
                    sb.AppendLine("注:" + txtRemark.Text);
                    dic["Remark"] = sb.ToString();
                    // Pay, UserAge and Buy were first set to empty strings above. These later
                    // assignments replace them, so these are the values that are sent.
                    dic["Pay"] = "3";
                    dic["UserAge"] = "1";
                    dic["Buy"] = "0";
                    // The callback reports success or failure with a message. Invoke moves the
                    // button update onto the UI thread. The button is re-enabled only on failure,
                    // and its caption shows either the success text or the error message.
                    HouseEditHelper.UpdateCustomerInfo(dic, (ret, msg) =>
                        {
                            try
                            {
                                // The IsDisposed check skips the update when the form has already
                                // closed. The catch block discards any exception thrown if the
                                // form is disposed between that check and Invoke.
                                if (!this.IsDisposed)
                                {
                                    string text = ret ? "添加成功" : msg;
                                    Action a = new Action(
                        () =>
                        {
                            btnAddHouseDb.Text = text;
                            btnAddHouseDb.Enabled = !ret;
                        });
                                    this.Invoke(a);
                                }
                            }
                            catch (Exception)
                            {

                            }
                        });
                }
                else
                {
                    ShowError("客户名称和电话不能为空", btnAddHouseDb);
                }
            }
        }

        private void cbIsDipost_CheckedChanged(object sender, EventArgs e)
        {


        }

        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage == tabPage8)
            {
                // The map is built only once, the first time its tab is selected, and only if the
                // template file exists. Later visits reuse the same browser.
                if (Map_WebBrowser == null)
                {
                    string path = Path.Combine(CityManager.CurrentPath, "MapInfo.html");
                    if (File.Exists(path))
                    {
                        string newPath = CityManager.UserPath + "\\MapInfo.html";
                        string html = File.ReadAllText(path, Encoding.UTF8);
                        string map = CurrentData != null ? CurrentData.MapInfo : string.Empty;
                        string x = string.Empty;
                        string y = string.Empty;
                        if (!string.IsNullOrEmpty(map))
                        {
                            // MapInfo is expected to be an "x,y" pair. Any other shape leaves both
                            // coordinates empty, so the page gets blank values.
                            string[] mapInfo = map.Split(',');
                            if (mapInfo.Length == 2)
                            {
                                x = mapInfo[0];
                                y = mapInfo[1];
                            }
                        }
                        // The numbered placeholders in the template are replaced with x, y, the
                        // user's city and the community name. The result is written to a per-user
                        // copy.
                        html = html.Replace("[0]", x);
                        html = html.Replace("[1]", y);
                        html = html.Replace("[2]", HouseGlobal.CurrentUser.City);
                        html = html.Replace("[3]", txtcommName.Text);
                        // The old copy is deleted first, so the append-mode writer starts with an
                        // empty file.
                        if (File.Exists(newPath)) File.Delete(newPath);
                        using (StreamWriter write = new StreamWriter(newPath, true, Encoding.UTF8))
                        {
                            write.Write(html);
                            write.Close();
                        }
                        Map_WebBrowser = new WebBrowser();
                        Map_WebBrowser.Navigated += new WebBrowserNavigatedEventHandler((obj, args) =>
                        {
                            // After each navigation the page body is scrolled down by 15 pixels.
                            Map_WebBrowser.Document.Body.ScrollTop = 15;
                        });
                        Map_WebBrowser.ScriptErrorsSuppressed = true;
                        Map_WebBrowser.Navigate(newPath);
                        Map_WebBrowser.Parent = tabPage8;
                        Map_WebBrowser.Dock = DockStyle.Fill;
                    }
                }
            }
            // The follow-up tab is matched by name. Its Tag value "isset" marks that the follow-up
            // panel has been embedded, so it is added only once.
            if (tabControl1.SelectedTab.Name == tabPage_HouseFollowUp.Name)
            {
                if (tabControl1.SelectedTab.Tag == null || tabControl1.SelectedTab.Tag.ToString() != "isset")
                {
                    // Only the panel of the follow-up form is moved into the tab. The form is
                    // given this editor through InHouseEditFormOnLoad.
                    HouseFollowUpForm form = new HouseFollowUpForm(CurrentData);
                    form.MainPanel.Dock = DockStyle.Fill;
                    form.InHouseEditFormOnLoad(this);
                    tabControl1.SelectedTab.Controls.Add(form.MainPanel);
                    tabControl1.SelectedTab.Tag = "isset";
                }
            }
        }

        private void btnFullSureen_Click(object sender, EventArgs e)
        {
            // The button caption holds the mode. The original bounds are saved only the first
            // time, while htmlOldLocation is still empty, so leaving full-screen always restores
            // the first layout.
            if (btnFullSureen.Text == "全屏编辑")
            {
                if (htmlOldLocation.IsEmpty)
                {
                    htmlOldLocation = groupBox1.Location;
                    htmlOldSize = groupBox1.Size;
                }
                // In full-screen mode the editor group fills the form width minus 15 and the form
                // height minus 60.
                groupBox1.Left = 5;
                groupBox1.Width = this.Width - 15;
                groupBox1.Height = this.Height - 60;
                btnFullSureen.Text = "返回";
            }
            else
            {
                groupBox1.Location = htmlOldLocation;
                groupBox1.Size = htmlOldSize;
                btnFullSureen.Text = "全屏编辑";
            }
        }

        private void txtCustomerTel_KeyUp(object sender, KeyEventArgs e)
        {
            // This handler is shared by the name and phone boxes. Each key press copies the box's
            // text into the matching temporary field on CurrentData, if there is one.
            if (sender == txtCustomer)
            {
                if (this.CurrentData != null)
                {
                    this.CurrentData.TempCustomerName = txtCustomer.Text;
                }
            }
            else if (sender == txtCustomerTel)
            {
                if (this.CurrentData != null)
                {
                    this.CurrentData.TempCustomerTel = txtCustomerTel.Text;
                }
            }
        }

        /// <summary>
        /// 设置水印逻辑
        /// </summary>
        protected void InnerSetWater(List<ImageControl> list)
        {
            // Watermarks are always drawn on an untouched backup copy, named as the image path
            // plus ImageExtName, so that running this again does not stack watermarks. A null or
            // empty list does nothing.
            if (list != null && list.Count > 0)
            {
                string path = Path.Combine(CityManager.CurrentPath, "temp");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // Each control's Tag holds its HouseImage. Images whose local file no longer
                // exists are skipped.
                foreach (ImageControl imageControl in list)
                {
                    HouseImage hi = imageControl.Tag as HouseImage;
                    if (File.Exists(hi.LocalImage))
                    {
                        string originalPath = string.Empty;
                        Image originalImg = null;
                        // A saved image (Id above 0) is backed up next to itself on first use. The
                        // backup is loaded as the source, and the watermarked result overwrites
                        // the original path.
                        if (hi.Id > 0)
                        {
                            //原图
                            string backupPath = hi.LocalImage + StringResource.ImageExtName;
                            originalPath = hi.LocalImage;
                            if (File.Exists(backupPath))
                            {
                                originalImg = ImageDeal.GetImageFromFile(backupPath);
                            }
                            else
                            {
                                File.Copy(hi.LocalImage, backupPath);
                                originalImg = ImageDeal.GetImageFromFile(backupPath);
                            }
                            originalPath = hi.LocalImage;
                        }
                        //如果原图不存在，直接复制
                        if (originalImg == null)
                        {
                            //之前已经设置过水印的不修改
                            if (hi.LocalImage.StartsWith(path))
                            {
                                originalPath = hi.LocalImage + StringResource.ImageExtName;
                                if (File.Exists(originalPath))
                                {
                                    originalImg = ImageDeal.GetImageFromFile(originalPath);
                                }
                                else
                                {
                                    File.Copy(hi.LocalImage, originalPath);
                                    originalImg = ImageDeal.GetImageFromFile(originalPath);
                                }
                                originalPath = hi.LocalImage;
                            }
                            else
                            {
                                // An unsaved image from elsewhere gets a new GUID-named path in
                                // the temp folder, with a backup copy beside it. The source file
                                // itself is loaded, and the watermarked result is saved to the
                                // GUID path. After that the image points into the temp folder, so
                                // the next run takes the branch above.
                                string tmpPath = Guid.NewGuid().ToString("N");
                                string newPath = Path.Combine(path, tmpPath);
                                string backupPath = newPath + StringResource.ImageExtName;
                                originalPath = newPath;
                                File.Copy(hi.LocalImage, backupPath);
                                originalImg = ImageDeal.GetImageFromFile(hi.LocalImage);
                            }
                        }
                        if (originalImg != null)
                        {
                            // The image record is repointed before saving, so the record and the
                            // saved file use the same path.
                            hi.LocalImage = originalPath;
                            // A rotation set on the control is applied before the watermark, so
                            // the watermark ends up upright.
                            if (imageControl.Rotate > 0)
                            {
                                originalImg = HouseClientHelper.Common.HouseEditHelper.Rotate((Bitmap)originalImg, imageControl.Rotate);
                            }
                            Image newImg = HouseClientHelper.WaterSetting.Instance.DrawImage(originalImg);
                            // The target file is deleted before saving, and the watermarked image
                            // is written there at quality 80. Deleting a path that does not exist,
                            // as on a first run for a temp-folder image, does not throw.
                            File.Delete(originalPath);
                            ImageDeal.SaveQuality(newImg, hi.LocalImage, 80);
                        }
                    }
                }
            }
        }

        private void btnSetWater_Click(object sender, EventArgs e)
        {
            // The house photos and the floor-plan images are watermarked in two separate passes,
            // one per list.
            InnerSetWater(_houseImageControl);
            InnerSetWater(_houseTypeImageControl);
        }
    }
}
