using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using FMGeometry;

namespace FMContour
{
  /// <summary>
  /// What drawing needs: the graphics, the world-to-screen transform and the colour, pen style and
  /// line width in force. Each element draws with a copy that carries its own settings.
  /// </summary>
  public class
  DrawContext
  {
    /// <summary>
    /// "No colour of its own": the element takes the colour of the element that holds it.
    /// </summary>
    public static readonly Color NonColor = Color.Empty;

    public Graphics Graphics;
    public Matrix Transform;
    public Color Color = Color.Black;
    public PenStyle PenStyle;
    /// <summary>World line width in force; 0 draws DrawLineWidth pixels wide.</summary>
    public float LineWidth;
    /// <summary>Pixel width of a plain line.</summary>
    public float DrawLineWidth = 1;
    public bool DrawVertexes;
    /// <summary>Segments draw the plotter's moves (Draw Plot) instead of their outlines.</summary>
    public bool DrawPlot;
    public bool Highlight;
    public Color HighlightColor = Color.OrangeRed;
    public Pen VertexPen = new Pen(Color.Blue, 1);
    /// <summary>Tells whether an element (contour, poly, segment or vertex) is selected.</summary>
    public Predicate<object> IsSelected = o => false;

    public
    DrawContext(Graphics g, Matrix transform)
    {
      Graphics = g;
      Transform = transform;
    }

    /// <summary>
    /// A copy with the element's own colour, pen style and width put in force where it has them.
    /// </summary>
    public DrawContext
    With(Color color, PenStyle penStyle, float lineWidth, bool highlight)
    {
      DrawContext dc = (DrawContext)MemberwiseClone();
      if (!color.IsEmpty)
	dc.Color = color;
      if (penStyle != null && penStyle.Enabled)
	dc.PenStyle = penStyle;
      if (lineWidth != 0)
	dc.LineWidth = lineWidth;
      dc.Highlight |= highlight;
      return dc;
    }

    /// <summary>Length scale of the transform: pixels per world unit.</summary>
    public float
    Scale
    {
      get
      {
	float[] m = Transform.Elements;
	return (float)Math.Sqrt(Math.Abs(m[0] * m[3] - m[1] * m[2]));
      }
    }

    public Pen
    GetPen()
    {
      float width = LineWidth != 0 ? Math.Max(DrawLineWidth, LineWidth * Scale) : DrawLineWidth;
      Pen pen = new Pen(Highlight ? HighlightColor : Color, Highlight ? width + 1 : width);
      if (PenStyle != null)
	PenStyle.Apply(pen);
      return pen;
    }

    /// <summary>
    /// Draws the plotter's moves along seg, stepping about 2 pixels: pen-down moves with the pen in
    /// force at plain width, pen-up moves as thin grey dots.
    /// </summary>
    public void
    DrawPlotCursors(Seg2 seg)
    {
      DrawContext plain = (DrawContext)MemberwiseClone();
      plain.LineWidth = 0;
      Pen pen = plain.GetPen();
      Pen up = new Pen(Color.LightGray) { DashStyle = DashStyle.Dot };
      Vector2? last = null;
      foreach (PlotCursor pc in seg.Plot(new PlotDevice(2 / Math.Max(Scale, 1e-9f))))
      {
	Vector2 pt = pc.Position.TransformPoint(Transform);
	if (last != null)
	  Graphics.DrawLine(pc.PenDown ? pen : up, (float)last.Value.x, (float)last.Value.y, (float)pt.x, (float)pt.y);
	last = pt;
      }
    }

    public Brush
    GetBrush()
    {
      return new SolidBrush(Highlight ? HighlightColor : Color);
    }
  }
}
