using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using FMMath;

namespace FMGeometry
{
    /// <summary>
    /// A circular arc of centre c and radius r, from angle sa to angle ea (degrees) travelling in dir.
    /// In-place methods change this value; Offset and Fix return a new one.
    /// </summary>
    [Serializable]
    public struct Arc2
    {
        public Vector2 c;
        public double r;
        public double sa, ea;
        public DIR dir;

        public Arc2(Vector2 c, double r, double sa, double ea, DIR dir)
        {
            this.c = c;
            this.r = r;
            this.sa = sa;
            this.ea = ea;
            this.dir = dir;
        }

        /// <summary>The full circle: sa 0, ea 360, counter-clockwise.</summary>
        public static explicit operator Arc2(Circle2 o) => new Arc2(o.c, o.r, 0, 360, DIR.CCW);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0}) r {1:0.####} {2:0.####}..{3:0.####} {4}", c, r, sa, ea, dir);

        /// <summary>Degrees swept from sa to ea in dir, in (0, 360]; equal angles mean a full circle.</summary>
        public double SweepAngle
        {
            get
            {
                double s = Geo.Norm360(dir == DIR.CCW ? ea - sa : sa - ea);
                return s == 0 ? 360 : s;
            }
        }

        private double Sign => dir == DIR.CCW ? 1 : -1;

        public Vector2 StartPoint => Geo.OnCircle(c, r, sa);
        public Vector2 EndPoint => Geo.OnCircle(c, r, ea);
        public Vector2 MidPoint => Geo.OnCircle(c, r, sa + Sign * SweepAngle / 2);
        public Vector2 PlotStartPoint => StartPoint;

        /// <summary>Unit tangent at the start, in the direction of travel.</summary>
        public Vector2 StartDirection => Geo.OnCircle(Vector2.Zero, Sign, sa).Perp;

        /// <summary>Unit tangent at the end, in the direction of travel.</summary>
        public Vector2 EndDirection => Geo.OnCircle(Vector2.Zero, Sign, ea).Perp;

        public Rect2 Bounds
        {
            get
            {
                Rect2 b = new Rect2(StartPoint, EndPoint);
                for (int a = 0; a < 360; a += 90)
                {
                    Vector2 p = Geo.OnCircle(c, r, a);
                    if (InSweep(p))
                        b = b.Union(p);
                }
                return b;
            }
        }

        /// <summary>Containment in the arc's full circle, as Circle2.Contains.</summary>
        public CONTAIN Contains(Vector2 p) => new Circle2(c, r).Contains(p);

        /// <summary>True when the direction from c to p falls within the sweep (1e-7 degrees tolerance).</summary>
        internal bool InSweep(Vector2 p)
        {
            double a = (p - c).PolarAngle;
            double off = Geo.Norm360(dir == DIR.CCW ? a - sa : sa - a);
            return off <= SweepAngle + 1e-7 || off >= 360 - 1e-7;
        }

        /// <summary>Travels the same arc the other way: swaps sa and ea and flips dir.</summary>
        public void Reverse()
        {
            double t = sa;
            sa = ea;
            ea = t;
            dir = DIRHelper.not(dir);
        }

        /// <summary>Maps centre and start point with f, scales r by rs, flips dir when mirrored; the sweep is kept.</summary>
        private void Map(Func<Vector2, Vector2> f, double rs, bool mirror)
        {
            double sw = SweepAngle;
            Vector2 p = f(StartPoint);
            c = f(c);
            r *= rs;
            if (mirror)
                dir = DIRHelper.not(dir);
            sa = r == 0 ? sa : (p - c).PolarAngle;
            ea = sa + Sign * sw;
        }

        public void Translate(Vector2 v)
        {
            c += v;
        }

        /// <summary>Scales about the origin.</summary>
        public void Scale(double d)
        {
            Map(p => p * d, Math.Abs(d), false);
        }

        /// <summary>Scales about the origin by v.x and v.y; the radius by sqrt(|v.x * v.y|), a mirror flips dir.</summary>
        public void Scale(Vector2 v)
        {
            Map(p => new Vector2(p.x * v.x, p.y * v.y), Math.Sqrt(Math.Abs(v.x * v.y)), v.x * v.y < 0);
        }

        /// <summary>Lengthens the arc by the arc length d at each end.</summary>
        public void Grow(double d)
        {
            if (r <= 0)
                return;
            double a = Sign * (d / r).RadToDeg();
            sa -= a;
            ea += a;
        }

        public void Transform(Matrix m)
        {
            double det = Geo.Det(m);
            Map(p => p.TransformPoint(m), Math.Sqrt(Math.Abs(det)), det < 0);
        }

        /// <summary>The concentric arc at distance d, positive to the left of travel (inward for CCW); r never below 0.</summary>
        public Arc2 Offset(double d) => new Arc2(c, Math.Max(0, r - Sign * d), sa, ea, dir);

        public Arc2 Fix(int places) => new Arc2(Geo.Round(c, places), Math.Round(r, places), Math.Round(sa, places), Math.Round(ea, places), dir);

        /// <summary>Points from StartPoint to EndPoint inclusive, sections of at most sectionAngle degrees.</summary>
        public VectorList Tessellate(double sectionAngle)
        {
            if (!(sectionAngle > 0))
                throw new ArgumentOutOfRangeException(nameof(sectionAngle));
            double sw = SweepAngle;
            int n = Math.Max(1, (int)Math.Ceiling(sw / sectionAngle - Geo.Eps));
            VectorList res = new VectorList { StartPoint };
            for (int i = 1; i < n; i++)
                res.Add(Geo.OnCircle(c, r, sa + Sign * sw * i / n));
            res.Add(EndPoint);
            return res;
        }

        public VectorList IntersectCircle(Circle2 o)
        {
            Arc2 a = this;
            return new VectorList(Geo.CircleCircle(c, r, o.c, o.r).FindAll(p => a.InSweep(p)));
        }

        public VectorList IntersectArc(Arc2 o)
        {
            Arc2 a = this;
            return new VectorList(Geo.CircleCircle(c, r, o.c, o.r).FindAll(p => a.InSweep(p) && o.InSweep(p)));
        }

        public void Draw(Graphics g, Pen pen, Matrix m)
        {
            Geo.DrawPolyline(g, pen, m, Tessellate(Geo.DrawSection(r, m)), false);
        }

        /// <summary>Adds the arc in world coordinates (y up): GDI+ angles then run counter-clockwise.</summary>
        public void Plot(GraphicsPath gp)
        {
            gp.AddArc((float)(c.x - r), (float)(c.y - r), (float)(2 * r), (float)(2 * r), (float)sa, (float)(Sign * SweepAngle));
        }

        public IEnumerable<PlotCursor> Plot(PlotDevice dev)
        {
            Vector2 cc = c;
            double rr = r, s0 = sa, sw = Sign * SweepAngle;
            return Geo.Plot(StartPoint, EndPoint, r * Math.Abs(sw).DegToRad(), dev, t => Geo.OnCircle(cc, rr, s0 + sw * t));
        }
    }
}
