/*
 * Declares a callback that receives a grid row and a house post.
 */
using System.Windows.Forms;

namespace HouseClient
{
    internal delegate void AddTabHandler(DataGridViewRow row, HousePostBase post);
}
