/*
 * Turns on visual styles, then runs the Updater window on an STA thread with the command-line
 * arguments.
 */
using System;
using System.Windows.Forms;

namespace PelviTo
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Updater(args));
        }
    }
}
