/*
 * Keeps the device list and finds devices by name. Data links, quick-view entries, trace entries,
 * custom pages and page links all refer to a device by its name. RenameDevice therefore writes the
 * new name into each of those references that holds the old one, then changes the device itself
 * and refreshes its workspace node and open forms. RemoveDevice drops the device together with its
 * custom page containers and rebuilds the open quick-view and data-trace tables.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BelteRel
{
    public class DeviceManager
    {
        public ProjectManager ProjectManager;
        public List<KnightDevice> DeviceList = new List<KnightDevice>();

        public DeviceManager(ProjectManager ProjectManager)
        {
            this.ProjectManager = ProjectManager;
        }

        public KnightDevice GetDevice(string DeviceName)
        {
            // Returns the first device with that name, or null; RenameDevice refuses a name that
            // is already in use.
            return DeviceList.Find(Device => Device.Name == DeviceName);
        }

        public void RenameDevice(KnightDevice Device, string NewDeviceName)
        {
            if (Device != null)
            {
                // A null device, an empty name or the current name leaves everything unchanged.
                if (Device.Name != NewDeviceName && !string.IsNullOrEmpty(NewDeviceName))
                {
                    if (GetDevice(NewDeviceName) != null)
                    {
                        // On a name clash nothing is renamed, and only the device's open overview
                        // form, if there is one, has its info table repopulated.
                        FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm, "Device name " + NewDeviceName + " is already used.", "Rename Failed",
                            MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White, false);

                        ((frmOverview)ProjectManager.WorkspaceManager.WorkspaceNodes.Find(WN => WN.Type == WorkspaceNodeType.Device && WN.ParentDevice == Device && WN.FormRef != null)?.FormRef)?.PopulateInfoTable();

                        return;
                    }

                    // Matched by the old name, because Device.Name is changed only near the end.
                    WorkspaceNode DeviceNode = ProjectManager.WorkspaceManager.WorkspaceNodes.Find(WorkspaceNode => WorkspaceNode.Type == WorkspaceNodeType.Device && WorkspaceNode.Name == Device.Name);
                    if (DeviceNode != null)
                    {
                        DeviceNode.Name = NewDeviceName;
                    }

                    // These links belong to this device, so they are set without checking their
                    // current name.
                    Device.CommitDataLink.DeviceName = NewDeviceName;
                    Device.RevertDataLink.DeviceName = NewDeviceName;
                    Device.HeartbeatDataLink.DeviceName = NewDeviceName;

                    Device.FocusedPageFeedbackDataLink.DeviceName = NewDeviceName;

                    foreach (DataElementLink Link in Device.VersionValidationInputs)
                        Link.DeviceName = NewDeviceName;

                    // These shared lists hold links to many devices, so only links that name the
                    // old device are changed.
                    foreach (QuickViewElement QVElement in ProjectManager.QuickViewElements)
                    {
                        if (QVElement.DataLink.DeviceName == Device.Name)
                        {
                            QVElement.DataLink.DeviceName = NewDeviceName;
                        }
                    }

                    foreach (DataTraceCollection DataTraceCollection in ProjectManager.DataTraceCollections)
                    {
                        foreach (DataTraceElement DataTraceElement in DataTraceCollection.TraceElements)
                        {
                            if (DataTraceElement.DataLink.DeviceName == Device.Name)
                            {
                                DataTraceElement.DataLink.DeviceName = NewDeviceName;
                            }
                        }
                    }

                    foreach (CustomPageContainer CPC in ProjectManager.CustomPageContainers)
                    {
                        foreach (CustomPage Page in CPC.Pages)
                        {
                            foreach (DataElementLink Link in Page.AllDataLinks)
                            {
                                if (Link.DeviceName == Device.Name)
                                    Link.DeviceName = NewDeviceName;
                            }
                        }
                    }

                    // The start page link holds the device name as text and is matched the same
                    // way.
                    if (ProjectManager.WorkspaceManager.StartPageLink.PageContainerDeviceName == Device.Name)
                        ProjectManager.WorkspaceManager.StartPageLink.PageContainerDeviceName = NewDeviceName;

                    foreach (CustomPageContainer CPC in ProjectManager.CustomPageContainers)
                    {
                        foreach (CustomPage Page in CPC.Pages)
                        {
                            foreach (CustomPageElement Element in Page.Elements)
                            {
                                foreach (CustomPageElementState State in Element.States)
                                {
                                    if (State.AttributeSet.DestinationPageLink.PageContainerDeviceName == Device.Name)
                                    {
                                        State.AttributeSet.DestinationPageLink.PageContainerDeviceName = NewDeviceName;
                                    }
                                }
                            }
                        }
                    }

                    // Must come after every loop above, because each loop compares against
                    // Device.Name to find references to the old name.
                    Device.Name = NewDeviceName;

                    // Forms are refreshed after the name change so they show the new name.
                    ProjectManager.WorkspaceManager.RenameAllForms();

                    ((frmOverview)ProjectManager.WorkspaceManager.WorkspaceNodes.Find(WN => WN.Type == WorkspaceNodeType.Device && WN.ParentDevice == Device && WN.FormRef != null)?.FormRef)?.PopulateInfoTable();

                    foreach (WorkspaceNode WorkspaceNode in ProjectManager.WorkspaceManager.WorkspaceNodesCollection.FindAll(WN => WN.Type == WorkspaceNodeType.CustomPage && WN.FormRef != null && WN.FormRefIsConfig == true))
                    {
                        ((frmCustomPageConfig)WorkspaceNode.FormRef).PopulateElementDynamicAttributesTable();
                        ((frmCustomPageConfig)WorkspaceNode.FormRef).PopulateDisplay();
                    }
                }
            }
        }

        public void RemoveDevice(KnightDevice Device)
        {
            // Containers are matched by object reference and removed before the device leaves the
            // list.
            ProjectManager.CustomPageContainers.RemoveAll(CPC => CPC.ParentDevice == Device);

            // Afterwards, only the open display forms (not the config forms) for quick view and
            // data trace are rebuilt.
            DeviceList.Remove(Device);

            ((frmQuickView)ProjectManager.WorkspaceManager.WorkspaceNodes.Find(WorkspaceNode => WorkspaceNode.Type == WorkspaceNodeType.QuickView && WorkspaceNode.FormRef != null && WorkspaceNode.FormRefIsConfig == false)?.FormRef)?.InitializeTable();
            ((frmDataTrace)ProjectManager.WorkspaceManager.WorkspaceNodes.Find(WorkspaceNode => WorkspaceNode.Type == WorkspaceNodeType.DataTrace && WorkspaceNode.FormRef != null && WorkspaceNode.FormRefIsConfig == false)?.FormRef)?.PopulateKeyTable();
        }
    }
}
