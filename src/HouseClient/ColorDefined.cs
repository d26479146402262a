using System.Drawing;

namespace HouseClient
{
    /// <summary>
    /// 界面共用的颜色
    /// </summary>
    public static class ColorDefined
    {
        /// <summary>
        /// 要突出显示的网站（如刚选中的）所在行的底色
        /// </summary>
        public static Color GetPostRightColor
        {
            get { return Color.FromArgb(226, 245, 226); }
        }
    }
}
