using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// A message box whose size follows its text and whose background takes the colour given
    /// (the welcome message is yellow). Bold sets the text in bold.
    /// </summary>
    public static class FlexibleMessageBox
    {
        public static DialogResult Show(IWin32Window Owner, string Text)
        {
            return Show(Owner, Text, "", MessageBoxButtons.OK, MessageBoxIcon.None, SystemColors.Control, false);
        }

        public static DialogResult Show(IWin32Window Owner, string Text, string Caption)
        {
            return Show(Owner, Text, Caption, MessageBoxButtons.OK, MessageBoxIcon.None, SystemColors.Control, false);
        }

        public static DialogResult Show(IWin32Window Owner, string Text, string Caption, MessageBoxButtons Buttons)
        {
            return Show(Owner, Text, Caption, Buttons, MessageBoxIcon.None, SystemColors.Control, false);
        }

        public static DialogResult Show(IWin32Window Owner, string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon)
        {
            return Show(Owner, Text, Caption, Buttons, Icon, SystemColors.Control, false);
        }

        public static DialogResult Show(IWin32Window Owner, string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon, Color BackColor)
        {
            return Show(Owner, Text, Caption, Buttons, Icon, BackColor, false);
        }

        public static DialogResult Show(IWin32Window Owner, string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon, Color BackColor, bool Bold)
        {
            // Callers on worker threads show the box on the owner's thread.
            Control OwnerControl = Owner as Control;
            if (OwnerControl != null && OwnerControl.InvokeRequired)
            {
                return (DialogResult)OwnerControl.Invoke(new Func<DialogResult>(() => Show(Owner, Text, Caption, Buttons, Icon, BackColor, Bold)));
            }

            using (Form Box = BuildForm(Text, Caption, Buttons, Icon, BackColor, Bold))
            {
                return (OwnerControl != null && OwnerControl.Visible) ? Box.ShowDialog(Owner) : Box.ShowDialog();
            }
        }

        private static Form BuildForm(string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon, Color BackColor, bool Bold)
        {
            Form Box = new Form
            {
                Text = Caption ?? "",
                BackColor = BackColor,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.CenterParent,
                AutoScaleMode = AutoScaleMode.Font,
            };

            // The text sets the width up to two thirds of the screen, and the height up to most of it
            Rectangle Screen = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            Font TextFont = new Font(SystemFonts.MessageBoxFont ?? Control.DefaultFont, Bold ? FontStyle.Bold : FontStyle.Regular);
            Size TextSize = TextRenderer.MeasureText(Text ?? "", TextFont, new Size(Screen.Width * 2 / 3, 0), TextFormatFlags.WordBreak);
            int IconWidth = 0;

            Icon SystemIcon = IconFromMessageBoxIcon(Icon);
            if (SystemIcon != null)
            {
                PictureBox IconBox = new PictureBox { Image = SystemIcon.ToBitmap(), Location = new Point(12, 12), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.StretchImage };
                Box.Controls.Add(IconBox);
                IconWidth = 44;
            }

            Label Message = new Label
            {
                Text = Text ?? "",
                Font = TextFont,
                AutoSize = false,
                Location = new Point(12 + IconWidth, 12),
                Size = new Size(TextSize.Width + 8, Math.Min(TextSize.Height + 4, Screen.Height * 2 / 3)),
                BackColor = Color.Transparent,
            };
            Box.Controls.Add(Message);

            string[] ButtonTexts;
            DialogResult[] Results;
            switch (Buttons)
            {
                case MessageBoxButtons.OKCancel: ButtonTexts = new[] { "OK", "Cancel" }; Results = new[] { DialogResult.OK, DialogResult.Cancel }; break;
                case MessageBoxButtons.AbortRetryIgnore: ButtonTexts = new[] { "Abort", "Retry", "Ignore" }; Results = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }; break;
                case MessageBoxButtons.YesNoCancel: ButtonTexts = new[] { "Yes", "No", "Cancel" }; Results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
                case MessageBoxButtons.YesNo: ButtonTexts = new[] { "Yes", "No" }; Results = new[] { DialogResult.Yes, DialogResult.No }; break;
                case MessageBoxButtons.RetryCancel: ButtonTexts = new[] { "Retry", "Cancel" }; Results = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
                default: ButtonTexts = new[] { "OK" }; Results = new[] { DialogResult.OK }; break;
            }

            int ButtonTop = Math.Max(Message.Bottom, 44) + 12;
            int ButtonsWidth = ButtonTexts.Length * 81;
            int ClientWidth = Math.Max(Message.Right + 12, ButtonsWidth + 12);
            for (int i = 0; i < ButtonTexts.Length; i++)
            {
                Button B = new Button
                {
                    Text = ButtonTexts[i],
                    DialogResult = Results[i],
                    Size = new Size(75, 23),
                    Location = new Point(ClientWidth - ButtonsWidth + i * 81, ButtonTop),
                    BackColor = SystemColors.Control,
                    UseVisualStyleBackColor = true,
                };
                Box.Controls.Add(B);
                if (i == 0) Box.AcceptButton = B;
                if (Results[i] == DialogResult.Cancel || Results[i] == DialogResult.No || ButtonTexts.Length == 1) Box.CancelButton = B;
            }

            Box.ClientSize = new Size(ClientWidth, ButtonTop + 23 + 12);
            return Box;
        }

        private static Icon IconFromMessageBoxIcon(MessageBoxIcon Icon)
        {
            switch (Icon)
            {
                case MessageBoxIcon.Error: return SystemIcons.Error;
                case MessageBoxIcon.Warning: return SystemIcons.Warning;
                case MessageBoxIcon.Information: return SystemIcons.Information;
                case MessageBoxIcon.Question: return SystemIcons.Question;
                default: return null;
            }
        }
    }
}
