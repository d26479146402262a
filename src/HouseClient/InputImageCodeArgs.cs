using System;
using System.Drawing;

namespace HouseClient
{
    /// <summary>
    /// 站点要求输入验证码时交给界面的参数：发布对象、验证码图片、提示。
    /// </summary>
    public class InputImageCodeArgs : EventArgs
    {
        public InputImageCodeArgs(IHousePost post, Image img, string hint)
        {
            HousePost = post;
            Img = img;
            Hint = hint;
        }

        public IHousePost HousePost { get; private set; }

        public Image Img { get; private set; }

        public string Hint { get; private set; }
    }

    /// <summary>
    /// 请求用户输入验证码。
    /// </summary>
    public delegate void InputImageCode(InputImageCodeArgs args);

    /// <summary>
    /// 验证码提交结果：true 关闭输入框，false 带消息重试。
    /// </summary>
    public delegate void InputImageCodeCallbackHandler(bool result, string msg);

    /// <summary>代理设置的取值回调（导入窗体与发布对象共用）。</summary>
    public delegate string GetProxyUrl();

    public delegate bool GetCurrentProxy();

    public delegate string GetCurrentProxyDocument();
}
