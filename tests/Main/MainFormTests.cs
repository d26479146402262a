using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using HouseClient.CouldAres;
using HouseCommon;
using Stubs.Vendor;
using Xunit;

namespace HouseClient.Tests.Main
{
    /// <summary>
    /// The start (Program.Run → ClientLoginForm → MainForm) and MainForm's search and post, signed in
    /// against the in-process vendor stand-in under a throw-away account (its user folder is removed after).
    /// </summary>
    [Collection("HouseGlobal")]
    public class MainFormTests : IDisposable
    {
        private readonly HouseUser _previousUser = HouseGlobal.CurrentUser;
        private readonly string _previousHost = StringResource.ServerHost;
        private readonly string _userName = "t_" + Guid.NewGuid().ToString("N");
        private readonly VendorServer _server;

        public MainFormTests()
        {
            VendorConfig config = new VendorConfig();
            config.Account = new VendorUser { UserId = 9, UserName = _userName, Password = "pw", City = "北京" };
            VendorSite site = new VendorSite { SiteId = 31, SiteKeyName = "fangwy", SiteName = "房产网" };
            site.Accounts.Add(new PostWebSiteUser { Id = 1, UserName = "a1", Password = "p1" });
            site.Accounts.Add(new PostWebSiteUser { Id = 2, UserName = "a2", Password = "p2" });
            config.Sites.Add(site);
            _server = new VendorServer(config, 0);
            StringResource.ServerHost = _server.BaseUrl;
            HouseGlobal.SrvDateTime = DateTime.Now;
        }

        public void Dispose()
        {
            _server.Dispose();
            StringResource.ServerHost = _previousHost;
            HouseGlobal.CurrentUser = _previousUser;
            string path = Path.Combine(Path.Combine(CityManager.CurrentPath, "Users"), _userName);
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        private static T Field<T>(object o, string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        private static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
        }

        private static T WaitFor<T>(Func<T> get, int seconds = 30) where T : class
        {
            Stopwatch sw = Stopwatch.StartNew();
            T value;
            while ((value = get()) == null && sw.Elapsed < TimeSpan.FromSeconds(seconds))
            {
                Thread.Sleep(50);
            }
            return value;
        }

        private static HouseData Sale(string title, float price)
        {
            HouseData d = new HouseData();
            d.DataType = HouseDataType.Sell;
            d.Title = title;
            d.AreaName = "翠苑";
            d.Price = price;
            d.BuildArea = 90;
            return d;
        }

        // Program.Run runs its own message loop, so it gets a UI thread of its own; the test reaches
        // the login form through Invoke. An empty user name is refused; agent's sign-in shows MainForm.
        [Fact]
        public void StartSignsInThroughTheLoginFormAndShowsMainForm()
        {
            string skip = Path.Combine(CityManager.CurrentPath, "notupgrade.txt");
            bool madeSkip = !File.Exists(skip);
            File.WriteAllText(skip, string.Empty);
            MainForm.Instance = null;
            Thread ui = new Thread(() => HouseClient.Program.Run(new string[0]));
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            try
            {
                ClientLoginForm login = WaitFor(() => Application.OpenForms.OfType<ClientLoginForm>().FirstOrDefault(f => f.IsHandleCreated));
                Assert.NotNull(login);
                Action<string, string> signIn = (user, password) => login.Invoke((MethodInvoker)delegate
                {
                    login.Controls["txtUserName"].Text = user;
                    login.Controls["txtPassword"].Text = password;
                    ((Button)login.Controls["btnLogin"]).PerformClick();
                });

                signIn(" ", "pw");
                Assert.Null(MainForm.Instance);

                signIn(_userName, "pw");
                MainForm main = WaitFor(() => MainForm.Instance != null && MainForm.Instance.Visible ? MainForm.Instance : null);
                Assert.NotNull(main);
                Assert.Same(login, main.LoginForm);
                Assert.Equal(_userName, HouseGlobal.CurrentUser.UserName);
                Assert.Equal(9, HouseGlobal.CurrentUser.ServerId);

                login.Invoke((MethodInvoker)delegate
                {
                    main.Dispose();
                    login.Dispose();
                    Application.ExitThread();
                });
                Assert.True(ui.Join(10000));
            }
            finally
            {
                if (madeSkip)
                {
                    File.Delete(skip);
                }
            }
        }

        // The sale tab's filters build the WHERE (a price bound drops the dearer listing) and the
        // pager pages the rest.
        [Fact]
        public void SaleTabSearchFiltersAndPagesTheGrid()
        {
            Assert.Equal(200, LoginHelper.Login(_userName, "pw").Code);
            int pageSize = HouseDbHelper.PageSize;
            MainForm main = new MainForm();
            try
            {
                HouseDbHelper.Initial(null);
                HouseData cheap = Sale("翠苑两室", 150);
                HouseData dear = Sale("翠苑三室", 300);
                HouseDbHelper.SaveHouseData(cheap);
                HouseDbHelper.SaveHouseData(dear);
                DataGridView grid = Field<DataGridView>(main, "dataGrid");
                Pager pager = Field<Pager>(main, "pgSell");
                Func<string[]> titles = () => grid.Rows.Cast<DataGridViewRow>().Select(r => ((HouseData)r.Tag).Title).ToArray();

                HouseDbHelper.PageSize = 1;
                Call(main, "btnSearch_Click", null, EventArgs.Empty);
                Assert.Equal(2, pager.TotalPage);
                string first = titles().Single();
                pager.PageIndex = 2;
                Call(main, "btnSearch_Click", null, EventArgs.Empty);
                Assert.NotEqual(first, titles().Single());

                HouseDbHelper.PageSize = 20;
                pager.PageIndex = 1;
                Field<TextBox>(main, "txtAreaName").Text = "翠苑";
                Field<TextBox>(main, "txtEndPrice").Text = "200";
                Call(main, "btnSearch_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "翠苑两室" }, titles());
                Assert.Equal(1, pager.TotalPage);
            }
            finally
            {
                HouseDbHelper.PageSize = pageSize;
                main.Dispose();
            }
        }

        // 系统 → 存储方式 → 网络保存 stays chosen when the login form's keep-alive signs in again
        // (the server still answers the account's own mode).
        [Fact]
        public void KeepAliveKeepsTheSaveModeChosenInTheSession()
        {
            Assert.Equal(200, LoginHelper.Login(_userName, "pw").Code);
            using (ClientLoginForm login = new ClientLoginForm())
            using (SetUserMode mode = new SetUserMode())
            {
                mode.Show();
                mode.Controls.OfType<RadioButton>().Single(r => r.Text.StartsWith("网络保存")).Checked = true;
                mode.Controls.OfType<Button>().Single(b => b.Text == "确定").PerformClick();
                HouseUser before = HouseGlobal.CurrentUser;
                Assert.Equal(HouseSaveMode.Net, before.SaveModel);

                typeof(ClientLoginForm).GetMethod("keepAliveTimer_Tick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(login, new object[] { null, EventArgs.Empty });

                Assert.NotSame(before, HouseGlobal.CurrentUser);
                Assert.Equal(HouseSaveMode.Net, HouseGlobal.CurrentUser.SaveModel);
            }
        }

        // A listing with two follow-ups, one of them a viewing (带客户看房), shows 2 in 跟进 and 1 in 带看,
        // kept locally or in the cloud (there the page comes back through NetSeachHandler).
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FollowUpAndViewingColumnsCountTheListingsFollowUps(bool cloud)
        {
            Assert.Equal(200, LoginHelper.Login(_userName, "pw").Code);
            MainForm main = new MainForm();
            try
            {
                HouseDbHelper.Initial(null);
                HouseData house = Sale("翠苑两室", 150);
                if (cloud)
                {
                    HouseGlobal.CurrentUser.SaveModel = HouseSaveMode.Cloud;
                    house.DbId = 31;
                    _server.Houses.Add(house);
                    CouldHelper.InvokeControl = main;
                    CouldHelper.Handler = main.NetSeachHandler;
                    main.CreateControl();
                }
                else
                {
                    HouseDbHelper.SaveHouseData(house);
                }
                foreach (string type in new[] { "电话沟通", "带客户看房" })
                {
                    HouseFollowUp item = new HouseFollowUp(house.DbId, 9) { Type = type, Content = type, Time = DateTime.Now };
                    Assert.Equal(200, HouseFollowUpM.SaveHouseFollowUp(new HouseFollowUpAddArgs { HouseFollowUp = item }).Code);
                }
                DataGridView grid = Field<DataGridView>(main, "dataGrid");

                Call(main, "btnSearch_Click", null, EventArgs.Empty);
                Stopwatch sw = Stopwatch.StartNew();
                Func<DataGridViewRow> row = () => grid.Rows.Cast<DataGridViewRow>().SingleOrDefault(r => r.Tag != null);
                while (row() == null && sw.Elapsed < TimeSpan.FromSeconds(10))
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }

                Assert.Equal("2", row().Cells["FlowCount"].Value);
                Assert.Equal("1", row().Cells["DaikanCount"].Value);
            }
            finally
            {
                CouldHelper.Handler = null;
                CouldHelper.InvokeControl = null;
                main.Dispose();
            }
        }

        // PostHouse's BeginPost with the site dialog's choice (the unpaid account can't pick a site in
        // SelectPostSite, so its choice is set directly): every account of the site gets every listing.
        [Fact]
        public void BeginPostQueuesEachListingForEachAccountOfTheChosenSite()
        {
            Assert.Equal(200, LoginHelper.Login(_userName, "pw").Code);
            MainForm main = new MainForm();
            SelectPostSite dialog = new SelectPostSite();
            PostHouseDataManager manager = PostHouseDataManager.Instance;
            ICreatePostBase create = PostHouseDataManager.CreatePostHandler;
            // no site is reached: the queue ends each account with "not supported"
            PostHouseDataManager.CreatePostHandler = key => null;
            try
            {
                manager.Clear();
                HouseDbHelper.Initial(null);
                List<HouseData> listings = new List<HouseData> { Sale("翠苑两室", 150), Sale("翠苑三室", 300) };
                listings.ForEach(d => HouseDbHelper.SaveHouseData(d));
                PostWebSite site = PostWebSiteManager.Instance.GetPostWebSite("fangwy");
                typeof(SelectPostSite).GetField("_selectSiteList", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(dialog, new List<PostWebSite> { site });
                typeof(MainForm).GetField("curPostForm", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(main, dialog);
                typeof(MainForm).GetField("_tempPostList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(main, listings);

                Call(main, "BeginPost");

                List<HouseTaskInfo> queued = manager.TaskList;
                Assert.All(queued, t => Assert.Equal(PostAction.Normal, t.Action));
                Assert.Equal(new[] { "a1:翠苑三室", "a1:翠苑两室", "a2:翠苑三室", "a2:翠苑两室" }.OrderBy(s => s),
                    queued.Select(t => t.User.UserName + ":" + t.Data.Title).OrderBy(s => s));
                Stopwatch sw = Stopwatch.StartNew();
                while (manager.IsRun && sw.Elapsed < TimeSpan.FromSeconds(20))
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Assert.False(manager.IsRun);
            }
            finally
            {
                manager.Clear();
                LasterPostStatus.Instance.Clear();
                PostHouseDataManager.CreatePostHandler = create;
                dialog.Dispose();
                main.Dispose();
            }
        }
    }
}
