using System;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace BelteRel
{
    /// <summary>
    /// The document shown while no project is open: new project, open from file, open from device.
    /// </summary>
    public class frmStartPage : KnightForm
    {
        private Label lblTitle;
        private Button btnNewProject;
        private Button btnOpenFromFile;
        private Button btnOpenFromDevice;

        public frmStartPage(WorkspaceManager WorkspaceManager) : base(WorkspaceManager)
        {
            InitializeComponent();

            // Only a project close can remove the start page
            CloseButton = false;
            CloseButtonVisible = false;

            Show(WorkspaceManager.MainForm.MainDock, DockState.Document);
        }

        /// <summary>
        /// Disables the buttons while a project loads; the button of the running command says so.
        /// Calls after the page has closed do nothing.
        /// </summary>
        public void DisableButtons(OpenProjectCommand OpenCommand)
        {
            if (IsDisposed) return;

            btnNewProject.Enabled = false;
            btnOpenFromFile.Enabled = false;
            btnOpenFromDevice.Enabled = false;

            switch (OpenCommand)
            {
                case OpenProjectCommand.New: btnNewProject.Text = "Creating..."; break;
                case OpenProjectCommand.File:
                case OpenProjectCommand.FromPath: btnOpenFromFile.Text = "Opening..."; break;
                case OpenProjectCommand.Network: btnOpenFromDevice.Text = "Opening..."; break;
            }
        }

        public void EnableButtons()
        {
            if (IsDisposed) return;

            btnNewProject.Enabled = true;
            btnOpenFromFile.Enabled = true;
            btnOpenFromDevice.Enabled = true;
            btnNewProject.Text = "New Project";
            btnOpenFromFile.Text = "Open from File";
            btnOpenFromDevice.Text = "Open from Device";
        }

        private void btnNewProject_Click(object sender, EventArgs e)
        {
            WorkspaceManager.MainForm.tsmiNewProject_Click(sender, e);
        }

        private void btnOpenFromFile_Click(object sender, EventArgs e)
        {
            WorkspaceManager.MainForm.tsmiOpenFromFile_Click(sender, e);
        }

        private void btnOpenFromDevice_Click(object sender, EventArgs e)
        {
            WorkspaceManager.MainForm.tsmiOpenFromDevice_Click(sender, e);
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.btnNewProject = new Button();
            this.btnOpenFromFile = new Button();
            this.btnOpenFromDevice = new Button();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font("Microsoft Sans Serif", 24F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.lblTitle.Location = new Point(40, 40);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "BelteRel";
            // 
            // btnNewProject
            // 
            this.btnNewProject.Location = new Point(40, 100);
            this.btnNewProject.Name = "btnNewProject";
            this.btnNewProject.Size = new Size(200, 36);
            this.btnNewProject.TabIndex = 0;
            this.btnNewProject.Text = "New Project";
            this.btnNewProject.UseVisualStyleBackColor = true;
            this.btnNewProject.Click += new EventHandler(this.btnNewProject_Click);
            // 
            // btnOpenFromFile
            // 
            this.btnOpenFromFile.Location = new Point(40, 146);
            this.btnOpenFromFile.Name = "btnOpenFromFile";
            this.btnOpenFromFile.Size = new Size(200, 36);
            this.btnOpenFromFile.TabIndex = 1;
            this.btnOpenFromFile.Text = "Open from File";
            this.btnOpenFromFile.UseVisualStyleBackColor = true;
            this.btnOpenFromFile.Click += new EventHandler(this.btnOpenFromFile_Click);
            // 
            // btnOpenFromDevice
            // 
            this.btnOpenFromDevice.Location = new Point(40, 192);
            this.btnOpenFromDevice.Name = "btnOpenFromDevice";
            this.btnOpenFromDevice.Size = new Size(200, 36);
            this.btnOpenFromDevice.TabIndex = 2;
            this.btnOpenFromDevice.Text = "Open from Device";
            this.btnOpenFromDevice.UseVisualStyleBackColor = true;
            this.btnOpenFromDevice.Click += new EventHandler(this.btnOpenFromDevice_Click);
            // 
            // frmStartPage
            // 
            this.BackColor = Color.White;
            this.ClientSize = new Size(600, 400);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnNewProject);
            this.Controls.Add(this.btnOpenFromFile);
            this.Controls.Add(this.btnOpenFromDevice);
            this.Font = new Font("Microsoft Sans Serif", 13F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.Name = "frmStartPage";
            this.Text = "Start Page";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
