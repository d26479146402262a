using System.Windows.Forms;

namespace Gipmis.Client.Controls
{
    /// <summary>
    /// 主窗体用的分隔容器。
    /// </summary>
    public class XSplitContainer : SplitContainer
    {
    }
}
