/*
 * Static helpers that load images from files without keeping them locked. They resize either to an
 * exact size or proportionally within limits, and save as JPEG at a chosen quality. SaveImage
 * combines loading, exact resizing and saving at quality 80.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace HouseClient
{
    /// <summary>
    /// 图片处理：读取、缩放、保存
    /// </summary>
    public static class ImageDeal
    {
        /// <summary>
        /// 读取图片文件（不占用文件，读后可以删除或覆盖）；文件不存在时返回 null
        /// </summary>
        public static Image GetImageFromFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return null;
            }
            // GDI+ needs the source stream to stay open for the life of an Image loaded from it.
            // Copying into a new Bitmap lets both the stream and the temporary image be disposed
            // here.
            using (var ms = new MemoryStream(File.ReadAllBytes(fileName)))
            using (Image img = Image.FromStream(ms))
            {
                return new Bitmap(img);
            }
        }

        /// <summary>
        /// 缩放到指定大小
        /// </summary>
        public static Image Scale(Image img, Size size)
        {
            // Stretches to the exact size without keeping the aspect ratio. The caller owns the
            // returned bitmap.
            var bmp = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(img, 0, 0, size.Width, size.Height);
            }
            return bmp;
        }

        /// <summary>
        /// 按比例缩小到不超过 maxWidth × maxHeight（不放大）
        /// </summary>
        public static Image ScaleCutEx(Image img, int maxWidth, int maxHeight)
        {
            // Takes the smaller of the two ratios, capped at 1. For 1600×1200 within 800×800, the
            // ratios are 0.5 and 0.667, so the rate is 0.5 and the result is 800×600.
            double rate = System.Math.Min(1.0, System.Math.Min((double)maxWidth / img.Width, (double)maxHeight / img.Height));
            // Max(1, …) keeps a very thin image from rounding down to zero width or height.
            int width = System.Math.Max(1, (int)(img.Width * rate));
            int height = System.Math.Max(1, (int)(img.Height * rate));
            return Scale(img, new Size(width, height));
        }

        /// <summary>
        /// 按质量（0-100）保存为 jpg
        /// </summary>
        public static void SaveQuality(Image img, string fileName, long quality)
        {
            ImageCodecInfo jpeg = null;
            // Picks the JPEG encoder from the installed encoders, since Save with quality
            // parameters needs the codec object and not just the format.
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
            {
                if (codec.FormatID == ImageFormat.Jpeg.Guid)
                {
                    jpeg = codec;
                }
            }
            using (var ps = new EncoderParameters(1))
            {
                ps.Param[0] = new EncoderParameter(Encoder.Quality, quality);
                img.Save(fileName, jpeg, ps);
            }
        }

        /// <summary>
        /// 把图片文件缩放到 width × height 存为 jpg
        /// </summary>
        public static void SaveImage(string srcFile, string destFile, int width, int height)
        {
            using (Image img = GetImageFromFile(srcFile))
            using (Image small = Scale(img, new Size(width, height)))
            {
                // Quality is fixed at 80. The source and the resized copy are both disposed
                // afterwards.
                SaveQuality(small, destFile, 80L);
            }
        }
    }
}
