/*
 * Tags a site class with one of three categories; the attribute only keeps the value passed to its
 * constructor.
 */
using System;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>站点类的分类。</summary>
    public enum ClassCategoryEnum
    {
        DefaultSite,
        SpecifyingSite,
        SolvinorSite
    }

    /// <summary>标明站点类属于哪一类（只作说明，程序不读）。</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ClassCategoryAttribute : Attribute
    {
        public ClassCategoryAttribute(ClassCategoryEnum category)
        {
            Category = category;
        }

        public ClassCategoryEnum Category { get; private set; }
    }
}
