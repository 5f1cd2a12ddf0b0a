namespace FMGraphicView
{
    /// <summary>
    /// What a tool works in (the GraphicViewControl): the data shown.
    /// </summary>
    public interface IToolHost
    {
        /// <summary>The data shown.</summary>
        IGraphicData GraphicData { get; }
    }
}
