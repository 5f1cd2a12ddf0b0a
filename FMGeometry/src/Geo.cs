/*
 * Geo holds the shared tolerance, angle, matrix, drawing, plotting and intersection helpers that
 * Circle2 and Line2 call, so both types share one tolerance (Eps) and one set of formulas. The
 * intersection helpers return an empty VectorList rather than null when nothing meets. DrawSection
 * and DrawPolyline work together: Circle2.Draw tessellates at the angle DrawSection gives, then
 * DrawPolyline maps the points to the screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using FMMath;

namespace FMGeometry
{
    /// <summary>Shared helpers of the geometry types.</summary>
    internal static class Geo
    {
        /// <summary>Relative tolerance for tangency, parallelism and "on".</summary>
        internal const double Eps = 1e-9;

        internal static Vector2 Round(Vector2 v, int places) => new Vector2(Math.Round(v.x, places), Math.Round(v.y, places));

        /// <summary>Angle in degrees brought into [0, 360).</summary>
        internal static double Norm360(double a)
        {
            // C# % keeps the sign of the dividend, so -30 gives -30 and is lifted to 330.
            a %= 360;
            return a < 0 ? a + 360 : a;
        }

        internal static Vector2 OnCircle(Vector2 c, double r, double deg)
        {
            double a = deg.DegToRad();
            return new Vector2(c.x + r * Math.Cos(a), c.y + r * Math.Sin(a));
        }

        /// <summary>Length scale of a matrix: sqrt(|det|); negative determinant mirrors.</summary>
        internal static double Det(Matrix m)
        {
            float[] e = m.Elements;
            // GDI+ Elements are m11, m12, m21, m22, dx, dy; the products are taken in double to
            // keep float precision.
            return (double)e[0] * e[3] - (double)e[1] * e[2];
        }

        internal static double LengthScale(Matrix m) => Math.Sqrt(Math.Abs(Det(m)));

        /// <summary>Section angle (degrees) for drawing a circle of world radius r so the chord error stays below a quarter pixel.</summary>
        internal static double DrawSection(double r, Matrix m)
        {
            // The sagitta of a chord of angle 2π/n is about π²R/(2n²) for screen radius R; keeping
            // it under 0.25 px needs n > π·sqrt(2R). For R = 50 px, n = 32 and sections are 11.25
            // degrees; n is clamped to 12..1440.
            double n = Math.Ceiling(Math.PI * Math.Sqrt(2 * r * LengthScale(m)));
            return 360 / Math.Max(12, Math.Min(1440, n));
        }

        internal static void DrawPolyline(Graphics g, Pen pen, Matrix m, VectorList pts, bool closed)
        {
            PointF[] p = new PointF[pts.Count];
            for (int i = 0; i < p.Length; i++)
                p[i] = new PointF((float)pts[i].x, (float)pts[i].y);
            m.TransformPoints(p);
            if (closed)
                g.DrawPolygon(pen, p);
            else
                g.DrawLines(pen, p);
        }

        /// <summary>Pen up to start, then n pen-down steps at(1)..at(n-1), ending exactly at end.</summary>
        internal static IEnumerable<PlotCursor> Plot(Vector2 start, Vector2 end, double length, PlotDevice dev, Func<double, Vector2> at)
        {
            // Resolution 0 or below gives a single step; -Eps stops an exact multiple (length 9,
            // resolution 3) rounding up to 4 steps.
            int n = dev.Resolution > 0 ? Math.Max(1, (int)Math.Ceiling(length / dev.Resolution - Eps)) : 1;
            List<PlotCursor> list = new List<PlotCursor> { new PlotCursor(start, false) };
            for (int i = 1; i < n; i++)
                list.Add(new PlotCursor(at((double)i / n), true));
            // end is added as given rather than at(1), so closed outlines finish exactly on their
            // start.
            list.Add(new PlotCursor(end, true));
            return list;
        }

        /// <summary>Points where the segment s-e meets the circle (c, r).</summary>
        internal static VectorList LineCircle(Vector2 s, Vector2 e, Vector2 c, double r)
        {
            VectorList res = new VectorList();
            Vector2 d = e - s;
            double q = d.Dot(d);
            if (q == 0)
                return res;
            // t0 is the segment parameter of the foot of the perpendicular from c, and h is the
            // centre's distance to the infinite line.
            double t0 = (c - s).Dot(d) / q;
            double h = c.DistanceTo(s + d * t0);
            double tol = Eps * Math.Max(r, h);
            if (h > r + tol)
                return res;
            // k is half the chord in parameter units, since q = |d|². For s (0,0), e (10,0), c
            // (5,0) and r 3: t0 0.5, k 0.3, so the points are (2,0) and (8,0).
            double k = h >= r - tol ? 0 : Math.Sqrt((r * r - h * h) / q);
            foreach (double t in k == 0 ? new[] { t0 } : new[] { t0 - k, t0 + k })
                if (t >= -Eps && t <= 1 + Eps)
                    res.Add(s + d * t);
            return res;
        }

        /// <summary>Points where two circles meet; concentric circles give none.</summary>
        internal static VectorList CircleCircle(Vector2 c1, double r1, Vector2 c2, double r2)
        {
            VectorList res = new VectorList();
            double d = c1.DistanceTo(c2);
            double tol = Eps * (r1 + r2);
            if (d <= tol || d > r1 + r2 + tol || d < Math.Abs(r1 - r2) - tol)
                return res;
            Vector2 u = (c2 - c1) / d;
            // a is the distance from c1 along u to the common chord. For c1 (0,0), r1 5, c2 (8,0)
            // and r2 5: a is 4, h is 3, so the points are (4,3) and (4,-3).
            double a = (d * d + r1 * r1 - r2 * r2) / (2 * d);
            if (Math.Abs(d - (r1 + r2)) <= tol || Math.Abs(d - Math.Abs(r1 - r2)) <= tol)
            {
                res.Add(c1 + u * a);
                return res;
            }
            // Max(0, ...) absorbs small negative values from rounding near tangency.
            double h = Math.Sqrt(Math.Max(0, r1 * r1 - a * a));
            res.Add(c1 + u * a + u.Perp * h);
            res.Add(c1 + u * a - u.Perp * h);
            return res;
        }
    }
}
