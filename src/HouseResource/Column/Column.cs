/*
 * Supplies the 16×16 column-settings image, looked up by resource name each time it is read.
 */
using System.Drawing;

namespace HouseResource.Column
{
    /// <summary>
    /// 列设置按钮的图标
    /// </summary>
    public static class Column
    {
        /// <summary>
        /// 16×16 的列图标
        /// </summary>
        public static Image Column_16x16
        {
            get { return HouseClientHelper.ResourceManager.GetImage("Images.Column_16x16.png"); }
        }
    }
}
