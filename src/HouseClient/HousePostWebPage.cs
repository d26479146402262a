/*
 * Parses an HTML form into an ordered list of submittable fields that posting code can edit before
 * submitting. Fields are read once when the object is built. After that, every setter changes the
 * list: plain values are set by name or element, options are chosen by option text or value, and
 * radio and checkbox groups are chosen by nearby label text. For radios and checkboxes, Checked
 * decides whether they are sent. Group works out which boxes belong together. It uses the same
 * name where that exists and otherwise boxes sharing a row.
 */
using System;
using System.Collections.Generic;
using Openlab.Utils.Html;

namespace HouseClient
{
    /// <summary>
    /// 要提交的网页表单：Form 为表单元素，Fields 为其中有 name 的输入框、下拉框、文本域，按页面顺序，
    /// 取浏览器提交时的值（TextField.Create）；单选、复选框未选中（Checked 为 false）时不提交。
    /// 发布类改写字段后交给 HousePostData 提交。
    /// </summary>
    public class HousePostWebPage
    {
        /// <summary>
        /// The single shared state. Parsed fields keep the order they are read in, and fields added
        /// later are appended at the end.
        /// </summary>
        private readonly List<TextField> _fields = new List<TextField>();

        public HousePostWebPage()
        {
        }

        public HousePostWebPage(HtmlElement form)
        {
            Form = form;
            if (form == null) return;
            foreach (HtmlElement e in form.GetElementsByTagName("*"))
            {
                // Elements without a name attribute are skipped because a browser does not submit
                // them.
                if ((e.Name == "input" || e.Name == "select" || e.Name == "textarea") && !string.IsNullOrEmpty(e.GetAttributeString("name", null)))
                {
                    TextField field = TextField.Create(e);
                    // Button and reset inputs are dropped, since a browser submits a button only
                    // when it is the one clicked.
                    if (field.FieldType != TextFieldType.Button && field.FieldType != TextFieldType.Reset) _fields.Add(field);
                }
            }
        }

        /// <summary>表单元素（Create 时网页中没有该标签则为 null）。</summary>
        public HtmlElement Form { get; private set; }

        public List<TextField> Fields
        {
            get { return _fields; }
        }

        /// <summary>取网页中的第一个表单。</summary>
        public static HousePostWebPage Create(string html)
        {
            return Create(html, "form");
        }

        /// <summary>取网页中第一个 tag 元素，读出其中的字段。</summary>
        public static HousePostWebPage Create(string html, string tag)
        {
            List<HtmlElement> list = HtmlDocument.Create(html ?? string.Empty).GetElementsByTagName(tag);
            // When the tag is absent, Form is null and Fields is empty. SetValue still works by
            // appending new fields.
            return new HousePostWebPage(list.Count > 0 ? list[0] : null);
        }

        /// <summary>网页中第 index 个（从 0 起）表单的 HTML，没有时为 null。</summary>
        public static string GetFormHtmlByIndex(string html, int index)
        {
            if (string.IsNullOrEmpty(html)) return null;
            List<HtmlElement> forms = HtmlDocument.Create(html).GetElementsByTagName("form");
            // A negative or too-large index gives null instead of throwing.
            return index >= 0 && index < forms.Count ? forms[index].HTML : null;
        }

        #region 字段

        public TextField GetFieldByName(string name)
        {
            // Only the first field with the name is returned. Groups that share a name, such as
            // radios, need GetFieldsByName.
            return _fields.Find(f => f.FieldName == name);
        }

        public List<TextField> GetFieldsByName(string name)
        {
            return _fields.FindAll(f => f.FieldName == name);
        }

        public TextField GetFieldById(string id)
        {
            return _fields.Find(f => f.Ele != null && f.Ele.Id == id);
        }

        public TextField GetFieldByHtmlElement(HtmlElement e)
        {
            return _fields.Find(f => f.Ele == e);
        }

        public void AddField(TextField field)
        {
            _fields.Add(field);
        }

        /// <summary>去掉该名字的所有字段。</summary>
        public void Remove(string name)
        {
            _fields.RemoveAll(f => f.FieldName == name);
        }

        /// <summary>设置该名字的（第一个）字段并使其提交，没有就加上。</summary>
        public void SetValue(string name, string value)
        {
            TextField field = GetFieldByName(name);
            if (field == null)
            {
                // An unknown name becomes a new field appended at the end of the list.
                AddField(new TextField(name, value));
            }
            else
            {
                field.FieldValue = value;
                // Checked is forced on, so if the first field of this name is a radio or checkbox
                // it becomes submitted.
                field.Checked = true;
            }
        }

        /// <summary>设置元素对应的字段，页面中没有时按元素建一个加上。</summary>
        public void SetFieldValue(HtmlElement e, string value)
        {
            TextField field = GetFieldByHtmlElement(e);
            if (field == null)
            {
                field = TextField.Create(e);
                AddField(field);
            }
            // Unlike SetValue, this leaves Checked untouched.
            field.FieldValue = value;
        }

        #endregion

        #region 下拉框、单选、复选

        /// <summary>选中文字为 text 的选项；没有时选第 index 个（-1 不选）。</summary>
        public void SetSelectByText(HtmlElement select, string text, int index = -1)
        {
            // Both sides are passed through Clean, so option text "出 售" matches "出售".
            SelectOption(select, o => Clean(o.Text) == Clean(text), index);
        }

        /// <summary>选中值为 value 的选项；没有时选第 index 个（-1 不选）。</summary>
        public void SetSelectByValue(HtmlElement select, string value, int index = -1)
        {
            SelectOption(select, o => OptionValue(o) == value, index);
        }

        /// <summary>选中紧跟的文字为 text 的单选框（e 为组中任一个）；没有时选第 index 个（-1 不选）。</summary>
        public void SelectRadioByNextText(HtmlElement e, string text, int index = -1)
        {
            SelectRadio(e, r => Clean(NextText(r)) == Clean(text), index);
        }

        public void SelectedRadioByValue(HtmlElement e, string value, int index = -1)
        {
            // A radio with no value attribute counts as "on", which is the value a browser submits
            // in that case.
            SelectRadio(e, r => r.GetAttributeString("value", "on") == value, index);
        }

        /// <summary>按父元素的文字选单选框，如 &lt;label&gt;&lt;input&gt;出售&lt;/label&gt;。</summary>
        public void SelectedRadioByParentText(HtmlElement e, string text, int index = -1)
        {
            SelectRadio(e, r => r.Parent != null && Clean(r.Parent.Text) == Clean(text), index);
        }

        /// <summary>按父元素之后的文字选单选框，如 &lt;span&gt;&lt;input&gt;&lt;/span&gt;出售。</summary>
        public void SelectedRadioByParentNextText(HtmlElement e, string text, int index)
        {
            SelectRadio(e, r => r.Parent != null && Clean(NextText(r.Parent)) == Clean(text), index);
        }

        /// <summary>勾上紧跟的文字在 texts 中的复选框（contains：文字包含其一即可），已勾的不动。</summary>
        public void SelectedCheckboxByNextText(HtmlElement e, List<string> texts, bool contains = false)
        {
            CheckBoxes(e, texts, contains, NextText);
        }

        public void SelectedCheckboxByNextText(HtmlElement e, string text)
        {
            CheckBoxes(e, new List<string> { text }, false, NextText);
        }

        public void SelectedCheckboxByParentText(HtmlElement e, List<string> texts, bool contains = false)
        {
            CheckBoxes(e, texts, contains, b => b.Parent == null ? null : b.Parent.Text);
        }

        public void SelectedCheckboxByValues(HtmlElement e, List<string> values, bool contains = false)
        {
            CheckBoxes(e, values, contains, b => b.GetAttributeString("value", "on"));
        }

        private void SelectOption(HtmlElement select, Predicate<HtmlElement> match, int index)
        {
            List<HtmlElement> options = select.GetElementsByTagName("option");
            // The predicate is tried first. The index is only a fallback, and -1 or an
            // out-of-range index selects nothing and leaves the field as it was.
            HtmlElement option = options.Find(match) ?? (index >= 0 && index < options.Count ? options[index] : null);
            // The submitted value is the option's value attribute, or its text when the attribute
            // is missing, as a browser does.
            if (option != null) SetFieldValue(select, OptionValue(option));
        }

        private void SelectRadio(HtmlElement e, Predicate<HtmlElement> match, int index)
        {
            List<HtmlElement> group = Group(e);
            HtmlElement radio = group.Find(match) ?? (index >= 0 && index < group.Count ? group[index] : null);
            if (radio == null) return;
            foreach (TextField field in _fields)
            {
                // Only fields belonging to the group change: the chosen radio is checked and every
                // other one is unchecked. A radio with no entry in the field list cannot be
                // checked.
                if (group.Contains(field.Ele)) field.Checked = field.Ele == radio;
            }
        }

        private void CheckBoxes(HtmlElement e, List<string> texts, bool contains, Func<HtmlElement, string> label)
        {
            // A null list changes nothing. Boxes that do not match are never unchecked, so earlier
            // choices stay.
            if (texts == null) return;
            foreach (HtmlElement box in Group(e))
            {
                string text = Clean(label(box));
                // Blank targets never match. In contains mode, a label "独立卫生间" matches the target
                // "卫生间".
                bool hit = texts.Exists(t => !string.IsNullOrEmpty(Clean(t)) && (contains ? text.Contains(Clean(t)) : text == Clean(t)));
                TextField field = GetFieldByHtmlElement(box);
                // Boxes without a field (no name attribute) are skipped.
                if (hit && field != null) field.Checked = true;
            }
        }

        /// <summary>
        /// e 所在的一组单选或复选框：同类型同 name 的框；name 独有时，取 e 与其后同类型的框，
        /// 范围为含有多个这类框的最近的祖先元素（表格的一行、一个列表项）。
        /// </summary>
        private List<HtmlElement> Group(HtmlElement e)
        {
            string type = InputType(e), name = e.GetAttributeString("name", null);
            // The search root is the form. Without one, the loop below climbs from e to its
            // topmost ancestor.
            HtmlElement root = Form ?? e;
            while (root.Parent != null && Form == null) root = root.Parent;
            // Boxes with the same type and the same name attribute make up the group. Two boxes
            // with no name also count as sharing a name.
            List<HtmlElement> group = root.GetElementsByTagName("input").FindAll(i => InputType(i) == type && i.GetAttributeString("name", null) == name);
            if (group.Count > 1) return group;
            for (HtmlElement row = e.Parent; row != null; row = row.Parent)
            {
                List<HtmlElement> boxes = row.GetElementsByTagName("input").FindAll(i => InputType(i) == type);
                // Fallback: the nearest ancestor holding more than one box of this type, taken
                // from e onward. For example, a row with boxes A, B and C, and e = B, gives the
                // group B and C.
                if (boxes.Count > 1) return boxes.GetRange(boxes.IndexOf(e), boxes.Count - boxes.IndexOf(e));
            }
            // No ancestor has a second box, so the group holds only e.
            return group;
        }

        #endregion

        private static string InputType(HtmlElement e)
        {
            // A missing type counts as "text", matching HTML's default. Lowercasing makes "Radio"
            // equal "radio".
            return e.GetAttributeString("type", "text").ToLowerInvariant();
        }

        private static string OptionValue(HtmlElement option)
        {
            return option.GetAttributeString("value", null) ?? option.Text;
        }

        /// <summary>框后面紧跟的文字（跳过空白），如 &lt;input&gt;出售 或 &lt;input&gt;&lt;label&gt;出售&lt;/label&gt;。</summary>
        private static string NextText(HtmlElement e)
        {
            for (HtmlNode n = e.Next; n != null; n = n.Next)
            {
                // Stops at the next input, so a box never takes the label of the box after it.
                if (n is HtmlElement && ((HtmlElement)n).Name == "input") break;
                string text = n is HtmlElement ? ((HtmlElement)n).Text : n.NodeText;
                if (Clean(text).Length > 0) return text;
            }
            return string.Empty;
        }

        private static string Clean(string s)
        {
            // Removes ASCII spaces, no-break spaces and full-width spaces anywhere in the string,
            // then trims any other outer whitespace.
            return (s ?? string.Empty).Replace(" ", "").Replace("\u00A0", "").Replace("\u3000", "").Trim();
        }
    }
}
