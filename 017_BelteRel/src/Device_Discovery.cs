/*
 * Runs a device search on a background worker and lets the user pick one result in a modal dialog.
 * The worker runs up to four protocol scans in turn, each chosen by ProtocolToSearch, with None
 * meaning all of them, and appends converted results to DiscoveryResults under a lock. Before each
 * scan it reports a step number. The UI thread then updates the status label and rebuilds the tree
 * from a locked copy of the list, grouped by protocol and marked or hidden by the name and type
 * filters. Clicking or keying through the tree sets SelectedDevice and fills the attribute table,
 * and Select hands it back through DialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Net.NetworkInformation;

using KnightProto;
using klibDriveDiscoveryAgent;
using BelneNo;

namespace BelteRel
{
    /// <summary>
    /// Callers read SelectedDevice after the dialog closes with OK. It can still be null if Select
    /// was pressed with no result chosen, or with a group header as the last clicked node.
    /// </summary>
    public class frmDeviceDiscovery : Form
    {
        /// <summary>
        /// Row positions in dgvDisplay. The values 0 to 5 index Rows directly, so the RowCount of 6
        /// in PopulateResultDisplayTable must grow with any new member.
        /// </summary>
        private enum RowIndex { Name, Type, Description, Address, Port, Interface }

        /// <summary>
        /// The worker thread writes this list and the UI thread reads it, so every access locks on
        /// the list itself. It is cleared at the start of each run.
        /// </summary>
        public List<DeviceDiscoveryResult> DiscoveryResults = new List<DeviceDiscoveryResult>();
        /// <summary>
        /// Set from tree clicks. It holds null when the clicked node is a protocol group header,
        /// because no result owns that node.
        /// </summary>
        public DeviceDiscoveryResult SelectedDevice = null;

        private Protocols ProtocolToSearch;
        /// <summary>
        /// A null NameFilter or TypeFilter places no condition on that field; ResultMatchesFilter
        /// applies both.
        /// </summary>
        private string NameFilter;
        private List<string> TypeFilter;
        /// <summary>
        /// When true, results that fail the filters are left out of the tree. When false, they are
        /// shown with the warning state image.
        /// </summary>
        private bool HideFilteredResults = false;

        private Image WarningImage;
        /// <summary>
        /// Holds only the warning icon, so state image index 0 in the tree means a filter mismatch
        /// and -1 means no mark.
        /// </summary>
        private ImageList TreeImages = new ImageList();
        private BackgroundWorker DeviceDiscoveryWorker = new BackgroundWorker();

        // Form controls
        private System.ComponentModel.IContainer components = null;
        private Button btnSelect;
        private Button btnCancel;
        private PictureBox picbxSearching;
        private TreeView treeResults;
        private TableLayoutPanel tlpLayout;
        private FlowLayoutPanel flpDialogButtons;
        private FlowLayoutPanel flpSearch;
        private DataGridView dgvDisplay;
        private Label lblSearchStatus;

        public frmDeviceDiscovery(Form MainForm, Protocols ProtocolToSearch, string NameFilter, List<string> TypeFilter, bool HideFilteredResults)
        {
            // Initialize the form components
            this.InitializeComponent();

            // Store the inputs
            this.WarningImage = Properties.Resources.warning_icon;
            this.TreeImages.Images.Add("WarningIcon", this.WarningImage);
            this.treeResults.StateImageList = this.TreeImages;
            this.ProtocolToSearch = ProtocolToSearch;
            this.NameFilter = NameFilter;
            this.TypeFilter = TypeFilter;
            this.HideFilteredResults = HideFilteredResults;

            // Setup the device discovery object
            this.DeviceDiscoveryWorker.DoWork += this.DeviceDiscoveryWorker_DoWork;
            // ProgressChanged and RunWorkerCompleted are raised on the thread that built the form,
            // so their handlers can touch controls directly. DoWork runs on a pool thread and does
            // not touch them.
            this.DeviceDiscoveryWorker.ProgressChanged += new ProgressChangedEventHandler(this.DeviceDiscoveryWorker_ProgressChanged);
            this.DeviceDiscoveryWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.DeviceDiscoveryWorker_RunWorkerCompleted);
            this.DeviceDiscoveryWorker.WorkerReportsProgress = true;
            // Cancellation is only checked between protocol steps, so a scan that is already
            // running finishes before the worker stops.
            this.DeviceDiscoveryWorker.WorkerSupportsCancellation = true;

            // Display the initial details
            this.PopulateResultDisplayTable();

            // Start the device discovery
            this.DeviceDiscoveryWorker.RunWorkerAsync();

            // Position on parent
            Utilities.SetFormStartPosition(this, MainForm);
        }

        /// <summary>
        /// Runs the selected scans in a fixed order: Modbus, S7/SINAMICS, EtherNet/IP, U5K. Each
        /// step reports its number before scanning, so the label names the scan now running while
        /// the tree shows the results of the steps before it.
        /// </summary>
        private void DeviceDiscoveryWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The results are cleared because the worker fills this same list each time it runs.
            // The list is locked while it changes, as the UI thread reads it for the tree.
            lock (this.DiscoveryResults) this.DiscoveryResults.Clear();

            // Step 1 - discover Modbus
            if (this.ProtocolToSearch == Protocols.None || this.ProtocolToSearch == Protocols.ModbusTCP)
            {
                this.DeviceDiscoveryWorker.ReportProgress(percentProgress: 1);
                // Blocks until the scan returns. An exception here ends the run, and
                // RunWorkerCompleted then shows its message alongside the results collected so
                // far.
                List<Drive> ModbusDevices = DriveDiscover.GetModbusDevices();
                foreach (Drive ModbusDevice in ModbusDevices)
                {
                    // Trim any excess spaces off the end of the device name
                    string TrimmedName = Utilities.RemoveExcessSpacesAtEndOfString(ModbusDevice.Name);

                    // Create the result
                    DeviceDiscoveryResult NewResult = new DeviceDiscoveryResult(Protocol: Protocols.ModbusTCP, Name: TrimmedName);
                    NewResult.Type = ModbusDevice.Type;
                    // These substitutions happen before any filtering, so a TypeFilter meant for
                    // these devices must hold the replaced text, not what the scan reported.
                    if (NewResult.Type == "Knight Servo Drive") NewResult.Type = "S&M SOLLERA";
                    NewResult.Desc = ModbusDevice.Desc;
                    if(NewResult.Desc == "Knight Servo Ethernet") NewResult.Desc = "Knight Servo Drive";
                    NewResult.Address = ModbusDevice.Address;
                    NewResult.Port = ModbusDevice.Port;
                    NewResult.Interface = ModbusDevice.Interface;
                    NewResult.IsSerial = ModbusDevice.IsSerial;

                    // Add the result to the output
                    lock (this.DiscoveryResults) this.DiscoveryResults.Add(NewResult);
                }
            }
            // Returning here keeps the results gathered so far in the list, and RunWorkerCompleted
            // still rebuilds the tree from them.
            if (this.DeviceDiscoveryWorker.CancellationPending) return;

            // Step 2 - discover Siemens
            if (this.ProtocolToSearch == Protocols.None || this.ProtocolToSearch == Protocols.S7 || this.ProtocolToSearch == Protocols.SINAMICS)
            {
                this.DeviceDiscoveryWorker.ReportProgress(percentProgress: 2);
                List<Drive> SiemensDevices = DriveDiscover.GetSiemensDevices();
                foreach (Drive SiemensDevice in SiemensDevices)
                {
                    // Create the result
                    DeviceDiscoveryResult NewResult = new DeviceDiscoveryResult(Protocol: Protocols.S7, Name: SiemensDevice.Name);
                    NewResult.Type = SiemensDevice.Type;
                    NewResult.Desc = SiemensDevice.Desc;
                    NewResult.Address = SiemensDevice.Address;
                    NewResult.Port = SiemensDevice.Port;
                    NewResult.Interface = SiemensDevice.Interface;
                    NewResult.IsSerial = SiemensDevice.IsSerial;

                    // Add the result to the output
                    lock (this.DiscoveryResults) this.DiscoveryResults.Add(NewResult);
                }
            }
            if (this.DeviceDiscoveryWorker.CancellationPending) return;

            // Step 3 - discover EtherNet/IP
            if (this.ProtocolToSearch == Protocols.None || this.ProtocolToSearch == Protocols.EtherNetIP_AB)
            {
                this.DeviceDiscoveryWorker.ReportProgress(percentProgress: 3);
                List<Drive> EthIPDevices = DriveDiscover.GetEthIPDevices();
                foreach (Drive EthIPDevice in EthIPDevices)
                {
                    // Create the result
                    DeviceDiscoveryResult NewResult = new DeviceDiscoveryResult(Protocol: Protocols.EtherNetIP_AB, Name: EthIPDevice.Name);
                    NewResult.Type = EthIPDevice.Type;
                    NewResult.Desc = EthIPDevice.Desc;
                    NewResult.Address = EthIPDevice.Address;
                    NewResult.Port = EthIPDevice.Port;
                    NewResult.Interface = EthIPDevice.Interface;
                    NewResult.IsSerial = EthIPDevice.IsSerial;

                    // Add the result to the output
                    lock (this.DiscoveryResults) this.DiscoveryResults.Add(NewResult);
                }
            }
            if (this.DeviceDiscoveryWorker.CancellationPending) return;

            // Step 4 - discover U5K
            if (this.ProtocolToSearch == Protocols.None || this.ProtocolToSearch == Protocols.U5K)
            {
                this.DeviceDiscoveryWorker.ReportProgress(percentProgress: 4);
                List<Drive> U5KDevices = DriveDiscover.GetU5KDevices();
                foreach (Drive U5KDevice in U5KDevices)
                {
                    // Create the result
                    DeviceDiscoveryResult NewResult = new DeviceDiscoveryResult(Protocol: Protocols.U5K, Name: U5KDevice.Name);
                    NewResult.Type = U5KDevice.Type;
                    NewResult.Desc = U5KDevice.Desc;
                    NewResult.Address = U5KDevice.Address;
                    NewResult.Port = U5KDevice.Port;
                    NewResult.Interface = U5KDevice.Interface;
                    NewResult.IsSerial = U5KDevice.IsSerial;

                    // Add the result to the output
                    lock (this.DiscoveryResults) this.DiscoveryResults.Add(NewResult);
                }
            }
        }

        /// <summary>
        /// ProgressPercentage carries DoWork's step number from 1 to 4, not a percentage, and any
        /// other value leaves the label unchanged. The tree is rebuilt at each step, so earlier
        /// results appear while later scans are still running.
        /// </summary>
        private void DeviceDiscoveryWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            switch(e.ProgressPercentage)
            {
                case 1:
                    this.lblSearchStatus.Text = "Searching for Modbus devices...";
                    break;
                case 2:
                    this.lblSearchStatus.Text = "Searching for Siemens devices...";
                    break;
                case 3:
                    this.lblSearchStatus.Text = "Searching for EtherNet/IP devices...";
                    break;
                case 4:
                    this.lblSearchStatus.Text = "Searching for U5K devices...";
                    break;
            }

            this.PopulateResultTree();
        }

        /// <summary>
        /// Runs after DoWork returns, whether it finished, stopped at a cancellation check, or
        /// threw. e.Error is non-null only when it threw, and the final rebuild shows everything
        /// collected.
        /// </summary>
        private void DeviceDiscoveryWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.picbxSearching.Visible = false;
            this.lblSearchStatus.Text = e.Error == null ? "Search complete" : "Search failed: " + e.Error.Message;
            this.PopulateResultTree();
        }

        /// <summary>
        /// Rebuilds the whole tree on each call instead of adding new nodes. Each result keeps one
        /// TreeNode for its lifetime, and that same node is placed under a fresh group node every
        /// time. A group is added only when it has at least one child, so a protocol with no
        /// visible results shows no heading.
        /// </summary>
        private void PopulateResultTree()
        {
            this.treeResults.Nodes.Clear();
            // A copy taken under the lock, as the worker may still be adding results.
            List<DeviceDiscoveryResult> Results;
            lock (this.DiscoveryResults) Results = this.DiscoveryResults.ToList();

            // Load Modbus results into the tree
            TreeNode ModbusNode = new TreeNode("Modbus");
            foreach (DeviceDiscoveryResult DiscoveryResult in Results.FindAll(x => x.Protocol == Protocols.ModbusTCP))
            {
                // The node object is reused across rebuilds, so its state image is set from
                // scratch each time: -1 shows none and 0 is the warning icon added in the
                // constructor.
                DiscoveryResult.DisplayTreeNode.StateImageIndex = -1;
                if(!this.ResultMatchesFilter(DiscoveryResult))
                {
                    // A hidden result gets no node in the tree, so it cannot be clicked or
                    // selected.
                    if (this.HideFilteredResults) continue;
                    DiscoveryResult.DisplayTreeNode.StateImageIndex = 0;
                }
                ModbusNode.Nodes.Add(DiscoveryResult.DisplayTreeNode);
            }
            if(ModbusNode.Nodes.Count > 0)
            {
                this.treeResults.Nodes.Add(ModbusNode);
                ModbusNode.Expand();
            }

            // Load Siemens results into the tree
            TreeNode SiemensNode = new TreeNode("Siemens");
            // S7 and SINAMICS results share this one group.
            foreach (DeviceDiscoveryResult DiscoveryResult in Results.FindAll(x => x.Protocol == Protocols.S7 || x.Protocol == Protocols.SINAMICS))
            {
                DiscoveryResult.DisplayTreeNode.StateImageIndex = -1;
                if (!this.ResultMatchesFilter(DiscoveryResult))
                {
                    if (this.HideFilteredResults) continue;
                    DiscoveryResult.DisplayTreeNode.StateImageIndex = 0;
                }
                SiemensNode.Nodes.Add(DiscoveryResult.DisplayTreeNode);
            }
            if (SiemensNode.Nodes.Count > 0)
            {
                this.treeResults.Nodes.Add(SiemensNode);
                SiemensNode.Expand();
            }

            // Load EtherNet/IP results into the tree
            TreeNode EtherNetIPNode = new TreeNode("EtherNet/IP");
            foreach (DeviceDiscoveryResult DiscoveryResult in Results.FindAll(x => x.Protocol == Protocols.EtherNetIP_AB))
            {
                DiscoveryResult.DisplayTreeNode.StateImageIndex = -1;
                if (!this.ResultMatchesFilter(DiscoveryResult))
                {
                    if (this.HideFilteredResults) continue;
                    DiscoveryResult.DisplayTreeNode.StateImageIndex = 0;
                }
                EtherNetIPNode.Nodes.Add(DiscoveryResult.DisplayTreeNode);
            }
            if (EtherNetIPNode.Nodes.Count > 0)
            {
                this.treeResults.Nodes.Add(EtherNetIPNode);
                EtherNetIPNode.Expand();
            }

            // Load U5K results into the tree
            TreeNode U5KNode = new TreeNode("U5K");
            foreach (DeviceDiscoveryResult DiscoveryResult in Results.FindAll(x => x.Protocol == Protocols.U5K))
            {
                DiscoveryResult.DisplayTreeNode.StateImageIndex = -1;
                if (!this.ResultMatchesFilter(DiscoveryResult))
                {
                    if (this.HideFilteredResults) continue;
                    DiscoveryResult.DisplayTreeNode.StateImageIndex = 0;
                }
                U5KNode.Nodes.Add(DiscoveryResult.DisplayTreeNode);
            }
            if (U5KNode.Nodes.Count > 0)
            {
                this.treeResults.Nodes.Add(U5KNode);
                U5KNode.Expand();
            }
        }

        /// <summary>
        /// Rebuilds the columns and rows on every call, so the Address and Port labels return to
        /// their network wording before the serial check may rename them. When SelectedDevice is
        /// null, as at construction or after clicking a group header, only the attribute names are
        /// shown.
        /// </summary>
        private void PopulateResultDisplayTable()
        {
            // Reset the display table
            this.dgvDisplay.Columns.Clear();
            this.dgvDisplay.ColumnCount = 2;
            this.dgvDisplay.Columns[0].Name = "Attribute";
            this.dgvDisplay.Columns[0].ReadOnly = true;
            this.dgvDisplay.Columns[0].DefaultCellStyle.BackColor = Color.LightGray;
            this.dgvDisplay.Columns[1].Name = "Value";
            this.dgvDisplay.Columns[1].ReadOnly = true;
            this.dgvDisplay.Columns[1].DefaultCellStyle.BackColor = Color.LightGray;
            this.dgvDisplay.Columns[0].Width = 75;
            this.dgvDisplay.Rows.Clear();
            this.dgvDisplay.RowCount = 6;
            this.dgvDisplay.Rows[(int)RowIndex.Name].Cells[0].Value = "Name";
            this.dgvDisplay.Rows[(int)RowIndex.Type].Cells[0].Value = "Type";
            this.dgvDisplay.Rows[(int)RowIndex.Description].Cells[0].Value = "Description";
            this.dgvDisplay.Rows[(int)RowIndex.Address].Cells[0].Value = "Address";
            this.dgvDisplay.Rows[(int)RowIndex.Port].Cells[0].Value = "Port";
            this.dgvDisplay.Rows[(int)RowIndex.Interface].Cells[0].Value = "Interface";

            // Populate with the selected result
            if (this.SelectedDevice != null)
            {
                // Serial devices reuse the Address and Port fields for the COM port and node
                // number, so only the labels change.
                if(this.SelectedDevice.IsSerial)
                {
                    this.dgvDisplay.Rows[(int)RowIndex.Address].Cells[0].Value = "COM Port";
                    this.dgvDisplay.Rows[(int)RowIndex.Port].Cells[0].Value = "Node Number";
                }
                this.dgvDisplay.Rows[(int)RowIndex.Name].Cells[1].Value = this.SelectedDevice.Name;
                this.dgvDisplay.Rows[(int)RowIndex.Type].Cells[1].Value = this.SelectedDevice.Type;
                this.dgvDisplay.Rows[(int)RowIndex.Description].Cells[1].Value = this.SelectedDevice.Desc;
                this.dgvDisplay.Rows[(int)RowIndex.Address].Cells[1].Value = this.SelectedDevice.Address;
                this.dgvDisplay.Rows[(int)RowIndex.Port].Cells[1].Value = this.SelectedDevice.Port;
                this.dgvDisplay.Rows[(int)RowIndex.Interface].Cells[1].Value = this.SelectedDevice.Interface;
            }

            // Prevent any unexpected editing issues
            this.dgvDisplay.CurrentCell = null;
        }

        /// <summary>
        /// Both filters must pass. The name uses exact, case-sensitive equality, and the type must
        /// be one of the listed strings. For example, NameFilter "Axis1" with TypeFilter null
        /// passes a result named "Axis1" of any type but rejects "axis1".
        /// </summary>
        private bool ResultMatchesFilter(DeviceDiscoveryResult DeviceToCheck)
        {
            if(this.NameFilter != null)
            {
                if (DeviceToCheck.Name != this.NameFilter) return false;
            }

            if (this.TypeFilter != null)
            {
                // A non-null but empty list rejects every result.
                if (!this.TypeFilter.Contains(DeviceToCheck.Type)) return false;
            }

            return true;
        }

        private void treeResults_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node != null)
            {
                this.treeResults.SelectedNode = e.Node;
                // Matches by node reference, which works because each result owns exactly one
                // TreeNode. A group header matches nothing and sets SelectedDevice to null.
                lock (this.DiscoveryResults) this.SelectedDevice = this.DiscoveryResults.Find(x => x.DisplayTreeNode == e.Node);
                this.PopulateResultDisplayTable();
            }
        }

        /// <summary>
        /// If the selected result fails the filters, the user must confirm: Yes closes with OK and
        /// No closes with Cancel. Any other answer, a matching result, or no selection at all falls
        /// through to OK. Setting DialogResult on a modally shown form closes it.
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            if(this.SelectedDevice != null)
            {
                if(!this.ResultMatchesFilter(this.SelectedDevice))
                {
                    DialogResult ConfirmResult = FlexibleMessageBox.Show(this,
                        "The selected result does not match the device name/type. Continue anyway?", "Filter Mismatch",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning, Color.White, false);
                    switch (ConfirmResult)
                    {
                        case DialogResult.Yes:
                            this.DialogResult = DialogResult.OK;
                            return;
                        case DialogResult.No:
                            this.DialogResult = DialogResult.Cancel;
                            return;
                    }
                }
            }

            // If we get down here just give an OK result
            this.DialogResult = DialogResult.OK;
            return;
        }

        /// <summary>
        /// Any key release, including arrow keys that move the selection, replays a left click on
        /// the now-selected node, so the table follows keyboard navigation. The click handler
        /// ignores a null SelectedNode.
        /// </summary>
        private void treeResults_KeyUp(object sender, KeyEventArgs e)
        {
            this.treeResults_NodeMouseClick(sender: null, e: new TreeNodeMouseClickEventArgs(
                node: this.treeResults.SelectedNode, button: MouseButtons.Left, clicks: 1,
                x: 0, y: 0));
        }

        /// <summary>
        /// The first click of the pair has already set SelectedDevice for this node through
        /// NodeMouseClick. So a double-click on a result acts as Select, while one on a group
        /// header does nothing.
        /// </summary>
        private void treeResults_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if(this.SelectedDevice != null)
            {
                this.btnSelect_Click(null, null);
            }
        }

        /// <summary>
        /// Only requests a stop. The worker sees it at its next check between steps, so the form
        /// can close while a scan is still running.
        /// </summary>
        private void frmDeviceDiscovery_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.DeviceDiscoveryWorker.CancelAsync();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnSelect = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.picbxSearching = new System.Windows.Forms.PictureBox();
            this.treeResults = new System.Windows.Forms.TreeView();
            this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
            this.flpSearch = new System.Windows.Forms.FlowLayoutPanel();
            this.lblSearchStatus = new System.Windows.Forms.Label();
            this.flpDialogButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.dgvDisplay = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.picbxSearching)).BeginInit();
            this.tlpLayout.SuspendLayout();
            this.flpSearch.SuspendLayout();
            this.flpDialogButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDisplay)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(176, 3);
            this.btnSelect.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(74, 23);
            this.btnSelect.TabIndex = 2;
            this.btnSelect.Text = "Select";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(254, 3);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(74, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // picbxSearching
            // 
            this.picbxSearching.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.picbxSearching.Image = global::BelteRel.Properties.Resources.Loading_Circle;
            this.picbxSearching.Location = new System.Drawing.Point(2, 3);
            this.picbxSearching.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.picbxSearching.Name = "picbxSearching";
            this.picbxSearching.Size = new System.Drawing.Size(23, 23);
            this.picbxSearching.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picbxSearching.TabIndex = 5;
            this.picbxSearching.TabStop = false;
            // 
            // treeResults
            // 
            this.treeResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeResults.Location = new System.Drawing.Point(2, 29);
            this.treeResults.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.treeResults.Name = "treeResults";
            this.treeResults.Size = new System.Drawing.Size(326, 156);
            this.treeResults.TabIndex = 6;
            this.treeResults.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeResults_NodeMouseClick);
            this.treeResults.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeResults_NodeMouseDoubleClick);
            this.treeResults.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeResults_KeyUp);
            // 
            // tlpLayout
            // 
            this.tlpLayout.ColumnCount = 1;
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpLayout.Controls.Add(this.treeResults, 0, 1);
            this.tlpLayout.Controls.Add(this.flpSearch, 0, 0);
            this.tlpLayout.Controls.Add(this.flpDialogButtons, 0, 3);
            this.tlpLayout.Controls.Add(this.dgvDisplay, 0, 2);
            this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpLayout.Location = new System.Drawing.Point(2, 3);
            this.tlpLayout.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tlpLayout.Name = "tlpLayout";
            this.tlpLayout.RowCount = 4;
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 141F));
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpLayout.Size = new System.Drawing.Size(330, 355);
            this.tlpLayout.TabIndex = 8;
            // 
            // flpSearch
            // 
            this.flpSearch.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.flpSearch.Controls.Add(this.picbxSearching);
            this.flpSearch.Controls.Add(this.lblSearchStatus);
            this.flpSearch.Location = new System.Drawing.Point(0, 0);
            this.flpSearch.Margin = new System.Windows.Forms.Padding(0);
            this.flpSearch.Name = "flpSearch";
            this.flpSearch.Size = new System.Drawing.Size(328, 29);
            this.flpSearch.TabIndex = 8;
            // 
            // lblSearchStatus
            // 
            this.lblSearchStatus.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSearchStatus.AutoSize = true;
            this.lblSearchStatus.Location = new System.Drawing.Point(29, 8);
            this.lblSearchStatus.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblSearchStatus.Name = "lblSearchStatus";
            this.lblSearchStatus.Size = new System.Drawing.Size(64, 13);
            this.lblSearchStatus.TabIndex = 6;
            this.lblSearchStatus.Text = "Searching...";
            // 
            // flpDialogButtons
            // 
            this.flpDialogButtons.Controls.Add(this.btnCancel);
            this.flpDialogButtons.Controls.Add(this.btnSelect);
            this.flpDialogButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpDialogButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flpDialogButtons.Location = new System.Drawing.Point(0, 326);
            this.flpDialogButtons.Margin = new System.Windows.Forms.Padding(0);
            this.flpDialogButtons.Name = "flpDialogButtons";
            this.flpDialogButtons.Size = new System.Drawing.Size(330, 29);
            this.flpDialogButtons.TabIndex = 7;
            // 
            // dgvDisplay
            // 
            this.dgvDisplay.AllowUserToAddRows = false;
            this.dgvDisplay.AllowUserToDeleteRows = false;
            this.dgvDisplay.AllowUserToResizeRows = false;
            this.dgvDisplay.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvDisplay.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDisplay.ColumnHeadersVisible = false;
            this.dgvDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvDisplay.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvDisplay.Location = new System.Drawing.Point(2, 188);
            this.dgvDisplay.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.dgvDisplay.MultiSelect = false;
            this.dgvDisplay.Name = "dgvDisplay";
            this.dgvDisplay.ReadOnly = true;
            this.dgvDisplay.RowHeadersVisible = false;
            this.dgvDisplay.Size = new System.Drawing.Size(326, 135);
            this.dgvDisplay.TabIndex = 9;
            // 
            // frmDeviceDiscovery
            // 
            this.AcceptButton = this.btnSelect;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(334, 361);
            this.ControlBox = false;
            this.Controls.Add(this.tlpLayout);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDeviceDiscovery";
            this.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Device Discovery";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmDeviceDiscovery_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.picbxSearching)).EndInit();
            this.tlpLayout.ResumeLayout(false);
            this.flpSearch.ResumeLayout(false);
            this.flpSearch.PerformLayout();
            this.flpDialogButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDisplay)).EndInit();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Structure to hold the results of a discovery scan
    /// </summary>
    public class DeviceDiscoveryResult
    {
        public Protocols Protocol;
        public string Name;
        /// <summary>
        /// These placeholders last only until DoWork overwrites them, because each of the four
        /// steps assigns all of these fields from the scan's values.
        /// </summary>
        public string Desc = "<no description>";
        public string Type = "<unknown type>";
        public string Address = "<unknown address>";
        public string Port = "<unknown port>";
        public string Interface = "<unknown interface>";
        public bool IsSerial = false;

        // Visuals
        public TreeNode DisplayTreeNode = null;

        /// <summary>
        /// The tree node is created once here with the name as its text, and later changes to Name
        /// do not update it. PopulateResultTree and the click handler both rely on this single node
        /// per result.
        /// </summary>
        public DeviceDiscoveryResult(Protocols Protocol, string Name)
        {
            this.Protocol = Protocol;
            this.Name = Name;

            // Generate visuals off the minimum result details
            this.DisplayTreeNode = new TreeNode(Name);
        }
    }
}
