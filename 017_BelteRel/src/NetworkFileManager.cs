using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// The Selected* fields are the state every transfer method reads, so a selection made in one
    /// dialog call carries over to later transfers until ClearNetworkProfileSelections resets the
    /// profile fields.
    /// </summary>
    public class NetworkFileManager
    {
        /// <summary>
        /// Back-reference used only to reach the workspace manager, for the debug log, the main
        /// form that owns dialogs and message boxes, and the status text.
        /// </summary>
        public FileManager FileManager;

        /// <summary>
        /// Filled in the constructor in the order Auto, the two device profiles, then Manual; this
        /// order is what the dialog receives and what Find searches.
        /// </summary>
        private List<FileNetworkConfigurationProfile> DownloadConfigurationProfiles = new List<FileNetworkConfigurationProfile>();
        /// <summary>
        /// Holds no Auto entry, so an Auto selection can only exist for downloads.
        /// </summary>
        private List<FileNetworkConfigurationProfile> UploadConfigurationProfiles = new List<FileNetworkConfigurationProfile>();

        /// <summary>
        /// Host part of every URI this class builds; it is replaced from the dialog on OK, and an
        /// empty value makes every completeness check fail.
        /// </summary>
        public string SelectedIPAddress = "192.168.2.101";
        /// <summary>
        /// Null until a download dialog is confirmed, and again after
        /// ClearNetworkProfileSelections; a null profile fails IsNetworkConfigurationComplete, so
        /// transfers report an incomplete configuration instead of dereferencing it.
        /// </summary>
        public FileNetworkConfigurationProfile SelectedDownloadProfile = null;
        public FileNetworkConfigurationProfile SelectedUploadProfile = null;

        //Profile templates
        private FileNetworkConfigurationProfile DownloadProfile_Auto = new FileNetworkConfigurationProfile("Auto", "HTTP", "", "", "", "", "");
        /// <summary>
        /// These templates are the live instances handed to the dialog, so a Manual edit or a
        /// ConfigurationError flag persists on them across calls. Auto has only empty paths and
        /// cannot pass the completeness check until it is resolved to a real profile.
        /// </summary>
        private FileNetworkConfigurationProfile DownloadProfile_SM = new FileNetworkConfigurationProfile("S&M", "HTTP", "", "", "KnightServoProject.ksp", "Manuals.zip", "Drawings.zip");
        /// <summary>
        /// Only the project path is set here, so asking this profile for Manuals or Drawings fails
        /// the completeness check.
        /// </summary>
        private FileNetworkConfigurationProfile DownloadProfile_Yaskawa = new FileNetworkConfigurationProfile("Yaskawa", "HTTP", "", "", "fs/flash/user/data/KnightServoProject.ksp", "", "");
        private FileNetworkConfigurationProfile DownloadProfile_Manual = new FileNetworkConfigurationProfile("Manual", "HTTP", "", "", "", "", "");
        /// <summary>
        /// The only FTP template, so it is the only one that needs a non-empty username and
        /// password. "%2F" is a percent-encoded "/", which makes an FTP path start at the server
        /// root rather than at the login directory.
        /// </summary>
        private FileNetworkConfigurationProfile UploadProfile_SM = new FileNetworkConfigurationProfile("S&M", "FTP", "oem", "PASSWORD_PLACEHOLDER", "%2F/opt/SIEBMEYER/www/htdocs/KnightServoProject.ksp", "%2F/opt/SIEBMEYER/www/htdocs/Manuals.zip", "%2F/opt/SIEBMEYER/www/htdocs/Drawings.zip");
        /// <summary>
        /// The upload path for this profile name differs from its download path, so saving and
        /// loading the project file use different URLs on the same device.
        /// </summary>
        private FileNetworkConfigurationProfile UploadProfile_Yaskawa = new FileNetworkConfigurationProfile("Yaskawa", "HTTP", "", "", "upload/data/KnightServoProject.ksp", "", "");
        private FileNetworkConfigurationProfile UploadProfile_Manual = new FileNetworkConfigurationProfile("Manual", "HTTP", "", "", "", "", "");

        /// <summary>
        /// Set to "" after a successful download and to a message on each failure;
        /// DownloadFileFromDeviceAndUnzip tests this text rather than the returned stream.
        /// </summary>
        public string LastFileDownloadError = "";

        /// <summary>
        /// Registration order fixes the order in which profiles appear in each dialog list.
        /// </summary>
        public NetworkFileManager(FileManager FileManager)
        {
            this.FileManager = FileManager;
            DownloadConfigurationProfiles.Add(DownloadProfile_Auto);
            DownloadConfigurationProfiles.Add(DownloadProfile_SM);
            DownloadConfigurationProfiles.Add(DownloadProfile_Yaskawa);
            DownloadConfigurationProfiles.Add(DownloadProfile_Manual);
            UploadConfigurationProfiles.Add(UploadProfile_SM);
            UploadConfigurationProfiles.Add(UploadProfile_Yaskawa);
            UploadConfigurationProfiles.Add(UploadProfile_Manual);
        }

        /// <summary>
        /// Shows the frmFileNetworkConfig form.
        /// </summary>
        /// <param name="ProfileType">Whether Download or Upload profile to display.</param>
        /// <param name="ResourceType">Targeted resource type.</param>
        /// <returns>Operation Outcome</returns>
        public OperationOutcome SelectFileNetworkProfile(NetworkProfileType ProfileType, NetworkResourceType ResourceType)
        {
            //Select profile type
            List<FileNetworkConfigurationProfile> ConfigurationProfiles;
            // Word passed to the dialog to label the operation: "Load" for downloads, "Save" for
            // uploads.
            string ProfileTypeText = "";
            switch (ProfileType)
            {
                case NetworkProfileType.Download:
                    ConfigurationProfiles = DownloadConfigurationProfiles;
                    ProfileTypeText = "Load";
                    break;
                case NetworkProfileType.Upload:
                    ConfigurationProfiles = UploadConfigurationProfiles;
                    ProfileTypeText = "Save";
                    break;
                default:
                    // Reached only for an enum value outside the two cases; no dialog is shown and
                    // the selections stay as they were.
                    FileManager.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "NetworkFileManager.SelectFileNetworkProfile", "Invalid profile type.");
                    return OperationOutcome.Failure;
            }

            //Show network config form
            frmFileNetworkConfig FileNetworkConfig = new frmFileNetworkConfig(FileManager.ProjectManager.WorkspaceManager.MainForm, ConfigurationProfiles, SelectedIPAddress, SelectedDownloadProfile == null ? "" : SelectedDownloadProfile.Name, ResourceType, ProfileTypeText);
            FileNetworkConfig.BringToFront();
            // ShowDialog blocks until the form closes; any result other than OK returns Cancel and
            // leaves the IP and both selections unchanged.
            DialogResult Result = FileNetworkConfig.ShowDialog();

            if (Result == DialogResult.OK)
            {
                //Get values
                SelectedIPAddress = FileNetworkConfig.IPAddress;

                //Get selected profile
                FileNetworkConfigurationProfile SelectedProfile = ConfigurationProfiles.Find(CP => CP.Name == FileNetworkConfig.ProfileName);
                // Only the selection matching ProfileType is replaced; the other direction keeps
                // its earlier profile.
                switch (ProfileType)
                {
                    case NetworkProfileType.Download:
                        SelectedDownloadProfile = SelectedProfile;
                        break;
                    case NetworkProfileType.Upload:
                        SelectedUploadProfile = SelectedProfile;
                        break;
                }

                //Auto profile
                if (SelectedProfile.Name == DownloadProfile_Auto.Name)
                {
                    return OperationOutcome.Success;
                }

                //Copy manual configuration params
                if (SelectedProfile.Name == DownloadProfile_Manual.Name || SelectedProfile.Name == UploadProfile_Manual.Name) //...as long as this isn't automatic
                {
                    SelectedProfile.Protocol = FileNetworkConfig.Protocol;
                    SelectedProfile.Username = FileNetworkConfig.Username;
                    SelectedProfile.Password = FileNetworkConfig.Password;

                    SelectedProfile.SetNetworkResourcePath(ResourceType, FileNetworkConfig.ResourcePath);
                }
                // Clearing the flag lets a profile that failed a transfer be tried again once the
                // user has confirmed it in the dialog.
                SelectedProfile.ConfigurationError = false;

                // For example, picking a profile whose Manuals path is empty while ResourceType is
                // Manuals returns Failure, though the profile stays selected.
                return IsNetworkConfigurationComplete(SelectedProfile, ResourceType) ? OperationOutcome.Success : OperationOutcome.Failure;
            }
            else
            {
                return OperationOutcome.Cancel;
            }
        }

        /// <summary>
        /// Automatically search through compatible profiles for the one the selected device is using.
        /// </summary>
        public bool SelectProfileAutomatically()
        {
            //Check if auto-select option is selected
            if(SelectedDownloadProfile.Name == DownloadProfile_Auto.Name)
            {
                //Get list of profiles which we can compare against
                List<FileNetworkConfigurationProfile> ProfilesToSearch = new List<FileNetworkConfigurationProfile>();
                // Only the device-specific profiles are probed; Manual is left out because its
                // paths come from the user.
                ProfilesToSearch.Add(DownloadProfile_SM);
                ProfilesToSearch.Add(DownloadProfile_Yaskawa);

                //Start from the current selection; replaced by the profile whose file is found on the device
                FileNetworkConfigurationProfile SelectedProfile = SelectedDownloadProfile;
                
                //Search each profile until one matches the file discovered on the device
                Parallel.ForEach(ProfilesToSearch, (ProfileToSearch, state) =>
                {
                    //Create a URL using the selected IP address
                    string URL = "http://" + SelectedIPAddress + "/" + ProfileToSearch.GetNetworkResourcePath(NetworkResourceType.ProjectFile);

                    //Set selected profile if the file exists at the remote URL
                    if (RemoteFileExists(URL))
                    {
                        SelectedProfile = ProfileToSearch;
                        // Break asks the loop to start no iterations after this one's index;
                        // iterations already running still finish.
                        state.Break();
                    }
                });

                //Verify that the "Selected Profile" variable changed to something valid, then assign it.
                if(ProfilesToSearch.Contains(SelectedProfile))
                {
                    // Reaching this point means a probe replaced the starting Auto profile, which
                    // is not in ProfilesToSearch and so fails the Contains check.
                    SelectedDownloadProfile = SelectedProfile;

                    //Automatically select the matching profile used in the Upload setting too.
                    FileNetworkConfigurationProfile FoundProfile = UploadConfigurationProfiles.Find(CP => CP.Name == SelectedDownloadProfile.Name);
                    // Matches by name, so finding a device profile for download also selects the
                    // upload profile of the same name; if no upload profile has that name, the
                    // upload selection is left as it was.
                    if(FoundProfile != null)
                    {
                        SelectedUploadProfile = FoundProfile;
                    }

                    return true; //Successfully found matching profile from the available list
                }
                else
                {
                    return false; //None of the available profiles match the project file found on the device
                }
            }
            else
            {
                return false; //Auto-select not selected for download profile
            }
        }

        /// <summary>
        /// Checks whether a remote file exists at a given URL.
        /// </summary>
        /// <param name="URL">URL pointing to the address of target remote file.</param>
        /// <returns>Whether remote file exists at the given URL.</returns>
        private bool RemoteFileExists(string URL)
        {
            // Every failure ends in the catch and yields false. That includes a bad URL, an
            // unreachable host, a timeout, or a non-success status, for which GetResponse throws a
            // WebException.
            try
            {
                //Create a request for the URL. 		
                HttpWebRequest request = WebRequest.Create(URL) as HttpWebRequest;

                //Request the file with GET.
                //If this is successful then we know that the file exists otherwise an exception is going to be thrown (404).
                request.Method = "GET";

                // Get response  
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                //Return true if the HTTP status code equals OK otherwise return false 
                bool Result = response.StatusCode == HttpStatusCode.OK;

                //Close response
                response.Close();

                // True only for status 200; another success code such as 204 reports the file as
                // missing.
                return Result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Verifies that the selected profile is complete for the given resource.
        /// </summary>
        /// <param name="ProfileToVerify">FileNetworkConfigurationProfile instance to verify.</param>
        /// <param name="ResourceType">Destination/source resource type.</param>
        /// <returns>Validity of configuration for selected profile.</returns>
        public bool IsNetworkConfigurationComplete(FileNetworkConfigurationProfile ProfileToVerify, NetworkResourceType ResourceType)
        {
            //Things to check before continuing
            if (SelectedIPAddress == "") return false;
            // Checked after the IP so that a null profile returns false before any member is read.
            if (ProfileToVerify == null) return false;
            // Only the path for the requested resource must be non-empty; the other paths may be
            // empty. An enum value outside these cases skips the path check entirely.
            switch(ResourceType)
            {
                case (NetworkResourceType.ProjectFile):
                    if (ProfileToVerify.GetNetworkResourcePath(NetworkResourceType.ProjectFile) == "") return false;
                    break;
                case (NetworkResourceType.Manuals):
                    if (ProfileToVerify.GetNetworkResourcePath(NetworkResourceType.Manuals) == "") return false;
                    break;
                case (NetworkResourceType.Drawings):
                    if (ProfileToVerify.GetNetworkResourcePath(NetworkResourceType.Drawings) == "") return false;
                    break;
            }
            // Only emptiness is tested here; a protocol other than "HTTP" or "FTP" passes and is
            // rejected later by the transfer methods.
            if (ProfileToVerify.Protocol == "") return false;
            // The comparison is case-sensitive, so "ftp" would not require credentials here and
            // would then fail the protocol switch in the transfer methods.
            if(ProfileToVerify.Protocol == "FTP")
            {
                if (ProfileToVerify.Username == "") return false;
                if (ProfileToVerify.Password == "") return false;
            }
            // Checked last, so a profile that failed a transfer keeps failing here until
            // SelectFileNetworkProfile clears the flag.
            if (ProfileToVerify.ConfigurationError) return false;

            return true;
        }

        /// <summary>
        /// Clears profile selections from object.
        /// </summary>
        public void ClearNetworkProfileSelections()
        {
            // Only the selections are reset; SelectedIPAddress, Manual values stored on the
            // templates, and ConfigurationError flags are kept.
            SelectedDownloadProfile = null;
            SelectedUploadProfile = null;
        }

        /// <summary>
        /// Downloads a file from network and keeps it in memory.
        /// </summary>
        /// <param name="SourceResourceType">Requested file type.</param>
        /// <returns>File as stream.</returns>
        public MemoryStream DownloadStreamFromNetwork(NetworkResourceType SourceResourceType)
        {
            // Stays null on every failure path, so callers must check LastFileDownloadError or
            // null before reading.
            MemoryStream ReceivedData = null;
            if(IsNetworkConfigurationComplete(SelectedDownloadProfile, SourceResourceType))
            {
                //Create webclient instance
                WebClient WC = new WebClient();

                //Check protocol
                string URI = "";
                // Protocol names are matched case-sensitively against "HTTP" and "FTP".
                switch (SelectedDownloadProfile.Protocol)
                {
                    case ("HTTP"):
                        URI = "http://" + SelectedIPAddress + "/" + SelectedDownloadProfile.GetNetworkResourcePath(SourceResourceType);
                        break;
                    case ("FTP"):
                        URI = "ftp://" + SelectedIPAddress + "/" + SelectedDownloadProfile.GetNetworkResourcePath(SourceResourceType);
                        // Credentials are attached only for FTP; HTTP requests go out without
                        // them.
                        WC.Credentials = new NetworkCredential(SelectedDownloadProfile.Username, SelectedDownloadProfile.Password);
                        break;
                    default:
                        //Unknown protocol
                        LastFileDownloadError = "Invalid protocol.";
                        FileManager.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "NetworkFileManager.DownloadStreamFromNetwork", LastFileDownloadError);
                        // Returns null without setting ConfigurationError, so the profile still
                        // passes the completeness check on the next call.
                        return ReceivedData;
                }

                //Get data
                try
                {
                    // DownloadData reads the whole body into one array; the MemoryStream wraps it
                    // at position 0, so a ZipArchive can read it without rewinding.
                    ReceivedData = new MemoryStream(WC.DownloadData(URI));
                    // Cleared only on success, so "" after this call means the stream is valid.
                    LastFileDownloadError = "";
                }
                catch(Exception EX)
                {
                    // Flagging the profile makes every later completeness check fail until the
                    // user confirms it in the dialog again.
                    SelectedDownloadProfile.ConfigurationError = true;
                    LastFileDownloadError = EX.Message;
                    FileManager.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "NetworkFileManager.DownloadStreamFromNetwork", LastFileDownloadError);
                }
            }
            else
            {
                // Covers a null profile, an empty IP, an empty path for this resource, missing FTP
                // credentials and a flagged profile alike.
                LastFileDownloadError = "Incomplete network configuration.";
                FileManager.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "NetworkFileManager.DownloadStreamFromNetwork", LastFileDownloadError);
            }

            return ReceivedData;
        }

        /// <summary>
        /// Uploads a file to network.
        /// </summary>
        /// <param name="StreamToUpload">File content to upload to network.</param>
        /// <param name="DestinationResourceType">File type.</param>
        public void UploadStreamToNetwork(MemoryStream StreamToUpload, NetworkResourceType DestinationResourceType)
        {
            // Unlike the download path, every failure here throws instead of returning a status;
            // ZipFilesAndUploadToDevice catches and shows the message.
            if(IsNetworkConfigurationComplete(SelectedUploadProfile, DestinationResourceType))
            {
                //Create webclient instance
                WebClient WC = new WebClient();

                //Check protocol
                string URI = "";
                switch (SelectedUploadProfile.Protocol)
                {
                    case ("HTTP"):
                        URI = "http://" + SelectedIPAddress + "/" + SelectedUploadProfile.GetNetworkResourcePath(DestinationResourceType);
                        break;
                    case ("FTP"):
                        URI = "ftp://" + SelectedIPAddress + "/" + SelectedUploadProfile.GetNetworkResourcePath(DestinationResourceType);
                        WC.Credentials = new NetworkCredential(SelectedUploadProfile.Username, SelectedUploadProfile.Password);
                        break;
                    default:
                        //Unknown protocol
                        throw new Exception("Invalid protocol.");
                }

                //Upload file
                try
                {
                    // The protocol is switched on a second time because HTTP uploads go through
                    // HttpUploadStream and never use the WebClient.
                    switch (SelectedUploadProfile.Protocol)
                    {
                        case ("HTTP"):
                            // HttpUploadStream rewinds the stream itself, so the caller's stream
                            // position does not matter.
                            HttpUploadStream(URI, StreamToUpload);
                            break;
                        case ("FTP"):
                            // ToArray copies the whole buffer whatever the current Position is, so
                            // no rewind is needed for FTP.
                            WC.UploadData(URI, StreamToUpload.ToArray());
                            break;
                    }
                }
                catch (Exception EX)
                {
                    // Same flagging as a failed download: the profile fails the completeness check
                    // until it is confirmed again.
                    SelectedUploadProfile.ConfigurationError = true;

                    // Callers receive only the message text of the original error.
                    throw new Exception(EX.Message);
                }
            }
            else
            {
                throw new Exception("Incomplete network configuration.");
            }
        }

        /// <summary>
        /// Sends the stream as one multipart/form-data POST to the folder part of the URI, with the
        /// file name carried in the part header.
        /// </summary>
        public void HttpUploadStream(string URI, MemoryStream data)
        {
            //split the file name from the remainder of the string.
            string[] SplitArray = URI.Split(new char[] { '/' });
            string FileName = SplitArray.Last();

            //create the request URI using the remainder of the string.
            string RequestURI = URI.Remove(URI.Length - FileName.Length);

            // Create request and receive response
            string postURL = RequestURI;

            HttpWebResponse webResponse = null;

            // The boundary must not occur inside the body; the hex tick count changes from call to
            // call.
            string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            // Each part delimiter is CRLF, "--", boundary, CRLF; a leading CRLF before the first
            // delimiter is allowed by the multipart format.
            byte[] boundarybytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(postURL);
            webRequest.ContentType = "multipart/form-data; boundary=" + boundary;
            webRequest.Method = "POST";
            webRequest.KeepAlive = true;
            // Sends the current Windows user's credentials if the server challenges for them.
            webRequest.Credentials = System.Net.CredentialCache.DefaultCredentials;

            webRequest.Headers.Add("Cache-Control", "no-cache");
            // This limit applies to GetRequestStream and GetResponse, not to writing the body.
            webRequest.Timeout = 300000; // (300seconds)

            // Opening the request stream starts the connection; the body is written in order:
            // boundary, part headers, file bytes, closing boundary.
            Stream rs = webRequest.GetRequestStream();
            rs.Write(boundarybytes, 0, boundarybytes.Length);

            // The empty line after Content-Type ends the part headers; the file bytes follow
            // directly.
            string formitemTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";

            string formitem = string.Format(formitemTemplate, "file", FileName, "application/octet-stream");
            byte[] formitembytes = Encoding.UTF8.GetBytes(formitem);
            rs.Write(formitembytes, 0, formitembytes.Length);

            //write file contents to the post
            byte[] buffer = new byte[4096];
            int bytesRead = 0;
            // Needed because a freshly written zip stream sits at its end; without rewinding, the
            // loop would read nothing and send an empty file.
            data.Position = 0;

            while ((bytesRead = data.Read(buffer, 0, buffer.Length)) != 0)
            {
                rs.Write(buffer, 0, bytesRead);
            }

            // The closing delimiter adds "--" after the boundary to mark the end of the multipart
            // body.
            byte[] trailer = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
            rs.Write(trailer, 0, trailer.Length);
            // The body must be complete before GetResponse sends the request and waits for the
            // reply.
            rs.Close();
            
            try
            {
                // GetResponse throws for non-success statuses, so a rejected upload reaches the
                // catch and propagates.
                webResponse = (HttpWebResponse)webRequest.GetResponse();
                Stream stream2 = webResponse.GetResponseStream();
                StreamReader reader2 = new StreamReader(stream2);
                webResponse.Close();
            }
            catch (Exception ex)
            {
                // Logged here, then rethrown so UploadStreamToNetwork can flag the profile and
                // report the message.
                FileManager.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "NetworkFileManager.HttpUploadStream", ex.Message);

                if (webResponse != null)
                {
                    webResponse.Close();
                    webResponse = null;
                }

                throw ex;
            }
            finally
            {
                webRequest = null;
            }
        }

        /// <summary>
        /// Builds the archive before asking for a profile, so a missing or unreadable file stops
        /// the operation before any dialog appears.
        /// </summary>
        public OperationOutcome ZipFilesAndUploadToDevice(string[] SourceFilePaths, NetworkResourceType ResourceType)
        {
            //Returns
            OperationOutcome Result = OperationOutcome.Failure;

            //Zip files into memory stream
            MemoryStream ZippedFilesStream = new MemoryStream();
            // leaveOpen is true, so the MemoryStream survives disposal of the archive. Disposing
            // the archive writes the central directory, so the stream holds a valid zip only after
            // the using block ends.
            try
            {
                using (ZipArchive archive = new ZipArchive(ZippedFilesStream, ZipArchiveMode.Create, true))
                {
                    foreach (string SourceFilePath in SourceFilePaths)
                    {
                        // Entries are named by file name alone; two sources with the same name in
                        // different folders give duplicate entry names in one archive.
                        archive.CreateEntryFromFile(SourceFilePath, Path.GetFileName(SourceFilePath));
                    }
                }
            }
            catch (Exception EX)
            {
                FlexibleMessageBox.Show(FileManager.ProjectManager.WorkspaceManager.MainForm, "Failed to create zip file. " + EX.Message, "File Upload Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                FileManager.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "NetworkFileManager.ZipFilesAndUploadToDevice", "Failed to create zip file. " + EX.Message);

                // Returns Failure after telling the user; nothing is uploaded.
                return Result;
            }

            //Get upload profile
            OperationOutcome TempResult = SelectFileNetworkProfile(NetworkProfileType.Upload, ResourceType);

            SetParentFormText("Copying files to device...");

            switch (TempResult)
            {
                case OperationOutcome.Success:
                    //Upload files
                    try
                    {
                        // The stream is left at its end by the archive; both upload paths cope,
                        // since HTTP rewinds and FTP copies the whole buffer.
                        UploadStreamToNetwork(ZippedFilesStream, ResourceType);

                        Result = OperationOutcome.Success;
                        FlexibleMessageBox.Show(FileManager.ProjectManager.WorkspaceManager.MainForm, "File copied to device successfully.", "File Upload Successful", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        SetParentFormText("Files copied to device successfully.");
                    }
                    catch (Exception EX)
                    {
                        FlexibleMessageBox.Show(FileManager.ProjectManager.WorkspaceManager.MainForm, "Failed to copy files to device. " + EX.Message, "File Upload Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        SetParentFormText("Failed to copy files to device.");
                    }

                    break;
                // Failure here means the dialog was confirmed but the profile is incomplete for
                // this resource, or the profile type was invalid.
                case OperationOutcome.Failure:
                    FlexibleMessageBox.Show(FileManager.ProjectManager.WorkspaceManager.MainForm, "File upload failed due to incomplete network configuration.", "File Upload Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                case OperationOutcome.Cancel:
                    Result = OperationOutcome.Cancel;
                    break;
            }

            return Result;
        }

        public OperationOutcome DownloadFileFromDeviceAndUnzip(NetworkResourceType ResourceType, string DestinationPath)
        {
            //Returns
            OperationOutcome Result = OperationOutcome.Failure;

            //Get download profile
            OperationOutcome TempResult = SelectFileNetworkProfile(NetworkProfileType.Download, ResourceType);
            // Auto is resolved to the profile the device uses before anything is downloaded, as the
            // project loader does.
            if (TempResult == OperationOutcome.Success && SelectedDownloadProfile.Name == DownloadProfile_Auto.Name && !SelectProfileAutomatically())
                TempResult = OperationOutcome.Failure;

            // At this point Success means a non-Auto profile is selected, since an Auto that could
            // not be resolved was turned into Failure above.
            switch (TempResult)
            {
                case OperationOutcome.Success:
                    // DownloadStreamFromNetwork logs its own errors and returns null on failure;
                    // the outcome is read from LastFileDownloadError.
                    SetParentFormText("Copying files from device...");

                    //Download file
                    MemoryStream ReceivedDataStream = DownloadStreamFromNetwork(ResourceType);

                    // An empty error text means the stream holds the downloaded body.
                    if (LastFileDownloadError == "")
                    {
                        //Unzip files into target directory
                        try
                        {
                            // Read mode needs a seekable stream; the MemoryStream from the
                            // download qualifies.
                            using (ZipArchive archive = new ZipArchive(ReceivedDataStream, ZipArchiveMode.Read))
                            {
                                foreach (var entry in archive.Entries)
                                {
                                    // entry.Name is the last path segment, so folder structure in
                                    // the archive is flattened and entries sharing a name
                                    // overwrite one another, the last one winning.
                                    entry.ExtractToFile(DestinationPath + "\\" + entry.Name, true); //Overwrite file if already exists
                                }
                            }

                            // Success is set only after every entry has been extracted; a failure
                            // partway leaves earlier files written.
                            SetParentFormText("Files copied from device successfully.");
                            Result = OperationOutcome.Success;
                        }
                        catch (Exception EX)
                        {
                            FlexibleMessageBox.Show(FileManager.ProjectManager.WorkspaceManager.MainForm, "Failed to copy files from device. " + EX.Message, "File Download Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            FileManager.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "NetworkFileManager.DownloadFileFromDeviceAndUnzip", "Failed to unzip files to target directory. " + EX.Message);
                        }
                    }
                    else
                    {
                        // Shows the text stored by DownloadStreamFromNetwork, e.g. "Incomplete
                        // network configuration." or the exception message.
                        FlexibleMessageBox.Show(FileManager.ProjectManager.WorkspaceManager.MainForm, "Failed to copy files from device. " + LastFileDownloadError, "File Download Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        SetParentFormText("Failed to copy files from device.");
                    }

                    break;
                case OperationOutcome.Failure:
                    // Also reached when Auto was chosen and no device profile's project file could
                    // be found.
                    FlexibleMessageBox.Show(FileManager.ProjectManager.WorkspaceManager.MainForm, "File download failed due to incomplete network configuration.", "File Download Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                case OperationOutcome.Cancel:
                    Result = OperationOutcome.Cancel;
                    break;
            }

            return Result;
        }

        private void SetParentFormText(string Text)
        {
            // Routes all progress text to the main form's status display.
            FileManager.ProjectManager.WorkspaceManager.MainForm.SetStatusText(Text);
        }

    }

    /// <summary>
    /// One named transfer setup: a protocol, optional FTP credentials and one remote path per
    /// resource type, plus a flag set by failed transfers.
    /// </summary>
    public class FileNetworkConfigurationProfile
    {
        public string Name;
        public string Protocol;
        public string Username;
        public string Password;

        /// <summary>
        /// Each path is relative to the host root and is appended after a single "/" when URIs are
        /// built.
        /// </summary>
        private string ResourcePath_Project;
        private string ResourcePath_Manuals;
        private string ResourcePath_Drawings;

        /// <summary>
        /// Set by a failed transfer, cleared when the dialog confirms the profile, and checked last
        /// by IsNetworkConfigurationComplete.
        /// </summary>
        public bool ConfigurationError = false;

        public FileNetworkConfigurationProfile(string Name, string Protocol, string Username, string Password, string ResourcePath_Project, string ResourcePath_Manuals, string ResourcePath_Drawings)
        {
            //Assign values
            this.Name = Name;
            this.Protocol = Protocol;
            this.Username = Username;
            this.Password = Password;
            this.ResourcePath_Project = ResourcePath_Project;
            this.ResourcePath_Manuals = ResourcePath_Manuals;
            this.ResourcePath_Drawings = ResourcePath_Drawings;
        }

        /// <summary>
        /// Used for Manual profiles to store the dialog's path for one resource; an unknown type
        /// only writes a debug line and changes nothing.
        /// </summary>
        public void SetNetworkResourcePath(NetworkResourceType ResourceType, string ResourcePath)
        {
            switch (ResourceType)
            {
                case NetworkResourceType.ProjectFile:
                    this.ResourcePath_Project = ResourcePath;
                    break;
                case NetworkResourceType.Manuals:
                    this.ResourcePath_Manuals = ResourcePath;
                    break;
                case NetworkResourceType.Drawings:
                    this.ResourcePath_Drawings = ResourcePath;
                    break;
                default:
                    System.Diagnostics.Debug.WriteLine("SetNetworkResourcePath: Resource type is unknown");
                    break;
            }
        }

        /// <summary>
        /// An unknown type returns "", the same value as an unset path.
        /// </summary>
        public string GetNetworkResourcePath(NetworkResourceType ResourceType)
        {
            switch (ResourceType)
            {
                case (NetworkResourceType.ProjectFile):
                    return ResourcePath_Project;
                case (NetworkResourceType.Manuals):
                    return ResourcePath_Manuals;
                case (NetworkResourceType.Drawings):
                    return ResourcePath_Drawings;
                default:
                    System.Diagnostics.Debug.WriteLine("GetNetworkResourcePath: Resource type is unknown");
                    return "";
            }
        }
    }
}
