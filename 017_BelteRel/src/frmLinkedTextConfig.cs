/*
 * Lets a user edit a linked text: an ordered list of data element inputs plus a text expression
 * that refers to them by ID. The constructor builds the controls and wires each operator button to
 * insert a token, then InitializeInterface copies the original linked text into NewLinkedText, and
 * every edit goes to that copy. Grid clicks and menu items change NewLinkedText.Inputs and then
 * rebuild the grid from it, while the textbox writes the expression straight back. OK validates
 * the copy and closes with DialogResult.OK. FormClosing asks before discarding pending changes.
 */
using KnightProto;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BelteRel
{
	public partial class frmLinkedTextConfig : KnightForm
	{
		/// <summary>
		/// Null means inputs may come from any device; otherwise only elements owned by this device
		/// count as valid, and the selector dialog is limited to it.
		/// </summary>
		private KnightDevice ParentDevice;
		/// <summary>
		/// Left untouched by the form; Reset re-copies from it, which discards every edit made
		/// since opening.
		/// </summary>
		private DataLinkedText OriginalLinkedText;
		/// <summary>
		/// Working copy that all edits change; the caller reads it after the dialog returns OK.
		/// </summary>
		public DataLinkedText NewLinkedText;

		/// <summary>
		/// When set, OK rejects any expression containing a line feed.
		/// </summary>
		private bool EnforceSingleLineTextEntry = false;

		/// <summary>
		/// Pairs each grid row with its input, because rows are rebuilt on every change and the
		/// grid holds no link to the input itself. It is cleared and refilled together with the
		/// rows.
		/// </summary>
		private List<DataLinkedRow> InputLinkedRows = new List<DataLinkedRow>();

		private bool ChangesPending = false;
		/// <summary>
		/// Setting this also recolours the OK button, yellow while edits are unsaved, so every
		/// change must go through the property rather than the field.
		/// </summary>
		public bool PendingChanges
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
		/// Input under the last clicked grid row; the context menu handlers act on it.
		/// </summary>
		private DataElementLink SelectedInput = null;

		/// <summary>
		/// Both flags are set together by OK once validation passes; FormClosing reads them to tell
		/// that close apart from Cancel or the window's close box.
		/// </summary>
		private bool ExitViaOK = false;
		private bool ExitWithOKApproved = false;

		/// <summary>
		/// InitializeComponent must run before the handlers are attached, because it creates the
		/// buttons. InitializeInterface calls GenerateDuplicate on OriginalLinkedText, so that
		/// argument must not be null.
		/// </summary>
		public frmLinkedTextConfig(WorkspaceManager WorkspaceManager, KnightDevice ParentDevice, DataLinkedText OriginalLinkedText, bool EnforceSingleLineTextEntry) : base(WorkspaceManager)
		{
			this.ParentDevice = ParentDevice;
			this.OriginalLinkedText = OriginalLinkedText;
			this.EnforceSingleLineTextEntry = EnforceSingleLineTextEntry;
			InitializeComponent();

			// Braces escape characters that SendKeys would otherwise read as keys or grouping. For
			// example, "OFL{(}{)}" types OFL() and "#{{}{}}#" types #{}#.
			btnOperatorOffline.Click += (sender, e) => btnOperator_Click("OFL{(}{)}");
			new ToolTip().SetToolTip(btnOperatorOffline, "Offline Value");
			btnOperatorDescription.Click += (sender, e) => btnOperator_Click("DSC{(}{)}");
			new ToolTip().SetToolTip(btnOperatorDescription, "Description");
			btnOperatorDescriptionUpperCase.Click += (sender, e) => btnOperator_Click("DSCU{(}{)}");
			new ToolTip().SetToolTip(btnOperatorDescriptionUpperCase, "Upper Case Description");
			btnOperatorLowerLimit.Click += (sender, e) => btnOperator_Click("LL{(}{)}");
			new ToolTip().SetToolTip(btnOperatorLowerLimit, "Lower Limit");
			btnOperatorUpperLimit.Click += (sender, e) => btnOperator_Click("UL{(}{)}");
			new ToolTip().SetToolTip(btnOperatorUpperLimit, "Upper Limit");
			btnOperatorHex.Click += (sender, e) => btnOperator_Click("HEX{(}{)}");
			new ToolTip().SetToolTip(btnOperatorHex, "Convert to Hexadecimal");
			btnOperatorHexOffline.Click += (sender, e) => btnOperator_Click("HEXO{(}{)}");
			new ToolTip().SetToolTip(btnOperatorHexOffline, "Convert Offline to Hexadecimal");
			btnOperatorBinary.Click += (sender, e) => btnOperator_Click("BIN{(}{)}");
			new ToolTip().SetToolTip(btnOperatorBinary, "Convert to Binary");
			btnOperatorBinaryOffline.Click += (sender, e) => btnOperator_Click("BINO{(}{)}");
			new ToolTip().SetToolTip(btnOperatorBinaryOffline, "Convert Offline to Binary");
			btnNumericalExpressionWrapper.Click += (sender, e) => btnOperator_Click("#{{}{}}#");
			new ToolTip().SetToolTip(btnNumericalExpressionWrapper, "Numerical Expression Wrapper");
			btnBooleanExpressionWrapper.Click += (sender, e) => btnOperator_Click("{%}{{}{}}{%}");
			new ToolTip().SetToolTip(btnBooleanExpressionWrapper, "Boolean Expression Wrapper");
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
			// Inserts a template whose placeholder words the user then replaces by hand.
			btnOperatorIIFFunction.Click += (sender, e) => btnOperator_Click("IIF{(}expr,truepart,falsepart{)}");
			new ToolTip().SetToolTip(btnOperatorIIFFunction, "If expr is true, return truepart. Else, return falsepart");

			InitializeInterface();

			Utilities.SetFormStartPosition(this, WorkspaceManager.MainForm);
		}

		/// <summary>
		/// Clears the grid's default selection so that no input looks selected, and puts the caret
		/// in the expression box.
		/// </summary>
		private void frmLinkedTextConfig_Shown(object sender, EventArgs e)
		{
			Utilities.DeselectAllCells(dgvInputs);
			txtbxTextExpression.Focus();
		}

		/// <summary>
		/// PendingChanges is cleared last. Refilling the textbox raises TextChanged, which skips
		/// its comparison while the flag is already true, so a Reset would otherwise leave the flag
		/// set.
		/// </summary>
		private void InitializeInterface()
		{
			NewLinkedText = OriginalLinkedText.GenerateDuplicate(WorkspaceManager.ProjectManager.DeviceManager);
			InitializeInputsTable();
			PopulateTextExpressionTextbox();
			PendingChanges = false;
		}

		/// <summary>
		/// Both columns are read-only and unsortable, so the row order always matches
		/// NewLinkedText.Inputs. That order is what the move menu items change.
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
			// Wrapping lets the link ID and its description show as two lines in one cell.
			DataLinkColumn.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgvInputs.Columns.Add(DataLinkColumn);

			PopulateInputsTable();
		}

		/// <summary>
		/// Valid means the link resolves to an element and, when ParentDevice is set, that element
		/// belongs to it. For example, an element owned by another device fails, and so does an
		/// unresolved link.
		/// </summary>
		private bool ElementValidityCheck(DataElementLink ElementToCheck)
		{
			if (ElementToCheck.DataElement != null)
			{
				if (ParentDevice != null)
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
		/// Rebuilds every row from NewLinkedText.Inputs, so it must be called after any change to
		/// that list. Callers that want a selection set it again afterwards.
		/// </summary>
		private void PopulateInputsTable()
		{
			InputLinkedRows.Clear();

			dgvInputs.Rows.Clear();

			// The label shows the multi-selection indicator while VariedInputListsSelected is
			// true. Every edit to the list clears that flag.
			lblInputs.Text = NewLinkedText.VariedInputListsSelected ? "Inputs (" + WorkspaceManager.MultiSelectionIndicator + ")" : "Inputs";

			foreach (DataElementLink Input in NewLinkedText.Inputs)
			{
				DataGridViewRow InputRow;

				InputRow = dgvInputs.Rows[dgvInputs.Rows.Add(new DataGridViewRow())];
				InputRow.Cells[(int)InputColumnIndex.ID].Value = NewLinkedText.GetInputID(Input);
				// Shows only the link ID when there is no element or its description is empty;
				// otherwise the description goes on a second line.
				InputRow.Cells[(int)InputColumnIndex.DataLink].Value = string.IsNullOrEmpty(Input.DataElement?.Description) ? Input.LinkID : Input.LinkID + "\n" + Input.DataElement.Description;
				if (!ElementValidityCheck(Input))
				{
					// Invalid inputs stay in the list and are only marked red. OK rejects only
					// those with a null element.
					InputRow.Cells[(int)InputColumnIndex.DataLink].Style.BackColor = Color.Red;
				}

				InputLinkedRows.Add(new DataLinkedRow(InputRow, Input));
			}

			Utilities.DeselectAllCells(dgvInputs);
		}

		/// <summary>
		/// A right click on the ID cell opens the reorder/remove menu; any click on the Data Link
		/// cell opens the element selector. A click on the header row (RowIndex -1) is ignored.
		/// </summary>
		private void dgvInputs_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.RowIndex >= 0)
			{
				dgvInputs.CurrentCell = dgvInputs.Rows[e.RowIndex].Cells[0];

				// Looks the input up through InputLinkedRows, since the row object is the only key
				// the grid provides.
				SelectedInput = InputLinkedRows.Find(new Predicate<DataLinkedRow>(DLR => DLR.Row == dgvInputs.Rows[e.RowIndex]))?.DataLink;

				if (SelectedInput != null)
				{
					if (e.Button == MouseButtons.Right && e.ColumnIndex == (int)InputColumnIndex.ID)
					{
						// The first input cannot move up and the last cannot move down, which
						// keeps the menu handlers' index arithmetic inside the list.
						tsmiInputMoveUp.Enabled = NewLinkedText.Inputs.First() != SelectedInput;
						tsmiInputMoveDown.Enabled = NewLinkedText.Inputs.Last() != SelectedInput;

						Rectangle cellDisplayRectangle = dgvInputs.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);

						// e.X and e.Y are relative to the cell, so the cell's display offset is
						// added to place the menu at the pointer within the grid.
						mnuInputRowRightClick.Show(dgvInputs, new Point(cellDisplayRectangle.X + e.X, cellDisplayRectangle.Y + e.Y));
					}
					else if (e.ColumnIndex == (int)InputColumnIndex.DataLink)
					{
						frmDataElementSelector frmDataElementSelector = 
							ParentDevice != null ? 
							new frmDataElementSelector(ParentDevice, SelectedInput) : 
							new frmDataElementSelector(WorkspaceManager.ProjectManager.DeviceManager, SelectedInput);

						if (frmDataElementSelector.ShowDialog() == DialogResult.OK)
						{
							// Replaces the input in place, keeping its position. The grid is then
							// rebuilt, so the same row index is selected again rather than the old
							// row object.
							NewLinkedText.Inputs[NewLinkedText.Inputs.IndexOf(SelectedInput)] = frmDataElementSelector.SelectedDataLink;
							NewLinkedText.VariedInputListsSelected = false;
							PendingChanges = true;
							PopulateInputsTable();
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
		/// Double-clicking an ID types that ID into the expression at the caret, the same way the
		/// operator buttons insert their tokens.
		/// </summary>
		private void dgvInputs_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0)
			{
				if (e.ColumnIndex == (int)InputColumnIndex.ID)
				{
					string InputString = dgvInputs.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
					txtbxTextExpression.Focus();
					SendKeys.Send("{RIGHT}");
					SendKeys.Send(InputString);
				}
			}
		}

		/// <summary>
		/// Removing and then reinserting one place earlier swaps the input with the one above it:
		/// at index 2, it is removed and then inserted at 1.
		/// </summary>
		private void tsmiInputMoveUp_Click(object sender, EventArgs e)
		{
			int OldIndex = NewLinkedText.Inputs.IndexOf(SelectedInput);
			int NewIndex = OldIndex - 1;

			NewLinkedText.Inputs.Remove(SelectedInput);
			NewLinkedText.Inputs.Insert(NewIndex, SelectedInput);
			NewLinkedText.VariedInputListsSelected = false;

			PendingChanges = true;
			PopulateInputsTable();
			// The selection is found again by input, because PopulateInputsTable replaced every
			// row.
			dgvInputs.CurrentCell = InputLinkedRows.Find(new Predicate<DataLinkedRow>(LR => LR.DataLink == SelectedInput)).Row.Cells[(int)InputColumnIndex.ID];
		}

		/// <summary>
		/// After removal the later items shift down by one, so inserting at OldIndex + 1 places the
		/// input after its former successor. For example, index 1 of four moves to index 2.
		/// </summary>
		private void tsmiInputMoveDown_Click(object sender, EventArgs e)
		{
			int OldIndex = NewLinkedText.Inputs.IndexOf(SelectedInput);
			int NewIndex = OldIndex + 1;

			NewLinkedText.Inputs.Remove(SelectedInput);
			NewLinkedText.Inputs.Insert(NewIndex, SelectedInput);
			NewLinkedText.VariedInputListsSelected = false;

			PendingChanges = true;
			PopulateInputsTable();
			dgvInputs.CurrentCell = InputLinkedRows.Find(new Predicate<DataLinkedRow>(LR => LR.DataLink == SelectedInput)).Row.Cells[(int)InputColumnIndex.ID];
		}

		private void tsmiRemoveInput_Click(object sender, EventArgs e)
		{
			NewLinkedText.Inputs.Remove(SelectedInput);
			NewLinkedText.VariedInputListsSelected = false;
			PendingChanges = true;
			PopulateInputsTable();
		}

		private void btnAddInput_Click(object sender, EventArgs e)
		{
			// The new link starts with no data element, so OK refuses to close until the user
			// picks one through the Data Link cell.
			NewLinkedText.Inputs.Add(new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager));
			NewLinkedText.VariedInputListsSelected = false;
			PendingChanges = true;
			PopulateInputsTable();
			dgvInputs.CurrentCell = InputLinkedRows.Find(new Predicate<DataLinkedRow>(LR => LR.DataLink == NewLinkedText.Inputs.Last())).Row.Cells[(int)InputColumnIndex.ID];
		}

		/// <summary>
		/// Makes the expression box look like the selected elements wherever they all agree, and
		/// uses defaults where they differ. The list must hold at least one entry, because entry 0
		/// is the reference.
		/// </summary>
		public void SetTextEntryStyle(List<CustomPageElementAttributeSet> SelectedAttributeSets)
		{
			bool SameWidth = true;
			int ReferenceWidth = SelectedAttributeSets[0].Width;
			bool SameHeight = true;
			int ReferenceHeight = SelectedAttributeSets[0].Height;
			bool SameHorizontalAlignment = true;
			HorizontalAlignment ReferenceHorizontalAlignment = Utilities.HorizontalAlignmentFromAlignment(SelectedAttributeSets[0].TextAlignment);
			bool SameBackgroundColor = true;
			Color ReferenceBackgroundColor = SelectedAttributeSets[0].BackgroundColor;
			bool SameTextColor = true;
			Color ReferenceTextColor = SelectedAttributeSets[0].TextColor;
			bool SameFont = true;
			string ReferenceFont = SelectedAttributeSets[0].Font;
			bool SameFontSize = true;
			int ReferenceFontSize = SelectedAttributeSets[0].FontSize;

			foreach (CustomPageElementAttributeSet CAS in SelectedAttributeSets)
			{
				if (CAS.Width != ReferenceWidth)
				{
					SameWidth = false;
				}
				if (CAS.Height != ReferenceHeight)
				{
					SameHeight = false;
				}
				if (Utilities.HorizontalAlignmentFromAlignment(CAS.TextAlignment) != ReferenceHorizontalAlignment)
				{
					SameHorizontalAlignment = false;
				}
				// Background and text colour are treated as a pair: a difference in either resets
				// both to defaults, so a shared text colour is never drawn over a default
				// background.
				if (CAS.BackgroundColor != ReferenceBackgroundColor)
				{
					SameBackgroundColor = false;
					SameTextColor = false;
				}
				if (CAS.TextColor != ReferenceTextColor)
				{
					SameTextColor = false;
					SameBackgroundColor = false;
				}
				if (CAS.Font != ReferenceFont)
				{
					SameFont = false;
				}
				if (CAS.FontSize != ReferenceFontSize)
				{
					SameFontSize = false;
				}
			}

			// Only a size shared by all sets fixes the box to that size; for example, widths of
			// 100 and 120 make it fill the panel instead.
			if (SameWidth && SameHeight)
			{
				txtbxTextExpression.Dock = DockStyle.None;
				txtbxTextExpression.Width = ReferenceWidth;
				txtbxTextExpression.Height = ReferenceHeight;
			}
			else
			{
				txtbxTextExpression.Dock = DockStyle.Fill;
			}

			txtbxTextExpression.TextAlign = SameHorizontalAlignment ? ReferenceHorizontalAlignment : HorizontalAlignment.Left;
			txtbxTextExpression.BackColor = SameBackgroundColor ? ReferenceBackgroundColor : Color.White;
			txtbxTextExpression.ForeColor = SameTextColor ? ReferenceTextColor : Color.Black;
			// Sizes are in pixels; the fallback is Lucida Console at 16 pixels.
			txtbxTextExpression.Font = new Font(SameFont ? ReferenceFont : "Lucida Console", SameFontSize ? ReferenceFontSize : 16, GraphicsUnit.Pixel);
		}

		private void PopulateTextExpressionTextbox()
		{
			txtbxTextExpression.Text = NewLinkedText.TextExpression;
		}

		/// <summary>
		/// Once set, PendingChanges stays set even if the text is typed back to its original value;
		/// only Reset clears it.
		/// </summary>
		private void txtbxTextExpression_TextChanged(object sender, EventArgs e)
		{
			if (!PendingChanges)
			{
				PendingChanges = txtbxTextExpression.Text != NewLinkedText.TextExpression;
			}
			NewLinkedText.TextExpression = txtbxTextExpression.Text;
		}

		/// <summary>
		/// The Right key is sent first so that any selected text is collapsed rather than
		/// overwritten by the inserted token.
		/// </summary>
		private void btnOperator_Click(string StringToAppend)
		{
			txtbxTextExpression.Focus();
			SendKeys.Send("{RIGHT}");
			SendKeys.Send(StringToAppend);
		}

		/// <summary>
		/// Checks run in order (missing element, duplicate XMLID, then single line), and only the
		/// first failure is reported.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			bool ValidElementCheck = NewLinkedText.Inputs.FindAll(DL => DL.DataElement == null).Count == 0;

			if (ValidElementCheck)
			{
				bool UniqueLinkIDCheck = true;
				foreach (DataElementLink Input in NewLinkedText.Inputs)
				{
					// Counts inputs sharing this input's XMLID; for example, IDs A, B, A give a
					// count of 2 for the first A, and the loop stops there.
					UniqueLinkIDCheck = NewLinkedText.Inputs.FindAll(DL => DL.XMLID == Input.XMLID).Count <= 1;
					if (!UniqueLinkIDCheck)
					{
						break;
					}
				}

				if (UniqueLinkIDCheck)
				{
					bool SingleLineCheck = true;
					if (EnforceSingleLineTextEntry)
					{
						SingleLineCheck = !NewLinkedText.TextExpression.Contains("\n");
					}

					if (SingleLineCheck)
					{
						// The dialog closes from here, once the checks pass: the button carries no
						// DialogResult, because Mono runs FormClosing before the button's Click.
						ExitViaOK = ExitWithOKApproved = true;
						DialogResult = DialogResult.OK;
					}
					else
					{
						FlexibleMessageBox.Show(this,
							"Text expression must be a single line for textbox controls. Update cancelled.",
							"Invalid Input",
							MessageBoxButtons.OK,
							MessageBoxIcon.Error,
							Color.White,
							false);
					}
				}
				else
				{
					FlexibleMessageBox.Show(this,
						"Duplicate Data Link in table. Update cancelled.",
						"Invalid Input",
						MessageBoxButtons.OK,
						MessageBoxIcon.Error,
						Color.White,
						false);
				}
			}
			else
			{
				FlexibleMessageBox.Show(this,
					"Missing Data Link in table. Update cancelled.",
					"Invalid Input",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error,
					Color.White,
					false);
			}
		}

		/// <summary>
		/// Rebuilds the copy, the grid and the text from the original, which throws away all edits.
		/// </summary>
		private void btnReset_Click(object sender, EventArgs e)
		{
			InitializeInterface();
		}

		/// <summary>
		/// Runs for every close, including OK, which btnOK_Click makes once its checks pass.
		/// Validation is enforced only here, and only when PendingChanges is set and the user level
		/// is Knight.
		/// </summary>
		private void frmLinkedTextConfig_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing is allowed by default; only the pending-changes branch below can cancel it.
			e.Cancel = false;

			btnOK.Focus();

			if (PendingChanges)
			{
				// For any other user level, the form closes without asking, even with pending
				// changes.
				if (WorkspaceManager.UserLevel == AccessLevel.Knight)
				{
					if (ExitViaOK)
					{
						// Cleared so that a later close by another route prompts again.
						ExitViaOK = false;
						if (!ExitWithOKApproved)
						{
							e.Cancel = true;
						}
					}
					else
					{
						// Yes closes and leaves NewLinkedText with its unapplied edits; No keeps
						// the form open.
						switch (FlexibleMessageBox.Show(this,
							"Close without applying pending changes?",
							"Pending Changes",
							MessageBoxButtons.YesNo,
							MessageBoxIcon.Warning,
							Color.White,
							false))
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
