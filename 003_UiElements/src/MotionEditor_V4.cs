/*
 * Tab page deriving from DgvEditorTab without adding any members or behaviour.
 */
namespace UiElements
{
    public class MotionEditor_V4 : DgvEditorTab
    {

        public MotionEditor_V4() : base()
        {

        }


    }
}
