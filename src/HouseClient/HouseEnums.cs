/*
 * Declares the integer codes the client uses for a listing's deal type, property use, rent mode,
 * image category, extension and shop bit flags, and captcha kind. Most members are aliases:
 * several names compile to one constant, so any alias parses to the same value as its canonical
 * member and compares equal to it. The two [Flags] enums hold bits that are combined with bitwise
 * OR and tested with bitwise AND. The same name can carry different numbers in different enums.
 */
using System;

namespace HouseClient
{
    /// <summary>
    /// 房源交易类型。Sell 与 Rent 的数值即主窗体的页签序号（0 出售，1 出租）。
    /// 各文件对同一值的不同写法都列为别名，ToString() 给出第一个名字。
    /// </summary>
    public enum HouseDataType
    {
        /// <summary>
        /// 出售
        /// </summary>
        Sell = 0,
        /// <summary>
        /// These names are all the constant 0, so Enum.Parse of any of them gives the same value as
        /// Sell. A switch cannot list two of them as separate cases, because duplicate case values
        /// do not compile.
        /// </summary>
        Sale = Sell, SALE = Sell, sell = Sell, SELL = Sell, SellData = Sell, SaleData = Sell, SellHouse = Sell,
        SaleHouse = Sell, SecondHand = Sell, SecondHandHouse = Sell, PostSell = Sell, Loupan = Sell, Forsale = Sell,
        ErShouFang = Sell, ESF = Sell, BuyHouse = Sell, t_Sell = Sell, ToSell = Sell, SOLD_TEMPLATE_1 = Sell,
        /// <summary>旧（采集文件中 Old 表示出售）</summary>
        Old = Sell,
        出售 = Sell, 二手房 = Sell, 卖 = Sell, 买房 = Sell,

        /// <summary>
        /// 出租
        /// </summary>
        Rent = 1,
        /// <summary>
        /// All of these equal 1, so a stored 1 read back cannot tell which alias was written.
        /// </summary>
        rent = Rent, RentData = Rent, Rental = Rent, RentHouse = Rent, HouseRentData = Rent, CommunityRentData = Rent,
        t_Rent = Rent, ToRent = Rent, Out = Rent,
        /// <summary>新（采集文件中 New 表示出租）</summary>
        New = Rent,
        出租 = Rent, 租房 = Rent, 出租房源 = Rent
    }

    /// <summary>
    /// 房源用途。0-7 与编辑窗体、采集窗体“房源类型”下拉框的序号一致：
    /// 普通住宅、别墅、商铺、写字楼、厂房、仓库、土地、车位；8 公寓；9 求购/求租；10 其他。
    /// 发布选择窗体用的 SellOrders…PrivateCar 按 HouseDataMainType 的位序对应 0-8。
    /// </summary>
    public enum HouseDataSubType
    {
        /// <summary>普通住宅</summary>
        House = 0,
        /// <summary>
        /// None and Normal are also 0, so default(HouseDataSubType) and a field never set both read
        /// as House.
        /// </summary>
        Residence = House, Common = House, CommonHouse = House, HouseData = House, ZhuZhai = House, Normal = House,
        ErShouFang = House, NewBuilding = House, SellOther = House, None = House, ZhengZu = House,
        住宅 = House, 住房 = House, 二手房 = House, 新盘独立式住宅 = House,

        /// <summary>别墅</summary>
        Villa = 1,
        HOUSE_VILLA = Villa, House_Sell_Villa = Villa, Garden = Villa, SubType1 = Villa, SellOrders = Villa, 别墅 = Villa,

        /// <summary>商铺</summary>
        Shop = 2,
        SHOP = Shop, ShopData = Shop, House_Rent_Shop = Shop, DianMian = Shop, BussinessPlace = Shop,
        BusinessDistrict = Shop, SellShop = Shop, Store = Shop, Buy = Shop, 商铺 = Shop, 商业类 = Shop,

        /// <summary>写字楼</summary>
        Office = 3,
        OfficeBuilding = Office, OFFICE_BUILD = Office, OfficeData = Office, House_Rent_Office = Office, SOHO = Office,
        /// <summary>
        /// Rent here is 3 (Office), while HouseDataType.Rent is 1; likewise Buy above is 2 (Shop).
        /// Moving a value between the two enums by name therefore changes the number.
        /// </summary>
        SellOffice = Office, ShowCase = Office, Rent = Office, 写字楼 = Office, 办公室 = Office,

        /// <summary>厂房</summary>
        Factory = 4,
        /// <summary>
        /// QiuGou is 4 here and Qiugou is 9, and the names differ only in case. A case-sensitive
        /// parse tells them apart, but a case-insensitive parse of either spelling may return
        /// either value.
        /// </summary>
        Plant = Factory, Industrial = Factory, StorageWorkshop = Factory, SellReservoirArea = Factory, QiuGou = Factory,

        /// <summary>仓库</summary>
        WareHouse = 5,
        Storage = WareHouse, QiuZu = WareHouse,

        /// <summary>土地</summary>
        Ground = 6,
        Land = Ground, Earth = Ground, SpotGoods = Ground,

        /// <summary>车位</summary>
        Park = 7,
        ParkingPlace = Park, Garage = Park, MachineryAndEquipment = Park,

        /// <summary>公寓</summary>
        Apartment = 8,
        Flat = Apartment, PrivateCar = Apartment,

        /// <summary>求购、求租</summary>
        Qiugou = 9,
        /// <summary>
        /// WantedSale and WantedRent share 9, so this enum alone does not separate purchase
        /// requests from rental requests.
        /// </summary>
        WantedSale = Qiugou, WantedRent = Qiugou,

        /// <summary>其他</summary>
        Other = 10
    }

    /// <summary>
    /// 出租方式：0 合租（编辑窗体未选整租），1 整租。
    /// </summary>
    public enum RentType
    {
        /// <summary>合租</summary>
        NonWholeRent = 0,
        /// <summary>
        /// None is 0 too, so a RentType left at its default reads as shared rent (合租), not as
        /// unset.
        /// </summary>
        None = NonWholeRent, heZu = NonWholeRent, Alone = NonWholeRent, PerRoom = NonWholeRent, Sublet = NonWholeRent,
        Type0 = NonWholeRent, Once = NonWholeRent, Joint = NonWholeRent, PublicRent = NonWholeRent,
        RentAlone = NonWholeRent, Single = NonWholeRent, Earn = NonWholeRent, 合租 = NonWholeRent,

        /// <summary>整租</summary>
        WholeRent = 1,
        Entire = WholeRent, Entirely = WholeRent, EntireRenting = WholeRent, Whole = WholeRent, WholeObject = WholeRent,
        TotalRent = WholeRent, zhengZu = WholeRent, ZhengZuHouse = WholeRent, Type1 = WholeRent, All = WholeRent,
        整租 = WholeRent
    }

    /// <summary>
    /// 图片类别：Normal 房源图（室内、实景，放 Images），House 户型图（放 HouseTypeImages），
    /// Area 小区图（放 AreaImages）。
    /// </summary>
    public enum HouseImageEnum
    {
        /// <summary>房源图</summary>
        Normal = 0,
        Indoor = Normal, Interior = Normal, INTERIOR = Normal, interior = Normal, Picture = Normal, ImageData = Normal,
        PrivateImage = Normal, HouseImage = Normal, House_House_Image = Normal, HouseBuildInfo = Normal, Shi = Normal,
        Hall = Normal, SIDE = Normal, ShiNeiTu = Normal, Unknown = Normal, HouseImageEnum = Normal,
        厅 = Normal, 室内图 = Normal, 房屋图 = Normal, 房源实景图 = Normal, 其它 = Normal,

        /// <summary>户型图</summary>
        House = 1,
        HouseTye = House, HOUSE = House, HouseType = House, HOUSE_TYPE = House, HouseTypeImage = House,
        HouseTypePic = House, House_Type_Image = House, HousTypeEnum = House, HuXing = House, HuXingTu = House,
        Layout = House, Plan = House, Home = House, Room = House, Avatar = House, Others = House,
        户型图 = House, 房型图 = House, 房源户型图 = House,

        /// <summary>小区图</summary>
        Area = 2,
        AREA = Area, AreaEnum = Area, AreaImage = Area, House_Area_Image = Area, Community = Area, IdealArea = Area,
        SUBDISTRICT = Area, BriefImageInfo = Area, Location = Area, External = Area, OutDoor = Area, Wy = Area,
        Xiao = Area, 小区图 = Area, 小区户型图 = Area, 户外图 = Area, 效果图 = Area
    }

    /// <summary>
    /// 房源扩展标记（按位）。HouseData.HouseExtType 以 int 保存这些位：
    /// 1 新盘，2 押金，8/4/16 委托方式（编辑窗体序号 0/1/2），32 免佣。
    /// </summary>
    [Flags]
    public enum HouseExtType
    {
        /// <summary>押金</summary>
        IsDipost = 2,
        /// <summary>委托（编辑窗体委托方式序号 1）</summary>
        DelegateAgent = 4,
        /// <summary>独家委托（序号 2）</summary>
        UniqueDelegate = 16,
        /// <summary>免佣</summary>
        NotAgentFee = 32,
        /// <summary>可按揭（编辑窗体不设此位）</summary>
        可按揭 = 64
    }

    /// <summary>
    /// 商铺限制（按位）：1 可餐饮，2 有下水。
    /// </summary>
    [Flags]
    public enum ShopRestrict
    {
        /// <summary>
        /// Bits combine, so 3 means both restaurant use and a sewer; test one of them with (value
        /// &amp; ShopRestrict.Sewer) != 0.
        /// </summary>
        Restaurant = 1,
        Sewer = 2
    }

    /// <summary>
    /// 验证码图片类型。默认 0 为普通验证码；打码 表示需由打码窗体处理。
    /// </summary>
    public enum CaptchaImageType
    {
        /// <summary>
        /// No member is 0, so default(CaptchaImageType) has no name and ToString returns "0".
        /// </summary>
        打码 = 1
    }
}
