using System.Collections.Generic;
using System.Windows.Forms;

namespace FMGraphicView
{
    /// <summary>
    /// The tools of a view mode; the first matching map gets a gesture.
    /// </summary>
    public class ToolSet : List<ToolMap>
    {
        /// <summary>The first map matching buttons and modifiers, or null.</summary>
        public ToolMap Match(MouseButtons buttons, Keys modifiers) => Find(m => m.Matches(buttons, modifiers));
    }
}
