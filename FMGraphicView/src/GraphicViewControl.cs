/*
 * Displays an IGraphicData in a Windows Forms control and routes mouse, wheel and key input to the
 * tools of a ToolSet. The fields scale, tx and ty define the world-to-screen mapping with y
 * flipped. SetView rebuilds Transform and its inverse from them, and every zoom and pan goes
 * through it. A mouse-down picks a tool by button and modifiers, and a tool whose DoMouseDown
 * returns true becomes CaptureTool. From then on it alone receives moves and the release until
 * EndCapture. The marquee and rubber band are kept in world coordinates and painted dashed over
 * the data.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FMGeometry;

namespace FMGraphicView
{
    /// <summary>
    /// Shows an IGraphicData through a world-to-screen transform (world y up) and hands mouse and
    /// key gestures to the tools of its ToolSet.
    /// </summary>
    public class GraphicViewControl : Control, IToolHost
    {
        /// <summary>Arguments of CursorPosition.</summary>
        public class CursorPositionEventArgs : EventArgs
        {
            /// <summary>The cursor position in world coordinates.</summary>
            public Vector2 position;

            /// <summary>Creates the arguments for a world point.</summary>
            public CursorPositionEventArgs(Vector2 position)
            {
                this.position = position;
            }
        }

        /// <summary>
        /// Pixels left free on each side of the client area by ZoomTo.
        /// </summary>
        private const int FitMargin = 10;
        private IGraphicData graphicData;
        private ToolSet toolSet;
        private ToolBase currentTool;
        /// <summary>
        /// World (wx, wy) appears on screen at (wx * scale + tx, ty - wy * scale); only SetView
        /// should change all three, so that Transform stays in step.
        /// </summary>
        private double scale = 1, tx, ty;
        /// <summary>
        /// Stored in world coordinates and painted only while MarqueeVisible is set.
        /// </summary>
        private Rect2 marquee;
        /// <summary>
        /// Also in world coordinates and painted only while RubberBandVisible is set.
        /// </summary>
        private Line2 rubberBand;
        private BorderStyle borderStyle = BorderStyle.None;
        /// <summary>
        /// False until a zoom, pan or fit places the view; while false, OnResize keeps the world
        /// origin at the bottom-left corner.
        /// </summary>
        private bool viewSet;

        /// <summary>Creates an empty view.</summary>
        public GraphicViewControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = Color.White;
            // Builds Transform and TransformInverse so painting never finds them null, then clears
            // viewSet so the first resize can still anchor the origin.
            SetView(1, 0, 0);
            viewSet = false;
        }

        /// <summary>Raised on mouse move with the world point (CursorPositionEventArgs).</summary>
        public event EventHandler CursorPosition;

        /// <summary>The border drawn around the view.</summary>
        public BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                // Makes the window re-read CreateParams, where the border is applied.
                UpdateStyles();
                Invalidate();
            }
        }

        /// <summary>The data shown; the view repaints when its selection or contents change.</summary>
        public IGraphicData GraphicData
        {
            get { return graphicData; }
            set
            {
                // The old source is unhooked first so a replaced data object no longer triggers
                // repaints; reassigning the same object leaves it hooked once.
                if (graphicData != null)
                {
                    graphicData.SelectionChanged -= DataChanged;
                    graphicData.ContourChanged -= DataChanged;
                }
                graphicData = value;
                if (graphicData != null)
                {
                    graphicData.SelectionChanged += DataChanged;
                    graphicData.ContourChanged += DataChanged;
                }
                Invalidate();
            }
        }

        /// <summary>The tools; the old set is stopped and the new one started.</summary>
        public ToolSet ToolSet
        {
            get { return toolSet; }
            set
            {
                // Drops any capture first so no tool of the outgoing set keeps the mouse.
                EndCapture();
                if (toolSet != null)
                {
                    toolSet.ForEach(m => m.Tool.Stop());
                }
                toolSet = value;
                // The previous current tool belongs to the old set, so it must not receive further
                // moves or keys.
                currentTool = null;
                if (toolSet != null)
                {
                    toolSet.ForEach(m => m.Tool.Start(this));
                }
                UpdateCursor();
            }
        }

        /// <summary>World to screen.</summary>
        public Matrix Transform { get; private set; }

        /// <summary>Screen to world.</summary>
        public Matrix TransformInverse { get; private set; }

        /// <summary>The rubber rectangle (world coordinates), drawn while a marquee tool drags.</summary>
        public Rect2 Marquee
        {
            get { return marquee; }
            set
            {
                marquee = value;
                Invalidate();
            }
        }

        /// <summary>The rubber band line (world coordinates), drawn while a tool drags it.</summary>
        public Line2 RubberBand
        {
            get { return rubberBand; }
            set
            {
                rubberBand = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Toggled separately from Marquee; changing it does not repaint by itself.
        /// </summary>
        internal bool MarqueeVisible { get; set; }

        /// <summary>
        /// Same as MarqueeVisible, for the rubber band.
        /// </summary>
        internal bool RubberBandVisible { get; set; }

        /// <summary>
        /// The tool whose DoMouseDown returned true; while set, it alone gets moves, the release
        /// and keys, and the cursor is left unchanged.
        /// </summary>
        internal ToolBase CaptureTool { get; private set; }

        /// <summary>Fits the data's bounds into the client area with a small margin.</summary>
        public void FitToWindow()
        {
            if (graphicData != null)
            {
                ZoomTo(graphicData.Bounds);
            }
        }

        /// <summary>
        /// Inverse of the view mapping, computed in doubles. Example: with scale 2, tx 10 and ty
        /// 110, screen (210, 10) maps to world (100, 50).
        /// </summary>
        internal Vector2 ScreenToWorld(Vector2 p) => new Vector2((p.x - tx) / scale, (ty - p.y) / scale);

        /// <summary>Shows the world rectangle r as large as fits.</summary>
        internal void ZoomTo(Rect2 r)
        {
            int cw = ClientSize.Width - 2 * FitMargin, ch = ClientSize.Height - 2 * FitMargin;
            // With nothing to fit, or a client area no larger than the margins, the view is left
            // unchanged.
            if (r.IsEmpty || cw <= 0 || ch <= 0)
            {
                return;
            }
            // An axis of zero extent sets no limit; if both are zero the current scale stays and
            // the point is only centred. Example: a 220x120 client gives 200x100, and a 100x50
            // rectangle gives min(2, 2) = 2 with centre (50, 25), so tx = 110 - 100 = 10 and ty =
            // 60 + 50 = 110, landing the corners 10 pixels inside.
            double s = Math.Min(r.Width > 0 ? cw / r.Width : double.MaxValue, r.Height > 0 ? ch / r.Height : double.MaxValue);
            if (s < double.MaxValue)
            {
                scale = s;
            }
            Vector2 c = r.Center;
            SetView(scale, ClientSize.Width / 2.0 - c.x * scale, ClientSize.Height / 2.0 + c.y * scale);
        }

        /// <summary>Zooms by factor keeping the screen point p fixed.</summary>
        internal void ZoomAbout(Vector2 p, double factor)
        {
            // The new offsets keep the world point under p at p: scale * factor * wx + p.x - (p.x
            // - tx) * factor equals p.x, because scale * wx = p.x - tx.
            SetView(scale * factor, p.x - (p.x - tx) * factor, p.y - (p.y - ty) * factor);
        }

        /// <summary>Moves the view by a screen offset.</summary>
        internal void Pan(Vector2 d)
        {
            // d is in pixels, so the drawing shifts by d on screen, which is d.x / scale in world
            // x and -d.y / scale in world y.
            SetView(scale, tx + d.x, ty + d.y);
        }

        /// <summary>Ends a tool's capture and hides the marquee and rubber band.</summary>
        internal void EndCapture()
        {
            CaptureTool = null;
            MarqueeVisible = RubberBandVisible = false;
            // Releases the mouse capture taken in OnMouseDown.
            Capture = false;
            Invalidate();
        }

        private void SetView(double s, double x, double y)
        {
            scale = s;
            tx = x;
            ty = y;
            viewSet = true;
            // The -s in the y scale flips the axis so world y points up; ty is where world y = 0
            // lies on screen.
            Transform = new Matrix((float)s, 0, 0, (float)-s, (float)x, (float)y);
            // Cloned before inverting because Matrix.Invert changes the matrix in place.
            TransformInverse = Transform.Clone();
            TransformInverse.Invert();
            Invalidate();
        }

        private void DataChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void UpdateCursor()
        {
            // While a tool captures, its cursor is left as it is.
            if (CaptureTool == null && toolSet != null)
            {
                // A map whose modifiers match the keys held now decides the cursor; with no match
                // or no tool cursor, the default is used.
                ToolMap map = toolSet.Find(m => m.MatchesModifiers(ModifierKeys));
                Cursor = map == null || map.Tool.Cursor == null ? Cursors.Default : map.Tool.Cursor;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // The chosen border is applied as a window style bit at creation and whenever
                // UpdateStyles runs.
                if (borderStyle == BorderStyle.FixedSingle)
                {
                    cp.Style |= 0x00800000;
                }
                else if (borderStyle == BorderStyle.Fixed3D)
                {
                    cp.ExStyle |= 0x00000200;
                }
                return cp;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            if (graphicData != null)
            {
                // Data is drawn first so the dashed marquee and rubber band stay on top.
                graphicData.Draw(g, Transform);
            }
            using (Pen pen = new Pen(Color.Black) { DashStyle = DashStyle.Dash })
            {
                if (MarqueeVisible)
                {
                    // Rect2.Transform rebuilds min and max after the y flip, so min is the
                    // top-left screen corner and Width and Height are not negative.
                    Rect2 r = marquee.Transform(Transform);
                    g.DrawRectangle(pen, (float)r.min.x, (float)r.min.y, (float)r.Width, (float)r.Height);
                }
                if (RubberBandVisible)
                {
                    Vector2 s = rubberBand.s.TransformPoint(Transform), t = rubberBand.e.TransformPoint(Transform);
                    g.DrawLine(pen, (float)s.x, (float)s.y, (float)t.x, (float)t.y);
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (!viewSet)
            {
                // Puts world (0, 0) at the bottom-left pixel at 1:1; SetView sets viewSet, so it
                // is cleared again to keep anchoring on later resizes until a real view is chosen.
                SetView(1, 0, ClientSize.Height);
                viewSet = false;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Takes focus so key presses such as Escape reach OnKeyDown.
            Focus();
            // A second button pressed during a capture is ignored.
            if (CaptureTool != null || toolSet == null)
            {
                return;
            }
            ToolMap map = toolSet.Match(e.Button, ModifierKeys);
            if (map == null)
            {
                return;
            }
            // Becomes the current tool even if it declines capture, so later hover moves and keys
            // go to it.
            currentTool = map.Tool;
            if (map.Tool.DoMouseDown(e))
            {
                CaptureTool = map.Tool;
                // Mouse capture keeps events coming while the pointer leaves the control.
                Capture = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Raised on every move, captured or not, before any tool sees it; subscribers get
            // CursorPositionEventArgs behind the plain EventHandler type.
            CursorPosition?.Invoke(this, new CursorPositionEventArgs(ScreenToWorld(new Vector2(e.X, e.Y))));
            if (CaptureTool != null)
            {
                CaptureTool.DoMouseMove(true, e);
                return;
            }
            UpdateCursor();
            if (currentTool != null)
            {
                // Without capture, the current tool gets hover moves with false.
                currentTool.DoMouseMove(false, e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Only a capturing tool sees the release; EndCapture then runs whatever the tool did,
            // hiding the marquee and rubber band.
            ToolBase tool = CaptureTool;
            if (tool != null)
            {
                tool.DoMouseUp(e);
                EndCapture();
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // One wheel notch (Delta 120) zooms in by 1.2 about the pointer, and -120 zooms out by
            // 1/1.2.
            ZoomAbout(new Vector2(e.X, e.Y), Math.Pow(1.2, e.Delta / 120.0));
        }

        /// <summary>
        /// Marks Escape as an input key so it reaches OnKeyDown rather than dialog key handling.
        /// </summary>
        protected override bool IsInputKey(Keys keyData) => keyData == Keys.Escape || base.IsInputKey(keyData);

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // A capturing tool has priority; otherwise the tool picked by the last matching
            // mouse-down gets the key.
            ToolBase tool = CaptureTool ?? currentTool;
            // Skipped when a KeyDown handler has already marked the event handled.
            if (!e.Handled && tool != null && tool.DoKeyDown(e))
            {
                e.Handled = true;
            }
            // Pressing a modifier can change which tool matches, so the cursor is refreshed.
            UpdateCursor();
        }
    }
}
