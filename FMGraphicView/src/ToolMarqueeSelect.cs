using System.Windows.Forms;
using FMGeometry;

namespace FMGraphicView
{
    /// <summary>
    /// Drag: selects what lies inside the dragged rectangle (shown as the view's Marquee); a click
    /// without drag selects like ToolSelect.
    /// </summary>
    public class ToolMarqueeSelect : ToolSelect
    {
        protected Vector2 start;

        /// <summary>Creates the tool with the cross cursor.</summary>
        public ToolMarqueeSelect()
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
            if (GraphicData == null)
            {
                return false;
            }
            if (ptDiffStart.Length < HitDistance)
            {
                Select(GraphicData.HitTest(start, HitDistanceWorld));
            }
            else
            {
                Select(GraphicData.HitTest(new Rect2(start, ptWorld)));
            }
            return true;
        }
    }
}
