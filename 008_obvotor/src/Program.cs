/*
 * Uploads local files to an FTP server from the command line. Main needs five arguments: a server
 * URI, two login values, a remote directory and a file name. It sets up the shared static client,
 * changes to the remote directory, and then calls put with the file name and a listing of the
 * current working directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using ftp;

namespace obvotor
{
    class Program
    {
        /// <summary>
        /// Built with an empty string; Main assigns uri from args[0] before any other client call.
        /// </summary>
        private static ftp.FtpClient client = new FtpClient("");

        static void Main(string[] args)
        {
            // With fewer than five arguments the program prints a message and returns before the
            // client is touched; any arguments after the fifth are ignored.
            if (args.Length < 5)
            {
                Console.WriteLine("Not enough parameters.");
                return;
            }

            PrintConnectInfo(args[0]);
            client.uri = args[0];
            client.user(args[1], args[2]);
            client.Binary = true;
            client.Passive = true;
            client.KeepAlive = true;

            try
            {
                PrintDirChange(args[3]);
                client.cwd(args[3]);
                Console.WriteLine("Putting: " + args[4]);
                // The local listing comes from the process working directory, not from args[3], so
                // local files are taken from where the program was launched.
                client.put(args[4], Parsing.StrippedLocalDirList(Directory.GetCurrentDirectory()));
            }
            finally
            {
            }

            Console.WriteLine("Finished.");
        }
        static void PrintConnectInfo(string uri)
        {
            Console.WriteLine("Connecting to: " + uri);
            // Login values are masked, so they do not reach the console.
            Console.WriteLine("User: * Password: *");
            Console.WriteLine("Using binary mode.");
            Console.WriteLine("Using passive mode.");
            Console.WriteLine("Using keep alive mode.");
        }

        static void PrintPutList(string filename, string dir)
        {
            Console.WriteLine("Local Directory: " + dir);
            Console.WriteLine("Put: " + filename);
            // Prints one put line for each name that GlobbedFileList returns from the stripped
            // listing of dir.
            String[] files = Parsing.GlobbedFileList(filename, Parsing.StrippedLocalDirList(dir));
            foreach (String name in files)
            {
                Console.WriteLine("put " + name);
            }
        }

        static void PrintDirChange(string dir)
        {
            Console.WriteLine("Changing to directory: " + dir);
        }

        static Process CreateProcess(string name, string args)
        {
            Process p = new Process();
            p.StartInfo.FileName = name;
            p.StartInfo.Arguments = args;
            // Only standard input is redirected, so the caller can write to the child while its
            // output and errors go to this console; UseShellExecute must be false for redirection.
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = false;
            p.StartInfo.RedirectStandardError = false;
            p.StartInfo.UseShellExecute = false;
            return p;
        }
    }
}
