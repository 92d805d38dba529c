using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using cydaTix;
using FluentFTP;
using jaldaRel;
using Renci.SshNet;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The backup and restore tool (028) typed at as its users do, against the stand-in drive, and
    /// the rules its agents rest on.
    /// </summary>
    [Collection("drive")]
    public class BackupToolTests
    {
        readonly DriveFixture drive;
        public BackupToolTests(DriveFixture drive) { this.drive = drive; }

        /// <summary>The answer to the interface menu: the first Ethernet interface's key; none when the tool asks nothing.</summary>
        static string Interface()
        {
            var all = NetworkInterface.GetAllNetworkInterfaces();
            var keys = Enumerable.Range(0, all.Length).Where(i => all[i].NetworkInterfaceType == NetworkInterfaceType.Ethernet).ToList();
            return keys.Count > 1 ? keys[0] + "\n" : "";
        }

        /// <summary>Runs the tool: interface, target 127.0.0.1, then the typed commands, then exit.</summary>
        static string Tool(string input)
        {
            var output = Repo.Run("SD3BackupRestoreTool.exe", "", Repo.NewFolder(), Interface() + "CN\nST\n127.0.0.1\nB\n" + input + "X\n", 120000);
            Assert.DoesNotContain("Exception", output);
            return output;
        }

        static string Mode(string path)
        {
            var p = Process.Start(new ProcessStartInfo("stat", "-c %a \"" + path + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            var mode = p.StandardOutput.ReadToEnd().Trim();
            p.WaitForExit();
            return mode;
        }

        string[] DriveFiles()
        {
            File.WriteAllText(Path.Combine(drive.Dir("/opt/DRALAVIA/www/htdocs/sub"), "page.txt"), "page");
            File.WriteAllText(Path.Combine(drive.Dir("/opt/DRALAVIA/bin/knight"), "start.sh"), "#!/bin/sh");
            File.WriteAllText(Path.Combine(drive.Dir("/appdata"), "x.dat"), "data");
            return new[] { "opt/DRALAVIA/www/htdocs/sub/page.txt", "opt/DRALAVIA/bin/knight/start.sh", "appdata/x.dat" };
        }

        [Fact]
        public void ConfigureNetwork()
        {
            var output = Repo.Run("SD3BackupRestoreTool.exe", "", Repo.NewFolder(),
                Interface() + "CN\nST\naddress\n127.0.0.1\nSI\n" + Interface() + "IPS\n10.1.0.2\n255.255.0.0\nIPD\nTC\nI\nB\nX\n", 120000);
            Assert.Contains("Input is not an IP address", output);
            Assert.Contains("Current target: 127.0.0.1", output);
            // netsh's refusals; DHCP after a static address is no repeat.
            Assert.DoesNotContain("is incorrect", output);
            Assert.DoesNotContain("already enabled", output);
            Assert.Contains("Connection status: Connected", output);
            Assert.Contains("Test connectivity to the device.", output);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void CreateFullBackup()
        {
            var files = DriveFiles();
            var dir = Repo.NewFolder();
            File.WriteAllText(Path.Combine(dir, "old.ksa"), "");
            var output = Tool("BR\nCB\n" + Path.Combine(dir, "old.ksa") + "\n" + Path.Combine(dir, "b.zip") + "\n" + Path.Combine(dir, "b.ksa") + "\nB\n");
            Assert.Contains("File already exists", output);
            Assert.Contains("File extension is incorrect", output);
            Assert.False(File.Exists(Path.Combine(dir, "b.zip")));
            using (var ksa = ZipFile.OpenRead(Path.Combine(dir, "b.ksa")))
                foreach (var file in files)
                    using (var reader = new StreamReader(ksa.GetEntry(file).Open()))
                        Assert.Equal(File.ReadAllText(Path.Combine(drive.Root, file)), reader.ReadToEnd());
        }

        [Fact]
        public void RestoreBackup()
        {
            var files = DriveFiles();
            var ksa = Path.Combine(Repo.NewFolder(), "r.ksa");
            Tool("BR\nCB\n" + ksa + "\nB\n");
            File.WriteAllText(Path.Combine(drive.Root, files[0]), "changed");
            File.Delete(Path.Combine(drive.Root, files[2]));
            File.WriteAllText(Path.Combine(drive.Dir("/appdata"), "extra.dat"), "extra");
            Process.Start("chmod", "600 \"" + Path.Combine(drive.Root, files[1]) + "\"").WaitForExit();

            var output = Tool("BR\nRB\n" + ksa + ".missing.ksa\n" + ksa + "\nB\n");
            Assert.Contains("File does not exist", output);
            Assert.Equal("page", File.ReadAllText(Path.Combine(drive.Root, files[0])));
            Assert.Equal("data", File.ReadAllText(Path.Combine(drive.Root, files[2])));
            Assert.False(File.Exists(Path.Combine(drive.Root, "appdata", "extra.dat")));
            Assert.All(files, f => Assert.Equal("755", Mode(Path.Combine(drive.Root, f))));
        }

        [Fact]
        public void RebootDrive()
        {
            var log = Path.Combine(drive.Root, "reboot.log");
            var before = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
            var output = Tool("DC\nR\nB\n");
            Assert.Contains("Drive is rebooting", output);
            Assert.Equal(before + 1, File.ReadAllLines(log).Length);
        }

        [Fact]
        public void LocalInterfaceMustShareTheTargetNetworkButNotItsAddress()
        {
            var lo = NetworkInterface.GetAllNetworkInterfaces().First(i => i.NetworkInterfaceType == NetworkInterfaceType.Loopback);
            var console = Console.Out;
            try
            {
                var same = new StringWriter();
                Console.SetOut(same);
                NetworkConfigurationAgent.PrintLocalInterfaceInfo(lo, IPAddress.Parse("127.0.0.1"));
                var other = new StringWriter();
                Console.SetOut(other);
                NetworkConfigurationAgent.PrintLocalInterfaceInfo(lo, IPAddress.Parse("10.0.0.1"));

                Assert.Contains("must be different than target address", same.ToString());
                Assert.DoesNotContain("must match target network", same.ToString());
                Assert.Contains("must match target network", other.ToString());
                Assert.Contains("subnet must match target subnet (255.255.0.0)", other.ToString());
            }
            finally { Console.SetOut(console); }
        }

        [Fact]
        public void MirrorPathsFollowTheDrivePaths()
        {
            File.WriteAllText(Path.Combine(drive.Dir("/opt/DRALAVIA/www/htdocs"), "m.txt"), "drive");
            var mirror = Repo.NewFolder();
            var paths = new[] { "/opt/DRALAVIA/www/htdocs/m.txt" };
            using (var ftp = new FtpClient("127.0.0.1", "root", "<password>"))
            using (var ssh = new SshClient("127.0.0.1", "root", "<password>"))
            {
                Assert.True(SD3FileAgent.DownloadFilesFromDriveToMirror(ftp, mirror, paths));
                var local = Path.Combine(mirror, "opt", "DRALAVIA", "www", "htdocs", "m.txt");
                Assert.Equal("drive", File.ReadAllText(local));

                File.WriteAllText(local, "mirror");
                ssh.Connect();
                Assert.True(SD3FileAgent.UploadFilesAndSetPermissionsFromMirror(ftp, ssh, mirror, paths, "root", "root", "640"));

                // A file that cannot go up (a folder holds its name), in a subfolder or in the folder itself, fails a merge
                var tree = Repo.NewFolder();
                File.WriteAllText(Path.Combine(tree, "a.txt"), "a");
                File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(tree, "s")).FullName, "b.txt"), "b");
                drive.Dir("/merged/s/b.txt/x");
                Assert.False(SD3FileAgent.MergeDirectoryAndSetPermissions(ftp, ssh, tree, "/merged", "root", "root", "750"));
                Assert.Equal("a", File.ReadAllText(Path.Combine(drive.Root, "merged", "a.txt")));
                Directory.Delete(Path.Combine(drive.Root, "merged", "s", "b.txt"), true);
                File.Delete(Path.Combine(drive.Root, "merged", "a.txt"));
                drive.Dir("/merged/a.txt/x");
                Assert.False(SD3FileAgent.MergeDirectoryAndSetPermissions(ftp, ssh, tree, "/merged", "root", "root", "750"));
                Assert.Equal("b", File.ReadAllText(Path.Combine(drive.Root, "merged", "s", "b.txt")));
            }
            var onDrive = Path.Combine(drive.Root, "opt", "DRALAVIA", "www", "htdocs", "m.txt");
            Assert.Equal("mirror", File.ReadAllText(onDrive));
            Assert.Equal("640", Mode(onDrive));
        }
    }
}
