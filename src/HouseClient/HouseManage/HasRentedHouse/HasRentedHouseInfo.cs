using System;

namespace HouseClient.HouseManage.HasRentedHouse
{
    /// <summary>
    /// 一套已出租房源的租约：租客、租金、租期、收租周期和下次收租日
    /// </summary>
    public class HasRentedHouseInfo
    {
        public int Id;
        /// <summary>房源的 DbId</summary>
        public int HouseId;
        public string Title;
        public string Tenant;
        public string TenantTel;
        /// <summary>月租金（元）</summary>
        public float Rent;
        public DateTime StartDate;
        /// <summary>租期到期日</summary>
        public DateTime EndDate;
        /// <summary>几个月收一次租</summary>
        public int PayMonths = 1;
        public DateTime NextChargeDate;
        public string Remark;
    }
}
