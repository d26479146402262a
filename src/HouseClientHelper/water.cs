/*
 * Builds text, image and docked background items, each reading its settings from an XML element's
 * attributes in its constructor. Callers ask each item for its width, height and position against
 * a target Size. Save writes edits back into the same element, and Serialization emits a new item
 * element. Area items keep an explicit Width and Height, while text items measure their string.
 * Image files live in WaterSetting.Instance.WaterImagePath: Save copies absolute-path images into
 * that folder, and Serialization embeds the file's bytes inline.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Xml;
using System.IO;
using HouseClient;
using System.Windows.Forms;

namespace HouseClientHelper
{
    /// <summary>
    /// The item's size comes from measuring its current text in its font and style. The text itself
    /// can come from the logged-in user instead of the stored attribute.
    /// </summary>
    public class WaterTextItem : WaterItem
    {
        public WaterTextItem(XmlElement ele)
            : base(ele)
        {
            Type = WaterItemType.Text;
            Color = ele.GetAttribute("color");
            Font = ele.GetAttribute("font");
            text = ele.GetAttribute("text");
            if (string.IsNullOrEmpty(Font))
            {
                Font = "黑体";
            }
            // A missing or unparsable fontsize leaves 0, which falls back to 20 points just as an
            // explicit 0 does.
            float.TryParse(ele.GetAttribute("fontsize"), out FontSize);
            if (FontSize == 0)
            {
                FontSize = 20f;
            }
            // style holds FontStyle flag bits, so "3" becomes Bold | Italic; a bad value stays 0,
            // which is Regular.
            int style = 0;
            int.TryParse(ele.GetAttribute("style"), out style);
            string texttype = ele.GetAttribute("texttype");
            // Any other texttype leaves TextType at its default value.
            if (texttype == "mobile")
            {
                TextType = TextType.Mobile;
            }
            else if (texttype == "company")
            {
                TextType = TextType.Company;
            }
            this.Style = (FontStyle)style;
        }

        private string text;

        /// <summary>
        /// Mobile and Company ignore the stored text and read HouseGlobal.CurrentUser on every get,
        /// so the result follows whoever is logged in. The setter only changes the stored value.
        /// </summary>
        public string Text
        {
            get
            {
                switch (TextType)
                {
                    case HouseClientHelper.TextType.Mobile:
                        return HouseGlobal.CurrentUser.MobileNO;
                    case HouseClientHelper.TextType.Company:
                        return HouseGlobal.CurrentUser.CompanyName + "-" + HouseGlobal.CurrentUser.StoreName;
                    default:
                        return text;
                }
            }
            set { text = value; }
        }

        public Color TextColor
        {
            get
            {
                return GetColor(Color);
            }
        }

        public string Color;
        public string Font;
        public float FontSize;
        public FontStyle Style;
        public TextAlign TextAlign;
        public TextType TextType;

        public override int GetRedictWidth(Size size)
        {
            return (int)this.GetFontSize(size).Width;
        }

        public override int GetRedictHeight(Size size)
        {
            return (int)this.GetFontSize(size).Height;
        }

        /// <summary>
        /// A throwaway bitmap of the target size supplies the Graphics needed for MeasureString.
        /// Callers truncate the float result, so a width of 57.8 is reported as 57.
        /// </summary>
        private SizeF GetFontSize(Size size)
        {
            using (Image image = new System.Drawing.Bitmap(size.Width, size.Height))
            {
                Graphics g = Graphics.FromImage(image);
                return g.MeasureString(Text, new Font(this.Font, FontSize, Style));
            }
        }

        public override void Save()
        {
            base.Save();
            Ele.SetAttribute("color", Color);
            Ele.SetAttribute("font", Font);
            // This writes Text rather than the stored field, so for Mobile or Company items the
            // attribute receives the current user's value.
            Ele.SetAttribute("text", Text);
            Ele.SetAttribute("fontsize", FontSize.ToString());
            Ele.SetAttribute("style", ((int)Style).ToString());
            // Lower-casing the enum name yields the same "mobile" and "company" strings the
            // constructor matches.
            Ele.SetAttribute("texttype", TextType.ToString().ToLower());
        }

        public override void Serialization(System.Xml.XmlTextWriter xtw)
        {
            // The item element must be opened before base.Serialization, which writes its
            // attributes onto it; each subclass below keeps this order.
            xtw.WriteStartElement("item");
            base.Serialization(xtw);
            xtw.WriteAttributeString("color", Color);
            xtw.WriteAttributeString("font", Font);
            xtw.WriteAttributeString("text", Text);
            xtw.WriteAttributeString("fontsize", FontSize.ToString());
            xtw.WriteAttributeString("style", ((int)Style).ToString());
            xtw.WriteAttributeString("texttype", TextType.ToString().ToLower());
            xtw.WriteEndElement();
        }
    }

    /// <summary>
    /// This is the shared base for items with an explicit size. Its Serialization writes only
    /// attributes, so subclasses open and close the item element around it.
    /// </summary>
    public abstract class WaterAreaItem : WaterItem
    {
        public WaterAreaItem(XmlElement ele)
            : base(ele)
        {
            // Missing or unparsable sizes become 0.
            int.TryParse(ele.GetAttribute("width"), out Width);
            int.TryParse(ele.GetAttribute("height"), out Height);
        }

        public int Width;
        public int Height;

        public override void Save()
        {
            base.Save();
            Ele.SetAttribute("width", Width.ToString());
            Ele.SetAttribute("height", Height.ToString());
        }

        public override void Serialization(System.Xml.XmlTextWriter xtw)
        {
            base.Serialization(xtw);
            xtw.WriteAttributeString("width", Width.ToString());
            xtw.WriteAttributeString("height", Height.ToString());
        }
    }

    public class WaterImageItem : WaterAreaItem
    {
        public WaterImageItem(XmlElement ele)
            : base(ele)
        {
            Src = ele.GetAttribute("src");
            Type = WaterItemType.Image;
        }

        public string Src;

        /// <summary>
        /// Each get loads a new Image, or returns null when Src is empty or the file is not found.
        /// A Src containing a colon, such as a drive-letter path, is used as is; any other value is
        /// taken as a file name inside the image folder.
        /// </summary>
        public Image CurImage
        {
            get
            {
                Image image = null;
                if (!string.IsNullOrEmpty(Src))
                {
                    if (Src.Contains(":"))
                    {
                        if (File.Exists(Src))
                        {
                            image = ImageDeal.GetImageFromFile(Src);
                        }
                    }
                    else
                    {
                        string fullpath = Path.Combine(WaterSetting.Instance.WaterImagePath, Src);
                        if (File.Exists(fullpath))
                        {
                            image = ImageDeal.GetImageFromFile(fullpath);
                        }
                    }
                }
                return image;
            }
        }

        /// <summary>
        /// Image items keep their stored size whatever the target size.
        /// </summary>
        public override int GetRedictHeight(Size size)
        {
            return Height;
        }

        public override int GetRedictWidth(Size size)
        {
            return Width;
        }

        /// <summary>
        /// Save normalises Src to a file name inside the image folder. An existing absolute file is
        /// copied there under a fresh 32-hex-digit GUID name that keeps its extension, so
        /// C:\pics\logo.png becomes &lt;guid&gt;.png, and the folder is created if needed. A plain
        /// name is kept only if that file exists in the folder. Any other Src is cleared before
        /// being written.
        /// </summary>
        public override void Save()
        {
            base.Save();
            bool exists = false;
            if (!string.IsNullOrEmpty(Src))
            {
                if (Src.Contains(":"))
                {
                    if (File.Exists(Src))
                    {
                        string filename = Guid.NewGuid().ToString("N") + Path.GetExtension(Src);
                        string newfile = Path.Combine(WaterSetting.Instance.WaterImagePath, filename);
                        if (!Directory.Exists(WaterSetting.Instance.WaterImagePath))
                        {
                            Directory.CreateDirectory(WaterSetting.Instance.WaterImagePath);
                        }
                        File.Copy(Src, newfile, true);
                        // Src is switched to the copy, so later loads, saves and Serialization
                        // read from the folder and do not copy again.
                        Src = filename;
                        exists = true;
                    }
                }
                else
                {
                    exists = File.Exists(Path.Combine(WaterSetting.Instance.WaterImagePath, Src));
                }
            }
            if (!exists)
            {
                Src = string.Empty;
            }
            Ele.SetAttribute("src", Src);
        }

        public override void Serialization(System.Xml.XmlTextWriter xtw)
        {
            xtw.WriteStartElement("item");
            base.Serialization(xtw);
            xtw.WriteAttributeString("src", Src);
            // The il attribute carries the byte count and must be written before WriteBinHex,
            // because content closes the attribute list. BinHex uses two characters per byte, so a
            // 1000-byte file adds 2000 characters.
            if (!string.IsNullOrEmpty(Src))
            {
                // Path.Combine returns Src unchanged when it is already rooted, so an unsaved
                // absolute Src still reads its own file.
                byte[] stream = File.ReadAllBytes(Path.Combine(WaterSetting.Instance.WaterImagePath, Src));
                xtw.WriteAttributeString("il", stream.Length.ToString());
                xtw.WriteBinHex(stream, 0, stream.Length);
            }
            else
            {
                xtw.WriteAttributeString("il", "0");
            }
            xtw.WriteEndElement();
        }
    }

    /// <summary>
    /// This background area may dock to one edge of the target. Docking overrides the stored size
    /// across that edge and the stored position.
    /// </summary>
    public class WaterBackgroundItem : WaterAreaItem
    {
        public WaterBackgroundItem(XmlElement ele)
            : base(ele)
        {
            Type = WaterItemType.Background;
            Color = ele.GetAttribute("color");
            // An empty or unknown dock keeps the default DockStyle.None, so the item uses its
            // stored Left, Top, Width and Height.
            string dock = ele.GetAttribute("dock");
            switch (dock)
            {
                case "top":
                    Dock = DockStyle.Top;
                    break;
                case "left":
                    Dock = DockStyle.Left;
                    break;
                case "right":
                    Dock = DockStyle.Right;
                    break;
                case "bottom":
                    Dock = DockStyle.Bottom;
                    break;
                default:
                    break;
            }
        }

        public DockStyle Dock;
        public string Color;

        public Color BackColor
        {
            get
            {
                return GetColor(Color);
            }
        }

        /// <summary>
        /// Top and Bottom docks stretch across the full target width; every other dock uses Width.
        /// </summary>
        public override int GetRedictWidth(Size size)
        {
            if (Dock == DockStyle.Top || Dock == DockStyle.Bottom)
            {
                return size.Width;
            }
            else
            {
                return Width;
            }
        }

        /// <summary>
        /// Left and Right docks span the full target height; every other dock uses Height.
        /// </summary>
        public override int GetRedictHeight(Size size)
        {
            if (Dock == DockStyle.Left || Dock == DockStyle.Right)
            {
                return size.Height;
            }
            else
            {
                return Height;
            }
        }

        /// <summary>
        /// A Right dock aligns the right edge, so an 800-wide target with Width 100 gives 700. None
        /// and any other value fall back to the stored Left.
        /// </summary>
        public override int GetRedictLeft(Size size)
        {
            if (Dock == DockStyle.Top || Dock == DockStyle.Left || Dock == DockStyle.Bottom)
            {
                return 0;
            }
            else if (Dock == DockStyle.Right)
            {
                return size.Width - Width;
            }
            return Left;
        }

        /// <summary>
        /// A Bottom dock aligns the bottom edge, so a 600-high target with Height 50 gives 550.
        /// </summary>
        public override int GetRedictTop(Size size)
        {
            if (Dock == DockStyle.Top || Dock == DockStyle.Left || Dock == DockStyle.Right)
            {
                return 0;
            }
            else if (Dock == DockStyle.Bottom)
            {
                return size.Height - Height;
            }
            return Top;
        }

        public override void Save()
        {
            base.Save();
            // None is saved as "none", which the constructor's switch maps back to None.
            Ele.SetAttribute("dock", Dock.ToString().ToLower());
            Ele.SetAttribute("color", Color);
        }

        public override void Serialization(System.Xml.XmlTextWriter xtw)
        {
            xtw.WriteStartElement("item");
            base.Serialization(xtw);
            xtw.WriteAttributeString("dock", Dock.ToString().ToLower());
            xtw.WriteAttributeString("color", Color);
            xtw.WriteEndElement();
        }
    }
}
