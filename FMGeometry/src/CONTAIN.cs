namespace FMGeometry
{
    /// <summary>Where a point lies relative to a closed outline.</summary>
    public enum CONTAIN
    {
        inside,
        on,
        outside
    }
}
