/*
 * Edits a duplicate of an operation group in a three-pane dialog: inputs on the left, one
 * expression per output in the middle, outputs on the right. Every edit goes to NewOperationGroup,
 * whose Outputs and Operations lists are kept parallel so that row i of both the operations and
 * outputs tables describes the same output. Structural edits rebuild the affected tables from the
 * group and set PendingChanges. Operator buttons and input IDs are typed into the expression cell
 * being edited through SendKeys, and CellValueChanged copies the edited text back into the group.
 * OK validates links, duplicates, empty expressions and input references before closing, while
 * FormClosing, for the Knight access level, asks before closing with unapplied changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BelteRel
{
    public partial class frmOperationsConfig : KnightForm
    {
        #region Enums
        /// <summary>
        /// Cell positions in the inputs grid, cast to int to index Cells; the order must match the
        /// order in which InitializeInputsTable adds its columns.
        /// </summary>
        private enum InputColumnIndex
        {
            ID,
            DataLink
        }


        /// <summary>
        /// Cell positions in the operations grid; Expression is the only editable column and the
        /// only one that operator buttons and input IDs are typed into.
        /// </summary>
        private enum OperationColumnIndex
        {
            ID,
            Expression
        }


        /// <summary>
        /// Cell positions in the outputs grid, matching the column order of InitializeOutputsTable.
        /// </summary>
        private enum OutputColumnIndex
        {
            ID,
            DataLink
        }
        #endregion


        #region Fields
        /// <summary>
        /// Scope for data links: when set, a link passes ElementValidityCheck only if it belongs to
        /// this device, and the selector dialog is limited to it; when null, the whole device
        /// manager is offered.
        /// </summary>
        private KnightDevice ParentDevice;
        /// <summary>
        /// Source group, never edited here; InitializeInterface duplicates it each time it runs,
        /// which is what lets Reset discard all edits.
        /// </summary>
        private OperationGroup OriginalOperationGroup;
        /// <summary>
        /// Working copy that every handler edits; btnOK validates this object before closing with
        /// OK.
        /// </summary>
        public OperationGroup NewOperationGroup;

        /// <summary>
        /// Pairs each linked input row with its DataElementLink and is rebuilt by
        /// PopulateInputsTable, so rows from an earlier population no longer match. The user
        /// environment rows at the top have no entry, so an input grid row index is not an Inputs
        /// index.
        /// </summary>
        private List<DataLinkedRow> InputLinkedRows = new List<DataLinkedRow>();
        /// <summary>
        /// Pairs each output row with its link; the outputs grid has no extra rows, so an output
        /// row index equals its index in both Outputs and Operations.
        /// </summary>
        private List<DataLinkedRow> OutputLinkedRows = new List<DataLinkedRow>();
        /// <summary>
        /// Rows built from the group; dgvOperations_CellValueChanged ignores any row not listed
        /// here.
        /// </summary>
        private List<DataGridViewRow> OperationRows = new List<DataGridViewRow>();

        /// <summary>
        /// Backing field for PendingChanges; set it through the property so the OK button colour
        /// follows.
        /// </summary>
        private bool ChangesPending = false;
        /// <summary>
        /// Link of the last clicked input row, or null when the click hit a user environment row;
        /// the input context menu items act on it.
        /// </summary>
        private DataElementLink SelectedInput = null;
        /// <summary>
        /// Link of the last clicked output row, used by the output context menu items.
        /// </summary>
        private DataElementLink SelectedOutput = null;
        /// <summary>
        /// Set by btnOK once validation passes and cleared by FormClosing, which uses it to tell an
        /// OK close from any other close.
        /// </summary>
        private bool ExitViaOK = false;
        /// <summary>
        /// Set together with ExitViaOK; FormClosing cancels an OK close with pending changes unless
        /// this is set.
        /// </summary>
        private bool ExitWithOKApproved = false;
        #endregion


        #region Properties
        /// <summary>
        /// Marks unapplied edits; the setter also turns the OK button yellow while changes are
        /// pending and back to transparent when they are cleared.
        /// </summary>
        public bool PendingChanges
        {
            get { return ChangesPending; }
            set
            {
                ChangesPending = value;
                btnOK.BackColor = ChangesPending ? System.Drawing.Color.Yellow : System.Drawing.Color.Transparent;
            }
        }
        #endregion


        #region Constructors
        /// <summary>
        /// Stores the device and source group, creates the controls, wires the operator buttons,
        /// and then fills the tables from a duplicate of the group.
        /// </summary>
        public frmOperationsConfig(WorkspaceManager WorkspaceManager, KnightDevice ParentDevice, OperationGroup OriginalOperationGroup) : base(WorkspaceManager)
        {
            // Initialize local instances
            this.ParentDevice = ParentDevice;
            this.OriginalOperationGroup = OriginalOperationGroup;


            // Must run before the bindings below, since it creates the buttons they attach to.
            InitializeComponent();


            #region Bind Operator Buttons Actions
            // OFL function
            btnOperatorOffline.Click += new EventHandler((sender, e) => btnOperator_Click("OFL{(}{)}"));
            // Each button gets its own ToolTip naming the operator. The bound strings pass through
            // SendKeys, where + ^ % ~ ( ) have special meaning; braces such as {(} send them
            // literally, so OFL{(}{)} types OFL().
            ToolTip OFLToolTip = new ToolTip();
            OFLToolTip.SetToolTip(this.btnOperatorOffline, "Offline Value");

            // LL function
            btnOperatorLowerLimit.Click += new EventHandler((sender, e) => btnOperator_Click("LL{(}{)}"));
            ToolTip LLToolTip = new ToolTip();
            LLToolTip.SetToolTip(this.btnOperatorLowerLimit, "Lower Limit");

            // UL function
            btnOperatorUpperLimit.Click += new EventHandler((sender, e) => btnOperator_Click("UL{(}{)}"));
            ToolTip ULToolTip = new ToolTip();
            ULToolTip.SetToolTip(this.btnOperatorUpperLimit, "Upper Limit");

            // True
            btnOperatorTrue.Click += new EventHandler((sender, e) => btnOperator_Click("true"));
            ToolTip BTrueToolTip = new ToolTip();
            BTrueToolTip.SetToolTip(this.btnOperatorTrue, "True");

            // False
            btnOperatorFalse.Click += new EventHandler((sender, e) => btnOperator_Click("false"));
            ToolTip BFalseToolTip = new ToolTip();
            BFalseToolTip.SetToolTip(this.btnOperatorFalse, "False");

            // and
            btnOperatorAnd.Click += new EventHandler((sender, e) => btnOperator_Click("and"));
            ToolTip AndToolTip = new ToolTip();
            AndToolTip.SetToolTip(this.btnOperatorAnd, "And");

            // or
            btnOperatorOr.Click += new EventHandler((sender, e) => btnOperator_Click("or"));
            ToolTip OrToolTip = new ToolTip();
            OrToolTip.SetToolTip(this.btnOperatorOr, "Or");

            // not
            btnOperatorNot.Click += new EventHandler((sender, e) => btnOperator_Click("not"));
            ToolTip NotToolTip = new ToolTip();
            NotToolTip.SetToolTip(this.btnOperatorNot, "Not");

            // =
            btnOperatorEqual.Click += new EventHandler((sender, e) => btnOperator_Click("="));
            ToolTip EqualToolTip = new ToolTip();
            EqualToolTip.SetToolTip(this.btnOperatorEqual, "Equal");

            // <>
            btnOperatorNotEqual.Click += new EventHandler((sender, e) => btnOperator_Click("<>"));
            ToolTip NotEqualToolTip = new ToolTip();
            NotEqualToolTip.SetToolTip(this.btnOperatorNotEqual, "Not Equal");

            // <
            btnOperatorLessThan.Click += new EventHandler((sender, e) => btnOperator_Click("<"));
            ToolTip LessThanToolTip = new ToolTip();
            LessThanToolTip.SetToolTip(this.btnOperatorLessThan, "Less Than");

            // <=
            btnOperatorLessThanEqual.Click += new EventHandler((sender, e) => btnOperator_Click("<="));
            ToolTip LessThanOrEqualToolTip = new ToolTip();
            LessThanOrEqualToolTip.SetToolTip(this.btnOperatorLessThanEqual, "Less Than or Equal");

            // >
            btnOperatorGreaterThan.Click += new EventHandler((sender, e) => btnOperator_Click(">"));
            ToolTip GreaterThanToolTip = new ToolTip();
            GreaterThanToolTip.SetToolTip(this.btnOperatorGreaterThan, "Greater Than");

            // >=
            btnOperatorGreaterThanEqual.Click += new EventHandler((sender, e) => btnOperator_Click(">="));
            ToolTip GreaterThanOrEqualToolTip = new ToolTip();
            GreaterThanOrEqualToolTip.SetToolTip(this.btnOperatorGreaterThanEqual, "Greater Than or Equal");

            // (
            btnOperatorLeftParenthesis.Click += new EventHandler((sender, e) => btnOperator_Click("{(}"));
            ToolTip InputToolTip = new ToolTip();
            InputToolTip.SetToolTip(this.btnOperatorLeftParenthesis, "Left Parenthesis");

            // )
            btnOperatorRightParenthesis.Click += new EventHandler((sender, e) => btnOperator_Click("{)}"));
            ToolTip OutputToolTip = new ToolTip();
            OutputToolTip.SetToolTip(this.btnOperatorRightParenthesis, "Right Parenthesis");

            // +
            btnOperatorAddition.Click += new EventHandler((sender, e) => btnOperator_Click("{+}"));
            ToolTip IComponentToolTip = new ToolTip();
            IComponentToolTip.SetToolTip(this.btnOperatorAddition, "Addition");

            // -
            btnOperatorSubtraction.Click += new EventHandler((sender, e) => btnOperator_Click("{-}"));
            ToolTip AssignmentToolTip = new ToolTip();
            AssignmentToolTip.SetToolTip(this.btnOperatorSubtraction, "Subtraction");

            // *
            btnOperatorMultiplication.Click += new EventHandler((sender, e) => btnOperator_Click("*"));
            ToolTip DoubleToolTip = new ToolTip();
            DoubleToolTip.SetToolTip(this.btnOperatorMultiplication, "Multiplication");

            // /
            btnOperatorDivision.Click += new EventHandler((sender, e) => btnOperator_Click("/"));
            ToolTip AllAssignmentToolTip = new ToolTip();
            AllAssignmentToolTip.SetToolTip(this.btnOperatorDivision, "Division");

            // %
            btnOperatorModulus.Click += new EventHandler((sender, e) => btnOperator_Click("{%}"));
            ToolTip BreakToolTip = new ToolTip();
            BreakToolTip.SetToolTip(this.btnOperatorModulus, "Modulus");

            // IIF function
            btnOperatorIIFFunction.Click += new EventHandler((sender, e) => btnOperator_Click("IIF{(}expr,truepart,falsepart{)}"));
            // IIF types IIF(expr,truepart,falsepart) with placeholder words that the user then
            // overwrites.
            ToolTip IIFToolTip = new ToolTip();
            IIFToolTip.SetToolTip(this.btnOperatorIIFFunction, "If expr is true, return truepart. Else, return falsepart");
            #endregion Bind Operator Buttons Actions


            // Builds the working copy and fills all three tables; the controls and bindings above
            // must exist first.
            InitializeInterface();


            Utilities.SetFormStartPosition(this, WorkspaceManager.MainForm); // Center relative to parent
        }
        #endregion Constructors


        #region Methods

        #region Form Control Events
        /// <summary>
        /// A DataGridView makes its first cell current when it is displayed; clearing the
        /// selections leaves no expression cell active, so operator buttons do nothing until the
        /// user picks a cell.
        /// </summary>
        private void frmOperationsConfig_Shown(object sender, EventArgs e)
        {
            Utilities.DeselectAllCells(dgvInputs);
            Utilities.DeselectAllCells(dgvOperations);
            Utilities.DeselectAllCells(dgvOutputs);
        }
        #endregion


        #region Interface Initialization
        /// <summary>
        /// Also serves as the Reset handler. It re-duplicates OriginalOperationGroup, which drops
        /// any edits in NewOperationGroup, then retitles the dialog by group type, rebuilds all
        /// three tables and clears PendingChanges.
        /// </summary>
        private void InitializeInterface()
        {
            // Work on a copy so changes can be discarded
            NewOperationGroup = OriginalOperationGroup.GenerateDuplicate(WorkspaceManager.ProjectManager.DeviceManager);


            // Any other group type keeps the designer title "Operations Configuration".
            switch (NewOperationGroup.GroupType)
            {
                case OperationGroupType.Button:
                    Text = "Button Operations Configuration";
                    break;
                case OperationGroupType.TextBox:
                    Text = "Textbox Operations Configuration";
                    break;
                case OperationGroupType.Grid:
                    Text = "Grid Operations Configuration";
                    break;
            }


            InitializeInputsTable();
            InitializeOperationsTable();
            InitializeOutputsTable();


            // Populating the tables does not touch PendingChanges, but Reset can follow edits, so
            // the flag is cleared here.
            PendingChanges = false;
        }


        /// <summary>
        /// Returns false for an unresolved link (no DataElement). Otherwise it returns true for any
        /// resolved link when the dialog has no parent device, and true only for elements of that
        /// device when it has one. The populate methods colour the Data Link cell red on false.
        /// </summary>
        private bool ElementValidityCheck(DataElementLink ElementToCheck)
        {
            // A link without a data element is invalid
            if (ElementToCheck.DataElement == null)
                return false;

            // Without a parent device, any element is accepted
            if (ParentDevice == null)
                return true;

            // Otherwise the element must belong to the parent device
            return ElementToCheck.DataElement.ParentDevice == ParentDevice;
        }
        #endregion


        #region Inputs Table
        /// <summary>
        /// Rebuilds two read-only, non-sortable columns, then fills the rows. ID is sized to its
        /// content, and Data Link fills the remaining width and wraps so the two-line link text
        /// fits.
        /// </summary>
        private void InitializeInputsTable()
        {
            dgvInputs.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dgvInputs.Columns.Clear();


            DataGridViewTextBoxColumn IDColumn = new DataGridViewTextBoxColumn()
            {
                Name = "ID",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            dgvInputs.Columns.Add(IDColumn);


            DataGridViewTextBoxColumn DataLinkColumn = new DataGridViewTextBoxColumn()
            {
                Name = "Data Link",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            DataLinkColumn.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            dgvInputs.Columns.Add(DataLinkColumn);


            PopulateInputsTable();
        }


        /// <summary>
        /// Clears the grid, the link map and the selected-ID button, then lists the user
        /// environment inputs for the group type, followed by one row per link in Inputs in list
        /// order.
        /// </summary>
        private void PopulateInputsTable()
        {
            btnSelectedInputID.Text = "";
            InputLinkedRows.Clear();
            dgvInputs.Rows.Clear();


            // When the group stands for a multi-selection with differing input lists, the label
            // carries the multi-selection indicator; any input edit clears that flag.
            lblInputs.Text = NewOperationGroup.VariedInputListsSelected ? "Inputs (" + BelteRel.WorkspaceManager.MultiSelectionIndicator + ")" : "Inputs";


            // Add the user environment inputs for the group type
            switch (NewOperationGroup.GroupType)
            {
                // Button and TextBox groups get one environment row each, and Grid groups get two
                // (hit X and hit Y). None of these rows enters InputLinkedRows, so clicking one
                // selects no link and opens nothing.
                case OperationGroupType.Button:
                    DataGridViewRow ButtonRow = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
                    ButtonRow.Cells[((int)InputColumnIndex.ID)].Value = Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.ButtonPressed);
                    ButtonRow.Cells[((int)InputColumnIndex.DataLink)].Value = Utilities.GetUserEnvironmentInputTagDescription(UserEnvironmentInput.ButtonPressed);
                    break;
                case OperationGroupType.TextBox:
                    DataGridViewRow TextBoxRow = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
                    TextBoxRow.Cells[((int)InputColumnIndex.ID)].Value = Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.ManualTextboxInput);
                    TextBoxRow.Cells[((int)InputColumnIndex.DataLink)].Value = Utilities.GetUserEnvironmentInputTagDescription(UserEnvironmentInput.ManualTextboxInput);
                    break;
                case OperationGroupType.Grid:
                    DataGridViewRow GridHitXRow = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
                    GridHitXRow.Cells[((int)InputColumnIndex.ID)].Value = Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.GridHitX);
                    GridHitXRow.Cells[((int)InputColumnIndex.DataLink)].Value = Utilities.GetUserEnvironmentInputTagDescription(UserEnvironmentInput.GridHitX);
                    DataGridViewRow GridHitYRow = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
                    GridHitYRow.Cells[((int)InputColumnIndex.ID)].Value = Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.GridHitY);
                    GridHitYRow.Cells[((int)InputColumnIndex.DataLink)].Value = Utilities.GetUserEnvironmentInputTagDescription(UserEnvironmentInput.GridHitY);
                    break;
            }


            // Add the linked inputs
            foreach (DataElementLink Input in NewOperationGroup.Inputs)
            {
                // Rows.Add returns the new row's index, which is used to fetch the row just added.
                DataGridViewRow Row = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
                Row.Cells[((int)InputColumnIndex.ID)].Value = NewOperationGroup.GetInputID(Input);
                // Shows LinkID alone when the element is missing or has no description; otherwise
                // the description follows on a second line.
                Row.Cells[((int)InputColumnIndex.DataLink)].Value = string.IsNullOrEmpty(Input.DataElement?.Description) ? Input.LinkID : Input.LinkID + "\n" + Input.DataElement.Description;

                if (!ElementValidityCheck(Input))
                    Row.Cells[((int)InputColumnIndex.DataLink)].Style.BackColor = Color.Red;

                InputLinkedRows.Add(new DataLinkedRow(Row, Input));
            }


            // Clears selection after the rebuild; callers that want a row selected set CurrentCell
            // afterwards.
            Utilities.DeselectAllCells(dgvInputs);
        }


        /// <summary>
        /// Any click on a data row puts its ID on the button under the grid and makes the ID cell
        /// current. For linked rows, a right click on the ID opens the move/remove menu, and a
        /// click on Data Link opens the element selector; on OK, the chosen link replaces the old
        /// one at the same Inputs index.
        /// </summary>
        private void dgvInputs_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0) // If the click wasn't on data in the table
                return;


            // Populate the current input ID button 
            btnSelectedInputID.Text = dgvInputs.Rows[e.RowIndex].Cells[((int)InputColumnIndex.ID)].Value.ToString();
            dgvInputs.CurrentCell = dgvInputs.Rows[e.RowIndex].Cells[((int)InputColumnIndex.ID)];


            // Get the DataElementLink from the selected driven row
            SelectedInput = InputLinkedRows.Find(DLR => DLR.Row == dgvInputs.Rows[e.RowIndex])?.DataLink;


            // Null for user environment rows, which therefore cannot be moved, removed or
            // relinked.
            if (SelectedInput != null)
            {
                if ((e.Button == MouseButtons.Right) && (e.ColumnIndex == (int)InputColumnIndex.ID)) // If the ID is right clicked
                {
                    // Move Up is disabled for the first link and Move Down for the last, so the
                    // move handlers never compute an index outside the list.
                    tsmiInputMoveUp.Enabled = (NewOperationGroup.Inputs.First() != SelectedInput);
                    tsmiInputMoveDown.Enabled = (NewOperationGroup.Inputs.Last() != SelectedInput);


                    // Show the context menu
                    Rectangle startRectangle = dgvInputs.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                    // e.X and e.Y are relative to the clicked cell; adding the cell's display
                    // origin turns them into grid coordinates for the menu.
                    mnuInputRowRightClick.Show(dgvInputs, new Point(startRectangle.X + e.X, startRectangle.Y + e.Y));
                }
                else if (e.ColumnIndex == (int)InputColumnIndex.DataLink) // Data link column
                {
                    // Create a form to select layer and item
                    frmDataElementSelector DataElementSelector;
                    // The selector is limited to the parent device when there is one; otherwise it
                    // offers the whole device manager.
                    if (ParentDevice != null)
                        DataElementSelector = new frmDataElementSelector(ParentDevice, SelectedInput);
                    else
                        DataElementSelector = new frmDataElementSelector(WorkspaceManager.ProjectManager.DeviceManager, SelectedInput);


                    DialogResult result = DataElementSelector.ShowDialog();


                    if (result == DialogResult.OK)
                    {
                        // Replaces the link in place, so the input keeps its position in the list.
                        NewOperationGroup.Inputs[NewOperationGroup.Inputs.IndexOf(SelectedInput)] = DataElementSelector.SelectedDataLink;
                        NewOperationGroup.VariedInputListsSelected = false;
                        PendingChanges = true;


                        // Populate the tables to reflect any changes
                        PopulateInputsTable();
                        // The rebuild keeps the same row count, so e.RowIndex still points at the
                        // edited row.
                        dgvInputs.CurrentCell = dgvInputs.Rows[e.RowIndex].Cells[((int)InputColumnIndex.ID)];
                    }
                    else
                        Utilities.DeselectAllCells(dgvInputs);
                }
            }
        }


        /// <summary>
        /// Double-clicking an input ID, including a user environment row, types that ID into the
        /// current expression cell of the operations grid; nothing happens if the current cell is
        /// not in the Expression column.
        /// </summary>
        private void dgvInputs_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if ((e.RowIndex >= 0) && (e.ColumnIndex == (int)InputColumnIndex.ID))
            {
                string InputID = dgvInputs.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();

                // Insert the input ID into the expression being edited
                if ((dgvOperations.CurrentCell != null) && (dgvOperations.CurrentCell.ColumnIndex == (int)OperationColumnIndex.Expression))
                {
                    // Focus returns the grid to its cell, which opens its editor on entry
                    // (EditOnEnter); the RIGHT key collapses any selected text, so the ID is
                    // inserted at the caret rather than typed over a selection.
                    dgvOperations.Focus();
                    SendKeys.Send("{RIGHT}");
                    SendKeys.Send(InputID);
                }
            }
        }
        #endregion


        #region Context Menu Events
        /// <summary>
        /// Index is taken before the removal, and reinserting there places the link one slot
        /// earlier; e.g. [A,B,C] moving C gives Index 1, then [A,B], then [A,C,B].
        /// </summary>
        private void tsmiInputMoveUp_Click(object sender, EventArgs e)
        {
            int Index = NewOperationGroup.Inputs.IndexOf(SelectedInput) - 1;
            NewOperationGroup.Inputs.Remove(SelectedInput);
            NewOperationGroup.Inputs.Insert(Index, SelectedInput);
            NewOperationGroup.VariedInputListsSelected = false;
            PendingChanges = true;
            PopulateInputsTable();
            // Finds the moved link's new row so it stays selected after the rebuild.
            dgvInputs.CurrentCell = InputLinkedRows.Find(LR => LR.DataLink == SelectedInput).Row.Cells[((int)InputColumnIndex.ID)];
        }


        /// <summary>
        /// After the removal the list is one shorter, so inserting at old index + 1 puts the link
        /// one slot later; e.g. [A,B,C] moving A gives Index 1, then [B,C], then [B,A,C]. The menu
        /// item is disabled for the last link, so Index never exceeds the shortened list's count.
        /// </summary>
        private void tsmiInputMoveDown_Click(object sender, EventArgs e)
        {
            int Index = NewOperationGroup.Inputs.IndexOf(SelectedInput) + 1;
            NewOperationGroup.Inputs.Remove(SelectedInput);
            NewOperationGroup.Inputs.Insert(Index, SelectedInput);
            NewOperationGroup.VariedInputListsSelected = false;
            PendingChanges = true;
            PopulateInputsTable();
            dgvInputs.CurrentCell = InputLinkedRows.Find(LR => LR.DataLink == SelectedInput).Row.Cells[((int)InputColumnIndex.ID)];
        }


        /// <summary>
        /// Only linked inputs reach here, since the menu opens only when SelectedInput is set;
        /// operation expressions are left as they are.
        /// </summary>
        private void tsmiRemoveInput_Click(object sender, EventArgs e)
        {
            // Remove the input
            NewOperationGroup.Inputs.Remove(SelectedInput);
            NewOperationGroup.VariedInputListsSelected = false;
            PendingChanges = true;
            PopulateInputsTable();
        }


        /// <summary>
        /// Appends an unresolved link, which shows red and makes btnOK reject the group until a
        /// data element is chosen, then selects the new row.
        /// </summary>
        private void btnAddInput_Click(object sender, EventArgs e)
        {
            // Add data link
            NewOperationGroup.Inputs.Add(new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager));
            NewOperationGroup.VariedInputListsSelected = false;
            PendingChanges = true;
            PopulateInputsTable();
            // Last() is the link just added.
            dgvInputs.CurrentCell = InputLinkedRows.Find(LR => LR.DataLink == NewOperationGroup.Inputs.Last()).Row.Cells[((int)InputColumnIndex.ID)];
        }


        /// <summary>
        /// Outputs and Operations are parallel lists, so both move by the same indexes; e.g.
        /// OldIndex 2 gives NewIndex 1, and the O3 row with its expression becomes O2. Both tables
        /// are rebuilt because the operations ID column numbers rows by position.
        /// </summary>
        private void tsmiOutputMoveUp_Click(object sender, EventArgs e)
        {
            int OldIndex = NewOperationGroup.Outputs.IndexOf(SelectedOutput);
            int NewIndex = OldIndex - 1;

            // Move the output
            NewOperationGroup.Outputs.RemoveAt(OldIndex);
            NewOperationGroup.Outputs.Insert(NewIndex, SelectedOutput);

            // Move its operation along with it
            string Operation = NewOperationGroup.Operations[OldIndex];
            NewOperationGroup.Operations.RemoveAt(OldIndex);
            NewOperationGroup.Operations.Insert(NewIndex, Operation);

            NewOperationGroup.VariedOutputListsSelected = false;
            PendingChanges = true;
            PopulateOperationsTable();
            PopulateOutputsTable();
            dgvOutputs.CurrentCell = OutputLinkedRows.Find(LR => LR.DataLink == SelectedOutput).Row.Cells[((int)OutputColumnIndex.ID)];
        }


        /// <summary>
        /// Same as move up but one slot later, e.g. OldIndex 0 gives NewIndex 1. The menu item is
        /// disabled for the last output, so NewIndex stays within both lists after the removal.
        /// </summary>
        private void tsmiOutputMoveDown_Click(object sender, EventArgs e)
        {
            int OldIndex = NewOperationGroup.Outputs.IndexOf(SelectedOutput);
            int NewIndex = OldIndex + 1;

            // Move the output
            NewOperationGroup.Outputs.Remove(SelectedOutput);
            NewOperationGroup.Outputs.Insert(NewIndex, SelectedOutput);

            // Move its operation along with it
            string Operation = NewOperationGroup.Operations[OldIndex];
            NewOperationGroup.Operations.RemoveAt(OldIndex);
            NewOperationGroup.Operations.Insert(NewIndex, Operation);

            NewOperationGroup.VariedOutputListsSelected = false;
            PendingChanges = true;
            PopulateOperationsTable();
            PopulateOutputsTable();
            dgvOutputs.CurrentCell = OutputLinkedRows.Find(LR => LR.DataLink == SelectedOutput).Row.Cells[((int)OutputColumnIndex.ID)];
        }


        /// <summary>
        /// The index is looked up while the output is still in the list, and removing the operation
        /// at that index along with the output keeps the two lists parallel.
        /// </summary>
        private void tsmiRemoveOutput_Click(object sender, EventArgs e)
        {
            // Remove the output and its operation
            NewOperationGroup.Operations.RemoveAt(NewOperationGroup.Outputs.IndexOf(SelectedOutput));
            NewOperationGroup.Outputs.Remove(SelectedOutput);
            NewOperationGroup.VariedOutputListsSelected = false;
            PendingChanges = true;
            PopulateOperationsTable();
            PopulateOutputsTable();
        }


        /// <summary>
        /// Adds a link and an empty expression at the same end index so the lists stay parallel;
        /// btnOK rejects the empty expression and the unresolved link until both are filled.
        /// Afterwards it makes the new last rows current in both grids.
        /// </summary>
        private void btnAddOutput_Click(object sender, EventArgs e)
        {
            // Add data link with an empty operation
            NewOperationGroup.Outputs.Add(new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager));
            NewOperationGroup.Operations.Add("");
            NewOperationGroup.VariedOutputListsSelected = false;
            PendingChanges = true;
            PopulateOperationsTable();
            PopulateOutputsTable();
            // RowCount - 1 is the new last row, since the grid allows no user-added row.
            dgvOperations.CurrentCell = dgvOperations.Rows[dgvOperations.RowCount - 1].Cells[((int)OperationColumnIndex.ID)];
            dgvOutputs.CurrentCell = OutputLinkedRows.Find(LR => LR.DataLink == NewOperationGroup.Outputs.Last()).Row.Cells[((int)OutputColumnIndex.ID)];
        }
        #endregion


        #region Outputs Table
        /// <summary>
        /// Same column setup as the inputs table.
        /// </summary>
        private void InitializeOutputsTable()
        {
            dgvOutputs.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dgvOutputs.Columns.Clear();


            DataGridViewTextBoxColumn IDColumn = new DataGridViewTextBoxColumn()
            {
                Name = "ID",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            dgvOutputs.Columns.Add(IDColumn);


            DataGridViewTextBoxColumn DataLinkColumn = new DataGridViewTextBoxColumn()
            {
                Name = "Data Link",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            DataLinkColumn.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            dgvOutputs.Columns.Add(DataLinkColumn);


            PopulateOutputsTable();
        }


        /// <summary>
        /// Clears the offline toggle button text so the button cannot act on a row from before the
        /// rebuild, then lists one row per Outputs entry in order, so grid row i is Outputs[i]
        /// paired with Operations[i].
        /// </summary>
        private void PopulateOutputsTable()
        {
            btnToggleOfflineOutput.Text = "";
            OutputLinkedRows.Clear();
            dgvOutputs.Rows.Clear();


            // Same multi-selection label rule as the inputs, driven by VariedOutputListsSelected.
            lblOutputs.Text = NewOperationGroup.VariedOutputListsSelected ? "Outputs (" + BelteRel.WorkspaceManager.MultiSelectionIndicator + ")" : "Outputs";


            foreach (DataElementLink Output in NewOperationGroup.Outputs)
            {
                DataGridViewRow Row = dgvOutputs.Rows[dgvOutputs.Rows.Add(new DataGridViewRow())];
                Row.Cells[((int)OutputColumnIndex.ID)].Value = NewOperationGroup.GetOutputID(Output);
                Row.Cells[((int)OutputColumnIndex.DataLink)].Value = string.IsNullOrEmpty(Output.DataElement?.Description) ? Output.LinkID : Output.LinkID + "\n" + Output.DataElement.Description;

                if (!ElementValidityCheck(Output))
                    Row.Cells[((int)OutputColumnIndex.DataLink)].Style.BackColor = Color.Red;

                OutputLinkedRows.Add(new DataLinkedRow(Row, Output));
            }


            Utilities.DeselectAllCells(dgvOutputs);
        }


        /// <summary>
        /// Any click on a data row prepares the toggle button by reading that row's operation by
        /// index. A right click on the ID opens the move/remove menu, and a click on Data Link
        /// opens the selector.
        /// </summary>
        private void dgvOutputs_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0) // If the click wasn't on data in the table
                return;


            // Populate the offline toggle button
            bool Offline = NewOperationGroup.Operations[e.RowIndex].StartsWith(OperationGroup.OutputToOfflinePrefix);
            // Produces e.g. "Toggle <ID> to Offline" when the operation lacks the offline prefix,
            // or "... to Online" when it has it.
            btnToggleOfflineOutput.Text = string.Format("Toggle {0} to ", dgvOutputs.Rows[e.RowIndex].Cells[((int)OutputColumnIndex.ID)].Value) + (Offline ? "Online" : "Offline");
            dgvOutputs.CurrentCell = dgvOutputs.Rows[e.RowIndex].Cells[((int)OutputColumnIndex.ID)];


            // Get the DataElementLink from the selected row
            SelectedOutput = OutputLinkedRows.Find(DLR => DLR.Row == dgvOutputs.Rows[e.RowIndex])?.DataLink;


            if (SelectedOutput != null)
            {
                if ((e.Button == MouseButtons.Right) && (e.ColumnIndex == (int)OutputColumnIndex.ID)) // If the ID is right clicked
                {
                    // Same bounds as the input menu, so the move handlers stay within both lists.
                    tsmiOutputMoveUp.Enabled = (NewOperationGroup.Outputs.First() != SelectedOutput);
                    tsmiOutputMoveDown.Enabled = (NewOperationGroup.Outputs.Last() != SelectedOutput);


                    // Show the context menu
                    Rectangle startRectangle = dgvOutputs.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                    mnuOutputRowRightClick.Show(dgvOutputs, new Point(startRectangle.X + e.X, startRectangle.Y + e.Y));
                }
                else if (e.ColumnIndex == (int)OutputColumnIndex.DataLink) // Data link column
                {
                    // Create a form to select layer and item
                    frmDataElementSelector DataElementSelector;
                    if (ParentDevice != null)
                        DataElementSelector = new frmDataElementSelector(ParentDevice, SelectedOutput);
                    else
                        DataElementSelector = new frmDataElementSelector(WorkspaceManager.ProjectManager.DeviceManager, SelectedOutput);


                    DialogResult result = DataElementSelector.ShowDialog();


                    if (result == DialogResult.OK)
                    {
                        // In-place replacement keeps the output paired with its operation at the
                        // same index.
                        NewOperationGroup.Outputs[NewOperationGroup.Outputs.IndexOf(SelectedOutput)] = DataElementSelector.SelectedDataLink;
                        NewOperationGroup.VariedOutputListsSelected = false;
                        PendingChanges = true;


                        // Populate the table to reflect any changes
                        PopulateOutputsTable();
                        dgvOutputs.CurrentCell = dgvOutputs.Rows[e.RowIndex].Cells[((int)OutputColumnIndex.ID)];
                    }
                    else
                        Utilities.DeselectAllCells(dgvOutputs);
                }
            }
        }
        #endregion


        #region Operations Table
        /// <summary>
        /// ID is read-only; the Expression column is the only editable cell in the dialog.
        /// </summary>
        private void InitializeOperationsTable()
        {
            dgvOperations.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dgvOperations.Columns.Clear();


            DataGridViewTextBoxColumn IDColumn = new DataGridViewTextBoxColumn()
            {
                Name = "ID",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            dgvOperations.Columns.Add(IDColumn);


            DataGridViewTextBoxColumn ExpressionColumn = new DataGridViewTextBoxColumn()
            {
                Name = "Operation Expression",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                ReadOnly = false,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            dgvOperations.Columns.Add(ExpressionColumn);


            PopulateOperationsTable();
        }


        /// <summary>
        /// Rebuilds one row per operation. A leading OutputToOfflinePrefix is hidden from the
        /// editable text and shown in the ID instead; e.g. operation index 2 shows "O3 =", or, when
        /// prefixed, the offline function name wrapped around O3.
        /// </summary>
        private void PopulateOperationsTable()
        {
            OperationRows.Clear();
            dgvOperations.Rows.Clear();


            for (int i = 0; i < NewOperationGroup.Operations.Count; i++)
            {
                bool Offline = NewOperationGroup.Operations[i].StartsWith(OperationGroup.OutputToOfflinePrefix);
                string ExpressionText = NewOperationGroup.Operations[i].Replace(OperationGroup.OutputToOfflinePrefix, "");

                // Cell values are set before the row is added to OperationRows, so the
                // CellValueChanged events they raise are ignored by the handler.
                DataGridViewRow Row = dgvOperations.Rows[dgvOperations.Rows.Add(new DataGridViewRow())];
                Row.Cells[((int)OperationColumnIndex.ID)].Value = Offline ? string.Format("{0}(O{1}) =", OperationGroup.OfflineFunctionName, i + 1) : string.Format("O{0} =", i + 1);
                Row.Cells[((int)OperationColumnIndex.Expression)].Value = ExpressionText;
                OperationRows.Add(Row);
            }


            Utilities.DeselectAllCells(dgvOperations);
        }


        /// <summary>
        /// Writes an edited expression back to Operations at the same row index and restores the
        /// offline prefix that the table hides. A null cell value is stored as an empty expression.
        /// PendingChanges is raised here only when the stored string actually differs, and it is
        /// never cleared here.
        /// </summary>
        private void dgvOperations_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only react to rows created from the operation group
            if (OperationRows.Contains(dgvOperations.Rows[e.RowIndex]))
            {
                string NewOperation = (NewOperationGroup.Operations[e.RowIndex].StartsWith(OperationGroup.OutputToOfflinePrefix) ? OperationGroup.OutputToOfflinePrefix : "")
                    + (dgvOperations[e.ColumnIndex, e.RowIndex].Value == null ? "" : dgvOperations[e.ColumnIndex, e.RowIndex].Value.ToString());

                if (!PendingChanges)
                    PendingChanges = NewOperationGroup.Operations[e.RowIndex] != NewOperation;

                NewOperationGroup.Operations[e.RowIndex] = NewOperation;
            }
        }
        #endregion


        #region Buttons
        /// <summary>
        /// Types the ID set by the last input row click into the current expression cell; with
        /// empty button text, only the RIGHT key is sent.
        /// </summary>
        private void btnSelectedInputID_Click(object sender, EventArgs e)
        {
            if ((dgvOperations.CurrentCell != null) && (dgvOperations.CurrentCell.ColumnIndex == (int)OperationColumnIndex.Expression))
            {
                dgvOperations.Focus();
                SendKeys.Send("{RIGHT}");
                SendKeys.Send(btnSelectedInputID.Text);
            }
        }


        /// <summary>
        /// Shared by all operator buttons; the string follows SendKeys syntax, so braces mark
        /// literal special characters.
        /// </summary>
        private void btnOperator_Click(string StringToAppend)
        {
            if ((dgvOperations.CurrentCell != null) && (dgvOperations.CurrentCell.ColumnIndex == (int)OperationColumnIndex.Expression))
            {
                dgvOperations.Focus();
                SendKeys.Send("{RIGHT}");
                SendKeys.Send(StringToAppend);
            }
        }


        /// <summary>
        /// Acts only after an output row was clicked (each rebuild clears the text) and while the
        /// current outputs cell is the ID. It adds or strips OutputToOfflinePrefix on that row's
        /// operation and rebuilds only the operations table, so the outputs selection and button
        /// survive.
        /// </summary>
        private void btnToggleOfflineOutput_Click(object sender, EventArgs e)
        {
            if ((btnToggleOfflineOutput.Text != "") && (dgvOutputs.CurrentCell.ColumnIndex == (int)OutputColumnIndex.ID))
            {
                int RowIndex = dgvOutputs.CurrentCell.RowIndex;
                bool Offline = NewOperationGroup.Operations[RowIndex].StartsWith(OperationGroup.OutputToOfflinePrefix);
                NewOperationGroup.Operations[RowIndex] = Offline ? NewOperationGroup.Operations[RowIndex].Replace(OperationGroup.OutputToOfflinePrefix, "") : OperationGroup.OutputToOfflinePrefix + NewOperationGroup.Operations[RowIndex];
                // Swaps the words, e.g. "Toggle X to Offline" becomes "Toggle X to Online" once
                // the prefix has been added.
                btnToggleOfflineOutput.Text = btnToggleOfflineOutput.Text.Replace(Offline ? "Online" : "Offline", Offline ? "Offline" : "Online");
                PopulateOperationsTable();
                PendingChanges = true;
            }
        }


        /// <summary>
        /// Validates the edited group before the dialog may close. Each early return leaves the
        /// dialog open. Reaching the end sets the flags and closes it with OK (the button carries
        /// no DialogResult, because Mono runs FormClosing before the button's Click).
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Input Confirmation
            // Check for nulls
            if (NewOperationGroup.Inputs.FindAll(DL => DL.DataElement == null).Count > 0)
            {
                FlexibleMessageBox.Show(this, "Missing Data Link in input table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White);
                return;
            }

            // Check for duplicates
            foreach (DataElementLink Input in NewOperationGroup.Inputs)
                if (NewOperationGroup.Inputs.FindAll(DL => DL.XMLID == Input.XMLID).Count > 1)
                {
                    // Links with equal XMLID count as duplicates even when they are separate
                    // objects; any such pair rejects the group.
                    FlexibleMessageBox.Show(this, "Duplicate Data Link in input table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White);
                    return;
                }


            // Output Confirmation
            // Check for nulls
            if (NewOperationGroup.Outputs.FindAll(DL => DL.DataElement == null).Count > 0)
            {
                FlexibleMessageBox.Show(this, "Missing Data Link in output table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White);
                return;
            }

            // Check for duplicates
            foreach (DataElementLink Output in NewOperationGroup.Outputs)
            {
                // Per XMLID, at most one online and one offline assignment may exist. An output
                // written by O1 and by the offline operation O2 passes, while the same output
                // written online by both O1 and O3 fails. The flags restart for each output of the
                // outer loop.
                bool FirstNonOfflineAssignment = false;
                bool FirstOfflineAssignment = false;
                foreach (DataElementLink WorkingOutput in NewOperationGroup.Outputs.FindAll(DL => DL.XMLID == Output.XMLID))
                    if (NewOperationGroup.Operations[NewOperationGroup.Outputs.IndexOf(WorkingOutput)].StartsWith(OperationGroup.OutputToOfflinePrefix))
                    {
                        if (!FirstOfflineAssignment)
                        {
                            FirstOfflineAssignment = true;
                            continue;
                        }
                        else
                        {
                            FlexibleMessageBox.Show(this, "Duplicate Data Link in output table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White);
                            return;
                        }
                    }
                    else
                    {
                        if (!FirstNonOfflineAssignment)
                        {
                            FirstNonOfflineAssignment = true;
                            continue;
                        }
                        else
                        {
                            FlexibleMessageBox.Show(this, "Duplicate Data Link in output table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White);
                            return;
                        }
                    }
            }


            // Operation Confirmation
            // Check for null operations
            if (NewOperationGroup.Operations.FindAll(Op => string.IsNullOrEmpty(Op)).Count > 0)
            {
                FlexibleMessageBox.Show(this, "Empty expression found in operations table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White);
                return;
            }


            // Check for undefined Inputs
            string ErrorMessage = "";
            // Matches digit runs directly after an I, so "I2 + I10" yields 2 and 10, and IIF(
            // yields nothing. With two inputs, I3 in the first operation adds "I3 in O1 expression
            // does not exist.".
            Regex InputRegex = new Regex(@"(?<=I)\d+");

            for (int i = 0; i < NewOperationGroup.Operations.Count; i++)
                foreach (Match Match in InputRegex.Matches(NewOperationGroup.Operations[i]))
                    try
                    {
                        // A digit run too large for int throws OverflowException, which the empty
                        // catch swallows, so that reference is skipped.
                        int InputNumber = int.Parse(Match.ToString());

                        if (InputNumber > NewOperationGroup.Inputs.Count)
                            ErrorMessage += string.Format("I{0} in O{1} expression does not exist.\n", InputNumber, i + 1);
                    }
                    catch { }

            // All undefined references are collected first, so one message lists every one.
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                FlexibleMessageBox.Show(this, ErrorMessage + "Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White);
                return;
            }


            // Validation Passed. Exit frmOperationsConfig
            ExitViaOK = ExitWithOKApproved = true; // Signal form to allow closing
            // Setting DialogResult on a modal form closes it, which raises FormClosing with both
            // flags already set.
            DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Rebuilds everything from the original group, dropping all edits and clearing
        /// PendingChanges.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            InitializeInterface();
        }
        #endregion


        #region Form Cosing Events
        /// <summary>
        /// Lets the form close unless there are pending changes and the user level is Knight. In
        /// that case an OK close passes once btnOK has approved it, and any other close asks
        /// whether to discard the changes, with No keeping the dialog open. At other levels the
        /// dialog closes without asking.
        /// </summary>
        private void frmOperationsConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Determine default actions
            e.Cancel = false; // Allow closing
            // Moving focus off the grids ends any cell edit in progress, so its CellValueChanged
            // can update PendingChanges before the flag is read below.
            btnOK.Focus();


            if (PendingChanges)
                if (WorkspaceManager.UserLevel == AccessLevel.Knight)
                {
                    // Clearing ExitViaOK means a later close is treated as a non-OK close unless
                    // btnOK sets it again.
                    if (ExitViaOK)
                    {
                        // Reset OK Exit state
                        ExitViaOK = false;

                        // Cancel closing if not already approved
                        if (!ExitWithOKApproved)
                            e.Cancel = true;
                    }
                    else // If the operations group was not closed via the OK button, assume the user wanted to cancel without preserving changes unless asked otherwise
                    {
                        // A YesNo box returns only Yes or No; Yes lets the dialog close with the
                        // changes unapplied.
                        switch (FlexibleMessageBox.Show(this, "Close without applying pending changes?", "Pending Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, Color.White))
                        {
                            case DialogResult.Yes: // Close without preserving pending changes
                                return; // Don't cancel closing. Leave without confirmation.
                            case DialogResult.No: // Stay
                                e.Cancel = true;
                                return;
                        }
                    }
                }
        }
        #endregion Form Cosing Events


        #endregion Methods
    }
}
