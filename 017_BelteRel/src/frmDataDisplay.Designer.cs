namespace BelteRel
{
    partial class frmDataDisplay
    {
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
            this.mnuCellRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiCutCellValue = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCopyCellValue = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPasteCellValue = new System.Windows.Forms.ToolStripMenuItem();
            this.tlpData = new System.Windows.Forms.TableLayoutPanel();
            this.flpTableControls = new System.Windows.Forms.FlowLayoutPanel();
            this.btnDownload = new System.Windows.Forms.Button();
            this.btnCommit = new System.Windows.Forms.Button();
            this.btnRevert = new System.Windows.Forms.Button();
            this.btnLoadNewFromFile = new System.Windows.Forms.Button();
            this.btnClearNew = new System.Windows.Forms.Button();
            this.dgvData = new System.Windows.Forms.DataGridView();
            this.flpFilter = new System.Windows.Forms.FlowLayoutPanel();
            this.lblSearch = new System.Windows.Forms.Label();
            this.txtDescSearch = new System.Windows.Forms.TextBox();
            this.chkbxShowDownloadQueue = new System.Windows.Forms.CheckBox();
            this.mnuCellRightClick.SuspendLayout();
            this.tlpData.SuspendLayout();
            this.flpTableControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvData)).BeginInit();
            this.flpFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuCellRightClick
            // 
            this.mnuCellRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCutCellValue,
            this.tsmiCopyCellValue,
            this.tsmiPasteCellValue});
            this.mnuCellRightClick.Name = "mnuCellRightClick";
            this.mnuCellRightClick.Size = new System.Drawing.Size(103, 70);
            // 
            // tsmiCutCellValue
            // 
            this.tsmiCutCellValue.Name = "tsmiCutCellValue";
            this.tsmiCutCellValue.Size = new System.Drawing.Size(102, 22);
            this.tsmiCutCellValue.Text = "Cut";
            this.tsmiCutCellValue.Click += new System.EventHandler(this.tsmiCutCellValue_Click);
            // 
            // tsmiCopyCellValue
            // 
            this.tsmiCopyCellValue.Name = "tsmiCopyCellValue";
            this.tsmiCopyCellValue.Size = new System.Drawing.Size(102, 22);
            this.tsmiCopyCellValue.Text = "Copy";
            this.tsmiCopyCellValue.Click += new System.EventHandler(this.tsmiCopy_Click);
            // 
            // tsmiPasteCellValue
            // 
            this.tsmiPasteCellValue.Name = "tsmiPasteCellValue";
            this.tsmiPasteCellValue.Size = new System.Drawing.Size(102, 22);
            this.tsmiPasteCellValue.Text = "Paste";
            this.tsmiPasteCellValue.Click += new System.EventHandler(this.tsmiPasteCellValue_Click);
            // 
            // tlpData
            // 
            this.tlpData.ColumnCount = 1;
            this.tlpData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpData.Controls.Add(this.flpTableControls, 0, 2);
            this.tlpData.Controls.Add(this.dgvData, 0, 1);
            this.tlpData.Controls.Add(this.flpFilter, 0, 0);
            this.tlpData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpData.Location = new System.Drawing.Point(0, 0);
            this.tlpData.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tlpData.Name = "tlpData";
            this.tlpData.RowCount = 3;
            this.tlpData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tlpData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpData.Size = new System.Drawing.Size(635, 368);
            this.tlpData.TabIndex = 3;
            // 
            // flpTableControls
            // 
            this.flpTableControls.AutoScroll = true;
            this.flpTableControls.Controls.Add(this.btnDownload);
            this.flpTableControls.Controls.Add(this.btnCommit);
            this.flpTableControls.Controls.Add(this.btnRevert);
            this.flpTableControls.Controls.Add(this.btnLoadNewFromFile);
            this.flpTableControls.Controls.Add(this.btnClearNew);
            this.flpTableControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpTableControls.Location = new System.Drawing.Point(0, 340);
            this.flpTableControls.Margin = new System.Windows.Forms.Padding(0);
            this.flpTableControls.Name = "flpTableControls";
            this.flpTableControls.Size = new System.Drawing.Size(635, 28);
            this.flpTableControls.TabIndex = 1;
            this.flpTableControls.WrapContents = false;
            // 
            // btnDownload
            // 
            this.btnDownload.Location = new System.Drawing.Point(2, 3);
            this.btnDownload.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(74, 22);
            this.btnDownload.TabIndex = 0;
            this.btnDownload.Text = "Download";
            this.btnDownload.UseVisualStyleBackColor = true;
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // btnCommit
            // 
            this.btnCommit.Location = new System.Drawing.Point(80, 3);
            this.btnCommit.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnCommit.Name = "btnCommit";
            this.btnCommit.Size = new System.Drawing.Size(74, 22);
            this.btnCommit.TabIndex = 1;
            this.btnCommit.Text = "Commit";
            this.btnCommit.UseVisualStyleBackColor = true;
            this.btnCommit.Click += new System.EventHandler(this.btnCommit_Click);
            // 
            // btnRevert
            // 
            this.btnRevert.Location = new System.Drawing.Point(158, 3);
            this.btnRevert.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnRevert.Name = "btnRevert";
            this.btnRevert.Size = new System.Drawing.Size(74, 22);
            this.btnRevert.TabIndex = 2;
            this.btnRevert.Text = "Revert";
            this.btnRevert.UseVisualStyleBackColor = true;
            this.btnRevert.Click += new System.EventHandler(this.btnRevert_Click);
            // 
            // btnLoadNewFromFile
            // 
            this.btnLoadNewFromFile.Location = new System.Drawing.Point(236, 3);
            this.btnLoadNewFromFile.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnLoadNewFromFile.Name = "btnLoadNewFromFile";
            this.btnLoadNewFromFile.Size = new System.Drawing.Size(95, 22);
            this.btnLoadNewFromFile.TabIndex = 3;
            this.btnLoadNewFromFile.Text = "Load from File";
            this.btnLoadNewFromFile.UseVisualStyleBackColor = true;
            this.btnLoadNewFromFile.Click += new System.EventHandler(this.btnLoadNewFromFile_Click);
            // 
            // btnClearNew
            // 
            this.btnClearNew.Location = new System.Drawing.Point(335, 3);
            this.btnClearNew.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnClearNew.Name = "btnClearNew";
            this.btnClearNew.Size = new System.Drawing.Size(74, 22);
            this.btnClearNew.TabIndex = 4;
            this.btnClearNew.Text = "Clear New";
            this.btnClearNew.UseVisualStyleBackColor = true;
            this.btnClearNew.Click += new System.EventHandler(this.btnClearNew_Click);
            // 
            // dgvData
            // 
            this.dgvData.AllowUserToAddRows = false;
            this.dgvData.AllowUserToDeleteRows = false;
            this.dgvData.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle15.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle15.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle15.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            dataGridViewCellStyle15.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle15.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle15.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle15.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvData.DefaultCellStyle = dataGridViewCellStyle15;
            this.dgvData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvData.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvData.Location = new System.Drawing.Point(2, 27);
            this.dgvData.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.dgvData.MultiSelect = false;
            this.dgvData.Name = "dgvData";
            this.dgvData.RowHeadersVisible = false;
            this.dgvData.Size = new System.Drawing.Size(631, 313);
            this.dgvData.TabIndex = 1;
            this.dgvData.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvData_CellMouseClick);
            this.dgvData.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvData_CellPainting);
            this.dgvData.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvData_CellValueChanged);
            this.dgvData.CurrentCellChanged += new System.EventHandler(this.dgvData_CurrentCellChanged);
            this.dgvData.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvData_CurrentCellDirtyStateChanged);
            // 
            // flpFilter
            // 
            this.flpFilter.AutoScroll = true;
            this.flpFilter.Controls.Add(this.lblSearch);
            this.flpFilter.Controls.Add(this.txtDescSearch);
            this.flpFilter.Controls.Add(this.chkbxShowDownloadQueue);
            this.flpFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpFilter.Location = new System.Drawing.Point(0, 0);
            this.flpFilter.Margin = new System.Windows.Forms.Padding(0);
            this.flpFilter.Name = "flpFilter";
            this.flpFilter.Size = new System.Drawing.Size(635, 27);
            this.flpFilter.TabIndex = 8;
            this.flpFilter.WrapContents = false;
            // 
            // lblSearch
            // 
            this.lblSearch.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSearch.AutoSize = true;
            this.lblSearch.Location = new System.Drawing.Point(3, 6);
            this.lblSearch.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblSearch.Name = "lblSearch";
            this.lblSearch.Size = new System.Drawing.Size(44, 13);
            this.lblSearch.TabIndex = 4;
            this.lblSearch.Text = "Search:";
            // 
            // txtDescSearch
            // 
            this.txtDescSearch.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.txtDescSearch.Location = new System.Drawing.Point(47, 3);
            this.txtDescSearch.Margin = new System.Windows.Forms.Padding(0, 3, 2, 3);
            this.txtDescSearch.Name = "txtDescSearch";
            this.txtDescSearch.Size = new System.Drawing.Size(225, 20);
            this.txtDescSearch.TabIndex = 0;
            this.txtDescSearch.TextChanged += new System.EventHandler(this.txtDescSearch_TextChanged);
            this.txtDescSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDescSearch_KeyDown);
            // 
            // chkbxShowDownloadQueue
            // 
            this.chkbxShowDownloadQueue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.chkbxShowDownloadQueue.AutoSize = true;
            this.chkbxShowDownloadQueue.Location = new System.Drawing.Point(276, 4);
            this.chkbxShowDownloadQueue.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.chkbxShowDownloadQueue.Name = "chkbxShowDownloadQueue";
            this.chkbxShowDownloadQueue.Size = new System.Drawing.Size(139, 17);
            this.chkbxShowDownloadQueue.TabIndex = 1;
            this.chkbxShowDownloadQueue.Text = "Show Download Queue";
            this.chkbxShowDownloadQueue.UseVisualStyleBackColor = true;
            this.chkbxShowDownloadQueue.CheckStateChanged += new System.EventHandler(this.chkbxShowDownloadQueue_CheckStateChanged);
            // 
            // frmDataDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(635, 368);
            this.Controls.Add(this.tlpData);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "frmDataDisplay";
            this.Text = "frmDataDisplay";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmDataDisplay_FormClosing);
            this.Enter += new System.EventHandler(this.frmDataDisplay_Enter);
            this.Leave += new System.EventHandler(this.frmDataDisplay_Leave);
            this.Resize += new System.EventHandler(this.frmDataInterface_Resize);
            this.mnuCellRightClick.ResumeLayout(false);
            this.tlpData.ResumeLayout(false);
            this.flpTableControls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvData)).EndInit();
            this.flpFilter.ResumeLayout(false);
            this.flpFilter.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.TableLayoutPanel tlpData;
        private System.Windows.Forms.FlowLayoutPanel flpTableControls;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.DataGridView dgvData;
        private System.Windows.Forms.Button btnLoadNewFromFile;
        private System.Windows.Forms.Button btnClearNew;
        private System.Windows.Forms.FlowLayoutPanel flpFilter;
        private System.Windows.Forms.TextBox txtDescSearch;
        private System.Windows.Forms.CheckBox chkbxShowDownloadQueue;
        private System.Windows.Forms.ContextMenuStrip mnuCellRightClick;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyCellValue;
        private System.Windows.Forms.Button btnCommit;
        private System.Windows.Forms.Button btnRevert;
        private System.Windows.Forms.ToolStripMenuItem tsmiCutCellValue;
        private System.Windows.Forms.ToolStripMenuItem tsmiPasteCellValue;
        private System.Windows.Forms.Label lblSearch;
    }
}
