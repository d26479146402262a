/*
 * Builds simplified copies of listing and detail pages from a classifieds site so they can be
 * shown in a WinForms WebBrowser. The loaders download a page, take its head tags and selected
 * content blocks, and write the result to DDDHTML. While doing so they turn site links into inert
 * "#" links and keep the real target in a dddhref or pvalue attribute. After the caller has
 * displayed DDDHTML, the TryBuild methods attach .NET click handlers to those links. A click
 * resolves the stored target against CurrUrl and runs ListPageSearch, which rebuilds the page and
 * hands the new markup to ListPageSearchHandler.
 */
using HouseClient.UI.Controls;
using HouseCommon;
using Openlab.Utils.Html;
using System;
using System.Text;
using System.Web;
using System.Windows.Forms;
using HtmlDocument = Openlab.Utils.Html.HtmlDocument;
using HtmlElement = Openlab.Utils.Html.HtmlElement;
using HouseListForm = HouseClient.WebInfoExtracter.UI.Collection.HouseListPageForm;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// Each instance keeps state across calls: the current URL, the last rebuilt markup, the search
    /// keyword and the browser it wired. The load, display and wire steps must run in that order on
    /// the same instance.
    /// </summary>
    public class DddTC58
    {
        /// <summary>
        /// Parsed source of the most recently downloaded page. Every section lookup in the loaders
        /// reads from it, and the list loader changes some of its elements before copying their
        /// HTML.
        /// </summary>
        public HtmlDocument HtmlDocument;

        /// <summary>
        /// Rebuilt page markup written by both loaders. It is replaced on every load, including a
        /// "jump" info load whose final URL then fails Use.
        /// </summary>
        public string DDDHTML;

        /// <summary>
        /// Receives DDDHTML after a click-driven reload. It must be assigned before any handler
        /// wired by TryBuildListPageEvent fires.
        /// </summary>
        public Action<string> ListPageSearchHandler;

        /// <summary>
        /// Set by both TryBuild methods and read later by the click handlers, so it always points
        /// at the browser wired last.
        /// </summary>
        private WebBrowser _webBrowser;

        /// <summary>
        /// Called from the click handlers. The handler gets DDDHTML even when TryUseListPage
        /// rejects the URL, and in that case it is the markup from the previous load.
        /// </summary>
        public void ListPageSearch(string url)
        {
            TryUseListPage(url);
            ListPageSearchHandler(this.DDDHTML);
        }

        public static bool Use(string url)
        {
            if (url.Contains(".58."))
            {
                if (url.Contains("ershoufang") || url.Contains("zufang") || url.Contains("zhaozu") || url.Contains("shangpu"))
                {
                    return PostEnableSiteManage.Instance.IsCaptureClear58Js || PostEnableSiteManage.Instance.IsCaptureClear58Iframe;
                }
            }
            return false;
        }

        /// <summary>
        /// Set to the old CurrUrl each time a list page loads. Info page loads leave it unchanged.
        /// </summary>
        public string PrevUrl = "";

        /// <summary>
        /// Base for resolving stored link targets and the URL every TryBuild call checks with Use.
        /// LoadInfoPage sets it to the URL reported by the downloader, not the requested one.
        /// </summary>
        public string CurrUrl = "";

        /// <summary>
        /// Last search term from the keyword box. TryBuildListPageEvent writes it back into
        /// keyword1 so the box still shows the term after the page is rebuilt.
        /// </summary>
        public string KeyWord = "";

        public bool TryUseListPage(string url)
        {
            if (DddTC58.Use(url))
            {
                LoadListPage(url);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The page type is chosen from the URL in a fixed order: second-hand, rental, leasing,
        /// then shop. A URL that contains more than one keyword takes the first branch that
        /// matches.
        /// </summary>
        private void LoadListPage(string url)
        {
            this.PrevUrl = this.CurrUrl;
            this.CurrUrl = url;
            // Each load uses a new downloader with UTF-8 decoding, so nothing carries over between
            // requests through this object.
            HousePostData housePostData = new HousePostData(Encoding.UTF8, new HttpClient());
            string htmlText = housePostData.DownloadString(this.CurrUrl);
            this.HtmlDocument = HtmlDocument.Create(htmlText);
            // The head is rebuilt from three separate passes, so all titles come first, then all
            // meta tags, then all links, whatever their order in the source. The site's own
            // scripts are dropped, and the two fixed script tags are added after them.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
            stringBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
            stringBuilder.Append("<head>");
            // The head is parsed again as a standalone document so AllElements covers only head
            // content.
            HtmlDocument htmlDocument = HtmlDocument.Create(this.HtmlDocument.HeadElement.HTML);
            foreach (HtmlElement htmlElement in htmlDocument.AllElements)
            {
                if (HouseListForm.Helper.ContainsString(htmlElement.Name, "title"))
                {
                    stringBuilder.Append(htmlElement.HTML);
                }
            }
            foreach (HtmlElement htmlElement2 in htmlDocument.AllElements)
            {
                if (HouseListForm.Helper.ContainsString(htmlElement2.Name, "meta"))
                {
                    stringBuilder.Append(htmlElement2.HTML);
                }
            }
            foreach (HtmlElement htmlElement3 in htmlDocument.AllElements)
            {
                if (HouseListForm.Helper.ContainsString(htmlElement3.Name, "link"))
                {
                    stringBuilder.Append(htmlElement3.HTML);
                }
            }
            stringBuilder.Append("<script type=\"text/javascript\" src=\"http://pic2.58.com/js/require_jquery_load.js\"></script>");
            stringBuilder.Append("<script type=\"text/javascript\" src='http://j1.58cdn.com.cn/js/v8/boot/boot_house_v20151225110215.js'></script>");
            stringBuilder.Append("</head>");
            stringBuilder.Append("<body youdao=\"bind\" style=\"padding-left: 60px;\">");
            HtmlElement htmlElement4 = null;
            // The header is found by class. TryBuildListPageEvent later looks it up by the id
            // "header" and skips it when there is none.
            if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.ByClass, "div", "header", ref htmlElement4))
            {
                stringBuilder.Append(htmlElement4.HTML);
            }
            // ContainsString here is an extension method on the URL, separate from the Helper
            // method used for tag names.
            if (this.CurrUrl.ContainsString("ershoufang"))
            {
                HtmlElement htmlElement5 = null;
                // The filter block is wrapped in a div with the id "selection".
                // TryBuildListPageEvent finds that id to attach the filter link handlers.
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.TopElement, "div", "relative relative_show", ref htmlElement5))
                {
                    HtmlElement htmlElement6 = null;
                    // This runs before htmlElement5.HTML is read, so if the price div sits inside
                    // the filter block its visible style carries into the copied markup.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.ByClass, "div", "price_secitem1", ref htmlElement6))
                    {
                        htmlElement6.SetAttribute("style", "display:block");
                    }
                    // "submit" becomes "button" so the copied form controls no longer post. Every
                    // "href" becomes href="#" dddhref, which keeps the target: href="/a/" turns
                    // into href="#" dddhref="/a/".
                    string text = htmlElement5.HTML;
                    text = text.Replace("submit", "button");
                    text = text.Replace("href", "href=\"#\" dddhref");
                    stringBuilder.Append("<div id=\"selection\" style=\"z-index: 8;\">");
                    stringBuilder.Append(text);
                    stringBuilder.Append("<div class=\"line-x\"></div>");
                    stringBuilder.Append("</div>");
                }
                // The same pattern repeats in the other branches. lazy_src is copied into src so
                // images show without the site's lazy-loading script, pager targets are moved into
                // pvalue, and only then is the block's HTML copied.
                HtmlElement htmlElement7 = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.ByClass, "div", "main", ref htmlElement7))
                {
                    foreach (HtmlElement htmlElement8 in htmlElement7.GetElementsByTagName("img"))
                    {
                        string attributeString = htmlElement8.GetAttributeString("lazy_src", "");
                        if (!string.IsNullOrEmpty(attributeString))
                        {
                            htmlElement8.SetAttribute("src", attributeString);
                        }
                    }
                    HtmlElement htmlElement9 = null;
                    // The pager is searched in the whole document, not only in "main". Its
                    // rewritten links appear in the output only if they lie inside the copied
                    // block.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.TopElement, "div", "pager", ref htmlElement9))
                    {
                        foreach (HtmlElement htmlElement10 in htmlElement9.GetElementsByTagName("a"))
                        {
                            htmlElement10.SetAttribute("pvalue", htmlElement10.GetAttributeString("href", ""));
                            htmlElement10.SetAttribute("href", "#");
                        }
                    }
                    stringBuilder.Append(htmlElement7.HTML);
                }
            }
            else if (this.CurrUrl.ContainsString("zufang"))
            {
                HtmlElement htmlElement5 = null;
                // For rentals the filter block is copied as it stands, with no "selection" wrapper
                // div, so TryBuildListPageEvent finds no element with that id.
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.ByClass, "div", "selection", ref htmlElement5))
                {
                    string text = htmlElement5.HTML;
                    text = text.Replace("submit", "button");
                    text = text.Replace("href", "href=\"#\" dddhref");
                    stringBuilder.Append(text);
                }
                HtmlElement htmlElement7 = null;
                // On rental pages the listing body is the "category" block, not "main".
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.ByClass, "div", "category", ref htmlElement7))
                {
                    HtmlElement htmlElement11 = null;
                    // Tab links store their target in dddhref rather than pvalue, because
                    // TryBuildListPageEvent copies dddhref into pvalue for the "list-tabs" block.
                    if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.TopElement, "div", "list-tabs", ref htmlElement11))
                    {
                        foreach (HtmlElement htmlElement10 in htmlElement11.GetElementsByTagName("a"))
                        {
                            htmlElement10.SetAttribute("dddhref", htmlElement10.GetAttributeString("href", ""));
                            htmlElement10.SetAttribute("href", "#");
                        }
                    }
                    foreach (HtmlElement htmlElement8 in htmlElement7.GetElementsByTagName("img"))
                    {
                        string attributeString = htmlElement8.GetAttributeString("lazy_src", "");
                        if (!string.IsNullOrEmpty(attributeString))
                        {
                            htmlElement8.SetAttribute("src", attributeString);
                        }
                    }
                    HtmlElement htmlElement9 = null;
                    if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.TopElement, "div", "pager", ref htmlElement9))
                    {
                        foreach (HtmlElement htmlElement10 in htmlElement9.GetElementsByTagName("a"))
                        {
                            htmlElement10.SetAttribute("pvalue", htmlElement10.GetAttributeString("href", ""));
                            htmlElement10.SetAttribute("href", "#");
                        }
                    }
                    stringBuilder.Append(htmlElement7.HTML);
                }
            }
            else if (this.CurrUrl.ContainsString("zhaozu"))
            {
                // Same as the rental branch except that the listing body is the "main" block.
                HtmlElement htmlElement5 = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.ByClass, "div", "selection", ref htmlElement5))
                {
                    string text = htmlElement5.HTML;
                    text = text.Replace("submit", "button");
                    text = text.Replace("href", "href=\"#\" dddhref");
                    stringBuilder.Append(text);
                }
                HtmlElement htmlElement7 = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.ByClass, "div", "main", ref htmlElement7))
                {
                    foreach (HtmlElement htmlElement8 in htmlElement7.GetElementsByTagName("img"))
                    {
                        string attributeString = htmlElement8.GetAttributeString("lazy_src", "");
                        if (!string.IsNullOrEmpty(attributeString))
                        {
                            htmlElement8.SetAttribute("src", attributeString);
                        }
                    }
                    HtmlElement htmlElement9 = null;
                    if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.TopElement, "div", "pager", ref htmlElement9))
                    {
                        foreach (HtmlElement htmlElement10 in htmlElement9.GetElementsByTagName("a"))
                        {
                            htmlElement10.SetAttribute("pvalue", htmlElement10.GetAttributeString("href", ""));
                            htmlElement10.SetAttribute("href", "#");
                        }
                    }
                    stringBuilder.Append(htmlElement7.HTML);
                }
            }
            else if (this.CurrUrl.ContainsString("shangpu"))
            {
                // A keyword box (id keyword1) and search button (id searchbtn1) are built for shop
                // pages. It is added after the filter block, and it is added even if no filter
                // block is found. SelectionButton_Click reads keyword1 when the button is pressed.
                StringBuilder stringBuilder2 = new StringBuilder();
                stringBuilder2.Append("<div id=\"SearchForm\" stye=\"overflow:hidden;position:relative;padding:5px 0 5px 100px;width:900px\">");
                stringBuilder2.Append(" <input type=\"text\" value=\"\" class=\"keyword\" fdv=\"\" id=\"keyword1\" name=\"b_q\" para=\"key\" autocomplete=\"off\" />");
                stringBuilder2.Append(" <span class=\"sbtn\" onmouseover=\"this.className='sbtn hover'\" onmouseout=\"this.className='sbtn'\">");
                stringBuilder2.Append("     <input type=\"button\" id=\"searchbtn1\" class=\"atcate\" value=\"搜本类\" />");
                stringBuilder2.Append(" </span>");
                stringBuilder2.Append("</div>");
                HtmlElement htmlElement5 = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.ByClass, "div", "selection", ref htmlElement5))
                {
                    string text = htmlElement5.HTML;
                    // The shop filter block has its table closing tags removed and one re-inserted
                    // after the last row. This leaves a single table closed after the final row.
                    // If the markup has no "</tr>", no tag is inserted.
                    text = text.Replace("</table>", "");
                    int num = text.LastIndexOf("</tr>");
                    // Example: "<table><tr>a</tr></table><table><tr>b</tr></table>" becomes
                    // "<table><tr>a</tr><table><tr>b</tr></table>".
                    if (num >= 0) text = text.Insert(num + "</tr>".Length, "</table>");
                    text = text.Replace("submit", "button");
                    text = text.Replace("href", "href=\"#\" dddhref");
                    stringBuilder.Append(text);
                }
                stringBuilder.Append(stringBuilder2.ToString());
                HtmlElement htmlElement7 = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.ByClass, "div", "main", ref htmlElement7))
                {
                    foreach (HtmlElement htmlElement8 in htmlElement7.GetElementsByTagName("img"))
                    {
                        string attributeString = htmlElement8.GetAttributeString("lazy_src", "");
                        if (!string.IsNullOrEmpty(attributeString))
                        {
                            htmlElement8.SetAttribute("src", attributeString);
                        }
                    }
                    HtmlElement htmlElement9 = null;
                    if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.TopElement, "div", "pager", ref htmlElement9))
                    {
                        foreach (HtmlElement htmlElement10 in htmlElement9.GetElementsByTagName("a"))
                        {
                            htmlElement10.SetAttribute("pvalue", htmlElement10.GetAttributeString("href", ""));
                            htmlElement10.SetAttribute("href", "#");
                        }
                    }
                    stringBuilder.Append(htmlElement7.HTML);
                }
            }
            stringBuilder.Append("</body>");
            stringBuilder.Append("</html>");
            this.DDDHTML = stringBuilder.ToString();
        }

        /// <summary>
        /// URLs containing "jump" in any letter case are downloaded first and checked afterwards
        /// with Use(CurrUrl). The final address is known only after the download, so DDDHTML and
        /// CurrUrl change even when this returns false.
        /// </summary>
        public bool TryUseInfoPage(string url)
        {
            if (url.ToLower().Contains("jump"))
            {
                LoadInfoPage(url);
                if (Use(CurrUrl))return true;
            }
            else if(Use(url))
            {
                    LoadInfoPage(url);
                    return true;
            }
            return false;
        }

        private void LoadInfoPage(string url)
        {            
            HousePostData housePostData = new HousePostData(Encoding.UTF8, new HttpClient());
            string htmlText = housePostData.DownloadString(url);
            // CurrUrl comes from the downloader after the request, so it can differ from url for
            // "jump" links.
            this.CurrUrl = housePostData.Url;
            this.HtmlDocument = HtmlDocument.Create(htmlText);
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
            stringBuilder.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
            stringBuilder.Append("<head>");
            HtmlDocument htmlDocument = HtmlDocument.Create(this.HtmlDocument.HeadElement.HTML);
            foreach (HtmlElement htmlElement in htmlDocument.AllElements)
            {
                if (HouseListForm.Helper.ContainsString(htmlElement.Name, "title"))
                {
                    stringBuilder.Append(htmlElement.HTML);
                }
            }
            foreach (HtmlElement htmlElement2 in htmlDocument.AllElements)
            {
                if (HouseListForm.Helper.ContainsString(htmlElement2.Name, "meta"))
                {
                    stringBuilder.Append(htmlElement2.HTML);
                }
            }
            foreach (HtmlElement htmlElement3 in htmlDocument.AllElements)
            {
                if (HouseListForm.Helper.ContainsString(htmlElement3.Name, "link"))
                {
                    stringBuilder.Append(htmlElement3.HTML);
                }
            }
            stringBuilder.Append("<script type=\"text/javascript\" src=\"http://pic2.58.com/js/require_jquery_load.js\"></script>");
            stringBuilder.Append("<script type=\"text/javascript\" src='http://j1.58cdn.com.cn/js/v8/boot/boot_house_v20151225110215.js'></script>");
            stringBuilder.Append("</head>");
            stringBuilder.Append("<body youdao=\"bind\" style=\"padding-left: 60px;\">");
            // The marker element keeps the requested URL, attribute-encoded, in pageurl, so the
            // address stays inside the rebuilt markup.
            stringBuilder.Append("<duoduo id=\"dd\" pageurl=\"" + HttpUtility.HtmlAttributeEncode(url) + "\"></duoduo>");//增加标识便于后续的处理
            HtmlElement htmlElement4 = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.ByClass, "div", "header", ref htmlElement4))
            {
                string text = htmlElement4.HTML;
                text = text.Replace("href", "href=\"#\" dddhref");
                stringBuilder.Append(text);
            }
            // Only the primary detail block is wrapped in a div with a 90px top margin. The blocks
            // after it are appended in a fixed order, and any block that is missing is skipped.
            stringBuilder.Append("<div style=\"margin-top:90px;\">");
            HtmlElement htmlElement5 = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.TopElement, "div", "col detailPrimary mb15", ref htmlElement5))
            {
                stringBuilder.Append(htmlElement5.HTML);
            }
            stringBuilder.Append("</div>");


            HtmlElement htmlElement6 = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.TopElement, "div", "headerWrap", ref htmlElement6))
            {
                string text = htmlElement6.HTML;
                text = text.Replace("href", "href=\"#\" dddhref");
                stringBuilder.Append(text);
            }
            HtmlElement htmlElement7 = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.TopElement, "div", "main", ref htmlElement7))
            {
                stringBuilder.Append(htmlElement7.HTML);
            }
            HtmlElement htmlElement8 = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.TopElement, "div", "w headline", ref htmlElement8))
            {
                stringBuilder.Append(htmlElement8.HTML);
            }
            HtmlElement htmlElement9 = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.TopElement, "div", "w infocs", ref htmlElement9))
            {
                stringBuilder.Append(htmlElement9.HTML);
            }
            HtmlElement htmlElement10 = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.TopElement, "div", "maincon", ref htmlElement10))
            {
                stringBuilder.Append(htmlElement10.HTML);
            }
            string text2 = string.Empty;
            // The gallery is rebuilt from the inline script, not from the DOM. For example,
            // 'img_list.push("u/tiny/1.jpg");img_list.push("u/tiny/2.jpg");' becomes
            // "u/tiny/1.jpg;u/tiny/2.jpg;", which is split into two entries.
            if (FFHelper.TrySubString1(htmlText, "var img_list = new Array();", "</script>", out text2))
            {
                text2 = text2.Replace("img_list.push(\"", "");
                text2 = text2.Replace("\");", ";");
                string[] array = text2.Split(new char[]
                {
                    ';'
                }, StringSplitOptions.RemoveEmptyEntries);
                stringBuilder.Append("<div id=\"img_player\">");
                foreach (string text3 in array)
                {
                    // Each "tiny" in the path becomes "big". The value is trimmed and
                    // attribute-encoded before it goes into the src attribute.
                    stringBuilder.Append("<img src=\"" + HttpUtility.HtmlAttributeEncode(text3.Replace("tiny", "big").Trim()) + "\" /><br/><br/>");
                }
                stringBuilder.Append("</div>");
            }
            stringBuilder.Append("</body>");
            stringBuilder.Append("</html>");
            this.DDDHTML = stringBuilder.ToString();
        }

        /// <summary>
        /// Works on the live DOM the browser built from DDDHTML, so it must run after the page has
        /// been displayed. Each link keeps its target in pvalue, and every handler leads to
        /// Selection_Click. Any exception is logged and the method returns false.
        /// </summary>
        public bool TryBuildListPageEvent(WebBrowser webBrowser)
        {
            bool result;
            try
            {
                // Use(CurrUrl) ties wiring to the last load. If the URL did not pass, nothing is
                // wired.
                if (webBrowser == null || webBrowser.Document == null)
                {
                    result = false;
                }
                else if (!DddTC58.Use(this.CurrUrl))
                {
                    result = false;
                }
                else
                {
                    this._webBrowser = webBrowser;
                    // Header links lose their navigation but get no handler, so clicking them does
                    // nothing.
                    System.Windows.Forms.HtmlElement htmlElement = webBrowser.Document.GetElementById("header");
                    if (htmlElement != null) foreach (object obj in htmlElement.GetElementsByTagName("a"))
                    {
                        System.Windows.Forms.HtmlElement htmlElement2 = (System.Windows.Forms.HtmlElement)obj;
                        htmlElement2.SetAttribute("href", "#");
                    }
                    System.Windows.Forms.HtmlElement htmlElement3 = _webBrowser.Document.GetElementById("keyword1");
                    htmlElement3.SetAttribute("value", this.KeyWord);
                    System.Windows.Forms.HtmlElement htmlElement4 = null;
                    // On a rebuilt second-hand page this block sits in the "selection" wrapper, whose
                    // links are wired below, so it is wired here only when it stands outside it.
                    if (DotNetHtmlHelper.TryGetTopElementByClass(webBrowser.Document, "div", "relative relative_show", ref htmlElement4)
                        && htmlElement4.Parent.Id != "selection")
                    {
                        foreach (object obj2 in htmlElement4.GetElementsByTagName("a"))
                        {
                            System.Windows.Forms.HtmlElement htmlElement2 = (System.Windows.Forms.HtmlElement)obj2;
                            htmlElement2.SetAttribute("pvalue", htmlElement2.GetAttribute("dddhref"));
                            htmlElement2.SetAttribute("href", "#");
                            htmlElement2.Click += new HtmlElementEventHandler(Selection_Click);
                        }
                    }
                    // Only shop pages contain this button. Setting its type to "button" keeps the
                    // click from submitting a form, so SelectionButton_Click handles the search
                    // instead.
                    System.Windows.Forms.HtmlElement htmlElement5 = webBrowser.Document.GetElementById("searchbtn1");
                    if (htmlElement5 != null)
                    {
                        htmlElement5.SetAttribute("type", "button");
                        htmlElement5.Click += new HtmlElementEventHandler(this.SelectionButton_Click);
                    }
                    System.Windows.Forms.HtmlElement htmlElement6 = null;
                    // The loader already set href to "#" for tab links, so only dddhref is copied
                    // into pvalue here.
                    if (DotNetHtmlHelper.TryGetTopElementByClass(webBrowser.Document, "div", "list-tabs", ref htmlElement6))
                    {
                        foreach (object obj3 in htmlElement6.GetElementsByTagName("a"))
                        {
                            System.Windows.Forms.HtmlElement htmlElement2 = (System.Windows.Forms.HtmlElement)obj3;
                            htmlElement2.SetAttribute("pvalue", htmlElement2.GetAttribute("dddhref"));
                            htmlElement2.Click += new HtmlElementEventHandler(Selection_Click);
                        }
                    }
                    System.Windows.Forms.HtmlElement htmlElement7 = null;
                    // Pager links already received pvalue and href="#" during the load, so only
                    // the click handler is attached here.
                    if (DotNetHtmlHelper.TryGetTopElementByClass(webBrowser.Document, "div", "pager", ref htmlElement7))
                    {
                        foreach (object obj4 in htmlElement7.GetElementsByTagName("a"))
                        {
                            System.Windows.Forms.HtmlElement htmlElement2 = (System.Windows.Forms.HtmlElement)obj4;

                            htmlElement2.Click += new HtmlElementEventHandler(Selection_Click);
                        }
                    }
                    // This is the wrapper the second-hand branch builds. Its links go from dddhref
                    // to pvalue, the same path as the filter block wired above.
                    System.Windows.Forms.HtmlElement htmlElement8 = webBrowser.Document.GetElementById("selection");
                    if (htmlElement8 != null)
                    {
                        foreach (object obj5 in htmlElement8.GetElementsByTagName("a"))
                        {
                            System.Windows.Forms.HtmlElement htmlElement2 = (System.Windows.Forms.HtmlElement)obj5;
                            htmlElement2.SetAttribute("pvalue", htmlElement2.GetAttribute("dddhref"));
                            htmlElement2.SetAttribute("href", "#");
                            htmlElement2.Click += new HtmlElementEventHandler(Selection_Click);
                        }
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error("webbrowser_BuildEvent error", ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Example: a pvalue of "/zufang/pn2/" is cleared of any "about:" text and resolved with
        /// GetAbsoluteUrl against CurrUrl before the list page is reloaded. An empty catch means
        /// any failure here, including a missing pvalue or no ListPageSearchHandler, leaves the
        /// page unchanged.
        /// </summary>
        private void Selection_Click(object sender, HtmlElementEventArgs e)
        {
            try
            {
                System.Windows.Forms.HtmlElement htmlElement = sender as System.Windows.Forms.HtmlElement;
                string text = htmlElement.GetAttribute("pvalue");
                text = text.ClearStrings(new string[]
                {
                    "about:"
                });
                text = text.GetAbsoluteUrl(this.CurrUrl);
                ListPageSearch(text);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// The keyword is stored in KeyWord before the search, so the rebuilt page can show it
        /// again in the box.
        /// </summary>
        private void SelectionButton_Click(object sender, HtmlElementEventArgs e)
        {
            try
            {
                System.Windows.Forms.HtmlElement htmlElement = _webBrowser.Document.GetElementById("keyword1");
                string text = htmlElement.GetAttribute("value");
                this.KeyWord = text;
                if (this.CurrUrl.Contains("?"))
                {
                    // CurrUrl is passed by ref, so the helper writes its result straight back into
                    // the field that later serves as the base URL.
                    HouseListForm.Helper.TrySubString1(this.CurrUrl, "", 0, "?", ref this.CurrUrl);
                }
                // UrlEncode turns a space into "+": the keyword "a b" gives "?&key=a+b", which is
                // then resolved against the shortened CurrUrl.
                text = string.Format("?&key={0}", HttpUtility.UrlEncode(text));
                text = text.GetAbsoluteUrl(this.CurrUrl);
                this.ListPageSearch(text);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Needs an IDddWebBrowser whose Kernel is a WinForms WebBrowser with a loaded document. It
        /// returns false for any other kernel, and it stores that browser for ThumbImage_Click.
        /// </summary>
        public bool TryBuildInfoPageEvent(IDddWebBrowser webBrowser)
        {
            bool result;
            try
            {
                if (webBrowser == null)
                {
                    result = false;
                }
                else
                {
                    WebBrowser webBrowser2 = webBrowser.Kernel as WebBrowser;
                    if (webBrowser2 == null)
                    {
                        result = false;
                    }
                    else if (webBrowser2.Document == null)
                    {
                        result = false;
                    }
                    else if (!DddTC58.Use(this.CurrUrl))
                    {
                        result = false;
                    }
                    else
                    {
                        this._webBrowser = webBrowser2;
                        // Each thumbnail in leftImg gets a click handler that shows it in the main
                        // picture.
                        System.Windows.Forms.HtmlElement htmlElement = _webBrowser.Document.GetElementById("leftImg");
                        if (htmlElement != null)
                        {
                            foreach (object obj in htmlElement.GetElementsByTagName("img"))
                            {
                                System.Windows.Forms.HtmlElement htmlElement2 = (System.Windows.Forms.HtmlElement)obj;
                                // lazy_src is copied only when present, so an image without it keeps
                                // its src.
                                if (!string.IsNullOrEmpty(htmlElement2.GetAttribute("lazy_src"))) htmlElement2.SetAttribute("src", htmlElement2.GetAttribute("lazy_src"));
                                htmlElement2.Click += new HtmlElementEventHandler(ThumbImage_Click);
                            }
                        }
                        // The htmlElement variable is reused as the out slot. Unlike the
                        // thumbnails, these images take lazy_src without checking whether it is
                        // present.
                        if (DotNetHtmlHelper.TryGetTopElementByClass(webBrowser2.Document, "ul", "house-images-list", ref htmlElement))
                        {
                            foreach (object obj2 in htmlElement.GetElementsByTagName("img"))
                            {
                                System.Windows.Forms.HtmlElement htmlElement2 = (System.Windows.Forms.HtmlElement)obj2;
                                htmlElement2.SetAttribute("src", htmlElement2.GetAttribute("lazy_src"));
                            }
                        }
                        System.Windows.Forms.HtmlElement htmlElement5 = null;
                        // The number is replaced only when its text contains "****". The first
                        // choice is the phone image URL found in the page's own source text;
                        // otherwise the markup from TC58WapHelper is used.
                        if (DotNetHtmlHelper.TryGetTopElementByClass(webBrowser2.Document, "span", "tel-num tel-num-geren pl30 f30", ref htmlElement5))
                        {
                            if (htmlElement5.InnerText.ContainsString("****"))
                            {
                                string text = string.Empty;
                                if (FFHelper.TrySubString1(webBrowser2.DocumentText, "\"phone-img\":\"", "\"", out text))
                                {
                                    htmlElement5.OuterHtml = "<img src=\"" + HttpUtility.HtmlAttributeEncode(text) + "\" class=\"person-phone-img\">";
                                }
                                else
                                {
                                    string text2 = string.Empty;
                                    string text3 = string.Empty;
                                    if (Website.TC58WapHelper.TryGetTelText(this.CurrUrl, htmlElement5.InnerText, string.Empty, out text2, out text3))
                                    {
                                        htmlElement5.OuterHtml = text2;
                                    }
                                }
                            }
                        }
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error("webbrowser_BuildEvent error", ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Copies the clicked thumbnail's src into the element with the id smainPic. It does
        /// nothing if that element is missing.
        /// </summary>
        private void ThumbImage_Click(object sender, HtmlElementEventArgs e)
        {
            System.Windows.Forms.HtmlElement htmlElement = _webBrowser.Document.GetElementById("smainPic");
            if (htmlElement != null)
            {
                System.Windows.Forms.HtmlElement htmlElement2 = sender as System.Windows.Forms.HtmlElement;
                htmlElement.SetAttribute("src", htmlElement2.GetAttribute("src"));
            }
        }
    }
}
