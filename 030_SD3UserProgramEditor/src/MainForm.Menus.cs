/*
 * Handles the main form's menu commands and two grid edit handlers: deleting sequence rows,
 * copying the remote I/O grid into the setup inf, inserting macro templates into the code editor,
 * import and export, find, new, open and save, and building, downloading and uploading the drive
 * program. The grid and import handlers take UpdateMutex through Synchronization.Mutex.GetMutex
 * and release it in a finally block. When the lock can't be taken they do nothing. After changing
 * data they call SetStatesFromInf and related refresh methods so the controls follow the inf.
 * Building commits every grid edit, saves the project, generates config files, runs the compiler
 * and then packs the output into an archive. Downloading builds first, and uploading fetches
 * project files into a temp folder before opening one.
 */
#region Using Directives

using RunCommand;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml.Xsl;
using UiElements;

#endregion Using Directives
namespace SD3UserProgramEditor
{
    /// <summary>
    /// This is the main program form.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Trying to keep method names uniform. So, make it so the name of the delete sequence menu method is consistent 
        /// with the method name for deleting rows.
        /// </summary>
        private void DeleteSequenceRowMenuItem_Click(object sender, EventArgs e)
        {
            // Takes the shared update lock. If GetMutex returns false the whole deletion is
            // skipped, so a click during another update does nothing.
            if (Synchronization.Mutex.GetMutex(ref UpdateMutex))
            {
                try
                {
                    // Marks the project dirty before any row is touched, so SaveProjectFirst will
                    // prompt later even if a following step throws.
                    Changed = true;
                    System.Windows.Forms.DataGridViewSelectedCellCollection TheseCells = SequenceEditor.SelectedCells;
                    // Several selected cells can share a row, so only distinct row indices are
                    // kept. Example: cells in rows 2, 5 and 2 give [2, 5], which sorting and
                    // reversing turn into [5, 2].
                    List<int> RowsToBeDeleted = new List<int>();
                    foreach (DataGridViewCell cell in TheseCells)
                    {
                        if (!RowsToBeDeleted.Contains(cell.RowIndex)) RowsToBeDeleted.Add(cell.RowIndex);
                    }
                    // Delete from the bottom up so the remaining indices stay valid
                    RowsToBeDeleted.Sort();
                    RowsToBeDeleted.Reverse();
                    for (int r = 0; r < RowsToBeDeleted.Count; r++)
                    {
                        // The grid's trailing new-row placeholder has no sequence behind it, so it
                        // is skipped rather than removed.
                        if (SequenceEditor.Rows[RowsToBeDeleted[r]].IsNewRow) continue;
                        // Column 0 holds the sequence name. Passing string.Empty as the
                        // replacement clears each local and remote I/O map entry that names the
                        // sequence itself.
                        FixLocalIoMap(SequenceEditor.Rows[RowsToBeDeleted[r]].Cells[0].Value.ToString(), string.Empty);
                        FixRemoteIoMap(SequenceEditor.Rows[RowsToBeDeleted[r]].Cells[0].Value.ToString(), string.Empty);
                        // SeqStrings supplies member suffixes. Each "name.suffix" reference is
                        // cleared from both maps the same way before the row goes away.
                        foreach (string s in SeqStrings())
                        {
                            FixLocalIoMap(SequenceEditor.Rows[RowsToBeDeleted[r]].Cells[0].Value.ToString() + "." + s, string.Empty);
                            FixRemoteIoMap(SequenceEditor.Rows[RowsToBeDeleted[r]].Cells[0].Value.ToString() + "." + s, string.Empty);
                        }
                        // The row is removed only after the map cleanup, because the cleanup reads
                        // the sequence name from this row.
                        SequenceEditor.Rows.Remove(SequenceEditor.Rows[RowsToBeDeleted[r]]);
                    }
                    // Sequence info is refreshed first, then the states are rebuilt from the inf,
                    // then the variable lists, so the lists no longer offer the deleted sequences.
                    UpdateSequenceInfo();
                    SetStatesFromInf();
                    UpdateVarLists();
                }
                finally
                {
                    // Released in finally so an exception during the cleanup doesn't leave the
                    // lock held and block every later handler that needs it.
                    Synchronization.Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Rebuilds the "RemoteMap" section of the setup inf from the whole RemoteIoMap grid after
        /// any cell edit. Column 0 gives the key and column 2 the content.
        /// </summary>
        private void RemoteIoMap_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (Synchronization.Mutex.GetMutex(ref UpdateMutex))
            {
                // Changed is set even when the inf is left alone below, that is, when no inf is
                // loaded or the form is still starting up.
                Changed = true;
                try
                {
                    // Skipped while setupinf is null or StartingUp is set, so filling the grid at
                    // load time doesn't rewrite the section.
                    if (setupinf != null && !StartingUp)
                    {
                        inf.Inf.Section s;
                        // A missing section is created and added, so the loop below always has a
                        // target.
                        if (!setupinf.TryGetSection("RemoteMap", out s))
                        {
                            s = new inf.Inf.Section("RemoteMap");
                            setupinf.Sections.Add(s);
                        }
                        // Existing contents are blanked but their keys stay. A key whose rows are
                        // all gone from the grid is left with empty content rather than removed.
                        for (int i = 0; i < s.Items.Count; i++)
                        {
                            s.Items[i].Content = string.Empty;
                        }
                        // seen records the values that already received content during this pass,
                        // so rows sharing a key are joined instead of overwriting each other.
                        HashSet<inf.Inf.Value> seen = new HashSet<inf.Inf.Value>();
                        for (int i = 0; i < RemoteIoMap.Rows.Count; i++)
                        {
                            inf.Inf.Value v;
                            // Looks up the key named in column 0 and adds a new empty value for a
                            // key the section doesn't have yet.
                            if (!s.TryGetValue(RemoteIoMap.Rows[i].Cells[0].Value.ToString(), out v))
                            {
                                v = new inf.Inf.Value(RemoteIoMap.Rows[i].Cells[0].Value.ToString(), string.Empty);
                                s.Items.Add(v);
                            }
                            // Appends column 2, or nothing when the cell is null. When the value
                            // is already in seen, the character 0x7F is placed in front first.
                            // Example: rows "A"/"x" and "A"/"y" leave the content "x", then 0x7F,
                            // then "y".
                            v.Content = v.Content +
                                (!seen.Add(v) ? (char.ConvertFromUtf32(0x7F)).ToString() : string.Empty) +
                                (RemoteIoMap.Rows[i].Cells[2].Value == null ? string.Empty : RemoteIoMap.Rows[i].Cells[2].Value.ToString());
                        }
                    }
                }
                finally
                {
                    Synchronization.Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }
        #region Menu Items

        #region Macro Functions
        /// <summary>
        /// Each macro item inserts a fixed call template into OtherCodeEditor. Templates ending in
        /// ";" are whole statements, and those without a semicolon are expressions meant to sit
        /// inside another statement. The argument names are placeholders for the user to replace.
        /// </summary>
        private void AbsMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("ABS(x)");
        }

        private void AtdMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("ATD(ina, inb, out, set, reset);");
        }

        private void BinaryMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("BINARY(in, out);");
        }

        private void LimitHiMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("LIMIT_HI(x, lim)");
        }

        private void LimitHiLoMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("LIMIT_HILO(x, hi, lo)");
        }

        private void LimitLoMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("LIMIT_LO(x, lim)");
        }

        private void MaxMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("MAX(x, y)");
        }

        private void MinMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("MIN(x, y)");
        }

        private void Min3MacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("MIN3(a, b, c)");
        }

        private void OnsMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("ONS(in, out);");
        }

        private void OsfMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("OSF(in, out);");
        }

        private void OsrMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("OSR(in, out);");
        }

        private void OtlMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("OTL(in, out);");
        }

        private void OtuMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("OTU(in, out);");
        }

        private void RBinaryMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("RBINARY(in, reset, out);");
        }

        private void TofMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("TOF(in, pre, dn);");
        }

        private void TonMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("TON(in, pre, dn);");
        }


        private void DeadbandMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("Deadband(x, val)");
        }

        private void ExceedsLowerLimitMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("ExceedsLowerLimit(x, lim)");
        }

        private void ExceedsUpperLimitMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("ExceedsUpperLimit(x, lim)");
        }

        private void ExpCurveMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("Exp_Curve(x, scale, exponent, offset, factor)");
        }

        private void FilterMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("Filter(filteredval, val, scale)");
        }

        private void IsOutsideLimitsMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("IsOutsideLimits(x, hi, lo)");
        }

        private void IsOutsideWindowMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("IsOutsideWindow(x, hi, lo)");
        }

        private void IsWithinLimitsMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("IsWithinLimits(x, hi, lo)");
        }

        private void IsWithinWindowMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("IsWithinWindow(x, hi, lo)");
        }

        private void FaultMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("Fault(cond, a);");
        }

        private void MessageMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("Message(cond, a);");
        }

        private void WarningMacroMenuItem_Click(object sender, EventArgs e) {
            OtherCodeEditor.InsertText("Warning(cond, a);");
        }
        #endregion Macro Functions

        /// <summary>
        /// Saves all changes back to the local configuration inf.
        /// </summary>
        private void SaveCodeFiles()
        {
            inf.Inf.Section s;
            inf.Inf.Value v;
            // The editor text is stored as Base64 of its UTF-8 bytes rather than as raw text, so
            // whatever reads "Custom" back must undo both encodings. Nothing is stored when
            // setupinf is null.
            if (setupinf != null && setupinf.TryGetSection("OtherCode", out s) && s.TryGetValue("Custom", out v)) v.Content = Convert.ToBase64String(Encoding.UTF8.GetBytes(OtherCodeEditor.Code));
            else
            {
                // When the section or value is missing, this call creates it and stores the code
                // in the new entry.
                if (setupinf != null)
                {
                    if (!setupinf.TryGetSection("OtherCode", out s))
                    {
                        s = new inf.Inf.Section("OtherCode");
                        setupinf.Sections.Add(s);
                    }
                    // Only a missing value is added here, because an existing one was already
                    // updated by the first branch.
                    if (!s.TryGetValue("Custom", out v)) s.Items.Add(new inf.Inf.Value("Custom", Convert.ToBase64String(Encoding.UTF8.GetBytes(OtherCodeEditor.Code))));
                }
            }
        }
        private void ProgramExitMenuItem_Click(object sender, EventArgs e)
        {
            Shutdown();
        }

        private void ReplaceVariableNameMenuItem_Click(object sender, EventArgs e)
        {
            // The same dialog object is reused, so names typed earlier stay filled in when it
            // reopens.
            FindReplace fr = new FindReplace();
            bool Match = false;
            // The dialog is shown again until both names pass VarNameIsValid or the user cancels.
            // An invalid name just reopens it.
            do
            {
                fr.ShowDialog();
                if (fr.DialogResult != DialogResult.Cancel && Parsing.CParsing.VarNameIsValid(fr.NewName, false) && Parsing.CParsing.VarNameIsValid(fr.OldName, false))
                {
                    Match = true;
                }
            } while (!Match && fr.DialogResult != DialogResult.Cancel);
            // Cancel is the only way out of the loop without both names valid, so after this check
            // both are valid.
            if (fr.DialogResult == DialogResult.Cancel) return;
            if (Synchronization.Mutex.GetMutex(ref UpdateMutex))
            {
                try
                {
                    // Motion names go through RenameMotion, which also needs the motion type. Any
                    // other name is replaced in project variables, in names and in the custom code
                    // text.
                    if (IsMotionName(fr.OldName)) RenameMotion(fr.OldName, GetMotionType(fr.OldName), fr.NewName);
                    else
                    {
                        ProjectWideVarReplace(fr.OldName, fr.NewName);
                        ProjectWideNameReplace(fr.OldName, fr.NewName);
                        OtherCodeEditor.Code = Parsing.TextParsing.ReplaceItemInString(OtherCodeEditor.Code, fr.OldName, fr.NewName);
                    }
                    // Refreshes the states and the motion grid afterwards, so the grids show the
                    // new name.
                    SetStatesFromInf();
                    ReloadMotionDgv();
                }
                finally
                {
                    Synchronization.Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        #region Import/Export Methods
        /// <summary>
        /// Launches a file explorer menu to pick a file to open.
        /// </summary>
        /// <returns>An empty string if the user cancels, else the selected file's path.</returns>
        private string GetOpenFileName()
        {
            // A plain dialog with no filter, so any file type can be chosen for import.
            OpenFileDialog fbrowser = new OpenFileDialog();
            DialogResult dr = fbrowser.ShowDialog();
            // An empty string is the cancel signal that each import and export handler checks
            // before acting.
            if (dr != DialogResult.OK) return string.Empty;
            else return fbrowser.FileName;
        }

        /// <summary>
        /// Launches a file explorer menu to pick a file to save to.
        /// </summary>
        /// <returns>An empty string of the user cancels, else it returns the path to the user selected file.</returns>
        private string GetSaveFileName()
        {
            // No filter or default extension is set, so export paths are used exactly as chosen.
            SaveFileDialog fbrowser = new SaveFileDialog();
            DialogResult dr = fbrowser.ShowDialog();
            if (dr != DialogResult.OK) return string.Empty;
            else return fbrowser.FileName;
        }

        /// <summary>
        /// Import a whole configuration for Local I/O, Remote I/O, and Motion editor sections.
        /// </summary>
        private void ImportAllDataMenuItem_Click(object sender, EventArgs e)
        {
            string fn = GetOpenFileName();
            if (fn != string.Empty)
            {
                if (Synchronization.Mutex.GetMutex(ref UpdateMutex))
                {
                    try
                    {
                        // The import runs under the lock, then SetStatesFromInf brings the
                        // controls in line with the imported data. The three narrower import
                        // handlers below repeat this pattern.
                        ImportAllConfig(fn);
                        SetStatesFromInf();
                    }
                    finally
                    {
                        Synchronization.Mutex.ReleaseMutex(ref UpdateMutex);
                    }
                }
            }
        }
        /// <summary>
        /// Imports a configuration with the Motion editor information.
        /// </summary>
        private void ImportMotionDataMenuItem_Click(object sender, EventArgs e)
        {
            string fn = GetOpenFileName();
            if (fn != string.Empty)
            {
                if (Synchronization.Mutex.GetMutex(ref UpdateMutex))
                {
                    try
                    {
                        ImportMotionConfig(fn);
                        SetStatesFromInf();
                    }
                    finally
                    {
                        Synchronization.Mutex.ReleaseMutex(ref UpdateMutex);
                    }
                }
            }
        }
        /// <summary>
        /// Imports a configuration with the Local I/O information.
        /// </summary>
        private void ImportLocalIoMapMenuItem_Click(object sender, EventArgs e)
        {
            string fn = GetOpenFileName();
            if (fn != string.Empty)
            {
                if (Synchronization.Mutex.GetMutex(ref UpdateMutex))
                {
                    try
                    {
                        ImportLocalIoConfig(fn);
                        SetStatesFromInf();
                    }
                    finally
                    {
                        Synchronization.Mutex.ReleaseMutex(ref UpdateMutex);
                    }
                }
            }
        }

        /// <summary>
        /// Imports a configuration with the Remote I/O information.
        /// </summary>
        private void ImportRemoteConfigMenuItem_Click(object sender, EventArgs e)
        {
            string fn = GetOpenFileName();
            if (fn != string.Empty)
            {
                if (Synchronization.Mutex.GetMutex(ref UpdateMutex))
                {
                    try
                    {
                        ImportRemoteIoConfig(fn);
                        SetStatesFromInf();
                    }
                    finally
                    {
                        Synchronization.Mutex.ReleaseMutex(ref UpdateMutex);
                    }
                }
            }
        }

        private void ExportAllDataMenuItem_Click(object sender, EventArgs e)
        {
            string fn = GetSaveFileName();
            // Exports only read project data and don't take UpdateMutex, unlike the imports above.
            if (fn != string.Empty) ExportAllConfig(fn);
        }

        private void ExportLocalIoMapMenuItem_Click(object sender, EventArgs e)
        {
            string fn = GetSaveFileName();
            if (fn != string.Empty) ExportLocalIoConfig(fn);
        }

        private void ExportRemoteConfigMenuItem_Click(object sender, EventArgs e)
        {
            string fn = GetSaveFileName();
            if (fn != string.Empty) ExportRemoteIoConfig(fn);
        }

        private void ExportRetainVarInfoMenuItem_Click(object sender, EventArgs e)
        {
            string fn = GetSaveFileName();
            if (fn != string.Empty) ExportRetainVarConfig(fn);
        }
        #endregion Import/Export Methods

        private void SaveProjectMenuItem_Click(object sender, EventArgs e)
        {
            // An existing project saves in place and clears Changed. A new one goes through
            // SaveAs, which clears Changed itself on success.
            if (!NewProject)
            {
                SaveAllProjectData(ProjectLocation);
                Changed = false;
            }
            else SaveAs();
        }

        private void ViewHelp_Click(object sender, EventArgs e)
        {
            // A new HtmlDisplay is created on every click and stored in hs, replacing the previous
            // reference.
            hs = new UiElements.HtmlDisplay();
            hs.Show();
            // The literal 4 is concatenated into the path, giving
            // ...\Manuals\SD3Setup_V4\index.htm under the expanded program files folder.
            hs.NavigateTo(Environment.ExpandEnvironmentVariables(Environment.ExpandEnvironmentVariables(@"%PROGRAMFILES%\Knight\Manuals\SD3Setup_V") + 4 + @"\index.htm"));
            hs.BringToFront();
        }

        /// <summary>
        /// This event handler catches the routing events for when the value changed in a DataGridView is about to be committed,
        /// and commits it before the cell is no longer the current cell. This is the best way to update the assembly. If it waits
        /// too long, the validation steps will inetrfere with the cell being updated. Use this method wherever hte potential
        /// for weird validation problems exists.
        /// </summary>
        /// <param name="sender">Object double cast to a datagridview. Extent to which the event is broadcast.</param>
        /// <param name="e"></param>
        private void DgvCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // The cast assumes the handler is wired only to DataGridView events. Any other sender
            // throws InvalidCastException.
            CommitDgvEdit((DataGridView)sender);
        }

        /// <summary>
        /// Commits a single DataGridView edit.
        /// </summary>
        /// <param name="dgv"></param>
        private void CommitDgvEdit(DataGridView dgv)
        {
            // The Commit context pushes the dirty cell's value into the grid right away, and that
            // raises the grid's CellValueChanged handling, such as RemoteIoMap_CellValueChanged.
            dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Commits all DataGridView edits so that the assembly doesn't get stale.
        /// </summary>
        private void CommitAllDgvChanges()
        {
            // Called before building so an edit still open in any grid reaches the data that
            // SaveAllProjectData writes.
            CommitDgvEdit(ProjectVariables);
            CommitDgvEdit(RetainVarEditor);
            CommitDgvEdit(RemoteConnectionConfig);
            CommitDgvEdit(LocalIoMap);
            CommitDgvEdit(RemoteIoMap);
            CommitDgvEdit(MotionEditor);
            CommitDgvEdit(SequenceEditor);
            CommitDgvEdit(LogicalAssignmentEditor);
            CommitDgvEdit(ProjectVariables);
            CommitDgvEdit(UserFaultTable);
            CommitDgvEdit(UserWarningTable);
            CommitDgvEdit(UserMessageTable);
        }

        private void CutTextMenuItem_Click(object sender, EventArgs e)
        {
            // The clipboard items act only on OtherCodeEditor, not on the grids.
            OtherCodeEditor.Cut();
        }

        private void CopyTextMenuItem_Click(object sender, EventArgs e)
        {
            OtherCodeEditor.Copy();
        }

        private void PasteTextMenuItem_Click(object sender, EventArgs e)
        {
            OtherCodeEditor.Paste();
        }

        private void UndoChangeMenuItem_Click(object sender, EventArgs e)
        {
            OtherCodeEditor.Undo();
            // The enabled states are recomputed after each undo or redo, so the menu matches the
            // editor's remaining history.
            UndoChangeMenuItem.Enabled = OtherCodeEditor.CanUndo;
            RedoChangeMenuItem.Enabled = OtherCodeEditor.CanRedo;
        }

        private void RedoChangeMenuItem_Click(object sender, EventArgs e)
        {
            OtherCodeEditor.Redo();
            UndoChangeMenuItem.Enabled = OtherCodeEditor.CanUndo;
            RedoChangeMenuItem.Enabled = OtherCodeEditor.CanRedo;
        }

        #endregion Menu Items

        private void BuildProjectMenuItem_Click(object sender, EventArgs e) 
        {
            // The boolean result is ignored here. DownloadProject is the caller that uses it.
            BuildProject();
        }

        /// <summary>
        /// Bulids the user program through a lot of steps. 
        /// </summary>
        /// <returns>False if the build fails at any point</returns>
        private bool BuildProject()
        {
            try
            {
                // Grid edits are committed first, because otherwise a half-edited cell would be
                // missing from the saved project and the generated config.
                CommitAllDgvChanges();
                // Force the user to save their project so it can be compiled when it is clear that they
                // Are new users or lost their data
                if (ProjectLocation == string.Empty || NewProject)
                {
                    // A project without a location must be saved through SaveAs. Cancelling that
                    // dialog stops the build with false before anything is compiled.
                    if (SaveAs() != DialogResult.OK) return false;
                }
                else SaveAllProjectData(ProjectLocation);

                // Check for unmapped proxes, and give the user an out if they don't have any operable proxes
                if (CheckForUnmappedProxes() == DialogResult.No) return false;
                
                // Get all of the information about where to get files
                FileInfo fi = new FileInfo(ProjectLocation);
                // Copies the editor's code into the setup inf's OtherCode section before
                // GenerateConfig writes files into the project directory.
                SaveCodeFiles();
                // Generate the configuration files in the project directory.
                GenerateConfig(fi.DirectoryName);

                // Builds a single compiler command from compilerpath and compilercommand. It runs
                // in the project directory with a last argument of -1, where the download commands
                // pass 30000.
                Command[] Compile = new Command[] { new Command(compilerpath, new string[] { compilercommand }, fi.DirectoryName, -1) };
                CommandRunOutput cro = new CommandRunOutput(Compile);
                cro.ShowDialog();
                // Packaging runs only when the compile dialog reports no error. Otherwise the
                // method returns false.
                if (!cro.ErrorOccurred)
                {
                    // The create archive command call. First, generate the directory structure for the archive files. Second,
                    // copy the files into their proper places so that they can be then archived. Finally, build the package archive.
                    // All of the IO takes place in a control structure to catch any errors in C#, and send an error message out.
                    try
                    {
                        // The archive tree is deleted and recreated on each build, so no file from
                        // an earlier build gets packed.
                        if (Directory.Exists(fi.DirectoryName + @"\output\archive")) Directory.Delete(fi.DirectoryName + @"\output\archive", true);
                        // CreateDirectory also creates missing parents, so these five calls build
                        // the whole tree under output\archive.
                        Directory.CreateDirectory(fi.DirectoryName + @"\output\archive\appdata");
                        Directory.CreateDirectory(fi.DirectoryName + @"\output\archive\opt\DRALAVIA\bin\knight");
                        Directory.CreateDirectory(fi.DirectoryName + @"\output\archive\opt\DRALAVIA\www\htdocs");
                        Directory.CreateDirectory(fi.DirectoryName + @"\output\archive\opt\DRALAVIA\lib");
                        Directory.CreateDirectory(fi.DirectoryName + @"\output\archive\DRALAVIA\conf");

                        // Copy 
                        File.Copy(fi.DirectoryName + @"\output\DriveInfo.dat", fi.DirectoryName + @"\output\archive\appdata\DriveInfo.dat", true);
                        File.Copy(fi.DirectoryName + @"\output\HeartBeat.dat", fi.DirectoryName + @"\output\archive\appdata\HeartBeat.dat", true);
                        File.Copy(fi.DirectoryName + @"\output\UserFaultDesc.txt", fi.DirectoryName + @"\output\archive\opt\DRALAVIA\www\htdocs\UserFaultDesc.txt", true);
                        string[] MotionSources = Directory.GetFiles(fi.DirectoryName + @"\output\", "*.prj");
                        foreach (string s in MotionSources)
                        {
                            FileInfo mi = new FileInfo(s);
                            // Unlike the other copies, this one doesn't allow overwriting. It
                            // relies on the archive folder having just been recreated empty. Every
                            // *.prj file in output goes to the htdocs folder.
                            File.Copy(fi.DirectoryName + @"\output\" + mi.Name, fi.DirectoryName + @"\output\archive\opt\DRALAVIA\www\htdocs\" + mi.Name);
                        }
                        File.Copy(fi.DirectoryName + @"\output\autostart.sh", fi.DirectoryName + @"\output\archive\opt\DRALAVIA\bin\knight\autostart.sh", true);
                        File.Copy(fi.DirectoryName + @"\output\kill_servers.sh", fi.DirectoryName + @"\output\archive\opt\DRALAVIA\bin\knight\kill_servers.sh", true);
                        File.Copy(fi.DirectoryName + @"\output\kill_user_program.sh", fi.DirectoryName + @"\output\archive\opt\DRALAVIA\bin\knight\kill_user_program.sh", true);
                        File.Copy(fi.DirectoryName + @"\output\monitor.sh", fi.DirectoryName + @"\output\archive\opt\DRALAVIA\bin\knight\monitor.sh", true);
                        File.Copy(fi.DirectoryName + @"\output\start_servers.sh", fi.DirectoryName + @"\output\archive\opt\DRALAVIA\bin\knight\start_servers.sh", true);
                        File.Copy(fi.DirectoryName + @"\output\start_user_program.sh", fi.DirectoryName + @"\output\archive\opt\DRALAVIA\bin\knight\start_user_program.sh", true);
                        File.Copy(fi.DirectoryName + @"\output\startsrv.sh", fi.DirectoryName + @"\output\archive\opt\DRALAVIA\bin\knight\startsrv.sh", true);
                        File.Copy(fi.DirectoryName + @"\output\stopsrv.sh", fi.DirectoryName + @"\output\archive\opt\DRALAVIA\bin\knight\stopsrv.sh", true);
                        File.Copy(fi.DirectoryName + @"\output\user_program_info.sh", fi.DirectoryName + @"\output\archive\opt\DRALAVIA\bin\knight\user_program_info.sh", true);
                        File.Copy(fi.DirectoryName + @"\output\user_program", fi.DirectoryName + @"\output\archive\opt\DRALAVIA\bin\knight\user_program", true);
                        // The shared library is copied from the installation under program files
                        // rather than from the build output.
                        File.Copy(Environment.ExpandEnvironmentVariables(@"%PROGRAMFILES%\Knight\libknight.so"), fi.DirectoryName + @"\output\archive\opt\DRALAVIA\lib\libknight.so", true);
                        File.Copy(fi.DirectoryName + @"\output\settings.3conf", fi.DirectoryName + @"\output\archive\DRALAVIA\conf\settings.3conf", true);

                        // If the drive archive already exists then delete it
                        if (File.Exists(fi.DirectoryName + @"\output\" + DriveNameBox.Text + ".7z")) File.Delete(fi.DirectoryName + @"\output\" + DriveNameBox.Text + ".7z");
                        // The archive is named after the drive name box with double quotes
                        // removed, so "Axis1" gives output\Axis1.7z. The paths are wrapped in
                        // quotes so that spaces survive, and the source is everything under
                        // output\archive.
                        Compile = new Command[] { new Command(Environment.ExpandEnvironmentVariables(@"%PROGRAMFILES%\Knight\7zr.exe"), new string[] { @"a", @"""" + fi.DirectoryName + @"\output\" +  DriveNameBox.Text.Replace("\"", string.Empty) + ".7z" + @"""", @"""" + fi.DirectoryName + @"\output\archive\*""", "-y" }, fi.DirectoryName, -1) };
                        cro = new CommandRunOutput(Compile);
                        cro.ShowDialog();
                    }

                    // If the program crashes here, it will crash after being compiled, but before being updated.
                    catch (Exception go)
                    {
                        // A packaging error is only shown. The method still returns true below,
                        // because only the compile result decides the return value.
                        MessageBox.Show(go.Message);
                    }
                    return true;
                }
                else return false;
            }
            catch (Exception e)
            {
                // Failures outside packaging land here, for example in saving, generating config
                // or starting the compiler, and they make the build return false.
                MessageBox.Show("Error building project:\n\n" + e.Message, "Build Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        private void DownloadProjectMenuItem_Click(object sender, EventArgs e)
        {
            // A false build result stops the download before DownloadProject is called.
            if (ProjectLocation == string.Empty || NewProject) 
            {
                if (!BuildProject()) return;
            }
            DownloadProject();
        }

        /// <summary>
        /// Batches the commands into an object. Then provides status and commad response for furter error checking.
        /// </summary>
        private void DownloadProject()
        {
            // The download always begins with a build of its own. A failed build ends it with no
            // further message from this method.
            if (!BuildProject()) return;
            // Both the danger prompt and the IP dialog must be confirmed. No, or any result other
            // than OK, returns without running commands.
            if (ShowDangerMessage() == DialogResult.Yes)
            {
                if (ip.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The batch pings the drive address, runs the library update tool, then
                        // runs a second tool twice, first with "user" and then with "drive" as the
                        // last argument, all from the project directory.
                        FileInfo fi = new FileInfo(ProjectLocation);
                        // Each command gets 30 seconds to complete
                        Command[] Commands = new Command[] { new Command("ping", new string[] { ip.IPAddress }, fi.DirectoryName, 30000), new Command(Environment.ExpandEnvironmentVariables(@"%PROGRAMFILES%\Knight\libknight_update.exe"), new string[] { ip.IPAddress }, fi.DirectoryName, 30000), new Command(Environment.ExpandEnvironmentVariables(@"%PROGRAMFILES%\Knight\obvotor.exe"), new string[] { ip.IPAddress, "23", "user" }, fi.DirectoryName, 30000), new Command(Environment.ExpandEnvironmentVariables(@"%PROGRAMFILES%\Knight\obvotor.exe"), new string[] { ip.IPAddress, "23", "drive" }, fi.DirectoryName, 30000) };
                        CommandRunOutput cro = new CommandRunOutput(Commands);
                        cro.ShowDialog();
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("Error downloading project to drive:\n\n" + e.Message, "Download Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Danger, motor will move!!!
        /// </summary>
        /// <returns></returns>
        private DialogResult ShowDangerMessage()
        {
            // A YesNo box with an error icon. Only Yes lets DownloadProject continue.
            return MessageBox.Show("DANGER\n\nDownloading will temporarily disable control of the servo system.\nThis may cause unintended motion.\nStop all motion before downloading.\n\nContinue?", "Danger", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
        }
        private void NewProjectMenuItem_Click(object sender, EventArgs e)
        {
            // Cancel at the save prompt keeps the current project. Yes or No go on and replace it.
            if (SaveProjectFirst() == DialogResult.Cancel) return;
            NewProject = true;
            ProjectLocation = string.Empty;
            // Loads the built-in template from the internal stream
            // "SD3UserProgramEditor.UserProgram_V4.prj". ProjectLocation is left empty, so the
            // next save goes through SaveAs.
            using (StreamReader sw = InternalFileStream("SD3UserProgramEditor.UserProgram_V" + 4 + @".prj"))
            {
                LoadProject(sw);
            }
            // Read after LoadProject, so the address comes from the DriveInfo section of the
            // template just loaded.
            ip.IPAddress = setupinf.Sections[@"DriveInfo"].Items[@"ip"].Content;
        }

        /// <summary>
        /// Opens the specified project. It will load a prohect from an internal or external path.
        /// </summary>
        private void OpenProjectMenuItem_Click(object sender, EventArgs e)
        {
            // In UserMode the save prompt is skipped and the open dialog is shown directly.
            if (UserMode || SaveProjectFirst() != DialogResult.Cancel) OpenProject();
        }
        /// <summary>
        /// If changes have been made, messages the user to save the program first.
        /// </summary>
        /// <returns>Cancel if the user opts to stop open project action.</returns>
        private DialogResult SaveProjectFirst()
        {
            // Starts as No, so an unchanged project returns No without a prompt.
            DialogResult dr = DialogResult.No;
            if (Changed)
            {
                dr = MessageBox.Show("Save changes first?", "Save Changes", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Error);
                switch (dr)
                {
                    case DialogResult.Yes:
                        if (NewProject)
                        {
                            // A cancelled SaveAs turns the answer into Cancel so callers abort.
                            // SaveAs can also throw after showing its own error message.
                            if (SaveAs() != DialogResult.OK) dr = DialogResult.Cancel;
                        } else SaveAllProjectData(ProjectLocation);
                        break;
                    default: break;
                    // Cancel falls to the default case and is returned unchanged.
                    case DialogResult.No: break;
                }
            }
            return dr;
        }
        /// <summary>
        /// Opens a project file.
        /// </summary>
        /// <param name="startdir">The directory the file dialog starts in.</param>
        private void OpenProject(string startdir = "")
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "SOLLERA Project Files|*.prj";
            // An empty startdir leaves the dialog's default folder. UploadProject passes its temp
            // folder here.
            if (startdir != string.Empty) dlg.InitialDirectory = startdir;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // A valid pick sets ProjectLocation before loading and clears NewProject
                // afterwards, so later saves go in place.
                if (File.Exists(dlg.FileName))
                {
                    ProjectLocation = dlg.FileName;
                    using (StreamReader sw = ExternalFileStream(ProjectLocation))
                    {
                        LoadProject(sw);
                    }
                    NewProject = false;
                    // The drive address is read from the loaded project's DriveInfo section, as in
                    // the new project handler.
                    ip.IPAddress = setupinf.Sections["DriveInfo"].Items["ip"].Content;
                }
            }
        }
        /// <summary>
        /// A simple call to SaveAs.
        /// </summary>
        private void SaveProjectAsMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // SaveAs rethrows after showing its own message, so the exception is dropped here.
                SaveAs();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Prompts the user with a save file dialog to build a new project with a new filename.
        /// </summary>
        private DialogResult SaveAs()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.AddExtension = true;
            sfd.DefaultExt = "prj";
            sfd.OverwritePrompt = true;
            sfd.Filter = "SOLLERA Project Files|*.prj";
            FileInfo fi;
            try
            {
                // new FileInfo throws for an empty ProjectLocation, as with a new project. The
                // catch then falls back to the user profile folder and "UserProgram.prj".
                fi = new FileInfo(ProjectLocation);
                sfd.InitialDirectory = fi.DirectoryName;
                sfd.FileName = fi.Name;
            }
            catch (Exception)
            {
                sfd.InitialDirectory = Environment.ExpandEnvironmentVariables(@"%USERPROFILE%\SOLLERA User Programs\");
                sfd.FileName = "UserProgram.prj";
            }
            DialogResult dr = sfd.ShowDialog();
            if (dr == DialogResult.OK)
            {
                try
                {
                    // Make a new file if the file doesn't exist
                    if (!File.Exists(sfd.FileName))
                    {
                        // When the chosen path doesn't exist yet, an empty file is created before
                        // SaveAllProjectData writes to it.
                        using (FileStream fs = new FileStream(sfd.FileName, FileMode.Create))
                        {

                        }
                    }
                    SaveAllProjectData(sfd.FileName);
                    // Changed, NewProject and ProjectLocation change only after the save succeeds.
                    // On failure they keep their old values.
                    Changed = false;
                    NewProject = false;
                    ProjectLocation = sfd.FileName;
                }
                catch (Exception e)
                {
                    MessageBox.Show("Could not save file.\n\n" + e.Message, "Save Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Rethrown so callers see the failure. dr is not returned in that case.
                    throw;
                }
            }
            return dr;
        }

        /// <summary>
        /// Fetches the project files from a drive into a temporary folder and lets the user open one of them.
        /// </summary>
        void UploadProject()
        {
            
            // Checks if the user wants to save their work
            try
            {
                // Cancel at the save prompt or the IP dialog ends the upload without touching the
                // temp folder.
                if (SaveProjectFirst() != DialogResult.Cancel)
                {
                    // Prompts the user for an IP Address
                    if (ip.ShowDialog() == DialogResult.OK)
                    {
                        // The download folder under %TEMP% is deleted with its contents and then
                        // recreated, so only files from this upload are offered.
                        string tempfolder = Environment.ExpandEnvironmentVariables(@"%TEMP%\SD3UserProgramEditor");
                        // Clean the download directory
                        if (Directory.Exists(tempfolder)) Directory.Delete(tempfolder,true);
                        Directory.CreateDirectory(tempfolder);
                        // Pings the drive, then runs the download tool with the address, login
                        // arguments, the remote htdocs folder and the *.prj pattern, writing into
                        // the temp folder.
                        Command[] Commands = new Command[] { new Command("ping", new string[] { ip.IPAddress }, tempfolder, 30000), new Command(Environment.ExpandEnvironmentVariables(@"%PROGRAMFILES%\Knight\ftp_download_file.exe"), new string[] { ip.IPAddress, "root", "<password>", @"/opt/DRALAVIA/www/htdocs", @"*.prj" }, tempfolder, 30000) };
                        CommandRunOutput cro = new CommandRunOutput(Commands);
                        cro.ShowDialog();
                        // On success the open dialog starts in the temp folder, and the user still
                        // picks which downloaded project to load.
                        if (!cro.ErrorOccurred) OpenProject(tempfolder);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Error uploading project from drive:\n\n" + e.Message, "Upload Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Uploads a project to a running drive that was built by this program.
        /// </summary>
        private void UploadProjectMenuItem_Click(object sender, EventArgs e)
        {
            UploadProject();
        }

        private void FindMenuItem_Click(object sender, EventArgs e)
        {
            SearchBox sb = new SearchBox();
            // The dialog is prefilled with the previous term and case setting.
            sb.SearchTerm = LastSearchedTerm;
            sb.IsCaseSensitive = LastSearchCaseSensitive;
            if (sb.ShowDialog() == DialogResult.OK)
            {
                //Clear the last found index.
                LastSearchedTerm = sb.SearchTerm;
                LastSearchedTab = MainTabContainer.SelectedIndex;
                // A new search restarts at item -1 and control 0 on the current tab, then finds
                // the first match through FindNextMenuItem_Click.
                LastSearchedItem = -1;
                LastSearchedControl = 0;
                LastSearchCaseSensitive = sb.IsCaseSensitive;
                FindNextMenuItem_Click(sender, e);
            }
        }
        private void FindNextMenuItem_Click(object sender, EventArgs e)
        {
            // Find Next always takes the tab that is now selected. FindText updates the tab,
            // control and item through ref so the next call continues after the last hit.
            LastSearchedTab = MainTabContainer.SelectedIndex;
            // With no term searched yet, Find Next does nothing.
            if (LastSearchedTerm != string.Empty)
            {
                FindText(LastSearchedTerm, LastSearchCaseSensitive, ref LastSearchedTab, ref LastSearchedControl, ref LastSearchedItem);
            }
        }
    }
}
