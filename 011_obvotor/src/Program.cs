/*
 * Downloads one file over FTP: Main reads the server URI, user, password, remote directory and
 * file name from the command line and configures a shared static client. It then changes to the
 * directory and fetches the file into the current working directory, printing progress from small
 * console helpers.
 */
using System;
using System.Diagnostics;

namespace obvotor
{
    class Program
    {
        /// <summary>
        /// Created with an empty URI; Main assigns the real one from args[0] before any transfer.
        /// </summary>
        static ftp.FtpClient client = new ftp.FtpClient("");

        static void Main(string[] args)
        {
            // Argument order is fixed: uri, user, password, directory, file; arguments past the
            // fifth are ignored.
            if (args.Length < 5)
            {
                Console.WriteLine("Not enough parameters.");
                return;
            }

            PrintConnectInfo(args[0]);
            // This setup sits outside the try, so an exception here ends the program without
            // printing "Finished.".
            client.uri = args[0];
            client.user(args[1], args[2]);
            client.Binary = true;
            client.Passive = true;
            client.KeepAlive = true;

            try
            {
                PrintDirChange(args[3]);
                client.cwd(args[3]);
                Console.WriteLine("Getting: " + args[4]);
                client.get(args[4], System.IO.Directory.GetCurrentDirectory());
            }
            catch (Exception e)
            {
                // Only the message is printed, and execution goes on to "Finished." either way.
                Console.WriteLine("Failure: " + e.Message);
            }
            finally
            {
            }

            Console.WriteLine("Finished.");
        }

        static void PrintConnectInfo(String uri)
        {
            Console.WriteLine("Connecting to: " + uri);
            // Credentials are masked, and the mode lines are fixed text that must match the flags
            // set in Main.
            Console.WriteLine("User: * Password: *");
            Console.WriteLine("Using binary mode.");
            Console.WriteLine("Using passive mode.");
            Console.WriteLine("Using keep alive mode.");
        }

        static void PrintPutList(String filename, String dir)
        {
            Console.WriteLine("Local Directory: " + dir);
            Console.WriteLine("Put: " + filename);

            String[] matches = ftp.Parsing.GlobbedFileList(filename, 
                ftp.Parsing.StrippedLocalDirList(dir));

            // Prints one "put" line per name returned for the pattern against the listing of dir.
            foreach (String match in matches)
            {
                Console.WriteLine("put " + match);
            }
        }

        static void PrintDirChange(String dir)
        {
            Console.WriteLine("Changing to directory: " + dir);
        }

        static Process CreateProcess(String name, String args)
        {
            Process prc = new Process();
            prc.StartInfo.FileName = name;
            prc.StartInfo.Arguments = args;
            prc.StartInfo.RedirectStandardInput = true;
            prc.StartInfo.RedirectStandardOutput = false;
            prc.StartInfo.RedirectStandardError = false;
            // Redirecting standard input requires UseShellExecute to be false. The process is
            // returned unstarted, so the caller must call Start before writing to StandardInput.
            prc.StartInfo.UseShellExecute = false;

            return prc;
        }

    }
}
