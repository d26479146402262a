/*
 * Holds the values that describe a listing operation on a site. HousePostStatus is an immutable
 * result whose null strings become empty. Two enums name the stage a posting object is in and the
 * action a queued task performs.
 */
namespace HouseClient
{
    /// <summary>
    /// 一条房源在站点上的处理结果：成功与否、房源地址（或消息）、站点房源编号。
    /// </summary>
    public class HousePostStatus
    {
        public HousePostStatus(bool isSuccess, string url)
            : this(isSuccess, url, string.Empty)
        {
        }

        public HousePostStatus(bool isSuccess, string url, string refId)
        {
            IsSuccess = isSuccess;
            // A null Url or RefId is stored as an empty string, so callers can test Length or
            // compare without null checks.
            Url = url ?? string.Empty;
            RefId = refId ?? string.Empty;
        }

        public bool IsSuccess { get; private set; }

        public string Url { get; private set; }

        public string RefId { get; private set; }

        public static HousePostStatus Create(bool isSuccess, string url)
        {
            return new HousePostStatus(isSuccess, url);
        }

        public static HousePostStatus Create(bool isSuccess, string url, string refId)
        {
            return new HousePostStatus(isSuccess, url, refId);
        }
    }

    /// <summary>
    /// 发布对象当前所处的阶段。
    /// </summary>
    public enum HousePostContinueType
    {
        TypeLogin,
        TypePost,
        TypeRefresh,
        TypeDelete
    }

    /// <summary>
    /// 队列中的操作。数值写入 laster.dml，不可改动。
    /// </summary>
    public enum PostAction
    {
        None = 0,
        Normal = 1,
        /// <summary>
        /// Post is an alias with the same value as Normal (1), and DeleteSiteHouse is an alias of
        /// Delete (3). Code that switches on these values sees only one case for each pair.
        /// </summary>
        Post = Normal,
        Refresh = 2,
        Delete = 3,
        DeleteSiteHouse = Delete
    }
}
