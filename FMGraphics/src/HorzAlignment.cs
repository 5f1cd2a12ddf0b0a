/*
 * Horizontal alignment choices; Left is 0, Center 1, Right 2.
 */
namespace FMGraphics
{
    public enum HorzAlignment
    {
        Left,
        Center,
        Right
    }
}
