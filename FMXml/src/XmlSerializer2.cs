/*
 * Turns an object graph into nested XML elements and back by reflection. Save and Load classify a
 * type in the same order: first as text (IsText), then as a list (IsList), else as a composite of
 * the members that Properties and Fields pick. Each then recurses per member. A "type" attribute
 * written by Save lets Load rebuild a value whose runtime type differs from the declared one.
 * SaveFile and LoadFile wrap both for a whole document, and the root always carries that attribute
 * because SaveFile passes no declared type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace FMXml
{
    /// <summary>
    /// Saves and restores the [SerializableProperty] properties of an object, recursively. Values with a
    /// string converter are text, lists are "Item" elements, structs without such properties are their
    /// public fields; an element whose value is not of the declared type names its type.
    /// </summary>
    public static class XmlSerializer2
    {
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public static void SaveFile(string fileName, object o)
        {
            XmlDocument doc = new XmlDocument();
            // The root takes the type's simple name; LoadFile reads whatever the root element is,
            // so that name is never checked.
            Save(doc, o, o.GetType().Name);
            doc.Save(fileName);
        }

        public static T LoadFile<T>(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources such as a DTD named in the file are not
            // fetched.
            doc.XmlResolver = null;
            doc.Load(fileName);
            // existing is null, so a new object is built from the root's type attribute.
            return (T)Load(doc.DocumentElement, null, typeof(T));
        }

        /// <summary>Writes o as element name under parent (a document or an element).</summary>
        public static XmlElement Save(XmlNode parent, object o, string name, Type declared = null)
        {
            // A null value writes no element; on Load the member then keeps the value the object
            // already had.
            if (o == null)
                return null;
            IXmlSelfSerializer self = o as IXmlSelfSerializer;
            if (self != null)
            {
                self.SaveXml(parent, name);
                return null;
            }
            XmlDocument doc = parent as XmlDocument ?? parent.OwnerDocument;
            XmlElement e = (XmlElement)parent.AppendChild(doc.CreateElement(name));
            Type t = o.GetType();
            // The full type name plus the assembly's simple name, written e.g. for a property
            // declared as a base class that holds a derived instance; without it Load uses the
            // declared type.
            if (t != declared)
                e.SetAttribute("type", t.FullName + ", " + t.Assembly.GetName().Name);
            // Text is tested before lists, so a string, itself IEnumerable, is saved as text and
            // not as characters.
            if (IsText(t))
                e.InnerText = TypeDescriptor.GetConverter(t).ConvertToInvariantString(o);
            else if (IsList(t))
            {
                foreach (object item in (IEnumerable)o)
                    Save(e, item, "Item", ElementType(t));
            }
            else
            {
                List<PropertyInfo> props = Properties(t);
                foreach (PropertyInfo p in props)
                    Save(e, p.GetValue(o, null), p.Name, p.PropertyType);
                // Fields returns none unless t is a struct with no marked property, so a composite
                // is saved by properties or by fields, never both.
                foreach (FieldInfo f in Fields(t, props))
                    Save(e, f.GetValue(o), f.Name, f.FieldType);
            }
            return e;
        }

        /// <summary>
        /// Reads the value of element e; existing, when of the element's type, is filled in place.
        /// </summary>
        public static object Load(XmlElement e, object existing, Type declared)
        {
            string typeName = e.GetAttribute("type");
            // true makes an unresolvable type name throw instead of yielding null.
            Type t = typeName.Length > 0 ? Type.GetType(typeName, true) : declared;
            if (IsText(t))
                return TypeDescriptor.GetConverter(t).ConvertFromInvariantString(e.InnerText);
            if (IsList(t))
                return LoadList(e, existing, t);
            // An existing object of exactly this type is filled in place; otherwise one is built,
            // and true allows a non-public parameterless constructor. For a struct, field SetValue
            // fills the boxed copy, and that box is returned.
            object o = existing != null && existing.GetType() == t ? existing : Activator.CreateInstance(t, true);
            List<PropertyInfo> props = Properties(t);
            FieldInfo[] fields = Fields(t, props);
            // Children are matched by name, so their order does not matter and an element naming
            // no member is skipped.
            foreach (XmlElement child in e.ChildNodes.OfType<XmlElement>())
            {
                PropertyInfo p = props.Find(pi => pi.Name == child.Name);
                if (p != null)
                {
                    object old = p.GetValue(o, null);
                    // A self-serializing value must already be in the property; it reads its own
                    // element under e, as SaveXml wrote it.
                    IXmlSelfSerializer self = old as IXmlSelfSerializer;
                    if (self != null)
                        self.LoadXml(e, child.Name);
                    else if (p.GetSetMethod(true) != null)
                        p.SetValue(o, Load(child, old, p.PropertyType), null);
                    else if (old != null)
                        Load(child, old, p.PropertyType);
                    continue;
                }
                FieldInfo f = fields.FirstOrDefault(fi => fi.Name == child.Name);
                if (f != null)
                    f.SetValue(o, Load(child, f.GetValue(o), f.FieldType));
            }
            return o;
        }

        private static object LoadList(XmlElement e, object existing, Type t)
        {
            Type et = ElementType(t);
            List<object> items = e.ChildNodes.OfType<XmlElement>().Select(c => Load(c, null, et)).ToList();
            if (t.IsArray)
            {
                // An array is always rebuilt at the loaded length.
                Array a = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++)
                    a.SetValue(items[i], i);
                return a;
            }
            object list = existing != null && existing.GetType() == t ? existing : Activator.CreateInstance(t, true);
            // Clearing makes a reused list hold only the loaded items. Clear and Add, or AddLast
            // as on LinkedList<T>, must be public methods taking exactly the element type.
            t.GetMethod("Clear", Type.EmptyTypes).Invoke(list, null);
            MethodInfo add = t.GetMethod("Add", new Type[] { et }) ?? t.GetMethod("AddLast", new Type[] { et });
            foreach (object item in items)
                add.Invoke(list, new object[] { item });
            return list;
        }

        private static bool IsText(Type t)
        {
            if (t == typeof(string) || t.IsPrimitive || t.IsEnum)
                return true;
            TypeConverter c = TypeDescriptor.GetConverter(t);
            // Expandable converters are excluded, so types shown as sub-properties stay composites
            // even if they parse from a string.
            return !(c is ExpandableObjectConverter) && c.CanConvertFrom(typeof(string));
        }

        /// <summary>An enumerable that marks no property of its own is saved element by element.</summary>
        private static bool IsList(Type t)
        {
            // A collection class that marks properties of its own is saved as a composite instead.
            return typeof(IEnumerable).IsAssignableFrom(t) && !Marked(t).Any();
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray)
                return t.GetElementType();
            // The type itself is included so that IEnumerable<int> yields int. A type with no
            // IEnumerable<T>, like ArrayList, gives object, so each of its items carries a type
            // attribute.
            Type ie = t.GetInterfaces().Concat(new Type[] { t })
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return ie != null ? ie.GetGenericArguments()[0] : typeof(object);
        }

        /// <summary>
        /// The [SerializableProperty] properties; a class that marks none gives its public read-write ones.
        /// </summary>
        private static List<PropertyInfo> Properties(Type t)
        {
            List<PropertyInfo> marked = Marked(t).ToList();
            // A struct that marks nothing gets an empty list, which makes Fields use its public
            // fields.
            if (marked.Count > 0 || t.IsValueType)
                return marked;
            return t.GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0).ToList();
        }

        private static IEnumerable<PropertyInfo> Marked(Type t)
        {
            return t.GetProperties(Members).Where(p => p.GetIndexParameters().Length == 0
                && Attribute.IsDefined(p, typeof(SerializablePropertyAttribute), true));
        }

        /// <summary>A struct that marks no property (props, from Properties) is its public fields.</summary>
        private static FieldInfo[] Fields(Type t, List<PropertyInfo> props)
        {
            return t.IsValueType && props.Count == 0 ? t.GetFields(BindingFlags.Public | BindingFlags.Instance) : new FieldInfo[0];
        }
    }
}
