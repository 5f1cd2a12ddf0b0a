using System;

namespace FMMath
{
    /// <summary>Tolerant comparisons and angle conversions.</summary>
    public static class Math2
    {
        /// <summary>True when a and b differ by at most relTol times the larger magnitude.</summary>
        public static bool ApproxEQ(double a, double b, double relTol) => Math.Abs(a - b) <= relTol * Math.Max(Math.Abs(a), Math.Abs(b));

        /// <summary>True when a and b differ by at most absTol.</summary>
        public static bool FuzzyEQ(double a, double b, double absTol) => Math.Abs(a - b) <= absTol;

        public static double RadToDeg(this double rad) => rad * (180 / Math.PI);

        public static double DegToRad(this double deg) => deg * (Math.PI / 180);
    }
}
