using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FMGeometry
{
    /// <summary>A circle of centre c and radius r. In-place methods change this value; Offset and Fix return a new one.</summary>
    [Serializable]
    public struct Circle2
    {
        public Vector2 c;
        public double r;

        public Circle2(Vector2 c, double r)
        {
            this.c = c;
            this.r = r;
        }

        public override string ToString() => "(" + c + ") r " + r.ToString("0.####", System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>Where drawing and plotting start: c + (r, 0).</summary>
        public Vector2 PlotStartPoint => new Vector2(c.x + r, c.y);

        public Rect2 Bounds => new Rect2(c - new Vector2(r, r), c + new Vector2(r, r));

        /// <summary>"on" within 1e-9 (relative for radii above 1).</summary>
        public CONTAIN Contains(Vector2 p)
        {
            double d = p.DistanceTo(c) - r;
            if (Math.Abs(d) <= Geo.Eps * Math.Max(1, r))
                return CONTAIN.on;
            return d < 0 ? CONTAIN.inside : CONTAIN.outside;
        }

        /// <summary>The concentric circle with radius r + d, never below 0.</summary>
        public Circle2 Offset(double d) => new Circle2(c, Math.Max(0, r + d));

        public Circle2 Fix(int places) => new Circle2(Geo.Round(c, places), Math.Round(r, places));

        public void Translate(Vector2 v)
        {
            c += v;
        }

        /// <summary>Scales about the origin.</summary>
        public void Scale(double d)
        {
            c *= d;
            r *= Math.Abs(d);
        }

        /// <summary>Scales the centre about the origin; the radius by sqrt(|v.x * v.y|).</summary>
        public void Scale(Vector2 v)
        {
            c = new Vector2(c.x * v.x, c.y * v.y);
            r *= Math.Sqrt(Math.Abs(v.x * v.y));
        }

        /// <summary>Grows the radius by d, never below 0.</summary>
        public void Grow(double d)
        {
            r = Math.Max(0, r + d);
        }

        /// <summary>Transforms the centre and scales the radius by sqrt(|det|).</summary>
        public void Transform(Matrix m)
        {
            c = c.TransformPoint(m);
            r *= Geo.LengthScale(m);
        }

        /// <summary>Points one per section (at most sectionAngle degrees, at least 3) from PlotStartPoint in direction dir; the start is not repeated.</summary>
        public VectorList Tessellate(DIR dir, double sectionAngle)
        {
            if (!(sectionAngle > 0))
                throw new ArgumentOutOfRangeException(nameof(sectionAngle));
            int n = Math.Max(3, (int)Math.Ceiling(360 / sectionAngle - Geo.Eps));
            double step = (dir == DIR.CCW ? 360.0 : -360.0) / n;
            VectorList res = new VectorList { PlotStartPoint };
            for (int i = 1; i < n; i++)
                res.Add(Geo.OnCircle(c, r, i * step));
            return res;
        }

        public VectorList IntersectCircle(Circle2 o) => Geo.CircleCircle(c, r, o.c, o.r);

        public void Draw(Graphics g, Pen pen, Matrix m)
        {
            Geo.DrawPolyline(g, pen, m, Tessellate(DIR.CCW, Geo.DrawSection(r, m)), true);
        }

        public void Plot(GraphicsPath gp)
        {
            gp.AddEllipse((float)(c.x - r), (float)(c.y - r), (float)(2 * r), (float)(2 * r));
        }

        /// <summary>Counter-clockwise from PlotStartPoint back to it.</summary>
        public IEnumerable<PlotCursor> Plot(PlotDevice dev)
        {
            Vector2 cc = c;
            double rr = r;
            return Geo.Plot(PlotStartPoint, PlotStartPoint, 2 * Math.PI * r, dev, t => Geo.OnCircle(cc, rr, 360 * t));
        }
    }
}
