using System.ComponentModel;
using System.Windows.Forms;

namespace Gipmis.Client.Controls.Strip
{
    /// <summary>
    /// 工具栏
    /// </summary>
    public class StyleToolStrip : ToolStrip
    {
    }
}
