/*
 * Starts the Windows Forms message loop with MainForm as main window.
 */
using System;
using System.Windows.Forms;

namespace WmiMonitor
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
