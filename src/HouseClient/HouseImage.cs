using System.IO;
using ProtoBuf;

namespace HouseClient
{
    /// <summary>
    /// 房源图片：网上地址（Image）和本地文件（LocalImage）。
    /// </summary>
    [ProtoContract]
    public class HouseImage
    {
        /// <summary>编号</summary>
        [ProtoMember(1)]
        public int Id;

        /// <summary>图片网址</summary>
        [ProtoMember(2)]
        public string Image;

        /// <summary>本地文件路径</summary>
        [ProtoMember(3)]
        public string LocalImage;

        /// <summary>标题</summary>
        [ProtoMember(4)]
        public string Title;

        /// <summary>类别</summary>
        [ProtoMember(5)]
        public HouseImageEnum ImageType;

        /// <summary>
        /// 导出用的文件名：本地文件名前加类别，小区图“小区_”，户型图“户型_”，
        /// 导入时（EncrypHouseDataHelper.ParseHouseData）凭这两个词把图片放回对应列表。
        /// </summary>
        public string HouseLocalName
        {
            get
            {
                string name = string.IsNullOrEmpty(LocalImage) ? string.Empty : Path.GetFileName(LocalImage);
                if (ImageType == HouseImageEnum.Area)
                    return "小区_" + name;
                if (ImageType == HouseImageEnum.House)
                    return "户型_" + name;
                return name;
            }
        }
    }
}
