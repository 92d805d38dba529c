using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace BelteRel
{
    /// <summary>
    /// The workspace tree docked on the left. A click opens the node's form (its config form when
    /// Config Mode is on, which only the Knight level sees); the context menu holds the node jobs.
    /// </summary>
    public class frmWorkspaceTree : KnightForm
    {
        private TreeView tvWorkspace;
        private ToolStrip tsTree;
        private ToolStripButton tsbConfigMode;
        private ContextMenuStrip cmsNode;

        public frmWorkspaceTree(WorkspaceManager WorkspaceManager, bool AutoHide) : base(WorkspaceManager)
        {
            InitializeComponent();

            CloseButton = false;
            CloseButtonVisible = false;

            DrawTree();

            Show(WorkspaceManager.MainForm.MainDock, AutoHide ? DockState.DockLeftAutoHide : DockState.DockLeft);
        }

        private bool KnightLevel { get { return WorkspaceManager.UserLevel == AccessLevel.Knight; } }

        /// <summary>
        /// Rebuilds the tree from the workspace nodes visible at the current user level, keeping
        /// the selected node selected.
        /// </summary>
        public void DrawTree()
        {
            WorkspaceNode SelectedNode = WorkspaceManager.GetWorkspaceNodeFromTreeNode(tvWorkspace.SelectedNode);

            tsbConfigMode.Visible = KnightLevel;
            if (!KnightLevel) tsbConfigMode.Checked = false;

            tvWorkspace.BeginUpdate();
            tvWorkspace.Nodes.Clear();
            tvWorkspace.Nodes.AddRange(WorkspaceManager.GenerateTreeNodesFromWorkspaceNodes().ToArray());
            tvWorkspace.ExpandAll();
            if (SelectedNode != null && SelectedNode.TreeNodeRef != null && SelectedNode.TreeNodeRef.TreeView == tvWorkspace)
                tvWorkspace.SelectedNode = SelectedNode.TreeNodeRef;
            tvWorkspace.EndUpdate();
        }

        private void tvWorkspace_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            tvWorkspace.SelectedNode = e.Node;
            WorkspaceNode Node = WorkspaceManager.GetWorkspaceNodeFromTreeNode(e.Node);
            if (Node == null) return;

            if (e.Button == MouseButtons.Left)
            {
                WorkspaceManager.OpenKnightForm(Node, tsbConfigMode.Checked && KnightLevel);
            }
            else if (e.Button == MouseButtons.Right)
            {
                BuildContextMenu(Node);
                if (cmsNode.Items.Count > 0) cmsNode.Show(tvWorkspace, e.Location);
            }
        }

        private void tvWorkspace_MouseUp(object sender, MouseEventArgs e)
        {
            // A right click off the nodes offers the top-level inserts
            if (e.Button == MouseButtons.Right && tvWorkspace.GetNodeAt(e.Location) == null)
            {
                BuildContextMenu(null);
                if (cmsNode.Items.Count > 0) cmsNode.Show(tvWorkspace, e.Location);
            }
        }

        /// <summary>
        /// Fills the context menu with the jobs of the node's type; editing is for the Knight level.
        /// </summary>
        private void BuildContextMenu(WorkspaceNode Node)
        {
            cmsNode.Items.Clear();
            if (!KnightLevel) return;

            if (Node == null)
            {
                AddItem("Insert Device", () => WorkspaceManager.InsertWorkspaceNode(null, WorkspaceNodeType.Device));
                AddItem("Insert HMI", () => WorkspaceManager.InsertWorkspaceNode(null, WorkspaceNodeType.HMIPageContainer));
                AddItem("Insert Page Container", () => WorkspaceManager.InsertWorkspaceNode(null, WorkspaceNodeType.StandardPageContainer));
                return;
            }

            switch (Node.Type)
            {
                case WorkspaceNodeType.Device:
                    AddItem("Insert Data Container", () => WorkspaceManager.InsertWorkspaceNode(Node, WorkspaceNodeType.DataStructureContainer));
                    AddItem("Insert Page Container", () => WorkspaceManager.InsertWorkspaceNode(Node, WorkspaceNodeType.StandardPageContainer));
                    break;
                case WorkspaceNodeType.DataStructureContainer:
                    AddItem("Insert Data Structure", () => WorkspaceManager.InsertWorkspaceNode(Node, WorkspaceNodeType.DataStructure));
                    break;
                case WorkspaceNodeType.StandardPageContainer:
                case WorkspaceNodeType.HMIPageContainer:
                    AddItem("Insert Page", () => WorkspaceManager.InsertWorkspaceNode(Node, WorkspaceNodeType.CustomPage));
                    break;
            }

            if (Node.Type == WorkspaceNodeType.DataStructure || Node.Type == WorkspaceNodeType.CustomPage || Node.Type == WorkspaceNodeType.QuickView || Node.Type == WorkspaceNodeType.DataTrace)
            {
                AddSeparator();
                AddItem("Open", () => WorkspaceManager.OpenKnightForm(Node, false));
                AddItem("Open Config", () => WorkspaceManager.OpenKnightForm(Node, true));
            }

            if (Node.Type != WorkspaceNodeType.QuickView && Node.Type != WorkspaceNodeType.DataTrace)
            {
                AddSeparator();
                AddItem("Rename", () => RenameNode(Node));
                AddItem("Delete", () => DeleteNode(Node));
            }

            AddSeparator();
            AddItem("Move Up", () => { Node.MoveUp(); DrawTree(); }).Enabled = !Node.IsFirstChildNode;
            AddItem("Move Down", () => { Node.MoveDown(); DrawTree(); }).Enabled = !Node.IsLastChildNode;

            if (Node.Type == WorkspaceNodeType.Device)
            {
                KnightDevice Device = Node.ParentDevice;
                AddSeparator();
                AddItem("Duplicate Device", () => WorkspaceManager.DuplicateDevice(Node));
                AddSeparator();
                AddItem("Refresh Rates...", () => Device.ConfigureRefreshRates());
                AddItem("Heartbeat...", () => Device.ConfigureHeartbeat());
                AddItem("Focused Page Feedback...", () => Device.ConfigureFocusedPageFeedback());
                AddItem("Version Validation...", () => Device.ConfigureVersionValidation());
                AddItem("Commit/Revert...", () => Device.ConfigureCommitRevert());
            }
            else if (Node.Type == WorkspaceNodeType.CustomPage)
            {
                AddSeparator();
                AddItem("Copy Page", () => CopyPage(Node));
            }
        }

        private ToolStripMenuItem AddItem(string Text, Action Job)
        {
            ToolStripMenuItem Item = new ToolStripMenuItem(Text);
            Item.Click += (s, e) => Job();
            cmsNode.Items.Add(Item);
            return Item;
        }

        private void AddSeparator()
        {
            if (cmsNode.Items.Count > 0 && !(cmsNode.Items[cmsNode.Items.Count - 1] is ToolStripSeparator))
                cmsNode.Items.Add(new ToolStripSeparator());
        }

        private void RenameNode(WorkspaceNode Node)
        {
            frmTextEntry ChildForm = new frmTextEntry(WorkspaceManager.MainForm, "Rename", "Name: ", Node.Name, false);
            if (ChildForm.ShowDialog() == DialogResult.OK)
            {
                if (Node.Type == WorkspaceNodeType.Device)
                    WorkspaceManager.ProjectManager.DeviceManager.RenameDevice(Node.ParentDevice, ChildForm.EnteredText);
                else
                    WorkspaceManager.RenameWorkspaceNode(Node, ChildForm.EnteredText);
                DrawTree();
            }
        }

        private void DeleteNode(WorkspaceNode Node)
        {
            if (FlexibleMessageBox.Show(WorkspaceManager.MainForm, "Delete " + Node.Name + "?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                WorkspaceManager.DeleteWorkspaceNode(Node);
                DrawTree();
            }
        }

        /// <summary>
        /// Copies the page into its own container under a name the user gives.
        /// </summary>
        private void CopyPage(WorkspaceNode Node)
        {
            CustomPage SourcePage = WorkspaceManager.ProjectManager.GetCustomPage(Node);
            if (SourcePage == null) return;

            frmTextEntry ChildForm = new frmTextEntry(WorkspaceManager.MainForm, "Copy Page", "Name: ", Node.Name + " - Copy", false);
            if (ChildForm.ShowDialog() == DialogResult.OK)
            {
                string NewName = ChildForm.EnteredText;
                if (string.IsNullOrEmpty(NewName) || SourcePage.ParentContainer.Pages.Find(CP => CP.Name == NewName) != null)
                {
                    FlexibleMessageBox.Show(WorkspaceManager.MainForm, "Duplicate name found in container.", "Page Copy Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                WorkspaceManager.ProjectManager.CopyCustomPage(SourcePage, SourcePage.ParentContainer.Name, NewName);
                Node.ParentNode.ChildNodes.Add(new WorkspaceNode(WorkspaceManager, WorkspaceNodeType.CustomPage, NewName, Node.AccessLevel));
                DrawTree();
            }
        }

        private void frmWorkspaceTree_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A closed tree is no tree: redraws and focus calls skip it from here on
            if (WorkspaceManager.TreeForm == this) WorkspaceManager.TreeForm = null;
        }

        private void InitializeComponent()
        {
            this.tvWorkspace = new TreeView();
            this.tsTree = new ToolStrip();
            this.tsbConfigMode = new ToolStripButton();
            this.cmsNode = new ContextMenuStrip();
            this.tsTree.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsTree
            // 
            this.tsTree.GripStyle = ToolStripGripStyle.Hidden;
            this.tsTree.Items.Add(this.tsbConfigMode);
            this.tsTree.Name = "tsTree";
            // 
            // tsbConfigMode
            // 
            this.tsbConfigMode.CheckOnClick = true;
            this.tsbConfigMode.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tsbConfigMode.Name = "tsbConfigMode";
            this.tsbConfigMode.Text = "Config Mode";
            // 
            // tvWorkspace
            // 
            this.tvWorkspace.Dock = DockStyle.Fill;
            this.tvWorkspace.HideSelection = false;
            this.tvWorkspace.Name = "tvWorkspace";
            this.tvWorkspace.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.tvWorkspace_NodeMouseClick);
            this.tvWorkspace.MouseUp += new MouseEventHandler(this.tvWorkspace_MouseUp);
            // 
            // cmsNode
            // 
            this.cmsNode.Name = "cmsNode";
            // 
            // frmWorkspaceTree
            // 
            this.ClientSize = new Size(250, 500);
            this.Controls.Add(this.tvWorkspace);
            this.Controls.Add(this.tsTree);
            this.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.Name = "frmWorkspaceTree";
            this.Text = "Workspace";
            this.FormClosed += new FormClosedEventHandler(this.frmWorkspaceTree_FormClosed);
            this.tsTree.ResumeLayout(false);
            this.tsTree.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
