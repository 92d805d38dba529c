using System;
using System.Windows.Forms;

namespace SD3UserProgramEditor
{
    partial class MainForm
    {
        private void SetDriveIpMenuItem_Click(object sender, EventArgs e)
        {
            if (this.ProjectLocation == string.Empty || this.NewProject)
            {
                if (this.SaveAs() != DialogResult.OK)
                    return;
            }

            if (this.ip.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    var workingdir = new System.IO.FileInfo(Environment.ExpandEnvironmentVariables(this.ProjectLocation)).DirectoryName;
                    this.GenerateDirectories(workingdir);
                    this.GenerateDriveIpFile(workingdir);

                    // ftp the network settings file to the drive
                    RunCommand.Command[] faultCmd = new RunCommand.Command[] {
                                        new RunCommand.Command("ping", new string[] { this.ip.IPAddress}, workingdir, 30000),
                                        new RunCommand.Command(Environment.ExpandEnvironmentVariables("%PROGRAMFILES%\\ExampleVendor\\ftp_upload_file.exe"), new string[] { this.ip.IPAddress, "root", "<ftp-password>", "/SIEBMEYER/conf", "network.conf"}, workingdir + "\\output", 30000)};


                    RunCommand.CommandRunOutput runTimeOut = new RunCommand.CommandRunOutput(faultCmd);
                    runTimeOut.ShowDialog();

                    if (!runTimeOut.ErrorOccurred)
                        MessageBox.Show("IP address has been set.\n\nReboot drive for changes to take effect.");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error occurred while changing IP address settings:\n\n" + ex.Message);
                }
            }
        }

        private void SetDriveNameMenuItem_Click(object sender, EventArgs e)
        {
            if (this.ProjectLocation == string.Empty || this.NewProject)
            {
                if (this.SaveAs() != DialogResult.OK)
                    return;
            }

            if (this.ip.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    var workingdir = new System.IO.FileInfo(Environment.ExpandEnvironmentVariables(this.ProjectLocation)).DirectoryName;
                    this.GenerateDirectories(workingdir);
                    this.GenerateDriveNameFile(workingdir);

                    // run ftp to upload the drive name
                    RunCommand.Command[] faultCmd = new RunCommand.Command[] {
                                        new RunCommand.Command("ping", new string[] { this.ip.IPAddress}, workingdir, 30000),
                                        new RunCommand.Command(Environment.ExpandEnvironmentVariables("%PROGRAMFILES%\\ExampleVendor\\ftp_upload_file.exe"), new string[] { this.ip.IPAddress, "root", "<ftp-password>", "/SIEBMEYER/conf", "settings.3conf"}, workingdir + "\\output", 30000)};
                    
                    RunCommand.CommandRunOutput runTimeOut = new RunCommand.CommandRunOutput(faultCmd);
                    runTimeOut.ShowDialog();

                    if (!runTimeOut.ErrorOccurred)
                        MessageBox.Show("Drive name has been set.\n\nReboot drive for changes to take effect.");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error occurred while changing drive name:\n\n" + ex.Message);
                }
            }
        }
        private void FindText(string term, bool casesensitive, ref int startingtab, ref int startingcontrol, ref int startingitem)
        {
            // loop through each tab
            for (int tabloop = 0; tabloop < this.MainTabContainer.TabPages.Count; tabloop++)
            {
                var tabnum = startingtab % this.MainTabContainer.TabPages.Count;
                var page = this.MainTabContainer.TabPages[tabnum];

                for (int controlnum = startingcontrol; controlnum < page.Controls.Count; controlnum++)
                {
                    var control = page.Controls[controlnum];
                    Type type = control.GetType();

                    if (type == typeof(TextBox) || type == typeof(RichTextBox) || type == typeof(UiElements.BetterRichTextBox))
                    {
                        TextBoxBase t = (TextBoxBase)control;
                        var textitem = this.FindInText(t.Text, term, casesensitive, startingitem < 0 ? 0 : startingitem);
                        if (textitem >= 0)
                        {
                            startingitem = textitem;
                            startingcontrol = controlnum;
                            startingtab = tabnum;
                            this.MainTabContainer.SelectedTab = page;
                            page.Focus();
                            t.Focus();
                            t.SelectionStart = startingitem;
                            t.SelectionLength = term.Length;
                            startingitem++;
                            return;
                        }
                    }
                    else if (type == typeof(DataGridView))
                    {
                        DataGridView d = (DataGridView)control;

                        for (int dgvitem = startingitem < 0 ? 0 : startingitem; dgvitem < d.RowCount * d.ColumnCount; dgvitem++)
                        {
                            int val = this.FindInText(d.Rows[dgvitem / d.ColumnCount].Cells[dgvitem % d.ColumnCount].Value?.ToString() ?? string.Empty, term, casesensitive);
                            if (val >= 0)
                            {
                                startingitem = dgvitem + 1;
                                startingcontrol = controlnum;
                                startingtab = tabnum;
                                this.MainTabContainer.SelectedTab = page;
                                page.Focus();
                                d.Focus();
                                d.CurrentCell = (d.Rows[dgvitem / d.ColumnCount].Cells[dgvitem % d.ColumnCount]);
                                return;
                            }
                        }
                    }

                    startingitem = -1;
                }

                startingtab++;
                startingcontrol = 0;
                startingitem = -1;
            }
        }
        private int FindInText(string text, string search, bool casesensitive = false, int start = 0)
         {
             for (int i = start; i <= text.Length - search.Length; i++)
             {
                 if ((casesensitive ? text : text.ToUpper()).Substring(i, search.Length) == (casesensitive ? search : search.ToUpper()))
                     return i;
             }
             return -1;
         }
         
        private void PreferencesMenuItem_Click(object sender, System.EventArgs e)
        {
            var pref = new UiElements.PreferenceChangeDialog(this.PreferencesFile){Preferences = this.Preferences};
            pref.ShowDialog();
            this.OtherCodeEditor.RefreshTheme();
        }

        private void CodeChanged(object sender, EventArgs e)
        {
            this.Changed = true;
        }
        private void AssignEventHandlers()
        {
            this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            // 
            // GoToNextTab
            // 
            this.GoToNextTab.Click += new System.EventHandler(this.GoToNextTab_Click);
            // 
            // GoToPreviousTab
            // 
            this.GoToPreviousTab.Click += new System.EventHandler(this.GoToPreviousTab_Click);
            // 
            // MainTabContainer
            // 
            this.MainTabContainer.SelectedIndexChanged += new System.EventHandler(this.MainTabContainer_SelectedIndexChanged);
            // 
            // FileUpdateCounterBox
            //                                   
            this.FileUpdateCounterBox.TextChanged += new System.EventHandler(this.FileUpdateCounterBox_TextChanged);
            // 
            // UserRevMinorBox
            // 
            this.UserRevMinorBox.TextChanged += new System.EventHandler(this.UserRevMinorBox_TextChanged);
            // 
            // UserRevMajorBox
            // 
            this.UserRevMajorBox.TextChanged += new System.EventHandler(this.UserRevMajorBox_TextChanged);
            // 
            // DriveNameBox
            // 
            this.DriveNameBox.TextChanged += new System.EventHandler(this.DriveNameBox_TextChanged);
            // 
            // IpAddressBox
            // 
            this.IpAddressBox.TextChanged += new System.EventHandler(this.IpAddressBox_TextChanged);
            // 
            // SubnetMaskBox
            // 
            this.SubnetMaskBox.TextChanged += new System.EventHandler(this.SubnetMaskBox_TextChanged);
            // 
            // EnableHeartbeat
            // 
            this.EnableHeartbeat.CheckedChanged += new System.EventHandler(this.EnableHeartbeat_CheckedChanged);
            // 
            // EnableMessageLog
            // 
            this.EnableMessageLog.CheckedChanged += new System.EventHandler(this.EnableMessageLog_CheckedChanged);
            // 
            // EnableFwdWarning
            // 
            this.EnableFwdWarning.CheckedChanged += new System.EventHandler(this.EnableFwdWarning_CheckedChanged);
            // 
            // EnableRvsWarning
            // 
            this.EnableRvsWarning.CheckedChanged += new System.EventHandler(this.EnableRvsWarning_CheckedChanged);
            // 
            // ManualModeOnly
            // 
            this.ManualModeOnly.CheckedChanged += new System.EventHandler(this.ManualModeOnly_CheckedChanged);
            // 
            // LiftLcAlwaysConnected
            // 
            this.LiftLcAlwaysConnected.CheckedChanged += new System.EventHandler(this.LiftLcAlwaysConnected_CheckedChanged);
            // 
            // EnableAccelerometer
            // 
            this.EnableAccelerometer.CheckedChanged += new System.EventHandler(this.EnableAccelerometer_CheckedChanged);
            // 
            // FloatLcAlwaysConnected
            // 
            this.FloatLcAlwaysConnected.CheckedChanged += new System.EventHandler(this.FloatLcAlwaysConnected_CheckedChanged);
            // 
            // PresetConfigSelector
            // 
            this.PresetConfigSelector.SelectedIndexChanged += new System.EventHandler(this.PresetConfigSelector_SelectedIndexChanged);
            // 
            // LiftBelowFloat
            // 
            this.LiftBelowFloat.CheckedChanged += new System.EventHandler(this.LiftBelowFloat_CheckedChanged);
            // 
            // EnableActiveDampening
            // 
            this.EnableActiveDampening.CheckedChanged += new System.EventHandler(this.EnableActiveDampening_CheckedChanged);
            // 
            // EnableAnalogTrigger
            // 
            this.EnableAnalogTrigger.CheckedChanged += new System.EventHandler(this.EnableAnalogTrigger_CheckedChanged);
            // 
            // EnableAutotune
            // 
            this.EnableAutotune.CheckedChanged += new System.EventHandler(this.Autotune_CheckedChanged);
            // 
            // EnablePolynomialCorrection
            // 
            this.EnablePolynomialCorrection.CheckedChanged += new System.EventHandler(this.EnablePolynomialCorrection_CheckedChanged);
            // 
            // EnableNotchFilter
            // 
            this.EnableNotchFilter.CheckedChanged += new System.EventHandler(this.NotchFilter_CheckedChanged);
            // 
            // RealtimeModbus
            // 
            this.RealtimeModbus.CheckedChanged += new System.EventHandler(this.RealtimeModbus_CheckedChanged);
            // 
            // ProjectVariables
            // 
            this.ProjectVariables.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(ProjectVariables_CellValueChanged);
            this.ProjectVariables.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(ProjectVariables_RowsRemoved);
            this.ProjectVariables.DragDrop += new DragEventHandler(DgvDragDrop);
            this.ProjectVariables.DragOver += new DragEventHandler(DgvDragOver);
            this.ProjectVariables.MouseDown += new MouseEventHandler(DgvMouseDown);
            this.ProjectVariables.MouseMove += new MouseEventHandler(DgvMouseMove);
            this.ProjectVariables.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.ProjectVariables_CellBeginEdit);
            this.ProjectVariables.UserDeletedRow += new DataGridViewRowEventHandler(this.ProjectVariables_UserDeletedRow);
            this.ProjectVariables.UserDeletingRow += new DataGridViewRowCancelEventHandler(this.ProjectVariables_UserDeletingRow);
            this.ProjectVariables.KeyDown += (sender, e) => DeleteRowsOnKey(this.ProjectVariables, e, this.ProjectVariables_UserDeletingRow, this.ProjectVariables_UserDeletedRow);
            this.ProjectVariables.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.DgvDataErrorDefaultHandler);
            this.DeleteProjectVariable.Click += new System.EventHandler(this.DeleteProjectVariable_Click);

            // RetainVarEditor
            // 
            this.RetainVarEditor.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.RetainVarEditor_CellValueChanged);
            this.RetainVarEditor.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.RetainVarEditor_RowsRemoved);
            this.RetainVarEditor.DragDrop += new DragEventHandler(DgvDragDrop);
            this.RetainVarEditor.DragOver += new DragEventHandler(DgvDragOver);
            this.RetainVarEditor.MouseDown += new MouseEventHandler(DgvMouseDown);
            this.RetainVarEditor.MouseMove += new MouseEventHandler(DgvMouseMove);
            this.RetainVarEditor.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.RetainVarEditor_CellBeginEdit);
            this.RetainVarEditor.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.DgvDataErrorDefaultHandler);
            this.DeleteRetainVarRowMenuItem.Click += new System.EventHandler(this.DeleteRetainVarRowMenuItem_Click);
            // 
            // RemoteConnectionConfig
            // 
            this.RemoteConnectionConfig.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.RemoteConnectionConfig_CellValueChanged);
            this.RemoteConnectionConfig.UserDeletedRow += new DataGridViewRowEventHandler(this.RemoteConnectionConfig_UserDeletedRow);
            this.RemoteConnectionConfig.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.RemoteConnectionConfig_CellBeginEdit);
            this.RemoteConnectionConfig.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.DgvDataErrorDefaultHandler);
            this.DeleteRemoteConnection.Click += new EventHandler(this.DeleteRemoteConnection_Click);
            // 
            // LocalIoMap
            // 
            this.LocalIoMap.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.LocalIoMap_CellValueChanged);
            this.LocalIoMap.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.DgvDataErrorDefaultHandler);
            this.RemoteIoMap.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.RemoteIoMap_CellValueChanged);
            this.RemoteIoMap.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.DgvDataErrorDefaultHandler);
            this.CopyMotionButton.Click += new System.EventHandler(this.CopyMotionButton_Click);
            // 
            // LogicalAssignmentEditor
            // 
            this.LogicalAssignmentEditor.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.LogicalAssignmentEditor_CellValueChanged);
            this.LogicalAssignmentEditor.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.LogicalAssignmentEditor_CellBeginEdit);
            this.LogicalAssignmentEditor.UserDeletedRow += new DataGridViewRowEventHandler(this.LogicalAssignmentEditor_UserDeletedRow);
            this.LogicalAssignmentEditor.UserDeletingRow += new DataGridViewRowCancelEventHandler(this.LogicalAssignmentEditor_UserDeletingRow);
            this.LogicalAssignmentEditor.KeyDown += (sender, e) => DeleteRowsOnKey(this.LogicalAssignmentEditor, e, this.LogicalAssignmentEditor_UserDeletingRow, this.LogicalAssignmentEditor_UserDeletedRow);
            this.LogicalAssignmentEditor.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.LogicalAssignmentEditor_RowsRemoved);
            this.LogicalAssignmentEditor.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.DgvDataErrorDefaultHandler);
            this.MotionEditor.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(MotionEditor_CellValueChanged);
            this.MotionEditor.CellBeginEdit += new DataGridViewCellCancelEventHandler(MotionEditor_CellBeginEdit);
            this.MotionEditor.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.DgvDataErrorDefaultHandler);
            // 
            // DeleteMotionButton
            // 
            this.DeleteMotionButton.Click += new System.EventHandler(this.DeleteMotionButton_Click);
            // 
            // AddNewMotionButton
            // 
            this.AddNewMotionButton.Click += new System.EventHandler(this.AddNewMotionButton_Click);
            // 
            // MotionSelector
            // 
            this.MotionSelector.SelectedIndexChanged += new System.EventHandler(this.MotionSelector_SelectedIndexChanged);
            // 
            // SequenceCycleTimeBox
            // 
            this.SequenceCycleTimeBox.TextChanged += new System.EventHandler(this.SequenceCycleTimeBox_TextChanged);
            this.txtSeqCycleEnd.TextChanged += new System.EventHandler(this.SequenceCycleTimeBox_TextChanged);
            this.SequenceEditor.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(SequenceEditor_CellValueChanged);
            this.SequenceEditor.DragDrop += new DragEventHandler(SequenceEditor_DragDrop);
            this.SequenceEditor.DragOver += new DragEventHandler(DgvDragOver);
            this.SequenceEditor.MouseDown += new MouseEventHandler(DgvMouseDown);
            this.SequenceEditor.MouseMove += new MouseEventHandler(DgvMouseMove);
            this.SequenceEditor.RowsRemoved += new DataGridViewRowsRemovedEventHandler(SequenceEditor_RowsRemoved);
            this.SequenceEditor.UserDeletedRow += new DataGridViewRowEventHandler(SequenceEditor_UserDeletedRow);
            this.SequenceEditor.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.DgvDataErrorDefaultHandler);
            // 
            // AbsMacroMenuItem
            // 
            this.AbsMacroMenuItem.Click += new System.EventHandler(this.AbsMacroMenuItem_Click);
            // 
            // AtdMacroMenuItem
            // 
            this.AtdMacroMenuItem.Click += new System.EventHandler(this.AtdMacroMenuItem_Click);
            // 
            // BinaryMacroMenuItem
            // 
            this.BinaryMacroMenuItem.Click += new System.EventHandler(this.BinaryMacroMenuItem_Click);
            // 
            // LimitHiMacroMenuItem
            // 
            this.LimitHiMacroMenuItem.Click += new System.EventHandler(this.LimitHiMacroMenuItem_Click);
            // 
            // LimitHiLoMacroMenuItem
            // 
            this.LimitHiLoMacroMenuItem.Click += new System.EventHandler(this.LimitHiLoMacroMenuItem_Click);
            // 
            // LimitLoMacroMenuItem
            // 
            this.LimitLoMacroMenuItem.Click += new System.EventHandler(this.LimitLoMacroMenuItem_Click);
            // 
            // MaxMacroMenuItem
            // 
            this.MaxMacroMenuItem.Click += new System.EventHandler(this.MaxMacroMenuItem_Click);
            // 
            // MinMacroMenuItem
            // 
            this.MinMacroMenuItem.Click += new System.EventHandler(this.MinMacroMenuItem_Click);
            // 
            // Min3MacroMenuItem
            // 
            this.Min3MacroMenuItem.Click += new System.EventHandler(this.Min3MacroMenuItem_Click);
            // 
            // OnsMacroMenuItem
            // 
            this.OnsMacroMenuItem.Click += new System.EventHandler(this.OnsMacroMenuItem_Click);
            // 
            // OsfMacroMenuItem
            // 
            this.OsfMacroMenuItem.Click += new System.EventHandler(this.OsfMacroMenuItem_Click);
            // 
            // OsrMacroMenuItem
            // 
            this.OsrMacroMenuItem.Click += new System.EventHandler(this.OsrMacroMenuItem_Click);
            // 
            // OtlMacroMenuItem
            // 
            this.OtlMacroMenuItem.Click += new System.EventHandler(this.OtlMacroMenuItem_Click);
            // 
            // OtuMacroMenuItem
            // 
            this.OtuMacroMenuItem.Click += new System.EventHandler(this.OtuMacroMenuItem_Click);
            // 
            // RBinaryMacroMenuItem
            // 
            this.RBinaryMacroMenuItem.Click += new System.EventHandler(this.RBinaryMacroMenuItem_Click);
            // 
            // TonMacroMenuItem
            // 
            this.TonMacroMenuItem.Click += new System.EventHandler(this.TonMacroMenuItem_Click);
            // 
            // TofMacroMenuItem
            // 
            this.TofMacroMenuItem.Click += new System.EventHandler(this.TofMacroMenuItem_Click);
            // 
            // DeadbandMacroMenuItem
            // 
            this.DeadbandMacroMenuItem.Click += new System.EventHandler(this.DeadbandMacroMenuItem_Click);
            // 
            // ExceedsLowerLimitMacroMenuItem
            // 
            this.ExceedsLowerLimitMacroMenuItem.Click += new System.EventHandler(this.ExceedsLowerLimitMacroMenuItem_Click);
            // 
            // ExceedsUpperLimitMacroMenuItem
            // 
            this.ExceedsUpperLimitMacroMenuItem.Click += new System.EventHandler(this.ExceedsUpperLimitMacroMenuItem_Click);
            // 
            // ExpCurveMacroMenuItem
            // 
            this.ExpCurveMacroMenuItem.Click += new System.EventHandler(this.ExpCurveMacroMenuItem_Click);
            // 
            // FilterMacroMenuItem
            // 
            this.FilterMacroMenuItem.Click += new System.EventHandler(this.FilterMacroMenuItem_Click);
            // 
            // IsOutsideLimitsMacroMenuItem
            // 
            this.IsOutsideLimitsMacroMenuItem.Click += new System.EventHandler(this.IsOutsideLimitsMacroMenuItem_Click);
            // 
            // IsOutsideWindowMacroMenuItem
            // 
            this.IsOutsideWindowMacroMenuItem.Click += new System.EventHandler(this.IsOutsideWindowMacroMenuItem_Click);
            // 
            // IsWithinLimitsMacroMenuItem
            // 
            this.IsWithinLimitsMacroMenuItem.Click += new System.EventHandler(this.IsWithinLimitsMacroMenuItem_Click);
            // 
            // IsWithinWindowMacroMenuItem
            // 
            this.IsWithinWindowMacroMenuItem.Click += new System.EventHandler(this.IsWithinWindowMacroMenuItem_Click);
            // 
            // FaultMacroMenuItem
            // 
            this.FaultMacroMenuItem.Click += new System.EventHandler(this.FaultMacroMenuItem_Click);
            // 
            // MessageMacroMenuItem
            // 
            this.MessageMacroMenuItem.Click += new System.EventHandler(this.MessageMacroMenuItem_Click);
            // 
            // WarningMacroMenuItem
            // 
            this.WarningMacroMenuItem.Click += new System.EventHandler(this.WarningMacroMenuItem_Click);
            // 
            // ImportAllDataMenuItem
            // 
            this.ImportAllDataMenuItem.Click += new System.EventHandler(this.ImportAllDataMenuItem_Click);
            // 
            // ImportMotionDataMenuItem
            // 
            this.ImportMotionDataMenuItem.Click += new System.EventHandler(this.ImportMotionDataMenuItem_Click);
            // 
            // ImportLocalIoMapMenuItem
            // 
            this.ImportLocalIoMapMenuItem.Click += new System.EventHandler(this.ImportLocalIoMapMenuItem_Click);
            // 
            // ImportRemoteConfigMenuItem
            // 
            this.ImportRemoteConfigMenuItem.Click += new System.EventHandler(this.ImportRemoteConfigMenuItem_Click);
            // 
            // ExportAllDataMenuItem
            // 
            this.ExportAllDataMenuItem.Click += new System.EventHandler(this.ExportAllDataMenuItem_Click);
            // 
            // ExportLocalIoMapMenuItem
            // 
            this.ExportLocalIoMapMenuItem.Click += new System.EventHandler(this.ExportLocalIoMapMenuItem_Click);
            // 
            // ExportRemoteConfigMenuItem
            // 
            this.ExportRemoteConfigMenuItem.Click += new System.EventHandler(this.ExportRemoteConfigMenuItem_Click);
            // 
            // ExportRetainVarInfoMenuItem
            // 
            this.ExportRetainVarInfoMenuItem.Click += new System.EventHandler(this.ExportRetainVarInfoMenuItem_Click);
            // 
            // OtherCodeEditor
            // 
            this.OtherCodeEditor.CodeChanged += new EventHandler<EventArgs>(this.CodeChanged);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
