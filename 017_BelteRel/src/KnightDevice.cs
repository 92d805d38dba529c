/*
 * Keeps one networked device's configuration and its tree of containers, structures and elements,
 * and drives all traffic with that device. The configuration covers address, protocol, refresh
 * rates, heartbeat, focused-page feedback, commit/revert and version validation, and is loaded
 * from and written to XML. A one-shot 5 ms timer runs RunTasks over and over on a timer thread.
 * Other code mostly sets flags or queues elements (TriggerConnect, TriggerDisconnect,
 * AddElementToDownloadQueue, AddElementToUploadQueue), and the next pass acts on them in a fixed
 * order. Writes go through SetElement and reads through GetElement or GetStructure; these hold
 * ClientLock and retry through ClientGet/ClientSet, which trigger a failure disconnect after
 * repeated errors. Each pass ends by reporting what it did to ProjectManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using klibXMLAgent;
using BelneNo;
using KnightProto;

namespace BelteRel
{
    public class KnightDevice
    {
        /// <summary>
        /// Held around every batch of reads or writes: DownloadElements, UploadElements, the
        /// download-queue pass and ProcessUploadQueue. Wherever it is combined with DownloadLock or
        /// UploadLock in this class, it is taken first and the queue lock second. Keep that order
        /// in any new code that takes both, or two threads can each hold one lock and wait forever
        /// for the other.
        /// </summary>
        public object DeviceDataStateUpdateLock = new object();

        public ProjectManager ProjectManager;

        public string Name = "";
        public string Type = "";
        public string Description = "";
        public Protocols Protocol = Protocols.Unknown;
        public string IPAddress = "";
        public string Port = "";
        /// <summary>
        /// Choice of refresh periods in milliseconds; ActiveRefreshRate is compared with stopwatch
        /// milliseconds. LoadAttributesFromXML replaces this list with a sorted list from XML, and
        /// ConfigureRefreshRates replaces it with the dialog's list.
        /// </summary>
        public List<int> RefreshRates = new List<int> { 20, 50, 100, 500, 1000, 2000, 5000 };
        /// <summary>
        /// When loaded from XML this must be one of RefreshRates; otherwise the largest rate is
        /// used instead.
        /// </summary>
        public int DefaultRefreshRate = 500;

        public List<DataStructureContainer> DataStructureContainers = new List<DataStructureContainer>();

        /// <summary>
        /// The element that commits pending writes on the device, and the value written to it to
        /// start a commit. -1.0 in CommitValue means "not configured", so CommitDefined is false
        /// until both the link resolves and a value is set.
        /// </summary>
        public DataElementLink CommitDataLink = null;
        public float CommitValue = -1.0f;

        /// <summary>
        /// Backing field for UncommittedDownloads. It turns true when an element in a structure
        /// with CommitRequired is written, and false after a commit, a revert or a disconnect.
        /// </summary>
        bool bUncommittedDownloads = false;

        public DataElementLink RevertDataLink = null;
        public float RevertValue = -1.0f;

        /// <summary>
        /// While HeartbeatActive, RunTasks toggles this element's binary value every
        /// HeartbeatInterval milliseconds. An interval of -1 (or any value of 0 or less) leaves the
        /// heartbeat undefined.
        /// </summary>
        public DataElementLink HeartbeatDataLink = null;
        public int HeartbeatInterval = -1;
        public bool HeartbeatAlwaysActive = false;
        /// <summary>
        /// The user's on/off choice. HeartbeatAlwaysActive overrides it in the HeartbeatActive
        /// getter, so this field alone does not decide whether the heartbeat runs.
        /// </summary>
        bool _heartbeatActive = false;

        /// <summary>
        /// Every FocusedPageFeedbackInterval milliseconds, RunTasks writes the workspace's
        /// FocusedPageID to this element if the device holds a different value. A clean disconnect
        /// writes "0" to it first.
        /// </summary>
        public DataElementLink FocusedPageFeedbackDataLink = null;
        public int FocusedPageFeedbackInterval = -1;

        /// <summary>
        /// The expression refers to these inputs as I1, I2, … by their position in this list plus
        /// one. In the XML they are stored as VersionValidationInput0, 1, …, so the XML numbering
        /// is zero-based.
        /// </summary>
        public List<DataElementLink> VersionValidationInputs = new List<DataElementLink>();
        /// <summary>
        /// After substitution this is evaluated with DataTable.Compute once a connect succeeds. The
        /// default "true" passes validation with no inputs.
        /// </summary>
        public string VersionValidationExpression = "true";

        /// <summary>
        /// Changed only through the ConnectionStatus setter, which filters some transitions and
        /// refreshes the UI.
        /// </summary>
        DeviceConnectionState DeviceConnectionStatus = DeviceConnectionState.Disconnected;

        /// <summary>
        /// Set false for the whole of a RunTasks pass. The timer tick skips running tasks while it
        /// is false.
        /// </summary>
        bool TasksFinished = true;
        bool ConnectTriggered = false;
        bool DisconnectTriggered = false;
        /// <summary>
        /// Set by TriggerDisconnect(true). While true, queued reads and writes are dropped instead
        /// of drained, and deactivation is allowed even with work pending.
        /// </summary>
        bool ConnectionFailure = false;
        bool DeactivationTriggered = false;
        /// <summary>
        /// Once true, the timer is disposed at the end of the current tick and no further passes
        /// run.
        /// </summary>
        bool Deactivated = false;

        bool bNetworkActive = false;
        int iNetworkProgress = 0;

        /// <summary>
        /// Removals requested from elsewhere are applied at the start of the next RunTasks pass, on
        /// the timer thread, rather than at the time of the request.
        /// </summary>
        List<DataStructureContainer> ContainerRemovalQueue = new List<DataStructureContainer>();
        List<DataStructure> StructureRemovalQueue = new List<DataStructure>();

        /// <summary>
        /// "Download" means writing to the device: queued elements are written with SetElement
        /// using their NewValue. "Upload" means reading from the device: queued elements are read
        /// with GetElement or GetStructure. The Add methods keep each element in a queue at most
        /// once.
        /// </summary>
        List<DataElement> DownloadQueue = new List<DataElement>();
        List<DataElement> UploadQueue = new List<DataElement>();

        bool CommitTriggered = false;
        bool RevertTriggered = false;
        /// <summary>
        /// Set whenever UncommittedDownloads changes value. Nothing in this class clears it.
        /// </summary>
        public bool UpdateCommitButtonsTriggered = false;

        /// <summary>
        /// Started on the first RunTasks pass and never reset here. Every Last…Time field is one of
        /// its ElapsedMilliseconds readings, so all interval checks are in milliseconds on this one
        /// clock.
        /// </summary>
        Stopwatch TaskWatch = new Stopwatch();
        Int64 LastRefreshTime = 0;
        Int64 LastHeartbeatOperationTime = 0;
        Int64 LastFocusedPageFeedbackOperationTime = 0;
        Int64 LastNetworkOperationCountRefreshTime = 0;
        /// <summary>
        /// The minimum number of milliseconds between two refresh sweeps, which queue reads for
        /// everything currently on screen. LoadAttributesFromXML sets it to DefaultRefreshRate.
        /// </summary>
        public int ActiveRefreshRate = 500;
        public int NetworkOperationsInLastSecond = 0;
        /// <summary>
        /// Counts successful element reads and writes; a structure read adds one per element. About
        /// once a second RunTasks turns it into NetworkOperationsInLastSecond and resets it.
        /// </summary>
        int NetworkOperationCounter = 0;

        /// <summary>
        /// Created anew by each Connect and set to null by Disconnect. Every call on it is made
        /// while holding ClientLock.
        /// </summary>
        private BelneNo.Protocol Client;

        System.Timers.Timer TaskTimer;

        public object DownloadLock = new object();
        public object UploadLock = new object();
        /// <summary>
        /// C# locks are re-entrant for the same thread. SetElement relies on this when it calls
        /// GetElement while already holding ClientLock.
        /// </summary>
        private Object ClientLock = new Object();

        /// <summary>
        /// The four special links start out empty but bound to this device's name, so the …Defined
        /// checks and the configuration dialogs always have an object to work with. The task timer
        /// starts at the end of construction, so the task loop runs from then on.
        /// </summary>
        public KnightDevice(ProjectManager ProjectManager, string Name)
        {
            this.ProjectManager = ProjectManager;
            this.Name = Name;
            CommitDataLink = new DataElementLink(ProjectManager.DeviceManager);
            CommitDataLink.DeviceName = Name;
            RevertDataLink = new DataElementLink(ProjectManager.DeviceManager);
            RevertDataLink.DeviceName = Name;
            HeartbeatDataLink = new DataElementLink(ProjectManager.DeviceManager);
            HeartbeatDataLink.DeviceName = Name;
            FocusedPageFeedbackDataLink = new DataElementLink(ProjectManager.DeviceManager);
            FocusedPageFeedbackDataLink.DeviceName = Name;

            InitializeTaskTimer();
        }

        /// <summary>
        /// AutoReset is false, so each 5 ms timer fires only once. OnTaskTimer_Tick restarts it
        /// after the pass completes, so passes never overlap and the next one starts about 5 ms
        /// after the previous one ended, however long it took.
        /// </summary>
        private void InitializeTaskTimer()
        {
            TaskTimer = new System.Timers.Timer();
            TaskTimer.AutoReset = false;
            TaskTimer.Interval = 5;
            TaskTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnTaskTimer_Tick);
            TaskTimer.Enabled = true;
        }

        /// <summary>
        /// Builds a new flat list on each call, in container, structure, element order. The cost
        /// grows with the whole tree. Changing the returned list does not change the device.
        /// </summary>
        public List<DataElement> AllDataElements
        {
            get
            {
                List<DataElement> Result = new List<DataElement>();

                foreach (DataStructureContainer Container in DataStructureContainers)
                {
                    foreach (DataStructure Structure in Container.DataStructures)
                    {
                        foreach (DataElement Element in Structure.DataElements)
                        {
                            Result.Add(Element);
                        }
                    }
                }

                return Result;
            }
        }

        /// <summary>
        /// Collects the links of custom page containers owned by this device, then each special
        /// link only if it is defined, then every version validation input whether resolved or not.
        /// </summary>
        public List<DataElementLink> AllDataLinks
        {
            get
            {
                List<DataElementLink> Result = new List<DataElementLink>();

                foreach (CustomPageContainer Container in ProjectManager.CustomPageContainers.FindAll(CPC => CPC.ParentDevice == this))
                {
                    Result.AddRange(Container.AllDataLinks);
                }

                if (CommitDefined)
                {
                    Result.Add(CommitDataLink);
                }

                if (RevertDefined)
                {
                    Result.Add(RevertDataLink);
                }

                if (HeartbeatDefined)
                {
                    Result.Add(HeartbeatDataLink);
                }

                if (FocusedPageFeedbackDefined)
                {
                    Result.Add(FocusedPageFeedbackDataLink);
                }

                foreach (DataElementLink Input in VersionValidationInputs)
                {
                    Result.Add(Input);
                }

                return Result;
            }
        }

        /// <summary>
        /// Only custom page containers whose ParentDevice is this device contribute. Pages shared
        /// between devices are not included here.
        /// </summary>
        public List<PageLink> AllNavigationLinks
        {
            get
            {
                List<PageLink> Result = new List<PageLink>();

                foreach (CustomPageContainer Container in ProjectManager.CustomPageContainers.FindAll(CPC => CPC.ParentDevice == this))
                {
                    Result.AddRange(Container.AllNavigationLinks);
                }

                return Result;
            }
        }

        /// <summary>
        /// Both a resolved element and a commit value other than -1.0 are required. A commit value
        /// of exactly -1 therefore cannot be used; ConfigureCommitRevert also rejects it.
        /// </summary>
        public bool CommitDefined
        {
            get
            {
                return (CommitDataLink?.DataElement != null && CommitValue != -1.0f);
            }
        }

        /// <summary>
        /// The setter raises UpdateCommitButtonsTriggered only on a real change. Repeated writes of
        /// the same value, as the download loop does for every commit-required element, do not
        /// raise it again.
        /// </summary>
        public bool UncommittedDownloads
        {
            get
            {
                return bUncommittedDownloads;
            }
            set
            {
                if(bUncommittedDownloads != value)
                {
                    bUncommittedDownloads = value;
                    UpdateCommitButtonsTriggered = true;
                }
            }
        }

        public bool RevertDefined
        {
            get
            {
                return (RevertDataLink?.DataElement != null && RevertValue != -1.0f);
            }
        }

        /// <summary>
        /// The getter is true if either the user switch or HeartbeatAlwaysActive is on. The setter
        /// stores only the user switch and refreshes the heartbeat checkbox on every assignment,
        /// even when the value is unchanged.
        /// </summary>
        public bool HeartbeatActive
        {
            get
            {
                return _heartbeatActive || HeartbeatAlwaysActive;
            }
            set
            {
                _heartbeatActive = value;

                ProjectManager.WorkspaceManager.UpdateHeartbeatCheckbox(this);
            }
        }

        /// <summary>
        /// Needs a resolved element and a positive interval. The default interval of -1 keeps the
        /// heartbeat undefined even when a link exists.
        /// </summary>
        public bool HeartbeatDefined
        {
            get
            {
                return (HeartbeatDataLink?.DataElement != null && HeartbeatInterval > 0);
            }
        }

        public bool FocusedPageFeedbackDefined
        {
            get
            {
                return (FocusedPageFeedbackDataLink?.DataElement != null && FocusedPageFeedbackInterval > 0);
            }
        }

        /// <summary>
        /// The ID is the input's 1-based position: the third input gives "I3". An input that is not
        /// in the list gives "I?".
        /// </summary>
        public string GetVersionValidationInputID(DataElementLink Input)
        {
            return VersionValidationInputs.Contains(Input) ? String.Format("I{0}", VersionValidationInputs.IndexOf(Input) + 1) : "I?";
        }

        /// <summary>
        /// Connected to Connecting and Disconnected to Disconnecting are ignored, so calling
        /// TriggerConnect or TriggerDisconnect again in a settled state does not move the status
        /// backwards. The field is assigned under GlobalUIStateUpdateLock. The UI update calls run
        /// after that lock is released.
        /// </summary>
        public DeviceConnectionState ConnectionStatus
        {
            get
            {
                return DeviceConnectionStatus;
            }
            set
            {
                if (DeviceConnectionStatus == DeviceConnectionState.Connected && value == DeviceConnectionState.Connecting)
                {
                    return;
                }

                if (DeviceConnectionStatus == DeviceConnectionState.Disconnected && value == DeviceConnectionState.Disconnecting)
                {
                    return;
                }

                // Transitional states refresh only the overview forms. Settled states (Connected,
                // Disconnected, Disconnected_Lost and any others) also refresh the data display
                // forms.
                if (value == DeviceConnectionState.Connecting || value == DeviceConnectionState.Disconnecting)
                {
                    lock (ProjectManager.WorkspaceManager.GlobalUIStateUpdateLock)
                    {
                        DeviceConnectionStatus = value;
                    }

                    ProjectManager.WorkspaceManager.UpdateDeviceOverviewFormsForConnectionStateChange(this);
                }
                else 
                {
                    lock (ProjectManager.WorkspaceManager.GlobalUIStateUpdateLock)
                    {
                        DeviceConnectionStatus = value;
                    }

                    ProjectManager.WorkspaceManager.UpdateDeviceOverviewFormsForConnectionStateChange(this);
                    ProjectManager.WorkspaceManager.UpdateDeviceDisplayFormsForConnectionStateChange(this);
                }

            }
        }

        /// <summary>
        /// A plain flag with no notification. The batch methods set it to true around their network
        /// work.
        /// </summary>
        public bool NetworkActive
        {
            get
            {
                return bNetworkActive;
            }
            set
            {
                if (bNetworkActive != value)
                {
                    bNetworkActive = value;
                }
            }
        }

        /// <summary>
        /// A percentage from 0 to 100. The display is updated only when the value actually changes.
        /// </summary>
        public int NetworkProgress
        {
            get
            {
                return iNetworkProgress;
            }
            set
            {
                if (iNetworkProgress != value)
                {
                    iNetworkProgress = value;
                    ProjectManager.WorkspaceManager.UpdateNetworkProgressDisplay(this, iNetworkProgress);
                }
            }
        }

        /// <summary>
        /// Stops at the first element with a pending new value. It returns false for an empty tree.
        /// </summary>
        public bool PendingNewValues
        {
            get
            {
                foreach (DataStructureContainer Container in DataStructureContainers)
                {
                    foreach (DataStructure Structure in Container.DataStructures)
                    {
                        foreach (DataElement Element in Structure.DataElements)
                        {
                            if (Element.PendingNewValue)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Reads the plain attributes, rebuilds the data tree from the child elements, and then the
        /// special links and their parameters. V1_0 files store each link as a container, structure
        /// and index triplet. Later versions store a single link ID. The refresh rates and version
        /// validation settings are not read for V1_0.
        /// </summary>
        public void LoadAttributesFromXML(XElement DeviceXML, KSPVersion Version)
        {
            Type = XMLAgent.GetAttribute(DeviceXML, "DeviceType");
            Description = XMLAgent.GetAttribute(DeviceXML, "DeviceDescription");
            Protocol = ProtocolSelector.GetProtocolByName(XMLAgent.GetAttribute(DeviceXML, "Protocol"));
            IPAddress = XMLAgent.GetAttribute(DeviceXML, "IPAddress");
            Port = XMLAgent.GetAttribute(DeviceXML, "Port");

            InitializeDataFromDeviceXML(DeviceXML);

            switch (Version)
            {
                case KSPVersion.V1_0:
                    {
                        string HeartbeatContainer = XMLAgent.GetAttribute(DeviceXML, "HeartbeatDataLinkContainer");
                        string HeartbeatStructure = XMLAgent.GetAttribute(DeviceXML, "HeartbeatDataLinkStructure");
                        int HeartbeatIndex = Utilities.IntFromString(XMLAgent.GetAttribute(DeviceXML, "HeartbeatDataLinkIndex"));
                        // The link is replaced only when all three parts are present and the index
                        // is not -1. Otherwise the link created by the constructor (or an earlier
                        // load) stays in place.
                        if (!string.IsNullOrEmpty(HeartbeatContainer) && !string.IsNullOrEmpty(HeartbeatStructure) && HeartbeatIndex != -1)
                        {
                            HeartbeatDataLink = new DataElementLink(ProjectManager.DeviceManager, Name, HeartbeatContainer, HeartbeatStructure, HeartbeatIndex);
                        }
                    }
                    break;
                default:
                    {
                        string HeartbeatDataLinkID = XMLAgent.GetAttribute(DeviceXML, "HeartbeatDataLink");
                        if (!string.IsNullOrEmpty(HeartbeatDataLinkID))
                        {
                            HeartbeatDataLink = new DataElementLink(ProjectManager.DeviceManager, HeartbeatDataLinkID);
                        }
                    }
                    break;
            }

            // The interval is read whether or not a link was found. HeartbeatDefined needs both
            // the link and the interval, so one without the other leaves the heartbeat off.
            HeartbeatInterval = Utilities.IntFromString(XMLAgent.GetAttribute(DeviceXML, "HeartbeatInterval"));
            // Only the value 1 turns always-active on. A missing attribute or any other value
            // turns it off.
            HeartbeatAlwaysActive = Utilities.IntFromString(XMLAgent.GetAttribute(DeviceXML, "HeartbeatAlwaysActive")) == 1;

            switch (Version)
            {
                case KSPVersion.V1_0:
                    {
                        string FocusedPageFeedbackDataLinkContainer = XMLAgent.GetAttribute(DeviceXML, "FocusedPageFeedbackDataLinkContainer");
                        string FocusedPageFeedbackDataLinkStructure = XMLAgent.GetAttribute(DeviceXML, "FocusedPageFeedbackDataLinkStructure");
                        int FocusedPageFeedbackDataLinkIndex = Utilities.IntFromString(XMLAgent.GetAttribute(DeviceXML, "FocusedPageFeedbackDataLinkIndex"));
                        if (!string.IsNullOrEmpty(FocusedPageFeedbackDataLinkContainer) && !string.IsNullOrEmpty(FocusedPageFeedbackDataLinkStructure) && FocusedPageFeedbackDataLinkIndex != -1)
                        {
                            FocusedPageFeedbackDataLink = new DataElementLink(ProjectManager.DeviceManager, Name, FocusedPageFeedbackDataLinkContainer, FocusedPageFeedbackDataLinkStructure, FocusedPageFeedbackDataLinkIndex);
                        }
                    }
                    break;
                default:
                    {
                        string FocusedPageFeedbackDataLinkID = XMLAgent.GetAttribute(DeviceXML, "FocusedPageFeedbackDataLink");
                        if (!string.IsNullOrEmpty(FocusedPageFeedbackDataLinkID))
                        {
                            FocusedPageFeedbackDataLink = new DataElementLink(ProjectManager.DeviceManager, FocusedPageFeedbackDataLinkID);
                        }
                    }
                    break;
            }

            FocusedPageFeedbackInterval = Utilities.IntFromString(XMLAgent.GetAttribute(DeviceXML, "FocusedPageFeedbackInterval"));

            switch (Version)
            {
                case KSPVersion.V1_0:
                    {
                        string CommitContainer = XMLAgent.GetAttribute(DeviceXML, "CommitDataLinkContainer");
                        string CommitStructure = XMLAgent.GetAttribute(DeviceXML, "CommitDataLinkStructure");
                        int CommitIndex = Utilities.IntFromString(XMLAgent.GetAttribute(DeviceXML, "CommitDataLinkIndex"));
                        if (!string.IsNullOrEmpty(CommitContainer) && !string.IsNullOrEmpty(CommitStructure) && CommitIndex != -1)
                        {
                            CommitDataLink = new DataElementLink(ProjectManager.DeviceManager, Name, CommitContainer, CommitStructure, CommitIndex);
                        }
                    }
                    break;
                default:
                    {
                        string CommitDataLinkID = XMLAgent.GetAttribute(DeviceXML, "CommitDataLink");
                        if (!string.IsNullOrEmpty(CommitDataLinkID))
                        {
                            CommitDataLink = new DataElementLink(ProjectManager.DeviceManager, CommitDataLinkID);
                        }
                    }
                    break;
            }

            // The commit value is read whatever the link outcome. Combined with the link, it
            // decides CommitDefined.
            CommitValue = Utilities.FloatFromString(XMLAgent.GetAttribute(DeviceXML, "CommitValue"));

            switch (Version)
            {
                case KSPVersion.V1_0:
                    {
                        string RevertContainer = XMLAgent.GetAttribute(DeviceXML, "RevertDataLinkContainer");
                        string RevertStructure = XMLAgent.GetAttribute(DeviceXML, "RevertDataLinkStructure");
                        int RevertIndex = Utilities.IntFromString(XMLAgent.GetAttribute(DeviceXML, "RevertDataLinkIndex"));
                        if (!string.IsNullOrEmpty(RevertContainer) && !string.IsNullOrEmpty(RevertStructure) && RevertIndex != -1)
                        {
                            RevertDataLink = new DataElementLink(ProjectManager.DeviceManager, Name, RevertContainer, RevertStructure, RevertIndex);
                        }
                    }
                    break;
                default:
                    {
                        string RevertDataLinkID = XMLAgent.GetAttribute(DeviceXML, "RevertDataLink");
                        if (!string.IsNullOrEmpty(RevertDataLinkID))
                        {
                            RevertDataLink = new DataElementLink(ProjectManager.DeviceManager, RevertDataLinkID);
                        }
                    }
                    break;
            }

            RevertValue = Utilities.FloatFromString(XMLAgent.GetAttribute(DeviceXML, "RevertValue"));

            switch (Version)
            {
                // This return ends the method for V1_0 files. The refresh rates,
                // VersionValidationInputs and VersionValidationExpression keep their current
                // values.
                case KSPVersion.V1_0:
                    return;
                default:
                    {
                        string RefreshRatesString = XMLAgent.GetAttribute(DeviceXML, "RefreshRates");
                        string DefaultRefreshRateString = XMLAgent.GetAttribute(DeviceXML, "DefaultRefreshRate");
                        // Example: RefreshRates "500, 100,abc,20" with default "250". The entries
                        // that parse give [500, 100, 20] (the leading space is accepted), which is
                        // sorted to [20, 100, 500]. 250 is not in the list, so the default becomes
                        // 500, the largest. If no entry parses, the existing list, default and
                        // active rate are kept.
                        if (!string.IsNullOrEmpty(RefreshRatesString) && !string.IsNullOrEmpty(DefaultRefreshRateString))
                        {
                            List<int> RefreshRatesFromXML = new List<int>();
                            List<string> RefreshRateStrings = RefreshRatesString.Split(',').ToList();
                            foreach (string RateString in RefreshRateStrings)
                            {
                                int RateResult;
                                if(int.TryParse(RateString, out RateResult))
                                {
                                    RefreshRatesFromXML.Add(RateResult);
                                }
                            }
                            RefreshRatesFromXML.Sort();
                            if(RefreshRatesFromXML.Count > 0)
                            {
                                RefreshRates = RefreshRatesFromXML;
                                int DefaultRateResult = 0;
                                if(int.TryParse(DefaultRefreshRateString, out DefaultRateResult))
                                {
                                    DefaultRefreshRate = RefreshRates.Contains(DefaultRateResult) ? DefaultRateResult : RefreshRates.Last();
                                }
                                else
                                {
                                    DefaultRefreshRate = RefreshRates.Last();
                                }

                                ActiveRefreshRate = DefaultRefreshRate;
                            }
                        }
                    }
                    break;
            }

            // Reads VersionValidationInput0, VersionValidationInput1, … until the first missing or
            // empty attribute. A gap in the numbering ends the list, and later inputs are ignored.
            int iVInput = 0;
            VersionValidationInputs.Clear();
            string VInputLink;
            do
            {
                VInputLink = XMLAgent.GetAttribute(DeviceXML, String.Format("VersionValidationInput{0}", iVInput));
                if (!string.IsNullOrEmpty(VInputLink))
                {
                    DataElementLink Input = new DataElementLink(ProjectManager.DeviceManager, VInputLink);
                    VersionValidationInputs.Add(Input);
                }
                iVInput++;
            }
            while (!string.IsNullOrEmpty(VInputLink));
            // A missing or empty expression falls back to "true", so validation passes.
            VersionValidationExpression = XMLAgent.GetAttribute(DeviceXML, "VersionValidationExpression");
            if(string.IsNullOrEmpty(VersionValidationExpression))
            {
                VersionValidationExpression = "true";
            }
        }

        /// <summary>
        /// Writes only the current single-ID attribute format, never the V1_0 triplets. Special
        /// links that are not defined are left out, so reloading the output keeps the constructor's
        /// empty links. This method does not write the data structure containers.
        /// </summary>
        public XElement GenerateXML()
        {
            XElement DeviceXML = new XElement(Utilities.StringFromWorkspaceNodeType(WorkspaceNodeType.Device));

            XMLAgent.SetAttribute(DeviceXML, "Name", Name);
            XMLAgent.SetAttribute(DeviceXML, "DeviceType", Type);
            XMLAgent.SetAttribute(DeviceXML, "DeviceDescription", Description);
            XMLAgent.SetAttribute(DeviceXML, "Protocol", ProtocolSelector.GetProtocolName(Protocol));
            XMLAgent.SetAttribute(DeviceXML, "IPAddress", IPAddress);
            XMLAgent.SetAttribute(DeviceXML, "Port", Port);

            // The rates are joined with commas, for example [20, 50, 100] gives "20,50,100". An
            // empty list leaves the attribute out, which makes the loader keep its own defaults.
            string RefreshRatesString = "";
            foreach (int Rate in RefreshRates)
            {
                RefreshRatesString += Rate;
                if (Rate != RefreshRates.Last())
                {
                    RefreshRatesString += ",";
                }
            }
            if (!string.IsNullOrEmpty(RefreshRatesString))
            {
                XMLAgent.SetAttribute(DeviceXML, "RefreshRates", RefreshRatesString);
            }
            XMLAgent.SetAttribute(DeviceXML, "DefaultRefreshRate", DefaultRefreshRate.ToString());

            if (HeartbeatDefined)
            {
                XMLAgent.SetAttribute(DeviceXML, "HeartbeatDataLink", HeartbeatDataLink.XMLID);
                XMLAgent.SetAttribute(DeviceXML, "HeartbeatInterval", HeartbeatInterval.ToString());
                XMLAgent.SetAttribute(DeviceXML, "HeartbeatAlwaysActive", HeartbeatAlwaysActive ? "1" : "0");
            }

            if (FocusedPageFeedbackDefined)
            {
                XMLAgent.SetAttribute(DeviceXML, "FocusedPageFeedbackDataLink", FocusedPageFeedbackDataLink.XMLID);
                XMLAgent.SetAttribute(DeviceXML, "FocusedPageFeedbackInterval", FocusedPageFeedbackInterval.ToString());
            }

            // The attribute suffix is the zero-based list index, which matches what
            // LoadAttributesFromXML reads back.
            foreach (DataElementLink Input in VersionValidationInputs)
            {
                XMLAgent.SetAttribute(DeviceXML, String.Format("VersionValidationInput{0}", VersionValidationInputs.IndexOf(Input)), Input.XMLID);
            }

            XMLAgent.SetAttribute(DeviceXML, "VersionValidationExpression", VersionValidationExpression);

            if (CommitDefined)
            {
                XMLAgent.SetAttribute(DeviceXML, "CommitDataLink", CommitDataLink.XMLID);
                XMLAgent.SetAttribute(DeviceXML, "CommitValue", CommitValue.ToString());
            }

            if (RevertDefined)
            {
                XMLAgent.SetAttribute(DeviceXML, "RevertDataLink", RevertDataLink.XMLID);
                XMLAgent.SetAttribute(DeviceXML, "RevertValue", RevertValue.ToString());
            }

            return DeviceXML;
        }

        /// <summary>
        /// Throws away the current tree and rebuilds it. A null element gives an empty tree. Only
        /// children whose node type is DataStructureContainer are used. Every child of a container
        /// is treated as a structure, and every child of a structure fills the structure's existing
        /// element at the same position.
        /// </summary>
        public void InitializeDataFromDeviceXML(XElement DeviceXML)
        {
            DataStructureContainers.Clear();
            if (DeviceXML != null)
            {
                foreach (XElement Child in DeviceXML.Elements())
                {
                    if (Utilities.WorkspaceNodeTypeFromString(Child.Name.ToString()) == WorkspaceNodeType.DataStructureContainer)
                    {
                        string ContainerName = XMLAgent.GetAttribute(Child, "Name");
                        DataStructureContainer Container = new DataStructureContainer(this, ContainerName);
                        Container.LoadAttributesFromXML(Child);
                        DataStructureContainers.Add(Container);
                        foreach (XElement GChild in Child.Elements())
                        {
                            string StructureName = XMLAgent.GetAttribute(GChild, "Name");
                            DataStructure Structure = new DataStructure(Container, StructureName);
                            Structure.LoadAttributesFromXML(GChild);
                            Container.DataStructures.Add(Structure);
                            // Example: a structure of Size 4 with 6 XML children logs this
                            // warning. The first 4 children are loaded, and the 5th logs the
                            // "exceeded" warning and stops the loop. With only 2 children,
                            // elements 2 and 3 are not loaded from XML.
                            if (GChild.Elements().Count() != Structure.Size)
                            {
                                ProjectManager.WorkspaceManager.AddDebugEntry("Warning", "KnightDevice.InitializeDataFromDeviceXML", "Defined structure size differs from number of XML elements.");
                            }

                            int iElement = 0;
                            foreach (XElement GGChild in GChild.Elements())
                            {
                                if (iElement < Structure.Size)
                                {
                                    DataElement Element = Structure.DataElements[iElement];
                                    Element.LoadAttributesFromXML(GGChild);
                                }
                                else
                                {
                                    ProjectManager.WorkspaceManager.AddDebugEntry("Warning", "KnightDevice.InitializeDataFromDeviceXML", "Number of XML data elements exceeded structure size.");
                                    break;
                                }
                                iElement++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The modal dialog's values are applied only on OK. ActiveRefreshRate is not set here; the
        /// workspace is asked to update its selection instead.
        /// </summary>
        public void ConfigureRefreshRates()
        {
            frmRefreshRateConfig RefreshRateConfigForm = new frmRefreshRateConfig(this);
            DialogResult Result = RefreshRateConfigForm.ShowDialog();
            if (Result == DialogResult.OK)
            {
                RefreshRates = RefreshRateConfigForm.RefreshRates;
                DefaultRefreshRate = RefreshRateConfigForm.DefaultRefreshRate;
                ProjectManager.WorkspaceManager.UpdateRefreshRateSelection(this);
            }
        }

        /// <summary>
        /// When enabled, the link and the interval are applied separately, so with one invalid
        /// input the valid one is still stored. HeartbeatAlwaysActive is taken only when both are
        /// valid. Disabling clears every heartbeat setting and turns the user switch off.
        /// </summary>
        public void ConfigureHeartbeat()
        {
            frmHeartbeatConfig HeartbeatConfigForm = new frmHeartbeatConfig(this);
            DialogResult Result = HeartbeatConfigForm.ShowDialog();
            if (Result == DialogResult.OK)
            {
                if (HeartbeatConfigForm.HeartbeatEnabled)
                {
                    string ErrorMessage = "";
                    if (HeartbeatConfigForm.SelectedDataLink != null)
                    {
                        HeartbeatDataLink = HeartbeatConfigForm.SelectedDataLink;
                    }
                    else
                    {
                        ErrorMessage += "Heartbeat parameter not selected. ";
                    }
                    if (HeartbeatConfigForm.SelectedHeartbeatInterval > 0)
                    {
                        HeartbeatInterval = HeartbeatConfigForm.SelectedHeartbeatInterval;
                    }
                    else
                    {
                        ErrorMessage += "Invalid interval. ";
                    }
                    if (ErrorMessage == "")
                    {
                        HeartbeatAlwaysActive = HeartbeatConfigForm.HeartbeatAlwaysActive;
                    }
                    else
                    {
                        FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm, ErrorMessage + "Please try again.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    HeartbeatDataLink = null;
                    HeartbeatInterval = -1;
                    HeartbeatAlwaysActive = false;
                    // Assigning HeartbeatActive already refreshes the checkbox. The update after
                    // the branch runs for the enabled case as well.
                    HeartbeatActive = false;
                }

                ProjectManager.WorkspaceManager.UpdateHeartbeatCheckbox(this);
            }
        }

        /// <summary>
        /// This works like ConfigureHeartbeat but has no always-active option. Disabling sets the
        /// interval to -1, which makes FocusedPageFeedbackDefined false.
        /// </summary>
        public void ConfigureFocusedPageFeedback()
        {
            frmFocusedPageFeedbackConfig FocusedPageFeedbackConfigForm = new frmFocusedPageFeedbackConfig(this);
            DialogResult Result = FocusedPageFeedbackConfigForm.ShowDialog();
            if (Result == DialogResult.OK)
            {
                if (FocusedPageFeedbackConfigForm.FocusedPageFeedbackEnabled)
                {
                    string ErrorMessage = "";
                    if (FocusedPageFeedbackConfigForm.SelectedDataLink != null)
                    {
                        FocusedPageFeedbackDataLink = FocusedPageFeedbackConfigForm.SelectedDataLink;
                    }
                    else
                    {
                        ErrorMessage += "Focused Page Feedback parameter not selected. ";
                    }
                    if (FocusedPageFeedbackConfigForm.SelectedFocusedPageFeedbackInterval > 0)
                    {
                        FocusedPageFeedbackInterval = FocusedPageFeedbackConfigForm.SelectedFocusedPageFeedbackInterval;
                    }
                    else
                    {
                        ErrorMessage += "Invalid interval. ";
                    }
                    if (ErrorMessage != "")
                    {
                        FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm, ErrorMessage + "Please try again.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    FocusedPageFeedbackDataLink = null;
                    FocusedPageFeedbackInterval = -1;
                }
            }
        }

        /// <summary>
        /// New links are built from each input's XMLID. The device does not keep the dialog's own
        /// link objects, and the old list is replaced only on OK.
        /// </summary>
        public void ConfigureVersionValidation()
        {
            frmVersionValidationConfig VersionValidationConfigForm = new frmVersionValidationConfig(ProjectManager.WorkspaceManager, this);
            DialogResult Result = VersionValidationConfigForm.ShowDialog();
            if (Result == DialogResult.OK)
            {
                VersionValidationInputs.Clear();
                foreach (DataElementLink Input in VersionValidationConfigForm.Inputs)
                {
                    VersionValidationInputs.Add(new DataElementLink(ProjectManager.DeviceManager, Input.XMLID));
                }
                VersionValidationExpression = VersionValidationConfigForm.Expression;
            }
        }

        /// <summary>
        /// Commit and revert are configured separately, each with its own validation and error
        /// message. After OK, every open data display and custom page form is refreshed. Invoke
        /// runs each refresh on that form's UI thread and waits for it, all while FormOpenCloseLock
        /// is held.
        /// </summary>
        public void ConfigureCommitRevert()
        {
            frmCommitRevertConfig CommitRevertConfigForm = new frmCommitRevertConfig(this);
            DialogResult Result = CommitRevertConfigForm.ShowDialog();
            if (Result == DialogResult.OK)
            {
                if (CommitRevertConfigForm.CommitEnabled)
                {
                    string ErrorMessage = "";
                    if (CommitRevertConfigForm.SelectedCommitDataLink != null)
                    {
                        CommitDataLink = CommitRevertConfigForm.SelectedCommitDataLink;
                    }
                    else
                    {
                        ErrorMessage += "Commit parameter not selected. ";
                    }
                    if (CommitRevertConfigForm.SelectedCommitValue != -1)
                    {
                        CommitValue = CommitRevertConfigForm.SelectedCommitValue;
                    }
                    else
                    {
                        ErrorMessage += "Invalid commit value. ";
                    }
                    if (ErrorMessage != "")
                    {
                        FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm, ErrorMessage + "Please try again.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    CommitDataLink = null;
                    CommitValue = -1.0f;
                }

                if (CommitRevertConfigForm.RevertEnabled)
                {
                    string ErrorMessage = "";
                    if (CommitRevertConfigForm.SelectedRevertDataLink != null)
                    {
                        RevertDataLink = CommitRevertConfigForm.SelectedRevertDataLink;
                    }
                    else
                    {
                        ErrorMessage += "Revert parameter not selected. ";
                    }
                    if (CommitRevertConfigForm.SelectedRevertValue != -1)
                    {
                        RevertValue = CommitRevertConfigForm.SelectedRevertValue;
                    }
                    else
                    {
                        ErrorMessage += "Invalid revert value. ";
                    }
                    if (ErrorMessage != "")
                    {
                        FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm, ErrorMessage + "Please try again.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    RevertDataLink = null;
                    RevertValue = -1.0f;
                }

                lock (ProjectManager.WorkspaceManager.FormOpenCloseLock)
                {
                    foreach (FormStatus DataDisplayStatus in ProjectManager.WorkspaceManager.OpenDataDisplayForms)
                    {
                        frmDataDisplay DataDisplayForm = (frmDataDisplay)DataDisplayStatus.FormRef;
                        DataDisplayForm.Invoke((MethodInvoker)delegate ()
                        {
                            DataDisplayForm.UpdateInterface();
                        });
                    }

                    foreach (FormStatus CustomPageDisplayStatus in ProjectManager.WorkspaceManager.OpenCustomPageForms)
                    {
                        frmCustomPageDisplay CustomPageDisplayForm = (frmCustomPageDisplay)CustomPageDisplayStatus.FormRef;
                        CustomPageDisplayForm.Invoke((MethodInvoker)delegate ()
                        {
                            CustomPageDisplayForm.UpdateDisplay(false);
                        });
                    }
                }
            }
        }

        /// <summary>
        /// The timer thread arrives here once per firing. After deactivation the timer is disposed
        /// and never restarted, which ends the task loop for good. Otherwise it is started again
        /// for one more 5 ms shot.
        /// </summary>
        private void OnTaskTimer_Tick(Object source, ElapsedEventArgs e)
        {
            if (TasksFinished)
            {
                RunTasks();
            }

            if (Deactivated)
            {
                TaskTimer.Dispose();
            }
            else
            {
                TaskTimer.Start();
            }
        }

        public bool ConnectionTriggered
        {
            get
            {
                return ConnectTriggered;
            }
        }

        /// <summary>
        /// The status changes to Connecting at once so the UI can show it. The actual connection
        /// attempt happens in the next RunTasks pass.
        /// </summary>
        public void TriggerConnect()
        {
            ConnectionStatus = DeviceConnectionState.Connecting;
            ConnectTriggered = true;
        }

        public bool DisconnectionTriggered
        {
            get
            {
                return DisconnectTriggered;
            }
        }

        /// <summary>
        /// ClientGet and ClientSet call this with true after their retries are used up. The failure
        /// flag makes RunTasks drop the queued work and disconnect without waiting.
        /// </summary>
        public void TriggerDisconnect(bool DueToConnectionFailure)
        {
            ConnectionFailure = DueToConnectionFailure;
            ConnectionStatus = DeviceConnectionState.Disconnecting;
            DisconnectTriggered = true;
        }

        /// <summary>
        /// This only requests deactivation. RunTasks completes it once the queues and pending save
        /// or bulk-download requests are gone, or at once after a connection failure.
        /// </summary>
        public void TriggerDeactivation()
        {
            DeactivationTriggered = true;
        }

        /// <summary>
        /// True unless the device is Connected with no disconnect or deactivation pending. For
        /// example, after TriggerDisconnect the status is Disconnecting, so refresh sweeps stop
        /// while queued writes can still drain.
        /// </summary>
        private bool HaltRefresh
        {
            get
            {
                return !(ConnectionStatus == DeviceConnectionState.Connected && !DisconnectTriggered && !DeactivationTriggered);
            }
        }

        public void AddContainerToRemovalQueue(DataStructureContainer Container)
        {
            ContainerRemovalQueue.Add(Container);
        }

        public void AddStructureToRemovalQueue(DataStructure Structure)
        {
            StructureRemovalQueue.Add(Structure);
        }

        /// <summary>
        /// Each element is queued at most once. The write uses the element's NewValue as it stands
        /// when the queue is processed, so changing NewValue again before then is picked up by the
        /// single entry.
        /// </summary>
        public void AddElementToDownloadQueue(DataElement DataElement)
        {
            lock (DownloadLock)
            {
                if (!DownloadQueue.Contains(DataElement))
                {
                    DownloadQueue.Add(DataElement);
                }
            }
        }

        public bool DownloadQueueEmpty
        {
            get
            {
                return (DownloadQueue.Count == 0);
            }
        }

        /// <summary>
        /// Writes the given elements at once on the caller's thread, bypassing the queue. Elements
        /// in commit-required structures are read back to verify and mark the device as having
        /// uncommitted writes. Holding both locks keeps this from interleaving with a queue pass.
        /// </summary>
        public void DownloadElements(List<DataElement> ElementsToDownload)
        {
            lock (DeviceDataStateUpdateLock)
            {
                lock (DownloadLock)
                {
                    NetworkActive = true;
                    foreach (DataElement DataElement in ElementsToDownload)
                    {
                        if (DataElement.ParentStructure.CommitRequired)
                        {
                            SetElement(DataElement, true);
                            UncommittedDownloads = true;
                        }
                        else
                        {
                            SetElement(DataElement, false);
                        }

                    }
                    NetworkActive = false;
                }
            }
        }

        public void DownloadElement(DataElement ElementToDownload)
        {
            DownloadElements(new List<DataElement> { ElementToDownload });
        }

        public void AddElementToUploadQueue(DataElement ElementToUpload)
        {
            lock (UploadLock)
            {
                if (!UploadQueue.Contains(ElementToUpload))
                {
                    UploadQueue.Add(ElementToUpload);
                }
            }
        }

        public void AddElementsToUploadQueue(List<DataElement> ElementsToUpload)
        {
            lock (UploadLock)
            {
                foreach (DataElement ElementToUpload in ElementsToUpload)
                {
                    if (!UploadQueue.Contains(ElementToUpload))
                    {
                        UploadQueue.Add(ElementToUpload);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the given elements at once on the caller's thread. GetElement's result is not
        /// returned. A failed read shows only through the debug log and, after the retries, a
        /// triggered disconnect.
        /// </summary>
        public void UploadElements(List<DataElement> ElementsToUpload)
        {
            lock (DeviceDataStateUpdateLock)
            {
                lock (UploadLock)
                {
                    NetworkActive = true;
                    foreach (DataElement DataElement in ElementsToUpload)
                    {
                        GetElement(DataElement);
                    }
                    NetworkActive = false;
                }
            }
        }

        public void UploadElement(DataElement ElementToUpload)
        {
            UploadElements(new List<DataElement> { ElementToUpload });
        }

        /// <summary>
        /// If commit is not configured the flag is cleared, so the request is dropped rather than
        /// kept for later.
        /// </summary>
        public void TriggerCommit()
        {
            CommitTriggered = CommitDefined;
        }

        public void TriggerRevert()
        {
            RevertTriggered = RevertDefined;
        }

        /// <summary>
        /// One pass of the device loop, in this order: removals, connect and version validation,
        /// heartbeat and page feedback, bulk download, the write queue, commit, revert, refresh
        /// sweep, the read queue, rate counting, disconnect, deactivation. An exception is logged
        /// and ends the pass early. The finally block still reports the pass and sets TasksFinished
        /// back, so the loop continues.
        /// </summary>
        public void RunTasks()
        {
            TasksFinished = false;

            if (!TaskWatch.IsRunning)
            {
                TaskWatch.Start();
            }

            bool AnyTasksRan = false;
            bool AnyMoreValuesDownloaded = false;
            bool AnyMoreValuesUploaded = false;
            bool AnyValuesSaved = false;
            bool OfflineValuesDownloadedInBulk = false;
            bool NetworkOperationCountRefreshed = false;

            try
            {

                // The queues are walked over ToList copies because entries are removed from them
                // inside the loop, and removing from the list being enumerated would throw.
                foreach (DataStructureContainer RemovalContainer in ContainerRemovalQueue.ToList())
                {
                    RemovalContainer.ParentDevice.DataStructureContainers.Remove(RemovalContainer);
                    ContainerRemovalQueue.Remove(RemovalContainer);
                }

                foreach (DataStructure RemovalStructure in StructureRemovalQueue.ToList())
                {
                    RemovalStructure.ParentContainer.DataStructures.Remove(RemovalStructure);
                    StructureRemovalQueue.Remove(RemovalStructure);
                }

                if (ConnectTriggered)
                {
                    Connect();
                    ConnectTriggered = false;
                    // Version validation runs only when the connection just succeeded. A failed
                    // connect skips it.
                    if (ConnectionStatus == DeviceConnectionState.Connected)
                    {
                        string EvaluationFailureMessage = "";
                        // Example: the expression "I1 >= 3 AND I2 = 0", with I1 reading "4" and I2
                        // reading "0", becomes "4 >= 3 AND 0 = 0". Inputs that the expression does
                        // not mention are never read. A broken link or a failed read sets the
                        // expression to "false" and stops the substitution.
                        string InstantiatedExpression = VersionValidationExpression;
                        foreach (DataElementLink DataLink in VersionValidationInputs)
                        {
                            if (InstantiatedExpression.Contains(GetVersionValidationInputID(DataLink)))
                            {
                                if (DataLink.DataElement == null)
                                {
                                    EvaluationFailureMessage += "Broken data link for " + GetVersionValidationInputID(DataLink);
                                    InstantiatedExpression = "false";
                                    break;
                                }
                                try
                                {
                                    UploadElement(DataLink.DataElement);
                                }
                                catch
                                {
                                    EvaluationFailureMessage += "Failed to read version validation input " + GetVersionValidationInputID(DataLink);
                                    InstantiatedExpression = "false";
                                    break;
                                }
                                InstantiatedExpression = InstantiatedExpression.Replace(GetVersionValidationInputID(DataLink), DataLink.DataElement.OnlineValue);
                            }
                        }

                        bool EvaluationResult = false;
                        try
                        {
                            // DataTable.Compute evaluates DataColumn expression syntax. If the
                            // result is not a bool (for example a numeric expression), the cast
                            // throws. The catch adds a message and leaves the result false.
                            EvaluationResult = (bool)new System.Data.DataTable().Compute(InstantiatedExpression, null);
                        }
                        catch
                        {
                            EvaluationFailureMessage += "Failed to evaluate expression: " + InstantiatedExpression;
                        }
                        if (!string.IsNullOrEmpty(EvaluationFailureMessage))
                        {
                            // BeginInvoke only queues the message box on the main form's UI
                            // thread, so this pass does not wait for the user to close it.
                            ProjectManager.WorkspaceManager.MainForm.BeginInvoke((MethodInvoker)delegate ()
                            {
                                FlexibleMessageBox.Show(ProjectManager.WorkspaceManager.MainForm, EvaluationFailureMessage, "Version Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            });
                        }

                        // A failed or unevaluable validation is handed to the device's overview
                        // form, if one is open. Nothing here disconnects the device directly.
                        if (EvaluationResult == false)
                        {
                            WorkspaceNode DeviceNode = ProjectManager.WorkspaceManager.WorkspaceNodesCollection.Find(WN => WN.ParentDevice == this && WN.Type == WorkspaceNodeType.Device);
                            if (DeviceNode?.FormRef != null)
                            {
                                frmOverview OverviewForm = (frmOverview)DeviceNode.FormRef;
                                OverviewForm.BeginInvoke((MethodInvoker)delegate ()
                                {
                                    OverviewForm.HandleVersionValidationFailure();
                                });
                            }
                        }
                    }
                }

                if (ConnectionStatus == DeviceConnectionState.Connected)
                {
                    // Example: with an interval of 1000 and the last beat at 3000 ms, the next
                    // beat fires on the first pass after 4000 ms. The new value is the toggle of
                    // the current OnlineValue. If the element has never been read, a read is also
                    // queued.
                    if (HeartbeatActive && TaskWatch.ElapsedMilliseconds - LastHeartbeatOperationTime > HeartbeatInterval)
                    {
                        LastHeartbeatOperationTime = TaskWatch.ElapsedMilliseconds;
                        if (HeartbeatDataLink.DataElement != null)
                        {
                            if (!HeartbeatDataLink.DataElement.ClientDataInitialized)
                            {
                                AddElementToUploadQueue(HeartbeatDataLink.DataElement);
                            }
                            HeartbeatDataLink.DataElement.NewValue = Utilities.ToggleBinaryValue(HeartbeatDataLink.DataElement.OnlineValue);
                            AddElementToDownloadQueue(HeartbeatDataLink.DataElement);
                        }
                    }

                    // The page ID is written only when the device holds a different value, so an
                    // unchanged focus causes no write after the first one.
                    if (FocusedPageFeedbackDefined && TaskWatch.ElapsedMilliseconds - LastFocusedPageFeedbackOperationTime > FocusedPageFeedbackInterval)
                    {
                        LastFocusedPageFeedbackOperationTime = TaskWatch.ElapsedMilliseconds;
                        if (FocusedPageFeedbackDataLink.DataElement != null)
                        {
                            if (!FocusedPageFeedbackDataLink.DataElement.ClientDataInitialized)
                            {
                                AddElementToUploadQueue(FocusedPageFeedbackDataLink.DataElement);
                            }
                            if (FocusedPageFeedbackDataLink.DataElement.OnlineValue != ProjectManager.WorkspaceManager.FocusedPageID)
                            {
                                FocusedPageFeedbackDataLink.DataElement.NewValue = ProjectManager.WorkspaceManager.FocusedPageID;
                                AddElementToDownloadQueue(FocusedPageFeedbackDataLink.DataElement);
                            }
                        }
                    }
                }

                // A bulk download of offline values takes at least two passes. While any element
                // is still unread, the unread ones are queued for reading and the request stays.
                // Once every element is initialized, each RW element whose online and offline
                // values differ gets its offline value queued for writing. A commit is requested
                // and the request is removed.
                bool BulkDownloadRequested = ProjectManager.DevicesToDownloadAllOfflineValues.Contains(this);
                if (BulkDownloadRequested)
                {
                    List<DataElement> UninitializedElements = AllDataElements.FindAll(DE => !DE.ClientDataInitialized);
                    if (UninitializedElements.Count > 0)
                    {
                        foreach (DataElement UninitializedElement in UninitializedElements)
                        {
                            AddElementToUploadQueue(UninitializedElement);
                        }
                    }
                    else
                    {
                        List<DataElement> DownloadElements = AllDataElements.FindAll(DE => DE.Access == DataAccessLevel.RW && DE.OnlineValue != DE.OfflineValue);
                        foreach (DataElement DownloadElement in DownloadElements)
                        {
                            DownloadElement.CopyOfflineValueToNewValue();
                            // These elements are added straight to the queue here.
                            DownloadQueue.Add(DownloadElement);
                        }
                        if (CommitDefined)
                        {
                            TriggerCommit();
                        }
                        ProjectManager.DevicesToDownloadAllOfflineValues.Remove(this);
                    }
                }

                if (DownloadQueue.Count > 0)
                {
                    // The heartbeat element is left out of this check only, so a queue holding
                    // nothing but the periodic heartbeat write shows no "Downloading..." status
                    // and does not mark the pass as having run tasks.
                    List<DataElement> DownloadQueueWhichIsModified = DownloadQueue.ToList();
                    if (HeartbeatDataLink?.DataElement != null)
                    {
                        DownloadQueueWhichIsModified.Remove(HeartbeatDataLink.DataElement);
                    }
                    bool ShowStatus = DownloadQueueWhichIsModified.Count > 0;
                    if (ShowStatus) ProjectManager.WorkspaceManager.MainForm?.BeginInvoke((MethodInvoker)delegate ()
                    {
                        ProjectManager.WorkspaceManager.MainForm.SetStatusText("Downloading...");
                    });
                    lock (DeviceDataStateUpdateLock)
                    {
                        lock (DownloadLock)
                        {
                            // Progress example: with 4 elements queued, the first removal gives (4
                            // − 3) / 4 × 100 = 25, then 50, 75 and 100. It is shown only for a
                            // bulk download and reset to 0 afterwards.
                            int NumDataElementsToDownload = DownloadQueue.Count;
                            NetworkActive = true;
                            foreach (DataElement DataElement in DownloadQueue.ToList())
                            {
                                // A connection failure during the loop drops every write still
                                // queued.
                                if (ConnectionFailure)
                                {
                                    DownloadQueue.Clear();
                                    break;
                                }

                                if (DataElement.ParentStructure.CommitRequired)
                                {
                                    SetElement(DataElement, true);
                                    UncommittedDownloads = true;
                                }
                                else
                                {
                                    SetElement(DataElement, false);
                                }
                                DownloadQueue.Remove(DataElement);
                                if (BulkDownloadRequested)
                                {
                                    NetworkProgress = (int)(((double)(NumDataElementsToDownload - DownloadQueue.Count) / (double)NumDataElementsToDownload) * 100);
                                }
                            }
                            if (BulkDownloadRequested)
                            {
                                NetworkProgress = 0;
                            }
                            NetworkActive = false;
                        }
                    }
                    if (ShowStatus)
                    {
                        ProjectManager.WorkspaceManager.MainForm?.BeginInvoke((MethodInvoker)delegate ()
                        {
                            ProjectManager.WorkspaceManager.MainForm.SetStatusText("Download complete");
                        });
                        AnyTasksRan = true;
                        AnyMoreValuesDownloaded = true;
                        OfflineValuesDownloadedInBulk = true;
                    }
                }

                // The commit value is written synchronously and the uncommitted state cleared
                // before waiting for the device's acknowledgement.
                if (CommitTriggered)
                {
                    if (CommitDefined)
                    {
                        CommitDataLink.DataElement.NewValue = CommitValue.ToString();
                        DownloadElement(CommitDataLink.DataElement);
                        UncommittedDownloads = false;
                        CommitTriggered = false;

                        // The pass blocks here until the device reads back "0" for the commit
                        // parameter, polling every 50 ms. It is taken as acknowledgement that the
                        // device has finished the commit. No timeout applies, but a disconnect,
                        // asked for or after a failed read, ends the wait.
                        do
                        {
                            Thread.Sleep(50);
                            UploadElement(CommitDataLink.DataElement);
                        }
                        while (CommitDataLink.DataElement.OnlineValue != "0" && !DisconnectTriggered);
                        AnyTasksRan = true;
                    }
                }

                if (RevertTriggered)
                {
                    if (RevertDefined)
                    {
                        RevertDataLink.DataElement.NewValue = RevertValue.ToString();
                        DownloadElement(RevertDataLink.DataElement);
                        UncommittedDownloads = false;
                        RevertTriggered = false;

                        // This is the same handshake as commit: poll the revert parameter every 50
                        // ms until the device reports "0" or a disconnect is triggered.
                        do
                        {
                            Thread.Sleep(50);
                            UploadElement(RevertDataLink.DataElement);
                        }
                        while (RevertDataLink.DataElement.OnlineValue != "0" && !DisconnectTriggered);
                        AnyTasksRan = true;
                        // Unlike commit, a revert also reports that more values were downloaded,
                        // because the device's values may have changed back.
                        AnyMoreValuesDownloaded = true;
                    }
                }

                // Example: with ActiveRefreshRate 500, at most one sweep runs every 500 ms. The
                // sweep queues reads for everything shown on screen, plus the commit and revert
                // elements so their state stays current.
                if (ConnectionStatus == DeviceConnectionState.Connected && !HaltRefresh)
                {
                    if (TaskWatch.ElapsedMilliseconds - LastRefreshTime > ActiveRefreshRate)
                    {
                        LastRefreshTime = TaskWatch.ElapsedMilliseconds;
                        UpdateOpenDataLinkedElements();
                        if (CommitDefined)
                        {
                            AddElementToUploadQueue(CommitDataLink.DataElement);
                        }
                        if (RevertDefined)
                        {
                            AddElementToUploadQueue(RevertDataLink.DataElement);
                        }
                    }
                }

                // A save request reads every element and then copies every element's online value
                // into its offline value. The request is removed only when the upload queue was
                // non-empty in this pass.
                bool SavedValuesRefreshRequested = ProjectManager.DevicesToSaveAfterUpload.Contains(this);
                if(SavedValuesRefreshRequested)
                {
                    AddElementsToUploadQueue(AllDataElements);
                }

                if (UploadQueue.Count > 0)
                {
                    // Save and bulk-download reads ignore HaltRefresh and report progress.
                    // Ordinary refresh reads stop as soon as refreshing is halted.
                    ProcessUploadQueue(SavedValuesRefreshRequested || BulkDownloadRequested, UploadQueue.Count);
                    if (SavedValuesRefreshRequested)
                    {
                        foreach (DataElement Element in AllDataElements)
                        {
                            Element.ForceCopyOnlineValueToOfflineValue();
                        }
                        AnyValuesSaved = true;
                        ProjectManager.DevicesToSaveAfterUpload.Remove(this);
                    }
                    AnyTasksRan = true;
                }

                // Example: 30 operations over 1500 ms gives 30 / 1.5 = 20 per second. When not
                // connected the rate is 0. The counter is reset in both cases, but the time mark
                // is advanced only while connected.
                if (TaskWatch.ElapsedMilliseconds - LastNetworkOperationCountRefreshTime > 1000)
                {
                    if (ConnectionStatus == DeviceConnectionState.Connected)
                    {
                        Int64 TimeSinceLastNetOpCountRefresh = TaskWatch.ElapsedMilliseconds - LastNetworkOperationCountRefreshTime;
                        LastNetworkOperationCountRefreshTime = TaskWatch.ElapsedMilliseconds;
                        NetworkOperationsInLastSecond = (int)(NetworkOperationCounter / (TimeSinceLastNetOpCountRefresh / 1000.0));
                    }
                    else
                    {
                        NetworkOperationsInLastSecond = 0;
                    }
                    NetworkOperationCounter = 0;
                    NetworkOperationCountRefreshed = true;
                }

                // A disconnect waits while a bulk download is still in progress. After a
                // connection failure, it happens immediately and drops the bulk download.
                // Otherwise it waits until all queued writes are done.
                if (DisconnectTriggered && (!BulkDownloadRequested || ConnectionFailure))
                {
                    if (ConnectionFailure)
                    {
                        Disconnect(true);
                        ProjectManager.DevicesToDownloadAllOfflineValues.Remove(this);
                        DisconnectTriggered = false;
                        ConnectionFailure = false;
                        AnyTasksRan = true;
                    }
                    else if (DownloadQueue.Count == 0)
                    {
                        if (FocusedPageFeedbackDefined)
                        {
                            FocusedPageFeedbackDataLink.DataElement.NewValue = "0";
                            DownloadElement(FocusedPageFeedbackDataLink.DataElement);
                        }
                        Disconnect(false);
                        DisconnectTriggered = false;
                        AnyTasksRan = true;
                    }
                }

                if (DeactivationTriggered)
                {
                    // Deactivation completes at once after a connection failure. Otherwise it
                    // waits until there is no pending save, no bulk download and both queues are
                    // empty.
                    if (ConnectionFailure || (!SavedValuesRefreshRequested && !BulkDownloadRequested && UploadQueue.Count == 0 && DownloadQueue.Count == 0))
                    {
                        Deactivated = true;
                        DeactivationTriggered = false;
                    }
                }
            }
            catch (Exception Ex)
            {
                ProjectManager.WorkspaceManager.AddDebugEntry("Error", "KnightDevice.RunTasks", Ex.Message);
            }
            finally
            {
                ProjectManager.ReportDeviceTasksFinished(this, AnyTasksRan, AnyMoreValuesDownloaded, AnyValuesSaved, OfflineValuesDownloadedInBulk, NetworkOperationCountRefreshed);
                TasksFinished = true;
            }
        }

        /// <summary>
        /// Reads the queue in two phases. First, any array structure with more than ten queued
        /// elements is read in one structure request. Then the rest are read one by one, and a
        /// successful read of a collection element also fills its exact mirrors without reading
        /// them. If UserInputInterruptFlag is raised after an operation, both locks are released,
        /// the method waits for UserInputInterruptLock and then calls itself to continue.
        /// </summary>
        private void ProcessUploadQueue(bool IgnoreHalt, int InitialQueueSize)
        {
            bool UserInputInterrupted = false;

            lock(DeviceDataStateUpdateLock)
            {
                lock (UploadLock)
                {
                    NetworkActive = true;
                    foreach (DataStructureContainer Container in DataStructureContainers)
                    {
                        foreach (DataStructure Structure in Container.DataStructures.FindAll(S => S.Type == DataStructureType.Array))
                        {
                            // A halt (unless ignored) or a connection failure empties the queue.
                            // The break leaves only this container's loop; later containers find
                            // the queue already empty.
                            if ((HaltRefresh && !IgnoreHalt) || ConnectionFailure)
                            {
                                UploadQueue.Clear();
                                break;
                            }

                            // Example: 12 queued elements of one array structure are replaced by a
                            // single structure read, and all 12 are removed. With exactly 10 they
                            // stay queued for single reads.
                            if (UploadQueue.FindAll(E => E.ParentStructure == Structure).Count > 10)
                            {
                                GetStructure(Structure);
                                UploadQueue.RemoveAll(E => E.ParentStructure == Structure);
                                if (ProjectManager.WorkspaceManager.UserInputInterruptFlag)
                                {
                                    UserInputInterrupted = true;
                                    break;
                                }
                                if (IgnoreHalt)
                                {
                                    NetworkProgress = (int)(((double)(InitialQueueSize - UploadQueue.Count) / (double)InitialQueueSize) * 100);
                                }
                            }
                        }

                        if (UserInputInterrupted)
                        {
                            break;
                        }
                    }

                    if (!UserInputInterrupted)
                    {
                        List<DataElement> UploadQueueWhichIsModified = UploadQueue.ToList();
                        foreach (DataElement Element in UploadQueueWhichIsModified)
                        {
                            if ((HaltRefresh && !IgnoreHalt) || ConnectionFailure)
                            {
                                UploadQueue.Clear();
                                break;
                            }
                            // An element may already have been removed as a mirror earlier in this
                            // loop, so only elements still queued are read.
                            if(UploadQueue.Contains(Element))
                            {
                                // Mirrors are other collection elements with the same address and
                                // data type. After a successful read, each one is given the first
                                // buffer entry of the element just read, marked initialized and
                                // removed from the queue, which saves a network read per mirror.
                                List<DataElement> ExactMirrorsToRemove = (Element.ParentStructure.Type == DataStructureType.Collection) ? UploadQueueWhichIsModified.FindAll(E => E != Element && E.ParentStructure.Type == DataStructureType.Collection && E.Address == Element.Address && E.DataType == Element.DataType) : new List<DataElement>();
                                if (GetElement(Element))
                                {
                                    foreach (DataElement ExactMirrorToRemove in ExactMirrorsToRemove)
                                    {
                                        ExactMirrorToRemove.ClientData.Buffer[0] = Element.ClientData.Buffer[0];
                                        ExactMirrorToRemove.ClientDataInitialized = true;
                                        UploadQueue.Remove(ExactMirrorToRemove);
                                    }
                                }
                                UploadQueue.Remove(Element);
                                if (ProjectManager.WorkspaceManager.UserInputInterruptFlag)
                                {
                                    UserInputInterrupted = true;
                                    break;
                                }
                                if (IgnoreHalt)
                                {
                                    NetworkProgress = (int)(((double)(InitialQueueSize - UploadQueue.Count) / (double)InitialQueueSize) * 100);
                                }
                            }
                        }
                    }

                    // After an interruption, NetworkActive stays true and progress is not reset;
                    // the recursive call finishes both.
                    if (!UserInputInterrupted)
                    {
                        if (IgnoreHalt)
                        {
                            NetworkProgress = 0;
                        }
                        NetworkActive = false;
                    }
                }
            }

            if (UserInputInterrupted)
            {
                // The empty lock block waits until whoever holds UserInputInterruptLock releases
                // it, and then continues at once. The queue is processed again with the original
                // size so progress keeps its scale.
                lock (ProjectManager.WorkspaceManager.UserInputInterruptLock) { }
                ProcessUploadQueue(IgnoreHalt, InitialQueueSize);
            }
        }

        /// <summary>
        /// Nothing is queued while a data trace is running. Otherwise reads are queued for rows of
        /// open data display forms on this device's structures and for links on open custom pages.
        /// For pages with no owning device, only links that point to this device are used; for
        /// pages this device owns, every resolved link is used. Quick view elements for this device
        /// are queued only when the quick view is open and is not its configuration view.
        /// </summary>
        private void UpdateOpenDataLinkedElements()
        {
            if (!ProjectManager.WorkspaceManager.DataTraceRunning)
            {
                lock (ProjectManager.WorkspaceManager.FormOpenCloseLock)
                {
                    foreach (FormStatus DataDisplayStatus in ProjectManager.WorkspaceManager.OpenDataDisplayForms)
                    {
                        frmDataDisplay DataDisplayForm = (frmDataDisplay)DataDisplayStatus.FormRef;
                        if (DataDisplayForm.Structure.ParentDevice == this)
                        {
                            foreach (DataElementLinkedRow Row in DataDisplayForm.LinkedRows)
                            {
                                AddElementToUploadQueue(Row.Element);
                            }
                        }
                    }
                    foreach (FormStatus CustomPageDisplayStatus in ProjectManager.WorkspaceManager.OpenCustomPageForms)
                    {
                        frmCustomPageDisplay CustomPageDisplayForm = (frmCustomPageDisplay)CustomPageDisplayStatus.FormRef;
                        List<DataElementLink> RelevantDataLinks = new List<DataElementLink>();
                        if (CustomPageDisplayForm.Page.ParentContainer.ParentDevice == null)
                        {
                            RelevantDataLinks.AddRange(CustomPageDisplayForm.Page.AllDataLinks.FindAll(E => E.DataElement != null && E.Device == this));
                        }
                        else if (CustomPageDisplayForm.Page.ParentContainer.ParentDevice == this)
                        {
                            RelevantDataLinks.AddRange(CustomPageDisplayForm.Page.AllDataLinks.FindAll(E => E.DataElement != null));
                        }
                        foreach (DataElementLink Link in RelevantDataLinks)
                        {
                            AddElementToUploadQueue(Link.DataElement);
                        }
                    }
                }

                WorkspaceNode QuickViewWorkspaceNode = ProjectManager.WorkspaceManager.WorkspaceNodesCollection.Find(WN => WN.Type == WorkspaceNodeType.QuickView && !WN.FormRefIsConfig);
                if (QuickViewWorkspaceNode?.FormRef != null)
                {
                    foreach (QuickViewElement Element in ProjectManager.QuickViewElements.FindAll(E => E.DataLink.DataElement != null && E.DataLink.Device == this))
                    {
                        AddElementToUploadQueue(Element.DataLink.DataElement);
                    }
                }
            }
        }

        /// <summary>
        /// Each connect makes a new protocol instance. Any failure is logged and leaves the status
        /// Disconnected, not Disconnected_Lost. The heartbeat read after the try runs even when the
        /// connect failed; ClientGet then logs "no connection" and returns false.
        /// </summary>
        private void Connect()
        {
            try
            {
                Client = ProtocolSelector.GetNewProtocolInstance(Protocol);
                Client.Connect(IPAddress, Port);
                if (Client.LastError == BelneNo.Protocol.ErrorCode.SUCCESS)
                {
                    ConnectionStatus = DeviceConnectionState.Connected;
                }
                else
                {
                    ConnectionStatus = DeviceConnectionState.Disconnected;
                    throw new Exception(Client.LastError.ToString());
                }
            }
            catch(Exception E)
            {
                ConnectionStatus = DeviceConnectionState.Disconnected;
                ProjectManager.WorkspaceManager.AddDebugEntry("Error", "KnightDevice.Connect", "Connection request failed due to " + E.Message);
            }

            if (HeartbeatDefined)
            {
                UploadElement(HeartbeatDataLink.DataElement);
            }
        }

        /// <summary>
        /// The heartbeat is switched off first. Errors from the client's disconnect are logged and
        /// cleanup still runs. Every element loses its pending value, initialized state and error
        /// flag, and both queues and the uncommitted state are cleared, so a later connect starts
        /// from fresh reads.
        /// </summary>
        private void Disconnect(bool ConnectionLost)
        {
            HeartbeatActive = false;
            try
            {
                lock(ClientLock)
                {
                    Client.Disconnect();
                    ConnectionStatus = ConnectionLost ? DeviceConnectionState.Disconnected_Lost : DeviceConnectionState.Disconnected;
                }
            }
            catch(Exception E)
            {
                ProjectManager.WorkspaceManager.AddDebugEntry("Error", "KnightDevice.Disconnect", E.Message);
            }
            foreach (DataElement DataElement in AllDataElements)
            {
                DataElement.NewValue = "";
                DataElement.ClientDataInitialized = false;
                DataElement.CommError = false;
            }
            UploadQueue.Clear();
            DownloadQueue.Clear();
            UncommittedDownloads = false;
            Client = null;
        }

        /// <summary>
        /// Shared by every device. With 2, a request is tried twice before the device is
        /// disconnected as failed.
        /// </summary>
        static int NetworkOpAttemptLimit = 2;

        /// <summary>
        /// Accepts Connected and Disconnecting, so queued work can still drain while a requested
        /// disconnect waits. A non-success LastError is turned into an exception so both failure
        /// kinds are logged the same way, with the StartAddress values joined by ", ". When every
        /// attempt fails, a failure disconnect is triggered and false is returned.
        /// </summary>
        private bool ClientGet(List<DriveVar> HitList)
        {
            if ((Client != null) && (ConnectionStatus == DeviceConnectionState.Connected || ConnectionStatus == DeviceConnectionState.Disconnecting))
            {
                int Attempt = 1;
                while (Attempt <= NetworkOpAttemptLimit)
                {
                    try 
                    {
                        Client.Get(HitList);
                        if (Client.LastError == BelneNo.Protocol.ErrorCode.SUCCESS)
                        {
                            return true;
                        }
                        else
                        {
                            throw new Exception(Client.LastError.ToString());
                        }
                    }
                    catch(Exception E)
                    {
                        string Address = "";
                        foreach(DriveVar Var in HitList)
                        {
                            if(Address.Count() > 0)
                            {
                                Address += ", ";
                            }
                            Address += Var.StartAddress;
                        }
                        ProjectManager.WorkspaceManager.AddDebugEntry("Error", "KnightDevice.ClientGet", String.Format("Failure while reading from {0} on attempt {1}. {2}", Address, Attempt, E.Message));
                    }

                    Attempt++;
                }

                ProjectManager.WorkspaceManager.AddDebugEntry("Error", "KnightDevice.ClientGet", String.Format("Failed after {0} attempts", NetworkOpAttemptLimit));
                TriggerDisconnect(true);
                return false;
            }

            ProjectManager.WorkspaceManager.AddDebugEntry("Error", "KnightDevice.ClientGet", "Failed due to no connection");
            return false;
        }

        /// <summary>
        /// This mirrors ClientGet for writes. It has the same states accepted, the same retry count
        /// and logging, and the same failure disconnect after the last attempt.
        /// </summary>
        private bool ClientSet(List<DriveVar> HitList)
        {
            if ((Client != null) && (ConnectionStatus == DeviceConnectionState.Connected || ConnectionStatus == DeviceConnectionState.Disconnecting))
            {
                int Attempt = 1;
                while (Attempt <= NetworkOpAttemptLimit)
                {
                    try
                    {
                        Client.Set(HitList);
                        if (Client.LastError == BelneNo.Protocol.ErrorCode.SUCCESS)
                        {
                            return true;
                        }
                        else
                        {
                            throw new Exception(Client.LastError.ToString());
                        }
                    }
                    catch (Exception E)
                    {
                        string Address = "";
                        foreach (DriveVar Var in HitList)
                        {
                            if (Address.Count() > 0)
                            {
                                Address += ", ";
                            }
                            Address += Var.StartAddress;
                        }
                        ProjectManager.WorkspaceManager.AddDebugEntry("Error", "KnightDevice.ClientSet", String.Format("Failure while writing to {0} on attempt {1}. {2}", Address, Attempt, E.Message));
                    }

                    Attempt++;
                }

                ProjectManager.WorkspaceManager.AddDebugEntry("Error", "KnightDevice.ClientSet", String.Format("Failed after {0} attempts", NetworkOpAttemptLimit));
                TriggerDisconnect(true);
                return false;
            }

            ProjectManager.WorkspaceManager.AddDebugEntry("Error", "KnightDevice.ClientSet", "Failed due to no connection");
            return false;
        }

        /// <summary>
        /// On success the element is marked as holding device data and counted as one network
        /// operation. Callers rely on ClientDataInitialized to know whether OnlineValue reflects
        /// the device.
        /// </summary>
        private bool GetElement(DataElement Element)
        {
            lock (ClientLock)
            {
                List<DriveVar> HitList = new List<DriveVar> { Element.ClientData };
                bool Success = ClientGet(HitList);
                if (Success)
                {
                    Element.ClientDataInitialized = true;
                    NetworkOperationCounter++;
                }
                return Success;
            }
        }

        /// <summary>
        /// One request reads the whole structure. On success every element is marked initialized
        /// and counted, so a 12-element structure adds 12 to the operation counter.
        /// </summary>
        private bool GetStructure(DataStructure Structure)
        {
            lock (ClientLock)
            {
                List<DriveVar> HitList = new List<DriveVar> { Structure.ClientData };
                bool Success = ClientGet(HitList);
                if (Success)
                {
                    foreach (DataElement Element in Structure.DataElements)
                    {
                        Element.ClientDataInitialized = true;
                    }
                    NetworkOperationCounter += Structure.DataElements.Count;
                }
                return Success;
            }
        }

        /// <summary>
        /// Only RW elements with a pending new value are written; anything else returns false and
        /// is not counted. For bit-mask formats the element is read first, so the client buffer
        /// holds the device's current contents before the new value is copied in. With
        /// verification, the read-back and sent values are compared as floats, so "1.50" and "1.5"
        /// match. A mismatch keeps NewValue and sets CommError. Without verification, NewValue is
        /// cleared once ClientSet returns.
        /// </summary>
        private bool SetElement(DataElement ElementToSet, bool VerifyResult)
        {
            lock (ClientLock)
            {
                bool Success = false;
                if (ElementToSet.Access == DataAccessLevel.RW)
                {
                    if (ElementToSet.PendingNewValue)
                    {
                        if (ElementToSet.DisplayFormat.Contains("Bit Mask"))
                        {
                            GetElement(ElementToSet);
                        }
                        ElementToSet.CopyNewValueToClientData();
                        List<DriveVar> HitList = new List<DriveVar> { ElementToSet.ClientData };
                        ClientSet(HitList);
                        if (VerifyResult)
                        {
                            GetElement(ElementToSet);
                            // Single.Parse throws on text that is not a number. That exception
                            // leaves this method and the batch that called it.
                            if (Single.Parse(ElementToSet.OnlineValue) == Single.Parse(ElementToSet.NewValue))
                            {
                                ElementToSet.NewValue = "";
                                ElementToSet.CommError = false;
                                Success = true;
                            }
                            else
                            {
                                ElementToSet.CommError = true;
                                ProjectManager.WorkspaceManager.AddDebugEntry("Error", "KnightDevice.SetElement", "Received value is different than sent value.");
                            }
                        }
                        else
                        {
                            ElementToSet.NewValue = "";
                            Success = true;
                        }
                    }
                }
                if (Success)
                {
                    NetworkOperationCounter++;
                }
                return Success;
            }
        }

        /// <summary>
        /// Returns the first container with that exact name, or null if none matches.
        /// </summary>
        public DataStructureContainer GetDataStructureContainer(string ContainerName)
        {
            return DataStructureContainers.Find(DSC => DSC.Name == ContainerName);

        }

        /// <summary>
        /// Returns null when either the container or the structure is not found, without logging.
        /// </summary>
        public DataStructure GetDataStructure(string ContainerName, string StructureName)
        {
            DataStructureContainer Container = GetDataStructureContainer(ContainerName);
            return Container?.DataStructures.Find(DS => DS.Name == StructureName);
        }

        /// <summary>
        /// A missing structure gives null without logging. An index outside 0 to Count − 1, for
        /// example 5 in a 4-element structure, gives null and logs an error naming the index,
        /// structure and container.
        /// </summary>
        public DataElement GetDataElement(string ContainerName, string StructureName, int ElementIndex)
        {
            DataElement Element = null;
            DataStructure Structure = GetDataStructure(ContainerName, StructureName);
            if (Structure != null)
            {
                if (ElementIndex < Structure.DataElements.Count && ElementIndex >= 0)
                {
                    Element = Structure.DataElements[ElementIndex];
                }
                else
                {
                    ProjectManager.WorkspaceManager.AddDebugEntry("Error", "KnightDevice.GetDataElement", String.Format("Returned null: Element with index '{0}' not found in structure '{1}' in container '{2}'.", ElementIndex, StructureName, ContainerName));
                }
            }
            return Element;
        }
    }
}
