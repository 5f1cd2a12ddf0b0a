using System.Windows.Forms;
using FMGeometry;

namespace FMGraphicView
{
    /// <summary>
    /// Drag: zooms to the dragged rectangle; a click zooms in twice about the point.
    /// </summary>
    public class ToolMarqueeZoom : ToolBase
    {
        private Vector2 start;

        /// <summary>Creates the tool with the cross cursor.</summary>
        public ToolMarqueeZoom()
        {
            Cursor = Cursors.Cross;
        }

        protected override bool MouseDown(MouseEventArgs e)
        {
            start = ptWorld;
            return true;
        }

        protected override bool MouseMove(bool Capture, MouseEventArgs e)
        {
            if (!Capture)
            {
                return false;
            }
            View.Marquee = new Rect2(start, ptWorld);
            View.MarqueeVisible = true;
            return true;
        }

        protected override bool MouseUp(MouseEventArgs e)
        {
            if (ptDiffStart.Length < HitDistance)
            {
                View.ZoomAbout(ptMouse, 2);
            }
            else
            {
                View.ZoomTo(new Rect2(start, ptWorld));
            }
            return true;
        }
    }
}
