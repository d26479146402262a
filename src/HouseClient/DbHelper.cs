using System;
using System.Data;
using System.IO;
using HouseCommon;
using Mono.Data.Sqlite;

namespace HouseClient
{
    /// <summary>
    /// 本地数据库（SQLite，文件在当前用户目录下）。参数按 @p0、@p1… 的顺序绑定。
    /// </summary>
    public static class DbHelper
    {
        /// <summary>
        /// 数据库文件名（在 CityManager.UserPath 下）
        /// </summary>
        public const string DbFileName = "House.db";

        static readonly object _syncRoot = new object();
        static string _connectionString;

        /// <summary>
        /// 数据库文件的完整路径，Initial 之后才有值
        /// </summary>
        public static string DbPath { get; private set; }

        /// <summary>
        /// 打开（不存在时创建）当前用户目录下的数据库文件
        /// </summary>
        public static void Initial()
        {
            string path = Path.Combine(CityManager.UserPath, DbFileName);
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            lock (_syncRoot)
            {
                DbPath = path;
                _connectionString = "Data Source=" + path + ";Version=3;";
            }
        }

        static SqliteConnection Open()
        {
            if (_connectionString == null)
            {
                throw new InvalidOperationException("DbHelper.Initial has not been called");
            }
            var conn = new SqliteConnection(_connectionString);
            conn.Open();
            return conn;
        }

        static SqliteCommand CreateCommand(SqliteConnection conn, string sql, object[] values)
        {
            var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            if (values != null)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.Add(new SqliteParameter("@p" + i.ToString(), values[i] ?? DBNull.Value));
                }
            }
            return cmd;
        }

        /// <summary>
        /// 执行查询，返回结果集
        /// </summary>
        public static DataSet ExecuteQueryDataSet(string sql, params object[] values)
        {
            lock (_syncRoot)
            {
                using (var conn = Open())
                using (var cmd = CreateCommand(conn, sql, values))
                using (var adapter = new SqliteDataAdapter(cmd))
                {
                    DataSet set = new DataSet();
                    adapter.Fill(set);
                    return set;
                }
            }
        }

        /// <summary>
        /// 执行更新语句，返回影响的行数
        /// </summary>
        public static int ExecuteNonQuery(string sql, params object[] values)
        {
            lock (_syncRoot)
            {
                using (var conn = Open())
                using (var cmd = CreateCommand(conn, sql, values))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// 执行查询，返回第一行第一列
        /// </summary>
        public static object ExecuteScalar(string sql, params object[] values)
        {
            lock (_syncRoot)
            {
                using (var conn = Open())
                using (var cmd = CreateCommand(conn, sql, values))
                {
                    return cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// 插入一行，返回新行的 Id
        /// </summary>
        public static int ExecuteInsert(string sql, params object[] values)
        {
            lock (_syncRoot)
            {
                using (var conn = Open())
                {
                    using (var cmd = CreateCommand(conn, sql, values))
                    {
                        cmd.ExecuteNonQuery();
                    }
                    using (var cmd = CreateCommand(conn, "SELECT last_insert_rowid()", null))
                    {
                        return Convert.ToInt32(cmd.ExecuteScalar());
                    }
                }
            }
        }
    }
}
