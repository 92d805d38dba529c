using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using BelteRel;
using SD3UserProgramEditor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The user program editor's (030) jobs that write the drive's files and start other programs:
    /// Build, Build and Download, Upload, Set Drive IP/Name against the stand-in drive, Import and
    /// Export, Update KSP File. PROGRAMFILES is laid out as the README's start command does it.
    /// </summary>
    [Collection("drive")]
    public class EditorBuildTests
    {
        const char D = '\x7F';
        readonly DriveFixture drive;

        public EditorBuildTests(DriveFixture drive)
        {
            this.drive = drive;
            foreach (string dir in new[] { "/opt/DRALAVIA/www/htdocs", "/opt/DRALAVIA/bin/knight", "/opt/DRALAVIA/lib", "/appdata", "/SIEBMEYER/conf" }) drive.Dir(dir);
        }

        /// <summary>Fresh APPDATA and TEMP; PROGRAMFILES with stubs/ProgramFiles and the FTP tools.</summary>
        static string NewMachine()
        {
            string root = Repo.NewFolder(), pf = Path.Combine(root, "pf");
            foreach (string dir in new[] { "appdata", "temp", "pf/Knight", "pf/ExampleVendor" }) Directory.CreateDirectory(Path.Combine(root, dir));
            Process.Start("cp", "-r \"" + Path.Combine(Repo.Root, "stubs", "ProgramFiles") + "/.\" \"" + pf + "\"").WaitForExit();
            foreach (string exe in new[] { "obvotor.exe", "ftp_download_file.exe", "ftp.exe" }) File.Copy(Path.Combine(Repo.Bin, exe), Path.Combine(pf, "Knight", exe));
            foreach (string exe in new[] { "ftp_upload_file.exe", "ftp.exe" }) File.Copy(Path.Combine(Repo.Bin, exe), Path.Combine(pf, "ExampleVendor", exe));
            Environment.SetEnvironmentVariable("APPDATA", Path.Combine(root, "appdata"));
            Environment.SetEnvironmentVariable("TEMP", Path.Combine(root, "temp"));
            Environment.SetEnvironmentVariable("PROGRAMFILES", pf);
            // Mono looks for a started tool's libraries (ftp.exe) by MONO_PATH, not beside a "...pf\Knight\x.exe".
            Environment.SetEnvironmentVariable("MONO_PATH", Path.Combine(pf, "Knight") + ":" + Path.Combine(pf, "ExampleVendor"));
            string bin = Path.Combine(Repo.Root, "stubs", "bin"), path = Environment.GetEnvironmentVariable("PATH");
            if (!path.StartsWith(bin)) Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            return root;
        }

        /// <summary>
        /// The default project for the drive at 127.0.0.1, "Line 7": motion Clamp whose proximity
        /// switches are inputs 0 and 1, Lamp1 on output 5, remote Rack1, retain var Speed1, a
        /// step, a fault text and code.
        /// </summary>
        static string NewProject(string folder, string name = "line.prj")
        {
            string text;
            using (var r = new StreamReader(typeof(MainForm).Assembly.GetManifestResourceStream("SD3UserProgramEditor.UserProgram_V4.prj")))
                text = r.ReadToEnd();
            var motion = Enumerable.Repeat("0", 24).ToArray();
            motion[0] = "Work/Home/AtWorkPos/AtHomePos"; motion[1] = "1"; motion[5] = "ClampAtWorkPosPxs"; motion[7] = "5000"; motion[13] = "ClampAtHomePosPxs"; motion[15] = "5000";
            text = text.Replace("ip=192.168.2.101", "ip=127.0.0.1").Replace("name=SD3 Drive", "name=Line 7")
                .Replace("[Vars]\r\n", "[Vars]\r\nLamp1=bool" + D + "stack lamp\r\nClampAtWorkPosPxs=bool" + D + "\r\nClampAtHomePosPxs=bool" + D + "\r\n")
                .Replace("[RetainVars]\r\n", "[RetainVars]\r\nSpeed1=line speed\r\n")
                .Replace("[Remote]\r\n", "[Remote]\r\nRack1=True" + D + "127.0.0.9" + D + "502" + D + "Modbus/TCP" + D + "0" + D + "1" + D + "100" + D + "1" + D + "\r\n")
                .Replace("[Motions]\r\n", "[Motions]\r\nClamp=" + string.Join(D.ToString(), motion) + "\r\n")
                .Replace("\n0=In" + D + "bitbucket", "\n0=In" + D + "ClampAtWorkPosPxs")
                .Replace("\n1=In" + D + "bitbucket", "\n1=In" + D + "ClampAtHomePosPxs")
                .Replace("\n5=Spare" + D + "0", "\n5=Out" + D + "Lamp1")
                .Replace("CycleEnd=1\r\n", "CycleEnd=1\r\nStep1=True" + D + "12" + D + "4000" + D + "Lamp1" + D + "AutoMode\r\n")
                .Replace("Custom=", "Custom=" + Convert.ToBase64String(Encoding.UTF8.GetBytes("Lamp1 = AutoMode;\n")))
                .Replace("[Messages]\r\n", "[Messages]\r\nUserFaults=" + Convert.ToBase64String(Encoding.UTF8.GetBytes("Spare\nSpare\nDoor open\n")) + "\r\n");
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        static MainForm Start(string prj)
        {
            var f = new MainForm(new[] { prj });
            f.Show();
            Application.DoEvents();
            return f;
        }

        static void Close(MainForm f)
        {
            f.GetType().GetField("Changed", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, false);
            f.Dispose();
        }

        static T Get<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);

        static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);

        static void Menu(MainForm f, string item) => Get<ToolStripMenuItem>(f, item).PerformClick();

        static IEnumerable<Control> Flatten(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(Flatten));

        static void OnModal(Func<Form, bool> match, Action<Form> act)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal && x.Visible && match(x));
                if (f != null) { timer.Stop(); timer.Dispose(); act(f); }
            };
            timer.Start();
        }

        /// <summary>Clicks a button of the next modal window with this caption.</summary>
        static void Answer(string caption, string button) =>
            OnModal(f => f.Text == caption, f => Flatten(f).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick());

        /// <summary>Types a path into the next open/save file dialog and confirms it.</summary>
        static void AnswerFile(string path) =>
            OnModal(f => Flatten(f).OfType<Button>().Any(b => b.Text == "Save" || b.Text == "Open"), f =>
            {
                Flatten(f).OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = path;
                Flatten(f).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            });

        /// <summary>
        /// Runs a menu command that starts programs in command windows; a window that stops on an
        /// error is closed and the test fails with its log.
        /// </summary>
        static void RunCommands(MainForm f, string item)
        {
            var failed = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var w in Application.OpenForms.OfType<RunCommand.CommandRunOutput>().ToArray())
                {
                    var close = Flatten(w).OfType<Button>().First(b => b.Text == "Close");
                    if (close.Visible) { failed.Add(Flatten(w).OfType<TextBox>().First().Text); close.PerformClick(); }
                }
            };
            timer.Start();
            try { Menu(f, item); }
            finally { timer.Stop(); timer.Dispose(); }
            Assert.True(failed.Count == 0, string.Join("\n", failed));
        }

        static string Read(string path) => File.ReadAllText(path);

        [Fact]
        public void BuildPacksTheGeneratedFilesAndTheProgram()
        {
            string root = NewMachine();
            var f = Start(NewProject(root));
            RunCommands(f, "BuildProjectMenuItem");
            Close(f);

            string output = Path.Combine(root, "output");
            Assert.StartsWith("#!/bin/sh\n# user_program, built from user_program.c:", Read(Path.Combine(output, "user_program")));
            var p = Process.Start(new ProcessStartInfo("/usr/bin/7zr", "l -slt \"" + Path.Combine(output, "Line 7.7z") + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            string list = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            foreach (string file in new[] { "appdata/DriveInfo.dat", "appdata/HeartBeat.dat", "opt/DRALAVIA/www/htdocs/UserFaultDesc.txt", "opt/DRALAVIA/www/htdocs/line.prj",
                "opt/DRALAVIA/bin/knight/user_program", "opt/DRALAVIA/bin/knight/autostart.sh", "opt/DRALAVIA/bin/knight/start_user_program.sh", "opt/DRALAVIA/lib/libknight.so", "DRALAVIA/conf/settings.3conf" })
                Assert.Contains("Path = " + file + "\n", list);
        }

        [Fact]
        public void GeneratedFilesOfAKnownProject()
        {
            string root = NewMachine();
            var f = Start(NewProject(root));
            Call(f, "GenerateConfig", root);
            Close(f);

            string output = Path.Combine(root, "output");
            Assert.Equal("ip=127.0.0.1\nsubnet=255.255.0.0\ngateway=0.0.0.0\nport=502\nname=Line 7\nver=4.0.0.0\n", Read(Path.Combine(output, "DriveInfo.dat")));
            Assert.Equal("enabled=0\nRack1 127.0.0.9 502\n", Read(Path.Combine(output, "HeartBeat.dat")));
            Assert.Equal("[Drive]\nName=Line 7\n", Read(Path.Combine(output, "settings.3conf")));
            string[] faults = File.ReadAllLines(Path.Combine(output, "UserFaultDesc.txt"));
            Assert.Equal(3840, faults.Length);
            Assert.Equal("2\tDoor open", faults[2]);
            Assert.Equal("1280\tSpare", faults[1280]);
            Assert.Equal(Read(Path.Combine(root, "line.prj")), Read(Path.Combine(output, "line.prj")));
            foreach (string script in new[] { "autostart.sh", "kill_servers.sh", "kill_user_program.sh", "monitor.sh", "start_servers.sh", "start_user_program.sh", "startsrv.sh", "stopsrv.sh", "user_program_info.sh" })
                Assert.StartsWith("#!/bin/sh\n", Read(Path.Combine(output, script)));

            string code = Read(Path.Combine(output, "user_program.c"));
            foreach (string line in new[] { "bool Lamp1;", "RETAIN float Speed1;", "const bool Option_EnableFloat = true;",
                "    ClampAtWorkPosPxs = DI(0);", "    Clamp.AtWorkPos.Pxs = (ClampAtWorkPosPxs);", "    Clamp.Work.FltTimer.Pre = (5000);",
                "    SEQUENCE_BEGIN(100);", "    SEQUENCE_STEP(Step1, true, 12, 4000, (AutoMode), (Lamp1));", "    Lamp1 = AutoMode;", "    DO(5, Lamp1);",
                "    { \"Rack1\", true, \"127.0.0.9\", 502, \"Modbus/TCP\", \"0\", Rack1.I, 8, \"100\", Rack1.O, 8 }," })
                Assert.Contains(line + "\n", code);
            Assert.True(code.IndexOf("DI(0)") < code.IndexOf("Lamp1 = AutoMode;") && code.IndexOf("Lamp1 = AutoMode;") < code.IndexOf("DO(5, Lamp1)"));
        }

        [Fact]
        public void UnmappedProxesAreFoundBeforeTheBuild()
        {
            string root = NewMachine();
            string prj = NewProject(root);
            File.WriteAllText(prj, Read(prj).Replace("\n1=In" + D + "ClampAtHomePosPxs", "\n1=In" + D + "bitbucket"));
            var f = Start(prj);
            string asked = null;
            OnModal(m => m.Text == "Unmapped proximity switches", m =>
            {
                asked = string.Join("|", Flatten(m).Select(c => c.Text));
                Flatten(m).OfType<Button>().First(b => b.Text.Replace("&", "") == "No").PerformClick();
            });
            Menu(f, "BuildProjectMenuItem");
            Assert.NotNull(asked);
            Assert.False(Directory.Exists(Path.Combine(root, "output")));

            // A proximity switch set by the code counts as mapped.
            Get<UiElements.CodeEditorTab>(f, "OtherCodeEditor").Code = "ClampAtHomePosPxs = Servo.Load > 10;\n";
            Assert.Equal(DialogResult.OK, Call(f, "CheckForUnmappedProxes"));
            Close(f);
        }

        [Fact]
        public void BuildAndDownloadPutsTheProjectOnTheDrive()
        {
            string root = NewMachine();
            var f = Start(NewProject(root));
            Answer("Danger", "Yes");
            Answer("Drive IP Address", "OK");
            RunCommands(f, "DownloadProjectMenuItem");
            Close(f);

            string opt = Path.Combine(drive.Root, "opt", "DRALAVIA");
            Assert.Equal(Read(Path.Combine(root, "line.prj")), Read(Path.Combine(opt, "www", "htdocs", "line.prj")));
            Assert.True(File.Exists(Path.Combine(opt, "www", "htdocs", "UserFaultDesc.txt")));
            Assert.Equal(Read(Path.Combine(root, "output", "user_program")), Read(Path.Combine(opt, "bin", "knight", "user_program")));
            Assert.True(File.Exists(Path.Combine(opt, "bin", "knight", "start_user_program.sh")));
            Assert.Equal("name=Line 7", File.ReadAllLines(Path.Combine(drive.Root, "appdata", "DriveInfo.dat"))[4]);
            Assert.StartsWith("Stand-in for the drive library", Read(Path.Combine(opt, "lib", "libknight.so")));
            string log = Read(Path.Combine(drive.Root, "telnet.log"));
            Assert.True(log.LastIndexOf("kill_user_program.sh") < log.LastIndexOf("start_user_program.sh"));
        }

        [Fact]
        public void UploadOpensTheProjectOnTheDrive()
        {
            string root = NewMachine();
            NewProject(drive.Dir("/opt/DRALAVIA/www/htdocs"), "drive.prj");
            File.WriteAllText(Path.Combine(drive.Root, "opt/DRALAVIA/www/htdocs/drive.prj"), Read(Path.Combine(drive.Root, "opt/DRALAVIA/www/htdocs/drive.prj")).Replace("name=Line 7", "name=On the drive"));
            var f = Start(NewProject(root));
            Answer("Drive IP Address", "OK");
            string uploaded = Path.Combine(root, "temp", "SD3UserProgramEditor", "drive.prj");
            AnswerFile(uploaded);
            RunCommands(f, "UploadProjectMenuItem");
            Assert.Equal(uploaded, Get<string>(f, "ProjectLocation"));
            Assert.Equal("On the drive", Get<TextBox>(f, "DriveNameBox").Text);
            Close(f);
        }

        [Fact]
        public void SetDriveIpAndNameSendTheSettingsFiles()
        {
            string root = NewMachine();
            var f = Start(NewProject(root));
            Get<TextBox>(f, "IpAddressBox").Text = "127.0.0.5";
            Get<TextBox>(f, "DriveNameBox").Text = "Line 8";
            Answer("Drive IP Address", "OK");
            Answer("", "OK");
            RunCommands(f, "SetDriveIpMenuItem");
            Answer("Drive IP Address", "OK");
            Answer("", "OK");
            RunCommands(f, "SetDriveNameMenuItem");
            Close(f);

            string conf = Path.Combine(drive.Root, "SIEBMEYER", "conf");
            Assert.Equal("IPADDR=127.0.0.5\nNETMASK=255.255.0.0\nGATEWAY=0.0.0.0\n", Read(Path.Combine(conf, "network.conf")));
            Assert.Equal("[Drive]\nName=Line 8\n", Read(Path.Combine(conf, "settings.3conf")));
        }

        [Fact]
        public void ConfigurationsExportedFromOneProjectImportIntoAnother()
        {
            string root = NewMachine();
            var f = Start(NewProject(root));
            foreach (string what in new[] { "AllData", "LocalIoMap", "RemoteConfig", "RetainVarInfo" })
            {
                AnswerFile(Path.Combine(root, what + ".cfg"));
                Menu(f, "Export" + what + "MenuItem");
            }
            Close(f);

            // The other project: the default one with the same variables.
            string other = Path.Combine(root, "other.prj");
            using (var r = new StreamReader(typeof(MainForm).Assembly.GetManifestResourceStream("SD3UserProgramEditor.UserProgram_V4.prj")))
                File.WriteAllText(other, r.ReadToEnd().Replace("[Vars]\r\n", "[Vars]\r\nLamp1=bool" + D + "\r\nClampAtWorkPosPxs=bool" + D + "\r\nClampAtHomePosPxs=bool" + D + "\r\n"));
            f = Start(other);
            foreach (var import in new[] { Tuple.Create("MotionData", "AllData"), Tuple.Create("LocalIoMap", "LocalIoMap"), Tuple.Create("RemoteConfig", "RemoteConfig"), Tuple.Create("AllData", "RetainVarInfo") })
            {
                AnswerFile(Path.Combine(root, import.Item2 + ".cfg"));
                Menu(f, "Import" + import.Item1 + "MenuItem");
            }
            Assert.True(Get<bool>(f, "Changed"));
            Assert.Equal(new object[] { "Clamp" }, Get<ComboBox>(f, "MotionSelector").Items.Cast<object>());
            Assert.Equal("ClampAtWorkPosPxs", Get<inf.Inf>(f, "setupinf").Sections["Motions"].Items["Clamp"].Content.Split(D)[5]);
            var local = Get<DataGridView>(f, "LocalIoMap");
            Assert.Equal(new object[] { "Out", "Lamp1" }, new[] { local.Rows[5].Cells[1].Value, local.Rows[5].Cells[2].Value });
            Assert.Equal("ClampAtHomePosPxs", local.Rows[1].Cells[2].Value);
            Assert.Equal("127.0.0.9", Get<DataGridView>(f, "RemoteConnectionConfig").Rows[0].Cells[2].Value);
            Assert.Equal(new object[] { "Speed1", "line speed" }, new[] { Get<DataGridView>(f, "RetainVarEditor").Rows[0].Cells[0].Value, Get<DataGridView>(f, "RetainVarEditor").Rows[0].Cells[1].Value });
            Close(f);
        }

        /// <summary>A BelteRel 1.0 project with a template device: DI/DO tables, retain vars and an I/O page.</summary>
        static void WriteTemplateKsp(string path)
        {
            XElement Table(string name, int size, string type) => new XElement("DataStructure", new XAttribute("Name", name), new XAttribute("Type", "Array"), new XAttribute("Size", size),
                new XAttribute("Address", "0"), new XAttribute("DataType", type), Enumerable.Range(0, size).Select(i => new XElement("_" + i, new XAttribute("Description", ""))));
            XElement Label(string name, int x) => new XElement("Label", new XAttribute("Name", name), new XAttribute("Text", name), new XAttribute("Width", 80), new XAttribute("Height", 20),
                new XAttribute("LocationX", x), new XAttribute("LocationY", 40));
            var project = new XElement("BelteRel", new XAttribute("ProjectVersion", "1.0"),
                new XElement("Device", new XAttribute("Name", "TEMPLATE"), new XAttribute("Protocol", "Modbus TCP"), new XAttribute("IPAddress", "0.0.0.0"), new XAttribute("Port", "502"),
                    new XElement("DataStructureContainer", new XAttribute("Name", "IO"),
                        Table("DI", 6, "Int16"), Table("DO", 6, "Int16"), Table("DO_ForceOn", 6, "Int16"), Table("UserRetainVars", 2, "Float")),
                    new XElement("StandardPageContainer", new XAttribute("Name", "Pages"),
                        new XElement("CustomPage", new XAttribute("Name", "I/O Status"),
                            Label("AddOnInputs", 300), Label("AddOnOutputs", 400), Label("OnCol1", 100), Label("OnCol2", 250), Label("OnCol3", 350),
                            Label("IoLabel0", 10), Label("IoLabel2", 10), Label("IoLabel4", 10), Label("IoLabel5", 10),
                            new XElement("BinaryIndicator", new XAttribute("Name", "Status5"), new XAttribute("IndicatorDataLinkDevice", "TEMPLATE"), new XAttribute("IndicatorDataLinkContainer", "IO"),
                                new XAttribute("IndicatorDataLinkStructure", "DI"), new XAttribute("IndicatorDataLinkIndex", "5")),
                            new XElement("Button", new XAttribute("Name", "Force5"), new XAttribute("DataLinkDevice", "TEMPLATE"), new XAttribute("DataLinkContainer", "IO"),
                                new XAttribute("DataLinkStructure", "DI_ForceOn"), new XAttribute("DataLinkIndex", "5"))))));
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            using (var s = zip.CreateEntry("Knight_Servo_Project_Main.xml").Open())
                project.Save(s);
        }

        [Fact]
        public void UpdateKspRewritesTheDeviceAndBelteRelOpensIt()
        {
            string root = NewMachine();
            string ksp = Path.Combine(root, "line.ksp");
            WriteTemplateKsp(ksp);
            var f = Start(NewProject(root));
            AnswerFile(ksp);
            Answer("Update KSP File", "OK");
            Menu(f, "ModifyKSPFileMenuItem");
            Close(f);

            XElement device;
            using (var zip = ZipFile.OpenRead(ksp))
            using (var s = zip.GetEntry("Knight_Servo_Project_Main.xml").Open())
                device = XElement.Load(s).Element("Device");
            Assert.Equal(new[] { "Line 7", "127.0.0.1" }, new[] { (string)device.Attribute("Name"), (string)device.Attribute("IPAddress") });
            string Desc(string table, int i) => (string)device.Descendants("DataStructure").First(t => (string)t.Attribute("Name") == table).Element("_" + i).Attribute("Description");
            // Input 2 is left on the placeholder "bitbucket": unassigned, so "Spare".
            Assert.Equal(new[] { "ClampAtWorkPosPxs", "Spare", "Spare", "Lamp1", "Speed1 - line speed", "Spare" }, new[] { Desc("DI", 0), Desc("DI", 2), Desc("DI", 5), Desc("DO", 5), Desc("UserRetainVars", 0), Desc("UserRetainVars", 1) });
            var page = device.Descendants("CustomPage").Single();
            string Attr(string name, string attr) => (string)page.Elements().Single(e => (string)e.Attribute("Name") == name).Attribute(attr);
            Assert.Equal(new[] { "ClampAtWorkPosPxs", "Spare", "Spare", "Lamp1" }, new[] { Attr("IoLabel0", "Text"), Attr("IoLabel2", "Text"), Attr("IoLabel4", "Text"), Attr("IoLabel5", "Text") });
            Assert.Equal(new[] { "DO", "DO_ForceOn", "Line 7" }, new[] { Attr("Status5", "IndicatorDataLinkStructure"), Attr("Force5", "DataLinkStructure"), Attr("Force5", "DataLinkDevice") });
            Assert.Equal(new[] { "On-Board I/O", "100", "Add-On I/O", "250", "ON" }, new[] { Attr("OnBoardIo", "Text"), Attr("OnBoardIo", "LocationX"), Attr("AddOnIo", "Text"), Attr("AddOnIo", "LocationX"), Attr("OnCol1", "Text") });
            Assert.DoesNotContain(page.Elements(), e => new[] { "AddOnInputs", "AddOnOutputs", "OnCol3" }.Contains((string)e.Attribute("Name")));

            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var belterel = new frmMain(new string[0]);
            try
            {
                belterel.Show();
                belterel.ProjectManager.FileManager.OpenProjectFromPath(ksp);
                var sw = Stopwatch.StartNew();
                while (!(belterel.ProjectManager.FileManager.ProjectIsOpened && belterel.ProjectManager.CustomPageContainers.Any(c => c.Pages.Any())) && sw.ElapsedMilliseconds < 30000) { Application.DoEvents(); Thread.Sleep(10); }
                var opened = belterel.ProjectManager.DeviceManager.GetDevice("Line 7");
                Assert.NotNull(opened);
                Assert.Equal("Lamp1", opened.GetDataStructure("IO", "DO").DataElements[5].Description);
                Assert.Equal(10, belterel.ProjectManager.CustomPageContainers.Single().Pages.Single().Elements.Count);
            }
            finally
            {
                foreach (var d in belterel.ProjectManager.DeviceManager.DeviceList) d.TriggerDeactivation();
                belterel.AppCloseRequested = true;
                belterel.Dispose();
            }
        }
    }
}
