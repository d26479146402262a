/*
 * Runs table-driven cases against static helpers and against an HtmlDocument parsed from fixed
 * markup. The helpers covered are credential decoding, cutting text between markers, making links
 * absolute and stepping list pages. Each case passes its input straight in and compares the
 * output, with no state carried between tests.
 */
using System.Collections;
using HouseClient.WebInfoExtracter;
using HouseClientHelper;
using Openlab.Utils.Html;
using Xunit;

namespace HouseClient.Tests.Html
{
    /// <summary>
    /// The rules the page parsers rest on: cutting text between markers, making links absolute,
    /// finding elements, element text as a browser gives it, and decoding JSON replies.
    /// </summary>
    public class HtmlToolkitTests
    {
        [Theory]
        [InlineData("u=12&p=pw", true, 12, "pw")]   // empty end marker: the password runs to the end
        [InlineData("u=12&p=", true, 12, "")]
        [InlineData("u=12", false, 0, "")]          // missing end marker after "u=": no credential
        [InlineData("p=pw&u=", false, 0, "")]
        public void Credential_is_cut_from_the_decoded_text(string plain, bool ok, int userId, string password)
        {
            int id;
            string pwd;
            // The plain text is encrypted with AESHelper first, so each case covers decryption as
            // well as cutting out the id and password.
            Assert.Equal(ok, Credential.TryDecode(AESHelper.Encode(plain, "YOUR_AES_KEY"), out id, out pwd));
            // The outputs are checked only on success; after a failed decode their values are left
            // unasserted.
            if (ok)
            {
                Assert.Equal(userId, id);
                Assert.Equal(password, pwd);
            }
        }

        [Theory]
        [InlineData("<b>面积：</b>89平米", "面积：</b>", 0, "平米", true, "89")]
        [InlineData("标题-站名", "", 0, "-", true, "标题")]                      // empty start: from the beginning
        [InlineData("a<span>time</span>", "<span>", 0, "", true, "time</span>")] // empty end: to the end
        [InlineData("a<span>time", "<span>", 0, "</span>", false, "")]           // missing end
        [InlineData("abc", "<span>", 0, "c", false, "")]                          // missing start
        [InlineData("value=\"张三\" />", "value", 3, "\"", true, "=\"张三")]      // the end is looked for after skipping 3
        public void Text_between_markers(string source, string start, int skip, string end, bool ok, string expected)
        {
            string result;
            // In the skip case the start marker "value" ends at index 5, and the search for the
            // end starts 3 characters later at index 8. It passes the quote at index 6 and stops
            // at the one after 张三, giving ="张三. Failed cuts still set the output to an empty
            // string, not null.
            Assert.Equal(ok, FFHelper.TrySubString1(source, start, skip, end, out result));
            Assert.Equal(expected, result);
        }

        [Theory]
        [InlineData("/sale/12.html", "http://www.site.com/list/p2.html", "http://www.site.com/sale/12.html")]
        [InlineData("12.html", "http://www.site.com/list/p2.html", "http://www.site.com/list/12.html")]
        [InlineData(" ../img/a.jpg ", "http://www.site.com/list/p2.html", "http://www.site.com/img/a.jpg")]
        [InlineData("//img.site.com/a.jpg", "http://www.site.com/", "http://img.site.com/a.jpg")]
        [InlineData("?&key=%E5%8D%97", "http://www.site.com/list/", "http://www.site.com/list/?&key=%E5%8D%97")]
        [InlineData("http://other.com/x", "http://www.site.com/", "http://other.com/x")]
        [InlineData("", "http://www.site.com/", "")]
        public void Links_are_made_absolute(string href, string page, string expected)
        {
            // Root-relative, plain, dot-segment, protocol-relative and query-only hrefs all
            // resolve against the page, and surrounding spaces are trimmed. An absolute href is
            // kept as given, and an empty href stays empty rather than becoming the page URL.
            Assert.Equal(expected, FFHelper.GetAbsoluteUrl(href, page));
        }

        [Theory]
        [InlineData("http://s.com/list.aspx?type=1&page=3", "page", "http://s.com/list.aspx?type=1&page=4")]
        [InlineData("http://s.com/list.aspx?PageNo=3", "pageno", "http://s.com/list.aspx?PageNo=4")]
        [InlineData("http://s.com/list.aspx?type=1", "page", "http://s.com/list.aspx?type=1&page=2")]
        [InlineData("http://s.com/list.aspx", "page", "http://s.com/list.aspx?page=2")]
        public void Next_list_page_steps_the_page_parameter(string url, string param, string expected)
        {
            // With step 1, page=3 becomes page=4. The parameter name matches without regard to
            // case, and the URL keeps its own spelling PageNo. When the parameter is absent,
            // page=2 is appended after & or ?, depending on whether a query already exists.
            Assert.Equal(expected, Listpagers.GetNextPageUrl(url, param, 1));
        }

        /// <summary>
        /// Ids a–f let each lookup case name the element it expects. The two 'last' divs share a
        /// title so first and last can be told apart. CssClass 'info' skipping 'info  list' to
        /// match 'Info' shows that comparison is over the whole value and ignores case.
        /// </summary>
        private const string Page = "<html><body>"
            + "<div id='main' class='box'><div class='info  list' id='a'>甲</div>"
            + "<div class='Info' id='b' data-role='price'>乙</div>"
            + "<div class='info-more' id='c'><a href='/p/2.html' id='d'>下一页 &gt;</a></div>"
            + "<div class='last' id='e' title='esfy'>丙</div><div class='last' id='f' title='esfy'>丁</div></div>"
            + "</body></html>";

        [Theory]
        [InlineData(TryGetHEByTagEnum.ById, "div", "c", "c")]
        [InlineData(TryGetHEByTagEnum.ByClass, "div", "info list", "a")]        // whitespace in class folded
        [InlineData(TryGetHEByTagEnum.CssClass, "div", "info", "b")]            // class equal, not contained
        [InlineData(TryGetHEByTagEnum.ClassContains, "div", "info-m", "c")]
        [InlineData(TryGetHEByTagEnum.Attr, "div", "price", "b")]               // any attribute's value
        [InlineData(TryGetHEByTagEnum.有属性或属性值, "div", "data-role", "b")] // or an attribute of that name
        [InlineData(TryGetHEByTagEnum.属性值中包含, "div", "pric", "b")]
        [InlineData(TryGetHEByTagEnum.InnerText, "a", "下一页", "d")]
        [InlineData(TryGetHEByTagEnum.TryGetFirst, "div", "esfy", "e")]
        [InlineData(TryGetHEByTagEnum.TryGetLast, "div", "esfy", "f")]
        [InlineData(TryGetHEByTagEnum.Id, "span", "c", null)]                  // the tag must match too
        public void Element_lookup_by_kind(TryGetHEByTagEnum kind, string tag, string value, string expectedId)
        {
            HtmlDocument doc = HtmlDocument.Create(Page);
            HtmlElement found;
            // Each kind runs twice: on the document with an out result, and on the main div with a
            // ref result. The second run checks only whether a match was found.
            Assert.Equal(expectedId != null, OpenlabHtmlHelper.TryGetHtmlElement(doc, kind, tag, value, out found));
            Assert.Equal(expectedId, found == null ? null : found.Id);
            HtmlElement inMain = null;
            Assert.Equal(expectedId != null, doc.GetElementById("main").TryGetHtmlElement(kind, tag, value, ref inMain));
        }

        [Fact]
        public void Element_text_and_html_are_what_a_browser_gives()
        {
            HtmlDocument doc = HtmlDocument.Create("<body><div id='x'> 总价：<b>120</b>&nbsp;万<br>三室  两厅<script>var a=1;</script>"
                + "<table><tr><td>楼层</td> <td> 5/18</td></tr></table><p>a &amp; b</p></div></body>");
            HtmlElement div = doc.GetElementById("x");
            // The expected text shows &nbsp; kept as U+00A0 and <br> and block ends turned into
            // CRLF. It also shows the double space folded, the script dropped, table cells joined
            // by a tab, &amp; decoded and the leading space trimmed.
            Assert.Equal("总价：120\u00A0万\r\n三室 两厅\r\n楼层\t5/18\r\na & b", div.Text);
            // HTML keeps the original markup, single quotes included.
            Assert.StartsWith("<div id='x'> 总价：<b>120</b>", div.HTML);
            Assert.Equal("a & b", FFHelper.ClearHTML(div.GetElementsByTagName("p")[0].HTML));
        }

        [Fact]
        public void Json_replies_decode_to_tables_and_lists()
        {
            var reply = JSON.JsonDecode("{\"status\":1, \"msg\":\"\\u4e0a\\u4f20\\u6210\\u529f\", \"ok\":true, \"list\":[{\"name\":\"a.jpg\"}, null, 2.5]}") as Hashtable;
            Assert.NotNull(reply);
            Assert.Equal(1.0, reply["status"]);
            Assert.Equal("上传成功", reply["msg"]);
            Assert.Equal(true, reply["ok"]);
            var list = (ArrayList)reply["list"];
            Assert.Equal("a.jpg", ((Hashtable)list[0])["name"]);
            Assert.Null(list[1]);
            Assert.Equal(2.5, list[2]);
            // A callback-wrapped reply is not bare JSON, so the decode returns null instead of
            // throwing.
            Assert.Null(JSON.JsonDecode("callback({\"a\":1})"));
        }
    }
}
