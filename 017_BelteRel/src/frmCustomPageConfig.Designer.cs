namespace BelteRel
{
    partial class frmCustomPageConfig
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
            this.mnuElementRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiCopyElement = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPasteElement = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDeleteElement = new System.Windows.Forms.ToolStripMenuItem();
            this.fontDialog = new System.Windows.Forms.FontDialog();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.tlpControlConfig = new System.Windows.Forms.TableLayoutPanel();
            this.cmbStateSelect = new System.Windows.Forms.ComboBox();
            this.dgvElementStaticAttributes = new System.Windows.Forms.DataGridView();
            this.dgvElementDynamicAttributes = new System.Windows.Forms.DataGridView();
            this.btnOpenStateConfiguration = new System.Windows.Forms.Button();
            this.btnInsertElement = new System.Windows.Forms.Button();
            this.cmbElementSelect = new System.Windows.Forms.ComboBox();
            this.chkbxApplyChangesToAllStates = new System.Windows.Forms.CheckBox();
            this.btnDeleteElement = new System.Windows.Forms.Button();
            this.pnlPageDisplayContainer = new PanelNoScrollOnFocus();
            this.picbxPageDisplay = new System.Windows.Forms.PictureBox();
            this.mnuElementRightClick.SuspendLayout();
            this.tlpMain.SuspendLayout();
            this.tlpControlConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvElementStaticAttributes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvElementDynamicAttributes)).BeginInit();
            this.pnlPageDisplayContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picbxPageDisplay)).BeginInit();
            this.SuspendLayout();
            // 
            // mnuElementRightClick
            // 
            this.mnuElementRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCopyElement,
            this.tsmiPasteElement,
            this.tsmiDeleteElement});
            this.mnuElementRightClick.Name = "mnuElementRightClick";
            this.mnuElementRightClick.Size = new System.Drawing.Size(108, 70);
            // 
            // tsmiCopyElement
            // 
            this.tsmiCopyElement.Name = "tsmiCopyElement";
            this.tsmiCopyElement.Size = new System.Drawing.Size(107, 22);
            this.tsmiCopyElement.Text = "Copy";
            this.tsmiCopyElement.Click += new System.EventHandler(this.tsmiCopyElement_Click);
            // 
            // tsmiPasteElement
            // 
            this.tsmiPasteElement.Name = "tsmiPasteElement";
            this.tsmiPasteElement.Size = new System.Drawing.Size(107, 22);
            this.tsmiPasteElement.Text = "Paste";
            this.tsmiPasteElement.Click += new System.EventHandler(this.tsmiPasteElement_Click);
            // 
            // tsmiDeleteElement
            // 
            this.tsmiDeleteElement.Name = "tsmiDeleteElement";
            this.tsmiDeleteElement.Size = new System.Drawing.Size(107, 22);
            this.tsmiDeleteElement.Text = "Delete";
            this.tsmiDeleteElement.Click += new System.EventHandler(this.tsmiDeleteElement_Click);
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 2;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 250F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Controls.Add(this.tlpControlConfig, 0, 0);
            this.tlpMain.Controls.Add(this.pnlPageDisplayContainer, 1, 0);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Margin = new System.Windows.Forms.Padding(0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 1;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Size = new System.Drawing.Size(984, 611);
            this.tlpMain.TabIndex = 0;
            // 
            // tlpControlConfig
            // 
            this.tlpControlConfig.ColumnCount = 3;
            this.tlpControlConfig.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpControlConfig.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpControlConfig.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpControlConfig.Controls.Add(this.cmbStateSelect, 0, 3);
            this.tlpControlConfig.Controls.Add(this.dgvElementStaticAttributes, 0, 1);
            this.tlpControlConfig.Controls.Add(this.dgvElementDynamicAttributes, 0, 5);
            this.tlpControlConfig.Controls.Add(this.btnOpenStateConfiguration, 0, 2);
            this.tlpControlConfig.Controls.Add(this.btnInsertElement, 1, 0);
            this.tlpControlConfig.Controls.Add(this.cmbElementSelect, 0, 0);
            this.tlpControlConfig.Controls.Add(this.chkbxApplyChangesToAllStates, 0, 4);
            this.tlpControlConfig.Controls.Add(this.btnDeleteElement, 2, 0);
            this.tlpControlConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpControlConfig.Location = new System.Drawing.Point(2, 3);
            this.tlpControlConfig.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tlpControlConfig.Name = "tlpControlConfig";
            this.tlpControlConfig.RowCount = 6;
            this.tlpControlConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpControlConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 43F));
            this.tlpControlConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpControlConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpControlConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpControlConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpControlConfig.Size = new System.Drawing.Size(246, 605);
            this.tlpControlConfig.TabIndex = 2;
            // 
            // cmbStateSelect
            // 
            this.cmbStateSelect.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tlpControlConfig.SetColumnSpan(this.cmbStateSelect, 3);
            this.cmbStateSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStateSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cmbStateSelect.FormattingEnabled = true;
            this.cmbStateSelect.ItemHeight = 13;
            this.cmbStateSelect.Location = new System.Drawing.Point(1, 95);
            this.cmbStateSelect.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.cmbStateSelect.Name = "cmbStateSelect";
            this.cmbStateSelect.Size = new System.Drawing.Size(244, 21);
            this.cmbStateSelect.TabIndex = 4;
            this.cmbStateSelect.SelectedIndexChanged += new System.EventHandler(this.cmbStateSelect_SelectedIndexChanged);
            // 
            // dgvElementStaticAttributes
            // 
            this.dgvElementStaticAttributes.AllowUserToAddRows = false;
            this.dgvElementStaticAttributes.AllowUserToDeleteRows = false;
            this.dgvElementStaticAttributes.AllowUserToResizeRows = false;
            this.dgvElementStaticAttributes.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvElementStaticAttributes.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvElementStaticAttributes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvElementStaticAttributes.ColumnHeadersVisible = false;
            this.tlpControlConfig.SetColumnSpan(this.dgvElementStaticAttributes, 3);
            this.dgvElementStaticAttributes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvElementStaticAttributes.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvElementStaticAttributes.Location = new System.Drawing.Point(0, 25);
            this.dgvElementStaticAttributes.Margin = new System.Windows.Forms.Padding(0);
            this.dgvElementStaticAttributes.MultiSelect = false;
            this.dgvElementStaticAttributes.Name = "dgvElementStaticAttributes";
            this.dgvElementStaticAttributes.RowHeadersVisible = false;
            this.dgvElementStaticAttributes.Size = new System.Drawing.Size(246, 43);
            this.dgvElementStaticAttributes.TabIndex = 3;
            this.dgvElementStaticAttributes.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvElementStaticAttributes_CellValueChanged);
            this.dgvElementStaticAttributes.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvElementStaticAttributes_CurrentCellDirtyStateChanged);
            // 
            // dgvElementDynamicAttributes
            // 
            this.dgvElementDynamicAttributes.AllowUserToAddRows = false;
            this.dgvElementDynamicAttributes.AllowUserToDeleteRows = false;
            this.dgvElementDynamicAttributes.AllowUserToResizeRows = false;
            this.dgvElementDynamicAttributes.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvElementDynamicAttributes.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvElementDynamicAttributes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvElementDynamicAttributes.ColumnHeadersVisible = false;
            this.tlpControlConfig.SetColumnSpan(this.dgvElementDynamicAttributes, 3);
            this.dgvElementDynamicAttributes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvElementDynamicAttributes.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvElementDynamicAttributes.Location = new System.Drawing.Point(0, 143);
            this.dgvElementDynamicAttributes.Margin = new System.Windows.Forms.Padding(0);
            this.dgvElementDynamicAttributes.MultiSelect = false;
            this.dgvElementDynamicAttributes.Name = "dgvElementDynamicAttributes";
            this.dgvElementDynamicAttributes.RowHeadersVisible = false;
            this.dgvElementDynamicAttributes.Size = new System.Drawing.Size(246, 462);
            this.dgvElementDynamicAttributes.TabIndex = 1;
            this.dgvElementDynamicAttributes.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvElementDynamicAttributes_CellMouseClick);
            this.dgvElementDynamicAttributes.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvElementDynamicAttributes_CellValueChanged);
            this.dgvElementDynamicAttributes.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvElementDynamicAttributes_CurrentCellDirtyStateChanged);
            // 
            // btnOpenStateConfiguration
            // 
            this.tlpControlConfig.SetColumnSpan(this.btnOpenStateConfiguration, 3);
            this.btnOpenStateConfiguration.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnOpenStateConfiguration.Location = new System.Drawing.Point(0, 70);
            this.btnOpenStateConfiguration.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.btnOpenStateConfiguration.Name = "btnOpenStateConfiguration";
            this.btnOpenStateConfiguration.Size = new System.Drawing.Size(246, 23);
            this.btnOpenStateConfiguration.TabIndex = 2;
            this.btnOpenStateConfiguration.Text = "Open State Configuration";
            this.btnOpenStateConfiguration.UseVisualStyleBackColor = true;
            this.btnOpenStateConfiguration.Click += new System.EventHandler(this.btnOpenStateConfiguration_Click);
            // 
            // btnInsertElement
            // 
            this.btnInsertElement.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnInsertElement.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.btnInsertElement.Location = new System.Drawing.Point(197, 1);
            this.btnInsertElement.Margin = new System.Windows.Forms.Padding(1);
            this.btnInsertElement.Name = "btnInsertElement";
            this.btnInsertElement.Size = new System.Drawing.Size(23, 23);
            this.btnInsertElement.TabIndex = 5;
            this.btnInsertElement.Text = "+";
            this.btnInsertElement.UseVisualStyleBackColor = true;
            this.btnInsertElement.Click += new System.EventHandler(this.btnInsertElement_Click);
            // 
            // cmbElementSelect
            // 
            this.cmbElementSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbElementSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbElementSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cmbElementSelect.FormattingEnabled = true;
            this.cmbElementSelect.ItemHeight = 13;
            this.cmbElementSelect.Location = new System.Drawing.Point(1, 2);
            this.cmbElementSelect.Margin = new System.Windows.Forms.Padding(1, 2, 1, 0);
            this.cmbElementSelect.Name = "cmbElementSelect";
            this.cmbElementSelect.Size = new System.Drawing.Size(194, 21);
            this.cmbElementSelect.TabIndex = 0;
            this.cmbElementSelect.SelectedIndexChanged += new System.EventHandler(this.cmbElementSelect_SelectedIndexChanged);
            // 
            // chkbxApplyChangesToAllStates
            // 
            this.chkbxApplyChangesToAllStates.AutoSize = true;
            this.tlpControlConfig.SetColumnSpan(this.chkbxApplyChangesToAllStates, 3);
            this.chkbxApplyChangesToAllStates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkbxApplyChangesToAllStates.Location = new System.Drawing.Point(3, 121);
            this.chkbxApplyChangesToAllStates.Name = "chkbxApplyChangesToAllStates";
            this.chkbxApplyChangesToAllStates.Size = new System.Drawing.Size(240, 19);
            this.chkbxApplyChangesToAllStates.TabIndex = 6;
            this.chkbxApplyChangesToAllStates.Text = "Apply Changes To All States";
            this.chkbxApplyChangesToAllStates.UseVisualStyleBackColor = true;
            this.chkbxApplyChangesToAllStates.CheckedChanged += new System.EventHandler(this.chkbxApplyChangesToAllStates_CheckedChanged);
            // 
            // btnDeleteElement
            // 
            this.btnDeleteElement.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDeleteElement.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.btnDeleteElement.Location = new System.Drawing.Point(222, 1);
            this.btnDeleteElement.Margin = new System.Windows.Forms.Padding(1);
            this.btnDeleteElement.Name = "btnDeleteElement";
            this.btnDeleteElement.Size = new System.Drawing.Size(23, 23);
            this.btnDeleteElement.TabIndex = 6;
            this.btnDeleteElement.Text = "-";
            this.btnDeleteElement.UseVisualStyleBackColor = true;
            this.btnDeleteElement.Click += new System.EventHandler(this.btnDeleteElement_Click);
            // 
            // pnlPageDisplayContainer
            // 
            this.pnlPageDisplayContainer.AutoScroll = true;
            this.pnlPageDisplayContainer.AutoSize = true;
            this.pnlPageDisplayContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlPageDisplayContainer.Controls.Add(this.picbxPageDisplay);
            this.pnlPageDisplayContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPageDisplayContainer.Location = new System.Drawing.Point(250, 0);
            this.pnlPageDisplayContainer.Margin = new System.Windows.Forms.Padding(0);
            this.pnlPageDisplayContainer.Name = "pnlPageDisplayContainer";
            this.pnlPageDisplayContainer.Size = new System.Drawing.Size(734, 611);
            this.pnlPageDisplayContainer.TabIndex = 1;
            // 
            // picbxPageDisplay
            // 
            this.picbxPageDisplay.Location = new System.Drawing.Point(0, 0);
            this.picbxPageDisplay.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.picbxPageDisplay.Name = "picbxPageDisplay";
            this.picbxPageDisplay.Size = new System.Drawing.Size(100, 100);
            this.picbxPageDisplay.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picbxPageDisplay.TabIndex = 0;
            this.picbxPageDisplay.TabStop = false;
            this.picbxPageDisplay.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picbxPageDisplay_MouseDown);
            // 
            // frmCustomPageConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 611);
            this.Controls.Add(this.tlpMain);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "frmCustomPageConfig";
            this.Text = "frmCustomPageConfig";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCustomPageConfig_FormClosing);
            this.mnuElementRightClick.ResumeLayout(false);
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.tlpControlConfig.ResumeLayout(false);
            this.tlpControlConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvElementStaticAttributes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvElementDynamicAttributes)).EndInit();
            this.pnlPageDisplayContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picbxPageDisplay)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.TableLayoutPanel tlpControlConfig;
        private System.Windows.Forms.ComboBox cmbElementSelect;
        private System.Windows.Forms.DataGridView dgvElementDynamicAttributes;
        private System.Windows.Forms.ContextMenuStrip mnuElementRightClick;
        private System.Windows.Forms.ToolStripMenuItem tsmiDeleteElement;
        private System.Windows.Forms.FontDialog fontDialog;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyElement;
        private System.Windows.Forms.ToolStripMenuItem tsmiPasteElement;
        private System.Windows.Forms.PictureBox picbxPageDisplay;
        private PanelNoScrollOnFocus pnlPageDisplayContainer;
        private System.Windows.Forms.Button btnOpenStateConfiguration;
        private System.Windows.Forms.ComboBox cmbStateSelect;
        private System.Windows.Forms.DataGridView dgvElementStaticAttributes;
        private System.Windows.Forms.Button btnInsertElement;
        private System.Windows.Forms.CheckBox chkbxApplyChangesToAllStates;
        private System.Windows.Forms.Button btnDeleteElement;
    }
}
