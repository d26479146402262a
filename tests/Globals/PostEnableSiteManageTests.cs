using HouseCommon;
using Xunit;

namespace HouseClient.Tests.Globals
{
    [Collection("HouseGlobal")]
    public class PostEnableSiteManageTests
    {
        // The grids' search type, the next listing number and the posting choices survive a restart
        // and belong to the signed-in user.
        [Fact]
        public void SettingsAreSavedInTheUsersFolder()
        {
            using (new UserScope())
            {
                PostEnableSiteManage.Instance.SellSearchType = 3;
                int no = PostEnableSiteManage.Instance.HouseNo;
                PostEnableSiteManage.Instance.UpdateHouseNo();
                PostEnableSiteManage.Instance.Update(new System.Collections.Generic.List<string> { "gdmm" }, 1, 7, 2);

                using (new UserScope())
                {
                    Assert.Equal(0, PostEnableSiteManage.Instance.SellSearchType);
                    Assert.Equal(0, PostEnableSiteManage.Instance.PostMinute);
                }

                // the other user's visit made Instance reload this user's file
                Assert.Equal(3, PostEnableSiteManage.Instance.SellSearchType);
                Assert.Equal(no + 1, PostEnableSiteManage.Instance.HouseNo);
                Assert.Equal(1, PostEnableSiteManage.Instance.PostType);
                Assert.Equal(7, PostEnableSiteManage.Instance.PostMinute);
                Assert.Equal(2, PostEnableSiteManage.Instance.PostSelectedIndex);
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(CityManager.UserPath, "PostEnableSite.xml")));
            }
        }
    }
}
