/*
 * Shows one data structure's elements in a grid, one row per element, and keeps each row and its
 * element in step in both directions. Rows are built once from Structure.DataElements and paired
 * in LinkedRows; the Update methods push element values and colors into cells, while
 * dgvData_CellValueChanged writes user edits back into the element and refreshes open custom page
 * forms. Which columns and buttons appear depends on whether the parent device is connected and on
 * the elements' access and input styles. The bottom buttons hand work to the parent device, and
 * the search box and queue checkbox hide rows without removing them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace BelteRel
{
    public partial class frmDataDisplay : KnightForm
    {
        /// <summary>
        /// The structure whose elements fill the grid; it must be set before Rename or
        /// InitializeInterface run, since both read it.
        /// </summary>
        public DataStructure Structure;
        /// <summary>
        /// Pairs each grid row with its element, in the same order as Structure.DataElements; every
        /// lookup between a row and an element goes through this list.
        /// </summary>
        public List<DataElementLinkedRow> LinkedRows = new List<DataElementLinkedRow>();
        /// <summary>
        /// Search text split into terms by UpdateRowVisibilities; it starts empty, so search
        /// filtering is off until the text box changes.
        /// </summary>
        string SearchArgument = "";

        #region "Column Index Enum"
        /// <summary>
        /// Each value is a grid column position, so the order here must match the order in which
        /// InitializeInterface adds the columns.
        /// </summary>
        public enum ColumnIndex
        {
            Index = 0,
            Description = 1,
            Offline = 2,
            Online = 3,
            New = 4,
            LowerLimit = 5,
            UpperLimit = 6,
        }
        #endregion

        #region "Form Functions"
        /// <summary>
        /// The order matters: Structure is assigned before Rename and InitializeInterface read it,
        /// and the row heights are set after Show, once the form is docked as a document in the
        /// main dock and its panels have their real widths.
        /// </summary>
        public frmDataDisplay(WorkspaceManager WorkspaceManager, DataStructure Structure) : base(WorkspaceManager)
        {
            InitializeComponent();
            Utilities.DoubleBuffered(dgvData, true);
            this.Structure = Structure;
            Rename();
            InitializeInterface();
            Show(WorkspaceManager.MainForm.MainDock, WeifenLuo.WinFormsUI.Docking.DockState.Document);
            UpdateLayoutRowHeights();
        }

        /// <summary>
        /// Builds a title of the form "Name (Device:Container)" from the structure's own name and
        /// its parent device and container names.
        /// </summary>
        public void Rename()
        {
            Text = Structure.Name + " (" + Structure.ParentDevice.Name + ":" + Structure.ParentContainer.Name + ")";
        }

        private void frmDataInterface_Resize(object sender, EventArgs e)
        {
            UpdateLayoutRowHeights();
        }

        /// <summary>
        /// Makes the filter row (0) and button row (2) 46 pixels tall when their flow panel shows a
        /// horizontal scroll bar, and 28 otherwise, so the scroll bar does not cover the controls.
        /// </summary>
        void UpdateLayoutRowHeights()
        {
            tlpData.RowStyles[0].Height = flpFilter.HorizontalScroll.Visible ? 46 : 28;
            tlpData.RowStyles[2].Height = flpTableControls.HorizontalScroll.Visible ? 46 : 28;
        }
        #endregion

        #region "Data Display Functions"
        /// <summary>
        /// Rebuilds all columns and rows from scratch, so it clears both before adding anything and
        /// ends by filling the cells through UpdateInterface.
        /// </summary>
        void InitializeInterface()
        {
            #region "Initialize Data Grid Columns"
            dgvData.Rows.Clear();
            dgvData.Columns.Clear();

            // Index and Online are read-only and grey at column level; the other columns are left
            // editable here, and UpdateCell sets read-only per cell.
            DataGridViewTextBoxColumn IndexColumn = new DataGridViewTextBoxColumn() { Name = "Index", Width = 40, SortMode = DataGridViewColumnSortMode.NotSortable, ReadOnly = true };
            IndexColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            IndexColumn.DefaultCellStyle.BackColor = Color.LightGray;
            dgvData.Columns.Add(IndexColumn);

            DataGridViewTextBoxColumn DescriptionColumn = new DataGridViewTextBoxColumn() { Name = "Description", Width = 250, SortMode = DataGridViewColumnSortMode.NotSortable };
            DescriptionColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dgvData.Columns.Add(DescriptionColumn);

            DataGridViewTextBoxColumn OfflineColumn = new DataGridViewTextBoxColumn() { Name = "Offline", Width = 90, SortMode = DataGridViewColumnSortMode.NotSortable };
            OfflineColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvData.Columns.Add(OfflineColumn);

            DataGridViewTextBoxColumn OnlineColumn = new DataGridViewTextBoxColumn() { Name = "Online", Width = 90, SortMode = DataGridViewColumnSortMode.NotSortable, ReadOnly = true };
            OnlineColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            OnlineColumn.DefaultCellStyle.BackColor = Color.LightGray;
            dgvData.Columns.Add(OnlineColumn);

            DataGridViewTextBoxColumn NewColumn = new DataGridViewTextBoxColumn() { Name = "New", Width = 90, SortMode = DataGridViewColumnSortMode.NotSortable };
            NewColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvData.Columns.Add(NewColumn);

            DataGridViewTextBoxColumn LowerLimitColumn = new DataGridViewTextBoxColumn() { Name = "Lower Limit", Width = 90, SortMode = DataGridViewColumnSortMode.NotSortable };
            LowerLimitColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvData.Columns.Add(LowerLimitColumn);

            DataGridViewTextBoxColumn UpperLimitColumn = new DataGridViewTextBoxColumn() { Name = "Upper Limit", Width = 90, SortMode = DataGridViewColumnSortMode.NotSortable };
            UpperLimitColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvData.Columns.Add(UpperLimitColumn);
            #endregion

            #region "Initialize Data Grid Rows"

            // LinkedRows is cleared along with the grid rows so no pair is left pointing at a
            // removed row.
            LinkedRows.Clear();
            dgvData.Rows.Clear();
            foreach (DataElement Element in Structure.DataElements)
            {
                // Rows.Add returns the new row's index, which is used to get back the row object
                // that was added.
                DataGridViewRow Row = dgvData.Rows[dgvData.Rows.Add(new DataGridViewRow())];

                // For toggle elements the Offline and New cells are swapped for combo boxes that
                // offer only "0" and "1"; all other cells stay text boxes.
                if(Element.InputStyle == DataInputStyle.Toggle)
                {
                    DataGridViewComboBoxCell ddlCell_OfflineValue = new DataGridViewComboBoxCell();
                    ddlCell_OfflineValue.Items.Add("0");
                    ddlCell_OfflineValue.Items.Add("1");
                    ddlCell_OfflineValue.FlatStyle = FlatStyle.Flat;
                    Row.Cells[(int)ColumnIndex.Offline] = ddlCell_OfflineValue;

                    DataGridViewComboBoxCell ddlCell_NewValue = new DataGridViewComboBoxCell();
                    ddlCell_NewValue.Items.Add("0");
                    ddlCell_NewValue.Items.Add("1");
                    ddlCell_NewValue.FlatStyle = FlatStyle.Flat;
                    Row.Cells[(int)ColumnIndex.New] = ddlCell_NewValue;
                }

                LinkedRows.Add(new DataElementLinkedRow(Row, Element));
            }
            #endregion

            #region "Final UI Updates"
            UpdateInterface();
            #endregion
        }

        /// <summary>
        /// Applies the visibility rules for columns and buttons, then refreshes every cell of every
        /// row and recolors the Download and Commit buttons.
        /// </summary>
        public void UpdateInterface()
        {
            Utilities.DeselectAllCells(dgvData);

            bool DeviceConnected = Structure.ParentDevice.ConnectionStatus == DeviceConnectionState.Connected;
            chkbxShowDownloadQueue.Visible = DeviceConnected;

            // Both flags are true when the structure has no elements, since 0 equals 0, which
            // hides the New and limit columns and the download buttons.
            bool AllElementsReadOnly = Structure.DataElements.FindAll(DE => DE.Access == DataAccessLevel.RO).Count == Structure.DataElements.Count;
            bool AllElementsToggleType = Structure.DataElements.FindAll(DE => DE.InputStyle == DataInputStyle.Toggle).Count == Structure.DataElements.Count;

            // Example: with the device connected and a mix of read-write numeric elements, Offline
            // is hidden and Online, New and both limit columns are shown; with it disconnected,
            // Offline is shown and Online, New and every download button are hidden.
            bool OfflineInputColumnVisible = !DeviceConnected;
            bool OnlineValueColumnVisible = DeviceConnected;
            bool NewValueColumnVisible = DeviceConnected && !AllElementsReadOnly;
            bool LimitValueColumnsVisible = !AllElementsReadOnly && !AllElementsToggleType;

            dgvData.Columns[(int)ColumnIndex.Offline].Visible = OfflineInputColumnVisible;
            dgvData.Columns[(int)ColumnIndex.Online].Visible = OnlineValueColumnVisible;
            dgvData.Columns[(int)ColumnIndex.New].Visible = NewValueColumnVisible;
            dgvData.Columns[(int)ColumnIndex.LowerLimit].Visible = LimitValueColumnsVisible;
            dgvData.Columns[(int)ColumnIndex.UpperLimit].Visible = LimitValueColumnsVisible;

            btnDownload.Visible = NewValueColumnVisible;
            // Commit and Revert also need the device to report that it supports them.
            btnCommit.Visible = NewValueColumnVisible && Structure.ParentDevice.CommitDefined;
            btnRevert.Visible = NewValueColumnVisible && Structure.ParentDevice.RevertDefined;
            btnLoadNewFromFile.Visible = NewValueColumnVisible;
            btnClearNew.Visible = NewValueColumnVisible;

            UpdateLayoutRowHeights();

            foreach (DataElementLinkedRow LinkedRow in LinkedRows)
            {
                UpdateCell(LinkedRow, ColumnIndex.Index);
                UpdateCell(LinkedRow, ColumnIndex.Description);
                UpdateCell(LinkedRow, ColumnIndex.Offline);
                UpdateCell(LinkedRow, ColumnIndex.Online);
                UpdateCell(LinkedRow, ColumnIndex.New);
                UpdateCell(LinkedRow, ColumnIndex.LowerLimit);
                UpdateCell(LinkedRow, ColumnIndex.UpperLimit);
            }
            UpdateDownloadButton();
            UpdateCommitButton();
        }
        
        /// <summary>
        /// Refreshes only the Offline column for every row; the overload below limits the refresh
        /// to rows whose element is in the given list.
        /// </summary>
        public void UpdateOfflineValueColumn()
        {
            Utilities.DeselectAllCells(dgvData);
            foreach (DataElementLinkedRow LinkedRow in LinkedRows)
            {
                UpdateCell(LinkedRow, ColumnIndex.Offline);
            }
        }

        public void UpdateOfflineValueColumn(List<DataElement> UpdatedElements)
        {
            Utilities.DeselectAllCells(dgvData);
            foreach (DataElementLinkedRow LinkedRow in LinkedRows.FindAll(LR => UpdatedElements.Contains(LR.Element)))
            {
                UpdateCell(LinkedRow, ColumnIndex.Offline);
            }
        }

        /// <summary>
        /// Refreshes Online for every row and New for every row except the current one, so an
        /// incoming value never replaces something the user is still typing.
        /// </summary>
        public void UpdateOnlineValueColumn()
        {
            foreach (DataElementLinkedRow LinkedRow in LinkedRows)
            {
                UpdateCell(LinkedRow, ColumnIndex.Online);

                //Do not update new value column if user is editting that cell
                if (dgvData.Columns[(int)ColumnIndex.New].Visible && dgvData.CurrentRow != LinkedRow.Row)
                {
                    UpdateCell(LinkedRow, ColumnIndex.New);
                }
            }
        }

        /// <summary>
        /// Same as the overload above, but only for rows whose element is in UpdatedElements, and
        /// New is refreshed only when the caller asks for it.
        /// </summary>
        public void UpdateOnlineValueColumn(List<DataElement> UpdatedElements, bool UpdateNewValueColumn)
        {
            foreach (DataElementLinkedRow LinkedRow in LinkedRows.FindAll(LR => UpdatedElements.Contains(LR.Element)))
            {
                UpdateCell(LinkedRow, ColumnIndex.Online);

                if (UpdateNewValueColumn)
                {
                    //Do not update new value column if user is editting that cell
                    if (dgvData.Columns[(int)ColumnIndex.New].Visible && dgvData.CurrentRow != LinkedRow.Row)
                    {
                        UpdateCell(LinkedRow, ColumnIndex.New);
                    }
                }
            }
        }

        public void UpdateNewValueColumn()
        {
            Utilities.DeselectAllCells(dgvData);
            foreach (DataElementLinkedRow LinkedRow in LinkedRows)
            {
                UpdateCell(LinkedRow, ColumnIndex.New);
            }
        }

        /// <summary>
        /// Turns Download yellow when any element has a pending new value; when the queue view is
        /// on, the rows are filtered again because the set of pending elements may have changed.
        /// </summary>
        public void UpdateDownloadButton()
        {
            btnDownload.BackColor = Structure.DataElements.FindAll(DE => DE.PendingNewValue).Count > 0 ? Color.Yellow : SystemColors.Control;
            if (chkbxShowDownloadQueue.Checked)
                UpdateRowVisibilities();    //filter out items that we want visibilily modified
        }

        /// <summary>
        /// Commit turns yellow while the parent device reports uncommitted downloads.
        /// </summary>
        public void UpdateCommitButton()
        {
            btnCommit.BackColor = Structure.ParentDevice.UncommittedDownloads ? Color.Yellow : SystemColors.Control;
        }

        /// <summary>
        /// Writes one element property into one cell and sets that cell's read-only state and
        /// background color, which are how the grid signals errors and edit rights.
        /// </summary>
        void UpdateCell(DataElementLinkedRow LinkedRow, ColumnIndex CellColumnIndex)
        {
            DataElement Element = LinkedRow.Element;
            DataGridViewRow LinkedOfflineRow = LinkedRow.Row;

            // User level 0 is the only level treated as admin here; any other level makes
            // Description, Offline and the limits read-only.
            bool UserLevelNotAdmin = (int)WorkspaceManager.UserLevel != 0;
            // True for read-only elements as well as toggle elements, and for either one the limit
            // cells are locked and shown dark grey.
            bool IsToggleType = Element.Access == DataAccessLevel.RO || Element.InputStyle == DataInputStyle.Toggle;
            DataGridViewCell DGVcell = LinkedOfflineRow.Cells[(int)CellColumnIndex];

            switch (CellColumnIndex)
            {
                case ColumnIndex.Index:
                    DGVcell.Value = Element.Index;
                    break;
                case ColumnIndex.Description:
                    DGVcell.Value = Element.Description;
                    DGVcell.ReadOnly = UserLevelNotAdmin;
                    DGVcell.Style.BackColor = DGVcell.ReadOnly ? Color.LightGray : Color.White;
                    break;
                case ColumnIndex.Offline:
                    DGVcell.Value = Element.OfflineValue;
                    DGVcell.ReadOnly = UserLevelNotAdmin;
                    // A limit error takes precedence: a read-only element with an offline limit
                    // error shows dim grey, not light grey.
                    DGVcell.Style.BackColor = Element.OfflineValueLimitError ? Color.DimGray : Element.Access == DataAccessLevel.RO ? Color.LightGray : Color.White;
                    break;
                case ColumnIndex.Online:
                    DGVcell.Value = Element.OnlineValue;
                    // Only toggle rows are recolored: green when the element has received client
                    // data and its online value is anything other than "0", grey otherwise.
                    if (Element.InputStyle == DataInputStyle.Toggle)
                        DGVcell.Style.BackColor = Element.ClientDataInitialized && Element.OnlineValue != "0" ? Color.LightGreen : Color.LightGray;
                    break;
                case ColumnIndex.New:
                    DGVcell.Value = Element.NewValue;
                    DGVcell.ReadOnly = Element.Access == DataAccessLevel.RO;
                    // For writable elements the first matching case wins: communication error red,
                    // then limit error dim grey, then pending yellow, then white; so an element
                    // that is both in error and pending shows red.
                    if (DGVcell.ReadOnly)
                    {
                        DGVcell.Style.BackColor = Color.DimGray;
                    }
                    else
                    {
                        if (Element.CommError)
                        {
                            DGVcell.Style.BackColor = Color.Red;
                        }
                        else if (Element.NewValueLimitError)
                        {
                            DGVcell.Style.BackColor = Color.DimGray;
                        }
                        else if (Element.PendingNewValue)
                        {
                            DGVcell.Style.BackColor = Color.Yellow;
                        }
                        else
                        {
                            DGVcell.Style.BackColor = Color.White;
                        }
                    }
                    break;
                case ColumnIndex.LowerLimit:
                    DGVcell.Value = Element.LowerLimit;
                    DGVcell.ReadOnly = UserLevelNotAdmin | IsToggleType;
                    DGVcell.Style.BackColor = IsToggleType ? Color.DimGray : UserLevelNotAdmin ? Color.LightGray : Color.White;
                    break;
                case ColumnIndex.UpperLimit:
                    DGVcell.Value = Element.UpperLimit;
                    DGVcell.ReadOnly = UserLevelNotAdmin | IsToggleType;
                    DGVcell.Style.BackColor = IsToggleType ? Color.DimGray : UserLevelNotAdmin ? Color.LightGray : Color.White;
                    break;
            }
        }

        /// <summary>
        /// A combo box change normally counts as committed only when the cell is left; committing
        /// at once makes CellValueChanged fire as soon as "0" or "1" is picked in a toggle row's
        /// Offline or New cell.
        /// </summary>
        private void dgvData_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            List<int> ReadOnlyDDLCellIndexs = new List<int>() { (int)ColumnIndex.Offline, (int)ColumnIndex.New };
            // If no linked row holds the current cell, the null-conditional chain makes the
            // comparison false and nothing is committed.
            bool ToggleTypeElement = LinkedRows.Find(LR => LR.Row.Cells.Contains(dgvData.CurrentCell))?.Element?.InputStyle == DataInputStyle.Toggle;

            if (dgvData.IsCurrentCellDirty && ToggleTypeElement && ReadOnlyDDLCellIndexs.Contains(dgvData.CurrentCell.ColumnIndex))
            {
                dgvData.CommitEdit(DataGridViewDataErrorContexts.Commit); //Force OnCellValueChanged activation when clicking on the combo box to select value
            }
        }

        private void dgvData_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            //Skip this event if the online column is being editted
            if(e.ColumnIndex != (int)ColumnIndex.Online)
            {
                DataElementLinkedRow LinkedElementRow = LinkedRows.Find(LR => LR.Row == dgvData.Rows[e.RowIndex]);
                DataElement EdittedElement = LinkedElementRow?.Element;

                if (EdittedElement != null)
                {
                    // A null cell value is treated as an empty string, so clearing a cell stores
                    // "" in the element.
                    string NewValue = dgvData[e.ColumnIndex, e.RowIndex].Value == null ? "" : dgvData[e.ColumnIndex, e.RowIndex].Value.ToString();

                    // Each branch writes back only when the value actually differs, which stops
                    // the UpdateCell calls that set the same value again from looping through this
                    // handler.
                    switch (e.ColumnIndex)
                    {
                        case (int)ColumnIndex.Description:
                            if (EdittedElement.Description != NewValue)
                            {
                                EdittedElement.Description = NewValue;
                                UpdateCell(LinkedElementRow, ColumnIndex.Description);

                                WorkspaceNode QuickViewNode = WorkspaceManager.WorkspaceNodes.Find(WN => WN.Type == WorkspaceNodeType.QuickView);
                                // The Quick View table is rebuilt because it shows element
                                // descriptions.
                                frmQuickView QuickViewForm = (frmQuickView)QuickViewNode.FormRef;
                                if (!QuickViewNode.FormRefIsConfig && QuickViewForm != null) //Would be a config form only when user is expanding quick view node under workspace tree
                                {
                                    QuickViewForm.InitializeTable();
                                }

                                //update custom page display forms
                                lock(WorkspaceManager.FormOpenCloseLock)
                                {
                                    // Invoke runs each display form's update on that form's thread
                                    // and waits for it, all while holding FormOpenCloseLock around
                                    // the walk over OpenCustomPageForms.
                                    foreach(FormStatus status in WorkspaceManager.OpenCustomPageForms)
                                    {
                                        frmCustomPageDisplay CustomPageDisplayForm = (frmCustomPageDisplay)status.FormRef;
                                        CustomPageDisplayForm.Invoke((MethodInvoker)delegate
                                        {
                                            CustomPageDisplayForm.UpdateDisplayElements(new List<DataElementLink>() { new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, EdittedElement) });
                                        });
                                    }
                                }

                                //update custom page config forms
                                foreach (WorkspaceNode node in WorkspaceManager.WorkspaceNodesWithFormRef.FindAll(WN => WN.Type == WorkspaceNodeType.CustomPage && WN.FormRefIsConfig))
                                {
                                    frmCustomPageConfig CustomPageForm = (frmCustomPageConfig)node.FormRef;
                                    CustomPageForm.BeginInvoke((MethodInvoker)delegate { CustomPageForm.PopulateDisplay(); });
                                }
                            }
                            break;
                        case (int)ColumnIndex.Offline:
                            if (EdittedElement.OfflineValue != NewValue)
                            {
                                EdittedElement.OfflineValue = NewValue;
                                UpdateCell(LinkedElementRow, ColumnIndex.Offline);

                                //update custom page display forms
                                lock(WorkspaceManager.FormOpenCloseLock)
                                {
                                    foreach (FormStatus status in WorkspaceManager.OpenCustomPageForms)
                                    {
                                        frmCustomPageDisplay CustomPageDisplayForm = (frmCustomPageDisplay)status.FormRef;
                                        CustomPageDisplayForm.Invoke((MethodInvoker)delegate
                                        {
                                            CustomPageDisplayForm.UpdateDisplayElements(new List<DataElementLink>() { new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, EdittedElement) });
                                        });
                                    }
                                }

                                //update custom page config forms
                                foreach (WorkspaceNode node in WorkspaceManager.WorkspaceNodesWithFormRef.FindAll(WN => WN.Type == WorkspaceNodeType.CustomPage && WN.FormRefIsConfig))
                                {
                                    frmCustomPageConfig CustomPageForm = (frmCustomPageConfig)node.FormRef;
                                    CustomPageForm.BeginInvoke((MethodInvoker)delegate { CustomPageForm.PopulateDisplay(); });
                                }
                            }
                            break;
                        case (int)ColumnIndex.New:
                            if (EdittedElement.NewValue != NewValue)
                            {
                                EdittedElement.NewValue = NewValue;

                                // Moving the current cell to Index and back ends the edit in the
                                // New cell, so the value written by UpdateCell is shown and the
                                // cell is selected again.
                                dgvData.CurrentCell = LinkedElementRow.Row.Cells[(int)ColumnIndex.Index]; //Make index cell current to force deselect cell from new
                                UpdateCell(LinkedElementRow, ColumnIndex.New);
                                dgvData.CurrentCell = LinkedElementRow.Row.Cells[(int)ColumnIndex.New]; //Make new cell current to force select cell from index

                                UpdateDownloadButton();

                                // Wraps to the top: editing New in the last visible row moves the
                                // current cell to the same column of the first visible row, so
                                // with visible rows A, B and C, an edit in C lands on A.
                                if (LinkedRows.FindAll(LR => LR.Row.Visible).Last() == LinkedElementRow)
                                {
                                    dgvData.CurrentCell = LinkedRows.FindAll(LR => LR.Row.Visible)[0].Row.Cells[e.ColumnIndex];
                                }
                            }
                            break;
                        case (int)ColumnIndex.LowerLimit:
                            if (EdittedElement.LowerLimit != NewValue)
                            {
                                EdittedElement.LowerLimit = NewValue;
                                UpdateCell(LinkedElementRow, ColumnIndex.LowerLimit);
                                // Offline and New are refreshed too, because their colors read the
                                // element's limit-error flags, which can change with a new limit.
                                UpdateCell(LinkedElementRow, ColumnIndex.Offline);
                                UpdateCell(LinkedElementRow, ColumnIndex.New);

                                //update custom page display forms
                                lock (WorkspaceManager.FormOpenCloseLock)
                                {
                                    foreach (FormStatus status in WorkspaceManager.OpenCustomPageForms)
                                    {
                                        frmCustomPageDisplay CustomPageDisplayForm = (frmCustomPageDisplay)status.FormRef;
                                        CustomPageDisplayForm.Invoke((MethodInvoker)delegate
                                        {
                                            CustomPageDisplayForm.UpdateDisplayElements(new List<DataElementLink>() { new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, EdittedElement) });
                                        });
                                    }
                                }

                                //update custom page config forms
                                foreach (WorkspaceNode node in WorkspaceManager.WorkspaceNodesWithFormRef.FindAll(WN => WN.Type == WorkspaceNodeType.CustomPage && WN.FormRefIsConfig))
                                {
                                    frmCustomPageConfig CustomPageForm = (frmCustomPageConfig)node.FormRef;
                                    CustomPageForm.BeginInvoke((MethodInvoker)delegate { CustomPageForm.PopulateDisplay(); });
                                }
                            }
                            break;
                        case (int)ColumnIndex.UpperLimit:
                            if (EdittedElement.UpperLimit != NewValue)
                            {
                                EdittedElement.UpperLimit = NewValue;
                                UpdateCell(LinkedElementRow, ColumnIndex.UpperLimit);
                                UpdateCell(LinkedElementRow, ColumnIndex.Offline);
                                UpdateCell(LinkedElementRow, ColumnIndex.New);

                                //update custom page display forms
                                lock (WorkspaceManager.FormOpenCloseLock)
                                {
                                    foreach (FormStatus status in WorkspaceManager.OpenCustomPageForms)
                                    {
                                        frmCustomPageDisplay CustomPageDisplayForm = (frmCustomPageDisplay)status.FormRef;
                                        CustomPageDisplayForm.Invoke((MethodInvoker)delegate
                                        {
                                            CustomPageDisplayForm.UpdateDisplayElements(new List<DataElementLink>() { new DataElementLink(WorkspaceManager.ProjectManager.DeviceManager, EdittedElement) });
                                        });
                                    }
                                }

                                //update custom page config forms
                                foreach (WorkspaceNode node in WorkspaceManager.WorkspaceNodesWithFormRef.FindAll(WN => WN.Type == WorkspaceNodeType.CustomPage && WN.FormRefIsConfig))
                                {
                                    frmCustomPageConfig CustomPageForm = (frmCustomPageConfig)node.FormRef;
                                    CustomPageForm.BeginInvoke((MethodInvoker)delegate { CustomPageForm.PopulateDisplay(); });
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Hides a row when the queue view is on and its element has nothing pending, or, if it
        /// passed that test, when a search is set and none of its space-separated terms appears in
        /// the description, ignoring case.
        /// </summary>
        void UpdateRowVisibilities()
        {
            foreach (DataElement Element in Structure.DataElements)
            {
                DataGridViewRow LinkedRow = LinkedRows.Find(LR => LR.Element == Element)?.Row;
                if (LinkedRow != null)
                {
                    bool FilterRowAsVisible = chkbxShowDownloadQueue.Checked && !Element.PendingNewValue; //Show only items in the download queue
                    if (!FilterRowAsVisible && !string.IsNullOrEmpty(SearchArgument))
                    {
                        // Example: search "pump speed" against "Motor Speed" finds "speed", so the
                        // count is 1 and the row stays visible; against "Valve Open" the count is
                        // 0 and the row is hidden.
                        FilterRowAsVisible = SearchArgument.Split(' ').ToList().FindAll(ST => Element.Description.ToLower().Contains(ST.ToLower())).Count == 0;
                    }
                    LinkedRow.Visible = !FilterRowAsVisible;
                }
            }            
        }
        #endregion

        #region "Button Control Events"
        /// <summary>
        /// Setting the New cell values raises CellValueChanged for each row, and that handler
        /// copies the value into the element's NewValue and refreshes the Download button.
        /// </summary>
        private void btnLoadNewFromFile_Click(object sender, EventArgs e)
        {
            Utilities.DeselectAllCells(dgvData);
            foreach (DataElementLinkedRow LinkedRow in LinkedRows)
            {
                LinkedRow.Row.Cells[(int)ColumnIndex.New].Value = LinkedRow.Element.OfflineValue;
            }
        }

        /// <summary>
        /// Writes an empty string into every New cell, and each change reaches the element through
        /// CellValueChanged.
        /// </summary>
        private void btnClearNew_Click(object sender, EventArgs e)
        {
            Utilities.DeselectAllCells(dgvData);
            foreach (DataElementLinkedRow LinkedRow in LinkedRows)
            {
                LinkedRow.Row.Cells[(int)ColumnIndex.New].Value = "";
            }
        }

        /// <summary>
        /// Queues every element in the structure, including rows hidden by the filter.
        /// </summary>
        private void btnDownload_Click(object sender, EventArgs e)
        {
            Utilities.DeselectAllCells(dgvData);
            foreach (DataElementLinkedRow LinkedRow in LinkedRows)
            {
                Structure.ParentDevice.AddElementToDownloadQueue(LinkedRow.Element);
            }
        }

        private void btnCommit_Click(object sender, EventArgs e)
        {
            Utilities.DeselectAllCells(dgvData);
            Structure.ParentDevice.TriggerCommit();
        }

        private void btnRevert_Click(object sender, EventArgs e)
        {
            Utilities.DeselectAllCells(dgvData);
            Structure.ParentDevice.TriggerRevert();
        }
        #endregion

        #region "Filter Control Events"
        private void chkbxShowDownloadQueue_CheckStateChanged(object sender, EventArgs e)
        {
            UpdateRowVisibilities();
        }

        private void txtDescSearch_TextChanged(object sender, EventArgs e)
        {
            SearchArgument = txtDescSearch.Text;
            UpdateRowVisibilities();
        }

        private void txtDescSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Return)
            {
                dgvData.Focus();
            }
            else if(e.KeyCode == Keys.Escape)
            {
                txtDescSearch.Text = "";
            }
        }
        #endregion

        #region "Context Menu"
        /// <summary>
        /// Any click on a data row makes that cell current; a right click also sets up the menu,
        /// hiding Cut and Paste on read-only cells and disabling Cut and Copy on empty ones.
        /// </summary>
        private void dgvData_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                dgvData.CurrentCell = dgvData.Rows[e.RowIndex].Cells[e.ColumnIndex];
                if (e.Button == MouseButtons.Right)
                {
                    tsmiCutCellValue.Visible = !dgvData.CurrentCell.ReadOnly;
                    tsmiCutCellValue.Enabled = !string.IsNullOrEmpty(dgvData.CurrentCell.Value?.ToString());
                    tsmiCopyCellValue.Enabled = !string.IsNullOrEmpty(dgvData.CurrentCell.Value?.ToString());
                    tsmiPasteCellValue.Visible = !dgvData.CurrentCell.ReadOnly;
                    tsmiPasteCellValue.Enabled = Clipboard.ContainsText();
                    Rectangle CellBounds = dgvData.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                    // The mouse position in the event is relative to the cell, so the cell's
                    // displayed corner is added to place the menu at the pointer within the grid.
                    mnuCellRightClick.Show(dgvData, new Point(CellBounds.X + e.X, CellBounds.Y + e.Y));
                }
            }
        }

        private void tsmiCopy_Click(object sender, EventArgs e)
        {
            string CellValue = dgvData.CurrentCell.Value == null ? "" : dgvData.CurrentCell.Value.ToString();
            if (CellValue != "")
            {
                Clipboard.SetText(CellValue);
            }
        }

        /// <summary>
        /// Clearing the cell goes through CellValueChanged, so the element is updated as well; the
        /// current cell is then cleared to end any edit.
        /// </summary>
        private void tsmiCutCellValue_Click(object sender, EventArgs e)
        {
            string CellValue = dgvData.CurrentCell.Value == null ? "" : dgvData.CurrentCell.Value.ToString();
            if (CellValue != "")
            {
                Clipboard.SetText(CellValue);
                dgvData.CurrentCell.Value = "";
                dgvData.CurrentCell = null;
            }
        }

        /// <summary>
        /// The pasted text reaches the element through CellValueChanged like any other edit.
        /// </summary>
        private void tsmiPasteCellValue_Click(object sender, EventArgs e)
        {
            if (Clipboard.ContainsText())
            {
                dgvData.CurrentCell.Value = Clipboard.GetText();
                dgvData.CurrentCell = null;
            }
        }
        #endregion

        #region "Custom Cell Highlighting"
        /// <summary>
        /// Draws the normal cell first, then a 2-pixel blue line along the top and bottom of every
        /// cell in the current row, and side lines only on the current cell, so the row reads as
        /// one outlined band.
        /// </summary>
        private void dgvData_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex == dgvData.CurrentCell?.RowIndex)
            {
                e.Paint(e.CellBounds, DataGridViewPaintParts.All);

                Point TopLeft = new Point(e.CellBounds.Left, e.CellBounds.Top);
                // Right and Bottom are one pixel past the cell, so 1 is subtracted to keep the
                // lines inside its bounds.
                Point TopRight = new Point(e.CellBounds.Right - 1, e.CellBounds.Top);
                Point BottomLeft = new Point(e.CellBounds.Left, e.CellBounds.Bottom - 1);
                Point BottomRight = new Point(e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);

                using (Pen pen = new Pen(Color.DeepSkyBlue, 2))
                {
                    e.Graphics.DrawLine(pen, TopLeft, TopRight);
                    e.Graphics.DrawLine(pen, BottomLeft, BottomRight);

                    if (e.ColumnIndex == dgvData.CurrentCell?.ColumnIndex)
                    {
                        e.Graphics.DrawLine(pen, TopLeft, BottomLeft);
                        e.Graphics.DrawLine(pen, TopRight, BottomRight);
                    }
                }

                // Marks the cell as painted so the grid does not draw it again over the outline.
                e.Handled = true;
            }
        }

        private void dgvData_CurrentCellChanged(object sender, EventArgs e)
        {
            // The whole grid is redrawn because the outline spans a full row, and the previous
            // row's outline must be erased as well.
            dgvData.Invalidate();
        }
        #endregion

        #region "App Control Events"
        /// <summary>
        /// The structure's page ID becomes the focused page while this form has focus, and "0" is
        /// written back when focus leaves.
        /// </summary>
        private void frmDataDisplay_Enter(object sender, EventArgs e)
        {
            WorkspaceManager.FocusedPageID = Structure.PageID;
        }

        private void frmDataDisplay_Leave(object sender, EventArgs e)
        {
            WorkspaceManager.FocusedPageID = "0";
        }

        private void frmDataDisplay_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = false;

            // When the parent MDI form is closing and the workspace still references this form,
            // the close is cancelled; in every other case the form's reference is removed from the
            // workspace and it closes.
            if (e.CloseReason == CloseReason.MdiFormClosing && WorkspaceManager.FormHasWorkspaceNodeReference(this))
            {
                e.Cancel = true;
            }
            else
            {
                WorkspaceManager.RemoveFormRef(this);
            }
        }
        #endregion
    }
}
