namespace Parsing
{
    /// <summary>
    /// Character classes of the editor's C-like code and the identifier replace. An identifier is
    /// made of letters, digits, '_' and '.', so "Clamp.Work.Clr" is one name.
    /// </summary>
    public static class TextParsing
    {
        static bool IsNameChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '.';
        }

        /// <summary>
        /// Looks at the first character only; an empty string counts as white space.
        /// </summary>
        public static bool IsWhiteSpace(string s)
        {
            return s.Length == 0 || char.IsWhiteSpace(s[0]);
        }

        /// <summary>
        /// True when the first character can't be part of a name (white space included).
        /// </summary>
        public static bool IsDelim(string s)
        {
            return s.Length > 0 && !IsNameChar(s[0]);
        }

        /// <summary>
        /// True when the first character is a letter or a digit.
        /// </summary>
        public static bool IsAlphaNum(string s)
        {
            return s.Length > 0 && char.IsLetterOrDigit(s[0]);
        }

        /// <summary>
        /// Replaces every whole-name occurrence of olditem with newitem: "a" in "a+ab" gives
        /// "b+ab". An empty olditem leaves the text as it is.
        /// </summary>
        public static string ReplaceItemInString(string text, string olditem, string newitem)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(olditem))
            {
                return text;
            }
            var result = new System.Text.StringBuilder();
            int pos = 0;
            while (pos < text.Length)
            {
                int found = text.IndexOf(olditem, pos, System.StringComparison.Ordinal);
                if (found < 0)
                {
                    break;
                }
                int end = found + olditem.Length;
                bool whole = (found == 0 || !IsNameChar(text[found - 1])) && (end == text.Length || !IsNameChar(text[end]));
                result.Append(text, pos, found - pos);
                result.Append(whole ? newitem : olditem);
                pos = end;
            }
            result.Append(text, pos, text.Length - pos);
            return result.ToString();
        }

        public static string B2S(bool b)
        {
            return b ? "True" : "False";
        }

        /// <summary>
        /// "True" in any case (or "1") is true; anything else is false.
        /// </summary>
        public static bool S2B(string s)
        {
            bool b;
            return bool.TryParse((s ?? string.Empty).Trim(), out b) ? b : (s ?? string.Empty).Trim() == "1";
        }
    }
}
