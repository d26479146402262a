/*
 * Attribute that keeps one description string for a site class, set once through its constructor.
 */
using System;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>站点类的中文说明（站点名）。</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ClassDescriptionAttribute : Attribute
    {
        public ClassDescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }
}
