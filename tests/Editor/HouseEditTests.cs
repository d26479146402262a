using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using HouseClient.CouldAres;
using HouseClient.FormTemplate;
using HouseClient.Tests.Globals;
using HouseClientHelper;
using Stubs.Vendor;
using Xunit;

namespace HouseClient.Tests.Editor
{
    /// <summary>
    /// The listing editor as MainForm opens it: BindHouseData, shown, then 保存 (btnOK).
    /// </summary>
    [Collection("HouseGlobal")]
    public class HouseEditTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own UserScope, which
        /// Dispose ends.
        /// </summary>
        private readonly UserScope _user = new UserScope();

        public HouseEditTests()
        {
            // Sets the server clock first; the cloud test counts its days back from this value.
            // The local database is prepared afterwards, in this order.
            HouseGlobal.SrvDateTime = DateTime.Now;
            DbHelper.Initial();
            HouseDbHelper.InitTalbe();
            HouseDbHelper.Initial(null);
        }

        public void Dispose()
        {
            _user.Dispose();
        }

        /// <summary>
        /// Reads an instance field, public or not, by name from the object's runtime type; designer
        /// controls such as btnOK are private fields. A wrong name makes GetField return null, so
        /// GetValue throws. A wrong T throws on the cast.
        /// </summary>
        internal static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        /// <summary>
        /// Builds a listing with every field the editor shows filled in. A sale is priced 260 and a
        /// rent 3500. Only a rent gets payment, rent type, room and restriction values, but both
        /// types get a HouseHave list. HouseExtType 2 | 8 | 32 sets three separate bits, 42 in all.
        /// </summary>
        internal static HouseData Listing(HouseDataType type)
        {
            HouseData d = new HouseData();
            d.DataType = type;
            d.SubType = HouseDataSubType.House;
            d.UserDefineCode = "ES100";
            d.Title = "翠苑一区南北通透三房";
            d.Content = "<p>房子采光好，小区环境安静，交通方便。</p>";
            d.Wymc = "西湖";
            d.CommName = "文教";
            d.AreaName = "翠苑一区";
            d.Address = "文三路1号";
            d.Price = type == HouseDataType.Rent ? 3500 : 260;
            d.BuildArea = 89.5f;
            d.HouseAge = 2005;
            d.HouseType.RoomCount = 3;
            d.HouseType.OfficeCount = 1;
            d.HouseType.ToiletCount = 1;
            d.HouseFloor.ProFloor = 5;
            d.HouseFloor.FloorNum = 7;
            d.HouseOri = "南北";
            d.FitmentType = "精装修";
            d.BuildType = "多层";
            d.Privilege = "商品房";
            d.Jyxz = "二手房";
            d.IsOverFiveYear = true;
            d.HouseExtType = 2 | 8 | 32;
            d.Traffic = "近地铁,学区房";
            d.RDQY = "文三路,黄龙";
            d.CustomerData.Customer = "王先生";
            d.CustomerData.CustomerTel = "13800001111";
            if (type == HouseDataType.Rent)
            {
                d.RentData.Payment = new HousePayment { DepositNum = 1, PayNum = 3 };
                d.RentData.RentType = RentType.None;
                d.RentData.Room = "次卧";
                d.RentData.Restrict = "限女生";
                d.RentData.HouseHave = new List<string> { "空调", "宽带" };
            }
            else
            {
                d.RentData.HouseHave = new List<string> { "唯一住房", "急售" };
            }
            return d;
        }

        [Theory]
        [InlineData(HouseDataType.Sell)]
        [InlineData(HouseDataType.Rent)]
        public void SavingUnchangedListingGivesBackWhatWasBound(HouseDataType type)
        {
            // The expected copy is built apart from the bound one, so nothing the form does to the
            // bound object can change the expected values.
            HouseData source = Listing(type);
            using (HouseEdit form = new HouseEdit())
            {
                form.BindHouseData(Listing(type));
                // Showing the form and pumping pending messages lets its load-time handling run
                // before 保存 is clicked.
                form.Show();
                Application.DoEvents();
                Field<Button>(form, "btnOK").PerformClick();

                Assert.True(form.IsSave);
                HouseData d = form.CurrentData;
                Assert.Equal(type, d.DataType);
                Assert.Equal(HouseDataSubType.House, d.SubType);
                // The fields are grouped into object arrays so that each Assert covers several.
                // Boxed values compare by Equals, so a number of a different type would not match.
                Assert.Equal(new object[] { source.Title, source.Content, source.Wymc, source.CommName, source.AreaName, source.Address, source.UserDefineCode },
                             new object[] { d.Title, d.Content, d.Wymc, d.CommName, d.AreaName, d.Address, d.UserDefineCode });
                Assert.Equal(new object[] { source.Price, source.BuildArea, source.HouseAge, source.HouseType.ToString(), source.HouseFloor.ProFloor, source.HouseFloor.FloorNum },
                             new object[] { d.Price, d.BuildArea, d.HouseAge, d.HouseType.ToString(), d.HouseFloor.ProFloor, d.HouseFloor.FloorNum });
                Assert.Equal(new object[] { source.HouseOri, source.FitmentType, source.BuildType, source.Privilege, source.Jyxz, source.IsOverFiveYear, source.HouseExtType },
                             new object[] { d.HouseOri, d.FitmentType, d.BuildType, d.Privilege, d.Jyxz, d.IsOverFiveYear, d.HouseExtType });
                Assert.Equal(new object[] { source.Traffic, source.RDQY, source.CustomerData.Customer, source.CustomerData.CustomerTel },
                             new object[] { d.Traffic, d.RDQY, d.CustomerData.Customer, d.CustomerData.CustomerTel });
                // Sale listings carry HouseHave entries too, so this list is checked for both
                // types; the rent-only fields follow.
                Assert.Equal(source.RentData.HouseHave, d.RentData.HouseHave);
                if (type == HouseDataType.Rent)
                {
                    Assert.Equal(new object[] { 1, 3, RentType.None, "次卧", "限女生" },
                                 new object[] { d.RentData.Payment.DepositNum, d.RentData.Payment.PayNum, d.RentData.RentType, d.RentData.Room, d.RentData.Restrict });
                }
            }
        }

        /// <summary>
        /// Cloud mode: saving is blocked once the paid period (here ended some days ago) plus the grace days has passed.
        /// </summary>
        [Theory]
        [InlineData(10, 0, false)]
        [InlineData(3, 7, true)]
        public void CloudMemberCanSaveOnlyUntilPaidPeriodAndGraceEnd(int endedDaysAgo, int graceDays, bool canSave)
        {
            // These values are set before the form is built, and the form is never shown: the
            // button's state has to be decided by the time the constructor returns.
            HouseGlobal.Et = "d";
            HouseGlobal.En = 0;
            HouseGlobal.CurrentUser.SaveModel = HouseCommon.HouseSaveMode.Net;
            // RegisterTime is set to the end of the paid period, counted back from the server
            // date. Ten days ago with no grace days is already past. Three days ago plus seven
            // grace days reaches four days ahead, so only the second row can save.
            HouseGlobal.CurrentUser.RegisterTime = HouseGlobal.SrvDateTime.Date.AddDays(-endedDaysAgo);
            HouseGlobal.CurrentUser.VipUserExpires = graceDays;
            using (HouseEdit form = new HouseEdit())
            {
                Assert.Equal(canSave, Field<Button>(form, "btnOK").Enabled);
            }
        }

        /// <summary>
        /// Tags page: checking 南北通透 and 精装修 puts them in the two free traffic boxes; unchecking 精装修 again
        /// (it sits in the last box) takes it out of what 保存 keeps.
        /// </summary>
        [Fact]
        public void TagUncheckedFromTheLastBoxIsNotSaved()
        {
            // OnClick is protected. Invoking it raises Click as a user click would, and a
            // CheckBox's OnClick also flips its checked state when AutoCheck is on.
            MethodInfo click = typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);
            using (HouseEdit form = new HouseEdit())
            {
                form.BindHouseData(Listing(HouseDataType.Sell));
                form.Show();
                Application.DoEvents();
                // checkBox17 is clicked twice and ends unchecked, so only checkBox16's tag should
                // be added.
                foreach (string box in new[] { "checkBox16", "checkBox17", "checkBox17" })
                {
                    click.Invoke(Field<CheckBox>(form, box), new object[] { EventArgs.Empty });
                }
                Field<Button>(form, "btnOK").PerformClick();

                Assert.True(form.IsSave);
                // The bound Traffic already held two tags. The checked tag is appended after them,
                // and the unchecked one leaves no trace.
                Assert.Equal("近地铁,学区房,南北通透", form.CurrentData.Traffic);
            }
        }

        [Fact]
        public void ListingWithoutTitleIsRefused()
        {
            HouseData data = Listing(HouseDataType.Sell);
            data.Title = string.Empty;
            using (HouseEdit form = new HouseEdit())
            {
                form.BindHouseData(data);
                form.Show();
                Application.DoEvents();
                // CloseEach closes each message box the click raises and returns their texts, so
                // the refusal neither blocks the test nor goes unseen.
                List<string> shown = Dialogs.CloseEach(form, () => Field<Button>(form, "btnOK").PerformClick());

                Assert.False(form.IsSave);
                // A refused save keeps the editor open rather than closing it.
                Assert.False(form.IsDisposed);
                Assert.Contains(shown, s => s.Contains("房源标题不能少于6个字"));
            }
        }
    }

    /// <summary>
    /// The editor's jobs that go through the vendor's server (the stand-in): templates and cloud saving.
    /// </summary>
    [Collection("HouseGlobal")]
    public class HouseEditVendorTests : IDisposable
    {
        private readonly VendorServer _server;
        private readonly UserScope _previous = new UserScope();

        public HouseEditVendorTests()
        {
            VendorConfig config = new VendorConfig();
            // A new Guid in the account name means each test logs in as a user no earlier run has
            // used.
            config.Account = new VendorUser { UserId = 5, UserName = "t_" + Guid.NewGuid().ToString("N"), Password = "pw", City = "杭州", DisplayName = "李经理", MobileNO = "13812345678" };
            // Port 0 is passed in, and the address actually taken is read back from BaseUrl on the
            // next line.
            _server = new VendorServer(config, 0);
            StringResource.ServerHost = _server.BaseUrl;
            Assert.Equal(200, LoginHelper.Login(config.Account.UserName, "pw").Code);
            DbHelper.Initial();
            HouseDbHelper.InitTalbe();
            HouseDbHelper.Initial(null);
            ForgetTemplateFile();
        }

        /// <summary>
        /// TemplateHelper keeps the first user's template.xml path; each user here gets its own.
        /// </summary>
        private static void ForgetTemplateFile()
        {
            // Clears the static filePath so that TemplateHelper works out the path again for the
            // current user. It is called on setup and on teardown, so no test inherits another
            // test's path.
            typeof(TemplateHelper).GetField("filePath", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        public void Dispose()
        {
            ForgetTemplateFile();
            // The user folder's path is read before the scope and the server are disposed. The
            // folder is deleted last, with everything in it.
            string path = HouseCommon.CityManager.UserPath;
            _previous.Dispose();
            _server.Dispose();
            System.IO.Directory.Delete(path, true);
        }

        [Fact]
        public void ShortTemplateIsFilledInAndSavedAsDescription()
        {
            // The template belongs to UserId 5, the logged-in account's id. Its bracketed
            // placeholders are filled from the listing and the account.
            _server.Templates.Add(new TemplateItem
            {
                Id = 900,
                UserId = 5,
                Title = "常用",
                ConType = TemplateType.ShortTemplate.ToString(),
                ContentHtml = "[城市][小区]，[价格]，[年代]年，联系[联系人] [电话]",
                UpdateTime = HouseGlobal.SrvDateTime,
            });
            using (HouseEdit form = new HouseEdit())
            {
                form.BindHouseData(HouseEditTests.Listing(HouseDataType.Sell));
                form.Show();
                Application.DoEvents();
                // The driver keeps returning false until the TemplateManager is open and its
                // content box has text, and it selects the first template if none is selected. The
                // timer retries every 100 ms.
                Dialogs.Drive(() => Field.Get<Button>(form, "btnTemplate").PerformClick(), f =>
                {
                    TemplateManager tm = f as TemplateManager;
                    if (tm == null) return false;
                    ListBox list = Field.Get<ListBox>(tm, "lbTemplates");
                    if (list.Items.Count > 0 && list.SelectedIndex < 0) list.SelectedIndex = 0;
                    if (Field.Get<TextBox>(tm, "txtContent").Text.Length == 0) return false;
                    Field.Get<Button>(tm, "btnUse").PerformClick();
                    return true;
                });
                Field.Get<Button>(form, "btnOK").PerformClick();

                Assert.True(form.IsSave);
                // Worked through, the text is built from: the account's City, then AreaName, Price
                // 260 shown as 260万元, HouseAge 2005, the account's DisplayName, and its 11-digit
                // mobile number split 3-4-4.
                Assert.Equal("杭州翠苑一区，260万元，2005年，联系李经理 138-1234-5678", form.CurrentData.Content);
            }
        }

        /// <summary>
        /// Cloud mode (a member still within the grace days): 保存 sends the listing to the server and takes its id.
        /// </summary>
        [Fact]
        public void CloudModeSavesToTheServer()
        {
            HouseGlobal.CurrentUser.SaveModel = HouseCommon.HouseSaveMode.Net;
            HouseGlobal.CurrentUser.VipUserExpires = 7;
            using (HouseEdit form = new HouseEdit())
            {
                // CouldHelper.InvokeControl is set to the editor only for this save and cleared
                // afterwards, so no later test is left holding this form.
                CouldHelper.InvokeControl = form;
                form.BindHouseData(HouseEditTests.Listing(HouseDataType.Rent));
                form.Show();
                Application.DoEvents();
                Field.Get<Button>(form, "btnOK").PerformClick();
                // Messages are pumped until the editor has disposed itself or 20 seconds pass; the
                // asserts below then tell which happened.
                DateTime until = DateTime.Now.AddSeconds(20);
                while (!form.IsDisposed && DateTime.Now < until)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                CouldHelper.InvokeControl = null;

                Assert.True(form.IsSave);
                // Exactly one listing reached the server, and the editor took over the id the
                // server stored it under.
                HouseData saved = Assert.Single(_server.Houses);
                Assert.Equal(saved.DbId, form.CurrentData.DbId);
                Assert.Equal(new object[] { HouseDataType.Rent, "翠苑一区南北通透三房", 3500f }, new object[] { saved.DataType, saved.Title, saved.Price });
            }
        }
    }

    /// <summary>
    /// Shorthand for HouseEditTests.Field, used by the vendor tests to read controls.
    /// </summary>
    internal static class Field
    {
        public static T Get<T>(object o, string name)
        {
            return HouseEditTests.Field<T>(o, name);
        }
    }

    /// <summary>
    /// Modal dialogs opened by an action: a UI timer (it runs inside the modal loop) hands each new form to a
    /// driver until the driver has dealt with it.
    /// </summary>
    internal static class Dialogs
    {
        public static void Drive(System.Action action, Func<Form, bool> driver)
        {
            // done is set by the first form the driver accepts; no form is offered to the driver
            // after that.
            bool done = false;
            DateTime until = DateTime.Now.AddSeconds(20);
            // A Windows Forms timer ticks on the UI thread, so it keeps firing while action is
            // blocked inside a modal dialog's message loop.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // OpenForms is copied into a list first, because a driver may close forms, and
                    // that changes the collection being walked.
                    foreach (Form f in Application.OpenForms.Cast())
                    {
                        if (!done && driver(f)) done = true;
                    }
                    // After 20 seconds every modal form is closed, so action returns and the
                    // Assert below reports the failure instead of the test hanging.
                    if (DateTime.Now > until)
                    {
                        foreach (Form f in Application.OpenForms.Cast())
                        {
                            if (f.Modal) f.Close();
                        }
                    }
                };
                timer.Start();
                action();
                timer.Stop();
            }
            Assert.True(done, "the dialog did not come up or was not dealt with");
        }

        /// <summary>
        /// Closes each message box the action shows (other than the owner) and returns their texts.
        /// </summary>
        public static List<string> CloseEach(Form owner, System.Action action)
        {
            List<string> texts = new List<string>();
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast())
                    {
                        // The owner is skipped, and every other modal form is read and closed;
                        // unlike Drive, this has no time limit.
                        if (f != owner && f.Modal)
                        {
                            texts.Add(TextOf(f));
                            f.Close();
                        }
                    }
                };
                timer.Start();
                action();
                timer.Stop();
            }
            return texts;
        }

        /// <summary>
        /// Copies a FormCollection into a List so that callers can close forms while looping over
        /// it.
        /// </summary>
        private static List<Form> Cast(this FormCollection forms)
        {
            List<Form> list = new List<Form>();
            foreach (Form f in forms) list.Add(f);
            return list;
        }

        /// <summary>
        /// The message of a message box: its caption and every string field it keeps.
        /// </summary>
        private static string TextOf(Form f)
        {
            string s = f.Text;
            // Walks from the form's own type up to, but not including, Form, taking only the
            // fields declared at each level. Form's own fields are left out, and a plain Form
            // gives only its caption.
            for (Type t = f.GetType(); t != typeof(Form); t = t.BaseType)
            {
                foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (fi.FieldType == typeof(string)) s += "\n" + fi.GetValue(f);
                }
            }
            return s;
        }
    }
}
