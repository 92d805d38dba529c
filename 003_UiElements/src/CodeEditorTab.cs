/*
 * A tab page holding a rich text code editor with a one-line status bar beneath it, passing the
 * editor's text, RTF, lines, undo/redo and clipboard actions through to the owner. Each edit
 * raises CodeChanged and restarts a 100 ms timer; when the timer fires, Highlighter recolours the
 * whole box with Theme, or with its "Normal" theme when Theme is null. The TextChanged handler is
 * detached while colouring runs and reattached afterwards. Moving the caret or the selection
 * rewrites the status text with one-based line and column numbers.
 */
using System;
using System.Windows.Forms;
using TextColorizer;

namespace UiElements
{
    public class CodeEditorTab : TabPage
    {

        BetterRichTextBox CodeEditor;
        CCodeColorizer Highlighter;
        Timer ColorizeTimer;
        /// <summary>
        /// When false, edits no longer restart the colouring timer; CodeEditor_TextChanged checks
        /// it.
        /// </summary>
        bool ColoringEnabled = true;
        /// <summary>
        /// Pixels kept free at the bottom of the tab for the status strip; the editor gets the rest
        /// of the height.
        /// </summary>
        const int StatsHeight = 32;
        StatusStrip Stats;
        ToolStripStatusLabel EditorStatus;
        /// <summary>
        /// Raised with the tab as sender on each change of the editor's text, before colouring is
        /// rescheduled, but not while colouring runs.
        /// </summary>
        public EventHandler<EventArgs> CodeChanged = null;
        /// <summary>
        /// Colour theme handed to the colorizer. A change shows on the next tick, which
        /// RefreshTheme schedules.
        /// </summary>
        public EditorTheme Theme = null;

        public ContextMenuStrip EditorContextMenuStrip
        {
            get
            {
                return CodeEditor.ContextMenuStrip;
            }
            set
            {
                CodeEditor.ContextMenuStrip = value;
            }
        }

        public string Code
        {
            get
            {
                return CodeEditor.Text;
            }
            set
            {
                CodeEditor.Text = value;
            }
        }

        public string RtfCode
        {
            get
            {
                return CodeEditor.Rtf;
            }
            set
            {
                CodeEditor.Rtf = value;
            }
        }

        public bool CanUndo
        {
            get
            {
                return CodeEditor.CanUndo;
            }
        }

        public bool CanRedo
        {
            get
            {
                return CodeEditor.CanRedo;
            }
        }

        public string[] Lines
        {
            get
            {
                return CodeEditor.Lines;
            }
        }

        /// <summary>
        /// Write-only switch. Turning it on starts the timer, so the current text is coloured after
        /// 100 ms; turning it off cancels a pending tick, and the flag then keeps later edits from
        /// restarting it.
        /// </summary>
        public bool EnableColoring
        {
            set
            {
                ColoringEnabled = value;
                if (value)
                {
                    CodeEditor.TextChanged -= CodeEditor_TextChanged;
                    ColorizeTimer.Enabled = true;
                }
                else
                {
                    ColorizeTimer.Enabled = false;
                }
            }
        }

        public CodeEditorTab() : base()
        {
            // Width and Height are the tab's initial size here; the four-way anchor keeps the
            // editor stretched with the tab, StatsHeight pixels short of the bottom.
            CodeEditor = new BetterRichTextBox
            {
                Top = 0,
                Left = 0,
                Width = this.Width,
                Height = this.Height - StatsHeight,
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                AcceptsTab = true,
                WordWrap = false,
                AutoWordSelection = false,
                SelectionStart = 0,
                SelectionLength = 0
            };

            CodeEditor.TextChanged += CodeEditor_TextChanged;
            CodeEditor.SelectionChanged += UpdateStats;

            Controls.Add(CodeEditor);

            EditorStatus = new ToolStripStatusLabel
            {
                Text = "Line: 1, Column: 1"
            };

            Stats = new StatusStrip
            {
                Top = CodeEditor.Height,
                Left = 0,
                Width = this.Width,
                Height = StatsHeight
            };
            Stats.Items.Add(EditorStatus);
            Controls.Add(Stats);

            Highlighter = new CCodeColorizer();

            // Enabled at once, so the first tick colours whatever text the tab starts with.
            ColorizeTimer = new Timer
            {
                Interval = 100
            };
            ColorizeTimer.Tick += ColorizeTimer_Tick;
            ColorizeTimer.Enabled = true;
        }

        public void InsertText(string s)
        {
            InsertText(CodeEditor, s);
        }

        public void Undo()
        {
            CodeEditor.Undo();
        }

        public void Redo()
        {
            CodeEditor.Redo();
        }

        public void Cut()
        {
            CodeEditor.Cut();
        }

        public void Copy()
        {
            CodeEditor.Copy();
        }

        public void Paste()
        {
            CodeEditor.Paste();
        }

        /// <summary>
        /// Assigning SelectedText replaces the current selection with s, or inserts s at the caret
        /// when nothing is selected.
        /// </summary>
        protected static void InsertText(RichTextBox t, string s)
        {
            int a = t.SelectionStart;
            int b = t.SelectionLength;

            if(a < 0)
            {
                a = 0;
            }
            if(b < 0)
            {
                b = 0;
            }

            t.SelectedText = s;

        }

        private void ColorizeTimer_Tick(object sender, EventArgs e)
        {
            // Runs the body on the tab's UI thread.
            this.Invoke(new MethodInvoker(() =>
            {
            // Stopped first, so colouring runs once per pause in typing instead of every 100 ms.
            ColorizeTimer.Stop();
            try
            {
                // Detached so that TextChanged raised while colouring neither fires CodeChanged
                // nor restarts the timer; the finally block reattaches it even when ColorizeText
                // throws.
                CodeEditor.TextChanged -= CodeEditor_TextChanged;
                Highlighter.ColorizeText(CodeEditor, Theme != null ? Theme : Highlighter.GetTheme("Normal"));
            }
            finally
            {
                CodeEditor.TextChanged += CodeEditor_TextChanged;
            }
            }));
        }

        private void CodeEditor_TextChanged(object sender, EventArgs e)
        {
            if(CodeChanged != null)
            {
                CodeChanged(this, e);
            }

            // Each edit pushes the colouring 100 ms further out, so fast typing is coloured only
            // after a pause. With colouring switched off, edits leave the timer stopped.
            if (ColoringEnabled)
            {
                restarttimer();
            }
        }

        /// <summary>
        /// Line and column come from zero-based indexes plus one. Example: the caret at index 12 on
        /// a line starting at index 8 gives lc 1 and cc 4, shown as "Line: 2, Column: 5".
        /// </summary>
        private void UpdateStats(object sender, EventArgs e)
        {
            BetterRichTextBox t = (BetterRichTextBox)sender;

            int lc = t.GetLineFromCharIndex(t.SelectionStart);
            int cc = t.SelectionStart - t.GetFirstCharIndexFromLine(lc);

            if (t.SelectionLength == 0)
            {
                EditorStatus.Text = "Line: " + (lc + 1) + ", Column: " + (cc + 1);
            }
            else
            {
                // The end position is the index just after the last selected character.
                int l2 = t.GetLineFromCharIndex(t.SelectionStart + t.SelectionLength);
                int c2 = (t.SelectionStart + t.SelectionLength) - t.GetFirstCharIndexFromLine(l2);
                EditorStatus.Text = "Selection Start - Line: " + (lc + 1) + ", Column: " + (cc + 1)
                    + ", Selection End - Line: " + (l2 + 1) + ", Column: " + (c2 + 1);
            }
        }

        /// <summary>
        /// The timer is not owned by a container, so it is stopped here; a tick after the tab is
        /// gone would colour a box that no longer exists.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ColorizeTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        public void RefreshTheme()
        {
            // Recolours 100 ms later with the current Theme.
            restarttimer();
        }

        /// <summary>
        /// Stop then Start resets the countdown, so the tick comes 100 ms after the latest call.
        /// </summary>
        private void restarttimer()
        {
            ColorizeTimer.Stop();
            ColorizeTimer.Start();
        }
    }
}
