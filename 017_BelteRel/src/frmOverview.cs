/*
 * Shows and edits one device's identity and network settings in a docked panel, and drives
 * connect, disconnect, discovery, heartbeat, backup and restore for that device. The constructor
 * fills every control from the KnightDevice and the WorkspaceManager's user level, then docks the
 * form on the right. Grid edits go through CellValueChanged handlers that write the value to the
 * device and then rebuild the whole grid from it. Each rebuild unhooks its handler first, so the
 * rebuild does not feed back into itself. Public Update methods let outside code refresh the view
 * when connection state, activity, progress, save timestamps or user level change.
 */
using KnightProto;
using BelneNo;
using WeifenLuo.WinFormsUI.Docking;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BelteRel
{
    public partial class frmOverview : KnightForm
    {
        /// <summary>
        /// The device this panel edits; every grid and button reads from or writes to it, so the
        /// grids mirror its current properties.
        /// </summary>
        private KnightDevice Device;

        /// <summary>
        /// InitializeComponent must run first because every Populate and Update call touches
        /// designer controls, and Device must be assigned before them because each of those calls
        /// reads it.
        /// </summary>
        public frmOverview(WorkspaceManager WorkspaceManager, KnightDevice Device) : base(WorkspaceManager)
        {
            InitializeComponent();
            this.Device = Device;
            this.PopulateInfoTable();
            this.PopulateNetworkTable();
            this.UpdateForUserLevel();
            this.PopulateRefreshRateSelector();
            this.UpdateHeartbeatCheckbox();
            this.UpdateNetworkActivityDisplay();
            this.UpdateLastSaveBackupTimestamps();
            this.Rename();

            // Docks the form on the right side of the main window's dock panel, so building the
            // form also makes it visible.
            this.Show(WorkspaceManager.MainForm.MainDock, DockState.DockRight);
        }

        public void Rename()
        {
            // The title follows the device name, e.g. a device named "Pump1" gives "Pump1 -
            // Overview".
            this.Text = this.Device.Name + " - Overview";
        }

        /// <summary>
        /// Re-evaluates everything that depends on the user level: the info table's read-only flags
        /// and, through UpdateNetworkControls, Restore visibility and the network table's read-only
        /// flags.
        /// </summary>
        public void UpdateForUserLevel()
        {
            this.PopulateInfoTable();
            this.UpdateNetworkControls();
        }

        /// <summary>
        /// Row indices of dgvInfo; they must match the order in which PopulateInfoTable adds rows,
        /// because both the builder and the change handler address rows by these values.
        /// </summary>
        enum DeviceInfoConfigurationRow
        {
            Name = 0,
            Type = 1,
            Description = 2,
        }
        /// <summary>
        /// Rebuilds the info grid: a gray read-only label column and a value column, with three
        /// rows in enum order. Value cells are editable only at Knight level; at every other level
        /// they are read-only and gray. Clearing CurrentCell at the end leaves no cell selected
        /// after the rebuild.
        /// </summary>
        public void PopulateInfoTable()
        {
            // Mono's Rows.Add raises CellValueChanged, whose handler rebuilds the table: not while building
            this.dgvInfo.CellValueChanged -= this.dgvInfo_CellValueChanged;
            this.dgvInfo.ColumnCount = 2;
            this.dgvInfo.Columns[0].ReadOnly = true;
            this.dgvInfo.Columns[0].DefaultCellStyle.BackColor = Color.LightGray;
            // Clearing first makes each call replace the rows instead of appending, which keeps
            // the enum indices pointing at the right rows.
            this.dgvInfo.Rows.Clear();
            this.dgvInfo.Rows.Add(new string[] { "Name", this.Device.Name });
            this.dgvInfo.Rows[(int)DeviceInfoConfigurationRow.Name].Cells[1].ReadOnly = this.WorkspaceManager.UserLevel != AccessLevel.Knight;   //Only knights can change names
            // The back color mirrors the read-only flag just set: white means editable, light gray
            // means locked.
            this.dgvInfo.Rows[(int)DeviceInfoConfigurationRow.Name].Cells[1].Style.BackColor = this.dgvInfo.Rows[(int)DeviceInfoConfigurationRow.Name].Cells[1].ReadOnly ? Color.LightGray : Color.White;
            this.dgvInfo.Rows.Add(new string[] { "Type", this.Device.Type });
            this.dgvInfo.Rows[(int)DeviceInfoConfigurationRow.Type].Cells[1].ReadOnly = this.WorkspaceManager.UserLevel != AccessLevel.Knight;   //Only knights can change types
            this.dgvInfo.Rows[(int)DeviceInfoConfigurationRow.Type].Cells[1].Style.BackColor = this.dgvInfo.Rows[(int)DeviceInfoConfigurationRow.Type].Cells[1].ReadOnly ? Color.LightGray : Color.White;
            this.dgvInfo.Rows.Add(new string[] { "Description", this.Device.Description });
            this.dgvInfo.Rows[(int)DeviceInfoConfigurationRow.Description].Cells[1].ReadOnly = this.WorkspaceManager.UserLevel != AccessLevel.Knight;   //Only knights can change descriptions
            this.dgvInfo.Rows[(int)DeviceInfoConfigurationRow.Description].Cells[1].Style.BackColor = this.dgvInfo.Rows[(int)DeviceInfoConfigurationRow.Description].Cells[1].ReadOnly ? Color.LightGray : Color.White;
            this.dgvInfo.CurrentCell = null;
            this.dgvInfo.CellValueChanged += this.dgvInfo_CellValueChanged;
        }

        /// <summary>
        /// Writes the edited value to the device according to the row that changed. A null cell
        /// value becomes an empty string, so clearing a cell stores "". Name changes go through
        /// DeviceManager.RenameDevice, while Type and Description are assigned on the device
        /// directly.
        /// </summary>
        private void dgvInfo_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            string value = (this.dgvInfo.Rows[e.RowIndex].Cells[1].Value == null) ? "" : this.dgvInfo.Rows[e.RowIndex].Cells[1].Value.ToString();

            switch (e.RowIndex)
            {
                case (int)DeviceInfoConfigurationRow.Name:
                    this.WorkspaceManager.ProjectManager.DeviceManager.RenameDevice(this.Device, value);
                    break;
                case (int)DeviceInfoConfigurationRow.Type:
                    this.Device.Type = value;
                    break;
                case (int)DeviceInfoConfigurationRow.Description:
                    this.Device.Description = value;
                    break;
                default:
                    break;
            }

            // Rebuilding shows what the device actually holds after the write, and making the
            // edited cell current again keeps the user on it. PopulateInfoTable unhooks this
            // handler while it rebuilds, so this call does not recurse.
            this.PopulateInfoTable();
            this.dgvInfo.CurrentCell = this.dgvInfo.Rows[e.RowIndex].Cells[1];
        }

        /// <summary>
        /// Order of rows in dgvNetCon; PopulateNetworkTable sets read-only flags on literal rows 0
        /// to 2 in this order, while the change handler dispatches on the label text.
        /// </summary>
        enum NetworkConfigurationRow
        {
            Protocol = 0,
            IPAddress = 1,
            Port = 2,
        }

        /// <summary>
        /// Labels of rows whose value cell is a combo box; the dirty-state handler checks this list
        /// to commit combo choices at once.
        /// </summary>
        List<string> NetworkConnectionComboBoxRowNames = new List<string>();
        /// <summary>
        /// Rebuilds the network grid as a Protocol combo row, an address row and a port row.
        /// Protocol is editable only for Knights, and only while the device is neither Connected
        /// nor Connecting; address and port lock on connection state alone, at every user level.
        /// </summary>
        private void PopulateNetworkTable()
        {
            this.dgvNetCon.CellValueChanged -= this.dgvNetCon_CellValueChanged;
            this.dgvNetCon.ColumnCount = 2;
            this.dgvNetCon.Columns[0].ReadOnly = true;
            this.dgvNetCon.Columns[0].DefaultCellStyle.BackColor = Color.LightGray;
            this.dgvNetCon.Rows.Clear();

            this.dgvNetCon.Rows.Add(new string[] { "Protocol", "" });
            DataGridViewComboBoxCell protocolComboBox = new DataGridViewComboBoxCell()
            {
                FlatStyle = FlatStyle.Flat,
            };
            // The combo offers a fixed set of six protocols by display name; if the device's
            // protocol name is not among them the value is null and the cell shows empty.
            protocolComboBox.Items.Add(ProtocolSelector.GetProtocolName(Protocols.ModbusTCP));
            protocolComboBox.Items.Add(ProtocolSelector.GetProtocolName(Protocols.EtherNetIP_AB));
            protocolComboBox.Items.Add(ProtocolSelector.GetProtocolName(Protocols.S7));
            protocolComboBox.Items.Add(ProtocolSelector.GetProtocolName(Protocols.SINAMICS));
            protocolComboBox.Items.Add(ProtocolSelector.GetProtocolName(Protocols.Profinet));
            protocolComboBox.Items.Add(ProtocolSelector.GetProtocolName(Protocols.U5K));
            protocolComboBox.Value = (protocolComboBox.Items.Contains(ProtocolSelector.GetProtocolName(this.Device.Protocol))) ? ProtocolSelector.GetProtocolName(this.Device.Protocol) : null;
            // Replaces the text cell created by Rows.Add with the combo cell, so only row 0's
            // value column is a drop-down.
            this.dgvNetCon.Rows[this.dgvNetCon.Rows.Count - 1].Cells[1] = protocolComboBox;
            this.NetworkConnectionComboBoxRowNames.Add(this.dgvNetCon.Rows[this.dgvNetCon.Rows.Count - 1].Cells[0].Value.ToString());
            this.dgvNetCon.Rows[0].Cells[1].ReadOnly = ((this.WorkspaceManager.UserLevel != AccessLevel.Knight) || (this.Device.ConnectionStatus == DeviceConnectionState.Connected)) || (this.Device.ConnectionStatus == DeviceConnectionState.Connecting);  //changing protocol only allowed for knights while not connected or connecting
            this.dgvNetCon.Rows[0].Cells[1].Style.BackColor = this.dgvNetCon.Rows[0].Cells[1].ReadOnly ? Color.LightGray : Color.White;


            // Example: a U5K device shows the labels "COM Port" and "Node Number", any other
            // protocol shows "IP Address" and "Port"; the change handler accepts either label for
            // the same property.
            string IpAddressRowName = "IP Address";
            switch(this.Device.Protocol)
            {
                case Protocols.U5K:
                    IpAddressRowName = "COM Port";
                    break;
            }
            // For a serial U5K drive this row holds the COM port, but the value is still stored in IPAddress.
            this.dgvNetCon.Rows.Add(new string[] { IpAddressRowName, this.Device.IPAddress });
            this.dgvNetCon.Rows[1].Cells[1].ReadOnly = (this.Device.ConnectionStatus == DeviceConnectionState.Connected) || (this.Device.ConnectionStatus == DeviceConnectionState.Connecting);  //ip address change disallowed if connected to device
            this.dgvNetCon.Rows[1].Cells[1].Style.BackColor = this.dgvNetCon.Rows[1].Cells[1].ReadOnly ? Color.LightGray : Color.White;
            string portRowName = "Port";
            switch(this.Device.Protocol)
            {
                case Protocols.U5K:
                    portRowName = "Node Number";
                    break;
            }
            // Port also holds the U5K node number.
            this.dgvNetCon.Rows.Add(new string[] { portRowName, this.Device.Port });
            this.dgvNetCon.Rows[2].Cells[1].ReadOnly = (this.Device.ConnectionStatus == DeviceConnectionState.Connected) || (this.Device.ConnectionStatus == DeviceConnectionState.Connecting);  //port change disallowed if connected to device
            this.dgvNetCon.Rows[2].Cells[1].Style.BackColor = this.dgvNetCon.Rows[2].Cells[1].ReadOnly ? Color.LightGray : Color.White;

            this.dgvNetCon.CurrentCell = null;
            this.dgvNetCon.CellValueChanged += this.dgvNetCon_CellValueChanged;
        }

        /// <summary>
        /// A combo cell normally commits only when it loses focus; committing as soon as it turns
        /// dirty makes CellValueChanged fire the moment a protocol is picked. The checks keep this
        /// to combo rows in the value column, so text cells still commit on leave.
        /// </summary>
        private void dgvNetCon_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (this.dgvNetCon.IsCurrentCellDirty)
            {
                string cellRowName = this.dgvNetCon.Rows[this.dgvNetCon.CurrentCell.RowIndex].Cells[0].Value.ToString();
                if (this.NetworkConnectionComboBoxRowNames.Contains(cellRowName) && this.dgvNetCon.CurrentCell.ColumnIndex == 1)
                {
                    this.dgvNetCon.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
        }

        /// <summary>
        /// Dispatches on the row's label text instead of its index because the address and port
        /// labels change with the protocol. The protocol text is turned back into a Protocols value
        /// by ProtocolSelector.GetProtocolByName.
        /// </summary>
        private void dgvNetCon_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {

            string name = this.dgvNetCon.Rows[e.RowIndex].Cells[0].Value.ToString();
            string value = (this.dgvNetCon.Rows[e.RowIndex].Cells[1].Value == null) ? "" : this.dgvNetCon.Rows[e.RowIndex].Cells[1].Value.ToString();

            switch (name)
            {
                case "Protocol":
                    this.Device.Protocol = ProtocolSelector.GetProtocolByName(value);
                    break;
                case "IP Address":
                case "COM Port":
                    this.Device.IPAddress = value;
                    break;
                case "Port":
                case "Node Number":
                case "Path":
                    this.Device.Port = value;
                    break;
                default:
                    break;
            }

            // Rebuilding after a protocol change is what swaps the labels, e.g. picking U5K turns
            // "IP Address" into "COM Port" at once; the edited cell is then made current again.
            this.PopulateNetworkTable();
            this.dgvNetCon.CurrentCell = this.dgvNetCon.Rows[e.RowIndex].Cells[1];
        }

        /// <summary>
        /// Maps the connection state onto the buttons and the status box. Connected turns Connect
        /// into Disconnect and enables Backup and Restore; Connecting and Disconnecting disable
        /// Connect and Search, show yellow, and leave the Connect text and Backup and Restore as
        /// they were. A state not listed changes nothing in the switch.
        /// </summary>
        public void UpdateNetworkControls()
        {
            switch (this.Device.ConnectionStatus)
            {
                case DeviceConnectionState.Disconnected:
                    this.btnConnect.Text = "Connect";
                    this.btnConnect.Enabled = true;
                    this.btnSearch.Enabled = true;
                    this.btnBackup.Enabled = false;
                    this.btnRestore.Enabled = false;
                    this.txtConStatus.BackColor = Color.Red;
                    this.txtConStatus.Text = "Disconnected";
                    break;
                case DeviceConnectionState.Connected:
                    this.btnConnect.Text = "Disconnect";
                    this.btnConnect.Enabled = true;
                    this.btnSearch.Enabled = false;
                    this.btnBackup.Enabled = true;
                    this.btnRestore.Enabled = true;
                    this.txtConStatus.BackColor = Color.LimeGreen;
                    this.txtConStatus.Text = "Connected";
                    break;
                case DeviceConnectionState.Disconnecting:
                    this.btnConnect.Enabled = false;
                    this.btnSearch.Enabled = false;
                    this.txtConStatus.BackColor = Color.Yellow;
                    this.txtConStatus.Text = "Disconnecting...";
                    break;
                case DeviceConnectionState.Connecting:
                    this.btnConnect.Enabled = false;
                    this.btnSearch.Enabled = false;
                    this.txtConStatus.BackColor = Color.Yellow;
                    this.txtConStatus.Text = "Connecting...";
                    break;
                case DeviceConnectionState.Disconnected_Lost:
                    this.btnConnect.Text = "Connect";
                    this.btnConnect.Enabled = true;
                    this.btnSearch.Enabled = true;
                    this.btnBackup.Enabled = false;
                    this.btnRestore.Enabled = false;
                    this.txtConStatus.BackColor = Color.Yellow;
                    this.txtConStatus.Text = "Connection Lost";
                    break;
                default:
                    break;
            }
            // Refresh repaints at once, so the new text and color show even if the UI thread stays
            // busy right after this call.
            this.btnConnect.Refresh();
            this.txtConStatus.Refresh();

            // Restore is shown only for Knight and Advanced levels; its Enabled state above still
            // follows the connection.
            this.btnRestore.Visible = this.WorkspaceManager.UserLevel == AccessLevel.Knight || this.WorkspaceManager.UserLevel == AccessLevel.Advanced;

            // Rebuilding the network table re-evaluates its read-only flags, e.g. address and port
            // lock as soon as the state becomes Connecting.
            this.PopulateNetworkTable();
        }

        /// <summary>
        /// Lists the device's refresh rates as strings and selects the active rate, or
        /// DefaultRefreshRate when the active rate is not among the listed values. Selecting an
        /// item here raises SelectedIndexChanged, which writes the shown value to
        /// ActiveRefreshRate.
        /// </summary>
        public void PopulateRefreshRateSelector()
        {
            this.cmbRefreshRate.Items.Clear();
            foreach (int ms in this.Device.RefreshRates)
                this.cmbRefreshRate.Items.Add(ms.ToString());
            this.cmbRefreshRate.Text = (this.cmbRefreshRate.Items.Contains(this.Device.ActiveRefreshRate.ToString()) ? this.Device.ActiveRefreshRate : this.Device.DefaultRefreshRate).ToString();
        }

        /// <summary>
        /// A selection that does not parse as an int leaves ActiveRefreshRate unchanged; focus then
        /// moves to the label, off the combo box.
        /// </summary>
        private void cmbRefreshRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            int selection;
            if (int.TryParse(this.cmbRefreshRate.Text, out selection))
            {
                this.Device.ActiveRefreshRate = selection;
            }
            this.lblRefreshRate.Focus();
        }

        /// <summary>
        /// Acts only when address, port and protocol are all set; otherwise the click does nothing.
        /// From Disconnected or Connection Lost it starts a connect, and from Connected it may ask
        /// before disconnecting. btnSearch_Click also calls this with null arguments, which the
        /// body never reads.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            //check that settings are valid
            if (this.Device.IPAddress != "" && this.Device.Port != "" && this.Device.Protocol != Protocols.None)
            {
                switch (this.Device.ConnectionStatus)
                {
                    case DeviceConnectionState.Disconnected:
                    case DeviceConnectionState.Disconnected_Lost:
                        this.Device.TriggerConnect();
                        break;
                    case DeviceConnectionState.Connected:
                        //user is trying to disconnect - check for uncommitted things
                        bool cancel = true;
                        // Despite its name, cancel is true when the disconnect should go ahead: it
                        // starts true and turns false if the user answers No.
                        if (this.Device.PendingNewValues)
                        {
                            cancel = FlexibleMessageBox.Show(this.WorkspaceManager.MainForm, "There are parameter changes that have not been downloaded. Disconnect anyway?", "Pending Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, Color.White) == DialogResult.Yes;
                        }

                        // The commit prompt appears only if the first prompt was skipped or
                        // answered Yes, and only for devices that define a commit step.
                        if (cancel && this.Device.CommitDefined && this.Device.UncommittedDownloads)
                        {
                            cancel = FlexibleMessageBox.Show(this.WorkspaceManager.MainForm, "There are downloads that have not been committed. Disconnect anyway?", "Uncommitted Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, Color.White) == DialogResult.Yes;
                        }

                        if (cancel)
                        {
                            this.Device.TriggerDisconnect(false);
                        }

                        break;
                    default:
                        break;
                }
            }
            this.lblRefreshRate.Focus();
        }

        /// <summary>
        /// Basic users are disconnected first and then told why. Knight and Advanced users choose,
        /// and only No disconnects, so Yes keeps the connection. Other levels get no prompt and no
        /// disconnect.
        /// </summary>
        public void HandleVersionValidationFailure()
        {
            switch(this.WorkspaceManager.UserLevel)
            {
                case AccessLevel.Basic:
                    //if basic user, can let them know there's a version mismatch, but can't allow them to just continue anyway
                    this.Device.TriggerDisconnect(false);
                    FlexibleMessageBox.Show(this.WorkspaceManager.MainForm, "The connected device is not compatible with this KSP.", "Version Validation", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White);
                    break;
                case AccessLevel.Knight:
                case AccessLevel.Advanced:
                    DialogResult advancedResult = FlexibleMessageBox.Show(this.WorkspaceManager.MainForm, "The connected device is not compatible with this KSP. Continue anyway?", "Version Validation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, Color.White);
                    switch(advancedResult)
                    {
                        case DialogResult.Yes:
                            break;
                        case DialogResult.No:
                            this.Device.TriggerDisconnect(false);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Opens modal discovery filtered to the device's name and type. On OK with a selection,
        /// Knights take over the found device's name, type, description and protocol, and every
        /// level takes its address and port. A connect is then tried at once, still gated by
        /// btnConnect_Click's check that address, port and protocol are set.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            string deviceName = this.Device.Name;
            List<string> allowedTypes = new List<string>();
            allowedTypes.Add(this.Device.Type);
            // Knights pass None to the discovery form; all other users search with the
            // device's current protocol.
            Protocols searchProtocol = (this.WorkspaceManager.UserLevel == AccessLevel.Knight) ? Protocols.None : this.Device.Protocol;
            frmDeviceDiscovery discoveryForm = new frmDeviceDiscovery(this.WorkspaceManager.MainForm, searchProtocol, deviceName, allowedTypes, false);
            DialogResult result = discoveryForm.ShowDialog();
            if (result == DialogResult.OK)
            {
                if (discoveryForm.SelectedDevice != null)
                {
                    if (this.WorkspaceManager.UserLevel == AccessLevel.Knight)  //only knights can edit devices
                    {
                        this.WorkspaceManager.ProjectManager.DeviceManager.RenameDevice(Device, discoveryForm.SelectedDevice.Name);
                        this.Device.Type = discoveryForm.SelectedDevice.Type;
                        this.Device.Description = discoveryForm.SelectedDevice.Desc;
                        // The info table is refreshed here because identity fields changed;
                        // PopulateNetworkTable below covers protocol, address and port.
                        this.PopulateInfoTable();
                        this.Device.Protocol = discoveryForm.SelectedDevice.Protocol;
                    }
                    
                    this.Device.IPAddress = discoveryForm.SelectedDevice.Address;
                    this.Device.Port = discoveryForm.SelectedDevice.Port;
                    this.PopulateNetworkTable();
                    this.btnConnect_Click(null, null);
                }
            }
        }

        /// <summary>
        /// Hidden when the device has no heartbeat or when its heartbeat is always on, since then
        /// there is nothing for the user to toggle.
        /// </summary>
        public void UpdateHeartbeatCheckbox()
        {
            this.chkbxHeartbeatActive.Checked = Device.HeartbeatActive;
            this.chkbxHeartbeatActive.Visible = Device.HeartbeatDefined && !Device.HeartbeatAlwaysActive;
        }

        /// <summary>
        /// The designer sets AutoCheck to false, so a click does not toggle the box by itself. This
        /// handler asks for confirmation, sets Device.HeartbeatActive, and then copies the device
        /// value into the box; answering No keeps the previous state.
        /// </summary>
        private void chkbxHeartbeatEnable_Click(object sender, EventArgs e)
        {
            if (!Device.HeartbeatActive)
            {
                DialogResult result = FlexibleMessageBox.Show(this.WorkspaceManager.MainForm, "Turning on the heartbeat signal will disable motion commands from the user program and allow manual control. Are you sure you want to enable the heartbeat signal?", "Heartbeat Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, Color.White);
                switch(result)
                {
                    case DialogResult.Yes:
                        Device.HeartbeatActive = true;
                        break;
                    case DialogResult.No:
                        Device.HeartbeatActive = false;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                DialogResult result = FlexibleMessageBox.Show(this.WorkspaceManager.MainForm, "Turning off the heartbeat signal will return motion control to the user program. Are you sure you want to turn off the heartbeat signal?", "Heartbeat Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, Color.White);
                switch (result)
                {
                    case DialogResult.Yes:
                        Device.HeartbeatActive = false;
                        break;
                    case DialogResult.No:
                        Device.HeartbeatActive = true;
                        break;
                    default:
                        break;
                }
            }

            chkbxHeartbeatActive.Checked = Device.HeartbeatActive;
        }

        /// <summary>
        /// Saves the project through FileManager; this handler refreshes nothing on the form.
        /// </summary>
        private void btnBackup_Click(object sender, EventArgs e)
        {
            this.WorkspaceManager.ProjectManager.FileManager.SaveProjectToLocalFile();
        }

        /// <summary>
        /// After Yes, the download runs only if the device is Connected at that moment, because the
        /// state can change while the prompt is open; otherwise the answer has no effect.
        /// </summary>
        private void btnRestore_Click(object sender, EventArgs e)
        {
            DialogResult result = FlexibleMessageBox.Show(this.WorkspaceManager.MainForm, "Download offline values for all parameters to device?", "Download Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, Color.White);
            if(result == DialogResult.Yes)
            {
                if(this.Device.ConnectionStatus == DeviceConnectionState.Connected)
                {
                    this.WorkspaceManager.ProjectManager.DownloadAllDeviceOfflineValues(this.Device);
                }
            }
        }

        /// <summary>
        /// Example: 12 operations in the last second shows "12 operations/second", on light gray
        /// while Connected and dark gray in any other state.
        /// </summary>
        public void UpdateNetworkActivityDisplay()
        {
            this.txtConActivity.Text = $"{this.Device.NetworkOperationsInLastSecond} operations/second";
            this.txtConActivity.BackColor = (this.Device.ConnectionStatus == DeviceConnectionState.Connected) ? Color.LightGray : Color.DarkGray;
            this.txtConActivity.Refresh();
        }

        /// <summary>
        /// Overlays a progress bar sized to cover the activity box at position 0,0. Zero or less
        /// removes it; a positive value creates the bar on first use and reuses that child
        /// afterwards. With the default ProgressBar range of 0 to 100, the value must stay at or
        /// below 100.
        /// </summary>
        public void UpdateNetworkProgressDisplay(int PercentageComplete)
        {
            if(PercentageComplete <= 0)
            {
                this.txtConActivity.Controls.Clear();
            }
            else
            {
                ProgressBar progressBar;
                if (this.txtConActivity.Controls.Count == 0)
                {
                    progressBar = new ProgressBar();
                    progressBar.Width = this.txtConActivity.Width;
                    progressBar.Height = this.txtConActivity.Height;
                    progressBar.Location = new Point(0, 0);
                    this.txtConActivity.Controls.Add(progressBar);
                }
                else
                {
                    progressBar = (ProgressBar)this.txtConActivity.Controls[0];
                }
                
                progressBar.Value = PercentageComplete;
            }
        }

        /// <summary>
        /// A null or empty timestamp from FileManager shows as "N/A", e.g. "Last Save: N/A" before
        /// any save.
        /// </summary>
        public void UpdateLastSaveBackupTimestamps()
        {
            this.lblLastSaveTimestamp.Text = "Last Save: " + (string.IsNullOrEmpty(this.WorkspaceManager.ProjectManager.FileManager.LastSaveTimestamp) ? "N/A" : this.WorkspaceManager.ProjectManager.FileManager.LastSaveTimestamp);
            this.lblLastBackupTimestamp.Text = "Backup: " + (string.IsNullOrEmpty(this.WorkspaceManager.ProjectManager.FileManager.LastBackupTimestamp) ? "N/A" : this.WorkspaceManager.ProjectManager.FileManager.LastBackupTimestamp);
        }

        /// <summary>
        /// The status box is read-only; when it would take focus, focus goes to the Connect button
        /// instead.
        /// </summary>
        private void txtConStatus_Enter(object sender, EventArgs e)
        {
            this.ActiveControl = this.btnConnect;
        }

        private void txtConActivity_Enter(object sender, EventArgs e)
        {
            this.ActiveControl = this.btnConnect;
        }

        /// <summary>
        /// Clears the selection once focus leaves the grid, so no highlighted cell stays visible.
        /// </summary>
        private void dgvInfo_Leave(object sender, EventArgs e)
        {
            Utilities.DeselectAllCells(this.dgvInfo);
        }

        private void dgvNetCon_Leave(object sender, EventArgs e)
        {
            Utilities.DeselectAllCells(this.dgvNetCon);
        }

        /// <summary>
        /// The same clearing for both grids when focus leaves the whole form.
        /// </summary>
        private void frmOverview_Leave(object sender, EventArgs e)
        {
            Utilities.DeselectAllCells(this.dgvInfo);
            Utilities.DeselectAllCells(this.dgvNetCon);
        }

        /// <summary>
        /// When the main MDI form is closing and the workspace still references this form, the
        /// close is cancelled. Any other close lets the form go and removes it from the workspace
        /// through RemoveFormRef. Cancel is reset to false first, so this check alone decides the
        /// outcome.
        /// </summary>
        private void frmOverview_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = false;
            if (e.CloseReason == CloseReason.MdiFormClosing && this.WorkspaceManager.FormHasWorkspaceNodeReference(this))
            {
                e.Cancel = true;
            }
            else
            {
                this.WorkspaceManager.RemoveFormRef(this);
            }
        }

        /// <summary>
        /// Disposes the designer's components container when disposing, then lets the base class
        /// release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
