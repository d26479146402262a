/*
 * Writes one disk error under a throw-away user and reads back that day's Disk_ log from the
 * user's log folder, checking that the source, the exception message and the extra text all
 * appear.
 */
using System;
using System.IO;
using HouseCommon;
using Xunit;

namespace HouseClient.Tests.Globals
{
    [Collection("HouseGlobal")]
    public class LogTests
    {
        // The menu's "open log" opens UserPath\log; 001's DiskLogManager writes its Disk_ file there.
        [Fact]
        public void DiskLogGoesToTheUsersLogFolder()
        {
            using (new UserScope())
            {
                DiskLogManager.Error("DiskHelper.Save", new InvalidOperationException("boom"), "house 12");
                // Built from the signed-in user's CityManager.UserPath and the local date, so it
                // points inside the scope's folder, which UserScope deletes afterwards.
                string file = Path.Combine(Path.Combine(CityManager.UserPath, "log"), "Disk_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
                string text = File.ReadAllText(file);
                Assert.Contains("DiskHelper.Save", text);
                Assert.Contains("house 12", text);
                Assert.Contains("boom", text);
            }
        }
    }
}
