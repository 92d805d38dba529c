using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// Shows a log's entries, newest last; WorkspaceManager appends each new entry while it is open.
    /// </summary>
    public class frmLogDisplay : Form
    {
        private WorkspaceManager WorkspaceManager;
        private ListView lvEntries;

        public frmLogDisplay(WorkspaceManager WorkspaceManager, Logger Log)
        {
            this.WorkspaceManager = WorkspaceManager;

            InitializeComponent();

            Text = Log.Name + " Log";
            lock (Log.Entries)
            {
                foreach (LogEntry Entry in Log.Entries.ToList())
                {
                    AppendEntryToDisplay(Entry);
                }
            }

            Utilities.SetFormStartPosition(this, WorkspaceManager.MainForm);
        }

        public void AppendEntryToDisplay(LogEntry Entry)
        {
            ListViewItem Item = new ListViewItem(new string[] { Entry.Timestamp.ToString("G"), Entry.Type, Entry.Source, Entry.Message });
            if (Entry.Type == "Error") Item.ForeColor = Color.Red;
            lvEntries.Items.Add(Item);
            Item.EnsureVisible();
        }

        private void InitializeComponent()
        {
            this.lvEntries = new ListView();
            this.SuspendLayout();
            // 
            // lvEntries
            // 
            this.lvEntries.Columns.Add("Time", 130);
            this.lvEntries.Columns.Add("Type", 70);
            this.lvEntries.Columns.Add("Source", 260);
            this.lvEntries.Columns.Add("Message", 400);
            this.lvEntries.Dock = DockStyle.Fill;
            this.lvEntries.FullRowSelect = true;
            this.lvEntries.Name = "lvEntries";
            this.lvEntries.View = View.Details;
            // 
            // frmLogDisplay
            // 
            this.ClientSize = new Size(880, 360);
            this.Controls.Add(this.lvEntries);
            this.Name = "frmLogDisplay";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
