/*
 * Answers questions about C source text and candidate variable names: whether a word is a C type
 * word, keyword, registered macro or predefined variable, whether a name is acceptable, and
 * whether code declares or assigns a given name. IsDefinedInCode and IsAssignedInCode scan their
 * own input parameter by repeatedly calling GetNextToken, which peels one token off the front of
 * the string per call. Line comments, preprocessor lines and quoted literals come back as empty
 * tokens, so names inside them never match. The two public lists are shared static state read by
 * IsMacro and IsPreDefinedSymbol.
 */
using System.Collections.Generic;

namespace Parsing
{
    public class CParsing
    {
        /// <summary>
        /// Read by IsMacro; nothing in this class adds to it.
        /// </summary>
        public static List<string> SpecialSymbols = new List<string>();
        public static List<string> PredefinedVariables = new List<string>();
        /// <summary>
        /// Words that start or continue a declaration, covering qualifiers and storage classes as
        /// well as the fixed-width integer type names.
        /// </summary>
        readonly static string[] cvartypes = new[] { "struct","union","enum","const","static","extern","auto","register","volatile","void","bool","char","short","long","int","float","double","signed","unsigned","int8_t","int16_t","int32_t","int64_t","uint8_t","uint16_t","uint32_t","uint64_t"};
        readonly static string[] ckeywords = new[] {"if","else","switch","case","default","break","goto","return","for","while","do","continue","typedef","sizeof","NULL","true","false"};
    
        public static bool IsTypeId(string s)
        {
            for (int k = 0; k < cvartypes.Length; k++)
                if (s == cvartypes[k])
                {
                    return true;
                }
            return false;
        }

        public static bool IsKeyword(string s)
        {
            foreach (string k in ckeywords)
                if (s == k)
                {
                    return true;
                }
            return false;
        }

        public static bool IsMacro(string name)
        {
            foreach (string as1 in SpecialSymbols)
                if (name == as1)
                    return true;

            return false;
        }

        public static bool IsPreDefinedSymbol(string name)
        {
            foreach (string as1 in PredefinedVariables)
                if (name == as1)
                    return true;

            return false;

        }

        
        public static bool VarNameIsValid(string name, bool suppressmessage = false)
        {
            // A type word is rejected even if it is otherwise well formed.
            bool test = !IsTypeId(name) && (TextParsing.IsAlphaNum(name) || name.StartsWith("_")) && !name.StartsWith(".");
            if (test)
            {
                // Only the characters after the first are checked one by one; besides what
                // TextParsing.IsAlphaNum accepts they may be '_' or '.', so a dotted name such as
                // s.field can pass.
                name = name.Substring(1);
                foreach (char c in name)
                {
                    if (!TextParsing.IsAlphaNum(c.ToString()) && (c != '_') && (c != '.'))
                        test = false;
                }
            }
            // With suppressmessage set, callers can test a name silently; otherwise a failing name
            // shows a modal error box before false is returned.
            if (!test && !suppressmessage)
            {
                System.Windows.Forms.MessageBox.Show("The name entered is not a valid variable name.", "Can't change variable name"
                    , System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            return test;
        }

        public static bool IsDefinedInCode(string input, string name)
        {
            bool found = false;
            while (input != string.Empty && !found)
            {
                string token = GetNextToken(ref input);
                if (IsTypeId(token))
                {
                    // After a type word, further type words and whitespace are skipped, so for
                    // "unsigned int x;" the tokens unsigned, space, int, space are passed and x is
                    // the one compared with name.
                    do
                    {
                        token = GetNextToken(ref input);
                    }
                    while (input != string.Empty && (IsTypeId(token) || TextParsing.IsWhiteSpace(token)));
                    if (token == name)
                    {
                        found = true;
                    }
                }
            }
            return found;
        }

        public static bool IsAssignedInCode(string input, string name)
        {
            bool found = false;
            while (input != string.Empty && !found)
            {
                string token = GetNextToken(ref input);
                // Only a plain assignment counts: for "x = 5" the tokens after x are space, "=",
                // space, and space is not "=", so found is set; for "x == 5" the second "="
                // rejects it as a comparison.
                if (token == name)
                {
                    do
                    {
                        token = GetNextToken(ref input);
                    }
                    while (input != string.Empty && (TextParsing.IsWhiteSpace(token)));
                    if (token == "=")
                    {
                        token = GetNextToken(ref input);
                        if (token != "=") { found = true; }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Returns one token and removes it from the front of s: a single delimiter character, or a
        /// run of non-delimiter characters. For comments, preprocessor lines and literals it only
        /// advances s and returns an empty string.
        /// </summary>
        static string GetNextToken(ref string s)
        {
            string result = string.Empty;
            if (s != string.Empty)
            {
                if (s.StartsWith("//") || s.StartsWith("#"))
                {
                    GoToNextLine(ref s);
                }
                else if (s.StartsWith("\'") || s.StartsWith("\""))
                {
                    GoToEndOfString(ref s, s[0]);
                }
                else if (TextParsing.IsDelim(s))
                {
                    result += s.Substring(0, 1);
                    s = s.Substring(1);
                }
                else
                {
                    while (s != string.Empty && !TextParsing.IsDelim(s))
                    {
                        result += s.Substring(0, 1);
                        s = s.Substring(1);
                    }
                }
            }
            return result;
        }

        static void GoToNextLine(ref string s)
        {
            // Stops before the line break so it can be removed below.
            while (s.Length > 0 && !s.StartsWith("\r\n") && !s.StartsWith("\r") && !s.StartsWith("\n"))
            {
                s = s.Substring(1);
            }
            if (s.Length>0)
                if (s.StartsWith("\r\n") )
                {
                    s = s.Substring(2);
                }
                else if (s.StartsWith("\r") || s.StartsWith("\n"))
                {
                    s = s.Substring(1);
                }
        }

        static void GoToEndOfString(ref string s, char quote)
        {
            // Removes the opening quote. The closing quote is removed below if one is found.
            if (s.Length > 0 && s[0] == quote)
            {
                s = s.Substring(1);
                while (s.Length > 0 && s[0] != quote)
                {
                    // An escaped character inside the literal, such as a quote, is skipped so
                    // that it does not end the string. An unterminated literal consumes the rest
                    // of the input.
                    if (s.StartsWith("\\") && s.Length > 1)
                    {
                        s = s.Substring(2);
                    }
                    else
                    {
                        s = s.Substring(1);
                    }
                }
                if (s.Length > 0)
                {
                    s = s.Substring(1);
                }
            }
        }
    }
}
