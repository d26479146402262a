/*
 * Turns one XML login definition into an AutoLoginConfig object. The constructor reads the
 * element's attributes (key, form, field names, submit mode, city flags, exit URL). It wraps each
 * step child element in an AutoLoginConfigStep and takes the text of the url child. Values are
 * read back through getter-only properties, except _exitUrl and _selectCity, which are public
 * fields. StepList gives the steps out as a queue.
 */
using System;
using System.Collections.Generic;
using Gipmis.Client.Utils;
using System.Xml;

namespace HouseClient
{
    public class AutoLoginConfig
    {
        private string _key = null;
        private string _form = null;
        private AutoLoginFormType _fromType;
        private string _name = null;
        private string _imageCode = null;
        private string _imgId = null;
        private string _submit = null;
        
        private bool _isHaveCity = false;
        private bool _isSelectFrom = false;
        private string _doFunction = null;
        private string _password = null;
        public string _exitUrl;
        public string _selectCity;
        private string _url;
        private AutoLoginSubmitType _submitType;

        public string Key { get { return _key; } }
        public string Form { get { return _form; } }
        public AutoLoginFormType FromType { get { return _fromType; } }
        public string Name { get { return _name; } }
        public string ImageCode { get { return _imageCode; } }
        public string ImgId { get { return _imgId; } }
        public string Submit { get { return _submit; } }
        public bool IsHaveCity { get { return _isHaveCity; } }
        public bool IsSelectFrom { get { return _isSelectFrom; } }
        public string DoFunction { get { return _doFunction; } }
        public string Password { get { return _password; } }
        public string ExitUrl { get { return _exitUrl; } }
        public string SelectCity { get { return _selectCity; } }
        public string Url { get { return _url; } }
        public AutoLoginSubmitType SubmitType { get { return _submitType; } }

        private List<AutoLoginConfigStep> _stepList = null;

        public Action<AutoLoginConfig> ExpendProcess = null;
        private Dictionary<string, string> _dictLoginUrl = null;

        /// <summary>
        /// The node must be an XmlElement with a url child that holds text, otherwise a
        /// NullReferenceException follows. GetAttribute returns an empty string for an absent
        /// attribute, so the string properties come out as "" rather than null.
        /// </summary>
        public AutoLoginConfig(XmlNode node)
        {
            _dictLoginUrl = new Dictionary<string, string>();
            XmlElement item = node as XmlElement;
            _key = item.GetAttribute("key");
            _name = item.GetAttribute("name");
            _password = item.GetAttribute("password");

            _form = item.GetAttribute("form");
            // Only the exact value "index" is recognised; any other formType, or none, leaves
            // _fromType at the enum's default value.
            if (item.GetAttribute("formType") == "index")
            {
                _fromType =AutoLoginFormType.Index;
            }
            // The four submit words are compared case-sensitively; for example "Button" matches
            // none of them and leaves _submitType at its default value.
            if (item.GetAttribute("submitType") == "text")
            {
                _submitType = AutoLoginSubmitType.Text;
            }
            else if (item.GetAttribute("submitType") == "button")
            {
                _submitType = AutoLoginSubmitType.Button;
            }
            else if (item.GetAttribute("submitType") == "function")
            {
                _submitType = AutoLoginSubmitType.Function;
            }
            else if (item.GetAttribute("submitType") == "image")
            {
                _submitType = AutoLoginSubmitType.Image;
            }
            // Only the string "1" turns this flag on; values such as "true" or "yes" leave it
            // false.
            if (item.GetAttribute("isHaveCity") == "1")
            {
                _isHaveCity = true;
            }
            if (item.GetAttribute("isSelectFrom") == "1")
            {
                _isSelectFrom = true;
            }

            _submit = item.GetAttribute("submit");

            _imageCode = item.GetAttribute("imageCode");

            _imgId = item.GetAttribute("imgId");

            _doFunction = item.GetAttribute("doFunction");
            _exitUrl = item.GetAttribute("exitUrl");
            _selectCity = item.GetAttribute("selectCity");

            // The list is created only when the first step element appears, so a definition
            // without step children keeps _stepList null.
            foreach (XmlNode stepNode in node.SelectNodes("step"))
            {
                if (_stepList == null)
                {
                    _stepList = new List<AutoLoginConfigStep>(2);
                }
                _stepList.Add(new AutoLoginConfigStep(stepNode));
            }

            _url = node.SelectSingleNode("url").FirstChild.Value;
        }

        public Queue<AutoLoginConfigStep> StepList
        {
            get
            {
                // Returns null, not an empty queue, when no steps were read, so callers must check
                // for null. Otherwise a new queue is built from the list by ListToQueue on every
                // read.
                if (_stepList != null)
                {
                    return HouseHelper.Instance.ListToQueue<AutoLoginConfigStep>(_stepList);
                }
                return null;
            }
        }

    }


    public class AutoLoginConfigStep
    {
        public string Tag;
        public string Text;
        public string Attr;
        public string Like;


        /// <summary>
        /// The text, tag, attr and like attributes are all required. If one is missing, the indexer
        /// returns null and reading Value throws.
        /// </summary>
        public AutoLoginConfigStep(XmlNode ele)
        {
            Text = ele.Attributes["text"].Value;
            Tag = ele.Attributes["tag"].Value;
            Attr = ele.Attributes["attr"].Value;
            Like = ele.Attributes["like"].Value;
        }


    }

}
