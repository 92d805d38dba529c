/*
 * Empty tab page from which LocalIoMapper_V4, MotionEditor_V4 and RemoteIoMapper_V4 derive.
 */
using System.Windows.Forms;

namespace UiElements
{
    public class DgvEditorTab : TabPage
    {

        public DgvEditorTab() : base()
        {

        }

    }
}
