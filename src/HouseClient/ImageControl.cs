/*
 * Shows one house image as a thumbnail panel whose controls reorder it, move it to another
 * category, make it the cover, rotate it, open an edit dialog or request its deletion. The editor
 * holds normal, house-type and area image lists, and each image sits in the list matching its
 * ImageType. Moves swap neighbours within a list or, at a list's end, append the image to the
 * adjacent category. Files under CityManager.CurrentPath are moved into its temp folder under GUID
 * names, and BindImages then rebuilds the display. Type changes use the public Edit field's lists,
 * so callers must assign Edit too.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using HouseClientHelper;
using HouseClientHelper.Common;
using HouseClient;
using HouseCommon;
namespace HouseClient
{
    public class ImageControl : Panel
    {
        private PictureBox _picBox;

        private LinkLabel _linkLabel;
        private LinkLabel _linkSetDefault;
        private ImageButton _imgRotate;
        private ComboBox _comboBox;

        /// <summary>
        /// Side length in pixels of the square thumbnail and the panel width; arrow and link
        /// positions derive from it, e.g. the right arrow sits at 70 − 18 = 52.
        /// </summary>
        public static int _defaultWidth = 70;

        private HouseImage _img;
        public HouseEdit Edit;
        private HouseData _data;

        private HouseEdit _editor;

        public EventHandler SetDefaultEvent;
        /// <summary>
        /// Raised by the delete link with this panel as sender; the subscriber does the removal,
        /// since nothing here touches the lists.
        /// </summary>
        public EventHandler DeleteEvent;

        private string _picPath=null;
        /// <summary>
        /// Setting the path also reloads the thumbnail from that file through
        /// ImageDeal.GetImageFromFile.
        /// </summary>
        public string PicPath
        {
            get { return _picPath; }
            set 
            {
                _picPath = value;
                _picBox.Image = ImageDeal.GetImageFromFile(value);
            }
        }

        /// <summary>
        /// Releases the displayed bitmap and the picture box before the base panel; any exception
        /// during disposal is ignored.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                _picBox.Image.Dispose();
                _picBox.Dispose();
                base.Dispose(disposing);
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Accumulated rotation in degrees, kept at 0, 90, 180 or 270 by the rotate button.
        /// </summary>
        public int Rotate = 0;
        private bool _isShowTitle = false;

        public ComboBox Combox 
        {
            get { return _comboBox; }
        }

        /// <summary>
        /// Adds itself to parent at once, then stacks children downward: thumbnail at 0, the
        /// optional title box, then the cover and delete links on one row. Without a title the
        /// row's top is 70 + 5 = 75; with one it grows by the combo height plus 5.
        /// </summary>
        public ImageControl(bool isShowTitle, Control parent, HouseImage img, HouseData data, HouseEdit editer)
        {
            parent.Controls.Add(this);
            _isShowTitle = isShowTitle;
            _img = img;
            _data = data;
            _editor = editer;

            _picBox = new PictureBox();
            _picBox.SizeMode = PictureBoxSizeMode.StretchImage;
            _picBox.Cursor = Cursors.Hand;
            // A thumbnail click opens the edit dialog for the current file; any failure is logged
            // instead of propagating.
            _picBox.MouseClick += new MouseEventHandler(delegate(object sender,MouseEventArgs e)
                {
                    try
                    {
                        ShowEditForm(_picPath, _img);
                    }
                    catch (Exception ex)
                    {
                        LogManager.Error("HouseEdit.ImageControl", ex);
                    }
                });

            _picBox.Size = new Size(_defaultWidth, _defaultWidth);
            _picBox.BorderStyle = BorderStyle.FixedSingle;

            //向左
            PictureBox pictureLeft = new PictureBox();
            // The left arrow sits at the thumbnail's top-left corner as a child of the picture
            // box.
            pictureLeft.Image = ResourceManager.GetImage("Images.Back.png");
            pictureLeft.Width = 18;
            pictureLeft.Height = 18;
            pictureLeft.BackColor = Color.Transparent;
            pictureLeft.Click += new EventHandler(btnLeft_Click);
            _picBox.Controls.Add(pictureLeft);
            //向右
            PictureBox pictureRight = new PictureBox();
            // The right arrow reuses the same icon mirrored horizontally on a separate Bitmap.
            Bitmap bit = new Bitmap(ResourceManager.GetImage("Images.Back.png"));
            bit.RotateFlip(RotateFlipType.RotateNoneFlipX);
            pictureRight.Image = bit;
            pictureRight.Width = 18;
            pictureRight.Left = _defaultWidth - 18;
            pictureRight.Height = 18;
            pictureRight.BackColor = Color.Transparent;
            pictureRight.Click += new EventHandler(btnRight_Click);
            _picBox.Controls.Add(pictureRight);

            this.Left = 2;
            this.Width = _defaultWidth;
            this.Controls.Add(_picBox);

            int fixedVerticalGap = 5;
            int top = _defaultWidth + fixedVerticalGap;
            if (isShowTitle)
            {
                _comboBox = new ComboBox();
                // Label choices for the image, starting on 室内图; picking one does not change
                // ImageType in this class.
                _comboBox.Items.AddRange(new string[] { "室内图", "卧室", "客厅", "餐厅", "阳台", "卫生间", "厨房", "储物间", "书房", "内景图", "外景图", "交通图", "平面图" });
                _comboBox.Top = top;
                _comboBox.Text = "室内图";
                top = top + _comboBox.Height + fixedVerticalGap;
                _comboBox.Width = _defaultWidth;
                this.Controls.Add(_comboBox);
            }

            _linkSetDefault = new LinkLabel();
            _linkSetDefault.Top = top;
            _linkSetDefault.Text = "封面";
            _linkSetDefault.Width = 30;
            _linkSetDefault.Click += new EventHandler(_setDefaultClick);
            // Right-aligns the cover link at 70 − 30 = 40, while the delete link keeps Left 0 on
            // the same row.
            _linkSetDefault.Left = _defaultWidth- _linkSetDefault.Width;
            this.Controls.Add(_linkSetDefault);

            _linkLabel=new LinkLabel();
            _linkLabel.Top = top;
            _linkLabel.Text = "删除";
            _linkLabel.Width = 30;
            _linkLabel.Tag = this;
            _linkLabel.Click += new EventHandler(_linkLabel_Click);
            this.Controls.Add(_linkLabel);

            _imgRotate = new ImageButton();
            _imgRotate.Size = new Size(20, 20);
            // Overlays the rotate button on the thumbnail's lower-left corner at top 0 + 70 − 20 =
            // 50; BringToFront keeps it above the picture box added earlier.
            _imgRotate.Top = _picBox.Top + _picBox.Height - 20;
            _imgRotate.Image = HouseClientHelper.Properties.Resources.rotate;
            _imgRotate.Text = "旋转";
            _imgRotate.BackColor = Color.White;
            _imgRotate.Click += new EventHandler(_imgRotate_Click);
            this.Controls.Add(_imgRotate);
            _imgRotate.BringToFront();

            // Panel height ends just below the link row and is exposed as CurHeight.
            _height = top + _linkLabel.Height;
            this.Size = new Size(_defaultWidth, _height);
        }

        void _imgRotate_Click(object sender, EventArgs e)
        {
            // Wraps the running angle, e.g. 270 + 90 = 360 becomes 0, then rotates only the
            // displayed bitmap a further 90 degrees; the file on disk is untouched here.
            Rotate += 90;
            Rotate %= 360;
            _picBox.Image = HouseEditHelper.Rotate((Bitmap)_picBox.Image, 90);
        }

        public void SetDefaultVsiable(bool visable)
        {
            _linkSetDefault.Visible = visable;
        }

        void btnRight_Click(object sender, EventArgs e)
        {
            MoveImageTypes(_img, true);
        }

        void btnLeft_Click(object sender, EventArgs e)
        {
            MoveImageTypes(_img, false);
        }

        /// <summary>
        /// Looks the image up in the editor list matching its type; if that list is null or lacks
        /// the image, preIndex stays −1 and nothing changes, not even a rebind.
        /// </summary>
        private void MoveImageTypes(HouseImage img, bool right)
        {
            int preIndex = -1;
            List<HouseImage> list=null;
            switch (img.ImageType)
            {
                case HouseImageEnum.Area:
                    if (_editor._houseAreaImageList !=null)
                    {
                        preIndex = _editor._houseAreaImageList.IndexOf(img);
                        list = _editor._houseAreaImageList;
                    }
                    break;
                case HouseImageEnum.House:
                    if (_editor._houseTypeImageList !=null)
                    {
                        preIndex = _editor._houseTypeImageList.IndexOf(img);
                        list = _editor._houseTypeImageList;
                    }
                    break;
                case HouseImageEnum.Normal:
                    if (_editor._houseImageList !=null)
                    {
                        preIndex = _editor._houseImageList.IndexOf(img);
                        list = _editor._houseImageList;
                    }
                    break;

            }
            if (preIndex > -1)
            {
                if (right == false)
                {
                    // Moving left inside a list swaps with the previous image; SwapImage puts its
                    // first argument at index, so img lands at preIndex − 1.
                    if (preIndex > 0)
                    {
                        HouseImage img2 = list[preIndex - 1];
                        SwapImage(img, img2, preIndex - 1, list);
                    }
                    else
                    {
                        // At the start of its list the image goes to the end of the preceding
                        // category: House to Normal, Normal to Area, any other type to House.
                        HouseImageEnum eImg;
                        switch (img.ImageType)
                        {
                            case HouseImageEnum.House:
                                eImg = HouseImageEnum.Normal;
                                break;
                            case HouseImageEnum.Normal:
                                eImg = HouseImageEnum.Area;
                                break;
                            default:
                                eImg = HouseImageEnum.House;
                                break;
                        }
                        ChangeImageType(img, eImg);
                    }
                }
                else
                {
                    // Moving right swaps with the next image, passed first so it takes preIndex
                    // and img takes preIndex + 1.
                    if (preIndex < list.Count - 1)
                    {
                        HouseImage img2 = list[preIndex + 1];
                        SwapImage(img2, img, preIndex , list);
                    }
                    else
                    {
                        // At the end of its list the image moves on in the cycle Normal → House →
                        // Area → Normal, appended to that list; e.g. the last of three normal
                        // images becomes the last house-type image.
                        HouseImageEnum eImg;
                        switch (img.ImageType)
                        {
                            case HouseImageEnum.Normal:
                                eImg = HouseImageEnum.House;
                                break;
                            case HouseImageEnum.House:
                                eImg = HouseImageEnum.Area;
                                break;
                            default:
                                eImg = HouseImageEnum.Normal;
                                break;
                        }
                        ChangeImageType(img, eImg);
                    }
                }
                _editor.BindImages();                 
            }
        }

        /// <summary>
        /// Puts img at index and img2 at index + 1 after moving their files into temp; index must
        /// be the lower position so both inserts stay in range. Example: [A, B, C] with
        /// SwapImage(B, A, 0) becomes [C], then [B, C], then [B, A, C].
        /// </summary>
        private void SwapImage(HouseImage img, HouseImage img2, int index, List<HouseImage> list)
        {
            //交换旋转前原始图片路径
            string originPath = img.LocalImage;
            string originPath2 = img2.LocalImage;
 
            #region 处理临时文件
            string strExt = StringResource.ImageExtName;
            // When a file with the ImageExtName suffix exists beside a path under CurrentPath, the
            // plain file is deleted and the suffixed one becomes the source.
            if (originPath.StartsWith(CityManager.CurrentPath, StringComparison.InvariantCultureIgnoreCase))
            {
                if (System.IO.File.Exists(originPath + strExt))
                {
                    if (System.IO.File.Exists(originPath))
                    {
                        System.IO.File.Delete(originPath);
                    }
                    originPath += strExt;
                }
            }
            if (originPath2.StartsWith(CityManager.CurrentPath, StringComparison.InvariantCultureIgnoreCase))
            {
                if (System.IO.File.Exists(originPath2 + strExt))
                {
                    if (System.IO.File.Exists(originPath2))
                    {
                        System.IO.File.Delete(originPath2);
                    }
                    originPath2 += strExt;
                }
            }

            string strTempRotateExt = ".jpg";
            string tempPaths = System.IO.Path.Combine(CityManager.CurrentPath, "temp");

            if (!System.IO.Directory.Exists(tempPaths))
            {
                System.IO.Directory.CreateDirectory(tempPaths);
            }
            string tempPath;
         
            // Files under CurrentPath are moved into temp under a fresh GUID .jpg name; files
            // elsewhere are only read and left in place.
            if (originPath.StartsWith(CityManager.CurrentPath, StringComparison.InvariantCultureIgnoreCase))
            {
                tempPath = string.Empty;
                tempPath = System.IO.Path.Combine(tempPaths, System.Guid.NewGuid().ToString("N") + strTempRotateExt);
                System.IO.File.Copy(originPath, tempPath);
                System.IO.File.Delete(originPath);
                originPath = tempPath;

            }
            if (originPath2.StartsWith(CityManager.CurrentPath, StringComparison.InvariantCultureIgnoreCase))
            {
                tempPath = string.Empty;
                tempPath = System.IO.Path.Combine(tempPaths, System.Guid.NewGuid().ToString("N") + strTempRotateExt);
                System.IO.File.Copy(originPath2, tempPath);
                System.IO.File.Delete(originPath2);
                originPath2 = tempPath;
            }
            img.Id = 0;
            img2.Id = 0;

            #endregion

            //交换临时文件
            string localPrePath = System.IO.Path.Combine(tempPaths, System.Guid.NewGuid().ToString("N") + strTempRotateExt);
            string thisPath = System.IO.Path.Combine(tempPaths, System.Guid.NewGuid().ToString("N") + strTempRotateExt);
            
            // Each image then gets a second fresh copy of its own file, so every image keeps its
            // own picture and only list positions are exchanged.
            System.IO.File.Copy(originPath2, localPrePath);
            System.IO.File.Copy(originPath, thisPath);

            img.LocalImage = thisPath;
            img2.LocalImage = localPrePath;

            //交换img、img2
            list.Remove(img);
            list.Remove(img2);
            // Removing both before reinserting also works when img is already absent from the
            // list, which SetDefaultImages relies on.
            list.Insert(index, img);
            list.Insert(index+1, img2);         
        }

        void imgButton_Click(object sender, EventArgs e)
        {
            Button ctrl = sender as Button;
            ComboBox box = ctrl.Tag as ComboBox;
            HouseImageEnum imgType = (HouseImageEnum)box.SelectedIndex;
            if (imgType != _img.ImageType)
            {
                ChangeImageType(_img, imgType);
                _editor.BindImages();
            }

            (ctrl.Parent as Form).Close();
        }

        /// <summary>
        /// Makes img the cover at position 0 of the normal list. Example: normal list [X, Y] and
        /// img from another list: img is removed everywhere, SwapImage removes X giving [Y], then
        /// inserts img at 0 and X at 1, ending [img, X, Y].
        /// </summary>
        private void SetDefaultImages(HouseImage img)
        {
            img.ImageType = HouseImageEnum.Normal;
            Edit._houseImageList.Remove(img);
            Edit._houseAreaImageList.Remove(img);
            Edit._houseTypeImageList.Remove(img);
            // With no normal images yet, ChangeImageType just appends img, making it the only one.
            if (_editor._houseImageList.Count == 0)
            {
                ChangeImageType(img, img.ImageType);
            }
            else
            {
                SwapImage(img, _editor._houseImageList[0], 0, _editor._houseImageList);
            }
            _editor.BindImages();
        }

        /// <summary>
        /// Appends img to the list for imgType: Area and Normal have their own lists, every other
        /// value goes to the house-type list. Removing it from all three lists first prevents
        /// duplicates even when the type is unchanged.
        /// </summary>
        private void ChangeImageType(HouseImage img, HouseImageEnum imgType)
        {
            img.ImageType = imgType;
            Edit._houseImageList.Remove(img);
            Edit._houseAreaImageList.Remove(img);
            Edit._houseTypeImageList.Remove(img);

            List<HouseImage> list=null;
            switch (img.ImageType)
            {
                case HouseImageEnum.Area:
                    list = Edit._houseAreaImageList;
                    break;
                case HouseImageEnum.Normal:
                    list = Edit._houseImageList;
                    break;
                default:
                    list = Edit._houseTypeImageList;
                    break;
            }
            img.Id = 0;
            #region 处理临时文件
            string localPath = img.LocalImage;
            string strExt = StringResource.ImageExtName;
            // Prefers the suffixed sibling file when present, deleting the plain one.
            if (System.IO.File.Exists(localPath + strExt))
            {
                if (System.IO.File.Exists(localPath))
                {
                    System.IO.File.Delete(localPath);
                }
                localPath += strExt;
            }
            string tempPath = System.IO.Path.Combine(CityManager.CurrentPath, "temp");
            if (!System.IO.Directory.Exists(tempPath))
            {
                System.IO.Directory.CreateDirectory(tempPath);
            }
            // Only a file under CurrentPath is moved to temp under a GUID name without extension
            // and recorded as the new LocalImage.
            if (localPath.StartsWith(CityManager.CurrentPath, StringComparison.InvariantCultureIgnoreCase))
            {
                string op = string.Empty;
                op = System.IO.Path.Combine(tempPath, System.Guid.NewGuid().ToString("N"));
                System.IO.File.Copy(localPath, op);
                System.IO.File.Delete(localPath);
                localPath = op;
                img.LocalImage = localPath;
            }
            #endregion

            list.Add(img);
        }

        void _linkLabel_Click(object sender, EventArgs e)
        {
            if (DeleteEvent != null)
            {
                DeleteEvent(this, e);
            }
        }

        void _setDefaultClick(object sender, EventArgs e)
        {
            SetDefaultImages(_img);
        }
        
        /// <summary>
        /// Reads and writes the title combo box; the setter ignores a panel built without a title,
        /// but the getter needs one, since _comboBox is otherwise null.
        /// </summary>
        public string Text
        {
            get { return _comboBox.Text; }
            set
            {
                if (_comboBox != null)
                {
                    _comboBox.Text = value;
                }
            }
        }

        private int _height=0;
        public int CurHeight
        {
            get {return _height; }
        }

        /// <summary>
        /// Edits a copy of path in a modal dialog; the combo index is set from the enum value, so
        /// its items must follow HouseImageEnum order. On OK the type change is applied first, then
        /// the edited bitmap is saved at quality 80.
        /// </summary>
        private void ShowEditForm(string path, HouseImage hi)
        {
            HouseClientHelper.Ui.HouseEditImage newform = new HouseClientHelper.Ui.HouseEditImage();
            newform.comboBox1.SelectedIndex = (int)_img.ImageType;
            // Builds the temp path by concatenation, so CurrentPath must end with a directory
            // separator; an existing file there is overwritten.
            string picpath = CityManager.CurrentPath + "temp\\" + System.Guid.NewGuid().ToString("N");
            System.IO.File.Copy(path, picpath, true);
            newform.LoadImage(new Bitmap(picpath));
            newform.Tag = path;
            if (newform.ShowDialog() == DialogResult.OK)
            {
                //修改前得 类型
                HouseImageEnum  originimageType = _img.ImageType;
                //修改后的类型
		        HouseImageEnum imageType = (HouseImageEnum)newform.comboBox1.SelectedIndex;
		        if (imageType != originimageType)
		        {
		            ChangeImageType(_img, imageType);
		        }
                //不在用户图库中的图片另存到 temp 目录
                if (!path.StartsWith(CityManager.UserPath))
                {
                    // Images outside the user library get a new temp file and the thumbnail
                    // reloads through PicPath; library images are overwritten in place.
                    string temppath = CityManager.CurrentPath + "temp\\" + System.Guid.NewGuid().ToString("N");
                    ImageDeal.SaveQuality(newform.pictureBox1.Tag as Bitmap, temppath, 80);
                    PicPath = temppath;
                    _img.LocalImage = temppath;
                }
                else
                {
                    ImageDeal.SaveQuality(newform.pictureBox1.Tag as Bitmap, path, 80);
                }
                _editor.BindImages();
            }
            (newform.pictureBox1.Tag as Bitmap).Dispose();
            // Cleanup runs on OK and cancel alike: bitmap and dialog are disposed and the temp
            // copy deleted.
            newform.Dispose();
            System.IO.File.Delete(picpath);
        }
    }
}
