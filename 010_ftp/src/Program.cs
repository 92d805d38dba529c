using System;
using System.Windows.Forms;


namespace ftp
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
       static void Main(string[] args)
        {
            // guiMode is fixed at true, so Main always runs the windowed client and the console
            // branch is never reached.
            bool guiMode = true;

            if (guiMode)
            {
                // BEGIN GUI CODE
                Application.Run(new FtpGui(args));
                // END GUI CODE
            }

            else

            // BEGIN CONSOLE CODE
            {
            // The console interpreter receives the same command-line arguments the window would
            // have.
            FtpConsole ftpFactory = new FtpConsole();
            ftpFactory.Interpreter(args);
             }
        }
    }
}
