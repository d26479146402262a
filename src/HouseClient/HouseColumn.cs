/*
 * Describes one column of the house list grid: display name, field name, FillWeight share, cell
 * type and sort flag. New columns default to visible, read-only, resizable string columns, and
 * ToString shows the display name in pickers.
 */
namespace HouseClient
{
    /// <summary>
    /// 房源列表的一列：显示名、列名（ReSetGridRowValue 按列名填值）、宽度比例、类型，以及是否显示。
    /// </summary>
    public class HouseColumn
    {
        /// <summary>列头显示的名称（选择列窗体按此区分各列）</summary>
        public string Name;

        /// <summary>列名</summary>
        public string EnName;

        /// <summary>宽度比例（FillWeight，须大于 0）</summary>
        public float Width = 100;

        public bool Visible = true;

        public bool ReadOnly = true;

        public bool Resizable = true;

        /// <summary>能否按此列排序</summary>
        public bool EnabledOrder;

        public HouseColumnType ColumnType = HouseColumnType.String;

        public HouseColumn()
        {
        }

        /// <summary>
        /// Leaves Visible, ReadOnly and Resizable at their defaults; callers set them afterwards,
        /// as the column config does.
        /// </summary>
        public HouseColumn(string name, string enName, float width, HouseColumnType columnType, bool enabledOrder)
        {
            Name = name;
            EnName = enName;
            Width = width;
            ColumnType = columnType;
            EnabledOrder = enabledOrder;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
