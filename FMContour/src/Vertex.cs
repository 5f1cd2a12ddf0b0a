using System;
using System.ComponentModel;

using FMGeometry;

namespace FMContour {
    /// <summary>
    /// A point of a segment that can be selected, moved and deleted: its start, end or centre.
    /// Two vertices are equal when they stand for the same point of the same segment.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class Vertex {
        protected Vertex(Seg2 seg) {
            Seg = seg;
        }

        [Browsable(false)]
        public Seg2 Seg { get; private set; }

        /// <summary>
        /// Moving an end also moves the end of the neighbouring segment that meets it, so the poly
        /// stays joined.
        /// </summary>
        public abstract Vector2 Point { get; set; }

        /// <summary>
        /// Removes the point: the two segments that meet at it become one, or the segment goes
        /// when it has no neighbour there; a poly left empty leaves its contour.
        /// </summary>
        public abstract void Delete();

        protected Seg2 Neighbour(bool next) {
            Poly2 poly = Seg.Poly;
            if (poly == null || poly.Count < 2) {
                return null;
            }
            Seg2 s = next ? (Seg.Next ?? (poly.Open ? null : poly.First)) : (Seg.Previous ?? (poly.Open ? null : poly.Last));
            return s != null && s.HasEndVertices ? s : null;
        }

        public override bool Equals(object o) {
            return o != null && o.GetType() == GetType() && ((Vertex)o).Seg == Seg;
        }

        public override int GetHashCode() {
            return Seg.GetHashCode() ^ GetType().GetHashCode();
        }

        public override string ToString() {
            return GetType().Name + " " + Point;
        }
    }
}
