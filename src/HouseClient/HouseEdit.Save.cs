/*
 * Supports the house edit form from picking images through to saving the record. Files chosen in
 * three image dialogs are held in selectFileList and handed to BuilderImages. BuilderImages
 * downsizes large pictures, creates ImageControl items and appends them to the matching HouseImage
 * list. DeleteImage removes an item from those same lists and from CurrentData. On OK,
 * SetCurrentHouseDataFromForm validates the fields and copies them into CurrentData (CheckBaseForm
 * already calls GetCurrentHouseData on success), then SaveAndClose applies image titles and
 * pending rotations, attaches the image lists and either saves over the network or closes at once.
 * In network mode the form stays disabled until NetSaveCallback re-enables it, and _isSave ends
 * true only when the save returned a positive Id.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Gipmis.Client.Controls;
using Gipmis.Client.Utils;
using HouseCommon;
using System.Runtime.InteropServices;
using HouseClient.CouldAres;
using ThoughtWorks.QRCode.Codec;
using System.Drawing;
using HouseClientHelper.Ui;
using System.Windows;
using HouseClientHelper;
using System.IO;
using HouseClientHelper.Common;
using System.Linq;
using HouseClient.UI.Controls;
using HouseClient.UI;

namespace HouseClient
{
    /// <summary>
    /// 编辑列表
    /// </summary>
    public partial class HouseEdit : BaseForm
    {

        /// <summary>
        /// Removes the first selected ListView item and the HouseImage stored in its Tag, but only
        /// when Delete is pressed with a selection and the confirmation is answered Yes. Any other
        /// key, no selection or a non-Yes answer leaves everything unchanged. When several items
        /// are selected, only SelectedItems[0] is removed.
        /// </summary>
        private void DeleteSelectedImage(ListView lvControl, List<HouseImage> houseImages, KeyEventArgs e)
        {
            if (lvControl.SelectedItems.Count > 0)
            {
                if (e.KeyCode == Keys.Delete)
                {
                    if (ShowConfirm(StringDeleteImage) == System.Windows.Forms.DialogResult.Yes)
                    {
                        ListViewItem item = lvControl.SelectedItems[0];
                        HouseImage houseImage = item.Tag as HouseImage;

                        lvControl.Items.Remove(item);
                        houseImages.Remove(houseImage);
                        lvControl.SelectedItems.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// 设置预览图片
        /// </summary>
        private void SetPicture(ListView lv, PictureBox pb, TextBox txtImgPath)
        {
            // With a selection, loads the first selected item's LocalImage file into the picture
            // box and shows its path. With no selection, both the path box and the picture are
            // cleared.
            if (lv.SelectedItems.Count > 0)
            {
                HouseImage houseImage = lv.SelectedItems[0].Tag as HouseImage;

                pb.Image = ImageDeal.GetImageFromFile(houseImage.LocalImage);
                txtImgPath.Text = houseImage.LocalImage;
            }
            else
            {
                txtImgPath.Clear();
                pb.Image = null;
            }
        }

        /// <summary>
        /// Selects the combo item that best matches value in two passes: first an item for which
        /// CrawlHelper.EqualsString holds, then, only if none did, the first item for which
        /// CrawlHelper.ContainsString holds. The first hit in item order wins. For example, if no
        /// item is equal but the third item passes the contains test, SelectedIndex becomes 2. A
        /// null or empty value changes nothing.
        /// </summary>
        private void SelectedCombox(ComboBox box, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                int selIndex = -1;
                int index = 0;
                foreach (var item in box.Items)
                {
                    if (CrawlHelper.EqualsString(item.ToString(), value))
                    {
                        selIndex = index;
                        break;
                    }
                    index++;
                }

                // The containment pass runs only after the whole exact pass found nothing, so an
                // exact match later in the list beats a partial match earlier in it.
                if (selIndex < 0)
                {
                    index = 0;
                    foreach (var item in box.Items)
                    {
                        if (CrawlHelper.ContainsString(item.ToString(), value))
                        {
                            selIndex = index;
                            break;
                        }
                        index++;
                    }
                }

                if (selIndex > -1)
                {
                    box.SelectedIndex = selIndex;
                }
                else
                {
                    // Free text is accepted only by an editable DropDown combo; a DropDownList
                    // with no matching item keeps whatever selection it already had.
                    if (box.DropDownStyle == ComboBoxStyle.DropDown)
                    {
                        box.Text = value;
                    }
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        //CurrentData直接从房源列表传递过来，表示当前是编辑，否则为当前是新新增
        private void CreateEmptyHouse()
        {
            // An existing CurrentData is kept as is, so editing works on the object passed in
            // rather than a fresh one.
            if (CurrentData == null)
                CurrentData = new HouseData();
        }

        #region 图片选择与显示
        //房型图片选择
        private void btnFXTview_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                // The three picker handlers differ only in their limits and targets: 3 house-type
                // images, 8 area images and 10 house photos, with titles shown only for the
                // photos.
                ofd.Multiselect = true;
                ofd.Filter = "图片文件|*.bmp;*.jpg;*.jpeg;*.png;*.gif";
                ofd.FilterIndex = 2;
                ofd.RestoreDirectory = true;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    // selectFileList must be filled before BuilderImages runs, because
                    // BuilderImages reads it and then sets it to null; the group lists are created
                    // lazily on the first pick.
                    selectFileList = ofd.FileNames;
                    if (_houseTypeImageList == null)
                        _houseTypeImageList = new List<HouseImage>();
                    if (_houseTypeImageControl == null)
                        _houseTypeImageControl = new List<ImageControl>();

                    BuilderImages(3, _houseTypeImageList, _houseTypeImageControl, btnFXTview, spHouseTypImage, false, HouseImageEnum.HouseTye);
                }
            }
        }

        //小区图片选择
        private void btnAreaPic_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Multiselect = true;
                ofd.Filter = "图片文件|*.bmp;*.jpg;*.jpeg;*.png;*.gif";
                ofd.FilterIndex = 2;
                ofd.RestoreDirectory = true;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    if (_houseAreaImageList == null)
                        _houseAreaImageList = new List<HouseImage>();
                    if (_houseAreaImageControl == null)
                        _houseAreaImageControl = new List<ImageControl>();

                    selectFileList = ofd.FileNames;
                    BuilderImages(8, _houseAreaImageList, _houseAreaImageControl, btnAreaPic, spAraHouseType, false, HouseImageEnum.IdealArea);
                }
            }
        }

        //房源图片选择
        private void btnHousePhoto_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Multiselect = true;
                ofd.Filter = "图片文件|*.bmp;*.jpg;*.jpeg;*.png;*.gif";
                ofd.FilterIndex = 2;
                ofd.RestoreDirectory = true;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    if (_houseImageList == null)
                        _houseImageList = new List<HouseImage>();
                    if (_houseImageControl == null)
                        _houseImageControl = new List<ImageControl>();
                    selectFileList = ofd.FileNames;
                    // isShowTitle is true only for this group, and SetCurrentHouseDataFromForm
                    // later requires every control in this group to have a non-empty title.
                    BuilderImages(10, _houseImageList, _houseImageControl, btnHousePhoto, spHouseImage, true, HouseImageEnum.Normal);
                }
            }
        }


        //1:选择的图片不能超过限制
        private void BuilderImages(int maxCount, List<HouseImage> houseImageList, List<ImageControl> imageControlList, Control btn, ScrollPanel sp, bool isShowTitle, HouseImageEnum imgType)
        {
            // editCount is the number of free slots. With maxCount 10, 7 images already present
            // and 5 chosen, editCount is 3 and 7 + 5 > 10, so the error is shown but the method
            // goes on and adds only the first 3 loadable files. With no free slots it shows the
            // error and returns.
            int editCount = maxCount - houseImageList.Count;
            if (editCount == 0 || (houseImageList.Count + this.selectFileList.Length) > maxCount)
            {
                this.ShowError("最多选择 " + maxCount.ToString() + " 张图片", btn);
                if (editCount == 0) return;
            }

            List<HouseImage> selectHouseImageList = new List<HouseImage>(this.selectFileList.Length);
            int i = 0;
            foreach (string fileName in this.selectFileList)
            {
                try
                {
                    // A file that loads as null is skipped without using a slot, and an exception
                    // is logged for that file while the loop moves on to the next one.
                    Image img = ImageDeal.GetImageFromFile(fileName);
                    if (img != null)
                    {
                        int maxWidth = 1024;
                        int maxHeight = 800;
                        HouseImage houseImage = new HouseImage();
                        houseImage.LocalImage = fileName;
                        houseImage.ImageType = imgType;
                        //过大的图片缩放后存到临时目录
                        if (img.Width > maxWidth || img.Height > maxHeight)
                        {
                            string tempPath = Path.Combine(CityManager.CurrentPath, "temp");
                            if (!Directory.Exists(tempPath))
                                Directory.CreateDirectory(tempPath);
                            string scaledFile = Path.Combine(tempPath, Guid.NewGuid().ToString("N"));
                            Image scaledImg = ImageDeal.ScaleCutEx(img, maxWidth, maxHeight);
                            ImageDeal.SaveQuality(scaledImg, scaledFile, 80L);
                            scaledImg.Dispose();
                            houseImage.LocalImage = scaledFile;
                        }
                        selectHouseImageList.Add(houseImage);
                        i++;
                        // Counting only accepted images means unreadable files do not use up the
                        // free slots.
                        if (i >= editCount)
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error("HouseAddImage", ex);
                }
            }
            this.selectFileList = null;
            // Lowering editCount to the number actually loaded keeps the loop below from indexing
            // past the end of selectHouseImageList.
            if (editCount > selectHouseImageList.Count)
                editCount = selectHouseImageList.Count;

            int pos = houseImageList.Count;
            // k walks the new positions pos to pos + editCount - 1 while index walks the loaded
            // list from 0. Left = k * (Width + 10) continues the row after the existing images;
            // with a width of 100 and pos 2, the first new control sits at Left 220.
            for (int k = houseImageList.Count, index = 0; k < editCount + pos; k++, index++)
            {
                ImageControl imgView = new ImageControl(isShowTitle, sp, selectHouseImageList[index], this.CurrentData, this);
                imgView.PicPath = selectHouseImageList[index].LocalImage;

                imgView.Left = k * (imgView.Width + 10);
                imgView.Tag = selectHouseImageList[index];
                imgView.Edit = this;

                imgView.Height = imgView.CurHeight;

                // Each control's delete action goes to DeleteImage, which finds the control's
                // group by searching the three control lists.
                imgView.DeleteEvent = new EventHandler(DeleteImage);

                // The control and its HouseImage are appended together, so both lists grow in
                // step; the HouseImage is also kept in the control's Tag for later lookups.
                imageControlList.Add(imgView);
                houseImageList.Add(selectHouseImageList[index]);
            }
        }

        //删除图片
        private void DeleteImage(object sender, EventArgs e)
        {

            // Finds the group by checking membership in the house photo, area and house-type
            // control lists, in that order. It then removes the control from its panel, its
            // control list, its image list and the matching CurrentData list. The control is
            // disposed even when it belonged to none of the lists.
            ImageControl imgControl = sender as ImageControl;
            List<ImageControl> imgControlList = null;
            HouseImage houseImage = imgControl.Tag as HouseImage;
            if (_houseImageControl != null && _houseImageControl.IndexOf(imgControl) > -1)
            {
                spHouseImage.Controls.Remove(imgControl);
                _houseImageControl.Remove(imgControl);
                imgControlList = _houseImageControl;
                _houseImageList.Remove(houseImage);

                if (CurrentData != null)
                    CurrentData.Images.Remove(houseImage);
            }
            else if (_houseAreaImageControl != null && _houseAreaImageControl.IndexOf(imgControl) > -1)
            {
                spAraHouseType.Controls.Remove(imgControl);
                _houseAreaImageControl.Remove(imgControl);
                imgControlList = _houseAreaImageControl;
                _houseAreaImageList.Remove(houseImage);

                if (CurrentData != null)
                    CurrentData.AreaImages.Remove(houseImage);
            }
            else if (_houseTypeImageControl != null && _houseTypeImageControl.IndexOf(imgControl) > -1)
            {
                spHouseTypImage.Controls.Remove(imgControl);
                _houseTypeImageControl.Remove(imgControl);
                imgControlList = _houseTypeImageControl;
                _houseTypeImageList.Remove(houseImage);

                if (CurrentData != null)
                    CurrentData.HouseTypeImages.Remove(houseImage);
            }
            imgControl.Dispose();

            //修正剩余图片看起来很乱的BUG
            if (imgControlList != null)
            {
                int k = 0;
                foreach (var imgControlItem in imgControlList)
                {
                    imgControlItem.Left = k * (imgControlItem.Width + 10);
                    k++;
                }
            }
        }
        #endregion

        private bool CheckBaseForm()
        {
            // Resets these controls to a white background, then checks the fields one by one in a
            // fixed order. It stops at the first failure, which ShowErrorEx reports against that
            // control. A true result also means GetCurrentHouseData has already filled
            // CurrentData.
            Control[] controlArray = new Control[]{txtWymc,//行政区域
                                                    txtCommonName,//地段
                                                    txtcommName,//小区
                                                    txtprice,//售价
                                                    txtHouseAge,//房龄
                                                    txtbuildArea,//产证面积
                                                    txtroomNum,//户型-室
                                                    txthallNum,////户型-厅
                                                    txttoiletNum,////户型-卫
                                                    txtProFloor,////楼层
                                                    txtFloorNum,//总楼层
                                                    cbofitmentType,//装修情况
                                                    cbBuildType,//房屋类型
                                                    cboPrivilege,//产证说明
                                                    cboJyxz,//交易性质
                                                    cbShopBuildType,
                                                    txtShopSrvFee,
                                                    cbOfficeType,
                                                    cbOfficeLevel,
                                                    txtOffceSrvFee,
                                                    };




            //房龄
            int age = 0;
            // Text that does not parse leaves age at 0, which then fails the 1940 lower bound
            // below.
            int.TryParse(txtHouseAge.Text, out age);
            foreach (Control control in controlArray)
                control.BackColor = Color.White;

            if (string.IsNullOrEmpty(txtWymc.Text))
            {
                ShowErrorEx("行政区域必须填", txtWymc);
                return false;
            }

            if (string.IsNullOrEmpty(txtCommonName.Text))
            {
                ShowErrorEx("地段必须填", txtCommonName);
                return false;
            }


            if (string.IsNullOrEmpty(txtcommName.Text.ToString().Trim()))
            {
                ShowErrorEx("小区名称必填", txtcommName);
                return false;
            }
            if (txtprice.FloatValue < 1)
            {
                // The message drops the last character of label7, the colon after the price or
                // rent caption set by the sell and rent handlers.
                ShowErrorEx(label7.Text.Substring(0, label7.Text.Length - 1) + "必须大于0", txtprice);
                return false;
            }

            // The year must be at least 1940, and at most the server year from
            // HouseGlobal.SrvDateTime unless cbNewHouse is checked. A year after the server year
            // passes only for a new house.
            if (age < 1940 || (!cbNewHouse.Checked && age > HouseGlobal.SrvDateTime.Year))
            {
                ShowErrorEx("房龄必须为 1940 - 本年 之间的数字", txtHouseAge);
                return false;
            }

            if (txtbuildArea.FloatValue < 1)
            {
                ShowErrorEx("产证面积必须大于0", txtbuildArea);
                return false;
            }

            // Room, hall and toilet counts are enforced only for house-type indexes below 2, and
            // floors and fitment only below 4. Index 2 adds the shop-type check and index 3 the
            // office-type checks further down.
            if (txtroomNum.Value < 1 && cbHouseType.SelectedIndex < 2)
            {
                ShowErrorEx("户型-室必须大于0", txtroomNum);
                return false;
            }

            if (txthallNum.Value < 0 && cbHouseType.SelectedIndex < 2)
            {
                ShowErrorEx("户型-厅不能小于0", txthallNum);
                return false;
            }

            if (txttoiletNum.Value < 0 && cbHouseType.SelectedIndex < 2)
            {
                ShowErrorEx("户型-卫生间不能小于0", txttoiletNum);
                return false;
            }


            if (txtProFloor.Value == 0 && cbHouseType.SelectedIndex < 4)
            {
                ShowErrorEx("楼层必填数不能为0", txtProFloor);
                return false;
            }

            if (txtFloorNum.Value == 0 && cbHouseType.SelectedIndex < 4)
            {
                ShowErrorEx("总楼层不能为0", txtFloorNum);
                return false;
            }

            // This comparison runs for every type, so when both floor fields are 0 it passes.
            if (txtProFloor.Value > txtFloorNum.Value)
            {
                ShowErrorEx("楼层不能大于总楼层", txtProFloor);
                return false;
            }

            if (string.IsNullOrEmpty(cbofitmentType.Text.ToString().Trim()) && cbHouseType.SelectedIndex < 4)
            {
                ShowErrorEx("装修情况必填", cbofitmentType);
                return false;
            }

            if (string.IsNullOrEmpty(cbBuildType.Text.ToString().Trim()))
            {
                ShowErrorEx("房屋类型必填", cbBuildType);
                return false;
            }
            if (string.IsNullOrEmpty(cboPrivilege.Text.ToString().Trim()))
            {
                ShowErrorEx("产权说明必填", cboPrivilege);
                return false;
            }
            if (string.IsNullOrEmpty(cboJyxz.Text.ToString().Trim()))
            {
                ShowErrorEx("交易性质必填！", cboJyxz);
                return false;
            }

            if (cbHouseType.SelectedIndex == 2)
            {
                if (cbShopBuildType.SelectedIndex < 0)
                {
                    // Switches to the first tab so the control named in the error is visible.
                    tabControl1.SelectedIndex = 0;
                    ShowErrorEx("商铺类型不能为空", cbShopBuildType);
                    return false;
                }
            }
            else if (cbHouseType.SelectedIndex == 3)
            {
                if (cbOfficeType.SelectedIndex < 0)
                {
                    tabControl1.SelectedIndex = 0;
                    ShowErrorEx("写字楼类型不能为空", cbOfficeType);
                    return false;
                }

                if (cbOfficeLevel.SelectedIndex < 0)
                {
                    tabControl1.SelectedIndex = 0;
                    ShowErrorEx("写字楼级别不能为空", cbOfficeLevel);
                    return false;
                }
            }



            GetCurrentHouseData();
            return true;
        }

        /// <summary>
        /// Copies every form field into CurrentData, creating it if needed; SubType is the combo's
        /// SelectedIndex cast to HouseDataSubType. AreaName is taken from txtcommName and CommName
        /// from txtCommonName.
        /// </summary>
        private void GetCurrentHouseData()
        {
            if (CurrentData == null) CurrentData = new HouseData();

            CurrentData.SubType = (HouseDataSubType)cbHouseType.SelectedIndex;

            CurrentData.AreaName = txtcommName.Text.Trim();
            CurrentData.CommName = this.txtCommonName.Text.Trim();
            CurrentData.Content = this.htmlEditor1.Text;
            CurrentData.UserDefineCode = this.txtUserDefine.Text.Trim();
            CurrentData.Wymc = this.txtWymc.Text.Trim();
            CurrentData.Title = this.txtProName.Text.Trim();
            CurrentData.RDQY = txtRDQY.Text;
            CurrentData.Address = txtAddress.Text.Trim();
            // TryParse writes straight into the field, so text that cannot be parsed stores 0.
            float.TryParse(this.txtprice.Text, out CurrentData.Price);
            int age = 0;
            int.TryParse(txtHouseAge.Text, out age);
            CurrentData.HouseAge = age;
            float.TryParse(this.txtbuildArea.Text, out CurrentData.BuildArea);
            float userArea = 0;
            float.TryParse(this.txtUseArea.Text, out userArea);
            CurrentData.UseArea = userArea;
            CurrentData.IsNewHouse = cbNewHouse.Checked;

            // HouseExtType is a bit set. 2 means deposit; exactly one of 8, 4 or 16 is added for
            // cboPrivilegeYear index 0, 1 or any other index; 32 means no agent fee; 1 means new
            // house. For example, deposit checked, index 1 and new house give 2 | 4 | 1 = 7.
            CurrentData.HouseExtType = cbIsDipost.Checked ? 2 : 0;

            if (cboPrivilegeYear.SelectedIndex == 0)
            {
                CurrentData.HouseExtType = CurrentData.HouseExtType | 8;
            }
            else if (cboPrivilegeYear.SelectedIndex == 1)
            {
                CurrentData.HouseExtType = CurrentData.HouseExtType | 4;
            }
            else
            {
                CurrentData.HouseExtType = CurrentData.HouseExtType | 16;
            }
            if (cbNotAgentFee.Checked)
                CurrentData.HouseExtType = CurrentData.HouseExtType | 32;
            //新盘
            if (CurrentData.IsNewHouse)
                CurrentData.HouseExtType = CurrentData.HouseExtType | 1;

            // A room count of 0 is stored as 1. The validation allows 0 only for types at index 2
            // and above.
            CurrentData.HouseType.RoomCount = txtroomNum.Value == 0 ? 1 : txtroomNum.Value;
            CurrentData.HouseType.OfficeCount = txthallNum.Value;
            CurrentData.HouseType.ToiletCount = txttoiletNum.Value;
            CurrentData.HouseType.BalconyCount = txtBalconyNum.Value;
            CurrentData.HouseType.CookroomCount = txtCookroomNum.Value;
            CurrentData.HouseFloor.ProFloor = txtProFloor.Value;
            CurrentData.HouseFloor.FloorNum = txtFloorNum.Value;

            CurrentData.HouseCode = txtHouseCode.Text;
            CurrentData.HouseOri = cboHouseOri.Text;
            CurrentData.FitmentType = cbofitmentType.Text;
            CurrentData.Privilege = cboPrivilege.Text;
            CurrentData.BuildType = cbBuildType.Text;
            CurrentData.Jyxz = cboJyxz.Text;
            CurrentData.IsRent = cboIsRent.Text;
            CurrentData.JZWX = cboJZWX.Text;
            // Only the first option of cbIsFive counts as over five years.
            CurrentData.IsOverFiveYear = cbIsFive.SelectedIndex == 0;
            // Residence counts only while the box is visible, and the rent handler hides it.
            CurrentData.IsResidence = cbResidence.Visible && cbResidence.Checked;
            CurrentData.Jzjg = cbJzjg.Text;


            CurrentData.IsHaveKey = this.cbHaveKey.Checked;
            CurrentData.IsOtherAgent = this.cbOtherAgent.Checked;
            CurrentData.Traffic = GetTags(lbTags);
            // The area tags replace the RDQY text box value assigned above when any are filled.
            string areaTags = GetTags(lbAreaTags);
            if (areaTags.Length > 0)
                CurrentData.RDQY = areaTags;

            // The sell branch collects checked items from rbSellList and the rent branch from
            // rbHaveList. If neither radio is checked, DataType keeps its old value and HouseHave
            // becomes an empty list.
            List<string> houseHaveList = new List<string>(rbHaveList.Count);
            if (rbDataTypeSell.Checked)
            {
                foreach (CheckBox item in rbSellList)
                    if (item.Checked)
                        houseHaveList.Add(item.Text);

                CurrentData.DataType = HouseDataType.Sell;
            }
            //租
            if (rbDataTypeRent.Checked)
            {
                CurrentData.DataType = HouseDataType.Rent;
                //出租情况
                foreach (CheckBox item in rbHaveList)
                    if (item.Checked)
                        houseHaveList.Add(item.Text);
                // A new HousePayment replaces the old one on every rent save. DepositNum is set to
                // 0 when the field is not positive, while PayNum keeps the HousePayment default in
                // that case.
                CurrentData.RentData.Payment = new HousePayment();
                if (txtDepositNum.Value > 0)
                    CurrentData.RentData.Payment.DepositNum = txtDepositNum.Value;//押
                else
                    CurrentData.RentData.Payment.DepositNum = 0;
                if (txtPayNum.Value > 0)
                    CurrentData.RentData.Payment.PayNum = txtPayNum.Value; //付
                // RentType is 1 when whole-rent mode is checked and 0 otherwise.
                CurrentData.RentData.RentType = (RentType)(rbRentModeAll.Checked ? 1 : 0);
                CurrentData.RentData.Restrict = cbShareLimit.Text;
                CurrentData.RentData.Room = cbShareType.Text;
            }
            // YjhTitle and HouseHave are written for sale records as well as rentals.
            CurrentData.RentData.YjhTitle = txtYjh.Text;
            CurrentData.RentData.HouseHave = houseHaveList;
            CustomerData customerData = CurrentData.CustomerData;
            CurrentData.CustomerData = customerData;
            // The temporary customer name and phone are overwritten only by non-empty text, so
            // clearing a box keeps the previous temporary value, while customerData receives the
            // raw text.
            if (!string.IsNullOrEmpty(txtCustomer.Text))
            {
                CurrentData.TempCustomerName = txtCustomer.Text;
            }
            customerData.Customer = txtCustomer.Text;
            customerData.CustomerTel = txtCustomerTel.Text;
            if (!string.IsNullOrEmpty(txtCustomerTel.Text))
            {
                CurrentData.TempCustomerTel = txtCustomerTel.Text;
            }
            // With no phone number at all, the phone image URL stands in as the temporary phone
            // value.
            if (string.IsNullOrEmpty(CurrentData.TempCustomerTel))
            {
                if (!string.IsNullOrEmpty(customerData.CustomerTelImgUrl))
                    CurrentData.TempCustomerTel = customerData.CustomerTelImgUrl;
            }
            customerData.CKey = txtKey.Text;
            customerData.HouseAddress = txtHouseAddress.Text;
            customerData.Remark = txtRemark.Text;

            // The map coordinates are the string returned by the getXY script function in the
            // embedded page.
            if (Map_WebBrowser != null)
                //获取坐标点
                CurrentData.MapInfo = Map_WebBrowser.Document.InvokeScript("getXY").ToString();
            CurrentData.School = cbSchoolList.Text;
            CurrentData.MiddleSchool = cbMiddleSchool.Text;
            //其他多类型
            GetDataExpandInfo();
        }

        private bool SetCurrentHouseDataFromForm()
        {
            // Resets the title and description backgrounds, runs CheckBaseForm, then checks that
            // the trimmed title has at least 6 characters and the description's inner text at
            // least 10. After the image checks it copies the form into CurrentData again.
            Control[] controlArray = new Control[]{
                this.txtProName,//楼盘名
                this.htmlEditor1//房源描述
            };

            foreach (Control control in controlArray)
                control.BackColor = Color.White;

            if (!CheckBaseForm())
                return false;

            if (txtProName.Text.ToString().Trim().Length < 6)
            {
                ShowErrorEx("房源标题不能少于6个字", txtProName);
                return false;
            }

            if (this.htmlEditor1.ContentText == null || string.IsNullOrEmpty(htmlEditor1.Text))
            {
                ShowErrorEx("房源描述必填", htmlEditor1);
                return false;
            }

            if (HouseHelper.Instance.GetInnerText(htmlEditor1.ContentText).Trim().Length < 10)//描述
            {
                ShowErrorEx("房源描述不能少于10个字", htmlEditor1);
                return false;
            }

            // An existing but empty photo list goes straight to CheckImages. A null photo list
            // falls to the else branch, where a null control list simply copies the data and
            // succeeds.
            if (_houseImageList != null && _houseImageList.Count <= 0)
            {
                if (!CheckImages())
                {
                    return false;
                }
                GetCurrentHouseData();
                return true;
            }
            else
            {//保存图片标题
                if (_houseImageControl != null)
                {
                    bool isPro = true;
                    foreach (ImageControl imageControl in _houseImageControl)
                    {
                        // The first photo without a title stops validation, and the error is shown
                        // on that control's Combox.
                        if (string.IsNullOrEmpty(imageControl.Text))
                        {
                            ShowError("请输入图片标题", imageControl.Combox);
                            isPro = false;
                            break;
                        }
                    }
                    if (isPro)
                    {
                        if (CheckImages())
                            GetCurrentHouseData();
                        else
                            return false;

                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    GetCurrentHouseData();
                    return true;
                }
            }
        }

        //图片检查
        private bool CheckImages()
        {
            // Returns true for every call, so the image checks in SetCurrentHouseDataFromForm
            // never stop a save.
            return true;
        }

        /// <summary>
        /// Lets the caller find out after closing whether the last save went through.
        /// </summary>
        public bool IsSave
        {
            get
            {
                return _isSave;
            }
        }

        //保存
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (SetCurrentHouseDataFromForm())
            {
                SaveAndClose();
            }
        }

        /// <summary>
        /// With vis false, every direct child control of the form is disabled except pnlWaiting,
        /// which is shown instead; true reverses this. Nested controls are affected only through
        /// their parents.
        /// </summary>
        private void SetControlStatus(bool vis)
        {
            foreach (Control c in Controls)
            {
                if (c == pnlWaiting)
                    c.Visible = !vis;
                else
                    c.Enabled = vis;
            }
        }

        /// <summary>
        /// Writes pending rotations to disk for controls whose Rotate is above 0 and whose
        /// LocalImage file exists. If a companion file named LocalImage plus
        /// StringResource.ImageExtName exists, that file is rotated and rewritten at quality 90.
        /// When it also lies under CityManager.CurrentPath and watermarking is on, a watermarked
        /// copy then replaces LocalImage at quality 80.
        /// </summary>
        private void RotateImage(List<ImageControl> list)
        {
            if (list != null && list.Count > 0)
            {
                foreach (ImageControl control in list)
                {
                    HouseImage hi = control.Tag as HouseImage;
                    //如果控件中存在旋转后的图片，把旋转后的图片保存到源路径
                    if (control.Rotate > 0 && File.Exists(hi.LocalImage))
                    {
                        Image img = null;
                        //有图片已经旋转过
                        bool isWaterRw = false;
                        string rotateImagePath = hi.LocalImage + StringResource.ImageExtName;
                        if (File.Exists(rotateImagePath))
                        {
                            img = ImageDeal.GetImageFromFile(rotateImagePath);
                            if (img != null)
                            {
                                img = HouseClientHelper.Common.HouseEditHelper.Rotate((Bitmap)img, control.Rotate);
                                File.Delete(rotateImagePath);
                                ImageDeal.SaveQuality(img, rotateImagePath, 90L);

                                if (rotateImagePath.StartsWith(CityManager.CurrentPath))
                                {
                                    if (PostEnableSiteManage.Instance.IsWater)
                                    {
                                        isWaterRw = true;
                                        img = ImageDeal.GetImageFromFile(rotateImagePath);
                                        Image waterImg = HouseClientHelper.WaterSetting.Instance.DrawImage(img);
                                        File.Delete(hi.LocalImage);
                                        ImageDeal.SaveQuality(waterImg, hi.LocalImage, 80L);
                                    }
                                }
                            }
                        }
                        // Without the watermark path, LocalImage itself is rotated and saved at
                        // quality 90, and the companion file is deleted.
                        if (!isWaterRw)
                        {
                            img = ImageDeal.GetImageFromFile(hi.LocalImage);
                            if (img != null)
                            {
                                File.Delete(rotateImagePath);
                                img = HouseClientHelper.Common.HouseEditHelper.Rotate((Bitmap)img, control.Rotate);
                                ImageDeal.SaveQuality(img, hi.LocalImage, 90L);
                            }
                        }
                        // Resetting Rotate keeps a second save from rotating the same file again.
                        control.Rotate = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Copies photo titles from the controls into their HouseImage objects before anything
        /// else, then applies rotations and replaces the three CurrentData image lists with the
        /// form's lists. A group never opened leaves its list null.
        /// </summary>
        private void SaveAndClose()
        {
            _isSave = true;
            if (_houseImageControl != null)
            {
                foreach (ImageControl imageControl in _houseImageControl)
                {
                    HouseImage hi = imageControl.Tag as HouseImage;
                    hi.Title = imageControl.Text;
                }
            }
            RotateImage(_houseImageControl);
            RotateImage(_houseTypeImageControl);
            RotateImage(_houseAreaImageControl);

            CityManager.Instance.CheckSubArea(txtWymc.Text.Trim(), txtCommonName.Text.Trim());
            CurrentData.Images = _houseImageList;
            CurrentData.HouseTypeImages = _houseTypeImageList;
            CurrentData.AreaImages = _houseAreaImageList;
            // isMorePic is cleared before IsMorePic is read, so the property is evaluated with the
            // field at false.
            CurrentData.isMorePic = false;
            CurrentData.isMorePic = CurrentData.IsMorePic;

            PostEnableSiteManage.Instance.UpdateWymc(CurrentData.Wymc, CurrentData.CommName);
            // In network mode the form is disabled and CouldHelper.SaveHouseData reports to
            // NetSaveCallback. In local mode the house number is advanced when _isUpdateNo is set
            // and the form closes at once.
            if (HouseGlobal.CurrentUser.SaveModel == HouseSaveMode.Net)
            {
                _isSave = true;
                SetControlStatus(false);

                CouldHelper.SaveHouseData(CurrentData, NetSaveCallback);
            }
            else
            {
                if (_isUpdateNo)
                    PostEnableSiteManage.Instance.UpdateHouseNo();

                this.Close();
            }
        }

        /// <summary>
        /// Always re-enables the form and runs BaseLoadInfo; the fetched data is bound only when it
        /// is not null.
        /// </summary>
        private void NetGetCallback(HouseData d)
        {
            SetControlStatus(true);
            if (d != null)
            {
                BindHouseData(d);
            }
            BaseLoadInfo();
        }

        /// <summary>
        /// _isSave is cleared first and set again only when the response carries an Id above 0,
        /// which is stored as DbId before closing. A successful call with Id 0 or below shows the
        /// limit message and opens DelHouseManage as a modal dialog.
        /// </summary>
        private void NetSaveCallback(bool ret, object obj)
        {
            _isSave = false;
            SetControlStatus(true);
            if (ret)
            {
                HouseSaveResponse r = obj as HouseSaveResponse;
                if (r.Id > 0)
                {
                    _isSave = true;
                    CurrentData.DbId = r.Id;
                    Close();
                }
                else
                {//提示要清理
                    ShowErrorEx("房源已达上限，请删除部分房源，点[房源管理]-[回收站]，清空回收站", btnOK);
                    using (DelHouseManage deleteForm = new DelHouseManage())
                    {
                        deleteForm.Initial(this, null);
                        deleteForm.Icon = Icon;
                        deleteForm.ShowDialog();
                    }
                }

            }
            else
            {
                // A failed call shows a network message when CouldHelper.IsSaveError is set and a
                // general failure message otherwise.
                if (HouseClient.CouldAres.CouldHelper.IsSaveError)
                {
                    ShowErrorEx("您的网络不稳定，建议您切换为本地存储，等网络良好时再换为网络存储", btnOK);
                }
                else
                {
                    ShowErrorEx("保存失败，请联系管理员。", btnOK);
                }
            }
        }
        //交易类型出售
        private void rbDataTypeSell_CheckedChanged(object sender, EventArgs e)
        {
            gbRent.Enabled = false;
            label7.Text = "售价：";
            label12.Text = "万";
            cbResidence.Visible = true;
            // House-type indexes below 4, and index 8, show the certificate area and the usable
            // area field. Other types build a temporary HouseData only to read SubTypeName for the
            // area caption.
            if (cbHouseType.SelectedIndex < 4 || cbHouseType.SelectedIndex == 8)
            {
                label2.Text = "产证面积：";
                label34.Visible = true;
                txtUseArea.Visible = true;
            }
            else
            {
                HouseData houseData = new HouseData();
                houseData.SubType = (HouseDataSubType)cbHouseType.SelectedIndex;
                label2.Text = houseData.SubTypeName + "面积：";
            }

            // When _isUpdateNo is set, the user code becomes "ES" followed by the current house
            // number; the rent handler uses "CZ".
            if (_isUpdateNo)
                txtUserDefine.Text = "ES" + PostEnableSiteManage.Instance.HouseNo;

            // The price is cleared here only when _isValueChange is set, while switching to rent
            // always clears it.
            if (_isValueChange)
                txtprice.Clear();

            gbFee.Visible = true;
            gbFee.Enabled = true;
        }

        private void SetHouseAreaSize()
        {
        }

        //交易类型 出租
        private void rbDataTypeRent_CheckedChanged(object sender, EventArgs e)
        {
            // Switching to rent enables the rent group, hides the residence box and the fee group,
            // and changes the price and area captions to rent wording.
            gbRent.Enabled = true;

            cbResidence.Visible = false;

            lbYjh.Visible = true;
            txtYjh.Visible = true;
            label7.Text = "租金：";
            label12.Text = "元/月";

            if (_isUpdateNo)
                txtUserDefine.Text = "CZ" + PostEnableSiteManage.Instance.HouseNo;

            SetHouseAreaSize();

            label2.Text = "出租面积：";
            txtprice.Clear();

            gbFee.Visible = false;
        }

        private void SetOtherTypeDisplay()
        {
        }

        private void GetDataExpandInfo()
        {
            // Fills the sub-object for the chosen SubType and also overwrites shared fields on
            // CurrentData. For villas HouseOri is set twice, and the cbVillaforward value is the
            // one that remains.
            if(CurrentData.SubType == HouseDataSubType.Villa)
            {
                //别墅
                VillaData villaData = CurrentData.VillaData;

                villaData.BuildeType = cbVillaBuildingType.Text;
                villaData.RoomType = cbVillaStructure.Text;
                CurrentData.HouseOri = cboHouseOri.Text;
                villaData.GardenSize = txtVillaGarden.FloatValue;
                villaData.CarStoreCount = txtVillaNumber.Value;
                CurrentData.Jzjg = cbVillaJzjg.Text;
                villaData.CarParkingPlace = txtVillaCarCount.Value;
                CurrentData.FitmentType = cbVillaFitment.Text;
                CurrentData.HouseOri = cbVillaforward.Text;
                SetListValue(villaData.HaveList, this.rbVillaHaveList);
                
            }
            else if (CurrentData.SubType == HouseDataSubType.Shop)
            {
                //商铺
                ShopData shopData = CurrentData.ShopData;
                shopData.Type = cbShopBuildType.Text;
                shopData.ShopType = cbShopType.Text;
                CurrentData.PropFee = txtShopSrvFee.FloatValue;
                CurrentData.PropCompany = txtShopSrvCompany.Text;
                CurrentData.FitmentType = cbShopFitment.Text;
                CurrentData.IsDivisi = cbShopIsSplit.SelectedIndex == 0;
               
                //支持业态
                SetListValue(shopData.BaseService, this.rbShopHaveList);
                //适合经营
                SetListValue(shopData.AimOperastion, this.rbShopAimOperastion);

                shopData.TransferPrcie = txtTransferPrice.FloatValue;
                shopData.Hitsory = txtShopHistory.Text;
                // Restrict is rebuilt from 0 as a bit set: 1 for the restaurant box and 2 for the
                // sewer box, so both checked gives 3.
                shopData.Restrict = 0;
                shopData.Restrict += chkShopRestaurant.Checked ? 1 : 0;
                shopData.Restrict += chkShopSewer.Checked ? 2 : 0;
                shopData.RestrictOther = txtShopOther.Text;

                // State is left unchanged when none of the three shop state radios is checked.
                if (this.rbShopNew.Checked)
                    shopData.State = "新铺";
                else
                    if (this.rbShopEmpty.Checked)
                        shopData.State = "空铺";
                    else if (this.rbShopRuning.Checked)
                        shopData.State = "营业中";
            }
            else if (CurrentData.SubType == HouseDataSubType.Office)
            {
                //写字楼
                OfficeData officeData = CurrentData.OfficeData;

                CurrentData.IsDivisi = cbOfficeIsSplit.SelectedIndex == 0;
                CurrentData.PropFee = txtOffceSrvFee.FloatValue;
                CurrentData.PropCompany = txtOfficeSrvCompany.Text;
                officeData.Type = cbOfficeType.Text;
                CurrentData.FitmentType = cbOfficeFitment.Text;
                officeData.PropertyGrade = cbOfficeLevel.Text;
                //配套
                SetListValue(officeData.BaseService, this.rbOfficeHaveList);

            }
        }
        /// <summary>
        /// Clears the list, then adds the text of each checked box in cbList order; the list must
        /// not be null.
        /// </summary>
        private void SetListValue(List<string> list, List<CheckBox> cbList)
        {
            list.Clear();
            foreach (CheckBox checkbox in cbList)
            {
                if (checkbox.Checked)
                {
                    list.Add(checkbox.Text);
                }
            }
        }

        /// <summary>
        /// 出租方式全部选中
        /// </summary>
        private void cbHaveAll_CheckedChanged(object sender, EventArgs e)
        {
            // Passes the rent option boxes and the select-all box to SetHaveList.
            SetHaveList(this.rbHaveList, cbRentSelAll);
        }
    }
}
