using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// Edits the refresh rates (ms) a device offers and its default one.
    /// </summary>
    public class frmRefreshRateConfig : Form
    {
        private Label lblRates;
        private TextBox txtRates;
        private Label lblDefault;
        private TextBox txtDefault;
        private Button btnOK;
        private Button btnCancel;

        public List<int> RefreshRates;
        public int DefaultRefreshRate;

        public frmRefreshRateConfig(KnightDevice Device)
        {
            InitializeComponent();

            Text = "Refresh Rates - " + Device.Name;
            RefreshRates = new List<int>(Device.RefreshRates);
            DefaultRefreshRate = Device.DefaultRefreshRate;
            txtRates.Text = string.Join(", ", RefreshRates);
            txtDefault.Text = DefaultRefreshRate.ToString();
        }

        /// <summary>
        /// Rates are positive whole milliseconds, kept sorted and unique; the default must be one of them.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            List<int> Rates = new List<int>();
            foreach (string Part in txtRates.Text.Split(new[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int Rate;
                if (!int.TryParse(Part, out Rate) || Rate <= 0)
                {
                    FlexibleMessageBox.Show(this, "Invalid refresh rate: " + Part, "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Rates.Add(Rate);
            }
            int Default;
            if (Rates.Count == 0 || !int.TryParse(txtDefault.Text, out Default) || !Rates.Contains(Default))
            {
                FlexibleMessageBox.Show(this, "The default refresh rate must be one of the refresh rates.", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            RefreshRates = Rates.Distinct().OrderBy(R => R).ToList();
            DefaultRefreshRate = Default;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.lblRates = new Label { AutoSize = true, Location = new Point(12, 15), Text = "Refresh rates (ms):" };
            this.txtRates = new TextBox { Location = new Point(140, 12), Size = new Size(230, 20), TabIndex = 0, Name = "txtRates" };
            this.lblDefault = new Label { AutoSize = true, Location = new Point(12, 41), Text = "Default (ms):" };
            this.txtDefault = new TextBox { Location = new Point(140, 38), Size = new Size(80, 20), TabIndex = 1, Name = "txtDefault" };
            this.btnOK = new Button { Location = new Point(214, 72), Size = new Size(75, 23), TabIndex = 2, Text = "OK", UseVisualStyleBackColor = true };
            this.btnCancel = new Button { Location = new Point(295, 72), Size = new Size(75, 23), TabIndex = 3, Text = "Cancel", DialogResult = DialogResult.Cancel, UseVisualStyleBackColor = true };
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.SuspendLayout();
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(384, 107);
            this.Controls.AddRange(new Control[] { this.lblRates, this.txtRates, this.lblDefault, this.txtDefault, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRefreshRateConfig";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
