using System.ComponentModel;
using System.Windows.Forms;

namespace Gipmis.Client.Controls.Strip
{
    /// <summary>
    /// 状态栏
    /// </summary>
    public class StyleStatusStrip : StatusStrip
    {
    }
}
