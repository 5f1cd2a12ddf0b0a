using System;
using System.ComponentModel;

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
    }
}
