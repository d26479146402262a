namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 个人房源共用的值。
    /// </summary>
    public static class PerHouseGlobal
    {
        /// <summary>当前用户的城市；未登录时为空串</summary>
        public static string City
        {
            // Returns an empty string rather than null when there is no logged-in user or the user
            // has no city.
            get { return HouseGlobal.CurrentUser == null ? string.Empty : (HouseGlobal.CurrentUser.City ?? string.Empty); }
        }
    }
}
