/*
 * Colours C source shown in a BetterRichTextBox. GetTokenPositions scans the text once and records
 * character ranges for comments, literals, keywords, predefined symbols and macros. ColorizeText
 * passes those ranges and an EditorTheme to RtfGenerator and replaces the box's whole RTF.
 * HighlightTokens instead recolours an existing box one range at a time through its selection.
 * GetTheme picks a theme by name.
 */
using Parsing;
using System.Drawing;
using System.Collections.Generic;
using UiElements;

namespace TextColorizer
{
    public class CCodeColorizer
    {
        /// <summary>
        /// ColorizeText saves the selection and scroll positions here before it replaces the RTF,
        /// and writes them back afterwards.
        /// </summary>
        private int SelectionStart = 0;
        private int SelectionLength = 0;
        private int CurrentVPosition = 0;
        private int CurrentHPosition = 0;
        private string code;

        /// <summary>
        /// The constructor takes its arguments in this order: back, fore, keyword, macro, predef,
        /// comment, extra comment, literal, font. Here that gives a white background, black text,
        /// blue keywords, green comments and goldenrod literals.
        /// </summary>
        private EditorTheme NormalTheme = new EditorTheme(Color.White,
                                                          Color.Black,
                                                          Color.Blue,
                                                          Color.Magenta,
                                                          Color.Purple,
                                                          Color.Green,
                                                          Color.SlateBlue,
                                                          Color.Goldenrod,
                                                          new Font("Lucida Console", 10, FontStyle.Bold, GraphicsUnit.Point));
        /// <summary>
        /// Dark variant: black background, light grey text, cyan keywords, lime comments, and
        /// yellow for /// and # lines.
        /// </summary>
        private EditorTheme TerminalTheme = new EditorTheme(Color.Black,
                                                            Color.LightGray,
                                                            Color.Cyan,
                                                            Color.Magenta,
                                                            Color.Pink,
                                                            Color.Lime,
                                                            Color.Yellow,
                                                            Color.Goldenrod,
                                                            new Font("Lucida Console", 10, FontStyle.Bold, GraphicsUnit.Point));

        /// <summary>
        /// The name is matched without regard to case, so "terminal" selects TerminalTheme; any
        /// other name falls back to NormalTheme. A null name throws in ToUpper. The field objects
        /// themselves are returned, so changes made to them persist.
        /// </summary>
        public EditorTheme GetTheme(string name)
        {
            switch(name.ToUpper())
            {
                case "NORMAL":
                    return NormalTheme;
                case "TERMINAL":
                    return TerminalTheme;
                default:
                    return NormalTheme;
            }
        }

        /// <summary>
        /// Scans with a window [code_pos, code_pos+size) that widens one character at a time until
        /// a rule matches. The match is then recorded, and scanning resumes just after it with size
        /// 1. Empty text, or a start at or past the end, gives empty lists.
        /// </summary>
        public TokenLocations GetTokenPositions(string code, int start = 0)
        {
            int code_pos = start;
            int size = 1;
            TokenLocations loc = new TokenLocations();
            while(!(code_pos + size > code.Length))
            {
                string token = code.Substring(code_pos, size);

                // A word counts only if the next character is a delimiter or whitespace, or the
                // window reaches the end. In "int x" the window "int" qualifies, but "in" does
                // not. Since isDelim is true at the end, the next line reads that index only when
                // it is in range.
                bool isDelim = (code_pos + size < code.Length) ? TextParsing.IsDelim(code[code_pos + size].ToString()) : true;
                bool isWhiteSpace = isDelim || TextParsing.IsWhiteSpace(code[code_pos + size].ToString());

                if (token.StartsWith("//") || token.StartsWith("#"))
                {
                    // A # line ends where a // comment does; the range includes its line break, or
                    // runs to the end of the text.
                    while ((code_pos + size < code.Length) && !token.EndsWith("\r\n") && !token.EndsWith("\r") && !token.EndsWith("\n"))
                    {
                        size++;
                        token = code.Substring(code_pos, size);
                    }
                    // /// and preprocessor lines go to ExtraComments; plain // lines go to
                    // Comments.
                    if (token.StartsWith("///") || token.StartsWith("#"))
                        loc.ExtraComments.Add(new TokenLocation(code_pos, size));
                    else
                        loc.Comments.Add(new TokenLocation(code_pos, size));
                    code_pos += size;
                    size = 1;
                } else if (token.StartsWith("/*"))
                {
                    while ((code_pos + size < code.Length) && !token.EndsWith("*/"))
                    {
                        size++;
                        token = code.Substring(code_pos, size);
                    }
                    loc.Comments.Add(new TokenLocation(code_pos, size));
                    code_pos += size;
                    size = 1;
                }
                else if (token.StartsWith("\""))
                {
                    // Stops at the first quote that is not preceded by a backslash. For example,
                    // "a\"b" runs through the quote after b.
                    while((code_pos + size < code.Length) && ((token.EndsWith("\\\"")) || !(token.Length > 1 && token.EndsWith("\""))))
                    {
                        size++;
                        token = code.Substring(code_pos, size);
                    }
                    loc.Literals.Add(new TokenLocation(code_pos, size));
                    code_pos += size;
                    size = 1;
                }
                else if (token.StartsWith("'"))
                {
                    // The same rule applies to character literals, so '\'' spans four characters.
                    while ((code_pos + size < code.Length) && ((token.EndsWith("\\\'")) || !(token.Length > 1 && token.EndsWith("'"))))
                    {
                        size++;
                        token = code.Substring(code_pos, size);
                    }
                    loc.Literals.Add(new TokenLocation(code_pos, size));
                    code_pos += size;
                    size = 1;
                }
                else if (isWhiteSpace && (CParsing.IsKeyword(token) || CParsing.IsTypeId(token)))
                {
                    loc.Keywords.Add(new TokenLocation(code_pos, size));
                    code_pos += size;
                    size = 1;
                }
                else if (isWhiteSpace && ( CParsing.IsMacro(token)))
                {
                    loc.Macros.Add(new TokenLocation(code_pos, size));
                    code_pos += size;
                    size = 1;
                }
                else if(isWhiteSpace && ( CParsing.IsPreDefinedSymbol(token)))
                {
                    loc.Predefs.Add(new TokenLocation(code_pos, size));
                    code_pos += size;
                    size = 1;
                } else if (TextParsing.IsWhiteSpace(token))
                {
                    code_pos++;
                    size = 1;
                } else if(size > 1 && TextParsing.IsDelim(token))
                {
                    size--;
                    code_pos++;
                }
                else if(size > 1 && TextParsing.IsDelim(token[size-1].ToString()))
                {
                    size--;
                    code_pos += size;
                    size = 1;
                } else
                {
                    size++;
                }
            }
            return loc;
        }

        /// <summary>
        /// Sets the whole text to the fore colour, then paints each range list through the
        /// selection. Later lists win where ranges overlap, with macros painted last. The font,
        /// background and selection are not restored.
        /// </summary>
        public void HighlightTokens(TokenLocations location, BetterRichTextBox rt, string themename)
        {
            EditorTheme theme = GetTheme(themename);
            rt.SelectionStart = 0;
            rt.SelectionLength = rt.Text.Length;
            rt.SelectionColor = theme.EditorForeColor;

            foreach (TokenLocation comment in location.Comments)
            {
                rt.SelectionStart = comment.Start;
                rt.SelectionLength = comment.Length;
                rt.SelectionColor = theme.CommentColor;
            }

            foreach(TokenLocation extracomment in location.ExtraComments)
            {
                rt.SelectionStart = extracomment.Start;
                rt.SelectionLength = extracomment.Length;
                rt.SelectionColor = theme.ExtraCommentColor;
            }

            foreach(TokenLocation literal in location.Literals)
            {
                rt.SelectionStart = literal.Start;
                rt.SelectionLength = literal.Length;
                rt.SelectionColor = theme.LiteralColor;
            }

            foreach(TokenLocation keyword in location.Keywords)
            {
                rt.SelectionStart = keyword.Start;
                rt.SelectionLength = keyword.Length;
                rt.SelectionColor = theme.KeywordColor;
            }

            foreach(TokenLocation predef in location.Predefs)
            {
                rt.SelectionStart = predef.Start;
                rt.SelectionLength = predef.Length;
                rt.SelectionColor = theme.PreDefColor;
            }

            foreach(TokenLocation macro in location.Macros)
            {
                rt.SelectionStart = macro.Start;
                rt.SelectionLength = macro.Length;
                rt.SelectionColor = theme.MacroColor;
            }
        }

        /// <summary>
        /// The body runs only when GetMutex returns true, and only then does the finally release
        /// the mutex. Replacing the RTF loses the selection and scroll positions, so they are saved
        /// first and restored afterwards.
        /// </summary>
        public void ColorizeText(BetterRichTextBox rt, EditorTheme theme)
        {
            if(Synchronization.Mutex.GetMutex(ref rt.Mutex))
            try
            {
                    rt.BeginUpdate();
                    SelectionStart = rt.SelectionStart;
                    SelectionLength = rt.SelectionLength;
                    CurrentVPosition = rt.VScrollPos;
                    CurrentHPosition = rt.HScrollPos;
                    float savedZoom = rt.ZoomFactor;

                    rt.HideSelection = true;

                    code = rt.Text;

                    TokenLocations locations = GetTokenPositions(code, 0);

                    // The box is reset to zoom 1 and the zoom is applied to the font size instead.
                    // For example, a 10 pt font at zoom 1.5 becomes 15 pt, written as \fs30. The
                    // scaled font is stored in the theme that was passed in.
                    if (savedZoom != 1.0)
                    {
                        rt.ZoomFactor = 1.0f;
                        rt.ZoomFactor = 1.0f;
                        Font savedFont = theme.CodeFont;
                        theme.CodeFont = new Font(savedFont.Name, savedFont.Size * savedZoom, savedFont.Style);
                    }

                    rt.Rtf = RtfGenerator.GenerateRtf(code, locations, theme);

                    // The generated RTF sets no background, so the box's back colour is set here.
                    rt.BackColor = theme.EditorBackColor;

                    rt.SelectionStart = SelectionStart;
                    rt.SelectionLength = SelectionLength;
                    rt.VScrollPos = CurrentVPosition;
                    rt.HScrollPos = CurrentHPosition;

                    rt.HideSelection = false;

                    rt.EndUpdate();
            } finally
            {
                Synchronization.Mutex.ReleaseMutex(ref rt.Mutex);
            }
        }

        public void ColorizeText(BetterRichTextBox rt, string themename = "Normal")
        {
            ColorizeText(rt, GetTheme(themename));
        }

        /// <summary>
        /// Joins ranges where one ends exactly where the next starts, so (0,3) and (3,2) become
        /// (0,5). The input must be ordered by start, and merged ranges are new objects.
        /// </summary>
        private List<TokenLocation> MergeTokens(List<TokenLocation> locations)
        {
            List<TokenLocation> UpdatedLocations = new List<TokenLocation>();
            TokenLocation before = null;

            foreach(TokenLocation loc in locations)
            {
                if(before != null && loc.Start == before.Start + before.Length )
                {
                    before.Length += loc.Length;
                } else
                {
                    before = new TokenLocation(loc.Start, loc.Length);
                    UpdatedLocations.Add(before);
                }
            }

            return UpdatedLocations;
        }

        private TokenLocation before = new TokenLocation(0, 0);
        private TokenLocation current = new TokenLocation(0, 0);
        private TokenLocation after = new TokenLocation(0, 0);
    }
}
