/*
 * Opens the main window on the path given as the first command-line argument, and exits at once
 * when no argument is given.
 */
using System;
using System.Windows.Forms;

namespace NXFreeEncrypter
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length == 0)
                return;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new NXFreeZIPArchiver.fMain(args[0]));
        }
    }
}
