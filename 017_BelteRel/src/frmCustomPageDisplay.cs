using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace BelteRel
{
    /// <summary>
    /// A custom page at run time. Each element gets its control once per page; every update picks
    /// the element's active state and applies its attributes (size and location with their shift
    /// groups, linked text, colours, image, border, visibility). Buttons, text boxes and grids run
    /// their operation groups and write the results to the data links; navigation, connect,
    /// commit and revert buttons act on pages and devices. Pages of an HMI container show full
    /// screen in one window that follows the navigation; standard pages open docked.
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
        /// <summary>
        /// The pairs in the z-order last applied, lowest layer first.
        /// </summary>
        private List<ElementControlPair> DrawOrder = new List<ElementControlPair>();
        /// <summary>
        /// The state each element was last drawn with; borders are repainted when it changes.
        /// </summary>
        private Dictionary<CustomPageElement, CustomPageElementState> DrawnStates = new Dictionary<CustomPageElement, CustomPageElementState>();
        /// <summary>
        /// Button hold times: a release that comes before the hold time has run out waits for it;
        /// with Queue Clicks, presses during the hold time are counted and replayed after it.
        /// </summary>
        private List<CustomPageElement> PendingReleases = new List<CustomPageElement>();
        private Dictionary<CustomPageElement, int> QueuedClicks = new Dictionary<CustomPageElement, int>();
        /// <summary>
        /// The element under a click-through indicator that took the indicator's mouse down.
        /// </summary>
        private Dictionary<ElementControlPair, ElementControlPair> ClickThroughTargets = new Dictionary<ElementControlPair, ElementControlPair>();

        public frmCustomPageDisplay(WorkspaceManager WorkspaceManager, CustomPage Page) : base(WorkspaceManager)
        {
            this.Page = Page;

            InitializeComponent();

            PageTimer.Tick += PageTimer_Tick;
            InitializeDisplay();

            if (Page.ParentContainer.Type == CustomPageContainerType.HMI)
            {
                // The HMI floats in a borderless window over the whole screen; the factory is
                // swapped only for this window, so other floating forms stay sizable. Given
                // bounds place the window itself, not the system's default location.
                DockPanelExtender Extender = WorkspaceManager.MainForm.MainDock.Theme.Extender;
                DockPanelExtender.IFloatWindowFactory Factory = Extender.FloatWindowFactory;
                Extender.FloatWindowFactory = new FullScreenCustomFloatWindowFactory();
                Show(WorkspaceManager.MainForm.MainDock, Screen.PrimaryScreen.Bounds);
                Extender.FloatWindowFactory = Factory;
            }
            else
            {
                Show(WorkspaceManager.MainForm.MainDock, DockState.Document);
            }
        }

        public void Rename()
        {
            Text = Page.Name;
        }

        /// <summary>
        /// Starts the page afresh: counter at zero, timer at the workspace's interval, the controls
        /// made again and drawn.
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
        /// Shows another page in this window (HMI navigation).
        /// </summary>
        public void UpdatePage(CustomPage NewPage)
        {
            Page = NewPage;
            InitializeDisplay();
        }

        /// <summary>
        /// Evaluates every element's state and draws it; Initialize makes the controls first.
        /// </summary>
        public void UpdateDisplay(bool Initialize)
        {
            if (Initialize)
            {
                CreateElementControls();
            }

            foreach (ElementControlPair Pair in ElementControls)
            {
                Pair.ElementRef.UpdateActiveState();
                ApplyActiveState(Pair);
            }

            // Higher layers are drawn on top; the order only changes when a state changes layer.
            List<ElementControlPair> Order = ElementControls.OrderBy(P => P.ElementRef.ActiveState.AttributeSet.Layer).ToList();
            if (!Order.SequenceEqual(DrawOrder))
            {
                foreach (ElementControlPair Pair in Order)
                {
                    Pair.BorderControlRef?.BringToFront();
                    Pair.ControlRef.BringToFront();
                }
                DrawOrder = Order;
            }
        }

        /// <summary>
        /// Redraws the page when one of its elements uses one of the links.
        /// </summary>
        public void UpdateDisplayElements(List<DataElementLink> ChangedLinks)
        {
            if (Page.AllDataLinks.Any(L => ChangedLinks.Any(C => C.XMLID == L.XMLID)))
            {
                UpdateDisplay(false);
            }
        }

        private void PageTimer_Tick(object sender, EventArgs e)
        {
            Page.TimerCount++;
            UpdateDisplay(false);
        }

        #region Drawing
        private void CreateElementControls()
        {
            picbxPage.SuspendLayout();
            foreach (ElementControlPair Pair in ElementControls)
            {
                Pair.ControlRef.Dispose();
                Pair.BorderControlRef?.Dispose();
            }
            ElementControls.Clear();
            DrawOrder.Clear();
            DrawnStates.Clear();
            ClickThroughTargets.Clear();
            picbxPage.Controls.Clear();

            picbxPage.Size = new Size(Page.Width, Page.Height);
            picbxPage.BackColor = Page.BackgroundColor;
            picbxPage.Image = Page.BackgroundImage?.Image;

            foreach (CustomPageElement Element in Page.Elements)
            {
                Control NewControl;
                Control NewBorderControl = null;
                switch (Element.Type)
                {
                    case ControlType.Label: NewControl = new Label(); break;
                    case ControlType.Indicator:
                    case ControlType.Grid: NewControl = new PictureBox(); break;
                    case ControlType.TextBox:
                        NewControl = new TextBox { AutoSize = false };
                        // The border, background and image of a text box are drawn on a picture
                        // box behind it, as in the designer.
                        NewBorderControl = new PictureBox { Name = Element.BorderSelectionID };
                        break;
                    case ControlType.Button:
                    case ControlType.ConnectButton:
                    case ControlType.CommitButton:
                    case ControlType.RevertButton:
                    case ControlType.NavigationButton: NewControl = new Button(); break;
                    default: continue;
                }
                NewControl.Name = Element.SelectionID;

                ElementControlPair Pair = new ElementControlPair(Element, NewControl, NewBorderControl);
                NewControl.MouseDown += (s, e) => { if (e.Button == MouseButtons.Left) ElementMouseDown(Pair, e.Location); };
                NewControl.MouseUp += (s, e) => { if (e.Button == MouseButtons.Left) ElementMouseUp(Pair); };
                if (NewControl is Button)
                {
                    NewControl.Click += (s, e) => ElementClicked(Pair);
                }
                if (NewControl is TextBox)
                {
                    NewControl.KeyDown += (s, e) => TextBoxKeyDown(Pair, e);
                    NewControl.Leave += (s, e) => NewControl.Text = LinkedTextOutput(Element, Element.ActiveState.AttributeSet);
                }
                (NewBorderControl ?? NewControl).Paint += (s, p) => DrawBorder((Control)s, p, Element);

                if (NewBorderControl != null)
                {
                    picbxPage.Controls.Add(NewBorderControl);
                }
                picbxPage.Controls.Add(NewControl);
                ElementControls.Add(Pair);
            }
            picbxPage.ResumeLayout();
        }

        /// <summary>
        /// Applies the element's active state to its control(s).
        /// </summary>
        private void ApplyActiveState(ElementControlPair Pair)
        {
            CustomPageElement Element = Pair.ElementRef;
            CustomPageElementAttributeSet Attributes = Element.ActiveState.AttributeSet;
            Control ElementControl = Pair.ControlRef;
            Control BorderControl = Pair.BorderControlRef;

            // The size shift changes width and height; the location shift moves the anchor point,
            // which the alignment then turns into the top-left corner.
            int Width = ShiftedValue(Element, Attributes.SizeShift, ShiftAxis.W, Attributes.Width);
            int Height = ShiftedValue(Element, Attributes.SizeShift, ShiftAxis.H, Attributes.Height);
            Point Location = Attributes.GetAlignmentAdjustedLocation(Width, Height);
            Location.Offset(ShiftedValue(Element, Attributes.LocationShift, ShiftAxis.X, Attributes.LocationX) - Attributes.LocationX,
                ShiftedValue(Element, Attributes.LocationShift, ShiftAxis.Y, Attributes.LocationY) - Attributes.LocationY);
            Rectangle Bounds = new Rectangle(Location, new Size(Width, Height));

            if (BorderControl != null)
            {
                BorderControl.Bounds = Bounds;
                if (Attributes.BorderStyle != BorderStyle.Default)
                {
                    int ControlHeight = Utilities.GetBorderedControlHeight(Height, Attributes.GetTextHeight(), Attributes.BorderThickness, Attributes.Padding);
                    Bounds = new Rectangle(Utilities.GetBorderedControlLocation(Location, Height, ControlHeight, Attributes.TextAlignment, Attributes.BorderThickness, Attributes.Padding),
                        new Size(Utilities.GetBorderedControlWidth(Width, Attributes.BorderThickness, Attributes.Padding), ControlHeight));
                }
                BorderControl.Visible = Attributes.Visible;
                BorderControl.Enabled = Attributes.ControlEnabled;
                SetBackColor(BorderControl, Attributes.BackgroundColor);
            }
            ElementControl.Bounds = Bounds;
            ElementControl.Visible = Attributes.Visible;
            ElementControl.Enabled = Attributes.ControlEnabled;

            // A text box keeps what the user is typing until it is entered or left.
            if (Attributes.HasTextAttributes && !(ElementControl is TextBox && ElementControl.Focused))
            {
                ElementControl.Text = LinkedTextOutput(Element, Attributes);
            }
            if (Attributes.HasTextStyleAttributes)
            {
                ElementControl.ForeColor = Attributes.TextColor;
                if (ElementControl.Font.Name != Attributes.Font || ElementControl.Font.Size != Attributes.FontSize || ElementControl.Font.Unit != GraphicsUnit.Pixel)
                {
                    ElementControl.Font = new Font(Attributes.Font, (float)Attributes.FontSize, GraphicsUnit.Pixel);
                }
                if (ElementControl is Label) ((Label)ElementControl).TextAlign = Utilities.ContentAlignmentFromAlignment(Attributes.TextAlignment);
                else if (ElementControl is Button) ((Button)ElementControl).TextAlign = Utilities.ContentAlignmentFromAlignment(Attributes.TextAlignment);
                else if (ElementControl is TextBox) ((TextBox)ElementControl).TextAlign = Utilities.HorizontalAlignmentFromAlignment(Attributes.TextAlignment);
            }
            if (Attributes.HasBackgroundColorAttributes)
            {
                SetBackColor(ElementControl, Attributes.BackgroundColor);
            }
            if (Attributes.HasBackgroundImageAttributes)
            {
                ElementControl.BackgroundImage = Attributes.BackgroundImage?.Image;
                ElementControl.BackgroundImageLayout = ImageLayout.Stretch;
            }
            if (Attributes.HasBorderAttributes)
            {
                // Default keeps the control's own border; the other styles are painted.
                if (ElementControl is TextBox) ((TextBox)ElementControl).BorderStyle = Attributes.BorderStyle == BorderStyle.Default ? System.Windows.Forms.BorderStyle.Fixed3D : System.Windows.Forms.BorderStyle.None;
                else if (ElementControl is Button) ((Button)ElementControl).FlatStyle = Attributes.BorderStyle == BorderStyle.Default ? FlatStyle.Standard : FlatStyle.Popup;
            }
            if (Attributes.HasTextboxAttributes)
            {
                ((TextBox)ElementControl).ReadOnly = Attributes.ReadOnly;
                ((TextBox)ElementControl).PasswordChar = Attributes.MaskCharacter;
            }

            CustomPageElementState DrawnState;
            if (!DrawnStates.TryGetValue(Element, out DrawnState) || DrawnState != Element.ActiveState)
            {
                DrawnStates[Element] = Element.ActiveState;
                (BorderControl ?? ElementControl).Invalidate();
            }
        }

        private static void SetBackColor(Control Control, Color BackColor)
        {
            // Some controls refuse some colours (a transparent text box); they are shown white.
            try { Control.BackColor = BackColor; }
            catch (ArgumentException) { Control.BackColor = Color.White; }
        }

        private void DrawBorder(Control C, PaintEventArgs p, CustomPageElement Element)
        {
            CustomPageElementAttributeSet Attributes = Element.ActiveState.AttributeSet;
            ButtonBorderStyle Style = Utilities.ButtonBorderStyleFromBorderStyle(Attributes.BorderStyle);
            if (Attributes.HasBorderAttributes && Attributes.BorderThickness > 0 && Style != ButtonBorderStyle.None)
            {
                Color BorderColor = Attributes.BorderColor;
                int Width = Attributes.BorderThickness;
                ControlPaint.DrawBorder(p.Graphics, C.ClientRectangle, BorderColor, Width, Style, BorderColor, Width, Style, BorderColor, Width, Style, BorderColor, Width, Style);
            }
        }

        /// <summary>
        /// The linked text with its live values; until its inputs are read the values show
        /// unevaluated.
        /// </summary>
        private string LinkedTextOutput(CustomPageElement Element, CustomPageElementAttributeSet Attributes)
        {
            DataLinkedText LinkedText = Attributes.LinkedText;
            if (!LinkedText.InputsInitialized)
            {
                return LinkedText.UnevaluatedTextOutput;
            }
            try
            {
                return LinkedText.TextOutput;
            }
            catch (Exception Ex)
            {
                // Only the first failure of a run throws; the text is read again with its "?".
                ReportEvaluationFailure(Element, "Linked text evaluation failure", Ex.Message);
                return LinkedText.TextOutput;
            }
        }

        private int ShiftedValue(CustomPageElement Element, ShiftExpressionGroup Shift, ShiftAxis Axis, int Origin)
        {
            // A shift waits for its inputs to be read; a broken link is reported by the state
            // evaluation.
            if (Shift.Inputs.Any(I => I.DataElement == null || !I.DataElement.ClientDataInitialized))
            {
                return Origin;
            }
            try
            {
                return Shift.GetShiftedAxisValue(Axis, Origin, Page.TimerCount);
            }
            catch (Exception Ex)
            {
                ReportEvaluationFailure(Element, "Shift evaluation failure", Ex.Message);
                return Origin;
            }
        }

        private void ReportEvaluationFailure(CustomPageElement Element, string Caption, string Message)
        {
            WorkspaceManager.AddDebugEntry("Error", "frmCustomPageDisplay", Caption + " for " + Element.Name + " on page " + Page.Name + ". " + Message);
            WorkspaceManager.MainForm?.BeginInvoke(new MethodInvoker(() =>
            {
                FlexibleMessageBox.Show(WorkspaceManager.MainForm, Caption + " for " + Element.Name + ".\n" + Message, "Evaluation Error", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White, false);
            }));
        }
        #endregion

        #region User input
        private void ElementMouseDown(ElementControlPair Pair, Point ControlLocation)
        {
            CustomPageElementAttributeSet Attributes = Pair.ElementRef.ActiveState.AttributeSet;
            switch (Pair.ElementRef.Type)
            {
                case ControlType.Button:
                    PressButton(Pair.ElementRef);
                    break;
                case ControlType.Grid:
                    // The hit is given as fractions of the grid, 0 to 1 from left and from top.
                    RunOperations(Pair.ElementRef, Attributes.GridOperation, new Dictionary<UserEnvironmentInput, string>
                    {
                        { UserEnvironmentInput.GridHitX, ((double)ControlLocation.X / Pair.ControlRef.Width).ToString(CultureInfo.InvariantCulture) },
                        { UserEnvironmentInput.GridHitY, ((double)ControlLocation.Y / Pair.ControlRef.Height).ToString(CultureInfo.InvariantCulture) },
                    });
                    break;
                case ControlType.Indicator:
                    if (Attributes.ClickThrough)
                    {
                        // The click goes to the top element under the indicator.
                        Point PageLocation = new Point(Pair.ControlRef.Left + ControlLocation.X, Pair.ControlRef.Top + ControlLocation.Y);
                        ElementControlPair Target = picbxPage.Controls.Cast<Control>()
                            .Select(C => ElementControls.Find(P => P != Pair && P.ControlRef == C))
                            .FirstOrDefault(P => P != null && P.ControlRef.Visible && P.ControlRef.Enabled && P.ControlRef.Bounds.Contains(PageLocation));
                        if (Target != null)
                        {
                            ClickThroughTargets[Pair] = Target;
                            ElementMouseDown(Target, new Point(PageLocation.X - Target.ControlRef.Left, PageLocation.Y - Target.ControlRef.Top));
                        }
                    }
                    break;
            }
        }

        private void ElementMouseUp(ElementControlPair Pair)
        {
            ElementControlPair Target;
            if (Pair.ElementRef.Type == ControlType.Button)
            {
                ReleaseButton(Pair.ElementRef);
            }
            else if (ClickThroughTargets.TryGetValue(Pair, out Target))
            {
                ClickThroughTargets.Remove(Pair);
                ElementMouseUp(Target);
                ElementClicked(Target);
            }
        }

        private void ElementClicked(ElementControlPair Pair)
        {
            CustomPageElementAttributeSet Attributes = Pair.ElementRef.ActiveState.AttributeSet;
            KnightDevice Device = Attributes.LinkedDevice;
            switch (Pair.ElementRef.Type)
            {
                case ControlType.NavigationButton:
                    // After the click is done, because the page's controls may be made anew.
                    BeginInvoke(new MethodInvoker(() => Navigate(Attributes)));
                    break;
                case ControlType.ConnectButton:
                    if (Device != null) ConnectOrDisconnect(Device);
                    break;
                case ControlType.CommitButton:
                    Device?.TriggerCommit();
                    break;
                case ControlType.RevertButton:
                    Device?.TriggerRevert();
                    break;
            }
        }

        private void ConnectOrDisconnect(KnightDevice Device)
        {
            // As the device overview's connect button, with its questions before a disconnect.
            switch (Device.ConnectionStatus)
            {
                case DeviceConnectionState.Disconnected:
                case DeviceConnectionState.Disconnected_Lost:
                    Device.TriggerConnect();
                    break;
                case DeviceConnectionState.Connected:
                    bool Disconnect = true;
                    if (Device.PendingNewValues)
                    {
                        Disconnect = FlexibleMessageBox.Show(WorkspaceManager.MainForm, "There are parameter changes that have not been downloaded. Disconnect anyway?", "Pending Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, Color.White) == DialogResult.Yes;
                    }
                    if (Disconnect && Device.CommitDefined && Device.UncommittedDownloads)
                    {
                        Disconnect = FlexibleMessageBox.Show(WorkspaceManager.MainForm, "There are downloads that have not been committed. Disconnect anyway?", "Uncommitted Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, Color.White) == DialogResult.Yes;
                    }
                    if (Disconnect)
                    {
                        Device.TriggerDisconnect(false);
                    }
                    break;
            }
            UpdateDisplay(false);
        }

        private void Navigate(CustomPageElementAttributeSet Attributes)
        {
            PageLink Destination = Attributes.DestinationPageLink;
            if (Destination.PageName == "(Exit)")
            {
                OverrideStartPageCloseRestriction = true;
                Close();
                return;
            }

            CustomPage DestinationPage = Destination.Page;
            if (DestinationPage == null)
            {
                FlexibleMessageBox.Show(WorkspaceManager.MainForm, "Destination page " + Destination.DisplayID + " not found.", "Navigation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // HMI pages share one window (OpenKnightForm moves it to the page); a standard page
            // opens in its own tab when asked to or when it is open already, else here.
            WorkspaceNode DestinationNode = WorkspaceManager.ProjectManager.GetCustomPageWorkspaceNode(DestinationPage);
            if (Attributes.OpenNewTab || DestinationPage.ParentContainer.Type == CustomPageContainerType.HMI || DestinationNode.FormRef != null)
            {
                WorkspaceManager.OpenKnightForm(DestinationNode, false);
            }
            else
            {
                WorkspaceManager.UpdateCustomPageFormRef(this, DestinationPage);
                UpdatePage(DestinationPage);
            }
        }

        private void PressButton(CustomPageElement Element)
        {
            if (Element.ButtonTimerActive)
            {
                if (Element.ActiveState.AttributeSet.QueueClicks)
                {
                    QueuedClicks[Element] = (QueuedClicks.ContainsKey(Element) ? QueuedClicks[Element] : 0) + 1;
                }
                return;
            }

            SetButtonState(Element, ButtonStates.Pressed);

            // The pressed state's hold time keeps the press for at least that long.
            int HoldTime = Element.ActiveState.AttributeSet.MinimumButtonOperationHoldTime;
            if (HoldTime > 0)
            {
                Element.ButtonTimerActive = true;
                Element.ButtonTimer = new System.Timers.Timer(HoldTime) { AutoReset = false, SynchronizingObject = this };
                Element.ButtonTimer.Elapsed += (s, e) => ButtonHoldTimeElapsed(Element);
                Element.ButtonTimer.Start();
            }
        }

        private void ReleaseButton(CustomPageElement Element)
        {
            if (Element.ButtonTimerActive)
            {
                if (!PendingReleases.Contains(Element)) PendingReleases.Add(Element);
            }
            else if (Element.ButtonState == ButtonStates.Pressed)
            {
                SetButtonState(Element, ButtonStates.Released);
            }
        }

        private void ButtonHoldTimeElapsed(CustomPageElement Element)
        {
            Element.ButtonTimer.Dispose();
            Element.ButtonTimer = null;
            Element.ButtonTimerActive = false;
            if (IsDisposed) return;

            if (PendingReleases.Remove(Element))
            {
                SetButtonState(Element, ButtonStates.Released);
            }
            if (QueuedClicks.ContainsKey(Element) && QueuedClicks[Element] > 0 && Element.ButtonState == ButtonStates.Released)
            {
                QueuedClicks[Element]--;
                PressButton(Element);
                ReleaseButton(Element);
            }
        }

        /// <summary>
        /// A press or release picks the state for it, and that state's button operation runs with
        /// the button-pressed input.
        /// </summary>
        private void SetButtonState(CustomPageElement Element, ButtonStates State)
        {
            lock (Element.ButtonLock)
            {
                Element.ButtonState = State;
            }
            Element.UpdateActiveState();
            RunOperations(Element, Element.ActiveState.AttributeSet.ButtonOperation, new Dictionary<UserEnvironmentInput, string>
            {
                { UserEnvironmentInput.ButtonPressed, State == ButtonStates.Pressed ? "true" : "false" },
            });
        }

        private void TextBoxKeyDown(ElementControlPair Pair, KeyEventArgs e)
        {
            CustomPageElementAttributeSet Attributes = Pair.ElementRef.ActiveState.AttributeSet;
            if (e.KeyCode == Keys.Enter && !Attributes.ReadOnly)
            {
                e.SuppressKeyPress = true;
                string EnteredText = Pair.ControlRef.Text;
                // Focus leaves the box so it shows the linked text again.
                picbxPage.Focus();
                ActiveControl = null;
                RunOperations(Pair.ElementRef, Attributes.TextboxOperation, new Dictionary<UserEnvironmentInput, string>
                {
                    { UserEnvironmentInput.ManualTextboxInput, EnteredText },
                });
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                Pair.ControlRef.Text = LinkedTextOutput(Pair.ElementRef, Attributes);
            }
        }

        /// <summary>
        /// Evaluates each operation with the inputs' values and the user's input, and writes the
        /// results: to the outputs' offline values for operations marked offline, else to the
        /// devices at once.
        /// </summary>
        private void RunOperations(CustomPageElement Element, OperationGroup Group, Dictionary<UserEnvironmentInput, string> UserInputs)
        {
            string FailureMessage = "";
            Dictionary<KnightDevice, List<DataElement>> Downloads = new Dictionary<KnightDevice, List<DataElement>>();

            if (!Group.InputsValid)
            {
                FailureMessage += "Broken data link in the operation inputs.\n";
            }
            else if (!Group.InputsInitialized)
            {
                FailureMessage += "Client data not initialized for the operation inputs.\n";
            }
            else
            {
                for (int i = 0; i < Group.Outputs.Count && i < Group.Operations.Count; i++)
                {
                    DataElement Output = Group.Outputs[i].DataElement;
                    bool Offline = Group.Operations[i].StartsWith(OperationGroup.OutputToOfflinePrefix);
                    string Expression = InstantiateOperation(Group, Group.Operations[i].Replace(OperationGroup.OutputToOfflinePrefix, ""), UserInputs);

                    string Value;
                    try
                    {
                        Value = ValueText(new DataTable().Compute(Expression, null));
                    }
                    catch (Exception Ex)
                    {
                        FailureMessage += "Failed to evaluate O" + (i + 1) + " = " + Expression + ". " + Ex.Message + "\n";
                        continue;
                    }

                    if (Output == null)
                    {
                        FailureMessage += "Broken data link for O" + (i + 1) + ".\n";
                    }
                    else if (Offline)
                    {
                        Output.OfflineValue = Value;
                    }
                    else
                    {
                        Output.NewValue = Value;
                        if (!Downloads.ContainsKey(Output.ParentDevice)) Downloads[Output.ParentDevice] = new List<DataElement>();
                        Downloads[Output.ParentDevice].Add(Output);
                    }
                }
            }

            // The user's write goes before the device's polling: the flag makes its upload pass
            // stop and wait on the lock until the write is done.
            foreach (KeyValuePair<KnightDevice, List<DataElement>> Download in Downloads)
            {
                lock (WorkspaceManager.UserInputInterruptLock)
                {
                    WorkspaceManager.UserInputInterruptFlag = true;
                    try
                    {
                        Download.Key.DownloadElements(Download.Value);
                    }
                    finally
                    {
                        WorkspaceManager.UserInputInterruptFlag = false;
                    }
                }
            }

            if (FailureMessage != "")
            {
                ReportEvaluationFailure(Element, "Operation failure", FailureMessage);
            }
            UpdateDisplay(false);
        }

        /// <summary>
        /// Puts the inputs' values (and their offline value, limits and description functions)
        /// and the user's input into an operation. Later inputs go first, so I1 does not match
        /// inside I10.
        /// </summary>
        private string InstantiateOperation(OperationGroup Group, string Expression, Dictionary<UserEnvironmentInput, string> UserInputs)
        {
            foreach (DataElementLink Input in Group.Inputs.Reverse<DataElementLink>())
            {
                string ID = Group.GetInputID(Input);
                DataElement Data = Input.DataElement;
                Expression = Expression.Replace(Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, ID), Data.OfflineValue);
                Expression = Expression.Replace(Utilities.GetFunctionExpression(OperationGroup.LowerLimitFunctionName, ID), Data.LowerLimit);
                Expression = Expression.Replace(Utilities.GetFunctionExpression(OperationGroup.UpperLimitFunctionName, ID), Data.UpperLimit);
                Expression = Expression.Replace(Utilities.GetFunctionExpression(OperationGroup.DescriptionUpperCaseFunctionName, ID), "'" + Data.Description.ToUpper().Replace("'", "''") + "'");
                Expression = Expression.Replace(Utilities.GetFunctionExpression(OperationGroup.DescriptionFunctionName, ID), "'" + Data.Description.Replace("'", "''") + "'");
                Expression = Expression.Replace(ID, Data.OnlineValue);
            }
            Expression = Expression.Replace(Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.TimerCount), Page.TimerCount.ToString());
            foreach (KeyValuePair<UserEnvironmentInput, string> UserInput in UserInputs)
            {
                Expression = Expression.Replace(Utilities.GetUserEnvironmentInputTag(UserInput.Key), UserInput.Value);
            }
            return Expression;
        }

        /// <summary>
        /// The text a computed value is written as: true and false as 1 and 0, fractions with a
        /// point, whole decimals without one (50.0 as 50).
        /// </summary>
        private static string ValueText(object Result)
        {
            if (Result is bool) return (bool)Result ? "1" : "0";
            if (Result is double || Result is float || Result is decimal) return Convert.ToDouble(Result).ToString(CultureInfo.InvariantCulture);
            return Convert.ToString(Result, CultureInfo.InvariantCulture);
        }
        #endregion

        private void frmCustomPageDisplay_Enter(object sender, EventArgs e)
        {
            WorkspaceManager.FocusedPageID = Page.PageID;
        }

        private void frmCustomPageDisplay_Leave(object sender, EventArgs e)
        {
            // "0" is stored while no page has focus.
            WorkspaceManager.FocusedPageID = "0";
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
                foreach (CustomPageElement Element in Page.Elements.Where(E => E.ButtonTimer != null))
                {
                    Element.ButtonTimer.Dispose();
                    Element.ButtonTimer = null;
                    Element.ButtonTimerActive = false;
                }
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
            this.Enter += new EventHandler(this.frmCustomPageDisplay_Enter);
            this.Leave += new EventHandler(this.frmCustomPageDisplay_Leave);
            this.FormClosing += new FormClosingEventHandler(this.frmCustomPageDisplay_FormClosing);
            this.Disposed += (s, e) => PageTimer.Dispose();
            ((System.ComponentModel.ISupportInitialize)(this.picbxPage)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
