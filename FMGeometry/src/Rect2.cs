using System;
using System.Drawing.Drawing2D;

namespace FMGeometry
{
    /// <summary>An axis-aligned rectangle given by its min and max corners.</summary>
    [Serializable]
    public struct Rect2
    {
        public Vector2 min, max;

        /// <summary>The rectangle spanned by two corners in any order.</summary>
        public Rect2(Vector2 a, Vector2 b)
        {
            min = new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y));
            max = new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y));
        }

        /// <summary>Holds nothing: min is +infinity and max -infinity, so any union replaces it.</summary>
        public static readonly Rect2 Empty = new Rect2
        {
            min = new Vector2(double.PositiveInfinity, double.PositiveInfinity),
            max = new Vector2(double.NegativeInfinity, double.NegativeInfinity)
        };

        public bool IsEmpty => min.x > max.x || min.y > max.y;
        public double Width => max.x - min.x;
        public double Height => max.y - min.y;
        public Vector2 Center => (min + max) / 2;

        public Rect2 Union(Rect2 o)
        {
            if (o.IsEmpty)
                return this;
            return Union(o.min).Union(o.max);
        }

        public Rect2 Union(Vector2 p) => new Rect2
        {
            min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y)),
            max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y))
        };

        public bool Contains(Vector2 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;

        public bool Contains(Rect2 o) => !o.IsEmpty && Contains(o.min) && Contains(o.max);

        /// <summary>Bounds of the four transformed corners.</summary>
        public Rect2 Transform(Matrix m)
        {
            if (IsEmpty)
                return this;
            return new Rect2(min.TransformPoint(m), max.TransformPoint(m))
                .Union(new Vector2(min.x, max.y).TransformPoint(m))
                .Union(new Vector2(max.x, min.y).TransformPoint(m));
        }

        /// <summary>Moves every side outward by d.</summary>
        public Rect2 Grow(double d) => IsEmpty ? this : new Rect2 { min = min - new Vector2(d, d), max = max + new Vector2(d, d) };
    }
}
