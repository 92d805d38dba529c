using System.Net;
using System.Windows.Forms;

namespace KnightIpDialog
{
    /// <summary>
    /// Asks for the drive's IP address. IPAddress holds the address shown and, after OK, the one
    /// entered; OK is taken only for a valid IPv4 address.
    /// </summary>
    public class IpAddressDialog : Form
    {
        readonly TextBox address = new TextBox { Left = 100, Top = 12, Width = 172, Name = "IpAddressBox" };

        public IpAddressDialog()
        {
            Text = "Drive IP Address";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(284, 78);
            Button ok = new Button { Text = "OK", Left = 116, Top = 42 };
            Button cancel = new Button { Text = "Cancel", Left = 197, Top = 42, DialogResult = DialogResult.Cancel };
            ok.Click += Ok_Click;
            Controls.AddRange(new Control[] { new Label { Text = "IP address:", Left = 12, Top = 15, Width = 85 }, address, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string IPAddress
        {
            get { return address.Text.Trim(); }
            set { address.Text = value ?? string.Empty; }
        }

        void Ok_Click(object sender, System.EventArgs e)
        {
            IPAddress parsed;
            if (System.Net.IPAddress.TryParse(IPAddress, out parsed) && parsed.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && IPAddress.Split('.').Length == 4)
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show("Enter an IP address such as 192.168.1.10.", "Invalid IP address", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
