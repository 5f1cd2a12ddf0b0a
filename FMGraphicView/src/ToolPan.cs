using System.Windows.Forms;
using FMGeometry;

namespace FMGraphicView
{
    /// <summary>
    /// Drag: moves the view with the mouse.
    /// </summary>
    public class ToolPan : ToolBase
    {
        private Vector2 last;

        /// <summary>Creates the tool with the hand cursor.</summary>
        public ToolPan()
        {
            Cursor = Cursors.Hand;
        }

        protected override bool MouseDown(MouseEventArgs e)
        {
            last = ptMouse;
            return true;
        }

        protected override bool MouseMove(bool Capture, MouseEventArgs e)
        {
            if (!Capture)
            {
                return false;
            }
            View.Pan(ptMouse - last);
            last = ptMouse;
            return true;
        }
    }
}
