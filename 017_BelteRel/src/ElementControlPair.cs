using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// Connects a custom page config element (the reference) to a visual element (control) that
    /// is contained within the custom page presented to the user.
    /// </summary>
    public class ElementControlPair
    {
        /// <summary>
        /// The custom page config element.
        /// </summary>
        public CustomPageElement ElementRef;

        /// <summary>
        /// The control (some visual element).
        /// </summary>
        public Control ControlRef;

        /// <summary>
        /// A border around the uderlying control.
        /// </summary>
        public Control BorderControlRef;

        public ElementControlPair(CustomPageElement Element, Control Control)
        {
            ElementRef = Element;
            ControlRef = Control;
            // Null means the element is shown without a border; code reading BorderControlRef must
            // check for null before using it.
            BorderControlRef = null;
        }
        /// <summary>
        /// Use this overload when a border control is drawn around the element's control, so the
        /// pair tracks both and the border can follow the control.
        /// </summary>
        public ElementControlPair(CustomPageElement Element, Control Control, Control BorderControl)
        {
            ElementRef = Element;
            ControlRef = Control;
            BorderControlRef = BorderControl;
        }
    }
}
