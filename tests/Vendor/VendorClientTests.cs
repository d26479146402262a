/*
 * Runs the program's clients of the vendor server against an in-process VendorServer configured
 * with one agent account, one site keyed privilin and one posting account on that site. The
 * constructor points StringResource.ServerHost at the server and signs in, so each test starts
 * with HouseGlobal.CurrentUser set; Dispose only disposes the server. The tests cover saving and
 * searching follow-ups, the template cache in template.xml, the VIP check and posting rights, the
 * update check, and refused sign-ins. Callback APIs are awaited by pumping messages or by a wait
 * handle, each with a 20-second limit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using HouseClient;
using HouseClient.CouldAres;
using HouseClient.Updater;
using HouseClientHelper;
using HouseCommon;
using Stubs.Vendor;
using Xunit;

namespace HouseClient.Tests.Vendor
{
    /// <summary>
    /// The program's clients of the vendor's server, run against the in-process stand-in after signing in.
    /// They change HouseGlobal and StringResource.ServerHost, so they share one collection.
    /// </summary>
    [Collection("HouseGlobal")]
    public class VendorClientTests : IDisposable
    {
        private readonly VendorServer _server;

        public VendorClientTests()
        {
            VendorConfig config = new VendorConfig();
            config.Account = new VendorUser { UserId = 5, UserName = "agent", Password = "pw", City = "北京" };
            config.Sites.Add(new VendorSite { SiteId = 1, SiteKeyName = "privilin", SiteName = "搜房帮", Price = 100 });
            config.Sites[0].Accounts.Add(new PostWebSiteUser { Id = 11, UserName = "fang", Password = "x" });
            _server = new VendorServer(config, 0);
            // ServerHost takes the server's BaseUrl, so every client below talks to this server
            // instance.
            StringResource.ServerHost = _server.BaseUrl;
            // Sign-in must succeed here, because the follow-up, template and VIP tests read
            // HouseGlobal.CurrentUser.
            Assert.Equal(200, LoginHelper.Login("agent", "pw").Code);
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        [Fact]
        public void FollowUpIsSavedAndListed()
        {
            // The follow-up belongs to house 42, which the search filters on; its Time is
            // HouseGlobal.SrvDateTime.
            HouseFollowUp item = new HouseFollowUp(42, 0) { Type = "电话沟通", Content = "约周六看房", Time = HouseGlobal.SrvDateTime };
            item.UserId = HouseGlobal.CurrentUser.UserId;

            HouseFollowUpAddResult saved = HouseFollowUpM.SaveHouseFollowUp(new HouseFollowUpAddArgs { HouseFollowUp = item });
            HouseFollowUpSearchResult page = HouseFollowUpM.GetHouseFollowUpList(new HouseFollowUpSearchArgs
            {
                HouseId = 42,
                UserId = HouseGlobal.CurrentUser.UserId,
                PageSize = 20,
                PageIndex = 1,
            });

            // One saved item with a page size of 20 gives one item on one page.
            Assert.Equal(200, saved.Code);
            Assert.Equal(1, page.DataCount);
            Assert.Equal(1, page.PageCount);
            Assert.Equal("约周六看房", page.List.Single().Content);
        }

        [Fact]
        public void TemplateListIsFetchedAndCachedThenOnlyNewerOnesAsked()
        {
            string file = Path.Combine(CityManager.UserPath, "template.xml");
            // Removing the cache first makes the first call fetch the whole list; File.Delete does
            // nothing if the file is absent.
            File.Delete(file);
            int uid = HouseGlobal.CurrentUser.UserId;
            _server.Templates.Add(new TemplateItem { Id = 7, Title = "学区房", ConType = "html", ContentHtml = "<p>近地铁</p>", UpdateTime = new DateTime(2020, 1, 1, 10, 0, 0), UserId = uid });

            List<TemplateItem> first = GetTemplateVer();
            XmlDocument doc = new XmlDocument();
            doc.Load(file);

            Assert.Equal("学区房", first.Single().Title);
            // The cache's ver attribute holds the template's UpdateTime, written as yyyy-MM-dd
            // HH:mm:ss.
            Assert.Equal("2020-01-01 10:00:00", doc.DocumentElement.GetAttribute("ver"));

            // A template changed on the server after the cached version is merged into the cache.
            _server.Templates.Add(new TemplateItem { Id = 8, Title = "满五唯一", ConType = "html", UpdateTime = new DateTime(2020, 1, 2), UserId = uid });
            // Template 8 is newer than the cached ver, so the result has cached template 7
            // followed by template 8.
            List<TemplateItem> second = GetTemplateVer();

            Assert.Equal(new[] { "学区房", "满五唯一" }, second.Select(t => t.Title).ToArray());
        }

        /// <summary>
        /// GetTemplateVer answers through a callback and is given InvokeControl to call back on.
        /// Reading Handle creates the control's window, which Control.Invoke needs, and DoEvents
        /// pumps messages until done is set or 20 seconds pass.
        /// </summary>
        private static List<TemplateItem> GetTemplateVer()
        {
            using (Control c = new Control())
            {
                IntPtr handle = c.Handle;
                TemplateHelper.InvokeControl = c;
                List<TemplateItem> result = null;
                bool done = false;
                TemplateHelper.GetTemplateVer(list => { result = list; done = true; });
                Stopwatch sw = Stopwatch.StartNew();
                while (!done && sw.Elapsed < TimeSpan.FromSeconds(20))
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                Assert.True(done, "GetTemplateVer never called back");
                return result;
            }
        }

        [Fact]
        public void UnpaidAccountIsNoVipAndNoSiteMayPost()
        {
            // expiry starts at MaxValue, so the later check proves CheckCurrentUserIsVIP wrote it
            // through ref; for this unpaid account it comes back before the server date.
            DateTime expiry = DateTime.MaxValue;

            bool vip = PostWebSiteManager.CheckCurrentUserIsVIP(ref expiry);

            Assert.False(vip);
            Assert.True(expiry < HouseGlobal.SrvDateTime.Date);
            // The privilin site lists the configured account fang, yet EnabledPost is false.
            PostWebSite site = PostWebSiteManager.Instance.GetPostWebSite("privilin");
            Assert.Equal("fang", site.SiteUsers.Single().UserName);
            Assert.False(site.EnabledPost);
        }

        [Fact]
        public void UpdateCheckAsksForUpgradeWhenTheServerHasANewerVersion()
        {
            // LastVersion is one above the client's ClientVersion, so an upgrade must be reported;
            // the callback sets a ManualResetEvent, which is waited on for up to 20 seconds.
            _server.Config.LastVersion = SystemSettingManager.Setting.ClientVersion + 1;
            bool? needUpgrade = null;
            ManualResetEvent done = new ManualResetEvent(false);

            UpdaterManager.StartUpdater(need => { needUpgrade = need; done.Set(); });

            Assert.True(done.WaitOne(TimeSpan.FromSeconds(20)));
            Assert.True(needUpgrade);
        }

        [Theory]
        [InlineData("agent", "wrong")]
        [InlineData("other", "pw")]
        public void SignInRefusesOtherAccountsAndKeepsTheCurrentUser(string userName, string password)
        {
            // A wrong password and an unknown user must both fail, and Assert.Same checks that the
            // same signed-in user object is still in place.
            HouseUser before = HouseGlobal.CurrentUser;

            LoginResult r = LoginHelper.Login(userName, password);

            Assert.NotEqual(200, r.Code);
            Assert.Same(before, HouseGlobal.CurrentUser);
        }
    }
}
