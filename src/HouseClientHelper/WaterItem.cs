/*
 * Base for one watermark entry read from an XML element. The constructor keeps the element and
 * reads its position, and subclasses add their own fields and sizes. Save writes the values back
 * into that same element, while Serialization writes them to a separate writer.
 */
using System;
using System.Drawing;
using System.Xml;

namespace HouseClientHelper
{
    /// <summary>
    /// 水印设置里的一项（water.xml 的一个 item 元素）：类型与位置；文字、图片、色带各自派生
    /// </summary>
    public abstract class WaterItem
    {
        public WaterItem(XmlElement ele)
        {
            Ele = ele;
            // A missing or non-numeric left or top attribute leaves the position at 0.
            int.TryParse(ele.GetAttribute("left"), out Left);
            int.TryParse(ele.GetAttribute("top"), out Top);
        }

        /// <summary>所读的元素，Save 写回它</summary>
        public XmlElement Ele;

        public WaterItemType Type;

        public int Left;
        public int Top;

        /// <summary>
        /// Subclasses give the drawn width and height for a target image of the given size.
        /// </summary>
        public abstract int GetRedictWidth(Size size);

        public abstract int GetRedictHeight(Size size);

        /// <summary>在 size 大小的图片上的左边位置</summary>
        public virtual int GetRedictLeft(Size size)
        {
            return Left;
        }

        /// <summary>在 size 大小的图片上的上边位置</summary>
        public virtual int GetRedictTop(Size size)
        {
            return Top;
        }

        public virtual void Save()
        {
            // The type is written in lower case, matching the "text", "image" and "background"
            // values that WaterSetting switches on.
            Ele.SetAttribute("type", Type.ToString().ToLower());
            Ele.SetAttribute("left", Left.ToString());
            Ele.SetAttribute("top", Top.ToString());
        }

        /// <summary>
        /// Writes the same three attributes as Save, but to an open writer, so the caller must
        /// start and end the element around this call.
        /// </summary>
        public virtual void Serialization(XmlTextWriter xtw)
        {
            xtw.WriteAttributeString("type", Type.ToString().ToLower());
            xtw.WriteAttributeString("left", Left.ToString());
            xtw.WriteAttributeString("top", Top.ToString());
        }

        /// <summary>
        /// "#RRGGBB"、颜色名或 ARGB 整数；空或认不出时为黑色
        /// </summary>
        protected Color GetColor(string color)
        {
            if (string.IsNullOrEmpty(color))
            {
                return Color.Black;
            }
            int argb;
            // A plain integer is taken as packed ARGB, so "-16777216" is opaque black.
            if (int.TryParse(color, out argb))
            {
                return Color.FromArgb(argb);
            }
            try
            {
                // Otherwise the text is read as an HTML-style value such as "#FF0000" or a known
                // color name; text that cannot be parsed falls back to black.
                return ColorTranslator.FromHtml(color);
            }
            catch (Exception)
            {
                return Color.Black;
            }
        }
    }
}
