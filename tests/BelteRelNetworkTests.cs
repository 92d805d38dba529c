using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using BelteRel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// BelteRel's project, manuals and drawings on the stand-in drive's web and FTP servers: frmMain's
    /// menu handlers -> FileManager -> NetworkFileManager, with profiles chosen in frmFileNetworkConfig.
    /// </summary>
    [Collection("drive")]
    public class BelteRelNetworkTests : BelteRelSession
    {
        readonly string web, yaskawa, dir = Repo.NewFolder();

        public BelteRelNetworkTests(DriveFixture drive)
        {
            web = drive.Dir("/opt/SIEBMEYER/www/htdocs");
            yaskawa = drive.Dir("/opt/SIEBMEYER/www/htdocs/fs/flash/user/data");
            foreach (var file in Directory.GetFiles(web, "*", SearchOption.AllDirectories)) File.Delete(file);
        }

        static void Click(frmMain f, string handler) =>
            typeof(frmMain).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(f, new object[] { f, EventArgs.Empty });

        static T Named<T>(Form f, string name) where T : Control => Flatten(f).OfType<T>().First(c => c.Name == name);

        /// <summary>Fills the next device dialog (address, profile; the Manual profile's fields) and clicks Load/Save.</summary>
        static void AnswerDevice(string address, string profile, string protocol = null, string user = null, string password = null, string path = null) =>
            OnModal(m => m is frmFileNetworkConfig, m =>
            {
                Named<TextBox>(m, "txtIPAddress").Text = address;
                var profiles = Named<ComboBox>(m, "cmbxProfile");
                profiles.SelectedIndex = profiles.Items.IndexOf(profile);
                if (protocol != null)
                {
                    Named<ComboBox>(m, "cmbxProtocol").SelectedItem = protocol;
                    Named<TextBox>(m, "txtUsername").Text = user;
                    Named<TextBox>(m, "txtPassword").Text = password;
                    Named<TextBox>(m, "txtResourcePath").Text = path;
                }
                Flatten(m).OfType<Button>().First(b => b.Text == "Load" || b.Text == "Save").PerformClick();
            });

        /// <summary>Keeps the caption and text of the next message box and clicks its button.</summary>
        static Func<string> AnswerBox(string button = "OK")
        {
            string seen = null;
            OnModal(m => m.GetType() == typeof(Form), m =>
            {
                seen = m.Text + ": " + string.Join(" ", Flatten(m).OfType<Label>().Select(l => l.Text));
                Flatten(m).OfType<Button>().First(b => b.Text == button).PerformClick();
            });
            return () => seen;
        }

        /// <summary>Picks files in the next open file dialog; AnswerFolder picks a folder in the next folder dialog.</summary>
        static void AnswerFiles(params string[] paths) =>
            OnModal(m => Flatten(m).OfType<Button>().Any(b => b.Text.Replace("&", "") == "Open"), m =>
            {
                Flatten(m).OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = string.Join(" ", paths.Select(p => "\"" + p + "\""));
                Flatten(m).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
            });

        static void AnswerFolder(string path) =>
            OnModal(m => m.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(m) is FolderBrowserDialog, m =>
            {
                ((FolderBrowserDialog)m.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m)).SelectedPath = path;
                Flatten(m).OfType<Button>().First(b => b.Text == "OK").PerformClick();
            });

        static void WriteProject(string ksp, string container)
        {
            using (var zip = ZipFile.Open(ksp, ZipArchiveMode.Create))
            using (var s = zip.CreateEntry("Knight_Servo_Project_Main.xml").Open())
                new XElement("BelteRel", new XAttribute("ProjectVersion", "2.4"), new XElement("StandardPageContainer", new XAttribute("Name", container))).Save(s);
        }

        static List<string> Nodes(frmMain f) => f.ProjectManager.WorkspaceManager.WorkspaceNodes.Select(n => n.Name).ToList();

        static void OpenFromDevice(frmMain f, string profile, string protocol = null, string user = null, string password = null, string path = null)
        {
            AnswerDevice("127.0.0.1", profile, protocol, user, password, path);
            f.tsmiOpenFromDevice_Click(f, EventArgs.Empty);
            WaitFor(() => f.ProjectManager.WorkspaceManager.TreeForm != null && f.MainMenuStrip.Items[0].Enabled, "the project to open from " + profile);
            Assert.Equal(ProjectLocationType.Network, f.ProjectManager.FileManager.CurrentProjectLocation);
            Assert.Equal("127.0.0.1", f.ProjectManager.FileManager.CurrentProjectPath);
        }

        static void Close(frmMain f)
        {
            // A file written by hand reads back as changed, so the close asks first
            if (f.ProjectManager.FileManager.UnsavedChanges) AnswerBox("Yes");
            Click(f, "tsmiCloseProject_Click");
            WaitFor(() => !f.ProjectManager.FileManager.ProjectIsOpened, "the close");
        }

        [Fact]
        public void EachDownloadProfileOpensTheProjectTheDriveHolds()
        {
            WriteProject(Path.Combine(yaskawa, "KnightServoProject.ksp"), "Yaskawa line");
            var f = Start();
            // Auto finds the profile whose file the drive holds
            OpenFromDevice(f, "Auto");
            Assert.Equal("Yaskawa line", Nodes(f)[0]);
            Assert.Equal("Yaskawa", f.ProjectManager.FileManager.NetworkFileManager.SelectedDownloadProfile.Name);
            Close(f);

            WriteProject(Path.Combine(web, "KnightServoProject.ksp"), "S&M line");
            OpenFromDevice(f, "S&M");
            Assert.Equal("S&M line", Nodes(f)[0]);
            Close(f);
            OpenFromDevice(f, "Yaskawa");
            Assert.Equal("Yaskawa line", Nodes(f)[0]);
            Close(f);
            OpenFromDevice(f, "Manual", "FTP", "test", "test", "%2F/opt/SIEBMEYER/www/htdocs/KnightServoProject.ksp");
            Assert.Equal("S&M line", Nodes(f)[0]);
        }

        [Fact]
        public void EachUploadProfileSavesWhereItsDownloadProfileFindsIt()
        {
            string ksp = Path.Combine(dir, "press.ksp");
            WriteProject(ksp, "Press line");
            var f = Start(ksp);
            WaitFor(() => f.ProjectManager.FileManager.ProjectIsOpened && f.MainMenuStrip.Items[0].Enabled, "the project");

            // Saved again over HTTP: each upload gives its connection back, or the next open waits for one
            foreach (var profile in new[] { "Yaskawa", "S&M", "Yaskawa" })
            {
                AnswerDevice("127.0.0.1", profile);
                var box = AnswerBox();
                Click(f, "tsmiSaveToDevice_Click");
                WaitFor(() => box() != null, "the upload");
                Assert.Equal("File Upload Successful: File copied to device successfully.", box());
                Assert.Equal(ProjectLocationType.Network, f.ProjectManager.FileManager.CurrentProjectLocation);
                Assert.False(f.ProjectManager.FileManager.UnsavedChanges);

                Close(f);
                OpenFromDevice(f, profile);
                Assert.Equal("Press line", Nodes(f)[0]);
            }
            // HTTP to the Yaskawa folder, FTP to the web root
            Assert.True(File.Exists(Path.Combine(yaskawa, "KnightServoProject.ksp")));
            Assert.True(File.Exists(Path.Combine(web, "KnightServoProject.ksp")));
        }

        [Fact]
        public void ManualsAndDrawingsGoToTheDeviceZippedAndComeBackUnzipped()
        {
            File.WriteAllText(Path.Combine(dir, "wiring.pdf"), "wiring");
            File.WriteAllText(Path.Combine(dir, "safety.pdf"), "safety");
            WriteProject(Path.Combine(web, "KnightServoProject.ksp"), "S&M line");
            var f = Start();
            foreach (var kind in new[] { "Manuals", "Drawings" })
            {
                AnswerFiles(Path.Combine(dir, "wiring.pdf"), Path.Combine(dir, "safety.pdf"));
                AnswerDevice("127.0.0.1", "S&M");
                var box = AnswerBox();
                Click(f, "tsmiCopy" + kind + "ToDevice_Click");
                WaitFor(() => box() != null, "the copy to the device");
                Assert.Equal("File Upload Successful: File copied to device successfully.", box());
                using (var zip = ZipFile.OpenRead(Path.Combine(web, kind + ".zip")))
                    Assert.Equal(new[] { "safety.pdf", "wiring.pdf" }, zip.Entries.Select(e => e.Name).OrderBy(n => n));

                string target = Repo.NewFolder();
                AnswerFolder(target);
                // Auto finds the profile by the project file the drive holds
                AnswerDevice("127.0.0.1", kind == "Drawings" ? "Auto" : "S&M");
                Click(f, "tsmiCopy" + kind + "FromDevice_Click");
                Assert.Equal("wiring", File.ReadAllText(Path.Combine(target, "wiring.pdf")));
                Assert.Equal("safety", File.ReadAllText(Path.Combine(target, "safety.pdf")));
            }
        }

        [Fact]
        public void AWrongAddressOrAMissingFileShowsItsErrorAndChangesNothing()
        {
            var f = Start();
            // Nothing on the device: the open fails, the start page is usable again
            var box = AnswerBox();
            AnswerDevice("127.0.0.1", "S&M");
            f.tsmiOpenFromDevice_Click(f, EventArgs.Empty);
            WaitFor(() => box() != null, "the failure");
            Assert.StartsWith("Project Failed to Load:  Failed to download file.", box());
            Assert.Contains("404", box());
            Assert.False(f.ProjectManager.FileManager.ProjectIsOpened);
            Assert.True(f.MainMenuStrip.Items[0].Enabled);

            // A wrong address: the save fails and the project stays where it was
            string ksp = Path.Combine(dir, "press.ksp");
            WriteProject(ksp, "Press line");
            f.ProjectManager.FileManager.OpenProjectFromPath(ksp);
            WaitFor(() => f.ProjectManager.FileManager.ProjectIsOpened && f.MainMenuStrip.Items[0].Enabled, "the project");
            box = AnswerBox();
            AnswerDevice("127.0.0.2", "Yaskawa");
            Click(f, "tsmiSaveToDevice_Click");
            WaitFor(() => box() != null, "the failure");
            Assert.StartsWith("Upload Failed: ", box());
            Assert.Equal(ProjectLocationType.Local, f.ProjectManager.FileManager.CurrentProjectLocation);
            Assert.Equal(ksp, f.ProjectManager.FileManager.CurrentProjectPath);
            Assert.Empty(Directory.GetFiles(web, "*", SearchOption.AllDirectories));

            // Manuals the device does not hold: nothing is unzipped
            string target = Repo.NewFolder();
            box = AnswerBox();
            AnswerFolder(target);
            AnswerDevice("127.0.0.1", "S&M");
            Click(f, "tsmiCopyManualsFromDevice_Click");
            WaitFor(() => box() != null, "the failure");
            Assert.StartsWith("File Download Failed: Failed to copy files from device.", box());
            Assert.Empty(Directory.GetFiles(target));
        }
    }
}
