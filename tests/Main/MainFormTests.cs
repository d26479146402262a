/*
 * Drives the WinForms client in-process, from the start-up sign-in through MainForm's search grid,
 * tabs, post and refresh queues, import and update check. Every test except the start test signs
 * in with LoginHelper.Login against the VendorServer set up in the constructor. Each then builds
 * MainForm or a dialog, sets or reads its private state by reflection, and checks the grid, the
 * post queue or the requests a local site server recorded. The constructor and Dispose bracket
 * every test: they swap StringResource.ServerHost and HouseGlobal.CurrentUser, put them back, and
 * delete the user folder of the random account. Tests needing a message loop pump it with
 * Application.DoEvents or run forms on an STA thread of their own. Shared statics
 * (PostHouseDataManager.Instance, LasterPostStatus.Instance, HttpClient.ProxyAddress,
 * HouseGlobal.SrvDateTime, HouseDbHelper.PageSize) are reset in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using HouseClient.CouldAres;
using HouseClient.Updater;
using HouseCommon;
using HouseClient.WebInfoExtracter.Website;
using Stubs;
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
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the user as it was
        /// before the test, and Dispose puts it back.
        /// </summary>
        private readonly HouseUser _previousUser = HouseGlobal.CurrentUser;
        private readonly string _previousHost = StringResource.ServerHost;
        /// <summary>
        /// "t_" plus a GUID in "N" format (32 hex digits, no hyphens) gives a name that no earlier
        /// run used; Dispose deletes the Users folder under this name.
        /// </summary>
        private readonly string _userName = "t_" + Guid.NewGuid().ToString("N");
        private readonly VendorServer _server;

        public MainFormTests()
        {
            // UserId 9 comes back as ServerId in the start test and is the owner id of the
            // follow-ups. Site 31 "fangwy" has accounts a1 and a2, whose names the post tests
            // expect. Site 32 "jiwu" has one account and is used by the refresh tests.
            VendorConfig config = new VendorConfig();
            config.Account = new VendorUser { UserId = 9, UserName = _userName, Password = "pw", City = "北京" };
            VendorSite site = new VendorSite { SiteId = 31, SiteKeyName = "fangwy", SiteName = "房产网" };
            site.Accounts.Add(new PostWebSiteUser { Id = 1, UserName = "a1", Password = "p1" });
            site.Accounts.Add(new PostWebSiteUser { Id = 2, UserName = "a2", Password = "p2" });
            config.Sites.Add(site);
            VendorSite jiwu = new VendorSite { SiteId = 32, SiteKeyName = "jiwu", SiteName = "吉屋网" };
            jiwu.Accounts.Add(new PostWebSiteUser { Id = 3, UserName = "j1", Password = "jp" });
            config.Sites.Add(jiwu);
            _server = new VendorServer(config, 0);
            // All client requests go to the server started just above, through its BaseUrl.
            StringResource.ServerHost = _server.BaseUrl;
            // Tests that move the server clock set it back to DateTime.Now in their finally.
            HouseGlobal.SrvDateTime = DateTime.Now;
        }

        public void Dispose()
        {
            // The server is stopped before the globals are restored. The folder is deleted last
            // and only if it exists, because a test that never signed in doesn't create it; the
            // delete is recursive.
            _server.Dispose();
            StringResource.ServerHost = _previousHost;
            HouseGlobal.CurrentUser = _previousUser;
            string path = Path.Combine(Path.Combine(CityManager.CurrentPath, "Users"), _userName);
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        /// <summary>
        /// The field is always looked up on MainForm's type, whatever o is, so o must be a
        /// MainForm. A wrong name makes GetField return null and GetValue throw
        /// NullReferenceException; a wrong T throws InvalidCastException at the cast.
        /// </summary>
        private static T Field<T>(object o, string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        /// <summary>
        /// Unlike Field, this looks the method up on the runtime type. GetMethod by name alone
        /// throws AmbiguousMatchException if the name is overloaded. An exception in the method
        /// arrives wrapped in TargetInvocationException. Example: Call(main, "btnSearch_Click",
        /// null, EventArgs.Empty) passes args = { null, EventArgs.Empty }.
        /// </summary>
        private static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
        }

        /// <summary>
        /// This polls every 50 ms without pumping messages, so only another thread can make get
        /// non-null, as the UI thread does in the start test. On timeout it returns null and the
        /// caller's Assert.NotNull fails; the 30 s default allows about 600 polls.
        /// </summary>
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

        /// <summary>
        /// Pumps the calling thread's message queue between checks, so Invoke callbacks and
        /// WinForms timers aimed at forms made on this thread can run. On timeout it returns
        /// without failing, so callers assert afterwards.
        /// </summary>
        private static void Pump(Func<bool> done, int seconds = 30)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done() && sw.Elapsed < TimeSpan.FromSeconds(seconds))
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// CallerFilePath fills in the path of this source file at build time, so the result is the
        /// tests/Main folder and "..\Posting\Sites" resolves beside it. The source tree must
        /// therefore exist where the tests run.
        /// </summary>
        private static string SourceDir([System.Runtime.CompilerServices.CallerFilePath] string file = "")
        {
            return Path.GetDirectoryName(file);
        }

        /// <summary>
        /// All listings share AreaName 翠苑 and BuildArea 90, so in the search test the area filter
        /// matches every one and only the price separates them.
        /// </summary>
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
            // The file is written empty for the run. It is deleted in finally only if this test
            // created it, so a file that was already there is left as found.
            bool madeSkip = !File.Exists(skip);
            File.WriteAllText(skip, string.Empty);
            // Cleared so that the null check after the refused sign-in, and the wait for a visible
            // instance, see only a form made in this run.
            MainForm.Instance = null;
            // Program.Run blocks in its own loop, so it runs on a separate thread. WinForms needs
            // STA, and IsBackground keeps a hung loop from holding the test process open.
            Thread ui = new Thread(() => HouseClient.Program.Run(new string[0]));
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            try
            {
                // The wait is for a created handle, not just an open form, because login.Invoke
                // below throws on a control without a handle.
                ClientLoginForm login = WaitFor(() => Application.OpenForms.OfType<ClientLoginForm>().FirstOrDefault(f => f.IsHandleCreated));
                Assert.NotNull(login);
                // Invoke runs the delegate on the UI thread and waits for it to finish, so the
                // button's click handler has run when signIn returns.
                Action<string, string> signIn = (user, password) => login.Invoke((MethodInvoker)delegate
                {
                    login.Controls["txtUserName"].Text = user;
                    login.Controls["txtPassword"].Text = password;
                    ((Button)login.Controls["btnLogin"]).PerformClick();
                });

                signIn(" ", "pw");
                Assert.Null(MainForm.Instance);

                signIn(_userName, "pw");
                // MainForm is polled until visible, since after the click it may appear later than
                // the handler's return.
                MainForm main = WaitFor(() => MainForm.Instance != null && MainForm.Instance.Visible ? MainForm.Instance : null);
                Assert.NotNull(main);
                Assert.Same(login, main.LoginForm);
                Assert.Equal(_userName, HouseGlobal.CurrentUser.UserName);
                Assert.Equal(9, HouseGlobal.CurrentUser.ServerId);

                // The forms are disposed on the UI thread that made them. ExitThread then ends
                // Program.Run's loop, so ui.Join can return true within 10 s.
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
        // pager pages the rest, each page in the list's order.
        [Fact]
        public void SaleTabSearchFiltersAndPagesTheGrid()
        {
            Assert.Equal(200, LoginHelper.Login(_userName, "pw").Code);
            // PageSize is a process-wide static; it is saved here and restored in finally.
            int pageSize = HouseDbHelper.PageSize;
            MainForm main = new MainForm();
            try
            {
                HouseDbHelper.Initial(null);
                HouseData cheap = Sale("翠苑两室", 150);
                HouseData dear = Sale("翠苑三室", 300);
                HouseDbHelper.SaveHouseData(cheap);
                HouseDbHelper.SaveHouseData(dear);
                // The three listings cost 150, 300 and 400 and are saved in that order. Newest
                // first, they read 四室, 三室, 两室.
                HouseDbHelper.SaveHouseData(Sale("翠苑四室", 400));
                DataGridView grid = Field<DataGridView>(main, "dataGrid");
                Pager pager = Field<Pager>(main, "pgSell");
                Func<string[]> titles = () => grid.Rows.Cast<DataGridViewRow>().Select(r => ((HouseData)r.Tag).Title).ToArray();

                // Newest first, within the page and across pages; a sort on 价格 runs up the same way.
                HouseDbHelper.PageSize = 2;
                // With PageSize 2, three rows make TotalPage 2: page 1 holds 四室 and 三室, page 2
                // holds 两室.
                Call(main, "btnSearch_Click", null, EventArgs.Empty);
                Assert.Equal(2, pager.TotalPage);
                Assert.Equal(new[] { "翠苑四室", "翠苑三室" }, titles());
                // Only the pager's index changes, and the search runs again to load page 2.
                pager.PageIndex = 2;
                Call(main, "btnSearch_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "翠苑两室" }, titles());
                pager.PageIndex = 1;
                // The sort orders the whole result, not just the rows on screen. Ascending price
                // 150, 300, 400 in pages of 2 puts 两室 and 三室 on page 1, and 四室 on page 2 once it
                // is searched again.
                grid.Sort(grid.Columns["Price"], System.ComponentModel.ListSortDirection.Ascending);
                Assert.Equal(new[] { "翠苑两室", "翠苑三室" }, titles());
                pager.PageIndex = 2;
                Call(main, "btnSearch_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "翠苑四室" }, titles());

                // With PageSize 20 and page 1, every match fits on one page. The end price 200 is
                // an upper bound that drops 300 and 400, leaving only 两室 and TotalPage 1.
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

        // 工具 → 关闭当前页 on the last page while a control on it has the focus: the page goes and
        // another page is selected.
        [Fact]
        public void ClosingThePageThatHoldsTheFocusSelectsAnother()
        {
            Assert.Equal(200, LoginHelper.Login(_userName, "pw").Code);
            using (ClientLoginForm login = new ClientLoginForm())
            using (MainForm main = new MainForm())
            {
                // Program's start path sets the same link, as the start test checks with
                // Assert.Same.
                main.LoginForm = login;
                main.Show();
                Field<Form>(main, "renewNotifyForm").Dispose();
                TabControl tabs = Field<TabControl>(main, "mainTab");
                // The key picks the action. This item adds its page as the last tab and selects
                // it, as the next assertion checks.
                Call(main, "MenuClicked", new HouseMenuItem { Key = "LoginWebSite", Text = "自动登录网站" });
                TabPage page = tabs.SelectedTab;
                Assert.Same(tabs.TabPages[tabs.TabPages.Count - 1], page);
                // The arguments mean forward, tab stops only, nested and wrap. This moves the
                // focus onto a control inside the page, and ContainsFocus confirms that the page
                // about to close holds the focus.
                Assert.True(page.SelectNextControl(null, true, true, true, true));
                Assert.True(page.ContainsFocus);

                Call(main, "MenuClicked", new HouseMenuItem { Key = "Close", Text = "关闭当前页" });

                Assert.DoesNotContain(page, tabs.TabPages.Cast<TabPage>());
                Assert.NotNull(tabs.SelectedTab);

                // the first page: the one after it takes the selection and is drawn
                tabs.SelectedIndex = 0;
                // Both pages are captured before the close, so the assertions can compare them by
                // reference afterwards.
                TabPage first = tabs.SelectedTab, next = tabs.TabPages[1];
                Call(main, "MenuClicked", new HouseMenuItem { Key = "Close", Text = "关闭当前页" });

                Assert.DoesNotContain(first, tabs.TabPages.Cast<TabPage>());
                Assert.Same(next, tabs.SelectedTab);
                // Visible shows that the newly selected page was really shown, not only marked as
                // selected.
                Assert.True(next.Visible);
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
                // The dialog is shown so its controls are live. Single throws unless exactly one
                // radio button and one button match, so changed captions fail loudly.
                mode.Show();
                mode.Controls.OfType<RadioButton>().Single(r => r.Text.StartsWith("网络保存")).Checked = true;
                mode.Controls.OfType<Button>().Single(b => b.Text == "确定").PerformClick();
                // Kept to check by reference that the keep-alive put a new user object in place.
                HouseUser before = HouseGlobal.CurrentUser;
                Assert.Equal(HouseSaveMode.Net, before.SaveModel);

                // The timer's handler is called directly with a null sender, so the test doesn't
                // wait for the timer's interval.
                typeof(ClientLoginForm).GetMethod("keepAliveTimer_Tick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(login, new object[] { null, EventArgs.Empty });

                // A new CurrentUser object shows that the tick signed in again; its SaveModel must
                // still be Net, the mode chosen above.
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
                    // In cloud mode the listing lives only on the server, under DbId 31 set by
                    // hand. CouldHelper is given main and its NetSeachHandler so the server's
                    // answer is marshalled into main's grid. CreateControl gives main a handle,
                    // which that marshalling needs.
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
                    // Each follow-up is keyed by the listing's DbId and owner 9, the account's
                    // UserId. The types are 电话沟通 and 带客户看房, and each content repeats its type.
                    HouseFollowUp item = new HouseFollowUp(house.DbId, 9) { Type = type, Content = type, Time = DateTime.Now };
                    Assert.Equal(200, HouseFollowUpM.SaveHouseFollowUp(new HouseFollowUpAddArgs { HouseFollowUp = item }).Code);
                }
                DataGridView grid = Field<DataGridView>(main, "dataGrid");

                Call(main, "btnSearch_Click", null, EventArgs.Empty);
                Stopwatch sw = Stopwatch.StartNew();
                // Only rows carrying a HouseData in Tag count. SingleOrDefault throws if two such
                // rows appear. In cloud mode the page arrives asynchronously, so messages are
                // pumped for up to 10 s.
                Func<DataGridViewRow> row = () => grid.Rows.Cast<DataGridViewRow>().SingleOrDefault(r => r.Tag != null);
                while (row() == null && sw.Elapsed < TimeSpan.FromSeconds(10))
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }

                // Both counts are compared as strings: two follow-ups in all, one of them of type
                // 带客户看房.
                Assert.Equal("2", row().Cells["FlowCount"].Value);
                Assert.Equal("1", row().Cells["DaikanCount"].Value);
            }
            finally
            {
                // The static hooks are cleared before main is disposed, so later tests don't
                // marshal into a disposed form.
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
            // The factory is a static; it is saved here and restored in finally.
            ICreatePostBase create = PostHouseDataManager.CreatePostHandler;
            // no site is reached: the queue ends each account with "not supported"
            PostHouseDataManager.CreatePostHandler = key => null;
            try
            {
                // Clearing first leaves TaskList holding only what this test queues, so the
                // four-item check is exact.
                manager.Clear();
                HouseDbHelper.Initial(null);
                List<HouseData> listings = new List<HouseData> { Sale("翠苑两室", 150), Sale("翠苑三室", 300) };
                listings.ForEach(d => HouseDbHelper.SaveHouseData(d));
                // The site resolves to the "fangwy" entry that the server configured with accounts
                // a1 and a2.
                PostWebSite site = PostWebSiteManager.Instance.GetPostWebSite("fangwy");
                typeof(SelectPostSite).GetField("_selectSiteList", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(dialog, new List<PostWebSite> { site });
                // curPostForm holds the dialog whose site list BeginPost reads, and _tempPostList
                // holds the listings it posts.
                typeof(MainForm).GetField("curPostForm", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(main, dialog);
                typeof(MainForm).GetField("_tempPostList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(main, listings);

                Call(main, "BeginPost");

                List<HouseTaskInfo> queued = manager.TaskList;
                Assert.All(queued, t => Assert.Equal(PostAction.Normal, t.Action));
                // Two listings times two accounts gives four tasks. Both sides are sorted, so the
                // order of the queue isn't checked.
                Assert.Equal(new[] { "a1:翠苑三室", "a1:翠苑两室", "a2:翠苑三室", "a2:翠苑两室" }.OrderBy(s => s),
                    queued.Select(t => t.User.UserName + ":" + t.Data.Title).OrderBy(s => s));
                Stopwatch sw = Stopwatch.StartNew();
                // With no handler each task ends quickly, so IsRun going false within 20 s shows
                // the queue drains instead of hanging.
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
                // The post status store is a singleton as well and is emptied so later post tests
                // start clean.
                LasterPostStatus.Instance.Clear();
                PostHouseDataManager.CreatePostHandler = create;
                dialog.Dispose();
                main.Dispose();
            }
        }

        // What 抓取 and the import hand to MainForm's DownloadHouseData is the reader's own object, its
        // photo only an address: the listing is saved whole, the photo fetched through the proxy into the
        // listing's picture folder, and the list loads again.
        [Fact]
        public void ReadListingIsSavedWholeWithItsPhotoFetched()
        {
            string root = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
            // The photo is kept under a folder per host and path that matches the image address in
            // the page below.
            Directory.CreateDirectory(Path.Combine(root, "img.focus.cn", "p"));
            byte[] photo;
            using (Bitmap bmp = new Bitmap(8, 8))
            using (MemoryStream ms = new MemoryStream())
            {
                // An 8×8 JPEG; its bytes are kept to compare with the downloaded file byte for
                // byte.
                bmp.Save(ms, ImageFormat.Jpeg);
                photo = ms.ToArray();
            }
            File.WriteAllBytes(Path.Combine(root, "img.focus.cn", "p", "1001.jpg"), photo);
            string proxy = HttpClient.ProxyAddress;
            Assert.Equal(200, LoginHelper.Login(_userName, "pw").Code);
            MainForm main = new MainForm();
            SiteStandIn site = new SiteStandIn(root);
            try
            {
                // Reading Handle creates main's window handle, so work marshalled to main from the
                // download can run.
                IntPtr handle = main.Handle;
                site.Start();
                HttpClient.ProxyAddress = site.ProxyAddress;
                HouseDbHelper.Initial(null);
                FocusSpiderForBrowser read = new FocusSpiderForBrowser();
                // The page gives the title through the keywords meta, price 120 through 总价：120万,
                // the area 阳光花园 through 小区, and a single img, which become the values asserted
                // below.
                read.SetData("http://bj.esf.focus.cn/house/1001.html", "<html><head><meta name=\"keywords\" content=\"阳光花园三房南北通透\" /></head><body>"
                    + "<div class=\"l\"><ul><li>总价：120万</li><li>面积：89平米</li><li>小区：阳光花园</li></ul></div>"
                    + "<div class=\"house_pic_box\"><img src=\"http://img.focus.cn/p/1001.jpg\" alt=\"客厅\" /></div><div class=\"r\"></div></body></html>");
                HouseData done = null;
                // The callback sets done once the work ends, and the loop pumps messages for up to
                // 20 s until then. The saved listing is then found through read.DbId, the reader
                // object itself.
                Call(main, "DownloadHouseData", read, "focusagent", new Action<HouseData>(d => done = d));
                Stopwatch sw = Stopwatch.StartNew();
                while (done == null && sw.Elapsed < TimeSpan.FromSeconds(20))
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }

                HouseData saved = HouseDbHelper.GetHouseData(read.DbId);
                Assert.Equal("阳光花园三房南北通透", saved.Title);
                Assert.Equal(120f, saved.Price);
                Assert.Equal("阳光花园", saved.AreaName);
                HouseImage image = saved.Images.Single();
                Assert.Equal("http://img.focus.cn/p/1001.jpg", image.Image);
                // LocalImage holds a path without extension in ImagePath/<DbId>; the file on disk
                // has StringResource.ImageExtName appended.
                Assert.Equal(Path.Combine(DBKey.Default.ImagePath, saved.DbId.ToString()), Path.GetDirectoryName(image.LocalImage));
                Assert.Equal(photo, File.ReadAllBytes(image.LocalImage + StringResource.ImageExtName));
                int total = 0;
                // total is filled through ref. The query returning only the saved id shows that
                // the list holds just this listing.
                Assert.Equal(new[] { saved.DbId }, HouseDbHelper.GetLocalHouseData(DBKey.Default, false, true, 0, null, 1, ref total, 0, null, 0).Select(d => d.DbId));
            }
            finally
            {
                HttpClient.ProxyAddress = proxy;
                site.Dispose();
                main.Dispose();
                Directory.Delete(root, true);
            }
        }

        // A post whose site login asks a captcha (the fangwy pages of tests/Posting/Sites): the prompt
        // appears in the post status window as a row with the account and the image; the code typed there
        // and 确定 go back to the poster, which logs in with it and posts.
        [Fact]
        public void PostWithCaptchaLoginShowsThePromptInTheStatusWindowAndPostsWithTheTypedCode()
        {
            Assert.Equal(200, LoginHelper.Login(_userName, "pw").Code);
            MainForm main = new MainForm();
            // The handle is created up front so the status window and prompts can be marshalled
            // onto main.
            IntPtr handle = main.Handle;
            SelectPostSite dialog = new SelectPostSite();
            PostHouseDataManager manager = PostHouseDataManager.Instance;
            // The site pages come from tests/Posting/Sites, found through SourceDir. The proxy is
            // set before try, and finally sets it to null, not to an earlier value.
            SiteStandIn web = new SiteStandIn(Path.Combine(SourceDir(), "..", "Posting", "Sites"));
            web.Start();
            HttpClient.ProxyAddress = web.ProxyAddress;
            try
            {
                manager.Clear();
                HouseDbHelper.Initial(null);
                List<HouseData> listings = new List<HouseData> { Sale("阳光花园三房", 120) };
                listings[0].AreaName = "阳光花园";
                HouseDbHelper.SaveHouseData(listings[0]);
                typeof(SelectPostSite).GetField("_selectSiteList", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(dialog, new List<PostWebSite> { PostWebSiteManager.Instance.GetPostWebSite("fangwy") });
                typeof(MainForm).GetField("curPostForm", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(main, dialog);
                typeof(MainForm).GetField("_tempPostList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(main, listings);

                Call(main, "BeginPost");

                // One code per account: the final check pairs a1 with k7m2 and a2 with p9q4, so
                // the prompts come one at a time in that order.
                foreach (string code in new[] { "k7m2", "p9q4" })
                {
                    DataGridView codes = null;
                    // The wait ends once the grid exists, is visible, has one row, and cell 2
                    // holds the loaded captcha image.
                    Pump(() => (codes = PromptGrid(main)) != null && codes.Visible && codes.Rows.Count == 1 && codes.Rows[0].Cells[2].Value is System.Drawing.Image);
                    Assert.True(codes != null && codes.Visible && codes.Rows.Count == 1, "no captcha prompt");
                    Assert.Equal("请输入登录验证码", codes.Rows[0].Cells[6].Value);
                    // Clicks are simulated by calling the grid's protected OnCellContentClick:
                    // column 4 is 看不清 and column 5 is 确定, both on row 0.
                    MethodInfo click = typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.Instance | BindingFlags.NonPublic);
                    // 看不清 fetches a new image from the site
                    int images = web.Requests.Count(r => r.Url.EndsWith("/vcode.html"));
                    click.Invoke(codes, new object[] { new DataGridViewCellEventArgs(4, 0) });
                    Pump(() => web.Requests.Count(r => r.Url.EndsWith("/vcode.html")) > images);
                    Assert.Equal(images + 1, web.Requests.Count(r => r.Url.EndsWith("/vcode.html")));
                    codes.Rows[0].Cells[3].Value = code;
                    click.Invoke(codes, new object[] { new DataGridViewCellEventArgs(5, 0) });
                    // Once 确定 sends the code, the row goes and the grid hides until the next
                    // account's prompt.
                    Pump(() => codes.Rows.Count == 0);
                    Assert.False(codes.Visible);
                }
                Pump(() => !manager.IsRun);

                // The account and vcode form fields of each login request show which code each
                // account logged in with.
                Assert.Equal(new[] { "a1:k7m2", "a2:p9q4" }, web.Requests.Where(r => r.Url.EndsWith("/login_do.aspx"))
                    .Select(r => r.Field("account") + ":" + r.Field("vcode")));
                Assert.All(manager.TaskList, t => Assert.True(t.IsSuccess, t.Message));
                // Two saves, one for each account, confirm that both logins went on to post.
                Assert.Equal(2, web.Requests.Count(r => r.Url.EndsWith("/esf_detail.aspx/save")));
            }
            finally
            {
                HttpClient.ProxyAddress = null;
                web.Dispose();
                manager.Clear();
                LasterPostStatus.Instance.Clear();
                dialog.Dispose();
                // The status window may not exist if the test failed early, hence the
                // null-conditional.
                Field<Form>(main, "showPostDataDetail")?.Dispose();
                main.Dispose();
            }
        }

        /// <summary>
        /// Returns null until MainForm has a status window, then that window's private _gridCode
        /// grid.
        /// </summary>
        private static DataGridView PromptGrid(MainForm main)
        {
            ShowPostDataDetail detail = Field<ShowPostDataDetail>(main, "showPostDataDetail");
            return detail == null ? null : (DataGridView)typeof(ShowPostDataDetail).GetField("_gridCode", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(detail);
        }

        // 预约刷新 in the refresh dialog (booked 09:00 and 13:00 in 刷新设置, the server clock at 12:59:57):
        // the refresh waits for 13:00, the next booked time still ahead today, and then reaches the site.
        [Fact]
        public void BookedRefreshWaitsForTheNextBookedTimeThenRuns()
        {
            Assert.Equal(200, LoginHelper.Login(_userName, "pw").Code);
            MainForm main = new MainForm();
            SelectPostSite dialog = new SelectPostSite();
            PostHouseDataManager manager = PostHouseDataManager.Instance;
            SiteStandIn web = new SiteStandIn(Path.Combine(SourceDir(), "..", "Refresh", "Sites"));
            web.Start();
            HttpClient.ProxyAddress = web.ProxyAddress;
            // booked is 13:00 today. The hook records HouseGlobal.SrvDateTime, not the wall clock,
            // at the moment the refresh request arrives.
            DateTime booked = DateTime.Today.AddHours(13);
            DateTime refreshedAt = DateTime.MinValue;
            web.OnRequest = r => { if (r.Url.Contains("/house!refresh.action")) refreshedAt = HouseGlobal.SrvDateTime; };
            try
            {
                manager.Clear();
                HouseDbHelper.Initial(null);
                List<HouseData> listings = new List<HouseData> { Sale("翠苑两室", 150) };
                HouseDbHelper.SaveHouseData(listings[0]);
                // Per the test's comment, the two entries are the booked times 09:00 and 13:00.
                PostEnableSiteManage.Instance.UpdateRefreshInfo(new List<System.Drawing.Size> { new System.Drawing.Size(9, 0), new System.Drawing.Size(13, 0) }, 0);
                // The clock is set to 12:59:57. 09:00 has passed and 13:00 is 3 s ahead, so the
                // task's RunTime must be 13:00 exactly.
                HouseGlobal.SrvDateTime = booked.AddSeconds(-3);
                dialog.Action = PostAction.Refresh;
                dialog.Initial();
                ((ComboBox)typeof(SelectPostSite).GetField("cbPostType", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog)).SelectedIndex = 2;
                typeof(SelectPostSite).GetField("_selectSiteList", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(dialog, new List<PostWebSite> { PostWebSiteManager.Instance.GetPostWebSite("jiwu") });
                // tempRefreshForm is the dialog BeginRefresh reads, as curPostForm is for posting.
                typeof(MainForm).GetField("tempRefreshForm", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(main, dialog);

                Call(main, "BeginRefresh", listings);

                Assert.Equal(booked, manager.TaskList.Single().RunTime);
                Pump(() => !manager.IsRun);
                Assert.True(manager.TaskList.Single().IsSuccess, manager.TaskList.Single().Message);
                // The message gives the recorded time if the refresh ran before 13:00.
                Assert.True(refreshedAt >= booked, "refreshed at " + refreshedAt.ToString("HH:mm:ss"));
            }
            finally
            {
                HttpClient.ProxyAddress = null;
                web.Dispose();
                manager.Clear();
                LasterPostStatus.Instance.Clear();
                HouseGlobal.SrvDateTime = DateTime.Now;
                dialog.Dispose();
                Field<Form>(main, "showPostDataDetail")?.Dispose();
                main.Dispose();
            }
        }

        // 预约刷新 in the refresh dialog with no booked time still ahead today (09:00 booked, the server clock
        // at 12:00): 确定 says so and the dialog stays; the agent picks 普通刷新 and presses 确定 again, and
        // the ticked site is handed on once.
        [Fact]
        public void SecondOkAfterTheBookedTimeMessageHandsTheTickedSiteOnOnce()
        {
            Assert.Equal(200, LoginHelper.Login(_userName, "pw").Code);
            SelectPostSite dialog = new SelectPostSite();
            System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 };
            List<string> answered = new List<string>();
            // Each tick records the title of every other visible form and sets its DialogResult to
            // OK, which ends a modal form. The timer runs on this thread, whose loop the modal
            // dialog keeps pumping.
            answer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != dialog && f.Visible).ToList())
                {
                    answered.Add(f.Text);
                    f.DialogResult = DialogResult.OK;
                }
            };
            Func<string, object> field = name => typeof(SelectPostSite).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
            try
            {
                // Only the test lifts the unpaid gate.
                PostWebSiteManager.Instance.GetPostWebSite("jiwu").EnabledPost = true;
                // Only 09:00 is booked and the clock reads 12:00, so no booked time is left today.
                PostEnableSiteManage.Instance.UpdateRefreshInfo(new List<System.Drawing.Size> { new System.Drawing.Size(9, 0) }, 0);
                HouseGlobal.SrvDateTime = DateTime.Today.AddHours(12);
                dialog.Action = PostAction.Refresh;
                dialog.Initial();
                dialog.Show();
                ((List<CheckBox>)field("cbList")).Single(b => b.Text == "吉屋网").Checked = true;
                ComboBox postType = (ComboBox)field("cbPostType");
                Button ok = (Button)field("btnOK");
                answer.Start();

                postType.SelectedIndex = 2;
                ok.PerformClick();
                // The first 确定 brings up exactly one message, and IsSave staying false shows the
                // dialog did not accept.
                Assert.Single(answered);
                Assert.False(dialog.IsSave);
                postType.SelectedIndex = 0;
                // Index 0 is 普通刷新. This second 确定 must accept, with jiwu listed once and not again
                // from the first press.
                ok.PerformClick();

                Assert.True(dialog.IsSave);
                Assert.Equal(new[] { "jiwu" }, dialog.SelectSiteList.Select(site => site.SiteKeyName));
            }
            finally
            {
                // The timer is disposed first, so it stops answering before the dialog goes.
                answer.Dispose();
                HouseGlobal.SrvDateTime = DateTime.Now;
                dialog.Dispose();
            }
        }

        // 系统 → 检查更新 → 是 with no updater beside the program: after StartUpdater's message the
        // dialog ends by itself. It runs under a message loop of its own thread, as under MainForm; the
        // message boxes are answered from a timer of that loop.
        [Fact]
        public void UpdateAnswerWithoutUpdaterEndsTheDialog()
        {
            Assert.Equal(200, LoginHelper.Login(_userName, "pw").Code);
            // This precondition makes the check run with no updater file present.
            Assert.False(File.Exists(UpdaterManager.UpdaterFileName));
            // One above the client's version, so the check finds an update to offer.
            _server.Config.LastVersion = SystemSettingManager.Setting.ClientVersion + 1;
            List<string> answered = new List<string>();
            bool ended = false;
            // Everything runs on one STA thread inside Application.Run(host). The host's Shown
            // event starts the timer and calls MenuClicked, which blocks in modal forms the timer
            // answers with Yes. On return it sets ended, tears down, and closing host ends the
            // loop.
            Thread ui = new Thread(() =>
            {
                MainForm main = new MainForm();
                Form host = new Form();
                System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 };
                answer.Tick += (s, e) =>
                {
                    // The host, main and CheckUpdaterForm are skipped, so only the prompts are
                    // recorded and answered.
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
            // Two answers, in order: the form titled 检查更新, then a message with an empty title.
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
                // The method is found by its HouseData parameter, so an overload of the same name
                // can't make GetMethod ambiguous.
                typeof(MainForm).GetMethod("AddDataToGrid", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(HouseData) }, null)
                    .Invoke(main, new object[] { Sale("翠苑两室", 150) });

                grid.CurrentCell = grid.Rows[0].Cells["HouseStatus"];
                // IsAssignableFrom returns the editing control cast to ComboBox, so the item check
                // works on it directly.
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
