using System.Drawing;
using System.Windows.Forms;

namespace UiElements
{
    /// <summary>
    /// Rich text box for the code editor: a flag for Synchronization.Mutex (1 free, 0 held),
    /// batched updates and the scroll position as first shown line and column.
    /// </summary>
    public class BetterRichTextBox : RichTextBox
    {
        /// <summary>
        /// Passed by ref to Synchronization.Mutex so only one repaint runs at a time.
        /// </summary>
        public int Mutex = 1;

        int updates = 0;

        /// <summary>
        /// Holds layout until the matching EndUpdate; calls nest.
        /// </summary>
        public void BeginUpdate()
        {
            if (updates++ == 0)
            {
                SuspendLayout();
            }
        }

        public void EndUpdate()
        {
            if (updates > 0 && --updates == 0)
            {
                ResumeLayout();
                Invalidate();
            }
        }

        /// <summary>
        /// The first line shown at the top of the box; setting it scrolls that line to the top
        /// and keeps the selection.
        /// </summary>
        public int VScrollPos
        {
            get
            {
                return GetLineFromCharIndex(GetCharIndexFromPosition(new Point(1, 1)));
            }
            set
            {
                ScrollTo(value, HScrollPos);
            }
        }

        /// <summary>
        /// The column of the first character shown at the left of the top line.
        /// </summary>
        public int HScrollPos
        {
            get
            {
                int index = GetCharIndexFromPosition(new Point(1, 1));
                return index - GetFirstCharIndexFromLine(GetLineFromCharIndex(index));
            }
            set
            {
                ScrollTo(VScrollPos, value);
            }
        }

        void ScrollTo(int line, int column)
        {
            if (line < 0 || line >= Lines.Length)
            {
                return;
            }
            int start = SelectionStart;
            int length = SelectionLength;
            int first = GetFirstCharIndexFromLine(line);
            // Scrolling to the end first makes the wanted line come out at the top.
            Select(TextLength, 0);
            ScrollToCaret();
            Select(first + System.Math.Min(column, Lines[line].Length), 0);
            ScrollToCaret();
            Select(start, length);
        }
    }
}
