/*
 * Runs the main window. It sets up the docking area and builds the ProjectManager, and most menu
 * commands are carried out through its WorkspaceManager, FileManager and DeviceManager members.
 * UpdateDropDownMenus works out what the menus show from whether a project is open and from
 * WorkspaceManager.UserLevel. Closing a project and closing the window both walk
 * DeviceManager.DeviceList asking about pending and uncommitted downloads, then ask about unsaved
 * changes. Clicking the menu bar, minimizing and deactivation send focus to
 * WorkspaceManager.TreeForm when it is not null.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Knight;
using System.IO;
using System.Security.Permissions;
using Microsoft.WindowsAPICodePack.Dialogs;
using Knight.Win32;

namespace BelteRel
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Window message for system-menu and title-bar commands such as minimize; WndProc watches
        /// for it.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x0112;
        /// <summary>
        /// Command value in the wParam of WM_SYSCOMMAND when the window is being minimized,
        /// compared after masking.
        /// </summary>
        private const int SC_MINIMIZE = 0xF020;

        /// <summary>
        /// Created in the constructor with this form passed in, and read by most of the menu
        /// handlers below.
        /// </summary>
        public ProjectManager ProjectManager;
        /// <summary>
        /// Public alias of the designer's dockMain panel, set in the constructor.
        /// </summary>
        public DockPanel MainDock;

        /// <summary>
        /// Gate for frmMain_FormClosing. While false, a close attempt runs the prompts and is
        /// cancelled. Once an accepted close sets it to true, the next close goes through with no
        /// prompts.
        /// </summary>
        public bool AppCloseRequested = false;

        public frmMain(string[] args)
        {
            InitializeComponent();
            this.WindowState = FormWindowState.Maximized;

            this.MainDock = dockMain;
            // The theme and its extender's float-window factory are set before ProjectManager is
            // created and the start page is opened.
            this.MainDock.Theme = new VS2015LightTheme();
            this.MainDock.Dock = DockStyle.Fill;
            this.MainDock.BringToFront();
            // DockPanel reads portions above 1 as pixels, so the left dock area is 250 pixels wide
            // and the right one is 375.
            this.MainDock.DockLeftPortion = 250;
            this.MainDock.DockRightPortion = 375;
            this.MainDock.Theme.Extender.FloatWindowFactory = new CustomFloatWindowFactory();

            this.ProjectManager = new ProjectManager(this);
            this.ProjectManager.WorkspaceManager.OpenStartPageForm();
            this.CreateHandle(); // UpdateFormsForUserLevel goes through Invoke, which needs the handle
            this.ProjectManager.WorkspaceManager.UpdateFormsForUserLevel();
            this.ProjectManager.WorkspaceManager.RedrawTree();

            // Picks the open dialog's starting folder. It uses the program folder if it holds at
            // least one .ksp file, otherwise the Project Templates subfolder if it exists and
            // holds one; if neither does, InitialDirectory is left unset. For example, a program
            // folder with no .ksp files and two templates starts the dialog in Project Templates.
            string BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string TemplatesDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Project Templates");

            if (Directory.GetFiles(BaseDirectory, "*.ksp").Count() > 0)
            {
                openFileDialog.InitialDirectory = BaseDirectory;
            }
            else if (Directory.Exists(TemplatesDirectory))
            {
                if (Directory.GetFiles(TemplatesDirectory, "*.ksp").Count() > 0)
                {
                    openFileDialog.InitialDirectory = TemplatesDirectory;
                }
            }

            // Only the first command-line argument is used, as a project path, and any others are
            // ignored. This runs in the constructor, so the project opens before frmMain_Load.
            if (args.Count() > 0)
            {
                var Filename = args[0];

                if (File.Exists(Filename))
                {
                    ProjectManager.FileManager.OpenProjectFromPath(Filename);
                }
                else
                {
                    // A missing file only shows an error, and the form still finishes
                    // constructing.
                    FlexibleMessageBox.Show(this, "File not found.", "Invalid Argument", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White, false);
                }
            }
        }

        /// <summary>
        /// Sets the window caption to the given text unchanged.
        /// </summary>
        public void Rename(string NewName)
        {
            this.Text = NewName;
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // Serial port and socket support are set up on Load, which runs after the constructor
            // has finished.
            Knight.Win32.SerialPortSupport.InitSerialPortSupport();
            Knight.Win32.SocketSupport.InitSocketSupport();
        }

        private void mnuMain_Click(object sender, EventArgs e)
        {
            // Clicking the menu bar returns focus to the workspace tree window when one exists.
            if (ProjectManager.WorkspaceManager.TreeForm != null)
            {
                ProjectManager.WorkspaceManager.TreeForm.Focus();
            }
        }

        /// <summary>
        /// Writes to tsLabel, the second status label; tslblStatus is left unchanged.
        /// </summary>
        public void SetStatusText(string Status)
        {
            this.tsLabel.Text = Status;
        }

        /// <summary>
        /// Every item's state is recomputed from the current project and user-level values, so this
        /// can be called again after either one changes.
        /// </summary>
        public void UpdateDropDownMenus()
        {
            // With a project open, New and the open items are disabled and import, save and close
            // are enabled, and Edit and Project show only at AccessLevel.Knight. With no project
            // open the enabled states flip, and Edit and Project are hidden at every level.
            if (ProjectManager.FileManager.ProjectIsOpened)
            {
                this.tsmiNewProject.Enabled = false;
                this.tsmiOpenFromFile.Enabled = false;
                this.tsmiOpenFromDevice.Enabled = false;
                this.tsmiImportFromFile.Enabled = true;
                this.tsmiSaveToFile.Enabled = true;
                this.tsmiSaveToDevice.Enabled = true;
                this.tsmiCloseProject.Enabled = true;
                this.tsmiEdit.Visible = ProjectManager.WorkspaceManager.UserLevel == AccessLevel.Knight;
                this.tsmiProject.Visible = ProjectManager.WorkspaceManager.UserLevel == AccessLevel.Knight;
            }
            else
            {
                this.tsmiNewProject.Enabled = true;
                this.tsmiOpenFromFile.Enabled = true;
                this.tsmiOpenFromDevice.Enabled = true;
                this.tsmiImportFromFile.Enabled = false;
                this.tsmiSaveToFile.Enabled = false;
                this.tsmiSaveToDevice.Enabled = false;
                this.tsmiCloseProject.Enabled = false;
                this.tsmiEdit.Visible = false;
                this.tsmiProject.Visible = false;
            }

            // Visibility by level is applied after either branch. For example, a project open at a
            // level other than Knight leaves Save To File enabled and visible, hides Save To
            // Device, and hides New as well as disabling it.
            this.tsmiNewProject.Visible = ProjectManager.WorkspaceManager.UserLevel == AccessLevel.Knight;
            this.tssNew.Visible = ProjectManager.WorkspaceManager.UserLevel == AccessLevel.Knight;
            this.tsmiImportFromFile.Visible = ProjectManager.WorkspaceManager.UserLevel == AccessLevel.Knight;
            this.tssImport.Visible = ProjectManager.WorkspaceManager.UserLevel == AccessLevel.Knight;
            this.tsmiSaveToDevice.Visible = ProjectManager.WorkspaceManager.UserLevel == AccessLevel.Knight;
            // The disabled display item shows "User: " followed by the string for the current
            // level.
            this.tsmiUserLevelDisplay.Text = "User: " + Utilities.StringFromAccessLevel(ProjectManager.WorkspaceManager.UserLevel);
            this.tsmiDebug.Visible = ProjectManager.WorkspaceManager.UserLevel == AccessLevel.Knight;
            this.tsmiCopyFilesToDevice.Visible = ProjectManager.WorkspaceManager.UserLevel == AccessLevel.Knight;
        }

        /// <summary>
        /// Re-enables the four top-level menus that DisableDropDownMenus turns off; neither method
        /// touches Edit or Help.
        /// </summary>
        public void EnableDropDownMenus()
        {
            this.tsmiFile.Enabled = true;
            this.tsmiProject.Enabled = true;
            this.tsmiUserLevel.Enabled = true;
            this.tsmiDebug.Enabled = true;
        }

        public void DisableDropDownMenus()
        {
            this.tsmiFile.Enabled = false;
            this.tsmiProject.Enabled = false;
            this.tsmiUserLevel.Enabled = false;
            this.tsmiDebug.Enabled = false;
        }

        /// <summary>
        /// Returns the chosen path, or an empty string when the dialog is cancelled, so callers
        /// must treat "" as a cancel.
        /// </summary>
        public string ShowOpenFileDialog()
        {
            string FileName = "";

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Clearing the starting folder after a confirmed pick means the constructor's
                // preset folder applies only until the first file is chosen.
                openFileDialog.InitialDirectory = "";
                FileName = openFileDialog.FileName;
            }

            return FileName;
        }

        public string ShowSaveFileDialog()
        {
            string FileName = "";
            saveFileDialog.FileName = "";

            // The suggested name is the first device's Name when DeviceList has any entries,
            // otherwise New Project. This replaces the designer default on every call, and
            // cancelling still returns an empty string.
            if (ProjectManager.DeviceManager.DeviceList.Count > 0)
            {
                saveFileDialog.FileName = ProjectManager.DeviceManager.DeviceList[0].Name;
            }
            else
            {
                saveFileDialog.FileName = "New Project";
            }

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                FileName = saveFileDialog.FileName;
            }

            return FileName;
        }

        /// <summary>
        /// The open and import handlers differ only in the OpenProjectCommand passed to
        /// FileManager.OpenProject.
        /// </summary>
        public void tsmiNewProject_Click(object sender, EventArgs e)
        {
            ProjectManager.FileManager.OpenProject(OpenProjectCommand.New);
        }

        public void tsmiOpenFromFile_Click(object sender, EventArgs e)
        {
            ProjectManager.FileManager.OpenProject(OpenProjectCommand.File);
        }

        public void tsmiOpenFromDevice_Click(object sender, EventArgs e)
        {
            ProjectManager.FileManager.OpenProject(OpenProjectCommand.Network);
        }

        private void tsmiImportFromFile_Click(object sender, EventArgs e)
        {
            ProjectManager.FileManager.OpenProject(OpenProjectCommand.Import);
        }

        private void tsmiSaveToFile_Click(object sender, EventArgs e)
        {
            ProjectManager.FileManager.SaveProjectToLocalFile();
        }

        private void tsmiSaveToDevice_Click(object sender, EventArgs e)
        {
            ProjectManager.FileManager.SaveProjectToNetwork();
        }

        /// <summary>
        /// Asks about each device in DeviceList order, then about unsaved changes. A No to any
        /// question stops further prompts and leaves the project open.
        /// </summary>
        private void tsmiCloseProject_Click(object sender, EventArgs e)
        {
            bool Continue = true;

            foreach (var D in ProjectManager.DeviceManager.DeviceList)
            {
                bool BreakLoop = false;

                // Any answer other than No counts as a Yes. A device whose pending-values question
                // gets a Yes still goes on to the commit check below.
                if (D.PendingNewValues)
                {
                    switch (FlexibleMessageBox.Show(this, "There are parameter changes that have not been downloaded for " + D.Name + ". Close anyway?", "Pending Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, Color.White, false))
                    {
                        case DialogResult.Yes:
                            break;
                        case DialogResult.No:
                            Continue = false;
                            BreakLoop = true;
                            break;
                    }
                }

                // Continue is false here only after a No on this same device; the commit prompt is
                // then skipped and the loop ends.
                if (Continue)
                {
                    // Uncommitted downloads are asked about only for devices that have a commit
                    // defined.
                    if (D.CommitDefined && D.UncommittedDownloads)
                    {
                        switch (FlexibleMessageBox.Show(this, "There are downloads that have not been committed for " + D.Name + ". Close anyway?", "Uncommitted Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, Color.White, false))
                        {
                            case DialogResult.Yes:
                                break;
                            case DialogResult.No:
                                Continue = false;
                                BreakLoop = true;
                                break;
                        }

                    }
                }

                if (BreakLoop)
                {
                    break;
                }
            }

            // Worked case: two devices, the first with pending values answered Yes and the second
            // clean, plus unsaved changes answered No. The loop finishes, this prompt sets
            // Continue to false, and CloseProject is not called.
            if (ProjectManager.FileManager.UnsavedChanges && Continue)
            {
                switch (FlexibleMessageBox.Show(this, "There are unsaved changes. Close anyway?", "Unsaved Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, Color.White, false))
                {
                    case DialogResult.Yes:
                        break;
                    case DialogResult.No:
                        Continue = false;
                        break;
                }
            }

            if (Continue)
            {
                ProjectManager.CloseProject();
            }
        }

        private void tsmiExitProgram_Click(object sender, EventArgs e)
        {
            // Goes through frmMain_FormClosing, so the same prompts run as for the window's close
            // button.
            this.Close();
        }

        private void tsmiDataLinkSearchAndReplace_Click(object sender, EventArgs e)
        {
            // Both search dialogs are modal and are given the WorkspaceManager to work on.
            frmDataLinkSearchAndReplace Child = new frmDataLinkSearchAndReplace(this.ProjectManager.WorkspaceManager);
            Child.ShowDialog();
        }

        private void tsmiNavigationLinkSearch_Click(object sender, EventArgs e)
        {
            frmNavigationLinkSearch Child = new frmNavigationLinkSearch(this.ProjectManager.WorkspaceManager);
            Child.ShowDialog();
        }

        private void tsmiInsertDevice_Click(object sender, EventArgs e)
        {
            // The insert commands all pass null as the first argument and differ only in the
            // WorkspaceNodeType.
            this.ProjectManager.WorkspaceManager.InsertWorkspaceNode(null, WorkspaceNodeType.Device);
        }

        private void tsmiInsertHMI_Click(object sender, EventArgs e)
        {
            this.ProjectManager.WorkspaceManager.InsertWorkspaceNode(null, WorkspaceNodeType.HMIPageContainer);
        }

        private void tsmiInsertCustomPageContainer_Click(object sender, EventArgs e)
        {
            this.ProjectManager.WorkspaceManager.InsertWorkspaceNode(null, WorkspaceNodeType.StandardPageContainer);
        }

        private void tsmiSetWelcomeMessage_Click(object sender, EventArgs e)
        {
            ProjectManager.WorkspaceManager.SetWelcomeMessage();
        }

        private void tsmiSetStartPage_Click(object sender, EventArgs e)
        {
            ProjectManager.WorkspaceManager.SetStartPage();
        }

        private void tsmiSetCounterInterval_Click(object sender, EventArgs e)
        {
            ProjectManager.WorkspaceManager.SetCounterInterval();
        }

        private void tsmiUserLevelEnterPassword_Click(object sender, EventArgs e)
        {
            ProjectManager.WorkspaceManager.SetUserLevel();
        }

        private void tsmiOpenDebugLog_Click(object sender, EventArgs e)
        {
            ProjectManager.WorkspaceManager.OpenDebugLog();
        }

        private void tsmiCopyManualsToDevice_Click(object sender, EventArgs e)
        {
            CopyFilesToDevice(NetworkResourceType.Manuals);
        }

        private void tsmiCopyDrawingsToDevice_Click(object sender, EventArgs e)
        {
            CopyFilesToDevice(NetworkResourceType.Drawings);
        }

        /// <summary>
        /// openFilesDialog allows several files, so all the selected paths are passed along with
        /// the resource type. A cancel does nothing.
        /// </summary>
        private void CopyFilesToDevice(NetworkResourceType ResourceType)
        {
            if (openFilesDialog.ShowDialog() == DialogResult.OK)
            {
                ProjectManager.FileManager.NetworkFileManager.ZipFilesAndUploadToDevice(openFilesDialog.FileNames, ResourceType);
            }
        }

        private void tsmiCopyManualsFromDevice_Click(object sender, EventArgs e)
        {
            CopyFilesFromDevice(NetworkResourceType.Manuals);
        }

        private void tsmiCopyDrawingsFromDevice_Click(object sender, EventArgs e)
        {
            CopyFilesFromDevice(NetworkResourceType.Drawings);
        }

        /// <summary>
        /// Uses a folder picker with single selection. dialog.FileName is the chosen folder, which
        /// is passed to the download along with the resource type.
        /// </summary>
        private void CopyFilesFromDevice(NetworkResourceType ResourceType)
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog();
            dialog.IsFolderPicker = true;
            dialog.Multiselect = false;

            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                ProjectManager.FileManager.NetworkFileManager.DownloadFileFromDeviceAndUnzip(ResourceType, dialog.FileName);
            }
        }

        private void tsmiAbout_Click(object sender, EventArgs e)
        {
            // The About dialog receives the version string built from
            // WorkspaceManager.BelteRelVersion.
            frmAbout frmAbout = new frmAbout(this, Utilities.StringFromSoftwareVersion(ProjectManager.WorkspaceManager.BelteRelVersion));
            frmAbout.ShowDialog();
        }

        /// <summary>
        /// The LinkDemand requires the immediate caller to hold unmanaged-code permission under
        /// code access security.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_SYSCOMMAND:
                    // Windows uses the low four bits of wParam internally, so they are masked off
                    // before comparing. For example, 0xF022 becomes 0xF020 and counts as a
                    // minimize.
                    int command = m.WParam.ToInt32() & 0xfff0;
                    if (command == SC_MINIMIZE)
                    {
                        if (ProjectManager.WorkspaceManager.TreeForm != null)
                        {
                            ProjectManager.WorkspaceManager.TreeForm.Focus();
                        }
                    }
                    break;
            }

            // Every message, minimize included, still reaches the base handler, so focusing the
            // tree does not stop the window from minimizing.
            base.WndProc(ref m);
        }

        private void frmMain_Deactivate(object sender, EventArgs e)
        {
            // When the main window is deactivated, focus passes to the tree window if one exists.
            if (ProjectManager.WorkspaceManager.TreeForm != null)
            {
                this.ProjectManager.WorkspaceManager.TreeForm.Focus();
            }
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Allows the close by default, which is the result once AppCloseRequested is true.
            e.Cancel = false;

            // While AppCloseRequested is false, every close attempt is cancelled whatever the
            // answers. The device and unsaved-change prompts match tsmiCloseProject_Click.
            if (!AppCloseRequested)
            {
                e.Cancel = true;
                bool Continue = true;

                foreach (var D in ProjectManager.DeviceManager.DeviceList)
                {
                    bool BreakLoop = false;

                    if (D.PendingNewValues)
                    {
                        switch (FlexibleMessageBox.Show(this, "There are parameter changes that have not been downloaded for " + D.Name + ". Close anyway?", "Pending Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, Color.White, false))
                        {
                            case DialogResult.Yes:
                                break;
                            case DialogResult.No:
                                Continue = false;
                                BreakLoop = true;
                                break;
                        }
                    }

                    if (Continue)
                    {
                        if (D.CommitDefined && D.UncommittedDownloads)
                        {
                            switch (FlexibleMessageBox.Show(this, "There are downloads that have not been committed for " + D.Name + ". Close anyway?", "Uncommitted Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, Color.White, false))
                            {
                                case DialogResult.Yes:
                                    break;
                                case DialogResult.No:
                                    Continue = false;
                                    BreakLoop = true;
                                    break;
                            }

                        }
                    }

                    if (BreakLoop)
                    {
                        break;
                    }
                }

                if (ProjectManager.FileManager.UnsavedChanges && Continue)
                {
                    switch (FlexibleMessageBox.Show(this, "There are unsaved changes. Close anyway?", "Unsaved Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, Color.White, false))
                    {
                        case DialogResult.Yes:
                            break;
                        case DialogResult.No:
                            Continue = false;
                            break;
                    }
                }

                // Once every prompt is accepted, the flag is set, the project is closed and the
                // control box is removed. The cancel set above still stands, so the window closes
                // only on a later close attempt, which skips all prompts.
                if (Continue)
                {
                    this.AppCloseRequested = true;
                    ProjectManager.CloseProject();
                    ControlBox = false;
                }
            }
        }
    }
}
