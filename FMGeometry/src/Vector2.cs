using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using FMMath;

namespace FMGeometry
{
    /// <summary>A point or vector in the plane.</summary>
    [Serializable]
    public struct Vector2
    {
        public double x, y;

        public Vector2(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public static readonly Vector2 Zero = new Vector2(0, 0);
        public static readonly Vector2 UnitVectorX = new Vector2(1, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, double d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(double d, Vector2 a) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, double d) => new Vector2(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

        public static explicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static explicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public override bool Equals(object o) => o is Vector2 v && v == this;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() * 397);

        /// <summary>"x, y" with up to 4 decimals, invariant culture.</summary>
        public override string ToString() =>
            x.ToString("0.####", CultureInfo.InvariantCulture) + ", " + y.ToString("0.####", CultureInfo.InvariantCulture);

        public double Length => Math.Sqrt(x * x + y * y);

        /// <summary>Angle from the x axis in degrees, -180..180, as DXF angles are.</summary>
        public double PolarAngle => Math.Atan2(y, x).RadToDeg();

        public bool IsZero => x == 0 && y == 0;

        /// <summary>Unit vector in the same direction; zero stays zero.</summary>
        public Vector2 Normal
        {
            get
            {
                double l = Length;
                return l == 0 ? Zero : this / l;
            }
        }

        /// <summary>Rotated +90 degrees (to the left).</summary>
        public Vector2 Perp => new Vector2(-y, x);

        public double Dot(Vector2 v) => x * v.x + y * v.y;

        /// <summary>z component of the 3D cross product.</summary>
        public double Cross(Vector2 v) => x * v.y - y * v.x;

        public double DistanceTo(Vector2 v) => (v - this).Length;

        public Vector2 TransformPoint(Matrix m)
        {
            PointF[] p = { new PointF((float)x, (float)y) };
            m.TransformPoints(p);
            return new Vector2(p[0].X, p[0].Y);
        }

        public Vector2 TransformVector(Matrix m)
        {
            PointF[] p = { new PointF((float)x, (float)y) };
            m.TransformVectors(p);
            return new Vector2(p[0].X, p[0].Y);
        }

        public Vector2 NearestPointOnLineSegment(Line2 l)
        {
            Vector2 d = l.e - l.s;
            double q = d.Dot(d);
            if (q == 0)
                return l.s;
            double t = Math.Max(0, Math.Min(1, (this - l.s).Dot(d) / q));
            return l.s + d * t;
        }

        public double DistanceToLineSegment(Line2 l) => DistanceTo(NearestPointOnLineSegment(l));

        /// <summary>Nearest point on the outline; the centre itself maps to the plot start point.</summary>
        public Vector2 NearestPointOnCircle(Circle2 c)
        {
            Vector2 d = this - c.c;
            return d.IsZero ? c.PlotStartPoint : c.c + d.Normal * c.r;
        }

        /// <summary>Distance to the outline of the circle.</summary>
        public double DistanceToCircle(Circle2 c) => Math.Abs(DistanceTo(c.c) - c.r);

        /// <summary>Nearest point on the arc: the radial projection when it falls in the sweep, else the nearer end.</summary>
        public Vector2 NearestPointOnArc(Arc2 a)
        {
            Vector2 p = NearestPointOnCircle(new Circle2(a.c, a.r));
            if (a.InSweep(p))
                return p;
            Vector2 s = a.StartPoint, e = a.EndPoint;
            return DistanceTo(s) <= DistanceTo(e) ? s : e;
        }

        public double DistanceToArc(Arc2 a) => DistanceTo(NearestPointOnArc(a));

        /// <summary>Draws a 5-pixel square mark centred on the point, filled when brush is not null.</summary>
        public void Draw(Graphics g, Pen pen, Brush brush, Matrix m)
        {
            Vector2 p = TransformPoint(m);
            RectangleF r = new RectangleF((float)p.x - 2.5f, (float)p.y - 2.5f, 5, 5);
            if (brush != null)
                g.FillRectangle(brush, r);
            g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
        }
    }
}
