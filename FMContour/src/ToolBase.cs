/*
 * Mouse tools edit a ContourSet in a graphic view: they insert and drag vertices, delete vertices,
 * and draw open or closed paths of line segments. Each tool converts the mouse position to world
 * coordinates with the view's inverse transform, finds the nearest vertex or segment in the set
 * and compares that distance with HitDistance. After a geometry change the tool calls
 * OnContourChanged on the set, and MouseMove acts only while capture is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using FMGeometry;
using FMGraphicView;

namespace FMContour
{
  public class
  ContourToolBase : ToolBase
  {
    protected ContourSet
    Contours
    {
      get
      {
  	// Null when the host's graphic data is not a ContourSet, because of the as cast.
  	return base.GraphicData as ContourSet;
      }
    }

    public
    ContourToolBase()
    {}
  }

  public class
  ToolPointInsert : ContourToolBase
  {
    /// <summary>
    /// The vertex's position when the press began; drag offsets are added to it rather than to the
    /// current point.
    /// </summary>
    protected Vector2 ptVertexStart;
    protected Vertex VertexStart;

    public
    ToolPointInsert()
    {
      Cursor = new System.Windows.Forms.Cursor
	   (GetType().Assembly.GetManifestResourceStream("FMApp.Cursors.ArrowPlus.cur"));
    }

    protected override bool
    MouseDown(MouseEventArgs e)
    {
      Seg2 SegNearest;
      Vector2 ptWorld;
      double distSeg;

      ptWorld = ptMouse.TransformPoint(View.TransformInverse);

      distSeg = Contours.NearestSeg(ptWorld, out SegNearest, false);

      if (SegNearest == null)
	return false;

      // Bisecting inserts a vertex at the segment's midpoint, and the vertex search below runs on
      // the changed contour, so it can pick up that new vertex.
      if (distSeg <= HitDistance)
      {
	SegNearest.Poly.BisectSeg(SegNearest);
	Contours.OnContourChanged();
      }

      Vertex VertexNearest;
      double distVertex;

      distVertex = Contours.NearestVertex(ptWorld, out VertexNearest, false);
      if (VertexNearest == null)
	return false;

      // A click away from every vertex clears the selection and does not start a drag.
      if (distVertex > HitDistance)
      {
	Contours.Selection = null;
	return false;
      }

      VertexStart = VertexNearest;
      ptVertexStart = VertexStart.Point;
      Contours.Selection = new ContourSelection(VertexNearest);

      return true;
    }

    protected override bool
    MouseMove(bool Capture, MouseEventArgs e)
    {
      if (Capture == false)
	return false;

      // The total mouse offset since the press is converted with the inverse view transform and
      // added to the starting point.
      VertexStart.Point = ptVertexStart + ptDiffStart.TransformVector(View.TransformInverse);
      Contours.OnContourChanged();

      return true;
    }
  }

  public class
  ToolPointDelete : ContourToolBase
  {
    protected Vector2 ptVertexStart;
    protected Vertex VertexStart;

    public
    ToolPointDelete()
    {
      Cursor = new System.Windows.Forms.Cursor
	(GetType().Assembly.GetManifestResourceStream("FMApp.Cursors.ArrowMinus.cur"));
    }

    protected override bool
    MouseDown(MouseEventArgs e)
    {
      Vertex VertexNearest = null;
      Vector2 ptWorld;
      double distVertex;

      ptWorld = ptMouse.TransformPoint(View.TransformInverse);

      distVertex = Contours.NearestVertex(ptWorld, out VertexNearest, false);
      if (VertexNearest == null)
	return false;

      if (distVertex > HitDistance)
      {
	Contours.Selection = null;
	return false;
      }

      VertexStart = VertexNearest;


      // The deletion event is raised while the vertex is still attached, before Delete removes it;
      // no drag follows.
      Contours.OnVertexDeleted(new ContourSelection(VertexNearest));
      VertexStart.Delete();
      Contours.OnContourChanged();
      Contours.Selection = null;

      return false;
    }
  }

  public class
  ToolPathCreate : ContourToolBase
  {
    /// <summary>
    /// The path being extended, the segment following the mouse, and whether new segments go before
    /// the first segment (true) or after the last.
    /// </summary>
    private Poly2 PathPoly;
    private Seg2 PathSeg;
    private bool PathAddFront;

    public
    ToolPathCreate()
    {
      Cursor = System.Windows.Forms.Cursors.Cross;
    }

    public override void
    Start(IToolHost host)
    {
      base.Start(host);
      PathSeg = null;
    }

    public override void
    Stop()
    {
      base.Stop();
      CancelPathCreate();
    }


    protected override bool
    MouseDown(MouseEventArgs e)
    {
      Vector2 ptWorld = ptMouse.TransformPoint(View.TransformInverse);

      // With no path in progress, a click on the free start of an open poly's first segment, or on
      // the free end of its last segment, continues that poly from that end and snaps to the
      // vertex.
      if (PathPoly == null && Contours != null)
      {
	Vertex VertexNearest = null;
	double DistanceNearest;

	DistanceNearest = Contours.NearestVertex(ptWorld, out VertexNearest, false);
	if (VertexNearest != null && DistanceNearest <= HitDistance)
	{
	  Vertex v;
	  Poly2 Poly;

	  v = VertexNearest;
	  Poly = VertexNearest.Seg.Poly;
	  if (Poly.Open)
	  {
	    Seg2 s;

	    s = v.Seg;
	    if ((v is StartVertex && s.Equals(Poly.First)) ||
	        (v is EndVertex && s.Equals(Poly.Last)))
	    {
	      PathPoly = Poly;
	      PathSeg = s;
	      PathAddFront = (v is StartVertex);

	      ptWorld = v.Point;
	    }
	  }
	}
      }

      // Otherwise a new contour with the set's Closeness and an empty poly are appended, and the
      // path grows at its end.
      if (PathPoly == null)
      {
	Contour Contour;

	Contour = new Contour();
	Contour.Closeness = Contours.Closeness;
	Contours.AddLast(Contour);

	PathPoly = new Poly2();
	Contour.AddLast(PathPoly);

	PathAddFront = false;
      }

      if (PathSeg != null)
      {
	Vector2 ptEnd;
	Vector2 ptEndScreen;

	// The path's opposite end is compared in screen pixels; a click within HitDistance snaps onto
	// it, and if that closes the poly the path ends without adding a segment.
	ptEnd = (PathAddFront)? PathPoly.Last.EndPoint : PathPoly.First.StartPoint;
	ptEndScreen = ptEnd.TransformPoint(View.Transform);
	if ((ptEndScreen - ptMouse).Length <= HitDistance)
	  ptWorld = ptEnd;

  	if (PathAddFront)
  	  PathSeg.StartPoint = ptWorld;
  	else
  	  PathSeg.EndPoint = ptWorld;

  	if (PathPoly.Open == false)
	{
	  PathSeg = null;
	  PathPoly = null;
	  Contours.OnContourChanged();
	  return false;
	}
      }

      // Each accepted click adds a zero-length segment at the growing end; MouseMove then
      // stretches its loose end to the cursor.
      PathSeg = new LineSeg2(ptWorld, ptWorld);

      if (PathAddFront)
        PathPoly.AddFirst(PathSeg);
      else
        PathPoly.AddLast(PathSeg);

      Contours.OnContourChanged();
      return true;
    }

    protected override bool
    MouseMove(bool Capture, MouseEventArgs e)
    {
      if (Capture == false)
	return false;

      if (PathSeg == null)
	return false;

      Vector2 ptWorld = ptMouse.TransformPoint(View.TransformInverse);

      if (PathAddFront)
	PathSeg.StartPoint = ptWorld;
      else
	PathSeg.EndPoint = ptWorld;

      Contours.OnContourChanged();
      return true;
    }

    protected override bool
    KeyDown(KeyEventArgs e)
    {
      // Escape discards the segment still being dragged and ends the path; other keys are left to
      // the caller.
      OnKeyDown(e);
      switch (e.KeyCode)
      {
      case Keys.Escape:
	CancelPathCreate();
	return true;
      }
      return false;
    }

    private void
    CancelPathCreate()
    {
      // Only the segment still under the mouse is removed; segments already placed stay in the
      // poly.
      if (PathSeg != null)
      {
	PathPoly.Remove(PathSeg);

	PathSeg = null;
	PathPoly = null;
	Contours.OnContourChanged();
      }
    }
  }

}
