using System;

namespace FMProperty
{
    /// <summary>
    /// The place of a property in the grid's order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(int order) { Order = order; }
        public int Order { get; private set; }
    }
}
