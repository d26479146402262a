/*
 * Declares a handler receiving a sender and a tree-list Node.
 */
using Gipmis.Client.Controls.TreeList;
using System.Windows.Forms;
namespace HouseClientHelper
{
    public delegate void NodeEventHandler(object sender, Node node);

}
