// Stand-in for Cyotek's ColorPickerDialog (Cyotek.Windows.Forms.ColorPicker, not served): the
// Color property and ShowDialog that BelteRel calls, picked through the WinForms colour dialog.
using System.Drawing;
using System.Windows.Forms;

namespace Cyotek.Windows.Forms
{
    public class ColorPickerDialog : System.ComponentModel.Component
    {
        public Color Color { get; set; } = Color.Black;

        public DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        public DialogResult ShowDialog(IWin32Window Owner)
        {
            using (ColorDialog Dialog = new ColorDialog { Color = Color, FullOpen = true, AnyColor = true })
            {
                DialogResult Result = Owner == null ? Dialog.ShowDialog() : Dialog.ShowDialog(Owner);
                if (Result == DialogResult.OK) Color = Dialog.Color;
                return Result;
            }
        }
    }
}
