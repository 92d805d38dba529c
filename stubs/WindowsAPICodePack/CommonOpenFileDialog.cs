// Stand-in for Microsoft.WindowsAPICodePack.Dialogs' CommonOpenFileDialog (not served on NuGet
// for net48 here): only the members BelteRel calls, shown through the WinForms folder and file
// dialogs.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult { None, Ok, Cancel }

    public class CommonOpenFileDialog : IDisposable
    {
        public bool IsFolderPicker { get; set; }
        public bool Multiselect { get; set; }
        public string Title { get; set; } = "";
        public string InitialDirectory { get; set; } = "";
        public string FileName { get; private set; } = "";

        public CommonFileDialogResult ShowDialog()
        {
            if (IsFolderPicker)
            {
                using (FolderBrowserDialog Dialog = new FolderBrowserDialog { Description = Title, SelectedPath = InitialDirectory })
                {
                    if (Dialog.ShowDialog() != DialogResult.OK) return CommonFileDialogResult.Cancel;
                    FileName = Dialog.SelectedPath;
                }
            }
            else
            {
                using (OpenFileDialog Dialog = new OpenFileDialog { Title = Title, InitialDirectory = InitialDirectory, Multiselect = Multiselect })
                {
                    if (Dialog.ShowDialog() != DialogResult.OK) return CommonFileDialogResult.Cancel;
                    FileName = Dialog.FileName;
                }
            }
            return CommonFileDialogResult.Ok;
        }

        public void Dispose() { }
    }
}
