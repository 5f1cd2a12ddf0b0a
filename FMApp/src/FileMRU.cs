using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FMXml;

namespace FMApp
{
    /// <summary>
    /// The most recently used files, most recent first, shown in the drop-down of a "Recent..." menu item.
    /// </summary>
    public class FileMRU
    {
        /// <summary>
        /// Arguments of MruClick.
        /// </summary>
        public class MruClickEventArgs : EventArgs
        {
            /// <summary>The file chosen.</summary>
            public string name;

            /// <summary>Creates the arguments for a file.</summary>
            public MruClickEventArgs(string name)
            {
                this.name = name;
            }
        }

        private readonly int max;
        private readonly ToolStripMenuItem parent;
        private List<string> fileNames = new List<string>();

        /// <summary>Keeps at most max names and shows them in parent's drop-down.</summary>
        public FileMRU(int max, ToolStripMenuItem parent)
        {
            this.max = max;
            this.parent = parent;
            Fill();
        }

        /// <summary>Raised when a file of the drop-down is chosen (MruClickEventArgs).</summary>
        public event EventHandler MruClick;

        /// <summary>The file names, most recent first, without duplicates.</summary>
        [SerializableProperty]
        public List<string> FileNames
        {
            get { return fileNames; }
            set
            {
                fileNames = (value ?? new List<string>()).Where(n => !string.IsNullOrEmpty(n)).Distinct().Take(max).ToList();
                Fill();
            }
        }

        /// <summary>Puts name first, dropping an older entry of it and the entries beyond the limit.</summary>
        public void AddEntry(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            fileNames.RemoveAll(n => n == name);
            fileNames.Insert(0, name);
            if (fileNames.Count > max)
            {
                fileNames.RemoveRange(max, fileNames.Count - max);
            }
            Fill();
        }

        private void Fill()
        {
            if (parent == null)
            {
                return;
            }
            parent.DropDownItems.Clear();
            foreach (string name in fileNames)
            {
                string n = name;
                parent.DropDownItems.Add(name, null, (s, e) => MruClick?.Invoke(this, new MruClickEventArgs(n)));
            }
            parent.Enabled = fileNames.Count > 0;
        }
    }
}
