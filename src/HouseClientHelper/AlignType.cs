/*
 * Lists seven alignments: four corners plus horizontal, vertical and full centering.
 */
namespace HouseClientHelper
{
    public enum AlignType
    {
        Left_Top,
        Right_Top,
        Left_Bottom,
        Right_Bottom,
        Horizontal_Center,
        Vertical_Center,
        Center
    }
}
