using System.ComponentModel;
using System.Windows.Forms;

namespace Gipmis.Client.Controls.Strip
{
    /// <summary>
    /// 主菜单
    /// </summary>
    public class StyleMenuStrip : MenuStrip
    {
    }
}
