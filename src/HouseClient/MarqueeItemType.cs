/*
 * Lists two item kinds; URL shares Url's value zero.
 */
using System.Windows.Forms;
using System.Resources;

namespace HouseClient
{
    public enum MarqueeItemType
    {
        Url = 0,
        DelegateHandler = 1,
        URL = Url
    }
}
