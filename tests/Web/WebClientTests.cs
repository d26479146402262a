using System;
using System.IO;
using System.Linq;
using System.Text;
using Openlab.Utils.Html;
using Stubs;
using Xunit;

namespace HouseClient.Tests.Web
{
    /// <summary>
    /// A poster's round through the program's web client against the website stand-in: log in through the
    /// site's form, keep the session cookie, follow the redirect, fill the listing form and upload a photo.
    /// HttpClient.ProxyAddress is process-wide: tests that set it share this collection so they do not run at once.
    /// </summary>
    [Collection("HouseGlobal")] // with the crawl tests, which set the proxy and the signed-in user
    public class WebClientTests : IDisposable
    {
        private const string Site = "http://www.test-site.com";
        /// <summary>
        /// GB2312 is used both to write the pages and as the server's FormEncoding, so Chinese
        /// field values are compared as sent.
        /// </summary>
        private static readonly Encoding Gb = Encoding.GetEncoding("gb2312");
        /// <summary>
        /// The listing form holds each field kind the filler handles: a text input, a select whose
        /// placeholder has value 0, a radio group preset to r, a fac[] checkbox group, and a
        /// textarea whose &amp;amp; is expected to be sent as &amp;.
        /// </summary>
        private const string ListingForm = "<html><body>欢迎 经纪人<form action='/member/save.php' method='post' enctype='multipart/form-data'>"
            + "<table><tr><td>标题：</td><td><input name='title'></td></tr>"
            + "<tr><td>区域：</td><td><select name='area'><option value='0'>请选择</option><option value='1'>南山</option><option value='2'>福田</option></select></td></tr>"
            + "<tr><td>类型：</td><td><input type='radio' name='kind' value='s'>出售 <input type='radio' name='kind' value='r' checked>出租</td></tr>"
            + "<tr><td>配套：</td><td><input type='checkbox' name='fac[]' value='w'>水 <input type='checkbox' name='fac[]' value='e'>电 <input type='checkbox' name='fac[]' value='g'>燃气</td></tr>"
            + "<tr><td>描述：</td><td><textarea name='content'>a &amp; b</textarea></td></tr></table></form></body></html>";

        /// <summary>
        /// Each test instance gets its own folder, which Dispose deletes.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
        private readonly SiteStandIn _server;

        public WebClientTests()
        {
            // The first form is a decoy, so the login form is taken at index 1. Its hidden token
            // and the submit's name and value must be posted; the unchecked checkbox and the
            // button-type input must not be.
            Page("login.php", "<html><body><form id='f0' action='/x'></form><form action='/dologin.php' method='post'>"
                + "<input type='hidden' name='token' value='abc'><input name='username'><input type='password' name='password'>"
                + "<input type='checkbox' name='remember' value='1'>记住我<input type='submit' name='sub' value='登录'>"
                + "<input type='button' name='help' value='?'></form></body></html>");
            // dologin.php answers with an empty body, a 302 to the member page and the sid cookie,
            // so the client must follow the redirect and keep the cookie.
            Page("dologin.php", "", "Status: 302 Found", "Location: /member/index.php", "Set-Cookie: sid=xyz; path=/");
            Page("member/index.php", ListingForm);
            Page("member/save.php", "<script>alert('发布成功');</script>");
            _server = new SiteStandIn(_root) { FormEncoding = Gb };
            _server.Start();
            HttpClient.ProxyAddress = _server.ProxyAddress;
        }

        public void Dispose()
        {
            _server.Dispose();
            HttpClient.ProxyAddress = null;
            Directory.Delete(_root, true);
        }

        private void Page(string path, string html, params string[] headers)
        {
            string file = Path.Combine(_root, "www.test-site.com", path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, Gb.GetBytes(html));
            if (headers.Length > 0) File.WriteAllLines(file + ".headers", headers);
        }

        [Fact]
        public void PosterLogsInKeepsCookieFollowsRedirectAndUploadsPhoto()
        {
            HousePostData post = new HousePostData(Gb, new HttpClient());
            string loginUrl = Site + "/login.php";
            // The form index is zero-based; 1 skips the decoy form f0.
            HousePostWebPage page = HousePostWebPage.Create(HousePostWebPage.GetFormHtmlByIndex(post.DownloadString(loginUrl), 1));
            page.SetValue("username", "张三");
            page.SetValue("password", "pw");
            string body = null;
            // The relative action is joined to Site, loginUrl becomes the Referer, and body
            // receives the page reached after the redirect.
            post.PostForm(Site + page.Form.GetAttributeString("action", ""), loginUrl, page, null, ref body);

            Assert.Contains("欢迎", body);
            // post.Url reports the address after redirects, not the one that was posted to.
            Assert.Equal(Site + "/member/index.php", post.Url);
            SiteStandIn.Request login = _server.Requests.Single(r => r.Method == "POST");
            // Fields are posted in document order; remember and help are left out.
            Assert.Equal(new[] { "token=abc", "username=张三", "password=pw", "sub=登录" }, login.Fields.Select(f => f.Key + "=" + f.Value));
            Assert.Equal(loginUrl, login.Headers["Referer"]);
            Assert.Equal("xyz", post.FindCookie(Site + "/member/", "sid").Value);

            HousePostWebPage form = HousePostWebPage.Create(body);
            // Rows are matched by their label text, and each setter gets the row's first input or
            // select; 福田 and 出售 both exist, so fallbacks 0 and 1 go unused.
            foreach (HtmlElement tr in form.Form.GetElementsByTagName("tr"))
            {
                var inputs = tr.GetElementsByTagName("input");
                if (tr.Text.Contains("标题：")) form.SetFieldValue(inputs[0], "三房 两厅");
                else if (tr.Text.Contains("区域：")) form.SetSelectByText(tr.GetElementsByTagName("select")[0], "福田", 0);
                else if (tr.Text.Contains("类型：")) form.SelectRadioByNextText(inputs[0], "出售", 1);
                else if (tr.Text.Contains("配套：")) form.SelectedCheckboxByNextText(inputs[0], new[] { "水", "燃气" }.ToList());
            }
            string photo = Path.Combine(_root, "room.jpg");
            byte[] bytes = { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 0, 13, 10, 0xFF, 0xD9 };
            // The exact bytes written here are later compared with the bytes the server received.
            File.WriteAllBytes(photo, bytes);
            form.AddField(new FileTextField(null, new HouseImage { LocalImage = photo }, "photo", "image/pjpeg"));
            string result = null;
            // The referrer is post.Url, the member page, and the request must carry the sid cookie
            // from login.
            post.UploadImages(Site + "/member/save.php", post.Url, form, null, ref result);

            Assert.Contains("发布成功", result);
            SiteStandIn.Request save = _server.Requests.Last();
            Assert.Contains("sid=xyz", save.Headers["Cookie"]);
            // Checked boxes repeat fac[] in document order, and the textarea's &amp; arrives as &.
            Assert.Equal(new[] { "title=三房 两厅", "area=2", "kind=s", "fac[]=w", "fac[]=g", "content=a & b" }, save.Fields.Select(f => f.Key + "=" + f.Value));
            SiteStandIn.PostedFile file = save.Files.Single();
            Assert.Equal("photo", file.Field);
            Assert.Equal("room.jpg", file.FileName);
            Assert.Equal("image/pjpeg", file.ContentType);
            Assert.Equal(bytes, file.Data);
        }

        /// <summary>A select or radio group takes the option whose text matches, else the fallback index (-1: as loaded).</summary>
        [Theory]
        [InlineData("area", "福田", 0, "2")]
        [InlineData("area", "罗湖", 1, "1")]
        [InlineData("area", "罗湖", -1, "0")]
        [InlineData("kind", "出售", 1, "s")]
        [InlineData("kind", "整租", 0, "s")]
        [InlineData("kind", "整租", -1, "r")]
        public void ChoiceByTextFallsBackToIndex(string name, string text, int index, string sent)
        {
            // Worked cases: 罗湖 is not an option, so fallback 1 picks 南山 (value 1) and -1 keeps the
            // loaded choice, 0 for area or the preset r for kind; for kind, fallback 0 picks s.
            HousePostWebPage page = HousePostWebPage.Create(ListingForm);
            HtmlElement e = page.GetFieldsByName(name)[0].Ele;
            if (e.Name == "select") page.SetSelectByText(e, text, index);
            else page.SelectRadioByNextText(e, text, index);
            // Exactly one field with the name must end up checked, whichever way it was chosen.
            Assert.Equal(sent, page.GetFieldsByName(name).Single(f => f.Checked).FieldValue);
        }

        [Fact]
        public void MissingPageGivesEmptyBodyWhichPostersTakeAsFailure()
        {
            HousePostData post = new HousePostData(Gb, new HttpClient());
            string body = "old", url = null;
            // body starts as "old", so the check shows that a page with no file on the site
            // overwrites it with an empty string; url still gives the requested address.
            post.DownloadString(Site + "/nope.php", Site + "/", null, out body, out url);
            Assert.Equal("", body);
            Assert.Equal(Site + "/nope.php", url);
            // A body without forms gives null, which the posters take as a failed step.
            Assert.Null(HousePostWebPage.GetFormHtmlByIndex(body, 0));
        }
    }
}
