/*
 * Renders a property-listing sign onto a GDI+ Graphics surface from a PrintSetting. Draw clears
 * the canvas and dispatches on the style to one of five layout routines. Each layout derives its
 * proportions from the canvas height: a header band, a footer half as tall and a separator a tenth
 * of the header. It then calls shared helpers for the circular type badge, the QR code, the title
 * and the bordered key/value box with optional side images. Text that is too wide is shrunk in
 * roughly 10% steps until it fits or reaches one pixel. The QR code comes from a saved QRCode.jpg
 * in the user folder when present, otherwise it is generated from the contact details.
 */
using HouseClient;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using ThoughtWorks.QRCode.Codec;
using HouseCommon;

namespace HouseClientHelper
{
    /// <summary>
    /// Holds no fields: every member is static and works only from the Graphics, PrintSetting and
    /// Size passed in, so each layout scales to whatever canvas size the caller supplies.
    /// </summary>
    public class PrintHelper
    {
        /// <summary>
        /// 按照打印设置生产图片
        /// </summary>
        /// <param name="g"></param>
        /// <param name="s"></param>
        public static void Draw(Graphics g, PrintSetting s, Size size)
        {
            // Clearing first gives every style a white background, and Style6 or any unlisted
            // value leaves just this blank white canvas. Antialiasing is set once here so the
            // helpers' curves, circles and pixel-sized text are all drawn smoothed.
            g.Clear(Color.White);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = TextRenderingHint.AntiAlias;
            switch (s.Style)
            {
                case PrintStyle.Style1:
                    DrawStyle1(g, s, size);
                    break;
                case PrintStyle.Style2:
                    DrawStyle2(g, s, size);
                    break;
                case PrintStyle.Style3:
                    DrawStyle3(g, s, size);
                    break;
                case PrintStyle.Style4:
                    DrawStyle4(g, s, size);
                    break;
                case PrintStyle.Style5:
                    DrawStyle5(g, s, size);
                    break;
                case PrintStyle.Style6:
                    break;
            }
        }
        /// <summary>
        /// 最经典上中下展示排版
        /// </summary>
        /// <param name="g"></param>
        /// <param name="s"></param>
        private static void DrawStyle5(Graphics g, PrintSetting s, Size size)
        {
            // The header is a sixth of the canvas height in landscape and a seventh in portrait,
            // and the initial 60 is always overwritten. For a 700x1000 portrait canvas this gives
            // topHeight 142, bottomHeight 71 and splitHeight 14.
            int topHeight = 60;
            int bottomHeight;
            if (s.IsHorizontal)
            {
                topHeight = size.Height / 6;
            }
            else
            {
                topHeight = size.Height / 7;
            }
            bottomHeight = topHeight / 2;
            int splitHeight = topHeight / 10;
            SolidBrush mainColor = new SolidBrush(s.MainColor);
            // The pen is splitHeight wide and centred on x = 0 and x = Width. Only half of each
            // stroke falls inside the canvas, which leaves thin coloured side edges.
            Pen p = new Pen(mainColor, splitHeight);
            g.DrawLine(p, new Point(0, 0), new Point(0, size.Height));
            g.DrawLine(p, new Point(size.Width, 0), new Point(size.Width, size.Height));
            g.FillRectangle(mainColor, 0, 0, size.Width, topHeight);
            SolidBrush white = new SolidBrush(Color.White);
            g.FillRectangle(mainColor, 0, topHeight, size.Width, splitHeight);
            SolidBrush empty = new SolidBrush(Color.Empty);
            g.FillRectangle(empty, 0, topHeight, size.Width, splitHeight);
            g.FillRectangle(empty, 0, size.Height - bottomHeight - splitHeight, size.Width, splitHeight);
            g.FillRectangle(mainColor, 0, size.Height - bottomHeight, size.Width, bottomHeight);
            SolidBrush black = new SolidBrush(Color.Black);

            // The title font is half the header height in pixels (71 px for a 142 px header). The
            // title is drawn white and centred, a tenth of the header below the top, and is
            // measured only for centring, not shrunk to fit.
            Font f = new Font("微软雅黑", (int)(topHeight / 2f), FontStyle.Bold, GraphicsUnit.Pixel);
            SizeF size2 = g.MeasureString(s.Title, f);
            // Layout of the QR row below the header, traced for the 700x1000 example: codeHeight
            // is 120 and codeTop is 142 + 21 = 163. borderWidth is 630 (90% of the width) and
            // borderOffset is 35, the equal margin on each side.
            int codeHeight = (int)(topHeight * 0.85);
            int codeTop = topHeight + (int)(splitHeight * 1.5);
            int borderWidth = size.Width - size.Width / 10;
            int borderOffset = (size.Width - borderWidth) / 2;

            g.DrawString(s.Title, f, white, new PointF((size.Width - size2.Width) / 2, (int)(topHeight / 10f)));

            // The contact line uses a font a fifth of the header height and sits at three quarters
            // of the header, under the title inside the coloured band.
            Font f2 = new Font("微软雅黑", (int)(topHeight / 5), FontStyle.Bold, GraphicsUnit.Pixel);
            SizeF size3 = g.MeasureString(s.DispalyName + " " + s.MobileNo, f2);
            g.DrawString(s.DispalyName + " " + s.MobileNo, f2, white, new PointF((size.Width - size3.Width) / 2, (int)((float)topHeight * 0.75)));

            int sizeheight = (int)((float)topHeight / 1.6);
            int titleTop = topHeight + topHeight / 6;
            var size4 = g.MeasureString(s.Title, new Font("微软雅黑", sizeheight, FontStyle.Bold, GraphicsUnit.Pixel));
            // The text box starts below the QR row and reaches down to the footer less one margin.
            // With the example numbers, titleTop is 165, borderTop is 165 + 120 + 28 = 313 and
            // borderHeight is 1000 - 313 - 71 - 35 = 581.
            int borderTop = titleTop + codeHeight + splitHeight + splitHeight;
            int borderHeight = size.Height - borderTop - bottomHeight - borderOffset;

            DrawTextInfo(g, s, mainColor, borderOffset, borderTop, borderWidth, borderHeight, splitHeight, black);
            // Passing topHeight as typeWidth makes the type badge as wide as the header is tall,
            // instead of the default 1.3 times. The row is also pushed down one more separator.
            DrawCodePriceType(g, s, codeHeight, codeTop + splitHeight, size, mainColor, topHeight, borderOffset, topHeight);
            // Footer branding uses a logo title font of bottomHeight/1.8 pixels. The logo image is
            // scaled to 78% of the footer height with its aspect ratio kept, then capped at half
            // the canvas width.
            Font fLogo = new Font("微软雅黑", (int)((float)bottomHeight / 1.8), FontStyle.Regular, GraphicsUnit.Pixel);
            SizeF sfLogo;
            int leftImgWidth = 0;
            sfLogo = g.MeasureString(s.LogoTitle, fLogo);
            if (s.LogoImage != null)
            {
                Image logo = s.LogoImage;
                int logoHeight = bottomHeight - (int)((float)bottomHeight * 0.22);
                if (logo.Height != logoHeight)
                {
                    logo = HouseClient.ImageDeal.Scale(logo, new Size((int)(logo.Width * ((float)logoHeight / logo.Height)), logoHeight));
                }
                int logoMaxWidth = size.Width / 2;
                if (logo.Width > logoMaxWidth)
                {
                    logo = HouseClient.ImageDeal.Scale(logo,
                        new Size(logoMaxWidth, (int)(logo.Height * ((float)logoMaxWidth / logo.Width))));
                }
                if (logo != null)
                {

                    // Logo and title are right-aligned in the footer: the image ends where the
                    // title begins, the pair sits borderOffset from the right edge, and the image
                    // is centred vertically in the footer band.
                    g.DrawImage(logo, size.Width - logo.Width - sfLogo.Width - borderOffset, size.Height - bottomHeight + (bottomHeight - logo.Height) / 2);
                    leftImgWidth = logo.Width;
                }
            }
            // The title is shifted right by splitHeight, leaving a gap after the image. It is
            // drawn whether or not a logo image exists.
            g.DrawString(s.LogoTitle, fLogo, white, new PointF(size.Width - sfLogo.Width - borderOffset + splitHeight, size.Height - bottomHeight + splitHeight / 2));
        }

        /// <summary>
        /// Draws one horizontal row: the square QR code of side mapSize at the left margin, the
        /// type badge at the right edge and the subtitle centred between them. typeWidth sets the
        /// badge diameter and also the band used to centre the subtitle vertically. When typeWidth
        /// is 0, the badge is 1.3 times topHeight.
        /// </summary>
        private static void DrawCodePriceType(Graphics g, PrintSetting s, int mapSize, int codeTop, Size size, SolidBrush mainColor, int topHeight, int borderOffset, int typeWidth = 0)
        {
            Image qrCode = GetQRCodeImage(s, mapSize);
            g.DrawImage(qrCode, borderOffset, codeTop);
                        
            int wbHeight = (int)((float)topHeight * 1.3);
            if (typeWidth > 0)
            {
                wbHeight = typeWidth;
            }
            DrawTypeEx(g, codeTop, wbHeight, size, mainColor, s);
            // The subtitle starts at about 71% of the QR size (120 / 1.4 = 85 px) and shrinks each
            // pass, 85, 77, 70, 63 and so on. It stops once narrower than 45% of the canvas or at
            // 1 px. Math.Max(1, ...) keeps the loop moving once a tenth rounds down to zero.
            int priceSize = (int)(mapSize / 1.4);
            Font fPrice = new Font("微软雅黑", priceSize, FontStyle.Bold, GraphicsUnit.Pixel);
            SizeF sfPrice = g.MeasureString(s.SubTitle, fPrice);
            if (sfPrice.Width > size.Width * 0.45)
            {
                while (true)
                {
                    priceSize -= Math.Max(1, priceSize / 10);
                    fPrice = new Font("微软雅黑", priceSize, FontStyle.Bold, GraphicsUnit.Pixel);
                    sfPrice = g.MeasureString(s.SubTitle, fPrice);
                    if (sfPrice.Width < size.Width * 0.45 || priceSize <= 1)
                    {
                        break;
                    }
                }
            }
            // The subtitle is centred vertically in the badge band that starts at codeTop, so it
            // lines up with the badge even though their heights differ.
            g.DrawString(s.SubTitle, fPrice, mainColor, new PointF((size.Width - sfPrice.Width) / 2, codeTop + (wbHeight - sfPrice.Height) / 2));
        }
        /// <summary>
        /// 带边框的排版
        /// </summary>
        /// <param name="g"></param>
        /// <param name="s"></param>
        private static void DrawStyle4(Graphics g, PrintSetting s, Size size)
        {
            // This style's header is taller than in the other layouts: a fifth of the height in
            // landscape and a sixth in portrait. For 700x1000 portrait that gives topHeight 166,
            // bottomHeight 83 and splitHeight 16.
            int topHeight = 60;
            int bottomHeight;
            if (s.IsHorizontal)
            {
                topHeight = size.Height / 5;
            }
            else
            {
                topHeight = size.Height / 6;
            }
            bottomHeight = topHeight / 2;
            int splitHeight = topHeight / 10;
            SolidBrush mainColor = new SolidBrush(s.MainColor);
            Pen p = new Pen(mainColor, splitHeight);
            g.DrawLine(p, new Point(0, 0), new Point(0, size.Height));
            g.DrawLine(p, new Point(size.Width, 0), new Point(size.Width, size.Height));
            g.FillRectangle(mainColor, 0, 0, size.Width, topHeight);
            // The white panel is inset by splitHeight on the left, right and top, with rounded top
            // corners only. Once it is filled, the header shows as a coloured frame around a white
            // area rather than as a solid band.
            Rectangle border = new Rectangle(splitHeight, splitHeight, size.Width - splitHeight * 2, size.Height - splitHeight);
            GraphicsPath path1 = CreateRoundedRectanglePath(border, splitHeight, true);

            SolidBrush white = new SolidBrush(Color.White);
            g.FillPath(white, path1);
            g.FillRectangle(mainColor, 0, topHeight, size.Width, splitHeight);
            SolidBrush empty = new SolidBrush(Color.Empty);
            g.FillRectangle(empty, 0, topHeight, size.Width, splitHeight);
            g.FillRectangle(empty, 0, size.Height - bottomHeight - splitHeight, size.Width, splitHeight);
            g.FillRectangle(mainColor, 0, size.Height - bottomHeight, size.Width, bottomHeight);
            SolidBrush black = new SolidBrush(Color.Black);

            // midLeftOffset ends up as the x of the logo title, after the logo image has been
            // placed when there is one.
            int midLeftOffset = 0;

            //Logo的处理，需要判断一行是否放得下
            Font fLogo = new Font("微软雅黑", (int)((float)topHeight / 2.4), FontStyle.Regular, GraphicsUnit.Pixel);

            // The logo title starts at topHeight/2.4 px and shrinks in 10% steps until it is
            // narrower than 60% of the width or down to 1 px.
            SizeF sfLogo = g.MeasureString(s.LogoTitle, fLogo);
            if (sfLogo.Width > size.Width * 0.6)
            {
                int logoSize = (int)((float)topHeight / 2.4);
                while (true)
                {
                    //字体大小缩小10%
                    logoSize -= Math.Max(1, logoSize / 10);
                    fLogo = new Font("微软雅黑", logoSize, FontStyle.Regular, GraphicsUnit.Pixel);
                    sfLogo = g.MeasureString(s.LogoTitle, fLogo);
                    if (sfLogo.Width < size.Width * 0.6 || logoSize <= 1)
                    {
                        break;
                    }
                }
            }
            if (s.LogoImage != null)
            {
                Image logo = s.LogoImage;
                // The logo image is scaled to 78% of the header height with its aspect ratio kept,
                // then capped at a quarter of the canvas width.
                int logoHeight = topHeight - (int)((float)topHeight * 0.22);
                if (logo.Height != logoHeight)
                {
                    logo = HouseClient.ImageDeal.Scale(logo, new Size((int)(logo.Width * ((float)logoHeight / logo.Height)), logoHeight));
                }
                int logoMaxWidth = size.Width / 4;
                if (logo.Width > logoMaxWidth)
                {
                    logo = HouseClient.ImageDeal.Scale(logo,
                        new Size(logoMaxWidth, (int)(logo.Height * ((float)logoMaxWidth / logo.Width))));
                }
                if (logo != null)
                {
                    // Image and title are centred together as one group. With width 700, a 150 px
                    // image and a 300 px title, the image starts at x 125 and the title at 125 +
                    // 150 + splitHeight.
                    midLeftOffset = (size.Width - logo.Width - (int)sfLogo.Width) / 2;
                    g.DrawImage(logo, midLeftOffset, (topHeight - logo.Height) / 2 + splitHeight);
                    midLeftOffset += logo.Width + splitHeight;
                }
            }
            else
            {
                // Without an image, the title alone is centred.
                midLeftOffset = (size.Width - (int)sfLogo.Width) / 2;
            }
            g.DrawString(s.LogoTitle, fLogo, mainColor, new PointF(midLeftOffset, (int)((topHeight - sfLogo.Height) / 2 + splitHeight)));


            // The contact line sits in the footer, in a font half the footer height, centred and
            // drawn white on the coloured band.
            Font f2 = new Font("微软雅黑", (int)(bottomHeight - bottomHeight / 2), FontStyle.Bold, GraphicsUnit.Pixel);
            SizeF size3 = g.MeasureString(s.DispalyName + " " + s.MobileNo, f2);
            g.DrawString(s.DispalyName + " " + s.MobileNo, f2, white, new PointF((size.Width - size3.Width) / 2, (int)((float)size.Height - bottomHeight + bottomHeight / 6)));

            // The title starts at topHeight/1.6 px. DrawTitle may shrink it and returns the final
            // measured size, whose height sets where the text box begins.
            int sizeheight = (int)((float)topHeight / 1.6);
            int titleTop = topHeight + topHeight / 6;
            var size4 = g.MeasureString(s.Title, new Font("微软雅黑", sizeheight, FontStyle.Bold, GraphicsUnit.Pixel));
            size4 = DrawTitle(s, size, sizeheight, size4, g, black, titleTop);
            int borderTop = titleTop + (int)size4.Height;
            // In this method borderOffset holds the box width (90% of the canvas), and leftOffset
            // is the margin on each side.
            int borderOffset = size.Width - size.Width / 10;
            int leftOffset = (size.Width - borderOffset) / 2;
            // borderHeight subtracts topHeight from the span below the title, and codeHeight
            // subtracts borderHeight from that same span. So codeHeight always equals topHeight:
            // the QR row below the box is exactly as tall as the header.
            int borderHeight = size.Height - borderTop - bottomHeight - leftOffset - topHeight;
            int codeHeight = size.Height - borderTop - borderHeight - bottomHeight - leftOffset;
            // The QR row starts one and a half separators below the box, and its badge diameter is
            // 80% of the header height.
            int codeTop = borderTop + borderHeight + (int)(splitHeight * 1.5);
            DrawTextInfo(g, s, mainColor, leftOffset, borderTop, borderOffset, borderHeight, splitHeight, black);
            DrawCodePriceType(g, s, codeHeight, codeTop, size, mainColor, topHeight, leftOffset, (int)(topHeight * 0.8));
        }

        /// <summary>
        /// Returns a mapSize-square image. A saved QRCode.jpg in the user folder takes priority,
        /// and a code is generated only when that file is absent or fails to load.
        /// </summary>
        private static Image GetQRCodeImage(PrintSetting s, int mapSize)
        {
            string mapFile = Path.Combine(CityManager.UserPath, "QRCode.jpg");
            Image map = null;
            if (File.Exists(mapFile))
            {
                map = ImageDeal.GetImageFromFile(mapFile);
                if (map != null)
                {
                    map = ImageDeal.Scale(map, new Size(mapSize, mapSize));
                }
            }
            if (map == null)
            {
                QRCodeEncoder qre = new QRCodeEncoder();
                // The generated code is a MECARD contact built from the display name, the mobile
                // number and the Weixin id as a note, encoded as UTF-8 so Chinese names survive.
                Bitmap bitmap = qre.Encode("MECARD:N:" + s.DispalyName + ";TEL:" + s.MobileNo + ";NOTE:微信号" + s.Weixin + ";EMAIL;ORG;TIL;URL:;ADR;T:WPA;", System.Text.Encoding.UTF8);
                map = ImageDeal.Scale(bitmap, new Size(mapSize, mapSize));
            }
            return map;
        }
        /// <summary>
        /// 绘画样式3
        /// </summary>
        /// <param name="d"></param>
        /// <param name="s"></param>
        private static void DrawStyle3(Graphics g, PrintSetting s, Size size)
        {
            g.Clear(Color.White);
            // Same proportions as Style1, Style2 and Style5: a sixth or seventh of the height for
            // the header, half that for the footer and a tenth of the header for the separator.
            int topHeight = 60;
            int bottomHeight;
            if (s.IsHorizontal)
            {
                topHeight = size.Height / 6;
            }
            else
            {
                topHeight = size.Height / 7;
            }
            bottomHeight = topHeight / 2;
            int splitHeight = topHeight / 10;
            SolidBrush mainColor = new SolidBrush(s.MainColor);
            // The header shape runs along the top and down the right edge. A Bezier then sweeps
            // back to the left edge, giving a curved lower boundary that sits higher on the right
            // than on the left.
            GraphicsPath topBorderPath = new GraphicsPath();
            topBorderPath.AddLine(0, 0, size.Width, 0);
            topBorderPath.AddLine(size.Width, 0, size.Width, topHeight - splitHeight);
            topBorderPath.AddBezier(size.Width, topHeight - splitHeight * 2, (int)(size.Width * 0.8), topHeight - splitHeight * 2, (int)(size.Width * 0.5), topHeight - splitHeight * 3, 0, topHeight + splitHeight * 2);
            topBorderPath.AddLine(0, topHeight + splitHeight, 0, 0);
            topBorderPath.CloseFigure();
            g.FillPath(mainColor, topBorderPath);

            // A thin band between two Beziers that meet at the left edge and are joined by a short
            // vertical line on the right. It is filled with a horizontal gradient from white at
            // the left to the main colour at the right, shading the header's curved edge.
            GraphicsPath blendPath = new GraphicsPath();
            blendPath.AddBezier(0, topHeight + splitHeight * 2, (int)(size.Width * 0.5), topHeight - (int)(splitHeight * 2.8), (int)(size.Width * 0.8), topHeight - (int)(splitHeight * 1.6), size.Width, topHeight - splitHeight);
            blendPath.AddLine(size.Width, topHeight - splitHeight, size.Width, topHeight + splitHeight);
            blendPath.AddBezier(size.Width, topHeight + splitHeight, (int)(size.Width * 0.8), topHeight - (int)(splitHeight * 0.6), (int)(size.Width * 0.5), topHeight - (int)(splitHeight * 1.3), 0, topHeight + splitHeight * 2);
            blendPath.CloseFigure();
            LinearGradientBrush myLinearGradientBrush = new LinearGradientBrush(new Point(0, 0),
            new Point(size.Width, 0), Color.White, s.MainColor);
            g.FillPath(myLinearGradientBrush, blendPath);

            // Alpha 100 of 255 makes a translucent version of the main colour. isDrawBottom is
            // false because this style draws its own curved footer and contact line below, so
            // DrawContent1 skips the straight footer.
            SolidBrush hb = new SolidBrush(Color.FromArgb(100, s.MainColor.R, s.MainColor.G, s.MainColor.B));
            DrawContent1(g, hb, mainColor, size, s, topHeight, bottomHeight, splitHeight, false);

            //画底部边框
            GraphicsPath bottomBorderPath = new GraphicsPath();
            // The footer curve starts three separators below the footer line at the left and rises
            // to two separators above it at the right. The path then closes along the right,
            // bottom and left edges.
            int top = size.Height - bottomHeight;
            bottomBorderPath.AddBezier(0, top + splitHeight * 3, (int)(size.Width * 0.5), top + splitHeight * 3, (int)(size.Width * 0.8), top + (int)splitHeight * 2, size.Width, top - splitHeight * 2);
            bottomBorderPath.AddLine(size.Width, top - splitHeight * 2, size.Width, size.Height);
            bottomBorderPath.AddLine(size.Width, size.Height, 0, size.Height);
            bottomBorderPath.AddLine(0, size.Height, 0, top + splitHeight * 3);
            bottomBorderPath.CloseFigure();
            g.FillPath(mainColor, bottomBorderPath);

            Font f2 = new Font("微软雅黑", bottomHeight - bottomHeight / 2, FontStyle.Bold, GraphicsUnit.Pixel);
            // The contact line is drawn in the main colour, three separators from the left edge
            // and one separator above the footer line, on the side where the curve is lowest.
            g.DrawString(s.DispalyName + " " + s.MobileNo, f2, mainColor, new PointF((float)(splitHeight * 3), top - (float)(splitHeight * 1)));
        }
        /// <summary>
        /// 绘画样式2
        /// </summary>
        /// <param name="d"></param>
        /// <param name="s"></param>
        private static void DrawStyle2(Graphics g, PrintSetting s, Size size)
        {
            int topHeight = 60;
            int bottomHeight;
            if (s.IsHorizontal)
            {
                topHeight = size.Height / 6;
            }
            else
            {
                topHeight = size.Height / 7;
            }
            bottomHeight = topHeight / 2;
            int splitHeight = topHeight / 10;
            SolidBrush mainColor = new SolidBrush(s.MainColor);
            Pen p = new Pen(mainColor, splitHeight);
            g.DrawLine(p, new Point(0, 0), new Point(0, size.Height));
            g.DrawLine(p, new Point(size.Width, 0), new Point(size.Width, size.Height));
            g.FillRectangle(mainColor, 0, 0, size.Width, topHeight);
            // The white panel has rounded top corners and is inset by splitHeight, painted over
            // the header so the header becomes a coloured frame. DrawContent1 then draws the logo
            // title in the main colour for this style.
            Rectangle border = new Rectangle(splitHeight, splitHeight, size.Width - splitHeight * 2, size.Height - splitHeight);


            GraphicsPath path1 = CreateRoundedRectanglePath(border, splitHeight, true);

            SolidBrush white = new SolidBrush(Color.White);
            g.FillPath(white, path1);
            GraphicsPath p2 = new GraphicsPath();

            // A small downward triangle is centred under the header bar: its base is 2 *
            // splitHeight wide at topHeight + splitHeight and its tip is one separator lower.
            int half = size.Width / 2;
            p2.AddLine(half - splitHeight, topHeight + splitHeight, half + splitHeight, topHeight + splitHeight);
            p2.AddLine(half + splitHeight, topHeight + splitHeight, half, topHeight + splitHeight * 2);
            p2.AddLine(half, topHeight + splitHeight * 2, half - splitHeight, topHeight + splitHeight);
            p2.CloseFigure();
            g.FillPath(mainColor, p2);
            g.FillRectangle(mainColor, 0, topHeight, size.Width, splitHeight);
            SolidBrush empty = new SolidBrush(Color.Empty);
            g.FillRectangle(empty, 0, topHeight, size.Width, splitHeight);


            // Color.Empty has zero alpha, so the strip DrawContent1 paints above the footer with
            // this brush leaves the white beneath showing.
            DrawContent1(g, empty, mainColor, size, s, topHeight, bottomHeight, splitHeight);
        }
        /// <summary>
        /// 绘制样式1
        /// </summary>
        /// <param name="d"></param>
        /// <param name="s"></param>
        private static void DrawStyle1(Graphics g, PrintSetting s, Size size)
        {
            int topHeight = 60;
            int bottomHeight;
            if (s.IsHorizontal)
            {
                topHeight = size.Height / 6;
            }
            else
            {
                topHeight = size.Height / 7;
            }
            bottomHeight = topHeight / 2;
            int splitHeight = topHeight / 10;
            SolidBrush mainColor = new SolidBrush(s.MainColor);
            // Style1 has a solid header with a translucent (alpha 100) strip of the main colour
            // directly under it. The same translucent brush colours the strip above the footer
            // inside DrawContent1.
            g.FillRectangle(mainColor, 0, 0, size.Width, topHeight);
            SolidBrush hb = new SolidBrush(Color.FromArgb(100, s.MainColor.R, s.MainColor.G, s.MainColor.B));
            g.FillRectangle(hb, 0, topHeight, size.Width, splitHeight);
            DrawContent1(g, hb, mainColor, size, s, topHeight, bottomHeight, splitHeight);
        }

        /// <summary>
        /// 绘制标题
        /// </summary>
        /// <param name="s"></param>
        /// <param name="size"></param>
        /// <param name="sizeHeight"></param>
        /// <param name="size4"></param>
        /// <param name="g"></param>
        /// <param name="black"></param>
        /// <param name="titleTop"></param>
        /// <returns></returns>
        private static SizeF DrawTitle(PrintSetting s, Size size, int titleHeight, SizeF sf, Graphics g, SolidBrush bb, int titleTop)
        {
            // Shrinks the font from titleHeight in 10% steps until the title is narrower than
            // width / 1.8 (about 56% of the canvas) or reaches 1 px, then draws it centred at
            // titleTop. The returned size is the last measurement. When no shrinking was needed,
            // that is the caller's own sf, so callers pass the size measured at titleHeight.
            string str = s.Title;
            if (sf.Width > size.Width / 1.8)
            {
                while (true)
                {
                    titleHeight -= Math.Max(1, titleHeight / 10);
                    sf = g.MeasureString(str, new Font("微软雅黑", titleHeight, FontStyle.Bold, GraphicsUnit.Pixel));
                    if (sf.Width < size.Width / 1.8 || titleHeight <= 1)
                    {
                        break;
                    }
                }
            }
            g.DrawString(str, new Font("微软雅黑", titleHeight, FontStyle.Bold, GraphicsUnit.Pixel), bb, new PointF((float)(size.Width - sf.Width) / 2, titleTop));
            return sf;
        }
        /// <summary>
        /// 绘制样式1和样式2的主内容
        /// </summary>
        /// <param name="g"></param>
        /// <param name="hb"></param>
        /// <param name="b"></param>
        /// <param name="size"></param>
        /// <param name="s"></param>
        /// <param name="topHeight"></param>
        /// <param name="bottomHeight"></param>
        /// <param name="splitHeight"></param>
        private static void DrawContent1(Graphics g, SolidBrush hb, SolidBrush b, Size size, PrintSetting s, int topHeight, int bottomHeight, int splitHeight, bool isDrawBottom = true)
        {
            // isDrawBottom is false only for Style3, which draws its own curved footer. Otherwise
            // a strip in hb sits directly above a solid footer bottomHeight tall.
            if (isDrawBottom)
            {
                g.FillRectangle(hb, 0, size.Height - bottomHeight - splitHeight, size.Width, splitHeight);
                g.FillRectangle(b, 0, size.Height - bottomHeight, size.Width, bottomHeight);
            }
            #region 画类型

            // The type badge hangs from the header on the right and is drawn before the logo and
            // text.
            DrawType(g, topHeight, size, b, s);
            #endregion


            SolidBrush white = new SolidBrush(Color.White);
            SolidBrush black = new SolidBrush(Color.Black);
            #region Logo
            // Framed styles get an extra separator. offsetTop lengthens the text box, and width
            // lowers the logo and its title by splitHeight in Style2 so they sit inside the frame.
            int midLeftOffset = 0;
            int offsetTop = 0;
            if (s.Style == PrintStyle.Style2 || s.Style == PrintStyle.Style4)
            {
                offsetTop = splitHeight;
            }

            // The logo image is fitted to 78% of the header height with its aspect ratio kept and
            // capped at a quarter of the width. It is placed a fifteenth of the width from the
            // left, and midLeftOffset then pushes the logo title past it.
            int logoMaxWidth = size.Width / 4;
            int width = 0;
            if (s.Style == PrintStyle.Style2)
            {
                width = splitHeight;
            }
            if (s.LogoImage != null)
            {
                Image logo = s.LogoImage;
                int logoHeight = topHeight - (int)((float)topHeight * 0.22);
                if (logo.Height != logoHeight)
                {
                    logo = HouseClient.ImageDeal.Scale(logo, new Size((int)(logo.Width * ((float)logoHeight / logo.Height)), logoHeight));
                }
                if (logo.Width > logoMaxWidth)
                {
                    logo = HouseClient.ImageDeal.Scale(logo,
                        new Size(logoMaxWidth, (int)(logo.Height * ((float)logoMaxWidth / logo.Width))));
                }
                if (logo != null)
                {
                    g.DrawImage(logo, size.Width / 15, (topHeight - logo.Height) / 2 + width);
                    midLeftOffset = logo.Width;
                }
            }
            //Logo的处理，需要判断一行是否放得下
            SolidBrush hb2 = s.Style == PrintStyle.Style2 || s.Style == PrintStyle.Style4 ? b : white;
            // The logo title is white on the solid header and in the main colour on the white
            // framed header of Style2 or Style4. It starts at topHeight/2.4 px and shrinks in 10%
            // steps until narrower than 40% of the width or down to 1 px.
            Font fLogo = new Font("微软雅黑", (int)((float)topHeight / 2.4), FontStyle.Regular, GraphicsUnit.Pixel);
            SizeF sfLogo = g.MeasureString(s.LogoTitle, fLogo);
            if (sfLogo.Width > size.Width * 0.4)
            {
                int logoSize = (int)((float)topHeight / 2.4);
                while (true)
                {
                    //字体大小缩小10%
                    logoSize -= Math.Max(1, logoSize / 10);
                    fLogo = new Font("微软雅黑", logoSize, FontStyle.Regular, GraphicsUnit.Pixel);
                    sfLogo = g.MeasureString(s.LogoTitle, fLogo);
                    if (sfLogo.Width < size.Width * 0.4 || logoSize <= 1)
                    {
                        break;
                    }
                }
            }
            // The title is placed at a twelfth of the width plus the logo width. With no image,
            // midLeftOffset stays 0.
            g.DrawString(s.LogoTitle, fLogo, hb2, new PointF(size.Width / 12 + midLeftOffset, (int)((topHeight - sfLogo.Height) / 2) + width));
            #endregion

            // The title is half the header height and sits a third of the header below the header
            // line. The subtitle goes directly under the title's final measured height.
            int sizeheight = (int)((float)topHeight / 2);
            int titleTop = topHeight + topHeight / 3;
            var size4 = g.MeasureString(s.Title, new Font("微软雅黑", sizeheight, FontStyle.Bold, GraphicsUnit.Pixel));
            size4 = DrawTitle(s, size, sizeheight, size4, g, black, titleTop);
            int subTitleTop = titleTop + (int)size4.Height;

            int fpSize = (int)((float)topHeight / 2.5);
            Font fPrice = new Font("微软雅黑", (int)fpSize, FontStyle.Bold, GraphicsUnit.Pixel);
            var size6 = g.MeasureString(s.SubTitle, fPrice);
            g.DrawString(s.SubTitle, fPrice, b, new PointF((size.Width - size6.Width) / 2, subTitleTop));

            // The text box top and height derive from the subtitle's font size and measured
            // height. For example, topHeight 142 gives fpSize 56, and a 75 px subtitle line at
            // subTitleTop 300 puts borderTop at 56 + 300 + 37 = 393.
            int borderTop = fpSize + subTitleTop + (int)size6.Height / 2;
            int borderHeight = size.Height - borderTop - bottomHeight - splitHeight * 2 - (int)size6.Height / 4 + offsetTop;
            int borderOffset = size.Width - size.Width / 10;
            int leftOffset = (size.Width - borderOffset) / 2;

            // The QR code fills the left gap beside the centred title and subtitle. Its size is
            // the narrower of the two side gaps less the margin, capped at the two lines' combined
            // height. With width 700, a title 300 wide, a subtitle 200 wide and margin 35, that is
            // min(200, 250) - 35 = 165, capped by e.g. 70 + 50 = 120.
            int diffWidth = (int)Math.Min((size.Width - size4.Width) / 2, (size.Width - size6.Width) / 2) - leftOffset;
            diffWidth = (int)Math.Min(size4.Height + size6.Height, diffWidth);
            Image qrcode = GetQRCodeImage(s, diffWidth);
            g.DrawImage(qrcode, leftOffset, titleTop);

            DrawTextInfo(g, s, b, leftOffset, borderTop, borderOffset, borderHeight, splitHeight, black);
            // The centred white contact line is drawn only together with the straight footer.
            if (isDrawBottom)
            {
                Font f2 = new Font("微软雅黑", bottomHeight - bottomHeight / 2, FontStyle.Bold, GraphicsUnit.Pixel);
                SizeF size3 = g.MeasureString(s.DispalyName + " " + s.MobileNo, f2);
                g.DrawString(s.DispalyName + " " + s.MobileNo, f2, white, new PointF((size.Width - size3.Width) / 2, (float)(size.Height - bottomHeight + bottomHeight / 6)));
            }
        }
        /// <summary>
        /// 绘制文本内容
        /// </summary>
        /// <param name="g"></param>
        /// <param name="s"></param>
        /// <param name="borderOffset">左边距</param>
        /// <param name="borderTop">上边距</param>
        /// <param name="borderWidth">宽度</param>
        /// <param name="borderHeight">高度(减去上下边距)</param>
        /// <param name="splitHeight">上下文字内容间隔</param>
        private static void DrawTextInfo(Graphics g, PrintSetting s, SolidBrush b, int borderOffset, int borderTop, int borderWidth, int borderHeight, int splitHeight, SolidBrush bb)
        {
            int imgWidth = 0;
            // When there are side images, a column on the right takes a third of the box width (a
            // fifth in landscape) less two separators. The bordered text area is narrowed by that
            // reduced width.
            if (s.Images != null && s.Images.Count > 0)
            {
                imgWidth = borderWidth / 3;
                if (s.IsHorizontal)
                {
                    imgWidth = borderWidth / 5;
                }

                int imgLeft = borderOffset + borderWidth - imgWidth + splitHeight * 3;
                imgWidth = imgWidth - splitHeight * 2;
                int step = 0;
                // Images are stacked with one separator between them. For borderHeight 580,
                // splitHeight 14 and 3 images, each is (580 - 28) / 3 = 184 px tall, while a
                // single image takes the whole height. Each path is loaded and scaled to imgWidth
                // by unitHeight.
                int unitHeight = borderHeight / s.Images.Count;
                if (s.Images.Count > 1)
                {
                    unitHeight = (borderHeight - ((s.Images.Count - 1) * splitHeight)) / s.Images.Count;
                }

                for (int i = 0; i < s.Images.Count; i++)
                {
                    Image temp = ImageDeal.GetImageFromFile(s.Images[i]);
                    temp = ImageDeal.Scale(temp, new Size(imgWidth, unitHeight));
                    g.DrawImage(temp, imgLeft, borderTop + step);
                    step += unitHeight + splitHeight;
                }
                borderWidth = borderWidth - imgWidth;
            }
            // The box has all four corners rounded and an outline half a separator thick.
            GraphicsPath path = CreateRoundedRectanglePath(new Rectangle(borderOffset, borderTop, borderWidth, borderHeight), splitHeight, false);
            g.DrawPath(new Pen(b, splitHeight / 2), path);
            //textTop为文字部分开始的地方
            int textTop = borderTop + splitHeight;


            int row = 0;
            #region 计算行数
            // Rows are the entry count divided by the column count, rounded up: landscape uses two
            // columns, so 7 entries make 4 rows. Math.Max keeps the division defined when there
            // are no entries. Each row gets an equal share of the box height less two separators.
            int subUnitHeight = 0;
            //列数
            int colCount = 1;
            if (s.IsHorizontal)
            {
                colCount = 2;
            }
            int rows = s.Values.Count;
            if (colCount > 1)
            {
                if (rows % colCount > 0)
                {
                    rows /= colCount;
                    rows++;
                }
                else
                {
                    rows /= colCount;
                }
            }
            subUnitHeight = (borderHeight - (splitHeight * 2)) / Math.Max(rows, 1);
            #endregion


            int index = 0;
            int lineWidth = 1;
            Pen p = new Pen(b, lineWidth);
            //每行的文字占用的高度需要根据高度来计算，目前是3等份多给一些空间
            int rowFontSize = subUnitHeight - subUnitHeight / 3;
            Font f = new Font("微软雅黑", rowFontSize, FontStyle.Bold, GraphicsUnit.Pixel);
            Font f2 = new Font("微软雅黑", rowFontSize, FontStyle.Regular, GraphicsUnit.Pixel);

            int startLeft2 = borderOffset;
            // The key column width comes from measuring one fixed label in the bold font, not the
            // actual keys. The value column starts right after it.
            SizeF sizeKey = g.MeasureString("面积：", f);
            int startLeft1 = startLeft2 + (int)sizeKey.Width;
            // The longest value by character count is taken as the widest when checking fit. With
            // no entries it stays empty.
            string maxValue = string.Empty;
            foreach (var kp in s.Values)
            {
                if (kp.Value.Length > maxValue.Length)
                {
                    maxValue = kp.Value;
                }
            }
            SizeF sizeValue = g.MeasureString(maxValue, f2);
            // Each column gets an equal share of the box width less one separator. Both fonts
            // shrink together in 10% steps until label plus longest value fits or 1 px is reached,
            // and startLeft1 is recomputed on each pass.
            int itemWidth = borderWidth - splitHeight;
            itemWidth /= colCount;
            if (sizeKey.Width + sizeValue.Width > itemWidth)
            {
                while (true)
                {
                    //字体大小缩小10%
                    rowFontSize -= Math.Max(1, rowFontSize / 10);
                    f2 = new Font("微软雅黑", rowFontSize, FontStyle.Regular, GraphicsUnit.Pixel);
                    f = new Font("微软雅黑", rowFontSize, FontStyle.Bold, GraphicsUnit.Pixel);
                    sizeKey = g.MeasureString("面积：", f);
                    sizeValue = g.MeasureString(maxValue, f2);
                    startLeft1 = startLeft2 + (int)sizeKey.Width;
                    if (sizeKey.Width + sizeValue.Width < itemWidth || rowFontSize <= 1)
                    {
                        break;
                    }
                }
            }
            // Entries fill row by row. In one column, each entry advances index. In two columns,
            // the first entry of a row sets itemLeft to half the box width for the second, and the
            // second resets row and itemLeft and advances index. A divider is drawn at the top of
            // every row after the first.
            int itemLeft = 0;
            foreach (var kp in s.Values)
            {
                if (index > 0 && index < s.Values.Count)
                {
                    g.DrawLine(p, new Point(borderOffset, textTop + index * subUnitHeight), new Point(borderOffset + borderWidth, textTop + index * subUnitHeight));
                }
                // Keys use the bold font in colour b and values the regular font in colour bb.
                // Both are centred vertically in the row using the key's measured height.
                g.DrawString(kp.Key + "：", f, b, new PointF(startLeft2 + itemLeft + splitHeight, textTop + index * subUnitHeight + (subUnitHeight - sizeKey.Height) / 2f));

                g.DrawString(kp.Value, f2, bb, new PointF(startLeft1 + itemLeft, textTop + index * subUnitHeight + (subUnitHeight - sizeKey.Height) / 2f));
                row++;
                if (colCount == 1 || (colCount > 1 && row % 2 == 0))
                {
                    row = 0; itemLeft = 0;
                    index++;
                }
                else if (colCount > 1 && row == 1)
                {
                    itemLeft = borderWidth / 2;
                }
            }
        }

        /// <summary>
        /// 绘制圆角矩形
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="cornerRadius"></param>
        /// <param name="isTop"></param>
        /// <returns></returns>
        private static GraphicsPath CreateRoundedRectanglePath(Rectangle rect, int cornerRadius, bool isTop)
        {
            // Arcs use a bounding square of side 2 * cornerRadius. With isTop the path has rounded
            // top corners and a square bottom, as used for the framed panels; otherwise all four
            // corners are rounded, as for the text box. CloseFigure joins the last point back to
            // the start.
            GraphicsPath roundedRect = new GraphicsPath();
            roundedRect.AddArc(rect.X, rect.Y, cornerRadius * 2, cornerRadius * 2, 180, 90);
            roundedRect.AddLine(rect.X + cornerRadius, rect.Y, rect.Right - cornerRadius * 2, rect.Y);
            roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y, cornerRadius * 2, cornerRadius * 2, 270, 90);
            if (isTop)
            {
                roundedRect.AddLine(rect.Right, rect.Y + cornerRadius * 2, rect.Right, rect.Y + rect.Height);
                roundedRect.AddLine(rect.Right, rect.Bottom, rect.X, rect.Bottom);
                roundedRect.AddLine(rect.X, rect.Bottom, rect.X, rect.Y);
            }
            else
            {
                roundedRect.AddLine(rect.Right, rect.Y + cornerRadius * 2, rect.Right, rect.Y + rect.Height - cornerRadius * 2);
                roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y + rect.Height - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 0, 90);
                roundedRect.AddLine(rect.Right - cornerRadius * 2, rect.Bottom, rect.X + cornerRadius * 2, rect.Bottom);
                roundedRect.AddArc(rect.X, rect.Bottom - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 90, 90);
                roundedRect.AddLine(rect.X, rect.Bottom - cornerRadius * 2, rect.X, rect.Y + cornerRadius * 2);
            }
            roundedRect.CloseFigure();

            return roundedRect;
        }
        /// <summary>
        /// 在右上方画类型
        /// </summary>
        /// <param name="g"></param>
        /// <param name="topHeight"></param>
        /// <param name="size"></param>
        private static void DrawType(Graphics g, int topHeight, Size size, SolidBrush mainColor, PrintSetting setting)
        {
            //画类型
            int wbTop = topHeight / 3;
            // The badge top is a third of the header height down and its diameter is 1.3 times the
            // header height, so it hangs below the header edge. For topHeight 142 that is top 47
            // and diameter 184.
            int wbHeight = (int)((float)topHeight * 1.3);
            DrawTypeEx(g, wbTop, wbHeight, size, mainColor, setting);
        }

        private static void DrawTypeEx(Graphics g, int wbTop, int wbHeight, Size size, SolidBrush mainColor, PrintSetting setting)
        {
            SolidBrush white = new SolidBrush(Color.White);
            // Draws three concentric discs: a white one of diameter wbHeight, a twenty-fifth of
            // the width from the right edge, then a main-colour ring inset by about an eleventh of
            // wbHeight halved. An inner white disc inset twice that carries the Type text.
            int wbLeft = size.Width - size.Width / 25 - wbHeight;
            g.FillEllipse(white, wbLeft, wbTop, wbHeight, wbHeight);

            int mainBorderSize = wbHeight - wbHeight / 11;
            int mainLefttop = (wbHeight - mainBorderSize) / 2;
            int mainBorderSize2 = mainBorderSize - wbHeight / 11;
            // When the inset total is odd, the integer halving in mainLefttop drops a pixel, so
            // both inner diameters grow by one to stay centred. For wbHeight 184 the sizes are 168
            // and 152 with inset 8, so nothing changes. For wbHeight 100 they are 91 and 82 with
            // odd total 9 and inset 4, and become 92 and 83.
            if ((wbHeight - mainBorderSize) % 2 > 0)
            {
                mainBorderSize++;
                mainBorderSize2++;
            }
            g.FillEllipse(mainColor, wbLeft + mainLefttop, wbTop + mainLefttop, mainBorderSize, mainBorderSize);
            g.FillEllipse(white, wbLeft + mainLefttop * 2, wbTop + mainLefttop * 2, mainBorderSize2, mainBorderSize2);
            // The font size is the inner disc diameter less four insets (152 - 32 = 120 px for
            // wbHeight 184). The text starts 1.6 and 1.2 insets from the badge corner and is not
            // measured, so its position does not depend on the length of Type.
            g.DrawString(setting.Type,
                new Font("微软雅黑", mainBorderSize2 - mainLefttop * 4, FontStyle.Bold, GraphicsUnit.Pixel),
                mainColor,
                new PointF(wbLeft + (int)((float)mainLefttop * 1.6), wbTop + (int)((float)mainLefttop * 1.2)));
        }
    }
}
