/*
 * Adapts an existing PropertyDescriptor and the object it describes to IDynamoProperty. Reads,
 * writes and string conversion all go through that descriptor, with the stored owner as its
 * component.
 */
using FMProperty;
using System.ComponentModel;

namespace FMDynamo
{

    // 'DynPropProperty' is a IDynamoProperty that is dynamicaly generated from a ".NET property"

    public class DynPropProperty : IDynamoProperty
    {

        public object Owner { get; protected set; }
        public PropertyDescriptor Descriptor { get; protected set; }

        public Dynamo Dyn { get; protected set; }

        public DynPropProperty(Dynamo dyn, object owner, PropertyDescriptor descriptor)
        {
            Dyn = dyn;
            Owner = owner;
            Descriptor = descriptor;
        }

        public string Name { get { return Descriptor.Name; } }
        public object Value
        {
            get { return Descriptor.GetValue(Owner); }
            set { Descriptor.SetValue(Owner, value); }
        }
        /// <summary>
        /// Serializes only when the descriptor is writable and its own ShouldSerializeValue check
        /// for the owner agrees, so a read-only descriptor is never serialized.
        /// </summary>
        public bool ShouldSerialize { get { return !Descriptor.IsReadOnly && Descriptor.ShouldSerializeValue(Owner); } }

        public string ValueToString(object value) { return ContextProxy.ValueToString(value, Descriptor); }
        public object ValueFromString(string s) { return ContextProxy.ValueFromString(s, Descriptor); }

    }
}
