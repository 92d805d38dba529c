/*
 * Runs the three Knight.Win32 initialisers first, then sets up WinForms rendering and runs
 * MainForm with the command-line arguments until that form closes.
 */
using System;
using System.Windows.Forms;
using Knight.Win32;

namespace SD3UserProgramEditor
{
    public static class Program
    {

        [STAThread]
        public static void Main(string[] args)
        {
            Knight.Win32.FileSupport.InitFileSupport();
            Knight.Win32.DirectorySupport.InitDirectorySupport();
            Knight.Win32.PseudoFileStreamSupport.InitPseudoFileStreamSupport();
            //start application as normal
            Application.EnableVisualStyles();
            // WinForms requires this call before any window is created.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(args));

        }
    }
}
