using FMProperty;
using FMReflection;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace FMDynamo
{

    // 'DynInfoProperty' is an IDynamoProperty that is dynamically generated from a System.Reflection.PropertyInfo 
    // or ParameterInfo. 
    // A 'System.Reflection.PropertyInfo' represents a (public) .NET property.     
    // A 'System.Reflection.ParameterInfo' represents a parameter in a .NET constructor.     
    // The following is possible:
    //    . a value can be assigned to the property at any time (directly after construction 
    //      of the constructed object)

    public class DynInfoProperty : PropertyDescriptor, IDynamoProperty
    {

        /// <summary>
        /// When set, the value lives in this reflected property instead of in _Value.
        /// </summary>
        public System.Reflection.PropertyInfo PropInfo;

        protected object _Value;
        protected Type _PropertyType;

        public Dynamo Dyn { get; protected set; }

        /// <summary>
        /// Built from a constructor parameter: the value is stored locally and attributes come from
        /// the parameter.
        /// </summary>
        public DynInfoProperty(Dynamo dyn, object value, System.Reflection.ParameterInfo info)
            : base(info.Name, info.GetCustomAttributes(false).Cast<Attribute>().ToArray())
        {
            Dyn = dyn;
            _PropertyType = info.ParameterType;
            Value = value;
        }
        /// <summary>
        /// Built from a reflected property: no value is stored here, reads and writes go through
        /// PropInfo.
        /// </summary>
        public DynInfoProperty(Dynamo dyn, System.Reflection.PropertyInfo info)
            : base(info.Name, info.GetCustomAttributes(false).Cast<Attribute>().ToArray())
        {
            Dyn = dyn;
            _PropertyType = info.PropertyType;
            PropInfo = info;
        }
        /// <summary>
        /// A null attribute list is passed on as null rather than as an empty array.
        /// </summary>
        public DynInfoProperty(Dynamo dyn, object value, string name, Type propertyType, System.Collections.Generic.IEnumerable<Attribute> attributes)
            : base(name, (attributes == null ? null : attributes.ToArray()))
        {
            Dyn = dyn;
            _PropertyType = propertyType;
            Value = value;
        }

        public PropertyDescriptor Descriptor { get { return this; } }

        public object Owner { get { return Dyn; } }

        public object Value
        {
            get
            {
                // An instance property is one of the Dynamo, the component of this descriptor.
                if (PropInfo != null) return PropInfo.GetValue(Dyn);
                return _Value;
            }
            set
            {
                if (PropInfo != null) PropInfo.SetValue(Dyn, value);
                else _Value = value;
            }
        }
        public object DefaultValue { get { return Reflection2.GetDefaultValue(this.PropertyType, Attributes); } }

        /// <summary>
        /// Null counts as not worth serializing, and Equals is called on the value, so the value's
        /// own equality decides.
        /// </summary>
        public bool ShouldSerialize { get { return !this.IsReadOnly && Value != null && !Value.Equals(DefaultValue); } }

        public string ValueToString(object value) { return FMProperty.ContextProxy.ValueToString(value, this.Descriptor); }
        public object ValueFromString(string s) { return ContextProxy.ValueFromString(s, Descriptor); }

        // overriden .NET: --------------------------------------

        public override bool CanResetValue(object component) { return Value != null && !Value.Equals(DefaultValue); }
        /// <summary>
        /// The component argument is ignored throughout; the value belongs to this descriptor, not
        /// to the object passed in by the grid.
        /// </summary>
        public override Type ComponentType { get { return typeof(FMDynamo.Dynamo); } }
        public override object GetValue(object component) { return Value; }
        public override bool IsReadOnly { get { return false; } }
        public override Type PropertyType { get { return _PropertyType; } }
        public override void ResetValue(object component) { Value = this.DefaultValue; }
        public override void SetValue(object component, object value) { Value = value; }
        public override bool ShouldSerializeValue(object component) { return this.ShouldSerialize; }
    }
}
