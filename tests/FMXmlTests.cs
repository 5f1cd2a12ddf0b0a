/*
 * Round-trips an object graph through XmlSerializer2. Only members marked SerializableProperty are
 * written, lists and structs are rebuilt, and a Dot stored in a List<Shape> comes back as a Dot.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using FMXml;
using Xunit;

namespace Tests
{
    public class FMXmlTests
    {
        public struct Point { public double x, y; }
        public class Shape { [SerializableProperty] public Color Color { get; set; } }
        public class Dot : Shape { [SerializableProperty] public Point At { get; set; } }
        public class Doc
        {
            /// <summary>
            /// Shapes has a protected setter, so it is filled through the list the initializer
            /// creates.
            /// </summary>
            [SerializableProperty] public List<Shape> Shapes { get; protected set; } = new List<Shape>();
            [SerializableProperty] public List<string> Names { get; set; }
            public string Skipped { get; set; }
        }

        [Fact]
        public void SaveThenLoadKeepsListsStructsAndConcreteTypes()
        {
            Doc d = new Doc { Names = new List<string> { "a", "b" }, Skipped = "s" };
            d.Shapes.Add(new Dot { Color = Color.Red, At = new Point { x = 1.5, y = -2 } });
            d.Shapes.Add(new Shape { Color = Color.FromArgb(1, 2, 3) });
            XmlDocument doc = new XmlDocument();
            XmlSerializer2.Save(doc, d, "Doc");

            Doc back = (Doc)XmlSerializer2.Load(doc.DocumentElement, null, typeof(Doc));
            // Skipped has no attribute, so it is not saved and stays null.
            Assert.Null(back.Skipped);
            Assert.Equal(new[] { "a", "b" }, back.Names);
            Dot dot = Assert.IsType<Dot>(back.Shapes[0]);
            // Colors are compared by ToArgb because Color equality also compares names, and
            // Color.Red is a named color.
            Assert.Equal(Color.Red.ToArgb(), dot.Color.ToArgb());
            Assert.Equal(-2, dot.At.y);
            Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), back.Shapes[1].Color.ToArgb());
        }
    }
}
