using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// Asks for one line of text (a password is masked); EnteredText holds it after OK.
    /// </summary>
    public class frmTextEntry : Form
    {
        private Label lblPrompt;
        private TextBox txtEntry;
        private Button btnOK;
        private Button btnCancel;

        public string EnteredText = "";

        public frmTextEntry(Form ParentForm, string Title, string Prompt, string InitialText, bool Password)
        {
            InitializeComponent();

            Text = Title;
            lblPrompt.Text = Prompt;
            txtEntry.Text = InitialText;
            txtEntry.UseSystemPasswordChar = Password;

            if (ParentForm != null) Utilities.SetFormStartPosition(this, ParentForm);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            EnteredText = txtEntry.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new Label();
            this.txtEntry = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblPrompt
            // 
            this.lblPrompt.AutoSize = true;
            this.lblPrompt.Location = new Point(12, 15);
            this.lblPrompt.Name = "lblPrompt";
            // 
            // txtEntry
            // 
            this.txtEntry.Location = new Point(110, 12);
            this.txtEntry.Name = "txtEntry";
            this.txtEntry.Size = new Size(260, 20);
            this.txtEntry.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Location = new Point(214, 46);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(295, 46);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // frmTextEntry
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(384, 81);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.txtEntry);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTextEntry";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
