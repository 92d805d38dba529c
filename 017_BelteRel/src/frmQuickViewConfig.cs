/*
 * Lets the user edit the project's quick view list as a two-column grid of data link and
 * description, working on a private copy that reaches the project only through Update.
 * Construction copies the project's list, fills the grid and then blocks in ShowDialog until the
 * form closes. Each grid row is paired with its element in a side list, and every edit, move, add
 * or remove changes the copy and then rebuilds the whole grid from it. A shared flag tracks
 * unsaved edits, colors the Update button, and drives the prompt shown on closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static BelteRel.Utilities;

namespace BelteRel
{
    /// <summary>
    /// Modal editor form; all state lives in the working copy and the row links below, and nothing
    /// reaches the project until Update passes its checks.
    /// </summary>
    public class frmQuickViewConfig : KnightForm
    {
        /// <summary>
        /// Working copy of the project's elements; its order is the grid's row order and the order
        /// written back on Update.
        /// </summary>
        private List<QuickViewElement> QuickViewCollection = new List<QuickViewElement>();
        /// <summary>
        /// One entry per grid row, rebuilt on every populate, used to map a clicked row to its
        /// element and an element back to its row.
        /// </summary>
        private List<QuickViewElementLinkedRow> QuickViewElementLinkedRows = new List<QuickViewElementLinkedRow>();

        #region Change Control
        /// <summary>
        /// Backing flag; set it through PendingChanges so the button color stays in step.
        /// </summary>
        private bool ChangesPending = false;
        /// <summary>
        /// Once true, only InitializeQuickViewConfigTable (on open, Reset or a successful Update)
        /// sets it back to false.
        /// </summary>
        public bool PendingChanges
        {
            get => ChangesPending;
            // Setting true turns the Update button yellow; setting false makes it transparent
            // again.
            set
            {
                // update flag
                ChangesPending = value;

                // update button color
                btnUpdateQuickView.BackColor = (ChangesPending) ? Color.Yellow : Color.Transparent;
            }
        }
        #endregion

        #region Context Menu
        // right click element
        private QuickViewElement HeaderSelectedElement = null;
        #endregion

        /// <summary>
        /// The constructor does not return until the dialog closes, because ShowDialog is its last
        /// call; callers get a form that is already closed.
        /// </summary>
        public frmQuickViewConfig(WorkspaceManager WorkspaceManager) : base(WorkspaceManager)
        {
            // visual components
            InitializeComponent();

            // initialize quickview config
            InitializeQuickViewConfigTable();

            // Positions the form relative to the main form before it is shown.
            Utilities.SetFormStartPosition(this, WorkspaceManager.MainForm);

            // open as modal form
            ShowDialog();
        }

        #region Event Handlers
        /// <summary>
        /// Clears the selection the grid applies when it first shows, so no cell starts
        /// highlighted.
        /// </summary>
        private void frmQuickViewConfig_Shown(object sender, EventArgs e)
        {
            Utilities.DeselectAllCells(dgvQuickViewConfig);
        }

        /// <summary>
        /// Row 1 of the layout holds the buttons, which do not wrap and can scroll sideways.
        /// </summary>
        private void frmQuickViewConfig_Resize(object sender, EventArgs e)
        {
            // Grows the button row from 28 to 46 while the horizontal scroll bar is visible, so
            // both the buttons and the bar have room.
            tlpQuickViewConfig.RowStyles[1].Height = (flpQuickViewConfigButtons.HorizontalScroll.Visible) ? 46 : 28;
        }
        #endregion

        #region Initialize / Draw Data Grid Views
        // initialize table
        private void InitializeQuickViewConfigTable()
        {
            // default to dynamic row height
            dgvQuickViewConfig.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;

            // reset data grid view
            dgvQuickViewConfig.Columns.Clear();

            // create data link column
            DataGridViewTextBoxColumn DataLinkColumn = new DataGridViewTextBoxColumn()
            {
                Name = "Data Link",
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Width = 200,
                ReadOnly = true,
            };
            // Wrapping lets the two-line link text (ID, newline, description) show fully, since
            // rows size to all cells.
            DataLinkColumn.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            // Columns must be added in the same order as the ColumnIndex values, which the code
            // uses to index cells.
            dgvQuickViewConfig.Columns.Add(DataLinkColumn);

            // creat description column
            DataGridViewTextBoxColumn DescriptionColumn = new DataGridViewTextBoxColumn()
            {
                Name = "Description",
                SortMode = DataGridViewColumnSortMode.NotSortable,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, // fills remaining available space (only one in table)
            };
            // Description is the only editable column; edits to it reach the element through
            // CellValueChanged.
            dgvQuickViewConfig.Columns.Add(DescriptionColumn);

            // generate copy of current Quick View collection
            QuickViewCollection = CreateQuickViewCollectionCopy(WorkspaceManager.ProjectManager.QuickViewElements);

            // populate quickview config table
            PopulateQuickViewConfigTable();

            // clear any pending changes
            PendingChanges = false;
        }
        #endregion

        #region Quick View Config Data Grid Interaction & Control
        // copy current QuickView form list
        private List<QuickViewElement> CreateQuickViewCollectionCopy(List<QuickViewElement> CollectionToCopy)
        {
            // empty list to populate the copy
            List<QuickViewElement> CollectionCopy = new List<QuickViewElement>();

            // iterate through the current list of quickview elements
            foreach (QuickViewElement ActiveElement in CollectionToCopy)
            {
                // create a copy of the quickview element
                QuickViewElement NewQuickViewElement = new QuickViewElement(QuickViewCollection, WorkspaceManager.ProjectManager.DeviceManager)
                {
                    DataLink = new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, ActiveElement.DataLink.XMLID),
                    Description_File = ActiveElement.Description_File,
                };

                // add the copied element to the collect being returned
                CollectionCopy.Add(NewQuickViewElement);
            }

            // return the list copy
            return CollectionCopy;
        }

        // populate quickview config table
        private void PopulateQuickViewConfigTable()
        {
            // remove all linked data elements
            QuickViewElementLinkedRows.Clear();

            // clear rows in table
            dgvQuickViewConfig.Rows.Clear();

            // iterate through available quickview elements
            foreach (QuickViewElement QuickView in QuickViewCollection)
            {
                // create new row in datagridview
                DataGridViewRow NewRow = dgvQuickViewConfig.Rows[dgvQuickViewConfig.Rows.Add(new DataGridViewRow())];

                // set row cell values
                NewRow.Cells[(int)ColumnIndex.DataLink].Value = ((string.IsNullOrEmpty(QuickView.DataLink.DataElement?.Description)) ? QuickView.DataLink.LinkID : QuickView.DataLink.LinkID + "\n" + QuickView.DataLink.DataElement.Description);
                // A link that resolves to no data element is marked red; Update refuses to save
                // while any such row exists.
                if (QuickView.DataLink.DataElement == null) NewRow.Cells[(int)ColumnIndex.DataLink].Style.BackColor = Color.Red;
                // Setting this value raises CellValueChanged, but the row's link entry is added
                // only after this, so the handler finds no element and marks nothing pending.
                NewRow.Cells[(int)ColumnIndex.Description].Value = QuickView.Description_File;

                // link data element to new row
                QuickViewElementLinkedRows.Add(new QuickViewElementLinkedRow(NewRow, QuickView));
            }

            // Rebuilding the rows can leave a cell selected, so the selection is cleared after
            // every populate.
            Utilities.DeselectAllCells(dgvQuickViewConfig);
        }

        // cell click interactions
        private void dgvQuickViewConfig_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // bail out if the clicked cell is contains a header
            if (e.RowIndex < 0) return;

            // get the selected quickview element
            QuickViewElement ActiveQuickViewElement = QuickViewElementLinkedRows.Find(DLR => DLR.Row == dgvQuickViewConfig.Rows[e.RowIndex]).Element;

            // check for empty linked quickview element
            if (ActiveQuickViewElement != null)
            {
                // handle clicks on the data link element column
                if (e.ColumnIndex == (int)ColumnIndex.DataLink)
                {
                    // open data element selector form
                    frmDataElementSelector DataLinkSelector = new frmDataElementSelector(WorkspaceManager.ProjectManager.DeviceManager, ActiveQuickViewElement.DataLink);

                    // check to see if data link selector was update, apply change, and update table
                    if (DataLinkSelector.ShowDialog() == DialogResult.OK)
                    {
                        // update data link in quick view
                        ActiveQuickViewElement.DataLink = DataLinkSelector.SelectedDataLink;

                        // register changes
                        PendingChanges = true;

                        // update display
                        PopulateQuickViewConfigTable();
                    }
                    else Utilities.DeselectAllCells(dgvQuickViewConfig);
                }
            }
        }

        // cell value changed
        private void dgvQuickViewConfig_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // find link quickview element
            QuickViewElement ActiveQuickViewElement = QuickViewElementLinkedRows.Find(QVELR => QVELR.Row == dgvQuickViewConfig.Rows[e.RowIndex])?.Element;

            // linked element found
            if (ActiveQuickViewElement != null)
            {
                // update the prefix
                if (e.ColumnIndex == (int)ColumnIndex.Description)
                {
                    // extract value of cell
                    string NewDescription = (dgvQuickViewConfig[e.ColumnIndex, e.RowIndex].Value == null) ? "" : dgvQuickViewConfig[e.ColumnIndex, e.RowIndex].Value.ToString();

                    // apply updated element prefix
                    if (!PendingChanges) PendingChanges = (ActiveQuickViewElement.Description_File != NewDescription);
                    // Once PendingChanges is true it is never re-evaluated, so editing a
                    // description back to its old text still leaves changes pending; setting
                    // "Pump" to "Pump" on a clean table leaves the flag false.
                    ActiveQuickViewElement.Description_File = NewDescription;
                }
            }
        }
        #endregion

        #region Right-Click Context Menus
        // right click context menu event
        private void dgvQuickViewConfig_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // display right-click menu
            if (e.Button == MouseButtons.Right)
            {
                // change dgv current cell to match column header (if not already matched)
                dgvQuickViewConfig.CurrentCell = dgvQuickViewConfig.Rows[e.RowIndex].Cells[0];

                // determine which element is being accessed
                HeaderSelectedElement = QuickViewElementLinkedRows.Find(QVELR => QVELR.Row == dgvQuickViewConfig.Rows[e.RowIndex])?.Element;
                // Disabling Move Up on the first element keeps the up handler from computing index
                // -1; with three rows, right-clicking row 0 greys out Move Up only.
                tsmiMoveUpRow.Enabled = !(QuickViewCollection.First() == HeaderSelectedElement);
                // Likewise Move Down is disabled on the last element, so the down handler never
                // inserts past the end.
                tsmiMoveDownRow.Enabled = !(QuickViewCollection.Last() == HeaderSelectedElement);

                // display menu
                Rectangle RectDisplayCoordinates = dgvQuickViewConfig.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                // The menu opens at the click point: the header cell's origin within the grid plus
                // the mouse offset inside that cell.
                mnuRowHeaderRightClick.Show(dgvQuickViewConfig, new Point(RectDisplayCoordinates.X + e.X, RectDisplayCoordinates.Y + e.Y));
            }
        }

        // response for moving row up
        private void tsmiMoveUpRow_Click(object sender, EventArgs e)
        {
            // find new index for configured element
            int NewElementIndex = QuickViewCollection.IndexOf(HeaderSelectedElement) - 1;

            // remove element from collection
            QuickViewCollection.Remove(HeaderSelectedElement);

            // replace element at new index
            QuickViewCollection.Insert(NewElementIndex, HeaderSelectedElement);

            // update displayed table
            PopulateQuickViewConfigTable();

            // show pending changes
            PendingChanges = true;

            // update table data grid selection to match collection update
            dgvQuickViewConfig.CurrentCell = QuickViewElementLinkedRows.Find(QVELR => QVELR.Element == HeaderSelectedElement).Row.Cells[(int)ColumnIndex.DataLink];
        }

        // response for moving row down
        private void tsmiMoveDownRow_Click(object sender, EventArgs e)
        {
            // find new index for configured element
            int NewElementIndex = QuickViewCollection.IndexOf(HeaderSelectedElement) + 1;

            // remove element from collection
            QuickViewCollection.Remove(HeaderSelectedElement);

            // replace element at new index
            QuickViewCollection.Insert(NewElementIndex, HeaderSelectedElement);

            // update displayed table
            PopulateQuickViewConfigTable();

            // show pending changes
            PendingChanges = true;

            // update table data grid selection to match collection update
            dgvQuickViewConfig.CurrentCell = QuickViewElementLinkedRows.Find(QVELR => QVELR.Element == HeaderSelectedElement).Row.Cells[(int)ColumnIndex.DataLink];
        }

        // response for removing header
        private void tsmiRemoveRow_Click(object sender, EventArgs e)
        {
            // remove element from collection
            QuickViewCollection.Remove(HeaderSelectedElement);

            // update displayed table
            PopulateQuickViewConfigTable();

            // show pending changes
            PendingChanges = true;
        }
        #endregion

        #region Button Handlers
        /// <summary>
        /// The new element goes at the end of the list; the user then picks its link by clicking
        /// its Data Link cell.
        /// </summary>
        private void btnAddQuickViewRow_Click(object sender, EventArgs e)
        {
            // add a new element to the QuickView Collection
            QuickViewCollection.Add(new QuickViewElement(QuickViewCollection, WorkspaceManager.ProjectManager.DeviceManager));

            // update quickview config table display
            PopulateQuickViewConfigTable();

            // show pending changes
            PendingChanges = true;
        }

        /// <summary>
        /// Discards all edits by copying the project's list again and rebuilding the grid, which
        /// also clears the pending flag.
        /// </summary>
        private void btnResetChanges_Click(object sender, EventArgs e)
        {
            InitializeQuickViewConfigTable();
        }

        /// <summary>
        /// Validates the whole list before saving: every row needs a resolved data element, and no
        /// two rows may share an XMLID.
        /// </summary>
        private void btnUpdateQuickView_Click(object sender, EventArgs e)
        {
            // check for empty data links
            if (QuickViewCollection.FindAll(QVE => QVE.DataLink.DataElement == null).Count > 0)
            {
                // alert user of missing data link
                FlexibleMessageBox.Show(this, "Missing Data Link in table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error);

                // abort update process
                return;
            }

            // check for duplicate data links
            foreach (QuickViewElement Element in QuickViewCollection)
            {
                // search through quick view collection for duplicates
                if (QuickViewCollection.FindAll(QVE => QVE.DataLink.XMLID == Element.DataLink.XMLID).Count > 1)
                {
                    // alert user of duplicate data link
                    FlexibleMessageBox.Show(this, "Duplicate Data Link in table. Update cancelled.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    // abort update process
                    return;
                }
            }

            // write quickview collection to project manager
            WorkspaceManager.ProjectManager.QuickViewElements = CreateQuickViewCollectionCopy(QuickViewCollection);

            // reinitialize quickview config table
            InitializeQuickViewConfigTable();
        }

        #endregion

        #region Close Form Event Handlers
        /// <summary>
        /// Only prompts when changes are pending and the user level is Knight; all other cases
        /// close without asking.
        /// </summary>
        private void frmQuickViewConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            // bail out if not needed
            if (!PendingChanges) return;

            // non-admin level users skip the pending changes check
            if (WorkspaceManager.UserLevel != AccessLevel.Knight) return;

            // check to see if user wants to leave without applying pending changes
            switch (FlexibleMessageBox.Show(this, "Close without applying pending changes?", "Pending Changes", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                // Yes lets the close go ahead and the working copy is dropped.
                case DialogResult.Yes: return;
                // No cancels the close so the user can press Update.
                case DialogResult.No: e.Cancel = true; break;
            }
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Frees the designer's component container, which owns the context menu, only on an
            // explicit dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base class disposes the form and its child controls.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.mnuRowHeaderRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiRemoveRow = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMoveUpRow = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMoveDownRow = new System.Windows.Forms.ToolStripMenuItem();
            this.tlpQuickViewConfig = new System.Windows.Forms.TableLayoutPanel();
            this.flpQuickViewConfigButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnUpdateQuickView = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnAddQuickViewRow = new System.Windows.Forms.Button();
            this.dgvQuickViewConfig = new System.Windows.Forms.DataGridView();
            this.mnuRowHeaderRightClick.SuspendLayout();
            this.tlpQuickViewConfig.SuspendLayout();
            this.flpQuickViewConfigButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvQuickViewConfig)).BeginInit();
            this.SuspendLayout();
            // 
            // mnuRowHeaderRightClick
            // 
            this.mnuRowHeaderRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiMoveUpRow,
            this.tsmiMoveDownRow,
            this.tsmiRemoveRow});
            this.mnuRowHeaderRightClick.Name = "mnuRowHeaderRightClick";
            this.mnuRowHeaderRightClick.Size = new System.Drawing.Size(181, 92);
            // 
            // tsmiRemoveRow
            // 
            this.tsmiRemoveRow.Name = "tsmiRemoveRow";
            this.tsmiRemoveRow.Size = new System.Drawing.Size(180, 22);
            this.tsmiRemoveRow.Text = "Remove";
            this.tsmiRemoveRow.Click += new System.EventHandler(this.tsmiRemoveRow_Click);
            // 
            // tsmiMoveUpRow
            // 
            this.tsmiMoveUpRow.Name = "tsmiMoveUpRow";
            this.tsmiMoveUpRow.Size = new System.Drawing.Size(180, 22);
            this.tsmiMoveUpRow.Text = "Move Up";
            this.tsmiMoveUpRow.Click += new System.EventHandler(this.tsmiMoveUpRow_Click);
            // 
            // tsmiMoveDownRow
            // 
            this.tsmiMoveDownRow.Name = "tsmiMoveDownRow";
            this.tsmiMoveDownRow.Size = new System.Drawing.Size(180, 22);
            this.tsmiMoveDownRow.Text = "Move Down";
            this.tsmiMoveDownRow.Click += new System.EventHandler(this.tsmiMoveDownRow_Click);
            // 
            // tlpQuickViewConfig
            // 
            this.tlpQuickViewConfig.ColumnCount = 1;
            this.tlpQuickViewConfig.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpQuickViewConfig.Controls.Add(this.flpQuickViewConfigButtons, 0, 1);
            this.tlpQuickViewConfig.Controls.Add(this.dgvQuickViewConfig, 0, 0);
            this.tlpQuickViewConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpQuickViewConfig.Location = new System.Drawing.Point(0, 0);
            this.tlpQuickViewConfig.Margin = new System.Windows.Forms.Padding(0);
            this.tlpQuickViewConfig.Name = "tlpQuickViewConfig";
            this.tlpQuickViewConfig.RowCount = 2;
            this.tlpQuickViewConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpQuickViewConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpQuickViewConfig.Size = new System.Drawing.Size(484, 361);
            this.tlpQuickViewConfig.TabIndex = 2;
            // 
            // flpQuickViewConfigButtons
            // 
            this.flpQuickViewConfigButtons.AutoScroll = true;
            this.tlpQuickViewConfig.SetColumnSpan(this.flpQuickViewConfigButtons, 2);
            this.flpQuickViewConfigButtons.Controls.Add(this.btnUpdateQuickView);
            this.flpQuickViewConfigButtons.Controls.Add(this.btnReset);
            this.flpQuickViewConfigButtons.Controls.Add(this.btnAddQuickViewRow);
            this.flpQuickViewConfigButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpQuickViewConfigButtons.Location = new System.Drawing.Point(0, 333);
            this.flpQuickViewConfigButtons.Margin = new System.Windows.Forms.Padding(0);
            this.flpQuickViewConfigButtons.Name = "flpQuickViewConfigButtons";
            this.flpQuickViewConfigButtons.Size = new System.Drawing.Size(484, 28);
            this.flpQuickViewConfigButtons.TabIndex = 4;
            this.flpQuickViewConfigButtons.WrapContents = false;
            // 
            // btnUpdateQuickView
            // 
            this.btnUpdateQuickView.Location = new System.Drawing.Point(2, 3);
            this.btnUpdateQuickView.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnUpdateQuickView.Name = "btnUpdateQuickView";
            this.btnUpdateQuickView.Size = new System.Drawing.Size(65, 22);
            this.btnUpdateQuickView.TabIndex = 2;
            this.btnUpdateQuickView.Text = "Update";
            this.btnUpdateQuickView.UseVisualStyleBackColor = true;
            this.btnUpdateQuickView.Click += new System.EventHandler(this.btnUpdateQuickView_Click);
            // 
            // btnReset
            // 
            this.btnReset.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnReset.Location = new System.Drawing.Point(71, 3);
            this.btnReset.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(65, 22);
            this.btnReset.TabIndex = 3;
            this.btnReset.Text = "Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnResetChanges_Click);
            // 
            // btnAddQuickViewRow
            // 
            this.btnAddQuickViewRow.Location = new System.Drawing.Point(140, 3);
            this.btnAddQuickViewRow.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnAddQuickViewRow.Name = "btnAddQuickViewRow";
            this.btnAddQuickViewRow.Size = new System.Drawing.Size(60, 22);
            this.btnAddQuickViewRow.TabIndex = 0;
            this.btnAddQuickViewRow.Text = "Add";
            this.btnAddQuickViewRow.UseVisualStyleBackColor = true;
            this.btnAddQuickViewRow.Click += new System.EventHandler(this.btnAddQuickViewRow_Click);
            // 
            // dgvQuickViewConfig
            // 
            this.dgvQuickViewConfig.AllowUserToAddRows = false;
            this.dgvQuickViewConfig.AllowUserToDeleteRows = false;
            this.dgvQuickViewConfig.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvQuickViewConfig.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.tlpQuickViewConfig.SetColumnSpan(this.dgvQuickViewConfig, 2);
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvQuickViewConfig.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvQuickViewConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvQuickViewConfig.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvQuickViewConfig.Location = new System.Drawing.Point(2, 0);
            this.dgvQuickViewConfig.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.dgvQuickViewConfig.MultiSelect = false;
            this.dgvQuickViewConfig.Name = "dgvQuickViewConfig";
            this.dgvQuickViewConfig.RowHeadersWidth = 30;
            this.dgvQuickViewConfig.Size = new System.Drawing.Size(480, 333);
            this.dgvQuickViewConfig.TabIndex = 3;
            this.dgvQuickViewConfig.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvQuickViewConfig_CellClick);
            this.dgvQuickViewConfig.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvQuickViewConfig_CellValueChanged);
            this.dgvQuickViewConfig.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvQuickViewConfig_RowHeaderMouseClick);
            // 
            // frmQuickViewConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 361);
            this.Controls.Add(this.tlpQuickViewConfig);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "frmQuickViewConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Quick View Configuration";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmQuickViewConfig_FormClosing);
            this.Shown += new System.EventHandler(this.frmQuickViewConfig_Shown);
            this.Resize += new System.EventHandler(this.frmQuickViewConfig_Resize);
            this.mnuRowHeaderRightClick.ResumeLayout(false);
            this.tlpQuickViewConfig.ResumeLayout(false);
            this.flpQuickViewConfigButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvQuickViewConfig)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Designer-created controls; their event handlers are attached in InitializeComponent.
        /// </summary>
        private ContextMenuStrip mnuRowHeaderRightClick;
        private ToolStripMenuItem tsmiRemoveRow;
        private ToolStripMenuItem tsmiMoveUpRow;
        private ToolStripMenuItem tsmiMoveDownRow;
        private TableLayoutPanel tlpQuickViewConfig;
        private FlowLayoutPanel flpQuickViewConfigButtons;
        private Button btnAddQuickViewRow;
        private Button btnUpdateQuickView;
        private Button btnReset;
        private DataGridView dgvQuickViewConfig;
        #endregion

        #region Required Classes
        /// <summary>
        /// Pairs a grid row with the element it shows; lookups compare both fields by reference, so
        /// entries go stale whenever the rows are rebuilt.
        /// </summary>
        private class QuickViewElementLinkedRow
        {
            /// <summary>
            /// Row as added by PopulateQuickViewConfigTable; matched against
            /// dgvQuickViewConfig.Rows[index].
            /// </summary>
            public DataGridViewRow Row;
            /// <summary>
            /// The element in QuickViewCollection, so edits made through it change the working copy
            /// directly.
            /// </summary>
            public QuickViewElement Element;

            /// <summary>
            /// Stores both references without copying either.
            /// </summary>
            public QuickViewElementLinkedRow(DataGridViewRow Row, QuickViewElement Element)
            {
                this.Row = Row;
                this.Element = Element;
            }
        }
        #endregion

        /// <summary>
        /// Column positions used to index cells; DataLink is 0 and Description is 1, matching the
        /// order the columns are added.
        /// </summary>
        private enum ColumnIndex
        {
            DataLink,
            Description,
        }
    }
}
