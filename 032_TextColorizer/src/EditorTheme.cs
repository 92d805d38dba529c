/*
 * Holds the colours for one editor look: background, default text and one colour per token kind,
 * plus the code font.
 */
using System.Drawing;

namespace TextColorizer
{
    public class EditorTheme
    {
        public Color EditorBackColor;
        public Color EditorForeColor;
        public Color KeywordColor;
        public Color MacroColor;
        public Color PreDefColor;
        public Color CommentColor;
        public Color ExtraCommentColor;
        public Color LiteralColor;
        public Font CodeFont;

        /// <summary>
        /// Parameters map by position, with back colour first and font last.
        /// </summary>
        public EditorTheme(Color bc, Color fc, Color kc, Color mc, Color pc, Color cc, Color ec, Color lc, Font f)
        {
            EditorBackColor = bc;
            EditorForeColor = fc;
            KeywordColor = kc;
            MacroColor = mc;
            PreDefColor = pc;
            CommentColor = cc;
            ExtraCommentColor = ec;
            LiteralColor = lc;
            CodeFont = f;
        }
    }
}
