/*
 * Tests the property bag Dynamo. Wrapping an owner object exposes the owner's properties tagged
 * with DynPropertyName through TypeDescriptor, and writes reach the owner. Values can be saved to
 * and loaded from XML, and properties can also be built from a method parameter or a PropertyInfo.
 * The nested Owner, Prefs and Prop types and the private Method are fixtures for these tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Xml;
using FMDynamo;
using FMProperty;
using Xunit;

namespace Tests
{
    public class FMDynamoTests
    {
        /// <summary>
        /// Only properties marked with DynPropertyName are taken up; NotTaken has none and is
        /// absent from the Dynamo.
        /// </summary>
        public class Owner
        {
            [DynPropertyName("a")]
            public string Title { get; set; }
            /// <summary>
            /// DefaultValue(false) lets saving leave Flag out while it is false, as the end of the
            /// XML test checks.
            /// </summary>
            [DynPropertyName("b")]
            [DefaultValue(false)]
            public bool Flag { get; set; }
            public int NotTaken { get; set; }
        }

        /// <summary>
        /// Only this method's parameter metadata is read, through reflection; its body never runs.
        /// </summary>
        private static void Method(int count = 3) { }

        /// <summary>
        /// A Dynamo subclass whose own Size property is exposed through a DynInfoProperty built
        /// from its PropertyInfo.
        /// </summary>
        public class Prefs : Dynamo
        {
            public int Size { get; set; }
        }

        [Fact]
        public void DynamoShowsOwnerPropertiesAndSetsThem()
        {
            Owner owner = new Owner();
            Dynamo d = new Dynamo(owner);
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(d, new Attribute[] { BrowsableAttribute.Yes });
            // Descriptors carry the property names Title and Flag, not the "a"/"b" tag values, in
            // declaration order.
            Assert.Equal(new[] { "Title", "Flag" }, pdc.Cast<PropertyDescriptor>().Select(p => p.Name));
            PropertyDescriptor title = pdc["Title"];
            // The value is set on the object GetPropertyOwner reports and lands on the owner
            // itself.
            title.SetValue(((ICustomTypeDescriptor)d).GetPropertyOwner(title), "x");
            Assert.Equal("x", owner.Title);
            Assert.Equal("x", d["Title"].Value);
            // Indexing an untagged name returns null rather than throwing.
            Assert.Null(d["NotTaken"]);
        }

        [Fact]
        public void SaveXmlThenLoadXmlRestoresValues()
        {
            Owner owner = new Owner { Title = "t", Flag = true };
            Dynamo d = new Dynamo(owner);
            // An extra property with no member on the owner holds its value inside the Dynamo.
            d.Add(new DynProperty(d, typeof(string), "Settings"));
            d["Settings"].Value = "<a/>";
            XmlDocument doc = new XmlDocument();
            // Values go under a "Prefs" child of root, and LoadXml with the same name reads them
            // back into a fresh owner.
            d.SaveXml(doc.AppendChild(doc.CreateElement("root")), "Prefs");

            Owner back = new Owner();
            Dynamo d2 = new Dynamo(back);
            // d2 declares the same extra property before LoadXml, so the stored value has a
            // property to go to.
            d2.Add(new DynProperty(d2, typeof(string), "Settings"));
            d2.LoadXml(doc.DocumentElement, "Prefs");
            Assert.Equal("t", back.Title);
            Assert.True(back.Flag);
            Assert.Equal("<a/>", d2["Settings"].Value);

            owner.Flag = false;
            doc = new XmlDocument();
            d.SaveXml(doc.AppendChild(doc.CreateElement("root")), "Prefs");
            // With Flag back at its DefaultValue of false, no Flag element is written.
            Assert.Null(doc.DocumentElement["Prefs"]["Flag"]);
        }

        [Fact]
        public void InfoPropertyFromParameterHoldsAndResets()
        {
            Dynamo d = new Dynamo();
            // count is Method's only parameter, an int with default 3.
            var info = typeof(FMDynamoTests).GetMethod("Method", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetParameters()[0];
            // The 7 becomes the starting value of a property named after the parameter.
            DynInfoProperty p = new DynInfoProperty(d, 7, info);
            d.Add(p);
            Assert.Equal(typeof(int), p.PropertyType);
            Assert.Equal(7, TypeDescriptor.GetProperties(d)["count"].GetValue(d));
            Assert.True(p.ShouldSerialize);
            // After ResetValue the value is 0 and ShouldSerialize turns false.
            p.ResetValue(d);
            Assert.Equal(0, p.Value);
            Assert.False(p.ShouldSerialize);
            // ValueFromString parses text into the property's type, here the int 12.
            Assert.Equal(12, p.ValueFromString("12"));

            Prefs prefs = new Prefs();
            prefs.Add(new DynInfoProperty(prefs, typeof(Prefs).GetProperty("Size")));
            // Setting through the descriptor writes the real Prefs.Size property.
            TypeDescriptor.GetProperties(prefs)["Size"].SetValue(prefs, 4);
            Assert.Equal(4, prefs.Size);
        }

        [Fact]
        public void RefAndStringHolderGoThroughDynamo()
        {
            Dynamo d = new Dynamo();
            d.Add(new DynProperty(d, typeof(string), "S"));
            // The holder and the ref both read and write d's "S" property, so a change through
            // either is seen by the other.
            DynamoStringHolder h = new DynamoStringHolder(d, "S");
            h.Value = "one";
            DynPropertyRef<string> r = new DynPropertyRef<string> { prop = d["S"] };
            Assert.Equal("one", (string)r);
            r.Value = "two";
            Assert.Equal("two", h.Value);
        }

        /// <summary>
        /// A fixed IDescriptorProperty used to check how DynPropertyDescriptor turns its metadata
        /// into component-model attributes; its default value is 1.
        /// </summary>
        private class Prop : IDescriptorProperty
        {
            public string Name { get { return "P"; } }
            public object Value { get; set; }
            public object DefaultValue { get { return 1; } }
            public IStandardValues StdValues { get { return null; } }
            public NullableType PropertyType { get { return new NullableType(typeof(int)); } }
            public string DisplayName { get { return "Shown"; } }
            public string Description { get { return "About"; } }
            public string Category { get { return "Cat"; } }
            public bool IsBrowsable { get { return true; } }
            public bool IsReadOnly { get { return true; } }
            public int Order { get { return 4; } }
            public IEnumerable<Attribute> Attributes { get { return new Attribute[] { new DefaultValueAttribute(1) }; } }
            public bool CanResetValue { get { return true; } }
            public Type ConverterType { get { return typeof(Int32Converter); } }
            public TypeConverter Converter { get { return new Int32Converter(); } }
            public Type EditorType { get { return null; } }
            public UITypeEditor Editor { get { return null; } }
            public bool ShouldSerialize { get { return false; } }
        }

        [Fact]
        public void DescriptorGivesPropertyAttributes()
        {
            Prop prop = new Prop { Value = 5 };
            DynPropertyDescriptor pd = new DynPropertyDescriptor(prop);
            // The attribute collection comes from Category, DisplayName, IsReadOnly, Order and the
            // extra Attributes list.
            AttributeCollection a = pd.Attributes;
            Assert.Equal("Cat", ((CategoryAttribute)a[typeof(CategoryAttribute)]).Category);
            Assert.Equal("Shown", ((DisplayNameAttribute)a[typeof(DisplayNameAttribute)]).DisplayName);
            Assert.True(((ReadOnlyAttribute)a[typeof(ReadOnlyAttribute)]).IsReadOnly);
            Assert.Equal(4, ((PropertyOrderAttribute)a[typeof(PropertyOrderAttribute)]).Order);
            Assert.Equal(1, ((DefaultValueAttribute)a[typeof(DefaultValueAttribute)]).Value);
            // PropertyType unwraps the NullableType to plain int.
            Assert.Equal(typeof(int), pd.PropertyType);
            // The descriptor acts on the wrapped property, so a null component still works, and
            // the value 5 resets to the default 1.
            pd.ResetValue(null);
            Assert.Equal(1, pd.GetValue(null));
        }
    }
}
