/*
 * Stores and queries collected personal listings in the local [RemindHouseInfo] table through
 * DbHelper. Exists, Add and GetHouseInfoList each call Init first. Init creates the table through
 * HouseDbHelper, adds any extra columns the table lacks and indexes PageURL, once for each
 * database path. Add calls Exists so a URL already stored is skipped. It writes the spider key as
 * a pipe-joined string, which FromRow parses back with KeyFromString when GetHouseInfoList reads a
 * page of results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// 采集到的个人房源在本地库中的存取（表 [RemindHouseInfo]，由 HouseDbHelper 建立；这里补上价格、面积等列）。
    /// 同一网址只存一次。
    /// </summary>
    public static class DataAccess
    {
        /// <summary>HouseDbHelper 的表之外要的列：名称和类型。</summary>
        static readonly string[][] ExtraColumns = new string[][]
        {
            new[] { "Wymc", "TEXT" }, new[] { "CommName", "TEXT" }, new[] { "Price", "REAL NOT NULL DEFAULT 0" },
            new[] { "BuildArea", "REAL NOT NULL DEFAULT 0" }, new[] { "HouseType", "TEXT" }, new[] { "HouseFloor", "TEXT" },
            new[] { "FitmentType", "TEXT" },
        };

        /// <summary>
        /// _lock stops two threads from altering the table at once. _initedPath remembers which
        /// DbHelper.DbPath has been prepared, so opening a different database runs Init again.
        /// </summary>
        static readonly object _lock = new object();
        static string _initedPath;

        /// <summary>建表并补列（每个库一次）。DbHelper.Initial 之后调用。</summary>
        public static void Init()
        {
            lock (_lock)
            {
                if (_initedPath == DbHelper.DbPath)
                {
                    return;
                }
                HouseDbHelper.InitTalbe();
                List<string> columns = new List<string>();
                foreach (DataRow row in DbHelper.ExecuteQueryDataSet("PRAGMA table_info([RemindHouseInfo])").Tables[0].Rows)
                {
                    columns.Add(row["name"].ToString());
                }
                foreach (string[] c in ExtraColumns)
                {
                    if (!columns.Contains(c[0]))
                    {
                        DbHelper.ExecuteNonQuery("ALTER TABLE [RemindHouseInfo] ADD COLUMN [" + c[0] + "] " + c[1]);
                    }
                }
                // The PageURL index serves the lookup in Exists, which Add runs before every
                // insert.
                DbHelper.ExecuteNonQuery("CREATE INDEX IF NOT EXISTS [IX_RemindHouseInfo_PageURL] ON [RemindHouseInfo] ([PageURL])");
                // This is recorded only after every step succeeds, so a failure part-way makes the
                // next call try again.
                _initedPath = DbHelper.DbPath;
            }
        }

        /// <summary>这个网址的房源已在库中。</summary>
        public static bool Exists(string pageUrl)
        {
            Init();
            return Convert.ToInt32(DbHelper.ExecuteScalar("SELECT COUNT(*) FROM [RemindHouseInfo] WHERE [PageURL]=@p0", pageUrl)) > 0;
        }

        /// <summary>存入一条（网址已在库中时不存，返回 false）；存入后 info.HouseId 为库中编号。</summary>
        public static bool Add(RemindHouseInfo info)
        {
            Init();
            if (Exists(info.PageURL))
            {
                return false;
            }
            // A missing key is replaced by a blank SpiderKey so the SpiderType and ListpagerKey
            // columns still get values.
            SpiderKey key = info.ListpagerKey ?? new SpiderKey();
            info.CreateTime = HouseGlobal.SrvDateTime;
            // Arguments bind by position to @p0 through @p19 in the listed column order.
            // IsSimpleComplete is stored as 1 or 0.
            int id = DbHelper.ExecuteInsert(
                "INSERT INTO [RemindHouseInfo] ([SpiderType],[SpiderWebsite],[ListpagerKey],[HouseId],[Title],[PageURL],[Address]," +
                "[Contacter],[ContacterTelNO],[ContacterTelNOImgUrl],[PublishTime],[IsSimpleComplete],[CreateTime]," +
                "[Wymc],[CommName],[Price],[BuildArea],[HouseType],[HouseFloor],[FitmentType]) " +
                "VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16,@p17,@p18,@p19)",
                (int)key.SpiderType, info.SpiderWebsite == null ? null : info.SpiderWebsite.Key, KeyToString(key), info.HouseId,
                info.Title, info.PageURL, info.Address, info.Contacter, info.ContacterTelNO, info.ContacterTelNOImgUrl,
                info.PublishTime, info.IsSimpleComplete ? 1 : 0, info.CreateTime,
                info.Wymc, info.CommName, info.Price, info.BuildArea, info.HouseType, info.HouseFloor, info.FitmentType);
            // HouseId is overwritten with the number ExecuteInsert returned, the same value
            // FromRow later reads from [Id].
            info.HouseId = id.ToString();
            return true;
        }

        /// <summary>
        /// 按信息类型（及可选的完整度、关键字、网站）查询，新发布的在前，按 PagerArgs 分页。
        /// </summary>
        public static List<RemindHouseInfo> GetHouseInfoList(HouseList.SearchArgs args)
        {
            Init();
            StringBuilder sql = new StringBuilder("SELECT * FROM [RemindHouseInfo] WHERE [SpiderType]=@p0");
            List<object> values = new List<object>();
            // Each filter names its parameter @p plus the count of values before that value is
            // added, so names and positions stay in step. For example, type plus website gives @p0
            // and @p1, then LIMIT @p2 OFFSET @p3.
            values.Add((int)args.SpiderTypeArgs.SpiderType);
            // IsSimple 0 selects rows with IsSimpleComplete 1, and IsSimple 1 selects 0; any other
            // value adds no filter.
            if (args.HouseArgs.IsSimple == 0 || args.HouseArgs.IsSimple == 1)
            {
                sql.Append(" AND [IsSimpleComplete]=@p" + values.Count);
                values.Add(args.HouseArgs.IsSimple == 0 ? 1 : 0);
            }
            if (!string.IsNullOrEmpty(args.HouseArgs.Keyword))
            {
                // Title and Address share one parameter: the keyword wrapped in % for a substring
                // match.
                sql.Append(" AND ([Title] LIKE @p" + values.Count + " OR [Address] LIKE @p" + values.Count + ")");
                values.Add("%" + args.HouseArgs.Keyword + "%");
            }
            if (!string.IsNullOrEmpty(args.HouseArgs.Website))
            {
                sql.Append(" AND [SpiderWebsite]=@p" + values.Count);
                values.Add(args.HouseArgs.Website);
            }
            // A size or index below 1 is raised to 1. With PageSize 20 and PageIndex 3 the query
            // gets LIMIT 20 OFFSET 40. Ties on PublishTime fall back to Id, so the order is fixed
            // from one page to the next.
            int size = Math.Max(1, args.PagerArgs.PageSize);
            int index = Math.Max(1, args.PagerArgs.PageIndex);
            sql.Append(" ORDER BY [PublishTime] DESC, [Id] DESC LIMIT @p" + values.Count + " OFFSET @p" + (values.Count + 1));
            values.Add(size);
            values.Add((index - 1) * size);

            List<RemindHouseInfo> list = new List<RemindHouseInfo>();
            foreach (DataRow row in DbHelper.ExecuteQueryDataSet(sql.ToString(), values.ToArray()).Tables[0].Rows)
            {
                list.Add(FromRow(row));
            }
            return list;
        }

        /// <summary>是否在桌面提醒新房源：采集和提醒都开着。</summary>
        public static bool IsEnableNotify()
        {
            return ExtracterConfig.EnableRemindPersonalHouse && ExtracterConfig.EnableNotify;
        }

        static RemindHouseInfo FromRow(DataRow row)
        {
            SpiderKey key = KeyFromString(Text(row, "ListpagerKey"));
            // SpiderType is read from its own column and replaces whatever the parsed key holds.
            key.SpiderType = (SpiderType)Convert.ToInt32(row["SpiderType"]);
            RemindHouseInfo info = new RemindHouseInfo(key);
            info.HouseId = row["Id"].ToString();
            info.SpiderWebsite = SpiderManager.GetWebsite(Text(row, "SpiderWebsite"));
            info.Title = Text(row, "Title");
            info.PageURL = Text(row, "PageURL");
            info.Address = Text(row, "Address");
            info.Contacter = Text(row, "Contacter");
            info.ContacterTelNO = Text(row, "ContacterTelNO");
            info.ContacterTelNOImgUrl = Text(row, "ContacterTelNOImgUrl");
            // Null dates become DateTime.MinValue, and null text columns become empty strings
            // through Text.
            info.PublishTime = row["PublishTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["PublishTime"]);
            info.CreateTime = row["CreateTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(row["CreateTime"]);
            info.IsSimpleComplete = Convert.ToInt32(row["IsSimpleComplete"]) != 0;
            info.Wymc = Text(row, "Wymc");
            info.CommName = Text(row, "CommName");
            // Price and BuildArea are declared NOT NULL DEFAULT 0, so a row with no value stored
            // reads as 0 rather than DBNull.
            info.Price = Convert.ToSingle(row["Price"]);
            info.BuildArea = Convert.ToSingle(row["BuildArea"]);
            info.HouseType = Text(row, "HouseType");
            info.HouseFloor = Text(row, "HouseFloor");
            info.FitmentType = Text(row, "FitmentType");
            return info;
        }

        static string Text(DataRow row, string column)
        {
            return row[column] == DBNull.Value ? string.Empty : row[column].ToString();
        }

        /// <summary>采集条件存成“城市|子类型|区域|地段|关键字”（信息类型另有一列）。</summary>
        static string KeyToString(SpiderKey key)
        {
            // For example, City "sh", SubType 2, Wymc "A" and an empty Comm and Keyword give
            // "sh|2|A||". A value containing '|' produces more than five parts when read back.
            return string.Join("|", new[] { key.City, ((int)key.SubType).ToString(), key.Wymc, key.Comm, key.Keyword });
        }

        static SpiderKey KeyFromString(string s)
        {
            SpiderKey key = new SpiderKey();
            string[] parts = (s ?? string.Empty).Split('|');
            // Only a string with exactly five parts fills the key; anything else, including null
            // or empty, returns a blank SpiderKey. A SubType that fails to parse keeps its
            // default.
            if (parts.Length == 5)
            {
                key.City = parts[0];
                int subType;
                if (int.TryParse(parts[1], out subType))
                {
                    key.SubType = (HouseDataSubType)subType;
                }
                key.Wymc = parts[2];
                key.Comm = parts[3];
                key.Keyword = parts[4];
            }
            return key;
        }
    }
}
