using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using inf;
using KnightIpDialog;
using Parsing;
using UiElements;

namespace SD3UserProgramEditor
{
    public partial class MainForm : Form
    {
        #region Controls

        private System.ComponentModel.IContainer components = null;
        private Button GoToNextTab;
        private Button GoToPreviousTab;
        private TabControl MainTabContainer;
        private TabPage DriveInfoTab;
        private TextBox GatewayAddressBox;
        private Label label11;
        private TextBox SubnetMaskBox;
        private Label label2;
        private Label label7;
        private TextBox FileUpdateCounterBox;
        private Label label6;
        private TextBox UserRevMinorBox;
        private Label label5;
        private TextBox UserRevMajorBox;
        private TextBox txtVerA;
        private Label label4;
        private TextBox DriveNameBox;
        private Label label3;
        private TextBox IpAddressBox;
        private Label label1;
        private TabPage ConfigOptionsTab;
        private GroupBox groupBox2;
        private CheckBox RealtimeModbus;
        private CheckBox ManualModeOnly;
        private CheckBox EnableHeartbeat;
        private CheckBox EnableMessageLog;
        private CheckBox EnableFwdWarning;
        private CheckBox EnableRvsWarning;
        private GroupBox groupBox1;
        private CheckBox EnableSecondFloatLc;
        private CheckBox LiftLcAlwaysConnected;
        private CheckBox EnableAccelerometer;
        private CheckBox FloatLcAlwaysConnected;
        private ComboBox PresetConfigSelector;
        private CheckBox LiftBelowFloat;
        private CheckBox EnableActiveDampening;
        private CheckBox EnableAnalogTrigger;
        private CheckBox EnableAutotune;
        private CheckBox EnablePolynomialCorrection;
        private CheckBox EnableNotchFilter;
        private TabPage ProjectVarListEditorTab;
        private DataGridView ProjectVariables;
        private DataGridViewTextBoxColumn colVarName;
        private DataGridViewComboBoxColumn colVarType;
        private DataGridViewTextBoxColumn colVarComment;
        private ContextMenuStrip ProjectVarContextMenu;
        private ToolStripMenuItem DeleteProjectVariable;
        private TabPage RetainVarListEditorTab;
        private DataGridView RetainVarEditor;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private ContextMenuStrip RetainVarContextMenu;
        private ToolStripMenuItem DeleteRetainVarRowMenuItem;
        private TabPage RemoteConnectionConfigTab;
        private DataGridView RemoteConnectionConfig;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewCheckBoxColumn colHeartbeat;
        private DataGridViewTextBoxColumn colIP;
        private DataGridViewTextBoxColumn colPort;
        private DataGridViewComboBoxColumn colProto;
        private DataGridViewTextBoxColumn colReadRemoteSource;
        private DataGridViewTextBoxColumn colReadSize;
        private DataGridViewTextBoxColumn colWriteRemoteDestination;
        private DataGridViewTextBoxColumn colWriteSize;
        private ContextMenuStrip RemoteConfigContextMenu;
        private ToolStripMenuItem DeleteRemoteConnection;
        private TabPage LocalIoMappingTab;
        private DataGridView LocalIoMap;
        private DataGridViewTextBoxColumn colIoNum;
        private DataGridViewComboBoxColumn colIoDir;
        private DataGridViewComboBoxColumn colMappedVarName;
        private DataGridViewTextBoxColumn Num;
        private TabPage RemoteIoMappingTab;
        private DataGridView RemoteIoMap;
        private DataGridViewTextBoxColumn colRemoteMapName;
        private DataGridViewTextBoxColumn colRemoteBitNumber;
        private DataGridViewComboBoxColumn colRemoteMappedVarName;
        private TabPage MotionEditorTab;
        private Button CopyMotionButton;
        private DataGridView MotionEditor;
        private DataGridViewTextBoxColumn colMotionBitName;
        private DataGridViewTextBoxColumn colMotionBitExpression;
        private Button DeleteMotionButton;
        private Label label8;
        private Button AddNewMotionButton;
        private ComboBox MotionSelector;
        private TabPage SequenceEditorTab;
        private TextBox txtSeqCycleEnd;
        private Label label10;
        private TextBox SequenceCycleTimeBox;
        private Label label9;
        private DataGridView SequenceEditor;
        private DataGridViewTextBoxColumn colSeqStepName;
        private DataGridViewCheckBoxColumn colSeqFault;
        private DataGridViewComboBoxColumn colSeqFaultBit;
        private DataGridViewTextBoxColumn colSeqStepTimeout;
        private DataGridViewTextBoxColumn colSeqStepStartCond;
        private DataGridViewTextBoxColumn colSeqStepCompCond;
        private ContextMenuStrip SequenceEditorContextMenu;
        private ToolStripMenuItem DeleteSequenceRowMenuItem;
        private UiElements.CodeEditorTab OtherCodeEditor;
        private ContextMenuStrip CodeEditorContextMenu;
        private ToolStripMenuItem MacroInsertMenuItem;
        private ToolStripMenuItem AbsMacroMenuItem;
        private ToolStripMenuItem AtdMacroMenuItem;
        private ToolStripMenuItem BinaryMacroMenuItem;
        private ToolStripMenuItem LimitHiMacroMenuItem;
        private ToolStripMenuItem LimitHiLoMacroMenuItem;
        private ToolStripMenuItem LimitLoMacroMenuItem;
        private ToolStripMenuItem MaxMacroMenuItem;
        private ToolStripMenuItem MinMacroMenuItem;
        private ToolStripMenuItem Min3MacroMenuItem;
        private ToolStripMenuItem OnsMacroMenuItem;
        private ToolStripMenuItem OsfMacroMenuItem;
        private ToolStripMenuItem OsrMacroMenuItem;
        private ToolStripMenuItem OtlMacroMenuItem;
        private ToolStripMenuItem OtuMacroMenuItem;
        private ToolStripMenuItem RBinaryMacroMenuItem;
        private ToolStripMenuItem TofMacroMenuItem;
        private ToolStripMenuItem TonMacroMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem DeadbandMacroMenuItem;
        private ToolStripMenuItem ExceedsLowerLimitMacroMenuItem;
        private ToolStripMenuItem ExceedsUpperLimitMacroMenuItem;
        private ToolStripMenuItem ExpCurveMacroMenuItem;
        private ToolStripMenuItem FilterMacroMenuItem;
        private ToolStripMenuItem IsOutsideLimitsMacroMenuItem;
        private ToolStripMenuItem IsOutsideWindowMacroMenuItem;
        private ToolStripMenuItem IsWithinLimitsMacroMenuItem;
        private ToolStripMenuItem IsWithinWindowMacroMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripMenuItem FaultMacroMenuItem;
        private ToolStripMenuItem MessageMacroMenuItem;
        private ToolStripMenuItem WarningMacroMenuItem;
        private ToolStripMenuItem VariableInsertMenuItem;
        private ToolStripMenuItem ServoVarInsertMenuItem;
        private ToolStripMenuItem RemoteIoInsertMenuItem;
        private ToolStripMenuItem MotionVarInsertMenuItem;
        private ToolStripMenuItem PreDefInsertMenuItem;
        private ToolStripMenuItem ProjectVarInsertMenuItem;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem CutTextMenuItem;
        private ToolStripMenuItem CopyTextMenuItem;
        private ToolStripMenuItem PasteTextMenuItem;
        private ToolStripMenuItem UndoChangeMenuItem;
        private ToolStripMenuItem RedoChangeMenuItem;
        private TabPage LogicalAssignmentEditorTab;
        private DataGridView LogicalAssignmentEditor;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private ContextMenuStrip LogicalAssignmentContextMenu;
        private ToolStripMenuItem toolStripMenuItem1;
        private TabPage UserFaultText;
        private DataGridView UserFaultTable;
        private DataGridViewTextBoxColumn colUserFaultNum;
        private DataGridViewTextBoxColumn colUserFaultDesc;
        private TabPage UserWarningText;
        private DataGridView UserWarningTable;
        private DataGridViewTextBoxColumn colUserWarnNum;
        private DataGridViewTextBoxColumn colUserWarnDesc;
        private TabPage UserMessageText;
        private DataGridView UserMessageTable;
        private DataGridViewTextBoxColumn colUserMsgNum;
        private DataGridViewTextBoxColumn colUserMsgDesc;
        private TabPage tbFaultDesc;
        private DataGridView dgvFaultDesc;
        private DataGridViewTextBoxColumn colFaultNum;
        private DataGridViewTextBoxColumn colFaultDesc;
        private TabPage tbWarnDesc;
        private DataGridView dgvWarnDesc;
        private DataGridViewTextBoxColumn colWarnNum;
        private DataGridViewTextBoxColumn colWarnDesc;
        private TabPage tbMsgDesc;
        private DataGridView dgvMsgDesc;
        private DataGridViewTextBoxColumn colMsgNum;
        private DataGridViewTextBoxColumn colMsgDesc;
        private TabPage tbUserPrg;
        private TabControl tbUserMain;
        private MenuStrip MainFormMenu;
        private ToolStripMenuItem FileMenu;
        private ToolStripMenuItem NewProjectMenuItem;
        private ToolStripMenuItem OpenProjectMenuItem;
        private ToolStripMenuItem SaveProjectMenuItem;
        private ToolStripMenuItem SaveProjectAsMenuItem;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem ProgramExitMenuItem;
        private ToolStripMenuItem EditMenu;
        private ToolStripMenuItem ReplaceVariableNameMenuItem;
        private ToolStripMenuItem mnuImportIoConfig;
        private ToolStripMenuItem ImportAllDataMenuItem;
        private ToolStripMenuItem ImportMotionDataMenuItem;
        private ToolStripMenuItem ImportLocalIoMapMenuItem;
        private ToolStripMenuItem ImportRemoteConfigMenuItem;
        private ToolStripMenuItem mnuExportIoConfig;
        private ToolStripMenuItem ExportAllDataMenuItem;
        private ToolStripMenuItem ExportLocalIoMapMenuItem;
        private ToolStripMenuItem ExportRemoteConfigMenuItem;
        private ToolStripMenuItem ExportRetainVarInfoMenuItem;
        private ToolStripMenuItem FindMenuItem;
        private ToolStripMenuItem FindNextMenuItem;
        private ToolStripSeparator toolStripMenuItem6;
        private ToolStripMenuItem PreferencesMenuItem;
        private ToolStripMenuItem ProjectMenu;
        private ToolStripMenuItem BuildProjectMenuItem;
        private ToolStripMenuItem DownloadProjectMenuItem;
        private ToolStripSeparator ProjectMenuSeparator;
        private ToolStripMenuItem ModifyKSPFileMenuItem;
        private ToolStripSeparator ProjectMenuSeparator2;
        private ToolStripMenuItem UploadProjectMenuItem;
        private ToolStripMenuItem SetDriveIpMenuItem;
        private ToolStripMenuItem SetDriveNameMenuItem;
        private ToolStripMenuItem HelpMenu;
        private ToolStripMenuItem ViewHelp;

        #endregion

        #region State

        private string[] args;
        /// <summary>The project as the editor holds it; every tab reads and writes it.</summary>
        private Inf setupinf = null;
        private bool Changed = false;
        private bool NewProject = false;
        private bool StartingUp = true;
        private bool UserMode = false;
        private bool ShuttingDown = false;
        private bool DebugMode = false;
        private bool LoadingMotionInfo = false;
        private bool CurrentlyCopyingMotionData = false;
        private bool ShowInvalidDataMessage = true;
        private bool LastSearchCaseSensitive = false;
        /// <summary>Flag for Synchronization.Mutex: 1 free, 0 held.</summary>
        private int UpdateMutex = 1;
        private int LastSearchedTab = 0;
        private int LastSearchedControl = 0;
        private int LastSearchedItem = -1;
        private int dragIndex = -1;
        private int fromIndex = -1;
        private Rectangle dragRect = Rectangle.Empty;
        private string ProjectLocation = string.Empty;
        private string PreferencesFile = @"%APPDATA%\Knight\EditorPreferences.xml";
        private string PreferencesDir = @"%APPDATA%\Knight";
        private string compilerpath = string.Empty;
        private string compilercommand = string.Empty;
        private string DefaultMotionString = "Work/Home/AtWorkPos/AtHomePos";
        /// <summary>The choice of a remote I/O bit that is wired to nothing.</summary>
        private string RemoteUnmapped = "Unmapped";
        private string LastSearchedTerm = string.Empty;
        private string PreviousRemoteName = string.Empty;
        private string PreviousProjectVarName = string.Empty;
        private string PreviousRetainVarName = string.Empty;
        private string PreviousOtherBitName = string.Empty;
        private string PreviousMotionName = string.Empty;
        private string PreviousMotionType = string.Empty;
        private string PreviousSequenceStepName = string.Empty;
        private List<MotionTemplate> templates = new List<MotionTemplate>();
        private List<MotionType> motiontypes = new List<MotionType>();
        private List<RegisterMapEntry> MemMap = new List<RegisterMapEntry>();
        /// <summary>Local I/O slots (pins 0-15, then 32-47) whose direction the hardware fixes.</summary>
        private bool[] LocalIoConfigDisabled = new bool[32];
        /// <summary>In user mode these control types turn read-only, the next ones disabled.</summary>
        private Type[] DefaultControlRo = new Type[] { typeof(TextBox), typeof(DataGridView), typeof(BetterRichTextBox) };
        private Type[] DefaultControlDisable = new Type[] { typeof(CheckBox), typeof(ComboBox), typeof(Button) };
        /// <summary>The motion selector stays usable so motions can still be viewed.</summary>
        private Type[] MotionTabControlDisable = new Type[] { typeof(CheckBox), typeof(Button) };
        private EditorPreferences Preferences = new EditorPreferences();
        private UiElements.HtmlDisplay hs;
        private IpAddressDialog ip = new IpAddressDialog();

        /// <summary>Names of the code macros, as the Macros insert menu writes them.</summary>
        private readonly string[] MacroNames = new string[] { "ABS", "ATD", "BINARY", "LIMIT_HI", "LIMIT_HILO", "LIMIT_LO", "MAX", "MIN", "MIN3", "ONS", "OSF", "OSR", "OTL", "OTU", "RBINARY", "TOF", "TON",
            "Deadband", "ExceedsLowerLimit", "ExceedsUpperLimit", "Exp_Curve", "Filter", "IsOutsideLimits", "IsOutsideWindow", "IsWithinLimits", "IsWithinWindow", "Fault", "Message", "Warning" };

        /// <summary>The sections whose item names are project names and whose contents use them.</summary>
        private readonly string[] SectionList = new string[] { "Vars", "RetainVars", "OtherBits", "Remote", "RemoteMap", "Local", "Motions", "Sequence" };

        private List<VarInfo> DefaultBools = new List<VarInfo>
        {
            new VarInfo("0", "bool", "Always off"),
            new VarInfo("1", "bool", "Always on"),
            new VarInfo("bitbucket", "bool", "Takes a value and keeps nothing"),
            new VarInfo("AutoMode", "bool", "Drive is in automatic mode"),
            new VarInfo("ManualMode", "bool", "Drive is in manual mode"),
            new VarInfo("Flash_125ms", "bool", "Toggles every 125 ms"),
            new VarInfo("Flash_250ms", "bool", "Toggles every 250 ms"),
            new VarInfo("Flash_500ms", "bool", "Toggles every 500 ms"),
            new VarInfo("Flash_1000ms", "bool", "Toggles every 1000 ms"),
        };

        /// <summary>Bits the servo reports to the user program, named "Servo." + name in code.</summary>
        private List<VarInfo> ServoToUserBools = new List<VarInfo>
        {
            new VarInfo("Enabled", "bool", "Servo is enabled"),
            new VarInfo("Faulted", "bool", "Servo has a fault"),
            new VarInfo("Warning", "bool", "Servo has a warning"),
            new VarInfo("InFloatMode", "bool", "Servo is floating the load"),
            new VarInfo("InLiftMode", "bool", "Servo is lifting"),
            new VarInfo("AtUpperLimit", "bool", "At the upper travel limit"),
            new VarInfo("AtLowerLimit", "bool", "At the lower travel limit"),
            new VarInfo("InSlowZone", "bool", "Inside the slow zone"),
            new VarInfo("LoadOnHook", "bool", "A load hangs on the hook"),
            new VarInfo("HandleTriggered", "bool", "Handle trigger is pressed"),
        };

        /// <summary>Bits the user program sends to the servo.</summary>
        private List<VarInfo> UserToServoBools = new List<VarInfo>
        {
            new VarInfo("Enable", "bool", "Enable the servo"),
            new VarInfo("FaultReset", "bool", "Reset servo faults"),
            new VarInfo("FloatEnable", "bool", "Allow floating"),
            new VarInfo("LiftUp", "bool", "Lift up"),
            new VarInfo("LiftDown", "bool", "Lift down"),
            new VarInfo("SlowZone", "bool", "Force slow speed"),
            new VarInfo("PayoutMode", "bool", "Pay out cable"),
            new VarInfo("Stop", "bool", "Stop all motion"),
        };

        /// <summary>Servo values other than bits.</summary>
        private List<VarInfo> ServoValues = new List<VarInfo>
        {
            new VarInfo("Position", "float", "Hook position"),
            new VarInfo("Velocity", "float", "Hook speed"),
            new VarInfo("Load", "float", "Load on the hook"),
            new VarInfo("FloatLoad", "float", "Float load cell"),
            new VarInfo("LiftLoad", "float", "Lift load cell"),
            new VarInfo("FaultCode", "int", "Active servo fault"),
            new VarInfo("WarningCode", "int", "Active servo warning"),
        };

        #endregion

        public MainForm(string[] args)
        {
            this.args = args ?? new string[0];
            InitializeComponent();
            AssignEventHandlers();
        }

        #region Name tables

        private static string[] MotionTypeParts(string type, string fallback)
        {
            string[] t = (type ?? string.Empty).Split('/');
            return t.Length < 4 ? fallback.Split('/') : t;
        }

        /// <summary>
        /// The motion's names that may be wired to I/O points: the two valve outputs and the two
        /// button lamps, e.g. "Clamp.Work.Sol".
        /// </summary>
        private string[] MappableMotionBoolStrings(string name, string type)
        {
            string[] t = MotionTypeParts(type, DefaultMotionString);
            return new string[] { name + "." + t[0] + ".Sol", name + "." + t[1] + ".Sol", name + "." + t[0] + ".Lamp", name + "." + t[1] + ".Lamp" };
        }

        /// <summary>
        /// Every bit of a motion, in a fixed order for a type, so two names of the same type pair
        /// up by index: the rows of the motion grid, the outputs the new-motion code uses, then the
        /// mappable ones.
        /// </summary>
        private string[] MotionBoolStrings(string name, string type)
        {
            string[] t = MotionTypeParts(type, DefaultMotionString);
            List<string> rv = new List<string> { name + ".MtnEnabled" };
            for (int d = 0; d < 2; d++)
            {
                string dir = name + "." + t[d];
                rv.AddRange(new string[] { dir + ".Clr", dir + ".AutoStart", dir + ".ManualPB", name + "." + t[d + 2] + ".Pxs", dir + ".FaultEnable", dir + ".MotionFlt", dir + ".VlvFlt" });
            }
            rv.AddRange(new string[] { name + ".Binary.Ch1", name + ".Binary.Ch2", name + ".Binary.Out" });
            for (int d = 0; d < 2; d++)
            {
                string atd = name + "." + t[d] + "Atd";
                rv.AddRange(new string[] { atd + ".Ch1", atd + ".Ch2", atd + ".Out" });
            }
            rv.AddRange(MappableMotionBoolStrings(name, type));
            return rv.ToArray();
        }

        /// <summary>
        /// Every name of a motion: its bits and its two fault timer presets.
        /// </summary>
        private string[] MotionStrings(string name, string type)
        {
            string[] t = MotionTypeParts(type, DefaultMotionString);
            List<string> rv = new List<string>(MotionBoolStrings(name, type));
            rv.Add(name + "." + t[0] + ".FltTimer.Pre");
            rv.Add(name + "." + t[1] + ".FltTimer.Pre");
            return rv.ToArray();
        }

        /// <summary>
        /// The members of a sequence step, used in code as "&lt;step&gt;.&lt;member&gt;".
        /// </summary>
        private string[] SeqStrings()
        {
            return new string[] { "Start", "Active", "Done", "Fault", "Timer.Pre", "Timer.Acc" };
        }

        /// <summary>
        /// The servo's bits without the "Servo." prefix: what it reports, then what it takes.
        /// </summary>
        private string[] ServoBoolStrings()
        {
            List<string> rv = new List<string>();
            foreach (VarInfo vi in ServoToUserBools) rv.Add(vi.VarName);
            foreach (VarInfo vi in UserToServoBools) rv.Add(vi.VarName);
            return rv.ToArray();
        }

        private static Type VarType(string type)
        {
            switch (type)
            {
                case "bool": return typeof(bool);
                case "int": return typeof(int);
                case "long": return typeof(long);
                case "double": return typeof(double);
                default: return typeof(float);
            }
        }

        /// <summary>
        /// The servo's variables as code names ("Servo.Load"), only those of type t; null gives all.
        /// </summary>
        private string[] GetServoVars(Type t)
        {
            List<string> rv = new List<string>();
            List<VarInfo> all = new List<VarInfo>(ServoToUserBools);
            all.AddRange(UserToServoBools);
            all.AddRange(ServoValues);
            foreach (VarInfo vi in all)
            {
                if (t == null || VarType(vi.VarType) == t)
                {
                    rv.Add("Servo." + vi.VarName);
                }
            }
            return rv.ToArray();
        }

        /// <summary>
        /// A predefined bit ("AutoMode") or a servo value ("Servo.Load"); null for any other name.
        /// </summary>
        private VarInfo GetBuiltinVar(string name)
        {
            foreach (VarInfo vi in DefaultBools)
            {
                if (vi.VarName == name) return vi;
            }
            foreach (VarInfo vi in ServoValues)
            {
                if ("Servo." + vi.VarName == name) return vi;
            }
            return null;
        }

        private string[] AlphabeticallySortedList(string[] list)
        {
            string[] rv = (string[])list.Clone();
            Array.Sort(rv, StringComparer.OrdinalIgnoreCase);
            return rv;
        }

        #endregion

        #region Files

        /// <summary>
        /// One of the files built into the editor, by its resource name
        /// ("SD3UserProgramEditor.UserProgram_V4.prj").
        /// </summary>
        private StreamReader InternalFileStream(string resource)
        {
            return new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(resource));
        }

        /// <summary>
        /// A file of this machine; %VARS% in the path are expanded.
        /// </summary>
        private StreamReader ExternalFileStream(string path)
        {
            return new StreamReader(new FileStream(Environment.ExpandEnvironmentVariables(path), FileMode.Open, FileAccess.Read));
        }

        /// <summary>
        /// Reads the compiler, the register map and the local I/O pins from the settings XML.
        /// </summary>
        private void LoadSettingsXmlFile(string filename)
        {
            XmlDocument settings = new XmlDocument();
            settings.Load(filename);
            compilerpath = string.Empty;
            compilercommand = string.Empty;
            MemMap.Clear();
            LocalIoConfigDisabled = new bool[32];
            LoadCompilerXml(settings.SelectNodes("//Compiler"));
            LoadRegisterMapXml(settings.SelectNodes("//RegisterMap"));
            LoadLocalIoConfigXml(settings.SelectNodes("//LocalIo"));
        }

        /// <summary>
        /// Makes the project in the stream the one being edited: every tab, the other code and the
        /// message tables are filled from it.
        /// </summary>
        private void LoadProject(StreamReader projectstream)
        {
            Inf project = new Inf();
            project.LoadInf(projectstream);
            // The grids raise their change events while they are filled; holding the mutex and
            // StartingUp keeps those events from writing half-filled grids back.
            while (!Synchronization.Mutex.GetMutex(ref UpdateMutex)) Application.DoEvents();
            bool starting = StartingUp;
            StartingUp = true;
            try
            {
                setupinf = project;
                MotionSelector.Items.Clear();
                MotionEditor.Rows.Clear();
                SetStatesFromInf();
                ReloadMotionDgv();
                LoadOtherCode();
                UserFaultTable.Rows.Clear();
                UserWarningTable.Rows.Clear();
                UserMessageTable.Rows.Clear();
                LoadMessageFile("UserFaults", UserFaultTable, MessageCount, 0);
                LoadMessageFile("UserWarnings", UserWarningTable, MessageCount, MessageCount);
                LoadMessageFile("UserMessages", UserMessageTable, MessageCount, 2 * MessageCount);
                ShowInvalidDataMessage = true;
            }
            finally
            {
                StartingUp = starting;
                Synchronization.Mutex.ReleaseMutex(ref UpdateMutex);
            }
            Changed = false;
        }

        /// <summary>
        /// Fault, warning and message numbers come in blocks of this size: faults 0-1279, warnings
        /// 1280-2559, messages 2560-3839, the range the fault bit lists offer.
        /// </summary>
        private const int MessageCount = 1280;

        private static string Field(string[] fields, int index, string fallback = "")
        {
            return index < fields.Length ? fields[index] : fallback;
        }

        /// <summary>
        /// Fills the tabs from setupinf: the grids first, then the boxes, whose change handlers
        /// write back whole groups (all drive info boxes, all options) and so must see the grids
        /// and their own group already read. The other code and the message tables are left as
        /// they are (LoadProject fills them), so edits there are kept.
        /// </summary>
        private void SetStatesFromInf()
        {
            Inf.Section s;
            Inf.Value v;

            ProjectVariables.Rows.Clear();
            if (setupinf.TryGetSection("Vars", out s))
            {
                foreach (Inf.Value item in s.Items)
                {
                    string[] f = item.Content.Split('\x7F');
                    ProjectVariables.Rows.Add(item.Name, f[0] == string.Empty ? "bool" : f[0], Field(f, 1));
                }
            }

            RetainVarEditor.Rows.Clear();
            if (setupinf.TryGetSection("RetainVars", out s))
            {
                foreach (Inf.Value item in s.Items)
                {
                    RetainVarEditor.Rows.Add(item.Name, item.Content.Split('\x7F')[0]);
                }
            }

            LogicalAssignmentEditor.Rows.Clear();
            if (setupinf.TryGetSection("OtherBits", out s))
            {
                foreach (Inf.Value item in s.Items)
                {
                    LogicalAssignmentEditor.Rows.Add(item.Name, item.Content);
                }
            }

            // Remote: heartbeat, ip, port, protocol, read source, read size, write destination,
            // write size (RemoteString); the map grid is rebuilt from these rows.
            RemoteConnectionConfig.Rows.Clear();
            if (setupinf.TryGetSection("Remote", out s))
            {
                foreach (Inf.Value item in s.Items)
                {
                    string[] f = item.Content.Split('\x7F');
                    RemoteConnectionConfig.Rows.Add(item.Name, TextParsing.S2B(Field(f, 0, "False")), Field(f, 1), Field(f, 2), Field(f, 3), Field(f, 4), Field(f, 5), Field(f, 6), Field(f, 7));
                }
            }
            UpdateSelectableBools();
            UpdateRemoteMap();

            // Local: grid rows 0-15 are keys 0-15 and rows 16-31 keys 32-47, "dir DEL variable";
            // missing keys get the defaults FixLocalIoMap restores.
            if (!setupinf.TryGetSection("Local", out s))
            {
                s = new Inf.Section("Local");
                setupinf.Sections.Add(s);
            }
            LocalIoMap.Rows.Clear();
            for (int i = 0; i < 32; i++)
            {
                string key = (i < 16 ? i : i + 16).ToString();
                if (!s.TryGetValue(key, out v))
                {
                    v = new Inf.Value(key, (InputOnly(i) ? "In" : "Spare") + '\x7F' + (InputOnly(i) ? "bitbucket" : "0"));
                    s.Items.Add(v);
                }
                string[] f = v.Content.Split('\x7F');
                LocalIoMap.Rows.Add(key, f[0], Field(f, 1, "0"), i.ToString());
                LocalIoMap.Rows[i].Cells[1].ReadOnly = LocalIoConfigDisabled[i];
            }

            // Motions: the selector keeps its motion while that still exists.
            string selected = MotionSelector.Text;
            MotionSelector.Items.Clear();
            if (setupinf.TryGetSection("Motions", out s))
            {
                foreach (Inf.Value item in s.Items)
                {
                    if (item.Name != string.Empty) MotionSelector.Items.Add(item.Name);
                }
            }
            if (MotionSelector.Items.Contains(selected)) MotionSelector.SelectedItem = selected;
            else if (MotionSelector.Items.Count > 0) MotionSelector.SelectedIndex = 0;
            CopyMotionButton.Enabled = DeleteMotionButton.Enabled = MotionSelector.Items.Count > 0 && !UserMode;

            // Sequence: steps are "fault DEL fault bit DEL timeout DEL completion DEL start"
            // (UpdateSequenceInfo stores columns 1, 2, 3, 5, 4).
            string cycletime = string.Empty, cycleend = string.Empty;
            SequenceEditor.Rows.Clear();
            if (setupinf.TryGetSection("Sequence", out s))
            {
                foreach (Inf.Value item in s.Items)
                {
                    if (item.Name == "CycleTime") cycletime = item.Content;
                    else if (item.Name == "CycleEnd") cycleend = item.Content;
                    else
                    {
                        string[] f = item.Content.Split('\x7F');
                        SequenceEditor.Rows.Add(item.Name, TextParsing.S2B(Field(f, 0, "False")), Field(f, 1, "0"), Field(f, 2, "5000"), Field(f, 4), Field(f, 3));
                    }
                }
            }
            SequenceCycleTimeBox.Text = cycletime;
            txtSeqCycleEnd.Text = cycleend;

            // Drive info: ver is "major.rev major.rev minor.file update counter".
            string[] info = new string[] { "ip", "subnet", "gateway", "name", "ver" };
            for (int i = 0; i < info.Length; i++)
            {
                info[i] = setupinf.TryGetSection("DriveInfo", out s) && s.TryGetValue(info[i], out v) ? v.Content : string.Empty;
            }
            string[] ver = info[4].Split('.');
            IpAddressBox.Text = info[0];
            SubnetMaskBox.Text = info[1];
            GatewayAddressBox.Text = info[2];
            DriveNameBox.Text = info[3];
            txtVerA.Text = Field(ver, 0, "0");
            UserRevMajorBox.Text = Field(ver, 1, "0");
            UserRevMinorBox.Text = Field(ver, 2, "0");
            FileUpdateCounterBox.Text = Field(ver, 3, "0");

            // Options, by the keys SyncOptions writes.
            KeyValuePair<string, CheckBox>[] options = new KeyValuePair<string, CheckBox>[]
            {
                new KeyValuePair<string, CheckBox>("LiftBelowFloat", LiftBelowFloat),
                new KeyValuePair<string, CheckBox>("EnableActiveDampening", EnableActiveDampening),
                new KeyValuePair<string, CheckBox>("EnableAnalogTrigger", EnableAnalogTrigger),
                new KeyValuePair<string, CheckBox>("Poly", EnablePolynomialCorrection),
                new KeyValuePair<string, CheckBox>("NotchFilter", EnableNotchFilter),
                new KeyValuePair<string, CheckBox>("Autotune", EnableAutotune),
                new KeyValuePair<string, CheckBox>("EnableHeartbeat", EnableHeartbeat),
                new KeyValuePair<string, CheckBox>("EnableFwdWarning", EnableFwdWarning),
                new KeyValuePair<string, CheckBox>("EnableRvsWarning", EnableRvsWarning),
                new KeyValuePair<string, CheckBox>("EnableMessageLog", EnableMessageLog),
                new KeyValuePair<string, CheckBox>("Accelerometer", EnableAccelerometer),
                new KeyValuePair<string, CheckBox>("FloatLcAlwaysConnected", FloatLcAlwaysConnected),
                new KeyValuePair<string, CheckBox>("LiftLcAlwaysConnected", LiftLcAlwaysConnected),
                new KeyValuePair<string, CheckBox>("ManualModeOnly", ManualModeOnly),
                new KeyValuePair<string, CheckBox>("RealtimeModbus", RealtimeModbus),
                new KeyValuePair<string, CheckBox>("SecondFloatLc", EnableSecondFloatLc),
            };
            bool[] states = new bool[options.Length];
            for (int i = 0; i < options.Length; i++)
            {
                states[i] = setupinf.TryGetSection("Options", out s) && s.TryGetValue(options[i].Key, out v) && TextParsing.S2B(v.Content);
            }
            for (int i = 0; i < options.Length; i++)
            {
                options[i].Value.Checked = states[i];
            }
            UpdateVarMenu();
        }

        /// <summary>
        /// Writes every tab into the project and the project to the file.
        /// </summary>
        private void SaveAllProjectData(string filename)
        {
            CommitAllDgvChanges();
            // The box and checkbox tabs and three grids are written back only while they have the
            // focus (ResyncData); here they all are.
            SyncDriveInfo();
            SyncOptions();
            SyncVars();
            SyncRetainVars();
            SyncOtherBits();
            SaveCodeFiles();
            SaveMessageFile("UserFaults", UserFaultTable);
            SaveMessageFile("UserWarnings", UserWarningTable);
            SaveMessageFile("UserMessages", UserMessageTable);
            using (StreamWriter writer = new StreamWriter(new FileStream(Environment.ExpandEnvironmentVariables(filename), FileMode.Create, FileAccess.Write)))
            {
                setupinf.SaveInf(writer);
            }
        }

        private DialogResult PromptForSave()
        {
            return MessageBox.Show("The project has changed.\n\nSave changes?", "Save Changes", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Closes the editor; FormClosing asks about unsaved changes.
        /// </summary>
        private void Shutdown()
        {
            ShuttingDown = true;
            Close();
        }

        #endregion

        /// <summary>
        /// Next; on the last tab it reads "Finish" and closes the editor.
        /// </summary>
        private void GoToNextTab_Click(object sender, EventArgs e)
        {
            if (MainTabContainer.SelectedIndex < MainTabContainer.TabPages.Count - 1)
            {
                MainTabContainer.SelectedIndex++;
            }
            else
            {
                Shutdown();
            }
        }

        private void GoToPreviousTab_Click(object sender, EventArgs e)
        {
            if (MainTabContainer.SelectedIndex > 0)
            {
                MainTabContainer.SelectedIndex--;
            }
        }
    }
}
