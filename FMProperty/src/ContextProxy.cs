using System;
using System.ComponentModel;
using System.Globalization;

namespace FMProperty
{
    /// <summary>
    /// An ITypeDescriptorContext around one PropertyDescriptor, for converters that want to know
    /// which property they convert.
    /// </summary>
    public class ContextProxy : ITypeDescriptorContext
    {
        public ContextProxy(PropertyDescriptor descriptor) { PropertyDescriptor = descriptor; }

        public PropertyDescriptor PropertyDescriptor { get; private set; }
        public IContainer Container { get { return null; } }
        public object Instance { get { return null; } }
        public bool OnComponentChanging() { return true; }
        public void OnComponentChanged() { }
        public object GetService(Type serviceType) { return null; }

        /// <summary>Text of the value through the descriptor's converter, invariant culture.</summary>
        public static string ValueToString(object value, PropertyDescriptor descriptor)
        {
            return descriptor.Converter.ConvertToString(new ContextProxy(descriptor), CultureInfo.InvariantCulture, value);
        }

        /// <summary>Value of the text through the descriptor's converter, invariant culture.</summary>
        public static object ValueFromString(string s, PropertyDescriptor descriptor)
        {
            return descriptor.Converter.ConvertFromString(new ContextProxy(descriptor), CultureInfo.InvariantCulture, s);
        }
    }
}
