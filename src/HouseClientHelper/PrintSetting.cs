using System.Collections.Generic;
using System.Drawing;

namespace HouseClientHelper
{
    /// <summary>
    /// 海报打印设置（PrintHelper.Draw 按它画图）
    /// </summary>
    public class PrintSetting
    {
        /// <summary>版式</summary>
        public PrintStyle Style;

        /// <summary>是否横版</summary>
        public bool IsHorizontal;

        /// <summary>主标题</summary>
        public string Title;

        /// <summary>副标题（价格一栏）</summary>
        public string SubTitle;

        /// <summary>类型（出售/出租，画在圆形徽标里）</summary>
        public string Type;

        /// <summary>Logo 图片，可为空</summary>
        public Image LogoImage;

        /// <summary>Logo 旁的文字</summary>
        public string LogoTitle;

        /// <summary>主色</summary>
        public Color MainColor = Color.FromArgb(0, 102, 204);

        /// <summary>经纪人姓名</summary>
        public string DispalyName;

        /// <summary>经纪人手机</summary>
        public string MobileNo;

        /// <summary>微信号</summary>
        public string Weixin;

        /// <summary>房源图片（本地路径）</summary>
        public List<string> Images = new List<string>();

        /// <summary>房源信息：名称 - 值，按加入顺序画出</summary>
        public Dictionary<string, string> Values = new Dictionary<string, string>();
    }
}
