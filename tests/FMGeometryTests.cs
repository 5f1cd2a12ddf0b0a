/*
 * Checks the 2D shapes Line2, Circle2 and Arc2 for intersections, offsets, tessellation, rounding,
 * matrix transforms and plotting to a PlotDevice or GraphicsPath, plus the Math2 comparisons.
 * Shapes are written as space-separated numbers parsed by N with the invariant culture and built
 * by L, C and A. Pts compares whole point sets in any order, while Near checks a single point
 * within a tolerance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using FMGeometry;
using FMMath;
using Xunit;

namespace Tests
{
    public class FMGeometryTests
    {
        /// <summary>
        /// Empty entries are dropped, so an empty string gives no numbers, which means no expected
        /// points.
        /// </summary>
        static double[] N(string s) =>
            s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(t => double.Parse(t, CultureInfo.InvariantCulture)).ToArray();

        /// <summary>
        /// "sx sy ex ey": start point, then end point.
        /// </summary>
        static Line2 L(string s) { double[] n = N(s); return new Line2(new Vector2(n[0], n[1]), new Vector2(n[2], n[3])); }
        /// <summary>
        /// "cx cy r": centre and radius.
        /// </summary>
        static Circle2 C(string s) { double[] n = N(s); return new Circle2(new Vector2(n[0], n[1]), n[2]); }

        /// <summary>"cx cy r sa ea d": d 1 = CCW, 0 = CW.</summary>
        static Arc2 A(string s) { double[] n = N(s); return new Arc2(new Vector2(n[0], n[1]), n[2], n[3], n[4], n[5] == 1 ? DIR.CCW : DIR.CW); }

        static void Near(Vector2 p, double x, double y, double tol = 1e-6)
        {
            Assert.True(Math.Abs(p.x - x) < tol && Math.Abs(p.y - y) < tol, $"({p}) is not ({x}, {y})");
        }

        /// <summary>
        /// Counts must match and each expected point must be found among the results, so order does
        /// not matter.
        /// </summary>
        static void Pts(VectorList got, string expected)
        {
            double[] e = N(expected);
            Assert.Equal(e.Length / 2, got.Count);
            for (int i = 0; i < e.Length; i += 2)
                Assert.Contains(got, p => Math.Abs(p.x - e[i]) < 1e-6 && Math.Abs(p.y - e[i + 1]) < 1e-6);
        }

        /// <summary>
        /// Crossing diagonals meet at (5,5); a segment that stops short or a parallel one gives
        /// nothing; segments touching at the end point (10,0) count.
        /// </summary>
        [Theory]
        [InlineData("0 0 10 10", "0 10 10 0", "5 5")]
        [InlineData("0 0 1 1", "0 10 10 0", "")]
        [InlineData("0 0 10 0", "0 1 10 1", "")]
        [InlineData("0 0 10 0", "10 0 10 5", "10 0")]
        public void LineLine(string a, string b, string expected) => Pts(L(a).IntersectSegment(L(b)), expected);

        /// <summary>
        /// The circle has radius 5 at the origin: a diameter gives two points, the tangent y=5
        /// gives one, and y=6 misses.
        /// </summary>
        [Theory]
        [InlineData("-10 0 10 0", "-5 0 5 0")]
        [InlineData("-10 5 10 5", "0 5")]
        [InlineData("-10 6 10 6", "")]
        public void LineCircle(string line, string expected) => Pts(L(line).IntersectCircleSegment(C("0 0 5")), expected);

        /// <summary>
        /// The arc is the upper half of the radius 5 circle. The line y=3 crosses at x=±4, since
        /// 3²+4²=5². The vertical line hits only (0,5) because (0,-5) is off the arc, and y=-3 lies
        /// below the arc.
        /// </summary>
        [Theory]
        [InlineData("0 0 5 0 180 1", "-10 3 10 3", "-4 3 4 3")]
        [InlineData("0 0 5 0 180 1", "0 -10 0 10", "0 5")]
        [InlineData("0 0 5 0 180 1", "-10 5 10 5", "0 5")]
        [InlineData("0 0 5 0 180 1", "-10 -3 10 -3", "")]
        public void LineArc(string arc, string line, string expected) => Pts(L(line).IntersectArcSegment(A(arc)), expected);

        /// <summary>
        /// Against radius 5 at the origin: centres 8 apart meet at x=4, y=±3; 10 apart touch at
        /// (5,0); 11 apart are disjoint; a small circle inside gives nothing.
        /// </summary>
        [Theory]
        [InlineData("8 0 5", "4 3 4 -3")]
        [InlineData("10 0 5", "5 0")]
        [InlineData("11 0 5", "")]
        [InlineData("1 0 1", "")]
        public void CircleCircle(string other, string expected) => Pts(C("0 0 5").IntersectCircle(C(other)), expected);

        /// <summary>
        /// The right half of the first circle meets the left half of the second at both points. The
        /// upper half keeps only (4,3). With the first arc as the left half, both points lie off
        /// it.
        /// </summary>
        [Theory]
        [InlineData("0 0 5 -90 90 1", "8 0 5 90 270 1", "4 3 4 -3")]
        [InlineData("0 0 5 0 180 1", "8 0 5 90 270 1", "4 3")]
        [InlineData("0 0 5 -90 90 1", "10 0 5 90 270 1", "5 0")]
        [InlineData("0 0 5 90 270 1", "8 0 5 90 270 1", "")]
        public void ArcArc(string a, string b, string expected) => Pts(A(a).IntersectArc(A(b)), expected);

        /// <summary>
        /// The offset goes to the left of the direction of travel: the rightward line moves up, the
        /// leftward one moves down.
        /// </summary>
        [Theory]
        [InlineData("0 0 10 0", 1, 0, 1, 10, 1)]
        [InlineData("10 0 0 0", 1, 10, -1, 0, -1)]
        public void LineOffsetGoesLeft(string line, double d, double sx, double sy, double ex, double ey)
        {
            Line2 o = L(line).Offset(d);
            Near(o.s, sx, sy);
            Near(o.e, ex, ey);
        }

        /// <summary>
        /// On a radius 5 arc, offset 1 gives 4 for CCW and 6 for CW, since the left side of a CCW
        /// arc faces the centre; offset 7 gives radius 0, not a negative one.
        /// </summary>
        [Theory]
        [InlineData(1, 1, 4)]
        [InlineData(0, 1, 6)]
        [InlineData(1, 7, 0)]
        public void ArcOffsetGoesLeft(int ccw, double d, double r) => Assert.Equal(r, A($"0 0 5 0 90 {ccw}").Offset(d).r, 9);

        /// <summary>
        /// A positive offset grows the circle, 2+1=3, and one larger than the radius clamps at 0,
        /// so 2-5 gives 0.
        /// </summary>
        [Theory]
        [InlineData(2, 1, 3)]
        [InlineData(2, -5, 0)]
        public void CircleOffsetClamps(double r, double d, double expected) => Assert.Equal(expected, C($"0 0 {r}").Offset(d).r);

        /// <summary>
        /// A unit circle at 90 degree steps gives four points from (1,0) with no repeated closing
        /// point, going up first for CCW and down first for CW.
        /// </summary>
        [Theory]
        [InlineData(DIR.CCW, "1 0 0 1 -1 0 0 -1")]
        [InlineData(DIR.CW, "1 0 0 -1 -1 0 0 1")]
        public void CircleTessellateFollowsDir(DIR dir, string expected)
        {
            VectorList p = C("0 0 1").Tessellate(dir, 90);
            double[] e = N(expected);
            Assert.Equal(e.Length / 2, p.Count);
            for (int i = 0; i < p.Count; i++)
                Near(p[i], e[2 * i], e[2 * i + 1]);
        }

        /// <summary>
        /// A CW arc from 0 to 180 passes through (0,-1) and includes both ends, so the 2 steps of
        /// 90 give 3 points.
        /// </summary>
        [Fact]
        public void ArcTessellateInclusiveInDir()
        {
            VectorList p = A("0 0 1 0 180 0").Tessellate(90);
            Assert.Equal(3, p.Count);
            Near(p[0], 1, 0);
            Near(p[1], 0, -1);
            Near(p[2], -1, 0);
        }

        [Fact]
        public void FixRounds()
        {
            Line2 l = L("1.23456 2.34567 3.456789 -4.5561").Fix(2);
            Near(l.s, 1.23, 2.35, 1e-12);
            Near(l.e, 3.46, -4.56, 1e-12);
            Circle2 c = C("1.26 2.04 3.333").Fix(1);
            Near(c.c, 1.3, 2.0, 1e-12);
            Assert.Equal(3.3, c.r, 12);
        }

        [Fact]
        public void TransformRotates90()
        {
            // Rotate(90) maps (1,0) to (0,1) here.
            Matrix m = new Matrix();
            m.Rotate(90);
            Line2 l = L("1 0 2 0");
            l.Transform(m);
            Near(l.s, 0, 1, 1e-5);
            Near(l.e, 0, 2, 1e-5);
            Circle2 c = C("1 0 2");
            c.Transform(m);
            Near(c.c, 0, 1, 1e-5);
            Assert.Equal(2, c.r, 5);
            // The arc around (1,0) from (2,0) to (1,1) rotates to start (0,2) and end (-1,1) and
            // stays CCW, since a rotation does not mirror.
            Arc2 a = A("1 0 1 0 90 1");
            a.Transform(m);
            Near(a.StartPoint, 0, 2, 1e-5);
            Near(a.EndPoint, -1, 1, 1e-5);
            Assert.Equal(DIR.CCW, a.dir);
        }

        [Fact]
        public void MirrorFlipsArcDir()
        {
            Arc2 a = A("0 0 1 0 90 1");
            // This matrix flips y: the start stays at (1,0), the end moves to (0,-1), and the
            // direction becomes CW.
            a.Transform(new Matrix(1, 0, 0, -1, 0, 0));
            Near(a.StartPoint, 1, 0, 1e-6);
            Near(a.EndPoint, 0, -1, 1e-6);
            Assert.Equal(DIR.CW, a.dir);
            Arc2 b = A("0 0 1 0 90 1");
            // Scaling x by -1 moves the start to (-1,0) while the end stays at (0,1) and the sweep
            // stays 90 degrees.
            b.Scale(new Vector2(-1, 1));
            Near(b.StartPoint, -1, 0);
            Near(b.EndPoint, 0, 1);
            Assert.Equal(90, b.SweepAngle, 9);
        }

        [Fact]
        public void PlotStepsAndEndsExactly()
        {
            // With a step of 2.5 on a line of length 10 there is one pen-up move to the start,
            // then four pen-down steps, the last one exactly at (10,0).
            var p = L("0 0 10 0").Plot(new PlotDevice(2.5)).ToList();
            Assert.Equal(5, p.Count);
            Assert.False(p[0].PenDown);
            Assert.True(p.Skip(1).All(c => c.PenDown));
            Near(p[1].Position, 2.5, 0);
            Assert.Equal(new Vector2(10, 0), p[4].Position);
            Arc2 a = A("0 0 1 0 90 0");
            // The last plotted position equals the arc end point exactly, not just within a
            // tolerance.
            Assert.Equal(a.EndPoint, a.Plot(new PlotDevice(0.1)).Last().Position);
            // A default PlotDevice on the circle centred at (1,1) with radius 1 ends at its 0
            // degree point (2,1).
            Assert.Equal(new Vector2(2, 1), C("1 1 1").Plot(new PlotDevice()).Last().Position);
        }

        [Theory]
        [InlineData(1, 0)]
        [InlineData(0, -1)]
        public void PathArcFollowsDir(int ccw, double minY)
        {
            // Both arcs run from (1,0) to (0,1); the CCW one stays at y>=0 while the CW one goes
            // the long way through y=-1.
            GraphicsPath gp = new GraphicsPath();
            A($"0 0 1 0 90 {ccw}").Plot(gp);
            PointF[] p = gp.PathPoints;
            Near(new Vector2(p[0].X, p[0].Y), 1, 0, 1e-4);
            Near(new Vector2(p[p.Length - 1].X, p[p.Length - 1].Y), 0, 1, 1e-4);
            Assert.Equal(minY, p.Min(q => q.Y), 3);
        }

        [Fact]
        public void Math2RelativeVsAbsolute()
        {
            // ApproxEQ is relative, so 1000 and 1005 are within 1%; FuzzyEQ is absolute, so 5
            // apart fails while 0.001 apart passes.
            Assert.True(Math2.ApproxEQ(1000, 1005, 0.01));
            Assert.False(Math2.FuzzyEQ(1000, 1005, 0.01));
            Assert.True(Math2.FuzzyEQ(0.001, 0.002, 0.01));
            Assert.Equal(180, Math.PI.RadToDeg(), 12);
        }

    }
}
