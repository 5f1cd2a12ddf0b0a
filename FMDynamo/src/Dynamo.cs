using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using FMXml;

namespace FMDynamo
{
    /// <summary>
    /// A bag of dynamic properties, shown in a PropertyGrid as if they were its own and saved to XML
    /// as text.
    /// </summary>
    public class Dynamo : ICustomTypeDescriptor, IXmlSelfSerializer
    {
        private readonly List<IDynamoProperty> props = new List<IDynamoProperty>();

        public Dynamo()
        {
        }

        /// <summary>
        /// Takes in each property of owner that carries [DynPropertyName].
        /// </summary>
        public Dynamo(object owner)
        {
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(owner))
            {
                if (pd.Attributes[typeof(DynPropertyNameAttribute)] != null)
                    Add(new DynPropProperty(this, owner, pd));
            }
        }

        public void Add(IDynamoProperty prop) { props.Add(prop); }

        /// <summary>The property of that name, or null.</summary>
        public IDynamoProperty this[string name] { get { return props.Find(p => p.Name == name); } }

        /// <summary>
        /// Writes an element name under parent with one child per property worth serializing.
        /// </summary>
        public void SaveXml(XmlNode parent, string name)
        {
            XmlDocument doc = parent as XmlDocument ?? parent.OwnerDocument;
            XmlElement e = (XmlElement)parent.AppendChild(doc.CreateElement(name));
            foreach (IDynamoProperty p in props.Where(p => p.ShouldSerialize))
                e.AppendChild(doc.CreateElement(p.Name)).InnerText = p.ValueToString(p.Value);
        }

        /// <summary>
        /// Reads back what SaveXml wrote under parent; names it does not hold are skipped.
        /// </summary>
        public void LoadXml(XmlElement parent, string name)
        {
            XmlElement e = parent[name];
            if (e == null)
                return;
            foreach (XmlElement c in e.ChildNodes.OfType<XmlElement>())
            {
                IDynamoProperty p = this[c.Name];
                if (p != null)
                    p.Value = p.ValueFromString(c.InnerText);
            }
        }

        // ICustomTypeDescriptor: the grid sees the properties' descriptors, each bound to its owner.
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return new PropertyDescriptorCollection(props.Select(p => p.Descriptor)
                .Where(d => attributes == null || d.Attributes.Contains(attributes)).ToArray());
        }
        public PropertyDescriptorCollection GetProperties() { return GetProperties(null); }
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            IDynamoProperty p = props.Find(i => i.Descriptor == pd);
            return p != null ? p.Owner : this;
        }
        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return null; }
        public PropertyDescriptor GetDefaultProperty() { return null; }
        public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return EventDescriptorCollection.Empty; }
        public EventDescriptorCollection GetEvents() { return EventDescriptorCollection.Empty; }
    }
}
