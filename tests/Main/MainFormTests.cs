using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using HouseClient.CouldAres;
using HouseClient.Updater;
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

        // 系统 → 检查更新 → 是 with no updater beside the program: after StartUpdater's message the
        // dialog ends by itself. It runs under a message loop of its own thread, as under MainForm; the
        // message boxes are answered from a timer of that loop.
        [Fact]
        public void UpdateAnswerWithoutUpdaterEndsTheDialog()
        {
            Assert.Equal(200, LoginHelper.Login(_userName, "pw").Code);
            Assert.False(File.Exists(UpdaterManager.UpdaterFileName));
            _server.Config.LastVersion = SystemSettingManager.Setting.ClientVersion + 1;
            List<string> answered = new List<string>();
            bool ended = false;
            Thread ui = new Thread(() =>
            {
                MainForm main = new MainForm();
                Form host = new Form();
                System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 };
                answer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != host && f != main && f.Visible && !(f is CheckUpdaterForm)).ToList())
                    {
                        answered.Add(f.Text);
                        f.DialogResult = DialogResult.Yes;
                    }
                };
                host.Shown += (s, e) =>
                {
                    answer.Start();
                    Call(main, "MenuClicked", new HouseMenuItem { Key = "CheckUpgrade", Text = "检查更新" });
                    ended = true;
                    answer.Dispose();
                    main.Dispose();
                    host.Close();
                };
                Application.Run(host);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();

            Assert.True(ui.Join(30000));
            Assert.True(ended);
            Assert.Equal(new[] { "检查更新", "" }, answered);
        }

        // A new listing that never had a status goes to the top of the sale grid; entering its 状态
        // cell opens the combo box with the column's items (the grid edits on enter).
        [Fact]
        public void NewListingStatusCellOpensForEditing()
        {
            Assert.Equal(200, LoginHelper.Login(_userName, "pw").Code);
            MainForm main = new MainForm();
            try
            {
                DataGridView grid = Field<DataGridView>(main, "dataGrid");
                typeof(MainForm).GetMethod("AddDataToGrid", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(HouseData) }, null)
                    .Invoke(main, new object[] { Sale("翠苑两室", 150) });

                grid.CurrentCell = grid.Rows[0].Cells["HouseStatus"];
                ComboBox box = Assert.IsAssignableFrom<ComboBox>(grid.EditingControl);
                Assert.Contains("有效", box.Items.Cast<object>());
            }
            finally
            {
                main.Dispose();
            }
        }
    }
}
