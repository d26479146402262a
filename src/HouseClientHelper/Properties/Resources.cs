/*
 * Gives typed access to the assembly's compiled resources: one ResourceManager is created on first
 * use and reused, and each property looks up a named object through it.
 */
namespace HouseClientHelper.Properties
{
    /// <summary>
    /// HouseClientHelper 的强类型资源（Resources.resx）。
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created on first read and kept in the static field, so later lookups reuse the
                // same manager.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("HouseClientHelper.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// 图片“旋转”按钮的图标
        /// </summary>
        internal static System.Drawing.Bitmap rotate
        {
            // A missing entry gives null, which the cast passes through unchanged.
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("rotate"); }
        }
    }
}
