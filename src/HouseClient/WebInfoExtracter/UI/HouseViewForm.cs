/*
 * Shows one listing page in an embedded browser window and, when the address matches a site's
 * pattern, lets the user start a capture through a shared static handler. Callers go through Show,
 * which looks up the site entry, builds the form with Create, wires capture, sets the addresses,
 * starts a label flash, navigates and then shows the form. Create keeps a static list of viewers
 * and trims it to six, dropping entries whose browser is gone and disposing the oldest beyond the
 * cap. How a page is loaded depends on the browser type picked in the constructor: one type
 * navigates directly, while the other goes through the nested WinIE helper, which may render page
 * text itself. DocumentCompleted follows up a deferred navigation and handles page tags after each
 * load.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using HouseClient;
using Gipmis.Client.Controls;
using HouseCommon;
using System.Collections.Generic;
using Openlab.Utils;
using System.Threading;
using System.Text;
using System.Drawing.Imaging;
using HouseClient.WebInfoExtracter;
using HouseListForm = HouseClient.WebInfoExtracter.UI.Collection.HouseListPageForm;


namespace HouseClient.WebInfoExtracter.UI
{
	/// <summary>
	/// One viewer window per opened listing. Create makes the instances and registers them in
	/// _List, and Show1 usually configures and shows them.
	/// </summary>
	public class HouseViewForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The constructor applies this client size, and the window's position is then computed
        /// from the resulting outer size.
        /// </summary>
        public const int ClientSizeWidth = 750;
        public const int ClientSizeHeight = 520;

        private string _firstNavUrl;
        private string _curUrl;
        /// <summary>
        /// Shared by every viewer. The capture delegate built in Show1 calls it with the form whose
        /// button was clicked.
        /// </summary>
        public static Action<HouseViewForm> GetHouseInfoFromBrowserHandler;
        /// <summary>
        /// ChangeBgColorProc alternates between this flash colour and the colour that
        /// StartChangeBgColor saved in _oldBgColor.
        /// </summary>
        private Color _changeColor;
        private Color _oldBgColor;
        /// <summary>
        /// Nav loads this address, and the copy and open-in-browser buttons use it. Set it through
        /// ViewUrl so that the address box matches.
        /// </summary>
        private string _viewUrl;
        private ImageButton btnCapture;
        public System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox_Url;
        private System.Windows.Forms.Button button_Copy;
        private System.Windows.Forms.Button button_MyIE;
        private System.Windows.Forms.Button button_Collection;
        private System.Windows.Forms.Panel panel1;
        private System.ComponentModel.IContainer components = null;

        private string FisrtNavUrl
        {
            get
            {
                // Until CurUrl has been set twice, this falls back to the current address.
                return String.IsNullOrEmpty(_firstNavUrl) ? _curUrl : _firstNavUrl;
            }
        }

        /// <summary>
        /// Show1 sets this to the parent address, and DocumentCompleted passes it to WinIE.ClearTag
        /// after each load.
        /// </summary>
        public string CurUrl
        {
            get
            {
                return _curUrl;
            }
            set
            {
                // The first assignment only moves the old value, which is still null, so
                // _firstNavUrl stays empty. The second assignment stores the first value given,
                // and later sets never change it.
                if (String.IsNullOrEmpty(_firstNavUrl))
                {
                    _firstNavUrl = _curUrl;
                }
                _curUrl = value;
            }
        }

        private BackgroundWorker backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Created once in the constructor, so every cross-thread Invoke made by the flash loop
        /// reuses the same delegate.
        /// </summary>
        private Action ChangeBgColorHandler = null;

        /// <summary>
        /// Dispose sets the backing field to null, and Clear uses that to find viewers to drop from
        /// _List.
        /// </summary>
        public IDddWebBrowser Browser
        {
            get
            {
                return this.browser;
            }
        }

        private IDddWebBrowser browser = null;

        protected System.Windows.Forms.Panel pnlMain;

        /// <summary>
        /// Each form keeps its own helper instance, and it is used only when the browser type is
        /// WinIE.
        /// </summary>
        private WinIE winIE = new WinIE();
        /// <summary>
        /// Wraps the page helpers for the WinIE browser type. Nav picks how a page is loaded, and
        /// ClearTag runs after each completed document.
        /// </summary>
        private class WinIE
        {
            private DddTC58 dddTC58 = new DddTC58();
            private DddGanji dddGanji = new DddGanji();
            private string _finalUrl = string.Empty;
            /// <summary>
            /// The helpers are tried in order and the first that accepts the address supplies the
            /// HTML. If none does, the kernel WebBrowser navigates with a Referer header equal to
            /// the address itself. The action runs at once on the caller's thread, and a kernel
            /// that is not a WebBrowser ends in the catch below.
            /// </summary>
            public void Nav(string _viewUrl, IDddWebBrowser browser)
            {
                // Failures are shown to the user and not rethrown.
                new Action<object>(p =>
                    {
                        try
                        {
                            // Because dddTC58 is asked first, an address that both helpers accept
                            // is handled by dddTC58.
                            if (dddTC58.TryUseInfoPage(_viewUrl))
                            {
                                ((WebBrowser)browser.Kernel).DocumentText = dddTC58.DDDHTML;
                                // The page is set from a string, so Tag keeps the address it
                                // stands for.
                                browser.Tag = dddTC58.CurrUrl;
                            }
                            else if (dddGanji.TryUseInfoPage(_viewUrl))
                            {
                                ((WebBrowser)browser.Kernel).DocumentText = dddGanji.DDDHTML;
                                browser.Tag = dddGanji.CurrUrl;
                            }
                            else if (FFHelper.ContainsString(_viewUrl, ".fccs."))
                            {
                                // These pages are read as gb2312.
                                HousePostData postData=new HousePostData(Encoding.GetEncoding("gb2312"),new HttpClient());
                                // The download finishes on the calling thread before the text is
                                // handed to the browser.
                                var dd=postData.DownloadString(_viewUrl);
                                ((WebBrowser)browser.Kernel).DocumentText = dd;
                                browser.Tag = _viewUrl;
                            }
                            else
                            {
                                ((WebBrowser)browser.Kernel).Navigate(_viewUrl, null, null, "Referer:" + _viewUrl);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(String.Format("访问服务器异常,请稍后再试.({0})", ex.Message));
                        }
                    }).Invoke(null);
            }

            /// <summary>
            /// DocumentCompleted calls this with CurUrl, so the address checked is the parent
            /// address and not ViewUrl.
            /// </summary>
            public void ClearTag(string _viewUrl, IDddWebBrowser browser)
            {
                // If dddTC58 handles the page, the tag is kept. Otherwise it is removed.
                if (dddTC58.TryBuildInfoPageEvent(browser))
                {
                }
                else
                {
                    HouseListForm.RemoveWebBrowserTag(_viewUrl, (WebBrowser)browser.Kernel);
                }
            }
        }

        /// <summary>
        /// This is non-empty only between the detour started in Nav and the next DocumentCompleted.
        /// </summary>
        private string _finalUrl = string.Empty;
        /// <summary>
        /// Show1 sets this only when the address matches the site pattern, and both capture buttons
        /// call it.
        /// </summary>
        public System.EventHandler CaptureEventHandler = null;
        /// <summary>
        /// Here the url only chooses the browser type. ViewUrl must still be set before Nav is
        /// called.
        /// </summary>
        public HouseViewForm(string url)
		{
			//
			// Windows Form Designer 支持所必需的
			//
			InitializeComponent();
            OpenWindowManager.Instance.AddForm(this);

            Icon = ResourceManager.Icon;
            btnCapture.Image = ResourceManager.GetImage("Images.Toolbar.006.png");
            btnCapture.Click += new EventHandler(btnCapture_Click);
            // Overrides the designer's 752×524 client size.
            ClientSize = new Size(ClientSizeWidth, ClientSizeHeight);
            // Places the window at the bottom right of the primary working area, 10 px in from the
            // right and 30 px up from the bottom.
            this.Left = Screen.PrimaryScreen.WorkingArea.Width - this.Width - 10;
            this.Top = Screen.PrimaryScreen.WorkingArea.Height - this.Height - 30;
            #region 初始化ChangeBgColorHandler
            ChangeBgColorHandler = new Action(ChangeBgColorProc);
            #endregion

            // The browser type is chosen here from the address and fixed for the form's life. Nav
            // branches on it.
            if (FFHelper.ContainsString(url, ".58.") || FFHelper.ContainsString(url, ".ganji.") || FFHelper.ContainsString(url, ".fccs.") || FFHelper.ContainsString(url, ".fang.") )
            {
                browser = DddWebbrowserManager.Create(pnlMain, BrowserType.WebInfoEx);
            }
            else
            {
                browser = DddWebbrowserManager.Create(pnlMain, BrowserType.WinIE);
            }
            // The browser's completion callback is routed into DocumentCompleted with null
            // arguments, which that method does not read.
            browser.DocumentCompletedHandler += () => 
            {
                DocumentCompleted(null, null);
            };
            // New-window requests get no handling here, and cancel is left as it was.
            browser.NewWindowHander += (string openUrl, string parentUrl, ref bool cancel) =>
            {
            };

            backgroundWorker.DoWork += delegate(object sender, DoWorkEventArgs e)
            {
            };
        }

        private void btnCapture_Click(object sender, EventArgs e)
        {
            // Null means capture is not available for this address.
            if (CaptureEventHandler != null)
            {
                CaptureEventHandler(sender, e);
            }
        }


		private void button_Ref_Click(object sender, System.EventArgs e)
		{
            Nav();
		}

        private void button_Copy_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Clipboard failures are ignored and no message is shown.
                Clipboard.SetDataObject(this.ViewUrl);
                MessageBox.Show("已复制.");
            }
            catch (System.Exception)
            {
            }
        }


        private void button_MyIE_Click(object sender, System.EventArgs e)
        {
            IEHelper.OpenUrl(this.ViewUrl);
        }

        /// <summary>
        /// Does the same as the image capture button, through the same handler.
        /// </summary>
        private void button_Collection_Click(object sender, System.EventArgs e)
        {
            if (CaptureEventHandler != null)
            {
                CaptureEventHandler(sender, e);
            }
        }
        /// <summary>
        /// Replaces the step label text. Call it on the UI thread.
        /// </summary>
        public void SetRemindText(string info)
        {
            label2.Text = info;
        }

		/// <summary>
		/// Holds the pattern that CheckIsRightUrl returned for this address. Show1 stores it only
		/// when the address matched.
		/// </summary>
		public Regex CurrentReg
		{
			get
			{
				return ad;
			}
			set
			{
				ad = value;
			}
		}

        private Regex ad;

        public void Nav()
        {
            // The browser type number is appended to the title once.
            string typeText = "   " + ((int)browser.BrowserType).ToString();
            if (!this.Text.EndsWith(typeText)) this.Text = Text + typeText;
            // Any exception from the special case is swallowed, and the normal path below runs
            // instead.
            try
            {
                if (FFHelper.ContainsString(_viewUrl, ".0595qz.") && FFHelper.ContainsString(_viewUrl, "info"))
                {
                    // Loads the site's home page first and keeps the real address.
                    // DocumentCompleted then goes on to it.
                    _finalUrl = _viewUrl;
                    this.browser.Nav("http://www.0595qz.com/");
                    return;
                }
            }
            catch { }

            // WebInfoEx browsers navigate straight to the address. WinIE ones go through the
            // helper, which may render downloaded text instead.
            if (browser.BrowserType == BrowserType.WebInfoEx)
            {
                this.browser.Nav(_viewUrl);
            }
            else
            {
                winIE.Nav(_viewUrl, browser);
            }
        }

        /// <summary>
        /// Runs after every document load. The first load after the detour in Nav sends the browser
        /// on to the saved address. WinIE viewers then have their tag handled against CurUrl.
        /// </summary>
        private void DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (!String.IsNullOrEmpty(_finalUrl))
            {
                browser.Nav(_finalUrl);
                // Cleared straight after use so that the next completed document does not navigate
                // again.
                _finalUrl = String.Empty;
            }

            if (browser.BrowserType == BrowserType.WinIE)
            {
                winIE.ClearTag(this.CurUrl, browser);
            }
        }

        /// <summary>
        /// Thread that PostThreadManager returns for the flash loop. A non-null value means a
        /// flasher was started on this form.
        /// </summary>
        private System.Threading.Thread _curThread = null;
        /// <summary>
        /// After an abort the label keeps the colour it had at that moment, which may be the flash
        /// colour.
        /// </summary>
        public void StopChangeBgColor()
        {
            try
            {
                if (_curThread != null)
                {
                    _curThread.Abort();
                }
            }
            catch (Exception ex)
            {
                LogManager.Error("StopChangeBgColor.Error", ex);
            }
        }

        private Control _changeCon = null;
        /// <summary>
        /// Show1 calls this with label2. For example, the loop invokes ChangeBgColorProc 14 times,
        /// and _changeCount runs from 1 to 14. Odd calls set the flash colour, and call 14 restores
        /// the saved colour.
        /// </summary>
        public void StartChangeBgColor(Control con, Color changeColor)
        {
            if (_curThread == null)
            {
                _changeCon = con;
                _oldBgColor = con.BackColor;
                _changeColor = changeColor;
                // Only one flasher runs per form. StopChangeBgColor never resets _curThread, so
                // after one start or stop, later calls do nothing.
                _curThread = PostThreadManager.Instace.GetUseThread(delegate
                {
                    while (true)
                    {
                        count++;
                        // count is never reset. It invokes for counts 1 to 14, which is 14 toggles
                        // 300 ms apart, about 4.2 s. The last toggle is even, so the label ends on
                        // its old colour.
                        if (count < 15)
                        {
                            try
                            {
                                // Invoke blocks until ChangeBgColorProc has run on the control's
                                // thread, so the 300 ms sleep starts only after each toggle is
                                // applied.
                                _changeCon.Invoke(ChangeBgColorHandler);
                                Thread.Sleep(300);
                            }
                            catch (Exception ex)
                            {
                                // Invoke throws once the label's handle is gone, for example after
                                // the form is disposed, and that ends the loop.
                                LogManager.Error("StartChangeBgColor", ex);
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }, null);
            }
        }

        /// <summary>
        /// _changeCount counts toggles applied on the UI thread, and count counts loop passes on
        /// the flash thread. Both start at zero.
        /// </summary>
        private int _changeCount = 0;
        int count = 0;
        private void ChangeBgColorProc()
        {
            _changeCount++;
            // Odd calls show the flash colour and even calls restore the colour saved at start.
            var resolt = (_changeCount % 2 == 1) ? _changeColor : _oldBgColor;
            if (_changeCon != null)
            {
                _changeCon.BackColor = resolt;
            }
        }

        /// <summary>
        /// Nav reads the backing field, so this must be set before Nav is called.
        /// </summary>
        public string ViewUrl
        {
            get
            {
                return this._viewUrl;
            }
            set
            {
                this._viewUrl = value;
                // Keeps the read-only address box in step. Set it on the UI thread.
                this.textBox_Url.Text = value;
            }
        }

        /// <summary>
        /// If no site entry has the key, the lookup yields null, and that null is passed on to
        /// Show1.
        /// </summary>
        public static void Show(string websiteKey, WebSiteType webSiteType,
            string url, string parentUrl, string title, int showType = 1)
        {
            WebSiteUrl webSiteUrl = GetSiteUrl(websiteKey, webSiteType);
            Show(webSiteUrl, url, parentUrl, title, showType, null);
        }

        /// <summary>
        /// When a control is given, the form and its browser are created on that control's thread
        /// and not on the caller's.
        /// </summary>
        public static void Show(WebSiteUrl webSiteUrl, string url, string parentUrl, string title, int showType, Control invokeControl)
        {
            if (invokeControl == null)
            {
                Show1(webSiteUrl, url, parentUrl, title, showType);
            }
            else
            {
                // Invoke is synchronous, so the form is created and shown on the invoking
                // control's thread before this returns.
                invokeControl.Invoke(new MethodInvoker(() =>
                {
                    Show1(webSiteUrl, url, parentUrl, title, showType);
                }));
            }
        }

        /// <summary>
        /// 打开查看窗体
        /// </summary>
        /// <param name="webSiteUrl"></param>
        /// <param name="url"></param>
        /// <param name="parentUrl">上一个查看的url</param>
        private static void Show1(WebSiteUrl webSiteUrl, string url, string parentUrl,
            string title, int showType)
        {
            // Create adds the form to _List, which may dispose the oldest viewer.
            HouseViewForm viewForm = Create(url);
            Regex reg = null;
            HouseInfoStatusObject obj = new HouseInfoStatusObject(webSiteUrl);
            // obj is never null here. Without a CurrentUrl, the capture label and button are
            // hidden.
            if (obj != null && obj.CurrentUrl != null)
            {
                // If the address does not match, the button stays visible but CaptureEventHandler
                // stays null, so clicking does nothing.
                if (obj.CurrentUrl.WebSite.CheckIsRightUrl(url, obj.CurrentUrl.WebSiteType, out reg))
                {
                    //如果正确,则可以采集
                    viewForm.CurrentReg = reg;
                    viewForm.CaptureEventHandler = delegate(object sender1, System.EventArgs e1)
                    {
                        try
                        {
                            // This static handler must be assigned first. If it is missing, the
                            // exception is caught and logged like any other.
                            HouseViewForm.GetHouseInfoFromBrowserHandler(viewForm);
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
            // {1} is always empty, and showType 0 marks a personal listing.
            viewForm.Text = string.Format("{2} - 查看房源明细 - {0}{1}", title
                , (showType == 0 ? "" : ""), (showType == 0 ? "个人房源" : "采集房源"));
            // Tag holds the status object built above.
            viewForm.Tag = obj;
            // Must come before Nav, which reads _viewUrl.
            viewForm.ViewUrl = url;
            viewForm.CurUrl = parentUrl;

            // The step label starts flashing before navigation begins.
            viewForm.StartChangeBgColor(viewForm.label2, HouseHelper.GetColor(0xFFE396));

            viewForm.Nav();
            // The form is shown only after Nav has started loading the page.
            viewForm.Show();
        }

        /// <summary>
        /// A linear search that compares EnName with exact, case-sensitive string equality.
        /// </summary>
        public static WebSiteUrl GetSiteUrl(string websiteKey, WebSiteType webSiteType)
        {
            WebSiteUrl siteUrl = null;
            List<WebSiteUrl> urls = WebSiteManager.Instance.QueryWebSiteUrl(webSiteType);
            foreach (WebSiteUrl item in urls)
            {
                // The first site whose EnName matches is used. The result is null if none match.
                if (item.WebSite.EnName == websiteKey)
                {
                    siteUrl = item;
                    break;
                }
            }
            return siteUrl;
        }

        /// <summary>
        /// Works on _List in place. Create calls it under the lock, and FormClosing calls it
        /// directly. For example, with seven viewers that all have a browser, the first is disposed
        /// and removed, and six remain.
        /// </summary>
        private static void Clear()
        {
            //清空所有null的viewform
            List<HouseViewForm> list=new List<HouseViewForm>();
            foreach (var viewForm in _List)
            {
                // Entries without a browser are dropped before the count is checked.
                if (viewForm.Browser == null)
                {
                    list.Add(viewForm);
                }
            }

            foreach (var viewForm in list)
            {
                _List.Remove(viewForm);
            }
            //超过最大值则把第一个拿掉
            while (_List.Count > _MaxCount)
            {
                _List[0].Dispose();
                _List.RemoveAt(0);
            }
            GC.Collect();
        }


        //最多同时多少个viewform
        static int _MaxCount = 6;
        /// <summary>
        /// Create appends to this list, so index 0 is always the oldest viewer still held.
        /// </summary>
        static List<HouseViewForm> _List = new List<HouseViewForm>();

        /// <summary>
        /// The form is built before the lock is taken, and an error while listing is logged while
        /// the form is still returned.
        /// </summary>
        public static HouseViewForm Create(string url)
        {
            HouseViewForm viewForm = new HouseViewForm(url);
            try
            {
                // _List is shared by every viewer, so adding and trimming happen under one lock.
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

        private void HouseViewForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // base.Dispose() calls the Dispose(bool) override below with disposing true, so the
            // browser is released before the form is hidden.
            base.Dispose();
            // Closing is cancelled and the window hidden. Disposing leaves the form without a browser,
            // so Clear takes it out of _List.
            e.Cancel = true;
            this.Hide();
            Clear();
        }

        /// <summary>
        /// Setting browser to null makes Browser return null, and that is the mark Clear looks for.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // The browser is disposed after the form's own controls, once.
            if (browser != null)
            {
                browser.Dispose();
                browser = null;
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Builds the toolbar panel along the top, with the read-only address box and the copy,
        /// open and capture buttons. Below it is pnlMain, which the constructor passes to
        /// DddWebbrowserManager.Create, and which holds the step label and the image capture
        /// button.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCapture = new HouseClient.ImageButton();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_Url = new System.Windows.Forms.TextBox();
            this.button_Copy = new System.Windows.Forms.Button();
            this.button_MyIE = new System.Windows.Forms.Button();
            this.button_Collection = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlMain.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCapture
            // 
            this.btnCapture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCapture.BackColor = System.Drawing.Color.White;
            this.btnCapture.Checked = false;
            this.btnCapture.EnableChecked = true;
            this.btnCapture.FlatAppearance.BorderSize = 0;
            this.btnCapture.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCapture.ImageColor = System.Drawing.Color.Empty;
            this.btnCapture.IsGray = true;
            this.btnCapture.Location = new System.Drawing.Point(670, 29);
            this.btnCapture.Name = "btnCapture";
            this.btnCapture.Size = new System.Drawing.Size(60, 60);
            this.btnCapture.TabIndex = 2;
            this.btnCapture.Text = "抓取房源";
            this.btnCapture.UseVisualStyleBackColor = false;
            // 
            // pnlMain
            // 
            this.pnlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlMain.Controls.Add(this.btnCapture);
            this.pnlMain.Controls.Add(this.label2);
            this.pnlMain.Location = new System.Drawing.Point(0, 31);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(752, 485);
            this.pnlMain.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(550, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(183, 22);
            this.label2.TabIndex = 0;
            this.label2.Text = "第二步：点击按钮获取房源数据";
            // 
            // textBox_Url
            // 
            this.textBox_Url.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Url.Location = new System.Drawing.Point(3, 2);
            this.textBox_Url.Name = "textBox_Url";
            this.textBox_Url.ReadOnly = true;
            this.textBox_Url.Size = new System.Drawing.Size(524, 21);
            this.textBox_Url.TabIndex = 1;
            // 
            // button_Copy
            // 
            this.button_Copy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Copy.ForeColor = System.Drawing.Color.White;
            this.button_Copy.Location = new System.Drawing.Point(533, 1);
            this.button_Copy.Name = "button_Copy";
            this.button_Copy.Size = new System.Drawing.Size(62, 23);
            this.button_Copy.TabIndex = 2;
            this.button_Copy.Text = "复制地址";
            this.button_Copy.UseVisualStyleBackColor = true;
            this.button_Copy.Click += new System.EventHandler(this.button_Copy_Click);
            // 
            // button_MyIE
            // 
            this.button_MyIE.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_MyIE.ForeColor = System.Drawing.Color.White;
            this.button_MyIE.Location = new System.Drawing.Point(595, 1);
            this.button_MyIE.Name = "button_MyIE";
            this.button_MyIE.Size = new System.Drawing.Size(97, 23);
            this.button_MyIE.TabIndex = 3;
            this.button_MyIE.Text = "在浏览器中打开";
            this.button_MyIE.UseVisualStyleBackColor = true;
            this.button_MyIE.Click += new System.EventHandler(this.button_MyIE_Click);
            // 
            // button_Collection
            // 
            this.button_Collection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Collection.BackColor = System.Drawing.Color.Red;
            this.button_Collection.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button_Collection.ForeColor = System.Drawing.Color.White;
            this.button_Collection.Location = new System.Drawing.Point(694, 1);
            this.button_Collection.Name = "button_Collection";
            this.button_Collection.Size = new System.Drawing.Size(51, 23);
            this.button_Collection.TabIndex = 4;
            this.button_Collection.Text = "抓取";
            this.button_Collection.UseVisualStyleBackColor = false;
            this.button_Collection.Click += new System.EventHandler(this.button_Collection_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.panel1.Controls.Add(this.button_Collection);
            this.panel1.Controls.Add(this.textBox_Url);
            this.panel1.Controls.Add(this.button_MyIE);
            this.panel1.Controls.Add(this.button_Copy);
            this.panel1.Location = new System.Drawing.Point(2, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(750, 26);
            this.panel1.TabIndex = 3;
            // 
            // HouseViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.ClientSize = new System.Drawing.Size(752, 524);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlMain);
            this.Name = "HouseViewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "HouseViewForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HouseViewForm_FormClosing);
            this.pnlMain.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
	}
}
