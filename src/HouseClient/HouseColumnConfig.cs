/*
 * Builds the sell and rent column sets for whoever is logged in. Instance is a lock-guarded cache
 * keyed on the user's folder path, and a changed path builds a fresh config. The constructor reads
 * each list's saved hidden column names from PostEnableSiteManage. Create lists twenty columns in
 * a fixed order and marks each hidden when its display name is in that list. It falls back to the
 * owner name, phone and address columns when nothing was saved.
 */
using System.Collections.Generic;
using HouseCommon;

namespace HouseClient
{
    /// <summary>
    /// 出售、出租两个房源列表的列。隐藏的列按用户保存在 PostEnableSiteManage（SellUnColumns、RentUnColumns，
    /// 存列的显示名）；从未保存过时隐藏业主的姓名、电话、地址三列。
    /// </summary>
    public class HouseColumnConfig
    {
        /// <summary>
        /// 没有隐藏的列时保存的记号（与“从未保存”区分开）
        /// </summary>
        public const string AllColumns = "AllColumns";

        /// <summary>
        /// Used only when the saved value is null, meaning the user never saved a choice.
        /// </summary>
        private static readonly string[] DefaultUnColumns = new string[] { "业主", "业主电话", "业主地址" };

        private static HouseColumnConfig _instance;
        /// <summary>
        /// Guards both the read and the replacement of _instance, so two threads can't build
        /// configs for the same user at once.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// 当前用户的列设置（换了用户就重新读取）
        /// </summary>
        public static HouseColumnConfig Instance
        {
            get
            {
                lock (_lock)
                {
                    string userPath = CityManager.UserPath;
                    // A changed user path replaces the cached config. Callers still holding the
                    // old instance keep the old user's column lists.
                    if (_instance == null || _instance._userPath != userPath)
                    {
                        _instance = new HouseColumnConfig(userPath);
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// The folder this config was built for; Instance compares it with the current one.
        /// </summary>
        private readonly string _userPath;

        /// <summary>出售列表的列</summary>
        public List<HouseColumn> SellColumns { get; private set; }

        /// <summary>出租列表的列</summary>
        public List<HouseColumn> RentColumns { get; private set; }

        /// <summary>不能隐藏的列（显示名）</summary>
        public List<string> BlackList { get; private set; }

        private HouseColumnConfig(string userPath)
        {
            _userPath = userPath;
            // Create does not consult BlackList, so a name listed here is still hidden if it
            // appears in the saved names.
            BlackList = new List<string> { "小区", "标题" };
            // Saved settings are read only here. Later changes appear only when a new instance is
            // built.
            SellColumns = Create(true, PostEnableSiteManage.Instance.SellUnColumns);
            RentColumns = Create(false, PostEnableSiteManage.Instance.RentUnColumns);
        }

        private static List<HouseColumn> Create(bool isSell, string[] unColumns)
        {
            // Visibility is matched by display name, and the price column's name depends on
            // isSell. So "价格(万)" and "租金(元)" are saved separately for the two lists.
            List<HouseColumn> list = new List<HouseColumn>
            {
                new HouseColumn("图片", "Images", 30, HouseColumnType.Image, false),
                new HouseColumn("小区", "AreaName", 110, HouseColumnType.String, true),
                new HouseColumn("标题", "Title", 200, HouseColumnType.String, true),
                new HouseColumn("户型", "HouseType", 80, HouseColumnType.String, true),
                new HouseColumn("面积", "BuildArea", 50, HouseColumnType.String, true),
                new HouseColumn(isSell ? "价格(万)" : "租金(元)", "Price", 60, HouseColumnType.String, true),
                new HouseColumn("单价", "AgvPrice", 60, HouseColumnType.String, false),
                new HouseColumn("楼层", "Floor", 60, HouseColumnType.String, true),
                new HouseColumn("朝向", "Location", 50, HouseColumnType.String, false),
                new HouseColumn("装修", "Fitment", 50, HouseColumnType.String, false),
                new HouseColumn("房龄", "HouseAge", 50, HouseColumnType.String, true),
                new HouseColumn("钥匙", "Key", 40, HouseColumnType.String, false),
                new HouseColumn("状态", "HouseStatus", 70, HouseColumnType.ComboBox, true) { ReadOnly = false },
                new HouseColumn("更新时间", "CreateDate", 100, HouseColumnType.String, true),
                new HouseColumn("跟进", "FlowCount", 40, HouseColumnType.Link, false),
                new HouseColumn("带看", "DaikanCount", 40, HouseColumnType.Link, false),
                new HouseColumn("业主", "CName", 60, HouseColumnType.String, false),
                new HouseColumn("业主电话", "CTel", 90, HouseColumnType.String, false),
                new HouseColumn("业主地址", "CAddress", 120, HouseColumnType.String, false),
                new HouseColumn("发布历史", "dcViewHistory", 60, HouseColumnType.Link, false),
            };
            // An empty array, or one holding only the AllColumns marker, matches no column name,
            // so every column shows. Only null brings in the defaults.
            List<string> hidden = new List<string>(unColumns ?? DefaultUnColumns);
            foreach (HouseColumn column in list)
            {
                // Matching is exact and case-sensitive against the display name.
                column.Visible = !hidden.Contains(column.Name);
            }
            return list;
        }
    }
}
