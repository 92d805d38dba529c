using System.Windows.Forms;

namespace UiElements
{
    /// <summary>
    /// Asks for a name to replace and the name to put in its place; OK or Cancel.
    /// </summary>
    public class FindReplace : Form
    {
        readonly TextBox oldname = new TextBox { Left = 100, Top = 12, Width = 172, Name = "OldNameBox" };
        readonly TextBox newname = new TextBox { Left = 100, Top = 40, Width = 172, Name = "NewNameBox" };

        public FindReplace()
        {
            Text = "Replace Variable Name";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(284, 106);
            Button ok = new Button { Text = "OK", Left = 116, Top = 70, DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Left = 197, Top = 70, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] {
                new Label { Text = "Old name:", Left = 12, Top = 15, Width = 85 }, oldname,
                new Label { Text = "New name:", Left = 12, Top = 43, Width = 85 }, newname, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string OldName
        {
            get { return oldname.Text; }
            set { oldname.Text = value ?? string.Empty; }
        }

        public string NewName
        {
            get { return newname.Text; }
            set { newname.Text = value ?? string.Empty; }
        }
    }
}
