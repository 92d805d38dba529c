namespace BelteRel
{
    partial class frmOverview
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.gbID = new System.Windows.Forms.GroupBox();
            this.dgvInfo = new System.Windows.Forms.DataGridView();
            this.gbNetCon = new System.Windows.Forms.GroupBox();
            this.tlpNetCon = new System.Windows.Forms.TableLayoutPanel();
            this.btnConnect = new System.Windows.Forms.Button();
            this.dgvNetCon = new System.Windows.Forms.DataGridView();
            this.btnSearch = new System.Windows.Forms.Button();
            this.flpRefreshRate = new System.Windows.Forms.FlowLayoutPanel();
            this.lblRefreshRate = new System.Windows.Forms.Label();
            this.cmbRefreshRate = new System.Windows.Forms.ComboBox();
            this.chkbxHeartbeatActive = new System.Windows.Forms.CheckBox();
            this.txtConStatus = new System.Windows.Forms.TextBox();
            this.txtConActivity = new System.Windows.Forms.TextBox();
            this.tlpConfigBoxes = new System.Windows.Forms.TableLayoutPanel();
            this.gbProjectFile = new System.Windows.Forms.GroupBox();
            this.tlpBackupAndRestore = new System.Windows.Forms.TableLayoutPanel();
            this.lblLastBackupTimestamp = new System.Windows.Forms.Label();
            this.btnBackup = new System.Windows.Forms.Button();
            this.btnRestore = new System.Windows.Forms.Button();
            this.lblLastSaveTimestamp = new System.Windows.Forms.Label();
            this.gbID.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInfo)).BeginInit();
            this.gbNetCon.SuspendLayout();
            this.tlpNetCon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvNetCon)).BeginInit();
            this.flpRefreshRate.SuspendLayout();
            this.tlpConfigBoxes.SuspendLayout();
            this.gbProjectFile.SuspendLayout();
            this.tlpBackupAndRestore.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbID
            // 
            this.gbID.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gbID.Controls.Add(this.dgvInfo);
            this.gbID.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbID.Location = new System.Drawing.Point(2, 3);
            this.gbID.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.gbID.Name = "gbID";
            this.gbID.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.gbID.Size = new System.Drawing.Size(380, 82);
            this.gbID.TabIndex = 8;
            this.gbID.TabStop = false;
            this.gbID.Text = "Device Information";
            // 
            // dgvInfo
            // 
            this.dgvInfo.AllowUserToAddRows = false;
            this.dgvInfo.AllowUserToDeleteRows = false;
            this.dgvInfo.AllowUserToResizeRows = false;
            this.dgvInfo.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvInfo.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvInfo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvInfo.ColumnHeadersVisible = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvInfo.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvInfo.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvInfo.Location = new System.Drawing.Point(2, 16);
            this.dgvInfo.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.dgvInfo.MultiSelect = false;
            this.dgvInfo.Name = "dgvInfo";
            this.dgvInfo.RowHeadersVisible = false;
            this.dgvInfo.Size = new System.Drawing.Size(376, 63);
            this.dgvInfo.TabIndex = 5;
            this.dgvInfo.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvInfo_CellValueChanged);
            this.dgvInfo.Leave += new System.EventHandler(this.dgvInfo_Leave);
            // 
            // gbNetCon
            // 
            this.gbNetCon.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gbNetCon.Controls.Add(this.tlpNetCon);
            this.gbNetCon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbNetCon.Location = new System.Drawing.Point(2, 91);
            this.gbNetCon.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.gbNetCon.Name = "gbNetCon";
            this.gbNetCon.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.gbNetCon.Size = new System.Drawing.Size(380, 177);
            this.gbNetCon.TabIndex = 7;
            this.gbNetCon.TabStop = false;
            this.gbNetCon.Text = "Network Connection";
            // 
            // tlpNetCon
            // 
            this.tlpNetCon.ColumnCount = 2;
            this.tlpNetCon.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpNetCon.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpNetCon.Controls.Add(this.btnConnect, 0, 1);
            this.tlpNetCon.Controls.Add(this.dgvNetCon, 0, 0);
            this.tlpNetCon.Controls.Add(this.btnSearch, 1, 1);
            this.tlpNetCon.Controls.Add(this.flpRefreshRate, 0, 4);
            this.tlpNetCon.Controls.Add(this.txtConStatus, 0, 2);
            this.tlpNetCon.Controls.Add(this.txtConActivity, 0, 3);
            this.tlpNetCon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpNetCon.Location = new System.Drawing.Point(2, 16);
            this.tlpNetCon.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tlpNetCon.Name = "tlpNetCon";
            this.tlpNetCon.RowCount = 5;
            this.tlpNetCon.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpNetCon.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tlpNetCon.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tlpNetCon.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tlpNetCon.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tlpNetCon.Size = new System.Drawing.Size(376, 158);
            this.tlpNetCon.TabIndex = 4;
            // 
            // btnConnect
            // 
            this.btnConnect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnConnect.Location = new System.Drawing.Point(1, 66);
            this.btnConnect.Margin = new System.Windows.Forms.Padding(1);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(186, 20);
            this.btnConnect.TabIndex = 5;
            this.btnConnect.Text = "Connect";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // dgvNetCon
            // 
            this.dgvNetCon.AllowUserToAddRows = false;
            this.dgvNetCon.AllowUserToDeleteRows = false;
            this.dgvNetCon.AllowUserToResizeRows = false;
            this.dgvNetCon.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvNetCon.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvNetCon.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvNetCon.ColumnHeadersVisible = false;
            this.tlpNetCon.SetColumnSpan(this.dgvNetCon, 2);
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvNetCon.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvNetCon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvNetCon.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvNetCon.Location = new System.Drawing.Point(0, 0);
            this.dgvNetCon.Margin = new System.Windows.Forms.Padding(0, 0, 0, 2);
            this.dgvNetCon.MultiSelect = false;
            this.dgvNetCon.Name = "dgvNetCon";
            this.dgvNetCon.RowHeadersVisible = false;
            this.dgvNetCon.Size = new System.Drawing.Size(376, 63);
            this.dgvNetCon.TabIndex = 4;
            this.dgvNetCon.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvNetCon_CellValueChanged);
            this.dgvNetCon.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvNetCon_CurrentCellDirtyStateChanged);
            this.dgvNetCon.Leave += new System.EventHandler(this.dgvNetCon_Leave);
            // 
            // btnSearch
            // 
            this.btnSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSearch.Location = new System.Drawing.Point(189, 66);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(1);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(186, 20);
            this.btnSearch.TabIndex = 6;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // flpRefreshRate
            // 
            this.tlpNetCon.SetColumnSpan(this.flpRefreshRate, 2);
            this.flpRefreshRate.Controls.Add(this.lblRefreshRate);
            this.flpRefreshRate.Controls.Add(this.cmbRefreshRate);
            this.flpRefreshRate.Controls.Add(this.chkbxHeartbeatActive);
            this.flpRefreshRate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpRefreshRate.Location = new System.Drawing.Point(0, 131);
            this.flpRefreshRate.Margin = new System.Windows.Forms.Padding(0);
            this.flpRefreshRate.Name = "flpRefreshRate";
            this.flpRefreshRate.Size = new System.Drawing.Size(376, 27);
            this.flpRefreshRate.TabIndex = 10;
            // 
            // lblRefreshRate
            // 
            this.lblRefreshRate.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblRefreshRate.AutoSize = true;
            this.lblRefreshRate.Location = new System.Drawing.Point(2, 7);
            this.lblRefreshRate.Margin = new System.Windows.Forms.Padding(2, 3, 0, 3);
            this.lblRefreshRate.Name = "lblRefreshRate";
            this.lblRefreshRate.Size = new System.Drawing.Size(95, 13);
            this.lblRefreshRate.TabIndex = 8;
            this.lblRefreshRate.Text = "Refresh Rate (ms):";
            this.lblRefreshRate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbRefreshRate
            // 
            this.cmbRefreshRate.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cmbRefreshRate.DisplayMember = "1";
            this.cmbRefreshRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRefreshRate.FormattingEnabled = true;
            this.cmbRefreshRate.Location = new System.Drawing.Point(99, 3);
            this.cmbRefreshRate.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cmbRefreshRate.Name = "cmbRefreshRate";
            this.cmbRefreshRate.Size = new System.Drawing.Size(48, 21);
            this.cmbRefreshRate.TabIndex = 8;
            this.cmbRefreshRate.SelectedIndexChanged += new System.EventHandler(this.cmbRefreshRate_SelectedIndexChanged);
            // 
            // chkbxHeartbeatActive
            // 
            this.chkbxHeartbeatActive.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.chkbxHeartbeatActive.AutoCheck = false;
            this.chkbxHeartbeatActive.AutoSize = true;
            this.chkbxHeartbeatActive.Location = new System.Drawing.Point(151, 5);
            this.chkbxHeartbeatActive.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.chkbxHeartbeatActive.Name = "chkbxHeartbeatActive";
            this.chkbxHeartbeatActive.Size = new System.Drawing.Size(106, 17);
            this.chkbxHeartbeatActive.TabIndex = 11;
            this.chkbxHeartbeatActive.Text = "Heartbeat Active";
            this.chkbxHeartbeatActive.UseVisualStyleBackColor = true;
            this.chkbxHeartbeatActive.Click += new System.EventHandler(this.chkbxHeartbeatEnable_Click);
            // 
            // txtConStatus
            // 
            this.txtConStatus.BackColor = System.Drawing.Color.Red;
            this.txtConStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tlpNetCon.SetColumnSpan(this.txtConStatus, 2);
            this.txtConStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtConStatus.Location = new System.Drawing.Point(1, 88);
            this.txtConStatus.Margin = new System.Windows.Forms.Padding(1);
            this.txtConStatus.Name = "txtConStatus";
            this.txtConStatus.ReadOnly = true;
            this.txtConStatus.Size = new System.Drawing.Size(374, 20);
            this.txtConStatus.TabIndex = 0;
            this.txtConStatus.Text = "Disconnected";
            this.txtConStatus.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtConStatus.Enter += new System.EventHandler(this.txtConStatus_Enter);
            // 
            // txtConActivity
            // 
            this.txtConActivity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tlpNetCon.SetColumnSpan(this.txtConActivity, 2);
            this.txtConActivity.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtConActivity.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.txtConActivity.Location = new System.Drawing.Point(1, 110);
            this.txtConActivity.Margin = new System.Windows.Forms.Padding(1);
            this.txtConActivity.Name = "txtConActivity";
            this.txtConActivity.ReadOnly = true;
            this.txtConActivity.Size = new System.Drawing.Size(374, 20);
            this.txtConActivity.TabIndex = 9;
            this.txtConActivity.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tlpConfigBoxes
            // 
            this.tlpConfigBoxes.AutoScroll = true;
            this.tlpConfigBoxes.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpConfigBoxes.ColumnCount = 1;
            this.tlpConfigBoxes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpConfigBoxes.Controls.Add(this.gbNetCon, 0, 1);
            this.tlpConfigBoxes.Controls.Add(this.gbID, 0, 0);
            this.tlpConfigBoxes.Controls.Add(this.gbProjectFile, 0, 2);
            this.tlpConfigBoxes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpConfigBoxes.Location = new System.Drawing.Point(0, 0);
            this.tlpConfigBoxes.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tlpConfigBoxes.Name = "tlpConfigBoxes";
            this.tlpConfigBoxes.RowCount = 4;
            this.tlpConfigBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 88F));
            this.tlpConfigBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 183F));
            this.tlpConfigBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 72F));
            this.tlpConfigBoxes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpConfigBoxes.Size = new System.Drawing.Size(384, 361);
            this.tlpConfigBoxes.TabIndex = 4;
            // 
            // gbProjectFile
            // 
            this.gbProjectFile.Controls.Add(this.tlpBackupAndRestore);
            this.gbProjectFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbProjectFile.Location = new System.Drawing.Point(2, 274);
            this.gbProjectFile.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.gbProjectFile.Name = "gbProjectFile";
            this.gbProjectFile.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.gbProjectFile.Size = new System.Drawing.Size(380, 66);
            this.gbProjectFile.TabIndex = 9;
            this.gbProjectFile.TabStop = false;
            this.gbProjectFile.Text = "Project File";
            // 
            // tlpBackupAndRestore
            // 
            this.tlpBackupAndRestore.ColumnCount = 2;
            this.tlpBackupAndRestore.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpBackupAndRestore.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpBackupAndRestore.Controls.Add(this.lblLastBackupTimestamp, 0, 1);
            this.tlpBackupAndRestore.Controls.Add(this.btnBackup, 0, 0);
            this.tlpBackupAndRestore.Controls.Add(this.btnRestore, 1, 0);
            this.tlpBackupAndRestore.Controls.Add(this.lblLastSaveTimestamp, 0, 1);
            this.tlpBackupAndRestore.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpBackupAndRestore.Location = new System.Drawing.Point(2, 16);
            this.tlpBackupAndRestore.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tlpBackupAndRestore.Name = "tlpBackupAndRestore";
            this.tlpBackupAndRestore.RowCount = 2;
            this.tlpBackupAndRestore.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpBackupAndRestore.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tlpBackupAndRestore.Size = new System.Drawing.Size(376, 47);
            this.tlpBackupAndRestore.TabIndex = 0;
            // 
            // lblLastBackupTimestamp
            // 
            this.lblLastBackupTimestamp.AutoSize = true;
            this.lblLastBackupTimestamp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLastBackupTimestamp.Location = new System.Drawing.Point(191, 29);
            this.lblLastBackupTimestamp.Name = "lblLastBackupTimestamp";
            this.lblLastBackupTimestamp.Size = new System.Drawing.Size(182, 18);
            this.lblLastBackupTimestamp.TabIndex = 3;
            this.lblLastBackupTimestamp.Text = "Backup: ";
            this.lblLastBackupTimestamp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnBackup
            // 
            this.btnBackup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnBackup.Location = new System.Drawing.Point(2, 3);
            this.btnBackup.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnBackup.Name = "btnBackup";
            this.btnBackup.Size = new System.Drawing.Size(184, 23);
            this.btnBackup.TabIndex = 0;
            this.btnBackup.Text = "Backup (Upload All To File)";
            this.btnBackup.UseVisualStyleBackColor = true;
            this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
            // 
            // btnRestore
            // 
            this.btnRestore.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnRestore.Location = new System.Drawing.Point(190, 3);
            this.btnRestore.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(184, 23);
            this.btnRestore.TabIndex = 1;
            this.btnRestore.Text = "Restore (Download All To Device)";
            this.btnRestore.UseVisualStyleBackColor = true;
            this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
            // 
            // lblLastSaveTimestamp
            // 
            this.lblLastSaveTimestamp.AutoSize = true;
            this.lblLastSaveTimestamp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLastSaveTimestamp.Location = new System.Drawing.Point(3, 29);
            this.lblLastSaveTimestamp.Name = "lblLastSaveTimestamp";
            this.lblLastSaveTimestamp.Size = new System.Drawing.Size(182, 18);
            this.lblLastSaveTimestamp.TabIndex = 2;
            this.lblLastSaveTimestamp.Text = "Last Save: ";
            this.lblLastSaveTimestamp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmOverview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 361);
            this.Controls.Add(this.tlpConfigBoxes);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "frmOverview";
            this.Text = "frmOverview";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmOverview_FormClosing);
            this.Leave += new System.EventHandler(this.frmOverview_Leave);
            this.gbID.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvInfo)).EndInit();
            this.gbNetCon.ResumeLayout(false);
            this.tlpNetCon.ResumeLayout(false);
            this.tlpNetCon.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvNetCon)).EndInit();
            this.flpRefreshRate.ResumeLayout(false);
            this.flpRefreshRate.PerformLayout();
            this.tlpConfigBoxes.ResumeLayout(false);
            this.gbProjectFile.ResumeLayout(false);
            this.tlpBackupAndRestore.ResumeLayout(false);
            this.tlpBackupAndRestore.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox gbID;
        private System.Windows.Forms.DataGridView dgvInfo;
        private System.Windows.Forms.GroupBox gbNetCon;
        private System.Windows.Forms.TableLayoutPanel tlpConfigBoxes;
        private System.Windows.Forms.GroupBox gbProjectFile;
        private System.Windows.Forms.TableLayoutPanel tlpBackupAndRestore;
        private System.Windows.Forms.Button btnBackup;
        private System.Windows.Forms.Button btnRestore;
        private System.Windows.Forms.TableLayoutPanel tlpNetCon;
        private System.Windows.Forms.DataGridView dgvNetCon;
        private System.Windows.Forms.FlowLayoutPanel flpRefreshRate;
        private System.Windows.Forms.Label lblRefreshRate;
        private System.Windows.Forms.ComboBox cmbRefreshRate;
        private System.Windows.Forms.CheckBox chkbxHeartbeatActive;
        private System.Windows.Forms.TextBox txtConActivity;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.TextBox txtConStatus;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Label lblLastSaveTimestamp;
        private System.Windows.Forms.Label lblLastBackupTimestamp;
    }
}
