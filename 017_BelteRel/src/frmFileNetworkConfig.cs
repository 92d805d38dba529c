using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// Asks where on the device a file is loaded from or saved to: the device's IP address and a
    /// profile; the "Manual" profile takes protocol, user, password and path from the boxes.
    /// </summary>
    public class frmFileNetworkConfig : Form
    {
        private const string ManualProfileName = "Manual";

        private List<FileNetworkConfigurationProfile> Profiles;
        private NetworkResourceType ResourceType;

        private Label lblIPAddress;
        private TextBox txtIPAddress;
        private Label lblProfile;
        private ComboBox cmbxProfile;
        private Label lblProtocol;
        private ComboBox cmbxProtocol;
        private Label lblUsername;
        private TextBox txtUsername;
        private Label lblPassword;
        private TextBox txtPassword;
        private Label lblResourcePath;
        private TextBox txtResourcePath;
        private Button btnOK;
        private Button btnCancel;

        public string IPAddress { get { return txtIPAddress.Text.Trim(); } }
        public string ProfileName { get { return cmbxProfile.SelectedItem as string ?? ""; } }
        public string Protocol { get { return cmbxProtocol.SelectedItem as string ?? "HTTP"; } }
        public string Username { get { return txtUsername.Text; } }
        public string Password { get { return txtPassword.Text; } }
        public string ResourcePath { get { return txtResourcePath.Text; } }

        public frmFileNetworkConfig(Form ParentForm, List<FileNetworkConfigurationProfile> Profiles, string IPAddress, string ProfileName, NetworkResourceType ResourceType, string ActionText)
        {
            this.Profiles = Profiles;
            this.ResourceType = ResourceType;

            InitializeComponent();

            Text = ActionText + " " + (ResourceType == NetworkResourceType.ProjectFile ? "Project" : ResourceType.ToString()) + " - Device";
            btnOK.Text = ActionText;
            txtIPAddress.Text = IPAddress;
            foreach (FileNetworkConfigurationProfile Profile in Profiles) cmbxProfile.Items.Add(Profile.Name);
            int Index = cmbxProfile.Items.IndexOf(ProfileName);
            cmbxProfile.SelectedIndex = Index >= 0 ? Index : 0;

            if (ParentForm != null) Utilities.SetFormStartPosition(this, ParentForm);
        }

        /// <summary>
        /// Shows the chosen profile's settings; only the manual profile's can be edited.
        /// </summary>
        private void cmbxProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            FileNetworkConfigurationProfile Profile = Profiles.Find(P => P.Name == ProfileName);
            bool Manual = ProfileName == ManualProfileName;
            if (Profile != null)
            {
                cmbxProtocol.SelectedItem = Profile.Protocol;
                txtUsername.Text = Profile.Username;
                txtPassword.Text = Profile.Password;
                txtResourcePath.Text = Profile.GetNetworkResourcePath(ResourceType);
            }
            cmbxProtocol.Enabled = txtUsername.Enabled = txtPassword.Enabled = txtResourcePath.Enabled = Manual;
        }

        private static Label NewLabel(string Text, int Y)
        {
            return new Label { AutoSize = true, Location = new Point(12, Y + 3), Text = Text };
        }

        private void InitializeComponent()
        {
            this.lblIPAddress = NewLabel("IP Address:", 12);
            this.txtIPAddress = new TextBox { Location = new Point(110, 12), Size = new Size(260, 20), TabIndex = 0, Name = "txtIPAddress" };
            this.lblProfile = NewLabel("Profile:", 40);
            this.cmbxProfile = new ComboBox { Location = new Point(110, 40), Size = new Size(260, 21), DropDownStyle = ComboBoxStyle.DropDownList, TabIndex = 1, Name = "cmbxProfile" };
            this.lblProtocol = NewLabel("Protocol:", 68);
            this.cmbxProtocol = new ComboBox { Location = new Point(110, 68), Size = new Size(100, 21), DropDownStyle = ComboBoxStyle.DropDownList, TabIndex = 2, Name = "cmbxProtocol" };
            this.cmbxProtocol.Items.AddRange(new object[] { "HTTP", "FTP" });
            this.lblUsername = NewLabel("Username:", 96);
            this.txtUsername = new TextBox { Location = new Point(110, 96), Size = new Size(260, 20), TabIndex = 3, Name = "txtUsername" };
            this.lblPassword = NewLabel("Password:", 124);
            this.txtPassword = new TextBox { Location = new Point(110, 124), Size = new Size(260, 20), TabIndex = 4, UseSystemPasswordChar = true, Name = "txtPassword" };
            this.lblResourcePath = NewLabel("Path:", 152);
            this.txtResourcePath = new TextBox { Location = new Point(110, 152), Size = new Size(260, 20), TabIndex = 5, Name = "txtResourcePath" };
            this.btnOK = new Button { Location = new Point(214, 188), Size = new Size(75, 23), TabIndex = 6, DialogResult = DialogResult.OK, UseVisualStyleBackColor = true };
            this.btnCancel = new Button { Location = new Point(295, 188), Size = new Size(75, 23), TabIndex = 7, Text = "Cancel", DialogResult = DialogResult.Cancel, UseVisualStyleBackColor = true };
            this.cmbxProfile.SelectedIndexChanged += new EventHandler(this.cmbxProfile_SelectedIndexChanged);
            this.SuspendLayout();
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(384, 223);
            this.Controls.AddRange(new Control[] { this.lblIPAddress, this.txtIPAddress, this.lblProfile, this.cmbxProfile, this.lblProtocol, this.cmbxProtocol,
                this.lblUsername, this.txtUsername, this.lblPassword, this.txtPassword, this.lblResourcePath, this.txtResourcePath, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmFileNetworkConfig";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
