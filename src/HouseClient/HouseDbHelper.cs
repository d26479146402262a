/*
 * Stores houses, their owners, post records and scraped listings in a local database through
 * DbHelper. Each house row keeps the whole record as HouseData XML in [Data], and copies of some
 * fields into other columns for filtering, sorting and grouping. Reads deserialize [Data] and take
 * only Id and HasPosted from the columns. A save first inserts a row when the house has none,
 * copies new images into a folder named by the row id, then rewrites every column and replaces the
 * owner row. InitTalbe must run after DbHelper.Initial and before any query. Initial only chooses
 * which key's image path is used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Gipmis.Client.Utils;
using HouseCommon;

namespace HouseClient
{
    /// <summary>
    /// 本地房源库：房源表 [HouseTable]（整条房源以 XML 存在 [Data] 列，其余列供查询），
    /// 业主表 [CustomerInfo]，发布记录表 [HousePostTable]，采集的个人房源表 [RemindHouseInfo]。
    /// </summary>
    public static class HouseDbHelper
    {
        /// <summary>
        /// 每页房源数
        /// </summary>
        public static int PageSize = 20;

        /// <summary>
        /// 给保存进库的新图片加水印（MainForm 设置）
        /// </summary>
        public static Func<Image, Image> WaterHandler;

        /// <summary>
        /// Null until Initial runs; Key falls back to DBKey.Default either way, so image saving
        /// works without Initial.
        /// </summary>
        static DBKey _key;
        /// <summary>
        /// Built on first use by Serializer and then reused for every read and write.
        /// </summary>
        static XmlSerializer _serializer;

        /// <summary>
        /// Run in order by InitTalbe. Because of IF NOT EXISTS, a column added here does not reach
        /// a database file whose table already exists. The indexes serve lookups by HouseId and
        /// scraped-listing queries by SpiderType and PublishTime.
        /// </summary>
        static readonly string[] CreateSqls = new string[]
        {
            "CREATE TABLE IF NOT EXISTS [HouseTable] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [UserId] INTEGER NOT NULL DEFAULT 0, " +
            "[DataType] INTEGER NOT NULL DEFAULT 0, [RootType] INTEGER NOT NULL DEFAULT 0, [Title] TEXT, [AreaName] TEXT, [Py] TEXT, [ShortPy] TEXT, " +
            "[CommName] TEXT, [Wymc] TEXT, [Address] TEXT, [HouseAge] TEXT, [UserDefineCode] TEXT, [HouseStatus] TEXT, " +
            "[RoomCount] INTEGER NOT NULL DEFAULT 0, [BuildArea] REAL NOT NULL DEFAULT 0, [Price] REAL NOT NULL DEFAULT 0, [ProFloor] INTEGER NOT NULL DEFAULT 0, " +
            "[HasPosted] INTEGER NOT NULL DEFAULT 0, [CreateTime] DATETIME, [UpdateTime] DATETIME, [Data] TEXT)",
            "CREATE TABLE IF NOT EXISTS [CustomerInfo] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [HouseId] INTEGER NOT NULL, [UserId] INTEGER NOT NULL DEFAULT 0, " +
            "[Customer] TEXT, [CustomerTel] TEXT, [HouseAddress] TEXT)",
            "CREATE TABLE IF NOT EXISTS [HousePostTable] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [HouseId] INTEGER NOT NULL, [SiteId] INTEGER NOT NULL, " +
            "[PostTime] DATETIME, [Title] TEXT, [Url] TEXT, [AccountName] TEXT, [UserId] INTEGER NOT NULL DEFAULT 0, [DataId] TEXT)",
            "CREATE TABLE IF NOT EXISTS [RemindHouseInfo] ([Id] INTEGER PRIMARY KEY AUTOINCREMENT, [SpiderType] INTEGER NOT NULL DEFAULT 0, " +
            "[SpiderWebsite] TEXT, [ListpagerKey] TEXT, [HouseId] TEXT, [Title] TEXT, [PageURL] TEXT, [Address] TEXT, [Contacter] TEXT, " +
            "[ContacterTelNO] TEXT, [ContacterTelNOImgUrl] TEXT, [PublishTime] DATETIME, [IsSimpleComplete] INTEGER NOT NULL DEFAULT 0, " +
            "[PageHtml] TEXT, [CreateTime] DATETIME)",
            "CREATE INDEX IF NOT EXISTS [IX_HousePostTable_HouseId] ON [HousePostTable] ([HouseId])",
            "CREATE INDEX IF NOT EXISTS [IX_CustomerInfo_HouseId] ON [CustomerInfo] ([HouseId])",
            "CREATE INDEX IF NOT EXISTS [IX_RemindHouseInfo_SpiderType] ON [RemindHouseInfo] ([SpiderType], [PublishTime])",
        };

        /// <summary>
        /// 建表（已有的表不动）。在 DbHelper.Initial 之后调用。
        /// </summary>
        public static void InitTalbe()
        {
            // Running this again leaves existing tables and indexes as they are.
            foreach (string sql in CreateSqls)
            {
                DbHelper.ExecuteNonQuery(sql);
            }
        }

        /// <summary>
        /// 选择房源图片所在的库，null 为 DBKey.Default
        /// </summary>
        public static void Initial(DBKey key)
        {
            // Key also maps null to Default, so passing null here and never calling Initial give
            // the same result.
            _key = key ?? DBKey.Default;
        }

        static DBKey Key
        {
            get { return _key ?? DBKey.Default; }
        }

        static XmlSerializer Serializer
        {
            get
            {
                if (_serializer == null)
                {
                    _serializer = new XmlSerializer(typeof(HouseData));
                }
                return _serializer;
            }
        }

        static string ToXml(HouseData data)
        {
            using (StringWriter writer = new StringWriter())
            {
                // 采集类（HouseData 的子类）也按 HouseData 的字段保存
                Serializer.Serialize(writer, data.Clone(false));
                return writer.ToString();
            }
        }

        /// <summary>
        /// The row must have Id, HasPosted and Data columns. DbId and HasPosted come from the
        /// columns and overwrite the XML values, because SavePostItem sets [HasPosted] without
        /// rewriting [Data].
        /// </summary>
        static HouseData FromRow(DataRow row)
        {
            HouseData data;
            using (StringReader reader = new StringReader(row["Data"].ToString()))
            {
                data = (HouseData)Serializer.Deserialize(reader);
            }
            data.DbId = Convert.ToInt32(row["Id"]);
            data.HasPosted = Convert.ToInt32(row["HasPosted"]) != 0;
            return data;
        }

        #region 房源

        /// <summary>
        /// 读一条房源，没有时返回 null
        /// </summary>
        public static HouseData GetHouseData(int dbId)
        {
            // DbHelper receives values by position, so dbId fills @p0.
            DataSet set = DbHelper.ExecuteQueryDataSet("SELECT [Id],[HasPosted],[Data] FROM [HouseTable] WHERE [Id]=@p0", dbId);
            if (set.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            return FromRow(set.Tables[0].Rows[0]);
        }

        /// <summary>
        /// 全部房源（userId 大于 0 时只取该用户的）
        /// </summary>
        public static List<HouseData> GetLocalHouseData(bool isSimple, bool isAll, int userId, string whereSql, int pageIndex, out int totalCount)
        {
            totalCount = 0;
            // Flag 0 and a null order field give newest-updated-first with no follow-up counts.
            return GetLocalHouseData(Key, isSimple, isAll, userId, whereSql, pageIndex, ref totalCount, 0, null, 0);
        }

        /// <summary>
        /// 按 MainForm 拼好的条件查房源。pageIndex 从 1 起（0 当作 1），isAll 时不分页；
        /// orderField 为列表的列名，order 为 1 时升序；房源整条读出，inQueryFlag 含 2 时另填跟进、带看次数。
        /// 云端模式下分页的查询另向服务器查这一页（条件中的 DataType、RootType），结果经 CouldHelper.Handler 回到主窗体。
        /// </summary>
        public static List<HouseData> GetLocalHouseData(DBKey key, bool isSimple, bool isAll, int userId, string whereSql, int pageIndex, ref int totalCount, int inQueryFlag, string orderField, int order)
        {
            // Cloud search runs only for paged queries by a cloud-mode user. The local query below
            // still runs and returns local rows. Cloud results arrive separately through the
            // handler.
            bool isCloud = !isAll && HouseGlobal.CurrentUser != null && HouseGlobal.CurrentUser.SaveModel == HouseSaveMode.Cloud;
            if (isCloud)
            {
                CouldAres.HouseListReq req = new CouldAres.HouseListReq();
                req.UserId = userId;
                // Both type values are read back out of the SQL text. They are 0 when the
                // condition does not state them as "column = number".
                req.Type = (HouseDataType)GetWhereValue(whereSql, "DataType");
                req.SubType = (HouseDataSubType)GetWhereValue(whereSql, "RootType");
                // A page index of 0 or below is sent as page 1.
                req.PageIndex = Math.Max(pageIndex, 1);
                req.PageSize = PageSize;
                CouldAres.CouldHelper.Search(req, (inQueryFlag & 2) != 0);
            }
            StringBuilder where = new StringBuilder(" WHERE ");
            where.Append(string.IsNullOrEmpty(whereSql) || whereSql.Trim().Length == 0 ? "1=1" : "(" + whereSql + ")");
            List<object> values = new List<object>();
            // A userId of 0 or below leaves out the filter, so every user's houses match.
            if (userId > 0)
            {
                where.Append(" AND [UserId]=@p0");
                values.Add(userId);
            }
            // Counted with the same condition before the paging values are added. totalCount is
            // therefore the number of matching rows across all pages.
            totalCount = Convert.ToInt32(DbHelper.ExecuteScalar("SELECT COUNT(*) FROM [HouseTable]" + where.ToString(), values.ToArray()));

            StringBuilder sql = new StringBuilder("SELECT [Id],[HasPosted],[Data] FROM [HouseTable]");
            sql.Append(where.ToString());
            // Rows with the same sort value are ordered by Id DESC, so their order stays fixed
            // from one page to the next.
            sql.Append(" ORDER BY " + GetOrderColumn(orderField) + (order == 1 ? " ASC" : " DESC") + ", [Id] DESC");
            if (!isAll)
            {
                // Placeholder numbers continue after the values already added. With a user filter
                // this gives LIMIT @p1 OFFSET @p2, without one LIMIT @p0 OFFSET @p1. Page 3 with
                // PageSize 20 gives OFFSET 40.
                sql.Append(" LIMIT @p" + values.Count.ToString() + " OFFSET @p" + (values.Count + 1).ToString());
                values.Add(PageSize);
                values.Add((Math.Max(pageIndex, 1) - 1) * PageSize);
            }
            DataSet set = DbHelper.ExecuteQueryDataSet(sql.ToString(), values.ToArray());
            List<HouseData> list = new List<HouseData>(set.Tables[0].Rows.Count);
            foreach (DataRow row in set.Tables[0].Rows)
            {
                list.Add(FromRow(row));
            }
            // Local follow-up counts are filled only when the cloud search was not used.
            if (!isCloud && (inQueryFlag & 2) != 0)
            {
                HouseFollowUpM.SetFollowUpCount(list);
            }
            return list;
        }

        /// <summary>
        /// 条件中 “列名 = 数字” 的数字，没有时为 0
        /// </summary>
        static int GetWhereValue(string whereSql, string column)
        {
            // \b stops a match inside a longer word, while "[DataType]=2" still matches. Only the
            // first "=" form is read, so "DataType >= 2" or "DataType IN (...)" yields 0. For
            // "[DataType]=2 AND [RootType] = 5" the results are 2 and 5.
            Match m = Regex.Match(whereSql ?? string.Empty, @"\b" + column + @"\s*=\s*(\d+)");
            return m.Success ? int.Parse(m.Groups[1].Value) : 0;
        }

        /// <summary>
        /// 列表列名对应的排序列，未知的列按更新时间
        /// </summary>
        static string GetOrderColumn(string orderField)
        {
            // Only names in this list reach the SQL text. Anything else, null included, sorts by
            // [UpdateTime].
            switch (orderField)
            {
                case "Title":
                case "AreaName":
                case "CommName":
                case "BuildArea":
                case "Price":
                case "HouseStatus":
                case "UserDefineCode":
                case "HouseAge":
                case "Address":
                    return "[" + orderField + "]";
                // These list columns have no column of the same name, so they sort by room count
                // and property floor.
                case "HouseType":
                    return "[RoomCount]";
                case "Floor":
                    return "[ProFloor]";
                default:
                    return "[UpdateTime]";
            }
        }

        /// <summary>
        /// 保存房源（DbId 为 0 时新增并回填 DbId）。onlyStatus 为 true 时不改更新时间、不动图片（列表里改状态）。
        /// </summary>
        public static void SaveHouseData(HouseData data, bool onlyStatus = false)
        {
            // A house with no owner id takes the current user's id, so the [UserId] filter finds
            // it later.
            if (data.UserId <= 0 && HouseGlobal.CurrentUser != null)
            {
                data.UserId = HouseGlobal.CurrentUser.UserId;
            }
            // A new row is inserted when DbId is unset or no row has that id. The second case
            // covers a record that carries an id from elsewhere.
            if (data.DbId <= 0 || Convert.ToInt32(DbHelper.ExecuteScalar("SELECT COUNT(*) FROM [HouseTable] WHERE [Id]=@p0", data.DbId)) == 0)
            {
                if (data.CreateTime == DateTime.MinValue)
                {
                    data.CreateTime = DateTime.Now;
                }
                // 已有编号（如云端的房源）的保留编号；行与整条房源一起写入，序列化失败时不留空行
                data.DbId = DbHelper.ExecuteInsert("INSERT INTO [HouseTable] ([Id],[UserId],[CreateTime],[Data]) VALUES (@p0,@p1,@p2,@p3)",
                    data.DbId > 0 ? (object)data.DbId : null, data.UserId, data.CreateTime, ToXml(data));
                // A newly inserted row always gets the full save, so it receives an update time
                // and stored images.
                onlyStatus = false;
            }
            if (!onlyStatus)
            {
                // UpdateTime is set before SaveImages and the UPDATE, so the column and the XML
                // written below carry the same new time.
                data.UpdateTime = DateTime.Now;
                // Image folders are named by DbId, so this must come after the insert has filled
                // it in.
                SaveImages(data);
            }

            // @p0 is DbId. [Py] is the full spelling of AreaName and [ShortPy] the default short
            // form. [Data] is serialized again here, after SaveImages, so the XML holds the new
            // image ids and paths. [HasPosted] is not touched.
            DbHelper.ExecuteNonQuery("UPDATE [HouseTable] SET [UserId]=@p1,[DataType]=@p2,[RootType]=@p3,[Title]=@p4,[AreaName]=@p5,[Py]=@p6,[ShortPy]=@p7," +
                "[CommName]=@p8,[Wymc]=@p9,[Address]=@p10,[HouseAge]=@p11,[UserDefineCode]=@p12,[HouseStatus]=@p13,[RoomCount]=@p14,[BuildArea]=@p15," +
                "[Price]=@p16,[ProFloor]=@p17,[CreateTime]=@p18,[UpdateTime]=@p19,[Data]=@p20 WHERE [Id]=@p0",
                data.DbId, data.UserId, (int)data.DataType, (int)data.SubType, data.Title, data.AreaName,
                SpellHelper.MakeSpellCode(data.AreaName ?? string.Empty, SpellOptions.All), SpellHelper.MakeSpellCode(data.AreaName ?? string.Empty),
                data.CommName, data.Wymc, data.Address, Convert.ToString(data.HouseAge), data.UserDefineCode, data.Status,
                data.HouseType != null ? data.HouseType.RoomCount : 0, data.BuildArea, data.Price,
                data.HouseFloor != null ? data.HouseFloor.ProFloor : 0, data.CreateTime, data.UpdateTime, ToXml(data));

            // Deleting before inserting keeps at most one owner row per house. A null CustomerData
            // leaves none.
            DbHelper.ExecuteNonQuery("DELETE FROM [CustomerInfo] WHERE [HouseId]=@p0", data.DbId);
            if (data.CustomerData != null)
            {
                DbHelper.ExecuteNonQuery("INSERT INTO [CustomerInfo] ([HouseId],[UserId],[Customer],[CustomerTel],[HouseAddress]) VALUES (@p0,@p1,@p2,@p3,@p4)",
                    data.DbId, data.UserId, data.CustomerData.Customer, data.CustomerData.CustomerTel, data.CustomerData.HouseAddress);
            }
            // 从网站导入的房源带着该站的发布记录，以房源的新编号保存一次
            if (data.PostItem != null && data.PostItem.HouseId != data.DbId)
            {
                // Once HouseId equals DbId, later saves skip this block, so the imported record is
                // stored only once.
                data.PostItem.HouseId = data.DbId;
                SavePostItem(data.PostItem);
                data.HasPosted = true;
            }
        }

        /// <summary>
        /// 删除房源及其业主、发布记录
        /// </summary>
        public static void Delete(int dbId)
        {
            // Owner and post rows go first, then the house row.
            DbHelper.ExecuteNonQuery("DELETE FROM [CustomerInfo] WHERE [HouseId]=@p0", dbId);
            DbHelper.ExecuteNonQuery("DELETE FROM [HousePostTable] WHERE [HouseId]=@p0", dbId);
            DbHelper.ExecuteNonQuery("DELETE FROM [HouseTable] WHERE [Id]=@p0", dbId);
        }

        /// <summary>
        /// 录入过的小区名（去重）
        /// </summary>
        public static List<HouseAreaInfo> GetAreaNameList()
        {
            // NULL and empty area names both fail <>''. MAX picks one spelling pair for each name.
            DataSet set = DbHelper.ExecuteQueryDataSet("SELECT [AreaName],MAX([Py]),MAX([ShortPy]) FROM [HouseTable] WHERE [AreaName]<>'' GROUP BY [AreaName]");
            List<HouseAreaInfo> list = new List<HouseAreaInfo>(set.Tables[0].Rows.Count);
            foreach (DataRow row in set.Tables[0].Rows)
            {
                HouseAreaInfo info = new HouseAreaInfo();
                info.AreaName = row[0].ToString();
                info.Py = row[1].ToString();
                info.ShortPy = row[2].ToString();
                list.Add(info);
            }
            return list;
        }

        /// <summary>
        /// 该小区最近一次录入的物业名称、小区名、地址、房龄（没有时为空串）
        /// </summary>
        public static Dictionary<string, string> GetHouseWymcInfo(string areaName)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // The most recently updated house in that area supplies the values.
            DataSet set = DbHelper.ExecuteQueryDataSet("SELECT [Wymc],[CommName],[Address],[HouseAge] FROM [HouseTable] WHERE [AreaName]=@p0 ORDER BY [UpdateTime] DESC LIMIT 1", areaName);
            DataRow row = set.Tables[0].Rows.Count > 0 ? set.Tables[0].Rows[0] : null;
            foreach (string name in new string[] { "Wymc", "CommName", "Address", "HouseAge" })
            {
                // The dictionary always holds all four keys. A NULL column also gives an empty
                // string, because DBNull converts to "".
                dict[name] = row == null ? string.Empty : row[name].ToString();
            }
            return dict;
        }

        #endregion

        #region 发布记录

        /// <summary>
        /// 记录一次成功的发布，并把房源标为已发布
        /// </summary>
        public static void SavePostItem(HousePostItem item)
        {
            // Each call adds a row, with no duplicate check. The [HasPosted] flag is set in its
            // column only, and FromRow reads it from there.
            DbHelper.ExecuteNonQuery("INSERT INTO [HousePostTable] ([HouseId],[SiteId],[PostTime],[Title],[Url],[AccountName],[UserId],[DataId]) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7)",
                item.HouseId, item.SiteId, item.PostTime, item.Title, item.Url, item.AccountName, item.UserId, item.DataId);
            DbHelper.ExecuteNonQuery("UPDATE [HouseTable] SET [HasPosted]=1 WHERE [Id]=@p0", item.HouseId);
        }

        /// <summary>
        /// 该房源以此账号发到该站点的最近一次发布记录，没有时返回 null
        /// </summary>
        public static HousePostItem GetPostItem(int houseId, int siteId, string accountName)
        {
            // Equal post times resolve to the latest inserted row.
            DataSet set = DbHelper.ExecuteQueryDataSet("SELECT [HouseId],[SiteId],[PostTime],[Title],[Url],[AccountName],[UserId],[DataId] FROM [HousePostTable] " +
                "WHERE [HouseId]=@p0 AND [SiteId]=@p1 AND [AccountName]=@p2 ORDER BY [PostTime] DESC, [Id] DESC LIMIT 1", houseId, siteId, accountName);
            if (set.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            DataRow row = set.Tables[0].Rows[0];
            HousePostItem item = new HousePostItem();
            item.HouseId = Convert.ToInt32(row["HouseId"]);
            item.SiteId = Convert.ToInt32(row["SiteId"]);
            item.PostTime = Convert.ToDateTime(row["PostTime"]);
            item.Title = row["Title"].ToString();
            item.Url = row["Url"].ToString();
            item.AccountName = row["AccountName"].ToString();
            item.UserId = Convert.ToInt32(row["UserId"]);
            item.DataId = row["DataId"].ToString();
            return item;
        }

        /// <summary>
        /// 该房源是否已用此账号、此标题发布到该站点；isInfoTimeOut：发布后房源又改过
        /// </summary>
        public static bool CheckIsPost(int houseId, int siteId, string title, string accountName, out bool isInfoTimeOut)
        {
            isInfoTimeOut = false;
            // An aggregate without GROUP BY returns exactly one row, so Rows[0] always exists. MAX
            // is NULL when nothing matches. The house's UpdateTime is NULL if the house row is
            // gone.
            DataSet set = DbHelper.ExecuteQueryDataSet("SELECT MAX(p.[PostTime]),h.[UpdateTime] FROM [HousePostTable] p LEFT JOIN [HouseTable] h ON h.[Id]=p.[HouseId] " +
                "WHERE p.[HouseId]=@p0 AND p.[SiteId]=@p1 AND p.[Title]=@p2 AND p.[AccountName]=@p3", houseId, siteId, title, accountName);
            DataRow row = set.Tables[0].Rows[0];
            if (row[0] == DBNull.Value)
            {
                return false;
            }
            if (row[1] != DBNull.Value)
            {
                // Posted at 10:00 and updated at 10:30 gives true, so the post no longer matches
                // the house data.
                isInfoTimeOut = Convert.ToDateTime(row[1]) > Convert.ToDateTime(row[0]);
            }
            return true;
        }

        #endregion

        #region 图片

        /// <summary>
        /// 新图片（Id 为 0；只有网址的先取回）复制到 Key.ImagePath\DbId 下：原图另存为 路径+ImageExtName，
        /// 开了水印时显示的图加水印；已在编辑器里加过水印的（旁边有原图文件）原样复制。
        /// </summary>
        static void SaveImages(HouseData data)
        {
            // Images from all three lists share one id sequence and one folder.
            List<HouseImage> images = new List<HouseImage>();
            if (data.Images != null) images.AddRange(data.Images);
            if (data.HouseTypeImages != null) images.AddRange(data.HouseTypeImages);
            if (data.AreaImages != null) images.AddRange(data.AreaImages);

            string dir = Path.Combine(Key.ImagePath, data.DbId.ToString());
            // New ids continue past the highest one in any list. With existing ids 1, 2 and 5, two
            // new images get 6 and 7.
            int maxId = 0;
            foreach (HouseImage img in images)
            {
                maxId = Math.Max(maxId, img.Id);
            }
            foreach (HouseImage img in images)
            {
                // 只有网址、没有本地文件的图片（从网站读来的）先取到临时文件，再如编辑器里加的图片一样保存
                string fetched = img.Id > 0 || string.IsNullOrEmpty(img.Image) || File.Exists(img.LocalImage) ? null : FetchImage(img.Image);
                if (fetched != null)
                {
                    img.LocalImage = fetched;
                }
                // Already stored images (Id > 0) are skipped. So are images whose file is missing,
                // such as a failed download; they keep Id 0 and are tried again on the next full
                // save.
                if (img.Id > 0 || string.IsNullOrEmpty(img.LocalImage) || !File.Exists(img.LocalImage))
                {
                    continue;
                }
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                img.Id = ++maxId;
                string target = Path.Combine(dir, img.Id.ToString() + ".jpg");
                // An existing original next to the file means the editor already applied the
                // watermark, so both files are copied unchanged.
                string original = img.LocalImage + StringResource.ImageExtName;
                if (File.Exists(original))
                {
                    File.Copy(original, target + StringResource.ImageExtName, true);
                    File.Copy(img.LocalImage, target, true);
                }
                else
                {
                    // In this branch the unmarked file becomes the original copy and the displayed
                    // file is built next.
                    File.Copy(img.LocalImage, target + StringResource.ImageExtName, true);
                    Image source = null, water = null;
                    // A watermark is applied only when MainForm has set a handler and the site
                    // settings enable it.
                    if (WaterHandler != null && PostEnableSiteManage.Instance.IsWater)
                    {
                        source = ImageDeal.GetImageFromFile(img.LocalImage);
                        water = source == null ? null : WaterHandler(source);
                    }
                    // If loading fails or the handler returns null, the file is copied without a
                    // watermark. Otherwise the result is saved at quality 80.
                    if (water != null)
                    {
                        ImageDeal.SaveQuality(water, target, 80L);
                        water.Dispose();
                        source.Dispose();
                    }
                    else
                    {
                        File.Copy(img.LocalImage, target, true);
                    }
                }
                // From here on the image refers to the stored copy, and that path is what the XML
                // records.
                img.LocalImage = target;
                if (fetched != null)
                {
                    // The temporary download is removed once it has been copied into the store.
                    File.Delete(fetched);
                }
            }
        }

        /// <summary>
        /// 经程序的 HttpClient（WebProxy 设置适用）把网上的图片取到临时文件；取不到时为 null，图片留着网址。
        /// </summary>
        static string FetchImage(string url)
        {
            try
            {
                // Any status other than OK, and any exception, makes the result null. Exceptions
                // are logged with the URL.
                using (HttpClient client = new HttpClient())
                {
                    byte[] bytes = client.GetResponse(HttpClient.CreateRequest(new Uri(url)), null);
                    if (client.Response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        return null;
                    }
                    // GetTempFileName creates an empty file, which the bytes then overwrite.
                    string file = Path.GetTempFileName();
                    File.WriteAllBytes(file, bytes);
                    return file;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error("HouseDbHelper.FetchImage:" + url, ex);
                return null;
            }
        }

        #endregion
    }
}
