using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using inf;

namespace sd3setup_launcher
{
    class Program
    {
        static void Main(string[] args)
        {
            string projectFile;

            if (args.Length > 0)
            {
                projectFile = args[0];
            } else {
                projectFile = Environment.CurrentDirectory + "\\default.prj";
            }

            Inf inf = new Inf();
            // The editor is started in this directory, the same one where default.prj is looked
            // for.
            string cwd = Environment.CurrentDirectory;

            if (File.Exists(projectFile))
            {
                string msg = "Error accessing project file:\n";
                try
                {
                    using (StreamReader sr = new StreamReader(
                            new FileStream(projectFile, FileMode.Open,
                            FileAccess.Read)))
                    {
                        if (sr == null)
                        {
                            MessageBox.Show("streamreader is null");
                        } else {
                            inf.LoadInf(sr);
                        }
                    }
                }
                catch(FileNotFoundException e)
                {
                    msg += projectFile + "\n";
                    MessageBox.Show(msg + e.Message);
                }
                catch(Exception e)
                {
                    MessageBox.Show(msg + e.Message);
               }
            } else {
                // Project file not found, but that's ok
                // We'll just use default SD3Setup
            }

            // Get the setup file's version from project inf
            string ver;
            try
            {
                // A missing section or item throws, which falls back to the default version below.
                ver = inf.Sections["DriveInfo"].Items["ver"].Content;
            }
            catch(Exception)
            {
                ver = "4.0.0.0"; // Case: inf error or setup file not found
            }

            // Extract the major version number into a string
            string[] tokens = ver.Split('.');

            string verMajor = tokens[0];

            // Construct the installation path to the appropriate setup file
            string setupPath = "SD3Setup_V" + verMajor + ".exe";

            // Compile command line args for setup file, if any
            string setupArgs = "";
            for (int i = 0; i < args.Length; i++)
            {
                // All arguments are forwarded, including the project path, so the editor opens the
                // same project. The trailing space is harmless.
                setupArgs += QuoteArgument(args[i]) + " ";
            }

            // Start the setup editor, passing any arguments we may have, and
            // wait for it to terminate
            string msg2 = "Error launching editor:\n";
            try
            {
                Process setupProcess = CreateProcess(
                    Environment.ExpandEnvironmentVariables(
                    "%PROGRAMFILES%\\Brightmoor\\" + setupPath),
                    setupArgs,
                    cwd);
                // The launcher stays alive until the editor exits.
                setupProcess.WaitForExit();
            }
            catch(FileNotFoundException e)
            {
                msg2 += projectFile + "\n";
                MessageBox.Show(msg2 + e.Message);
           }
            catch(Exception e)
            {
                MessageBox.Show(msg2 + e.Message);
            }

            // We're done...
        } // Main

        // Quotes a single argument so that embedded quotes and trailing
        // backslashes survive command line parsing
        static string QuoteArgument(string arg)
        {
            // Every argument is wrapped in quotes, even one without spaces or quotes.
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in arg)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    // A backslash run before a quote is doubled and one more is added to escape
                    // the quote itself, so a\"b becomes "a\\\"b".
                    sb.Append('\\', backslashes * 2 + 1);
                } else {
                    // Backslashes not followed by a quote are taken literally by the parser, so
                    // they are copied unchanged.
                    sb.Append('\\', backslashes);
                }
                sb.Append(c);
                backslashes = 0;
            }
            // Trailing backslashes are doubled because the closing quote follows, so C:\dir\
            // becomes "C:\dir\\" and does not escape that quote.
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        } // QuoteArgument

        /// <summary>
        /// UseShellExecute must be false for the standard streams to be redirected.
        /// </summary>
        static Process CreateProcess(string name, string args, string dir)
        {
            ProcessStartInfo procInfo = new ProcessStartInfo();
            procInfo.FileName = name;
            procInfo.Arguments = args;
            procInfo.RedirectStandardInput = true;
            procInfo.RedirectStandardOutput= true;
            procInfo.RedirectStandardError = true;
            procInfo.UseShellExecute = false;
            procInfo.WorkingDirectory = dir;
            Process proc = Process.Start(procInfo);
            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();
            return proc;
        } // CreateProcess
    }
}
