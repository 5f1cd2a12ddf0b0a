namespace FMGeometry
{
    /// <summary>Direction of travel around a circle or arc.</summary>
    public enum DIR
    {
        CW,
        CCW
    }
}
