/*
 * Holds a point or vector in space with exact per-component equality, a hash built from all three
 * components, and a culture-independent text form. Vector2 converts to it with z set to 0 and back
 * by dropping z.
 */
using System;
using System.Globalization;

namespace FMGeometry
{
    /// <summary>A point or vector in space (DXF coordinates).</summary>
    [Serializable]
    public struct Vector3
    {
        public double x, y, z;

        public Vector3(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public bool IsZero => x == 0 && y == 0 && z == 0;

        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public override bool Equals(object o) => o is Vector3 v && v == this;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() * 397) ^ (z.GetHashCode() * 7919);

        /// <summary>
        /// Each component is shown with up to four decimals and a dot separator, whatever the
        /// current culture.
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0:0.####}, {1:0.####}, {2:0.####}", x, y, z);
    }
}
