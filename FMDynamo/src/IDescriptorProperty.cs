/*
 * Supplies the metadata and value access that DynPropertyDescriptor forwards through its
 * overrides, so one implementation drives category, editor, converter, reset and serialization
 * behaviour.
 */
using System.Collections.Generic;
using System;
using System.Drawing.Design;
using FMProperty;
using SolvoTo;
using System.ComponentModel;

namespace FMDynamo
{
    public interface IDescriptorProperty
    {
        string Name { get; }
        object Value { get; set; }
        object DefaultValue { get; }
        IStandardValues StdValues { get; }
        /// <summary>
        /// DynPropertyDescriptor turns this into a System.Type with an explicit cast.
        /// </summary>
        NullableType PropertyType { get; }
        string DisplayName { get; }
        string Description { get; }
        string Category { get; }
        bool IsBrowsable { get; }
        bool IsReadOnly { get; }
        /// <summary>
        /// Becomes a PropertyOrderAttribute in every descriptor's attribute list.
        /// </summary>
        int Order { get; }
        IEnumerable<Attribute> Attributes { get; }
        bool CanResetValue { get; }
        Type ConverterType { get; }
        TypeConverter Converter { get; }
        Type EditorType { get; }
        UITypeEditor Editor { get; }
        bool ShouldSerialize { get; }
    }
}
