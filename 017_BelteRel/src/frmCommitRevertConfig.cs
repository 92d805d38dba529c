/*
 * Dialog that lets the user turn a device's commit and revert actions on or off and choose, for
 * each, a data element link and a float value. The constructor copies the KnightDevice's current
 * definitions into the public fields, and those fields, not the text boxes, are the state a caller
 * can read once OK or Cancel closes the dialog. UpdateControls is the one place that pushes field
 * state into the text boxes and enables or disables them, and the checkbox and selector handlers
 * all go through it. Each edit of a value box is parsed back into its float field, and -1 marks an
 * unset value throughout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// Form for prompting user for commit/revert config data
    /// </summary>
    public class frmCommitRevertConfig : Form
    {
        /// <summary>
        /// Device instance
        /// </summary>
        private KnightDevice Device;

        /// <summary>
        /// Bool to store true if commit is enabled
        /// </summary>
        public bool CommitEnabled = false;

        /// <summary>
        /// Selected commit data link
        /// </summary>
        public DataElementLink SelectedCommitDataLink = null;

        /// <summary>
        /// Selected commit value
        /// </summary>
        public float SelectedCommitValue = -1;

        /// <summary>
        /// Bool to store true if revert is enabled
        /// </summary>
        public bool RevertEnabled = false;

        /// <summary>
        /// Selected revert data link
        /// </summary>
        public DataElementLink SelectedRevertDataLink = null;

        /// <summary>
        /// Selected revert value
        /// </summary>
        public float SelectedRevertValue = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        public frmCommitRevertConfig(KnightDevice Device)
        {
            InitializeComponent();
            this.Device = Device;

            // InitializeComponent has already wired CheckedChanged, so setting Checked to true
            // here raises chkbxCommitEnabled_CheckedChanged at once. That runs UpdateControls
            // while SelectedCommitDataLink is still null and SelectedCommitValue is -1, so the
            // boxes stay empty until the final refresh.
            chkbxCommitEnabled.Checked = Device.CommitDefined;
            if (Device.CommitDefined)
            {
                CommitEnabled = true;
                SelectedCommitDataLink = Device.CommitDataLink;
                SelectedCommitValue = Device.CommitValue;
            }

            // As with commit, a true value fires the revert handler early, before the revert
            // fields below are filled.
            chkbxRevertEnabled.Checked = Device.RevertDefined;
            if (Device.RevertDefined)
            {
                RevertEnabled = true;
                SelectedRevertDataLink = Device.RevertDataLink;
                SelectedRevertValue = Device.RevertValue;
            }

            // This refresh is required because the early handler calls ran before the links and
            // values were copied. Setting the value box text here also fires its TextChanged
            // handler, which parses the shown text back into the value field.
            UpdateControls();

            Utilities.SetFormStartPosition(this, Device.ProjectManager.WorkspaceManager.MainForm);
        }

        /// <summary>
        /// Update control states for UI display
        /// </summary>
        private void UpdateControls()
        {
            // The checked branch only displays stored state. Because -1 is the unset marker, a
            // stored -1 shows as an empty box, while a set value such as 2.5 shows as its ToString
            // text.
            if (chkbxCommitEnabled.Checked)
            {
                txtbxCommitParameter.Text = SelectedCommitDataLink == null ? "" : SelectedCommitDataLink.LinkID;
                txtbxCommitValue.Text = SelectedCommitValue == -1 ? "" : SelectedCommitValue.ToString();
            }
            else
            {
                // Unchecking discards the selection by resetting the link to null and the value to
                // -1, so checking again starts blank. Clearing the text fires
                // txtbxCommitValue_TextChanged, but that handler skips parsing because the box is
                // unchecked, so it cannot overwrite the -1 set next.
                txtbxCommitParameter.Text = "";
                SelectedCommitDataLink = null;
                txtbxCommitValue.Text = "";
                SelectedCommitValue = -1;
            }
            // The boxes follow the checkbox, so a disabled section can neither be edited nor
            // clicked.
            txtbxCommitParameter.Enabled = chkbxCommitEnabled.Checked;
            txtbxCommitValue.Enabled = chkbxCommitEnabled.Checked;

            // The revert section follows the same display, null and -1 reset rules as commit.
            if (chkbxRevertEnabled.Checked)
            {
                txtbxRevertParameter.Text = SelectedRevertDataLink == null ? "" : SelectedRevertDataLink.LinkID;
                txtbxRevertValue.Text = SelectedRevertValue == -1 ? "" : SelectedRevertValue.ToString();
            }
            else
            {
                txtbxRevertParameter.Text = "";
                SelectedRevertDataLink = null;
                txtbxRevertValue.Text = "";
                SelectedRevertValue = -1;
            }
            txtbxRevertParameter.Enabled = chkbxRevertEnabled.Checked;
            txtbxRevertValue.Enabled = chkbxRevertEnabled.Checked;
        }

        /// <summary>
        /// Change event for commit enabled
        /// </summary>
        private void chkbxCommitEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the public flag in step with the checkbox; UpdateControls then shows or clears
            // the commit selection.
            CommitEnabled = chkbxCommitEnabled.Checked;
            UpdateControls();
        }

        /// <summary>
        /// Change event for revert enabled
        /// </summary>
        private void chkbxRevertEnabled_CheckedChanged(object sender, EventArgs e)
        {
            RevertEnabled = chkbxRevertEnabled.Checked;
            UpdateControls();
        }

        /// <summary>
        /// Mouse down event for commit data element selection
        /// </summary>
        private void txtbxCommitParameter_MouseDown(object sender, MouseEventArgs e)
        {
            // The link is chosen through frmDataElementSelector on a mouse press rather than by
            // typing, and the current link is passed in.
            if (chkbxCommitEnabled.Checked)
            {
                lblCommitParameter.Focus();
                frmDataElementSelector frm = new frmDataElementSelector(Device, SelectedCommitDataLink);
                DialogResult result = frm.ShowDialog();
                // Only OK takes the selector's link; any other result keeps the previous
                // SelectedCommitDataLink. UpdateControls then writes the link's LinkID into the
                // box.
                if (result == DialogResult.OK)
                {
                    SelectedCommitDataLink = frm.SelectedDataLink;
                    UpdateControls();
                }
            }
        }

        /// <summary>
        /// Mouse down event for revert data element selection
        /// </summary>
        private void txtbxRevertParameter_MouseDown(object sender, MouseEventArgs e)
        {
            // Same as the commit handler, including the rule that only OK takes a new link.
            if (chkbxRevertEnabled.Checked)
            {
                lblRevertParameter.Focus();
                frmDataElementSelector frm = new frmDataElementSelector(Device, SelectedRevertDataLink);
                DialogResult result = frm.ShowDialog();
                if (result == DialogResult.OK)
                {
                    SelectedRevertDataLink = frm.SelectedDataLink;
                    UpdateControls();
                }
            }
        }

        /// <summary>
        /// Text changed event for commit value
        /// </summary>
        private void txtbxCommitValue_TextChanged(object sender, EventArgs e)
        {
            // Text is parsed only while the section is enabled, so the clear that UpdateControls
            // makes on uncheck leaves the -1 reset intact. Each change reparses the whole text
            // through Utilities.FloatFromString.
            if (chkbxCommitEnabled.Checked)
            {
                SelectedCommitValue = Utilities.FloatFromString(txtbxCommitValue.Text);
            }
        }

        /// <summary>
        /// Text changed event for revert value
        /// </summary>
        private void txtbxRevertValue_TextChanged(object sender, EventArgs e)
        {
            // Same guard and parsing for the revert value.
            if (chkbxRevertEnabled.Checked)
            {
                SelectedRevertValue = Utilities.FloatFromString(txtbxRevertValue.Text);
            }
        }

        #region Component Designer Code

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
            // The container is disposed only on an explicit Dispose and only when one was created;
            // base.Dispose then releases the form and its child controls.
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
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblCommitParameter = new System.Windows.Forms.Label();
            this.lblCommitValue = new System.Windows.Forms.Label();
            this.txtbxCommitParameter = new System.Windows.Forms.TextBox();
            this.txtbxCommitValue = new System.Windows.Forms.TextBox();
            this.chkbxCommitEnabled = new System.Windows.Forms.CheckBox();
            this.chkbxRevertEnabled = new System.Windows.Forms.CheckBox();
            this.tbctrlMain = new System.Windows.Forms.TabControl();
            this.tbpgCommit = new System.Windows.Forms.TabPage();
            this.tbpgRevert = new System.Windows.Forms.TabPage();
            this.lblRevertParameter = new System.Windows.Forms.Label();
            this.txtbxRevertValue = new System.Windows.Forms.TextBox();
            this.lblRevertValue = new System.Windows.Forms.Label();
            this.txtbxRevertParameter = new System.Windows.Forms.TextBox();
            this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
            this.flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.tbctrlMain.SuspendLayout();
            this.tbpgCommit.SuspendLayout();
            this.tbpgRevert.SuspendLayout();
            this.tlpLayout.SuspendLayout();
            this.flpButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(126, 3);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(74, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(48, 3);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(74, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // lblCommitParameter
            // 
            this.lblCommitParameter.AutoSize = true;
            this.lblCommitParameter.Location = new System.Drawing.Point(2, 27);
            this.lblCommitParameter.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblCommitParameter.Name = "lblCommitParameter";
            this.lblCommitParameter.Size = new System.Drawing.Size(58, 13);
            this.lblCommitParameter.TabIndex = 5;
            this.lblCommitParameter.Text = "Parameter:";
            // 
            // lblCommitValue
            // 
            this.lblCommitValue.AutoSize = true;
            this.lblCommitValue.Location = new System.Drawing.Point(2, 53);
            this.lblCommitValue.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblCommitValue.Name = "lblCommitValue";
            this.lblCommitValue.Size = new System.Drawing.Size(37, 13);
            this.lblCommitValue.TabIndex = 6;
            this.lblCommitValue.Text = "Value:";
            // 
            // txtbxCommitParameter
            // 
            this.txtbxCommitParameter.Location = new System.Drawing.Point(67, 25);
            this.txtbxCommitParameter.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.txtbxCommitParameter.Name = "txtbxCommitParameter";
            this.txtbxCommitParameter.Size = new System.Drawing.Size(112, 20);
            this.txtbxCommitParameter.TabIndex = 1;
            this.txtbxCommitParameter.TabStop = false;
            this.txtbxCommitParameter.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtbxCommitParameter_MouseDown);
            // 
            // txtbxCommitValue
            // 
            this.txtbxCommitValue.Location = new System.Drawing.Point(67, 51);
            this.txtbxCommitValue.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.txtbxCommitValue.Name = "txtbxCommitValue";
            this.txtbxCommitValue.Size = new System.Drawing.Size(112, 20);
            this.txtbxCommitValue.TabIndex = 2;
            this.txtbxCommitValue.TextChanged += new System.EventHandler(this.txtbxCommitValue_TextChanged);
            // 
            // chkbxCommitEnabled
            // 
            this.chkbxCommitEnabled.AutoSize = true;
            this.chkbxCommitEnabled.Location = new System.Drawing.Point(6, 3);
            this.chkbxCommitEnabled.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.chkbxCommitEnabled.Name = "chkbxCommitEnabled";
            this.chkbxCommitEnabled.Size = new System.Drawing.Size(102, 17);
            this.chkbxCommitEnabled.TabIndex = 7;
            this.chkbxCommitEnabled.Text = "Commit Enabled";
            this.chkbxCommitEnabled.UseVisualStyleBackColor = true;
            this.chkbxCommitEnabled.CheckedChanged += new System.EventHandler(this.chkbxCommitEnabled_CheckedChanged);
            // 
            // chkbxRevertEnabled
            // 
            this.chkbxRevertEnabled.AutoSize = true;
            this.chkbxRevertEnabled.Location = new System.Drawing.Point(6, 3);
            this.chkbxRevertEnabled.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.chkbxRevertEnabled.Name = "chkbxRevertEnabled";
            this.chkbxRevertEnabled.Size = new System.Drawing.Size(100, 17);
            this.chkbxRevertEnabled.TabIndex = 8;
            this.chkbxRevertEnabled.Text = "Revert Enabled";
            this.chkbxRevertEnabled.UseVisualStyleBackColor = true;
            this.chkbxRevertEnabled.CheckedChanged += new System.EventHandler(this.chkbxRevertEnabled_CheckedChanged);
            // 
            // tbctrlMain
            // 
            this.tbctrlMain.Controls.Add(this.tbpgCommit);
            this.tbctrlMain.Controls.Add(this.tbpgRevert);
            this.tbctrlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbctrlMain.Location = new System.Drawing.Point(2, 3);
            this.tbctrlMain.Margin = new System.Windows.Forms.Padding(2, 3, 2, 0);
            this.tbctrlMain.Name = "tbctrlMain";
            this.tbctrlMain.SelectedIndex = 0;
            this.tbctrlMain.Size = new System.Drawing.Size(198, 102);
            this.tbctrlMain.TabIndex = 9;
            // 
            // tbpgCommit
            // 
            this.tbpgCommit.AutoScroll = true;
            this.tbpgCommit.Controls.Add(this.chkbxCommitEnabled);
            this.tbpgCommit.Controls.Add(this.lblCommitParameter);
            this.tbpgCommit.Controls.Add(this.txtbxCommitValue);
            this.tbpgCommit.Controls.Add(this.lblCommitValue);
            this.tbpgCommit.Controls.Add(this.txtbxCommitParameter);
            this.tbpgCommit.Location = new System.Drawing.Point(4, 22);
            this.tbpgCommit.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tbpgCommit.Name = "tbpgCommit";
            this.tbpgCommit.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tbpgCommit.Size = new System.Drawing.Size(190, 76);
            this.tbpgCommit.TabIndex = 0;
            this.tbpgCommit.Text = "Commit";
            this.tbpgCommit.UseVisualStyleBackColor = true;
            // 
            // tbpgRevert
            // 
            this.tbpgRevert.AutoScroll = true;
            this.tbpgRevert.Controls.Add(this.lblRevertParameter);
            this.tbpgRevert.Controls.Add(this.txtbxRevertValue);
            this.tbpgRevert.Controls.Add(this.lblRevertValue);
            this.tbpgRevert.Controls.Add(this.txtbxRevertParameter);
            this.tbpgRevert.Controls.Add(this.chkbxRevertEnabled);
            this.tbpgRevert.Location = new System.Drawing.Point(4, 22);
            this.tbpgRevert.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tbpgRevert.Name = "tbpgRevert";
            this.tbpgRevert.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tbpgRevert.Size = new System.Drawing.Size(190, 76);
            this.tbpgRevert.TabIndex = 1;
            this.tbpgRevert.Text = "Revert";
            this.tbpgRevert.UseVisualStyleBackColor = true;
            // 
            // lblRevertParameter
            // 
            this.lblRevertParameter.AutoSize = true;
            this.lblRevertParameter.Location = new System.Drawing.Point(2, 27);
            this.lblRevertParameter.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblRevertParameter.Name = "lblRevertParameter";
            this.lblRevertParameter.Size = new System.Drawing.Size(58, 13);
            this.lblRevertParameter.TabIndex = 11;
            this.lblRevertParameter.Text = "Parameter:";
            // 
            // txtbxRevertValue
            // 
            this.txtbxRevertValue.Location = new System.Drawing.Point(67, 51);
            this.txtbxRevertValue.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.txtbxRevertValue.Name = "txtbxRevertValue";
            this.txtbxRevertValue.Size = new System.Drawing.Size(112, 20);
            this.txtbxRevertValue.TabIndex = 10;
            this.txtbxRevertValue.TextChanged += new System.EventHandler(this.txtbxRevertValue_TextChanged);
            // 
            // lblRevertValue
            // 
            this.lblRevertValue.AutoSize = true;
            this.lblRevertValue.Location = new System.Drawing.Point(2, 53);
            this.lblRevertValue.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblRevertValue.Name = "lblRevertValue";
            this.lblRevertValue.Size = new System.Drawing.Size(37, 13);
            this.lblRevertValue.TabIndex = 12;
            this.lblRevertValue.Text = "Value:";
            // 
            // txtbxRevertParameter
            // 
            this.txtbxRevertParameter.Location = new System.Drawing.Point(67, 25);
            this.txtbxRevertParameter.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.txtbxRevertParameter.Name = "txtbxRevertParameter";
            this.txtbxRevertParameter.Size = new System.Drawing.Size(112, 20);
            this.txtbxRevertParameter.TabIndex = 9;
            this.txtbxRevertParameter.TabStop = false;
            this.txtbxRevertParameter.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtbxRevertParameter_MouseDown);
            // 
            // tlpLayout
            // 
            this.tlpLayout.ColumnCount = 1;
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpLayout.Controls.Add(this.tbctrlMain, 0, 0);
            this.tlpLayout.Controls.Add(this.flpButtons, 0, 1);
            this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpLayout.Location = new System.Drawing.Point(0, 0);
            this.tlpLayout.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tlpLayout.Name = "tlpLayout";
            this.tlpLayout.RowCount = 2;
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpLayout.Size = new System.Drawing.Size(202, 134);
            this.tlpLayout.TabIndex = 10;
            // 
            // flpButtons
            // 
            this.flpButtons.AutoScroll = true;
            this.flpButtons.Controls.Add(this.btnCancel);
            this.flpButtons.Controls.Add(this.btnOK);
            this.flpButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpButtons.Location = new System.Drawing.Point(0, 105);
            this.flpButtons.Margin = new System.Windows.Forms.Padding(0);
            this.flpButtons.Name = "flpButtons";
            this.flpButtons.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.flpButtons.Size = new System.Drawing.Size(202, 29);
            this.flpButtons.TabIndex = 10;
            // 
            // frmCommitRevertConfig
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(202, 134);
            this.ControlBox = false;
            this.Controls.Add(this.tlpLayout);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "frmCommitRevertConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Commit/Revert Configuration";
            this.tbctrlMain.ResumeLayout(false);
            this.tbpgCommit.ResumeLayout(false);
            this.tbpgCommit.PerformLayout();
            this.tbpgRevert.ResumeLayout(false);
            this.tbpgRevert.PerformLayout();
            this.tlpLayout.ResumeLayout(false);
            this.flpButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Layout

        /// <summary>
        /// Cancel button
        /// </summary>
        private Button btnCancel;

        /// <summary>
        /// OK button
        /// </summary>
        private Button btnOK;

        /// <summary>
        /// Commit parameter label
        /// </summary>
        private Label lblCommitParameter;

        /// <summary>
        /// Commit value label
        /// </summary>
        private Label lblCommitValue;

        /// <summary>
        /// Commit parameter text box
        /// </summary>
        private TextBox txtbxCommitParameter;

        /// <summary>
        /// Commit value text box
        /// </summary>
        private TextBox txtbxCommitValue;

        /// <summary>
        /// Commit enabled check box
        /// </summary>
        private CheckBox chkbxCommitEnabled;

        /// <summary>
        /// Revert enabled check box
        /// </summary>
        private CheckBox chkbxRevertEnabled;

        /// <summary>
        /// Main tab control
        /// </summary>
        private TabControl tbctrlMain;

        /// <summary>
        /// Commit tab page
        /// </summary>
        private TabPage tbpgCommit;

        /// <summary>
        /// Revert tab page
        /// </summary>
        private TabPage tbpgRevert;

        /// <summary>
        /// Revert parameter label
        /// </summary>
        private Label lblRevertParameter;

        /// <summary>
        /// Revert value text box
        /// </summary>
        private TextBox txtbxRevertValue;

        /// <summary>
        /// Revert value label
        /// </summary>
        private Label lblRevertValue;

        /// <summary>
        /// Revert parameter text box
        /// </summary>
        private TextBox txtbxRevertParameter;

        /// <summary>
        /// Table layout panel for dialog
        /// </summary>
        private TableLayoutPanel tlpLayout;

        /// <summary>
        /// Button control panel
        /// </summary>
        private FlowLayoutPanel flpButtons;

        #endregion
    }
}
