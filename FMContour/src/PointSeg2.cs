using System;
using System.Collections.Generic;
using System.ComponentModel;

using FMGeometry;

namespace FMContour
{
  /// <summary>
  /// A segment placed at one point, its StartPoint (a text, a block reference): the point is also
  /// its end and centre; it runs nowhere, is whole by itself, and has no offset, tessellation,
  /// bisection or intersections.
  /// </summary>
  [Serializable()]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public abstract class
  PointSeg2 : Seg2
  {
    public override Vector2
    EndPoint
    {
      get { return StartPoint; }
      set { StartPoint = value; }
    }

    public override Vector2
    Center
    {
      get { return StartPoint; }
      set { StartPoint = value; }
    }

    public override bool
    HasEndVertices
    {
      get { return false; }
    }

    public override bool
    HasCenterVertex
    {
      get { return true; }
    }

    public override bool
    IsAtomic
    {
      get { return true; }
    }

    public override Vector2
    StartDirection
    {
      get { return new Vector2(); }
    }

    public override Vector2
    EndDirection
    {
      get { return new Vector2(); }
    }

    public override void
    Reverse()
    {}

    public override Seg2
    Offset(double offset)
    {
      return null;
    }

    public override void
    Grow(double d)
    {}

    public override VectorList
    Intersect(Seg2 seg)
    {
      return new VectorList();
    }

    public override List<Seg2>
    Tessellate(double rSectionAngle)
    {
      return null;
    }

    public override List<Seg2>
    Bisect()
    {
      return null;
    }
  }
}
