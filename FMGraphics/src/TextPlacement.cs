namespace FMGraphics
{
    /// <summary>Numbered like the DXF MTEXT attachment point (1..9).</summary>
    public enum TextPlacement
    {
        TopLeft = 1,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
