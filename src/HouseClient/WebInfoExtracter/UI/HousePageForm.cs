/*
 * Shows one property listing in an embedded browser window and lets the user capture its data with
 * a button. Show builds the form through Create, checks the URL against the site's rules, wires
 * the capture button to the static GetHouseInfoFromBrowserHandler, sets ViewUrl and then calls
 * Nav. Nav loads the page either as HTML that a site helper fetched or by plain navigation, and
 * every browser navigation event ends in ClearTag. Created forms are kept in a static list capped
 * at _MaxCount. Closing a form disposes its browser and nulls the field, which is the mark Clear
 * uses to drop that form from the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using HouseClient.UI.Controls;
using HouseCommon;
using HouseResource;
using Application = System.Windows.Forms.Application;
using Clipboard = System.Windows.Forms.Clipboard;
using Openlab.Utils;
using HouseListForm = HouseClient.WebInfoExtracter.UI.Collection.HouseListPageForm;

namespace HouseClient.WebInfoExtracter.UI
{
    /// <summary>
    /// 房客户端主窗体类.
    /// </summary>
    public class HousePageForm : HouseListForm
    {
        public const int ClientSizeWidth = 750; //880;
        public const int ClientSizeHeight = 520; //600;

        private ImageButton btnCapture;

        private static string _CollTempPath = "collinfopagetemp"; //从58房源链接采集信息专用临时文件路径
        private string _viewUrl; //要查看的房源URL

        /// <summary>
        /// Most forms kept alive at once; when a seventh is created, Clear disposes the oldest.
        /// </summary>
        private static int _MaxCount = 6;

        /// <summary>
        /// Every form made by Create, oldest first; Create locks it while adding and pruning.
        /// </summary>
        private static List<HousePageForm> _List = new List<HousePageForm>();

        /// <summary>
        /// 抓取网页信息到房源对象实例的委托.
        /// </summary>
        public static Action<HousePageForm> GetHouseInfoFromBrowserHandler;

        /// <summary>
        /// 释放资源.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 窗体设计器代码

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCapture = new HouseClient.ImageButton();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.btnCapture);
            this.pnlMain.Size = new System.Drawing.Size(752, 524);
            this.pnlMain.Controls.SetChildIndex(this.label2, 0);
            this.pnlMain.Controls.SetChildIndex(this.btnCapture, 0);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(550, 4);
            this.label2.Size = new System.Drawing.Size(183, 22);
            this.label2.Text = "第二步：点击按钮获取房源数据";
            // 
            // btnCapture
            // 
            this.btnCapture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCapture.BackColor = System.Drawing.Color.White;
            this.btnCapture.Checked = false;
            this.btnCapture.EnableChecked = true;
            this.btnCapture.FlatAppearance.BorderSize = 0;
            this.btnCapture.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCapture.IsGray = true;
            this.btnCapture.Location = new System.Drawing.Point(670, 29);
            this.btnCapture.Name = "btnCapture";
            this.btnCapture.Size = new System.Drawing.Size(60, 60);
            this.btnCapture.TabIndex = 2;
            this.btnCapture.Text = "抓取房源";
            this.btnCapture.UseVisualStyleBackColor = false;
            // 
            // HouseViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(752, 524);
            this.Name = "HouseViewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "HouseViewForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HousePageForm_FormClosing);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// 构造函数.
        /// </summary>
        public HousePageForm()
        {
            InitializeComponent();

            Icon = ResourceManager.Icon;
            btnCapture.Image = ResourceManager.GetImage("Images.Toolbar.006.png");
            btnCapture.Click += new EventHandler(btnCapture_Click);

            // The browser's completed, navigated and navigating callbacks all end in ClearTag;
            // DocumentCompleted also finishes the two-step load that Nav starts for 0595qz pages.
            Browser.DocumentCompletedHandler = DocumentCompleted;
            Browser.NavigatedHandler = Navigated;
            Browser.NavigatingHandler = Browser_Navigating;

            // ClientSize is set first so that Width and Height include the frame when the form is
            // placed at the bottom-right of the primary screen's working area, 10 pixels from the
            // right and 30 from the bottom; for a 1920-wide working area and a 766-wide form, Left
            // is 1920 - 766 - 10 = 1144.
            ClientSize = new Size(ClientSizeWidth, ClientSizeHeight);
            Left = Screen.PrimaryScreen.WorkingArea.Width - Width - 10;
            Top = Screen.PrimaryScreen.WorkingArea.Height - Height - 30;
        }

        /// <summary>
        /// Left null unless Show finds the URL valid for the site, so a click on a non-matching
        /// page does nothing.
        /// </summary>
        public EventHandler CaptureEventHandler = null;
        private void btnCapture_Click(object sender, EventArgs e)
        {
            if (CaptureEventHandler != null)
                CaptureEventHandler(sender, e);
        }

        public void SetRemindText(string info)
        {
            label2.Text = info;
        }

        public Regex CurrentReg { get; set; }

        /// <summary>
        /// URL to open once the site's home page has finished loading; set only by the 0595qz
        /// branch of Nav and cleared by DocumentCompleted.
        /// </summary>
        private string _finalUrl = string.Empty;

        private IContainer components = null;

        /// <summary>
        /// Per-form site helpers: when TryUseInfoPage accepts a URL, Nav loads their DDDHTML into
        /// the browser and stores their CurrUrl in the browser Tag.
        /// </summary>
        private DddTC58 dddTC58 = new DddTC58();
        private DddGanji dddGanji = new DddGanji();

        public override void Nav()
        {
            #region

            try
            {
                string firstDomain = string.Empty;

                // For 0595qz info pages the home page is loaded first and the listing is opened
                // later from DocumentCompleted; any exception in this check is swallowed, so
                // loading falls through to the rules below.
                if (FFHelper.TrySubString1(_viewUrl, ".", ".", out firstDomain))
                {
                    if (FFHelper.EqualsString(firstDomain, "0595qz")
                        && FFHelper.ContainsString(_viewUrl, "info"))
                    {
                        _finalUrl = _viewUrl;
                        webBrowser.Nav("http://www.0595qz.com/");
                        return;
                    }
                }
            }
            catch
            {
            }

            // The first rule that succeeds wins, in this order: 58, Ganji, fccs, then plain
            // navigation. Errors here are shown to the user instead of being lost.
            new Action<object>((b) =>
            {
                try
                {
                    var web = webBrowser.Kernel as WebBrowser;

                    if (web != null && dddTC58.TryUseInfoPage(_viewUrl)) //代替DDD的打开信息页函数.
                    {
                        web.DocumentText = dddTC58.DDDHTML;
                        webBrowser.Tag = dddTC58.CurrUrl;
                    }
                    else if (web != null && dddGanji.TryUseInfoPage(_viewUrl))
                    {
                        web.DocumentText = dddGanji.DDDHTML;
                        webBrowser.Tag = dddGanji.CurrUrl;
                    }
                    else if (web != null && FFHelper.ContainsString(_viewUrl, ".fccs."))
                    {
                        // fccs pages are downloaded as GB2312 text and injected as DocumentText
                        // rather than navigated to.
                        var pd = new HousePostData(Encoding.GetEncoding("gb2312"), new HttpClient());
                        string result = pd.DownloadString(_viewUrl);
                        web.DocumentText = result;
                        webBrowser.Tag = _viewUrl;
                    }
                    else
                    {
                        webBrowser.Nav(_viewUrl);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("访问服务器异常,请稍后再试.({0})", ex.Message));
                }
            }).Invoke(null);

            #endregion
        }

        private void DocumentCompleted()
        {
            // Cleared right after use so that the listing page's own completion does not navigate
            // again, which would loop.
            if (!string.IsNullOrEmpty(_finalUrl))
            {
                webBrowser.Nav(_finalUrl);
                _finalUrl = string.Empty;
            }

            ClearTag();
        }

        private void Browser_Navigating(string url, IDddWebBrowser web)
        {
            ClearTag();
        }

        private void Navigated()
        {
            ClearTag();
        }

        private void ClearTag()
        {
            // When the 58 helper reports that it built its info-page handling for the current
            // page, the tag removal for _viewUrl is skipped.
            if (dddTC58.TryBuildInfoPageEvent(webBrowser))
            {
            }
            else
            {
                WebBrowser web = this.Browser.Kernel as WebBrowser;

                if (web != null)
                    RemoveWebBrowserTag(_viewUrl, web);
            }
        }

        /// <summary>
        /// 获取或设置要查看的房源URL.
        /// </summary>
        public string ViewUrl
        {
            get { return _viewUrl; }
            set { _viewUrl = value; }
        }

        /// <summary>
        /// Each step has its own try, so a failure in one still lets the rest run. Setting
        /// webBrowser to null is what Clear tests to drop this form from _List; base.Dispose() then
        /// releases the form itself through the Dispose override.
        /// </summary>
        private void Dispose1()
        {
            //在webBrowser被dispose之前，如果HousePageForm直接被Dispose掉，则HousePageForm主窗体会被Dispose掉，
            //如果在WebBrowser被Dispose掉之后再Dispose HousePageForm主窗体，则相应的WebBrowser也会被Dispose掉。
            //这时候再打开一个网址等待工具栏...转动时关闭程序，就会引起错误.
            try
            {
                webBrowser.Dispose();
            }
            catch
            {
            }

            try
            {
                webBrowser = null;
            }
            catch
            {
            }

            try
            {

                base.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 新建主窗体并显示
        /// </summary>
        public static void Show(string websiteKey, WebSiteType webSiteType, string url, string parentUrl, string title, int showType)
        {
            // GetSiteUrl returns null when no site matches the key; the other Show overload then
            // hides the capture controls.
            WebSiteUrl webSiteUrl = HousePageForm.GetSiteUrl(websiteKey, webSiteType);
            Show(webSiteUrl, url, parentUrl, title, showType);
        }

        public static void Show(WebSiteUrl webSiteUrl, string url, string parentUrl, string title, int showType)
        {
            HousePageForm viewForm = Create();
            Regex reg = null;

            HouseListStatusObject tag = new HouseListStatusObject(viewForm, webSiteUrl);

            // A URL that the site's rules reject leaves the button visible but unwired; only a
            // missing CurrentUrl hides the label and the button. On success CheckIsRightUrl hands
            // back the matching Regex through reg.
            if ((tag != null) && (tag.CurrentUrl != null))
            {
                if (tag.CurrentUrl.WebSite.CheckIsRightUrl(url, tag.CurrentUrl.WebSiteType, ref reg))
                {
                    viewForm.CurrentReg = reg;//录入CurrentReg
                    viewForm.CaptureEventHandler = (sender1, e1) =>
                        {
                            try
                            {
                                // Throws if GetHouseInfoFromBrowserHandler was never assigned;
                                // that exception is logged like any other capture error, so the
                                // click has no visible effect.
                                GetHouseInfoFromBrowserHandler(viewForm);
                            }
                            catch (Exception ex)
                            {
                                RemindLogManager.Error(ex.ToString());
                            }
                        };
                }
            }
            else
            {
                viewForm.label2.Visible = false;
                viewForm.btnCapture.Visible = false;
            }

            // showType 0 titles the window as a personal listing; any other value titles it as a
            // collected listing.
            viewForm.Text = string.Format("{0} - 查看房源明细 - {1}", (showType == 0 ? "个人房源" : "采集房源"), title);
            viewForm.Tag = tag;
            // ViewUrl must be set before Nav, which reads _viewUrl to pick the loading rule.
            viewForm.ViewUrl = url;
            viewForm.CurUrl = parentUrl;
            viewForm.StartChangeBgColor(viewForm.label2, HouseHelper.GetColor(16769942));
            viewForm.Nav();

            viewForm.Show();
        }

        public static WebSiteUrl GetSiteUrl(string websiteKey, WebSiteType webSiteType)
        {
            WebSiteUrl webSiteUrl = null;

            // Returns the first URL entry of the given type whose site EnName equals websiteKey
            // exactly (case-sensitive), or null if none does.
            List<WebSiteUrl> listUrl = WebSiteManager.Instance.QueryWebSiteUrl(webSiteType);

            foreach (WebSiteUrl wsUrl in listUrl)
            {
                if (wsUrl.WebSite.EnName == websiteKey)
                {
                    webSiteUrl = wsUrl;
                    break;
                }
            }

            return webSiteUrl;
        }

        /// <summary>
        /// 清除缓存.
        /// </summary>
        private static void Clear()
        {
            List<HousePageForm> removeList = new List<HousePageForm>();

            foreach (HousePageForm vfm in _List)
            {
                if (vfm.webBrowser == null)//WebBrowser被Dispose掉后, 对应的WebBrowser成员会变成null
                {
                    removeList.Add(vfm);
                }
            }

            foreach (HousePageForm view in removeList)
            {
                _List.Remove(view);
            }

            // Forms are appended in Create, so index 0 is always the oldest; pruning disposes from
            // the front until the cap is met.
            while (_List.Count > _MaxCount)
            {
                _List[0].Dispose1();
                _List.RemoveAt(0);
            }

            // Runs a full garbage collection on every call, both from Create and from closing a
            // form.
            GC.Collect();
        }

        /// <summary>
        /// 新建窗体并加入缓存.
        /// </summary>
        public static HousePageForm Create()
        {
            HousePageForm viewForm = new HousePageForm();

            try
            {
                // The form is added before Clear runs, so it counts toward _MaxCount; with six
                // forms cached, one more makes seven and Clear disposes the oldest. Any exception
                // is logged and the new form is still returned.
                lock (_List)
                {
                    _List.Add(viewForm);
                    Clear();
                }
            }
            catch (Exception ex)
            {
                RemindLogManager.Error(ex.ToString());
            }

            return viewForm;
        }

        private void HousePageForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Disposing the browser nulls webBrowser, so the Clear call below removes this form
            // from _List; the close itself is cancelled and the window is hidden instead.
            Dispose1();
            e.Cancel = true;
            Hide();
            Clear();
        }
    }
}
