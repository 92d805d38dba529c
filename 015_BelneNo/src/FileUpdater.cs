/*
 * Copies named files from the first of several update folders that holds them into a local
 * destination folder. GetUpdates walks FileList and hands each name to UpdateFile, which makes
 * sure the destination exists and then tries the update paths in array order.
 */
using System;

namespace BelneNo
{
    public class FileUpdater
    {
        /// <summary>
        /// Searched in order, so an earlier entry wins when several hold the same file.
        /// </summary>
        public static string[] HardcodedUpdatePaths = {
                                                          @"\\fileserver.example\files\controls\Electrical\ServoDevelopment\DrivesTesting\Sieb&Meyer\controls\code\updates",
                                                          @"K:\files\controls\Electrical\ServoDevelopment\DrivesTesting\Sieb&Meyer\controls\code\updates",
                                                          @"\\fileserver.example\files\controls\Electrical\SOFTWARE\Sieb and Meyer\updates",
                                                          @"K:\files\controls\Electrical\SOFTWARE\Sieb and Meyer\updates",
};

        public const string RootDir = @"%APPDATA%";
        public const string DestinationDir = @"%APPDATA%\Knight";

        /// <summary>
        /// Empty by default, so GetUpdates copies nothing until callers fill it.
        /// </summary>
        public static string[] FileList = new string[] { };

        public static void GetUpdates()
        {
            // The bool from UpdateFile is ignored, so a file found nowhere is skipped without
            // notice.
            foreach (var filename in FileList)
            {
                UpdateFile(filename);
            }
        }

        public static bool UpdateFile(string filename)
        {
            if (!Interop.Directory.Exists(DestinationDir))
            {
                Interop.Directory.CreateDirectory(DestinationDir);
            }
            foreach (var updatePath in HardcodedUpdatePaths)
            {
                try
                {
                    if (Interop.File.Exists(updatePath + @"\" + filename))
                    {
                        // Passing true overwrites any existing local copy.
                        Interop.File.Copy(updatePath + @"\" + filename, @"" + DestinationDir + @"\" + filename, true);
                        return true;
                    }
                }
                catch (Exception) { }
            }
            // Reached when no path held the file or every attempt threw.
            return false;
        }
    }
}
