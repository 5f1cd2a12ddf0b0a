using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FMGraphics
{
    /// <summary>How an area is filled: not at all, solid, or hatched.</summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class BrushStyle
    {
        public enum BrushType
        {
            None,
            SolidBrush,
            HatchBrush
        }

        public BrushType Type { get; set; } = BrushType.None;

        /// <summary>Fill colour; Color.Empty means use the fallback given to CreateBrush.</summary>
        public Color Color { get; set; } = Color.Empty;

        public HatchStyle HatchStyle { get; set; }

        /// <summary>A new brush of this style (the caller disposes it), or null when Type is None.</summary>
        public Brush CreateBrush(Color fallback)
        {
            Color col = Color.IsEmpty ? fallback : Color;
            switch (Type)
            {
                case BrushType.SolidBrush:
                    return new SolidBrush(col);
                case BrushType.HatchBrush:
                    return new HatchBrush(HatchStyle, col, Color.Transparent);
                default:
                    return null;
            }
        }
    }
}
