using System;
using System.Collections.Generic;
using HouseClient.HouseManage.HasRentedHouse;
using HouseClient.HouseManage.RentedHouse;
using HouseClient.Tests.Globals;
using Xunit;

namespace HouseClient.Tests.MainDialogs
{
    /// <summary>
    /// Rented houses: the lease kept per listing, and the charge and maturity reminders.
    /// </summary>
    [Collection("HouseGlobal")]
    public class RentedHouseTests : IDisposable
    {
        readonly UserScope _user = new UserScope();
        static readonly DateTime Today = new DateTime(2026, 3, 2);

        public RentedHouseTests()
        {
            DbHelper.Initial();
        }

        public void Dispose()
        {
            _user.Dispose();
        }

        static HasRentedHouseInfo Lease(int houseId, int endInDays, int chargeInDays)
        {
            HasRentedHouseInfo info = new HasRentedHouseInfo
            {
                HouseId = houseId, Title = "翠苑两室", Tenant = "李女士", Rent = 3000, PayMonths = 3,
                StartDate = Today.AddMonths(-6), EndDate = Today.AddDays(endInDays), NextChargeDate = Today.AddDays(chargeInDays)
            };
            DataAccess.Save(info);
            return info;
        }

        // Charge is due within 3 days of the next charge date while the lease runs; maturity within 15 days of
        // the end date, or after it.
        [Theory]
        [InlineData(100, 3, true, false)]
        [InlineData(100, 4, false, false)]
        [InlineData(100, -10, true, false)]
        [InlineData(15, 40, false, true)]
        [InlineData(16, 40, false, false)]
        [InlineData(-1, -1, false, true)]
        public void ChargeAndMaturityReminders(int endInDays, int chargeInDays, bool charge, bool maturity)
        {
            Lease(1, endInDays, chargeInDays);

            HasRentedHouseRemind remind = DataAccess.GetRemind(Today);

            Assert.Equal(charge ? 1 : 0, remind.ChargeCount);
            Assert.Equal(maturity ? 1 : 0, remind.MaturityCount);
        }

        // Recording a charge moves the next charge date on by the pay cycle; one lease per listing, which
        // setting the listing to 暂不租 deletes.
        [Fact]
        public void LeaseIsKeptPerListing()
        {
            HasRentedHouseInfo info = Lease(7, 200, 1);
            DataAccess.Charged(info.Id);
            Assert.Equal(Today.AddDays(1).AddMonths(3), DataAccess.GetByHouseId(7).NextChargeDate);
            Assert.Equal(0, DataAccess.GetRemind(Today).ChargeCount);

            Lease(7, 300, 30);
            Assert.Single(DataAccess.GetList());

            DataAccess.DeleteRentHouseInfo(7);
            Assert.Empty(DataAccess.GetList());
        }

        // The daily reminder: once a day, only while reminders are on, with the counts in its text.
        [Fact]
        public void RemindsOnceADayWhileEnabled()
        {
            List<string> texts = new List<string>();
            TimeSpan interval = RentedHouseManager.CheckInterval;
            RentedHouseManager.CheckInterval = System.Threading.Timeout.InfiniteTimeSpan;   // checked by hand below
            RentedHouseManager.Init((text, url) => texts.Add(text));
            Lease(1, 10, 2);
            Lease(2, 100, 50);

            Assert.True(RentedHouseManager.Check(Today.AddHours(9)));
            Assert.False(RentedHouseManager.Check(Today.AddHours(10)));
            DataAccess.SetEnableNotify(false);
            Assert.False(RentedHouseManager.Check(Today.AddDays(1)));
            DataAccess.SetEnableNotify(true);
            Assert.True(RentedHouseManager.Check(Today.AddDays(1)));

            Assert.Equal(2, texts.Count);
            Assert.Equal("您有1条出租的房源需要收租了，您有1条出租房源快到租期了", texts[0]);
            RentedHouseManager.Init(null);
            RentedHouseManager.CheckInterval = interval;
        }
    }
}
