/*
 * Keeps the drawing's layer contours and, apart from them, the block contours that INSERT
 * references draw. Hit tests and drawing walk only Contours. The Selection property holds what the
 * view picked, and setting it raises SelectionChanged, while deletions and DrawPlot raise
 * ContourChanged for a repaint. Files are read and written by extension; a .cxf load is followed
 * by Relink, which restores the owner links that vertices, selection paths and deletion climb.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;

using FMDxf;
using FMGeometry;
using FMGraphicView;
using FMLList;
using FMProperty;
using FMXml;

namespace FMContour {
    /// <summary>
    /// The contours of a drawing, as the graphic view shows them: loaded from and saved to a file,
    /// drawn, hit-tested and selected.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ContourSet : IGraphicData, IEnumerable<Contour> {
        public enum SelectionFilters { Vectors, Vertices }
        public enum Highlights { None, Leaf }

        /// <summary>
        /// Marked NonSerialized so that binary serialization leaves the selection out.
        /// </summary>
        [NonSerialized]
        private ISelection selection;
        private bool drawPlot;

        /// <summary>
        /// Registers expandable type descriptions for the contour, poly and segment lists so the
        /// property grid can open them. A static constructor runs once, before the type is first
        /// used.
        /// </summary>
        static ContourSet() {
            ExpandableTypeDescriptionProvider<LList<Contour>>.AddProvider();
            ExpandableTypeDescriptionProvider<LList<Poly2>>.AddProvider();
            ExpandableTypeDescriptionProvider<LList<Seg2>>.AddProvider();
        }

        public ContourSet() {
            Contours = new LList<Contour>();
            // New layers and blocks copy this value when they are created; changing it later
            // leaves existing contours as they are.
            Closeness = 0.001;
        }

        [SerializableProperty]
        public LList<Contour> Contours { get; private set; }
        /// <summary>
        /// The contours that INSERTs refer to; null until the first is created. Kept out of the grid,
        /// whose walk to a selected element takes the first contour list it meets.
        /// </summary>
        [SerializableProperty]
        [Browsable(false)]
        public LList<Contour> Blocks { get; private set; }
        [SerializableProperty]
        public double Closeness { get; set; }
        /// <summary>The loaded DXF file's item tree, for the property grid.</summary>
        public List<DXFItem> dxf { get; set; }
        [Browsable(false)]
        public List<string> LoadErrors { get; set; }
        /// <summary>Draws the plotter's path instead of the outlines; a change repaints.</summary>
        [Browsable(false)]
        public bool DrawPlot {
            get { return drawPlot; }
            set {
                drawPlot = value;
                OnContourChanged();
            }
        }
        [Browsable(false)]
        public SelectionFilters SelectionFilter { get; set; }
        [Browsable(false)]
        public Highlights DrawHighlights { get; set; }

        public event EventHandler SelectionChanged;
        public event EventHandler ContourChanged;

        [Browsable(false)]
        public ISelection Selection {
            get { return selection; }
            // The event is raised on every set, even when the value is unchanged.
            set {
                selection = value;
                if (SelectionChanged != null) {
                    SelectionChanged(this, EventArgs.Empty);
                }
            }
        }

        [Browsable(false)]
        public Contour First { get { return Contours.First; } }

        public void AddLast(Contour contour) {
            Contours.AddLast(contour);
        }

        /// <summary>The contour of that layer name, created at the end when there is none.</summary>
        public Contour FindCreate(string layerName) {
            // Layer names match without regard to case, so "Walls" and "WALLS" share one contour.
            Contour c = Contours.Find(o => string.Equals(o.Name, layerName, StringComparison.OrdinalIgnoreCase));
            if (c == null) {
                c = new Contour { Name = layerName, Closeness = Closeness };
                Contours.AddLast(c);
            }
            return c;
        }

        public Contour CreateBlock(string name) {
            // Each call appends a new block, even when that name is already present.
            if (Blocks == null) {
                Blocks = new LList<Contour>();
            }
            Contour c = new Contour { Name = name, Closeness = Closeness };
            Blocks.AddLast(c);
            return c;
        }

        public void OnContourChanged() {
            if (ContourChanged != null) {
                ContourChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>A vertex about to be deleted leaves the selection.</summary>
        public void OnVertexDeleted(ContourSelection sel) {
            if (Selection != null) {
                // A ContourSelection's Remove gives null once nothing is left, which clears the
                // selection and still raises SelectionChanged.
                Selection = Selection.Remove(sel);
            }
        }

        /// <summary>Deletes every selected vertex, segment, poly and contour.</summary>
        public void DeleteSelection() {
            ContourSelection sel = Selection as ContourSelection;
            if (sel == null) {
                return;
            }
            // Items are dispatched by type, and a segment or poly without an owner is skipped.
            // Deleting a vertex may edit neighbouring segments; for example, EndVertex pulls its
            // segment out to the next one's end.
            foreach (object o in sel.Items) {
                if (o is Vertex) {
                    ((Vertex)o).Delete();
                }
                else if (o is Seg2 && ((Seg2)o).Poly != null) {
                    ((Seg2)o).Poly.Delete((Seg2)o);
                }
                else if (o is Poly2 && ((Poly2)o).Contour != null) {
                    ((Poly2)o).Contour.Polys.Remove((Poly2)o);
                }
                else if (o is Contour) {
                    Contours.Remove((Contour)o);
                }
            }
            // The selection is cleared only after all the deletions, then one ContourChanged
            // triggers the repaint.
            Selection = null;
            OnContourChanged();
        }

        /// <summary>Whether o is this set or lies anywhere in it, blocks included.</summary>
        public bool Contains(object o) {
            // Climbs from a segment to its poly and then its contour, and looks for the contour in
            // both Contours and Blocks. A missing owner anywhere on the way gives false.
            if (o == this) {
                return true;
            }
            if (o is Seg2) {
                return ((Seg2)o).Poly != null && Contains(((Seg2)o).Poly);
            }
            if (o is Poly2) {
                return ((Poly2)o).Contour != null && Contains(((Poly2)o).Contour);
            }
            Contour c = o as Contour;
            return c != null && (Contours.Contains(c) || Blocks != null && Blocks.Contains(c));
        }

        private IEnumerable<Seg2> VisibleSegs(bool visibleOnly) {
            // With visibleOnly, a hidden contour or poly hides everything it holds. Blocks are not
            // walked, so block segments are reached only through the Block references placed in
            // contours.
            return from c in Contours where c.Visible || !visibleOnly
                   from p in c where p.Visible || !visibleOnly
                   from s in p where s.Visible || !visibleOnly
                   select s;
        }

        private static IEnumerable<Vertex> Vertices(Seg2 s) {
            // A segment with both kinds yields three vertices (start, end, then centre); one with
            // neither yields none.
            if (s.HasEndVertices) {
                yield return s.StartVertex;
                yield return s.EndVertex;
            }
            if (s.HasCenterVertex) {
                yield return s.CenterVertex;
            }
        }

        /// <summary>The distance to the nearest segment, MaxValue when there is none.</summary>
        public double NearestSeg(Vector2 pt, out Seg2 seg, bool visibleOnly) {
            seg = null;
            double best = double.MaxValue;
            foreach (Seg2 s in VisibleSegs(visibleOnly)) {
                double d = s.DistanceToPoint(pt);
                // Strict < keeps the first of equally near segments. A Block counts as one
                // segment, measured to its nearest placed segment.
                if (d < best) {
                    best = d;
                    seg = s;
                }
            }
            return best;
        }

        /// <summary>The distance to the nearest vertex, MaxValue when there is none.</summary>
        public double NearestVertex(Vector2 pt, out Vertex vertex, bool visibleOnly) {
            vertex = null;
            double best = double.MaxValue;
            foreach (Vertex v in VisibleSegs(visibleOnly).SelectMany(Vertices)) {
                // Same scan over vertex points. With no segments, vertex stays null and MaxValue
                // is returned.
                double d = (v.Point - pt).Length;
                if (d < best) {
                    best = d;
                    vertex = v;
                }
            }
            return best;
        }

        // IGraphicData ----------------------------------------------------------

        [Browsable(false)]
        public Rect2 Bounds {
            // Hidden contours are left out; with none visible, the result is Rect2.Empty.
            get { return Contours.Where(c => c.Visible).Aggregate(Rect2.Empty, (r, c) => r.Union(c.Bounds)); }
        }

        /// <summary>The segment or vertex (by SelectionFilter) nearest to pt within distance.</summary>
        public ISelection HitTest(Vector2 pt, double distance) {
            // The filter decides which kind of hit is sought. The distance limit is inclusive, and
            // a miss gives null rather than an empty selection.
            if (SelectionFilter == SelectionFilters.Vertices) {
                Vertex v;
                return NearestVertex(pt, out v, true) <= distance ? new ContourSelection(v) : null;
            }
            Seg2 s;
            return NearestSeg(pt, out s, true) <= distance ? new ContourSelection(s) : null;
        }

        /// <summary>The segments, or vertices, that lie inside rect.</summary>
        public ISelection HitTest(Rect2 rect) {
            // Cast gives both branches the type IEnumerable<object>. A segment counts only when
            // its whole bounds lie inside rect, and a vertex when its point does.
            List<object> hits = (SelectionFilter == SelectionFilters.Vertices
                ? VisibleSegs(true).SelectMany(Vertices).Where(v => rect.Contains(v.Point)).Cast<object>()
                : VisibleSegs(true).Where(s => rect.Contains(s.Bounds))).ToList();
            return hits.Count == 0 ? null : new ContourSelection(hits);
        }

        public void Draw(Graphics g, Matrix transform) {
            // With highlights off, no selection is used, so nothing draws highlighted.
            ContourSelection sel = DrawHighlights == Highlights.None ? null : Selection as ContourSelection;
            DrawContext dc = new DrawContext(g, transform);
            // Vertex markers show only while vertices are being picked.
            dc.DrawVertexes = SelectionFilter == SelectionFilters.Vertices;
            dc.IsSelected = o => sel != null && sel.Contains(o);
            dc.DrawPlot = DrawPlot;
            foreach (Contour c in Contours) {
                c.Draw(dc);
            }
            // Selected vertices are drawn last, over the contours, 2 pixels wide in the highlight
            // colour.
            if (sel != null) {
                foreach (Vertex v in sel.Items.OfType<Vertex>()) {
                    v.Point.Draw(g, new Pen(dc.HighlightColor, 2), null, transform);
                }
            }
        }

        // Files ----------------------------------------------------------------

        internal void SaveDXF(DXFWriter dxf) {
            foreach (Contour c in Contours) {
                c.SaveDXF(dxf);
            }
        }

        /// <summary>Saves as DXF or, for .cxf, as the contour XML file.</summary>
        public void SaveFile(string name) {
            // The extension is compared in lower case, so ".DXF" works too; any other extension
            // throws.
            switch (Path.GetExtension(name).ToLowerInvariant()) {
                case ".dxf":
                    new DXFWriter(this).SaveDXF(name);
                    break;
                case ".cxf":
                    XmlSerializer2.SaveFile(name, this);
                    break;
                default:
                    throw new NotSupportedException("unsupported file type: " + name);
            }
        }

        /// <summary>Loads a .dxf, .cxf, .shx (unifont) or .wmf file.</summary>
        public static ContourSet LoadFile(string name, double closeness) {
            switch (Path.GetExtension(name).ToLowerInvariant()) {
                case ".dxf":
                    DXFReader reader = new DXFReader();
                    // The reader's section tree is kept for the property grid.
                    ContourSet cs = reader.LoadDXF(name, closeness);
                    cs.dxf = new List<DXFItem> { reader.Sections };
                    return cs;
                case ".cxf":
                    // A .cxf keeps the Closeness saved in it, so the closeness argument is not
                    // used for it; Relink runs on the result before it is returned.
                    return XmlSerializer2.LoadFile<ContourSet>(name).Relink();
                case ".shx":
                    return ShxFont.Load(name).ToContourSet(closeness);
                case ".wmf":
                    return WmfReader.Load(name, closeness);
                default:
                    throw new NotSupportedException("unsupported file type: " + name);
            }
        }

        /// <summary>Sets each element's owner after the lists were filled from a file.</summary>
        private ContourSet Relink() {
            // Blocks are relinked too, so Contains and deletion work for block contours. A null
            // Blocks means the file held none.
            foreach (Contour c in Blocks == null ? Contours : Contours.Concat(Blocks)) {
                foreach (Poly2 p in c) {
                    p.Contour = c;
                    foreach (Seg2 s in p) {
                        s.Poly = p;
                    }
                }
            }
            return this;
        }

        public IEnumerator<Contour> GetEnumerator() {
            return Contours.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public override string ToString() {
            return string.Format("ContourSet ({0} contours)", Contours.Count);
        }
    }
}
