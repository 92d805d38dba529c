using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// Turns a device's heartbeat on or off: the data element it writes, its interval (ms) and
    /// whether it is always active.
    /// </summary>
    public class frmHeartbeatConfig : Form
    {
        private KnightDevice Device;
        private CheckBox chkbxEnabled;
        private Label lblParameter;
        private TextBox txtbxParameter;
        private Label lblInterval;
        private TextBox txtbxInterval;
        private CheckBox chkbxAlwaysActive;
        private Button btnOK;
        private Button btnCancel;

        public bool HeartbeatEnabled { get { return chkbxEnabled.Checked; } }
        public DataElementLink SelectedDataLink = null;
        public int SelectedHeartbeatInterval { get { return Utilities.IntFromString(txtbxInterval.Text); } }
        public bool HeartbeatAlwaysActive { get { return chkbxAlwaysActive.Checked; } }

        public frmHeartbeatConfig(KnightDevice Device)
        {
            this.Device = Device;
            InitializeComponent();

            Text = "Heartbeat - " + Device.Name;
            if (Device.HeartbeatDefined) SelectedDataLink = Device.HeartbeatDataLink;
            chkbxEnabled.Checked = Device.HeartbeatDefined;
            txtbxInterval.Text = Device.HeartbeatInterval > 0 ? Device.HeartbeatInterval.ToString() : "";
            chkbxAlwaysActive.Checked = Device.HeartbeatAlwaysActive;
            UpdateControls();
        }

        private void UpdateControls()
        {
            txtbxParameter.Text = SelectedDataLink?.LinkID ?? "";
            txtbxParameter.Enabled = txtbxInterval.Enabled = chkbxAlwaysActive.Enabled = chkbxEnabled.Checked;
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
            this.chkbxEnabled = new CheckBox { AutoSize = true, Location = new Point(12, 12), Text = "Heartbeat enabled", TabIndex = 0 };
            this.lblParameter = new Label { AutoSize = true, Location = new Point(12, 43), Text = "Parameter:" };
            this.txtbxParameter = new TextBox { Location = new Point(110, 40), Size = new Size(260, 20), ReadOnly = true, TabIndex = 1, Name = "txtbxParameter" };
            this.lblInterval = new Label { AutoSize = true, Location = new Point(12, 69), Text = "Interval (ms):" };
            this.txtbxInterval = new TextBox { Location = new Point(110, 66), Size = new Size(80, 20), TabIndex = 2, Name = "txtbxInterval" };
            this.chkbxAlwaysActive = new CheckBox { AutoSize = true, Location = new Point(12, 94), Text = "Always active", TabIndex = 3 };
            this.btnOK = new Button { Location = new Point(214, 124), Size = new Size(75, 23), TabIndex = 4, Text = "OK", DialogResult = DialogResult.OK, UseVisualStyleBackColor = true };
            this.btnCancel = new Button { Location = new Point(295, 124), Size = new Size(75, 23), TabIndex = 5, Text = "Cancel", DialogResult = DialogResult.Cancel, UseVisualStyleBackColor = true };
            this.chkbxEnabled.CheckedChanged += (s, e) => UpdateControls();
            this.txtbxParameter.MouseDown += new MouseEventHandler(this.txtbxParameter_MouseDown);
            this.SuspendLayout();
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(384, 159);
            this.Controls.AddRange(new Control[] { this.chkbxEnabled, this.lblParameter, this.txtbxParameter, this.lblInterval, this.txtbxInterval, this.chkbxAlwaysActive, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmHeartbeatConfig";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
