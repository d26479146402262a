namespace HouseClient
{
    /// <summary>
    /// 菜单、工具栏的一项：命令键和显示的文字（MainForm.MenuClicked 按 Key 分派）
    /// </summary>
    public class HouseMenuItem
    {
        public string Key { get; set; }

        public string Text { get; set; }
    }
}
