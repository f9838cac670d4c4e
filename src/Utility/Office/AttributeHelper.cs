/*
 * Defines two attribute types that only carry metadata: PageStructAttribute holds a description, a
 * PageStruct value and an index, and RelatedAttribute holds a member name as a string. The
 * parameterless constructors let callers set the properties by name instead.
 */
using System;

namespace MELLETRA.Utility.Office
{
    public class PageStructAttribute : Attribute
    {
        public PageStructAttribute(string description, PageStruct Struct, int index)
        {
            this.Description = description;
            this.PageStruct = Struct;
            this.Index = index;
        }

        public PageStructAttribute()
        {


        }
        public int Index { get; set; }
        public string Description { get; set; }

        public PageStruct PageStruct { get; set; }
    }

    public class RelatedAttribute : Attribute
    {
        public RelatedAttribute()
        {

        }
        public RelatedAttribute(string relatedMember)
        {
            this.RelatedMember = relatedMember;
        }

        public string RelatedMember { get; set; }
    }
}
