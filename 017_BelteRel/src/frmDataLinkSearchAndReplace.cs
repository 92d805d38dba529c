/*
 * Lets the user pick a data element link to replace, either from the broken-link dropdown or
 * through a selector dialog, pick a new link, and pick a scope from a workspace tree, then points
 * every matching link in that scope at the new link's DataElement. Links match when their XMLID
 * equals that of DataLinkToReplace. The three selection fields hold all choice state, and each
 * change passes through UpdateDataLinkSelectionControls or the scope handler, which recount
 * matches and set the Replace button's enabled state and highlight. Each search helper has a
 * replace twin covering the same targets: devices, page containers without a parent device, single
 * pages, Quick View elements and data trace elements.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Diagnostics;

namespace BelteRel
{
    public partial class frmDataLinkSearchAndReplace : KnightForm
    {
        /// <summary>
        /// Reloaded on every UpdateBrokenLinkCombobox call; the combobox holds only LinkID strings,
        /// so its selection is mapped back to a link object by searching this list.
        /// </summary>
        private List<DataElementLink> BrokenLinks;
        /// <summary>
        /// Null means the whole workspace: null?.Type is null, so every switch on it falls to its
        /// default branch.
        /// </summary>
        private WorkspaceNode SelectedScopeNode = null;
        /// <summary>
        /// Link whose XMLID is the search key for both counting and replacing.
        /// </summary>
        private DataElementLink DataLinkToReplace = null;
        /// <summary>
        /// Only this link's DataElement is used; it is copied onto each matched link.
        /// </summary>
        private DataElementLink NewDataLink = null;
        /// <summary>
        /// Setting this also colours the Replace button, yellow when true and transparent when
        /// false, so it must be set through the property rather than the backing field.
        /// </summary>
        public bool PendingChanges
        {
            get
            {
                return ChangesPending;
            }
            set
            {
                ChangesPending = value;
                btnReplace.BackColor = ChangesPending ? Color.Yellow : Color.Transparent;
            }
        }
        private bool ChangesPending = false;

        public frmDataLinkSearchAndReplace(WorkspaceManager WorkspaceManager)
            : base(WorkspaceManager)
        {
            // Must come first, since the update calls below write to controls it creates.
            InitializeComponent();

            // At this point both links are null, so the counts are taken with no selection and
            // Replace starts disabled.
            UpdateBrokenLinkCombobox();
            UpdateDataLinkSelectionControls();
            DrawScopeTree();
            UpdateScopeDescription();

            // Positions this form relative to the main form.
            Utilities.SetFormStartPosition(this, WorkspaceManager.ProjectManager.WorkspaceManager.MainForm);
        }

        private void UpdateBrokenLinkCombobox()
        {
            BrokenLinks = this.WorkspaceManager.ProjectManager.GetBrokenDataLinks();
            // For example, three broken links give the label "Broken Data Links (3):".
            lblBrokenLinks.Text = string.Format("Broken Data Links ({0}):", BrokenLinks.Count);

            // Cleared before the items are reloaded so no stale text survives when the previous
            // choice is gone.
            cmbxBrokenLinks.Text = "";

            // Refresh items
            cmbxBrokenLinks.Items.Clear();
            foreach (DataElementLink DataLink in BrokenLinks)
            {
                cmbxBrokenLinks.Items.Add(DataLink.LinkID);
            }

            // If the previous choice is no longer among the broken links, the combobox is left
            // empty while DataLinkToReplace keeps its value.
            if (DataLinkToReplace != null)
            {
                // Assign broken link selection from previous user selection if still in list and valid
                if (cmbxBrokenLinks.Items.Contains(DataLinkToReplace.LinkID))
                {
                    cmbxBrokenLinks.Text = DataLinkToReplace.LinkID;
                }
            }
        }

        private void UpdateDataLinkSelectionControls()
        {
            // Shows "(No Selection)" when nothing is chosen, the LinkID alone when the element has
            // no description, otherwise the LinkID and the description on two lines.
            btnDataLinkToReplaceSelector.Text = (DataLinkToReplace == null) ? "(No Selection)" : string.IsNullOrEmpty(DataLinkToReplace.DataElement?.Description) ? DataLinkToReplace.LinkID : DataLinkToReplace.LinkID + "\n" + DataLinkToReplace.DataElement.Description;
            btnNewDataLinkSelector.Text = (NewDataLink == null) ? "(No Selection)" : string.IsNullOrEmpty(NewDataLink.DataElement?.Description) ? NewDataLink.LinkID : NewDataLink.LinkID + "\n" + NewDataLink.DataElement.Description;

            // The search tree is rebuilt from scratch on every call, so it always reflects the
            // current DataLinkToReplace.
            treeSearch.Nodes.Clear();

            if (DataLinkToReplace != null)
            {
                TreeNode WorkspaceNode = new TreeNode("Workspace");
                // Child nodes for DataLinkToReplace come from the workspace manager and are placed
                // under a single "Workspace" root.
                foreach (TreeNode Child in this.WorkspaceManager.GenerateDataLinkSearchTreeNodesFromWorkspaceNodes(DataLinkToReplace))
                {
                    WorkspaceNode.Nodes.Add(Child);
                }
                treeSearch.Nodes.Add(WorkspaceNode);
                WorkspaceNode.ExpandAll();
            }

            // Counts matches across the whole workspace, regardless of the chosen scope.
            gbSearch.Text = string.Format("Search ({0})", GetDataLinkFullSearchResultCount());

            int ReplacementScopeCount = GetDataLinkScopeSearchResultCount();
            gbScope.Text = string.Format("Replacement Scope ({0})", ReplacementScopeCount);

            // Both links must be chosen, and links that share an XMLID are treated as the same
            // link and cannot be swapped for each other.
            btnReplace.Enabled = (DataLinkToReplace != null) && (NewDataLink != null) && (DataLinkToReplace.XMLID != NewDataLink.XMLID);

            // Highlights only when a replacement would change something; for example, if Replace
            // is enabled but the scope holds 0 matches, the button stays uncoloured.
            PendingChanges = btnReplace.Enabled && (ReplacementScopeCount > 0);
        }

        private void cmbxBrokenLinks_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Maps the chosen LinkID back to its link; with duplicate LinkIDs, Find returns the
            // first one. If nothing matches, the earlier DataLinkToReplace is kept.
            DataElementLink SelectedLink = BrokenLinks.Find(L => L.LinkID == cmbxBrokenLinks.Text);
            if (SelectedLink != null)
            {
                DataLinkToReplace = SelectedLink;
            }

            UpdateDataLinkSelectionControls();
        }

        /// <summary>
        /// Opens the selector on the current choice; cancelling keeps it. The combobox is refreshed
        /// after the controls so it shows the new link if that link is broken.
        /// </summary>
        private void btnDataLinkToReplaceSelector_Click(object sender, EventArgs e)
        {
            frmDataElementSelector Selector = new frmDataElementSelector(WorkspaceManager.ProjectManager.DeviceManager, DataLinkToReplace);
            DialogResult Result = Selector.ShowDialog();
            if (Result == DialogResult.OK)
            {
                DataLinkToReplace = Selector.SelectedDataLink;
            }
            
            UpdateDataLinkSelectionControls();
            UpdateBrokenLinkCombobox();
        }

        /// <summary>
        /// Same pattern as the other selector, but the broken-link list is not touched, since it
        /// only affects the link being replaced.
        /// </summary>
        private void btnNewDataLinkSelector_Click(object sender, EventArgs e)
        {
            frmDataElementSelector Selector = new frmDataElementSelector(WorkspaceManager.ProjectManager.DeviceManager, NewDataLink);
            DialogResult Result = Selector.ShowDialog();
            if (Result == DialogResult.OK)
            {
                NewDataLink = Selector.SelectedDataLink;
            }

            UpdateDataLinkSelectionControls();
        }

        /// <summary>
        /// The scope tree is built only from the constructor, so workspace nodes added while this
        /// form is open do not appear in it.
        /// </summary>
        private void DrawScopeTree()
        {
            treeScopeSelector.Nodes.Clear();

            TreeNode WorkspaceNode = new TreeNode("Workspace");
            foreach (TreeNode Child in this.WorkspaceManager.GenerateDataLinkReplacementTreeNodesFromWorkspaceNodes())
            {
                WorkspaceNode.Nodes.Add(Child);
            }
            treeScopeSelector.Nodes.Add(WorkspaceNode);
            WorkspaceNode.ExpandAll();
        }

        private void UpdateScopeDescription()
        {
            string Scope = "Scope: ";
            
            // A null node, or any type not listed, falls to default and gives "Scope: Workspace".
            switch (SelectedScopeNode?.Type)
            {
                // Replace everything
                default:
                    Scope = Scope + "Workspace";
                    break;

                // Replace all links for device
                case WorkspaceNodeType.Device:
                    Scope = Scope + SelectedScopeNode.ParentDevice.Name;
                    break;

                // Replace all links for selected HMI or Standard Pages
                case WorkspaceNodeType.StandardPageContainer:
                case WorkspaceNodeType.HMIPageContainer:
                    // With a parent device the text reads device>container; without one it reads
                    // "Scope: >" followed by the container name.
                    if (SelectedScopeNode.ParentDevice != null)
                    {
                        Scope = Scope + SelectedScopeNode.ParentDevice.Name;
                    }
                    CustomPageContainer PageContainer = WorkspaceManager.ProjectManager.GetCustomPageContainer(SelectedScopeNode);
                    Scope = Scope + ">" + PageContainer.Name;
                    break;

                // Replace all links for selected Custom Page
                case WorkspaceNodeType.CustomPage:
                    if (SelectedScopeNode.ParentDevice != null)
                    {
                        Scope = Scope + SelectedScopeNode.ParentDevice.Name;
                    }
                    CustomPage Page = WorkspaceManager.ProjectManager.GetCustomPage(SelectedScopeNode);
                    // A page shows its container and its own name, for example
                    // device>container>page.
                    Scope = Scope + ">" + Page.ParentContainer.Name;
                    Scope = Scope + ">" + Page.Name;
                    break;

                // Replace all links for Quick View
                case WorkspaceNodeType.QuickView:
                    Scope = Scope + "Quick View";
                    break;

                // Replace all links for Data Trace
                case WorkspaceNodeType.DataTrace:
                    Scope = Scope + "Data Trace";
                    break;
            }

            lblScopeDescription.Text = Scope;
        }

        private void treeScopeSelector_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Only the scope count is redone here, because the search count depends on
            // DataLinkToReplace, not on scope.
            SelectedScopeNode = WorkspaceManager.GetWorkspaceNodeFromTreeNode(e.Node);

            UpdateScopeDescription();
            int ReplacementScopeCount = GetDataLinkScopeSearchResultCount();
            gbScope.Text = string.Format("Replacement Scope ({0})", ReplacementScopeCount);

            // Same rule as in UpdateDataLinkSelectionControls, reusing the enabled state already
            // set there.
            PendingChanges = btnReplace.Enabled && (ReplacementScopeCount > 0);
        }

        /// <summary>
        /// The list only gathers results so they can be counted; each entry is one matching link
        /// reference.
        /// </summary>
        private int GetDataLinkFullSearchResultCount()
        {
            // The ?. in the helpers' XMLID comparisons keeps this from throwing when no link has
            // been chosen.
            List<DataElementLink> SearchResults = new List<DataElementLink>();

            // Search All Devices 
            foreach (KnightDevice KnightDevice in WorkspaceManager.ProjectManager.DeviceManager.DeviceList)
            {
                SearchResults.AddRange(GetDataLinksForDevice(KnightDevice, DataLinkToReplace));
            }

            // Search All Device Independent Page Containers 
            List<CustomPageContainer> DeviceIndependentPageContainers = WorkspaceManager.ProjectManager.CustomPageContainers.FindAll(C => C.ParentDevice == null);
            foreach (CustomPageContainer PageContainer in DeviceIndependentPageContainers)
            {
                SearchResults.AddRange(GetDataLinksForPageContainer(PageContainer, DataLinkToReplace));
            }

            // Search Quick View
            SearchResults.AddRange(GetDataLinksForQuickView(DataLinkToReplace));

            // Search Data Traces
            SearchResults.AddRange(GetDataLinksForDataTrace(DataLinkToReplace));

            // Each helper returns one entry per matching link object it finds.
            return SearchResults.Count;
        }

        private int GetDataLinkScopeSearchResultCount()
        {
            List<DataElementLink> SearchResults = new List<DataElementLink>();

            // These branches must match btnReplace_Click case for case, or the shown count will
            // not match what Replace changes.
            switch (SelectedScopeNode?.Type)
            {
                // All Devices and Data Traces
                default:
                    // Search All Devices 
                    foreach (KnightDevice KnightDevice in WorkspaceManager.ProjectManager.DeviceManager.DeviceList)
                    {
                        SearchResults.AddRange(GetDataLinksForDevice(KnightDevice, DataLinkToReplace));
                    }

                    // Search All Device Independent Page Containers 
                    List<CustomPageContainer> DeviceIndependentPageContainers = WorkspaceManager.ProjectManager.CustomPageContainers.FindAll(C => C.ParentDevice == null);
                    foreach (CustomPageContainer PageContainer in DeviceIndependentPageContainers)
                    {
                        SearchResults.AddRange(GetDataLinksForPageContainer(PageContainer, DataLinkToReplace));
                    }

                    // Search Quick View
                    SearchResults.AddRange(GetDataLinksForQuickView(DataLinkToReplace));

                    // Search Data Traces
                    SearchResults.AddRange(GetDataLinksForDataTrace(DataLinkToReplace));
                    break;

                // All Device Links
                case WorkspaceNodeType.Device:
                    SearchResults.AddRange(GetDataLinksForDevice(SelectedScopeNode.ParentDevice, DataLinkToReplace));
                    break;

                // All Page Container Links
                case WorkspaceNodeType.StandardPageContainer:
                case WorkspaceNodeType.HMIPageContainer:
                    // The container is resolved from the workspace node through the project
                    // manager.
                    SearchResults.AddRange(GetDataLinksForPageContainer(WorkspaceManager.ProjectManager.GetCustomPageContainer(SelectedScopeNode), DataLinkToReplace));
                    break;

                // All Page Links
                case WorkspaceNodeType.CustomPage:
                    SearchResults.AddRange(GetDataLinksForPage(WorkspaceManager.ProjectManager.GetCustomPage(SelectedScopeNode), DataLinkToReplace));
                    break;

                // Quick View links
                case WorkspaceNodeType.QuickView:
                    SearchResults.AddRange(GetDataLinksForQuickView(DataLinkToReplace));
                    break;

                // Data Trace links
                case WorkspaceNodeType.DataTrace:
                    SearchResults.AddRange(GetDataLinksForDataTrace(DataLinkToReplace));
                    break;

            }

            return SearchResults.Count;
        }

        /// <summary>
        /// Runs only while the button is enabled, so both links are non-null; the replace helpers
        /// read DataLinkToReplace.XMLID without a null guard.
        /// </summary>
        private void btnReplace_Click(object sender, EventArgs e)
        {
            switch (SelectedScopeNode?.Type)
            {
                // All Devices and Data Traces
                default:
                    // Replace All Devices 
                    foreach (KnightDevice KnightDevice in WorkspaceManager.ProjectManager.DeviceManager.DeviceList)
                    {
                        ReplaceDataLinksForDevice(KnightDevice, DataLinkToReplace, NewDataLink);
                    }

                    // Replace All Device Independent Page Containers 
                    List<CustomPageContainer> DeviceIndependentPageContainers = WorkspaceManager.ProjectManager.CustomPageContainers.FindAll(C => C.ParentDevice == null);
                    foreach (CustomPageContainer PageContainer in DeviceIndependentPageContainers)
                    {
                        ReplaceDataLinksForPageContainer(PageContainer, DataLinkToReplace, NewDataLink);
                    }

                    // Replace Quick View
                    ReplaceDataLinkForQuickView(DataLinkToReplace, NewDataLink);

                    // Replace Data Traces
                    ReplaceDataLinkForDataTrace(DataLinkToReplace, NewDataLink);
                    break;

                // All Device Links
                case WorkspaceNodeType.Device:
                    ReplaceDataLinksForDevice(SelectedScopeNode.ParentDevice, DataLinkToReplace, NewDataLink);
                    break;

                // All Page Container Links
                case WorkspaceNodeType.StandardPageContainer:
                case WorkspaceNodeType.HMIPageContainer:
                    ReplaceDataLinksForPageContainer(WorkspaceManager.ProjectManager.GetCustomPageContainer(SelectedScopeNode), DataLinkToReplace, NewDataLink);
                    break;

                // All Page Links
                case WorkspaceNodeType.CustomPage:
                    ReplaceDataLinksForPage(WorkspaceManager.ProjectManager.GetCustomPage(SelectedScopeNode), DataLinkToReplace, NewDataLink);
                    break;

                // Quick View links
                case WorkspaceNodeType.QuickView:
                    ReplaceDataLinkForQuickView(DataLinkToReplace, NewDataLink);
                    break;

                // Data Trace links
                case WorkspaceNodeType.DataTrace:
                    ReplaceDataLinkForDataTrace(DataLinkToReplace, NewDataLink);
                    break;

            }

            // Refresh form with removed broken data link
            UpdateBrokenLinkCombobox();
            UpdateDataLinkSelectionControls();

            // Lets open custom screen forms pick up the reassigned DataElements.
            WorkspaceManager.UpdateCustomScreenForms();
        }

        /// <summary>
        /// Returns the links in the device whose XMLID equals that of the searched link.
        /// </summary>
        private List<DataElementLink> GetDataLinksForDevice(KnightDevice Device, DataElementLink DataLinkToSearch)
        {
            return Device.AllDataLinks.FindAll(L => L.XMLID == DataLinkToSearch?.XMLID);
        }

        private List<DataElementLink> GetDataLinksForPageContainer(CustomPageContainer PageContainer, DataElementLink DataLinkToSearch)
        {
            return PageContainer.AllDataLinks.FindAll(L => L.XMLID == DataLinkToSearch?.XMLID);
        }

        private List<DataElementLink> GetDataLinksForPage(CustomPage Page, DataElementLink DataLinkToSearch)
        {
            return Page.AllDataLinks.FindAll(L => L.XMLID == DataLinkToSearch?.XMLID);
        }

        private List<DataElementLink> GetDataLinksForQuickView(DataElementLink DataLinkToSearch)
        {
            List<DataElementLink> Result = new List<DataElementLink>();

            // Returns each element's link object, so the count grows by one for each matching
            // Quick View element.
            List<QuickViewElement> QVEs = WorkspaceManager.ProjectManager.QuickViewElements.FindAll(E => E.DataLink.XMLID == DataLinkToSearch?.XMLID);
            foreach (QuickViewElement QVE in QVEs)
            {
                Result.Add(QVE.DataLink);
            }

            return Result;
        }

        private List<DataElementLink> GetDataLinksForDataTrace(DataElementLink DataLinkToSearch)
        {
            List<DataElementLink> Result = new List<DataElementLink>();

            // Every trace collection is scanned, so one link can count once for each collection
            // that holds it.
            foreach (DataTraceCollection Collection in WorkspaceManager.ProjectManager.DataTraceCollections)
            {
                List<DataTraceElement> Elements = Collection.TraceElements.FindAll(E => E.DataLink.XMLID == DataLinkToSearch?.XMLID);
                foreach (DataTraceElement Element in Elements)
                {
                    Result.Add(Element.DataLink);
                }
            }

            return Result;
        }

        /// <summary>
        /// Changes matched links in place by assigning DataElement, so anything holding a reference
        /// to those links sees the new element.
        /// </summary>
        private void ReplaceDataLinksForDevice(KnightDevice Device, DataElementLink DataLinkToReplace, DataElementLink NewDataLink)
        {
            List<DataElementLink> SearchResults = Device.AllDataLinks.FindAll(L => L.XMLID == DataLinkToReplace.XMLID);
            foreach (DataElementLink DataLink in SearchResults)
            {
                DataLink.DataElement = NewDataLink.DataElement;
            }
        }

        private void ReplaceDataLinksForPageContainer(CustomPageContainer PageContainer, DataElementLink DataLinkToReplace, DataElementLink NewDataLink)
        {
            // Same in-place assignment as for devices, limited to one page container.
            List<DataElementLink> SearchResults = PageContainer.AllDataLinks.FindAll(L => L.XMLID == DataLinkToReplace.XMLID);
            foreach (DataElementLink DataLink in SearchResults)
            {
                DataLink.DataElement = NewDataLink.DataElement;
            }
        }
        private void ReplaceDataLinksForPage(CustomPage Page, DataElementLink DataLinkToReplace, DataElementLink NewDataLink)
        {
            // Same in-place assignment, limited to one custom page.
            List<DataElementLink> SearchResults = Page.AllDataLinks.FindAll(L => L.XMLID == DataLinkToReplace.XMLID);
            foreach (DataElementLink DataLink in SearchResults)
            {
                DataLink.DataElement = NewDataLink.DataElement;
            }
        }

        private void ReplaceDataLinkForQuickView(DataElementLink DataLinkToReplace, DataElementLink NewDataLink)
        {
            // Reassigns the DataElement on each matching Quick View element's existing link.
            List<QuickViewElement> QVEs = WorkspaceManager.ProjectManager.QuickViewElements.FindAll(E => E.DataLink.XMLID == DataLinkToReplace.XMLID);
            foreach (QuickViewElement QVE in QVEs)
            {
                QVE.DataLink.DataElement = NewDataLink.DataElement;
            }
        }

        private void ReplaceDataLinkForDataTrace(DataElementLink DataLinkToReplace, DataElementLink NewDataLink)
        {
            foreach (DataTraceCollection Collection in WorkspaceManager.ProjectManager.DataTraceCollections)
            {
                // Matches are collected for each collection before assigning, so the assignment
                // cannot disturb the FindAll that is running.
                List<DataTraceElement> Elements = Collection.TraceElements.FindAll(E => E.DataLink.XMLID == DataLinkToReplace.XMLID);
                foreach (DataTraceElement Element in Elements)
                {
                    Element.DataLink.DataElement = NewDataLink.DataElement;
                }
            }
        }
    }
}
