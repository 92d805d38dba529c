/*
 * Shows the project's data trace collections in a grid, lets the user edit a private working copy
 * of them, and writes a fresh copy back to the project only when Update passes validation. The
 * constructor copies the project's collections, fills the grid and then shows the form modally.
 * Every edit changes the working copy and then rebuilds the whole grid from it. The linked row
 * classes map each rebuilt grid row back to its collection or element. PendingChanges records
 * unsaved edits, colours the Update button and drives the prompt on closing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cyotek.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// Class for the Form to interact/create Data Trace Collections and their underlying data.
    /// </summary>
    public class frmDataTraceConfig : KnightForm
    {
        /// <summary>
        /// Class used to link data groups together for easier processing.
        /// </summary>
        public class CollectionLinkedRowGroup
        {
            /// <summary>
            /// Header row of the collection; only its Name and Size cells stay editable after the
            /// grid is filled.
            /// </summary>
            public DataGridViewRow HeaderRow        = null;
            /// <summary>
            /// Rows for this collection's elements, in the same order as
            /// TraceCollection.TraceElements.
            /// </summary>
            public List<TraceElementLinkedRow> ElementRows = null;
            public DataTraceCollection TraceCollection = null;

            /// <summary>
            /// Constructor for CollectionLinkedRowGroup.
            /// </summary>
            /// <param name="HeaderRow">DataGridViewRow that holds the header information.</param>
            /// <param name="ElementRows">List holding TraceElementLinkedRow classes.</param>
            /// <param name="TraceCollection">DataTraceCollection this class is being used for.</param>
            public CollectionLinkedRowGroup(DataGridViewRow HeaderRow, List<TraceElementLinkedRow> ElementRows, DataTraceCollection TraceCollection)
            {
                this.HeaderRow = HeaderRow;
                this.ElementRows = ElementRows;
                this.TraceCollection = TraceCollection;
            }
        }

        /// <summary>
        /// Class used to link up a row in a DataGridView with a DataTraceElement.
        /// </summary>
        public class TraceElementLinkedRow
        {
            /// <summary>
            /// Grid row that shows TraceElement; it is rebuilt on every repopulate, so links older
            /// than the last rebuild point at rows no longer in the grid.
            /// </summary>
            public DataGridViewRow Row = null;
            public DataTraceElement TraceElement = null;

            /// <summary>
            /// Constructor for TraceElementLinkedRow.
            /// </summary>
            /// <param name="Row">DataGridViewRow that holds the various parameters.</param>
            /// <param name="TraceElement">DataTraceElement this class is being used for.</param>
            public TraceElementLinkedRow(DataGridViewRow Row, DataTraceElement TraceElement)
            {
                this.Row = Row;
                this.TraceElement = TraceElement;
            }
        }

        /// <summary>
        /// Enum that defines the index of the DataGridView for referenced columns.
        /// </summary>
        private enum ColumnIndex : int
        {
            /// <summary>
            /// Values must match the order in which InitializeDataTraceConfigTable adds the
            /// columns, since cells are indexed by position.
            /// </summary>
            Name = 0,
            Size = 1,
            DataLink = 2,
            TraceColor = 3,
            KeyDescription = 4,
        }

        private ContextMenuStrip mnuRowHeaderRightClick;
        private ToolStripMenuItem tsmiRemoveRow;
        private ToolStripMenuItem tsmiMoveUpRow;
        private ToolStripMenuItem tsmiMoveDownRow;
        private TableLayoutPanel tlpMainContainer;
        private DataGridView dgvDataTraceConfig;
        private FlowLayoutPanel flpButtons;
        private Button btnAddTraceCollection;
        private Button btnUpdateStructures;
        private Button btnReset;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Working copy edited by the form; the project's own list is replaced only in
        /// btnUpdateStructures_Click.
        /// </summary>
        private List<DataTraceCollection> TraceCollections = new List<DataTraceCollection>();
        /// <summary>
        /// One group per collection, rebuilt together with the grid; used to find the collection
        /// behind a header row.
        /// </summary>
        private List<CollectionLinkedRowGroup> CollectionLinkedRowGroups = new List<CollectionLinkedRowGroup>();
        private bool ChangesPending = false;
        public bool PendingChanges
        {
            get 
            {
                return ChangesPending;
            }
            set
            {
                ChangesPending = value;
                // Yellow on the Update button shows there are edits not yet applied to the
                // project.
                btnUpdateStructures.BackColor = ChangesPending ? Color.Yellow : Color.Transparent;
            }
        }
        /// <summary>
        /// Flat list of element rows across all collections, so any clicked or edited row can be
        /// matched to its element; header rows are never in it.
        /// </summary>
        private List<TraceElementLinkedRow> ClickRows = new List<TraceElementLinkedRow>();
        /// <summary>
        /// Collection whose header row was last right-clicked; the context menu handlers act on it.
        /// </summary>
        private DataTraceCollection HeaderSelectedCollection = null;

        /// <summary>
        /// Constructor for the form.
        /// </summary>
        /// <param name="WorkspaceManager">WorkspaceManager managing the current workspace this form belongs to.</param>
        public frmDataTraceConfig(WorkspaceManager WorkspaceManager)
            : base(WorkspaceManager)
        {
            InitializeComponent();

            InitializeDataTraceConfigTable();

            Utilities.SetFormStartPosition(this, WorkspaceManager.MainForm);

            // The form is modal, so the constructor does not return until the form closes.
            this.ShowDialog();
        }

        private void frmDataTraceConfig_Resize(object sender, EventArgs e)
        {
            // Makes the button row taller while the button panel's horizontal scrollbar is
            // visible, so the scrollbar does not cover the buttons.
            tlpMainContainer.RowStyles[1].Height = (flpButtons.HorizontalScroll.Visible ? 46 : 28);
        }

        /// <summary>
        /// Function that initializes trace configuration table.
        /// </summary>
        private void InitializeDataTraceConfigTable()
        {
            dgvDataTraceConfig.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;

            // Clearing first lets Reset and Update call this method again without adding the
            // columns twice.
            dgvDataTraceConfig.Columns.Clear();

            DataGridViewTextBoxColumn NameColumn = new DataGridViewTextBoxColumn()
            {
                Name = "Name",
                Width = 150,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            dgvDataTraceConfig.Columns.Add(NameColumn);

            DataGridViewTextBoxColumn SizeColumn = new DataGridViewTextBoxColumn()
            {
                Name = "Size",
                Width = 35,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            dgvDataTraceConfig.Columns.Add(SizeColumn);

            DataGridViewTextBoxColumn DataLinkColumn = new DataGridViewTextBoxColumn()
            {
                Name = "Data Link",
                Width = 200,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = true
            };
            DataLinkColumn.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            dgvDataTraceConfig.Columns.Add(DataLinkColumn);

            DataGridViewTextBoxColumn TraceColorColumn = new DataGridViewTextBoxColumn()
            {
                Name = "Trace Color",
                Width = 80,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = true
            };
            dgvDataTraceConfig.Columns.Add(TraceColorColumn);

            DataGridViewTextBoxColumn KeyDescriptionColumn = new DataGridViewTextBoxColumn()
            {
                Name = "Key Description",
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            dgvDataTraceConfig.Columns.Add(KeyDescriptionColumn);

            // Works on a copy so that edits, and Reset, never touch the project's collections
            // until Update.
            TraceCollections = CreateTraceCollectionsCopy(WorkspaceManager.ProjectManager.DataTraceCollections);

            PopulateDataTraceConfigTable();

            // Filling the grid raises CellValueChanged and can set the flag, so it is cleared
            // after the grid is filled.
            PendingChanges = false;
        }

        /// <summary>
        /// Function that takes an existing list of Data Trace Collections and creates a copy.
        /// </summary>
        /// <param name="CollectionsToCopy">List of Data Trace Collections to copy.</param>
        private List<DataTraceCollection> CreateTraceCollectionsCopy(List<DataTraceCollection> CollectionsToCopy)
        {
            List<DataTraceCollection> ReturnCollections = new List<DataTraceCollection>();

            // Builds new collections and elements so the copy shares no objects with the source;
            // an empty source gives an empty list.
            foreach (DataTraceCollection Collection in CollectionsToCopy)
            {
                DataTraceCollection CollectionToSave = new DataTraceCollection(Collection.Name);

                foreach (DataTraceElement Element in Collection.TraceElements)
                {
                    // The new element is parented to the new collection, not to the source
                    // collection.
                    DataTraceElement ElementToSave = new DataTraceElement(CollectionToSave, WorkspaceManager.ProjectManager.DeviceManager);

                    // A fresh link is rebuilt from the source link's XMLID instead of reusing the
                    // source link object.
                    ElementToSave.DataLink = new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, Element.DataLink.XMLID);

                    ElementToSave.TraceColor = Element.TraceColor;

                    ElementToSave.Description_File = Element.Description_File;

                    CollectionToSave.TraceElements.Add(ElementToSave);
                }

                ReturnCollections.Add(CollectionToSave);
            }

            return ReturnCollections;
        }

        /// <summary>
        /// Function that populates the Data Trace Configuration table.
        /// </summary>
        private void PopulateDataTraceConfigTable()
        {
            // The groups and ClickRows refer to the rows being cleared, so they are emptied before
            // being rebuilt with the new rows.
            CollectionLinkedRowGroups.Clear();

            ClickRows.Clear();

            dgvDataTraceConfig.Rows.Clear();

            foreach (DataTraceCollection Collection in TraceCollections)
            {
                int HeaderRowIndex = dgvDataTraceConfig.Rows.Add(new DataGridViewRow());

                DataGridViewRow HeaderRow = dgvDataTraceConfig.Rows[HeaderRowIndex];

                HeaderRow.Cells[(int)ColumnIndex.Name].Value = Collection.Name;

                HeaderRow.Cells[(int)ColumnIndex.Size].Value = Collection.Size.ToString();

                // Cells from Data Link onward are locked and greyed on header rows, leaving only
                // the collection's Name and Size editable.
                for (int i = 2; i < HeaderRow.Cells.Count; i++)
                {
                    HeaderRow.Cells[i].ReadOnly = true;

                    HeaderRow.Cells[i].Style.BackColor = Color.LightGray;
                }

                List<TraceElementLinkedRow> ElementRows = new List<TraceElementLinkedRow>();

                foreach (DataTraceElement TraceElement in Collection.TraceElements)
                {
                    int ElementRowIndex = dgvDataTraceConfig.Rows.Add(new DataGridViewRow());

                    DataGridViewRow ElementRow = dgvDataTraceConfig.Rows[ElementRowIndex];

                    // Element names are derived as "collection:index" and are read-only, so
                    // renaming a collection and rebuilding updates all of them.
                    ElementRow.Cells[(int)ColumnIndex.Name].Value = $"{TraceElement.ParentCollection.Name}:{TraceElement.Index}";

                    // Locks the Name and Size cells of element rows; an element is edited only
                    // through Data Link, Trace Color and Key Description.
                    for (int i = 0; i < 2; i++)
                    {
                        ElementRow.Cells[i].ReadOnly = true;
                        ElementRow.Cells[i].Style.BackColor = Color.LightGray;
                    }

                    // Shows the link ID alone when no description is available, otherwise the ID
                    // and description on two lines, which the wrapping column displays.
                    ElementRow.Cells[(int)ColumnIndex.DataLink].Value = string.IsNullOrEmpty(TraceElement.DataLink.DataElement?.Description) ? 
                         TraceElement.DataLink.LinkID : 
                         TraceElement.DataLink.LinkID + "\n" + TraceElement.DataLink.DataElement.Description;

                    // A red cell marks an element whose link has no data element, which Update
                    // refuses to apply.
                    if (TraceElement.DataLink.DataElement == null)
                    {
                        ElementRow.Cells[(int)ColumnIndex.DataLink].Style.BackColor = Color.Red;
                    }

                    // The colour is shown only as the cell background; the cell has no text.
                    ElementRow.Cells[(int)ColumnIndex.TraceColor].Style.BackColor = TraceElement.TraceColor;

                    ElementRow.Cells[(int)ColumnIndex.KeyDescription].Value = TraceElement.Description_File;

                    TraceElementLinkedRow LinkedRow = new TraceElementLinkedRow(
                        ElementRow, TraceElement);

                    ElementRows.Add(LinkedRow);

                    ClickRows.Add(LinkedRow);
                }

                CollectionLinkedRowGroups.Add(new CollectionLinkedRowGroup(HeaderRow, ElementRows, Collection));
            }

            // Mono starts editing the first cell as its row is added (EditOnEnter), before its value
            // is set: the edit is dropped so that leaving the cell does not write it back empty
            dgvDataTraceConfig.CancelEdit();
            // Clears any selection left by the rebuild.
            Utilities.DeselectAllCells(dgvDataTraceConfig);
        }

        private void dgvDataTraceConfig_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                // Only element rows are found here; a click on a header row or an unmatched row
                // does nothing.
                DataTraceElement TraceElement = ClickRows.Find(LR => LR.Row == dgvDataTraceConfig.Rows[e.RowIndex])?.TraceElement;

                if (TraceElement != null)
                {
                    Utilities.DeselectAllCells(dgvDataTraceConfig);

                    if (e.ColumnIndex == (int)ColumnIndex.DataLink)
                    {
                        // Data Link and Trace Color are read-only columns, so they are edited
                        // through dialogs opened from a click instead of in the cell.
                        frmDataElementSelector Selector = new frmDataElementSelector(WorkspaceManager.ProjectManager.DeviceManager, TraceElement.DataLink);

                        DialogResult Result = Selector.ShowDialog();

                        if (Result == DialogResult.OK)
                        {
                            TraceElement.DataLink = Selector.SelectedDataLink;

                            PendingChanges = true;

                            // Rebuilding replaces every row, but the row count and order are
                            // unchanged, so e.RowIndex still points at the same element.
                            PopulateDataTraceConfigTable();

                            // The read-only Name cell becomes current, keeping focus on the edited
                            // row without starting an edit.
                            dgvDataTraceConfig.CurrentCell = dgvDataTraceConfig.Rows[e.RowIndex].Cells[(int)ColumnIndex.Name];
                        }
                        else
                        {
                            Utilities.DeselectAllCells(dgvDataTraceConfig);
                        }
                    }
                    else if (e.ColumnIndex == (int)ColumnIndex.TraceColor)
                    {
                        ColorPickerDialog Dlg = new ColorPickerDialog()
                        {
                            Color = TraceElement.TraceColor
                        };

                        DialogResult Result = Dlg.ShowDialog();

                        if (Result == DialogResult.OK)
                        {
                            // The chosen colour goes to the working copy only; the grid shows it
                            // after the rebuild.
                            TraceElement.TraceColor = Dlg.Color;

                            PendingChanges = true;

                            PopulateDataTraceConfigTable();

                            dgvDataTraceConfig.CurrentCell = dgvDataTraceConfig.Rows[e.RowIndex].Cells[(int)ColumnIndex.Name];
                        }
                        else
                        {
                            Utilities.DeselectAllCells(dgvDataTraceConfig);
                        }
                    }
                }
            }
        }

        private void dgvDataTraceConfig_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // The row is looked up both as a header and as an element row; at most one lookup
            // finds a match, and header rows are handled first.
            DataTraceCollection TraceCollection = CollectionLinkedRowGroups.Find(CLRG => CLRG.HeaderRow == dgvDataTraceConfig.Rows[e.RowIndex])?.TraceCollection;
            DataTraceElement TraceElement = ClickRows.Find(LR => LR.Row == dgvDataTraceConfig.Rows[e.RowIndex])?.TraceElement;

            if (TraceCollection != null)
            {
                if (e.ColumnIndex == (int)ColumnIndex.Name)
                {
                    // An emptied cell reads as null and is treated as an empty name, which Update
                    // later rejects.
                    string NewName = dgvDataTraceConfig[e.ColumnIndex, e.RowIndex].Value == null ? "" : dgvDataTraceConfig[e.ColumnIndex, e.RowIndex].Value.ToString();

                    // Only a change from clean to dirty is computed here, so an edit that restores
                    // an old value does not clear an earlier pending change.
                    if (!PendingChanges)
                    {
                        PendingChanges = TraceCollection.Name != NewName;
                    }

                    TraceCollection.Name = NewName;

                    // Rebuilds so the element rows pick up the new collection name in their
                    // "collection:index" labels.
                    PopulateDataTraceConfigTable();
                }
                else if (e.ColumnIndex == (int)ColumnIndex.Size)
                {
                    string NewSize = dgvDataTraceConfig[e.ColumnIndex, e.RowIndex].Value == null ? "" : dgvDataTraceConfig[e.ColumnIndex, e.RowIndex].Value.ToString();

                    if (int.TryParse(NewSize, out int NewValue))
                    {
                        // Sizes below 1 are refused by writing the current size back into the
                        // cell; text that does not parse is refused the same way further down.
                        if (NewValue < 1)
                        {
                            dgvDataTraceConfig[e.ColumnIndex, e.RowIndex].Value = TraceCollection.Size.ToString();
                        }
                        else
                        {
                            if (!PendingChanges)
                            {
                                PendingChanges = TraceCollection.Size != NewValue;
                            }

                            if (NewValue < TraceCollection.Size)
                            {
                                // Shrinking trims from the end; for example a size of 2 on 5
                                // elements removes 3 elements starting at index 2.
                                TraceCollection.TraceElements.RemoveRange(NewValue, TraceCollection.TraceElements.Count - NewValue);
                            }
                            else if (NewValue > TraceCollection.Size)
                            {
                                // Growth appends blank elements until Size reaches the new value,
                                // so this loop depends on Size counting the elements added here.
                                while (TraceCollection.Size < NewValue)
                                {
                                    // New elements have no data element yet, so they show red and
                                    // block Update until each is linked.
                                    TraceCollection.TraceElements.Add(new DataTraceElement(TraceCollection, WorkspaceManager.ProjectManager.DeviceManager));
                                }
                            }

                            PopulateDataTraceConfigTable();
                        }
                    }
                    else
                    {
                        dgvDataTraceConfig[e.ColumnIndex, e.RowIndex].Value = TraceCollection.Size.ToString();
                    }
                }
            }
            else if (TraceElement != null)
            {
                // On element rows only the Key Description cell is handled here; the other element
                // columns are read-only or edited through dialogs.
                if (e.ColumnIndex == (int)ColumnIndex.KeyDescription)
                {
                    string NewDescription = dgvDataTraceConfig[e.ColumnIndex, e.RowIndex].Value == null ? "" : dgvDataTraceConfig[e.ColumnIndex, e.RowIndex].Value.ToString();

                    if (!PendingChanges)
                    {
                        PendingChanges = TraceElement.Description_File != NewDescription;
                    }

                    TraceElement.Description_File = NewDescription;

                    PopulateDataTraceConfigTable();
                }
            }
        }

        private void dgvDataStructsConfig_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Only right-clicks on a collection header row open the menu; element rows are
                // ignored.
                HeaderSelectedCollection = CollectionLinkedRowGroups.Find(CLRG => CLRG.HeaderRow == dgvDataTraceConfig.Rows[e.RowIndex])?.TraceCollection;

                if (HeaderSelectedCollection != null)
                {
                    // Selects the header's read-only Data Link cell so the chosen collection is
                    // highlighted without entering edit mode.
                    dgvDataTraceConfig.CurrentCell = CollectionLinkedRowGroups.Find(CLRG => CLRG.TraceCollection == HeaderSelectedCollection).HeaderRow.Cells[(int)ColumnIndex.DataLink];

                    // Move Up is disabled for the first collection and Move Down for the last, so
                    // the move handlers never get an index outside the list.
                    tsmiMoveUpRow.Enabled = HeaderSelectedCollection != TraceCollections.First();

                    tsmiMoveDownRow.Enabled = HeaderSelectedCollection != TraceCollections.Last();

                    // The row header's rectangle plus the click offset inside it gives the menu
                    // position in grid coordinates.
                    Rectangle Rect = dgvDataTraceConfig.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);

                    mnuRowHeaderRightClick.Show(dgvDataTraceConfig, new Point(Rect.X + e.X, Rect.Y + e.Y));
                }
            }
        }

        private void tsmiMoveUpRow_Click(object sender, EventArgs e)
        {
            // The target index is taken before removal; for [A,B,C] moving C gives 1, and after
            // removal inserting at 1 yields [A,C,B].
            int MoveIndex = TraceCollections.IndexOf(HeaderSelectedCollection) - 1;

            TraceCollections.Remove(HeaderSelectedCollection);

            TraceCollections.Insert(MoveIndex, HeaderSelectedCollection);

            PopulateDataTraceConfigTable();

            PendingChanges = true;

            // The rebuild made new row objects, so the moved collection's header is found again by
            // its collection to reselect it.
            dgvDataTraceConfig.CurrentCell = CollectionLinkedRowGroups.Find(CLRG => CLRG.TraceCollection == HeaderSelectedCollection).HeaderRow.Cells[(int)ColumnIndex.DataLink];
        }

        private void tsmiMoveDownRow_Click(object sender, EventArgs e)
        {
            // The target index is taken before removal, so it lands after the next item; for
            // [A,B,C] moving A gives 1, and [B,C] with A inserted at 1 yields [B,A,C].
            int MoveIndex = TraceCollections.IndexOf(HeaderSelectedCollection) + 1;

            TraceCollections.Remove(HeaderSelectedCollection);

            TraceCollections.Insert(MoveIndex, HeaderSelectedCollection);

            PopulateDataTraceConfigTable();

            PendingChanges = true;

            dgvDataTraceConfig.CurrentCell = CollectionLinkedRowGroups.Find(CLRG => CLRG.TraceCollection == HeaderSelectedCollection).HeaderRow.Cells[(int)ColumnIndex.DataLink];
        }

        private void tsmiRemoveRow_Click(object sender, EventArgs e)
        {
            // Removes the whole collection with all its elements from the working copy; the
            // project is unaffected until Update.
            TraceCollections.Remove(HeaderSelectedCollection);

            PopulateDataTraceConfigTable();

            PendingChanges = true;
        }

        private void btnAddTraceCollection_Click(object sender, EventArgs e)
        {
            // A new collection starts unnamed with one unlinked element, so it must be named and
            // linked before Update will accept it.
            DataTraceCollection NewCollection = new DataTraceCollection("");

            NewCollection.TraceElements.Add(new DataTraceElement(NewCollection, WorkspaceManager.ProjectManager.DeviceManager));

            TraceCollections.Add(NewCollection);

            PopulateDataTraceConfigTable();

            PendingChanges = true;
        }

        private void btnResetChanges_Click(object sender, EventArgs e)
        {
            // Discards all edits by copying the project's collections again; this also clears
            // PendingChanges.
            InitializeDataTraceConfigTable();
        }

        private void btnUpdateStructures_Click(object sender, EventArgs e)
        {
            // Validation runs before anything is written: first unnamed collections, then
            // duplicate names and missing links in each collection, and the first failure cancels
            // the whole update.
            if (TraceCollections.FindAll(TC => string.IsNullOrEmpty(TC.Name)).Count > 0)
            {
                FlexibleMessageBox.Show(this, "Unnamed collection in table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White, false);
            }
            else
            {
                foreach (DataTraceCollection Collection in TraceCollections)
                {
                    // A name found more than once in the list is a duplicate; with names A, B, A
                    // the check fails on the first A.
                    if (TraceCollections.FindAll(TC => TC.Name == Collection.Name).Count > 1)
                    {
                        FlexibleMessageBox.Show(this, "Duplicate collection name in table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White, false);

                        return;
                    }

                    if (Collection.TraceElements.FindAll(TE => TE.DataLink.DataElement == null).Count > 0)
                    {
                        FlexibleMessageBox.Show(this, "Missing Data Link in table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error, Color.White, false);

                        return;
                    }
                }

                // Stores a fresh copy so later edits in this form do not reach the objects now
                // held by the project.
                WorkspaceManager.ProjectManager.DataTraceCollections = CreateTraceCollectionsCopy(TraceCollections);

                // Reloads from the new project state, which rebuilds the grid and clears
                // PendingChanges.
                InitializeDataTraceConfigTable();
            }
        }

        private void frmDataTraceConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (PendingChanges)
            {
                // Only Knight-level users are asked about pending changes; other users close
                // without a prompt and the edits are lost.
                if (WorkspaceManager.UserLevel == AccessLevel.Knight)
                {
                    DialogResult Result = FlexibleMessageBox.Show(this, "Close without applying pending changes?", "Pending Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, Color.White, false);

                    switch (Result)
                    {
                        case DialogResult.Yes:
                            break;
                        case DialogResult.No:
                            // Cancelling the close keeps the form open with the working copy
                            // unchanged.
                            e.Cancel = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container that owns the context menu, then lets the base form dispose
            // the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls: a one-column layout with the grid filling the top row and a
        /// fixed-height button row below. It also wires the grid, menu, button, closing and resize
        /// events. The grid disallows adding and deleting rows and starts editing as soon as a cell
        /// is entered.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this.mnuRowHeaderRightClick = new ContextMenuStrip(this.components);
            this.tsmiRemoveRow = new ToolStripMenuItem();
            this.tsmiMoveUpRow = new ToolStripMenuItem();
            this.tsmiMoveDownRow = new ToolStripMenuItem();
            this.tlpMainContainer = new TableLayoutPanel();
            this.dgvDataTraceConfig = new DataGridView();
            this.flpButtons = new FlowLayoutPanel();
            this.btnUpdateStructures = new Button();
            this.btnReset = new Button();
            this.btnAddTraceCollection = new Button();
            this.mnuRowHeaderRightClick.SuspendLayout();
            this.tlpMainContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDataTraceConfig)).BeginInit();
            this.flpButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuRowHeaderRightClick
            // 
            this.mnuRowHeaderRightClick.Items.AddRange(new ToolStripItem[] {
            this.tsmiRemoveRow,
            this.tsmiMoveUpRow,
            this.tsmiMoveDownRow});
            this.mnuRowHeaderRightClick.Name = "mnuRowHeaderRightClick";
            this.mnuRowHeaderRightClick.Size = new Size(139, 70);
            // 
            // tsmiRemoveRow
            // 
            this.tsmiRemoveRow.Name = "tsmiRemoveRow";
            this.tsmiRemoveRow.Size = new Size(138, 22);
            this.tsmiRemoveRow.Text = "Remove";
            this.tsmiRemoveRow.Click += new EventHandler(this.tsmiRemoveRow_Click);
            // 
            // tsmiMoveUpRow
            // 
            this.tsmiMoveUpRow.Name = "tsmiMoveUpRow";
            this.tsmiMoveUpRow.Size = new Size(138, 22);
            this.tsmiMoveUpRow.Text = "Move Up";
            this.tsmiMoveUpRow.Click += new EventHandler(this.tsmiMoveUpRow_Click);
            // 
            // tsmiMoveDownRow
            // 
            this.tsmiMoveDownRow.Name = "tsmiMoveDownRow";
            this.tsmiMoveDownRow.Size = new Size(138, 22);
            this.tsmiMoveDownRow.Text = "Move Down";
            this.tsmiMoveDownRow.Click += new EventHandler(this.tsmiMoveDownRow_Click);
            // 
            // tlpMainContainer
            // 
            this.tlpMainContainer.ColumnCount = 1;
            this.tlpMainContainer.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpMainContainer.Controls.Add(this.dgvDataTraceConfig, 0, 0);
            this.tlpMainContainer.Controls.Add(this.flpButtons, 0, 1);
            this.tlpMainContainer.Dock = DockStyle.Fill;
            this.tlpMainContainer.Location = new Point(0, 0);
            this.tlpMainContainer.Margin = new Padding(0);
            this.tlpMainContainer.Name = "tlpMainContainer";
            this.tlpMainContainer.RowCount = 2;
            this.tlpMainContainer.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpMainContainer.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this.tlpMainContainer.Size = new Size(734, 461);
            this.tlpMainContainer.TabIndex = 2;
            // 
            // dgvDataTraceConfig
            // 
            this.dgvDataTraceConfig.AllowUserToAddRows = false;
            this.dgvDataTraceConfig.AllowUserToDeleteRows = false;
            this.dgvDataTraceConfig.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvDataTraceConfig.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Window;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.dgvDataTraceConfig.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvDataTraceConfig.Dock = DockStyle.Fill;
            this.dgvDataTraceConfig.EditMode = DataGridViewEditMode.EditOnEnter;
            this.dgvDataTraceConfig.Location = new Point(2, 0);
            this.dgvDataTraceConfig.Margin = new Padding(2, 0, 2, 0);
            this.dgvDataTraceConfig.MultiSelect = false;
            this.dgvDataTraceConfig.Name = "dgvDataTraceConfig";
            this.dgvDataTraceConfig.RowHeadersWidth = 30;
            this.dgvDataTraceConfig.Size = new Size(730, 433);
            this.dgvDataTraceConfig.TabIndex = 2;
            this.dgvDataTraceConfig.CellClick += new DataGridViewCellEventHandler(this.dgvDataTraceConfig_CellClick);
            this.dgvDataTraceConfig.CellValueChanged += new DataGridViewCellEventHandler(this.dgvDataTraceConfig_CellValueChanged);
            this.dgvDataTraceConfig.RowHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.dgvDataStructsConfig_RowHeaderMouseClick);
            // 
            // flpButtons
            // 
            this.flpButtons.AutoScroll = true;
            this.flpButtons.Controls.Add(this.btnUpdateStructures);
            this.flpButtons.Controls.Add(this.btnReset);
            this.flpButtons.Controls.Add(this.btnAddTraceCollection);
            this.flpButtons.Dock = DockStyle.Fill;
            this.flpButtons.Location = new Point(0, 433);
            this.flpButtons.Margin = new Padding(0);
            this.flpButtons.Name = "flpButtons";
            this.flpButtons.Size = new Size(734, 28);
            this.flpButtons.TabIndex = 3;
            this.flpButtons.WrapContents = false;
            // 
            // btnUpdateStructures
            // 
            this.btnUpdateStructures.Location = new Point(2, 3);
            this.btnUpdateStructures.Margin = new Padding(2, 3, 2, 3);
            this.btnUpdateStructures.Name = "btnUpdateStructures";
            this.btnUpdateStructures.Size = new Size(65, 22);
            this.btnUpdateStructures.TabIndex = 2;
            this.btnUpdateStructures.Text = "Update";
            this.btnUpdateStructures.UseVisualStyleBackColor = true;
            this.btnUpdateStructures.Click += new EventHandler(this.btnUpdateStructures_Click);
            // 
            // btnReset
            // 
            this.btnReset.Location = new Point(71, 3);
            this.btnReset.Margin = new Padding(2, 3, 2, 3);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new Size(65, 22);
            this.btnReset.TabIndex = 3;
            this.btnReset.Text = "Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new EventHandler(this.btnResetChanges_Click);
            // 
            // btnAddTraceCollection
            // 
            this.btnAddTraceCollection.Location = new Point(140, 3);
            this.btnAddTraceCollection.Margin = new Padding(2, 3, 2, 3);
            this.btnAddTraceCollection.Name = "btnAddTraceCollection";
            this.btnAddTraceCollection.Size = new Size(60, 22);
            this.btnAddTraceCollection.TabIndex = 0;
            this.btnAddTraceCollection.Text = "Add";
            this.btnAddTraceCollection.UseVisualStyleBackColor = true;
            this.btnAddTraceCollection.Click += new EventHandler(this.btnAddTraceCollection_Click);
            // 
            // frmDataTraceConfig
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(734, 461);
            this.Controls.Add(this.tlpMainContainer);
            this.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.Margin = new Padding(2, 3, 2, 3);
            this.Name = "frmDataTraceConfig";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Data Trace Configuration";
            this.FormClosing += new FormClosingEventHandler(this.frmDataTraceConfig_FormClosing);
            this.Resize += new EventHandler(this.frmDataTraceConfig_Resize);
            this.mnuRowHeaderRightClick.ResumeLayout(false);
            this.tlpMainContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDataTraceConfig)).EndInit();
            this.flpButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
