using System.Drawing;

namespace HouseClient
{
    /// <summary>
    /// 网站登陆后台输入验证码事件
    /// </summary>
    internal delegate void SiteInputImageCodeHandler(InputImageCodeArgs args);

    /// <summary>
    /// 验证码图片在窗体中发生变化了
    /// </summary>
    internal delegate void ImageCodeChangedHandler(Image img);
}
