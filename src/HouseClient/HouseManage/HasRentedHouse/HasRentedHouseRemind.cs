namespace HouseClient.HouseManage.HasRentedHouse
{
    /// <summary>
    /// 已出租房源的提醒通知
    /// </summary>
    public delegate void HasRentedHouseRemindHandler(HasRentedHouseRemind remind);

    /// <summary>
    /// 已出租房源的提醒：要收租的、快到租期的套数
    /// </summary>
    public class HasRentedHouseRemind
    {
        /// <summary>要收租的套数</summary>
        public int ChargeCount { get; set; }

        /// <summary>快到（或已到）租期的套数</summary>
        public int MaturityCount { get; set; }
    }
}
