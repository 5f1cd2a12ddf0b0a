/*
 * Moves or removes a segment's end point while keeping the next segment joined; deleting it merges
 * this segment with the next one.
 */
using FMGeometry;

namespace FMContour {
    /// <summary>
    /// The end point of a segment.
    /// </summary>
    public class EndVertex : Vertex {
        public EndVertex(Seg2 seg) : base(seg) {
        }

        public override Vector2 Point {
            get { return Seg.EndPoint; }
            set {
                Seg2 next = Neighbour(true);
                // This is tested before the end moves, and by exact equality, so a next segment
                // that is only within Closeness stays where it is.
                if (next != null && next.StartPoint == Seg.EndPoint) {
                    next.StartPoint = value;
                }
                Seg.EndPoint = value;
            }
        }

        public override void Delete() {
            Seg2 next = Neighbour(true);
            if (next == null) {
                Seg.Poly.Delete(Seg);
                return;
            }
            Seg.EndPoint = next.EndPoint;
            next.Poly.Delete(next);
        }
    }
}
