/*
 * Loads the watermark items for the signed-in user and stamps them onto pictures. Instance reloads
 * the settings whenever the user folder changes. The private constructor reads water.xml from the
 * user folder, or from the program folder if the user has none, and builds one item per recognised
 * item element. DrawImage then draws the source picture onto a new bitmap and paints each item
 * over it in file order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using HouseClient;
using HouseCommon;

namespace HouseClientHelper
{
    /// <summary>
    /// 当前用户的水印设置：用户目录下的 water.xml，没有时用程序目录的 water.xml（默认：左上角印上经纪人的手机号）；
    /// 水印图片放在用户目录的 water 目录
    /// </summary>
    public class WaterSetting
    {
        private static WaterSetting _instance;
        /// <summary>
        /// User folder that the cached instance was built for; each Instance read compares it with
        /// the current one to detect a change of user.
        /// </summary>
        private static string _user;

        private readonly List<WaterItem> _items = new List<WaterItem>();

        /// <summary>
        /// 当前用户的设置（换了用户就重新读取）
        /// </summary>
        public static WaterSetting Instance
        {
            get
            {
                string user = CityManager.UserPath;
                // Reading CityManager.UserPath also creates the user folder if it is missing.
                if (_instance == null || _user != user)
                {
                    _user = user;
                    _instance = new WaterSetting();
                }
                return _instance;
            }
        }

        private WaterSetting()
        {
            string file = Path.Combine(CityManager.UserPath, "water.xml");
            if (!File.Exists(file))
            {
                // The copy in the program folder serves as the default when the user has not saved
                // their own.
                file = Path.Combine(CityManager.CurrentPath, "water.xml");
                if (!File.Exists(file))
                {
                    // With no file in either place the item list stays empty, and DrawImage
                    // returns a plain copy.
                    return;
                }
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            // Only direct item children of the root element are read.
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("item"))
            {
                XmlElement ele = (XmlElement)node;
                // Elements with any other type value are skipped; the match is case-sensitive, so
                // "Text" would be ignored.
                switch (ele.GetAttribute("type"))
                {
                    case "text":
                        _items.Add(new WaterTextItem(ele));
                        break;
                    case "image":
                        _items.Add(new WaterImageItem(ele));
                        break;
                    case "background":
                        _items.Add(new WaterBackgroundItem(ele));
                        break;
                }
            }
        }

        /// <summary>
        /// 水印图片所在目录
        /// </summary>
        public string WaterImagePath
        {
            get { return Path.Combine(CityManager.UserPath, "water"); }
        }

        /// <summary>
        /// 把各项水印按设置的顺序画在图片的副本上（色带先于其上的文字、图片写在设置里）
        /// </summary>
        public Image DrawImage(Image img)
        {
            // A fresh bitmap of the same size, so the caller's image is left untouched and the
            // caller owns the returned one.
            Bitmap ret = new Bitmap(img.Width, img.Height);
            Size size = new Size(img.Width, img.Height);
            using (Graphics g = Graphics.FromImage(ret))
            {
                g.DrawImage(img, 0, 0, img.Width, img.Height);
                // Items are painted in list order, so later items cover earlier ones; a background
                // band has to come before the text that sits on it.
                foreach (WaterItem item in _items)
                {
                    // Position of each item for this image size; the base implementation returns
                    // the stored Left and Top unchanged.
                    int left = item.GetRedictLeft(size);
                    int top = item.GetRedictTop(size);
                    switch (item.Type)
                    {
                        case WaterItemType.Text:
                            WaterTextItem text = (WaterTextItem)item;
                            // An item with no text draws nothing.
                            if (string.IsNullOrEmpty(text.Text))
                            {
                                break;
                            }
                            using (Font font = new Font(text.Font, text.FontSize, text.Style))
                            using (Brush brush = new SolidBrush(text.TextColor))
                            using (StringFormat sf = new StringFormat())
                            {
                                // Vertical text runs top to bottom, starting at the item's
                                // position.
                                if (text.TextAlign == TextAlign.Vertical)
                                {
                                    sf.FormatFlags = StringFormatFlags.DirectionVertical;
                                }
                                g.DrawString(text.Text, font, brush, left, top, sf);
                            }
                            break;
                        case WaterItemType.Image:
                            Image mark = ((WaterImageItem)item).CurImage;
                            // An item without an image is skipped; the image that is drawn is
                            // disposed here.
                            if (mark != null)
                            {
                                g.DrawImage(mark, left, top, item.GetRedictWidth(size), item.GetRedictHeight(size));
                                mark.Dispose();
                            }
                            break;
                        case WaterItemType.Background:
                            // The band is a solid rectangle with the item's width and height,
                            // placed at its position.
                            using (Brush brush = new SolidBrush(((WaterBackgroundItem)item).BackColor))
                            {
                                g.FillRectangle(brush, left, top, item.GetRedictWidth(size), item.GetRedictHeight(size));
                            }
                            break;
                    }
                }
            }
            return ret;
        }
    }
}
