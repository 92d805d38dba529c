/*
 * Lets the user edit the state inputs and states of one custom page element on working copies, and
 * writes them back to the element only when Update succeeds. The constructor wires the
 * expression-operator buttons, then InitializeInterface copies the element's inputs and states
 * into the Inputs and States lists and fills both grids from them. Each populate pass rebuilds
 * InputLinkedRows and StateLinkedRows, which tie grid rows to the objects behind them, so every
 * edit changes the lists and then repopulates. Operator buttons, the selected-input button and
 * input double-clicks type text into the current Expression cell with SendKeys. PendingChanges
 * records unsaved edits, highlights the Update button and drives the prompt on closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
namespace BelteRel
{
    public partial class frmStateConfig : KnightForm
    {
        /// <summary>
        /// ElementToConfigure is stored before anything else, because InitializeInterface, run at
        /// the end of the constructor, reads its inputs, states, parent device and control type.
        /// Each operator button gets a lambda that passes a fixed token to btnOperator_Click. The
        /// tokens use SendKeys syntax: parentheses, plus and percent have special meanings there,
        /// so they are wrapped in braces to be typed literally. For example
        /// "IIF{(}expr,truepart,falsepart{)}" types IIF(expr,truepart,falsepart), and "DLI{(}{)}"
        /// types DLI().
        /// </summary>
        public frmStateConfig(WorkspaceManager WorkspaceManager, CustomPageElement ElementToConfigure) : base(WorkspaceManager)
        {
            this.ElementToConfigure = ElementToConfigure;
            InitializeComponent();
            //Set mouse-over text for operator buttons
            btnOperatorDataLinkInitialized.Click += (sender, e) => btnOperator_Click("DLI{(}{)}");
            // A separate ToolTip instance is created for each button. It shows the spelled-out
            // meaning of the short button text when the mouse rests on the button.
            new ToolTip().SetToolTip(btnOperatorDataLinkInitialized, "Data Link Initialized");
            btnOperatorOffline.Click += (sender, e) => btnOperator_Click("OFL{(}{)}");
            new ToolTip().SetToolTip(btnOperatorOffline, "Offline Value");
            btnOperatorLowerLimit.Click += (sender, e) => btnOperator_Click("LL{(}{)}");
            new ToolTip().SetToolTip(btnOperatorLowerLimit, "Lower Limit");
            btnOperatorUpperLimit.Click += (sender, e) => btnOperator_Click("UL{(}{)}");
            new ToolTip().SetToolTip(btnOperatorUpperLimit, "Upper Limit");
            btnOperatorTrue.Click += (sender, e) => btnOperator_Click("true");
            new ToolTip().SetToolTip(btnOperatorTrue, "True");
            btnOperatorFalse.Click += (sender, e) => btnOperator_Click("false");
            new ToolTip().SetToolTip(btnOperatorFalse, "False");
            btnOperatorAnd.Click += (sender, e) => btnOperator_Click("and");
            new ToolTip().SetToolTip(btnOperatorAnd, "And");
            btnOperatorOr.Click += (sender, e) => btnOperator_Click("or");
            new ToolTip().SetToolTip(btnOperatorOr, "Or");
            btnOperatorNot.Click += (sender, e) => btnOperator_Click("not");
            new ToolTip().SetToolTip(btnOperatorNot, "Not");
            btnOperatorEqual.Click += (sender, e) => btnOperator_Click("=");
            new ToolTip().SetToolTip(btnOperatorEqual, "Equal");
            btnOperatorNotEqual.Click += (sender, e) => btnOperator_Click("<>");
            new ToolTip().SetToolTip(btnOperatorNotEqual, "Not Equal");
            btnOperatorLessThan.Click += (sender, e) => btnOperator_Click("<");
            new ToolTip().SetToolTip(btnOperatorLessThan, "Less Than");
            btnOperatorLessThanEqual.Click += (sender, e) => btnOperator_Click("<=");
            new ToolTip().SetToolTip(btnOperatorLessThanEqual, "Less Than or Equal");
            btnOperatorGreaterThan.Click += (sender, e) => btnOperator_Click(">");
            new ToolTip().SetToolTip(btnOperatorGreaterThan, "Greater Than");
            btnOperatorGreaterThanEqual.Click += (sender, e) => btnOperator_Click(">=");
            new ToolTip().SetToolTip(btnOperatorGreaterThanEqual, "Greater Than or Equal");
            btnOperatorLeftParenthesis.Click += (sender, e) => btnOperator_Click("{(}");
            new ToolTip().SetToolTip(btnOperatorLeftParenthesis, "Left Parenthesis");
            btnOperatorRightParenthesis.Click += (sender, e) => btnOperator_Click("{)}");
            new ToolTip().SetToolTip(btnOperatorRightParenthesis, "Right Parenthesis");
            btnOperatorAddition.Click += (sender, e) => btnOperator_Click("{+}");
            new ToolTip().SetToolTip(btnOperatorAddition, "Addition");
            btnOperatorSubtraction.Click += (sender, e) => btnOperator_Click("{-}");
            new ToolTip().SetToolTip(btnOperatorSubtraction, "Subtraction");
            btnOperatorMultiplication.Click += (sender, e) => btnOperator_Click("*");
            new ToolTip().SetToolTip(btnOperatorMultiplication, "Multiplication");
            btnOperatorDivision.Click += (sender, e) => btnOperator_Click("/");
            new ToolTip().SetToolTip(btnOperatorDivision, "Division");
            btnOperatorModulus.Click += (sender, e) => btnOperator_Click("{%}");
            new ToolTip().SetToolTip(btnOperatorModulus, "Modulus");
            // The IIF button inserts a template whose placeholder words are meant to be
            // overwritten by the user in the Expression cell.
            btnOperatorIIFFunction.Click += (sender, e) => btnOperator_Click("IIF{(}expr,truepart,falsepart{)}");
            new ToolTip().SetToolTip(btnOperatorIIFFunction, "If expr is true, return truepart. Else, return falsepart");
            // Runs after InitializeComponent has created the grids and after the handlers are
            // attached, because it adds columns and rows to both grids and finally clears
            // PendingChanges.
            InitializeInterface();
            // Places the form relative to the workspace's main form.
            Utilities.SetFormStartPosition(this, WorkspaceManager.MainForm);
        }


        #region "Interface Variables and Settings"

        // Use public bool to access external so object "PendingChanges" is not Null on closing
        public bool PendingChanges
        {
            // Reads the backing field directly. The property exists so that every write also
            // updates the Update button's colour.
            get
            {
                return this.ChangesPending;
            }

            // Every assignment through this setter repaints the Update button: yellow while edits
            // are unapplied, transparent otherwise. Writing ChangesPending directly would leave
            // the button colour out of step.
            set
            {
                this.ChangesPending = value;
                btnUpdate.BackColor = this.ChangesPending ? System.Drawing.Color.Yellow : System.Drawing.Color.Transparent;
            }
        }
        //Project objects
        private CustomPageElement ElementToConfigure;
        /// <summary>
        /// Working copy of the element's state inputs, built by CreateInputsCopy. It stays null
        /// until InitializeInputsTable runs. The 1-based position of an entry gives its ID, so
        /// entry 0 is I1.
        /// </summary>
        private List<DataElementLink> Inputs = null;
        /// <summary>
        /// Working copy of the element's states, cloned through XML by CreateStatesCopy. Edits land
        /// here, and the element is only touched when btnUpdate_Click applies them.
        /// </summary>
        private List<CustomPageElementState> States = null;
        //UI objects
        private List<DataLinkedRow> InputLinkedRows = new List<DataLinkedRow>();
        /// <summary>
        /// Maps each states-grid row to its state object and is rebuilt on every
        /// PopulateStatesTable call. Rows from an earlier pass are removed from the grid, so a row
        /// reference can only be looked up after the latest populate.
        /// </summary>
        private List<StateLinkedRow> StateLinkedRows = new List<StateLinkedRow>();
        //Variables
        private bool ChangesPending = false;
        //Input Table
        private DataElementLink SelectedInput = null;
        /// <summary>
        /// Column positions of the inputs grid. They must match the order in which
        /// InitializeInputsTable adds the ID and Data Link columns.
        /// </summary>
        private enum InputColumnIndex
        {
            ID = 0,
            DataLink = 1
        }

        //State Table
        private CustomPageElementState SelectedState = null;
        /// <summary>
        /// Holds a reference to a state in the working list, not a copy. The attribute set is
        /// cloned only when it is pasted, so edits made to the source state between copy and paste
        /// are carried over.
        /// </summary>
        private CustomPageElementState CopiedState = null;

        /// <summary>
        /// Column positions of the states grid, matching the order in which InitializeStatesTable
        /// adds the ID, Name and Expression columns.
        /// </summary>
        private enum StateColumnIndex
        {
            ID = 0,
            Name = 1,
            Expression = 2
        }
        #endregion

        #region "Init Functions"

        /// <summary>
        /// Clears the grids' initial selection once the form is visible, so no row looks selected
        /// before the user clicks and no stale Expression cell is the target for typed operators.
        /// </summary>
        private void frmStateConfig_Shown(object sender, EventArgs e)
        {
            Utilities.DeselectAllCells(dgvInputs);
            Utilities.DeselectAllCells(dgvStates);
        }

        //Initialize interface based on element fields
        private void InitializeInterface()
        {
            // Inputs are built first and states second. Both tables are rebuilt from the element,
            // which discards any working edits.
            InitializeInputsTable();
            InitializeStatesTable();
            // Cleared last, after populating has finished, so the form starts in a clean state
            // both on opening and after Update or Reset.
            this.PendingChanges = false;
        }

        /// <summary>
        /// Rebuilds the inputs grid from scratch: it clears the columns, adds a read-only ID column
        /// and a read-only, wrapping Data Link column, copies the element's inputs and then
        /// populates the grid.
        /// </summary>
        private void InitializeInputsTable()
        {
            //Set Input Table Properties
            dgvInputs.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            //Clear All Columns
            dgvInputs.Columns.Clear();
            //Configure Columns
            DataGridViewTextBoxColumn IDColumn = new DataGridViewTextBoxColumn
            {
                Name = "ID",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // Read-only and not sortable, so the row order always follows list order and the IDs
            // shown stay in step with the list.
            dgvInputs.Columns.Add(IDColumn);
            DataGridViewTextBoxColumn DataLinkColumn = new DataGridViewTextBoxColumn
            {
                Name = "Data Link",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // Wrapping lets the link ID and its description, which are separated by a newline,
            // appear on two lines. Because of AutoSizeRowsMode.AllCells the row grows to fit them.
            DataLinkColumn.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            // Read-only because a link is changed only through the selector dialog opened from a
            // click on this column.
            dgvInputs.Columns.Add(DataLinkColumn);
            //Create deep copy for temporary changes. This is to store table changes until configuration is applied
            Inputs = CreateInputsCopy(ElementToConfigure.StateInputs);
            //Populate Input Table
            PopulateInputsTable();
        }

        /// <summary>
        /// Builds a new DataElementLink from each link's XMLID through the project's device
        /// manager. The returned list holds new objects, so edits to one list do not alter the
        /// other. An empty source gives an empty list. It is used both to load the working copy and
        /// to write it back on Update.
        /// </summary>
        private List<DataElementLink> CreateInputsCopy(List<DataElementLink> InputsToCopy)
        {
            List<DataElementLink> InputsToReturn = new List<DataElementLink>();
            foreach (DataElementLink DataLink in InputsToCopy)
                InputsToReturn.Add(new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, DataLink.XMLID));
            return InputsToReturn;
        }

        private string GetInputID(DataElementLink Input)
        {
            return Inputs.Contains(Input) ? "I" + (Inputs.IndexOf(Input) + 1).ToString() : "I?";
        }

        //Check whether data element has same parent as home element (or if any have null as parent)
        private bool ElementValidityCheck(DataElementLink ElementToCheck)
        {
            // Returns false when the link has no resolved data element. When the configured
            // element has no parent device, any resolved link passes. Otherwise the link passes
            // only if its element's parent device is the same object as the configured element's
            // parent device.
            if (ElementToCheck.DataElement != null)
            {
                if (ElementToConfigure.ParentDevice != null)
                {
                    if (ElementToCheck.DataElement.ParentDevice == ElementToConfigure.ParentDevice)
                        return true;
                    else
                        return false;
                }
                else
                    return true;
            }
            else
                return false;
        }

        //Populate Data Link Table
        private void PopulateInputsTable()
        {
            // Cleared because repopulating drops the grid selection that the button text mirrored.
            btnSelectedInputID.Text = "";
            // Both the link list and the grid rows are cleared together so that no entry points at
            // a row that has been removed.
            InputLinkedRows.Clear();
            dgvInputs.Rows.Clear();
            //Add page-related elements
            DataGridViewRow UserLevelInput = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
            // The first five rows are always the fixed user-environment inputs, each showing its
            // tag and a description. They are not added to InputLinkedRows, so clicking them
            // yields no SelectedInput and they cannot be moved, removed or relinked. Rows.Add
            // returns the new row's index, which is used to fetch the row.
            UserLevelInput.Cells[0].Value = Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.KnightUserLevelActive);
            UserLevelInput.Cells[1].Value = Utilities.GetUserEnvironmentInputTagDescription(UserEnvironmentInput.KnightUserLevelActive);
            DataGridViewRow AdvancedUserLevelInput = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
            AdvancedUserLevelInput.Cells[0].Value = Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.AdvancedUserLevelActive);
            AdvancedUserLevelInput.Cells[1].Value = Utilities.GetUserEnvironmentInputTagDescription(UserEnvironmentInput.AdvancedUserLevelActive);
            DataGridViewRow BasicUserLevelInput = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
            BasicUserLevelInput.Cells[0].Value = Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.BasicUserLevelActive);
            BasicUserLevelInput.Cells[1].Value = Utilities.GetUserEnvironmentInputTagDescription(UserEnvironmentInput.BasicUserLevelActive);
            DataGridViewRow DataLinksInitializedInput = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
            DataLinksInitializedInput.Cells[0].Value = Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.DataLinksInitialized);
            DataLinksInitializedInput.Cells[1].Value = Utilities.GetUserEnvironmentInputTagDescription(UserEnvironmentInput.DataLinksInitialized);
            DataGridViewRow TimerCountInput = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
            TimerCountInput.Cells[0].Value = Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.TimerCount);
            TimerCountInput.Cells[1].Value = Utilities.GetUserEnvironmentInputTagDescription(UserEnvironmentInput.TimerCount);
            //Add visual element-specific inputs
            switch (ElementToConfigure.Type)
            {
                // Button, ConnectButton and CommitButton elements each get one extra fixed row.
                // Any other control type adds none.
                case ControlType.Button:
                    DataGridViewRow HandleClickInput = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
                    HandleClickInput.Cells[0].Value = Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.ButtonPressed);
                    HandleClickInput.Cells[1].Value = Utilities.GetUserEnvironmentInputTagDescription(UserEnvironmentInput.ButtonPressed);
                    break;
                case ControlType.ConnectButton:
                    DataGridViewRow ConnectedInput = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
                    ConnectedInput.Cells[0].Value = Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.DeviceConnected);
                    ConnectedInput.Cells[1].Value = Utilities.GetUserEnvironmentInputTagDescription(UserEnvironmentInput.DeviceConnected);
                    break;
                case ControlType.CommitButton:
                    DataGridViewRow UncommittedDownloadsInput = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
                    UncommittedDownloadsInput.Cells[0].Value = Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.UncommittedDownloads);
                    UncommittedDownloadsInput.Cells[1].Value = Utilities.GetUserEnvironmentInputTagDescription(UserEnvironmentInput.UncommittedDownloads);
                    break;
            }

            //Add inputs
            foreach (DataElementLink Input in Inputs)
            {
                // Data-link rows follow the fixed rows, so a grid row index is not the Inputs
                // index. For a Button element, with 5 plus 1 fixed rows, Inputs[0] is on grid row
                // 6 and is shown with ID I1.
                DataGridViewRow RowToAdd = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
                RowToAdd.Cells[0].Value = GetInputID(Input);
                // When the data element is null, the ?. operator yields null and only the link ID
                // is shown. An empty description also shows the link ID alone. Otherwise the text
                // is the link ID, a newline, then the description.
                RowToAdd.Cells[1].Value = string.IsNullOrEmpty(Input.DataElement?.Description) ? Input.LinkID : Input.LinkID + "\n" + Input.DataElement.Description;
                // A red background marks an unresolved link or one whose device differs from the
                // element's parent device. Update rejects only the unresolved case.
                if (!ElementValidityCheck(Input))
                    RowToAdd.Cells[1].Style.BackColor = System.Drawing.Color.Red;
                // Recording the row and link pair is what lets click handlers map a clicked row
                // back to its entry in Inputs.
                InputLinkedRows.Add(new DataLinkedRow(RowToAdd, Input));
            }
            // Populating can leave the first cell selected, so the selection is cleared again.
            Utilities.DeselectAllCells(dgvInputs);
        }
        /// <summary>
        /// Builds the states grid: a read-only ID column, then Name and Expression columns that the
        /// user can edit, followed by a fresh XML clone of the element's states and a populate
        /// pass.
        /// </summary>
        private void InitializeStatesTable()
        {
            //Set States Table Properties
            dgvStates.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            //Clear All Columns
            dgvStates.Columns.Clear();
            //Configure Columns
            DataGridViewTextBoxColumn IDColumn = new DataGridViewTextBoxColumn
            {
                Name = "ID",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // The S1, S2 labels are computed from list position, so this column is read-only and
            // not sortable.
            dgvStates.Columns.Add(IDColumn);
            DataGridViewTextBoxColumn NameColumn = new DataGridViewTextBoxColumn
            {
                Name = "Name",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                ReadOnly = false,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // Editable. Edits flow back to the working state through dgvStates_CellValueChanged.
            dgvStates.Columns.Add(NameColumn);
            DataGridViewTextBoxColumn ExpressionColumn = new DataGridViewTextBoxColumn
            {
                Name = "Expression",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                ReadOnly = false,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            // Fill mode gives the expression the remaining width. This is the only column that the
            // operator buttons and the input-ID button type into.
            dgvStates.Columns.Add(ExpressionColumn);
            //Create deep copy for temporary changes. This is to store table changes until configuration is applied
            States = CreateStatesCopy(ElementToConfigure.States);
            //Populate States Table
            PopulateStatesTable();
        }
        /// <summary>
        /// Clones each state by serialising it with GenerateXML and loading that XML into a new
        /// state owned by ElementToConfigure. The load passes the project's current KSP version,
        /// device manager and image manager. The result shares no state objects with the source. It
        /// is used for loading the working copy and for writing it back.
        /// </summary>
        private List<CustomPageElementState> CreateStatesCopy(List<CustomPageElementState> StatesToCopy)
        {
            List<CustomPageElementState> StatesToReturn = new List<CustomPageElementState>();
            foreach (CustomPageElementState State in StatesToCopy)
            {
                CustomPageElementState NewState = new CustomPageElementState(ElementToConfigure);
                NewState.LoadAttributesFromXML(State.GenerateXML(), WorkspaceManager.ProjectManager.FileManager.CurrentKSPVersion, WorkspaceManager.ProjectManager.DeviceManager, WorkspaceManager.ProjectManager.FileManager.ImageManager);
                StatesToReturn.Add(NewState);
            }
            return StatesToReturn;
        }
        //Populate States Table
        private void PopulateStatesTable()
        {
            // Clearing the grid removes the old rows, so StateLinkedRows is cleared as well to
            // keep the two in step.
            StateLinkedRows.Clear();
            dgvStates.Rows.Clear();
            foreach (CustomPageElementState State in States)
            {
                DataGridViewRow RowToAdd = dgvStates.Rows[dgvStates.Rows.Add(new DataGridViewRow())];
                // IDs are 1-based positions. For example, the second state is S2. They are
                // recomputed on every populate, so a move or removal renumbers the states below
                // it.
                RowToAdd.Cells[0].Value = "S" + (States.IndexOf(State) + 1).ToString();
                RowToAdd.Cells[1].Value = State.Name;
                RowToAdd.Cells[2].Value = State.Expression;
                // The link is added only after the Name and Expression cells are filled. Setting
                // those values raises CellValueChanged, and because the row is not linked yet that
                // handler finds no state and does nothing, so populating never sets
                // PendingChanges.
                StateLinkedRows.Add(new StateLinkedRow(RowToAdd, State));
            }
            Utilities.DeselectAllCells(dgvStates);
        }
        #endregion

        #region "Input Table Control Events"
        /// <summary>
        /// Header clicks have RowIndex -1 and are ignored. For a data row, the ID is copied onto
        /// the selected-input button, the ID cell is made current and SelectedInput is looked up
        /// from the row.
        /// </summary>
        private void dgvInputs_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                //Set Selected Input ID Button to cell's value
                btnSelectedInputID.Text = dgvInputs.Rows[e.RowIndex].Cells[0].Value.ToString();

                //Deselect all and then set active cell to left one
                dgvInputs.CurrentCell = dgvInputs.Rows[e.RowIndex].Cells[0];
                //Get input from row
                SelectedInput = InputLinkedRows.Find(DLR => DLR.Row == dgvInputs.Rows[e.RowIndex])?.DataLink;
                // Null for the fixed environment rows, which are not in InputLinkedRows. For those
                // rows only the button text changes.
                if (SelectedInput != null)
                {
                    // The context menu appears only for a right-click on the ID column.
                    if (e.Button == MouseButtons.Right && e.ColumnIndex == (int)InputColumnIndex.ID)
                    {
                        //Set control states
                        tsmiInputMoveUp.Enabled = SelectedInput != Inputs.First();
                        // Moving is disabled at the ends of the list. The move handlers assume
                        // this, because an index of -1 or one past the end would fail in Insert.
                        tsmiInputMoveDown.Enabled = SelectedInput != Inputs.Last();
                        //Show context menu
                        System.Drawing.Rectangle cellRectangle = dgvInputs.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                        // GetCellDisplayRectangle gives the cell origin relative to the grid, and
                        // e.X/e.Y are relative to the cell. For example, a cell at (0, 50) clicked
                        // at (10, 5) opens the menu at (10, 55) on the grid.
                        mnuInputRowRightClick.Show(dgvInputs, new System.Drawing.Point(cellRectangle.X + e.X, cellRectangle.Y + e.Y));

                    }
                    else if (e.ColumnIndex == (int)InputColumnIndex.DataLink)
                    {
                        //Open dialog to set variable
                        frmDataElementSelector DataElementSelectorForm;
                        // The mouse button is not checked here, so either button on the Data Link
                        // column opens the selector. The choice is limited to the parent device
                        // when the element has one, and otherwise covers every device in the
                        // project.
                        if (ElementToConfigure.ParentDevice != null)
                            DataElementSelectorForm = new frmDataElementSelector(ElementToConfigure.ParentDevice, SelectedInput);
                        else
                            DataElementSelectorForm = new frmDataElementSelector(WorkspaceManager.ProjectManager.DeviceManager, SelectedInput);
                        // ShowDialog blocks until the selector closes, and only OK changes
                        // anything.
                        DialogResult result = DataElementSelectorForm.ShowDialog();
                        if (result == DialogResult.OK)
                        {
                            // The chosen link replaces the old one at the same position, so the
                            // input keeps its ID and expressions that use it stay valid.
                            Inputs[Inputs.IndexOf(SelectedInput)] = DataElementSelectorForm.SelectedDataLink;
                            this.PendingChanges = true;
                            // Repopulating shows the new link text and validity colour. The row
                            // count is unchanged, so e.RowIndex still addresses the same input
                            // when it is made current again.
                            PopulateInputsTable();
                            dgvInputs.CurrentCell = dgvInputs.Rows[e.RowIndex].Cells[0];
                        }
                        else
                            //Deselect all cells
                            Utilities.DeselectAllCells(dgvInputs);
                    }
                }
            }
        }

        /// <summary>
        /// Double-clicking an ID cell, including a fixed environment row, types that ID into the
        /// states grid. This happens only when an Expression cell is current.
        /// </summary>
        private void dgvInputs_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                //Copy ID value to potential state expression
                if (e.ColumnIndex == (int)InputColumnIndex.ID)
                {
                    // The ID cell value is always a string set during populate, so ToString is
                    // safe for any data row.
                    string IDToCopy = dgvInputs.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                    //State Expression column is selected
                    if (dgvStates.CurrentCell != null && dgvStates.CurrentCell.ColumnIndex == (int)StateColumnIndex.Expression)
                    {
                        // Focus moves to the states grid so that the queued keystrokes reach it.
                        // The Right arrow is sent before the ID text so the ID is typed at the
                        // caret rather than replacing selected text.
                        dgvStates.Focus();
                        SendKeys.Send("{RIGHT}");
                        SendKeys.Send(IDToCopy);
                    }
                }
            }
        }
        /// <summary>
        /// The target index is computed before removal. Removing the item does not shift earlier
        /// entries, so position minus one is still correct. For example, [A,B,C] with B selected
        /// gives index 0 and the result [B,A,C]. The menu item is disabled for the first input.
        /// </summary>
        private void tsmiInputMoveUp_Click(object sender, EventArgs e)
        {
            int Index = Inputs.IndexOf(SelectedInput) - 1;
            Inputs.Remove(SelectedInput);
            Inputs.Insert(Index, SelectedInput);
            PopulateInputsTable();
            this.PendingChanges = true;
            // After repopulating, the moved input is found on its new row and that row's ID cell
            // is made current, so it stays highlighted for repeated moves.
            dgvInputs.CurrentCell = InputLinkedRows.Find(LR => LR.DataLink == SelectedInput).Row.Cells[(int)InputColumnIndex.ID];
        }

        /// <summary>
        /// Position plus one is computed before removal. Once the item is removed the list is one
        /// shorter, so inserting there places it after its old next neighbour. For example, [A,B,C]
        /// with B gives index 2, then [A,C], then [A,C,B].
        /// </summary>
        private void tsmiInputMoveDown_Click(object sender, EventArgs e)
        {
            int Index = Inputs.IndexOf(SelectedInput) + 1;
            Inputs.Remove(SelectedInput);
            Inputs.Insert(Index, SelectedInput);
            PopulateInputsTable();
            this.PendingChanges = true;
            dgvInputs.CurrentCell = InputLinkedRows.Find(LR => LR.DataLink == SelectedInput).Row.Cells[(int)InputColumnIndex.ID];
        }

        /// <summary>
        /// Later inputs shift up by one ID. For example, removing I2 makes the old I3 become I2.
        /// Expressions are not rewritten. SelectedInput still refers to the removed link until the
        /// next click.
        /// </summary>
        private void tsmiRemoveInput_Click(object sender, EventArgs e)
        {
            Inputs.Remove(SelectedInput);
            PopulateInputsTable();
            this.PendingChanges = true;
        }

        /// <summary>
        /// The new link has no data element, so its row shows red and Update refuses to apply while
        /// it remains unresolved.
        /// </summary>
        private void btnAddInput_Click(object sender, EventArgs e)
        {
            Inputs.Add(new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager));
            PopulateInputsTable();
            this.PendingChanges = true;
            // The new link is last in Inputs, so its row is the last linked row. Making its ID
            // cell current lets a following click on Data Link act on it.
            dgvInputs.CurrentCell = InputLinkedRows.Find(LR => LR.DataLink == Inputs.Last()).Row.Cells[(int)InputColumnIndex.ID];
        }
        #endregion

        #region "State Table Control Events"
        /// <summary>
        /// Reacts only to a right-click on a data row's ID column. It selects the state, sets up
        /// the context menu's items and opens the menu at the pointer.
        /// </summary>
        private void dgvStates_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && e.ColumnIndex == 0)
            {
                //Get State
                SelectedState = StateLinkedRows.Find(SLR => SLR.Row == dgvStates.Rows[e.RowIndex])?.State;
                // Every states-grid row is linked, so the lookup here finds the row just clicked
                // and makes its ID cell current.
                dgvStates.CurrentCell = StateLinkedRows.Find(SLR => SLR.State == SelectedState).Row.Cells[(int)StateColumnIndex.ID];

                //Set Context menu control states
                tsmiStateMoveUp.Enabled = SelectedState != States.First();
                // Disabled for the last state, because the move-down handler's insert index would
                // otherwise run past the end.
                tsmiStateMoveDown.Enabled = SelectedState != States.Last();
                // Paste becomes available only after a Copy in this form's session. CopiedState is
                // never cleared, including by Update or Reset.
                tsmiPasteAttributeSet.Enabled = CopiedState != null;
                //Disable move options if only 1 state
                bool StateCountGreaterThanOne = StateLinkedRows.Count > 1;
                // With a single state, Move Up, Move Down, Remove and the separator after them are
                // hidden, so the last remaining state can never be removed from the menu.
                tsmiStateMoveUp.Visible = StateCountGreaterThanOne;
                tsmiStateMoveDown.Visible = StateCountGreaterThanOne;
                tsmiRemoveState.Visible = StateCountGreaterThanOne;
                toolStripSeparator1.Visible = StateCountGreaterThanOne;
                //Show context menu
                System.Drawing.Rectangle cellRectangle = dgvStates.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                // The position is computed the same way as for the inputs menu: cell origin plus
                // pointer offset within the cell.
                mnuStateRowRightClick.Show(dgvStates, new System.Drawing.Point(cellRectangle.X + e.X, cellRectangle.Y + e.Y));
            }
        }

        //Update Name or Expression in state based on change in table
        private void dgvStates_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Returns null while PopulateStatesTable fills a row, because the row is linked only
            // after its values are set, so programmatic fills are ignored here.
            CustomPageElementState State = StateLinkedRows.Find(SLR => SLR.Row == dgvStates.Rows[e.RowIndex])?.State;
            if (State != null)
            {
                if (e.ColumnIndex == (int)StateColumnIndex.Name)
                {
                    // A cleared cell has a null value, which is stored as an empty string. Update
                    // rejects a state whose expression is empty.
                    string Value = dgvStates[e.ColumnIndex, e.RowIndex].Value == null ? "" : dgvStates[e.ColumnIndex, e.RowIndex].Value.ToString();
                    // Once PendingChanges is true it is not re-evaluated, so typing a value back
                    // to its original still leaves the change flagged.
                    if (!this.PendingChanges)
                        this.PendingChanges = State.Name != Value;
                    // Writes to the working-copy state, not the element. The grid already shows
                    // the value, so no repopulate is needed.
                    State.Name = Value;
                }
                else if (e.ColumnIndex == (int)StateColumnIndex.Expression)
                {
                    string Value = dgvStates[e.ColumnIndex, e.RowIndex].Value == null ? "" : dgvStates[e.ColumnIndex, e.RowIndex].Value.ToString();
                    if (!this.PendingChanges)
                        this.PendingChanges = State.Expression != Value;
                    State.Expression = Value;
                }
            }
        }
        /// <summary>
        /// Same index logic as the input move-up: the position minus one, computed before removal.
        /// It relies on the menu item being disabled for the first state.
        /// </summary>
        private void tsmiStateMoveUp_Click(object sender, EventArgs e)
        {
            int Index = States.IndexOf(SelectedState) - 1;
            States.Remove(SelectedState);
            States.Insert(Index, SelectedState);
            PopulateStatesTable();
            this.PendingChanges = true;
            // After repopulating, the moved state's new row is found and its ID cell is made
            // current.
            dgvStates.CurrentCell = StateLinkedRows.Find(SLR => SLR.State == SelectedState).Row.Cells[(int)StateColumnIndex.ID];
        }

        /// <summary>
        /// The position plus one is computed before removal, so the state ends up after its former
        /// next neighbour, exactly as in the input move-down.
        /// </summary>
        private void tsmiStateMoveDown_Click(object sender, EventArgs e)
        {
            int Index = States.IndexOf(SelectedState) + 1;
            States.Remove(SelectedState);
            States.Insert(Index, SelectedState);
            PopulateStatesTable();
            this.PendingChanges = true;
            dgvStates.CurrentCell = StateLinkedRows.Find(SLR => SLR.State == SelectedState).Row.Cells[(int)StateColumnIndex.ID];
        }

        /// <summary>
        /// Only reachable when more than one state exists. The states after it are renumbered, and
        /// SelectedState keeps pointing at the removed object.
        /// </summary>
        private void tsmiRemoveState_Click(object sender, EventArgs e)
        {
            States.Remove(SelectedState);
            PopulateStatesTable();
            this.PendingChanges = true;
        }
        /// <summary>
        /// Stores a reference only. The clone is made when pasting, so the pasted attributes are
        /// those the source has at paste time.
        /// </summary>
        private void tsmiCopyAttributeSet_Click(object sender, EventArgs e)
        {
            CopiedState = SelectedState;
        }
        /// <summary>
        /// Clones the copied state through an XML round-trip and assigns only the clone's
        /// AttributeSet to the selected state. The target's Name and Expression are kept, and the
        /// two states do not share attribute objects afterwards. Paste is enabled only when
        /// CopiedState is set.
        /// </summary>
        private void tsmiPasteAttributeSet_Click(object sender, EventArgs e)
        {
            CustomPageElementState NewSet = new CustomPageElementState(ElementToConfigure);
            NewSet.LoadAttributesFromXML(CopiedState.GenerateXML(), WorkspaceManager.ProjectManager.FileManager.CurrentKSPVersion, WorkspaceManager.ProjectManager.DeviceManager, WorkspaceManager.ProjectManager.FileManager.ImageManager);
            SelectedState.AttributeSet = NewSet.AttributeSet;
            this.PendingChanges = true;
        }
        /// <summary>
        /// Wraps bare input references in the offline function, first in the selected state's main
        /// expression and then in its size-shift, location-shift, linked-text, button, textbox and
        /// grid expressions. A reference directly preceded by one of the listed function names and
        /// an opening parenthesis is left alone. Any change sets PendingChanges.
        /// </summary>
        private void tsmiSetDataLinksToOffline_Click(object sender, EventArgs e)
        {
            #region "Main Expression"
            //Replace inputs in state expression
            string ExpressionToReturn = SelectedState.Expression;
            // Counts down from the highest ID so that, for example, I12 is handled before I1,
            // whose pattern also matches the first two characters of I12. The main expression uses
            // the form's Inputs count, while each attribute group below uses its own Inputs count.
            for (int i = Inputs.Count; i > 0; i--)
            {
                // The pattern is rebuilt for each ID. Its lookbehind lists the offline,
                // lower-limit, upper-limit, description and upper-case description function names,
                // each followed by an escaped parenthesis.
                string Input = "I" + i;
                //Exclude Input when in one or more of the modifier functions
                string Pattern = "(?<!(" + OperationGroup.OfflineFunctionName + "\\(|" +
                                             OperationGroup.LowerLimitFunctionName + "\\(|" +
                                             OperationGroup.UpperLimitFunctionName + "\\(|" +
                                             OperationGroup.DescriptionFunctionName + "\\(|" +
                                             OperationGroup.DescriptionUpperCaseFunctionName + "\\())" +
                                             Input + "(?!=\\))";
                // A replace that throws is swallowed, and the expression keeps its text for that
                // ID before the loop moves on to the next lower ID.
                try
                {
                    ExpressionToReturn = Regex.Replace(ExpressionToReturn, Pattern, Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, Input));
                }
                catch { }
            }
            // Only the main expression appears in the grid, so only a change here repopulates the
            // table. The attribute expressions below only set PendingChanges.
            if (SelectedState.Expression != ExpressionToReturn)
            {
                SelectedState.Expression = ExpressionToReturn;
                PopulateStatesTable();
                this.PendingChanges = true;
            }

            #endregion
            #region "Operations"
            //Shift Operation
            for (int i = SelectedState.AttributeSet.SizeShift.ShiftExpressions.Count - 1; i >= 0; i--)
            {
                // Each size-shift expression is rewritten separately. Its references are numbered
                // against the size-shift group's own Inputs list.
                string OperationToReturn = SelectedState.AttributeSet.SizeShift.ShiftExpressions[i];
                // Counts down from the highest ID, for the same reason as the main-expression
                // loop.
                for (int j = SelectedState.AttributeSet.SizeShift.Inputs.Count; j > 0; j--)
                {
                    string Input = "I" + j;
                    //Exclude Input when in one or more of the modifier functions
                    string Pattern = "(?<!(" + OperationGroup.OfflineFunctionName + "\\(|" +
                                             OperationGroup.LowerLimitFunctionName + "\\(|" +
                                             OperationGroup.UpperLimitFunctionName + "\\(|" +
                                             OperationGroup.DescriptionFunctionName + "\\(|" +
                                             OperationGroup.DescriptionUpperCaseFunctionName + "\\())" +
                                             Input + "(?!=\\))";
                    try
                    {
                        OperationToReturn = Regex.Replace(OperationToReturn, Pattern, Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, Input));
                    }
                    catch { }
                }
                // Written back, and the change marked, only when the text actually changed, so
                // repeating the command on already-wrapped expressions leaves PendingChanges
                // untouched.
                if (SelectedState.AttributeSet.SizeShift.ShiftExpressions[i] != OperationToReturn)
                {
                    SelectedState.AttributeSet.SizeShift.ShiftExpressions[i] = OperationToReturn;
                    this.PendingChanges = true;
                }
            }
            //Location Operation
            for (int i = SelectedState.AttributeSet.LocationShift.ShiftExpressions.Count - 1; i >= 0; i--)
            {
                // Location-shift expressions are handled the same way, using the location-shift
                // group's own input count.
                string OperationToReturn = SelectedState.AttributeSet.LocationShift.ShiftExpressions[i];
                for (int j = SelectedState.AttributeSet.LocationShift.Inputs.Count; j > 0; j--)
                {
                    string Input = "I" + j;
                    //Exclude Input when in one or more of the modifier functions
                    string Pattern = "(?<!(" + OperationGroup.OfflineFunctionName + "\\(|" +
                                             OperationGroup.LowerLimitFunctionName + "\\(|" +
                                             OperationGroup.UpperLimitFunctionName + "\\(|" +
                                             OperationGroup.DescriptionFunctionName + "\\(|" +
                                             OperationGroup.DescriptionUpperCaseFunctionName + "\\())" +
                                             Input + "(?!=\\))";
                    try
                    {
                        OperationToReturn = Regex.Replace(OperationToReturn, Pattern, Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, Input));
                    }
                    catch { }
                }
                if (SelectedState.AttributeSet.LocationShift.ShiftExpressions[i] != OperationToReturn)
                {
                    SelectedState.AttributeSet.LocationShift.ShiftExpressions[i] = OperationToReturn;
                    this.PendingChanges = true;
                }
            }
            //LinkedText Operation
            string LinkedTextOperation = SelectedState.AttributeSet.LinkedText.TextExpression;
            for (int i = SelectedState.AttributeSet.LinkedText.Inputs.Count; i > 0; i--)
            {
                string Input = "I" + i;
                //Exclude Input when in one or more of the modifier functions
                string Pattern = "(?<!(" + OperationGroup.OfflineFunctionName + "\\(|" +
                                             OperationGroup.LowerLimitFunctionName + "\\(|" +
                                             OperationGroup.UpperLimitFunctionName + "\\(|" +
                                             OperationGroup.DescriptionFunctionName + "\\(|" +
                                             OperationGroup.DescriptionUpperCaseFunctionName + "\\())" +
                                             Input + "(?!=\\))";
                try
                {
                    LinkedTextOperation = Regex.Replace(LinkedTextOperation, Pattern, Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, Input));
                }
                catch { }
            }
            if (SelectedState.AttributeSet.LinkedText.TextExpression != LinkedTextOperation)
            {
                SelectedState.AttributeSet.LinkedText.TextExpression = LinkedTextOperation;
                this.PendingChanges = true;
            }
            //Button Operation
            for (int i = SelectedState.AttributeSet.ButtonOperation.Operations.Count - 1; i >= 0; i--)
            {
                // Button operations are rewritten like the shift expressions and then also get the
                // output-to-offline prefix.
                string OperationToReturn = SelectedState.AttributeSet.ButtonOperation.Operations[i];
                for (int j = SelectedState.AttributeSet.ButtonOperation.Inputs.Count; j > 0; j--)
                {
                    string Input = "I" + j;
                    //Exclude Input when in one or more of the modifier functions
                    string Pattern = "(?<!(" + OperationGroup.OfflineFunctionName + "\\(|" +
                                             OperationGroup.LowerLimitFunctionName + "\\(|" +
                                             OperationGroup.UpperLimitFunctionName + "\\(|" +
                                             OperationGroup.DescriptionFunctionName + "\\(|" +
                                             OperationGroup.DescriptionUpperCaseFunctionName + "\\())" +
                                             Input + "(?!=\\))";
                    try
                    {
                        OperationToReturn = Regex.Replace(OperationToReturn, Pattern, Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, Input));
                    }
                    catch { }
                }
                // The StartsWith check adds the prefix at most once, so running the command twice
                // does not double it.
                if (!OperationToReturn.StartsWith(OperationGroup.OutputToOfflinePrefix))
                    OperationToReturn = OperationGroup.OutputToOfflinePrefix + OperationToReturn;
                if (SelectedState.AttributeSet.ButtonOperation.Operations[i] != OperationToReturn)
                {
                    SelectedState.AttributeSet.ButtonOperation.Operations[i] = OperationToReturn;
                    this.PendingChanges = true;
                }
            }
            //Textbox Operation
            for (int i = SelectedState.AttributeSet.TextboxOperation.Operations.Count - 1; i >= 0; i--)
            {
                // Textbox operations follow the same steps as button operations, including the
                // prefix.
                string OperationToReturn = SelectedState.AttributeSet.TextboxOperation.Operations[i];
                for (int j = SelectedState.AttributeSet.TextboxOperation.Inputs.Count; j > 0; j--)
                {
                    string Input = "I" + j;
                    //Exclude Input when in one or more of the modifier functions
                    string Pattern = "(?<!(" + OperationGroup.OfflineFunctionName + "\\(|" +
                                             OperationGroup.LowerLimitFunctionName + "\\(|" +
                                             OperationGroup.UpperLimitFunctionName + "\\(|" +
                                             OperationGroup.DescriptionFunctionName + "\\(|" +
                                             OperationGroup.DescriptionUpperCaseFunctionName + "\\())" +
                                             Input + "(?!=\\))";
                    try
                    {
                        OperationToReturn = Regex.Replace(OperationToReturn, Pattern, Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, Input));
                    }
                    catch { }
                }
                // Adds the prefix only when it is absent, keeping repeated runs from stacking it.
                if (!OperationToReturn.StartsWith(OperationGroup.OutputToOfflinePrefix))
                    OperationToReturn = OperationGroup.OutputToOfflinePrefix + OperationToReturn;
                if (SelectedState.AttributeSet.TextboxOperation.Operations[i] != OperationToReturn)
                {
                    SelectedState.AttributeSet.TextboxOperation.Operations[i] = OperationToReturn;
                    this.PendingChanges = true;
                }
            }
            //Grid Operation
            for (int i = SelectedState.AttributeSet.GridOperation.Operations.Count - 1; i >= 0; i--)
            {
                // Grid operations follow the same steps as button operations, including the
                // prefix.
                string OperationToReturn = SelectedState.AttributeSet.GridOperation.Operations[i];
                for (int j = SelectedState.AttributeSet.GridOperation.Inputs.Count; j > 0; j--)
                {
                    string Input = "I" + j;
                    //Exclude Input when in one or more of the modifier functions
                    string Pattern = "(?<!(" + OperationGroup.OfflineFunctionName + "\\(|" +
                                             OperationGroup.LowerLimitFunctionName + "\\(|" +
                                             OperationGroup.UpperLimitFunctionName + "\\(|" +
                                             OperationGroup.DescriptionFunctionName + "\\(|" +
                                             OperationGroup.DescriptionUpperCaseFunctionName + "\\())" +
                                             Input + "(?!=\\))";
                    try
                    {
                        OperationToReturn = Regex.Replace(OperationToReturn, Pattern, Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, Input));
                    }
                    catch { }
                }
                // The prefix is again added once, at the start, and only if missing.
                if (!OperationToReturn.StartsWith(OperationGroup.OutputToOfflinePrefix))
                    OperationToReturn = OperationGroup.OutputToOfflinePrefix + OperationToReturn;
                if (SelectedState.AttributeSet.GridOperation.Operations[i] != OperationToReturn)
                {
                    SelectedState.AttributeSet.GridOperation.Operations[i] = OperationToReturn;
                    this.PendingChanges = true;
                }
            }
            #endregion
        }


        /// <summary>
        /// Reverses the offline command. In the main expression and the same attribute groups, each
        /// wrapped form of an input ID, as produced by GetFunctionExpression, is replaced with the
        /// bare ID using a plain string replace with no lookbehind. Operations also lose the
        /// output-to-offline prefix. Any change sets PendingChanges.
        /// </summary>
        private void tsmiSetDataLinksToOnline_Click(object sender, EventArgs e)
        {
            #region "Main Expression"
            //Replace inputs in state expression
            string ExpressionToReturn = SelectedState.Expression;
            // Counts down over the form's Inputs, just as the offline command does. A swallowed
            // exception leaves the text for that ID unchanged.
            for (int i = Inputs.Count; i > 0; i--)
            {
                string Input = "I" + i;
                try
                {
                    //Replace any with offline modifier
                    ExpressionToReturn = ExpressionToReturn.Replace(Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, Input), Input);
                }
                catch { }
            }
            // Repopulates only when the main expression changed, because only that text appears in
            // the grid.
            if (SelectedState.Expression != ExpressionToReturn)
            {
                SelectedState.Expression = ExpressionToReturn;
                PopulateStatesTable();
                this.PendingChanges = true;
            }
            #endregion
            #region "Operations"
            //Shift Operation
            for (int i = SelectedState.AttributeSet.SizeShift.ShiftExpressions.Count - 1; i >= 0; i--)
            {
                // Size-shift expressions are unwrapped one by one against the size-shift group's
                // own input count.
                string OperationToReturn = SelectedState.AttributeSet.SizeShift.ShiftExpressions[i];
                for (int j = SelectedState.AttributeSet.SizeShift.Inputs.Count; j > 0; j--)
                {
                    string Input = "I" + j;
                    try
                    {
                        //Replace any with offline modifier
                        OperationToReturn = OperationToReturn.Replace(Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, Input), Input);
                    }
                    catch { }
                }
                // Written back and marked only when unwrapping changed the text.
                if (SelectedState.AttributeSet.SizeShift.ShiftExpressions[i] != OperationToReturn)
                {
                    SelectedState.AttributeSet.SizeShift.ShiftExpressions[i] = OperationToReturn;
                    this.PendingChanges = true;
                }
            }
            //Location Operation
            for (int i = SelectedState.AttributeSet.LocationShift.ShiftExpressions.Count - 1; i >= 0; i--)
            {
                // Location-shift expressions are unwrapped one by one against the location-shift
                // group's own input count.
                string OperationToReturn = SelectedState.AttributeSet.LocationShift.ShiftExpressions[i];
                for (int j = SelectedState.AttributeSet.LocationShift.Inputs.Count; j > 0; j--)
                {
                    string Input = "I" + j;
                    try
                    {
                        //Replace any with offline modifier
                        OperationToReturn = OperationToReturn.Replace(Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, Input), Input);
                    }
                    catch { }
                }
                if (SelectedState.AttributeSet.LocationShift.ShiftExpressions[i] != OperationToReturn)
                {
                    SelectedState.AttributeSet.LocationShift.ShiftExpressions[i] = OperationToReturn;
                    this.PendingChanges = true;
                }
            }
            //LinkedText Operation
            string LinkedTextOperation = SelectedState.AttributeSet.LinkedText.TextExpression;
            for (int i = SelectedState.AttributeSet.LinkedText.Inputs.Count; i > 0; i--)
            {
                string Input = "I" + i;
                try
                {
                    //Replace any with offline modifier
                    LinkedTextOperation = LinkedTextOperation.Replace(Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, Input), Input);
                }
                catch { }
            }
            if (SelectedState.AttributeSet.LinkedText.TextExpression != LinkedTextOperation)
            {
                SelectedState.AttributeSet.LinkedText.TextExpression = LinkedTextOperation;
                this.PendingChanges = true;
            }
            //Button Operation
            for (int i = SelectedState.AttributeSet.ButtonOperation.Operations.Count - 1; i >= 0; i--)
            {
                // Button operations are unwrapped and then stripped of the offline prefix.
                string OperationToReturn = SelectedState.AttributeSet.ButtonOperation.Operations[i];
                for (int j = SelectedState.AttributeSet.ButtonOperation.Inputs.Count; j > 0; j--)
                {
                    string Input = "I" + j;
                    try
                    {
                        //Replace any with offline modifier
                        OperationToReturn = OperationToReturn.Replace(Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, Input), Input);
                    }
                    catch { }
                }
                // Replace removes every occurrence of the prefix in the text, not only the leading
                // one that the StartsWith check looks for.
                if (OperationToReturn.StartsWith(OperationGroup.OutputToOfflinePrefix))
                    OperationToReturn = OperationToReturn.Replace(OperationGroup.OutputToOfflinePrefix, "");
                if (SelectedState.AttributeSet.ButtonOperation.Operations[i] != OperationToReturn)
                {
                    SelectedState.AttributeSet.ButtonOperation.Operations[i] = OperationToReturn;
                    this.PendingChanges = true;
                }
            }
            //Textbox Operation
            for (int i = SelectedState.AttributeSet.TextboxOperation.Operations.Count - 1; i >= 0; i--)
            {
                // Textbox operations are unwrapped and stripped of the prefix in the same way as
                // button operations.
                string OperationToReturn = SelectedState.AttributeSet.TextboxOperation.Operations[i];
                for (int j = SelectedState.AttributeSet.TextboxOperation.Inputs.Count; j > 0; j--)
                {
                    string Input = "I" + j;
                    try
                    {
                        //Replace any with offline modifier
                        OperationToReturn = OperationToReturn.Replace(Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, Input), Input);
                    }
                    catch { }
                }
                if (OperationToReturn.StartsWith(OperationGroup.OutputToOfflinePrefix))
                    OperationToReturn = OperationToReturn.Replace(OperationGroup.OutputToOfflinePrefix, "");
                if (SelectedState.AttributeSet.TextboxOperation.Operations[i] != OperationToReturn)
                {
                    SelectedState.AttributeSet.TextboxOperation.Operations[i] = OperationToReturn;
                    this.PendingChanges = true;
                }
            }
            //Grid Operation
            for (int i = SelectedState.AttributeSet.GridOperation.Operations.Count - 1; i >= 0; i--)
            {
                // Grid operations are unwrapped and stripped of the prefix in the same way as
                // button operations.
                string OperationToReturn = SelectedState.AttributeSet.GridOperation.Operations[i];
                for (int j = SelectedState.AttributeSet.GridOperation.Inputs.Count; j > 0; j--)
                {
                    string Input = "I" + j;
                    try
                    {
                        //Replace any with offline modifier
                        OperationToReturn = OperationToReturn.Replace(Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, Input), Input);
                    }
                    catch { }
                }
                if (OperationToReturn.StartsWith(OperationGroup.OutputToOfflinePrefix))
                    OperationToReturn = OperationToReturn.Replace(OperationGroup.OutputToOfflinePrefix, "");
                if (SelectedState.AttributeSet.GridOperation.Operations[i] != OperationToReturn)
                {
                    SelectedState.AttributeSet.GridOperation.Operations[i] = OperationToReturn;
                    this.PendingChanges = true;
                }
            }
            #endregion
        }

        /// <summary>
        /// Appends a new state owned by the configured element and repopulates. It then puts the
        /// cursor in the new row's Name cell and starts editing, so the user can type the name at
        /// once.
        /// </summary>
        private void btnAddState_Click(object sender, EventArgs e)
        {
            States.Add(new CustomPageElementState(ElementToConfigure));
            PopulateStatesTable();
            this.PendingChanges = true;
            dgvStates.CurrentCell = StateLinkedRows.Find(SLR => SLR.State == States.Last()).Row.Cells[(int)StateColumnIndex.Name];
            // BeginEdit(true) selects the cell's whole content, so typed text replaces it.
            dgvStates.BeginEdit(true);
        }
        #endregion

        /// <summary>
        /// Types the ID last clicked in the inputs grid into the current Expression cell. After a
        /// repopulate the button text is empty, and nothing meaningful is typed.
        /// </summary>
        private void btnSelectedInputID_Click(object sender, EventArgs e)
        {
            //State Expression column is selected
            if (dgvStates.CurrentCell != null && dgvStates.CurrentCell.ColumnIndex == (int)StateColumnIndex.Expression)
            {
                dgvStates.Focus();
                SendKeys.Send("{RIGHT}");
                SendKeys.Send(btnSelectedInputID.Text);
            }
        }

        /// <summary>
        /// StringToAppend is in SendKeys syntax, and braces in it type literal characters. Nothing
        /// happens unless the states grid's current cell is in the Expression column.
        /// </summary>
        private void btnOperator_Click(string StringToAppend)
        {
            //State Expression column is selected
            if (dgvStates.CurrentCell != null && dgvStates.CurrentCell.ColumnIndex == (int)StateColumnIndex.Expression)
            {
                // Focus is needed because SendKeys types into whatever control has focus. The
                // Right arrow comes first, as in the double-click handler.
                dgvStates.Focus();
                SendKeys.Send("{RIGHT}");
                SendKeys.Send(StringToAppend);
            }
        }

        /// <summary>
        /// Validates in a fixed order: unresolved links, then links repeated by XMLID, then empty
        /// state expressions, then expression references to inputs that do not exist. The first
        /// failing check shows an error and leaves the working copies as they are. Only when all
        /// checks pass are copies written to the element and the form reloaded.
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            //Check for null inputs
            if (Inputs.FindAll(DL => DL.DataElement == null).Count > 0)
                FlexibleMessageBox.Show(this, "Missing Data Link in table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, System.Drawing.Color.White, false);
            else
            {
                //Check for same inputs
                foreach (DataElementLink Input in Inputs)
                    if (Inputs.FindAll(DL => DL.XMLID == Input.XMLID).Count > 1)
                    {
                        // Two links count as duplicates when their XMLID values match. The first
                        // duplicate found stops the update.
                        FlexibleMessageBox.Show(this, "Duplicate Data Link in table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, System.Drawing.Color.White, false);
                        // Returning here skips the remaining checks and the apply step.
                        return;
                    }
                //Check for blank state expressions
                if (StateLinkedRows.FindAll(SLR => string.IsNullOrEmpty(SLR.State.Expression)).Count > 0)
                    FlexibleMessageBox.Show(this, "Empty expression found in state table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, System.Drawing.Color.White, false);
                else
                {
                    // Collects one line per out-of-range reference so that all of them are
                    // reported in a single message.
                    string Error = "";
                    //Check if inputs in table
                    Regex InputsInState = new Regex(@"(?<=I)\d+");
                    // Only each state's main expression is scanned. Attribute-set expressions are
                    // not checked here.
                    foreach (CustomPageElementState State in States)
                {
                    // The regex matches digit runs preceded by I. For example, with 10 inputs, "I3
                    // and I12" gives 3 and 12, and 12 adds the line "I12 in S1 expression does not
                    // exist."
                    foreach (Match m in InputsInState.Matches(State.Expression))
                    {
                        try
                        {
                            // A digit run too long for int makes Parse throw. That match is
                            // skipped, and no error line is added for it.
                            int Index = int.Parse(m.ToString());
                            // IDs are 1-based, so any index above the Inputs count has no matching
                            // input.
                            if (Index > Inputs.Count)
                                Error += "I" + Index + " in S" + (States.IndexOf(State) + 1) + " expression does not exist.\n";
                        }
                        catch { continue; }
                    }
                }
                // Any collected error cancels the update and shows every error line together.
                if (!string.IsNullOrEmpty(Error))
                    FlexibleMessageBox.Show(this, Error + "Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, System.Drawing.Color.White, false);
                else
                    {
                        // Fresh copies are written so the element and the form never share link or
                        // state objects, and later edits in the form cannot reach the element
                        // without another Update.
                        ElementToConfigure.StateInputs = CreateInputsCopy(Inputs);
                        ElementToConfigure.States = CreateStatesCopy(States);
                        // Reloading from the element rebuilds both grids and clears
                        // PendingChanges, so the button highlight drops once the apply succeeds.
                        InitializeInterface();
                    }
                }
            }
        }

        /// <summary>
        /// Discards all working edits by rebuilding both lists and grids from the element.
        /// PendingChanges is cleared and CopiedState is kept.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            InitializeInterface();
        }

        /// <summary>
        /// Pairs a states-grid row with the working state it displays. Instances are created only
        /// in PopulateStatesTable, and lookups compare the Row or State reference.
        /// </summary>
        public class StateLinkedRow
        {
            public DataGridViewRow Row = null;
            public CustomPageElementState State = null;

            public StateLinkedRow(DataGridViewRow Row, CustomPageElementState State)
            {
                this.Row = Row;
                this.State = State;
            }
        }

        /// <summary>
        /// Closing is allowed by default. Only when changes are pending and the workspace user
        /// level is Knight does a Yes/No prompt appear, and No cancels the close. At every other
        /// level, and when nothing is pending, the form closes without asking. Pending changes are
        /// never applied on closing.
        /// </summary>
        private void frmStateConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = false;
            //Remove mouse hover from btnUpdate
            btnUpdate.Focus();
            // Read through the property, whose value matches the ChangesPending field.
            if (PendingChanges)
            {
                if (WorkspaceManager.UserLevel == AccessLevel.Knight)
                {
                    // Yes lets the form close and discards the working copies. No keeps the form
                    // open with its edits intact.
                    DialogResult MessageResult = FlexibleMessageBox.Show(this, "Close without applying pending changes?", "Pending Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, System.Drawing.Color.White, false);
                    if (MessageResult == DialogResult.Yes)
                        e.Cancel = false;
                    else if (MessageResult == DialogResult.No)
                        e.Cancel = true;
                }
            }
        }
    }
}
