using System;
using System.Reflection;
using System.Windows.Forms;
using HouseClient.CouldAres;
using HouseCommon;
using Stubs.Vendor;
using Xunit;

namespace HouseClient.Tests.Refresh
{
    /// <summary>
    /// "网站直接刷新" for a signed-in unpaid account (vendor stand-in): the site's EnabledPost gate.
    /// </summary>
    [Collection("HouseGlobal")]
    public class AdvanceRefreshFormTests : IDisposable
    {
        private readonly VendorServer _server;

        public AdvanceRefreshFormTests()
        {
            VendorConfig config = new VendorConfig();
            config.Account = new VendorUser { UserId = 5, UserName = "agent", Password = "pw", City = "北京" };
            config.Sites.Add(new VendorSite { SiteId = 3, SiteKeyName = "58vip", SiteName = "58网邻通", Price = 100 });
            config.Sites[0].Accounts.Add(new PostWebSiteUser { Id = 11, UserName = "wlt", Password = "x" });
            _server = new VendorServer(config, 0);
            StringResource.ServerHost = _server.BaseUrl;
            Assert.Equal(200, LoginHelper.Login("agent", "pw").Code);
            PostWebSiteManager.Instance.ClearCachePostList();
        }

        public void Dispose()
        {
            PostWebSiteManager.Instance.ClearCachePostList();
            _server.Dispose();
        }

        private static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        [Fact]
        public void UnpaidSite_RefusesToLogIn()
        {
            FangwyPost post = new FangwyPost();
            AdvanceRefreshForm.CreateSiteHandler = key => post;
            using (AdvanceRefreshForm form = new AdvanceRefreshForm())
            {
                form.Show();
                ComboBox sites = Field<ComboBox>(form, "cbSites");
                ComboBox accounts = Field<ComboBox>(form, "cbAccounts");
                sites.SelectedItem = "58网邻通";
                accounts.SelectedIndex = 0;

                Field<Button>(form, "txtBind").PerformClick();

                Assert.Equal("wlt", form.WebSiteUser.UserName);
                Assert.False(form.WebSite.EnabledPost);
                Assert.Null(post.CurrentSiteUser);
                Assert.Null(post.UserInputImageCode);
                Assert.Empty(Field<TabControl>(form, "tabHouse").TabPages);
            }
        }
    }
}
