/*
 * Lists the template kinds. Each Render_…2 member is an alias with the same value as its plain
 * counterpart, so both names compare equal. ShortTemplate is a separate fifth value.
 */
namespace HouseClient.FormTemplate
{
    /// <summary>
    /// “帮我写”模板的种类。编辑窗体传 RentTitle…SellDesc，模板窗体按 Render_…2 判断，是同一组值。
    /// </summary>
    public enum TemplateType
    {
        /// <summary>出租标题</summary>
        RentTitle = 0,
        Render_RentTitle2 = RentTitle,

        /// <summary>出售标题</summary>
        SellTitle = 1,
        Render_SellTitle2 = SellTitle,

        /// <summary>出租描述</summary>
        RentDesc = 2,
        Render_RentContent2 = RentDesc,

        /// <summary>出售描述</summary>
        SellDesc = 3,
        Render_SellContent2 = SellDesc,

        /// <summary>短模板（描述）</summary>
        ShortTemplate = 4
    }
}
