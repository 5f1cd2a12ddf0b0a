using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using FMXml;

namespace FMContour
{
  /// <summary>
  /// Line style of an element. A style that is not Enabled leaves the style of the enclosing
  /// element (poly, contour) in force.
  /// </summary>
  [Serializable()]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class
  PenStyle
  {
    private float[] dashPattern;

    [SerializableProperty]
    [DefaultValue(false)]
    public bool
    Enabled { get; set; }

    [SerializableProperty]
    [DefaultValue(DashStyle.Solid)]
    public DashStyle
    DashStyle { get; set; }

    /// <summary>
    /// Dash and gap lengths in pen widths; setting a pattern enables the style as a custom dash.
    /// </summary>
    [SerializableProperty]
    public float[]
    DashPattern
    {
      get { return dashPattern; }
      set
      {
	dashPattern = value;
	if (value != null)
	{
	  DashStyle = DashStyle.Custom;
	  Enabled = true;
	}
      }
    }

    public bool
    CreatesSamePen(PenStyle other)
    {
      if (other == null || other.Enabled != Enabled || other.DashStyle != DashStyle)
	return false;
      if (DashStyle != DashStyle.Custom)
	return true;
      return dashPattern != null && other.dashPattern != null && dashPattern.SequenceEqual(other.dashPattern);
    }

    public void
    Apply(Pen pen)
    {
      pen.DashStyle = DashStyle;
      if (DashStyle == DashStyle.Custom && dashPattern != null && dashPattern.Length > 1)
	pen.DashPattern = dashPattern;
    }

    public override string
    ToString()
    {
      return Enabled ? DashStyle.ToString() : "";
    }
  }
}
