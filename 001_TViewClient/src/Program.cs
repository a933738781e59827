/*
 * Turns on visual styles, then runs the TViewClient main window on an STA thread until it closes.
 */
using System;
using System.Windows.Forms;

namespace TViewClient
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new TViewClient());
        }
    }
}
