/*
 * Describes one element of an enumerable by its position, named "[index]", so a PropertyGrid can
 * show it as a read-only child row. ForList builds one descriptor per element. GetValue later
 * walks the component again to fetch that position.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace FMProperty
{
    /// <summary>
    /// Read-only descriptor of element [index] of an enumerable, shown as a child row in the PropertyGrid.
    /// </summary>
    public class ListElementDescriptor : PropertyDescriptor
    {
        private readonly Type componentType;
        private readonly Type elementType;
        private readonly int index;

        public ListElementDescriptor(Type componentType, int index, object element)
            : base("[" + index + "]", null)
        {
            this.componentType = componentType;
            this.index = index;
            // The property type comes from the element seen at build time; a null element gives
            // object.
            elementType = element != null ? element.GetType() : typeof(object);
        }

        /// <summary>One descriptor per element of list.</summary>
        public static PropertyDescriptorCollection ForList(IEnumerable list)
        {
            PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);
            int i = 0;
            // Each descriptor records the list's runtime type as ComponentType; indexes count from
            // 0.
            foreach (object o in list)
                pdc.Add(new ListElementDescriptor(list.GetType(), i++, o));
            return pdc;
        }

        public override object GetValue(object component)
        {
            int i = 0;
            // Walks from the start on every call, so element n costs n+1 steps. An index past the
            // end, as when the list shrank, returns null.
            foreach (object o in (IEnumerable)component)
                if (i++ == index)
                    return o;
            return null;
        }

        public override Type ComponentType { get { return componentType; } }
        public override Type PropertyType { get { return elementType; } }
        /// <summary>
        /// Writes are ignored: SetValue and ResetValue do nothing, and nothing is serialized.
        /// </summary>
        public override bool IsReadOnly { get { return true; } }
        public override bool CanResetValue(object component) { return false; }
        public override void ResetValue(object component) { }
        public override void SetValue(object component, object value) { }
        public override bool ShouldSerializeValue(object component) { return false; }
    }
}
