/*
 * Lets the UI fetch a fresh captcha image, either directly or by callback, and submit the code the
 * user typed.
 */
using System;
using System.Drawing;

namespace HouseClient
{
    /// <summary>
    /// 验证码交互：界面取新图、提交用户输入的验证码。
    /// </summary>
    public interface IHousePost
    {
        Image ReGetImageCode();

        void ReGetImageCode(Action<Image> callback);

        void InputImageCodeCallback(string imageCode, Action<bool, string> callback);
    }
}
