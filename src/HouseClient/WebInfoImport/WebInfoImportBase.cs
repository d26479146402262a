/*
 * Drives one website's import. Subclasses fill ImportData with listing entries in LoadViewList.
 * Import then walks the selected entries one at a time: it downloads each detail page, turns it
 * into HouseData through the subclass's GetCurrentHouseData, and hands it to the shared save
 * handler on the UI control's thread. A semaphore with a limit of one keeps a single entry in
 * flight. Import takes it before each step, and ImportItemOver gives it back when the save handler
 * calls back or the step fails.
 */
using HouseClient.WebInfoExtracter;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Threading;

namespace HouseClient.WebInfoImport
{
    public abstract class WebInfoImportBase
    {
        #region 委托

        public System.Action<string> ErrorHandler;

        public System.Action<ImportDataItem> GetNewViewDataHandler;

        public Action LoadViewDataOverHandler;

        public System.Action<ImportDataItem> ImportItemDataBeginHandler;

        public System.Action<bool, ImportDataItem> ImportItemDataEndHandler;

        /// <summary>
        /// Static, so every importer shares one save handler and one UI control. Both must be set
        /// before Import reaches its first entry. The handler receives the house data, the website
        /// key and a callback to report completion.
        /// </summary>
        public static Action<HouseData, string, System.Action<HouseData>> DownloadImgAndSaveDBHandler;

        public static Control DownloadImgAndSaveDBHandlerControl;

        public Action ImportOverHandler;

        #endregion

        /// <summary>
        /// Created for the site key by the manager in the constructor. PostHelper and the
        /// subclasses' list downloads go through it.
        /// </summary>
        protected HousePostBase _housePost;
        public HousePostBase HousePost
        {
            get
            {
                return _housePost;
            }
        }
        /// <summary>
        /// 登录后的会话（HousePost 的 PostHelper，带着登录的 cookie），各网站用它下载列表页。
        /// </summary>
        protected HousePostData PostHelper
        {
            get
            {
                return _housePost.PostHelper;
            }
        }
        public ImportData ImportData;
        public string WebsiteKey;

        public SiteUserInfo CurrentSiteUser;
        public List<HouseDataSubType> SubTypeList;

        /// <summary>
        /// Text encoding for detail downloads; UTF-8 unless a subclass sets another.
        /// </summary>
        public Encoding Encoding;

        public WebInfoImportBase(string key)
            : this(key, new List<HouseDataSubType>())
        {
        }

        /// <summary>
        /// Starts at zero with a limit of one, so nothing passes until Import releases it.
        /// </summary>
        protected Semaphore _semaphore = new Semaphore(0, 1);
        public WebInfoImportBase(string key, List<HouseDataSubType> subTypeList)
        {
            this.WebsiteKey = key;
            this.SubTypeList = subTypeList;
            this.Encoding = Encoding.UTF8;
            this._housePost = HousePostBaseManager.CreateManager.Create(key);
            this.ImportData = new ImportData();
        }

        public virtual void LoadViewList()
        {
        }

        public virtual void Import()
        {
            // Gives the first WaitOne a count to take. Every later pass waits until ImportItemOver
            // releases again.
            _semaphore.Release(1);
            while (true)
            {
                _semaphore.WaitOne();
                // TryImportNext moves the cursor, so CurrImportItem below refers to the new entry.
                if (this.ImportData.TryImportNext())
                {
                    try
                    {
                        ImportItemDataBeginHandler(ImportData.CurrImportItem);
                        string html = "";
                        // The "privilin" key takes its own path: the detail page is fetched with
                        // redirects turned off and a Referer of the agent site, with a plain
                        // download as the fallback when that gives nothing.
                        if (FFHelper.EqualsString(WebsiteKey, "privilin"))
                        {
                            HousePostData hpd = new HousePostData(Encoding, new Openlab.Communication.HttpClient());
                            hpd.BrowseModel.Redirect = false;
                            html = Openlab.Communication.HttpClient.GetHTMLTCP(this.ImportData.CurrImportItem.ViewData.Url, Encoding);
                            string linkString = string.Empty;
                            if (CrawlHelper.TrySubString(html, "Location: ", "\n", ref linkString))
                            {
                                html = Openlab.Communication.HttpClient.GetHTMLTCP(linkString, Encoding);
                            }
                            html = hpd.DownloadString(this.ImportData.CurrImportItem.ViewData.Url, @"http://agent.fang.com/");
                            if (string.IsNullOrEmpty(html))
                            {
                                using (Openlab.Communication.HttpClient client = new Openlab.Communication.HttpClient(null, Encoding))
                                {
                                    html = client.DownloadString(this.ImportData.CurrImportItem.ViewData.Url);

                                    this.ImportData.CurrImportItem.ViewData.Url = GetRedirectUrl(this.ImportData.CurrImportItem.ViewData.Url, client);
                                }
                            }
                        }
                        else
                        {
                            using (Openlab.Communication.HttpClient client = new Openlab.Communication.HttpClient(null, Encoding))
                            {
                                html = client.DownloadString(this.ImportData.CurrImportItem.ViewData.Url);

                                // The entry's URL is replaced by GetRedirectUrl's result, so the
                                // parser, the saved CurrentUrl and the post record all see that
                                // address.
                                this.ImportData.CurrImportItem.ViewData.Url = GetRedirectUrl(this.ImportData.CurrImportItem.ViewData.Url, client);
                            }
                        }
                        HouseData houseData = GetCurrentHouseData(this.ImportData.CurrImportItem.ViewData.Url, html);
                        // These fields are set before Filter and GetHousePostItem, which read
                        // Title and CurrentUrl from this object.
                        houseData.UserId = HouseGlobal.CurrentUser.UserId;
                        houseData.DataType = this.ImportData.CurrImportItem.ViewData.Type;
                        houseData.CurrentUrl = this.ImportData.CurrImportItem.ViewData.Url;
                        houseData.Filter();
                        houseData.PostItem = GetHousePostItem(houseData);
                        // Control.Invoke runs the save handler on the UI thread and blocks this
                        // thread until it returns. The loop then waits at WaitOne until
                        // ImportItemOver is called through the passed callback.
                        DownloadImgAndSaveDBHandlerControl.Invoke(DownloadImgAndSaveDBHandler, houseData, WebsiteKey, new System.Action<HouseData>(ImportItemOver));
                    }
                    catch (Exception e)
                    {
                        RemindLogManager.Error("Import error", e);
                        // A failed entry still ends through ImportItemOver with null. This reports
                        // the failure and frees the semaphore, so the loop goes on to the next
                        // entry.
                        ImportItemOver(null);
                    }
                }
                else
                {
                    break;
                }
            }

            // Runs once, after TryImportNext reports no more entries.
            ImportOverHandler();
        }

        /// <summary>
        /// Overrides can read the final address from the client; this default returns the URL
        /// unchanged.
        /// </summary>
        protected virtual string GetRedirectUrl(string url, Openlab.Communication.HttpClient client)
        {
            return url;
        }

        /// <summary>
        /// The listing id is derived from the site key and the page URL the data was read from.
        /// </summary>
        protected virtual string GetDataId(HouseData houseData)
        {
            return HouseIdHelper.GetHouseIdFromSourceUrl(WebsiteKey, houseData.CurrentUrl);
        }

        public void ImportItemOver(HouseData houseData)
        {
            // Null marks a failed entry, and the end handler then receives false.
            this.ImportData.CurrImportItem.HouseData = houseData;
            ImportItemDataEndHandler(houseData != null, this.ImportData.CurrImportItem);
            _semaphore.Release();
        }

        #region HousePostItem

        private HousePostItem GetHousePostItem(HouseData houseData)
        {
            HousePostItem hpItem = null;

            // The site is looked up by exact key match. When no site is registered, the house gets
            // no post item.
            PostWebSite ws = PostWebSiteManager.Instance.WebSiteList.Find(delegate(PostWebSite _ws)
            {
                return _ws.SiteKeyName == this.WebsiteKey;
            });
            if (ws == null)
            {
                return hpItem;
            }

            hpItem = new HousePostItem();
            hpItem.UserId = houseData.UserId;
            // CurrentSiteUser must be set whenever the site is found, since its user name is read
            // here.
            hpItem.AccountName = CurrentSiteUser.UserName;

            hpItem.SiteId = ws.SiteId;
            hpItem.Title = houseData.Title;
            hpItem.Url = houseData.CurrentUrl;

            hpItem.DataId = GetDataId(houseData);

            hpItem.PostTime = DateTime.Now;

            return hpItem;
        }

        #endregion

        protected abstract HouseData GetCurrentHouseData(string url, string html);

        /// <summary>
        /// 列表中链接文字整理成标题：去掉 HTML 和首尾空白；得到空标题时返回 false。
        /// </summary>
        protected bool GetDataTitle(string text, ref string title)
        {
            // Null text is passed on as an empty string.
            title = FFHelper.ClearHTML(text ?? string.Empty).Trim();
            return !string.IsNullOrEmpty(title);
        }
    }

}
