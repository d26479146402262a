/*
 * Carries one row of the captcha-entry list: the account, the poster waiting for the code, the
 * image, the typed code and a status text.
 */
using System.Drawing;

namespace HouseClient
{
    /// <summary>
    /// 网站账号登录时要输入的验证码：哪个账号、验证码图片、用户输入的验证码和当前状态（列表中一行）
    /// </summary>
    public class SiteUserInfoStatusObject
    {
        public SiteUserInfo SiteUser;

        /// <summary>要求输入验证码的发布对象（验证码交给它的 InputImageCodeCallback）</summary>
        public IHousePost HousePost;

        /// <summary>验证码图片</summary>
        public Image CodeImage;

        /// <summary>用户输入的验证码</summary>
        public string Code;

        /// <summary>状态文字</summary>
        public string Status;
    }
}
