/*
 * Edits one custom page and its elements through a docked form: a left column holds an element
 * picker, a static attribute grid (name and type), a state picker and a dynamic attribute grid,
 * and the right side shows a preview built from real WinForms controls. Choosing something in the
 * pickers, clicking the preview or ctrl-clicking it fills SelectedElements and PageSelected, and
 * then the grids and the preview are rebuilt from the model. Grid edits go from CellValueChanged
 * to an Update method, which changes the element's attribute sets and then rebuilds. Dragging or
 * resizing in the preview is written back on mouse-up by UpdatePositionAndSizeOfElements.
 * ApplyChangesToAllStates decides whether reads and writes cover only the active state or every
 * state of each selected element.
 */
using Cyotek.Windows.Forms;
using Knight.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace BelteRel
{
    public partial class frmCustomPageConfig : KnightForm
    {
        /// <summary>
        /// The page being edited. Every change in this form is made directly on this object and on
        /// its elements; no working copy is kept, so nothing here can be rolled back.
        /// </summary>
        public CustomPage Page;

        /// <summary>
        /// The current element selection. Empty means the page itself, or nothing, is selected; one
        /// entry is a single selection; more entries are a ctrl-click multi-selection. Entry 0
        /// supplies the reference values that the merged grid compares every other attribute set
        /// against.
        /// </summary>
        private List<CustomPageElement> SelectedElements = new List<CustomPageElement>();
        /// <summary>
        /// True when the last selection ID equalled Page.SelectionID. It disables the state
        /// controls and makes PopulateDisplay draw the highlight around the whole preview picture
        /// box.
        /// </summary>
        private bool PageSelected = false;
        /// <summary>
        /// Point in picbxPageDisplay coordinates where the empty page area was last right-clicked.
        /// A paste places every state of the pasted element there.
        /// </summary>
        private Point PasteLocation;

        // UI Attributes
        private ToolTip TT = new ToolTip();

        /// <summary>
        /// Names of static-grid rows whose value cell is a combobox. The dirty-state handler
        /// commits these rows at once, so a choice takes effect without the user leaving the cell.
        /// The list is cleared and refilled only in the single-element branch.
        /// </summary>
        private List<string> StaticAttributesComboBoxRowNames = new List<string>();
        /// <summary>
        /// Mirrors the checkbox. When true, the grid, dialogs and drag write-back gather the
        /// attribute set of every state of each selected element; when false they gather only each
        /// element's ActiveState set.
        /// </summary>
        private bool ApplyChangesToAllStates = false;
        /// <summary>
        /// Rows of the dynamic grid whose value cell is a combobox. The rows are added during each
        /// rebuild and looked up by reference in the dirty-state handler to commit combobox picks
        /// at once.
        /// </summary>
        private List<DataGridViewRow> DynamicAttributesComboBoxRows = new List<DataGridViewRow>();
        /// <summary>
        /// Rows of the dynamic grid that open a dialog when their value cell is clicked: colors,
        /// images, shift groups, operations, text expression and destination page. CellMouseClick
        /// checks membership by row reference.
        /// </summary>
        private List<DataGridViewRow> DynamicAttributesClickRows = new List<DataGridViewRow>();
        /// <summary>
        /// Set while the attribute tables are rebuilt: Mono's grid raises CellValueChanged for the
        /// cells Rows.Add fills, which are not edits. It also raises it when CommitEdit commits a
        /// cell that was not changed, so each value cell keeps its built value in its Tag.
        /// </summary>
        private bool PopulatingAttributeTables = false;
        /// <summary>
        /// The preview controls the last two rebuilds detached, oldest first; see PopulateDisplay.
        /// </summary>
        private Queue<List<Control>> DetachedPreviewControls = new Queue<List<Control>>();

        public frmCustomPageConfig(WorkspaceManager WorkspaceManager, CustomPage Page) : base(WorkspaceManager)
        {
            // Must run first, because Show and Rename below touch the designer-created controls.
            InitializeComponent();

            // Stored before Rename, which reads Page for the title and for the full refresh.
            this.Page = Page;

            // Docks the form as a document tab in the main window's dock panel instead of opening
            // a separate window.
            Show(WorkspaceManager.MainForm.MainDock, DockState.Document);

            // Sets the title and performs the first full population of pickers, grids and preview.
            Rename();
        }

        /// <summary>
        /// Updates the titles of the form and node and refreshes the page structure.
        /// </summary>
        public void Rename()
        {
            // Example: a page "Main" in container "Screens" whose parent device is "Dev1" gets
            // "Main Configuration (Dev1:Screens)"; without a parent device it gets "Main
            // Configuration (Screens)".
            Text = Page.Name + " Configuration " + (Page.ParentContainer.ParentDevice != null ? "(" + Page.ParentContainer.ParentDevice.Name + ":" + Page.ParentContainer.Name + ")" : "(" + Page.ParentContainer.Name + ")");

            // Renaming can change selection IDs, so the whole UI is rebuilt rather than only the
            // title.
            InitializeDisplay();
        }

        /// <summary>
        /// Refreshes the entire form UI.
        /// </summary>
        public void InitializeDisplay()
        {
            // Rebuilding the items first clears the combobox, which leaves SelectedIndex at -1;
            // the next call sets Text to an ID that is then present, so the index changes and
            // SelectedIndexChanged performs the real selection.
            PopulateElementSelectionCombobox();
            // Uses the overload that only sets the combobox text; the selection work itself runs
            // from cmbElementSelect_SelectedIndexChanged with UpdateSelectionCombobox false.
            SetElementSelection(Page.SelectionID);
        }

        #region Element Selection

        /// <summary>
        /// Gets a value indicating whether there is only one element selected.
        /// </summary>
        private bool SingleElementSelection { get { return (SelectedElements.Count == 1); } }

        /// <summary>
        /// Gets the currently selected element in the case that there is only one element selected.
        /// </summary>
        private CustomPageElement SelectedSingleElement { get { return (SingleElementSelection ? SelectedElements[0] : null); } }

        /// <summary>
        /// Selects an element to be configured.
        /// </summary>
        /// <param name="SelectionID">The element's selection ID, or the page's selection ID.</param>
        /// <param name="UpdateSelectionCombobox">
        /// A value indicating whether the selection combobox should be updated.
        /// This should be false if the selection is being made in response to the selection combobox, to avoid recursively refreshing the form.
        /// </param>
        private void SetElementSelection(string SelectionID, bool UpdateSelectionCombobox)
        {
            // Commits any half-typed cell before SelectedElements changes, so the pending value
            // goes to the element that was being edited. The commit can raise CellValueChanged,
            // which updates the model and rebuilds the tables while the old selection is still in
            // place.
            dgvElementStaticAttributes.CommitEdit(DataGridViewDataErrorContexts.Commit);
            // Same commit for the dynamic grid, for the same reason.
            dgvElementDynamicAttributes.CommitEdit(DataGridViewDataErrorContexts.Commit);

            // Preview textboxes have a separate border picture box named with the element's
            // BorderSelectionID; stripping the suffix maps a click on that box to its textbox
            // element.
            string ElementID = SelectionID;
            if (ElementID.EndsWith(CustomPageElement.BorderControlSuffix))
            {
                // Example: an ID made of an element ID followed by
                // CustomPageElement.BorderControlSuffix becomes just the element ID, so both the
                // textbox and its border select the same element.
                ElementID = ElementID.Substring(0, ElementID.Length - CustomPageElement.BorderControlSuffix.Length);
            }

            // Reset "Apply changes to all states" when a state change occurs
            if (SelectedElements.Find(E => E.SelectionID == ElementID) == null)
            {
                // Runs only when the target element is not already selected, so reselecting the
                // same element keeps the checkbox. Unchecking raises CheckedChanged, which
                // rebuilds the dynamic grid from the active states only.
                ResetApplyChangesToAllStates();
            }

            // In the true branch only the combobox text is set; setting Text to an item raises
            // SelectedIndexChanged, which calls back here with false. If that item is already
            // selected the index does not change and nothing is rebuilt.
            if (UpdateSelectionCombobox)
            {
                // The stripped ID is used, so a border control's ID never appears in the combobox.
                cmbElementSelect.Text = ElementID;
            }
            else
            {
                // A combobox-driven selection always replaces the whole set with one element or
                // the page.
                SelectedElements.Clear();
                // Compared with the raw ID; the page's ID never carries the border suffix, so
                // stripping makes no difference here.
                PageSelected = (SelectionID == Page.SelectionID);

                cmbElementSelect.Enabled = true;
                // The page has no states, so both state controls are disabled while it is
                // selected.
                btnOpenStateConfiguration.Enabled = !PageSelected;
                cmbStateSelect.Enabled = !PageSelected;

                if (PageSelected)
                {
                    // Empties the state list so no state of a previous element stays visible.
                    cmbStateSelect.Items.Clear();
                    // For the page both grids and the preview are rebuilt directly, because no
                    // state selection follows to trigger them.
                    PopulateElementStaticAttributesTable();
                    PopulateElementDynamicAttributesTable();
                    PopulateDisplay();
                }
                else
                {
                    // Looks the element up by the stripped ID in the page's element list.
                    CustomPageElement SelectedElement = Page.Elements.Find(PE => PE.SelectionID == ElementID);
                    SelectedElements.Add(SelectedElement);
                    // The static grid is rebuilt here; the dynamic grid and preview are rebuilt by
                    // the state selection that follows.
                    PopulateElementStaticAttributesTable();
                    // The state list is rebuilt before SetStateSelection, so the combobox contains
                    // the ID whose Text is about to be set.
                    PopulateStateSelectionCombobox();
                    // Selecting the element's current active state goes through
                    // cmbStateSelect_SelectedIndexChanged, which rebuilds the dynamic grid and the
                    // preview for that state.
                    SetStateSelection(SelectedElement.ActiveState.SelectionID);
                }

                // Deletion is possible only when at least one element, not the page, is selected.
                btnDeleteElement.Enabled = SelectedElements.Count > 0;
            }
        }
        /// <summary>
        /// Convenience overload for callers outside the combobox handler; it routes through the
        /// combobox so both stay in sync.
        /// </summary>
        private void SetElementSelection(string SelectionID)
        {
            SetElementSelection(SelectionID, true);
        }

        /// <summary>
        /// Adds an element to or removes an element from the selected elements list.
        /// </summary>
        private void AddOrRemoveElementSelection(string SelectionID)
        {
            // Updated before branching, so a ctrl-click on the empty page also marks the page as
            // selected.
            PageSelected = (SelectionID == Page.SelectionID);

            if (PageSelected)
            {
                // Ctrl-clicking the page cannot join a multi-selection; it falls back to a plain
                // page selection.
                SetElementSelection(SelectionID);
            }
            else if (SelectedElements.Count == 0)
            {
                // With nothing selected, the first ctrl-click behaves like a normal click.
                SetElementSelection(SelectionID);
            }
            else
            {
                // Pending grid edits are committed against the current multi-selection before it
                // changes.
                dgvElementStaticAttributes.CommitEdit(DataGridViewDataErrorContexts.Commit);
                dgvElementDynamicAttributes.CommitEdit(DataGridViewDataErrorContexts.Commit);

                string ElementID = SelectionID;
                if (ElementID.EndsWith(CustomPageElement.BorderControlSuffix))
                {
                    ElementID = ElementID.Substring(0, ElementID.Length - CustomPageElement.BorderControlSuffix.Length);
                }
                // The border suffix was stripped above, so clicking a textbox's border toggles the
                // textbox itself.
                CustomPageElement SelectedElement = Page.Elements.Find(PE => PE.SelectionID == ElementID);

                // Toggle rule: an element not yet selected is added.
                if (!SelectedElements.Contains(SelectedElement))
                {
                    SelectedElements.Add(SelectedElement);
                }
                else if (SelectedElements.Count > 1)
                {
                    // A selected element is removed only while others remain, so the last element
                    // cannot be ctrl-clicked away. Example: {A, B} ctrl-click B gives {A}; {A}
                    // ctrl-click A leaves {A}.
                    SelectedElements.Remove(SelectedElement);
                }

                if (SelectedElements.Count == 1)
                {
                    // Back to one element: the normal single-selection path restores the combobox,
                    // the state list and the editable cells. It also replaces SelectedElements
                    // with just that element.
                    SetElementSelection(SelectedSingleElement.SelectionID);
                }
                else
                {
                    // In a multi-selection the element picker is disabled and blanked;
                    // SelectedIndex -1 is ignored by its change handler.
                    cmbElementSelect.Enabled = false;
                    cmbElementSelect.SelectedIndex = -1;

                    // State configuration works on one element only, so both state controls are
                    // disabled and emptied.
                    btnOpenStateConfiguration.Enabled = false;
                    cmbStateSelect.Enabled = false;
                    cmbStateSelect.Items.Clear();

                    // The grids show merged values: equal attributes show their value, differing
                    // ones show WorkspaceManager.MultiSelectionIndicator.
                    PopulateElementStaticAttributesTable();
                    PopulateElementDynamicAttributesTable();
                    // Rebuilds the preview so the highlight covers every selected element.
                    PopulateDisplay();
                }
            }
        }

        /// <summary>
        /// Changes the selection in response to the selection combobox.
        /// </summary>
        private void cmbElementSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex -1 occurs after Items.Clear and after the explicit reset for
            // multi-selections; it must not trigger a selection.
            if (cmbElementSelect.SelectedIndex > -1)
            {
                // Passes false so this call does not set Text again and re-enter the handler.
                SetElementSelection(cmbElementSelect.Text, false);
            }
        }

        /// <summary>
        /// Opens the selected element's state configuration page.
        /// </summary>
        private void btnOpenStateConfiguration_Click(object sender, EventArgs e)
        {
            // Only one element's states can be configured at a time.
            if (SingleElementSelection)
            {
                frmStateConfig StateConfig_UI = new frmStateConfig(WorkspaceManager, SelectedSingleElement);
                // Modal: the element is edited in place and the state list is read again only
                // after the dialog closes.
                StateConfig_UI.ShowDialog();

                // States may have been added, removed, renamed or reordered, so the list is
                // rebuilt and the first state in the list is selected afterwards, whatever was
                // active before.
                PopulateStateSelectionCombobox();
                // Need to set selection regardless, because states may still be reodered
                SetStateSelection(SelectedSingleElement.States[0].SelectionID);
            }
        }

        /// <summary>
        /// Sets the form's UI to the selected state.
        /// If changes are made to the parameters, the selected state will be changed in response.
        /// </summary>
        /// <param name="StateIDToSelect">The state ID to select.</param>
        /// <param name="UpdateSelectionCombobox">
        /// A value indicating whether the selection combobox should be updated.
        /// This should be false if the selection is being made in response to the selection combobox, to avoid recursively refreshing the form.
        /// </param>
        private void SetStateSelection(string StateIDToSelect, bool UpdateSelectionCombobox)
        {
            // A no-op for the page and for multi-selections, which have no single state list.
            if (SingleElementSelection)
            {
                if (UpdateSelectionCombobox)
                {
                    // As with elements, setting Text routes through
                    // cmbStateSelect_SelectedIndexChanged, which calls the false branch.
                    cmbStateSelect.Text = StateIDToSelect;
                }
                else
                {
                    // Looks the state up by its selection ID within the selected element's states.
                    CustomPageElementState SelectedState = SelectedSingleElement.States.Find(S => S.SelectionID == StateIDToSelect);
                    if (SelectedState != null)
                    {
                        // ActiveState is model data: it decides which attribute set the preview
                        // draws and which set receives edits while ApplyChangesToAllStates is off.
                        SelectedSingleElement.ActiveState = SelectedState;

                        // The dynamic grid depends on the active state, so it is rebuilt after the
                        // switch and before the preview.
                        PopulateElementDynamicAttributesTable();
                        PopulateDisplay();
                    }
                    else
                    {
                        // An unknown ID leaves the active state unchanged and only writes a debug
                        // entry.
                        WorkspaceManager.AddDebugEntry("Error", "frmCustomPageConfig.SetStateSelection", "State with ID " + StateIDToSelect + " was not found for selected element. Selection cancelled.");
                    }
                }
            }
        }
        /// <summary>
        /// Overload that goes through the combobox so the picker shows the chosen state.
        /// </summary>
        private void SetStateSelection(string StateIDToSelect)
        {
            SetStateSelection(StateIDToSelect, true);
        }

        /// <summary>
        /// Changes the selection in response to the selection combobox.
        /// </summary>
        private void cmbStateSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Always passes false: the combobox already shows the text being selected.
            SetStateSelection(cmbStateSelect.Text, false);
        }
        #endregion

        #region Combobox Handling

        /// <summary>
        /// Populates the primary control selection combobox with the selection IDs of all elements.
        /// </summary>
        private void PopulateElementSelectionCombobox()
        {
            // Collects every element's selection ID for the picker.
            List<string> ElementSelectionIDs = new List<string>();
            foreach (CustomPageElement Element in Page.Elements)
            {
                ElementSelectionIDs.Add(Element.SelectionID);
            }
            // Plain string sort, so "Element 10" comes before "Element 2".
            ElementSelectionIDs.Sort();

            cmbElementSelect.Items.Clear();
            // The page entry is always first and stays outside the sorted element IDs.
            cmbElementSelect.Items.Add("Page:" + Page.Name);
            cmbElementSelect.Items.AddRange(ElementSelectionIDs.ToArray());
            // Widens the dropdown so long IDs are not clipped.
            SetDropDownWidth(cmbElementSelect);
        }

        /// <summary>
        /// Populates the state selection combobox using the selected element's states.
        /// </summary>
        private void PopulateStateSelectionCombobox()
        {
            // Cleared for every selection kind; it is refilled only for a single element.
            cmbStateSelect.Items.Clear();
            if (SingleElementSelection)
            {
                foreach (CustomPageElementState State in SelectedSingleElement.States)
                {
                    // Items are state selection IDs, matching what SetStateSelection searches for.
                    cmbStateSelect.Items.Add(State.SelectionID);
                }
                SetDropDownWidth(cmbStateSelect);
            }
        }

        /// <summary>
        /// Sets the width of a combobox's dropdown to be at maximum equal to the width of the entries.
        /// </summary>
        private void SetDropDownWidth(ComboBox comboBox)
        {
            // Starts from the combobox's own width, so the dropdown is never narrower than the
            // box.
            int maxWidth = comboBox.Width;
            int width = 0;
            foreach (object obj in comboBox.Items)
            {
                // Each item is measured in the combobox's font; the widest one wins.
                width = TextRenderer.MeasureText(obj.ToString(), comboBox.Font).Width;
                if (width > maxWidth)
                {
                    maxWidth = width;
                }
            }
            // A scrollbar appears when there are more items than MaxDropDownItems, so its width is
            // added. Example: box 244 px, widest item 300 px, 12 items with the default of 8
            // visible: 300 plus the system scrollbar width.
            maxWidth += (comboBox.Items.Count > comboBox.MaxDropDownItems) ? SystemInformation.VerticalScrollBarWidth : 0;
            comboBox.DropDownWidth = maxWidth;
        }
        #endregion

        #region Static Attributes

        /// <summary>
        /// Builds the name/type grid for the current selection: the page gets fixed read-only rows,
        /// a single element gets an editable name and a type combobox, and a multi-selection gets
        /// read-only merged values. The flag set at the start keeps CellValueChanged from treating
        /// the rebuild as user edits.
        /// </summary>
        public void PopulateElementStaticAttributesTable()
        {
            PopulatingAttributeTables = true;
            // Two columns: column 0 holds the read-only gray attribute name and column 1 the
            // value. Row lookups elsewhere depend on this layout.
            dgvElementStaticAttributes.ColumnCount = 2;
            dgvElementStaticAttributes.Columns[0].ReadOnly = true;
            dgvElementStaticAttributes.Columns[0].DefaultCellStyle.BackColor = Color.LightGray;
            // Clearing all rows first means the whole table is rebuilt on every call, not patched.
            dgvElementStaticAttributes.Rows.Clear();

            #region Basic Attributes

            if (SelectedElements.Count == 0)
            {
                // Page
                dgvElementStaticAttributes.Rows.Add(new string[] { "Name", Page.Name });
                // The page's name cannot be edited here; the cell is locked and grayed.
                dgvElementStaticAttributes.Rows[dgvElementStaticAttributes.Rows.Count - 1].Cells[1].ReadOnly = true;
                dgvElementStaticAttributes.Rows[dgvElementStaticAttributes.Rows.Count - 1].Cells[1].Style.BackColor = Color.LightGray;
                dgvElementStaticAttributes.Rows.Add(new string[] { "Type", "Page" });
                // The page row shows a fixed type and is also locked.
                dgvElementStaticAttributes.Rows[dgvElementStaticAttributes.Rows.Count - 1].Cells[1].ReadOnly = true;
                dgvElementStaticAttributes.Rows[dgvElementStaticAttributes.Rows.Count - 1].Cells[1].Style.BackColor = Color.LightGray;
            }
            else if (SingleElementSelection)
            {
                // Single Element
                StaticAttributesComboBoxRowNames.Clear();

                // The name cell stays an ordinary text cell, so it commits when editing ends; a
                // duplicate name is rejected in UpdateSelectedElementStaticAttribute. Before this
                // row is added, the combobox-row list is cleared so only this rebuild's rows
                // count.
                dgvElementStaticAttributes.Rows.Add(new string[] { "Name", SelectedSingleElement.Name });
                // Added with an empty placeholder; column 1 is swapped for a combobox cell below.
                dgvElementStaticAttributes.Rows.Add(new string[] { "Type", "" });
                DataGridViewComboBoxCell TypeComboboxCell = new DataGridViewComboBoxCell();
                TypeComboboxCell.FlatStyle = FlatStyle.Flat;
                // Nine control types are offered; ControlType.Undefined is not among them.
                TypeComboboxCell.Items.Add(Utilities.StringFromControlType(ControlType.Label));
                TypeComboboxCell.Items.Add(Utilities.StringFromControlType(ControlType.Indicator));
                TypeComboboxCell.Items.Add(Utilities.StringFromControlType(ControlType.Button));
                TypeComboboxCell.Items.Add(Utilities.StringFromControlType(ControlType.TextBox));
                TypeComboboxCell.Items.Add(Utilities.StringFromControlType(ControlType.Grid));
                TypeComboboxCell.Items.Add(Utilities.StringFromControlType(ControlType.ConnectButton));
                TypeComboboxCell.Items.Add(Utilities.StringFromControlType(ControlType.CommitButton));
                TypeComboboxCell.Items.Add(Utilities.StringFromControlType(ControlType.RevertButton));
                TypeComboboxCell.Items.Add(Utilities.StringFromControlType(ControlType.NavigationButton));
                // An element whose type is not among the nine, for example Undefined, is changed
                // to Button in the model just by being displayed.
                if (!TypeComboboxCell.Items.Contains(Utilities.StringFromControlType(SelectedSingleElement.Type)))
                {
                    SelectedSingleElement.Type = ControlType.Button;
                }
                // The cell's value is set to the display string before the cell is placed in the
                // row.
                TypeComboboxCell.Value = Utilities.StringFromControlType(SelectedSingleElement.Type);
                // Replaces the placeholder text cell with the combobox cell.
                dgvElementStaticAttributes.Rows[dgvElementStaticAttributes.Rows.Count - 1].Cells[1] = TypeComboboxCell;
                // Records "Type" as a combobox row so picking a type commits immediately.
                StaticAttributesComboBoxRowNames.Add(dgvElementStaticAttributes.Rows[dgvElementStaticAttributes.Rows.Count - 1].Cells[0].Value.ToString());
            }
            else
            {
                // Multi Selection
                dgvElementStaticAttributes.Rows.Add(new string[] { "Name", WorkspaceManager.MultiSelectionIndicator });
                // In a multi-selection names are not shared, so the row shows the indicator and is
                // locked.
                dgvElementStaticAttributes.Rows[dgvElementStaticAttributes.Rows.Count - 1].Cells[1].ReadOnly = true;
                dgvElementStaticAttributes.Rows[dgvElementStaticAttributes.Rows.Count - 1].Cells[1].Style.BackColor = Color.LightGray;

                // Becomes true as soon as any selected element's type differs from the first
                // one's.
                bool UniqueElementTypes = false;
                ControlType SelectedType = SelectedElements[0].Type;
                foreach (CustomPageElement SelectedElement in SelectedElements)
                {
                    if (SelectedElement.Type != SelectedType)
                    {
                        UniqueElementTypes = true;
                        break;
                    }
                }

                // Example: two Buttons show "Button" (via StringFromControlType); a Button and a
                // Label show the multi-selection indicator. The row is locked either way.
                dgvElementStaticAttributes.Rows.Add(new string[] { "Type", UniqueElementTypes ? WorkspaceManager.MultiSelectionIndicator : Utilities.StringFromControlType(SelectedType) });
                dgvElementStaticAttributes.Rows[dgvElementStaticAttributes.Rows.Count - 1].Cells[1].ReadOnly = true;
                dgvElementStaticAttributes.Rows[dgvElementStaticAttributes.Rows.Count - 1].Cells[1].Style.BackColor = Color.LightGray;
            }

            #endregion

            // Leaves no cell looking selected after the rebuild.
            Utilities.DeselectAllCells(dgvElementStaticAttributes);
            // Each value cell's built value is stored in its Tag only after every combobox cell
            // has been swapped in, so the Tag matches the value that is displayed.
            foreach (DataGridViewRow Row in dgvElementStaticAttributes.Rows) Row.Cells[1].Tag = Row.Cells[1].Value;
            // From here on CellValueChanged treats changes as user edits again.
            PopulatingAttributeTables = false;
        }

        /// <summary>
        /// Sets the editing attributes for certain cells in the static configuration data grid view.
        /// </summary>
        private void dgvElementStaticAttributes_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Reacts only while an edit is pending, not when the dirty flag is cleared again.
            if (dgvElementStaticAttributes.IsCurrentCellDirty)
            {
                // The attribute is identified by the name in column 0 of the current row.
                string AttributeName = dgvElementStaticAttributes.Rows[dgvElementStaticAttributes.CurrentCell.RowIndex].Cells[0].Value.ToString();

                if ((StaticAttributesComboBoxRowNames.Contains(AttributeName)) && (dgvElementStaticAttributes.CurrentCell.ColumnIndex == 1))
                {
                    // Combobox picks would otherwise commit only when the cell loses focus;
                    // committing here raises CellValueChanged as soon as the user picks an item.
                    dgvElementStaticAttributes.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
        }

        /// <summary>
        /// Updates the element based on changes made to the data grid view.
        /// </summary>
        private void dgvElementStaticAttributes_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Skips changes raised during a rebuild and commits that leave the built value
            // unchanged; only real edits reach the model.
            if (PopulatingAttributeTables || Equals(dgvElementStaticAttributes.Rows[e.RowIndex].Cells[1].Value, dgvElementStaticAttributes.Rows[e.RowIndex].Cells[1].Tag)) return;
            string AttributeName = dgvElementStaticAttributes.Rows[e.RowIndex].Cells[0].Value.ToString();
            // A null value becomes an empty string, so the update code always receives a string.
            string NewAttributeValue = (dgvElementStaticAttributes.Rows[e.RowIndex].Cells[1].Value == null ? "" : dgvElementStaticAttributes.Rows[e.RowIndex].Cells[1].Value.ToString());
            // The update rebuilds the static grid through the selection path, so the row objects
            // read above are replaced.
            UpdateSelectedElementStaticAttribute(AttributeName, NewAttributeValue);
            // Puts the cursor back on the same row index in the rebuilt grid; that index still
            // holds the same attribute because the layout depends only on the selection kind.
            dgvElementStaticAttributes.CurrentCell = dgvElementStaticAttributes.Rows[e.RowIndex].Cells[1];
        }

        /// <summary>
        /// Updates the element based on the parameters provided.
        /// </summary>
        /// <param name="AttributeName">The attribute to set</param>
        /// <param name="AttributeValue">The new data</param>
        private void UpdateSelectedElementStaticAttribute(string AttributeName, string AttributeValue)
        {
            // Static edits are possible only for a single element; the page and multi-selection
            // rows are read-only.
            if (SingleElementSelection)
            {
                switch (AttributeName)
                {
                    // The duplicate check includes the selected element itself and every other
                    // element on this page. A rejected name leaves the model unchanged, and the
                    // rebuild below shows the old name again.
                    case "Name":
                        // Ensure no elements with the same name exist
                        // If an element with the same name already exists, revert the change
                        if (Page.Elements.Find(E => E.Name == AttributeValue) == null)
                        {
                            // Accepted only when no element on the page already has this name.
                            SelectedSingleElement.Name = AttributeValue;
                        }
                        else
                        {
                            // Owned by this form, so the message box stays in front of it.
                            FlexibleMessageBox.Show(this, "Name already exists. Try again.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        break;
                    case "Type":
                        // Converts the combobox text back to a ControlType; the preview control
                        // and the available dynamic rows depend on this type.
                        SelectedSingleElement.Type = Utilities.ControlTypeFromString(AttributeValue);
                        break;
                }

                // The picker lists selection IDs, so it is rebuilt after a name or type change,
                // and the element is reselected by the ID it has now.
                PopulateElementSelectionCombobox();
                // SelectionID is read after the change, so it matches the freshly rebuilt items
                // and triggers a full single-element refresh.
                SetElementSelection(SelectedSingleElement.SelectionID);
            }
            else
            {
                // Reached only when the selection is not a single element.
                WorkspaceManager.AddDebugEntry("Error", "frmCustomPageConfig.UpdateSelectedElementStaticAttribute", "SelectedElement is null.");
            }
        }
        #endregion

        #region Dynamic Attributes

        /// <summary>
        /// Builds the attribute grid that depends on state: page size and background for the page,
        /// or, for elements, one row per attribute that every gathered attribute set supports, with
        /// a merged value when they disagree. Rows that need a dialog are listed in
        /// DynamicAttributesClickRows and combobox rows in DynamicAttributesComboBoxRows; both
        /// lists are emptied first so they hold only this rebuild's rows.
        /// </summary>
        public void PopulateElementDynamicAttributesTable()
        {
            PopulatingAttributeTables = true;
            dgvElementDynamicAttributes.ColumnCount = 2;
            dgvElementDynamicAttributes.Columns[0].ReadOnly = true;
            dgvElementDynamicAttributes.Columns[0].DefaultCellStyle.BackColor = Color.LightGray;
            dgvElementDynamicAttributes.Rows.Clear();
            DynamicAttributesComboBoxRows.Clear();
            DynamicAttributesClickRows.Clear();

            // No selected elements means page configuration.
            if (SelectedElements.Count == 0) // Page config
            {
                // Page size is shown as plain text and parsed back with int.TryParse when edited.
                dgvElementDynamicAttributes.Rows.Add(new string[] { "Width", Page.Width.ToString() });
                dgvElementDynamicAttributes.Rows.Add(new string[] { "Height", Page.Height.ToString() });
                // Pages in HMI containers have a fixed size, so both size cells are locked.
                if (Page.ParentContainer.Type == CustomPageContainerType.HMI)
                {
                    // Count-1 is the Height row just added and Count-2 the Width row.
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1].ReadOnly = true;
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1].Style.BackColor = Color.LightGray;
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 2].Cells[1].ReadOnly = true;
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 2].Cells[1].Style.BackColor = Color.LightGray;
                }
                dgvElementDynamicAttributes.Rows.Add(new string[] { "Background Color", "" });
                // The color is shown as the cell's back color with no text; clicking the row opens
                // a color picker.
                dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1].Style.BackColor = Page.BackgroundColor;
                dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1].ReadOnly = true;
                // Registered as a click row so CellMouseClick opens the color picker for the page.
                DynamicAttributesClickRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);
                // Shows the image's name; clicking opens the image selector.
                dgvElementDynamicAttributes.Rows.Add(new string[] { "Background Image", Page.BackgroundImage.Name });
                dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1].ReadOnly = true;
                DynamicAttributesClickRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);
            }
            else // Element config
            {
                // The same gathering rule is used by the update method, by the click handler and
                // by the drag write-back: one set per element, or every state's set when applying
                // to all states.
                List<CustomPageElementAttributeSet> SelectedAttributeSets = new List<CustomPageElementAttributeSet>();

                foreach (CustomPageElement SelectedElement in SelectedElements)
                {
                    if (ApplyChangesToAllStates)
                    {
                        foreach (CustomPageElementState SelectedState in SelectedElement.States)
                        {
                            SelectedAttributeSets.Add(SelectedState.AttributeSet);
                        }
                    }
                    else
                    {
                        // Example: two selected elements with three states each give six sets when
                        // applying to all states, otherwise two.
                        SelectedAttributeSets.Add(SelectedElement.ActiveState.AttributeSet);
                    }
                }

                // Size
                int SelectedWidth = SelectedElements[0].ActiveState.AttributeSet.Width;
                // Reference values come from the first element's active state; -1 marks a size
                // that differs between sets. Example: widths 100, 100 and 120 display the
                // indicator; 100 and 100 display "100".
                int SelectedHeight = SelectedElements[0].ActiveState.AttributeSet.Height;
                // Checks every set without stopping early, handling width and height in one pass.
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (SelectedAttributeSet.Width != SelectedWidth)
                    {
                        SelectedWidth = -1;
                    }
                    if (SelectedAttributeSet.Height != SelectedHeight)
                    {
                        SelectedHeight = -1;
                    }
                }
                // A merged -1 is shown as the multi-selection indicator instead of a number.
                dgvElementDynamicAttributes.Rows.Add(new object[] { "Width", SelectedWidth == -1 ? WorkspaceManager.MultiSelectionIndicator : SelectedWidth.ToString() });
                dgvElementDynamicAttributes.Rows.Add(new object[] { "Height", SelectedHeight == -1 ? WorkspaceManager.MultiSelectionIndicator : SelectedHeight.ToString() });
                // Size Shift is edited in a dialog; the button cell only opens it.
                dgvElementDynamicAttributes.Rows.Add(new object[] { "Size Shift", "" });
                DataGridViewButtonCell SizeShiftButtonCell = new DataGridViewButtonCell();
                SizeShiftButtonCell.Value = "Edit";
                SizeShiftButtonCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                // Replaces the placeholder with an "Edit" button cell in column 1.
                dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = SizeShiftButtonCell;
                // Makes a click on this row open the size shift dialog.
                DynamicAttributesClickRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);

                // Location
                int SelectedLocationX = SelectedElements[0].ActiveState.AttributeSet.LocationX;
                // Location uses the same -1 sentinel as size to mark differing values.
                int SelectedLocationY = SelectedElements[0].ActiveState.AttributeSet.LocationY;
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (SelectedAttributeSet.LocationX != SelectedLocationX)
                    {
                        SelectedLocationX = -1;
                    }
                    if (SelectedAttributeSet.LocationY != SelectedLocationY)
                    {
                        SelectedLocationY = -1;
                    }
                }
                // LocationX and LocationY are shown here; the drag write-back adjusts the same
                // properties.
                dgvElementDynamicAttributes.Rows.Add(new object[] { "Location X", SelectedLocationX == -1 ? WorkspaceManager.MultiSelectionIndicator : SelectedLocationX.ToString() });
                dgvElementDynamicAttributes.Rows.Add(new object[] { "Location Y", SelectedLocationY == -1 ? WorkspaceManager.MultiSelectionIndicator : SelectedLocationY.ToString() });
                dgvElementDynamicAttributes.Rows.Add(new object[] { "Location Shift", "" });
                DataGridViewButtonCell LocationShiftButtonCell = new DataGridViewButtonCell();
                LocationShiftButtonCell.Value = "Edit";
                LocationShiftButtonCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                // Location Shift, like Size Shift, gets an "Edit" button that opens a dialog.
                dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = LocationShiftButtonCell;
                DynamicAttributesClickRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);

                // Alignment
                dgvElementDynamicAttributes.Rows.Add(new object[] { "Alignment", "" });
                // All nine alignments are offered for element placement.
                DataGridViewComboBoxCell AlignmentComboboxCell = new DataGridViewComboBoxCell();
                AlignmentComboboxCell.FlatStyle = FlatStyle.Flat;
                AlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.TopLeft));
                AlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.TopCenter));
                AlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.TopRight));
                AlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.MiddleLeft));
                AlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.MiddleCenter));
                AlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.MiddleRight));
                AlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.BottomLeft));
                AlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.BottomCenter));
                AlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.BottomRight));
                // The first differing set marks the alignment as mixed and stops the scan.
                bool MixedAlignment = false;
                Alignment SelectedAlignment = SelectedElements[0].ActiveState.AttributeSet.Alignment;
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (SelectedAttributeSet.Alignment != SelectedAlignment)
                    {
                        MixedAlignment = true;
                        break;
                    }
                }
                if (!MixedAlignment)
                {
                    // An alignment not among the nine is shown as TopLeft; unlike the static Type
                    // fallback, the model is not changed.
                    if (!AlignmentComboboxCell.Items.Contains(Utilities.StringFromAlignment(SelectedAlignment)))
                    {
                        SelectedAlignment = Alignment.TopLeft;
                    }
                    AlignmentComboboxCell.Value = Utilities.StringFromAlignment(SelectedAlignment);
                }
                else
                {
                    // The indicator is added as an extra item so the combobox can display it;
                    // choosing it later is ignored by UpdateSelectedElementDynamicAttribute.
                    AlignmentComboboxCell.Items.Add(WorkspaceManager.MultiSelectionIndicator);
                    AlignmentComboboxCell.Value = WorkspaceManager.MultiSelectionIndicator;
                }
                dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = AlignmentComboboxCell;
                // Registered as a combobox row so a pick commits immediately.
                DynamicAttributesComboBoxRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);

                // Layer
                int SelectedLayer = SelectedElements[0].ActiveState.AttributeSet.Layer;
                // Layer uses the -1 sentinel and scans every set.
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (SelectedAttributeSet.Layer != SelectedLayer)
                    {
                        SelectedLayer = -1;
                    }
                }
                // Layer decides stacking in the preview: PopulateDisplay sorts by it, and
                // ControlClickHandler prefers the highest layer under the cursor.
                dgvElementDynamicAttributes.Rows.Add(new object[] { "Layer", SelectedLayer == -1 ? WorkspaceManager.MultiSelectionIndicator : SelectedLayer.ToString() });

                dgvElementDynamicAttributes.Rows.Add(new object[] { "Visible", "" });
                DataGridViewComboBoxCell VisibleComboboxCell = new DataGridViewComboBoxCell();
                VisibleComboboxCell.FlatStyle = FlatStyle.Flat;
                // Booleans are offered as the strings "true" and "false", which the update code
                // compares against.
                VisibleComboboxCell.Items.Add("true");
                VisibleComboboxCell.Items.Add("false");
                bool MixedVisible = false;
                bool SelectedVisible = SelectedElements[0].ActiveState.AttributeSet.Visible;
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (SelectedAttributeSet.Visible != SelectedVisible)
                    {
                        MixedVisible = true;
                        break;
                    }
                }
                if (!MixedVisible)
                {
                    // A shared value picks the matching string; a mixed value falls back to the
                    // indicator below.
                    VisibleComboboxCell.Value = SelectedVisible ? ("true") : ("false");
                }
                else
                {
                    VisibleComboboxCell.Items.Add(WorkspaceManager.MultiSelectionIndicator);
                    VisibleComboboxCell.Value = WorkspaceManager.MultiSelectionIndicator;
                }
                // Visibility of the preview control follows this attribute.
                dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = VisibleComboboxCell;
                DynamicAttributesComboBoxRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);

                dgvElementDynamicAttributes.Rows.Add(new object[] { "Enabled", "" });
                DataGridViewComboBoxCell EnabledComboboxCell = new DataGridViewComboBoxCell();
                EnabledComboboxCell.FlatStyle = FlatStyle.Flat;
                EnabledComboboxCell.Items.Add("true");
                EnabledComboboxCell.Items.Add("false");
                bool MixedEnabled = false;
                // Reads ControlEnabled; the preview applies it to every type except TextBox, which
                // is always disabled there.
                bool SelectedEnabled = SelectedElements[0].ActiveState.AttributeSet.ControlEnabled;
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (SelectedAttributeSet.ControlEnabled != SelectedEnabled)
                    {
                        MixedEnabled = true;
                        break;
                    }
                }
                if (!MixedEnabled)
                {
                    EnabledComboboxCell.Value = SelectedEnabled ? ("true") : ("false");
                }
                else
                {
                    EnabledComboboxCell.Items.Add(WorkspaceManager.MultiSelectionIndicator);
                    EnabledComboboxCell.Value = WorkspaceManager.MultiSelectionIndicator;
                }
                // Same pattern as Visible: a combobox with the indicator added only when the
                // values are mixed.
                dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = EnabledComboboxCell;
                DynamicAttributesComboBoxRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);

                #region Text Attributes
                // A text row appears only if every gathered set supports text; one set without
                // text support hides it for the whole selection.
                bool AllElementsHaveText = true;
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (!SelectedAttributeSet.HasTextAttributes)
                    {
                        AllElementsHaveText = false;
                        break;
                    }
                }
                if (AllElementsHaveText)
                {
                    // The text expression is edited in a dialog that merges the inputs of all
                    // gathered sets.
                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Text Expression", "" });
                    DataGridViewButtonCell LinkedTextButtonCell = new DataGridViewButtonCell();
                    LinkedTextButtonCell.Value = "Edit";
                    LinkedTextButtonCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = LinkedTextButtonCell;
                    DynamicAttributesClickRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);
                }
                // Text style rows (color, font, size, alignment) need every set to support text
                // style.
                bool AllElementsHaveTextStyle = true;
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (!SelectedAttributeSet.HasTextStyleAttributes)
                    {
                        AllElementsHaveTextStyle = false;
                        break;
                    }
                }
                if (AllElementsHaveTextStyle)
                {
                    bool MixedTextColor = false;
                    // The reference color comes from the first element's active state, not from
                    // the first gathered set.
                    Color SelectedTextColor = SelectedElements[0].ActiveState.AttributeSet.TextColor;
                    foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                    {
                        if (SelectedAttributeSet.TextColor != SelectedTextColor)
                        {
                            MixedTextColor = true;
                            break;
                        }
                    }
                    // A shared color shows as the cell's back color with no text; a mixed one
                    // shows the indicator on white.
                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Text Color", MixedTextColor ? WorkspaceManager.MultiSelectionIndicator : "" });
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1].Style.BackColor = MixedTextColor ? Color.White : SelectedTextColor;
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1].ReadOnly = true;
                    // Locked so the color can only be changed through the picker opened on click.
                    DynamicAttributesClickRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);

                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Font", "" });
                    DataGridViewComboBoxCell FontFamilyComboboxCell = new DataGridViewComboBoxCell();
                    FontFamilyComboboxCell.FlatStyle = FlatStyle.Flat;
                    // Installed font families are enumerated on every rebuild, so the list follows
                    // the fonts installed on this machine.
                    System.Drawing.Text.InstalledFontCollection ifc = new System.Drawing.Text.InstalledFontCollection();
                    FontFamily[] fontFamilies = ifc.Families;
                    foreach (FontFamily F in fontFamilies)
                    {
                        FontFamilyComboboxCell.Items.Add(F.Name);
                    }
                    bool MixedFontFamilies = false;
                    string SelectedFontFamily = SelectedElements[0].ActiveState.AttributeSet.Font;
                    foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                    {
                        if (SelectedAttributeSet.Font != SelectedFontFamily)
                        {
                            MixedFontFamilies = true;
                            break;
                        }
                    }
                    if (!MixedFontFamilies)
                    {
                        // A family not installed here is shown as Arial; the stored font name is
                        // left as it is.
                        if (!FontFamilyComboboxCell.Items.Contains(SelectedFontFamily))
                        {
                            SelectedFontFamily = "Arial";
                        }
                        FontFamilyComboboxCell.Value = SelectedFontFamily;
                    }
                    else
                    {
                        FontFamilyComboboxCell.Items.Add(WorkspaceManager.MultiSelectionIndicator);
                        FontFamilyComboboxCell.Value = WorkspaceManager.MultiSelectionIndicator;
                    }
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = FontFamilyComboboxCell;
                    DynamicAttributesComboBoxRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);

                    // Stops at the first difference, leaving -1 to mark a mixed size.
                    int SelectedFontSize = SelectedElements[0].ActiveState.AttributeSet.FontSize;
                    foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                    {
                        if (SelectedAttributeSet.FontSize != SelectedFontSize)
                        {
                            SelectedFontSize = -1;
                            break;
                        }
                    }
                    // Font size is free text validated on commit: it must parse and be greater
                    // than zero.
                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Font Size", SelectedFontSize == -1 ? WorkspaceManager.MultiSelectionIndicator : SelectedFontSize.ToString() });

                    // Text Alignment
                    bool AllElementsAreTextboxes = true;
                    // Checks whether every selected element is a TextBox; the border check below
                    // runs only then.
                    bool NoneHaveBorder = true;
                    foreach (CustomPageElement SelectedElement in SelectedElements)
                    {
                        if (SelectedElement.Type != ControlType.TextBox)
                        {
                            AllElementsAreTextboxes = false;
                            break;
                        }
                    }
                    // Among textboxes, any attribute set whose BorderStyle is not Default counts
                    // as having a border.
                    if (AllElementsAreTextboxes)
                    {
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            if (SelectedAttributeSet.BorderStyle != BorderStyle.Default)
                            {
                                NoneHaveBorder = false;
                                break;
                            }
                        }
                    }
                    // Only borderless (Default style) textboxes get the three top alignments;
                    // every other selection gets all nine. Example: two TextBoxes with Default
                    // borders see TopLeft, TopCenter and TopRight; a TextBox with a Solid border,
                    // or a Label, sees all nine.
                    if (AllElementsAreTextboxes && NoneHaveBorder)
                    {
                        dgvElementDynamicAttributes.Rows.Add(new object[] { "Text Alignment", "" });
                        DataGridViewComboBoxCell TextAlignmentComboboxCell = new DataGridViewComboBoxCell();
                        TextAlignmentComboboxCell.FlatStyle = FlatStyle.Flat;
                        TextAlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.TopLeft));
                        TextAlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.TopCenter));
                        TextAlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.TopRight));
                        bool MixedTextAlignment = false;
                        Alignment SelectedTextAlignment = SelectedElements[0].ActiveState.AttributeSet.TextAlignment;
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            if (SelectedAttributeSet.TextAlignment != SelectedTextAlignment)
                            {
                                MixedTextAlignment = true;
                                break;
                            }
                        }
                        if (!MixedTextAlignment)
                        {
                            // A middle or bottom alignment stored on such a textbox is shown as
                            // TopLeft; the model is not changed.
                            if (!TextAlignmentComboboxCell.Items.Contains(Utilities.StringFromAlignment(SelectedTextAlignment)))
                            {
                                SelectedTextAlignment = Alignment.TopLeft;
                            }
                            TextAlignmentComboboxCell.Value = Utilities.StringFromAlignment(SelectedTextAlignment);
                        }
                        else
                        {
                            TextAlignmentComboboxCell.Items.Add(WorkspaceManager.MultiSelectionIndicator);
                            TextAlignmentComboboxCell.Value = WorkspaceManager.MultiSelectionIndicator;
                        }
                        dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = TextAlignmentComboboxCell;
                        // Both text alignment branches register their row as a combobox row.
                        DynamicAttributesComboBoxRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);
                    }
                    else
                    {
                        // Non-textbox selections, and textboxes with borders, get the full set of
                        // nine text alignments.
                        dgvElementDynamicAttributes.Rows.Add(new object[] { "Text Alignment", "" });
                        DataGridViewComboBoxCell TextAlignmentComboboxCell = new DataGridViewComboBoxCell();
                        TextAlignmentComboboxCell.FlatStyle = FlatStyle.Flat;
                        TextAlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.TopLeft));
                        TextAlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.TopCenter));
                        TextAlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.TopRight));
                        TextAlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.MiddleLeft));
                        TextAlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.MiddleCenter));
                        TextAlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.MiddleRight));
                        TextAlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.BottomLeft));
                        TextAlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.BottomCenter));
                        TextAlignmentComboboxCell.Items.Add(Utilities.StringFromAlignment(Alignment.BottomRight));
                        bool MixedTextAlignment = false;
                        Alignment SelectedTextAlignment = SelectedElements[0].ActiveState.AttributeSet.TextAlignment;
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            if (SelectedAttributeSet.TextAlignment != SelectedTextAlignment)
                            {
                                MixedTextAlignment = true;
                                break;
                            }
                        }
                        if (!MixedTextAlignment)
                        {
                            // An alignment outside the offered list is shown as TopLeft without
                            // touching the stored value.
                            if (!TextAlignmentComboboxCell.Items.Contains(Utilities.StringFromAlignment(SelectedTextAlignment)))
                            {
                                SelectedTextAlignment = Alignment.TopLeft;
                            }
                            TextAlignmentComboboxCell.Value = Utilities.StringFromAlignment(SelectedTextAlignment);
                        }
                        else
                        {
                            TextAlignmentComboboxCell.Items.Add(WorkspaceManager.MultiSelectionIndicator);
                            TextAlignmentComboboxCell.Value = WorkspaceManager.MultiSelectionIndicator;
                        }
                        dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = TextAlignmentComboboxCell;
                        DynamicAttributesComboBoxRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);
                    }
                }
                #endregion

                #region Background Attributes
                // Background color needs support in every gathered set.
                bool AllElementsHaveBackground = true;
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (!SelectedAttributeSet.HasBackgroundColorAttributes)
                    {
                        AllElementsHaveBackground = false;
                        break;
                    }
                }
                if (AllElementsHaveBackground)
                {
                    bool MixedBackColor = false;
                    Color SelectedBackColor = SelectedElements[0].ActiveState.AttributeSet.BackgroundColor;
                    foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                    {
                        if (SelectedAttributeSet.BackgroundColor != SelectedBackColor)
                        {
                            MixedBackColor = true;
                            break;
                        }
                    }
                    // Shown like text color: back color of the cell, or the indicator on white
                    // when mixed.
                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Background Color", MixedBackColor ? WorkspaceManager.MultiSelectionIndicator : "" });
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1].Style.BackColor = MixedBackColor ? Color.White : SelectedBackColor;
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1].ReadOnly = true;
                    // The click handler finds this row by name containing "Background Color".
                    DynamicAttributesClickRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);
                }
                bool AllElementsHaveBackgroundImage = true;
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (!SelectedAttributeSet.HasBackgroundImageAttributes)
                    {
                        AllElementsHaveBackgroundImage = false;
                        break;
                    }
                }
                if (AllElementsHaveBackgroundImage)
                {
                    bool MixedBackImage = false;
                    // Images are compared with != against the first element's active-state image.
                    NamedImage SelectedBackImage = SelectedElements[0].ActiveState.AttributeSet.BackgroundImage;
                    foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                    {
                        if (SelectedAttributeSet.BackgroundImage != SelectedBackImage)
                        {
                            MixedBackImage = true;
                            break;
                        }
                    }
                    // Shows the image's name, or the indicator when the images differ.
                    dgvElementDynamicAttributes.Rows.Add(new string[] { "Background Image", MixedBackImage ? WorkspaceManager.MultiSelectionIndicator : SelectedBackImage.Name });
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1].ReadOnly = true;
                    DynamicAttributesClickRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);
                }
                #endregion

                #region Border Attributes
                // Border rows appear only if every gathered set has border attributes.
                bool AllElementsHaveBorderAttributes = true;
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (!SelectedAttributeSet.HasBorderAttributes)
                    {
                        AllElementsHaveBorderAttributes = false;
                        break;
                    }
                }
                if (AllElementsHaveBorderAttributes)
                {
                    // Border Style
                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Border Style", "" });
                    DataGridViewComboBoxCell BorderStyleComboboxCell = new DataGridViewComboBoxCell();
                    BorderStyleComboboxCell.FlatStyle = FlatStyle.Flat;
                    // Seven styles are offered; Default means the control's own look, None means
                    // no border.
                    BorderStyleComboboxCell.Items.Add(Utilities.StringFromBorderStyle(BorderStyle.Default));
                    BorderStyleComboboxCell.Items.Add(Utilities.StringFromBorderStyle(BorderStyle.None));
                    BorderStyleComboboxCell.Items.Add(Utilities.StringFromBorderStyle(BorderStyle.Dotted));
                    BorderStyleComboboxCell.Items.Add(Utilities.StringFromBorderStyle(BorderStyle.Dashed));
                    BorderStyleComboboxCell.Items.Add(Utilities.StringFromBorderStyle(BorderStyle.Solid));
                    BorderStyleComboboxCell.Items.Add(Utilities.StringFromBorderStyle(BorderStyle.Inset));
                    BorderStyleComboboxCell.Items.Add(Utilities.StringFromBorderStyle(BorderStyle.Outset));
                    bool MixedBorderStyles = false;
                    BorderStyle SelectedBorderStyle = SelectedElements[0].ActiveState.AttributeSet.BorderStyle;
                    foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                    {
                        if (SelectedAttributeSet.BorderStyle != SelectedBorderStyle)
                        {
                            MixedBorderStyles = true;
                            break;
                        }
                    }
                    if (!MixedBorderStyles)
                    {
                        if (!BorderStyleComboboxCell.Items.Contains(Utilities.StringFromBorderStyle(SelectedBorderStyle)))
                        {
                            // A style outside the list is shown as Default; the model is left
                            // unchanged.
                            SelectedBorderStyle = BorderStyle.Default;
                        }
                        BorderStyleComboboxCell.Value = Utilities.StringFromBorderStyle(SelectedBorderStyle);
                    }
                    else
                    {
                        BorderStyleComboboxCell.Items.Add(WorkspaceManager.MultiSelectionIndicator);
                        BorderStyleComboboxCell.Value = WorkspaceManager.MultiSelectionIndicator;
                    }
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = BorderStyleComboboxCell;
                    DynamicAttributesComboBoxRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);

                    // True only when every set uses a drawn style, that is neither Default nor
                    // None; thickness and color apply only to those.
                    bool NoElementsHaveBorderStyle = true;
                    foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                    {
                        if ((SelectedAttributeSet.BorderStyle == BorderStyle.Default) || (SelectedAttributeSet.BorderStyle == BorderStyle.None))
                        {
                            NoElementsHaveBorderStyle = false;
                            break;
                        }
                    }
                    // Example: Solid and Dashed show thickness and color; Solid and None hide
                    // them.
                    if (NoElementsHaveBorderStyle)
                    {
                        // Thickness uses the -1 sentinel and stops at the first difference.
                        int SelectedBorderThickness = SelectedElements[0].ActiveState.AttributeSet.BorderThickness;
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            if (SelectedAttributeSet.BorderThickness != SelectedBorderThickness)
                            {
                                SelectedBorderThickness = -1;
                                break;
                            }
                        }
                        // Must parse and be greater than zero when edited.
                        dgvElementDynamicAttributes.Rows.Add(new object[] { "Border Thickness", SelectedBorderThickness == -1 ? WorkspaceManager.MultiSelectionIndicator : SelectedBorderThickness.ToString() });

                        bool MixedBorderColor = false;
                        Color SelectedBorderColor = SelectedElements[0].ActiveState.AttributeSet.BorderColor;
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            if (SelectedAttributeSet.BorderColor != SelectedBorderColor)
                            {
                                MixedBorderColor = true;
                                break;
                            }
                        }
                        dgvElementDynamicAttributes.Rows.Add(new object[] { "Border Color", MixedBorderColor ? WorkspaceManager.MultiSelectionIndicator : "" });
                        // The border color shows as the cell's back color, or white with the
                        // indicator when mixed.
                        dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1].Style.BackColor = MixedBorderColor ? Color.White : SelectedBorderColor;
                        dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1].ReadOnly = true;
                        // Clicking opens the border color picker.
                        DynamicAttributesClickRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);
                    }
                }
                #endregion

                #region Indicator Attributes
                // Click Through is offered only when every set has indicator attributes.
                bool AllElementsHaveIndicatorAttributes = true;
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (!SelectedAttributeSet.HasIndicatorAttributes)
                    {
                        AllElementsHaveIndicatorAttributes = false;
                        break;
                    }
                }
                if (AllElementsHaveIndicatorAttributes)
                {
                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Click Through", "" });
                    DataGridViewComboBoxCell ClickThroughComboboxCell = new DataGridViewComboBoxCell();
                    ClickThroughComboboxCell.FlatStyle = FlatStyle.Flat;
                    ClickThroughComboboxCell.Items.Add("true");
                    ClickThroughComboboxCell.Items.Add("false");
                    bool MixedClickThrough = false;
                    bool SelectedClickThrough = SelectedElements[0].ActiveState.AttributeSet.ClickThrough;
                    foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                    {
                        if (SelectedAttributeSet.ClickThrough != SelectedClickThrough)
                        {
                            MixedClickThrough = true;
                            break;
                        }
                    }
                    if (!MixedClickThrough)
                    {
                        // Stored as a boolean; the update code accepts only the exact string
                        // "true" as true.
                        ClickThroughComboboxCell.Value = SelectedClickThrough ? ("true") : ("false");
                    }
                    else
                    {
                        ClickThroughComboboxCell.Items.Add(WorkspaceManager.MultiSelectionIndicator);
                        ClickThroughComboboxCell.Value = WorkspaceManager.MultiSelectionIndicator;
                    }
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = ClickThroughComboboxCell;
                    DynamicAttributesComboBoxRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);
                }
                #endregion

                #region Button Attributes
                // Button rows need every gathered set to have button attributes.
                bool AllElementsHaveButtonAttributes = true;
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (!SelectedAttributeSet.HasButtonAttributes)
                    {
                        AllElementsHaveButtonAttributes = false;
                        break;
                    }
                }
                if (AllElementsHaveButtonAttributes)
                {
                    // Operations are edited in a dialog that merges inputs, outputs and operation
                    // strings across sets.
                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Button Operations", "" });
                    DataGridViewButtonCell ButtonOperationButtonCell = new DataGridViewButtonCell();
                    ButtonOperationButtonCell.Value = "Edit";
                    ButtonOperationButtonCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = ButtonOperationButtonCell;
                    DynamicAttributesClickRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);

                    // Hold time uses the -1 sentinel; edits must be zero or more.
                    int SelectedMinimumButtonOperationHoldTime = SelectedElements[0].ActiveState.AttributeSet.MinimumButtonOperationHoldTime;
                    foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                    {
                        if (SelectedAttributeSet.MinimumButtonOperationHoldTime != SelectedMinimumButtonOperationHoldTime)
                        {
                            SelectedMinimumButtonOperationHoldTime = -1;
                            break;
                        }
                    }
                    // The row name includes the unit in milliseconds and is matched exactly in the
                    // update switch.
                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Minimum Hold Time (ms)", SelectedMinimumButtonOperationHoldTime == -1 ? WorkspaceManager.MultiSelectionIndicator : SelectedMinimumButtonOperationHoldTime.ToString() });

                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Queue Clicks", "" });
                    DataGridViewComboBoxCell QueueClicksComboboxCell = new DataGridViewComboBoxCell();
                    QueueClicksComboboxCell.FlatStyle = FlatStyle.Flat;
                    QueueClicksComboboxCell.Items.Add("true");
                    QueueClicksComboboxCell.Items.Add("false");
                    bool MixedQueueClicks = false;
                    // Queue Clicks follows the same true/false/indicator combobox pattern.
                    bool SelectedQueueClicks = SelectedElements[0].ActiveState.AttributeSet.QueueClicks;
                    foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                    {
                        if (SelectedAttributeSet.QueueClicks != SelectedQueueClicks)
                        {
                            MixedQueueClicks = true;
                            break;
                        }
                    }
                    if (!MixedQueueClicks)
                    {
                        QueueClicksComboboxCell.Value = SelectedQueueClicks ? ("true") : ("false");
                    }
                    else
                    {
                        QueueClicksComboboxCell.Items.Add(WorkspaceManager.MultiSelectionIndicator);
                        QueueClicksComboboxCell.Value = WorkspaceManager.MultiSelectionIndicator;
                    }
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = QueueClicksComboboxCell;
                    DynamicAttributesComboBoxRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);
                }
                #endregion

                #region Textbox Attributes
                // Textbox rows need every gathered set to have textbox attributes.
                bool AllElementsHaveTextboxAttributes = true;
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (!SelectedAttributeSet.HasTextboxAttributes)
                    {
                        AllElementsHaveTextboxAttributes = false;
                        break;
                    }
                }
                if (AllElementsHaveTextboxAttributes)
                {
                    // Textbox operations use the same merging dialog as button operations.
                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Textbox Operations", "" });
                    DataGridViewButtonCell TextboxOperationButtonCell = new DataGridViewButtonCell();
                    TextboxOperationButtonCell.Value = "Edit";
                    TextboxOperationButtonCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = TextboxOperationButtonCell;
                    DynamicAttributesClickRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);

                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Read Only", "" });
                    DataGridViewComboBoxCell ReadOnlyComboboxCell = new DataGridViewComboBoxCell();
                    ReadOnlyComboboxCell.FlatStyle = FlatStyle.Flat;
                    ReadOnlyComboboxCell.Items.Add("true");
                    ReadOnlyComboboxCell.Items.Add("false");
                    bool MixedReadOnly = false;
                    // Read Only is a model attribute; the preview textbox is read-only regardless.
                    bool SelectedReadOnly = SelectedElements[0].ActiveState.AttributeSet.ReadOnly;
                    foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                    {
                        if (SelectedAttributeSet.ReadOnly != SelectedReadOnly)
                        {
                            MixedReadOnly = true;
                            break;
                        }
                    }
                    if (!MixedReadOnly)
                    {
                        ReadOnlyComboboxCell.Value = SelectedReadOnly ? ("true") : ("false");
                    }
                    else
                    {
                        ReadOnlyComboboxCell.Items.Add(WorkspaceManager.MultiSelectionIndicator);
                        ReadOnlyComboboxCell.Value = WorkspaceManager.MultiSelectionIndicator;
                    }
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = ReadOnlyComboboxCell;
                    DynamicAttributesComboBoxRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);

                    // Mask Character
                    bool MixedMaskCharacters = false;
                    // Mask character compares chars across all sets.
                    char SelectedMaskCharacter = SelectedElements[0].ActiveState.AttributeSet.MaskCharacter;
                    foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                    {
                        if (SelectedAttributeSet.MaskCharacter != SelectedMaskCharacter)
                        {
                            MixedMaskCharacters = true;
                            break;
                        }
                    }
                    // The null char '\0' means no mask and is shown as an empty cell; any other
                    // char is shown as itself, and a mixed value shows the indicator.
                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Mask Character", MixedMaskCharacters ? WorkspaceManager.MultiSelectionIndicator : SelectedMaskCharacter == '\0' ? "" : SelectedMaskCharacter.ToString() });
                }
                #endregion

                #region Grid Attributes
                // Grid rows need every set to have grid attributes.
                bool AllElementsHaveGridAttributes = true;
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (!SelectedAttributeSet.HasGridAttributes)
                    {
                        AllElementsHaveGridAttributes = false;
                        break;
                    }
                }
                if (AllElementsHaveGridAttributes)
                {
                    // Grid operations reuse the operations dialog.
                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Grid Operations", "" });
                    DataGridViewButtonCell GridOperationButtonCell = new DataGridViewButtonCell();
                    GridOperationButtonCell.Value = "Edit";
                    GridOperationButtonCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = GridOperationButtonCell;
                    DynamicAttributesClickRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);
                }
                #endregion

                #region Device Linkage Attributes
                // Device link rows need every set to support a linked device.
                bool AllElementsHaveDeviceLinkAttributes = true;
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (!SelectedAttributeSet.HasDeviceLinkAttributes)
                    {
                        AllElementsHaveDeviceLinkAttributes = false;
                        break;
                    }
                }
                if (AllElementsHaveDeviceLinkAttributes)
                {
                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Device Link", "" });
                    DataGridViewComboBoxCell DeviceLinkComboboxCell = new DataGridViewComboBoxCell();
                    DeviceLinkComboboxCell.FlatStyle = FlatStyle.Flat;
                    // Offers every device known to the project's device manager, by name.
                    foreach (KnightDevice LinkedDevice in WorkspaceManager.ProjectManager.DeviceManager.DeviceList)
                    {
                        DeviceLinkComboboxCell.Items.Add(LinkedDevice.Name);
                    }
                    bool MixedLinkedDevice = false;
                    // Devices are compared by reference across the gathered sets.
                    KnightDevice SelectedLinkedDevice = SelectedElements[0].ActiveState.AttributeSet.LinkedDevice;
                    foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                    {
                        if (SelectedAttributeSet.LinkedDevice != SelectedLinkedDevice)
                        {
                            MixedLinkedDevice = true;
                            break;
                        }
                    }
                    if (!MixedLinkedDevice)
                    {
                        // The value is set only if the linked device's name is in the list; a null
                        // device gives a null name here, so the cell stays empty.
                        if (DeviceLinkComboboxCell.Items.Contains(SelectedLinkedDevice?.Name))
                        {
                            DeviceLinkComboboxCell.Value = SelectedLinkedDevice.Name;
                        }
                    }
                    else
                    {
                        DeviceLinkComboboxCell.Items.Add(WorkspaceManager.MultiSelectionIndicator);
                        DeviceLinkComboboxCell.Value = WorkspaceManager.MultiSelectionIndicator;
                    }
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = DeviceLinkComboboxCell;
                    // Pages that belong to a device cannot relink elements, so the cell is locked
                    // and grayed; otherwise it is white and editable.
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1].ReadOnly = Page.ParentContainer.ParentDevice != null;
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1].Style.BackColor = Page.ParentContainer.ParentDevice != null ? Color.LightGray : Color.White;
                    DynamicAttributesComboBoxRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);
                }
                #endregion

                #region Navigation Attributes
                // Navigation rows need every set to support navigation attributes.
                bool AllElementsHaveNavigationAttributes = true;
                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                {
                    if (!SelectedAttributeSet.HasNavigationAttributes)
                    {
                        AllElementsHaveNavigationAttributes = false;
                        break;
                    }
                }
                if (AllElementsHaveNavigationAttributes)
                {
                    bool MixedDestinationPageLink = false;
                    PageLink SelectedDestinationPageLink = SelectedElements[0].ActiveState.AttributeSet.DestinationPageLink;
                    foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                    {
                        if (SelectedAttributeSet.DestinationPageLink != SelectedDestinationPageLink)
                        {
                            MixedDestinationPageLink = true;
                            break;
                        }
                    }
                    // Shows the link's DisplayID; the destination is chosen in a page selector
                    // dialog on click.
                    dgvElementDynamicAttributes.Rows.Add(new object[] { "Destination Page", MixedDestinationPageLink ? WorkspaceManager.MultiSelectionIndicator : SelectedDestinationPageLink.DisplayID });
                    dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1].ReadOnly = true;
                    DynamicAttributesClickRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);

                    // Open New Tab is offered only for pages in Standard containers.
                    if (Page.ParentContainer.Type == CustomPageContainerType.Standard)
                    {
                        dgvElementDynamicAttributes.Rows.Add(new object[] { "Open New Tab", "" });
                        DataGridViewComboBoxCell OpenNewTabComboboxCell = new DataGridViewComboBoxCell();
                        OpenNewTabComboboxCell.FlatStyle = FlatStyle.Flat;
                        OpenNewTabComboboxCell.Items.Add("true");
                        OpenNewTabComboboxCell.Items.Add("false");
                        bool MixedOpenNewTab = false;
                        bool SelectedOpenNewTab = SelectedElements[0].ActiveState.AttributeSet.OpenNewTab;
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            if (SelectedAttributeSet.OpenNewTab != SelectedOpenNewTab)
                            {
                                MixedOpenNewTab = true;
                                break;
                            }
                        }
                        if (!MixedOpenNewTab)
                        {
                            // Stored as a boolean; only the exact string "true" sets it when
                            // edited.
                            OpenNewTabComboboxCell.Value = SelectedOpenNewTab ? ("true") : ("false");
                        }
                        else
                        {
                            OpenNewTabComboboxCell.Items.Add(WorkspaceManager.MultiSelectionIndicator);
                            OpenNewTabComboboxCell.Value = WorkspaceManager.MultiSelectionIndicator;
                        }
                        dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1].Cells[1] = OpenNewTabComboboxCell;
                        DynamicAttributesComboBoxRows.Add(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.Rows.Count - 1]);
                    }
                }
                #endregion
            }

            // Clears the visual selection left over from the rows being built.
            Utilities.DeselectAllCells(dgvElementDynamicAttributes);
            // Stores each row's built value in its Tag, after all cells have been swapped in.
            foreach (DataGridViewRow Row in dgvElementDynamicAttributes.Rows) Row.Cells[1].Tag = Row.Cells[1].Value;
            // User edits are handled again from here on.
            PopulatingAttributeTables = false;
        }

        /// <summary>
        /// Sets the "apply changes to all states" property of the form based on the state of the checkbox.
        /// </summary>
        private void chkbxApplyChangesToAllStates_CheckedChanged(object sender, EventArgs e)
        {
            // Kept in a field so every later read and write uses the same choice.
            ApplyChangesToAllStates = chkbxApplyChangesToAllStates.Checked;
            // Rebuilt so merged values now reflect either the active states only or all states.
            PopulateElementDynamicAttributesTable();
        }

        /// <summary>
        /// Sets the editing attributes for certain cells in the dynamic configuration data grid view.
        /// </summary>
        private void dgvElementDynamicAttributes_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Only a pending edit counts; clearing the dirty flag is ignored.
            if (dgvElementDynamicAttributes.IsCurrentCellDirty)
            {
                // Combobox rows are recognized by row reference from the last rebuild.
                if ((DynamicAttributesComboBoxRows.Contains(dgvElementDynamicAttributes.Rows[dgvElementDynamicAttributes.CurrentCell.RowIndex])) && (dgvElementDynamicAttributes.CurrentCell.ColumnIndex == 1))
                {
                    // Commits the pick immediately, raising CellValueChanged without leaving the
                    // cell.
                    dgvElementDynamicAttributes.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
        }

        /// <summary>
        /// Updates the element based on changes made to the data grid view.
        /// </summary>
        private void dgvElementDynamicAttributes_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores changes raised while rebuilding and commits that leave the built value
            // unchanged.
            if (PopulatingAttributeTables || Equals(dgvElementDynamicAttributes.Rows[e.RowIndex].Cells[1].Value, dgvElementDynamicAttributes.Rows[e.RowIndex].Cells[1].Tag)) return;
            string AttributeName = dgvElementDynamicAttributes.Rows[e.RowIndex].Cells[0].Value.ToString();
            // Null becomes an empty string; for Mask Character this later clears the mask.
            string NewAttributeValue = (dgvElementDynamicAttributes.Rows[e.RowIndex].Cells[1].Value == null ? "" : dgvElementDynamicAttributes.Rows[e.RowIndex].Cells[1].Value.ToString());
            // The update rebuilds the grid, so the row read above no longer belongs to the table
            // afterwards.
            UpdateSelectedElementDynamicAttribute(AttributeName, NewAttributeValue);
            // Returns the cursor to the same row index, which holds the same attribute as long as
            // the selection is unchanged.
            dgvElementDynamicAttributes.CurrentCell = dgvElementDynamicAttributes.Rows[e.RowIndex].Cells[1];
        }

        private void ResetApplyChangesToAllStates()
        {
            ApplyChangesToAllStates = false;
            // Setting Checked raises CheckedChanged only if the box was checked; that handler then
            // rebuilds the dynamic grid.
            chkbxApplyChangesToAllStates.Checked = ApplyChangesToAllStates;
        }

        /// <summary>
        /// Applies one committed grid value to the page or to every gathered attribute set,
        /// validating numbers first. Invalid input shows a message and changes nothing; either way
        /// the grid and preview are rebuilt from the model, so a rejected cell shows the stored
        /// value again.
        /// </summary>
        private void UpdateSelectedElementDynamicAttribute(string AttributeName, string NewAttributeValue)
        {
            // Choosing the indicator item means "leave mixed values alone"; returning here also
            // skips the rebuild.
            if (NewAttributeValue == WorkspaceManager.MultiSelectionIndicator)
            {
                return;
            }

            #region Page

            // Page branch: only Width and Height are editable; the other page rows are dialog
            // rows.
            if (SelectedElements.Count == 0)
            {
                switch (AttributeName)
                {
                    case "Width":
                        int NewPageWidth;
                        // Any int is accepted; no range check is made.
                        if (int.TryParse(NewAttributeValue, out NewPageWidth))
                        {
                            Page.Width = NewPageWidth;
                        }
                        else
                        {
                            // The page keeps its old width and the rebuild shows it again.
                            FlexibleMessageBox.Show(this, "Invalid width.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        break;
                    case "Height":
                        int NewPageHeight;
                        if (int.TryParse(NewAttributeValue, out NewPageHeight))
                        {
                            Page.Height = NewPageHeight;
                        }
                        else
                        {
                            FlexibleMessageBox.Show(this, "Invalid height.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        break;
                }
            }
            #endregion

            #region Elements

            else
            {
                // Gathered exactly as in PopulateElementDynamicAttributesTable, so writes reach
                // the same sets that were merged for display.
                List<CustomPageElementAttributeSet> SelectedAttributeSets = new List<CustomPageElementAttributeSet>();
                foreach (CustomPageElement SelectedElement in SelectedElements)
                {
                    if (ApplyChangesToAllStates)
                    {
                        foreach (CustomPageElementState SelectedState in SelectedElement.States)
                        {
                            SelectedAttributeSets.Add(SelectedState.AttributeSet);
                        }
                    }
                    else
                    {
                        SelectedAttributeSets.Add(SelectedElement.ActiveState.AttributeSet);
                    }
                }

                switch (AttributeName)
                {
                    case "Width":
                    case "Height":
                    case "Location X":
                    case "Location Y":
                        // A leading '+' or '-' makes the edit relative: "+20" adds 20 and "-20"
                        // subtracts 20 on every gathered set; a bare number sets it. Example:
                        // widths 100 and 80 with "-10" become 90 and 70.
                        bool AdditionOperator = NewAttributeValue.StartsWith("+");
                        bool SubtractionOperator = NewAttributeValue.StartsWith("-");
                        // Trim removes every '+' and '-' at both ends, so "+-5" adds 5 and "5-"
                        // sets 5. An absolute negative value cannot be entered, because a leading
                        // '-' always subtracts.
                        string StrippedNewValue = NewAttributeValue.Trim(new char[] { '+', '-' });
                        int NewValue;
                        // The parsed magnitude is shared by all four position and size attributes
                        // handled here.
                        if (!int.TryParse(StrippedNewValue, out NewValue))
                        {
                            FlexibleMessageBox.Show(this, "Invalid " + AttributeName + ".", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            // Leaves the outer switch; the rebuild at the end still runs and
                            // restores the old value in the cell.
                            break;
                        }
                        // The inner switch repeats the attribute name so one parsed value can be
                        // applied to each set in turn.
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            switch (AttributeName)
                            {
                                case "Width":
                                    if (AdditionOperator)
                                    {
                                        SelectedAttributeSet.Width += NewValue;
                                    }
                                    else if (SubtractionOperator)
                                    {
                                        SelectedAttributeSet.Width -= NewValue;
                                    }
                                    else
                                    {
                                        SelectedAttributeSet.Width = NewValue;
                                    }
                                    break;
                                case "Height":
                                    if (AdditionOperator)
                                    {
                                        SelectedAttributeSet.Height += NewValue;
                                    }
                                    else if (SubtractionOperator)
                                    {
                                        SelectedAttributeSet.Height -= NewValue;
                                    }
                                    else
                                    {
                                        SelectedAttributeSet.Height = NewValue;
                                    }
                                    break;
                                case "Location X":
                                    if (AdditionOperator)
                                    {
                                        SelectedAttributeSet.LocationX += NewValue;
                                    }
                                    else if (SubtractionOperator)
                                    {
                                        SelectedAttributeSet.LocationX -= NewValue;
                                    }
                                    else
                                    {
                                        SelectedAttributeSet.LocationX = NewValue;
                                    }
                                    break;
                                case "Location Y":
                                    if (AdditionOperator)
                                    {
                                        SelectedAttributeSet.LocationY += NewValue;
                                    }
                                    else if (SubtractionOperator)
                                    {
                                        SelectedAttributeSet.LocationY -= NewValue;
                                    }
                                    else
                                    {
                                        SelectedAttributeSet.LocationY = NewValue;
                                    }
                                    break;
                            }
                        }
                        break;
                    case "Layer":
                        int NewLayer;
                        if (int.TryParse(NewAttributeValue, out NewLayer))
                        {
                            foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                            {
                                // Any int is accepted as a layer, including negatives.
                                SelectedAttributeSet.Layer = NewLayer;
                            }
                        }
                        else
                        {
                            FlexibleMessageBox.Show(this, "Invalid layer.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        break;
                    case "Alignment":
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            // The combobox offers only valid names, so the conversion receives one
                            // of the nine strings.
                            SelectedAttributeSet.Alignment = Utilities.AlignmentFromString(NewAttributeValue);
                        }
                        break;
                    case "Font":
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            // The family name is stored as given; PopulateDisplay builds a
                            // pixel-sized Font from it.
                            SelectedAttributeSet.Font = NewAttributeValue;
                        }
                        break;
                    case "Font Size":
                        int NewFontSize;
                        if (int.TryParse(NewAttributeValue, out NewFontSize))
                        {
                            // Zero and negative sizes are rejected with a message; nothing
                            // changes.
                            if (NewFontSize > 0)
                            {
                                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                                {
                                    SelectedAttributeSet.FontSize = NewFontSize;
                                }
                            }
                            else
                            {
                                FlexibleMessageBox.Show(this, "Font size must be greater than zero.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                        else
                        {
                            FlexibleMessageBox.Show(this, "Invalid font size.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        break;
                    case "Text Alignment":
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            // Text alignment uses the same string conversion as element alignment.
                            SelectedAttributeSet.TextAlignment = Utilities.AlignmentFromString(NewAttributeValue);
                        }
                        break;
                    case "Border Style":
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            // Changing the style changes which border rows appear after the
                            // rebuild.
                            SelectedAttributeSet.BorderStyle = Utilities.BorderStyleFromString(NewAttributeValue);
                        }
                        break;
                    case "Border Thickness":
                        if (int.TryParse(NewAttributeValue, out int NewBorderThickness))
                        {
                            // Thickness must be positive, as DrawBorder draws only when it is
                            // above zero.
                            if (NewBorderThickness > 0)
                            {
                                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                                {
                                    SelectedAttributeSet.BorderThickness = NewBorderThickness;
                                }
                            }
                            else
                            {
                                FlexibleMessageBox.Show(this, "Border thickness must be greater than zero.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                        else
                        {
                            FlexibleMessageBox.Show(this, "Invalid border thickness.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        break;
                    case "Visible":
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            // Anything other than "false" makes the element visible.
                            SelectedAttributeSet.Visible = (NewAttributeValue != "false");
                        }
                        break;
                    case "Enabled":
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            // Anything other than "false" enables the element.
                            SelectedAttributeSet.ControlEnabled = (NewAttributeValue != "false");
                        }
                        break;
                    case "Click Through":
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            // Here the opposite default applies: only "true" sets it, anything
                            // else clears it.
                            SelectedAttributeSet.ClickThrough = (NewAttributeValue == "true");
                        }
                        break;
                    case "Minimum Hold Time (ms)":
                        if (int.TryParse(NewAttributeValue, out int NewMinimumOperationHoldTime))
                        {
                            // Zero is allowed; only negative hold times are rejected.
                            if (NewMinimumOperationHoldTime >= 0)
                            {
                                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                                {
                                    SelectedAttributeSet.MinimumButtonOperationHoldTime = NewMinimumOperationHoldTime;
                                }
                            }
                            else
                            {
                                FlexibleMessageBox.Show(this, "Minimum hold time must be greater than or equal to zero.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                        else
                        {
                            FlexibleMessageBox.Show(this, "Invalid minimum hold time.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        break;
                    case "Queue Clicks":
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            // Only the exact string "true" enables click queuing.
                            SelectedAttributeSet.QueueClicks = (NewAttributeValue == "true");
                        }
                        break;
                    case "Read Only":
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            // Only "true" makes the textbox read-only.
                            SelectedAttributeSet.ReadOnly = (NewAttributeValue == "true");
                        }
                        break;
                    case "Mask Character":
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            // Only the first character is kept; an empty value stores '\0',
                            // meaning no mask. Example: "ab" stores 'a'.
                            SelectedAttributeSet.MaskCharacter = string.IsNullOrEmpty(NewAttributeValue) ? '\0' : NewAttributeValue.ToCharArray()[0];
                        }
                        break;
                    case "Device Link":
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            // The device is looked up by the chosen name from the combobox.
                            SelectedAttributeSet.LinkedDevice = WorkspaceManager.ProjectManager.DeviceManager.GetDevice(NewAttributeValue);
                        }
                        break;
                    case "Open New Tab":
                        foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                        {
                            // Only "true" sets OpenNewTab.
                            SelectedAttributeSet.OpenNewTab = (NewAttributeValue == "true");
                        }
                        break;
                }
            }
            #endregion

            // Runs for every path except the indicator early return, so the grid shows the model
            // again, with rejected input undone and merged values recomputed.
            PopulateElementDynamicAttributesTable();
            // The preview reflects the new attribute values at once.
            PopulateDisplay();
        }

        /// <summary>
        /// Handles clicking on the data grid view
        /// </summary>
        private void dgvElementDynamicAttributes_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only the value column counts; row index -1 is the hidden header.
            if ((e.ColumnIndex == 1) && (e.RowIndex >= 0))
            {
                // Rows outside the click list are edited in place and need no dialog.
                if (DynamicAttributesClickRows.Contains(dgvElementDynamicAttributes.Rows[e.RowIndex]))
                {
                    // Removes the cell highlight before a modal dialog opens.
                    Utilities.DeselectAllCells(dgvElementDynamicAttributes);
                    // Dialog rows are recognized by the fixed name in column 0.
                    string AttributeName = dgvElementDynamicAttributes.Rows[e.RowIndex].Cells[0].Value.ToString();
                    if (SelectedElements.Count == 0)
                    {
                        if (AttributeName == "Background Color")
                        {
                            // The picker opens on the current page color; OK writes the new color
                            // straight to the page.
                            Cyotek.Windows.Forms.ColorPickerDialog ColorDialog = new Cyotek.Windows.Forms.ColorPickerDialog() { Color = Page.BackgroundColor };
                            DialogResult Result = ColorDialog.ShowDialog();
                            if (Result == DialogResult.OK)
                            {
                                Page.BackgroundColor = ColorDialog.Color;
                            }
                        }
                        else if (AttributeName == "Background Image")
                        {
                            // The image selector starts from the page's current image.
                            frmImageSelector BackImageSelector = new frmImageSelector(WorkspaceManager.ProjectManager.FileManager.ImageManager, Page.BackgroundImage);
                            DialogResult BackImageSelectorResult = BackImageSelector.ShowDialog();
                            if (BackImageSelectorResult == DialogResult.OK)
                            {
                                Page.BackgroundImage = BackImageSelector.SelectedImage;
                            }
                        }
                    }
                    else
                    {
                        // Gathered with the same rule as everywhere else; each dialog below merges
                        // these sets and writes back to them.
                        List<CustomPageElementAttributeSet> SelectedAttributeSets = new List<CustomPageElementAttributeSet>();
                        foreach (CustomPageElement SelectedElement in SelectedElements)
                        {
                            if (ApplyChangesToAllStates)
                            {
                                foreach (CustomPageElementState SelectedState in SelectedElement.States)
                                {
                                    SelectedAttributeSets.Add(SelectedState.AttributeSet);
                                }
                            }
                            else
                            {
                                SelectedAttributeSets.Add(SelectedElement.ActiveState.AttributeSet);
                            }
                        }

                        #region Size
                        // Shift groups from several sets are merged into one editable copy:
                        // differing input lists are cleared and flagged as varied, and differing
                        // expression slots become the indicator.
                        if (AttributeName == "Size Shift")
                        {
                            // A duplicate of the first set's group is edited, so cancelling the
                            // dialog leaves every set untouched.
                            ShiftExpressionGroup SizeShift = SelectedAttributeSets[0].SizeShift.GenerateDuplicate(WorkspaceManager.ProjectManager.DeviceManager);
                            foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                            {
                                // A different input count marks the inputs as varied and empties
                                // them.
                                if (SizeShift.Inputs.Count != SelectedAttributeSet.SizeShift.Inputs.Count)
                                {
                                    SizeShift.Inputs.Clear();
                                    SizeShift.VariedInputListsSelected = true;
                                }
                                else
                                {
                                    // Same count: any input that differs at the same index also
                                    // marks the inputs as varied.
                                    for (int I = 0; I < SizeShift.Inputs.Count; I++)
                                    {
                                        if (!SizeShift.Inputs[I].Equals(SelectedAttributeSet.SizeShift.Inputs[I]))
                                        {
                                            SizeShift.Inputs.Clear();
                                            SizeShift.VariedInputListsSelected = true;
                                        }
                                    }
                                }

                                // Each expression slot that still differs from this set's slot
                                // becomes the indicator. Example: ["a", "b"] and ["a", "c"] merge
                                // to ["a", indicator].
                                for (int I = 0; I < SizeShift.ShiftExpressions.Count; I++)
                                {
                                    if (SizeShift.ShiftExpressions[I] != WorkspaceManager.MultiSelectionIndicator)
                                    {
                                        if (SizeShift.ShiftExpressions[I] != SelectedAttributeSet.SizeShift.ShiftExpressions[I])
                                        {
                                            SizeShift.ShiftExpressions[I] = WorkspaceManager.MultiSelectionIndicator;
                                        }
                                    }
                                }
                            }
                            // The dialog receives the page's parent device and the merged copy.
                            frmShiftGroupConfig NewShiftGroup_UI = new frmShiftGroupConfig(WorkspaceManager, Page.ParentContainer.ParentDevice, SizeShift);
                            DialogResult NewShiftGroup_Result = NewShiftGroup_UI.ShowDialog();
                            if (NewShiftGroup_Result == DialogResult.OK)
                            {
                                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                                {
                                    // Inputs are written back only when they were identical across
                                    // sets; varied lists stay as each set had them.
                                    if (!NewShiftGroup_UI.NewShiftGroup.VariedInputListsSelected)
                                    {
                                        SelectedAttributeSet.SizeShift.Inputs.Clear();
                                        foreach (DataElementLink I in NewShiftGroup_UI.NewShiftGroup.Inputs)
                                        {
                                            // A new link is created from the XMLID for each set,
                                            // so sets do not share link objects with the dialog or
                                            // with each other.
                                            SelectedAttributeSet.SizeShift.Inputs.Add(new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, I.XMLID));
                                        }
                                    }
                                    for (int I = 0; I < NewShiftGroup_UI.NewShiftGroup.ShiftExpressions.Count; I++)
                                    {
                                        // Slots still showing the indicator keep each set's own
                                        // expression; other slots are overwritten.
                                        if (NewShiftGroup_UI.NewShiftGroup.ShiftExpressions[I] != WorkspaceManager.MultiSelectionIndicator)
                                        {
                                            SelectedAttributeSet.SizeShift.ShiftExpressions[I] = NewShiftGroup_UI.NewShiftGroup.ShiftExpressions[I];
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        #region Location
                        else if (AttributeName == "Location Shift")
                        {
                            // Location shift uses the same merge and write-back as size shift, on
                            // LocationShift.
                            ShiftExpressionGroup LocationShift = SelectedAttributeSets[0].LocationShift.GenerateDuplicate(WorkspaceManager.ProjectManager.DeviceManager);
                            foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                            {
                                if (LocationShift.Inputs.Count != SelectedAttributeSet.LocationShift.Inputs.Count)
                                {
                                    LocationShift.Inputs.Clear();
                                    LocationShift.VariedInputListsSelected = true;
                                }
                                else
                                {
                                    for (int I = 0; I < LocationShift.Inputs.Count; I++)
                                    {
                                        // Any differing input empties the merged inputs and flags
                                        // them as varied.
                                        if (!LocationShift.Inputs[I].Equals(SelectedAttributeSet.LocationShift.Inputs[I]))
                                        {
                                            LocationShift.Inputs.Clear();
                                            LocationShift.VariedInputListsSelected = true;
                                        }
                                    }
                                }

                                for (int I = 0; I < LocationShift.ShiftExpressions.Count; I++)
                                {
                                    if (LocationShift.ShiftExpressions[I] != WorkspaceManager.MultiSelectionIndicator)
                                    {
                                        // Differing expressions become the indicator so the dialog
                                        // shows them as mixed.
                                        if (LocationShift.ShiftExpressions[I] != SelectedAttributeSet.LocationShift.ShiftExpressions[I])
                                        {
                                            LocationShift.ShiftExpressions[I] = WorkspaceManager.MultiSelectionIndicator;
                                        }
                                    }
                                }
                            }
                            frmShiftGroupConfig NewShiftGroup_UI = new frmShiftGroupConfig(WorkspaceManager, Page.ParentContainer.ParentDevice, LocationShift);
                            DialogResult NewShiftGroup_Result = NewShiftGroup_UI.ShowDialog();
                            if (NewShiftGroup_Result == DialogResult.OK)
                            {
                                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                                {
                                    // Inputs are replaced only if they were uniform across the
                                    // selection.
                                    if (!NewShiftGroup_UI.NewShiftGroup.VariedInputListsSelected)
                                    {
                                        SelectedAttributeSet.LocationShift.Inputs.Clear();
                                        foreach (DataElementLink I in NewShiftGroup_UI.NewShiftGroup.Inputs)
                                        {
                                            SelectedAttributeSet.LocationShift.Inputs.Add(new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, I.XMLID));
                                        }
                                    }
                                    for (int I = 0; I < NewShiftGroup_UI.NewShiftGroup.ShiftExpressions.Count; I++)
                                    {
                                        // Indicator slots leave each set's expression in place.
                                        if (NewShiftGroup_UI.NewShiftGroup.ShiftExpressions[I] != WorkspaceManager.MultiSelectionIndicator)
                                        {
                                            SelectedAttributeSet.LocationShift.ShiftExpressions[I] = NewShiftGroup_UI.NewShiftGroup.ShiftExpressions[I];
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        #region Linked Text
                        else if (AttributeName == "Text Expression")
                        {
                            // Becomes true if any gathered set belongs to a TextBox element; it is
                            // passed to the text dialog.
                            bool IsTextboxElement = false;
                            // The dialog edits a duplicate of the first set's linked text.
                            DataLinkedText LinkedText = SelectedAttributeSets[0].LinkedText.GenerateDuplicate(WorkspaceManager.ProjectManager.DeviceManager);
                            foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                            {
                                if (SelectedAttributeSet.ParentElement.Type == ControlType.TextBox)
                                {
                                    IsTextboxElement = true;
                                }
                                // Differing input lists are emptied and flagged, as for shift
                                // groups.
                                if (LinkedText.Inputs.Count != SelectedAttributeSet.LinkedText.Inputs.Count)
                                {
                                    LinkedText.Inputs.Clear();
                                    LinkedText.VariedInputListsSelected = true;
                                }
                                else
                                {
                                    for (int I = 0; I < LinkedText.Inputs.Count; I++)
                                    {
                                        if (!LinkedText.Inputs[I].Equals(SelectedAttributeSet.LinkedText.Inputs[I]))
                                        {
                                            LinkedText.Inputs.Clear();
                                            LinkedText.VariedInputListsSelected = true;
                                        }
                                    }
                                }
                                // A differing expression turns the whole merged expression into
                                // the indicator, not single parts of it.
                                if (LinkedText.TextExpression != SelectedAttributeSet.LinkedText.TextExpression)
                                {
                                    LinkedText.TextExpression = WorkspaceManager.MultiSelectionIndicator;
                                }
                            }
                            frmLinkedTextConfig LinkedText_UI = new frmLinkedTextConfig(WorkspaceManager, Page.ParentContainer.ParentDevice, LinkedText, IsTextboxElement);
                            // The dialog receives all gathered sets to set its text entry style.
                            LinkedText_UI.SetTextEntryStyle(SelectedAttributeSets);
                            DialogResult EditedLinkedText_Result = LinkedText_UI.ShowDialog();

                            if (EditedLinkedText_Result == DialogResult.OK)
                            {
                                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                                {
                                    // Uniform inputs are copied back as new links built from
                                    // XMLID.
                                    if (!LinkedText_UI.NewLinkedText.VariedInputListsSelected)
                                    {
                                        SelectedAttributeSet.LinkedText.Inputs.Clear();
                                        foreach (DataElementLink I in LinkedText_UI.NewLinkedText.Inputs)
                                        {
                                            SelectedAttributeSet.LinkedText.Inputs.Add(new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, I.XMLID));
                                        }
                                    }
                                    // An expression left as the indicator keeps each set's own
                                    // text expression.
                                    if (LinkedText_UI.NewLinkedText.TextExpression != WorkspaceManager.MultiSelectionIndicator)
                                    {
                                        SelectedAttributeSet.LinkedText.TextExpression = LinkedText_UI.NewLinkedText.TextExpression;
                                    }
                                }
                            }
                        }
                        #endregion

                        #region Text Color
                        else if (AttributeName.Contains("Text Color"))
                        {
                            bool MixedTextColor = false;
                            // Mixed colors start the picker on white; otherwise on the shared
                            // color of the first element's active state.
                            Color SelectedTextColor = SelectedElements[0].ActiveState.AttributeSet.TextColor;
                            foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                            {
                                if (SelectedAttributeSet.TextColor != SelectedTextColor)
                                {
                                    MixedTextColor = true;
                                    break;
                                }
                            }
                            Cyotek.Windows.Forms.ColorPickerDialog TextColorDialog = new Cyotek.Windows.Forms.ColorPickerDialog() { Color = MixedTextColor ? Color.White : SelectedTextColor };
                            DialogResult Result_TextColor = TextColorDialog.ShowDialog();
                            if (Result_TextColor == DialogResult.OK)
                            {
                                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                                {
                                    // OK writes one color to every gathered set.
                                    SelectedAttributeSet.TextColor = TextColorDialog.Color;
                                }
                            }
                        }
                        #endregion

                        #region Background Color
                        else if (AttributeName.Contains("Background Color"))
                        {
                            // Matched with Contains rather than equality; the dynamic grid has
                            // only one row whose name contains "Background Color".
                            bool MixedBackColor = false;
                            Color SelectedBackColor = SelectedElements[0].ActiveState.AttributeSet.BackgroundColor;
                            foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                            {
                                if (SelectedAttributeSet.BackgroundColor != SelectedBackColor)
                                {
                                    MixedBackColor = true;
                                    break;
                                }
                            }
                            // Like the text color, the picker starts on white when the colors
                            // differ.
                            Cyotek.Windows.Forms.ColorPickerDialog BackColorDialog = new Cyotek.Windows.Forms.ColorPickerDialog() { Color = MixedBackColor ? Color.White : SelectedBackColor };
                            DialogResult Result_BackColor = BackColorDialog.ShowDialog();
                            if (Result_BackColor == DialogResult.OK)
                            {
                                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                                {
                                    // OK assigns the chosen color to every gathered set.
                                    SelectedAttributeSet.BackgroundColor = BackColorDialog.Color;
                                }
                            }
                        }
                        #endregion

                        #region Background Image
                        else if (AttributeName == "Background Image")
                        {
                            bool MixedBackImage = false;
                            NamedImage SelectedBackImage = SelectedElements[0].ActiveState.AttributeSet.BackgroundImage;
                            foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                            {
                                if (SelectedAttributeSet.BackgroundImage != SelectedBackImage)
                                {
                                    MixedBackImage = true;
                                    break;
                                }
                            }
                            // A mixed selection passes null as the current image, so the selector
                            // starts with no image chosen.
                            NamedImage CurrentBackImage = (MixedBackImage ? null : SelectedBackImage);
                            frmImageSelector BackImageSelector = new frmImageSelector(WorkspaceManager.ProjectManager.FileManager.ImageManager, CurrentBackImage);
                            DialogResult Result = BackImageSelector.ShowDialog();
                            if (Result == DialogResult.OK)
                            {
                                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                                {
                                    // The selected image is assigned to every gathered set.
                                    SelectedAttributeSet.BackgroundImage = BackImageSelector.SelectedImage;
                                }
                            }
                        }
                        #endregion

                        #region Border Color
                        else if (AttributeName == "Border Color")
                        {
                            bool MixedBorderColor = false;
                            Color SelectedBorderColor = SelectedElements[0].ActiveState.AttributeSet.BorderColor;
                            foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                            {
                                if (SelectedAttributeSet.BorderColor != SelectedBorderColor)
                                {
                                    MixedBorderColor = true;
                                    break;
                                }
                            }
                            // The border color picker follows the same white-when-mixed rule.
                            Cyotek.Windows.Forms.ColorPickerDialog BorderColorDialog = new Cyotek.Windows.Forms.ColorPickerDialog() { Color = MixedBorderColor ? Color.White : SelectedBorderColor };
                            DialogResult Result_BorderColor = BorderColorDialog.ShowDialog();
                            if (Result_BorderColor == DialogResult.OK)
                            {
                                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                                {
                                    SelectedAttributeSet.BorderColor = BorderColorDialog.Color;
                                }
                            }
                        }
                        #endregion

                        #region Button Operations
                        else if (AttributeName == "Button Operations")
                        {
                            // Operation groups are merged in three parts: inputs, outputs and the
                            // operation strings, which are compared only while the outputs agree.
                            OperationGroup ButtonOperation = SelectedAttributeSets[0].ButtonOperation.GenerateDuplicate(WorkspaceManager.ProjectManager.DeviceManager);
                            foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                            {
                                if (ButtonOperation.Inputs.Count != SelectedAttributeSet.ButtonOperation.Inputs.Count)
                                {
                                    ButtonOperation.Inputs.Clear();
                                    ButtonOperation.VariedInputListsSelected = true;
                                }
                                else
                                {
                                    for (int I = 0; I < ButtonOperation.Inputs.Count; I++)
                                    {
                                        if (!ButtonOperation.Inputs[I].Equals(SelectedAttributeSet.ButtonOperation.Inputs[I]))
                                        {
                                            ButtonOperation.Inputs.Clear();
                                            ButtonOperation.VariedInputListsSelected = true;
                                        }
                                    }
                                }

                                // Differing output lists are emptied and flagged as varied, like
                                // the inputs.
                                if (ButtonOperation.Outputs.Count != SelectedAttributeSet.ButtonOperation.Outputs.Count)
                                {
                                    ButtonOperation.Outputs.Clear();
                                    ButtonOperation.VariedOutputListsSelected = true;
                                }
                                else
                                {
                                    for (int I = 0; I < ButtonOperation.Outputs.Count; I++)
                                    {
                                        if (!ButtonOperation.Outputs[I].Equals(SelectedAttributeSet.ButtonOperation.Outputs[I]))
                                        {
                                            ButtonOperation.Outputs.Clear();
                                            ButtonOperation.VariedOutputListsSelected = true;
                                        }
                                    }
                                }

                                // Operation slots are compared only while outputs match; each
                                // differing slot becomes the indicator. Example: ["x", "y"] and
                                // ["x", "z"] merge to ["x", indicator].
                                if (!ButtonOperation.VariedOutputListsSelected)
                                {
                                    for (int I = 0; I < ButtonOperation.Operations.Count; I++)
                                    {
                                        if (!ButtonOperation.Operations[I].Equals(SelectedAttributeSet.ButtonOperation.Operations[I]))
                                        {
                                            ButtonOperation.Operations[I] = WorkspaceManager.MultiSelectionIndicator;
                                        }
                                    }
                                }
                            }
                            // The operations dialog edits the merged copy with the page's parent
                            // device.
                            frmOperationsConfig NewOperationGroup_UI = new frmOperationsConfig(WorkspaceManager, Page.ParentContainer.ParentDevice, ButtonOperation);
                            DialogResult NewOperationGroup_UI_Result = NewOperationGroup_UI.ShowDialog();
                            if (NewOperationGroup_UI_Result == DialogResult.OK)
                            {
                                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                                {
                                    // Inputs are rewritten only if they were uniform.
                                    if (!NewOperationGroup_UI.NewOperationGroup.VariedInputListsSelected)
                                    {
                                        SelectedAttributeSet.ButtonOperation.Inputs.Clear();
                                        foreach (DataElementLink I in NewOperationGroup_UI.NewOperationGroup.Inputs)
                                        {
                                            SelectedAttributeSet.ButtonOperation.Inputs.Add(new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, I.XMLID));
                                        }
                                    }
                                    // Outputs and operations are written back only when the
                                    // outputs were uniform, so varied outputs keep each set's
                                    // operations whole.
                                    if (!NewOperationGroup_UI.NewOperationGroup.VariedOutputListsSelected)
                                    {
                                        SelectedAttributeSet.ButtonOperation.Outputs.Clear();
                                        foreach (DataElementLink I in NewOperationGroup_UI.NewOperationGroup.Outputs)
                                        {
                                            SelectedAttributeSet.ButtonOperation.Outputs.Add(new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, I.XMLID));
                                        }

                                        // Different operation counts replace the set's whole list,
                                        // indicator strings included.
                                        if (NewOperationGroup_UI.NewOperationGroup.Operations.Count != SelectedAttributeSet.ButtonOperation.Operations.Count)
                                        {
                                            SelectedAttributeSet.ButtonOperation.Operations.Clear();
                                            foreach (string S in NewOperationGroup_UI.NewOperationGroup.Operations)
                                            {
                                                SelectedAttributeSet.ButtonOperation.Operations.Add(S);
                                            }
                                        }
                                        else
                                        {
                                            for (int I = 0; I < NewOperationGroup_UI.NewOperationGroup.Operations.Count; I++)
                                            {
                                                // Same count: indicator slots keep the set's own
                                                // operation; other slots are overwritten.
                                                if (!NewOperationGroup_UI.NewOperationGroup.Operations[I].Equals(WorkspaceManager.MultiSelectionIndicator))
                                                {
                                                    SelectedAttributeSet.ButtonOperation.Operations[I] = NewOperationGroup_UI.NewOperationGroup.Operations[I];
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        #region Textbox Operations
                        else if (AttributeName == "Textbox Operations")
                        {
                            // Textbox operations are merged and written back exactly as button
                            // operations are, on TextboxOperation.
                            OperationGroup TextboxOperation = SelectedAttributeSets[0].TextboxOperation.GenerateDuplicate(WorkspaceManager.ProjectManager.DeviceManager);
                            foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                            {
                                if (TextboxOperation.Inputs.Count != SelectedAttributeSet.TextboxOperation.Inputs.Count)
                                {
                                    TextboxOperation.Inputs.Clear();
                                    TextboxOperation.VariedInputListsSelected = true;
                                }
                                else
                                {
                                    for (int I = 0; I < TextboxOperation.Inputs.Count; I++)
                                    {
                                        if (!TextboxOperation.Inputs[I].Equals(SelectedAttributeSet.TextboxOperation.Inputs[I]))
                                        {
                                            TextboxOperation.Inputs.Clear();
                                            TextboxOperation.VariedInputListsSelected = true;
                                        }
                                    }
                                }

                                // Output lists are compared per set; any difference empties them
                                // and sets the varied flag.
                                if (TextboxOperation.Outputs.Count != SelectedAttributeSet.TextboxOperation.Outputs.Count)
                                {
                                    TextboxOperation.Outputs.Clear();
                                    TextboxOperation.VariedOutputListsSelected = true;
                                }
                                else
                                {
                                    for (int I = 0; I < TextboxOperation.Outputs.Count; I++)
                                    {
                                        if (!TextboxOperation.Outputs[I].Equals(SelectedAttributeSet.TextboxOperation.Outputs[I]))
                                        {
                                            TextboxOperation.Outputs.Clear();
                                            TextboxOperation.VariedOutputListsSelected = true;
                                        }
                                    }
                                }

                                // Operation slots are merged only while the outputs match.
                                if (!TextboxOperation.VariedOutputListsSelected)
                                {
                                    for (int I = 0; I < TextboxOperation.Operations.Count; I++)
                                    {
                                        if (!TextboxOperation.Operations[I].Equals(SelectedAttributeSet.TextboxOperation.Operations[I]))
                                        {
                                            TextboxOperation.Operations[I] = WorkspaceManager.MultiSelectionIndicator;
                                        }
                                    }
                                }
                            }
                            frmOperationsConfig NewOperationGroup_UI = new frmOperationsConfig(WorkspaceManager, Page.ParentContainer.ParentDevice, TextboxOperation);
                            DialogResult NewOperationGroup_UI_Result = NewOperationGroup_UI.ShowDialog();
                            if (NewOperationGroup_UI_Result == DialogResult.OK)
                            {
                                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                                {
                                    if (!NewOperationGroup_UI.NewOperationGroup.VariedInputListsSelected)
                                    {
                                        SelectedAttributeSet.TextboxOperation.Inputs.Clear();
                                        foreach (DataElementLink I in NewOperationGroup_UI.NewOperationGroup.Inputs)
                                        {
                                            SelectedAttributeSet.TextboxOperation.Inputs.Add(new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, I.XMLID));
                                        }
                                    }
                                    // Outputs and operations are written back only for uniform
                                    // outputs.
                                    if (!NewOperationGroup_UI.NewOperationGroup.VariedOutputListsSelected)
                                    {
                                        SelectedAttributeSet.TextboxOperation.Outputs.Clear();
                                        foreach (DataElementLink I in NewOperationGroup_UI.NewOperationGroup.Outputs)
                                        {
                                            SelectedAttributeSet.TextboxOperation.Outputs.Add(new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, I.XMLID));
                                        }

                                        // A different count replaces the list; otherwise indicator
                                        // slots are skipped.
                                        if (NewOperationGroup_UI.NewOperationGroup.Operations.Count != SelectedAttributeSet.TextboxOperation.Operations.Count)
                                        {
                                            SelectedAttributeSet.TextboxOperation.Operations.Clear();
                                            foreach (string S in NewOperationGroup_UI.NewOperationGroup.Operations)
                                            {
                                                SelectedAttributeSet.TextboxOperation.Operations.Add(S);
                                            }
                                        }
                                        else
                                        {
                                            for (int I = 0; I < NewOperationGroup_UI.NewOperationGroup.Operations.Count; I++)
                                            {
                                                if (!NewOperationGroup_UI.NewOperationGroup.Operations[I].Equals(WorkspaceManager.MultiSelectionIndicator))
                                                {
                                                    SelectedAttributeSet.TextboxOperation.Operations[I] = NewOperationGroup_UI.NewOperationGroup.Operations[I];
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        #region Grid Operations
                        else if (AttributeName == "Grid Operations")
                        {
                            // Grid operations use the same merge and write-back, on GridOperation.
                            OperationGroup GridOperation = SelectedAttributeSets[0].GridOperation.GenerateDuplicate(WorkspaceManager.ProjectManager.DeviceManager);
                            foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                            {
                                if (GridOperation.Inputs.Count != SelectedAttributeSet.GridOperation.Inputs.Count)
                                {
                                    GridOperation.Inputs.Clear();
                                    GridOperation.VariedInputListsSelected = true;
                                }
                                else
                                {
                                    for (int I = 0; I < GridOperation.Inputs.Count; I++)
                                    {
                                        if (!GridOperation.Inputs[I].Equals(SelectedAttributeSet.GridOperation.Inputs[I]))
                                        {
                                            GridOperation.Inputs.Clear();
                                            GridOperation.VariedInputListsSelected = true;
                                        }
                                    }
                                }

                                // Outputs are checked per set, as for the other operation groups.
                                if (GridOperation.Outputs.Count != SelectedAttributeSet.GridOperation.Outputs.Count)
                                {
                                    GridOperation.Outputs.Clear();
                                    GridOperation.VariedOutputListsSelected = true;
                                }
                                else
                                {
                                    for (int I = 0; I < GridOperation.Outputs.Count; I++)
                                    {
                                        if (!GridOperation.Outputs[I].Equals(SelectedAttributeSet.GridOperation.Outputs[I]))
                                        {
                                            GridOperation.Outputs.Clear();
                                            GridOperation.VariedOutputListsSelected = true;
                                        }
                                    }
                                }

                                // Operation strings are compared only while the outputs agree.
                                if (!GridOperation.VariedOutputListsSelected)
                                {
                                    for (int I = 0; I < GridOperation.Operations.Count; I++)
                                    {
                                        if (!GridOperation.Operations[I].Equals(SelectedAttributeSet.GridOperation.Operations[I]))
                                        {
                                            GridOperation.Operations[I] = WorkspaceManager.MultiSelectionIndicator;
                                        }
                                    }
                                }
                            }
                            frmOperationsConfig NewOperationGroup_UI = new frmOperationsConfig(WorkspaceManager, Page.ParentContainer.ParentDevice, GridOperation);
                            DialogResult NewOperationGroup_UI_Result = NewOperationGroup_UI.ShowDialog();
                            if (NewOperationGroup_UI_Result == DialogResult.OK)
                            {
                                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                                {
                                    if (!NewOperationGroup_UI.NewOperationGroup.VariedInputListsSelected)
                                    {
                                        SelectedAttributeSet.GridOperation.Inputs.Clear();
                                        foreach (DataElementLink I in NewOperationGroup_UI.NewOperationGroup.Inputs)
                                        {
                                            SelectedAttributeSet.GridOperation.Inputs.Add(new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, I.XMLID));
                                        }
                                    }
                                    // Outputs and operations are written back only when outputs
                                    // were uniform across sets.
                                    if (!NewOperationGroup_UI.NewOperationGroup.VariedOutputListsSelected)
                                    {
                                        SelectedAttributeSet.GridOperation.Outputs.Clear();
                                        foreach (DataElementLink I in NewOperationGroup_UI.NewOperationGroup.Outputs)
                                        {
                                            SelectedAttributeSet.GridOperation.Outputs.Add(new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, I.XMLID));
                                        }

                                        // A different operation count replaces the whole list;
                                        // equal counts copy the slots that are not the indicator.
                                        if (NewOperationGroup_UI.NewOperationGroup.Operations.Count != SelectedAttributeSet.GridOperation.Operations.Count)
                                        {
                                            SelectedAttributeSet.GridOperation.Operations.Clear();
                                            foreach (string S in NewOperationGroup_UI.NewOperationGroup.Operations)
                                            {
                                                SelectedAttributeSet.GridOperation.Operations.Add(S);
                                            }
                                        }
                                        else
                                        {
                                            for (int I = 0; I < NewOperationGroup_UI.NewOperationGroup.Operations.Count; I++)
                                            {
                                                if (!NewOperationGroup_UI.NewOperationGroup.Operations[I].Equals(WorkspaceManager.MultiSelectionIndicator))
                                                {
                                                    SelectedAttributeSet.GridOperation.Operations[I] = NewOperationGroup_UI.NewOperationGroup.Operations[I];
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        #region Destination Page
                        else if (AttributeName == "Destination Page")
                        {
                            List<CustomPageContainer> PageContainers;
                            // Elements on HMI pages may link only to pages in their own container.
                            if (Page.ParentContainer.Type == CustomPageContainerType.HMI)
                            {
                                PageContainers = new List<CustomPageContainer> { Page.ParentContainer };
                            }
                            else
                            {
                                // Otherwise every Standard container in the project is offered.
                                PageContainers = WorkspaceManager.ProjectManager.CustomPageContainers.FindAll(PC => (PC.Type == CustomPageContainerType.Standard));
                            }
                            bool MixedDestinationPage = false;
                            // Links are compared with != against the first element's active-state
                            // link.
                            PageLink SelectedDestinationPage = SelectedElements[0].ActiveState.AttributeSet.DestinationPageLink;
                            foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                            {
                                if (SelectedAttributeSet.DestinationPageLink != SelectedDestinationPage)
                                {
                                    MixedDestinationPage = true;
                                    break;
                                }
                            }
                            // Mixed links start the selector on a new PageLink built from empty
                            // strings instead of any element's link.
                            frmPageSelector DestinationPageSelector = new frmPageSelector(WorkspaceManager, Page, PageContainers, MixedDestinationPage ? new PageLink(WorkspaceManager.ProjectManager, "", "", "") : SelectedDestinationPage);
                            DialogResult Result = DestinationPageSelector.ShowDialog();
                            if (Result == DialogResult.OK)
                            {
                                foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                                {
                                    // OK assigns the chosen link to every gathered set.
                                    SelectedAttributeSet.DestinationPageLink = DestinationPageSelector.SelectedPageLink;
                                }
                            }
                        }
                        #endregion
                    }
                }

                // Rebuilt after every dialog click, including a cancelled dialog.
                PopulateElementDynamicAttributesTable();
                PopulateDisplay();
            }

        }
        #endregion

        #region Display

        /// <summary>
        /// Rebuilds the preview: resets the picture box to page size and background, sorts elements
        /// by layer, creates one WinForms control per element (plus a border picture box for
        /// textboxes), wires click, drag and hover handlers, and highlights the selection.
        /// </summary>
        public void PopulateDisplay()
        {
            // Controls.Clear only detaches the old controls. Their MouseDown handlers read the
            // control's Name when they fire, not when they were attached. Renaming them to "null"
            // means any late event from a removed control finds no matching control, and
            // ControlClickHandler falls back to selecting the page. A click may rebuild twice, on
            // its mouse-down and on its mouse-up, so only the controls detached two rebuilds ago
            // are disposed here.
            foreach (Control C in picbxPageDisplay.Controls)
            {
                C.Name = "null";
            }
            // The picture box carries the page's selection ID as its name.
            picbxPageDisplay.Name = Page.SelectionID;
            DetachedPreviewControls.Enqueue(picbxPageDisplay.Controls.Cast<Control>().ToList());
            picbxPageDisplay.Controls.Clear();
            if (DetachedPreviewControls.Count > 2)
            {
                DetachedPreviewControls.Dequeue().ForEach(C => C.Dispose());
            }

            if (Page.ParentContainer.Type == CustomPageContainerType.HMI)
            {
                // In HMI containers the preview is 2 px narrower and 1 px shorter than the page.
                // Example: an 800x480 page shows as 798x479.
                picbxPageDisplay.Width = Page.Width - 2;
                picbxPageDisplay.Height = Page.Height - 1;
            }
            else
            {
                // Standard containers show the page at its exact size.
                picbxPageDisplay.Width = Page.Width;
                picbxPageDisplay.Height = Page.Height;
            }
            picbxPageDisplay.BackColor = Page.BackgroundColor;
            // A page without a background image clears the picture box image.
            picbxPageDisplay.Image = Page.BackgroundImage?.Image;
            // Keeps the picture box behind its sibling controls in the container panel.
            picbxPageDisplay.SendToBack();

            // Sorts the page's own element list by active-state layer, ascending; elements without
            // an active state count as layer 0. Equal layers may change order because List.Sort is
            // not stable.
            Page.Elements.Sort(
                delegate(CustomPageElement x, CustomPageElement y)
                {
                    // Uses CompareTo on ints, so lower layers come first and are added, and pushed
                    // to the back, first.
                    return (x.ActiveState == null ? 0 : x.ActiveState.AttributeSet.Layer).CompareTo(y.ActiveState == null ? 0 : y.ActiveState.AttributeSet.Layer);
                }
            );

            // Collects the controls that get the selection highlight once all are created.
            List<Control> ControlsToHighlight = new List<Control>();
            foreach (CustomPageElement Element in Page.Elements)
            {
                if (Element.ActiveState == null)
                {
                    // Elements without an active state have no attributes to draw and are skipped.
                    continue;
                }
                CustomPageElementAttributeSet SelectedElementAttributeSet = Element.ActiveState.AttributeSet;
                Control NewControl = null;
                Control NewBorderControl = null;

                #region Initialize Control
                // Each type maps to a control; its Name is the element's SelectionID so
                // Controls.Find and ControlClickHandler can find it later.
                switch (Element.Type)
                {
                    // Undefined elements are not drawn.
                    case ControlType.Undefined: continue;
                    case ControlType.Label:
                        Label NewLabel = new Label();
                        NewLabel.Name = Element.SelectionID;
                        // Label, Indicator, Button, TextBox and Grid get a data-link tooltip on
                        // hover; the four special button types do not.
                        NewLabel.MouseHover += (sender, e) => DataLinkedElementMouseHover(Element);
                        NewControl = NewLabel;
                        break;
                    case ControlType.Indicator:
                        PictureBox NewIndicator = new PictureBox();
                        NewIndicator.Name = Element.SelectionID;
                        NewIndicator.MouseHover += (sender, e) => DataLinkedElementMouseHover(Element);
                        NewControl = NewIndicator;
                        break;
                    case ControlType.Button:
                        Button NewButton = new Button();
                        NewButton.Name = Element.SelectionID;
                        NewButton.MouseHover += (sender, e) => DataLinkedElementMouseHover(Element);
                        NewControl = NewButton;
                        break;
                    case ControlType.TextBox:
                        TextBox NewTextbox = new TextBox();
                        NewTextbox.Name = Element.SelectionID;
                        // AutoSize is off so the textbox takes the element's height, and it is
                        // read-only so the preview cannot be typed into.
                        NewTextbox.AutoSize = false;
                        NewTextbox.ReadOnly = true;
                        if (SelectedElementAttributeSet.MaskCharacter != '\0')
                        {
                            // '\0' means no mask; any other character is shown in place of typed
                            // text.
                            NewTextbox.PasswordChar = SelectedElementAttributeSet.MaskCharacter;
                        }
                        NewTextbox.MouseHover += (sender, e) => DataLinkedElementMouseHover(Element);
                        NewControl = NewTextbox;
                        // The border box is named with BorderSelectionID; clicks on it select the
                        // textbox through the suffix stripping in SetElementSelection.
                        PictureBox NewBorderPictureBox = new PictureBox();
                        NewBorderPictureBox.Name = Element.BorderSelectionID;
                        NewBorderPictureBox.MouseHover += (sender, e) => DataLinkedElementMouseHover(Element);
                        NewBorderControl = NewBorderPictureBox;
                        break;
                    case ControlType.Grid:
                        PictureBox NewGrid = new PictureBox();
                        NewGrid.Name = Element.SelectionID;
                        NewGrid.MouseHover += (sender, e) => DataLinkedElementMouseHover(Element);
                        NewControl = NewGrid;
                        break;
                    case ControlType.ConnectButton:
                        Button NewConnectButton = new Button();
                        NewConnectButton.Name = Element.SelectionID;
                        NewControl = NewConnectButton;
                        break;
                    case ControlType.CommitButton:
                        Button NewCommitButton = new Button();
                        NewCommitButton.Name = Element.SelectionID;
                        NewControl = NewCommitButton;
                        break;
                    case ControlType.RevertButton:
                        Button NewRevertButton = new Button();
                        NewRevertButton.Name = Element.SelectionID;
                        NewControl = NewRevertButton;
                        break;
                    case ControlType.NavigationButton:
                        Button NewNavigationButton = new Button();
                        NewNavigationButton.Name = Element.SelectionID;
                        NewControl = NewNavigationButton;
                        break;
                }
                #endregion

                // Controls without a border box are sized here; textboxes are sized in the border
                // block below, where the style decides their inner bounds.
                if (NewBorderControl == null)
                {
                    NewControl.Width = SelectedElementAttributeSet.Width;
                    NewControl.Height = SelectedElementAttributeSet.Height;
                    // Location comes from GetAlignmentAdjustedLocation, which is given the
                    // control's size.
                    NewControl.Location = SelectedElementAttributeSet.GetAlignmentAdjustedLocation(NewControl.Width, NewControl.Height);
                }

                NewControl.Visible = SelectedElementAttributeSet.Visible;
                // Preview textboxes are always disabled; other controls follow ControlEnabled.
                NewControl.Enabled = (SelectedElementAttributeSet.ControlEnabled) && (!(Element.Type == ControlType.TextBox));

                if (SelectedElementAttributeSet.HasTextAttributes)
                {
                    // Shows the unevaluated text, since no device data is read in the editor.
                    NewControl.Text = SelectedElementAttributeSet.LinkedText.UnevaluatedTextOutput;
                }
                if (SelectedElementAttributeSet.HasTextStyleAttributes)
                {
                    NewControl.ForeColor = SelectedElementAttributeSet.TextColor;
                    // Font size is in pixels, matching the form's own pixel-unit fonts.
                    NewControl.Font = new System.Drawing.Font(SelectedElementAttributeSet.Font, (float)(SelectedElementAttributeSet.FontSize), System.Drawing.GraphicsUnit.Pixel);
                    // Text alignment is converted to the alignment type each control class uses;
                    // an Indicator or Grid picture box has none.
                    if (NewControl is Label)
                    {
                        ((Label)NewControl).TextAlign = Utilities.ContentAlignmentFromAlignment(Element.ActiveState.AttributeSet.TextAlignment);
                    }
                    else if (NewControl is TextBox)
                    {
                        ((TextBox)NewControl).TextAlign = Utilities.HorizontalAlignmentFromAlignment(Element.ActiveState.AttributeSet.TextAlignment);
                    }
                    else if (NewControl is Button)
                    {
                        ((Button)NewControl).TextAlign = Utilities.ContentAlignmentFromAlignment(Element.ActiveState.AttributeSet.TextAlignment);
                    }
                }
                if (SelectedElementAttributeSet.HasBackgroundColorAttributes)
                {
                    try
                    {
                        // Setting BackColor throws for colors a control cannot show, such as a
                        // transparent color on a control without transparent-background support.
                        NewControl.BackColor = SelectedElementAttributeSet.BackgroundColor;
                    }
                    catch (Exception E)
                    {
                        // The model is reset to white, the grid rebuilt, and the user told which
                        // element was affected.
                        SelectedElementAttributeSet.BackgroundColor = Color.White;
                        PopulateElementDynamicAttributesTable();
                        NewControl.BackColor = SelectedElementAttributeSet.BackgroundColor;
                        FlexibleMessageBox.Show(this, "Unsupported background color for " + Element.Name + ": " + E.Message + "\nBackground color reset to white.", "Unsupported Color", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                if (SelectedElementAttributeSet.HasBackgroundImageAttributes)
                {
                    // Stretched so the image fills the element's bounds.
                    NewControl.BackgroundImage = SelectedElementAttributeSet.BackgroundImage.Image;
                    NewControl.BackgroundImageLayout = ImageLayout.Stretch;
                }
                if (SelectedElementAttributeSet.HasBorderAttributes)
                {
                    switch (SelectedElementAttributeSet.BorderStyle)
                    {
                        // Default gives the control's native look: a 3D textbox border and a
                        // standard button.
                        case BorderStyle.Default:
                            if (NewControl is TextBox)
                            {
                                ((TextBox)NewControl).BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                            }
                            else if (NewControl is Button)
                            {
                                ((Button)NewControl).FlatStyle = FlatStyle.Standard;
                            }
                            break;
                        // Any other style removes the native border (Popup for buttons) so
                        // DrawBorder can paint the chosen style.
                        default:
                            if (NewControl is TextBox)
                            {
                                ((TextBox)NewControl).BorderStyle = System.Windows.Forms.BorderStyle.None;
                            }
                            else if (NewControl is Button)
                            {
                                ((Button)NewControl).FlatStyle = FlatStyle.Popup;
                            }
                            break;
                    }
                    if (NewBorderControl != null)
                    {
                        switch (SelectedElementAttributeSet.BorderStyle)
                        {
                            // A textbox with Default style fills the element's full bounds, like
                            // any other control.
                            case BorderStyle.Default:
                                NewControl.Width = SelectedElementAttributeSet.Width;
                                NewControl.Height = SelectedElementAttributeSet.Height;
                                NewControl.Location = SelectedElementAttributeSet.GetAlignmentAdjustedLocation(NewControl.Width, NewControl.Height);
                                break;
                            default:
                                // With a drawn border the inner textbox is shrunk by thickness and
                                // padding and placed using text height and text alignment, inside
                                // the border box that holds the element's full bounds.
                                NewControl.Width = Utilities.GetBorderedControlWidth(SelectedElementAttributeSet.Width, SelectedElementAttributeSet.BorderThickness, SelectedElementAttributeSet.Padding);
                                NewControl.Height = Utilities.GetBorderedControlHeight(SelectedElementAttributeSet.Height, SelectedElementAttributeSet.GetTextHeight(), SelectedElementAttributeSet.BorderThickness, SelectedElementAttributeSet.Padding);
                                NewControl.Location = Utilities.GetBorderedControlLocation(SelectedElementAttributeSet.GetAlignmentAdjustedLocation(NewControl.Width, NewControl.Height), SelectedElementAttributeSet.Height, NewControl.Height, SelectedElementAttributeSet.TextAlignment, SelectedElementAttributeSet.BorderThickness, SelectedElementAttributeSet.Padding);
                                break;
                        }
                        // The border box always covers the element's full width, height and
                        // aligned location.
                        NewBorderControl.Width = SelectedElementAttributeSet.Width;
                        NewBorderControl.Height = SelectedElementAttributeSet.Height;
                        NewBorderControl.Location = SelectedElementAttributeSet.GetAlignmentAdjustedLocation(NewBorderControl.Width, NewBorderControl.Height);

                        NewBorderControl.Visible = SelectedElementAttributeSet.Visible;
                        // The border box follows ControlEnabled, unlike the always-disabled
                        // textbox inside it.
                        NewBorderControl.Enabled = SelectedElementAttributeSet.ControlEnabled;

                        if (SelectedElementAttributeSet.HasBackgroundColorAttributes)
                        {
                            // The border box repeats the background so the gap around the inner
                            // textbox matches.
                            NewBorderControl.BackColor = SelectedElementAttributeSet.BackgroundColor;
                        }
                        if (SelectedElementAttributeSet.HasBackgroundImageAttributes)
                        {
                            NewBorderControl.BackgroundImage = SelectedElementAttributeSet.BackgroundImage.Image;
                            NewBorderControl.BackgroundImageLayout = ImageLayout.Stretch;
                        }
                    }
                    
                    // A textbox's border is painted on its border box; any other control paints
                    // its border on itself.
                    if ((NewBorderControl != null) && (Element.Type == ControlType.TextBox))
                    {
                        NewBorderControl.Paint += (sender, p) => DrawBorder(sender, p, Element);
                    }
                    else
                    {
                        NewControl.Paint += (sender, p) => DrawBorder(sender, p, Element);
                    }
                }

                // e.Location is relative to the control; ControlClickHandler converts it to
                // picture-box coordinates.
                NewControl.MouseDown += (sender, e) => ControlClickHandler(NewControl.Name, e.Button, e.Location);
                // Releasing the mouse writes any drag or resize back to the selected elements'
                // attribute sets.
                NewControl.MouseUp += (sender, e) => UpdatePositionAndSizeOfElements();

                if (NewBorderControl != null)
                {
                    // Border boxes get the same click and release handlers as their textbox.
                    NewBorderControl.MouseDown += (sender, e) => ControlClickHandler(NewBorderControl.Name, e.Button, e.Location);
                    NewBorderControl.MouseUp += (sender, e) => UpdatePositionAndSizeOfElements();
                }

                if (NewBorderControl != null)
                {
                    picbxPageDisplay.Controls.Add(NewBorderControl);
                    // SetChildIndex 0 moves the control to the front; since elements arrive in
                    // ascending layer order, higher layers end up on top.
                    picbxPageDisplay.Controls.SetChildIndex(NewBorderControl, 0);
                }
                picbxPageDisplay.Controls.Add(NewControl);
                // Added after its border box and moved to the front, so the textbox sits above its
                // own border box.
                picbxPageDisplay.Controls.SetChildIndex(NewControl, 0);

                if (SelectedElements.Contains(Element))
                {
                    if (NewBorderControl != null)
                    {
                        // A textbox is highlighted through its border box, which holds the full
                        // element bounds.
                        ControlsToHighlight.Add(NewBorderControl);
                    }
                    else
                    {
                        ControlsToHighlight.Add(NewControl);
                    }
                }
            }

            List<Control> AllResizerControls = new List<Control>();
            foreach (CustomPageElement Element in SelectedElements)
            {
                // Looks up the freshly created controls by name; a skipped element yields null and
                // is left out.
                Control mainControl = picbxPageDisplay.Controls.Find(Element.SelectionID, true).FirstOrDefault();
                if (mainControl != null)
                {
                    AllResizerControls.Add(mainControl);
                }
                Control borderControl = picbxPageDisplay.Controls.Find(Element.BorderSelectionID, true).FirstOrDefault();
                if (borderControl != null)
                {
                    AllResizerControls.Add(borderControl);
                }
            }
            foreach (Control c in AllResizerControls)
            {
                // Each selected control, and a textbox's border box, is passed to
                // ControlMoverOrResizer.Init together with the full list of selected controls.
                ControlMoverOrResizer.Init(c, AllResizerControls);
            }

            if (PageSelected)
            {
                // The page highlight is drawn on the picture box itself.
                ControlsToHighlight.Add(picbxPageDisplay);
            }
            else
            {
                // When the page is not selected its highlight handler is removed and the box
                // repainted without it.
                picbxPageDisplay.Paint -= DrawHighlight;
                picbxPageDisplay.Invalidate();
            }
            foreach (Control C in ControlsToHighlight)
            {
                // Highlighted controls are enabled, so a selected textbox or disabled element is
                // enabled in the preview while selected.
                C.Enabled = true;
                C.Paint -= DrawHighlight;
                // Removing before adding keeps exactly one highlight handler even if this control
                // already had one.
                C.Paint += DrawHighlight;
                C.Invalidate();
            }

        }

        /// <summary>
        /// Selects or unselects the page if no element is currently under the cursor.
        /// </summary>
        private void picbxPageDisplay_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Mouse hit an element
            foreach (Control C in picbxPageDisplay.Controls)
            {
                // Child bounds are the client size placed at the child's location, in picture-box
                // coordinates.
                Rectangle controlBounds = C.ClientRectangle;
                controlBounds.X = C.Location.X;
                controlBounds.Y = C.Location.Y;

                // The loop runs front to back because index 0 is the frontmost child, and it
                // handles clicks inside a child's bounds that still reach the picture box, such as
                // over a hidden element.
                if (controlBounds.Contains(e.Location))
                {
                    Point controlLocationRelativeToClick = new Point();
                    controlLocationRelativeToClick.X = e.Location.X - C.Location.X;
                    controlLocationRelativeToClick.Y = e.Location.Y - C.Location.Y;
                    // The click is passed on relative to that child's origin, as its own MouseDown
                    // would have done.
                    ControlClickHandler(C.Name, e.Button, controlLocationRelativeToClick);

                    return;
                }
            }
            // Mouse hit nothing, select selection page if not already selected
            SetElementSelection(Page.SelectionID);

            // Right-clicking empty page space offers only Paste.
            if (e.Button == MouseButtons.Right)
            {
                tsmiCopyElement.Visible = false;
                tsmiPasteElement.Visible = true;
                // Paste is enabled only after an element has been copied.
                tsmiPasteElement.Enabled = (WorkspaceManager.CopiedCustomPageElement != null);
                tsmiDeleteElement.Visible = false;

                // Stored in picture-box coordinates; tsmiPasteElement_Click places every state of
                // the pasted element here.
                PasteLocation = e.Location;
                mnuElementRightClick.Show(this.picbxPageDisplay, e.Location);
            }
        }

        /// <summary>
        /// Selects or unselects a control if it is under the cursor, or sets the page to be selected and deselects other controls if there are none under the cursor.
        /// Opens up the right click menu if the right mouse button is pressed.
        /// </summary>
        private void ControlClickHandler(string ControlName, MouseButtons ClickButton, Point ClickLocation_ControlOrigin)
        {
            // Stale controls were renamed "null" and match nothing, so a late event from them
            // selects the page.
            Control[] PrimaryControlArray = picbxPageDisplay.Controls.Find(ControlName, true);
            if (PrimaryControlArray.Count() == 0)
            {
                SetElementSelection(Page.SelectionID);
                return;
            }

            Control PrimaryControl = PrimaryControlArray[0];
            Point PrimaryControlLocation = PrimaryControl.Location;

            Point ClickLocation_ControlContainerOrigin = new Point();
            // Converts the click to picture-box coordinates. Example: control at (50, 40) and
            // click at (5, 7) give (55, 47).
            ClickLocation_ControlContainerOrigin.X = PrimaryControl.Location.X + ClickLocation_ControlOrigin.X;
            ClickLocation_ControlContainerOrigin.Y = PrimaryControl.Location.Y + ClickLocation_ControlOrigin.Y;

            List<ElementControlPair> ElementsThatHit = new List<ElementControlPair>();
            // Every child under that point is collected, not only the one that received the event.
            foreach (Control C in picbxPageDisplay.Controls)
            {
                Rectangle controlContainerContainsMousePosition = C.ClientRectangle;
                controlContainerContainsMousePosition.X = C.Location.X;
                controlContainerContainsMousePosition.Y = C.Location.Y;

                if (controlContainerContainsMousePosition.Contains(ClickLocation_ControlContainerOrigin))
                {
                    // A child maps to its element by SelectionID or, for textbox borders, by
                    // BorderSelectionID.
                    CustomPageElement E = Page.Elements.Find(PE => ((PE.SelectionID == C.Name) || (PE.BorderSelectionID == C.Name)));
                    if (E != null)
                    {
                        ElementsThatHit.Add(new ElementControlPair(E, C));
                    }
                }
            }

            string ElementNameToSelect = PrimaryControl.Name;

            // Get max layer element's control
            if (ElementsThatHit.Count > 0)
            {
                // Sorted by active-state layer, highest first. Example: layers 1 and 3 under the
                // cursor select the layer-3 control.
                ElementsThatHit.Sort((x, y) => y.ElementRef.ActiveState.AttributeSet.Layer.CompareTo(x.ElementRef.ActiveState.AttributeSet.Layer));
                ElementNameToSelect = ElementsThatHit[0].ControlRef.Name;
            }

            if (Control.ModifierKeys == Keys.Shift)
            {
            }
            else if ((Control.ModifierKeys == Keys.Control) && (!(ClickButton == MouseButtons.Right)))
            {
                // Ctrl with the left button toggles the element in the multi-selection; ctrl with
                // a right click selects normally.
                AddOrRemoveElementSelection(ElementNameToSelect);
            }
            else
            {
                // Any other click replaces the selection with the hit element.
                SetElementSelection(ElementNameToSelect);
            }

            // The selection rebuilt the preview, so the control is found again by name among the
            // new controls.
            PrimaryControlArray = picbxPageDisplay.Controls.Find(ElementNameToSelect, true);
            if (PrimaryControlArray.Count() == 0)
            {
                // If it is gone the page is selected instead.
                SetElementSelection(Page.SelectionID);
                return;
            }

            PrimaryControl = PrimaryControlArray[0];
            if (ClickButton == MouseButtons.Right)
            {
                // An element right-click offers Copy and Delete but not Paste.
                tsmiCopyElement.Visible = true;
                tsmiPasteElement.Visible = false;
                tsmiDeleteElement.Visible = true;

                Point RightClickLocation = new Point();
                // Converts the click to the selected control's own coordinates so the menu opens
                // under the cursor. Example: first hit at (50, 40), click (5, 7), selected control
                // at (45, 30) gives (10, 17).
                RightClickLocation.X = PrimaryControlLocation.X - PrimaryControl.Location.X + ClickLocation_ControlOrigin.X;
                RightClickLocation.Y = PrimaryControlLocation.Y - PrimaryControl.Location.Y + ClickLocation_ControlOrigin.Y;
                mnuElementRightClick.Show(PrimaryControl, RightClickLocation);
            }
        }

        /// <summary>
        /// Updates the X,Y and Width,Height of the selected elements to match that of their controls if they differ.
        /// </summary>
        private void UpdatePositionAndSizeOfElements()
        {

            // Each selected element is compared with its live control after a possible move or
            // resize.
            foreach (CustomPageElement SelectedElement in SelectedElements)
            {
                // Finds the control by SelectionID; for textboxes this is the inner textbox, not
                // the border box.
                Control SelectedElementControl = picbxPageDisplay.Controls.Find(SelectedElement.SelectionID, true).FirstOrDefault();
                CustomPageElementAttributeSet ElementAttributeSet = SelectedElement.ActiveState.AttributeSet;

                // Starts from the bounds the model currently describes, as PopulateDisplay would
                // place them.
                int UpdatedWidth = ElementAttributeSet.Width;
                int UpdatedHeight = ElementAttributeSet.Height;
                Point UpdatedLocation = ElementAttributeSet.GetAlignmentAdjustedLocation(UpdatedWidth, UpdatedHeight);
                // For bordered textboxes the expected bounds are recomputed exactly as
                // PopulateDisplay sized the inner textbox.
                Control SelectedElementControlBorder = picbxPageDisplay.Controls.Find(SelectedElement.BorderSelectionID, true).FirstOrDefault();
                if (SelectedElementControlBorder != null)
                {
                    switch (SelectedElement.ActiveState.AttributeSet.BorderStyle)
                    {
                        case BorderStyle.Default:
                            UpdatedWidth = ElementAttributeSet.Width;
                            UpdatedHeight = ElementAttributeSet.Height;
                            UpdatedLocation = ElementAttributeSet.GetAlignmentAdjustedLocation(UpdatedWidth, UpdatedHeight);
                            break;
                        default:
                            UpdatedWidth = Utilities.GetBorderedControlWidth(ElementAttributeSet.Width, ElementAttributeSet.BorderThickness, ElementAttributeSet.Padding);
                            UpdatedHeight = Utilities.GetBorderedControlHeight(ElementAttributeSet.Height, ElementAttributeSet.GetTextHeight(), ElementAttributeSet.BorderThickness, ElementAttributeSet.Padding);
                            UpdatedLocation = Utilities.GetBorderedControlLocation(ElementAttributeSet.GetAlignmentAdjustedLocation(UpdatedWidth, UpdatedHeight), ElementAttributeSet.Height, UpdatedHeight, ElementAttributeSet.TextAlignment, ElementAttributeSet.BorderThickness, ElementAttributeSet.Padding);
                            break;
                    }
                }

                // The control's live size and location after dragging.
                int ControlWidth = SelectedElementControl.Width;
                int ControlHeight = SelectedElementControl.Height;
                Point ControlLocation = new Point(SelectedElementControl.Location.X, SelectedElementControl.Location.Y);

                // Size and left-edge changes in pixels. Left-aligned elements use these as
                // measured.
                int WidthDelta = ControlWidth - UpdatedWidth;
                int X1Delta = ControlLocation.X - UpdatedLocation.X;
                if (WidthDelta != 0)
                {
                    switch (ElementAttributeSet.Alignment)
                    {
                        case Alignment.TopCenter:
                        case Alignment.MiddleCenter:
                        case Alignment.BottomCenter:
                            // For center alignments, a left-edge drag (width grows by exactly as
                            // much as the left edge moved) halves the shift; a right-edge drag
                            // shifts by half the growth. Example: width +20 with left edge -20
                            // gives -10; width +20 with left edge unmoved gives +10.
                            if (WidthDelta == -X1Delta)
                            {
                                X1Delta = -WidthDelta / 2;
                            }
                            else if (X1Delta == 0)
                            {
                                X1Delta = WidthDelta / 2;
                            }
                            // Then adds the difference between the control's new center and
                            // Location_X plus that shift.
                            X1Delta += ((ControlLocation.X + (ControlWidth / 2)) - (ElementAttributeSet.Location_X + X1Delta));
                            break;
                        case Alignment.TopRight:
                        case Alignment.MiddleRight:
                        case Alignment.BottomRight:
                            // For right alignments, a left-edge drag leaves LocationX unchanged,
                            // while a right-edge drag adds the full width change. Example: width
                            // +20 with left edge -20 gives 0; left edge unmoved gives +20.
                            if (WidthDelta == -X1Delta)
                            {
                                X1Delta = 0;
                            }
                            else if (X1Delta == 0)
                            {
                                X1Delta = WidthDelta;
                            }
                            break;
                    }
                }
                
                // Vertical handling mirrors the horizontal: top alignments keep the measured
                // shift.
                int HeightDelta = ControlHeight - UpdatedHeight;
                int Y1Delta = ControlLocation.Y - UpdatedLocation.Y;
                if (HeightDelta != 0)
                {
                    switch (ElementAttributeSet.Alignment)
                    {
                        case Alignment.MiddleLeft:
                        case Alignment.MiddleCenter:
                        case Alignment.MiddleRight:
                            if (HeightDelta == -Y1Delta)
                            {
                                // Middle alignments halve the shift the same way as center
                                // alignments horizontally, then correct against Location_Y.
                                Y1Delta = -HeightDelta / 2;
                            }
                            else if (Y1Delta == 0)
                            {
                                Y1Delta = HeightDelta / 2;
                            }
                            Y1Delta += ((ControlLocation.Y + (ControlHeight / 2)) - (ElementAttributeSet.Location_Y + Y1Delta));
                            break;
                        case Alignment.BottomLeft:
                        case Alignment.BottomCenter:
                        case Alignment.BottomRight:
                            if (HeightDelta == -Y1Delta)
                            {
                                // Bottom alignments: a top-edge drag leaves LocationY unchanged, a
                                // bottom-edge drag adds the full height change.
                                Y1Delta = 0;
                            }
                            else if (Y1Delta == 0)
                            {
                                Y1Delta = HeightDelta;
                            }
                            break;
                    }
                }

                List<CustomPageElementAttributeSet> SelectedAttributeSets = new List<CustomPageElementAttributeSet>();
                // Drag results go to all states when applying to all states, otherwise only the
                // active state.
                if (ApplyChangesToAllStates)
                {
                    foreach (CustomPageElementState ElementState in SelectedElement.States)
                    {
                        SelectedAttributeSets.Add(ElementState.AttributeSet);
                    }
                }
                else
                {
                    SelectedAttributeSets.Add(SelectedElement.ActiveState.AttributeSet);
                }

                // Changes are written only if the control lies fully inside the page. Example:
                // page width 800, control at x 750 with width 100 ends at 850, so nothing is
                // stored and the rebuild moves the control back.
                if ((ControlLocation.X >= 0) && (ControlLocation.X + ControlWidth <= Page.Width) && (ControlLocation.Y >= 0) && (ControlLocation.Y + ControlHeight <= Page.Height))
                {
                    foreach (CustomPageElementAttributeSet SelectedAttributeSet in SelectedAttributeSets)
                    {
                        if (WidthDelta != 0)
                        {
                            // Deltas are added, not assigned, so every state moves and resizes by
                            // the same amount from its own values.
                            SelectedAttributeSet.Width += WidthDelta;
                        }
                        if (HeightDelta != 0)
                        {
                            SelectedAttributeSet.Height += HeightDelta;
                        }
                        if (X1Delta != 0)
                        {
                            SelectedAttributeSet.LocationX += X1Delta;

                        }
                        if (Y1Delta != 0)
                        {
                            SelectedAttributeSet.LocationY += Y1Delta;
                        }
                    }
                    
                }
            }
            // The grid and preview are rebuilt even when nothing changed, which also replaces the
            // dragged controls with fresh ones.
            PopulateElementDynamicAttributesTable();
            PopulateDisplay();
        }

        /// <summary>
        /// Draws the borders around controls based on the element's attributes.
        /// </summary>
        private void DrawBorder(object sender, PaintEventArgs p, CustomPageElement Element)
        {
            // The attributes are read at paint time, so the border always follows the current
            // active state.
            Control C = (Control)sender;
            Color color = Element.ActiveState.AttributeSet.BorderColor;
            ButtonBorderStyle style = Utilities.ButtonBorderStyleFromBorderStyle(Element.ActiveState.AttributeSet.BorderStyle);
            int width = Element.ActiveState.AttributeSet.BorderThickness;

            // Nothing is drawn for zero thickness or a style that maps to ButtonBorderStyle.None.
            if ((width > 0) && (style != ButtonBorderStyle.None))
            {
                // All four sides use the same color, width and style, inside the control's client
                // area.
                ControlPaint.DrawBorder(p.Graphics, C.ClientRectangle, color, width, style, color, width, style, color, width, style, color, width, style);
            }
        }

        private void DrawHighlight(object sender, PaintEventArgs p)
        {
            // The selection highlight is a fixed 3 px solid DodgerBlue border inside the client
            // area.
            Control C = (Control)sender;
            Color color = Color.DodgerBlue;
            ButtonBorderStyle style = ButtonBorderStyle.Solid;
            int width = 3;
            ControlPaint.DrawBorder(p.Graphics, C.ClientRectangle, color, width, style, color, width, style, color, width, style, color, width, style);
        }

        private void DataLinkedElementMouseHover(CustomPageElement DataLinkedElement)
        {
            // short.MaxValue keeps the tooltip up for 32767 ms, about 33 seconds.
            TT.AutoPopDelay = short.MaxValue;
            string ToolTipText = "";

            if (DataLinkedElement.ActiveState.AttributeSet.HasTextAttributes)
            {
                // Input IDs in the text expression are replaced with the description and short
                // link ID, or the short ID alone when there is no description.
                string ToolTipExpression = DataLinkedElement.ActiveState.AttributeSet.LinkedText.TextExpression;
                foreach (DataElementLink I in DataLinkedElement.ActiveState.AttributeSet.LinkedText.Inputs)
                {
                    // Inputs with no data element stay as their raw ID.
                    if (I.DataElement != null)
                    {
                        ToolTipExpression = ToolTipExpression.Replace(DataLinkedElement.ActiveState.AttributeSet.LinkedText.GetInputID(I), (string.IsNullOrEmpty(I.DataElement.Description) ? I.ShortLinkID : "(" + I.DataElement.Description + "|" + I.ShortLinkID + ")"));
                    }
                }
                // Each section ends with a newline; the device name at the end does not.
                ToolTipText += "Text: " + ToolTipExpression + "\n";
            }

            if (DataLinkedElement.ActiveState.AttributeSet.HasButtonAttributes)
            {
                ToolTipText += "Operations:\n";
                for (int I = 0; I < DataLinkedElement.ActiveState.AttributeSet.ButtonOperation.Outputs.Count; I++)
                {
                    DataElementLink Output = DataLinkedElement.ActiveState.AttributeSet.ButtonOperation.Outputs[I];
                    // Unresolved outputs are labelled O0, O1 and so on by index.
                    string OutputID = string.Format("O{0}", I);
                    if (Output.DataElement != null)
                    {
                        OutputID = (string.IsNullOrEmpty(Output.DataElement.Description) ? Output.ShortLinkID : "(" + Output.DataElement.Description + "|" + Output.ShortLinkID + ")");
                    }

                    string OperationString = DataLinkedElement.ActiveState.AttributeSet.ButtonOperation.Operations[I];
                    // Button operations may use only the ButtonPressed tag, which is replaced by
                    // its description.
                    List<UserEnvironmentInput> UserInputs = new List<UserEnvironmentInput>() { UserEnvironmentInput.ButtonPressed };
                    foreach (UserEnvironmentInput U in UserInputs)
                    {
                        OperationString = OperationString.Replace(Utilities.GetUserEnvironmentInputTag(U), Utilities.GetUserEnvironmentInputTagDescription(U));
                    }
                    foreach (DataElementLink I2 in DataLinkedElement.ActiveState.AttributeSet.ButtonOperation.Inputs)
                    {
                        if (I2.DataElement != null)
                        {
                            OperationString = OperationString.Replace(DataLinkedElement.ActiveState.AttributeSet.ButtonOperation.GetInputID(I2), (string.IsNullOrEmpty(I2.DataElement.Description) ? I2.ShortLinkID : "(" + I2.DataElement.Description + "|" + I2.ShortLinkID + ")"));
                        }
                    }

                    // Example line: " 0: OUT = expr", one line per output index.
                    ToolTipText += string.Format(" {0}: {1} = {2}\n", I, OutputID, OperationString);
                }
            }

            if (DataLinkedElement.ActiveState.AttributeSet.HasTextboxAttributes)
            {
                ToolTipText += "Operations:\n";
                for (int I = 0; I < DataLinkedElement.ActiveState.AttributeSet.TextboxOperation.Outputs.Count; I++)
                {
                    DataElementLink Output = DataLinkedElement.ActiveState.AttributeSet.TextboxOperation.Outputs[I];
                    string OutputID = string.Format("O{0}", I);
                    if (Output.DataElement != null)
                    {
                        OutputID = (string.IsNullOrEmpty(Output.DataElement.Description) ? Output.ShortLinkID : "(" + Output.DataElement.Description + "|" + Output.ShortLinkID + ")");
                    }

                    string OperationString = DataLinkedElement.ActiveState.AttributeSet.TextboxOperation.Operations[I];
                    // Textbox operations replace the manual-input tag instead.
                    List<UserEnvironmentInput> UserInputs = new List<UserEnvironmentInput>() { UserEnvironmentInput.ManualTextboxInput };
                    foreach (UserEnvironmentInput U in UserInputs)
                    {
                        OperationString = OperationString.Replace(Utilities.GetUserEnvironmentInputTag(U), Utilities.GetUserEnvironmentInputTagDescription(U));
                    }
                    foreach (DataElementLink I2 in DataLinkedElement.ActiveState.AttributeSet.TextboxOperation.Inputs)
                    {
                        if (I2.DataElement != null)
                        {
                            OperationString = OperationString.Replace(DataLinkedElement.ActiveState.AttributeSet.TextboxOperation.GetInputID(I2), (string.IsNullOrEmpty(I2.DataElement.Description) ? I2.ShortLinkID : "(" + I2.DataElement.Description + "|" + I2.ShortLinkID + ")"));
                        }
                    }

                    // Outputs and operations are read at the same index, one line per output.
                    ToolTipText += string.Format(" {0}: {1} = {2}\n", I, OutputID, OperationString);
                }
            }

            if (DataLinkedElement.ActiveState.AttributeSet.HasGridAttributes)
            {
                ToolTipText += "Operations:\n";
                for (int I = 0; I < DataLinkedElement.ActiveState.AttributeSet.GridOperation.Outputs.Count; I++)
                {
                    DataElementLink Output = DataLinkedElement.ActiveState.AttributeSet.GridOperation.Outputs[I];
                    string OutputID = string.Format("O{0}", I);
                    if (Output.DataElement != null)
                    {
                        OutputID = (string.IsNullOrEmpty(Output.DataElement.Description) ? Output.ShortLinkID : "(" + Output.DataElement.Description + "|" + Output.ShortLinkID + ")");
                    }

                    string OperationString = DataLinkedElement.ActiveState.AttributeSet.GridOperation.Operations[I];
                    // Grid operations replace both grid-hit coordinate tags.
                    List<UserEnvironmentInput> UserInputs = new List<UserEnvironmentInput>() { UserEnvironmentInput.GridHitX, UserEnvironmentInput.GridHitY };
                    foreach (UserEnvironmentInput U in UserInputs)
                    {
                        OperationString = OperationString.Replace(Utilities.GetUserEnvironmentInputTag(U), Utilities.GetUserEnvironmentInputTagDescription(U));
                    }
                    foreach (DataElementLink I2 in DataLinkedElement.ActiveState.AttributeSet.GridOperation.Inputs)
                    {
                        if (I2.DataElement != null)
                        {
                            OperationString = OperationString.Replace(DataLinkedElement.ActiveState.AttributeSet.GridOperation.GetInputID(I2), (string.IsNullOrEmpty(I2.DataElement.Description) ? I2.ShortLinkID : "(" + I2.DataElement.Description + "|" + I2.ShortLinkID + ")"));
                        }
                    }

                    // Same line format as button and textbox operations.
                    ToolTipText += string.Format(" {0}: {1} = {2}\n", I, OutputID, OperationString);
                }
            }

            if (DataLinkedElement.ActiveState.AttributeSet.HasDeviceLinkAttributes)
            {
                if (DataLinkedElement.ActiveState.AttributeSet.LinkedDevice != null)
                {
                    // Appended directly after any operation text.
                    ToolTipText += DataLinkedElement.ActiveState.AttributeSet.LinkedDevice.Name;
                }
            }

            List<Control> controls = new List<Control>();
            controls.AddRange(picbxPageDisplay.Controls.OfType<Control>());
            // The tooltip goes on the first control whose name is the element's main or border ID.
            TT.SetToolTip(controls.Find(C => ((C.Name == DataLinkedElement.SelectionID) || (C.Name == DataLinkedElement.BorderSelectionID))), ToolTipText);
        }
        #endregion

        #region Right Click Menu
        private void btnInsertElement_Click(object sender, EventArgs e)
        {
            string ElementName;
            // Finds the first unused "Element N", starting at 1. Example: with "Element 1" and
            // "Element 3" present the new name is "Element 2".
            int I = 1;
            while (true)
            {
                ElementName = string.Format("Element {0}", I);
                I++;

                if (Page.Elements.Find(PE => PE.Name == ElementName) == null)
                {
                    break;
                }
            }
            // New elements are always Buttons; the type can be changed in the static grid.
            CustomPageElement NewElement = new CustomPageElement(Page, ElementName, ControlType.Button);
            Page.Elements.Add(NewElement);

            // The picker is rebuilt before selecting, so the new ID is one of its items and the
            // selection runs through its change handler.
            PopulateElementSelectionCombobox();
            SetElementSelection(NewElement.SelectionID);
        }

        private void btnDeleteElement_Click(object sender, EventArgs e)
        {
            if (SelectedElements.Count > 0)
            {
                // Removes every selected element from the page at once.
                Page.Elements.RemoveAll(E => (SelectedElements.Contains(E)));

                PopulateElementSelectionCombobox();
                // After deletion the page is selected, which rebuilds the grids and preview.
                SetElementSelection(Page.SelectionID);
            }
        }

        private void tsmiCopyElement_Click(object sender, EventArgs e)
        {
            if (SingleElementSelection)
            {
                // Stores a reference, not a snapshot; paste serializes the element at paste time,
                // so later edits to it before pasting are included.
                WorkspaceManager.CopiedCustomPageElement = SelectedSingleElement;
            }
        }

        private void tsmiPasteElement_Click(object sender, EventArgs e)
        {
            if (WorkspaceManager.CopiedCustomPageElement != null)
            {
                string NewName = WorkspaceManager.CopiedCustomPageElement.Name;
                int I = 0;
                while (true)
                {
                    // Tries "Name - Copy", then "Name - Copy 1", "Name - Copy 2", and so on, until
                    // no element on this page has the name.
                    NewName = WorkspaceManager.CopiedCustomPageElement.Name + " - Copy" + (I > 0 ? string.Format(" {0}", I) : "");
                    I++;
                    if (Page.Elements.Find(PE => (PE.Name == NewName)) == null)
                    {
                        break;
                    }
                }

                CustomPageElement PastedElement = new CustomPageElement(Page, NewName, WorkspaceManager.CopiedCustomPageElement.Type);
                // The copy gets the source element's attributes by generating its XML and loading
                // it into the new element with the project's file version, device manager and
                // image manager.
                PastedElement.LoadAttributesFromXML(WorkspaceManager.CopiedCustomPageElement.GenerateXML(), WorkspaceManager.ProjectManager.FileManager.CurrentKSPVersion, WorkspaceManager.ProjectManager.DeviceManager, WorkspaceManager.ProjectManager.FileManager.ImageManager);
                // Assigned again after loading, so the unique name is what remains whatever the
                // load sets.
                PastedElement.Name = NewName;

                foreach (CustomPageElementState State in PastedElement.States)
                {
                    // Every state is placed at the right-click point, overwriting the copied
                    // locations.
                    State.AttributeSet.LocationX = PasteLocation.X;
                    State.AttributeSet.LocationY = PasteLocation.Y;
                }

                if (Page.ParentContainer.ParentDevice != null)
                {
                    foreach (DataElementLink L in PastedElement.AllDataLinks)
                    {
                        // On a page owned by a device, every data link of the paste is rebound to
                        // that device by name.
                        L.DeviceName = Page.ParentContainer.ParentDevice.Name;
                    }
                }

                Page.Elements.Add(PastedElement);

                PopulateElementSelectionCombobox();
                // Selecting by the new ID after rebuilding the picker refreshes grids and preview
                // with the paste selected.
                SetElementSelection(PastedElement.SelectionID);
            }
        }

        private void tsmiDeleteElement_Click(object sender, EventArgs e)
        {
            // Removes all selected elements, exactly like the minus button, but without checking
            // the selection count first.
            Page.Elements.RemoveAll(E => SelectedElements.Contains(E));

            PopulateElementSelectionCombobox();
            SetElementSelection(Page.SelectionID);
        }
        #endregion

        private void frmCustomPageConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is allowed unless the test below cancels it.
            e.Cancel = false;
            // When the main MDI form closes and the workspace still holds a node reference to this
            // form, closing is cancelled.
            if ((e.CloseReason == CloseReason.MdiFormClosing) && (WorkspaceManager.FormHasWorkspaceNodeReference(this)))
            {
                e.Cancel = true;
                return;
            }
            
            // Any other close removes this form from the workspace's form references.
            WorkspaceManager.RemoveFormRef(this);
        }
    }
}
