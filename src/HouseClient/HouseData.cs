/*
 * Holds one listing as public fields numbered for protobuf-net, plus read-only properties derived
 * from them (use name, short orientation and fitment, age in years, plain-text description, merged
 * image lists). Scraping subclasses override GetSellData or GetRentData, and GetData picks one by
 * deal type. While reading, they use GetTitle, GetInfo, GetPrice, GetAreaSize and ParseFloor to
 * split "name：value" lines and pull out numbers. CheckBaseInfo validates before saving and leaves
 * the reason in LastMessage. Clone copies every field by reflection, then swaps nested parts and
 * image lists for fresh objects. Image download threads report progress through the Interlocked
 * counter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;
using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 房源。经纪人录入、导入或从网站采集的一条房源；采集类（*SpiderForBrowser）继承它，
    /// 重写 GetSellData / GetRentData 从网页读出自己。
    /// 以 XmlSerializer（加密导出）和 protobuf-net（云端、磁盘）保存。
    /// </summary>
    [ProtoContract]
    public class HouseData
    {
        public HouseData()
        {
            // UpdateTime copies CreateTime, so a newly built house starts with equal timestamps.
            CreateTime = DateTime.Now;
            UpdateTime = CreateTime;
        }

        #region 标识

        /// <summary>编号（采集、导入时为 Guid）</summary>
        [ProtoMember(1)]
        public string Id;

        /// <summary>库中编号</summary>
        [ProtoMember(2)]
        public int DbId;

        /// <summary>所属用户</summary>
        [ProtoMember(3)]
        public int UserId;

        /// <summary>自编号（如 ES123）</summary>
        [ProtoMember(4)]
        public string UserDefineCode;

        /// <summary>房源编码</summary>
        [ProtoMember(5)]
        public string HouseCode;

        /// <summary>网站上的房源编号（刷新用）</summary>
        [ProtoMember(6)]
        public string RefreshId;

        /// <summary>来源网址</summary>
        [ProtoMember(7)]
        public string CurrentUrl;

        /// <summary>来源网站（英文名）</summary>
        [ProtoMember(8)]
        public string RootPath;

        /// <summary>登记日期，如“20150312”</summary>
        [ProtoMember(9)]
        public string RegDate;

        /// <summary>添加时间</summary>
        [ProtoMember(10)]
        public DateTime CreateTime;

        /// <summary>修改时间</summary>
        [ProtoMember(11)]
        public DateTime UpdateTime;

        /// <summary>下载图片的临时目录</summary>
        [ProtoMember(12)]
        public string TempFilePath;

        /// <summary>导入时对应的发布记录（哪个账号、哪个站点、站点上的编号）；不随房源保存</summary>
        [XmlIgnore]
        public HousePostItem PostItem;

        #endregion

        #region 类型

        /// <summary>出售/出租</summary>
        [ProtoMember(13)]
        public HouseDataType DataType;

        /// <summary>用途</summary>
        [ProtoMember(14)]
        public HouseDataSubType SubType;

        /// <summary>扩展标记，HouseExtType 的位和</summary>
        [ProtoMember(15)]
        public int HouseExtType;

        /// <summary>用途名称，如“普通住宅”。</summary>
        public string SubTypeName
        {
            get
            {
                // Any value not listed here, including numbers outside the enum, gives "其他".
                switch (SubType)
                {
                    case HouseDataSubType.House: return "普通住宅";
                    case HouseDataSubType.Villa: return "别墅";
                    case HouseDataSubType.Shop: return "商铺";
                    case HouseDataSubType.Office: return "写字楼";
                    case HouseDataSubType.Factory: return "厂房";
                    case HouseDataSubType.WareHouse: return "仓库";
                    case HouseDataSubType.Ground: return "土地";
                    case HouseDataSubType.Park: return "车位";
                    case HouseDataSubType.Apartment: return "公寓";
                    case HouseDataSubType.Qiugou: return "求购";
                    default: return "其他";
                }
            }
        }

        /// <summary>厂房、仓库、土地、车位（非住宅、商铺、写字楼）。</summary>
        public bool IsOtherHouse
        {
            get
            {
                // Apartment, Qiugou and the residential, shop and office kinds all give false.
                return SubType == HouseDataSubType.Factory || SubType == HouseDataSubType.WareHouse
                    || SubType == HouseDataSubType.Ground || SubType == HouseDataSubType.Park;
            }
        }

        #endregion

        #region 文字

        /// <summary>标题</summary>
        [ProtoMember(16)]
        public string Title;

        /// <summary>描述（HTML）</summary>
        [ProtoMember(17)]
        public string Content;

        /// <summary>小区（楼盘）名称</summary>
        [ProtoMember(18)]
        public string AreaName;

        /// <summary>地段（板块）</summary>
        [ProtoMember(19)]
        public string CommName;

        /// <summary>行政区域（区县）</summary>
        [ProtoMember(20)]
        public string Wymc;

        /// <summary>地址</summary>
        [ProtoMember(21)]
        public string Address;

        /// <summary>交通（标签）</summary>
        [ProtoMember(22)]
        public string Traffic;

        /// <summary>地图坐标“x,y”</summary>
        [ProtoMember(23)]
        public string MapInfo;

        /// <summary>热点区域（标签）</summary>
        [ProtoMember(24)]
        public string RDQY;

        /// <summary>对口小学</summary>
        [ProtoMember(25)]
        public string School;

        /// <summary>对口初中</summary>
        [ProtoMember(26)]
        public string MiddleSchool;

        /// <summary>物业公司</summary>
        [ProtoMember(27)]
        public string PropCompany;

        /// <summary>临时业主名</summary>
        [ProtoMember(28)]
        public string TempCustomerName;

        /// <summary>临时业主电话</summary>
        [ProtoMember(29)]
        public string TempCustomerTel;

        /// <summary>状态（有效、重点推荐…）</summary>
        [ProtoMember(30)]
        public string Status = string.Empty;

        /// <summary>朝向</summary>
        [ProtoMember(31)]
        public string HouseOri;

        /// <summary>装修</summary>
        [ProtoMember(32)]
        public string FitmentType;

        /// <summary>产权</summary>
        [ProtoMember(33)]
        public string Privilege;

        /// <summary>产权年限</summary>
        [ProtoMember(34)]
        public string PrivilegeYear;

        /// <summary>房屋类型</summary>
        [ProtoMember(35)]
        public string BuildType;

        /// <summary>交易性质</summary>
        [ProtoMember(36)]
        public string Jyxz;

        /// <summary>建筑结构</summary>
        [ProtoMember(37)]
        public string Jzjg;

        /// <summary>建筑形式</summary>
        [ProtoMember(38)]
        public string JZWX;

        /// <summary>是否出租中（“是”/“否”）</summary>
        [ProtoMember(39)]
        public string IsRent;

        /// <summary>CheckBaseInfo 失败的原因</summary>
        [XmlIgnore]
        public string LastMessage;

        /// <summary>描述的纯文字（去掉 HTML，换行保留）。</summary>
        public string ContentText
        {
            // Recomputed through HtmlToText on every access; nothing is cached.
            get { return HtmlToText(Content); }
        }

        /// <summary>给客户看的描述：描述的纯文字。</summary>
        public string CustomerContent
        {
            get { return ContentText; }
        }

        /// <summary>朝向的短写，“朝南”→“南”，“南北通透”→“南北”。</summary>
        public string ShortHouseOri
        {
            get
            {
                if (string.IsNullOrEmpty(HouseOri))
                    return string.Empty;
                // Every occurrence is removed, wherever it sits, so "东南向" becomes "东南" and "南北通透"
                // becomes "南北".
                return HouseOri.Replace("朝", "").Replace("向", "").Replace("通透", "").Trim();
            }
        }

        /// <summary>装修的短写：毛坯、简装、中装、精装、豪装；认不出的原样。</summary>
        public string ShortFitmentType
        {
            get
            {
                string f = FitmentType;
                if (string.IsNullOrEmpty(f))
                    return string.Empty;
                // The first matching test wins, so order matters. "豪华精装" gives "豪装" because 豪 is
                // tested before 精, and "中等装修" gives "中装".
                if (f.Contains("毛坯") || f.Contains("清水"))
                    return "毛坯";
                if (f.Contains("豪"))
                    return "豪装";
                if (f.Contains("精"))
                    return "精装";
                if (f.Contains("中"))
                    return "中装";
                if (f.Contains("简"))
                    return "简装";
                return f.Trim();
            }
        }

        /// <summary>赶集网的装修写法：毛坯、简单装修、中等装修、精装修、豪华装修。</summary>
        public string ShortGanjiFitmentType
        {
            get
            {
                // Values not mapped here pass through, so "毛坯" and unrecognised text stay as the
                // short form gives them.
                switch (ShortFitmentType)
                {
                    case "简装": return "简单装修";
                    case "中装": return "中等装修";
                    case "精装": return "精装修";
                    case "豪装": return "豪华装修";
                    default: return ShortFitmentType;
                }
            }
        }

        #endregion

        #region 数字

        /// <summary>价格：出售为万元，出租为元/月</summary>
        [ProtoMember(40)]
        public float Price;

        /// <summary>建筑（产证）面积</summary>
        [ProtoMember(41)]
        public float BuildArea;

        /// <summary>使用面积</summary>
        [ProtoMember(42)]
        public float UseArea;

        /// <summary>物业费</summary>
        [ProtoMember(43)]
        public float PropFee;

        /// <summary>服务费</summary>
        [ProtoMember(44)]
        public float ServiceCharge;

        /// <summary>采暖费</summary>
        [ProtoMember(45)]
        public float HeatingCharge;

        /// <summary>层高</summary>
        [ProtoMember(46)]
        public float FloorHeight;

        /// <summary>建筑年代（年份，如 2005）</summary>
        [ProtoMember(47)]
        public int HouseAge;

        /// <summary>房龄（年），由建筑年代算出；未填年代时为 0。</summary>
        public int HouseAgeShort
        {
            // Current year minus the construction year, so a house built ten years ago gives 10. A
            // year later than now is clamped to 0, and an unset year of 0 gives 0.
            get { return HouseAge > 0 ? Math.Max(0, DateTime.Now.Year - HouseAge) : 0; }
        }

        /// <summary>跟进次数</summary>
        [ProtoMember(48)]
        public int FlowCount;

        /// <summary>带看次数</summary>
        [ProtoMember(49)]
        public int DaikanCount;

        /// <summary>是否查重（1 查）</summary>
        [ProtoMember(50)]
        public int IsCheckRepeat;

        #endregion

        #region 标记

        [ProtoMember(51)]
        public bool IsNewHouse;

        [ProtoMember(52)]
        public bool IsOverFiveYear;

        /// <summary>可分割</summary>
        [ProtoMember(53)]
        public bool IsDivisi;

        /// <summary>唯一住房</summary>
        [ProtoMember(54)]
        public bool IsResidence;

        /// <summary>他人代理</summary>
        [ProtoMember(55)]
        public bool IsOtherAgent;

        /// <summary>有钥匙</summary>
        [ProtoMember(56)]
        public bool IsHaveKey;

        /// <summary>已发布过</summary>
        [ProtoMember(57)]
        public bool HasPosted;

        /// <summary>发布后自动删除</summary>
        [ProtoMember(58)]
        public bool IsAutoDelete;

        /// <summary>保存的“有图”标记（列表只读库时凭它显示）</summary>
        [ProtoMember(59)]
        public bool isMorePic;

        /// <summary>有图：有图片，或保存时已标为有图。</summary>
        public bool IsMorePic
        {
            // Builds the merged AllImages list on each call just to count it.
            get { return AllImages.Count > 0 || isMorePic; }
        }

        #endregion

        #region 组成部分

        /// <summary>
        /// Each part starts as a new object, so a house built by the constructor has no null parts.
        /// </summary>
        [ProtoMember(60)]
        public HouseType HouseType = new HouseType();

        [ProtoMember(61)]
        public HouseFloor HouseFloor = new HouseFloor();

        [ProtoMember(62)]
        public RentData RentData = new RentData();

        [ProtoMember(63)]
        public VillaData VillaData = new VillaData();

        [ProtoMember(64)]
        public ShopData ShopData = new ShopData();

        [ProtoMember(65)]
        public OfficeData OfficeData = new OfficeData();

        [ProtoMember(66)]
        public CustomerData CustomerData = new CustomerData();

        #endregion

        #region 图片

        /// <summary>房源图</summary>
        [ProtoMember(67)]
        public List<HouseImage> Images = new List<HouseImage>();

        /// <summary>户型图</summary>
        [ProtoMember(68)]
        public List<HouseImage> HouseTypeImages = new List<HouseImage>();

        /// <summary>小区图</summary>
        [ProtoMember(69)]
        public List<HouseImage> AreaImages = new List<HouseImage>();

        /// <summary>图片总数（下载图片时用）</summary>
        [XmlIgnore]
        public int TotalImageCount;

        /// <summary>
        /// On an instance it is changed only by UpdateImageCount, atomically. Clone's reflection
        /// pass carries the current count over to the copy.
        /// </summary>
        private int _curImageCount;

        /// <summary>已处理的图片数</summary>
        public int CurImageCount
        {
            get { return _curImageCount; }
        }

        /// <summary>已处理的图片数加一（各下载线程调用），返回加一后的数。</summary>
        public int UpdateImageCount()
        {
            // Interlocked.Increment returns the new value, so concurrent threads each get a
            // distinct number, such as 3 of TotalImageCount.
            return Interlocked.Increment(ref _curImageCount);
        }

        /// <summary>房源图、户型图、小区图依次连成的新列表。</summary>
        public List<HouseImage> AllImages
        {
            get
            {
                // A new list is built on every call, so adding to or removing from it leaves the
                // house's own lists unchanged. Null lists are skipped.
                List<HouseImage> list = new List<HouseImage>();
                if (Images != null) list.AddRange(Images);
                if (HouseTypeImages != null) list.AddRange(HouseTypeImages);
                if (AreaImages != null) list.AddRange(AreaImages);
                return list;
            }
        }

        /// <summary>
        /// 全部图片中除去用户的默认图片（HouseUserHelper.DefaultImage，同一对象或同一本地文件），
        /// 下载、导出只处理房源自己的图片。
        /// </summary>
        public List<HouseImage> AllImagesWithoutDefault
        {
            get
            {
                // An image is dropped when it is the default image object itself. It is also
                // dropped when the default has a non-empty local file and this image points to the
                // same file.
                HouseImage def = HouseUserHelper.DefaultImage;
                List<HouseImage> list = AllImages;
                if (def != null)
                    list.RemoveAll(img => img == def || (img != null && !string.IsNullOrEmpty(def.LocalImage) && img.LocalImage == def.LocalImage));
                return list;
            }
        }

        /// <summary>
        /// 按类别把图片放进房源图、户型图或小区图；没有地址的和已有同一地址的不加。
        /// </summary>
        public void AddPictureByHouseImage(HouseImage image)
        {
            // An image must carry a web address or a local file; if both are empty it is ignored.
            if (image == null || (string.IsNullOrEmpty(image.Image) && string.IsNullOrEmpty(image.LocalImage)))
                return;
            // A duplicate needs both the web address and the local file to match, so the same URL
            // with a different local file is still added.
            foreach (HouseImage item in AllImages)
            {
                if (item.Image == image.Image && item.LocalImage == image.LocalImage)
                    return;
            }
            // The House category goes to the floor-plan list and Area to the area list. Every
            // other category, including Normal, goes to Images.
            if (image.ImageType == HouseImageEnum.House)
                HouseTypeImages.Add(image);
            else if (image.ImageType == HouseImageEnum.Area)
                AreaImages.Add(image);
            else
                Images.Add(image);
        }

        /// <summary>
        /// 把网页元素中的图片（img 的 src，标题取 alt 或 title）加为房源图。
        /// </summary>
        protected void AddPicture(System.Windows.Forms.HtmlElement element)
        {
            if (element == null)
                return;
            List<System.Windows.Forms.HtmlElement> imgs = new List<System.Windows.Forms.HtmlElement>();
            // Accepts either an img element itself or any container, whose descendant img elements
            // are all collected.
            if (string.Equals(element.TagName, "img", StringComparison.OrdinalIgnoreCase))
                imgs.Add(element);
            else
                foreach (System.Windows.Forms.HtmlElement img in element.GetElementsByTagName("img"))
                    imgs.Add(img);
            foreach (System.Windows.Forms.HtmlElement img in imgs)
            {
                HouseImage image = new HouseImage();
                image.Image = img.GetAttribute("src");
                image.Title = img.GetAttribute("alt");
                if (string.IsNullOrEmpty(image.Title))
                    image.Title = img.GetAttribute("title");
                // Marked Normal so AddPictureByHouseImage files them under Images.
                image.ImageType = HouseImageEnum.Normal;
                AddPictureByHouseImage(image);
            }
        }

        #endregion

        #region 解析

        /// <summary>
        /// Both the full-width and the ASCII colon count as separators.
        /// </summary>
        static readonly char[] Colons = new char[] { '：', ':' };

        /// <summary>“名称：内容”一行的名称（第一个冒号前）；没有冒号时为空串。</summary>
        public static string GetTitle(string line)
        {
            if (string.IsNullOrEmpty(line))
                return string.Empty;
            // The first colon of either kind splits the line, so "面积：89平米" gives the name "面积" and
            // the content "89平米".
            int i = line.IndexOfAny(Colons);
            return i < 0 ? string.Empty : line.Substring(0, i).Trim();
        }

        /// <summary>“名称：内容”一行的内容（第一个冒号后）；没有冒号时为整行。</summary>
        public static string GetInfo(string line)
        {
            if (string.IsNullOrEmpty(line))
                return string.Empty;
            int i = line.IndexOfAny(Colons);
            return (i < 0 ? line : line.Substring(i + 1)).Trim();
        }

        static float FirstNumber(string info)
        {
            if (string.IsNullOrEmpty(info))
                return 0;
            // Commas of both widths are removed first, so "3,000元/月" becomes "3000元/月" and parses
            // as 3000. Only the first number counts: "5/18层" gives 5. A minus sign isn't matched,
            // so "-2" gives 2. Invariant culture keeps '.' as the decimal point whatever the
            // system locale.
            Match m = Regex.Match(info.Replace(",", "").Replace("，", ""), @"\d+(\.\d+)?");
            float v;
            if (m.Success && float.TryParse(m.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                return v;
            return 0;
        }

        /// <summary>
        /// 价格文字中的数，如“120万”→120，“3,000元/月”→3000；单位不换算（出售按万、出租按元/月填写）；没有数时为 0。
        /// </summary>
        public float GetPrice(string info)
        {
            // Returns the number as written; "120万" gives 120 with no unit conversion.
            return FirstNumber(info);
        }

        /// <summary>面积文字中的数，如“89.5平米”→89.5；没有数时为 0。</summary>
        public float GetAreaSize(string info)
        {
            return FirstNumber(info);
        }

        /// <summary>解析楼层文字（同 HouseFloor.Create1），只改认出的数。</summary>
        public void ParseFloor(string info, ref int proFloor, ref int floorNum)
        {
            // A 0 from Create1 is treated as "not found", so the caller's existing value is kept
            // for that part.
            HouseFloor floor = HouseFloor.Create1(info);
            if (floor.ProFloor != 0)
                proFloor = floor.ProFloor;
            if (floor.FloorNum != 0)
                floorNum = floor.FloorNum;
        }

        static string HtmlToText(string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;
            // Script and style blocks are removed with their contents first; otherwise their code
            // would survive as text once tags are stripped. \1 requires the same closing tag name,
            // Singleline lets the match span lines, and the lazy .*? stops at the first close.
            string s = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1\s*>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Line breaks and paragraph or div ends become CRLF before all remaining tags are
            // dropped, so the line structure survives.
            s = Regex.Replace(s, @"<br\s*/?>|</p\s*>|</div\s*>", "\r\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<[^>]*>", "");
            // Entities are decoded only after tag stripping, so an encoded "&lt;" ends as a
            // literal "<" instead of being removed as a tag. Non-breaking spaces become plain
            // spaces.
            return HttpUtility.HtmlDecode(s).Replace('\u00a0', ' ').Trim();
        }

        #endregion

        #region 检查、复制、过滤

        /// <summary>
        /// 基本信息是否齐全（编辑窗体保存前对数据的检查）：区域、地段、小区，价格、面积大于 0，
        /// 住宅和别墅的室数，住宅、别墅、商铺、写字楼的楼层和装修，楼层不大于总楼层，标题至少 6 个字，描述不空。
        /// 不齐时返回 false，原因在 LastMessage。
        /// </summary>
        public bool CheckBaseInfo()
        {
            // Set on every call, so a passing check clears an earlier reason back to null.
            LastMessage = GetBaseInfoError();
            return LastMessage == null;
        }

        string GetBaseInfoError()
        {
            // Rules using sub compare the numeric enum value. sub < 2 covers the two lowest
            // HouseDataSubType values and sub < 4 the four lowest, so these rules depend on the
            // enum's member order.
            int sub = (int)SubType;
            if (string.IsNullOrEmpty(Wymc))
                return "行政区域必须填";
            if (string.IsNullOrEmpty(CommName))
                return "地段必须填";
            // A name of only spaces fails.
            if (string.IsNullOrEmpty(AreaName) || AreaName.Trim().Length == 0)
                return "小区名称必填";
            // The threshold is 1, so a price of 0.5 is rejected; the same holds for BuildArea
            // below.
            if (Price < 1)
                return (DataType == HouseDataType.Rent ? "租金" : "售价") + "必须大于0";
            if (BuildArea < 1)
                return "产证面积必须大于0";
            if (sub < 2 && HouseType.RoomCount < 1)
                return "户型-室必须大于0";
            if (sub < 4 && HouseFloor.ProFloor == 0)
                return "楼层必填数不能为0";
            if (sub < 4 && HouseFloor.FloorNum == 0)
                return "总楼层不能为0";
            // Applies to every use. 5 of 18 passes, 19 of 18 fails, and 0 of 0 passes for kinds
            // that skip the two checks above.
            if (HouseFloor.ProFloor > HouseFloor.FloorNum)
                return "楼层不能大于总楼层";
            if (sub < 4 && string.IsNullOrEmpty(FitmentType))
                return "装修情况必填";
            // Length counts characters after trimming, so six Chinese characters pass and five
            // fail.
            if (string.IsNullOrEmpty(Title) || Title.Trim().Length < 6)
                return "房源标题不能少于6个字";
            if (string.IsNullOrEmpty(Content))
                return "房源描述必填";
            return null;
        }

        /// <summary>
        /// 复制一份：各组成部分、图片列表和图片都是新的，改副本不动原房源。
        /// isDeep 为 true 时（另存为新房源）图片的库中编号清零，保存时当作新图片。
        /// 副本总是 HouseData 本身（采集类的实例复制后也能用 XmlSerializer / protobuf-net 保存）。
        /// </summary>
        public HouseData Clone(bool isDeep)
        {
            HouseData d = new HouseData();
            // Copies every instance field declared in HouseData, public and private, including
            // PostItem, LastMessage and the image counter. Reference fields are shared at this
            // point until replaced below. Fields a subclass adds are not read, and the copy is a
            // plain HouseData.
            foreach (FieldInfo f in typeof(HouseData).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(d, f.GetValue(this));
            if (HouseType != null)
                d.HouseType = HouseType.Copy();
            if (HouseFloor != null)
                d.HouseFloor = new HouseFloor { ProFloor = HouseFloor.ProFloor, FloorNum = HouseFloor.FloorNum };
            if (RentData != null)
            {
                // Rent details are rebuilt field by field with a new HouseHave list, so list edits
                // on the copy don't reach the original.
                d.RentData = new RentData
                {
                    HouseHave = CopyList(RentData.HouseHave),
                    RentType = RentData.RentType,
                    Restrict = RentData.Restrict,
                    Room = RentData.Room,
                    YjhTitle = RentData.YjhTitle
                };
                // Payment is recreated when present; a null payment stays null.
                d.RentData.Payment = RentData.Payment == null ? null
                    : new HousePayment { PayNum = RentData.Payment.PayNum, DepositNum = RentData.Payment.DepositNum };
            }
            if (VillaData != null)
            {
                d.VillaData = VillaData.Copy();
                // After Copy, each list field is replaced with a new list. A null list becomes an
                // empty one.
                d.VillaData.HaveList = CopyList(VillaData.HaveList);
            }
            if (ShopData != null)
            {
                d.ShopData = ShopData.Copy();
                d.ShopData.BaseService = CopyList(ShopData.BaseService);
                d.ShopData.AimOperastion = CopyList(ShopData.AimOperastion);
            }
            if (OfficeData != null)
            {
                d.OfficeData = OfficeData.Copy();
                d.OfficeData.BaseService = CopyList(OfficeData.BaseService);
            }
            if (CustomerData != null)
                d.CustomerData = CustomerData.Copy();
            // Each image list is rebuilt from new HouseImage objects. With isDeep, Id is 0 in
            // every copy.
            d.Images = CopyImages(Images, isDeep);
            d.HouseTypeImages = CopyImages(HouseTypeImages, isDeep);
            d.AreaImages = CopyImages(AreaImages, isDeep);
            return d;
        }

        static List<string> CopyList(List<string> list)
        {
            // Never returns null, so copied parts always end up with a list.
            return list == null ? new List<string>() : new List<string>(list);
        }

        static List<HouseImage> CopyImages(List<HouseImage> list, bool isDeep)
        {
            List<HouseImage> copy = new List<HouseImage>();
            if (list == null)
                return copy;
            foreach (HouseImage img in list)
            {
                // Null entries are dropped, so a copied list can be shorter than the source.
                if (img == null)
                    continue;
                copy.Add(new HouseImage { Id = isDeep ? 0 : img.Id, Image = img.Image, LocalImage = img.LocalImage, Title = img.Title, ImageType = img.ImageType });
            }
            return copy;
        }

        /// <summary>
        /// 清理从网站导入的房源：文字去首尾空白，标题去 HTML，描述去掉脚本、样式、框架和链接标签。
        /// </summary>
        public void Filter()
        {
            // The title goes through HtmlToText, so tags are removed, entities are decoded, and a
            // <br> becomes a line break.
            Title = HtmlToText(Title);
            // Trim keeps null fields null instead of turning them into empty strings.
            AreaName = Trim(AreaName);
            CommName = Trim(CommName);
            Wymc = Trim(Wymc);
            Address = Trim(Address);
            HouseOri = Trim(HouseOri);
            FitmentType = Trim(FitmentType);
            if (!string.IsNullOrEmpty(Content))
            {
                // Script, style and iframe blocks are removed with their contents. Then the
                // remaining opening and closing tags of a, iframe, script and style are stripped,
                // keeping link text: "<a href=x>看房</a>" becomes "看房". \b stops tags such as <abbr>
                // or <address> from matching "a".
                string s = Regex.Replace(Content, @"<(script|style|iframe)[^>]*>.*?</\1\s*>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                s = Regex.Replace(s, @"</?(a|iframe|script|style)\b[^>]*>", "", RegexOptions.IgnoreCase);
                Content = s.Trim();
            }
        }

        static string Trim(string s)
        {
            return s == null ? null : s.Trim();
        }

        #endregion

        #region 从网页读取（采集类重写）

        /// <summary>从出售房源页读出数据。</summary>
        public virtual void GetSellData(WebBrowser browser)
        {
        }

        /// <summary>从出租房源页读出数据。</summary>
        public virtual void GetRentData(WebBrowser browser)
        {
        }

        /// <summary>按类型读出：出租调 GetRentData，其余调 GetSellData。</summary>
        public virtual void GetData(HouseDataType type, WebBrowser browser)
        {
            // DataType is set before reading so overrides can consult it. Every type other than
            // Rent reads the sell page.
            DataType = type;
            if (type == HouseDataType.Rent)
                GetRentData(browser);
            else
                GetSellData(browser);
        }

        /// <summary>从内置浏览器读出：交给它里面的 WinForms 浏览器（Kernel）。</summary>
        public virtual void GetData(HouseDataType type, WebInfoExtracter.IDddWebBrowser browser)
        {
            // The as cast passes null to the overrides when the browser is null or its Kernel is
            // not a WinForms WebBrowser.
            GetData(type, browser == null ? null : browser.Kernel as WebBrowser);
        }

        /// <summary>截取页面图片（如电话图）时的位置；默认不改。</summary>
        public virtual void GetCapturePostion(Image portrait, ref int x, ref int y)
        {
        }

        /// <summary>读出的数据是否可用；默认检查基本信息。</summary>
        public virtual bool Check(out string msg)
        {
            // msg is null when the check passes and holds the first failing rule's message
            // otherwise.
            bool ok = CheckBaseInfo();
            msg = LastMessage;
            return ok;
        }

        #endregion
    }
}
