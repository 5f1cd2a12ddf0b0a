using System.Windows.Forms;
using FMGeometry;

namespace FMGraphicView
{
    /// <summary>
    /// Base of the view's tools: MouseDown returning true captures the mouse until the button goes up.
    /// </summary>
    public class ToolBase
    {
        private IToolHost host;
        private Vector2 ptStart;

        /// <summary>The cursor shown while the modifier keys choose this tool; null: the default.</summary>
        public Cursor Cursor { get; set; }

        /// <summary>Pick distance in pixels.</summary>
        public double HitDistance { get; set; } = 5;

        /// <summary>The data of the view.</summary>
        protected IGraphicData GraphicData => host == null ? null : host.GraphicData;

        /// <summary>The view the tool works in.</summary>
        protected GraphicViewControl View => host as GraphicViewControl;

        /// <summary>The mouse position, screen pixels.</summary>
        protected Vector2 ptMouse { get; private set; }

        /// <summary>Screen offset of the mouse since the button went down.</summary>
        protected Vector2 ptDiffStart => ptMouse - ptStart;

        /// <summary>The mouse position in world coordinates.</summary>
        internal Vector2 ptWorld => ptMouse.TransformPoint(View.TransformInverse);

        /// <summary>HitDistance in world units.</summary>
        internal double HitDistanceWorld => new Vector2(HitDistance, 0).TransformVector(View.TransformInverse).Length;

        /// <summary>Called when the tool's ToolSet is given to a view.</summary>
        public virtual void Start(IToolHost host)
        {
            this.host = host;
        }

        /// <summary>Called when the tool's ToolSet leaves the view.</summary>
        public virtual void Stop()
        {
        }

        /// <summary>A button went down; return true to capture the mouse until it goes up.</summary>
        protected virtual bool MouseDown(MouseEventArgs e) => false;

        /// <summary>The mouse moved; Capture is true while this tool holds the capture.</summary>
        protected virtual bool MouseMove(bool Capture, MouseEventArgs e) => false;

        /// <summary>The button went up, ending the capture.</summary>
        protected virtual bool MouseUp(MouseEventArgs e) => false;

        /// <summary>A key went down; return true when handled.</summary>
        protected virtual bool KeyDown(KeyEventArgs e)
        {
            OnKeyDown(e);
            return e.Handled;
        }

        /// <summary>Base key handling: Escape cancels a drag of this tool.</summary>
        protected void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && View != null && View.CaptureTool == this)
            {
                View.EndCapture();
                e.Handled = true;
            }
        }

        internal bool DoMouseDown(MouseEventArgs e)
        {
            ptMouse = ptStart = new Vector2(e.X, e.Y);
            return MouseDown(e);
        }

        internal bool DoMouseMove(bool capture, MouseEventArgs e)
        {
            ptMouse = new Vector2(e.X, e.Y);
            return MouseMove(capture, e);
        }

        internal bool DoMouseUp(MouseEventArgs e)
        {
            ptMouse = new Vector2(e.X, e.Y);
            return MouseUp(e);
        }

        internal bool DoKeyDown(KeyEventArgs e) => KeyDown(e);
    }
}
