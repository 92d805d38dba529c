namespace BelteRel
{
    partial class frmMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.tsmiFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiNewProject = new System.Windows.Forms.ToolStripMenuItem();
            this.tssNew = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiOpenFromFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiOpenFromDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.tssOpen = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiImportFromFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tssImport = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSaveToFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSaveToDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.tssSave = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiCloseProject = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExitProgram = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSearchAndReplace = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDataLinkSearchAndReplace = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiNavigationLinkSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiProject = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiInsertDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiInsertHMI = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiInsertCustomPageContainer = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSetWelcomeMessage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSetStartPage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSetCounterInterval = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiUserLevel = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiUserLevelDisplay = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiUserLevelEnterPassword = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDebug = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiOpenDebugLog = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCopyFilesToDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCopyManualsToDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCopyDrawingsToDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCopyFilesFromDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCopyManualsFromDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCopyDrawingsFromDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.dockMain = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.stsMain = new System.Windows.Forms.StatusStrip();
            this.tslblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.openFilesDialog = new System.Windows.Forms.OpenFileDialog();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.mnuMain.SuspendLayout();
            this.stsMain.SuspendLayout();
            this.tlpMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuMain
            // 
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiFile,
            this.tsmiEdit,
            this.tsmiProject,
            this.tsmiUserLevel,
            this.tsmiDebug,
            this.tsmiHelp});
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.Padding = new System.Windows.Forms.Padding(6, 1, 0, 1);
            this.mnuMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.mnuMain.Size = new System.Drawing.Size(1350, 24);
            this.mnuMain.TabIndex = 3;
            this.mnuMain.Text = "Main Menu";
            this.mnuMain.Click += new System.EventHandler(this.mnuMain_Click);
            // 
            // tsmiFile
            // 
            this.tsmiFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNewProject,
            this.tssNew,
            this.tsmiOpenFromFile,
            this.tsmiOpenFromDevice,
            this.tssOpen,
            this.tsmiImportFromFile,
            this.tssImport,
            this.tsmiSaveToFile,
            this.tsmiSaveToDevice,
            this.tssSave,
            this.tsmiCloseProject,
            this.tsmiExitProgram});
            this.tsmiFile.Name = "tsmiFile";
            this.tsmiFile.Size = new System.Drawing.Size(37, 22);
            this.tsmiFile.Text = "File";
            // 
            // tsmiNewProject
            // 
            this.tsmiNewProject.Name = "tsmiNewProject";
            this.tsmiNewProject.Size = new System.Drawing.Size(172, 22);
            this.tsmiNewProject.Text = "New";
            this.tsmiNewProject.Click += new System.EventHandler(this.tsmiNewProject_Click);
            // 
            // tssNew
            // 
            this.tssNew.Name = "tssNew";
            this.tssNew.Size = new System.Drawing.Size(169, 6);
            // 
            // tsmiOpenFromFile
            // 
            this.tsmiOpenFromFile.Name = "tsmiOpenFromFile";
            this.tsmiOpenFromFile.Size = new System.Drawing.Size(172, 22);
            this.tsmiOpenFromFile.Text = "Open From File";
            this.tsmiOpenFromFile.Click += new System.EventHandler(this.tsmiOpenFromFile_Click);
            // 
            // tsmiOpenFromDevice
            // 
            this.tsmiOpenFromDevice.Name = "tsmiOpenFromDevice";
            this.tsmiOpenFromDevice.Size = new System.Drawing.Size(172, 22);
            this.tsmiOpenFromDevice.Text = "Open From Device";
            this.tsmiOpenFromDevice.Click += new System.EventHandler(this.tsmiOpenFromDevice_Click);
            // 
            // tssOpen
            // 
            this.tssOpen.Name = "tssOpen";
            this.tssOpen.Size = new System.Drawing.Size(169, 6);
            // 
            // tsmiImportFromFile
            // 
            this.tsmiImportFromFile.Name = "tsmiImportFromFile";
            this.tsmiImportFromFile.Size = new System.Drawing.Size(172, 22);
            this.tsmiImportFromFile.Text = "Import From File";
            this.tsmiImportFromFile.Click += new System.EventHandler(this.tsmiImportFromFile_Click);
            // 
            // tssImport
            // 
            this.tssImport.Name = "tssImport";
            this.tssImport.Size = new System.Drawing.Size(169, 6);
            // 
            // tsmiSaveToFile
            // 
            this.tsmiSaveToFile.Name = "tsmiSaveToFile";
            this.tsmiSaveToFile.Size = new System.Drawing.Size(172, 22);
            this.tsmiSaveToFile.Text = "Save To File";
            this.tsmiSaveToFile.Click += new System.EventHandler(this.tsmiSaveToFile_Click);
            // 
            // tsmiSaveToDevice
            // 
            this.tsmiSaveToDevice.Name = "tsmiSaveToDevice";
            this.tsmiSaveToDevice.Size = new System.Drawing.Size(172, 22);
            this.tsmiSaveToDevice.Text = "Save To Device";
            this.tsmiSaveToDevice.Click += new System.EventHandler(this.tsmiSaveToDevice_Click);
            // 
            // tssSave
            // 
            this.tssSave.Name = "tssSave";
            this.tssSave.Size = new System.Drawing.Size(169, 6);
            // 
            // tsmiCloseProject
            // 
            this.tsmiCloseProject.Name = "tsmiCloseProject";
            this.tsmiCloseProject.Size = new System.Drawing.Size(172, 22);
            this.tsmiCloseProject.Text = "Close";
            this.tsmiCloseProject.Click += new System.EventHandler(this.tsmiCloseProject_Click);
            // 
            // tsmiExitProgram
            // 
            this.tsmiExitProgram.Name = "tsmiExitProgram";
            this.tsmiExitProgram.Size = new System.Drawing.Size(172, 22);
            this.tsmiExitProgram.Text = "Exit";
            this.tsmiExitProgram.Click += new System.EventHandler(this.tsmiExitProgram_Click);
            // 
            // tsmiEdit
            // 
            this.tsmiEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSearchAndReplace});
            this.tsmiEdit.Name = "tsmiEdit";
            this.tsmiEdit.Size = new System.Drawing.Size(39, 22);
            this.tsmiEdit.Text = "Edit";
            // 
            // tsmiSearchAndReplace
            // 
            this.tsmiSearchAndReplace.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiDataLinkSearchAndReplace,
            this.tsmiNavigationLinkSearch});
            this.tsmiSearchAndReplace.Name = "tsmiSearchAndReplace";
            this.tsmiSearchAndReplace.Size = new System.Drawing.Size(180, 22);
            this.tsmiSearchAndReplace.Text = "Search/Replace";
            // 
            // tsmiDataLinkSearchAndReplace
            // 
            this.tsmiDataLinkSearchAndReplace.Name = "tsmiDataLinkSearchAndReplace";
            this.tsmiDataLinkSearchAndReplace.Size = new System.Drawing.Size(180, 22);
            this.tsmiDataLinkSearchAndReplace.Text = "Data Links";
            this.tsmiDataLinkSearchAndReplace.Click += new System.EventHandler(this.tsmiDataLinkSearchAndReplace_Click);
            // 
            // tsmiNavigationLinkSearch
            // 
            this.tsmiNavigationLinkSearch.Name = "tsmiNavigationLinkSearch";
            this.tsmiNavigationLinkSearch.Size = new System.Drawing.Size(180, 22);
            this.tsmiNavigationLinkSearch.Text = "Navigation Links";
            this.tsmiNavigationLinkSearch.Click += new System.EventHandler(this.tsmiNavigationLinkSearch_Click);
            // 
            // tsmiProject
            // 
            this.tsmiProject.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiInsert,
            this.tsmiSetWelcomeMessage,
            this.tsmiSetStartPage,
            this.tsmiSetCounterInterval});
            this.tsmiProject.Name = "tsmiProject";
            this.tsmiProject.Size = new System.Drawing.Size(56, 22);
            this.tsmiProject.Text = "Project";
            // 
            // tsmiInsert
            // 
            this.tsmiInsert.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiInsertDevice,
            this.tsmiInsertHMI,
            this.tsmiInsertCustomPageContainer});
            this.tsmiInsert.Name = "tsmiInsert";
            this.tsmiInsert.Size = new System.Drawing.Size(192, 22);
            this.tsmiInsert.Text = "Insert";
            // 
            // tsmiInsertDevice
            // 
            this.tsmiInsertDevice.Name = "tsmiInsertDevice";
            this.tsmiInsertDevice.Size = new System.Drawing.Size(200, 22);
            this.tsmiInsertDevice.Text = "Device";
            this.tsmiInsertDevice.Click += new System.EventHandler(this.tsmiInsertDevice_Click);
            // 
            // tsmiInsertHMI
            // 
            this.tsmiInsertHMI.Name = "tsmiInsertHMI";
            this.tsmiInsertHMI.Size = new System.Drawing.Size(200, 22);
            this.tsmiInsertHMI.Text = "HMI";
            this.tsmiInsertHMI.Click += new System.EventHandler(this.tsmiInsertHMI_Click);
            // 
            // tsmiInsertCustomPageContainer
            // 
            this.tsmiInsertCustomPageContainer.Name = "tsmiInsertCustomPageContainer";
            this.tsmiInsertCustomPageContainer.Size = new System.Drawing.Size(200, 22);
            this.tsmiInsertCustomPageContainer.Text = "Custom Page Container";
            this.tsmiInsertCustomPageContainer.Click += new System.EventHandler(this.tsmiInsertCustomPageContainer_Click);
            // 
            // tsmiSetWelcomeMessage
            // 
            this.tsmiSetWelcomeMessage.Name = "tsmiSetWelcomeMessage";
            this.tsmiSetWelcomeMessage.Size = new System.Drawing.Size(192, 22);
            this.tsmiSetWelcomeMessage.Text = "Set Welcome Message";
            this.tsmiSetWelcomeMessage.Click += new System.EventHandler(this.tsmiSetWelcomeMessage_Click);
            // 
            // tsmiSetStartPage
            // 
            this.tsmiSetStartPage.Name = "tsmiSetStartPage";
            this.tsmiSetStartPage.Size = new System.Drawing.Size(192, 22);
            this.tsmiSetStartPage.Text = "Set Start Page";
            this.tsmiSetStartPage.Click += new System.EventHandler(this.tsmiSetStartPage_Click);
            // 
            // tsmiSetCounterInterval
            // 
            this.tsmiSetCounterInterval.Name = "tsmiSetCounterInterval";
            this.tsmiSetCounterInterval.Size = new System.Drawing.Size(192, 22);
            this.tsmiSetCounterInterval.Text = "Set Counter Interval";
            this.tsmiSetCounterInterval.Click += new System.EventHandler(this.tsmiSetCounterInterval_Click);
            // 
            // tsmiUserLevel
            // 
            this.tsmiUserLevel.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiUserLevelDisplay,
            this.tsmiUserLevelEnterPassword});
            this.tsmiUserLevel.Name = "tsmiUserLevel";
            this.tsmiUserLevel.Size = new System.Drawing.Size(72, 22);
            this.tsmiUserLevel.Text = "User Level";
            // 
            // tsmiUserLevelDisplay
            // 
            this.tsmiUserLevelDisplay.Enabled = false;
            this.tsmiUserLevelDisplay.Name = "tsmiUserLevelDisplay";
            this.tsmiUserLevelDisplay.Size = new System.Drawing.Size(154, 22);
            this.tsmiUserLevelDisplay.Text = "User: Basic";
            // 
            // tsmiUserLevelEnterPassword
            // 
            this.tsmiUserLevelEnterPassword.Name = "tsmiUserLevelEnterPassword";
            this.tsmiUserLevelEnterPassword.Size = new System.Drawing.Size(154, 22);
            this.tsmiUserLevelEnterPassword.Text = "Enter Password";
            this.tsmiUserLevelEnterPassword.Click += new System.EventHandler(this.tsmiUserLevelEnterPassword_Click);
            // 
            // tsmiDebug
            // 
            this.tsmiDebug.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiOpenDebugLog});
            this.tsmiDebug.Name = "tsmiDebug";
            this.tsmiDebug.Size = new System.Drawing.Size(54, 22);
            this.tsmiDebug.Text = "Debug";
            // 
            // tsmiOpenDebugLog
            // 
            this.tsmiOpenDebugLog.Name = "tsmiOpenDebugLog";
            this.tsmiOpenDebugLog.Size = new System.Drawing.Size(126, 22);
            this.tsmiOpenDebugLog.Text = "Open Log";
            this.tsmiOpenDebugLog.Click += new System.EventHandler(this.tsmiOpenDebugLog_Click);
            // 
            // tsmiHelp
            // 
            this.tsmiHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCopyFilesToDevice,
            this.tsmiCopyFilesFromDevice,
            this.tsmiAbout});
            this.tsmiHelp.Name = "tsmiHelp";
            this.tsmiHelp.Size = new System.Drawing.Size(44, 22);
            this.tsmiHelp.Text = "Help";
            // 
            // tsmiCopyFilesToDevice
            // 
            this.tsmiCopyFilesToDevice.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCopyManualsToDevice,
            this.tsmiCopyDrawingsToDevice});
            this.tsmiCopyFilesToDevice.Name = "tsmiCopyFilesToDevice";
            this.tsmiCopyFilesToDevice.Size = new System.Drawing.Size(214, 22);
            this.tsmiCopyFilesToDevice.Text = "Copy To Device";
            // 
            // tsmiCopyManualsToDevice
            // 
            this.tsmiCopyManualsToDevice.Name = "tsmiCopyManualsToDevice";
            this.tsmiCopyManualsToDevice.Size = new System.Drawing.Size(123, 22);
            this.tsmiCopyManualsToDevice.Text = "Manuals";
            this.tsmiCopyManualsToDevice.Click += new System.EventHandler(this.tsmiCopyManualsToDevice_Click);
            // 
            // tsmiCopyDrawingsToDevice
            // 
            this.tsmiCopyDrawingsToDevice.Name = "tsmiCopyDrawingsToDevice";
            this.tsmiCopyDrawingsToDevice.Size = new System.Drawing.Size(123, 22);
            this.tsmiCopyDrawingsToDevice.Text = "Drawings";
            this.tsmiCopyDrawingsToDevice.Click += new System.EventHandler(this.tsmiCopyDrawingsToDevice_Click);
            // 
            // tsmiCopyFilesFromDevice
            // 
            this.tsmiCopyFilesFromDevice.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCopyManualsFromDevice,
            this.tsmiCopyDrawingsFromDevice});
            this.tsmiCopyFilesFromDevice.Name = "tsmiCopyFilesFromDevice";
            this.tsmiCopyFilesFromDevice.Size = new System.Drawing.Size(214, 22);
            this.tsmiCopyFilesFromDevice.Text = "Copy From Device";
            // 
            // tsmiCopyManualsFromDevice
            // 
            this.tsmiCopyManualsFromDevice.Name = "tsmiCopyManualsFromDevice";
            this.tsmiCopyManualsFromDevice.Size = new System.Drawing.Size(123, 22);
            this.tsmiCopyManualsFromDevice.Text = "Manuals";
            this.tsmiCopyManualsFromDevice.Click += new System.EventHandler(this.tsmiCopyManualsFromDevice_Click);
            // 
            // tsmiCopyDrawingsFromDevice
            // 
            this.tsmiCopyDrawingsFromDevice.Name = "tsmiCopyDrawingsFromDevice";
            this.tsmiCopyDrawingsFromDevice.Size = new System.Drawing.Size(123, 22);
            this.tsmiCopyDrawingsFromDevice.Text = "Drawings";
            this.tsmiCopyDrawingsFromDevice.Click += new System.EventHandler(this.tsmiCopyDrawingsFromDevice_Click);
            // 
            // tsmiAbout
            // 
            this.tsmiAbout.Name = "tsmiAbout";
            this.tsmiAbout.Size = new System.Drawing.Size(214, 22);
            this.tsmiAbout.Text = "About BelteRel";
            this.tsmiAbout.Click += new System.EventHandler(this.tsmiAbout_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Knight Servo Project (*.ksp)|*.ksp";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.FileName = "KnightServoProject";
            this.saveFileDialog.Filter = "Knight Servo Project (*.ksp)|*.ksp";
            // 
            // dockMain
            // 
            this.dockMain.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.dockMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockMain.Location = new System.Drawing.Point(0, 0);
            this.dockMain.Margin = new System.Windows.Forms.Padding(0);
            this.dockMain.Name = "dockMain";
            this.dockMain.Size = new System.Drawing.Size(1350, 636);
            this.dockMain.TabIndex = 0;
            // 
            // stsMain
            // 
            this.stsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tslblStatus,
            this.tsLabel});
            this.stsMain.Location = new System.Drawing.Point(0, 660);
            this.stsMain.Name = "stsMain";
            this.stsMain.Size = new System.Drawing.Size(1350, 22);
            this.stsMain.TabIndex = 6;
            this.stsMain.Text = "Main Status";
            // 
            // tslblStatus
            // 
            this.tslblStatus.Name = "tslblStatus";
            this.tslblStatus.Size = new System.Drawing.Size(0, 17);
            // 
            // tsLabel
            // 
            this.tsLabel.Name = "tsLabel";
            this.tsLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // openFilesDialog
            // 
            this.openFilesDialog.Multiselect = true;
            this.openFilesDialog.ReadOnlyChecked = true;
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 1;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.Controls.Add(this.dockMain, 0, 0);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 24);
            this.tlpMain.Margin = new System.Windows.Forms.Padding(0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 1;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.Size = new System.Drawing.Size(1350, 636);
            this.tlpMain.TabIndex = 8;
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(1350, 682);
            this.Controls.Add(this.tlpMain);
            this.Controls.Add(this.stsMain);
            this.Controls.Add(this.mnuMain);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.mnuMain;
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "frmMain";
            this.Text = "BelteRel";
            this.Deactivate += new System.EventHandler(this.frmMain_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.stsMain.ResumeLayout(false);
            this.stsMain.PerformLayout();
            this.tlpMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private WeifenLuo.WinFormsUI.Docking.DockPanel dockMain;
        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem tsmiFile;
        private System.Windows.Forms.ToolStripMenuItem tsmiNewProject;
        private System.Windows.Forms.ToolStripSeparator tssNew;
        private System.Windows.Forms.ToolStripMenuItem tsmiExitProgram;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.ToolStripMenuItem tsmiCloseProject;
        private System.Windows.Forms.StatusStrip stsMain;
        private System.Windows.Forms.ToolStripStatusLabel tslblStatus;
        private System.Windows.Forms.ToolStripMenuItem tsmiUserLevel;
        private System.Windows.Forms.ToolStripMenuItem tsmiUserLevelDisplay;
        private System.Windows.Forms.ToolStripMenuItem tsmiUserLevelEnterPassword;
        private System.Windows.Forms.ToolStripStatusLabel tsLabel;
        private System.Windows.Forms.ToolStripMenuItem tsmiDebug;
        private System.Windows.Forms.ToolStripMenuItem tsmiOpenDebugLog;
        private System.Windows.Forms.ToolStripMenuItem tsmiHelp;
        private System.Windows.Forms.ToolStripMenuItem tsmiAbout;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyFilesFromDevice;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyManualsFromDevice;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyDrawingsFromDevice;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyFilesToDevice;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyManualsToDevice;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyDrawingsToDevice;
        private System.Windows.Forms.OpenFileDialog openFilesDialog;
        private System.Windows.Forms.ToolStripMenuItem tsmiOpenFromFile;
        private System.Windows.Forms.ToolStripMenuItem tsmiOpenFromDevice;
        private System.Windows.Forms.ToolStripSeparator tssOpen;
        private System.Windows.Forms.ToolStripMenuItem tsmiSaveToFile;
        private System.Windows.Forms.ToolStripMenuItem tsmiSaveToDevice;
        private System.Windows.Forms.ToolStripSeparator tssSave;
        private System.Windows.Forms.ToolStripMenuItem tsmiProject;
        private System.Windows.Forms.ToolStripMenuItem tsmiInsert;
        private System.Windows.Forms.ToolStripMenuItem tsmiInsertDevice;
        private System.Windows.Forms.ToolStripMenuItem tsmiInsertHMI;
        private System.Windows.Forms.ToolStripMenuItem tsmiInsertCustomPageContainer;
        private System.Windows.Forms.ToolStripMenuItem tsmiSetWelcomeMessage;
        private System.Windows.Forms.ToolStripMenuItem tsmiSetStartPage;
        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.ToolStripMenuItem tsmiSetCounterInterval;
        private System.Windows.Forms.ToolStripMenuItem tsmiImportFromFile;
        private System.Windows.Forms.ToolStripSeparator tssImport;
        private System.Windows.Forms.ToolStripMenuItem tsmiEdit;
        private System.Windows.Forms.ToolStripMenuItem tsmiSearchAndReplace;
        private System.Windows.Forms.ToolStripMenuItem tsmiDataLinkSearchAndReplace;
        private System.Windows.Forms.ToolStripMenuItem tsmiNavigationLinkSearch;
    }
}
