// Stand-in for SQLiteNetExtensions: only the relationship attribute the models carry. Cascade reads
// are not built, since every caller reads without children.
using System;

namespace SQLiteNetExtensions.Attributes
{
    public enum CascadeOperation
    {
        CascadeRead
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : Attribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }
}
