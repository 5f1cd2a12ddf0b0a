/*
 * Checks how mouse input is routed to tools and how the recent-files list keeps its order.
 * RecordingTool logs every call it receives. TestView raises mouse events straight through the
 * protected handlers, and MakeSet builds three maps that differ only in their modifier keys, so
 * each test can see which tool a gesture reaches. The FileMRU tests compare FileNames with the
 * submenu the list fills.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using FMApp;
using FMGraphicView;
using Xunit;

// Windows Forms under Mono must not start on two test threads at once
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class FMAppTests
    {
        /// <summary>
        /// Logs calls as strings so a test can compare the exact order in which a view delivered
        /// them.
        /// </summary>
        private class RecordingTool : ToolBase
        {
            public List<string> Calls = new List<string>();

            protected override bool MouseDown(MouseEventArgs e)
            {
                Calls.Add("down");
                return true;
            }

            protected override bool MouseMove(bool Capture, MouseEventArgs e)
            {
                Calls.Add("move " + Capture);
                // Returning Capture reports a move as handled only while the button is held.
                return Capture;
            }

            protected override bool MouseUp(MouseEventArgs e)
            {
                Calls.Add("up");
                return true;
            }
        }

        private class TestView : GraphicViewControl
        {
            /// <summary>
            /// Calls the protected handlers directly, so no real input is needed.
            /// </summary>
            public void Down(MouseButtons b) { OnMouseDown(new MouseEventArgs(b, 1, 10, 10, 0)); }
            public void MoveTo() { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, 20, 20, 0)); }
            public void Up(MouseButtons b) { OnMouseUp(new MouseEventArgs(b, 1, 20, 20, 0)); }
        }

        private static ToolSet MakeSet(RecordingTool shift, RecordingTool ctrl, RecordingTool plain)
        {
            // Every map looks at the left and right buttons and requires left alone, so a right or
            // two-button press matches none of them.
            MouseButtons lr = MouseButtons.Left | MouseButtons.Right;
            return new ToolSet
            {
                new ToolMap(shift, lr, MouseButtons.Left, Keys.Shift, Keys.Shift),
                new ToolMap(ctrl, lr, MouseButtons.Left, Keys.Control, Keys.Control),
                new ToolMap(plain, lr, MouseButtons.Left, Keys.None, Keys.None),
            };
        }

        [Fact]
        public void ToolSetMatchesFirstMapByButtonsAndModifiers()
        {
            RecordingTool shift = new RecordingTool(), ctrl = new RecordingTool(), plain = new RecordingTool();
            ToolSet set = MakeSet(shift, ctrl, plain);
            Assert.Same(plain, set.Match(MouseButtons.Left, Keys.None).Tool);
            Assert.Same(shift, set.Match(MouseButtons.Left, Keys.Shift).Tool);
            Assert.Same(ctrl, set.Match(MouseButtons.Left, Keys.Control).Tool);
            // Shift+Ctrl matches both modifier maps: the first one wins
            Assert.Same(shift, set.Match(MouseButtons.Left, Keys.Shift | Keys.Control).Tool);
            // Alt is outside every mask
            Assert.Same(plain, set.Match(MouseButtons.Left, Keys.Alt).Tool);
            Assert.Null(set.Match(MouseButtons.Right, Keys.None));
            Assert.Null(set.Match(MouseButtons.Left | MouseButtons.Right, Keys.None));
            // With empty masks nothing is compared, so any button and modifier combination
            // matches.
            Assert.True(new ToolMap(plain, MouseButtons.None, MouseButtons.None, Keys.None, Keys.None).Matches(MouseButtons.Middle, Keys.Shift));
        }

        [Fact]
        public void ViewHandsGestureToMatchingToolWithCaptureUntilMouseUp()
        {
            RecordingTool shift = new RecordingTool(), ctrl = new RecordingTool(), plain = new RecordingTool();
            using (TestView view = new TestView { Size = new System.Drawing.Size(100, 100) })
            {
                view.ToolSet = MakeSet(shift, ctrl, plain);
                // No map accepts the right button, so this press reaches no tool.
                view.Down(MouseButtons.Right);
                Assert.Empty(plain.Calls);
                view.Down(MouseButtons.Left);
                view.MoveTo();
                view.Up(MouseButtons.Left);
                // After release the tool still receives moves, now with Capture false.
                view.MoveTo();
                Assert.Equal(new[] { "down", "move True", "up", "move False" }, plain.Calls);
                Assert.Empty(shift.Calls);
                Assert.Empty(ctrl.Calls);
            }
        }

        [Fact]
        public void FileMRUKeepsMostRecentFirstWithoutDuplicates()
        {
            ToolStripMenuItem recent = new ToolStripMenuItem("Recent...");
            // Keeps at most three names and mirrors them into the Recent submenu, newest first.
            FileMRU mru = new FileMRU(3, recent);
            mru.AddEntry("a");
            mru.AddEntry("b");
            mru.AddEntry("c");
            // Re-adding "a" moves it to the front instead of adding a second copy: a, c, b.
            mru.AddEntry("a");
            Assert.Equal(new[] { "a", "c", "b" }, mru.FileNames);
            // Each new name pushes the oldest off the end: d gives d, a, c; then e gives e, d, a.
            mru.AddEntry("d");
            mru.AddEntry("e");
            Assert.Equal(new[] { "e", "d", "a" }, mru.FileNames);
            Assert.Equal(3, recent.DropDownItems.Count);
            Assert.Equal("e", recent.DropDownItems[0].Text);
            Assert.Equal("a", recent.DropDownItems[2].Text);
        }

        [Fact]
        public void FileMRUSubmenuRaisesMruClickAndFollowsFileNames()
        {
            ToolStripMenuItem recent = new ToolStripMenuItem("Recent...");
            FileMRU mru = new FileMRU(2, recent);
            // Setting the whole list drops the repeated "x", then cuts the list to the capacity of
            // two.
            mru.FileNames = new List<string> { "x", "x", "y", "z" };
            Assert.Equal(new[] { "x", "y" }, mru.FileNames);
            Assert.Equal(2, recent.DropDownItems.Count);
            string clicked = null;
            // The handler casts the event arguments to read the clicked entry's file name.
            mru.MruClick += (s, e) => clicked = ((FileMRU.MruClickEventArgs)e).name;
            recent.DropDownItems[1].PerformClick();
            Assert.Equal("y", clicked);
            // Adding a name that is already listed moves it to the top, so the submenu becomes y,
            // x.
            mru.AddEntry("y");
            Assert.Equal("y", recent.DropDownItems[0].Text);
            Assert.Equal("x", recent.DropDownItems[1].Text);
        }
    }
}
