/*
 * Keeps the project's page containers, quick-view entries and trace collections next to the file,
 * workspace and device managers, and coordinates work that must wait for devices. Lookups match
 * containers and pages by parent device and name, taking workspace tree nodes or page links as
 * keys. Saving, closing and device removal work in two phases: connected devices are disconnected
 * or recorded, and ReportDeviceTasksFinished, called with each reporting device, later performs
 * the deferred save, removal or project reset under a lock once the relevant list drains. The same
 * report call refreshes open forms tied to that device through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BelteRel
{
	public class ProjectManager
	{
		public FileManager FileManager;
		public WorkspaceManager WorkspaceManager;
		public DeviceManager DeviceManager;
		public List<CustomPageContainer> CustomPageContainers = new List<CustomPageContainer>();
		public List<QuickViewElement> QuickViewElements = new List<QuickViewElement>();
		public List<DataTraceCollection> DataTraceCollections = new List<DataTraceCollection>();

		/// <summary>
		/// TriggerSaveProject fills this list, and nothing in this class removes entries. The
		/// deferred save runs only once the list is empty.
		/// </summary>
		public List<KnightDevice> DevicesToSaveAfterUpload = new List<KnightDevice>();
		/// <summary>
		/// Set when a save had to wait for connected devices, and cleared after the deferred save
		/// in ReportDeviceTasksFinished.
		/// </summary>
		private bool SaveAfterDeviceUploadsComplete = false;
		/// <summary>
		/// Holds devices that were connected when the project closed. The project is reset only
		/// after the last of them reports.
		/// </summary>
		private List<KnightDevice> DeviceCloseQueue = new List<KnightDevice>();
		/// <summary>
		/// Holds connected devices whose removal waits until they report their tasks finished.
		/// </summary>
		private List<KnightDevice> DevicesToRemove = new List<KnightDevice>();
		/// <summary>
		/// Serialises the deferred save, removal and close-queue handling at the end of
		/// ReportDeviceTasksFinished.
		/// </summary>
		private object DeviceReportingLock = new object();

		/// <summary>
		/// DownloadAllDeviceOfflineValues appends to this list.
		/// </summary>
		public List<KnightDevice> DevicesToDownloadAllOfflineValues = new List<KnightDevice>();

		public ProjectManager(frmMain ParentForm)
		{
			// Each manager receives this instance. The workspace manager also gets the main form.
			FileManager = new FileManager(this);
			WorkspaceManager = new WorkspaceManager(this, ParentForm);
			DeviceManager = new DeviceManager(this);
		}
		/// <summary>Finds the CustomPageContainer stored in the workspace tree node.</summary>
		public CustomPageContainer GetCustomPageContainer(WorkspaceNode CustomPageContainerNode)
		{
			// Only container nodes are accepted; any other type logs a debug entry and returns
			// null. Both the device and the name must match, because containers on different
			// devices can share a name.
			if(CustomPageContainerNode.Type == WorkspaceNodeType.StandardPageContainer || CustomPageContainerNode.Type == WorkspaceNodeType.HMIPageContainer)
			{
				return CustomPageContainers.Find(
					delegate (CustomPageContainer CPC)
					{
						return (CPC.ParentDevice == CustomPageContainerNode.ParentDevice) && (CPC.Name == CustomPageContainerNode.Name);
					}
				);
			}
			else
			{
				WorkspaceManager.AddDebugEntry("Error", "ProjectManager.GetCustomPageContainer", "Invalid WorkspaceNode type.");
				return null;
			}
		}
		/// <summary>Gets a list of custom page containers belonging to the specified device.</summary>
		public List<CustomPageContainer> GetCustomPageContainers(KnightDevice ParentDevice)
		{
			// Returns a new list, which is empty if nothing matches. A null device selects the
			// containers that have no parent device.
			return CustomPageContainers.FindAll(delegate (CustomPageContainer CPC)
			{
				return CPC.ParentDevice == ParentDevice;
			});
		}
		/// <summary>Gets the specified CustomPageContainer.</summary>
		public CustomPageContainer GetCustomPageContainer(KnightDevice ParentDevice, string Name)
		{
			return CustomPageContainers.Find(delegate (CustomPageContainer CPC)
			{
				return (CPC.ParentDevice == ParentDevice) && (CPC.Name == Name);
			});
		}

		/// <summary>Called by WorkspaceNode.MoveUp() and WorkspaceNode.MoveDown() when required
		///   to sync the custom page container and page order with the order in the tree.</summary>
		public void SyncCustomPageOrderWithWorkspaceNodes()
		{
			List<CustomPageContainer> NewCustomPageContainers = new List<CustomPageContainer>();

			// Containers follow the order their nodes appear in WorkspaceNodesCollection.
			// Containers without a node there are dropped from CustomPageContainers.
			foreach(WorkspaceNode GalaxyBrain in WorkspaceManager.WorkspaceNodesCollection)
			{
				if(GalaxyBrain.Type == WorkspaceNodeType.StandardPageContainer || GalaxyBrain.Type == WorkspaceNodeType.HMIPageContainer)
				{
					CustomPageContainer CPC = GetCustomPageContainer(GalaxyBrain);
					List<CustomPage> NewOrderedPages = new List<CustomPage>();

					// Pages follow child node order. For example, children A, B, C with C moved up
					// become A, C, B, and Pages becomes [A, C, B].
					foreach(WorkspaceNode X in GalaxyBrain.ChildNodes)
					{
						CustomPage CP = GetCustomPage(X);
						NewOrderedPages.Add(CP);
					}

					// Replaces the list object; the page objects themselves are reused.
					CPC.Pages = NewOrderedPages;
					NewCustomPageContainers.Add(CPC);
				}
			}

			CustomPageContainers = NewCustomPageContainers;
		}
		/// <summary>Gets the CustomPage stored in the workspace tree node.</summary>
		public CustomPage GetCustomPage(WorkspaceNode CustomPageNode)
		{
			// A page node is resolved through its parent container node and then by page name
			// within that container. The result is null if the container is not found.
			if(CustomPageNode.Type == WorkspaceNodeType.CustomPage)
			{
				CustomPageContainer ParentContainer = GetCustomPageContainer(CustomPageNode.ParentNode);
			
				if(ParentContainer != null)
				{
					return ParentContainer.Pages.Find(CP => CP.Name == CustomPageNode.Name);
				}
				else
				{
					return null;
				}
			}
			else
			{
				WorkspaceManager.AddDebugEntry("Error", "ProjectManager.GetCustomPage", "Invalid WorkspaceNode type.");
				return null;
			}
		}
		/// <summary>Gets the specified CustomPage.</summary>
		public CustomPage GetCustomPage(CustomPageContainer ParentContainer, string Name)
		{
			// ParentContainer must not be null.
			return ParentContainer.Pages.Find(CP => CP.Name == Name);
		}
		/// <summary>Gets the specified CustomPage.</summary>
		public CustomPage GetCustomPage(PageLink PageLink)
		{
			// An empty device name matches only containers with no parent device; otherwise the
			// parent device's name must match. When several containers match, the first one
			// holding a page with that name wins.
			foreach(CustomPageContainer CPC in CustomPageContainers.FindAll(DCPC => ((string.IsNullOrEmpty(PageLink.PageContainerDeviceName) ? (DCPC.ParentDevice == null) : (DCPC.ParentDevice?.Name == PageLink.PageContainerDeviceName)) && (DCPC.Name == PageLink.PageContainerName))))
			{
				CustomPage FoundPage = CPC.Pages.Find(CP => CP.Name == PageLink.PageName);

				if(FoundPage != null)
				{
					return FoundPage;
				}
			}

			return null;
		}
		/// <summary>Gets the WorkspaceNode that stores the specified custom page.</summary>
		public WorkspaceNode GetCustomPageWorkspaceNode(CustomPage Page)
		{
			// A node matches on page name, on its parent node's name equalling the container name,
			// and on device.
			return WorkspaceManager.WorkspaceNodesCollection.Find(delegate (WorkspaceNode WN) { return (WN.Type == WorkspaceNodeType.CustomPage) && (WN.Name == Page.Name) && (WN.ParentNode.Name == Page.ParentContainer.Name) && (WN.ParentDevice == Page.ParentContainer.ParentDevice); });
		}
		/// <summary>Copies the source CustomPage under a new name into the source page's own container.</summary>
		public void CopyCustomPage(CustomPage SourcePage, string DestinationContainerName, string NewName)
		{
			// The new page gets NewName and is then loaded from the source's generated XML with
			// the image manager. It is appended to the end of the source's container, not the
			// named destination.
			CustomPage NewPage = new CustomPage(SourcePage.ParentContainer, NewName);
			NewPage.LoadAttributesFromXML(SourcePage.GenerateXML(), FileManager.ImageManager);
			SourcePage.ParentContainer.Pages.Add(NewPage);
		}

		/// <summary>Compiles a list of broken data element links throughout the project.</summary>
		public List<DataElementLink> GetBrokenDataLinks()
		{
			// A link is broken when it resolves to no data element. Container links, device links,
			// quick-view entries and trace elements are scanned in that order.
			List<DataElementLink> BrokenLinks = new List<DataElementLink>();

			foreach(CustomPageContainer CPC in CustomPageContainers)
			{
				foreach(DataElementLink Link in CPC.AllDataLinks)
				{
					if(Link.DataElement == null)
					{
						// Only the first link object with a given LinkID is kept. Later objects
						// sharing that ID are not returned, even if they belong elsewhere.
						if(BrokenLinks.FindAll(L => L.LinkID == Link.LinkID).Count == 0)   /* Don't add duplicates. */
						{
							BrokenLinks.Add(Link);
						}
					}
				}
			}

			foreach(KnightDevice Device in DeviceManager.DeviceList)
			{
				foreach(DataElementLink Link in Device.AllDataLinks)
				{
					if(Link.DataElement == null)
					{
						if(BrokenLinks.FindAll(L => L.LinkID == Link.LinkID).Count == 0)   /* Don't add duplicates. */
						{
							BrokenLinks.Add(Link);
						}
					}
				}
			}

			foreach(QuickViewElement Element in WorkspaceManager.ProjectManager.QuickViewElements)
			{
				if(Element.DataLink.DataElement == null)
				{
					if(BrokenLinks.FindAll(L => L.LinkID == Element.DataLink.LinkID).Count == 0)   /* Don't add duplicates. */
					{
						BrokenLinks.Add(Element.DataLink);
					}
				}
			}

			foreach(DataTraceCollection Collection in WorkspaceManager.ProjectManager.DataTraceCollections)
			{
				foreach(DataTraceElement Element in Collection.TraceElements)
				{
					if(Element.DataLink.DataElement == null)
					{
						if(BrokenLinks.FindAll(L => L.LinkID == Element.DataLink.LinkID).Count == 0)   /* Don't add duplicates. */
						{
							BrokenLinks.Add(Element.DataLink);
						}
					}
				}
			}

			// The result is ordered by SortableLinkID, not by where each link was found.
			BrokenLinks.Sort((x,y) => x.SortableLinkID.CompareTo(y.SortableLinkID));

			return BrokenLinks;
		}
		/// <summary>Compiles a list of broken page links throughout the project.</summary>
		public List<PageLink> GetBrokenNavigationLinks()
		{
			// Unlike the data link scan, only page containers are searched and entries are not
			// de-duplicated.
			List<PageLink> BrokenLinks = new List<PageLink>();

			foreach(CustomPageContainer CPC in CustomPageContainers)
			{
				foreach(PageLink Link in CPC.AllNavigationLinks)
				{
					if(Link.Broken)
					{
						BrokenLinks.Add(Link);
					}
				}
			}

			return BrokenLinks;
		}
		/// <summary>Compiles a list of undefined page links throughout the project.</summary>
		public List<PageLink> GetUndefinedNavigationLinks()
		{
			List<PageLink> UndefinedLinks = new List<PageLink>();

			foreach(CustomPageContainer CPC in CustomPageContainers)
			{
				foreach(PageLink Link in CPC.AllNavigationLinks)
				{
					if(Link.Undefined)
					{
						UndefinedLinks.Add(Link);
					}
				}
			}

			return UndefinedLinks;
		}

		/// <summary>Triggers a project save after all devices have finished their tasks, or immediately if none are.</summary>
		public void TriggerSaveProject()
		{
			// Every connected device counts as busy. For example, with three devices of which one
			// is connected, that one is recorded and the save waits for the list to empty.
			List<KnightDevice> UploadingDevices = DeviceManager.DeviceList.FindAll(D => D.ConnectionStatus == DeviceConnectionState.Connected);

			if(UploadingDevices.Count == 0)
			{
				FileManager.SaveProjectFile();
			}
			else
			{
				DevicesToSaveAfterUpload.AddRange(UploadingDevices);
				SaveAfterDeviceUploadsComplete = true;
			}
		}

		public void CloseProject()
		{
			// Stays true until ClearProjectDataAndResetWorkspace finishes.
			WorkspaceManager.ProjectClosing = true;

			if(WorkspaceManager.TreeForm != null)
			{
				WorkspaceManager.TreeForm.Close();
			}

			foreach(WorkspaceNode WN in WorkspaceManager.WorkspaceNodesCollection)
			{
				if(WN.FormRef != null)
				{
					WN.FormRef.Close();
				}
			}

			foreach(KnightDevice Device in DeviceManager.DeviceList)
			{
				// Connected devices are disconnected, deactivated and queued, so the reset waits
				// for each of them to report.
				if(Device.ConnectionStatus == DeviceConnectionState.Connected)
				{
					Device.TriggerDisconnect(false);
					Device.TriggerDeactivation();
					DeviceCloseQueue.Add(Device);
				}
				else
				{
					// A device left out of the device list keeps its task loop running otherwise
					Device.TriggerDeactivation();
				}
			}

			// If no device was connected, the reset runs at once; otherwise the last queued
			// device's report triggers it.
			if(DeviceCloseQueue.Count() == 0)
			{
				ClearProjectDataAndResetWorkspace();
			}
		}
		private void ClearProjectDataAndResetWorkspace()
		{
			// When the application is quitting, only the main form is closed and project data is
			// left as is. UI calls go through Invoke because this can run from a device report.
			if(WorkspaceManager.MainForm.AppCloseRequested)
			{
				WorkspaceManager.MainForm.Invoke((MethodInvoker) delegate { WorkspaceManager.MainForm.Close(); });   /* So the application quits. */
			}
			else
			{
				// Clears the copied node, element and link so nothing from the closed project can
				// be pasted.
				WorkspaceManager.CopiedCustomPageNode = null;
				WorkspaceManager.CopiedCustomPageElement = null;
				WorkspaceManager.CopiedDataLink = null;
				WorkspaceManager.WorkspaceNodes.Clear();
				CustomPageContainers.Clear();
				QuickViewElements.Clear();
				DataTraceCollections.Clear();
				DeviceManager.DeviceList.Clear();
				FileManager.ClearProjectData();
				FileManager.NetworkFileManager.ClearNetworkProfileSelections();

				// Invoke blocks the caller until the display updates finish on the UI thread.
				WorkspaceManager.MainForm.Invoke((MethodInvoker) delegate
				{
					WorkspaceManager.UpdateProjectPathDisplay();
					WorkspaceManager.MainForm.UpdateDropDownMenus();
					WorkspaceManager.MainForm.SetStatusText("");

					if(WorkspaceManager.TreeForm != null)
					{
						WorkspaceManager.TreeForm.Close();
					}

					if(WorkspaceManager.MainForm.AppCloseRequested == false)
					{
						WorkspaceManager.OpenStartPageForm();
					}
				});
			}

			// Reset in both branches, so a later close starts from false.
			WorkspaceManager.ProjectClosing = false;
		}

		/// <summary>Triggers deactivation of the specified device (thread-safe) and removes it from the collection of devices once competed.</summary>
		public void TriggerDeviceRemoval(KnightDevice Device)
		{
			// A null device is ignored. A connected device is removed when it next reports; any
			// other device is removed at once.
			if(Device != null)
			{
				if(Device.ConnectionStatus == DeviceConnectionState.Connected)
				{
					Device.TriggerDisconnect(false);
					Device.TriggerDeactivation();
					DevicesToRemove.Add(Device);
				}
				else
				{
					Device.TriggerDeactivation();
					DeviceManager.RemoveDevice(Device);
				}
			}
		}

		/// <summary>Method to allow devices to request widgets and forms to update once they complete their task.</summary>
		public void ReportDeviceTasksFinished(KnightDevice ReportingDevice, bool UpdateDeviceDataLinkedElements, bool UpdateNewValueDisplayColumns, bool UpdateOfflineValueDisplayColumns, bool UpdateDownloadButtons, bool UpdateOverviewForm)
		{
			// Any exception is caught and logged as a debug entry with its message only.
			try
			{
				/*
				  Some of the following code has been added with thread safety in mind.
				*/

				if(WorkspaceManager.DataTraceRunning == false)
				{
					if(UpdateDeviceDataLinkedElements)
					{
						// ToList takes a snapshot, so the form list can change while it is being
						// walked.
						foreach(FormStatus FS in WorkspaceManager.OpenDataDisplayForms.ToList())
						{
							frmDataDisplay DataDisplayForm = (frmDataDisplay) FS.FormRef;

							if(DataDisplayForm?.Structure.ParentDevice == ReportingDevice)
							{
								DataDisplayForm?.Invoke((MethodInvoker) delegate { DataDisplayForm?.UpdateOnlineValueColumn(); });
							}
						}

						foreach(FormStatus FS in WorkspaceManager.OpenCustomPageForms.ToList())
						{
							frmCustomPageDisplay CustomPageDisplayForm = (frmCustomPageDisplay) FS.FormRef;

							// Pages whose container has no parent device refresh on any device's
							// report; others refresh only for their own device.
							if(CustomPageDisplayForm?.Page.ParentContainer.ParentDevice == null || CustomPageDisplayForm?.Page.ParentContainer.ParentDevice == ReportingDevice)
							{
								CustomPageDisplayForm?.Invoke((MethodInvoker) delegate { CustomPageDisplayForm?.UpdateDisplay(false); });
							}
						}

						// Only the quick-view node holding a normal form, not a config form, is
						// refreshed.
						WorkspaceNode QuickViewNode = WorkspaceManager.WorkspaceNodesCollection.Find(delegate (WorkspaceNode WN) { return (WN.Type == WorkspaceNodeType.QuickView) && (WN.FormRefIsConfig == false); });

						if(QuickViewNode != null)
						{
							if(QuickViewNode.FormRef != null)
							{
								frmQuickView QuickViewForm = (frmQuickView) QuickViewNode.FormRef;
								QuickViewForm.Invoke((MethodInvoker) delegate { QuickViewForm.RefreshTableValues(); });
							}
						}
					}
				}

				// The commit flag comes from the device and is cleared after the forms are
				// notified, so each request updates the commit buttons once.
				if(UpdateNewValueDisplayColumns || UpdateOfflineValueDisplayColumns || UpdateDownloadButtons || ReportingDevice.UpdateCommitButtonsTriggered)
				{
					foreach(FormStatus FS in WorkspaceManager.OpenDataDisplayForms.ToList())
					{
						frmDataDisplay DataDisplayForm = (frmDataDisplay) FS.FormRef;

						if(DataDisplayForm?.Structure.ParentDevice == ReportingDevice)
						{
							DataDisplayForm?.Invoke((MethodInvoker) delegate
							{
								if(UpdateNewValueDisplayColumns)
								{
									DataDisplayForm?.UpdateNewValueColumn();
								}

								if(UpdateOfflineValueDisplayColumns)
								{
									DataDisplayForm?.UpdateOfflineValueColumn();
								}

								if(UpdateDownloadButtons)
								{
									DataDisplayForm?.UpdateDownloadButton();
								}

								if(ReportingDevice.UpdateCommitButtonsTriggered)
								{
									DataDisplayForm?.UpdateCommitButton();
								}
							});
						}
					}

					ReportingDevice.UpdateCommitButtonsTriggered = false;
				}

				if(UpdateOverviewForm)
				{
					// The overview form is the reporting device's node with a normal, non-config
					// form.
					WorkspaceNode OverviewNode = WorkspaceManager.WorkspaceNodesCollection.Find(delegate (WorkspaceNode WN) { return (WN.Type == WorkspaceNodeType.Device) && (WN.ParentDevice == ReportingDevice) && (WN.FormRefIsConfig == false); });

					if(OverviewNode != null)
					{
						if(OverviewNode.FormRef != null)
						{
							frmOverview OverviewForm = (frmOverview) OverviewNode.FormRef;
							OverviewForm.Invoke((MethodInvoker) delegate { OverviewForm.UpdateNetworkActivityDisplay(); });
						}
					}
				}

				lock(DeviceReportingLock)
				{
					if(SaveAfterDeviceUploadsComplete)
					{
						// The save runs only once no device remains in DevicesToSaveAfterUpload.
						// The timestamp uses the current culture's general date and time format.
						if(DevicesToSaveAfterUpload.Count == 0)
						{
							FileManager.LastBackupTimestamp = DateTime.Now.ToString("G");
							FileManager.SaveProjectFile();
							SaveAfterDeviceUploadsComplete = false;
						}
					}

					// Completes a removal deferred by TriggerDeviceRemoval.
					if(DevicesToRemove.Contains(ReportingDevice))
					{
						DevicesToRemove.Remove(ReportingDevice);
						DeviceManager.RemoveDevice(ReportingDevice);
					}

					if(DeviceCloseQueue.Contains(ReportingDevice))
					{
						DeviceCloseQueue.Remove(ReportingDevice);

						// The last queued device triggers the reset, which runs while the lock is
						// held.
						if(DeviceCloseQueue.Count() == 0)
						{
							ClearProjectDataAndResetWorkspace();
						}
					}
				}
			}
			catch(Exception Ex)
			{
				WorkspaceManager.AddDebugEntry("Error", "ProjectManager.ReportDeviceTasksFinished", Ex.Message);
			}
		}

		public void DownloadAllDeviceOfflineValues(KnightDevice Device)
		{
			// Appends without checking for duplicates.
			DevicesToDownloadAllOfflineValues.Add(Device);
		}
	}
}
