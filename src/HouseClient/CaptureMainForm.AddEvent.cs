using System;
using System.Windows.Forms;

namespace HouseClient
{
	public partial class CaptureMainForm
	{
		/// <summary>
		/// 挂上主浏览器的事件（Navigated、DocumentCompleted 时调用，挂过的不再挂）：
		/// 新窗口请求（IE 的 NewWindow3）进明细浏览器 webBrowser2；网页和各框架里 value 是明细地址
		/// （含 InfoUrl 或 fyhao）的元素，点击时也在明细浏览器中打开。
		/// </summary>
		void AddEvent()
		{
			try
			{
				if (!_isNewWindow)
				{
					// 没有 IE 时（如 Mono）取 ActiveXInstance 会抛出 NotSupportedException
					SHDocVw.WebBrowser ie = webBrowser1.ActiveXInstance as SHDocVw.WebBrowser;
					if (ie != null)
					{
						ie.NewWindow3 += new SHDocVw.DWebBrowserEvents2_NewWindow3EventHandler(HouseListForm_NewWindow3);
						_isNewWindow = true;
					}
				}
				if (_config == null || webBrowser1.Document == null)
				{
					return;
				}
				AddClickEvent(webBrowser1.Document);
				foreach (HtmlWindow win in webBrowser1.Document.Window.Frames)
				{
					AddClickEvent(win.Document);
				}
			}
			catch (Exception ex)
			{
				LogManager.Error("CaptureMainForm.AddEvent", ex);
			}
		}

		void AddClickEvent(HtmlDocument doc)
		{
			if (doc == null)
			{
				return;
			}
			foreach (HtmlElement ele in doc.All)
			{
				string value = ele.GetAttribute("value");
				if (!string.IsNullOrEmpty(value) && (CrawlHelper.ContainsString(value, _config.InfoUrl) || CrawlHelper.ContainsString(value, "fyhao")))
				{
					ele.Click -= new HtmlElementEventHandler(alertEle_Click);
					ele.Click += new HtmlElementEventHandler(alertEle_Click);
				}
			}
		}
	}
}
