using System;

namespace FMGeometry
{
    /// <summary>One plotter move: go to Position with the pen up or down.</summary>
    [Serializable]
    public struct PlotCursor
    {
        public Vector2 Position { get; }
        public bool PenDown { get; }

        public PlotCursor(Vector2 position, bool penDown)
        {
            Position = position;
            PenDown = penDown;
        }
    }
}
