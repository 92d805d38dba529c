/*
 * Edits a device's version-validation setup, made of an ordered list of input data links and one
 * expression string. InitializeInterface copies the inputs and expression of ParentDevice into the
 * public Inputs and Expression fields, and both grids are rebuilt from those fields after every
 * change, with each grid row paired to its model item. Operator buttons and input IDs are typed
 * into the expression cell through SendKeys. btnOK_Click validates the edits and sets
 * DialogResult, and FormClosing uses PendingChanges and the OK flags to decide whether to ask
 * before discarding edits. Nothing here writes back to ParentDevice; the edited values stay in
 * Inputs and Expression.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static BelteRel.Utilities;

namespace BelteRel
{
    public partial class frmVersionValidationConfig : KnightForm
    {
        #region Constructor

        /// <summary>
        /// Supplies the starting inputs and expression, and is handed to frmDataElementSelector
        /// when an input's link is chosen.
        /// </summary>
        private KnightDevice ParentDevice;

        /// <summary>
        /// ParentDevice must be assigned before InitializeInterface runs, and InitializeComponent
        /// must run before any button handler is attached.
        /// </summary>
        public frmVersionValidationConfig(WorkspaceManager WorkspaceManager, KnightDevice ParentDevice)
            : base(WorkspaceManager)
        {
            this.ParentDevice = ParentDevice;

            InitializeComponent();

            // Each operator button passes its own token to btnOperator_Click and gets a tooltip
            // naming the operator.
            btnOperatorTrue.Click += (sender, e) => btnOperator_Click("true");
            (new ToolTip()).SetToolTip(btnOperatorTrue, "True");
            btnOperatorFalse.Click += (sender, e) => btnOperator_Click("false");
            (new ToolTip()).SetToolTip(btnOperatorFalse, "False");
            btnOperatorAnd.Click += (sender, e) => btnOperator_Click("and");
            (new ToolTip()).SetToolTip(btnOperatorAnd, "And");
            btnOperatorOr.Click += (sender, e) => btnOperator_Click("or");
            (new ToolTip()).SetToolTip(btnOperatorOr, "Or");
            btnOperatorNot.Click += (sender, e) => btnOperator_Click("not");
            (new ToolTip()).SetToolTip(btnOperatorNot, "Not");
            btnOperatorEqual.Click += (sender, e) => btnOperator_Click("=");
            (new ToolTip()).SetToolTip(btnOperatorEqual, "Equal");
            btnOperatorNotEqual.Click += (sender, e) => btnOperator_Click("<>");
            (new ToolTip()).SetToolTip(btnOperatorNotEqual, "Not Equal");
            btnOperatorLessThan.Click += (sender, e) => btnOperator_Click("<");
            (new ToolTip()).SetToolTip(btnOperatorLessThan, "Less Than");
            btnOperatorLessThanEqual.Click += (sender, e) => btnOperator_Click("<=");
            (new ToolTip()).SetToolTip(btnOperatorLessThanEqual, "Less Than or Equal");
            btnOperatorGreaterThan.Click += (sender, e) => btnOperator_Click(">");
            (new ToolTip()).SetToolTip(btnOperatorGreaterThan, "Greater Than");
            btnOperatorGreaterThanEqual.Click += (sender, e) => btnOperator_Click(">=");
            (new ToolTip()).SetToolTip(btnOperatorGreaterThanEqual, "Greater Than or Equal");
            // Parentheses, plus, minus and percent are wrapped in braces so SendKeys types them as
            // characters; bare, +, % and parentheses would be read as Shift, Alt and grouping.
            btnOperatorLeftParenthesis.Click += (sender, e) => btnOperator_Click("{(}");
            (new ToolTip()).SetToolTip(btnOperatorLeftParenthesis, "Left Parenthesis");
            btnOperatorRightParenthesis.Click += (sender, e) => btnOperator_Click("{)}");
            (new ToolTip()).SetToolTip(btnOperatorRightParenthesis, "Right Parenthesis");
            btnOperatorAddition.Click += (sender, e) => btnOperator_Click("{+}");
            (new ToolTip()).SetToolTip(btnOperatorAddition, "Addition");
            btnOperatorSubtraction.Click += (sender, e) => btnOperator_Click("{-}");
            (new ToolTip()).SetToolTip(btnOperatorSubtraction, "Subtraction");
            btnOperatorMultiplication.Click += (sender, e) => btnOperator_Click("*");
            (new ToolTip()).SetToolTip(btnOperatorMultiplication, "Multiplication");
            btnOperatorDivision.Click += (sender, e) => btnOperator_Click("/");
            (new ToolTip()).SetToolTip(btnOperatorDivision, "Division");
            btnOperatorModulus.Click += (sender, e) => btnOperator_Click("{%}");
            (new ToolTip()).SetToolTip(btnOperatorModulus, "Modulus");
            // Inserts a template whose placeholder words the user then overwrites; its parentheses
            // are braced for the same SendKeys reason.
            btnOperatorIIFFunction.Click += (sender, e) => btnOperator_Click("IIF{(}expr,truepart,falsepart{)}");
            (new ToolTip()).SetToolTip(btnOperatorIIFFunction, "If expr is true, return truepart. Else, return falsepart");

            InitializeInterface();

            SetFormStartPosition(this, WorkspaceManager.MainForm);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Clears the initial selection in both grids once the form is visible.
        /// </summary>
        private void frmVersionValidationConfig_Shown(object sender, EventArgs e)
        {
            Utilities.DeselectAllCells(dgvInputs);
            Utilities.DeselectAllCells(dgvExpressions);
        }

        #endregion

        #region New Members

        /// <summary>
        /// Working copy of the inputs; the item at zero-based position i is labelled I{i+1} in the
        /// grid, and the expression refers to it by that label.
        /// </summary>
        public List<DataElementLink> Inputs = new List<DataElementLink>();
        public string Expression = "";

        /// <summary>
        /// Pairs each input grid row with its DataElementLink. PopulateInputsTable rebuilds it, so
        /// rows fetched before a repopulate no longer belong to the grid.
        /// </summary>
        private List<DataLinkedRow> InputLinkedRows = new List<DataLinkedRow>();
        private List<DataGridViewRow> ExpressionRows = new List<DataGridViewRow>();

        #endregion

        #region Properties

        private bool ChangesPending = false;
        /// <summary>
        /// Always set this property rather than ChangesPending, because the setter also paints OK
        /// yellow while edits are unsaved.
        /// </summary>
        private bool PendingChanges
        {
            get
            {
                return ChangesPending;
            }
            set
            {
                ChangesPending = value;
                btnOK.BackColor = ChangesPending ? Color.Yellow : Color.Transparent;
            }
        }

        /// <summary>
        /// The input whose row was last clicked; the move and remove menu items act on it.
        /// </summary>
        private DataElementLink SelectedInput = null;

        #endregion

        #region Initialization and Clean Up

        /// <summary>
        /// Also serves as Reset: it rebuilds Inputs as new DataElementLink objects from each device
        /// input's XMLID and reloads the expression, discarding edits. PendingChanges is cleared
        /// only after both tables are filled.
        /// </summary>
        private void InitializeInterface()
        {
            Inputs.Clear();
            foreach (var DL in ParentDevice.VersionValidationInputs)
            {
                Inputs.Add(new DataElementLink(this.WorkspaceManager.ProjectManager.DeviceManager, DL.XMLID));
            }
            Expression = ParentDevice.VersionValidationExpression;

            InitializeInputsTable();
            InitializeExpressionsTable();

            PendingChanges = false;
        }

        #endregion

        #region Inputs Table

        /// <summary>
        /// Both columns are read-only and unsortable, so grid order always matches the order of
        /// Inputs.
        /// </summary>
        private void InitializeInputsTable()
        {
            dgvInputs.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;

            dgvInputs.Columns.Clear();

            DataGridViewTextBoxColumn COL_ID;
            COL_ID = new DataGridViewTextBoxColumn()
            { Name = "ID", AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells, ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable };
            dgvInputs.Columns.Add(COL_ID);

            DataGridViewTextBoxColumn COL_DataLink;
            COL_DataLink = new DataGridViewTextBoxColumn()
            { Name = "Data Link", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable };
            COL_DataLink.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            dgvInputs.Columns.Add(COL_DataLink);
            
            PopulateInputsTable();
        }

        private enum InputColumnIndex
        {
            ID,
            DataLink
        }

        /// <summary>
        /// Rebuilds the grid and InputLinkedRows from Inputs and blanks the selected-ID button,
        /// since the previous selection no longer points at a live row.
        /// </summary>
        private void PopulateInputsTable()
        {
            btnSelectedInputID.Text = "";

            InputLinkedRows.Clear();
            dgvInputs.Rows.Clear();
            foreach (var Input in Inputs)
            {
                DataGridViewRow R = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
                // The label comes from the input's list position; for example the third input gets
                // "I3".
                R.Cells[(int)InputColumnIndex.ID].Value = string.Format("I{0}", Inputs.IndexOf(Input) + 1);
                // Shows the LinkID, with the data element's description on a second line when one
                // exists.
                R.Cells[(int)InputColumnIndex.DataLink].Value = string.IsNullOrEmpty(Input.DataElement?.Description) ? Input.LinkID : Input.LinkID + "\n" + Input.DataElement.Description;
                // A link that does not resolve to a data element, such as a freshly added one, is
                // marked red; btnOK_Click refuses to close while any such link remains.
                if (Input.DataElement == null)
                {
                    R.Cells[(int)InputColumnIndex.DataLink].Style.BackColor = Color.Red;
                }
                InputLinkedRows.Add(new DataLinkedRow(R, Input));
            }

            Utilities.DeselectAllCells(dgvInputs);
        }

        /// <summary>
        /// Header clicks (RowIndex -1) are ignored. Any row click records the row's ID on the
        /// button and sets SelectedInput. A right-click on the ID cell opens the move/remove menu,
        /// and any click on the Data Link cell opens the element selector.
        /// </summary>
        private void dgvInputs_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                btnSelectedInputID.Text = dgvInputs.Rows[e.RowIndex].Cells[0].Value.ToString();
                dgvInputs.CurrentCell = dgvInputs.Rows[e.RowIndex].Cells[0];

                SelectedInput = InputLinkedRows.Find(DLR => DLR.Row == dgvInputs.Rows[e.RowIndex])?.DataLink;
                if (SelectedInput != null)
                {
                    if (e.Button == MouseButtons.Right && e.ColumnIndex == (int)InputColumnIndex.ID)
                    {
                        // Move Up is disabled for the first input and Move Down for the last, so
                        // the move handlers never compute an index outside the list.
                        tsmiInputMoveUp.Enabled = !(Inputs.First() == SelectedInput);
                        tsmiInputMoveDown.Enabled = !(Inputs.Last() == SelectedInput);
                        Rectangle Rect = dgvInputs.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                        // The cell rectangle is relative to the grid and e.X/e.Y are relative to
                        // the cell, so their sum places the menu at the click; a cell at (0,40)
                        // clicked at (5,7) gives (5,47).
                        mnuInputRowRightClick.Show(dgvInputs, new Point(Rect.X + e.X, Rect.Y + e.Y));
                    }
                    else if (e.ColumnIndex == (int)InputColumnIndex.DataLink)
                    {
                        frmDataElementSelector DES = new frmDataElementSelector(ParentDevice, SelectedInput);
                        DialogResult R = DES.ShowDialog();
                        if (R == DialogResult.OK)
                        {
                            // The chosen link replaces the old one at the same index, so its
                            // I-number stays the same.
                            Inputs[Inputs.IndexOf(SelectedInput)] = DES.SelectedDataLink;
                            PendingChanges = true;
                            PopulateInputsTable();

                            // The rows were recreated, so the current cell is restored by row
                            // index.
                            dgvInputs.CurrentCell = dgvInputs.Rows[e.RowIndex].Cells[0];
                        }
                        else
                        {
                            Utilities.DeselectAllCells(dgvInputs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A double-click on an input's ID types that ID into the expression cell, as
        /// btnSelectedInputID does.
        /// </summary>
        private void dgvInputs_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex == (int)InputColumnIndex.ID)
            {
                string InputText = dgvInputs.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();

                if (dgvExpressions.CurrentCell.ColumnIndex == (int)ExpressionColumnIndex.Expression)
                {
                    dgvExpressions.Focus();
                    // SendKeys goes to the focused control, which is why the expression grid is
                    // focused first.
                    SendKeys.Send("{RIGHT}");
                    SendKeys.Send(InputText);
                }
            }
        }

        private void tsmiInputMoveUp_Click(object sender, EventArgs e)
        {
            // The target index is taken before Remove. For example, an input at index 2 gets i = 1
            // and is reinserted in front of its former predecessor.
            int i = Inputs.IndexOf(SelectedInput) - 1;
            Inputs.Remove(SelectedInput);
            Inputs.Insert(i, SelectedInput);
            PendingChanges = true;
            PopulateInputsTable();

            // Looks up the moved input's new row in the rebuilt map so it stays current.
            dgvInputs.CurrentCell = InputLinkedRows.Find(LR => LR.DataLink == SelectedInput).Row.Cells[0];
        }

        private void tsmiInputMoveDown_Click(object sender, EventArgs e)
        {
            // After Remove the list is one shorter, so old index + 1 lands after the former
            // successor; for [A,B,C] moving B gives i = 2, then [A,C], then [A,C,B].
            int i = Inputs.IndexOf(SelectedInput) + 1;
            Inputs.Remove(SelectedInput);
            Inputs.Insert(i, SelectedInput);
            PendingChanges = true;
            PopulateInputsTable();

            dgvInputs.CurrentCell = InputLinkedRows.Find(LR => LR.DataLink == SelectedInput).Row.Cells[0];
        }

        /// <summary>
        /// Later inputs are renumbered down by one; removing I1 turns the old I2 into I1, and the
        /// expression text is left as it was.
        /// </summary>
        private void tsmiRemoveInput_Click(object sender, EventArgs e)
        {
            Inputs.Remove(SelectedInput);
            PendingChanges = true;
            PopulateInputsTable();
        }

        /// <summary>
        /// The new link starts empty, so its row shows red until a data element is chosen.
        /// </summary>
        private void btnAddInput_Click(object sender, EventArgs e)
        {
            Inputs.Add(new DataElementLink(this.WorkspaceManager.ProjectManager.DeviceManager));
            PendingChanges = true;
            PopulateInputsTable();

            dgvInputs.CurrentCell = InputLinkedRows.Find(LR => LR.DataLink == Inputs.Last()).Row.Cells[0];
        }

        #endregion

        #region Expressions Table

        /// <summary>
        /// Only the Expression column accepts typing; the ID column holds a fixed caption.
        /// </summary>
        private void InitializeExpressionsTable()
        {
            dgvExpressions.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;

            dgvExpressions.Columns.Clear();

            DataGridViewTextBoxColumn COL_ID;
            COL_ID = new DataGridViewTextBoxColumn()
            { Name = "ID", AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells, ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable };
            dgvExpressions.Columns.Add(COL_ID);

            DataGridViewTextBoxColumn COL_Expression;
            COL_Expression = new DataGridViewTextBoxColumn()
            { Name = "Expression", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, ReadOnly = false, SortMode = DataGridViewColumnSortMode.NotSortable };
            dgvExpressions.Columns.Add(COL_Expression);

            PopulateExpressionsTable();
        }

        private enum ExpressionColumnIndex
        {
            ID,
            Expression
        }

        /// <summary>
        /// The grid always holds one row, captioned "Valid =", whose cell shows the current
        /// Expression.
        /// </summary>
        private void PopulateExpressionsTable()
        {
            ExpressionRows.Clear();
            dgvExpressions.Rows.Clear();
            DataGridViewRow R = dgvExpressions.Rows[dgvExpressions.Rows.Add(new DataGridViewRow())];
            R.Cells[(int)ExpressionColumnIndex.ID].Value = "Valid =";
            R.Cells[(int)ExpressionColumnIndex.Expression].Value = Expression;
            ExpressionRows.Add(R);

            Utilities.DeselectAllCells(dgvExpressions);
        }

        /// <summary>
        /// Only edits to the tracked expression row update Expression; a cell cleared to null is
        /// stored as an empty string.
        /// </summary>
        private void dgvExpressions_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (ExpressionRows.Contains(dgvExpressions.Rows[e.RowIndex]))
            {
                switch (e.ColumnIndex)
                {
                    case (int)ExpressionColumnIndex.Expression:
                        Expression = dgvExpressions[e.ColumnIndex, e.RowIndex].Value == null ? "" : dgvExpressions[e.ColumnIndex, e.RowIndex].Value.ToString();
                        PendingChanges = true;
                        break;
                }
            }
        }

        /// <summary>
        /// The button text is set by row clicks and blanked on every repopulate, in which case an
        /// empty string is sent.
        /// </summary>
        private void btnSelectedInputID_Click(object sender, EventArgs e)
        {
            if (dgvExpressions.CurrentCell.ColumnIndex == (int)ExpressionColumnIndex.Expression)
            {
                dgvExpressions.Focus();
                SendKeys.Send("{RIGHT}");
                SendKeys.Send(btnSelectedInputID.Text);
            }
        }

        /// <summary>
        /// Focusing the grid opens the cell for editing under EditOnEnter; the Right key moves the
        /// caret past any selected text so the token is inserted rather than replacing it.
        /// </summary>
        private void btnOperator_Click(string StringToAppend)
        {
            if (dgvExpressions.CurrentCell.ColumnIndex == (int)ExpressionColumnIndex.Expression)
            {
                dgvExpressions.Focus();
                SendKeys.Send("{RIGHT}");
                SendKeys.Send(StringToAppend);
            }
        }

        #endregion

        /// <summary>
        /// ExitViaOK marks a close started by OK, and ExitWithOKApproved records that its checks
        /// passed; FormClosing reads both.
        /// </summary>
        bool ExitViaOK = false;
        bool ExitWithOKApproved = false;
        /// <summary>
        /// Checks run in order, and the first failure aborts with a message: unresolved links,
        /// duplicate XMLIDs, empty expression, then input references beyond the list.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (Inputs.FindAll(DL => DL.DataElement == null).Count > 0)
            {
                FlexibleMessageBox.Show(this, "Missing Data Link in table. Update cancelled.", "Invalid Input",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            foreach (var Input in Inputs)
            {
                // Every input is compared with all the others by XMLID, so two links to the same
                // element count as a duplicate even when they are separate objects.
                if (Inputs.FindAll(DL => DL.XMLID == Input.XMLID).Count > 1)
                {
                    FlexibleMessageBox.Show(this, "Duplicate Data Link in table. Update cancelled.", "Invalid Input",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            if (string.IsNullOrEmpty(Expression))
            {
                FlexibleMessageBox.Show(this, "Empty expression found in table. Update cancelled.", "Invalid Input",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string ErrorMsg = "";
            // Matches each run of digits preceded by an I. With two inputs, "I1 and I3" reports
            // that I3 does not exist; a run too long for int makes Parse throw, and that match is
            // skipped.
            Regex R = new Regex(@"(?<=I)\d+");
            foreach (Match M in R.Matches(Expression))
            {
                try
                {
                    int i = int.Parse(M.ToString());
                    if (i > Inputs.Count)
                    {
                        ErrorMsg += string.Format("I{0} in expression does not exist.\n", i);
                    }
                }
                catch { }
            }

            if (!string.IsNullOrEmpty(ErrorMsg))
            {
                FlexibleMessageBox.Show(this, ErrorMsg + "Update cancelled.", "Invalid Input",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // The dialog closes from here, once the checks pass: the button carries no
                // DialogResult, because Mono runs FormClosing before the button's Click.
                ExitViaOK = ExitWithOKApproved = true;
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Reloads everything from ParentDevice, discarding all edits and clearing PendingChanges.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            InitializeInterface();
        }

        /// <summary>
        /// Only Knight-level users with pending changes can be stopped here; every other close
        /// proceeds without a prompt.
        /// </summary>
        private void frmVersionValidationConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = false;

            // Moving focus off the expression grid lets an open cell edit end before
            // PendingChanges is read.
            btnOK.Focus();

            if (PendingChanges)
            {
                if (this.WorkspaceManager.UserLevel == AccessLevel.Knight)
                {
                    if (ExitViaOK)
                    {
                        // The flag is cleared so a later close by other means prompts again.
                        ExitViaOK = false;
                        if (!ExitWithOKApproved)
                        {
                            e.Cancel = true;
                        }
                    }
                    else
                    {
                        // Yes lets the form close and drops the edits; No cancels the close.
                        switch (FlexibleMessageBox.Show(this, "Close without applying pending changes?", "Pending Changes",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                        {
                            case DialogResult.Yes:
                                break;
                            case DialogResult.No:

                                e.Cancel = true;
                                break;
                        }
                    }
                }
            }
        }
    }
}
