using System.ComponentModel;

namespace Gipmis.Client.Controls.Strip
{
    /// <summary>
    /// 菜单、工具栏、状态栏共用的外观组件（设计器里放在窗体上）。
    /// </summary>
    public class AppearanceControl : Component
    {
        public AppearanceControl() { }

        public AppearanceControl(IContainer container)
        {
            container.Add(this);
        }
    }
}
