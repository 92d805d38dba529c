using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using inf;

namespace SD3UserProgramEditor
{
    /// <summary>
    /// What the Build, Set Drive IP/Name, Import/Export and Update KSP File commands write: the
    /// output folder the build packs (BuildProject copies its files into the drive archive), the
    /// configuration files and the KSP device.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Import/Export

        /// <summary>
        /// The sections Import/Export All carries: the I/O, the motions and the retain vars (the
        /// Retain Vars export is read back through Import All).
        /// </summary>
        private static readonly string[] AllConfigSections = new string[] { "Local", "Remote", "RemoteMap", "Motions", "RetainVars" };

        /// <summary>
        /// Writes copies of the named sections of the project to an inf file.
        /// </summary>
        private void ExportSections(string filename, params string[] names)
        {
            CommitAllDgvChanges();
            SyncRetainVars();
            Inf export = new Inf();
            foreach (string name in names)
            {
                Inf.Section s;
                if (setupinf.TryGetSection(name, out s)) export.Sections.Add(s);
            }
            using (StreamWriter writer = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write)))
            {
                export.SaveInf(writer);
            }
        }

        /// <summary>
        /// Puts the items of the named sections of an inf file (an export or a whole project)
        /// into the project: an item replaces the one of the same name, others are added.
        /// </summary>
        private void ImportSections(string filename, params string[] names)
        {
            Inf import = new Inf();
            using (StreamReader reader = ExternalFileStream(filename))
            {
                import.LoadInf(reader);
            }
            foreach (string name in names)
            {
                Inf.Section from, to;
                if (!import.TryGetSection(name, out from)) continue;
                if (!setupinf.TryGetSection(name, out to))
                {
                    to = new Inf.Section(name);
                    setupinf.Sections.Add(to);
                }
                foreach (Inf.Value v in from.Items)
                {
                    Inf.Value old;
                    if (to.TryGetValue(v.Name, out old)) old.Content = v.Content;
                    else to.Items.Add(v);
                }
                Changed = true;
            }
        }

        private void ImportAllConfig(string filename) { ImportSections(filename, AllConfigSections); }
        private void ImportMotionConfig(string filename) { ImportSections(filename, "Motions"); }
        private void ImportLocalIoConfig(string filename) { ImportSections(filename, "Local"); }
        private void ImportRemoteIoConfig(string filename) { ImportSections(filename, "Remote", "RemoteMap"); }
        private void ExportAllConfig(string filename) { ExportSections(filename, AllConfigSections); }
        private void ExportLocalIoConfig(string filename) { ExportSections(filename, "Local"); }
        private void ExportRemoteIoConfig(string filename) { ExportSections(filename, "Remote", "RemoteMap"); }
        private void ExportRetainVarConfig(string filename) { ExportSections(filename, "RetainVars"); }

        #endregion

        #region Build output

        /// <summary>
        /// The proximity inputs the motions wait on (fields 5 and 13 of a motion) that no input
        /// point and no code sets. Asks whether to build anyway: No stops the build.
        /// </summary>
        private DialogResult CheckForUnmappedProxes()
        {
            List<string> unmapped = new List<string>();
            Inf.Section s;
            if (setupinf.TryGetSection("Motions", out s))
            {
                foreach (Inf.Value v in s.Items)
                {
                    string[] f = v.Content.Split('\x7F');
                    foreach (int i in new int[] { 5, 13 })
                    {
                        string prox = Field(f, i).Trim();
                        if (!InputUnassigned(prox) && Parsing.CParsing.VarNameIsValid(prox, true) && !InputMapped(prox) && !unmapped.Contains(prox))
                        {
                            unmapped.Add(prox);
                        }
                    }
                }
            }
            if (unmapped.Count == 0)
            {
                return DialogResult.OK;
            }
            return MessageBox.Show("These proximity switches are not mapped to an input:\n\n" + string.Join("\n", unmapped.ToArray()) + "\n\nBuild anyway?", "Unmapped proximity switches", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Makes the output folder of the project folder.
        /// </summary>
        private void GenerateDirectories(string dir)
        {
            Directory.CreateDirectory(dir + @"\output");
        }

        private string DriveInfoValue(string key)
        {
            Inf.Section s;
            Inf.Value v;
            return setupinf.TryGetSection("DriveInfo", out s) && s.TryGetValue(key, out v) ? v.Content : string.Empty;
        }

        private bool OptionValue(string key)
        {
            Inf.Section s;
            Inf.Value v;
            return setupinf.TryGetSection("Options", out s) && s.TryGetValue(key, out v) && Parsing.TextParsing.S2B(v.Content);
        }

        private static void WriteOutputFile(string path, string text)
        {
            // The drive reads these as Linux text files.
            File.WriteAllText(path, text.Replace("\r\n", "\n"), new UTF8Encoding(false));
        }

        /// <summary>
        /// output\network.conf: the drive's address settings from the Drive Info tab.
        /// </summary>
        private void GenerateDriveIpFile(string dir)
        {
            SyncDriveInfo();
            WriteOutputFile(dir + @"\output\network.conf",
                "IPADDR=" + DriveInfoValue("ip") + "\n" +
                "NETMASK=" + DriveInfoValue("subnet") + "\n" +
                "GATEWAY=" + DriveInfoValue("gateway") + "\n");
        }

        /// <summary>
        /// output\settings.3conf: the drive's name.
        /// </summary>
        private void GenerateDriveNameFile(string dir)
        {
            SyncDriveInfo();
            WriteOutputFile(dir + @"\output\settings.3conf", "[Drive]\nName=" + DriveInfoValue("name") + "\n");
        }

        /// <summary>
        /// Writes every file BuildProject packs: the drive data files, the shell scripts, the
        /// project copy the drive serves back (Upload) and user_program.c, which the compiler
        /// named in the settings XML builds into output\user_program.
        /// </summary>
        private void GenerateConfig(string dir)
        {
            string output = dir + @"\output\";
            GenerateDirectories(dir);
            // The drive serves the project back from its web folder: only this project's file.
            foreach (string old in Directory.GetFiles(output, "*.prj")) File.Delete(old);
            File.Copy(ProjectLocation, output + new FileInfo(ProjectLocation).Name, true);

            // The Drive Info tab as the project holds it (SaveAllProjectData synced it): key=value.
            StringBuilder info = new StringBuilder();
            Inf.Section s;
            if (setupinf.TryGetSection("DriveInfo", out s))
            {
                foreach (Inf.Value v in s.Items) info.Append(v.Name + "=" + v.Content + "\n");
            }
            WriteOutputFile(output + "DriveInfo.dat", info.ToString());

            // Heartbeat: on or off, then each remote device that is watched: name ip port.
            StringBuilder heartbeat = new StringBuilder("enabled=" + (OptionValue("EnableHeartbeat") ? "1" : "0") + "\n");
            if (setupinf.TryGetSection("Remote", out s))
            {
                foreach (Inf.Value v in s.Items)
                {
                    string[] f = v.Content.Split('\x7F');
                    if (Parsing.TextParsing.S2B(Field(f, 0, "False")))
                    {
                        heartbeat.Append(v.Name + " " + Field(f, 1) + " " + Field(f, 2) + "\n");
                    }
                }
            }
            WriteOutputFile(output + "HeartBeat.dat", heartbeat.ToString());

            // The web page's fault, warning and message texts: number TAB text.
            StringBuilder desc = new StringBuilder();
            foreach (DataGridView table in new DataGridView[] { UserFaultTable, UserWarningTable, UserMessageTable })
            {
                foreach (DataGridViewRow row in table.Rows)
                {
                    desc.Append((row.Cells[0].Value?.ToString() ?? string.Empty) + "\t" + (row.Cells[1].Value?.ToString() ?? string.Empty) + "\n");
                }
            }
            WriteOutputFile(output + "UserFaultDesc.txt", desc.ToString());

            GenerateDriveNameFile(dir);

            const string bin = "/opt/DRALAVIA/bin/knight";
            WriteOutputFile(output + "start_servers.sh", "#!/bin/sh\n" + bin + "/startsrv.sh\n");
            WriteOutputFile(output + "kill_servers.sh", "#!/bin/sh\n" + bin + "/stopsrv.sh\n");
            WriteOutputFile(output + "startsrv.sh", "#!/bin/sh\n# Modbus server of the drive, cyclic when RealtimeModbus is on.\n" + bin + "/modbus_server " + (OptionValue("RealtimeModbus") ? "-cyclic" : string.Empty) + " &\n");
            WriteOutputFile(output + "stopsrv.sh", "#!/bin/sh\nkillall modbus_server 2>/dev/null\nexit 0\n");
            WriteOutputFile(output + "start_user_program.sh", "#!/bin/sh\ncd " + bin + "\n./user_program > /dev/null 2>&1 &\n");
            WriteOutputFile(output + "kill_user_program.sh", "#!/bin/sh\nkillall user_program 2>/dev/null\nexit 0\n");
            WriteOutputFile(output + "monitor.sh", "#!/bin/sh\n# Restarts the user program if it stops.\nwhile true; do\n  pidof user_program > /dev/null || " + bin + "/start_user_program.sh\n  sleep 5\ndone\n");
            WriteOutputFile(output + "autostart.sh", "#!/bin/sh\n" + bin + "/start_servers.sh\n" + bin + "/start_user_program.sh\n" + bin + "/monitor.sh &\n");
            WriteOutputFile(output + "user_program_info.sh", "#!/bin/sh\necho \"Name: " + DriveInfoValue("name").Replace("\"", string.Empty) + "\"\necho \"Version: " + DriveInfoValue("ver") + "\"\necho \"Project: " + new FileInfo(ProjectLocation).Name + "\"\n");

            WriteOutputFile(output + "user_program.c", GenerateUserProgram());
        }

        /// <summary>
        /// A name used in code ("Clamp.Work.Clr", "Remote1.I[3]") as one member of nested structs.
        /// </summary>
        private class CodeName
        {
            public string Type = "bool";
            public int Count = 0;
            public SortedDictionary<string, CodeName> Members = new SortedDictionary<string, CodeName>(StringComparer.Ordinal);

            public void Add(string name, string type, int count = 0)
            {
                string[] parts = name.Split(new char[] { '.' }, 2);
                CodeName member;
                if (!Members.TryGetValue(parts[0], out member))
                {
                    member = new CodeName();
                    Members.Add(parts[0], member);
                }
                if (parts.Length > 1) member.Add(parts[1], type, count);
                else
                {
                    member.Type = type;
                    member.Count = count;
                }
            }

            public void Declare(StringBuilder code, string indent, bool retain)
            {
                foreach (KeyValuePair<string, CodeName> m in Members)
                {
                    if (m.Value.Members.Count > 0)
                    {
                        code.Append(indent + "struct {\n");
                        m.Value.Declare(code, indent + "    ", false);
                        code.Append(indent + "} " + m.Key + ";\n");
                    }
                    else
                    {
                        code.Append(indent + (retain ? "RETAIN " : string.Empty) + m.Value.Type + " " + m.Key + (m.Value.Count > 0 ? "[" + m.Value.Count + "]" : string.Empty) + ";\n");
                    }
                }
            }
        }

        /// <summary>
        /// The C source of the user program, on the drive library's knight.h (servo, I/O, macros):
        /// declarations of every project name, then user_cycle, run each cycle: inputs, other bits,
        /// motions, sequence, the other code, outputs.
        /// </summary>
        private string GenerateUserProgram()
        {
            StringBuilder code = new StringBuilder();
            CodeName names = new CodeName();
            CodeName retain = new CodeName();
            Inf.Section s;

            foreach (VarInfo vi in GetProjectVars()) names.Add(vi.VarName, vi.VarType == string.Empty ? "bool" : vi.VarType);
            foreach (VarInfo vi in GetRetainVars()) retain.Add(vi.VarName, "float");
            if (setupinf.TryGetSection("OtherBits", out s))
            {
                foreach (Inf.Value v in s.Items) names.Add(v.Name, "bool");
            }
            List<Inf.Value> motions = new List<Inf.Value>();
            if (setupinf.TryGetSection("Motions", out s))
            {
                foreach (Inf.Value v in s.Items)
                {
                    string type = v.Content.Split('\x7F')[0];
                    motions.Add(v);
                    foreach (string n in MotionStrings(v.Name, type)) names.Add(n, n.EndsWith(".Pre") ? "long" : "bool");
                }
            }
            List<Inf.Value> steps = new List<Inf.Value>();
            string cycletime = "0", cycleend = "1";
            if (setupinf.TryGetSection("Sequence", out s))
            {
                foreach (Inf.Value v in s.Items)
                {
                    if (v.Name == "CycleTime") cycletime = v.Content == string.Empty ? "0" : v.Content;
                    else if (v.Name == "CycleEnd") cycleend = v.Content == string.Empty ? "1" : v.Content;
                    else if (!v.Name.StartsWith("//"))
                    {
                        steps.Add(v);
                        foreach (string m in SeqStrings()) names.Add(v.Name + "." + m, m.StartsWith("Timer") ? "long" : "bool");
                    }
                }
            }
            List<string[]> remotes = new List<string[]>();
            if (setupinf.TryGetSection("Remote", out s))
            {
                foreach (Inf.Value v in s.Items)
                {
                    string[] f = v.Content.Split('\x7F');
                    int inputs, outputs;
                    int.TryParse(Field(f, 5), out inputs);
                    int.TryParse(Field(f, 7), out outputs);
                    names.Add(v.Name + ".I", "bool", Math.Max(inputs, 0) * 8);
                    names.Add(v.Name + ".O", "bool", Math.Max(outputs, 0) * 8);
                    remotes.Add(new string[] { v.Name, Field(f, 0), Field(f, 1), Field(f, 2), Field(f, 3), Field(f, 4), (Math.Max(inputs, 0) * 8).ToString(), Field(f, 6), (Math.Max(outputs, 0) * 8).ToString() });
                }
            }

            code.Append("/* Generated by SD3Setup_V4 from " + new FileInfo(ProjectLocation).Name + ". Do not edit. */\n");
            code.Append("#include \"knight.h\"\n\n");
            code.Append("const char *DriveName = \"" + DriveInfoValue("name").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\";\n");
            code.Append("const char *ProjectVersion = \"" + DriveInfoValue("ver") + "\";\n\n");
            if (setupinf.TryGetSection("Options", out s))
            {
                foreach (Inf.Value v in s.Items) code.Append("const bool Option_" + v.Name + " = " + (Parsing.TextParsing.S2B(v.Content) ? "true" : "false") + ";\n");
            }
            code.Append("\n");
            names.Declare(code, string.Empty, false);
            retain.Declare(code, string.Empty, true);
            code.Append("\nconst REMOTE_T Remotes[] = {\n");
            foreach (string[] r in remotes)
            {
                code.Append("    { \"" + r[0] + "\", " + (Parsing.TextParsing.S2B(r[1]) ? "true" : "false") + ", \"" + r[2] + "\", " + (r[3] == string.Empty ? "0" : r[3]) + ", \"" + r[4] + "\", \"" + r[5] + "\", " + r[0] + ".I, " + r[6] + ", \"" + r[7] + "\", " + r[0] + ".O, " + r[8] + " },\n");
            }
            code.Append("    { 0 }\n};\n\n");

            code.Append("void user_cycle(void)\n{\n");
            code.Append("    /* Local inputs */\n");
            if (setupinf.TryGetSection("Local", out s))
            {
                foreach (Inf.Value v in s.Items)
                {
                    string[] f = v.Content.Split('\x7F');
                    if (f[0] == "In" && !InputUnassigned(Field(f, 1))) code.Append("    " + f[1] + " = DI(" + v.Name + ");\n");
                }
            }
            code.Append("    /* Remote inputs */\n");
            if (setupinf.TryGetSection("RemoteMap", out s))
            {
                foreach (Inf.Value v in s.Items)
                {
                    if (!v.Name.EndsWith(".I")) continue;
                    string[] f = v.Content.Split('\x7F');
                    for (int i = 0; i < f.Length; i++)
                    {
                        if (!InputUnassigned(f[i]) && f[i] != RemoteUnmapped) code.Append("    " + f[i] + " = " + v.Name + "[" + i + "];\n");
                    }
                }
            }
            code.Append("    /* Other bits */\n");
            if (setupinf.TryGetSection("OtherBits", out s))
            {
                foreach (Inf.Value v in s.Items) code.Append("    " + v.Name + " = (" + (v.Content == string.Empty ? "0" : v.Content) + ");\n");
            }
            code.Append("    /* Motions */\n");
            foreach (Inf.Value v in motions)
            {
                string[] f = v.Content.Split('\x7F');
                string[] t = MotionTypeParts(f[0], DefaultMotionString);
                string n = v.Name, w = n + "." + t[0], h = n + "." + t[1];
                string[] targets = new string[] { null, n + ".MtnEnabled", w + ".Clr", w + ".AutoStart", w + ".ManualPB", n + "." + t[2] + ".Pxs", w + ".FaultEnable", w + ".FltTimer.Pre", w + ".MotionFlt", w + ".VlvFlt",
                    h + ".Clr", h + ".AutoStart", h + ".ManualPB", n + "." + t[3] + ".Pxs", h + ".FaultEnable", h + ".FltTimer.Pre", h + ".MotionFlt", h + ".VlvFlt",
                    n + ".Binary.Ch1", n + ".Binary.Ch2", w + "Atd.Ch1", w + "Atd.Ch2", h + "Atd.Ch1", h + "Atd.Ch2" };
                for (int i = 1; i < targets.Length; i++)
                {
                    code.Append("    " + targets[i] + " = (" + (Field(f, i, "0") == string.Empty ? "0" : Field(f, i, "0")) + ");\n");
                }
                code.Append("    BINARY(" + n + ".Binary.Ch1, " + n + ".Binary.Out);\n");
                code.Append("    ATD(" + w + "Atd.Ch1, " + w + "Atd.Ch2, " + w + "Atd.Out, " + w + ".Clr, " + h + ".Clr);\n");
                code.Append("    ATD(" + h + "Atd.Ch1, " + h + "Atd.Ch2, " + h + "Atd.Out, " + h + ".Clr, " + w + ".Clr);\n");
                code.Append("    MOTION(" + n + ", " + t[0] + ", " + t[1] + ", " + t[2] + ", " + t[3] + ", " + n + "_RodLockDwellTime, " + n + "_" + t[0] + "MotionTime, " + n + "_" + t[1] + "MotionTime);\n");
            }
            code.Append("    /* Sequence */\n");
            code.Append("    SEQUENCE_BEGIN(" + cycletime + ");\n");
            foreach (Inf.Value v in steps)
            {
                string[] f = v.Content.Split('\x7F');
                code.Append("    SEQUENCE_STEP(" + v.Name + ", " + (Parsing.TextParsing.S2B(Field(f, 0, "False")) ? "true" : "false") + ", " + Field(f, 1, "0") + ", " + Field(f, 2, "5000") + ", (" + (Field(f, 4) == string.Empty ? "1" : Field(f, 4)) + "), (" + (Field(f, 3) == string.Empty ? "1" : Field(f, 3)) + "));\n");
            }
            code.Append("    SEQUENCE_END(" + cycleend + ");\n");
            code.Append("    /* Other code */\n");
            foreach (string line in OtherCodeEditor.Code.Replace("\r\n", "\n").Split('\n')) code.Append("    " + line + "\n");
            code.Append("    /* Local outputs */\n");
            if (setupinf.TryGetSection("Local", out s))
            {
                foreach (Inf.Value v in s.Items)
                {
                    string[] f = v.Content.Split('\x7F');
                    if (f[0] == "Out") code.Append("    DO(" + v.Name + ", " + (Field(f, 1) == string.Empty ? "0" : f[1]) + ");\n");
                }
            }
            code.Append("    /* Remote outputs */\n");
            if (setupinf.TryGetSection("RemoteMap", out s))
            {
                foreach (Inf.Value v in s.Items)
                {
                    if (!v.Name.EndsWith(".O")) continue;
                    string[] f = v.Content.Split('\x7F');
                    for (int i = 0; i < f.Length; i++)
                    {
                        code.Append("    " + v.Name + "[" + i + "] = " + (f[i] == RemoteUnmapped || f[i] == string.Empty ? "0" : f[i]) + ";\n");
                    }
                }
            }
            code.Append("}\n");
            return code.ToString();
        }

        #endregion

        #region KSP file

        /// <summary>
        /// Rewrites a device of a BelteRel project (.ksp: a zip holding
        /// Knight_Servo_Project_Main.xml) for this drive: the device named as the drive, else the
        /// first device (a template's).
        /// </summary>
        private void ModifyKSPFileMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Knight Servo Project (*.ksp)|*.ksp";
            if (dlg.ShowDialog() != DialogResult.OK) return;
            try
            {
                CommitAllDgvChanges();
                SyncRetainVars();
                using (ZipArchive ksp = ZipFile.Open(dlg.FileName, ZipArchiveMode.Update))
                {
                    XmlDocument project = new XmlDocument();
                    using (Stream s = ksp.GetEntry("Knight_Servo_Project_Main.xml").Open()) project.Load(s);
                    XmlNode device = project.SelectSingleNode("/BelteRel/Device[@Name=" + XPathString(DriveNameBox.Text) + "]") ?? project.SelectSingleNode("/BelteRel/Device");
                    ModifyDevice(device, device.Attributes["Name"].Value);
                    ksp.GetEntry("Knight_Servo_Project_Main.xml").Delete();
                    using (Stream s = ksp.CreateEntry("Knight_Servo_Project_Main.xml").Open()) project.Save(s);
                }
                MessageBox.Show("KSP file updated.", "Update KSP File", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error updating KSP file:\n\n" + ex.Message, "Update KSP File", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static string XPathString(string s)
        {
            return s.Contains("'") ? "\"" + s + "\"" : "'" + s + "'";
        }

        private static void SetXmlAttribute(XmlNode node, string name, string value)
        {
            XmlAttribute a = node.Attributes[name];
            if (a == null)
            {
                a = node.OwnerDocument.CreateAttribute(name);
                node.Attributes.Append(a);
            }
            a.Value = value;
        }

        private void SetDeviceAttributes(XmlNode node)
        {
            SetXmlAttribute(node, "Name", DriveNameBox.Text);
            SetXmlAttribute(node, "IPAddress", IpAddressBox.Text);
        }

        /// <summary>
        /// Direction and variable of a local I/O point (0-15, 32-47, the numbers of the Local I/O
        /// tab) from the Local section: { "In"|"Out"|"Spare", variable }.
        /// </summary>
        private string[] LocalPoint(string point)
        {
            Inf.Section s;
            Inf.Value v;
            string[] p = setupinf.TryGetSection("Local", out s) && s.TryGetValue(point, out v) ? v.Content.Split('\x7F') : new string[0];
            return new string[] { Field(p, 0, "Spare"), Field(p, 1) };
        }

        /// <summary>
        /// "DI" for an input point, "DO" for an output, else the table the link names now.
        /// </summary>
        private string IoTable(string point, string table)
        {
            switch (LocalPoint(point)[0])
            {
                case "In": return "DI";
                case "Out": return "DO";
                default: return table;
            }
        }

        /// <summary>
        /// The headers of the two I/O groups stand over the first and second On/Off columns.
        /// </summary>
        private void SetIoLabelAttributes(XmlNode node)
        {
            string column = node.Attributes["Name"].Value == "OnBoardIo" ? "OnCol1" : node.Attributes["Name"].Value == "AddOnIo" ? "OnCol2" : null;
            XmlNode under = column == null ? null : node.ParentNode.SelectSingleNode("Label[@Name='" + column + "']");
            if (under?.Attributes["LocationX"] != null) SetXmlAttribute(node, "LocationX", under.Attributes["LocationX"].Value);
        }

        /// <summary>
        /// The label of a point, named "IoLabel" and the point's number, shows the point's
        /// variable, or "Spare" (also for a point left on the placeholder "bitbucket").
        /// </summary>
        private void SetIoLabelText(XmlNode node)
        {
            string name = node.Attributes["Name"].Value;
            if (!name.StartsWith("IoLabel")) return;
            string[] p = LocalPoint(name.Substring("IoLabel".Length));
            SetXmlAttribute(node, "Text", p[0] == "Spare" || p[1] == "bitbucket" ? "Spare" : p[1]);
        }

        /// <summary>
        /// A force button linked to a point (DI_ForceOn, DO_ForceOff... at the point's index) is
        /// linked to the force table of the point's direction.
        /// </summary>
        private void SetIoButtonAttributes(XmlNode node)
        {
            string table = node.Attributes["DataLinkStructure"]?.Value ?? string.Empty;
            if (table.StartsWith("DI_") || table.StartsWith("DO_"))
            {
                SetXmlAttribute(node, "DataLinkStructure", IoTable(node.Attributes["DataLinkIndex"]?.Value, table.Substring(0, 2)) + table.Substring(2));
            }
        }

        /// <summary>
        /// A status indicator linked to a point (DI or DO at the point's index) shows the table of
        /// the point's direction.
        /// </summary>
        private void SetIoIndicatorAttributes(XmlNode node)
        {
            string table = node.Attributes["IndicatorDataLinkStructure"]?.Value ?? string.Empty;
            if (table == "DI" || table == "DO")
            {
                SetXmlAttribute(node, "IndicatorDataLinkStructure", IoTable(node.Attributes["IndicatorDataLinkIndex"]?.Value, table));
            }
        }

        /// <summary>
        /// Element "_n" of a DI/DO table describes point n: its variable when the point's direction
        /// is the table's and it is not the placeholder "bitbucket", else "Spare".
        /// </summary>
        private void SetIoTableDescription(XmlNode node)
        {
            string[] p = LocalPoint(node.Name.TrimStart('_'));
            bool input = node.ParentNode.Attributes["Name"].Value.StartsWith("DI");
            SetXmlAttribute(node, "Description", p[0] == (input ? "In" : "Out") && p[1] != "bitbucket" ? p[1] : "Spare");
        }

        /// <summary>
        /// The user retain variable elements, in order, describe the project's retain vars.
        /// </summary>
        private void SetRetainVarDescriptions(XmlNode node)
        {
            List<VarInfo> vars = GetRetainVars();
            int i = 0;
            foreach (XmlNode element in node.ChildNodes)
            {
                if (element.NodeType != XmlNodeType.Element) continue;
                SetXmlAttribute(element, "Description", i < vars.Count ? vars[i].VarName + (vars[i].VarDesc != string.Empty ? " - " + vars[i].VarDesc : string.Empty) : "Spare");
                i++;
            }
        }

        #endregion
    }
}
