using System;
using System.Drawing;

namespace DiskCommon
{
    /// <summary>
    /// 云输入参数
    /// </summary>
    public class CloudUserInputArgs
    {
        /// <summary>
        /// Opaque caller data. Img is the image shown; Callback takes the typed text plus a result
        /// handler.
        /// </summary>
        public object Tag = null;
        /// <summary>
        /// 验证码图片
        /// </summary>
        public Image Img = null;
        /// <summary>
        /// 处理结果
        /// </summary>
        public HouseClient.Action<string, HouseClient.Action<bool, string>> Callback = null;
    }
}
