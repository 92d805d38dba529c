/*
 * Builds the main form's tabbed editors, grids, context menus and event wiring.
 */
namespace SD3UserProgramEditor
{
    #region USING DIRECTIVES

    using System;
    using System.Windows.Forms;
    #endregion

    public partial class MainForm : Form
    {
        /// <summary>
        /// Layout stays suspended until every control is attached, then resumes once.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle DataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle DataGridViewCellStyle2 = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.GoToNextTab = new System.Windows.Forms.Button();
            this.GoToPreviousTab = new System.Windows.Forms.Button();
            this.MainTabContainer = new System.Windows.Forms.TabControl();
            this.DriveInfoTab = new System.Windows.Forms.TabPage();
            this.GatewayAddressBox = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.SubnetMaskBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.FileUpdateCounterBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.UserRevMinorBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.UserRevMajorBox = new System.Windows.Forms.TextBox();
            this.txtVerA = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.DriveNameBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.IpAddressBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ConfigOptionsTab = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.RealtimeModbus = new System.Windows.Forms.CheckBox();
            this.ManualModeOnly = new System.Windows.Forms.CheckBox();
            this.EnableHeartbeat = new System.Windows.Forms.CheckBox();
            this.EnableMessageLog = new System.Windows.Forms.CheckBox();
            this.EnableFwdWarning = new System.Windows.Forms.CheckBox();
            this.EnableRvsWarning = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.EnableSecondFloatLc = new System.Windows.Forms.CheckBox();
            this.LiftLcAlwaysConnected = new System.Windows.Forms.CheckBox();
            this.EnableAccelerometer = new System.Windows.Forms.CheckBox();
            this.FloatLcAlwaysConnected = new System.Windows.Forms.CheckBox();
            this.PresetConfigSelector = new System.Windows.Forms.ComboBox();
            this.LiftBelowFloat = new System.Windows.Forms.CheckBox();
            this.EnableActiveDampening = new System.Windows.Forms.CheckBox();
            this.EnableAnalogTrigger = new System.Windows.Forms.CheckBox();
            this.EnableAutotune = new System.Windows.Forms.CheckBox();
            this.EnablePolynomialCorrection = new System.Windows.Forms.CheckBox();
            this.EnableNotchFilter = new System.Windows.Forms.CheckBox();
            this.ProjectVarListEditorTab = new System.Windows.Forms.TabPage();
            this.ProjectVariables = new System.Windows.Forms.DataGridView();
            this.colVarName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colVarType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colVarComment = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ProjectVarContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.DeleteProjectVariable = new System.Windows.Forms.ToolStripMenuItem();
            this.RetainVarListEditorTab = new System.Windows.Forms.TabPage();
            this.RetainVarEditor = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RetainVarContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.DeleteRetainVarRowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RemoteConnectionConfigTab = new System.Windows.Forms.TabPage();
            this.RemoteConnectionConfig = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colHeartbeat = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colIP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPort = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colProto = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colReadRemoteSource = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colReadSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWriteRemoteDestination = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWriteSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RemoteConfigContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.DeleteRemoteConnection = new System.Windows.Forms.ToolStripMenuItem();
            this.LocalIoMappingTab = new System.Windows.Forms.TabPage();
            this.LocalIoMap = new System.Windows.Forms.DataGridView();
            this.colIoNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colIoDir = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colMappedVarName = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Num = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RemoteIoMappingTab = new System.Windows.Forms.TabPage();
            this.RemoteIoMap = new System.Windows.Forms.DataGridView();
            this.colRemoteMapName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRemoteBitNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRemoteMappedVarName = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.MotionEditorTab = new System.Windows.Forms.TabPage();
            this.CopyMotionButton = new System.Windows.Forms.Button();
            this.MotionEditor = new System.Windows.Forms.DataGridView();
            this.colMotionBitName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMotionBitExpression = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeleteMotionButton = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.AddNewMotionButton = new System.Windows.Forms.Button();
            this.MotionSelector = new System.Windows.Forms.ComboBox();
            this.SequenceEditorTab = new System.Windows.Forms.TabPage();
            this.txtSeqCycleEnd = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.SequenceCycleTimeBox = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.SequenceEditor = new System.Windows.Forms.DataGridView();
            this.colSeqStepName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSeqFault = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colSeqFaultBit = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colSeqStepTimeout = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSeqStepStartCond = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSeqStepCompCond = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SequenceEditorContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.DeleteSequenceRowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OtherCodeEditor = new UiElements.CodeEditorTab();
            this.CodeEditorContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MacroInsertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AbsMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AtdMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BinaryMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LimitHiMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LimitHiLoMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LimitLoMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MaxMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MinMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Min3MacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OnsMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OsfMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OsrMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OtlMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OtuMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RBinaryMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TofMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TonMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.DeadbandMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExceedsLowerLimitMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExceedsUpperLimitMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExpCurveMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FilterMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.IsOutsideLimitsMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.IsOutsideWindowMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.IsWithinLimitsMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.IsWithinWindowMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.FaultMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MessageMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.WarningMacroMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.VariableInsertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ServoVarInsertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RemoteIoInsertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MotionVarInsertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PreDefInsertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ProjectVarInsertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.CutTextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CopyTextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PasteTextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UndoChangeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RedoChangeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LogicalAssignmentEditorTab = new System.Windows.Forms.TabPage();
            this.LogicalAssignmentEditor = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LogicalAssignmentContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.UserFaultText = new System.Windows.Forms.TabPage();
            this.UserFaultTable = new System.Windows.Forms.DataGridView();
            this.colUserFaultNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUserFaultDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserWarningText = new System.Windows.Forms.TabPage();
            this.UserWarningTable = new System.Windows.Forms.DataGridView();
            this.colUserWarnNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUserWarnDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserMessageText = new System.Windows.Forms.TabPage();
            this.UserMessageTable = new System.Windows.Forms.DataGridView();
            this.colUserMsgNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUserMsgDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tbFaultDesc = new System.Windows.Forms.TabPage();
            this.dgvFaultDesc = new System.Windows.Forms.DataGridView();
            this.colFaultNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFaultDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tbWarnDesc = new System.Windows.Forms.TabPage();
            this.dgvWarnDesc = new System.Windows.Forms.DataGridView();
            this.colWarnNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWarnDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tbMsgDesc = new System.Windows.Forms.TabPage();
            this.dgvMsgDesc = new System.Windows.Forms.DataGridView();
            this.colMsgNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMsgDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tbUserPrg = new System.Windows.Forms.TabPage();
            this.tbUserMain = new System.Windows.Forms.TabControl();
            this.MainFormMenu = new System.Windows.Forms.MenuStrip();
            this.FileMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.NewProjectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenProjectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveProjectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveProjectAsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.ProgramExitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.EditMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.ReplaceVariableNameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuImportIoConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.ImportAllDataMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ImportMotionDataMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ImportLocalIoMapMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ImportRemoteConfigMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuExportIoConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportAllDataMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportLocalIoMapMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportRemoteConfigMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportRetainVarInfoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FindMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FindNextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.PreferencesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ProjectMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.BuildProjectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DownloadProjectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ProjectMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.ModifyKSPFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ProjectMenuSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.UploadProjectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SetDriveIpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SetDriveNameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.ViewHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.MainTabContainer.SuspendLayout();
            this.DriveInfoTab.SuspendLayout();
            this.ConfigOptionsTab.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.ProjectVarListEditorTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ProjectVariables)).BeginInit();
            this.ProjectVarContextMenu.SuspendLayout();
            this.RetainVarListEditorTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RetainVarEditor)).BeginInit();
            this.RetainVarContextMenu.SuspendLayout();
            this.RemoteConnectionConfigTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RemoteConnectionConfig)).BeginInit();
            this.RemoteConfigContextMenu.SuspendLayout();
            this.LocalIoMappingTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LocalIoMap)).BeginInit();
            this.RemoteIoMappingTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RemoteIoMap)).BeginInit();
            this.MotionEditorTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MotionEditor)).BeginInit();
            this.SequenceEditorTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SequenceEditor)).BeginInit();
            this.SequenceEditorContextMenu.SuspendLayout();
            this.CodeEditorContextMenu.SuspendLayout();
            this.LogicalAssignmentEditorTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LogicalAssignmentEditor)).BeginInit();
            this.LogicalAssignmentContextMenu.SuspendLayout();
            this.UserFaultText.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UserFaultTable)).BeginInit();
            this.UserWarningText.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UserWarningTable)).BeginInit();
            this.UserMessageText.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UserMessageTable)).BeginInit();
            this.tbFaultDesc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFaultDesc)).BeginInit();
            this.tbWarnDesc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvWarnDesc)).BeginInit();
            this.tbMsgDesc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMsgDesc)).BeginInit();
            this.tbUserPrg.SuspendLayout();
            this.MainFormMenu.SuspendLayout();
            this.SuspendLayout();
            //
            //GoToNextTab
            //
            this.GoToNextTab.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
            this.GoToNextTab.Location = new System.Drawing.Point(676, 520);
            this.GoToNextTab.Name = "GoToNextTab";
            this.GoToNextTab.Size = new System.Drawing.Size(106, 46);
            this.GoToNextTab.TabIndex = 2;
            this.GoToNextTab.Text = "Next";
            this.GoToNextTab.UseVisualStyleBackColor = true;
            //
            //GoToPreviousTab
            //
            this.GoToPreviousTab.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
            this.GoToPreviousTab.Enabled = false;
            this.GoToPreviousTab.Location = new System.Drawing.Point(12, 520);
            this.GoToPreviousTab.Name = "GoToPreviousTab";
            this.GoToPreviousTab.Size = new System.Drawing.Size(106, 46);
            this.GoToPreviousTab.TabIndex = 3;
            this.GoToPreviousTab.Text = "Previous";
            this.GoToPreviousTab.UseVisualStyleBackColor = true;
            //
            //MainTabContainer
            //
            this.MainTabContainer.Anchor = ((System.Windows.Forms.AnchorStyles)(((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right))));
            this.MainTabContainer.CausesValidation = false;
            this.MainTabContainer.Controls.Add(this.DriveInfoTab);
            this.MainTabContainer.Controls.Add(this.ConfigOptionsTab);
            this.MainTabContainer.Controls.Add(this.ProjectVarListEditorTab);
            this.MainTabContainer.Controls.Add(this.RetainVarListEditorTab);
            this.MainTabContainer.Controls.Add(this.RemoteConnectionConfigTab);
            this.MainTabContainer.Controls.Add(this.LocalIoMappingTab);
            this.MainTabContainer.Controls.Add(this.RemoteIoMappingTab);
            this.MainTabContainer.Controls.Add(this.MotionEditorTab);
            this.MainTabContainer.Controls.Add(this.SequenceEditorTab);
            this.MainTabContainer.Controls.Add(this.OtherCodeEditor);
            this.MainTabContainer.Controls.Add(this.LogicalAssignmentEditorTab);
            this.MainTabContainer.Controls.Add(this.UserFaultText);
            this.MainTabContainer.Controls.Add(this.UserWarningText);
            this.MainTabContainer.Controls.Add(this.UserMessageText);
            this.MainTabContainer.ItemSize = new System.Drawing.Size(58, 21);
            this.MainTabContainer.Location = new System.Drawing.Point(12, 27);
            this.MainTabContainer.Name = "MainTabContainer";
            this.MainTabContainer.SelectedIndex = 0;
            this.MainTabContainer.Size = new System.Drawing.Size(770, 478);
            this.MainTabContainer.TabIndex = 4;
            //
            //DriveInfoTab
            //
            this.DriveInfoTab.Controls.Add(this.GatewayAddressBox);
            this.DriveInfoTab.Controls.Add(this.label11);
            this.DriveInfoTab.Controls.Add(this.SubnetMaskBox);
            this.DriveInfoTab.Controls.Add(this.label2);
            this.DriveInfoTab.Controls.Add(this.label7);
            this.DriveInfoTab.Controls.Add(this.FileUpdateCounterBox);
            this.DriveInfoTab.Controls.Add(this.label6);
            this.DriveInfoTab.Controls.Add(this.UserRevMinorBox);
            this.DriveInfoTab.Controls.Add(this.label5);
            this.DriveInfoTab.Controls.Add(this.UserRevMajorBox);
            this.DriveInfoTab.Controls.Add(this.txtVerA);
            this.DriveInfoTab.Controls.Add(this.label4);
            this.DriveInfoTab.Controls.Add(this.DriveNameBox);
            this.DriveInfoTab.Controls.Add(this.label3);
            this.DriveInfoTab.Controls.Add(this.IpAddressBox);
            this.DriveInfoTab.Controls.Add(this.label1);
            this.DriveInfoTab.Location = new System.Drawing.Point(4, 25);
            this.DriveInfoTab.Name = "DriveInfoTab";
            this.DriveInfoTab.Padding = new System.Windows.Forms.Padding(3);
            this.DriveInfoTab.Size = new System.Drawing.Size(762, 449);
            this.DriveInfoTab.TabIndex = 0;
            this.DriveInfoTab.Text = "Drive Info";
            this.DriveInfoTab.UseVisualStyleBackColor = true;
            //
            //GatewayAddressBox
            //
            this.GatewayAddressBox.Location = new System.Drawing.Point(91, 139);
            this.GatewayAddressBox.Name = "GatewayAddressBox";
            this.GatewayAddressBox.Size = new System.Drawing.Size(278, 20);
            this.GatewayAddressBox.TabIndex = 17;
            this.GatewayAddressBox.Text = "0.0.0.0";
            this.GatewayAddressBox.TextChanged += new System.EventHandler(this.GatewayAddressBox_TextChanged);
            //
            //label11
            //
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(9, 142);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(52, 13);
            this.label11.TabIndex = 16;
            this.label11.Text = "Gateway:";
            //
            //SubnetMaskBox
            //
            this.SubnetMaskBox.Location = new System.Drawing.Point(91, 113);
            this.SubnetMaskBox.Name = "SubnetMaskBox";
            this.SubnetMaskBox.Size = new System.Drawing.Size(278, 20);
            this.SubnetMaskBox.TabIndex = 15;
            this.SubnetMaskBox.Text = "255.255.0.0";
            //
            //label2
            //
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 116);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(73, 13);
            this.label2.TabIndex = 14;
            this.label2.Text = "Subnet Mask:";
            //
            //label7
            //
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(243, 35);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(10, 13);
            this.label7.TabIndex = 13;
            this.label7.Text = ".";
            //
            //FileUpdateCounterBox
            //
            this.FileUpdateCounterBox.Location = new System.Drawing.Point(259, 32);
            this.FileUpdateCounterBox.Name = "FileUpdateCounterBox";
            this.FileUpdateCounterBox.ReadOnly = true;
            this.FileUpdateCounterBox.Size = new System.Drawing.Size(34, 20);
            this.FileUpdateCounterBox.TabIndex = 12;
            this.FileUpdateCounterBox.Text = "0";
            //
            //label6
            //
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(187, 35);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(10, 13);
            this.label6.TabIndex = 11;
            this.label6.Text = ".";
            //
            //UserRevMinorBox
            //
            this.UserRevMinorBox.Location = new System.Drawing.Point(203, 32);
            this.UserRevMinorBox.Name = "UserRevMinorBox";
            this.UserRevMinorBox.Size = new System.Drawing.Size(34, 20);
            this.UserRevMinorBox.TabIndex = 10;
            this.UserRevMinorBox.Text = "0";
            //
            //label5
            //
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(131, 35);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(10, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = ".";
            //
            //UserRevMajorBox
            //
            this.UserRevMajorBox.Location = new System.Drawing.Point(147, 32);
            this.UserRevMajorBox.Name = "UserRevMajorBox";
            this.UserRevMajorBox.Size = new System.Drawing.Size(34, 20);
            this.UserRevMajorBox.TabIndex = 8;
            this.UserRevMajorBox.Text = "0";
            //
            //txtVerA
            //
            this.txtVerA.Location = new System.Drawing.Point(91, 32);
            this.txtVerA.Name = "txtVerA";
            this.txtVerA.ReadOnly = true;
            this.txtVerA.Size = new System.Drawing.Size(34, 20);
            this.txtVerA.TabIndex = 7;
            this.txtVerA.Text = "0";
            //
            //label4
            //
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 35);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(45, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Version:";
            //
            //DriveNameBox
            //
            this.DriveNameBox.Location = new System.Drawing.Point(91, 6);
            this.DriveNameBox.Name = "DriveNameBox";
            this.DriveNameBox.Size = new System.Drawing.Size(278, 20);
            this.DriveNameBox.TabIndex = 5;
            this.DriveNameBox.Text = "Project Load Error";
            //
            //label3
            //
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(38, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Name:";
            //
            //IpAddressBox
            //
            this.IpAddressBox.Location = new System.Drawing.Point(91, 87);
            this.IpAddressBox.Name = "IpAddressBox";
            this.IpAddressBox.Size = new System.Drawing.Size(278, 20);
            this.IpAddressBox.TabIndex = 1;
            this.IpAddressBox.Text = "192.168.2.101";
            //
            //label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 90);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "IP Address:";
            //
            //ConfigOptionsTab
            //
            this.ConfigOptionsTab.Controls.Add(this.groupBox2);
            this.ConfigOptionsTab.Controls.Add(this.groupBox1);
            this.ConfigOptionsTab.Location = new System.Drawing.Point(4, 25);
            this.ConfigOptionsTab.Name = "ConfigOptionsTab";
            this.ConfigOptionsTab.Padding = new System.Windows.Forms.Padding(3);
            this.ConfigOptionsTab.Size = new System.Drawing.Size(762, 449);
            this.ConfigOptionsTab.TabIndex = 1;
            this.ConfigOptionsTab.Text = "Options";
            this.ConfigOptionsTab.UseVisualStyleBackColor = true;
            //
            //groupBox2
            //
            this.groupBox2.Controls.Add(this.RealtimeModbus);
            this.groupBox2.Controls.Add(this.ManualModeOnly);
            this.groupBox2.Controls.Add(this.EnableHeartbeat);
            this.groupBox2.Controls.Add(this.EnableMessageLog);
            this.groupBox2.Controls.Add(this.EnableFwdWarning);
            this.groupBox2.Controls.Add(this.EnableRvsWarning);
            this.groupBox2.Location = new System.Drawing.Point(307, 6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(290, 403);
            this.groupBox2.TabIndex = 18;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Functions";
            //
            //RealtimeModbus
            //
            this.RealtimeModbus.AutoSize = true;
            this.RealtimeModbus.Location = new System.Drawing.Point(6, 134);
            this.RealtimeModbus.Name = "RealtimeModbus";
            this.RealtimeModbus.Size = new System.Drawing.Size(191, 17);
            this.RealtimeModbus.TabIndex = 21;
            this.RealtimeModbus.Text = "Enable Cyclic Rate Modbus Server";
            this.RealtimeModbus.UseVisualStyleBackColor = true;
            //
            //ManualModeOnly
            //
            this.ManualModeOnly.AutoSize = true;
            this.ManualModeOnly.Location = new System.Drawing.Point(6, 111);
            this.ManualModeOnly.Name = "ManualModeOnly";
            this.ManualModeOnly.Size = new System.Drawing.Size(115, 17);
            this.ManualModeOnly.TabIndex = 20;
            this.ManualModeOnly.Text = "Manual Mode Only";
            this.ManualModeOnly.UseVisualStyleBackColor = true;
            //
            //EnableHeartbeat
            //
            this.EnableHeartbeat.AutoSize = true;
            this.EnableHeartbeat.Location = new System.Drawing.Point(6, 19);
            this.EnableHeartbeat.Name = "EnableHeartbeat";
            this.EnableHeartbeat.Size = new System.Drawing.Size(203, 17);
            this.EnableHeartbeat.TabIndex = 17;
            this.EnableHeartbeat.Text = "Enable Program Heartbeat Monitoring";
            this.EnableHeartbeat.UseVisualStyleBackColor = true;
            //
            //EnableMessageLog
            //
            this.EnableMessageLog.AutoSize = true;
            this.EnableMessageLog.Location = new System.Drawing.Point(6, 88);
            this.EnableMessageLog.Name = "EnableMessageLog";
            this.EnableMessageLog.Size = new System.Drawing.Size(95, 17);
            this.EnableMessageLog.TabIndex = 12;
            this.EnableMessageLog.Text = "Log Messages";
            this.EnableMessageLog.UseVisualStyleBackColor = true;
            //
            //EnableFwdWarning
            //
            this.EnableFwdWarning.AutoSize = true;
            this.EnableFwdWarning.Location = new System.Drawing.Point(6, 42);
            this.EnableFwdWarning.Name = "EnableFwdWarning";
            this.EnableFwdWarning.Size = new System.Drawing.Size(167, 17);
            this.EnableFwdWarning.TabIndex = 13;
            this.EnableFwdWarning.Text = "Enable Forward Limit Warning";
            this.EnableFwdWarning.UseVisualStyleBackColor = true;
            //
            //EnableRvsWarning
            //
            this.EnableRvsWarning.AutoSize = true;
            this.EnableRvsWarning.Location = new System.Drawing.Point(6, 65);
            this.EnableRvsWarning.Name = "EnableRvsWarning";
            this.EnableRvsWarning.Size = new System.Drawing.Size(169, 17);
            this.EnableRvsWarning.TabIndex = 14;
            this.EnableRvsWarning.Text = "Enable Reverse Limit Warning";
            this.EnableRvsWarning.UseVisualStyleBackColor = true;
            //
            //groupBox1
            //
            this.groupBox1.Controls.Add(this.EnableSecondFloatLc);
            this.groupBox1.Controls.Add(this.LiftLcAlwaysConnected);
            this.groupBox1.Controls.Add(this.EnableAccelerometer);
            this.groupBox1.Controls.Add(this.FloatLcAlwaysConnected);
            this.groupBox1.Controls.Add(this.PresetConfigSelector);
            this.groupBox1.Controls.Add(this.LiftBelowFloat);
            this.groupBox1.Controls.Add(this.EnableActiveDampening);
            this.groupBox1.Controls.Add(this.EnableAnalogTrigger);
            this.groupBox1.Controls.Add(this.EnableAutotune);
            this.groupBox1.Controls.Add(this.EnablePolynomialCorrection);
            this.groupBox1.Controls.Add(this.EnableNotchFilter);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(290, 403);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Control";
            //
            //EnableSecondFloatLc
            //
            this.EnableSecondFloatLc.AutoSize = true;
            this.EnableSecondFloatLc.Location = new System.Drawing.Point(7, 253);
            this.EnableSecondFloatLc.Name = "EnableSecondFloatLc";
            this.EnableSecondFloatLc.Size = new System.Drawing.Size(126, 17);
            this.EnableSecondFloatLc.TabIndex = 20;
            this.EnableSecondFloatLc.Text = "Dual Float Load Cells";
            this.EnableSecondFloatLc.UseVisualStyleBackColor = true;
            this.EnableSecondFloatLc.CheckedChanged += new System.EventHandler(this.EnableSecondFloatLc_CheckedChanged);
            //
            //LiftLcAlwaysConnected
            //
            this.LiftLcAlwaysConnected.AutoSize = true;
            this.LiftLcAlwaysConnected.Location = new System.Drawing.Point(7, 230);
            this.LiftLcAlwaysConnected.Name = "LiftLcAlwaysConnected";
            this.LiftLcAlwaysConnected.Size = new System.Drawing.Size(178, 17);
            this.LiftLcAlwaysConnected.TabIndex = 19;
            this.LiftLcAlwaysConnected.Text = "Lift Load Cell Always Connected";
            this.LiftLcAlwaysConnected.UseVisualStyleBackColor = true;
            //
            //EnableAccelerometer
            //
            this.EnableAccelerometer.AutoSize = true;
            this.EnableAccelerometer.Location = new System.Drawing.Point(7, 184);
            this.EnableAccelerometer.Name = "EnableAccelerometer";
            this.EnableAccelerometer.Size = new System.Drawing.Size(130, 17);
            this.EnableAccelerometer.TabIndex = 18;
            this.EnableAccelerometer.Text = "Enable Accelerometer";
            this.EnableAccelerometer.UseVisualStyleBackColor = true;
            //
            //FloatLcAlwaysConnected
            //
            this.FloatLcAlwaysConnected.AutoSize = true;
            this.FloatLcAlwaysConnected.Location = new System.Drawing.Point(7, 207);
            this.FloatLcAlwaysConnected.Name = "FloatLcAlwaysConnected";
            this.FloatLcAlwaysConnected.Size = new System.Drawing.Size(187, 17);
            this.FloatLcAlwaysConnected.TabIndex = 18;
            this.FloatLcAlwaysConnected.Text = "Float Load Cell Always Connected";
            this.FloatLcAlwaysConnected.UseVisualStyleBackColor = true;
            //
            //PresetConfigSelector
            //
            this.PresetConfigSelector.FormattingEnabled = true;
            this.PresetConfigSelector.Items.AddRange(new object[] {
            "Inline Handle",
            "Fixture Handle w/ Trigger",
            "Fixture Handle w/o Trigger",
            "Digital Lift Only",
            "Roller Chain Inline Handle",
            "Roller Chain Fixture Handle w/ Trigger",
            "Roller Chain Fixture Handle w/o Trigger",
            "Roller Chain Digital Lift Only",
            "Tractor"});
            this.PresetConfigSelector.Location = new System.Drawing.Point(7, 19);
            this.PresetConfigSelector.Name = "PresetConfigSelector";
            this.PresetConfigSelector.Size = new System.Drawing.Size(233, 21);
            this.PresetConfigSelector.TabIndex = 11;
            this.PresetConfigSelector.Text = "Pre-defined Settings";
            //
            //LiftBelowFloat
            //
            this.LiftBelowFloat.AutoSize = true;
            this.LiftBelowFloat.Location = new System.Drawing.Point(7, 46);
            this.LiftBelowFloat.Name = "LiftBelowFloat";
            this.LiftBelowFloat.Size = new System.Drawing.Size(98, 17);
            this.LiftBelowFloat.TabIndex = 0;
            this.LiftBelowFloat.Text = "Lift Below Float";
            this.LiftBelowFloat.UseVisualStyleBackColor = true;
            //
            //EnableActiveDampening
            //
            this.EnableActiveDampening.AutoSize = true;
            this.EnableActiveDampening.Location = new System.Drawing.Point(7, 69);
            this.EnableActiveDampening.Name = "EnableActiveDampening";
            this.EnableActiveDampening.Size = new System.Drawing.Size(149, 17);
            this.EnableActiveDampening.TabIndex = 2;
            this.EnableActiveDampening.Text = "Enable Active Dampening";
            this.EnableActiveDampening.UseVisualStyleBackColor = true;
            //
            //EnableAnalogTrigger
            //
            this.EnableAnalogTrigger.AutoSize = true;
            this.EnableAnalogTrigger.Location = new System.Drawing.Point(7, 92);
            this.EnableAnalogTrigger.Name = "EnableAnalogTrigger";
            this.EnableAnalogTrigger.Size = new System.Drawing.Size(131, 17);
            this.EnableAnalogTrigger.TabIndex = 4;
            this.EnableAnalogTrigger.Text = "Enable Analog Trigger";
            this.EnableAnalogTrigger.UseVisualStyleBackColor = true;
            //
            //EnableAutotune
            //
            this.EnableAutotune.AutoSize = true;
            this.EnableAutotune.Location = new System.Drawing.Point(7, 161);
            this.EnableAutotune.Name = "EnableAutotune";
            this.EnableAutotune.Size = new System.Drawing.Size(105, 17);
            this.EnableAutotune.TabIndex = 9;
            this.EnableAutotune.Text = "Enable Autotune";
            this.EnableAutotune.UseVisualStyleBackColor = true;
            //
            //EnablePolynomialCorrection
            //
            this.EnablePolynomialCorrection.AutoSize = true;
            this.EnablePolynomialCorrection.Location = new System.Drawing.Point(7, 115);
            this.EnablePolynomialCorrection.Name = "EnablePolynomialCorrection";
            this.EnablePolynomialCorrection.Size = new System.Drawing.Size(200, 17);
            this.EnablePolynomialCorrection.TabIndex = 7;
            this.EnablePolynomialCorrection.Text = "Enable Polynomial Weight Correction";
            this.EnablePolynomialCorrection.UseVisualStyleBackColor = true;
            //
            //EnableNotchFilter
            //
            this.EnableNotchFilter.AutoSize = true;
            this.EnableNotchFilter.Location = new System.Drawing.Point(7, 138);
            this.EnableNotchFilter.Name = "EnableNotchFilter";
            this.EnableNotchFilter.Size = new System.Drawing.Size(116, 17);
            this.EnableNotchFilter.TabIndex = 8;
            this.EnableNotchFilter.Text = "Enable Notch Filter";
            this.EnableNotchFilter.UseVisualStyleBackColor = true;
            //
            //ProjectVarListEditorTab
            //
            this.ProjectVarListEditorTab.Controls.Add(this.ProjectVariables);
            this.ProjectVarListEditorTab.Location = new System.Drawing.Point(4, 25);
            this.ProjectVarListEditorTab.Name = "ProjectVarListEditorTab";
            this.ProjectVarListEditorTab.Size = new System.Drawing.Size(762, 449);
            this.ProjectVarListEditorTab.TabIndex = 7;
            this.ProjectVarListEditorTab.Text = "Variables";
            this.ProjectVarListEditorTab.UseVisualStyleBackColor = true;
            //
            //ProjectVariables
            //
            this.ProjectVariables.AllowDrop = true;
            this.ProjectVariables.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            DataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            DataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            DataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f);
            DataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            DataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            DataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            DataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ProjectVariables.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.ProjectVariables.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ProjectVariables.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colVarName,
            this.colVarType,
            this.colVarComment});
            this.ProjectVariables.ContextMenuStrip = this.ProjectVarContextMenu;
            DataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            DataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            DataGridViewCellStyle2.Font = new System.Drawing.Font("Lucida Console", 10f);
            DataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            DataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            DataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            DataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ProjectVariables.DefaultCellStyle = DataGridViewCellStyle2;
            this.ProjectVariables.Location = new System.Drawing.Point(3, 3);
            this.ProjectVariables.MultiSelect = false;
            this.ProjectVariables.Name = "ProjectVariables";
            this.ProjectVariables.RowHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.ProjectVariables.Size = new System.Drawing.Size(742, 426);
            this.ProjectVariables.TabIndex = 2;
            //
            //colVarName
            //
            this.colVarName.HeaderText = "Name";
            this.colVarName.Name = "colVarName";
            this.colVarName.Width = 128;
            //
            //colVarType
            //
            this.colVarType.HeaderText = "Type";
            this.colVarType.Items.AddRange(new object[] {
            "bool",
            "int",
            "float",
            "long",
            "double"});
            this.colVarType.Name = "colVarType";
            this.colVarType.Width = 64;
            //
            //colVarComment
            //
            this.colVarComment.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colVarComment.HeaderText = "Comment";
            this.colVarComment.Name = "colVarComment";
            //
            //ProjectVarContextMenu
            //
            this.ProjectVarContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DeleteProjectVariable});
            this.ProjectVarContextMenu.Name = "mnuDeleteRow";
            this.ProjectVarContextMenu.Size = new System.Drawing.Size(108, 26);
            //
            //DeleteProjectVariable
            //
            this.DeleteProjectVariable.Name = "DeleteProjectVariable";
            this.DeleteProjectVariable.Size = new System.Drawing.Size(107, 22);
            this.DeleteProjectVariable.Text = "Delete";
            //
            //RetainVarListEditorTab
            //
            this.RetainVarListEditorTab.Controls.Add(this.RetainVarEditor);
            this.RetainVarListEditorTab.Location = new System.Drawing.Point(4, 25);
            this.RetainVarListEditorTab.Name = "RetainVarListEditorTab";
            this.RetainVarListEditorTab.Size = new System.Drawing.Size(762, 449);
            this.RetainVarListEditorTab.TabIndex = 15;
            this.RetainVarListEditorTab.Text = "Retain Vars";
            this.RetainVarListEditorTab.UseVisualStyleBackColor = true;
            //
            //RetainVarEditor
            //
            this.RetainVarEditor.AllowDrop = true;
            this.RetainVarEditor.AllowUserToResizeRows = false;
            this.RetainVarEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.RetainVarEditor.CausesValidation = false;
            this.RetainVarEditor.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.RetainVarEditor.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.RetainVarEditor.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2});
            this.RetainVarEditor.ContextMenuStrip = this.RetainVarContextMenu;
            this.RetainVarEditor.DefaultCellStyle = DataGridViewCellStyle2;
            this.RetainVarEditor.Location = new System.Drawing.Point(3, 3);
            this.RetainVarEditor.MultiSelect = false;
            this.RetainVarEditor.Name = "RetainVarEditor";
            this.RetainVarEditor.RowHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.RetainVarEditor.Size = new System.Drawing.Size(742, 426);
            this.RetainVarEditor.TabIndex = 3;
            //
            //dataGridViewTextBoxColumn1
            //
            this.dataGridViewTextBoxColumn1.HeaderText = "Name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Width = 128;
            //
            //dataGridViewTextBoxColumn2
            //
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.HeaderText = "Comment";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //RetainVarContextMenu
            //
            this.RetainVarContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DeleteRetainVarRowMenuItem});
            this.RetainVarContextMenu.Name = "mnuDeleteRow";
            this.RetainVarContextMenu.Size = new System.Drawing.Size(108, 26);
            //
            //DeleteRetainVarRowMenuItem
            //
            this.DeleteRetainVarRowMenuItem.Name = "DeleteRetainVarRowMenuItem";
            this.DeleteRetainVarRowMenuItem.Size = new System.Drawing.Size(107, 22);
            this.DeleteRetainVarRowMenuItem.Text = "Delete";
            //
            //RemoteConnectionConfigTab
            //
            this.RemoteConnectionConfigTab.Controls.Add(this.RemoteConnectionConfig);
            this.RemoteConnectionConfigTab.Location = new System.Drawing.Point(4, 25);
            this.RemoteConnectionConfigTab.Name = "RemoteConnectionConfigTab";
            this.RemoteConnectionConfigTab.Size = new System.Drawing.Size(762, 449);
            this.RemoteConnectionConfigTab.TabIndex = 2;
            this.RemoteConnectionConfigTab.Text = "Remote I/O";
            this.RemoteConnectionConfigTab.UseVisualStyleBackColor = true;
            //
            //RemoteConnectionConfig
            //
            this.RemoteConnectionConfig.AllowDrop = true;
            this.RemoteConnectionConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoteConnectionConfig.CausesValidation = false;
            this.RemoteConnectionConfig.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.RemoteConnectionConfig.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.RemoteConnectionConfig.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colHeartbeat,
            this.colIP,
            this.colPort,
            this.colProto,
            this.colReadRemoteSource,
            this.colReadSize,
            this.colWriteRemoteDestination,
            this.colWriteSize});
            this.RemoteConnectionConfig.ContextMenuStrip = this.RemoteConfigContextMenu;
            this.RemoteConnectionConfig.DefaultCellStyle = DataGridViewCellStyle2;
            this.RemoteConnectionConfig.Location = new System.Drawing.Point(3, 3);
            this.RemoteConnectionConfig.Name = "RemoteConnectionConfig";
            this.RemoteConnectionConfig.RowHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.RemoteConnectionConfig.Size = new System.Drawing.Size(742, 426);
            this.RemoteConnectionConfig.TabIndex = 0;
            //
            //colName
            //
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            //
            //colHeartbeat
            //
            this.colHeartbeat.HeaderText = "HB";
            this.colHeartbeat.Name = "colHeartbeat";
            this.colHeartbeat.Width = 32;
            //
            //colIP
            //
            this.colIP.HeaderText = "IP";
            this.colIP.Name = "colIP";
            //
            //colPort
            //
            this.colPort.HeaderText = "Port";
            this.colPort.Name = "colPort";
            this.colPort.Width = 64;
            //
            //colProto
            //
            this.colProto.HeaderText = "Protocol";
            this.colProto.Items.AddRange(new object[] {
            "Modbus/TCP",
            "S7 Comms",
            "Eth/IP DA"});
            this.colProto.Name = "colProto";
            //
            //colReadRemoteSource
            //
            this.colReadRemoteSource.HeaderText = "Read Remote Source";
            this.colReadRemoteSource.Name = "colReadRemoteSource";
            this.colReadRemoteSource.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colReadRemoteSource.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //colReadSize
            //
            this.colReadSize.HeaderText = "Read Data Size";
            this.colReadSize.Name = "colReadSize";
            this.colReadSize.Width = 64;
            //
            //colWriteRemoteDestination
            //
            this.colWriteRemoteDestination.HeaderText = "Write Remote Destination";
            this.colWriteRemoteDestination.Name = "colWriteRemoteDestination";
            //
            //colWriteSize
            //
            this.colWriteSize.HeaderText = "Write Data Size";
            this.colWriteSize.Name = "colWriteSize";
            this.colWriteSize.Width = 64;
            //
            //RemoteConfigContextMenu
            //
            this.RemoteConfigContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DeleteRemoteConnection});
            this.RemoteConfigContextMenu.Name = "mnuDeleteRow";
            this.RemoteConfigContextMenu.Size = new System.Drawing.Size(108, 26);
            //
            //DeleteRemoteConnection
            //
            this.DeleteRemoteConnection.Name = "DeleteRemoteConnection";
            this.DeleteRemoteConnection.Size = new System.Drawing.Size(107, 22);
            this.DeleteRemoteConnection.Text = "Delete";
            //
            //LocalIoMappingTab
            //
            this.LocalIoMappingTab.Controls.Add(this.LocalIoMap);
            this.LocalIoMappingTab.Location = new System.Drawing.Point(4, 25);
            this.LocalIoMappingTab.Name = "LocalIoMappingTab";
            this.LocalIoMappingTab.Size = new System.Drawing.Size(762, 449);
            this.LocalIoMappingTab.TabIndex = 6;
            this.LocalIoMappingTab.Text = "Local I/O Mapping";
            this.LocalIoMappingTab.UseVisualStyleBackColor = true;
            //
            //LocalIoMap
            //
            this.LocalIoMap.AllowUserToAddRows = false;
            this.LocalIoMap.AllowUserToDeleteRows = false;
            this.LocalIoMap.AllowUserToResizeRows = false;
            this.LocalIoMap.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LocalIoMap.CausesValidation = false;
            this.LocalIoMap.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.LocalIoMap.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.LocalIoMap.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colIoNum,
            this.colIoDir,
            this.colMappedVarName,
            this.Num});
            this.LocalIoMap.DefaultCellStyle = DataGridViewCellStyle2;
            this.LocalIoMap.Location = new System.Drawing.Point(3, 3);
            this.LocalIoMap.Name = "LocalIoMap";
            this.LocalIoMap.RowHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.LocalIoMap.Size = new System.Drawing.Size(742, 426);
            this.LocalIoMap.TabIndex = 1;
            //
            //colIoNum
            //
            this.colIoNum.HeaderText = "I/O Number";
            this.colIoNum.Name = "colIoNum";
            this.colIoNum.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colIoNum.Width = 64;
            //
            //colIoDir
            //
            this.colIoDir.HeaderText = "Dir";
            this.colIoDir.Items.AddRange(new object[] {
            "In",
            "Out",
            "Spare"});
            this.colIoDir.Name = "colIoDir";
            this.colIoDir.Width = 64;
            //
            //colMappedVarName
            //
            this.colMappedVarName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colMappedVarName.HeaderText = "Mapped Variable";
            this.colMappedVarName.Name = "colMappedVarName";
            this.colMappedVarName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            //
            //Num
            //
            this.Num.HeaderText = "Num";
            this.Num.Name = "Num";
            this.Num.Visible = false;
            //
            //RemoteIoMappingTab
            //
            this.RemoteIoMappingTab.Controls.Add(this.RemoteIoMap);
            this.RemoteIoMappingTab.Location = new System.Drawing.Point(4, 25);
            this.RemoteIoMappingTab.Name = "RemoteIoMappingTab";
            this.RemoteIoMappingTab.Size = new System.Drawing.Size(762, 449);
            this.RemoteIoMappingTab.TabIndex = 13;
            this.RemoteIoMappingTab.Text = "Remote I/O Mapping";
            this.RemoteIoMappingTab.UseVisualStyleBackColor = true;
            //
            //RemoteIoMap
            //
            this.RemoteIoMap.AllowUserToAddRows = false;
            this.RemoteIoMap.AllowUserToDeleteRows = false;
            this.RemoteIoMap.AllowUserToResizeRows = false;
            this.RemoteIoMap.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.RemoteIoMap.CausesValidation = false;
            this.RemoteIoMap.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.RemoteIoMap.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.RemoteIoMap.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colRemoteMapName,
            this.colRemoteBitNumber,
            this.colRemoteMappedVarName});
            this.RemoteIoMap.DefaultCellStyle = DataGridViewCellStyle2;
            this.RemoteIoMap.Location = new System.Drawing.Point(3, 3);
            this.RemoteIoMap.Name = "RemoteIoMap";
            this.RemoteIoMap.RowHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.RemoteIoMap.Size = new System.Drawing.Size(742, 426);
            this.RemoteIoMap.TabIndex = 2;
            //
            //colRemoteMapName
            //
            this.colRemoteMapName.HeaderText = "Remote Name";
            this.colRemoteMapName.Name = "colRemoteMapName";
            this.colRemoteMapName.ReadOnly = true;
            this.colRemoteMapName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //colRemoteBitNumber
            //
            this.colRemoteBitNumber.HeaderText = "Bit Number";
            this.colRemoteBitNumber.Name = "colRemoteBitNumber";
            this.colRemoteBitNumber.ReadOnly = true;
            this.colRemoteBitNumber.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colRemoteBitNumber.Width = 64;
            //
            //colRemoteMappedVarName
            //
            this.colRemoteMappedVarName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colRemoteMappedVarName.HeaderText = "Mapped Variable";
            this.colRemoteMappedVarName.Items.AddRange(new object[] {
            "0",
            "1",
            "bitbucket"});
            this.colRemoteMappedVarName.Name = "colRemoteMappedVarName";
            this.colRemoteMappedVarName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            //
            //MotionEditorTab
            //
            this.MotionEditorTab.Controls.Add(this.CopyMotionButton);
            this.MotionEditorTab.Controls.Add(this.MotionEditor);
            this.MotionEditorTab.Controls.Add(this.DeleteMotionButton);
            this.MotionEditorTab.Controls.Add(this.label8);
            this.MotionEditorTab.Controls.Add(this.AddNewMotionButton);
            this.MotionEditorTab.Controls.Add(this.MotionSelector);
            this.MotionEditorTab.Location = new System.Drawing.Point(4, 25);
            this.MotionEditorTab.Name = "MotionEditorTab";
            this.MotionEditorTab.Size = new System.Drawing.Size(762, 449);
            this.MotionEditorTab.TabIndex = 8;
            this.MotionEditorTab.Text = "Motions";
            this.MotionEditorTab.UseVisualStyleBackColor = true;
            //
            //CopyMotionButton
            //
            this.CopyMotionButton.Enabled = false;
            this.CopyMotionButton.Location = new System.Drawing.Point(376, 11);
            this.CopyMotionButton.Name = "CopyMotionButton";
            this.CopyMotionButton.Size = new System.Drawing.Size(75, 23);
            this.CopyMotionButton.TabIndex = 7;
            this.CopyMotionButton.Text = "Copy";
            this.CopyMotionButton.UseVisualStyleBackColor = true;
            //
            //MotionEditor
            //
            this.MotionEditor.AllowUserToAddRows = false;
            this.MotionEditor.AllowUserToDeleteRows = false;
            this.MotionEditor.AllowUserToResizeRows = false;
            this.MotionEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.MotionEditor.CausesValidation = false;
            this.MotionEditor.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.MotionEditor.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.MotionEditor.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colMotionBitName,
            this.colMotionBitExpression});
            this.MotionEditor.DefaultCellStyle = DataGridViewCellStyle2;
            this.MotionEditor.Location = new System.Drawing.Point(3, 40);
            this.MotionEditor.Name = "MotionEditor";
            this.MotionEditor.RowHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.MotionEditor.Size = new System.Drawing.Size(742, 389);
            this.MotionEditor.TabIndex = 6;
            //
            //colMotionBitName
            //
            this.colMotionBitName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colMotionBitName.FillWeight = 30f;
            this.colMotionBitName.HeaderText = "Bit Name";
            this.colMotionBitName.Name = "colMotionBitName";
            this.colMotionBitName.ReadOnly = true;
            this.colMotionBitName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //colMotionBitExpression
            //
            this.colMotionBitExpression.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colMotionBitExpression.FillWeight = 70f;
            this.colMotionBitExpression.HeaderText = "Expression";
            this.colMotionBitExpression.Name = "colMotionBitExpression";
            this.colMotionBitExpression.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colMotionBitExpression.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //DeleteMotionButton
            //
            this.DeleteMotionButton.Enabled = false;
            this.DeleteMotionButton.Location = new System.Drawing.Point(457, 11);
            this.DeleteMotionButton.Name = "DeleteMotionButton";
            this.DeleteMotionButton.Size = new System.Drawing.Size(75, 23);
            this.DeleteMotionButton.TabIndex = 5;
            this.DeleteMotionButton.Text = "Delete";
            this.DeleteMotionButton.UseVisualStyleBackColor = true;
            //
            //label8
            //
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(21, 16);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(42, 13);
            this.label8.TabIndex = 4;
            this.label8.Text = "Motion:";
            //
            //AddNewMotionButton
            //
            this.AddNewMotionButton.Location = new System.Drawing.Point(295, 11);
            this.AddNewMotionButton.Name = "AddNewMotionButton";
            this.AddNewMotionButton.Size = new System.Drawing.Size(75, 23);
            this.AddNewMotionButton.TabIndex = 3;
            this.AddNewMotionButton.Text = "Add New";
            this.AddNewMotionButton.UseVisualStyleBackColor = true;
            //
            //MotionSelector
            //
            this.MotionSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MotionSelector.FormattingEnabled = true;
            this.MotionSelector.Location = new System.Drawing.Point(82, 13);
            this.MotionSelector.Name = "MotionSelector";
            this.MotionSelector.Size = new System.Drawing.Size(207, 21);
            this.MotionSelector.TabIndex = 2;
            //
            //SequenceEditorTab
            //
            this.SequenceEditorTab.Controls.Add(this.txtSeqCycleEnd);
            this.SequenceEditorTab.Controls.Add(this.label10);
            this.SequenceEditorTab.Controls.Add(this.SequenceCycleTimeBox);
            this.SequenceEditorTab.Controls.Add(this.label9);
            this.SequenceEditorTab.Controls.Add(this.SequenceEditor);
            this.SequenceEditorTab.Location = new System.Drawing.Point(4, 25);
            this.SequenceEditorTab.Name = "SequenceEditorTab";
            this.SequenceEditorTab.Size = new System.Drawing.Size(762, 449);
            this.SequenceEditorTab.TabIndex = 9;
            this.SequenceEditorTab.Text = "Sequence";
            this.SequenceEditorTab.UseVisualStyleBackColor = true;
            //
            //txtSeqCycleEnd
            //
            this.txtSeqCycleEnd.Location = new System.Drawing.Point(359, 13);
            this.txtSeqCycleEnd.Name = "txtSeqCycleEnd";
            this.txtSeqCycleEnd.Size = new System.Drawing.Size(386, 20);
            this.txtSeqCycleEnd.TabIndex = 9;
            //
            //label10
            //
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(248, 16);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(105, 13);
            this.label10.TabIndex = 8;
            this.label10.Text = "Cycle End Condition:";
            //
            //SequenceCycleTimeBox
            //
            this.SequenceCycleTimeBox.Location = new System.Drawing.Point(107, 13);
            this.SequenceCycleTimeBox.Name = "SequenceCycleTimeBox";
            this.SequenceCycleTimeBox.Size = new System.Drawing.Size(108, 20);
            this.SequenceCycleTimeBox.TabIndex = 7;
            //
            //label9
            //
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(8, 16);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(80, 13);
            this.label9.TabIndex = 6;
            this.label9.Text = "Cycle time (ms):";
            //
            //SequenceEditor
            //
            this.SequenceEditor.AllowDrop = true;
            this.SequenceEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SequenceEditor.CausesValidation = false;
            this.SequenceEditor.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.SequenceEditor.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.SequenceEditor.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSeqStepName,
            this.colSeqFault,
            this.colSeqFaultBit,
            this.colSeqStepTimeout,
            this.colSeqStepStartCond,
            this.colSeqStepCompCond});
            this.SequenceEditor.ContextMenuStrip = this.SequenceEditorContextMenu;
            this.SequenceEditor.DefaultCellStyle = DataGridViewCellStyle2;
            this.SequenceEditor.Location = new System.Drawing.Point(3, 40);
            this.SequenceEditor.Name = "SequenceEditor";
            this.SequenceEditor.RowHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.SequenceEditor.Size = new System.Drawing.Size(742, 389);
            this.SequenceEditor.TabIndex = 2;
            this.SequenceEditor.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.SequenceEditor_CellBeginEdit);
            //
            //colSeqStepName
            //
            this.colSeqStepName.HeaderText = "Name";
            this.colSeqStepName.Name = "colSeqStepName";
            this.colSeqStepName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colSeqStepName.Width = 128;
            //
            //colSeqFault
            //
            this.colSeqFault.HeaderText = "F";
            this.colSeqFault.Name = "colSeqFault";
            this.colSeqFault.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colSeqFault.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colSeqFault.Width = 32;
            //
            //colSeqFaultBit
            //
            this.colSeqFaultBit.HeaderText = "FB";
            this.colSeqFaultBit.Name = "colSeqFaultBit";
            this.colSeqFaultBit.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colSeqFaultBit.Width = 64;
            //
            //colSeqStepTimeout
            //
            this.colSeqStepTimeout.HeaderText = "Step Fault Timeout";
            this.colSeqStepTimeout.Name = "colSeqStepTimeout";
            this.colSeqStepTimeout.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //colSeqStepStartCond
            //
            this.colSeqStepStartCond.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colSeqStepStartCond.HeaderText = "Sequence Step Start Condition";
            this.colSeqStepStartCond.Name = "colSeqStepStartCond";
            this.colSeqStepStartCond.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //colSeqStepCompCond
            //
            this.colSeqStepCompCond.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colSeqStepCompCond.HeaderText = "Sequence Step Completion Condition";
            this.colSeqStepCompCond.Name = "colSeqStepCompCond";
            this.colSeqStepCompCond.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //SequenceEditorContextMenu
            //
            this.SequenceEditorContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DeleteSequenceRowMenuItem});
            this.SequenceEditorContextMenu.Name = "SequenceEditorContextMenu";
            this.SequenceEditorContextMenu.Size = new System.Drawing.Size(108, 26);
            //
            //DeleteSequenceRowMenuItem
            //
            this.DeleteSequenceRowMenuItem.Name = "DeleteSequenceRowMenuItem";
            this.DeleteSequenceRowMenuItem.Size = new System.Drawing.Size(107, 22);
            this.DeleteSequenceRowMenuItem.Text = "Delete";
            this.DeleteSequenceRowMenuItem.Click += new System.EventHandler(this.DeleteSequenceRowMenuItem_Click);
            //
            //OtherCodeEditor
            //
            this.OtherCodeEditor.Code = "";
            this.OtherCodeEditor.EditorContextMenuStrip = this.CodeEditorContextMenu;
            this.OtherCodeEditor.Location = new System.Drawing.Point(4, 25);
            this.OtherCodeEditor.Name = "OtherCodeEditor";
            this.OtherCodeEditor.RtfCode = "{\\rtf1\\ansi\\ansicpg1252\\deff0{\\fonttbl{\\f0\\fnil\\fcharset0 Lucida Console;}}" + 
                "\r\n\\viewkind4\\uc1\\pard\\lang1033\\f0\\fs24\\par\r\n}\r\n";
            this.OtherCodeEditor.Size = new System.Drawing.Size(762, 449);
            this.OtherCodeEditor.TabIndex = 16;
            this.OtherCodeEditor.Text = "Other Code";
            //
            //CodeEditorContextMenu
            //
            this.CodeEditorContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MacroInsertMenuItem,
            this.VariableInsertMenuItem,
            this.toolStripMenuItem4,
            this.CutTextMenuItem,
            this.CopyTextMenuItem,
            this.PasteTextMenuItem,
            this.UndoChangeMenuItem,
            this.RedoChangeMenuItem});
            this.CodeEditorContextMenu.Name = "mnuOCCommands";
            this.CodeEditorContextMenu.Size = new System.Drawing.Size(121, 164);
            //
            //MacroInsertMenuItem
            //
            this.MacroInsertMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AbsMacroMenuItem,
            this.AtdMacroMenuItem,
            this.BinaryMacroMenuItem,
            this.LimitHiMacroMenuItem,
            this.LimitHiLoMacroMenuItem,
            this.LimitLoMacroMenuItem,
            this.MaxMacroMenuItem,
            this.MinMacroMenuItem,
            this.Min3MacroMenuItem,
            this.OnsMacroMenuItem,
            this.OsfMacroMenuItem,
            this.OsrMacroMenuItem,
            this.OtlMacroMenuItem,
            this.OtuMacroMenuItem,
            this.RBinaryMacroMenuItem,
            this.TofMacroMenuItem,
            this.TonMacroMenuItem,
            this.toolStripMenuItem2,
            this.DeadbandMacroMenuItem,
            this.ExceedsLowerLimitMacroMenuItem,
            this.ExceedsUpperLimitMacroMenuItem,
            this.ExpCurveMacroMenuItem,
            this.FilterMacroMenuItem,
            this.IsOutsideLimitsMacroMenuItem,
            this.IsOutsideWindowMacroMenuItem,
            this.IsWithinLimitsMacroMenuItem,
            this.IsWithinWindowMacroMenuItem,
            this.toolStripMenuItem3,
            this.FaultMacroMenuItem,
            this.MessageMacroMenuItem,
            this.WarningMacroMenuItem});
            this.MacroInsertMenuItem.Name = "MacroInsertMenuItem";
            this.MacroInsertMenuItem.Size = new System.Drawing.Size(120, 22);
            this.MacroInsertMenuItem.Text = "Macros";
            //
            //AbsMacroMenuItem
            //
            this.AbsMacroMenuItem.Name = "AbsMacroMenuItem";
            this.AbsMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.AbsMacroMenuItem.Text = "ABS";
            //
            //AtdMacroMenuItem
            //
            this.AtdMacroMenuItem.Name = "AtdMacroMenuItem";
            this.AtdMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.AtdMacroMenuItem.Text = "ATD";
            //
            //BinaryMacroMenuItem
            //
            this.BinaryMacroMenuItem.Name = "BinaryMacroMenuItem";
            this.BinaryMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.BinaryMacroMenuItem.Text = "BINARY";
            //
            //LimitHiMacroMenuItem
            //
            this.LimitHiMacroMenuItem.Name = "LimitHiMacroMenuItem";
            this.LimitHiMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.LimitHiMacroMenuItem.Text = "LIMIT_HI";
            //
            //LimitHiLoMacroMenuItem
            //
            this.LimitHiLoMacroMenuItem.Name = "LimitHiLoMacroMenuItem";
            this.LimitHiLoMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.LimitHiLoMacroMenuItem.Text = "LIMIT_HILO";
            //
            //LimitLoMacroMenuItem
            //
            this.LimitLoMacroMenuItem.Name = "LimitLoMacroMenuItem";
            this.LimitLoMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.LimitLoMacroMenuItem.Text = "LIMIT_LO";
            //
            //MaxMacroMenuItem
            //
            this.MaxMacroMenuItem.Name = "MaxMacroMenuItem";
            this.MaxMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.MaxMacroMenuItem.Text = "MAX";
            //
            //MinMacroMenuItem
            //
            this.MinMacroMenuItem.Name = "MinMacroMenuItem";
            this.MinMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.MinMacroMenuItem.Text = "MIN";
            //
            //Min3MacroMenuItem
            //
            this.Min3MacroMenuItem.Name = "Min3MacroMenuItem";
            this.Min3MacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.Min3MacroMenuItem.Text = "MIN3";
            //
            //OnsMacroMenuItem
            //
            this.OnsMacroMenuItem.Name = "OnsMacroMenuItem";
            this.OnsMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.OnsMacroMenuItem.Text = "ONS";
            //
            //OsfMacroMenuItem
            //
            this.OsfMacroMenuItem.Name = "OsfMacroMenuItem";
            this.OsfMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.OsfMacroMenuItem.Text = "OSF";
            //
            //OsrMacroMenuItem
            //
            this.OsrMacroMenuItem.Name = "OsrMacroMenuItem";
            this.OsrMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.OsrMacroMenuItem.Text = "OSR";
            //
            //OtlMacroMenuItem
            //
            this.OtlMacroMenuItem.Name = "OtlMacroMenuItem";
            this.OtlMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.OtlMacroMenuItem.Text = "OTL";
            //
            //OtuMacroMenuItem
            //
            this.OtuMacroMenuItem.Name = "OtuMacroMenuItem";
            this.OtuMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.OtuMacroMenuItem.Text = "OTU";
            //
            //RBinaryMacroMenuItem
            //
            this.RBinaryMacroMenuItem.Name = "RBinaryMacroMenuItem";
            this.RBinaryMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.RBinaryMacroMenuItem.Text = "RBINARY";
            //
            //TofMacroMenuItem
            //
            this.TofMacroMenuItem.Name = "TofMacroMenuItem";
            this.TofMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.TofMacroMenuItem.Text = "TOF";
            //
            //TonMacroMenuItem
            //
            this.TonMacroMenuItem.Name = "TonMacroMenuItem";
            this.TonMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.TonMacroMenuItem.Text = "TON";
            //
            //toolStripMenuItem2
            //
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(172, 6);
            //
            //DeadbandMacroMenuItem
            //
            this.DeadbandMacroMenuItem.Name = "DeadbandMacroMenuItem";
            this.DeadbandMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.DeadbandMacroMenuItem.Text = "Deadband";
            //
            //ExceedsLowerLimitMacroMenuItem
            //
            this.ExceedsLowerLimitMacroMenuItem.Name = "ExceedsLowerLimitMacroMenuItem";
            this.ExceedsLowerLimitMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.ExceedsLowerLimitMacroMenuItem.Text = "ExceedsLowerLimit";
            //
            //ExceedsUpperLimitMacroMenuItem
            //
            this.ExceedsUpperLimitMacroMenuItem.Name = "ExceedsUpperLimitMacroMenuItem";
            this.ExceedsUpperLimitMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.ExceedsUpperLimitMacroMenuItem.Text = "ExceedsUpperLimit";
            //
            //ExpCurveMacroMenuItem
            //
            this.ExpCurveMacroMenuItem.Name = "ExpCurveMacroMenuItem";
            this.ExpCurveMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.ExpCurveMacroMenuItem.Text = "Exp_Curve";
            //
            //FilterMacroMenuItem
            //
            this.FilterMacroMenuItem.Name = "FilterMacroMenuItem";
            this.FilterMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.FilterMacroMenuItem.Text = "Filter";
            //
            //IsOutsideLimitsMacroMenuItem
            //
            this.IsOutsideLimitsMacroMenuItem.Name = "IsOutsideLimitsMacroMenuItem";
            this.IsOutsideLimitsMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.IsOutsideLimitsMacroMenuItem.Text = "IsOutsideLimits";
            //
            //IsOutsideWindowMacroMenuItem
            //
            this.IsOutsideWindowMacroMenuItem.Name = "IsOutsideWindowMacroMenuItem";
            this.IsOutsideWindowMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.IsOutsideWindowMacroMenuItem.Text = "IsOutsideWindow";
            //
            //IsWithinLimitsMacroMenuItem
            //
            this.IsWithinLimitsMacroMenuItem.Name = "IsWithinLimitsMacroMenuItem";
            this.IsWithinLimitsMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.IsWithinLimitsMacroMenuItem.Text = "IsWithinLimits";
            //
            //IsWithinWindowMacroMenuItem
            //
            this.IsWithinWindowMacroMenuItem.Name = "IsWithinWindowMacroMenuItem";
            this.IsWithinWindowMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.IsWithinWindowMacroMenuItem.Text = "IsWithinWindow";
            //
            //toolStripMenuItem3
            //
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(172, 6);
            //
            //FaultMacroMenuItem
            //
            this.FaultMacroMenuItem.Name = "FaultMacroMenuItem";
            this.FaultMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.FaultMacroMenuItem.Text = "Fault";
            //
            //MessageMacroMenuItem
            //
            this.MessageMacroMenuItem.Name = "MessageMacroMenuItem";
            this.MessageMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.MessageMacroMenuItem.Text = "Message";
            //
            //WarningMacroMenuItem
            //
            this.WarningMacroMenuItem.Name = "WarningMacroMenuItem";
            this.WarningMacroMenuItem.Size = new System.Drawing.Size(175, 22);
            this.WarningMacroMenuItem.Text = "Warning";
            //
            //VariableInsertMenuItem
            //
            this.VariableInsertMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ServoVarInsertMenuItem,
            this.RemoteIoInsertMenuItem,
            this.MotionVarInsertMenuItem,
            this.PreDefInsertMenuItem,
            this.ProjectVarInsertMenuItem});
            this.VariableInsertMenuItem.Name = "VariableInsertMenuItem";
            this.VariableInsertMenuItem.Size = new System.Drawing.Size(120, 22);
            this.VariableInsertMenuItem.Text = "Variables";
            //
            //ServoVarInsertMenuItem
            //
            this.ServoVarInsertMenuItem.Name = "ServoVarInsertMenuItem";
            this.ServoVarInsertMenuItem.Size = new System.Drawing.Size(186, 22);
            this.ServoVarInsertMenuItem.Text = "Servo Variables";
            //
            //RemoteIoInsertMenuItem
            //
            this.RemoteIoInsertMenuItem.Name = "RemoteIoInsertMenuItem";
            this.RemoteIoInsertMenuItem.Size = new System.Drawing.Size(186, 22);
            this.RemoteIoInsertMenuItem.Text = "Remote I/O";
            //
            //MotionVarInsertMenuItem
            //
            this.MotionVarInsertMenuItem.Name = "MotionVarInsertMenuItem";
            this.MotionVarInsertMenuItem.Size = new System.Drawing.Size(186, 22);
            this.MotionVarInsertMenuItem.Text = "Motion Variables";
            //
            //PreDefInsertMenuItem
            //
            this.PreDefInsertMenuItem.Name = "PreDefInsertMenuItem";
            this.PreDefInsertMenuItem.Size = new System.Drawing.Size(186, 22);
            this.PreDefInsertMenuItem.Text = "Pre-Defined Variables";
            //
            //ProjectVarInsertMenuItem
            //
            this.ProjectVarInsertMenuItem.Name = "ProjectVarInsertMenuItem";
            this.ProjectVarInsertMenuItem.Size = new System.Drawing.Size(186, 22);
            this.ProjectVarInsertMenuItem.Text = "Project Variables";
            //
            //toolStripMenuItem4
            //
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(117, 6);
            //
            //CutTextMenuItem
            //
            this.CutTextMenuItem.Name = "CutTextMenuItem";
            this.CutTextMenuItem.Size = new System.Drawing.Size(120, 22);
            this.CutTextMenuItem.Text = "Cut";
            this.CutTextMenuItem.Click += new System.EventHandler(this.CutTextMenuItem_Click);
            //
            //CopyTextMenuItem
            //
            this.CopyTextMenuItem.Name = "CopyTextMenuItem";
            this.CopyTextMenuItem.Size = new System.Drawing.Size(120, 22);
            this.CopyTextMenuItem.Text = "Copy";
            this.CopyTextMenuItem.Click += new System.EventHandler(this.CopyTextMenuItem_Click);
            //
            //PasteTextMenuItem
            //
            this.PasteTextMenuItem.Name = "PasteTextMenuItem";
            this.PasteTextMenuItem.Size = new System.Drawing.Size(120, 22);
            this.PasteTextMenuItem.Text = "Paste";
            this.PasteTextMenuItem.Click += new System.EventHandler(this.PasteTextMenuItem_Click);
            //
            //UndoChangeMenuItem
            //
            this.UndoChangeMenuItem.Enabled = false;
            this.UndoChangeMenuItem.Name = "UndoChangeMenuItem";
            this.UndoChangeMenuItem.Size = new System.Drawing.Size(120, 22);
            this.UndoChangeMenuItem.Text = "Undo";
            this.UndoChangeMenuItem.Click += new System.EventHandler(this.UndoChangeMenuItem_Click);
            //
            //RedoChangeMenuItem
            //
            this.RedoChangeMenuItem.Enabled = false;
            this.RedoChangeMenuItem.Name = "RedoChangeMenuItem";
            this.RedoChangeMenuItem.Size = new System.Drawing.Size(120, 22);
            this.RedoChangeMenuItem.Text = "Redo";
            this.RedoChangeMenuItem.Click += new System.EventHandler(this.RedoChangeMenuItem_Click);
            //
            //LogicalAssignmentEditorTab
            //
            this.LogicalAssignmentEditorTab.Controls.Add(this.LogicalAssignmentEditor);
            this.LogicalAssignmentEditorTab.Location = new System.Drawing.Point(4, 25);
            this.LogicalAssignmentEditorTab.Name = "LogicalAssignmentEditorTab";
            this.LogicalAssignmentEditorTab.Size = new System.Drawing.Size(762, 449);
            this.LogicalAssignmentEditorTab.TabIndex = 16;
            this.LogicalAssignmentEditorTab.Text = "Other Bits";
            this.LogicalAssignmentEditorTab.UseVisualStyleBackColor = true;
            //
            //LogicalAssignmentEditor
            //
            this.LogicalAssignmentEditor.AllowDrop = true;
            this.LogicalAssignmentEditor.AllowUserToResizeRows = false;
            this.LogicalAssignmentEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LogicalAssignmentEditor.CausesValidation = false;
            this.LogicalAssignmentEditor.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.LogicalAssignmentEditor.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.LogicalAssignmentEditor.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn3,
            this.dataGridViewTextBoxColumn4});
            this.LogicalAssignmentEditor.ContextMenuStrip = this.LogicalAssignmentContextMenu;
            this.LogicalAssignmentEditor.DefaultCellStyle = DataGridViewCellStyle2;
            this.LogicalAssignmentEditor.Location = new System.Drawing.Point(3, 3);
            this.LogicalAssignmentEditor.MultiSelect = false;
            this.LogicalAssignmentEditor.Name = "LogicalAssignmentEditor";
            this.LogicalAssignmentEditor.RowHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.LogicalAssignmentEditor.Size = new System.Drawing.Size(742, 426);
            this.LogicalAssignmentEditor.TabIndex = 4;
            //
            //dataGridViewTextBoxColumn3
            //
            this.dataGridViewTextBoxColumn3.HeaderText = "Name";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn3.Width = 128;
            //
            //dataGridViewTextBoxColumn4
            //
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn4.HeaderText = "Expression";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //LogicalAssignmentContextMenu
            //
            this.LogicalAssignmentContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
            this.LogicalAssignmentContextMenu.Name = "mnuDeleteRow";
            this.LogicalAssignmentContextMenu.Size = new System.Drawing.Size(108, 26);
            //
            //toolStripMenuItem1
            //
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(107, 22);
            this.toolStripMenuItem1.Text = "Delete";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.DeleteLogicalAssignmentMenuItem_Click);
            //
            //UserFaultText
            //
            this.UserFaultText.Controls.Add(this.UserFaultTable);
            this.UserFaultText.Location = new System.Drawing.Point(4, 25);
            this.UserFaultText.Name = "UserFaultText";
            this.UserFaultText.Size = new System.Drawing.Size(762, 449);
            this.UserFaultText.TabIndex = 10;
            this.UserFaultText.Text = "User Faults";
            this.UserFaultText.UseVisualStyleBackColor = true;
            //
            //UserFaultTable
            //
            this.UserFaultTable.AllowUserToAddRows = false;
            this.UserFaultTable.AllowUserToDeleteRows = false;
            this.UserFaultTable.AllowUserToResizeColumns = false;
            this.UserFaultTable.AllowUserToResizeRows = false;
            this.UserFaultTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.UserFaultTable.CausesValidation = false;
            this.UserFaultTable.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.UserFaultTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.UserFaultTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colUserFaultNum,
            this.colUserFaultDesc});
            this.UserFaultTable.DefaultCellStyle = DataGridViewCellStyle2;
            this.UserFaultTable.Location = new System.Drawing.Point(3, 3);
            this.UserFaultTable.Name = "UserFaultTable";
            this.UserFaultTable.RowHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.UserFaultTable.Size = new System.Drawing.Size(742, 426);
            this.UserFaultTable.TabIndex = 1;
            //
            //colUserFaultNum
            //
            this.colUserFaultNum.HeaderText = "Number";
            this.colUserFaultNum.Name = "colUserFaultNum";
            this.colUserFaultNum.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colUserFaultNum.Width = 64;
            //
            //colUserFaultDesc
            //
            this.colUserFaultDesc.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colUserFaultDesc.HeaderText = "Description";
            this.colUserFaultDesc.Name = "colUserFaultDesc";
            this.colUserFaultDesc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //UserWarningText
            //
            this.UserWarningText.Controls.Add(this.UserWarningTable);
            this.UserWarningText.Location = new System.Drawing.Point(4, 25);
            this.UserWarningText.Name = "UserWarningText";
            this.UserWarningText.Size = new System.Drawing.Size(762, 449);
            this.UserWarningText.TabIndex = 11;
            this.UserWarningText.Text = "User Warnings";
            this.UserWarningText.UseVisualStyleBackColor = true;
            //
            //UserWarningTable
            //
            this.UserWarningTable.AllowUserToAddRows = false;
            this.UserWarningTable.AllowUserToDeleteRows = false;
            this.UserWarningTable.AllowUserToResizeColumns = false;
            this.UserWarningTable.AllowUserToResizeRows = false;
            this.UserWarningTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.UserWarningTable.CausesValidation = false;
            this.UserWarningTable.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.UserWarningTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.UserWarningTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colUserWarnNum,
            this.colUserWarnDesc});
            this.UserWarningTable.DefaultCellStyle = DataGridViewCellStyle2;
            this.UserWarningTable.Location = new System.Drawing.Point(3, 3);
            this.UserWarningTable.Name = "UserWarningTable";
            this.UserWarningTable.RowHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.UserWarningTable.Size = new System.Drawing.Size(742, 426);
            this.UserWarningTable.TabIndex = 2;
            //
            //colUserWarnNum
            //
            this.colUserWarnNum.HeaderText = "Number";
            this.colUserWarnNum.Name = "colUserWarnNum";
            this.colUserWarnNum.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colUserWarnNum.Width = 64;
            //
            //colUserWarnDesc
            //
            this.colUserWarnDesc.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colUserWarnDesc.HeaderText = "Description";
            this.colUserWarnDesc.Name = "colUserWarnDesc";
            this.colUserWarnDesc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //UserMessageText
            //
            this.UserMessageText.Controls.Add(this.UserMessageTable);
            this.UserMessageText.Location = new System.Drawing.Point(4, 25);
            this.UserMessageText.Name = "UserMessageText";
            this.UserMessageText.Size = new System.Drawing.Size(762, 449);
            this.UserMessageText.TabIndex = 12;
            this.UserMessageText.Text = "User Messages";
            this.UserMessageText.UseVisualStyleBackColor = true;
            //
            //UserMessageTable
            //
            this.UserMessageTable.AllowUserToAddRows = false;
            this.UserMessageTable.AllowUserToDeleteRows = false;
            this.UserMessageTable.AllowUserToResizeColumns = false;
            this.UserMessageTable.AllowUserToResizeRows = false;
            this.UserMessageTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.UserMessageTable.CausesValidation = false;
            this.UserMessageTable.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.UserMessageTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.UserMessageTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colUserMsgNum,
            this.colUserMsgDesc});
            this.UserMessageTable.DefaultCellStyle = DataGridViewCellStyle2;
            this.UserMessageTable.Location = new System.Drawing.Point(3, 3);
            this.UserMessageTable.Name = "UserMessageTable";
            this.UserMessageTable.RowHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.UserMessageTable.Size = new System.Drawing.Size(742, 426);
            this.UserMessageTable.TabIndex = 2;
            //
            //colUserMsgNum
            //
            this.colUserMsgNum.HeaderText = "Number";
            this.colUserMsgNum.Name = "colUserMsgNum";
            this.colUserMsgNum.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colUserMsgNum.Width = 64;
            //
            //colUserMsgDesc
            //
            this.colUserMsgDesc.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colUserMsgDesc.HeaderText = "Description";
            this.colUserMsgDesc.Name = "colUserMsgDesc";
            this.colUserMsgDesc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //tbFaultDesc
            //
            this.tbFaultDesc.Controls.Add(this.dgvFaultDesc);
            this.tbFaultDesc.Location = new System.Drawing.Point(4, 25);
            this.tbFaultDesc.Name = "tbFaultDesc";
            this.tbFaultDesc.Size = new System.Drawing.Size(762, 464);
            this.tbFaultDesc.TabIndex = 3;
            this.tbFaultDesc.Text = "Faults";
            this.tbFaultDesc.UseVisualStyleBackColor = true;
            //
            //dgvFaultDesc
            //
            this.dgvFaultDesc.AllowUserToAddRows = false;
            this.dgvFaultDesc.AllowUserToDeleteRows = false;
            this.dgvFaultDesc.AllowUserToResizeColumns = false;
            this.dgvFaultDesc.AllowUserToResizeRows = false;
            this.dgvFaultDesc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvFaultDesc.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.dgvFaultDesc.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFaultDesc.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colFaultNum,
            this.colFaultDesc});
            this.dgvFaultDesc.DefaultCellStyle = DataGridViewCellStyle2;
            this.dgvFaultDesc.Location = new System.Drawing.Point(3, 3);
            this.dgvFaultDesc.Name = "dgvFaultDesc";
            this.dgvFaultDesc.RowHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.dgvFaultDesc.Size = new System.Drawing.Size(756, 458);
            this.dgvFaultDesc.TabIndex = 0;
            //
            //colFaultNum
            //
            this.colFaultNum.HeaderText = "Number";
            this.colFaultNum.Name = "colFaultNum";
            this.colFaultNum.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colFaultNum.Width = 64;
            //
            //colFaultDesc
            //
            this.colFaultDesc.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colFaultDesc.HeaderText = "Description";
            this.colFaultDesc.Name = "colFaultDesc";
            this.colFaultDesc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //tbWarnDesc
            //
            this.tbWarnDesc.Controls.Add(this.dgvWarnDesc);
            this.tbWarnDesc.Location = new System.Drawing.Point(4, 25);
            this.tbWarnDesc.Name = "tbWarnDesc";
            this.tbWarnDesc.Size = new System.Drawing.Size(762, 464);
            this.tbWarnDesc.TabIndex = 4;
            this.tbWarnDesc.Text = "Warnings";
            this.tbWarnDesc.UseVisualStyleBackColor = true;
            //
            //dgvWarnDesc
            //
            this.dgvWarnDesc.AllowUserToAddRows = false;
            this.dgvWarnDesc.AllowUserToDeleteRows = false;
            this.dgvWarnDesc.AllowUserToResizeColumns = false;
            this.dgvWarnDesc.AllowUserToResizeRows = false;
            this.dgvWarnDesc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvWarnDesc.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.dgvWarnDesc.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvWarnDesc.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colWarnNum,
            this.colWarnDesc});
            this.dgvWarnDesc.DefaultCellStyle = DataGridViewCellStyle2;
            this.dgvWarnDesc.Location = new System.Drawing.Point(3, 3);
            this.dgvWarnDesc.Name = "dgvWarnDesc";
            this.dgvWarnDesc.RowHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.dgvWarnDesc.Size = new System.Drawing.Size(756, 458);
            this.dgvWarnDesc.TabIndex = 1;
            //
            //colWarnNum
            //
            this.colWarnNum.HeaderText = "Number";
            this.colWarnNum.Name = "colWarnNum";
            this.colWarnNum.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colWarnNum.Width = 64;
            //
            //colWarnDesc
            //
            this.colWarnDesc.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colWarnDesc.HeaderText = "Description";
            this.colWarnDesc.Name = "colWarnDesc";
            this.colWarnDesc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //tbMsgDesc
            //
            this.tbMsgDesc.Controls.Add(this.dgvMsgDesc);
            this.tbMsgDesc.Location = new System.Drawing.Point(4, 25);
            this.tbMsgDesc.Name = "tbMsgDesc";
            this.tbMsgDesc.Size = new System.Drawing.Size(762, 464);
            this.tbMsgDesc.TabIndex = 5;
            this.tbMsgDesc.Text = "Messages";
            this.tbMsgDesc.UseVisualStyleBackColor = true;
            //
            //dgvMsgDesc
            //
            this.dgvMsgDesc.AllowUserToAddRows = false;
            this.dgvMsgDesc.AllowUserToDeleteRows = false;
            this.dgvMsgDesc.AllowUserToResizeColumns = false;
            this.dgvMsgDesc.AllowUserToResizeRows = false;
            this.dgvMsgDesc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvMsgDesc.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.dgvMsgDesc.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMsgDesc.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colMsgNum,
            this.colMsgDesc});
            this.dgvMsgDesc.DefaultCellStyle = DataGridViewCellStyle2;
            this.dgvMsgDesc.Location = new System.Drawing.Point(3, 3);
            this.dgvMsgDesc.Name = "dgvMsgDesc";
            this.dgvMsgDesc.RowHeadersDefaultCellStyle = DataGridViewCellStyle1;
            this.dgvMsgDesc.Size = new System.Drawing.Size(756, 458);
            this.dgvMsgDesc.TabIndex = 1;
            //
            //colMsgNum
            //
            this.colMsgNum.HeaderText = "Number";
            this.colMsgNum.Name = "colMsgNum";
            this.colMsgNum.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colMsgNum.Width = 64;
            //
            //colMsgDesc
            //
            this.colMsgDesc.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colMsgDesc.HeaderText = "Description";
            this.colMsgDesc.Name = "colMsgDesc";
            this.colMsgDesc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            //tbUserPrg
            //
            this.tbUserPrg.Controls.Add(this.tbUserMain);
            this.tbUserPrg.Location = new System.Drawing.Point(4, 25);
            this.tbUserPrg.Name = "tbUserPrg";
            this.tbUserPrg.Size = new System.Drawing.Size(762, 464);
            this.tbUserPrg.TabIndex = 10;
            this.tbUserPrg.Text = "User Program";
            this.tbUserPrg.UseVisualStyleBackColor = true;
            //
            //tbUserMain
            //
            this.tbUserMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbUserMain.Location = new System.Drawing.Point(3, 3);
            this.tbUserMain.Name = "tbUserMain";
            this.tbUserMain.SelectedIndex = 0;
            this.tbUserMain.Size = new System.Drawing.Size(756, 458);
            this.tbUserMain.TabIndex = 0;
            //
            //MainFormMenu
            //
            this.MainFormMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FileMenu,
            this.EditMenu,
            this.ProjectMenu,
            this.HelpMenu});
            this.MainFormMenu.Location = new System.Drawing.Point(0, 0);
            this.MainFormMenu.Name = "MainFormMenu";
            this.MainFormMenu.Size = new System.Drawing.Size(794, 24);
            this.MainFormMenu.TabIndex = 5;
            this.MainFormMenu.Text = "menuStrip1";
            //
            //FileMenu
            //
            this.FileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.NewProjectMenuItem,
            this.OpenProjectMenuItem,
            this.SaveProjectMenuItem,
            this.SaveProjectAsMenuItem,
            this.toolStripMenuItem5,
            this.ProgramExitMenuItem});
            this.FileMenu.Name = "FileMenu";
            this.FileMenu.Size = new System.Drawing.Size(37, 20);
            this.FileMenu.Text = "&File";
            //
            //NewProjectMenuItem
            //
            this.NewProjectMenuItem.Name = "NewProjectMenuItem";
            this.NewProjectMenuItem.Size = new System.Drawing.Size(152, 22);
            this.NewProjectMenuItem.Text = "&New";
            this.NewProjectMenuItem.Click += new System.EventHandler(this.NewProjectMenuItem_Click);
            //
            //OpenProjectMenuItem
            //
            this.OpenProjectMenuItem.Name = "OpenProjectMenuItem";
            this.OpenProjectMenuItem.Size = new System.Drawing.Size(152, 22);
            this.OpenProjectMenuItem.Text = "&Open";
            this.OpenProjectMenuItem.Click += new System.EventHandler(this.OpenProjectMenuItem_Click);
            //
            //SaveProjectMenuItem
            //
            this.SaveProjectMenuItem.Name = "SaveProjectMenuItem";
            this.SaveProjectMenuItem.Size = new System.Drawing.Size(152, 22);
            this.SaveProjectMenuItem.Text = "&Save";
            this.SaveProjectMenuItem.Click += new System.EventHandler(this.SaveProjectMenuItem_Click);
            //
            //SaveProjectAsMenuItem
            //
            this.SaveProjectAsMenuItem.Name = "SaveProjectAsMenuItem";
            this.SaveProjectAsMenuItem.Size = new System.Drawing.Size(152, 22);
            this.SaveProjectAsMenuItem.Text = "Save &As...";
            this.SaveProjectAsMenuItem.Click += new System.EventHandler(this.SaveProjectAsMenuItem_Click);
            //
            //toolStripMenuItem5
            //
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(149, 6);
            //
            //ProgramExitMenuItem
            //
            this.ProgramExitMenuItem.Name = "ProgramExitMenuItem";
            this.ProgramExitMenuItem.Size = new System.Drawing.Size(152, 22);
            this.ProgramExitMenuItem.Text = "E&xit";
            this.ProgramExitMenuItem.Click += new System.EventHandler(this.ProgramExitMenuItem_Click);
            //
            //EditMenu
            //
            this.EditMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ReplaceVariableNameMenuItem,
            this.mnuImportIoConfig,
            this.mnuExportIoConfig,
            this.FindMenuItem,
            this.FindNextMenuItem,
            this.toolStripMenuItem6,
            this.PreferencesMenuItem});
            this.EditMenu.Name = "EditMenu";
            this.EditMenu.Size = new System.Drawing.Size(39, 20);
            this.EditMenu.Text = "&Edit";
            //
            //ReplaceVariableNameMenuItem
            //
            this.ReplaceVariableNameMenuItem.Name = "ReplaceVariableNameMenuItem";
            this.ReplaceVariableNameMenuItem.Size = new System.Drawing.Size(203, 22);
            this.ReplaceVariableNameMenuItem.Text = "&Replace Variable Name...";
            this.ReplaceVariableNameMenuItem.Click += new System.EventHandler(this.ReplaceVariableNameMenuItem_Click);
            //
            //mnuImportIoConfig
            //
            this.mnuImportIoConfig.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ImportAllDataMenuItem,
            this.ImportMotionDataMenuItem,
            this.ImportLocalIoMapMenuItem,
            this.ImportRemoteConfigMenuItem});
            this.mnuImportIoConfig.Name = "mnuImportIoConfig";
            this.mnuImportIoConfig.Size = new System.Drawing.Size(203, 22);
            this.mnuImportIoConfig.Text = "I&mport Configuration...";
            //
            //ImportAllDataMenuItem
            //
            this.ImportAllDataMenuItem.Name = "ImportAllDataMenuItem";
            this.ImportAllDataMenuItem.Size = new System.Drawing.Size(135, 22);
            this.ImportAllDataMenuItem.Text = "All";
            //
            //ImportMotionDataMenuItem
            //
            this.ImportMotionDataMenuItem.Name = "ImportMotionDataMenuItem";
            this.ImportMotionDataMenuItem.Size = new System.Drawing.Size(135, 22);
            this.ImportMotionDataMenuItem.Text = "Motions";
            //
            //ImportLocalIoMapMenuItem
            //
            this.ImportLocalIoMapMenuItem.Name = "ImportLocalIoMapMenuItem";
            this.ImportLocalIoMapMenuItem.Size = new System.Drawing.Size(135, 22);
            this.ImportLocalIoMapMenuItem.Text = "Local I/O";
            //
            //ImportRemoteConfigMenuItem
            //
            this.ImportRemoteConfigMenuItem.Name = "ImportRemoteConfigMenuItem";
            this.ImportRemoteConfigMenuItem.Size = new System.Drawing.Size(135, 22);
            this.ImportRemoteConfigMenuItem.Text = "Remote I/O";
            //
            //mnuExportIoConfig
            //
            this.mnuExportIoConfig.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ExportAllDataMenuItem,
            this.ExportLocalIoMapMenuItem,
            this.ExportRemoteConfigMenuItem,
            this.ExportRetainVarInfoMenuItem});
            this.mnuExportIoConfig.Name = "mnuExportIoConfig";
            this.mnuExportIoConfig.Size = new System.Drawing.Size(203, 22);
            this.mnuExportIoConfig.Text = "E&xport Configuration...";
            //
            //ExportAllDataMenuItem
            //
            this.ExportAllDataMenuItem.Name = "ExportAllDataMenuItem";
            this.ExportAllDataMenuItem.Size = new System.Drawing.Size(135, 22);
            this.ExportAllDataMenuItem.Text = "All";
            //
            //ExportLocalIoMapMenuItem
            //
            this.ExportLocalIoMapMenuItem.Name = "ExportLocalIoMapMenuItem";
            this.ExportLocalIoMapMenuItem.Size = new System.Drawing.Size(135, 22);
            this.ExportLocalIoMapMenuItem.Text = "Local I/O";
            //
            //ExportRemoteConfigMenuItem
            //
            this.ExportRemoteConfigMenuItem.Name = "ExportRemoteConfigMenuItem";
            this.ExportRemoteConfigMenuItem.Size = new System.Drawing.Size(135, 22);
            this.ExportRemoteConfigMenuItem.Text = "Remote I/O";
            //
            //ExportRetainVarInfoMenuItem
            //
            this.ExportRetainVarInfoMenuItem.Name = "ExportRetainVarInfoMenuItem";
            this.ExportRetainVarInfoMenuItem.Size = new System.Drawing.Size(135, 22);
            this.ExportRetainVarInfoMenuItem.Text = "Retain Vars";
            //
            //FindMenuItem
            //
            this.FindMenuItem.Name = "FindMenuItem";
            this.FindMenuItem.Size = new System.Drawing.Size(203, 22);
            this.FindMenuItem.Text = "&Find";
            this.FindMenuItem.Click += new System.EventHandler(this.FindMenuItem_Click);
            //
            //FindNextMenuItem
            //
            this.FindNextMenuItem.Name = "FindNextMenuItem";
            this.FindNextMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.F3));
            this.FindNextMenuItem.Size = new System.Drawing.Size(203, 22);
            this.FindNextMenuItem.Text = "Find &Next";
            this.FindNextMenuItem.Click += new System.EventHandler(this.FindNextMenuItem_Click);
            //
            //toolStripMenuItem6
            //
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(200, 6);
            //
            //PreferencesMenuItem
            //
            this.PreferencesMenuItem.Name = "PreferencesMenuItem";
            this.PreferencesMenuItem.Size = new System.Drawing.Size(203, 22);
            this.PreferencesMenuItem.Text = "Preferences";
            this.PreferencesMenuItem.Click += new System.EventHandler(this.PreferencesMenuItem_Click);
            //
            //ProjectMenu
            //
            this.ProjectMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BuildProjectMenuItem,
            this.DownloadProjectMenuItem,
            this.ProjectMenuSeparator,
            this.ModifyKSPFileMenuItem,
            this.ProjectMenuSeparator2,
            this.UploadProjectMenuItem,
            this.SetDriveIpMenuItem,
            this.SetDriveNameMenuItem});
            this.ProjectMenu.Name = "ProjectMenu";
            this.ProjectMenu.Size = new System.Drawing.Size(56, 20);
            this.ProjectMenu.Text = "&Project";
            //
            //BuildProjectMenuItem
            //
            this.BuildProjectMenuItem.Name = "BuildProjectMenuItem";
            this.BuildProjectMenuItem.Size = new System.Drawing.Size(181, 22);
            this.BuildProjectMenuItem.Text = "&Build";
            this.BuildProjectMenuItem.Click += new System.EventHandler(this.BuildProjectMenuItem_Click);
            //
            //DownloadProjectMenuItem
            //
            this.DownloadProjectMenuItem.Name = "DownloadProjectMenuItem";
            this.DownloadProjectMenuItem.Size = new System.Drawing.Size(181, 22);
            this.DownloadProjectMenuItem.Text = "Build and &Download";
            this.DownloadProjectMenuItem.Click += new System.EventHandler(this.DownloadProjectMenuItem_Click);
            //
            //ProjectMenuSeparator
            //
            this.ProjectMenuSeparator.Name = "ProjectMenuSeparator";
            this.ProjectMenuSeparator.Size = new System.Drawing.Size(178, 6);
            //
            //ModifyKSPFileMenuItem
            //
            this.ModifyKSPFileMenuItem.Name = "ModifyKSPFileMenuItem";
            this.ModifyKSPFileMenuItem.Size = new System.Drawing.Size(181, 22);
            this.ModifyKSPFileMenuItem.Text = "Update KSP File";
            this.ModifyKSPFileMenuItem.Click += new System.EventHandler(this.ModifyKSPFileMenuItem_Click);
            //
            //ProjectMenuSeparator2
            //
            this.ProjectMenuSeparator2.Name = "ProjectMenuSeparator2";
            this.ProjectMenuSeparator2.Size = new System.Drawing.Size(178, 6);
            //
            //UploadProjectMenuItem
            //
            this.UploadProjectMenuItem.Name = "UploadProjectMenuItem";
            this.UploadProjectMenuItem.Size = new System.Drawing.Size(181, 22);
            this.UploadProjectMenuItem.Text = "&Upload...";
            this.UploadProjectMenuItem.Click += new System.EventHandler(this.UploadProjectMenuItem_Click);
            //
            //SetDriveIpMenuItem
            //
            this.SetDriveIpMenuItem.Name = "SetDriveIpMenuItem";
            this.SetDriveIpMenuItem.Size = new System.Drawing.Size(181, 22);
            this.SetDriveIpMenuItem.Text = "Set Drive IP";
            this.SetDriveIpMenuItem.Click += new System.EventHandler(this.SetDriveIpMenuItem_Click);
            //
            //SetDriveNameMenuItem
            //
            this.SetDriveNameMenuItem.Name = "SetDriveNameMenuItem";
            this.SetDriveNameMenuItem.Size = new System.Drawing.Size(181, 22);
            this.SetDriveNameMenuItem.Text = "Set Drive Name";
            this.SetDriveNameMenuItem.Click += new System.EventHandler(this.SetDriveNameMenuItem_Click);
            //
            //HelpMenu
            //
            this.HelpMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ViewHelp});
            this.HelpMenu.Name = "HelpMenu";
            this.HelpMenu.Size = new System.Drawing.Size(44, 20);
            this.HelpMenu.Text = "&Help";
            //
            //ViewHelp
            //
            this.ViewHelp.Name = "ViewHelp";
            this.ViewHelp.Size = new System.Drawing.Size(127, 22);
            this.ViewHelp.Text = "View Help";
            this.ViewHelp.Click += new System.EventHandler(this.ViewHelp_Click);
            //
            //MainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(794, 578);
            this.Controls.Add(this.MainFormMenu);
            this.Controls.Add(this.MainTabContainer);
            this.Controls.Add(this.GoToPreviousTab);
            this.Controls.Add(this.GoToNextTab);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.MainFormMenu;
            this.Name = "MainForm";
            this.Text = "Setup";
            this.MainTabContainer.ResumeLayout(false);
            this.DriveInfoTab.ResumeLayout(false);
            this.DriveInfoTab.PerformLayout();
            this.ConfigOptionsTab.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ProjectVarListEditorTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ProjectVariables)).EndInit();
            this.ProjectVarContextMenu.ResumeLayout(false);
            this.RetainVarListEditorTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.RetainVarEditor)).EndInit();
            this.RetainVarContextMenu.ResumeLayout(false);
            this.RemoteConnectionConfigTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.RemoteConnectionConfig)).EndInit();
            this.RemoteConfigContextMenu.ResumeLayout(false);
            this.LocalIoMappingTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LocalIoMap)).EndInit();
            this.RemoteIoMappingTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.RemoteIoMap)).EndInit();
            this.MotionEditorTab.ResumeLayout(false);
            this.MotionEditorTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MotionEditor)).EndInit();
            this.SequenceEditorTab.ResumeLayout(false);
            this.SequenceEditorTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SequenceEditor)).EndInit();
            this.SequenceEditorContextMenu.ResumeLayout(false);
            this.CodeEditorContextMenu.ResumeLayout(false);
            this.LogicalAssignmentEditorTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LogicalAssignmentEditor)).EndInit();
            this.LogicalAssignmentContextMenu.ResumeLayout(false);
            this.UserFaultText.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.UserFaultTable)).EndInit();
            this.UserWarningText.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.UserWarningTable)).EndInit();
            this.UserMessageText.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.UserMessageTable)).EndInit();
            this.tbFaultDesc.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFaultDesc)).EndInit();
            this.tbWarnDesc.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvWarnDesc)).EndInit();
            this.tbMsgDesc.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMsgDesc)).EndInit();
            this.tbUserPrg.ResumeLayout(false);
            this.MainFormMenu.ResumeLayout(false);
            this.MainFormMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
