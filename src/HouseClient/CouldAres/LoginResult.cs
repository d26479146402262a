using System;
using System.Collections.Generic;
using HouseCommon;
using ProtoBuf;

namespace HouseClient.CouldAres
{
    /// <summary>
    /// 登录应答：Code 200 成功（其余为失败，Message 为原因）；用户资料、会员期限、服务器时间和公告
    /// </summary>
    [ProtoContract]
    public class LoginResult
    {
        [ProtoMember(1)]
        public int Code;

        [ProtoMember(2)]
        public string Message;

        [ProtoMember(3)]
        public int UserId;

        [ProtoMember(4)]
        public int ServerId;

        [ProtoMember(5)]
        public string DisplayName;

        [ProtoMember(6)]
        public string City;

        [ProtoMember(7)]
        public string CityArea;

        [ProtoMember(8)]
        public string MobileNO;

        [ProtoMember(9)]
        public string Telephone;

        [ProtoMember(10)]
        public string OICQ;

        [ProtoMember(11)]
        public string CompanyName;

        [ProtoMember(12)]
        public string StoreName;

        [ProtoMember(13)]
        public DateTime RegisterTime;

        [ProtoMember(14)]
        public int VipUserExpires;

        [ProtoMember(15)]
        public HouseSaveMode SaveModel;

        /// <summary>
        /// 会员期限单位（"m" 月，其他为天）和数量，从 RegisterTime 算起
        /// </summary>
        [ProtoMember(16)]
        public string Et;

        [ProtoMember(17)]
        public int En;

        [ProtoMember(18)]
        public DateTime SrvDateTime;

        [ProtoMember(19)]
        public bool HasAgentInUserArea;

        /// <summary>
        /// 系统公告（跑马灯）
        /// </summary>
        [ProtoMember(20)]
        public List<string> SystemNotify = new List<string>();

        /// <summary>
        /// 升级通知 "版本,时间"（MainForm.NotifyCode）
        /// </summary>
        [ProtoMember(21)]
        public string NotifyCode;

        /// <summary>
        /// 别人共享给本用户的房源提示，没有时为空
        /// </summary>
        [ProtoMember(22)]
        public string ShareInfo;
    }
}
