/*
 * Declares corner positions: four for images, two left-side corners for strings.
 */
namespace HouseClient
{
    /// <summary>
    /// 位置
    /// </summary>
    public enum ImagePosition
    {
        TopLeft=0,
        BottomLeft=1,
        BottomRight =2,
        TopRigth=3
    }

    /// <summary>
    /// 位置
    /// </summary>
    public enum StringPosition
    {
        TopLeft = 0,
        BottomLeft = 1
    }
}
