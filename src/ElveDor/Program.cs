using System;
using System.Windows.Forms;

namespace ElveDor
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // As on Windows: a handler's exception shows the exception dialog and the program goes on (Mono would exit).
            Application.ThreadException += (s, e) => { if (new ThreadExceptionDialog(e.Exception).ShowDialog() == DialogResult.Abort) Application.Exit(); };
            Application.Run(new ElveDor());
        }
    }
}
