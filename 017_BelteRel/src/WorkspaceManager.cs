/*
 * Keeps the workspace tree of WorkspaceNode objects (devices, data containers and structures, page
 * containers, pages, quick view and data trace) and ties each node to at most one open form
 * through FormRef and FormRefIsConfig. Edits such as insert, rename, duplicate and delete change
 * both the project model held by ProjectManager and the node tree, then call RedrawTree, which
 * posts a rebuild to the tree form; that rebuild draws on GenerateTreeNodesFromWorkspaceNodes,
 * which filters nodes by UserLevel. Updates to open forms are marshalled onto their UI threads
 * with Invoke, which waits, or BeginInvoke, which only posts. The lists of open display forms are
 * shared with background callers under FormOpenCloseLock, and OpenKnightForm,
 * UpdateCustomPageFormRef and RemoveFormRef keep node references and those lists in step as forms
 * open, move between pages and close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using OxyPlot.WindowsForms;
using WeifenLuo.WinFormsUI.Docking;

namespace BelteRel
{
    /// <summary>
    /// The constructor sets only the project manager, main form and start page link; TreeForm and
    /// StartPageForm stay null until OpenTreeForm and OpenStartPageForm run, and
    /// InitializeUIForProjectOpen closes StartPageForm directly, so OpenStartPageForm has to come
    /// before it.
    /// </summary>
    public class WorkspaceManager
    {
        // General constants
        public static string MultiSelectionIndicator = "<<...>>"; // Properties that contain this for the content are not set when multiple elements are selected.

        // State and settings
        public SoftwareVersion BelteRelVersion = SoftwareVersion.V2_4_1;
        /// <summary>
        /// Custom page display forms open right now. OpenKnightForm and UpdateCustomPageFormRef add
        /// to it, RemoveFormRef removes from it and
        /// UpdateDeviceDisplayFormsForConnectionStateChange walks it; every one of these accesses
        /// in this class holds FormOpenCloseLock, and any new access should do the same.
        /// </summary>
        public List<FormStatus> OpenCustomPageForms = new List<FormStatus>();
        /// <summary>
        /// Data structure display forms open right now. Entries are added in OpenKnightForm,
        /// removed in RemoveFormRef and walked by UpdateDeviceDisplayFormsForConnectionStateChange,
        /// each time under FormOpenCloseLock.
        /// </summary>
        public List<FormStatus> OpenDataDisplayForms = new List<FormStatus>();
        public WorkspaceNode CopiedCustomPageNode = null; 
        public CustomPageElement CopiedCustomPageElement = null; 
        public DataElementLink CopiedDataLink = null; 
        /// <summary>
        /// AddDebugEntry appends to this log and, when the log display form is open, mirrors the
        /// newest entry onto it.
        /// </summary>
        public Logger DebugLog = new Logger("Debug");
        /// <summary>
        /// Starts at Basic. SetUserLevel is the only method here that changes it, and it does so
        /// under GlobalUIStateUpdateLock; DetermineWorkspaceNodeVisibilityFromAccessLevel reads it
        /// to filter the tree and to decide which forms CloseUnauthorizedForms closes.
        /// </summary>
        public AccessLevel UserLevel = AccessLevel.Basic;
        /// <summary>
        /// InitializeUIForProjectOpen shows this text in a message box when a project opens; an
        /// empty string means no box is shown.
        /// </summary>
        public string WelcomeMessage = "";
        /// <summary>
        /// Default of 125 ms. SetCounterInterval replaces it with any value Int32.TryParse accepts
        /// (for example "250" gives 250), with no range enforced here, and then reinitialises open
        /// custom page displays.
        /// </summary>
        public int TimerCounterInverval_ms = 125;
        /// <summary>
        /// In this class the lock is taken only around the UserLevel assignment in SetUserLevel.
        /// </summary>
        public object GlobalUIStateUpdateLock = new object();
        public object UserInputInterruptLock = new object();
        public bool UserInputInterruptFlag = false;
        /// <summary>
        /// Guards OpenCustomPageForms and OpenDataDisplayForms. It is held while enumerating those
        /// lists, so adds and removes from other threads cannot change them mid-loop.
        /// </summary>
        public object FormOpenCloseLock = new object();
        public bool DataTraceRunning = false;
        public bool ProjectClosing = false;
        public string FocusedPageID = "0";

        // References
        public frmMain MainForm;
        /// <summary>
        /// Gives access to the project model (devices, page containers, quick view, data traces)
        /// and to file handling; most edits here change that model alongside the node tree.
        /// </summary>
        public ProjectManager ProjectManager;
        /// <summary>
        /// Created by OpenStartPageForm and closed by InitializeUIForProjectOpen once a project
        /// opens.
        /// </summary>
        public frmStartPage StartPageForm;
        /// <summary>
        /// Set by OpenTreeForm. RedrawTree and the focus calls that use ?. do nothing while it is
        /// null.
        /// </summary>
        public frmWorkspaceTree TreeForm;
        /// <summary>
        /// Set by OpenDebugLog; AddDebugEntry writes to it only while its handle exists and it is
        /// not disposed.
        /// </summary>
        public frmLogDisplay DebugLogDisplay;
        /// <summary>
        /// Built in the constructor with empty device, container and page names and replaced by
        /// SetStartPage. RenameWorkspaceNode keeps its container and page names in step, and
        /// DeleteWorkspaceNode resets it to empty names when the page it points to is deleted.
        /// </summary>
        public PageLink StartPageLink;

        // Workspace
        public List<WorkspaceNode> WorkspaceNodes = new List<WorkspaceNode>();
        /// <summary>
        /// Flattens the whole tree, parents before their children, into a new list on every access.
        /// With roots [D1, QV] and D1 holding container C1 with structure S1, it yields D1, C1, S1,
        /// QV. Because it is a fresh list, loops over it can close forms and change FormRef without
        /// disturbing the enumeration, but each access re-walks the whole tree.
        /// </summary>
        public List<WorkspaceNode> WorkspaceNodesCollection { get { return CollectWorkspaceNodes(WorkspaceNodes).ToList(); } }
        /// <summary>
        /// True when any node anywhere in the tree, not only at the top level, currently holds this
        /// form.
        /// </summary>
        public bool FormHasWorkspaceNodeReference(KnightForm FormRef) { return WorkspaceNodesCollection.Find(WN => WN.FormRef == FormRef) != null; }
        /// <summary>
        /// Nodes with an open form of either kind, display or config.
        /// </summary>
        public List<WorkspaceNode> WorkspaceNodesWithFormRef { get { return WorkspaceNodesCollection.FindAll(WN => WN.FormRef != null); } }
        /// <summary>
        /// Lazy recursive iterator: nothing is walked until it is enumerated, so callers that
        /// change ChildNodes while consuming it must materialise it first, as DeleteWorkspaceNode
        /// does with ToList.
        /// </summary>
        private IEnumerable<WorkspaceNode> CollectWorkspaceNodes(List<WorkspaceNode> nodes) // Recursively collects the nodes and all their descendants
        {
            foreach (WorkspaceNode node in nodes)
            {
                // The node is yielded before its descendants, which gives the depth-first,
                // parent-first order shown above.
                yield return node;
                foreach (WorkspaceNode child in CollectWorkspaceNodes(node.ChildNodes))
                    yield return child;
            }
        }        

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ProjectManager"></param>
        /// <param name="ParentForm"></param>
        public WorkspaceManager(ProjectManager ProjectManager, frmMain ParentForm)
        {
            // Set the references
            this.ProjectManager = ProjectManager;
            // MainForm owns every dialog and message box this class shows and receives the menu
            // and title updates.
            MainForm = ParentForm;

            // Create the objects
            StartPageLink = new PageLink(ProjectManager, "", "", "");
        }

        /// <summary>
        /// Sets the application access level
        /// </summary>
        public void SetUserLevel()
        {
            // Get the password
            frmTextEntry ChildForm = new frmTextEntry(MainForm, "Authentication", "Password: ", "", true);
            // Only OK continues; Cancel or closing the dialog leaves the access level as it was.
            DialogResult Response = ChildForm.ShowDialog();
            if (Response == DialogResult.OK)
            {
                // Check the password and set the new user level
                AccessLevel NewUserLevel;
                // The Knight password is a fixed prefix followed by the local time as 24-hour
                // hours and minutes, so at 09:07 the suffix is "0907". It is computed after the
                // dialog returns, so the entry has to match the minute in which the dialog is
                // closed.
                string KnightAuthenticator = "<KNIGHT_PASSWORD_PREFIX>" + DateTime.Now.ToString("HHmm");
                string AdvancedAuthenticator = "<ADVANCED_PASSWORD>";
                // Exact, case-sensitive comparisons, with the Knight password checked before the
                // Advanced one.
                if (ChildForm.EnteredText == KnightAuthenticator) NewUserLevel = AccessLevel.Knight;
                else if (ChildForm.EnteredText == AdvancedAuthenticator) NewUserLevel = AccessLevel.Advanced;
                else
                {
                    // An empty entry drops back to Basic without an error message.
                    if (String.IsNullOrEmpty(ChildForm.EnteredText)) NewUserLevel = AccessLevel.Basic;
                    else
                    {
                        // A wrong non-empty password keeps the current level and shows an error;
                        // since the level is then unchanged, none of the updates below run.
                        NewUserLevel = UserLevel;
                        FlexibleMessageBox.Show(MainForm, "Invalid password.", "Login Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // Updates run only on a real change. Forms the new level may not see are closed
                // first, then the menus and remaining forms are refreshed, and last the tree is
                // rebuilt with the new visibility filter.
                if (UserLevel != NewUserLevel)
                {
                    // Perform updates
                    lock (GlobalUIStateUpdateLock) { UserLevel = NewUserLevel; }
                    CloseUnauthorizedForms();
                    UpdateFormsForUserLevel();
                    RedrawTree();
                }
            }
        }

        /// <summary>
        /// Sets the welcome message
        /// </summary>
        public void SetWelcomeMessage()
        {
            // Create confirmation window
            frmTextEntry ChildForm = new frmTextEntry(MainForm, "Set Welcome Message", "Message: ", WelcomeMessage, false);
            // On OK the entered text is stored as typed; an empty entry turns the welcome message
            // off.
            DialogResult Response = ChildForm.ShowDialog();
            if (Response == DialogResult.OK)
            {
                // Make the update
                WelcomeMessage = ChildForm.EnteredText;
            }
        }

        /// <summary>
        /// Sets the start page for the project
        /// </summary>
        public void SetStartPage()
        {
            // Get the selected page link using a page selector from the project manager
            List<CustomPageContainer> Containers = ProjectManager.CustomPageContainers;
            // The selector gets every page container in the project plus the current
            // StartPageLink.
            frmPageSelector ChildForm = new frmPageSelector(this, null, Containers, StartPageLink);
            // Only OK replaces StartPageLink; any other result keeps the existing link.
            DialogResult Response = ChildForm.ShowDialog();

            // Update the start page link
            if (Response == DialogResult.OK)
            {
                // Update the page link
                StartPageLink = ChildForm.SelectedPageLink;
            }
        }

        /// <summary>
        /// Set the device counter interval
        /// </summary>
        public void SetCounterInterval()
        {
            // Get the new interval
            frmTextEntry ChildForm = new frmTextEntry(MainForm, "Set Counter Interval", "Interval (ms):", TimerCounterInverval_ms.ToString(), false);
            // The dialog is prefilled with the current interval, so pressing OK without editing
            // keeps the same value.
            DialogResult Response = ChildForm.ShowDialog();
            if (Response == DialogResult.OK)
            {
                // Update the interval
                int Interval;
                // On a failed parse the stored interval is kept and the user is told its current
                // value.
                if (Int32.TryParse(ChildForm.EnteredText, out Interval))
                {
                    // Update forms
                    TimerCounterInverval_ms = Interval;
                    // Only custom page display forms are reinitialised so they pick up the new
                    // interval; nodes without an open form and config forms are skipped.
                    foreach (WorkspaceNode Node in WorkspaceNodesCollection.FindAll(WN => WN.Type == WorkspaceNodeType.CustomPage))
                        if (Node.FormRef != null && !Node.FormRefIsConfig) // Don't update config customscreens
                        {
                            // The cast holds because OpenKnightForm stores a frmCustomPageDisplay
                            // in FormRef for a custom page whose config flag is false.
                            frmCustomPageDisplay CustomPageDisplayForm = (frmCustomPageDisplay)Node.FormRef;
                            // Invoke blocks this thread until the form has finished reinitialising
                            // on its own UI thread.
                            CustomPageDisplayForm.Invoke(new MethodInvoker(() =>
                            {
                                CustomPageDisplayForm.InitializeDisplay();
                            }));
                        }
                }
                else
                {
                    // Notify user of invalid interval
                    FlexibleMessageBox.Show(MainForm, String.Format("Invalid interval. Interval remains at existing value of {0}", TimerCounterInverval_ms), 
                        "Set Interval Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Determine if a workspace node should be visible based on the asccess level
        /// </summary>
        /// <param name="AccessLevel"></param>
        /// <returns></returns>
        private bool DetermineWorkspaceNodeVisibilityFromAccessLevel(AccessLevel AccessLevel)
        {
            // A node is visible when the level it requires is at or below the user's level, with
            // Basic below Advanced below Knight. For example, an Advanced user sees Advanced and
            // Basic nodes, and a Knight node returns false.
            switch (UserLevel)
            {
                case AccessLevel.Knight:

                    switch (AccessLevel)
                    {
                        case AccessLevel.Knight:

                            return true;

                        case AccessLevel.Advanced:

                            return true;

                        case AccessLevel.Basic:

                            return true;
                    }
                    break;

                case AccessLevel.Advanced:

                    switch (AccessLevel)
                    {
                        case AccessLevel.Knight:

                            return false;

                        case AccessLevel.Advanced:

                            return true;

                        case AccessLevel.Basic:

                            return true;
                    }
                    break;

                case AccessLevel.Basic:

                    switch (AccessLevel)
                    {
                        case AccessLevel.Knight:

                            return false;

                        case AccessLevel.Advanced:

                            return false;

                        case AccessLevel.Basic:

                            return true;
                    }
                    break;
            }

            // Reached only when UserLevel or the node's level is outside the three handled values;
            // the error is logged and the node is treated as visible.
            AddDebugEntry("Error", "WorkspaceManager.DetermineWorkspaceNodeVisibilityFromAccessLevel", "Unidentified access level.");
            return true;
        }

        /// <summary>
        /// Update open forms for user level
        /// </summary>
        public void UpdateFormsForUserLevel()
        {
            // Update main form menu strip
            MainForm.Invoke(new MethodInvoker(() =>
            {
                // The main form's drop-down menus are refreshed first, and this call waits for
                // them to finish.
                MainForm.UpdateDropDownMenus();
            }));

            // Update each form
            foreach (WorkspaceNode Node in WorkspaceNodesCollection)
            {
                if (Node.FormRef != null)
                {
                    // Device nodes hold an overview form; OpenKnightForm creates no config form
                    // for devices, so the config flag is not checked here.
                    if (Node.Type == WorkspaceNodeType.Device)
                    {
                        // Update the overview form
                        frmOverview OverviewForm = (frmOverview)Node.FormRef;
                        OverviewForm.Invoke(new MethodInvoker(() =>
                        {
                            OverviewForm.UpdateForUserLevel();
                        }));
                    }
                    else if (Node.Type == WorkspaceNodeType.DataStructureContainer || Node.Type == WorkspaceNodeType.DataStructure)
                    {
                        // Data config forms are skipped; only data display forms refresh their
                        // interface for the new level.
                        if (!Node.FormRefIsConfig)
                        {
                            // Update the data display form
                            frmDataDisplay DataDisplayForm = (frmDataDisplay)Node.FormRef;
                            DataDisplayForm.Invoke(new MethodInvoker(() =>
                            {
                                DataDisplayForm.UpdateInterface();
                            }));
                        }
                    }
                    else if (Node.Type == WorkspaceNodeType.CustomPage)
                    {
                        // Custom page config forms are skipped; page displays redraw with the new
                        // level.
                        if(!Node.FormRefIsConfig)
                        {
                            // Update the page display form
                            frmCustomPageDisplay CustomPageForm = (frmCustomPageDisplay)Node.FormRef;
                            CustomPageForm.Invoke(new MethodInvoker(() =>
                            {
                                CustomPageForm.UpdateDisplay(false);
                            }));
                        }
                    }
                }
            }

            // Give the focus to the tree form to remove focus from buttons on the form
            TreeForm?.Focus();
        }

        /// <summary>
        /// Updates customscreen forms
        /// </summary>
        public void UpdateCustomScreenForms()
        {
            // Update each form
            foreach (WorkspaceNode Node in WorkspaceNodesCollection)
            {
                // Unlike UpdateFormsForUserLevel, this refreshes custom page config forms as well
                // as custom page displays; all other node types are ignored.
                if (Node.FormRef != null)
                {
                    if (Node.Type == WorkspaceNodeType.CustomPage)
                    {
                        if (!Node.FormRefIsConfig)
                        {
                            // Update the page display form
                            frmCustomPageDisplay CustomPageForm = (frmCustomPageDisplay)Node.FormRef;
                            CustomPageForm.Invoke(new MethodInvoker(() =>
                            {
                                CustomPageForm.UpdateDisplay(false);
                            }));
                        }
                        else
                        {
                            // Update the page config form
                            frmCustomPageConfig CustomPageForm = (frmCustomPageConfig)Node.FormRef;
                            CustomPageForm.Invoke(new MethodInvoker(() =>
                            {
                                // A page config form repopulates its contents instead of redrawing
                                // a display.
                                CustomPageForm.PopulateDisplay();
                            }));
                        }
                    }
                }
            }

            // Give the focus to the tree form to remove focus from buttons on the form
            TreeForm?.Focus();
        }

        /// <summary>
        /// Updates the device overview form for connection changed
        /// </summary>
        /// <param name="Device"></param>
        public void UpdateDeviceOverviewFormsForConnectionStateChange(KnightDevice Device)
        {
            // Update the network settings on the overview form
            WorkspaceNode OverviewNode = WorkspaceNodesCollection.Find(WN => WN.ParentDevice == Device && WN.Type == WorkspaceNodeType.Device);
            // Only the device's overview node is looked at; when its form is not open, nothing is
            // done.
            if (OverviewNode?.FormRef != null)
            {
                // Update the overview form
                frmOverview OverviewForm = (frmOverview)OverviewNode.FormRef;
                OverviewForm.Invoke(new MethodInvoker(() =>
                {
                    OverviewForm.UpdateNetworkControls();
                }));
            }
        }

        public void UpdateDeviceDisplayFormsForConnectionStateChange(KnightDevice Device) 
        {
            // Update the connection state on the data and custom screens associated with the device.
            // The updates are posted, not waited for, as the UI thread may be waiting on the lock.
            lock(FormOpenCloseLock)
            {
                // Data displays are matched to the device through the structure they show. Holding
                // FormOpenCloseLock for the whole loop keeps both lists stable while forms open or
                // close elsewhere.
                foreach (FormStatus DataDisplay in OpenDataDisplayForms)
                {
                    frmDataDisplay DataDisplayForm = (frmDataDisplay)DataDisplay.FormRef;
                    if (DataDisplayForm.Structure.ParentDevice == Device)
                    {
                        DataDisplayForm.BeginInvoke(new MethodInvoker(() =>
                        {
                            DataDisplayForm.UpdateInterface();
                        }));
                    }
                }

                foreach (FormStatus CustomPage in OpenCustomPageForms)
                {
                    frmCustomPageDisplay CustomPageDisplayForm = (frmCustomPageDisplay)CustomPage.FormRef;
                    // Pages in a container with no parent device (global containers) refresh on
                    // every device's connection change; device containers refresh only for their
                    // own device.
                    if (CustomPageDisplayForm.Page.ParentContainer.ParentDevice == null || CustomPageDisplayForm.Page.ParentContainer.ParentDevice == Device) // Global or container linked to device
                    {
                        CustomPageDisplayForm.BeginInvoke(new MethodInvoker(() =>
                        {
                            CustomPageDisplayForm.UpdateDisplay(false);
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Updates the refresh rate selection on the overview form for selected device
        /// </summary>
        /// <param name="Device"></param>
        public void UpdateRefreshRateSelection(KnightDevice Device)
        {
            // Update the refresh rate selection on the overview form
            WorkspaceNode OverviewNode = WorkspaceNodesCollection.Find(WN => WN.Type == WorkspaceNodeType.Device && WN.ParentDevice == Device);
            // Invoke makes the caller wait until the overview has rebuilt its refresh rate
            // selector.
            if (OverviewNode?.FormRef != null)
            {
                frmOverview OverviewForm = (frmOverview)OverviewNode.FormRef;
                OverviewForm.Invoke(new MethodInvoker(() =>
                {
                    OverviewForm.PopulateRefreshRateSelector();
                }));
            }
        }

        /// <summary>
        /// Updates the hearbeat selction checkbox on the overview form for the selected device
        /// </summary>
        /// <param name="Device"></param>
        public void UpdateHeartbeatCheckbox(KnightDevice Device)
        {
            // Update the heartbeat checkbox on the overview form
            WorkspaceNode OverviewNode = WorkspaceNodesCollection.Find(WN => WN.Type == WorkspaceNodeType.Device && WN.ParentDevice == Device);
            // Same lookup as the refresh rate update; the caller waits until the checkbox has been
            // updated on the UI thread.
            if (OverviewNode?.FormRef != null)
            {
                frmOverview OverviewForm = (frmOverview)OverviewNode.FormRef;
                OverviewForm.Invoke(new MethodInvoker(() =>
                {
                    OverviewForm.UpdateHeartbeatCheckbox();
                }));
            }
        }

        /// <summary>
        /// Updates the network activity display on the overview form for the selected device
        /// </summary>
        /// <param name="Device"></param>
        public void UpdateNetworkActivityDisplay(KnightDevice Device)
        {
            // Invoke BeginInvoke so the background counter thread isn't affected by UI operations
            // Only update the activity display
            WorkspaceNode OverviewNode = WorkspaceNodesCollection.Find(WN => WN.Type == WorkspaceNodeType.Device && WN.ParentDevice == Device);
            if (OverviewNode?.FormRef != null)
            {
                frmOverview OverviewForm = (frmOverview)OverviewNode.FormRef;
                // The activity update is posted and the caller carries on at once; if the overview
                // is not open, nothing is posted.
                OverviewForm.BeginInvoke(new MethodInvoker(() =>
                {
                    OverviewForm.UpdateNetworkActivityDisplay();
                }));
            }
        }

        /// <summary>
        /// Updates the network progress dislay on the overview form for the selected device
        /// </summary>
        /// <param name="Device"></param>
        /// <param name="PercentageComplete"></param>
        public void UpdateNetworkProgressDisplay(KnightDevice Device, int PercentageComplete)
        {
            // Ivoke BeginInvoke so the background networking thread isn't affected by UI operations
            // Only update the progress bar
            WorkspaceNode OverviewNode = WorkspaceNodesCollection.Find(WN => WN.Type == WorkspaceNodeType.Device && WN.ParentDevice == Device);
            if (OverviewNode?.FormRef != null)
            {
                frmOverview OverviewForm = (frmOverview)OverviewNode.FormRef;
                OverviewForm.BeginInvoke(new MethodInvoker(() =>
                {
                    // PercentageComplete is captured by the delegate, so the form shows the value
                    // passed at the time of posting even if later calls overtake it.
                    OverviewForm.UpdateNetworkProgressDisplay(PercentageComplete);
                }));
            }
        }

        /// <summary>
        /// Updates the save/backup timestamp display
        /// </summary>
        public void UpdateLastSaveTimestampDisplay()
        {
            // Update the each overview form display
            List<WorkspaceNode> OverviewNodes = WorkspaceNodesCollection.FindAll(WN => WN.Type == WorkspaceNodeType.Device);
            // Every device overview is updated, not just one device's, since save and backup
            // timestamps are shown on each overview.
            foreach (WorkspaceNode Node in OverviewNodes)
            {
                if (Node?.FormRef != null)
                {
                    frmOverview OverviewForm = (frmOverview)Node.FormRef;
                    OverviewForm.BeginInvoke(new MethodInvoker(() =>
                    {
                        // Posted with BeginInvoke, so this method returns without waiting for any
                        // overview to redraw.
                        OverviewForm.UpdateLastSaveBackupTimestamps();
                    }));
                }
            }
        }

        /// <summary>
        /// Closes forms that shouldn't be accessible any longer due to reduction to user access level
        /// </summary>
        public void CloseUnauthorizedForms()
        {
            // Update each form
            foreach (WorkspaceNode Node in WorkspaceNodesCollection)
            {
                // Runs over a snapshot list, so forms closing during the loop do not disturb it.
                if (Node.FormRef != null)
                {
                    // Config forms are judged as Knight-level and display forms by the node's own
                    // level. For example, after dropping to Advanced, an open data config form
                    // closes while a Basic page display stays open.
                    if (DetermineWorkspaceNodeVisibilityFromAccessLevel(Node.FormRefIsConfig ? AccessLevel.Knight : Node.AccessLevel) == false) // Config forms are knight assess only
                    {
                        Node.FormRef.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Update the project path display
        /// </summary>
        public void UpdateProjectPathDisplay()
        {
            // Create the parent form text for the project name/path
            string NewParentFormText = "BelteRel"; 
            // The title is "BelteRel" with no project, "BelteRel - Unsaved Project" for a project
            // that has no location set yet, and "BelteRel - " followed by the project path
            // otherwise.
            if (ProjectManager.FileManager.ProjectIsOpened)
            {
                NewParentFormText += " - "; 
                if (ProjectManager.FileManager.CurrentProjectLocation == ProjectLocationType.NotSet)
                    NewParentFormText += "Unsaved Project";
                else
                    NewParentFormText += ProjectManager.FileManager.CurrentProjectPath;
            }

            // Update the main form display
            MainForm.Invoke(new MethodInvoker(() =>
            {
                // The main form is renamed on its UI thread, and this call waits until that is
                // done.
                MainForm.Rename(NewParentFormText);
            }));
        }

        /// <summary>
        /// Initialized UI elements for project open
        /// </summary>
        public void InitializeUIForProjectOpen()
        {
            // Open the workspace tree, quick view, and data trace
            StartPageForm.Close();
            // The order matters: the start page form is closed, the title and menus are prepared,
            // and the tree form is created before any device or page form is opened.
            UpdateProjectPathDisplay();
            MainForm.EnableDropDownMenus();
            MainForm.UpdateDropDownMenus();
            // The start page is resolved first because it decides whether the tree form
            // auto-hides.
            CustomPage StartPage = ProjectManager.GetCustomPage(ProjectManager.WorkspaceManager.StartPageLink);
            // Auto-hide is on only when a start page exists and its container is Standard; with no
            // start page the tree stays shown as well.
            OpenTreeForm(StartPage != null && StartPage?.ParentContainer.Type == CustomPageContainerType.Standard); // Don't autohide when HMI starts up, autohide for standard pages
            // Growing the main form by one pixel and shrinking it back raises its resize handling
            // twice and leaves the final width unchanged.
            MainForm.Width += 1;
            MainForm.Width -= 1;

            // Open initial forms
            if (ProjectManager.DeviceManager.DeviceList.Count() > 0)
            {
                // Open device overviews
                foreach (WorkspaceNode Node in WorkspaceNodesCollection.FindAll(WN => WN.Type == WorkspaceNodeType.Device))
                {
                    // The lookup goes through the node's TreeNodeRef, so a device whose
                    // TreeNodeRef is null yields null, and OpenKnightForm ignores a null node.
                    OpenKnightForm(GetWorkspaceNodeFromTreeNode(Node.TreeNodeRef), false);
                }

                // Bring the first device overview forward
                OpenKnightForm(WorkspaceNodesCollection.Find(WN => WN.Type == WorkspaceNodeType.Device && WN.ParentDevice == ProjectManager.DeviceManager.DeviceList[0]), false);

                // Quick view for autolaunch
                OpenKnightForm(WorkspaceNodesCollection.Find(WN => WN.Type == WorkspaceNodeType.QuickView), false);
            }

            // Set the active device to the first device node found
            if (ProjectManager.DeviceManager.DeviceList.Count() > 0) ProjectManager.FileManager.NetworkFileManager.SelectedIPAddress = ProjectManager.DeviceManager.DeviceList[0].IPAddress; 

            // Open the start page if configured
            if (StartPage != null)
            {
                // Open the page directly since its the HMI point page, sets selected device to parent device as well
                OpenKnightForm(ProjectManager.GetCustomPageWorkspaceNode(StartPage), false);
            }

            // Display the welcome message
            if (WelcomeMessage != "")
            {
                // The welcome text is shown after every initial form has been opened.
                FlexibleMessageBox.Show(MainForm, WelcomeMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Information, Color.Yellow, true);
            }

            // Give the focus to the tree form
            TreeForm.Focus();
        }

        /// <summary>
        /// Updates UI elements for project import
        /// </summary>
        public void UpdateUIForProjectImport()
        {
            // Updates after importing a project
            MainForm.EnableDropDownMenus();
            // Unlike a full open, import keeps the existing tree form and redraws it instead of
            // creating a new one.
            MainForm.UpdateDropDownMenus();
            RedrawTree();

            // Reopen forms
            foreach (WorkspaceNode Node in WorkspaceNodesCollection.FindAll(WN => WN.Type == WorkspaceNodeType.Device))
            {
                // Overviews that are already open are only brought forward by OpenKnightForm;
                // missing ones are created.
                OpenKnightForm(GetWorkspaceNodeFromTreeNode(Node.TreeNodeRef), false);
            }

            // Bring the first device overview forward
            OpenKnightForm(WorkspaceNodesCollection.Find(WN => WN.Type == WorkspaceNodeType.Device && WN.ParentDevice == ProjectManager.DeviceManager.DeviceList[0]), false); 

            // Reinitialize the quick view table
            WorkspaceNode QuickViewNode = WorkspaceNodes.Find(WN => WN.Type == WorkspaceNodeType.QuickView);
            // The quick view node is searched only among the top-level nodes, where
            // InsertWorkspaceNode and the tree builders expect it.
            frmQuickView QuickViewForm = (frmQuickView)QuickViewNode.FormRef;
            // The table is rebuilt only when the quick view display form is open, not in config
            // mode.
            if (QuickViewNode.FormRefIsConfig == false && QuickViewForm != null)
                QuickViewForm.InitializeTable();

            // Close open data trace forms
            WorkspaceNode DataTraceNode = WorkspaceNodes.Find(WN => WN.Type == WorkspaceNodeType.DataTrace);
            // Any open data trace form is closed rather than refreshed after the import.
            DataTraceNode.FormRef?.Close();

            // Give the focus to the tree form
            TreeForm.Focus();
        }

        /// <summary>
        /// Open the start page form
        /// </summary>
        public void OpenStartPageForm()
        {
            // Open the start page form
            StartPageForm = new frmStartPage(this);
        }

        /// <summary>
        /// Generate tree nodes from worksapce nodes
        /// </summary>
        /// <returns></returns>
        public List<TreeNode> GenerateTreeNodesFromWorkspaceNodes()
        {
            // Builds at most three levels: top-level nodes; a device's children; and, below a
            // device, the structures of data containers and the pages of standard page containers.
            // Top-level standard and HMI page containers get their pages as children. A hidden
            // node hides its whole subtree, so a Basic user sees a Basic device and its Basic
            // container but not an Advanced structure inside it.
            List<TreeNode> TreeNodes = new List<TreeNode>();
            foreach (WorkspaceNode Node in WorkspaceNodes)
            {
                if (DetermineWorkspaceNodeVisibilityFromAccessLevel(Node.AccessLevel))
                {
                    TreeNode NewNode = new TreeNode(Node.Name);
                    // TreeNodeRef lets GetWorkspaceNodeFromTreeNode map a clicked tree node back
                    // to its workspace node.
                    Node.TreeNodeRef = NewNode;
                    if (Node.Type == WorkspaceNodeType.Device)
                    {
                        // Add structure containers and page containers to tree
                        foreach (WorkspaceNode ChildNode in Node.ChildNodes)
                        {
                            if (DetermineWorkspaceNodeVisibilityFromAccessLevel(ChildNode.AccessLevel))
                            {
                                TreeNode NewChildNode = new TreeNode(ChildNode.Name);
                                ChildNode.TreeNodeRef = NewChildNode;
                                // Device children of any other type are added without children.
                                switch (ChildNode.Type)
                                {
                                    case WorkspaceNodeType.DataStructureContainer:

                                        // Add data structures to tree
                                        foreach (WorkspaceNode GrandChildNode in ChildNode.ChildNodes)
                                        {
                                            if (DetermineWorkspaceNodeVisibilityFromAccessLevel(GrandChildNode.AccessLevel))
                                            {
                                                TreeNode NewGrandChildNode = new TreeNode(GrandChildNode.Name);
                                                GrandChildNode.TreeNodeRef = NewGrandChildNode;
                                                NewChildNode.Nodes.Add(NewGrandChildNode);
                                            }
                                        }
                                        break;

                                    case WorkspaceNodeType.StandardPageContainer:

                                        // Add pages to tree
                                        foreach (WorkspaceNode GrandChildNode in ChildNode.ChildNodes)
                                        {
                                            if (DetermineWorkspaceNodeVisibilityFromAccessLevel(GrandChildNode.AccessLevel))
                                            {
                                                TreeNode NewGrandChildNode = new TreeNode(GrandChildNode.Name);
                                                GrandChildNode.TreeNodeRef = NewGrandChildNode;
                                                NewChildNode.Nodes.Add(NewGrandChildNode);
                                            }
                                        }
                                        break;
                                }
                                NewNode.Nodes.Add(NewChildNode);
                            }
                        }
                    }
                    else if (Node.Type == WorkspaceNodeType.StandardPageContainer || Node.Type == WorkspaceNodeType.HMIPageContainer)
                    {
                        // Add pages to tree
                        foreach (WorkspaceNode ChildNode in Node.ChildNodes)
                        {
                            if (DetermineWorkspaceNodeVisibilityFromAccessLevel(ChildNode.AccessLevel))
                            {
                                TreeNode NewChildNode = new TreeNode(ChildNode.Name);
                                ChildNode.TreeNodeRef = NewChildNode;
                                NewNode.Nodes.Add(NewChildNode);
                            }
                        }
                    }
                    TreeNodes.Add(NewNode);
                }
            }
            return TreeNodes;
        }

        /// <summary>
        /// Generate data replacement tree nodes
        /// </summary>
        /// <returns></returns>
        public List<TreeNode> GenerateDataLinkReplacementTreeNodesFromWorkspaceNodes()
        {
            // Builds the tree used for data link replacement, with no access-level filtering. A
            // device keeps only its standard page containers and their pages, so data containers
            // are left out; top-level page containers keep their pages; quick view and data trace
            // are added as leaves; other top-level types are dropped.
            List<TreeNode> TreeNodes = new List<TreeNode>();
            foreach (WorkspaceNode Node in WorkspaceNodes)
            {
                TreeNode NewNode = new TreeNode(Node.Name);
                // A separate reference field is used so this tree does not overwrite TreeNodeRef
                // from the main tree; GetWorkspaceNodeFromTreeNode checks both.
                Node.DataLinkReplacementTreeNodeRef = NewNode;
                if (Node.Type == WorkspaceNodeType.Device)
                {
                    // Add page containers
                    foreach (WorkspaceNode ChildNode in Node.ChildNodes)
                    {
                        if (ChildNode.Type == WorkspaceNodeType.StandardPageContainer)
                        {
                            TreeNode NewChildNode = new TreeNode(ChildNode.Name);
                            ChildNode.DataLinkReplacementTreeNodeRef = NewChildNode;

                            // Add pages
                            foreach (WorkspaceNode GrandChildNode in ChildNode.ChildNodes)
                            {
                                TreeNode NewGrandChildNode = new TreeNode(GrandChildNode.Name);
                                GrandChildNode.DataLinkReplacementTreeNodeRef = NewGrandChildNode;
                                NewChildNode.Nodes.Add(NewGrandChildNode);
                            }
                            NewNode.Nodes.Add(NewChildNode);
                        }
                    }
                    TreeNodes.Add(NewNode);
                }
                else if (Node.Type == WorkspaceNodeType.StandardPageContainer || Node.Type == WorkspaceNodeType.HMIPageContainer)
                {
                    // Add pages to tree
                    foreach (WorkspaceNode ChildNode in Node.ChildNodes)
                    {
                        TreeNode NewChildNode = new TreeNode(ChildNode.Name);
                        ChildNode.DataLinkReplacementTreeNodeRef = NewChildNode;
                        NewNode.Nodes.Add(NewChildNode);
                    }
                    TreeNodes.Add(NewNode);
                }
                else if (Node.Type == WorkspaceNodeType.QuickView || Node.Type == WorkspaceNodeType.DataTrace)
                {
                    // Add the quick view and data trace to the tree so they can get the data link replacement button
                    TreeNodes.Add(NewNode);
                }
            }
            return TreeNodes;
        }

        /// <summary>
        /// Generate data search tree nodes
        /// </summary>
        /// <param name="LinkToSearch"></param>
        /// <returns></returns>
        public List<TreeNode> GenerateDataLinkSearchTreeNodesFromWorkspaceNodes(DataElementLink LinkToSearch)
        {
            // Builds a tree of the places that use a given link, matched by LinkID. Each level is
            // entered only when its AllDataLinks contains the ID, so branches without a match are
            // pruned before their children are walked. The tree nodes carry no workspace node
            // references, so GetWorkspaceNodeFromTreeNode returns null for them.
            List<TreeNode> TreeNodes = new List<TreeNode>();
            foreach (WorkspaceNode Node in WorkspaceNodes)
            {
                TreeNode NewNode = new TreeNode(Node.Name);
                if (Node.Type == WorkspaceNodeType.Device)
                {
                    KnightDevice Device = Node.ParentDevice;
                    // A device is added only when the device-wide link list contains the ID; the
                    // per-use checks below then show where.
                    if (Device.AllDataLinks.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                    {
                        // Device functions
                        TreeNode FunctionsNode = new TreeNode("Device Functions");
                        // Each device function is checked only when it is defined, so its link is
                        // read only in that case.
                        if (Device.CommitDefined && Device.CommitDataLink.LinkID == LinkToSearch.LinkID) FunctionsNode.Nodes.Add(new TreeNode("Commit"));
                        if (Device.RevertDefined && Device.RevertDataLink.LinkID == LinkToSearch.LinkID) FunctionsNode.Nodes.Add(new TreeNode("Revert"));
                        if (Device.HeartbeatDefined && Device.HeartbeatDataLink.LinkID == LinkToSearch.LinkID) FunctionsNode.Nodes.Add(new TreeNode("Heartbeat"));
                        if (Device.FocusedPageFeedbackDefined && Device.FocusedPageFeedbackDataLink.LinkID == LinkToSearch.LinkID) FunctionsNode.Nodes.Add(new TreeNode("Focused Page Feedback"));
                        if (Device.VersionValidationInputs.FindAll(I => I.LinkID == LinkToSearch.LinkID).Count > 0) FunctionsNode.Nodes.Add(new TreeNode("Version Validation"));
                        // The Device Functions group appears only when at least one function
                        // matched.
                        if (FunctionsNode.Nodes.Count > 0) NewNode.Nodes.Add(FunctionsNode);

                        // Add page containers
                        foreach (WorkspaceNode ChildNode in Node.ChildNodes)
                        {
                            if (ChildNode.Type == WorkspaceNodeType.StandardPageContainer)
                            {
                                CustomPageContainer PageContainer = ProjectManager.GetCustomPageContainer(ChildNode);
                                // A matching container node is added under the device whenever
                                // this container-level check passes, whether or not any page under
                                // it is added.
                                if (PageContainer.AllDataLinks.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                {
                                    TreeNode NewChildNode = new TreeNode(ChildNode.Name);

                                    // Add pages
                                    foreach (WorkspaceNode GrandChildNode in ChildNode.ChildNodes)
                                    {
                                        CustomPage Page = ProjectManager.GetCustomPage(GrandChildNode);
                                        // Pages are resolved from their workspace node through the
                                        // project manager and checked the same way.
                                        if (Page.AllDataLinks.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                        {
                                            TreeNode NewGrandChildNode = new TreeNode(GrandChildNode.Name);

                                            // Add elements to tree
                                            foreach (CustomPageElement Element in Page.Elements)
                                            {
                                                if (Element.AllDataLinks.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                                {
                                                    TreeNode NewGreatGrandChildNode = new TreeNode(Element.Name);
                                                    // A State Inputs child marks the link being used as
                                                    // one of the element's state inputs.
                                                    if (Element.StateInputs.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                                        NewGreatGrandChildNode.Nodes.Add(new TreeNode("State Inputs"));

                                                    // Add the states
                                                    foreach (CustomPageElementState State in Element.States)
                                                    {
                                                        // States are labelled by SelectionID and added only
                                                        // when one of their attribute groups uses the link.
                                                        TreeNode NewStateChildNode = new TreeNode(State.SelectionID);

                                                        // With ?., a missing attribute group gives a null
                                                        // count, and null > 0 is false, so absent groups are
                                                        // skipped without an exception.
                                                        if (State.AttributeSet.SizeShift?.Inputs.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                                            NewStateChildNode.Nodes.Add(new TreeNode("Size Shift"));
                                                        if (State.AttributeSet.LocationShift?.Inputs.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                                            NewStateChildNode.Nodes.Add(new TreeNode("Location Shift"));
                                                        if (State.AttributeSet.LinkedText?.Inputs.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                                            NewStateChildNode.Nodes.Add(new TreeNode("Text Expression"));
                                                        if (State.AttributeSet.ButtonOperation?.Inputs.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                                            NewStateChildNode.Nodes.Add(new TreeNode("Button Operation"));
                                                        if (State.AttributeSet.TextboxOperation?.Inputs.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                                            NewStateChildNode.Nodes.Add(new TreeNode("Textbox Operation"));
                                                        if (State.AttributeSet.GridOperation?.Inputs.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                                            NewStateChildNode.Nodes.Add(new TreeNode("Grid Operation"));

                                                        // States with no matching attribute are dropped so
                                                        // the element lists only the relevant states.
                                                        if (NewStateChildNode.Nodes.Count > 0) NewGreatGrandChildNode.Nodes.Add(NewStateChildNode);
                                                    }

                                                    NewGrandChildNode.Nodes.Add(NewGreatGrandChildNode);
                                                }
                                            }

                                            NewChildNode.Nodes.Add(NewGrandChildNode);
                                        }
                                    }
                                    NewNode.Nodes.Add(NewChildNode);
                                }
                            }
                        }

                        TreeNodes.Add(NewNode);
                    }
                }
                else if (Node.Type == WorkspaceNodeType.StandardPageContainer || Node.Type == WorkspaceNodeType.HMIPageContainer)
                {
                    // Add pages to tree
                    CustomPageContainer PageContainer = ProjectManager.GetCustomPageContainer(Node);
                    // Top-level page containers place pages directly under the container node, one
                    // level shallower than pages under a device.
                    if (PageContainer.AllDataLinks.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                    {
                        foreach (WorkspaceNode ChildNode in Node.ChildNodes)
                        {
                            CustomPage Page = ProjectManager.GetCustomPage(ChildNode);
                            if (Page.AllDataLinks.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                            {
                                TreeNode NewChildNode = new TreeNode(ChildNode.Name);

                                // Add elements to tree
                                foreach (CustomPageElement Element in Page.Elements)
                                {
                                    if (Element.AllDataLinks.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                    {
                                        TreeNode NewGrandChildNode = new TreeNode(Element.Name);
                                        if (Element.StateInputs.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                            NewGrandChildNode.Nodes.Add(new TreeNode("State Inputs"));

                                        // Add states to tree
                                        foreach (CustomPageElementState State in Element.States)
                                        {
                                            TreeNode NewStateChildNode = new TreeNode(State.SelectionID);

                                            if (State.AttributeSet.SizeShift?.Inputs.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                                NewStateChildNode.Nodes.Add(new TreeNode("Size Shift"));
                                            if (State.AttributeSet.LocationShift?.Inputs.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                                NewStateChildNode.Nodes.Add(new TreeNode("Location Shift"));
                                            if (State.AttributeSet.LinkedText?.Inputs.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                                NewStateChildNode.Nodes.Add(new TreeNode("Text Expression"));
                                            if (State.AttributeSet.ButtonOperation?.Inputs.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                                NewStateChildNode.Nodes.Add(new TreeNode("Button Operation"));
                                            if (State.AttributeSet.TextboxOperation?.Inputs.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                                NewStateChildNode.Nodes.Add(new TreeNode("Textbox Operation"));
                                            if (State.AttributeSet.GridOperation?.Inputs.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                                                NewStateChildNode.Nodes.Add(new TreeNode("Grid Operation"));

                                            if (NewStateChildNode.Nodes.Count > 0) NewGrandChildNode.Nodes.Add(NewStateChildNode);
                                        }

                                        NewChildNode.Nodes.Add(NewGrandChildNode);
                                    }
                                }

                                NewNode.Nodes.Add(NewChildNode);
                            }
                        }

                        TreeNodes.Add(NewNode);
                    }
                }
                else if (Node.Type == WorkspaceNodeType.QuickView)
                {
                    // Add the quick view to the tree if any of its elements use the link
                    List<DataElementLink> QuickViewLinks = new List<DataElementLink>();
                    // Quick view and data trace are not nested; their top-level node is added only
                    // when one of their elements uses the link.
                    foreach (QuickViewElement Element in ProjectManager.QuickViewElements) QuickViewLinks.Add(Element.DataLink);
                    if (QuickViewLinks.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                        TreeNodes.Add(NewNode);
                }
                else if (Node.Type == WorkspaceNodeType.DataTrace)
                {
                    // Add the data trace to the tree if any of its elements use the link
                    List<DataElementLink> DataTraceLinks = new List<DataElementLink>();
                    // Data trace links are flattened across all collections before the ID check.
                    foreach (DataTraceCollection Collection in ProjectManager.DataTraceCollections)
                        foreach (DataTraceElement Element in Collection.TraceElements)
                            DataTraceLinks.Add(Element.DataLink);
                    if (DataTraceLinks.FindAll(L => L.LinkID == LinkToSearch.LinkID).Count > 0)
                        TreeNodes.Add(NewNode);
                }
            }
            return TreeNodes;
        }

        /// <summary>
        /// Generate broken navigation link tree nodes
        /// </summary>
        /// <returns></returns>
        public List<TreeNode> GenerateBrokenNavigationLinkSearchTreeNodesFromWorkspaceNodes()
        {
            // Same pruned layout as the data link search, but the filter is a navigation link that
            // is Undefined or Broken. These tree nodes likewise carry no workspace node
            // references.
            List<TreeNode> TreeNodes = new List<TreeNode>();
            foreach (WorkspaceNode Node in WorkspaceNodes)
            {
                TreeNode NewNode = new TreeNode(Node.Name);
                if (Node.Type == WorkspaceNodeType.Device)
                {
                    KnightDevice Device = Node.ParentDevice;
                    // The device-wide check gates the whole device branch; a device with no such
                    // links adds nothing.
                    if (Device.AllNavigationLinks.FindAll(L => L.Undefined || L.Broken).Count > 0)
                    {
                        // Add page containers
                        foreach (WorkspaceNode ChildNode in Node.ChildNodes)
                        {
                            if (ChildNode.Type == WorkspaceNodeType.StandardPageContainer)
                            {
                                CustomPageContainer PageContainer = ProjectManager.GetCustomPageContainer(ChildNode);
                                if (PageContainer.AllNavigationLinks.FindAll(L => L.Undefined || L.Broken).Count > 0)
                                {
                                    TreeNode NewChildNode = new TreeNode(ChildNode.Name);

                                    // Add pages
                                    foreach (WorkspaceNode GrandChildNode in ChildNode.ChildNodes)
                                    {
                                        CustomPage Page = ProjectManager.GetCustomPage(GrandChildNode);
                                        if (Page.AllNavigationLinks.FindAll(L => L.Undefined || L.Broken).Count > 0)
                                        {
                                            TreeNode NewGrandChildNode = new TreeNode(GrandChildNode.Name);

                                            // Add elements to tree
                                            foreach (CustomPageElement Element in Page.Elements)
                                            {
                                                if (Element.AllNavigationLinks.FindAll(L => L.Undefined || L.Broken).Count > 0)
                                                {
                                                    TreeNode NewGreatGrandChildNode = new TreeNode(Element.Name);
                                                    foreach (CustomPageElementState State in Element.States)
                                                    {
                                                        TreeNode NewStateChildNode = new TreeNode(State.SelectionID);
                                                        // Undefined and Broken are checked separately, so a
                                                        // state can show both lines.
                                                        if (State.AttributeSet.DestinationPageLink.Undefined) NewStateChildNode.Nodes.Add(new TreeNode("Destination Page: Undefined"));
                                                        if (State.AttributeSet.DestinationPageLink.Broken) NewStateChildNode.Nodes.Add(new TreeNode("Destination Page: Broken"));
                                                        if (NewStateChildNode.Nodes.Count > 0) NewGreatGrandChildNode.Nodes.Add(NewStateChildNode);
                                                    }

                                                    NewGrandChildNode.Nodes.Add(NewGreatGrandChildNode);
                                                }
                                            }

                                            NewChildNode.Nodes.Add(NewGrandChildNode);
                                        }
                                    }
                                    NewNode.Nodes.Add(NewChildNode);
                                }
                            }
                        }

                        TreeNodes.Add(NewNode);
                    }
                }
                else if (Node.Type == WorkspaceNodeType.StandardPageContainer || Node.Type == WorkspaceNodeType.HMIPageContainer)
                {
                    // Add pages to tree
                    CustomPageContainer PageContainer = ProjectManager.GetCustomPageContainer(Node);
                    // A top-level container is entered only when at least one of its navigation
                    // links is undefined or broken.
                    if (PageContainer.AllNavigationLinks.FindAll(L => L.Undefined || L.Broken).Count > 0)
                    {
                        TreeNode NewChildNode = new TreeNode(Node.Name);
                        foreach (WorkspaceNode ChildNode in Node.ChildNodes)
                        {
                            CustomPage Page = ProjectManager.GetCustomPage(ChildNode);
                            if (Page.AllNavigationLinks.FindAll(L => L.Undefined || L.Broken).Count > 0)
                            {
                                TreeNode NewGrandChildNode = new TreeNode(ChildNode.Name);

                                // Add elements to tree
                                foreach (CustomPageElement Element in Page.Elements)
                                {
                                    // Only elements with a bad destination are listed, and under
                                    // them only states whose destination is undefined or broken.
                                    if (Element.AllNavigationLinks.FindAll(L => L.Undefined || L.Broken).Count > 0)
                                    {
                                        TreeNode NewGreatGrandChildNode = new TreeNode(Element.Name);
                                        foreach (CustomPageElementState State in Element.States)
                                        {
                                            TreeNode NewStateChildNode = new TreeNode(State.SelectionID);
                                            if (State.AttributeSet.DestinationPageLink.Undefined) NewStateChildNode.Nodes.Add(new TreeNode("Destination Page: Undefined"));
                                            if (State.AttributeSet.DestinationPageLink.Broken) NewStateChildNode.Nodes.Add(new TreeNode("Destination Page: Broken"));
                                            if (NewStateChildNode.Nodes.Count > 0) NewGreatGrandChildNode.Nodes.Add(NewStateChildNode);
                                        }

                                        NewGrandChildNode.Nodes.Add(NewGreatGrandChildNode);
                                    }
                                }

                                NewChildNode.Nodes.Add(NewGrandChildNode);
                            }
                        }

                        NewNode.Nodes.Add(NewChildNode);
                        // The container's node is added to the result only after its pages have
                        // been walked.
                        TreeNodes.Add(NewNode);
                    }
                }
            }
            return TreeNodes;
        }

        /// <summary>
        /// Duplicates a device
        /// </summary>
        /// <param name="DeviceToDuplicateNode"></param>
        public void DuplicateDevice(WorkspaceNode DeviceToDuplicateNode)
        {
            // Copy Workspace Nodes
            WorkspaceNode NewDuplicateDeviceNode = ProjectManager.FileManager.CreateDeviceWorkspaceNodeFromXML(ProjectManager.FileManager.GenerateDeviceXMLFromWorkspaceNode(DeviceToDuplicateNode),
                ProjectManager.FileManager.CurrentKSPVersion, "Copy");
            // The copy is made by writing the device node out to XML and reading it back as a new
            // node, so it includes exactly what that XML round-trip carries; the copy is added as
            // a top-level node.
            WorkspaceNodes.Add(NewDuplicateDeviceNode);
            // RedrawTree only queues the draw (BeginInvoke), so the new node has no tree node yet:
            // the form is opened from the node itself.
            RedrawTree();
            // The new device's overview is opened from the node itself.
            OpenKnightForm(NewDuplicateDeviceNode, false);
        }

        /// <summary>
        /// Insert workspace node
        /// </summary>
        /// <param name="ParentNode"></param>
        /// <param name="NodeType"></param>
        public void InsertWorkspaceNode(WorkspaceNode ParentNode, WorkspaceNodeType NodeType)
        {
            // Get the name and code for the new node
            string NewNodeBaseName = "";
            // For each node type a name is built as base name plus a number, starting at the
            // current count plus one and going up until the name is unused. For example, with
            // devices "Device 1" and "Device 3" the count is 2, "Device 3" is taken, and "Device
            // 4" is chosen.
            int NewNodeCodeValue = 0; 
            switch (NodeType)
            {
                case WorkspaceNodeType.Device:

                    // Create the changes
                    NewNodeBaseName = "Device "; 
                    // Devices are checked by name against the whole device list.
                    NewNodeCodeValue = ProjectManager.DeviceManager.DeviceList.Count + 1;
                    string NewDeviceName;
                    do
                    {
                        NewDeviceName = NewNodeBaseName + NewNodeCodeValue.ToString();
                        NewNodeCodeValue += 1;
                    } while (ProjectManager.DeviceManager.GetDevice(NewDeviceName) != null);
                    // The device goes into the project's device list, and its node becomes a
                    // top-level node.
                    ProjectManager.DeviceManager.DeviceList.Add(new KnightDevice(ProjectManager, NewDeviceName));
                    WorkspaceNode NewDeviceNode = new WorkspaceNode(this, WorkspaceNodeType.Device, NewDeviceName, AccessLevel.Basic);
                    WorkspaceNodes.Add(NewDeviceNode);
                    break;

                case WorkspaceNodeType.DataStructureContainer:
                    // Determine the next node name value 
                    KnightDevice Device = ParentNode.ParentDevice; 
                    NewNodeBaseName = "Data Container "; 
                    // Data container names only need to be unique within the parent device.
                    NewNodeCodeValue = Device.DataStructureContainers.Count + 1;
                    string NewDataContainerName;
                    do
                    {
                        // Get next value in case the list of names isnt sorted in ascending order
                        NewDataContainerName = NewNodeBaseName + NewNodeCodeValue.ToString();
                        NewNodeCodeValue += 1;
                    } while (Device.GetDataStructureContainer(NewDataContainerName) != null); 

                    // Create the new WorkspaceNode
                    Device.DataStructureContainers.Add(new DataStructureContainer(Device, NewDataContainerName));
                    // The model container and its workspace node get the same name, which later
                    // lookups by node name rely on.
                    ParentNode.ChildNodes.Add(new WorkspaceNode(this, WorkspaceNodeType.DataStructureContainer, NewDataContainerName, AccessLevel.Basic));
                    break;

                case WorkspaceNodeType.DataStructure:
                    // Determine the next node name value 
                    DataStructureContainer ParentDataContainer = ParentNode.ParentDevice.GetDataStructureContainer(ParentNode.Name);
                    NewNodeBaseName = "Structure "; 
                    // Structure numbering counts only the structures in this container.
                    NewNodeCodeValue = ParentDataContainer.DataStructures.Count + 1;
                    string NewDataStructureName;
                    do
                    {
                        // Get next value in case the list of names isnt sorted in ascending order
                        NewDataStructureName = NewNodeBaseName + NewNodeCodeValue.ToString();
                        NewNodeCodeValue += 1;
                    } while (ParentDataContainer.DataStructures.Find(DS => DS.Name == NewDataStructureName) != null);

                    // Create the new structure
                    ParentDataContainer.DataStructures.Add(new DataStructure(ParentDataContainer, NewDataStructureName));
                    ParentNode.ChildNodes.Add(new WorkspaceNode(this, WorkspaceNodeType.DataStructure, NewDataStructureName, AccessLevel.Basic));
                    break;

                case WorkspaceNodeType.StandardPageContainer:
                    // Determine the next node name value 
                    NewNodeBaseName = "Page Container "; 
                    // The starting number counts standard containers across the whole project, but
                    // uniqueness is checked only within ParentNode's device, or among containers
                    // with no device when ParentNode is null. For example, two standard containers
                    // on another device make this one start at "Page Container 3".
                    NewNodeCodeValue = ProjectManager.CustomPageContainers.FindAll(CPC => CPC.Type == CustomPageContainerType.Standard).Count + 1;
                    string NewPageContainerName;
                    do
                    {
                        NewPageContainerName = NewNodeBaseName + NewNodeCodeValue.ToString();
                        NewNodeCodeValue += 1;
                    } while (ProjectManager.GetCustomPageContainer(ParentNode?.ParentDevice, NewPageContainerName) != null); 

                    // Create the new workspace node
                    CustomPageContainer NewPageContainer = new CustomPageContainer(this, NewPageContainerName, CustomPageContainerType.Standard);
                    ProjectManager.CustomPageContainers.Add(NewPageContainer);
                    WorkspaceNode NewPageContainerNode = new WorkspaceNode(this, WorkspaceNodeType.StandardPageContainer, NewPageContainerName, AccessLevel.Basic);
                    // With a parent, the container is assigned to that device and nested under its
                    // node; without one it is a global, top-level container.
                    if (ParentNode != null)
                    {
                        NewPageContainer.AssignToParentDevice(ParentNode.ParentDevice);
                        ParentNode.ChildNodes.Add(NewPageContainerNode);
                    }
                    else
                    {
                        WorkspaceNodes.Add(NewPageContainerNode);
                    }
                    break;

                case WorkspaceNodeType.HMIPageContainer:
                    // Determine the next node name value 
                    NewNodeBaseName = "HMI "; 
                    // HMI containers are counted across the project and are added as top-level
                    // nodes, even when a parent node is passed.
                    NewNodeCodeValue = ProjectManager.CustomPageContainers.FindAll(CPC => CPC.Type == CustomPageContainerType.HMI).Count + 1;
                    string NewHMIName;
                    do
                    {
                        NewHMIName = NewNodeBaseName + NewNodeCodeValue.ToString();
                        NewNodeCodeValue += 1;
                    } while (ProjectManager.GetCustomPageContainer(ParentNode?.ParentDevice, NewHMIName) != null);

                    // Create the new HMI
                    CustomPageContainer NewHMIContainer = new CustomPageContainer(this, NewHMIName, CustomPageContainerType.HMI);
                    ProjectManager.CustomPageContainers.Add(NewHMIContainer);
                    // An HMI container starts without a start page, so opening it reports an error
                    // until one is set.
                    WorkspaceNodes.Add(new WorkspaceNode(this, WorkspaceNodeType.HMIPageContainer, NewHMIName, AccessLevel.Basic));

                    break;

                case WorkspaceNodeType.CustomPage:

                    // Determine the next node name value 
                    CustomPageContainer ParentContainer = ProjectManager.GetCustomPageContainer(ParentNode);
                    NewNodeBaseName = "Page "; 
                    // Page numbering counts the pages of the parent container, whose model
                    // container is found from ParentNode.
                    NewNodeCodeValue = ParentContainer.Pages.Count + 1;
                    string NewCustomPageName;
                    do
                    {
                        // Get next value in case the list of names isnt sorted in ascending order
                        NewCustomPageName = NewNodeBaseName + NewNodeCodeValue.ToString();
                        NewNodeCodeValue += 1;
                    } while (ParentContainer.Pages.Find(CP => CP.Name == NewCustomPageName) != null);

                    // Create the new page
                    ParentContainer.Pages.Add(new CustomPage(ParentContainer, NewCustomPageName));
                    // The page and its node share the name, since page lookups from a node go by
                    // name.
                    ParentNode.ChildNodes.Add(new WorkspaceNode(this, WorkspaceNodeType.CustomPage, NewCustomPageName, AccessLevel.Basic));
                    break;
            }

            // Redraw the tree with the new name
            RedrawTree();
        }

        /// <summary>
        /// Gets a workspace node from a tree node.
        /// </summary>
        /// <param name="Node"></param>
        /// <returns></returns>
        public WorkspaceNode GetWorkspaceNodeFromTreeNode(TreeNode Node)
        {
            // A null tree node gives null without searching.
            if (Node != null)
            {
                // Matches tree nodes from both the main tree and the data link replacement tree.
                return WorkspaceNodesCollection.Find(WN => WN.TreeNodeRef == Node || WN.DataLinkReplacementTreeNodeRef == Node);
            }
            else
                return null;
        }

        /// <summary>
        /// Renames a workspace node
        /// </summary>
        /// <param name="Node"></param>
        public void RenameWorkspaceNode(WorkspaceNode Node, string NewName)
        {
            // Rename the project object that has the actual name stored
            if (Node != null && NewName != null)
            {
                // Nothing happens when the node or the new name is null, or when the name is
                // unchanged; this includes the redraw and form renames at the end.
                string OldName = Node.Name;
                if (OldName != NewName)
                {
                    // Process the change
                    if (Node.Type == WorkspaceNodeType.DataStructureContainer)
                    {
                        // Get references
                        KnightDevice Device = Node.ParentDevice;

                        // Make changes
                        if (Device != null)
                        {
                            // Make sure no structure containers in the device exist with the same name
                            if (Device.GetDataStructureContainer(NewName) == null)
                            {
                                // Rename the data structure container
                                DataStructureContainer DataContainer = Node.ParentDevice.GetDataStructureContainer(OldName);
                                // The node and the model object are renamed together, so lookups
                                // by node name keep finding the model object.
                                if (DataContainer != null)
                                {
                                    // Update name
                                    DataContainer.Name = NewName;
                                    Node.Name = NewName;

                                    // Update references in heartbeat, commit, revert, quickview elements, data traces, and custom pages
                                    if (Device.HeartbeatDataLink.ContainerName == OldName)
                                    {
                                        Device.HeartbeatDataLink.ContainerName = NewName;
                                    }
                                    if (Device.CommitDataLink.ContainerName == OldName)
                                    {
                                        Device.CommitDataLink.ContainerName = NewName;
                                    }
                                    if (Device.RevertDataLink.ContainerName == OldName)
                                    {
                                        Device.RevertDataLink.ContainerName = NewName;
                                    }
                                    // Only the container name field of each matching link is
                                    // rewritten; the structure names stay as they were.
                                    foreach (QuickViewElement QVE in ProjectManager.QuickViewElements)
                                    {
                                        if (QVE.DataLink.DeviceName == Device.Name && QVE.DataLink.ContainerName == OldName)
                                        {
                                            QVE.DataLink.ContainerName = NewName;
                                        }
                                    }
                                    foreach (DataTraceCollection Collection in ProjectManager.DataTraceCollections)
                                    {
                                        foreach (DataTraceElement Element in Collection.TraceElements)
                                        {
                                            if (Element.DataLink.DeviceName == Device.Name && Element.DataLink.ContainerName == OldName)
                                            {
                                                Element.DataLink.ContainerName = NewName;
                                            }
                                        }
                                    }
                                    // The rewrite goes through the pages of all containers, and
                                    // changes only the links to this device's container.
                                    foreach (CustomPageContainer CPC in ProjectManager.CustomPageContainers)
                                    {
                                        foreach (CustomPage Page in CPC.Pages)
                                        {
                                            foreach (DataElementLink Link in Page.AllDataLinks)
                                            {
                                                if (Link.DeviceName == Device.Name && Link.ContainerName == OldName)
                                                {
                                                    Link.ContainerName = NewName;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Notify user of naming conflict
                                FlexibleMessageBox.Show(MainForm, "Duplicate name found.", "Data Container Rename Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    else if (Node.Type == WorkspaceNodeType.DataStructure)
                    {
                        // Get references
                        KnightDevice Device = Node.ParentDevice;

                        // Make changes
                        if (Device != null)
                        {
                            // The structure's container is identified by the parent tree node's
                            // name; the duplicate check below applies only within that container.
                            string ParentContainerName = Node.ParentNode.Name;
                            if (Device.GetDataStructure(ParentContainerName, NewName) == null)
                            {
                                // Make sure no structures in the device exist with the same name
                                DataStructure DataStructure = Node.ParentDevice.GetDataStructure(ParentContainerName, OldName);
                                if (DataStructure != null)
                                {
                                    // Update name
                                    DataStructure.Name = NewName;
                                    Node.Name = NewName;

                                    // Update references in heartbeat, commit, revert, quickview elements, data traces, and custom pages
                                    string ParentDataContainerName = DataStructure.ParentContainer.Name;
                                    // A structure link is renamed only when its device, container
                                    // and structure names all match, so structures with the same
                                    // name in other containers or devices are left alone.
                                    if (Device.HeartbeatDataLink.ContainerName == ParentDataContainerName && Device.HeartbeatDataLink.StructureName == OldName)
                                    {
                                        Device.HeartbeatDataLink.StructureName = NewName;
                                    }
                                    if (Device.CommitDataLink.ContainerName == ParentDataContainerName && Device.CommitDataLink.StructureName == OldName)
                                    {
                                        Device.CommitDataLink.StructureName = NewName;
                                    }
                                    if (Device.RevertDataLink.ContainerName == ParentDataContainerName && Device.RevertDataLink.StructureName == OldName)
                                    {
                                        Device.RevertDataLink.StructureName = NewName;
                                    }
                                    foreach (QuickViewElement QVE in ProjectManager.QuickViewElements)
                                    {
                                        if (QVE.DataLink.DeviceName == Device.Name && QVE.DataLink.ContainerName == ParentDataContainerName && QVE.DataLink.StructureName == OldName)
                                        {
                                            QVE.DataLink.StructureName = NewName;
                                        }
                                    }
                                    foreach (DataTraceCollection Collection in ProjectManager.DataTraceCollections)
                                    {
                                        foreach (DataTraceElement Element in Collection.TraceElements)
                                        {
                                            if (Element.DataLink.DeviceName == Device.Name && Element.DataLink.ContainerName == ParentDataContainerName && Element.DataLink.StructureName == OldName)
                                            {
                                                Element.DataLink.StructureName = NewName;
                                            }
                                        }
                                    }
                                    foreach (CustomPageContainer CPC in ProjectManager.CustomPageContainers)
                                    {
                                        foreach (CustomPage Page in CPC.Pages)
                                        {
                                            foreach (DataElementLink Link in Page.AllDataLinks)
                                            {
                                                if (Link.DeviceName == Device.Name && Link.ContainerName == ParentDataContainerName && Link.StructureName == OldName)
                                                {
                                                    Link.StructureName = NewName;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Notify user of naming conflict
                                FlexibleMessageBox.Show(MainForm, "Duplicate name found.", "Data Structure Rename Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    else if (Node.Type == WorkspaceNodeType.StandardPageContainer || Node.Type == WorkspaceNodeType.HMIPageContainer)
                    {
                        // Check for an existing custom page container with same name
                        if (ProjectManager.GetCustomPageContainer(Node.ParentDevice, NewName) == null)
                        {
                            // Rename the page container
                            CustomPageContainer PageContainer = ProjectManager.GetCustomPageContainer(Node.ParentDevice, Node.Name);
                            // Lookups and the duplicate check go by the node's device and name, so
                            // containers with the same name on different devices are separate.
                            if (PageContainer != null)
                            {
                                // Update name
                                PageContainer.Name = NewName;
                                Node.Name = NewName;

                                // Update references in custompages and startpagelink
                                foreach (CustomPageContainer CPC in ProjectManager.CustomPageContainers)
                                {
                                    foreach (CustomPage Page in CPC.Pages)
                                    {
                                        foreach (CustomPageElement Element in Page.Elements)
                                        {
                                            foreach (CustomPageElementState State in Element.States)
                                            {
                                                // Destination links store the container's device
                                                // name, with an empty string meaning a global
                                                // container, so the device is matched first and then
                                                // the old container name.
                                                if (State.AttributeSet.DestinationPageLink.PageContainerDeviceName == (PageContainer.ParentDevice == null ? "" : PageContainer.ParentDevice.Name))
                                                {
                                                    if (State.AttributeSet.DestinationPageLink.PageContainerName == OldName)
                                                    {
                                                        State.AttributeSet.DestinationPageLink.PageContainerName = NewName;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // The start page link follows the same device and container match
                                // as the destination links.
                                if (StartPageLink.PageContainerDeviceName == (PageContainer.ParentDevice == null ? "" : PageContainer.ParentDevice.Name))
                                {
                                    if (StartPageLink.PageContainerName == OldName)
                                    {
                                        StartPageLink.PageContainerName = NewName;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Notify user of naming conflict
                            FlexibleMessageBox.Show(MainForm, "Duplicate name found.", "Page Container Rename Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else if (Node.Type == WorkspaceNodeType.CustomPage)
                    {
                        // Page names only need to be unique within the same container.
                        if (ProjectManager.GetCustomPage(ProjectManager.GetCustomPageContainer(Node.ParentNode), NewName) == null)
                        {
                            // Rename custom page
                            CustomPage Page = ProjectManager.GetCustomPage(ProjectManager.GetCustomPageContainer(Node.ParentNode), Node.Name);
                            if (Page != null)
                            {
                                // Update name
                                if (Page.ParentContainer.Type == CustomPageContainerType.HMI)
                                {
                                    // The HMI start page name is updated before Page.Name changes,
                                    // while it can still be compared with the old name.
                                    if (Page.ParentContainer.StartPageName == Page.Name)
                                    {
                                        Page.ParentContainer.StartPageName = NewName;
                                    }
                                }
                                Page.Name = NewName;
                                Node.Name = NewName;

                                // Update references in custompages and startpagelink
                                foreach (CustomPageContainer CPC in ProjectManager.CustomPageContainers)
                                {
                                    foreach (CustomPage Pg in CPC.Pages)
                                    {
                                        foreach (CustomPageElement Element in Pg.Elements)
                                        {
                                            foreach (CustomPageElementState State in Element.States)
                                            {
                                                // A destination is rewritten only when its device,
                                                // container and old page name all match the renamed
                                                // page.
                                                if (State.AttributeSet.DestinationPageLink.PageContainerDeviceName == (Page.ParentContainer.ParentDevice == null ? "" : Page.ParentContainer.ParentDevice.Name))
                                                {
                                                    if (State.AttributeSet.DestinationPageLink.PageContainerName == Page.ParentContainer.Name)
                                                    {
                                                        if (State.AttributeSet.DestinationPageLink.PageName == OldName)
                                                        {
                                                            State.AttributeSet.DestinationPageLink.PageName = NewName;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // The start page link gets the same three-part match.
                                if (StartPageLink.PageContainerDeviceName == (Page.ParentContainer.ParentDevice == null ? "" : Page.ParentContainer.ParentDevice.Name))
                                {
                                    if (StartPageLink.PageContainerName == Page.ParentContainer.Name)
                                    {
                                        if (StartPageLink.PageName == OldName)
                                        {
                                            StartPageLink.PageName = NewName;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Notify user of naming conflict
                            FlexibleMessageBox.Show(MainForm, "Duplicate name found in container.", "Page Rename Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    // Redraw the tree with the new name
                    RedrawTree();
                    // The redraw is only posted, while form titles are renamed right away. Both
                    // run for every attempted change of name, including one rejected as a
                    // duplicate; in that case the forms simply show their current names again.
                    RenameAllForms();
                }
            }
        }

        /// <summary>
        /// Renames open forms after a workspace node rename event
        /// </summary>
        public void RenameAllForms()
        {
            // Each open form re-reads its title from its node or model. Device overviews and data
            // and page forms are renamed; quick view and data trace forms are not.
            foreach (WorkspaceNode Node in WorkspaceNodesCollection.FindAll(WN => WN.FormRef != null)) // Loop through nodes with linked forms
            {
                if (Node.Type == WorkspaceNodeType.Device)
                {
                    ((frmOverview)Node.FormRef).Rename();
                }
                else if (Node.Type == WorkspaceNodeType.DataStructureContainer || Node.Type == WorkspaceNodeType.DataStructure)
                {
                    // Data and page nodes can hold either a config or a display form, so the flag
                    // picks which type FormRef is cast to.
                    if (Node.FormRefIsConfig)
                        ((frmDataConfig)Node.FormRef).Rename();
                    else
                        ((frmDataDisplay)Node.FormRef).Rename();
                }
                else if (Node.Type == WorkspaceNodeType.CustomPage)
                {
                    if (Node.FormRefIsConfig)
                        ((frmCustomPageConfig)Node.FormRef).Rename();
                    else
                        ((frmCustomPageDisplay)Node.FormRef).Rename();
                }
            }
        }

        /// <summary>
        /// Deletes a workspace node
        /// </summary>
        /// <param name="Node"></param>
        public void DeleteWorkspaceNode(WorkspaceNode Node)
        {
            // Close any open forms from the workspace tree
            Node.FormRef?.Close();
            // Descendants are collected into a list before any form closes, so closing cannot
            // disturb the walk.
            List<WorkspaceNode> Children = CollectWorkspaceNodes(Node.ChildNodes).ToList();
            foreach (WorkspaceNode ChildNode in Children)
            {
                ChildNode.FormRef?.Close();
            }

            // Make the changes
            if (Node != null)
            {
                // Devices are removed through ProjectManager.TriggerDeviceRemoval instead of
                // directly from the device list.
                if (Node.Type == WorkspaceNodeType.Device)
                {
                    // Delete the device from the device list
                    ProjectManager.TriggerDeviceRemoval(Node.ParentDevice);
                }
                else if (Node.Type == WorkspaceNodeType.DataStructureContainer)
                {
                    // Delete the data container from the device and add it to the removal queue. 
                    Node.ParentDevice.AddContainerToRemovalQueue(Node.ParentDevice.DataStructureContainers.Find(DSC => DSC.Name == Node.Name));
                }
                else if (Node.Type == WorkspaceNodeType.DataStructure)
                {
                    // Delete the structure from the container and add it to the remove queue
                    DataStructureContainer DataContainer = Node.ParentDevice.GetDataStructureContainer(Node.ParentNode.Name);
                    if (DataContainer != null)
                    {
                        Node.ParentDevice.AddStructureToRemovalQueue(DataContainer.DataStructures.Find(DS => DS.Name == Node.Name));
                    }
                }
                else if (Node.Type == WorkspaceNodeType.StandardPageContainer || Node.Type == WorkspaceNodeType.HMIPageContainer)
                {
                    // Delete the page container from the project
                    ProjectManager.CustomPageContainers.RemoveAll(CPC => CPC.ParentDevice == Node.ParentDevice && CPC.Name == Node.Name);
                }
                else if (Node.Type == WorkspaceNodeType.CustomPage)
                {
                    // Delete the page from the page container
                    CustomPageContainer ParentContainer = ProjectManager.GetCustomPageContainer(Node.ParentNode); 
                    // The page is looked up before removal so it can be compared with the start
                    // page link.
                    CustomPage ParentPage = ProjectManager.GetCustomPage(Node); 
                    if (ProjectManager.GetCustomPage(ProjectManager.WorkspaceManager.StartPageLink) == ParentPage)
                    {
                        // Reset the start page if its being deleted
                        ProjectManager.WorkspaceManager.StartPageLink = new PageLink(ProjectManager, "", "", ""); 
                    }
                    if (ParentContainer.Type == CustomPageContainerType.HMI)
                    {
                        // Clear the startpage name so a new one is set first
                        if (ParentContainer.StartPageName == Node.Name) ParentContainer.StartPageName = null;
                    }
                    ParentContainer.Pages.Remove(ParentPage);
                }
            }

            // Remove node from parent node
            if (Node.ParentNode != null)
            {
                // The node is removed from its parent's children, or from the top-level list when
                // it has no parent. This method does not redraw the tree.
                Node.ParentNode.ChildNodes.Remove(Node);
            }
            else
            {
                WorkspaceNodes.Remove(Node);
            }
        }

        /// <summary>
        /// Open the tree form
        /// </summary>
        /// <param name="AutoHide"></param>
        public void OpenTreeForm(bool AutoHide)
        {
            // Open the workspace tree form
            TreeForm = new frmWorkspaceTree(this, AutoHide);
        }

        /// <summary>
        /// Redraws the tree
        /// </summary>
        public void RedrawTree()
        {
            // The draw is posted to the tree form's UI thread and runs later, so code right after
            // this call still sees the old tree nodes. When TreeForm is null nothing is posted.
            TreeForm?.BeginInvoke(new MethodInvoker(() =>
            {
                TreeForm.DrawTree();
            }));
        }

        /// <summary>
        /// Opens a knight form
        /// </summary>
        /// <param name="WorkspaceNode"></param>
        public void OpenKnightForm(WorkspaceNode WorkspaceNode, bool OpenConfig)
        {
            // Null nodes are ignored. If a display form is already open and a display is
            // requested, it is just brought forward and the config flag is left as it is.
            // Otherwise the form is created for the node type, and at the end FormRefIsConfig is
            // set to OpenConfig. Quick view, data trace and data structure config forms are
            // created without being stored in FormRef, whereas page config forms are stored. Only
            // data structure and custom page display forms are registered in the open-form lists,
            // under FormOpenCloseLock.
            if (WorkspaceNode != null)
            {
                if (WorkspaceNode.FormRef != null)
                {
                    // A request for a display while a config form is open, or for a config form at
                    // any time, goes on to the switch below.
                    if (!OpenConfig && !WorkspaceNode.FormRefIsConfig) // An open display form is only brought forward
                    {
                        WorkspaceNode.FormRef.Display();
                        return;
                    }
                }

                // Determine the form type
                switch (WorkspaceNode.Type)
                {
                    case WorkspaceNodeType.Device:

                        // Create the form
                        WorkspaceNode.FormRef = new frmOverview(this, WorkspaceNode.ParentDevice);
                        // A device's overview is created only when none is open, since an open one
                        // returns early above.
                        break;

                    case WorkspaceNodeType.QuickView:

                        // Create the form
                        if (OpenConfig)
                        {
                            // Any open display is closed before the config form opens.
                            WorkspaceNode.FormRef?.Close();
                            new frmQuickViewConfig(this);
                        }
                        else
                            WorkspaceNode.FormRef = new frmQuickView(this);
                        break;

                    case WorkspaceNodeType.DataTrace:

                        // Create the form
                        if (OpenConfig)
                        {
                            WorkspaceNode.FormRef?.Close();
                            new frmDataTraceConfig(this);
                        }
                        else
                            WorkspaceNode.FormRef = new frmDataTrace(this);
                        break;

                    case WorkspaceNodeType.DataStructure:

                        // Get the structure for the form
                        DataStructure DataStructure = WorkspaceNode.ParentDevice.GetDataStructure(WorkspaceNode.ParentNode.Name, WorkspaceNode.Name);

                        // Create the form
                        if (OpenConfig)
                        {
                            WorkspaceNode.FormRef?.Close();
                            new frmDataConfig(this, DataStructure);
                        }
                        else
                        {
                            WorkspaceNode.FormRef = new frmDataDisplay(this, DataStructure);
                            // The new display is registered so that connection changes can reach
                            // it.
                            lock (FormOpenCloseLock) { OpenDataDisplayForms.Add(new FormStatus(WorkspaceNode.FormRef, null)); }
                        }
                        break;

                    case WorkspaceNodeType.CustomPage:
                        // Get the page for the form
                        CustomPage Page = ProjectManager.GetCustomPage(WorkspaceNode);

                        // Create/shift the form
                        if (Page.ParentContainer.Type == CustomPageContainerType.HMI)
                        {
                            // Pages of an HMI share one display form, which is moved from page to
                            // page instead of opening one form per page.
                            if (OpenConfig)
                            {
                                // Close the display
                                foreach (WorkspaceNode Sibling in WorkspaceNode.SiblingNodes)
                                {
                                    if (Sibling.FormRef != null && !Sibling.FormRefIsConfig)
                                    {
                                        ((frmCustomPageDisplay)Sibling.FormRef).OverrideStartPageCloseRestriction = true; // No go since this is configuration mode
                                        Sibling.FormRef.Close();
                                    }
                                }

                                // Open the config form
                                if (WorkspaceNode.FormRef == null) WorkspaceNode.FormRef = new frmCustomPageConfig(this, Page);
                                else WorkspaceNode.FormRef.Display();
                            }
                            else
                            {
                                // Close all config forms in the group since we are passing back to display
                                foreach (WorkspaceNode Sibling in WorkspaceNode.SiblingNodes)
                                {
                                    // Leaving config mode closes every config form among the
                                    // sibling pages.
                                    if (Sibling.FormRefIsConfig)
                                    {
                                        Sibling.FormRef?.Close();
                                    }
                                }

                                // If an display form is open, pass it the UpdatePage command
                                bool CustomScreenFormFound = false;
                                foreach (WorkspaceNode Sibling in WorkspaceNode.SiblingNodes)
                                {
                                    if (Sibling.FormRef != null && !Sibling.FormRefIsConfig)
                                    {
                                        CustomScreenFormFound = true;
                                        // UpdateCustomPageFormRef moves the shared display from
                                        // its current page node to this page's node, so the cast
                                        // on the next line is on that same form, which then
                                        // switches to this page. For pages A and B with A's
                                        // display open, opening B clears A.FormRef, points
                                        // B.FormRef at the form and shows B.
                                        UpdateCustomPageFormRef(Sibling.FormRef, Page); // KnightForm is linked to the first node in the group
                                        ((frmCustomPageDisplay)WorkspaceNode.FormRef).UpdatePage(Page);
                                        break;
                                    }
                                }

                                // Open the display form control
                                if (CustomScreenFormFound == false)
                                {
                                    // No sibling display is open, so a new display is created for
                                    // this page and registered.
                                    WorkspaceNode.FormRef = new frmCustomPageDisplay(this, Page);
                                    lock (FormOpenCloseLock) { OpenCustomPageForms.Add(new FormStatus(WorkspaceNode.FormRef, null)); }
                                }
                            }
                        }
                        else
                        {
                            // Close existing forms
                            if (OpenConfig)
                            {
                                // Close the display
                                if (WorkspaceNode.FormRef != null && !WorkspaceNode.FormRefIsConfig)
                                {
                                    ((frmCustomPageDisplay)WorkspaceNode.FormRef).OverrideStartPageCloseRestriction = true; // No go since this is configuration mode
                                    // The display is closed with its override flag set before a
                                    // config form is opened for the same page.
                                    WorkspaceNode.FormRef.Close();
                                }

                                // Open the config form
                                if (WorkspaceNode.FormRef == null) WorkspaceNode.FormRef = new frmCustomPageConfig(this, Page);
                                else WorkspaceNode.FormRef.Display();
                            }
                            else
                            {
                                // Close config form
                                if (WorkspaceNode.FormRefIsConfig)
                                    WorkspaceNode.FormRef?.Close();

                                // Open the display form control
                                if (WorkspaceNode.FormRef == null)
                                {
                                    // Standard pages each get their own display form, registered
                                    // in OpenCustomPageForms.
                                    WorkspaceNode.FormRef = new frmCustomPageDisplay(this, Page);
                                    lock (FormOpenCloseLock) { OpenCustomPageForms.Add(new FormStatus(WorkspaceNode.FormRef, null)); }
                                }
                                else
                                    WorkspaceNode.FormRef.Display();
                            }
                        }
                        break;

                    case WorkspaceNodeType.HMIPageContainer:

                        // Get the container for the form
                        CustomPageContainer PageContainer = ProjectManager.GetCustomPageContainer(WorkspaceNode);
                        // An HMI container opens through its start page; with no start page set,
                        // an error is shown and no form opens.
                        if (string.IsNullOrEmpty(PageContainer.StartPageName))
                        {
                            // Notify user of missing start page
                            FlexibleMessageBox.Show(MainForm, "Start page not set.", "HMI Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            // This recursive call opens the start page's display, including the
                            // shared-form handling above.
                            OpenKnightForm(ProjectManager.GetCustomPageWorkspaceNode(ProjectManager.GetCustomPage(PageContainer, PageContainer.StartPageName)), false);
                        }
                        break;
                }

                // Set the config state
                WorkspaceNode.FormRefIsConfig = OpenConfig;
            }
        }

        /// <summary>
        /// Updates the pointer to the page opening the custompage form
        /// </summary>
        /// <param name="FormRef"></param>
        /// <param name="PageRef"></param>
        public void UpdateCustomPageFormRef(KnightForm FormRef, CustomPage PageRef)
        {
            // Removes all references
            RemoveFormRef(FormRef);

            // Update the page reference
            WorkspaceNode NewNode = ProjectManager.GetCustomPageWorkspaceNode(PageRef);
            // The form is linked to the page's node. If no node is found, an error is logged, but
            // the form is still added to the list below.
            if (NewNode != null) NewNode.FormRef = FormRef;
            else AddDebugEntry("Error", "WorkspaceManager.UpdateCustomPageFormRef", "WorkspaceNode not found for form.");
            // RemoveFormRef has already removed this form's entry, so after this call the form is
            // listed once, under its new page.
            lock(FormOpenCloseLock) { OpenCustomPageForms.Add(new FormStatus(FormRef, null)); }
        }

        /// <summary>
        /// Removes links to a form before closing
        /// </summary>
        /// <param name="FormToRemove"></param>
        public void RemoveFormRef(KnightForm FormToRemove)
        {
            // Removes all references
            WorkspaceNode Node = WorkspaceNodesCollection.Find(WN => WN.FormRef == FormToRemove);
            // The node is found by searching the whole tree for this form; if no node holds it, an
            // error is logged and nothing else changes.
            if (Node != null)
            {
                lock (FormOpenCloseLock)
                {
                    // Remove all links to the form
                    Node.FormRef = null;
                    // FormRef is cleared for every node type, but list entries are removed only
                    // for custom page and data structure nodes, the two types OpenKnightForm
                    // registers. FormRefIsConfig is left unchanged.
                    switch (Node.Type)
                    {
                        case WorkspaceNodeType.CustomPage:

                            OpenCustomPageForms.RemoveAll(F => F.FormRef == FormToRemove);
                            break;

                        case WorkspaceNodeType.DataStructure:

                            OpenDataDisplayForms.RemoveAll(F => F.FormRef == FormToRemove);
                            break;
                    }
                }
            }
            else
            {
                AddDebugEntry("Error", "WorkspaceManager.RemoveFormRef", "WorkspaceNode not found for form.");
            }
        }

        /// <summary>
        /// Opens the dubug log
        /// </summary>
        public void OpenDebugLog()
        {
            // Each call creates a new log display and replaces the previous reference.
            DebugLogDisplay = new frmLogDisplay(this, DebugLog);
            DebugLogDisplay.Show();
        }

        /// <summary>
        /// Adds a debug log entry, also updates the display if open
        /// </summary>
        /// <param name="MessageType"></param>
        /// <param name="Source"></param>
        /// <param name="Message"></param>
        public void AddDebugEntry(string MessageType, string Source, string Message)
        {
            // Add the entry
            DebugLog.AddLogEntry(MessageType, Source, Message);

            // Add to the dispay if open
            if (DebugLogDisplay != null)
            {
                // The display is updated only once its window handle exists and it is not
                // disposed; before that, entries stay in the log only.
                if (DebugLogDisplay.IsHandleCreated && !DebugLogDisplay.IsDisposed)
                {
                    DebugLogDisplay.Invoke(new MethodInvoker(() =>
                    {
                        // The newest entry, the one just added, is appended on the display's UI
                        // thread, and the caller waits for it.
                        DebugLogDisplay.AppendEntryToDisplay(DebugLog.Entries.Last());
                    }));
                }
            }
        }
    }
}
