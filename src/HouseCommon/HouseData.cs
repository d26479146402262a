namespace HouseCommon
{
    /// <summary>
    /// 根据网址获取城市Id
    /// </summary>
    /// <param name="url">网址</param>
    /// <returns>城市Id</returns>
    public delegate string DelGetCityId(string url);

    /// <summary>
    /// 根据键获取城市Id处理方法
    /// </summary>
    /// <param name="key">键</param>
    /// <returns>获取城市Id的方法</returns>
    public delegate DelGetCityId DelGetCityIdHanlder(string key);

    /// <summary>
    /// 房源类型信息
    /// </summary>
    public enum HouseDataMainType
    {
        /// <summary>
        /// 住宅
        /// </summary>
        House = 0x00000001,
        
        /// <summary>
        /// 别墅
        /// </summary>
        Villa = 0x00000002,

        /// <summary>
        /// 店铺
        /// </summary>
        Shop = 0x00000004,
        /// <summary>
        /// 写字楼
        /// </summary>
        Office = 0x00000008,

        /// <summary>
        /// 厂房
        /// </summary>
        Factory = 0x00000010,
        /// <summary>
        /// 仓库
        /// </summary>
        Store =0x00000020,
        /// <summary>
        /// 土地
        /// </summary>
        Ground = 0x00000040,

        /// <summary>
        /// 车辆
        /// </summary>
        Car = 0x00000080,
        /// <summary>
        /// 全部
        /// </summary>
        All = 0x000000FF,

        /// <summary>
        /// 求购
        /// </summary>
        Want = 0x00000100,

        // 其他文件的写法。发布选择窗体的 Sell…PrivateCar 与主窗体“1 << 房源类型序号”依次对应上面各值。
        Level2 = House, Sell = House, SellOrders = Villa, Buy = Shop, Rent = Office, QiuGou = Factory,
        QiuZu = Store, SpotGoods = Ground, MachineryAndEquipment = Car, PrivateCar = Want,
        Working = Factory, Warehouse = Store, Land = Ground, Garage = Car
    }

    /// <summary>
    /// 房源保存方式
    /// </summary>
    public enum HouseSaveMode
    {
        /// <summary>
        /// 无
        /// </summary>
        None =0,

        /// <summary>
        /// 本地
        /// </summary>
        Local =1,

        /// <summary>
        /// 网站
        /// </summary>
        Net =2,

        // 其他文件的写法：本地库/本地磁盘为 Local，云端各写法为 Net。
        LoacalDb = Local, LoacalDisk = Local,
        Cloud = Net, CouldDisk = Net, Disk = Net, Internet = Net, IsCould = Net, NetVip = Net, OnLine = Net
    }

    /// <summary>
    /// 字符串处理
    /// </summary>
    /// <param name="info">信息</param>
    public delegate void StringHandler(string info);

    /// <summary>
    /// 处理任务 
    /// </summary>
    /// <param name="args">参数</param>
    /// <returns>返回值</returns>
    public delegate object TaskHandler(object [] args);

    /// <summary>
    /// 任务完成
    /// </summary>
    /// <param name="task">任务过程</param>
    public delegate void TaskFinishHandler(Task task);

    /// <summary>
    /// 房源用户类型
    /// </summary>
    public enum HouseUserType
    {
        /// <summary>
        /// 普通会员
        /// </summary>
        Normal =0,
        /// <summary>
        /// 免费审核用户
        /// </summary>
        Audit =1,
        /// <summary>
        /// 受信任单位
        /// </summary>
        Vip =2,
        /// <summary>
        /// 管理员
        /// </summary>
        Admin =3,
 
        /// <summary>
        /// 代理
        /// </summary>
        Agent = 4
    }

    /// <summary>
    /// These are plain values, not bit flags, so only one member applies at a time.
    /// </summary>
    public enum VipType
    {
        /// <summary>
        /// 一般
        /// </summary>
        None=0,
        
        /// <summary>
        /// 一个用户多个站点账户
        /// </summary>
        MoreSiteAccountUser = 1 
    }

    /// <summary>
    /// 刷新类型
    /// </summary>
    public enum RefreshType
    {
        /// <summary>
        /// 全部
        /// </summary>
        Normal =0,
        /// <summary>
        /// 预订
        /// </summary>
        Bespeak =1
    }
}
