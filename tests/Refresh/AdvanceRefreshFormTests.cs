/*
 * Tests AdvanceRefreshForm for a vendor account whose one site is unpaid. A VendorServer supplies
 * the account, and a SiteStandIn serves the Sites folder beside this file through HttpClient's
 * proxy. The constructor saves LoginConfig.xml's text, or null when the file is absent, because
 * BindWithTheCode overwrites it; Dispose restores or deletes it. Private controls are reached by
 * reflection through Field, and Pump runs the message loop so the form's background work can
 * finish.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using HouseClient.CouldAres;
using HouseCommon;
using HousePostBaseManager;
using Stubs;
using Stubs.Vendor;
using Xunit;

namespace HouseClient.Tests.Refresh
{
    /// <summary>
    /// "网站直接刷新" for a signed-in unpaid account (vendor stand-in): the site's EnabledPost gate, and behind it
    /// (lifted by the test itself) the login to the back office and its listings (website stand-in, Sites/).
    /// </summary>
    [Collection("HouseGlobal")]
    public class AdvanceRefreshFormTests : IDisposable
    {
        private readonly VendorServer _server;
        /// <summary>
        /// This server reads the Sites folder in place, with no copy, so any page a test adds must
        /// be removed again.
        /// </summary>
        private readonly SiteStandIn _site = new SiteStandIn(Path.Combine(SourceDir(), "Sites"));
        private readonly string _loginConfig = Path.Combine(CityManager.ZalvavanPath, "LoginConfig.xml");
        private readonly string _loginConfigText;

        public AdvanceRefreshFormTests()
        {
            // Null records that the file did not exist, so Dispose deletes it rather than writing
            // text back.
            _loginConfigText = File.Exists(_loginConfig) ? File.ReadAllText(_loginConfig) : null;
            _site.Start();
            HttpClient.ProxyAddress = _site.ProxyAddress;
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
            HttpClient.ProxyAddress = null;
            _site.Dispose();
            if (_loginConfigText == null) File.Delete(_loginConfig); else File.WriteAllText(_loginConfig, _loginConfigText);
        }

        private static string SourceDir([System.Runtime.CompilerServices.CallerFilePath] string file = "")
        {
            return Path.GetDirectoryName(file);
        }

        /// <summary>
        /// Runs Application.DoEvents every 20 ms, up to 1500 times (about 30 s), so the form's
        /// queued UI work runs; the final assert fails if the condition never held.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            for (int i = 0; i < 1500 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        /// <summary>
        /// Reads a private instance field by name; an unknown name makes GetField return null and
        /// the call throw NullReferenceException.
        /// </summary>
        private static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        [Fact]
        public void UnpaidSite_RefusesToLogIn()
        {
            FangwyPost post = new FangwyPost();
            // Returning the test's own poster lets the asserts show that the form never configured
            // it.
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
                // With EnabledPost false, the bind stops before handing the account or a captcha
                // handler to the poster, and no listing tab is created.
                Assert.False(form.WebSite.EnabledPost);
                Assert.Null(post.CurrentSiteUser);
                Assert.Null(post.UserInputImageCode);
                Assert.Empty(Field<TabControl>(form, "tabHouse").TabPages);
            }
        }

        /// <summary>
        /// 58网邻通 with its first account, the gate lifted by the test: 绑定, the code typed into the panel that
        /// comes up and submitted, until the fetch of the listings ends; then the form is handed on.
        /// </summary>
        void BindWithTheCode(Action<AdvanceRefreshForm> fetched)
        {
            // Describes the login form for the key used by the vendor site: its form, field and
            // captcha image names, and the page URL.
            File.WriteAllText(_loginConfig, "<root><site key=\"58vip\" form=\"loginform\" name=\"username\" password=\"password\""
                + " imageCode=\"validcode\" imgId=\"codeimg\"><url>http://fang.vip.58.com/login/</url></site></root>");
            // From here the real factory builds the poster, unlike the unpaid-site test.
            AdvanceRefreshForm.CreateSiteHandler = CreateManager.Create;
            using (AdvanceRefreshForm form = new AdvanceRefreshForm())
            {
                form.Show();
                Field<ComboBox>(form, "cbSites").SelectedItem = "58网邻通";
                Field<ComboBox>(form, "cbAccounts").SelectedIndex = 0;
                // Only the test lifts the unpaid gate.
                form.WebSite.EnabledPost = true;

                Field<Button>(form, "txtBind").PerformClick();
                // The captcha panel appears only once the login page has been loaded.
                Pump(() => Field<Panel>(form, "pnlImageCode").Visible);
                Field<TextBox>(form, "Txt_ImageCode").Text = "7k3p";
                Field<Button>(form, "But_Submit").PerformClick();
                // Waits for the completion text, which is written whether or not every page could
                // be read.
                Pump(() => Field<TextBox>(form, "Lab_Msg").Text == "获取信息完成");
                fetched(form);
            }
        }

        [Fact]
        public void GateLiftedByTheTest_LogsInThroughTheStandIn_WithTheCode_AndListsTheAccountsListings()
        {
            BindWithTheCode(form =>
            {
                // The login page's form went to its action with the account, the code and its hidden input
                // (do.accept), and the lists were read with the session it set.
                Assert.Equal("wlt", _site.Requests.Single(r => r.Url.EndsWith("/login/do")).Field("username"));
                // The later list page was requested with the cookie the login set.
                Assert.Contains("PPU=wlt77", _site.Requests.Single(r => r.Url.EndsWith("/youxian/12/pn2/")).Headers["Cookie"]);
                DataGridView grid = (DataGridView)Field<TabControl>(form, "tabHouse").TabPages[0].Controls[0];
                // The third cell of each row holds the title, in the order the pages list them.
                Assert.Equal(new object[] { "阳光花园三房南北通透", "翠苑二房近地铁", "金地一房精装" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[2].Value));
            });
        }

        [Fact]
        public void ListingPageItCannotRead_StillEndsTheFetch_AndFreesSiteAccountAndBind()
        {
            // The rent tab holds a listing without the refresh checkbox, so reading its id fails.
            string rent = Path.Combine(SourceDir(), "Sites", "fang.vip.58.com", "youxian", "8");
            // This folder is written into the source tree, so the finally block removes it even
            // when the test fails.
            Directory.CreateDirectory(rent);
            File.WriteAllText(Path.Combine(rent, "index.html"), "<html><body><ul class=\"list\"><li><div class=\"t\"><p>"
                + "<a href=\"http://bj.58.com/zufang/27001x.shtml\">运河人家两房</a></p></div></li></ul></body></html>");
            try
            {
                BindWithTheCode(form =>
                {
                    // After the failed read, the bind button and both combo boxes are enabled
                    // again.
                    Assert.True(Field<Button>(form, "txtBind").Enabled);
                    Assert.True(Field<ComboBox>(form, "cbAccounts").Enabled);
                    Assert.True(Field<ComboBox>(form, "cbSites").Enabled);
                });
            }
            finally
            {
                Directory.Delete(rent, true);
            }
        }
    }
}
