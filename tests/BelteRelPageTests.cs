using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BelteRel;
using BelneNo;
using ModbusComms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests
{
    /// <summary>
    /// BelteRel's custom pages (017) in this process: frmCustomPageDisplay on projects built here,
    /// its elements against the stand-in drive, and the designer frmCustomPageConfig with its
    /// dialogs, through the handlers their controls run.
    /// </summary>
    [Collection("drive")]
    public class BelteRelPageTests : BelteRelSession
    {
        readonly string dir = Repo.NewFolder();

        public BelteRelPageTests(DriveFixture drive) { }

        static void WaitFor(Func<bool> done, string what)
        {
            var sw = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(sw.ElapsedMilliseconds < 30000, "timed out waiting for " + what);
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(o, args);

        static void Click(object o, string handler) => Call(o, handler, o, EventArgs.Empty);

        static T Find<T>(Control f, string name) where T : Control => Flatten(f).OfType<T>().First(c => c.Name == name);

        /// <summary>A Modbus TCP device at the stand-in drive, with one data container holding one structure.</summary>
        static KnightDevice ModbusDeviceWithStructure(frmMain f)
        {
            Insert(f, null, WorkspaceNodeType.Device);
            var device = f.ProjectManager.DeviceManager.DeviceList[0];
            device.Protocol = KnightProto.Protocols.ModbusTCP;
            device.IPAddress = "127.0.0.1";
            device.Port = "502,1";
            Insert(f, "Device 1", WorkspaceNodeType.DataStructureContainer);
            Insert(f, "Device 1\\Data Container 1", WorkspaceNodeType.DataStructure);
            return device;
        }

        static WorkspaceNode Node(frmMain f, string path) =>
            WM(f).WorkspaceNodesCollection.First(n => n.TreeNodeRef?.FullPath == path);

        static void Insert(frmMain f, string parent, WorkspaceNodeType type)
        {
            WM(f).InsertWorkspaceNode(parent == null ? null : Node(f, parent), type);
            Pump(50);
        }

        static CustomPage PageOf(frmMain f, string path) => f.ProjectManager.GetCustomPage(Node(f, path));

        void SaveCloseOpen(frmMain f, string name)
        {
            string ksp = Path.Combine(dir, name);
            OnModal(m => Flatten(m).OfType<Button>().Any(b => b.Text.Replace("&", "") == "Save"), m =>
            {
                Flatten(m).OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = ksp;
                ButtonOf(m, "Save").PerformClick();
            });
            Click(f, "tsmiSaveToFile_Click");
            WaitFor(() => File.Exists(ksp) && !f.ProjectManager.FileManager.UnsavedChanges, "the save");
            Click(f, "tsmiCloseProject_Click");
            WaitFor(() => !f.ProjectManager.FileManager.ProjectIsOpened && WM(f).StartPageForm.Visible, "the close");
            OnModal(m => Flatten(m).OfType<Button>().Any(b => b.Text.Replace("&", "") == "Open"), m =>
            {
                Flatten(m).OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = ksp;
                ButtonOf(m, "Open").PerformClick();
            });
            f.tsmiOpenFromFile_Click(f, EventArgs.Empty);
            WaitFor(() => f.ProjectManager.FileManager.ProjectIsOpened && WM(f).TreeForm != null, "the project to open");
            Pump(200);
        }

        static frmCustomPageDisplay DisplayOf(frmMain f, string path) => (frmCustomPageDisplay)Node(f, path).FormRef;

        [Fact]
        public void StartPageOpensDockedAndTheHmiFullScreen()
        {
            var f = NewProject();
            Insert(f, null, WorkspaceNodeType.HMIPageContainer);
            Insert(f, "HMI 1", WorkspaceNodeType.CustomPage);
            Insert(f, null, WorkspaceNodeType.StandardPageContainer);
            Insert(f, "Page Container 1", WorkspaceNodeType.CustomPage);
            f.ProjectManager.CustomPageContainers.First(c => c.Name == "HMI 1").StartPageName = "Page 1";

            // Set Start Page picks the standard page in the page selector
            OnModal(m => m is frmPageSelector, m =>
            {
                var containers = Find<ComboBox>(m, "cmbxPageContainerSelector");
                containers.SelectedIndex = containers.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == "Page Container 1");
                var pages = Find<ComboBox>(m, "cmbxPageSelector");
                pages.SelectedIndex = pages.Items.IndexOf("Page 1");
                ButtonOf(m, "OK").PerformClick();
            });
            Click(f, "tsmiSetStartPage_Click");
            SaveCloseOpen(f, "start.ksp");

            // The start page opened with the project, docked; the user cannot close it
            var start = DisplayOf(f, "Page Container 1\\Page 1");
            Assert.Equal(DockState.Document, start.DockState);
            start.Close();
            Pump(100);
            Assert.False(start.IsDisposed);
            Assert.Same(start, Node(f, "Page Container 1\\Page 1").FormRef);

            // Opening the HMI shows its start page full screen
            WM(f).OpenKnightForm(Node(f, "HMI 1"), false);
            Pump(200);
            var hmi = DisplayOf(f, "HMI 1\\Page 1");
            Assert.Equal(DockState.Float, hmi.DockState);
            Assert.IsType<FullScreenCustomFloatWindow>(hmi.Pane.FloatWindow);
            Assert.Equal(Screen.PrimaryScreen.Bounds, hmi.Pane.FloatWindow.Bounds);
            Assert.Contains(WM(f).OpenCustomPageForms, s => s.FormRef == hmi);
        }
        static void Raise(Control c, string method, EventArgs e) =>
            c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });

        static string Register(ModbusProtocol drive, int register)
        {
            var v = ProtocolTests.Var(register.ToString(), typeof(short), 0);
            drive.Get(new List<DriveVar> { v });
            return v.ToStringArray()[0];
        }

        /// <summary>Adds a state with its expression and background colour; returns its attributes.</summary>
        static CustomPageElementAttributeSet State(CustomPageElement e, string expression, Color back)
        {
            var state = e.States.Count == 1 && e.States[0].Expression == "true" && e.States[0].Name == "" ? e.States[0] : new CustomPageElementState(e);
            if (!e.States.Contains(state)) e.States.Add(state);
            state.Name = "S";
            state.Expression = expression;
            state.AttributeSet.BackgroundColor = back;
            return state.AttributeSet;
        }

        [Fact]
        public void PageElementsShowAndWriteTheDrivesData()
        {
            var f = NewProject();
            var pm = f.ProjectManager;
            var device = ModbusDeviceWithStructure(f);
            var structure = device.DataStructureContainers[0].DataStructures[0];
            structure.DataType = DataType.Int16;
            structure.Address = "3100";
            structure.Size = 8;
            Func<int, DataElementLink> link = i => new DataElementLink(pm.DeviceManager, "Device 1", "Data Container 1", "Structure 1", i);
            device.CommitDataLink = link(6);
            device.CommitValue = 5;
            device.RevertDataLink = link(7);
            device.RevertValue = 9;
            Insert(f, null, WorkspaceNodeType.HMIPageContainer);
            Insert(f, "HMI 1", WorkspaceNodeType.CustomPage);
            Insert(f, "HMI 1", WorkspaceNodeType.CustomPage);
            var page = PageOf(f, "HMI 1\\Page 1");
            Func<string, ControlType, CustomPageElement> add = (name, type) => { var e = new CustomPageElement(page, name, type); page.Elements.Add(e); return e; };

            // A label red above 5 with twice the value; a lamp lit at 1 that moves 10 to the right
            var speed = add("Speed", ControlType.Label);
            speed.StateInputs.Add(link(0));
            foreach (var a in new[] { State(speed, "not DLI", Color.Gray), State(speed, "I1 > 5", Color.Red), State(speed, "true", Color.White) })
            {
                a.LinkedText.Inputs.Add(link(0));
                a.LinkedText.TextExpression = "Speed #{I1 * 2}#";
            }
            var lamp = add("Lamp", ControlType.Indicator);
            lamp.StateInputs.Add(link(1));
            State(lamp, "not DLI", Color.Gray);
            var lit = State(lamp, "I1 = 1", Color.Lime);
            lit.LocationX = 100;
            lit.LocationShift.Inputs.Add(link(1));
            lit.LocationShift.ShiftExpressions[0] = "I1 * 10";
            State(lamp, "true", Color.Gray);
            // A jog button, a text box and a grid that write to the drive
            var jog = State(add("Jog", ControlType.Button), "true", Color.White);
            jog.ButtonOperation.Outputs.Add(link(2));
            jog.ButtonOperation.Operations.Add("IIF(BP, 1, 0)");
            jog.MinimumButtonOperationHoldTime = 300;
            var target = State(add("Target", ControlType.TextBox), "true", Color.White);
            target.LinkedText.Inputs.Add(link(3));
            target.LinkedText.TextExpression = "I1";
            target.TextboxOperation.Outputs.AddRange(new[] { link(3), link(3) });
            target.TextboxOperation.Operations.AddRange(new[] { "MT", OperationGroup.OutputToOfflinePrefix + "MT * 2" });
            var pad = State(add("Pad", ControlType.Grid), "true", Color.White);
            pad.Width = 200;
            pad.Height = 100;
            pad.GridOperation.Outputs.AddRange(new[] { link(4), link(5) });
            pad.GridOperation.Operations.AddRange(new[] { "GHX * 100", "GHY * 100" });
            // Connect, commit, revert and navigation buttons
            foreach (var type in new[] { ControlType.ConnectButton, ControlType.CommitButton, ControlType.RevertButton })
                State(add(type.ToString(), type), "true", Color.White).LinkedDevice = device;
            var next = State(add("Next", ControlType.NavigationButton), "true", Color.White);
            next.DestinationPageLink = new PageLink(pm, "", "HMI 1", "Page 2");
            int y = 0;
            foreach (var a in page.Elements.SelectMany(e => e.States).Select(s => s.AttributeSet).Where(a => a.LocationY == 0)) a.LocationY = (y += 5) * 10;

            var drive = new ModbusProtocol();
            drive.Connect("127.0.0.1", "502,1");
            drive.Set(Enumerable.Range(0, 8).Select(i => ProtocolTests.Var((3100 + i).ToString(), typeof(short), i == 0 ? 7 : i == 1 ? 1 : 0)).ToList());

            WM(f).OpenKnightForm(Node(f, "HMI 1\\Page 1"), false);
            var display = DisplayOf(f, "HMI 1\\Page 1");
            Func<string, Control> control = name => Flatten(display).First(c => c.Name == name);
            Raise(control("ConnectButton:ConnectButton"), "OnClick", EventArgs.Empty);
            WaitFor(() => device.ConnectionStatus == DeviceConnectionState.Connected, "the connection");

            WaitFor(() => control("Label:Speed").Text == "Speed 14", "the linked text");
            Assert.Equal(Color.Red.ToArgb(), control("Label:Speed").BackColor.ToArgb());
            WaitFor(() => control("Indicator:Lamp").BackColor.ToArgb() == Color.Lime.ToArgb(), "the lamp");
            Assert.Equal(110, control("Indicator:Lamp").Left);

            Raise(control("Button:Jog"), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.Equal("1", Register(drive, 3102));
            // The release waits out the button's hold time
            Raise(control("Button:Jog"), "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.Equal("1", Register(drive, 3102));
            WaitFor(() => Register(drive, 3102) == "0", "the release");

            control("TextBox:Target").Text = "42";
            Raise(control("TextBox:Target"), "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal("42", Register(drive, 3103));
            Assert.Equal("84", structure.DataElements[3].OfflineValue);

            Raise(control("Grid:Pad"), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 50, 50, 0));
            Assert.Equal(new[] { "25", "50" }, new[] { Register(drive, 3104), Register(drive, 3105) });

            // Commit and revert write their values, then wait for the drive to answer 0
            foreach (var (name, register, value) in new[] { ("CommitButton:CommitButton", 3106, "5"), ("RevertButton:RevertButton", 3107, "9") })
            {
                Raise(control(name), "OnClick", EventArgs.Empty);
                WaitFor(() => Register(drive, register) == value, name);
                drive.Set(new List<DriveVar> { ProtocolTests.Var(register.ToString(), typeof(short), 0) });
            }

            Raise(control("ConnectButton:ConnectButton"), "OnClick", EventArgs.Empty);
            WaitFor(() => device.ConnectionStatus == DeviceConnectionState.Disconnected, "the disconnection");
            drive.Disconnect();

            // The navigation button shows Page 2 in the same window
            Raise(control("NavigationButton:Next"), "OnClick", EventArgs.Empty);
            Pump(100);
            Assert.Same(PageOf(f, "HMI 1\\Page 2"), display.Page);
            Assert.Same(display, Node(f, "HMI 1\\Page 2").FormRef);
        }
        [System.Runtime.InteropServices.DllImport("libX11")]
        static extern int XSetInputFocus(IntPtr display, IntPtr window, int revertTo, IntPtr time);

        /// <summary>What a window manager does for the active dialog: gives its X window the input focus, which SendKeys types to.</summary>
        static void GiveInputFocus(Form form)
        {
            var swf = typeof(Form).Assembly;
            var display = (IntPtr)swf.GetType("System.Windows.Forms.XplatUIX11").GetField("DisplayHandle", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var hwnd = swf.GetType("System.Windows.Forms.Hwnd").GetMethod("ObjectFromHandle", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { form.Handle });
            XSetInputFocus(display, (IntPtr)hwnd.GetType().GetField("whole_window", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hwnd), 2, IntPtr.Zero);
        }

        static int Row(DataGridView g, string first) => g.Rows.Cast<DataGridViewRow>().First(r => r.Cells[0].Value as string == first).Index;

        static void SetCell(DataGridView g, string first, string value) => g.Rows[Row(g, first)].Cells[1].Value = value;

        static DataGridViewCellMouseEventArgs CellClick(int column, int row) =>
            new DataGridViewCellMouseEventArgs(column, row, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));

        /// <summary>Adds an input (or output) to a dialog's table and links it to element i of Structure 1 in the data element selector.</summary>
        static void AddLink(Form m, string add, string grid, string id, int i)
        {
            Click(m, add);
            var g = Find<DataGridView>(m, grid);
            OnModal(s => s is frmDataElementSelector, s =>
            {
                var tree = Flatten(s).OfType<TreeView>().First();
                tree.ExpandAll();
                tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0].Nodes[i];
                ButtonOf(s, "OK").PerformClick();
            });
            Call(m, grid + "_CellMouseClick", g, CellClick(1, Row(g, id)));
        }

        /// <summary>Clicks a row of the designer's attribute table; dialog drives the dialog it opens.</summary>
        static void AttributeDialog(frmCustomPageConfig c, string attribute, Func<Form, bool> match, Action<Form> dialog)
        {
            OnModal(match, dialog);
            var g = Find<DataGridView>(c, "dgvElementDynamicAttributes");
            Call(c, "dgvElementDynamicAttributes_CellMouseClick", g, CellClick(1, Row(g, attribute)));
        }

        [Fact]
        public void DesignerEditsAreSavedAndShownByTheDisplay()
        {
            var f = NewProject();
            var pm = f.ProjectManager;
            var device = ModbusDeviceWithStructure(f);
            Func<frmMain, DataStructure> structure = g => g.ProjectManager.DeviceManager.DeviceList[0].DataStructureContainers[0].DataStructures[0];
            structure(f).DataType = DataType.Int16;
            structure(f).Address = "3200";
            structure(f).Size = 2;
            Insert(f, null, WorkspaceNodeType.StandardPageContainer);
            Insert(f, "Page Container 1", WorkspaceNodeType.CustomPage);
            pm.FileManager.ImageManager.AddImage("back.png", new Bitmap(8, 8));

            // Version validation of the device
            OnModal(m => m is frmVersionValidationConfig, m =>
            {
                AddLink(m, "btnAddInput_Click", "dgvInputs", "I1", 0);
                SetCell(Find<DataGridView>(m, "dgvExpressions"), "Valid =", "I1 >= 0");
                ButtonOf(m, "OK").PerformClick();
            });
            device.ConfigureVersionValidation();

            WM(f).OpenKnightForm(Node(f, "Page Container 1\\Page 1"), true);
            var c = (frmCustomPageConfig)Node(f, "Page Container 1\\Page 1").FormRef;
            var dynamic = Find<DataGridView>(c, "dgvElementDynamicAttributes");
            var statics = Find<DataGridView>(c, "dgvElementStaticAttributes");

            // The page: size, colour and background image
            SetCell(dynamic, "Width", "640");
            SetCell(dynamic, "Height", "480");
            AttributeDialog(c, "Background Image", m => m is frmImageSelector, m =>
            {
                var list = Flatten(m).OfType<ListBox>().First();
                list.SelectedIndex = list.Items.IndexOf("back.png");
                ButtonOf(m, "OK").PerformClick();
            });
            AttributeDialog(c, "Background Color", m => m.Text == "Color", m =>
            {
                // Typed into the red, green and blue boxes
                foreach (var (box, value) in Flatten(m).OfType<TextBox>().Skip(3).Zip(new[] { "0", "128", "0" }, (b, v) => (b, v)))
                {
                    Raise(box, "OnKeyPress", new KeyPressEventArgs(value[0]));
                    box.Text = value;
                }
                ButtonOf(m, "OK").PerformClick();
            });

            // A label named Title with three states: Waiting for data, Fast above 5, Slow otherwise
            Click(c, "btnInsertElement_Click");
            SetCell(statics, "Name", "Title");
            SetCell(statics, "Type", "Label");
            OnModal(m => m is frmStateConfig, m =>
            {
                AddLink(m, "btnAddInput_Click", "dgvInputs", "I1", 0);
                var states = Find<DataGridView>(m, "dgvStates");
                states.Rows[0].Cells[1].Value = "Waiting";
                states.Rows[0].Cells[2].Value = "not DLI";
                foreach (var (name, expression) in new[] { ("Fast", "I1 > 5"), ("Slow", "true") })
                {
                    Click(m, "btnAddState_Click");
                    states.EndEdit();
                    states.Rows[states.RowCount - 1].Cells[1].Value = name;
                    states.Rows[states.RowCount - 1].Cells[2].Value = expression;
                }
                Click(m, "btnUpdate_Click");
                m.Close();
            });
            Click(c, "btnOpenStateConfiguration_Click");

            // Text, place and shift for both states; a font size for each
            Find<CheckBox>(c, "chkbxApplyChangesToAllStates").Checked = true;
            SetCell(dynamic, "Location X", "40");
            SetCell(dynamic, "Location Y", "30");
            string typed = null;
            AttributeDialog(c, "Text Expression", m => m is frmLinkedTextConfig, m =>
            {
                AddLink(m, "btnAddInput_Click", "dgvInputs", "I1", 0);
                var text = Find<TextBox>(m, "txtbxTextExpression");
                text.Text = "Speed ";
                text.SelectionStart = text.Text.Length;
                // Double-clicking the input's ID types it into the expression (SendKeys)
                GiveInputFocus(m);
                Call(m, "dgvInputs_CellDoubleClick", Find<DataGridView>(m, "dgvInputs"), new DataGridViewCellEventArgs(0, Row(Find<DataGridView>(m, "dgvInputs"), "I1")));
                Pump(300);
                typed = text.Text;
                ButtonOf(m, "OK").PerformClick();
            });
            Assert.Equal("Speed I1", typed);
            AttributeDialog(c, "Location Shift", m => m is frmShiftGroupConfig, m =>
            {
                AddLink(m, "btnAddInput_Click", "dgvInputs", "I1", 0);
                Find<DataGridView>(m, "dgvShifts").Rows[0].Cells[1].Value = "I1 * 2";
                ButtonOf(m, "OK").PerformClick();
            });
            Find<CheckBox>(c, "chkbxApplyChangesToAllStates").Checked = false;
            Find<ComboBox>(c, "cmbStateSelect").Text = "S2: Fast";
            SetCell(dynamic, "Font Size", "20");
            Find<ComboBox>(c, "cmbStateSelect").Text = "S3: Slow";
            SetCell(dynamic, "Font Size", "12");

            // Moved 30 right and 15 down with the mouse, then widened by 20 from its right edge
            Find<CheckBox>(c, "chkbxApplyChangesToAllStates").Checked = true;
            Func<Control> title = () => Flatten(c).First(x => x.Name == "Label:Title");
            Raise(title(), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 20, 10, 0));
            Raise(title(), "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 50, 25, 0));
            Raise(title(), "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 50, 25, 0));
            int width = title().Width;
            Raise(title(), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, width - 2, 10, 0));
            Raise(title(), "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, width + 18, 10, 0));
            Raise(title(), "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, width + 18, 10, 0));
            var titleElement = PageOf(f, "Page Container 1\\Page 1").Elements.First(e => e.Name == "Title");
            Assert.All(titleElement.States, s => Assert.Equal(new[] { 70, 45, 220 }, new[] { s.AttributeSet.LocationX, s.AttributeSet.LocationY, s.AttributeSet.Width }));
            // A rebuild of the preview disposes the controls that the rebuild before last replaced
            var replaced = title();
            c.PopulateDisplay();
            c.PopulateDisplay();
            Assert.False(replaced.IsDisposed);
            c.PopulateDisplay();
            Assert.True(replaced.IsDisposed);

            // Copied, pasted where the page is right-clicked, and deleted again
            Click(c, "tsmiCopyElement_Click");
            Call(c, "picbxPageDisplay_MouseDown", Field<PictureBox>(c, "picbxPageDisplay"), new MouseEventArgs(MouseButtons.Right, 1, 300, 200, 0));
            Field<ContextMenuStrip>(c, "mnuElementRightClick").Close();
            Click(c, "tsmiPasteElement_Click");
            var copy = PageOf(f, "Page Container 1\\Page 1").Elements.First(e => e.Name == "Title - Copy");
            Assert.Equal(new[] { 300, 200 }, new[] { copy.ActiveState.AttributeSet.LocationX, copy.ActiveState.AttributeSet.LocationY });
            Click(c, "btnDeleteElement_Click");
            Assert.DoesNotContain(PageOf(f, "Page Container 1\\Page 1").Elements, e => e.Name == "Title - Copy");

            // A button whose operation writes the button-pressed input to element 1
            Click(c, "btnInsertElement_Click");
            SetCell(dynamic, "Location Y", "300");
            AttributeDialog(c, "Button Operations", m => m is frmOperationsConfig, m =>
            {
                AddLink(m, "btnAddOutput_Click", "dgvOutputs", "O1", 1);
                Find<DataGridView>(m, "dgvOperations").Rows[0].Cells[1].Value = "IIF(BP, 3, 0)";
                ButtonOf(m, "OK").PerformClick();
            });

            SaveCloseOpen(f, "designer.ksp");
            device = pm.DeviceManager.DeviceList[0];
            Assert.Equal("I1 >= 0", device.VersionValidationExpression);
            var page = PageOf(f, "Page Container 1\\Page 1");
            Assert.Equal(new object[] { 640, 480, "back.png", Color.FromArgb(0, 128, 0).ToArgb() }, new object[] { page.Width, page.Height, page.BackgroundImage.Name, page.BackgroundColor.ToArgb() });
            titleElement = page.Elements.First(e => e.Name == "Title");
            Assert.Equal(new[] { "Waiting", "Fast", "Slow" }, titleElement.States.Select(s => s.Name));
            Assert.Equal(new[] { 16, 20, 12 }, titleElement.States.Select(s => s.AttributeSet.FontSize));

            // The display shows the drive's value through the saved page
            var drive = new ModbusProtocol();
            drive.Connect("127.0.0.1", "502,1");
            drive.Set(new List<DriveVar> { ProtocolTests.Var("3200", typeof(short), 7), ProtocolTests.Var("3201", typeof(short), 0) });
            WM(f).OpenKnightForm(Node(f, "Page Container 1\\Page 1"), false);
            var display = DisplayOf(f, "Page Container 1\\Page 1");
            device.TriggerConnect();
            Func<string, Control> control = name => Flatten(display).First(x => x.Name == name);
            WaitFor(() => control("Label:Title").Text == "Speed 7", "the title");
            var label = control("Label:Title");
            Assert.Equal(new object[] { 70 + 14, 45, 220, 20f }, new object[] { label.Left, label.Top, label.Width, label.Font.Size });
            Assert.Same(page.BackgroundImage.Image, Find<PictureBox>(display, "picbxPage").Image);
            Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), Find<PictureBox>(display, "picbxPage").BackColor.ToArgb());
            // The button writes once its output has been read
            WaitFor(() => structure(f).DataElements[1].ClientDataInitialized, "the output's first read");
            Raise(control("Button:Element 1"), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.Equal("3", Register(drive, 3201));
            Raise(control("Button:Element 1"), "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            device.TriggerDisconnect(false);
            WaitFor(() => device.ConnectionStatus == DeviceConnectionState.Disconnected, "the disconnection");
            drive.Disconnect();
        }
        [Fact]
        public void NavigationButtonOnAnHmiPageGetsAPageOfItsContainer()
        {
            var f = NewProject();
            Insert(f, null, WorkspaceNodeType.HMIPageContainer);
            Insert(f, "HMI 1", WorkspaceNodeType.CustomPage);
            Insert(f, "HMI 1", WorkspaceNodeType.CustomPage);
            WM(f).OpenKnightForm(Node(f, "HMI 1\\Page 1"), true);
            var c = (frmCustomPageConfig)Node(f, "HMI 1\\Page 1").FormRef;
            Click(c, "btnInsertElement_Click");
            SetCell(Find<DataGridView>(c, "dgvElementStaticAttributes"), "Type", "NavigationButton");
            // The one container is chosen already; the user picks the page, (Exit) first.
            foreach (var page in new[] { "(Exit)", "Page 2" })
                AttributeDialog(c, "Destination Page", m => m is frmPageSelector, m =>
                {
                    var pages = Find<ComboBox>(m, "cmbxPageSelector");
                    pages.SelectedIndex = pages.Items.IndexOf(page);
                    ButtonOf(m, "OK").PerformClick();
                });

            SaveCloseOpen(f, "nav.ksp");
            using (var zip = System.IO.Compression.ZipFile.OpenRead(Path.Combine(dir, "nav.ksp")))
                Assert.Contains("DestinationPage=\"HMI 1|~|Page 2\"", new StreamReader(zip.GetEntry("Knight_Servo_Project_Main.xml").Open()).ReadToEnd());
            WM(f).OpenKnightForm(Node(f, "HMI 1\\Page 1"), false);
            var display = DisplayOf(f, "HMI 1\\Page 1");
            Raise(Flatten(display).First(x => x.Name == "NavigationButton:Element 1"), "OnClick", EventArgs.Empty);
            Pump(100);
            Assert.Same(PageOf(f, "HMI 1\\Page 2"), display.Page);
        }
        [Fact]
        public void StatesLinkedTextAndShiftsFollowTheirExpressions()
        {
            var pm = new ProjectManager(null);
            var device = new KnightDevice(pm, "D");
            pm.DeviceManager.DeviceList.Add(device);
            var container = new DataStructureContainer(device, "C");
            device.DataStructureContainers.Add(container);
            var structure = new DataStructure(container, "S");
            container.DataStructures.Add(structure);
            structure.DataType = DataType.Int16;
            structure.Size = 1;
            structure.DataElements[0].ClientData.Buffer[0].i16 = 5;
            structure.DataElements[0].ClientDataInitialized = true;
            var link = new DataElementLink(pm.DeviceManager, "D", "C", "S", 0);
            var page = new CustomPage(new CustomPageContainer(pm.WorkspaceManager, "P", CustomPageContainerType.Standard), "Page");
            try
            {
                // The first state that holds is active: user level, timer count and inputs
                var e = new CustomPageElement(page, "E", ControlType.Label);
                e.StateInputs.Add(link);
                e.States[0].Expression = "KUL";
                e.States.Add(new CustomPageElementState(e) { Expression = "I1 > 4 and TC > 2" });
                e.States.Add(new CustomPageElementState(e) { Expression = "true" });
                e.UpdateActiveState();
                Assert.Same(e.States[2], e.ActiveState);
                page.TimerCount = 3;
                e.UpdateActiveState();
                Assert.Same(e.States[1], e.ActiveState);
                pm.WorkspaceManager.UserLevel = AccessLevel.Knight;
                e.UpdateActiveState();
                Assert.Same(e.States[0], e.ActiveState);
                // An expression that fails ends the pass on the first state
                pm.WorkspaceManager.UserLevel = AccessLevel.Basic;
                e.States[1].Expression = "I1 >";
                e.UpdateActiveState();
                Assert.Same(e.States[0], e.ActiveState);

                // Linked text: numerical and boolean blocks; a failure throws once, then shows "?"
                var text = new DataLinkedText { TextExpression = "Speed #{I1 * 2}# %{I1 > 3}%" };
                text.Inputs.Add(link);
                Assert.Equal("Speed 10 TRUE", text.TextOutput);
                text.TextExpression = "Load #{I1 / }#";
                Assert.Throws<Exception>(() => text.TextOutput);
                Assert.Equal("Load ?", text.TextOutput);
                // Beside a block that evaluates, a failing block throws once too
                text.TextExpression = "Speed #{I1 * 2}#";
                Assert.Equal("Speed 10", text.TextOutput);
                text.TextExpression = "Speed #{I1 * 2}# #{I1 / }#";
                Assert.Throws<Exception>(() => text.TextOutput);
                Assert.Equal("Speed 10 ?", text.TextOutput);

                // A shift adds its expression of inputs and timer count to the origin
                var shift = new ShiftExpressionGroup(ShiftGroupType.Location);
                shift.Inputs.Add(link);
                shift.ShiftExpressions[0] = "I1 * 2 + TC";
                Assert.Equal(114, shift.GetShiftedAxisValue(ShiftAxis.X, 100, 4));
                Assert.Equal(100, shift.GetShiftedAxisValue(ShiftAxis.Y, 100, 4));
            }
            finally
            {
                device.TriggerDeactivation();
            }
        }
    }
}
