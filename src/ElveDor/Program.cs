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
            Application.Run(new ElveDor());
        }
    }
}
