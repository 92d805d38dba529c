using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Collections.Generic;
using renlaNix;
using Renci.SshNet;
using FluentFTP;

namespace cydaTix
{
    /// <summary>
    /// Transfers files and directories between a local mirror and an FTP server, and sets their permissions over SSH.
    /// </summary>
    public static class SD3FileAgent
    {
        /// <summary>
        /// Downloads a set of files from the specified directory on the FTP server to a directory on a local mirror of the FTP drive.
        /// </summary>
        /// <param name="FTPClient">The FluentFTP FTP/FTPS/FTPES client object for downloading from the FTP server.</param>
        /// <param name="MirrorPath">The directory on the local drive with a layout mirroring the relevant file system of the FTP server to download the file.</param>
        /// <param name="DriveFilePaths">The set of relative paths on the FTP server to each of the files to download. Exclude the FTP root path in the file path.</param>
        /// <returns>True if all downloads succeeded; false if any download failed.</returns>
        public static bool DownloadFilesFromDriveToMirror(FtpClient FTPClient, string MirrorPath, string[] DriveFilePaths)
        {
            // An empty path array performs no transfers and returns true.
            bool tmpSuccess = true;
            foreach (string filepath in DriveFilePaths)
            {
                // The remote path becomes a path under the mirror: "/etc/app/x.conf" with
                // MirrorPath "C:\Mirror" gives "C:\Mirror\etc\app\x.conf". The leading separator
                // must be trimmed, because Path.Combine returns the second path alone when it is
                // rooted, and the mirror root would be dropped.
                string localFilePath = Path.Combine(MirrorPath, (filepath.Replace('/', '\\').TrimStart('\\')));
                // FtpLocalExists.Append adds to an existing local file instead of replacing it.
                // FtpVerify.OnlyChecksum reports a failed verification through the return value.
                if (FTPClient.DownloadFile(localFilePath, filepath, FtpLocalExists.Append, FtpVerify.OnlyChecksum, null) != FtpStatus.Success)
                {
                    tmpSuccess = false;
                }
            }
            return tmpSuccess;
        }

        /// <summary>
        /// Downloads a directory from the FTP server to a local directory that mirrors the file system of the FTP server.
        /// </summary>
        /// <param name="FTPClient">A FluentFTP FTPClient that complies with the FTP/FTPS/FTPES protocols.</param>
        /// <param name="MirrorPath">The path to the root of the local directory to be mirroring the FTP server filesystem.</param>
        /// <param name="DriveDirectoryPath">The path to the relevant directory to download relative to the FTP root. Exclude the FTP root path in the folder path.</param>
        /// <returns>True if all sub-directories and files successfully downloaded.</returns>
        public static bool DownloadDirectoryFromDriveToMirror(FtpClient FTPClient, string MirrorPath, string DriveDirectoryPath)
        {
            string ErrorMessage = "";
            bool tmpSuccess = true;
            // Only files and directories are handled. Links and other listing entry types are
            // skipped without affecting the result.
            FtpListItem[] DriveList = FTPClient.GetListing(DriveDirectoryPath);
            foreach (FtpListItem node in DriveList)
            {
                //Try to download sub-directories.
                if (node.Type == FtpFileSystemObjectType.Directory)
                {
                    try
                    {
                        // The nested call prints its own per-file failures. Here the failure is
                        // only turned into one summary line for this subdirectory.
                        if (!DownloadDirectoryFromDriveToMirror(FTPClient, MirrorPath, node.FullName))
                        {
                            throw new Exception("Directory download failed");
                        }
                    }
                    catch (Exception Ex)
                    {
                        ErrorMessage = Ex.Message;
                    }
                }

                //Try to download a file.
                else if (node.Type == FtpFileSystemObjectType.File)
                {
                    try
                    {
                        //Download the file to its place in the mirror.
                        string localFilePath = Path.Combine(MirrorPath, (node.FullName.Replace('/', '\\').TrimStart('\\')));
                        if (FTPClient.DownloadFile(localFilePath, node.FullName, FtpLocalExists.Append, FtpVerify.OnlyChecksum, null) != FtpStatus.Success)
                        {
                            throw new Exception("File download failed");
                        }
                    }
                    catch (Exception Ex)
                    {
                        ErrorMessage = Ex.Message;
                    }
                }

                //If there is an error, report it and move to the next file regardless of what the error was.
                if (ErrorMessage != "")
                {
                    ConsoleAgent.WriteLine(ErrorMessage, ConsoleColor.Red, ConsoleColor.Black);
                    // The message is reset for every entry, so one failure is printed once and
                    // does not mark later entries as failed.
                    ErrorMessage = "";
                    tmpSuccess = false;
                }
            }
            return tmpSuccess;
        }

        /// <summary>
        /// Uploads a set of files from a local directory mirroring the filesystem of the FTP server to the FTP server filesystem.
        /// </summary>
        /// <param name="FTPClient">The FluentFTP FTP/FTPS/FTPES client object for downloading from the FTP server.</param>
        /// <param name="SSHClient">The SSH.NET SSH Client object for issuing commands over SSH.</param>
        /// <param name="MirrorPath">The local directory containing a file system structure mirroring the FTP server.</param>
        /// <param name="DriveFilePaths">The paths to the relevant source files relative to the FTP server FS root.</param>
        /// <param name="Owner">The Linux user to own the target file.</param>
        /// <param name="Group">The Linux group for the target file.</param>
        /// <param name="Permissions">The permissions for the target file.</param>
        /// <returns>True if all uploads and permission settings succeed.</returns>
        public static bool UploadFilesAndSetPermissionsFromMirror(FtpClient FTPClient, SshClient SSHClient, string MirrorPath, string[] DriveFilePaths, string Owner, string Group, string Permissions)
        {
            bool tmpSuccess = true;
            foreach (string filepath in DriveFilePaths)
            {
                string localFilePath = Path.Combine(MirrorPath, (filepath.Replace('/', '\\').TrimStart('\\')));
                // A failure does not stop the loop. Every remaining file is still attempted, and
                // the failing one is reported by the called method.
                if(!UploadFileAndSetPermissions(FTPClient, SSHClient, localFilePath, filepath, Owner, Group, Permissions))
                {
                    tmpSuccess = false;
                }
            }
            return tmpSuccess;
        }

        /// <summary>
        /// Modifies a file read from the mirror and uploads it to the intended location. This method is intended to be used whilst uploading filesystems.
        /// </summary>
        /// <param name="FTPClient">The FluentFTP FTP/FTPS/FTPES client object for uploading to the FTP server.</param>
        /// <param name="SSHClient">The SSH.NET SSH Client object for issuing commands over SSH.</param>
        /// <param name="SourcePath">The path to the local file to be modified and uploaded.</param>
        /// <param name="TargetPath">The path that the file will be placed on the FTP server.</param>
        /// <param name="Owner">The new owner of the file on the FTP server's file system.</param>
        /// <param name="Group">The new owner group of the file on the FTP server's file system.</param>
        /// <param name="Permissions">The new octal value (as string) of the file's permissions on the FTP server's file system.</param>
        /// <returns>True if all file stream, file transfer and ssh commands succeed.</returns>
        public static bool ModifyAndUploadFileAndSetPermissions(FtpClient FTPClient, SshClient SSHClient, IPAddress Address, string SourcePath, string TargetPath, string Owner, string Group, string Permissions)
        {
            string error_FileStream = "";
            string error_StreamHandling = "";
            string error_StreamUpload = "";
            string error_chown = "";
            string error_chgrp = "";
            string error_chmod = "";

            //File stream that transfers the file on the local mirror to the target path on the supplied FTP server.
            using (MemoryStream WorkingFileStream = new MemoryStream())
            {
                //Read the file on the local drive.
                try
                {
                    // The writer is opened with leaveOpen set to true, so disposing it flushes the
                    // text into the memory stream without closing that stream. The upload below
                    // still needs the stream. UTF8Encoding(false) keeps a byte order mark out of
                    // the uploaded file.
                    using (FileStream LocalFileStream = File.OpenRead(SourcePath))
                    using (StreamReader LocalFileReader = new StreamReader(LocalFileStream))
                    using (StreamWriter WorkingFileWriter = new StreamWriter(WorkingFileStream, new UTF8Encoding(false), 1024, true))
                    {
                        string line;
                        // The file is rewritten line by line. Every line, including the last, ends
                        // with Environment.NewLine, so the uploaded file ends with a newline and
                        // uses the local platform's line endings whatever the source used.
                        while ((line = LocalFileReader.ReadLine()) != null)
                        {
                            //Modify the string then write to mem stream.
                            WorkingFileWriter.WriteLine(line.Replace("this text will be replaced", "this text has been replaced"));
                        }
                    }
                }
                catch (Exception Ex)
                {
                    error_StreamHandling = Ex.Message;
                }

                //If the file stream into memory succeeds, upload it to the FTP Server.
                if (error_StreamHandling == "")
                {
                    try
                    {
                        // Writing left the position at the end of the stream. Without this rewind,
                        // Upload would read from the end and send an empty file.
                        WorkingFileStream.Position = 0;
                        // Passing true creates any missing remote directories in TargetPath, and
                        // FtpRemoteExists.Overwrite replaces an existing remote file.
                        FTPClient.Upload(WorkingFileStream, TargetPath, FtpRemoteExists.Overwrite, true, null);
                    }
                    catch (Exception Ex)
                    {
                        error_StreamUpload = Ex.Message;
                    }
                }
            }

            //If there are no errors in uploading the file to the remote server, set the permissions.
            string error_SSH = "";
            // Ownership and mode are set only when the rewritten file was read and uploaded. A
            // failed read or upload never leaves a half-configured remote file.
            if (error_FileStream == "" && error_StreamHandling == "" && error_StreamUpload == "")
            {
                try
                {
                    // Without options, chown, chgrp and chmod print nothing on success, so any
                    // text returned in Result is taken as an error message. chmod runs last, so
                    // the mode it sets is the final one, even though an ownership change can clear
                    // the setuid and setgid bits.
                    error_chown = SSHClient.RunCommand("chown " + QuoteShellArgument(Owner) + " " + QuoteShellArgument(TargetPath)).Result;
                    error_chgrp = SSHClient.RunCommand("chgrp " + QuoteShellArgument(Group) + " " + QuoteShellArgument(TargetPath)).Result;
                    error_chmod = SSHClient.RunCommand("chmod " + QuoteShellArgument(Permissions) + " " + QuoteShellArgument(TargetPath)).Result;
                }
                catch (Exception Ex)
                {
                    error_SSH = Ex.Message;
                }
            }

            //If there is an error, report it and return false, otherwise, return true.
            if ((error_FileStream != "") || (error_StreamHandling != "") || (error_StreamUpload != "")
                || (error_SSH != "") || (error_chown != "") || (error_chgrp != "") || (error_chmod != ""))
            {
                // One header line names the target, followed by one indented line for each stage
                // that failed, so several failures can be reported together.
                ConsoleAgent.WriteLine("Error when uploading " + TargetPath, ConsoleColor.Red, ConsoleColor.Black);
                if (error_FileStream != "")
                {
                    ConsoleAgent.WriteLine("\tFile Error: " + error_FileStream, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_StreamHandling != "")
                {
                    ConsoleAgent.WriteLine("\tStream Error: " + error_StreamHandling, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_StreamUpload != "")
                {
                    ConsoleAgent.WriteLine("\tFTP Error: " + error_StreamUpload, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_SSH != "")
                {
                    ConsoleAgent.WriteLine("\tSSH Error: " + error_SSH, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_chown != "")
                {
                    ConsoleAgent.WriteLine("\tchown Error: " + error_chown, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_chgrp != "")
                {
                    ConsoleAgent.WriteLine("\tchgrp Error: " + error_chgrp, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_chmod != "")
                {
                    ConsoleAgent.WriteLine("\tchmod Error: " + error_chmod, ConsoleColor.Red, ConsoleColor.Black);
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Uploads a local file to an FTP server using the supplied client.
        /// </summary>
        /// <param name="FTPClient">The FluentFTP FTP/FTPS/FTPES client object for uploading to the FTP server.</param>
        /// <param name="SSHClient">The SSH.NET SSH Client object for issuing commands over SSH.</param>
        /// <param name="SourcePath">The path to the local file to be uploaded.</param>
        /// <param name="TargetPath">The path that the file will be placed on the FTP server.</param>
        /// <param name="Owner">The new owner of the file on the FTP server's file system.</param>
        /// <param name="Group">The new owner group of the file on the FTP server's file system.</param>
        /// <param name="Permissions">The new octal value (as string) of the file's permissions on the FTP server's file system.</param>
        /// <returns>True if the file transfer and the permission settings succeed.</returns>
        public static bool UploadFileAndSetPermissions(FtpClient FTPClient, SshClient SSHClient, string SourcePath, string TargetPath, string Owner, string Group, string Permissions)
        {
            string error_StreamUpload = "";
            string error_chown = "";
            string error_chgrp = "";
            string error_chmod = "";
            string error_SSH = "";

            //Upload the file without any modifications.
            try
            {
                // The file is sent unchanged. A missing remote folder is created, and an existing
                // remote file is overwritten. A failed checksum check is returned, not thrown.
                if (FTPClient.UploadFile(SourcePath, TargetPath, FtpRemoteExists.Overwrite, true, FtpVerify.OnlyChecksum, null) != FtpStatus.Success)
                {
                    error_StreamUpload = "The file was not uploaded.";
                }
            }
            catch (Exception Ex)
            {
                error_StreamUpload = Ex.Message;
            }

            //If there is no error, set the permissions.
            if (error_StreamUpload == "")
            {
                try
                {
                    // These are the same ownership and mode steps as the modified upload, with the
                    // same order and the same rule that any returned output counts as failure.
                    error_chown = SSHClient.RunCommand("chown " + QuoteShellArgument(Owner) + " " + QuoteShellArgument(TargetPath)).Result;
                    error_chgrp = SSHClient.RunCommand("chgrp " + QuoteShellArgument(Group) + " " + QuoteShellArgument(TargetPath)).Result;
                    error_chmod = SSHClient.RunCommand("chmod " + QuoteShellArgument(Permissions) + " " + QuoteShellArgument(TargetPath)).Result;
                }
                catch (Exception Ex)
                {
                    error_SSH = Ex.Message;
                }
            }

            //If there is an error, report it and return false, otherwise, return true.
            if ((error_StreamUpload != "") || (error_SSH != "") || (error_chown != "") || (error_chgrp != "") || (error_chmod != ""))
            {
                ConsoleAgent.WriteLine("Error when uploading " + TargetPath, ConsoleColor.Red, ConsoleColor.Black);
                if (error_StreamUpload != "")
                {
                    ConsoleAgent.WriteLine("\tFTP Error: " + error_StreamUpload, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_SSH != "")
                {
                    ConsoleAgent.WriteLine("\tSSH Error: " + error_SSH, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_chown != "")
                {
                    ConsoleAgent.WriteLine("\tchown Error: " + error_chown, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_chgrp != "")
                {
                    ConsoleAgent.WriteLine("\tchgrp Error: " + error_chgrp, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_chmod != "")
                {
                    ConsoleAgent.WriteLine("\tchmod Error: " + error_chmod, ConsoleColor.Red, ConsoleColor.Black);
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Uploads a directory on the local drive to an FTP server directory. Uploads all files first and lastly uploads all subdirectories.
        /// </summary>
        /// <param name="FTPClient">The FluentFTP FTP/FTPS/FTPES client object for uploading to the FTP server.</param>
        /// <param name="SSHClient">The SSH.NET SSH Client object for issuing commands over SSH.</param>
        /// <param name="SourcePath">The path to the local directory to be uploaded.</param>
        /// <param name="TargetPath">The path that the directory will be placed on the FTP server.</param>
        /// <param name="Owner">The new owner of the directory on the FTP server's file system.</param>
        /// <param name="Group">The new owner group of the directory on the FTP server's file system.</param>
        /// <param name="Permissions">The new octal value (as string) of the directory's permissions on the FTP server's file system.</param>
        /// <returns>True if each local file was uploaded without issue and each permission was set without issue.</returns>
        public static bool MergeDirectoryAndSetPermissions(FtpClient FTPClient, SshClient SSHClient, string SourcePath, string TargetPath, string Owner, string Group, string Permissions)
        {
            string error_GetFiles = "";
            string error_StreamUpload = "";
            string error_Incomplete = "";
            string error_chown = "";
            string error_chgrp = "";
            string error_chmod = "";
            string error_SSH = "";

            //Create lists of the files and directories in the source directory.
            List<string> SourceFiles = new List<string>();
            List<string> SourceDirectories = new List<string>();
            try
            {
                // If the local folder cannot be read, nothing is created or uploaded for this
                // level. The error is reported as a file error.
                SourceFiles = Directory.GetFiles(SourcePath).ToList();
                string[] SourceDirectoryPaths = Directory.GetDirectories(SourcePath);
                foreach (string path in SourceDirectoryPaths)
                {
                    // Only the folder name is kept, so the recursive call can join it onto both
                    // the local path and the remote path.
                    SourceDirectories.Add(new DirectoryInfo(path).Name);
                }
            }
            catch (Exception Ex)
            {
                error_GetFiles = Ex.Message;
            }

            //If there is no error, perform the task.
            if (error_GetFiles == "")
            {
                // Create the directory if it does not exist.
                try
                {
                    // Any exception here skips the file transfer, the subdirectories and the
                    // permission steps for this level.
                    FTPClient.CreateDirectory(TargetPath);
                }
                catch (Exception Ex)
                {
                    error_StreamUpload = Ex.Message;
                }

                //Transfer all of the files in the directory.
                if (error_StreamUpload == "")
                {
                    try
                    {
                        // With FtpError.None, one failing file does not stop the rest of the batch
                        // from being uploaded; the count of files uploaded tells of the others.
                        if (FTPClient.UploadFiles(SourceFiles, TargetPath, FtpRemoteExists.Overwrite, true, FtpVerify.OnlyChecksum, FtpError.None) != SourceFiles.Count)
                        {
                            error_Incomplete = "Not every file or subdirectory was uploaded.";
                        }
                    }
                    catch (Exception Ex)
                    {
                        error_StreamUpload = Ex.Message;
                    }
                }

                //Recursively transfer all of the subdirectories in the directory.
                if (error_StreamUpload == "")
                {
                    foreach (string dirname in SourceDirectories)
                    {
                        // Local and remote paths are built from the same folder name with their
                        // own separators. For example, dirname "conf" gives "C:\src\conf" locally
                        // and "/opt/app/conf" on the server.
                        // A subdirectory reports its own errors; it only marks this one as failed.
                        if (!MergeDirectoryAndSetPermissions(FTPClient, SSHClient, (SourcePath + "\\" + dirname), (TargetPath + "/" + dirname), Owner, Group, Permissions))
                        {
                            error_Incomplete = "Not every file or subdirectory was uploaded.";
                        }
                    }
                }

                //If there is no error, set the permissions.
                if (error_StreamUpload == "")
                {
                    try
                    {
                        // This runs after every subdirectory has been merged, so the recursive
                        // change covers the whole uploaded tree. Each nested call has already
                        // applied the same settings to its own level, so deeper entries are set
                        // more than once with identical values.
                        error_chown = SSHClient.RunCommand("chown -R " + QuoteShellArgument(Owner) + " " + QuoteShellArgument(TargetPath)).Result;
                        error_chgrp = SSHClient.RunCommand("chgrp -R " + QuoteShellArgument(Group) + " " + QuoteShellArgument(TargetPath)).Result;
                        error_chmod = SSHClient.RunCommand("chmod -R " + QuoteShellArgument(Permissions) + " " + QuoteShellArgument(TargetPath)).Result;
                    }
                    catch (Exception Ex)
                    {
                        error_SSH = Ex.Message;
                    }
                }
            }

            //If there is an error, report it and return false, otherwise, return true.
            if ((error_GetFiles != "") || (error_StreamUpload != "") || (error_Incomplete != "") || (error_SSH != "") || (error_chown != "") || (error_chgrp != "") || (error_chmod != ""))
            {
                ConsoleAgent.WriteLine("Error when uploading " + TargetPath, ConsoleColor.Red, ConsoleColor.Black);
                if (error_GetFiles != "")
                {
                    ConsoleAgent.WriteLine("\tFile Error: " + error_GetFiles, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_StreamUpload != "")
                {
                    ConsoleAgent.WriteLine("\tFTP Error: " + error_StreamUpload, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_Incomplete != "")
                {
                    ConsoleAgent.WriteLine("\tFTP Error: " + error_Incomplete, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_SSH != "")
                {
                    ConsoleAgent.WriteLine("\tSSH Error: " + error_SSH, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_chown != "")
                {
                    ConsoleAgent.WriteLine("\tchown Error: " + error_chown, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_chgrp != "")
                {
                    ConsoleAgent.WriteLine("\tchgrp Error: " + error_chgrp, ConsoleColor.Red, ConsoleColor.Black);
                }

                if (error_chmod != "")
                {
                    ConsoleAgent.WriteLine("\tchmod Error: " + error_chmod, ConsoleColor.Red, ConsoleColor.Black);
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets an array of all FTP server paths for files in the directory on the FTP server.
        /// </summary>
        /// <remarks>This function will return an empty array if there are no files in the directory.</remarks>
        /// <param name="FTPClient">The FluentFTP FTP/FTPS/FTPES client object for downloading from the FTP server.</param>
        /// <param name="PathToSearch">The path to the relevant directory to search relative to the FTP root.</param>
        /// <returns>An array of FTP server paths to each file found in the directory.</returns>
        public static string[] GetFilePathsInDirectory(FtpClient FTPClient, string PathToSearch)
        {
            List<string> TheseFiles = new List<string>();
            FtpListItem[] DriveList = FTPClient.GetListing(PathToSearch);
            foreach (FtpListItem node in DriveList)
            {
                //Add it to list if it's a file.
                if (node.Type == FtpFileSystemObjectType.File)
                {
                    // FullName is the full server path, so the results can be passed straight to
                    // the download and delete methods.
                    TheseFiles.Add(node.FullName);
                }
            }

            return TheseFiles.ToArray();
        }

        /// <summary>
        /// Gets an array of all FTP server paths for directories in the directory on the FTP server.
        /// </summary>
        /// <param name="FTPClient">The FluentFTP FTP/FTPS/FTPES client object for downloading from the FTP server.</param>
        /// <param name="PathToSearch">The path to the relevant directory to search relative to the FTP root.</param>
        /// <returns>An array of FTP server paths to each subdirectory found in the directory.</returns>
        public static string[] GetSubDirectoryPathsInDirectory(FtpClient FTPClient, string PathToSearch)
        {
            List<string> TheseFiles = new List<string>();
            FtpListItem[] DriveList = FTPClient.GetListing(PathToSearch);
            foreach (FtpListItem node in DriveList)
            {
                //Add it to list if it's a directory.
                if (node.Type == FtpFileSystemObjectType.Directory)
                {
                    TheseFiles.Add(node.FullName);
                }
            }

            return TheseFiles.ToArray();
        }

        /// <summary>
        /// Deletes all files and subdirectories in the specified directory on the FTP server.
        /// </summary>
        /// <param name="FTPClient">The FluentFTP FTP/FTPS/FTPES client object for downloading from the FTP server.</param>
        /// <param name="PathToClear">The path to the directory to be cleared. Exclude the FTP root.</param>
        /// <returns>True if all directories and files are successfully deleted.</returns>
        public static bool DeleteDirectoryContents(FtpClient FTPClient, string PathToClear)
        {
            string ErrorMessage = "";
            bool tmpSuccess = true;
            FtpListItem[] DriveList = FTPClient.GetListing(PathToClear);
            foreach (FtpListItem node in DriveList)
            {
                //Delete it if it's a directory.
                if (node.Type == FtpFileSystemObjectType.Directory)
                {
                    try
                    {
                        // FtpListOption.AllFiles makes the recursive delete list hidden entries as
                        // well, so the subdirectory can be emptied and removed.
                        FTPClient.DeleteDirectory(node.FullName, FtpListOption.AllFiles);
                    }
                    catch (Exception Ex)
                    {
                        ErrorMessage = Ex.Message;
                    }
                }

                //Delete it if it's a file.
                else if (node.Type == FtpFileSystemObjectType.File)
                {
                    try
                    {
                        FTPClient.DeleteFile(node.FullName);
                    }
                    catch (Exception Ex)
                    {
                        ErrorMessage = Ex.Message;
                    }
                }

                //If there is an error, report it and move to the next file regardless of what the error was.
                if (ErrorMessage != "")
                {
                    ConsoleAgent.WriteLine(ErrorMessage, ConsoleColor.Red, ConsoleColor.Black);
                    ErrorMessage = "";
                    tmpSuccess = false;
                }
            }
            return tmpSuccess;
        }

        /// <summary>
        /// Deletes all of the contents of a directory on an FTP server and uploads the contents of a local directory. Lastly, it sets all of the permissions.
        /// </summary>
        /// <param name="FTPClient">The FluentFTP FTP/FTPS/FTPES client object for uploading to the FTP server.</param>
        /// <param name="SSHClient">The SSH.NET SSH Client object for issuing commands over SSH.</param>
        /// <param name="SourcePath">The path to the local directory to be uploaded.</param>
        /// <param name="TargetPath">The path that the directory will be placed on the FTP server.</param>
        /// <param name="Owner">The new owner of the directory on the FTP server's file system.</param>
        /// <param name="Group">The new owner group of the directory on the FTP server's file system.</param>
        /// <param name="Permissions">The new octal value (as string) of the directory's permissions on the FTP server's file system.</param>
        /// <returns>True if each local file was uploaded without issue and each permission was set without issue.</returns>
        public static bool ReplaceDirectoryAndSetPermissions(FtpClient FTPClient, SshClient SSHClient, string SourcePath, string TargetPath, string Owner, string Group, string Permissions)
        {
            // The target is cleared before the merge, and the merge runs only if every entry was
            // deleted. If any deletion fails, the target is left partly cleared and nothing is
            // uploaded.
            if (DeleteDirectoryContents(FTPClient, TargetPath))
            {
                return MergeDirectoryAndSetPermissions(FTPClient, SSHClient, SourcePath, TargetPath, Owner, Group, Permissions);
            }
            return false;
        }

        /// <summary>
        /// Checks if a file exists at the specified location on an FTP server.
        /// </summary>
        /// <param name="FTPClient">The FluentFTP FTP/FTPS/FTPES client object for downloading from the FTP server.</param>
        /// <param name="PathToCheck">The path to the relevant directory to search relative to the FTP root.</param>
        /// <returns>True if the file exists.</returns>
        public static bool CheckIfFileExists(FtpClient FTPClient, string PathToCheck)
        {
            return FTPClient.FileExists(PathToCheck);
        }

        /// <summary>
        /// Wraps a value in single quotes so that the remote shell treats it as one literal argument.
        /// </summary>
        private static string QuoteShellArgument(string Value)
        {
            // Each value becomes one single-quoted shell word, so spaces, `$` and `*` stay
            // literal. An embedded quote closes the quoting, adds an escaped quote and reopens it:
            // O'Brien becomes 'O'\''Brien'. A null value becomes '' (an empty argument) and does
            // not throw.
            return "'" + (Value ?? "").Replace("'", "'\\''") + "'";
        }
    }
}
