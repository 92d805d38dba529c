/*
 * Collects character ranges per token kind and turns them into one format per character for RTF
 * output. GetPossibleFormats builds eight formats from a theme, and their order also fixes the RTF
 * colour table indexes. GetFormatInfo starts every character at the first format and paints each
 * kind's ranges over it. FormatInfo compares by value, so formats built in separate calls still
 * match.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TextColorizer
{
    public class TokenLocations
    {
        public List<TokenLocation> Comments;
        public List<TokenLocation> ExtraComments;
        public List<TokenLocation> Literals;
        public List<TokenLocation> Keywords;
        public List<TokenLocation> Predefs;
        public List<TokenLocation> Macros;

        public TokenLocations()
        {
            Comments = new List<TokenLocation>();
            ExtraComments = new List<TokenLocation>();
            Literals = new List<TokenLocation>();
            Keywords = new List<TokenLocation>();
            Predefs = new List<TokenLocation>();
            Macros = new List<TokenLocation>();
        }

        /// <summary>
        /// Every range must lie within 0..size-1, or the write throws. Kinds are painted in the
        /// order below, so a character in both a comment range and a keyword range ends up as
        /// keyword. No character receives the back colour entry.
        /// </summary>
        public FormatInfo[] GetFormatInfo(int size, EditorTheme theme)
        {
            FormatInfo[] possibleFormat = GetPossibleFormats(theme);
            FormatInfo NormalText = possibleFormat[0];
            FormatInfo BackColor = possibleFormat[1];
            FormatInfo CommentText = possibleFormat[2];
            FormatInfo ExtraCommentText = possibleFormat[3];
            FormatInfo LiteralText = possibleFormat[4];
            FormatInfo KeywordText = possibleFormat[5];
            FormatInfo PreDefText = possibleFormat[6];
            FormatInfo MacroText = possibleFormat[7];

            FormatInfo[] formatInfo = new FormatInfo[size];
            for(int i = 0; i < formatInfo.Length; i++)
            {
                formatInfo[i] = NormalText;
            }

            SetFormatInfo(formatInfo, CommentText, Comments);
            SetFormatInfo(formatInfo, ExtraCommentText, ExtraComments);
            SetFormatInfo(formatInfo, LiteralText, Literals);
            SetFormatInfo(formatInfo, KeywordText, Keywords);
            SetFormatInfo(formatInfo, PreDefText, Predefs);
            SetFormatInfo(formatInfo, MacroText, Macros);

            return formatInfo;
        }

        /// <summary>
        /// Builds new objects on each call, in this order: fore, back, comment, extra comment,
        /// literal, keyword, predef, macro. GetFormatInfo reads them by index and RtfGenerator
        /// numbers colours in the same order, so both depend on it. The back colour keeps its slot
        /// even though no text uses it.
        /// </summary>
        public static FormatInfo[] GetPossibleFormats(EditorTheme theme)
        {
            List<FormatInfo> info = new List<FormatInfo>();
            info.AddRange(new FormatInfo[]
            {
                new FormatInfo(theme.EditorForeColor, theme.CodeFont),
                new FormatInfo(theme.EditorBackColor, theme.CodeFont),
                new FormatInfo(theme.CommentColor, theme.CodeFont),
                new FormatInfo(theme.ExtraCommentColor, theme.CodeFont),
                new FormatInfo(theme.LiteralColor, theme.CodeFont),
                new FormatInfo(theme.KeywordColor, theme.CodeFont),
                new FormatInfo(theme.PreDefColor, theme.CodeFont),
                new FormatInfo(theme.MacroColor, theme.CodeFont)
            });
            return info.ToArray();
        }

        private static void SetFormatInfo(FormatInfo[] info, FormatInfo template, List<TokenLocation> locations)
        {
            foreach (TokenLocation loc in locations)
            {
                for (int i = 0; i < loc.Length; i++)
                {
                    info[loc.Start + i] = template;
                }
            }
        }

        public class FormatInfo
        {
            public Color TextColor;
            public Font TextFont;

            public FormatInfo(Color c, Font f)
            {
                TextColor = c;
                TextFont = f;
            }

            /// <summary>
            /// Equal when both are null, or when both have the same ARGB channels and the same font
            /// name, size, italic, bold and underline. If only one side is null, the result is
            /// false.
            /// </summary>
            public static bool operator==(FormatInfo a, FormatInfo b)
            {
                if (ReferenceEquals(a, b)) return true;
                if (ReferenceEquals(a, null)) return false;
                if (ReferenceEquals(b, null)) return false;
                
                return SameColor(a.TextColor, b.TextColor) && SameFont(a.TextFont, b.TextFont);
            }

            /// <summary>
            /// Exact negation of ==.
            /// </summary>
            public static bool operator!=(FormatInfo a, FormatInfo b)
            {
                if (ReferenceEquals(a, b)) return false;
                if (ReferenceEquals(a, null)) return true;
                if (ReferenceEquals(b, null)) return true;

                return !SameColor(a.TextColor, b.TextColor) || !SameFont(a.TextFont, b.TextFont);
            }

            /// <summary>
            /// Colours match on channels alone, so a named colour and an ARGB colour with the same
            /// values are equal.
            /// </summary>
            private static bool SameColor(Color a, Color b)
            {
                if (ReferenceEquals(a, b)) return true;
                if (ReferenceEquals(a, null)) return false;
                if (ReferenceEquals(b, null)) return false;

                return a.A == b.A &&
                       a.R == b.R &&
                       a.G == b.G &&
                       a.B == b.B;
            }

            private static bool SameFont(Font a, Font b)
            {
                if (ReferenceEquals(a, b)) return true;
                if (a is null || b is null) return false;

                return a.Name == b.Name &&
                       a.Size == b.Size &&
                       a.Italic == b.Italic &&
                       a.Bold == b.Bold &&
                       a.Underline == b.Underline;
            }
        }
    }
}
