/*
 * Drives CaptchaForm without real input. The constructor starts a SiteStandIn over the posting
 * tests' Sites folder and points the process-wide HttpClient.ProxyAddress at it. Dispose clears
 * that proxy before disposing the site and the user scope. The test sends two left-button
 * mouse-ups to the form's private picture box and checks that ImageStr records the clicks as x,y
 * pairs joined by '|'. It then clicks the private refresh button and pumps messages until CurImage
 * is set, and checks that the site received a request for the captcha image.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using HouseClient.Tests.Globals;
using HouseClient.Ui;
using Stubs;
using Xunit;

namespace HouseClient.Tests.Refresh
{
    /// <summary>
    /// The click captcha that the advance refresh's captcha picture opens (captcha pages of the posting tests' site).
    /// </summary>
    [Collection("HouseGlobal")]
    public class CaptchaFormTests : IDisposable
    {
        private readonly UserScope _user = new UserScope();
        private readonly SiteStandIn _site;

        public CaptchaFormTests()
        {
            // SourceDir yields the folder of this source file, so the pages are found beside the
            // sources and not beside the build output.
            _site = new SiteStandIn(Path.Combine(SourceDir(), "..", "Posting", "Sites"));
            _site.Start();
            HttpClient.ProxyAddress = _site.ProxyAddress;
        }

        private static string SourceDir([System.Runtime.CompilerServices.CallerFilePath] string file = "")
        {
            return Path.GetDirectoryName(file);
        }

        public void Dispose()
        {
            HttpClient.ProxyAddress = null;
            _site.Dispose();
            _user.Dispose();
        }

        [Fact]
        public void Clicks_AreSentAsXYPairs_AndKanBuQingFetchesANewImage()
        {
            FangwyPost post = new FangwyPost();
            using (Bitmap first = new Bitmap(10, 10))
            using (CaptchaForm form = new CaptchaForm())
            {
                form.Initial(first, post);
                form.Show();
                // pbImage and btnRefresh are private, so they are read by reflection; OnMouseUp is
                // protected on Control and is invoked directly to simulate the clicks at (12,34)
                // and (56,7).
                PictureBox pb = (PictureBox)typeof(CaptchaForm).GetField("pbImage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                MethodInfo mouseUp = typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic);
                mouseUp.Invoke(pb, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 12, 34, 0) });
                mouseUp.Invoke(pb, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 56, 7, 0) });

                Assert.Equal("12,34|56,7", form.ImageStr);

                Button refresh = (Button)typeof(CaptchaForm).GetField("btnRefresh", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                refresh.PerformClick();
                Stopwatch sw = Stopwatch.StartNew();
                // CurImage is not expected to be set when PerformClick returns, so DoEvents lets
                // queued work run on this thread; after 20 seconds the loop gives up and the
                // NotNull assertion reports the failure.
                while (form.CurImage == null && sw.Elapsed < TimeSpan.FromSeconds(20))
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }

                Assert.NotNull(form.CurImage);
                Assert.Contains(_site.Requests, r => r.Url == "http://member.fangwy.com/vcode.html");
            }
        }
    }
}
