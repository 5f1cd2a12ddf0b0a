using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;

using FMDxf;
using FMGeometry;
using FMGraphics;

namespace FMContour
{
  /// <summary>
  /// A multi-line text (DXF MTEXT): lines break at "\P" and newlines; formatting codes are kept in
  /// Text and left out when drawing. The placement refers to the whole block of lines.
  /// </summary>
  [Serializable()]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class
  MText : TextSeg2
  {
    /// <summary>Baseline to baseline in text heights, as AutoCAD's.</summary>
    private const double LineSpacing = 5.0 / 3;

    /// <summary>Escapes (1), stacks (2, 3), \P, \~, codes up to ";", toggles, braces.</summary>
    private static readonly Regex Codes =
      new Regex(@"\\([\\{}])|\\S([^;^/#]*)[\^/#]([^;]*);|\\P|\\~|\\[ACcFfHhQTWp][^;]*;|\\[LlOoKkNX]|[{}]");

    public
    MText()
    {
      vert = VertAlignment.Cap;
    }

    public
    MText(Vector2 pos, double height, string text, double angle, TextPlacement placement)
      : base(pos, height, 1, text, angle, HorzAlignment.Left, VertAlignment.Cap, null)
    {
      Placement = placement;
    }

    protected override Seg2
    OnClone()
    {
      MText t = new MText(pos, height, text, rotation, Placement);

      t.xscale = xscale;
      t.font = font;
      return t;
    }

    /// <summary>
    /// Top (first cap line), middle or bottom (last baseline) by left, center or right; numbered
    /// as the DXF attachment point.
    /// </summary>
    public TextPlacement
    Placement
    {
      get
      {
	int row = vert == VertAlignment.Cap ? 0 : vert == VertAlignment.Center ? 1 : 2;

	return (TextPlacement)(1 + 3 * row + (int)horz);
      }
      set
      {
	int i = Math.Max(0, Math.Min(8, (int)value - 1));

	horz = (HorzAlignment)(i % 3);
	vert = i / 3 == 0 ? VertAlignment.Cap : i / 3 == 1 ? VertAlignment.Center : VertAlignment.Baseline;
      }
    }

    /// <summary>The lines as drawn: codes stripped, a stacked fraction as a/b.</summary>
    public string[]
    Lines
    {
      get
      {
	string s = Codes.Replace(text, m =>
	  m.Groups[1].Success ? m.Groups[1].Value
	  : m.Groups[2].Success ? m.Groups[2].Value + "/" + m.Groups[3].Value
	  : m.Value == @"\P" ? "\n"
	  : m.Value == @"\~" ? " " : "");

	return s.Replace("\r", "").Split('\n');
      }
    }

    protected override GraphicsPath
    BuildPath()
    {
      return PlacedPath(Lines, LineSpacing);
    }

    internal override void
    SaveDXF(DXFWriter dxf)
    {
      DXFMText e = new DXFMText();

      e.InsertionPoint = (Vector3)pos;
      e.InitialHeight = height;
      e.Text = text;
      e.Rotation = rotation;
      e.AttachmentPoint = (int)Placement;
      AddEntity(dxf, e);
    }
  }
}
