/*
 * Loads the editor's settings from XML and embedded resources, locks the editor into a restricted
 * user mode when no compiler is configured, and handles edits to options and remote connections.
 * At startup, MainForm_Load loads preferences and rewrites the default setup and project files in
 * the application-data folder. It then reads templates, motion types and settings, checks
 * compilerpath, loads a project stream, and seeds the parser's symbol lists. Every option checkbox
 * and drive-info text box sets Changed and calls ResyncData, and FormClosing reads Changed to
 * decide whether to offer a save. The remote connection grid is the source for setupinf's Remote
 * and RemoteMap sections: UpdateRemotes rebuilds Remote from the rows, then UpdateRemoteMap
 * rebuilds the RemoteIoMap grid and the RemoteMap section.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using inf;
using static inf.Inf;
using KnightIpDialog;
using Synchronization;
using Parsing;
using RunCommand;
using UiElements;

namespace SD3UserProgramEditor
{
    public partial class MainForm
    {
        /// <summary>
        /// Reads compiler settings from each child of every given node. A child named PATH
        /// (compared case-insensitively through ToUpper) sets compilerpath from its location
        /// attribute, and COMMAND sets compilercommand from its parameters attribute. Environment
        /// variables are expanded, and a missing attribute yields an empty string. If several PATH
        /// or COMMAND children appear, the last one read wins. MainForm_Load treats an empty or
        /// non-existent compilerpath as user mode.
        /// </summary>
        private void LoadCompilerXml(XmlNodeList compilernodes)
        {
            foreach (XmlNode compile in compilernodes)
            {
                foreach (XmlNode node in compile.ChildNodes)
                {
                    switch ((node?.Name ?? string.Empty).ToUpper())
                    {
                        case "PATH":
                            compilerpath = Environment.ExpandEnvironmentVariables(node?.Attributes?["location"]?.Value ?? string.Empty);
                            break;
                        case "COMMAND":
                            compilercommand = Environment.ExpandEnvironmentVariables(node?.Attributes?["parameters"]?.Value ?? string.Empty);
                            break;
                    }
                }
            }
        }

        // Loads, from XML, a list of the default motion memory map register
        // types, sizes, and counts.
        private void LoadRegisterMapXml(XmlNodeList registermap)
        {
            foreach (XmlNode map in registermap)
            {
                foreach (XmlNode entry in map.ChildNodes)
                {
                    // A missing name attribute gives an empty name. A size or count that is absent
                    // or not an integer becomes 0, so a malformed entry is still added; for
                    // example, size="x" count="4" yields (name, 0, 4).
                    string name = entry?.Attributes?["name"]?.Value ?? string.Empty;
                    int size;
                    if (!int.TryParse(entry?.Attributes?["size"]?.Value ?? string.Empty, out size))
                    {
                        size = 0;
                    }
                    int count;
                    if (!int.TryParse(entry?.Attributes?["count"]?.Value ?? string.Empty, out count))
                    {
                        count = 0;
                    }
                    RegisterMapEntry reg = new RegisterMapEntry(name, size, count);
                    // Entries are appended in document order, and this method does not clear
                    // MemMap first, so calling it twice adds each entry twice.
                    MemMap.Add(reg);
                }
            }
        }

        /// <summary>
        /// Records one flag per local I/O pin for each Pin child. The stored value is true whenever
        /// the pin's dir attribute is anything other than "Spare", including when dir is missing.
        /// Nodes with other names, and pins whose id is not an integer, are ignored.
        /// </summary>
        private void LoadLocalIoConfigXml(XmlNodeList localionodes)
        {
            foreach (XmlNode local in localionodes)
            {
                foreach (XmlNode node in local.ChildNodes)
                {
                    switch ((node?.Name ?? string.Empty))
                    {
                        case "Pin":
                            int index;
                            if (int.TryParse(node.Attributes?["id"]?.Value ?? string.Empty, out index))
                            {
                                // Pin ids 0–15 map straight to slots 0–15, and ids 32–47 are
                                // shifted down by 16 into slots 16–31. For example, id 5 lands in
                                // slot 5 and id 40 in slot 24.
                                LocalIoConfigDisabled[((index < 16) ? (index - 0) : ((((index >= 32) && (index < 48)) ? (index - 16) : 0)))] = (node.Attributes?["dir"]?.Value ?? string.Empty) != "Spare";
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Hides and disables the development-only menu entries, then walks every tab page to lock
        /// its controls. MainForm_Load calls it once a missing compiler has switched the editor to
        /// user mode.
        /// </summary>
        private void DisableDevFeatures()
        {
            NewProjectMenuItem.Enabled = false;
            NewProjectMenuItem.Visible = false;
            EditMenu.Enabled = false;
            EditMenu.Visible = false;
            BuildProjectMenuItem.Enabled = false;
            BuildProjectMenuItem.Visible = false;
            DownloadProjectMenuItem.Enabled = false;
            DownloadProjectMenuItem.Visible = false;
            ProjectMenuSeparator.Enabled = false;
            ProjectMenuSeparator.Visible = false;
            ModifyKSPFileMenuItem.Enabled = false;
            ModifyKSPFileMenuItem.Visible = false;
            ProjectMenuSeparator2.Enabled = false;
            ProjectMenuSeparator2.Visible = false;
            // The drive info tab only disables its direct children whose names contain "Ver" or
            // "Rev", without recursing. The motion editor tab uses its own disable list and every
            // other tab uses the default one; DefaultControlRo supplies the read-only types in
            // both cases.
            foreach (TabPage page in MainTabContainer.TabPages)
            {
                switch (page.Name)
                {
                    case "DriveInfoTab":
                        foreach (Control field in page.Controls)
                        {
                            if (field.Name.Contains("Ver") || field.Name.Contains("Rev"))
                            {
                                // Setting Enabled through reflection works for any child here,
                                // because every Control has an Enabled property.
                                field.GetType().GetProperty("Enabled").SetValue(field, false, null);
                            }
                        }
                        break;
                    case "MotionEditorTab":
                        DisableNestedControls(page, DefaultControlRo, MotionTabControlDisable);
                        break;
                    default:
                        DisableNestedControls(page, DefaultControlRo, DefaultControlDisable);
                        break;
                }
            }
        }

        /// <summary>
        /// Recursively applies restrictions to c and every descendant. If c's exact runtime type
        /// appears in ro, its ReadOnly property is set to true; if it appears in en, its Enabled
        /// property is set to false. The match uses Type equality, so a subclass of a listed type
        /// is not affected, and a type listed in both arrays gets both changes.
        /// </summary>
        private void DisableNestedControls(Control c, Type[] ro, Type[] en)
        {
            foreach (Type control in ro)
            {
                if (control == c.GetType())
                {
                    try
                    {
                        // GetProperty returns null when the property does not exist, and calling
                        // SetValue on that null throws; the catch below turns this into a no-op.
                        c.GetType().GetProperty("ReadOnly").SetValue(c, true, null);
                    }
                    catch (Exception)
                    {
                        // If there's no ReadOnly field to set, ignore.
                    }
                    break;
                }
            }
            foreach (Type control in en)
            {
                if (control == c.GetType())
                {
                    try
                    {
                        c.GetType().GetProperty("Enabled").SetValue(c, false, null);
                    }
                    catch (Exception)
                    {
                        // If there's no Enabled field to set, ignore.
                    }
                    break;
                }
            }
            // Recursion continues into the children even when c matched neither list, so
            // containers such as panels still pass the restrictions down to nested fields.
            foreach (Control child in c.Controls)
            {
                DisableNestedControls(child, ro, en);
            }
        }

        /// <summary>
        /// Copies the embedded resource named "SD3UserProgramEditor." plus filename into the
        /// application-data subfolder. It writes only if the file is absent or overwrite is true.
        /// FileMode.Create truncates any existing file, so an overwrite replaces the whole
        /// contents. MainForm_Load passes overwrite = true, so the setup and default project files
        /// are rewritten from the resources on every start.
        /// </summary>
        private void WriteDefaultFile(string filename, bool overwrite = false)
        {
            if (!Directory.Exists(Environment.ExpandEnvironmentVariables(PreferencesDir)))
            {
                Directory.CreateDirectory(Environment.ExpandEnvironmentVariables(PreferencesDir));
            }
            if (!File.Exists(Environment.ExpandEnvironmentVariables(@"%APPDATA%\Knight\" + filename)) || overwrite)
            {
                using (StreamReader reader = InternalFileStream("SD3UserProgramEditor." + filename))
                {
                    using (StreamWriter writer = new StreamWriter(new FileStream(Environment.ExpandEnvironmentVariables(@"%APPDATA%\Knight\" + filename), FileMode.Create, FileAccess.ReadWrite)))
                    {
                        writer.Write(reader.ReadToEnd());
                    }
                }
            }
        }

        /////////////////////////////////////////////////////////////////// Form Events

        private void MainForm_Load(object sender, EventArgs e)
        {
            // In the designer the form is only being drawn, so none of the file or device work
            // below runs.
            if (DesignMode)
            {
                return;
            }
            try
            {
                // When the preferences file is not in the application-data subfolder,
                // PreferencesFile is pointed at a path directly under %APPDATA% before loading.
                if (!File.Exists(Environment.ExpandEnvironmentVariables(@"%APPDATA%\Knight\EditorPreferences.xml")))
                {
                    PreferencesFile = @"%APPDATA%\EditorPreferences.xml";
                }
                Preferences.LoadPreferenceFile(PreferencesFile);
            }
            catch(Exception)
            {
                // If loading fails, a fresh preferences file is created at the same path and
                // loaded. If that also fails, the method only warns and carries on with whatever
                // Preferences already holds.
                try
                {
                    EditorPreferences.NewPreferenceFile(PreferencesFile);
                    Preferences.LoadPreferenceFile(PreferencesFile);
                }
                catch(Exception)
                {
                    MessageBox.Show("Unable to create or load user preferences file. No changes to preferences will be saved.", "Could not create file.", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }

            OtherCodeEditor.Theme = Preferences.Theme;

            // The first command-line argument, when present, is the project to open. Otherwise
            // ProjectLocation stays empty, which later marks the project as new.
            if (args.Length > 0)
            {
                ProjectLocation = args[0];
            }
            else
            {
                ProjectLocation = string.Empty;
            }
            try
            {
                // The setup XML must be written before the three loaders below run, because each
                // of them reads the application-data copy rather than the embedded resource.
                WriteDefaultFile(@"SD3Setup_V4.xml", true);
                WriteDefaultFile(@"UserProgram_V4.prj", true);
                templates = MotionTemplate.LoadMotionTemplates(Environment.ExpandEnvironmentVariables(@"%APPDATA%\Knight\SD3Setup_V4.xml"));
                motiontypes = MotionType.LoadMotionTypes(Environment.ExpandEnvironmentVariables(@"%APPDATA%\Knight\SD3Setup_V4.xml"));
                LoadSettingsXmlFile(Environment.ExpandEnvironmentVariables(@"%APPDATA%\Knight\SD3Setup_V4.xml"));
                // A missing or unconfigured compiler switches the editor into user mode, where
                // development menus are hidden and controls are locked.
                if ((compilerpath == string.Empty) || !File.Exists(compilerpath))
                {
                    UserMode = true;
                    DisableDevFeatures();
                }
                // In user mode with no project given, Yes uploads from the device, No calls
                // OpenProject with an empty path, and Cancel does neither. Any path that leaves
                // ProjectLocation empty ends in Close.
                if (UserMode && (ProjectLocation == string.Empty))
                {
                    DialogResult result = MessageBox.Show("Upload project from device?", "Upload?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        UploadProject();
                    }
                    else if (result == DialogResult.No)
                    {
                        OpenProject("");
                    }
                    if (ProjectLocation == string.Empty)
                    {
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while writing or reading the configuration files is reported, and
                // the form is asked to close.
                MessageBox.Show("An error occurred while trying to open the configuration files:\n" + ex.Message + "\n\nPlease re-install your software.", "Unrecoverable Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
            // NewProject is decided after the prompts above, so a project uploaded or opened there
            // counts as existing. FormClosing uses this flag to choose between saving in place and
            // SaveAs.
            NewProject = ProjectLocation == string.Empty;

            if ((ProjectLocation != string.Empty) && !File.Exists(ProjectLocation))
            {
                MessageBox.Show("Unable to load the selected file.\n\nLoading default project.", "Project load error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // The project stream is chosen in this order: the requested file if it exists, else
            // the default project in the application-data folder, else the copy embedded in the
            // assembly. For example, a bad command-line path shows the error above and then loads
            // the application-data default.
            using (StreamReader projectstream = (ProjectLocation != string.Empty) && File.Exists(ProjectLocation) ? ExternalFileStream(ProjectLocation) : (File.Exists(Environment.ExpandEnvironmentVariables(@"%APPDATA%\Knight\UserProgram_V4.prj"))) ? ExternalFileStream(@"%APPDATA%\Knight\UserProgram_V4.prj") : InternalFileStream(@"SD3UserProgramEditor.UserProgram_V4.prj"))
            {
                LoadProject(projectstream);
            }
            // Add all macro keywords to the special symbols list, and the servo
            // variables and default bools to the predefined variables,
            // so that the text will highlight as known.
            CParsing.SpecialSymbols.AddRange(MacroNames);
            CParsing.PredefinedVariables.AddRange(GetServoVars(null));
            CParsing.PredefinedVariables.AddRange(GetDefaultBools());
            // Each Remove call drops one occurrence of the literal "0" or "1" from the predefined
            // list, so those bare values are not listed as predefined variables.
            CParsing.PredefinedVariables.Remove("0");
            CParsing.PredefinedVariables.Remove("1");
            UpdateVarMenu();
            // The fault-bit column is refilled with bits 0 to 3839 as text, 3839 choices in all
            // since 1280 is skipped.
            colSeqFaultBit.Items.Clear();
            for (int item = 0; item < 3840; item++)
            {
                // Bit 1280 is reserved.
                if (item != 1280)
                {
                    colSeqFaultBit.Items.Add(item.ToString());
                }
            }
            // Changed is reset only after loading and list filling finish, so values set during
            // startup do not count as user edits. The grid handlers below ignore events until
            // StartingUp is false.
            Changed = false;
            StartingUp = false;
            // Set the IP address selector to the default address.
            ip.IPAddress = setupinf.Sections["DriveInfo"].Items["ip"].Content;
        }

        /// <summary>
        /// Restores the free-form code editor text from the Custom value of the OtherCode section,
        /// where it is held as Base64 of UTF-8 bytes. The stored text may lack trailing '='
        /// padding, so '=' is appended until the length is a multiple of four; a 10-character value
        /// becomes 12 characters. If setupinf, the section or the value is missing, the editor is
        /// emptied.
        /// </summary>
        private void LoadOtherCode()
        {
            Section code = null;
            Value codevalue = null;
            if ((setupinf != null) && setupinf.TryGetSection("OtherCode", out code) && code.TryGetValue("Custom", out codevalue))
            {
                string base64 = codevalue.Content;
                while ((base64.Length % 4) != 0)
                {
                    base64 += "=";
                }
                OtherCodeEditor.Code = Encoding.UTF8.GetString(Convert.FromBase64String(base64));
            }
            else
            {
                OtherCodeEditor.Code = string.Empty;
            }
        }

        /// <summary>
        /// Keeps the wizard buttons in step with the selected tab. The first tab disables Previous,
        /// the last tab relabels Next as Finish, and any tab in between shows Next with Previous
        /// enabled. With a single tab, index 0 is also the last, but the first branch wins, so the
        /// button reads Next.
        /// </summary>
        private void MainTabContainer_SelectedIndexChanged(object sender, EventArgs e)
        {

            if (MainTabContainer.SelectedIndex == 0)
            {
                GoToNextTab.Text = "Next";
                GoToPreviousTab.Enabled = false;
            }
            else if (MainTabContainer.SelectedIndex == (MainTabContainer.TabPages.Count - 1))
            {
                GoToNextTab.Text = "Finish";
                GoToPreviousTab.Enabled = true;
            }
            else
            {
                GoToNextTab.Text = "Next";
                GoToPreviousTab.Enabled = true;
            }
        }

        private void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Only outside user mode does closing offer to save; in user mode the form closes
            // without any prompt.
            if (!UserMode)
            {
                CommitAllDgvChanges();
                DialogResult result;
                if (Changed)
                {
                    result = PromptForSave();
                }
                else
                {
                    // Ignore stands for nothing to save. It matches neither check below, so the
                    // close simply proceeds.
                    result = DialogResult.Ignore;
                }
                // Cancel stops the close and clears ShuttingDown. No matches neither branch, so
                // the form closes without saving.
                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    ShuttingDown = false;
                }
                else if (result == DialogResult.Yes)
                {
                    // An existing project is saved back to its own path, while a project that
                    // started with no path goes through SaveAs.
                    if (!NewProject)
                    {
                        SaveAllProjectData(ProjectLocation);
                    }
                    else
                    {
                        SaveAs();
                    }
                }
            }
        }

        /////////////////////////////////////////////////////////////////// Project View Reads and Writes

        private void EnableFloat_CheckedChanged(object sender, EventArgs e)
        {
            // Each option checkbox handler in this block follows the same two steps: mark the
            // project as changed, which FormClosing reads to decide on a save prompt, then call
            // ResyncData.
            Changed = true;
            ResyncData();
        }

        private void LiftBelowFloat_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void EnableActiveDampening_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void EnableAnalogLift_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void EnableAnalogTrigger_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void EnableImpulseLimiting_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void EnablePolynomialCorrection_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void NotchFilter_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void Autotune_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void EnablePayoutMode_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void EnableHeartbeat_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void EnableSlowZone_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void EnableFwdWarning_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void EnableRvsWarning_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void EnableRunStopLog_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void EnableWarningLog_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void EnableMessageLog_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void EnableAccelerometer_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void FloatLcAlwaysConnected_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void LiftLcAlwaysConnected_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void ManualModeOnly_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void RealtimeModbus_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void EnableSecondFloatLc_CheckedChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        /// <summary>
        /// Applies a named hardware preset by setting a fixed group of checkboxes. Each assignment
        /// that changes a box raises that box's CheckedChanged handler above, which also sets
        /// Changed and calls ResyncData. Options a case does not mention, such as EnableFloat, keep
        /// their current state. Only Digital Lift Only, Roller Chain Digital Lift Only and Tractor
        /// clear EnableAccelerometer. Text matching no case changes no box but still marks the
        /// project changed.
        /// </summary>
        private void PresetConfigSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            Changed = true;
            switch (PresetConfigSelector.Text)
            {
                case "Inline Handle":
                    LiftBelowFloat.Checked = false;
                    EnableActiveDampening.Checked = true;
                    EnableAnalogTrigger.Checked = true;
                    EnablePolynomialCorrection.Checked = false;
                    EnableNotchFilter.Checked = false;
                    EnableAutotune.Checked = false;
                    FloatLcAlwaysConnected.Checked = true;
                    LiftLcAlwaysConnected.Checked = true;
                    break;
                case "Fixture Handle w/ Trigger":
                    LiftBelowFloat.Checked = true;
                    EnableActiveDampening.Checked = true;
                    EnableAnalogTrigger.Checked = true;
                    EnablePolynomialCorrection.Checked = false;
                    EnableNotchFilter.Checked = false;
                    EnableAutotune.Checked = false;
                    FloatLcAlwaysConnected.Checked = true;
                    LiftLcAlwaysConnected.Checked = false;
                    break;
                case "Fixture Handle w/o Trigger":
                    LiftBelowFloat.Checked = true;
                    EnableActiveDampening.Checked = true;
                    EnableAnalogTrigger.Checked = false;
                    EnablePolynomialCorrection.Checked = false;
                    EnableNotchFilter.Checked = false;
                    EnableAutotune.Checked = false;
                    FloatLcAlwaysConnected.Checked = true;
                    LiftLcAlwaysConnected.Checked = false;
                    break;
                case "Digital Lift Only":
                    LiftBelowFloat.Checked = false;
                    EnableActiveDampening.Checked = true;
                    EnableAnalogTrigger.Checked = false;
                    EnablePolynomialCorrection.Checked = false;
                    EnableNotchFilter.Checked = false;
                    EnableAutotune.Checked = false;
                    EnableAccelerometer.Checked = false;
                    FloatLcAlwaysConnected.Checked = true;
                    LiftLcAlwaysConnected.Checked = false;
                    break;
                case "Roller Chain Inline Handle":
                    LiftBelowFloat.Checked = false;
                    EnableActiveDampening.Checked = true;
                    EnableAnalogTrigger.Checked = true;
                    EnablePolynomialCorrection.Checked = false;
                    EnableNotchFilter.Checked = false;
                    EnableAutotune.Checked = false;
                    FloatLcAlwaysConnected.Checked = false;
                    LiftLcAlwaysConnected.Checked = false;
                    break;
                case "Roller Chain Fixture Handle w/ Trigger":
                    LiftBelowFloat.Checked = true;
                    EnableActiveDampening.Checked = true;
                    EnableAnalogTrigger.Checked = true;
                    EnablePolynomialCorrection.Checked = false;
                    EnableNotchFilter.Checked = false;
                    EnableAutotune.Checked = false;
                    FloatLcAlwaysConnected.Checked = false;
                    LiftLcAlwaysConnected.Checked = false;
                    break;
                case "Roller Chain Fixture Handle w/o Trigger":
                    LiftBelowFloat.Checked = true;
                    EnableActiveDampening.Checked = true;
                    EnableAnalogTrigger.Checked = false;
                    EnablePolynomialCorrection.Checked = false;
                    EnableNotchFilter.Checked = false;
                    EnableAutotune.Checked = false;
                    FloatLcAlwaysConnected.Checked = false;
                    LiftLcAlwaysConnected.Checked = false;
                    break;
                case "Roller Chain Digital Lift Only":
                    LiftBelowFloat.Checked = false;
                    EnableActiveDampening.Checked = true;
                    EnableAnalogTrigger.Checked = false;
                    EnablePolynomialCorrection.Checked = false;
                    EnableNotchFilter.Checked = false;
                    EnableAutotune.Checked = false;
                    EnableAccelerometer.Checked = false;
                    FloatLcAlwaysConnected.Checked = false;
                    LiftLcAlwaysConnected.Checked = false;
                    break;
                case "Tractor":
                    // Tractor is the only preset that clears EnableActiveDampening.
                    LiftBelowFloat.Checked = false;
                    EnableActiveDampening.Checked = false;
                    EnableAnalogTrigger.Checked = false;
                    EnablePolynomialCorrection.Checked = false;
                    EnableNotchFilter.Checked = false;
                    EnableAutotune.Checked = false;
                    EnableAccelerometer.Checked = false;
                    FloatLcAlwaysConnected.Checked = true;
                    LiftLcAlwaysConnected.Checked = false;
                    break;
                default:
                    break;
            }
        }
        /////////////////////////////////////////////////////////////////// Drive Info Reads and Writes

        private void IpAddressBox_TextChanged(object sender, EventArgs e)
        {
            // The drive info text boxes follow the same pattern as the checkboxes, marking the
            // project changed and calling ResyncData on every text change.
            Changed = true;
            ResyncData();
        }

        private void SubnetMaskBox_TextChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void GatewayAddressBox_TextChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void DriveNameBox_TextChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void UserRevMajorBox_TextChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void UserRevMinorBox_TextChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        private void FileUpdateCounterBox_TextChanged(object sender, EventArgs e)
        {
            Changed = true;
            ResyncData();
        }

        /// <summary>
        /// Remembers the remote's name before the user edits a row, so that CellValueChanged can
        /// rename every use of the old name once the new one is known. The name is read from column
        /// 0 whichever column is being edited.
        /// </summary>
        private void RemoteConnectionConfig_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // When GetMutex returns false, nothing is recorded and PreviousRemoteName keeps its
            // earlier value.
            if (Synchronization.Mutex.GetMutex(ref UpdateMutex))
            {
                try
                {
                    if ((setupinf != null) && !StartingUp)
                    {
                        PreviousRemoteName = RemoteConnectionConfig.Rows[e.RowIndex].Cells[0].Value?.ToString() ?? string.Empty;
                    }
                }
                finally
                {
                    Synchronization.Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// Reacts to an edited remote cell. A change in the name column renames the remote across
        /// the project if the new name is acceptable, and every edit then rebuilds the Remote and
        /// RemoteMap sections through UpdateRemotes. Changed is set only when the mutex is
        /// obtained.
        /// </summary>
        private void RemoteConnectionConfig_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (Synchronization.Mutex.GetMutex(ref UpdateMutex))
            {
                Changed = true;
                try
                {
                    if ((setupinf != null) && !StartingUp)
                    {
                        if (e.ColumnIndex == 0)
                        {
                            string text = RemoteConnectionConfig.Rows[e.RowIndex].Cells[e.ColumnIndex].Value?.ToString() ?? string.Empty;
                            // A cleared name is neither validated nor renamed. UpdateRemotes below
                            // then skips that row because its name is blank.
                            if (text != string.Empty)
                            {
                                bool valid = true;
                                // A new name is rejected if it, or the name with ".I" or ".O"
                                // appended, is already in use, or if it is not a valid variable
                                // name. The suffixed forms matter because UpdateRemoteMap
                                // addresses a remote's inputs and outputs under those names.
                                if (!VarNameIsUnused(text, false) || !VarNameIsUnused(text + ".I", false) || !VarNameIsUnused(text + ".O", false) || !CParsing.VarNameIsValid(text, false))
                                {
                                    valid = false;
                                }
                                if (valid)
                                {
                                    // The suffixed forms are renamed before the bare name, first
                                    // in the other-code text and then project-wide. For example,
                                    // renaming R1 to Pump turns R1.I into Pump.I and R1.O into
                                    // Pump.O, then R1 into Pump. ReloadMotionDgv runs only after
                                    // all renames are done.
                                    OtherCodeEditor.Code = TextParsing.ReplaceItemInString(OtherCodeEditor.Code, PreviousRemoteName + ".I", text + ".I");
                                    ProjectWideVarReplace(PreviousRemoteName + ".I", text + ".I");
                                    OtherCodeEditor.Code = TextParsing.ReplaceItemInString(OtherCodeEditor.Code, PreviousRemoteName + ".O", text + ".O");
                                    ProjectWideVarReplace(PreviousRemoteName + ".O", text + ".O");
                                    OtherCodeEditor.Code = TextParsing.ReplaceItemInString(OtherCodeEditor.Code, PreviousRemoteName, text);
                                    ProjectWideVarReplace(PreviousRemoteName, text);
                                    ReloadMotionDgv();
                                }
                                else
                                {
                                    // A rejected name is put back to the name captured in
                                    // CellBeginEdit. This write happens while UpdateMutex is still
                                    // held by this handler.
                                    RemoteConnectionConfig[e.ColumnIndex, e.RowIndex].Value = PreviousRemoteName;
                                }
                            }
                        }
                        UpdateRemotes();
                    }
                }
                finally
                {
                    Synchronization.Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        /// <summary>
        /// After the user deletes a row, the Remote and RemoteMap sections are rebuilt from the
        /// rows that remain.
        /// </summary>
        private void RemoteConnectionConfig_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            if (Synchronization.Mutex.GetMutex(ref UpdateMutex))
            {
                Changed = true;
                try
                {
                    if ((setupinf != null) && !StartingUp)
                    {
                        UpdateRemotes();
                    }
                }
                finally
                {
                    Synchronization.Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }

        // This function combines the cells of the remote table into the string
        // that is expected to be written to the INF file.
        private string RemoteString(int index)
        {
            // Column 1 is normalised through S2B and B2S, with an empty cell read as "False".
            // Columns 2 to 8 are passed as text (empty when null), followed by a trailing empty
            // field. Column 0, the name, is left out because UpdateRemotes uses it as the key of
            // the INF value.
            return ConcatString(TextParsing.B2S(TextParsing.S2B(RemoteConnectionConfig.Rows[index].Cells[1].Value?.ToString() ?? "False")),
                RemoteConnectionConfig.Rows[index].Cells[2].Value?.ToString() ?? string.Empty, 
                RemoteConnectionConfig.Rows[index].Cells[3].Value?.ToString() ?? string.Empty, 
                RemoteConnectionConfig.Rows[index].Cells[4].Value?.ToString() ?? string.Empty, 
                RemoteConnectionConfig.Rows[index].Cells[5].Value?.ToString() ?? string.Empty, 
                RemoteConnectionConfig.Rows[index].Cells[6].Value?.ToString() ?? string.Empty, 
                string.Empty + (RemoteConnectionConfig.Rows[index].Cells[7].Value?.ToString() ?? string.Empty),
                RemoteConnectionConfig.Rows[index].Cells[8].Value?.ToString() ?? string.Empty, 
                string.Empty);
        }

        /// <summary>
        /// Rebuilds the Remote section of setupinf from the grid, creating the section if it is
        /// absent, then refreshes the I/O map. The section is cleared first, so rows that no longer
        /// exist disappear from it.
        /// </summary>
        private void UpdateRemotes()
        {
            Section remote = null;
            if (!setupinf.TryGetSection("Remote", out remote))
            {
                remote = new Section("Remote");
                setupinf.Sections.Add(remote);
            }
            Changed = true;
            remote.Items.Clear();
            Value value = null;
            // The last grid row is left out as the blank new-entry row, and rows with an empty
            // name are skipped.
            for (int i = 0; i < RemoteConnectionConfig.Rows.Count - 1; i++)
            {
                if ((RemoteConnectionConfig.Rows[i].Cells[0].Value == null) || (RemoteConnectionConfig.Rows[i].Cells[0].Value.ToString() == string.Empty))
                {
                    continue;
                }

                string id = RemoteConnectionConfig.Rows[i].Cells[0].Value?.ToString() ?? string.Empty;
                // Because the section was just cleared, a match here only happens when an earlier
                // row used the same name. The later row's settings then replace the earlier ones.
                if (remote.TryGetValue(id, out value))
                {
                    value.Content = RemoteString(i);
                }
                else
                {
                    value = new Value(RemoteConnectionConfig.Rows[i].Cells[0].Value.ToString(), RemoteString(i));
                    remote.Items.Add(value);
                }
            }
            UpdateRemoteMap();
        }

        /// <summary>
        /// Rebuilds the RemoteIoMap grid and the RemoteMap section for every named remote. Each
        /// remote contributes a name.I value and a name.O value, whose content lists one mapped
        /// bool per bit separated by '\x7F'. Existing mappings are kept when the remote already has
        /// an entry. At the end the section holds only the values gathered here, so entries for
        /// remotes no longer in the grid are dropped.
        /// </summary>
        private void UpdateRemoteMap()
        {
            RemoteIoMap.Rows.Clear();
            Changed = true;
            int index = 0;
            Section section = null;
            if (!setupinf.TryGetSection("RemoteMap", out section))
            {
                section = new Section("RemoteMap");
                setupinf.Sections.Add(section);
            }
            List<Value> remotelist = new List<Value>();
            Value value = null;
            for (int remote = 0; remote < RemoteConnectionConfig.Rows.Count - 1; remote++)
            {
                string name = RemoteConnectionConfig.Rows[remote].Cells[0].Value?.ToString() ?? string.Empty;
                if (name != string.Empty)
                {
                    int inputs;
                    // Columns 6 and 8 hold the input and output counts, and missing or non-numeric
                    // values count as 0. The multiplication by 8 turns each count into a number of
                    // bit rows; for example, 2 in column 6 gives 16 input rows.
                    if (!int.TryParse(RemoteConnectionConfig.Rows[remote].Cells[6].Value?.ToString() ?? "0", out inputs))
                    {
                        inputs = 0;
                    }
                    int outputs;
                    if (!int.TryParse(RemoteConnectionConfig.Rows[remote].Cells[8].Value?.ToString() ?? "0", out outputs))
                    {
                        outputs = 0;
                    }
                    inputs *= 8;
                    outputs *= 8;
                    if (!section.TryGetValue(name + ".I", out value))
                    {
                        value = new Value(RemoteConnectionConfig.Rows[remote].Cells[0].Value.ToString() + ".I", string.Empty);
                    }
                    remotelist.Add(value);
                    // A new or empty mapping is filled with one RemoteUnmapped per bit, joined by
                    // '\x7F'. For 3 bits, the loop adds two entries each followed by a separator
                    // and the next line adds the third without one. For 0 bits the content stays
                    // empty.
                    if (value.Content == string.Empty)
                    {
                        string content = string.Empty;
                        for (int Item = 0; Item < (inputs - 1); Item++)
                        {
                            content += RemoteUnmapped + '\x7F';
                        }
                        content += (inputs > 0) ? RemoteUnmapped : string.Empty;
                        value.Content = content;
                    }
                    string[] ItemList = value.Content.Split('\x7F');

                    // Each input bit gets a row whose third cell is a fresh combo box listing
                    // RemoteUnmapped plus the current bool variables. If the stored list is
                    // shorter than the bit count, the extra rows show RemoteUnmapped and the
                    // stored content is extended to match; 8 stored entries with 16 bits gain 8
                    // unmapped entries. A longer stored list keeps its surplus entries, but no
                    // rows are shown for them.
                    for (int Item = 0; Item < inputs; Item++)
                    {
                        DataGridViewRow row = new DataGridViewRow();
                        RemoteIoMap.Rows.Add(row);
                        RemoteIoMap.Rows[index].Cells[0].Value = RemoteConnectionConfig.Rows[remote].Cells[0].Value.ToString() + ".I";
                        RemoteIoMap.Rows[index].Cells[1].Value = Item.ToString();
                        DataGridViewComboBoxCell BoolCell = new DataGridViewComboBoxCell();
                        BoolCell.Items.Add(RemoteUnmapped);
                        BoolCell.Items.AddRange(GetBoolVars());
                        RemoteIoMap.Rows[index].Cells[2] = BoolCell;
                        RemoteIoMap.Rows[index].Cells[2].Value = (Item < ItemList.Length) ? ItemList[Item] : RemoteUnmapped;
                        if (Item > (ItemList.Length - 1))
                        {
                            value.Content += '\x7F' + RemoteUnmapped;
                        }
                        index++;
                    }

                    // The output mapping is looked up the same way as the inputs, under the
                    // remote's name with ".O" appended.
                    if (!section.TryGetValue(RemoteConnectionConfig.Rows[remote].Cells[0].Value.ToString() + ".O", out value))
                    {
                        value = new Value(RemoteConnectionConfig.Rows[remote].Cells[0].Value.ToString() + ".O", string.Empty);
                    }
                    remotelist.Add(value);
                    if (value.Content == string.Empty)
                    {
                        string content = string.Empty;
                        for (int Item = 0; Item < (outputs - 1); Item++)
                        {
                            content += RemoteUnmapped + '\x7F';
                        }
                        content += (outputs > 0) ? RemoteUnmapped : string.Empty;
                        value.Content = content;
                    }
                    ItemList = value.Content.Split('\x7F');

                    // UpdateVarLists runs before the output rows are built. Unlike the input rows,
                    // output rows keep the column's own cell type and only receive a value.
                    UpdateVarLists();
                    for (int Item = 0; Item < outputs; Item++)
                    {
                        DataGridViewRow row = new DataGridViewRow();
                        RemoteIoMap.Rows.Add(row);
                        RemoteIoMap.Rows[index].Cells[0].Value = RemoteConnectionConfig.Rows[remote].Cells[0].Value.ToString() + ".O";
                        RemoteIoMap.Rows[index].Cells[1].Value = Item.ToString();
                        RemoteIoMap.Rows[index].Cells[2].Value = (Item < ItemList.Length) ? ItemList[Item] : RemoteUnmapped;
                        if (Item > (ItemList.Length - 1))
                        {
                            value.Content += '\x7F' + RemoteUnmapped;
                        }
                        index++;
                    }
                }
            }

            // The section is cleared and refilled from remotelist, which holds both values of
            // every named remote in grid order.
            section.Items.Clear();
            section.Items.AddRange(remotelist.ToArray());
        }

        /// <summary>
        /// Deletes every grid row that has at least one selected cell, skipping the new-entry row,
        /// then rebuilds the Remote sections. Each row index is recorded once, since several
        /// selected cells can share a row.
        /// </summary>
        private void DeleteRemoteConnection_Click(object sender, EventArgs e)
        {
            if (Synchronization.Mutex.GetMutex(ref UpdateMutex))
            {
                try
                {
                    Changed = true;
                    DataGridViewSelectedCellCollection cells = RemoteConnectionConfig.SelectedCells;
                    List<int> rows = new List<int>();
                    foreach (DataGridViewCell cell in cells)
                    {
                        if (!rows.Contains(cell.RowIndex))
                        {
                            rows.Add(cell.RowIndex);
                        }
                    }
                    // Remove from the bottom up so earlier removals don't shift later indexes.
                    rows.Sort();
                    rows.Reverse();
                    for (int row = 0; row < rows.Count; row++)
                    {
                        if (!RemoteConnectionConfig.Rows[rows[row]].IsNewRow)
                        {
                            RemoteConnectionConfig.Rows.Remove(RemoteConnectionConfig.Rows[rows[row]]);
                        }
                    }
                    UpdateRemotes();
                }
                finally
                {
                    Synchronization.Mutex.ReleaseMutex(ref UpdateMutex);
                }
            }
        }
    }
}
