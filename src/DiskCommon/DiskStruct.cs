using System;

namespace DiskCommon
{
    /// <summary>
    /// 加上统一扩展名
    /// </summary>
    public class DiskBaseFile
    {
        /// <summary>
        /// 文件类型
        /// </summary>
        public DiskUploadFileType Type;
        /// <summary>
        /// 房源类型
        /// </summary>
        public DiskUploadHouseType HouseType;
        /// <summary>
        /// 房源数据版本
        /// </summary>
        public HouseDataVersion DataVersion;
        /// <summary>
        /// 回调处理方法
        /// </summary>
        public HouseClient.Action<bool, string> CallbackHandler;
    }
    /// <summary>
    /// 上传文件信息
    /// </summary>
    public class DiskUploadFile : DiskBaseFile
    {
        /// <summary>
        /// 本地文件全路径
        /// </summary>
        public string FileFullPath;
        /// <summary>
        /// 上传路径
        /// </summary>
        public string UploadPath;

    }
    /// <summary>
    /// 从下载文件信息
    /// </summary>
    public class DiskDownloadFile : DiskBaseFile
    {
        /// <summary>
        /// 服务器上用于下载的路径
        /// </summary>
        public string ServerPath;
    }
}
