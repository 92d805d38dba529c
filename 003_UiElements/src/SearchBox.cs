using System.Windows.Forms;

namespace UiElements
{
    /// <summary>
    /// Asks for the text to find and whether case matters; OK or Cancel.
    /// </summary>
    public class SearchBox : Form
    {
        readonly TextBox term = new TextBox { Left = 12, Top = 12, Width = 260, Name = "SearchTermBox" };
        readonly CheckBox casesensitive = new CheckBox { Left = 12, Top = 40, Width = 260, Text = "Match case", Name = "CaseSensitiveBox" };

        public SearchBox()
        {
            Text = "Find";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(284, 106);
            Button ok = new Button { Text = "OK", Left = 116, Top = 70, DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Left = 197, Top = 70, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { term, casesensitive, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string SearchTerm
        {
            get { return term.Text; }
            set { term.Text = value ?? string.Empty; }
        }

        public bool IsCaseSensitive
        {
            get { return casesensitive.Checked; }
            set { casesensitive.Checked = value; }
        }
    }
}
