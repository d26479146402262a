using System;
using System.IO;
using Aliyun.OSS;
using Xunit;

namespace HouseClient.Tests.Disk
{
    /// <summary>
    /// A listing photo uploaded to the cloud store (Aliyun OSS stand-in: a local folder).
    /// </summary>
    public class OssHelperTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "oss-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so that Dispose can put the shared static back for the tests that follow.
        /// </summary>
        private readonly string _previous = OssClient.StandInFolder;

        public void Dispose()
        {
            OssClient.StandInFolder = _previous;
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        [Fact]
        public void Photo_IsStoredUnder_Year_MonthDay_User_House_Crc()
        {
            OssClient.StandInFolder = _folder;
            OssHelper.Initial("house-bucket", "id", "key");
            HouseData data = new HouseData { RegDate = "20150312", UserId = 7, DbId = 42 };

            OssHelper.UpdateImageHandler(data, "9f3a", new byte[] { 1, 2, 3 });

            // RegDate "20150312" splits into "2015" and "0312". UserId 7 and DbId 42 follow, and
            // the second argument becomes the file name.
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(_folder, "house-bucket", "2015", "0312", "7", "42", "9f3a")));
        }
    }
}
