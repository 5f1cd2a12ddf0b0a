using System.Windows.Forms;
using FMGeometry;

namespace FMGraphicView
{
    /// <summary>
    /// Drag: zooms to the dragged rectangle (dragged as ToolMarqueeSelect drags it); a click zooms in
    /// twice about the point.
    /// </summary>
    public class ToolMarqueeZoom : ToolMarqueeSelect
    {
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
