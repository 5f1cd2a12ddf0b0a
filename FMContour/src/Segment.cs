/*
 * Wraps a Line2 as a straight contour segment, LineSeg2, and passes its geometry, transforms, hit
 * tests, drawing, plotting and DXF export on to the wrapped line. CutSeg2 derives from it as a
 * segment that reports no intersections and draws in red. Intersect checks the other segment's
 * runtime type and casts it back to its underlying shape before calling the matching Line2
 * routine. Mutating methods change the single line field in place, so endpoints, bounds and
 * directions are always read back from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using FMGeometry;
using FMProperty;
using SolvoTo;
using FMXml;

using FMDxf;

namespace FMContour
{
  [Serializable()]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class
  LineSeg2 : Seg2
  {
    /// <summary>
    /// The segment's only state; both endpoints and every derived value come from this line.
    /// </summary>
    protected Line2 line;

    /// <summary>
    /// Leaves line at its default value until StartPoint and EndPoint are assigned.
    /// </summary>
    public
    LineSeg2()
    {}

    public
    LineSeg2(Line2 line)
    {
      this.line = line;
    }

    public
    LineSeg2(Vector2 s, Vector2 e) : this(new Line2(s, e))
    {}

    public static explicit operator Line2(LineSeg2 seg)
    {
      return seg.line;
    }

    public override string
    ToString()
    {
      return "LineSeg " + line.ToString();
    }

    protected override Seg2
    OnClone()
    {
	return new LineSeg2(line);
    }

    [SerializableProperty]
    public override Vector2
    StartPoint
    {
      get { return line.s; }
      set { line.s = value; }
    }

    [SerializableProperty]
    public override Vector2
    EndPoint
    {
      get { return line.e; }
      set { line.e = value; }
    }

    public override Vector2
    Center
    {
      get { return line.MidPoint; }
      // A line segment's centre is the midpoint of its two ends, so it cannot be set on its own;
      // move StartPoint or EndPoint instead.
      set { throw new InvalidOperationException("setting Center not valid for LineSeg2"); }
    }

    public override bool
    HasEndVertices
    {
      get { return true; }
    }

    public override bool
    HasCenterVertex
    {
      get { return false; }
    }

    public override void
    Reverse()
    {
      line.Reverse();
    }

    public override Seg2
    Offset(double offset)
    {
      return new LineSeg2(line.Offset(offset));
    }

    public override void
    Translate(Vector2 v)
    {
      line.Translate(v);
    }

    public override void
    Scale(double d)
    {
      line.Scale(d);
    }

    public override void
    Scale(Vector2 d)
    {
      line.Scale(d);
    }

    public override void
    Grow(double d)
    {
      line.Grow(d);
    }

    public override void
    Transform(Matrix mat)
    {
      line.Transform(mat);
    }

    public override Vector2
    StartDirection
    {
      // A straight segment has one direction along its whole length, so StartDirection and
      // EndDirection return the same value.
      get
      {
	return line.Direction;
      }
    }

    public override Vector2
    EndDirection
    {
      get
      {
	return line.Direction;
      }
    }

    public override Rect2
    Bounds
    {
      get
      {
	return line.Bounds;
      }
    }

    public override double
    DistanceToPoint(Vector2 p)
    {
      return p.DistanceToLineSegment(line);
    }

    public override Vector2
    NearestPointToPoint(Vector2 p)
    {
      return p.NearestPointOnLineSegment(line);
    }

    public override VectorList
    Intersect(Seg2 seg)
    {
      // Phantom segments yield no points. Each other known type is cast to its shape through its
      // explicit operator, and an unrecognised segment type throws.
      if (seg is PhantomSeg2)
	return new VectorList();

      if (seg is ArcSeg2)
	return line.IntersectArcSegment((Arc2)(ArcSeg2)seg);

      if (seg is CircleSeg2)
	return line.IntersectCircleSegment((Circle2)(CircleSeg2)seg);

      if (seg is LineSeg2)
	return line.IntersectSegment((Line2)(LineSeg2)seg);

      throw new Exception("unhandled SEGTYPE");
    }

    public override List<Seg2>
    Tessellate(double rSectionAngle)
    {
      return null;
    }

    public override List<Seg2>
    Bisect()
    {
      // Splits at the midpoint, e.g. s=(0,0), e=(4,2) gives (0,0)-(2,1) and (2,1)-(4,2).
      List<Seg2> segs = new List<Seg2>();

      segs.Add(new LineSeg2(line.s, Center));
      segs.Add(new LineSeg2(Center, line.e));
      return segs;
    }

    public override void
    Fix(int places)
    {
      // Line2.Fix hands back a line, so the field is reassigned with the rounded result.
      line = line.Fix(places);
    }

    internal override void
    SaveDXF(DXFWriter dxf)
    {
      DXFLine el = new DXFLine();

      // DXF entities take three-dimensional points, so the 2D endpoints are converted to Vector3.
      el.StartPoint = (Vector3)line.s;
      el.EndPoint = (Vector3)line.e;
      AddEntity(dxf, el);
    }

    public override void
    OnDraw(DrawContext dc)
    {
      line.Draw(dc.Graphics, dc.GetPen(), dc.Transform);

      // Vertex markers are drawn at both ends only when the context asks for them, using its
      // vertex pen.
      if (dc.DrawVertexes)
      {
	StartPoint.Draw(dc.Graphics, dc.VertexPen, null, dc.Transform);
	EndPoint.Draw(dc.Graphics, dc.VertexPen, null, dc.Transform);
      }


    }

    public override void
    Plot(GraphicsPath gp)
    {
      line.Plot(gp);
    }

    public override IEnumerable<PlotCursor>
    Plot(PlotDevice plotDev)
    {
      return line.Plot(plotDev);
    }
  } 


  [Serializable()]
  [TypeConverter(typeof(ExpandableObjectConverter) )]
  public class
  CutSeg2 : LineSeg2
  {
    public
    CutSeg2()
    {}

    public
    CutSeg2(Vector2 s, Vector2 e) : base(new Line2(s, e))
    {}

    public override string
    ToString()
    {
      return string.Format("CutSeg {0}", line);
    }

    protected override Seg2
    OnClone()
    {
	return new CutSeg2(line.s, line.e);
    }

    public override VectorList
    Intersect(Seg2 seg)
    {
      // Returns no points for any input, so cut segments never add intersection points.
      return new VectorList();
    }

    public override void
    OnDraw(DrawContext dc)
    {
      // Uses a red pen at the context's line width instead of the context pen; the pen is disposed
      // after drawing and no vertex markers are drawn.
      using (Pen pen = new Pen(Color.Red, dc.DrawLineWidth))
	line.Draw(dc.Graphics, pen, dc.Transform);
    }

    public override IEnumerable<PlotCursor>
    Plot(PlotDevice plotDev)
    {
      return line.Plot(plotDev);
    }
  }


 
}
