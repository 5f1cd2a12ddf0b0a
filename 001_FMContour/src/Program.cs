using System;
using System.Windows.Forms;

namespace FMContour {
    static class Program {
        [STAThread]
        static void Main() {
            Application.Run(new ContourViewForm());
        }
    }
}
