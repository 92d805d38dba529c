/*
 * Tab page deriving from DgvEditorTab without adding any members or behaviour.
 */
namespace UiElements
{
    public class LocalIoMapper_V4 : DgvEditorTab
    {

        public LocalIoMapper_V4() : base()
        {

        }

    }
}
