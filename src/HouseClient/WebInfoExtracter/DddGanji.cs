/*
 * Downloads a listing or detail page for URLs that pass Use, rebuilds it as a reduced HTML
 * document in DDDHTML, and then wires the page shown in a WinForms WebBrowser so that clicks go
 * back through this class. LoadListPage and LoadInfoPage copy title, meta and link elements from
 * the source head (list pages also copy scripts) plus chosen body blocks. They rewrite links so
 * the real target sits in a dddhref attribute and href becomes "#". Once DDDHTML is displayed,
 * TryBuildListPageEvent moves dddhref into pvalue and attaches click handlers. Those handlers
 * build a new URL from CurrUrl and call ListPageSearch, which reloads and hands the fresh HTML to
 * ListPageSearchHandler.
 */
using HouseClient.WebInfoExtracter.Properties;
using Openlab.Utils.Html;
using System;
using System.Text;
using System.Web;
using HouseListForm = HouseClient.WebInfoExtracter.UI.Collection.HouseListPageForm;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>
    /// One instance should both build a page and handle its clicks, because the handlers read
    /// CurrUrl, KeyWord and _webBrowser left by earlier calls.
    /// </summary>
    public class DddGanji
    {
        /// <summary>
        /// Set by LoadListPage to the CurrUrl value from before that load; LoadInfoPage leaves it
        /// unchanged.
        /// </summary>
        public string PrevUrl = "";
        /// <summary>
        /// Base for resolving relative links in the click handlers and for building keyword search
        /// URLs. LoadInfoPage sets it to postData.Url, not to its argument.
        /// </summary>
        public string CurrUrl = "";
        /// <summary>
        /// Last keyword read from the search box; TryBuildListPageEvent writes it back into the box
        /// after a reload.
        /// </summary>
        public string KeyWord = "";
        /// <summary>
        /// Parsed source page from the most recent load. In-place edits to its elements show up in
        /// any HTML read from it afterwards.
        /// </summary>
        public HtmlDocument HtmlDocument;
        /// <summary>
        /// Rebuilt page text, replaced whole by each load; null until the first load.
        /// </summary>
        public string DDDHTML;
        /// <summary>
        /// Must be assigned before ListPageSearch runs, since it is invoked without a null check.
        /// </summary>
        public Action<string> ListPageSearchHandler;
        /// <summary>
        /// Stored by TryBuildListPageEvent so SelectionButton_Click can search that browser's
        /// document for the keyword input.
        /// </summary>
        private System.Windows.Forms.WebBrowser _webBrowser;

        /// <summary>
        /// Called by the click handlers. The handler receives DDDHTML whether or not TryUseListPage
        /// loaded anything, so an unmatched URL passes on the previous page (or null).
        /// </summary>
        public void ListPageSearch(string url)
        {
            this.TryUseListPage(url);
            this.ListPageSearchHandler(this.DDDHTML);
        }

        /// <summary>
        /// True only when the URL contains ".ganji." and "fang5" or "fang1", and at least one of
        /// the two PostEnableSiteManage capture flags is on. The match is case-sensitive and works
        /// on substrings.
        /// </summary>
        public static bool Use(string url)
        {
            return (url.Contains(".ganji.") && (url.Contains("fang5") || url.Contains("fang1"))
                && (PostEnableSiteManage.Instance.IsCaptureClearGanjiJs || PostEnableSiteManage.Instance.IsCaptureClearGanjiIframe));
        }

        /// <summary>
        /// Returns false and leaves all state unchanged when Use rejects the URL.
        /// </summary>
        public bool TryUseListPage(string url)
        {
            if (DddGanji.Use(url))
            {
                this.LoadListPage(url);
                return true;
            }
            return false;
        }

        private void LoadListPage(string url)
        {
            // Order matters: PrevUrl must take the old CurrUrl before it is overwritten.
            this.PrevUrl = this.CurrUrl;
            this.CurrUrl = url;

            // A new HousePostData with UTF-8 and a fresh HttpClient is made for every load, so
            // nothing carries over from one request to the next.
            HousePostData postData = new HousePostData(Encoding.UTF8, new HttpClient { });
            var formHtml = postData.DownloadString(this.CurrUrl);
            this.HtmlDocument = HtmlDocument.Create(formHtml);

            //搜索脚本的HTML==========================================================
            StringBuilder dddHTML = new StringBuilder();
            dddHTML.Append("<!DOCTYPE html>");
            dddHTML.Append(@"<html lang=""zh"">");
            dddHTML.Append("<head>");
            // The head is reparsed into its own document so that AllElements walks only head
            // elements, not the whole page.
            HtmlDocument htmlDocument = HtmlDocument.Create(this.HtmlDocument.HeadElement.HTML);
            // Four separate passes group the output as all title, then all meta, then all link,
            // then all script elements, whatever order they had in the source head.
            foreach (var node in htmlDocument.AllElements)
            {
                HtmlElement ele = node;
                if (HouseListForm.Helper.ContainsString(ele.Name, "title"))
                {
                    dddHTML.Append(ele.HTML);
                }
            }
            foreach (var node in htmlDocument.AllElements)
            {
                HtmlElement ele = node;
                if (HouseListForm.Helper.ContainsString(ele.Name, "meta"))
                {
                    dddHTML.Append(ele.HTML);
                }
            }
            foreach (var node in htmlDocument.AllElements)
            {
                HtmlElement ele = node;
                if (HouseListForm.Helper.ContainsString(ele.Name, "link"))
                {
                    dddHTML.Append(ele.HTML);
                }
            }
            foreach (var node in htmlDocument.AllElements)
            {
                HtmlElement ele = node;
                if (HouseListForm.Helper.ContainsString(ele.Name, "script"))
                {
                    dddHTML.Append(ele.HTML);
                }
            }
            dddHTML.Append("</head>");
            // The list page body is built from the first matching branch below; a URL that matches
            // none of the three gets an empty body.
            dddHTML.Append(@"<body style=""padding-left: 60px;"">");

            // Checked in this order, so a URL containing both "fang1" and "zhaozu" takes this
            // branch.
            if (FFHelper.ContainsString(CurrUrl, "fang5") || FFHelper.ContainsString(CurrUrl, "fang1"))
            {
                dddHTML.Append(@"<div id=""wrapper"">");
                //bread-crumbs
                HtmlElement breadCrumbsEle = null;
                // The first div found this way is copied unchanged.
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.有属性或属性值, "div", "crumbs clearfix", ref breadCrumbsEle))
                {
                    dddHTML.Append(breadCrumbsEle.HTML);
                }
                //selection
                HtmlElement selectionEle = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.属性值中包含, "div", "seltion", ref selectionEle))
                {
                    string eleHTML = selectionEle.HTML;
                    // A plain text replace, so every occurrence of "href" is rewritten. For
                    // example, <a href="/x/"> becomes <a href="#" dddhref="/x/">, which keeps the
                    // target for TryBuildListPageEvent and makes a click go nowhere by itself.
                    eleHTML = eleHTML.Replace("href", "href=\"#\" dddhref");
                    // Adds inline hover handlers so the first ul inside each "more" box is shown
                    // while the mouse is over it and hidden when it leaves.
                    eleHTML = eleHTML.Replace(@"""moreitem-box clearfix""", @"""moreitem-box clearfix"" onmouseover=""this.getElementsByTagName('ul')[0].style.display='block'"" onmouseout=""this.getElementsByTagName('ul')[0].style.display='none'""");
                    dddHTML.Append(eleHTML);
                }
                //left list
                HtmlElement listEle = null;
                // The links are edited in this.HtmlDocument itself and not appended here. The
                // edits appear in the output only if a block read later, such as leftBox, contains
                // this list, so this step must come before contentEle.HTML is read.
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.属性值中包含, "ul", "list", ref listEle))
                {
                    var eles = listEle.GetElementsByTagName("a");
                    foreach (HtmlElement aEle in eles)
                    {
                        aEle.SetAttribute("dddhref", aEle.GetAttributeString("href", ""));
                        aEle.SetAttribute("href", "#");
                    }
                }
                //right list
                HtmlElement contentEle = null;
                // Copied as is, so links here keep their real href. TryBuildListPageEvent handles
                // those in pageBox and listBox directly.
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.有属性或属性值, "div", "leftBox", ref contentEle))
                {
                    string eleHTML = contentEle.HTML;
                    dddHTML.Append(eleHTML);
                }
                dddHTML.Append("</div>");
            }
            else if (FFHelper.ContainsString(CurrUrl, "zhaozu"))
            {
                HtmlElement selectionEle = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.属性值中包含, "div", "selection", ref selectionEle))
                {
                    string eleHTML = selectionEle.HTML;
                    // Textual replace, so type="submit" becomes type="button" and filter inputs no
                    // longer submit a form by themselves.
                    eleHTML = eleHTML.Replace("submit", "button");
                    eleHTML = eleHTML.Replace("href", "href=\"#\" dddhref");
                    dddHTML.Append(eleHTML);
                }

                HtmlElement listEle = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.属性值中包含, "div", "main", ref listEle))
                {
                    // The images are edited in place before listEle.HTML is read, so the copy
                    // carries lazy_src as src and shows images without the site's lazy loader.
                    var eles = listEle.GetElementsByTagName("img");
                    foreach (HtmlElement item in eles)
                    {
                        var img = item;
                        string lazySrc = img.GetAttributeString("lazy_src", "");
                        if(!string.IsNullOrEmpty(lazySrc))
                        {
                            img.SetAttribute("src", lazySrc);
                        }
                        
                    }
                    dddHTML.Append(listEle.HTML);
                }
            }
            else if (FFHelper.ContainsString(CurrUrl, "shangpu"))
            {
                // A keyword box and button built by hand, appended after the selection block.
                StringBuilder searchKeyWorldHtml = new StringBuilder();
                searchKeyWorldHtml.Append(@"<div id=""SearchForm"" stye=""overflow:hidden;position:relative;padding:5px 0 5px 100px;width:900px"">");
                searchKeyWorldHtml.Append(@" <input type=""text"" value="""" class=""keyword"" fdv="""" id=""keyword1"" name=""b_q"" para=""key"" autocomplete=""off"" />");
                searchKeyWorldHtml.Append(@" <span class=""sbtn"" onmouseover=""this.className='sbtn hover'"" onmouseout=""this.className='sbtn'"">");
                searchKeyWorldHtml.Append(@"     <input type=""button"" id=""searchbtn1"" class=""atcate"" value=""搜本类"" />");
                searchKeyWorldHtml.Append(@" </span>");
                searchKeyWorldHtml.Append(@"</div>");

                HtmlElement selectionEle = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.属性值中包含, "div", "selection", ref selectionEle))
                {
                    string eleHTML = selectionEle.HTML;
                    // Removes every closing table tag and puts back a single one right after the
                    // last row. For example, "…</tr></table>…</tr></table>" becomes
                    // "…</tr>…</tr></table>". With no "</tr>" present, no closing tag is put back.
                    eleHTML = eleHTML.Replace("</table>", "");
                    int idx = eleHTML.LastIndexOf("</tr>");
                    if (idx >= 0) eleHTML = eleHTML.Insert(idx + "</tr>".Length, "</table>");
                    eleHTML = eleHTML.Replace("submit", "button");
                    eleHTML = eleHTML.Replace("href", "href=\"#\" dddhref");
                    dddHTML.Append(eleHTML);
                }
                dddHTML.Append(searchKeyWorldHtml.ToString());

                HtmlElement listEle = null;
                if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.属性值中包含, "div", "main", ref listEle))
                {
                    var eles = listEle.GetElementsByTagName("img");
                    foreach (HtmlElement item in eles)
                    {
                        var img = item;
                        string lazySrc = img.GetAttributeString("lazy_src", "");
                        if (!string.IsNullOrEmpty(lazySrc))
                        {
                            img.SetAttribute("src", lazySrc);
                        }

                    }
                    dddHTML.Append(listEle.HTML);
                }
            }

            dddHTML.Append("</body>");
            dddHTML.Append("</html>");
            this.DDDHTML = dddHTML.ToString();
        }

        public bool TryUseInfoPage(string url)
        {
            // Jump URLs are loaded before any check, so DDDHTML and CurrUrl change even when it
            // returns false; the decision rests on the URL the download ended at.
            if (url.ToLower().Contains("jump"))//有一种点击规则会进入jump页面
            {
                this.LoadInfoPage(url);
                if (DddGanji.Use(this.CurrUrl))
                {
                    return true;
                }
            }
            else
            {
                // Non-jump URLs are checked first, so a rejected URL causes no download.
                if (DddGanji.Use(url))
                {
                    this.LoadInfoPage(url); //加载詳情頁面
                    return true;
                }
            }
            return false;
        }

        private void LoadInfoPage(string url)
        {
            HousePostData postData = new HousePostData(Encoding.UTF8, new HttpClient { });
            var formHtml = postData.DownloadString(url);
            // Later Use checks and link resolution rely on this URL, which may differ from the
            // argument.
            this.CurrUrl = postData.Url;
            this.HtmlDocument = HtmlDocument.Create(formHtml);

            //搜索脚本的HTML==========================================================
            StringBuilder dddHTML = new StringBuilder();
            dddHTML.Append("<!DOCTYPE html>");
            dddHTML.Append(@"<html lang=""zh"">");
            dddHTML.Append("<head>");
            // Same head grouping as list pages, but script elements are left out here.
            HtmlDocument htmlDocument = HtmlDocument.Create(this.HtmlDocument.HeadElement.HTML);
            foreach (var node in htmlDocument.AllElements)
            {
                HtmlElement ele = node;
                if (HouseListForm.Helper.ContainsString(ele.Name, "title"))
                {
                    dddHTML.Append(ele.HTML);
                }
            }
            foreach (var node in htmlDocument.AllElements)
            {
                HtmlElement ele = node;
                if (HouseListForm.Helper.ContainsString(ele.Name, "meta"))
                {
                    dddHTML.Append(ele.HTML);
                }
            }
            foreach (var node in htmlDocument.AllElements)
            {
                HtmlElement ele = node;
                if (HouseListForm.Helper.ContainsString(ele.Name, "link"))
                {
                    dddHTML.Append(ele.HTML);
                }
            }
            dddHTML.Append("</head>");
            dddHTML.Append(@"<body class=""b-detail housing-detail"">");
            // The requested URL, not CurrUrl, is embedded as the pageurl attribute of this
            // element.
            dddHTML.Append($@"<duoduo id=""dd"" pageurl={url}></duoduo>");//placeholder for url

            //搜索的Selection============================================================
            HtmlElement searchEle = null;
            if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.有属性或属性值, "div", "h-search", ref searchEle))
            {
                var searchEleHTML = searchEle.HTML;
                // Same textual href rewrite as the list page selection, keeping each target in
                // dddhref.
                searchEleHTML = searchEleHTML.Replace("href", "href=\"#\" dddhref");
                dddHTML.Append(searchEleHTML);
            }
            //页面内容
            HtmlElement contentEle = null;
            // The first div whose attribute value contains "wrapper" is copied whole as the page
            // content.
            if (OpenlabHtmlHelper.TryGetHtmlElement(this.HtmlDocument, TryGetHEByTagEnum.属性值中包含, "div", "wrapper", ref contentEle))
            {
                dddHTML.Append(contentEle.HTML);
            }

            dddHTML.Append("</body>");
            dddHTML.Append("</html>");
            this.DDDHTML = dddHTML.ToString();

            return;
        }

        /// <summary>
        /// Runs for links wired by TryBuildListPageEvent. It reads the saved target from pvalue,
        /// strips any "about:" text, resolves the result against CurrUrl and reloads. Any
        /// exception, such as a sender that is not an HtmlElement, is swallowed, so the click does
        /// nothing.
        /// </summary>
        private void Selection_Click(object sender, System.Windows.Forms.HtmlElementEventArgs e)
        {
            try
            {
                System.Windows.Forms.HtmlElement clickedButton = sender as System.Windows.Forms.HtmlElement;
                string attrString = clickedButton.GetAttribute("pvalue");

                attrString = FFHelper.ClearStrings(attrString, new string[] { "about:" });
                attrString = FFHelper.GetAbsoluteUrl(attrString, this.CurrUrl);
                this.ListPageSearch(attrString);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Builds a keyword URL from CurrUrl. Any part from "/_" on is cut off with TrySubString1,
        /// a trailing "/" is ensured, and "_" plus the URL-encoded keyword is appended. For
        /// example, base .../fang1/ and keyword "a b" give .../fang1/_a+b, since UrlEncode writes a
        /// space as +.
        /// </summary>
        private void SelectionButton_Click(object sender, System.Windows.Forms.HtmlElementEventArgs e)
        {
            try
            {
                System.Windows.Forms.HtmlElement input = null;
                foreach (System.Windows.Forms.HtmlElement item in this._webBrowser.Document.GetElementsByTagName("input"))
                {
                    if (FFHelper.ContainsString(item.GetAttribute("classname"), "l-search-input"))
                    {
                        input = item;
                        break;
                    }
                }
                // Throws when no input with that class exists; the catch below then swallows it
                // and no search runs.
                string keyWord = input.GetAttribute("value");
                this.KeyWord = keyWord;

                // CurrUrl is changed in place, so the URL built here stays the base for later
                // clicks even if the reload fails.
                if (this.CurrUrl.Contains("/_"))
                {
                    FFHelper.TrySubString1(this.CurrUrl, "", "/_", out CurrUrl);
                }

                if (!this.CurrUrl.EndsWith("/"))
                {
                    this.CurrUrl += "/";
                }

                // An empty keyword leaves the base URL ending in "/", which searches without a
                // keyword.
                if (!string.IsNullOrEmpty(this.KeyWord))
                {
                    this.CurrUrl += string.Format("_{0}", HttpUtility.UrlEncode(this.KeyWord));
                }
                this.ListPageSearch(this.CurrUrl);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Call after DDDHTML has been loaded into the given browser's Document. Returns false when
        /// there is no document, when CurrUrl fails Use, or when an exception is logged.
        /// </summary>
        public bool TryBuildListPageEvent(System.Windows.Forms.WebBrowser webBrowser)
        {
            try
            {
                if (webBrowser == null || webBrowser.Document == null) return false;
                if (!Use(this.CurrUrl)) return false;
                // Saved before any wiring, because SelectionButton_Click reads it later.
                this._webBrowser = webBrowser;
                //selection
                System.Windows.Forms.HtmlElement selectionEle = null;
                // The first element found by TryGetTopElementByClass is used; its links carry
                // dddhref from the selection rewrite in LoadListPage.
                if (DotNetHtmlHelper.TryGetTopElementByClass(webBrowser.Document, "div", "seltion-cont", ref selectionEle))
                {
                    foreach (System.Windows.Forms.HtmlElement item in selectionEle.GetElementsByTagName("a"))
                    {
                        System.Windows.Forms.HtmlElement aEle = item;
                        aEle.SetAttribute("pvalue", aEle.GetAttribute("dddhref"));
                        aEle.SetAttribute("href", "#");
                        // Handlers are added on every call, so the old one is taken off first and
                        // each click runs the search once.
                        aEle.Click -= Selection_Click;
                        aEle.Click += Selection_Click;
                    }
                }
                // Save-filter links are wired the same way as the selection links.
                var saveFilterEle = webBrowser.Document.GetElementById("save-filter");
                if (saveFilterEle != null)
                {
                    foreach (System.Windows.Forms.HtmlElement item in saveFilterEle.GetElementsByTagName("a"))
                    {
                        System.Windows.Forms.HtmlElement aEle = item;
                        aEle.SetAttribute("pvalue", aEle.GetAttribute("dddhref"));
                        aEle.SetAttribute("href", "#");
                        aEle.Click -= Selection_Click;
                        aEle.Click += Selection_Click;
                    }
                }

                //find SearchKeyWorld
                System.Windows.Forms.HtmlElement searchInput = null;
                foreach (System.Windows.Forms.HtmlElement item in this._webBrowser.Document.GetElementsByTagName("input"))
                {
                    if (FFHelper.ContainsString(item.GetAttribute("classname"), "l-search-input"))
                    {
                        searchInput = item;
                        break;
                    }
                }
                if (searchInput != null)
                {
                    // Puts the last searched keyword back into the box, because the reloaded page
                    // comes back with an empty value.
                    searchInput.SetAttribute("value", this.KeyWord);
                }

                //searchButton
                System.Windows.Forms.HtmlElement searchButton = null;
                // Handlers are removed and re-added here for the same reason as the selection
                // links.
                if (DotNetHtmlHelper.TryGetTopElementByClass(webBrowser.Document, "a", "btn-s", ref searchButton))
                {
                    searchButton.Click -= SelectionButton_Click;
                    searchButton.Click += SelectionButton_Click;
                }

                //list
                var listELe = webBrowser.Document.GetElementById("list");
                // List links get pvalue and href "#" like the filter links, so a click only reloads.
                if (listELe != null)
                {
                    foreach (System.Windows.Forms.HtmlElement item in listELe.GetElementsByTagName("a"))
                    {
                        System.Windows.Forms.HtmlElement aEle = item;
                        aEle.SetAttribute("pvalue", aEle.GetAttribute("dddhref"));
                        aEle.SetAttribute("href", "#");
                        aEle.Click -= Selection_Click;
                        aEle.Click += Selection_Click;
                    }
                }
                System.Windows.Forms.HtmlElement listDiv = null;
                if (DotNetHtmlHelper.TryGetTopElementByClass(webBrowser.Document, "div", "listBox", ref listDiv))
                {
                    // Copies data-original into src so lazily loaded images show without the
                    // site's loader.
                    System.Windows.Forms.HtmlElementCollection imgEles = listDiv.GetElementsByTagName("img");
                    foreach (System.Windows.Forms.HtmlElement item in imgEles)
                    {
                        var img = item;
                        string lazySrc = img.GetAttribute("data-original"); //获取懒加载数据
                        if (!string.IsNullOrEmpty(lazySrc))
                        {
                            img.SetAttribute("src", lazySrc);                           
                        }
                    }
                    System.Windows.Forms.HtmlElementCollection aEles = listDiv.GetElementsByTagName("a");
                    foreach (System.Windows.Forms.HtmlElement item in aEles)
                    {
                        var aEle = item;
                        // Only links whose class is exactly "img-box" or "list-info-title
                        // js-title" are changed. Relative targets are made absolute against
                        // CurrUrl, so these links navigate directly instead of going through
                        // Selection_Click.
                        if (object.Equals(aEle.GetAttribute("classname"), "img-box") ||
                            object.Equals(aEle.GetAttribute("classname"), "list-info-title js-title"))
                        {
                            string href = aEle.GetAttribute("href");
                            href = FFHelper.ClearStrings(href, new string[] { "about:" });
                            if (!FFHelper.ContainsString(href, "http"))
                            {
                                aEle.SetAttribute("href", FFHelper.GetAbsoluteUrl(href, CurrUrl));
                            }
                        }
                    }
                }
                System.Windows.Forms.HtmlElement pageEle = null;
                if (DotNetHtmlHelper.TryGetTopElementByClass(webBrowser.Document, "div", "pageBox", ref pageEle))
                {
                    foreach (System.Windows.Forms.HtmlElement item in pageEle.GetElementsByTagName("a"))
                    {
                        System.Windows.Forms.HtmlElement aEle = item;
                        // Pagination links keep their real href in the copied HTML, so href, not
                        // dddhref, is copied into pvalue.
                        aEle.SetAttribute("pvalue", aEle.GetAttribute("href"));
                        aEle.SetAttribute("href", "#");
                        aEle.Click += Selection_Click;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Errors are logged and the method falls through to return false; any wiring done
                // before the error stays in place.
                LogManager.Error("webbrowser_BuildEvent error", ex);
            }
            return false;
        }
    }
}
