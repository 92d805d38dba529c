namespace BelteRel
{
    partial class frmDataLinkSearchAndReplace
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
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.gbDataLinkToReplace = new System.Windows.Forms.GroupBox();
            this.tlpDataLinkToReplace = new System.Windows.Forms.TableLayoutPanel();
            this.gbSearch = new System.Windows.Forms.GroupBox();
            this.treeSearch = new System.Windows.Forms.TreeView();
            this.btnDataLinkToReplaceSelector = new System.Windows.Forms.Button();
            this.cmbxBrokenLinks = new System.Windows.Forms.ComboBox();
            this.lblBrokenLinks = new System.Windows.Forms.Label();
            this.flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnReplace = new System.Windows.Forms.Button();
            this.gbNewDataLink = new System.Windows.Forms.GroupBox();
            this.tlpNewDataLink = new System.Windows.Forms.TableLayoutPanel();
            this.btnNewDataLinkSelector = new System.Windows.Forms.Button();
            this.gbScope = new System.Windows.Forms.GroupBox();
            this.tlpScope = new System.Windows.Forms.TableLayoutPanel();
            this.lblScopeDescription = new System.Windows.Forms.Label();
            this.treeScopeSelector = new System.Windows.Forms.TreeView();
            this.tlpMain.SuspendLayout();
            this.gbDataLinkToReplace.SuspendLayout();
            this.tlpDataLinkToReplace.SuspendLayout();
            this.gbSearch.SuspendLayout();
            this.flpButtons.SuspendLayout();
            this.gbNewDataLink.SuspendLayout();
            this.tlpNewDataLink.SuspendLayout();
            this.gbScope.SuspendLayout();
            this.tlpScope.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 1;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Controls.Add(this.gbDataLinkToReplace, 0, 0);
            this.tlpMain.Controls.Add(this.flpButtons, 0, 2);
            this.tlpMain.Controls.Add(this.gbNewDataLink, 0, 1);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 3;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.Size = new System.Drawing.Size(884, 661);
            this.tlpMain.TabIndex = 0;
            // 
            // gbDataLinkToReplace
            // 
            this.gbDataLinkToReplace.Controls.Add(this.tlpDataLinkToReplace);
            this.gbDataLinkToReplace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbDataLinkToReplace.Location = new System.Drawing.Point(3, 3);
            this.gbDataLinkToReplace.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.gbDataLinkToReplace.Name = "gbDataLinkToReplace";
            this.gbDataLinkToReplace.Size = new System.Drawing.Size(878, 313);
            this.gbDataLinkToReplace.TabIndex = 0;
            this.gbDataLinkToReplace.TabStop = false;
            this.gbDataLinkToReplace.Text = "Data Link To Replace";
            // 
            // tlpDataLinkToReplace
            // 
            this.tlpDataLinkToReplace.ColumnCount = 2;
            this.tlpDataLinkToReplace.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpDataLinkToReplace.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpDataLinkToReplace.Controls.Add(this.gbSearch, 1, 0);
            this.tlpDataLinkToReplace.Controls.Add(this.btnDataLinkToReplaceSelector, 0, 0);
            this.tlpDataLinkToReplace.Controls.Add(this.cmbxBrokenLinks, 0, 2);
            this.tlpDataLinkToReplace.Controls.Add(this.lblBrokenLinks, 0, 1);
            this.tlpDataLinkToReplace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpDataLinkToReplace.Location = new System.Drawing.Point(3, 16);
            this.tlpDataLinkToReplace.Margin = new System.Windows.Forms.Padding(0);
            this.tlpDataLinkToReplace.Name = "tlpDataLinkToReplace";
            this.tlpDataLinkToReplace.RowCount = 4;
            this.tlpDataLinkToReplace.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tlpDataLinkToReplace.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tlpDataLinkToReplace.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpDataLinkToReplace.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpDataLinkToReplace.Size = new System.Drawing.Size(872, 294);
            this.tlpDataLinkToReplace.TabIndex = 1;
            // 
            // gbSearch
            // 
            this.gbSearch.Controls.Add(this.treeSearch);
            this.gbSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbSearch.Location = new System.Drawing.Point(439, 3);
            this.gbSearch.Name = "gbSearch";
            this.tlpDataLinkToReplace.SetRowSpan(this.gbSearch, 4);
            this.gbSearch.Size = new System.Drawing.Size(430, 288);
            this.gbSearch.TabIndex = 3;
            this.gbSearch.TabStop = false;
            this.gbSearch.Text = "Search";
            // 
            // treeSearch
            // 
            this.treeSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeSearch.Location = new System.Drawing.Point(3, 16);
            this.treeSearch.Name = "treeSearch";
            this.treeSearch.Size = new System.Drawing.Size(424, 269);
            this.treeSearch.TabIndex = 0;
            // 
            // btnDataLinkToReplaceSelector
            // 
            this.btnDataLinkToReplaceSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDataLinkToReplaceSelector.Location = new System.Drawing.Point(3, 3);
            this.btnDataLinkToReplaceSelector.Name = "btnDataLinkToReplaceSelector";
            this.btnDataLinkToReplaceSelector.Size = new System.Drawing.Size(430, 34);
            this.btnDataLinkToReplaceSelector.TabIndex = 0;
            this.btnDataLinkToReplaceSelector.Text = "(No Selection)";
            this.btnDataLinkToReplaceSelector.UseVisualStyleBackColor = true;
            this.btnDataLinkToReplaceSelector.Click += new System.EventHandler(this.btnDataLinkToReplaceSelector_Click);
            // 
            // cmbxBrokenLinks
            // 
            this.cmbxBrokenLinks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbxBrokenLinks.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxBrokenLinks.FormattingEnabled = true;
            this.cmbxBrokenLinks.Location = new System.Drawing.Point(3, 62);
            this.cmbxBrokenLinks.Name = "cmbxBrokenLinks";
            this.cmbxBrokenLinks.Size = new System.Drawing.Size(430, 21);
            this.cmbxBrokenLinks.TabIndex = 0;
            this.cmbxBrokenLinks.SelectedIndexChanged += new System.EventHandler(this.cmbxBrokenLinks_SelectedIndexChanged);
            // 
            // lblBrokenLinks
            // 
            this.lblBrokenLinks.AutoSize = true;
            this.lblBrokenLinks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblBrokenLinks.Location = new System.Drawing.Point(3, 43);
            this.lblBrokenLinks.Margin = new System.Windows.Forms.Padding(3);
            this.lblBrokenLinks.Name = "lblBrokenLinks";
            this.lblBrokenLinks.Size = new System.Drawing.Size(430, 13);
            this.lblBrokenLinks.TabIndex = 0;
            this.lblBrokenLinks.Text = "Broken Data Links:";
            this.lblBrokenLinks.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // flpButtons
            // 
            this.flpButtons.Controls.Add(this.btnReplace);
            this.flpButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flpButtons.Location = new System.Drawing.Point(0, 632);
            this.flpButtons.Margin = new System.Windows.Forms.Padding(0);
            this.flpButtons.Name = "flpButtons";
            this.flpButtons.Size = new System.Drawing.Size(884, 29);
            this.flpButtons.TabIndex = 1;
            // 
            // btnReplace
            // 
            this.btnReplace.Location = new System.Drawing.Point(806, 3);
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Size = new System.Drawing.Size(75, 23);
            this.btnReplace.TabIndex = 0;
            this.btnReplace.Text = "Replace";
            this.btnReplace.UseVisualStyleBackColor = true;
            this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
            // 
            // gbNewDataLink
            // 
            this.gbNewDataLink.Controls.Add(this.tlpNewDataLink);
            this.gbNewDataLink.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbNewDataLink.Location = new System.Drawing.Point(3, 319);
            this.gbNewDataLink.Name = "gbNewDataLink";
            this.gbNewDataLink.Size = new System.Drawing.Size(878, 310);
            this.gbNewDataLink.TabIndex = 3;
            this.gbNewDataLink.TabStop = false;
            this.gbNewDataLink.Text = "New Data Link";
            // 
            // tlpNewDataLink
            // 
            this.tlpNewDataLink.ColumnCount = 2;
            this.tlpNewDataLink.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpNewDataLink.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpNewDataLink.Controls.Add(this.btnNewDataLinkSelector, 0, 0);
            this.tlpNewDataLink.Controls.Add(this.gbScope, 1, 0);
            this.tlpNewDataLink.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpNewDataLink.Location = new System.Drawing.Point(3, 16);
            this.tlpNewDataLink.Name = "tlpNewDataLink";
            this.tlpNewDataLink.RowCount = 2;
            this.tlpNewDataLink.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tlpNewDataLink.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpNewDataLink.Size = new System.Drawing.Size(872, 291);
            this.tlpNewDataLink.TabIndex = 0;
            // 
            // btnNewDataLinkSelector
            // 
            this.btnNewDataLinkSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnNewDataLinkSelector.Location = new System.Drawing.Point(3, 3);
            this.btnNewDataLinkSelector.Name = "btnNewDataLinkSelector";
            this.btnNewDataLinkSelector.Size = new System.Drawing.Size(430, 34);
            this.btnNewDataLinkSelector.TabIndex = 0;
            this.btnNewDataLinkSelector.Text = "(No Selection)";
            this.btnNewDataLinkSelector.UseVisualStyleBackColor = true;
            this.btnNewDataLinkSelector.Click += new System.EventHandler(this.btnNewDataLinkSelector_Click);
            // 
            // gbScope
            // 
            this.gbScope.Controls.Add(this.tlpScope);
            this.gbScope.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbScope.Location = new System.Drawing.Point(439, 3);
            this.gbScope.Name = "gbScope";
            this.tlpNewDataLink.SetRowSpan(this.gbScope, 2);
            this.gbScope.Size = new System.Drawing.Size(430, 285);
            this.gbScope.TabIndex = 1;
            this.gbScope.TabStop = false;
            this.gbScope.Text = "Replacement Scope";
            // 
            // tlpScope
            // 
            this.tlpScope.ColumnCount = 1;
            this.tlpScope.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpScope.Controls.Add(this.lblScopeDescription, 0, 1);
            this.tlpScope.Controls.Add(this.treeScopeSelector, 0, 0);
            this.tlpScope.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpScope.Location = new System.Drawing.Point(3, 16);
            this.tlpScope.Margin = new System.Windows.Forms.Padding(0);
            this.tlpScope.Name = "tlpScope";
            this.tlpScope.RowCount = 2;
            this.tlpScope.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpScope.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tlpScope.Size = new System.Drawing.Size(424, 266);
            this.tlpScope.TabIndex = 0;
            // 
            // lblScopeDescription
            // 
            this.lblScopeDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lblScopeDescription.AutoSize = true;
            this.lblScopeDescription.Location = new System.Drawing.Point(3, 246);
            this.lblScopeDescription.Margin = new System.Windows.Forms.Padding(3);
            this.lblScopeDescription.Name = "lblScopeDescription";
            this.lblScopeDescription.Size = new System.Drawing.Size(103, 17);
            this.lblScopeDescription.TabIndex = 1;
            this.lblScopeDescription.Text = "Scope Not Selected";
            this.lblScopeDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // treeScopeSelector
            // 
            this.treeScopeSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeScopeSelector.Location = new System.Drawing.Point(3, 3);
            this.treeScopeSelector.Name = "treeScopeSelector";
            this.treeScopeSelector.Size = new System.Drawing.Size(418, 237);
            this.treeScopeSelector.TabIndex = 0;
            this.treeScopeSelector.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeScopeSelector_AfterSelect);
            // 
            // frmDataLinkSearchAndReplace
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(884, 661);
            this.Controls.Add(this.tlpMain);
            this.Name = "frmDataLinkSearchAndReplace";
            this.Text = "Data Link Search and Replace";
            this.tlpMain.ResumeLayout(false);
            this.gbDataLinkToReplace.ResumeLayout(false);
            this.tlpDataLinkToReplace.ResumeLayout(false);
            this.tlpDataLinkToReplace.PerformLayout();
            this.gbSearch.ResumeLayout(false);
            this.flpButtons.ResumeLayout(false);
            this.gbNewDataLink.ResumeLayout(false);
            this.tlpNewDataLink.ResumeLayout(false);
            this.gbScope.ResumeLayout(false);
            this.tlpScope.ResumeLayout(false);
            this.tlpScope.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.TreeView treeScopeSelector;
        private System.Windows.Forms.FlowLayoutPanel flpButtons;
        private System.Windows.Forms.TableLayoutPanel tlpDataLinkToReplace;
        private System.Windows.Forms.GroupBox gbDataLinkToReplace;
        private System.Windows.Forms.Button btnReplace;
        private System.Windows.Forms.Button btnDataLinkToReplaceSelector;
        private System.Windows.Forms.Label lblScopeDescription;
        private System.Windows.Forms.ComboBox cmbxBrokenLinks;
        private System.Windows.Forms.TreeView treeSearch;
        private System.Windows.Forms.Label lblBrokenLinks;
        private System.Windows.Forms.GroupBox gbNewDataLink;
        private System.Windows.Forms.Button btnNewDataLinkSelector;
        private System.Windows.Forms.TableLayoutPanel tlpNewDataLink;
        private System.Windows.Forms.GroupBox gbSearch;
        private System.Windows.Forms.GroupBox gbScope;
        private System.Windows.Forms.TableLayoutPanel tlpScope;
    }
}
