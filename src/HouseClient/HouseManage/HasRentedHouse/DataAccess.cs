using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using HouseCommon;

namespace HouseClient.HouseManage.HasRentedHouse
{
    /// <summary>
    /// 已出租房源的租约，存于用户的本地库（表 [HasRentedHouse]，每套房源一条）；提醒开关存于用户目录。
    /// </summary>
    public static class DataAccess
    {
        /// <summary>下次收租日前几天开始提醒收租</summary>
        public static int ChargeRemindDays = 3;

        /// <summary>到期日前几天开始提醒租期</summary>
        public static int MaturityRemindDays = 15;

        private const string NotifyOffFile = "HasRentedHouseNotify.off";

        private static readonly object _lock = new object();
        private static string _initedPath;

        private static void Init()
        {
            lock (_lock)
            {
                if (_initedPath == DbHelper.DbPath)
                {
                    return;
                }
                DbHelper.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS [HasRentedHouse] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [HouseId] INTEGER NOT NULL, " +
                    "[Title] TEXT, [Tenant] TEXT, [TenantTel] TEXT, [Rent] REAL NOT NULL DEFAULT 0, [StartDate] DATETIME, [EndDate] DATETIME, " +
                    "[PayMonths] INTEGER NOT NULL DEFAULT 1, [NextChargeDate] DATETIME, [Remark] TEXT)");
                _initedPath = DbHelper.DbPath;
            }
        }

        /// <summary>
        /// 全部租约，按到期日
        /// </summary>
        public static List<HasRentedHouseInfo> GetList()
        {
            return Query("ORDER BY [EndDate]");
        }

        /// <summary>
        /// 某套房源的租约；没有时为 null
        /// </summary>
        public static HasRentedHouseInfo GetByHouseId(int houseId)
        {
            List<HasRentedHouseInfo> list = Query("WHERE [HouseId]=@p0", houseId);
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// 按编号取租约；没有时为 null
        /// </summary>
        public static HasRentedHouseInfo Get(int id)
        {
            List<HasRentedHouseInfo> list = Query("WHERE [Id]=@p0", id);
            return list.Count > 0 ? list[0] : null;
        }

        private static List<HasRentedHouseInfo> Query(string condition, params object[] values)
        {
            Init();
            List<HasRentedHouseInfo> list = new List<HasRentedHouseInfo>();
            DataSet set = DbHelper.ExecuteQueryDataSet("SELECT [Id],[HouseId],[Title],[Tenant],[TenantTel],[Rent],[StartDate],[EndDate],[PayMonths],[NextChargeDate],[Remark] FROM [HasRentedHouse] " + condition, values);
            foreach (DataRow row in set.Tables[0].Rows)
            {
                HasRentedHouseInfo info = new HasRentedHouseInfo();
                info.Id = Convert.ToInt32(row["Id"]);
                info.HouseId = Convert.ToInt32(row["HouseId"]);
                info.Title = row["Title"] as string;
                info.Tenant = row["Tenant"] as string;
                info.TenantTel = row["TenantTel"] as string;
                info.Rent = Convert.ToSingle(row["Rent"]);
                info.StartDate = Convert.ToDateTime(row["StartDate"]);
                info.EndDate = Convert.ToDateTime(row["EndDate"]);
                info.PayMonths = Convert.ToInt32(row["PayMonths"]);
                info.NextChargeDate = Convert.ToDateTime(row["NextChargeDate"]);
                info.Remark = row["Remark"] as string;
                list.Add(info);
            }
            return list;
        }

        /// <summary>
        /// 保存租约：一套房源只有一条，已有的改写（回填 Id）
        /// </summary>
        public static void Save(HasRentedHouseInfo info)
        {
            Init();
            HasRentedHouseInfo old = info.Id > 0 ? Get(info.Id) : GetByHouseId(info.HouseId);
            if (old == null)
            {
                info.Id = DbHelper.ExecuteInsert("INSERT INTO [HasRentedHouse] ([HouseId],[Title],[Tenant],[TenantTel],[Rent],[StartDate],[EndDate],[PayMonths],[NextChargeDate],[Remark]) " +
                    "VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9)",
                    info.HouseId, info.Title, info.Tenant, info.TenantTel, info.Rent, info.StartDate.Date, info.EndDate.Date, info.PayMonths, info.NextChargeDate.Date, info.Remark);
            }
            else
            {
                info.Id = old.Id;
                DbHelper.ExecuteNonQuery("UPDATE [HasRentedHouse] SET [HouseId]=@p1,[Title]=@p2,[Tenant]=@p3,[TenantTel]=@p4,[Rent]=@p5,[StartDate]=@p6,[EndDate]=@p7," +
                    "[PayMonths]=@p8,[NextChargeDate]=@p9,[Remark]=@p10 WHERE [Id]=@p0",
                    info.Id, info.HouseId, info.Title, info.Tenant, info.TenantTel, info.Rent, info.StartDate.Date, info.EndDate.Date, info.PayMonths, info.NextChargeDate.Date, info.Remark);
            }
        }

        /// <summary>
        /// 记下收了一期租：下次收租日推后一个收租周期
        /// </summary>
        public static void Charged(int id)
        {
            HasRentedHouseInfo info = Get(id);
            if (info != null)
            {
                info.NextChargeDate = info.NextChargeDate.AddMonths(Math.Max(1, info.PayMonths));
                Save(info);
            }
        }

        /// <summary>
        /// 删除某套房源的租约（房源改为“暂不租”时）
        /// </summary>
        public static void DeleteRentHouseInfo(int houseId)
        {
            Init();
            DbHelper.ExecuteNonQuery("DELETE FROM [HasRentedHouse] WHERE [HouseId]=@p0", houseId);
        }

        /// <summary>
        /// 按编号删除租约
        /// </summary>
        public static void Delete(int id)
        {
            Init();
            DbHelper.ExecuteNonQuery("DELETE FROM [HasRentedHouse] WHERE [Id]=@p0", id);
        }

        /// <summary>
        /// 是否弹出已出租房源的提醒（默认开）
        /// </summary>
        public static bool IsEnableNotify()
        {
            return !File.Exists(Path.Combine(CityManager.UserPath, NotifyOffFile));
        }

        /// <summary>
        /// 打开或关闭已出租房源的提醒
        /// </summary>
        public static void SetEnableNotify(bool enable)
        {
            string file = Path.Combine(CityManager.UserPath, NotifyOffFile);
            if (enable)
            {
                File.Delete(file);
            }
            else
            {
                File.WriteAllText(file, string.Empty);
            }
        }

        /// <summary>
        /// 要收租的：租期未完且下次收租日在 ChargeRemindDays 天内（或已过）；
        /// 快到租期的：到期日在 MaturityRemindDays 天内（或已过）。
        /// </summary>
        public static bool IsChargeDue(HasRentedHouseInfo info, DateTime today)
        {
            return info.EndDate.Date >= today.Date && info.NextChargeDate.Date <= today.Date.AddDays(ChargeRemindDays);
        }

        /// <summary>
        /// 到期日在 MaturityRemindDays 天内（或已过）
        /// </summary>
        public static bool IsMaturityDue(HasRentedHouseInfo info, DateTime today)
        {
            return info.EndDate.Date <= today.Date.AddDays(MaturityRemindDays);
        }

        /// <summary>
        /// 今天的提醒：要收租的、快到租期的套数
        /// </summary>
        public static HasRentedHouseRemind GetRemind(DateTime today)
        {
            HasRentedHouseRemind remind = new HasRentedHouseRemind();
            foreach (HasRentedHouseInfo info in GetList())
            {
                if (IsChargeDue(info, today))
                {
                    remind.ChargeCount++;
                }
                if (IsMaturityDue(info, today))
                {
                    remind.MaturityCount++;
                }
            }
            return remind;
        }
    }
}
