namespace HouseClient.FormTemplate
{
    /// <summary>
    /// 模板类型（“帮我写”的标题/内容，模板管理的短模板）。Render_*2 是同一类型的另一种写法。
    /// </summary>
    public enum TemplateType
    {
        RentTitle,
        SellTitle,
        RentDesc,
        SellDesc,
        ShortTemplate,
        Render_RentTitle2 = RentTitle,
        Render_RentContent2 = RentDesc,
        Render_SellTitle2 = SellTitle,
        Render_SellContent2 = SellDesc
    }
}
