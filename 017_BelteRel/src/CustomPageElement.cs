/*
 * Models one page element as an ordered list of visual states, each guarded by a boolean
 * expression, plus a list of state inputs that those expressions refer to as I1, I2 and so on.
 * UpdateActiveState copies each state's expression, replaces input calls, input IDs and
 * environment tags with literal values, and evaluates the result with DataTable.Compute. The first
 * state that yields true becomes active, and the first state is the fallback. The data-link
 * properties gather links from the state inputs and from each state's attribute set.
 * LoadAttributesFromXML and GenerateXML read and write numbered StateInput attributes plus one
 * child element per state, while LoadAttributesFromXML_V1 turns a flat attribute layout into
 * generated states and expressions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using klibXMLAgent;
using System.Data;
using System.Timers;
using System.Linq;

namespace BelteRel
{
    /// <summary>
    /// Holds one element's states, state inputs and press status. The position of a state in States
    /// is its priority, and the position of a link in StateInputs fixes its I-number in
    /// expressions.
    /// </summary>
    public class CustomPageElement
    {
        /// <summary>
        /// Owning page. The container, the workspace manager, the device list and the timer count
        /// are all reached through it, so most members fail if it is null.
        /// </summary>
        public CustomPage ParentPage;
        public string Name = "";
        /// <summary>
        /// Backing field for Type. Writing it directly skips the setter, which also copies the type
        /// into each state's attribute set.
        /// </summary>
        private ControlType ControlType;
        /// <summary>
        /// Links read by state expressions. The list position defines the ID: the first link is I1
        /// and the second is I2 (see GetStateInputID). Reordering or removing entries therefore
        /// changes what existing expressions point at.
        /// </summary>
        public List<DataElementLink> StateInputs = new List<DataElementLink>();
        /// <summary>
        /// States in priority order. UpdateActiveState tests them from index 0 upward and stops at
        /// the first true expression. Index 0 is also the fallback when no expression is true.
        /// </summary>
        public List<CustomPageElementState> States = new List<CustomPageElementState>();
        /// <summary>
        /// State whose attributes are in force. The Active* link properties read its attribute set,
        /// and so do the ConnectButton and CommitButton branches of UpdateActiveState, so it must
        /// not be null when these run.
        /// </summary>
        public CustomPageElementState ActiveState;
        /// <summary>
        /// Press status. UpdateActiveState turns it into true or false for the ButtonPressed tag,
        /// and only for elements of type Button.
        /// </summary>
        public ButtonStates ButtonState = ButtonStates.Released;
        public object ButtonLock = new object();
        public System.Timers.Timer ButtonTimer = null;
        public bool ButtonTimerActive = false;

        /// <summary>
        /// Set once a failure message has been queued, so that later failing updates do not open
        /// another message box. A successful evaluation clears it, and so does Reset.
        /// </summary>
        private bool LastStateUpdateFailed = false;

        #region Helper Properties

        /// <summary>
        /// Device that owns the page's container. UpdateActiveState and both loaders treat null as
        /// a page that is not bound to one device.
        /// </summary>
        public KnightDevice ParentDevice
        {
            get
            {
                return ParentPage.ParentContainer.ParentDevice;
            }
        }

        /// <summary>
        /// Control type of the element. Assigning it copies the value into the attribute set of
        /// every state already in States. States added later are not touched by this setter.
        /// </summary>
        public ControlType Type
        {
            get
            {
                return ControlType;
            }
            set
            {
                ControlType = value;
                // Keeps each state's attribute set in step with the element's type, so state-level
                // code sees the same type.
                foreach (CustomPageElementState ElementState in States)
                    ElementState.AttributeSet.Type = ControlType;
            }
        }

        /// <summary>
        /// Key made of the type and the name. For example, a Button named Start gives
        /// "Button:Start". The type part is the enum's default string form.
        /// </summary>
        public string SelectionID
        {
            get
            {
                return string.Format("{0}:{1}", Type, Name);
            }
        }

        /// <summary>
        /// Suffix that tells a border selection apart from the element's own selection. The field
        /// is static, so changing it affects every element.
        /// </summary>
        public static string BorderControlSuffix = "-Border";

        /// <summary>
        /// Same key as SelectionID with the suffix appended, for example "Button:Start-Border".
        /// </summary>
        public string BorderSelectionID
        {
            get
            {
                return string.Format("{0}:{1}{2}", Type, Name, BorderControlSuffix);
            }
        }

        /// <summary>
        /// Every input link: the state inputs first, then each state's own input links in state
        /// order. Nothing is deduplicated, so a link used by several states appears several times.
        /// A new list is built on every read.
        /// </summary>
        public List<DataElementLink> InputDataLinks
        {
            get
            {
                //Gather input data links from state inputs and states 
                List<DataElementLink> DataLinks = new List<DataElementLink>();
                DataLinks.AddRange(StateInputs);
                foreach (CustomPageElementState ElementState in States)
                    DataLinks.AddRange(ElementState.AttributeSet.InputDataLinks);
                return DataLinks;
            }
        }

        /// <summary>
        /// Inputs relevant to the current state only: the state inputs, which any state's
        /// expression may use, plus the active state's own input links. Reading it throws if
        /// ActiveState is null.
        /// </summary>
        public List<DataElementLink> ActiveInputDataLinks
        {
            get
            {
                //Gather input data links from state inputs and active state 
                List<DataElementLink> DataLinks = new List<DataElementLink>();
                DataLinks.AddRange(StateInputs);
                DataLinks.AddRange(ActiveState.AttributeSet.InputDataLinks);
                return DataLinks;
            }
        }

        /// <summary>
        /// Output links of every state in state order. State inputs are left out because
        /// expressions only read them.
        /// </summary>
        public List<DataElementLink> OutputDataLinks
        {
            get
            {
                //Gather output data links from states 
                List<DataElementLink> DataLinks = new List<DataElementLink>();
                foreach (CustomPageElementState ElementState in States)
                    DataLinks.AddRange(ElementState.AttributeSet.OutputDataLinks);
                return DataLinks;
            }
        }

        /// <summary>
        /// Output links of the active state only. The result is a new list, so adding to or
        /// removing from it leaves the attribute set's own list unchanged.
        /// </summary>
        public List<DataElementLink> ActiveOutputDataLinks
        {
            get
            {
                //Gather output data links from active state 
                List<DataElementLink> DataLinks = new List<DataElementLink>();
                DataLinks.AddRange(ActiveState.AttributeSet.OutputDataLinks);
                return DataLinks;
            }
        }

        /// <summary>
        /// Input links followed by output links across all states. UpdateActiveState uses it for
        /// the DataLinksInitialized tag and the broken-link check. The V1 loader uses its count to
        /// decide whether to keep the Inactive state.
        /// </summary>
        public List<DataElementLink> AllDataLinks
        {
            get
            {
                //Gather data links from states and state inputs
                List<DataElementLink> DataLinks = new List<DataElementLink>();
                DataLinks.AddRange(InputDataLinks);
                DataLinks.AddRange(OutputDataLinks);
                return DataLinks;
            }
        }

        /// <summary>
        /// Counterpart of AllDataLinks for the active state: the state inputs, then the active
        /// state's inputs, then its outputs.
        /// </summary>
        public List<DataElementLink> AllActiveDataLinks
        {
            get
            {
                //Gather data links from active state and state inputs
                List<DataElementLink> DataLinks = new List<DataElementLink>();
                DataLinks.AddRange(ActiveInputDataLinks);
                DataLinks.AddRange(ActiveOutputDataLinks);
                return DataLinks;
            }
        }

        /// <summary>
        /// Destination page links, gathered only for navigation buttons; any other type yields an
        /// empty list. Each state contributes exactly one entry, whatever its DestinationPageLink
        /// holds.
        /// </summary>
        public List<PageLink> AllNavigationLinks
        {
            get
            {
                //Gather destination page links from the states of navigation buttons
                List<PageLink> PageLinks = new List<PageLink>();
                if (Type == ControlType.NavigationButton)
                    foreach (CustomPageElementState ElementState in States)
                        PageLinks.Add(ElementState.AttributeSet.DestinationPageLink);
                return PageLinks;
            }
        }

        #endregion

        /// <summary>
        /// Maps a state input to the ID used in expressions. IDs are one-based while the list is
        /// zero-based, so the link at index 2 gives "I3". IndexOf returns the first match, so a
        /// link object stored twice gets the ID of its first position. A link not in the list
        /// yields "I?".
        /// </summary>
        public string GetStateInputID(DataElementLink StateInput)
        {
            if (StateInputs.Contains(StateInput))
                return String.Format("I{0}", StateInputs.IndexOf(StateInput) + 1);
            else
                return "I?";
        }

        #region Constructors

        /// <summary>
        /// Creates an element with one state. That state is both the active state and the default
        /// at index 0, so the Active* properties and the fallback in UpdateActiveState have a state
        /// from the start.
        /// </summary>
        public CustomPageElement(CustomPage ParentPage, string Name, ControlType Type)
            : base()
        {
            this.ParentPage = ParentPage;
            this.Name = Name;
            // Goes through the Type setter, but States is still empty here, so no state receives
            // the type from this assignment.
            this.Type = Type;

            // The new state is given this element as its owner. Adding it to States guarantees
            // that States[0] exists.
            ActiveState = new CustomPageElementState(this);
            this.States.Add(ActiveState);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Re-arms the failure message, so the next failed evaluation shows its message box again.
        /// </summary>
        public void Reset()
        {
            LastStateUpdateFailed = false;
        }

        /// <summary>
        /// Chooses the active state. Each state's expression is rewritten into a literal-only
        /// string and evaluated in list order, and the first one that yields true is made active.
        /// If none yields true, or an evaluation throws, the first state is used. Problems found
        /// along the way are joined into one message. That message is shown at most once until a
        /// later success or a Reset.
        /// </summary>
        public void UpdateActiveState()
        {
            // The global UI lock is taken first and the per-device locks inside it. This keeps
            // device data from changing while expressions are built, and keeps two updates from
            // interleaving. Other code that takes both kinds of lock has to take them in this
            // order, or the two can block each other.
            lock (ParentPage.ParentContainer.WorkspaceManager.GlobalUIStateUpdateLock)
            {
                // Devices whose data locks are held for the whole evaluation.
                List<KnightDevice> devices = new List<KnightDevice>();
                // A device-bound page only reads its own device, so only that device's lock is
                // taken.
                if (ParentPage.ParentContainer.ParentDevice != null)
                {
                    devices.Add(ParentPage.ParentContainer.ParentDevice);
                }
                else
                {
                    // An unbound page can show data from any device, so every device in the device
                    // manager's list is locked.
                    devices.AddRange(ParentPage.ParentContainer.WorkspaceManager.ProjectManager.DeviceManager.DeviceList);
                }

                try
                {
                    // Monitor.Enter is used rather than lock statements because the number of
                    // locks varies. The finally block releases them by walking the same list.
                    foreach (KnightDevice dev in devices)
                    {
                        System.Threading.Monitor.Enter(dev.DeviceDataStateUpdateLock);
                    }
                    // Collects one line per problem across all states. A non-empty message opens
                    // the error box at the end, even when a state was activated.
                    string StateEvaluationFailureMessage = "";
                    // Stays true until some state evaluates to true; while true, the fallback to
                    // States[0] applies.
                    bool No_Eval = true;
                    // Tells an evaluation exception apart from a plain all-false result. The only
                    // effect is the wording of the fallback message.
                    bool Error = false;
                    foreach (CustomPageElementState State in States)
                    {
                        // The expression is copied into a local string, so State.Expression is
                        // never altered and each update starts from the saved text. Inputs are
                        // then walked from last to first so that longer IDs are replaced before
                        // their prefixes. With ten inputs, I10 is handled before I1; otherwise
                        // replacing I1 would turn I10 into I1's value followed by 0.
                        string StateExpression = State.Expression;

                        //Process expression by replacing data link inputs with new values
                        foreach (DataElementLink StateInput in StateInputs.Reverse<DataElementLink>())
                        {
                            // Recomputed for each input from its list position, so the ID matches
                            // the numbering used when the expression was written.
                            string CurrentInputID = GetStateInputID(StateInput);
                            // The function forms built from the ID are resolved before the bare
                            // ID. A call whose text contains the ID would no longer match once the
                            // bare ID had been replaced. The initialized form becomes a true or
                            // false literal.
                            string CurrentInitializedExpression = Utilities.GetFunctionExpression(OperationGroup.DataLinkInitializedFunctionName, CurrentInputID);
                            if (StateExpression.Contains(CurrentInitializedExpression))
                            {
                                try
                                {
                                    // A link whose DataElement is null throws when its properties
                                    // are read. The empty catch swallows that, and the call text
                                    // stays in the expression.
                                    StateExpression = StateExpression.Replace(CurrentInitializedExpression, StateInput.DataElement.ClientDataInitialized ? "true" : "false");
                                }
                                catch { }
                            }

                            // The offline value, the lower limit and the upper limit below are
                            // spliced in as raw text. A value that is not valid expression syntax
                            // only shows up later, as a Compute failure.
                            string CurrentOfflineExpression = Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, CurrentInputID);
                            if (StateExpression.Contains(CurrentOfflineExpression))
                            {
                                try
                                {
                                    StateExpression = StateExpression.Replace(CurrentOfflineExpression, StateInput.DataElement.OfflineValue);
                                }
                                catch { }
                            }

                            string CurrentLowerLimitExpression = Utilities.GetFunctionExpression(OperationGroup.LowerLimitFunctionName, CurrentInputID);
                            if (StateExpression.Contains(CurrentLowerLimitExpression))
                            {
                                try
                                {
                                    StateExpression = StateExpression.Replace(CurrentLowerLimitExpression, StateInput.DataElement.LowerLimit);
                                }
                                catch { }
                            }

                            string CurrentUpperLimitExpression = Utilities.GetFunctionExpression(OperationGroup.UpperLimitFunctionName, CurrentInputID);
                            if (StateExpression.Contains(CurrentUpperLimitExpression))
                            {
                                try
                                {
                                    StateExpression = StateExpression.Replace(CurrentUpperLimitExpression, StateInput.DataElement.UpperLimit);
                                }
                                catch { }
                            }

                            // The substring test is reliable here because longer IDs that share
                            // this prefix have already been replaced, thanks to the reverse walk.
                            if (StateExpression.Contains(CurrentInputID))
                            {
                                // For a broken link, or data not yet initialized, a problem line
                                // is recorded and the ID is left in the text; evaluation of this
                                // state still goes ahead.
                                if (StateInput.DataElement == null)
                                {
                                    StateEvaluationFailureMessage += State.StateID + ": Broken data link for " + CurrentInputID + ".\n";
                                }
                                else if (!StateInput.DataElement.ClientDataInitialized)
                                {
                                    StateEvaluationFailureMessage += State.StateID + ": Client data not initialized for " + CurrentInputID + ".\n";
                                }
                                else
                                    StateExpression = StateExpression.Replace(CurrentInputID, StateInput.DataElement.OnlineValue);
                            }
                        }

                        //Process expression by replacing user environment inputs with new values
                        StateExpression = StateExpression.Replace(Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.KnightUserLevelActive), ParentPage.ParentContainer.WorkspaceManager.UserLevel == AccessLevel.Knight ? "true" : "false");
                        // Each user-level tag compares the same UserLevel against a different
                        // level, so at most one of the three becomes true.
                        StateExpression = StateExpression.Replace(Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.AdvancedUserLevelActive), ParentPage.ParentContainer.WorkspaceManager.UserLevel == AccessLevel.Advanced ? "true" : "false");
                        StateExpression = StateExpression.Replace(Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.BasicUserLevelActive), ParentPage.ParentContainer.WorkspaceManager.UserLevel == AccessLevel.Basic ? "true" : "false");
                        // True when no link with a data element lacks initialized client data.
                        // Links whose DataElement is null are ignored here and reported by the
                        // broken-link check instead. For example, three links where one is null
                        // and two are initialized give true.
                        StateExpression = StateExpression.Replace(Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.DataLinksInitialized), AllDataLinks.FindAll(DL => DL.DataElement != null && !DL.DataElement.ClientDataInitialized).Count == 0 ? "true" : "false");

                        //Check for broken links
                        List<DataElementLink> BrokenLinks = AllDataLinks.FindAll(DL => DL.DataElement == null);
                        // This check runs inside the per-state loop, so each broken link is logged
                        // once for every state evaluated in this update. With two states tried and
                        // one broken link, two debug entries are written.
                        if (BrokenLinks.Count != 0)
                            foreach (DataElementLink BrokenLink in BrokenLinks)
                                ParentPage.ParentContainer.WorkspaceManager.AddDebugEntry("Error", "CustomPageElement.UpdateState", "Broken Data Link " + BrokenLink.LinkID + " for element " + Name + " on page " + ParentPage.Name);

                        //Update page environment variables
                        StateExpression = StateExpression.Replace(Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.TimerCount), ParentPage.TimerCount.ToString());

                        //Update element specific variables
                        switch (Type)
                        {
                            // Only plain buttons get the pressed flag. For every other type the
                            // ButtonPressed tag stays in the text unreplaced.
                            case ControlType.Button:
                                StateExpression = StateExpression.Replace(Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.ButtonPressed), ButtonState == ButtonStates.Pressed ? "true" : "false");
                                break;
                            // The connection flag comes from the device linked to the state that
                            // was active before this update, not from the state being tested.
                            case ControlType.ConnectButton:
                                // With no linked device, the DeviceConnected tag is left
                                // unreplaced.
                                if (ActiveState.AttributeSet.LinkedDevice != null)
                                    StateExpression = StateExpression.Replace(Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.DeviceConnected), ActiveState.AttributeSet.LinkedDevice.ConnectionStatus == DeviceConnectionState.Connected ? "true" : "false");
                                break;
                            // Downloads count as uncommitted only when the device also has a
                            // commit defined; if either is false, the tag becomes false.
                            case ControlType.CommitButton:
                                if (ActiveState.AttributeSet.LinkedDevice != null)
                                    StateExpression = StateExpression.Replace(Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.UncommittedDownloads), ActiveState.AttributeSet.LinkedDevice.CommitDefined && ActiveState.AttributeSet.LinkedDevice.UncommittedDownloads ? "true" : "false");
                                break;
                        }

                        // Compute returns object, and the cast throws when the result is not a
                        // boolean (for example, an expression yielding a number). That case lands
                        // in the catch, just like a syntax error.
                        bool evalresult = false;
                        try
                        {
                            evalresult = (bool)new DataTable().Compute(StateExpression, null);
                            if(evalresult)
                            {
                                // The first true state wins and the loop stops, so later states
                                // are not evaluated at all.
                                No_Eval = false;
                                // A success re-arms the message box so the next failure is shown.
                                LastStateUpdateFailed = false;
                                this.ActiveState = State;
                                break;

                            }
                        }
                        catch
                        {
                            // Any exception ends the whole loop instead of moving on to the next
                            // state. States after a failing one are never tried, and the default
                            // state is used.
                            Error = true;
                            StateEvaluationFailureMessage += State.StateID + ": Failed to evaluate expression: " + State.Expression + ".\n";
                            break;
                        }
                    }

                    //No state expression evaluated as true; default to inactive
                    if (No_Eval)
                    {
                        // The fallback is index 0. In layouts built by the V1 loader, that is the
                        // Inactive state unless the loader removed it.
                        this.ActiveState = States[0];
                        if (Error)
                            StateEvaluationFailureMessage += "State evaluations aborted. Default state activated. Correct the state expression.\n";
                        else
                            StateEvaluationFailureMessage += "No state expressions evaluated as true. Default state activated. Modify the state expressions so every scenario is caught.\n";
                    }

                    //If there was a state evaluation error, show the message on the main form
                    if (!LastStateUpdateFailed && !string.IsNullOrEmpty(StateEvaluationFailureMessage))
                    {
                        // Set before the box is queued, so updates that run before the user closes
                        // it queue no second box. It is set even when there is no main form and
                        // nothing is shown.
                        LastStateUpdateFailed = true;

                        // BeginInvoke queues the box on the form's UI thread and returns at once,
                        // so the locks are released without waiting for the user to close it.
                        ParentPage.ParentContainer.WorkspaceManager.MainForm?.BeginInvoke(new MethodInvoker(() =>
                        {
                            FlexibleMessageBox.Show(ParentPage.ParentContainer.WorkspaceManager.MainForm, "State evaluation failure for " + Name + ".\n" + StateEvaluationFailureMessage, "State Evaluation Error", MessageBoxButtons.OK, MessageBoxIcon.Error, System.Drawing.Color.White, false);
                        }
                    ));
                    }
                }
                finally
                {
                    // Releases each device lock taken above, including when a step throws past the
                    // inner handlers.
                    foreach (KnightDevice dev in devices)
                    {
                        System.Threading.Monitor.Exit(dev.DeviceDataStateUpdateLock);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the current layout: the Type attribute, numbered StateInput attributes and one
        /// child element per state. Existing inputs and states are discarded first, so a call
        /// replaces the element's content rather than merging into it.
        /// </summary>
        public void LoadAttributesFromXML(XElement PageElementXML, KSPVersion Version, DeviceManager DeviceManager, ImageManager ImageManager)
        {            
            // Type is assigned while the old states are still in States, so the setter writes into
            // those states, which are cleared below. States created afterwards do not get the type
            // from this setter.
            Type = Utilities.ControlTypeFromString(XMLAgent.GetAttribute(PageElementXML, "Type"));

            //State Inputs
            string InputSave;
            // Attributes are read from StateInput0 upward. The loop ends at the first index whose
            // value is null or empty, so numbering must be contiguous: if StateInput1 is missing,
            // StateInput2 and later are never read. StateInput0 becomes I1 because the list
            // position sets the ID.
            int i = 0;
            this.StateInputs.Clear();
            do
            {
                InputSave = XMLAgent.GetAttribute(PageElementXML, string.Format("StateInput{0}", i));
                if (!string.IsNullOrEmpty(InputSave))
                {
                    DataElementLink StateInput = new DataElementLink(DeviceManager, InputSave);
                    // On a device-bound page each input is pointed at that device by name,
                    // whatever device the saved link named.
                    if (ParentPage.ParentContainer.ParentDevice != null)
                        StateInput.DeviceName = ParentPage.ParentContainer.ParentDevice.Name;
                    this.StateInputs.Add(StateInput);
                }
                i++;
            } while (!string.IsNullOrEmpty(InputSave));

            //States
            States.Clear();
            // Child elements are loaded in document order, and that order becomes their priority
            // in UpdateActiveState.
            foreach (XElement X_ElementState in PageElementXML.Elements())
            {
                string Name = X_ElementState.Name.ToString();
                // A child counts as a state when its name, split on "State" with empty parts
                // dropped, has a first part that parses as an int. "State2" yields "2" and is
                // loaded; a name whose first part is not a number is skipped.
                bool IsState = int.TryParse(Name.Split(new string[] { "State" }, StringSplitOptions.RemoveEmptyEntries)[0], out int _);
                if (IsState)
                {
                    CustomPageElementState State = new CustomPageElementState(this);
                    State.LoadAttributesFromXML(X_ElementState, Version, DeviceManager, ImageManager);
                    States.Add(State);
                }
            }

            // Index 0 becomes active. If there are no state children, ActiveState keeps its
            // previous value even though States is now empty.
            if(States.Count > 0)
                ActiveState = States[0];
        }

        /// <summary>
        /// Converts the flat attribute layout into states. All attributes are read first, and each
        /// data link is built only when its four parts are complete. A fixed set of states is then
        /// generated from OriginalType: an Inactive state first, an optional Invisible state, then
        /// the type's own states. Size, position and layer are applied to every state at the end.
        /// An unknown OriginalType gets only the Inactive and Invisible states.
        /// </summary>
        public void LoadAttributesFromXML_V1(XElement PageElementXML, DeviceManager DeviceManager, ImageManager ImageManager, string OriginalType)
        {
            ////Global Attributes
            
            //Size / Location
            string Width = XMLAgent.GetAttribute(PageElementXML, "Width");
            // Size and location stay strings here and are parsed only when non-empty, so a missing
            // attribute leaves each state's default value.
            string Height = XMLAgent.GetAttribute(PageElementXML, "Height");
            string LocationX = XMLAgent.GetAttribute(PageElementXML, "LocationX");
            string LocationY = XMLAgent.GetAttribute(PageElementXML, "LocationY");

            //Visibility
            string V_VisibilityExpression = XMLAgent.GetAttribute(PageElementXML, "VisibilityExpression");
            // Placeholder link built from null. It is still added to StateInputs when a visibility
            // expression exists, so it takes an ID even if the saved link was incomplete.
            DataElementLink V_VisibilityDataLink = new DataElementLink(null);
            // On a device-bound page the device name always comes from that device, so the device
            // part of the completeness test below always passes there.
            string V_VisibilityDataElementDeviceName = ParentPage.ParentContainer.ParentDevice != null ? ParentPage.ParentContainer.ParentDevice.Name : XMLAgent.GetAttribute(PageElementXML, "VisibilityDataLinkDevice");
            string V_VisibilityDataElementContainer = XMLAgent.GetAttribute(PageElementXML, "VisibilityDataLinkContainer");
            string V_VisibilityDataElementStructure = XMLAgent.GetAttribute(PageElementXML, "VisibilityDataLinkStructure");
            int V_VisibilityDataElementIndex = Utilities.IntFromString(XMLAgent.GetAttribute(PageElementXML, "VisibilityDataLinkIndex"));
            // A link is built only when device, container and structure are all present and the
            // index is not -1. Otherwise the visibility link stays a link with no data element.
            if (!string.IsNullOrEmpty(V_VisibilityDataElementDeviceName) && !string.IsNullOrEmpty(V_VisibilityDataElementContainer) && !string.IsNullOrEmpty(V_VisibilityDataElementStructure) && V_VisibilityDataElementIndex != -1)
            {
                V_VisibilityDataLink = new DataElementLink(DeviceManager, V_VisibilityDataElementDeviceName, V_VisibilityDataElementContainer, V_VisibilityDataElementStructure, V_VisibilityDataElementIndex);
            }

            //Attributes
            string V_Text = XMLAgent.GetAttribute(PageElementXML, "Text");
            string V_TextColor = XMLAgent.GetAttribute(PageElementXML, "TextColor");
            string V_Font = XMLAgent.GetAttribute(PageElementXML, "Font");
            string V_FontSize = XMLAgent.GetAttribute(PageElementXML, "FontSize");
            string V_BackgroundColor = XMLAgent.GetAttribute(PageElementXML, "BackgroundColor");
            string V_BackgroundImage = XMLAgent.GetAttribute(PageElementXML, "BackgroundImage");

            //Button Type
            string ButtonType = XMLAgent.GetAttribute(PageElementXML, "ButtonType");
            int MinPulseTime = 0;
            // TryParse leaves 0 when parsing fails, and negative values are clamped to 0. A result
            // of 0 means no minimum hold time is set later. For example, "-5" gives 0 and "200"
            // gives 200.
            if (int.TryParse(XMLAgent.GetAttribute(PageElementXML, "ButtonMinimumPulse"), out MinPulseTime))
                MinPulseTime = MinPulseTime >= 0 ? MinPulseTime : 0;
            string PreText = XMLAgent.GetAttribute(PageElementXML, "PreText");
            string PostText = XMLAgent.GetAttribute(PageElementXML, "PostText");
            string V_InactiveColor = XMLAgent.GetAttribute(PageElementXML, "InactiveColor");
            string V_ActiveColor = XMLAgent.GetAttribute(PageElementXML, "ActiveColor");
            string V_InactiveImage = XMLAgent.GetAttribute(PageElementXML, "InactiveImage");
            string V_ActiveImage = XMLAgent.GetAttribute(PageElementXML, "ActiveImage");
            string V_InactiveValue = XMLAgent.GetAttribute(PageElementXML, "InactiveValue");
            string V_ActiveValue = XMLAgent.GetAttribute(PageElementXML, "ActiveValue");
            DataElementLink V_ButtonDataLink = new DataElementLink(null);
            // Main link for buttons, text boxes, binary indicators and linked labels. It follows
            // the same four-part completeness rule as the visibility link.
            string V_ButtonDataElementDeviceName = ParentPage.ParentContainer.ParentDevice != null ? ParentPage.ParentContainer.ParentDevice.Name : XMLAgent.GetAttribute(PageElementXML, "DataLinkDevice");
            string V_ButtonDataElementContainer = XMLAgent.GetAttribute(PageElementXML, "DataLinkContainer");
            string V_ButtonDataElementStructure = XMLAgent.GetAttribute(PageElementXML, "DataLinkStructure");
            int V_ButtonDataElementIndex = Utilities.IntFromString(XMLAgent.GetAttribute(PageElementXML, "DataLinkIndex"));
            if (!string.IsNullOrEmpty(V_ButtonDataElementDeviceName) && !string.IsNullOrEmpty(V_ButtonDataElementContainer) && !string.IsNullOrEmpty(V_ButtonDataElementStructure) && V_ButtonDataElementIndex != -1)
            {
                V_ButtonDataLink = new DataElementLink(DeviceManager, V_ButtonDataElementDeviceName, V_ButtonDataElementContainer, V_ButtonDataElementStructure, V_ButtonDataElementIndex);
            }

            //Indicator Type
            DataElementLink V_IndicatorDataLink = new DataElementLink(null);
            // Used only in the Button case, where it is replaced by the button link when it has no
            // data element.
            string V_IndicatorDataElementDeviceName = ParentPage.ParentContainer.ParentDevice != null ? ParentPage.ParentContainer.ParentDevice.Name : XMLAgent.GetAttribute(PageElementXML, "IndicatorDataLinkDevice");
            string V_IndicatorDataElementContainer = XMLAgent.GetAttribute(PageElementXML, "IndicatorDataLinkContainer");
            string V_IndicatorDataElementStructure = XMLAgent.GetAttribute(PageElementXML, "IndicatorDataLinkStructure");
            int V_IndicatorDataElementIndex = Utilities.IntFromString(XMLAgent.GetAttribute(PageElementXML, "IndicatorDataLinkIndex"));
            if (!string.IsNullOrEmpty(V_IndicatorDataElementDeviceName) && !string.IsNullOrEmpty(V_IndicatorDataElementContainer) && !string.IsNullOrEmpty(V_IndicatorDataElementStructure) && V_IndicatorDataElementIndex != -1)
            {
                V_IndicatorDataLink = new DataElementLink(DeviceManager, V_IndicatorDataElementDeviceName, V_IndicatorDataElementContainer, V_IndicatorDataElementStructure, V_IndicatorDataElementIndex);
            }

            //Device Control Type
            KnightDevice V_LinkedDevice = ParentPage.ParentContainer.ParentDevice == null ? DeviceManager.GetDevice(XMLAgent.GetAttribute(PageElementXML, "DeviceLink")) : ParentPage.ParentContainer.ParentDevice;

            //Textbox Type
            string V_Expression = XMLAgent.GetAttribute(PageElementXML, "Expression");
            // The three expression-button links become that operation's inputs I1, I2 and I3 in
            // this order. The output link serves both as I3 and as the write target.
            DataElementLink Input1_DataLink = new DataElementLink(null);
            string Input1_DataElementDeviceName = ParentPage.ParentContainer.ParentDevice != null ? ParentPage.ParentContainer.ParentDevice.Name : XMLAgent.GetAttribute(PageElementXML, "Input1DataLinkDevice");
            string Input1_DataElementContainer = XMLAgent.GetAttribute(PageElementXML, "Input1DataLinkContainer");
            string Input1_DataElementStructure = XMLAgent.GetAttribute(PageElementXML, "Input1DataLinkStructure");
            int Input1_DataElementIndex = Utilities.IntFromString(XMLAgent.GetAttribute(PageElementXML, "Input1DataLinkIndex"));
            if (!string.IsNullOrEmpty(Input1_DataElementDeviceName) && !string.IsNullOrEmpty(Input1_DataElementContainer) && !string.IsNullOrEmpty(Input1_DataElementStructure) && Input1_DataElementIndex != -1)
            {
                Input1_DataLink = new DataElementLink(DeviceManager, Input1_DataElementDeviceName, Input1_DataElementContainer, Input1_DataElementStructure, Input1_DataElementIndex);
            }

            DataElementLink Input2_DataLink = new DataElementLink(null);
            string Input2_DataElementDeviceName = ParentPage.ParentContainer.ParentDevice != null ? ParentPage.ParentContainer.ParentDevice.Name : XMLAgent.GetAttribute(PageElementXML, "Input2DataLinkDevice");
            string Input2_DataElementContainer = XMLAgent.GetAttribute(PageElementXML, "Input2DataLinkContainer");
            string Input2_DataElementStructure = XMLAgent.GetAttribute(PageElementXML, "Input2DataLinkStructure");
            int Input2_DataElementIndex = Utilities.IntFromString(XMLAgent.GetAttribute(PageElementXML, "Input2DataLinkIndex"));
            if (!string.IsNullOrEmpty(Input2_DataElementDeviceName) && !string.IsNullOrEmpty(Input2_DataElementContainer) && !string.IsNullOrEmpty(Input2_DataElementStructure) && Input2_DataElementIndex != -1)
            {
                Input2_DataLink = new DataElementLink(DeviceManager, Input2_DataElementDeviceName, Input2_DataElementContainer, Input2_DataElementStructure, Input2_DataElementIndex);
            }

            DataElementLink Output_DataLink = new DataElementLink(null);
            string Output_DataElementDeviceName = ParentPage.ParentContainer.ParentDevice != null ? ParentPage.ParentContainer.ParentDevice.Name : XMLAgent.GetAttribute(PageElementXML, "OutputDataLinkDevice");
            string Output_DataElementContainer = XMLAgent.GetAttribute(PageElementXML, "OutputDataLinkContainer");
            string Output_DataElementStructure = XMLAgent.GetAttribute(PageElementXML, "OutputDataLinkStructure");
            int Output_DataElementIndex = Utilities.IntFromString(XMLAgent.GetAttribute(PageElementXML, "OutputDataLinkIndex"));
            if (!string.IsNullOrEmpty(Output_DataElementDeviceName) && !string.IsNullOrEmpty(Output_DataElementContainer) && !string.IsNullOrEmpty(Output_DataElementStructure) && Output_DataElementIndex != -1)
            {
                Output_DataLink = new DataElementLink(DeviceManager, Output_DataElementDeviceName, Output_DataElementContainer, Output_DataElementStructure, Output_DataElementIndex);
            }

            //Navigation Button Type
            string V_DestinationPage = XMLAgent.GetAttribute(PageElementXML, "DestinationPage");


            ////Bulid new attribute sets
            
            //Clear then gather input per data links
            this.StateInputs.Clear();

            //Build Attribute Sets Based on Type
            this.States.Clear();

            // Both lists were just cleared, so state-input numbering restarts at I1. The Inactive
            // state created here lands at index 0, which makes it the fallback in
            // UpdateActiveState.
            CustomPageElementState I_ElementStateInactive = new CustomPageElementState(this);
            I_ElementStateInactive.Name = "Inactive";
            // Matches while any linked data is still uninitialized. Being first, it takes priority
            // over every other state until the data is ready, and the control is disabled during
            // that time.
            I_ElementStateInactive.Expression = "not " + Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.DataLinksInitialized);
            I_ElementStateInactive.AttributeSet.Visible = true;
            I_ElementStateInactive.AttributeSet.ControlEnabled = false;
            States.Add(I_ElementStateInactive);

            CustomPageElementState I_ElementStateInvisible = null;
            string VisibilityInputID;
            // The Invisible state exists only when a visibility expression was saved. Its link is
            // added to StateInputs first, so its ID can be taken from the new count.
            if (V_VisibilityExpression != "")
            {
                this.StateInputs.Add(V_VisibilityDataLink);
                // The count after adding is the new link's one-based ID. It is always I1 here,
                // because the list was empty.
                VisibilityInputID = String.Format("I{0}", StateInputs.Count);
                I_ElementStateInvisible = new CustomPageElementState(this);
                I_ElementStateInvisible.Name = "Invisible";
                // The saved expression names its input V1. That name is rewritten to the input ID
                // and the whole expression is negated, so the state matches when the visibility
                // condition is false. For example, "V1 = 1" becomes "not (I1 = 1)". Replace also
                // changes any other text that contains V1.
                I_ElementStateInvisible.Expression = "not (" + V_VisibilityExpression.Replace("V1", VisibilityInputID) + ")";
                I_ElementStateInvisible.AttributeSet.Visible = false;
                I_ElementStateInactive.AttributeSet.ControlEnabled = false;
                States.Add(I_ElementStateInvisible);
            }

            // Each case styles the Inactive state like the normal state and then appends its own
            // states. Every case except Button ends with a state whose expression is the literal
            // true, which catches whatever the earlier states did not.
            switch (OriginalType)
            {
                //Panel
                case "Panel":
                    if (!string.IsNullOrEmpty(V_BackgroundColor))
                        I_ElementStateInactive.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_BackgroundColor);
                    if (!string.IsNullOrEmpty(V_BackgroundImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_BackgroundImage);
                        if (Image != null)
                            I_ElementStateInactive.AttributeSet.BackgroundImage = Image;
                    }

                    // Panel: one Active state that always matches, using the same background color
                    // and image as the Inactive state.
                    CustomPageElementState I_ElementStateActive_1 = new CustomPageElementState(this);
                    I_ElementStateActive_1.Name = "Active";
                    I_ElementStateActive_1.Expression = "true";
                    if (!string.IsNullOrEmpty(V_BackgroundColor))
                        I_ElementStateActive_1.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_BackgroundColor);
                    if (!string.IsNullOrEmpty(V_BackgroundImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_BackgroundImage);
                        if (Image != null)
                            I_ElementStateActive_1.AttributeSet.BackgroundImage = Image;
                    }
                    this.States.Add(I_ElementStateActive_1);
                    break;

                //Label
                case "Label":
                    if (!string.IsNullOrEmpty(V_Text))
                        I_ElementStateInactive.AttributeSet.LinkedText.TextExpression = V_Text;
                    if (!string.IsNullOrEmpty(V_TextColor))
                        I_ElementStateInactive.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        I_ElementStateInactive.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        I_ElementStateInactive.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    I_ElementStateInactive.AttributeSet.TextAlignment = Alignment.MiddleLeft;
                    if (!string.IsNullOrEmpty(V_BackgroundColor))
                        I_ElementStateInactive.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_BackgroundColor);

                    // Label: text alignment is fixed to middle-left regardless of the saved
                    // attributes.
                    CustomPageElementState I_ElementStateActive_2 = new CustomPageElementState(this);
                    I_ElementStateActive_2.Name = "Active";
                    I_ElementStateActive_2.Expression = "true";
                    if (!string.IsNullOrEmpty(V_Text))
                        I_ElementStateActive_2.AttributeSet.LinkedText.TextExpression = V_Text;
                    if (!string.IsNullOrEmpty(V_TextColor))
                        I_ElementStateActive_2.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        I_ElementStateActive_2.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        I_ElementStateActive_2.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    I_ElementStateActive_2.AttributeSet.TextAlignment = Alignment.MiddleLeft;
                    if (!string.IsNullOrEmpty(V_BackgroundColor))
                        I_ElementStateActive_2.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_BackgroundColor);
                    this.States.Add(I_ElementStateActive_2);
                    break;

                //Commit Button
                case "CommitButton":
                    // The commit button's text is always Commit; the saved Text attribute is
                    // ignored.
                    I_ElementStateInactive.AttributeSet.LinkedText.TextExpression = "Commit";
                    if (!string.IsNullOrEmpty(V_TextColor))
                        I_ElementStateInactive.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        I_ElementStateInactive.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        I_ElementStateInactive.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    I_ElementStateInactive.AttributeSet.TextAlignment = Alignment.MiddleCenter;
                    if (!string.IsNullOrEmpty(V_InactiveColor))
                        I_ElementStateInactive.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_InactiveColor);
                    if (!string.IsNullOrEmpty(V_InactiveImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_InactiveImage);
                        if (Image != null)
                            I_ElementStateInactive.AttributeSet.BackgroundImage = Image;
                    }
                    I_ElementStateInactive.AttributeSet.LinkedDevice = V_LinkedDevice;
                    if (I_ElementStateInvisible != null)
                        I_ElementStateInvisible.AttributeSet.LinkedDevice = V_LinkedDevice;

                    // All three commit-button states share the same linked device.
                    // UpdateActiveState reads that device from the active state to replace the
                    // UncommittedDownloads tag.
                    CustomPageElementState ElementStateActive_Out1 = new CustomPageElementState(this);
                    ElementStateActive_Out1.Name = "Pending Commits";
                    // Matches while the device reports uncommitted downloads. This state comes
                    // before the catch-all, so it wins whenever the tag evaluates to true.
                    ElementStateActive_Out1.Expression = Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.UncommittedDownloads);
                    ElementStateActive_Out1.AttributeSet.LinkedText.TextExpression = "Commit";
                    if (!string.IsNullOrEmpty(V_TextColor))
                        ElementStateActive_Out1.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        ElementStateActive_Out1.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        ElementStateActive_Out1.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    ElementStateActive_Out1.AttributeSet.TextAlignment = Alignment.MiddleCenter;
                    if (!string.IsNullOrEmpty(V_ActiveColor))
                        ElementStateActive_Out1.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_ActiveColor);
                    if (!string.IsNullOrEmpty(V_ActiveImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_ActiveImage);
                        if (Image != null)
                            ElementStateActive_Out1.AttributeSet.BackgroundImage = Image;
                    }
                    ElementStateActive_Out1.AttributeSet.LinkedDevice = V_LinkedDevice;
                    this.States.Add(ElementStateActive_Out1);
                    ////

                    CustomPageElementState ElementStateActive_Out2 = new CustomPageElementState(this);
                    // Catch-all after Pending Commits, using the inactive color and image. The
                    // active color therefore shows only while commits are pending.
                    ElementStateActive_Out2.Name = "No Pending Commits";
                    ElementStateActive_Out2.Expression = "true";
                    ElementStateActive_Out2.AttributeSet.LinkedText.TextExpression = "Commit";
                    if (!string.IsNullOrEmpty(V_TextColor))
                        ElementStateActive_Out2.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        ElementStateActive_Out2.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        ElementStateActive_Out2.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    ElementStateActive_Out2.AttributeSet.TextAlignment = Alignment.MiddleCenter;
                    if (!string.IsNullOrEmpty(V_InactiveColor))
                        ElementStateActive_Out2.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_InactiveColor);
                    if (!string.IsNullOrEmpty(V_InactiveImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_InactiveImage);
                        if (Image != null)
                            ElementStateActive_Out2.AttributeSet.BackgroundImage = Image;
                    }
                    ElementStateActive_Out2.AttributeSet.LinkedDevice = V_LinkedDevice;
                    this.States.Add(ElementStateActive_Out2);
                    break;

                //Revert Button
                case "RevertButton":
                    // Revert button: fixed Revert text, the background color instead of the
                    // inactive/active pair, and one Active state that always matches.
                    I_ElementStateInactive.AttributeSet.LinkedText.TextExpression = "Revert";
                    if (!string.IsNullOrEmpty(V_TextColor))
                        I_ElementStateInactive.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        I_ElementStateInactive.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        I_ElementStateInactive.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    I_ElementStateInactive.AttributeSet.TextAlignment = Alignment.MiddleCenter;
                    if (!string.IsNullOrEmpty(V_BackgroundColor))
                        I_ElementStateInactive.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_BackgroundColor);
                    I_ElementStateInactive.AttributeSet.LinkedDevice = V_LinkedDevice;
                    if (I_ElementStateInvisible != null)
                        I_ElementStateInvisible.AttributeSet.LinkedDevice = V_LinkedDevice;

                    CustomPageElementState ElementStateActive_Out3 = new CustomPageElementState(this);
                    ElementStateActive_Out3.Name = "Active";
                    ElementStateActive_Out3.Expression = "true";
                    ElementStateActive_Out3.AttributeSet.LinkedText.TextExpression = "Revert";
                    if (!string.IsNullOrEmpty(V_TextColor))
                        ElementStateActive_Out3.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        ElementStateActive_Out3.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        ElementStateActive_Out3.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    ElementStateActive_Out3.AttributeSet.TextAlignment = Alignment.MiddleCenter;
                    if (!string.IsNullOrEmpty(V_BackgroundColor))
                        ElementStateActive_Out3.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_BackgroundColor);
                    ElementStateActive_Out3.AttributeSet.LinkedDevice = V_LinkedDevice;
                    this.States.Add(ElementStateActive_Out3);
                    break;

                //Navigation Button
                case "NavigationButton":
                    if (!string.IsNullOrEmpty(V_Text))
                        I_ElementStateInactive.AttributeSet.LinkedText.TextExpression = V_Text;
                    if (!string.IsNullOrEmpty(V_TextColor))
                        I_ElementStateInactive.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        I_ElementStateInactive.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        I_ElementStateInactive.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    I_ElementStateInactive.AttributeSet.TextAlignment = Alignment.MiddleCenter;
                    if (!string.IsNullOrEmpty(V_BackgroundColor))
                        I_ElementStateInactive.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_BackgroundColor);
                    if (!string.IsNullOrEmpty(V_BackgroundImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_BackgroundImage);
                        if (Image != null)
                            I_ElementStateInactive.AttributeSet.BackgroundImage = Image;
                    }

                    // Navigation button: the same look for both states, plus a destination link
                    // that only the Active state receives.
                    CustomPageElementState ElementStateActive_NavNutton = new CustomPageElementState(this);
                    ElementStateActive_NavNutton.Name = "Active";
                    ElementStateActive_NavNutton.Expression = "true";
                    if (!string.IsNullOrEmpty(V_Text))
                        ElementStateActive_NavNutton.AttributeSet.LinkedText.TextExpression = V_Text;
                    if (!string.IsNullOrEmpty(V_TextColor))
                        ElementStateActive_NavNutton.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        ElementStateActive_NavNutton.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        ElementStateActive_NavNutton.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    ElementStateActive_NavNutton.AttributeSet.TextAlignment = Alignment.MiddleCenter;
                    if (!string.IsNullOrEmpty(V_BackgroundColor))
                        ElementStateActive_NavNutton.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_BackgroundColor);
                    if (!string.IsNullOrEmpty(V_BackgroundImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_BackgroundImage);
                        if (Image != null)
                            ElementStateActive_NavNutton.AttributeSet.BackgroundImage = Image;
                    }
                    // The link is built from the page name alone, with empty strings for the two
                    // parts before it. AllNavigationLinks also collects the Inactive and Invisible
                    // states' links, which this loader never sets.
                    if (!string.IsNullOrEmpty(V_DestinationPage))
                        ElementStateActive_NavNutton.AttributeSet.DestinationPageLink = new PageLink(DeviceManager.ProjectManager, "", "", V_DestinationPage);
                    this.States.Add(ElementStateActive_NavNutton);
                    break;

                //Button
                case "Button":
                    // Button: four states combine two conditions, whether the indicator input
                    // equals the active value and whether the element is pressed. The two Off
                    // states use the inactive look and the two On states the active look.
                    if (!string.IsNullOrEmpty(V_Text))
                        I_ElementStateInactive.AttributeSet.LinkedText.TextExpression = V_Text;
                    if (!string.IsNullOrEmpty(V_TextColor))
                        I_ElementStateInactive.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        I_ElementStateInactive.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        I_ElementStateInactive.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    I_ElementStateInactive.AttributeSet.TextAlignment = Alignment.MiddleCenter;
                    if (!string.IsNullOrEmpty(V_InactiveColor))
                        I_ElementStateInactive.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_InactiveColor);
                    if (!string.IsNullOrEmpty(V_InactiveImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_InactiveImage);
                        if (Image != null)
                            I_ElementStateInactive.AttributeSet.BackgroundImage = Image;
                    }

                    // Without a usable indicator link, the button's own link drives the states, so
                    // the button displays the value it writes.
                    if (V_IndicatorDataLink.DataElement == null)
                        V_IndicatorDataLink = V_ButtonDataLink;

                    // The indicator link takes the next state-input ID: I2 when the visibility
                    // link is present, otherwise I1.
                    StateInputs.Add(V_IndicatorDataLink);
                    string StateInputID = string.Format("I{0}", StateInputs.Count);
                    CustomPageElementState ElementStateActive_Off1 = new CustomPageElementState(this);
                    ElementStateActive_Off1.Name = "Input Off/Released";
                    // The comparison value defaults to 1. With no visibility input and no saved
                    // active value this gives "(I1 <> 1) and (not <ButtonPressed tag>)". The value
                    // is spliced in as text, so a non-numeric value without its own quotes is read
                    // as a name.
                    ElementStateActive_Off1.Expression = "(" + StateInputID + " <> " + (string.IsNullOrEmpty(V_ActiveValue) ? "1" : V_ActiveValue) + ") and (not " + Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.ButtonPressed) + ")";
                    if (!string.IsNullOrEmpty(V_Text))
                        ElementStateActive_Off1.AttributeSet.LinkedText.TextExpression = V_Text;
                    if (!string.IsNullOrEmpty(V_TextColor))
                        ElementStateActive_Off1.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        ElementStateActive_Off1.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        ElementStateActive_Off1.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    ElementStateActive_Off1.AttributeSet.TextAlignment = Alignment.MiddleCenter;
                    if (!string.IsNullOrEmpty(V_InactiveColor))
                        ElementStateActive_Off1.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_InactiveColor);
                    if (!string.IsNullOrEmpty(V_InactiveImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_InactiveImage);
                        if (Image != null)
                            ElementStateActive_Off1.AttributeSet.BackgroundImage = Image;
                    }
                    // Momentary: in the off, released state the inactive value is written to the
                    // button link. Nothing is written when no inactive value was saved.
                    if (ButtonType == "Momentary")
                    {
                        if (!string.IsNullOrEmpty(V_InactiveValue))
                        {
                            ElementStateActive_Off1.AttributeSet.ButtonOperation.Outputs.Add(V_ButtonDataLink);
                            ElementStateActive_Off1.AttributeSet.ButtonOperation.Operations.Add(V_InactiveValue);
                        }
                    }
                    this.States.Add(ElementStateActive_Off1);
                    ////

                    CustomPageElementState ElementStateActive_InOff1 = new CustomPageElementState(this);
                    ElementStateActive_InOff1.Name = "Input Off/Pressed";
                    // Off and pressed. A Momentary button writes the active value; a Toggle button
                    // reads its link and writes it back flipped.
                    ElementStateActive_InOff1.Expression = "(" + StateInputID + " <> " + (string.IsNullOrEmpty(V_ActiveValue) ? "1" : V_ActiveValue) + ") and " + Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.ButtonPressed);
                    if (!string.IsNullOrEmpty(V_Text))
                        ElementStateActive_InOff1.AttributeSet.LinkedText.TextExpression = V_Text;
                    if (!string.IsNullOrEmpty(V_TextColor))
                        ElementStateActive_InOff1.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        ElementStateActive_InOff1.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        ElementStateActive_InOff1.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    ElementStateActive_InOff1.AttributeSet.TextAlignment = Alignment.MiddleCenter;
                    if (!string.IsNullOrEmpty(V_InactiveColor))
                        ElementStateActive_InOff1.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_InactiveColor);
                    if (!string.IsNullOrEmpty(V_InactiveImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_InactiveImage);
                        if (Image != null)
                            ElementStateActive_InOff1.AttributeSet.BackgroundImage = Image;
                    }
                    // A minimum hold time is set only on the two pressed states, and only when it
                    // is positive.
                    if (MinPulseTime > 0)
                        ElementStateActive_InOff1.AttributeSet.MinimumButtonOperationHoldTime = MinPulseTime;
                    if (ButtonType == "Momentary")
                    {
                        if (!string.IsNullOrEmpty(V_ActiveValue))
                        {
                            ElementStateActive_InOff1.AttributeSet.ButtonOperation.Outputs.Add(V_ButtonDataLink);
                            ElementStateActive_InOff1.AttributeSet.ButtonOperation.Operations.Add(V_ActiveValue);
                        }
                    }
                    else if (ButtonType == "Toggle")
                    {
                        // In a Toggle operation, I1 is the operation's own first input (the button
                        // link). This numbering is separate from the state inputs.
                        ElementStateActive_InOff1.AttributeSet.ButtonOperation.Inputs.Add(V_ButtonDataLink);
                        ElementStateActive_InOff1.AttributeSet.ButtonOperation.Outputs.Add(V_ButtonDataLink);
                        if (string.IsNullOrEmpty(V_InactiveValue))
                            V_InactiveValue = "0";
                        if (string.IsNullOrEmpty(V_ActiveValue))
                            V_ActiveValue = "1";
                        // Missing values default to 0 and 1, giving "IIF(I1 = 1,0,1)": a current
                        // value of 1 becomes 0, and any other value becomes 1. The defaults are
                        // stored back into the locals, so later states see them too.
                        ElementStateActive_InOff1.AttributeSet.ButtonOperation.Operations.Add("IIF(I1 = " + V_ActiveValue + "," + V_InactiveValue + "," + V_ActiveValue + ")");
                    }
                    this.States.Add(ElementStateActive_InOff1);
                    ////

                    CustomPageElementState ElementStateActive_On1 = new CustomPageElementState(this);
                    ElementStateActive_On1.Name = "Input On/Released";
                    // Same comparison with = in place of <>. Together the four expressions cover
                    // every combination of input match and press status.
                    ElementStateActive_On1.Expression = "(" + StateInputID + " = " + (string.IsNullOrEmpty(V_ActiveValue) ? "1" : V_ActiveValue) + ") and (not " + Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.ButtonPressed) + ")";
                    if (!string.IsNullOrEmpty(V_Text))
                        ElementStateActive_On1.AttributeSet.LinkedText.TextExpression = V_Text;
                    if (!string.IsNullOrEmpty(V_TextColor))
                        ElementStateActive_On1.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        ElementStateActive_On1.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        ElementStateActive_On1.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    ElementStateActive_On1.AttributeSet.TextAlignment = Alignment.MiddleCenter;
                    if (!string.IsNullOrEmpty(V_ActiveColor))
                        ElementStateActive_On1.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_ActiveColor);
                    if (!string.IsNullOrEmpty(V_ActiveImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_ActiveImage);
                        if (Image != null)
                            ElementStateActive_On1.AttributeSet.BackgroundImage = Image;
                    }
                    // On and released: a Momentary button writes the inactive value, the same as
                    // in the Off/Released state.
                    if (ButtonType == "Momentary")
                    {
                        if (!string.IsNullOrEmpty(V_InactiveValue))
                        {
                            ElementStateActive_On1.AttributeSet.ButtonOperation.Outputs.Add(V_ButtonDataLink);
                            ElementStateActive_On1.AttributeSet.ButtonOperation.Operations.Add(V_InactiveValue);
                        }
                    }
                    this.States.Add(ElementStateActive_On1);
                    ////

                    CustomPageElementState ElementStateActive_InOn1 = new CustomPageElementState(this);
                    ElementStateActive_InOn1.Name = "Input On/Pressed";
                    // On and pressed. Like Off/Pressed, this state gets the minimum hold time and
                    // the Momentary or Toggle write set up below.
                    ElementStateActive_InOn1.Expression = "(" + StateInputID + " = " + (string.IsNullOrEmpty(V_ActiveValue) ? "1" : V_ActiveValue) + ") and " + Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.ButtonPressed);
                    if (!string.IsNullOrEmpty(V_Text))
                        ElementStateActive_InOn1.AttributeSet.LinkedText.TextExpression = V_Text;
                    if (!string.IsNullOrEmpty(V_TextColor))
                        ElementStateActive_InOn1.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        ElementStateActive_InOn1.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        ElementStateActive_InOn1.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    ElementStateActive_InOn1.AttributeSet.TextAlignment = Alignment.MiddleCenter;
                    if (!string.IsNullOrEmpty(V_ActiveColor))
                        ElementStateActive_InOn1.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_ActiveColor);
                    if (!string.IsNullOrEmpty(V_ActiveImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_ActiveImage);
                        if (Image != null)
                            ElementStateActive_InOn1.AttributeSet.BackgroundImage = Image;
                    }
                    if (MinPulseTime > 0)
                        ElementStateActive_InOn1.AttributeSet.MinimumButtonOperationHoldTime = MinPulseTime;
                    if (ButtonType == "Momentary")
                    {
                        ElementStateActive_InOn1.AttributeSet.ButtonOperation.Outputs.Add(V_ButtonDataLink);
                        if (!string.IsNullOrEmpty(V_ActiveValue))
                        {
                            ElementStateActive_InOn1.AttributeSet.ButtonOperation.Operations.Add(V_ActiveValue);
                        }
                    }
                    else if (ButtonType == "Toggle")
                    {
                        ElementStateActive_InOn1.AttributeSet.ButtonOperation.Inputs.Add(V_ButtonDataLink);
                        ElementStateActive_InOn1.AttributeSet.ButtonOperation.Outputs.Add(V_ButtonDataLink);
                        if (string.IsNullOrEmpty(V_InactiveValue))
                            V_InactiveValue = "0";
                        if (string.IsNullOrEmpty(V_ActiveValue))
                            V_ActiveValue = "1";
                        ElementStateActive_InOn1.AttributeSet.ButtonOperation.Operations.Add("IIF(I1 = " + V_ActiveValue + "," + V_InactiveValue + "," + V_ActiveValue + ")");
                    }
                    this.States.Add(ElementStateActive_InOn1);
                    break;

                //Textbox
                case "TextBox":
                    // TextBox: the displayed text is the link's value through the expression I1,
                    // which refers to the first entry of LinkedText.Inputs, not to the state
                    // inputs.
                    I_ElementStateInactive.AttributeSet.LinkedText.Inputs.Add(V_ButtonDataLink);
                    I_ElementStateInactive.AttributeSet.LinkedText.TextExpression = "I1";
                    if (!string.IsNullOrEmpty(V_TextColor))
                        I_ElementStateInactive.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        I_ElementStateInactive.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        I_ElementStateInactive.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    I_ElementStateInactive.AttributeSet.TextAlignment = Alignment.TopLeft;
                    if (!string.IsNullOrEmpty(V_BackgroundColor))
                        I_ElementStateInactive.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_BackgroundColor);

                    CustomPageElementState I_ElementStateActive_3 = new CustomPageElementState(this);
                    I_ElementStateActive_3.Name = "Active";
                    I_ElementStateActive_3.Expression = "true";
                    I_ElementStateActive_3.AttributeSet.LinkedText.Inputs.Add(V_ButtonDataLink);
                    I_ElementStateActive_3.AttributeSet.LinkedText.TextExpression = "I1";
                    if (!string.IsNullOrEmpty(V_TextColor))
                        I_ElementStateActive_3.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        I_ElementStateActive_3.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        I_ElementStateActive_3.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    I_ElementStateActive_3.AttributeSet.TextAlignment = Alignment.TopLeft;
                    if (!string.IsNullOrEmpty(V_BackgroundColor))
                        I_ElementStateActive_3.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_BackgroundColor);
                    // Typed text is written to the same link through the ManualTextboxInput tag.
                    // Only the Active state gets this operation.
                    I_ElementStateActive_3.AttributeSet.TextboxOperation.Outputs.Add(V_ButtonDataLink);
                    I_ElementStateActive_3.AttributeSet.TextboxOperation.Operations.Add(Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.ManualTextboxInput));

                    this.States.Add(I_ElementStateActive_3);
                    break;

                //Indicator
                case "BinaryIndicator":
                    if (!string.IsNullOrEmpty(V_InactiveColor))
                        I_ElementStateInactive.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_InactiveColor);
                    if (!string.IsNullOrEmpty(V_InactiveImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_InactiveImage);
                        if (Image != null)
                            I_ElementStateInactive.AttributeSet.BackgroundImage = Image;
                    }

                    // The indicator reads the main data link as its state input; its ID comes from
                    // the count just after adding it.
                    this.StateInputs.Add(V_ButtonDataLink);
                    string StateInputIndicator = string.Format("I{0}", StateInputs.Count);

                    CustomPageElementState I_ElementStateOff = new CustomPageElementState(this);
                    I_ElementStateOff.Name = "Indicator Off";
                    // A value of 0 selects the Off state, and any other value falls through to the
                    // On catch-all. Without a visibility input the expression is "I1 = 0".
                    I_ElementStateOff.Expression = StateInputIndicator + " = 0";
                    if (!string.IsNullOrEmpty(V_InactiveColor))
                        I_ElementStateOff.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_InactiveColor);
                    if (!string.IsNullOrEmpty(V_InactiveImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_InactiveImage);
                        if (Image != null)
                            I_ElementStateOff.AttributeSet.BackgroundImage = Image;
                    }
                    this.States.Add(I_ElementStateOff);

                    CustomPageElementState I_ElementStateOn = new CustomPageElementState(this);
                    I_ElementStateOn.Name = "Indicator On";
                    I_ElementStateOn.Expression = "true";
                    if (!string.IsNullOrEmpty(V_ActiveColor))
                        I_ElementStateOn.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_ActiveColor);
                    if (!string.IsNullOrEmpty(V_ActiveImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_ActiveImage);
                        if (Image != null)
                            I_ElementStateOn.AttributeSet.BackgroundImage = Image;
                    }
                    this.States.Add(I_ElementStateOn);
                    break;

                //Linked Label
                case "LinkedLabel":
                    // LinkedLabel: the text expression is PreText, then I1, then PostText joined
                    // directly. For example, "Speed " and " rpm" give "Speed I1 rpm". Here I1
                    // refers to LinkedText.Inputs.
                    I_ElementStateInactive.AttributeSet.LinkedText.Inputs.Add(V_ButtonDataLink);
                    I_ElementStateInactive.AttributeSet.LinkedText.TextExpression = "I1";
                    if (!string.IsNullOrEmpty(PreText))
                        I_ElementStateInactive.AttributeSet.LinkedText.TextExpression = PreText + I_ElementStateInactive.AttributeSet.LinkedText.TextExpression;
                    if (!string.IsNullOrEmpty(PostText))
                        I_ElementStateInactive.AttributeSet.LinkedText.TextExpression += PostText;
                    if (!string.IsNullOrEmpty(V_TextColor))
                        I_ElementStateInactive.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        I_ElementStateInactive.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        I_ElementStateInactive.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    I_ElementStateInactive.AttributeSet.TextAlignment = Alignment.MiddleLeft;
                    if (!string.IsNullOrEmpty(V_BackgroundColor))
                        I_ElementStateInactive.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_BackgroundColor);

                    CustomPageElementState I_ElementStateActive_4 = new CustomPageElementState(this);
                    I_ElementStateActive_4.Name = "Active";
                    I_ElementStateActive_4.Expression = "true";
                    I_ElementStateActive_4.AttributeSet.LinkedText.Inputs.Add(V_ButtonDataLink);
                    I_ElementStateActive_4.AttributeSet.LinkedText.TextExpression = "I1";
                    if (!string.IsNullOrEmpty(PreText))
                        I_ElementStateActive_4.AttributeSet.LinkedText.TextExpression = PreText + I_ElementStateActive_4.AttributeSet.LinkedText.TextExpression;
                    if (!string.IsNullOrEmpty(PostText))
                        I_ElementStateActive_4.AttributeSet.LinkedText.TextExpression += PostText;
                    if (!string.IsNullOrEmpty(V_TextColor))
                        I_ElementStateActive_4.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        I_ElementStateActive_4.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        I_ElementStateActive_4.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    I_ElementStateActive_4.AttributeSet.TextAlignment = Alignment.MiddleLeft;
                    if (!string.IsNullOrEmpty(V_BackgroundColor))
                        I_ElementStateActive_4.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_BackgroundColor);

                    this.States.Add(I_ElementStateActive_4);
                    break;

                //Expression Button
                case "ExpressionButton":
                    // ExpressionButton: styled like a navigation button, with one Active state
                    // that carries the write operation.
                    if (!string.IsNullOrEmpty(V_Text))
                        I_ElementStateInactive.AttributeSet.LinkedText.TextExpression = V_Text;
                    if (!string.IsNullOrEmpty(V_TextColor))
                        I_ElementStateInactive.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        I_ElementStateInactive.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        I_ElementStateInactive.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    I_ElementStateInactive.AttributeSet.TextAlignment = Alignment.MiddleCenter;
                    if (!string.IsNullOrEmpty(V_BackgroundColor))
                        I_ElementStateInactive.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_BackgroundColor);
                    if (!string.IsNullOrEmpty(V_BackgroundImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_BackgroundImage);
                        if (Image != null)
                            I_ElementStateInactive.AttributeSet.BackgroundImage = Image;
                    }

                    CustomPageElementState ElementStateActive_5 = new CustomPageElementState(this);
                    ElementStateActive_5.Name = "Active";
                    ElementStateActive_5.Expression = "true";
                    if (!string.IsNullOrEmpty(V_Text))
                        ElementStateActive_5.AttributeSet.LinkedText.TextExpression = V_Text;
                    if (!string.IsNullOrEmpty(V_TextColor))
                        ElementStateActive_5.AttributeSet.TextColor = Utilities.ColorFromStringARGB(V_TextColor);
                    if (!string.IsNullOrEmpty(V_Font))
                        ElementStateActive_5.AttributeSet.Font = V_Font;
                    if (!string.IsNullOrEmpty(V_FontSize))
                        ElementStateActive_5.AttributeSet.FontSize = Utilities.IntFromString(V_FontSize);
                    ElementStateActive_5.AttributeSet.TextAlignment = Alignment.MiddleCenter;
                    if (!string.IsNullOrEmpty(V_BackgroundColor))
                        ElementStateActive_5.AttributeSet.BackgroundColor = Utilities.ColorFromStringARGB(V_BackgroundColor);
                    if (!string.IsNullOrEmpty(V_BackgroundImage))
                    {
                        NamedImage Image = ImageManager.GetImage(V_BackgroundImage);
                        if (Image != null)
                            ElementStateActive_5.AttributeSet.BackgroundImage = Image;
                    }
                    // Inputs are added in the order Input1, Input2, Output, so the saved
                    // expression can use I1 and I2, and I3 is the output's current value.
                    ElementStateActive_5.AttributeSet.ButtonOperation.Inputs.Add(Input1_DataLink);
                    ElementStateActive_5.AttributeSet.ButtonOperation.Inputs.Add(Input2_DataLink);
                    ElementStateActive_5.AttributeSet.ButtonOperation.Inputs.Add(Output_DataLink);
                    ElementStateActive_5.AttributeSet.ButtonOperation.Outputs.Add(Output_DataLink);
                    // While pressed, the result of the saved expression is written to the output;
                    // otherwise I3 writes the output's own value back. For example, the expression
                    // "I1 + I2" becomes "IIF(<ButtonPressed tag>,I1 + I2,I3)".
                    ElementStateActive_5.AttributeSet.ButtonOperation.Operations.Add("IIF(" + Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.ButtonPressed) + "," + V_Expression + ",I3)");
                    this.States.Add(ElementStateActive_5);
                    break;
            }


            ////Set attributes to new attribute sets

            //Program attributes here that are global
            foreach (CustomPageElementState ElementState in States)
            {
                //Sizing
                if (!string.IsNullOrEmpty(Width))
                    ElementState.AttributeSet.Width = Utilities.IntFromString(Width);
                // Size and location go to every generated state, so the element keeps its geometry
                // whichever state is active.
                if (!string.IsNullOrEmpty(Height))
                    ElementState.AttributeSet.Height = Utilities.IntFromString(Height);
                if (!string.IsNullOrEmpty(LocationX))
                    ElementState.AttributeSet.LocationX = Utilities.IntFromString(LocationX);
                if (!string.IsNullOrEmpty(LocationY))
                    ElementState.AttributeSet.LocationY = Utilities.IntFromString(LocationY);

                // Layer comes from the saved type name rather than Type: panels get 0, labels and
                // linked labels 1, and everything else 2.
                if (OriginalType == "Panel")
                    ElementState.AttributeSet.Layer = 0;
                else if (OriginalType == "Label" || OriginalType == "LinkedLabel")
                    ElementState.AttributeSet.Layer = 1;
                else
                    ElementState.AttributeSet.Layer = 2;
            }

            // With no data links at all, DataLinksInitialized is true, so the Inactive state's
            // "not" expression could never match. It is dropped, and the type's first state
            // becomes the default. Placeholder links with no data element still count toward this
            // total.
            if (AllDataLinks.Count == 0)
                States.Remove(I_ElementStateInactive);

            //Set the default active state to the first in the list
            if(States.Count > 0)
                ActiveState = States[0];
        }

        /// <summary>
        /// Writes the layout that LoadAttributesFromXML reads: the Name and Type attributes,
        /// StateInput attributes numbered by zero-based list position, and one child element per
        /// state in priority order.
        /// </summary>
        public XElement GenerateXML()
        {
            XElement X_ScriptBuilderPage = new XElement("CustomPageElement");
            XMLAgent.SetAttribute(X_ScriptBuilderPage, "Name", Name);
            // Input indices are zero-based, matching the loader, which stops reading at the first
            // missing index.
            XMLAgent.SetAttribute(X_ScriptBuilderPage, "Type", Utilities.StringFromControlType(Type));
            
            //State Inputs
            foreach(DataElementLink StateInput in StateInputs)
                XMLAgent.SetAttribute(X_ScriptBuilderPage, String.Format("StateInput{0}",StateInputs.IndexOf(StateInput)), StateInput.XMLID);

            //States
            foreach(CustomPageElementState ElementState in States)
                X_ScriptBuilderPage.Add(ElementState.GenerateXML());

            // The element carries all states and inputs. Nothing is written for ActiveState, which
            // the loader resets to the first state.
            return X_ScriptBuilderPage;
        }

        #endregion
    }
}
