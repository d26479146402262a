/*
 * Pairs the house versions that need uploading with those that need downloading; the constructor
 * creates both lists empty, so they can be added to at once.
 */
using System.Collections.Generic;

namespace DiskCommon
{
    /// <summary>
    ///     同步比较对象
    /// </summary>
    public class CompareStruct
    {
        /// <summary>
        ///     需要上传的
        /// </summary>
        public List<HouseDataVersion> UploadList;
        /// <summary>
        ///     需要下载的
        /// </summary>
        public List<HouseDataVersion> DownloadList;

        public CompareStruct()
        {
            UploadList = new List<HouseDataVersion>();
            DownloadList = new List<HouseDataVersion>();
        }
    }
}
