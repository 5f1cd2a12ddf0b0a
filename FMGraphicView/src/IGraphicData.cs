using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using FMGeometry;

namespace FMGraphicView
{
    /// <summary>
    /// The data a GraphicViewControl shows: its bounds, its drawing, hit tests and the current selection.
    /// </summary>
    public interface IGraphicData
    {
        /// <summary>World bounds of everything drawn.</summary>
        Rect2 Bounds { get; }

        /// <summary>Draws the data; transform maps world to screen.</summary>
        void Draw(Graphics g, Matrix transform);

        /// <summary>What lies within distance (world units) of the world point pt; null when nothing.</summary>
        ISelection HitTest(Vector2 pt, double distance);

        /// <summary>Everything inside the world rectangle; null when nothing.</summary>
        ISelection HitTest(Rect2 rect);

        /// <summary>The current selection; null when nothing is selected.</summary>
        ISelection Selection { get; set; }

        /// <summary>Raised when Selection changes.</summary>
        event EventHandler SelectionChanged;

        /// <summary>Raised when the data changes.</summary>
        event EventHandler ContourChanged;
    }
}
