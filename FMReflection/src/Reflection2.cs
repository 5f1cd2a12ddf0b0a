using System;
using System.ComponentModel;
using System.Reflection;

namespace FMReflection
{
    /// <summary>
    /// Reflection helpers.
    /// </summary>
    public static class Reflection2
    {
        /// <summary>The first attribute of type T on the type, or null.</summary>
        public static T GetCustomAttribute<T>(Type type) where T : Attribute
        {
            object[] attrs = type.GetCustomAttributes(typeof(T), true);
            return attrs.Length > 0 ? (T)attrs[0] : null;
        }

        /// <summary>The DefaultValueAttribute's value, else the type's own default.</summary>
        public static object GetDefaultValue(Type type, AttributeCollection attributes)
        {
            DefaultValueAttribute dv = attributes == null ? null : (DefaultValueAttribute)attributes[typeof(DefaultValueAttribute)];
            if (dv != null)
                return dv.Value;
            return type != null && type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>The DescriptionAttribute's text, else the member's name.</summary>
        public static string GetDescriptionOrName(this MethodBase method)
        {
            DescriptionAttribute d = (DescriptionAttribute)Attribute.GetCustomAttribute(method, typeof(DescriptionAttribute));
            return d != null ? d.Description : method.Name;
        }
    }
}
