using System;
using Partner.Common;

namespace HouseClient.CouldAres
{
    /// <summary>
    /// 登录：服务器 /Handler/Login.ashx 的客户端（供登录窗体使用）
    /// </summary>
    public static class LoginHelper
    {
        /// <summary>
        /// 登录；成功（Code 200）时设置 HouseGlobal 的当前用户、服务器时间和会员期限，并清掉上个用户的网站缓存。
        /// 连不上服务器时抛出 WebException。
        /// </summary>
        public static LoginResult Login(string userName, string password)
        {
            LoginArgs args = new LoginArgs();
            args.UserName = userName;
            args.Password = password;
            string url = StringResource.ServerHost + "/Handler/Login.ashx";
            LoginResult r = ProtobufHttpHelper.Post<LoginArgs, LoginResult>(url, args);
            if (r != null && r.Code == 200)
            {
                HouseUser user = new HouseUser();
                user.UserId = r.UserId;
                user.ServerId = r.ServerId;
                user.UserName = userName;
                user.Password = password;
                user.DisplayName = r.DisplayName;
                user.City = r.City;
                user.CityArea = r.CityArea;
                user.MobileNO = r.MobileNO;
                user.Telephone = r.Telephone;
                user.OICQ = r.OICQ;
                user.CompanyName = r.CompanyName;
                user.StoreName = r.StoreName;
                user.RegisterTime = r.RegisterTime;
                user.VipUserExpires = r.VipUserExpires;
                user.SaveModel = r.SaveModel;
                HouseGlobal.CurrentUser = user;
                HouseGlobal.SrvDateTime = r.SrvDateTime;
                HouseGlobal.Et = r.Et;
                HouseGlobal.En = r.En;
                HouseGlobal.HasAgentInUserArea = r.HasAgentInUserArea;
                PostWebSiteManager.Instance.ClearCachePostList();
            }
            return r;
        }
    }
}
