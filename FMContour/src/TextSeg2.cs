using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using FMDxf;
using FMGeometry;
using FMGraphics;
using FMXml;

namespace FMContour
{
  /// <summary>
  /// A text: insertion point, cap height (world units), x scale, rotation (degrees, CCW),
  /// alignment and font. Text space: y up, first baseline y = 0, cap height 1, starting at x = 0;
  /// PlacementMatrix maps it to the world (for subclasses overriding BuildPath, as VTextSeg2).
  /// </summary>
  [Serializable()]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class
  TextSeg2 : PointSeg2
  {
    private const float EmSize = 100;

    protected Vector2 pos;
    protected double height;
    protected double xscale = 1;
    protected string text = "";
    protected double rotation;
    protected HorzAlignment horz;
    protected VertAlignment vert;
    protected Font font;

    public
    TextSeg2()
    {}

    /// <summary>For subclasses that draw without a Font.</summary>
    protected
    TextSeg2(Vector2 pos, double height, double xscale, string text, double rotation,
	     HorzAlignment horz, VertAlignment vert)
    {
      this.pos = pos;
      this.height = height;
      this.xscale = xscale;
      this.text = text ?? "";
      this.rotation = rotation;
      this.horz = horz;
      this.vert = vert;
    }

    public
    TextSeg2(Vector2 pos, double height, double xscale, string text, double rotation,
	     HorzAlignment horz, VertAlignment vert, Font font)
      : this(pos, height, xscale, text, rotation, horz, vert)
    {
      this.font = font;
    }

    public override string
    ToString()
    {
      return string.Format("{0} \"{1}\" at {2}", GetType().Name, text, pos);
    }

    protected override Seg2
    OnClone()
    {
      return new TextSeg2(pos, height, xscale, text, rotation, horz, vert, font);
    }

    [SerializableProperty]
    public Vector2
    Position
    {
      get { return pos; }
      set { pos = value; }
    }

    [SerializableProperty]
    public double
    Height
    {
      get { return height; }
      set { height = value; }
    }

    /// <summary>Width factor; negative when mirrored.</summary>
    [SerializableProperty]
    [DefaultValue(1.0)]
    public double
    XScale
    {
      get { return xscale; }
      set { xscale = value; }
    }

    [SerializableProperty]
    public string
    Text
    {
      get { return text; }
      set { text = value ?? ""; }
    }

    [SerializableProperty]
    public double
    Rotation
    {
      get { return rotation; }
      set { rotation = value; }
    }

    [SerializableProperty]
    public HorzAlignment
    HorzAlignment
    {
      get { return horz; }
      set { horz = value; }
    }

    [SerializableProperty]
    public VertAlignment
    VertAlignment
    {
      get { return vert; }
      set { vert = value; }
    }

    /// <summary>Its size does not matter; null draws sans serif.</summary>
    [SerializableProperty]
    public Font
    Font
    {
      get { return font; }
      set { font = value; }
    }

    /// <summary>The insertion point, as EndPoint and Center.</summary>
    public override Vector2
    StartPoint
    {
      get { return pos; }
      set { pos = value; }
    }

    public override Rect2
    Bounds
    {
      get
      {
	using (GraphicsPath gp = BuildPath())
	{
	  if (gp.PointCount == 0)
	    return new Rect2(pos, pos);
	  RectangleF r = gp.GetBounds();
	  return new Rect2(new Vector2(r.Left, r.Top), new Vector2(r.Right, r.Bottom));
	}
      }
    }

    public override void
    Translate(Vector2 v)
    {
      pos += v;
    }

    public override void
    Scale(double d)
    {
      Map(pos * d, v => v * d);
    }

    public override void
    Scale(Vector2 d)
    {
      Map(new Vector2(pos.x * d.x, pos.y * d.y), v => new Vector2(v.x * d.x, v.y * d.y));
    }

    public override void
    Transform(Matrix mat)
    {
      Map(pos.TransformPoint(mat), v => v.TransformVector(mat));
    }

    /// <summary>
    /// Insertion point to p; rotation after the baseline mapped by f, height after the up
    /// direction; a mirror negates the x scale.
    /// </summary>
    private void
    Map(Vector2 p, Func<Vector2, Vector2> f)
    {
      double a = rotation * Math.PI / 180;
      Vector2 u = f(new Vector2(Math.Cos(a), Math.Sin(a)));
      Vector2 v = f(new Vector2(-Math.Sin(a), Math.Cos(a)));

      pos = p;
      if (v.Length > 0)
      {
	xscale *= u.Length / v.Length;
	height *= v.Length;
      }
      if (u.Cross(v) < 0)
      {
	xscale = -xscale;
	u = -u;
      }
      if (!u.IsZero)
	rotation = Math.Atan2(u.y, u.x) * 180 / Math.PI;
    }

    /// <summary>Distance to the bounding rectangle, 0 inside.</summary>
    public override double
    DistanceToPoint(Vector2 p)
    {
      return p.DistanceTo(NearestPointToPoint(p));
    }

    public override Vector2
    NearestPointToPoint(Vector2 p)
    {
      Rect2 r = Bounds;

      return new Vector2(Math.Max(r.min.x, Math.Min(r.max.x, p.x)), Math.Max(r.min.y, Math.Min(r.max.y, p.y)));
    }

    public override void
    Fix(int places)
    {
      pos = new Vector2(Math.Round(pos.x, places), Math.Round(pos.y, places));
      height = Math.Round(height, places);
    }

    /// <summary>Justified text also carries the insertion point as its second alignment point.</summary>
    internal override void
    SaveDXF(DXFWriter dxf)
    {
      DXFText e = new DXFText();

      e.AlignPoint1 = (Vector3)pos;
      e.Height = height;
      e.TextString = text;
      e.Rotation = rotation;
      e.XScale = xscale;
      e.HorzJust = (int)horz;
      e.VertJust = vert == VertAlignment.Baseline ? 0 : vert == VertAlignment.Center ? 2 : 3;
      if (e.HorzJust != 0 || e.VertJust != 0)
	e.AlignPoint2 = (Vector3)pos;
      AddEntity(dxf, e);
    }

    /// <summary>False for stroke text, which is outlined whatever the brush.</summary>
    protected virtual bool
    CanFill
    {
      get { return true; }
    }

    public override void
    OnDraw(DrawContext dc)
    {
      using (GraphicsPath gp = BuildPath())
      {
	gp.Transform(dc.Transform);
	if (CanFill && BrushStyle != null && BrushStyle.Type == BrushStyle.BrushType.SolidBrush)
	{
	  using (Brush brush = dc.GetBrush())
	    dc.Graphics.FillPath(brush, gp);
	}
	else
	{
	  using (Pen pen = dc.GetPen())
	    dc.Graphics.DrawPath(pen, gp);
	}
      }
      if (dc.DrawVertexes)
	pos.Draw(dc.Graphics, dc.VertexPen, null, dc.Transform);
    }

    public override void
    Plot(GraphicsPath gp)
    {
      using (GraphicsPath text = BuildPath())
	gp.AddPath(text, false);
    }

    /// <summary>Along the flattened outline, pen up to each figure start.</summary>
    public override IEnumerable<PlotCursor>
    Plot(PlotDevice plotDev)
    {
      List<PlotCursor> list = new List<PlotCursor>();

      using (GraphicsPath gp = BuildPath())
      {
	if (gp.PointCount == 0)
	  return list;
	using (Matrix identity = new Matrix())
	  gp.Flatten(identity, height != 0 ? (float)Math.Abs(height / 100) : 0.25f);
	PointF[] pts = gp.PathPoints;
	byte[] types = gp.PathTypes;
	Vector2 start = new Vector2(), prev = new Vector2();
	for (int i = 0; i < pts.Length; i++)
	{
	  Vector2 p = new Vector2(pts[i].X, pts[i].Y);

	  if ((types[i] & (byte)PathPointType.PathTypeMask) == (byte)PathPointType.Start)
	    list.Add(new PlotCursor(start = p, false));
	  else
	    PlotLine(list, prev, p, plotDev);
	  if ((types[i] & (byte)PathPointType.CloseSubpath) != 0)
	    PlotLine(list, p, start, plotDev);
	  prev = p;
	}
      }
      return list;
    }

    private static void
    PlotLine(List<PlotCursor> list, Vector2 a, Vector2 b, PlotDevice dev)
    {
      foreach (PlotCursor c in new Line2(a, b).Plot(dev))
	if (c.PenDown)
	  list.Add(c);
    }

    /// <summary>The world-space outline; the caller disposes it.</summary>
    protected virtual GraphicsPath
    BuildPath()
    {
      return PlacedPath(new string[] { text }, 1);
    }

    /// <summary>
    /// The lines placed: line i has its text-space baseline at y = -i * lineSpacing and is
    /// aligned within the widest.
    /// </summary>
    protected GraphicsPath
    PlacedPath(string[] lines, double lineSpacing)
    {
      FontFamily family = font != null ? font.FontFamily : FontFamily.GenericSansSerif;
      int style = (int)(font != null ? font.Style : FontStyle.Regular);
      StringFormat format = StringFormat.GenericTypographic;
      RectangleF cap = new RectangleF(0, 0, 0, EmSize * 0.7f);

      // Cap height and baseline of an "H".
      using (GraphicsPath h = new GraphicsPath())
      {
	h.AddString("H", family, style, EmSize, PointF.Empty, format);
	if (h.PointCount > 0)
	  cap = h.GetBounds();
      }

      GraphicsPath[] paths = new GraphicsPath[lines.Length];
      float[] widths = new float[lines.Length];
      float width = 0;
      for (int i = 0; i < lines.Length; i++)
      {
	paths[i] = new GraphicsPath();
	paths[i].AddString(lines[i], family, style, EmSize, PointF.Empty, format);
	using (Matrix m = new Matrix(1 / cap.Height, 0, 0, -1 / cap.Height, 0,
				     (float)(cap.Bottom / cap.Height - i * lineSpacing)))
	  paths[i].Transform(m);
	widths[i] = paths[i].PointCount > 0 ? Math.Max(0, paths[i].GetBounds().Right) : 0;
	width = Math.Max(width, widths[i]);
      }

      GraphicsPath gp = new GraphicsPath();
      for (int i = 0; i < lines.Length; i++)
      {
	float dx = horz == HorzAlignment.Left ? 0 : (width - widths[i]) * (horz == HorzAlignment.Center ? 0.5f : 1);

	using (Matrix m = new Matrix(1, 0, 0, 1, dx, 0))
	  paths[i].Transform(m);
	gp.AddPath(paths[i], false);
	paths[i].Dispose();
      }

      float bottom = -(float)((lines.Length - 1) * lineSpacing);
      using (Matrix m = PlacementMatrix(new RectangleF(0, bottom, width, 1 - bottom)))
	gp.Transform(m);
      return gp;
    }

    /// <summary>
    /// Text space to world. textBounds (text space, y up) is what the alignment refers to: X to
    /// X + Width the text, Y the lowest baseline, Y + Height the first cap line. Its aligned point
    /// goes to the insertion point; the text is scaled by height (times the x scale along x), rotated.
    /// </summary>
    protected Matrix
    PlacementMatrix(RectangleF textBounds)
    {
      float ax = horz == HorzAlignment.Left ? textBounds.Left
	: horz == HorzAlignment.Center ? (textBounds.Left + textBounds.Right) / 2 : textBounds.Right;
      float ay = vert == VertAlignment.Baseline ? textBounds.Top
	: vert == VertAlignment.Center ? (textBounds.Top + textBounds.Bottom) / 2 : textBounds.Bottom;
      Matrix m = new Matrix();

      m.Translate((float)pos.x, (float)pos.y);
      m.Rotate((float)rotation);
      m.Scale((float)(height * xscale), (float)height);
      m.Translate(-ax, -ay);
      return m;
    }
  }
}
