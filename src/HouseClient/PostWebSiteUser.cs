/*
 * Protobuf-serialized account the user holds on a posting site, shown by its user name in lists.
 */
using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 用户在某个发布网站上的账号（保存在服务器）
    /// </summary>
    [ProtoContract]
    public class PostWebSiteUser
    {
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public string UserName;

        [ProtoMember(3)]
        public string Password;

        /// <summary>
        /// 下拉框中显示账号名
        /// </summary>
        public override string ToString()
        {
            return UserName;
        }
    }
}
