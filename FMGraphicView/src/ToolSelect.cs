using System.Windows.Forms;

namespace FMGraphicView
{
    /// <summary>
    /// Click: selects what lies under the cursor, or clears the selection.
    /// </summary>
    public class ToolSelect : ToolBase
    {
        /// <summary>Creates the tool with the arrow cursor.</summary>
        public ToolSelect()
        {
            Cursor = Cursors.Arrow;
        }

        /// <summary>The new selection from the current one and what was hit (null: nothing).</summary>
        protected virtual ISelection Combine(ISelection current, ISelection hit) => hit;

        /// <summary>Sets the data's selection to Combine(current, hit).</summary>
        protected void Select(ISelection hit)
        {
            if (GraphicData != null)
            {
                GraphicData.Selection = Combine(GraphicData.Selection, hit);
            }
        }

        protected override bool MouseDown(MouseEventArgs e)
        {
            if (GraphicData != null)
            {
                Select(GraphicData.HitTest(ptWorld, HitDistanceWorld));
            }
            return false;
        }
    }
}
