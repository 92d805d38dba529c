using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using BelteRel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// BelteRel (017) in this process: frmMain with its WorkspaceManager, FileManager and tree,
    /// driven through the handlers its menus, buttons and dialogs run.
    /// </summary>
    public class BelteRelTests : BelteRelSession
    {
        readonly string dir = Repo.NewFolder();

        static void Click(frmMain f, string handler) => Call(f, handler, f, EventArgs.Empty);

        /// <summary>Types a path into the next open/save file dialog and confirms it.</summary>
        static void AnswerFile(string path) =>
            OnModal(f => ButtonOf(f, "Save") != null || ButtonOf(f, "Open") != null, f =>
            {
                Flatten(f).OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = path;
                (ButtonOf(f, "Save") ?? ButtonOf(f, "Open")).PerformClick();
            });

        /// <summary>Types text into the next text entry and confirms it; text is made when the box shows.</summary>
        static void AnswerText(Func<string> text) =>
            OnModal(f => f is frmTextEntry, f =>
            {
                Flatten(f).OfType<TextBox>().First().Text = text();
                ButtonOf(f, "OK").PerformClick();
            });

        /// <summary>Clicks a button of the next message box, and keeps its text.</summary>
        static void AnswerBox(string button, Action<Form> seen = null) =>
            OnModal(f => ButtonOf(f, button) != null && !(f is frmTextEntry), f => { seen?.Invoke(f); ButtonOf(f, button).PerformClick(); });

        static FileManager FM(frmMain f) => f.ProjectManager.FileManager;

        static void WaitOpened(frmMain f) =>
            WaitFor(() => FM(f).ProjectIsOpened && WM(f).TreeForm != null && Field<ToolStripMenuItem>(f, "tsmiFile").Enabled, "the project to open");

        static void LogIn(frmMain f, string password)
        {
            AnswerText(() => password == "knight" ? "<KNIGHT_PASSWORD_PREFIX>" + DateTime.Now.ToString("HHmm") : password);
            Click(f, "tsmiUserLevelEnterPassword_Click");
        }

        static void Save(frmMain f, string path)
        {
            if (File.Exists(path)) File.Delete(path);
            AnswerFile(path);
            Click(f, "tsmiSaveToFile_Click");
            WaitFor(() => File.Exists(path) && !FM(f).UnsavedChanges, "the save");
        }

        static void Close(frmMain f)
        {
            Click(f, "tsmiCloseProject_Click");
            WaitFor(() => !FM(f).ProjectIsOpened && WM(f).StartPageForm.Visible, "the close");
        }

        static void OpenFile(frmMain f, string path)
        {
            AnswerFile(path);
            f.tsmiOpenFromFile_Click(f, EventArgs.Empty);
            WaitOpened(f);
        }

        static XElement ProjectXml(string ksp)
        {
            using (var zip = ZipFile.OpenRead(ksp))
            using (var s = zip.GetEntry("Knight_Servo_Project_Main.xml").Open())
                return XElement.Load(s);
        }

        static List<string> TreeTexts(frmMain f)
        {
            var tree = Flatten(WM(f).TreeForm).OfType<TreeView>().First();
            return tree.Nodes.Cast<TreeNode>().SelectMany(AllNodes).Select(n => n.FullPath).ToList();
        }

        static IEnumerable<TreeNode> AllNodes(TreeNode n) => new[] { n }.Concat(n.Nodes.Cast<TreeNode>().SelectMany(AllNodes));

        /// <summary>Right-clicks the tree node (null: the empty tree) and clicks the menu item.</summary>
        static void TreeMenu(frmMain f, string nodePath, string item)
        {
            var tree = WM(f).TreeForm;
            WorkspaceNode node = nodePath == null ? null : WM(f).WorkspaceNodesCollection.First(n => n.TreeNodeRef?.FullPath == nodePath);
            Call(tree, "BuildContextMenu", node);
            var menu = Field<ContextMenuStrip>(tree, "cmsNode");
            var entry = menu.Items.OfType<ToolStripMenuItem>().First(i => i.Text == item);
            Assert.True(entry.Enabled, item + " is disabled");
            entry.PerformClick();
            WaitFor(() => true, item);
            WM(f).RedrawTree();
            Pump(100);
        }

        [Fact]
        public void StartShowsTheStartPageAndNewProjectTheTree()
        {
            var f = Start();
            Assert.True(WM(f).StartPageForm.Visible);
            Assert.Equal("User: Basic", Field<ToolStripItem>(f, "tsmiUserLevelDisplay").Text);

            // The start page's New Project button runs frmMain's New
            LogIn(f, "knight");
            ButtonOf(WM(f).StartPageForm, "New Project").PerformClick();
            WaitOpened(f);
            Assert.True(WM(f).StartPageForm.IsDisposed);
            Assert.Equal(new[] { "Quick View", "Data Trace" }, TreeTexts(f));
            Assert.Equal("BelteRel - Unsaved Project", f.Text);
        }

        [Fact]
        public void NewProjectIsSavedClosedAndOpenedAgain()
        {
            var f = NewProject();
            Click(f, "tsmiInsertDevice_Click");
            WaitFor(() => TreeTexts(f).Contains("Device 1"), "the device");
            string ksp = Path.Combine(dir, "line 1.ksp");
            Save(f, ksp);
            Assert.Equal("2.4", ProjectXml(ksp).Attribute("ProjectVersion").Value);
            Assert.Equal("BelteRel - " + ksp, f.Text);

            Close(f);
            Assert.False(FM(f).ProjectIsOpened);
            OpenFile(f, ksp);
            Assert.Equal(new[] { "Quick View", "Data Trace", "Device 1" }, TreeTexts(f));
            Assert.False(FM(f).UnsavedChanges);

            // A file that is no project archive is refused, and the box says why
            string notes = Path.Combine(dir, "notes.ksp");
            File.WriteAllText(notes, "not a project");
            Close(f);
            string message = null;
            AnswerBox("OK", box => message = box.Text + ": " + string.Join("\n", Flatten(box).OfType<Label>().Select(l => l.Text)));
            AnswerFile(notes);
            f.tsmiOpenFromFile_Click(f, EventArgs.Empty);
            WaitFor(() => message != null, "the refusal");
            Assert.StartsWith("Project Failed to Load: Invalid file.", message);
            Assert.False(FM(f).ProjectIsOpened);
        }

        [Fact]
        public void ProjectOpensFromTheFirstArgumentAndImportsAFile()
        {
            var f = NewProject();
            Click(f, "tsmiInsertDevice_Click");
            WaitFor(() => TreeTexts(f).Contains("Device 1"), "the device");
            string ksp = Path.Combine(dir, "press.ksp");
            Save(f, ksp);

            var g = Start(ksp);
            WaitOpened(g);
            Assert.Equal("BelteRel - " + ksp, g.Text);
            LogIn(g, "knight");
            string message = null;
            AnswerBox("OK", box => message = string.Join("\n", Flatten(box).OfType<Label>().Select(l => l.Text)));
            AnswerFile(ksp);
            Click(g, "tsmiImportFromFile_Click");
            WaitFor(() => message != null, "the import result");
            Assert.Contains("Imported KSP Version: 2.4", message);
            Assert.Contains("Device 1 - Imported", TreeTexts(g));
            Assert.True(FM(g).UnsavedChanges);
        }

        [Fact]
        public void CloseAndExitAskAboutUnsavedChanges()
        {
            var f = NewProject();
            // A new project is unsaved until saved; then a change makes it unsaved again
            Assert.True(FM(f).UnsavedChanges);
            Save(f, Path.Combine(dir, "exit.ksp"));
            Click(f, "tsmiInsertDevice_Click");
            WaitFor(() => FM(f).UnsavedChanges, "the change");

            AnswerBox("No");
            Click(f, "tsmiCloseProject_Click");
            Pump(300);
            Assert.True(FM(f).ProjectIsOpened);

            AnswerBox("No");
            f.Close();
            Pump(300);
            Assert.False(f.IsDisposed);

            string asked = null;
            AnswerBox("Yes", box => asked = box.Text);
            f.Close();
            WaitFor(() => f.IsDisposed, "the exit");
            Assert.Equal("Unsaved Changes", asked);
        }

        [Fact]
        public void TreeJobsAreSavedAndOpenedAgain()
        {
            var f = NewProject();
            TreeMenu(f, null, "Insert Device");
            TreeMenu(f, null, "Insert HMI");
            TreeMenu(f, null, "Insert Page Container");
            TreeMenu(f, "Device 1", "Insert Data Container");
            TreeMenu(f, "Device 1\\Data Container 1", "Insert Data Structure");
            TreeMenu(f, "Page Container 1", "Insert Page");
            TreeMenu(f, "HMI 1", "Insert Page");
            AnswerText(() => "Press");
            TreeMenu(f, "Device 1", "Rename");
            AnswerText(() => "Jog");
            TreeMenu(f, "Page Container 1\\Page 1", "Copy Page");
            TreeMenu(f, "Press", "Duplicate Device");
            // Renaming one device's container leaves the links to the other's container of that name
            var quick = new QuickViewElement(f.ProjectManager.QuickViewElements, f.ProjectManager.DeviceManager);
            quick.DataLink = new DataElementLink(f.ProjectManager.DeviceManager, "Press - Copy", "Data Container 1", "Structure 1", 0);
            f.ProjectManager.QuickViewElements.Add(quick);
            AnswerText(() => "Axis");
            TreeMenu(f, "Press\\Data Container 1", "Rename");
            Assert.Equal("Press - Copy-Data Container 1:Structure 1[0]", quick.DataLink.LinkID);
            AnswerText(() => "Data Container 1");
            TreeMenu(f, "Press\\Axis", "Rename");
            TreeMenu(f, "Page Container 1", "Move Up");
            TreeMenu(f, "Press", "Move Down");
            AnswerBox("Yes");
            TreeMenu(f, "HMI 1\\Page 1", "Delete");
            var expected = new[] { "Quick View", "Data Trace", "Page Container 1", "Page Container 1\\Page 1", "Page Container 1\\Jog",
                "Press", "Press\\Data Container 1", "Press\\Data Container 1\\Structure 1", "HMI 1", "Press - Copy",
                "Press - Copy\\Data Container 1", "Press - Copy\\Data Container 1\\Structure 1" };
            Assert.Equal(expected, TreeTexts(f));

            string ksp = Path.Combine(dir, "tree.ksp");
            Save(f, ksp);
            Close(f);
            OpenFile(f, ksp);
            Assert.Equal(expected, TreeTexts(f));
        }

        [Fact]
        public void UserLevelFollowsThePasswordAndGatesNodesAndMenus()
        {
            var f = NewProject();
            TreeMenu(f, null, "Insert HMI");
            TreeMenu(f, "HMI 1", "Insert Page");
            Assert.Contains("HMI 1\\Page 1", TreeTexts(f));
            Assert.True(Field<ToolStripMenuItem>(f, "tsmiEdit").Visible);

            string failure = null;
            AnswerBox("OK", box => failure = box.Text);
            LogIn(f, "wrong");
            WaitFor(() => failure != null, "the failure");
            Assert.Equal("Login Failed", failure);
            Assert.Equal(AccessLevel.Knight, WM(f).UserLevel);

            LogIn(f, "<ADVANCED_PASSWORD>");
            Assert.Equal(AccessLevel.Advanced, WM(f).UserLevel);
            LogIn(f, "");
            Assert.Equal(AccessLevel.Basic, WM(f).UserLevel);
            Pump(200);
            // HMI pages are for the Knight level only; the edit menus too
            Assert.DoesNotContain("HMI 1\\Page 1", TreeTexts(f));
            Assert.False(Field<ToolStripMenuItem>(f, "tsmiEdit").Visible);
            Assert.Equal("User: Basic", Field<ToolStripItem>(f, "tsmiUserLevelDisplay").Text);
        }

        [Fact]
        public void WelcomeMessageCounterIntervalAndStartPageAreKept()
        {
            var f = NewProject();
            TreeMenu(f, null, "Insert Page Container");
            TreeMenu(f, "Page Container 1", "Insert Page");
            AnswerText(() => "Shift A only");
            Click(f, "tsmiSetWelcomeMessage_Click");
            AnswerText(() => "x");
            string failure = null;
            AnswerBox("OK", box => failure = box.Text);
            Click(f, "tsmiSetCounterInterval_Click");
            Assert.Equal("Set Interval Failure", failure);
            AnswerText(() => "250");
            Click(f, "tsmiSetCounterInterval_Click");
            OnModal(m => m is frmPageSelector, m =>
            {
                var boxes = Flatten(m).OfType<ComboBox>().ToList();
                boxes[boxes.FindIndex(b => b.Name == "cmbxPageContainerSelector")].SelectedIndex = 0;
                var pages = boxes.First(b => b.Name == "cmbxPageSelector");
                pages.SelectedIndex = pages.Items.IndexOf("Page 1");
                ButtonOf(m, "OK").PerformClick();
            });
            Click(f, "tsmiSetStartPage_Click");
            Assert.Equal("Page 1", WM(f).StartPageLink.PageName);
            string ksp = Path.Combine(dir, "welcome.ksp");
            Save(f, ksp);
            Close(f);

            Form welcome = null;
            string text = null;
            AnswerBox("OK", box => { welcome = box; text = string.Join(" ", Flatten(box).OfType<Label>().Select(l => l.Text)); });
            OpenFile(f, ksp);
            WaitFor(() => welcome != null, "the welcome message");
            Assert.Equal(System.Drawing.Color.Yellow.ToArgb(), welcome.BackColor.ToArgb());
            Assert.Contains("Shift A only", text);
            Assert.Equal(250, WM(f).TimerCounterInverval_ms);
            // The start page opens as a page display
            Assert.IsType<frmCustomPageDisplay>(WM(f).WorkspaceNodesCollection.First(n => n.Name == "Page 1").FormRef);
        }

        [Fact]
        public void DebugLogAndAboutShowWhatTheyHold()
        {
            var f = Start();
            Click(f, "tsmiOpenDebugLog_Click");
            WM(f).AddDebugEntry("Error", "Test", "Lost the drive");
            Pump(100);
            var items = Flatten(WM(f).DebugLogDisplay).OfType<ListView>().First().Items.Cast<ListViewItem>();
            Assert.Contains(items, i => i.SubItems[3].Text == "Lost the drive" && i.SubItems[1].Text == "Error");

            string about = null;
            OnModal(m => m is frmAbout, m => { about = string.Join(" ", Flatten(m).OfType<Label>().Select(l => l.Text)); ButtonOf(m, "OK").PerformClick(); });
            Click(f, "tsmiAbout_Click");
            Assert.Equal("BelteRel Version 2.4.1", about);
        }

        [Fact]
        public void DataLinkSearchReplacesABrokenLinkAndNavigationSearchFindsBrokenPages()
        {
            var f = NewProject();
            TreeMenu(f, null, "Insert Device");
            TreeMenu(f, "Device 1", "Insert Data Container");
            TreeMenu(f, "Device 1\\Data Container 1", "Insert Data Structure");
            TreeMenu(f, "Device 1\\Data Container 1", "Insert Data Structure");
            var device = f.ProjectManager.DeviceManager.DeviceList[0];
            foreach (var structure in device.DataStructureContainers[0].DataStructures) structure.Size = 2;
            var quick = new QuickViewElement(f.ProjectManager.QuickViewElements, f.ProjectManager.DeviceManager);
            quick.DataLink = new DataElementLink(f.ProjectManager.DeviceManager, "Device 1", "Data Container 1", "Structure 1", 1);
            f.ProjectManager.QuickViewElements.Add(quick);
            AnswerBox("Yes");
            TreeMenu(f, "Device 1\\Data Container 1\\Structure 1", "Delete");
            WaitFor(() => quick.DataLink.DataElement == null, "the structure to go");

            OnModal(m => m is frmDataLinkSearchAndReplace, m =>
            {
                var broken = Flatten(m).OfType<ComboBox>().First(c => c.Name == "cmbxBrokenLinks");
                Assert.Equal(new object[] { "Device 1-Data Container 1:Structure 1[1]" }, broken.Items.Cast<object>());
                broken.SelectedIndex = 0;
                OnModal(s => s is frmDataElementSelector, s =>
                {
                    var tree = Flatten(s).OfType<TreeView>().First();
                    tree.SelectedNode = tree.Nodes.Cast<TreeNode>().SelectMany(AllNodes).First(n => n.FullPath == "Device 1\\Data Container 1\\Structure 2\\[0] ");
                    ButtonOf(s, "OK").PerformClick();
                });
                Flatten(m).OfType<Button>().First(b => b.Name == "btnNewDataLinkSelector").PerformClick();
                Flatten(m).OfType<Button>().First(b => b.Name == "btnReplace").PerformClick();
                m.Close();
            });
            Click(f, "tsmiDataLinkSearchAndReplace_Click");
            Assert.Equal("Device 1-Data Container 1:Structure 2[0]", quick.DataLink.LinkID);

            // A navigation button of Page 1 leads to Page 2, which goes
            TreeMenu(f, null, "Insert Page Container");
            TreeMenu(f, "Page Container 1", "Insert Page");
            TreeMenu(f, "Page Container 1", "Insert Page");
            var page = f.ProjectManager.CustomPageContainers[0].Pages[0];
            var button = new CustomPageElement(page, "Next", ControlType.NavigationButton);
            button.ActiveState.AttributeSet.DestinationPageLink = new PageLink(f.ProjectManager, "", "Page Container 1", "Page 2");
            page.Elements.Add(button);
            AnswerBox("Yes");
            TreeMenu(f, "Page Container 1\\Page 2", "Delete");
            List<string> found = null;
            OnModal(m => m is frmNavigationLinkSearch, m =>
            {
                found = Flatten(m).OfType<TreeView>().First().Nodes.Cast<TreeNode>().SelectMany(AllNodes).Select(n => n.FullPath).ToList();
                m.Close();
            });
            Click(f, "tsmiNavigationLinkSearch_Click");
            Assert.Contains(found, p => p.StartsWith("Page Container 1\\Page Container 1\\Page 1\\Next\\") && p.EndsWith("\\Destination Page: Broken"));
        }

        [Fact]
        public void KspVersionsAndTheirAccessLevels()
        {
            Assert.Equal(KSPVersion.V2_4, Utilities.KSPVersionFromString(Utilities.StringFromKSPVersion(KSPVersion.V2_4)));
            Assert.Equal(KSPVersion.Unsupported, Utilities.KSPVersionFromString("2.5"));
            Assert.Equal("Undefined", Utilities.StringFromKSPVersion(KSPVersion.V1_3));
            // Before 2.1 there was no Advanced level: it reads as Basic
            Assert.Equal(AccessLevel.Basic, Utilities.AccessLevelConversionFromKSPVersion(AccessLevel.Advanced, KSPVersion.V2_0));
            Assert.Equal(AccessLevel.Advanced, Utilities.AccessLevelConversionFromKSPVersion(AccessLevel.Advanced, KSPVersion.V2_4));
            Assert.Equal(AccessLevel.Knight, Utilities.AccessLevelConversionFromKSPVersion(AccessLevel.Basic, KSPVersion.Unsupported));
        }
    }
}
