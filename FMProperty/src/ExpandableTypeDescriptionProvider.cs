/*
 * Lets a collection type T expand in a PropertyGrid into one read-only child row per element,
 * built by ListElementDescriptor. It does this by wrapping the type descriptor T had before.
 * AddProvider registers this provider with TypeDescriptor.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace FMProperty
{
    /// <summary>
    /// Makes a collection type T expandable in a PropertyGrid, with one child per element.
    /// </summary>
    public class ExpandableTypeDescriptionProvider<T> : TypeDescriptionProvider where T : IEnumerable
    {
        /// <summary>
        /// Static per closed generic type, so repeated AddProvider calls register one provider per
        /// T.
        /// </summary>
        private static bool added;

        /// <summary>
        /// Takes T's current provider as parent, before AddProvider replaces it, so base calls
        /// reach the usual descriptor.
        /// </summary>
        public ExpandableTypeDescriptionProvider() : base(TypeDescriptor.GetProvider(typeof(T))) { }

        /// <summary>Registers the provider for T once.</summary>
        public static void AddProvider()
        {
            if (added)
                return;
            added = true;
            TypeDescriptor.AddProvider(new ExpandableTypeDescriptionProvider<T>(), typeof(T));
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            return new Descriptor(base.GetTypeDescriptor(objectType, instance), instance as IEnumerable);
        }

        private class Descriptor : CustomTypeDescriptor
        {
            private readonly IEnumerable list;

            public Descriptor(ICustomTypeDescriptor parent, IEnumerable list) : base(parent) { this.list = list; }

            public override TypeConverter GetConverter() { return new CustomExpandableObjectConverter(); }
            public override PropertyDescriptorCollection GetProperties() { return GetProperties(null); }
            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // A null list, when there is no instance or it is not IEnumerable, falls back to
                // the parent's properties.
                return list != null ? ListElementDescriptor.ForList(list) : base.GetProperties(attributes);
            }
        }
    }
}
