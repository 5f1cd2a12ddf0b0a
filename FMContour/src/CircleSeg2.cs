#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using FMDxf;
using FMGeometry;
using FMXml;
using System.ComponentModel;

#endregion

namespace FMContour {
	/// <summary>
	/// Circular segment
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class CircleSeg2 : Seg2 {
		#region Private Fields

		/// <summary>
		/// Cirle - Center And Radius
		/// </summary>
		Circle2 circle;
		/// <summary>
		/// Direction of travel
		/// </summary>
		DIR direction;

		#endregion

		#region Constructor

		/// <summary>
		/// Default CircleSeg
		/// </summary>
		public CircleSeg2() {
			// A default segment runs clockwise, matching the Direction default value.
			direction = DIR.CW;
		}

		/// <summary>
		/// CircleSeg from a given circle.
		/// </summary>
		public CircleSeg2(Circle2 circle) {
			this.circle = circle;
			this.direction = DIR.CW;
		}

		/// <summary>
		/// CircleSeg from center and radius.
		/// </summary>
		public CircleSeg2(Vector2 c, double r) : this(new Circle2(c, r)) {
		}

		#endregion

		#region Public Members

		/// <summary>
		/// To Convert Circle Seg to Circle
		/// </summary>
		public static explicit operator Circle2(CircleSeg2 seg) {
			return seg.circle;
		}

		/// <summary>
		/// The String Of Circle Seg
		/// </summary>
		public override string ToString() {
			return "CircleSeg " + circle.ToString();
		}

		#endregion

		#region Implimentation

		/// <summary>
		/// Clone this Segment
		/// </summary>
		protected override Seg2 OnClone() {
			return new CircleSeg2(circle) { direction = direction };
		}

		/// <summary>
		/// Start Point of Circle Sement
		/// </summary>
		public override Vector2 StartPoint {
			// A full circle has no end vertices, so the start and end points stand in for the
			// centre, and setting either one moves the whole circle.
			get {
				return circle.c;
			}
			set {
				circle.c = value;
			}
		}

		/// <summary>
		/// End Point of Circle Segment
		/// </summary>
		public override Vector2 EndPoint {
			get {
				return circle.c;
			}
			set {
				circle.c = value;
			}
		}

		/// <summary>
		/// Start Point Of Plot Segment
		/// </summary>
		public override Vector2 PlotStartPoint {
			get {
				return circle.PlotStartPoint;
			}
		}

		/// <summary>
		/// End Point Of Plot
		/// </summary>
		public override Vector2 PlotEndPoint {
			get {
				// The plot path is closed, so it ends where it started.
				return circle.PlotStartPoint;
			}
		}

		/// <summary>
		/// Gets or sets the direction.
		/// </summary>
		/// <value>The direction.</value>
		[DefaultValue(DIR.CW)]
		[SerializableProperty]
		public DIR Direction {
			get {
				return direction;
			}
			set {
				direction = value;
			}
		}

		/// <summary>
		/// Circle Radius
		/// </summary>
		[SerializableProperty]
		public double Radius {
			get {
				return circle.r;
			}
			set {
				circle.r = value;
			}
		}

		/// <summary>
		/// Its Circle Centre
		/// </summary>
		[SerializableProperty]
		public override Vector2 Center {
			get {
				return circle.c;
			}
			set {
				circle.c = value;
			}
		}

		/// <summary>
		/// Circle Segment Has Not EndPoint
		/// </summary>
		public override bool HasEndVertices {
			get {
				return false;
			}
		}

		/// <summary>
		/// Circle Segment Has Centre Point
		/// </summary>
		public override bool HasCenterVertex {
			get {
				return true;
			}
		}

		/// <summary>
		/// Circle Segment Is Atomic
		/// </summary>
		public override bool IsAtomic {
			get {
				return true;
			}
		}

		/// <summary>
		/// Check Weather Given Point is Inside Circle Segment
		/// </summary>
		public override CONTAIN Contains(Vector2 pt) {
			return circle.Contains(pt);
		}

		/// <summary>
		/// To Reverse Circle Segment
		/// </summary>
		public override void Reverse() {
			// Only the direction of travel flips. The centre and radius stay the same.
			direction = DIRHelper.not(direction);
		}

		/// <summary>
		/// Offset the Circle Segment
		/// </summary>
		public override Seg2 Offset(double offset) {
			
				// Offset sign is taken relative to the direction of travel, so a clockwise and a
				// counter-clockwise circle offset by the same value move to the same side of the
				// path.
				if (Direction == DIR.CCW) {
					offset = -offset;
				}

				Circle2 r = circle.Offset(offset);
				// A radius of exactly zero counts as collapsed, and the caller gets null instead
				// of a segment.
				if (r.r == 0.0) {
					return null;
				}
				return new CircleSeg2(r) { direction = direction };
			
		}

		/// <summary>
		/// To Traslate The Circled Segment
		/// </summary>
		public override void Translate(Vector2 v) {
			circle.Translate(v);
		}

		/// <summary>
		/// Scale Circle Segment
		/// </summary>
		public override void Scale(double d) {
			circle.Scale(d);
		}

		/// <summary>
		/// Scala Circle by Given Vector 
		/// </summary>
		public override void Scale(Vector2 d) {
			circle.Scale(d);
		}

		/// <summary>
		/// Grow Circle Segment
		/// </summary>
		public override void Grow(double d) {
			circle.Grow(d);
		}

		/// <summary>
		/// Transform the Circle Segment
		/// </summary>
		public override void Transform(Matrix mat) {
			circle.Transform(mat);
		}

		/// <summary>
		/// Start Direction of Circle Segment
		/// </summary>
		public override Vector2 StartDirection {
			get {
				// A full circle has no single start or end tangent, so a zero vector is returned.
				return new Vector2();
			}
		}

		/// <summary>
		/// End Direction of Circle Segment
		/// </summary>
		public override Vector2 EndDirection {
			get {
				return new Vector2();
			}
		}

		/// <summary>
		/// Circle Segment Bound
		/// </summary>
		public override Rect2 Bounds {
			get {
				return circle.Bounds;
			}
		}

		/// <summary>
		/// Distance From Given Point To Circle Segment
		/// </summary>
		public override double DistanceToPoint(Vector2 p) {
			return p.DistanceToCircle(circle);
		}

		/// <summary>
		/// Nearest Point on Circle Seg to Given Point
		/// </summary>
		public override Vector2 NearestPointToPoint(Vector2 p) {
			return p.NearestPointOnCircle(circle);
		}

		/// <summary>
		/// To Find Intersection Points of 2 Segments
		/// </summary>
		public override VectorList Intersect(Seg2 seg) {
			// A phantom segment never intersects anything.
			if (seg is PhantomSeg2) {
				return new VectorList();
			} else if (seg is ArcSeg2) {
				return ((Arc2)(ArcSeg2)seg).IntersectArc((Arc2)circle);
			} else if (seg is CircleSeg2) {
				return ((Circle2)(CircleSeg2)seg).IntersectCircle(circle);
			} else if (seg is LineSeg2) {
				return ((Line2)(LineSeg2)seg).IntersectCircleSegment(circle);
			} else {
				// Any segment type not handled above is refused rather than silently giving no
				// intersections.
				throw new Exception("unhandled SEGTYPE");
			}
		}

		/// <summary>
		/// To Change The Curve Shape to line
		/// </summary>
		public override List<Seg2> Tessellate(double rSectionAngle) {
			VectorList pts = circle.Tessellate(direction, rSectionAngle);
			List<Seg2> list = new List<Seg2>();

			// close contour tess-ing again from last to first:
			Vector2 pprev = pts[pts.Count - 1];
			foreach (Vector2 p in pts) {
				list.Add(new LineSeg2(pprev, p));
				pprev = p;
			}

			return list;
		}

        public override List<Seg2> Bisect() {
           

            List<Seg2> list = new List<Seg2>();
            // The circle is split at the two points level with the centre, e.g. centre (0,0) and
            // radius 2 give (2,0) and (-2,0).
            Vector2 c1 = Center + Vector2.UnitVectorX * Radius;
            Vector2 c2 = Center - Vector2.UnitVectorX * Radius;

            // Both halves keep this circle's direction, so the first ends where the second starts
            // and together they run the full circle.
            list.Add(new ArcSeg2(Center, c1, c2, Direction));
            list.Add(new ArcSeg2(Center, c2, c1, Direction));

            return list;
        }

        /// <summary>
		/// To ROund off Circle Segment Value To places digits
		/// </summary>
		public override void Fix(int places) {
			// The rounded circle replaces the current one rather than being changed in place.
			circle = circle.Fix(places);
		}

		#endregion

		#region DXF Support

		/// <summary>
		/// To write circle segment in DXF file
		/// </summary>
		internal override void SaveDXF(DXFWriter dxf) {
			FMDxf.DXFCircle circ = new FMDxf.DXFCircle();

			// DXF circles take a 3D centre, so the 2D centre is converted.
			circ.Center = (Vector3)circle.c;
			circ.Radius = circle.r;
			AddEntity(dxf, circ);
		}

		#endregion

		#region Drawing

		/// <summary>
		/// To Draw Circle Segment
		/// </summary>
		public override void OnDraw(DrawContext dc) {
			circle.Draw(dc.Graphics, dc.GetPen(), dc.Transform);
			if (dc.DrawVertexes) {
				// The centre is the only vertex a circle has, so it is the only one drawn.
				this.Center.Draw(dc.Graphics, dc.VertexPen, null, dc.Transform);
			}
		}

		/// <summary>
		/// To Plot Circle Segment
		/// </summary>
		public override void Plot(GraphicsPath gp) {
			circle.Plot(gp);
		}

		/// <summary>
		/// Plot Circle Segment 
		/// </summary>
		public override IEnumerable<PlotCursor> Plot(PlotDevice plotDev) {
			return circle.Plot(plotDev);
		}

		#endregion
	}
}
