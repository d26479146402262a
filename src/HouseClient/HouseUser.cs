using System;
using HouseCommon;

namespace HouseClient
{
    /// <summary>
    /// 当前登录的用户（登录时由服务器返回）
    /// </summary>
    public class HouseUser
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public int UserId;

        /// <summary>
        /// 服务器端Id（大于0表示服务器上有此用户的数据）
        /// </summary>
        public int ServerId;

        /// <summary>
        /// 登录名
        /// </summary>
        public string UserName;

        /// <summary>
        /// 密码
        /// </summary>
        public string Password;

        /// <summary>
        /// 显示名称
        /// </summary>
        public string DisplayName;

        /// <summary>
        /// 城市
        /// </summary>
        public string City;

        /// <summary>
        /// 区域
        /// </summary>
        public string CityArea;

        /// <summary>
        /// 手机号码
        /// </summary>
        public string MobileNO;

        /// <summary>
        /// 电话
        /// </summary>
        public string Telephone;

        /// <summary>
        /// QQ
        /// </summary>
        public string OICQ;

        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName;

        /// <summary>
        /// 门店名称
        /// </summary>
        public string StoreName;

        /// <summary>
        /// 注册时间（会员期限从此算起）
        /// </summary>
        public DateTime RegisterTime;

        /// <summary>
        /// VIP有效天数（0表示不是VIP）
        /// </summary>
        public int VipUserExpires;

        /// <summary>
        /// 房源保存方式
        /// </summary>
        public HouseSaveMode SaveModel;
    }
}
