/*
 * Exercises loading CAD and vector files into ContourSet, along with segment geometry, selection,
 * drawing and the viewer form. Dxf writes a throwaway DXF file from compact code|value text,
 * prepending the layers and linetype in Tables. The tests read it back through ContourSet.LoadFile
 * with a 0.001 tolerance, and Shape flattens a set into one comparable string. View and Square
 * drive mouse edits on a known 10 by 10 square, while Unifont and the WMF test build binary input
 * byte by byte.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using FMContour;
using FMDxf;
using FMGraphicView;
using FMGeometry;
using FMGraphics;
using Xunit;

namespace Tests
{
    public class FMContourTests
    {
        /// <summary>
        /// One folder under the temp path per run, created once when the class is first used.
        /// </summary>
        static readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fmc" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// Layer A uses colour 1 and the DASHED linetype, layer B colour 5; colour 1 is why layer A
        /// reads back as red.
        /// </summary>
        const string Tables = "0|SECTION|2|TABLES|0|TABLE|2|LTYPE|0|LTYPE|2|DASHED|73|2|40|0.75|49|0.5|49|-0.25|0|ENDTAB|"
            + "0|TABLE|2|LAYER|0|LAYER|2|A|62|1|6|DASHED|0|LAYER|2|B|62|5|0|ENDTAB|";

        /// <summary>A DXF file of the tables above and more, the blocks and the entities, each given as code|value pairs.</summary>
        static string Dxf(string entities, string blocks = "", string tables = "")
        {
            string f = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".dxf");
            // Sections go TABLES, BLOCKS, ENTITIES, then EOF. Turning each bar into a newline
            // gives the one-value-per-line layout DXF uses, and the final newline ends the last
            // value.
            File.WriteAllText(f, (Tables + tables + "0|ENDSEC|0|SECTION|2|BLOCKS|" + blocks + "0|ENDSEC|0|SECTION|2|ENTITIES|" + entities + "0|ENDSEC|0|EOF").Replace("|", "\n") + "\n");
            return f;
        }

        static string Shape(ContourSet cs)
        {
            // Each contour becomes name:colour:polys, with polys split by commas and segments by
            // plus signs. Each segment shows its type and end points, so one string comparison
            // checks layers, order and geometry together.
            return string.Join(";", cs.Select(c => c.Name + ":" + c.Color.ToArgb() + ":" + string.Join(",", c.Select(p =>
                string.Join("+", p.Select(s => s.GetType().Name + "(" + s.StartPoint + ")(" + s.EndPoint + ")"))))));
        }

        /// <summary>
        /// All segments of all polys in the contour, in order.
        /// </summary>
        static Seg2[] Segs(Contour c) { return c.SelectMany(p => p).ToArray(); }

        [Fact]
        public void DxfOpensAndSavesAsDxfAndCxf()
        {
            // Layer A's second line is written from (10,10) to (10,0), yet the expected shape
            // lists it from (10,0), joined after the first line. The INSERT places block SQ, a
            // line from (0,0) to (1,1), at (20,0).
            ContourSet cs = ContourSet.LoadFile(Dxf("0|LINE|8|A|10|0|20|0|11|10|21|0|0|LINE|8|A|10|10|20|10|11|10|21|0|"
                + "0|CIRCLE|8|B|10|5|20|5|40|2|0|TEXT|8|B|10|1|20|1|40|2|1|Hi|0|INSERT|8|B|2|SQ|10|20|20|0|",
                "0|BLOCK|8|0|2|SQ|10|0|20|0|0|LINE|8|0|10|0|20|0|11|1|21|1|0|ENDBLK|"), 0.001);
            Assert.Empty(cs.LoadErrors);
            string shape = Shape(cs);
            Assert.Equal("A:" + Color.Red.ToArgb() + ":LineSeg2(0, 0)(10, 0)+LineSeg2(10, 0)(10, 10)", shape.Split(';')[0]);
            Assert.Equal(new[] { "A", "B" }, cs.Select(c => c.Name));
            // Both formats must reproduce the same shape, text and block bounds, so the loop
            // covers each writer and reader.
            foreach (string ext in new[] { ".dxf", ".cxf" })
            {
                string f = Path.Combine(dir, "saved" + ext);
                cs.SaveFile(f);
                ContourSet back = ContourSet.LoadFile(f, 0.001);
                Assert.Equal(shape, Shape(back));
                Assert.Equal("Hi", Segs(back.Contours.Last).OfType<TextSeg2>().Single().Text);
                // The block line moved to the insert point spans (20,0) to (21,1).
                Assert.Equal(new Rect2(new Vector2(20, 0), new Vector2(21, 1)), Segs(back.Contours.Last).OfType<Block>().Single().Bounds);
            }
        }

        [Fact]
        public void UnsupportedEntityIsReportedWithItsPlace()
        {
            // The ellipse's major axis ends at (4,0) with ratio 0.5, so it is not circular. It is
            // reported, yet still loaded as the radius-4 circle asserted below.
            ContourSet cs = ContourSet.LoadFile(Dxf("0|SPLINE|8|A|0|ELLIPSE|8|A|10|0|20|0|11|4|21|0|40|0.5|41|0|42|6.283185307179586|"), 0.001);
            Assert.Equal(2, cs.LoadErrors.Count);
            // An unknown entity is reported with a leading number and its name in brackets.
            Assert.Matches(@"^\d+: unsupported entity \[SPLINE\]$", cs.LoadErrors[0]);
            Assert.EndsWith("ELLIPSE: Non-circular ellipse not supported.", cs.LoadErrors[1]);
            Assert.Equal(4, Segs(cs.First).OfType<CircleSeg2>().Single().Radius);
        }

        [Fact]
        public void EntitiesConvertToSegments()
        {
            // The LWPOLYLINE has three vertices, is closed (70 = 1), has width 2, and carries
            // bulges 1 and -1, half circles turning in opposite senses.
            ContourSet cs = ContourSet.LoadFile(Dxf(
                "0|LWPOLYLINE|8|L1|90|3|70|1|43|2|10|0|20|0|42|1|10|10|20|0|42|-1|10|10|20|10|"
                + "0|POLYLINE|8|L2|66|1|70|1|0|VERTEX|8|L2|10|0|20|0|0|VERTEX|8|L2|10|5|20|0|0|VERTEX|8|L2|10|5|20|5|0|SEQEND|"
                + "0|ARC|8|L3|10|0|20|0|40|2|50|90|51|180|0|CIRCLE|8|L4|10|3|20|0|40|1|210|0|220|0|230|-1|"
                + "0|TEXT|8|L5|10|0|20|0|11|4|21|2|40|1|1|T|72|1|73|2|0|3DFACE|8|L6|10|0|20|0|11|1|21|0|12|1|22|1|13|1|23|1|"
                + "0|HATCH|8|L7|70|1|71|1|91|1|92|1|93|2|72|1|10|0|20|0|11|1|21|0|72|1|10|1|20|0|11|0|21|0|75|0|76|1|98|0|"
                + "0|MTEXT|8|L8|10|1|20|2|40|3|71|5|1|M|0|INSERT|8|L9|2|SQ|10|5|20|5|41|2|42|2|50|90|",
                "0|BLOCK|8|0|2|SQ|10|0|20|0|0|LINE|8|0|10|0|20|0|11|1|21|0|0|ENDBLK|"), 0.001);
            Assert.Empty(cs.LoadErrors);
            Func<string, Contour> layer = n => cs.Contours.Find(c => c.Name == n);

            Poly2 lw = layer("L1").First;
            Assert.False(lw.Open);
            Assert.True(lw.RenderAsPath);
            Assert.Equal(2f, lw.LineWidth);
            // From (0,0) to (10,0) with bulge 1, the half circle turns counterclockwise about
            // (5,0), so its midpoint lies at y = -5. Bulge -1 on the next side turns clockwise.
            Arc2 ccw = (Arc2)(ArcSeg2)lw.First, cw = (Arc2)(ArcSeg2)lw.First.Next;
            Assert.Equal(DIR.CCW, ccw.dir);
            Assert.True((ccw.c - new Vector2(5, 0)).Length < 1e-9);
            Assert.Equal(-5, ccw.MidPoint.y, 9);
            Assert.Equal(DIR.CW, cw.dir);
            // Being closed, the polyline gets a third segment from (10,10) back to the first
            // vertex.
            Assert.Equal(new Vector2(0, 0), lw.Last.EndPoint);

            Poly2 pl = layer("L2").First;
            // The three vertices of a closed POLYLINE give three segments.
            Assert.Equal(3, pl.Count);
            Assert.False(pl.Open);

            // Radius 2 about the origin from 90 to 180 degrees: the arc starts at (0,2) and ends
            // at (-2,0).
            Arc2 arc = (Arc2)(ArcSeg2)layer("L3").First.First;
            Assert.True((arc.StartPoint - new Vector2(0, 2)).Length < 1e-9);
            Assert.Equal(-2, arc.EndPoint.x, 9);

            // The extrusion 0,0,-1 mirrors x, so centre x 3 becomes -3.
            Assert.Equal(new Vector2(-3, 0), ((CircleSeg2)layer("L4").First.First).Center);

            // With alignments 72 = 1 and 73 = 2, the text sits at its second point (4,2) instead
            // of (0,0) and is centred both ways.
            TextSeg2 t = (TextSeg2)layer("L5").First.First;
            Assert.Equal(new Vector2(4, 2), t.Position);
            Assert.Equal(HorzAlignment.Center, t.HorzAlignment);
            Assert.Equal(VertAlignment.Center, t.VertAlignment);
            Assert.Equal(BrushStyle.BrushType.SolidBrush, t.BrushStyle.Type);

            // The face's third and fourth corners coincide at (1,1), so only three edges remain.
            Assert.Equal(3, layer("L6").First.Count);
            // Hatch flag 70 = 1 is a solid fill, which becomes the poly's hatch brush.
            Assert.Equal(BrushStyle.BrushType.SolidBrush, layer("L7").First.HatchBrush.Type);
            // Attachment point 71 = 5 is middle centre.
            Assert.Equal(TextPlacement.MiddleCenter, ((MText)layer("L8").First.First).Placement);

            // Block SQ, a line from (0,0) to (1,0), is scaled by 2 and turned 90 degrees into
            // (0,0) to (0,2), then moved to (5,5). Its bounds are x 5 to 5 and y 5 to 7.
            Rect2 b = layer("L9").First.First.Bounds;
            Assert.Equal(5, b.min.x, 5);
            Assert.Equal(5, b.max.x, 5);
            Assert.Equal(7, b.max.y, 5);
            Assert.Equal("SQ", cs.Blocks.First.Name);
        }

        [Fact]
        public void CoalesceJoinsEndsAndNestPolysPutsHolesFirst()
        {
            Contour c = new Contour();
            // The square's sides come in mixed order and direction, and the left side overshoots
            // to y 10.0005.
            c.Add(new LineSeg2(new Vector2(10, 0), new Vector2(10, 10)));
            c.Add(new LineSeg2(new Vector2(0, 0), new Vector2(10, 0)));
            c.Add(new LineSeg2(new Vector2(0, 10), new Vector2(10, 10)));
            c.Add(new LineSeg2(new Vector2(0, 0), new Vector2(0, 10.0005)));
            c.Add(new LineSeg2(new Vector2(20, 0), new Vector2(30, 0)));
            c.Add(new CircleSeg2(new Vector2(5, 5), 2));
            c.Add(new CircleSeg2(new Vector2(5, 5), 1));
            // The four sides join into one closed square across the 0.0005 gap. The separate line
            // and each circle stay polys of their own, four in all.
            c.Coalesce();
            Assert.Equal(4, c.Count);
            Poly2 square = c.First(p => p.Count == 4);
            Assert.False(square.Open);
            Assert.All(square, s => Assert.True(s.Next == null || (s.EndPoint - s.Next.StartPoint).Length < 0.001));
            // The open line comes first, then innermost before outermost: the radius-1 circle, the
            // radius-2 circle around it, and last the square enclosing both.
            c.NestPolys();
            Assert.Equal(30, c.First.Last.EndPoint.x);
            Assert.Equal(1, ((CircleSeg2)c.First.Next.First).Radius);
            Assert.Equal(2, ((CircleSeg2)c.First.Next.Next.First).Radius);
            Assert.Same(square, c.Polys.Last);
        }

        [Fact]
        public void LayerColourAndLinetypeSurviveDxf()
        {
            ContourSet cs = new ContourSet();
            Contour c = cs.FindCreate("L");
            c.Color = Color.Blue;
            c.PenStyle.DashPattern = new float[] { 4, 2 };
            c.Add(new LineSeg2(new Vector2(0, 0), new Vector2(1, 0)));
            // A layer with no segments.
            cs.FindCreate("Empty");
            string f = Path.Combine(dir, "layers.dxf");
            cs.SaveFile(f);
            ContourSet back = ContourSet.LoadFile(f, 0.001);
            // The empty layer is not read back, so only L remains, with its colour and dash.
            Contour l = back.Single();
            Assert.Equal(Color.Blue.ToArgb(), l.Color.ToArgb());
            Assert.Equal(new float[] { 4, 2 }, l.PenStyle.DashPattern);
            // This file holds only a linetype table and is read by DXFReader directly.
            File.WriteAllText(f, "0|SECTION|2|TABLES|0|TABLE|2|LTYPE|0|LTYPE|2|DOT|73|2|40|1|49|0|49|-1|0|ENDTAB|0|ENDSEC|0|EOF".Replace("|", "\n"));
            DXFReader dot = new DXFReader();
            dot.Load(f);
            Assert.Equal(new float[] { 2, 2 }, dot.PenStyleOfLinetypeName("DOT").DashPattern);
        }

        [Fact]
        public void CircleLineAndCutSegmentOperations()
        {
            CircleSeg2 cw = new CircleSeg2(new Vector2(0, 0), 2);
            // A new circle offset by 1 grows from radius 2 to 3; after Reverse it runs
            // counterclockwise, and the same offset shrinks it to 1.
            Assert.Equal(3, ((CircleSeg2)cw.Offset(1)).Radius);
            cw.Reverse();
            Assert.Equal(DIR.CCW, cw.Direction);
            Assert.Equal(1, ((CircleSeg2)cw.Offset(1)).Radius);
            Assert.Equal(DIR.CCW, ((CircleSeg2)cw.Clone()).Direction);
            CircleSeg2 inner = (CircleSeg2)cw.Offset(0.5);
            Assert.Equal(DIR.CCW, inner.Direction);
            Assert.Equal(1, ((CircleSeg2)inner.Offset(0.5)).Radius);
            // Offsetting radius 2 inward by 2 would leave radius 0, which gives null.
            Assert.Null(cw.Offset(2));
            // The two halves start at (2,0) and meet end to start, forming a full loop.
            List<Seg2> halves = cw.Bisect();
            Assert.Equal(new Vector2(2, 0), halves[0].StartPoint);
            Assert.Equal(halves[0].EndPoint, halves[1].StartPoint);
            Assert.Equal(halves[1].EndPoint, halves[0].StartPoint);
            // Steps of 90 degrees give four pieces, and the last closes back on the start.
            List<Seg2> tess = cw.Tessellate(90);
            Assert.Equal(4, tess.Count);
            Assert.Equal(tess[3].EndPoint, tess[0].StartPoint);
            Assert.True(tess[1].EndPoint.y > 0);

            LineSeg2 line = new LineSeg2(new Vector2(0, 0), new Vector2(4, 0));
            Assert.Equal(new Vector2(2, 0), line.Bisect()[0].EndPoint);
            // Offset by 1, the line along +x moves up to y = 1.
            Assert.Equal(1, line.Offset(1).StartPoint.y);
            Assert.Single(line.Intersect(new LineSeg2(new Vector2(1, -1), new Vector2(1, 1))));
            // A phantom segment gives no intersection even where it crosses.
            Assert.Empty(line.Intersect(new PhantomSeg2(new Vector2(1, -1), new Vector2(1, 1))));
            // The line passes through the circle's centre, so it crosses it twice, at x 1 and 3.
            Assert.Equal(2, line.Intersect(new CircleSeg2(new Vector2(2, 0), 1)).Count);

            CutSeg2 cut = new CutSeg2(new Vector2(1, -1), new Vector2(1, 1));
            // A cut segment likewise reports no intersection with the line it crosses.
            Assert.Empty(cut.Intersect(line));
            Assert.IsType<CutSeg2>(cut.Clone());
        }

        /// <summary>
        /// A view wired to a given set and tools, with helpers that turn world points into the
        /// pixel mouse events the tools receive.
        /// </summary>
        class View : GraphicViewControl
        {
            public View(ContourSet cs, params ToolBase[] tools)
            {
                Size = new Size(200, 200);
                GraphicData = cs;
                ToolSet set = new ToolSet();
                foreach (ToolBase t in tools)
                    set.Add(new ToolMap(t, MouseButtons.Left, MouseButtons.Left, Keys.None, Keys.None));
                ToolSet = set;
                // Fitting the set into the 200 by 200 control sets Transform, which At relies on.
                FitToWindow();
            }
            /// <summary>
            /// World points go through the view transform and are rounded to whole pixels, so an
            /// event lands within about a pixel of its target.
            /// </summary>
            Point At(Vector2 w) { Vector2 v = w.TransformPoint(Transform); return new Point((int)Math.Round(v.x), (int)Math.Round(v.y)); }
            public void ClickAt(Vector2 w)
            {
                Point p = At(w);
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            }
            public void Drag(Vector2 from, Vector2 to)
            {
                Point a = At(from), b = At(to);
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, a.X, a.Y, 0));
                // A single move between down and up, at the target, with the left button held.
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, b.X, b.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, b.X, b.Y, 0));
            }
            public void Key(Keys k) { OnKeyDown(new KeyEventArgs(k)); }
        }

        static T Find<T>(Control c) where T : class
        {
            // Depth-first search over the control, then each child in order.
            return c as T ?? c.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(x => x != null);
        }

        static ContourSet Square()
        {
            ContourSet cs = new ContourSet();
            Poly2 p = new Poly2();
            Vector2[] v = { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 10), new Vector2(0, 10) };
            for (int i = 0; i < 4; i++)
                p.AddLast(new LineSeg2(v[i], v[(i + 1) % 4]));
            cs.FindCreate("S").AddLast(p);
            return cs;
        }

        [Fact]
        public void SelectionHitTestPointsAndDelete()
        {
            ContourSet cs = Square();
            Poly2 p = cs.First.First;
            // (5,0.1) lies 0.1 from the bottom side, within the 0.5 reach.
            ISelection one = cs.HitTest(new Vector2(5, 0.1), 0.5);
            Assert.True(one.Contains(new ContourSelection(p.First)));
            // The centre is 5 from every side, beyond the reach.
            Assert.Null(cs.HitTest(new Vector2(5, 5), 0.5));
            ISelection two = one.Add(cs.HitTest(new Vector2(10.1, 5), 0.5));
            // Removing a selection from itself leaves nothing, which is returned as null.
            Assert.Null(two.Remove(two));
            // Only the bottom side lies wholly inside a rectangle that reaches y 5; the vertical
            // sides run up to 10.
            Assert.Same(p.First, ((ContourSelection)cs.HitTest(new Rect2(new Vector2(-1, -1), new Vector2(11, 5)))).Items.Single());
            cs.SelectionFilter = ContourSet.SelectionFilters.Vertices;
            // Under the vertex filter, (9.9,10) picks corner (10,10), the end vertex of the second
            // side.
            cs.Selection = cs.HitTest(new Vector2(9.9, 10), 0.5);
            Assert.Equal(new object[] { cs.First, p, p.First.Next, p.First.Next.EndVertex },
                ((ContourSelection)cs.Selection).DescendPathEnumerator().ToArray());
            // Deleting that corner merges the two sides that met there, leaving three segments
            // with the second now ending at (0,10).
            cs.DeleteSelection();
            Assert.Equal(3, p.Count);
            Assert.Equal(new Vector2(0, 10), p.First.Next.EndPoint);
            Assert.False(p.Open);
        }

        [Fact]
        public void DrawPlotDrawsOutlinesWhereFillWas()
        {
            ContourSet cs = Square();
            cs.First.First.HatchBrush.Type = BrushStyle.BrushType.SolidBrush;
            Func<Color> centre = () =>
            {
                using (Bitmap bmp = new Bitmap(40, 40))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    // The matrix maps world (x,y) to pixel (3x + 5, 35 - 3y), so the square covers
                    // pixels 5 to 35 and pixel (20,20) is its centre (5,5).
                    cs.Draw(g, new System.Drawing.Drawing2D.Matrix(3, 0, 0, -3, 5, 35));
                    return bmp.GetPixel(20, 20);
                }
            };
            Assert.Equal(Color.Black.ToArgb(), centre().ToArgb());
            cs.DrawPlot = true;
            // In plot mode only outlines are drawn, so the centre stays white.
            Assert.Equal(Color.White.ToArgb(), centre().ToArgb());
        }

        [Fact]
        public void FormJoinsViewGridPreferencesMenusAndRecentFiles()
        {
            string f = Dxf("0|LINE|8|A|10|0|20|0|11|10|21|0|0|CIRCLE|8|B|10|20|20|0|40|2|");
            List<string> opened = new List<string>();
            using (ContourViewForm form = new ContourViewForm())
            {
                // Added before Show. The next entry becomes first, so index 1 of the submenu is
                // this file.
                form.fileMRU.AddEntry(f);
                form.Show();
                Application.DoEvents();
                form.fileMRU.AddEntry(Path.Combine(dir, "other.dxf"));
                // Clicking the DXF's entry in the first drop-down's first menu opens it in the
                // view.
                form.toolStrip1.Items.OfType<ToolStripDropDownButton>().First()
                    .DropDownItems.OfType<ToolStripMenuItem>().First().DropDownItems[1].PerformClick();
                GraphicViewControl cvc = Find<GraphicViewControl>(form);
                ContourSet cs = (ContourSet)cvc.GraphicData;
                Assert.Equal(2, cs.Contours.Count);

                CircleSeg2 circle = (CircleSeg2)cs.Contours.Last.First.First;
                cs.Selection = new ContourSelection(circle);
                // Selecting in the set moves the property grid to the selected item.
                Assert.Same(circle, form.propertyGrid1.SelectedGridItem.Value);
                form.Ascend();
                Assert.Equal("Segments", form.propertyGrid1.SelectedGridItem.Label);
                // Selecting the parent row in the grid selects that poly back in the set.
                form.propertyGrid1.SelectedGridItem = form.propertyGrid1.SelectedGridItem.Parent;
                Assert.True(cs.Selection.Contains(new ContourSelection(cs.Contours.Last.First)));

                cs.Selection = new ContourSelection(circle);
                form.propertyGrid1.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "Find DXFItem").PerformClick();
                // Find DXFItem shows the DXF entity the circle came from; Find graphic element
                // leads back to the circle.
                Assert.IsType<DXFCircle>(form.propertyGrid1.SelectedGridItem.Value);
                form.propertyGrid1.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "Find graphic element").PerformClick();
                Assert.True(cs.Selection.Contains(new ContourSelection(circle)));
                GridItem row = form.propertyGrid1.SelectedGridItem;
                form.propertyGrid1.SelectedGridItem = row.Parent;
                // Moving off the row and back reselects it in the grid before its context menu is
                // used.
                form.propertyGrid1.SelectedGridItem = row;
                // answer the parameter prompt with its default (0), then close the window that shows the result
                Timer answer = new Timer { Interval = 100, Enabled = true };
                // Each tick closes every other visible form with OK, so windows a command opens
                // and waits on do not block the test.
                answer.Tick += (o, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(x => x != form && x.Visible).ToList())
                    {
                        opened.Add(open.GetType().Name);
                        open.DialogResult = DialogResult.OK;
                        open.Close();
                    }
                };
                // Deleted first, so the check below sees a file written during this Offset run.
                File.Delete(@"C:\ContourViewFormSettings.xml");
                form.propertyGrid1.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "Offset").PerformClick();
                // Offset opened its parameter prompt, then a window showing the result.
                Assert.Equal(new[] { "PropertyBrowser", "ContourViewForm" }, opened);
                Assert.Contains("<Settings>", File.ReadAllText(@"C:\ContourViewFormSettings.xml"));
                form.propertyGrid1.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "OnDraw").PerformClick();
                answer.Dispose();
                // The failed invoke is shown in the first status item instead of throwing.
                Assert.StartsWith("Invoke Error: OnDraw", Find<StatusStrip>(form).Items[0].Text);

                // Points mode switches the set to selecting vertices, and preferences write
                // through to the set.
                form.PointsMode = true;
                Assert.Equal(ContourSet.SelectionFilters.Vertices, cs.SelectionFilter);
                form.Preferences["DrawPlot"].Value = true;
                Assert.True(cs.DrawPlot);
                form.Close();
            }
        }

        [Fact]
        public void SettingsKeepRecentFilesForTheNextForm()
        {
            string f = Dxf("0|LINE|8|A|10|0|20|0|11|10|21|0|");
            // An empty stored value makes the first form start fresh; the same settings object is
            // then handed to the second form.
            FMContour.Properties.Settings settings = new FMContour.Properties.Settings { ContourViewFormSettings = "" };
            // Read through reflection because the field is not public.
            FieldInfo pd = typeof(ContourViewForm).GetField("ParameterDictionary", BindingFlags.NonPublic | BindingFlags.Instance);
            // Writes, in binary form, a dictionary with one entry whose only value is v.
            Action<object> save = v => { using (FileStream fs = File.Create(@"C:\ParameterDictionary.xml")) new BinaryFormatter().Serialize(fs, new Dictionary<string, object[]> { { "a", new[] { v } } }); };
            save("x");
            using (ContourViewForm form = new ContourViewForm(settings, nameof(settings.ContourViewFormSettings)))
            {
                form.fileMRU.AddEntry(f);
                form.Show();
                Application.DoEvents();
                form.Preferences["DrawPlot"].Value = true;
                // The string value is accepted, so the dictionary holds one entry.
                Assert.Single((Dictionary<string, object[]>)pd.GetValue(form));
                form.Close();
            }
            save(new Version());  // not a type the dictionary holds: it is not read
            using (ContourViewForm form = new ContourViewForm(settings, nameof(settings.ContourViewFormSettings)))
            {
                form.Show();
                Application.DoEvents();
                // With a Version inside, the file is not taken, so the dictionary stays empty.
                Assert.Empty((Dictionary<string, object[]>)pd.GetValue(form));
                // The recent file and the DrawPlot preference return from the shared settings, and
                // the form reopens that file, which has one contour.
                Assert.Equal(f, form.fileMRU.FileNames[0]);
                ContourSet cs = (ContourSet)Find<GraphicViewControl>(form).GraphicData;
                Assert.Equal(1, cs.Contours.Count);
                Assert.True(cs.DrawPlot);
                form.Close();
            }
        }

        [Fact]
        public void EditingToolsInsertDeleteAndDrawPaths()
        {
            ContourSet cs = Square();
            Poly2 p = cs.First.First;
            View v = new View(cs, new ToolPointInsert());
            // Dragging the middle of the bottom side down by 2 inserts a vertex: five sides, with
            // the new corner near (5,-2) within pixel rounding.
            v.Drag(new Vector2(5, 0), new Vector2(5, -2));
            Assert.Equal(5, p.Count);
            Assert.True((p.First.EndPoint - new Vector2(5, -2)).Length < 0.2);
            Assert.Equal(p.First.EndPoint, p.First.Next.StartPoint);

            // Clicking the new vertex removes it, restoring a straight bottom side ending at
            // (10,0).
            new View(cs, new ToolPointDelete()).ClickAt(p.First.EndPoint);
            Assert.Equal(4, p.Count);
            Assert.Equal(new Vector2(10, 0), p.First.EndPoint);

            View d = new View(cs, new ToolPathCreate());
            // Three clicks lay two segments of a path in a new, last contour.
            d.ClickAt(new Vector2(0, 20));
            d.ClickAt(new Vector2(10, 20));
            d.ClickAt(new Vector2(10, 30));
            Poly2 path = cs.Contours.Last.First;
            // Escape ends the path and leaves it open.
            d.Key(Keys.Escape);
            Assert.Equal(2, path.Count);
            Assert.True(path.Open);
            // Starting at the path's end and clicking its start adds a third side and closes it.
            d.ClickAt(new Vector2(10, 30));
            d.ClickAt(new Vector2(0, 20));
            Assert.Equal(3, path.Count);
            Assert.False(path.Open);
        }

        /// <summary>A unifont, above 10: A = a 10 high, 6 wide open box (advance 8), O = a circle of radius 4 (advance 12).</summary>
        static string Unifont()
        {
            MemoryStream m = new MemoryStream();
            BinaryWriter w = new BinaryWriter(m);
            w.Write(System.Text.Encoding.ASCII.GetBytes("AutoCAD-86 unifont 1.0\r\n\x1A"));
            w.Write(3);
            w.Write((ushort)8);
            w.Write(new byte[] { (byte)'T', 0, 10, 2, 0, 0, 0, 0 });
            // Each glyph is written as its first byte widened to a ushort, then its length, then
            // all its bytes.
            foreach (byte[] g in new[] { new byte[] { 65, 0, 1, 0xA4, 0x60, 0xAC, 2, 0x20, 0 }, new byte[] { 79, 0, 2, 8, 4, 0, 1, 0x0A, 4, 0x40, 2, 8, 8, 0, 0 } })
            {
                w.Write((ushort)g[0]);
                w.Write((ushort)g.Length);
                w.Write(g);
            }
            string name = Path.Combine(dir, "t.shx");
            File.WriteAllBytes(name, m.ToArray());
            return name;
        }

        [Fact]
        public void ShxTextDrawsStrokesAndShxFileOpensAsGlyphs()
        {
            string shx = Unifont();
            // Two texts on layer A: "AO" at height 20, and "A" aligned horizontally (72 = 1) on
            // (0,0).
            ContourSet cs = ContourSet.LoadFile(Dxf("0|TEXT|8|A|10|0|20|0|40|20|1|AO|0|TEXT|8|A|10|0|20|0|40|20|1|A|72|1|11|0|21|0|", "",
                "0|TABLE|2|STYLE|0|STYLE|2|STANDARD|3|" + shx + "|0|ENDTAB|"), 0.001);
            VTextSeg2[] t = Segs(cs.First).OfType<VTextSeg2>().ToArray();
            Rect2 b = t[0].Bounds;
            // Height 20 over a font 10 above its baseline doubles every unit: advances 8 and 12
            // give width 40, and the top is 20.
            Assert.Equal(new[] { 0.0, 40, -8, 20 }, new[] { b.min.x, b.max.x, b.min.y, b.max.y }.Select(v => Math.Round(v, 3)));
            // Centred, the doubled A box of width 12 spans -6 to 6.
            Assert.Equal(-6, t[1].Bounds.min.x, 3);
            using (Bitmap bmp = new Bitmap(100, 60))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                // Scale 2 with y flipped, so the baseline falls on pixel row 45.
                t[0].Draw(new DrawContext(g, new System.Drawing.Drawing2D.Matrix(2, 0, 0, -2, 5, 45)));
                // Only strokes are drawn, so dark pixels are few but present.
                Assert.InRange(Enumerable.Range(0, 6000).Count(i => bmp.GetPixel(i % 100, i / 100).R < 128), 50, 2000);
                // Pixel (20,35) is world (7.5,5), inside A's box, which an outline leaves white.
                Assert.True(bmp.GetPixel(20, 35).R > 128);
            }
            // The font file opened by itself gives one contour per glyph, named by its character.
            ContourSet glyphs = ContourSet.LoadFile(shx, 0.001);
            Assert.Equal(new[] { "A", "O" }, glyphs.Select(c => c.Name));
            // A's open box is three segments.
            Assert.Equal(3, glyphs.First.First.Count);
            // The glyphs are laid side by side, so A ends left of where O starts.
            Assert.True(glyphs.First.Bounds.max.x < glyphs.Contours.Last.Bounds.min.x);
        }

        [Fact]
        public void WmfOpensAsContoursAndReportsRecords()
        {
            MemoryStream m = new MemoryStream();
            BinaryWriter w = new BinaryWriter(m);
            Action<short[]> words = a => { foreach (short x in a) w.Write(x); };
            // Each record's size, in 16-bit words, counts its own 32-bit size field, the function
            // word and the parameters.
            Action<int, short[]> rec = (fn, a) => { w.Write(3 + a.Length); w.Write((ushort)fn); words(a); };
            w.Write(0x9AC6CDD7u);
            w.Write(new byte[18]);
            words(new short[] { 1, 9, 0x300, 0, 0, 0, 0, 0, 0 });
            rec(0x02FA, new short[] { 0, 1, 0, 0xFF, 0 }); // CreatePenIndirect, red
            rec(0x012D, new short[] { 0 }); // SelectObject
            // A point count, then (0,0), (10,0) and (10,10); y is flipped on reading, so the last
            // line ends at (10,-10).
            rec(0x0325, new short[] { 3, 0, 0, 10, 0, 10, 10 }); // Polyline
            // Ellipse parameters run bottom, right, top, left, so the box 20 to 30 both ways gives
            // a circle of radius 5, centred at (25,-25) after the flip.
            rec(0x0418, new short[] { 30, 30, 20, 20 }); // Ellipse
            rec(0x0817, new short[8]); // Arc
            rec(0, new short[0]);
            string name = Path.Combine(dir, "t.wmf");
            File.WriteAllBytes(name, m.ToArray());
            ContourSet cs = ContourSet.LoadFile(name, 0.001);
            Seg2[] segs = Segs(cs.First);
            Assert.Equal(new Vector2(10, -10), segs.OfType<LineSeg2>().Last().EndPoint);
            CircleSeg2 circle = segs.OfType<CircleSeg2>().Single();
            Assert.Equal(5, circle.Radius, 6);
            Assert.Equal(new Vector2(25, -25), circle.Center);
            Assert.Equal(Color.Red.ToArgb(), cs.First.First.Color.ToArgb());
            // The Arc, the fifth record written, is reported with 5.
            Assert.Matches("^5: .*Arc", cs.LoadErrors.Single());
        }
    }
}
