using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using FMDxf;
using FMGeometry;
using FMGraphics;
using FMLList;
using FMXml;

namespace FMContour
{
  /// <summary>
  /// A segment of a Poly2: a line, an arc, a circle, a text or a block reference.
  /// </summary>
  [Serializable()]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public abstract class
  Seg2 : LListNode<Seg2>
  {
    protected
    Seg2()
    {
      Color = DrawContext.NonColor;
      PenStyle = new PenStyle();
      BrushStyle = new BrushStyle();
      Visible = true;
    }

    /// <summary>
    /// A copy of the segment with its colour, styles, width and visibility; not in any poly.
    /// </summary>
    public Seg2
    Clone()
    {
      Seg2 seg = OnClone();
      seg.Color = Color;
      seg.PenStyle = PenStyle;
      seg.BrushStyle = BrushStyle;
      seg.LineWidth = LineWidth;
      seg.Visible = Visible;
      seg.Tag = Tag;
      return seg;
    }

    protected abstract Seg2 OnClone();

    [Browsable(false)]
    public Poly2 Poly { get; internal set; }

    [SerializableProperty]
    public Color Color { get; set; }
    [SerializableProperty]
    public PenStyle PenStyle { get; set; }
    [SerializableProperty]
    public BrushStyle BrushStyle { get; set; }
    [SerializableProperty]
    [DefaultValue(0f)]
    public float LineWidth { get; set; }
    [SerializableProperty]
    [DefaultValue(true)]
    public bool Visible { get; set; }
    [Browsable(false)]
    public object Tag { get; set; }

    public abstract Vector2 StartPoint { get; set; }
    public abstract Vector2 EndPoint { get; set; }
    public abstract Vector2 Center { get; set; }
    [Browsable(false)]
    public virtual Vector2 PlotStartPoint { get { return StartPoint; } }
    [Browsable(false)]
    public virtual Vector2 PlotEndPoint { get { return EndPoint; } }
    [Browsable(false)]
    public abstract bool HasEndVertices { get; }
    [Browsable(false)]
    public abstract bool HasCenterVertex { get; }
    /// <summary>An atomic segment is whole by itself (a circle): it joins no other segment.</summary>
    [Browsable(false)]
    public virtual bool IsAtomic { get { return false; } }
    [Browsable(false)]
    public abstract Vector2 StartDirection { get; }
    [Browsable(false)]
    public abstract Vector2 EndDirection { get; }
    [Browsable(false)]
    public abstract Rect2 Bounds { get; }

    [Browsable(false)]
    public StartVertex StartVertex { get { return new StartVertex(this); } }
    [Browsable(false)]
    public EndVertex EndVertex { get { return new EndVertex(this); } }
    [Browsable(false)]
    public CenterVertex CenterVertex { get { return new CenterVertex(this); } }

    /// <summary>Only closed segments have an inside; an open one has every point outside.</summary>
    public virtual CONTAIN Contains(Vector2 pt) { return CONTAIN.outside; }

    public abstract void Reverse();
    public abstract Seg2 Offset(double offset);
    public abstract void Translate(Vector2 v);
    public abstract void Scale(double d);
    public abstract void Scale(Vector2 d);
    public abstract void Grow(double d);
    public abstract void Transform(Matrix mat);
    public abstract double DistanceToPoint(Vector2 p);
    public abstract Vector2 NearestPointToPoint(Vector2 p);
    public abstract VectorList Intersect(Seg2 seg);
    public abstract List<Seg2> Tessellate(double rSectionAngle);
    public abstract List<Seg2> Bisect();
    public abstract void Fix(int places);
    internal abstract void SaveDXF(DXFWriter dxf);
    public abstract void OnDraw(DrawContext dc);
    public abstract void Plot(GraphicsPath gp);
    public abstract IEnumerable<PlotCursor> Plot(PlotDevice plotDev);

    /// <summary>
    /// Draws the segment with its own colour, style and width in force, highlighted when selected;
    /// in Draw Plot mode as the plotter moves along it.
    /// </summary>
    public void
    Draw(DrawContext dc)
    {
      if (!Visible)
	return;
      DrawContext d = dc.With(Color, PenStyle, LineWidth, dc.IsSelected(this));
      if (d.DrawPlot)
	d.DrawPlotCursors(this);
      else
	OnDraw(d);
    }

    /// <summary>
    /// Adds the entity on the layer of the contour that holds this segment.
    /// </summary>
    protected void
    AddEntity(DXFWriter dxf, DXFEntity e)
    {
      Contour contour = Poly == null ? null : Poly.Contour;
      dxf.AddEntity(e, contour == null ? null : contour.Name, Color, PenStyle);
    }
  }
}
