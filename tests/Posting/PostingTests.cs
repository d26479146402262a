/*
 * Drives FangwyPost and PostHouseDataManager against a SiteStandIn that serves pages copied from
 * the Sites folder beside this source file. The constructor copies that tree into a fresh temp
 * folder per instance, so a test may rewrite pages without touching the sources. It then starts
 * the server and routes HttpClient through it via ProxyAddress; Dispose undoes these steps and
 * deletes the copy. _site records every request, which lets each test check the exact fields,
 * files and cookies that were sent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using HouseClient;
using HouseClient.Tests.Globals;
using Stubs;
using Xunit;

namespace HouseClient.Tests.Posting
{
    /// <summary>
    /// Posting against the website stand-in with the pages in Sites/ (a fangwy-like member area).
    /// </summary>
    [Collection("HouseGlobal")]
    public class PostingTests : IDisposable
    {
        private readonly UserScope _user = new UserScope();
        private readonly string _root;
        private readonly SiteStandIn _site;

        public PostingTests()
        {
            // CallerFilePath is filled in at compile time, so Sites is found next to this source
            // file, not the build output.
            string src = Path.Combine(SourceDir(), "Sites");
            // The "N" format gives 32 hex digits without dashes, making a unique folder per test
            // instance.
            _root = Path.Combine(Path.GetTempPath(), "posting-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
            {
                // Dropping the source root and its separator keeps each file's relative path under
                // _root.
                string dest = Path.Combine(_root, file.Substring(src.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(dest));
                File.Copy(file, dest);
            }
            _site = new SiteStandIn(_root);
            _site.Start();
            HttpClient.ProxyAddress = _site.ProxyAddress;
        }

        private static string SourceDir([System.Runtime.CompilerServices.CallerFilePath] string file = "")
        {
            return Path.GetDirectoryName(file);
        }

        public void Dispose()
        {
            // The proxy is cleared first, so nothing later in the run goes through a stopped
            // server.
            HttpClient.ProxyAddress = null;
            _site.Dispose();
            Directory.Delete(_root, true);
            _user.Dispose();
        }

        /// <summary>
        /// Path of a page inside the copied tree; writing it changes what the server returns for
        /// that page.
        /// </summary>
        private string SitePage(string path)
        {
            return Path.Combine(_root, "member.fangwy.com", path);
        }

        /// <summary>
        /// The photo must exist as photo.png at the root of the copied Sites tree, because its
        /// bytes are compared with the uploaded file.
        /// </summary>
        private HouseData SaleListing()
        {
            HouseData data = new HouseData();
            data.DbId = 12;
            data.DataType = HouseDataType.Sell;
            data.SubType = HouseDataSubType.House;
            data.Title = "阳光花园三房南北通透";
            data.AreaName = "阳光花园";
            data.Price = 120;
            data.BuildArea = 89;
            data.HouseType.RoomCount = 3;
            data.HouseType.OfficeCount = 2;
            data.HouseType.ToiletCount = 1;
            data.Content = "采光好，近地铁";
            HouseImage img = new HouseImage();
            img.LocalImage = Path.Combine(_root, "photo.png");
            data.Images.Add(img);
            return data;
        }

        /// <summary>
        /// Only suits a synchronous completion: the callback must have run before RunItem returns,
        /// or the NotNull assert fails.
        /// </summary>
        private static Tuple<bool, string, HousePostStatus> Run(HousePostBase post, HousePostContinueType type)
        {
            Tuple<bool, string, HousePostStatus> result = null;
            post.RunItem(type, (ok, msg, st) => result = Tuple.Create(ok, msg, st));
            Assert.NotNull(result);
            return result;
        }

        [Fact]
        public void Poster_LogsInWithCaptcha_PostsSaleWithPhoto_ReportsUrl_ThenDeletes()
        {
            FangwyPost post = new FangwyPost();
            post.CurrentSiteUser = new SiteUserInfo { SiteName = "fangwy", UserName = "agent1", Password = "pw1" };
            Image captcha = null;
            // The captcha handler keeps the image and answers at once with a fixed code, which the
            // login request must then carry.
            post.UserInputImageCode = args =>
            {
                captcha = args.Img;
                args.HousePost.InputImageCodeCallback("7b3x", (ok, msg) => { });
            };
            bool? loggedIn = null;
            // Login reports through its callback; the test waits up to 30 seconds for it.
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                post.Login("agent1", "pw1", (ok, msg) => { loggedIn = ok; done.Set(); });
                Assert.True(done.WaitOne(30000));
            }
            Assert.True(loggedIn);
            Assert.NotNull(captcha);
            // Single also proves the login was sent exactly once.
            SiteStandIn.Request login = _site.Requests.Single(r => r.Url.EndsWith("/login_do.aspx"));
            Assert.Equal(new[] { "agent1", "pw1", "7b3x" }, new[] { login.Field("account"), login.Field("password"), login.Field("vcode") });

            HouseData data = SaleListing();
            post.CurrentHouseData = data;
            var posted = Run(post, HousePostContinueType.TypePost);
            Assert.True(posted.Item1, posted.Item2);
            // On success the message is the new listing's URL, and the status carries its id as
            // RefId.
            Assert.Equal("http://member.fangwy.com/esf/5501.html", posted.Item2);
            Assert.Equal("5501", posted.Item3.RefId);

            SiteStandIn.Request form = _site.Requests.Single(r => r.Url.EndsWith("/esf_detail.aspx/save"));
            Assert.Equal(data.Title, form.Field("txtbt"));
            Assert.Equal("120", form.Field("txtzj"));
            Assert.Equal("89", form.Field("txtmj"));
            // Rooms, halls and toilets (3, 2, 1) map in that order to txts, txtt and txtw.
            Assert.Equal(new[] { "3", "2", "1" }, new[] { form.Field("txts"), form.Field("txtt"), form.Field("txtw") });
            Assert.Equal(data.Content, form.Field("txtms"));
            Assert.Equal("77", form.Field("hd_xl_xq_id"));

            // The upload carries the new listing id and the session value, with the photo's exact
            // bytes under the Filedata field.
            SiteStandIn.Request upload = _site.Requests.Single(r => r.Url.EndsWith("/uploadFile.aspx"));
            Assert.Equal("5501", upload.Field("id"));
            Assert.Equal("sess42", upload.Field("ASPSESSID"));
            Assert.Equal("Filedata", upload.Files.Single().Field);
            Assert.Equal(File.ReadAllBytes(data.Images[0].LocalImage), upload.Files.Single().Data);

            // Delete needs the site's listing id, which it posts back as chkid.
            post.CurDataRefId = posted.Item3.RefId;
            var deleted = Run(post, HousePostContinueType.TypeDelete);
            Assert.True(deleted.Item1);
            SiteStandIn.Request del = _site.Requests.Last(r => r.Method == "POST" && r.Url.EndsWith("/esf_list.aspx"));
            Assert.Equal("5501", del.Field("chkid"));
        }

        [Fact]
        public void Manager_RunsEachAccount_OneFailingLogin_OtherPostsAndIsRecorded()
        {
            // The login page is rewritten according to the submitted password, so the "wrong"
            // account gets an alert page and the other gets the success text.
            _site.OnRequest = r =>
            {
                if (r.Url.EndsWith("/login_do.aspx"))
                {
                    File.WriteAllText(SitePage("login_do.aspx"), r.Field("password") == "wrong"
                        ? "<script>alert(\"密码错误\")</script>" : "您已顺利登录");
                }
            };
            HouseGlobal.CurrentUser.MobileNO = "13800000000";
            DbHelper.Initial();
            HouseDbHelper.InitTalbe();
            // Only the "fangwy" key gets a poster; any other key gets null.
            PostHouseDataManager.CreatePostHandler = key => key == "fangwy" ? new FangwyPost() : null;
            PostHouseDataManager manager = PostHouseDataManager.Instance;
            // Every captcha the manager meets is answered with a fixed code.
            manager.UserInputImageCode = args => args.HousePost.InputImageCodeCallback("1234", (ok, msg) => { });
            int refreshed = 0;
            manager.RefreshStatusWindow = () => refreshed++;

            SiteUserInfo bad = new SiteUserInfo { SiteName = "fangwy", UserName = "agent2", Password = "wrong" };
            SiteUserInfo good = new SiteUserInfo { SiteName = "fangwy", UserName = "agent1", Password = "pw1" };
            SiteUserManager.Instance.AppendUserInfo(bad);
            SiteUserManager.Instance.AppendUserInfo(good);
            HouseData data = SaleListing();
            HouseDbHelper.SaveHouseData(data);
            manager.AddPostInfo(new List<SiteUserInfo> { bad, good }, new List<HouseData> { data });
            // Queued work is on record for resuming after an interrupted run, until each item ends.
            Assert.Equal(data.DbId, LasterPostStatus.Instance.GetLastInfo().Values.Single().Single().DbId);
            manager.Start();
            // Polls every 100 ms, up to 600 times (60 s), until the manager stops.
            for (int i = 0; i < 600 && manager.IsRun; i++)
            {
                Thread.Sleep(100);
            }
            Assert.False(manager.IsRun);

            List<HouseTaskInfo> tasks = manager.TaskList;
            // Tasks are matched by reference to the SiteUserInfo objects queued above.
            HouseTaskInfo failed = tasks.Single(t => t.User == bad);
            HouseTaskInfo done = tasks.Single(t => t.User == good);
            Assert.False(failed.IsSuccess);
            Assert.Contains("密码错误", failed.Message);
            Assert.True(done.IsSuccess, done.Message);
            Assert.Equal("http://member.fangwy.com/esf/5501.html", done.Message);
            // One refresh per account task once each ends.
            Assert.Equal(2, refreshed);
            // The failed login never reaches the save form, so only the good account's listing is
            // posted.
            Assert.Single(_site.Requests, r => r.Url.EndsWith("/esf_detail.aspx/save"));
            // Both items ended, so the resume record is empty again.
            Assert.Empty(LasterPostStatus.Instance.GetLastInfo().Values.SelectMany(list => list));
            // @p0 is bound to DbId 12; exactly one history row is expected, naming the good
            // account and its listing URL.
            DataTable history = DbHelper.ExecuteQueryDataSet("SELECT [AccountName],[Url] FROM [HousePostTable] WHERE [HouseId]=@p0", data.DbId).Tables[0];
            Assert.Equal(1, history.Rows.Count);
            Assert.Equal(new object[] { "agent1", done.Message }, history.Rows[0].ItemArray);

            // A later delete finds the site's listing id in the post record.
            manager.AddDeleteInfo(new List<SiteUserInfo> { good }, new List<HouseData> { data });
            manager.Start();
            for (int i = 0; i < 600 && manager.IsRun; i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(manager.TaskList.Last().IsSuccess);
            Assert.Equal("5501", _site.Requests.Last(r => r.Method == "POST" && r.Url.EndsWith("/esf_list.aspx")).Field("chkid"));
            manager.Clear();
        }
    }
}
