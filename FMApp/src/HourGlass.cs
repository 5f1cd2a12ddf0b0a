using System;
using System.Windows.Forms;

namespace FMApp
{
    /// <summary>
    /// Shows the wait cursor while alive: <c>using (new HourGlass()) { ... }</c>.
    /// </summary>
    public class HourGlass : IDisposable
    {
        private readonly Cursor previous;

        /// <summary>Switches to the wait cursor.</summary>
        public HourGlass()
        {
            previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        /// <summary>Restores the cursor shown before.</summary>
        public void Dispose()
        {
            Cursor.Current = previous;
        }
    }
}
