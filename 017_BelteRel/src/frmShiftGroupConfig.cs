/*
 * Edits a working duplicate of a shift expression group and leaves the result in the public
 * NewShiftGroup field. The inputs grid lists a fixed timer row followed by the group's data links,
 * and the shifts grid shows one editable expression per shift axis. Edits go into NewShiftGroup,
 * and every grid rebuild reads back from it. Operator buttons, the selected-input button and
 * double-clicks on an input ID all type text into the current expression cell: they focus the grid
 * and send keystrokes. OK validates the copy before setting DialogResult. PendingChanges colours
 * the OK button and decides whether closing asks for confirmation.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using BelneNo;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Linq;

namespace BelteRel
{
    public partial class frmShiftGroupConfig : KnightForm
    {
        /// <summary>
        /// Every write to the pending flag in this class goes through this property, so the OK
        /// button turns yellow whenever unapplied edits exist and goes back to transparent when the
        /// interface is reinitialised.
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
        private KnightDevice ParentDevice { get; set; }
        private ShiftExpressionGroup OriginalShiftGroup { get; set; }
        /// <summary>
        /// Built from OriginalShiftGroup by InitializeInterface and rebuilt on Reset; this form
        /// only ever changes this object, never the original group.
        /// </summary>
        public ShiftExpressionGroup NewShiftGroup;
        /// <summary>
        /// Pairs each input grid row with its link so a clicked row can be mapped back to its
        /// DataElementLink; the fixed timer row is not included.
        /// </summary>
        private List<DataLinkedRow> InputLinkedRows = new List<DataLinkedRow>();
        /// <summary>
        /// Holds only the rows created for shift axes; CellValueChanged ignores any row that is not
        /// in this list.
        /// </summary>
        private List<DataGridViewRow> ShiftExpressionRows = new List<DataGridViewRow>();
        private bool ChangesPending = false;
        /// <summary>
        /// The link of the last clicked input row; the move and remove menu items act on it.
        /// </summary>
        private DataElementLink SelectedInput = null;
        /// <summary>
        /// Both flags are set together by btnOK_Click once validation passes, and FormClosing reads
        /// them to skip the unsaved-changes prompt.
        /// </summary>
        private bool ExitViaOK = false;
        private bool ExitWithOKApproved = false;

        /// <summary>
        /// The constructor stores the device and original group before InitializeInterface runs,
        /// because that method duplicates OriginalShiftGroup.
        /// </summary>
        public frmShiftGroupConfig(WorkspaceManager WorkspaceManager, KnightDevice ParentDevice, ShiftExpressionGroup OriginalShiftGroup) : base(WorkspaceManager)
        {
            this.ParentDevice = ParentDevice;
            this.OriginalShiftGroup = OriginalShiftGroup;
            InitializeComponent();
            // In SendKeys, characters such as plus, percent and parentheses have special meaning,
            // so they are wrapped in braces to be typed literally; for example this button types
            // OFL().
            btnOperatorOffline.Click += (sender, e) => btnOperator_Click(@"OFL{(}{)}");
            new ToolTip().SetToolTip(btnOperatorOffline, "Offline Value");
            btnOperatorLowerLimit.Click += (sender, e) => btnOperator_Click(@"LL{(}{)}");
            new ToolTip().SetToolTip(btnOperatorLowerLimit, "Lower Limit");
            btnOperatorUpperLimit.Click += (sender, e) => btnOperator_Click(@"UL{(}{)}");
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
            btnOperatorLeftParenthesis.Click += (sender, e) => btnOperator_Click(@"{(}");
            new ToolTip().SetToolTip(btnOperatorLeftParenthesis, "Left Parenthesis");
            btnOperatorRightParenthesis.Click += (sender, e) => btnOperator_Click(@"{)}");
            new ToolTip().SetToolTip(btnOperatorRightParenthesis, "Right Parenthesis");
            btnOperatorAddition.Click += (sender, e) => btnOperator_Click(@"{+}");
            new ToolTip().SetToolTip(btnOperatorAddition, "Addition");
            btnOperatorSubtraction.Click += (sender, e) => btnOperator_Click(@"{-}");
            new ToolTip().SetToolTip(btnOperatorSubtraction, "Subtraction");
            btnOperatorMultiplication.Click += (sender, e) => btnOperator_Click("*");
            new ToolTip().SetToolTip(btnOperatorMultiplication, "Multiplication");
            btnOperatorDivision.Click += (sender, e) => btnOperator_Click("/");
            new ToolTip().SetToolTip(btnOperatorDivision, "Division");
            btnOperatorModulus.Click += (sender, e) => btnOperator_Click(@"{%}");
            new ToolTip().SetToolTip(btnOperatorModulus, "Modulus");
            // Inserts a template, typed as IIF(expr,truepart,falsepart), for the user to
            // overwrite.
            btnOperatorIIFFunction.Click += (sender, e) => btnOperator_Click("IIF{(}expr,truepart,falsepart{)}");
            new ToolTip().SetToolTip(btnOperatorIIFFunction, "If expr is true, return truepart. Else, return falsepart");

            InitializeInterface();
            Utilities.SetFormStartPosition(this, WorkspaceManager.MainForm);
        }

        /// <summary>
        /// Clears any cell selection the grids hold once the form is visible, so no row starts out
        /// selected.
        /// </summary>
        private void frmShiftGroupConfig_Shown(object sender, EventArgs e)
        {
            Utilities.DeselectAllCells(dgvInputs);
            Utilities.DeselectAllCells(dgvShifts);
        }

        /// <summary>
        /// Also called by Reset: it regenerates NewShiftGroup from the original, discarding every
        /// edit. PendingChanges is cleared only after both tables are repopulated.
        /// </summary>
        private void InitializeInterface()
        {
            NewShiftGroup = OriginalShiftGroup.GenerateDuplicate(WorkspaceManager.ProjectManager.DeviceManager);
            // Other group types keep whatever title the form already has.
            switch (NewShiftGroup.GroupType)
            {
                case ShiftGroupType.Location:
                    Text = "Location Shift Configuration";
                    break;
                case ShiftGroupType.Size:
                    Text = "Size Shift Configuration";
                    break;
            }
            InitializeInputsTable();
            InitializeShiftExpressionsTable();
            PendingChanges = false;
        }

        /// <summary>
        /// Both columns are read-only, so inputs change only through the selector dialog and the
        /// context menu; the link column wraps its text so the ID and description can sit on two
        /// lines.
        /// </summary>
        private void InitializeInputsTable()
        {
            dgvInputs.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dgvInputs.Columns.Clear();
            dgvInputs.Columns.Add(new DataGridViewTextBoxColumn()
            {
                Name = "ID",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable
            });
            dgvInputs.Columns.Add(new DataGridViewTextBoxColumn()
            {
                Name = "Data Link",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = { WrapMode = DataGridViewTriState.True }
            });
            PopulateInputsTable();
        }

        /// <summary>
        /// Valid means the link has a DataElement and, when the form is scoped to a device, that
        /// element belongs to that same device; with no ParentDevice, any linked element passes.
        /// </summary>
        private bool ElementValidityCheck(DataElementLink ElementToCheck)
        {
            if(ElementToCheck.DataElement != null)
            {
                if(ParentDevice != null)
                {
                    if (ElementToCheck.DataElement.ParentDevice == ParentDevice)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the grid from NewShiftGroup. Row 0 is always the timer entry, so grid row n
        /// shows Inputs[n-1]; with two inputs, rows 0 to 2 exist and row 2 is Inputs[1].
        /// </summary>
        private void PopulateInputsTable()
        {
            // After a rebuild no input is selected, so the button that types the selected ID is
            // emptied.
            btnSelectedInputID.Text = "";
            InputLinkedRows.Clear();
            dgvInputs.Rows.Clear();
            // The label shows the multi-selection indicator only while the group reports varied
            // input lists; any input edit clears that flag.
            lblInputs.Text = NewShiftGroup.VariedInputListsSelected ? "Inputs (" + WorkspaceManager.MultiSelectionIndicator + ")" : "Inputs";
            var Row = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
            Row.Cells[0].Value = Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.TimerCount);
            Row.Cells[1].Value = Utilities.GetUserEnvironmentInputTagDescription(UserEnvironmentInput.TimerCount);
            foreach (var input in NewShiftGroup.Inputs)
            {
                var NewRow = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
                NewRow.Cells[0].Value = NewShiftGroup.GetInputID(input);
                // Shows only the link ID when the element is missing or has no description;
                // otherwise the ID and description go on two lines.
                NewRow.Cells[1].Value = string.IsNullOrEmpty(input.DataElement?.Description) ? input.LinkID : input.LinkID + "\n" + input.DataElement.Description;
                if(!ElementValidityCheck(input))
                {
                    // Invalid links stay in the list but are flagged in red.
                    NewRow.Cells[1].Style.BackColor = Color.Red;
                }
                InputLinkedRows.Add(new DataLinkedRow(NewRow, input));
            }
            Utilities.DeselectAllCells(dgvInputs);
        }

        private enum InputColumnIndex
        {
            ID = 0,
            DataLink = 1
        }

        /// <summary>
        /// Any click on a data row (headers give -1) selects it and shows its ID on the button.
        /// Clicking the timer row yields no SelectedInput, so it opens neither the menu nor the
        /// selector.
        /// </summary>
        private void dgvInputs_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if(e.RowIndex>=0)
            {
                btnSelectedInputID.Text = dgvInputs.Rows[e.RowIndex].Cells[(int)InputColumnIndex.ID].Value.ToString();
                dgvInputs.CurrentCell = dgvInputs.Rows[e.RowIndex].Cells[(int)InputColumnIndex.ID];
                SelectedInput = InputLinkedRows.Find(DLR => DLR.Row == dgvInputs.Rows[e.RowIndex])?.DataLink;
                if (SelectedInput != null)
                {
                    // A right-click on the ID column opens the menu; any other click on the Data
                    // Link column, right-clicks included, opens the selector.
                    if(e.Button == MouseButtons.Right && e.ColumnIndex == (int)InputColumnIndex.ID)
                    {
                        // Moving is disabled at the list ends, which keeps the index arithmetic in
                        // the move handlers within range.
                        tsmiInputMoveUp.Enabled = NewShiftGroup.Inputs.First() != SelectedInput;
                        tsmiInputMoveDown.Enabled = NewShiftGroup.Inputs.Last() != SelectedInput;
                        // The mouse coordinates are relative to the cell, so the cell's display
                        // origin is added to place the menu in grid coordinates.
                        Rectangle DisplayRectangle = dgvInputs.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                        mnuInputRowRightClick.Show(dgvInputs, new Point(DisplayRectangle.X + e.X, DisplayRectangle.Y + e.Y));
                    }
                    else if(e.ColumnIndex == (int)InputColumnIndex.DataLink)
                    {
                        // The selector is limited to ParentDevice when one is set; otherwise it
                        // offers the whole device manager.
                        var frmTemp = ParentDevice!=null ? new frmDataElementSelector(ParentDevice, SelectedInput) : new frmDataElementSelector(WorkspaceManager.ProjectManager.DeviceManager, SelectedInput);
                        var DataElementLinkSelectionResult = frmTemp.ShowDialog();
                        if (DataElementLinkSelectionResult == DialogResult.OK)
                        {
                            // The new link replaces the old one at the same position, so the order
                            // of the other inputs is unchanged.
                            NewShiftGroup.Inputs[NewShiftGroup.Inputs.IndexOf(SelectedInput)] = frmTemp.SelectedDataLink;
                            NewShiftGroup.VariedInputListsSelected = false;
                            PendingChanges = true;
                            PopulateInputsTable();
                            // The rows are rebuilt in the same order, so the same row index again
                            // points at the edited input.
                            dgvInputs.CurrentCell = dgvInputs.Rows[e.RowIndex].Cells[(int)InputColumnIndex.ID];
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
        /// Double-clicking an input ID, including the timer row, types that ID into the expression
        /// cell, but only when the shifts grid's current cell is in the Expression column.
        /// </summary>
        private void dgvInputs_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if(e.RowIndex >=0)
            {
                if(e.ColumnIndex == (int)InputColumnIndex.ID)
                {
                    var InputToPaste = dgvInputs.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                    if(dgvShifts.CurrentCell.ColumnIndex == (int)ShiftColumnIndex.Expression)
                    {
                        dgvShifts.Focus();
                        // The edit box opens with its text selected; sending RIGHT first moves the
                        // caret so the typed text is inserted rather than replacing the whole
                        // expression.
                        SendKeys.Send("{RIGHT}");
                        SendKeys.Send(InputToPaste);
                    }
                }
            }
        }

        /// <summary>
        /// The target index is taken before removal. For example, with [A,B,C], moving C gives
        /// index 1; removal leaves [A,B], and inserting gives [A,C,B].
        /// </summary>
        private void tsmiInputMoveUp_Click(object sender, EventArgs e)
        {
            var index = NewShiftGroup.Inputs.IndexOf(SelectedInput) - 1;
            NewShiftGroup.Inputs.Remove(SelectedInput);
            NewShiftGroup.Inputs.Insert(index, SelectedInput);
            NewShiftGroup.VariedInputListsSelected = false;
            PendingChanges = true;
            PopulateInputsTable();
            // The rows were recreated, so the moved link's new row is looked up through
            // InputLinkedRows.
            dgvInputs.CurrentCell = InputLinkedRows.Find(LR => LR.DataLink == SelectedInput).Row.Cells[(int)InputColumnIndex.ID];
        }

        private void tsmiInputMoveDown_Click(object sender, EventArgs e)
        {
            // For example, with [A,B,C], moving A gives index 1; removal leaves [B,C], and
            // inserting gives [B,A,C].
            var index = NewShiftGroup.Inputs.IndexOf(SelectedInput) + 1;
            NewShiftGroup.Inputs.Remove(SelectedInput);
            NewShiftGroup.Inputs.Insert(index, SelectedInput);
            NewShiftGroup.VariedInputListsSelected = false;
            PendingChanges = true;
            PopulateInputsTable();
            dgvInputs.CurrentCell = InputLinkedRows.Find(LR => LR.DataLink == SelectedInput).Row.Cells[(int)InputColumnIndex.ID];
        }

        /// <summary>
        /// Expressions are not rewritten; a reference to an input number beyond the shortened list
        /// is reported when OK is pressed.
        /// </summary>
        private void tsmiRemoveInput_Click(object sender, EventArgs e)
        {
            NewShiftGroup.Inputs.Remove(SelectedInput);
            NewShiftGroup.VariedInputListsSelected = false;
            PendingChanges = true;
            PopulateInputsTable();
        }

        /// <summary>
        /// Appends a fresh link to the end of the list; after the rebuild, its row is found by
        /// matching the last list entry and made current.
        /// </summary>
        private void btnAddInput_Click(object sender, EventArgs e)
        {
            NewShiftGroup.Inputs.Add(new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager));
            NewShiftGroup.VariedInputListsSelected = false;
            PendingChanges = true;
            PopulateInputsTable();
            dgvInputs.CurrentCell = InputLinkedRows.Find(LR => LR.DataLink == NewShiftGroup.Inputs.Last()).Row.Cells[(int)InputColumnIndex.ID];
        }

        /// <summary>
        /// Only the Expression column is editable; the ID column holds a fixed label per axis.
        /// </summary>
        private void InitializeShiftExpressionsTable()
        {
            dgvShifts.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dgvShifts.Columns.Clear();
            dgvShifts.Columns.Add(new DataGridViewTextBoxColumn()
            {
                Name = "ID",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                ReadOnly = true,
                SortMode = DataGridViewColumnSortMode.NotSortable
            });
            dgvShifts.Columns.Add(new DataGridViewTextBoxColumn()
            {
                Name = "Expression",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                ReadOnly = false,
                SortMode = DataGridViewColumnSortMode.NotSortable
            });
            PopulateShiftExpressionsTable();
        }

        private enum ShiftColumnIndex
        {
            ID = 0,
            Expression = 1
        }

        /// <summary>
        /// ShiftAxes and ShiftExpressions are parallel lists: each row shows the expression stored
        /// at its axis's index.
        /// </summary>
        private void PopulateShiftExpressionsTable()
        {
            ShiftExpressionRows.Clear();
            dgvShifts.Rows.Clear();
            foreach (var shift in NewShiftGroup.ShiftAxes)
            {
                DataGridViewRow row = dgvShifts.Rows[dgvShifts.Rows.Add(new DataGridViewRow())];
                // If StringFromShiftAxis returns S, the label reads "S = S +", so the expression
                // cell is what gets added to that axis.
                row.Cells[(int)ShiftColumnIndex.ID].Value = Utilities.StringFromShiftAxis(shift) + " = " + Utilities.StringFromShiftAxis(shift) + " +";
                row.Cells[(int)ShiftColumnIndex.Expression].Value = NewShiftGroup.ShiftExpressions[NewShiftGroup.ShiftAxes.IndexOf(shift)];
                // Each row is registered only after its values are set, so CellValueChanged events
                // raised during population fail the Contains check and cannot mark changes.
                ShiftExpressionRows.Add(row);
            }
            Utilities.DeselectAllCells(dgvShifts);
        }

        /// <summary>
        /// Writes the edited text back to every axis whose string occurs in the row's ID label; an
        /// empty or null cell is stored as an empty string.
        /// </summary>
        private void dgvShifts_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (ShiftExpressionRows.Contains(dgvShifts.Rows[e.RowIndex]))
            {
                if (e.ColumnIndex == (int)ShiftColumnIndex.Expression)
                {
                    var strEditedExpression = dgvShifts[e.ColumnIndex, e.RowIndex].Value == null ? "" : dgvShifts[e.ColumnIndex, e.RowIndex].Value.ToString();
                    foreach (ShiftAxis shift in NewShiftGroup.ShiftAxes)
                    {
                        if (dgvShifts[(int)ShiftColumnIndex.ID, e.RowIndex].Value.ToString().Contains(Utilities.StringFromShiftAxis(shift)))
                        {
                            // The flag is only ever raised here, never cleared: once set, it stays
                            // set even if the text is edited back to its original value.
                            if(!PendingChanges)
                            {
                                PendingChanges = NewShiftGroup.ShiftExpressions[NewShiftGroup.ShiftAxes.IndexOf(shift)] != strEditedExpression;
                            }
                            NewShiftGroup.ShiftExpressions[NewShiftGroup.ShiftAxes.IndexOf(shift)] = strEditedExpression;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Types the ID of the last clicked input, using the same focus and RIGHT-key steps as the
        /// operator buttons; after a rebuild the button text is empty, so nothing is typed.
        /// </summary>
        private void btnSelectedInputID_Click(object sender, EventArgs e)
        {
            if(dgvShifts.CurrentCell.ColumnIndex == (int)ShiftColumnIndex.Expression)
            {
                dgvShifts.Focus();
                SendKeys.Send("{RIGHT}");
                SendKeys.Send(btnSelectedInputID.Text);
            }
        }

        /// <summary>
        /// Shared by all operator buttons; text is typed only when the current shifts cell is an
        /// expression cell.
        /// </summary>
        private void btnOperator_Click(string StringToAppend)
        {
            if (dgvShifts.CurrentCell.ColumnIndex == (int)ShiftColumnIndex.Expression)
            {
                dgvShifts.Focus();
                SendKeys.Send("{RIGHT}");
                SendKeys.Send(StringToAppend);
            }
        }

        /// <summary>
        /// The checks run in order: missing element, duplicate XMLID, empty expression, then input
        /// numbers out of range. The first three each show a message and return, which leaves the
        /// form open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if(NewShiftGroup.Inputs.FindAll(DL=>DL.DataElement == null).Count>0)
            {
                FlexibleMessageBox.Show(this, "Missing Data Link in table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White, false);
                return;
            }
            foreach (var Input in NewShiftGroup.Inputs)
            {
                // Every input is counted against the whole list, so any XMLID that appears twice
                // stops the update.
                if(NewShiftGroup.Inputs.FindAll(DL => DL.XMLID == Input.XMLID).Count>1)
                {
                    FlexibleMessageBox.Show(this, "Duplicate Data Link in table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White, false);
                    return;
                }
            }
            foreach(string strExp in NewShiftGroup.ShiftExpressions)
            {
                if(string.IsNullOrEmpty(strExp))
                {
                    FlexibleMessageBox.Show(this, "Empty expression found in shift table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White, false);
                    return;
                }
            }
            var strMessageToDisplay = "";
            // The lookbehind matches the digits right after a capital I. For example, "I3 + I10"
            // yields 3 and 10, while IIF( yields nothing because F is not a digit.
            var regex_extract_inputs = new Regex(@"(?<=I)\d+");
            foreach (var ShiftAxis in NewShiftGroup.ShiftAxes)
            {
                foreach (Match match in regex_extract_inputs.Matches(NewShiftGroup.ShiftExpressions[NewShiftGroup.ShiftAxes.IndexOf(ShiftAxis)]))
                {
                    try
                    {
                        int iInputNumber = int.Parse(match.ToString());
                        // Only numbers greater than the input count are reported; with 4 inputs,
                        // I10 is listed. A digit run too long for int makes Parse throw, and that
                        // match is skipped.
                        if (iInputNumber > NewShiftGroup.Inputs.Count)
                        {
                            strMessageToDisplay += $"I{iInputNumber} in {Utilities.StringFromShiftAxis(ShiftAxis)} expression does not exist.\n";
                        }
                    }
                    catch { }
                }
            }
            // Problems from every axis are collected into one message before anything is shown.
            if(!string.IsNullOrEmpty(strMessageToDisplay))
            {
                FlexibleMessageBox.Show(this, strMessageToDisplay + "Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White, false);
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
        /// Discards all edits by regenerating the working copy from the original group.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            InitializeInterface();
        }

        private void frmShiftGroupConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = false;
            // Moving focus off the shifts grid ends any cell edit in progress, so its text reaches
            // CellValueChanged before PendingChanges is checked.
            btnOK.Focus();
            if(PendingChanges)
            {
                // Only users at the Knight access level are asked about pending changes; at any
                // other level the form closes without a prompt.
                if (WorkspaceManager.UserLevel == AccessLevel.Knight)
                {
                    // Closing after a successful OK skips the prompt; the flag is reset so a later
                    // close is judged afresh.
                    if(ExitViaOK)
                    {
                        ExitViaOK = false;
                        if(!ExitWithOKApproved)
                        {
                            e.Cancel = true;
                        }
                    }
                    else switch (FlexibleMessageBox.Show(this, "Close without applying pending changes?", "Pending Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, Color.White, false))
                    {
                        case DialogResult.Yes:
                            break;
                        // Answering No cancels the close and keeps the edits on screen.
                        case DialogResult.No:
                            e.Cancel = true;
                            break;
                    }
                }
            } 
        }
    }
}
