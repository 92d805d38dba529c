/*
 * Shows a dockable two-column table with the description and live value of each QuickViewElement
 * in the project. InitializeTable builds the columns and one row per element, keeping each row
 * paired with its element. RefreshTableValues then writes each current OnlineValue through those
 * pairs without searching the grid. Both methods take TableLock, so a rebuild and a refresh never
 * interleave. On construction the form docks below the first device form, or on the right of the
 * main dock when no device node exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BelteRel
{
    public class frmQuickView : KnightForm
    {
        private DataGridView dgvQuickView;

        /// <summary>
        /// Cell indices; they must follow the order in which InitializeTable adds the columns.
        /// </summary>
        private enum ColumnIndex { Description, Value };

        /// <summary>
        /// Links a grid row to the element whose value it shows.
        /// </summary>
        private class QuickViewElementRowPair
        {
            public DataGridViewRow Row;
            public QuickViewElement Element;

            public QuickViewElementRowPair(DataGridViewRow Row, QuickViewElement Element)
            {
                this.Row = Row;
                this.Element = Element;
            }
        }
        private List<QuickViewElementRowPair> QuickViewElementRowPairs = new List<QuickViewElementRowPair>();

        /// <summary>
        /// Guards the grid rows and QuickViewElementRowPairs together.
        /// </summary>
        private object TableLock = new object();

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public frmQuickView(WorkspaceManager WorkspaceManager) : base(WorkspaceManager)
        {
            InitializeComponent();

            Rename();

            InitializeTable();

            // Auto-open Docked
            KnightForm DeviceForm = WorkspaceManager.WorkspaceNodesCollection.Find(WN => WN.Type == WorkspaceNodeType.Device)?.FormRef;
            // Find returns the first device node, and ?. yields null when there is none, which
            // takes the right-dock branch.
            if (DeviceForm != null)
            {
                Show(DeviceForm.Pane, WeifenLuo.WinFormsUI.Docking.DockAlignment.Bottom, 0.33);
            }
            else
            {
                Show(WorkspaceManager.MainForm.MainDock, WeifenLuo.WinFormsUI.Docking.DockState.DockRight);
            }
        }

        public void Rename()
        {
            Text = "Quick View";
        }

        public void InitializeTable()
        {
            lock (TableLock)
            {
                // Columns and rows are cleared first, so a repeated call rebuilds the table
                // instead of adding to it.
                dgvQuickView.Columns.Clear();
                DataGridViewTextBoxColumn Col_Description = new DataGridViewTextBoxColumn()
                {
                    Name = "Description",
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = true
                };
                dgvQuickView.Columns.Add(Col_Description);
                DataGridViewTextBoxColumn Col_Value = new DataGridViewTextBoxColumn()
                {
                    Name = "Value",
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = true
                };
                dgvQuickView.Columns.Add(Col_Value);

                dgvQuickView.Rows.Clear();
                QuickViewElementRowPairs.Clear();
                foreach (QuickViewElement QVE in WorkspaceManager.ProjectManager.QuickViewElements)
                {
                    int Index = dgvQuickView.Rows.Add(new DataGridViewRow());
                    DataGridViewRow Row = dgvQuickView.Rows[Index];
                    Row.Cells[(int)ColumnIndex.Description].Value = QVE.Description_Display;
                    // Red marks an element whose DataLink has no DataElement. Colors are set only
                    // here, so a link resolved later stays red until the next rebuild.
                    Row.Cells[(int)ColumnIndex.Description].Style.BackColor = (QVE.DataLink.DataElement == null ? Color.Red : Color.LightGray);
                    Row.Cells[(int)ColumnIndex.Value].Style.BackColor = (QVE.DataLink.DataElement == null ? Color.Red : Color.LightGray);
                    QuickViewElementRowPairs.Add(new QuickViewElementRowPair(Row, QVE));
                }
            }

            // After written once in lock, write values below
            RefreshTableValues();
        }

        /// <summary>
        /// Writes each element's OnlineValue, or "" when its DataLink has no DataElement, into the
        /// paired row.
        /// </summary>
        public void RefreshTableValues()
        {
            lock (TableLock)
            {
                foreach (QuickViewElementRowPair P in QuickViewElementRowPairs)
                {
                    P.Row.Cells[(int)ColumnIndex.Value].Value = P.Element.DataLink.DataElement == null ? "" : P.Element.DataLink.DataElement.OnlineValue;
                }
            }
        }

        
        #region FORM EVENTS
        #region User Input Events
        private void dgvQuickView_SelectionChanged(object sender, EventArgs e)
        {
            // Removes any selection as soon as it is made, so no cell stays highlighted.
            Utilities.DeselectAllCells(dgvQuickView);
        }

        private void frmQuickView_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel is reset first, so the decision below is made on every close.
            e.Cancel = false;

            // While the main MDI form closes, a form still referenced by a workspace node cancels
            // its own close. Any other close removes its reference from the workspace.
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
        #endregion FORM EVENTS

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvQuickView = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dgvQuickView)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvQuickView
            // 
            this.dgvQuickView.AllowUserToAddRows = false;
            this.dgvQuickView.AllowUserToDeleteRows = false;
            this.dgvQuickView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvQuickView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvQuickView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvQuickView.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvQuickView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvQuickView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvQuickView.Location = new System.Drawing.Point(0, 0);
            this.dgvQuickView.Margin = new System.Windows.Forms.Padding(2, 3, 2, 0);
            this.dgvQuickView.MultiSelect = false;
            this.dgvQuickView.Name = "dgvQuickView";
            this.dgvQuickView.ReadOnly = true;
            this.dgvQuickView.RowHeadersVisible = false;
            this.dgvQuickView.Size = new System.Drawing.Size(514, 373);
            this.dgvQuickView.TabIndex = 3;
            this.dgvQuickView.SelectionChanged += new System.EventHandler(this.dgvQuickView_SelectionChanged);
            // 
            // frmQuickView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(514, 373);
            this.Controls.Add(this.dgvQuickView);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "frmQuickView";
            this.Text = "frmQuickView";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmQuickView_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dgvQuickView)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion Windows Form Designer generated code
    }
}
