using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing.Drawing2D;

using FMDxf;
using FMGeometry;
using FMXml;

namespace FMContour
{
  /// <summary>
  /// A reference to a block contour (shared by all its references) through a transform: a DXF
  /// INSERT. Moving a reference changes only its transform.
  /// </summary>
  [Serializable()]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class
  Block : PointSeg2
  {
    private Contour block;
    private Matrix transform;

    public
    Block()
    {
      transform = new Matrix();
    }

    /// <summary>The transform is copied.</summary>
    public
    Block(Contour block, Matrix transform)
    {
      this.block = block;
      this.transform = transform != null ? transform.Clone() : new Matrix();
    }

    public override string
    ToString()
    {
      return "Block " + (block != null ? block.Name : "") + " at " + Center.ToString();
    }

    protected override Seg2
    OnClone()
    {
      return new Block(block, transform);
    }

    /// <summary>In a .cxf file each reference keeps its own copy of the block.</summary>
    [SerializableProperty]
    public Contour
    BlockContour
    {
      get { return block; }
      set { block = value; }
    }

    [SerializableProperty]
    [Browsable(false)]
    public float[]
    TransformElements
    {
      get { return transform.Elements; }
      set
      {
	if (value != null && value.Length == 6)
	  transform = new Matrix(value[0], value[1], value[2], value[3], value[4], value[5]);
      }
    }

    /// <summary>The insertion point (the transform's offset), as are EndPoint and Center.</summary>
    public override Vector2
    StartPoint
    {
      get { return new Vector2(transform.OffsetX, transform.OffsetY); }
      set { Translate(value - StartPoint); }
    }

    public override Rect2
    Bounds
    {
      get
      {
	if (block == null)
	  return new Rect2(StartPoint, StartPoint);
	return block.Bounds.Transform(transform);
      }
    }

    public override void
    Translate(Vector2 v)
    {
      transform.Translate((float)v.x, (float)v.y, MatrixOrder.Append);
    }

    public override void
    Scale(double d)
    {
      transform.Scale((float)d, (float)d, MatrixOrder.Append);
    }

    public override void
    Scale(Vector2 d)
    {
      transform.Scale((float)d.x, (float)d.y, MatrixOrder.Append);
    }

    public override void
    Transform(Matrix mat)
    {
      transform.Multiply(mat, MatrixOrder.Append);
    }

    /// <summary>Copies of the block's visible segments, transformed.</summary>
    private IEnumerable<Seg2>
    Placed()
    {
      if (block == null)
	yield break;
      foreach (Poly2 poly in block.Polys)
	foreach (Seg2 seg in poly.Segments)
	  if (seg.Visible)
	  {
	    Seg2 s = seg.Clone();

	    s.Transform(transform);
	    yield return s;
	  }
    }

    /// <summary>To the nearest segment of the block (the insertion point when empty).</summary>
    public override double
    DistanceToPoint(Vector2 p)
    {
      return p.DistanceTo(NearestPointToPoint(p));
    }

    public override Vector2
    NearestPointToPoint(Vector2 p)
    {
      Seg2 nearest = Placed().OrderBy(s => s.DistanceToPoint(p)).FirstOrDefault();

      return nearest == null ? StartPoint : nearest.NearestPointToPoint(p);
    }

    /// <summary>Rounds the insertion point.</summary>
    public override void
    Fix(int places)
    {
      float[] m = transform.Elements;

      transform = new Matrix(m[0], m[1], m[2], m[3], (float)Math.Round(m[4], places), (float)Math.Round(m[5], places));
    }

    /// <summary>
    /// The transform's x axis gives rotation and x scale; the determinant over the x scale the y
    /// scale (negative when mirrored).
    /// </summary>
    internal override void
    SaveDXF(DXFWriter dxf)
    {
      DXFInsert e = new DXFInsert();
      float[] m = transform.Elements;
      double xs = Math.Sqrt((double)m[0] * m[0] + (double)m[1] * m[1]);

      e.Name = block != null ? block.Name : "";
      e.InsertionPoint = (Vector3)StartPoint;
      e.Xscale = xs;
      e.Yscale = xs == 0 ? 0 : ((double)m[0] * m[3] - (double)m[1] * m[2]) / xs;
      e.Rotation = Math.Atan2(m[1], m[0]) * 180 / Math.PI;
      AddEntity(dxf, e);
    }

    /// <summary>
    /// The block through its transform, then the world-to-screen one; in this reference's colour
    /// and style where the block has none.
    /// </summary>
    public override void
    OnDraw(DrawContext dc)
    {
      if (block != null)
      {
	DrawContext bdc = dc.With(DrawContext.NonColor, null, 0, false);

	bdc.Transform = dc.Transform.Clone();
	bdc.Transform.Multiply(transform, MatrixOrder.Prepend);
	bdc.DrawVertexes = false;
	block.Draw(bdc);
	bdc.Transform.Dispose();
      }

      if (dc.DrawVertexes)
	StartPoint.Draw(dc.Graphics, dc.VertexPen, null, dc.Transform);
    }

    public override void
    Plot(GraphicsPath gp)
    {
      foreach (Seg2 s in Placed())
	s.Plot(gp);
    }

    public override IEnumerable<PlotCursor>
    Plot(PlotDevice plotDev)
    {
      return Placed().SelectMany(s => s.Plot(plotDev)).ToList();
    }
  }
}
