using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using FMProperty;
using SolvoTo;
using System.Linq;

namespace FMDynamo
{

    // DynPropertyDescriptor allows the derivation of classes with dynamically configured properties
    // from "ICustomTypeDescriptor" and "PropertyDescriptor"
    // -> this is needed as soon as one adds an item of such a class into a "PropertyGrid"
    //        example: propertyGrid1.SelectedObject = new Container(...);
    //    (Container extends Dynamo)
    // Precondition: all dynamic properties are accessible trough an indexer that is specified by each subclass 
    // (see "Container": indexer[string prop])

    // examples using PropertyDescriptors (in their own projects or files):
    // -> PropDependencies.cs

    public class DynPropertyDescriptor : System.ComponentModel.PropertyDescriptor
    {

        public IDescriptorProperty Prop { get; protected set; }

        // "name" must not be null (null causes an exception in class "PropertyDescriptor")
        public DynPropertyDescriptor(IDescriptorProperty prop) : base(prop.Name, null) { Prop = prop; }

        /// <summary>
        /// Rebuilt on every read, so changes to Prop show up without recreating the descriptor.
        /// Entries from Prop.Attributes come last, after the generated ones, so both may describe
        /// the same aspect.
        /// </summary>
        protected IEnumerable<Attribute> AllAttributes
        {
            get
            {
                List<Attribute> rt = new List<Attribute>();
                // Goes through the overridden members, so each attribute reflects Prop's current
                // value.
                if (Category != null) rt.Add(new System.ComponentModel.CategoryAttribute(Category));
                if (Prop.ConverterType != null) rt.Add(new TypeConverterAttribute(Prop.ConverterType));
                if (Description != null) rt.Add(new System.ComponentModel.DescriptionAttribute(Description));
                if (DisplayName != null) rt.Add(new System.ComponentModel.DisplayNameAttribute(DisplayName));
                if (Prop.EditorType != null) rt.Add(new System.ComponentModel.EditorAttribute(Prop.EditorType, typeof(UITypeEditor)));
                // Only the positive case is added; a non-browsable property gets no
                // BrowsableAttribute here and is hidden through IsBrowsable instead.
                if (IsBrowsable) rt.Add(System.ComponentModel.BrowsableAttribute.Yes);
                if (IsReadOnly) rt.Add(new System.ComponentModel.ReadOnlyAttribute(true));
                // Always added, so the order is always stated, even when Order is left at zero.
                rt.Add(new PropertyOrderAttribute(Prop.Order));
                // The attribute is added only when both StdValues and its Attribute are non-null.
                if (Prop.StdValues != null) { Attribute a = Prop.StdValues.Attribute; if (a != null) rt.Add(a); }
                if (Prop.Attributes != null) rt.AddRange(Prop.Attributes);
                return rt;
            }
        }

        /// <summary>
        /// The setter discards input, so the base class cannot replace the computed attributes.
        /// </summary>
        protected override Attribute[] AttributeArray
        {
            get { return AllAttributes.ToArray(); }
            set { }
        }
        public override AttributeCollection Attributes { get { return new AttributeCollection(AttributeArray); } }
        public override string Category { get { return Prop.Category; } }
        public override Type ComponentType
        {
            // Declared as object so the descriptor can serve any component type; the component
            // argument is never used.
            get { return typeof(object); }
        }
        public override TypeConverter Converter { get { return Prop.Converter; } }
        public override string Description { get { return Prop.Description; } }
        public override bool DesignTimeOnly { get { return false; } }
        public override string DisplayName { get { return Prop.DisplayName; } }
        public override bool IsBrowsable { get { return Prop.IsBrowsable; } }
        public override bool IsLocalizable { get { return false; } }
        public override string Name { get { return Prop.Name; } }
        /// <summary>
        /// Cast from NullableType; this relies on an explicit conversion to Type being defined.
        /// </summary>
        public override Type PropertyType { get { return (Type)Prop.PropertyType; } }
        public override bool SupportsChangeEvents { get { return false; } }
        public override bool CanResetValue(object component) { return Prop.CanResetValue; }
        public override object GetValue(object component) { return Prop.Value; }
        public override void SetValue(object component, object value) { Prop.Value = value; }
        public override bool IsReadOnly { get { return Prop.IsReadOnly; } }
        /// <summary>
        /// Resets to Prop.DefaultValue regardless of what CanResetValue reports.
        /// </summary>
        public override void ResetValue(object component) { Prop.Value = Prop.DefaultValue; }
        public override bool ShouldSerializeValue(object component) { return Prop.ShouldSerialize; }
        public override object GetEditor(Type editorBaseType)
        {
            // Requests for InstanceCreationEditor always get null, so the grid offers no instance
            // creation for these properties.
            if (editorBaseType == typeof(InstanceCreationEditor))
                return null;
            else if (editorBaseType == typeof(UITypeEditor))
                return Prop.Editor;
            return null;
        }
    }
}
