/*
 * A line segment that keeps LineSeg2's geometry but drops out of intersection, drawing, DXF output
 * and plotting. Cloning, offsetting and bisecting all return phantoms, so the pieces made from it
 * stay invisible too.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;

using FMGeometry;

namespace FMContour
{
  /// <summary>
  /// An invisible helper line: it never intersects anything, is not drawn, is not saved to DXF and
  /// plots nothing.
  /// </summary>
  [Serializable()]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class
  PhantomSeg2 : LineSeg2
  {
    public
    PhantomSeg2()
    {}

    public
    PhantomSeg2(Vector2 s, Vector2 e) : base(s, e)
    {}

    public override string
    ToString()
    {
      return "PhantomSeg " + line.ToString();
    }

    protected override Seg2
    OnClone()
    {
      return new PhantomSeg2(line.s, line.e);
    }

    public override Seg2
    Offset(double offset)
    {
      // Offsets the line, then rewraps it so the result stays a phantom rather than a plain line.
      Line2 l = line.Offset(offset);

      return new PhantomSeg2(l.s, l.e);
    }

    public override VectorList
    Intersect(Seg2 seg)
    {
      return new VectorList();
    }

    public override List<Seg2>
    Bisect()
    {
      List<Seg2> segs = new List<Seg2>();

      // The two halves meet at the midpoint and both stay phantoms.
      segs.Add(new PhantomSeg2(line.s, line.MidPoint));
      segs.Add(new PhantomSeg2(line.MidPoint, line.e));
      return segs;
    }

    internal override void
    SaveDXF(DXFWriter dxf)
    {}

    public override void
    OnDraw(DrawContext dc)
    {}

    public override void
    Plot(GraphicsPath gp)
    {}

    public override IEnumerable<PlotCursor>
    Plot(PlotDevice plotDev)
    {
      // An empty cursor list, so there is nothing for a plotter to trace.
      return new PlotCursor[0];
    }
  }
}
