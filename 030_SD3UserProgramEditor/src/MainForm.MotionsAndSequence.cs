/*
 * Keeps the motion and sequence records of the setup inf in step with the MotionEditor and
 * SequenceEditor grids, and carries renames and deletions through the rest of the project. Each
 * motion is a value in the "Motions" section whose content is a list of fields split on '\x7F',
 * the first field being a slash-separated type string. LoadMotionDgv spreads these fields over 25
 * grid rows, and StoreMotionDgvData reads the rows back into one value. Renaming, copying and
 * deleting a motion rewrite derived names through ProjectWideVarReplace, ProjectWideNameReplace,
 * OtherCodeEditor's text and the local and remote IO maps, while sequence grid events rebuild the
 * whole "Sequence" section through UpdateSequenceInfo. Most event handlers take UpdateMutex first,
 * skip their work when it is not obtained, and release it in a finally block.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;
using Knight.Win32;
using Parsing;
using RunCommand;
using Synchronization;
using UiElements;

#endregion

namespace SD3UserProgramEditor
{
    public partial class MainForm : Form
    {
        #region Motion

        /// <summary>
        /// Renames a motion and every name derived from it, in project variables, project names and
        /// OtherCodeEditor's code. It does nothing while the form starts up or while LoadMotionDgv
        /// sets LoadingMotionInfo, so that grid values written during loading are never taken as
        /// renames.
        /// </summary>
        private void RenameMotion(string oldmotion, string motiontype, string newmotion)
        {
            if (setupinf == null || StartingUp || LoadingMotionInfo) return;

            // The type is split on '/', and the first two parts become the infixes of the derived
            // names. With the type "Work/Home/AtWork/AtHome", varname[0] is "Work" and varname[1]
            // is "Home". A type with fewer than two parts makes the varname[1] lines throw.
            string[] varname = motiontype.Split('/');
            // The old and new arrays are indexed in parallel in the loop below, so both calls must
            // yield names in the same order.
            var oldboolstrings = MotionBoolStrings(oldmotion, motiontype);
            var newboolstrings = MotionBoolStrings(newmotion, motiontype);
            bool valid = true;

            // The new name must be unused and syntactically valid. If it is not, nothing is stored
            // or renamed, and the inf stays as it was.
            if (!VarNameIsUnused(newmotion, false) || !CParsing.VarNameIsValid(newmotion, false))
            {
                valid = false;
            }

            if (valid)
            {
                // The grid contents are written under the new name before any references change.
                StoreMotionDgvData(newmotion);

                // An empty old name means there is nothing to rename yet: only the store and the
                // state refresh run.
                if (oldmotion != string.Empty)
                {
                    // Each bool name of the old motion is swapped for its counterpart at the same
                    // index.
                    for (var i = 0; i < oldboolstrings.Length; i++)
                    {
                        ProjectWideVarReplace(oldboolstrings[i], newboolstrings[i]);
                        OtherCodeEditor.Code = TextParsing.ReplaceItemInString(OtherCodeEditor.Code, oldboolstrings[i],
                            newboolstrings[i]);
                    }

                    ProjectWideNameReplace(oldmotion, newmotion);
                    OtherCodeEditor.Code = TextParsing.ReplaceItemInString(OtherCodeEditor.Code, oldmotion, newmotion);

                    // Three retained timing variables follow the pattern <motion>_RodLockDwellTime
                    // and <motion>_<type part>MotionTime. For "Clamp" renamed to "Grip" with type
                    // "Work/Home/…", "Clamp_WorkMotionTime" becomes "Grip_WorkMotionTime". These
                    // are the same three names that DeleteMotionButton_Click removes.
                    ProjectWideVarReplace(oldmotion + "_RodLockDwellTime", newmotion + "_RodLockDwellTime");
                    ProjectWideVarReplace(oldmotion + "_" + varname[0] + "MotionTime", newmotion + "_" + varname[0] + "MotionTime");
                    ProjectWideVarReplace(oldmotion + "_" + varname[1] + "MotionTime", newmotion + "_" + varname[1] + "MotionTime");

                    // Each derived name is replaced both as a variable and as a project name, and
                    // then once more in the code editor text below.
                    ProjectWideNameReplace(oldmotion + "_RodLockDwellTime", newmotion + "_RodLockDwellTime");
                    ProjectWideNameReplace(oldmotion + "_" + varname[0] + "MotionTime", newmotion + "_" + varname[0] + "MotionTime");
                    ProjectWideNameReplace(oldmotion + "_" + varname[1] + "MotionTime", newmotion + "_" + varname[1] + "MotionTime");

                    OtherCodeEditor.Code = TextParsing.ReplaceItemInString(OtherCodeEditor.Code, oldmotion + "_RodLockDwellTime",
                        newmotion + "_RodLockDwellTime");
                    OtherCodeEditor.Code = TextParsing.ReplaceItemInString(OtherCodeEditor.Code, oldmotion + "_" + varname[0]  + "MotionTime",
                        newmotion + "_" + varname[0]  + "MotionTime");
                    OtherCodeEditor.Code = TextParsing.ReplaceItemInString(OtherCodeEditor.Code, oldmotion + "_" + varname[1]  + "MotionTime",
                        newmotion + "_" + varname[1] + "MotionTime");

                    // Push-button names have no underscore: "Clamp" with "Work" gives
                    // "ClampWorkPB".
                    ProjectWideVarReplace(oldmotion + varname[0]  + "PB", newmotion + varname[0]  + "PB");
                    ProjectWideVarReplace(oldmotion + varname[1] + "PB", newmotion + varname[1] + "PB");

                    ProjectWideNameReplace(oldmotion + varname[0] + "PB", newmotion + varname[0] + "PB");
                    ProjectWideNameReplace(oldmotion + varname[1] + "PB", newmotion + varname[1] + "PB");

                    OtherCodeEditor.Code = TextParsing.ReplaceItemInString(OtherCodeEditor.Code, oldmotion + varname[0] + "PB", newmotion + varname[0] + "PB");
                    OtherCodeEditor.Code = TextParsing.ReplaceItemInString(OtherCodeEditor.Code, oldmotion + varname[1] + "PB", newmotion + varname[1] + "PB");
                }

                // Refreshes the form state from the edited inf.
                SetStatesFromInf();
            }
        }

        /// <summary>
        /// Exact, case-sensitive match against the item names in "Motions". It returns false when
        /// the section is missing. CopyMotionButton_Click uses it to find a free copy name.
        /// </summary>
        private bool IsMotionName(string name)
        {
            if (setupinf.TryGetSection("Motions", out var tempsection))
            {
                foreach (var tempvalue in tempsection.Items)
                {
                    if (name == tempvalue.Name)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first '\x7F' field of the named motion, which is its type string. Because
        /// String.Split always yields at least one element, a found motion always returns that
        /// field, even when it is empty. Only the first item with the name is examined, and a
        /// missing section or name gives string.Empty.
        /// </summary>
        private string GetMotionType(string name)
        {
            if (setupinf.TryGetSection("Motions", out var tempsection))
            {
                foreach (var tempvalue in tempsection.Items)
                {
                    if (name == tempvalue.Name)
                    {
                        var tempstrings = tempvalue.Content.Split('\x7F');

                        if (tempstrings.Length > 0)
                        {
                            return tempstrings[0];
                        }

                        break;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// MotionStrings gives the derived names of the previous and current motion names, in
        /// parallel order. Each previous name is remapped in the local map, then in the remote map.
        /// An empty current name means the motion is being removed, and currentmotionstrings is
        /// then not indexed.
        /// </summary>
        private void FixIoMapAfterMotionEdit(string prv, string current, string motion)
        {
            string[] prvmotionstrings = MotionStrings(prv, motion);
            string[] currentmotionstrings = MotionStrings(current, motion);
            Changed = true;

            for (var i = 0; i < prvmotionstrings.Length; i++)
            {
                FixLocalIoMap(prvmotionstrings[i], current == string.Empty ? string.Empty : currentmotionstrings[i]);
            }

            for (var i = 0; i < prvmotionstrings.Length; i++)
            {
                FixRemoteIoMap(prvmotionstrings[i], current == string.Empty ? string.Empty : currentmotionstrings[i]);
            }
        }

        /// <summary>
        /// True for row indexes 0–3 and 16–18. For example, 2 and 17 give true, while 4 and 19 give
        /// false. The outer bounds 0–31 add nothing beyond the inner test.
        /// </summary>
        private static bool InputOnly(int i)
        {
            return i > -1 && i < 32 && (i < 4 || i > 15 && i < 19);
        }

        /// <summary>
        /// Compares column 2 of each local IO row with the old name, treating a null cell as empty.
        /// On removal (current empty), an input-only row becomes "In"/"bitbucket" and any other row
        /// becomes "Spare"/"0". On a rename, only column 2 takes the new name. The last grid row is
        /// not visited.
        /// </summary>
        private void FixLocalIoMap(string prv, string current)
        {
            Changed = true;

            for (var i = 0; i < LocalIoMap.Rows.Count - 1; i++)
            {
                if ((LocalIoMap.Rows[i].Cells[2].Value?.ToString() ?? string.Empty) == prv)
                {
                    if (current == string.Empty)
                    {
                        LocalIoMap.Rows[i].Cells[1].Value = InputOnly(i) ? "In" : "Spare";
                        LocalIoMap.Rows[i].Cells[2].Value = InputOnly(i) ? "bitbucket" : "0";
                    }
                    else
                    {
                        LocalIoMap.Rows[i].Cells[2].Value = current;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the local map, the new name is ignored here. Any row that referred to the old
        /// name is set to RemoteUnmapped, whether the motion was renamed or removed.
        /// </summary>
        private void FixRemoteIoMap(string prv, string current)
        {
            Changed = true;

            for (var i = 0; i < RemoteIoMap.Rows.Count - 1; i++)
            {
                if ((RemoteIoMap.Rows[i].Cells[2].Value?.ToString() ?? string.Empty) == prv)
                {
                    RemoteIoMap.Rows[i].Cells[2].Value = RemoteUnmapped;
                }
            }
        }

        /// <summary>
        /// A type is valid only if it equals, exactly, the MotionString of one of the entries in
        /// motiontypes.
        /// </summary>
        private bool MotionTypeIsValid(string s)
        {
            foreach (var motiontype in motiontypes)
            {
                if (s == motiontype.MotionString)
                {
                    return true;
                }
            }

            return false;
        }

        private void AddNewMotionButton_Click(object sender, EventArgs e)
        {
            // The settings file path is built from the expanded %APPDATA% folder, with the integer
            // 4 concatenated into the file name.
            NewMotionDialog motiondialog = new(Environment.ExpandEnvironmentVariables(@"%APPDATA%\Knight\SD3Setup_V" + 4 + @".xml"));
            Changed = true;

            // Changed is set before the dialog opens, so the form counts as changed even if the
            // user cancels.
            motiondialog.BoolVars = GetBoolVars();
            bool valid = false;
            bool cancel = false;

            // The dialog is shown again until it returns OK with a name that is both unused and
            // valid, or until it is closed any other way. An invalid name simply reopens the
            // dialog, with no message here.
            while (!valid && !cancel)
            {
                motiondialog.ShowDialog();

                if (motiondialog.DialogResult == DialogResult.OK)
                {
                    if (!VarNameIsUnused(motiondialog.MotionName, false))
                    {
                        continue;
                    }

                    if (!CParsing.VarNameIsValid(motiondialog.MotionName, false))
                    {
                        continue;
                    }

                    valid = true;
                }
                else
                {
                    cancel = true;
                }
            }

            if (valid)
            {
                // Only a confirmed, validated name reaches GenerateNewMotion, together with the
                // type, template, buttons and air pressure switch chosen in the dialog.
                GenerateNewMotion(motiondialog.MotionName, motiondialog.MotionType,
                    motiondialog.Template, motiondialog.Button1, motiondialog.Button2, motiondialog.CommonButton, motiondialog.AirPs);
            }
        }

        /// <summary>
        /// Appends the code line.
        /// </summary>
        private void AddCodeLine(string s = "")
        {
            // Each call appends the text plus CRLF, so a call with no argument adds a blank line.
            Changed = true;
            OtherCodeEditor.Code += s + "\r\n";
        }

        private void AddNewBit(string s)
        {
            // A name that is taken or invalid is skipped silently, so adding the same bit twice
            // creates it only once.
            if (VarNameIsUnused(s, true) && CParsing.VarNameIsValid(s, true))
            {
                Changed = true;
                AddVar(s, "bool", "Generated by adding motion");
            }
        }

        private void AddNewRetainVar(string s)
        {
            // Like AddNewBit, a taken or invalid name is skipped without notice.
            if (VarNameIsUnused(s, true) && CParsing.VarNameIsValid(s, true))
            {
                Changed = true;
                AddRetainVar(s);
            }
        }

        /// <summary>
        /// Duplicates the selected motion under the name "&lt;name&gt;_Copy", for example "Clamp"
        /// becomes "Clamp_Copy", adding further "_Copy" suffixes while that name is taken. Names
        /// inside the content are rewritten to match.
        /// </summary>
        private void CopyMotionButton_Click(object sender, EventArgs e)
        {
            // An empty selection, or a mutex that is already held, ends the click with no change.
            if (MotionSelector.Text == string.Empty)
            {
                return;
            }

            if (!Mutex.GetMutex(ref UpdateMutex))
            {
                return;
            }

            Changed = true;

            try
            {
                // CurrentlyCopyingMotionData guards against a second copy starting while one is in
                // progress.
                if (!CurrentlyCopyingMotionData)
                {
                    CurrentlyCopyingMotionData = true;

                    if (!setupinf.TryGetSection("Motions", out inf.Inf.Section? motionsection))
                    {
                        motionsection = new inf.Inf.Section("Motions");
                        setupinf.Sections.Add(motionsection);
                    }

                    // If the selected name is not in the section, a default "unnamed_motion_Copy"
                    // entry is added instead and the copy ends. The finally block still refreshes
                    // states and releases the mutex.
                    if (!motionsection.TryGetValue(MotionSelector.Text, out inf.Inf.Value? motion))
                    {
                        // The default content has 18 fields, the least LoadMotionDgv accepts: the
                        // default type, then zeros, with "5000" at fields 7 and 15. These fields
                        // land in the FltTimer.Pre rows 8 and 16, which StoreMotionDgvData also
                        // defaults to "5000".
                        motionsection.Items.Add(new inf.Inf.Value("unnamed_motion_Copy", ConcatString(DefaultMotionString, "0", "0", "0", "0",
                            "0", "0", "5000", "0", "0", "0", "0", "0", "0", "0", "5000", "0", "0")));
                        MotionSelector.Items.Add("unnamed_motion_Copy");
                        CurrentlyCopyingMotionData = false;
                        return;
                    }

                    string[] tempstrings = motion.Content.Split('\x7F');
                    string[] tempvarname = tempstrings[0].Split('/');
                    string[] tempmotionstrings = MotionStrings(motion.Name, tempstrings[0]);
                    string copyname = motion.Name + "_Copy";
                    // Suffixes pile up until the name is free: if "Clamp_Copy" exists, the copy
                    // becomes "Clamp_Copy_Copy".
                    while (IsMotionName(copyname))
                    {
                        copyname += "_Copy";
                    }

                    string[] newmotionstrings = MotionStrings(copyname, tempstrings[0]);
                    inf.Inf.Value newmotion = new(copyname, motion.Content);
                    // Every derived name of the source inside the copied content is rewritten to
                    // the matching name of the copy, index by index.
                    for (var i = 0; i < tempmotionstrings.Length; i++)
                    {
                        newmotion.Content =
                            TextParsing.ReplaceItemInString(newmotion.Content, tempmotionstrings[i], newmotionstrings[i]);
                    }

                    motionsection.Items.Add(newmotion);
                    MotionSelector.Items.Add(newmotion.Name);

                    // The copy gets its own retained variables, named from the first two parts of
                    // the type string.
                    GenerateNewMotionRetainVars(newmotion.Name, tempvarname[0], tempvarname[1]);
                    LoadMotionDgv(newmotion.Name);
                    UpdateVarLists();
                    CurrentlyCopyingMotionData = false;
                }
            }
            finally
            {
                SetStatesFromInf();
                Mutex.ReleaseMutex(ref UpdateMutex);
            }
        }

        private void DeleteMotionButton_Click(object sender, EventArgs e)
        {
            // The whole delete runs under UpdateMutex, and a busy mutex skips it.
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                Changed = true;

                if (!setupinf.TryGetSection("Motions", out inf.Inf.Section? motionsection))
                {
                    motionsection = new inf.Inf.Section("Motions");
                    setupinf.Sections.Add(motionsection);
                }

                try
                {
                    string s = string.Empty;

                    for (var i = 0; i < motionsection.Items.Count; i++)
                    {
                        // Only the first item whose name equals the selector text is removed.
                        if (motionsection.Items[i].Name == MotionSelector.Text)
                        {
                            s = motionsection.Items[i].Name;
                            // The type is read from the grid's type row, which is assumed to show
                            // the motion being deleted. "Work/Home/AtWork/AtHome" stands in when
                            // that cell is null.
                            var tempmotiontype = (MotionEditor.Rows[1].Cells[1].Value?.ToString() ?? "Work/Home/AtWork/AtHome").Split('/');
                            // Passing an empty current name resets local IO rows that used this
                            // motion's names and unmaps remote rows.
                            FixIoMapAfterMotionEdit(s, string.Empty,
                                MotionEditor.Rows[1].Cells[1].Value.ToString());
                            // These are the three retained variables that RenameMotion carries
                            // along.
                            RemoveRetainVar(s + "_RodLockDwellTime");
                            RemoveRetainVar(s + "_" + tempmotiontype[0] + "MotionTime");
                            RemoveRetainVar(s + "_" + tempmotiontype[1] + "MotionTime");
                            motionsection.Items.RemoveAt(i);
                            // The selector entry is removed by its selected index, not by its
                            // name.
                            MotionSelector.Items.RemoveAt(MotionSelector.SelectedIndex);
                            break;
                        }
                    }

                    // With no motions left, the grid is cleared and copy and delete are disabled.
                    // Otherwise the first motion is shown.
                    if (motionsection.Items.Count < 1)
                    {
                        MotionEditor.Rows.Clear();
                        DeleteMotionButton.Enabled = false;
                        CopyMotionButton.Enabled = false;
                    }
                    else
                    {
                        LoadMotionDgv(motionsection.Items[0].Name);
                    }

                    UpdateVarLists();
                }
                finally
                {
                    SetStatesFromInf();
                    // After any delete, the selector moves to the first remaining motion.
                    if (motionsection.Items.Count > 0)
                    {
                        MotionSelector.SelectedItem = motionsection.Items[0].Name;
                    }

                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        private void LoadMotionDgv(string motion)
        {
            // LoadingMotionInfo makes RenameMotion ignore the writes below. ReadOnly is lifted so
            // cells can be set, and the finally block restores both flags even when the method
            // returns early.
            LoadingMotionInfo = true;
            var oldreadonls = MotionEditor.ReadOnly;
            MotionEditor.ReadOnly = false;

            try
            {
                // The 25 rows (0–24) are created only once, on the first load, to hold every label
                // row written by LoadMotionDgvDesc.
                if (MotionEditor.Rows.Count < 1)
                {
                    for (var i = 0; i < 25; i++)
                    {
                        MotionEditor.Rows.Add(new DataGridViewRow());
                    }
                }

                if (!setupinf.TryGetSection("Motions", out inf.Inf.Section? motionsinf))
                {
                    motionsinf = new inf.Inf.Section("Motions");
                    setupinf.Sections.Add(motionsinf);
                }

                var tempvalue = motionsinf.Items[motion];

                var tempstrings = tempvalue.Content.Split('\x7F');
                // Content with fewer than 18 fields leaves the grid as it was.
                if (tempstrings.Length < 18)
                {
                    return;
                }

                LoadMotionDgvDesc(motion, tempstrings[0]);
                LoadMotionDgvData(motion);

                // Outside debug mode, the two Pxs rows are hidden.
                if (!DebugMode)
                {
                    HideUnusedMotionDgvRows();
                }
            }
            finally
            {
                MotionEditor.ReadOnly = oldreadonls;
                LoadingMotionInfo = false;
            }
        }

        private void LoadMotionDgvDesc(string name, string typestrings)
        {
            // An empty type falls back to DefaultMotionString. The first two parts name the two
            // directions of the motion, and parts 2 and 3 name the Pxs rows. With "Clamp" and
            // "Work/Home/AtWork/AtHome", row 3 reads "Clamp.Work.Clr", row 6 reads
            // "Clamp.AtWork.Pxs" and row 21 reads "Clamp.WorkAtd.Ch1".
            var ss = (typestrings == string.Empty ? DefaultMotionString : typestrings).Split('/');

            // A type with fewer than four parts leaves the labels unchanged.
            if (ss.Length < 4)
            {
                return;
            }

            MotionEditor.Rows[0].Cells[0].Value = "Motion Name";
            MotionEditor.Rows[1].Cells[0].Value = "Motion Type";
            MotionEditor.Rows[2].Cells[0].Value = name + ".MtnEnabled";
            MotionEditor.Rows[3].Cells[0].Value = name + "." + ss[0] + ".Clr";
            MotionEditor.Rows[4].Cells[0].Value = name + "." + ss[0] + ".AutoStart";
            MotionEditor.Rows[5].Cells[0].Value = name + "." + ss[0] + ".ManualPB";
            MotionEditor.Rows[6].Cells[0].Value = name + "." + ss[2] + ".Pxs";
            MotionEditor.Rows[7].Cells[0].Value = name + "." + ss[0] + ".FaultEnable";
            MotionEditor.Rows[8].Cells[0].Value = name + "." + ss[0] + ".FltTimer.Pre";
            MotionEditor.Rows[9].Cells[0].Value = name + "." + ss[0] + ".MotionFlt";
            MotionEditor.Rows[10].Cells[0].Value = name + "." + ss[0] + ".VlvFlt";
            MotionEditor.Rows[11].Cells[0].Value = name + "." + ss[1] + ".Clr";
            MotionEditor.Rows[12].Cells[0].Value = name + "." + ss[1] + ".AutoStart";
            MotionEditor.Rows[13].Cells[0].Value = name + "." + ss[1] + ".ManualPB";
            MotionEditor.Rows[14].Cells[0].Value = name + "." + ss[3] + ".Pxs";
            MotionEditor.Rows[15].Cells[0].Value = name + "." + ss[1] + ".FaultEnable";
            MotionEditor.Rows[16].Cells[0].Value = name + "." + ss[1] + ".FltTimer.Pre";
            MotionEditor.Rows[17].Cells[0].Value = name + "." + ss[1] + ".MotionFlt";
            MotionEditor.Rows[18].Cells[0].Value = name + "." + ss[1] + ".VlvFlt";
            MotionEditor.Rows[19].Cells[0].Value = name + ".Binary.Ch1";
            MotionEditor.Rows[20].Cells[0].Value = name + ".Binary.Ch2";
            MotionEditor.Rows[21].Cells[0].Value = name + "." + ss[0] + "Atd.Ch1";
            MotionEditor.Rows[22].Cells[0].Value = name + "." + ss[0] + "Atd.Ch2";
            MotionEditor.Rows[23].Cells[0].Value = name + "." + ss[1] + "Atd.Ch1";
            MotionEditor.Rows[24].Cells[0].Value = name + "." + ss[1] + "Atd.Ch2";
        }

        /// <summary>
        /// Field i of the content goes to row i + 1 of column 1, and row 0 shows the motion name. A
        /// record with fewer than 18 fields is skipped, just as in LoadMotionDgv.
        /// </summary>
        private void LoadMotionDgvData(string motion)
        {
            if (!setupinf.TryGetSection("Motions", out inf.Inf.Section? motionsinf))
            {
                motionsinf = new inf.Inf.Section("Motions");
                setupinf.Sections.Add(motionsinf);
            }

            var tempvalue = motionsinf.Items[motion];
            var tempstrings = tempvalue.Content.Split('\x7F');

            if (tempstrings.Length < 18)
            {
                return;
            }

            MotionEditor.Rows[0].Cells[1].Value = tempvalue.Name;
            // The type row becomes a drop-down listing every MotionString in motiontypes, and is
            // rebuilt on each load.
            DataGridViewComboBoxCell ddlcell = new();
            foreach (var s in motiontypes)
            {
                ddlcell.Items.Add(s.MotionString);
            }

            MotionEditor.Rows[1].Cells[1] = ddlcell;
            MotionEditor.Rows[1].Cells[1].Value = tempstrings[0];
            MotionEditor.Rows[2].Cells[1].Value = tempstrings[1];
            MotionEditor.Rows[3].Cells[1].Value = tempstrings[2];
            MotionEditor.Rows[4].Cells[1].Value = tempstrings[3];
            MotionEditor.Rows[5].Cells[1].Value = tempstrings[4];
            MotionEditor.Rows[6].Cells[1].Value = tempstrings[5];
            MotionEditor.Rows[7].Cells[1].Value = tempstrings[6];
            MotionEditor.Rows[8].Cells[1].Value = tempstrings[7];
            ddlcell = new DataGridViewComboBoxCell();
            // Each fault row (9, 10, 17, 18) gets a fresh drop-down holding the numbers "0" to
            // "3839", which is 0xF00 entries.
            for (var i = 0; i < 0xF00; i++)
            {
                ddlcell.Items.Add(i.ToString());
            }

            MotionEditor.Rows[9].Cells[1] = ddlcell;
            MotionEditor.Rows[9].Cells[1].Value = tempstrings[8];
            ddlcell = new DataGridViewComboBoxCell();
            for (var i = 0; i < 0xF00; i++)
            {
                ddlcell.Items.Add(i.ToString());
            }

            MotionEditor.Rows[10].Cells[1] = ddlcell;
            MotionEditor.Rows[10].Cells[1].Value = tempstrings[9];
            MotionEditor.Rows[11].Cells[1].Value = tempstrings[10];
            MotionEditor.Rows[12].Cells[1].Value = tempstrings[11];
            MotionEditor.Rows[13].Cells[1].Value = tempstrings[12];
            MotionEditor.Rows[14].Cells[1].Value = tempstrings[13];
            MotionEditor.Rows[15].Cells[1].Value = tempstrings[14];
            MotionEditor.Rows[16].Cells[1].Value = tempstrings[15];
            ddlcell = new DataGridViewComboBoxCell();
            for (var i = 0; i < 0xF00; i++)
            {
                ddlcell.Items.Add(i.ToString());
            }

            MotionEditor.Rows[17].Cells[1] = ddlcell;
            MotionEditor.Rows[17].Cells[1].Value = tempstrings[16];
            ddlcell = new DataGridViewComboBoxCell();
            for (var i = 0; i < 0xF00; i++)
            {
                ddlcell.Items.Add(i.ToString());
            }

            MotionEditor.Rows[18].Cells[1] = ddlcell;
            MotionEditor.Rows[18].Cells[1].Value = tempstrings[17];
            // Fields 18–23 are read only when all 24 fields exist. Any shorter record, even one
            // with 19–23 fields, shows "0" in rows 19–24.
            if (tempstrings.Length > 23)
            {
                MotionEditor.Rows[19].Cells[1].Value = tempstrings[18];
                MotionEditor.Rows[20].Cells[1].Value = tempstrings[19];
                MotionEditor.Rows[21].Cells[1].Value = tempstrings[20];
                MotionEditor.Rows[22].Cells[1].Value = tempstrings[21];
                MotionEditor.Rows[23].Cells[1].Value = tempstrings[22];
                MotionEditor.Rows[24].Cells[1].Value = tempstrings[23];
            }
            else
            {
                MotionEditor.Rows[19].Cells[1].Value = "0";
                MotionEditor.Rows[20].Cells[1].Value = "0";
                MotionEditor.Rows[21].Cells[1].Value = "0";
                MotionEditor.Rows[22].Cells[1].Value = "0";
                MotionEditor.Rows[23].Cells[1].Value = "0";
                MotionEditor.Rows[24].Cells[1].Value = "0";
            }
        }

        private void HideUnusedMotionDgvRows()
        {
            // Rows 6 and 14 are the two Pxs rows.
            MotionEditor.Rows[6].Visible = false;
            MotionEditor.Rows[14].Visible = false;
        }

        private void SetMotionDgvRowsReadOnly()
        {
            // Locks the six channel rows 19–24 and greys their value cells.
            MotionEditor.Rows[19].ReadOnly = true;
            MotionEditor.Rows[20].ReadOnly = true;
            MotionEditor.Rows[21].ReadOnly = true;
            MotionEditor.Rows[22].ReadOnly = true;
            MotionEditor.Rows[23].ReadOnly = true;
            MotionEditor.Rows[24].ReadOnly = true;

            MotionEditor.Rows[19].Cells[1].Style.BackColor = Color.LightGray;
            MotionEditor.Rows[20].Cells[1].Style.BackColor = Color.LightGray;
            MotionEditor.Rows[21].Cells[1].Style.BackColor = Color.LightGray;
            MotionEditor.Rows[22].Cells[1].Style.BackColor = Color.LightGray;
            MotionEditor.Rows[23].Cells[1].Style.BackColor = Color.LightGray;
            MotionEditor.Rows[24].Cells[1].Style.BackColor = Color.LightGray;
        }

        private void StoreMotionDgvData(string motion)
        {
            // Looks the motion up by name, or makes a new value when it is not found.
            if (!setupinf.TryGetSection("Motions", out inf.Inf.Section? motionsinf))
            {
                motionsinf = new inf.Inf.Section("Motions");
                setupinf.Sections.Add(motionsinf);
            }

            if (!motionsinf.TryGetValue(motion, out inf.Inf.Value? tempvalue))
            {
                tempvalue = new inf.Inf.Value(motion, string.Empty);
            }

            // Before the grid has rows, nothing is written.
            if (MotionEditor.Rows.Count > 0)
            {
                // The name comes from row 0 and the content from rows 1–24, so the result always
                // has 24 fields. Null cells become DefaultMotionString for the type, "5000" for
                // rows 8 and 16, and "0" for every other row.
                tempvalue.Name = MotionEditor.Rows[0].Cells[1].Value.ToString();
                tempvalue.Content = ConcatString(MotionEditor.Rows[1].Cells[1].Value?.ToString() ?? DefaultMotionString, MotionEditor.Rows[2].Cells[1].Value?.ToString() ?? "0", MotionEditor.Rows[3].Cells[1].Value?.ToString() ??
                    "0", MotionEditor.Rows[4].Cells[1].Value?.ToString() ??
                                          "0", MotionEditor.Rows[5].Cells[1].Value?.ToString() ?? "0", MotionEditor.Rows[6].Cells[1].Value?.ToString() ?? "0",
                    MotionEditor.Rows[7].Cells[1].Value?.ToString() ?? "0",
                    MotionEditor.Rows[8].Cells[1].Value?.ToString() ?? "5000", MotionEditor.Rows[9].Cells[1].Value?.ToString() ?? "0",
                    MotionEditor.Rows[10].Cells[1].Value?.ToString() ??
                    "0", MotionEditor.Rows[11].Cells[1].Value?.ToString() ?? "0", MotionEditor.Rows[12].Cells[1].Value?.ToString() ?? "0", MotionEditor.Rows[13].Cells[1].Value?.ToString() ?? "0",
                    MotionEditor.Rows[14].Cells[1].Value?.ToString() ?? "0", MotionEditor.Rows[15].Cells[1].Value?.ToString() ?? "0",
                    MotionEditor.Rows[16].Cells[1].Value?.ToString() ??
                    "5000", MotionEditor.Rows[17].Cells[1].Value?.ToString() ?? "0", MotionEditor.Rows[18].Cells[1].Value?.ToString() ?? "0",
                    MotionEditor.Rows[19].Cells[1].Value?.ToString() ?? "0",
                    MotionEditor.Rows[20].Cells[1].Value?.ToString() ?? "0", MotionEditor.Rows[21].Cells[1].Value?.ToString() ??
                                                                             "0", MotionEditor.Rows[22].Cells[1].Value?.ToString() ?? "0", MotionEditor.Rows[23].Cells[1].Value?.ToString() ?? "0",
                    MotionEditor.Rows[24].Cells[1].Value?.ToString() ?? "0");
            }
        }

        #endregion

        #region Sequence

        private void SequenceEditor_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Remembers a step's name before column 0 is edited. SequenceEditor_CellValueChanged
            // needs it as the old name for the rename.
            if (!Mutex.GetMutex(ref UpdateMutex))
            {
                return;
            }

            try
            {
                if (e.ColumnIndex == 0)
                {
                    PreviousSequenceStepName = SequenceEditor.Rows[e.RowIndex].Cells[0].Value?.ToString() ?? string.Empty;
                }
            }
            finally
            {
                Mutex.ReleaseMutex(ref UpdateMutex);
            }
        }

        private void SequenceEditor_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!Mutex.GetMutex(ref UpdateMutex))
            {
                return;
            }

            Changed = true;

            try
            {
                // Edits are ignored until an inf is loaded and startup is over.
                if (setupinf != null && !StartingUp)
                {
                    // If HandledAfterEdit reports that it handled the event, nothing more is done
                    // here.
                    if (HandledAfterEdit(SequenceEditor, SequenceEditor_CellValueChanged, sender, e))
                    {
                        return;
                    }

                    if (e.ColumnIndex == 0)
                    {
                        var currentname = SequenceEditor[e.ColumnIndex, e.RowIndex].Value?.ToString() ?? string.Empty;

                        // An empty name, or a name starting with "//", is neither checked nor
                        // renamed.
                        if (currentname != string.Empty && !currentname.StartsWith("//"))
                        {
                            var valid = true;

                            // The step name must be unused and valid, and so must every member
                            // name built from it. For a step "Fill", each name
                            // "Fill.<SeqStrings()[i]>" is checked.
                            if (!VarNameIsUnused(currentname, false) || !CParsing.VarNameIsValid(currentname, false))
                            {
                                valid = false;
                            }
                            else
                            {
                                for (var i = 0; i < SeqStrings().Length; i++)
                                {
                                    if (!VarNameIsUnused(currentname + "." + SeqStrings()[i], false) ||
                                        !CParsing.VarNameIsValid(currentname + "." + SeqStrings()[i], false))
                                    {
                                        valid = false;
                                    }
                                }
                            }

                            if (valid)
                            {
                                for (var i = 0; i < SeqStrings().Length; i++)
                                {
                                    // Each member reference is renamed project-wide, and
                                    // OtherCodeEditor's text is updated only when
                                    // ProjectWideVarReplace returns true for that member.
                                    if (ProjectWideVarReplace(
                                            PreviousSequenceStepName + "." + SeqStrings()[i],
                                            currentname + "." + SeqStrings()[i]))
                                    {
                                        OtherCodeEditor.Code = TextParsing.ReplaceItemInString(OtherCodeEditor.Code,
                                            PreviousSequenceStepName + "." + SeqStrings()[i],
                                            currentname + "." + SeqStrings()[i]);
                                    }
                                }

                                // The bare step name is replaced only after all its member names.
                                OtherCodeEditor.Code = TextParsing.ReplaceItemInString(OtherCodeEditor.Code,
                                    PreviousSequenceStepName, currentname);
                                ProjectWideVarReplace(PreviousSequenceStepName,
                                    currentname);

                                UpdateSequenceInfo();
                                SetStatesFromInf();
                                UpdateVarLists();
                            }
                            else
                            {
                                // A rejected name is put back to the name recorded when the edit
                                // began.
                                SequenceEditor[e.ColumnIndex, e.RowIndex].Value = PreviousSequenceStepName;
                            }
                        }
                    }
                    else
                    {
                        // Edits to any column but the name just rebuild the section and the
                        // variable lists.
                        UpdateSequenceInfo();
                        UpdateVarLists();
                    }
                }
            }
            finally
            {
                Mutex.ReleaseMutex(ref UpdateMutex);
            }
        }

        private void SequenceEditor_DragDrop(object sender, DragEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                Changed = true;

                try
                {
                    // After DgvDragDrop moves rows, the section is rebuilt so that the stored step
                    // order follows the grid.
                    DgvDragDrop(sender, e);
                    UpdateSequenceInfo();
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        private void SequenceEditor_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                // Changed is set whenever the mutex is obtained, even when the check below skips
                // the rebuild.
                Changed = true;

                try
                {
                    // Mono also removes its new-row placeholder for a moment when the grid's
                    // window is made: the last step then reads as empty, so nothing is stored.
                    if (!StartingUp && e.RowIndex < SequenceEditor.Rows.Count)
                    {
                        UpdateSequenceInfo();
                    }
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        private void SequenceEditor_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            // Mono also raises this when the user leaves its new-row placeholder: no step was
            // deleted, and a step just typed must not be stored before its name is checked.
            if (e.Row.IsNewRow)
            {
                return;
            }

            // A real row deletion rebuilds the stored steps from the remaining rows.
            if (Mutex.GetMutex(ref UpdateMutex))
            {
                Changed = true;

                try
                {
                    UpdateSequenceInfo();
                }
                finally
                {
                    Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        private void SequenceCycleTimeBox_TextChanged(object sender, EventArgs e)
        {
            // No mutex is taken here. Every text change rebuilds the section, once an inf is
            // loaded and startup is over.
            if (setupinf != null && !StartingUp)
            {
                Changed = true;
                UpdateSequenceInfo();
            }
        }

        private void UpdateSequenceInfo()
        {
            // Without a current row, the section is left untouched.
            if (SequenceEditor.CurrentRow == null)
            {
                return;
            }

            if (!setupinf.TryGetSection("Sequence", out inf.Inf.Section? sequencesection))
            {
                sequencesection = new inf.Inf.Section("Sequence");
                setupinf.Sections.Add(sequencesection);
            }

            // The section is cleared and rebuilt from scratch, so the lookups below for CycleTime
            // and CycleEnd always miss and add fresh values.
            sequencesection.Items.Clear();

            // Ensure defaults

            if (SequenceEditor.CurrentRow.Cells[0].Value == null)
            {
                SequenceEditor.CurrentRow.Cells[0].Value = string.Empty;
            }

            if (SequenceEditor.CurrentRow.Cells[1].Value == null)
            {
                SequenceEditor.CurrentRow.Cells[1].Value = "False";
            }

            if (SequenceEditor.CurrentRow.Cells[2].Value == null)
            {
                SequenceEditor.CurrentRow.Cells[2].Value = "0";
            }

            if (SequenceEditor.CurrentRow.Cells[3].Value == null)
            {
                SequenceEditor.CurrentRow.Cells[3].Value = "5000";
            }

            if (SequenceEditor.CurrentRow.Cells[4].Value == null)
            {
                SequenceEditor.CurrentRow.Cells[4].Value = string.Empty;
            }

            if (SequenceEditor.CurrentRow.Cells[5].Value == null)
            {
                SequenceEditor.CurrentRow.Cells[5].Value = string.Empty;
            }

            if (!sequencesection.TryGetValue("CycleTime", out inf.Inf.Value? tempvalue))
            {
                tempvalue = new inf.Inf.Value("CycleTime", string.Empty);
                sequencesection.Items.Add(tempvalue);
            }

            tempvalue.Content = SequenceCycleTimeBox.Text;

            if (!sequencesection.TryGetValue("CycleEnd", out tempvalue))
            {
                // The default "1" is overwritten by the text box on the next line.
                tempvalue = new inf.Inf.Value("CycleEnd", "1");
                sequencesection.Items.Add(tempvalue);
            }

            tempvalue.Content = txtSeqCycleEnd.Text;

            // The last grid row is not read. Rows with an empty name are skipped, and a name that
            // is already in the section keeps only its first row.
            for (var i = 0; i < SequenceEditor.Rows.Count - 1; i++)
            {
                if (!sequencesection.TryGetValue(
                        SequenceEditor.Rows[i].Cells[0].Value?.ToString() ?? string.Empty, out tempvalue))
                {
                    var s = SequenceEditor.Rows[i].Cells[0].Value?.ToString() ?? string.Empty;

                    if (s != string.Empty)
                    {
                        tempvalue = new inf.Inf.Value(s, string.Empty);
                        sequencesection.Items.Add(tempvalue);

                        // Ensure defaults

                        if (SequenceEditor.Rows[i].Cells[0].Value == null)
                        {
                            SequenceEditor.Rows[i].Cells[0].Value = string.Empty;
                        }

                        if (SequenceEditor.Rows[i].Cells[1].Value == null)
                        {
                            SequenceEditor.Rows[i].Cells[1].Value = "False";
                        }

                        if (SequenceEditor.Rows[i].Cells[2].Value == null)
                        {
                            SequenceEditor.Rows[i].Cells[2].Value = "0";
                        }

                        if (SequenceEditor.Rows[i].Cells[3].Value == null)
                        {
                            SequenceEditor.Rows[i].Cells[3].Value = "5000";
                        }

                        if (SequenceEditor.Rows[i].Cells[4].Value == null)
                        {
                            SequenceEditor.Rows[i].Cells[4].Value = string.Empty;
                        }

                        if (SequenceEditor.Rows[i].Cells[5].Value == null)
                        {
                            SequenceEditor.Rows[i].Cells[5].Value = string.Empty;
                        }

                        // Fields are stored in the order of columns 1, 2, 3, 5, 4: the last two
                        // columns are swapped. For example, a row "Fill", "True", "2", "5000",
                        // "a", "b" stores "True", "2", "5000", "b", "a".
                        tempvalue.Content =
                            ConcatString(SequenceEditor.Rows[i].Cells[1].Value.ToString(),
                                SequenceEditor.Rows[i].Cells[2].Value.ToString(),
                                SequenceEditor.Rows[i].Cells[3].Value.ToString(), SequenceEditor.Rows[i].Cells[5].Value.ToString(),
                                SequenceEditor.Rows[i].Cells[4].Value.ToString());
                    }
                }
            }
        }

        #endregion
    }
}
