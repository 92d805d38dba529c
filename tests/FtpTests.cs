using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ftp;
using Xunit;

namespace Tests
{
    [Collection("drive")]
    public class FtpTests
    {
        readonly DriveFixture drive;
        public FtpTests(DriveFixture drive) { this.drive = drive; }

        static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(o, args);
        static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        [Fact]
        public void GuiLogsInBrowsesUploadsAndDownloads()
        {
            File.WriteAllText(Path.Combine(drive.Dir("/gui/in"), "r.txt"), "remote");
            var local = Repo.NewFolder();
            Directory.CreateDirectory(Path.Combine(local, "sub"));
            File.WriteAllText(Path.Combine(local, "sub", "u.txt"), "up");
            var start = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(local);
            try
            {
                using (var gui = new FtpGui(new string[0]))
                {
                    gui.Show();
                    Field<TextBox>(gui, "txtServer").Text = "127.0.0.1";
                    Field<TextBox>(gui, "txtUser").Text = "test";
                    Field<TextBox>(gui, "txtPassword").Text = "test";
                    Call(gui, "txtPassword_Leave", null, EventArgs.Empty);
                    Field<TextBox>(gui, "txtRemotePath").Text = "/gui";
                    Call(gui, "txtRemotePath_Leave", null, EventArgs.Empty);
                    var remote = Field<ListBox>(gui, "lbRemoteFiles");
                    Assert.Contains("in", remote.Items.Cast<string>());

                    remote.SelectedItem = "in";
                    Call(gui, "lbRemoteFiles_DoubleClick", null, EventArgs.Empty);
                    Assert.Equal("/gui/in/", Field<TextBox>(gui, "txtRemotePath").Text);
                    remote.SelectedItem = "r.txt";
                    Call(gui, "lbRemoteFiles_DoubleClick", null, EventArgs.Empty);
                    Assert.Equal("remote", File.ReadAllText(Path.Combine(local, "r.txt")));

                    var files = Field<ListBox>(gui, "lbLocalFiles");
                    files.SelectedItem = "sub";
                    Call(gui, "lbLocalFiles_DoubleClick", null, EventArgs.Empty);
                    Assert.Equal(Path.Combine(local, "sub"), Field<TextBox>(gui, "txtLocalPath").Text);
                    files.SelectedItem = "u.txt";
                    Repo.Answer("Yes");
                    Call(gui, "lbLocalFiles_DoubleClick", null, EventArgs.Empty);
                    Assert.Equal("up", File.ReadAllText(Path.Combine(drive.Root, "gui", "in", "u.txt")));
                }
            }
            finally { Directory.SetCurrentDirectory(start); }
        }

        [Fact]
        public void ConsoleInterpreterRunsTypedCommands()
        {
            var local = Repo.NewFolder();
            var back = Repo.NewFolder();
            File.WriteAllText(Path.Combine(local, "a.txt"), "console");
            drive.Dir("/con");
            var script = string.Join("\n", "open 127.0.0.1", "user test test", "cd /con", "mkdir box", "cd box",
                "lcd " + local, "put a.txt", "rename a.txt c.txt ", "rename c.txt b.txt", "ls", "lcd " + back, "get b.txt",
                "delete b.txt", "cd ..", "mkdir gone", "rmdir gone", "cd /nowhere", "pwd", "quit", "");
            var start = Directory.GetCurrentDirectory();
            var (oldIn, oldOut) = (Console.In, Console.Out);
            var output = new StringWriter();
            Console.SetIn(new StringReader(script));
            Console.SetOut(output);
            try { new FtpConsole().Interpreter(new string[0]); }
            finally { Console.SetIn(oldIn); Console.SetOut(oldOut); Directory.SetCurrentDirectory(start); }

            Assert.Equal("console", File.ReadAllText(Path.Combine(back, "b.txt")));
            Assert.Empty(Directory.GetFiles(Path.Combine(drive.Root, "con", "box")));
            Assert.False(Directory.Exists(Path.Combine(drive.Root, "con", "gone")));
            Assert.Contains("Failed to change remote folder.", output.ToString());
            Assert.Contains("Current directory: /con", output.ToString());
        }

        [Fact]
        public void UploadFileToolPutsMatchingFiles()
        {
            var local = Repo.NewFolder();
            File.WriteAllText(Path.Combine(local, "a.txt"), "1");
            File.WriteAllText(Path.Combine(local, "b.dat"), "2");
            var target = drive.Dir("/tools/up");
            Repo.Run("ftp_upload_file.exe", "127.0.0.1 test test /tools/up *.txt", local);
            Assert.Equal(new[] { "a.txt" }, Directory.GetFiles(target).Select(Path.GetFileName));
            Assert.Contains("Not enough parameters.", Repo.Run("ftp_upload_file.exe", "127.0.0.1 test test", local));
        }

        [Fact]
        public void DownloadFileToolGetsMatchingFiles()
        {
            var source = drive.Dir("/tools/down");
            File.WriteAllText(Path.Combine(source, "x.txt"), "x");
            File.WriteAllText(Path.Combine(source, "y.bin"), "y");
            var local = Repo.NewFolder();
            Repo.Run("ftp_download_file.exe", "127.0.0.1 test test /tools/down *.txt", local);
            Assert.Equal(new[] { "x.txt" }, Directory.GetFiles(local).Select(Path.GetFileName));
        }

        [Fact]
        public void ListDownloadMirrorsEachListedFolder()
        {
            File.WriteAllText(Path.Combine(drive.Dir("/list/my dir"), "q.bin"), "q");
            File.WriteAllText(Path.Combine(drive.Dir("/list/plain"), "p.txt"), "p");
            var local = Repo.NewFolder();
            Repo.Run("ftp_download_list.exe", "127.0.0.1 test test - " + Path.Combine(local, "out"), local, "/list/my\\ dir?*.bin\n/list/plain?p.txt\n\n");
            Assert.Equal("q", File.ReadAllText(Path.Combine(local, "out", "list", "my dir", "q.bin")));
            Assert.Equal("p", File.ReadAllText(Path.Combine(local, "out", "list", "plain", "p.txt")));
        }

        [Fact]
        public void UploadDirectoryToolRecreatesTheTree()
        {
            var local = Repo.NewFolder();
            Directory.CreateDirectory(Path.Combine(local, "tree a", "deep"));
            File.WriteAllText(Path.Combine(local, "tree a", "deep", "g.txt"), "g");
            Repo.Run("ftp_upload_directory.exe", "127.0.0.1 test test " + local, local);
            Assert.Equal("g", File.ReadAllText(Path.Combine(drive.Root, "tree a", "deep", "g.txt")));
        }

        [Fact]
        public void ObvotorUserStopsUploadsAndStartsTheProgram()
        {
            var local = Repo.NewFolder();
            var output = Directory.CreateDirectory(Path.Combine(local, "output")).FullName;
            foreach (var name in new[] { "p.prj", "f.txt", "user_program", "run.sh" })
                File.WriteAllText(Path.Combine(output, name), name);
            var web = drive.Dir("/opt/DRALAVIA/www/htdocs");
            var bin = drive.Dir("/opt/DRALAVIA/bin/knight");
            File.Delete(Path.Combine(drive.Root, "telnet.log"));
            Repo.Run("obvotor.exe", "127.0.0.1 23 user", local);
            Assert.True(File.Exists(Path.Combine(web, "p.prj")) && File.Exists(Path.Combine(web, "f.txt")));
            Assert.True(File.Exists(Path.Combine(bin, "user_program")) && File.Exists(Path.Combine(bin, "run.sh")));
            var log = File.ReadAllText(Path.Combine(drive.Root, "telnet.log"));
            Assert.True(log.IndexOf("kill_user_program.sh") < log.IndexOf("start_user_program.sh"));
        }

        [Fact]
        public void ObvotorDriveUploadsTheSettingsFiles()
        {
            var local = Repo.NewFolder();
            var output = Directory.CreateDirectory(Path.Combine(local, "output")).FullName;
            File.WriteAllText(Path.Combine(output, "s.sh"), "s");
            File.WriteAllText(Path.Combine(output, "d.dat"), "d");
            var appdata = drive.Dir("/appdata");
            drive.Dir("/opt/DRALAVIA/bin/knight");
            Repo.Run("obvotor.exe", "127.0.0.1 23 drive", local);
            Assert.True(File.Exists(Path.Combine(appdata, "d.dat")));
            Assert.True(File.Exists(Path.Combine(drive.Root, "opt", "DRALAVIA", "bin", "knight", "s.sh")));
        }

        [Fact]
        public void MissingRemoteFolderKeepsThePath()
        {
            drive.Dir("/keep");
            var client = new FtpClient("127.0.0.1");
            client.SetUser("test", "test");
            Assert.True(client.ChangeDirectory("/keep"));
            Assert.False(client.ChangeDirectory("missing"));
            Assert.Equal("/keep/", client.GetWorkingDirectory());
        }

        [Fact]
        public void GlobbingMatchesPrefixMiddleAndSuffix()
        {
            var names = new[] { "a.txt", "ab.txt", "b.txt", "a.dat", "axbyc" };
            Assert.Equal(new[] { "a.txt", "b.txt", "ab.txt" }.OrderBy(x => x), Parsing.GlobbedFileList("*.txt", names).OrderBy(x => x));
            Assert.Equal(new[] { "a.txt", "ab.txt", "a.dat", "axbyc" }, Parsing.GlobbedFileList("a*", names));
            Assert.Equal(new[] { "axbyc" }, Parsing.GlobbedFileList("a*b*c", names));
            Assert.Equal(new[] { "b.txt" }, Parsing.GlobbedFileList("b.txt", names));
            Assert.Equal(names, Parsing.GlobbedFileList("", names));
        }
    }
}
