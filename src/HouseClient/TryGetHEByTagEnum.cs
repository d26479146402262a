namespace HouseClient
{
    /// <summary>
    /// OpenlabHtmlHelper.TryGetHtmlElement 的查找方式：按标签名取元素后，用 value 比对什么。
    /// 各文件的写法不一，同一种查找的各个名字取同一个值。
    /// </summary>
    public enum TryGetHEByTagEnum
    {
        /// <summary>id 等于 value。</summary>
        Id = 0,
        ID = Id, ById = Id, byId = Id, FindByID = Id, AttrId = Id, TAG_ID = Id, tagname_idvalue = Id,

        /// <summary>class 等于 value（不分大小写，空白按一个空格比）。</summary>
        Class = 1,
        ClASS = Class, CssClass = Class, CSSClass = Class, ByClass = Class, ByCssClass = Class, byClassName = Class,
        WithClassName = Class, WithCss = Class, byCss = Class, Q_Class = Class, Q_ClassIntoAntherTag = Class,
        Tag_Class = Class, TagClass = Class, TagNameWithCssClass = Class, tagname_classvalue = Class, AttrClass = Class,
        AttrCssClass = Class, AllClass = Class, CheckClass = Class, HasClass = Class, FindByCssClass = Class,
        CssClassEquals_i = Class, ClassMindPerfect = Class, ByClassAndTag = Class,

        /// <summary>class 中含有 value。</summary>
        ClassContains = 2,
        ContainsClass = ClassContains, CssClassContain = ClassContains, CSSClassContains = ClassContains,
        ByCssClassContains = ClassContains, TAG_CSS_CONTAIN = ClassContains, IndexOf = ClassContains,

        /// <summary>有名为 value 的属性，或某个属性的值等于 value（id、class、name 等）。</summary>
        Attribute = 3,
        Attr = Attribute, AttributeValue = Attribute, ByAttribute1 = Attribute, 有属性或属性值 = Attribute,
        HasAttributeOrClass = Attribute, CheckAll = Attribute, ByClassID = Attribute, Equals = Attribute,
        TagName = Attribute, ByTag = Attribute, ByTagNum = Attribute, TopElement = Attribute, TopTag = Attribute,
        TryGetFirst = Attribute, Loop = Attribute, End = Attribute, tagname_namevalue = Attribute,
        TagNameWithCssStyle = Attribute,

        /// <summary>某个属性的值中含有 value。</summary>
        属性值中包含 = 4,
        Tag_Name_Class_idLike = 属性值中包含, ContainsId = 属性值中包含, CssIdContain = 属性值中包含,

        /// <summary>元素的文本中含有 value。</summary>
        InnerText = 5,

        /// <summary>同 Attribute，但取最后一个相符的元素。</summary>
        TryGetLast = 6,
    }
}
