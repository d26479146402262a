/*
 * Supplies the program's 32×32 icon from the shared resource manager.
 */
using System.Drawing;

namespace HouseResource.House
{
    /// <summary>
    /// 程序图标
    /// </summary>
    public static class House
    {
        /// <summary>
        /// 32×32 的程序图标
        /// </summary>
        public static Icon House_32x32
        {
            get { return HouseClientHelper.ResourceManager.Icon; }
        }
    }
}
