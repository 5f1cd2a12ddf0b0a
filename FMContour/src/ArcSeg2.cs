using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using FMDxf;
using FMGeometry;
using FMXml;

namespace FMContour
{
  /// <summary>
  /// A circular arc: centre, radius, start and end angle (degrees) and direction of travel.
  /// </summary>
  [Serializable()]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class
  ArcSeg2 : Seg2
  {
    protected Arc2 arc;

    public
    ArcSeg2()
    {
      arc.dir = DIR.CCW;
    }

    public
    ArcSeg2(Arc2 arc)
    {
      this.arc = arc;
    }

    /// <summary>The radius is that of start.</summary>
    public
    ArcSeg2(Vector2 centre, Vector2 start, Vector2 end, DIR dir)
      : this(new Arc2(centre, start.DistanceTo(centre), Angle(start - centre), Angle(end - centre), dir))
    {}

    /// <summary>
    /// Sweeping includedAngle degrees, clockwise when negative (a DXF bulge b: 4 atan(b)). The
    /// centre lies (chord / 2) / tan(angle / 2) left of the chord's midpoint (right when clockwise).
    /// </summary>
    public
    ArcSeg2(Vector2 start, Vector2 end, double includedAngle)
    {
      double half = Math.Abs(includedAngle) * Math.PI / 360;
      Vector2 chord = end - start;
      double side = includedAngle < 0 ? -1 : 1;
      Vector2 c = (start + end) / 2 + chord.Perp * (side / (2 * Math.Tan(half)));

      arc = new Arc2(c, chord.Length / (2 * Math.Sin(half)), Angle(start - c), Angle(end - c),
		     includedAngle < 0 ? DIR.CW : DIR.CCW);
    }

    /// <summary>A DXF ARC: counter-clockwise, angles in degrees.</summary>
    public
    ArcSeg2(Vector2 centre, double radius, double startAngle, double endAngle)
      : this(new Arc2(centre, radius, startAngle, endAngle, DIR.CCW))
    {}

    public static explicit operator Arc2(ArcSeg2 seg)
    {
      return seg.arc;
    }

    private static double
    Angle(Vector2 v)
    {
      return Math.Atan2(v.y, v.x) * 180 / Math.PI;
    }

    public override string
    ToString()
    {
      return "ArcSeg " + arc.ToString();
    }

    protected override Seg2
    OnClone()
    {
      return new ArcSeg2(arc);
    }

    /// <summary>
    /// Setting an end keeps the centre and the other end's angle; the radius and this end's angle
    /// become those of the new point (so the other end moves too unless the radius stays).
    /// </summary>
    public override Vector2
    StartPoint
    {
      get { return arc.StartPoint; }
      set
      {
	arc.sa = Angle(value - arc.c);
	arc.r = value.DistanceTo(arc.c);
      }
    }

    public override Vector2
    EndPoint
    {
      get { return arc.EndPoint; }
      set
      {
	arc.ea = Angle(value - arc.c);
	arc.r = value.DistanceTo(arc.c);
      }
    }

    /// <summary>Setting it moves the arc.</summary>
    [SerializableProperty]
    public override Vector2
    Center
    {
      get { return arc.c; }
      set { arc.c = value; }
    }

    [SerializableProperty]
    public double
    Radius
    {
      get { return arc.r; }
      set { arc.r = value; }
    }

    /// <summary>Degrees, counter-clockwise from the x axis.</summary>
    [SerializableProperty]
    public double
    StartAngle
    {
      get { return arc.sa; }
      set { arc.sa = value; }
    }

    [SerializableProperty]
    public double
    EndAngle
    {
      get { return arc.ea; }
      set { arc.ea = value; }
    }

    [SerializableProperty]
    [DefaultValue(DIR.CCW)]
    public DIR
    Direction
    {
      get { return arc.dir; }
      set { arc.dir = value; }
    }

    public override bool
    HasEndVertices
    {
      get { return true; }
    }

    public override bool
    HasCenterVertex
    {
      get { return true; }
    }

    public override void
    Reverse()
    {
      arc.Reverse();
    }

    /// <summary>Positive to the left of travel; null when the radius collapses to 0.</summary>
    public override Seg2
    Offset(double offset)
    {
      Arc2 a = arc.Offset(offset);

      if (a.r == 0.0)
	return null;
      return new ArcSeg2(a);
    }

    public override void
    Translate(Vector2 v)
    {
      arc.Translate(v);
    }

    public override void
    Scale(double d)
    {
      arc.Scale(d);
    }

    public override void
    Scale(Vector2 d)
    {
      arc.Scale(d);
    }

    public override void
    Grow(double d)
    {
      arc.Grow(d);
    }

    public override void
    Transform(Matrix mat)
    {
      arc.Transform(mat);
    }

    public override Vector2
    StartDirection
    {
      get { return arc.StartDirection; }
    }

    public override Vector2
    EndDirection
    {
      get { return arc.EndDirection; }
    }

    public override Rect2
    Bounds
    {
      get { return arc.Bounds; }
    }

    public override double
    DistanceToPoint(Vector2 p)
    {
      return p.DistanceToArc(arc);
    }

    public override Vector2
    NearestPointToPoint(Vector2 p)
    {
      return p.NearestPointOnArc(arc);
    }

    /// <summary>Phantom and point (text, block) segments never intersect; unknown types throw.</summary>
    public override VectorList
    Intersect(Seg2 seg)
    {
      if (seg is PhantomSeg2 || seg is PointSeg2)
	return new VectorList();

      if (seg is ArcSeg2)
	return arc.IntersectArc((Arc2)(ArcSeg2)seg);

      if (seg is CircleSeg2)
	return arc.IntersectCircle((Circle2)(CircleSeg2)seg);

      if (seg is LineSeg2)
	return ((Line2)(LineSeg2)seg).IntersectArcSegment(arc);

      throw new Exception("unhandled SEGTYPE");
    }

    public override List<Seg2>
    Tessellate(double rSectionAngle)
    {
      VectorList pts = arc.Tessellate(rSectionAngle);
      List<Seg2> list = new List<Seg2>();

      for (int i = 1; i < pts.Count; i++)
	list.Add(new LineSeg2(pts[i - 1], pts[i]));
      return list;
    }

    /// <summary>Splits at the midpoint; both halves keep centre, radius and direction.</summary>
    public override List<Seg2>
    Bisect()
    {
      List<Seg2> segs = new List<Seg2>();
      double mid = arc.sa + (arc.dir == DIR.CCW ? 0.5 : -0.5) * arc.SweepAngle;

      segs.Add(new ArcSeg2(new Arc2(arc.c, arc.r, arc.sa, mid, arc.dir)));
      segs.Add(new ArcSeg2(new Arc2(arc.c, arc.r, mid, arc.ea, arc.dir)));
      return segs;
    }

    public override void
    Fix(int places)
    {
      arc = arc.Fix(places);
    }

    /// <summary>A DXF ARC runs counter-clockwise: a clockwise arc has its angles swapped.</summary>
    internal override void
    SaveDXF(DXFWriter dxf)
    {
      DXFArc e = new DXFArc();
      bool ccw = arc.dir == DIR.CCW;

      e.Center = (Vector3)arc.c;
      e.Radius = arc.r;
      e.StartAngle = ccw ? arc.sa : arc.ea;
      e.EndAngle = ccw ? arc.ea : arc.sa;
      AddEntity(dxf, e);
    }

    public override void
    OnDraw(DrawContext dc)
    {
      using (Pen pen = dc.GetPen())
	arc.Draw(dc.Graphics, pen, dc.Transform);

      if (dc.DrawVertexes)
      {
	StartPoint.Draw(dc.Graphics, dc.VertexPen, null, dc.Transform);
	EndPoint.Draw(dc.Graphics, dc.VertexPen, null, dc.Transform);
	Center.Draw(dc.Graphics, dc.VertexPen, null, dc.Transform);
      }
    }

    public override void
    Plot(GraphicsPath gp)
    {
      arc.Plot(gp);
    }

    public override IEnumerable<PlotCursor>
    Plot(PlotDevice plotDev)
    {
      return arc.Plot(plotDev);
    }
  }
}
