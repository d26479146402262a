/*
 * Hosts an embedded browser in which the user logs into a configured listing site, then captures
 * the listing shown in a second browser on the detail tab into HouseData and hands it to the host.
 * On Load, Initial picks a CaptureConfig, either the saved one or the one chosen in a selection
 * dialog, and creates PostHelper. For one config it first probes server addresses on a worker
 * thread; Relocation then navigates to the login address. HouseListForm_NewWindow3 opens URLs in
 * webBrowser2, and the capture button passes that page to a site-specific capturer whose callback
 * downloads images on worker threads. Worker code reaches the UI only through
 * InvokeControl.Invoke, and repeats are filtered by urlList and _addList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Gipmis.Client.Controls;
using HouseCommon;
using System.Text.RegularExpressions;
using System.IO;
using System.Runtime.InteropServices;
using mshtml;
using System.Security;

namespace HouseClient
{
	public partial class CaptureMainForm : BaseForm
	{
		#region Designer


		/// <summary>
		/// Reads the WinINet cookies for a URL into the buffer. lpdwSize gives the buffer size on
		/// entry and is updated by the call.
		/// </summary>
		[DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool InternetGetCookie(string lpszUrlName,         // full name
										string lpszCookieName,// name of the cookie
										StringBuilder lpszCookieData,// buffer to hold cookie data
										ref int lpdwSize);



		/// <summary>
		/// Writes a cookie into the WinINet store that the WebBrowser controls use. Cookie data
		/// carrying an expires attribute makes the cookie persistent.
		/// </summary>
		[DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool InternetSetCookie(
				string lpszUrlName,
					  

				string lbszCookieName,
					
				string lpszCookieData

				 );


		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlMain = new System.Windows.Forms.Panel();
			this.buttonXP1 = new Gipmis.Client.Controls.ButtonXP();
			this.btnSelectType = new Gipmis.Client.Controls.ButtonXP();
			this.btnSelect = new Gipmis.Client.Controls.ButtonXP();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.webBrowser1 = new System.Windows.Forms.WebBrowser();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.txtLog = new System.Windows.Forms.TextBox();
			this.lbStatus = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.pnlMain.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlMain
			// 
			this.pnlMain.BackColor = System.Drawing.Color.White;
			this.pnlMain.Controls.Add(this.buttonXP1);
			this.pnlMain.Controls.Add(this.btnSelectType);
			this.pnlMain.Controls.Add(this.btnSelect);
			this.pnlMain.Controls.Add(this.tabControl1);
			this.pnlMain.Controls.Add(this.lbStatus);
			this.pnlMain.Controls.Add(this.label1);
			this.pnlMain.Controls.Add(this.textBox1);
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMain.Location = new System.Drawing.Point(0, 0);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(789, 376);
			this.pnlMain.TabIndex = 0;
			// 
			// buttonXP1
			// 
			this.buttonXP1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonXP1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.buttonXP1.DefaultScheme = true;
			this.buttonXP1.DialogResult = System.Windows.Forms.DialogResult.None;
			this.buttonXP1.Hint = "";
			this.buttonXP1.Location = new System.Drawing.Point(697, 8);
			this.buttonXP1.Name = "buttonXP1";
			this.buttonXP1.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
			this.buttonXP1.Size = new System.Drawing.Size(80, 22);
			this.buttonXP1.TabIndex = 13;
			this.buttonXP1.Text = "抓取";
			this.buttonXP1.UseVisualStyleBackColor = false;
			this.buttonXP1.Click += new System.EventHandler(this.button2_Click);
			// 
			// btnSelectType
			// 
			this.btnSelectType.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.btnSelectType.DefaultScheme = true;
			this.btnSelectType.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnSelectType.Hint = "";
			this.btnSelectType.Location = new System.Drawing.Point(556, 7);
			this.btnSelectType.Name = "btnSelectType";
			this.btnSelectType.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
			this.btnSelectType.Size = new System.Drawing.Size(117, 22);
			this.btnSelectType.TabIndex = 13;
			this.btnSelectType.Text = "选择抓取网站";
			this.btnSelectType.UseVisualStyleBackColor = false;
			this.btnSelectType.Click += new System.EventHandler(this.btnSelectType_Click);
			// 
			// btnSelect
			// 
			this.btnSelect.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.btnSelect.DefaultScheme = true;
			this.btnSelect.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btnSelect.Hint = "";
			this.btnSelect.Location = new System.Drawing.Point(437, 7);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Scheme = Gipmis.Client.Controls.ButtonXP.Schemes.Blue;
			this.btnSelect.Size = new System.Drawing.Size(115, 22);
			this.btnSelect.TabIndex = 13;
			this.btnSelect.Text = "跳转到登录地址";
			this.btnSelect.UseVisualStyleBackColor = false;
			this.btnSelect.Click += new System.EventHandler(this.button1_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.tabControl1.Controls.Add(tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Location = new System.Drawing.Point(3, 36);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(783, 337);
			this.tabControl1.TabIndex = 12;
			// 
			// tabPage1
			// 
			tabPage1.Controls.Add(this.webBrowser1);
			tabPage1.Location = new System.Drawing.Point(4, 24);
			tabPage1.Name = "tabPage1";
			tabPage1.Padding = new System.Windows.Forms.Padding(3);
			tabPage1.Size = new System.Drawing.Size(775, 309);
			tabPage1.TabIndex = 0;
			tabPage1.Text = "主界面";
			tabPage1.UseVisualStyleBackColor = true;
			// 
			// webBrowser1
			// 
			this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowser1.Location = new System.Drawing.Point(3, 3);
			this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.Size = new System.Drawing.Size(769, 303);
			this.webBrowser1.TabIndex = 2;
			// 
			// tabPage2
			// 
			this.tabPage2.Location = new System.Drawing.Point(4, 24);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(757, 309);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "明细界面";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.txtLog);
			this.tabPage3.Location = new System.Drawing.Point(4, 24);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Size = new System.Drawing.Size(757, 309);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "操作日志";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// txtLog
			// 
			this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txtLog.Location = new System.Drawing.Point(3, 3);
			this.txtLog.Multiline = true;
			this.txtLog.Name = "txtLog";
			this.txtLog.Size = new System.Drawing.Size(751, 301);
			this.txtLog.TabIndex = 0;
			// 
			// lbStatus
			// 
			this.lbStatus.AutoSize = true;
			this.lbStatus.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.lbStatus.ForeColor = System.Drawing.Color.Red;
			this.lbStatus.Location = new System.Drawing.Point(680, 13);
			this.lbStatus.Name = "lbStatus";
			this.lbStatus.Size = new System.Drawing.Size(0, 12);
			this.lbStatus.TabIndex = 11;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(10, 13);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(77, 12);
			this.label1.TabIndex = 9;
			this.label1.Text = "输入登录地址";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(93, 8);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(338, 21);
			this.textBox1.TabIndex = 8;
			this.textBox1.Text = CaptureConfigManager.LocalUrl("http://203.0.113.40:81/Default.aspx");
			// 
			// CaptureMainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(789, 376);
			this.Controls.Add(this.pnlMain);
			this.Name = "CaptureMainForm";
			this.Text = "正大地产-抓取工具";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.pnlMain.ResumeLayout(false);
			this.pnlMain.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			tabPage1.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.tabPage3.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Created on the first HouseListForm_NewWindow3 call and reused after that. Null means no
		/// detail page has been opened yet, which the capture button checks.
		/// </summary>
		private WebBrowser webBrowser2 = null;
		/// <summary>
		/// Rebuilt whenever a config is chosen, using that config's encoding. Its
		/// BrowseModel.Cookies receives the browser cookies before image downloads.
		/// </summary>
		private HousePostData PostHelper = null;
		bool _isNewWindow = false;
		/// <summary>
		/// Delegate form of AddLog, so that worker threads can marshal log lines through
		/// InvokeControl.Invoke.
		/// </summary>
		Action<string> AddOperateLogHandler = null;
		private Panel pnlMain;
		private TabControl tabControl1;
		private TabPage tabPage1;
		private WebBrowser webBrowser1;
		private TabPage tabPage2;
		private Label lbStatus;
		private Label label1;
		private TextBox textBox1;
		private ButtonXP buttonXP1;
		private ButtonXP btnSelect;
		private ButtonXP btnSelectType;
		private TabPage tabPage3;
		private TextBox txtLog;
		/// <summary>
		/// Set once the password dialog succeeds, so the prompt appears at most once for each form
		/// instance.
		/// </summary>
		bool isInputPasswrd = false;
		/// <summary>
		/// Invoked through InvokeControl with each finished listing; it is set from outside this
		/// class.
		/// </summary>
		public Action<HouseData> AddHouseDataHandler;
		public Action<string> ShowTipHandler;
		public CaptureMainForm()
		{
			InitializeComponent();
			// Kept as a delegate so that the probing worker in Initial can marshal Relocation back
			// to the UI thread.
			locationHandler = new Action(Relocation);
			AddOperateLogHandler = new Action<string>(AddLog);
			ShowInTaskbar = true;
			MaximizeBox = true;
			MinimizeBox = true;
			SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;


			// Initial runs from Load rather than from the constructor. The worker paths it starts
			// read InvokeControl, so that field needs a value before they run.
			webBrowser1.Navigated += new WebBrowserNavigatedEventHandler(webBrowser1_Navigated);
			webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser1_DocumentCompleted);

			webBrowser1.ScriptErrorsSuppressed = true;
			webBrowser1.Navigating += new WebBrowserNavigatingEventHandler(webBrowser1_Navigating);

			this.Load += new EventHandler(MainForm_Load);
		}
		/// <summary>
		/// Holds the time of the last re-issued navigation. It starts at DateTime.MinValue, so the
		/// first matching URL always passes the one-second check.
		/// </summary>
		DateTime oldDt;
		/// <summary>
		/// For URLs that start with one host prefix and contain a given path word, re-issues the
		/// navigation with an explicit Accept header. That new navigation raises Navigating again
		/// for the same URL, and the one-second window on oldDt keeps it from repeating. Example: a
		/// hit at 10:00:00.2 sets oldDt; the re-raise at 10:00:00.3 fails oldDt + 1 s &lt; now, so
		/// it is not re-issued.
		/// </summary>
		void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			if (e.Url.ToString().Contains("wangluomendian") && oldDt.AddSeconds(1) < DateTime.Now
				
				&& e.Url.ToString().StartsWith("http://shop.58."))
			{
				oldDt = DateTime.Now;
				string targetFrameName = String.Empty;
				byte[] postData = System.Text.Encoding.ASCII.GetBytes(String.Empty);
				string additionalHeaders = "Accept: text/html, application/xhtml+xml, */*";

				webBrowser1.Navigate(e.Url.ToString(), targetFrameName, postData, additionalHeaders);
			}
		}

		/// <summary>
		/// Appends a time-stamped line to the log tab and expects to be called on the UI thread.
		/// Once the text passes 20000 characters it is cleared first. A line break is written only
		/// between entries, never before the first one.
		/// </summary>
		void AddLog(string text)
		{
			if (txtLog.Text.Length > 20000)
			{
				txtLog.Clear();
			}
			if (txtLog.Text.Length > 0)
			{
				txtLog.AppendText("\r\n");
			}
			txtLog.AppendText(DateTime.Now.ToString("HH:mm:ss") + "：" + text);
		}

		/// <summary>
		/// Runs after each completed document. It first patches showModalDialog in the frames. For
		/// three config names, a body containing WinLoginOk sends the main browser to /deskTop.aspx
		/// under the config URL. For another config, links to the detail address are made to open a
		/// new window. AddEvent runs last for every config.
		/// </summary>
		void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			ExecJavascript();
			if (_config.Name == "河北正大房产")
			{
				HtmlDocument doc = webBrowser1.Document;
				if (CrawlHelper.ContainsString(doc.Body.OuterHtml, "WinLoginOk"))
				{
					webBrowser1.Navigate(HousePostBase.GetContextUrl(_config.Url, "/deskTop.aspx"));
				}
			}
			else if (_config.Name == "河北瑞友房产")
			{
				HtmlDocument doc = webBrowser1.Document;
				if (CrawlHelper.ContainsString(doc.Body.OuterHtml, "WinLoginOk"))
				{
					webBrowser1.Navigate(HousePostBase.GetContextUrl(_config.Url, "/deskTop.aspx"));
				}
			}
			else if (_config.Name == "红旗店")
			{
				HtmlDocument doc = webBrowser1.Document;
				if (CrawlHelper.ContainsString(doc.Body.OuterHtml, "WinLoginOk"))
				{
					webBrowser1.Navigate(HousePostBase.GetContextUrl(_config.Url, "/deskTop.aspx"));
				}
			}
			else if (_config.Name == "小马中介")
			{
				HtmlDocument doc = webBrowser1.Document;
				foreach (HtmlElement she in doc.GetElementsByTagName("a"))
				{
					// Matching links get target _blank, so clicking one opens a new window and
					// leaves the list page in place.
					if (she.GetAttribute("href").Contains(_config.InfoUrl))
					{
						she.SetAttribute("target", "_blank");
					}
				}
			}

			AddEvent();
		}
		/// <summary>
		/// Logs every navigated URL through the Error level and calls AddEvent. AddEvent therefore
		/// also runs here, in addition to DocumentCompleted.
		/// </summary>
		void webBrowser1_Navigated(object sender, WebBrowserNavigatedEventArgs e)
		{
			LogManager.Error("CaptureMainForm webBrowser1_Navigated:" + e.Url);
			AddEvent();
		}
		/// <summary>
		/// Control whose thread owns the UI. Initial, CaptureCallback and DownloadImage reach the
		/// UI only through its Invoke.
		/// </summary>
		public Control InvokeControl;
		/// <summary>
		/// Replaces window.showModalDialog in each frame of the main document with a function that
		/// calls window.open, so modal dialogs open as new windows instead. The helper is defined
		/// through execScript on the frame's DOM window and then assigned through eval. The first
		/// failure is logged, and the remaining frames are left unpatched.
		/// </summary>
		void ExecJavascript()
		{
			try
			{
				foreach (HtmlWindow win in webBrowser1.Document.Window.Frames)
				{
					string script = "function showModalDialogEx(url){window.open(url);}";
					HtmlDocument frameDoc = win.Document;
					IHTMLWindow2 domWindow = (IHTMLWindow2)frameDoc.Window.DomWindow;
					domWindow.execScript(script, "javascript");
					frameDoc.InvokeScript("eval", new object[] { "window.showModalDialog = showModalDialogEx;" });
				}
			}
			catch (Exception ex)
			{
				LogManager.Error("CaptureMainForm.ExecJavascript", ex);
			}
		}

		void alertEle_Click(object sender, HtmlElementEventArgs e)
		{
			HtmlElement she = sender as HtmlElement;
			bool Cancel = false;
			object o = null;

			HouseListForm_NewWindow3(ref o, ref Cancel, 1, webBrowser1.Url.AbsoluteUri,
				new Uri(webBrowser1.Url, she.GetAttribute("value")).AbsoluteUri);
		}


		/// <summary>
		/// Reads the file as UTF-8 and takes the text between the &lt;Url&gt; and &lt;Url2&gt; tags
		/// through TrySubString.
		/// </summary>
		private void ReadZdConfig(string path, out string url1, out string url2)
		{
			string str = File.ReadAllText(path, Encoding.UTF8);
			CrawlHelper.TrySubString(str, "<Url>", "</Url>", out url1);
			CrawlHelper.TrySubString(str, "<Url2>", "</Url2>", out url2);
		}

		/// <summary>
		/// Loads the saved config when one is named; without one, the selection dialog decides. For
		/// one config name it probes server addresses on a worker thread and returns at once, and
		/// Relocation runs through InvokeControl when the probe ends. For every other config,
		/// Relocation navigates immediately.
		/// </summary>
		public void Initial()
		{
			if (!string.IsNullOrEmpty(PostEnableSiteManage.Instance.InnerCapture))
			{
				CaptureConfigManager.Instance.Initial();
				_config = CaptureConfigManager.Instance.GetCaptureConfig(PostEnableSiteManage.Instance.InnerCapture);
			}
			if (_config != null)
			{
				HttpClient client = new HttpClient();
				PostHelper = new HousePostData(Encoding.GetEncoding(_config.Encode), client);

				if (_config.Name == "河北正大房产")
				{
					try
					{
						// The probing runs off the UI thread, because each address can wait
						// several seconds for a timeout.
						PostThreadManager.Instace.GetUseThread(() =>
						{
							string doacpath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
							IWshRuntimeLibrary.WshShell ws = new IWshRuntimeLibrary.WshShellClass();
							const string clientExeName = "zdbs_client.exe";
							const string path1 = @"D:\Program Files\正大房产管理软件\config.ini";
							const string path2 = @"C:\Program Files\正大房产管理软件\config.ini";
							const string path3 = @"D:\Program Files\正大软件\房产管理软件\config.ini";
							const string path4 = @"C:\Program Files\正大软件\房产管理软件\config.ini";
							string[] urll = { "http://line1.house-server.example:88", "http://line2.house-server.example:88/", "http://203.0.113.116:88/" };
							// 写死的服务器地址按 app.config 的 CaptureServerHost 指向本机
							urll = Array.ConvertAll(urll, CaptureConfigManager.LocalUrl);


							string url1 = string.Empty;
							string url2 = string.Empty;
							bool isZdClientExits = false;
							// First source is a desktop shortcut whose lower-cased target ends
							// with the client executable name. The config.ini in that target's
							// folder is used, and the scan stops at the first one that exists.
							string[] directoft = Directory.GetFiles(doacpath, "*.lnk");
							foreach (string link in directoft)
							{
								IWshRuntimeLibrary.IWshShortcut shell = (IWshRuntimeLibrary.IWshShortcut)ws.CreateShortcut(link);
								if (shell.TargetPath.ToLower().EndsWith(clientExeName))
								{
									string configFile = Path.Combine(Path.GetDirectoryName(shell.TargetPath), "config.ini");
									if (File.Exists(configFile))
									{
										ReadZdConfig(configFile, out url1, out url2);
										isZdClientExits = true;
										break;
									}
								}
							}
							// Fallback is the fixed install paths, tried in this order; the first
							// one that exists is read.
							if (!isZdClientExits)
							{
								if (File.Exists(path3))
								{
									ReadZdConfig(path3, out url1, out url2);
								}
								else if (File.Exists(path4))
								{
									ReadZdConfig(path4, out url1, out url2);
								}
								else if (File.Exists(path1))
								{
									ReadZdConfig(path1, out url1, out url2);
								}
								else if (File.Exists(path2))
								{
									ReadZdConfig(path2, out url1, out url2);
								}
							}
							// Addresses read from a config file replace the built-in list only
							// when both of them are non-empty.
							if (!string.IsNullOrEmpty(url1) && !string.IsNullOrEmpty(url2))
							{
								urll = new string[2] { url1, url2 };
							}
							// Each address gets a 3 s connect timeout and a 4 s read timeout. The
							// first one that returns a non-empty body becomes _config.Url. If none
							// answers, _config.Url keeps its loaded value.
							foreach (string url in urll)
							{
								PostHelper.BrowseModel.TimeOut = 3 * 1000;
								PostHelper.BrowseModel.ReadWriteTimeout = 4 * 1000;
								string str = PostHelper.DownloadString(url);

								if (!string.IsNullOrEmpty(str))
								{
									_config.Url = url;
									break;
								}
							}
							// Relocation writes to textBox1, so it is marshalled to the UI thread.
							// It is skipped when InvokeControl is disposed, since Invoke would
							// throw.
							if (!InvokeControl.IsDisposed)
							{
								InvokeControl.Invoke(locationHandler);
							}
						}, new SiteUserInfo());
					}
					catch (Exception)
					{ }
					// Returning here keeps Relocation from running before the probe has chosen an
					// address.
					return;
				}
				Relocation();
			}
			else
			{
				SelectCaptureType();
			}
			
		}
		Action locationHandler = null;
		/// <summary>
		/// Copies the chosen address into the address box and navigates through the button handler,
		/// so the password check still applies.
		/// </summary>
		void Relocation()
		{
			textBox1.Text = _config.Url;
			button1_Click(null, null);
		}
		void MainForm_Load(object sender, EventArgs e)
		{
			Initial();
		}

		CaptureConfig _config = null;
		/// <summary>
		/// Shows the selection dialog. A saved choice is stored in PostEnableSiteManage and
		/// navigated to at once. Otherwise the chosen config, or a fixed default when none was
		/// chosen, is only placed in the address box. PostHelper is rebuilt with that config's
		/// encoding in both cases.
		/// </summary>
		void SelectCaptureType()
		{
			CaptureSelection selection = new CaptureSelection();
			selection.Icon = Icon;
			selection.ShowDialog();
			if (selection.IsSave)
			{
				_config = selection.CurConfig;
				PostEnableSiteManage.Instance.InnerCapture = _config.Name;
			}
			else
			{
				_config = selection.CurConfig;
				//默认河北正大房产
				if (_config == null)
				{
					_config = CaptureConfigManager.Instance.GetCaptureConfig("河北正大房产");
				}
			}
			HttpClient client = new HttpClient();
			PostHelper = new HousePostData(Encoding.GetEncoding(_config.Encode), client);
			textBox1.Text = _config.Url;
			if (selection.IsSave)
			{
				button1_Click(null, null);
			}
		}

		/// <summary>
		/// Opens bstrUrl in the detail tab's browser and sets Cancel. On the first call it copies
		/// the main browser's WinINet cookies for its host into the store and creates webBrowser2;
		/// later calls reuse that browser. Enabling buttonXP1 here reverses the disable done when a
		/// capture starts.
		/// </summary>
		void HouseListForm_NewWindow3(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
		{
			LogManager.Error("HouseListForm_NewWindow3:" + bstrUrl);
			this.tabControl1.SelectedIndex = 1;
			if (webBrowser2 == null)
			{
				// Datasize为cookie大小，当返回FALSE时可以用GetLastError获得dwRet的值：
				// ERROR_INSUFFICIENT_BUFFER         
				int datasize = 2048;
				StringBuilder cookieData = new StringBuilder(datasize);
				bool isok = InternetGetCookie(webBrowser1.Url.Host, null, cookieData, ref datasize);
				string cookie = "";
				if (isok)
				{
					cookie = cookieData.ToString();
				}
				SetBrowoserCookies(this.webBrowser1, cookieData.ToString());

				webBrowser2 = new WebBrowser();
				webBrowser2.ScriptErrorsSuppressed = true;
			webBrowser2.Dock = DockStyle.Fill;

			tabPage2.Controls.Add(webBrowser2);
			}
			this.buttonXP1.Enabled = true;

			webBrowser2.Navigate(bstrUrl);
			Cancel = true;
		}
		/// <summary>
		/// Navigates the main browser to the address box. For one config name, or any config with
		/// NeedPassword, the password dialog must succeed once first; a failed dialog navigates
		/// nowhere. An empty box shows an error. Relocation calls this with null arguments.
		/// </summary>
		void button1_Click(object sender, System.EventArgs e)
		{
			if (!string.IsNullOrEmpty(textBox1.Text))
			{
				if ((_config.Name == "小马中介" || _config.NeedPassword) && !isInputPasswrd)
				{
					UserInputPassword fm = new UserInputPassword();
					fm.Icon = Icon;
					fm.ShowDialog();
					if (fm.IsRight)
					{
						isInputPasswrd = true;
						webBrowser1.Navigate(textBox1.Text);
					}
				}
				else
				{
					webBrowser1.Navigate(textBox1.Text);
				}
			}
			else
			{
				ShowError("地址不能为空", textBox1);
			}
		}

		/// <summary>
		/// Captures the page shown in the detail browser. This needs webBrowser2 to exist, to have
		/// a URL and to be at least Interactive, and the URL must contain the config's InfoUrl or
		/// "fyhao". A URL already in urlList is refused. The capturer is chosen by config name; an
		/// unknown name captures nothing, but its URL is still recorded.
		/// </summary>
		void button2_Click(object sender, System.EventArgs e)
		{
			var br = this.webBrowser2;
			if (br == null)
			{
				System.Windows.Forms.MessageBox.Show("请打开房源明细再点击抓取", "提示", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			var url = br.Url != null ? br.Url.AbsoluteUri : null;
			if (!string.IsNullOrEmpty(url))
			{
				if (br.ReadyState >= WebBrowserReadyState.Interactive)
				{
					if (CrawlHelper.ContainsString(url, _config.InfoUrl) || CrawlHelper.ContainsString(url, "fyhao"))
					{
						if (urlList.Contains(url))
						{
							lbStatus.Text = "该房源已经存在了";
							ShowError(lbStatus.Text, buttonXP1);
							return;
						}
						try
						{
							this.buttonXP1.Enabled = false;
							HouseData data = new HouseData();
							HtmlDocument document = br.Document;
							switch (_config.Name)
							{
                                case "河北正大房产":
                                    ZdCapture.Capture(br, data, CaptureCallback);
                                    break;
								case "河北瑞友房产":
								case "红旗店":
									ZdCapture.Capture(br, data, CaptureCallback);
									break;
								case "常州常居地产":
								case "嘉佳房产":
									TorrorixCapture.Capture(br, data, CaptureCallback);
									break;
								case "小马中介":
									H0579Capture.Capture(br, data, CaptureCallback);
									break;
								case "国大地产":
									GuodafdcCapture.Capture(br, data, CaptureCallback);
									break;
								default:
									break;
							}
							// Recorded only when the capturer call returns without throwing, so a
							// capture that throws can be retried on the same URL.
							urlList.Add(url);
						}
						catch (Exception ex)
						{
							LogManager.Error("Capute click", ex);
						}
					}
					else
					{
						ShowError("请点击房源名细，再点击抓取", buttonXP1);
					}

				}
				else
				{
					ShowError("页面还没有加载完成，请稍后再试", buttonXP1);
				}
			}
			else
			{
				ShowError("页面还没有加载完成，请稍后再试", buttonXP1);
			}
		}


		/// <summary>
		/// Supplies an Id for listings that lack one; the Id also names the listing's image temp
		/// folder.
		/// </summary>
		Random random = new Random();
		/// <summary>
		/// Detail URLs already captured in this session, checked before each capture.
		/// </summary>
		private List<string> urlList = new List<string>();
		/// <summary>
		/// Finishes a captured listing. With images, TotalImageCount is fixed first, and each image
		/// goes to DownloadImage, whose workers deliver the listing once the count is reached.
		/// Without images, the listing is delivered at once unless its UserDefineCode is already in
		/// _addList. An empty code is never recorded, so such listings are never filtered out.
		/// </summary>
		void CaptureCallback(HouseData data)
		{
			if (string.IsNullOrEmpty(data.Id))
			{
				data.Id = random.Next().ToString();
			}
			if (data.Images.Count > 0)
			{
				// Holding the lock on data while downloads are queued makes workers that finish
				// early wait before they remove images, so the foreach over data.Images is not
				// changed underneath it.
				lock (data)
				{
					data.TotalImageCount = data.Images.Count;
					this.InvokeControl.Invoke(this.AddOperateLogHandler, "[" + data.Title + "] 正准备下载图片共：" + data.TotalImageCount.ToString() + "张");
					foreach (var item in data.Images)
					{
						this.InvokeControl.Invoke(ShowTipHandler, "正在下载房源图片请等待....");
						DownloadImage(item, data, "Solvinor");
					}
				}
			}
			else
			{
				if (!_addList.Contains(data.UserDefineCode))
				{
					if (!string.IsNullOrEmpty(data.UserDefineCode))
					{
						_addList.Add(data.UserDefineCode);
					}
					//实时保存
					this.InvokeControl.Invoke(this.AddHouseDataHandler, data);
				}
			}
		}
		
		/// <summary>
		/// Splits a "name=value;name=value" string and writes each pair to the WinINet store for
		/// the address-box URL, with path / and an expiry one year ahead. A string with no ";" is
		/// ignored, as is any piece without "=". Only the first "=" splits a piece: "a=b=c" gives
		/// name a and value b=c.
		/// </summary>
		private void SetBrowoserCookies(WebBrowser browser, string logincookieString)
		{
			try
			{
				if ((logincookieString ?? "") != "")
				{
					logincookieString = logincookieString ?? "";
					if (logincookieString.Contains(";"))
					{
						var cookies = logincookieString.Split(';');
						string key = "";
						string value = "";

						foreach (string item in cookies)
						{
							key = "";
							value = "";
							if (item.Contains("="))
							{
								try
								{
									int si = item.IndexOf("=");
									key = item.Substring(0, item.IndexOf("=")).Trim();
									value = item.Substring(si + 1);
									var cookie = new Cookie(key, value);
									// If the Cookie constructor rejects a pair, that pair is
									// logged and the remaining pairs are still written.
									InternetSetCookie(this.textBox1.Text, null, cookie.Name + "=" + cookie.Value + ";" + "expires=" + DateTime.UtcNow.AddYears(1).ToString("r") + ";" + "path=/");
								}
								catch (Exception ex)
								{
									LogManager.Error(Tag + "SetLoginCookies", ex);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(Tag + "SetLoginCookies", ex);
			}
		}
		/// <summary>
		/// 添加登录返回的Cookie
		/// </summary>
		/// <param name="logincookieString"></param>
		private void SetLoginCookies(string logincookieString)
		{
			// Uses the same splitting as SetBrowoserCookies, but adds the pairs to PostHelper's
			// cookie container for the main browser's host, for doGet to send. Here a rejected
			// pair ends the whole loop, because the only catch is outside it.
			try
			{
				if ((logincookieString ?? "") != "")
				{
					logincookieString = logincookieString ?? "";
					if (logincookieString.Contains(";"))
					{
						var cookies = logincookieString.Split(';');
						string key = "";
						string value = "";

						foreach (string item in cookies)
						{
							key = "";
							value = "";
							if (item.Contains("="))
							{
								int si = item.IndexOf("=");
								key = item.Substring(0, item.IndexOf("=")).Trim();
								value = item.Substring(si + 1);
								var cookie = new Cookie(key, value);
								cookie.Domain = webBrowser1.Url.Host;
								cookie.Path = "/";
								PostHelper.BrowseModel.Cookies.Add(cookie);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.Error(Tag + "SetLoginCookies", ex);
			}
		}
		/// <summary>
		/// Sends a GET with browser-like headers, a 30 s timeout and the given cookie container;
		/// isNotEscape is passed to Uri as its dontEscape flag. Any failure, including an error
		/// status, which GetResponse throws for, is logged, and null is returned. The caller closes
		/// the response.
		/// </summary>
		public WebResponse doGet(string url, string referer, CookieContainer cookie, bool isNotEscape)
		{
			WebResponse myResponse = null;

			try
			{
				Uri uri = new Uri(url, isNotEscape);
				HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(uri);
				myRequest.Method = "GET";
				myRequest.Referer = referer;
				myRequest.Accept = "*/*";
				myRequest.Headers.Add("Accept-Language", "zh-cn");
				myRequest.KeepAlive = true;
				myRequest.Timeout = 30000;
				myRequest.IfModifiedSince = new DateTime(2011, 4, 9);
				myRequest.Headers["If-None-Match"] = "\"c8e0b4a22ab6cc1:2389\"";
				myRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.2; .NET CLR 1.1.4322; .NET CLR 2.0.50727; CIBA; .NET CLR 3.0.04506.30; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)";
				if (cookie != null)
					myRequest.CookieContainer = cookie;
				myResponse = myRequest.GetResponse();
			}
			catch (Exception ex)
			{
				LogManager.Error("HouseHelper.doGet:" + url, ex);
			}

			return myResponse;
		}
		/// <summary>
		/// Serialises creating a listing's temp folder across download workers, so parallel images
		/// of one listing all use one TempFilePath.
		/// </summary>
		object _syncObj = new object();
		/// <summary>
		/// Downloads one image on a worker thread into temp\images\&lt;site&gt;\&lt;Id&gt; under
		/// the app path and sets LocalImage. The worker whose UpdateImageCount call reaches
		/// TotalImageCount delivers the listing through AddHouseDataHandler. Images that already
		/// have a LocalImage, or have no address, start no worker.
		/// </summary>
		void DownloadImage(HouseImage img, HouseData data, string siteName)
		{
			if (img != null && string.IsNullOrEmpty(img.LocalImage) && !string.IsNullOrEmpty(img.Image))
			{
				// The browser is read here, on the UI thread; the worker thread must not touch it.
				string host = webBrowser1.Url.Host;
				PostThreadManager.Instace.GetUseThread(delegate
				{
					System.Drawing.Image image = null;

					string localPath = null;
					try
					{
						lock (_syncObj)
						{
							if (string.IsNullOrEmpty(data.TempFilePath))
							{
								data.TempFilePath = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(HouseAreaManager.GetCurrentPath, "temp\\images"), siteName), data.Id);
							}
							localPath = data.TempFilePath;
							if (!System.IO.Directory.Exists(localPath))
							{
								System.IO.Directory.CreateDirectory(localPath);
							}
						}
						// The local file name is the last segment of the image address. Two images
						// with the same name map to one file; a file already there is kept, not loaded again.
						var localImage = System.IO.Path.Combine(localPath, (System.IO.Path.GetFileName(img.Image)));
						// Cookies are read from the WinINet store on every download and merged
						// into PostHelper, so the request carries the current browser session.
						int datasize = 2048;
						StringBuilder cookieData = new StringBuilder(datasize);
						// Datasize为cookie大小，当返回FALSE时可以用GetLastError获得dwRet的值：
						// ERROR_INSUFFICIENT_BUFFER   
						bool isok = CaptureMainForm.InternetGetCookie(host, null, cookieData, ref datasize);
						string cookie = "";
						if (isok)
						{
							cookie = cookieData.ToString();
						}
						SetLoginCookies(cookieData.ToString());
						img.LocalImage = localImage;
						if (!System.IO.File.Exists(img.LocalImage))
						{
							LogManager.Error("ZdCapture.Download:" + img.Image);
							// The listing's page address is sent as the Referer.
							var response = (HttpWebResponse)doGet(img.Image, data.CurrentUrl, PostHelper.BrowseModel.Cookies, false);
							if (response.StatusCode == HttpStatusCode.OK)
							{
								// The bitmap is read from a copy, as it needs its stream open until Save.
								System.IO.MemoryStream imageStream = new System.IO.MemoryStream();
								response.GetResponseStream().CopyTo(imageStream);
								image = System.Drawing.Image.FromStream(imageStream);
							}
							response.Close();
						}
					}
					catch (Exception exx)
					{
						LogManager.Error("DownloadImage", exx);
					}
					try
					{
						LogManager.Error("DownloadImage:" + img.Image + ":" + (image != null));
						if (image != null)
						{
							image.Save(img.LocalImage);
							image.Dispose();
						}
						else if (!System.IO.File.Exists(img.LocalImage))
						{
							// An image that produced no bitmap (and has no file already there) is
							// dropped from both lists, so the listing is delivered without it.
							lock (data)
							{
								data.HouseTypeImages.Remove(img);
								data.Images.Remove(img);
							}
						}
						this.InvokeControl.Invoke(this.AddOperateLogHandler, "[" + data.Title + "] 已下载 " + data.CurImageCount + "/" + data.TotalImageCount + " 图片");
						// UpdateImageCount is called for saved and dropped images alike, so the
						// listing is still delivered when some of its images fail.
						if (data.UpdateImageCount() >= data.TotalImageCount)
						{
							lock (data)
							{
								// A listing with an empty UserDefineCode is always delivered.
								// Otherwise a code already in _addList stops a second delivery,
								// and the code is recorded before the handler runs.
								if (string.IsNullOrEmpty(data.UserDefineCode) || !_addList.Contains(data.UserDefineCode))
								{
									if (!string.IsNullOrEmpty(data.UserDefineCode))
									{
										_addList.Add(data.UserDefineCode);
									}
									//实时保存
									this.InvokeControl.Invoke(this.AddHouseDataHandler, data);
								}
							}
						}

					}
					catch (Exception ex)
					{
						// A failure while saving or reporting drops the image and still runs the
						// count check, so the listing does not keep waiting for that image.
						LogManager.Error("DownloadImage", ex);
						lock (data)
						{
							data.HouseTypeImages.Remove(img);
							data.Images.Remove(img);
						}
						if (data.UpdateImageCount() >= data.TotalImageCount)
						{
							lock (data)
							{
								if (string.IsNullOrEmpty(data.UserDefineCode) || !_addList.Contains(data.UserDefineCode))
								{
									if (!string.IsNullOrEmpty(data.UserDefineCode))
									{
										_addList.Add(data.UserDefineCode);
									}
									//实时保存
									this.InvokeControl.Invoke(this.AddHouseDataHandler, data);
								}
							}
						}
					}
				}, null);
			}
		}
		/// <summary>
		/// UserDefineCodes already passed to AddHouseDataHandler; CaptureCallback and the download
		/// workers both check and fill it.
		/// </summary>
		List<string> _addList = new List<string>();

		/// <summary>
		/// Lets the user switch the site config; SelectCaptureType rebuilds PostHelper and
		/// navigates when the choice is saved.
		/// </summary>
		private void btnSelectType_Click(object sender, EventArgs e)
		{
			SelectCaptureType();
		}
	}
}
