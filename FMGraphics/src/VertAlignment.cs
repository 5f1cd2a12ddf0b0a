/*
 * Vertical alignment choices; Baseline is 0, Center 1, Cap 2.
 */
namespace FMGraphics
{
    public enum VertAlignment
    {
        Baseline,
        Center,
        Cap
    }
}
