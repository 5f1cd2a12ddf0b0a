using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using FMDxf;
using FMGeometry;
using FMGraphics;
using FMLList;
using FMXml;

namespace FMContour {
    /// <summary>
    /// A chain of segments, each starting where the one before ends; closed when the last ends
    /// within Closeness of where the first starts.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Poly2 : LListNode<Poly2>, IEnumerable<Seg2> {
        private double closeness = 0.001;

        public Poly2() {
            Segments = new LList<Seg2>();
            Color = DrawContext.NonColor;
            PenStyle = new PenStyle();
            HatchBrush = new BrushStyle();
            Visible = true;
        }

        [SerializableProperty]
        public LList<Seg2> Segments { get; private set; }

        [Browsable(false)]
        public Contour Contour { get; internal set; }

        [SerializableProperty]
        public Color Color { get; set; }
        [SerializableProperty]
        public PenStyle PenStyle { get; set; }
        [SerializableProperty]
        public BrushStyle HatchBrush { get; set; }
        [SerializableProperty]
        [DefaultValue(0f)]
        public float LineWidth { get; set; }
        /// <summary>Draws the poly as one path of LineWidth, as a wide polyline is drawn.</summary>
        [SerializableProperty]
        [DefaultValue(false)]
        public bool RenderAsPath { get; set; }
        [SerializableProperty]
        [DefaultValue(true)]
        public bool Visible { get; set; }
        [Browsable(false)]
        public object Tag { get; set; }

        /// <summary>The contour's Closeness when the poly is in one, else its own.</summary>
        [SerializableProperty]
        public double Closeness {
            get { return Contour != null ? Contour.Closeness : closeness; }
            set { closeness = value; }
        }

        [Browsable(false)]
        public Seg2 First { get { return Segments.First; } }
        [Browsable(false)]
        public Seg2 Last { get { return Segments.Last; } }
        [Browsable(false)]
        public int Count { get { return Segments.Count; } }

        /// <summary>A lone atomic segment (a circle) is closed.</summary>
        [Browsable(false)]
        public bool Open {
            get {
                if (Count == 0) {
                    return true;
                }
                if (Count == 1 && First.IsAtomic) {
                    return false;
                }
                return (Last.EndPoint - First.StartPoint).Length > Closeness;
            }
        }

        [Browsable(false)]
        public Rect2 Bounds {
            get { return Segments.Aggregate(Rect2.Empty, (r, s) => r.Union(s.Bounds)); }
        }

        public void AddFirst(Seg2 seg) {
            Segments.AddFirst(seg);
            seg.Poly = this;
        }

        public void AddLast(Seg2 seg) {
            Segments.AddLast(seg);
            seg.Poly = this;
        }

        public void Remove(Seg2 seg) {
            if (Segments.Remove(seg)) {
                seg.Poly = null;
            }
        }

        /// <summary>Removes the segment; a poly left empty leaves its contour.</summary>
        internal void Delete(Seg2 seg) {
            Remove(seg);
            if (Count == 0 && Contour != null) {
                Contour.Polys.Remove(this);
            }
        }

        /// <summary>
        /// Puts the halves of seg in its place; they keep its colour and styles.
        /// </summary>
        public void BisectSeg(Seg2 seg) {
            List<Seg2> halves = seg.Bisect();
            if (halves == null) {
                return;
            }
            foreach (Seg2 h in halves) {
                h.Color = seg.Color;
                h.PenStyle = seg.PenStyle;
                h.BrushStyle = seg.BrushStyle;
                h.LineWidth = seg.LineWidth;
                h.Visible = seg.Visible;
                h.Tag = seg.Tag;
                Segments.AddBefore(seg, h);
                h.Poly = this;
            }
            Remove(seg);
        }

        /// <summary>Runs the other way: the segments in reverse order, each reversed.</summary>
        public void Reverse() {
            foreach (Seg2 s in Segments.ToList()) {
                s.Reverse();
                Segments.AddFirst(s);
            }
        }

        public void Scale(Vector2 v) {
            foreach (Seg2 s in Segments) {
                s.Scale(v);
            }
        }

        public void Transform(Matrix m) {
            foreach (Seg2 s in Segments) {
                s.Transform(m);
            }
        }

        /// <summary>Where a point lies against the closed poly, by crossings of its outline.</summary>
        public CONTAIN Contains(Vector2 pt) {
            if (Count == 1 && First.IsAtomic) {
                return First.Contains(pt);
            }
            List<Vector2> pts = new List<Vector2>();
            foreach (Seg2 s in Segments) {
                List<Seg2> parts = s.Tessellate(5);
                if (parts == null) {
                    pts.Add(s.StartPoint);
                }
                else {
                    pts.AddRange(parts.Select(p => p.StartPoint));
                }
            }
            bool inside = false;
            for (int i = 0, j = pts.Count - 1; i < pts.Count; j = i++) {
                Vector2 a = pts[i], b = pts[j];
                if (new Line2(a, b).Length > 0 && pt.DistanceToLineSegment(new Line2(a, b)) <= Closeness) {
                    return CONTAIN.on;
                }
                if ((a.y > pt.y) != (b.y > pt.y) && pt.x < (b.x - a.x) * (pt.y - a.y) / (b.y - a.y) + a.x) {
                    inside = !inside;
                }
            }
            return inside ? CONTAIN.inside : CONTAIN.outside;
        }

        public Poly2 Clone() {
            Poly2 p = new Poly2();
            foreach (Seg2 s in Segments) {
                p.AddLast(s.Clone());
            }
            p.Color = Color;
            p.PenStyle = PenStyle;
            p.HatchBrush = HatchBrush;
            p.LineWidth = LineWidth;
            p.RenderAsPath = RenderAsPath;
            p.Visible = Visible;
            p.closeness = Closeness;
            p.Tag = Tag;
            return p;
        }

        /// <summary>The outline in world coordinates.</summary>
        public GraphicsPath GetPath() {
            GraphicsPath gp = new GraphicsPath();
            foreach (Seg2 s in Segments) {
                s.Plot(gp);
            }
            if (!Open) {
                gp.CloseFigure();
            }
            return gp;
        }

        /// <summary>
        /// A hatched poly is filled; one rendered as a path is drawn as one wide outline; else (and
        /// always in Draw Plot mode) each segment draws itself.
        /// </summary>
        public void Draw(DrawContext dc) {
            if (!Visible) {
                return;
            }
            DrawContext d = dc.With(Color, PenStyle, LineWidth, dc.IsSelected(this));
            bool filled = HatchBrush.Type == BrushStyle.BrushType.SolidBrush;
            bool outlined = !d.DrawPlot && (filled || RenderAsPath);
            if (outlined) {
                using (GraphicsPath gp = GetPath()) {
                    gp.Transform(d.Transform);
                    if (filled) {
                        d.Graphics.FillPath(d.GetBrush(), gp);
                    }
                    if (RenderAsPath) {
                        d.Graphics.DrawPath(d.GetPen(), gp);
                    }
                }
            }
            // the segments themselves draw only where no path stands for them, or to show their vertices
            if (outlined && !d.DrawVertexes) {
                return;
            }
            foreach (Seg2 s in Segments) {
                s.Draw(d);
            }
        }

        /// <summary>
        /// Lines and arcs without styles of their own go out as one LWPOLYLINE (bulges, width, closed
        /// flag), or as a HATCH of their edges when the poly is filled; other segments write their own
        /// entities.
        /// </summary>
        internal void SaveDXF(DXFWriter dxf) {
            string layer = Contour == null ? null : Contour.Name;
            bool plain = Count > 0 && Segments.All(s => (s is ArcSeg2 || s is LineSeg2 && !(s is PhantomSeg2))
                && s.Color.IsEmpty && !s.PenStyle.Enabled && s.LineWidth == 0);
            if (!plain) {
                foreach (Seg2 s in Segments) {
                    s.SaveDXF(dxf);
                }
                return;
            }
            bool closed = !Open;
            if (closed && HatchBrush.Type == BrushStyle.BrushType.SolidBrush) {
                dxf.AddEntity(Hatch(), layer, Color, PenStyle);
                return;
            }
            List<DXFLWPolyPoint> pts = new List<DXFLWPolyPoint>();
            foreach (Seg2 s in Segments) {
                DXFLWPolyPoint pp = new DXFLWPolyPoint();
                pp.Vertex = s.StartPoint;
                if (s is ArcSeg2) {
                    Arc2 arc = (Arc2)(ArcSeg2)s;
                    pp.Bulge = Math.Tan(arc.SweepAngle * Math.PI / 720) * (arc.dir == DIR.CW ? -1 : 1);
                }
                pts.Add(pp);
            }
            if (!closed) {
                pts.Add(new DXFLWPolyPoint { Vertex = Last.EndPoint });
            }
            DXFLWPolyline pl = new DXFLWPolyline();
            pl.LWPolyPoints = pts.ToArray();
            pl.Flags = closed ? 1 : 0;
            pl.ConstantWidth = RenderAsPath ? LineWidth : 0;
            dxf.AddEntity(pl, layer, Color, PenStyle);
        }

        private DXFHatch Hatch() {
            DXFHatch h = new DXFHatch();
            h.SolidFillFlag = 1;
            h.AssociativityFlag = 1;
            h.CntBoundaryLoops = 1;
            h.BoundaryPathTypeFlag = 1;
            h.HatchPatternType = 1;
            h.StartEndPoints = Segments.Select(s => new DXFStartEndPoints { EdgeType = 1, StartPoint = s.StartPoint, EndPoint = s.EndPoint }).ToArray();
            return h;
        }

        public IEnumerator<Seg2> GetEnumerator() {
            return Segments.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public override string ToString() {
            return string.Format("Poly ({0} segments{1})", Count, Open ? "" : ", closed");
        }
    }
}
