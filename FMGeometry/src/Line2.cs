using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FMGeometry
{
    /// <summary>A line segment from s to e. In-place methods change this value; Offset and Fix return a new one.</summary>
    [Serializable]
    public struct Line2
    {
        public Vector2 s, e;

        public Line2(Vector2 s, Vector2 e)
        {
            this.s = s;
            this.e = e;
        }

        public override string ToString() => "(" + s + ") - (" + e + ")";

        public Vector2 MidPoint => (s + e) / 2;

        /// <summary>Unit vector from s to e (zero for a null line).</summary>
        public Vector2 Direction => (e - s).Normal;

        public double Length => (e - s).Length;

        public Rect2 Bounds => new Rect2(s, e);

        public void Reverse()
        {
            Vector2 t = s;
            s = e;
            e = t;
        }

        public void Translate(Vector2 v)
        {
            s += v;
            e += v;
        }

        /// <summary>Scales about the origin.</summary>
        public void Scale(double d)
        {
            s *= d;
            e *= d;
        }

        /// <summary>Scales x and y about the origin by v.x and v.y.</summary>
        public void Scale(Vector2 v)
        {
            s = new Vector2(s.x * v.x, s.y * v.y);
            e = new Vector2(e.x * v.x, e.y * v.y);
        }

        /// <summary>Lengthens the segment by d at each end.</summary>
        public void Grow(double d)
        {
            Vector2 v = Direction * d;
            s -= v;
            e += v;
        }

        public void Transform(Matrix m)
        {
            s = s.TransformPoint(m);
            e = e.TransformPoint(m);
        }

        /// <summary>The parallel line at distance d, positive to the left of s->e.</summary>
        public Line2 Offset(double d)
        {
            Vector2 v = Direction.Perp * d;
            return new Line2(s + v, e + v);
        }

        public Line2 Fix(int places) => new Line2(Geo.Round(s, places), Geo.Round(e, places));

        /// <summary>Crossing point of the two segments; parallel (also overlapping) segments give none.</summary>
        public VectorList IntersectSegment(Line2 o)
        {
            VectorList res = new VectorList();
            Vector2 d1 = e - s, d2 = o.e - o.s, w = o.s - s;
            double den = d1.Cross(d2);
            if (Math.Abs(den) <= Geo.Eps * d1.Length * d2.Length)
                return res;
            double t = w.Cross(d2) / den, u = w.Cross(d1) / den;
            if (t >= -Geo.Eps && t <= 1 + Geo.Eps && u >= -Geo.Eps && u <= 1 + Geo.Eps)
                res.Add(s + d1 * t);
            return res;
        }

        public VectorList IntersectCircleSegment(Circle2 c) => Geo.LineCircle(s, e, c.c, c.r);

        public VectorList IntersectArcSegment(Arc2 a)
        {
            return new VectorList(Geo.LineCircle(s, e, a.c, a.r).FindAll(p => a.InSweep(p)));
        }

        public void Draw(Graphics g, Pen pen, Matrix m)
        {
            Vector2 p = s.TransformPoint(m), q = e.TransformPoint(m);
            g.DrawLine(pen, (float)p.x, (float)p.y, (float)q.x, (float)q.y);
        }

        public void Plot(GraphicsPath gp)
        {
            gp.AddLine((float)s.x, (float)s.y, (float)e.x, (float)e.y);
        }

        public IEnumerable<PlotCursor> Plot(PlotDevice dev)
        {
            Vector2 a = s, d = e - s;
            return Geo.Plot(s, e, d.Length, dev, t => a + d * t);
        }
    }
}
