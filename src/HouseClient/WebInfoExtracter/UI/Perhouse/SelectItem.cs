/*
 * Defines the fitment level enumeration (0 to 5), the System or Custom origin of a selectable
 * option, and SelectItem, a plain record with index, name, origin, a Tag and start and end values
 * that default to -1.
 */
using System;

namespace HouseClient.WebInfoExtracter.UI.Perhouse
{
    public enum FitmentTypeEnum
    {
        Unknow = 0,
        Roughcast = 1,
        /// <summary>
        /// 普通装修
        /// </summary>
        Simple=2,
        /// <summary>
        /// 中档装修
        /// </summary>
        Medium=3,
        /// <summary>
        /// 精装修
        /// </summary>
        Hardcover=4,
        /// <summary>
        /// 豪华装修
        /// </summary>
        Luxury=5
    }
    
    public enum SelectItemTypeEnum
    {
        System = 0,
        Custom = 1
    }

    public class SelectItem
    {
        public int Index;
        public string Name;

        public int StartValue = -1;

        public int EndValue = -1;

        public SelectItemTypeEnum Type = SelectItemTypeEnum.System;
        /// <summary>
        /// 记录Id
        /// </summary>
        public object Tag;
    }
}
