/*
 * Reads files embedded in this assembly by name, all stored under the "HouseResource." prefix.
 * Open builds the full resource name and returns a stream, and GetImage, GetXmlDocument and the
 * Icon property each turn that stream into an object and close the stream before returning.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;

namespace HouseClientHelper
{
    /// <summary>
    /// 程序内嵌资源（src/HouseResource 下的图片、图标、Toolbar.xml、Menu.xml），
    /// 资源名为 "HouseResource." 加调用方给的名字，如 "Images.Back.png"。
    /// </summary>
    public class ResourceManager
    {
        private const string Prefix = "HouseResource.";

        private static Stream Open(string name)
        {
            // Null or empty names get null instead of a lookup of the bare prefix.
            if (string.IsNullOrEmpty(name)) return null;
            // For example "Images.Back.png" becomes "HouseResource.Images.Back.png"; an unknown
            // name yields a null stream.
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(Prefix + name);
        }

        /// <summary>
        /// 按名字取图片，没有该资源时为 null。
        /// </summary>
        public static Image GetImage(string name)
        {
            using (Stream s = Open(name))
            {
                if (s == null) return null;
                // Bitmap 要求流在其生存期内保持打开，先复制一份。
                using (var image = Image.FromStream(s))
                {
                    // The new Bitmap copies the pixels, so it stays usable after both the decoded
                    // image and the stream are disposed.
                    return new Bitmap(image);
                }
            }
        }

        /// <summary>
        /// 按名字取 XML 文档，没有该资源时为 null。
        /// </summary>
        public static XmlDocument GetXmlDocument(string name)
        {
            using (Stream s = Open(name))
            {
                if (s == null) return null;
                var doc = new XmlDocument();
                // The whole document is read here, so the stream can be closed as soon as this
                // method returns.
                doc.Load(s);
                return doc;
            }
        }

        /// <summary>
        /// 程序图标
        /// </summary>
        public static Icon Icon
        {
            get
            {
                using (Stream s = Open("House.ico"))
                {
                    // The icon is built while the stream is open; each read of the property opens
                    // the resource again and returns a new Icon.
                    return new Icon(s);
                }
            }
        }
    }
}
