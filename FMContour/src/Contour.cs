/*
 * Groups polys under one name with the colour, pen style, visibility and Closeness they draw and
 * join with. AddLast sets each poly's back link to this contour, which selection paths and
 * deletion climb. Coalesce merges open polys end to end, NestPolys reorders them for cutting, and
 * Draw hands every poly a context carrying this contour's settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

using FMGeometry;
using FMLList;
using FMXml;

namespace FMContour {
    /// <summary>
    /// A named group of polys, such as the polys of one DXF layer or of one block.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Contour : LListNode<Contour>, IEnumerable<Poly2> {
        public Contour() {
            Polys = new LList<Poly2>();
            Color = DrawContext.NonColor;
            PenStyle = new PenStyle();
            Visible = true;
            Closeness = 0.001;
        }

        [SerializableProperty]
        public string Name { get; set; }
        [SerializableProperty]
        public LList<Poly2> Polys { get; private set; }
        [SerializableProperty]
        public Color Color { get; set; }
        [SerializableProperty]
        public PenStyle PenStyle { get; set; }
        [SerializableProperty]
        [DefaultValue(true)]
        public bool Visible { get; set; }
        /// <summary>How near two ends must be to count as joined.</summary>
        [SerializableProperty]
        public double Closeness { get; set; }
        [Browsable(false)]
        public object Tag { get; set; }

        [Browsable(false)]
        public Poly2 First { get { return Polys.First; } }
        [Browsable(false)]
        public int Count { get { return Polys.Count; } }

        [Browsable(false)]
        public Rect2 Bounds {
            // An empty contour gives Rect2.Empty, and each poly's bounds widen the union.
            get { return Polys.Aggregate(Rect2.Empty, (r, p) => r.Union(p.Bounds)); }
        }

        public void AddLast(Poly2 poly) {
            Polys.AddLast(poly);
            poly.Contour = this;
        }

        /// <summary>Adds the segment as a poly of its own.</summary>
        public void Add(Seg2 seg) {
            Poly2 poly = new Poly2();
            poly.AddLast(seg);
            AddLast(poly);
        }

        /// <summary>
        /// Joins open polys whose ends meet within Closeness, turning one round where needed, until no
        /// two meet. Only polys of plain path segments with the same colour and width are joined.
        /// </summary>
        public void Coalesce() {
            // Each pass that joins two polys breaks out and rescans from the start. Every join
            // removes one poly, so the loop ends once no joinable pair is left.
            bool joined = true;
            while (joined) {
                joined = false;
                foreach (Poly2 p in Polys) {
                    if (!Joinable(p)) {
                        continue;
                    }
                    // The partner must match colour, width and RenderAsPath and touch either end
                    // of p, so polys that draw differently are not merged.
                    Poly2 q = Polys.Find(o => o != p && Joinable(o) && o.Color == p.Color && o.LineWidth == p.LineWidth
                        && o.RenderAsPath == p.RenderAsPath && (Meets(p.Last.EndPoint, o) || Meets(p.First.StartPoint, o)));
                    if (q == null) {
                        continue;
                    }
                    // If q touches only p's start, p is reversed so that its end becomes the
                    // meeting point.
                    if (!Meets(p.Last.EndPoint, q)) {
                        p.Reverse();
                    }
                    // Now q is turned so that its start meets p's end. Example: with p running A→B
                    // and q running C→B, q is reversed to B→C and p becomes A→B→C.
                    if ((q.First.StartPoint - p.Last.EndPoint).Length > Closeness) {
                        q.Reverse();
                    }
                    foreach (Seg2 s in q.ToList()) {
                        p.AddLast(s);
                    }
                    Polys.Remove(q);
                    joined = true;
                    // Leaving the foreach at once stops the enumeration from running on over the
                    // list that was just changed.
                    break;
                }
            }
        }

        private bool Joinable(Poly2 p) {
            // Empty, closed or hatched polys are left alone, and so is any poly with a segment
            // that lacks end vertices or is atomic.
            return p.Count > 0 && p.Open && p.HatchBrush.Type == FMGraphics.BrushStyle.BrushType.None
                && p.All(s => s.HasEndVertices && !s.IsAtomic);
        }

        private bool Meets(Vector2 pt, Poly2 o) {
            return (o.First.StartPoint - pt).Length <= Closeness || (o.Last.EndPoint - pt).Length <= Closeness;
        }

        /// <summary>
        /// Orders the polys for cutting: open polys first, then closed ones from the most deeply
        /// nested (holes) outwards, each keeping its place among equals.
        /// </summary>
        public void NestPolys() {
            List<Poly2> closed = Polys.Where(p => !p.Open && p.Count > 0).ToList();
            // Open polys and empty closed ones keep their order at the front. Each closed poly is
            // ranked by how many other closed polys contain its first plot start point. Example: a
            // hole inside an outline counts 1 and the outline 0, so the hole comes first.
            // OrderByDescending is stable, so ties keep their order.
            List<Poly2> order = Polys.Where(p => !closed.Contains(p))
                .Concat(closed.OrderByDescending(p => closed.Count(o => o != p && o.Contains(p.First.PlotStartPoint) == CONTAIN.inside)))
                .ToList();
            foreach (Poly2 p in order) {
                Polys.AddLast(p);
            }
        }

        public void Draw(DrawContext dc) {
            if (!Visible) {
                return;
            }
            // With ORs the selection into Highlight, so a selected contour passes its highlight to
            // the context every poly draws with.
            DrawContext d = dc.With(Color, PenStyle, 0, dc.IsSelected(this));
            foreach (Poly2 p in Polys) {
                p.Draw(d);
            }
        }

        internal void SaveDXF(DXFWriter dxf) {
            foreach (Poly2 p in Polys) {
                p.SaveDXF(dxf);
            }
        }

        public Contour Clone() {
            Contour c = new Contour();
            foreach (Poly2 p in Polys) {
                c.AddLast(p.Clone());
            }
            c.Name = Name;
            c.Color = Color;
            // PenStyle and Tag are assigned by reference, so the clone shares those objects with
            // this contour, while its polys are fresh clones.
            c.PenStyle = PenStyle;
            c.Visible = Visible;
            c.Closeness = Closeness;
            c.Tag = Tag;
            return c;
        }

        public IEnumerator<Poly2> GetEnumerator() {
            return Polys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public override string ToString() {
            return string.Format("Contour {0} ({1} polys)", Name, Count);
        }
    }
}
