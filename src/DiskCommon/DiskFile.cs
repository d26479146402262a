using System;

namespace DiskCommon
{
    /// <summary>
    ///     磁盘文件
    /// </summary>
    public class DiskFile
    {
        public string Id;
        public string Aid;
        public string Pid;
        public string Name;
        public DateTime CreateTime;
        public string Pc;
        /// <summary>
        /// False by default, so an entry counts as a folder unless it is marked as a file.
        /// </summary>
        public bool IsFile = false;
    }
    /// <summary>
    ///     磁盘房源类型
    /// </summary>
    public enum DiskUploadFileType
    {
        /// <summary>
        ///     文件类
        /// </summary>
        File,
        /// <summary>
        ///     房源
        /// </summary>
        HouseData
    }
    /// <summary>
    ///     磁盘信息
    /// </summary>
    public enum DiskUploadHouseType
    {
        /// <summary>
        /// A value of 0 means all kinds, covering both house data and promotion info.
        /// </summary>
        All = 0,
        /// <summary>
        ///     房源数据
        /// </summary>
        HouseData = 1,
        /// <summary>
        ///     推广信息
        /// </summary>
        PostInfo = 2
    }

}
