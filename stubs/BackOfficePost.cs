// Stands in for: the posters (HousePostBase classes) of the back offices that 004's import and 001's advance
// refresh log in to — solvinor, privilin, sinaleju, 58vip, 58agent, ganjivip, ganjiagent, focusagent and
// qfang. Their classes are absent from this source (010 CreateManager keeps their case lines under
// ABSENT_SITES); CreateManager.Create gives this class for these keys instead.
// It only logs in, by the site's entry in Zalvavan/LoginConfig.xml (AutoLoginConfig): it opens the entry's
// url, fills the entry's form (user-name and password fields; the code field from the user when the entry
// names a captcha image that the page shows), submits the form to its action with its other inputs, and
// keeps the cookies in PostHelper for the import's and the refresh's list readers. An answer that still
// holds the login form is a refusal, with the text that the form shows now and did not show before.
// Posting, refreshing and deleting end with a failure: the site's poster is not in this source.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using HouseClient;
using Openlab.Utils.Html;

namespace Stubs
{
    public class BackOfficePost : HousePostBase
    {
        private readonly string _key;
        private AutoLoginConfig _config;
        private HousePostWebPage _page;
        private string _loginUrl;
        private string _imageUrl;

        public BackOfficePost(string key)
        {
            _key = key;
        }

        protected override void LoginProc()
        {
            AutoLoginConfigManager.Instance.Initial();
            _config = AutoLoginConfigManager.Instance.GetLoginConfig(_key);
            if (_config == null)
            {
                LoginCallback(false, "LoginConfig.xml 中没有该网站（" + _key + "）的登录配置");
                return;
            }
            string html = PostHelper.DownloadString(_config.Url);
            _loginUrl = PostHelper.Url;
            _page = new HousePostWebPage(FindForm(html));
            if (_page.Form == null)
            {
                LoginCallback(false, "登录页没有登录表单：" + _config.Url);
                return;
            }
            _page.SetValue(_config.Name, CurrentSiteUser.UserName);
            _page.SetValue(_config.Password, CurrentSiteUser.Password);
            HtmlElement image = string.IsNullOrEmpty(_config.ImgId) ? null : HtmlDocument.Create(html).GetElementById(_config.ImgId);
            if (image != null)
            {
                _imageUrl = GetContextUrl(_loginUrl, image.GetAttributeString("src", string.Empty));
                // The code comes back through InputImageCodeCallback; the form is sent off the caller's thread.
                AutoYzmEx("请输入登录验证码", code => PostThreadManager.Instace.GetUseThread(() => Submit(code), CurrentSiteUser));
                return;
            }
            Submit(null);
        }

        private void Submit(string code)
        {
            if (code != null)
            {
                _page.SetValue(_config.ImageCode, code);
            }
            string body = null;
            PostHelper.PostForm(GetContextUrl(_loginUrl, _page.Form.GetAttributeString("action", string.Empty)), _loginUrl, _page, null, ref body);
            if (InputImageCodeCallbackHandler != null)
            {
                InputImageCodeCallbackHandler(true, string.Empty);
                InputImageCodeCallbackHandler = null;
            }
            HtmlElement form = FindForm(body);
            if (string.IsNullOrEmpty(body) || form != null)
            {
                LoginCallback(false, form == null ? "网站没有回应" : NewText(_page.Form, form));
                return;
            }
            LoginCallback(true, string.Empty);
        }

        /// <summary>The entry's form: by its index, or by its id or name.</summary>
        private HtmlElement FindForm(string html)
        {
            List<HtmlElement> forms = HtmlDocument.Create(html).GetElementsByTagName("form");
            if (_config.FromType == AutoLoginFormType.Index)
            {
                int index = int.Parse(_config.Form);
                return index < forms.Count ? forms[index] : null;
            }
            return forms.Find(f => f.Id == _config.Form || f.GetAttributeString("name", null) == _config.Form);
        }

        /// <summary>The lines of the answer's form that the first form did not have (its message).</summary>
        private static string NewText(HtmlElement before, HtmlElement after)
        {
            List<string> old = before.Text.Split('\n').Select(l => l.Trim()).ToList();
            return string.Join(" ", after.Text.Split('\n').Select(l => l.Trim()).Where(l => !old.Contains(l))).Trim();
        }

        public override Image ReGetImageCode()
        {
            return PostHelper.GetImage(_imageUrl, _loginUrl);
        }

        protected override void PostHouseData()
        {
            PostNext(NotInSource());
        }

        protected override void RefreshHouseData()
        {
            PostNext(NotInSource());
        }

        protected override void DeleteHouseData()
        {
            PostNext(NotInSource());
        }

        private string NotInSource()
        {
            return "该网站（" + _key + "）的发布程序不在本源码中，不能发布、刷新或删除";
        }
    }
}
