namespace HouseClient.FormTemplate
{
    /// <summary>
    /// 选择项
    /// </summary>
    public delegate void SelectHandler(string s,TemplateType tt);
}
