using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BelteRel;
using KnightProto;
using klibDriveDiscoveryAgent;
using Xunit;

namespace Tests
{
    /// <summary>
    /// BelteRel's devices (017 KnightDevice, frmOverview, the data forms, discovery) against the
    /// stand-in drive on 127.0.0.1, in this process: frmMain, its WorkspaceManager and the forms
    /// it opens, driven through their handlers.
    /// </summary>
    [Collection("drive")]
    public class BelteRelDeviceTests : BelteRelSession
    {

        public BelteRelDeviceTests(DriveFixture drive)
        {
            Environment.SetEnvironmentVariable(DriveDiscover.Setting, "127.0.0.1");
        }

        static T Control<T>(Control form, string name) where T : Control => Field<T>(form, name);

        /// <summary>Clicks a button of the next message box; seen gets the box's text first.</summary>
        static void AnswerBox(string button, Action<string> seen = null) =>
            OnModal(f => ButtonOf(f, button) != null && f.GetType() == typeof(Form), f =>
            {
                seen?.Invoke(f.Text + ": " + string.Join(" ", Flatten(f).OfType<Label>().Select(l => l.Text)));
                ButtonOf(f, button).PerformClick();
            });

        /// <summary>frmMain as Main starts it, Knight level, a new project with one device.</summary>
        frmMain NewProjectWithDevice()
        {
            var f = NewProject();
            Call(f, "tsmiInsertDevice_Click", f, EventArgs.Empty);
            WaitFor(() => f.ProjectManager.DeviceManager.DeviceList.Count == 1, "the device");
            return f;
        }

        static KnightDevice Device(frmMain f) => f.ProjectManager.DeviceManager.DeviceList[0];

        static frmOverview OpenOverview(frmMain f)
        {
            var node = WM(f).WorkspaceNodesCollection.First(n => n.Type == WorkspaceNodeType.Device);
            WM(f).OpenKnightForm(node, false);
            Pump(100);
            return (frmOverview)node.FormRef;
        }

        static bool Logged(frmMain f, string text) { lock (WM(f).DebugLog.Entries) return WM(f).DebugLog.Entries.Any(e => e.Message.Contains(text)); }

        static void WaitState(KnightDevice d, DeviceConnectionState state) => WaitFor(() => d.ConnectionStatus == state, state.ToString());

        [Fact]
        public void OverviewEditsTheDeviceAndSearchFillsItFromTheChosenDrive()
        {
            var f = NewProjectWithDevice();
            var overview = OpenOverview(f);
            var device = Device(f);
            var info = Control<DataGridView>(overview, "dgvInfo");
            info.Rows[0].Cells[1].Value = "Press";
            info.Rows[1].Cells[1].Value = "Servo";
            info.Rows[2].Cells[1].Value = "Left press";
            var net = Control<DataGridView>(overview, "dgvNetCon");
            net.Rows[0].Cells[1].Value = "U5K";
            Assert.Equal("Node Number", net.Rows[2].Cells[0].Value);
            net.Rows[1].Cells[1].Value = "127.0.0.1";
            net.Rows[2].Cells[1].Value = "4001,1";
            Control<ComboBox>(overview, "cmbRefreshRate").SelectedItem = "100";
            Assert.Equal(new object[] { "Press", "Servo", "Left press", Protocols.U5K, "127.0.0.1", "4001,1", 100 },
                new object[] { device.Name, device.Type, device.Description, device.Protocol, device.IPAddress, device.Port, device.ActiveRefreshRate });
            Assert.Equal("Press - Overview", overview.Text);

            // Search lists what each scan found; the Modbus result is chosen although its name differs
            List<string> found = null;
            string warned = null;
            OnModal(m => m is frmDeviceDiscovery && Control<Label>(m, "lblSearchStatus").Text == "Search complete", m =>
            {
                var tree = Control<TreeView>(m, "treeResults");
                found = tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>().Select(c => n.Text + ": " + c.Text)).ToList();
                var modbus = tree.Nodes.Cast<TreeNode>().First(n => n.Text == "Modbus").Nodes[0];
                Call(m, "treeResults_NodeMouseClick", tree, new TreeNodeMouseClickEventArgs(modbus, MouseButtons.Left, 1, 0, 0));
                AnswerBox("Yes", t => warned = t);
                ButtonOf(m, "Select").PerformClick();
            });
            Call(overview, "btnSearch_Click", overview, EventArgs.Empty);
            Assert.Equal(new[] { "Modbus: Knight drive stand-in", "Siemens: Knight drive stand-in", "EtherNet/IP: Knight drive stand-in", "U5K: U5K node 1" }, found);
            Assert.StartsWith("Filter Mismatch", warned);
            Assert.Equal(new object[] { "Knight drive stand-in", "S&M SOLLERA", "Knight Servo Drive", Protocols.ModbusTCP, "127.0.0.1", "502" },
                new object[] { device.Name, device.Type, device.Description, device.Protocol, device.IPAddress, device.Port });

            // The chosen drive is connected at once
            WaitState(device, DeviceConnectionState.Connected);
            WaitFor(() => Control<TextBox>(overview, "txtConStatus").Text == "Connected", "the overview to show it");
            Assert.Equal("Disconnect", Control<Button>(overview, "btnConnect").Text);
            Call(overview, "btnConnect_Click", overview, EventArgs.Empty);
            WaitState(device, DeviceConnectionState.Disconnected);
        }

        [Fact]
        public void ConnectAndDisconnectOverEachProtocolAndAMissingDriveStaysDisconnected()
        {
            var f = NewProjectWithDevice();
            var overview = OpenOverview(f);
            var device = Device(f);
            var net = Control<DataGridView>(overview, "dgvNetCon");
            var status = Control<TextBox>(overview, "txtConStatus");
            foreach (var (protocol, address, port) in new[] { ("Modbus TCP", "127.0.0.1", "502"), ("S7", "127.0.0.1", "102,258,256"),
                ("SINAMICS", "127.0.0.1", "102"), ("EtherNet/IP AB", "127.0.0.1", "1,0"), ("Profinet", "127.0.0.1", "34964"), ("U5K", "127.0.0.1", "4001,1") })
            {
                net.Rows[0].Cells[1].Value = protocol;
                net.Rows[1].Cells[1].Value = address;
                net.Rows[2].Cells[1].Value = port;
                Call(overview, "btnConnect_Click", overview, EventArgs.Empty);
                WaitState(device, DeviceConnectionState.Connected);
                WaitFor(() => status.Text == "Connected", protocol + " shown connected");
                // Address and port are locked while connected
                Assert.True(net.Rows[1].Cells[1].ReadOnly, protocol);
                Call(overview, "btnConnect_Click", overview, EventArgs.Empty);
                WaitState(device, DeviceConnectionState.Disconnected);
                WaitFor(() => status.Text == "Disconnected", protocol + " shown disconnected");
            }

            // Nothing listens on 503: the failure goes to the debug log, the device stays disconnected
            net.Rows[0].Cells[1].Value = "Modbus TCP";
            net.Rows[2].Cells[1].Value = "503";
            Call(overview, "btnConnect_Click", overview, EventArgs.Empty);
            WaitFor(() => Logged(f, "Connection request failed"), "the failure");
            WaitState(device, DeviceConnectionState.Disconnected);
            WaitFor(() => status.Text == "Disconnected" && Control<Button>(overview, "btnConnect").Enabled, "the overview to show it");
        }

        /// <summary>A new array structure under the device's first data container (made if missing).</summary>
        static DataStructure Structure(frmMain f, string address, DataType type, int size)
        {
            var deviceNode = WM(f).WorkspaceNodesCollection.First(n => n.Type == WorkspaceNodeType.Device);
            if (Device(f).DataStructureContainers.Count == 0) WM(f).InsertWorkspaceNode(deviceNode, WorkspaceNodeType.DataStructureContainer);
            WM(f).InsertWorkspaceNode(deviceNode.ChildNodes[0], WorkspaceNodeType.DataStructure);
            var s = Device(f).DataStructureContainers[0].DataStructures.Last();
            s.Address = address;
            s.DataType = type;
            s.Size = size;
            return s;
        }

        static WorkspaceNode NodeOf(frmMain f, DataStructure s) =>
            WM(f).WorkspaceNodesCollection.First(n => n.Type == WorkspaceNodeType.DataStructure && n.Name == s.Name);

        static frmDataDisplay OpenDisplay(frmMain f, DataStructure s)
        {
            WM(f).OpenKnightForm(NodeOf(f, s), false);
            Pump(100);
            return (frmDataDisplay)NodeOf(f, s).FormRef;
        }

        static void ConnectModbus(KnightDevice device)
        {
            device.Protocol = Protocols.ModbusTCP;
            device.IPAddress = "127.0.0.1";
            device.Port = "502";
            device.TriggerConnect();
            WaitState(device, DeviceConnectionState.Connected);
        }

        /// <summary>The drive's Int16 registers from the address, read (and first written when values are given) by a client of its own.</summary>
        static string[] Registers(string address, int count, params double[] set)
        {
            var modbus = new ModbusComms.ModbusProtocol();
            modbus.Connect("127.0.0.1", "502");
            if (set.Length > 0) modbus.Set(new List<BelneNo.DriveVar> { ProtocolTests.Var(address, typeof(short), set) });
            var read = ProtocolTests.Var(address, typeof(short), new double[count]);
            modbus.Get(new List<BelneNo.DriveVar> { read });
            modbus.Disconnect();
            return read.ToStringArray();
        }

        static string[] Column(frmDataDisplay display, frmDataDisplay.ColumnIndex column) =>
            Control<DataGridView>(display, "dgvData").Rows.Cast<DataGridViewRow>().Select(r => (r.Cells[(int)column].Value ?? "").ToString()).ToArray();

        /// <summary>Types the text into the grid cell as a user does: edit, text, end of edit.</summary>
        static void Type(DataGridViewCell cell, string text)
        {
            cell.DataGridView.CurrentCell = cell;
            cell.DataGridView.BeginEdit(true);
            cell.DataGridView.EditingControl.Text = text;
            cell.DataGridView.EndEdit();
            Application.DoEvents();
        }

        /// <summary>Picks the element (by its tree path) in the next data element selector.</summary>
        static void Select(string path) =>
            OnModal(m => m is frmDataElementSelector, m =>
            {
                var tree = Flatten(m).OfType<TreeView>().First();
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(AllNodes).First(n => n.FullPath == path);
                ButtonOf(m, "OK").PerformClick();
            });

        static IEnumerable<TreeNode> AllNodes(TreeNode n) => new[] { n }.Concat(n.Nodes.Cast<TreeNode>().SelectMany(AllNodes));

        [Fact]
        public void DataDisplayReadsAndDownloadsWithinTheLimitsThenCommitsAndReverts()
        {
            var f = NewProjectWithDevice();
            var device = Device(f);
            var gains = Structure(f, "200", DataType.Int16, 3);
            gains.CommitRequired = true;
            gains.DataElements[0].UpperLimit = "100";
            Structure(f, "9000", DataType.Int16, 1);

            // Commit writes 1 to the drive's command register, revert 2
            OnModal(m => m is frmCommitRevertConfig, m =>
            {
                Control<CheckBox>(m, "chkbxCommitEnabled").Checked = true;
                Select("Device 1\\Data Container 1\\Structure 2\\[0] ");
                Call(m, "txtbxCommitParameter_MouseDown", m, null);
                Control<TextBox>(m, "txtbxCommitValue").Text = "1";
                Control<CheckBox>(m, "chkbxRevertEnabled").Checked = true;
                Select("Device 1\\Data Container 1\\Structure 2\\[0] ");
                Call(m, "txtbxRevertParameter_MouseDown", m, null);
                Control<TextBox>(m, "txtbxRevertValue").Text = "2";
                ButtonOf(m, "OK").PerformClick();
            });
            device.ConfigureCommitRevert();
            Assert.True(device.CommitDefined && device.RevertDefined);

            Registers("200", 3, 5, 6, 7);
            var display = OpenDisplay(f, gains);
            ConnectModbus(device);
            WaitFor(() => Column(display, frmDataDisplay.ColumnIndex.Online).SequenceEqual(new[] { "5", "6", "7" }), "the online values");

            // Above the upper limit a new value is an error, not a pending download
            var grid = Control<DataGridView>(display, "dgvData");
            var cell = grid.Rows[0].Cells[(int)frmDataDisplay.ColumnIndex.New];
            Type(cell, "150");
            Assert.Equal(System.Drawing.Color.DimGray, cell.Style.BackColor);
            Assert.False(device.PendingNewValues);
            Type(cell, "42");
            Assert.Equal(System.Drawing.Color.Yellow, cell.Style.BackColor);
            Assert.Equal(System.Drawing.Color.Yellow, Control<Button>(display, "btnDownload").BackColor);

            Call(display, "btnDownload_Click", display, EventArgs.Empty);
            WaitFor(() => Registers("200", 1)[0] == "42" && Column(display, frmDataDisplay.ColumnIndex.Online)[0] == "42", "the download");
            WaitFor(() => Control<Button>(display, "btnCommit").BackColor == System.Drawing.Color.Yellow, "the commit to be asked for");
            // Closing the project asks about the download that is not committed
            string asked = null;
            AnswerBox("No", seen => asked = seen);
            Call(f, "tsmiCloseProject_Click", f, EventArgs.Empty);
            WaitFor(() => asked != null, "the close prompt");
            Assert.StartsWith("Uncommitted Changes", asked);
            Call(display, "btnCommit_Click", display, EventArgs.Empty);
            WaitFor(() => !device.UncommittedDownloads && Control<Button>(display, "btnCommit").BackColor != System.Drawing.Color.Yellow, "the commit");

            // A download that is reverted goes back to the committed value
            Type(cell, "43");
            Call(display, "btnDownload_Click", display, EventArgs.Empty);
            WaitFor(() => Registers("200", 1)[0] == "43", "the second download");
            Call(display, "btnRevert_Click", display, EventArgs.Empty);
            WaitFor(() => Registers("200", 1)[0] == "42" && Column(display, frmDataDisplay.ColumnIndex.Online)[0] == "42", "the revert");

            // A commit that the drive never acknowledges ends with a disconnect
            Registers("9100", 1, 0);
            Structure(f, "9100", DataType.Int16, 1);
            OnModal(m => m is frmCommitRevertConfig, m =>
            {
                Select("Device 1\\Data Container 1\\Structure 3\\[0] ");
                Call(m, "txtbxCommitParameter_MouseDown", m, null);
                ButtonOf(m, "OK").PerformClick();
            });
            device.ConfigureCommitRevert();
            WaitFor(() => device.CommitDataLink.DataElement.ClientDataInitialized, "the commit parameter to be read");
            Call(display, "btnCommit_Click", display, EventArgs.Empty);
            WaitFor(() => Registers("9100", 1)[0] == "1", "the commit command");
            var overview = OpenOverview(f);
            Call(overview, "btnConnect_Click", overview, EventArgs.Empty);
            WaitState(device, DeviceConnectionState.Disconnected);
        }

        /// <summary>Types a path into the next save/open file dialog and confirms it.</summary>
        static void AnswerFile(string path) =>
            OnModal(m => ButtonOf(m, "Save") != null || ButtonOf(m, "Open") != null, m =>
            {
                Flatten(m).OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = path;
                (ButtonOf(m, "Save") ?? ButtonOf(m, "Open")).PerformClick();
            });

        [Fact]
        public void OfflineValuesLoadAsNewValuesAndBackUpAndRestoreTheDrive()
        {
            var f = NewProjectWithDevice();
            var device = Device(f);
            var speeds = Structure(f, "300", DataType.Int16, 2);
            Registers("300", 2, 11, 12);
            var display = OpenDisplay(f, speeds);
            var grid = Control<DataGridView>(display, "dgvData");

            // Offline values are entered while disconnected, then loaded as new values and downloaded
            Assert.True(grid.Columns[(int)frmDataDisplay.ColumnIndex.Offline].Visible);
            Type(grid.Rows[0].Cells[(int)frmDataDisplay.ColumnIndex.Offline], "21");
            Type(grid.Rows[1].Cells[(int)frmDataDisplay.ColumnIndex.Offline], "22");
            ConnectModbus(device);
            WaitFor(() => Column(display, frmDataDisplay.ColumnIndex.Online).SequenceEqual(new[] { "11", "12" }), "the online values");
            Call(display, "btnLoadNewFromFile_Click", display, EventArgs.Empty);
            Assert.Equal(new[] { "21", "22" }, Column(display, frmDataDisplay.ColumnIndex.New));
            Call(display, "btnDownload_Click", display, EventArgs.Empty);
            WaitFor(() => Registers("300", 2).SequenceEqual(new[] { "21", "22" }), "the download");

            // Backup: the drive's values become the offline values of the saved project
            Registers("300", 2, 31, 32);
            var overview = OpenOverview(f);
            string ksp = System.IO.Path.Combine(Repo.NewFolder(), "backup.ksp");
            AnswerFile(ksp);
            Call(overview, "btnBackup_Click", overview, EventArgs.Empty);
            WaitFor(() => System.IO.File.Exists(ksp) && f.ProjectManager.FileManager.LastBackupTimestamp != "", "the backup");
            Assert.Equal(new[] { "31", "32" }, speeds.DataElements.Select(e => e.OfflineValue));
            var saved = ProjectXml(ksp).Descendants("_1").First();
            Assert.Equal("32", saved.Attribute("Value").Value);

            // Restore downloads the offline values that differ from the drive's
            Registers("300", 2, 0, 0);
            WaitFor(() => Column(display, frmDataDisplay.ColumnIndex.Online).SequenceEqual(new[] { "0", "0" }), "the drive's change");
            AnswerBox("Yes");
            Call(overview, "btnRestore_Click", overview, EventArgs.Empty);
            WaitFor(() => Registers("300", 2).SequenceEqual(new[] { "31", "32" }), "the restore");

            // A restore that cannot read the drive loses the connection instead of hanging on it
            Structure(f, "65535", DataType.Int32, 1);
            AnswerBox("Yes");
            Call(overview, "btnRestore_Click", overview, EventArgs.Empty);
            WaitState(device, DeviceConnectionState.Disconnected_Lost);
        }

        /// <summary>Saves the project to the file, closes it and opens the file again.</summary>
        static void SaveCloseOpen(frmMain f, string ksp)
        {
            AnswerFile(ksp);
            Call(f, "tsmiSaveToFile_Click", f, EventArgs.Empty);
            WaitFor(() => System.IO.File.Exists(ksp) && !f.ProjectManager.FileManager.UnsavedChanges, "the save");
            Call(f, "tsmiCloseProject_Click", f, EventArgs.Empty);
            WaitFor(() => !f.ProjectManager.FileManager.ProjectIsOpened && WM(f).TreeForm == null, "the close");
            AnswerFile(ksp);
            f.tsmiOpenFromFile_Click(f, EventArgs.Empty);
            WaitFor(() => f.ProjectManager.FileManager.ProjectIsOpened && WM(f).TreeForm != null, "the open");
        }

        [Fact]
        public void DataStructureConfigIsSavedAndOpensAgainWithTheProject()
        {
            var f = NewProjectWithDevice();
            var s = Structure(f, "", DataType.Float, 1);
            string[][] rows = null;
            OnModal(m => m is frmDataConfig, m =>
            {
                Control<ComboBox>(m, "cmbxType").SelectedItem = "Collection";
                Control<NumericUpDown>(m, "nudSize").Value = 2;
                Control<TextBox>(m, "txtPageID").Text = "7";
                Control<CheckBox>(m, "chkbxCommitRequired").Checked = true;
                ButtonOf(m, "Apply").PerformClick();
                var grid = Control<DataGridView>(m, "dgvElements");
                foreach (var (row, cells) in new[] { (0, new[] { "Speed", "500", "Int32", "RW", "Numeric", "Decimal", "0", "3000", "1500" }),
                    (1, new[] { "Enable", "510", "Int16", "RO", "Toggle", "Decimal", "", "", "1" }) })
                    for (int c = 0; c < cells.Length; c++) Type(grid.Rows[row].Cells[c + 1], cells[c]);
                ButtonOf(m, "Apply").PerformClick();
                ButtonOf(m, "Close").PerformClick();
            });
            WM(f).OpenKnightForm(NodeOf(f, s), true);
            Assert.Equal(new object[] { DataStructureType.Collection, 2, "7", true }, new object[] { s.Type, s.Size, s.PageID, s.CommitRequired });
            var speed = s.DataElements[0];
            Assert.Equal(new object[] { "Speed", "500", DataType.Int32, "0", "3000", "1500" }, new object[] { speed.Description, speed.Address, speed.DataType, speed.LowerLimit, speed.UpperLimit, speed.OfflineValue });

            // Reopened with the project, the config form shows the same
            SaveCloseOpen(f, System.IO.Path.Combine(Repo.NewFolder(), "config.ksp"));
            s = Device(f).DataStructureContainers[0].DataStructures[0];
            OnModal(m => m is frmDataConfig, m =>
            {
                rows = Control<DataGridView>(m, "dgvElements").Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => (c.Value ?? "").ToString()).ToArray()).ToArray();
                Assert.Equal("7", Control<TextBox>(m, "txtPageID").Text);
                Assert.Equal("Collection", Control<ComboBox>(m, "cmbxType").SelectedItem);
                ButtonOf(m, "Close").PerformClick();
            });
            WM(f).OpenKnightForm(NodeOf(f, s), true);
            Assert.Equal(new[] { "0", "Speed", "500", "Int32", "RW", "Numeric", "Decimal", "0", "3000", "1500" }, rows[0]);
            Assert.Equal(new[] { "1", "Enable", "510", "Int16", "RO", "Toggle", "Decimal", "", "", "1" }, rows[1]);
            Assert.True(s.CommitRequired);
        }

        [Fact]
        public void VersionValidationIsCheckedOnConnect()
        {
            var f = NewProjectWithDevice();
            var device = Device(f);
            Structure(f, "600", DataType.Int16, 1);
            OnModal(m => m is frmVersionValidationConfig, m =>
            {
                Call(m, "btnAddInput_Click", m, EventArgs.Empty);
                Select("Device 1\\Data Container 1\\Structure 1\\[0] ");
                Call(m, "dgvInputs_CellMouseClick", m, new DataGridViewCellMouseEventArgs(1, 0, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
                Type(Control<DataGridView>(m, "dgvExpressions").Rows[0].Cells[1], "I1 = 7");
                ButtonOf(m, "OK").PerformClick();
            });
            device.ConfigureVersionValidation();
            Assert.Equal("I1 = 7", device.VersionValidationExpression);
            var overview = OpenOverview(f);

            // Version 7 passes
            Registers("600", 1, 7);
            ConnectModbus(device);
            Pump(500);
            Assert.Equal(DeviceConnectionState.Connected, device.ConnectionStatus);
            device.TriggerDisconnect(false);
            WaitState(device, DeviceConnectionState.Disconnected);

            // Version 8 does not: the Knight level is asked, and No disconnects
            string asked = null;
            AnswerBox("No", t => asked = t);
            Registers("600", 1, 8);
            device.TriggerConnect();
            WaitFor(() => asked != null, "the question");
            Assert.Equal("Version Validation: The connected device is not compatible with this KSP. Continue anyway?", asked);
            WaitState(device, DeviceConnectionState.Disconnected);

            // An expression that does not give true or false is reported, and fails (the question
            // opens over the report)
            device.VersionValidationExpression = "I1 +";
            string error = null;
            AnswerBox("No", t => AnswerBox("OK", e => error = e));
            device.TriggerConnect();
            WaitFor(() => error != null, "the error");
            Assert.Equal("Version Validation Error: Failed to evaluate expression: 8 +", error);
            WaitState(device, DeviceConnectionState.Disconnected);
        }

        [Fact]
        public void RefreshRatesHeartbeatAndFocusedPageFeedback()
        {
            var f = NewProjectWithDevice();
            var device = Device(f);
            var overview = OpenOverview(f);
            OnModal(m => m is frmRefreshRateConfig, m =>
            {
                Control<TextBox>(m, "txtRates").Text = "1000, 50, 250";
                Control<TextBox>(m, "txtDefault").Text = "250";
                ButtonOf(m, "OK").PerformClick();
            });
            device.ConfigureRefreshRates();
            Assert.Equal(new object[] { "50", "250", "1000" }, Control<ComboBox>(overview, "cmbRefreshRate").Items.Cast<object>());
            Assert.Equal(250, device.ActiveRefreshRate);

            var heartbeat = Structure(f, "700", DataType.Int16, 1);
            var page = Structure(f, "710", DataType.Int16, 1);
            page.PageID = "7";
            OnModal(m => m is frmHeartbeatConfig, m =>
            {
                Control<CheckBox>(m, "chkbxEnabled").Checked = true;
                Select("Device 1\\Data Container 1\\Structure 1\\[0] ");
                Call(m, "txtbxParameter_MouseDown", m, null);
                Control<TextBox>(m, "txtbxInterval").Text = "100";
                ButtonOf(m, "OK").PerformClick();
            });
            device.ConfigureHeartbeat();
            OnModal(m => m is frmFocusedPageFeedbackConfig, m =>
            {
                Control<CheckBox>(m, "chkbxEnabled").Checked = true;
                Select("Device 1\\Data Container 1\\Structure 2\\[0] ");
                Call(m, "txtbxParameter_MouseDown", m, null);
                Control<TextBox>(m, "txtbxInterval").Text = "100";
                ButtonOf(m, "OK").PerformClick();
            });
            device.ConfigureFocusedPageFeedback();
            Assert.True(device.HeartbeatDefined && device.FocusedPageFeedbackDefined);
            var active = Control<CheckBox>(overview, "chkbxHeartbeatActive");
            Assert.True(active.Visible);

            // Switched on from the overview, the heartbeat toggles its parameter on the drive
            Registers("700", 1, 0);
            ConnectModbus(device);
            AnswerBox("Yes");
            Call(overview, "chkbxHeartbeatEnable_Click", overview, EventArgs.Empty);
            Assert.True(active.Checked);
            var seen = new HashSet<string>();
            WaitFor(() => seen.Add(Registers("700", 1)[0]) && seen.SetEquals(new[] { "0", "1" }), "the heartbeat");

            // The focused data page's ID goes to the drive, and 0 when it disconnects
            var display = OpenDisplay(f, page);
            Call(display, "frmDataDisplay_Enter", display, EventArgs.Empty);
            WaitFor(() => Registers("710", 1)[0] == "7", "the page feedback");
            device.TriggerDisconnect(false);
            WaitState(device, DeviceConnectionState.Disconnected);
            Assert.Equal("0", Registers("710", 1)[0]);
            Assert.False(active.Checked);
        }

        [Fact]
        public void QuickViewAndDataTraceShowWhatIsPolledFromTheDrive()
        {
            var f = NewProjectWithDevice();
            var device = Device(f);
            var s = Structure(f, "800", DataType.Int16, 2);
            s.DataElements[0].Description = "Speed";
            Registers("800", 2, 12, 34);
            var quickNode = WM(f).WorkspaceNodesCollection.First(n => n.Type == WorkspaceNodeType.QuickView);
            OnModal(m => m is frmQuickViewConfig, m =>
            {
                Call(m, "btnAddQuickViewRow_Click", m, EventArgs.Empty);
                Select("Device 1\\Data Container 1\\Structure 1\\[0] Speed");
                Call(m, "dgvQuickViewConfig_CellClick", m, new DataGridViewCellEventArgs(0, 0));
                Call(m, "btnUpdateQuickView_Click", m, EventArgs.Empty);
                m.Close();
            });
            WM(f).OpenKnightForm(quickNode, true);
            WM(f).OpenKnightForm(quickNode, false);
            var quick = Flatten(quickNode.FormRef).OfType<DataGridView>().First();
            ConnectModbus(device);
            WaitFor(() => quick.Rows[0].Cells[0].Value as string == "Speed" && quick.Rows[0].Cells[1].Value as string == "12", "the quick view");

            // A trace collection of both elements, the second in red
            var traceNode = WM(f).WorkspaceNodesCollection.First(n => n.Type == WorkspaceNodeType.DataTrace);
            OnModal(m => m is frmDataTraceConfig, m =>
            {
                Call(m, "btnAddTraceCollection_Click", m, EventArgs.Empty);
                var grid = Control<DataGridView>(m, "dgvDataTraceConfig");
                Type(grid.Rows[0].Cells[0], "Run");
                Type(grid.Rows[0].Cells[1], "2");
                foreach (var (row, element) in new[] { (1, "[0] Speed"), (2, "[1] ") })
                {
                    // A click makes the cell current, then the selector opens
                    grid.CurrentCell = grid.Rows[row].Cells[2];
                    Select("Device 1\\Data Container 1\\Structure 1\\" + element);
                    Call(m, "dgvDataTraceConfig_CellClick", m, new DataGridViewCellEventArgs(2, row));
                }
                Type(grid.Rows[2].Cells[4], "Torque");
                Call(m, "btnUpdateStructures_Click", m, EventArgs.Empty);
                m.Close();
            });
            WM(f).OpenKnightForm(traceNode, true);
            var run = f.ProjectManager.DataTraceCollections.Single();
            Assert.Equal(new[] { "Speed", "Torque" }, run.TraceElements.Select(e => e.Description_Display));
            run.TraceElements[1].TraceColor = System.Drawing.Color.Red;

            // The trace reads the drive while it runs: a change on the drive shows in the plot
            WM(f).OpenKnightForm(traceNode, false);
            var trace = (frmDataTrace)traceNode.FormRef;
            Call(trace, "btnStartStop_Click", trace, EventArgs.Empty);
            Assert.True(WM(f).DataTraceRunning);
            WaitFor(() => run.TraceElements[1].DataPoints.Count >= 3, "points");
            Registers("800", 2, 56, 78);
            WaitFor(() => run.TraceElements[1].DataPoints.Any(p => p.Y == 78), "the drive's change");
            Call(trace, "btnStartStop_Click", trace, EventArgs.Empty);
            Assert.False(WM(f).DataTraceRunning);
            Pump(300);
            var key = Flatten(trace).OfType<DataGridView>().First();
            Assert.Equal(new[] { "Speed", "12", "56", "Torque", "34", "78" },
                key.Rows.Cast<DataGridViewRow>().SelectMany(r => new[] { r.Cells[1].Value, r.Cells[2].Value, r.Cells[3].Value }).Cast<string>());
            var plot = Flatten(trace).OfType<OxyPlot.WindowsForms.PlotView>().First();
            Assert.Equal(run.TraceElements[1].DataPoints.Count, ((OxyPlot.Series.LineSeries)plot.Model.Series[1]).Points.Count);
            using (var image = new System.Drawing.Bitmap(plot.Width, plot.Height))
            {
                plot.DrawToBitmap(image, new System.Drawing.Rectangle(0, 0, plot.Width, plot.Height));
                Assert.Contains(Enumerable.Range(0, image.Width * image.Height), i => image.GetPixel(i % image.Width, i / image.Width).ToArgb() == System.Drawing.Color.Red.ToArgb());
            }
        }

        [Fact]
        public void LimitsAndAccessDecideWhatTheDownloadQueueWrites()
        {
            var f = NewProjectWithDevice();
            var device = Device(f);
            var s = Structure(f, "", DataType.Int16, 1);
            s.Type = DataStructureType.Collection;
            s.Size = 2;
            var (speed, status) = (s.DataElements[0], s.DataElements[1]);
            speed.DataType = status.DataType = DataType.Int16;
            speed.Address = "900";
            status.Address = "901";
            status.Access = DataAccessLevel.RO;
            speed.LowerLimit = "0";
            speed.UpperLimit = "10";
            status.UpperLimit = "10";

            // Offline values outside the limits are refused; read-only elements have no limits
            speed.OfflineValue = "5";
            speed.OfflineValue = "11";
            speed.OfflineValue = "-1";
            Assert.Equal("5", speed.OfflineValue);
            Assert.True(Logged(f, "Invalid value"));
            Assert.Equal("", status.UpperLimit);

            Registers("900", 2, 1, 2);
            ConnectModbus(device);
            device.AddElementsToUploadQueue(s.DataElements);
            WaitFor(() => speed.OnlineValue == "1" && status.OnlineValue == "2", "the values");

            // Out of limits a new value is no pending download; a read-only element takes none
            speed.NewValue = "11";
            Assert.True(speed.NewValueLimitError);
            Assert.False(speed.PendingNewValue);
            status.NewValue = "3";
            Assert.Equal("", status.NewValue);

            // The queue (an element queued twice is held once) writes the pending value, and not to
            // the read-only element
            speed.NewValue = "7";
            device.AddElementToDownloadQueue(speed);
            device.AddElementToDownloadQueue(speed);
            device.AddElementToDownloadQueue(status);
            WaitFor(() => device.DownloadQueueEmpty && speed.NewValue == "", "the download");
            Assert.Equal(new[] { "7", "2" }, Registers("900", 2));
        }

        static System.Xml.Linq.XElement ProjectXml(string ksp)
        {
            using (var zip = System.IO.Compression.ZipFile.OpenRead(ksp))
            using (var s = zip.GetEntry("Knight_Servo_Project_Main.xml").Open())
                return System.Xml.Linq.XElement.Load(s);
        }

        static string Show(List<Drive> found) =>
            string.Join(";", found.Select(d => string.Join("|", d.Name, d.Type, d.Desc, d.Address, d.Port, d.Interface, d.IsSerial)));

        [Fact]
        public void EachScanAsksWithItsProtocolAndFindsTheDrive()
        {
            Knight.Win32.PlatformSupportFunctions.Initialize();
            Assert.Equal("Knight drive stand-in|Knight Servo Drive|Knight Servo Ethernet|127.0.0.1|502|lo|False", Show(DriveDiscover.GetModbusDevices()));
            Assert.Equal("Knight drive stand-in|Knight Servo Drive|Knight Servo S7|127.0.0.1|102,258,256|lo|False", Show(DriveDiscover.GetSiemensDevices()));
            Assert.Equal("Knight drive stand-in|AC Drive|Vendor 65535, product 1, revision 1.1|127.0.0.1|1,0|lo|False", Show(DriveDiscover.GetEthIPDevices()));
            Assert.Equal("U5K node 1|U5K|U5K drive behind 127.0.0.1:4001|127.0.0.1|4001,1|lo|False", Show(DriveDiscover.GetU5KDevices()));
            // Only the addresses of the setting are asked
            Environment.SetEnvironmentVariable(DriveDiscover.Setting, "127.0.0.2");
            Assert.Empty(DriveDiscover.GetModbusDevices());
        }
    }
}
