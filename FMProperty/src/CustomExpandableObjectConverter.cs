using System;
using System.Collections;
using System.ComponentModel;

namespace FMProperty
{
    /// <summary>
    /// Expands a list into one child per element ("[0]", "[1]", ...); other values expand as usual.
    /// </summary>
    public class CustomExpandableObjectConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            IEnumerable list = value as IEnumerable;
            if (list != null && !(value is string))
                return ListElementDescriptor.ForList(list);
            return base.GetProperties(context, value, attributes);
        }
    }
}
