/*
 * Six print styles, numbered explicitly from 0 to 5.
 */
namespace HouseClientHelper
{
    public enum PrintStyle
    {
        Style1 = 0,
        Style2 = 1,
        Style3 = 2,
        Style4 = 3,
        Style5 = 4,
        Style6 = 5
    }
}
