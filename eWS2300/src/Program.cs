using System;
using System.Windows.Forms;

namespace eWS2300
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // MainWnd runs on this STA thread; the process exits when it closes.
            Application.Run(new MainWnd());
        }
    }
}
