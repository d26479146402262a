using System.ComponentModel;
using System.Windows.Forms;

namespace Gipmis.Client.Controls.Strip
{
    /// <summary>
    /// 右键菜单
    /// </summary>
    public class StyleContextMenu : ContextMenuStrip
    {
        public StyleContextMenu() { }

        public StyleContextMenu(IContainer container) : base(container) { }
    }
}
