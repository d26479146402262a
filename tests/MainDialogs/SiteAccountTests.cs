/*
 * Adds a posting-site account through the EditSiteUser dialog and removes it with
 * EditSiteUser.DeleteSiteUser, checking PostWebSiteManager's cached site list after each step. The
 * constructor starts a VendorServer, points StringResource.ServerHost at it, logs in and fills the
 * cache. Dispose stops the server and clears the cache so later classes do not inherit this site
 * list.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using HouseClient.CouldAres;
using Stubs.Vendor;
using Xunit;

namespace HouseClient.Tests.MainDialogs
{
    /// <summary>
    /// The user's accounts on the posting sites, edited against the vendor stand-in.
    /// </summary>
    [Collection("HouseGlobal")]
    public class SiteAccountTests : IDisposable
    {
        private readonly VendorServer _server;

        public SiteAccountTests()
        {
            VendorConfig config = new VendorConfig();
            // One site with id 1 holding one account, so adding one must bring the count to 2.
            config.Account = new VendorUser { UserId = 5, UserName = "agent", Password = "pw", City = "北京" };
            config.Sites.Add(new VendorSite { SiteId = 1, SiteKeyName = "privilin", SiteName = "搜房帮", Price = 100 });
            config.Sites[0].Accounts.Add(new PostWebSiteUser { Id = 11, UserName = "fang", Password = "x" });
            _server = new VendorServer(config, 0);
            StringResource.ServerHost = _server.BaseUrl;
            // The login must report code 200 before Refresh reads the site list.
            Assert.Equal(200, LoginHelper.Login("agent", "pw").Code);
            PostWebSiteManager.Instance.Refresh();
        }

        public void Dispose()
        {
            _server.Dispose();
            PostWebSiteManager.Instance.ClearCachePostList();
        }

        // An account added in the dialog is saved on the server and the site list shows it after the refresh
        // the dialog triggers; deleting it (as the account manager does) removes it again.
        [Fact]
        public void AccountIsAddedAndDeleted()
        {
            PostWebSite site = PostWebSiteManager.Instance.GetPostWebSite(1);
            bool refreshed = false;
            using (EditSiteUser form = new EditSiteUser())
            {
                form.Show();
                form.PostWebSite = site;
                // The handler is replaced so the test can see that the dialog called it, while it
                // still refreshes the cache that the reads below use.
                form.RefreshHanlder = () => { PostWebSiteManager.Instance.Refresh(); refreshed = true; };
                ComboBox users = (ComboBox)form.Controls.Find("cbUsers", true)[0];
                users.SelectedIndex = users.Items.Count - 1;   // 添加新账号
                // With the new-account entry chosen, these two text boxes carry the values that
                // btnOK sends.
                form.Controls.Find("txtUserName", true)[0].Text = "fang2";
                form.Controls.Find("txtPassword", true)[0].Text = "secret";
                ((Button)form.Controls.Find("btnOK", true)[0]).PerformClick();
            }

            Assert.True(refreshed);
            // Single fails if the account is missing or was added twice.
            PostWebSiteUser added = PostWebSiteManager.Instance.GetPostWebSite(1).SiteUsers.Single(u => u.UserName == "fang2");
            Assert.Equal("secret", added.Password);
            Assert.Equal(2, PostWebSiteManager.Instance.GetPostWebSite(1).SiteUsers.Count);

            // Deleting bypasses the dialog, so the cache stays stale until the explicit Refresh
            // below.
            Assert.Equal(EditSiteUser.Success, EditSiteUser.DeleteSiteUser(added.Id));
            PostWebSiteManager.Instance.Refresh();
            Assert.Equal(new[] { "fang" }, PostWebSiteManager.Instance.GetPostWebSite(1).SiteUsers.Select(u => u.UserName));
        }
    }
}
