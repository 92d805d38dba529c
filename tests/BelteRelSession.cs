using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BelteRel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// BelteRel's main window started in the test process as the program starts it, with the UI
    /// helpers the BelteRel tests share; every window is closed and every device stopped after a test.
    /// </summary>
    public abstract class BelteRelSession : IDisposable
    {
        protected readonly List<frmMain> started = new List<frmMain>();

        protected frmMain Start(params string[] args)
        {
            // Project loads finish on the UI thread, as in the program
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var f = new frmMain(args);
            started.Add(f);
            f.Show();
            Pump(200);
            return f;
        }

        /// <summary>Knight level and a new project, as a user starts one.</summary>
        protected frmMain NewProject()
        {
            var f = Start();
            OnModal(m => m is frmTextEntry, m => { Flatten(m).OfType<TextBox>().First().Text = "<KNIGHT_PASSWORD_PREFIX>" + DateTime.Now.ToString("HHmm"); ButtonOf(m, "OK").PerformClick(); });
            Call(f, "tsmiUserLevelEnterPassword_Click", f, EventArgs.Empty);
            f.tsmiNewProject_Click(f, EventArgs.Empty);
            WaitFor(() => f.ProjectManager.FileManager.ProjectIsOpened && WM(f).TreeForm != null && Field<ToolStripMenuItem>(f, "tsmiFile").Enabled, "the new project");
            return f;
        }

        public void Dispose()
        {
            foreach (var f in started)
            {
                foreach (var d in f.ProjectManager.DeviceManager.DeviceList) { if (d.ConnectionStatus == DeviceConnectionState.Connected) d.TriggerDisconnect(false); d.TriggerDeactivation(); }
                f.AppCloseRequested = true;
                if (!f.IsDisposed) f.Dispose();
            }
            foreach (var form in Application.OpenForms.Cast<Form>().Where(x => x.GetType().Assembly == typeof(frmMain).Assembly).ToList()) form.Dispose();
            Pump(300);
        }

        protected static WorkspaceManager WM(frmMain f) => f.ProjectManager.WorkspaceManager;

        /// <summary>Runs act on the next visible modal form that matches, from a timer of the UI thread.</summary>
        protected static void OnModal(Func<Form, bool> match, Action<Form> act)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal && x.Visible && match(x));
                if (f != null) { timer.Stop(); timer.Dispose(); act(f); }
            };
            timer.Start();
        }

        protected static Button ButtonOf(Form f, string text) => Flatten(f).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == text);

        protected static IEnumerable<Control> Flatten(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(Flatten));

        protected static void Pump(int ms)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(10); }
        }

        protected static void WaitFor(Func<bool> done, string what)
        {
            var sw = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(sw.ElapsedMilliseconds < 30000, "timed out waiting for " + what);
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Pump(50);
        }

        protected static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);

        protected static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
    }
}
