/*
 * Deploys files to a remote device over FTP and, in "user" mode, uses telnet to stop and restart a
 * program there. Main reads the host from args[0], passes args[1] to telnet right after the host,
 * and picks the mode from args[2]. In "user" mode it runs a stop script, waits, uploads project,
 * text, program and shell files, waits again, then runs a start script. In "drive" mode it uploads
 * shell scripts and .dat settings files only. Both upload paths share one static FTP client and
 * switch the local working directory to an output subfolder, restoring it in a finally block.
 */
using System;
using System.IO;
using System.Diagnostics;
using ftp;

namespace obvotor
{
    class Program
    {
        /// <summary>
        /// Created with an empty uri; each upload method sets uri, logs in and sets the transfer
        /// modes before its first remote call.
        /// </summary>
        static FtpClient client = new FtpClient("");

        static void Main(string[] args)
        {
            // Both modes read args[0] and args[1], and args[2] selects the mode, so fewer than
            // three arguments ends the run here.
            if (args.Length < 3)
            {
                Console.WriteLine("Not enough parameters.");
                return;
            }

            // A mode other than "user" or "drive" matches no case, so nothing is deployed but
            // "Finished." is still printed.
            switch (args[2])
            {
            case "user":
                Console.WriteLine("Stopping user program...");
                StopUserProgram(args);

                // The scripts are started with nohup and a trailing &, so telnet can exit before
                // they finish; the fixed 3-second pause gives them time to run before the next
                // step.
                System.Threading.Thread.Sleep(3000);

                Console.WriteLine("Downloading program to drive...");
                RunUserProgramFtp(args);

                System.Threading.Thread.Sleep(3000);

                Console.WriteLine("Starting user program...");
                StartUserProgram(args);

                break;
            case "drive":
                Console.WriteLine("Downloading settings files to drive...");
                RunDriveConfigFtp(args);

                Console.WriteLine("Cycle drive power for settings to take effect.");
                break;
            }

            Console.WriteLine("Finished.");
        }

        static private void StopUserProgram(string[] args)
        {
            // Input is redirected so the script lines can be fed to telnet; its output is not
            // redirected and goes to this console.
            Process process = CreateProcess("telnet", args[0] + " " + args[1] + " root <password>");
            process.Start();
            RunScript(process.StandardInput, StopScript);
            // Telnet ends after the script's final "exit" line, which lets WaitForExit return.
            process.WaitForExit();
        }

        static private void RunUserProgramFtp(string[] args)
        {
            PrintConnectInfo(args[0]);

            client.uri = args[0];
            client.user("root", "<password>");
            client.Binary = true;
            client.Passive = true;
            client.KeepAlive = true;

            PrintDirChange("/opt/DRALAVIA/www/htdocs");
            client.cwd("/opt/DRALAVIA/www/htdocs");

            string current = Directory.GetCurrentDirectory();

            try
            {
                // The path is built from the saved directory, and it is set inside the try so the
                // finally restores the original even if an upload throws.
                Directory.SetCurrentDirectory(current + @"\output\");

                PrintPutList("*.prj", Directory.GetCurrentDirectory());
                // PrintPutList only echoes the files its pattern matches in the local listing; put
                // receives the same pattern and listing.
                client.put("*.prj", Parsing.StrippedLocalDirList(Directory.GetCurrentDirectory()));

                PrintPutList("*.txt", Directory.GetCurrentDirectory());
                client.put("*.txt", Parsing.StrippedLocalDirList(Directory.GetCurrentDirectory()));

                PrintDirChange("/opt/DRALAVIA/bin/knight");
                // Only the remote directory changes here; the local directory stays the output
                // folder, so user_program and *.sh are taken from it too.
                client.cwd("/opt/DRALAVIA/bin/knight");

                PrintPutList("user_program", Directory.GetCurrentDirectory());
                client.put("user_program", Parsing.StrippedLocalDirList(Directory.GetCurrentDirectory()));

                PrintPutList("*.sh", Directory.GetCurrentDirectory());
                client.put("*.sh", Parsing.StrippedLocalDirList(Directory.GetCurrentDirectory()));
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
            }
        }

        static private void PrintConnectInfo(string uri)
        {
            System.Console.WriteLine("Connecting to: " + uri);
            System.Console.WriteLine("User: * Password: *");
            System.Console.WriteLine("Using binary mode.");
            System.Console.WriteLine("Using passive mode.");
            System.Console.WriteLine("Using keep alive mode.");
        }

        static private void PrintPutList(string filename, string dir)
        {
            System.Console.WriteLine("Local Directory: " + dir);
            System.Console.WriteLine("Put: " + filename);

            string[] strs = Parsing.GlobbedFileList(filename, Parsing.StrippedLocalDirList(dir));

            foreach (string s in strs)
            {
                System.Console.WriteLine("put " + s);
            }
        }

        static private void PrintDirChange(string dir)
        {
            System.Console.WriteLine("Changing to directory: " + dir);
        }

        static private void RunDriveConfigFtp(string[] args)
        {
            PrintConnectInfo(args[0]);

            client.uri = args[0];
            client.user("root", "<password>");
            client.Binary = true;
            client.Passive = true;
            client.KeepAlive = true;

            string current = Directory.GetCurrentDirectory();

            try
            {
                PrintDirChange("/opt/DRALAVIA/bin/knight");
                client.cwd("/opt/DRALAVIA/bin/knight");

                // The remote cwd comes before this local switch; if it throws, the finally still
                // runs and resets to the saved directory.
                Directory.SetCurrentDirectory(current + @"\output\");
                PrintPutList("*.sh", Directory.GetCurrentDirectory());
                client.put("*.sh", Parsing.StrippedLocalDirList(Directory.GetCurrentDirectory()));

                PrintDirChange("/appdata");
                client.cwd("/appdata");

                // Built from the same saved directory, so this leaves the local directory
                // unchanged before the .dat upload.
                Directory.SetCurrentDirectory(current + @"\output\");

                PrintPutList("*.dat", Directory.GetCurrentDirectory());
                client.put("*.dat", Parsing.StrippedLocalDirList(Directory.GetCurrentDirectory()));
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
            }
        }

        static private void StartUserProgram(string[] args)
        {
            Process process = CreateProcess("telnet", args[0] + " " + args[1] + " root <password>");
            process.Start();
            RunScript(process.StandardInput, StartScript);
            process.WaitForExit();
        }

        /// <summary>
        /// Each script changes to the program folder, launches two scripts detached with nohup,
        /// then sends exit to close the telnet session.
        /// </summary>
        static private string[] StopScript =
        {
            "cd /opt/DRALAVIA/bin/knight",
            "nohup ./kill_user_program.sh 2>&1 > /dev/null &",
            "nohup ./kill_servers.sh 2>&1 > /dev/null &",
            "exit"
        };

        static private string[] StartScript =
        {
            "cd /opt/DRALAVIA/bin/knight",
            "nohup ./start_user_program.sh 2>&1 > /dev/null &",
            "nohup ./start_servers.sh 2>&1 > /dev/null &",
            "exit"
        };

        static private string[] RebootScript =
        {
            "cd /opt/DRALAVIA/bin/knight",
            "reboot",
            "exit"
        };

        static private void RunScript(StreamWriter s, string[] scr)
        {
            // Lines are written in order with no pause and without reading any reply from the
            // remote shell.
            for (int i = 0; i < scr.Length; ++i)
            {
                s.WriteLine(scr[i]);
            }
        }

        // Helpers

        static private Process CreateProcess(string name, string args)
        {
            // UseShellExecute must be false for RedirectStandardInput to work, so StandardInput is
            // usable after Start.
            return new Process()
            {
                StartInfo =
                {
                    FileName = name,
                    Arguments = args,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = false,
                    RedirectStandardError = false,
                    UseShellExecute = false
                }
            };
        }
    }
}
