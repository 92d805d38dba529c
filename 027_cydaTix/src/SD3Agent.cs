using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using renlaNix;
using Renci.SshNet;
using FluentFTP;

namespace cydaTix
{
    /// <summary>
    /// The backup tool's drive commands: a full backup of the drive's folders into a .ksa file (a
    /// zip of a local mirror of those folders), its restore, and a reboot, over FTP and SSH.
    /// </summary>
    public static class SD3Agent
    {
        private const string UserName = "root",
                             Password = "<password>";

        /// <summary>
        /// The drive folders a full backup holds, and the owner, group and mode a restore gives
        /// them back.
        /// </summary>
        private static readonly string[] BackupDirectoryPaths = { "/opt/DRALAVIA/www/htdocs", "/opt/DRALAVIA/bin/knight", "/appdata" };
        private const string Owner = "root",
                             Group = "root",
                             Permissions = "755";

        public static void CreateFullBackup(IPAddress Address, string FilePath)
        {
            string mirrorPath = CreateMirrorDirectory();
            bool success = true;
            try
            {
                using (FtpClient ftpClient = new FtpClient(Address.ToString(), UserName, Password))
                {
                    ftpClient.Connect();
                    foreach (string directoryPath in BackupDirectoryPaths)
                    {
                        ConsoleAgent.WriteLine("Downloading " + directoryPath, ConsoleColor.Gray);
                        try
                        {
                            if (!SD3FileAgent.DownloadDirectoryFromDriveToMirror(ftpClient, mirrorPath, directoryPath))
                            {
                                success = false;
                            }
                        }
                        catch (Exception Ex)
                        {
                            ConsoleAgent.WriteLine(Ex.Message, ConsoleColor.Red);
                            success = false;
                        }
                    }
                }
                ZipFile.CreateFromDirectory(mirrorPath, FilePath);
            }
            catch (Exception Ex)
            {
                ConsoleAgent.WriteLine("Backup failed: " + Ex.Message, ConsoleColor.Red);
                return;
            }
            finally
            {
                Directory.Delete(mirrorPath, true);
            }

            if (success)
            {
                ConsoleAgent.WriteLine("Backup saved to " + FilePath, ConsoleColor.Green);
            }
            else
            {
                ConsoleAgent.WriteLine("Backup saved to " + FilePath + " with errors", ConsoleColor.DarkYellow);
            }
        }

        public static void RestoreBackup(IPAddress Address, string FilePath)
        {
            string mirrorPath = CreateMirrorDirectory();
            bool success = true;
            try
            {
                ZipFile.ExtractToDirectory(FilePath, mirrorPath);
                using (FtpClient ftpClient = new FtpClient(Address.ToString(), UserName, Password))
                using (SshClient sshClient = new SshClient(Address.ToString(), UserName, Password))
                {
                    ftpClient.Connect();
                    sshClient.Connect();
                    foreach (string directoryPath in BackupDirectoryPaths)
                    {
                        // The same place in the mirror as SD3FileAgent's downloads use.
                        string sourcePath = Path.Combine(mirrorPath, directoryPath.Replace('/', '\\').TrimStart('\\'));
                        if (!Directory.Exists(sourcePath))
                        {
                            continue;
                        }
                        ConsoleAgent.WriteLine("Restoring " + directoryPath, ConsoleColor.Gray);
                        if (!SD3FileAgent.ReplaceDirectoryAndSetPermissions(ftpClient, sshClient, sourcePath, directoryPath, Owner, Group, Permissions))
                        {
                            success = false;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                ConsoleAgent.WriteLine("Restore failed: " + Ex.Message, ConsoleColor.Red);
                return;
            }
            finally
            {
                Directory.Delete(mirrorPath, true);
            }

            if (success)
            {
                ConsoleAgent.WriteLine("Backup restored from " + FilePath, ConsoleColor.Green);
            }
            else
            {
                ConsoleAgent.WriteLine("Backup restored from " + FilePath + " with errors", ConsoleColor.DarkYellow);
            }
        }

        public static void RebootDrive_SSH(IPAddress Address)
        {
            try
            {
                using (SshClient sshClient = new SshClient(Address.ToString(), UserName, Password))
                {
                    sshClient.Connect();
                    // reboot prints nothing when it starts, so any text returned is an error.
                    string result = sshClient.RunCommand("reboot").Result;
                    if (result != "")
                    {
                        ConsoleAgent.WriteLine("Reboot failed: " + result, ConsoleColor.Red);
                        return;
                    }
                }
            }
            catch (Exception Ex)
            {
                ConsoleAgent.WriteLine("Reboot failed: " + Ex.Message, ConsoleColor.Red);
                return;
            }
            ConsoleAgent.WriteLine("Drive is rebooting", ConsoleColor.Green);
        }

        private static string CreateMirrorDirectory()
        {
            string mirrorPath = Path.Combine(Path.GetTempPath(), "SD3Mirror_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mirrorPath);
            return mirrorPath;
        }
    }
}
