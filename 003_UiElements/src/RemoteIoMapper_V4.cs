/*
 * Tab page deriving from DgvEditorTab without adding any members or behaviour.
 */
namespace UiElements
{
    public class RemoteIoMapper_V4 : DgvEditorTab
    {

        public RemoteIoMapper_V4() : base()
        {

        }

    }
}
