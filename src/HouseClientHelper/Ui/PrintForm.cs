/*
 * Previews and prints a single listing as a poster. BindData has PrintHelper draw the poster from
 * the settings GetSetting builds, keeps it in _poster, and shows a copy placed on a white page.
 * The Print button lets the user pick a printer, and the PrintPage handler stretches _poster into
 * the page margins. BindData must be called before printing, because the handler draws _poster.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using HouseClient;

namespace HouseClientHelper.Ui
{
    /// <summary>
    /// 打印一条房源：预览 PrintHelper 按房源画出的海报（一页 A4 的样子），点“打印”选打印机打印这张海报。
    /// </summary>
    public class PrintForm : Form
    {
        /// <summary>
        /// One document is reused for every print; its PrintPage handler is attached once in the
        /// constructor.
        /// </summary>
        private readonly PrintDocument _document = new PrintDocument();
        private readonly PictureBox _preview;
        /// <summary>
        /// Poster at page-content size, drawn by BindData and read again by each PrintPage call.
        /// </summary>
        private Bitmap _poster;

        public PrintForm()
        {
            Text = "打印房源";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(600, 700);
            _preview = new PictureBox { SizeMode = PictureBoxSizeMode.Zoom, Dock = DockStyle.Fill };
            Panel page = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.Gray };
            page.Controls.Add(_preview);
            Panel bottom = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            Button btnPrint = new Button { Text = "打印", Location = new Point(420, 8), Width = 75 };
            btnPrint.Click += btnPrint_Click;
            Button btnClose = new Button { Text = "关闭", Location = new Point(505, 8), Width = 75, DialogResult = DialogResult.Cancel };
            bottom.Controls.Add(btnPrint);
            bottom.Controls.Add(btnClose);
            Controls.Add(page);
            Controls.Add(bottom);
            CancelButton = btnClose;
            _document.PrintPage += Document_PrintPage;
        }

        /// <summary>
        /// 要打印的房源
        /// </summary>
        public void BindData(HouseData data)
        {
            // Names the print job; a listing without a title is queued under the fallback name.
            _document.DocumentName = data.Title ?? "房源";
            // A4 纸（百分之一英寸）、四周留一英寸，与打印时的页边距相同；海报占页边距以内
            _poster = new Bitmap(627, 969);
            using (Graphics g = Graphics.FromImage(_poster))
            {
                PrintHelper.Draw(g, GetSetting(data), _poster.Size);
            }
            // Preview page at full A4 size, with the poster pasted at (100, 100) so the white
            // border matches the one-inch margins.
            Bitmap bmp = new Bitmap(827, 1169);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.DrawImage(_poster, 100, 100, _poster.Width, _poster.Height);
            }
            _preview.Image = bmp;
        }

        /// <summary>
        /// 房源的海报设置：标题、价格、出售/出租、房源信息和本机上的房源图，联系人为登录的经纪人
        /// </summary>
        public static PrintSetting GetSetting(HouseData data)
        {
            // Any data type other than Sell is treated as a rental, both for the price unit and
            // for the type mark.
            bool sell = data.DataType == HouseDataType.Sell;
            PrintSetting s = new PrintSetting();
            s.Title = data.Title;
            // For example, a price of 120 reads "120万" on a sale and "120元/月" on a rental.
            s.SubTitle = sell ? data.Price + "万" : data.Price + "元/月";
            s.Type = sell ? "售" : "租";
            // Company, name and phone come from the signed-in user, so HouseGlobal.CurrentUser
            // must be set.
            s.LogoTitle = HouseGlobal.CurrentUser.CompanyName;
            s.DispalyName = HouseGlobal.CurrentUser.DisplayName;
            s.MobileNo = HouseGlobal.CurrentUser.MobileNO;
            // Null text fields become empty strings; number fields go through ToString or string
            // concatenation.
            s.Values["小区"] = data.AreaName ?? string.Empty;
            s.Values["地址"] = data.Address ?? string.Empty;
            s.Values["户型"] = data.HouseType.ToString();
            s.Values["面积"] = data.BuildArea + "平米";
            s.Values["楼层"] = data.HouseFloor.ToString();
            s.Values["朝向"] = data.HouseOri ?? string.Empty;
            s.Values["装修"] = data.FitmentType ?? string.Empty;
            s.Values["年代"] = data.HouseAge.ToString();
            foreach (HouseImage image in data.Images)
            {
                // 只有本机上的图片能画
                if (File.Exists(image.LocalImage))
                {
                    s.Images.Add(image.LocalImage);
                }
            }
            return s;
        }

        private void Document_PrintPage(object sender, PrintPageEventArgs e)
        {
            // MarginBounds is the page area inside the margins of this print job, so the poster is
            // scaled to fill it.
            e.Graphics.DrawImage(_poster, e.MarginBounds);
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            using (PrintDialog dialog = new PrintDialog { Document = _document, UseEXDialog = true })
            {
                // Printing starts only if the user confirms the dialog; cancelling prints nothing.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        // Errors raised while printing are shown in a message box and do not leave
                        // the click handler.
                        _document.Print();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, "打印失败：" + ex.Message, "打印", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
    }
}
