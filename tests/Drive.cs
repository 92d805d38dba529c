using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Paths of the checkout and a way to run one of its programs as its users do.
    /// </summary>
    public static class Repo
    {
        public static readonly string Root = FindRoot();
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        static string FindRoot()
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Project.slnx"))) return d.FullName;
            return Environment.GetEnvironmentVariable("REPO_ROOT") ?? Directory.GetCurrentDirectory();
        }

        public static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "t" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Runs a program of the build under Mono, stubs/bin first on PATH; returns its output.</summary>
        public static string Run(string exe, string args, string workDir, string stdin = null, int timeoutMs = 60000)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + args)
            {
                WorkingDirectory = workDir, UseShellExecute = false,
                RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true,
            };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["PATH"] = Path.Combine(Root, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH");
            using (var p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                var output = p.StandardOutput.ReadToEndAsync();
                if (stdin != null) p.StandardInput.Write(stdin);
                p.StandardInput.Close();
                Assert.True(p.WaitForExit(timeoutMs), exe + " did not end");
                return output.Result + err.Result;
            }
        }

        /// <summary>Answers the next modal dialog that shows a button with this text, by clicking it.</summary>
        public static void Answer(string buttonText)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    var b = f.Controls.Cast<Control>().SelectMany(Flatten).OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == buttonText);
                    if (f.Modal && b != null) { timer.Stop(); timer.Dispose(); b.PerformClick(); return; }
                }
            };
            timer.Start();
        }

        static System.Collections.Generic.IEnumerable<Control> Flatten(Control c) =>
            new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(Flatten));
    }

    /// <summary>
    /// The stand-in drive (stubs/drive/drive.py) on 127.0.0.1, with its files in a fresh folder,
    /// started once for the tests of the "drive" collection and stopped after them.
    /// </summary>
    public class DriveFixture : IDisposable
    {
        public readonly string Root = Repo.NewFolder();
        readonly Process process;

        public DriveFixture()
        {
            var psi = new ProcessStartInfo("/usr/bin/python3", "\"" + Path.Combine(Repo.Root, "stubs", "drive", "drive.py") + "\" \"" + Root + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            process = Process.Start(psi);
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && line != "ready") { }
            Assert.Equal("ready", line);
        }

        /// <summary>A folder of the drive, made if missing, by its path on the drive ("/opt/x").</summary>
        public string Dir(string drivePath)
        {
            var dir = Path.Combine(Root, drivePath.TrimStart('/'));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public void Dispose()
        {
            try { process.Kill(); process.WaitForExit(5000); } catch (Exception) { }
        }
    }

    [CollectionDefinition("drive")]
    public class DriveCollection : ICollectionFixture<DriveFixture> { }
}
