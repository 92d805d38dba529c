/*
 * Turns text plus token ranges into an RTF document. It writes a header holding the code font and
 * a colour table built from the theme's formats. It then emits the text character by character,
 * switching colour and size only where the format changes and escaping characters that RTF
 * reserves.
 */
using System.Drawing;
using System.Text;

namespace TextColorizer
{
    public class RtfGenerator
    {
        private static string EOL = "\r\n";

        public static string GenerateRtf(string text, TokenLocations locations, EditorTheme theme)
        {
            StringBuilder output = new StringBuilder();

            output.AppendLine(GenerateRtfHeader(theme));

            var formats = locations.GetFormatInfo(text.Length, theme);
            // GetFormatInfo and this call build separate objects, so the matching below relies on
            // FormatInfo's value ==.
            TokenLocations.FormatInfo[] possibleFormats = TokenLocations.GetPossibleFormats(theme);

            if (text.Length > 0)
            {
                TokenLocations.FormatInfo currentFormat = null;
                bool wasChar = false;
                for (int i = 0; i < text.Length; i++)
                {
                    // Colour table entry 0 is the empty default before the first semicolon, so
                    // format j is written as \cf(j+1). \fs counts half points, so 10 pt gives
                    // \fs20. When several formats are equal, the lowest index wins; when none
                    // matches, \cf0\fs24 is written.
                    if (formats[i] != currentFormat)
                    {
                        output.Append("\\cf");
                        for(int j = 0; j <= possibleFormats.Length; j++)
                        {
                            if(j == possibleFormats.Length)
                            {                                
                                currentFormat = null;
                                output.Append("0");
                                output.Append("\\fs24");
                            } else if(possibleFormats[j] == formats[i])
                            {
                                currentFormat = possibleFormats[j];
                                output.Append(j + 1);
                                output.Append("\\fs");
                                output.Append((int)(currentFormat.TextFont.Size * 2));
                                break;
                            }
                        }
                        // A control word is now open, so the next plain character is preceded by a
                        // space that ends the word. The line break after \par, or an escaped
                        // symbol, ends the word without one.
                        wasChar = true;
                    }

                    // CRLF, a lone CR and a lone LF each become one \par.
                    if (((i < text.Length - 1 && text[i] == '\r' && text[i + 1] == '\n')) || (text[i] == '\r') || text[i] == '\n')
                    {
                        if (i < text.Length - 1 && text[i] == '\r' && text[i + 1] == '\n')
                        {
                            i++;
                        }

                            output.AppendLine("\\par");
                            wasChar = false;
                    }
                    else if (text[i] == '\t')
                    {
                        output.Append("\\tab");
                        wasChar = true;
                    }
                    else if (text[i] == '{' || text[i] == '}' || text[i] == '\\')
                    {
                        output.Append('\\');
                        output.Append(text[i]);
                        wasChar = false;
                    }
                    else
                    {
                        if (wasChar)
                        {
                            output.Append(" ");
                            wasChar = false;
                        }
                        output.Append(text[i]);
                    }
                }
            }
            // No closing \par: the box keeps it as one more line break, so each colouring would
            // add an empty line at the end of the code.
            output.Append("}");

            return output.ToString();
        }

        private static string GenerateRtfHeader(EditorTheme theme)
        {
            StringBuilder header = new StringBuilder();

            var possibleFormats = TokenLocations.GetPossibleFormats(theme);

            // \deff0 makes the code font the default, and no \f follows later, so all text uses
            // it.
            header.AppendLine("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fnil\\fcharset0 " + theme.CodeFont.Name + ";}{\\f1\\fnil\\fcharset0 Microsoft Sans Serif;}}");
            header.AppendLine("{\\colortbl ;");
            foreach(var info in possibleFormats)
            {
                header.Append(RtfColorTableEntry(info.TextColor));
            }
            header.Append("}");

            return header.ToString();
        }

        private static string RtfColorTableEntry(Color color)
        {
            return "\\red" + color.R.ToString() + "\\green" + color.G.ToString() + "\\blue" + color.B.ToString() + ";";
        }

        private static void AppendLine(StringBuilder text, string input)
        {
            text.Append(input + EOL);
        }  
    }
}
