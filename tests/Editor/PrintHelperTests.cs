/*
 * Checks poster drawing and the print window. Poster renders PrintHelper.Draw onto a fixed 600×800
 * bitmap and returns its raw pixels, so two renderings can be compared byte for byte. Solid and
 * Count make single-colour images and count exact matches, so a picture can be traced into the
 * preview by its colour. One test reaches PrintForm through MainForm's grid menu. Another binds a
 * long title straight to PrintForm on a worker thread under a time limit.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using HouseClient.Tests.Globals;
using HouseClientHelper;
using HouseClientHelper.Ui;
using HouseCommon;
using ThoughtWorks.QRCode.Codec;
using Xunit;

namespace HouseClient.Tests.Editor
{
    [Collection("HouseGlobal")]
    public class PrintHelperTests
    {
        static byte[] Poster(PrintSetting s)
        {
            using (Bitmap bmp = new Bitmap(600, 800))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    PrintHelper.Draw(g, s, bmp.Size);
                }
                BitmapData data = bmp.LockBits(new Rectangle(Point.Empty, bmp.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                // Copies Stride × Height bytes of 32-bit ARGB rows, so two arrays match only if
                // every pixel does.
                byte[] bytes = new byte[data.Stride * data.Height];
                Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
                bmp.UnlockBits(data);
                return bytes;
            }
        }

        /// <summary>
        /// The poster's generated QR code equals the one drawn from a QRCode.jpg holding the expected MECARD
        /// (the user's own QRCode.jpg takes the generated code's place).
        /// </summary>
        [Fact]
        public void PosterQrCodeIsTheAgentsCard()
        {
            using (new UserScope())
            {
                PrintSetting s = new PrintSetting
                {
                    Style = PrintStyle.Style5,
                    Title = "翠苑一区 三室一厅",
                    SubTitle = "260万",
                    Type = "售",
                    DispalyName = "李经理",
                    MobileNo = "13812345678",
                    Weixin = "li_agent",
                };
                s.Values["面积"] = "89平米";
                // Rendered before any QRCode.jpg exists in the user folder, so the code drawn here
                // is the generated one.
                byte[] generated = Poster(s);

                string card = "MECARD:N:李经理;TEL:13812345678;NOTE:微信号li_agent;EMAIL;ORG;TIL;URL:;ADR;T:WPA;";
                // Encodes the expected card text and saves it as QRCode.jpg, with PNG bytes under
                // that name. The second rendering draws this image, so equal bytes mean the
                // generated code held the same card.
                using (Bitmap expected = new QRCodeEncoder().Encode(card, Encoding.UTF8))
                {
                    expected.Save(Path.Combine(CityManager.UserPath, "QRCode.jpg"), ImageFormat.Png);
                }
                byte[] fromCard = Poster(s);

                Assert.True(generated.Length == fromCard.Length && System.Linq.Enumerable.SequenceEqual(generated, fromCard));
            }
        }

        /// <summary>
        /// Calls a non-public instance method by name, such as one of MainForm's click handlers.
        /// </summary>
        static void Call(object o, string name, params object[] args)
        {
            o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
        }

        /// <summary>
        /// A 64×48 image, 3072 pixels in one colour, used as a listing photo or as the QR image.
        /// </summary>
        static Bitmap Solid(Color color)
        {
            Bitmap bmp = new Bitmap(64, 48);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(color);
            }
            return bmp;
        }

        /// <summary>
        /// Compares by ToArgb because Color equality also checks whether a colour is named, so a
        /// pixel read back would not equal a named colour of the same value.
        /// </summary>
        static int Count(Bitmap bmp, Color color)
        {
            int n = 0;
            for (int x = 0; x < bmp.Width; x++)
                for (int y = 0; y < bmp.Height; y++)
                    if (bmp.GetPixel(x, y).ToArgb() == color.ToArgb()) n++;
            return n;
        }

        /// <summary>
        /// 打印 in the grid's menu (MainForm's tmPrint) opens the print window on that listing's poster: the
        /// poster's header in its main colour, the listing's own photo, and the QR code (here the user's
        /// QRCode.jpg in one colour), for a sale and then a rent listing.
        /// </summary>
        [Fact]
        public void PrintWindowShowsThePosterOfTheListing()
        {
            using (new UserScope())
            {
                DbHelper.Initial();
                HouseDbHelper.InitTalbe();
                HouseDbHelper.Initial(null);
                // Three distinct colours: one for the QR image and one for each listing's photo,
                // so each can be found in a preview by exact pixel count.
                Color qr = Color.FromArgb(255, 0, 255), salePhoto = Color.FromArgb(0, 255, 0), rentPhoto = Color.FromArgb(255, 128, 0);
                Solid(qr).Save(Path.Combine(CityManager.UserPath, "QRCode.jpg"), ImageFormat.Png);
                foreach (HouseDataType type in new[] { HouseDataType.Sell, HouseDataType.Rent })
                {
                    HouseData d = HouseEditTests.Listing(type);
                    string photo = Path.Combine(CityManager.UserPath, type + ".jpg");
                    Solid(type == HouseDataType.Sell ? salePhoto : rentPhoto).Save(photo, ImageFormat.Png);
                    d.Images.Add(new HouseImage { LocalImage = photo });
                    // Both listings are in the local database before MainForm is created and
                    // searched.
                    HouseDbHelper.SaveHouseData(d);
                }
                MainForm main = new MainForm();
                try
                {
                    // Selects the tab (0 for sale, 1 for rent) and reruns the search. It then
                    // fires tmEdit_Click with tmPrint as the sender, and copies the PrintForm
                    // preview into a new Bitmap before closing the window.
                    Func<int, Bitmap> print = tab =>
                    {
                        HouseEditTests.Field<TabControl>(main, "mainTab").SelectedIndex = tab;
                        Call(main, "btnSearch_Click", null, EventArgs.Empty);
                        Bitmap shown = null;
                        Dialogs.Drive(() => Call(main, "tmEdit_Click", HouseEditTests.Field<ToolStripMenuItem>(main, "tmPrint"), EventArgs.Empty), f =>
                        {
                            if (!(f is PrintForm)) return false;
                            shown = new Bitmap(HouseEditTests.Field<PictureBox>(f, "_preview").Image);
                            f.Close();
                            return true;
                        });
                        return shown;
                    };
                    Bitmap sale = print(0), rent = print(1);

                    // Each 3072-pixel source must cover more than 1000 pixels in the preview, and
                    // each poster must show its own listing's photo colour and never the other's.
                    Assert.True(Count(sale, qr) > 1000 && Count(rent, qr) > 1000);
                    Assert.True(Count(sale, salePhoto) > 1000 && Count(sale, rentPhoto) == 0);
                    Assert.True(Count(rent, rentPhoto) > 1000 && Count(rent, salePhoto) == 0);
                    // More than 10000 pixels in the default main colour show that the poster's
                    // header was drawn.
                    Assert.True(Count(sale, new PrintSetting().MainColor) > 10000);
                }
                finally
                {
                    main.Dispose();
                }
            }
        }

        /// <summary>
        /// A listing whose title does not fit the poster's title line even at a 9 px font still gets its print
        /// window: the title keeps shrinking until it fits, and the poster comes up.
        /// </summary>
        [Fact]
        public void PrintWindowShowsThePosterOfAListingWithALongTitle()
        {
            using (new UserScope())
            {
                HouseData d = HouseEditTests.Listing(HouseDataType.Sell);
                d.Title = "翠苑一区南北通透三房两厅一卫精装修满五唯一近地铁学区房业主诚心出售随时看房价格可谈拎包入住";
                using (PrintForm print = new PrintForm())
                {
                    // Runs on a worker with 30 seconds allowed, so a title that never stops
                    // shrinking fails the test instead of hanging it.
                    Assert.True(System.Threading.Tasks.Task.Run(() => print.BindData(d)).Wait(TimeSpan.FromSeconds(30)), "the poster was not drawn");
                    Bitmap shown = new Bitmap(HouseEditTests.Field<PictureBox>(print, "_preview").Image);
                    // The header colour in the preview shows that the poster was drawn once the
                    // title fitted.
                    Assert.True(Count(shown, new PrintSetting().MainColor) > 10000);
                }
            }
        }
    }
}
