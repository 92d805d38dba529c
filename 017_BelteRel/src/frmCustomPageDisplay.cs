using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace BelteRel
{
    /// <summary>
    /// A custom page at run time: each element is drawn from its active state (place, size, text,
    /// colours, image, visibility), states are evaluated again on every update and on the page's
    /// timer; navigation, connect, commit and revert buttons do their jobs.
    /// Operations (numeric, button, textbox, grid) and shift groups are not run here.
    /// </summary>
    public class frmCustomPageDisplay : KnightForm
    {
        public CustomPage Page;
        /// <summary>
        /// The project's start page cannot be closed by the user; config mode sets this to close it.
        /// </summary>
        public bool OverrideStartPageCloseRestriction = false;

        private PictureBox picbxPage;
        private Timer PageTimer = new Timer();
        private List<ElementControlPair> ElementControls = new List<ElementControlPair>();

        public frmCustomPageDisplay(WorkspaceManager WorkspaceManager, CustomPage Page) : base(WorkspaceManager)
        {
            this.Page = Page;

            InitializeComponent();

            PageTimer.Tick += PageTimer_Tick;
            InitializeDisplay();

            Show(WorkspaceManager.MainForm.MainDock, DockState.Document);
        }

        public void Rename()
        {
            Text = Page.Name;
        }

        /// <summary>
        /// Starts the page afresh: counter at zero, timer at the workspace's interval, all
        /// elements drawn.
        /// </summary>
        public void InitializeDisplay()
        {
            Rename();
            Page.Reset();
            PageTimer.Stop();
            PageTimer.Interval = WorkspaceManager.TimerCounterInverval_ms > 0 ? WorkspaceManager.TimerCounterInverval_ms : 125;
            PageTimer.Start();
            UpdateDisplay(true);
        }

        /// <summary>
        /// Shows another page of the same HMI in this window.
        /// </summary>
        public void UpdatePage(CustomPage NewPage)
        {
            Page = NewPage;
            InitializeDisplay();
        }

        /// <summary>
        /// Evaluates every element's state and redraws the page.
        /// </summary>
        public void UpdateDisplay(bool Initialize)
        {
            foreach (CustomPageElement Element in Page.Elements)
            {
                Element.UpdateActiveState();
            }
            DrawPage();
        }

        /// <summary>
        /// Redraws the page when one of its elements uses one of the links.
        /// </summary>
        public void UpdateDisplayElements(List<DataElementLink> ChangedLinks)
        {
            if (Page.AllDataLinks.Any(L => ChangedLinks.Any(C => C.LinkID == L.LinkID)))
            {
                UpdateDisplay(false);
            }
        }

        private void PageTimer_Tick(object sender, EventArgs e)
        {
            Page.TimerCount++;
            UpdateDisplay(false);
        }

        private void DrawPage()
        {
            picbxPage.SuspendLayout();
            foreach (ElementControlPair Pair in ElementControls) Pair.ControlRef.Dispose();
            ElementControls.Clear();
            picbxPage.Controls.Clear();

            picbxPage.Size = new Size(Page.Width, Page.Height);
            picbxPage.BackColor = Page.BackgroundColor;
            picbxPage.Image = Page.BackgroundImage?.Image;

            // Higher layers are added later and so drawn on top
            foreach (CustomPageElement Element in Page.Elements.Where(E => E.ActiveState != null).OrderBy(E => E.ActiveState.AttributeSet.Layer))
            {
                Control NewControl = CreateControl(Element);
                if (NewControl == null) continue;
                ElementControls.Add(new ElementControlPair(Element, NewControl));
                picbxPage.Controls.Add(NewControl);
                picbxPage.Controls.SetChildIndex(NewControl, 0);
            }
            picbxPage.ResumeLayout();
        }

        private Control CreateControl(CustomPageElement Element)
        {
            CustomPageElementAttributeSet Attributes = Element.ActiveState.AttributeSet;
            Control NewControl;
            switch (Element.Type)
            {
                case ControlType.Label: NewControl = new Label(); break;
                case ControlType.Indicator:
                case ControlType.Grid: NewControl = new PictureBox(); break;
                case ControlType.TextBox: NewControl = new TextBox { AutoSize = false, ReadOnly = true }; break;
                case ControlType.Button:
                case ControlType.ConnectButton:
                case ControlType.CommitButton:
                case ControlType.RevertButton:
                case ControlType.NavigationButton: NewControl = new Button(); break;
                default: return null;
            }

            NewControl.Name = Element.SelectionID;
            NewControl.Size = new Size(Attributes.Width, Attributes.Height);
            NewControl.Location = Attributes.GetAlignmentAdjustedLocation(Attributes.Width, Attributes.Height);
            NewControl.Visible = Attributes.Visible;
            NewControl.Enabled = Attributes.ControlEnabled;
            if (Attributes.HasTextAttributes) NewControl.Text = Attributes.LinkedText.TextOutput;
            if (Attributes.HasTextStyleAttributes)
            {
                NewControl.ForeColor = Attributes.TextColor;
                NewControl.Font = new Font(Attributes.Font, (float)Attributes.FontSize, GraphicsUnit.Pixel);
                if (NewControl is Label) ((Label)NewControl).TextAlign = Utilities.ContentAlignmentFromAlignment(Attributes.TextAlignment);
                else if (NewControl is Button) ((Button)NewControl).TextAlign = Utilities.ContentAlignmentFromAlignment(Attributes.TextAlignment);
                else if (NewControl is TextBox) ((TextBox)NewControl).TextAlign = Utilities.HorizontalAlignmentFromAlignment(Attributes.TextAlignment);
            }
            if (Attributes.HasBackgroundColorAttributes)
            {
                try { NewControl.BackColor = Attributes.BackgroundColor; }
                catch (ArgumentException) { NewControl.BackColor = Color.White; }
            }
            if (Attributes.HasBackgroundImageAttributes && Attributes.BackgroundImage != null)
            {
                NewControl.BackgroundImage = Attributes.BackgroundImage.Image;
                NewControl.BackgroundImageLayout = ImageLayout.Stretch;
            }

            KnightDevice Device = Element.ParentDevice;
            switch (Element.Type)
            {
                case ControlType.NavigationButton:
                    NewControl.Click += (s, e) => Navigate(Attributes.DestinationPageLink);
                    break;
                case ControlType.ConnectButton:
                    if (Device != null) NewControl.Click += (s, e) =>
                    {
                        if (Device.ConnectionStatus == DeviceConnectionState.Connected) Device.TriggerDisconnect(false);
                        else Device.TriggerConnect();
                    };
                    break;
                case ControlType.CommitButton:
                    if (Device != null) NewControl.Click += (s, e) => Device.TriggerCommit();
                    break;
                case ControlType.RevertButton:
                    if (Device != null) NewControl.Click += (s, e) => Device.TriggerRevert();
                    break;
            }
            return NewControl;
        }

        private void Navigate(PageLink Destination)
        {
            CustomPage DestinationPage = Destination?.Page;
            if (DestinationPage != null)
            {
                WorkspaceManager.OpenKnightForm(WorkspaceManager.ProjectManager.GetCustomPageWorkspaceNode(DestinationPage), false);
            }
        }

        private void frmCustomPageDisplay_Activated(object sender, EventArgs e)
        {
            WorkspaceManager.FocusedPageID = Page.PageID;
        }

        private void frmCustomPageDisplay_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = false;

            // The start page stays open while the project is; the main window closing keeps nodes' forms
            bool IsStartPage = WorkspaceManager.ProjectManager.GetCustomPage(WorkspaceManager.StartPageLink) == Page;
            if (e.CloseReason == CloseReason.MdiFormClosing && WorkspaceManager.FormHasWorkspaceNodeReference(this))
            {
                e.Cancel = true;
            }
            else if (IsStartPage && !OverrideStartPageCloseRestriction && !WorkspaceManager.ProjectClosing && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
            }
            else
            {
                PageTimer.Stop();
                WorkspaceManager.RemoveFormRef(this);
            }
        }

        private void InitializeComponent()
        {
            this.picbxPage = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picbxPage)).BeginInit();
            this.SuspendLayout();
            // 
            // picbxPage
            // 
            this.picbxPage.Location = new Point(0, 0);
            this.picbxPage.Name = "picbxPage";
            this.picbxPage.SizeMode = PictureBoxSizeMode.StretchImage;
            // 
            // frmCustomPageDisplay
            // 
            this.AutoScroll = true;
            this.ClientSize = new Size(800, 600);
            this.Controls.Add(this.picbxPage);
            this.Name = "frmCustomPageDisplay";
            this.Activated += new EventHandler(this.frmCustomPageDisplay_Activated);
            this.FormClosing += new FormClosingEventHandler(this.frmCustomPageDisplay_FormClosing);
            this.Disposed += (s, e) => PageTimer.Dispose();
            ((System.ComponentModel.ISupportInitialize)(this.picbxPage)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
