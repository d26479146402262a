// Stand-in for ThoughtWorks.QRCode (QRCodeEncoder), which is not served here: the one call the code makes
// (Encode(text, encoding) -> Bitmap, PrintHelper's poster QR code) handed on to the QRCoder package.
using System.Drawing;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    /// <summary>
    /// 二维码编码
    /// </summary>
    public class QRCodeEncoder
    {
        /// <summary>
        /// 每个模块的像素数
        /// </summary>
        public int QRCodeScale = 4;

        /// <summary>
        /// 把文本编成二维码图片（UTF-8 时按 UTF-8 编码，否则按默认的 ISO-8859-1）
        /// </summary>
        public Bitmap Encode(string content, Encoding encoding)
        {
            bool utf8 = encoding != null && encoding.CodePage == Encoding.UTF8.CodePage;
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, QRCodeGenerator.ECCLevel.M, utf8))
            using (QRCoder.QRCode code = new QRCoder.QRCode(data))
            {
                return code.GetGraphic(QRCodeScale);
            }
        }
    }
}
