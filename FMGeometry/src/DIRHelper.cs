/*
 * Gives the opposite DIR, which is how Arc2 flips its travel direction.
 */
namespace FMGeometry
{
    public static class DIRHelper
    {
        /// <summary>The opposite direction.</summary>
        public static DIR not(DIR d) => d == DIR.CW ? DIR.CCW : DIR.CW;
    }
}
