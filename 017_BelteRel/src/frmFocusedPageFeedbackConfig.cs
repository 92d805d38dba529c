using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// Turns a device's focused page feedback on or off: the data element the focused page's ID
    /// is written to, and its interval (ms).
    /// </summary>
    public class frmFocusedPageFeedbackConfig : Form
    {
        private KnightDevice Device;
        private CheckBox chkbxEnabled;
        private Label lblParameter;
        private TextBox txtbxParameter;
        private Label lblInterval;
        private TextBox txtbxInterval;
        private Button btnOK;
        private Button btnCancel;

        public bool FocusedPageFeedbackEnabled { get { return chkbxEnabled.Checked; } }
        public DataElementLink SelectedDataLink = null;
        public int SelectedFocusedPageFeedbackInterval { get { return Utilities.IntFromString(txtbxInterval.Text); } }

        public frmFocusedPageFeedbackConfig(KnightDevice Device)
        {
            this.Device = Device;
            InitializeComponent();

            Text = "Focused Page Feedback - " + Device.Name;
            if (Device.FocusedPageFeedbackDefined) SelectedDataLink = Device.FocusedPageFeedbackDataLink;
            chkbxEnabled.Checked = Device.FocusedPageFeedbackDefined;
            txtbxInterval.Text = Device.FocusedPageFeedbackInterval > 0 ? Device.FocusedPageFeedbackInterval.ToString() : "";
            UpdateControls();
        }

        private void UpdateControls()
        {
            txtbxParameter.Text = SelectedDataLink?.LinkID ?? "";
            txtbxParameter.Enabled = txtbxInterval.Enabled = chkbxEnabled.Checked;
        }

        private void txtbxParameter_MouseDown(object sender, MouseEventArgs e)
        {
            frmDataElementSelector Selector = new frmDataElementSelector(Device, SelectedDataLink);
            if (Selector.ShowDialog() == DialogResult.OK)
            {
                SelectedDataLink = Selector.SelectedDataLink;
                UpdateControls();
            }
        }

        private void InitializeComponent()
        {
            this.chkbxEnabled = new CheckBox { AutoSize = true, Location = new Point(12, 12), Text = "Focused page feedback enabled", TabIndex = 0 };
            this.lblParameter = new Label { AutoSize = true, Location = new Point(12, 43), Text = "Parameter:" };
            this.txtbxParameter = new TextBox { Location = new Point(110, 40), Size = new Size(260, 20), ReadOnly = true, TabIndex = 1, Name = "txtbxParameter" };
            this.lblInterval = new Label { AutoSize = true, Location = new Point(12, 69), Text = "Interval (ms):" };
            this.txtbxInterval = new TextBox { Location = new Point(110, 66), Size = new Size(80, 20), TabIndex = 2, Name = "txtbxInterval" };
            this.btnOK = new Button { Location = new Point(214, 124), Size = new Size(75, 23), TabIndex = 4, Text = "OK", DialogResult = DialogResult.OK, UseVisualStyleBackColor = true };
            this.btnCancel = new Button { Location = new Point(295, 124), Size = new Size(75, 23), TabIndex = 5, Text = "Cancel", DialogResult = DialogResult.Cancel, UseVisualStyleBackColor = true };
            this.chkbxEnabled.CheckedChanged += (s, e) => UpdateControls();
            this.txtbxParameter.MouseDown += new MouseEventHandler(this.txtbxParameter_MouseDown);
            this.SuspendLayout();
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(384, 159);
            this.Controls.AddRange(new Control[] { this.chkbxEnabled, this.lblParameter, this.txtbxParameter, this.lblInterval, this.txtbxInterval, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmFocusedPageFeedbackConfig";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
