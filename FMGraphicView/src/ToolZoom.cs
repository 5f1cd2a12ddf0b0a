using System;
using System.Windows.Forms;
using FMGeometry;

namespace FMGraphicView
{
    /// <summary>
    /// Drag up: zooms in about the start point; drag down: zooms out.
    /// </summary>
    public class ToolZoom : ToolBase
    {
        private double factor;

        /// <summary>Creates the tool with the north-south sizing cursor.</summary>
        public ToolZoom()
        {
            Cursor = Cursors.SizeNS;
        }

        protected override bool MouseDown(MouseEventArgs e)
        {
            factor = 1;
            return true;
        }

        protected override bool MouseMove(bool Capture, MouseEventArgs e)
        {
            if (!Capture)
            {
                return false;
            }
            double f = Math.Pow(2, -ptDiffStart.y / 100);
            View.ZoomAbout(ptMouse - ptDiffStart, f / factor);
            factor = f;
            return true;
        }
    }
}
