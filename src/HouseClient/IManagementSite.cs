using System.Windows.Forms;

namespace HouseClient
{
    /// <summary>
    /// 编辑或创建用户
    /// </summary>
    internal delegate void EditSiteUserHandler(bool isOk, string msg);
}
