/*
 * Runs the contour viewer form with the default settings and the name of its settings entry.
 */
using System;
using System.Windows.Forms;
using FMContour.Properties;

namespace FMContour {
    static class Program {
        [STAThread]
        static void Main() {
            Application.Run(new ContourViewForm(Settings.Default, nameof(Settings.ContourViewFormSettings)));
        }
    }
}
