// Parsing is referenced under an alias: its namespace would hide ftp.Parsing in FtpTests.
extern alias parsing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using inf;
using parsing::Parsing;
using SD3UserProgramEditor;
using TextColorizer;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The user program editor (030, SD3Setup_V4) in this process, and its launcher (029) as a
    /// program, with APPDATA and PROGRAMFILES in fresh folders.
    /// </summary>
    public class EditorTests
    {
        const char D = '\x7F';

        /// <summary>Fresh APPDATA and PROGRAMFILES; with a compiler the editor is in developer mode.</summary>
        static string NewMachine(bool compiler)
        {
            string root = Repo.NewFolder();
            Directory.CreateDirectory(Path.Combine(root, "appdata"));
            Directory.CreateDirectory(Path.Combine(root, "pf", "Knight", "Compiler"));
            if (compiler) File.WriteAllText(Path.Combine(root, "pf", "Knight", "Compiler", "make.exe"), "");
            Environment.SetEnvironmentVariable("APPDATA", Path.Combine(root, "appdata"));
            Environment.SetEnvironmentVariable("PROGRAMFILES", Path.Combine(root, "pf"));
            return root;
        }

        /// <summary>The editor's own default project, with one motion "Clamp" added.</summary>
        static string NewProjectFile(string folder)
        {
            string text;
            using (var r = new StreamReader(typeof(MainForm).Assembly.GetManifestResourceStream("SD3UserProgramEditor.UserProgram_V4.prj")))
                text = r.ReadToEnd();
            string motion = string.Join(D.ToString(), new[] { "Work/Home/AtWorkPos/AtHomePos", "1", "0", "0", "0", "ClampAtWorkPosPxs", "0", "5000", "0", "0", "0", "0", "0", "ClampAtHomePosPxs", "0", "5000", "0", "0", "0", "0", "0", "0", "0", "0" });
            string path = Path.Combine(folder, "line.prj");
            File.WriteAllText(path, text.Replace("[Motions]\r\n", "[Motions]\r\nClamp=" + motion + "\r\n"));
            return path;
        }

        static MainForm Start(params string[] args)
        {
            var f = new MainForm(args);
            f.Show();
            Application.DoEvents();
            return f;
        }

        static T Get<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);

        static void Set(object o, string name, object value) =>
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

        static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);

        static void Click(MainForm f, string handler) => Call(f, handler, f, EventArgs.Empty);

        static void Close(MainForm f)
        {
            Set(f, "Changed", false);
            f.Dispose();
        }

        static IEnumerable<Control> Flatten(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(Flatten));

        /// <summary>Runs act on the next modal form that matches.</summary>
        static void OnModal(Func<Form, bool> match, Action<Form> act)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal && match(x));
                if (f != null) { timer.Stop(); timer.Dispose(); act(f); }
            };
            timer.Start();
        }

        /// <summary>Types a path into the next open/save file dialog and confirms it.</summary>
        static void AnswerFile(string path) =>
            OnModal(f => Flatten(f).OfType<Button>().Any(b => b.Text == "Save" || b.Text == "Open"), f =>
            {
                Flatten(f).OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = path;
                Flatten(f).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            });

        static void Focus(MainForm f, string tab, Control c)
        {
            f.Activate();
            Get<TabControl>(f, "MainTabContainer").SelectedTab = Get<TabPage>(f, tab);
            Application.DoEvents();
            c.Focus();
            Application.DoEvents();
        }

        /// <summary>A new row typed into a grid with the focus: the other cells, then the name.</summary>
        static void TypeRow(MainForm f, string tab, string grid, string name, params string[] cells)
        {
            var g = Get<DataGridView>(f, grid);
            Focus(f, tab, g);
            int row = g.Rows.Add();
            for (int i = 0; i < cells.Length; i++) g.Rows[row].Cells[i + 1].Value = cells[i];
            g.Rows[row].Cells[0].Value = name;
            Application.DoEvents();
        }

        static readonly MethodInfo WndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Types into a grid from a cell on as the keyboard does: each key goes to the grid, or to
        /// its editing control while a cell is edited, through the key preprocessing that Tab ("\t")
        /// and Enter ("\n") move on in, then as WM_KEYDOWN and WM_CHAR.
        /// </summary>
        static void Type(DataGridView g, int column, int row, string keys)
        {
            g.CurrentCell = g[column, row];
            foreach (char ch in keys)
            {
                Control c = g.IsCurrentCellInEditMode ? g.EditingControl : g;
                var m = Message.Create(c.Handle, 0x100, (IntPtr)(int)(ch == '\t' ? Keys.Tab : ch == '\n' ? Keys.Enter : (Keys)char.ToUpper(ch)), IntPtr.Zero);
                if (!c.PreProcessMessage(ref m))
                {
                    WndProc.Invoke(c, new object[] { m });
                    WndProc.Invoke(c, new object[] { Message.Create(c.Handle, 0x102, (IntPtr)ch, IntPtr.Zero) });
                }
                Application.DoEvents();
            }
        }

        /// <summary>The rows of a grid as shown, without the new-row placeholder.</summary>
        static string[][] Shown(DataGridView g) =>
            g.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => c.Value?.ToString()).ToArray()).ToArray();

        /// <summary>The editor's default project with one motion and the given lines after a section header.</summary>
        static string NewProjectFile(string folder, string section, string lines)
        {
            string path = NewProjectFile(folder);
            File.WriteAllText(path, File.ReadAllText(path).Replace("[" + section + "]\r\n", "[" + section + "]\r\n" + lines));
            return path;
        }

        static Inf LoadInf(string path)
        {
            var inf = new Inf();
            using (var r = new StreamReader(path)) inf.LoadInf(r);
            return inf;
        }

        static string Value(Inf inf, string section, string key) => inf.Sections[section]?.Items[key]?.Content;

        [Fact]
        public void LauncherStartsTheEditorOfTheProjectVersion()
        {
            string root = NewMachine(true);
            string brightmoor = Path.Combine(root, "pf", "Brightmoor");
            Directory.CreateDirectory(brightmoor);
            foreach (string file in Directory.GetFiles(Repo.Bin, "*.dll").Concat(new[] { Path.Combine(Repo.Bin, "SD3Setup_V4.exe") }))
                File.Copy(file, Path.Combine(brightmoor, Path.GetFileName(file)));
            string prj = Path.Combine(root, "my project.prj");
            File.WriteAllText(prj, File.ReadAllText(NewProjectFile(root)).Replace("ver=4.0.0.0", "ver=4.2.0.1"));

            Assert.Equal("SD3Setup_V4.exe " + prj, RunLauncher(root, "\"" + prj + "\"").Trim());
            // No project file: default.prj in the current folder is missing, version 4 is used.
            Assert.Equal("SD3Setup_V4.exe", RunLauncher(root, "").Trim());
        }

        /// <summary>Runs the launcher; returns the command line of the editor it starts, then ends it.</summary>
        static string RunLauncher(string root, string args)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Repo.Bin, "sd3setup_launcher.exe") + "\" " + args)
            { WorkingDirectory = root, UseShellExecute = false };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // The launcher names the editor "...pf\Brightmoor\SD3Setup_V4.exe": Mono finds the file
            // but looks for its libraries beside the part before the last '/', so they are named here.
            psi.EnvironmentVariables["MONO_PATH"] = Path.Combine(root, "pf", "Brightmoor");
            using (var launcher = Process.Start(psi))
            {
                for (int i = 0; i < 300; i++)
                {
                    foreach (string dir in Directory.GetDirectories("/proc"))
                    {
                        string cmdline;
                        try { cmdline = File.ReadAllText(Path.Combine(dir, "cmdline")).Replace('\0', ' '); } catch (Exception) { continue; }
                        if (cmdline.Contains(root) && cmdline.Contains("SD3Setup_V4.exe"))
                        {
                            using (var editor = Process.GetProcessById(int.Parse(Path.GetFileName(dir)))) editor.Kill();
                            Assert.True(launcher.WaitForExit(30000));
                            return cmdline.Substring(cmdline.IndexOf("SD3Setup_V4.exe"));
                        }
                    }
                    Thread.Sleep(100);
                }
                launcher.Kill();
                throw new Exception("the launcher started no editor");
            }
        }

        [Fact]
        public void EditorStartsWithAndWithoutProjectAndInUserMode()
        {
            string root = NewMachine(true);
            string prj = NewProjectFile(root);
            File.WriteAllText(prj, File.ReadAllText(prj).Replace("name=SD3 Drive", "name=Press 4"));

            var f = Start(prj);
            Assert.Equal("Press 4", Get<TextBox>(f, "DriveNameBox").Text);
            Assert.Equal("Clamp", Get<ComboBox>(f, "MotionSelector").Text);
            Assert.False(Get<bool>(f, "UserMode"));
            Close(f);

            f = Start();
            Assert.True(Get<bool>(f, "NewProject"));
            Assert.Equal("SD3 Drive", Get<TextBox>(f, "DriveNameBox").Text);
            Assert.True(File.Exists(Path.Combine(root, "appdata", "Knight", "SD3Setup_V4.xml")));
            Assert.Equal(14, Get<TabControl>(f, "MainTabContainer").TabPages.Count);
            Close(f);

            NewMachine(false);
            f = Start(prj);
            Assert.True(Get<bool>(f, "UserMode"));
            Assert.Equal("Press 4", Get<TextBox>(f, "DriveNameBox").Text);
            Assert.False(Get<ToolStripMenuItem>(f, "NewProjectMenuItem").Enabled);
            Assert.True(Get<DataGridView>(f, "ProjectVariables").ReadOnly);
            Close(f);
        }

        [Fact]
        public void EditsOfEveryTabAreSavedAndReopened()
        {
            string root = NewMachine(true);
            string prj = NewProjectFile(root);
            var f = Start(prj);

            TypeRow(f, "ProjectVarListEditorTab", "ProjectVariables", "Lamp1", "bool", "stack lamp");
            // The row dropped below the last row goes to the end, not away
            var vars = Get<DataGridView>(f, "ProjectVariables");
            var cell = vars.GetCellDisplayRectangle(0, 0, false);
            Call(f, "DgvMouseDown", vars, new MouseEventArgs(MouseButtons.Left, 1, cell.X + 2, cell.Y + 2, 0));
            var below = vars.PointToScreen(new Point(cell.X + 2, vars.ClientSize.Height - 2));
            Call(f, "DgvDragDrop", vars, new DragEventArgs(new DataObject(vars.Rows[0]), 0, below.X, below.Y, DragDropEffects.Move, DragDropEffects.Move));
            TypeRow(f, "RetainVarListEditorTab", "RetainVarEditor", "Speed1", "line speed");
            TypeRow(f, "LogicalAssignmentEditorTab", "LogicalAssignmentEditor", "Ready", "AutoMode && Lamp1");

            var remote = Get<DataGridView>(f, "RemoteConnectionConfig");
            remote.Rows.Add("", true, "127.0.0.9", "502", "Modbus/TCP", "0", "1", "100", "1");
            remote.Rows[0].Cells[0].Value = "Rack1";
            // Delete with a cell of the new-entry row selected leaves the remotes as they are
            remote.CurrentCell = remote[0, remote.NewRowIndex];
            Click(f, "DeleteRemoteConnection_Click");
            Get<DataGridView>(f, "RemoteIoMap").Rows[1].Cells[2].Value = "Lamp1";
            var local = Get<DataGridView>(f, "LocalIoMap");
            local.Rows[5].Cells[1].Value = "Out";
            local.Rows[5].Cells[2].Value = "Lamp1";

            Get<DataGridView>(f, "MotionEditor").Rows[3].Cells[1].Value = "AutoMode";
            var seq = Get<DataGridView>(f, "SequenceEditor");
            // As typed into the grid: the name first (which refills the grid), then the other cells.
            Focus(f, "SequenceEditorTab", seq);
            seq.Rows.Add("Step1");
            Application.DoEvents();
            seq.CurrentCell = seq.Rows[0].Cells[1];
            object[] step = { true, "12", "4000", "AutoMode", "Lamp1" };
            for (int i = 0; i < step.Length; i++) seq.Rows[0].Cells[i + 1].Value = step[i];
            Get<TextBox>(f, "SequenceCycleTimeBox").Text = "50";

            Get<UiElements.CodeEditorTab>(f, "OtherCodeEditor").Code = "Lamp1 = AutoMode;\n";
            Get<DataGridView>(f, "UserFaultTable").Rows[2].Cells[1].Value = "Door open";
            Get<DataGridView>(f, "UserWarningTable").Rows[0].Cells[1].Value = "Low air";
            Get<DataGridView>(f, "UserMessageTable").Rows[1].Cells[1].Value = "Cycle done";

            // The boxes last: a grid rename refills every tab from the project, and the boxes
            // write themselves back only while they have the focus (or at save).
            Get<TextBox>(f, "DriveNameBox").Text = "Line 7";
            Get<TextBox>(f, "IpAddressBox").Text = "127.0.0.7";
            Get<TextBox>(f, "UserRevMajorBox").Text = "3";
            Get<CheckBox>(f, "EnableNotchFilter").Checked = true;

            Click(f, "SaveProjectMenuItem_Click");
            Assert.False(Get<bool>(f, "Changed"));
            Close(f);

            var inf = LoadInf(prj);
            Assert.Equal("4.3.0.0", Value(inf, "DriveInfo", "ver"));
            Assert.Equal("True", Value(inf, "Options", "NotchFilter"));
            Assert.Equal("bool" + D + "stack lamp", Value(inf, "Vars", "Lamp1"));
            Assert.Equal("Out" + D + "Lamp1", Value(inf, "Local", "5"));
            Assert.Equal("True" + D + "12" + D + "4000" + D + "Lamp1" + D + "AutoMode", Value(inf, "Sequence", "Step1"));

            f = Start(prj);
            Assert.Equal("Line 7", Get<TextBox>(f, "DriveNameBox").Text);
            Assert.Equal("127.0.0.7", Get<TextBox>(f, "IpAddressBox").Text);
            Assert.Equal("3", Get<TextBox>(f, "UserRevMajorBox").Text);
            Assert.True(Get<CheckBox>(f, "EnableNotchFilter").Checked);
            Assert.Equal(new object[] { "Lamp1", "bool", "stack lamp" }, Get<DataGridView>(f, "ProjectVariables").Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
            Assert.Equal("line speed", Get<DataGridView>(f, "RetainVarEditor").Rows[0].Cells[1].Value);
            Assert.Equal("AutoMode && Lamp1", Get<DataGridView>(f, "LogicalAssignmentEditor").Rows[0].Cells[1].Value);
            Assert.Equal("127.0.0.9", Get<DataGridView>(f, "RemoteConnectionConfig").Rows[0].Cells[2].Value);
            var map = Get<DataGridView>(f, "RemoteIoMap");
            Assert.Equal(16, map.Rows.Count);
            Assert.Equal("Lamp1", map.Rows[1].Cells[2].Value);
            Assert.Equal("Lamp1", Get<DataGridView>(f, "LocalIoMap").Rows[5].Cells[2].Value);
            Assert.Equal("AutoMode", Get<DataGridView>(f, "MotionEditor").Rows[3].Cells[1].Value);
            Assert.Equal("Lamp1", Get<DataGridView>(f, "SequenceEditor").Rows[0].Cells[5].Value);
            Assert.Equal("50", Get<TextBox>(f, "SequenceCycleTimeBox").Text);
            Assert.Equal("Lamp1 = AutoMode;\n", Get<UiElements.CodeEditorTab>(f, "OtherCodeEditor").Code);
            Assert.Equal("Door open", Get<DataGridView>(f, "UserFaultTable").Rows[2].Cells[1].Value);
            Assert.Equal("1280", Get<DataGridView>(f, "UserWarningTable").Rows[0].Cells[0].Value);
            Assert.Equal("Low air", Get<DataGridView>(f, "UserWarningTable").Rows[0].Cells[1].Value);
            Assert.Equal("Cycle done", Get<DataGridView>(f, "UserMessageTable").Rows[1].Cells[1].Value);
            Close(f);
        }

        // Typed as a user does: a change to a cell of a row the project has, and a new row in the
        // new-row placeholder, name first, Tab between its cells, Enter at its end.

        [Fact]
        public void SequenceStepsTypedAreShownSavedAndReopened()
        {
            string prj = NewProjectFile(NewMachine(true), "Sequence", "Step1=True" + D + "12" + D + "4000" + D + "ManualMode" + D + "AutoMode\r\n");
            var f = Start(prj);
            var seq = Get<DataGridView>(f, "SequenceEditor");
            Focus(f, "SequenceEditorTab", seq);
            Type(seq, 3, 0, "4500\n");
            Type(seq, 0, seq.NewRowIndex, "Step2\t\t\t3000\tAutoMode\tStep1\n");
            string[][] rows = { new[] { "Step1", "True", "12", "4500", "AutoMode", "ManualMode" }, new[] { "Step2", "False", "0", "3000", "AutoMode", "Step1" } };
            Assert.Equal(rows, Shown(seq));
            Click(f, "SaveProjectMenuItem_Click");
            Close(f);

            var inf = LoadInf(prj);
            Assert.Equal("True" + D + "12" + D + "4500" + D + "ManualMode" + D + "AutoMode", Value(inf, "Sequence", "Step1"));
            Assert.Equal("False" + D + "0" + D + "3000" + D + "Step1" + D + "AutoMode", Value(inf, "Sequence", "Step2"));
            f = Start(prj);
            Assert.Equal(rows, Shown(Get<DataGridView>(f, "SequenceEditor")));
            Close(f);
        }

        [Fact]
        public void RetainVarsTypedAreShownSavedAndReopened()
        {
            string prj = NewProjectFile(NewMachine(true), "RetainVars", "Speed1=line speed\r\n");
            var f = Start(prj);
            var retain = Get<DataGridView>(f, "RetainVarEditor");
            Focus(f, "RetainVarListEditorTab", retain);
            Type(retain, 0, 0, "Speed2\tbelt speed\n");
            Type(retain, 0, retain.NewRowIndex, "HoldTime\tdwell at work\n");
            string[][] rows = { new[] { "Speed2", "belt speed" }, new[] { "HoldTime", "dwell at work" } };
            Assert.Equal(rows, Shown(retain));
            Click(f, "SaveProjectMenuItem_Click");
            Close(f);

            var inf = LoadInf(prj);
            Assert.Equal(new[] { "belt speed", "dwell at work" }, new[] { Value(inf, "RetainVars", "Speed2"), Value(inf, "RetainVars", "HoldTime") });
            f = Start(prj);
            Assert.Equal(rows, Shown(Get<DataGridView>(f, "RetainVarEditor")));
            Close(f);
        }

        /// <summary>With a new variable typed in the Variables tab, whose new rows went the same way.</summary>
        [Fact]
        public void OtherBitsTypedAreShownSavedAndReopened()
        {
            string prj = NewProjectFile(NewMachine(true), "OtherBits", "Ready=AutoMode\r\n");
            var f = Start(prj);
            var vars = Get<DataGridView>(f, "ProjectVariables");
            Focus(f, "ProjectVarListEditorTab", vars);
            Type(vars, 0, vars.NewRowIndex, "Lamp2\t\tsecond lamp\n");
            var bits = Get<DataGridView>(f, "LogicalAssignmentEditor");
            Focus(f, "LogicalAssignmentEditorTab", bits);
            Type(bits, 1, 0, "ManualMode\n");
            Type(bits, 0, bits.NewRowIndex, "Lamp2On\tLamp2\n");
            string[][] rows = { new[] { "Ready", "ManualMode" }, new[] { "Lamp2On", "Lamp2" } };
            Assert.Equal(rows, Shown(bits));
            Assert.Equal(new[] { new[] { "Lamp2", "bool", "second lamp" } }, Shown(vars));
            Click(f, "SaveProjectMenuItem_Click");
            Close(f);

            var inf = LoadInf(prj);
            Assert.Equal(new[] { "ManualMode", "Lamp2", "bool" + D + "second lamp" }, new[] { Value(inf, "OtherBits", "Ready"), Value(inf, "OtherBits", "Lamp2On"), Value(inf, "Vars", "Lamp2") });
            f = Start(prj);
            Assert.Equal(rows, Shown(Get<DataGridView>(f, "LogicalAssignmentEditor")));
            Close(f);
        }

        /// <summary>
        /// Mono raises UserDeletedRow for a new-row placeholder left untouched; after a cancelled
        /// rename that must not unmap the variable, while deleting its row still does.
        /// </summary>
        [Fact]
        public void LeavingTheNewVariableRowKeepsItsIoPointAndDeletingTheRowFreesIt()
        {
            string prj = NewProjectFile(NewMachine(true), "Vars", "StartPB=bool" + D + "start button\r\n");
            File.WriteAllText(prj, File.ReadAllText(prj).Replace("0=In" + D + "bitbucket", "0=In" + D + "StartPB"));
            var f = Start(prj);
            var vars = Get<DataGridView>(f, "ProjectVariables");
            var local = Get<DataGridView>(f, "LocalIoMap");
            Focus(f, "ProjectVarListEditorTab", vars);
            Type(vars, 0, 0, "ab\x1b");
            Type(vars, 0, vars.NewRowIndex, "");
            Type(vars, 1, 0, "");
            Assert.Equal("StartPB", local.Rows[0].Cells[2].Value);
            Click(f, "SaveProjectMenuItem_Click");
            Assert.Equal("In" + D + "StartPB", Value(LoadInf(prj), "Local", "0"));

            vars.Rows[0].Selected = true;
            Type(vars, 0, 0, "."); // the key code of Delete
            Assert.Empty(Shown(vars));
            Assert.Equal("bitbucket", local.Rows[0].Cells[2].Value);
            Close(f);
        }

        [Fact]
        public void NewOpenSaveAsAndExitWithSavePrompt()
        {
            string root = NewMachine(true);
            string prj = NewProjectFile(root);
            var f = Start(prj);
            var name = Get<TextBox>(f, "DriveNameBox");

            name.Text = "Changed";
            Repo.Answer("No");
            Click(f, "NewProjectMenuItem_Click");
            Assert.True(Get<bool>(f, "NewProject"));
            Assert.Equal("SD3 Drive", name.Text);
            Assert.Empty(Get<ComboBox>(f, "MotionSelector").Items);

            string copy = Path.Combine(root, "copy.prj");
            AnswerFile(copy);
            Click(f, "SaveProjectAsMenuItem_Click");
            Assert.Equal(copy, Get<string>(f, "ProjectLocation"));
            Assert.Equal("SD3 Drive", Value(LoadInf(copy), "DriveInfo", "name"));

            AnswerFile(prj);
            Click(f, "OpenProjectMenuItem_Click");
            Assert.Equal("Clamp", Get<ComboBox>(f, "MotionSelector").Text);
            Assert.Equal("SD3 Drive", name.Text);

            name.Text = "Saved on exit";
            Repo.Answer("Yes");
            Click(f, "ProgramExitMenuItem_Click");
            Assert.True(f.IsDisposed);
            Assert.Equal("Saved on exit", Value(LoadInf(prj), "DriveInfo", "name"));
            Assert.Equal("SD3 Drive", Value(LoadInf(copy), "DriveInfo", "name"));
        }

        [Fact]
        public void MotionsRenameFindPreferencesHelpAndInsertMenus()
        {
            string root = NewMachine(true);
            string prj = NewProjectFile(root);
            var f = Start(prj);
            var selector = Get<ComboBox>(f, "MotionSelector");
            var code = Get<UiElements.CodeEditorTab>(f, "OtherCodeEditor");

            OnModal(m => m is NewMotionDialog, m =>
            {
                Get<TextBox>(m, "MotionNameBox").Text = "Gate";
                Flatten(m).OfType<Button>().First(b => b.Text == "OK").PerformClick();
            });
            Click(f, "AddNewMotionButton_Click");
            var inf = Get<Inf>(f, "setupinf");
            Assert.StartsWith("Work/Home/AtWorkPos/AtHomePos" + D, Value(inf, "Motions", "Gate"));
            Assert.NotNull(inf.Sections["Vars"].Items["GateHomePB"]);
            Assert.NotNull(inf.Sections["RetainVars"].Items["Gate_WorkMotionTime"]);

            selector.SelectedItem = "Gate";
            Click(f, "CopyMotionButton_Click");
            Assert.NotNull(inf.Sections["Motions"].Items["Gate_Copy"]);
            selector.SelectedItem = "Gate_Copy";
            Click(f, "DeleteMotionButton_Click");
            Assert.Null(inf.Sections["Motions"].Items["Gate_Copy"]);
            Assert.Equal(new object[] { "Clamp", "Gate" }, selector.Items.Cast<object>());
            // Copied twice, the second copy takes the next free name
            foreach (var copy in new[] { "Gate_Copy", "Gate_Copy_Copy" })
            {
                selector.SelectedItem = "Gate";
                Click(f, "CopyMotionButton_Click");
                Assert.NotNull(inf.Sections["Motions"].Items[copy]);
            }
            foreach (var copy in new[] { "Gate_Copy", "Gate_Copy_Copy" })
            {
                selector.SelectedItem = copy;
                Click(f, "DeleteMotionButton_Click");
            }

            code.Code = "GateHomePB = 1;\n";
            OnModal(m => m is UiElements.FindReplace, m =>
            {
                ((UiElements.FindReplace)m).OldName = "GateHomePB";
                ((UiElements.FindReplace)m).NewName = "GateOpenPB";
                Flatten(m).OfType<Button>().First(b => b.Text == "OK").PerformClick();
            });
            Click(f, "ReplaceVariableNameMenuItem_Click");
            Assert.Equal("GateOpenPB = 1;\n", code.Code);
            Assert.NotNull(inf.Sections["Vars"].Items["GateOpenPB"]);
            Assert.Contains("GateOpenPB", Value(inf, "Motions", "Gate"));

            var tabs = Get<TabControl>(f, "MainTabContainer");
            OnModal(m => m is UiElements.SearchBox, m =>
            {
                ((UiElements.SearchBox)m).SearchTerm = "gateopenpb";
                Flatten(m).OfType<Button>().First(b => b.Text == "OK").PerformClick();
            });
            Click(f, "FindMenuItem_Click");
            Assert.Equal("ProjectVarListEditorTab", tabs.SelectedTab.Name);
            Click(f, "FindNextMenuItem_Click");
            Assert.Equal("OtherCodeEditor", tabs.SelectedTab.Name);

            OnModal(m => m is UiElements.PreferenceChangeDialog, m =>
            {
                ((UiElements.PreferenceChangeDialog)m).Preferences.Theme.EditorBackColor = Color.Black;
                m.Close();
            });
            Click(f, "PreferencesMenuItem_Click");
            Assert.Equal(Color.Black.ToArgb(), code.Theme.EditorBackColor.ToArgb());
            Assert.Contains("name=\"BackColor\" value=\"0, 0, 0\"", File.ReadAllText(Path.Combine(root, "appdata", "EditorPreferences.xml")));

            string manuals = Path.Combine(root, "pf", "Knight", "Manuals", "SD3Setup_V4");
            Directory.CreateDirectory(manuals);
            File.WriteAllText(Path.Combine(manuals, "index.htm"), "<html><head><title>SD3 Help</title></head><body><h1>Motions</h1><p>Add a motion.</p></body></html>");
            Click(f, "ViewHelp_Click");
            var help = Get<UiElements.HtmlDisplay>(f, "hs");
            Assert.Equal("SD3 Help", help.Text);
            Assert.Contains("Add a motion.", Flatten(help).OfType<RichTextBox>().First().Text);
            help.Dispose();

            code.Code = string.Empty;
            Click(f, "TonMacroMenuItem_Click");
            Get<ToolStripMenuItem>(f, "ProjectVarInsertMenuItem").DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "GateOpenPB").PerformClick();
            Get<ToolStripMenuItem>(f, "ServoVarInsertMenuItem").DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "Servo.Load").PerformClick();
            Assert.Equal("TON(in, pre, dn);GateOpenPBServo.Load", code.Code);
            Close(f);
        }

        [Fact]
        public void InfReadsSectionsAndWritesThemBack()
        {
            var inf = new Inf();
            inf.LoadInf(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes("ignored=1\n[A]\nx=1=2\n\nno equals\n[B]\n y = z \n"))));
            Assert.Equal(new[] { "A", "B" }, inf.Sections.Select(s => s.Name));
            Assert.Equal("1=2", inf.Sections["A"].Items["x"].Content);
            Assert.Equal(" z ", inf.Sections["B"].Items[" y "].Content);
            Inf.Section missing;
            Assert.False(inf.TryGetSection("C", out missing));

            var text = new MemoryStream();
            using (var w = new StreamWriter(text)) inf.SaveInf(w);
            Assert.Equal("[A]\r\nx=1=2\r\n\r\n[B]\r\n y = z \r\n\r\n", Encoding.UTF8.GetString(text.ToArray()));
        }

        [Fact]
        public void TextParsingReplacesWholeNamesAndRoundTripsBools()
        {
            Assert.Equal("b+ab+Clamp.Work+(b)", TextParsing.ReplaceItemInString("a+ab+Clamp.Work+(a)", "a", "b"));
            Assert.Equal("Gate.Work.Clr && Clamp", TextParsing.ReplaceItemInString("Clamp.Work.Clr && Clamp", "Clamp.Work.Clr", "Gate.Work.Clr"));
            Assert.Equal("x", TextParsing.ReplaceItemInString("x", "", "y"));
            Assert.True(TextParsing.IsDelim(" ") && TextParsing.IsDelim("(") && !TextParsing.IsDelim(".") && !TextParsing.IsDelim("_"));
            Assert.True(TextParsing.IsWhiteSpace("") && TextParsing.IsWhiteSpace("\tx") && !TextParsing.IsWhiteSpace("x "));
            Assert.True(CParsing.VarNameIsValid("Clamp_Work.Pxs", true));
            Assert.False(CParsing.VarNameIsValid("int", true));
            Assert.Equal("False", TextParsing.B2S(TextParsing.S2B(TextParsing.B2S(false))));
            Assert.Equal("True", TextParsing.B2S(TextParsing.S2B("true")));
            Assert.False(TextParsing.S2B("yes"));
        }

        [Fact]
        public void ColouringFindsKeywordsCommentsLiteralsAndMacros()
        {
            CParsing.SpecialSymbols.Add("TON");
            var loc = new CCodeColorizer().GetTokenPositions("int x = TON(a, \"s\"); // end\n");
            Assert.Equal(new[] { Tuple.Create(0, 3) }, loc.Keywords.Select(t => Tuple.Create(t.Start, t.Length)));
            Assert.Equal(new[] { Tuple.Create(8, 3) }, loc.Macros.Select(t => Tuple.Create(t.Start, t.Length)));
            Assert.Equal(new[] { Tuple.Create(15, 3) }, loc.Literals.Select(t => Tuple.Create(t.Start, t.Length)));
            Assert.Equal(new[] { Tuple.Create(21, 7) }, loc.Comments.Select(t => Tuple.Create(t.Start, t.Length)));

            // Colouring keeps the text as typed, also where the colour changes at a brace
            var box = new UiElements.BetterRichTextBox { Text = "else{x = 1;}" };
            new CCodeColorizer().ColorizeText(box);
            Assert.Equal("else{x = 1;}", box.Text);

            // The code tab colours an edit after a pause, unless its colouring is switched off
            var form = new Form();
            var tab = new UiElements.CodeEditorTab();
            var tabs = new TabControl { Dock = DockStyle.Fill };
            tabs.TabPages.Add(tab);
            form.Controls.Add(tabs);
            form.Show();
            var editor = (RichTextBox)typeof(UiElements.CodeEditorTab).GetField("CodeEditor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tab);
            Func<string, bool> keywordColoured = code =>
            {
                tab.Code = code;
                var sw = Stopwatch.StartNew();
                while (sw.ElapsedMilliseconds < 500) { Application.DoEvents(); Thread.Sleep(10); }
                editor.Select(0, 1);
                var keyword = editor.SelectionColor;
                editor.Select(4, 1);
                return keyword != editor.SelectionColor;
            };
            Assert.True(keywordColoured("int x;"));
            tab.EnableColoring = false;
            Assert.False(keywordColoured("int y;"));
            form.Dispose();
        }
    }
}
