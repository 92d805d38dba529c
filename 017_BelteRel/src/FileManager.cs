/*
 * Loads and saves projects as zip archives that hold one main XML document plus image entries
 * whose names contain "media/". It rebuilds the workspace tree (devices, page containers, pages,
 * Quick View and Data Trace) from that XML, and serializes the tree back into XML. Opening runs on
 * a BackgroundWorker. OpenProject gathers a path or network profile on the calling thread and
 * stores the request in the ProjectLoader_ fields; the worker performs the load, and the
 * completion handler reports the outcome. Importing merges another project into the open one,
 * renaming imported devices, containers and collections and remapping device names in links.
 * Saving regenerates the XML, packs it with the images into an in-memory archive, and writes it to
 * a local file or uploads it. RefProjectXML holds the last loaded or saved XML and drives both
 * ProjectIsOpened and UnsavedChanges.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.IO.Compression;

using Cyotek.Windows.Forms;

using klibXMLAgent;

namespace BelteRel
{
    /// <summary>
    /// An object that loads and saves projects.
    /// </summary>
    public class FileManager
    {
        #region PROPERTIES
        public ProjectManager ProjectManager;
        /// <summary>
        /// Created in the constructor; it receives the images decoded from project archives during
        /// a load, and its images are written back into the archive on every save.
        /// </summary>
        public ImageManager ImageManager;
        /// <summary>
        /// Created in the constructor with a reference back to this FileManager. It supplies
        /// network profile selection, the selected IP address, and the stream download and upload
        /// used for network projects.
        /// </summary>
        public NetworkFileManager NetworkFileManager;

        /// <summary>
        /// A BackgroundWorker for loading the project.
        /// </summary>
        private System.ComponentModel.BackgroundWorker ProjectLoaderWorker = new System.ComponentModel.BackgroundWorker();

        /// <summary>
        /// The command the worker executes. FromPath has already been mapped to File here, so the
        /// worker and completion handler only ever see New, File, Network or Import.
        /// </summary>
        private OpenProjectCommand ProjectLoader_Command;
        /// <summary>
        /// Path read by the worker for File and Import loads. It is set by OpenProjectFromPath or
        /// by the dialog branch of OpenProject before the worker starts, and it is not used for
        /// network loads.
        /// </summary>
        private string ProjectLoader_Path;
        /// <summary>
        /// Written by DoWork and read by the completion handler. RunWorkerCompleted fires only
        /// after DoWork returns, so the value is final when it is read.
        /// </summary>
        private bool ProjectLoader_Success;
        /// <summary>
        /// Accumulates failure text and the import report during one load. On failure, an empty
        /// value means no message box is shown, for example when a local file is missing and only a
        /// debug entry was logged.
        /// </summary>
        private string ProjectLoader_Message;

        /// <summary>
        /// The most current format for KSP.
        /// </summary>
        public readonly KSPVersion CurrentKSPVersion = KSPVersion.V2_4;

        /// <summary>
        /// The KSP version of the currently opened project
        /// </summary>
        public KSPVersion OpenedKSPVersion = KSPVersion.Unsupported;

        /// <summary>
        /// A time-stamp of the last time the project was saved.
        /// </summary>
        public string LastSaveTimestamp = "";

        /// <summary>
        /// A time-stamp of the last time the project was backed up
        /// </summary>
        public string LastBackupTimestamp = "";

        /// <summary>
        /// The Project XElement of the opened project, which is used to determine if there are unsaved changes.
        /// </summary>
        private XElement RefProjectXML = null;

        /// <summary>
        /// Returns true if the current project has unsaved changes
        /// </summary>
        public bool UnsavedChanges
        {
            // Regenerates the entire project XML on every read and compares it structurally with
            // the snapshot. DeepEquals also compares element order and attribute values, so a
            // changed order or value reports unsaved changes.
            get
            {
                // With no snapshot there is nothing to compare against, so the else branch yields
                // false.
                if(ProjectIsOpened)
                {
                    XElement CurrentProjectXML = GenerateProjectXML();

                    return XNode.DeepEquals(CurrentProjectXML, RefProjectXML) == false;
                }
                else
                    return ProjectIsOpened;
            }
        }

        /// <summary>
        /// Returns true if a project is currently opened.
        /// </summary>
        public bool ProjectIsOpened
        {
            get
            {
                // A project counts as open exactly while a snapshot is held. The snapshot is set
                // by a successful load and by a successful save, and it is cleared by
                // ClearProjectData.
                return RefProjectXML != null;
            }
        }

        /// <summary>
        /// Where the current project was loaded from or saved to.
        /// </summary>
        public ProjectLocationType CurrentProjectLocation = ProjectLocationType.NotSet;

        /// <summary>
        /// Where on the local machine the current XML project file is located.
        /// </summary>
        public string CurrentProjectPath = "";

        /// <summary>
        /// Where the new project will be saved to.
        /// </summary>
        private string NewProjectPath = "";

        /// <summary>
        /// Where the new project will be located.
        /// </summary>
        private ProjectLocationType NewProjectLocation = ProjectLocationType.NotSet;
        #endregion PROPERTIES

        /// <summary>
        /// Sets properties and handlers.
        /// </summary>
        /// <param name="ProjectManager"></param>
        public FileManager(ProjectManager ProjectManager)
        {
            this.ProjectManager = ProjectManager;
            // Both helpers are built here, so they exist before any load or save;
            // NetworkFileManager receives this instance so it can reach back into the file
            // manager.
            ImageManager = new ImageManager(ProjectManager);
            NetworkFileManager = new NetworkFileManager(this);

            // The handlers are attached once, and every later RunWorkerAsync call reuses the same
            // pair, so the ProjectLoader_ fields are the only channel between a request and its
            // result.
            ProjectLoaderWorker.DoWork += ProjectLoaderWorker_DoWork;
            ProjectLoaderWorker.RunWorkerCompleted += ProjectLoaderWorker_RunWorkerCompleted;
        }

        #region PROJECT LOADER

        /// <summary>
        /// Loads a project from a set path.
        /// </summary>
        /// <param name="FilePath"></param>
        public void OpenProjectFromPath(string FilePath)
        {
            // The path must be stored before OpenProject runs, because the FromPath command skips
            // every dialog and the worker reads ProjectLoader_Path directly.
            ProjectLoader_Path = FilePath;
            OpenProject(OpenProjectCommand.FromPath);
        }

        /// <summary>
        /// Loads project data from a specified project file.
        /// </summary>
        public void OpenProject(OpenProjectCommand OpenCommand)
        {
            // Only File, Network and Import need a selection step; New and FromPath fall through
            // unchanged. Every cancel or failure returns before the menus are disabled, so nothing
            // needs to be undone on those paths.
            switch(OpenCommand)
            {
                case OpenProjectCommand.File:

                    // An empty string from the open dialog is treated as cancellation, and the
                    // method returns without touching any loader state.
                    string SelectedFilePath = ProjectManager.WorkspaceManager.MainForm.ShowOpenFileDialog();

                    if (SelectedFilePath != "")
                        ProjectLoader_Path = SelectedFilePath;
                    else
                        return;

                    break;

                case OpenProjectCommand.Network:

                    // Only picks a download profile here; the download itself happens later on the
                    // worker through NetworkFileManager. Failure means the network configuration
                    // was incomplete, while Cancel returns silently.
                    OperationOutcome NetworkDownloadResult = NetworkFileManager.SelectFileNetworkProfile(NetworkProfileType.Download, NetworkResourceType.ProjectFile);

                    switch(NetworkDownloadResult)
                    {
                        case OperationOutcome.Success:

                            break;

                        case OperationOutcome.Failure:

                            FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm
                                                  , "File download failed due to incomplete network configuration."
                                                  , "Download Failed"
                                                  , MessageBoxButtons.OK
                                                  , MessageBoxIcon.Error);

                            return;

                        case OperationOutcome.Cancel:

                            return;
                    }

                    break;

                case OpenProjectCommand.Import:

                    // Import uses the same dialog and the same empty-string cancellation rule as
                    // File, but the worker later merges the project instead of replacing it.
                    string SelectedFilePath_Import = ProjectManager.WorkspaceManager.MainForm.ShowOpenFileDialog();

                    if (SelectedFilePath_Import != "")
                        ProjectLoader_Path = SelectedFilePath_Import;
                    else
                        return;

                    break;
            }

            // FromPath is recorded as File, so the worker and completion handler treat it exactly
            // like a dialog-chosen file, including storing it as the local project path
            // afterwards.
            ProjectLoader_Command = OpenCommand == OpenProjectCommand.FromPath ? OpenProjectCommand.File : OpenCommand;
            // Menus stay disabled while the worker runs. The completion handler re-enables them
            // and the start-page buttons only when loading fails.
            ProjectManager.WorkspaceManager.MainForm.DisableDropDownMenus();

            // The start page, when present, receives the unmapped command, so it can still tell
            // FromPath apart from File.
            if (ProjectManager.WorkspaceManager.StartPageForm != null)
                ProjectManager.WorkspaceManager.StartPageForm.DisableButtons(OpenCommand);

            // RunWorkerAsync throws when the worker is already busy, so the check keeps a second
            // request from starting while a load is still running.
            if (ProjectLoaderWorker.IsBusy == false)
            {
                ProjectLoaderWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Handles the opening of projects in a thread separate from the UI.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProjectLoaderWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {            
            // The message is cleared at the start of each run, so text from an earlier failed load
            // is not carried into this result.
            ProjectLoader_Message = "";
            ProjectLoader_Success = ProjectLoader_OpenProject(ProjectLoader_Command);
        }

        /// <summary>
        /// Runs completed handler for the ProjectLoaderWorker.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProjectLoaderWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Runs after DoWork has finished, so ProjectLoader_Success and ProjectLoader_Message
            // are complete when they are read here.
            if(ProjectLoader_Success)
            {
                switch(ProjectLoader_Command)
                {
                    // New, opened and downloaded projects replace the workspace, so the full
                    // open-time UI initialization is used for all three.
                    case OpenProjectCommand.New     :
                    case OpenProjectCommand.File    :
                    case OpenProjectCommand.Network :

                        ProjectManager.WorkspaceManager.InitializeUIForProjectOpen();

                        break;

                    // An import only adds to the open project, so the UI is updated rather than
                    // initialized, and the report built by ImportProjectFromXML is shown as
                    // information.
                    case OpenProjectCommand.Import:

                        ProjectManager.WorkspaceManager.UpdateUIForProjectImport();

                        FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm
                                              , ProjectLoader_Message
                                              , "Import Result"
                                              , MessageBoxButtons.OK
                                              , MessageBoxIcon.Information);

                        break;
                }
            }
            else
            {
                // An empty message means the failure was only logged to the debug list, as with a
                // missing local file, so no box appears and only the controls are re-enabled.
                if (ProjectLoader_Message != "")
                {

                    FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm
                                          , ProjectLoader_Message
                                          , "Project Failed to Load"
                                          , MessageBoxButtons.OK
                                          , MessageBoxIcon.Error);
                }

                ProjectManager.WorkspaceManager.MainForm.EnableDropDownMenus();

                if (ProjectManager.WorkspaceManager.StartPageForm != null)
                    ProjectManager.WorkspaceManager.StartPageForm.EnableButtons();
            }
        }

        /// <summary>
        /// Opens/imports a project, overwriting current data.
        /// </summary>
        /// <param name="Command"></param>
        private bool ProjectLoader_OpenProject(OpenProjectCommand Command)
        {
            // New builds an in-memory root element carrying the current version and sends it
            // through the same path as a loaded file. That path sets the snapshot and adds the
            // default Quick View and Data Trace nodes.
            if (Command == OpenProjectCommand.New)
            {
                // Set ahead of parsing, although OpenProjectFromXML derives the same value again
                // from the ProjectVersion attribute it was just given.
                OpenedKSPVersion = CurrentKSPVersion;

                XElement NewProjectXML = new XElement("BelteRel");
                NewProjectXML.SetAttribute("ProjectVersion", Utilities.StringFromKSPVersion(CurrentKSPVersion));

                XDocument NewProjectDocument = new XDocument(NewProjectXML);
                                
                try
                {
                    OpenProjectFromXML(NewProjectDocument.Root);
                }
                catch(Exception Ex)
                {
                    ProjectManager.WorkspaceManager.AddDebugEntry("Error", "FileManager.ProjectLoader_Open Project OpenProjectCommand.New", "Failed to open newly created XML.");
                    ProjectLoader_Message += Ex.Message;

                    return false;
                }

                // A new project has no location yet, so the first save asks for a local path
                // unless a network target is pending.
                CurrentProjectPath = "";
                CurrentProjectLocation = ProjectLocationType.NotSet;

                return true;
            }
            else
            {
                // Stays null when the file is missing, when automatic profile selection fails, or
                // when the download yields nothing. A null stream makes the method return false.
                MemoryStream ProjectStream = null;

                switch(Command)
                {
                    //Open from either a file or the results of importProject UI command.
                    case OpenProjectCommand.File :
                    case OpenProjectCommand.Import :
                        try
                        {
                            // LoadStreamFromFile returns null for a missing file rather than
                            // throwing, so exceptions here come from opening or reading an
                            // existing file.
                            ProjectStream = LoadStreamFromFile(ProjectLoader_Path);
                        }
                        catch (Exception Ex)
                        {
                            ProjectLoader_Message += "Failed to open file.\n" + Ex.Message;
                        }

                        break;

                    //Open from network device.
                    case OpenProjectCommand.Network :

                        // A profile named Auto is first resolved to a concrete profile. If that
                        // fails, the break skips the download and the stream stays null.
                        if (NetworkFileManager.SelectedDownloadProfile.Name == "Auto")
                        {
                            if (NetworkFileManager.SelectProfileAutomatically() == false)
                            {
                                ProjectLoader_Message += " Failed to automatically find resource.";

                                break;
                            }
                        }                       

                        ProjectStream = NetworkFileManager.DownloadStreamFromNetwork(NetworkResourceType.ProjectFile);

                        // Download problems arrive through LastFileDownloadError rather than as an
                        // exception, so the text is appended here for the completion handler to
                        // show.
                        if (NetworkFileManager.LastFileDownloadError != "")
                        {                            
                            ProjectLoader_Message += " Failed to download file. " + NetworkFileManager.LastFileDownloadError;
                        }

                        break;
                }

                if (ProjectStream != null)
                {
                    ZipArchive ProjectZip;

                    try
                    {
                        // The archive is opened read-only over the in-memory copy. Anything that
                        // is not a valid zip throws here and ends the load with the invalid-file
                        // message.
                        ProjectZip = new ZipArchive(ProjectStream, ZipArchiveMode.Read);
                    }
                    catch (Exception SMEx)
                    {
                        // The prefix is added only once. With an empty message the result is
                        // "Invalid file. " followed by the exception text; a message that already
                        // starts with the prefix gets only the text appended.
                        ProjectLoader_Message += ProjectLoader_Message.StartsWith("Invalid file. ") ? "" : "Invalid file. ";
                        ProjectLoader_Message += SMEx.Message;

                        return false;
                    }

                    switch (Command)
                    {
                        // Open and download replace the project, so existing images are cleared
                        // first. Images are loaded before the XML because pages receive
                        // ImageManager while their attributes are loaded.
                        case OpenProjectCommand.File :
                        case OpenProjectCommand.Network:

                            ImageManager.ClearImages();

                            try
                            {
                                LoadImagesFromProjectArchive(ProjectZip, false);
                            }
                            catch(Exception SMEx)
                            {
                                ProjectLoader_Message += ProjectLoader_Message.StartsWith("Invalid file. ") ? "" : "Invalid file. ";
                                ProjectLoader_Message += SMEx.Message;

                                return false;
                            }

                            try
                            {
                                // LoadXMLFromProjectArchive logs and swallows its own errors and
                                // returns null. OpenProjectFromXML then throws "Project XML is
                                // null.", so a missing main entry still ends here with the
                                // invalid-file message.
                                OpenProjectFromXML(LoadXMLFromProjectArchive(ProjectZip));
                            }
                            catch (Exception SMEx)
                            {
                                ProjectLoader_Message += ProjectLoader_Message.StartsWith("Invalid file. ") ? "" : "Invalid file. ";
                                ProjectLoader_Message += SMEx.Message;

                                return false;
                            }

                            break;

                        // Import keeps the current images and skips any archive image whose name
                        // already exists, so an existing image of the same name takes precedence
                        // over the imported one.
                        case OpenProjectCommand.Import :

                            try
                            {
                                LoadImagesFromProjectArchive(ProjectZip, true);
                            }
                            catch (Exception SMEx)
                            {
                                ProjectLoader_Message += ProjectLoader_Message.StartsWith("Invalid file. ") ? "" : "Invalid file. ";
                                ProjectLoader_Message += SMEx.Message;

                                return false;
                            }

                            try
                            {
                                // The import report is appended to the loader message and shown by
                                // the completion handler under "Import Result".
                                string ImportProjectMessage = ImportProjectFromXML(LoadXMLFromProjectArchive(ProjectZip));
                                ProjectLoader_Message += ImportProjectMessage;
                            }
                            catch (Exception SMEx)
                            {
                                ProjectLoader_Message += ProjectLoader_Message.StartsWith("Invalid file. ") ? "" : "Invalid file. ";
                                ProjectLoader_Message += SMEx.Message;

                                return false;
                            }

                            break;
                    }

                    //Ancillary data assignment after load
                    switch (Command)
                    {
                        // Only File and Network change where the project lives; an Import leaves
                        // the current path and location exactly as they were.
                        case OpenProjectCommand.File    :

                            CurrentProjectPath = ProjectLoader_Path;
                            CurrentProjectLocation = ProjectLocationType.Local;

                            break;

                        case OpenProjectCommand.Network :

                            // For network projects the path field holds the selected IP address
                            // instead of a file path.
                            CurrentProjectPath = NetworkFileManager.SelectedIPAddress;
                            CurrentProjectLocation = ProjectLocationType.Network;

                            break;
                    }

                    return true;
                }

                // Reached only when no stream was obtained; any explanation has already been
                // appended to the message by the branch above.
                return false;
            }            
        }

        /// <summary>
        /// Loads a memory stream from a local file.
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        public MemoryStream LoadStreamFromFile(string FilePath)
        {
            // Returns null for a missing path after logging a debug entry, so callers must check
            // for null instead of catching an exception.
            MemoryStream MS = null;

            if (File.Exists(FilePath))
            {
                MS = new MemoryStream();

                // The whole file is copied into memory and the file stream is closed, so the file
                // handle is released before the archive is parsed.
                using (FileStream FS = File.Open(FilePath, FileMode.Open, FileAccess.Read))
                {
                    FS.CopyTo(MS);

                    FS.Close();
                }               
            }
            else
            {
                ProjectManager.WorkspaceManager.AddDebugEntry("Error", "FileManager.LoadStreamFromFile", "File at " + FilePath + " does not exist.");
            }

            return MS;
        }

        /// <summary>
        /// Saves a memory stream as a local file.
        /// </summary>
        /// <param name="DestinationFilePath"></param>
        /// <param name="InputStream"></param>
        public void SaveStreamToFile(string DestinationFilePath, MemoryStream InputStream)
        {
            // FileMode.Create truncates any existing file. MemoryStream.WriteTo writes the
            // stream's entire buffer regardless of Position, so the archive stream needs no rewind
            // first.
            using (FileStream FS = new FileStream(DestinationFilePath, FileMode.Create, FileAccess.Write))
            {
                InputStream.WriteTo(FS);

                FS.Close();
            }
        }

        /// <summary>
        /// Loads images from a Zip Archive stream.
        /// </summary>
        /// <param name="ProjectZip"></param>
        /// <param name="SkipDuplicateNames"></param>
        private void LoadImagesFromProjectArchive(ZipArchive ProjectZip, bool SkipDuplicateNames)
        {
            // Every entry whose full name contains "media/" anywhere is decoded as an image. An
            // entry there that is not an image makes Image.FromStream throw, and the caller then
            // fails the whole load.
            foreach(ZipArchiveEntry ZipEntry in ProjectZip.Entries)
            {
                if(ZipEntry.FullName.Contains("media/"))
                {
                    MemoryStream ImageStream = new MemoryStream();

                    // Each entry is copied into its own MemoryStream and rewound. Image.FromStream
                    // reads from the current position, and a GDI+ image keeps using its stream,
                    // which is why the stream is not disposed.
                    ZipEntry.Open().CopyTo(ImageStream);

                    ImageStream.Position = 0;

                    if (SkipDuplicateNames)
                    {
                        // The duplicate check uses the entry's file name (Name, without folders),
                        // which is the same key later passed to AddImage.
                        if(ImageManager.GetImageNames().Contains(ZipEntry.Name))
                        {
                            continue;
                        }
                    }

                    ImageManager.AddImage(ZipEntry.Name, System.Drawing.Image.FromStream(ImageStream));
                }
            }
        }

        /// <summary>
        /// Loads the main project XML into the application.
        /// </summary>
        /// <param name="ProjectZip"></param>
        private XElement LoadXMLFromProjectArchive(ZipArchive ProjectZip)
        {
            // Errors are logged and swallowed here, so a missing entry or malformed XML reaches
            // callers only as a null return.
            XElement ProjectXML = null;

            try
            {
                // The main document always has this fixed entry name, the same one SaveProjectFile
                // creates.
                ZipArchiveEntry ProjectXMLEntry = ProjectZip.GetEntry("Knight_Servo_Project_Main.xml");

                if (ProjectXMLEntry != null)
                {
                    MemoryStream PXMLStream = new MemoryStream();

                    ProjectXMLEntry.Open().CopyTo(PXMLStream);

                    // Rewound after copying because XElement.Load reads from the current position.
                    PXMLStream.Position = 0;

                    ProjectXML = XElement.Load(PXMLStream);
                }
                else
                {
                    // Thrown only to reach the shared logging catch below; it never leaves this
                    // method.
                    throw new Exception("Project XML not found in zip file.");
                }
            }
            catch (Exception Ex)
            {
                ProjectManager.WorkspaceManager.AddDebugEntry("Error", "FileManager.LoadXMLFromProjectArchive", Ex.Message);
            }

            return ProjectXML;
        }

        /// <summary>
        /// Loads project data from an XML file into the application.
        /// </summary>
        /// <param name="ProjectXML"></param>
        private void OpenProjectFromXML(XElement ProjectXML)
        {
            if(ProjectXML != null)
            {
                // The root must be named BelteRel; any other root is rejected before any project
                // state changes.
                if (ProjectXML.Name.ToString() != "BelteRel")
                    throw new Exception("Project XML is invalid.");

                string ProjectVersionString = ProjectXML.GetAttribute("ProjectVersion");

                // An unrecognized version string maps to Unsupported and aborts the load.
                // Everything before this point is read-only, so an aborted load leaves no partial
                // state from this method.
                OpenedKSPVersion = Utilities.KSPVersionFromString(ProjectVersionString);

                if (OpenedKSPVersion == KSPVersion.Unsupported)
                    throw new Exception("Detected KSP version is " + ProjectVersionString + ". The KSP is not compatible with this version of BelteRel.");

                // The snapshot is the XML exactly as loaded, and all objects below are built from
                // it. UnsavedChanges later compares freshly generated XML against this element.
                RefProjectXML = ProjectXML;
                LastSaveTimestamp = ProjectXML.GetAttribute("LastSaveTimestamp");
                LastBackupTimestamp = ProjectXML.GetAttribute("LastBackupTimestamp");                

                ProjectManager.WorkspaceManager.WelcomeMessage = ProjectXML.GetAttribute("WelcomeMessage");
                // The start page is restored from its stored link text. GenerateProjectXML writes
                // this attribute back only when the link resolves to an existing page.
                ProjectManager.WorkspaceManager.StartPageLink = new PageLink(ProjectManager, ProjectXML.GetAttribute("StartPage"));

                // Versions from 2.3 on use the stored interval when it parses as an integer. If it
                // does not parse, the workspace keeps whatever interval it already had.
                switch (OpenedKSPVersion)
                {
                    case KSPVersion.V1_0 :
                    case KSPVersion.V2_0 :
                    case KSPVersion.V2_1 :
                    case KSPVersion.V2_2 :

                        ProjectManager.WorkspaceManager.TimerCounterInverval_ms = 250; //Not applicable to KSP versions before 2.3

                        break;

                    case KSPVersion.V2_3 :
                    case KSPVersion.V2_4 :

                        int Interval;

                        if (Int32.TryParse(ProjectXML.GetAttribute("CounterInterval"), out Interval))
                            ProjectManager.WorkspaceManager.TimerCounterInverval_ms = Interval;

                        break;
                }

                // Top-level children are dispatched by element name, and names that map to no
                // handled node type are ignored. Devices and page containers create their model
                // objects and return a ready-made tree node.
                foreach (XElement NodeXML in ProjectXML.Elements())
                {
                    WorkspaceNodeType NodeType = Utilities.WorkspaceNodeTypeFromString(NodeXML.Name.ToString());

                    switch (NodeType)
                    {
                        case WorkspaceNodeType.Device :

                            // Devices loaded by an open get no source suffix, so each keeps its
                            // stored name unless that name already exists.
                            ProjectManager.WorkspaceManager.WorkspaceNodes.Add(CreateDeviceWorkspaceNodeFromXML(NodeXML, OpenedKSPVersion, null));

                            break;

                        case WorkspaceNodeType.StandardPageContainer :
                        case WorkspaceNodeType.HMIPageContainer:

                            ProjectManager.WorkspaceManager.WorkspaceNodes.Add(CreateCustomPageContainerWorkspaceNodeFromXML(NodeXML, OpenedKSPVersion, null, null));

                            break;

                        case WorkspaceNodeType.QuickView :

                            // Every child of the Quick View element becomes a QuickViewElement,
                            // and the node's access level is converted according to the project
                            // version.
                            foreach(XElement QuickViewElementXML in NodeXML.Elements())
                            {
                                QuickViewElement NewQVE = new QuickViewElement(ProjectManager.QuickViewElements, ProjectManager.DeviceManager);
                                NewQVE.LoadAttributesFromXML(QuickViewElementXML, OpenedKSPVersion);

                                ProjectManager.QuickViewElements.Add(NewQVE);
                            }

                            AccessLevel QuickViewAccessLevel = Utilities.AccessLevelConversionFromKSPVersion(Utilities.AccessLevelFromString(NodeXML.GetAttribute("AccessLevel")), OpenedKSPVersion);

                            ProjectManager.WorkspaceManager.WorkspaceNodes.Add(new WorkspaceNode(ProjectManager.WorkspaceManager, WorkspaceNodeType.QuickView, "Quick View", QuickViewAccessLevel));

                            break;

                        case WorkspaceNodeType.DataTrace :

                            // Each collection's children are its trace elements. On open,
                            // collections keep their stored names, and every parsed trace element
                            // is kept.
                            foreach(XElement DataTraceCollectionXML in NodeXML.Elements())
                            {
                                DataTraceCollection NewCollection = new DataTraceCollection(DataTraceCollectionXML.GetAttribute("Name"));
                                NewCollection.LoadAttributesFromXML(DataTraceCollectionXML, ProjectManager.DeviceManager);

                                foreach(XElement DataTraceElementXML in DataTraceCollectionXML.Elements())
                                {
                                    DataTraceElement NewTraceElement = new DataTraceElement(NewCollection, ProjectManager.DeviceManager);
                                    NewTraceElement.LoadAttributesFromXML(DataTraceElementXML, OpenedKSPVersion);

                                    NewCollection.TraceElements.Add(NewTraceElement);
                                }

                                ProjectManager.DataTraceCollections.Add(NewCollection);
                            }

                            AccessLevel DataTraceAccessLevel = Utilities.AccessLevelConversionFromKSPVersion(Utilities.AccessLevelFromString(NodeXML.GetAttribute("AccessLevel")), OpenedKSPVersion);

                            ProjectManager.WorkspaceManager.WorkspaceNodes.Add(new WorkspaceNode(ProjectManager.WorkspaceManager, WorkspaceNodeType.DataTrace, "Data Trace", DataTraceAccessLevel));

                            break;
                    }
                }

                // A project that lacks a Quick View or Data Trace section still gets both nodes
                // with Basic access, so the tree shows both sections and the next save writes
                // them.
                if (ProjectManager.WorkspaceManager.WorkspaceNodes.Find(WN => WN.Type == WorkspaceNodeType.QuickView) == null)
                    ProjectManager.WorkspaceManager.WorkspaceNodes.Add(new WorkspaceNode(ProjectManager.WorkspaceManager, WorkspaceNodeType.QuickView, "Quick View", AccessLevel.Basic));

                if (ProjectManager.WorkspaceManager.WorkspaceNodes.Find(WN => WN.Type == WorkspaceNodeType.DataTrace) == null)
                    ProjectManager.WorkspaceManager.WorkspaceNodes.Add(new WorkspaceNode(ProjectManager.WorkspaceManager, WorkspaceNodeType.DataTrace, "Data Trace", AccessLevel.Basic));
            }
            else
            {
                throw new Exception("Project XML is null.");
            }
        }

        /// <summary>
        /// Imports project data from an XML file into the application.
        /// </summary>
        /// <param name="ProjectXML"></param>
        private string ImportProjectFromXML(XElement ProjectXML)
        {
            // Builds a user-facing report while merging. The current project's welcome message,
            // start page and counter interval are never changed; the imported values are only
            // described.
            string ImportMessage = "";

            if (ProjectXML != null)
            {
                if (ProjectXML.Name.ToString() != "BelteRel")
                    throw new Exception("Project XML is invalid.");

                string ProjectVersionString = ProjectXML.GetAttribute("ProjectVersion");

                KSPVersion ImportedKSPVersion = Utilities.KSPVersionFromString(ProjectVersionString);

                // When the imported version differs from CurrentKSPVersion, the line also names
                // the upgrade target. The line is built before the Unsupported check, but a throw
                // discards the report and the exception text is shown instead.
                ImportMessage += "Imported KSP Version: " + ProjectVersionString + (ImportedKSPVersion != CurrentKSPVersion ? ". Upgraded to " + Utilities.StringFromKSPVersion(CurrentKSPVersion) + ".\n" : "\n");

                if (ImportedKSPVersion == KSPVersion.Unsupported)
                    throw new Exception("Detected KSP version is " + ProjectVersionString + ". The KSP is not compatible with this version of BelteRel.");

                ImportMessage += "Imported Welcome Message: \"" + ProjectXML.GetAttribute("WelcomeMessage") + "\". Project Welcome Message not modified.\n";
                ImportMessage += "Imported Start Page: " + new PageLink(ProjectManager, ProjectXML.GetAttribute("StartPage")).DisplayID + ". Project Start Page not modified.\n";

                // Stays 0 when a 2.3 or later file has no parseable interval. Older versions
                // report the fixed 250 ms, so against a current interval of 100 ms the report adds
                // the warning about counter expressions.
                int ImportedCounterInterval_ms = 0;

                switch (ImportedKSPVersion)
                {
                    case KSPVersion.V1_0:
                    case KSPVersion.V2_0:
                    case KSPVersion.V2_1:
                    case KSPVersion.V2_2:

                        ImportedCounterInterval_ms = 250; //Not applicable to KSP versions before 2.3

                        break;

                    case KSPVersion.V2_3:
                    case KSPVersion.V2_4:

                        int Interval;

                        if (Int32.TryParse(ProjectXML.GetAttribute("CounterInterval"), out Interval))
                            ImportedCounterInterval_ms = Interval;

                        break;
                }

                ImportMessage += string.Format("Imported Counter Interval: {0}", ImportedCounterInterval_ms) +
                                    (ImportedCounterInterval_ms != ProjectManager.WorkspaceManager.TimerCounterInverval_ms ? ". This is different from the configured Counter Interval. Expressions referencing the counter will need adjustment.\n"
                                    : ". Matches Counter Interval of current project.\n");

                // Maps each imported device's stored name to the name it received here. It is used
                // to retarget data links and navigation destinations that still name the source
                // project's devices.
                List<StringPair> NameSubstitutions = new List<StringPair>();

                // Devices are imported in a first pass, so every substitution exists before the
                // second pass handles top-level containers, Quick View and Data Trace.
                foreach (XElement NodeXML in ProjectXML.Elements())
                {
                    WorkspaceNodeType NodeType = Utilities.WorkspaceNodeTypeFromString(NodeXML.Name.ToString());

                    switch (NodeType)
                    {
                        case WorkspaceNodeType.Device:

                            ProjectManager.WorkspaceManager.WorkspaceNodes.Add(CreateDeviceWorkspaceNodeFromXML(NodeXML, ImportedKSPVersion, "Imported"));

                            // CreateDeviceWorkspaceNodeFromXML appends the new device to
                            // DeviceList, so Last() is the device it just created.
                            KnightDevice ImportedDevice = ProjectManager.DeviceManager.DeviceList.Last();

                            string ImportedName = NodeXML.GetAttribute("Name");
                            // Example: a stored name "Drive" becomes "Drive - Imported", or "Drive
                            // - Imported 1" if that name is taken, and the pair (Drive, Drive -
                            // Imported) is recorded.
                            string NewName = ImportedDevice.Name;

                            NameSubstitutions.Add(new StringPair(ImportedName, NewName));

                            // Page containers nested under this device were already created by the
                            // device call. Their data links are remapped with the substitutions
                            // collected so far, and navigation destinations that name this
                            // device's stored name are pointed at its new name.
                            foreach (CustomPageContainer CPC in ProjectManager.CustomPageContainers.FindAll(C => C.ParentDevice == ImportedDevice))
                            {
                                foreach (CustomPage CP in CPC.Pages)
                                {
                                    foreach (CustomPageElement CPE in CP.Elements)
                                    {
                                        foreach (DataElementLink DEL in CPE.AllDataLinks)
                                        {
                                            DataElementLink ImportedLink = DEL;
                                            StringPair Pair = NameSubstitutions.Find(N => N.String1 == ImportedLink.DeviceName);

                                            if (Pair != null)
                                                ImportedLink.DeviceName = Pair.String2;
                                        }

                                        if (CPE.Type == ControlType.NavigationButton)
                                        {
                                            foreach (CustomPageElementState CPES in CPE.States)
                                            {
                                                if (CPES.AttributeSet.DestinationPageLink.PageContainerDeviceName == ImportedName)
                                                    CPES.AttributeSet.DestinationPageLink.PageContainerDeviceName = NewName;
                                            }
                                        }
                                    }
                                }
                            }

                            ImportMessage += "Imported device \"" + NewName + "\"\n";

                            break;
                    }
                }

                // Second pass: all device substitutions are now known, so top-level containers,
                // Quick View elements and trace elements can be remapped against the complete
                // list.
                foreach (XElement NodeXML in ProjectXML.Elements())
                {
                    WorkspaceNodeType NodeType = Utilities.WorkspaceNodeTypeFromString(NodeXML.Name.ToString());

                    switch (NodeType)
                    {
                        case WorkspaceNodeType.StandardPageContainer:
                        case WorkspaceNodeType.HMIPageContainer:

                            // Top-level containers get the "Imported" suffix. The create method
                            // appends to CustomPageContainers, so Last() is the new container in
                            // the loops and the report below.
                            ProjectManager.WorkspaceManager.WorkspaceNodes.Add(CreateCustomPageContainerWorkspaceNodeFromXML(NodeXML, ImportedKSPVersion, null, "Imported"));
                          
                            foreach (CustomPage CP in ProjectManager.CustomPageContainers.Last().Pages)
                            {
                                foreach (CustomPageElement CPE in CP.Elements)
                                {
                                    foreach (DataElementLink DEL in CPE.AllDataLinks)
                                    {
                                        DataElementLink ImportedLink = DEL;
                                        StringPair Pair = NameSubstitutions.Find(N => N.String1 == ImportedLink.DeviceName);

                                        if (Pair != null)
                                            ImportedLink.DeviceName = Pair.String2;
                                    }

                                    if (CPE.Type == ControlType.NavigationButton)
                                    {
                                        // Unlike the device pass, any recorded substitution
                                        // applies here, so a navigation destination that names any
                                        // imported device is retargeted.
                                        foreach (CustomPageElementState CPES in CPE.States)
                                        {
                                            string ImportedName = CPES.AttributeSet.DestinationPageLink.PageContainerDeviceName;
                                            StringPair Pair = NameSubstitutions.Find(N => N.String1 == ImportedName);

                                            if(Pair != null)                                            
                                                CPES.AttributeSet.DestinationPageLink.PageContainerDeviceName = Pair.String2;                                            
                                        }
                                    }
                                }
                            }

                            if(NodeType == WorkspaceNodeType.StandardPageContainer)
                                ImportMessage += "Imported page container \"" + ProjectManager.CustomPageContainers.Last().Name + "\"\n";
                            else if(NodeType == WorkspaceNodeType.HMIPageContainer)
                                ImportMessage += "Imported HMI \"" + ProjectManager.CustomPageContainers.Last().Name + "\"\n";

                            break;

                        case WorkspaceNodeType.QuickView:

                            ImportMessage += "Imported Quick View Elements:\n";
                            foreach (XElement QuickViewElementXML in NodeXML.Elements())
                            {
                                QuickViewElement NewQVV = new QuickViewElement(ProjectManager.QuickViewElements, ProjectManager.DeviceManager);
                                NewQVV.LoadAttributesFromXML(QuickViewElementXML, ImportedKSPVersion);

                                // The device name is remapped before the DataElement check. Only
                                // elements whose DataElement is not null are added, while a report
                                // line is written for every parsed element.
                                StringPair Pair = NameSubstitutions.Find(N => N.String1 == NewQVV.DataLink.DeviceName);

                                if (Pair != null)
                                    NewQVV.DataLink.DeviceName = Pair.String2;

                                if(NewQVV.DataLink.DataElement != null)
                                    ProjectManager.QuickViewElements.Add(NewQVV);

                                ImportMessage += " -" + NewQVV.Description_Display + " - " + NewQVV.DataLink.LinkID + "\n";
                            }

                            break;

                        case WorkspaceNodeType.DataTrace:

                            ImportMessage += "Imported Data Trace Collections:\n";
                            foreach (XElement DataTraceCollectionXML in NodeXML.Elements())
                            {
                                string CollectionName = DataTraceCollectionXML.GetAttribute("Name");
                                // Example: if "Trace" exists, the candidates are "Trace", "Trace -
                                // Imported 1", "Trace - Imported 2", stopping at the first unused
                                // name. Unlike devices, an unused stored name is kept without a
                                // suffix.
                                int i = 0;

                                do
                                {
                                    CollectionName = DataTraceCollectionXML.GetAttribute("Name") + (i > 0 ? String.Format(" - Imported {0}", i) : "");
                                    i++;
                                }
                                while (ProjectManager.DataTraceCollections.Find(C => C.Name == CollectionName) != null);

                                DataTraceCollection NewCollection = new DataTraceCollection(CollectionName);
                                NewCollection.LoadAttributesFromXML(DataTraceCollectionXML, ProjectManager.DeviceManager);

                                foreach (XElement DataTraceElementXML in DataTraceCollectionXML.Elements())
                                {
                                    DataTraceElement NewTraceElement = new DataTraceElement(NewCollection, ProjectManager.DeviceManager);
                                    NewTraceElement.LoadAttributesFromXML(DataTraceElementXML, ImportedKSPVersion);

                                    // Trace elements are remapped like Quick View elements and
                                    // kept only when their DataElement is not null; the report
                                    // below lists only the kept elements.
                                    StringPair Pair = NameSubstitutions.Find(N => N.String1 == NewTraceElement.DataLink.DeviceName);

                                    if (Pair != null)
                                        NewTraceElement.DataLink.DeviceName = Pair.String2;

                                    if(NewTraceElement.DataLink.DataElement != null)
                                        NewCollection.TraceElements.Add(NewTraceElement);
                                }

                                ProjectManager.DataTraceCollections.Add(NewCollection);

                                ImportMessage += " -" + NewCollection.Name + "\n";
                                foreach (DataTraceElement DTE in NewCollection.TraceElements)
                                {                                    
                                    ImportMessage += "  |-" + DTE.DataLink.LinkID + "\n";
                                }
                            }                            

                            break;
                    }
                }

                return ImportMessage;
            }
            else
            {
                throw new Exception("Project XML is null.");
            }
        }

        /// <summary>
        /// Returns a workspace node from a device node.
        /// </summary>
        /// <param name="DeviceXML"></param>
        /// <param name="Version"></param>
        /// <param name="SourceDescription">By default imported devices will have "Imported" specified in their name.</param>
        /// <returns></returns>
        public WorkspaceNode CreateDeviceWorkspaceNodeFromXML(XElement DeviceXML, KSPVersion Version, string SourceDescription)
        {
            string DeviceName;
            string OriginalName = DeviceXML.GetAttribute("Name");
            int i = 0;

            // Example with SourceDescription "Imported" and stored name "Drive": the loop tries
            // "Drive - Imported", then "Drive - Imported 1", "Drive - Imported 2". With a null or
            // empty source it tries "Drive", then "Drive 1". A null result from GetDevice ends the
            // loop.
            do
            {
                DeviceName = OriginalName + (String.IsNullOrEmpty(SourceDescription) ? "" : " - " + SourceDescription) + (i > 0 ? String.Format(" {0}", i) : "");
                i++;
            }
            while (ProjectManager.DeviceManager.GetDevice(DeviceName) != null);

            AccessLevel DeviceAccessLevel = Utilities.AccessLevelConversionFromKSPVersion(Utilities.AccessLevelFromString(DeviceXML.GetAttribute("AccessLevel")), Version);
            
            // The device joins DeviceList before its children are built, so nested page containers
            // can be assigned to it and the import pass finds it as the last entry.
            KnightDevice NewDevice = new KnightDevice(ProjectManager, DeviceName);
            NewDevice.LoadAttributesFromXML(DeviceXML, Version);

            ProjectManager.DeviceManager.DeviceList.Add(NewDevice);

            // The tree node carries the final, possibly renamed, device name, so the tree and the
            // model agree.
            WorkspaceNode NewDeviceWorkspaceNode = new WorkspaceNode(ProjectManager.WorkspaceManager, WorkspaceNodeType.Device, DeviceName, DeviceAccessLevel);

            foreach(XElement CustomOrDataStructureContainerXML in DeviceXML.Elements())
            {
                WorkspaceNodeType ChildNodeType = Utilities.WorkspaceNodeTypeFromString(CustomOrDataStructureContainerXML.Name.ToString());

                // Only data structure containers and standard page containers under a device
                // become nodes; other child elements are skipped here.
                if (ChildNodeType == WorkspaceNodeType.DataStructureContainer)
                {
                    WorkspaceNodeType DataStructureContainerType = Utilities.WorkspaceNodeTypeFromString(CustomOrDataStructureContainerXML.Name.ToString());
                    string DataStructureContainerName = CustomOrDataStructureContainerXML.GetAttribute("Name");
                    AccessLevel DataStructureContainerAccessLevel = Utilities.AccessLevelConversionFromKSPVersion(Utilities.AccessLevelFromString(CustomOrDataStructureContainerXML.GetAttribute("AccessLevel")), Version);

                    // These nodes only mirror names and access levels in the tree.
                    // GenerateDeviceXMLFromWorkspaceNode later looks the container and structures
                    // up on the device by those names.
                    WorkspaceNode NewDataStructureContainerWorkspaceNode = new WorkspaceNode(ProjectManager.WorkspaceManager, DataStructureContainerType, DataStructureContainerName, DataStructureContainerAccessLevel);

                    NewDeviceWorkspaceNode.ChildNodes.Add(NewDataStructureContainerWorkspaceNode);

                    foreach (XElement DataStructureXML in CustomOrDataStructureContainerXML.Elements())
                    {
                        WorkspaceNodeType DataStructureType = Utilities.WorkspaceNodeTypeFromString(DataStructureXML.Name.ToString());
                        string DataStructureName = DataStructureXML.GetAttribute("Name");
                        AccessLevel DataStructureAccessLevel = Utilities.AccessLevelConversionFromKSPVersion(Utilities.AccessLevelFromString(DataStructureXML.GetAttribute("AccessLevel")), Version);

                        WorkspaceNode NewDataStructureWorkspaceNode = new WorkspaceNode(ProjectManager.WorkspaceManager, DataStructureType, DataStructureName, DataStructureAccessLevel);

                        NewDataStructureContainerWorkspaceNode.ChildNodes.Add(NewDataStructureWorkspaceNode);
                    }
                }
                else if (ChildNodeType == WorkspaceNodeType.StandardPageContainer)
                {
                    // Device-owned page containers get this device as parent and no suffix, so
                    // their name uniqueness is checked within this device only.
                    NewDeviceWorkspaceNode.ChildNodes.Add(CreateCustomPageContainerWorkspaceNodeFromXML(CustomOrDataStructureContainerXML, Version, NewDevice, null));
                }
            }

            return NewDeviceWorkspaceNode;
        }

        /// <summary>
        /// Creates and returns a workspace node from an HMI or Page Container node.
        /// </summary>
        /// <param name="CustomPageContainerXML"></param>
        /// <param name="Version"></param>
        /// <param name="ParentDevice"></param>
        /// <param name="SourceDescription">By default imported devices will have "Imported" specified in their name.</param>
        /// <returns></returns>
        public WorkspaceNode CreateCustomPageContainerWorkspaceNodeFromXML(XElement CustomPageContainerXML, KSPVersion Version, KnightDevice ParentDevice, string SourceDescription)
        {
            string PageContainerName;
            string OriginalName = CustomPageContainerXML.GetAttribute("Name");
            int i = 0;

            do
            {
                // Same naming rule as devices, but GetCustomPageContainer checks uniqueness
                // against the given parent device, which is null for top-level containers.
                PageContainerName = OriginalName + (String.IsNullOrEmpty(SourceDescription) ? "" : " - " + SourceDescription) + (i > 0 ? String.Format(" {0}", i) : "");
                i++;
            }
            while (ProjectManager.GetCustomPageContainer(ParentDevice, PageContainerName) != null);

            // The element name supplies both the container type and the workspace node type, so
            // standard and HMI containers share this method.
            string PageContainerTypeString = CustomPageContainerXML.Name.ToString();
            AccessLevel CustomPageContainerAccessLevel = Utilities.AccessLevelConversionFromKSPVersion(Utilities.AccessLevelFromString(CustomPageContainerXML.GetAttribute("AccessLevel")), Version);

            CustomPageContainer NewPageContainer = new CustomPageContainer(ProjectManager.WorkspaceManager, PageContainerName, Utilities.CustomPageContainerTypeFromString(PageContainerTypeString));
            NewPageContainer.LoadAttributesFromXML(CustomPageContainerXML);
            // Attached to its parent device, or to null for a top-level container, before being
            // registered in CustomPageContainers.
            NewPageContainer.AssignToParentDevice(ParentDevice);

            ProjectManager.CustomPageContainers.Add(NewPageContainer);            

            WorkspaceNode NewPageContainerWorkspaceNode = new WorkspaceNode(ProjectManager.WorkspaceManager, Utilities.WorkspaceNodeTypeFromString(PageContainerTypeString), PageContainerName, CustomPageContainerAccessLevel);

            foreach (XElement CustomPageXML in  CustomPageContainerXML.Elements())
            {
                // Each child element is a page, created with no suffix and made unique within this
                // container.
                NewPageContainerWorkspaceNode.ChildNodes.Add(CreateCustomPageWorkspaceNodeFromXML(CustomPageXML, Version, NewPageContainer, null));
            }

            return NewPageContainerWorkspaceNode;
        }

        /// <summary>
        /// Creates and returns a workspace node from a custom page node.
        /// </summary>
        /// <param name="CustomPageXML"></param>
        /// <param name="Version"></param>
        /// <param name="PageContainer"></param>
        /// <param name="SourceDescription">By default imported devices will have "Imported" specified in their name.</param>
        /// <returns></returns>
        public WorkspaceNode CreateCustomPageWorkspaceNodeFromXML(XElement CustomPageXML, KSPVersion Version, CustomPageContainer PageContainer, string SourceDescription)
        {
            string CustomPageName;
            string OriginalName = CustomPageXML.GetAttribute("Name");
            int i = 0;

            do
            {
                // Same naming loop as devices, checked by GetCustomPage within this container; a
                // page named "Main" that already exists becomes "Main 1".
                CustomPageName = OriginalName + (String.IsNullOrEmpty(SourceDescription) ? "" : " - " + SourceDescription) + (i > 0 ? String.Format(" {0}", i) : "");
                i++;
            }
            while (ProjectManager.GetCustomPage(PageContainer, CustomPageName) != null);

            AccessLevel CustomPageAccessLevel = Utilities.AccessLevelConversionFromKSPVersion(Utilities.AccessLevelFromString(CustomPageXML.GetAttribute("AccessLevel")), Version);

            CustomPage NewPage = new CustomPage(PageContainer, CustomPageName);
            // Page attributes are loaded with ImageManager, which is why archive images are loaded
            // before the XML.
            NewPage.LoadAttributesFromXML(CustomPageXML, ImageManager);

            foreach (XElement CPElement in CustomPageXML.Elements())
            {
                string ElementName = CPElement.GetAttribute("Name");

                ControlType PageElementType = ControlType.Undefined;

                // Version 1.0 files identify controls by XML element name, later versions by a
                // Type attribute. An element whose type cannot be determined is skipped rather
                // than failing the page.
                switch (Version)
                {
                    case KSPVersion.V1_0:

                        string XMLElementName = CPElement.Name.ToString();

                        // Panel and BinaryIndicator both become Indicator, and LinkedLabel becomes
                        // Label; the original element name is passed to the V1 loader so it can
                        // still tell them apart.
                        switch (XMLElementName)
                        {
                            case "Label"                : PageElementType = ControlType.Label               ; break;
                            case "Panel"                : PageElementType = ControlType.Indicator           ; break;
                            case "Button"               : PageElementType = ControlType.Button              ; break; //V1.0 buttons don't have any expression choice options, and so should always be standard
                            case "LinkedLabel"          : PageElementType = ControlType.Label               ; break; //V1.0 linked labels don't have tooltip or text alignment. Same as ElementLabel. In 2.0 LinkedLabel gets replaced with Label
                            case "TextBox"              : PageElementType = ControlType.TextBox             ; break;
                            case "BinaryIndicator"      : PageElementType = ControlType.Indicator           ; break;
                            case "CommitButton"         : PageElementType = ControlType.CommitButton        ; break;
                            case "RevertButton"         : PageElementType = ControlType.RevertButton        ; break;
                            case "NavigationButton"     : PageElementType = ControlType.NavigationButton    ; break;

                            case "ExpressionButton": //ExpressionButton fits under ControlType.Button, but the expression data is moved into state definition instead of the control properties. Expression evaluation is done at the state level and not the element level.
                                PageElementType = ControlType.Button;
                                break;
                        }

                        if (PageElementType == ControlType.Undefined)
                            continue;

                        CustomPageElement NewElement1 = new CustomPageElement(NewPage, ElementName, PageElementType);
                        NewElement1.LoadAttributesFromXML_V1(CPElement, ProjectManager.DeviceManager, ImageManager, XMLElementName);

                        NewPage.Elements.Add(NewElement1);

                        break;

                    case KSPVersion.V2_0:
                    case KSPVersion.V2_1:
                    case KSPVersion.V2_2:
                    case KSPVersion.V2_3:
                    case KSPVersion.V2_4:

                        PageElementType = Utilities.ControlTypeFromString(CPElement.GetAttribute("Type"));

                        if (PageElementType == ControlType.Undefined)
                            continue;

                        CustomPageElement NewElement2 = new CustomPageElement(NewPage, ElementName, PageElementType);
                        NewElement2.LoadAttributesFromXML(CPElement, Version, ProjectManager.DeviceManager, ImageManager);

                        NewPage.Elements.Add(NewElement2);

                        break;
                }
            }

            // The page is added only after its elements are built, so the uniqueness check above
            // compares it against earlier pages only.
            PageContainer.Pages.Add(NewPage);

            return new WorkspaceNode(ProjectManager.WorkspaceManager, WorkspaceNodeType.CustomPage, CustomPageName, CustomPageAccessLevel);            
        }

        #endregion PROJECT LOADER

        #region PROJECT SAVER

        /// <summary>
        /// Saves the project to its current or newly selected location.
        /// </summary>
        public void SaveProjectFile()
        {
            // A project with no location that is not headed for the network needs a local path. A
            // path set by SaveProjectToLocalFile is used; otherwise the save dialog appears, and
            // cancelling it aborts before anything is written.
            if(CurrentProjectLocation == ProjectLocationType.NotSet && NewProjectLocation != ProjectLocationType.Network)
            {
                if (NewProjectPath == "")
                {
                    string SelectedFilePath = ProjectManager.WorkspaceManager.MainForm.ShowSaveFileDialog();

                    if (SelectedFilePath != "")
                        NewProjectPath = SelectedFilePath;
                    else
                        return;
                }

                NewProjectLocation = ProjectLocationType.Local;
            }

            // The timestamp is set before the XML is generated, so it is stored in the saved file.
            LastSaveTimestamp = DateTime.Now.ToString("G"); //"g" as opposed to "G" shows am/pm instead of 24-hr, which is not desired

            ProjectManager.WorkspaceManager.MainForm.SetStatusText("Saving...");

            KnightDevice SelectedDevice = ProjectManager.DeviceManager.DeviceList.Find(D => NetworkFileManager.SelectedIPAddress == D.IPAddress); //This may return null, and so should only be manipulated to update the data flow for the selected device.
            // Progress is shown for the device matching the selected address, stepping through 5,
            // 25 and 90 and returning to 0 at the end.
            if (SelectedDevice != null)
                ProjectManager.WorkspaceManager.UpdateNetworkProgressDisplay(SelectedDevice, 5);

            // The XML and image list are captured once; the same XML becomes the new snapshot when
            // the write or upload succeeds.
            XElement ProjectXML = GenerateProjectXML();
            List<NamedImage> Images = ImageManager.GetImages();

            //Creates project archive and saves the project and images within it.
            using (MemoryStream ProjectArchiveStream = new MemoryStream())
            {
                // leaveOpen keeps the MemoryStream usable after the archive is disposed. The
                // archive writes its central directory on disposal, so the stream is written out
                // only after this using block ends.
                using(ZipArchive ProjectArchive = new ZipArchive(ProjectArchiveStream, ZipArchiveMode.Create, true))
                {
                    try
                    {
                        ZipArchiveEntry ProjectEntry = ProjectArchive.CreateEntry("Knight_Servo_Project_Main.xml", System.IO.Compression.CompressionLevel.Optimal);

                        using(Stream ProjectEntryStream = ProjectEntry.Open())
                        {
                            ProjectXML.Save(ProjectEntryStream);
                        }

                        foreach(NamedImage NamedImage in Images)
                        {
                            using(MemoryStream ImageStream = new MemoryStream())
                            {
                                // Each image is re-encoded in the format derived from its relative
                                // path, and the relative path also becomes the entry name.
                                NamedImage.Image.Save(ImageStream, Utilities.GetImageFormat(NamedImage.RelativePath));
                                                                
                                ZipArchiveEntry ImageEntry = ProjectArchive.CreateEntry(NamedImage.RelativePath, System.IO.Compression.CompressionLevel.Optimal);

                                using(Stream ImageEntryStream = ImageEntry.Open())
                                {
                                    ImageStream.WriteTo(ImageEntryStream);
                                }
                            }
                        }

                        if (SelectedDevice != null)
                            ProjectManager.WorkspaceManager.UpdateNetworkProgressDisplay(SelectedDevice, 25);
                    }
                    catch (Exception Ex)
                    {
                        // Any failure while building the archive resets progress, reports the
                        // error on the form's thread through Invoke, and returns before any file
                        // or upload is touched. The pending target stays set for the next attempt.
                        if (SelectedDevice != null)
                            ProjectManager.WorkspaceManager.UpdateNetworkProgressDisplay(SelectedDevice, 0);

                        ProjectManager.WorkspaceManager.MainForm.Invoke(new MethodInvoker(delegate
                        {
                            FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm, Ex.Message, "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));

                        return;
                    }
                }

                // A plain save with no pending target reuses the current location and path.
                if(NewProjectLocation == ProjectLocationType.NotSet)
                {
                    NewProjectLocation = CurrentProjectLocation;
                    NewProjectPath = CurrentProjectPath;
                }

                switch (NewProjectLocation)
                {
                    case ProjectLocationType.Local:

                        try
                        {
                            // Writes the complete archive buffer; an existing file at the path is
                            // replaced.
                            SaveStreamToFile(NewProjectPath, ProjectArchiveStream);

                            if (SelectedDevice != null)
                                ProjectManager.WorkspaceManager.UpdateNetworkProgressDisplay(SelectedDevice, 90);

                            // Location, path and snapshot are updated only after the write
                            // succeeds, so a failed write leaves the previous snapshot in place.
                            CurrentProjectLocation = ProjectLocationType.Local;
                            CurrentProjectPath = NewProjectPath;
                            RefProjectXML = ProjectXML;

                            ProjectManager.WorkspaceManager.MainForm.SetStatusText("Save complete");
                        }
                        catch (Exception Ex)
                        {
                            ProjectManager.WorkspaceManager.MainForm.Invoke(new MethodInvoker(delegate
                            {
                                FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm, Ex.Message, "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }));
                        }

                        break;

                    case ProjectLocationType.Network :

                        // An incomplete upload profile triggers profile selection again.
                        // Completeness is re-checked afterwards, so a cancelled or failed
                        // selection uploads nothing.
                        if (NetworkFileManager.IsNetworkConfigurationComplete(NetworkFileManager.SelectedUploadProfile, NetworkResourceType.ProjectFile) == false)
                        {
                            OperationOutcome NetworkUploadResult = NetworkFileManager.SelectFileNetworkProfile(NetworkProfileType.Upload, NetworkResourceType.ProjectFile);

                            switch (NetworkUploadResult)
                            {
                                case OperationOutcome.Success:

                                    break;

                                case OperationOutcome.Failure:

                                    ProjectManager.WorkspaceManager.MainForm.Invoke(new MethodInvoker(delegate
                                    {
                                        FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm
                                                              , "Save failed due to incomplete network configuration."
                                                              , "Upload Failed"
                                                              , MessageBoxButtons.OK
                                                              , MessageBoxIcon.Error);
                                    }));
                                    break;

                                case OperationOutcome.Cancel:

                                    break;
                            }
                        }

                        if (NetworkFileManager.IsNetworkConfigurationComplete(NetworkFileManager.SelectedUploadProfile, NetworkResourceType.ProjectFile))
                        {
                            try
                            {
                                NetworkFileManager.UploadStreamToNetwork(ProjectArchiveStream, NetworkResourceType.ProjectFile);

                                if (SelectedDevice != null)
                                    ProjectManager.WorkspaceManager.UpdateNetworkProgressDisplay(SelectedDevice, 90);

                                // As with local saves, the current location, the address and the
                                // snapshot change only after the upload succeeds.
                                CurrentProjectLocation = ProjectLocationType.Network;
                                CurrentProjectPath = NetworkFileManager.SelectedIPAddress;
                                RefProjectXML = ProjectXML;

                                ProjectManager.WorkspaceManager.MainForm.SetStatusText("Save complete");

                                ProjectManager.WorkspaceManager.MainForm.Invoke(new MethodInvoker(delegate
                                {
                                    FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm
                                                          , "File copied to device successfully."
                                                          , "File Upload Successful"
                                                          , MessageBoxButtons.OK
                                                          , MessageBoxIcon.Information);
                                }));
                            }
                            catch (Exception Ex)
                            {
                                ProjectManager.WorkspaceManager.MainForm.Invoke(new MethodInvoker(delegate
                                {
                                    FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm
                                                          , Ex.Message
                                                          , "Upload Failed"
                                                          , MessageBoxButtons.OK
                                                          , MessageBoxIcon.Error);
                                    }));
                            }
                        }

                        break;
                }

                // Reached after every write or upload attempt. Pending targets are cleared so the
                // next plain save uses the current location, and the opened version becomes
                // current so GetKSPVersionUpgradePermission stops prompting.
                OpenedKSPVersion = CurrentKSPVersion;
                NewProjectLocation = ProjectLocationType.NotSet;
                NewProjectPath = "";

                ProjectManager.WorkspaceManager.UpdateProjectPathDisplay();
                ProjectManager.WorkspaceManager.UpdateLastSaveTimestampDisplay();

                if (SelectedDevice != null)
                    ProjectManager.WorkspaceManager.UpdateNetworkProgressDisplay(SelectedDevice, 0);
            }            
        }

        /// <summary>
        /// Returns true if the user has given permission to upgrade the version of KSP for this project.
        /// </summary>
        /// <returns></returns>
        private bool GetKSPVersionUpgradePermission()
        {
            // Prompts only when the opened project's version differs from CurrentKSPVersion,
            // because GenerateProjectXML always writes the current version.
            if (OpenedKSPVersion != CurrentKSPVersion)
            {
                DialogResult Response = FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm,
                                                                "This project was imported from a version " + Utilities.StringFromKSPVersion(OpenedKSPVersion) +
                                                                " KSP and will be saved as a version " + Utilities.StringFromKSPVersion(CurrentKSPVersion) +
                                                                " KSP. Older versions of BelteRel without version " + Utilities.StringFromKSPVersion(CurrentKSPVersion) + " compatibility will not be able to open the KSP that is saved. Continue with save?",
                                                                
                                                                "KSP Version Upgrade", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
 
                return Response == DialogResult.Yes;
            }

            return true;            
        }

        /// <summary>
        /// Saves the project to a local file
        /// </summary>
        public void SaveProjectToLocalFile()
        {
            // Permission is asked before the path dialog; a refusal or a cancelled dialog leaves
            // the pending path and location untouched.
            if (!GetKSPVersionUpgradePermission())
                return;

            string SelectedFilePath = ProjectManager.WorkspaceManager.MainForm.ShowSaveFileDialog();

            if (SelectedFilePath != "")
                NewProjectPath = SelectedFilePath;
            else
                return;

            // The pending path and location set here are what SaveProjectFile picks up instead of
            // showing its own dialog.
            NewProjectLocation = ProjectLocationType.Local;
            ProjectManager.TriggerSaveProject();
        }

        /// <summary>
        /// Saves the project to a network device.
        /// </summary>
        public void SaveProjectToNetwork()
        {
            if (!GetKSPVersionUpgradePermission())
                return;

            // Only a successful profile selection marks the network as the pending target; Cancel
            // does nothing, and Failure only shows an error.
            OperationOutcome NetworkUploadResult = NetworkFileManager.SelectFileNetworkProfile(NetworkProfileType.Upload, NetworkResourceType.ProjectFile);

            switch (NetworkUploadResult)
            {
                case OperationOutcome.Success:

                    NewProjectLocation = ProjectLocationType.Network;
                    ProjectManager.TriggerSaveProject();
                    
                    break;

                case OperationOutcome.Failure:

                    FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm
                                          , "File upload failed due to incomplete network configuration."
                                          , "Save Failed"
                                          , MessageBoxButtons.OK
                                          , MessageBoxIcon.Error);
                    break;
            }
        }

        /// <summary>
        /// Converts the current object data into an XML object.
        /// </summary>
        /// <returns>Project XML</returns>
        public XElement GenerateProjectXML()
        {
            // Every generated project is stamped with CurrentKSPVersion, whatever version it was
            // loaded from.
            XElement ProjectXML = new XElement("BelteRel");
            ProjectXML.SetAttribute("ProjectVersion", Utilities.StringFromKSPVersion(CurrentKSPVersion));
            ProjectXML.SetAttribute("LastSaveTimestamp", LastSaveTimestamp);
            ProjectXML.SetAttribute("LastBackupTimestamp", LastBackupTimestamp);

            // An empty welcome message and an unresolved start page leave their attributes out
            // entirely.
            if (ProjectManager.WorkspaceManager.WelcomeMessage != "")
                ProjectXML.SetAttribute("WelcomeMessage", ProjectManager.WorkspaceManager.WelcomeMessage);

            if(ProjectManager.GetCustomPage(ProjectManager.WorkspaceManager.StartPageLink) != null)
                ProjectXML.SetAttribute("StartPage", ProjectManager.WorkspaceManager.StartPageLink.XMLID);

            ProjectXML.SetAttribute("CounterInterval", ProjectManager.WorkspaceManager.TimerCounterInverval_ms.ToString());

            // Sections are written in workspace node order. Each node kind is serialized from the
            // model object it refers to, and the node's access level is added as an attribute.
            foreach (WorkspaceNode ChildNode in ProjectManager.WorkspaceManager.WorkspaceNodes)
            {
                if (ChildNode.Type == WorkspaceNodeType.Device)
                {
                    ProjectXML.Add(GenerateDeviceXMLFromWorkspaceNode(ChildNode));
                }
                else if (ChildNode.Type == WorkspaceNodeType.StandardPageContainer || ChildNode.Type == WorkspaceNodeType.HMIPageContainer)
                {
                    CustomPageContainer PageContainer = ProjectManager.GetCustomPageContainer(ChildNode);

                    XElement PageContainerXML = PageContainer.GenerateXML();
                    AssignWorkspaceNodeAttributesToXElement(ChildNode, PageContainerXML);

                    foreach (WorkspaceNode CustomPageWorkspaceNode in ChildNode.ChildNodes)
                    {
                        CustomPage CustomPage = ProjectManager.GetCustomPage(CustomPageWorkspaceNode);

                        XElement CustomPageXML = CustomPage.GenerateXML();
                        AssignWorkspaceNodeAttributesToXElement(CustomPageWorkspaceNode, CustomPageXML);

                        // Sorting by name reorders the live element list, so repeated generation
                        // always writes elements in the same order and the DeepEquals check in
                        // UnsavedChanges stays stable.
                        CustomPage.Elements.Sort((x, y) => x.Name.CompareTo(y.Name));

                        foreach (CustomPageElement PageElement in CustomPage.Elements)
                        {
                            CustomPageXML.Add(PageElement.GenerateXML());
                        }

                        PageContainerXML.Add(CustomPageXML);
                    }

                    ProjectXML.Add(PageContainerXML);
                }
                else if (ChildNode.Type == WorkspaceNodeType.QuickView)
                {
                    XElement QuickViewContainerXML = new XElement(Utilities.StringFromWorkspaceNodeType(WorkspaceNodeType.QuickView));
                    QuickViewContainerXML.SetAttribute("Name", ChildNode.Name);

                    AssignWorkspaceNodeAttributesToXElement(ChildNode, QuickViewContainerXML);

                    // The Quick View and Data Trace sections write every element held in the
                    // ProjectManager lists, not children of the workspace node.
                    foreach(QuickViewElement QVE in ProjectManager.QuickViewElements)
                    {
                        QuickViewContainerXML.Add(QVE.GenerateXML());
                    }

                    ProjectXML.Add(QuickViewContainerXML);
                }
                else if(ChildNode.Type == WorkspaceNodeType.DataTrace)
                {
                    XElement DataTraceContainerXML = new XElement(Utilities.StringFromWorkspaceNodeType(WorkspaceNodeType.DataTrace));
                    DataTraceContainerXML.SetAttribute("Name", ChildNode.Name);

                    AssignWorkspaceNodeAttributesToXElement(ChildNode, DataTraceContainerXML);

                    foreach (DataTraceCollection DTC in ProjectManager.DataTraceCollections)
                    {
                        XElement DataTraceCollectionXML = DTC.GenerateXML();

                        foreach (DataTraceElement DE in DTC.TraceElements)
                        {
                            DataTraceCollectionXML.Add(DE.GenerateXML());
                        }

                        DataTraceContainerXML.Add(DataTraceCollectionXML);
                    }

                    ProjectXML.Add(DataTraceContainerXML);
                }
            }

            return ProjectXML;
        }

        /// <summary>
        /// Converts a knight device UI node into project data XML.
        /// </summary>
        /// <param name="DeviceNode"></param>
        /// <returns></returns>
        public XElement GenerateDeviceXMLFromWorkspaceNode(WorkspaceNode DeviceNode)
        {
            // The device comes from the node's ParentDevice. Container and structure nodes are
            // resolved by name on that device, so tree names must match model names.
            KnightDevice Device = DeviceNode.ParentDevice;
            XElement DeviceXML = Device.GenerateXML();
            
            AssignWorkspaceNodeAttributesToXElement(DeviceNode, DeviceXML);

            foreach(WorkspaceNode ChildNode in DeviceNode.ChildNodes)
            {
                switch(ChildNode.Type)
                {
                    case WorkspaceNodeType.DataStructureContainer:

                        DataStructureContainer DataStructureContainer = Device.GetDataStructureContainer(ChildNode.Name);

                        XElement DataStructureContainerXML = DataStructureContainer.GenerateXML();
                        AssignWorkspaceNodeAttributesToXElement(ChildNode, DataStructureContainerXML);
                        
                        foreach(WorkspaceNode DataStructureWNode in ChildNode.ChildNodes)
                        {
                            DataStructure DataStructure = Device.GetDataStructure(DataStructureContainer.Name, DataStructureWNode.Name);

                            XElement DataStructureXML = DataStructure.GenerateXML();
                            AssignWorkspaceNodeAttributesToXElement(DataStructureWNode, DataStructureXML);

                            foreach(DataElement DataElement in DataStructure.DataElements)
                            {
                                DataStructureXML.Add(DataElement.GenerateXML());
                            }

                            DataStructureContainerXML.Add(DataStructureXML);
                        }

                        DeviceXML.Add(DataStructureContainerXML);

                        break;

                    // Only standard page containers are handled under a device, matching what
                    // CreateDeviceWorkspaceNodeFromXML creates there.
                    case WorkspaceNodeType.StandardPageContainer :

                        CustomPageContainer PageContainer = ProjectManager.GetCustomPageContainer(ChildNode);
                        
                        XElement PageContainerXML = PageContainer.GenerateXML();
                        AssignWorkspaceNodeAttributesToXElement(ChildNode, PageContainerXML);
                                                
                        foreach(WorkspaceNode CustomPageWorkspaceNode in ChildNode.ChildNodes)
                        {
                            CustomPage CustomPage = ProjectManager.GetCustomPage(CustomPageWorkspaceNode);

                            XElement CustomPageXML = CustomPage.GenerateXML();
                            AssignWorkspaceNodeAttributesToXElement(CustomPageWorkspaceNode, CustomPageXML);
                            
                            CustomPage.Elements.Sort((x, y) => x.Name.CompareTo(y.Name));

                            foreach(CustomPageElement PageElement in CustomPage.Elements)
                            {
                                CustomPageXML.Add(PageElement.GenerateXML());
                            }

                            PageContainerXML.Add(CustomPageXML);
                        }

                        DeviceXML.Add(PageContainerXML);

                        break;
                }
            }

            return DeviceXML;
        }

        /// <summary>
        /// Converts a custom page container UI node into project data XML.
        /// </summary>
        /// <param name="CustomPageContainerNode"></param>
        /// <returns></returns>
        public XElement GenerateCustomPageContainerXMLFromWorkspaceNode(WorkspaceNode CustomPageContainerNode)
        {
            // Produces the same container XML as the top-level container branch of
            // GenerateProjectXML, delegating each page to GenerateCustomPageXMLFromWorkspaceNode.
            CustomPageContainer Container = ProjectManager.GetCustomPageContainer(CustomPageContainerNode);
            XElement ContainerXML = Container.GenerateXML();

            AssignWorkspaceNodeAttributesToXElement(CustomPageContainerNode, ContainerXML);

            foreach (WorkspaceNode ChildNode in CustomPageContainerNode.ChildNodes)
            {
                ContainerXML.Add(GenerateCustomPageXMLFromWorkspaceNode(ChildNode));
            }

            return ContainerXML;
        }

        /// <summary>
        /// Converts custom page UI node into project data XML.
        /// </summary>
        /// <param name="CustomPageNode"></param>
        /// <returns></returns>
        public XElement GenerateCustomPageXMLFromWorkspaceNode(WorkspaceNode CustomPageNode)
        {
            CustomPage CustomPage = ProjectManager.GetCustomPage(CustomPageNode);
            XElement PageXML = CustomPage.GenerateXML();
            AssignWorkspaceNodeAttributesToXElement(CustomPageNode, PageXML);

            // The same in-place name sort as the save path, so a single page serializes in the
            // same element order.
            CustomPage.Elements.Sort((x, y) => x.Name.CompareTo(y.Name));

            foreach (CustomPageElement PageElement in CustomPage.Elements)
            {
                PageXML.Add(PageElement.GenerateXML());
            }

            return PageXML;
        }

        /// <summary>
        /// Assigns workspace node properties that are not already within the generated XML.
        /// </summary>
        /// <param name="WorkspaceNode"></param>
        /// <param name="XML"></param>
        private void AssignWorkspaceNodeAttributesToXElement(WorkspaceNode WorkspaceNode, XElement XML)
        {
            // Only the access level is added here; everything else comes from the model object's
            // GenerateXML or from the caller.
            XML.SetAttribute("AccessLevel", Utilities.StringFromAccessLevel(WorkspaceNode.AccessLevel));
        }

        #endregion PROJECT SAVER

        #region MISC PROJECT DATA MANAGEMENT

        /// <summary>
        /// Empties all references to the project data.
        /// </summary>
        public void ClearProjectData()
        {
            // Dropping the snapshot makes ProjectIsOpened and UnsavedChanges false. With the
            // location NotSet, a later save without a pending target asks for a local path.
            RefProjectXML = null;

            CurrentProjectLocation = ProjectLocationType.NotSet;
            CurrentProjectPath = "";

            ImageManager.ClearImages();
        }

        #endregion

        /// <summary>
        /// Pairs an imported device's stored name (String1) with the name it was given in this
        /// project (String2).
        /// </summary>
        private class StringPair
        {
            public string String1;
            public string String2;

            public StringPair(string String1, string String2)
            {
                this.String1 = String1;
                this.String2 = String2;
            }
        }
    }
}
