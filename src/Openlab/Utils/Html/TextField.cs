/*
 * Turns a form control element into a name/value pair the way a browser would submit it, and also
 * lets fields be made by hand. Create reads the element's name, then takes the value by element
 * kind: the chosen option of a select, the decoded inner HTML of a textarea, or an input's value
 * attribute with its type parsed by ParseType. Checkbox and radio fields record whether they are
 * checked; every other field keeps the constructor's Checked = true.
 */
using System;
using Hap = HtmlAgilityPack;

namespace Openlab.Utils.Html
{
    /// <summary>
    /// 表单字段的种类；Code 的值按原样提交（不做 URL 编码），用于直接提交一段 JSON 等。
    /// </summary>
    public enum TextFieldType
    {
        Text,
        Hidden,
        Password,
        Checkbox,
        Radio,
        Select,
        TextArea,
        File,
        Submit,
        Button,
        Image,
        Reset,
        Code,
    }

    /// <summary>
    /// 表单的一个字段：名称、值，以及它来自的元素。
    /// </summary>
    public class TextField
    {
        public TextField(string name, string value)
            : this(name, value, TextFieldType.Text)
        {
        }

        public TextField(string name, string value, TextFieldType type)
        {
            FieldName = name;
            FieldValue = value;
            FieldType = type;
            // Hand-made fields count as checked so they are submitted; Create changes this only
            // for checkbox and radio fields.
            Checked = true;
        }

        /// <summary>字段名（name 属性）。</summary>
        public string FieldName { get; set; }

        /// <summary>字段值。</summary>
        public string FieldValue { get; set; }

        /// <summary>字段种类。</summary>
        public TextFieldType FieldType { get; set; }

        /// <summary>字段来自的元素；手工加的字段为 null。</summary>
        public HtmlElement Ele { get; set; }

        /// <summary>是否选中：checkbox、radio 未选中时不提交；其他字段总为 true。</summary>
        public bool Checked { get; set; }

        /// <summary>由 input、select、textarea 元素建一个字段，取其当前的值，如浏览器提交时那样。</summary>
        public static TextField Create(HtmlElement ele)
        {
            string name = ele.GetAttributeString("name", string.Empty);
            TextField field;
            switch (ele.Name)
            {
                case "select":
                    field = new TextField(name, SelectedValue(ele), TextFieldType.Select);
                    break;
                case "textarea":
                    field = new TextField(name, Hap.HtmlEntity.DeEntitize(ele.Node.InnerHtml), TextFieldType.TextArea);
                    break;
                default:
                    TextFieldType type = ParseType(ele.GetAttributeString("type", "text"));
                    bool check = type == TextFieldType.Checkbox || type == TextFieldType.Radio;
                    // A checkbox or radio without a value attribute submits "on", as browsers do;
                    // other inputs default to an empty string.
                    field = new TextField(name, ele.GetAttributeString("value", check ? "on" : string.Empty), type);
                    if (check)
                    {
                        field.Checked = ele.GetAttributeString("checked") != null;
                    }
                    break;
            }
            field.Ele = ele;
            return field;
        }

        private static TextFieldType ParseType(string type)
        {
            TextFieldType result;
            // Matching ignores case and surrounding spaces, so " CheckBox" gives Checkbox; unknown
            // types and the kinds that no input type names (Select, TextArea, Code) fall back to
            // Text.
            if (!Enum.TryParse(type.Trim(), true, out result) || result == TextFieldType.Select
                || result == TextFieldType.TextArea || result == TextFieldType.Code)
            {
                result = TextFieldType.Text;
            }
            return result;
        }

        private static string SelectedValue(HtmlElement select)
        {
            HtmlElement chosen = null;
            foreach (HtmlElement option in select.GetElementsByTagName("option"))
            {
                // The first option is kept as the default, then each later option with a selected
                // attribute replaces it, so the last selected option wins: options A, B selected,
                // C selected give C; with none selected, A.
                if (chosen == null || option.GetAttributeString("selected") != null)
                {
                    chosen = option;
                }
            }
            if (chosen == null)
            {
                return string.Empty;
            }
            // An option without a value attribute submits its text.
            return chosen.GetAttributeString("value") ?? chosen.Text;
        }
    }
}
