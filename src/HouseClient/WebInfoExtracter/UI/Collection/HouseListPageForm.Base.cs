using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.UI.Collection {
    /// <summary>
    /// The members other files use under the form's older name HouseListForm (HousePageForm derives from it,
    /// HouseViewForm and DddTC58/DddGanji call its statics): a constructor without a start url, the browser,
    /// the tag clearing as a static of the form, and the string helpers.
    /// </summary>
    public partial class HouseListPageForm {
        public HouseListPageForm()
            : this(null) {
        }

        /// <summary>
        /// 主界面的共享房源、同城合作、客源管理页签用的列表页（isCustomer：客源管理）
        /// </summary>
        public HouseListPageForm(bool isCustomer)
            : this(null) {
        }

        /// <summary>
        /// 查询上下文：主界面在后台线程调用它的 InitSearch
        /// </summary>
        public HouseListPageForm context {
            get { return this; }
        }

        /// <summary>
        /// 首次查询：打开列表页
        /// </summary>
        public void InitSearch() {
            ReBind();
        }

        /// <summary>
        /// 重新打开列表页（在界面线程上）；没有列表地址时不打开
        /// </summary>
        public void ReBind() {
            if (!string.IsNullOrEmpty(_curUrl) && pnlMain.IsHandleCreated) {
                pnlMain.BeginInvoke(new System.Action(() => browser.Nav(_curUrl)));
            }
        }

        /// <summary>
        /// 共享房源的操作在列表页里，浏览器外不另设控件
        /// </summary>
        public void SetShareController() {
        }

        /// <summary>
        /// 浏览器
        /// </summary>
        public IDddWebBrowser Browser {
            get { return browser; }
        }

        /// <summary>
        /// 浏览器（派生窗体释放时置空）
        /// </summary>
        protected IDddWebBrowser webBrowser {
            get { return browser; }
            set { browser = value; }
        }

        /// <summary>
        /// 按网站的设置清除页面的脚本、iframe
        /// </summary>
        public static void RemoveWebBrowserTag(string url, WebBrowser webBrowser) {
            WinIE.RemoveWebBrowserTag(url, webBrowser);
        }

        /// <summary>
        /// 字符串工具
        /// </summary>
        public static class Helper {
            public static bool ContainsString(string source, string value) {
                return FFHelper.ContainsString(source, value);
            }

            /// <summary>
            /// 取 start 之后（跳过 skip 个字符）到 end 之前的文字；取不到时 result 不变
            /// </summary>
            public static bool TrySubString1(string source, string start, int skip, string end, ref string result) {
                string r;
                if (FFHelper.TrySubString1(source, start, skip, end, out r)) {
                    result = r;
                    return true;
                }
                return false;
            }
        }
    }
}
