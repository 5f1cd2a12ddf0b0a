using FMGeometry;

namespace FMContour {
    /// <summary>
    /// The centre of a circle or arc; deleting it deletes the segment.
    /// </summary>
    public class CenterVertex : Vertex {
        public CenterVertex(Seg2 seg) : base(seg) {
        }

        public override Vector2 Point {
            get { return Seg.Center; }
            set { Seg.Center = value; }
        }

        public override void Delete() {
            Seg.Poly.Delete(Seg);
        }
    }
}
