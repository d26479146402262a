/*
 * Shows a captcha image on which the user clicks positions. Each click adds "x,y" to the text box,
 * separated by "|", and ImageStr returns that text. Initial stores the HousePostBase and enlarges
 * the form when the image is bigger than the picture box. The "看不清" button runs ReGetImageCode on
 * a thread from PostThreadManager. The new image is passed back to the UI thread through Invoke
 * and refreshHandler, which updates both pbImage and CurImage.
 */
using System;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace HouseClient.Ui
{
    public partial class CaptchaForm : BaseForm
    {
        HousePostBase post = null;

        private delegate void RefreshImage(System.Drawing.Image img);

        RefreshImage refreshHandler = null;

        public CaptchaForm()
        {
            InitializeComponent();
            this.ShowInTaskbar = true;
            this.btnRefreshHouse.Select();
            refreshHandler = new RefreshImage(RefreshHandlerProc);
        }
        /// <summary>
        /// 更新界面
        /// </summary>
        /// <param name="img"></param>
        private void RefreshHandlerProc(System.Drawing.Image img)
        {
            this.curImage = img;
            this.pbImage.Image = img;
        }

        /// <summary>
        /// Must be called before the refresh button is used, since btnRefresh_Click reads post.
        /// </summary>
        public void Initial(System.Drawing.Image img, HousePostBase p)
        {
            this.post = p;
            if (img != null)
            {
                this.pbImage.Image = img;
                //设置窗口大小
                if (this.pbImage.Width < img.Width)
                {
                    // With a 182-pixel-wide picture box and a 250-pixel-wide image, the form grows
                    // by 68 pixels.
                    this.Width += img.Width - this.pbImage.Width;
                }
                if (this.pbImage.Height < img.Height)
                {
                    this.Height += img.Height - this.pbImage.Height;
                }
            }
        }
        /// <summary>
        /// Set only by a refreshed image, not by Initial, so CurImage is null until the user has
        /// asked for a new image.
        /// </summary>
        System.Drawing.Image curImage = null;
        public System.Drawing.Image CurImage
        {
            get { return curImage; }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            this.txtCode.Clear();
        }

        public string ImageStr
        {
            get { return this.txtCode.Text; }
        }

        private void pbImage_MouseUp(object sender, MouseEventArgs e)
        {
            if (!String.IsNullOrEmpty(txtCode.Text))
            {
                txtCode.AppendText("|");
            }
            // Coordinates are relative to the picture box. Clicks at (10,20) then (30,40) give
            // "10,20|30,40".
            txtCode.AppendText(e.X + "," + e.Y);
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            Action action = new Action(() =>
            {
                try
                {

                    HousePostBase p = post;

                    p.ReGetImageCode(img =>
                    {
                        //更新验证码
                        if (img != null)
                        {
                            // The IsDisposed check avoids calling Invoke on a form that has
                            // already been closed.
                            if (!this.IsDisposed)
                            {
                                //切换到主线程
                                this.Invoke(refreshHandler, img);
                            }
                        }
                    });

                }
                catch (Exception ex)
                {
                    LogManager.Error("ShowPostDataDetail.getImages", ex);
                }

            });
            // The thread is obtained for the post's CurrentSiteUser and stored on post.CurThread.
            Thread curThread = PostThreadManager.Instace.GetUseThread(action, post.CurrentSiteUser);
            post.CurThread = curThread;
        }
    }
}
