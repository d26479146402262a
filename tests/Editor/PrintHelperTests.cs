using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using HouseClient.Tests.Globals;
using HouseClientHelper;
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
                byte[] generated = Poster(s);

                string card = "MECARD:N:李经理;TEL:13812345678;NOTE:微信号li_agent;EMAIL;ORG;TIL;URL:;ADR;T:WPA;";
                using (Bitmap expected = new QRCodeEncoder().Encode(card, Encoding.UTF8))
                {
                    expected.Save(Path.Combine(CityManager.UserPath, "QRCode.jpg"), ImageFormat.Png);
                }
                byte[] fromCard = Poster(s);

                Assert.True(generated.Length == fromCard.Length && System.Linq.Enumerable.SequenceEqual(generated, fromCard));
            }
        }
    }
}
