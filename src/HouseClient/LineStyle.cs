/*
 * Enumerates two orientations, numbered from one, so default zero matches neither.
 */
using System.Windows.Forms;

namespace HouseClient
{
    public enum LineStyle
    {
        Horizontal = 1,
        Vertical = 2
    }
}
