/*
 * Treats a segment's start as a vertex, so that moving or deleting it keeps the chain joined to
 * the neighbouring segment.
 */
using FMGeometry;

namespace FMContour {
    /// <summary>
    /// The start point of a segment.
    /// </summary>
    public class StartVertex : Vertex {
        public StartVertex(Seg2 seg) : base(seg) {
        }

        public override Vector2 Point {
            get { return Seg.StartPoint; }
            set {
                Seg2 prev = Neighbour(false);
                // The neighbour's end moves too only when it met this start exactly.
                if (prev != null && prev.EndPoint == Seg.StartPoint) {
                    prev.EndPoint = value;
                }
                Seg.StartPoint = value;
            }
        }

        public override void Delete() {
            Seg2 prev = Neighbour(false);
            if (prev != null) {
                // Stretches the neighbour over to this segment's end before removing the segment.
                prev.EndPoint = Seg.EndPoint;
            }
            Seg.Poly.Delete(Seg);
        }
    }
}
