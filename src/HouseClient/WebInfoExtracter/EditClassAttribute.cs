/*
 * Records on a site class how or by whom it was written, as one of four enum values kept by the
 * attribute.
 */
using System;

namespace HouseClient.WebInfoExtracter
{
    /// <summary>编写站点类的方式或人。</summary>
    public enum EditClassEnum
    {
        WebWithWebForm,
        Ttsh2313erad,
        SolvinorSite,
        Preanhamu
    }

    /// <summary>标明站点类的编写来源（只作说明，程序不读）。</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EditClassAttribute : Attribute
    {
        public EditClassAttribute(EditClassEnum editClass)
        {
            EditClass = editClass;
        }

        public EditClassEnum EditClass { get; private set; }
    }
}
