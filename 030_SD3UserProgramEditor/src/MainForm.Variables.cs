/*
 * Edits to the variable, I/O-map and motion grids are written back into setupinf and turned into
 * the name lists that feed the mapping combo columns and the code editor's insert menus. Every
 * grid handler runs its body only when Mutex.GetMutex takes UpdateMutex, and it releases
 * UpdateMutex in a finally block, including on early returns. The CellBeginEdit and
 * UserDeletingRow handlers capture the old name into a Previous… field before the matching
 * CellValueChanged or UserDeletedRow handler uses it. That later handler renames the variable
 * project-wide or unmaps it. Either path then runs ResyncData and rebuilds the lists through
 * UpdateVarLists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Parsing;
using Synchronization;
using inf;

namespace SD3UserProgramEditor
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Rewrites the whole "Local" section from the grid on any cell change, not just the edited
        /// cell. Grid row i becomes item key i, and grid row i+16 becomes key i+32, so keys 16–31
        /// are never written here. For example, grid row 18 (i = 2) is stored under key "34".
        /// </summary>
        private void LocalIoMap_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                Changed = true;
                try
                {
                    // Nothing is stored while the form is starting up or before a setup file is
                    // loaded, though Changed is still set above.
                    if (setupinf != null && !StartingUp)
                    {
                        Inf.Section section = setupinf.Sections["Local"];

                        // One pass handles both 16-row halves at once, so the grid must have at
                        // least 32 rows.
                        for (int i = 0; i < 16; ++i)
                        {
                            Inf.Value value = section.Items[i.ToString()];

                            // A blank direction falls back to "In" for the first four rows of each
                            // half and to "Spare" for the rest. For example, i = 5 with an empty
                            // cell stores "Spare".
                            string dir = LocalIoMap.Rows[i].Cells[1].Value?.ToString() ?? (i < 4 ? "In" : "Spare");
                            value.Content = dir + '\u007F' + (LocalIoMap.Rows[i].Cells[2].Value?.ToString() ?? "bitbucket");

                            value = section.Items[(i + 32).ToString()];

                            dir = LocalIoMap.Rows[i + 16].Cells[1].Value?.ToString() ?? (i < 4 ? "In" : "Spare");
                            value.Content = dir + '\u007F' + (LocalIoMap.Rows[i + 16].Cells[2].Value?.ToString() ?? "bitbucket");
                        }
                    }
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Handles an edited project-variable cell. A name change (column 0) is validated and then
        /// renamed throughout the project and the code editor. Changes to the other columns are
        /// resynced and the variable lists rebuilt, because a type change can add or drop the
        /// variable from the bool lists.
        /// </summary>
        private void ProjectVariables_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                Changed = true;
                try
                {
                    if (setupinf != null && !StartingUp)
                    {
                        // On the first, real event for a new row or a name cell, the work is
                        // queued and this returns at once. The finally block still releases the
                        // mutex, so the queued call, made with a null sender, can take it again
                        // and run the rest.
                        if (HandledAfterEdit(ProjectVariables, ProjectVariables_CellValueChanged, sender, e))
                            return;

                        // Empty cells are filled in so later ToString calls never meet null. The
                        // type defaults to "bool", so a freshly typed variable shows up in the
                        // bool lists.
                        if (ProjectVariables.Rows[e.RowIndex].Cells[0].Value == null)
                            ProjectVariables.Rows[e.RowIndex].Cells[0].Value = string.Empty;

                        if (ProjectVariables.Rows[e.RowIndex].Cells[1].Value == null)
                            ProjectVariables.Rows[e.RowIndex].Cells[1].Value = "bool";

                        if (ProjectVariables.Rows[e.RowIndex].Cells[2].Value == null)
                            ProjectVariables.Rows[e.RowIndex].Cells[2].Value = string.Empty;

                        if (e.ColumnIndex == 0)
                        {
                            string varName = ProjectVariables.Rows[e.RowIndex].Cells[e.ColumnIndex].Value?.ToString() ?? string.Empty;

                            // An emptied name cell is left as it is, with no rename and no resync.
                            if (varName != string.Empty)
                            {
                                // ensure varname isn't bogus
                                if (VarNameIsUnused(varName, false) && CParsing.VarNameIsValid(varName, false))
                                {
                                    // PreviousProjectVarName comes from
                                    // ProjectVariables_CellBeginEdit. The rename goes through the
                                    // project first and then through the free-form code text,
                                    // before the grids and lists are refreshed from the result.
                                    ProjectWideVarReplace(PreviousProjectVarName, varName);
                                    OtherCodeEditor.Code = TextParsing.ReplaceItemInString(OtherCodeEditor.Code, PreviousProjectVarName, varName);
                                    ResyncData();
                                    UpdateVarLists();
                                    SetStatesFromInf();
                                    // The motion grid is emptied rather than reloaded after a
                                    // rename.
                                    MotionEditor.Rows.Clear();
                                }
                                else
                                    ProjectVariables.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = PreviousProjectVarName;
                            }
                        }
                        else
                        {
                            // The type and description columns need no rename, only a write-back
                            // and a refreshed bool list.
                            ResyncData();
                            UpdateVarLists();
                        }
                    }
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Remembers the name before a name-cell edit so that ProjectVariables_CellValueChanged
        /// knows what to rename from.
        /// </summary>
        private void ProjectVariables_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                try
                {
                    if (e.ColumnIndex == 0)
                        PreviousProjectVarName = ProjectVariables.Rows[e.RowIndex].Cells[0].Value?.ToString() ?? string.Empty;
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Any removal from this grid is written back to setupinf.
        /// </summary>
        private void ProjectVariables_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                Changed = true;
                try
                {
                    ResyncData();
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Stores the name of the row about to be deleted for ProjectVariables_UserDeletedRow,
        /// which reads it from PreviousProjectVarName rather than from its own event row.
        /// </summary>
        private void ProjectVariables_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                try
                {
                    PreviousProjectVarName = e.Row.Cells[0].Value?.ToString() ?? string.Empty;
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        private void ProjectVariables_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            // Mono also raises this when the user leaves its new-row placeholder: no row was
            // deleted, and the captured name may still be in use.
            if (e.Row.IsNewRow)
            {
                return;
            }

            if (Mutex.GetMutex(ref UpdateMutex))
            {
                Changed = true;
                try
                {
                    // Replaces the deleted name with an empty string in both I/O maps, so no point
                    // stays mapped to a variable that no longer exists.
                    FixLocalIoMap(PreviousProjectVarName, string.Empty);
                    FixRemoteIoMap(PreviousProjectVarName, string.Empty);
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Deletes every row that has at least one selected cell, unmapping each name from the I/O
        /// maps first.
        /// </summary>
        private void DeleteProjectVariable_Click(object sender, EventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                try
                {
                    Changed = true;
                    DataGridViewSelectedCellCollection cells = ProjectVariables.SelectedCells;
                    List<int> rows = new List<int>();

                    // Several selected cells can share a row, so each row index is kept only once.
                    foreach (DataGridViewCell cell in cells)
                    {
                        if (!rows.Contains(cell.RowIndex))
                            rows.Add(cell.RowIndex);
                    }

                    // Rows are removed from the highest index down so earlier removals don't shift
                    // the indices still to be used. For example, selected rows {1, 3} are removed
                    // as 3 then 1; removing 1 first would move old row 3 to index 2.
                    rows.Sort();
                    rows.Reverse();

                    for (int i = 0; i < rows.Count; ++i)
                    {
                        // The new-row placeholder cannot be removed and holds no variable, so it
                        // is skipped.
                        if (ProjectVariables.Rows[rows[i]].IsNewRow) continue;
                        FixLocalIoMap(ProjectVariables.Rows[rows[i]].Cells[0].Value.ToString(), string.Empty);
                        FixRemoteIoMap(ProjectVariables.Rows[rows[i]].Cells[0].Value.ToString(), string.Empty);
                        ProjectVariables.Rows.Remove(ProjectVariables.Rows[rows[i]]);
                    }

                    // UpdateVarLists includes a ResyncData call, so the removals reach setupinf
                    // here.
                    UpdateVarLists();
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Expands each named motion into its bool names through MotionBoolStrings, using the
        /// motion type stored as the item's first field. A missing "Motions" section is created and
        /// added to setupinf as a side effect.
        /// </summary>
        private string[] MotionBoolVars()
        {
            List<string> rv = new List<string>();
            Inf.Section section = null;

            if (!setupinf.TryGetSection("Motions", out section))
            {
                section = new Inf.Section("Motions");
                setupinf.Sections.Add(section);
            }

            for (int i = 0; i < section.Items.Count; ++i)
            {
                Inf.Value v = section.Items[i];
                if (v.Name != string.Empty)
                {
                    string[] split = v.Content.Split('\u007F');

                    // Split always returns at least one element, so split[0] exists. An empty type
                    // falls back to the first entry of motiontypes, or to DefaultMotionString when
                    // motiontypes or that entry is null.
                    if (split[0] == string.Empty)
                        split[0] = motiontypes?[0]?.MotionString ?? DefaultMotionString;

                    rv.AddRange(MotionBoolStrings(v.Name, split[0]));
                }
            }

            return rv.ToArray();
        }

        /// <summary>
        /// Same walk as MotionBoolVars, but each motion is expanded with MappableMotionBoolStrings.
        /// This is the variant GetBoolVars uses for the mapping columns.
        /// </summary>
        private string[] MappableMotionBoolVars()
        {
            List<string> rv = new List<string>();
            Inf.Section section = null;

            if (!setupinf.TryGetSection("Motions", out section))
            {
                section = new Inf.Section("Motions");
                setupinf.Sections.Add(section);
            }

            for (int i = 0; i < section.Items.Count; ++i)
            {
                Inf.Value v = section.Items[i];
                if (v.Name != string.Empty)
                {
                    string[] split = v.Content.Split('\u007F');

                    if (split[0] == string.Empty)
                        split[0] = motiontypes?[0]?.MotionString ?? DefaultMotionString;

                    rv.AddRange(MappableMotionBoolStrings(v.Name, split[0]));
                }
            }

            return rv.ToArray();
        }

        /// <summary>
        /// Collects bool names from two sections, creating each one in setupinf when it is missing.
        /// </summary>
        private string[] UserDefinedBoolVars()
        {
            List<string> rv = new List<string>();
            Inf.Section section = null;

            if (!setupinf.TryGetSection("Vars", out section))
            {
                section = new Inf.Section("Vars");
                setupinf.Sections.Add(section);
            }

            for (int i = 0; i < section.Items.Count; ++i)
            {
                if (section.Items[i].Name != string.Empty)
                {
                    string[] split = section.Items[i].Content.Split('\u007F');
                    
                    if (split.Length > 1)
                    {
                        if (split[0] == "bool")
                            rv.Add(section.Items[i].Name);
                    }
                }
            }

            if (!setupinf.TryGetSection("OtherBits", out section))
            {
                section = new Inf.Section("OtherBits");
                setupinf.Sections.Add(section);
            }

            // Every named "OtherBits" item is included whatever its content, with no type check.
            for (int i = 0; i < section.Items.Count; ++i)
            {
                if (section.Items[i].Name != string.Empty)
                {
                    rv.Add(section.Items[i].Name);
                }
            }

            return rv.ToArray();
        }

        /// <summary>
        /// Prefixes each name from ServoBoolStrings with "Servo.", changing the returned array in
        /// place. For example, "Enable" becomes "Servo.Enable".
        /// </summary>
        private string[] GetServoBools()
        {
            string[] rv = ServoBoolStrings();

            for (int i = 0; i < rv.Length; ++i)
                rv[i] = "Servo." + rv[i];

            return rv;
        }

        /// <summary>
        /// Lists the names of DefaultBools in their stored order.
        /// </summary>
        private string[] GetDefaultBools()
        {
            List<string> rv = new List<string>();
            foreach (VarInfo vi in DefaultBools)
            {
                rv.Add(vi.VarName);
            }
            return rv.ToArray();
        }

        /// <summary>
        /// Builds the full list of mappable bools in a fixed order: defaults, user-defined, servo,
        /// then motion. Duplicates are not removed, and this order is the order shown in the combo
        /// columns.
        /// </summary>
        private string[] GetBoolVars()
        {
            List<string> rv = new List<string>();

            rv.AddRange(GetDefaultBools());
            rv.AddRange(UserDefinedBoolVars());
            rv.AddRange(GetServoBools());
            rv.AddRange(MappableMotionBoolVars());

            return rv.ToArray();
        }

        /// <summary>
        /// ResyncData runs before the bool lists and menus are rebuilt, so helpers such as
        /// UserDefinedBoolVars, which read setupinf, see data written after the last grid change.
        /// </summary>
        private void UpdateVarLists()
        {
            Changed = true;
            ResyncData();
            UpdateSelectableBools();
            UpdateVarMenu();
        }

        /// <summary>
        /// Reads "Vars" into VarInfo records: field 0 is the type and field 1, when present, is the
        /// description. Since Split yields at least one field, every item, including unnamed ones,
        /// produces a record. A missing section gives an empty list.
        /// </summary>
        private List<VarInfo> GetProjectVars()
        {
            Inf.Section origsection = null;
            List<VarInfo> rv = new List<VarInfo>();

            if (setupinf.TryGetSection("Vars", out origsection))
            {
                foreach (Inf.Value v in origsection.Items)
                {
                    VarInfo vi = new VarInfo();
                    vi.VarName = v.Name;

                    string[] split = v.Content.Split('\u007F');
                    if (split.Length > 0)
                    {
                        vi.VarType = split[0];
                        if (split.Length > 1)
                            vi.VarDesc = split[1];

                        rv.Add(vi);
                    }
                }
            }

            return rv;
        }

        /// <summary>
        /// Reads "RetainVars" into VarInfo records whose type is always "float" and whose
        /// description is the item's first field.
        /// </summary>
        private List<VarInfo> GetRetainVars()
        {
            Inf.Section origsection = null;
            List<VarInfo> rv = new List<VarInfo>();

            if (setupinf.TryGetSection("RetainVars", out origsection))
            {
                foreach (Inf.Value v in origsection.Items)
                {
                    VarInfo vi = new VarInfo();
                    vi.VarName = v.Name;

                    string[] split = v.Content.Split('\u007F');
                    if (split.Length > 0)
                    {
                        vi.VarType = "float";
                        vi.VarDesc = split[0];
                        rv.Add(vi);
                    }
                }
            }

            return rv;
        }

        /// <summary>
        /// Finds a variable by name, searching built-ins, then project variables, then retain
        /// variables, then both servo lists; the first match wins. Servo entries match only with
        /// the "Servo." prefix, yet the returned record carries the bare name. For example,
        /// "Servo.Enable" returns the VarInfo named "Enable". Returns null when nothing matches.
        /// </summary>
        private VarInfo GetVar(string name)
        {
            // A null name is looked up among built-ins as an empty string. In the later
            // comparisons it simply matches nothing.
            VarInfo rv = GetBuiltinVar(name ?? string.Empty);
            if (rv != null)
                return rv;

            // Each call re-reads the sections from setupinf instead of using a cached list.
            List<VarInfo> vis = GetProjectVars();

            foreach (VarInfo vi in vis)
            {
                if (vi.VarName == name)
                    return vi;
            }

            vis = GetRetainVars();

            foreach (VarInfo vi in vis)
            {
                if (vi.VarName == name)
                    return vi;
            }

            vis = ServoToUserBools;

            foreach (VarInfo vi in vis)
            {
                if ("Servo." + vi.VarName == name)
                    return vi;
            }

            vis = UserToServoBools;

            foreach (VarInfo vi in vis)
            {
                if ("Servo." + vi.VarName == name)
                    return vi;
            }

            return null;
        }

        /// <summary>
        /// Every insert-menu item, nested ones included, is wired to DefaultVarMenuClick, which
        /// inserts the item's text into the code editor.
        /// </summary>
        private ToolStripMenuItem NewVarMenuItem(string text)
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Text = text;
            item.Name = "mnuVarInsert_" + text;
            item.Click += new EventHandler(DefaultVarMenuClick);
            return item;
        }

        private List<ToolStripMenuItem> GetServoVarMenu()
        {
            List<ToolStripMenuItem> rv = new List<ToolStripMenuItem>();
            string[] servostrings = AlphabeticallySortedList(GetServoVars(null));

            foreach (string s in servostrings)
                rv.Add(NewVarMenuItem(s));

            return rv;
        }

        private List<ToolStripMenuItem> GetPredefinedVarMenu()
        {
            List<ToolStripMenuItem> rv = new List<ToolStripMenuItem>();
            string[] vars = AlphabeticallySortedList(GetDefaultBools());

            foreach (string s in vars)
                rv.Add(NewVarMenuItem(s));

            return rv;
        }

        /// <summary>
        /// Builds one menu entry per remote I/O point from the connection grid. Column 0 is the
        /// node name, column 6 the input count and column 8 the output count. For example, a row
        /// "N1" with 2 and 1 yields N1.I[0], N1.I[1] and N1.O[0].
        /// </summary>
        private List<ToolStripMenuItem> GetRemoteIoVarMenu()
        {
            List<ToolStripMenuItem> rv = new List<ToolStripMenuItem>();
            List<string> sl = new List<string>();

            // The last grid row is left out of the loop.
            for (int i = 0; i < RemoteConnectionConfig.Rows.Count - 1; ++i)
            {
                string s;

                s = RemoteConnectionConfig.Rows[i].Cells[0].Value?.ToString() ?? string.Empty;
                if (s != string.Empty)
                {
                    if ((RemoteConnectionConfig.Rows[i].Cells[6].Value?.ToString() ?? string.Empty) != string.Empty)
                    {
                        int val = 0;
                        // Counts that are not integers, or that are zero or negative, add no
                        // entries.
                        if (int.TryParse(RemoteConnectionConfig.Rows[i].Cells[6].Value.ToString(), out val) && val > 0)
                        {
                            for (int j = 0; j < val; ++j)
                            {
                                sl.Add(RemoteConnectionConfig.Rows[i].Cells[0].Value.ToString() + ".I[" + j + "]");
                            }
                        }
                    }
                }

                s = RemoteConnectionConfig.Rows[i].Cells[0].Value?.ToString() ?? string.Empty;
                if (s != string.Empty)
                {
                    if ((RemoteConnectionConfig.Rows[i].Cells[8].Value?.ToString() ?? string.Empty) != string.Empty)
                    {
                        int val = 0;
                        if (int.TryParse(RemoteConnectionConfig.Rows[i].Cells[8].Value.ToString(), out val) && val > 0)
                        {
                            for (int j = 0; j < val; ++j)
                            {
                                sl.Add(RemoteConnectionConfig.Rows[i].Cells[0].Value.ToString() + ".O[" + j + "]");
                            }
                        }
                    }
                }
            }

            // The entries are passed through AlphabeticallySortedList before menu items are made.
            string[] l = AlphabeticallySortedList(sl.ToArray());

            foreach (string s in l)
                rv.Add(NewVarMenuItem(s));

            return rv;
        }

        /// <summary>
        /// Builds one sorted top-level item per motion in MotionSelector, each with a sorted
        /// submenu from MotionStrings for that motion's stored type. Every selector entry must
        /// exist as an item in the "Motions" section. The parent items also insert their own text
        /// when clicked.
        /// </summary>
        private List<ToolStripMenuItem> GetMotionVarMenu()
        {
            List<ToolStripMenuItem> rv = new List<ToolStripMenuItem>();
            List<string> mot = new List<string>();

            foreach (string s in MotionSelector.Items)
                mot.Add(s);

            mot.Sort();

            foreach (string s in mot)
            {
                ToolStripMenuItem tsmi = NewVarMenuItem(s);
                rv.Add(tsmi);

                List<string> sub = new List<string>();
                sub.AddRange(MotionStrings(s, setupinf.Sections["Motions"].Items[s].Content.Split('\u007F')[0]));
                sub.Sort();

                foreach (string ss in sub)
                    tsmi.DropDownItems.Add(NewVarMenuItem(ss));
            }

            return rv;
        }

        /// <summary>
        /// Gathers names from the project-variable, logical-assignment and retain grids into one
        /// sorted list. The last row of each grid is skipped.
        /// </summary>
        private List<ToolStripMenuItem> GetProjectVarMenu()
        {
            List<ToolStripMenuItem> rv = new List<ToolStripMenuItem>();
            List<string> vars = new List<string>();

            for (int i = 0; i < ProjectVariables.Rows.Count - 1; ++i)
                vars.Add(ProjectVariables.Rows[i].Cells[0].Value.ToString());

            for (int i = 0; i < LogicalAssignmentEditor.Rows.Count - 1; ++i)
                vars.Add(LogicalAssignmentEditor.Rows[i].Cells[0].Value.ToString());

            for (int i = 0; i < RetainVarEditor.Rows.Count - 1; ++i)
                vars.Add(RetainVarEditor.Rows[i].Cells[0].Value.ToString());

            vars.Sort();

            foreach (string s in vars)
                rv.Add(NewVarMenuItem(s));

            return rv;
        }

        /// <summary>
        /// Rebuilds all five insert submenus from current data.
        /// </summary>
        private void UpdateVarMenu()
        {
            SetupMenu(ServoVarInsertMenuItem, GetServoVarMenu().ToArray());
            SetupMenu(RemoteIoInsertMenuItem, GetRemoteIoVarMenu().ToArray());
            SetupMenu(MotionVarInsertMenuItem, GetMotionVarMenu().ToArray());
            SetupMenu(PreDefInsertMenuItem, GetPredefinedVarMenu().ToArray());
            SetupMenu(ProjectVarInsertMenuItem, GetProjectVarMenu().ToArray());
        }

        /// <summary>
        /// Clears the menu first so stale items never remain. A menu with no items is hidden and
        /// disabled instead of being shown empty.
        /// </summary>
        private void SetupMenu(ToolStripMenuItem menu, ToolStripMenuItem[] items)
        {
            menu.DropDownItems.Clear();
            if (items.Length > 0)
            {
                menu.Enabled = true;
                menu.Visible = true;
                menu.DropDownItems.AddRange(items);
            }
            else
            {
                menu.Enabled = false;
                menu.Visible = false;
            }
        }

        private void DefaultVarMenuClick(object sender, EventArgs e)
        {
            OtherCodeEditor.InsertText(((ToolStripMenuItem)sender).Text);
        }

        /// <summary>
        /// Both mapping combo columns get the same bool list. The remote column also gets
        /// RemoteUnmapped as its first choice.
        /// </summary>
        private void UpdateSelectableBools()
        {
            colMappedVarName.Items.Clear();
            colMappedVarName.Items.AddRange(GetBoolVars());

            colRemoteMappedVarName.Items.Clear();
            colRemoteMappedVarName.Items.Add(RemoteUnmapped);
            colRemoteMappedVarName.Items.AddRange(GetBoolVars());
        }

        /// <summary>
        /// Mono commits a cell typed into a grid's new-row placeholder before it makes that row a
        /// real one: until then the row's cells read as empty and the loops that store a grid leave
        /// it out. And a grid refilled (as a new name does) while Mono moves on to the next cell
        /// breaks. Such a change is handled once the edit is over (the handler called again with no
        /// sender), with the edited cell current as in .NET, and the cell the user moved to current
        /// again afterwards.
        /// </summary>
        private bool HandledAfterEdit(DataGridView grid, DataGridViewCellEventHandler handler, object sender, DataGridViewCellEventArgs e)
        {
            // && binds tighter than ||, so this returns false for the queued second call (null
            // sender) and for edits to existing rows outside column 0. Edits in the new row, or to
            // any name cell, are deferred.
            if (sender == null || !grid.Rows[e.RowIndex].IsNewRow && e.ColumnIndex != 0)
                return false;

            // BeginInvoke queues the work on the UI thread to run after the current grid event has
            // finished.
            BeginInvoke((Action)(() =>
            {
                // Committed without being ended (a save during the edit): handled when it ends.
                if (e.RowIndex >= grid.NewRowIndex)
                    return;

                // The cell the user moved to is saved, and the edited cell is made current while
                // the handler runs.
                var at = grid.CurrentCellAddress;
                grid.CurrentCell = grid[e.ColumnIndex, e.RowIndex];
                // Passing a null sender makes this method return false on re-entry, so the handler
                // does its full work this time.
                handler(null, e);
                // The saved cell is restored only if its column is valid and its row still exists,
                // because the handler may have refilled the grid with fewer rows.
                if (at.X >= 0 && at.Y < grid.RowCount)
                    grid.CurrentCell = grid[at.X, at.Y];
            }));
            return true;
        }

        /// <summary>
        /// Deletes a grid's selected rows on the Delete key through its UserDeletingRow and
        /// UserDeletedRow handlers, as .NET's grid does: Mono's grid removes them without raising
        /// either, which left their I/O points mapped.
        /// </summary>
        private static void DeleteRowsOnKey(DataGridView grid, KeyEventArgs e, DataGridViewRowCancelEventHandler deleting, DataGridViewRowEventHandler deleted)
        {
            // Acts only on the Delete key with whole rows selected and no cell being edited.
            // Otherwise the key is left to the grid.
            if (e.KeyCode != Keys.Delete || grid.IsCurrentCellInEditMode || grid.SelectedRows.Count == 0)
                return;

            e.Handled = true;
            // The selection is copied to an array because removing rows changes SelectedRows
            // during the loop.
            var rows = new DataGridViewRow[grid.SelectedRows.Count];
            grid.SelectedRows.CopyTo(rows, 0);
            foreach (DataGridViewRow row in rows)
            {
                if (row.IsNewRow)
                    continue;

                var args = new DataGridViewRowCancelEventArgs(row);
                // The deleting handler runs while the row is still in the grid, so it can read the
                // name. Setting args.Cancel keeps that row.
                deleting(grid, args);
                if (args.Cancel)
                    continue;

                grid.Rows.Remove(row);
                // The deleted handler receives the removed row, whose IsNewRow is false, so its
                // early return does not trigger.
                deleted(grid, new DataGridViewRowEventArgs(row));
            }
        }

        /// <summary>
        /// Captures the old name on an edit in any column, unlike the project-variable grid, which
        /// captures only on name edits.
        /// </summary>
        private void RetainVarEditor_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                try
                {
                    PreviousRetainVarName = RetainVarEditor.Rows[e.RowIndex].Cells[0].Value?.ToString() ?? string.Empty;
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Follows the project-variable pattern for the retain grid. A rename is validated, applied
        /// project-wide and in the code text, and undone on failure. Other edits, and edits that
        /// leave the name empty, only resync.
        /// </summary>
        private void RetainVarEditor_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                Changed = true;
                try
                {
                    if (setupinf != null && !StartingUp)
                    {
                        if (HandledAfterEdit(RetainVarEditor, RetainVarEditor_CellValueChanged, sender, e))
                            return;

                        // Empty name and description cells are filled with empty strings so later
                        // reads never meet null.
                        if (RetainVarEditor.Rows[e.RowIndex].Cells[0].Value == null)
                            RetainVarEditor.Rows[e.RowIndex].Cells[0].Value = string.Empty;

                        if (RetainVarEditor.Rows[e.RowIndex].Cells[1].Value == null)
                            RetainVarEditor.Rows[e.RowIndex].Cells[1].Value = string.Empty;

                        string VarName = RetainVarEditor.Rows[e.RowIndex].Cells[0].Value?.ToString() ?? string.Empty;
                        if (VarName != string.Empty)
                        {
                            if (e.ColumnIndex == 0)
                            {
                                if (VarNameIsUnused(VarName, false) && CParsing.VarNameIsValid(VarName, false))
                                {
                                    // PreviousRetainVarName comes from
                                    // RetainVarEditor_CellBeginEdit. Unlike the other two grids,
                                    // this rename path calls ResyncData without UpdateVarLists.
                                    ProjectWideVarReplace(PreviousRetainVarName, VarName);
                                    OtherCodeEditor.Code = TextParsing.ReplaceItemInString(OtherCodeEditor.Code, PreviousRetainVarName, VarName);
                                    ResyncData();
                                    SetStatesFromInf();
                                    MotionEditor.Rows.Clear();
                                }
                                else
                                    RetainVarEditor.Rows[e.RowIndex].Cells[0].Value = PreviousRetainVarName;
                            }
                            else
                                ResyncData();
                        }
                        else
                            ResyncData();
                    }
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        private void RetainVarEditor_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                Changed = true;
                try
                {
                    ResyncData();
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Deletes the rows of the selected cells from the bottom up, skipping the placeholder row.
        /// Unlike the other delete commands, it does not touch the I/O maps.
        /// </summary>
        private void DeleteRetainVarRowMenuItem_Click(object sender, EventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                try
                {
                    Changed = true;
                    DataGridViewSelectedCellCollection cells = RetainVarEditor.SelectedCells;
                    List<int> rows = new List<int>();

                    foreach (DataGridViewCell cell in cells)
                    {
                        if (!rows.Contains(cell.RowIndex))
                            rows.Add(cell.RowIndex);
                    }

                    rows.Sort();
                    rows.Reverse();

                    for (int i = 0; i < rows.Count; ++i)
                    {
                        if (RetainVarEditor.Rows[rows[i]].IsNewRow) continue;
                        RetainVarEditor.Rows.Remove(RetainVarEditor.Rows[rows[i]]);
                    }

                    // UpdateVarLists writes the removals back through ResyncData and refreshes the
                    // lists and menus.
                    UpdateVarLists();
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Remembers the old name before a name-cell edit, for
        /// LogicalAssignmentEditor_CellValueChanged.
        /// </summary>
        private void LogicalAssignmentEditor_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                try
                {
                    if (e.ColumnIndex == 0)
                        PreviousOtherBitName = LogicalAssignmentEditor.Rows[e.RowIndex].Cells[0].Value?.ToString() ?? string.Empty;
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Handles the logical-assignment grid, whose names are stored as "OtherBits" and count as
        /// bools in UserDefinedBoolVars. Name edits are validated and renamed or reverted, and
        /// other edits resync.
        /// </summary>
        private void LogicalAssignmentEditor_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                Changed = true;
                try
                {
                    if (setupinf != null && !StartingUp)
                    {
                        if (HandledAfterEdit(LogicalAssignmentEditor, LogicalAssignmentEditor_CellValueChanged, sender, e))
                            return;

                        if (LogicalAssignmentEditor.Rows[e.RowIndex].Cells[0].Value == null)
                            LogicalAssignmentEditor.Rows[e.RowIndex].Cells[0].Value = string.Empty;

                        if (LogicalAssignmentEditor.Rows[e.RowIndex].Cells[1].Value == null)
                            LogicalAssignmentEditor.Rows[e.RowIndex].Cells[1].Value = string.Empty;

                        if (e.ColumnIndex == 0)
                        {
                            string varname = LogicalAssignmentEditor.Rows[e.RowIndex].Cells[e.ColumnIndex].Value?.ToString() ?? string.Empty;

                            if (varname != string.Empty)
                            {
                                // ensure varname isn't bogus
                                if (VarNameIsUnused(varname, false) && CParsing.VarNameIsValid(varname, false))
                                {
                                    // In this grid, the write-back and list rebuild run before the
                                    // code text is rewritten, the reverse of the project-variable
                                    // order.
                                    ProjectWideVarReplace(PreviousOtherBitName, varname);
                                    ResyncData();
                                    UpdateVarLists();
                                    OtherCodeEditor.Code = TextParsing.ReplaceItemInString(OtherCodeEditor.Code, PreviousOtherBitName, varname);
                                    SetStatesFromInf();
                                    MotionEditor.Rows.Clear();
                                }
                                else
                                    LogicalAssignmentEditor.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = PreviousOtherBitName;
                            }
                        }
                        else
                        {
                            ResyncData();
                            UpdateVarLists();
                        }
                    }
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Unmaps the deleted logical-assignment name from both I/O maps, using the name captured
        /// by LogicalAssignmentEditor_UserDeletingRow.
        /// </summary>
        private void LogicalAssignmentEditor_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            // Mono also raises this when the user leaves its new-row placeholder: no row was
            // deleted, and the captured name may still be in use.
            if (e.Row.IsNewRow)
            {
                return;
            }

            if (Mutex.GetMutex(ref UpdateMutex))
            {
                Changed = true;
                try
                {
                    FixLocalIoMap(PreviousOtherBitName, string.Empty);
                    FixRemoteIoMap(PreviousOtherBitName, string.Empty);
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Stores the name of the row about to be deleted for
        /// LogicalAssignmentEditor_UserDeletedRow.
        /// </summary>
        private void LogicalAssignmentEditor_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                try
                {
                    PreviousOtherBitName = e.Row.Cells[0].Value?.ToString() ?? string.Empty;
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Deletes every row that has a selected cell, from the highest index down, unmapping each
        /// name from the I/O maps before removing its row.
        /// </summary>
        private void DeleteLogicalAssignmentMenuItem_Click(object sender, EventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                try
                {
                    Changed = true;
                    DataGridViewSelectedCellCollection cells = LogicalAssignmentEditor.SelectedCells;
                    List<int> rows = new List<int>();

                    foreach (DataGridViewCell cell in cells)
                    {
                        if (!rows.Contains(cell.RowIndex))
                            rows.Add(cell.RowIndex);
                    }

                    rows.Sort();
                    rows.Reverse();

                    for (int i = 0; i < rows.Count; ++i)
                    {
                        if (LogicalAssignmentEditor.Rows[rows[i]].IsNewRow) continue;
                        FixLocalIoMap(LogicalAssignmentEditor.Rows[rows[i]].Cells[0].Value.ToString(), string.Empty);
                        FixRemoteIoMap(LogicalAssignmentEditor.Rows[rows[i]].Cells[0].Value.ToString(), string.Empty);
                        LogicalAssignmentEditor.Rows.Remove(LogicalAssignmentEditor.Rows[rows[i]]);
                    }

                    UpdateVarLists();
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Any removal from this grid is written back to setupinf.
        /// </summary>
        private void LogicalAssignmentEditor_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                Changed = true;
                try
                {
                    ResyncData();
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        private void MotionSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                try
                {
                    ReloadMotionDgv();
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// The grid is always cleared. It is reloaded only when a motion is selected, so an empty
        /// selection leaves it empty.
        /// </summary>
        private void ReloadMotionDgv()
        {
            MotionEditor.Rows.Clear();
            if (MotionSelector.Text != string.Empty)
                LoadMotionDgv(MotionSelector.Text);
        }

        /// <summary>
        /// The motion grid keeps the motion's name in row 0 and its type in row 1, both in column
        /// 1. Both are saved before any edit so a name change can be renamed from the old name.
        /// </summary>
        private void MotionEditor_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                try
                {
                    DataGridView dgv = (DataGridView)sender;
                    PreviousMotionName = dgv.Rows[0].Cells[1].Value?.ToString() ?? string.Empty;
                    PreviousMotionType = dgv.Rows[1].Cells[1].Value?.ToString() ?? string.Empty;
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Handles a motion-grid edit. A name change renames the motion, a type change is undone,
        /// and any other cell is stored under the motion's name. The grid is then reloaded for that
        /// name.
        /// </summary>
        private void MotionEditor_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                Changed = true;
                try
                {
                    // Changes made while LoadingMotionInfo is set are ignored.
                    if (setupinf != null && !StartingUp && !LoadingMotionInfo)
                    {
                        DataGridView dgv = (DataGridView)sender;

                        string name = dgv.Rows[0].Cells[1].Value?.ToString() ?? string.Empty;

                        if ((e.ColumnIndex == 1 && e.RowIndex == 0) || e.RowIndex == 1) // motion name changed OR motion type changed
                        {
                            // An empty type cell falls back to "Home/Work/AtHome/AtWork".
                            string mt = dgv.Rows[1].Cells[1].Value?.ToString() ?? "Home/Work/AtHome/AtWork";
                            string[] newmotionvars = mt.Split('/');
                            string[] oldmotionvars = MotionBoolStrings(PreviousMotionName, PreviousMotionType);
                            string[] varnames = MotionBoolStrings(dgv.Rows[0].Cells[1].Value?.ToString() ?? string.Empty, mt);

                            if (e.RowIndex == 0)
                                RenameMotion(PreviousMotionName, mt, name);
                            else
                            {
                                // change name back!
                                dgv.Rows[0].Cells[1].Value = PreviousMotionName;
                                // The type is restored together with the name, so edits to row 1
                                // never take effect here.
                                dgv.Rows[1].Cells[1].Value = PreviousMotionType;
                            }
                        }
                        else
                            StoreMotionDgvData(name);

                        // The selector is pointed at the current name, which is the new one after
                        // a rename. The grid is then rebuilt from stored data, which also replaces
                        // the values written back during an undone type change.
                        MotionSelector.Text = name;
                        ReloadMotionDgv();
                    }
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }
    }
}
